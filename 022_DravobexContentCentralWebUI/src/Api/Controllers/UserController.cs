/*
 * Serves the signed-in user's own settings to the React front end: grid display settings, stored
 * preferences, approval PIN status and changes, and password changes. Each action first resolves
 * the current user and returns an unauthorized result when there is none. It then reads or writes
 * business objects and turns any exception into a logged error with an action-specific code.
 * Preferences live in a UserOptions record keyed by the user's Id, which both the read and the
 * update create when missing. PIN and password changes check the caller's current secret, and the
 * password change also reads a session flag that marks an account-recovery reset.
 */
using System;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.NetExt.Security.Cryptography;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    [RoutePrefix("api/react/user")]
    public partial class UserController : ReactApiController
    {
        /// <summary>
        /// Returns the grid text-wrapping, thumbnail and page-size values from a freshly
        /// constructed GridSettings. Nothing about the user feeds into them, but the current-user
        /// check still gates access.
        /// </summary>
        [HttpGet]
        [Route("grid-display-settings")]
        public IHttpActionResult GetGridDisplaySettings()
        {
            try
            {
                // An anonymous caller gets the unauthorized result before any settings object is
                // built.
                if (GetCurrentUser() == null)
                    return UnauthorizedError();

                var gridSettings = new GridSettings();

                return Success(new
                {
                    EnableTextWrapping = gridSettings.EnableTextWrapping,
                    EnableThumbnails = gridSettings.EnableThumbnails,
                    GridPageSize = gridSettings.GridPageSize
                });
            }
            catch (Exception ex)
            {
                // The exception is logged here and the client only sees the fixed code and message
                // below.
                LogException(ex);
                return Error("GRID_DISPLAY_SETTINGS_LOAD_ERROR", "Failed to load grid display settings");
            }
        }

        /// <summary>
        /// Builds a UserPreferencesDto from the user's UserOptions record, filling unset nullable
        /// fields with fixed defaults and combining one field with an admin-wide setting.
        /// </summary>
        [HttpGet]
        [Route("preferences")]
        public IHttpActionResult GetPreferences()
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError();

                // Load user options
                var userOptions = new UserOptions();
                // When no record exists for this user, one is created, tied to the user's Id and
                // saved immediately. As a result, simply reading preferences persists an empty
                // record that a later UpdatePreferences will load instead of creating.
                if (!userOptions.LoadByPrimaryKey(user.Id.Value))
                {
                    userOptions.AddNew();
                    userOptions.UserId = user.Id;
                    userOptions.Save();
                }

                // Load content viewer settings (admin setting)
                var cvSettings = new ContentViewerSettings();
                // Admin-level switch read once and used twice in the response below.
                var useContentViewer = cvSettings.UseContentViewer;

                // Defaults apply only where the stored value is null, for example Language becomes
                // "EN_US" and ContentMode "grid". UseContentViewer is true only when both the
                // admin switch and the user's choice are true: admin false and user true yields
                // false. AutoPrintQCards is true for any non-zero AutoPrintQCardEnum, while
                // AutoPrintQCardsUseDefaultPrinter is true only for PrintNoDialog. So NoPrint maps
                // to false/false, PrintWithDialog to true/false and PrintNoDialog to true/true.
                return Success(new UserPreferencesDto
                {
                    // General
                    Language = userOptions.Language ?? "EN_US",
                    ContentMode = userOptions.ContentMode ?? "grid",
                    UseClassicMode = userOptions.UseClassicMode ?? false,
                    AutoOpenFirstDoc = userOptions.AutoOpenFirstDoc ?? true,
                    DoubleClickOpen = userOptions.DoubleClickOpen ?? false,
                    SendCopyToEmail = userOptions.SendCopyToEmail ?? true,
                    RefreshGridOnDocPropChange = userOptions.RefreshGridOnDocPropChange ?? true,
                    DisablePDFStreaming = userOptions.DisablePDFStreaming ?? false,
                    EnableSubstitute = userOptions.EnableSubstitute ?? false,

                    // Notifications
                    NotifyApprovalQueue = userOptions.NotifyApprovalQueue ?? false,
                    NotifyWorkQueue = userOptions.NotifyWorkQueue ?? false,
                    NotifyUnprocessed = userOptions.NotifyUnprocessed ?? false,
                    NotifyZonalRecognition = userOptions.NotifyZonalRecognition ?? false,

                    // Search/Content viewer (admin override enforced)
                    AutoExecuteSearches = userOptions.AutoExecuteSearches,
                    UseContentViewer = useContentViewer && userOptions.UseContentViewer,
                    ContentViewerEnabled = useContentViewer,  // Admin setting - controls if checkbox should be disabled
                    OpenDocumentsInNewTab = userOptions.OpenDocumentsInNewTab,
                    DefaultCaptureCatalogId = userOptions.DefaultCaptureCatalogId?.ToString(),

                    // Host Preferences
                    AutoPrintQCards = ((int)userOptions.AutoPrintQCardEnum) != 0,
                    AutoPrintQCardsUseDefaultPrinter = userOptions.AutoPrintQCardEnum == AutoPrintQCardOnOpen.PrintNoDialog,

                    // Signature
                    Signature = new SignaturePreferencesDto
                    {
                        SignatureText = userOptions.SignatureSignatureText,
                        PrintedName = userOptions.SignaturePrintedName,
                        Initials = userOptions.SignatureInitials,
                        Title = userOptions.SignatureTitle,
                        SignatureTextFontName = userOptions.SignatureSignatureTextFontName,
                        PrintedNameFontName = userOptions.SignaturePrintedNameFontName,
                        InitialsFontName = userOptions.SignatureInitialsFontName
                    }
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("PREFERENCES_LOAD_ERROR", "Failed to load user preferences");
            }
        }

        /// <summary>
        /// Applies a partial update: every request field left null keeps its stored value, and only
        /// the fields sent are written before a single Save.
        /// </summary>
        [HttpPut]
        [Route("preferences")]
        public IHttpActionResult UpdatePreferences([FromBody] UpdatePreferencesRequest request)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError();

                // A missing or unparseable body is rejected before any record is touched.
                if (request == null)
                    return Error("INVALID_REQUEST", "Request body is required");

                // Load or create user options
                var userOptions = new UserOptions();
                // Unlike GetPreferences, a newly created record is not saved here; it is persisted
                // only by the Save at the end, together with the requested changes.
                if (!userOptions.LoadByPrimaryKey(user.Id.Value))
                {
                    userOptions.AddNew();
                    userOptions.UserId = user.Id;
                }

                // Update general preferences
                if (request.Language != null)
                    userOptions.Language = request.Language;
                if (request.ContentMode != null)
                    userOptions.ContentMode = request.ContentMode;
                if (request.UseClassicMode.HasValue)
                    userOptions.UseClassicMode = request.UseClassicMode.Value;
                if (request.AutoOpenFirstDoc.HasValue)
                    userOptions.AutoOpenFirstDoc = request.AutoOpenFirstDoc.Value;
                if (request.DoubleClickOpen.HasValue)
                    userOptions.DoubleClickOpen = request.DoubleClickOpen.Value;
                if (request.SendCopyToEmail.HasValue)
                    userOptions.SendCopyToEmail = request.SendCopyToEmail.Value;
                if (request.RefreshGridOnDocPropChange.HasValue)
                    userOptions.RefreshGridOnDocPropChange = request.RefreshGridOnDocPropChange.Value;
                if (request.DisablePDFStreaming.HasValue)
                    userOptions.DisablePDFStreaming = request.DisablePDFStreaming.Value;
                if (request.EnableSubstitute.HasValue)
                    userOptions.EnableSubstitute = request.EnableSubstitute.Value;

                // Notifications
                if (request.NotifyApprovalQueue.HasValue)
                    userOptions.NotifyApprovalQueue = request.NotifyApprovalQueue.Value;
                if (request.NotifyWorkQueue.HasValue)
                    userOptions.NotifyWorkQueue = request.NotifyWorkQueue.Value;
                if (request.NotifyUnprocessed.HasValue)
                    userOptions.NotifyUnprocessed = request.NotifyUnprocessed.Value;
                if (request.NotifyZonalRecognition.HasValue)
                    userOptions.NotifyZonalRecognition = request.NotifyZonalRecognition.Value;

                // Search/Content viewer
                if (request.AutoExecuteSearches.HasValue)
                    userOptions.AutoExecuteSearches = request.AutoExecuteSearches.Value;
                if (request.UseContentViewer.HasValue)
                    userOptions.UseContentViewer = request.UseContentViewer.Value;
                if (request.OpenDocumentsInNewTab.HasValue)
                    userOptions.OpenDocumentsInNewTab = request.OpenDocumentsInNewTab.Value;

                // Default capture catalog
                if (request.DefaultCaptureCatalogId != null)
                {
                    // Three cases for the catalog id. Null leaves it unchanged, an empty or
                    // whitespace string clears it, and a parseable GUID sets it. Any other text is
                    // skipped without an error, so the response still reports Updated.
                    if (string.IsNullOrWhiteSpace(request.DefaultCaptureCatalogId))
                        userOptions.DefaultCaptureCatalogId = null;
                    else if (Guid.TryParse(request.DefaultCaptureCatalogId, out var catId))
                        userOptions.DefaultCaptureCatalogId = catId;
                }

                // Host Preferences: Auto-print QCards
                if (request.AutoPrintQCards.HasValue || request.AutoPrintQCardsUseDefaultPrinter.HasValue)
                {
                    // The two request flags are merged with the stored enum, so either one can be
                    // sent alone and the missing one comes from the current value.
                    var autoPrint = request.AutoPrintQCards ?? ((int)userOptions.AutoPrintQCardEnum != 0);
                    var useDefaultPrinter = request.AutoPrintQCardsUseDefaultPrinter ?? (userOptions.AutoPrintQCardEnum == AutoPrintQCardOnOpen.PrintNoDialog);

                    // Worked case: stored PrintNoDialog plus a request with only
                    // AutoPrintQCards=false gives NoPrint. A later request with only
                    // AutoPrintQCards=true derives useDefaultPrinter from NoPrint as false, giving
                    // PrintWithDialog rather than the earlier PrintNoDialog.
                    if (!autoPrint)
                        userOptions.AutoPrintQCardEnum = AutoPrintQCardOnOpen.NoPrint;
                    else
                        userOptions.AutoPrintQCardEnum = useDefaultPrinter ? AutoPrintQCardOnOpen.PrintNoDialog : AutoPrintQCardOnOpen.PrintWithDialog;
                }

                // Signature settings
                if (request.Signature != null)
                {
                    // Each signature field is overwritten only when non-null; an empty string is a
                    // value and replaces the stored text.
                    if (request.Signature.SignatureText != null)
                        userOptions.SignatureSignatureText = request.Signature.SignatureText;
                    if (request.Signature.PrintedName != null)
                        userOptions.SignaturePrintedName = request.Signature.PrintedName;
                    if (request.Signature.Initials != null)
                        userOptions.SignatureInitials = request.Signature.Initials;
                    if (request.Signature.Title != null)
                        userOptions.SignatureTitle = request.Signature.Title;
                    if (request.Signature.SignatureTextFontName != null)
                        userOptions.SignatureSignatureTextFontName = request.Signature.SignatureTextFontName;
                    if (request.Signature.PrintedNameFontName != null)
                        userOptions.SignaturePrintedNameFontName = request.Signature.PrintedNameFontName;
                    if (request.Signature.InitialsFontName != null)
                        userOptions.SignatureInitialsFontName = request.Signature.InitialsFontName;
                }

                // This single Save persists either the new record or the modified existing one,
                // with all changes applied above.
                userOptions.Save();
                return Success(new { Updated = true });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("PREFERENCES_UPDATE_ERROR", "Failed to update user preferences");
            }
        }

        /// <summary>
        /// Reports whether the user has a PIN, meaning the stored Pin is non-empty, and the length
        /// required by the approval process settings. The PIN itself is never returned.
        /// </summary>
        [HttpGet]
        [Route("pin")]
        public IHttpActionResult GetPinStatus()
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError();

                var settings = new ApprovalProcessSettings();
                var status = new PinStatusDto
                {
                    HasPin = !string.IsNullOrEmpty(user.Pin),
                    RequiredLength = settings.PINLength
                };

                return Success(status);
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("PIN_STATUS_ERROR", "Failed to load PIN status");
            }
        }

        /// <summary>
        /// Sets or changes the user's PIN. The request must carry a non-blank NewPin whose format
        /// matches the configured length, plus the current PIN whenever one is already stored.
        /// </summary>
        [HttpPut]
        [Route("pin")]
        public IHttpActionResult UpdatePin([FromBody] UpdatePinRequest request)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError();

                if (request == null || string.IsNullOrWhiteSpace(request.NewPin))
                    return Error("INVALID_REQUEST", "New PIN is required");

                // Validate PIN length
                var settings = new ApprovalProcessSettings();
                var pinLength = settings.PINLength;

                // The pattern is built from the configured length; the tripled braces emit literal
                // braces around the number. With PINLength 4 the pattern is ^\d{4}$, so "1234"
                // passes while "123", "12345" and "12a4" fail.
                if (!Regex.IsMatch(request.NewPin, $"^\\d{{{pinLength}}}$"))
                    return Error("INVALID_PIN", $"PIN must be exactly {pinLength} digits");

                // If user has existing PIN, verify old PIN
                if (!string.IsNullOrEmpty(user.Pin))
                {
                    // A first-time PIN needs no old PIN, but once a PIN is stored the caller must
                    // supply it before the format-valid new one is accepted.
                    if (string.IsNullOrEmpty(request.OldPin))
                        return Error("PIN_REQUIRED", "Current PIN is required");

                    // The supplied old PIN is run through SHA1.GetHash and compared as a string
                    // with the stored Pin value, so the stored value must be in that same hashed
                    // form.
                    var oldPinHash = SHA1.GetHash(request.OldPin);
                    if (user.Pin != oldPinHash)
                        return Error("PIN_INVALID", "Current PIN is incorrect");
                }

                // Set new PIN
                user.PinClearText = request.NewPin;
                // The new PIN is handed to the user object through PinClearText, and this Save
                // persists the user.
                user.Save();

                return Success(new { Updated = true });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("PIN_UPDATE_ERROR", "Failed to update PIN");
            }
        }

        /// <summary>
        /// Changes the current user's password, either as a normal change that requires the current
        /// password or as an account-recovery reset signalled by a session flag.
        /// </summary>
        [HttpPut]
        [Route("password")]
        public IHttpActionResult ChangePassword([FromBody] ChangePasswordRequest request)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError();

                // Support password reset flow via Session["IsResetPasswordFlow"]
                var httpContext = HttpContext.Current;
                // The flag counts only when the session exists and holds a bool true; a missing
                // context, missing session, absent key or non-bool value all give false.
                var isResetPasswordFlow = httpContext?.Session?["IsResetPasswordFlow"] as bool? ?? false;

                // Checks run in this order: a new password must be present, then a current
                // password outside the reset flow, then users with an ActiveDirectoryId are
                // rejected, and finally AllowChangePassword must be exactly true outside the reset
                // flow, so null blocks the change.
                if (request == null || string.IsNullOrWhiteSpace(request.NewPassword))
                    return Error("INVALID_REQUEST", "New password is required");

                if (!isResetPasswordFlow && string.IsNullOrWhiteSpace(request.CurrentPassword))
                    return Error("INVALID_REQUEST", "Current and new passwords are required");

                // AD users can't change password in ContentCentral
                if (user.ActiveDirectoryId.HasValue)
                    return Error("AD_USER", "Active Directory users must change password through Active Directory");

                // Reset password flow always allows, regular change requires AllowChangePassword
                if (!isResetPasswordFlow && user.AllowChangePassword != true)
                    return ForbiddenError("Password change is not allowed for this account");

                // Validate confirm password matches new password
                if (!string.IsNullOrEmpty(request.ConfirmPassword) &&
                    !string.Equals(request.NewPassword, request.ConfirmPassword, StringComparison.Ordinal))
                    return Error("PASSWORD_MISMATCH", "New password and confirmation do not match");

                // Use WebForms password validation
                var validationError = ContentCentral.WebUI.Users.Management.ChangePasswordHelper
                    .GetPasswordValidationError(user, request.NewPassword,
                        string.IsNullOrEmpty(request.ConfirmPassword) ? request.NewPassword : request.ConfirmPassword);

                // A ConfirmPassword that is empty skips the mismatch check, and the helper then
                // receives NewPassword as its own confirmation. Any non-null message from the
                // helper stops the change here.
                if (validationError != null)
                    return Error("PASSWORD_INVALID", validationError);

                // In the reset flow the flag is removed only after validation has passed, so a
                // rejected new password leaves the reset available for another attempt.
                if (isResetPasswordFlow)
                {
                    // Clear the flag after successful validation
                    httpContext.Session.Remove("IsResetPasswordFlow");
                }
                else
                {
                    // Verify current password via authentication
                    string domain, username;
                    // DomainUserName is split into domain and user name so the current password
                    // can be checked through the normal authentication path.
                    BusinessObjects.User.SplitDomainUserName(user.DomainUserName, out domain, out username);
                    var authResult = BusinessObjects.User.Authenticate(domain, username, request.CurrentPassword);

                    // PasswordExpired counts as a correct password, so a user whose password has
                    // expired can still replace it here.
                    if (authResult != AuthenticationResult.Success && authResult != AuthenticationResult.PasswordExpired)
                        return Error("PASSWORD_INVALID", "You entered an invalid password. Please try again.");
                }

                // Set new password
                user.PassWordClearText = request.NewPassword;
                // The new password is handed over through PassWordClearText and persisted with
                // this Save, before the log entry is written.
                user.Save();

                // Log password change event
                if (!isResetPasswordFlow)
                {
                    // Both branches write a UserAdministration event with the client address, or
                    // an empty string when no request is available, and differ only in the message
                    // text.
                    LogEntry.WriteUserAdminEvent(
                        LogEntry.ActionType.UserAdministration,
                        user,
                        HttpContext.Current?.Request?.UserHostAddress ?? "",
                        $"Changed own password: {user.DomainUserName}");
                }
                else
                {
                    LogEntry.WriteUserAdminEvent(
                        LogEntry.ActionType.UserAdministration,
                        user,
                        HttpContext.Current?.Request?.UserHostAddress ?? "",
                        $"Reset password via account recovery: {user.DomainUserName}");
                }

                return Success(new { Updated = true });
            }
            catch (Exception ex)
            {
                // Failures anywhere above, including during Save or authentication, end up here as
                // one generic update error.
                LogException(ex);
                return Error("PASSWORD_UPDATE_ERROR", "Failed to update password");
            }
        }
    }
}
