// Stand-in for what the program reaches on Windows and can't be had here: the audio endpoints,
// enabling one, the audio driver installer, the hardware rescan and the EasyFix diagnostic engine.
// Its state is read from devices.txt beside the program: a line "driver;installed|missing|failing"
// (failing: installing the driver fails) and a line a device:
// "name;output|input;default|-;enabled|disabled".
using System;
using System.Collections.Generic;
using System.IO;
using TelteVel.Models;

namespace TelteVel.Stubs
{
    public static class AudioHost
    {
        private static List<AudioDevice> _devices;
        private static string _driver;

        static AudioHost()
        {
            Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "devices.txt"));
        }

        public static List<AudioDevice> Devices
        {
            get { return new List<AudioDevice>(_devices); }
        }

        public static bool DriverInstalled
        {
            get { return _driver == "installed"; }
        }

        public static void Load(string stateFile)
        {
            _devices = new List<AudioDevice>();
            foreach (string line in File.ReadAllLines(stateFile))
            {
                string[] fields = line.Split(';');
                if (fields[0] == "driver")
                    _driver = fields[1];
                else if (fields.Length == 4)
                    _devices.Add(new AudioDevice(Guid.NewGuid().ToString(), fields[0], fields[1] == "output", fields[2] == "default", fields[3] == "enabled"));
            }
        }

        /// <summary>
        /// A rescan finds the same devices under new identities.
        /// </summary>
        public static void Rescan()
        {
            _devices = _devices.ConvertAll(d => new AudioDevice(Guid.NewGuid().ToString(), d.Name, d.IsOutput, d.IsDefault, d.isEnabled));
        }

        /// <summary>
        /// Fails for an identity that the last rescan no longer knows.
        /// </summary>
        public static bool Enable(string id)
        {
            AudioDevice device = _devices.Find(d => d.Id == id);
            if (device != null)
                device.isEnabled = true;
            return device != null;
        }

        public static bool InstallDriver()
        {
            if (_driver == "missing")
                _driver = "installed";
            return DriverInstalled;
        }

        /// <summary>
        /// The engine: writes a report on the device that the answer file names, its name on the
        /// first line and then a line "check=status" a check.
        /// </summary>
        public static void RunEasyFix(string answerFile, string reportFile)
        {
            string name = File.ReadAllText(answerFile);
            AudioDevice device = _devices.Find(d => d.Name == name);
            File.WriteAllLines(reportFile, new[]
            {
                name,
                "Device present=" + Status(device != null),
                EasyFixResultReport.DeviceEnabled + "=" + Status(device != null && device.isEnabled),
                EasyFixResultReport.AudioDriver + "=" + Status(DriverInstalled)
            });
        }

        private static string Status(bool passed)
        {
            return passed ? EasyFixResultReport.Passed : "Failed";
        }
    }
}
