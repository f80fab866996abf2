/*
 * Hosts a single Excel, PowerPoint or Word window inside this WinForms control as a read-only
 * style preview, choosing the application by matching the configured product name against
 * "Excel"/"XLSX", "PowerPoint"/"PPTX" or "Word"/"DOCX", in that order. Opening a file first quits
 * any application left from the last preview, starts a new one through COM, reparents its
 * top-level window into this control with Win32 calls and strips its frame, then opens the file
 * and reports progress through a static event. The thread culture is switched to en-US while an
 * application runs and restored on close. Closing releases the COM objects, quits the application
 * and kills its process if it has not exited.
 */
using Common;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;
using PPT = Microsoft.Office.Interop.PowerPoint;
using Word = Microsoft.Office.Interop.Word;
using Office = Microsoft.Office.Core;

namespace OfficeRecoveryUIComponent.AxContainer
{
    public partial class ObjectHolder : UserControl
    {
        #region Delegates/Events

        /// <summary>
        /// Receives a progress value; the open methods send values from 50 to 100.
        /// </summary>
        public delegate void PreviewProgress(int p_percentage);
        /// <summary>
        /// Static, so every ObjectHolder instance raises to the same subscribers; the empty
        /// delegate keeps the event non-null, so OnProgressUpdate can raise it without a null
        /// check.
        /// </summary>
        public static event PreviewProgress PreviewProgressChanged = delegate { };
        #endregion Delegates/Events

        #region Declarations

        public Word.Documents Documents { get; private set; }
        public Word.Document Document { get; private set; }
        public Word.Application MsWordInstance { get; private set; }

        public Excel.Workbooks WorkBooks { get; private set; }
        public Excel.Workbook WorkBook { get; private set; }
        public Excel.Application MsExcelInstance { get; private set; }

        public PPT.Presentations Presentations { get; private set; }
        public PPT.Presentation Presentation { get; private set; }
        public PPT.Application MsPowerPointInstance { get; private set; }

        /// <summary>
        /// The Office process that owns the embedded window, found from the window handle; the
        /// close methods wait on it briefly and kill it if it is still running.
        /// </summary>
        public Process SpawnedProcess { get; private set; }

        /// <summary>
        /// The culture the thread had before Initialize switched it to en-US; the close methods put
        /// it back.
        /// </summary>
        public CultureInfo ThreadCulture { get; private set; }

        /// <summary>
        /// Set by Initialize and cleared by each Close* method; the open methods call Initialize
        /// only when it is false, so one application is started per open cycle.
        /// </summary>
        private bool m_boolInitialized = false;
        /// <summary>
        /// Top-level window handles of the embedded applications, used for reparenting and
        /// resizing; Resize skips a zero handle.
        /// </summary>
        private IntPtr m_ptrExcelHandle = IntPtr.Zero;
        private IntPtr m_ptrPptHandle = IntPtr.Zero;
        private IntPtr m_ptrWordHandle = IntPtr.Zero;

        #endregion Declarations

        #region Constructor

        /// <summary>
        /// Subscribes to Resize so the embedded window tracks the control size, and to
        /// HandleDestroyed so the Office application is shut down when the control's window goes
        /// away.
        /// </summary>
        public ObjectHolder()
        {
            m_boolInitialized = false;
            m_ptrExcelHandle = IntPtr.Zero;
            m_ptrPptHandle = IntPtr.Zero;
            m_ptrWordHandle = IntPtr.Zero;
            InitializeComponent();
            this.Resize += new EventHandler(ObjectHolder_Resize);
            this.HandleDestroyed += new EventHandler(ObjectHolder_HandleDestroyed);
        }
        #endregion Constructor

        #region Methods

        #region COM Imports
        /// <summary>
        /// Makes the Office window a child of this control's window, which is what lets it draw
        /// inside the control.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

