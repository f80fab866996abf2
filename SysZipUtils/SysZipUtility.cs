/*
 * Extracts ZIP archives by scanning their raw bytes for local file headers and inflating each
 * entry into a folder, and builds ZIP archives from a file or folder through SharpZipLib's
 * ZipOutputStream. The static Decompress and Compress methods each create a private instance,
 * whose constructor opens the streams for its mode, then run one sequence, log most errors through
 * log4net and return a bool. During extraction the byte scan fills a list of entries, and one
 * worker thread drains that list while the calling thread waits on a ManualResetEvent that the
 * worker sets. Helpers also read the end-of-central-directory record and the central directory and
 * compare them with the local headers. Progress goes to a static event and an instance event, and
 * static stop flags are polled inside the loops to end a run early.
 */
using PrinoVex.Zip.SysZipUtils.CustomExceptions;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Zip.Compression;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using log4net;
using log4net.Config;
namespace PrinoVex.Zip.SysZipUtils {

    /**
     * This is a Utility for Decompressing Zip Archives.
     * 
     *  Method : public static bool Decompress(string p_strSourceArchivePath )
     *  Method : public static bool Decompress(string p_strSourceArchivePath , string p_strOutputDirectory)
     * 
     * At the end of execution DecompressArchive() will return true if the decompression succeeds.
     * And false if the decompression isn't successful.
     * 
     * Our utility can work with archives containing direcotries , files and 
     * sub-directories as well.
     * 
     * Use SysZipUtility.DeflateProgressChanged to bind for progress changed event
     * use SysZipUtility.StopDecompress = true / false  to stop decompression 
     * 
     **/
    /**
     * This is a Utility for Compressing Zip Archives.
     * 
     *  Method : public static bool Compress(string p_strSource )
     *  Method : public static bool Compress(string p_strSource , string p_strOutputDirectory)
     * 
     * At the end of execution Compress() will return true if the compression succeeds.
     * And false if the compression isn't successful.
     * 
     * Our utility can work with archives containing direcotries , files and 
     * sub-directories as well.
     * 
     * use SysZipUtility.StopCompress = true / false  to stop compression 
     * 
     **/
    public class SysZipUtility : ISysZipUtils , IDisposable
    {

        /// <summary>
        /// Archive opened for reading in decompression mode. Every scan method seeks this stream
        /// before reading, because they all share its position through m_binarySourceReader.
        /// </summary>
        private FileStream m_fileSource;
        /// <summary>
        /// Archive file created in compression mode. It is wrapped by m_zipOutputWriter, which
        /// takes ownership of it when the archive is closed.
        /// </summary>
        private FileStream m_fileOutput;
        private BinaryReader m_binarySourceReader;
        private ZipOutputStream m_zipOutputWriter;

        /// <summary>
        /// Starts unsignaled. The extraction worker signals it to release DecompressData, and
        /// because it is a manual-reset event it stays signaled afterwards.
        /// </summary>
        private ManualResetEvent f_manualResetEvent;
        /// <summary>
        /// Entries still waiting to be extracted. DecompressData hands the list to the worker
        /// thread, which removes entries from it under a lock.
        /// </summary>
        private List<ZipEntry> m_listZipEntries;

        /// <summary>
        /// In decompression mode this is the folder that receives the entries. In compression mode
        /// it is the path of the archive being written.
        /// </summary>
        private string m_strOutputPath;
        /// <summary>
        /// The archive to extract, or the file or folder to compress. GetOutputStream reopens it
        /// for each entry so that the shared m_fileSource position is not disturbed.
        /// </summary>
        private string m_strSourcePath;

        /// <summary>
        /// Initialised with an empty delegate, so OnProgressUpdate can raise it without a null
        /// check even when nothing is subscribed.
        /// </summary>
        public static event DeflateProgress DeflateProgressChanged = delegate { };
        public event ProgressPercent eProgressPercent;

        /// <summary>
        /// These are polled by the scan, listing and compression loops. This class only reads them,
        /// so a caller that sets one to true must reset it to false before the next run.
        /// </summary>
        public static bool StopDecompress { get; set; } = false;
        public static bool StopCompress { get; set; } = false;
        public static SysZipUtility ZipUtils
        {
            get; 
            set; 
        }

        /// <summary>
        /// These are static, so every instance shares them. DecompressData resets them, and
        /// StartUnzipping advances the processed count once per entry to compute progress.
        /// </summary>
        private static int NumberOfFilesInArchive = 0;
        private static int NumberOfFileSProcessed = 0;
        
        private static readonly ILog LogFile = LogManager.GetLogger(typeof(SysZipUtility));


        /// <summary>
        /// Default-output constructor. Decompression targets a folder named after the archive under
        /// the application base directory, and compression writes the archive under that base
        /// directory.
        /// </summary>
        private SysZipUtility(Configuration.MODE p_Mode, string p_strSourceFilePath)
        {
            //Initialization
            m_fileSource = null;
            m_fileOutput = null;

            m_binarySourceReader = null;
            m_zipOutputWriter = null;
            f_manualResetEvent = new ManualResetEvent(false);

            m_listZipEntries = null;
            m_strOutputPath = string.Empty;
            m_strSourcePath = string.Empty;

            disposedValue = false;
            try
            {
                // Loads the log4net settings from the application configuration before any of the
                // steps below can log.
                XmlConfigurator.Configure();
                if (p_Mode == Configuration.MODE.DEFLATE)
                {
                    this.InitializeFileStreams(p_strSourceFilePath);

                    // Example: a source of "D:\in\data.zip" extracts to the base directory
                    // followed by "data".
                    m_strOutputPath = AppDomain.CurrentDomain.BaseDirectory + 
                                      Path.GetFileNameWithoutExtension(p_strSourceFilePath);

                    m_strSourcePath = p_strSourceFilePath;

                    // Removes the old extraction folder and everything in it, so entries from an
                    // earlier run do not remain mixed with the new ones.
                    if(Directory.Exists(m_strOutputPath))
                        Directory.Delete(m_strOutputPath, true);
                    
                }
                else if (p_Mode == Configuration.MODE.COMPRESS)
                {
                    m_strSourcePath = p_strSourceFilePath;
                    // Example: a source of "D:\in\report.txt" gives the base directory followed by
                    // "report" with Common.ZIP_EXTENSION, and a folder source "D:\in\logs" gives
                    // "logs" with that extension.
                    m_strOutputPath = AppDomain.CurrentDomain.BaseDirectory + Path.ChangeExtension(Path.GetFileName(m_strSourcePath), Common.ZIP_EXTENSION);
                    this.InitializeFileStreams(m_strOutputPath, p_strSourceFilePath);
                
                }
              
            }
            catch(FileDoesNotExistException)
            {
                // A missing source is passed on to the caller. Other failures are only logged and
                // leave the streams null, and later steps turn that into a false result.
                throw;
            }
            catch (FileNotFoundException ex)
            {
               LogFile.Error(ex.Message);
               LogFile.Error(ex.StackTrace);
            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }

        }

