/*
 * Checks every ten seconds, until cancelled, that the diagnostics Windows service matches the
 * machine's DiagnosticsSettings.Enabled flag. A marker file under Dravobex\Diagnostics in the
 * common application data folder records that the service was stopped because the setting was off.
 * When the setting is off, Apply creates the marker and stops a running or paused service. When it
 * is on and a marker exists, Apply deletes the marker and starts the stopped service.
 * resumePending lives across passes in RunAsync, so a resume that has begun is finished on later
 * passes.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.ServiceProcess;
using System.Threading;
using System.Threading.Tasks;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;

namespace Dravobex.ContentCentral.HealthService.Monitoring {
    // Aligns the diagnostics service status with the machine-local
    // diagnostics setting without storing a second settings copy.
    internal static class DiagnosticsServiceSettings {
        internal const string ServiceName = "AdmCCDiagnosticsSvc";

        private const string MarkerName = "system-settings.disabled";

        internal static async Task RunAsync(
            CancellationToken cancellationToken,
            Action<string> logError) {
            // Starting from MinValue means the first failure is always logged; after that, at most
            // one failure is logged every five minutes.
            DateTime lastFailure = DateTime.MinValue;
            bool resumePending = false;

            while (!cancellationToken.IsCancellationRequested) {
                try {
                    Apply(ref resumePending);
                } catch (Exception ex) {
                    // Service diagnostics isn't safety-critical; don't fail the
                    // health service, just log occasionally. Type name only;
                    // message text may include configuration or path detail.
                    if (DateTime.UtcNow - lastFailure >= TimeSpan.FromMinutes(5)) {
                        logError($"Diagnostic service setting could not be applied; type {ex.GetType().FullName}.");
                        lastFailure = DateTime.UtcNow;
                    }
                }

                try {
                    // A cancellation during the delay ends the loop at once instead of running one
                    // more pass.
                    await Task.Delay(TimeSpan.FromSeconds(10), cancellationToken);
                } catch (OperationCanceledException) {
                    break;
                }
            }
        }

        private static void Apply(ref bool resumePending) {
            using (ServiceController controller =
                new ServiceController(ServiceName)) {
                ServiceControllerStatus currentStatus;
                try {
                    // A service that does not exist ends the pass quietly. Any other status error
                    // propagates to RunAsync's throttled log.
                    currentStatus = controller.Status;
                } catch (InvalidOperationException ex) when (
                    (ex.InnerException as Win32Exception)?.NativeErrorCode ==
                        NativeMethods.ERROR_SERVICE_DOES_NOT_EXIST) {
                    // Lite has no diagnostics service to manage. Only the
                    // authoritative service-control-manager result is accepted.
                    return;
                }

                bool enabled = new DiagnosticsSettings().Enabled;
                string stateDirectory = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    "Dravobex", "Diagnostics");
                // A missing directory makes GetAttributes throw, which fails the pass. A directory
                // that is a reparse point, such as a junction or symbolic link, is rejected.
                if ((File.GetAttributes(stateDirectory) &
                    FileAttributes.ReparsePoint) != 0) {
                    throw new IOException("Unexpected Diagnostics state directory.");
                }

                string markerPath = Path.Combine(stateDirectory, MarkerName);
                bool markerExists;
                // Only FileNotFoundException means there is no marker. A marker that is a reparse
                // point, or any other error, fails the pass.
                try {
                    if ((File.GetAttributes(markerPath) &
                        FileAttributes.ReparsePoint) != 0) {
                        throw new IOException("Unexpected Diagnostics setting marker.");
                    }

                    markerExists = true;
                } catch (FileNotFoundException) {
                    markerExists = false;
                }

                // Setting off: any pending resume is dropped, an empty marker is created if none
                // exists, and only a Running or Paused service is stopped. A service that is still
                // starting is handled on a later pass.
                if (!enabled) {
                    resumePending = false;
                    if (!markerExists) {
                        using (FileStream marker = File.Open(markerPath,
                            FileMode.CreateNew, FileAccess.Write, FileShare.Read)) {
                        }
                    }

                    if (currentStatus == ServiceControllerStatus.Running ||
                        currentStatus == ServiceControllerStatus.Paused) {
                        controller.Stop();
                    }

                    return;
                }

                // Trace: on pass 1 the marker exists and the status is StopPending, so
                // resumePending becomes true and the marker stays. On pass 2 the status is
                // Stopped, so the marker is deleted and Start is called. On pass 3 there is no
                // marker and the status is Running, so resumePending is cleared.
                if (markerExists) {
                    resumePending = true;
                }

                if (!resumePending ||
                    currentStatus == ServiceControllerStatus.StopPending) {
                    return;
                }

                // The marker is deleted before Start; the catch below recreates it if Start fails.
                if (markerExists) {
                    File.Delete(markerPath);
                }

                try {
                    if (currentStatus == ServiceControllerStatus.Stopped) {
                        controller.Start();
                    } else if (currentStatus == ServiceControllerStatus.Running &&
                        !markerExists) {
                        resumePending = false;
                    }

                    return;
                } catch {
                    // Preserve the operator's transient disable intent if the
                    // dormant diagnostics service cannot be resumed.
                    using (FileStream marker = File.Open(markerPath,
                        FileMode.CreateNew, FileAccess.Write, FileShare.Read)) {
                    }

                    // The recreated marker makes the next pass try the resume again, and the
                    // rethrow sends the error to RunAsync's throttled log.
                    throw;
                }
            }
        }
    }
}
