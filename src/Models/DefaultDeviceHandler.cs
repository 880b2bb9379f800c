using System.Collections.Generic;
using TelteVel.Stubs;

namespace TelteVel.Models
{
    /// <summary>
    /// Holds the audio devices and the queue of output devices that the first level did not test,
    /// that is all output devices but the default one.
    /// </summary>
    public class DefaultDeviceHandler
    {
        private List<AudioDevice> _devices;
        private Queue<AudioDevice> _audioRenderDeviceQueue;

        public DefaultDeviceHandler()
        {
            ReloadDevices();
        }

        public AudioDevice DefaultRenderDevice
        {
            get { return _devices.Find(d => d.IsOutput && d.IsDefault); }
        }

        public AudioDevice DefaultCaptureDevice
        {
            get { return _devices.Find(d => !d.IsOutput && d.IsDefault); }
        }

        public void ReloadDevices()
        {
            _devices = AudioHost.Devices;
            ResetAudioRenderDeviceQueue();
        }

        public void ResetAudioRenderDeviceQueue()
        {
            _audioRenderDeviceQueue = new Queue<AudioDevice>(_devices.FindAll(d => d.IsOutput && !d.IsDefault));
        }

        public AudioDevice GetNextAudioRenderDevice()
        {
            return _audioRenderDeviceQueue.Count > 0 ? _audioRenderDeviceQueue.Dequeue() : null;
        }
    }
}
