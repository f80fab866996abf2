using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Navigation;

namespace UIFrameworkUtils.Views
{
    /// <summary>
    /// Interaction logic for AboutUs.xaml
    /// </summary>
    public partial class AboutUs : Window
    {
        public AboutUs()
        {
            InitializeComponent();
        }
        public AboutUs(string p_strProductName, string p_strProductVersion, string p_strAppInfoLink, string p_strThemeColor)
        {
            InitializeComponent();
            Title = p_strProductName;
            Uri lnkAppInfo = null;

            lbl_ProductName.Content = p_strProductName;
            lbl_ProductVersion.Content = p_strProductVersion;

            // A string that is not an absolute URI leaves NavigateUri unset, yet the raw text is
            // still shown as the link's label.
            if (Uri.TryCreate(p_strAppInfoLink, UriKind.Absolute, out lnkAppInfo))
                uriAppInfo.NavigateUri = lnkAppInfo;
            uriAppInfo.Inlines.Add(p_strAppInfoLink);

            System.Windows.Media.BrushConverter brushConverter = new System.Windows.Media.BrushConverter();
            // ConvertFromString accepts named colors or hex forms such as "#FF0000"; an
            // unparseable string throws here, before any brush is applied.
            System.Windows.Media.Brush brush = (Brush)brushConverter.ConvertFromString(p_strThemeColor);
            row_BottomRow.Background = brush;
            row_TopRowColor.Background = brush;

            txtDetails.Text = "© "+DateTime.Now.Year.ToString()+ " PrinoVex Software Pvt.Ltd.";
        }


        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                Process.Start(e.Uri.ToString());
            }
            catch (Exception)
            {

                throw;
            }
        }

        private void thisWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
    }
}