        /// <summary>
        /// Constructor with an explicit destination. For decompression the destination is a folder.
        /// For compression it is an archive path, or a folder that will hold the archive.
        /// </summary>
        private SysZipUtility(Configuration.MODE p_Mode , string p_strSourceFilePath , string p_strOutputDirectory)
        {
            //Initialization
            m_fileSource = null;
            m_fileOutput = null;

            m_binarySourceReader = null;
            m_zipOutputWriter = null;
            f_manualResetEvent = new ManualResetEvent(false);

            m_listZipEntries = null;
            m_strOutputPath = string.Empty;
            m_strSourcePath = string.Empty;

            disposedValue = false;
            try
            {
                XmlConfigurator.Configure();

                if (p_Mode == Configuration.MODE.DEFLATE)
                {
                    this.InitializeFileStreams(p_strSourceFilePath);

                    // Unlike the one-argument constructor, this does not delete an existing
                    // folder, so extracted files overwrite same-named files and other files stay.
                    m_strOutputPath = p_strOutputDirectory;
                    m_strSourcePath = p_strSourceFilePath;
                }
                else if (p_Mode == Configuration.MODE.COMPRESS)
                {
                    // An existing folder as output gets the archive inside it, named after the source.
                    if (Directory.Exists(p_strOutputDirectory))
                        p_strOutputDirectory = Path.Combine(p_strOutputDirectory, Path.ChangeExtension(Path.GetFileName(p_strSourceFilePath), Common.ZIP_EXTENSION));
                    // The second argument is the archive to create. InitializeFileStreams replaces
                    // any existing file at that path.
                    this.InitializeFileStreams(p_strOutputDirectory, p_strSourceFilePath);

                    m_strOutputPath = p_strOutputDirectory;
                    m_strSourcePath = p_strSourceFilePath;
                }
            }
            catch (FileNotFoundException ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
            catch (FileDoesNotExistException)
            {
                throw;
            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// Opens the archive for reading and attaches the binary reader that every header parser
        /// uses. A missing file raises FileDoesNotExistException.
        /// </summary>
        private void InitializeFileStreams(string p_strSourcePath)
        {
            try
            {
                if (File.Exists(p_strSourcePath))
                {
                    // FileShare.Read lets GetOutputStream open further read-only streams on the
                    // same archive while this one stays open.
                    m_fileSource = new FileStream(p_strSourcePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                    m_binarySourceReader = new BinaryReader(m_fileSource);
                }
                else
                    throw new FileDoesNotExistException(Common.FileDoesNotExistMessage(p_strSourcePath));
            }
            catch (NullReferenceException ex)
            {
                LogFile.Error(ex.StackTrace);
            }
            catch (FormatException ex)
            {
                LogFile.Error(ex.StackTrace);
            }
            catch (Exception ex) when (ex.Message.Contains(Common.FileBeingUsedExceptionMessage(p_strSourcePath )))
            {
                // Any failure whose message contains the in-use text for this path becomes
                // FileIsBeingAccessedException. Because this filter runs first, a
                // FileDoesNotExistException whose message carried that text would be converted as
                // well.
                throw new FileIsBeingAccessedException(ex.Message);
            }
            catch (FileDoesNotExistException ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
                // Logged here and then rethrown, so the constructor can pass it on to the caller.
                throw;
            }
            catch(Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex);
            }


            
        }

        /// <summary>
        /// Builds the entry list and then extracts it. The result is DecompressData's return value,
        /// and it is false if the list is still null.
        /// </summary>
        private bool StartDecompressionSequence()
        {
            bool _blnReturnResult = false;
            
            List<ZipEntry> lstZipEntries = null;

            try
            {
                if (!this.IsArchiveCorrupt() || true)
                {
                    this.SalvageEntriesFromArchive(ref lstZipEntries);
                }
                else
                {
                    _blnReturnResult = this.ReadMetaDataFromArchive(ref lstZipEntries);
                }

                // Replaces any result from the listing step. If the constructor left the streams
                // null, the scan has logged a NullReferenceException, the list is still null, and
                // this returns false.
                _blnReturnResult = this.DecompressData(ref lstZipEntries);

            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
            return _blnReturnResult;
        }

        /// <summary>
        /// Finds entries by sliding a four-byte window over the whole archive and treating every
        /// match of Common.PK_SIGNATURE as a local header. The central directory is not needed, so
        /// entries can be recovered from a damaged or truncated file. Entries are appended in file
        /// order.
        /// </summary>
        private void SalvageEntriesFromArchive(ref List<ZipEntry> p_listZipEntries)
        {
            try
            {
                // The scan starts at byte zero, whatever an earlier check left as the stream
                // position.
                m_fileSource.Seek(0, SeekOrigin.Begin);

                int intSignature = -1;
                
                // Ends when four or fewer bytes remain. A stop request ends the scan, but the
                // entries found so far are still extracted.
                while (m_fileSource.Position + 4 < m_fileSource.Length)
                {
                    if (StopDecompress)
                    {
                        break;
                    }
                    // Reads in little-endian order, so Common.PK_SIGNATURE has to be expressed in
                    // that order to match.
                    intSignature = m_binarySourceReader.ReadInt32();

                    if (intSignature == Common.PK_SIGNATURE)
                    {
                        ZipEntry Entry = new ZipEntry();
                        // The entry's offset is the position of the signature, which is four bytes
                        // back because those bytes were just consumed. WriteDataToDestination
                        // later uses this offset to find the data.
                        Entry.OffsetInArchive = m_fileSource.Position - 4;
                        Entry.LocalHeader = ReadLocalFileHeader();
                        Entry.LocalHeader.ZipLocalHeaderSignature = intSignature;

                        //Need to seek because stored entries and docx files are treated as zip only
                        if (Entry.LocalHeader.CompressionMethod == 0 || Entry.LocalHeader.FileName.Contains(".docx") || Entry.LocalHeader.FileName.Contains(".xlsx") || Entry.LocalHeader.FileName.Contains(".pptx"))
                        {
                            // Stored entries and embedded Office documents carry raw ZIP-like
                            // bytes, so the scan jumps over their extra field and data to avoid
                            // reading their inner signatures as entries of this archive. Deflated
                            // data is not skipped and is scanned byte by byte.
                            m_fileSource.Seek(Entry.LocalHeader.ExtraFieldLength, SeekOrigin.Current);
                            m_fileSource.Seek(Entry.LocalHeader.CompressedSize, SeekOrigin.Current);
                        }

                        // The list is created lazily, so an archive with no signature leaves it
                        // null and DecompressData returns false.
                        if (p_listZipEntries == null)
                            p_listZipEntries = new List<ZipEntry>();

                        // Duplicates are judged by the project's ZipEntry equality, so each match
                        // is normally added once.
                        if (!p_listZipEntries.Contains(Entry))
                            p_listZipEntries.Add(Entry);
                    }
                    
                    const int PREPERCENT = 100;
                    const int BYTESINMB = 2;
                    // The scan maps onto 0 to 50, rounded. Example: with Length 1000 and Position
                    // 500, ((500*100*2)+1000)/(1000*2) gives 50, and dividing by 2 gives 25. At
                    // Position 1000 the result is 100/2 = 50.
                    int intprogress = (int)(((m_fileSource.Position * PREPERCENT * BYTESINMB) + m_fileSource.Length) / (m_fileSource.Length * BYTESINMB) / BYTESINMB);
                    OnProgressUpdate(intprogress);

                    //3 Bytes backward to search for the next Local File Header
                    m_fileSource.Seek(-3, SeekOrigin.Current);
                }
            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// Parses the fields that follow the signature, in ZIP local header order, and leaves the
        /// stream at the end of the file name. The extra field and data are left for the caller. On
        /// a read error it returns the fields read so far.
        /// </summary>
        private ZipLocalHeader ReadLocalFileHeader()
        {

            ZipLocalHeader LocalHeader = new ZipLocalHeader();
            
            try
            {
                // Two-byte fields are read as Int16 and four-byte fields as Int32, in the order
                // the fields are stored in the header.
                LocalHeader.Version = m_binarySourceReader.ReadInt16();
                LocalHeader.GeneralPurposeFlag = m_binarySourceReader.ReadInt16();
                LocalHeader.CompressionMethod = m_binarySourceReader.ReadInt16();
                LocalHeader.LastModificationTime = m_binarySourceReader.ReadInt16();
                LocalHeader.LastModificationDate = m_binarySourceReader.ReadInt16();
                LocalHeader.CRC = m_binarySourceReader.ReadInt32();
                LocalHeader.CompressedSize = m_binarySourceReader.ReadInt32();
                LocalHeader.UncompressedSize = m_binarySourceReader.ReadInt32();
                LocalHeader.FileNameLength = m_binarySourceReader.ReadInt16();
                LocalHeader.ExtraFieldLength = m_binarySourceReader.ReadInt16();

                // With a zero name length, FileName keeps its default value. The extension checks
                // in the scan and the extraction path both depend on this name.
                if (LocalHeader.FileNameLength > 0)
                {
                    Byte[] fileNameBytes = new Byte[LocalHeader.FileNameLength];
                    int intNumberOfBytesRead = m_binarySourceReader.Read(fileNameBytes, 0, LocalHeader.FileNameLength);
                    // The name is decoded as ASCII, so any byte above 127 becomes '?' in the entry
                    // name and in the output path.
                    LocalHeader.FileName = System.Text.Encoding.ASCII.GetString(fileNameBytes );
                }
            }

            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }

            return LocalHeader;
        }

        /// <summary>
        /// Builds the entry list from headers. It lists the central directory, walks the local
        /// headers from the start, and adds entries for directory records that have no local header
        /// at the recorded offset.
        /// </summary>
        private bool ReadMetaDataFromArchive(ref List<ZipEntry> p_listZipEntries)
        {
            bool _blnResult = false;
            List<CentralDirectoryFileHeader> lstCentralDirectoryEntries = null;

            try
            {
                // Generate List of Directory Entries From Central Directory
                _blnResult = this.GenerateFileListingsFromCentralDirectory(ref lstCentralDirectoryEntries);

                // Generate List Of Local File Headers From Entire Archive
                _blnResult = this.ReadLocalFileHeadersFromArchive(ref p_listZipEntries);

                // Verify The Integrity Of The Archive meaning that 
                // "if Local Headers are consistent with CD headers and 
                // if there are local file headers which aren't published in CD"

                if (_blnResult && lstCentralDirectoryEntries?.Count > 0 && p_listZipEntries?.Count > 0)
                {
                    // Filled by VerifyIntegrityOfArchive with the directory records whose offset
                    // matches no local header.
                    List<CentralDirectoryFileHeader> lstMissingLocalHeaders = null;
                    // The check runs only when both listings are non-empty, so an archive without
                    // a readable central directory skips it.
                    _blnResult = this.VerifyIntegrityOfArchive(lstCentralDirectoryEntries, p_listZipEntries, out lstMissingLocalHeaders);

                    // Missing headers are read straight from the offsets that the central
                    // directory records.
                    if (_blnResult && lstMissingLocalHeaders?.Count > 0)
                        _blnResult = this.CreateEntriesForMissingLocalHeaders(ref p_listZipEntries, ref lstMissingLocalHeaders);
                }
            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
            return _blnResult;
        }

        /// <summary>
        /// Matches each central directory record to the local entry at the same offset and compares
        /// their metadata. Records with no matching offset are collected in
        /// p_listMissingLocalHeaders. It returns false at once on a stop request.
        /// </summary>
        private bool VerifyIntegrityOfArchive(List<CentralDirectoryFileHeader> p_listCDRecords, List<ZipEntry> p_listLocalHeaders, out List<CentralDirectoryFileHeader> p_listMissingLocalHeaders)
        {
            bool _blnResult = false;
            p_listMissingLocalHeaders = null;

            try
            {
                foreach (CentralDirectoryFileHeader loop_CDHeader in p_listCDRecords)
                {
                    if (StopDecompress)
                        return false;

                    try
                    {
                        // First() throws InvalidOperationException when no entry has this offset.
                        // The handler below turns that case into a missing-header record instead
                        // of a failure.
                        ZipEntry Entry = p_listLocalHeaders.Where(ZipEntry => ZipEntry.OffsetInArchive == loop_CDHeader.OffsetOfLocalHeader).First();

                        _blnResult = this.IsMetaDataConsistent(Entry.LocalHeader, loop_CDHeader);

                        if (!_blnResult)
                        {
                            LogFile.Error("Archive Integrity Check Failed : Following Local Headers");
                        }
                    }
                    catch (KeyNotFoundException ex)
                    {
                        LogFile.Error(ex.Message);
                        LogFile.Error("Error On Record : " + loop_CDHeader.FileName);
                        LogFile.Error(ex.StackTrace);
                    }
                    catch (InvalidOperationException ex) when(ex.Message.Contains(Common.SEQUENCE_NO_ELEMENTS_EXCEPTION))
                    {
                        // The list is created only on the first miss, so it stays null when every
                        // record is matched.
                        if (p_listMissingLocalHeaders == null)
                            p_listMissingLocalHeaders = new List<CentralDirectoryFileHeader>();

                        p_listMissingLocalHeaders?.Add(loop_CDHeader);
                    }
                    catch (Exception ex)
                    {
                        LogFile.Error(ex.Message);
                        LogFile.Error(ex.StackTrace);
                    }
                }
            }
            catch (NullReferenceException ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }

            return _blnResult;
        }

        /// <summary>
        /// True only when the version, name, compressed size and uncompressed size are equal in
        /// both headers. The CRC, flags and dates are not compared.
        /// </summary>
        private bool IsMetaDataConsistent(ZipLocalHeader p_ZipEntry, CentralDirectoryFileHeader p_CDRecord)
        {
            bool _blnResult = false;

            try
            {
                if (p_ZipEntry.Version == p_CDRecord.VersionNeededToDecompress &&
                   p_ZipEntry.FileName == p_CDRecord.FileName &&
                   p_ZipEntry.CompressedSize == p_CDRecord.CompressedSize &&
                   p_ZipEntry.UncompressedSize == p_CDRecord.UncompressedSize)
                    _blnResult = true;
            }
            catch (NullReferenceException ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }

            return _blnResult;
        }

        /// <summary>
        /// Reads a local header at the offset of each record in p_listMissingLocalHeaders and
        /// appends entries not already listed. It returns false if a stop is requested and true
        /// once every record has been read.
        /// </summary>
        private bool CreateEntriesForMissingLocalHeaders(ref List<ZipEntry> p_listLocalHeaders, ref List<CentralDirectoryFileHeader> p_listMissingLocalHeaders)
        {
            bool _blnResult = false;
            try
            {
                foreach (CentralDirectoryFileHeader loop_CDHeader in p_listMissingLocalHeaders)
                {
                    if (StopDecompress)
                        return false;
                    long f_longOffset = loop_CDHeader.OffsetOfLocalHeader;
                    // Each call moves m_fileSource, which is why every read here starts with an
                    // absolute seek.
                    ZipEntry loop_Entry = this.ReadCorruptedLocalHeaders(f_longOffset);

               
                    if (!p_listLocalHeaders.Contains(loop_Entry))
                    {
                        p_listLocalHeaders.Add(loop_Entry);
                    }

                }
                _blnResult = true;
            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }

            return _blnResult;
        }

        /// <summary>
        /// Parses a local header at a known offset without testing its signature. The signature is
        /// recorded as Common.PK_SIGNATURE whatever bytes are actually there, so a header the scan
        /// could not recognise is still listed.
        /// </summary>
        private ZipEntry ReadCorruptedLocalHeaders(long f_longOffset)
        {
            ZipEntry Entry = new ZipEntry();

            try
            {
                m_fileSource.Seek(f_longOffset, SeekOrigin.Begin);
                Entry.OffsetInArchive = m_fileSource.Position;
                ZipLocalHeader LocalHeader = new ZipLocalHeader();
                LocalHeader.ZipLocalHeaderSignature = Common.PK_SIGNATURE;

                // These four bytes are consumed but not compared, so the fields below are read
                // from the fixed positions that follow them.
                m_binarySourceReader.ReadInt32();

                LocalHeader.Version = m_binarySourceReader.ReadInt16();
                LocalHeader.GeneralPurposeFlag = m_binarySourceReader.ReadInt16();
                LocalHeader.CompressionMethod = m_binarySourceReader.ReadInt16();
                LocalHeader.LastModificationTime = m_binarySourceReader.ReadInt16();
                LocalHeader.LastModificationDate = m_binarySourceReader.ReadInt16();
                LocalHeader.CRC = m_binarySourceReader.ReadInt32();
                LocalHeader.CompressedSize = m_binarySourceReader.ReadInt32();
                LocalHeader.UncompressedSize = m_binarySourceReader.ReadInt32();
                LocalHeader.FileNameLength = m_binarySourceReader.ReadInt16();
                LocalHeader.ExtraFieldLength = m_binarySourceReader.ReadInt16();

                if (LocalHeader.FileNameLength > 0)
                {
                    Byte[] fileNameBytes = new Byte[LocalHeader.FileNameLength];
                    int intNumberOfBytesRead = m_binarySourceReader.Read(fileNameBytes, 0, LocalHeader.FileNameLength);
                    LocalHeader.FileName = System.Text.Encoding.ASCII.GetString(fileNameBytes);
                }

                Entry.LocalHeader = LocalHeader;

                // This leaves the stream just past the entry's data. A read error above skips
                // these seeks and returns the partial entry.
                m_fileSource.Seek(LocalHeader.ExtraFieldLength, SeekOrigin.Current);
                m_fileSource.Seek(LocalHeader.CompressedSize, SeekOrigin.Current);
            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }

            return Entry;
        }

        /// <summary>
        /// Walks the archive from byte zero one header at a time and builds a new list of local
        /// entries. It stops when the next four bytes equal Common.CDFILEHEADER. Running out of
        /// bytes before that raises EndOfStreamException, which is logged, and the method returns
        /// false.
        /// </summary>
        private bool ReadLocalFileHeadersFromArchive(ref List<ZipEntry> p_listZipEntries)
        {
            bool _blnResult = false;
            // The caller's list reference is replaced, so entries it held before are dropped from
            // this list.
            p_listZipEntries = new List<ZipEntry>();

            try
            {
                m_fileSource.Seek(0, SeekOrigin.Begin);
                int intSignature = -1;

                // The loop ends only on the central directory signature or on an exception. A stop
                // request returns false.
                while (intSignature != Common.CDFILEHEADER)
                {
                    if (StopDecompress)
                        return false;

                    // Unlike the salvage scan there is no step back. After a non-matching value
                    // the next read begins four bytes later, so the walk depends on each skip
                    // landing exactly on the next header.
                    intSignature = m_binarySourceReader.ReadInt32();

                    if (intSignature == Common.PK_SIGNATURE)
                    {
                        ZipEntry Entry = new ZipEntry();
                        Entry.OffsetInArchive = m_fileSource.Position - 4;
                        ZipLocalHeader LocalHeader = new ZipLocalHeader();
                        LocalHeader.ZipLocalHeaderSignature = intSignature;

                        LocalHeader.Version = m_binarySourceReader.ReadInt16();
                        LocalHeader.GeneralPurposeFlag = m_binarySourceReader.ReadInt16();
                        LocalHeader.CompressionMethod = m_binarySourceReader.ReadInt16();
                        LocalHeader.LastModificationTime = m_binarySourceReader.ReadInt16();
                        LocalHeader.LastModificationDate = m_binarySourceReader.ReadInt16();
                        LocalHeader.CRC = m_binarySourceReader.ReadInt32();
                        LocalHeader.CompressedSize = m_binarySourceReader.ReadInt32();
                        LocalHeader.UncompressedSize = m_binarySourceReader.ReadInt32();
                        LocalHeader.FileNameLength = m_binarySourceReader.ReadInt16();
                        LocalHeader.ExtraFieldLength = m_binarySourceReader.ReadInt16();

                        if (LocalHeader.FileNameLength > 0)
                        {
                            Byte[] fileNameBytes = new Byte[LocalHeader.FileNameLength];
                            int intNumberOfBytesRead = m_binarySourceReader.Read(fileNameBytes, 0, LocalHeader.FileNameLength);
                            LocalHeader.FileName = System.Text.Encoding.ASCII.GetString(fileNameBytes);
                        }

                        Entry.LocalHeader = LocalHeader;

                        // Skipping the extra field and the compressed data puts the stream on
                        // whatever follows the entry, which is normally the next signature.
                        m_fileSource.Seek(LocalHeader.ExtraFieldLength, SeekOrigin.Current);
                        m_fileSource.Seek(LocalHeader.CompressedSize, SeekOrigin.Current);

                        if (!p_listZipEntries.Contains(Entry))
                            p_listZipEntries.Add(Entry);
                    }
                }

                // Reached only after the central directory signature has been read.
                _blnResult = true;
            }
            catch (NullReferenceException ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
            catch (EndOfStreamException ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }

            return _blnResult;
        }

        /// <summary>
        /// True only when the archive begins with the local header signature and an end record sits
        /// where IsCentralDirectoryPresent looks for it. A read error returns false.
        /// </summary>
        private bool IsArchiveCorrupt()
        {
            bool _blnResult = false;
            try
            {
                _blnResult = this.ValidatePKSignatureAtArchiveStart();
                
                if (_blnResult)
                    _blnResult = this.IsCentralDirectoryPresent();
            }
            catch (EndOfStreamException ex)
            { 
                LogFile.Error(ex);
            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
            return _blnResult;
        }

        /// <summary>
        /// Reads the first four bytes and compares them with Common.PK_SIGNATURE. A file shorter
        /// than four bytes keeps the zero value and returns false.
        /// </summary>
        private bool ValidatePKSignatureAtArchiveStart()
        {
            bool bln_Result = false;
            try
            {
                int f_Signature = 0x000000; 

                // Set the pointer at the start of the file
                m_fileSource.Seek(0, SeekOrigin.Begin);

                // This guard keeps ReadInt32 from throwing EndOfStreamException on a tiny file.
                if (m_fileSource.Length >= 4)
                    f_Signature = m_binarySourceReader.ReadInt32();

                if (f_Signature == Common.PK_SIGNATURE)
                    bln_Result = true;
            }
            catch (NullReferenceException ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
            catch (EndOfStreamException ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
            return bln_Result;
        }

        /// <summary>
        /// Lists the central directory records. It returns true whenever the end record is found,
        /// even if the directory list is empty because a read failed.
        /// </summary>
        private bool GenerateFileListingsFromCentralDirectory( ref List<CentralDirectoryFileHeader> p_listCentralDirectoryEntries)
        {
            bool _blnResult = false;
            try
            {
                _blnResult = this.IsCentralDirectoryPresent();

                if (_blnResult)
                {
                    // Read End Of Central Directory Record
                   EndOfCentralDirectoryRecord EOCDRecord = this.ReadEndOfCentralDirectoryRecord();

                    //Read the Central Directory 
                   if(EOCDRecord != null )
                        p_listCentralDirectoryEntries = this.ReadCentralDirectory(EOCDRecord.OffsetToCd, EOCDRecord.TotalNumberOfCdRecords);

                    // IsCentralDirectoryPresent must run immediately before
                    // ReadEndOfCentralDirectoryRecord, because the read steps back four bytes from
                    // where the check left the stream.
                    _blnResult =  true;
                }
            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
            return _blnResult;
        }

        /// <summary>
        /// Looks for the end record at exactly Common.EOCD_LENGTH bytes before the end of the file.
        /// If a comment follows the record, it starts earlier and is not found there.
        /// </summary>
        private bool IsCentralDirectoryPresent()
        {
            bool _blnResult = false;

            try
            {
                // A file shorter than Common.EOCD_LENGTH makes this seek throw IOException, which
                // is logged, and the method returns false.
                m_fileSource.Seek(Common.EOCD_LENGTH * -1, SeekOrigin.End);

                int intSignature = m_binarySourceReader.ReadInt32();

                if (intSignature == Common.EOCD_SIGNATURE)
                    _blnResult = true;

            }
            catch (EndOfStreamException ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
            catch (IOException ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }

            return _blnResult;
        }

        private EndOfCentralDirectoryRecord ReadEndOfCentralDirectoryRecord()
        {
            EndOfCentralDirectoryRecord _Record = null;

            try
            {
                // Read the Signature  
                m_fileSource.Seek(-4, SeekOrigin.Current);

                // The record is created only after the seek succeeds. A later read error therefore
                // returns a partly filled record rather than null.
                _Record = new EndOfCentralDirectoryRecord();

                _Record.Signature = m_binarySourceReader.ReadInt32();
                _Record.DiskNumber = m_binarySourceReader.ReadInt16();
                _Record.CdStartsOnDisk = m_binarySourceReader.ReadInt16();
                _Record.NumberOfCdRecordsOnDisk = m_binarySourceReader.ReadInt16();
                _Record.TotalNumberOfCdRecords = m_binarySourceReader.ReadInt16();
                _Record.SizeOfCD = m_binarySourceReader.ReadInt32();
                _Record.OffsetToCd = m_binarySourceReader.ReadInt32();
                _Record.CommentLength = m_binarySourceReader.ReadInt16();

                // The comment bytes are consumed and decoded as ASCII. Zero bytes read leaves
                // Comment unset.
                if (_Record.CommentLength > 0)
                {
                    Byte[] commentBytes = new Byte[_Record.CommentLength];
                    int intNumberOfBytesRead = m_binarySourceReader.Read(commentBytes, 0, _Record.CommentLength);
                    if (intNumberOfBytesRead > 0)
                        _Record.Comment = System.Text.Encoding.ASCII.GetString(commentBytes);
                }

            }
            catch (EndOfStreamException ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
            catch (IOException ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }

            return _Record;
        }

        /// <summary>
        /// Reads p_shortTotalNumberOfRecords central directory records starting at p_intOffsetToCD.
        /// A stop request returns null, and a read error returns the records parsed so far.
        /// </summary>
        private List<CentralDirectoryFileHeader> ReadCentralDirectory( int p_intOffsetToCD , Int16 p_shortTotalNumberOfRecords)
        {
            List<CentralDirectoryFileHeader> _FileHeaders = new List<CentralDirectoryFileHeader>();
            
            try
            {
                // seek by offset to central directory file header
                m_fileSource.Seek(p_intOffsetToCD, SeekOrigin.Begin);

                //loop number of central directory records
                for (int intIndex = 0; intIndex < p_shortTotalNumberOfRecords; intIndex++)
                {
                    // Returning null here makes GenerateFileListingsFromCentralDirectory leave the
                    // caller's list null, so the comparison step is skipped.
                    if (StopDecompress)
                        return null;
                    //validate the signature of central directory header
                    int intCentralDirectoryFileHeaderSignature = m_binarySourceReader.ReadInt32();

                    // A value that is not a directory header still counts toward the record total.
                    // Its fields are not read, and the next record read starts four bytes later.
                    if (this.IsCentralDirectoryFileHeader(intCentralDirectoryFileHeaderSignature))
                    {
                        CentralDirectoryFileHeader FileHeader = new CentralDirectoryFileHeader();

                        //read file metadata
                        FileHeader.ZipLocalHeaderSignature = intCentralDirectoryFileHeaderSignature;
                        FileHeader.VersionUsedToCompress = m_binarySourceReader.ReadInt16();
                        FileHeader.VersionNeededToDecompress = m_binarySourceReader.ReadInt16();
                        FileHeader.GeneralPurposeFlag = m_binarySourceReader.ReadInt16();
                        FileHeader.CompressionMethod = m_binarySourceReader.ReadInt16();
                        FileHeader.LastModificationTime = m_binarySourceReader.ReadInt16();
                        FileHeader.LastModificationDate = m_binarySourceReader.ReadInt16();
                        FileHeader.CRC = m_binarySourceReader.ReadInt32();
                        FileHeader.CompressedSize = m_binarySourceReader.ReadInt32();
                        FileHeader.UncompressedSize = m_binarySourceReader.ReadInt32();
                        FileHeader.FileNameLength = m_binarySourceReader.ReadInt16();
                        FileHeader.ExtraFieldLength = m_binarySourceReader.ReadInt16();
                        FileHeader.FileCommentLength = m_binarySourceReader.ReadInt16();
                        FileHeader.DiskNumberOnWhichFileStarts = m_binarySourceReader.ReadInt16();
                        FileHeader.InteralAttributes = m_binarySourceReader.ReadInt16();
                        FileHeader.ExternalAttributes = m_binarySourceReader.ReadInt32();
                        // The offset links this record to a local entry. VerifyIntegrityOfArchive
                        // matches it against ZipEntry.OffsetInArchive.
                        FileHeader.OffsetOfLocalHeader = m_binarySourceReader.ReadInt32();

                        if (FileHeader.FileNameLength > 0)
                        {
                            Byte[] fileNameBytes = new Byte[FileHeader.FileNameLength];
                            int intNumberOfBytesRead = m_binarySourceReader.Read(fileNameBytes, 0, FileHeader.FileNameLength);
                            if (intNumberOfBytesRead > 0)
                            {
                                FileHeader.FileName = System.Text.Encoding.ASCII.GetString(fileNameBytes);
                            }
                        }

                        // The extra field and comment are read in full even when only the name is
                        // used, because the next record starts right after them.
                        if (FileHeader.ExtraFieldLength > 0)
                        {
                            Byte[] extrabyte = new Byte[FileHeader.ExtraFieldLength];
                            int intBytesRead = m_binarySourceReader.Read(extrabyte, 0, FileHeader.ExtraFieldLength);
                            if (intBytesRead > 0)
                                FileHeader.ExtraFields = extrabyte;
                        }

                        if (FileHeader.FileCommentLength > 0)
                        {
                            Byte[] commentBytes = new Byte[FileHeader.FileCommentLength];
                            int intBytesRead = m_binarySourceReader.Read(commentBytes, 0, FileHeader.FileCommentLength);
                            if (intBytesRead > 0)
                                FileHeader.FileComment = System.Text.Encoding.ASCII.GetString(commentBytes);
                        }

                        _FileHeaders.Add(FileHeader);
                    }
                }
            }
            catch (NullReferenceException ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }

            return _FileHeaders;
        }

        /// <summary>
        /// True only when the value equals Common.CDFILEHEADER.
        /// </summary>
        private bool IsCentralDirectoryFileHeader(int p_intMagicNumber)
        {
            bool _blnResult = false;
            if (p_intMagicNumber == Common.CDFILEHEADER)
                _blnResult = true;

            return _blnResult;
        }

        /// <summary>
        /// Creates the output archive, first deleting any file already at that path, and wraps it
        /// in a ZipOutputStream. The second argument is not read here.
        /// </summary>
        private void InitializeFileStreams(string p_strOutputPath , string p_strSourceFilePath)
        {
            try
            {
                if (File.Exists(p_strOutputPath))
                    File.Delete(p_strOutputPath);
                
                m_fileOutput        = File.Create(p_strOutputPath);
                m_zipOutputWriter   = new ZipOutputStream(m_fileOutput );
                // SharpZipLib levels run from 0 for no compression to 9 for the smallest output,
                // and 3 favours speed.
                m_zipOutputWriter.SetLevel(3);                                        
            }
            catch(NullReferenceException ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
            catch(Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// False for directories and also when the attributes cannot be read. A missing path is
        /// therefore handled as a folder by CompressData.
        /// </summary>
        private bool IsSourceAFile(string p_strSource)
        {
            bool _bln_Result = false;
            try
            {
                FileAttributes attr = File.GetAttributes(p_strSource);

                    if ((attr & FileAttributes.Directory) != FileAttributes.Directory)
                        _bln_Result = true;
            }
            catch(Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
            return _bln_Result;
        }

        /// <summary>
        /// Writes every entry, then closes the archive. Closing runs even when CompressData
        /// returned false, so a partial archive is still finished.
        /// </summary>
        private bool StartCompressionSequence()
        {
            bool blnResult = false;

            try
            {
                blnResult = this.CompressData(m_strSourcePath);
                // With IsStreamOwner set, closing the zip stream finishes the archive and also
                // closes m_fileOutput. Compress does not dispose the instance, so this is where
                // the file is released.
                m_zipOutputWriter.IsStreamOwner = true;
                m_zipOutputWriter.Close();
            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }

            return blnResult;
        }

        /// <summary>
        /// Starts one worker to extract the entries and blocks until it signals. The result is true
        /// only if the worker emptied the list.
        /// </summary>
        private bool DecompressData(ref List<ZipEntry> p_ZipEntries)
        {
            bool _blnResult = false;

            try
            {
                if(p_ZipEntries == null)
                    return false;

                m_listZipEntries = p_ZipEntries;
                // Reset on every run because these counters are static and keep their values from
                // any earlier extraction.
                NumberOfFilesInArchive = p_ZipEntries.Count;
                NumberOfFileSProcessed = 0;

                // The loop body runs once and starts a single worker named Common.ThreadIdentifier
                // followed by "1".
                for (int i = 1; i <= 1; i++)
                {
                    Thread _worker = new Thread(new ThreadStart(this.StartUnzipping));
                    _worker.Name = Common.ThreadIdentifier + i.ToString();
                    _worker.Start();

                }

                // The wait ends when the worker calls Set, which it does after draining the list
                // or when it stops on an exception.
                f_manualResetEvent.WaitOne();

                // A worker that stopped on an exception leaves entries unwritten in the list.
                _blnResult = m_listZipEntries.Count == 0;
            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }

            return _blnResult;
        }

        /// <summary>
        /// Worker body. It takes the first entry from the shared list, extracts deflated entries
        /// (method 8) through a DeflateStream and copies stored entries (method 0) as raw bytes,
        /// then reports progress. Entries with any other method are removed and counted but not
        /// written.
        /// </summary>
        public void StartUnzipping()
        {
            try
            {
                // The entry is removed before it is written, so a failed entry is not retried. The
                // list empties even when some entries are skipped.
                while (m_listZipEntries.Count > 0 )
                {
                    ZipEntry loopEntry = null;
                    FileStream o_fileSourceArchive = null;
                    DeflateStream o_deflateStreamSource = null;
                    FileStream o_fileOutput = null;

                    // The lock guards the read and the removal together. The list itself is also
                    // the lock object.
                    lock (m_listZipEntries)
                    {
                        loopEntry = m_listZipEntries.First();
                        m_listZipEntries.Remove(loopEntry);
                    }

                    // Each entry gets its own archive stream, DeflateStream and output file from
                    // GetOutputStream.
                    if (loopEntry.LocalHeader.CompressionMethod == 8)
                    {
                        this.GetOutputStream(ref o_fileSourceArchive, ref o_deflateStreamSource, ref o_fileOutput, ref loopEntry);
                        // As for stored entries, an entry whose output could not be opened is skipped.
                        if (o_fileOutput != null && o_fileSourceArchive != null)
                        try
                        {
                            this.WriteDataToDestination(ref o_fileSourceArchive, ref o_deflateStreamSource, ref o_fileOutput, loopEntry);
                        }
                        catch (Exception ex)
                        {
                            // The failed attempt closed all three streams in its finally block, so
                            // they are reopened. FileMode.Create truncates the partial output
                            // before the byte-by-byte retry.
                            this.GetOutputStream(ref o_fileSourceArchive, ref o_deflateStreamSource, ref o_fileOutput, ref loopEntry);
                            this.WriteDataToDestinationInChunks(ref o_fileSourceArchive, ref o_deflateStreamSource, ref o_fileOutput, loopEntry);
                        }
                    }
                    else if (loopEntry.LocalHeader.CompressionMethod == 0)
                    {
                        // Stored entries need no DeflateStream, so the overload without one is
                        // used.
                        this.GetOutputStream(ref o_fileSourceArchive, ref o_fileOutput, ref loopEntry);
                        if (o_fileOutput != null && o_fileSourceArchive != null)
                            this.WriteDataToDestination(ref o_fileSourceArchive, ref o_fileOutput, loopEntry);
                    }

                    const int PERCENTAGE = 100;
                    const int BYTESINMB = 2;
                    const int PROGLIMIT = 4;

                    // The postfix increment makes the first entry contribute 0. Example with 4
                    // entries: counts 0 to 3 give (0+4)/8/4=0, (200+4)/8/4=6, (400+4)/8/4=12 and
                    // (600+4)/8/4=18, so the reported values are 50, 56, 62 and 68.
                    int progress = (((NumberOfFileSProcessed++ * PERCENTAGE * BYTESINMB) + NumberOfFilesInArchive) /
                                             (NumberOfFilesInArchive * BYTESINMB)) / PROGLIMIT;
                    OnProgressUpdate(PERCENTAGE / 2 + progress);
                }

                // Releases DecompressData only after the list is empty.
                f_manualResetEvent.Set();
            }
            catch (Exception ex)
            {
                // Set on failure too, so that DecompressData never waits forever. Entries left in
                // the list then make its result false.
                f_manualResetEvent.Set();
                LogFile.Error(ex.Message);
                LogFile.Error(ex);
            }
        }

        /// <summary>
        /// Opens the streams for one deflated entry: a fresh read-only archive stream, a
        /// DeflateStream over it, and the output file. Parent folders are created as needed. On any
        /// failure the references that were not reached stay null, and StartUnzipping skips the
        /// entry.
        /// </summary>
        private void GetOutputStream(ref FileStream p_streamSourceArchive, ref DeflateStream p_deflateSource, ref FileStream p_streamOutput , ref ZipEntry p_Entry)
        {
            try
            {
                if (!Directory.Exists(m_strOutputPath))
                {
                    Directory.CreateDirectory(m_strOutputPath);
                }

                string strOutputFilePath = this.GetEntryOutputPath(p_Entry.LocalHeader.FileName);

                // A separate stream per entry keeps this seek and read independent of
                // m_fileSource.
                p_streamSourceArchive = new FileStream(m_strSourcePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                p_deflateSource = new DeflateStream(p_streamSourceArchive, CompressionMode.Decompress);

                string strDirectortoBeCreated = Path.GetDirectoryName(strOutputFilePath);

                if (!Directory.Exists(strDirectortoBeCreated))
                    Directory.CreateDirectory(strDirectortoBeCreated);

                // FileMode.Create replaces an existing file of the same name.
                p_streamOutput = new FileStream(strOutputFilePath, FileMode.Create, FileAccess.Write);
            }
            catch (FileIsBeingAccessedException ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
            catch (Exception ex) when ( ex.Message.Contains("Could not find a part"))
            {
            }
            catch(Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// Same steps as the deflate overload but without a DeflateStream, for stored entries.
        /// </summary>
        private void GetOutputStream(ref FileStream p_streamSourceArchive , ref FileStream p_streamOutput , ref ZipEntry p_Entry)
        {
            try
            {
                if (!Directory.Exists(m_strOutputPath))
                {
                    Directory.CreateDirectory(m_strOutputPath);
                }

                string strOutputFilePath = this.GetEntryOutputPath(p_Entry.LocalHeader.FileName);

                p_streamSourceArchive = new FileStream(m_strSourcePath, FileMode.Open, FileAccess.Read, FileShare.Read);

                string strDirectortoBeCreated = Path.GetDirectoryName(strOutputFilePath);

                if (!Directory.Exists(strDirectortoBeCreated))
                    Directory.CreateDirectory(strDirectortoBeCreated);

                p_streamOutput = new FileStream(strOutputFilePath, FileMode.Create, FileAccess.Write);
            }
            catch (FileIsBeingAccessedException ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
            catch (Exception ex) when (ex.Message.Contains("Could not find a part"))
            {
                // Unlike the deflate overload, a missing path part is logged here.
                LogFile.Error(ex.Message);
            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// Maps an entry name to a path under m_strOutputPath and throws IOException when the
        /// resolved path falls outside that folder. In GetOutputStream this error is logged and the
        /// entry is skipped.
        /// </summary>
        private string GetEntryOutputPath(string p_strEntryName)
        {
            // The trailing separator keeps a sibling folder with the same prefix from passing.
            // Example: base "C:\out\" rejects "C:\out2\a.txt", although "C:\out" alone would have
            // matched it.
            string strBasePath = Path.GetFullPath(m_strOutputPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // Forward slashes become backslashes, and GetFullPath resolves ".." segments. A name
            // like "../x.txt" therefore resolves to the parent of the output folder and is
            // rejected.
            string strFullPath = Path.GetFullPath(m_strOutputPath + Path.DirectorySeparatorChar + p_strEntryName.Replace("/", "\\"));

            // Ordinal matching ignores case, so a base path that differs from the resolved path
            // only in letter case still matches.
            if (!strFullPath.StartsWith(strBasePath, StringComparison.OrdinalIgnoreCase))
                throw new IOException("Entry is outside the output directory : " + p_strEntryName);

            return strFullPath;
        }

        /// <summary>
        /// Fallback inflation one byte at a time. It keeps every byte produced before the first
        /// decode error and stops there, so a damaged entry yields a truncated file instead of
        /// nothing.
        /// </summary>
        private void WriteDataToDestinationInChunks(ref FileStream p_streamSourceArchive, ref DeflateStream p_deflateSource, ref FileStream p_streamOutput , ZipEntry p_zipEntry)
        {
            // Moving the base stream before the first read positions the DeflateStream, since it
            // pulls its input from the current position. The data begins after the fixed header,
            // the name and the extra field.
            p_streamSourceArchive.Seek(p_zipEntry.OffsetInArchive, SeekOrigin.Begin);
            int intOffsetInZipArchive = Common.LOCAL_HEADER_SIZE + p_zipEntry.LocalHeader.FileNameLength + p_zipEntry.LocalHeader.ExtraFieldLength;
            p_streamSourceArchive.Seek(intOffsetInZipArchive, SeekOrigin.Current);
            using (p_deflateSource)
            {
                using (p_streamOutput)
                {
                    int readByte = -1;
                    do
                    {
                        try
                        {
                            // Output from earlier bytes has already been written when a later byte
                            // fails.
                            readByte = p_deflateSource.ReadByte();
                            if(readByte != -1)
                                p_streamOutput.WriteByte((byte)readByte);
                        }
                        catch(Exception ex)
                        {
                            // Any error ends the loop, and the using blocks close the output and
                            // the DeflateStream.
                            break;
                        }

                    } while (readByte != -1);
                    
                }
            }
        }

        /// <summary>
        /// Inflates one entry in a single CopyTo. Only unexpected exception types propagate, which
        /// makes StartUnzipping retry the entry in chunks. All three streams are closed before
        /// returning or throwing.
        /// </summary>
        private void WriteDataToDestination(ref FileStream p_streamSourceArchive, ref DeflateStream p_deflateSource, ref FileStream p_streamOutput, ZipEntry p_zipEntry)
        {
            try
            {
                try
                {
                    p_streamSourceArchive.Seek(p_zipEntry.OffsetInArchive, SeekOrigin.Begin);
                    int intOffsetInZipArchive = Common.LOCAL_HEADER_SIZE + p_zipEntry.LocalHeader.FileNameLength + p_zipEntry.LocalHeader.ExtraFieldLength;
                    p_streamSourceArchive.Seek(intOffsetInZipArchive, SeekOrigin.Current);
                    // Copies until the DeflateStream reports the end of the compressed data, in
                    // blocks of Configuration.DEFLATE_BUFFER_SIZE.
                    p_deflateSource.CopyTo(p_streamOutput, Configuration.DEFLATE_BUFFER_SIZE);
                }
                catch (ArgumentNullException ex)
                {
                    LogFile.Error(ex.Message);
                    LogFile.Error(ex.ParamName + " : " + ex.StackTrace);
                }
                catch (NullReferenceException ex)
                {
                    LogFile.Error(ex.Message);
                    LogFile.Error(ex.StackTrace);
                }
                catch (IndexOutOfRangeException ex)
                {
                    LogFile.Error(ex.Message);
                    LogFile.Error(ex.StackTrace);
                }
                catch (Exception)
                {
                    // Rethrown after the finally block closes the streams. That is why the retry
                    // in StartUnzipping reopens them.
                    throw;
                }
            }
            finally
            {
                // Closing here keeps a failed entry from holding the output file or a read handle
                // on the archive.
                p_streamSourceArchive.Close();
                p_streamOutput.Close();
                p_deflateSource.Close();
            }
        }

        /// <summary>
        /// Copies a stored entry's bytes straight to the output. For stored entries the compressed
        /// size equals the file size. Any error is logged and not rethrown.
        /// </summary>
        private void WriteDataToDestination(ref FileStream p_streamSourceArchive , ref FileStream p_streamOutput , ZipEntry p_zipEntry)
        {
            try
            {
                try
                {
                    p_streamSourceArchive.Seek(p_zipEntry.OffsetInArchive, SeekOrigin.Begin);
                    int intOffsetInZipArchive = Common.LOCAL_HEADER_SIZE + p_zipEntry.LocalHeader.FileNameLength + p_zipEntry.LocalHeader.ExtraFieldLength;
                    p_streamSourceArchive.Seek(intOffsetInZipArchive, SeekOrigin.Current);
                    // Sized from the header field. An entry of zero bytes writes nothing and
                    // leaves an empty file.
                    var buffer = new byte[p_zipEntry.LocalHeader.CompressedSize];
                    int intBytesRead;
                    intBytesRead = p_streamSourceArchive.Read(buffer, 0, p_zipEntry.LocalHeader.CompressedSize);
                    if (intBytesRead > 0)
                        p_streamOutput.Write(buffer, 0, intBytesRead);
                }
                catch (ArgumentNullException ex)
                {
                    LogFile.Error(ex.Message);
                    LogFile.Error(ex.ParamName + " : " + ex.StackTrace);
                }
                catch (NullReferenceException ex)
                {
                    LogFile.Error(ex.Message);
                    LogFile.Error(ex.StackTrace);
                }
                catch (IndexOutOfRangeException ex)
                {
                    LogFile.Error(ex.Message);
                    LogFile.Error(ex.StackTrace);
                }
                catch (Exception ex)
                {
                    LogFile.Error(p_zipEntry.LocalHeader.FileName + " : " + ex.Message);
                    LogFile.Error(ex.StackTrace);
                }
            }
            finally
            {
                p_streamSourceArchive.Close();
                p_streamOutput.Close();
            }
        }

        /// <summary>
        /// Works out how many leading characters to drop from each full path to form entry names,
        /// then compresses a single file or walks a folder.
        /// </summary>
        private bool CompressData(string p_strSourcePath)
        {
            bool _blnResult = false;
            try
            {
                int intFolderOffset = 0;
                // Example for a file: "C:\in\a.txt" gives offset 6, so the entry is "a.txt". For a
                // folder, "C:\in" and "C:\in\" both give 6, so "C:\in\sub\b.txt" becomes
                // "sub\b.txt".
                if (this.IsSourceAFile(p_strSourcePath))
                    intFolderOffset = p_strSourcePath.LastIndexOf("\\") + 1;
                else 
                    intFolderOffset = p_strSourcePath.Length + (p_strSourcePath.EndsWith("\\") ? 0 : 1);

                // A folder's own name is not part of the entry names. Only the paths below it are
                // stored.
                _blnResult = this.IsSourceAFile(p_strSourcePath) ? this.WriteCompressedDataToFile(p_strSourcePath, intFolderOffset) : this.ProcessDirectory(p_strSourcePath, intFolderOffset);
            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
            return _blnResult;
        }

        private bool ProcessDirectory(string p_strSourceDirectory , int p_intFolderNameOffset)
        {
            // True once a file is written here or below; any file that fails makes the result false.
            bool _blnResult = false;
            bool _blnFailed = false;
            try
            {
                // Files are added before subfolders, so each folder's files come before the
                // entries of its subfolders in the archive.
                string[] strFiles = Directory.GetFiles(p_strSourceDirectory);

                if (strFiles != null && strFiles.Length > 0)
                {
                    foreach (string file in strFiles)
                    {                       
                        if (StopCompress)
                            return false;

                        // The loop continues after a failed file, so one unreadable file does not
                        // stop the others from being added.
                        if (this.WriteCompressedDataToFile(file, p_intFolderNameOffset))
                            _blnResult = true;
                        else
                            _blnFailed = true;
                    }
                }

                string[] strDirectories = Directory.GetDirectories(p_strSourceDirectory);
                foreach (string dir in strDirectories)
                {
                    if (StopCompress)
                        return false;
                    // A subfolder without any file writes nothing, which is no failure.
                    if (this.ProcessDirectory(dir, p_intFolderNameOffset))
                        _blnResult = true;
                    else if (Directory.EnumerateFiles(dir, "*", SearchOption.AllDirectories).Any())
                        _blnFailed = true;
                }
            }

            catch (NullReferenceException ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
            return _blnResult && !_blnFailed;
        }

        /// <summary>
        /// Adds one file as a new archive entry named by the path after p_intFolderOffset, with its
        /// last write time and size. It returns true once the contents have been copied.
        /// </summary>
        private bool WriteCompressedDataToFile(string p_strSourcePath , int p_intFolderOffset)
        {
            bool _blnResult = false;
            try
            {
                if (StopCompress)
                    return false;

                FileInfo fi = new FileInfo(p_strSourcePath);
    
                // The offset comes from the top-level source, so nested files keep their relative
                // folders in the name.
                string entryName = p_strSourcePath.Substring(p_intFolderOffset);
                // CleanName turns backslashes into forward slashes, as ZIP entry names use them.
                entryName = ICSharpCode.SharpZipLib.Zip.ZipEntry.CleanName(entryName);
                ICSharpCode.SharpZipLib.Zip.ZipEntry newEntry = new ICSharpCode.SharpZipLib.Zip.ZipEntry(entryName);
                newEntry.DateTime = fi.LastWriteTime;
                newEntry.Size = fi.Length;

                // Each entry must be opened with PutNextEntry before its data is written and
                // closed afterwards, in that order, on the single shared output stream.
                m_zipOutputWriter.PutNextEntry(newEntry);

                byte[] buffer = new byte[Configuration.COMPRESSION_BUFFER_SIZE];
                using (FileStream strmReader = File.OpenRead(p_strSourcePath))
                {
                    // StreamUtils.Copy writes the whole file through the buffer, compressed at the
                    // level set when the stream was created.
                    StreamUtils.Copy(strmReader, m_zipOutputWriter, buffer);
                    _blnResult = true;
                }
                // Closing the entry writes its trailing data, so the next PutNextEntry starts a
                // new entry.
                m_zipOutputWriter?.CloseEntry();
            }
            catch (NullReferenceException ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }

            return _blnResult;

        }

        /// <summary>
        /// Extracts into a folder named after the archive under the application base directory. It
        /// reports 0, then the scan and extraction progress, then 100. FileIsBeingAccessedException
        /// and FileDoesNotExistException reach the caller; other errors give false.
        /// </summary>
        public static bool Decompress(string p_strSourceArchivePath)
        {
            bool _blnResult = false;
            SysZipUtility zipUtility = null;
            try
            {
                // A constructor that logs an error still returns an instance with null streams.
                // StartDecompressionSequence then returns false.
                zipUtility = new SysZipUtility(Configuration.MODE.DEFLATE, p_strSourceArchivePath);
                zipUtility.OnProgressUpdate(0);
                if (zipUtility == null) throw new NullReferenceException();
                _blnResult = zipUtility.StartDecompressionSequence();
                // Sent whether or not extraction succeeded, so listeners cannot infer success from
                // reaching 100.
                zipUtility.OnProgressUpdate(100);
                
            }
            catch (NullReferenceException ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
            catch (FileIsBeingAccessedException)
            {
                throw ;
            }
            catch (FileDoesNotExistException )
            {
                throw;
            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
            finally
            {
                // Closes the archive stream and reader that the constructor opened.
                ((IDisposable)zipUtility)?.Dispose();
                zipUtility = null;
            }

            return _blnResult;

        }

        /// <summary>
        /// Same as the one-argument form but extracts into p_strOutputDirectory without clearing it
        /// first. Only FileDoesNotExistException is rethrown here.
        /// </summary>
        public static bool Decompress(string p_strSourceArchivePath , string p_strOutputDirectory)
        {
            bool _blnResult = false;
            SysZipUtility zipUtility = null;
            try
            {
                zipUtility = new SysZipUtility(Configuration.MODE.DEFLATE, p_strSourceArchivePath , p_strOutputDirectory);
                zipUtility.OnProgressUpdate(0);
                if (zipUtility == null) throw new NullReferenceException();
                _blnResult = zipUtility.StartDecompressionSequence();
                zipUtility.OnProgressUpdate(100);
            }
            catch (FileDoesNotExistException)
            {
                throw;
            }
            catch (NullReferenceException ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
            finally
            {
                ((IDisposable)zipUtility)?.Dispose();
                zipUtility = null;
            }

            return _blnResult;

        }

        /// <summary>
        /// Archives a file or folder under the application base directory. A pending stop request
        /// returns false before the output file is created.
        /// </summary>
        public static bool Compress(string p_strSource )
        {
            bool _blnResult = false;
            SysZipUtility zipUtility = null;
            try
            {
                if (StopCompress)
                    return false;

                zipUtility = new SysZipUtility(Configuration.MODE.COMPRESS, p_strSource);
                if (zipUtility == null) throw new NullReferenceException();
                _blnResult = zipUtility.StartCompressionSequence();
            }
            catch (NullReferenceException ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
            finally
            {
                zipUtility = null;
            }

            return _blnResult;
        }

        /// <summary>
        /// Archives into p_strOutputDirectory, which may be an archive path or a folder that
        /// receives an archive named after the source.
        /// </summary>
        public static bool Compress(string p_strSource , string p_strOutputDirectory)
        {
            bool _blnResult = false;
            SysZipUtility zipUtility = null;
            try
            {
                zipUtility = new SysZipUtility(Configuration.MODE.COMPRESS, p_strSource , p_strOutputDirectory);
                if (zipUtility == null) throw new NullReferenceException();
                _blnResult = zipUtility.StartCompressionSequence();
            }
            catch (NullReferenceException ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
            finally
            {
                zipUtility = null;
            }

            return _blnResult;
        }


        /// <summary>
        /// Delegates to the static method, which builds its own instance. The state of the instance
        /// this is called on is not used.
        /// </summary>
        public bool DecompressArchive(string p_strSourceArchivePath)
        {
            return Decompress(p_strSourceArchivePath);

        }

        public bool DecompressArchive(string p_strSourceArchivePath , string p_strOutputArchivePath)
        {
            return Decompress(p_strSourceArchivePath , p_strOutputArchivePath);
        }

        /// <summary>
        /// Raises the instance event only if it has subscribers, and always raises the static one.
        /// </summary>
        private void OnProgressUpdate(int p_percentage)
        {
            eProgressPercent?.Invoke(p_percentage);
            DeflateProgressChanged(p_percentage);
        }

        #region "IDisposable Support"

        private bool disposedValue;

        /// <summary>
        /// Both the explicit Dispose and the finalizer close the streams. The event and the entry
        /// list are cleared only on an explicit Dispose. Repeat calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    f_manualResetEvent = null;
                    m_listZipEntries = null;
         
                }              
                // Closing a FileStream that is already closed has no effect, so closing the reader
                // and then its stream is harmless.
                m_binarySourceReader?.Close();
                m_fileSource?.Close();
                m_fileOutput?.Close();

                m_zipOutputWriter?.Close();
                
                m_binarySourceReader = null;
                m_fileSource = null;
                m_fileOutput = null;
                m_zipOutputWriter = null;
            }
            this.disposedValue = true;
        }
        
        /// <summary>
        /// Releases the file handles if the object is collected without Dispose. Managed references
        /// are left alone here.
        /// </summary>
        ~SysZipUtility() {
            this.Dispose(false);
        }

        /// <summary>
        /// Implemented explicitly, so callers have to cast to IDisposable, as Decompress does in
        /// its finally block.
        /// </summary>
        void IDisposable.Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }


}
