using System;
using System.Text;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Newtonsoft.Json.Linq;

namespace Dravobex.ContentCentral.HealthService.Licensing
{
    // Detects an upgraded install whose database still holds a legacy license key
    // while local license state and registration rows are missing.
    //
    // In that state it synthesises an AdmInstallRegistration row (CompanyName
    // 'Migrated install (...)', SyncedToPhoneHomeUtc NULL). The InstallRegistration
    // drain tick then POSTs it to /api/install/register, and the row gives the admin a
    // discoverable entry on the unactivated-installs screen for manual binding.
    //
    // Idempotency: the whole tick short-circuits if local license state or any
    // registration row already exists; running it repeatedly post-insert is a no-op.
    //
    // Backend-agnostic worker logic. EntitySpaces access lives in
    // AdmLegacyUpgradeDataSource.
    public sealed class LegacyUpgradeDetector
    {
        private readonly ILegacyUpgradeDataSource _dataSource;
        private readonly Func<DateTime> _utcNow;

        public LegacyUpgradeDetector(
            ILegacyUpgradeDataSource dataSource,
            Func<DateTime> utcNow = null)
        {
            _dataSource = dataSource ?? throw new ArgumentNullException(nameof(dataSource));
            _utcNow = utcNow ?? (() => DateTime.UtcNow);
        }

        /// <summary>
        /// Single detection tick. Returns true iff a synthesised AdmInstallRegistration
        /// row was inserted by this call. Best-effort: any exception inside is
        /// caught, logged, and swallowed.
        /// </summary>
        public bool Run()
        {
            try
            {
                // Either existing check ends the tick. This is what makes repeated runs after an
                // insert return false.
                if (_dataSource.HasLocalLicenseState()) return false;
                if (_dataSource.HasInstallRegistrationRow()) return false;

                string legacyJwt = _dataSource.ReadLegacyUserLicenseKey();
                // A whitespace-only legacy key counts as no legacy install.
                if (string.IsNullOrWhiteSpace(legacyJwt)) return false;

                string placeholderName = BuildPlaceholderCompanyName(legacyJwt);
                // The email is empty and the phone is null, matching the recovery row's shape,
                // with only the placeholder name carrying identity.
                _dataSource.InsertSynthesizedRegistration(
                    placeholderName,
                    string.Empty,
                    null,
                    _utcNow());
                LogWarning($"LegacyUpgradeDetector: synthesized AdmInstallRegistration row " +
                    $"for legacy upgrade ({placeholderName}). Visible on the " +
                    "unactivated-installs admin screen for manual binding.");
                return true;
            }
            catch (Exception ex)
            {
                LogError("LegacyUpgradeDetector: unexpected failure - skipping this tick: " + ex.Message, ex);
                return false;
            }
        }

        // Best-effort identifier extraction from the legacy JWT payload. The
        // payload is never trusted, but the sub / customer_id / iss claims, if
        // present, are a reasonable admin-facing identifier.
        //
        // Returns "Migrated install (sub: X)" on success, or
        // "Migrated install (JWT parse failed)" if the JWT shape is unexpected.
        private static string BuildPlaceholderCompanyName(string jwt)
        {
            try
            {
                // A JWT must have exactly three dot-separated segments; the payload is the middle
                // one.
                string[] parts = jwt.Trim().Split('.');
                if (parts.Length != 3)
                    return "Migrated install (JWT parse failed)";

                string payloadJson = Base64UrlDecodeToString(parts[1]);
                if (string.IsNullOrWhiteSpace(payloadJson))
                    return "Migrated install (JWT parse failed)";

                var payload = JObject.Parse(payloadJson);
                // Claims are tried in a fixed order (sub, then customer_id, then iss), and the
                // first non-empty one names the row.
                string sub = ReadStringClaim(payload, "sub");
                if (!string.IsNullOrEmpty(sub)) return "Migrated install (sub: " + sub + ")";
                string cust = ReadStringClaim(payload, "customer_id");
                if (!string.IsNullOrEmpty(cust)) return "Migrated install (customer_id: " + cust + ")";
                string iss = ReadStringClaim(payload, "iss");
                if (!string.IsNullOrEmpty(iss)) return "Migrated install (iss: " + iss + ")";
                // A JSON payload that parses but has none of the three claims still produces a
                // row, with this name.
                return "Migrated install (no identifier in JWT)";
            }
            catch
            {
                return "Migrated install (JWT parse failed)";
            }
        }

