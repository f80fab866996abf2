using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using Microsoft.Win32;
using OfficeRecoveryUIComponent.Classes.GridView;
using OfficeRecoveryUIComponent.Classes.ViewModels;

namespace OfficeRecoveryUIComponent.View
{
        public partial class AddFile : Window, INotifyPropertyChanged
        {
            
            /// <summary>
            /// Set to true in the constructor and never read or changed by the code in this class.
            /// </summary>
            public bool IsMasterCheckTrue;
            private bool m_boolIsMasterChecked;
            private static AddFile m_SelfReference;

            public event FilesAdded eFilesAdded;

            public event PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// Description : Method that refer to its self
            /// </summary>
            public static AddFile AddFile_WindowInstance 
            {
                get 
                {
                    return m_SelfReference;
                }
            }

            /// <summary>
            /// Description : Method using to create instance of window
            /// </summary>
            public AddFile()
            {
                IsMasterCheckTrue = true;
                m_boolIsMasterChecked = true;
                // The static reference always points at the most recently constructed dialog, even
                // after that dialog has been closed.
                m_SelfReference = this;
                
                this.InitializeComponent();
                this.Title = ConfigurationSettings.GetProductName();
                
                // The shared status starts checked so that it matches the header checkbox, which
                // also starts checked.
                AddFile_ViewModel.s_MasterCheckBoxStatus = true;
                this.combo_DriveSelector.ItemsSource = DriveInfo.GetDrives().Where(drive => drive.IsReady).Select(drive => drive.RootDirectory.FullName);
                this.combo_DriveSelector.SelectedIndex = 0;
            }

public bool IsMasterChecked
{
    get
    {
        return m_boolIsMasterChecked;
    }

    set
    {
        // Raising only on a real change keeps the header binding from re-firing its Checked or
        // Unchecked handler for the same value.
        if (m_boolIsMasterChecked != value)
        {
            m_boolIsMasterChecked = value;
            OnPropertyChanged("IsMasterChecked");
        }
    }
}

public void OnFilesAdded()
{
	// Hiding before Close keeps the window off screen while the subscribers run after it.
	this.Visibility = Visibility.Hidden;
	Close();
	// With no subscriber the dialog just closes and the added files are not passed on.
	if (this.eFilesAdded != null)
	{
		this.eFilesAdded();
	}
}

public void btnClose_Click(object sender, RoutedEventArgs e)
{
	this.Visibility = Visibility.Hidden;
	Close();
}

/// <summary>
/// Setting every row's Select raises each row's Checked event, so cbxItemChecked runs once per row
/// while this loop is still going.
/// </summary>
private void cbxSelectAll_Checked(object sender, RoutedEventArgs e)
{
	try
	{
		AddFile_ViewModel addFile_ViewModel = (AddFile_ViewModel)base.DataContext;
		List<FileInfoDataModel> fileList = addFile_ViewModel.FileList;
		AddFile_ViewModel.s_MasterCheckBoxStatus = true;
		foreach (FileInfoDataModel current in fileList)
		{
			current.Select = true;
		}
	}
	catch (Exception)
	{
		throw;
	}
}

private void cbxSelectAll_Unchecked(object sender, RoutedEventArgs e)
{
	try
	{
		AddFile_ViewModel addFile_ViewModel = (AddFile_ViewModel)base.DataContext;
		List<FileInfoDataModel> fileList = addFile_ViewModel.FileList;
		AddFile_ViewModel.s_MasterCheckBoxStatus = false;
		foreach (FileInfoDataModel current in fileList)
		{
			current.Select = false;
		}
	}
	catch (Exception)
	{
		throw;
	}
}

/// <summary>
/// Scans every row: each row's IsMasterChecked follows its own Select, and the shared master status
/// is true only while every row is selected.
/// </summary>
private void cbxItemChecked(object sender, RoutedEventArgs e)
{
	try
	{
		AddFile_ViewModel addFile_ViewModel = (AddFile_ViewModel)base.DataContext;
		List<FileInfoDataModel> fileList = addFile_ViewModel.FileList;
		AddFile_ViewModel.s_MasterCheckBoxStatus = true;
		foreach (FileInfoDataModel current in fileList)
		{
			if (current.Select)
			{
				current.IsMasterChecked = true;
			}
			else
			{
				current.IsMasterChecked = false;
				AddFile_ViewModel.s_MasterCheckBoxStatus = false;
			}
		}
	}
	catch (Exception)
	{
		throw;
	}
}

private void AddFiles_Click(object sender, RoutedEventArgs e)
{
}

/// <summary>
/// Adds the chosen files of the product's types as ticked rows.
/// </summary>
private void AddFiles_Click_1(object sender, RoutedEventArgs e)
{
	OpenFileDialog openFileDialog = new OpenFileDialog();
	openFileDialog.Multiselect = true;
	openFileDialog.Filter = AddFile_ViewModel.GetFileDialogFilter();
	if (openFileDialog.ShowDialog(this) == true)
	{
		((AddFile_ViewModel)base.DataContext).AddFiles(openFileDialog.FileNames);
		this.FileGridView.Items.Refresh();
	}
}

/// <summary>
/// Adds the product's files under the chosen folder and its subfolders.
/// </summary>
private void AddFolder_Click(object sender, RoutedEventArgs e)
{
	using (System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog())
	{
		if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
		{
			((AddFile_ViewModel)base.DataContext).AddFolder(folderBrowserDialog.SelectedPath, true);
			this.FileGridView.Items.Refresh();
		}
	}
}

/// <summary>
/// Adds the product's files found on the chosen drive, in its sub folders too when that is ticked.
/// </summary>
private void SearchFolder_Click(object sender, RoutedEventArgs e)
{
	if (this.combo_DriveSelector.SelectedItem == null)
	{
		return;
	}
	((AddFile_ViewModel)base.DataContext).AddFolder(this.combo_DriveSelector.SelectedItem.ToString(), this.check_RecursiveSearch.IsChecked == true);
	this.FileGridView.Items.Refresh();
}

/// <summary>
/// Shows the panel of the checked radio button. It also runs while the window is built, before
/// the panels exist.
/// </summary>
private void Radio_Checked(object sender, RoutedEventArgs e)
{
	if (this.panel_AddFile == null || this.panel_SearchPanel == null)
	{
		return;
	}
	bool searchChecked = this.Radio_Search.IsChecked == true;
	this.panel_AddFile.Visibility = searchChecked ? Visibility.Collapsed : Visibility.Visible;
	this.panel_SearchPanel.Visibility = searchChecked ? Visibility.Visible : Visibility.Collapsed;
}

private void btn_Submit_Click(object sender, RoutedEventArgs e)
{
	OnFilesAdded();
}

protected void OnPropertyChanged(string p_strPropertyName)
{
	if (this.PropertyChanged != null)
	{
		this.PropertyChanged(this, new PropertyChangedEventArgs(p_strPropertyName));
	}
}
        }
}
