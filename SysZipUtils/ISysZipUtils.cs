namespace PrinoVex.Zip.SysZipUtils
{
    /// <summary>
    /// Raised by SysZipUtility with the progress of the running decompression.
    /// </summary>
    public delegate void DeflateProgress(int p_intPercentage);

    /// <summary>
    /// Raised by a SysZipUtility instance with the progress of its own work.
    /// </summary>
    public delegate void ProgressPercent(int p_intPercentage);

    /// <summary>
    /// What the zip utility offers through an instance.
    /// </summary>
    public interface ISysZipUtils
    {
        event ProgressPercent eProgressPercent;

        bool DecompressArchive(string p_strSourceArchivePath);

        bool DecompressArchive(string p_strSourceArchivePath, string p_strOutputArchivePath);
    }
}
