using System;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using Newtonsoft.Json.Linq;

namespace Dravobex.ContentCentral.HealthService.Licensing
{
    using Dravobex.ContentCentral.BusinessObjects.Licensing;

    /// <summary>
    /// Mapping helper between phone-home responses and local license state.
    /// Persistence is hidden behind <see cref="ILocalLicenseStateWriter"/>.
    /// </summary>
    public sealed class LicenseSync
    {
        /// <summary>
        /// Trial window: how long a <see cref="LicenseStatus.TrialActive"/> with a
        /// <see cref="LicenseStateSnapshot.TrialStartedUtc"/> stays usable before
        /// <see cref="EvaluateTrial"/> flips it to <see cref="LicenseStatus.TrialExpired"/>. 7 days.
        /// </summary>
        public static readonly TimeSpan TrialDuration = TimeSpan.FromDays(7);

        private readonly ILocalLicenseStateWriter _writer;
        private readonly Func<DateTime> _utcNow;

        /// <param name="writer">Where snapshots are persisted.</param>
        /// <param name="utcNow">Test seam; defaults to <see cref="DateTime.UtcNow"/>.</param>
        public LicenseSync(ILocalLicenseStateWriter writer, Func<DateTime> utcNow = null)
        {
            // utcNow defaults to the system clock; tests pass a fixed clock to drive the trial
            // window and timestamps.
            _writer = writer ?? throw new ArgumentNullException(nameof(writer));
            _utcNow = utcNow ?? (() => DateTime.UtcNow);
        }

        // =====================================================================
        // Public API — every method that changes state persists its updated snapshot before returning
        // =====================================================================

        /// <summary>
        /// Process the response to the token phone-home call. On 2xx, parse the body
        /// (status, productId, licenseId, optional maintenance/trial fields), compute the entitlement-token
        /// byte SHA-256 if supplied, and persist. On non-2xx, the mapped status (if any), failure code
        /// and failure time are captured.
        /// Returns the persisted snapshot.
        /// </summary>
        public LicenseStateSnapshot HandleTokenResponse(
            int httpStatus,
            JObject body,
            byte[] entitlementBytes)
        {
            if (body == null) throw new ArgumentNullException(nameof(body));

            // Read before any change, so a response only alters the fields it carries and every
            // other stored value survives.
            var prior = ReadOrEmpty();
            var now = _utcNow();

            // Only 200 to 299 counts as success; 1xx, 3xx and everything else takes the failure
            // path.
            if (httpStatus >= 200 && httpStatus < 300)
            {
                var updated = ApplyTokenSuccess(prior, body, entitlementBytes, now);
                _writer.Write(updated);
                return updated;
            }

            return ApplyClientErrorAndPersist(
                prior,
                httpStatus,
                body,
                now,
                isTokenCall: true);
        }

        /// <summary>
        /// Process the response to the verify phone-home call. 2xx path picks up the currently-observed
        /// license status from the server and records the success timestamp, so the
        /// "last contact with the License Server" surfaces stay accurate.
        /// </summary>
        public LicenseStateSnapshot HandleVerifyResponse(int httpStatus, JObject body)
        {
            if (body == null) throw new ArgumentNullException(nameof(body));

            var prior = ReadOrEmpty();
            var now = _utcNow();

            if (!(httpStatus >= 200 && httpStatus < 300))
                return ApplyClientErrorAndPersist(prior, httpStatus, body, now, isTokenCall: false);

            // Unlike the token path, a missing status here throws instead of defaulting to Active.
            var mapped = PhoneHomeStatusMapper.FromVerifyResponse(httpStatus, body)
                ?? throw new InvalidOperationException("2xx response must always map to a status.");

            var updated = prior.With(b =>
            {
                b.LicenseStatus = mapped;
                b.LastPhoneHomeSuccessUtc = now;

                // Only maintenance fields are taken from the verify body — leave whatever was on
                // disk (productId, features, hash) in place.
                var maintenanceOk = ReadBool(body, "maintenance_ok");
                if (maintenanceOk.HasValue) b.MaintenanceOk = maintenanceOk;

                var serverMaintenanceEnd = ReadIso(body, "maintenance_end");
                if (serverMaintenanceEnd.HasValue) b.MaintenanceEnd = serverMaintenanceEnd;
            });

            _writer.Write(updated);
            return updated;
        }

        /// <summary>
        /// Process a transport-layer failure (timeout, DNS, TCP, TLS, SDK exception). The
        /// <paramref name="failureCode"/> should be a short stable label like "network_failure"
        /// or "http_timeout"; an empty code is recorded as "network_failure".
        /// </summary>
        public LicenseStateSnapshot HandleNetworkFailure(string failureCode)
        {
            // Only the failure time and code change; status and success time stay put, so one
            // network error does not downgrade the licence.
            var prior = ReadOrEmpty();
            var now = _utcNow();

            var updated = prior.With(b =>
            {
                b.LastPhoneHomeFailureUtc = now;
                // Both null and empty failure codes are stored as "network_failure".
                b.LastPhoneHomeFailureCode = string.IsNullOrEmpty(failureCode) ? "network_failure" : failureCode;
            });

            _writer.Write(updated);
            return updated;
        }

