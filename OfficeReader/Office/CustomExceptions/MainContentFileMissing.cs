using System;

namespace PrinoVex.Office.CustomExceptions
{
    /// <summary>
    /// MainContentFileMissing exception is useful when the main content file pointed out by the manifest file could not be located within the document
    /// </summary>
    public class MainContentFileMissing : Exception
    {
        /// <summary>
        /// The message is passed through unchanged; callers supply it, for example from
        /// ExceptionMessages.
        /// </summary>
        public MainContentFileMissing(String p_strMessage) : base(p_strMessage) { }
    }
}
