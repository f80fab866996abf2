namespace UIFrameworkUtils.Classes
{
    /// <summary>
    /// Common strings that will be shared across the solution.
    /// </summary>
    public class Strings
    {
        public const string APP_ALREADY_RUNNING = "The application is already running.";
        public const string EXIT_APPLICATION = "Are you sure you want to exit the application?";

        /// <summary>The words that name the viewer products, as the product names spell them.</summary>
        public const string VIEWER_PRO = "Viewer Pro";
        public const string VIEWER = "Viewer";
    }
}
