namespace PrinoVex.Zip.SysZipUtils
{
    /// <summary>
    /// Values of the zip format and the texts the utility compares against.
    /// </summary>
    internal class Common
    {
        /// <summary>Local file header signature "PK\x03\x04", read as a little-endian Int32.</summary>
        public const int PK_SIGNATURE = 0x04034b50;

        /// <summary>Central directory file header signature "PK\x01\x02".</summary>
        public const int CDFILEHEADER = 0x02014b50;

        /// <summary>End of central directory record signature "PK\x05\x06".</summary>
        public const int EOCD_SIGNATURE = 0x06054b50;

        /// <summary>Length of an end of central directory record without a comment.</summary>
        public const int EOCD_LENGTH = 22;

        /// <summary>Length of a local file header, signature included, before its name and extra field.</summary>
        public const int LOCAL_HEADER_SIZE = 30;

        public const string ZIP_EXTENSION = ".zip";

        public const string ThreadIdentifier = "SysZipUtility_Worker_";

        /// <summary>The message of the InvalidOperationException that First() throws on an empty sequence.</summary>
        public const string SEQUENCE_NO_ELEMENTS_EXCEPTION = "Sequence contains no elements";

        public static string FileDoesNotExistMessage(string p_strPath)
        {
            return "File does not exist : " + p_strPath;
        }

        /// <summary>The message of the IOException raised for a file that another process holds.</summary>
        public static string FileBeingUsedExceptionMessage(string p_strPath)
        {
            return "The process cannot access the file '" + p_strPath + "' because it is being used by another process.";
        }
    }
}
