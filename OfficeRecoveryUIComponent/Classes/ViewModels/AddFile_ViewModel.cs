using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using OfficeRecoveryUIComponent.Classes.GridView;

namespace OfficeRecoveryUIComponent.Classes.ViewModels
{
    /// <summary>
    /// Raised by AddFile when the user confirms the files to repair.
    /// </summary>
    public delegate void FilesAdded();

    /// <summary>
    /// The rows of the AddFile dialog: the files of the product's types the user picked.
    /// </summary>
    internal class AddFile_ViewModel
    {
        /// <summary>
        /// The state of the header checkbox, shared by the dialog's handlers.
        /// </summary>
        public static bool s_MasterCheckBoxStatus;

        public List<FileInfoDataModel> FileList { get; } = new List<FileInfoDataModel>();

        /// <summary>The extensions of the files this product repairs, with their dot.</summary>
        public static string[] GetProductExtensions()
        {
            string strProductName = ConfigurationSettings.GetProductName();
            if (strProductName.Contains("Excel") || strProductName.Contains("XLSX"))
                return new[] { ".xlsx", ".xlsm", ".xltx", ".xltm" };
            if (strProductName.Contains("PowerPoint") || strProductName.Contains("PPTX"))
                return new[] { ".pptx", ".pptm", ".potx", ".potm", ".ppsx", ".ppsm" };
            return new[] { ".docx", ".docm", ".dotx", ".dotm" };
        }

        /// <summary>The file-dialog filter for the product's types, e.g. "Files|*.docx;*.docm".</summary>
        public static string GetFileDialogFilter()
        {
            return ConfigurationSettings.GetProductName() + "|" + string.Join(";", GetProductExtensions().Select(e => "*" + e));
        }

        /// <summary>Adds a ticked row for each file of the product's types that is not listed yet.</summary>
        public void AddFiles(IEnumerable<string> p_Files)
        {
            string[] arrExtensions = GetProductExtensions();
            foreach (string strFile in p_Files)
            {
                if (!arrExtensions.Contains(Path.GetExtension(strFile), StringComparer.OrdinalIgnoreCase)
                    || FileList.Any(row => string.Equals(row.Path, strFile, StringComparison.OrdinalIgnoreCase)))
                    continue;
                FileList.Add(new FileInfoDataModel { Path = strFile, Size = new FileInfo(strFile).Length });
            }
        }

        /// <summary>Adds the product's files in the folder, and in its subfolders when asked.</summary>
        public void AddFolder(string p_strFolder, bool p_blnSubFolders)
        {
            var listFiles = new List<string>();
            CollectFiles(p_strFolder, p_blnSubFolders, listFiles);
            AddFiles(listFiles);
        }

        /// <summary>Folders that cannot be read (system folders of a drive) are passed over.</summary>
        private static void CollectFiles(string p_strFolder, bool p_blnSubFolders, List<string> p_listFiles)
        {
            try
            {
                p_listFiles.AddRange(Directory.GetFiles(p_strFolder));
                if (p_blnSubFolders)
                    foreach (string strSubFolder in Directory.GetDirectories(p_strFolder))
                        CollectFiles(strSubFolder, true, p_listFiles);
            }
            catch (UnauthorizedAccessException)
            {
            }
            catch (IOException)
            {
            }
        }

        /// <summary>The paths of the ticked rows.</summary>
        public List<string> GetSelectedFiles()
        {
            return FileList.Where(row => row.Select).Select(row => row.Path).ToList();
        }
    }
}
