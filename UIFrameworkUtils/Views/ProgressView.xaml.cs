/*
 * Hosts a progress window bound to its own view model, which callers reach through ModelReference
 * to update it. Stopping always goes through a yes/no confirmation from DialogBox, whether it
 * starts from the stop button or from closing the window, and a confirmed stop raises
 * ProcessStopped. The button path sets Tag before closing, so the Closing handler skips a second
 * prompt.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using UIFrameworkUtils.Classes.ViewModel;
using UIFrameworkUtils.Customizations;

namespace UIFrameworkUtils.Views
{
    /// <summary>
    /// Interaction logic for ProgressView.xaml
    /// </summary>
    public partial class ProgressView : Window
    {
        private ProgressView_viewModel f_Model;
        /// <summary>
        /// Raised with the stop button as sender after a button stop, or with null after a
        /// confirmed close, so subscribers can tell the two apart.
        /// </summary>
        public event StopProcess ProcessStopped;
        public ProgressView_viewModel ModelReference
        {
            get { return f_Model; }
        }
        public ProgressView(string p_strAccentColor, string p_strTextColor, string p_strProductName)
        {
            f_Model = null;
            InitializeComponent();
            Title = p_strProductName;
            f_Model = new ProgressView_viewModel();
            this.DataContext = f_Model;

            System.Windows.Media.BrushConverter brushConverter = new System.Windows.Media.BrushConverter();
            System.Windows.Media.Brush brush = (Brush)brushConverter.ConvertFromString(p_strAccentColor);
            panel_ButtonPanel.Background = brush;
            panel_ColorStripTop.Background = brush;
            lbl_ProductName.Content = p_strProductName;
            brush = (Brush)brushConverter.ConvertFromString(p_strTextColor);
            lbl_ProductName.Foreground = brush;

            // Subscribed in code so that every close attempt, including the one the stop button
            // triggers, passes through the confirmation check.
            this.Closing += ProgressView_Closing;
        }

        private void ProgressView_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                ProgressView w_View = (ProgressView)sender;

                // A null Tag means the close did not come from the stop button, because that path
                // marks the window before closing it.
                if (w_View.Tag == null)
                {
                    DialogBoxParams l_boxParams = new DialogBoxParams();
                    l_boxParams.Mode = DialogBoxType.YESNO;
                    l_boxParams.Level = DialogBoxLevel.CONFIRM;

                    // For a solid brush, ToString yields a color string such as "#FF0000FF", which
                    // DialogBox parses back with BrushConverter, so the confirmation matches this
                    // window's colors.
                    if (DialogBox.ShowAlert("Are you sure you want to stop the current process?",
                                           l_boxParams, panel_ColorStripTop.Background.ToString(),
                                           lbl_ProductName.Foreground.ToString(),
                                           lbl_ProductName.Content.ToString()))
                    {
                        OnProcessStopped(null);
                    }
                    else
                    {
                        // Refusing cancels the close, so the window stays open and no event is
                        // raised.
                        e.Cancel = true;
                    }
                }
            }
            catch (Exception)
            {

                throw;
            }
        }

        private void btn_StopButton_Click(object sender, RoutedEventArgs e)
        {
            DialogBoxParams l_boxParams = new DialogBoxParams();
            l_boxParams.Mode = DialogBoxType.YESNO;
            l_boxParams.Level = DialogBoxLevel.CONFIRM;

            if (DialogBox.ShowAlert("Are you sure you want to stop the current process?",
                                    l_boxParams, panel_ColorStripTop.Background.ToString(),
                                    lbl_ProductName.Foreground.ToString(),
                                    lbl_ProductName.Content.ToString()))
            {
                OnProcessStopped(sender);
                // Must be set before Close, so the Closing handler sees a non-null Tag and does
                // not ask again.
                this.Tag = "Stopped";
                this.Close();
            }
        }

        public void OnProcessStopped(object sender)
        {
            // With no subscribers, the call does nothing.
            if (ProcessStopped != null)
            {
                ProcessStopped(sender);
            }
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
    }
}
