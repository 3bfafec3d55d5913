using System;
using System.Diagnostics;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Dravobex.ContentCentral.HealthService.Licensing
{
    // Drains the AdmInstallRegistration unsync queue. Each drain tick POSTs the oldest
    // row that has not been synced to /api/install/register and marks handled rows
    // synchronized. With no queued row, the same endpoint is polled for activation
    // while the local license state is still unsettled.
    //
    // Policy notes:
    //   • Only the OLDEST unsynced row is POSTed per drain tick.
    //   • A returned license_key is installed as the entitlement. 409 already_bound
    //     and other 4xx responses mark a drained row synchronized.
    //   • Unreachable, timeout, or 5xx leave the row unmarked for the next drain.
    public sealed class InstallRegistration
    {
        private readonly IInstallRegistrationDataSource _dataSource;
        private readonly HttpClient _httpClient;
        private readonly string _baseUrl;          // no trailing slash
        private readonly string _deviceId;
        private readonly string _productId;
        private readonly string _ccVersion;
        private readonly string _machineHostname;
        private readonly LicenseSync _licenseSync;
        private readonly Func<string, CancellationToken, Task> _onEntitlementInstalled;
        private readonly Func<DateTime> _utcNow;
        private readonly Action<string> _resetToFresh;
        private readonly Func<bool> _hasRegistration;

        // A steady state must not spam the Application log every drain tick. Throttle
        // the poll/pending INFO line to at most once per interval.
        private static readonly TimeSpan StatusLogThrottle = TimeSpan.FromHours(1);
        /// <summary>
        /// MinValue makes the first throttled message always emit, because now minus MinValue
        /// exceeds the one-hour throttle.
        /// </summary>
        private DateTime _lastPollLogUtc = DateTime.MinValue;
        /// <summary>
        /// This timestamp is shared by both polled client-error messages, so one of them can
        /// suppress the other for the hour.
        /// </summary>
        private DateTime _lastNotRegisteredLogUtc = DateTime.MinValue;

        public InstallRegistration(
            IInstallRegistrationDataSource dataSource,
            HttpClient httpClient,
            string baseUrl,
            string deviceId,
            string productId,
            string ccVersion,
            string machineHostname,
            LicenseSync licenseSync,
            Func<string, CancellationToken, Task> onEntitlementInstalled = null,
            Func<DateTime> utcNow = null,
            Action<string> resetToFresh = null,
            Func<bool> hasRegistration = null)
        {
            _dataSource = dataSource ?? throw new ArgumentNullException(nameof(dataSource));
            _httpClient = httpClient ?? throw new ArgumentNullException(nameof(httpClient));
            _baseUrl = (baseUrl ?? throw new ArgumentNullException(nameof(baseUrl))).TrimEnd('/');
            _deviceId = deviceId ?? throw new ArgumentNullException(nameof(deviceId));
            _productId = productId ?? throw new ArgumentNullException(nameof(productId));
            // An empty version or hostname is still sent, as an empty string, rather than
            // rejected.
            _ccVersion = ccVersion ?? string.Empty;
            _machineHostname = machineHostname ?? string.Empty;
            _licenseSync = licenseSync ?? throw new ArgumentNullException(nameof(licenseSync));
            _onEntitlementInstalled = onEntitlementInstalled;
            _utcNow = utcNow ?? (() => DateTime.UtcNow);
            // Used by the polled 404 `not_registered` branch to wipe orphaned local state
            // so the install routes back to registration.
            _resetToFresh = resetToFresh ?? InstallReset.ResetToFresh;
            // The defaults are static methods, so tests can swap either side effect without
            // touching the registry or database.
            _hasRegistration = hasRegistration ?? InstallRegistrationGate.HasRegistration;
        }

        // Single drain tick. Logs and returns on any failure; never throws.
        public async Task RunAsync(CancellationToken ct)
        {
            // Only a load failure aborts the tick; an empty queue falls through to the activation
            // poll.
            InstallRegistrationRow row;
            try
            {
                // Oldest unsynced row first.
                row = _dataSource.LoadOldestUnsynced();
            }
            catch (Exception ex)
            {
                LogError("Install registration could not load an unsynchronized row; "
                    + "type " + ex.GetType().FullName + ".");
                return;
            }

            if (row != null)
            {
                // A queued row takes the whole tick. No activation poll runs until the queue is
                // empty.
                await PostAndHandleAsync(row, ct).ConfigureAwait(false);
                return;
            }

            // No unsynced row: poll for activation while the local state is still
            // one the server has not settled.
            if (ShouldPollForActivation())
            {
                await PostAndHandleAsync(null, ct).ConfigureAwait(false);
            }
        }

        // True while the local state still needs registration, is in trial, or has
        // expired trust. A failure to read local state skips the poll for this tick.
        private bool ShouldPollForActivation()
        {
            try
            {
                  // Only TrialExpired, Unactivated and TrialActive poll. Any settled status leaves
                  // the server alone.
                  LicenseStatus status = _licenseSync.CurrentSnapshot().LicenseStatus;
                  return status == LicenseStatus.TrialExpired ||
                      status == LicenseStatus.Unactivated ||
                      status == LicenseStatus.TrialActive;
            }
            catch (Exception ex)
            {
                  LogWarning("Install registration could not read local license state; type " + ex.GetType().FullName + ".");
                  // Returning false means an unreadable state costs one skipped poll rather than a
                  // request built on a guess.
                  return false;
            }
        }

        private async Task PostAndHandleAsync(InstallRegistrationRow rowOrNull, CancellationToken ct)
        {
            // A null row is the poll marker. Everything downstream branches on this rather than on
            // the status.
            bool isPoll = rowOrNull == null;

            string body = BuildRequestJson(rowOrNull);

            var request = new HttpRequestMessage(HttpMethod.Post, _baseUrl + "/api/install/register")
            {
                Content = new StringContent(body, Encoding.UTF8, "application/json"),
            };

            HttpResponseMessage response;
            string responseBody;
            int httpStatus;

            try
            {
                // Checking first avoids sending a request once shutdown has already begun.
                ct.ThrowIfCancellationRequested();
                response = await _httpClient.SendAsync(request, ct).ConfigureAwait(false);
                responseBody = response.Content != null
                    ? await response.Content.ReadAsStringAsync().ConfigureAwait(false)
                    : string.Empty;
            }
            catch (OperationCanceledException) when (ct.IsCancellationRequested)
            {
                // Cancellation propagates only when our own token fired. Otherwise the
                // TaskCanceledException below is treated as an HttpClient timeout and retried.
                throw;
            }
            catch (TaskCanceledException)
            {
                LogWarning("Install registration timed out; it will retry.");
                return;
            }
            catch (HttpRequestException)
            {
                LogWarning("Install registration encountered a network failure; it will retry.");
                return;
            }
            catch (Exception ex)
            {
                // Every other transport failure is swallowed, so RunAsync keeps its never-throws
                // contract for non-cancellation errors.
                LogError("Install registration encountered an unexpected failure; type "
                    + ex.GetType().FullName + ".");
                return;
            }

            httpStatus = (int)response.StatusCode;

            // 5xx is checked before parsing, so a server error page is never read as a body and
            // the row stays queued.
            if (httpStatus >= 500)
            {
                // Transient: leave the row (or do nothing on a poll) unchanged; the
                // next tick retries.
                LogWarning("Install registration received transient HTTP status " + httpStatus
                    + "; it will retry.");
                return;
            }

            // A missing or non-JSON body becomes an empty object. Every ReadString then yields
            // null instead of throwing.
            var body200 = ParseOrEmpty(responseBody);

            // 2xx: success path, classified by license_key and status.
            if (httpStatus >= 200 && httpStatus < 300)
            {
                await HandleSuccessAsync(rowOrNull, body200, ct).ConfigureAwait(false);
                return;
            }

            if (isPoll)
            {
                // A poll has no row to mark, so its 4xx handling only logs or resets.
                HandlePollClientError(httpStatus, body200);
                return;
            }

            // Reaching here means a drained row got a non-2xx, non-5xx status. That covers 4xx and
            // also 1xx/3xx codes that were not redirected.
            HandleClientError(rowOrNull, httpStatus, body200);
        }

        // The registration fields (company_name / contact_email / contact_phone)
        // ride along only on a drained row; a poll sends the identity fields alone.
        private string BuildRequestJson(InstallRegistrationRow rowOrNull)
        {
            if (rowOrNull == null)
            {
                return JsonConvert.SerializeObject(new
                {
                    device_id = _deviceId,
                    product_id = _productId,
                    cc_version = _ccVersion,
                    machine_hostname = _machineHostname,
                });
            }

            return JsonConvert.SerializeObject(new
            {
                device_id = _deviceId,
                product_id = _productId,
                company_name = rowOrNull.CompanyName,
                contact_email = rowOrNull.ContactEmail,
                contact_phone = rowOrNull.ContactPhone,
                cc_version = _ccVersion,
                machine_hostname = _machineHostname,
            });
        }

        // Polled 404 not_registered: the server has no record of this install. Local
        // state is reset only when this install holds a registration or an expired-trust
        // status; otherwise it is simply awaiting first-run registration.
        //
        // Any other polled client error is logged and leaves local state untouched.
        private void HandlePollClientError(int httpStatus, JObject body)
        {
            // The error code comparison is case-insensitive, so "NOT_REGISTERED" also matches.
            string err = ReadString(body, "error");
            if (httpStatus == 404
                && string.Equals(err, "not_registered", StringComparison.OrdinalIgnoreCase))
            {
                // Both reads fail safe to false: a read failure must never reset a
                // healthy install.
                bool hasRegistration = SafeHasRegistration();
                bool hardRevoked = SafeLocalStatus() == LicenseStatus.TrialExpired;

                // Either signal alone is enough to reset. Neither means the install never
                // registered, so no reset happens.
                if (hasRegistration || hardRevoked)
                {
                    try
                    {
                        // A reset failure is logged, and the next poll will see 404 again and
                        // retry the reset.
                        _resetToFresh("install_forgotten");
                        LogInfo(
                            "InstallRegistration: licensing server no longer has this install on file "
                            + "(admin Delete / 'Forget this machine'; "
                            + $"firstRunDone={hasRegistration}, "
                            + $"trialExpired={hardRevoked}); "
                            + "reset to a fresh Unactivated state so the "
                            + "customer is routed to Register.aspx to re-onboard with a fresh trial.");
                    }
                    catch (Exception ex)
                    {
                        LogError("Install registration could not reset forgotten state; type "
                            + ex.GetType().FullName + ".");
                    }
                    // The not-registered log is skipped on this path, so the throttle only covers
                    // installs awaiting first-run.
                    return;
                }

                LogInfoThrottled(ref _lastNotRegisteredLogUtc,
                    "Install registration is awaiting first-run registration.");
                return;
            }

            LogInfoThrottled(ref _lastNotRegisteredLogUtc,
                "Install registration activation poll returned HTTP status " + httpStatus
                + "; local state was unchanged.");
        }

        private async Task HandleSuccessAsync(
            InstallRegistrationRow rowOrNull,
            JObject body,
            CancellationToken ct)
        {
            bool isPoll = rowOrNull == null;
            string installId = ReadString(body, "install_id");
            string status = ReadString(body, "status");
            string licenseKey = ReadString(body, "license_key");
            // A single timestamp is used for every mark and ensure in this response, so they
            // agree.
            DateTime now = _utcNow();

            // An issued entitlement means the server made an actual licensing decision
            // for this install.
            if (!string.IsNullOrWhiteSpace(licenseKey))
            {
                // If the install fails, nothing is marked and no sync happens. The row stays
                // queued, or the poll repeats, until a key persists.
                if (!TryInstallEntitlement(licenseKey))
                {
                    LogError("Install registration could not persist an entitlement; it will retry.");
                    return;
                }

                if (!isPoll)
                {
                    // A mark failure is only logged. The entitlement is already installed, so the
                    // row will be re-POSTed on the next tick.
                    try { _dataSource.MarkSynced(rowOrNull.Id, now, installId); }
                    catch (Exception ex)
                    {
                        LogError("Install registration could not mark an activation synchronized; type "
                            + ex.GetType().FullName + ".");
                    }
                }
                else
                {
                    // A poll that receives a key records a local registration row, so a later
                    // forgotten-install check sees hasRegistration as true.
                    EnsureRegistrationRowSafe(installId, now);
                }

                // Hand the response to the license synchronizer so the host picks up
                // the activation without waiting for the next polling cadence.
                try { _licenseSync.HandleTokenResponse(200, body, null); }
                catch (Exception ex)
                {
                    LogWarning("License synchronization after activation failed; type "
                        + ex.GetType().FullName + ".");
                }

                if (_onEntitlementInstalled != null)
                {
                    try { await _onEntitlementInstalled(licenseKey, ct).ConfigureAwait(false); }
                    catch (OperationCanceledException) { throw; }
                    catch (Exception ex)
                    {
                        LogWarning("Entitlement-install callback failed; type "
                            + ex.GetType().FullName + ".");
                    }
                }
                LogInfo("Install registration activation delivered and entitlement installed.");
                return;
            }

            if (string.Equals(status, "TrialActive", StringComparison.OrdinalIgnoreCase))
            {
                // Deliver the trial state to the host unless local trust has expired.
                if (SafeLocalStatus() != LicenseStatus.TrialExpired)
                {
                    try { _licenseSync.HandleTokenResponse(200, body, null); }
                    catch (Exception ex)
                    {
                        LogWarning("Pending-activation license synchronization failed; type "
                            + ex.GetType().FullName + ".");
                    }
                }
                // On a drained row, TrialActive leaves the row unsynced, so it is POSTed again
                // every tick until a key or another status arrives.
                if (isPoll)
                {
                    EnsureRegistrationRowSafe(installId, now);
                }
                LogInfoThrottled(ref _lastPollLogUtc,
                    "Install registration remains pending administrator activation.");
                return;
            }

            if (string.Equals(status, "TrialExpired", StringComparison.OrdinalIgnoreCase))
            {
                // Deliver the terminal state immediately. Do not mark this row
                // synchronized: a later reset or renewal must still be received by the
                // ordinary poll loop.
                try { _licenseSync.HandleTokenResponse(200, body, null); }
                catch (Exception ex)
                {
                    LogWarning("Trial-expired license synchronization failed; type "
                        + ex.GetType().FullName + ".");
                }
                if (isPoll)
                {
                    EnsureRegistrationRowSafe(installId, now);
                }
                LogInfoThrottled(ref _lastPollLogUtc,
                    "Install registration trial is expired and will be polled again.");
                return;
            }

            if (string.Equals(status, "Bound", StringComparison.OrdinalIgnoreCase))
            {
                // Already-bound re-register with no key: informational.
                LogWarning("Install registration is bound but has no entitlement; local state was unchanged.");
                return;
            }

            // Any other response is effectively an ack; mark synced if drained,
            // or leave local state unchanged if polling.
            if (!isPoll)
            {
                // Marking happens before the sync call, so a sync failure cannot cause the row to
                // be re-sent.
                try { _dataSource.MarkSynced(rowOrNull.Id, now, installId); }
                catch (Exception ex)
                {
                    LogError("Install registration could not mark a row synchronized; type "
                        + ex.GetType().FullName + ".");
                }
                try { _licenseSync.HandleTokenResponse(200, body, null); }
                catch (Exception ex)
                {
                    LogWarning("Post-registration license synchronization failed; type "
                        + ex.GetType().FullName + ".");
                }
                LogWarning("Install registration synchronized without an entitlement.");
                return;
            }

            LogInfoThrottled(ref _lastPollLogUtc,
                "Install registration activation poll returned no entitlement; local state was unchanged.");
        }

        private void EnsureRegistrationRowSafe(string installId, DateTime now)
        {
            // When the response carries no install_id, the device id is stored in its place, so
            // the row never holds null.
            try { _dataSource.EnsureRegistrationRow(string.IsNullOrEmpty(installId) ? _deviceId : installId, now); }
            catch (Exception ex)
            {
                LogWarning("Install registration could not ensure a local recovery row; type "
                    + ex.GetType().FullName + ".");
            }
        }

        // Guarded local-state readers for the 404 not_registered branch above.
        private LicenseStatus SafeLocalStatus()
        {
            // Unactivated is never TrialExpired, so a read failure cannot trigger the
            // hard-revoke reset.
            try { return _licenseSync.CurrentSnapshot().LicenseStatus; }
            catch { return LicenseStatus.Unactivated; }  // fail safe: never reset on a read failure
        }

        private bool SafeHasRegistration()
        {
            try { return _hasRegistration(); }
            catch (Exception ex)
            {
                LogWarning("Install registration state could not be read; type "
                    + ex.GetType().FullName + ".");
                return false;
            }  // fail safe: never reset on a read failure
        }

        private string SafeLocalStatusName()
        {
            try { return _licenseSync.CurrentSnapshot().LicenseStatus.ToString(); }
            catch { return "unknown"; }
        }

        // LogInfo, but suppressed to one emit per StatusLogThrottle.
        private void LogInfoThrottled(ref DateTime lastUtc, string message)
        {
            DateTime now = _utcNow();
            // For example, with the last emit at 10:00, a call at 10:59 is dropped and a call at
            // 11:00 emits.
            if (now - lastUtc < StatusLogThrottle)
            {
                return;
            }
            lastUtc = now;
            LogInfo(message);
        }

        // Persist the entitlement. ValidateKey's format check is the gate.
        private bool TryInstallEntitlement(string licenseKey)
        {
            try
            {
                var license = new UserLicense();
                // A key that fails validation returns false just like a persist failure, so it is
                // retried on the next response.
                if (!license.ValidateKey(licenseKey))
                {
                    LogWarning("InstallRegistration: received license_key failed JWT "
                         + "format validation; skipping persist");
                    return false;
                }
                if (!license.InstallLicense(licenseKey))
                {
                    LogError("InstallRegistration: UserLicense.InstallLicense returned false");
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                LogError("Install registration could not persist entitlement; type "
                    + ex.GetType().FullName + ".");
                return false;
            }
        }

        private void HandleClientError(
            InstallRegistrationRow row,
            int httpStatus,
            JObject body)
        {
            string err = ReadString(body, "error");
            DateTime now = _utcNow();

            // 409 already_bound on a DRAINED row: treat that as success-equivalent
            // for this local row.
            if (httpStatus == 409
                && string.Equals(err, "already_bound", StringComparison.OrdinalIgnoreCase))
            {
                // The value stored for an existing binding comes from license_id, not install_id.
                string licenseId = ReadString(body, "license_id");
                try { _dataSource.MarkSynced(row.Id, now, licenseId); }
                catch (Exception ex)
                {
                    LogError("Install registration could not mark an existing binding synchronized; type "
                        + ex.GetType().FullName + ".");
                }
                LogInfo("Install registration was already bound and was marked synchronized.");
                return;
            }

            // Other 4xx (bad JSON, missing field, oversized field): mark synced so
            // we stop hammering on a malformed row, but log loudly.
            try { _dataSource.MarkSynced(row.Id, now, null); }
            catch (Exception ex)
            {
                LogError("Install registration could not mark a rejected row synchronized; type "
                    + ex.GetType().FullName + ".");
            }
            LogWarning("Install registration was rejected with HTTP status " + httpStatus
                + " and was marked synchronized.");
        }

        private static JObject ParseOrEmpty(string body)
        {
            // Null and empty bodies skip the parser and yield an empty object.
            if (string.IsNullOrEmpty(body)) return new JObject();
            try { return JObject.Parse(body); }
            catch { return new JObject(); }
        }

        private static string ReadString(JObject body, string key)
        {
            var token = body[key];
            if (token == null || token.Type == JTokenType.Null) return null;
            // Non-string tokens such as numbers are rendered as text, so a numeric install_id
            // still reads as a string.
            var s = token.Type == JTokenType.String ? (string)token : token.ToString();
            // Empty strings are normalised to null, so callers test a single absent value.
            return string.IsNullOrEmpty(s) ? null : s;
        }

        /// <summary>
        /// Best-effort operational log entry. Wraps <see cref="EventLog"/> so a
        /// missing Application log source or insufficient privilege never throws
        /// into the service's tick loop. Source is "AdmCCHealthSvc".
        /// </summary>
        private static void LogInfo(string message)
        {
            try { EventLog.WriteEntry("AdmCCHealthSvc", message, EventLogEntryType.Information); }
            catch { /* log unavailable / insufficient privilege — drop the line */ }
        }

        /// <summary>Best-effort operational log entry; same wrapping as
        /// <see cref="LogInfo"/>.</summary>
        private static void LogWarning(string message)
        {
            try { EventLog.WriteEntry("AdmCCHealthSvc", message, EventLogEntryType.Warning); }
            catch { /* log unavailable / insufficient privilege — drop the line */ }
        }

        /// <summary>Best-effort operational log entry; same wrapping as
        /// <see cref="LogInfo"/>. Used for transport / persistence failures the
        /// retry loop is going to swallow.</summary>
        private static void LogError(string message, Exception ex = null)
        {
            try
            {
                // The exception message is not included; only its type is logged.
                string detail = ex != null
                    ? message + Environment.NewLine + "Exception type: " + ex.GetType().FullName + "."
                    : message;
                EventLog.WriteEntry("AdmCCHealthSvc", detail, EventLogEntryType.Error);
            }
            catch { /* log unavailable / insufficient privilege — drop the line */ }
        }
    }

    /// <summary>
    /// Default <see cref="IInstallRegistrationDataSource"/> — wraps the
    /// EntitySpaces-generated <c>AdmInstallRegistration</c> collection +
    /// entity classes (oldest-row query + a MarkSynced UPDATE).
    /// </summary>
    internal sealed class AdmInstallRegistrationDataSource : IInstallRegistrationDataSource
    {
        public InstallRegistrationRow LoadOldestUnsynced()
        {
            // Where filter + OrderBy: oldest unsynced row first. The full row is
            // needed because the registration fields ride along.
            var coll = new AdmInstallRegistrationCollection();
            var q = coll.Query;
            // Rows with a non-null SyncedToPhoneHomeUtc are done. The queue is exactly the
            // null-synced rows, ordered by capture time.
            q.Where(q.SyncedToPhoneHomeUtc.IsNull());
            q.OrderBy(q.CapturedAtUtc.Ascending);
            if (!coll.Load(q) || coll.Count == 0) return null;

            var row = coll[0];
            return new InstallRegistrationRow
            {
                Id = row.Id ?? 0,
                CompanyName = row.CompanyName,
                ContactEmail = row.ContactEmail,
                ContactPhone = row.ContactPhone,
                CapturedAtUtc = row.CapturedAtUtc,
                SyncedToPhoneHomeUtc = row.SyncedToPhoneHomeUtc,
                InstallId = row.InstallId,
            };
        }

        public void MarkSynced(int id, DateTime syncedAtUtc, string installId)
        {
            var entity = new AdmInstallRegistration();
            // A missing row throws rather than silently succeeding. Every caller catches and logs
            // it.
            if (!entity.LoadByPrimaryKey(id))
                throw new InvalidOperationException(
                    $"AdmInstallRegistration row id={id} not found - cannot mark synced.");

            entity.SyncedToPhoneHomeUtc = syncedAtUtc;
            entity.InstallId = installId;
            entity.Save();
        }

        public void EnsureRegistrationRow(string installId, DateTime syncedAtUtc)
        {
            const string placeholderCompanyName = "Recovered install (re-synced from licensing server)";

            var coll = new AdmInstallRegistrationCollection();
            coll.LoadAll();
            // Any existing row, synced or not, counts as registered, so at most one recovery row
            // is ever created.
            if (coll.Count > 0) return;

            var row = new AdmInstallRegistration();
            row.AddNew();
            row.CompanyName = placeholderCompanyName;
            row.ContactEmail = string.Empty;
            row.ContactPhone = null;
            row.CapturedAtUtc = syncedAtUtc;
            // The recovery row is born synced, so the drain never POSTs its placeholder details.
            row.SyncedToPhoneHomeUtc = syncedAtUtc;
            row.InstallId = installId;
            row.Save();
        }
    }
}
