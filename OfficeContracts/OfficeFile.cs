namespace PrinoVex.Office.IOffice
{
    /// <summary>
    /// A file that a reader repaired, with the places its repaired data is kept.
    /// </summary>
    public class OfficeFile
    {
        public int FileID { get; set; }
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public OfficeFolder ParentFolder { get; set; }
        public bool RepairStatus { get; set; }

        /// <summary>Folder the repaired package is unpacked into.</summary>
        public string TemporaryLocation { get; set; }

        /// <summary>Folder that holds the preview file and the extracted text.</summary>
        public string PreviewMetaData { get; set; }

        public string RepairedFilePath { get; set; }
        public string ExtractedTextPath { get; set; }
    }

    /// <summary>
    /// A folder of repaired files.
    /// </summary>
    public class OfficeFolder
    {
        public int FolderID { get; set; }
        public string FolderName { get; set; }
        public OfficeFolder ParentFolder { get; set; }
    }
}
