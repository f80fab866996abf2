namespace PrinoVex.Office.Params
{
    using System.Collections.Generic;
    using PrinoVex.Office.IOffice;

    /// <summary>
    /// What to repair and how.
    /// </summary>
    public class OfficeParams
    {
        public enum RepairType
        {
            NORMAL,
            ADVANCED
        }

        public List<string> RepairFileList { get; set; }
        public RepairType RepairMode { get; set; }
        public bool ExtractText { get; set; }
    }

    /// <summary>
    /// Which repaired file to save, where, and whether only its text is wanted.
    /// </summary>
    public class SaveFileParams
    {
        public OfficeFile File { get; set; }
        public string DestinationPath { get; set; }
        public bool ExtractTextOnly { get; set; }
    }
}
