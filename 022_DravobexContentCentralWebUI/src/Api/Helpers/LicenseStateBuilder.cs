/*
 * Builds the licence state that the React client receives. MayRun, severity, title and message
 * come only from the cached licence status. Maintenance and trial dates are read from the local
 * licence state when it loads, and fill only the end dates and the remaining-days count.
 */
using System;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Dravobex.ContentCentral.WebUI.Api.Models.Responses;
using Dravobex.ContentCentral.WebUI.AppCode;

namespace Dravobex.ContentCentral.WebUI.Api.Helpers
{
    /// <summary>
    /// The licence state the React client shows: whether the install may run, and when it may
    /// not, the same title and message the classic login page gives for that status.
    /// </summary>
    public static class LicenseStateBuilder
    {
        /// <summary>
        /// Length of a trial, counted from the stored trial start.
        /// </summary>
        private static readonly TimeSpan TrialDuration = TimeSpan.FromDays(7);

        public static LicenseStateDto Current()
        {
            LicenseStatus status = LicenseGate.CurrentStatusCached();
            bool mayRun = LicenseGate.MayRun(status);

            DateTime? maintenanceEnd = null;
            DateTime? trialStartedUtc = null;
            try
            {
                // If Load throws or returns null, both dates stay null and the DTO is still built.
                LocalLicenseState state = LocalLicenseState.Load();
                if (state != null)
                {
                    maintenanceEnd = state.MaintenanceEnd;
                    trialStartedUtc = state.TrialStartedUtc;
                }
            }
            catch
            {
                // The dates are extras; the status alone still decides the gate.
            }

            // A trial end exists only when the start is known and the status is one of the two
            // trial statuses. For example, a start at day 0 gives an end at day 7.
            DateTime? trialEndUtc = trialStartedUtc.HasValue
                && (status == LicenseStatus.TrialActive || status == LicenseStatus.TrialExpired)
                ? trialStartedUtc.Value + TrialDuration
                : (DateTime?)null;
            // When both are known, the trial end is used instead of the maintenance end.
            DateTime? endsUtc = trialEndUtc ?? maintenanceEnd;

            // Title, Message and DialogKind are set only when the install may not run. DialogKind
            // is the status name with a lower-case first letter, so TrialExpired becomes
            // trialExpired. DaysRemaining rounds part days up and stops at zero: 2.1 days left
            // gives 3, and an end already past gives 0.
            return new LicenseStateDto
            {
                Status = status.ToString(),
                MayRun = mayRun,
                Severity = !mayRun ? "error" : status == LicenseStatus.TrialActive ? "warning" : "none",
                Title = mayRun ? null : LoginLicenseGate.GetLoginBlockedTitle(status, "Content Central license"),
                Message = mayRun ? null : LoginLicenseGate.GetLoginBlockedMessage(status, maintenanceEnd, trialStartedUtc),
                DialogKind = mayRun ? null : char.ToLowerInvariant(status.ToString()[0]) + status.ToString().Substring(1),
                MaintenanceEnd = maintenanceEnd,
                TrialEndUtc = trialEndUtc,
                DaysRemaining = endsUtc.HasValue
                    ? Math.Max(0, (int)Math.Ceiling((endsUtc.Value - DateTime.UtcNow).TotalDays))
                    : (int?)null
            };
        }
    }
}
