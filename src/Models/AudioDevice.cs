using TelteVel.Stubs;

namespace TelteVel.Models
{
    /// <summary>
    /// An audio endpoint as the host listed it at its last hardware scan.
    /// </summary>
    public class AudioDevice
    {
        public AudioDevice(string id, string name, bool isOutput, bool isDefault, bool enabled)
        {
            Id = id;
            Name = name;
            IsOutput = isOutput;
            IsDefault = isDefault;
            isEnabled = enabled;
        }

        public string Id { get; private set; }
        public string Name { get; private set; }
        public bool IsOutput { get; private set; }
        public bool IsDefault { get; private set; }
        public bool isEnabled { get; set; }

        /// <summary>
        /// True when the device is enabled, or enabling it worked.
        /// </summary>
        public bool SetEnabled()
        {
            return isEnabled || AudioHost.Enable(Id);
        }
    }
}
