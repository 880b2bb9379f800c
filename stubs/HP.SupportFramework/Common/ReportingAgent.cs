// Stand-in for the maker's tracking service, which can't be had: writes what would be tracked to
// the debug log.
using System.Collections.Generic;
using TelteVel.Models;

namespace HP.SupportFramework.Common.Utilities
{
    public class ReportingAgent
    {
        public void AddTracking(int actionCode)
        {
            DebugLog.LogDebugMessage("Tracking: " + (ReportActionCodes)actionCode);
        }

        public void AddResultTrackingForAdditionalDevices(EasyFixType type, List<EasyFixDiagnosticResult> results)
        {
            DebugLog.LogDebugMessage("Tracking " + type + ": " + results.Count + " results");
        }
    }
}
