/*
 * Plain data classes holding the fixed fields of the three zip records (local file header, central
 * directory file header and end of central directory record) and the name, extra field and comment
 * that follow them. ZipEntry pairs a local header with the position where it starts. None of the
 * classes has logic of its own.
 */
namespace PrinoVex.Zip.SysZipUtils
{
    /// <summary>
    /// An entry found in an archive: where its local header starts and what it holds.
    /// </summary>
    public class ZipEntry
    {
        /// <summary>
        /// Byte position of the entry's local header signature. The entry's data starts
        /// Common.LOCAL_HEADER_SIZE + FileNameLength + ExtraFieldLength bytes later, e.g. 0 + 30 +
        /// 8 + 0 = 38 for an 8-byte name with no extra field.
        /// </summary>
        public long OffsetInArchive { get; set; }
        public ZipLocalHeader LocalHeader { get; set; }
    }

    /// <summary>
    /// A local file header, its fields as wide as the zip format stores them.
    /// </summary>
    public class ZipLocalHeader
    {
        public int ZipLocalHeaderSignature { get; set; }
        public short Version { get; set; }
        public short GeneralPurposeFlag { get; set; }
        /// <summary>
        /// By the zip standard, 0 means stored and 8 means deflated.
        /// </summary>
        public short CompressionMethod { get; set; }
        /// <summary>
        /// Both are MS-DOS values, each packed into 16 bits.
        /// </summary>
        public short LastModificationTime { get; set; }
        public short LastModificationDate { get; set; }
        public int CRC { get; set; }
        /// <summary>
        /// Held as a signed Int32, so a size of 2^31 bytes or more reads negative. The short fields
        /// likewise read negative from 32768 up, e.g. a stored 40000 gives -25536.
        /// </summary>
        public int CompressedSize { get; set; }
        public int UncompressedSize { get; set; }
        /// <summary>
        /// Counts bytes in the archive, not characters of FileName.
        /// </summary>
        public short FileNameLength { get; set; }
        public short ExtraFieldLength { get; set; }
        public string FileName { get; set; }
    }

    /// <summary>
    /// A central directory file header.
    /// </summary>
    public class CentralDirectoryFileHeader
    {
        public int ZipLocalHeaderSignature { get; set; }
        public short VersionUsedToCompress { get; set; }
        public short VersionNeededToDecompress { get; set; }
        public short GeneralPurposeFlag { get; set; }
        public short CompressionMethod { get; set; }
        public short LastModificationTime { get; set; }
        public short LastModificationDate { get; set; }
        public int CRC { get; set; }
        public int CompressedSize { get; set; }
        public int UncompressedSize { get; set; }
        public short FileNameLength { get; set; }
        public short ExtraFieldLength { get; set; }
        public short FileCommentLength { get; set; }
        public short DiskNumberOnWhichFileStarts { get; set; }
        public short InteralAttributes { get; set; }
        public int ExternalAttributes { get; set; }
        /// <summary>
        /// Offset from the start of the archive to the matching local header, kept as int here
        /// while ZipEntry.OffsetInArchive is a long.
        /// </summary>
        public int OffsetOfLocalHeader { get; set; }
        public string FileName { get; set; }
        public byte[] ExtraFields { get; set; }
        public string FileComment { get; set; }
    }

    /// <summary>
    /// The end of central directory record.
    /// </summary>
    public class EndOfCentralDirectoryRecord
    {
        public int Signature { get; set; }
        public short DiskNumber { get; set; }
        public short CdStartsOnDisk { get; set; }
        public short NumberOfCdRecordsOnDisk { get; set; }
        public short TotalNumberOfCdRecords { get; set; }
        public int SizeOfCD { get; set; }
        /// <summary>
        /// Offset of the first central directory header from the start of the archive; the central
        /// directory spans SizeOfCD bytes from there.
        /// </summary>
        public int OffsetToCd { get; set; }
        public short CommentLength { get; set; }
        /// <summary>
        /// Holds CommentLength bytes; without it the record is Common.EOCD_LENGTH, 22 bytes.
        /// </summary>
        public string Comment { get; set; }
    }
}
