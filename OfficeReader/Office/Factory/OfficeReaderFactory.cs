/*
 * Picks an Office reader from the configured reader mode, giving the authentication key to a Word,
 * Excel or PowerPoint repair object, and returns null for any other mode.
 */
using PrinoVex.OfficeFactory;
using PrinoVex.Office.IOffice;
using PrinoVex.Office.Word;
using PrinoVex.Office.Excel;
using PrinoVex.Office.Powerpoint;
using PrinoVex.Office.ConfigurationSettings;

namespace PrinoVex.Office.Factory
{
    public class OfficeReaderFactory : IOfficeFactory
    {
        /// <summary>
        /// Creator
        /// </summary>
        public override IOfficeReader CreateInstance(string p_strAuthenticationKey)
        {
            // Runs before the switch so that READER_MODE is read after this call sets it.
            Configuration.SetReaderMode();
            switch (Configuration.READER_MODE)
            {
                case ReaderModeEnum.ReaderMode.MSWord:
                    return new WordRepair(p_strAuthenticationKey);

                case ReaderModeEnum.ReaderMode.MSExcel:
                    return new ExcelRepair(p_strAuthenticationKey);

                case ReaderModeEnum.ReaderMode.MSPowerpoint:
                    return new PowerpointRepair(p_strAuthenticationKey);

                // The general Office mode also gets the Word reader.
                case ReaderModeEnum.ReaderMode.MSOffice:
                    return new WordRepair(p_strAuthenticationKey);

                // Callers must check for null here.
                default:
                    return null;
            }
        }
    }
}
