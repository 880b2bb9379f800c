/*
 * Writes a device name to a fixed file for each diagnostic in the temp folder, and EasyFixManager
 * derives its report path from the same GetPath result.
 */
using System.IO;

namespace TelteVel.Models
{
    /// <summary>
    /// Writes the answer file that tells the EasyFix engine which device a diagnostic tests.
    /// </summary>
    public class AnswerFile
    {
        public static string GetPath(EasyFixType type)
        {
            // For AudioPlayerDiagnostic this gives <temp>\TelteVel\AudioPlayerDiagnostic.answer,
            // one fixed path for each type.
            return Path.Combine(Path.GetTempPath(), "TelteVel", type + ".answer");
        }

        public void CreateAudioPlayerAnswerFile(AudioDevice device)
        {
            Create(EasyFixType.AudioPlayerDiagnostic, device);
        }

        public void CreateAudioRecorderAnswerFile(AudioDevice device)
        {
            Create(EasyFixType.AudioRecorderDiagnostic, device);
        }

        private void Create(EasyFixType type, AudioDevice device)
        {
            string path = GetPath(type);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // This overwrites any earlier answer for this type, and a null device throws here.
            File.WriteAllText(path, device.Name);
        }
    }
}
