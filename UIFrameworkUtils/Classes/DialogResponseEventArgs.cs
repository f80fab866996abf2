namespace UIFrameworkUtils.Classes
{
    /// <summary>
    /// The DialogResponse Event
    /// </summary>
    internal class DialogResponseEventArgs
    {
        /// <summary>
        /// The dialog response  to be displayed.
        /// </summary>
        private DialogueBoxResponse Response { get; set; }
    }

    /// <summary>
    /// Fixed response to be displayed on the dialog response
    /// </summary>
    public class DialogueBoxResponse
    {
        /// <summary>
        /// Response to be displayed on the dialog response.
        /// </summary>
        public enum DialogResponse
        {
            /// <summary>
            /// Dialog response Yes
            /// </summary>
            YES,

            /// <summary>
            /// Dialog response NO
            /// </summary>
            NO,

            /// <summary>
            /// Dialog response ACCEPT
            /// </summary>
            ACCEPT,

            /// <summary>
            /// Dialog response REJECT
            /// </summary>
            REJECT,

            /// <summary>
            /// Dialog response IGNORE
            /// </summary>
            IGNORE,

            /// <summary>
            /// Dialog response ABORT
            /// </summary>
            ABORT,

            /// <summary>
            /// Dialog response OK
            /// </summary>
            OK,

            /// <summary>
            /// Dialog response CANCEL
            /// </summary>
            CANCEL
        }
    }
}
