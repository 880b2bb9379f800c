using System.Collections.Generic;

namespace TelteVel.Models
{
    /// <summary>
    /// The EasyFix engine's report on one device: its checks, in order, with their status.
    /// </summary>
    public class EasyFixResultReport
    {
        public const string Passed = "Passed";
        public const string Fixed = "Fixed";
        public const string DeviceEnabled = "Device enabled";
        public const string AudioDriver = "Audio driver";

        public EasyFixResultReport(string deviceName)
        {
            DeviceName = deviceName;
            Checks = new List<KeyValuePair<string, string>>();
        }

        public string DeviceName { get; private set; }
        public List<KeyValuePair<string, string>> Checks { get; private set; }

        public bool HasPassed(string check)
        {
            return Checks.Contains(new KeyValuePair<string, string>(check, Passed));
        }

        /// <summary>
        /// The device was disabled and enabled only for the test, so its enabled check passed:
        /// that check is reported as fixed instead.
        /// </summary>
        public void FixDisabledResult()
        {
            int index = Checks.FindIndex(c => c.Key == DeviceEnabled);
            if (index >= 0)
                Checks[index] = new KeyValuePair<string, string>(DeviceEnabled, Fixed);
        }
    }
}
