/*
 * Starts the audio scan as soon as the page's view model exists, with no user input needed. A
 * one-shot dispatcher timer hands control to a background worker, which creates or resets the
 * shared audio check object and runs its scan off the UI thread. When the worker completes,
 * whether the scan succeeded or threw, the view navigates to the audio info page.
 */
using System;
using System.ComponentModel;
using HP.SupportFramework.Common.Utilities;
using TelteVel.Models;
using HP.SupportFramework.UI.ViewModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Controls;
using HP.SupportFramework.UI.Navigation;

namespace TelteVel.ViewModels
{
    public class TestRunningVM : ViewModelBase
    {
        /// <summary>
        /// Used as a one-shot trigger: the first tick stops it and starts the scan.
        /// </summary>
        DispatcherTimer testTimer = new DispatcherTimer();

        private Visibility _AudioPlayerDiagnosticFinished = Visibility.Hidden;
        private Visibility _AudioRecorderDiagnosticFinished = Visibility.Hidden;
        private Visibility _AudioPlayerDiagnosticRunning = Visibility.Hidden;
        private Visibility _AudioRecorderDiagnosticRunning = Visibility.Hidden;

        public TestRunningVM()
        {
            try
            {
                // An interval of one millisecond makes the first tick fire almost at once, after
                // the constructor has returned.
                testTimer.Interval = new TimeSpan(0, 0, 0, 0, 1);
                testTimer.Tick += OnTestTimer;

                // In the designer no timer runs, so the design view never starts a real scan.
                if (!DesignerProperties.GetIsInDesignMode(new DependencyObject()))
                    testTimer.Start();
            }
            catch (Exception e)
            {
                if (DebugLog.IsDebug)
                    DebugLog.LogDebugMessage("Exception in TestRunningVM(): " + e.Message);
            }
        }

        private void OnTestTimer(object sender, EventArgs e)
        {
            testTimer.Stop();

            // The scan runs on a background worker; RunWorkerCompleted comes back through the
            // synchronization context captured here, the dispatcher thread.
            BackgroundWorker audioCheckRunner = new BackgroundWorker();
            audioCheckRunner.DoWork += runAudioCheck;
            audioCheckRunner.WorkerReportsProgress = true;
            audioCheckRunner.RunWorkerCompleted += audioCheckRunner_RunWorkerCompleted;
            audioCheckRunner.RunWorkerAsync();
        }

        private void runAudioCheck(object sender, DoWorkEventArgs e)
        {
            if (DebugLog.IsDebug)
                DebugLog.LogDebugMessage("runAudioCheck");

            CommonUtils.ReportingAgent.AddTracking((int)ReportActionCodes.THIRD_LEVEL_AUDIO_CHECK_STARTED);
            
            try
            {
                // The flag is set before the scan starts and is not cleared in this class.
                Application.Current.Properties["testRunning"] = true;

                // The shared object is built on the first run and reset on later runs, so state
                // from an earlier scan does not carry over.
                if (CommonUtils.AudioCheckObj == null)
                    CommonUtils.AudioCheckObj = new AudioDiag();
                else
                    CommonUtils.AudioCheckObj.ResetInternalData();

                // Hands the scan this view model instance before it starts.
                CommonUtils.AudioCheckObj.TestRunningVMInstance = this;
                CommonUtils.AudioCheckObj.RunScan();
            }
            catch (Exception ex)
            {
                if (DebugLog.IsDebug)
                    DebugLog.LogDebugMessage("runAudioCheck exception: " + ex.Message);
            }
        }

        private void audioCheckRunner_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (DebugLog.IsDebug)
                DebugLog.LogDebugMessage("OnFinishTest");

            try
            {
                Navigator.NavigateToUserControl((UserControl)CommonUtils.GetAudioInfoPage());
            }
            catch (Exception ex)
            {
                if (DebugLog.IsDebug)
                    DebugLog.LogDebugMessage("Exception in audioCheckRunner_RunWorkerCompleted(): " + ex.Message);
            }
        }

        public Visibility AudioPlayerDiagnosticFinished
        {
            get { return _AudioPlayerDiagnosticFinished; }
            set { _AudioPlayerDiagnosticFinished = value; OnPropertyChanged("AudioPlayerDiagnosticFinished"); }
        }
        public Visibility AudioRecorderDiagnosticFinished
        {
            get { return _AudioRecorderDiagnosticFinished; }
            set { _AudioRecorderDiagnosticFinished = value; OnPropertyChanged("AudioRecorderDiagnosticFinished"); }
        }
        public Visibility AudioPlayerDiagnosticRunning
        {
            get { return _AudioPlayerDiagnosticRunning; }
            set { _AudioPlayerDiagnosticRunning = value; OnPropertyChanged("AudioPlayerDiagnosticRunning"); }
        }
        public Visibility AudioRecorderDiagnosticRunning
        {
            get { return _AudioRecorderDiagnosticRunning; }
            set { _AudioRecorderDiagnosticRunning = value; OnPropertyChanged("AudioRecorderDiagnosticRunning"); }
        }

    }
}