        /// <summary>
        /// Re-evaluate trial-window expiry. If the current state is Trial and
        /// <see cref="TrialDuration"/> has elapsed since <see cref="LicenseStateSnapshot.TrialStartedUtc"/>,
        /// flip status to <see cref="LicenseStatus.TrialExpired"/> and persist. No-op when the trial is still in window,
        /// status is not Trial, or no trial start has been observed.
        /// </summary>
        public LicenseStateSnapshot EvaluateTrial()
        {
            var prior = ReadOrEmpty();
            // Only Trial with a known start can expire; every other state is returned as read,
            // without a write.
            if (prior.LicenseStatus != LicenseStatus.TrialActive) return prior;
            if (!prior.TrialStartedUtc.HasValue) return prior;

            var now = _utcNow();
            // Expiry is strict: at exactly start plus 7 days the trial is still valid. Started 1
            // Jan 00:00 means expired from just after 8 Jan 00:00.
            if (now <= prior.TrialStartedUtc.Value.Add(TrialDuration)) return prior;

            var updated = prior.With(b =>
            {
                b.LicenseStatus = LicenseStatus.TrialExpired;
            });

            _writer.Write(updated);
            return updated;
        }

        // =====================================================================
        // Internals
        // =====================================================================

        /// <summary>Returns the persisted snapshot, or an empty one if nothing's saved yet.</summary>
        public LicenseStateSnapshot CurrentSnapshot()
        {
            return ReadOrEmpty();
        }

        private LicenseStateSnapshot ReadOrEmpty()
        {
            // An absent record gives the empty snapshot, whose status is the default LicenseStatus
            // value.
            return _writer.Read() ?? LicenseStateSnapshot.Empty;
        }

        // ---- token-call success mutator ---------------------------------

        private LicenseStateSnapshot ApplyTokenSuccess(
            LicenseStateSnapshot prior,
            JObject body,
            byte[] entitlementBytes,
            DateTime now)
        {
            // A body with a status string has its status mapped; without one, the 2xx itself is
            // taken as Active below.
            if (!string.IsNullOrEmpty(ReadString(body, "status")))
            {
                // .Value throws if the mapper returns null for a non-empty status.
                var statusFromServer = PhoneHomeStatusMapper.FromTokenResponse(200, body).Value;
                return prior.With(b =>
                {
                    b.LicenseStatus = statusFromServer;
                    b.LastPhoneHomeSuccessUtc = now;

                    // The snake_case key is tried first here, the reverse of the branch without
                    // status below.
                    var licenseFromServer = ReadString(body, "license_id")
                        ?? ReadString(body, "licenseId");
                    if (!string.IsNullOrEmpty(licenseFromServer))
                    {
                        b.LicenseId = licenseFromServer;
                    }
                    else
                    {
                        // install_id is used as the licence id only when neither licence id key is
                        // present.
                        var installFromServer = ReadString(body, "install_id");
                        if (!string.IsNullOrEmpty(installFromServer))
                        {
                            b.LicenseId = installFromServer;
                        }
                    }

                    var trialStartFromServer = ReadIso(body, "trial_started_utc");
                    // A trial start already on disk wins over the server value, so the window
                    // cannot be restarted.
                    if (trialStartFromServer.HasValue && !prior.TrialStartedUtc.HasValue)
                    {
                        b.TrialStartedUtc = trialStartFromServer;
                    }

                    MergeOptionalRichFields(b, body);
                    ApplyEntitlementHash(b, prior, entitlementBytes, now);
                });
            }

            // This path never reads install_id or trial_started_utc.
            return prior.With(b =>
            {
                b.LicenseStatus = LicenseStatus.Active;
                b.LastPhoneHomeSuccessUtc = now;

                var licenseFromServer = ReadString(body, "licenseId")
                    ?? ReadString(body, "license_id");
                if (!string.IsNullOrEmpty(licenseFromServer))
                {
                    b.LicenseId = licenseFromServer;
                }

                MergeOptionalRichFields(b, body);
                ApplyEntitlementHash(b, prior, entitlementBytes, now);
            });
        }

        // ---- shared non-2xx mutator / persistence -----------------------

