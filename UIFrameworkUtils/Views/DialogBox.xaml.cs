/*
 * Builds a modal message box: the detailed constructor applies the accent and text colors and may
 * show a buy link. It then fills a view model with the message, the button captions and an icon
 * path before binding it as DataContext. ShowAlert wraps construction and ShowDialog, and it
 * returns true only when the dialog reports true. A button click sets DialogResult from the
 * clicked button's Tag text, which closes the modal window. Two static fields hold the most
 * recently constructed box and the most recent ShowAlert box, and each new box overwrites them.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Navigation;
using System.Windows.Media;
using UIFrameworkUtils.Classes.ViewModel;
using UIFrameworkUtils.Customizations;

namespace UIFrameworkUtils.Views
{
    /// <summary>
    /// Interaction logic for DialogBox.xaml
    /// </summary>
    public partial class DialogBox : Window
    {
        /// <summary>
        /// Overwritten by each constructor, so it refers to the last DialogBox created, whichever
        /// constructor was used.
        /// </summary>
        private static DialogBox m_selfReference;

        private DialogBox_ViewModel m_DialogBox_ViewModel;
        /// <summary>
        /// The box most recently shown by ShowAlert.
        /// </summary>
        private static DialogBox m_boxObject;
        private DialogBox_ViewModel Box_Model
        {
            get { return m_DialogBox_ViewModel; }
            set { m_DialogBox_ViewModel = value; }
        }
        public static DialogBox DialogBoxReference
        {
            get { return m_selfReference; }
          
        }
        /// <summary>
        /// Leaves the view model null and sets no DataContext, so this code supplies no message or
        /// button text.
        /// </summary>
        public DialogBox()
        {
            this.m_DialogBox_ViewModel = null;
            InitializeComponent();
            m_selfReference = this;
        }

        public DialogBox(string p_strMessage, DialogBoxParams p_boxParams, string p_strAccentColor, string p_strTextColor, string p_strProductName,string p_strBuyLink)
        {
            this.m_DialogBox_ViewModel = null;
            InitializeComponent();
            Box_Model = new DialogBox_ViewModel();

            Title = p_strProductName;
            lbl_ProductName.Content = p_strProductName;
            
            System.Windows.Media.BrushConverter brushConverter = new System.Windows.Media.BrushConverter();
            // One converter parses both color strings; an unparseable string throws, and the box
            // is never shown.
            System.Windows.Media.Brush brush = (Brush)brushConverter.ConvertFromString(p_strAccentColor);
            panel_ButtonPanel.Background = brush;
            panel_ColorStripTop.Background = brush;

            brush = (Brush)brushConverter.ConvertFromString(p_strTextColor);
            lbl_ProductName.Foreground = brush;

            // An empty string, which is the ShowAlert default, skips the link, so the label keeps
            // the visibility set in markup.
            if (p_strBuyLink != "")
                EnableBuyLink(p_strBuyLink,p_strProductName);


            // The view model must exist before this call, because CustomizeBox writes into it.
            CustomizeBox(p_strMessage, p_boxParams, p_strProductName);
            // Bound only after customizing, so the bindings first read the message, captions and
            // image path that are already filled in.
            this.DataContext = Box_Model;
            m_selfReference = this;
        }

        private void EnableBuyLink(string p_strBuyLink, string p_strProductName)
        {
            lbl_BuyLink.Visibility = Visibility.Visible;
            Run runBuyLink = null;
            
            // A case-sensitive substring test chooses the caption: a name containing "Viewer" gets
            // the upgrade text, and any other name gets the buy text.
            if (p_strProductName.Contains("Viewer"))
                runBuyLink = new Run("Upgrade to Pro");
            else
                runBuyLink = new Run("Buy Now");

            // Clearing first replaces whatever inlines the hyperlink already holds instead of
            // appending to them.
            hyp_BuyLink.Inlines.Clear();
            hyp_BuyLink.Inlines.Add(runBuyLink);
            lbl_BuyLink.IsEnabled = true;
            // The Uri constructor throws for a relative or malformed link, and the dialog is then
            // never constructed.
            hyp_BuyLink.NavigateUri = new Uri(p_strBuyLink);
        }

        private void CustomizeBox(string p_strMessage, DialogBoxParams p_params, string p_strProduct="")
        {
            try
            {
                Box_Model.Message = p_strMessage;

                // The buttons are configured before the icon; the two steps set separate view
                // model fields, and exceptions from either pass straight to the caller.
                SetButtonConfiguration(p_params.Mode);

                SetLevel(p_params.Level, p_strProduct);
            }
            catch (Exception)
            {

                throw;
            }
           

        }

        public static bool ShowAlert(string p_strMessage, DialogBoxParams p_boxParams, string p_strAccentColor, string p_strTextColor, string p_strProductName, string p_strBuyLink = "")
        {
            // Stays false unless ShowDialog returns true, so closing the box without a choice
            // counts as a refusal.
            bool w_blnUserConcent = false;
            try
            {
                m_boxObject = new DialogBox(p_strMessage, p_boxParams, p_strAccentColor, p_strTextColor, p_strProductName, p_strBuyLink);
                // The result is taken from this box's own ShowDialog, so a box opened meanwhile
                // by another ShowAlert cannot answer for it.
                bool? boxResult = m_boxObject.ShowDialog();
                if(boxResult == true)
                {
                     w_blnUserConcent = true;
                }
                else if(boxResult == false)
                {
                    w_blnUserConcent = false;
                }
               
            }
            catch (Exception)
            {

                throw;
            }

            return w_blnUserConcent;
        }

        /// <summary>
        /// Each mode sets only the captions it uses, and a mode that is not listed changes nothing.
        /// ButtonColumnPosition is changed only in OK mode, where Cancel is hidden.
        /// </summary>
        private void SetButtonConfiguration(DialogBoxType p_Type)
        {
            try
            {
                switch (p_Type)
                {

                    case DialogBoxType.OKCANCEL:

                        Box_Model.AcceptButtonMessage = "OK";
                        Box_Model.RejectButtonMessage = "Cancel";

                        break;
                    case DialogBoxType.OK:
                        Box_Model.AcceptButtonMessage = "OK";
                        Box_Model.ButtonColumnPosition = "2";
                        btn_CancelButton.Visibility = Visibility.Hidden;
                        break;
                    case DialogBoxType.YESNO:

                        Box_Model.AcceptButtonMessage = "Yes";
                        Box_Model.RejectButtonMessage = "No";

                        break;
                    case DialogBoxType.CANCEL:
                        Box_Model.RejectButtonMessage = "Cancel";
                        // With a single button, Cancel keeps its right-hand column; Hidden keeps
                        // OK's layout slot.
                        btn_OkayButton.Visibility = Visibility.Hidden;
                        break;
                }
            }
            catch (Exception)
            {

                throw;
            }
        }

       

        /// <summary>
        /// Picks a relative image path for the bound icon. INFO and CONFIRM test the product name
        /// against two pairs of fixed, case-sensitive substrings. The first pair is checked first,
        /// so a name that matches both pairs gets the first icon. Levels that are not listed leave
        /// ImageSource untouched.
        /// </summary>
        private void SetLevel(DialogBoxLevel p_Level,string p_strProduct)
        {
            try
            {
                switch (p_Level)
                {
                    case DialogBoxLevel.ALERT:
                        m_DialogBox_ViewModel.ImageSource = "../Images/alert32.jpg";
                        break;
                    case DialogBoxLevel.ERROR:
                        m_DialogBox_ViewModel.ImageSource = "../Images/close2.gif";

                        break;
                    case DialogBoxLevel.INFO:
                       
                        if (p_strProduct.Contains("Excel") || p_strProduct.Contains("XLSX"))
                        {
                            m_DialogBox_ViewModel.ImageSource = "../Images/about-us_Excel.png";
                        }
                        else if (p_strProduct.Contains("PowerPoint") || p_strProduct.Contains("PPTX"))
                        {
                            m_DialogBox_ViewModel.ImageSource = "../Images/aboutus_ppt.png";
                        }
                        else
                            m_DialogBox_ViewModel.ImageSource = "../Images/AlertMessageInformation.jpg";
                       

                        break;
                    case DialogBoxLevel.CONFIRM:
                        if (p_strProduct.Contains("Excel") || p_strProduct.Contains("XLSX"))
                        {
                            m_DialogBox_ViewModel.ImageSource = "../Images/help_excel.png";
                        }
                        else if (p_strProduct.Contains("PowerPoint") || p_strProduct.Contains("PPTX"))
                        {
                            m_DialogBox_ViewModel.ImageSource = "../Images/aboutus_ppt.png";
                        }
                        else
                            m_DialogBox_ViewModel.ImageSource = "../Images/AlertMessageQuestion.jpg";
                        

                        break;
                }
            }
            catch (Exception)
            {

                throw;
            }
        }

        private void btn_OkayButton_Click(object sender, RoutedEventArgs e)
        {
           Button btn= (Button)sender;
            // The Tag text decides the result: "true" accepts and "false" rejects. Setting
            // DialogResult on a window opened with ShowDialog closes it, while any other Tag text
            // leaves the dialog open.
            if(btn.Tag.ToString()== "true")
            {
                this.DialogResult = true;
            }
            else if (btn.Tag.ToString() == "false")
            {
                this.DialogResult = false;
            }
           
                    
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left button held down, and this handler's event ensures that; it
            // lets the user move the window from any area that raises the event.
            this.DragMove();
        }

        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            // Marking the event handled stops the hyperlink from also navigating on its own.
            e.Handled = true;
        }
    }
}
