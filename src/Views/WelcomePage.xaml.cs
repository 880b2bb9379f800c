/*
 * Loads the welcome page's XAML, which App shows unless the preference hides it.
 */
using System.Windows.Controls;

namespace TelteVel.Views
{
    public partial class WelcomePage : UserControl
    {
        public WelcomePage()
        {
            InitializeComponent();
        }
    }
}