        private static string ReadStringClaim(JObject payload, string name)
        {
            var token = payload[name];
            if (token == null || token.Type == JTokenType.Null) return null;
            var value = token.Type == JTokenType.String
                ? (string)token
                : token.ToString();
            return string.IsNullOrEmpty(value) ? null : value;
        }

        // base64url -> UTF-8 decode for the JWT payload.
        private static string Base64UrlDecodeToString(string input)
        {
            try
            {
                string s = input.Replace('-', '+').Replace('_', '/');
                // base64url omits padding. For example, a length of 10 has remainder 2 and gets
                // "==", while a length of 11 gets "=". Any other remainder is decoded as given,
                // and a decode failure returns null.
                switch (s.Length % 4)
                {
                    case 2: s += "=="; break;
                    case 3: s += "="; break;
                }
                byte[] bytes = System.Convert.FromBase64String(s);
                return Encoding.UTF8.GetString(bytes);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Best-effort operational log entry. Wraps <see cref="System.Diagnostics.EventLog"/>
        /// so a missing Application log source or insufficient privilege never
        /// throws into the service's tick loop. Source is "AdmCCHealthSvc".
        /// </summary>
        private static void LogWarning(string message)
        {
            try { System.Diagnostics.EventLog.WriteEntry("AdmCCHealthSvc", message, System.Diagnostics.EventLogEntryType.Warning); }
            catch { /* log unavailable / insufficient privilege - drop the line */ }
        }

        private static void LogError(string message, Exception ex = null)
        {
            try
            {
                // Unlike InstallRegistration, the full exception text is written here, including
                // its stack trace.
                string detail = ex == null ? message : message + "\n" + ex;
                System.Diagnostics.EventLog.WriteEntry("AdmCCHealthSvc", detail, System.Diagnostics.EventLogEntryType.Error);
            }
            catch { /* log unavailable / insufficient privilege - drop the line */ }
        }
    }

    /// <summary>
    /// Default <see cref="ILegacyUpgradeDataSource"/> — wraps the EntitySpaces-
    /// generated entity classes and the local license state store.
    /// </summary>
    internal sealed class AdmLegacyUpgradeDataSource : ILegacyUpgradeDataSource
    {
        public bool HasLocalLicenseState()
        {
            // An empty LicenseId is the "baseline, no license" state.
            var state = LocalLicenseState.Load();
            // A state object with an empty LicenseId counts as absent, so a baseline install still
            // qualifies for detection.
            return state != null && !string.IsNullOrEmpty(state.LicenseId);
        }

        public bool HasInstallRegistrationRow()
        {
            var coll = new AdmInstallRegistrationCollection();
            var q = coll.Query;
            // Only existence matters, so a single row of any sync state is enough.
            q.es.Top = 1;
            return coll.Load(q) && coll.Count > 0;
        }

        public string ReadLegacyUserLicenseKey()
        {
            // AdmLOAValidation.UserLicenseKey holds the legacy key in the database.
            var validation = new AdmLOAValidation();
            // An empty validation table is treated the same as no legacy key.
            if (!validation.LoadTop()) return null;
            return validation.UserLicenseKey;
        }

        public void InsertSynthesizedRegistration(
            string companyName,
            string contactEmail,
            string contactPhone,
            DateTime capturedAtUtc)
        {
            var row = new AdmInstallRegistration();
            row.AddNew();
            row.CompanyName = companyName;
            row.ContactEmail = contactEmail;
            row.ContactPhone = contactPhone;
            row.CapturedAtUtc = capturedAtUtc;
            row.SyncedToPhoneHomeUtc = null;  // queued for the existing InstallRegistration drain tick
            row.InstallId = null;
            row.Save();
        }
    }
}
