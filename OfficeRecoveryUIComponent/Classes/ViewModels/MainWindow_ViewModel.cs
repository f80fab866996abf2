/*
 * Drives the main window: it loads the reader from OfficeReader.dll and builds the folder tree
 * from the reader's found events. It runs repair and save on a pool thread behind a modal progress
 * window, and shows previews. Because reader jobs run on that pool thread, each event handler
 * moves onto the UI thread before it touches FolderTree or the progress window. Until
 * InitializeUIFramework succeeds, m_Reader stays null and repair, save and preview return at once.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Xps.Packaging;
using Common;
using OfficeRecoveryUIComponent.Classes.Tree_FolderView;
using OfficeRecoveryUIComponent.Command;
using OfficeRecoveryUIComponent.Manager.Office;
using OfficeRecoveryUIComponent.Reader.Manager;
using OfficeRecoveryUIComponent.View;
using PrinoVex.Office.IOffice;
using PrinoVex.Office.Params;
using UIFrameworkUtils.Views;

namespace OfficeRecoveryUIComponent.Classes.ViewModels
{
    /// <summary>
    /// Raised when the user asks to close the program; MainWindow answers with OnClosing.
    /// </summary>
    public delegate void ApplicationClosing(CancelEventArgs p_args);

    /// <summary>
    /// The main window's state and jobs: the reader, the tree of repaired files, and the commands
    /// of the main tab (add, save, prerequisites, about, close).
    /// </summary>
    internal class MainWindow_ViewModel
    {
        /// <summary>The reader's own key: the handshake between the program and OfficeReader.dll.</summary>
        private const string READER_KEY = "{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}";

        /// <summary>
        /// Stays null when loading fails, which turns the reader-based commands into no-ops.
        /// </summary>
        private IOfficeReader m_Reader;
        private bool m_boolDemoVersion;

        /// <summary>The XPS document the document viewer shows; it stays open while it is shown.</summary>
        private XpsDocument m_XpsPreview;

        /// <summary>The progress window of the running repair or save, which the reader's progress updates.</summary>
        private ProgressView m_ProgressView;

        /// <summary>
        /// Set by the constructor, so it refers to the most recently built view model.
        /// </summary>
        public static MainWindow_ViewModel MainWindow_VMInstance { get; private set; }

        /// <summary>The folders of repaired files, each holding its files.</summary>
        public ObservableCollection<Tree_DataModel> FolderTree { get; } = new ObservableCollection<Tree_DataModel>();

        /// <summary>
        /// True without a valid licence. Setting it sets ConfigurationSettings.m_boolIsDemoVersion,
        /// which the preview handlers read.
        /// </summary>
        public bool DemoVersion
        {
            get { return m_boolDemoVersion; }
            set
            {
                m_boolDemoVersion = value;
                ConfigurationSettings.m_boolIsDemoVersion = value;
            }
        }

        public event ApplicationClosing ApplicationClosed;

        /// <summary>
        /// Each getter builds a new relay on every read. The relays carry no state of their own.
        /// </summary>
        public ICommand AddCommand => new CommandRelay(p => AddFiles());
        public ICommand SaveCommand => new CommandRelay(p => SaveCheckedFiles());
        public ICommand PrerequisitesCommand => new CommandRelay(p => ShowPrerequisites());
        public ICommand AboutCommand => new CommandRelay(p => ShowAbout());
        public ICommand CloseCommand => new CommandRelay(p => ApplicationClosed?.Invoke(new CancelEventArgs()));

        public MainWindow_ViewModel()
        {
            // Starts in demo mode, so the preview handlers see the flag until something clears it.
            DemoVersion = true;
            MainWindow_VMInstance = this;
        }

        /// <summary>
        /// Loads the reader from OfficeReader.dll beside the program and subscribes to its events.
        /// </summary>
        public void InitializeUIFramework()
        {
            // READER_KEY goes to the factory as its argument. The reader checks it and refuses any
            // key but its own.
            OfficeReaderParams objParams = new OfficeReaderParams
            {
                DllPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OfficeReader.dll"),
                FactoryclassName = "OfficeReaderFactory",
                Parameters = new object[] { READER_KEY },
                RepairType = OfficeParams.RepairType.ADVANCED
            };
            m_Reader = new OfficeReaderManager().GetOfficeReader(objParams);
            // On failure the error is logged and no events are subscribed. Later commands see the
            // null reader and return.
            if (m_Reader == null)
            {
                LogFile.Error("The reader could not be loaded from " + objParams.DllPath);
                return;
            }
            m_Reader.eventFolderFound += Reader_FolderFound;
            m_Reader.eventFileFound += Reader_FileFound;
            m_Reader.eventProgress += Reader_Progress;
        }

        private static void OnUIThread(Action p_action)
        {
            // Invoke waits for the UI thread, so the reader's thread blocks until each handler
            // finishes. Events therefore land in the order they were raised.
            System.Windows.Application.Current.Dispatcher.Invoke(p_action);
        }

        private void Reader_FolderFound(OfficeFolder p_objFolder)
        {
            OnUIThread(() =>
            {
                // Folders are matched by name only, so two folders that share a FolderName under
                // different parents merge into one node.
                if (!FolderTree.Any(f => f.ParentFolderName == p_objFolder.FolderName))
                    FolderTree.Add(new Tree_DataModel { ParentFolderName = p_objFolder.FolderName, FolderInfo = p_objFolder });
            });
        }

        private void Reader_FileFound(OfficeFile p_objFile)
        {
            OnUIThread(() =>
            {
                // A file whose ParentFolder is null, or whose folder event has not arrived yet, is
                // dropped. The folder event must come first.
                Tree_DataModel folder = FolderTree.FirstOrDefault(f => f.ParentFolderName == p_objFile.ParentFolder?.FolderName);
                if (folder == null)
                    return;
                TreeItem item = new TreeItem { Name = p_objFile.FileName, FileInfo = p_objFile };
                // Links the item to its folder before adding it, so that Tree_ItemHelper can pass
                // check state between them.
                Tree_ItemHelper.SetParent(item, folder);
                folder.ItemList.Add(item);
            });
        }

        private void Reader_Progress(ProgressUpdateEventArgs p_args)
        {
            OnUIThread(() =>
            {
                // Progress that arrives while no progress window is open is ignored.
                if (m_ProgressView == null)
                    return;
                // An empty path keeps the file name shown by the previous update.
                if (!string.IsNullOrEmpty(p_args.FilePath))
                    m_ProgressView.ModelReference.ProgressItem = p_args.FilePath;
                // Clamped to the bar's range: 130 becomes 100, and -5 becomes 0.
                m_ProgressView.ModelReference.ProgressPercentage = Math.Max(0, Math.Min(100, p_args.Pecentage));
            });
        }

        /// <summary>
        /// Runs a reader job off the UI thread while the progress window shows; its Stop runs p_stop.
        /// </summary>
        private void RunWithProgress(string p_strStatus, Action p_job, Action p_stop)
        {
            string strProduct = ConfigurationSettings.GetProductName();
            m_ProgressView = new ProgressView(ConfigurationSettings.GetThemeColor(strProduct), ConfigurationSettings.m_strTextColor, strProduct);
            m_ProgressView.ModelReference.LblStatus = p_strStatus;
            // The window's Stop button calls the reader's matching Stop method, e.g. StopRepair.
            m_ProgressView.ProcessStopped += sender => p_stop();
            // The field is cleared once ShowDialog returns, so the closure keeps its own reference
            // to the window it must close.
            ProgressView objView = m_ProgressView;
            Task.Run(() =>
            {
                try
                {
                    // An exception is logged and swallowed, so the window below still closes.
                    p_job();
                }
                catch (Exception ex)
                {
                    LogFile.Error(ex.Message);
                    LogFile.Error(ex.StackTrace);
                }
                // This action reaches the UI thread only once ShowDialog is pumping messages, so
                // it cannot close the window before the window is shown.
                OnUIThread(() =>
                {
                    // Tag tells the window's Closing handler not to ask for a stop.
                    objView.Tag = "Done";
                    // The user may already have closed the window through Stop.
                    if (objView.IsVisible)
                        objView.Close();
                });
            });
            m_ProgressView.Owner = MainWindow.MainWindow_WindowInstance;
            // Blocks until the job ends or the user closes the window. The job runs on a pool
            // thread so that this loop stays responsive.
            m_ProgressView.ShowDialog();
            // From here on, late progress events are dropped.
            m_ProgressView = null;
        }

        /// <summary>Opens AddFile; when the user confirms, repairs the ticked files.</summary>
        private void AddFiles()
        {
            AddFile_ViewModel objModel = new AddFile_ViewModel();
            AddFile objDialog = new AddFile { DataContext = objModel, Owner = MainWindow.MainWindow_WindowInstance };
            // The ticked files are read when the dialog confirms, not when it opens.
            objDialog.eFilesAdded += () => RepairFiles(objModel.GetSelectedFiles());
            objDialog.ShowDialog();
        }

        private void RepairFiles(List<string> p_listFiles)
        {
            // An empty selection returns without opening a progress window.
            if (m_Reader == null || p_listFiles.Count == 0)
                return;
            // Always an advanced repair with no text extraction, whatever the caller picked.
            OfficeParams objParams = new OfficeParams { RepairFileList = p_listFiles, RepairMode = OfficeParams.RepairType.ADVANCED, ExtractText = false };
            RunWithProgress("Status : Repairing", () => m_Reader.RepairFile(objParams), m_Reader.StopRepair);
        }

        /// <summary>The files ticked in the tree.</summary>
        private List<TreeItem> GetCheckedFiles()
        {
            // Comparing with true keeps only items that are fully checked.
            return FolderTree.SelectMany(folder => folder.ItemList).Where(item => Tree_ItemHelper.GetIsChecked(item) == true).ToList();
        }

        /// <summary>Asks for a folder and saves each ticked file into it.</summary>
        private void SaveCheckedFiles()
        {
            List<TreeItem> listFiles = GetCheckedFiles();
            // Returns before asking for a folder when nothing is ticked.
            if (m_Reader == null || listFiles.Count == 0)
                return;
            using (System.Windows.Forms.FolderBrowserDialog objDialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                if (objDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                    return;
                string strDestination = objDialog.SelectedPath;
                RunWithProgress("Status : Saving", () =>
                {
                    // Files are saved one after another on the worker thread. Stop calls the
                    // reader's StopExport.
                    foreach (TreeItem item in listFiles)
                        m_Reader.SaveFile(new SaveFileParams { File = item.FileInfo, DestinationPath = strDestination });
                }, m_Reader.StopExport);
            }
        }

        /// <summary>
        /// Previews the clicked file: Word's in the document viewer with its text beside it,
        /// Excel's and PowerPoint's in the embedded Office window.
        /// </summary>
        public void ClickPreview(object sender)
        {
            // Any element whose DataContext is a TreeItem can trigger a preview. Any other sender
            // returns.
            TreeItem item = (sender as FrameworkElement)?.DataContext as TreeItem;
            if (m_Reader == null || item?.FileInfo == null)
                return;
            OfficeFile objFile = item.FileInfo;
            // The reader prepares the repaired file for preview. When it returns false, nothing on
            // screen changes.
            if (!m_Reader.GetFileForPreview(objFile))
                return;

            MainWindow objWindow = MainWindow.MainWindow_WindowInstance;
            string strProduct = ConfigurationSettings.GetProductName();
            // The preview path is chosen by the product name, not by the file's extension.
            if (strProduct.Contains("Word") || strProduct.Contains("DOCX"))
            {
                // Detaches the viewer before closing the previous XPS package, so the viewer never
                // shows a closed document.
                objWindow.documentViewer.Document = null;
                m_XpsPreview?.Close();
                // For example, C:\x\Report.docx becomes C:\x\Report.xps, next to the repaired
                // file. Aspose.Words chooses the output format from that extension.
                string strXpsFile = Path.ChangeExtension(objFile.RepairedFilePath, ".xps");
                new Aspose.Words.Document(objFile.RepairedFilePath).Save(strXpsFile);
                // Kept open in m_XpsPreview while shown, and closed at the next Word preview.
                m_XpsPreview = new XpsDocument(strXpsFile, FileAccess.Read);
                objWindow.documentViewer.Document = m_XpsPreview.GetFixedDocumentSequence();
                // When no text file exists, the text pane keeps whatever it showed before.
                if (File.Exists(objFile.ExtractedTextPath))
                    objWindow.richTextBox.Document = new FlowDocument(new Paragraph(new Run(File.ReadAllText(objFile.ExtractedTextPath))));
            }
            else
            {
                // Excel and PowerPoint files open in the hosted Office control.
                MainWindow.Obj_AxObjectHolder.OpenFile(objFile.RepairedFilePath);
            }
        }

        /// <summary>Shows what the program needs and whether this computer has it.</summary>
        private void ShowPrerequisites()
        {
            // Every Status is worked out once, when the list is built.
            List<RequisiteItems> listRows = new List<RequisiteItems>
            {
                new RequisiteItems { TaskItem = "Access to File System", Status = HasFileSystemAccess() },
                new RequisiteItems { TaskItem = "Word Installed", Status = ConfigurationSettings.CheckForOfficeInstallation("Word") },
                new RequisiteItems { TaskItem = "Excel Installed", Status = ConfigurationSettings.CheckForOfficeInstallation("Excel") },
                new RequisiteItems { TaskItem = "PowerPoint Installed", Status = ConfigurationSettings.CheckForOfficeInstallation("PowerPoint") }
            };
            new Prerequisites { DataContext = listRows, Owner = MainWindow.MainWindow_WindowInstance }.ShowDialog();
        }

        private static bool HasFileSystemAccess()
        {
            try
            {
                // A new GUID as the file name avoids clashing with any file already in the temp
                // folder.
                string strProbe = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
                File.WriteAllText(strProbe, string.Empty);
                File.Delete(strProbe);
                return true;
            }
            catch (Exception)
            {
                // Any failure to write or delete counts as no access.
                return false;
            }
        }

        private void ShowAbout()
        {
            string strProduct = ConfigurationSettings.GetProductName();
            // The version comes from this program's assembly, not from the reader.
            string strVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            new AboutUs(strProduct, strVersion, ConfigurationSettings.GetAppInfoLink(), ConfigurationSettings.GetThemeColor(strProduct))
            {
                Owner = MainWindow.MainWindow_WindowInstance
            }.ShowDialog();
        }
    }
}
