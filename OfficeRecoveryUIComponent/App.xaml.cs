using System.Windows;
using OfficeRecoveryUIComponent.View;

namespace OfficeRecoveryUIComponent
{
    /// <summary>
    /// Shows the splash, then the main window. The program ends when the main window shuts it down.
    /// </summary>
    public partial class App : Application
    {
        private void App_Startup(object sender, StartupEventArgs e)
        {
            new Splash().ShowDialog();
            new MainWindow().Show();
        }
    }
}
