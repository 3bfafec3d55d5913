using System;
using System.Globalization;
using Dravobex.ContentCentral.BusinessObjects.Licensing;

namespace Dravobex.ContentCentral.WebUI.AppCode
{
    // Decides whether a login-type page should be served, routed to the activate/license page, or blocked.
    public static class LoginLicenseGate
    {
        public const string RegisterPath = "~/Register.aspx";

        public const string LoginBlockedMessage =
            "This Content Central installation isn't licensed to run. Contact Dravobex Support to reactivate.";

        // Whether to serve the login page, route to the activate/license page, or block, given the current local state.
        public static LoginLicenseAction Evaluate()
        {
            // The cached check runs first, and the registration lookup only happens when running
            // is not allowed.
            if (LicenseGate.MayRunCached())
            {
                return LoginLicenseAction.Allow;
            }

            bool hasRegistration = InstallRegistrationGate.HasRegistration();

            // A failed license goes to registration only when the license gate says so for this
            // status and registration state. Every other case blocks login.
            if (LicenseGate.ShouldRouteToRegister(LicenseGate.CurrentStatusCached(), hasRegistration))
            {
                return LoginLicenseAction.RedirectToRegister;
            }

            return LoginLicenseAction.BlockLogin;
        }

        // The blocked-login message for the current local license state; falls back to the generic message when
        // the state can't be read.
        public static string GetLoginBlockedMessage()
        {
            // These are declared outside the try so that only loading the state falls back to the
            // generic text. Message selection happens after the catch.
            LicenseStatus status;
            DateTime? maintenanceEnd;
            DateTime? trialStartedUtc;
            try
            {
                LocalLicenseState state = LocalLicenseState.Load();
                if (state == null)
                {
                    return LoginLicenseGate.LoginBlockedMessage;
                }

                // The status is evaluated against the current UTC time, so the same stored state
                // can change result between calls.
                status = state.GetEffectiveStatus(DateTime.UtcNow);
                maintenanceEnd = state.MaintenanceEnd;
                trialStartedUtc = state.TrialStartedUtc;
            }
            catch
            {
                return LoginLicenseGate.LoginBlockedMessage;
            }

            return GetLoginBlockedMessage(status, maintenanceEnd, trialStartedUtc);
        }

        // Heading for the blocked-login dialog, based on the current local license state.
        public static string GetLoginBlockedTitle(string defaultTitle)
        {
            try
            {
                LocalLicenseState state = LocalLicenseState.Load();
                if (state == null)
                {
                    return defaultTitle;
                }

                LicenseStatus status = state.GetEffectiveStatus(DateTime.UtcNow);
                return GetLoginBlockedTitle(status, defaultTitle);
            }
            catch
            {
                return defaultTitle;
            }
        }

        // Heading for an already-resolved status: only Suspended diverges from the default.
        public static string GetLoginBlockedTitle(LicenseStatus status, string defaultTitle)
        {
            // Suspended gets its own friendlier heading to match the Suspended dialog. Every other
            // status keeps the caller's title.
            return status == LicenseStatus.Suspended ? "Welcome back" : defaultTitle;
        }

