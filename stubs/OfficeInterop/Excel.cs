// Stand-in for Microsoft Excel's interop assembly (Microsoft.Office.Interop.Excel), written for
// this project. Excel is a host program that is not rebuilt here: this plain stand-in has the
// members the project calls. Workbooks.Open reads a spreadsheet package (and throws for a file that
// is none); Workbooks.Add, Sheets.Add, a sheet's Name, Cells[row, col].Value and SaveAs write an
// .xlsx with those sheets and values through DocumentFormat.OpenXml.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// Cell values live in each Worksheet's row and column dictionaries and reach a file only when
    /// Workbook.SaveAs turns every sheet into SheetData; no Excel process stands behind any of it.
    /// </summary>
    public enum XlWindowState { xlMaximized = -4137, xlMinimized = -4140, xlNormal = -4143 }

    public enum XlEnableSelection { xlNoRestrictions = 0, xlUnlockedCells = 1, xlNoSelection = -4142 }

    public class Application
    {
        public Workbooks Workbooks { get; } = new Workbooks();
        public XlWindowState WindowState { get; set; }
        public bool Visible { get; set; }
        public int Hwnd { get; }

        /// <summary>
        /// Does nothing here, while Excel's Quit ends the Excel process.
        /// </summary>
        public void Quit()
        {
        }
    }

    public class Workbooks
    {
        /// <summary>A new workbook with one blank sheet.</summary>
        public Workbook Add()
        {
            var workbook = new Workbook();
            workbook.Sheets.Add();
            return workbook;
        }

        /// <summary>Opens a spreadsheet package; a file that is no readable spreadsheet package throws.</summary>
        public Workbook Open(object Filename, params object[] Options)
        {
            // Options are ignored here, so a password passed to Open is never checked. Only sheet
            // names are read, so the cells come back empty, unlike Excel, which loads their
            // values.
            var workbook = new Workbook { FullName = (string)Filename };
            using (SpreadsheetDocument package = SpreadsheetDocument.Open((string)Filename, false))
            {
                DocumentFormat.OpenXml.Spreadsheet.Sheets sheets = package.WorkbookPart?.Workbook?.Sheets ?? throw new InvalidDataException(Filename + " has no workbook.");
                foreach (Sheet sheet in sheets.Elements<Sheet>())
                    workbook.Sheets.Insert(workbook.Sheets.Count).Name = sheet.Name;
            }
            return workbook;
        }
    }

    public class Workbook
    {
        public Workbook()
        {
            Sheets = new Sheets();
        }

        public Sheets Sheets { get; }
        public Sheets Worksheets => Sheets;
        /// <summary>
        /// Only kept here and never written by SaveAs, while Excel requires this password to open a
        /// workbook saved with one.
        /// </summary>
        public string Password { get; set; }
        public string FullName { get; internal set; }

        public void Save()
        {
            SaveAs(FullName);
        }

        /// <summary>Writes the workbook as an .xlsx holding its sheets and their values.</summary>
        public void SaveAs(object Filename)
        {
            FullName = (string)Filename;
            using (SpreadsheetDocument package = SpreadsheetDocument.Create(FullName, SpreadsheetDocumentType.Workbook))
            {
                WorkbookPart workbookPart = package.AddWorkbookPart();
                workbookPart.Workbook = new DocumentFormat.OpenXml.Spreadsheet.Workbook(new DocumentFormat.OpenXml.Spreadsheet.Sheets());
                uint sheetId = 1;
                foreach (Worksheet worksheet in Sheets)
                {
                    WorksheetPart sheetPart = workbookPart.AddNewPart<WorksheetPart>();
                    sheetPart.Worksheet = new DocumentFormat.OpenXml.Spreadsheet.Worksheet(worksheet.ToSheetData());
                    workbookPart.Workbook.Sheets.Append(new Sheet { Id = workbookPart.GetIdOfPart(sheetPart), SheetId = sheetId++, Name = worksheet.Name });
                }
                workbookPart.Workbook.Save();
            }
        }

        public void Close(object SaveChanges = null, object Filename = null, object RouteWorkbook = null)
        {
        }
    }

    public class Sheets : IEnumerable
    {
        private readonly List<Worksheet> m_Sheets = new List<Worksheet>();
        private Worksheet m_ActiveSheet;
        private int m_intNamesGiven;

        public int Count => m_Sheets.Count;

        /// <summary>Sheets are numbered from 1.</summary>
        public Worksheet this[int Index] => m_Sheets[Index - 1];

        /// <summary>Adds a sheet before the active sheet; the new sheet becomes the active one.</summary>
        public Worksheet Add()
        {
            m_ActiveSheet = Insert(m_ActiveSheet == null ? 0 : m_Sheets.IndexOf(m_ActiveSheet));
            return m_ActiveSheet;
        }

        internal Worksheet Insert(int p_intPosition)
        {
            var sheet = new Worksheet(this) { Name = "Sheet" + (++m_intNamesGiven) };
            m_Sheets.Insert(p_intPosition, sheet);
            return sheet;
        }

        internal void Remove(Worksheet p_Sheet)
        {
            m_Sheets.Remove(p_Sheet);
            if (m_ActiveSheet == p_Sheet)
                m_ActiveSheet = m_Sheets.FirstOrDefault();
        }

        public IEnumerator GetEnumerator() => m_Sheets.ToList().GetEnumerator();
    }

    public class Worksheet
    {
        private readonly Sheets m_Owner;

        internal Worksheet(Sheets p_Owner)
        {
            m_Owner = p_Owner;
            Cells = new Range(this, 0, 0);
        }

        internal SortedDictionary<int, SortedDictionary<int, object>> Values { get; } = new SortedDictionary<int, SortedDictionary<int, object>>();

        public string Name { get; set; }
        public Range Cells { get; }
        public XlEnableSelection EnableSelection { get; set; }

        public void Delete()
        {
            m_Owner.Remove(this);
        }

        /// <summary>
        /// Does nothing here, unlike Excel, which locks the sheet.
        /// </summary>
        public void Protect(params object[] Options)
        {
        }

        internal SheetData ToSheetData()
        {
            var data = new SheetData();
            foreach (var row in Values)
            {
                var xmlRow = new Row { RowIndex = (uint)row.Key };
                foreach (var cell in row.Value)
                {
                    var xmlCell = new Cell { CellReference = ColumnName(cell.Key) + row.Key };
                    if (cell.Value is double number)
                    {
                        xmlCell.CellValue = new CellValue(number.ToString(CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        xmlCell.DataType = CellValues.InlineString;
                        xmlCell.InlineString = new InlineString(new Text(Convert.ToString(cell.Value, CultureInfo.InvariantCulture)));
                    }
                    xmlRow.Append(xmlCell);
                }
                data.Append(xmlRow);
            }
            return data;
        }

        private static string ColumnName(int p_intColumn)
        {
            string name = string.Empty;
            for (; p_intColumn > 0; p_intColumn = (p_intColumn - 1) / 26)
                name = (char)('A' + (p_intColumn - 1) % 26) + name;
            return name;
        }
    }

    /// <summary>A sheet's cells; indexed by row and column it gives one cell.</summary>
    public class Range
    {
        private readonly Worksheet m_Sheet;
        private readonly int m_intRow;
        private readonly int m_intColumn;

        internal Range(Worksheet p_Sheet, int p_intRow, int p_intColumn)
        {
            m_Sheet = p_Sheet;
            m_intRow = p_intRow;
            m_intColumn = p_intColumn;
        }

        public Range this[int RowIndex, int ColumnIndex] => new Range(m_Sheet, RowIndex, ColumnIndex);

        /// <summary>
        /// Kept but never written by ToSheetData, while Excel applies it to the cell.
        /// </summary>
        public object NumberFormat { get; set; }

        public object Value
        {
            get
            {
                return m_Sheet.Values.TryGetValue(m_intRow, out var row) && row.TryGetValue(m_intColumn, out var value) ? value : null;
            }
            set
            {
                if (!m_Sheet.Values.TryGetValue(m_intRow, out var row))
                    m_Sheet.Values[m_intRow] = row = new SortedDictionary<int, object>();
                row[m_intColumn] = value;
            }
        }
    }
}
