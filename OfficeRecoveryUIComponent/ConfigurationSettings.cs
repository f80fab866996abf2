using Microsoft.Win32;

namespace OfficeRecoveryUIComponent
{
    /// <summary>
    /// The product this build makes and the settings the views share.
    /// </summary>
    internal static class ConfigurationSettings
    {
        /// <summary>Text colour on the theme colour.</summary>
        public static string m_strTextColor = "#FFFFFF";

        /// <summary>
        /// True while the program runs without a valid licence; the previews then block copy, cut,
        /// paste and print. Set through MainWindow_ViewModel.DemoVersion.
        /// </summary>
        public static bool m_boolIsDemoVersion = true;

        /// <summary>App.config's ProductName, e.g. "PrinoVex Word Recovery".</summary>
        public static string GetProductName()
        {
            return System.Configuration.ConfigurationManager.AppSettings.Get("ProductName");
        }

        /// <summary>App.config's AppInfoLink, the product's page shown in the about box.</summary>
        public static string GetAppInfoLink()
        {
            return System.Configuration.ConfigurationManager.AppSettings.Get("AppInfoLink");
        }

        /// <summary>The theme colour of the product's family, as BrushConverter reads it.</summary>
        public static string GetThemeColor(string p_strProductName)
        {
            if (p_strProductName.Contains("Excel") || p_strProductName.Contains("XLSX"))
                return "#217346";
            if (p_strProductName.Contains("PowerPoint") || p_strProductName.Contains("PPTX"))
                return "#B7472A";
            return "#2B579A";
        }

        /// <summary>Whether the Office application that opens the product's files is installed.</summary>
        public static bool CheckForOfficeInstallation(string p_strProductName)
        {
            string strProgId = "Word.Application";
            if (p_strProductName.Contains("Excel") || p_strProductName.Contains("XLSX"))
                strProgId = "Excel.Application";
            else if (p_strProductName.Contains("PowerPoint") || p_strProductName.Contains("PPTX"))
                strProgId = "PowerPoint.Application";

            using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(strProgId))
                return key != null;
        }
    }
}