        /// <summary>
        /// Index values passed to GetWindowLong/SetWindowLong; only STYLE is used in this class.
        /// </summary>
        private enum GWL
        {
            EXSTYLE = -20,
            HINSTANCE = -6,
            ID = -12,
            STYLE = -16,
            USERDATA = -21,
            WNDPROC = -4,
        }
        [DllImport("user32.dll", SetLastError = true)]
        public static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        public static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        [DllImport("User32", SetLastError = true)]
        public static extern bool SetWindowPos(
        IntPtr hWnd,             // window handle
        IntPtr hWndInsertAfter,  // placement-order handle
        int X,                   // horizontal position
        int Y,                   // vertical position
        int cx,                  // width
        int cy,                  // height
        int uFlags);

        /// <summary>
        /// Used to turn an Office window handle into the id of the process that owns it.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        public static extern uint GetWindowThreadProcessId(IntPtr hWnd, out int lpdwProcessId);

        /// <summary>
        /// Together with EnableMenuItem, used to grey out an entry in the embedded window's system
        /// menu.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        [DllImport("user32.dll", SetLastError = true)]
        static extern bool EnableMenuItem(IntPtr hMenu, uint uIDEnableItem, uint uEnable);

        [DllImport("user32.dll", SetLastError = true)]
        static extern IntPtr DestroyMenu(IntPtr hWnd);

        #endregion COM Imports

        #region Common Methods

        /// <summary>
        /// Starts or prepares the Office application for the product and records its process;
        /// callers must catch exceptions, since none are handled here. For Word the application,
        /// document and window handle must already be set by OpenDocument, because this branch
        /// creates nothing.
        /// </summary>
        private void Initialize(string p_strProductName)
        {
            // The old culture is saved before it is replaced so the close methods can restore it;
            // Office interop calls then run under en-US.
            ThreadCulture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            // Checks run in Excel, PowerPoint, Word order, so a name matching more than one
            // product is treated as Excel; a name matching none leaves m_boolInitialized false.
            if (p_strProductName.Contains("Excel") || p_strProductName.Contains("XLSX"))
            {
                // Creates a new Excel application from its COM class id; Visible must be set
                // before the window is reparented.
                MsExcelInstance = (Excel.Application)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("00024500-0000-0000-C000-000000000046")));
                MsExcelInstance.WindowState = Excel.XlWindowState.xlMaximized;
                MsExcelInstance.Visible = true;
                // Hwnd is the application's top-level window handle, stored for ShowInControl and
                // resizing.
                m_ptrExcelHandle = new IntPtr(MsExcelInstance.Hwnd);
                int processId = 0;
                // Looks up the owning process of the window; the old Process object is disposed
                // before being replaced so its handle is not leaked.
                GetWindowThreadProcessId(m_ptrExcelHandle, out processId);
                SpawnedProcess?.Dispose();
                SpawnedProcess = Process.GetProcessById(processId);

