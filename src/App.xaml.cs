using System.Windows;
using System.Windows.Controls;
using HP.SupportFramework.Common.Utilities;
using HP.SupportFramework.UI.Navigation;
using TelteVel.ViewModels;
using TelteVel.Views;

namespace TelteVel
{
    public partial class App : Application
    {
        /// <summary>
        /// Shows the main window with the welcome page, or with the test running page when the
        /// saved preference hides the welcome page.
        /// </summary>
        private void OnStartup(object sender, StartupEventArgs e)
        {
            new MainWindow().Show();
            if (new WelcomeVM().IsHideWelcome)
                Navigator.NavigateToUserControl((UserControl)CommonUtils.GetTestRunningPage());
            else
                Navigator.NavigateToUserControl(new WelcomePage());
        }
    }
}
