/*
 * Repairs spreadsheet packages in the OOXML format and can also rebuild a workbook from loose
 * sheet XML through Excel interop. AdvancedRepair and NormalRepair send each file through
 * RunOOXMLAdvancedRepairSequence. That sequence runs the deflate step and requires the workbook
 * part in the resulting folder (m_strDeflatedOOXMLPath). It rebuilds a missing or corrupt
 * relationships part and content-types part, then parses both manifests. A rebuilt content-types
 * part comes from walking the folder tree: media-like files get one Default entry per extension
 * and other parts get an Override entry. RepairFileAsRaw reads shared strings and sheet names from
 * an extracted folder and copies cell values into a new workbook saved at the destination.
 * Progress, folders and files are reported through base-class events.
 */
#region Header

using Microsoft.Office.Interop.Excel;
using PrinoVex.Office.Common;
using PrinoVex.Office.CustomExceptions;
using PrinoVex.Office.IOffice;
using PrinoVex.Office.Reader;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Xml;
using Worksheet = Microsoft.Office.Interop.Excel.Worksheet;

#endregion Header

namespace PrinoVex.Office.Excel
{
    /// <summary>
    /// Per-file state such as SourcePath, m_strDeflatedOOXMLPath and m_strRepairedMetaData lives on
    /// the instance and is overwritten for each file, so one instance handles files strictly one
    /// after another.
    /// </summary>
    internal class ExcelRepair : OfficeReader, IDisposable
    {
        /// <summary>
        /// Only forwards the key to the OfficeReader base constructor; no state of this class is
        /// set up here.
        /// </summary>
        public ExcelRepair(String Key)
            : base(Key)
        {
            try
            {
            }
            catch (Exception ex)
            {
                OfficeReader.LogFile.Error(ex.Message);
            }
        }

        /// <summary>
        /// Finalizer side of the dispose pattern: passing false tells Dispose that it runs from the
        /// finalizer, where other managed objects may already be finalized.
        /// </summary>
        ~ExcelRepair()
        {
            Dispose(false);
        }

        #region Overriden Methods

