using System;
using System.Configuration;
using System.Windows;
using System.Windows.Threading;

namespace OfficeRecoveryUIComponent.View
{
    public partial class Splash : Window
    {
        private DispatcherTimer dispatcherTimer;

public Splash()
{
    this.dispatcherTimer = new DispatcherTimer();
    this.InitializeComponent();
    string strProductName = ConfigurationManager.AppSettings.Get("ProductName");
    // Word is tested first, so a name containing both words shows the Word image. A name with
    // neither word leaves both images as the XAML set them.
    if (strProductName.Contains("Word"))
    {
        this.ExcelSplashImage.Visibility = Visibility.Hidden;
        this.WordSplashImage.Visibility = Visibility.Visible;
    }
    else if (strProductName.Contains("Excel"))
    {
        this.ExcelSplashImage.Visibility = Visibility.Visible;
        this.WordSplashImage.Visibility = Visibility.Hidden;
    }
    this.LabelCopywrite.Content = "© Copyright " + DateTime.Now.Year.ToString() + " PrinoVex Software Pvt. Ltd.";
    this.StartCloseTimer();
}

private void StartCloseTimer()
{
	DispatcherTimer dispatcherTimer = new DispatcherTimer();
	dispatcherTimer.Interval = TimeSpan.FromSeconds(5.0);
	dispatcherTimer.Tick += new EventHandler(this.TimerTick);
	dispatcherTimer.Start();
}

private void TimerTick(object sender, EventArgs e)
{
	DispatcherTimer dispatcherTimer = (DispatcherTimer)sender;
	// Stopping the timer and removing the handler makes it fire once, so Close runs a single time.
	dispatcherTimer.Stop();
	dispatcherTimer.Tick -= new EventHandler(this.TimerTick);
	base.Close();
}
    }
}
