namespace PrinoVex.Office.IOffice
{
    using PrinoVex.Office.Params;

    /// <summary>
    /// Raised for every repaired file.
    /// </summary>
    public delegate void DelFileEvent(OfficeFile p_objOfficeFile);

    /// <summary>
    /// Raised for every folder that holds repaired files.
    /// </summary>
    public delegate void DelFolderEvent(OfficeFolder p_objOfficeFolder);

    /// <summary>
    /// Raised with the progress of a repair, save or preview.
    /// </summary>
    public delegate void DelProgressPercentage(ProgressUpdateEventArgs p_args);

    /// <summary>
    /// What a reader offers the program: repair, save and preview of Office files.
    /// </summary>
    public interface IOfficeReader
    {
        event DelFileEvent eventFileFound;

        event DelFolderEvent eventFolderFound;

        event DelProgressPercentage eventProgress;

        bool RepairFile(OfficeParams p_paramOffice);

        bool SaveFile(SaveFileParams p_objSaveParams);

        bool GetFileForPreview(OfficeFile p_objOfficeFile);

        void StopRepair();

        void StopExport();

        void StopPreview();
    }
}
