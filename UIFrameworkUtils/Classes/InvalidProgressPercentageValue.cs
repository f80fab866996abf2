using System;
using UIFrameworkUtils.Classes;

namespace UIFrameworkUtils.Classes
{
    /// <summary>
    /// The exception to be thrown when a progress percentage value is out of bounds.
    /// </summary>
    public class InvalidProgressPercentageValue : Exception
    {
        /// <summary>
        /// Message string to be displayed.User Can override this class and replace the message while 
        /// creating the class object
        /// </summary>
        private static string m_strMessage = "The percentage value provided is invalid and out of bounds.";

        /// <summary>
        /// Gets or Sets the progress percentage.
        /// </summary>
        public int ProgressPercentage { get; set; }

        /// <summary>
        /// Creates the exception for the given out-of-range percentage.
        /// </summary>
        public InvalidProgressPercentageValue(int p_intProgressPercentage) : base(m_strMessage)
        {
            ProgressPercentage = p_intProgressPercentage;
        }
    }
}
