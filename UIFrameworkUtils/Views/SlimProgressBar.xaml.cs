/*
 * Shows a small progress window whose view model is static: each new window replaces SlimBarVM
 * with a fresh model and binds to it, so callers update whichever window was created last.
 */
using System.Windows;
using UIFrameworkUtils.Classes.ViewModel;

namespace UIFrameworkUtils.Views
{
    /// <summary>
    /// Interaction logic for SlimProgressBar.xaml
    /// </summary>
    public partial class SlimProgressBar : Window
    {
        private static SlimProgressBar_viewModel m_ViewModel;
        public static SlimProgressBar_viewModel SlimBarVM
        {
            get { return m_ViewModel; }
            // Assigning a new model later does not change the DataContext of a window that already
            // exists.
            set { m_ViewModel = value; }
        }

      public SlimProgressBar()
        {
            InitializeComponent();
            SlimBarVM = new SlimProgressBar_viewModel();
            this.DataContext = SlimBarVM;
        }
    }
}