        private LicenseStateSnapshot ApplyClientErrorAndPersist(
            LicenseStateSnapshot prior,
            int httpStatus,
            JObject body,
            DateTime now,
            bool isTokenCall)
        {
            // Try mapping the body's status code even for non-2xx.
            var mapped = isTokenCall
                ? PhoneHomeStatusMapper.FromTokenResponse(httpStatus, body)
                : PhoneHomeStatusMapper.FromVerifyResponse(httpStatus, body);

            // Failure code comes from "code", else "error"; when neither is present the previous
            // code is cleared to null.
            string failureCode = ReadString(body, "code") ?? ReadString(body, "error");

            var updated = prior.With(b =>
            {
                // An unmapped status leaves the previous status, so a bare error response does not
                // reset the licence.
                if (mapped.HasValue) b.LicenseStatus = mapped.Value;
                b.LastPhoneHomeFailureUtc = now;
                b.LastPhoneHomeFailureCode = failureCode;
                // Error bodies can still update product, maintenance and feature fields.
                MergeOptionalRichFields(b, body);
            });

            _writer.Write(updated);
            return updated;
        }

        // ---- shared body-merge helper -----------------------------------------

        /// <summary>
        /// Pulls the optional fields that can appear on 2xx and non-2xx bodies into the snapshot.
        /// </summary>
        private static void MergeOptionalRichFields(LicenseStateSnapshot.Builder b, JObject body)
        {
            // Absent or empty fields leave the stored value as it was; this merge only ever adds
            // or replaces, never clears.
            var productId = ReadString(body, "productId") ?? ReadString(body, "product_id");
            if (!string.IsNullOrEmpty(productId)) b.ProductId = productId;

            var maintenanceOk = ReadBool(body, "maintenance_ok");
            if (maintenanceOk.HasValue) b.MaintenanceOk = maintenanceOk;

            var serverMaintenanceEnd = ReadIso(body, "maintenance_end");
            if (serverMaintenanceEnd.HasValue) b.MaintenanceEnd = serverMaintenanceEnd;

            var enforceMaintenance = ReadBool(body, "enforce_maintenance");
            if (enforceMaintenance.HasValue) b.EnforceMaintenance = enforceMaintenance;

            var features = body["features"];
            // An explicit JSON null is treated like absence, so features cannot be cleared from
            // the server side.
            if (features != null && features.Type != JTokenType.Null)
            {
                // Stored compactly with no indentation, so the same features always give the same
                // text.
                b.FeaturesJson = features.ToString(Newtonsoft.Json.Formatting.None);
            }
        }

        // ---- entitlement-hash apply -------------------------------------

        /// <summary>
        /// Hashes the supplied entitlement-token bytes with SHA-256 and writes
        /// <see cref="LicenseStateSnapshot.EntitlementHash"/> + <see cref="LicenseStateSnapshot.LastEntitlementUpdatedUtc"/>
        /// only when the hash differs from the prior value (so a re-pull of the same token doesn't churn the timestamp).
        /// No-op when <paramref name="entitlementBytes"/> is null or empty.
        /// </summary>
        private static void ApplyEntitlementHash(
            LicenseStateSnapshot.Builder builder,
            LicenseStateSnapshot prior,
            byte[] entitlementBytes,
            DateTime now)
        {
            // No token means hash and timestamp keep their prior values; they are never cleared.
            if (entitlementBytes == null || entitlementBytes.Length == 0) return;

            byte[] newHash;
            using (var sha = SHA256.Create())
            {
                newHash = sha.ComputeHash(entitlementBytes);
            }

            var prevHash = prior.EntitlementHash;
            // The length check short-cuts SequenceEqual when a stored hash has a different size.
            var same = prevHash != null
                && prevHash.Length == newHash.Length
                && prevHash.SequenceEqual(newHash);

            if (same) return;  // identical token re-pull — don't churn the timestamp

            builder.EntitlementHash = newHash;
            builder.LastEntitlementUpdatedUtc = now;
        }

        // ---- JSON helpers -----------------------------------------------

        private static string ReadString(JObject body, string key)
        {
            var t = body[key];
            if (t == null || t.Type == JTokenType.Null) return null;
            // Non-string tokens are turned into text, so a numeric id such as 42 reads as "42".
            var s = t.Type == JTokenType.String ? (string)t : t.ToString();
            return string.IsNullOrEmpty(s) ? null : s;
        }

        private static bool? ReadBool(JObject body, string key)
        {
            var t = body[key];
            if (t == null || t.Type == JTokenType.Null) return null;
            // Only real JSON booleans count; "true" as a string or 1 gives null and leaves the
            // field unchanged.
            return t.Type == JTokenType.Boolean ? (bool)t : (bool?)null;
        }

        private static DateTime? ReadIso(JObject body, string key)
        {
            var s = ReadString(body, key);
            if (string.IsNullOrEmpty(s)) return null;
            // Times without an offset are taken as UTC; times with one are converted to UTC. An
            // unparseable value is ignored.
            return DateTime.TryParse(
                s,
                CultureInfo.InvariantCulture,
                DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal,
                out var dt)
                ? dt
                : (DateTime?)null;
        }
    }
}
