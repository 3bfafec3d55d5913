/*
 * Drives an installation's contact-registration page. GetState reads the device id, the stored
 * registration row and the local license status, and ResolveState turns them into a
 * RegistrationViewState that sets the mode, headline, body text and prefilled fields. Submit trims
 * and validates the form, requires a device id, upserts the AdmInstallRegistration row for that
 * device and clears InstallRegistrationGate's cache. It then tries an immediate push through
 * PhoneHomeInstallClient, which may advance LocalLicenseState or stamp the row as synced. Push
 * failures and the reading helpers' exceptions are logged or turned into fallbacks (empty, null or
 * Unactivated), never thrown.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;
using System.Web;
using System.Web.Configuration;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Resources;

namespace Dravobex.ContentCentral.WebUI.AppCode
{
    public static class RegistrationService
    {
        /// <summary>
        /// Detached copy of the stored registration fields that ResolveState reads. A null
        /// SyncedToPhoneHomeUtc means the row has not been stamped since its last upsert.
        /// </summary>
        public sealed class RegistrationRowData
        {
            public string CompanyName { get; set; }
            public string ContactEmail { get; set; }
            public string ContactPhone { get; set; }
            public DateTime? SyncedToPhoneHomeUtc { get; set; }
        }

        /// <summary>
        /// ResolveState sets Mode, Headline and BodyText on every path and starts the three contact
        /// fields as empty strings, never null.
        /// </summary>
        public sealed class RegistrationViewState
        {
            public RegistrationMode Mode { get; set; }
            public string Headline { get; set; }
            public string BodyText { get; set; }
            public string InfoMessage { get; set; }
            public bool ReadOnly { get; set; }
            public bool DeviceNotReady { get; set; }
            /// <summary>
            /// True whenever a device id exists and a registration row was found, whatever the
            /// license status.
            /// </summary>
            public bool ShowBackToLogin { get; set; }
            public string CompanyName { get; set; }
            public string ContactEmail { get; set; }
            public string ContactPhone { get; set; }
        }

        /// <summary>
        /// NotReady when there is no device id, ReadOnly when the license is Active, Form in every
        /// other case.
        /// </summary>
        public enum RegistrationMode
        {
            NotReady,
            ReadOnly,
            Form
        }

        /// <summary>
        /// ErrorMessage is an empty string on success and a user-facing message on failure.
        /// </summary>
        public sealed class SubmitResult
        {
            public bool SaveSucceeded { get; set; }
            public string ErrorMessage { get; set; }
        }

        /// <summary>
        /// FirstTime texts apply when no row exists, Update texts when a row exists and the status
        /// is neither Active nor TrialExpired.
        /// </summary>
        public const string Headline_FirstTime = "Welcome to Content Central";
        public const string BodyText_FirstTime = "Please tell us how to reach you. Your account team uses this to set up your license.";

        public const string Headline_Update = "Update your contact info";
        public const string BodyText_Update = "Your changes are sent to Dravobex immediately and replace what we have on file for this installation.";

        public const string Headline_ReadOnly = "Your installation is activated";
        public const string BodyText_ReadOnly = "Contact Dravobex Support if you need to update the contact info on this license.";

        public const string Headline_TrialExpired = "Trial Expired (Contact Dravobex Support)";
        public const string BodyText_TrialExpired = "This installation's trial has ended. Contact Dravobex Support to set up a license. You can update your contact info below — submitting it will not restart the trial.";

        /// <summary>
        /// Used as the NotReady body in ResolveState and also as Submit's error when no device id
        /// can be read.
        /// </summary>
        public const string DeviceIdNotReadyBody = "Content Central is waiting for the Dravobex Content Central Health Service (AdmCCHealthSvc). Confirm that the service is installed and running, then refresh this page.";

        /// <summary>
        /// Shown for any exception thrown while saving the row; the details go only to the event
        /// log.
        /// </summary>
        internal const string SubmitFailureMessage = "We could not save your information. Please try again in a moment.";

        internal const string ValidationMessage_CompanyRequired = "Please enter a company or organization name.";
        internal const string ValidationMessage_CompanyTooLong = "Company name must be 200 characters or fewer.";
        internal const string ValidationMessage_EmailRequired = "Please enter a contact email address.";
        internal const string ValidationMessage_EmailInvalid = "Please enter a valid email address.";
        internal const string ValidationMessage_EmailTooLong = "Contact email must be 200 characters or fewer.";
        internal const string ValidationMessage_PhoneTooLong = "Contact phone must be 50 characters or fewer.";

        /// <summary>
        /// Limits apply to the trimmed values that Submit passes to ValidateInputs.
        /// </summary>
        internal const int MaxLength_Company = 200;
        internal const int MaxLength_Email = 200;
        internal const int MaxLength_Phone = 50;

        private static readonly System.Text.RegularExpressions.Regex EmailRegex =
            new System.Text.RegularExpressions.Regex(
                @"^[^\s@]+@[^\s@]+\.[^\s@]+$",
                System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.CultureInvariant);

        /// <summary>
        /// Without a device id, the row and license state are not read at all, because ResolveState
        /// ignores them in that case.
        /// </summary>
        public static RegistrationViewState GetState()
        {
            string deviceId = TryReadDeviceId();
            if (string.IsNullOrEmpty(deviceId))
            {
                return ResolveState(hasDeviceId: false, row: null, status: LicenseStatus.Unactivated);
            }

            RegistrationRowData row = TryLoadRegistrationRow();
            LicenseStatus status = ReadLicenseStatusOrUnactivated();

            return ResolveState(hasDeviceId: true, row: row, status: status);
        }

        /// <summary>
        /// Makes a decision from its inputs alone, in this order: no device id, Active license,
        /// TrialExpired, existing row, then first-time registration.
        /// </summary>
        public static RegistrationViewState ResolveState(bool hasDeviceId, RegistrationRowData row, LicenseStatus status)
        {
            RegistrationViewState view = new RegistrationViewState
            {
                CompanyName = string.Empty,
                ContactEmail = string.Empty,
                ContactPhone = string.Empty
            };

            // A missing device id wins over everything else. Row and status are ignored and the
            // headline is left empty.
            if (!hasDeviceId)
            {
                view.Mode = RegistrationMode.NotReady;
                view.DeviceNotReady = true;
                view.Headline = string.Empty;
                view.BodyText = DeviceIdNotReadyBody;
                return view;
            }

            // An existing row prefills the fields in every remaining mode, read-only included.
            // Null columns become empty strings.
            bool hasRow = (row != null);
            if (hasRow)
            {
                view.CompanyName = row.CompanyName ?? string.Empty;
                view.ContactEmail = row.ContactEmail ?? string.Empty;
                view.ContactPhone = row.ContactPhone ?? string.Empty;
                view.ShowBackToLogin = true;
            }

            // Only Active locks the form. Every other status, such as TrialActive or Suspended,
            // falls through to Form mode.
            if (status == LicenseStatus.Active)
            {
                view.Mode = RegistrationMode.ReadOnly;
                view.ReadOnly = true;
                view.Headline = Headline_ReadOnly;
                view.BodyText = BodyText_ReadOnly;
                return view;
            }

            view.Mode = RegistrationMode.Form;

            // TrialExpired keeps the form editable. The last-sent time appears only when a row
            // exists and has been stamped; otherwise InfoMessage stays null.
            if (status == LicenseStatus.TrialExpired)
            {
                view.Headline = Headline_TrialExpired;
                view.BodyText = BodyText_TrialExpired;
                if (hasRow)
                {
                    if (row.SyncedToPhoneHomeUtc.HasValue)
                    {
                        view.InfoMessage = LastSentMessage(row.SyncedToPhoneHomeUtc.Value);
                    }
                }
                return view;
            }

            // With a row, the info line is either the last-sent time or the not-yet-sent notice
            // when SyncedToPhoneHomeUtc is null, which every upsert resets.
            if (hasRow)
            {
                view.Headline = Headline_Update;
                view.BodyText = BodyText_Update;
                view.InfoMessage = row.SyncedToPhoneHomeUtc.HasValue
                    ? LastSentMessage(row.SyncedToPhoneHomeUtc.Value)
                    : "We haven't been able to reach Dravobex yet. Your info will be sent automatically.";
                return view;
            }

            view.Headline = Headline_FirstTime;
            view.BodyText = BodyText_FirstTime;
            return view;
        }

        /// <summary>
        /// Converts the UTC stamp to server local time and formats it with the current culture's
        /// "f" pattern (full date, short time).
        /// </summary>
        private static string LastSentMessage(DateTime syncedUtc)
        {
            DateTime local = syncedUtc.ToLocalTime();
            return "Last sent to Dravobex on " + local.ToString("f", System.Globalization.CultureInfo.CurrentCulture) + ".";
        }

        /// <summary>
        /// Validation runs before the device id is read, so a bad form never reaches the database.
        /// The cache reset and push run only after a successful save, and the push outcome never
        /// changes the returned result.
        /// </summary>
        public static SubmitResult Submit(string companyName, string contactEmail, string contactPhone)
        {
            // Null inputs count as empty, and trimming comes before validation so the limits apply
            // to what gets stored. For example, a company of "  " becomes "" and fails the
            // required check.
            string companyTrimmed = (companyName ?? string.Empty).Trim();
            string emailTrimmed = (contactEmail ?? string.Empty).Trim();
            string phoneTrimmed = (contactPhone ?? string.Empty).Trim();

            string validationError = ValidateInputs(companyTrimmed, emailTrimmed, phoneTrimmed);
            if (!string.IsNullOrEmpty(validationError))
            {
                return new SubmitResult { SaveSucceeded = false, ErrorMessage = validationError };
            }

            string deviceId = TryReadDeviceId();
            if (string.IsNullOrEmpty(deviceId))
            {
                return new SubmitResult { SaveSucceeded = false, ErrorMessage = DeviceIdNotReadyBody };
            }

            int rowId;
            try
            {
                rowId = UpsertRegistrationRow(deviceId, companyTrimmed, emailTrimmed, phoneTrimmed);
            }
            catch (Exception ex)
            {
                // Logs the exception type, message and stack trace; the user sees only the generic
                // message.
                LogEventLogError("Register: failed to save AdmInstallRegistration. "
                    + ex.GetType().Name + ": " + ex.Message + Environment.NewLine + ex.StackTrace);
                return new SubmitResult { SaveSucceeded = false, ErrorMessage = SubmitFailureMessage };
            }

            // Cleared right after the save and before the push, so the reset happens even when the
            // push fails.
            InstallRegistrationGate.InvalidateCache();

            // Best effort only: the method catches and logs everything, so the already saved row
            // still reports success.
            TryPushToPhoneHome(rowId, deviceId, companyTrimmed, emailTrimmed, phoneTrimmed);

            return new SubmitResult { SaveSucceeded = true, ErrorMessage = string.Empty };
        }

        /// <summary>
        /// Expects trimmed values and returns the message of the first rule that fails, or null
        /// when all pass. Email length is checked before format, so a 250-character address reports
        /// TooLong rather than Invalid.
        /// </summary>
        public static string ValidateInputs(string companyTrimmed, string emailTrimmed, string phoneTrimmed)
        {
            if (string.IsNullOrEmpty(companyTrimmed))
            {
                return ValidationMessage_CompanyRequired;
            }
            if (companyTrimmed.Length > MaxLength_Company)
            {
                return ValidationMessage_CompanyTooLong;
            }

            if (string.IsNullOrEmpty(emailTrimmed))
            {
                return ValidationMessage_EmailRequired;
            }
            if (emailTrimmed.Length > MaxLength_Email)
            {
                return ValidationMessage_EmailTooLong;
            }
            if (!EmailRegex.IsMatch(emailTrimmed))
            {
                return ValidationMessage_EmailInvalid;
            }

            // An empty phone is allowed; only a value over 50 characters fails.
            if (!string.IsNullOrEmpty(phoneTrimmed) && phoneTrimmed.Length > MaxLength_Phone)
            {
                return ValidationMessage_PhoneTooLong;
            }

            return null;
        }

        /// <summary>
        /// Finds at most one row for the device and either updates it or creates one with the
        /// device id and capture time. In both cases the contact fields are overwritten and the
        /// sync stamp and InstallId are cleared. Returns the row's Id.
        /// </summary>
        private static int UpsertRegistrationRow(string deviceId, string company, string email, string phone)
        {
            AdmInstallRegistrationCollection col = new AdmInstallRegistrationCollection();
            col.Query.Where(col.Query.DeviceId == deviceId);
            // Top = 1 limits the lookup to a single row for this device id.
            col.Query.es.Top = 1;
            col.Query.Load();

            AdmInstallRegistration row;
            bool isExisting = col.Count > 0;
            if (isExisting)
            {
                row = col[0];
            }
            else
            {
                row = new AdmInstallRegistration();
                row.AddNew();
                row.DeviceId = deviceId;
                row.CapturedAtUtc = DateTime.UtcNow;
            }

            row.CompanyName = company;
            row.ContactEmail = email;
            // An empty phone is stored as null, not as an empty string.
            row.ContactPhone = string.IsNullOrEmpty(phone) ? null : phone;
            // Clearing these marks the row as unsent. Only StampRowAsSynced sets them again, after
            // a qualifying push.
            row.SyncedToPhoneHomeUtc = null;
            row.InstallId = null;

            // An existing row was loaded through the collection and is saved through it; a new row
            // saves itself.
            if (isExisting)
            {
                col.Save();
            }
            else
            {
                row.Save();
            }
            // A null Id yields 0, which StampRowAsSynced treats as nothing to stamp.
            return row.Id ?? 0;
        }

        /// <summary>
        /// Sends the contact info, the "content-central" tag, the version from
        /// TheSystem.GetVersion(3) and the machine name. A failed result or any exception is logged
        /// as a warning and otherwise ignored.
        /// </summary>
        private static void TryPushToPhoneHome(int rowId, string deviceId, string company, string email, string phone)
        {
            try
            {
                string version = TheSystem.GetVersion(3).ToString();
                string machineName = Environment.MachineName ?? string.Empty;

                InstallPushResult result = PhoneHomeInstallClient.Push(
                    deviceId,
                    "content-central",
                    company,
                    email,
                    phone,
                    version,
                    machineName);

                if (result.IsSuccess)
                {
                    // Runs before the stamping decision, so local license state is updated on
                    // every successful push.
                    TryAdvanceLocalLicenseStateForTrial(result);

                    // A TrialActive status or a returned license key leaves the row unstamped. For
                    // example, "Bound" with a key returns here, while "Bound" with an empty key is
                    // stamped below.
                    bool isTrialResult = string.Equals(result.Status, "TrialActive", StringComparison.OrdinalIgnoreCase);
                    bool hasLicenseKey = !string.IsNullOrEmpty(result.LicenseKey);

                    if (isTrialResult || hasLicenseKey)
                    {
                        return;
                    }

                    StampRowAsSynced(rowId, result.InstallId);
                    return;
                }

                // Formatted with the invariant culture and records the HTTP status, the error code
                // or "(no code)", the row id and the transient flag.
                LogEventLogWarning(string.Format(
                    System.Globalization.CultureInfo.InvariantCulture,
                    "Register: licensing server immediate push returned {0} {1} for row {2} (transient={3}).",
                    result.HttpStatus,
                    result.ErrorCode ?? "(no code)",
                    rowId,
                    result.IsTransientFailure));
            }
            catch (Exception ex)
            {
                LogEventLogWarning("Register: licensing server immediate push threw "
                    + ex.GetType().Name + ": " + ex.Message);
            }
        }

        /// <summary>
        /// Maps the server's Status (case-insensitive) onto LocalLicenseState. A state already
        /// saved as Active or TrialActive only gets its last-success time refreshed and its failure
        /// code cleared. For example, a saved TrialActive state stays TrialActive even if the
        /// server says TrialExpired. Each save clears LicenseGate's cache, and any exception
        /// becomes a warning.
        /// </summary>
        private static void TryAdvanceLocalLicenseStateForTrial(InstallPushResult result)
        {
            try
            {
                // A null result gives a null status, which matches none of the named statuses
                // below.
                string status = (result == null ? null : result.Status);

                // Bound needs a non-blank key that both validates and installs; otherwise the
                // method returns without touching the state.
                if (string.Equals(status, "Bound", StringComparison.OrdinalIgnoreCase))
                {
                    string key = result.LicenseKey;
                    if (string.IsNullOrWhiteSpace(key))
                    {
                        LogEventLogWarning("Register: licensing server returned Bound without an entitlement; local state was not advanced.");
                        return;
                    }
                    UserLicense license = new UserLicense();
                    // Because of the short-circuit, a key that fails ValidateKey is never passed
                    // to InstallLicense.
                    if (!license.ValidateKey(key) || !license.InstallLicense(key))
                    {
                        LogEventLogWarning("Register: licensing server returned an entitlement that could not be persisted; local state was not advanced.");
                        return;
                    }
                }

                // A missing saved state starts from a new default LocalLicenseState.
                LocalLicenseState state = LocalLicenseState.Load();
                if (state == null)
                {
                    state = new LocalLicenseState();
                }

                if (state.LicenseStatus == LicenseStatus.Active
                    || state.LicenseStatus == LicenseStatus.TrialActive)
                {
                    state.LastPhoneHomeSuccessUtc = DateTime.UtcNow;
                    state.LastPhoneHomeFailureCode = null;
                    state.Save();
                    LicenseGate.InvalidateCache();
                    return;
                }

                if (string.Equals(status, "TrialActive", StringComparison.OrdinalIgnoreCase))
                {
                    state.LicenseStatus = LicenseStatus.TrialActive;
                    // An existing trial start time is kept, so a repeat submit does not reset it.
                    if (!state.TrialStartedUtc.HasValue)
                    {
                        state.TrialStartedUtc = DateTime.UtcNow;
                    }
                }
                else if (string.Equals(status, "TrialExpired", StringComparison.OrdinalIgnoreCase))
                {
                    state.LicenseStatus = LicenseStatus.TrialExpired;
                }
                else if (string.Equals(status, "Released", StringComparison.OrdinalIgnoreCase))
                {
                    // Released maps back to Unactivated.
                    state.LicenseStatus = LicenseStatus.Unactivated;
                }
                else if (string.Equals(status, "Bound", StringComparison.OrdinalIgnoreCase))
                {
                    state.LicenseStatus = LicenseStatus.Active;
                }
                else if (string.Equals(status, "Suspended", StringComparison.OrdinalIgnoreCase))
                {
                    state.LicenseStatus = LicenseStatus.Suspended;
                }
                else if (string.Equals(status, "MaintenanceExpired", StringComparison.OrdinalIgnoreCase))
                {
                    state.LicenseStatus = LicenseStatus.MaintenanceExpired;
                }
                else
                {
                    // For an unrecognized status, return without saving or touching the
                    // timestamps.
                    return;
                }

                state.LastPhoneHomeSuccessUtc = DateTime.UtcNow;
                state.LastPhoneHomeFailureCode = null;
                state.Save();
                LicenseGate.InvalidateCache();
            }
            catch (Exception ex)
            {
                LogEventLogWarning("Register: failed to advance LocalLicenseState after submit: " + ex.Message);
            }
        }

        /// <summary>
        /// Reloads the row by primary key and records the push time and the server's InstallId. A
        /// non-positive id or a row that no longer loads is skipped silently, and save errors are
        /// only logged.
        /// </summary>
        private static void StampRowAsSynced(int rowId, string installId)
        {
            if (rowId <= 0)
            {
                return;
            }

            try
            {
                AdmInstallRegistration row = new AdmInstallRegistration();
                if (!row.LoadByPrimaryKey(rowId))
                {
                    return;
                }
                row.SyncedToPhoneHomeUtc = DateTime.UtcNow;
                row.InstallId = installId;
                row.Save();
            }
            catch (Exception ex)
            {
                LogEventLogWarning("Register: failed to stamp row " + rowId.ToString()
                    + " as synced after immediate PH push: " + ex.Message);
            }
        }

        /// <summary>
        /// Reads the device id from the first AdmLOAValidation row. No row, a blank id or any
        /// exception all yield an empty string, which callers treat as not ready.
        /// </summary>
        private static string TryReadDeviceId()
        {
            try
            {
                AdmLOAValidation loa = new AdmLOAValidation();
                if (!loa.LoadTop())
                {
                    return string.Empty;
                }
                return string.IsNullOrWhiteSpace(loa.DeviceId) ? string.Empty : loa.DeviceId;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Loads all registration rows and copies the first, with no device id filter. Returns null
        /// when there are none or when loading throws.
        /// </summary>
        private static RegistrationRowData TryLoadRegistrationRow()
        {
            try
            {
                AdmInstallRegistrationCollection col = new AdmInstallRegistrationCollection();
                col.LoadAll();
                if (col.Count == 0)
                {
                    return null;
                }
                AdmInstallRegistration row = col[0];
                return new RegistrationRowData
                {
                    CompanyName = row.CompanyName,
                    ContactEmail = row.ContactEmail,
                    ContactPhone = row.ContactPhone,
                    SyncedToPhoneHomeUtc = row.SyncedToPhoneHomeUtc
                };
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// When IsTrialElapsed holds for the current UTC time, TrialExpired is returned before the
        /// stored status is checked. A missing state or any exception gives Unactivated.
        /// </summary>
        private static LicenseStatus ReadLicenseStatusOrUnactivated()
        {
            try
            {
                LocalLicenseState state = LocalLicenseState.Load();
                if (state == null)
                {
                    return LicenseStatus.Unactivated;
                }
                if (state.IsTrialElapsed(DateTime.UtcNow))
                {
                    return LicenseStatus.TrialExpired;
                }
                return state.LicenseStatus;
            }
            catch
            {
                return LicenseStatus.Unactivated;
            }
        }

        /// <summary>
        /// Writes a warning entry; any failure to write is swallowed, so logging cannot break the
        /// caller.
        /// </summary>
        private static void LogEventLogWarning(string message)
        {
            try
            {
                EventLog.WriteEntry("ContentCentral", message, EventLogEntryType.Warning);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same as the warning logger but at Error level, and failures are swallowed the same way.
        /// </summary>
        private static void LogEventLogError(string message)
        {
            try
            {
                EventLog.WriteEntry("ContentCentral", message, EventLogEntryType.Error);
            }
            catch
            {
            }
        }
    }
}
