/*
 * Loads the test running page's XAML and sets no DataContext itself.
 */
using System.Windows.Controls;

namespace TelteVel.Views
{
    public partial class TestRunningPage : UserControl
    {
        public TestRunningPage()
        {
            InitializeComponent();
        }
    }
}
