using TelteVel.Stubs;

namespace TelteVel.Models
{
    public class DeviceManager
    {
        /// <summary>
        /// After a driver install the devices come back under new identities.
        /// </summary>
        public void ScanForHardwareChanges()
        {
            AudioHost.Rescan();
        }
    }
}
