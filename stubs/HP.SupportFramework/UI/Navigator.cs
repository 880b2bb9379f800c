// Stand-in for the maker's support framework, which can't be had: shows pages and the overlay in
// the two layers that the main window hands in.
using System.Windows;
using System.Windows.Controls;

namespace HP.SupportFramework.UI.Navigation
{
    public static class Navigator
    {
        public static ContentControl PageHost;
        public static ContentControl OverlayHost;

        public static void NavigateToUserControl(UserControl page)
        {
            PageHost.Content = page;
        }

        public static void ShowOverlay(UserControl overlay)
        {
            OverlayHost.Content = overlay;
            SetOverlayVisibility(true);
        }

        public static void SetOverlayVisibility(bool visible)
        {
            OverlayHost.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