        /// <summary>
        /// Repairs every OOXML file in the list in turn and reports each one through OnFileFound
        /// under a single root folder; the returned flag is the result of the last OOXML file
        /// repaired, not of the whole batch.
        /// </summary>
        public override Boolean AdvancedRepair(List<String> p_listFileToRepair, Boolean p_boolTextExtractMode)
        {
            Boolean boolReturnValue = false;

            IOffice.OfficeFile objOfficeFile = null;

            try
            {
                String successFolderName = String.Empty;

                // The root folder name is one of two fixed labels, chosen by whether the
                // configured product name contains "Viewer".
                if (ConfigurationSettings.Configuration.ProductName.Contains("Viewer"))
                    successFolderName = "PrinoVex XLSX Viewer";
                else
                    successFolderName = "PrinoVex Excel Recovery";

                // Created and reported once per call; every file in the batch receives this same
                // object as its ParentFolder.
                IOffice.OfficeFolder parentFolder = CreateRootFolder(successFolderName);

                // A null or empty list does no per-file work and returns false, although the root
                // folder has already been reported above.
                if (p_listFileToRepair?.Count > 0)
                {
                    foreach (String sourcePath in p_listFileToRepair)
                    {
                        // Checked before each file, so a stop request lets the current file
                        // finish; the same flag is checked again before the file is reported.
                        if (StopRepairProcess)
                        {
                            break;
                        }

                        // Set on the shared base state before the format check and the repair
                        // sequence run for this file.
                        SourcePath = sourcePath;

                        FileFormatType fileFormatTypeinitial = DetermineFileFormatSpecification(sourcePath);

                        // A new OfficeFile per file, so no metadata from the previous file reaches
                        // OnFileFound.
                        objOfficeFile = new IOffice.OfficeFile();

                        OnProgressUpdate(new IOffice.ProgressUpdateEventArgs()
                        {
                            Pecentage = 0,
                            FilePath = sourcePath,
                            OwnerModule = IOffice.ProgressUpdateEventArgs.ProgressCategory.Individual
                        });

                        // Only OOXML has a case; any other format falls through with the blank
                        // OfficeFile, which is still passed to OnFileFound below.
                        switch (fileFormatTypeinitial)
                        {
                            case FileFormatType.OOXML:
                                // In text-extract mode the OOXML file is not repaired here, and
                                // its blank OfficeFile is still reported.
                                if (p_boolTextExtractMode)
                                {
                                    break;
                                }

                                // IndexOf returns the first match, so a path listed twice gets the
                                // same ID both times: for [a, b, a] the IDs are 1, 2, 1.
                                objOfficeFile.FileID = (p_listFileToRepair.IndexOf(sourcePath) + 1);
                                objOfficeFile.FileName = Path.GetFileName(sourcePath);
                                objOfficeFile.FilePath = sourcePath;
                                objOfficeFile.ParentFolder = parentFolder;
                                try
                                {
                                    boolReturnValue = RunOOXMLAdvancedRepairSequence(ref objOfficeFile);
                                }

                                catch (PrinoVex.Zip.SysZipUtils.CustomExceptions.FileDoesNotExistException)
                                {
                                    // A source that does not exist skips the 100 percent progress
                                    // update and OnFileFound, so that file is never reported.
                                    continue;
                                }
                                catch (Exception ex) when (ex is MainContentFileMissing
                                    || ex is RegisteredManifestMissingException
                                    || ex is MissingMediaResourceException)
                                {
                                    // These three failures mark the file as not repaired but still
                                    // let it be reported. Other exceptions from the sequence are
                                    // logged inside it and come back as its normal return value.
                                    boolReturnValue = false;
                                    objOfficeFile.RepairStatus = false;
                                }

                                // The completion event carries no FilePath; it relies on the
                                // earlier 0 percent event for this file to say which file it
                                // belongs to.
                                OnProgressUpdate(new IOffice.ProgressUpdateEventArgs()
                                {
                                    Pecentage = 100,
                                    OwnerModule = IOffice.ProgressUpdateEventArgs.ProgressCategory.Individual
                                });

                                // If the sequence threw, the catch above has set boolReturnValue
                                // to false, so a failed file never takes the previous file's result.
                                objOfficeFile.RepairStatus = boolReturnValue;

                                break;
                        }

                        // A stop requested while this file was being processed keeps the file from
                        // being reported.
                        if (!StopRepairProcess)
                            OnFileFound(objOfficeFile);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception that escapes the per-file handling ends the whole batch; files
                // after it are neither repaired nor reported.
                OfficeReader.LogFile.Error(ex.Message);
                OfficeReader.LogFile.Error(ex.StackTrace);
            }
            finally
            {
            }

            // Not reset per file: if the last file in the list is not OOXML, the value still holds
            // the result of the previous OOXML file, or false if there was none.
            return boolReturnValue;
        }

        /// <summary>
        /// Repairs each OOXML file through the advanced repair sequence and writes the repaired
        /// package beside the source. Returns the result for the last file only.
        /// </summary>
        public override Boolean NormalRepair(List<String> p_listFileToRepair)
        {
            // Holds the result of the last OOXML file; non-OOXML entries leave it unchanged.
            Boolean boolReturnValue = false;
            try
            {
                if (p_listFileToRepair?.Count > 0)
                {
                    foreach (String sourcePath in p_listFileToRepair)
                    {
                        // Only the fields set by the repair sequence (TemporaryLocation and
                        // PreviewMetaData) are filled in before this object is handed to
                        // ConstructOOXMLFile.
                        IOffice.OfficeFile objOfficeFile = new IOffice.OfficeFile();
                        SourcePath = sourcePath;

                        if (DetermineFileFormatSpecification(sourcePath) == FileFormatType.OOXML)
                        {
                            boolReturnValue = RunOOXMLAdvancedRepairSequence(ref objOfficeFile);
                            // The package is rebuilt only when the repair sequence succeeded, and
                            // the rebuild result then replaces the flag.
                            if (boolReturnValue)
                                boolReturnValue = ConstructOOXMLFile(objOfficeFile);
                        }
                    }
                }
            }
            catch (Exception ex) when (ex is MainContentFileMissing
                || ex is RegisteredManifestMissingException
                || ex is MissingMediaResourceException)
            {
                // The handler is outside the loop, so one of these three exceptions aborts the
                // remaining files and reaches the caller after being logged.
                OfficeReader.LogFile.Error(ex.Message);
                OfficeReader.LogFile.Error(ex.StackTrace);
                throw;
            }
            catch (Exception ex)
            {
                // Any other exception also ends the loop; the method then returns whatever flag
                // the last completed file left.
                OfficeReader.LogFile.Error(ex.Message);
                OfficeReader.LogFile.Error(ex.StackTrace);
            }
            return boolReturnValue;
        }

        /// <summary>
        /// Rebuilds a workbook from the sheet XML files under f_objFile.TemporaryLocation and saves
        /// it at destinationPath. It returns true only if sheet files exist and the save path
        /// completes without an exception; a null file or a missing sheet folder returns false.
        /// </summary>
        public override Boolean RepairFileAsRaw(IOffice.OfficeFile f_objFile, String destinationPath)
        {
            String xlsDestinationLoc = destinationPath;
            Boolean boolSuccessfulrepair = false;

            if (f_objFile != null)
            {
                // Path to the shared-strings part, built from the shared constant with forward
                // slashes turned into Windows separators and the .xml extension appended.
                String strSharedStringPath = f_objFile.TemporaryLocation + Common.CommonMembers.SHARED_STRINGS_XML.
                    Replace("/", "\\") + ".xml";

                // The folder whose files are treated as one worksheet each.
                String strSheetDataPath = f_objFile.TemporaryLocation +
                                                    Path.DirectorySeparatorChar +
                                                    Common.CommonMembers.EXCEL_DATAFOLDER +
                                                    Path.DirectorySeparatorChar +
                                                    "worksheets";

                // The workbook part path comes from the same relationship-target constant that the
                // rebuilt relationships part points to, converted to a Windows path.
                String strWorkBookXmlPath = f_objFile.TemporaryLocation + Path.DirectorySeparatorChar +
                                            Common.CommonMembers.WORKBOOK_XML_RELS_TARGET
                                                .Replace("/", "\\");

                // The workbook's relationships part, which maps relationship IDs to worksheet file
                // names.
                String strWorkBookXmlRelsPath = f_objFile.TemporaryLocation + Path.DirectorySeparatorChar +
                                                Common.CommonMembers.XLS_RELS_XML_PATH
                                                    .Replace("/", "\\");




                List<String> sharedStringList = null;
                Dictionary<string, string> sheetNamesDictionary = null;

                // Any existing file at the destination is removed first, so a failed rebuild
                // cannot leave an older file there.
                if (File.Exists(xlsDestinationLoc))
                    File.Delete(xlsDestinationLoc);

                // Without this part the list stays null, so every shared-string cell later throws
                // inside its per-cell catch and is left empty.
                if (File.Exists(strSharedStringPath))
                    ReadSharedStringXML(out sharedStringList, strSharedStringPath);

                // Both parts are needed to map sheet files to names; if either is missing the new
                // sheets keep the names Excel gives them.
                if (File.Exists(strWorkBookXmlPath) && File.Exists(strWorkBookXmlRelsPath))
                    sheetNamesDictionary = GetWorkSheetNameCollection(strWorkBookXmlPath, strWorkBookXmlRelsPath);

                // A missing sheet folder skips the rebuild and returns the initial false.
                if (Directory.Exists(strSheetDataPath))
                {
                    String[] strWorkSheetXMLFilePath = Directory.GetFiles(strSheetDataPath);
                    if (strWorkSheetXMLFilePath.Length > 0)
                    {
                        // Success is set as soon as sheet files exist. The catch below clears it
                        // when the rebuild or the save fails.
                        boolSuccessfulrepair = true;
                        var objExcelApplication = new Microsoft.Office.Interop.Excel.Application();
                        Microsoft.Office.Interop.Excel.Workbook objWorkBook = objExcelApplication.Workbooks.Add();
                        // Leaves exactly one sheet, because Excel refuses to delete the last sheet
                        // of a workbook; that sheet is removed once the first real sheet exists.
                        while (objWorkBook.Sheets.Count > 1)
                        {
                            objWorkBook.Sheets[objWorkBook.Sheets.Count].Delete();
                        }

                        try
                        {
                            // Files are visited from last to first, and each Sheets.Add call
                            // inserts a new sheet for the current file.
                            for (int i = strWorkSheetXMLFilePath.Length - 1; i >= 0; i--)
                            {
                                String strWorkSheetXMLPath = strWorkSheetXMLFilePath[i];
                                Worksheet objWorkSheet = objWorkBook.Sheets.Add();
                                // Only on the first pass, after one new sheet exists, the sheet at
                                // the last position is deleted. This removes the blank sheet kept
                                // by the loop above.
                                if (i == strWorkSheetXMLFilePath.Length - 1)
                                {
                                    objWorkBook.Sheets[objWorkBook.Sheets.Count].Delete();
                                }
                                try
                                {
                                    // A missing mapping yields a null name, and Excel rejects
                                    // duplicate or invalid names; any such failure is swallowed
                                    // and the sheet keeps its default name.
                                    if (sheetNamesDictionary != null)
                                        objWorkSheet.Name = GetWorkSheetName(sheetNamesDictionary, strWorkSheetXMLPath);
                                }
                                catch (Exception ex)
                                {
                                }
                                try
                                {
                                    // Only .xml files are copied; any other file in the folder
                                    // still produces a blank sheet.
                                    if (Path.GetExtension(strWorkSheetXMLPath).Equals(".xml", StringComparison.OrdinalIgnoreCase))
                                    {
                                        // Per-cell failures are absorbed inside; a failure to load
                                        // or query the whole sheet lands here and leaves that
                                        // sheet blank.
                                        WriteSheetInXLSXFile(ref sharedStringList, ref objWorkSheet, strWorkSheetXMLPath);
                                    }
                                }
                                catch (Exception ex)
                                {
                                }
                            }

                            // SaveAs uses the format Excel picks for the destination name; if it
                            // throws, the outer catch clears the success flag and Close is
                            // skipped.
                            objWorkBook.SaveAs(xlsDestinationLoc);
                            objWorkBook.Close();
                        }
                        catch (Exception ex)
                        {
                            boolSuccessfulrepair = false;
                        }
                        finally
                        {
                            // The spreadsheet application is quit and the COM references are
                            // released in the finally block, so no spreadsheet process is left
                            // running, even when an exception occurs.
                            if (objExcelApplication != null)
                            {
                                objExcelApplication.Quit();
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(objExcelApplication);
                            }
                            if (objWorkBook != null)
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(objWorkBook);
                            objExcelApplication = null;
                            objWorkBook = null;
                        }
                    }
                    else
                    {
                        // An empty sheet folder returns before any Excel instance is started.
                        return false;
                    }
                }
            }
            // Stays false for a null file or a missing sheet folder.
            return boolSuccessfulrepair;
        }

        /// <summary>
        /// Joins the two maps on relationship ID to produce sheet file stem to sheet name. For
        /// example, rId1 to "Sales" from the workbook and rId1 to "sheet1" from the relationships
        /// give "sheet1" to "Sales". IDs present in only one map are dropped, and ToDictionary
        /// throws if two relationships name the same file stem.
        /// </summary>
        private Dictionary<string, string> GetWorkSheetNameCollection(string strWorkBookXmlPath, string strWorkBookXmlRelsPath)
        {
            Dictionary<String, String> sheetListFromWorkbook = null;
            Dictionary<String, String> sheetListFromWorkbookRels = null;
            ReadWorkBookXML(out sheetListFromWorkbook, strWorkBookXmlPath);
            ReadWorkBookXMLRels(out sheetListFromWorkbookRels, strWorkBookXmlRelsPath);


            Dictionary<string, string> worksheetDict = sheetListFromWorkbook.Join(sheetListFromWorkbookRels, keyValOne => keyValOne.Key, keyValTwo => keyValTwo.Key, (keyValOne, keyValTwo) => new KeyValuePair<string, string>(keyValTwo.Value, keyValOne.Value)).ToDictionary(kv => kv.Key, kv => kv.Value);
            return worksheetDict;
        }

        /// <summary>
        /// Fills the list so that position i holds the text of the i-th si entry, matching the
        /// zero-based index stored in cells of type "s". A parse error ends reading, keeps the
        /// entries read so far and is swallowed.
        /// </summary>
        private void ReadSharedStringXML(out List<string> sharedStringList, String filePath)
        {
            sharedStringList = new List<string>();
            try
            {
                using (XmlReader reader = XmlReader.Create(filePath))
                {

                    // Read is called at the top of each pass, so the check on EOF decides whether
                    // another node is attempted.
                    while (!reader.EOF)
                    {
                        reader.Read();

                        // The first element reached is the root, and the inner loop then runs into
                        // the first si. Later passes start at each following si. Either way, one
                        // entry is collected per closing si tag.
                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            string stringReadtFormElement = "";
                            // Collects text up to the closing si tag. Rich-text runs are
                            // concatenated: an si with runs "a" and "b" yields "ab".
                            while (!(reader.NodeType == XmlNodeType.EndElement
                                && reader.Name == "si"))
                            {
                                reader.Read();
                                if (reader.Name == "t")
                                {
                                    // ReadElementContentAsString moves past the closing t tag,
                                    // which can leave the reader directly on the closing si tag;
                                    // the loop condition is tested before the next Read, so that
                                    // tag still ends the loop.
                                    stringReadtFormElement += reader.ReadElementContentAsString();
                                }
                            }
                            // An si with no t element adds an empty entry, which keeps later
                            // indexes aligned.
                            sharedStringList.Add(stringReadtFormElement);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// The relationship ID attribute is matched by its literal qualified name "r:id", so it is
        /// found only when the document uses that prefix.
        /// </summary>
        private void ReadWorkBookXML(out Dictionary<string, string> sheetListFromWorkbook, String filePath)
        {
            //keyValue is r:id in sheets node,value is workbook name 
            sheetListFromWorkbook = new Dictionary<string, string>();
            try
            {
                using (XmlReader reader = XmlReader.Create(filePath))
                {
                    while (!reader.EOF)
                    {
                        reader.Read();
                        try
                        {
                            if (reader.NodeType == XmlNodeType.Element && reader.Name == "sheet")
                            {
                                string workBookName = string.Empty;
                                string id = string.Empty;

                                // Attributes are read in any order; a missing attribute leaves its
                                // string empty.
                                while (reader.MoveToNextAttribute())
                                {
                                    if (reader.Name == "name")
                                    {
                                        workBookName = reader.Value;
                                    }
                                    else if (reader.Name == "r:id")
                                    {
                                        id = reader.Value;
                                    }
                                }
                                // A repeated ID makes Add throw, which the inner catch swallows,
                                // so the first sheet with that ID wins.
                                sheetListFromWorkbook.Add(id, workBookName);
                            }
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Maps relationship ID to the worksheet file stem for every relationship whose target
        /// mentions "worksheets"; relationships to other parts are ignored.
        /// </summary>
        private void ReadWorkBookXMLRels(out Dictionary<string, string> sheetListFromWorkbookRels, String strWorkBookXmlPath)
        {
            sheetListFromWorkbookRels = new Dictionary<string, string>();
            try
            {
                using (XmlReader reader = XmlReader.Create(strWorkBookXmlPath))
                {
                    while (!reader.EOF)
                    {
                        reader.Read();
                        try
                        {
                            if (reader.NodeType == XmlNodeType.Element && reader.Name == "Relationship")
                            {
                                string id = string.Empty;
                                string target = string.Empty;

                                while (reader.MoveToNextAttribute())
                                {
                                    if (reader.Name == "Id")
                                    {
                                        id = reader.Value;
                                    }
                                    else if (reader.Name == "Target")
                                    {
                                        target = reader.Value;
                                    }
                                }
                                // Only worksheet targets are kept, which means the join with the
                                // workbook's sheet list matches sheets alone.
                                if (target.Contains("worksheets"))
                                {
                                    // Skips the word "worksheets" (10 characters) plus the
                                    // following separator. For "worksheets/sheet1.xml" the index
                                    // is 0 + 11, leaving "sheet1.xml", and the next step cuts it
                                    // at the first dot to "sheet1".
                                    target = target.Substring(target.LastIndexOf("worksheets") + 11);
                                    target = target.Substring(0, target.IndexOf('.'));
                                    // A target with no dot makes Substring throw, and a repeated
                                    // ID makes Add throw; both are swallowed and only that
                                    // relationship is skipped.
                                    sheetListFromWorkbookRels.Add(id, target);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Copies every cell with a value element into the matching Excel cell. Shared-string cells
        /// get their text and all others get a number in General format, so formulas, styles and
        /// formats are not carried over.
        /// </summary>
        private void WriteSheetInXLSXFile(ref List<String> sharedStringList, ref Worksheet worksheet, String sheetXMLPath)
        {

            XmlDocument doc = new XmlDocument();
            doc.Load(sheetXMLPath);
            XmlNamespaceManager nameSpcMgr = new XmlNamespaceManager(doc.NameTable);

            if (doc.DocumentElement != null && doc.DocumentElement.Attributes != null)
            {
                // The sheet's default namespace is bound to the prefix "s" for the XPath queries.
                // If the root has none, the prefix stays unbound and the queries below throw,
                // which leaves the sheet blank.
                string nameSpace = doc.DocumentElement.GetAttribute("xmlns");
                if (!string.IsNullOrEmpty(nameSpace)) nameSpcMgr.AddNamespace("s", nameSpace);
            }

            // The descendant search finds rows anywhere in the document, not only directly under
            // the sheet data.
            var rows = doc.SelectNodes("//s:row", nameSpcMgr);

            foreach (XmlNode row in rows)
            {
                string rowIndex = row.Attributes["r"].Value;
                var cells = row.SelectNodes(".//s:c", nameSpcMgr);

                foreach (XmlNode cell in cells)
                {
                    try
                    {
                        string cellRef = cell.Attributes["r"].Value;
                        // A cell with no value element yields null and is skipped, so an empty
                        // cell stays blank.
                        string cellValue = cell.SelectSingleNode(".//s:v", nameSpcMgr)?.InnerText;

                        if (cellValue != null)
                        {
                            // Type "s" means the value is an index into the shared-string list.
                            // For example, r="C5" with value 3 writes sharedStringList[3] to
                            // Cells[5, 3].
                            if (cell.Attributes["t"] != null && cell.Attributes["t"].Value == "s")
                            {
                                int rowString;
                                rowString = Int32.Parse(cellValue);
                                int[] rowcellRef = DecodeCellReference(cellRef);
                                worksheet.Cells[rowcellRef[0], rowcellRef[1]].Value = sharedStringList[rowString];
                            }
                            else
                            {
                                int[] rowcellRef = DecodeCellReference(cellRef);
                                // Parsed with the invariant culture because the file stores
                                // numbers with a dot decimal separator. A value that is not a
                                // number, such as a cached formula string, throws and leaves that
                                // cell empty.
                                worksheet.Cells[rowcellRef[0], rowcellRef[1]].Value = double.Parse(cellValue, System.Globalization.CultureInfo.InvariantCulture);
                                worksheet.Cells[rowcellRef[0], rowcellRef[1]].NumberFormat = "General";
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Looks up the sheet name for a sheet file path by its stem, for example
        /// "...\worksheets\sheet2.xml" becomes "sheet2". It returns null when the stem is not in
        /// the map.
        /// </summary>
        private String GetWorkSheetName(Dictionary<string, string> sheetNamesDictionary, String sheetXMLPath)
        {
            // Splits on the last backslash only, so the path must use Windows separators, as
            // Directory.GetFiles returns on Windows.
            string workSheetNameFromQuery = sheetXMLPath.Substring(sheetXMLPath.LastIndexOf("\\") + 1);
            workSheetNameFromQuery = workSheetNameFromQuery.Substring(0, workSheetNameFromQuery.IndexOf('.'));
            // FirstOrDefault on key-value pairs returns a default pair whose Value is null when
            // nothing matches.
            var workSheetName = sheetNamesDictionary.FirstOrDefault(x => x.Key == workSheetNameFromQuery).Value;
            return workSheetName;
        }

        /// <summary>
        /// Turns an A1-style reference into {row, column}, both one-based. For example, "B12" gives
        /// column 2 and row 12, returned as {12, 2}.
        /// </summary>
        private int[] DecodeCellReference(String cellReference)
        {
            if (string.IsNullOrEmpty(cellReference))
            {
                throw new Exception();
            }
            int colIndex = 0;
            int rowIndex = 0;

            foreach (char ch in cellReference)
            {
                if (Char.IsLetter(ch))
                {
                    // Letters are read as base 26 with A = 1, so "AA" gives 1 * 26 + 1 = 27.
                    // Lowercase is accepted through ToUpper.
                    colIndex = (colIndex * 26) + (char.ToUpper(ch) - 'A' + 1);
                }
                else if (Char.IsDigit(ch))
                {
                    // Highest number of rows in xlsx file is 1048576 so upto seven digits
                    rowIndex = (rowIndex * 10) + (ch - '0');
                }
                else
                {
                    // Any character that is neither letter nor digit rejects the whole reference.
                    // Letters and digits are not checked for order, so "1A" decodes like "A1".
                    throw new Exception();
                }
            }
            int[] returnValue = { rowIndex, colIndex };
            return returnValue;
        }

        /// <summary>
        /// Builds the top-level folder with ID 0 and no parent, and announces it through
        /// OnFolderFound. The folder is returned even if the event handler throws, in which case
        /// the exception is only logged.
        /// </summary>
        private IOffice.OfficeFolder CreateRootFolder(String p_strRootFolderName)
        {
            IOffice.OfficeFolder tempfolder = new IOffice.OfficeFolder();

            try
            {
                tempfolder.FolderID = 0;
                tempfolder.FolderName = p_strRootFolderName;
                tempfolder.ParentFolder = null;

                OnFolderFound(tempfolder);
            }

            catch (Exception ex)
            {
                OfficeReader.LogFile.Error(ex.Message);
                OfficeReader.LogFile.Error(ex.StackTrace);
            }
            return (tempfolder);
        }

        /// <summary>
        /// Runs the deflate step, then checks and rebuilds the package manifests in the folder it
        /// produced, reporting progress from 0 to 50 percent. The four repair-specific exceptions
        /// propagate; any other exception is logged and the method returns the deflate result as it
        /// stood.
        /// </summary>
        private Boolean RunOOXMLAdvancedRepairSequence(ref IOffice.OfficeFile p_objOfficeFile)
        {
            Boolean boolReturnValue = false;
            try
            {
                Int32 returnCodeFromZipExtract = -1;
                try
                {
                    // The return code is not consulted here; success depends only on the Boolean
                    // result.
                    boolReturnValue = DeflateOOXMLFile(out returnCodeFromZipExtract);
                }
                catch (PrinoVex.Zip.SysZipUtils.CustomExceptions.FileDoesNotExistException)
                {
                    throw;
                }
                // Each call gets a fresh uniquely named folder under the system temp path, created
                // even when the deflate step failed.
                String fileId = Guid.NewGuid().ToString();

                String temporaryMetaDataFolderPath = Path.GetTempPath();
                String fullTempPath = temporaryMetaDataFolderPath + fileId;
                if (!Directory.Exists(fullTempPath))
                {
                    Directory.CreateDirectory(fullTempPath);
                }

                // Both the instance field and the file object receive the new folder, and the file
                // also takes the deflated location that later steps such as RepairFileAsRaw read
                // from.
                m_strRepairedMetaData = fullTempPath;
                p_objOfficeFile.PreviewMetaData = fullTempPath;
                p_objOfficeFile.TemporaryLocation = m_strDeflatedOOXMLPath;
                OnProgressUpdate(new IOffice.ProgressUpdateEventArgs()
                {
                    Pecentage = 0,
                    OwnerModule = IOffice.ProgressUpdateEventArgs.ProgressCategory.Individual
                });

                // All checks and rebuilds below run only on a successful deflate; otherwise only
                // the temp folder and the 0 percent update happen.
                if (boolReturnValue)
                {
                    String relsPath = m_strDeflatedOOXMLPath + Path.DirectorySeparatorChar + Common.CommonMembers.RELS_FOLDER_NAME;
                    Boolean doesRelsFileExist = DoesFileExists(relsPath, Common.CommonMembers.RELS_XML);
                    // The corruption state of the relationships part is measured before any
                    // rebuild below, so it describes the extracted file, not a regenerated one.
                    Boolean isRelsXmlCorrupt = IsXmlCorrupt(relsPath, Common.CommonMembers.RELS_XML);
                    Boolean doesContentTypeFileExist = DoesFileExists(m_strDeflatedOOXMLPath, Common.CommonMembers.CONTENT_TYPES_XML);

                    OnProgressUpdate(new IOffice.ProgressUpdateEventArgs()
                    {
                        Pecentage = 10,
                        OwnerModule = IOffice.ProgressUpdateEventArgs.ProgressCategory.Individual
                    });

                    String mainContFolder = m_strDeflatedOOXMLPath + Path.DirectorySeparatorChar + Common.CommonMembers.EXCEL_DATAFOLDER;
                    Boolean doesMainContentFileExist = DoesFileExists(mainContFolder, Common.CommonMembers.WORKBOOK_XML);

                    OnProgressUpdate(new IOffice.ProgressUpdateEventArgs()
                    {
                        Pecentage = 20,
                        OwnerModule = IOffice.ProgressUpdateEventArgs.ProgressCategory.Individual
                    });

                    // The workbook part cannot be regenerated, so its absence ends the repair with
                    // an exception instead of a false result.
                    if (!doesMainContentFileExist)
                    {
                        string exceptionMessage = Common.CommonMembers.WORKBOOK_XML + " : " + ExceptionMessages.FILE_NOT_FOUND;
                        throw new MainContentFileMissing(exceptionMessage);
                    }

                    // A missing relationships part is written from fixed entries pointing at the
                    // app, core and workbook parts.
                    if (!doesRelsFileExist)
                    {
                        ConstructRelsXml();
                    }

                    // A corrupt one is deleted first and then written fresh with the same fixed
                    // entries.
                    if (isRelsXmlCorrupt)
                    {
                        File.Delete(relsPath + Path.DirectorySeparatorChar + Common.CommonMembers.RELS_XML);
                        ConstructRelsXml();
                    }

                    if (!doesContentTypeFileExist)
                    {
                        ConstructContentTypeXml();
                    }

                    // Checked after any rebuild, so a freshly generated content-types part is also
                    // validated, and a corrupt one is replaced.
                    Boolean isContentTypeXmlCorrupt = IsXmlCorrupt(m_strDeflatedOOXMLPath, Common.CommonMembers.CONTENT_TYPES_XML);
                    if (isContentTypeXmlCorrupt)
                    {
                        String sContentTypeXmlPath = m_strDeflatedOOXMLPath + Path.DirectorySeparatorChar + Common.CommonMembers.CONTENT_TYPES_XML;
                        File.Delete(sContentTypeXmlPath);
                        ConstructContentTypeXml();
                    }

                    OnProgressUpdate(new IOffice.ProgressUpdateEventArgs()
                    {
                        Pecentage = 30,
                        OwnerModule = IOffice.ProgressUpdateEventArgs.ProgressCategory.Individual
                    });

                    // Runs only after both manifests exist and are well formed, since it parses
                    // them; its exceptions propagate to the handlers below.
                    ParseManifests();

                    OnProgressUpdate(new IOffice.ProgressUpdateEventArgs()
                    {
                        Pecentage = 40,
                        OwnerModule = IOffice.ProgressUpdateEventArgs.ProgressCategory.Individual
                    });

                    OnProgressUpdate(new IOffice.ProgressUpdateEventArgs()
                    {
                        Pecentage = 50,
                        OwnerModule = IOffice.ProgressUpdateEventArgs.ProgressCategory.Individual
                    });
                }
            }
            catch (RegisteredManifestMissingException ex)
            {
                throw;
            }
            catch (MainContentFileMissing ex)
            {
                throw;
            }
            catch (MissingMediaResourceException ex)
            {
                throw;
            }
            catch (PrinoVex.Zip.SysZipUtils.CustomExceptions.FileDoesNotExistException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // Exceptions outside the four rethrown types leave the result as the deflate step
                // set it, so a file can be reported as repaired even when a later step failed.
                OfficeReader.LogFile.Error(ex.Message);
                OfficeReader.LogFile.Error(ex.StackTrace);
            }
            return (boolReturnValue);
        }

        /// <summary>
        /// Writes a new relationships part in two steps: CreateRelsXml opens the file with its root
        /// element, and WriteDataToRelsXml adds the entries and closes the writer.
        /// </summary>
        private void ConstructRelsXml()
        {
            try
            {
                XmlTextWriter objRelsXmlWriter;
                objRelsXmlWriter = CreateRelsXml(m_strDeflatedOOXMLPath);
                WriteDataToRelsXml(ref objRelsXmlWriter);
            }
            catch (Exception ex)
            {
                OfficeReader.LogFile.Error(ex.Message);
                OfficeReader.LogFile.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// Returns null when the location is empty or opening fails. The root element is left open
        /// here for WriteDataToRelsXml to fill.
        /// </summary>
        private XmlTextWriter CreateRelsXml(String p_strTemporaryLocation)
        {
            XmlTextWriter objXmlWriter = null;
            try
            {
                // The _rels folder is created if missing, so a package without one still gets its
                // relationships part.
                if (!String.IsNullOrEmpty(p_strTemporaryLocation))
                {
                    string folderOfRelsFolder = p_strTemporaryLocation + Path.DirectorySeparatorChar + Common.CommonMembers.RELS_FOLDER_NAME;
                    if (!Directory.Exists(folderOfRelsFolder))
                        Directory.CreateDirectory(folderOfRelsFolder);
                    string strXmlFilePath = folderOfRelsFolder + Path.DirectorySeparatorChar + Common.CommonMembers.RELS_XML;
                    objXmlWriter = new XmlTextWriter(strXmlFilePath, System.Text.Encoding.UTF8);
                    objXmlWriter.WriteStartDocument(true);
                    objXmlWriter.WriteStartElement(Common.CommonMembers.RELATIONSHIPS);
                    objXmlWriter.WriteAttributeString(Common.CommonMembers.XMLNS_TAG, Common.CommonMembers.RELATIONS_XMLNS);
                }
            }
            catch (Exception ex)
            {
                OfficeReader.LogFile.Error(ex.Message);
                OfficeReader.LogFile.Error(ex.StackTrace);
            }
            return (objXmlWriter);
        }

        /// <summary>
        /// Adds the three fixed relationships and always closes the writer. With a null writer the
        /// first call throws, the exception is logged, and the close is skipped.
        /// </summary>
        private void WriteDataToRelsXml(ref XmlTextWriter p_xmlWriter)
        {
            try
            {
                p_xmlWriter.WriteStartElement(Common.CommonMembers.RELATIONSHIP);
                p_xmlWriter.WriteAttributeString(Common.CommonMembers.ID, Common.CommonMembers.APP_XML_RELS_ID);
                p_xmlWriter.WriteAttributeString(Common.CommonMembers.TYPE, Common.CommonMembers.APP_XML_RELS_TYPE);
                p_xmlWriter.WriteAttributeString(Common.CommonMembers.TARGET, Common.CommonMembers.APP_XML_RELS_TARGET);
                p_xmlWriter.WriteEndElement();

                p_xmlWriter.WriteStartElement(Common.CommonMembers.RELATIONSHIP);
                p_xmlWriter.WriteAttributeString(Common.CommonMembers.ID, Common.CommonMembers.CORE_XML_RELS_ID);
                p_xmlWriter.WriteAttributeString(Common.CommonMembers.TYPE, Common.CommonMembers.CORE_XML_RELS_TYPE);
                p_xmlWriter.WriteAttributeString(Common.CommonMembers.TARGET, Common.CommonMembers.CORE_XML_RELS_TARGET);
                p_xmlWriter.WriteEndElement();

                p_xmlWriter.WriteStartElement(Common.CommonMembers.RELATIONSHIP);
                p_xmlWriter.WriteAttributeString(Common.CommonMembers.ID, Common.CommonMembers.DOCUMENT_XML_RELS_ID);
                p_xmlWriter.WriteAttributeString(Common.CommonMembers.TYPE, Common.CommonMembers.DOCUMENT_XML_RELS_TYPE);
                p_xmlWriter.WriteAttributeString(Common.CommonMembers.TARGET, Common.CommonMembers.WORKBOOK_XML_RELS_TARGET);
                p_xmlWriter.WriteEndElement();
            }
            catch (Exception ex)
            {
                OfficeReader.LogFile.Error(ex.Message);
                OfficeReader.LogFile.Error(ex.StackTrace);
            }
            finally
            {
                // The writer is nulled through the reference, so the caller's variable no longer
                // holds the closed writer.
                if (p_xmlWriter != null)
                    p_xmlWriter.Close();
                p_xmlWriter = null;
            }
        }

        /// <summary>
        /// Writes a new content-types part: CreateContentTypexml opens the file, and
        /// WriteDataToContentTypeXml fills it and closes the writer.
        /// </summary>
        private void ConstructContentTypeXml()
        {
            try
            {
                XmlTextWriter xw;
                xw = CreateContentTypexml(m_strDeflatedOOXMLPath);
                WriteDataToContentTypeXml(ref xw);
            }
            catch (NullReferenceException ex)
            {
                OfficeReader.LogFile.Error(ex.Message);
                OfficeReader.LogFile.Error(ex.StackTrace);
            }
            catch (Exception ex)
            {
                OfficeReader.LogFile.Error(ex.Message);
                OfficeReader.LogFile.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// Writes the two fixed Default entries for rels and xml, then adds entries for every file
        /// found under the deflated folder, and closes the writer even on failure.
        /// </summary>
        private void WriteDataToContentTypeXml(ref XmlTextWriter p_xmlWriter)
        {
            try
            {
                p_xmlWriter.WriteStartElement(Common.CommonMembers.CONTENT_DEFAULT);
                p_xmlWriter.WriteAttributeString(Common.CommonMembers.CONTENT_EXTENSION, Common.CommonMembers.EXTENSION_RELS);
                p_xmlWriter.WriteAttributeString(Common.CommonMembers.CONTENT_TYPE_ATTRIBUTE, Common.CommonMembers.CONTENT_TYPE_VALUE);
                p_xmlWriter.WriteEndElement();

                p_xmlWriter.WriteStartElement(Common.CommonMembers.CONTENT_DEFAULT);
                p_xmlWriter.WriteAttributeString(Common.CommonMembers.CONTENT_EXTENSION, Common.CommonMembers.EXTENSION_XML);
                p_xmlWriter.WriteAttributeString(Common.CommonMembers.CONTENT_TYPE_ATTRIBUTE, Common.CommonMembers.CONTENT_TYPE_XML_VALUE);
                p_xmlWriter.WriteEndElement();

                // The scan starts at the package root and recurses into subfolders, so every
                // extracted part is considered.
                DirectoryInfo dirInfo = new DirectoryInfo(m_strDeflatedOOXMLPath);
                List<string> registeredExtension = null;
                // The list of registered extensions starts empty and is shared by reference across
                // the whole recursive scan.
                TailorContentTypeXml(ref p_xmlWriter, dirInfo, ref registeredExtension);
                registeredExtension = null;
            }
            catch (NullReferenceException ex)
            {
                OfficeReader.LogFile.Error(ex.Message);
                OfficeReader.LogFile.Error(ex.StackTrace);
            }
            catch (Exception ex)
            {
                OfficeReader.LogFile.Error(ex.Message);
                OfficeReader.LogFile.Error(ex.StackTrace);
            }
            finally
            {
                if (p_xmlWriter != null)
                    p_xmlWriter.Close();
            }
        }

        /// <summary>
        /// Adds one content-type entry per qualifying file and recurses into subfolders. Files
        /// under media, embeddings, ActiveX or printer-settings paths, and .vml files, get one
        /// Default entry per extension; all other files get an Override entry for their part name.
        /// An exception stops only the scan of the current folder and its subfolders.
        /// </summary>
        private void TailorContentTypeXml(ref XmlTextWriter p_xmlWriter, DirectoryInfo p_dirInfo, ref List<String> p_listRegisteredExtensions)
        {
            try
            {
                foreach (FileInfo fileInfo in p_dirInfo.GetFiles())
                {
                    // Matching is by substring of the full path, so any file whose path contains
                    // one of these folder names takes the Default branch.
                    if (fileInfo.FullName.Contains(Common.CommonMembers.MEDIA) ||
                        fileInfo.FullName.Contains(Common.CommonMembers.EMBEDDINGS) ||
                        fileInfo.FullName.Contains(Common.CommonMembers.ACTIVE_X) ||
                        fileInfo.FullName.Contains(Common.CommonMembers.PRINTER_SETTINGS) ||
                        fileInfo.Extension.Equals(".vml"))
                    {
                        // An .xml file here gets no Default entry; the rest of this directory's
                        // files are still scanned.
                        if (fileInfo.Name.Contains(".xml"))
                            continue;

                        // Files named like OLE objects get no Default entry from this branch.
                        if (fileInfo.Name.Contains("oleObject"))
                            continue;
                        {
                            String strExtension = Path.GetExtension(fileInfo.FullName).Replace(".", "").ToLower();

                            String activexOrPrinterSettingsTmpExt = String.Empty;
                            if (fileInfo.FullName.Contains(Common.CommonMembers.ACTIVE_X))
                                activexOrPrinterSettingsTmpExt = Common.CommonMembers.ACTIVE_X;
                            else if (fileInfo.FullName.Contains(Common.CommonMembers.PRINTER_SETTINGS))
                                activexOrPrinterSettingsTmpExt = Common.CommonMembers.PRINTER_SETTINGS;

                            // Created on first use; the list is passed by reference, so deeper
                            // recursion levels see and extend the same list.
                            if (p_listRegisteredExtensions == null)
                                p_listRegisteredExtensions = new List<String>();

                            // Each extension is registered once per package. For example, two .png
                            // files under media produce a single Default entry for "png".
                            if (p_listRegisteredExtensions.Contains(strExtension))
                            {
                                continue;
                            }

                            if (!p_listRegisteredExtensions.Contains(strExtension))
                                p_listRegisteredExtensions.Add(strExtension);

                            p_xmlWriter.WriteStartElement(Common.CommonMembers.CONTENT_DEFAULT);
                            p_xmlWriter.WriteAttributeString(Common.CommonMembers.CONTENT_EXTENSION, strExtension);

                            WriteExtensionAttribute(strExtension, activexOrPrinterSettingsTmpExt, ref p_xmlWriter);
                            p_xmlWriter.WriteEndElement();
                        }
                    }
                    else
                    {
                        String strPartName = String.Empty;
                        // The content-types part itself and the thumbnail cache file are not given
                        // Override entries.
                        if (!fileInfo.Name.Equals(Common.CommonMembers.CONTENT_TYPES_XML) && !fileInfo.Name.Equals(Common.CommonMembers.THUMBS_DB))
                        {
                            strPartName = GetFileEntry(fileInfo.FullName);
                            // Parts whose name contains the item constant get no Override entry.
                            if (strPartName.Contains(Common.CommonMembers.ITEM_XML)) { continue; }
                            p_xmlWriter.WriteStartElement(Common.CommonMembers.OVERRIDE);
                            p_xmlWriter.WriteAttributeString(Common.CommonMembers.PARTNAME, strPartName);
                            WritePartnameAttribute(strPartName, ref p_xmlWriter);
                            p_xmlWriter.WriteEndElement();
                        }
                    }
                }

                // Subfolders named _rels are not scanned, so relationship files get no Override
                // entries and are covered by the rels Default written earlier.
                foreach (DirectoryInfo dInfo in p_dirInfo.GetDirectories())
                {
                    if (!dInfo.Name.Equals(Common.CommonMembers._RELS))
                        TailorContentTypeXml(ref p_xmlWriter, dInfo, ref p_listRegisteredExtensions);
                }
            }
            catch (NullReferenceException ex)
            {
                OfficeReader.LogFile.Error(ex.Message);
                OfficeReader.LogFile.Error(ex.StackTrace);
            }
            catch (Exception ex)
            {
                OfficeReader.LogFile.Error(ex.Message);
                OfficeReader.LogFile.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// Writes the ContentType attribute for a Default entry from its lowercase extension.
        /// Extensions with no case, and a bin file outside ActiveX or printer settings, get no
        /// ContentType attribute.
        /// </summary>
        private void WriteExtensionAttribute(String p_strCanonicalName, String p_strAdditionalInfo, ref XmlTextWriter p_xmlWriter)
        {
            try
            {
                switch (p_strCanonicalName)
                {
                    case "jpg":
                    case "jpeg":
                    case "gif":
                    case "png":
                    case "bmp":
                    case "svg":
                        // Extensions are mapped to image subtypes before being appended to the
                        // image qualifier. For example, "svg" becomes "svg+xml" and "jpg" becomes
                        // "jpeg".
                        if (p_strCanonicalName.Equals("svg"))
                            p_strCanonicalName = "svg+xml";

                        if (p_strCanonicalName.Equals("jpg"))
                            p_strCanonicalName = "jpeg";

                        p_xmlWriter.WriteAttributeString(Common.CommonMembers.CONTENT_TYPE_ATTRIBUTE, Common.CommonMembers.IMAGE_QUALIFIER + p_strCanonicalName);
                        break;
                    case "wmf":
                    case "emf":
                        p_xmlWriter.WriteAttributeString(Common.CommonMembers.CONTENT_TYPE_ATTRIBUTE, Common.CommonMembers.X_IMAGE_QUALIFIER + p_strCanonicalName);
                        break;
                    // Temporary files are given the PNG image type.
                    case "tmp":
                        p_xmlWriter.WriteAttributeString(Common.CommonMembers.CONTENT_TYPE_ATTRIBUTE, Common.CommonMembers.IMAGE_QUALIFIER + "png");
                        break;

                    // Binary files are typed by the folder found in their path, which the caller
                    // passes as the additional info.
                    case "bin":
                        if (p_strAdditionalInfo == Common.CommonMembers.ACTIVE_X)
                            p_xmlWriter.WriteAttributeString(Common.CommonMembers.CONTENT_TYPE_ATTRIBUTE, Common.CommonMembers.ACTIVEX_ATTRIBUTE);
                        else if (p_strAdditionalInfo == Common.CommonMembers.PRINTER_SETTINGS)
                            p_xmlWriter.WriteAttributeString(Common.CommonMembers.CONTENT_TYPE_ATTRIBUTE, Common.CommonMembers.PRINTER_SETTINGS_ATTRIBUTE);
                        break;
                    case "xlsx":
                        p_xmlWriter.WriteAttributeString(Common.CommonMembers.CONTENT_TYPE_ATTRIBUTE, Common.CommonMembers.XLSX_EXTENSION);
                        break;
                    case "pptx":
                        p_xmlWriter.WriteAttributeString(Common.CommonMembers.CONTENT_TYPE_ATTRIBUTE, Common.CommonMembers.PPTX_ATTRIBUTE);
                        break;
                    case "xlsm":
                        p_xmlWriter.WriteAttributeString(Common.CommonMembers.CONTENT_TYPE_ATTRIBUTE, Common.CommonMembers.XLSM_ATTRIBUTE);
                        break;
                    case "sldm":
                        p_xmlWriter.WriteAttributeString(Common.CommonMembers.CONTENT_TYPE_ATTRIBUTE, Common.CommonMembers.SLDM_ATTRIBUTE);
                        break;
                    case "xls":
                        p_xmlWriter.WriteAttributeString(Common.CommonMembers.CONTENT_TYPE_ATTRIBUTE, Common.CommonMembers.XLS_ATTRIBUTE);
                        break;
                    case "xlsb":
                        p_xmlWriter.WriteAttributeString(Common.CommonMembers.CONTENT_TYPE_ATTRIBUTE, Common.CommonMembers.XLSB_ATTRIBUTE);
                        break;
                    case "ppt":
                        p_xmlWriter.WriteAttributeString(Common.CommonMembers.CONTENT_TYPE_ATTRIBUTE, Common.CommonMembers.PPT_ATTRIBUTE);
                        break;
                    case "docx":
                        p_xmlWriter.WriteAttributeString(Common.CommonMembers.CONTENT_TYPE_ATTRIBUTE, Common.CommonMembers.DOCX_ATTRIBUTE);
                        break;
                    case "pptm":
                        p_xmlWriter.WriteAttributeString(Common.CommonMembers.CONTENT_TYPE_ATTRIBUTE, Common.CommonMembers.PPTM_ATTRIBUTE);
                        break;
                    case "doc":
                        p_xmlWriter.WriteAttributeString(Common.CommonMembers.CONTENT_TYPE_ATTRIBUTE, Common.CommonMembers.DOC_ATTRIBUTE);
                        break;
                    case "docm":
                        p_xmlWriter.WriteAttributeString(Common.CommonMembers.CONTENT_TYPE_ATTRIBUTE, Common.CommonMembers.DOCM_ATTRIBUTE);
                        break;
                    case "sldx":
                        p_xmlWriter.WriteAttributeString(Common.CommonMembers.CONTENT_TYPE_ATTRIBUTE, Common.CommonMembers.SLDX_ATTRIBUTE);
                        break;
                    case "vml":
                        p_xmlWriter.WriteAttributeString(Common.CommonMembers.CONTENT_TYPE_ATTRIBUTE, Common.CommonMembers.VML_ATTRIBUTE);
                        break;
                }
            }
            catch (NullReferenceException ex)
            {
                OfficeReader.LogFile.Error(ex.Message);
                OfficeReader.LogFile.Error(ex.StackTrace);
            }
            catch (Exception ex)
            {
                OfficeReader.LogFile.Error(ex.Message);
                OfficeReader.LogFile.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// Picks the Override content type by testing the part name against known part constants in
        /// order, and the first substring match wins. Reordering the tests can change which type a
        /// part gets. An unmatched name is logged, and the caller still writes the Override without
        /// a ContentType.
        /// </summary>
        private void WritePartnameAttribute(String p_strCanonicalName, ref XmlTextWriter p_xmlWriter)
        {
            try
            {
                if (p_strCanonicalName.Contains(Common.CommonMembers.WORKBOOK_XML))
                    p_xmlWriter.WriteAttributeString(Common.CommonMembers.CONTENT_TYPE_ATTRIBUTE, Common.CommonMembers.WORKBOOK_ATTRIBUTE);
                else if (p_strCanonicalName.Contains(Common.CommonMembers.SHEETS_XML))
                    p_xmlWriter.WriteAttributeString(Common.CommonMembers.CONTENT_TYPE_ATTRIBUTE, Common.CommonMembers.SHEET_ATTRIBUTE);
                else if (p_strCanonicalName.Contains(Common.CommonMembers.STYLES_XML))
                    p_xmlWriter.WriteAttributeString(Common.CommonMembers.CONTENT_TYPE_ATTRIBUTE, Common.CommonMembers.XLS_STYLES_ATTRIBUTE);
                else if (p_strCanonicalName.Contains(Common.CommonMembers.APP_XML))
                    p_xmlWriter.WriteAttributeString(Common.CommonMembers.CONTENT_TYPE_ATTRIBUTE, Common.CommonMembers.APP_ATTRIBUTE);
                else if (p_strCanonicalName.Contains(Common.CommonMembers.CORE_XML))
                    p_xmlWriter.WriteAttributeString(Common.CommonMembers.CONTENT_TYPE_ATTRIBUTE, Common.CommonMembers.CORE_ATTRIBUTE);
                else if (p_strCanonicalName.Contains(Common.CommonMembers.CUSTOM_XML))
                    p_xmlWriter.WriteAttributeString(Common.CommonMembers.CONTENT_TYPE_ATTRIBUTE, Common.CommonMembers.CUSTOM_ATTRIBUTE);
                else if (p_strCanonicalName.Contains(Common.CommonMembers.THEME1_XML))
                    p_xmlWriter.WriteAttributeString(Common.CommonMembers.CONTENT_TYPE_ATTRIBUTE, Common.CommonMembers.THEME1_ATTRIBUTE);
                else if (p_strCanonicalName.Contains(Common.CommonMembers.ACTIVEX_PARTNAME))
                    p_xmlWriter.WriteAttributeString(Common.CommonMembers.CONTENT_TYPE_ATTRIBUTE, CommonMembers.ACTIVEX_CONTENTTYPE);
                else if (p_strCanonicalName.Contains(Common.CommonMembers.SHARED_STRINGS_XML))
                    p_xmlWriter.WriteAttributeString(Common.CommonMembers.CONTENT_TYPE_ATTRIBUTE, Common.CommonMembers.SHARED_STRINGS_ATTRIBUTE);
                else if (p_strCanonicalName.Contains(Common.CommonMembers.PIVOT_TABLE_XML))
                    p_xmlWriter.WriteAttributeString(Common.CommonMembers.CONTENT_TYPE_ATTRIBUTE, Common.CommonMembers.PIVOT_TABLE_ATTRIBUTE);
                else if (p_strCanonicalName.Contains(Common.CommonMembers.PIVOT_CACHE_DEF_XML))
                    p_xmlWriter.WriteAttributeString(Common.CommonMembers.CONTENT_TYPE_ATTRIBUTE, Common.CommonMembers.PIVOT_CACHE_DEF_ATTRIBUTE);
                else if (p_strCanonicalName.Contains(Common.CommonMembers.PIVOT_CACHE_RECORDS_XML))
                    p_xmlWriter.WriteAttributeString(Common.CommonMembers.CONTENT_TYPE_ATTRIBUTE, Common.CommonMembers.PIVOT_CACHE_RECORDS_ATTRIBUTE);
                else if (p_strCanonicalName.Contains(Common.CommonMembers.TABLE_XML))
                    p_xmlWriter.WriteAttributeString(Common.CommonMembers.CONTENT_TYPE_ATTRIBUTE, Common.CommonMembers.TABLE_ATTRIBUTE);
                else if (p_strCanonicalName.Contains(Common.CommonMembers.DRAWINGS_XML))
                    p_xmlWriter.WriteAttributeString(Common.CommonMembers.CONTENT_TYPE_ATTRIBUTE, Common.CommonMembers.DRAWINGS_ATTRIBUTE);
                else if (p_strCanonicalName.Contains(Common.CommonMembers.DIAGRAMS_LAYOUT_XML))
                    p_xmlWriter.WriteAttributeString(Common.CommonMembers.CONTENT_TYPE_ATTRIBUTE, Common.CommonMembers.DIAGRAMS_LAYOUT_ATTRIBUTE);
                else if (p_strCanonicalName.Contains(Common.CommonMembers.DIAGRAMS_QUICKSTYLE_XML))
                    p_xmlWriter.WriteAttributeString(Common.CommonMembers.CONTENT_TYPE_ATTRIBUTE, Common.CommonMembers.DIAGRAMS_QUICKSTYLE_ATTRIBUTE);
                else if (p_strCanonicalName.Contains(Common.CommonMembers.DIAGRAMS_DATA_XML))
                    p_xmlWriter.WriteAttributeString(Common.CommonMembers.CONTENT_TYPE_ATTRIBUTE, Common.CommonMembers.DIAGRAMS_DATA_ATTRIBUTE);
                else if (p_strCanonicalName.Contains(Common.CommonMembers.DIAGRAMS_COLORS_XML))
                    p_xmlWriter.WriteAttributeString(Common.CommonMembers.CONTENT_TYPE_ATTRIBUTE, Common.CommonMembers.DIAGRAMS_COLORS_ATTRIBUTE);
                else if (p_strCanonicalName.Contains(Common.CommonMembers.XLS_CHARTS_XML))
                    p_xmlWriter.WriteAttributeString(Common.CommonMembers.CONTENT_TYPE_ATTRIBUTE, Common.CommonMembers.XLS_CHARTS_ATTRIBUTE);
                else if (p_strCanonicalName.Contains(Common.CommonMembers.CHART_STYLE_XML))
                    p_xmlWriter.WriteAttributeString(Common.CommonMembers.CONTENT_TYPE_ATTRIBUTE, Common.CommonMembers.CHART_STYLE_ATTRIBUTES);
                else if (p_strCanonicalName.Contains(Common.CommonMembers.CHART_COLORS_XML))
                    p_xmlWriter.WriteAttributeString(Common.CommonMembers.CONTENT_TYPE_ATTRIBUTE, Common.CommonMembers.CHART_COLORS_ATTRIBUTES);
                else if (p_strCanonicalName.Contains(Common.CommonMembers.ITEM_PROPS_XML))
                    p_xmlWriter.WriteAttributeString(Common.CommonMembers.CONTENT_TYPE_ATTRIBUTE, Common.CommonMembers.ITEM_PROPS_ATTRIBUTE);
                else if (p_strCanonicalName.Contains(Common.CommonMembers.CALC_CHAIN_XML))
                    p_xmlWriter.WriteAttributeString(Common.CommonMembers.CONTENT_TYPE_ATTRIBUTE, Common.CommonMembers.CALC_CHAIN_ATTRIBUTE);
                else if (p_strCanonicalName.Contains(Common.CommonMembers.QUERY_TABLE_XML))
                    p_xmlWriter.WriteAttributeString(Common.CommonMembers.CONTENT_TYPE_ATTRIBUTE, Common.CommonMembers.QUERY_TABLE_ATTRIBUTE);
                else if (p_strCanonicalName.Contains(Common.CommonMembers.CONNECTION_XML))
                    p_xmlWriter.WriteAttributeString(Common.CommonMembers.CONTENT_TYPE_ATTRIBUTE, Common.CommonMembers.CONNECTION_ATTRIBUTE);
                else if (p_strCanonicalName.Contains(Common.CommonMembers.DIAGRAM_DRAWING_XML))
                    p_xmlWriter.WriteAttributeString(Common.CommonMembers.CONTENT_TYPE_ATTRIBUTE, Common.CommonMembers.DRAWINGS_ATTRIBUTE);
                else if (p_strCanonicalName.Contains(Common.CommonMembers.EXTERNAL_LINK_XML))
                    p_xmlWriter.WriteAttributeString(Common.CommonMembers.CONTENT_TYPE_ATTRIBUTE, Common.CommonMembers.EXTERNAL_LINK_ATTRIBUTE);
                else if (p_strCanonicalName.Contains(Common.CommonMembers.COMMENT_XML))
                    p_xmlWriter.WriteAttributeString(Common.CommonMembers.CONTENT_TYPE_ATTRIBUTE, Common.CommonMembers.COMMENT_ATTRIBUTE);
                else
                    OfficeReader.LogFile.Error("Unsupported PARTNAME : " + p_strCanonicalName);
            }
            catch (Exception ex)
            {
                OfficeReader.LogFile.Error(ex.Message);
                OfficeReader.LogFile.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// Parses the content-types part first and the relationships part second; any exception
        /// from either propagates unchanged to RunOOXMLAdvancedRepairSequence.
        /// </summary>
        protected void ParseManifests()
        {
            try
            {
                ParseContentTypesXml();
                ParseRelsXml();
            }
            catch
            {
                throw;
            }
        }
        #endregion Overriden Methods
    }
}
