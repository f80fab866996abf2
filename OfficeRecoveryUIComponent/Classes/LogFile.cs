using log4net;
using log4net.Config;

namespace Common
{
    /// <summary>
    /// The program's log, written through log4net as App.config sets it up.
    /// </summary>
    internal static class LogFile
    {
        private static readonly ILog s_Log;

        static LogFile()
        {
            XmlConfigurator.Configure();
            s_Log = LogManager.GetLogger(typeof(LogFile));
        }

        public static void Error(object p_Message)
        {
            s_Log.Error(p_Message);
        }
    }
}
