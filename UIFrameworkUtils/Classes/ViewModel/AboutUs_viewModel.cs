using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using UIFrameworkUtils.Classes.Commands;

namespace UIFrameworkUtils.Classes.ViewModel
{
    /// <summary>
    /// View model behind the about window. Every text property starts as an empty string rather
    /// than null, and each setter raises PropertyChanged with the property's own name so that
    /// bindings refresh.
    /// </summary>
    public class AboutUs_viewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// The M_STR product name
        /// </summary>
        private string m_strProductName;

        /// <summary>
        /// The M_STR version
        /// </summary>
        private string m_strVersion;

        /// <summary>
        /// The M_STR application information link
        /// </summary>
        private string m_strAppInfoLink;

        /// <summary>
        /// The M_ theme color
        /// </summary>
        private string m_ThemeColor;

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets or sets the name of the product.
        /// </summary>
        /// <value>
        /// The name of the product.
        /// </value>
        public string ProductName
        {
            get
            {
                return m_strProductName;
            }
            set
            {
                m_strProductName = value;
                // This setter raises the event on every assignment, even when the new value equals
                // the old one. The dialog and progress view models skip unchanged values, but this
                // class does not.
                OnPropertyChanged("ProductName");
            }
        }

        /// <summary>
        /// Gets or sets the version.
        /// </summary>
        /// <value>
        /// The version.
        /// </value>
        public string Version
        {
            get
            {
                return m_strVersion;
            }
            set
            {
                m_strVersion = value;
                OnPropertyChanged("Version");
            }
        }

        /// <summary>
        /// Gets or sets the application information link.
        /// </summary>
        /// <value>
        /// The application information link.
        /// </value>
        public string AppInfoLink
        {
            get
            {
                return m_strAppInfoLink;
            }
            set
            {
                m_strAppInfoLink = value;
                OnPropertyChanged("AppInfoLink");
            }
        }


        /// <summary>
        /// Gets or sets the color of the theme.
        /// </summary>
        /// <value>
        /// The color of the theme.
        /// </value>
        public string ThemeColor
        {
            get
            {
                return m_ThemeColor;
            }
            set
            {
                m_ThemeColor = value;
                OnPropertyChanged("ThemeColor");
            }
        }

        /// <summary>
        /// Gets the Application information command.
        /// </summary>
        /// <value>
        /// The Application information command.
        /// </value>
        public ICommand AppInfoCommond
        {
            get
            {
                // Each read of this property builds a new CommandRelay. A binding that reads it
                // twice gets two separate instances. The null can-execute delegate means
                // CanExecute always returns true.
                return new CommandRelay(new Action<object>(AppInfoLinkClicked), null);
            }
        }

        /// <summary>
        /// Gets the ok command.
        /// </summary>
        /// <value>
        /// The ok command.
        /// </value>
        public ICommand OKCommond
        {
            get
            {
                // The command parameter is expected to be the window to close, usually passed in
                // from the view through CommandParameter.
                return new CommandRelay(new Action<object>(OKBtnClicked), null);
            }
        }

        /// <summary>
        /// Gets the comapany site command.
        /// </summary>
        /// <value>
        /// The comapany site command.
        /// </value>
        public ICommand ComapanySiteCommond
        {
            get
            {
                return new CommandRelay(new Action<object>(CompanySiteLinkClicked), null);
            }
        }

        /// <summary>
        /// Gets the FAQs command.
        /// </summary>
        /// <value>
        /// The FAQs command.
        /// </value>
        public ICommand FAQsCommond
        {
            get
            {
                return new CommandRelay(new Action<object>(FAQsLinkClicked), null);
            }
        }

        /// <summary>
        /// Gets the blog command.
        /// </summary>
        /// <value>
        /// The blog command.
        /// </value>
        public ICommand BlogCommond
        {
            get
            {
                return new CommandRelay(new Action<object>(BlogLinkClicked), null);
            }
        }

        /// <summary>
        /// Gets the contact us command.
        /// </summary>
        /// <value>
        /// The contact us command.
        /// </value>
        public ICommand ContactUsCommond
        {
            get
            {
                return new CommandRelay(new Action<object>(ContactUsLinkClicked), null);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AboutUs_viewModel" /> class.
        /// </summary>
        public AboutUs_viewModel()
        {
            m_strProductName = string.Empty;
            m_strVersion = string.Empty;
            m_strAppInfoLink = string.Empty;
            // Starting every field as empty rather than null means bindings and string comparisons
            // never see a null value before the first assignment.
            m_ThemeColor = string.Empty;
        }

        /// <summary>
        /// OKs the button clicked.
        /// </summary>
        /// <param name="p_objParameter">The p object parameter.</param>
        private void OKBtnClicked(object p_objParameter)
        {
            try
            {
                // A null parameter does nothing. Any non-null parameter is cast to Window, so
                // passing a non-window object throws InvalidCastException.
                if (p_objParameter != null)
                {
                    ((Window)p_objParameter).Close();
                }
            }
            catch (Exception)
            {
                // The exception is rethrown unchanged and its stack trace is kept, so the caller
                // sees the same failure that Close raised.
                throw;
            }
        }

        /// <summary>
        /// FAQ  link clicked command
        /// </summary>
        /// <param name="p_objParameter"></param>
        private void FAQsLinkClicked(object p_objParameter)
        {
            try
            {
                // A null parameter is ignored. Otherwise the parameter's ToString result goes
                // straight to Process.Start, which opens a link in the default browser. A
                // malformed or unregistered target makes Process.Start throw, and that exception
                // reaches the caller.
                if (p_objParameter != null)
                {
                    // Invoke link using default browser
                    Process.Start(p_objParameter.ToString());
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Blog link clicked command
        /// </summary>
        /// <param name="p_objParameter"></param>
        private void BlogLinkClicked(object p_objParameter)
        {
            try
            {
                if (p_objParameter != null)
                {
                    // Invoke link using default browser
                    Process.Start(p_objParameter.ToString());
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Comapany site link clicked command
        /// </summary>
        /// <param name="p_objParameter"></param>
        private void CompanySiteLinkClicked(object p_objParameter)
        {
            try
            {
                if (p_objParameter != null)
                {
                    // Invoke link using default browser
                    Process.Start(p_objParameter.ToString());
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Contact us clicked command
        /// </summary>
        /// <param name="p_objParameter"></param>
        private void ContactUsLinkClicked(object p_objParameter)
        {
            try
            {
                if (p_objParameter != null)
                {
                    // Invoke link using default browser
                    Process.Start(p_objParameter.ToString());
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// The information link is clicked.
        /// </summary>
        /// <param name="p_objParameter">The information link.</param>
        private void AppInfoLinkClicked(object p_objParameter)
        {
            try
            {
                // The link text comes from the command parameter, not from AppInfoLink. The view
                // has to bind that property as the parameter for it to be used.
                if (p_objParameter != null)
                {
                    // Invoke link using default browser
                    Process.Start(p_objParameter.ToString());
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Raises the <see cref="E:PropertyChanged" /> event.
        /// </summary>
        /// <param name="p_strProperty">The string property.</param>
        private void OnPropertyChanged(string p_strProperty)
        {
            // The null-conditional invoke skips raising the event when there are no subscribers,
            // and it reads the handler only once.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(p_strProperty));
        }
    }
}
