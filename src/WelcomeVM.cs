/*
 * Backs the welcome page: it reads and writes a per-user registry flag that says whether the
 * welcome should be hidden, tells the view if the virtual agent is available, and moves on to the
 * test-running page when the user continues.
 */
using Microsoft.Win32;
using HP.SupportFramework.Common.Utilities;
using HP.SupportFramework.UI.ViewModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System;
using HP.SupportFramework.UI.Navigation;

namespace TelteVel.ViewModels
{
    public class WelcomeVM : ViewModelBase
    {
        public ICommand NextCommand { get; set; }

        /// <summary>
        /// Per-user registry path built from the configured vendor path and the application name.
        /// </summary>
        private string _keyName = "Software\\" + CommonUtils.GetHPPath() + "\\HPSF\\" + CommonUtils.AppName;

        /// <summary>
        /// The stored "welcome" value is the inverse of this property: a stored "False" reads as
        /// hide = true; a missing key, a missing value (default "True") or a read error all give
        /// false.
        /// </summary>
        public bool IsHideWelcome
        {
            get
            {
                try
                {
                    using (RegistryKey rKey = Registry.CurrentUser.OpenSubKey(_keyName))
                    {
                        if (rKey == null)
                            return false;
                        return !Convert.ToBoolean(rKey.GetValue("welcome", "True"));
                    }
                }
                catch (Exception e)
                {
                    if (DebugLog.IsDebug)
                        DebugLog.LogDebugMessage("Exception in get IsHideWelcome: " + e.Message);
                }

                return false;
            }
            set
            {
                try
                {
                    // Opens the key writable and creates it when absent; the bool is written
                    // inverted, so setting true stores False.
                    RegistryKey rKey = Registry.CurrentUser.OpenSubKey(_keyName, true);
                    if (rKey == null)
                        rKey = Registry.CurrentUser.CreateSubKey(_keyName);

                    using (rKey)
                        rKey.SetValue("welcome", !value);
                }
                catch (Exception e)
                {
                    if (DebugLog.IsDebug)
                        DebugLog.LogDebugMessage("Exception in set IsHideWelcome: " + e.Message);
                }
            }
        }

        public Visibility VirtualAgentEnabled
        {
            get
            {
                // Collapsed rather than Hidden, so the virtual agent controls take no space when
                // unsupported.
                if (!CommonUtils.IsVirtulAgentSupported())
                    return Visibility.Collapsed;
                return Visibility.Visible;
            }
        }

        public WelcomeVM()
        {
            NextCommand = new RelayCommand(HandleNext);
        }

        /// <summary>
        /// Hides any overlay first, then swaps in the test-running page.
        /// </summary>
        private void HandleNext(object sender)
        {
            try
            {
                Navigator.SetOverlayVisibility(false);
                Navigator.NavigateToUserControl((UserControl)CommonUtils.GetTestRunningPage());
            }
            catch (Exception e)
            {
                if (DebugLog.IsDebug)
                    DebugLog.LogDebugMessage("Exception in HandleSave(): " + e.Message);
            }
        }
    }

}
