using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using TelteVel.Stubs;

namespace TelteVel.Models
{
    public class EasyFixManager
    {
        private CancellationToken _cancellationToken;

        public EasyFixManager(CancellationToken cancellationToken)
        {
            _cancellationToken = cancellationToken;
        }

        /// <summary>
        /// Runs the EasyFix engine on the answer file of this type and reads the report it writes.
        /// A cancelled token ends the run with an OperationCanceledException.
        /// </summary>
        public void Run(EasyFixType type, out EasyFixResultReport easyFixResultReport)
        {
            string answerFile = AnswerFile.GetPath(type);
            string reportFile = Path.ChangeExtension(answerFile, ".report");

            _cancellationToken.ThrowIfCancellationRequested();
            Task.Run(() => AudioHost.RunEasyFix(answerFile, reportFile)).Wait(_cancellationToken);

            string[] lines = File.ReadAllLines(reportFile);
            easyFixResultReport = new EasyFixResultReport(lines[0]);
            for (int i = 1; i < lines.Length; i++)
            {
                string[] check = lines[i].Split('=');
                easyFixResultReport.Checks.Add(new KeyValuePair<string, string>(check[0], check[1]));
            }
        }
    }
}
