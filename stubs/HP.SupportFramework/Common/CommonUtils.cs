// Stand-in for the maker's support framework, which can't be had. It holds the program's shared
// state, opens its pages and plays the test sound. The virtual agent and the support contact are
// the maker's services: plain stand-ins that only log.
using System;
using System.IO;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using TelteVel.Models;
using TelteVel.Views;

namespace HP.SupportFramework.Common.Utilities
{
    public static class CommonUtils
    {
        public static string AppName { get { return "TelteVel"; } }
        public static ReportingAgent ReportingAgent { get; } = new ReportingAgent();
        public static AudioDiag AudioCheckObj { get; set; }
        public static bool AudioDeviceDriverInstalled { get; set; }

        public static string GetHPPath()
        {
            return "HP";
        }

        public static bool IsVirtulAgentSupported()
        {
            return true;
        }

        public static object GetTestRunningPage()
        {
            return new TestRunningPage();
        }

        public static object GetAudioInfoPage()
        {
            return new AudioInfoPage();
        }

        /// <summary>
        /// Reads the strings table merged into the application's resources.
        /// </summary>
        public static string GetTranslationFor(string key)
        {
            return Application.Current.TryFindResource(key) as string ?? key;
        }

        /// <summary>
        /// The URI of the picture shown by the Image that is passed in.
        /// </summary>
        public static string GetResourceFilename(object image)
        {
            return ((Image)image).Source.ToString();
        }

        public static GifPlayer AnimateTestSound(object image, string gifFilename, int frameCount, EventHandler done)
        {
            new SoundPlayer(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", "TestSound.wav")).Play();
            return new GifPlayer((Image)image, gifFilename, frameCount, done);
        }

        public static void LaunchVirtualAgent(EventHandler loaded)
        {
            DebugLog.LogDebugMessage("Virtual agent launched");
            loaded(null, EventArgs.Empty);
        }

        public static void ContactHPSupport()
        {
            DebugLog.LogDebugMessage("Support contact opened");
        }
    }
}
