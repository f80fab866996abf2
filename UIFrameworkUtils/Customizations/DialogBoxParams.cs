namespace UIFrameworkUtils.Customizations
{
    /// <summary>
    /// Different mode of dialog box
    /// </summary>
    public enum DialogBoxType
    {
        /// <summary>
        /// User Yes No Button
        /// </summary>
        YESNO,

        /// <summary>
        /// User Ok Cancel Button
        /// </summary>
        OKCANCEL,

        /// <summary>
        /// User Ok  Button
        /// </summary>
        OK,

        /// <summary>
        /// User Cancel Button
        /// </summary>
        CANCEL,
    }

    /// <summary>
    /// Different levels of dialog box
    /// </summary>
    public enum DialogBoxLevel
    {
        /// <summary>
        /// User error type as the parameter for error type of alert .
        /// </summary>
        ERROR,

        /// <summary>
        /// User info type as the parameter for informativr type of alert .
        /// </summary>
        INFO,

        /// <summary>
        /// User alert type as the parameter for alert type of alert .
        /// </summary>
        ALERT,

        /// <summary>
        /// User question type as the parameter for question type of alert .
        /// </summary>
        CONFIRM
    }

    /// <summary>
    /// this is the class for all the alert mode of different layer.
    /// </summary>
    public class DialogBoxParams
    {
        /// <summary>
        /// this require alert mode.
        /// </summary>
        public DialogBoxType Mode {  get; set; }
        /// <summary>
        /// this require alert Layer.
        /// </summary>
        public DialogBoxLevel Level { get; set; }
    }
}
