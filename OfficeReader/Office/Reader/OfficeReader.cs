namespace PrinoVex.Office.Reader
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Xml;
    using System.Xml.Linq;
    using log4net;
    using Microsoft.Office.Interop.Excel;
    using Microsoft.Office.Interop.Word;
    using PrinoVex.Office.Common;
    using PrinoVex.Office.ConfigurationSettings;
    using PrinoVex.Office.CustomExceptions;
    using PrinoVex.Office.IOffice;
    using PrinoVex.Office.Params;
    using PrinoVex.Office.SupportedExtensions;
    using PrinoVex.Office.Validation;
    using PrinoVex.Zip.SysZipUtils;
    using Aspose.Words;
    using Extensions = PrinoVex.Office.SupportedExtensions.Extensions;
    using FileNotFoundException = PrinoVex.Office.CustomExceptions.FileNotFoundException;

    /// <summary>
    /// Provides the implementaion of Interface IOfficeReader and handle the Repairing of Corrupted Microsoft Office File.
    /// </summary>
    internal abstract class OfficeReader : IOfficeReader, IDisposable
    {
        #region Private Fields
        private string m_SourcePath = null;
        protected List<String> m_listSupportedFiles;
        protected string m_strDeflatedOOXMLPath = string.Empty;
        private string m_strReaderID = string.Empty;
        protected string m_strRepairedMetaData = string.Empty;
        private byte[] AsposeEncryptionKEY;

        /// <summary>
        /// Log File object for Logging the Error and information messages.
        /// </summary>
        protected static readonly ILog LogFile = LogManager.GetLogger(typeof(OfficeReader));
        #endregion

        #region Private Enum
        /// <summary>
        /// Enum to store the Format type of the Microsoft Office file.
        /// </summary>
        protected enum FileFormatType
        {
            /// <summary>
            /// Stores if the file is of Office 2007 Type
            /// </summary>
            OOXML = 1,

            /// <summary>
            /// Stores if the file is of Office 2003 Type
            /// </summary>
            MSCFB,

            /// <summary>
            /// Stores if the file is not supported or type cannot be determined.
            /// </summary>
            NA
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Event Handler for Event EventFileFound.
        /// </summary>
        public event DelFileEvent eventFileFound;

        /// <summary>
        /// Event Handler for Event EventFolderFound.
        /// </summary>
        public event DelFolderEvent eventFolderFound;

        /// <summary>
        /// Event Handler for Event eventProgress
        /// </summary>
        public event DelProgressPercentage eventProgress;
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets or Sets the Source Repair Path. Can Specify the File as well as the Folder Path.
        /// </summary>
        public string SourcePath
        {
            get
            {
                return m_SourcePath;
            }
            set
            {
                m_SourcePath = value;
            }
        }

        /// <summary>
        /// Gets or Sets the ID associated with each Reader instance.
        /// </summary>
        public string ReaderID
        {
            get
            {
                return m_strReaderID;
            }
            set
            {
                m_strReaderID = value;
            }
        }

        /// <summary>
        /// Gets or Sets the List of Files to be repaired.
        /// </summary>
        public List<String> FilesToRepair
        {
            get
            {
                return m_listSupportedFiles;
            }
            set
            {
                m_listSupportedFiles = value;
            }
        }

        /// <summary>
        /// Gets or Sets flag for Repair Process Status.
        /// </summary>
        public bool StopRepairProcess { get; set; }

        /// <summary>
        /// Gets or Sets flag for Export Process Status.
        /// </summary>
        public bool StopExportProcess { get; set; }

        /// <summary>
        /// Gets or Sets flag for Preview Process Status.
        /// </summary>
        public bool StopPreviewProcess { get; set; }
        #endregion

        #region Abstract Functions
        /// <summary>
        /// Repairs the given files in Normal Repair Mode.
        /// </summary>
        /// <param name="p_listFilesToRepair">List of Files to be repaired.</param>
        /// <returns>True if the repair was successful else False.</returns>
        public abstract bool NormalRepair(List<string> p_listFilesToRepair);

        /// <summary>
        /// Repairs the given files in Advanced Repair Mode.
        /// </summary>
        /// <param name="p_listFilesToRepair">List of Files to be repaired.</param>
        /// <param name="p_boolTextExtractMode">True if only the text is to be extracted.</param>
        /// <returns>True if the repair was successful else False.</returns>
        public abstract bool AdvancedRepair(List<string> p_listFilesToRepair, bool p_boolTextExtractMode);

        /// <summary>
        /// Repairs the given file as raw data and writes it to the destination path.
        /// </summary>
        /// <param name="f_objFile">File to be repaired.</param>
        /// <param name="destinationPath">Path of the repaired file.</param>
        /// <returns>True if the repair was successful else False.</returns>
        public abstract bool RepairFileAsRaw(OfficeFile f_objFile, string destinationPath);
        #endregion

        #region Public Functions
        /// <summary>
        /// Implements the Constructor of the OfficeReader. takes the Authentication key to create Reader object.
        /// </summary>
        /// <param name="p_strAuthenticationKey">Authentication key generated by the Registration Module.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public OfficeReader(string p_strAuthenticationKey)
        {
            ///Array for Storing DRM Key for Aspose.Word License
            AsposeEncryptionKEY = new byte[] { /* license decryption key placeholder */ };

            StopExportProcess = false;
            StopPreviewProcess = false;
            StopRepairProcess = false;

            //Configure the LOG4NET XML File.
            log4net.Config.XmlConfigurator.Configure();
            try
            {
                // Only this fixed key is accepted. A matching key gives the reader a new GUID as
                // its ID, and any other key throws InvalidAuthenticationKeyException, which passes
                // straight through the catch below.
                if (String.Equals("{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}", p_strAuthenticationKey))             //Dummy authentication Key.
                {
                    ReaderID = Guid.NewGuid().ToString();
                }
                else
                    throw new InvalidAuthenticationKeyException(p_strAuthenticationKey, ExceptionMessages.INVALID_AUTH_KEY);
            }
            catch (InvalidAuthenticationKeyException )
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
        /// Implements the Destructor for the OfficeReader Class.
        /// </summary>
        ~OfficeReader()
        {
        }

        /// <summary>
        /// Checks if the File given for Repair Process is supported by the Office Reader.
        /// </summary>
        /// <param name="p_strSource">File Path to be checked.</param>
        /// <returns></returns>
        private string IsFileSupportedForRepair(string p_strSource)
        {
            string strFilePath = string.Empty;
            try
            {
                string strExtension = Path.GetExtension(p_strSource);
                switch (Configuration.READER_MODE)
                {
                    case ReaderModeEnum.ReaderMode.MSWord:
                        if (Extensions.m_listWordExtensions.Contains(strExtension))
                            strFilePath = p_strSource;
                        break;
                    case ReaderModeEnum.ReaderMode.MSExcel:
                        if (Extensions.m_listExcelExtensions.Contains(strExtension))
                            strFilePath = p_strSource;
                        break;
                    case ReaderModeEnum.ReaderMode.MSPowerpoint:
                        if (Extensions.m_listPowerpointExtensions.Contains(strExtension))
                            strFilePath = p_strSource;
                        break;
                    case ReaderModeEnum.ReaderMode.MSOffice:
                        if ((Extensions.m_listWordExtensions.Contains(strExtension) || Extensions.m_listExcelExtensions.Contains(strExtension) || Extensions.m_listPowerpointExtensions.Contains(strExtension)))
                            strFilePath = p_strSource;
                        break;
                }
            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
            return strFilePath;
        }

        /// <summary>
        /// Function to check if Source Path is a Folder or a File Path.
        /// </summary>
        /// <param name="p_strSource">File Path to be verified.</param>
        /// <returns>True if File is a File, False if File is a Folder</returns>
        private bool IsSourceAFile(string p_strSource)
        {
            bool m_boolStatus = false;
            try
            {
                FileAttributes attr = File.GetAttributes(p_strSource);
                //detect whether its a directory or file
                if ((attr & FileAttributes.Directory) == FileAttributes.Directory)
                    m_boolStatus = false;
                else
                    m_boolStatus = true;

            }
            catch (Exception ex) when (ex.Message.Contains(ExceptionMessages.FILE_NOT_FOUND_MESSAGE))
            {
                string strException = p_strSource + " : " + ExceptionMessages.FILE_NOT_FOUND;
                throw new FileNotFoundException(strException);
            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
            return m_boolStatus;
        }

        /// <summary>
        /// Generates the List of files in the given Source Directory.
        /// </summary>
        /// <param name="p_listFiles">List Object to which the List of Files is to be added to.</param>
        /// <param name="p_strSource">Source Directory Path of the File.</param>
        private void GenerateFileListingFromDirectory(ref List<string> p_listFiles, string p_strSource)
        {
            try
            {
                if (p_listFiles == null)
                    p_listFiles = new List<string>();

                // Collects every file in all subfolders. Filtering by extension happens later, in
                // IsFileSupportedForRepair.
                string[] arrfiles = Directory.GetFiles(p_strSource, "*.*", SearchOption.AllDirectories);
                p_listFiles.AddRange(arrfiles);
            }
            catch (IndexOutOfRangeException ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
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
        }

        /// <summary>
        /// Returns the File Format Version of the File to be Repaired.
        /// </summary>
        /// <param name="p_strFileFormat">Path of the File to be checked</param>
        /// <returns>Format Type of the File Specified.</returns>
        protected FileFormatType DetermineFileFormatSpecification(string p_strFileFormat)
        {
            string strExtension = Path.GetExtension(p_strFileFormat).Replace(".", "").ToLower();

            switch (Configuration.READER_MODE)
            {
                case ReaderModeEnum.ReaderMode.MSWord:
                    // An extension ending in "x" is treated as the zipped XML format. Excel also
                    // accepts endings in "m", "b" and "t". Everything else, and PowerPoint's
                    // non-"x" forms, gives NA.
                    if (strExtension.LastIndexOf("x") == strExtension.Length - 1)
                        return FileFormatType.OOXML;
                    break;
                case ReaderModeEnum.ReaderMode.MSPowerpoint:
                    if (strExtension.LastIndexOf("x") == strExtension.Length - 1)
                        return FileFormatType.OOXML;
                    break;
                case ReaderModeEnum.ReaderMode.MSExcel:
                    if (strExtension.LastIndexOf("x") == strExtension.Length - 1
                        || strExtension.LastIndexOf("m") == strExtension.Length - 1
                        || strExtension.LastIndexOf("b") == strExtension.Length - 1
                        || strExtension.LastIndexOf("t") == strExtension.Length - 1)
                        return FileFormatType.OOXML;
                    break;
            }
            return FileFormatType.NA;
        }

        /// <summary>
        /// Deflates (Expands) the Compressed OOXML Compliant Microsoft Office Files.
        /// </summary>
        /// <param name="StatusCode">0 on Success, -1 if an error occurred</param>
        /// <returns>True if Deflating of the OOXML File succeeds, false if files gets corrupt.</returns>
        protected bool DeflateOOXMLFile(out int StatusCode)
        {
            bool m_boolStatus = false;
            StatusCode = -1;
            try
            {
                string strOOXMLFolder = Guid.NewGuid().ToString();
                string strPath = System.IO.Path.GetTempPath();
                String strRepairedPath = strPath + strOOXMLFolder;
                // The event is static: the handler is taken off before it is added, so each
                // deflate raises every progress step once, however many files came before.
                SysZipUtility.DeflateProgressChanged -= new DeflateProgress(SysZipUtility_DeflateProgressChanged);
                SysZipUtility.DeflateProgressChanged += new DeflateProgress(SysZipUtility_DeflateProgressChanged);

                // The archive is extracted to a new folder named with a GUID under the temp path,
                // so parallel readers and repeated runs never share a folder.
                // m_strDeflatedOOXMLPath names this file's own folder even when extraction fails,
                // so a failed file never points at the previous file's folder.
                m_strDeflatedOOXMLPath = strRepairedPath;
                m_boolStatus = SysZipUtility.Decompress(SourcePath, strRepairedPath);

                // A StatusCode of 0 means no exception was thrown. It does not mean extraction
                // succeeded; the return value carries that.
                StatusCode = 0;
            }
            catch (PrinoVex.Zip.SysZipUtils.CustomExceptions.FileDoesNotExistException)
            {
                // A missing source archive is passed on to the caller instead of being logged, so
                // the caller can tell it apart from a corrupt archive.
                throw;
            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
            return m_boolStatus;
        }

        private void SysZipUtility_DeflateProgressChanged(int p_Progress)
        {
            OnProgressUpdate(new ProgressUpdateEventArgs()
            {
                Pecentage = p_Progress,
                OwnerModule = ProgressUpdateEventArgs.ProgressCategory.PROGRESS_REPAIR
            });
        }

        /// <summary>
        /// Checks if File Exists in the Given Folder.
        /// </summary>
        /// <param name="p_strDataPath">Folder in which to Find the file.</param>
        /// <param name="p_strFileName">File to be searched.</param>
        /// <returns></returns>
        protected bool DoesFileExists(string p_strDataPath, string p_strFileName)
        {
            bool m_boolIsPresent = false;
            try
            {
                string[] arrfilepath = null;

                if (Directory.Exists(p_strDataPath))
                    arrfilepath = Directory.GetFiles(p_strDataPath, p_strFileName, SearchOption.TopDirectoryOnly);

                else
                    return m_boolIsPresent;

                // Exactly one match counts as present. A pattern with wildcards that matches
                // several files gives false.
                if ((arrfilepath != null) && (arrfilepath.Length == 1))
                    m_boolIsPresent = true;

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
            catch (Exception ex) when (ex.Message.Contains("Could not find a part"))
            {
                LogFile.Error(ex.Message);
            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
            return m_boolIsPresent;
        }

        /// <summary>
        /// Creates the [Content_Types].xml file in the given folder and writes its root element.
        /// </summary>
        /// <param name="p_strDataPath">Folder in which the [Content_Types].xml file is to be created.</param>
        /// <returns>XmlTextWriter object to construct the [Content_Types].xml file. Returns null if the file could not be created.</returns>
        protected XmlTextWriter CreateContentTypexml(string p_strDataPath)
        {
            XmlTextWriter m_objTextWriter = null;
            try
            {
                string strFilepath = Path.Combine(p_strDataPath, CommonMembers.CONTENT_TYPES_XML);
                // The returned writer is still open with the root element started. The caller must
                // write the child elements, close the element and close the writer to produce a
                // valid file.
                m_objTextWriter = new XmlTextWriter(strFilepath, System.Text.Encoding.UTF8);
                m_objTextWriter.WriteStartDocument(true);
                m_objTextWriter.WriteStartElement(CommonMembers.CONTENT_TYPES);
                m_objTextWriter.WriteAttributeString(CommonMembers.XMLNS_TAG, CommonMembers.CONTENT_XMLNS_VALUE);

            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
            return m_objTextWriter;
        }

        /// <summary>
        /// Converts a File Name to be used in [Content-Types].xml file as an override partname value.
        /// </summary>
        /// <param name="p_strFileName">File Name to be converted.</param>
        /// <returns>String with / instead of \.</returns>
        protected string GetFileEntry(string p_strFileName)
        {
            string strFileNameEntry = p_strFileName;

            // The extraction folder prefix is removed and the separators are turned into forward
            // slashes to form a package part name. For example, "<tmp>\word\document.xml" becomes
            // "/word/document.xml".
            strFileNameEntry = strFileNameEntry.Replace(m_strDeflatedOOXMLPath, "");
            strFileNameEntry = strFileNameEntry.Replace("\\", "/");

            return strFileNameEntry;
        }

        /// <summary>
        /// Cheks if the given XML File is Corrupted.
        /// </summary>
        /// <param name="p_strPath">Path to the XML file to be checked.</param>
        /// <param name="p_strFileName">XML File to checked.</param>
        /// <returns>True if XML file is corrupted else false.</returns>
        protected bool IsXmlCorrupt(string p_strPath, string p_strFileName)
        {
            bool m_boolStatus = false;
            XmlDocument xmldoc = null;
            try
            {
                String strFilePath = p_strPath + Path.DirectorySeparatorChar + p_strFileName;
                if (File.Exists(strFilePath))
                {
                    xmldoc = new XmlDocument();
                    // The resolver is set to null so that loading an extracted part never fetches
                    // external DTDs or entities. The parse depends only on the file's own bytes.
                    xmldoc.XmlResolver = null;
                    xmldoc.Load(strFilePath);
                }
            }
            catch (NullReferenceException ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
            catch (Exception)
            {
                m_boolStatus = true;
            }
            finally
            {
                xmldoc = null;
            }
            return m_boolStatus;
        }

        /// <summary>
        /// Cheks if the given XML File is Corrupted.
        /// </summary>
        /// <param name="p_strFilePath">XML File to checked.</param>
        /// <returns>True if XML file is corrupted else false.</returns>
        protected bool IsXmlCorrupt(string p_strFilePath)
        {
            bool m_boolStatus = false;
            XmlDocument xmldoc = null;
            try
            {
                xmldoc = new XmlDocument();
                xmldoc.XmlResolver = null;
                xmldoc.Load(p_strFilePath);
            }
            catch (XmlException)
            {
                m_boolStatus = true;
            }
            catch (NullReferenceException ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
            finally
            {
                xmldoc = null;
            }
            return m_boolStatus;
        }

        /// <summary>
        /// Parses The [Content-Types].Xml file to check For corruption post deflating process.
        /// </summary>
        protected void ParseContentTypesXml()
        {
            ArrayList arrOverridenPartNames = new ArrayList();
            ArrayList arrExtensionNames = new ArrayList();
            XmlTextReader textReader = null;
            try
            {
                string strFilepath = m_strDeflatedOOXMLPath + Path.DirectorySeparatorChar + CommonMembers.CONTENT_TYPES_XML;
                textReader = new XmlTextReader(strFilepath);
                textReader.XmlResolver = null;
                while (textReader.Read())
                {
                    if (textReader.Name == CommonMembers.OVERRIDE)
                    {
                        string m_strPartName = textReader.GetAttribute(CommonMembers.PARTNAME);
                        // The workbook part is left out of the existence check. Every other
                        // Override part name has its leading "/" removed and its slashes turned
                        // into backslashes, so it can be joined to the extraction folder. For
                        // example, "/word/document.xml" becomes "word\document.xml".
                        if (m_strPartName != CommonMembers.WORKBOOK_XML_PATH)
                        {
                            m_strPartName = m_strPartName.Substring(1);
                            m_strPartName = m_strPartName.Replace("/", "\\");
                            arrOverridenPartNames.Add(m_strPartName);
                        }
                    }
                }

                foreach (string strPartName in arrOverridenPartNames)
                {
                    string strFilePath = m_strDeflatedOOXMLPath + Path.DirectorySeparatorChar + strPartName;
                    // Any registered part that is missing from disk stops the check at once with
                    // RegisteredManifestMissingException. That exception is the only one rethrown
                    // to the caller; all others are logged and swallowed.
                    if (!File.Exists(strFilePath))
                    {
                        throw new RegisteredManifestMissingException(strPartName, ExceptionMessages.MANIFEST_MISSING);
                    }
                }
            }
            catch (RegisteredManifestMissingException)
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
                textReader.Close();
                arrOverridenPartNames?.Clear();
                arrExtensionNames?.Clear();
                arrOverridenPartNames = null;
                arrExtensionNames = null;
            }
        }

        /// <summary>
        /// Parses the word\rels.xml for completeness of the file system post deflating process.
        /// </summary>
        protected void ParseRelsXml()
        {
            Hashtable arrImageFiles = new Hashtable();
            XmlTextReader textReader = null;
            try
            {

                string strRelsPath = string.Empty;
                string strDataFolder = CommonMembers.WORD_DATAFOLDER;
                // The rels path is chosen only for Word and Excel. In any other mode it stays
                // empty, and the reader would open the extraction folder itself.
                if (Configuration.READER_MODE == ReaderModeEnum.ReaderMode.MSWord)
                    strRelsPath = CommonMembers.RELS_XML_PATH;
                else if (Configuration.READER_MODE == ReaderModeEnum.ReaderMode.MSExcel)
                {
                    strRelsPath = CommonMembers.XLS_RELS_XML_PATH;
                    strDataFolder = CommonMembers.EXCEL_DATAFOLDER;
                }

                string strFilepath = m_strDeflatedOOXMLPath + Path.DirectorySeparatorChar + strRelsPath.Replace("/", "\\");
                textReader = new XmlTextReader(strFilepath);
                textReader.XmlResolver = null;
                while (textReader.Read())
                {
                    if (textReader.Name.Equals(CommonMembers.RELATIONSHIP))
                    {
                        string strKey = textReader.GetAttribute(CommonMembers.ID);
                        string strImagePath = textReader.GetAttribute(CommonMembers.TARGET).Replace("/", "\\");
                        // Only relationships whose target lies under the media folder are
                        // collected. Their targets are resolved against the product's data folder
                        // (word or xl), and a missing file raises MissingMediaResourceException.
                        if (strImagePath.Contains(CommonMembers.MEDIA))
                        {
                            // Hashtable.Add throws on a duplicate relationship Id, so a rels file
                            // that repeats an Id ends the parse early.
                            arrImageFiles.Add(strKey, strImagePath);
                        }
                    }
                }
                textReader.Close();

                foreach (string strMetaDataPath in arrImageFiles?.Values)
                {
                    string filePath = m_strDeflatedOOXMLPath + Path.DirectorySeparatorChar + strDataFolder + Path.DirectorySeparatorChar + strMetaDataPath;
                    if (!File.Exists(filePath))
                    {
                        throw new MissingMediaResourceException(strMetaDataPath, ExceptionMessages.MISSING_MEDIA);
                    }
                }
            }
            catch (RegisteredManifestMissingException)
            {
                throw;
            }
            catch (NullReferenceException ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
            finally
            {
                // An exception from the parse skips the Close above, so the file is released here.
                textReader?.Close();
                textReader = null;
                arrImageFiles?.Clear();
                arrImageFiles = null;
            }
        }

        /// <summary>
        /// Zips the contents of the Temporary Directory created on Deflating the source OOXML Compliant Microsoft Office file.
        /// </summary>
        /// <param name="p_objOfficeFile">Object of the Microsoft Office File that needs to be Deflated.</param>
        /// <returns>True if the Compression Operation Succeeded. False if Compression failed.</returns>
        protected bool ConstructOOXMLFile(OfficeFile p_objOfficeFile)
        {
            bool m_boolStatus = false;
            try
            {
                string strExtension = Path.GetExtension(SourcePath);
                // The repaired file sits beside the source. For example, "C:\d\a.docx" gives
                // "C:\d\a" + REPAIRED + ".docx". Only the extension is removed, so dotted folder
                // names in the path stay as they are.
                string strRepairedFile = Path.ChangeExtension(SourcePath, null);
                strRepairedFile += CommonMembers.REPAIRED;
                strRepairedFile = (Path.ChangeExtension(strRepairedFile, strExtension));

                if (Directory.Exists(m_strDeflatedOOXMLPath))
                    m_boolStatus = SysZipUtility.Compress(m_strDeflatedOOXMLPath, strRepairedFile);
                // RepairedFilePath is set even when compression fails or is skipped, so callers
                // must use the return value to know whether the file exists.
                p_objOfficeFile.RepairedFilePath = strRepairedFile;
            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
            return m_boolStatus;
        }

        /// <summary>
        /// Walks recursively through the Deflated OOXML Compliant Microsoft Office files and checks for xml Tags Corruption.
        /// </summary>
        /// <param name="p_ArchivePath">Path to Search the XML files into.</param>
        /// <param name="p_listCorruptedFiles">Stores the List of XML Files that were found to be corrupted.</param>
        protected void CheckAllManifestsForCorruption(DirectoryInfo p_ArchivePath, ref List<string> p_listCorruptedFiles)
        {
            try
            {
                // CHECK ALL THE FILES A LEVEL DEEP
                foreach (FileInfo strFilePath in p_ArchivePath.GetFiles())
                {
                    if (strFilePath != null)
                    {
                        if (strFilePath.Extension == CommonMembers.XML)
                        {
                            bool boolStatus = IsXmlCorrupt(strFilePath.FullName);
                            if (boolStatus)
                            {
                                // The list is created on the first corrupt file, so the caller
                                // gets null, not an empty list, when nothing is corrupt.
                                if (p_listCorruptedFiles == null)
                                    p_listCorruptedFiles = new List<string>();
                                p_listCorruptedFiles?.Add(strFilePath.FullName);

                            }

                        }
                    }
                }

                // Recursively go through all the folders.
                foreach (DirectoryInfo strDirectoryPath in p_ArchivePath.GetDirectories())
                {
                    // This recurses into every subfolder. An error in one folder is logged and
                    // ends only that folder's branch; its siblings are still checked.
                    CheckAllManifestsForCorruption(strDirectoryPath, ref p_listCorruptedFiles);
                }
            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// Gets the list of files that needs to be Repaired from the Source Path that was specified in the property SourcePath.
        /// </summary>
        /// <param name="p_strFilePath">File or Folder Path of the Source Files</param>
        private void GetListOfFilesAtSource(string p_strFilePath)
        {
            try
            {
                // The extension tables are set up for the current reader mode before any file is
                // filtered against them.
                Extensions.InitializeFileFormats(Configuration.READER_MODE);
                if (!string.IsNullOrEmpty(p_strFilePath))
                {
                    string m_strSource = p_strFilePath;
                    int intCount = 0;
                    List<string> arr = new List<string>();
                    if (IsSourceAFile(m_strSource))
                    {
                        arr.Add(m_strSource);
                        intCount = 1;
                    }
                    else
                    {
                        GenerateFileListingFromDirectory(ref arr, m_strSource);
                        intCount = arr.Count;
                    }

                    // Supported files are appended to the existing list, not replacing it, so
                    // calling this twice can list a file twice.
                    if (FilesToRepair == null)
                        FilesToRepair = new List<string>();

                    for (int i = 0; i < arr.Count; i++)
                    {
                        string strFilePath = IsFileSupportedForRepair(arr[i]);
                        if (!string.IsNullOrEmpty(strFilePath))
                            FilesToRepair.Add(strFilePath);
                    }
                    arr?.Clear();
                    arr = null;
                }
                else
                    throw new FilePathNullException(ExceptionMessages.FILEPATH_NULL);
            }
            catch (NullReferenceException ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.Message);

            }
            catch (FilePathNullException)
            {
            }
            catch (FileNotFoundException ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
                throw;
            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// Function to repair the OOXML Compliant Microsoft Office files in Normal Repair Mode.
        /// </summary>
        /// <param name="p_paramOffice">Object with encapsulated information for repair process.</param>
        /// <returns>True if the repair was successful else False.</returns>
        public bool RepairFile(OfficeParams p_paramOffice)
        {
            bool m_Status = false;
            // p_paramOffice is read here before the null checks below, so a null argument fails at
            // this line.
            FilesToRepair = p_paramOffice.RepairFileList;
            // The stop flags are cleared before each run, so an earlier StopRepair does not
            // cancel this one.
            SysZipUtility.StopDecompress = false;
            StopRepairProcess = false;

            if (p_paramOffice != null && p_paramOffice.RepairMode == OfficeParams.RepairType.NORMAL)
                m_Status = NormalRepair(FilesToRepair);
            else if (p_paramOffice != null && p_paramOffice.RepairMode == OfficeParams.RepairType.ADVANCED)
                m_Status = AdvancedRepair(FilesToRepair, p_paramOffice.ExtractText);
            return m_Status;
        }

        /// <summary>
        /// Function to check if repaired file is healthy and opens using the Interop API.
        /// </summary>
        /// <param name="filePath">Repaired File Path</param>
        /// <returns>True if the repaired file is healthy, else false.</returns>
        public bool IsRecoveredFileHealthy(string filePath)
        {
            if (File.Exists(filePath))
            {
                string strProduct = Configuration.ProductName;
                if (strProduct.Contains("Word"))
                {
                    Microsoft.Office.Interop.Word.Application oWord = null;
                    Microsoft.Office.Interop.Word.Documents oWordDocs = null;
                    try
                    {
                        // Each check starts its own Office instance and quits it in finally. Each
                        // COM object is released with ReleaseComObject so the host process can
                        // exit.
                        oWord = new Microsoft.Office.Interop.Word.Application();
                        oWordDocs = oWord.Documents;
                        oWordDocs.Open(filePath, Type.Missing, Type.Missing,
                            Type.Missing, Type.Missing, Type.Missing,
                            Type.Missing, Type.Missing, Type.Missing,
                            Type.Missing, Type.Missing, Type.Missing,
                            Type.Missing, Type.Missing, Type.Missing);
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                    finally
                    {
                        if (oWordDocs != null)
                        {
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(oWordDocs);
                        }
                        if (oWord != null)
                        {
                            object saveChanges = Type.Missing;
                            object originalFormat = Type.Missing;
                            object routeDocument = Type.Missing;
                            oWord.Quit(ref saveChanges, ref originalFormat, ref routeDocument);
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(oWord);
                        }
                    }
                }
                else if (strProduct.Contains("Excel"))
                {
                    Microsoft.Office.Interop.Excel.Application excel = null;
                    Microsoft.Office.Interop.Excel.Workbook wb = null;
                    try
                    {
                        excel = new Microsoft.Office.Interop.Excel.Application();
                        // The workbook is opened read-only (third argument true) and closed
                        // without saving, so the check never changes the file.
                        wb = excel.Workbooks.Open(filePath, Type.Missing, true,
                                           Type.Missing, Type.Missing, Type.Missing,
                                           Type.Missing, Type.Missing, Type.Missing,
                                           Type.Missing, Type.Missing, Type.Missing,
                                           Type.Missing, Type.Missing, Type.Missing);

                        wb.Close(false, Type.Missing, Type.Missing);
                        return true;
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                    finally
                    {
                        if (wb != null)
                            Marshal.ReleaseComObject(wb);

                        if (excel != null)
                        {
                            excel.Quit();
                            Marshal.ReleaseComObject(excel);
                        }
                    }
                }
            }
            // A missing file, or a product that is neither Word nor Excel, is reported as healthy.
            return true;
        }

        /// <summary>
        /// Function to save the Recovered File to the Given Destination.
        /// </summary>
        /// <param name="p_objSaveParams">Save File params</param>
        /// <returns>True if the saving process succeeded else false.</returns>
        public bool SaveFile(SaveFileParams p_objSaveParams)
        {
            bool m_Status = false;
            // The static stop flag is cleared before each save, so an earlier StopExport does not
            // cancel this one.
            SysZipUtility.StopCompress = false;
            try
            {
                OfficeFile objOfficeFile = p_objSaveParams.File;
                string strDestinationFile = p_objSaveParams.DestinationPath + Path.DirectorySeparatorChar + "Repaired_" + Path.GetFileName(objOfficeFile.FilePath);
                int intSequence = 1;
                int length = strDestinationFile.Length;
                // Paths longer than 240 characters keep at most 239 characters before the
                // extension, to stay below the Windows MAX_PATH limit of 260.
                if (length > 240)
                {
                    int strExtensionIndex = strDestinationFile.LastIndexOf('.');
                    if (strExtensionIndex != -1)
                    {
                        String strExtension = Path.GetExtension(strDestinationFile);
                        strDestinationFile = strDestinationFile.Substring(0, strExtensionIndex);
                        strDestinationFile = strDestinationFile.Substring(0, Math.Min(239, strDestinationFile.Length)) + strExtension;
                    }
                }
                // Retries with a numbered suffix until the name is free, so an existing file is
                // never overwritten. For example, "Repaired_a.docx" becomes "Repaired_a(1).docx",
                // then "Repaired_a(2).docx". The name is rebuilt from the base each time, so
                // suffixes do not pile up into "(1)(2)".
                while (File.Exists(strDestinationFile))
                {
                    strDestinationFile = p_objSaveParams.DestinationPath + Path.DirectorySeparatorChar + "Repaired_" + Path.GetFileName(objOfficeFile.FilePath);
                    int strExtensionIndex = strDestinationFile.LastIndexOf('.');
                    if (strExtensionIndex != -1)
                        strDestinationFile = strDestinationFile.Substring(0, strExtensionIndex) + "(" + (intSequence++) + ")." + strDestinationFile.Substring(strExtensionIndex + 1);
                }
                OnProgressUpdate(new ProgressUpdateEventArgs()
                {
                    FilePath = strDestinationFile,
                    Pecentage = 10,
                    OwnerModule = ProgressUpdateEventArgs.ProgressCategory.PROGRESS_SAVE
                });

                OnProgressUpdate(new ProgressUpdateEventArgs()
                {
                    Pecentage = 50,
                    OwnerModule = ProgressUpdateEventArgs.ProgressCategory.PROGRESS_SAVE
                });
                // The destination archive is built from the file's temporary folder. If that
                // folder is gone, nothing is written, and m_Status stays false.
                if (Directory.Exists(objOfficeFile.TemporaryLocation))
                    m_Status = SysZipUtility.Compress(objOfficeFile.TemporaryLocation, strDestinationFile);

                // The archive is checked by opening it in the installed Office application. If
                // that fails, the raw repair rewrites the same destination file. If the file still
                // fails for Word, the document library loads it and saves it over itself as a last
                // attempt.
                if(!IsRecoveredFileHealthy(strDestinationFile))
                {
                    RepairFileAsRaw(objOfficeFile, strDestinationFile);

                    if (!IsRecoveredFileHealthy(strDestinationFile) && Configuration.ProductName.Contains("Word"))
                    {
                        // The library license must be set before a Document is created. Its result
                        // is not checked, so the library call below may still run without a
                        // license.
                        IsValidAsposeLicense();
                        Aspose.Words.Document doc = null;
                        try
                        {
                            doc = new Aspose.Words.Document(strDestinationFile);
                            doc.Save(strDestinationFile);
                        }
                        catch (Exception) { ; }
                        finally { doc = null; }

                    }
                }
                OnProgressUpdate(new ProgressUpdateEventArgs()
                {
                    Pecentage = 90,
                    OwnerModule = ProgressUpdateEventArgs.ProgressCategory.PROGRESS_SAVE
                });
                if (p_objSaveParams.ExtractTextOnly)
                {
                    string strExtractedTextPath = p_objSaveParams.DestinationPath + Path.DirectorySeparatorChar + "Filtered_" + Path.GetFileNameWithoutExtension(objOfficeFile.FilePath) + ".txt";
                    // The text file always overwrites an earlier file of the same name, unlike the
                    // repaired document, which gets a numbered name.
                    File.Copy(objOfficeFile.ExtractedTextPath, strExtractedTextPath, true);
                }

                OnProgressUpdate(new ProgressUpdateEventArgs()
                {
                    Pecentage = 100,
                    OwnerModule = ProgressUpdateEventArgs.ProgressCategory.PROGRESS_SAVE
                });
            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
            return m_Status;
        }

        /// <summary>
        /// Validates and Sets the license for treatment of OOXML Compliant Office files.
        /// </summary>
        /// <returns>True if License is Set correctly else false.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsValidAsposeLicense()
        {
            string strLicenseFile = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\unis000.dat";
            bool bIsValid = false;
            try
            {
                if (String.IsNullOrEmpty(strLicenseFile) || !File.Exists(strLicenseFile))
                {
                    return bIsValid;
                }

                // The license is stored encrypted on disk and is decrypted in memory only. It is
                // passed to the library as a stream, so the plain license never reaches a file.
                byte[] asposeLicense = EncryptDecryptLicense(System.IO.File.ReadAllBytes(strLicenseFile), AsposeEncryptionKEY);
                MemoryStream ms = new MemoryStream(asposeLicense);
                Aspose.Words.License objWordLicense = new Aspose.Words.License();

                objWordLicense.SetLicense(ms);
                bIsValid = true;
            }
            catch (Exception)
            {
                bIsValid = false;
            }

            return bIsValid;
        }

        /// <summary>
        /// Encrypts and Decrypts Aspose license for OOXML compliant files.
        /// </summary>
        /// <param name="licBytes">License File Content.</param>
        /// <param name="pkey">Key to use in Encryption/Decryption.</param>
        /// <returns>array of bytes</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private byte[] EncryptDecryptLicense(byte[] licBytes, byte[] pkey)
        {
            // Each output byte is the input byte XORed with the key byte at the same index, so
            // applying this method twice with the same key returns the original bytes. That is why
            // one method serves both to encrypt and to decrypt.
            byte[] temp = new byte[licBytes.Length];
            for (int i = 0; i < licBytes.Length; i++)
                temp[i] = Convert.ToByte(licBytes[i] ^ pkey[i]);
            return temp;
        }

        /// <summary>
        /// Function to stop the Repair Operation.
        /// </summary>
        public void StopRepair()
        {
            // This sets a static flag on the zip utility, so it stops extraction for every reader
            // in the process, not just this one.
            SysZipUtility.StopDecompress = true;
            StopRepairProcess = true;
        }

        /// <summary>
        /// Function to stop the Save Operation.
        /// </summary>
        public void StopExport()
        {
            // This is also a static flag; SaveFile and GetFileForPreview clear it when they start.
            SysZipUtility.StopCompress = true;
            StopExportProcess = true;
        }

        /// <summary>
        /// Function to stop the Preview Operation.
        /// </summary>
        public void StopPreview()
        {
            StopPreviewProcess = true;
        }

        /// <summary>
        /// Get the Repaired File Paths associated with the File Object
        /// </summary>
        /// <param name="p_objOfficeFile">Object File for which the Repaired File needs to be packaged.</param>
        /// <returns></returns>
        public bool GetFileForPreview(OfficeFile p_objOfficeFile)
        {
            bool m_Status = false;
            SysZipUtility.StopCompress = false;
            try
            {
                String strFileExtension = GetFileExtension();
                string strPreviewFile = p_objOfficeFile.PreviewMetaData + Path.DirectorySeparatorChar + "~1" + strFileExtension;
                // An over-long preview path falls back to a GUID file name in the same folder
                // instead of being truncated.
                if (strPreviewFile.Length > 240)
                {
                    strPreviewFile = p_objOfficeFile.PreviewMetaData + Path.DirectorySeparatorChar + Guid.NewGuid().ToString() + strFileExtension;
                }

                if (Directory.Exists(p_objOfficeFile.TemporaryLocation))
                {

                    // For Word, Excel and PowerPoint, a copy of the extracted folder is given the
                    // custom UI parts and is zipped instead. The copy is then deleted, so the
                    // repaired data itself is never changed by the preview.
                    if (Configuration.READER_MODE == ReaderModeEnum.ReaderMode.MSPowerpoint || Configuration.READER_MODE == ReaderModeEnum.ReaderMode.MSExcel || Configuration.READER_MODE == ReaderModeEnum.ReaderMode.MSWord)
                    {
                        string strTargetMetaDataFolder = string.Empty;
                        // The output folder stays empty when the copy or the injection fails.
                        // Compress then receives an empty path, and the failure shows only in
                        // m_Status.
                        ApplyCustomUIToDocument(p_objOfficeFile.TemporaryLocation, out strTargetMetaDataFolder);

                        m_Status = SysZipUtility.Compress(strTargetMetaDataFolder, strPreviewFile);
                        try
                        {
                            if (Directory.Exists(strTargetMetaDataFolder))
                                Directory.Delete(strTargetMetaDataFolder, true);
                        }
                        catch (Exception ex)
                        {
                            LogFile.Error(ex.Message);
                            LogFile.Error(ex.StackTrace);
                        }
                    }
                    else
                    {
                        m_Status = SysZipUtility.Compress(p_objOfficeFile.TemporaryLocation, strPreviewFile);
                    }

                }
                FileInfo fileInfo = new FileInfo(strPreviewFile);
                // The preview is marked hidden. Setting Attributes replaces all existing flags
                // with Hidden alone.
                fileInfo.Attributes = FileAttributes.Hidden;

                p_objOfficeFile.RepairedFilePath = strPreviewFile;

            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
            return m_Status;
        }

        private string GetFileExtension()
        {
            string strFileFormat = string.Empty;
            try
            {
                // Preview files always use the zipped XML extension for the mode. Any other mode
                // gives an empty extension.
                if (Configuration.READER_MODE == ReaderModeEnum.ReaderMode.MSWord)
                    strFileFormat = ".docx";
                else if (Configuration.READER_MODE == ReaderModeEnum.ReaderMode.MSExcel)
                    strFileFormat = ".xlsx";
                else if (Configuration.READER_MODE == ReaderModeEnum.ReaderMode.MSPowerpoint)
                    strFileFormat = ".pptx";
            }
            catch (Exception ex)
            {
                LogFile.Error(ex);
            }
            return strFileFormat;
        }

        /// <summary>
        /// function to apply Custom UI XML scripts to any MS Word documents 
        /// </summary>
        /// <param name="p_strFileMetadata">File metadata folder path after SysZipUtility deflates the repaired MSWord document</param>
        /// <param name="p_strModifiedPreviewData">Output parameter after new custom ui scripts are injected to the deflated files</param>
        private void ApplyCustomUIToDocument(string p_strFileMetadata, out string p_strModifiedPreviewData)
        {
            p_strModifiedPreviewData = string.Empty;
            try
            {
                string strTargetMetaDataFolder = Guid.NewGuid().ToString();
                strTargetMetaDataFolder = Path.GetTempPath() + strTargetMetaDataFolder;

                if (!Directory.Exists(strTargetMetaDataFolder))
                    Directory.CreateDirectory(strTargetMetaDataFolder);

                CloneDirectory(p_strFileMetadata, strTargetMetaDataFolder);

                SetupCustomUI(strTargetMetaDataFolder);

                p_strModifiedPreviewData = strTargetMetaDataFolder;

            }
            catch (Exception exception)
            {
                LogFile.Error(exception.Message);
                LogFile.Error(exception.StackTrace);
            }
            finally
            {

            }
        }

        /// <summary>
        /// Copies all the files and sub folders of the source folder to the destination folder.
        /// </summary>
        /// <param name="p_strSource">Folder to be copied.</param>
        /// <param name="p_strDestination">Folder to which the contents are copied.</param>
        private void CloneDirectory(string p_strSource, string p_strDestination)
        {
            try
            {
                DirectoryInfo objSourceFolder = new DirectoryInfo(p_strSource);
                if (objSourceFolder.Exists)
                {
                    DirectoryInfo[] arrSubFolders = objSourceFolder.GetDirectories();
                    // The subfolders are listed before the destination is created, so a
                    // destination inside the source is not copied into itself.
                    if (!Directory.Exists(p_strDestination))
                    {
                        Directory.CreateDirectory(p_strDestination);
                    }

                    FileInfo[] arrFiles = objSourceFolder.GetFiles();
                    foreach (FileInfo objFile in arrFiles)
                    {
                        string strTargetFile = Path.Combine(p_strDestination, objFile.Name);
                        // Existing files at the destination are overwritten.
                        objFile.CopyTo(strTargetFile, true);
                    }

                    foreach (DirectoryInfo objSubFolder in arrSubFolders)
                    {
                        string strTargetFolder = Path.Combine(p_strDestination, objSubFolder.Name);
                        CloneDirectory(objSubFolder.FullName, strTargetFolder);
                    }
                }
            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
        }

        // To setup the ribbon UI XMLs in the word document
        private void SetupCustomUI(string p_strFileDataLocation)
        {
            try
            {
                string m_strCustomUIFolder = CreateCustomUIFolder(p_strFileDataLocation);

                if (!String.IsNullOrEmpty(m_strCustomUIFolder))
                {
                    bool boolInjectionStatus = InjectXmlExtensibilityScripts(m_strCustomUIFolder);
                    // The rels file is changed only when at least one resource was written, so the
                    // package never refers to custom UI parts that do not exist.
                    if (boolInjectionStatus)
                    {
                        ModifyRelsFile(p_strFileDataLocation);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Injects Extensibility Scripts to the Preview File.
        /// </summary>
        /// <param name="p_strCustomUIFolder">Folder in which the files are to be added to.</param>
        /// <returns>True if the injection process was a success else False.</returns>
        private bool InjectXmlExtensibilityScripts(string p_strCustomUIFolder)
        {
            try
            {
                bool m_status = false;
                string[] arrManifestResources = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceNames();
                foreach (string strResourceName in arrManifestResources)
                {
                    // Only embedded resources whose names contain ".xml" are extracted. The
                    // resource namespace prefix is stripped to give the file name inside the
                    // customUI folder.
                    if (!strResourceName.Contains(".xml"))
                    {
                        continue;
                    }
                    else
                    {
                        using (FileStream objFileStream = File.Create(p_strCustomUIFolder + "\\" + strResourceName.Replace("OfficeReader.CustomUI_XML.", "")))
                        {
                            System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(strResourceName).CopyTo(objFileStream);
                            m_status = true;
                        }
                    }
                }

                return m_status;
            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Creates the CustomUI Folder Structure for Adding Extensibility Scripts.
        /// </summary>
        /// <param name="p_strParentFolder">Destination Folder for Custom UI</param>
        /// <returns>Path of the CustomUI Folder</returns>
        private string CreateCustomUIFolder(string p_strParentFolder)
        {
            string m_strCustomUIFolder = string.Empty;
            try
            {
                if (Directory.Exists(p_strParentFolder))
                {
                    // CreateDirectory does nothing if the folder already exists. It returns empty
                    // when the parent folder is missing, and the caller then skips injection.
                    m_strCustomUIFolder = p_strParentFolder + Path.DirectorySeparatorChar + CommonMembers.CUSTOM_UI;
                    Directory.CreateDirectory(m_strCustomUIFolder);
                }

            }
            catch (Exception)
            {
                throw;
            }

            return m_strCustomUIFolder;
        }

        /// <summary>
        /// Modifies the _rels.rels File present in the temporary folder to support the Extensibility Scripts added to the file.
        /// </summary>
        /// <param name="p_strParentFolder">Parent Folder in which the _rels folder is present.</param>
        private void ModifyRelsFile(string p_strParentFolder)
        {
            try
            {
                string strRelsFolder = p_strParentFolder + Path.DirectorySeparatorChar + CommonMembers.RELS_FOLDER_NAME;
                if (Directory.Exists(strRelsFolder))
                {
                    string strRelsFile = strRelsFolder + Path.DirectorySeparatorChar + CommonMembers.RELS_XML;
                    XDocument document = XDocument.Load(strRelsFile);
                    XNamespace x = document.Root.GetDefaultNamespace();
                    // The new relationship elements use the document's default namespace. Without
                    // it they would be written with no namespace and would not match the sibling
                    // Relationship elements.
                    XElement Relationships = document.Element(x + CommonMembers.RELATIONSHIPS);
                    XElement Relationship = new XElement(x + CommonMembers.RELATIONSHIP,
                        new XAttribute(CommonMembers.ID, CommonMembers.CUSTOMUI14_RELS_ID),
                        new XAttribute(CommonMembers.TYPE, CommonMembers.CUSTOMUI14_RELS_TYPE),
                        new XAttribute(CommonMembers.TARGET, CommonMembers.CUSTOMUI14_RELS_TARGET));
                    // Two relationships are appended, one for each custom UI part. Running this
                    // twice on the same folder would add duplicate Ids, which is why it only ever
                    // runs on a fresh copy.
                    Relationships.Add(Relationship);
                    XElement Relationship1 = new XElement(x + CommonMembers.RELATIONSHIP,
                        new XAttribute(CommonMembers.ID, CommonMembers.CUSTOMUI_RELS_ID),
                        new XAttribute(CommonMembers.TYPE, CommonMembers.CUSTOMUI_RELS_TYPE),
                        new XAttribute(CommonMembers.TARGET, CommonMembers.CUSTOMUI_RELS_TARGET));
                    Relationships.Add(Relationship1);
                    document.Save(strRelsFile);
                }
            }
            catch (Exception ex)
            {

                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
        }

        protected void OnFileFound(OfficeFile p_objOfficeFile)
        {
            // The handler is invoked on the calling thread. An exception it throws propagates into
            // the caller's repair or save step.
            if (eventFileFound != null)
                eventFileFound(p_objOfficeFile);
        }

        protected void OnFolderFound(OfficeFolder p_objOfficeFolder)
        {
            if (eventFolderFound != null)
                eventFolderFound(p_objOfficeFolder);
        }

        protected void OnProgressUpdate(ProgressUpdateEventArgs p_args)
        {
            if (eventProgress != null)
                eventProgress(p_args);
        }
        #endregion

        #region IDisposable Support
        void IDisposable.Dispose()
        {
            // Cleanup only clears references. No unmanaged resources are held, so the empty
            // finalizer adds nothing, and suppressing it spares a finalization pass.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool disposedValue = false; // To detect redundant calls

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // The fields are cleared on both paths, so the result is the same whether this is
                // called from Dispose or from finalization.
                if (disposing)
                {
                    m_listSupportedFiles = null;
                }
                m_SourcePath = null;
                m_listSupportedFiles = null;
                m_strDeflatedOOXMLPath = null;
                m_strReaderID = null;
                disposedValue = true;
            }
        }
        #endregion
    }
}