        // The blocked-login dialog script, chosen by the local license status; falls back to the plain message box
        // when the state can't be read.
        public static string GetLoginBlockedScript(string defaultTitle)
        {
            LicenseStatus status;
            DateTime? maintenanceEnd;
            DateTime? trialStartedUtc;
            try
            {
                LocalLicenseState state = LocalLicenseState.Load();
                if (state == null)
                {
                    return Dravobex.ASPNET.Controls.MaterialDesign.Components.Core.
                        Ajax_GetShowInfoMessageBoxScript(defaultTitle, LoginLicenseGate.LoginBlockedMessage, "");
                }

                status = state.GetEffectiveStatus(DateTime.UtcNow);
                maintenanceEnd = state.MaintenanceEnd;
                trialStartedUtc = state.TrialStartedUtc;
            }
            catch
            {
                return Dravobex.ASPNET.Controls.MaterialDesign.Components.Core.
                    Ajax_GetShowInfoMessageBoxScript(defaultTitle, LoginLicenseGate.LoginBlockedMessage, "");
            }

            // Listed statuses get a styled dialog, and Unactivated is shown as the unactivated
            // dialog. Any other status falls through to the plain message box, using the
            // status-specific title and message.
            switch (status)
            {
                case LicenseStatus.Suspended:
                    return LicenseBlockedDialog.Suspended();
                case LicenseStatus.Unactivated:
                    return LicenseBlockedDialog.Unactivated();
                case LicenseStatus.TrialExpired:
                    return LicenseBlockedDialog.TrialExpired();
                case LicenseStatus.DeviceRejected:
                    return LicenseBlockedDialog.DeviceRejected();
                case LicenseStatus.Invalid:
                    return LicenseBlockedDialog.Invalid();
                case LicenseStatus.MaintenanceExpired:
                    return LicenseBlockedDialog.MaintenanceExpired(
                        maintenanceEnd.HasValue
                            ? FormatExpiryDate(maintenanceEnd.Value)
                            : null);
                case LicenseStatus.ProductMismatch:
                    return LicenseBlockedDialog.ProductMismatch();
                default:
                    return Dravobex.ASPNET.Controls.MaterialDesign.Components.Core.
                        Ajax_GetShowInfoMessageBoxScript(
                            LoginLicenseGate.GetLoginBlockedTitle(status, defaultTitle),
                            LoginLicenseGate.GetLoginBlockedMessage(
                                status,
                                maintenanceEnd,
                                trialStartedUtc),
                            "");
            }
        }

        // Short date in the current culture; local dates are converted to UTC first.
        private static string FormatExpiryDate(DateTime date)
        {
            // Only Local values are converted. Utc and Unspecified are formatted as given, in the
            // thread's current culture.
            DateTime local = date.Kind == DateTimeKind.Local ? date.ToUniversalTime() : date;
            return local.ToString("d", CultureInfo.CurrentCulture);
        }

        // Status-specific copy for the blocked-login message; anything else keeps the generic message.
        public static string GetLoginBlockedMessage(
            LicenseStatus status,
            DateTime? maintenanceEnd = null,
            DateTime? trialStartedUtc = null)
        {
            switch (status)
            {
                case LicenseStatus.Suspended:
                    // This text carries HTML markup and links, so whatever displays it must render
                    // HTML rather than escape it.
                    return "Your Content Central license is currently suspended, so access is paused for the moment. This is something we can take care of quickly together. Please reach out and we'll have you back up and running as soon as possible.<br/><br/>" +
                        "Phone: <a href=\"tel:+15550100199\">(555) 010-0199</a><br/>" +
                        "Web chat: <a href=\"https://www.helpdesk.example/chat\">www.helpdesk.example/chat</a><br/>" +
                        "Email: <a href=\"mailto:support@helpdesk.example\">support@helpdesk.example</a><br/><br/>" +
                        "We're here and happy to help.";
                case LicenseStatus.MaintenanceExpired:
                    string expired = maintenanceEnd.HasValue
                        ? " on " + FormatExpiryDate(maintenanceEnd.Value)
                        : string.Empty;
                    return "Your Content Central license expired" + expired +
                        ". Contact Dravobex Support to renew and restore access.";
                case LicenseStatus.TrialExpired:
                    // The trial end is derived as start plus TrialDuration, so a trial started on
                    // day 1 shows as ending on day 8.
                    string ended = trialStartedUtc.HasValue
                        ? " on " + FormatExpiryDate(trialStartedUtc.Value + TrialDuration)
                        : string.Empty;
                    return "Your Content Central trial expired" + ended +
                        ". Contact Dravobex Support to purchase a license and continue using Content Central.";
                case LicenseStatus.DeviceRejected:
                    return "This Content Central installation has been deactivated by your administrator. " +
                        "Contact Dravobex Support to re-enable this machine.";
                case LicenseStatus.ProductMismatch:
                    return "The license key on this installation is for a different product. " +
                        "Contact Dravobex Support so the correct key can be installed.";
                case LicenseStatus.Invalid:
                    return "The license key on this installation is invalid. " +
                        "Contact Dravobex Support to install a valid key.";
                case LicenseStatus.Unactivated:
                    return "Content Central is not yet activated on this machine. " +
                        "Contact Dravobex Support to set up your license.";
                default:
                    return LoginLicenseGate.LoginBlockedMessage;
            }
        }

        // The trial length, used to compute the displayed end date from the trial start.
        private static readonly TimeSpan TrialDuration = TimeSpan.FromDays(7);
    }
}
