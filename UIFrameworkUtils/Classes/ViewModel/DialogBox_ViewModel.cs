using System.ComponentModel;

namespace UIFrameworkUtils.Classes.ViewModel
{
    /// <summary>
    /// DialogBox View Model which holds the data elements for the corresponding view.
    /// </summary>
    internal class DialogBox_ViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// The interface to notify clients that a property value has changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The M_STR message
        /// </summary>
        private string m_strMessage;

        /// <summary>
        /// The M_STR accept button message
        /// </summary>
        private string m_strAcceptButtonMessage;

        /// <summary>
        /// The M_STR reject button message
        /// </summary>
        private string m_strRejectButtonMessage;

        /// <summary>
        /// The M_STR image source
        /// </summary>
        private string m_strImageSource;

        /// <summary>
        /// The M_STR okay BTN position
        /// </summary>
        private string m_strOkayBtnPosition;

        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        /// <value>
        /// The message.
        /// </value>
        public string Message
        {
            get
            {
                return m_strMessage;
            }
            set
            {
                // Assigning a value equal to the current one raises no notification. This stops
                // redundant binding updates. The comparison is by string value, so setting null
                // over an empty string still counts as a change.
                if (m_strMessage != value)
                {
                    m_strMessage = value;
                    OnPropertyChanged("Message");
                }
            }
        }

        /// <summary>
        /// Gets or sets the accept button message.
        /// </summary>
        /// <value>
        /// The accept button message.
        /// </value>
        public string AcceptButtonMessage
        {
            get
            {
                return m_strAcceptButtonMessage;
            }
            set
            {
                // This uses the same rule as Message: a notification is sent only when the text
                // actually differs.
                if (m_strAcceptButtonMessage != value)
                {
                    m_strAcceptButtonMessage = value;
                    OnPropertyChanged("AcceptButtonMessage");
                }
            }
        }

        /// <summary>
        /// Gets or sets the reject button message.
        /// </summary>
        /// <value>
        /// The reject button message.
        /// </value>
        public string RejectButtonMessage
        {
            get
            {
                return m_strRejectButtonMessage;
            }
            set
            {
                if (m_strRejectButtonMessage != value)
                {
                    m_strRejectButtonMessage = value;
                    OnPropertyChanged("RejectButtonMessage");
                }
            }
        }

        /// <summary>
        /// Gets or sets the image source.
        /// </summary>
        /// <value>
        /// The image source.
        /// </value>
        public string ImageSource
        {
            get
            {
                return m_strImageSource;
            }
            set
            {
                if (m_strImageSource != value)
                {
                    m_strImageSource = value;
                    OnPropertyChanged("ImageSource");
                }
            }
        }

        /// <summary>
        /// Gets or sets the column position of the button.
        /// </summary>
        /// <value>
        /// The column position of the button.
        /// </value>
        public string ButtonColumnPosition
        {
            get
            {
                return m_strOkayBtnPosition;
            }
            set
            {
                if (m_strOkayBtnPosition != value)
                {
                    m_strOkayBtnPosition = value;
                    // The event name must match the public property name ButtonColumnPosition, not
                    // the field name. Otherwise bindings on the property never refresh.
                    OnPropertyChanged("ButtonColumnPosition");
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DialogBox_ViewModel"/> class.
        /// </summary>
        public DialogBox_ViewModel()
        {
            // Initialize any values that are to be set on instantiation
            m_strMessage = string.Empty;
            m_strAcceptButtonMessage = string.Empty;
            m_strRejectButtonMessage = string.Empty;
            m_strImageSource = string.Empty;
            // The button column position starts as "1" rather than empty, so the button has a grid
            // column before any caller sets one. It is held as a string for binding.
            m_strOkayBtnPosition = "1";
        }

        /// <summary>
        /// Called when [property changed].
        /// </summary>
        /// <param name="p_strChangedProperty">The string changed property.</param>
        protected void OnPropertyChanged(string p_strChangedProperty)
        {
            // Checking for null first means raising the event with no subscribers does nothing
            // instead of throwing.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(p_strChangedProperty));
            }
        }
    }
}
