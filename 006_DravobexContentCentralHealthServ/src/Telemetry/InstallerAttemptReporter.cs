/*
 * Sends installer attempt reports to the cloud. It walks each folder under the installer-reports
 * root and picks the ones that hold collected-utc.txt but no reported-utc.txt. For each, it posts
 * one JSON payload under the licence manager's bearer token: the device id, the folder name as the
 * attempt, the started and collected timestamps, and the text of every
 * smart-search-provisioning-*.json file. A 2xx answer writes the marker, so that folder is skipped
 * on every later pass. A non-2xx answer logs a warning and moves on to the next folder. Any other
 * exception ends the pass and is logged by type only; cancellation through the token ends it
 * silently.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Dravobex.ContentCentral.HealthService.Licensing;

namespace Dravobex.ContentCentral.HealthService.Telemetry
{
    /// <summary>
    /// Sends the installer attempt reports that SetupHelper collected under
    /// %CommonAppData%\Dravobex\Content Central\InstallerReports\&lt;attempt&gt; and that the cloud
    /// has not accepted yet. An accepted report gets a reported-utc.txt marker; any failure leaves
    /// it for the next retry.
    /// </summary>
    internal static class InstallerAttemptReporter
    {
        /// <summary>
        /// Both the skip test and the write after acceptance use this file name; its content is the
        /// UTC time in round-trip "o" format.
        /// </summary>
        private const string ReportedMarker = "reported-utc.txt";

        /// <summary>
        /// Never throws: the caller starts it without awaiting it.
        /// </summary>
        internal static async Task RetryAsync(EtLicenseManager licenseManager, CancellationToken token)
        {
            // Everything runs inside this try, so the task the caller does not await never ends in
            // a fault.
            try
            {
                string root = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    "Dravobex", "Content Central", "InstallerReports");
                // With no reports root there is nothing to send, and no HttpClient is created.
                if (!Directory.Exists(root)) return;

                // One client serves every folder of this pass and is disposed when the pass ends.
                using (var httpClient = new HttpClient { Timeout = TimeSpan.FromSeconds(30) })
                {
                    foreach (string directory in Directory.GetDirectories(root))
                    {
                        // Cancellation is checked once per folder; the OperationCanceledException
                        // lands in the filtered catch below and is swallowed only when this token
                        // asked for it.
                        token.ThrowIfCancellationRequested();
                        // Only a collected report that was not accepted before is sent.
                        string collected = Path.Combine(directory, "collected-utc.txt");
                        // A folder without collected-utc.txt is not finished collecting; one with
                        // the marker was already accepted.
                        if (!File.Exists(collected) || File.Exists(Path.Combine(directory, ReportedMarker)))
                            continue;

                        var files = new Dictionary<string, string>();
                        // Keyed by file name only; names are unique within one folder, so no entry
                        // overwrites another.
                        foreach (string path in Directory.GetFiles(directory, "smart-search-provisioning-*.json"))
                            files[Path.GetFileName(path)] = File.ReadAllText(path);

                        // started-utc.txt is optional and becomes null in the JSON;
                        // collected-utc.txt is certain to exist by the check above.
                        string started = Path.Combine(directory, "started-utc.txt");
                        var payload = new
                        {
                            deviceId = licenseManager.GetDeviceId(),
                            attempt = Path.GetFileName(directory),
                            startedUtc = File.Exists(started) ? File.ReadAllText(started).Trim() : null,
                            collectedUtc = File.ReadAllText(collected).Trim(),
                            files
                        };

                        var request = new HttpRequestMessage(
                            HttpMethod.Post,
                            PhoneHomeUrlResolver.GetBaseUrl() + "/api/telemetry/installer-attempt")
                        {
                            Content = new StringContent(JsonConvert.SerializeObject(payload), System.Text.Encoding.UTF8, "application/json")
                        };
                        // A token is fetched for each folder, so a token that expires during a
                        // long pass is renewed before the next report.
                        request.Headers.Add("Authorization", "Bearer " + await licenseManager.GetValidTokenAsync(token));

                        var response = await httpClient.SendAsync(request, token);
                        if (!response.IsSuccessStatusCode)
                        {
                            LogWarning("Installer attempt report was not accepted (HTTP status " + ((int)response.StatusCode) + "); it will be retried.");
                            // The loop goes on with the next folder instead of stopping, and this
                            // folder stays unmarked for a later retry.
                            continue;
                        }

                        // The marker is written only after acceptance; if writing it throws, the
                        // outer catch ends the pass and the report is sent again next time.
                        File.WriteAllText(Path.Combine(directory, ReportedMarker), DateTime.UtcNow.ToString("o"));
                    }
                }
            }
            catch (OperationCanceledException) when (token.IsCancellationRequested)
            {
            }
            catch (Exception ex)
            {
                // Only the exception type is logged, not its message.
                LogWarning("Installer attempt report retry failed; type " + ex.GetType().FullName + ".");
            }
        }

        /// <summary>
        /// Failures to write the event log entry are swallowed, so logging cannot throw out of the
        /// catch blocks above.
        /// </summary>
        private static void LogWarning(string message)
        {
            try
            {
                System.Diagnostics.EventLog.WriteEntry(
                    "AdmCCHealthSvc",
                    message,
                    System.Diagnostics.EventLogEntryType.Warning);
            }
            catch { }
        }
    }
}
