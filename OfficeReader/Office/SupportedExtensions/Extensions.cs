/*
 * Keeps one static list of extensions for each Office family. InitializeFileFormats rebuilds all
 * three lists for a single reader mode, so every caller reads the result of the last call.
 */
using System.Collections.Generic;
using PrinoVex.Office.ConfigurationSettings;

namespace PrinoVex.Office.SupportedExtensions
{
    /// <summary>
    /// The file extensions each reader mode repairs, with their leading dot.
    /// </summary>
    internal class Extensions
    {
        internal static List<string> m_listWordExtensions = new List<string>();
        internal static List<string> m_listExcelExtensions = new List<string>();
        internal static List<string> m_listPowerpointExtensions = new List<string>();

        /// <summary>
        /// Fills the extension lists that the given mode reads; MSOffice reads all three.
        /// </summary>
        internal static void InitializeFileFormats(ReaderModeEnum.ReaderMode p_ReaderMode)
        {
            // Cleared first so that a later call with another mode leaves only that mode's
            // extensions. For example, MSWord followed by MSExcel leaves the Word list empty.
            m_listWordExtensions.Clear();
            m_listExcelExtensions.Clear();
            m_listPowerpointExtensions.Clear();

            // MSOffice passes all three tests and fills the lists with 4, 4 and 6 extensions. Any
            // other mode fills at most one list.
            if (p_ReaderMode == ReaderModeEnum.ReaderMode.MSWord || p_ReaderMode == ReaderModeEnum.ReaderMode.MSOffice)
                m_listWordExtensions.AddRange(new[] { ".docx", ".docm", ".dotx", ".dotm" });
            if (p_ReaderMode == ReaderModeEnum.ReaderMode.MSExcel || p_ReaderMode == ReaderModeEnum.ReaderMode.MSOffice)
                m_listExcelExtensions.AddRange(new[] { ".xlsx", ".xlsm", ".xltx", ".xltm" });
            if (p_ReaderMode == ReaderModeEnum.ReaderMode.MSPowerpoint || p_ReaderMode == ReaderModeEnum.ReaderMode.MSOffice)
                m_listPowerpointExtensions.AddRange(new[] { ".pptx", ".pptm", ".potx", ".potm", ".ppsx", ".ppsm" });
        }
    }
}
