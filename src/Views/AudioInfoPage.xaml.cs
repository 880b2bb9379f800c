using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using HP.SupportFramework.Common.Utilities;
using HP.SupportFramework.UI.Navigation;
using TelteVel.ViewModels;

namespace TelteVel.Views
{
    /// <summary>
    /// The results of the first-level scan, and the button that opens the follow-up overlay.
    /// </summary>
    public partial class AudioInfoPage : UserControl
    {
        public AudioInfoPage()
        {
            InitializeComponent();
            DataContext = CommonUtils.AudioCheckObj;
        }

        /// <summary>
        /// Each opening shows a new overlay and runs its driver update off the UI thread.
        /// </summary>
        private void OpenOverlay(object sender, RoutedEventArgs e)
        {
            SecondLevelTroubleshootingOverlayVM overlayVM = new SecondLevelTroubleshootingOverlayVM();
            Navigator.ShowOverlay(new SecondLevelTroubleshootingOverlay { DataContext = overlayVM });
            Task.Run(() => overlayVM.UpdateAudioDeviceDriver());
        }
    }
}
