/*
 * Loads the overlay's XAML, and AudioInfoPage sets its DataContext when it shows the overlay.
 */
using System.Windows.Controls;

namespace TelteVel.Views
{
    public partial class SecondLevelTroubleshootingOverlay : UserControl
    {
        public SecondLevelTroubleshootingOverlay()
        {
            InitializeComponent();
        }
    }
}
