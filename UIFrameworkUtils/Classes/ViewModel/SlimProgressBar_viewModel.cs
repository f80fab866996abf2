using System.ComponentModel;

namespace UIFrameworkUtils.Classes.ViewModel
{
    /// <summary>
    /// View model for a thin progress bar. It has only a percentage, which is reported through
    /// PropertyChanged.
    /// </summary>
    public class SlimProgressBar_viewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Progress value of the slim progress bar
        /// </summary>
        private int m_intProgressPercentage;

        /// <summary>
        /// Gets or sets the progress percentage.
        /// </summary>
        /// <value>
        /// The progress percentage.
        /// </value>
        public int ProgressPercentage
        {
            get
            {
                return m_intProgressPercentage;
            }
            set
            {
                // Reassigning the current value neither validates nor raises the event. A new value
                // outside 0 to 100 is refused before it is stored.
                if (m_intProgressPercentage != value)
                {
                    if (value < 0 || value > 100)
                        throw (new InvalidProgressPercentageValue(value));

                    m_intProgressPercentage = value;
                    OnPropertyChanged("ProgressPercentage");
                }
            }
        }

        /// <summary>
        /// Occurs when a To view model property is changed!!
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called when [property changed].
        /// </summary>
        /// <param name="p_Property">The p property.</param>
        protected void OnPropertyChanged(string p_Property)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(p_Property));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SlimProgressBar_viewModel"/> class.
        /// </summary>
        public SlimProgressBar_viewModel()
        {
            // The bar starts at 0 percent.
            m_intProgressPercentage = 0;
        }
    }
}
