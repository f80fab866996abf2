/*
 * Window that lists prerequisite rows and, when a row is clicked or gets focus, writes a matching
 * description into lblDetails. Both row handlers compare the row's TaskItem against the same
 * exact, case-sensitive strings, and any other text clears the label. The window can be dragged
 * with the left mouse button.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using OfficeRecoveryUIComponent.Classes;

namespace OfficeRecoveryUIComponent.View
{
        public partial class Prerequisites : Window
        {
            /// <summary>
            /// Description : Method using to create instance of window
            /// </summary>
            public Prerequisites()
            {
            this.InitializeComponent();
            this.Title = ConfigurationSettings.GetProductName();
        }

private void btnBack_Click(object sender, RoutedEventArgs e)
{
	base.Close();
}

/// <summary>
/// Assumes sender is a DataGridRow whose Item is a RequisiteItems; any other item type throws
/// InvalidCastException.
/// </summary>
private void DataGridRow_MouseDown(object sender, MouseButtonEventArgs e)
{
	DataGridRow dataGridRow = (DataGridRow)sender;
	RequisiteItems requisiteItems = (RequisiteItems)dataGridRow.Item;
	string taskItem = requisiteItems.TaskItem;
	if (taskItem == "Access to File System")
	{
		this.lblDetails.Content = "Check if the application has access to the File System of this computer";
		return;
	}
	if (taskItem == "Word Installed")
	{
		this.lblDetails.Content = "Check if MS-Word has been installed on this computer.";
		return;
	}
	if (taskItem == "Excel Installed")
	{
		this.lblDetails.Content = "Check if MS-Excel has been installed on this computer.";
		return;
	}
	if (taskItem == "PowerPoint Installed")
	{
		this.lblDetails.Content = "Check if MS-PowerPoint has been installed on this computer.";
		return;
	}
	// Unmatched task text, including null, empties the label so an earlier description does not
	// linger.
	this.lblDetails.Content = string.Empty;
}

private void LinkLabelMoreInformation_RequestNavigate(object sender, RequestNavigateEventArgs e)
{
	try
	{
		// Passes the link's URI to Process.Start; any exception goes on to the caller unchanged.
		Process.Start(e.Uri.ToString());
	}
	catch (Exception)
	{
		throw;
	}
}

private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
{
	base.DragMove();
}

/// <summary>
/// Repeats the mouse-down mapping so keyboard focus shows the same text, so a change to the task
/// names must be made in both handlers.
/// </summary>
private void DataGridRow_GotFocus(object sender, RoutedEventArgs e)
{
	DataGridRow dataGridRow = (DataGridRow)sender;
	RequisiteItems requisiteItems = (RequisiteItems)dataGridRow.Item;
	string taskItem = requisiteItems.TaskItem;
	if (taskItem == "Access to File System")
	{
		this.lblDetails.Content = "Check if the application has access to the File System of this computer";
		return;
	}
	if (taskItem == "Word Installed")
	{
		this.lblDetails.Content = "Check if MS-Word has been installed on this computer.";
		return;
	}
	if (taskItem == "Excel Installed")
	{
		this.lblDetails.Content = "Check if MS-Excel has been installed on this computer.";
		return;
	}
	if (taskItem == "PowerPoint Installed")
	{
		this.lblDetails.Content = "Check if MS-PowerPoint has been installed on this computer.";
		return;
	}
	this.lblDetails.Content = string.Empty;
}
        }
}
