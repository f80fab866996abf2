/*
 * Reads the ProductName application setting, keeps the raw text, and derives a reader mode from
 * it; other code reads both static fields after SetReaderMode runs.
 */
using System;
using System.Configuration;
using System.Linq;

namespace PrinoVex.Office.ConfigurationSettings
{
    internal class ReaderModeEnum
    {
        internal enum ReaderMode
        {
            MSWord = 1,
            MSPowerpoint,
            MSExcel,
            MSOffice
        }
    }

    internal class Configuration
    {
        /// <summary>
        /// Holds the zero value, which matches no named member, until SetReaderMode assigns one.
        /// </summary>
        internal static ReaderModeEnum.ReaderMode READER_MODE = new ReaderModeEnum.ReaderMode();
        internal static String ProductName = string.Empty;
        internal static void SetReaderMode()
        {
            String strAppSettingValue = ConfigurationManager.AppSettings.Get("ProductName");
            ProductName = strAppSettingValue;
            // The checks are case-sensitive and run in order, so the first match wins: "Office
            // Word Reader" gives MSWord, not MSOffice. A value matching none leaves the mode
            // unchanged.
            if (strAppSettingValue.Contains("Word") || strAppSettingValue.Contains("DOCX"))
                READER_MODE = ReaderModeEnum.ReaderMode.MSWord;
            else if (strAppSettingValue.Contains("Excel") || strAppSettingValue.Contains("XLSX"))
                READER_MODE = ReaderModeEnum.ReaderMode.MSExcel;
            else if (strAppSettingValue.Contains("PowerPoint") || strAppSettingValue.Contains("PPTX"))
                READER_MODE = ReaderModeEnum.ReaderMode.MSPowerpoint;
            else if (strAppSettingValue.Contains("Office"))
                READER_MODE = ReaderModeEnum.ReaderMode.MSOffice;
        }
    }
}