                m_boolInitialized = true;
            }
            else if (p_strProductName.Contains("PowerPoint") || p_strProductName.Contains("PPTX"))
            {
                // Same sequence as Excel: create by class id, maximize, show, capture the window
                // handle and its process.
                MsPowerPointInstance = (PPT.Application)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("91493441-5A91-11CF-8700-00AA0060263B")));
                MsPowerPointInstance.WindowState = PPT.PpWindowState.ppWindowMaximized;
                MsPowerPointInstance.Visible = Office.MsoTriState.msoTrue;
                m_ptrPptHandle = new IntPtr(MsPowerPointInstance.HWND);
                int processId = 0;
                GetWindowThreadProcessId(m_ptrPptHandle, out processId);
                SpawnedProcess?.Dispose();
                SpawnedProcess = Process.GetProcessById(processId);
                m_boolInitialized = true;
            }
            else if (p_strProductName.Contains("Word") || p_strProductName.Contains("DOCX"))
            {
                // Renames every window of the open document; oWindows comes from the document
                // opened in OpenDocument.
                MsWordInstance.WindowState = Word.WdWindowState.wdWindowStateMaximize;
                MsWordInstance.Visible = true;
                Word.Windows oWindows = Document?.Windows;
                foreach (Word.Window oDW in oWindows)
                {
                    oDW.Caption = "WdPreview";
                }

                int processId = 0;
                // m_ptrWordHandle was taken from the document's active window before this call, so
                // the process lookup uses that window.
                GetWindowThreadProcessId(m_ptrWordHandle, out processId);
                SpawnedProcess?.Dispose();
                SpawnedProcess = Process.GetProcessById(processId);
                m_boolInitialized = true;
            }
        }

        /// <summary>
        /// Wraps Initialize and the optional embedding; any exception from either is logged and
        /// swallowed, so callers see only that the instance properties may still be null.
        /// </summary>
        private void Initialize(string p_strProductName, bool p_boolShowInControl)
        {
            try
            {
                Initialize(p_strProductName);

                if (p_boolShowInControl)
                    ShowInControl(p_strProductName);
            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// Reparents the product's window into this control, removes its frame and system-menu
        /// controls and sizes it to the control; exceptions are logged, not thrown.
        /// </summary>
        private void ShowInControl(string p_strProductName)
        {
            try
            {
                long f_intLngStyle = 0;
                IntPtr f_ptrMsOfficeHandle = IntPtr.Zero;

                // Maximizes the window first so it starts filling its area before being
                // reparented; for a product name matching none of the checks the handle stays
                // IntPtr.Zero.
                if (p_strProductName.Contains("Excel") || p_strProductName.Contains("XLSX"))
                {
                    MsExcelInstance.WindowState = Excel.XlWindowState.xlMaximized;
                    f_ptrMsOfficeHandle = m_ptrExcelHandle;
                }
                else if (p_strProductName.Contains("PowerPoint") || p_strProductName.Contains("PPTX"))
                {
                    MsPowerPointInstance.WindowState = PPT.PpWindowState.ppWindowMaximized;
                    f_ptrMsOfficeHandle = m_ptrPptHandle;
                }
                else if (p_strProductName.Contains("Word") || p_strProductName.Contains("DOCX"))
                {
                    MsWordInstance.WindowState = Word.WdWindowState.wdWindowStateMaximize;
                    f_ptrMsOfficeHandle = m_ptrWordHandle;
                }

                // Runs the window calls on the WPF application's dispatcher thread and blocks
                // until they finish; this needs a running WPF Application.
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    // Handle is this control's window, so after this the Office window is drawn
                    // inside the control.
                    SetParent(f_ptrMsOfficeHandle, Handle);
                    // The style is read, changed bit by bit and written back, so bits not cleared
                    // below keep their current values.
                    f_intLngStyle = GetWindowLong(f_ptrMsOfficeHandle, (int)GWL.STYLE);
                    f_intLngStyle &= ~0x00C00000; // removes window caption.
                    f_intLngStyle &= ~0x00040000; // removes sizing control, i.e. resizable edge
                    f_intLngStyle &= ~0x00080000; // removes system menu, i.e. minimize, restore, close, etc.
                    f_intLngStyle &= ~0x00020000; // removes minimize button
                    f_intLngStyle &= ~0x00010000; // removes maximize button.
                    f_intLngStyle &= ~0x00040000; // removes sizable border
                    // Writes the modified style; the frame change only shows after the
                    // SetWindowPos call below.
                    SetWindowLong(f_ptrMsOfficeHandle, (int)GWL.STYLE, (int)f_intLngStyle);
                    // Greys out the system menu's Minimize item (SC_MINIMIZE, MF_GRAYED).
                    EnableMenuItem(GetSystemMenu(f_ptrMsOfficeHandle, false), 0xF020, 0x00000001);
                    // Moves the window to the control's top-left corner and gives it the control's
                    // current size.
                    SetWindowPos(f_ptrMsOfficeHandle, new IntPtr(0), 0, 0, Width, Height, 0x0020);
                    // Sends these keys to the window that has focus and waits until they are
                    // processed.
                    SendKeys.SendWait("1{BACKSPACE}{ESC}");
                }));
            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// Dispatches to the product-specific open method; two exception messages are passed on to
        /// the caller, and every other exception is only logged.
        /// </summary>
        public void OpenFile(string p_strFileName)
        {
            try
            {
                // Product name is read from configuration on each check, so the branch follows the
                // current setting rather than the one used when the application was started.
                if (ConfigurationSettings.GetProductName().Contains("Excel") || ConfigurationSettings.GetProductName().Contains("XLSX"))
                    OpenWorkbook(p_strFileName);
                else if (ConfigurationSettings.GetProductName().Contains("PowerPoint") || ConfigurationSettings.GetProductName().Contains("PPTX"))
                    OpenPresentation(p_strFileName);
                else if (ConfigurationSettings.GetProductName().Contains("Word") || ConfigurationSettings.GetProductName().Contains("DOCX"))
                    OpenDocument(p_strFileName);
            }
            catch (Exception ex) when (ex.Message.Contains("An error was encountered while generating a preview."))
            {
                // These messages are passed to the caller so it can report a corrupt or
                // unpreviewable file instead of an empty preview.
                throw ex;
            }
            catch (Exception ex) when (ex.Message.Contains("File Highly Corrupt"))
            {
                throw ex;
            }
            catch (Exception ex)
            {
                // Any other failure leaves the control without a loaded file and the caller is not
                // told.
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// Opens the workbook with a password, sets the workbook password, protects every sheet
        /// against selection and saves it; if any of that fails, it reopens the file with default
        /// arguments, and if that also fails it throws "File Highly Corrupt".
        /// </summary>
        public void OpenWorkbook(string p_strFileName)
        {
            try
            {
                // Quits any previous Excel instance first; that resets m_boolInitialized, so the
                // check below always starts a new, embedded application.
                CloseProduct(ConfigurationSettings.GetProductName());
                if (!m_boolInitialized)
                    Initialize(ConfigurationSettings.GetProductName(), true);

                WorkBooks = MsExcelInstance.Workbooks;
                try
                {
                    // Third argument false opens the file writable, which the Save calls below
                    // need; the fifth argument is the open password.
                    WorkBook = WorkBooks.Open(p_strFileName,
                        Missing.Value,
                        false,
                        Missing.Value,
                        "<WORKBOOK_PASSWORD>",
                        Missing.Value, Missing.Value,
                        Missing.Value, Missing.Value, Missing.Value,
                        Missing.Value, Missing.Value, Missing.Value,
                        Missing.Value, Missing.Value);
                        // Sets the workbook password and writes it, along with the protection
                        // below, to the file on disk.
                        WorkBook.Password = "<WORKBOOK_PASSWORD>";
                        WorkBook.Save();
                    // Progress goes from 50 to 100 across the sheets; with no sheets the loop body
                    // never runs, so no division by zero occurs.
                    Excel.Sheets sheets = WorkBook.Worksheets;
                    int sheetCount = sheets.Count;
                    int i = 1;
                    foreach (Excel.Worksheet item in sheets)
                    {
                        // No cells can be selected, and Protect makes this setting take effect.
                        item.EnableSelection = Excel.XlEnableSelection.xlNoSelection;
                        item.Protect("<SHEET_PASSWORD>", Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value,
                        Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value,
                        Missing.Value, Missing.Value, Missing.Value);
                        // Integer maths with i used before it is incremented; for 4 sheets: i=1
                        // gives 200/8=25, /2=12, reported 62; i=4 gives 800/8=100, /2=50, reported
                        // 100.
                        int pctDone = (((i++) * 200 / (sheetCount * 2)) / 2);
                        OnProgressUpdate(50 + pctDone);
                    }
                    // Second save stores the sheet protection after the loop has changed every
                    // sheet.
                    WorkBook.Save();
                }
                catch (Exception)
                {
                    // Fallback for any failure above, such as a wrong password or a save failure:
                    // the partly opened workbook is released and the file is opened with every
                    // argument defaulted.
                    try
                    {
                        if (WorkBook != null)
                            Marshal.ReleaseComObject(WorkBook);
                        // Defaults mean no password and no read-only flag, so a workbook with its
                        // own open password can fail here and be reported as corrupt.
                        WorkBook = WorkBooks.Open(p_strFileName,
                        Missing.Value,
                        Missing.Value,
                        Missing.Value,
                        Missing.Value,
                        Missing.Value,
                        Missing.Value,
                        Missing.Value,
                        Missing.Value,
                        Missing.Value,
                        Missing.Value, Missing.Value, Missing.Value,
                        Missing.Value, Missing.Value);
                        // Same keystrokes as in ShowInControl, sent after the fallback open.
                        SendKeys.SendWait("1{BACKSPACE}{ESC}");
                    }
                    catch (Exception ex)
                    {
                        LogFile.Error(ex.Message);
                        LogFile.Error(ex.StackTrace);
                        // Replaces the real error with a fixed message that OpenFile and the catch
                        // below recognise and pass on.
                        throw new Exception("File Highly Corrupt");
                    }
                }
            }
            catch (Exception ex) when (ex.Message.Contains("File Highly Corrupt"))
            {
                // Only the corruption message escapes; other errors, including failures in
                // Initialize, are logged here.
                throw ex;
            }
            catch (Exception ex)
            {
                // Also reached when MsExcelInstance is null after a failed Initialize, which
                // leaves nothing open.
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// Closes any running PowerPoint instance, starts a fresh one embedded in this control, and
        /// opens the file read-only. Double-click and right-click in the preview are cancelled.
        /// </summary>
        public void OpenPresentation(string p_strFileName)
        {
            try
            {
                // Quitting the previous instance first means each preview runs in a new PowerPoint
                // process.
                CloseProduct(ConfigurationSettings.GetProductName());
                if (!m_boolInitialized)
                    Initialize(ConfigurationSettings.GetProductName(), true);

                Presentations = MsPowerPointInstance.Presentations;
                // Progress jumps to 50 before the open and to 100 after it; there are no steps in
                // between.
                OnProgressUpdate(50);
                try
                {
                    Presentation = Presentations.Open(p_strFileName, Office.MsoTriState.msoTrue, Office.MsoTriState.msoFalse, Office.MsoTriState.msoTrue);
                }
                catch (Exception ex)
                {
                    LogFile.Error(ex.Message);
                    LogFile.Error(ex.StackTrace);
                    throw new Exception("File Highly Corrupt");
                }
                // Handlers are attached after a successful open; since each open uses a new
                // application, handlers are not stacked on one instance.
                MsPowerPointInstance.WindowBeforeDoubleClick += MsPowerPointInstance_WindowBeforeDoubleClick;
                MsPowerPointInstance.WindowBeforeRightClick += MsPowerPointInstance_WindowBeforeRightClick;
                OnProgressUpdate(100);
            }
            catch (Exception ex) when (ex.Message.Contains("File Highly Corrupt"))
            {
                throw ex;
            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// Closes any running Word instance, starts a fresh one, opens the file read-only and
        /// embeds its window in this control. Double-click, right-click and selection in the
        /// preview are cancelled.
        /// </summary>
        public void OpenDocument(string p_strFileName)
        {
            try
            {
                // Closing resets m_boolInitialized, so Initialize below always runs for the new
                // Word instance.
                CloseProduct(ConfigurationSettings.GetProductName());
                // Word's window exists only with a document, so the document is opened before
                // Initialize reads its windows and handle.
                MsWordInstance = (Word.Application)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("000209FF-0000-0000-C000-000000000046")));
                Documents = MsWordInstance.Documents;
                try
                {
                    // Any open failure is turned into "File Highly Corrupt", which OpenFile passes
                    // to its caller.
                    Document = Documents.Open(p_strFileName, Missing.Value, true,
                        Missing.Value, Missing.Value, Missing.Value, Missing.Value,
                        Missing.Value, Missing.Value, Missing.Value, Missing.Value,
                        Missing.Value, Missing.Value, Missing.Value, Missing.Value);
                }
                catch (Exception ex)
                {
                    LogFile.Error(ex.Message);
                    LogFile.Error(ex.StackTrace);
                    throw new Exception("File Highly Corrupt");
                }
                OnProgressUpdate(50);
                // The handle comes from the document's active window, so it exists only after a
                // successful open; Initialize and ShowInControl read it.
                m_ptrWordHandle = new IntPtr(Document.ActiveWindow.Hwnd);
                if (!m_boolInitialized)
                    Initialize(ConfigurationSettings.GetProductName(), true);

                // Attached after embedding; each handler cancels or undoes the user action,
                // keeping the preview passive.
                MsWordInstance.WindowBeforeDoubleClick += MsWordInstance_WindowBeforeDoubleClick;
                MsWordInstance.WindowBeforeRightClick += MsWordInstance_WindowBeforeRightClick;
                MsWordInstance.WindowSelectionChange += MsWordInstance_WindowSelectionChange;
                OnProgressUpdate(100);
            }
            catch (Exception ex) when (ex.Message.Contains("File Highly Corrupt"))
            {
                throw ex;
            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// Setting Cancel to true stops PowerPoint's default double-click action; the right-click
        /// handler below does the same for the context menu.
        /// </summary>
        private void MsPowerPointInstance_WindowBeforeDoubleClick(PPT.Selection Sel, ref bool Cancel)
        {
            Cancel = true;
        }

        private void MsPowerPointInstance_WindowBeforeRightClick(PPT.Selection Sel, ref bool Cancel)
        {
            Cancel = true;
        }

        /// <summary>
        /// Same pattern for Word: cancelling the double-click and right-click defaults.
        /// </summary>
        private void MsWordInstance_WindowBeforeDoubleClick(Word.Selection Sel, ref bool Cancel)
        {
            Cancel = true;
        }

        private void MsWordInstance_WindowBeforeRightClick(Word.Selection Sel, ref bool Cancel)
        {
            Cancel = true;
        }

        /// <summary>
        /// Runs on every selection change in the Word window and calls EscapeKey on the new
        /// selection.
        /// </summary>
        private void MsWordInstance_WindowSelectionChange(Word.Selection Sel)
        {
            Sel.EscapeKey();
        }

        /// <summary>
        /// Closes only the open file; the application keeps running and stays embedded, unlike
        /// CloseProduct, which also quits it.
        /// </summary>
        public void CloseFile()
        {
            if (ConfigurationSettings.GetProductName().Contains("Excel") || ConfigurationSettings.GetProductName().Contains("XLSX"))
                CloseWorkbook();
            else if (ConfigurationSettings.GetProductName().Contains("PowerPoint") || ConfigurationSettings.GetProductName().Contains("PPTX"))
                ClosePresentation();
            else if (ConfigurationSettings.GetProductName().Contains("Word") || ConfigurationSettings.GetProductName().Contains("DOCX"))
                CloseDocument();
        }

        /// <summary>
        /// Quits the application for the given product and resets the shared state; errors are
        /// logged so an open can go on after a failed close.
        /// </summary>
        private void CloseProduct(string p_strProductName)
        {
            try
            {
                if (p_strProductName.Contains("Excel") || p_strProductName.Contains("XLSX"))
                {
                    CloseExcel();
                }
                else if (p_strProductName.Contains("PowerPoint") || p_strProductName.Contains("PPTX"))
                {
                    ClosePowerPoint();
                }
                else if (p_strProductName.Contains("Word") || p_strProductName.Contains("DOCX"))
                {
                    CloseWord();
                }
            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// Close runs only when a workbook exists; the finally block always releases the COM
        /// reference and clears the property, even if Close failed.
        /// </summary>
        private void CloseWorkbook()
        {
            try
            {
                try
                {
                    if (WorkBook != null)
                    {
                        WorkBook?.Close(Missing.Value, Missing.Value, Missing.Value);
                    }
                }
                catch (Exception ex)
                {
                    LogFile.Error(ex.Message);
                    LogFile.Error(ex.StackTrace);
                }
            }
            finally
            {
                if (WorkBook != null)
                    Marshal.ReleaseComObject(WorkBook);
                WorkBook = null;
            }
        }

        /// <summary>
        /// Same close-then-release pattern for the presentation; the null-conditional call skips
        /// Close when nothing is open.
        /// </summary>
        private void ClosePresentation()
        {
            try
            {
                try
                {
                    Presentation?.Close();
                }
                catch (Exception ex)
                {
                    LogFile.Error(ex.Message);
                    LogFile.Error(ex.StackTrace);
                }
            }
            finally
            {
                if (Presentation != null)
                    Marshal.ReleaseComObject(Presentation);
                Presentation = null;
            }
        }

        /// <summary>
        /// Casts to _Document to call Close; the early return for a null document still runs the
        /// finally block, where nothing is released.
        /// </summary>
        private void CloseDocument()
        {
            try
            {
                try
                {
                    if (Document == null)
                        return;
                    else
                        (Document as Word._Document).Close(Missing.Value, Missing.Value, Missing.Value);
                }
                catch (Exception ex)
                {
                    LogFile.Error(ex.Message);
                    LogFile.Error(ex.StackTrace);
                }
            }
            finally
            {
                if (Document != null)
                    Marshal.ReleaseComObject(Document);
                Document = null;
            }
        }

        /// <summary>
        /// Full Excel shutdown: close and release the workbook objects, quit and release the
        /// application, then make sure the process ends. Each stage has its own try block, so a
        /// failure in one does not skip the others.
        /// </summary>
        internal void CloseExcel()
        {
            try
            {
                try
                {
                    if (WorkBook != null)
                    {
                        WorkBook.Close(Missing.Value, Missing.Value, Missing.Value);
                    }
                }
                catch (Exception ex)
                {
                    LogFile.Error("AxComponent :: CloseWbk : " + ex.Message);
                }
            }
            finally
            {
                // The collection and the workbook are released separately because each is its own
                // COM reference.
                if (WorkBooks != null)
                    Marshal.ReleaseComObject(WorkBooks);
                if (WorkBook != null)
                    Marshal.ReleaseComObject(WorkBook);
            }

            try
            {
                if (MsExcelInstance != null)
                {
                    MsExcelInstance.Quit();
                    Marshal.ReleaseComObject(MsExcelInstance);
                    // Collecting and waiting for finalizers releases any leftover COM wrappers,
                    // which lets the Office process exit after Quit.
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    // Waits at most 100 ms for the process to exit; the Kill below ends it if it
                    // is still running after that.
                    SpawnedProcess.WaitForExit(100);
                }
            }
            catch (Exception ex)
            {
                LogFile.Error("AxComponent :: CloseOffice : " + ex.Message);
            }

            WorkBook = null;
            WorkBooks = null;
            MsExcelInstance = null;

            // Last step if Quit did not end the process; HasExited is checked first because
            // killing an exited process throws.
            if (SpawnedProcess != null)
                if (!SpawnedProcess.HasExited)
                    SpawnedProcess.Kill();

            // Restores the culture saved by Initialize.
            if (ThreadCulture != null)
                Thread.CurrentThread.CurrentCulture = ThreadCulture;

            // Clearing this makes the next open start a new application through Initialize.
            m_boolInitialized = false;
        }

        /// <summary>
        /// Same shutdown order as CloseExcel, applied to PowerPoint objects.
        /// </summary>
        internal void ClosePowerPoint()
        {
            try
            {
                try
                {
                    if (Presentation != null)
                    {
                        Presentation.Close();
                    }
                }
                catch (Exception ex)
                {
                    LogFile.Error("AxComponent :: ClosePowerPt : " + ex.Message);
                }
            }
            finally
            {
                if (Presentations != null)
                    Marshal.ReleaseComObject(Presentations);
                if (Presentation != null)
                    Marshal.ReleaseComObject(Presentation);
            }

            try
            {
                if (MsPowerPointInstance != null)
                {
                    MsPowerPointInstance.Quit();
                    Marshal.ReleaseComObject(MsPowerPointInstance);
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    SpawnedProcess.WaitForExit(100);
                }
            }
            catch (Exception ex)
            {
                LogFile.Error("AxComponent :: CloseOffice : " + ex.Message);
            }

            Presentation = null;
            Presentations = null;
            MsPowerPointInstance = null;
            if (SpawnedProcess != null)
                if (!SpawnedProcess.HasExited)
                    SpawnedProcess.Kill();
            if (ThreadCulture != null)
                Thread.CurrentThread.CurrentCulture = ThreadCulture;
            m_boolInitialized = false;
        }

        /// <summary>
        /// Same shutdown order as CloseExcel for Word; Quit takes the three optional arguments as
        /// defaults.
        /// </summary>
        internal void CloseWord()
        {
            try
            {
                try
                {
                    if (Document != null)
                    {
                        Document.Close(Missing.Value, Missing.Value, Missing.Value);
                    }
                }
                catch (Exception ex)
                {
                    LogFile.Error("AxComponent :: CloseDocument : " + ex.Message);
                }
            }
            finally
            {
                if (Documents != null)
                    Marshal.ReleaseComObject(Documents);
                if (Document != null)
                    Marshal.ReleaseComObject(Document);
            }

            try
            {
                if (MsWordInstance != null)
                {
                    MsWordInstance.Quit(Missing.Value, Missing.Value, Missing.Value);
                    Marshal.ReleaseComObject(MsWordInstance);
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    SpawnedProcess.WaitForExit(100);
                }
            }
            catch (Exception ex)
            {
                LogFile.Error("AxComponent :: CloseOffice_Word : " + ex.Message);
            }

            Document = null;
            Documents = null;
            MsWordInstance = null;
            if (SpawnedProcess != null)
                if (!SpawnedProcess.HasExited)
                    SpawnedProcess.Kill();
            if (ThreadCulture != null)
                Thread.CurrentThread.CurrentCulture = ThreadCulture;
            m_boolInitialized = false;
        }

        /// <summary>
        /// When the control's window is destroyed, the configured product is quit so its process
        /// does not outlive the preview.
        /// </summary>
        private void ObjectHolder_HandleDestroyed(object sender, EventArgs e)
        {
            CloseProduct(ConfigurationSettings.GetProductName());
        }

        /// <summary>
        /// Keeps the embedded window the same size as the control; only Excel and PowerPoint are
        /// handled here, so a Word window keeps the size set in ShowInControl.
        /// </summary>
        private void ObjectHolder_Resize(object sender, EventArgs e)
        {
            try
            {
                if (ConfigurationSettings.GetProductName().Contains("Excel") || ConfigurationSettings.GetProductName().Contains("XLSX"))
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        // A zero handle means no Excel window has been embedded yet, so the resize
                        // is skipped.
                        if (m_ptrExcelHandle != IntPtr.Zero)
                            SetWindowPos(m_ptrExcelHandle, new IntPtr(0), 0, 0, Width, Height, 0x0010);
                    }));
                }
                else if (ConfigurationSettings.GetProductName().Contains("PowerPoint") || ConfigurationSettings.GetProductName().Contains("PPTX"))
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        if (m_ptrPptHandle != IntPtr.Zero)
                            SetWindowPos(m_ptrPptHandle, new IntPtr(0), 0, 0, Width, Height, 0x0010);
                    }));
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion Common Methods

        #region Other Methods

        /// <summary>
        /// Raises the static progress event synchronously on the calling thread.
        /// </summary>
        void OnProgressUpdate(int p_percentage)
        {
            PreviewProgressChanged(p_percentage);
        }
        #endregion Other Methods



        #endregion Methods

        #region Auto Generated

        /// <summary>
        /// Disposes only the designer's component container; the Office application is shut down
        /// from HandleDestroyed, not here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        #endregion Auto Generated
    }
}
