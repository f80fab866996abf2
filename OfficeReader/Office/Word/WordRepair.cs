/*
 * Repairs damaged Word OOXML packages and recovers their content. After DeflateOOXMLFile, the code
 * works on the extracted folder held in m_strDeflatedOOXMLPath. It requires document.xml and
 * rebuilds the relationships and content-types files when they are missing or unparsable:
 * relationships get fixed entries, and content types are built from the files actually present. It
 * then parses both files through ParseManifests. Advanced repair also strips the main document's
 * XML tags into a hidden text file and reports a root folder, each file and progress through
 * events, while normal repair hands the result to ConstructOOXMLFile. RepairFileAsRaw later uses
 * Word automation to build a new document from that extracted folder, and Aspose.Words re-saves it
 * when the health check fails.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using Microsoft.Office.Interop.Word;
using PrinoVex.Office.Common;
using PrinoVex.Office.CustomExceptions;
using PrinoVex.Office.IOffice;
using PrinoVex.Office.Reader;
using PrinoVex.Zip.SysZipUtils;
using PrinoVex.Zip.SysZipUtils.CustomExceptions;

namespace PrinoVex.Office.Word
{
    /// <summary>
    /// Word-specific repairer that processes a list of paths one file at a time; the deflated
    /// folder and the metadata folder live in instance fields between calls, so after a batch they
    /// describe only the last file handled.
    /// </summary>
    internal class WordRepair : OfficeReader, IDisposable
    {
        public WordRepair(string Key) : base(Key)
        {
            try
            {
            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
            }
        }

        /// <summary>
        /// destructor
        /// </summary>
        ~WordRepair()
        {
            // Runs when the object is collected without Dispose having been called, and forwards
            // to Dispose with false, following the usual finalizer pattern.
            this.Dispose(false);
        }
        /// <summary>
        /// Advanced Repair logic
        /// </summary>
        /// <param name="p_listFileToRepair"></param>
        /// <returns></returns>
        public override bool AdvancedRepair(List<string> p_listFileToRepair, bool p_boolTextExtractMode)
        {
            // Holds the outcome of the latest OOXML file handled; each later file overwrites it,
            // so the return value describes only the last file processed, not the whole batch.
            bool IsAdvancedRepairSuccessful = false;
            OfficeFile objFile = null;
            try
            {
                //Creating a RootFolder with Products Name as Folder Name 
                string rootName = string.Empty;
                // The product name picks the root folder's display name: any name containing
                // "Viewer" gets the viewer title, and every other name gets the recovery title.
                if (ConfigurationSettings.Configuration.ProductName.Contains("Viewer"))
                    rootName = "PrinoVex DOCX Viewer";
                else
                    rootName = "PrinoVex Word Recovery";

                // The root folder is raised once, before any file, so every OfficeFile reported
                // below can point to it as its ParentFolder.
                OfficeFolder rootFolder = this.CreateRootFolder(rootName);

                // A null list makes the null-conditional comparison false, the same as an empty
                // list, so the loop is skipped and false is returned.
                if (p_listFileToRepair?.Count > 0)
                {
                    foreach (string tempFile in p_listFileToRepair)
                    {
                        // Checked before each file, so a stop request ends the batch between
                        // files; a file already being processed still runs to the end of its
                        // repair.
                        if (StopRepairProcess)
                        {
                            break;
                        }
                        // Set per file before the format check and the repair run, because the
                        // repair steps below take no source path argument of their own.
                        SourcePath = tempFile;
                        FileFormatType docFileFormatType = DetermineFileFormatSpecification(tempFile);
                        objFile = new OfficeFile();
                        // This 0% update carries FilePath to announce the new file; the updates
                        // raised later inside the sequence leave FilePath unset.
                        this.OnProgressUpdate(new ProgressUpdateEventArgs() { Pecentage = 0, FilePath = tempFile, OwnerModule = ProgressUpdateEventArgs.ProgressCategory.Word });
                        // Only OOXML packages are handled; any other format falls to default and
                        // is neither repaired nor reported through OnFileFound.
                        switch (docFileFormatType)
                        {
                            case FileFormatType.OOXML:
                                if (!p_boolTextExtractMode)
                                {
                                    // IndexOf returns the first match, so a path listed twice gets
                                    // the same ID: for the list [a, b, a] the IDs are 1, 2, 1.
                                    objFile.FileID = p_listFileToRepair.IndexOf(tempFile) + 1;//assigning id one based 
                                    objFile.FileName = Path.GetFileName(tempFile);
                                    objFile.FilePath = tempFile;
                                    objFile.ParentFolder = rootFolder;
                                    try
                                    {
                                        // The sequence fills PreviewMetaData, TemporaryLocation
                                        // and ExtractedTextPath on this object, which later lets
                                        // RepairFileAsRaw find the extracted parts.
                                        IsAdvancedRepairSuccessful = RunOOXMLAdvancedRepairSequence(ref objFile);
                                    }
                                    catch (FileDoesNotExistException)
                                    {
                                        // A file that does not exist is skipped entirely: it gets
                                        // no 100% update, no RepairStatus and no OnFileFound
                                        // event.
                                        continue;
                                    }
                                    catch (Exception ex) when (ex is MainContentFileMissing || ex is MissingMediaResourceException || ex is RegisteredManifestMissingException)
                                    {
                                        // These three failures mark the file as unrepaired but
                                        // still let it be reported below; MalformedXmlException is
                                        // not among them because the advanced sequence logs it
                                        // instead of rethrowing.
                                        IsAdvancedRepairSuccessful = false;
                                        objFile.RepairStatus = false;
                                    }
                                    this.OnProgressUpdate(new ProgressUpdateEventArgs() { Pecentage = 100, OwnerModule = ProgressUpdateEventArgs.ProgressCategory.Word });
                                    // RepairStatus ends up equal to the sequence result, which is
                                    // already false on the exception path above.
                                    objFile.RepairStatus = IsAdvancedRepairSuccessful;
                                }
                                else
                                {
                                    // In text-extract mode no repair runs; objFile keeps no ID,
                                    // name, path or parent, yet it is still reported below.
                                    IsAdvancedRepairSuccessful = this.ExtractTextFromDocument();
                                }

                                // The file is not reported if a stop was requested while it was
                                // being processed.
                                if (!this.StopRepairProcess) this.OnFileFound(objFile);
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception that escapes a single file's handling, for example one thrown by
                // an event handler, ends the whole batch here, and the last stored result is
                // returned.
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
            finally
            {

            }
            return IsAdvancedRepairSuccessful;
        }

        /// <summary>
        /// Creates a OfficeFolder object that will have member RootName of type string
        /// </summary>
        private OfficeFolder CreateRootFolder(string p_strRootFolderName)
        {
            OfficeFolder rootFolder = new OfficeFolder();
            try
            {
                // The root always takes ID 0 and has no parent, which marks it as the top of the
                // folder tree that files attach to.
                rootFolder.FolderID = 0;
                rootFolder.FolderName = p_strRootFolderName;
                rootFolder.ParentFolder = null;
                // The event is raised inside the try, so a failing handler is only logged; the
                // folder object is returned either way.
                OnFolderFound(rootFolder);
            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
            return rootFolder;
        }

        /// <summary>
        /// Overriding event for fileFound
        /// </summary>
        /// <param name="p_objOfficeFile"></param>
        protected void OnFileFoundEvent(OfficeFile p_objOfficeFile)
        {
            // Forwards unchanged to OnFileFound.
            OnFileFound(p_objOfficeFile);
        }

        /// <summary>
        /// Overriding event for folderFound
        /// </summary>
        /// <param name="p_objOfficeFolder"></param>
        protected void OnFolderFoundEvent(OfficeFolder p_objOfficeFolder)
        {
            // Forwards unchanged to OnFolderFound.
            OnFolderFound(p_objOfficeFolder);
        }

        /// <summary>
        /// Normal Repair Logic
        /// </summary>
        /// <param name="p_listFileToRepair"></param>
        /// <returns></returns>
        public override bool NormalRepair(List<string> p_listFileToRepair)
        {
            // As in AdvancedRepair, this ends up holding only the outcome of the last OOXML file
            // in the list.
            bool IsNormalRepairSuccessful = false;
            try
            {
                // A null or empty list skips the loop and returns false.
                if (p_listFileToRepair?.Count > 0)
                {
                    foreach (string tempFile in p_listFileToRepair)
                    {
                        // A new OfficeFile for each file is handed to ConstructOOXMLFile; it is
                        // not raised through any event here.
                        OfficeFile objFile = new OfficeFile();
                        SourcePath = tempFile;
                        FileFormatType docFileFormatType = DetermineFileFormatSpecification(tempFile);

                        switch (docFileFormatType)
                        {
                            case FileFormatType.OOXML:
                                // The package is rebuilt only if the repair sequence succeeded; a
                                // false result leaves the flag false for this file without
                                // stopping the loop.
                                IsNormalRepairSuccessful = this.RunOOXMLRepairSequence();
                                if (IsNormalRepairSuccessful)
                                    IsNormalRepairSuccessful = this.ConstructOOXMLFile(objFile);
                                break;
                            default:
                                break;
                        }
                    }
                }
            }

            catch (MainContentFileMissing ex)
            {
                // The four typed repair exceptions are logged with their extra detail and
                // rethrown, which abandons the remaining files; any other exception is logged and
                // swallowed, and the current flag is returned.
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
                throw;
            }
            catch (MissingMediaResourceException ex)
            {
                LogFile.Error(ex.MediaResource + " : " + ex.Message);
                LogFile.Error(ex.StackTrace);
                throw;
            }
            catch (RegisteredManifestMissingException ex)
            {
                LogFile.Error(ex.ManifestName + " : " + ex.Message);
                LogFile.Error(ex.StackTrace);
                throw;
            }
            catch (MalformedXmlException ex)
            {
                LogFile.Error(ex.XmlFile + " : " + ex.Message);
                LogFile.Error(ex.StackTrace);
                throw;
            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
            return IsNormalRepairSuccessful;
        }

        /// <summary>
        /// Inserts all the images in the supplied path into the supplied document
        /// </summary>
        /// <param name="f_mediaFolderPath"></param>
        /// <param name="document"></param>
        private void InsertImagesInDOCX(string f_mediaFolderPath, Document document)
        {
            // Directory.GetFiles lists only the folder's top level, so images in subfolders are
            // not inserted; the caller checks that the folder exists, because GetFiles throws on a
            // missing path.
            foreach (string singlePath in Directory.GetFiles(f_mediaFolderPath))
            {
                // Each picture is tried on its own, so a file Word cannot load as an image is
                // skipped and the remaining files are still inserted.
                try
                {
                    // Type.Missing leaves the COM optional parameters unset, so Word's default
                    // link, save-with-document and anchor behaviour applies to every picture.
                    object linkToFile = Type.Missing;
                    object saveWithDocument = Type.Missing;
                    object anchor = Type.Missing;
                    document.InlineShapes.AddPicture(singlePath, ref linkToFile, ref saveWithDocument, ref anchor);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Inserts all the text in the supplied path into the supplied document
        /// </summary>
        /// <param name="f_objFile"></param>
        /// <param name="f_strDocumentXmlPath"></param>
        /// <param name="document"></param>
        /// <param name="selection"></param>
        private void InsertTextInDocx(OfficeFile f_objFile, string f_strDocumentXmlPath, Document document, Selection selection)
        {
            try
            {
                // The selection passed in comes from the Application, not from this document, so
                // the document is activated first to make typing land in it.
                document.Activate();
                string TempFile = null;

                string data = "";
                // Both passes below read from this one stream: the XmlReader first, then the raw
                // byte loop.
                using (FileStream fStream = new FileStream(f_strDocumentXmlPath, FileMode.Open))
                    using (StreamWriter outfile = CreateTempTextFile(out TempFile))
                {
                    using (XmlReader r = XmlReader.Create(fStream))
                    {
                        // CreateTempTextFile returns null when its target already exists; in that
                        // case no text goes to disk and ExtractedTextPath keeps its previous
                        // value.
                        if (outfile != null)
                            f_objFile.ExtractedTextPath = TempFile;
                        try
                        {
                            // Line and column of the last node read, both starting at 0, used to
                            // detect a Read call that made no progress.
                            int myLastLineNumber = 0;
                            int myLastMarkerPosition = 0;
                            bool underline = false;
                            bool bold = false;
                            // Alignment read from a jc element is held here until the next
                            // paragraph start applies it.
                            WdParagraphAlignment newPalign = WdParagraphAlignment.wdAlignParagraphLeft;
                            // The reader is used as IXmlLineInfo only to track its position for
                            // the stall check below.
                            IXmlLineInfo myLine = r as IXmlLineInfo;
                            while (!r.EOF)
                            {
                                try
                                {
                                    try
                                    {
                                        r.Read();
                                        // A Read that leaves the reader at the same line and
                                        // column has made no progress, so parsing stops instead of
                                        // looping; an exception from Read ends parsing the same
                                        // way, and text already typed stays in place.
                                        if (myLastMarkerPosition.Equals(myLine.LinePosition) && myLastLineNumber.Equals(myLine.LineNumber))
                                        {
                                            break;
                                        }
                                        myLastMarkerPosition = myLine.LinePosition;
                                        myLastLineNumber = myLine.LineNumber;
                                    }
                                    catch (Exception) { break; }//infinite loop can be handled

                                    switch (r.NodeType)
                                    {
                                        case XmlNodeType.Element: // The node is an element.
                                            // In WordprocessingML the jc element sits in the
                                            // paragraph properties after the paragraph's start
                                            // tag, so a pending alignment belongs to the paragraph
                                            // being closed. It is applied, TypeParagraph ends that
                                            // paragraph, and the new paragraph, which inherits the
                                            // alignment, is set back to left. Example: for two
                                            // paragraphs where the first has jc center and text A,
                                            // A is typed first, and at the second p start A's
                                            // paragraph is centred.
                                            if (r.LocalName == "p")
                                            {
                                                if (newPalign != WdParagraphAlignment.wdAlignParagraphLeft)
                                                    selection.ParagraphFormat.Alignment = newPalign;
                                                selection.TypeParagraph();
                                                if (selection.ParagraphFormat.Alignment != WdParagraphAlignment.wdAlignParagraphLeft)
                                                {
                                                    selection.ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphLeft;
                                                    newPalign = WdParagraphAlignment.wdAlignParagraphLeft; 
                                                }
                                            }
                                            else if (r.LocalName == "b")
                                            {
                                                // Bold and underline are only flagged here; they
                                                // take effect on the next text node and are cleared
                                                // right after it, so each b or u affects a single
                                                // text node.
                                                bold = true;
                                            }
                                            else if (r.LocalName == "u")
                                            {
                                                underline = true;
                                            }
                                            else if (r.LocalName == "jc")
                                            {
                                                if (r.HasAttributes)
                                                {
                                                    bool atrPresent = false;
                                                    try
                                                    {
                                                        // The attribute is looked up with the element's own
                                                        // prefix, for example w:val on a w:jc element. If it
                                                        // is absent, the reader stays on the element, whose
                                                        // Value is empty, so no case matches.
                                                        atrPresent = r.MoveToAttribute(r.Prefix + ":" + "val");
                                                        // Values other than left, right and center leave the
                                                        // pending alignment unchanged.
                                                        switch (r.Value)
                                                        {
                                                            case "left":
                                                                newPalign = WdParagraphAlignment.wdAlignParagraphLeft;
                                                                break;
                                                            case "right":
                                                                newPalign = WdParagraphAlignment.wdAlignParagraphRight;
                                                                break;
                                                            case "center":
                                                                newPalign = WdParagraphAlignment.wdAlignParagraphCenter;
                                                                break;
                                                        }
                                                    }
                                                    catch (Exception) { }
                                                }
                                            }
                                            break;
                                        case XmlNodeType.Text: //Display the text in each element.
                                            // Every text node goes both into Word and into the
                                            // temp text file, so the file mirrors the text typed
                                            // in this pass.
                                            if (outfile != null) outfile.Write(r.Value);
                                            // Font.Bold takes an integer in Word interop: 1
                                            // switches bold on and 0 switches it off.
                                            if (bold)
                                                selection.Font.Bold = 1;
                                            if (underline)
                                                selection.Font.Underline = WdUnderline.wdUnderlineSingle;
                                            selection.TypeText(r.Value);
                                            data = r.Value;
                                            if (bold)
                                            {
                                                bold = false;
                                                selection.Font.Bold = 0;
                                            }
                                            if (underline)
                                            {
                                                selection.Font.Underline = WdUnderline.wdUnderlineNone;
                                                underline = false;
                                            }
                                            break;
                                        case XmlNodeType.EndElement: //Display the end of the element.
                                            // Closing b or u switches that font attribute off even
                                            // if a text node has already cleared the flag.
                                            if (r.LocalName == "b")
                                            {
                                                selection.Font.Bold = 0;
                                            }
                                            else if (r.LocalName == "u")
                                            {
                                                selection.Font.Underline = WdUnderline.wdUnderlineNone;
                                            }
                                            break;
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                        finally
                        {
                            // Collapsing to the end moves the insertion point after everything
                            // typed, so the byte pass and later image inserts append rather than
                            // replace text, even when parsing stopped early.
                            selection.Collapse(WdCollapseDirection.wdCollapseEnd);
                        }
                    }
                    // Second pass: raw bytes are read in 4096-byte chunks from fStream's current
                    // position, which the XmlReader has already advanced. Markup is dropped byte
                    // by byte, and the rest is decoded as UTF-8, typed into Word and appended to
                    // the text file.
                    byte[] buffer = new byte[4096];
                    // bWriteData is true between a '>' and the next '<', that is, inside text
                    // content; it and the space flag carry over from one chunk to the next.
                    bool bWriteData = false;
                    // Set when a separator space is written and cleared by any copied content
                    // byte, so a run of adjacent tags produces only one space.
                    bool bWriteCarriageReturnAllowed = false;
                    string tempData = "";
                    int tempDataLength = 0;
                    int readedlength;
                    // One decoder for all chunks keeps a character whose bytes span two chunks whole.
                    Decoder utf8Decoder = Encoding.UTF8.GetDecoder();
                    while ((readedlength = fStream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        // Each input byte produces at most one output byte, since '>' is replaced
                        // by at most one space, so this 4096-byte array cannot overflow for a
                        // 4096-byte chunk.
                        byte[] Data = new byte[4096];
                        int stripPointer = 0;
                        try
                        {
                            // Example for <a>Hi</a><b>x: the first '>' writes a space, H and i are
                            // copied, the '>' of </a> adds a second space, and the '>' of <b> adds
                            // none because the last byte written was a space, giving " Hi x".
                            for (int i = 0; readedlength > i; ++i)
                            {
                                if (buffer[i] == '<')
                                {
                                    bWriteData = false;
                                    stripPointer = 0;
                                }
                                else if (buffer[i] == '>')
                                {
                                    if (bWriteData)
                                    {
                                        // A second '>' while already in text, with no '<' between,
                                        // removes the bytes written since the previous '>',
                                        // clamped at zero; stripPointer is reset for every chunk,
                                        // so the span is counted only within the current chunk.
                                        tempDataLength -= (i - stripPointer);
                                        if (tempDataLength < 0)
                                            tempDataLength = 0;
                                    }
                                    bWriteData = true;
                                    stripPointer = i;
                                    if (!bWriteCarriageReturnAllowed)
                                    {
                                        Data[tempDataLength] = (byte)' ';
                                        tempDataLength++;
                                        bWriteCarriageReturnAllowed = true;
                                    }
                                }
                                else if (bWriteData)
                                {
                                    Data[tempDataLength] = buffer[i];
                                    tempDataLength++;
                                    bWriteCarriageReturnAllowed = false;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            LogFile.Error(ex);
                        }
                        stripPointer = 0;
                        try
                        {
                            // If decoding throws, the error is logged with the stream position and
                            // tempData stays empty, so nothing is typed or written for that chunk.
                            char[] decodedChars = new char[utf8Decoder.GetCharCount(Data, 0, tempDataLength)];
                            utf8Decoder.GetChars(Data, 0, tempDataLength, decodedChars, 0);
                            tempData = new string(decodedChars);
                        }
                        catch (Exception ex)
                        {
                            LogFile.Error("Exception occurrs in UTF:  at fs :  " + fStream.Position.ToString() + "    " + ex);
                        }

                        // Each chunk is typed as soon as it is decoded, after the first pass's
                        // text, and is also written to the text file when one was opened.
                        selection.TypeText(tempData);
                        if (outfile != null) outfile.Write(tempData);
                        tempData = string.Empty;
                        // The output buffer starts empty again for every chunk.
                        tempDataLength = 0;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Builds a fresh Word document from the extracted folder of a file that advanced repair
        /// has already processed: the text comes from document.xml through InsertTextInDocx, and
        /// the images come from the media folder through InsertImagesInDOCX. The document is saved
        /// to destinationPath, and the method returns false when neither source exists or nothing
        /// was inserted.
        /// </summary>
        public override bool RepairFileAsRaw(PrinoVex.Office.IOffice.OfficeFile f_objFile, string destinationPath)
        {
            string destinationPathName = destinationPath;
            if (f_objFile != null)
            {
                // InsertTextInDocx creates its temp text file inside the metadata folder, so the
                // folder is recreated first if it has been removed.
                if (!Directory.Exists(m_strRepairedMetaData))
                {
                    Directory.CreateDirectory(m_strRepairedMetaData);
                }

                // Both paths are built under TemporaryLocation, which advanced repair set to the
                // extracted folder; the forward slashes in the constant are replaced with
                // backslashes to form a Windows path.
                string xmlPath = f_objFile.TemporaryLocation + CommonMembers.DOCUMENT_XML_PATH.Replace("/", "\\");
                string tempDirPath = f_objFile.TemporaryLocation + Path.DirectorySeparatorChar + CommonMembers.WORD_DATAFOLDER + Path.DirectorySeparatorChar + CommonMembers.MEDIA;
                if (File.Exists(xmlPath) || Directory.Exists(tempDirPath))
                {
                    // An existing target file is deleted so that SaveAs writes a new file.
                    if (File.Exists(destinationPathName))
                        File.Delete(destinationPathName);

                    // Start Microsoft Word.
                    Application appWord = new Application();
                    // Create a new empty document.
                    Document document = appWord.Documents.Add();
                    Selection selection = null;
                    // Starts true and is cleared once either inserter has run; both inserters
                    // swallow their own errors, so false here means an attempt was made, not that
                    // any content arrived.
                    bool insertionFailed = true;
                    try
                    {
                        if (File.Exists(xmlPath))
                        {
                            selection = appWord.Selection;
                            InsertTextInDocx(f_objFile, xmlPath, document, selection);
                            insertionFailed = false;
                        }
                        if (Directory.Exists(tempDirPath))
                        {
                            //exact place to insert all the images
                            InsertImagesInDOCX(tempDirPath, document);
                            insertionFailed = false;
                        }

                        // Returning from inside the try still runs the finally block, so Word is
                        // closed and released on this path as well.
                        if (insertionFailed)
                            return false;

                        // SaveAs writes the document to the destination, and Save then stores it
                        // again at that same path.
                        document.SaveAs(destinationPathName);
                        document.Save();
                    }
                    finally
                    {
                        // Release order: close the document and release its wrapper, release the
                        // selection, then quit Word and release the application; Quit is what ends
                        // the Word instance started above.
                        if (document != null)
                        {
                            document.Close();
                            Marshal.ReleaseComObject(document);
                        }
                        if (selection != null) Marshal.ReleaseComObject(selection);
                        if (appWord != null)
                        {
                            appWord.Quit();
                            Marshal.ReleaseComObject(appWord);
                        }
                        // The health check runs only when something was inserted; an unhealthy
                        // result leads to loading and re-saving the same path with Aspose.Words,
                        // and any failure there is ignored, so the file saved by Word stays in
                        // place.
                        if (!insertionFailed)
                        {
                            //Check Reparied File Health
                            if (!IsRecoveredFileHealthy(destinationPath))
                            {
                                IsValidAsposeLicense();
                                Aspose.Words.Document asposeWordDoc = null;
                                try
                                {
                                    asposeWordDoc = new Aspose.Words.Document(destinationPath);
                                    asposeWordDoc.Save(destinationPath);
                                }
                                catch (Exception)
                                {
                                }
                                finally
                                {
                                    asposeWordDoc = null;
                                }
                            }
                        }
                        document = null;
                        appWord = null;
                    }

                }
                else
                {
                    return false;
                }

            }
            return true;

        }

        /// <summary>
        /// RepairOfficeFile
        /// </summary>
        private bool RunOOXMLRepairSequence()
        {
            // Returns the deflate result: later steps either succeed, throw one of the typed
            // exceptions, or are logged without changing this value.
            bool IsOOXMLRepairSuccessful = false;
            try
            {
                //First Deflate the file
                int folderCount = -1;
                // Nothing else runs unless the package was extracted; a false result here is
                // returned as it is.
                IsOOXMLRepairSuccessful = DeflateOOXMLFile(out folderCount);

                if (IsOOXMLRepairSuccessful)
                {
                    bool IsDocumentXmlFilePresent;
                    // Only document.xml in the word data folder is mandatory in this sequence; its
                    // absence is the one case that throws MainContentFileMissing here.
                    string tempDocXmlPath = m_strDeflatedOOXMLPath + Path.DirectorySeparatorChar + CommonMembers.WORD_DATAFOLDER;
                    bool IsContentTypeFilePresent = DoesFileExists(m_strDeflatedOOXMLPath, CommonMembers.CONTENT_TYPES_XML);
                    IsDocumentXmlFilePresent = DoesFileExists(tempDocXmlPath, CommonMembers.DOCUMENT_XML);
                    if (!IsDocumentXmlFilePresent)
                    {
                        string exceptionString = CommonMembers.DOCUMENT_XML + " : " + ExceptionMessages.FILE_NOT_FOUND;
                        throw new MainContentFileMissing(exceptionString);
                    }
                    //Does the content Type xml is present or not
                    if (!IsContentTypeFilePresent)
                    {
                        // A missing content-types file is rebuilt from the files actually present
                        // in the extracted folder.
                        ConstructContentTypeXml();
                    }
                    //Is the file corrupted?
                    bool IsContentTypeXmlMalformed = IsXmlCorrupt(m_strDeflatedOOXMLPath, CommonMembers.CONTENT_TYPES_XML);
                    // The corruption check runs after the possible rebuild, so a freshly built
                    // file is checked as well; a malformed file is deleted and then rebuilt, and
                    // ParseManifests follows only once this point is reached.
                    if (IsContentTypeXmlMalformed)
                    {
                        //Delete the file
                        string tempContentTypePath = m_strDeflatedOOXMLPath + Path.DirectorySeparatorChar + CommonMembers.CONTENT_TYPES_XML;
                        File.Delete(tempContentTypePath);
                        //then write the file
                        ConstructContentTypeXml();
                    }

                    //we know have the basic structure for a mal-formed docx file
                    this.ParseManifests();

                }
            }
            catch (RegisteredManifestMissingException)
            {
                // Typed repair exceptions, including those thrown by ParseManifests, go to the
                // caller; anything else is logged and the deflate result is returned.
                throw;
            }
            catch (MainContentFileMissing)
            {
                throw;
            }
            catch (MissingMediaResourceException)
            {
                throw;
            }
            catch (MalformedXmlException)
            {
                throw;
            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }

            return IsOOXMLRepairSuccessful;
        }

        /// <summary>
        /// Content types are parsed before relationships; the bare rethrow keeps the original stack
        /// trace, so callers see exactly what either parser threw.
        /// </summary>
        protected void ParseManifests()
        {
            try
            {
                this.ParseContentTypesXml();
                this.ParseRelsXml();
            }
            catch
            {
                throw;
            }
        }

        private void IsDocumentXmlMalformed()
        {
            // Builds the document.xml path under the extracted folder, converting forward slashes
            // to backslashes, and throws MalformedXmlException when IsXmlCorrupt reports damage;
            // otherwise it returns normally.
            string tempPath = m_strDeflatedOOXMLPath + CommonMembers.DOCUMENT_XML_PATH.Replace("/", "\\");
            bool IsXmlMalformed = IsXmlCorrupt(tempPath);
            if (IsXmlMalformed)
                throw new MalformedXmlException(CommonMembers.DOCUMENT_XML_PATH, ExceptionMessages.MALFORMED_XML);
        }

        private void ConstructRelsXml()
        {
            try
            {
                // CreateRelsXml leaves the root element open and WriteDataToRelsXml adds the
                // entries and closes the writer, so they must run in this order; if CreateRelsXml
                // returns null, the first write throws NullReferenceException, which
                // WriteDataToRelsXml logs.
                XmlTextWriter xmlWriter = this.CreateRelsXml(m_strDeflatedOOXMLPath);
                this.WriteDataToRelsXml(ref xmlWriter);
            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
        }

        private XmlTextWriter CreateRelsXml(string p_strTemporaryLocation)
        {
            XmlTextWriter xmlWriter = null;
            try
            {
                // An empty or null location produces no file and a null writer.
                if (!string.IsNullOrEmpty(p_strTemporaryLocation))
                {
                    string tempWriteLocation = p_strTemporaryLocation + Path.DirectorySeparatorChar + CommonMembers.RELS_FOLDER_NAME;
                    if (!Directory.Exists(tempWriteLocation))
                        Directory.CreateDirectory(tempWriteLocation);
                    string pathToStoreRels = tempWriteLocation + Path.DirectorySeparatorChar + CommonMembers.RELS_XML;
                    // XmlTextWriter creates the file or overwrites an existing one;
                    // WriteStartDocument(true) writes an XML declaration with standalone set to
                    // yes.
                    xmlWriter = new XmlTextWriter(pathToStoreRels, Encoding.UTF8);
                    xmlWriter.WriteStartDocument(true);
                    xmlWriter.WriteStartElement(CommonMembers.RELATIONSHIPS);
                    // The root element is left open and the writer is returned unclosed; closing
                    // it is left to the caller.
                    xmlWriter.WriteAttributeString(CommonMembers.XMLNS_TAG, CommonMembers.RELATIONS_XMLNS);
                }
            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
            return xmlWriter;
        }

        private void WriteDataToRelsXml(ref XmlTextWriter p_xmlWriter)
        {
            try
            {
                // The app, core and document relationships are always written with fixed IDs,
                // types and targets, whether or not those parts exist in the folder.
                p_xmlWriter.WriteStartElement(CommonMembers.RELATIONSHIP);
                p_xmlWriter.WriteAttributeString(CommonMembers.ID, CommonMembers.APP_XML_RELS_ID);
                p_xmlWriter.WriteAttributeString(CommonMembers.TYPE, CommonMembers.APP_XML_RELS_TYPE);
                p_xmlWriter.WriteAttributeString(CommonMembers.TARGET, CommonMembers.APP_XML_RELS_TARGET);
                p_xmlWriter.WriteEndElement();

                p_xmlWriter.WriteStartElement(CommonMembers.RELATIONSHIP);
                p_xmlWriter.WriteAttributeString(CommonMembers.ID, CommonMembers.CORE_XML_RELS_ID);
                p_xmlWriter.WriteAttributeString(CommonMembers.TYPE, CommonMembers.CORE_XML_RELS_TYPE);
                p_xmlWriter.WriteAttributeString(CommonMembers.TARGET, CommonMembers.CORE_XML_RELS_TARGET);
                p_xmlWriter.WriteEndElement();

                p_xmlWriter.WriteStartElement(CommonMembers.RELATIONSHIP);
                p_xmlWriter.WriteAttributeString(CommonMembers.ID, CommonMembers.DOCUMENT_XML_RELS_ID);
                p_xmlWriter.WriteAttributeString(CommonMembers.TYPE, CommonMembers.DOCUMENT_XML_RELS_TYPE);
                p_xmlWriter.WriteAttributeString(CommonMembers.TARGET, CommonMembers.DOCUMENT_XML_RELS_TARGET);
                p_xmlWriter.WriteEndElement();

                string tempCustomFilePath = m_strDeflatedOOXMLPath + Path.DirectorySeparatorChar + CommonMembers.DOC_PROPS_FOLDER + Path.DirectorySeparatorChar + CommonMembers.CUSTOM_XML;
                // The custom-properties relationship is added only when that file exists in the
                // DOC_PROPS_FOLDER folder.
                if (File.Exists(tempCustomFilePath))
                {
                    p_xmlWriter.WriteStartElement(CommonMembers.RELATIONSHIP);
                    p_xmlWriter.WriteAttributeString(CommonMembers.ID, CommonMembers.CUSTOM_XML_RELS_ID);
                    p_xmlWriter.WriteAttributeString(CommonMembers.TYPE, CommonMembers.CUSTOM_XML_RELS_TYPE);
                    p_xmlWriter.WriteAttributeString(CommonMembers.TARGET, CommonMembers.CUSTOM_XML_RELS_TARGET);
                    p_xmlWriter.WriteEndElement();
                }
            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
            finally
            {
                // XmlTextWriter.Close ends any elements still open, which completes the
                // Relationships root, and it runs even after a failure; setting the ref parameter
                // to null also clears the caller's variable.
                if (p_xmlWriter != null)
                    p_xmlWriter.Close();
                p_xmlWriter = null;
            }
        }

        private void ConstructContentTypeXml()
        {
            try
            {
                // The writer from CreateContentTypexml is filled and closed by
                // WriteDataToContentTypeXml; a null writer would raise NullReferenceException
                // inside that method, where it is only logged.
                XmlTextWriter xmlWriter = this.CreateContentTypexml(m_strDeflatedOOXMLPath);
                this.WriteDataToContentTypeXml(ref xmlWriter);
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

        private void WriteDataToContentTypeXml(ref XmlTextWriter p_xmlWriter)
        {
            try
            {
                // The Default entries for the rels and xml extensions come first;
                // TailorContentTypeXml then walks the extracted folder recursively for everything
                // else.
                p_xmlWriter.WriteStartElement(CommonMembers.CONTENT_DEFAULT);
                p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_EXTENSION, CommonMembers.EXTENSION_RELS);
                p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.CONTENT_TYPE_VALUE);
                p_xmlWriter.WriteEndElement();

                p_xmlWriter.WriteStartElement(CommonMembers.CONTENT_DEFAULT);
                p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_EXTENSION, CommonMembers.EXTENSION_XML);
                p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.CONTENT_TYPE_XML_VALUE);
                p_xmlWriter.WriteEndElement();


                DirectoryInfo tempDirInfo = new DirectoryInfo(m_strDeflatedOOXMLPath);
                // A null list is passed in; TailorContentTypeXml creates it on the first media,
                // embeddings or ActiveX file and shares it through ref across the whole recursion.
                List<string> tempList = null;
                this.TailorContentTypeXml(ref p_xmlWriter, tempDirInfo, ref tempList);
                tempList = null;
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
                // The writer is closed even on failure; unlike WriteDataToRelsXml, this method
                // does not set the caller's reference to null.
                if (p_xmlWriter != null)
                    p_xmlWriter.Close();
            }
        }

        private void TailorContentTypeXml(ref XmlTextWriter p_xmlWriter, DirectoryInfo p_dirInfo, ref List<string> p_listRegisteredExtensions)
        {
            try
            {
                // Files are written before subfolders, so each directory's entries come before
                // those of its children in the output.
                foreach (FileInfo tempFileInfo in p_dirInfo.GetFiles())
                {
                    // This is a substring test on the full path, so any file whose path contains
                    // one of these folder names anywhere is treated as a resource: it gets a
                    // Default entry by extension instead of an Override.
                    if (tempFileInfo.FullName.Contains(CommonMembers.MEDIA)
                        || tempFileInfo.FullName.Contains(CommonMembers.EMBEDDINGS)
                        || tempFileInfo.FullName.Contains(CommonMembers.ACTIVE_X))
                    {
                        // An .xml file in such a folder gets no Default entry; the remaining
                        // files in that folder are still scanned.
                        if (tempFileInfo.Name.Contains(".xml")) continue;
                        // The extension is lower-cased and has its dot removed, so image.PNG and
                        // photo.png both register "png"; a file with no extension yields an empty
                        // string.
                        string fileExtension = Path.GetExtension(tempFileInfo.FullName).Replace(".", "").ToLower();
                        // Files under the ActiveX folder are tagged so WriteExtensionAttribute can
                        // give a bin file there the ActiveX content type instead of the generic
                        // binary one.
                        string tempData = string.Empty;
                        //for Embedding
                        if (tempFileInfo.FullName.Contains(CommonMembers.ACTIVE_X))
                            tempData = CommonMembers.ACTIVE_X;

                        // The list spans the whole recursion, so each extension gets exactly one
                        // Default entry across all folders; the first file seen decides its type,
                        // which matters for bin files found both inside and outside the ActiveX
                        // folder.
                        if (p_listRegisteredExtensions == null)
                            p_listRegisteredExtensions = new List<string>();
                        //if the file extension is already registered then pass to next file extension
                        if (p_listRegisteredExtensions.Contains(fileExtension))
                        {
                            continue;
                        }
                        else
                        {
                            if (!p_listRegisteredExtensions.Contains(fileExtension))
                                p_listRegisteredExtensions.Add(fileExtension);
                        }
                        // An extension that WriteExtensionAttribute does not list still gets a
                        // Default element, carrying only its Extension attribute.
                        p_xmlWriter.WriteStartElement(CommonMembers.CONTENT_DEFAULT);
                        p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_EXTENSION, fileExtension);
                        this.WriteExtensionAttribute(fileExtension, tempData, ref p_xmlWriter);
                        p_xmlWriter.WriteEndElement();
                    }
                    else
                    {
                        string tempfileEntry = string.Empty;
                        // Every other file becomes an Override entry, except the content-types
                        // file itself, ITEM_XML and THUMBS_DB.
                        if (tempFileInfo.Name != CommonMembers.CONTENT_TYPES_XML
                            && tempFileInfo.Name != CommonMembers.ITEM_XML
                            && tempFileInfo.Name != CommonMembers.THUMBS_DB)
                        {
                            // GetFileEntry turns the full path into the part name, and
                            // WritePartnameAttribute then chooses the content type from that name.
                            tempfileEntry = this.GetFileEntry(tempFileInfo.FullName);
                            p_xmlWriter.WriteStartElement(CommonMembers.OVERRIDE);
                            p_xmlWriter.WriteAttributeString(CommonMembers.PARTNAME, tempfileEntry);
                            this.WritePartnameAttribute(tempfileEntry, ref p_xmlWriter);
                            p_xmlWriter.WriteEndElement();
                        }
                    }
                }

                foreach (DirectoryInfo info in p_dirInfo.GetDirectories())
                {
                    // Relationship folders are skipped at every level, so their files never get
                    // Override entries; the rels Default written earlier covers them.
                    if (info.Name != CommonMembers._RELS)
                    {
                        this.TailorContentTypeXml(ref p_xmlWriter, info, ref p_listRegisteredExtensions);
                    }
                }
            }
            catch (NullReferenceException ex)
            {
                // Each recursive call logs its own errors, so a failure stops only that
                // directory's walk and its parent goes on with the remaining sibling folders.
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
        }

        private void WritePartnameAttribute(string p_strCanonicalName, ref XmlTextWriter p_xmlWriter)
        {
            try
            {
                // The substring tests run in order and the first match wins, so a name containing
                // an earlier constant gets that type even if a later constant also matches; a name
                // matching none is logged and left without a ContentType attribute.
                if (p_strCanonicalName.Contains(CommonMembers.DOCUMENT_XML))
                {
                    p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.DOCUMENT_ATTRIBUTE);
                }
                else if (p_strCanonicalName.Contains(CommonMembers.STYLES_XML))
                {
                    p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.STYLES_ATTRIBUTE);
                }
                else if (p_strCanonicalName.Contains(CommonMembers.APP_XML))
                {
                    p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.APP_ATTRIBUTE);
                }
                else if (p_strCanonicalName.Contains(CommonMembers.CORE_XML))
                {
                    p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.CORE_ATTRIBUTE);
                }
                else if (p_strCanonicalName.Contains(CommonMembers.SETTINGS_XML))
                {
                    p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.SETTINGS_ATTRIBUTE);
                }
                else if (p_strCanonicalName.Contains(CommonMembers.FONT_TABLE_XML))
                {
                    p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.FONT_TABLE_ATTRIBUTE);
                }
                else if (p_strCanonicalName.Contains(CommonMembers.WEB_SETTINGS_XML))
                {
                    p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.WEB_SETTINGS_ATTRIBUTE);
                }
                else if (p_strCanonicalName.Contains(CommonMembers.THEME1_XML))
                {
                    p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.THEME1_ATTRIBUTE);
                }
                else if (p_strCanonicalName.Contains(CommonMembers.NUMBERING_XML))
                {
                    p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.NUMBERING_ATTRIBUTE);
                }
                else if (p_strCanonicalName.Contains(CommonMembers.FOOTNOTES_XML))
                {
                    p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.FOOTNOTES_ATTRIBUTE);
                }
                else if (p_strCanonicalName.Contains(CommonMembers.ENDNOTES_XML))
                {
                    p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.ENDNOTES_ATTRIBUTE);
                }
                else if (p_strCanonicalName.Contains(CommonMembers.ITEM_PROPS1))
                {
                    p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.ITEM_PROPRS_ATTRIBUTES);
                }
                else if (p_strCanonicalName.Contains(CommonMembers.STYLES_WITH_EFFECTS_XML))
                {
                    p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.STYLES_WITH_EFFECTS_ATTRIBUTES);
                }
                else if (p_strCanonicalName.Contains(CommonMembers.CHARTS))
                {
                    p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.CHARTS_ATTRIBUTE);
                }
                else if (p_strCanonicalName.Contains(CommonMembers.HEADER))
                {
                    p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.HEADER_ATTRIBUTE);
                }
                else if (p_strCanonicalName.Contains(CommonMembers.FOOTER))
                {
                    p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.FOOTER_ATTRIBUTE);
                }
                else if (p_strCanonicalName.Contains(CommonMembers.QUICK_STYLE))
                {
                    p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.QUICK_STYLE_ATTRIBUTE);
                }
                else if (p_strCanonicalName.Contains(CommonMembers.COLORS))
                {
                    p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.COLORS_ATTRIBUTE);
                }
                else if (p_strCanonicalName.Contains(CommonMembers.DATA))
                {
                    p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.DATA_ATTRIBUTE);
                }
                else if (p_strCanonicalName.Contains(CommonMembers.LAYOUT))
                {
                    p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.LAYOUT_ATTTRIBUTE);
                }
                else if (p_strCanonicalName.Contains(CommonMembers.ACTIVEX_PARTNAME))
                {
                    p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.ACTIVEX_CONTENTTYPE);
                }
                else if (p_strCanonicalName.Contains(CommonMembers.PEOPLE))
                {
                    p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.PEOPLE_ATTRIBUTES);
                }
                else if (p_strCanonicalName.Contains(CommonMembers.CUSTOM_XML))
                {
                    p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.CUSTOM_ATTRIBUTE);
                }
                else if (p_strCanonicalName.Contains(CommonMembers.COMMENTS))
                {
                    p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.COMMENTS_XML_ATTRIBUTES);
                }
                else if (p_strCanonicalName.Contains(CommonMembers.COMMENTS_IDS))
                {
                    p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.COMMENTS_IDS_ATTRIBUTES);
                }
                else if (p_strCanonicalName.Contains(CommonMembers.COMMENTS_EXTENDED))
                {
                    p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.COMMENTS_EXTENDED_ATTRIBUTES);
                }
                else if (p_strCanonicalName.Contains(CommonMembers.CHART_COLORS))
                {
                    p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.CHART_COLORS_ATTRIBUTES);
                }
                else if (p_strCanonicalName.Contains(CommonMembers.CHART_STYLE))
                {
                    p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.CHART_STYLE_ATTRIBUTES);
                }
                else if (p_strCanonicalName.Contains(CommonMembers.CHART_DRAWING))
                {
                    p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.CHART_DRAWING_ATTRIBUTES);
                }
                else
                    LogFile.Error("Unsupported PARTNAME : " + p_strCanonicalName);
            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
        }

        private void WriteExtensionAttribute(string p_strCanonicalName, string p_strAdditionalInfo, ref XmlTextWriter p_xmlWriter)
        {
            try
            {
                // Receives the lower-cased extension without its dot. Example: "jpg" is rewritten
                // to "jpeg" and written as IMAGE_QUALIFIER + "jpeg", and "svg" becomes "svg+xml".
                switch (p_strCanonicalName)
                {
                    case "jpeg": //Image
                    case "jpg":
                    case "gif":
                    case "png":
                    case "bmp":
                    case "svg":
                        if (p_strCanonicalName.Equals("svg"))
                            p_strCanonicalName = "svg+xml";
                        if (p_strCanonicalName.Equals("jpg"))
                            p_strCanonicalName = "jpeg";
                        p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.IMAGE_QUALIFIER + p_strCanonicalName);
                        break;
                    // tmp files are given the png image content type.
                    case "tmp":
                        p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.IMAGE_QUALIFIER + "png");
                        break;
                    // wmf and emf use the X_IMAGE_QUALIFIER prefix with the extension unchanged.
                    case "wmf"://Image
                    case "emf":
                        p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.X_IMAGE_QUALIFIER + p_strCanonicalName);
                        break;
                    case "bin":
                        // The ActiveX tag set in TailorContentTypeXml decides between the ActiveX
                        // and the generic binary content type.
                        if (p_strAdditionalInfo == CommonMembers.ACTIVE_X)
                            p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.ACTIVEX_ATTRIBUTE);
                        else
                            p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.BIN_ATTRIBUTE);
                        break;
                    // Embedded Office documents map to fixed content-type constants; any extension
                    // not listed in this switch gets no attribute at all.
                    case "xlsx":
                        p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.XLSX_EXTENSION);
                        break;
                    case "xlsm":
                        p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.XLSM_ATTRIBUTE);
                        break;
                    case "pptx":
                        p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.PPTX_ATTRIBUTE);
                        break;
                    case "sldm":
                        p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.SLDM_ATTRIBUTE);
                        break;
                    case "sldx":
                        p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.SLDX_ATTRIBUTE);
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
                    case "pptm":
                        p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.PPTM_ATTRIBUTE);
                        break;
                    case "docx":
                        p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.DOCX_ATTRIBUTE);
                        break;
                    case "doc":
                        p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.DOC_ATTRIBUTE);
                        break;
                    case "docm":
                        p_xmlWriter.WriteAttributeString(CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.DOCM_ATTRIBUTE);
                        break;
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
        }

        /// <summary>
        /// Advanced Repair Sequence        
        /// </summary>
        /// <param name="p_objOfficeFile"></param>
        /// <returns></returns>
        private bool RunOOXMLAdvancedRepairSequence(ref OfficeFile p_objOfficeFile)
        {
            // As in the normal sequence, the value returned is only the deflate result; the
            // outcome of text extraction shows only through ExtractedTextPath.
            bool IsOOXMLAdvancedRepairSuccessful = false;
            try
            {
                //First Deflate the file
                int folderCount = -1;
                try
                {
                    // FileDoesNotExistException goes straight back to AdvancedRepair, which skips
                    // the file.
                    IsOOXMLAdvancedRepairSuccessful = DeflateOOXMLFile(out folderCount);
                }
                catch (FileDoesNotExistException)
                {
                    throw;
                }
                //generate unique id string
                string uniqueString = Guid.NewGuid().ToString();
                // A new GUID-named folder under the system temp path is created for every file,
                // even when deflation failed; it becomes m_strRepairedMetaData, which
                // CreateTempTextFile and RepairFileAsRaw use, and the file's PreviewMetaData.
                string tempPath = Path.GetTempPath();
                string MetaPath = tempPath + uniqueString;
                if (!Directory.Exists(MetaPath))
                {
                    Directory.CreateDirectory(MetaPath);
                }
                m_strRepairedMetaData = MetaPath;
                p_objOfficeFile.PreviewMetaData = MetaPath;
                // TemporaryLocation records the extracted folder so that RepairFileAsRaw can find
                // document.xml and the media folder later.
                p_objOfficeFile.TemporaryLocation = m_strDeflatedOOXMLPath;
                // Progress moves in fixed steps of 0, 10, 20, 30, 40 and 50 through the manifest
                // work, and StripDocumentFileOfXmlTags then carries it from 50 to 100.
                this.OnProgressUpdate(new ProgressUpdateEventArgs() { Pecentage = 0, OwnerModule = ProgressUpdateEventArgs.ProgressCategory.Word });
                if (IsOOXMLAdvancedRepairSuccessful)
                {
                    //parse all the xml in the temporary locations
                    string tempRelsPath = m_strDeflatedOOXMLPath + Path.DirectorySeparatorChar + CommonMembers.RELS_FOLDER_NAME;
                    // Both the presence and the corruption of the relationships file are read
                    // before any rebuild takes place.
                    bool IsRelsXmlFilePresent = DoesFileExists(tempRelsPath, CommonMembers.RELS_XML);
                    bool IsRelsXmlMalformed = IsXmlCorrupt(tempRelsPath, CommonMembers.RELS_XML);
                    bool IsContentTypeXmlPresent = DoesFileExists(m_strDeflatedOOXMLPath, CommonMembers.CONTENT_TYPES_XML);
                    this.OnProgressUpdate(new ProgressUpdateEventArgs() { Pecentage = 10, OwnerModule = ProgressUpdateEventArgs.ProgressCategory.Word });
                    string tempDocXmlPath = m_strDeflatedOOXMLPath + Path.DirectorySeparatorChar + CommonMembers.WORD_DATAFOLDER;
                    bool IsDocumentXmlFilePresent = DoesFileExists(tempDocXmlPath, CommonMembers.DOCUMENT_XML);
                    this.OnProgressUpdate(new ProgressUpdateEventArgs() { Pecentage = 20, OwnerModule = ProgressUpdateEventArgs.ProgressCategory.Word });
                    // A missing relationships file is rebuilt; a malformed one is deleted and then
                    // rebuilt from the same fixed entries.
                    if (!IsRelsXmlFilePresent)
                    {
                        this.ConstructRelsXml();
                    }
                    if (IsRelsXmlMalformed)
                    {
                        string tempRelsXmlPath = tempRelsPath + Path.DirectorySeparatorChar + CommonMembers.RELS_XML;
                        File.Delete(tempRelsXmlPath);
                        this.ConstructRelsXml();
                    }
                    // Unlike the relationships checks, the content-types corruption test runs
                    // after the possible rebuild, so a rebuilt file is checked too.
                    if (!IsContentTypeXmlPresent)
                    {
                        ConstructContentTypeXml();
                    }
                    bool IsContentTypeXmlMalformed = IsXmlCorrupt(m_strDeflatedOOXMLPath, CommonMembers.CONTENT_TYPES_XML);
                    if (IsContentTypeXmlMalformed)
                    {
                        string tempContentTypePath = m_strDeflatedOOXMLPath + Path.DirectorySeparatorChar + CommonMembers.CONTENT_TYPES_XML;
                        File.Delete(tempContentTypePath);

                        ConstructContentTypeXml();
                    }
                    //we know have the basic structure for a mal-formed docx file
                    this.OnProgressUpdate(new ProgressUpdateEventArgs() { Pecentage = 30, OwnerModule = ProgressUpdateEventArgs.ProgressCategory.Word });
                    this.ParseManifests();
                    this.OnProgressUpdate(new ProgressUpdateEventArgs() { Pecentage = 40, OwnerModule = ProgressUpdateEventArgs.ProgressCategory.Word });

                    this.OnProgressUpdate(new ProgressUpdateEventArgs() { Pecentage = 50, OwnerModule = ProgressUpdateEventArgs.ProgressCategory.Word });
                    // Its result is not used: a missing document.xml means no stream and so no
                    // text file, but the sequence does not fail.
                    this.ReadDocumentXmlForText(ref p_objOfficeFile);
                }
            }
            catch (RegisteredManifestMissingException)
            {
                // Typed exceptions, including FileDoesNotExistException from the deflate step,
                // propagate; MalformedXmlException and all other exceptions are logged, and the
                // deflate result is returned.
                throw;
            }
            catch (MainContentFileMissing)
            {
                throw;
            }
            catch (MissingMediaResourceException)
            {
                throw;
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
            return IsOOXMLAdvancedRepairSuccessful;
        }

        private bool ExtractTextFromDocument()
        {
            bool IsContentExtracted = false;
            return IsContentExtracted;

        }

        private bool ReadDocumentXmlForText(ref OfficeFile p_objFile)
        {
            bool IsCreated = false;
            FileStream tempFileStream = null;
            try
            {
                string tempDocXmlTextPath = m_strDeflatedOOXMLPath + Path.DirectorySeparatorChar + CommonMembers.WORD_DATAFOLDER + Path.DirectorySeparatorChar + CommonMembers.DOCUMENT_XML;
                // Opened read-only when the file is present; otherwise the stream stays null and
                // ReadDocument returns false without an error.
                if (File.Exists(tempDocXmlTextPath))
                {
                    tempFileStream = new FileStream(tempDocXmlTextPath, FileMode.Open, FileAccess.Read);
                }

                IsCreated = this.ReadDocument(ref p_objFile, ref tempFileStream);
            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
            return IsCreated;
        }

        private bool ReadDocument(ref OfficeFile p_refOfficeFile, ref FileStream p_FileStream)
        {
            bool IsCreated = false;
            StreamReader stRreader = null;
            try
            {
                // With a null stream nothing is read and false is returned.
                if (p_FileStream != null)
                {
                    stRreader = new StreamReader(p_FileStream);
                    // The stream and its reader are passed together: characters are read through
                    // the reader, while the stream supplies position and length for progress.
                    string tempFilePath = this.StripDocumentFileOfXmlTags(ref p_FileStream, ref stRreader);
                    if (!string.IsNullOrEmpty(tempFilePath))
                    {
                        FileInfo fInfo = new FileInfo(tempFilePath);
                        // Assigning Hidden replaces every other attribute on the file instead of
                        // adding to them.
                        fInfo.Attributes = FileAttributes.Hidden;
                        p_refOfficeFile.ExtractedTextPath = tempFilePath;
                        IsCreated = true;
                    }
                }
            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
            finally
            {
                // Both are closed here whatever happened, and setting the ref parameters to null
                // also clears the caller's variables, so this method ends the stream's use.
                if (p_FileStream != null)
                    p_FileStream.Close();
                if (stRreader != null)
                    stRreader.Close();
                p_FileStream = null;
                stRreader = null;
            }
            return IsCreated;
        }

        /// <summary>
        /// Strips the FileStream of xml tags
        /// </summary>
        /// <param name="p_fileStream"></param>
        /// <param name="p_StreamReader"></param>
        /// <returns></returns>
        private string StripDocumentFileOfXmlTags(ref FileStream p_fileStream, ref StreamReader p_StreamReader)
        {
            string tempTextExtractedFilePath = string.Empty;
            bool isComputeTag = false;
            // If the output file already exists, CreateTempTextFile returns null; the loop still
            // reads and reports progress but writes nothing, and the existing path is still
            // returned.
            StreamWriter outfile = this.CreateTempTextFile(out tempTextExtractedFilePath);
            try
            {
                while (p_StreamReader.Peek() >= 0)
                {
                    // A stop request returns an empty path, which ReadDocument treats as no text;
                    // the finally block still flushes and closes the writer.
                    if (StopRepairProcess) return string.Empty;
                    char singleChar = (char)p_StreamReader.Read();
                    // Everything from '<' to the next '>' is dropped and all other characters are
                    // copied. Example: <w:t>Hi</w:t> yields Hi. Adjacent runs are joined with no
                    // separator, and entities such as &amp; are copied as written.
                    if (singleChar == '<')
                        isComputeTag = true;
                    else if (singleChar == '>')
                        isComputeTag = false;
                    else if (!isComputeTag)
                    {
                        if (outfile != null)
                            outfile.Write(singleChar);
                    }
                    // Maps position onto 0 to 50: adding Length before dividing by 2×Length rounds
                    // the percentage to the nearest integer, which is then halved. Example: Length
                    // 1000 and Position 500 give (100000+1000)/2000 = 50, then 50/2 = 25, so 75%
                    // is reported, and the end of the file reaches 100. One update is raised per
                    // character, and Position follows the reader's buffered reads.
                    int ProgressInterval = (int)(((p_fileStream.Position * 200L) + p_fileStream.Length) / (p_fileStream.Length * 2L) / 2L);
                    this.OnProgressUpdate(new ProgressUpdateEventArgs() { Pecentage = 50 + ProgressInterval, OwnerModule = ProgressUpdateEventArgs.ProgressCategory.Word });
                }
            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
            finally
            {
                // Flushed before closing so that everything buffered reaches the file, including
                // after a stop or an error.
                if (outfile != null)
                    outfile.Flush();

                if (outfile != null)
                    outfile.Close();

                outfile = null;
            }
            return tempTextExtractedFilePath;
        }

        private StreamWriter CreateTempTextFile(out string p_strOutputPath)
        {
            StreamWriter writer = null;
            p_strOutputPath = string.Empty;
            try
            {
                // The path is the metadata folder followed by a fixed name, so every call for the
                // same folder targets the same file.
                p_strOutputPath = m_strRepairedMetaData + CommonMembers.TEXT_EXTRACT_OUTPUT;
                // A writer is created only if the file does not exist yet; otherwise null is
                // returned with the path still set, so a second call in the same folder writes
                // nothing.
                if (!File.Exists(p_strOutputPath))
                {
                    // The handle from File.Create is disposed at once so that AppendText can open
                    // the new, empty file for writing.
                    using (File.Create(p_strOutputPath)) { }
                    writer = File.AppendText(p_strOutputPath);
                }
            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
            return writer;

        }
    }
}
