/*
 * Runs the player diagnostic and then the recorder diagnostic in turn, naming each one's default
 * device in an answer file first. It switches TestRunningVMInstance's running and finished
 * visibilities around each run. Both reports go into Results, but only the player report sets
 * CommonUtils.AudioDeviceDriverInstalled. TestRunningVMInstance must be set before RunScan, and
 * ResetInternalData clears the results and rereads the devices between scans.
 */
using System.Threading;
using System.Windows;
using HP.SupportFramework.Common.Utilities;
using TelteVel.ViewModels;

namespace TelteVel.Models
{
    /// <summary>
    /// The first-level audio check: the player diagnostic on the default output device, then the
    /// recorder diagnostic on the default input device. It keeps their results for the results
    /// page.
    /// </summary>
    public class AudioDiag
    {
        /// <summary>
        /// Loads the host's devices when this object is built, so later host changes appear only
        /// after ResetInternalData.
        /// </summary>
        private DefaultDeviceHandler _defaultDeviceHandler = new DefaultDeviceHandler();

        public AudioDiag()
        {
            Results = new EasyFixDiagnosticResults();
        }

        public EasyFixDiagnosticResults Results { get; private set; }
        public TestRunningVM TestRunningVMInstance { get; set; }

        public DefaultDeviceHandler GetDefaultDeviceHandler
        {
            get { return _defaultDeviceHandler; }
        }

        public void ResetInternalData()
        {
            // A new results object, so rows from an earlier scan are not kept alongside the new
            // ones.
            Results = new EasyFixDiagnosticResults();
            _defaultDeviceHandler.ReloadDevices();
        }

        /// <summary>
        /// Blocks the calling thread through both engine runs, and a null TestRunningVMInstance
        /// throws before any run starts.
        /// </summary>
        public void RunScan()
        {
            TestRunningVMInstance.AudioPlayerDiagnosticRunning = Visibility.Visible;
            new AnswerFile().CreateAudioPlayerAnswerFile(_defaultDeviceHandler.DefaultRenderDevice);
            EasyFixResultReport playerReport = RunDiagnostic(EasyFixType.AudioPlayerDiagnostic);
            TestRunningVMInstance.AudioPlayerDiagnosticRunning = Visibility.Hidden;
            TestRunningVMInstance.AudioPlayerDiagnosticFinished = Visibility.Visible;

            TestRunningVMInstance.AudioRecorderDiagnosticRunning = Visibility.Visible;
            new AnswerFile().CreateAudioRecorderAnswerFile(_defaultDeviceHandler.DefaultCaptureDevice);
            RunDiagnostic(EasyFixType.AudioRecorderDiagnostic);
            TestRunningVMInstance.AudioRecorderDiagnosticRunning = Visibility.Hidden;
            TestRunningVMInstance.AudioRecorderDiagnosticFinished = Visibility.Visible;

            CommonUtils.AudioDeviceDriverInstalled = playerReport.HasPassed(EasyFixResultReport.AudioDriver);
        }

        private EasyFixResultReport RunDiagnostic(EasyFixType type)
        {
            EasyFixResultReport report;
            // CancellationToken.None means this run cannot be cancelled, and Run returns once the
            // engine has written its report.
            new EasyFixManager(CancellationToken.None).Run(type, out report);
            Results.AddResultReport(type, report);
            return report;
        }
    }
}
