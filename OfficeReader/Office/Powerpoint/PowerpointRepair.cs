/*
 * Rebuilds damaged PowerPoint OOXML packages. Each source file is classified and extracted to a
 * working folder. Its package-level parts (the root relationships file and the content types file)
 * are then checked and regenerated when missing or not well-formed. AdvancedRepair reports every
 * file through OnFileFound under a single root folder announced with OnFolderFound, raising
 * progress events along the way. NormalRepair runs the same sequence and then passes the file to
 * ConstructOOXMLFile. After the deflate step, every rebuild helper reads m_strDeflatedOOXMLPath as
 * the package root, so the helpers only make sense once that step has run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using PrinoVex.Office.IOffice;
using PrinoVex.Zip;
using System.Xml;
using System.Security.AccessControl;
using PrinoVex.Office.CustomExceptions;
using PrinoVex.Office.Reader;
using PrinoVex.Office.Common;

namespace PrinoVex.Office.Powerpoint {
    /// <summary>
    /// This class has members and methods to repair PowerPoint files
    /// </summary>
    internal class PowerpointRepair : OfficeReader, IDisposable {
        #region Constructor
        /// <summary>
        /// Constructor to initialize license key
        /// </summary>
        /// <param name="Key">License key</param>
        public PowerpointRepair(string Key) : base(Key) {
            try {
            }
            catch (Exception exp) {
                LogFile.Error(exp.Message);
            }
        }
        #endregion Constructor

        #region Repair Methods
        /// <summary>
        /// Walks the list and repairs each OOXML file unless text-extract mode is on. OnFileFound
        /// is raised for every file visited while not stopped, including non-OOXML files, which are
        /// reported as an OfficeFile with no fields set. The value returned is the flag as it
        /// stands when the loop ends: the result of the last OOXML file repaired, or false if none
        /// was. If an exception escapes, the same holds as of that point.
        /// </summary>
        public override bool AdvancedRepair(List<string> p_listFilesToRepair, bool p_boolTextExtractMode) {
            bool boolOOXMLFileRepaired = false;
            OfficeFile objOfficeFile = null;
            try {
                string strRootFolderName = string.Empty;
                // The root folder's display name depends only on whether the configured product
                // name contains "Viewer".
                if(ConfigurationSettings.Configuration.ProductName.Contains("Viewer")) strRootFolderName = "PrinoVex PPTX Viewer";
                else strRootFolderName = "PrinoVex PowerPoint Recovery";
                // The root folder is created and announced once, before the list is checked.
                // Listeners therefore see it even when the list is null or empty.
                OfficeFolder objRootFolder = CreateRootFolder(strRootFolderName);
                // For a null list, the ?. yields a null count, null > 0 is false, and the method
                // goes straight to returning false.
                if (p_listFilesToRepair?.Count > 0) {
                    foreach (string strSourceLocation in p_listFilesToRepair) {
                        if (StopRepairProcess) {
                            break;
                        }
                        // SourcePath is shared state assigned per file before detection and
                        // repair; the deflate step inside the sequence is given no path argument.
                        SourcePath = strSourceLocation;
                        FileFormatType objFileType = DetermineFileFormatSpecification(strSourceLocation);
                        // A fresh OfficeFile is made per file, so fields such as RepairStatus
                        // never carry over from the previous one.
                        objOfficeFile = new OfficeFile();
                        OnProgressUpdate(new ProgressUpdateEventArgs { Pecentage = 0, FilePath = strSourceLocation, OwnerModule = ProgressUpdateEventArgs.ProgressCategory.This });
                        switch (objFileType) {
                            case FileFormatType.OOXML:
                                if (!p_boolTextExtractMode) {
                                    // FileID is the 1-based list position found by IndexOf, which
                                    // returns the first match. A path listed at positions 0 and 3
                                    // therefore gets FileID 1 both times.
                                    objOfficeFile.FileID = p_listFilesToRepair.IndexOf(strSourceLocation) + 1;
                                    objOfficeFile.FileName = Path.GetFileName(strSourceLocation);
                                    objOfficeFile.FilePath = strSourceLocation;
                                    // Every repaired file points at the root folder built above,
                                    // whose FolderID is 0 and whose ParentFolder is null.
                                    objOfficeFile.ParentFolder = objRootFolder;
                                    try {
                                        // Passed by ref so the sequence can set PreviewMetaData
                                        // and TemporaryLocation on this same object.
                                        boolOOXMLFileRepaired = RunOOXMLAdvancedRepairSequence(ref objOfficeFile);
                                    }
                                    catch (Exception exp) when (exp is MainContentFileMissing ||
                                                                exp is RegisteredManifestMissingException ||
                                                                exp is MissingMediaResourceException) {
                                        // The flag is cleared too, so a failed file never takes
                                        // the previous file's result.
                                        boolOOXMLFileRepaired = false;
                                        objOfficeFile.RepairStatus = false;
                                    }
                                    // The 100 percent event is sent whether the sequence
                                    // succeeded, returned false, or threw one of the three
                                    // exceptions caught above.
                                    OnProgressUpdate(new ProgressUpdateEventArgs { Pecentage = 100, OwnerModule = ProgressUpdateEventArgs.ProgressCategory.This });
                                    // RepairStatus ends equal to the flag for this file, so a file
                                    // whose sequence threw one of the caught exceptions is
                                    // reported with false.
                                    objOfficeFile.RepairStatus = boolOOXMLFileRepaired;
                                }
                                break;
                            // Formats other than OOXML get no repair step; their empty OfficeFile
                            // is still reported below.
                            default:
                                break;
                        }
                        if (!StopRepairProcess) OnFileFound(objOfficeFile);
                    }
                }
            }
            catch (Exception exp) {
                // Any other exception, including FileDoesNotExistException rethrown by the
                // sequence, lands here outside the loop. The remaining files in the list are not
                // processed.
                LogFile.Error(exp.Message);
                LogFile.Error(exp.StackTrace);
            }
            finally {
            }
            return boolOOXMLFileRepaired;
        }

        /// <summary>
        /// Repairs each OOXML file through the advanced repair sequence and writes the repaired
        /// package beside the source. Returns the result for the last file only.
        /// </summary>
        public override bool NormalRepair(List<string> p_listFilesToRepair) {
            // The flag is rewritten for each OOXML file. Non-OOXML files leave it untouched, so a
            // trailing non-OOXML file does not change the result.
            bool boolOOXMLFileRepaired = false;
            try {
                if (p_listFilesToRepair?.Count > 0) {
                    foreach (string strSourceLocation in p_listFilesToRepair) {
                        // This OfficeFile gets no FileID, name, path or parent here; only the
                        // fields the repair sequence sets are filled before ConstructOOXMLFile
                        // receives it.
                        OfficeFile objOfficeFile = new OfficeFile();
                        SourcePath = strSourceLocation;
                        if (DetermineFileFormatSpecification(strSourceLocation) == FileFormatType.OOXML) {
                            boolOOXMLFileRepaired = RunOOXMLAdvancedRepairSequence(ref objOfficeFile);
                            // ConstructOOXMLFile runs only when the sequence reported success, and
                            // its result replaces the flag. A false from the sequence skips
                            // construction for that file.
                            if (boolOOXMLFileRepaired) boolOOXMLFileRepaired = ConstructOOXMLFile(objOfficeFile);
                        }
                    }
                }
            }
            catch (Exception exp) when (exp is MainContentFileMissing ||
                                        exp is RegisteredManifestMissingException ||
                                        exp is MissingMediaResourceException) {
                // These three content exceptions are logged and then rethrown with a bare throw,
                // which keeps the original stack. This ends the loop and leaves the remaining
                // files unprocessed.
                LogFile.Error(exp.Message);
                LogFile.Error(exp.StackTrace);
                throw;
            }
            catch (Exception exp) {
                // All other exceptions, including FileDoesNotExistException, are logged only. The
                // loop stops and the flag is returned as it stood.
                LogFile.Error(exp.Message);
                LogFile.Error(exp.StackTrace);
            }
            return boolOOXMLFileRepaired;
        }

        /// <summary>
        /// PowerPoint has no raw rebuild. SaveFile calls this only after IsRecoveredFileHealthy
        /// fails, and that checks Word and Excel files alone, so it is never reached; it returns
        /// false.
        /// </summary>
        public override bool RepairFileAsRaw(OfficeFile f_objFile, string destinationPath) {
            return false;
        }

        /// <summary>
        /// Builds the top-level folder with FolderID 0 and no parent and raises OnFolderFound.
        /// Listeners can then place files that reference it. If a handler throws, the error is
        /// logged and the folder is still returned.
        /// </summary>
        private OfficeFolder CreateRootFolder(string p_strRootFolderName) {
            OfficeFolder objRootFolder = new OfficeFolder();
            try {
                objRootFolder.FolderID = 0;
                objRootFolder.FolderName = p_strRootFolderName;
                objRootFolder.ParentFolder = null;
                OnFolderFound(objRootFolder);
            }
            catch (Exception exp) {
                LogFile.Error(exp.Message);
                LogFile.Error(exp.StackTrace);
            }
            return objRootFolder;
        }

        /// <summary>
        /// Runs one file through extraction and package-level rebuilding. It returns the deflate
        /// result, which becomes false on a logged exception only if one is thrown before deflate
        /// returns. Presentation.xml must exist, or MainContentFileMissing is thrown before any
        /// rels or content types file is written. The root relationships file is rebuilt when
        /// missing or corrupt. The content types file is rebuilt when missing, and then checked
        /// again and rebuilt if corrupt.
        /// </summary>
        private bool RunOOXMLAdvancedRepairSequence(ref OfficeFile p_objOfficeFile) {
            bool boolOOXMLFileRepaired = false;
            try {
                int intEOCDOffset = -1;
                try {
                    // When deflate returns false, the checks below are skipped, but the temp
                    // folder is still created and the file's metadata fields are still set.
                    boolOOXMLFileRepaired = DeflateOOXMLFile(out intEOCDOffset);
                }
                catch (PrinoVex.Zip.SysZipUtils.CustomExceptions.FileDoesNotExistException) {
                    // Rethrown unchanged so callers can tell a missing source file apart from a
                    // failed repair.
                    throw;
                }
                //Generate random folder name
                string strGuid = Guid.NewGuid().ToString();
                // Path.GetTempPath returns a path ending in a separator, so plain concatenation
                // with the GUID yields a valid child folder path.
                string strLocalMachineTempPath = Path.GetTempPath();
                string strCompleteFilePath = strLocalMachineTempPath + strGuid;
                if (!Directory.Exists(strCompleteFilePath)) {
                    Directory.CreateDirectory(strCompleteFilePath);
                }
                // The new folder is created empty here. Its path is stored both in
                // m_strRepairedMetaData and on the file as PreviewMetaData.
                m_strRepairedMetaData = strCompleteFilePath;
                p_objOfficeFile.PreviewMetaData = strCompleteFilePath;
                // TemporaryLocation points at the extracted package root that the rebuild steps
                // modify in place.
                p_objOfficeFile.TemporaryLocation = m_strDeflatedOOXMLPath;
                OnProgressUpdate(new ProgressUpdateEventArgs { Pecentage = 0, OwnerModule = ProgressUpdateEventArgs.ProgressCategory.This });
                if (boolOOXMLFileRepaired) {
                    string strRelsFolderPath = m_strDeflatedOOXMLPath + Path.DirectorySeparatorChar + CommonMembers.RELS_FOLDER_NAME;
                    bool boolRelsXmlFileExists = DoesFileExists(strRelsFolderPath, CommonMembers.RELS_XML);
                    bool boolCorruptRelsXml = IsXmlCorrupt(strRelsFolderPath, CommonMembers.RELS_XML);
                    bool boolContentTypeXmlFile = DoesFileExists(m_strDeflatedOOXMLPath, CommonMembers.CONTENT_TYPES_XML);
                    OnProgressUpdate(new ProgressUpdateEventArgs { Pecentage = 10, OwnerModule = ProgressUpdateEventArgs.ProgressCategory.This });
                    string strPptDataFolderPath = m_strDeflatedOOXMLPath + Path.DirectorySeparatorChar + CommonMembers.PPT_DATAFOLDER;
                    bool boolPresentationXmlFileExists = DoesFileExists(strPptDataFolderPath, CommonMembers.PRESENTATION_XML);
                    OnProgressUpdate(new ProgressUpdateEventArgs { Pecentage = 20, OwnerModule = ProgressUpdateEventArgs.ProgressCategory.This });
                    // Without the presentation part, the package is treated as unrecoverable, and
                    // the exception leaves through the rethrow below.
                    if (!boolPresentationXmlFileExists) {
                        string strErrorMessage = CommonMembers.PRESENTATION_XML + " : " + CustomExceptions.ExceptionMessages.FILE_NOT_FOUND;
                        throw new MainContentFileMissing(strErrorMessage);
                    }
                    if (!boolRelsXmlFileExists) {
                        ConstructRelsXml();
                    }
                    if (boolCorruptRelsXml) {
                        // A corrupt rels file is discarded entirely and replaced by the fixed set
                        // of relationships that WriteDataToRelsXml writes.
                        File.Delete(strRelsFolderPath + Path.DirectorySeparatorChar + CommonMembers.RELS_XML);
                        ConstructRelsXml();
                    }
                    if (!boolContentTypeXmlFile) {
                        // The content types file is generated from a walk of the extracted tree,
                        // so it lists whatever parts are on disk at this moment.
                        ConstructContentTypeXml();
                    }
                    // Unlike the rels check, corruption is tested after any rebuild, so a freshly
                    // generated content types file is also checked and regenerated if it fails.
                    bool boolCorruptContentTypeXmlFile = IsXmlCorrupt(m_strDeflatedOOXMLPath, CommonMembers.CONTENT_TYPES_XML);
                    if (boolCorruptContentTypeXmlFile) {
                        string strContentTypeXmlPath = m_strDeflatedOOXMLPath + Path.DirectorySeparatorChar + CommonMembers.CONTENT_TYPES_XML;
                        File.Delete(strContentTypeXmlPath);
                        ConstructContentTypeXml();
                    }
                    // Progress for this sequence stops at 50; AdvancedRepair sends the final 100
                    // after the sequence returns.
                    OnProgressUpdate(new ProgressUpdateEventArgs { Pecentage = 30, OwnerModule = ProgressUpdateEventArgs.ProgressCategory.This });
                    OnProgressUpdate(new ProgressUpdateEventArgs { Pecentage = 40, OwnerModule = ProgressUpdateEventArgs.ProgressCategory.This });
                    OnProgressUpdate(new ProgressUpdateEventArgs { Pecentage = 50, OwnerModule = ProgressUpdateEventArgs.ProgressCategory.This });
                }
            }
            catch (RegisteredManifestMissingException) {
                // These specific catches must stay above the general one. Otherwise the four
                // exception types would be logged and swallowed there, and callers would get only
                // the flag.
                throw;
            }
            catch (MainContentFileMissing) {
                throw;
            }
            catch (MissingMediaResourceException) {
                throw;
            }
            catch (PrinoVex.Zip.SysZipUtils.CustomExceptions.FileDoesNotExistException) {
                throw;
            }
            catch (Exception exp) {
                // A failure in a rebuild step is logged and does not change the flag. The method
                // can therefore return true from deflate even though a later step threw.
                LogFile.Error(exp.Message);
                LogFile.Error(exp.StackTrace);
            }
            return boolOOXMLFileRepaired;
        }

        /// <summary>
        /// Opens the rels writer with its root element started, then fills and closes it. The
        /// writer is always released by WriteDataToRelsXml's finally block.
        /// </summary>
        private void ConstructRelsXml() {
            try {
                // If m_strDeflatedOOXMLPath is null or empty, CreateRelsXml returns null. The
                // first write then throws NullReferenceException inside WriteDataToRelsXml, where
                // it is logged, and its null-conditional Close does nothing.
                XmlTextWriter xmlWriter = CreateRelsXml(m_strDeflatedOOXMLPath);
                WriteDataToRelsXml(ref xmlWriter);
            }
            catch (Exception exp) {
                LogFile.Error(exp.Message);
                LogFile.Error(exp.StackTrace);
            }
        }

        /// <summary>
        /// Creates the relationships folder under the given root if needed and opens a UTF-8 writer
        /// on the rels file. It writes the declaration and starts the root element with its
        /// namespace. The root element is left open for the caller to fill; Close ends it. It
        /// returns null for an empty location or on error.
        /// </summary>
        private XmlTextWriter CreateRelsXml(string p_strTemporaryLocation) {
            XmlTextWriter xmlWriterObject = null;
            try {
                if (!String.IsNullOrEmpty(p_strTemporaryLocation)) {
                    string strRelsFolderPath = p_strTemporaryLocation + Path.DirectorySeparatorChar + CommonMembers.RELS_FOLDER_NAME;
                    if (!Directory.Exists(strRelsFolderPath)) Directory.CreateDirectory(strRelsFolderPath);
                    string strRelsFilePath = strRelsFolderPath + Path.DirectorySeparatorChar + CommonMembers.RELS_XML;
                    // This XmlTextWriter constructor creates the file or overwrites an existing
                    // one at that path.
                    xmlWriterObject = new XmlTextWriter(strRelsFilePath, Encoding.UTF8);
                    // Passing true writes standalone="yes" in the XML declaration.
                    xmlWriterObject.WriteStartDocument(true);
                    xmlWriterObject.WriteStartElement(CommonMembers.RELATIONSHIPS);
                    xmlWriterObject.WriteAttributeString(CommonMembers.XMLNS_TAG, CommonMembers.RELATIONS_XMLNS);
                }
            }
            catch (Exception exp) {
                LogFile.Error(exp.Message);
                LogFile.Error(exp.StackTrace);
            }
            return xmlWriterObject;
        }

        /// <summary>
        /// Writes three relationships unconditionally: the app properties, the core properties and
        /// the presentation part. A fourth, for the thumbnail, is written only when that image file
        /// exists under the document properties folder. The writer is taken by ref so the caller's
        /// variable can be nulled once it is closed.
        /// </summary>
        private void WriteDataToRelsXml(ref XmlTextWriter p_xmlWriter) {
            try {
                p_xmlWriter.WriteStartElement(CommonMembers.RELATIONSHIP);
                p_xmlWriter.WriteAttributeString(CommonMembers.ID, CommonMembers.PPT_APP_XML_RELS_ID);
                p_xmlWriter.WriteAttributeString(CommonMembers.TYPE, CommonMembers.APP_XML_RELS_TYPE);
                p_xmlWriter.WriteAttributeString(CommonMembers.TARGET, CommonMembers.APP_XML_RELS_TARGET);
                p_xmlWriter.WriteEndElement();

                p_xmlWriter.WriteStartElement(CommonMembers.RELATIONSHIP);
                p_xmlWriter.WriteAttributeString(CommonMembers.ID, CommonMembers.PPT_CORE_XML_RELS_ID);
                p_xmlWriter.WriteAttributeString(CommonMembers.TYPE, CommonMembers.CORE_XML_RELS_TYPE);
                p_xmlWriter.WriteAttributeString(CommonMembers.TARGET, CommonMembers.CORE_XML_RELS_TARGET);
                p_xmlWriter.WriteEndElement();

                p_xmlWriter.WriteStartElement(CommonMembers.RELATIONSHIP);
                p_xmlWriter.WriteAttributeString(CommonMembers.ID, CommonMembers.DOCUMENT_XML_RELS_ID);
                p_xmlWriter.WriteAttributeString(CommonMembers.TYPE, CommonMembers.DOCUMENT_XML_RELS_TYPE);
                p_xmlWriter.WriteAttributeString(CommonMembers.TARGET, CommonMembers.PRESENTATION_XML_RELS_TARGET);
                p_xmlWriter.WriteEndElement();

                string strThumbnailLocation = m_strDeflatedOOXMLPath + Path.DirectorySeparatorChar + CommonMembers.DOC_PROPS_FOLDER + Path.DirectorySeparatorChar + CommonMembers.THUMBNAIL_JPEG;
                // The thumbnail relationship depends on the file being on disk, so a package
                // without one gets no dangling reference.
                if (File.Exists(strThumbnailLocation)) {
                    p_xmlWriter.WriteStartElement(CommonMembers.RELATIONSHIP);
                    p_xmlWriter.WriteAttributeString(CommonMembers.ID, CommonMembers.PPT_THUMBNAIL_XML_RELS_ID);
                    p_xmlWriter.WriteAttributeString(CommonMembers.TYPE, CommonMembers.THUMBNAILS_XML_RELS_TYPE);
                    p_xmlWriter.WriteAttributeString(CommonMembers.TARGET, CommonMembers.THUMBNAILS_RELS_TARGET);
                    p_xmlWriter.WriteEndElement();
                }
            }
            catch (Exception exp) {
                LogFile.Error(exp.Message);
                LogFile.Error(exp.StackTrace);
            }
            finally {
                // Close in finally ends the still-open root element and releases the file even
                // when a write above threw. Nulling through ref stops the caller from reusing the
                // closed writer.
                p_xmlWriter?.Close();
                p_xmlWriter = null;
            }
        }

        /// <summary>
        /// Fills and closes the writer returned for the content types file by passing it to
        /// WriteDataToContentTypeXml. A null writer surfaces there as a logged
        /// NullReferenceException.
        /// </summary>
        private void ConstructContentTypeXml() {
            try {
                XmlTextWriter xmlWriter = CreateContentTypexml(m_strDeflatedOOXMLPath);
                WriteDataToContentTypeXml(ref xmlWriter);
            }
            catch (NullReferenceException exp) {
                LogFile.Error(exp.Message);
                LogFile.Error(exp.StackTrace);
            }
            catch (Exception exp) {
                LogFile.Error(exp.Message);
                LogFile.Error(exp.StackTrace);
            }
        }

        /// <summary>
        /// Writes Default entries for the rels and xml extensions first. It then walks the
        /// extracted tree to add a Default per further media-like extension and an Override per
        /// other part. The finally block closes the writer.
        /// </summary>
        private void WriteDataToContentTypeXml(ref XmlTextWriter p_xmlWriter) {
            try {
                p_xmlWriter.WriteStartElement(CommonMembers.CONTENT_DEFAULT);
                p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_EXTENSION, CommonMembers.EXTENSION_RELS);
                p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.CONTENT_TYPE_VALUE);
                p_xmlWriter.WriteEndElement();

                p_xmlWriter.WriteStartElement(CommonMembers.CONTENT_DEFAULT);
                p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_EXTENSION, CommonMembers.EXTENSION_XML);
                p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.CONTENT_TYPE_XML_VALUE);
                p_xmlWriter.WriteEndElement();

                DirectoryInfo dirInfo = new DirectoryInfo(m_strDeflatedOOXMLPath);
                // The list starts null. TailorContentTypeXml creates it on first need and shares
                // it through every level of recursion by ref, so each extension gets one Default
                // across the whole tree.
                List<string> listRegisteredExtensions = null;
                TailorContentTypeXml(ref p_xmlWriter, dirInfo, ref listRegisteredExtensions);
                listRegisteredExtensions = null;
            }
            catch (NullReferenceException exp) {
                LogFile.Error(exp.Message);
                LogFile.Error(exp.StackTrace);
            }
            catch (Exception exp) {
                LogFile.Error(exp.Message);
                LogFile.Error(exp.StackTrace);
            }
            finally {
                // Closing completes the open elements of the document. Unlike the rels path, the
                // caller's reference is not cleared.
                p_xmlWriter?.Close();
            }
        }

        /// <summary>
        /// Visits a folder's files first and then recurses into its subfolders, skipping any folder
        /// whose name equals the _RELS constant. An exception here ends the walk of this folder and
        /// its subfolders only; the parent's loop goes on to its next subfolder. The tree is walked
        /// in whatever order GetFiles and GetDirectories return.
        /// </summary>
        private void TailorContentTypeXml(ref XmlTextWriter p_xmlWriter, DirectoryInfo p_dirInfo, ref List<string> p_listRegisteredExtensions) {
            try {
                foreach (FileInfo file in p_dirInfo.GetFiles()) {
                    // The folder markers are matched against the full path with Contains, so a
                    // matching folder anywhere in the path counts. The ".vml" test is
                    // case-sensitive, so a ".VML" file takes the Override branch instead.
                    if (file.FullName.Contains(CommonMembers.MEDIA) || 
                        file.FullName.Contains(CommonMembers.EMBEDDINGS) || 
                        file.FullName.Contains(CommonMembers.ACTIVE_X) || 
                        file.FullName.Contains(CommonMembers.PRINTER_SETTINGS) || 
                        file.FullName.Contains(CommonMembers.THUMBNAIL_RELS) || 
                        file.Extension.Equals(".vml")) {
                        // A file whose name contains ".xml" gets no Default entry here; the
                        // folder's remaining files are still scanned.
                        if (file.Name.Contains(".xml")) {
                            continue;
                        }
                        // Files whose names contain "oleObject" get no Default entry here either.
                        if (file.Name.Contains("oleObject")) {
                            continue;
                        }
                        // The extension is taken without its dot and in lower case, so
                        // "image1.PNG" gives "png" and matches WriteExtensionAttribute's cases.
                        string strCanonicalName = Path.GetExtension(file.FullName).Replace(".", "").ToLower();
                        string strAdditionalInfo = string.Empty;
                        // When a path contains both markers, ActiveX wins. This tag only changes
                        // the output for the "bin" extension.
                        if (file.FullName.Contains(CommonMembers.ACTIVE_X)) strAdditionalInfo = CommonMembers.ACTIVE_X;
                        else if (file.FullName.Contains(CommonMembers.PRINTER_SETTINGS)) strAdditionalInfo = CommonMembers.PRINTER_SETTINGS;
                        // For example, with image1.png and then image2.png, the first adds "png"
                        // and writes a Default. The second finds "png" registered and is skipped.
                        if (p_listRegisteredExtensions == null) p_listRegisteredExtensions = new List<string>();
                        if (p_listRegisteredExtensions.Contains(strCanonicalName)) {
                            continue;
                        }
                        else if (!p_listRegisteredExtensions.Contains(strCanonicalName)) p_listRegisteredExtensions.Add(strCanonicalName);
                        p_xmlWriter.WriteStartElement(CommonMembers.CONTENT_DEFAULT);
                        p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_EXTENSION, strCanonicalName);
                        WriteExtensionAttribute(strCanonicalName, strAdditionalInfo, ref p_xmlWriter);
                        p_xmlWriter.WriteEndElement();
                    }
                    else {
                        string strFileEntry = string.Empty;
                        // The content types file itself and the thumbs database never get an
                        // Override entry.
                        if (file.Name != CommonMembers.CONTENT_TYPES_XML && file.Name != CommonMembers.THUMBS_DB) {
                            // The entry returned by GetFileEntry is used both as the PartName and
                            // as the text WritePartnameAttribute matches against.
                            strFileEntry = GetFileEntry(file.FullName);
                            // Entries containing the ITEM_XML constant are skipped and get no
                            // Override.
                            if (strFileEntry.Contains(CommonMembers.ITEM_XML)) {
                                continue;
                            }
                            p_xmlWriter.WriteStartElement(CommonMembers.OVERRIDE);
                            p_xmlWriter.WriteAttributeString(CommonMembers.PARTNAME, strFileEntry);
                            WritePartnameAttribute(strFileEntry, ref p_xmlWriter);
                            p_xmlWriter.WriteEndElement();
                        }
                    }
                }
                // Subfolders are handled only after all of this folder's files, so entries for a
                // folder's own files precede those of its subfolders.
                foreach (DirectoryInfo subDir in p_dirInfo.GetDirectories()) {
                    if (subDir.Name != CommonMembers._RELS) {
                        TailorContentTypeXml(ref p_xmlWriter, subDir, ref p_listRegisteredExtensions);
                    }
                }
            }
            catch (NullReferenceException exp) {
                LogFile.Error(exp.Message);
                LogFile.Error(exp.StackTrace);
            }
            catch (Exception exp) {
                LogFile.Error(exp.Message);
                LogFile.Error(exp.StackTrace);
            }
        }

        /// <summary>
        /// Adds the ContentType attribute for a Default entry from the lower-case extension. An
        /// extension with no case, or "bin" without an ActiveX or printer-settings tag, gets no
        /// ContentType attribute; the Default element then carries only its Extension.
        /// </summary>
        private void WriteExtensionAttribute(string p_strCanonicalName, string p_strAdditionalInfo, ref XmlTextWriter p_xmlWriter) {
            try {
                switch (p_strCanonicalName) {
                    case "jpeg":
                    case "jpg":
                    case "gif":
                    case "png":
                    case "bmp":
                    case "svg":
                        // "svg" becomes "svg+xml" and "jpg" becomes "jpeg" before the image prefix
                        // is added. "jpg" and "jpeg" therefore share one content type but still
                        // get separate Default entries, because registration is by extension.
                        if (p_strCanonicalName.Equals("svg")) p_strCanonicalName = "svg+xml";
                        if (p_strCanonicalName.Equals("jpg")) p_strCanonicalName = "jpeg";
                        p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.IMAGE_QUALIFIER + p_strCanonicalName);
                        break;
                    case "tmp":
                        // Files with the "tmp" extension are declared as png images.
                        p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.IMAGE_QUALIFIER + "png");
                        break;
                    case "xlsx":
                        p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.XLSX_EXTENSION);
                        break;
                    case "pptx":
                        p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.PPTX_ATTRIBUTE);
                        break;
                    case "emf":
                    case "wmf":
                        // "emf" and "wmf" use the X_IMAGE_QUALIFIER prefix instead of
                        // IMAGE_QUALIFIER.
                        p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.X_IMAGE_QUALIFIER + p_strCanonicalName);
                        break;
                    case "bin":
                        // The tag set in TailorContentTypeXml decides the content type for "bin";
                        // the same extension maps differently depending on the folder it was found
                        // in.
                        if (p_strAdditionalInfo == CommonMembers.ACTIVE_X) {
                            p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.ACTIVEX_ATTRIBUTE);
                        }
                        else if (p_strAdditionalInfo == CommonMembers.PRINTER_SETTINGS) {
                            p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.PRINTER_SETTINGS_ATTRIBUTE);
                        }
                        break;
                    case "xlsm":
                        p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.XLSM_ATTRIBUTE);
                        break;
                    case "sldm":
                        p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.SLDM_ATTRIBUTE);
                        break;
                    case "xls":
                        p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.XLS_ATTRIBUTE);
                        break;
                    case "xlsb":
                        p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.XLSB_ATTRIBUTE);
                        break;
                    case "ppt":
                        p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.PPT_ATTRIBUTE);
                        break;
                    case "docx":
                        p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.DOCX_ATTRIBUTE);
                        break;
                    case "pptm":
                        p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.PPTM_ATTRIBUTE);
                        break;
                    case "doc":
                        p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.DOC_ATTRIBUTE);
                        break;
                    case "docm":
                        p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.DOCM_ATTRIBUTE);
                        break;
                    case "sldx":
                        p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.SLDX_ATTRIBUTE);
                        break;
                    case "vml":
                        p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.VML_ATTRIBUTE);
                        break;
                }
            }
            catch (NullReferenceException exp) {
                LogFile.Error(exp.Message);
                LogFile.Error(exp.StackTrace);
            }
            catch (Exception exp) {
                LogFile.Error(exp.Message);
                LogFile.Error(exp.StackTrace);
            }
        }

        /// <summary>
        /// Adds the ContentType attribute for an Override entry by testing the part name against
        /// constants with Contains. The first test that matches wins, so a name matching several
        /// constants takes the type of the earliest one; moving a test can change the type given to
        /// the parts it overlaps.
        /// </summary>
        private void WritePartnameAttribute(string p_strCanonicalName, ref XmlTextWriter p_xmlWriter) {
            try {
                if (p_strCanonicalName.Contains(CommonMembers.PPT_PRESENTATION_XML)) {
                    p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.PPT_PRESENTATION_ATTRIBUTE);
                }
                else if (p_strCanonicalName.Contains(CommonMembers.PPT_PRESPROPS_XML)) {
                    p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.PPT_PRESPROPS_ATTRIBUTE);
                }
                else if (p_strCanonicalName.Contains(CommonMembers.PPT_TABLESTYLES_XML)) {
                    p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.PPT_TABLESTYLES_ATTRIBUTE);
                }
                else if (p_strCanonicalName.Contains(CommonMembers.PPT_VIEWPROPS_XML)) {
                    p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.PPT_VIEWPROPS_ATTRIBUTE);
                }
                else if (p_strCanonicalName.Contains(CommonMembers.PPT_SLIDELAYOUT_XML)) {
                    p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.PPT_SLIDELAYOUT_ATTRIBUTE);
                }
                else if (p_strCanonicalName.Contains(CommonMembers.PPT_SLIDEMASTER_XML)) {
                    p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.PPT_SLIDEMASTER_ATTRIBUTE);
                }
                else if (p_strCanonicalName.Contains(CommonMembers.PPT_SLIDE_XML)) {
                    p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.PPT_SLIDE_ATTRIBUTE);
                }
                else if (p_strCanonicalName.Contains(CommonMembers.PPT_THEME_XML)) {
                    p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.PPT_THEME_ATTRIBUTE);
                }
                else if (p_strCanonicalName.Contains(CommonMembers.STYLES_XML)) {
                    // Parts matching STYLES_XML are given the XLS_STYLES_ATTRIBUTE content type.
                    p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.XLS_STYLES_ATTRIBUTE);
                }
                else if (p_strCanonicalName.Contains(CommonMembers.APP_XML)) {
                    p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.APP_ATTRIBUTE);
                }
                else if (p_strCanonicalName.Contains(CommonMembers.CORE_XML)) {
                    p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.CORE_ATTRIBUTE);
                }
                else if (p_strCanonicalName.Contains(CommonMembers.CUSTOM_XML)) {
                    p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.CUSTOM_ATTRIBUTE);
                }
                else if (p_strCanonicalName.Contains(CommonMembers.THEME1_XML)) {
                    p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.THEME1_ATTRIBUTE);
                }
                else if (p_strCanonicalName.Contains(CommonMembers.ACTIVEX_PARTNAME)) {
                    p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.ACTIVEX_CONTENTTYPE);
                }
                else if (p_strCanonicalName.Contains(CommonMembers.SHARED_STRINGS_XML)) {
                    p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.SHARED_STRINGS_ATTRIBUTE);
                }
                else if (p_strCanonicalName.Contains(CommonMembers.PIVOT_TABLE_XML)) {
                    p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.PIVOT_TABLE_ATTRIBUTE);
                }
                else if (p_strCanonicalName.Contains(CommonMembers.PIVOT_CACHE_DEF_XML)) {
                    p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.PIVOT_CACHE_DEF_ATTRIBUTE);
                }
                else if (p_strCanonicalName.Contains(CommonMembers.PIVOT_CACHE_RECORDS_XML)) {
                    p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.PIVOT_CACHE_RECORDS_ATTRIBUTE);
                }
                else if (p_strCanonicalName.Contains(CommonMembers.TABLE_XML)) {
                    p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.TABLE_ATTRIBUTE);
                }
                else if (p_strCanonicalName.Contains(CommonMembers.DRAWINGS_XML)) {
                    p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.DRAWINGS_ATTRIBUTE);
                }
                else if (p_strCanonicalName.Contains(CommonMembers.DIAGRAMS_LAYOUT_XML)) {
                    p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.DIAGRAMS_LAYOUT_ATTRIBUTE);
                }
                else if (p_strCanonicalName.Contains(CommonMembers.DIAGRAMS_QUICKSTYLE_XML)) {
                    p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.DIAGRAMS_QUICKSTYLE_ATTRIBUTE);
                }
                else if (p_strCanonicalName.Contains(CommonMembers.DIAGRAMS_DATA_XML)) {
                    p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.DIAGRAMS_DATA_ATTRIBUTE);
                }
                else if (p_strCanonicalName.Contains(CommonMembers.DIAGRAMS_COLORS_XML)) {
                    p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.DIAGRAMS_COLORS_ATTRIBUTE);
                }
                else if (p_strCanonicalName.Contains(CommonMembers.XLS_CHARTS_XML)) {
                    p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.XLS_CHARTS_ATTRIBUTE);
                }
                else if (p_strCanonicalName.Contains(CommonMembers.CHART_STYLE_XML)) {
                    p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.CHART_STYLE_ATTRIBUTES);
                }
                else if (p_strCanonicalName.Contains(CommonMembers.CHART_COLORS_XML)) {
                    p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.CHART_COLORS_ATTRIBUTES);
                }
                else if (p_strCanonicalName.Contains(CommonMembers.ITEM_PROPS_XML)) {
                    p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.ITEM_PROPS_ATTRIBUTE);
                }
                else if (p_strCanonicalName.Contains(CommonMembers.CALC_CHAIN_XML)) {
                    p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.CALC_CHAIN_ATTRIBUTE);
                }
                else if (p_strCanonicalName.Contains(CommonMembers.QUERY_TABLE_XML)) {
                    p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.QUERY_TABLE_ATTRIBUTE);
                }
                else if (p_strCanonicalName.Contains(CommonMembers.CONNECTION_XML)) {
                    p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.CONNECTION_ATTRIBUTE);
                }
                else if (p_strCanonicalName.Contains(CommonMembers.DIAGRAM_DRAWING_XML)) {
                    // Diagram drawing parts reuse the same content type as DRAWINGS_XML parts.
                    p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.DRAWINGS_ATTRIBUTE);
                }
                else if (p_strCanonicalName.Contains(CommonMembers.EXTERNAL_LINK_XML)) {
                    p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.EXTERNAL_LINK_ATTRIBUTE);
                }
                else if (p_strCanonicalName.Contains(CommonMembers.COMMENT_XML)) {
                    p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.COMMENT_ATTRIBUTE);
                }
                else if (p_strCanonicalName.Contains(CommonMembers.PPT_NOTES_MASTER_XML)) {
                    p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.PPT_NOTES_MASTER_ATTRIBUTE);
                }
                else {
                    // An unmatched part is logged, and its Override element is still written with
                    // a PartName but no ContentType attribute.
                    LogFile.Error("Unsupported PARTNAME : " + p_strCanonicalName);
                }
            }
            catch (Exception exp) {
                LogFile.Error(exp.Message);
                LogFile.Error(exp.StackTrace);
            }
        }
        #endregion Repair Methods

    }
}
