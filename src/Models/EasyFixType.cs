/*
 * Selects which diagnostic runs and names its answer and report files.
 */
namespace TelteVel.Models
{
    public enum EasyFixType
    {
        AudioPlayerDiagnostic,
        AudioRecorderDiagnostic
    }
}
