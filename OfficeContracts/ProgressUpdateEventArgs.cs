namespace PrinoVex.Office.IOffice
{
    /// <summary>
    /// Progress of a reader's work.
    /// </summary>
    public class ProgressUpdateEventArgs
    {
        /// <summary>
        /// Which work reports the progress: a repair or save, or the reader that repairs
        /// (Word, an individual Excel file, This PowerPoint reader).
        /// </summary>
        public enum ProgressCategory
        {
            PROGRESS_REPAIR,
            PROGRESS_SAVE,
            Word,
            Individual,
            This
        }

        public int Pecentage { get; set; }
        public string FilePath { get; set; }
        public ProgressCategory OwnerModule { get; set; }
    }
}
