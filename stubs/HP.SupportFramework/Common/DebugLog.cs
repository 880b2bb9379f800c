// Stand-in for the maker's support framework, which can't be had: writes debug messages to the
// trace listeners.
using System.Diagnostics;

namespace HP.SupportFramework.Common.Utilities
{
    public static class DebugLog
    {
        public static bool IsDebug
        {
            get { return true; }
        }

        public static void LogDebugMessage(string message)
        {
            Trace.WriteLine(message);
        }
    }
}
