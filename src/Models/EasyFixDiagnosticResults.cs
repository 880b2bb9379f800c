using System.Collections.Generic;

namespace TelteVel.Models
{
    /// <summary>
    /// The result rows of every report added, a list for each diagnostic.
    /// </summary>
    public class EasyFixDiagnosticResults
    {
        private List<EasyFixDiagnosticResult> _audioPlayerResults = new List<EasyFixDiagnosticResult>();
        private List<EasyFixDiagnosticResult> _audioRecorderResults = new List<EasyFixDiagnosticResult>();

        /// <summary>
        /// A new list on each read, so that a binding refreshed by a change notification shows
        /// the rows added since.
        /// </summary>
        public List<EasyFixDiagnosticResult> GetAudioPlayerEasyFixDiagnosticResults
        {
            get { return new List<EasyFixDiagnosticResult>(_audioPlayerResults); }
        }

        public List<EasyFixDiagnosticResult> GetAudioRecorderEasyFixDiagnosticResults
        {
            get { return new List<EasyFixDiagnosticResult>(_audioRecorderResults); }
        }

        public void AddResultReport(EasyFixType type, EasyFixResultReport report)
        {
            List<EasyFixDiagnosticResult> results = type == EasyFixType.AudioPlayerDiagnostic ? _audioPlayerResults : _audioRecorderResults;
            foreach (KeyValuePair<string, string> check in report.Checks)
            {
                EasyFixDiagnosticResult result = new EasyFixDiagnosticResult();
                result.HPInternalTaskDescription = report.DeviceName + ": " + check.Key;
                result.HPInternalStatus = check.Value;
                result.StatusColor = check.Value == EasyFixResultReport.Passed ? "Green" : check.Value == EasyFixResultReport.Fixed ? "Orange" : "Red";
                results.Add(result);
            }
        }
    }
}
