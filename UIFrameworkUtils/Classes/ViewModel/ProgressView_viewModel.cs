using System.ComponentModel;
using UIFrameworkUtils.Classes;

namespace UIFrameworkUtils.Classes.ViewModel
{
    /// <summary>
    /// Progress View View Model
    /// </summary>
    public class ProgressView_viewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// The button text
        /// </summary>
        private string m_strButtonText;

        /// <summary>
        /// The path label text
        /// </summary>
        private string m_strLblPath;

        /// <summary>
        /// The status label text
        /// </summary>
        private string m_strLblStatus;

        /// <summary>
        /// The progress item message
        /// </summary>
        private string m_strProgressItem;

        /// <summary>
        /// The m_int progress percentage
        /// </summary>
        private int m_intProgressPercentage;

        /// <summary>
        /// Occurs when a view model property is changed
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets or sets the button text.
        /// </summary>
        /// <value>
        /// The button text.
        /// </value>
        public string ButtonText
        {
            get
            {
                return m_strButtonText;
            }
            set
            {
                if (m_strButtonText != value)
                {
                    m_strButtonText = value;
                    OnPropertyChanged("ButtonText");
                }
            }
        }

        /// <summary>
        /// Gets or sets the path.
        /// </summary>
        /// <value>
        /// The path.
        /// </value>
        public string LblPath
        {
            get
            {
                return m_strLblPath;
            }
            set
            {
                if (m_strLblPath != value)
                {
                    m_strLblPath = value;
                    OnPropertyChanged("LblPath");
                }
            }
        }

        /// <summary>
        /// Gets or sets the progress item.
        /// </summary>
        /// <value>
        /// The progress item.
        /// </value>
        public string ProgressItem
        {
            get
            {
                return m_strProgressItem;
            }
            set
            {
                if (m_strProgressItem != value)
                {
                    m_strProgressItem = value;
                    OnPropertyChanged("ProgressItem");
                }
            }
        }

        /// <summary>
        /// Gets or sets the label status.
        /// </summary>
        /// <value>
        /// The label status.
        /// </value>
        public string LblStatus
        {
            get
            {
                return m_strLblStatus;
            }
            set
            {
                if (m_strLblStatus != value)
                {
                    m_strLblStatus = value;
                    OnPropertyChanged("LblStatus");
                }
            }
        }

        /// <summary>
        /// Gets or sets the progress percentage.
        /// </summary>
        /// <value>
        /// The progress percentage.
        /// </value>
        /// <exception cref="InvalidProgressPercentageValue">value</exception>
        public int ProgressPercentage
        {
            get
            {
                return m_intProgressPercentage;
            }
            set
            {
                // Setting the same percentage again is a no-op. It neither validates nor notifies.
                if (m_intProgressPercentage != value)
                {
                    if (value < 0 || value > 100)
                        throw (new InvalidProgressPercentageValue(value));

                    // The new value is checked before it is stored. When
                    // InvalidProgressPercentageValue is thrown, the previous percentage remains
                    // and no notification is sent.
                    m_intProgressPercentage = value;
                    OnPropertyChanged("ProgressPercentage");
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgressView_viewModel"/> class.
        /// </summary>
        public ProgressView_viewModel()
        {
            // Initialize any values that are to be set on instantiation
            m_strButtonText = "Stop";
            // The path and status labels start with fixed caption prefixes, and the button starts
            // as "Stop". Callers that replace these texts must supply the whole caption.
            m_strLblPath = "Path : ";
            m_strLblStatus = "Status : ";
            m_strProgressItem = string.Empty;
            // Progress starts at 0, the lower end of the 0 to 100 range.
            m_intProgressPercentage = 0;
        }

        /// <summary>
        /// Called when [property changed].
        /// </summary>
        /// <param name="p_Property">The p property.</param>
        protected void OnPropertyChanged(string p_Property)
        {
            // Raising the event with no subscribers does nothing.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(p_Property));
        }
    }
}
