/*
 * Runs the main window of a document recovery and viewing app. The constructor refuses a second
 * running instance, builds and binds the view model, and sets demo or full mode from the product
 * name or the command line. It starts with the preview area replaced by a substitute image.
 * Double-clicking an entry chooses the preview surface from the product name and from whether
 * Office is installed, then hands the entry to the view model. Closing asks for confirmation,
 * closes Excel or PowerPoint through the ActiveX holder, and deletes each file's temporary folders
 * on a background worker before shutdown. Static helpers read app settings from a protected
 * appSettings section and share m_keyValueCollection.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using OfficeRecoveryUIComponent.Classes.ViewModels;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using Common;
using UIFrameworkUtils.Classes;
using UIFrameworkUtils.Customizations;
using OfficeRecoveryUIComponent.Classes.Tree_FolderView;
using System.Diagnostics;
using OfficeRecoveryUIComponent.AxContainer;
using UIFrameworkUtils.Views;
using System.Windows.Forms;
using System.Reflection;
using System.Security.AccessControl;
using System.Security.Principal;
using SysStartUpHelper;
using System.Configuration;
using System.Printing;
using System.Drawing.Printing;
using System.Windows.Input;

using UIRibbon = System.Windows.Controls.Ribbon;

using UIWindow = System.Windows.Window;
using System.Collections.ObjectModel;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using Microsoft.Win32;

namespace OfficeRecoveryUIComponent
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : UIWindow
    {

        /// <summary>
        /// Static so other code can reach the ActiveX host through Obj_AxObjectHolder; it stays
        /// null until the constructor copies controlActiveXHolder into it after
        /// InitializeComponent.
        /// </summary>
        private static ObjectHolder m_objAxObjectHolder = null;

        /// <summary>
        /// Property to Get Axobjectholder Instance
        /// </summary>
        public static ObjectHolder Obj_AxObjectHolder
        {
            get => m_objAxObjectHolder;
            set { }
        }


        /// <summary>
        /// Memeber holding a bool to indicate if the pre-activation popup btn is enabled in demo/Pro mode.
        /// </summary>
        public static bool PreActivatedbtn = false;

        /// <summary>
        /// Shared by GetSettingValue and decryptConfigSection: each lookup replaces it, and its
        /// Count decides whether GetSettingValue reads a key at all.
        /// </summary>
        public static KeyValueConfigurationCollection m_keyValueCollection = new KeyValueConfigurationCollection();
        /// <summary>
        /// Assigned as the constructor's last step, so MainWindow_WindowInstance is null while the
        /// constructor runs and before the window exists.
        /// </summary>
        private static MainWindow m_SelfReference = null;

        private MainWindow_ViewModel m_Model;

        /// <summary>
        /// Property to get Mainwindow reference for associating the window while showing dailog boxes
        /// </summary>
        public static MainWindow MainWindow_WindowInstance
        {
            get => m_SelfReference;
        }

        #region Initialization
        /// <summary>
        /// The order matters: the instance check runs before any UI is built, named controls exist
        /// only after InitializeComponent, and the demo check runs before InitializeUIFramework.
        /// </summary>
        public MainWindow()
        {
            m_Model = null;
            IsInstanceAlreadyRunning();
            //Pre-populating  suppressed to be viewed by user.
            System.Threading.Thread.Sleep(2000);
            InitializeComponent();
            m_Model = new MainWindow_ViewModel();
            // Closing requested by the view model goes through the same confirmation path as
            // closing the window.
            m_Model.ApplicationClosed += OnClosing;
            this.DataContext = m_Model;
           
            // controlActiveXHolder is created by InitializeComponent, so this copy can't move
            // above that call.
            m_objAxObjectHolder = controlActiveXHolder;

            // Its return value is ignored here; it sets the view model's DemoVersion and the
            // enabled state of BtnReactivate.
            CheckIfProductIsDemoVersion(m_Model);
            //Event handler registeration
            m_Model.InitializeUIFramework();
            // All previews start hidden behind the substitute image;
            // SetVisibilityOfDependentContent shows the right surface when an entry is first
            // double-clicked.
            documentViewer.Visibility = Visibility.Hidden;
            winFormHost.Visibility = Visibility.Hidden;
            DocViewSubstitute.Visibility = Visibility.Visible;


            m_SelfReference = this;
        }
        #endregion

        #region Bind
        /// <summary>
        /// Matches the product name with Contains, and the first matching branch wins, so a name
        /// holding both "Word" and "DOCX" takes the Word branch. When Office is installed,
        /// Word-type names show documentViewer, while Excel and PowerPoint types show the WinForms
        /// host with the ActiveX control. Otherwise it shows a warning image. p_boolAbortLoading
        /// tells the caller to stop before previewing.
        /// </summary>
        private void SetVisibilityOfDependentContent(string f_strProductName, out bool p_boolAbortLoading)
        {
            p_boolAbortLoading = false;
            if (ConfigurationSettings.CheckForOfficeInstallation(f_strProductName))
            {
                // An installed-Office name matching none of these branches leaves every visibility
                // unchanged.
                if (f_strProductName.Contains("Word") || f_strProductName.Contains("DOCX"))
                {
                    documentViewer.Visibility = Visibility.Visible;
                    // workaround to resolve issue related to multi-instance of trident & Viewport Controls.
                    DocViewSubstitute.Visibility = Visibility.Hidden;
                    winFormHost.Visibility = Visibility.Hidden;
                }
                else if (f_strProductName.Contains("Excel") || f_strProductName.Contains("XLSX"))
                {
                    documentViewer.Visibility = Visibility.Hidden;
                    DocViewSubstitute.Visibility = Visibility.Hidden;
                    // workaround to resolve issue related to multi-instance of trident & Viewport Controls.
                    winFormHost.Visibility = Visibility.Visible;
                    controlActiveXHolder.Visible = true;
                }
                else if (f_strProductName.Contains("PowerPoint") || f_strProductName.Contains("PPTX"))
                {
                    documentViewer.Visibility = Visibility.Hidden;
                    DocViewSubstitute.Visibility = Visibility.Hidden;
                    // workaround to resolve issue related to multi-instance of trident & Viewport Controls.
                    winFormHost.Visibility = Visibility.Visible;
                    controlActiveXHolder.Visible = true;
                }
            }
            else
            {
                documentViewer.Visibility = Visibility.Hidden;
                controlActiveXHolder.Visible = false;
                // Workaround to resolve issue related to multi-instance of trident & Viewport Controls.
                winFormHost.Visibility = Visibility.Hidden;
                Uri l_uriOfImage = null;

                if (f_strProductName.Contains("Word"))
                {
                    l_uriOfImage = new Uri("/PrinoVex Word Recovery;component/Images/InteropMissing.png", UriKind.Relative);
                }

                else if (f_strProductName.Contains("Excel"))
                {
                    l_uriOfImage = new Uri("/PrinoVex Excel Recovery;component/Images/InteropMissing_Excel.png", UriKind.Relative);
                    // Without Office, the Excel and PowerPoint previews can't be loaded, so the
                    // caller returns before ClickPreview; Word and the viewers still go on with
                    // the warning image shown.
                    p_boolAbortLoading = true;
                }
                else if (f_strProductName.Contains("PowerPoint"))
                {
                    l_uriOfImage = new Uri("/PrinoVex Powerpoint Recovery;component/Images/InteropMissing_PowerPoint.png", UriKind.Relative);
                    p_boolAbortLoading = true;
                }
                else if (f_strProductName.Contains("DOCX"))
                {
                    l_uriOfImage = new Uri("/PrinoVex DOCX Viewer;component/Images/docx-viewer-step-warning.png", UriKind.Relative);
                }
                else if (f_strProductName.Contains("XLSX"))
                {
                    l_uriOfImage = new Uri("/PrinoVex XLSX Viewer;component/Images/xlsx-viewer-step-warning.png", UriKind.Relative);
                }
                else if (f_strProductName.Contains("PPTX"))
                { 
                    l_uriOfImage = new Uri("/PrinoVex PPTX Viewer;component/Images/pptx-viewer-step-warning.png", UriKind.Relative);
                }

                DocViewSubstitute.Source = new System.Windows.Media.Imaging.BitmapImage(l_uriOfImage);
                DocViewSubstitute.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Compares each running process name exactly, so the argument must be the bare process
        /// name with no ".exe". The loop does not stop at the first match, and any enumeration
        /// error is logged and gives false.
        /// </summary>
        private bool IsOfficeProductRunning(string p_strOfficeProduct)
        {
            bool lRetValue = false;

            try
            {
                Process[] l_processes = Process.GetProcesses();

                foreach (Process l_process in l_processes)
                {
                    if (l_process.ProcessName == p_strOfficeProduct)
                    {
                        lRetValue = true;
                    }
                }
            }
            catch (Exception e)
            {
                LogFile.Error(e.Message);
                LogFile.Error(e.StackTrace);
            }

            return lRetValue;
        }

        /// <summary>
        /// To check multiple instances
        /// </summary>
        private void IsInstanceAlreadyRunning()
        {
            try
            {
                if (CheckIfAppRunning() == true)
                {
                    DialogBoxParams m_objParam = new DialogBoxParams();
                    m_objParam.Level = DialogBoxLevel.INFO;
                    m_objParam.Mode = DialogBoxType.OK;
                    // Shutdown is requested only when the alert returns true; a false result or an
                    // exception leaves the constructor to carry on.
                    if (DialogBox.ShowAlert(Strings.APP_ALREADY_RUNNING, m_objParam, ConfigurationSettings.GetThemeColor(ConfigurationSettings.GetProductName())
                                            , "#FFFFFF", ConfigurationSettings.GetProductName(), ""))
                    {
                        System.Windows.Application.Current.Shutdown();
                    }

                }
            }

            catch (Exception e)
            {
                LogFile.Error(e.Message);
                LogFile.Error(e.StackTrace);
            }
        }

        /// <summary>
        /// With a Yes answer, it closes the running Office app, lets the close go ahead, and shuts
        /// down once cleanup finishes. With No, it sets Cancel so the window stays open.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            DialogBoxParams params_Msg_Popup = new DialogBoxParams();
            params_Msg_Popup.Level = DialogBoxLevel.CONFIRM;
            params_Msg_Popup.Mode = DialogBoxType.YESNO;
            if (DialogBox.ShowAlert(Strings.EXIT_APPLICATION
                , params_Msg_Popup
                , ConfigurationSettings.GetThemeColor(ConfigurationSettings.GetProductName())
                , ConfigurationSettings.m_strTextColor, ConfigurationSettings.GetProductName(), ""))
            {
                if (ConfigurationSettings.GetProductName().Contains("Excel"))
                    Obj_AxObjectHolder.CloseExcel();
                else if (ConfigurationSettings.GetProductName().Contains("PowerPoint"))
                    Obj_AxObjectHolder.ClosePowerPoint();
                base.OnClosing(e);

                BackgroundWorker garbageCleanupWorker = new BackgroundWorker();
                garbageCleanupWorker.DoWork += F_workerGarbageCleaner_DoWork;
                // The program shuts down once the temporary folders are deleted, not before.
                garbageCleanupWorker.RunWorkerCompleted += (worker, completedArgs) => System.Windows.Application.Current.Shutdown();
                // The folder tree is passed as the worker argument and read on the worker thread,
                // where DoWork casts it back to the collection.
                garbageCleanupWorker.RunWorkerAsync(MainWindow_ViewModel.MainWindow_VMInstance.FolderTree);
            }
            else
            {
                e.Cancel = true;
                base.OnClosing(e);
            }
        }

        /// <summary>
        /// Deletes, recursively, each file's TemporaryLocation and PreviewMetaData folders where
        /// they exist. The inner catch keeps one failed delete from stopping the rest. The outer
        /// catch covers a failed cast or enumeration.
        /// </summary>
        private void F_workerGarbageCleaner_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                ObservableCollection<Tree_DataModel> f_folderTree = (ObservableCollection<Tree_DataModel>)e.Argument;
                foreach (Tree_DataModel itemFolder in f_folderTree)
                {
                    foreach (TreeItem itemFile in itemFolder.ItemList)
                    {
                        try
                        {
                            if (Directory.Exists(itemFile.FileInfo.TemporaryLocation))
                                Directory.Delete(itemFile.FileInfo.TemporaryLocation, true);

                            if (Directory.Exists(itemFile.FileInfo.PreviewMetaData))
                                Directory.Delete(itemFile.FileInfo.PreviewMetaData, true);
                        }
                        catch (System.Exception exception)
                        {
                            LogFile.Error("On Close Garbage Collector :: " + exception.Message);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogFile.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// The list of processes with the current name includes this one. For example, one match
        /// means no other instance and gives false, while two give true. Any error also counts as
        /// not running.
        /// </summary>
        private static bool CheckIfAppRunning()
        {
            bool lValue = false;

            try
            {
                String l_currentProcess = System.Diagnostics.Process.GetCurrentProcess().ProcessName;
                System.Diagnostics.Process[] l_currentRunningProcesses = System.Diagnostics.Process.GetProcessesByName(l_currentProcess);

                if (l_currentRunningProcesses.Length <= 1)
                    lValue = false;

                else
                    lValue = true;
            }
            catch (Exception)
            {
                lValue = false;
            }

            return lValue;
        }

        /// <summary>
        /// Returns 0 on success or -1 when the command line is too short or indexing fails. Names
        /// containing VIEWER_PRO or VIEWER decide the mode at once and skip the command line.
        /// VIEWER_PRO is tested first, so a name matching both counts as full.
        /// </summary>
        private int CheckIfProductIsDemoVersion(MainWindow_ViewModel p_Model)
        {
            try
            {
                if (ConfigurationSettings.GetProductName().Contains(Strings.VIEWER_PRO))
                {
                    p_Model.DemoVersion = false;
                    return 0;
                }
                else if (ConfigurationSettings.GetProductName().Contains(Strings.VIEWER))
                {
                    p_Model.DemoVersion = true;
                    return 0;
                }
                // args[0] is the executable path, so the token is args[1]; it is validated against
                // the "Product ID" setting and replaced with the result.
                string[] args = System.Environment.GetCommandLineArgs();
                try {
                    args[1] = SysStartUpHelper.ValidateParameters.ValidateJwtToken(args[1], GetSettingValue("Product ID"));
                } catch(System.Exception) {
                    Common.LogFile.Error("Function Name" + "Main" + "Product Id key is not present in config file");
                    // If the token is missing, the assignment above throws and this guard skips
                    // the reset; the length check below then returns -1.
                    if (args.Length > 1)
                        args[1] = string.Empty;
                }

                if (args.Length < 3)
                    return -1;

                // For example, arguments "FULL" and "100" give "FULL 100", which selects full mode
                // with reactivation enabled.
                var product_string = args[1] + " " + args[2];

                if (product_string == "FULL 100" || ConfigurationSettings.GetProductName().Contains(Strings.VIEWER_PRO))
                {
                    p_Model.DemoVersion = false;
                    BtnReactivate.IsEnabled = true;
                }
                else if (product_string == "FULL 101")
                {
                    p_Model.DemoVersion = false;
                    // Marks the pre-activated case, which later keeps BtnReactivate disabled even
                    // if the pre-activation file exists.
                    PreActivatedbtn = true;
                    DialogBoxParams Msg_Popup = new DialogBoxParams();
                    Msg_Popup.Level = DialogBoxLevel.ERROR;
                    Msg_Popup.Mode = DialogBoxType.OK;
                    BtnReactivate.IsEnabled = false;
                }
                else if (product_string == "DEMO 100" || ConfigurationSettings.GetProductName().Contains(Strings.VIEWER))
                {
                    p_Model.DemoVersion = true;
                    BtnReactivate.IsEnabled = false;
                }
                else
                {
                    // Any other combination asks the application to shut down.
                    System.Windows.Application.Current.Shutdown(); //NOSONAR
                }

                //Enable re-activation for full version when the pre-activation file is present
                if (!p_Model.DemoVersion && File.Exists(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\pad.pcf") && !PreActivatedbtn)
                {
                    // Only full mode with the pre-activation file beside the executable, and
                    // outside the "FULL 101" case, keeps reactivation enabled.
                    BtnReactivate.IsEnabled = true;
                }
                else
                {
                    // This overrides the earlier enable set by "FULL 100" when the pre-activation
                    // file is absent.
                    BtnReactivate.IsEnabled = false;
                }
            }
            catch (System.IndexOutOfRangeException) { return -1; }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }

            return 0;
        }
        #endregion

        private void CheckBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
           

            try
            {
                // Filled by SetVisibilityOfDependentContent, which also switches the preview
                // surfaces before the preview is requested.
                bool boolAbortLoading = false;

                SetVisibilityOfDependentContent(ConfigurationSettings.GetProductName(), out boolAbortLoading);

                if (boolAbortLoading)
                    return;//stop  execution unintentionally crashing

                m_Model.ClickPreview(sender);
            }

            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
        }

        private void richTextBox_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // In demo mode, marking these commands handled stops copy, cut, paste and print. This
            // reads ConfigurationSettings.m_boolIsDemoVersion, not the view model's DemoVersion.
            if ((e.Command == ApplicationCommands.Copy ||
                e.Command == ApplicationCommands.Cut ||
                e.Command == ApplicationCommands.Paste ||
                e.Command == ApplicationCommands.Print) && ConfigurationSettings.m_boolIsDemoVersion)
            {
                // Handle Event
                e.Handled = true;
            }
        }
        private void tabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void tabPreviewControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void winFormHost_ChildChanged(object sender, System.Windows.Forms.Integration.ChildChangedEventArgs e)
        {

        }

        /// <summary>
        /// Returns the app setting for keyName, or null on any failure. A key absent from the
        /// collection makes the indexer yield null, so reading Value throws into the empty catch.
        /// </summary>
        public static string GetSettingValue(string keyName)
        {
            string l_outPutValue = null;
            try
            {
                // Reset first, so a failed decrypt leaves an empty collection and the Count check
                // below returns null.
                m_keyValueCollection = new KeyValueConfigurationCollection();

                // Encrypting first makes sure the section is protected on disk; decrypting then
                // unprotects it in memory and fills m_keyValueCollection.
                encryptConfigSection("appSettings");

                decryptConfigSection("appSettings");

                Configuration myConfiguration = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Windows.Forms.Application.ExecutablePath);

                ConfigurationSection appSettingSection = myConfiguration.GetSection("appSettings");

                if (m_keyValueCollection.Count != 0)
                {
                    // Unprotect the section.
                    if (appSettingSection.SectionInformation.IsProtected)
                        appSettingSection.SectionInformation.UnprotectSection();

                    l_outPutValue = m_keyValueCollection[keyName].Value;

                }
            }
            catch (Exception)
            {
            }

            return l_outPutValue;
        }

        /// <summary>
        /// Unprotects only the loaded copy and does not save it, so the file on disk stays
        /// encrypted. The settings of that copy become the shared collection. Any exception returns
        /// false and leaves the collection as it was.
        /// </summary>
        public static bool decryptConfigSection(string p_strSectName)
        {
            try
            {
                Configuration myConfiguration = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Windows.Forms.Application.ExecutablePath);

                ConfigurationSection appSettingSection = myConfiguration.GetSection(p_strSectName);
                // Unprotect the section.
                if (appSettingSection.SectionInformation.IsProtected)
                    appSettingSection.SectionInformation.UnprotectSection();
                m_keyValueCollection = myConfiguration.AppSettings.Settings;
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Protects the section with the DPAPI provider and saves the whole configuration back to
        /// the executable's config file. An already protected section is left untouched and still
        /// returns true, and any exception returns false.
        /// </summary>
        public static bool encryptConfigSection(string p_strSectName)
        {
            try
            {
                Configuration myConfiguration = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Windows.Forms.Application.ExecutablePath);

                ConfigurationSection appSettingSection = myConfiguration.GetSection(p_strSectName);

                if (!appSettingSection.SectionInformation.IsProtected)
                {
                    // Protect the section.
                    appSettingSection.SectionInformation.ProtectSection("DataProtectionConfigurationProvider");
                    appSettingSection.SectionInformation.ForceSave = true;
                    // Save the current configuration.

                    myConfiguration.Save(ConfigurationSaveMode.Full);
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
    }
}
