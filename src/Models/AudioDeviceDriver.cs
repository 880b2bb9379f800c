using TelteVel.Stubs;

namespace TelteVel.Models
{
    public class AudioDeviceDriver
    {
        /// <summary>
        /// Installs the audio driver; true when it is installed afterwards.
        /// </summary>
        public bool UpdateDriver()
        {
            return AudioHost.InstallDriver();
        }
    }
}
