using System.Windows;
using HP.SupportFramework.UI.Navigation;

namespace TelteVel
{
    /// <summary>
    /// Hosts the page and, above it, the overlay layer for Navigator.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            Navigator.PageHost = PageHost;
            Navigator.OverlayHost = OverlayHost;
        }
    }
}
