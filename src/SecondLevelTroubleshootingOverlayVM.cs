/*
 * Drives a second-level troubleshooting overlay for audio playback, working with the device
 * handler held by the shared audio check object. The speaker test button plays an animated sound
 * test and unlocks the Yes/No answer when it ends. Yes records the outcome and closes the
 * application. No runs the audio-player diagnostic on the next available render device in the
 * background, then shows either its results or launches the virtual agent. UpdateAudioDeviceDriver
 * can install a missing driver and falls back to the No path when that fails.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using HP.SupportFramework.Common.Utilities;
using TelteVel.Models;
using HP.SupportFramework.UI.ViewModel;
using System.Windows;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using HP.SupportFramework.UI.Navigation;

namespace TelteVel.ViewModels
{
    public class SecondLevelTroubleshootingOverlayVM : ViewModelBase
    {

        /// <summary>
        /// Holds the report from every successful ProcessOtherAudioDevices run; GetCheckResults and
        /// the results list getter read it back.
        /// </summary>
        private EasyFixDiagnosticResults _easyFixDiagnosticResults;
        public ICommand AudioPlayerTestCommand { get; set; }
        public ICommand CloseCommand { get; set; }
        public ICommand RadioButtonYesClickCommand { get; set; }
        public ICommand RadioButtonNoClickCommand { get; set; }
        public ICommand OpenVirtualAgentCommand { get; set; }
        public ICommand ContactHPCommand { get; set; }

        private String _gifFilename;

        /// <summary>
        /// Reached through CommonUtils.AudioCheckObj, so the scan that creates that object must
        /// have run before this view model is built.
        /// </summary>
        private DefaultDeviceHandler _defaultDeviceHandler;
        /// <summary>
        /// Created only in the constructor, so once HandleCloseCommand cancels it the token stays
        /// cancelled for the rest of this instance's life.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        private CancellationToken _cancellationToken = CancellationToken.None;

        public SecondLevelTroubleshootingOverlayVM()
        {
            CloseCommand = new RelayCommand(HandleCloseCommand);
            AudioPlayerTestCommand = new RelayCommand(HandleAudioPlayerTestCommand);
            RadioButtonYesClickCommand = new RelayCommand(HandleRadioButtonYesClickCommand);
            RadioButtonNoClickCommand = new RelayCommand(HandleRadioButtonNoClickCommand);
            OpenVirtualAgentCommand = new RelayCommand(HandleOpenVirtualAgentCommand);
            ContactHPCommand = new RelayCommand(HandleContactHPCommand);
            
            _easyFixDiagnosticResults = new EasyFixDiagnosticResults();

            _defaultDeviceHandler = CommonUtils.AudioCheckObj.GetDefaultDeviceHandler;
            // Resets the device queue so that GetNextAudioRenderDevice in ProcessOtherAudioDevices
            // works on a fresh queue for this overlay.
            _defaultDeviceHandler.ResetAudioRenderDeviceQueue();

            _cancellationTokenSource = new CancellationTokenSource();
            // This token is passed to EasyFixManager, which ties any diagnostic run to the
            // overlay's close action.
            _cancellationToken = _cancellationTokenSource.Token;
        }

        /// <summary>
        /// Locks the controls while the test animation plays; EnableControlsCallback, handed to the
        /// animation, unlocks them and clears the radio buttons when it ends.
        /// </summary>
        public void HandleAudioPlayerTestCommand(object param)
        {
            if (DebugLog.IsDebug)
                DebugLog.LogDebugMessage("Second Level Audio Player Test clicked");

            try
            {
                DisableControls();

                // The resource file name is looked up once from the first command parameter and
                // reused on later clicks.
                if (_gifFilename == null)
                {
                    _gifFilename = CommonUtils.GetResourceFilename(param);
                }

                _gifPlayer = CommonUtils.AnimateTestSound(param, _gifFilename, 168, EnableControlsCallback);
                CommonUtils.ReportingAgent.AddTracking((int)ReportActionCodes.AUDIO_PLAYER_SECOND_LEVEL_SPEAKER_TEST_INVOKED);
            }
            catch (Exception e)
            {
                if (DebugLog.IsDebug)
                    DebugLog.LogDebugMessage("Exception on HandleAudioPlayerTestCommand() => " + e.Message);
            }
        }

        /// <summary>
        /// Stops a running animation, cancels any diagnostic sharing the token, then hides the
        /// overlay.
        /// </summary>
        private void HandleCloseCommand(object sender)
        {
            if (_gifPlayer != null)
            {
                if (_gifPlayer.isAnimating)
                    _gifPlayer.Stop();

                _gifPlayer = null;
            }

            if (_cancellationTokenSource != null)
                _cancellationTokenSource.Cancel();

            Navigator.SetOverlayVisibility(false);
        }

        private void HandleRadioButtonYesClickCommand(object sender)
        {
            CheckYesRadioButton = true;
            CommonUtils.ReportingAgent.AddTracking((int)ReportActionCodes.AUDIO_PLAYER_SECOND_LEVEL_PROBLEM_SOLVED_YES);
            // Answering Yes ends the whole application with exit code 0 right after the tracking
            // call.
            Application.Current.Shutdown(0);
        }

        /// <summary>
        /// Static, so the animation reference is shared by every instance of this view model, not
        /// just this overlay.
        /// </summary>
        private static GifPlayer _gifPlayer = null;

        /// <summary>
        /// Built once when the type is first used, as the translated error text framed by '#'
        /// characters.
        /// </summary>
        private static String _Error = "#" + CommonUtils.GetTranslationFor("AC_Error") + "#";


        /// <summary>
        /// Handed to LaunchVirtualAgent; reveals the contact option once the agent reports it has
        /// loaded.
        /// </summary>
        private void OnAfterVirtualAgentLoadedCallback(object sender, EventArgs e)
        {
            ContactHPVisibility = Visibility.Visible;
        }

        private void HandleRadioButtonNoClickCommand(object sender)
        {
            // A null sender marks a call from UpdateAudioDeviceDriver after a failed driver
            // update, which skips checking the No button and its tracking entry.
            if (sender != null)
            {
                CheckNoRadioButton = true;
                CommonUtils.ReportingAgent.AddTracking((int)ReportActionCodes.AUDIO_PLAYER_SECOND_LEVEL_PROBLEM_SOLVED_NO);
            }

            DisableControls();

            // The device diagnostic runs on a worker thread so the command returns at once; the
            // visibility flags set inside drive the progress and result panels.
            Task.Run(() =>
            {
                OtherDevicesDiagnosticRunning = Visibility.Visible;
                OtherDevicesDiagnosticStarted = Visibility.Visible;

                // True means one more render device was enabled and diagnosed, so its results are
                // shown; false means no device was left or the run failed, and the user is sent to
                // the virtual agent instead.
                if (ProcessOtherAudioDevices())
                {
                    OtherDevicesDiagnosticRunning = Visibility.Collapsed;
                    OtherDevicesDiagnosticFinished = Visibility.Visible;
                    ShowVirtualAgentWhenFinished = Visibility.Visible;
                    EnableAudioPlayerTestButton = true;
                    EnableSecondLevelResults = true;
                    // The setter ignores the value and only raises PropertyChanged, which makes
                    // bindings call the getter again and rebuild the list from
                    // _easyFixDiagnosticResults.
                    AudioPlayerEasyFixDiagnosticResults = null;
                }
                else
                {
                    OtherDevicesDiagnosticRunning = Visibility.Collapsed;
                    OtherDevicesDiagnosticStarted = Visibility.Collapsed;
                    OtherDevicesDiagnosticFinished = Visibility.Collapsed;

                    CommonUtils.ReportingAgent.AddTracking((int)ReportActionCodes.THIRD_LEVEL_AUDIO_PLAYER_BEFORE_LAUNCHING_VIRTUAL_AGENT_FIRST_LOAD);
                    CommonUtils.LaunchVirtualAgent(OnAfterVirtualAgentLoadedCallback);

                    // Waits five seconds on another worker before offering the virtual agent
                    // button, without holding up the rest of this branch.
                    Task.Run(() =>
                        {
                            Thread.Sleep(5000);
                            ShowVirtualAgentWhenFinished = Visibility.Visible;
                        }
                        );
                    EnableAudioPlayerTestButton = true;
                    _gifPlayer = null;
                }                        
            });
        }

        private void HandleOpenVirtualAgentCommand(object sender)
        {
            // Launch and tracking run off the calling thread; an exception from either is logged
            // and the tracking call is skipped if the launch throws.
            Task.Run(() =>
                {
                    try
                    {
                        CommonUtils.LaunchVirtualAgent(OnAfterVirtualAgentLoadedCallback);
                        CommonUtils.ReportingAgent.AddTracking((int)ReportActionCodes.AUDIO_PLAYER_SECOND_LEVEL_PROBLEM_SOLVED_NO_LAUNCH_VIRTUAL_AGENT);
                    }
                    catch (Exception e)
                    {
                        if (DebugLog.IsDebug)
                            DebugLog.LogDebugMessage("Exception on HandleOpenVirtualAgentCommand() => " + e.Message);
                    }
                }
            );
        }

        public bool EnableSecondLevelResults
        {
            get { return _enableSecondLevelResults; }
            set
            {
                _enableSecondLevelResults = value;
                OnPropertyChanged("EnableSecondLevelResults");
            }
        }

        private void HandleContactHPCommand(object sender)
        {
            // Runs the contact-support action on a worker thread and only logs a failure.
            Task.Run(() =>
                {
                    try
                    {
                        CommonUtils.ContactHPSupport();
                    }
                    catch (Exception e)
                    {
                        if (DebugLog.IsDebug)
                            DebugLog.LogDebugMessage("Exception on HandleContactHPCommand() => " + e.Message);
                    }
                });
        }

        private bool _enableSecondLevelResults;
        private string _OverlayHeaderText;
        private bool _enableAudioPlayerTestButton;
        private bool _enableProblemSolved;
        private bool _checkNoRadioButton;
        private bool _checkYesRadioButton;

        public string OverlayHeaderText
        {
            get { return _OverlayHeaderText; }
            set
            {
                _OverlayHeaderText = value;
                OnPropertyChanged("OverlayHeaderText");
            }
        }

        public bool EnableAudioPlayerTestButton
        {
            get { return _enableAudioPlayerTestButton; }
            set
            {
                _enableAudioPlayerTestButton = value;
                OnPropertyChanged("EnableAudioPlayerTestButton");
            }
        }

        public bool EnableProblemSolved
        {
            get { return _enableProblemSolved; }
            set
            {
                _enableProblemSolved = value;
                OnPropertyChanged("EnableProblemSolved");
            }
        }


        public bool CheckNoRadioButton
        {
            get { return _checkNoRadioButton; }
            set
            {
                _checkNoRadioButton = value;
                OnPropertyChanged("CheckNoRadioButton");
            }
        }

        public bool CheckYesRadioButton
        {
            get { return _checkYesRadioButton; }
            set
            {
                _checkYesRadioButton = value;
                OnPropertyChanged("CheckYesRadioButton");
            }
        }

        /// <summary>
        /// Runs when the test animation finishes: unlocks the test and answer controls, clears both
        /// radio buttons and drops the animation reference.
        /// </summary>
        private void EnableControlsCallback(object sender, EventArgs e)
        {
            EnableAudioPlayerTestButton = true;
            EnableProblemSolved = true;
            CheckYesRadioButton = false;
            CheckNoRadioButton = false;
            _gifPlayer = null;
        }
        /// <summary>
        /// Puts the overlay back to its idle layout before a new action; Hidden keeps a panel's
        /// layout space while Collapsed frees it, which is why the started panel and too-long
        /// notice use Hidden.
        /// </summary>
        private void DisableControls()
        {
            EnableAudioPlayerTestButton = false;
            EnableProblemSolved = false;
            EnableSecondLevelResults = false;
            OtherDevicesDiagnosticRunning = Visibility.Collapsed;
            OtherDevicesDiagnosticFinished = Visibility.Collapsed;
            OtherDevicesDiagnosticStarted = Visibility.Hidden;
            ShowVirtualAgentWhenFinished = Visibility.Collapsed;
            ContactHPVisibility = Visibility.Collapsed;
            UpdateTakingTooLong = Visibility.Hidden;
        }

        private Visibility _otherDevicesDiagnosticRunning = Visibility.Collapsed;
        private Visibility _otherDevicesDiagnosticFinished = Visibility.Collapsed;
        private Visibility _showVirtualAgentWhenFinished = Visibility.Collapsed;
        private Visibility _otherDevicesDiagnosticStarted = Visibility.Collapsed;
        /// <summary>
        /// No initializer, so this starts as Visibility.Visible, the enum's default value.
        /// </summary>
        private Visibility _driverUpdateRunning;
        private Visibility _driverUpdatedSuccessfully = Visibility.Hidden;
        private Visibility _driverUpdatedError = Visibility.Hidden;
        private Visibility _updateTakingTooLong = Visibility.Hidden;
        private Visibility _ContactHPVisibility = Visibility.Collapsed;

        public Visibility OtherDevicesDiagnosticRunning
        {
            get { return _otherDevicesDiagnosticRunning; }
            set
            {
                _otherDevicesDiagnosticRunning = value;
                OnPropertyChanged("OtherDevicesDiagnosticRunning");
            }
        }

        public Visibility OtherDevicesDiagnosticFinished
        {
            get { return _otherDevicesDiagnosticFinished; }
            set
            {
                _otherDevicesDiagnosticFinished = value;
                OnPropertyChanged("OtherDevicesDiagnosticFinished");
            }
        }

        public Visibility ShowVirtualAgentWhenFinished
        {
            get { return _showVirtualAgentWhenFinished; }
            set
            {
                _showVirtualAgentWhenFinished = value;
                OnPropertyChanged("ShowVirtualAgentWhenFinished");
            }
        }

        public Visibility OtherDevicesDiagnosticStarted
        {
            get { return _otherDevicesDiagnosticStarted; }
            set
            {
                _otherDevicesDiagnosticStarted = value;
                OnPropertyChanged("OtherDevicesDiagnosticStarted");
            }
        }

        public Visibility DriverUpdateRunning
        {
            get { return _driverUpdateRunning; }
            set { _driverUpdateRunning = value; OnPropertyChanged("DriverUpdateRunning"); }
        }

        public Visibility DriverUpdatedSuccessfully
        {
            get { return _driverUpdatedSuccessfully; }
            set { _driverUpdatedSuccessfully = value; OnPropertyChanged("DriverUpdatedSuccessfully"); }
        }

        public Visibility DriverUpdatedError
        {
            get { return _driverUpdatedError; }
            set { _driverUpdatedError = value; OnPropertyChanged("DriverUpdatedError"); }
        }               

        public Visibility UpdateTakingTooLong
        {
            get { return _updateTakingTooLong; }
            set { _updateTakingTooLong = value; OnPropertyChanged("UpdateTakingTooLong"); }
        }
            
        public Visibility ContactHPVisibility
        {
            get { return _ContactHPVisibility; }
            set { _ContactHPVisibility = value; OnPropertyChanged("ContactHPVisibility"); }
        }
            
        /// <summary>
        /// Outcome trace: with the driver already installed, success starts true, no update runs
        /// and the rescan branch is skipped; with it missing, success comes from UpdateDriver, and
        /// true then rescans hardware and reloads devices, while false shows the error and
        /// continues as if the user had answered No.
        /// </summary>
        public void UpdateAudioDeviceDriver()
        {
            try
            {
                DisableControls();

                bool success = CommonUtils.AudioDeviceDriverInstalled;

                if (!CommonUtils.AudioDeviceDriverInstalled)
                {
                    CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
                    CancellationToken cancellationToken = cancellationTokenSource.Token;

                    // Runs the three-minute watchdog beside the update; it gets its own token
                    // source, separate from the overlay's.
                    Task.Run(() => ActivateDriverUpdateTimer(cancellationToken));

                    try
                    {
                        // A driver update that throws leaves success at its start value, false,
                        // because this block only runs when the driver is not installed.
                        success = new AudioDeviceDriver().UpdateDriver();
                    }
                    catch (Exception e)
                    {
                        // A driver update that throws is a failed update: success stays false.
                        if (DebugLog.IsDebug)
                            DebugLog.LogDebugMessage("Exception on UpdateDriver() => " + e.Message);
                    }
                    
                    // Stops the watchdog so it cannot show the too-long notice after the update
                    // has returned.
                    cancellationTokenSource.Cancel();

                    UpdateTakingTooLong = Visibility.Hidden;
                }

                DriverUpdateRunning = Visibility.Hidden;
                DriverUpdatedSuccessfully = success ? Visibility.Visible : Visibility.Hidden;
                DriverUpdatedError = success ? Visibility.Hidden : Visibility.Visible;
                // The speaker test is offered again only after a good driver state.
                EnableAudioPlayerTestButton = success;

                /* Driver install failed. Stop audio check and go to report. */
                if (!success)
                {
                    CommonUtils.ReportingAgent.AddTracking((int)ReportActionCodes.THIRD_LEVEL_UPDATE_DRIVER_FAILED);
                    HandleRadioButtonNoClickCommand(null);
                }
                /* Driver installed now. Scan for hardware to get the new UUID for the audio device. */
                else if (!CommonUtils.AudioDeviceDriverInstalled)
                {
                    CommonUtils.ReportingAgent.AddTracking((int)ReportActionCodes.THIRD_LEVEL_UPDATE_DRIVER_SUCCEEDED);
                    new DeviceManager().ScanForHardwareChanges();
                    // The rescan gives the device new identifiers, so the handler's device list is
                    // reloaded before anything else uses it.
                    _defaultDeviceHandler.ReloadDevices();
                    // Set last, so a later call sees the driver as installed and skips the update.
                    CommonUtils.AudioDeviceDriverInstalled = success;
                }
            }
            catch (Exception e )
            {
                if (DebugLog.IsDebug)
                    DebugLog.LogDebugMessage("Exception on UpdateAudioDeviceDriver() => " + e.Message);
            }
        }

        /// <summary>
        /// Polls the token once a second for up to about three minutes of elapsed time; if the
        /// update is still running then, it shows the too-long notice.
        /// </summary>
        private void ActivateDriverUpdateTimer(CancellationToken cancellationToken)
        {
            Stopwatch timetaken = Stopwatch.StartNew();

            while (!cancellationToken.IsCancellationRequested && timetaken.Elapsed.Minutes < 3)
            {
                Thread.Sleep(1000);
            }
        
            timetaken.Stop();

            if (!cancellationToken.IsCancellationRequested)
            {
                UpdateTakingTooLong = Visibility.Visible;
            }
        }

        private void OnDriverUpdateTimer(object sender, EventArgs eventArgs)
        {
            UpdateTakingTooLong = Visibility.Visible;
        }

        /// <summary>
        /// Recomputed on each read: the stored report's audio-player results, or a one-item error
        /// list when no report object exists; tracking is only added for real results.
        /// </summary>
        public List<EasyFixDiagnosticResult> AudioPlayerEasyFixDiagnosticResults
        {
            get
            {
                EasyFixDiagnosticResults resultList = null; 
                List<EasyFixDiagnosticResult> errorList = null;
                List<EasyFixDiagnosticResult> result = null;

                try
                {
                    GetCheckResults(out resultList, out errorList);
                    result = resultList != null ? resultList.GetAudioPlayerEasyFixDiagnosticResults : errorList;

                    if(resultList != null)
                        CommonUtils.ReportingAgent.AddResultTrackingForAdditionalDevices(EasyFixType.AudioPlayerDiagnostic, result);
                }
                catch (Exception e)
                {
                    if (DebugLog.IsDebug)
                        DebugLog.LogDebugMessage("Exception on Overlay AudioPlayerEasyFixDiagnosticResults() => " + e.Message);
                }

                // Null when the lookup threw, so bindings get no items rather than an exception.
                return result;
            }
            set { OnPropertyChanged("AudioPlayerEasyFixDiagnosticResults"); } 
        }

        /// <summary>
        /// Takes devices from the queue until one can be enabled, recursing past any that refuse; a
        /// null device or any exception gives false, and only a completed diagnostic with its
        /// report stored gives true.
        /// </summary>
        private bool ProcessOtherAudioDevices()
        {
            bool retCode = false;

            try
            { 
                EasyFixManager easyFixManager = new EasyFixManager(_cancellationToken);
                EasyFixResultReport easyFixResultReport = null;
                AudioDevice nextAudioRenderDevice = _defaultDeviceHandler.GetNextAudioRenderDevice();

                if (nextAudioRenderDevice != null)
                {
                    // Read before SetEnabled changes it, so the report can be adjusted afterwards
                    // for a device that was disabled before the diagnostic.
                    bool isDisabled = !nextAudioRenderDevice.isEnabled;

                    if (nextAudioRenderDevice.SetEnabled())
                    {
                        AnswerFile answerFile = new AnswerFile();
                        // The answer file for the chosen device is written before the diagnostic
                        // runs.
                        answerFile.CreateAudioPlayerAnswerFile(nextAudioRenderDevice);
                        easyFixManager.Run(EasyFixType.AudioPlayerDiagnostic, out easyFixResultReport);

                        if(isDisabled)
                            easyFixResultReport.FixDisabledResult();

                        _easyFixDiagnosticResults.AddResultReport(EasyFixType.AudioPlayerDiagnostic, easyFixResultReport);
                        retCode = true;
                    }
                    else
                        return ProcessOtherAudioDevices();
                }
            }
            catch (Exception)
            {
            }

            return retCode;
        }

        /// <summary>
        /// Sets both outputs to null first, so a caller sees null for both if the lookup throws.
        /// </summary>
        private void GetCheckResults(out EasyFixDiagnosticResults diagnosticResults, out List<EasyFixDiagnosticResult> resultErrors)
        {
            diagnosticResults = null;
            resultErrors = null;

            try
            {
                diagnosticResults = _easyFixDiagnosticResults;

                // Only a missing results object produces the error row, in red with the shared
                // error text as both task description and status.
                if (diagnosticResults == null)
                {
                    resultErrors = new List<EasyFixDiagnosticResult>();
                    EasyFixDiagnosticResult error = new EasyFixDiagnosticResult();
                    error.HPInternalTaskDescription = _Error;
                    error.HPInternalStatus = _Error;
                    error.StatusColor = "Red";
                    resultErrors.Add(error);
                }
            }
            catch (Exception e)
            {
                if (DebugLog.IsDebug)
                    DebugLog.LogDebugMessage("Exception in Overlay GetCheckResults(): " + e.Message);
            }
        }
    }
}
