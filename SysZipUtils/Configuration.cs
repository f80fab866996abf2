namespace PrinoVex.Zip.SysZipUtils
{
    /// <summary>
    /// Working settings of the zip utility.
    /// </summary>
    internal class Configuration
    {
        public enum MODE
        {
            DEFLATE,
            COMPRESS
        }

        /// <summary>Buffer used to copy an inflated entry to its output file.</summary>
        public const int DEFLATE_BUFFER_SIZE = 81920;

        /// <summary>Buffer used to copy a file into the archive.</summary>
        public const int COMPRESSION_BUFFER_SIZE = 4096;
    }
}
