/*
 * Drives the audio models against AudioHost, whose static driver and device state each test
 * reloads from a small state file. The helpers write an answer file and run the engine as
 * AudioDiag does, so data takes the same path: device handler, answer file, EasyFixManager,
 * report, result rows. The cases cover the welcome preference, the render queue, cancellation, a
 * driver update with rescan and reload, and a failed install.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using TelteVel.Models;
using TelteVel.Stubs;
using TelteVel.ViewModels;
using Xunit;

namespace TelteVel.Tests
{
    public class AudioCheckTests
    {
        /// <summary>
        /// Load reads every line at once, so the temp file can be deleted right after, leaving one
        /// driver line and three devices.
        /// </summary>
        private static void LoadHost(string driver)
        {
            string stateFile = Path.GetTempFileName();
            // Headphones is the only output device that is not the default, so it is the only
            // device in the render queue.
            File.WriteAllLines(stateFile, new[]
            {
                "driver;" + driver,
                "Speakers;output;default;enabled",
                "Headphones;output;-;disabled",
                "Microphone;input;default;enabled"
            });
            AudioHost.Load(stateFile);
            File.Delete(stateFile);
        }

        /// <summary>
        /// Every run of a type shares one answer path, so this write decides which device the
        /// engine reports on.
        /// </summary>
        private static EasyFixResultReport RunPlayerDiagnostic(AudioDevice device, CancellationToken cancellationToken)
        {
            EasyFixResultReport report;
            new AnswerFile().CreateAudioPlayerAnswerFile(device);
            new EasyFixManager(cancellationToken).Run(EasyFixType.AudioPlayerDiagnostic, out report);
            return report;
        }

        [Fact]
        public void WelcomePreferenceRoundTripsThroughTheRegistry()
        {
            // Two fresh WelcomeVM instances read the value, so it must persist beyond the object,
            // and the test leaves it false.
            WelcomeVM welcome = new WelcomeVM();
            welcome.IsHideWelcome = true;
            Assert.True(new WelcomeVM().IsHideWelcome);
            welcome.IsHideWelcome = false;
            Assert.False(new WelcomeVM().IsHideWelcome);
        }

        [Fact]
        public void NextOutputDeviceIsEnabledDiagnosedAndJoinsTheResults()
        {
            LoadHost("installed");
            DefaultDeviceHandler handler = new DefaultDeviceHandler();
            EasyFixDiagnosticResults results = new EasyFixDiagnosticResults();

            AudioDevice device = handler.GetNextAudioRenderDevice();
            Assert.Equal("Headphones", device.Name);
            // This is read before SetEnabled because Enable sets isEnabled on the same AudioDevice
            // instance the host holds, so afterwards it would read true.
            bool isDisabled = !device.isEnabled;
            Assert.True(device.SetEnabled());
            EasyFixResultReport report = RunPlayerDiagnostic(device, CancellationToken.None);
            // The engine now sees the device enabled and writes Passed, and FixDisabledResult
            // turns that row into Fixed, which shows orange.
            if (isDisabled)
                report.FixDisabledResult();
            results.AddResultReport(EasyFixType.AudioPlayerDiagnostic, report);

            List<EasyFixDiagnosticResult> rows = results.GetAudioPlayerEasyFixDiagnosticResults;
            Assert.Equal(new[] { "Headphones: Device present", "Headphones: Device enabled", "Headphones: Audio driver" }, rows.ConvertAll(r => r.HPInternalTaskDescription));
            Assert.Equal(new[] { "Passed", "Fixed", "Passed" }, rows.ConvertAll(r => r.HPInternalStatus));
            Assert.Equal(new[] { "Green", "Orange", "Green" }, rows.ConvertAll(r => r.StatusColor));
            // Each read builds a new list from the stored rows.
            Assert.NotSame(rows, results.GetAudioPlayerEasyFixDiagnosticResults);
            Assert.Empty(results.GetAudioRecorderEasyFixDiagnosticResults);

            // The default device and the input device are not queued; a reset starts the queue over.
            Assert.Null(handler.GetNextAudioRenderDevice());
            // The reset refills the queue from the handler's own list without a reload, so the
            // same instance comes back.
            handler.ResetAudioRenderDeviceQueue();
            Assert.Same(device, handler.GetNextAudioRenderDevice());
        }

        [Fact]
        public void CancelledRunEndsWithoutAReport()
        {
            LoadHost("installed");
            CancellationTokenSource source = new CancellationTokenSource();
            // The token is cancelled before Run, so ThrowIfCancellationRequested throws before the
            // engine writes any report.
            source.Cancel();
            Assert.Throws<OperationCanceledException>(() => RunPlayerDiagnostic(new DefaultDeviceHandler().DefaultRenderDevice, source.Token));
        }

        [Fact]
        public void DriverUpdateNeedsTheRescanAndReloadToEnableDevices()
        {
            LoadHost("missing");
            DefaultDeviceHandler handler = new DefaultDeviceHandler();
            // With the driver missing, the engine writes Failed for the driver check.
            Assert.False(RunPlayerDiagnostic(handler.DefaultRenderDevice, CancellationToken.None).HasPassed(EasyFixResultReport.AudioDriver));

            Assert.True(new AudioDeviceDriver().UpdateDriver());
            // The rescan gives every host device a new Id, while the handler keeps its old
            // instances.
            new DeviceManager().ScanForHardwareChanges();
            // Headphones is disabled, so SetEnabled asks the host to enable its old Id, which no
            // longer matches.
            Assert.False(handler.GetNextAudioRenderDevice().SetEnabled());

            // Reloading picks up the new instances and refills the queue, so Headphones comes back
            // with a current Id.
            handler.ReloadDevices();
            Assert.True(handler.GetNextAudioRenderDevice().SetEnabled());
            Assert.True(RunPlayerDiagnostic(handler.DefaultRenderDevice, CancellationToken.None).HasPassed(EasyFixResultReport.AudioDriver));
        }

        [Fact]
        public void FailedDriverInstallLeavesTheDriverCheckFailed()
        {
            LoadHost("failing");
            // A failing driver stays failing, because InstallDriver changes only missing to
            // installed.
            Assert.False(new AudioDeviceDriver().UpdateDriver());

            EasyFixResultReport report;
            new AnswerFile().CreateAudioRecorderAnswerFile(new DefaultDeviceHandler().DefaultCaptureDevice);
            new EasyFixManager(CancellationToken.None).Run(EasyFixType.AudioRecorderDiagnostic, out report);
            EasyFixDiagnosticResults results = new EasyFixDiagnosticResults();
            results.AddResultReport(EasyFixType.AudioRecorderDiagnostic, report);
            // Index 2 is the driver row, since the engine writes device present, device enabled
            // and then audio driver.
            EasyFixDiagnosticResult driverRow = results.GetAudioRecorderEasyFixDiagnosticResults[2];
            Assert.Equal("Microphone: Audio driver", driverRow.HPInternalTaskDescription);
            Assert.Equal("Failed", driverRow.HPInternalStatus);
            Assert.Equal("Red", driverRow.StatusColor);
            Assert.Empty(results.GetAudioPlayerEasyFixDiagnosticResults);
        }
    }
}
