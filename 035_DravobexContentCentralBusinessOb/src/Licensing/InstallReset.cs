using System;

namespace Dravobex.ContentCentral.BusinessObjects.Licensing
{
    /// <summary>
    /// Shared reset primitive for the "install has no authority" path.
    ///
    /// <para>The reset clears the stored license credential and
    /// entitlement cache, sets the license status back to Unactivated
    /// (or TrialExpired when a trial had already been started and the
    /// code is not one that must land Unactivated), stamps the failure
    /// time and code, deletes every SB_ADM_InstallRegistration row, and
    /// invalidates the license and registration caches.</para>
    ///
    /// <para><b>TrialStartedUtc is preserved.</b> Clearing it would grant
    /// a fresh trial window with every reset.</para>
    ///
    /// <para><b>Idempotent.</b> Every call just re-resets fields
    /// regardless of current contents.</para>
    /// </summary>
    public static class InstallReset
    {
        /// <summary>
        /// Reset the install to the "no license, no registration"
        /// state. Preserves TrialStartedUtc. Stamps
        /// LastPhoneHomeFailureCode with the supplied code, or
        /// "install_reset" when none is given.
        /// </summary>
        public static void ResetToFresh(string reason)
        {
            string code = string.IsNullOrEmpty(reason)
                ? "install_reset"
                : reason;

            // License state is cleared before the registrations are deleted; if the delete throws,
            // the caches below are not invalidated and stale answers stay for up to 30 seconds.
            ClearLicenseStateAndJwt(code);
            DeleteAllInstallRegistrations();

            // Drop both the LicenseGate and InstallRegistrationGate
            // caches so a subsequent guard check reads the new state
            // immediately.
            LicenseGate.InvalidateCache();
            InstallRegistrationGate.InvalidateCache();
        }

        // Clears the stored license credential and entitlement state on
        // the SB_ADM_LOAValidation row and records the failure code.
        private static void ClearLicenseStateAndJwt(string failureCode)
        {
            AdmLOAValidation entity = new AdmLOAValidation();
            // When there is no LOAValidation row, nothing is created or stamped, and the method
            // returns.
            if (!entity.LoadTop())
                return;

            // This is read before any field changes; only TrialStartedUtc's presence, not its age,
            // picks TrialExpired over Unactivated.
            bool trialWasStarted = entity.TrialStartedUtc.HasValue;
            entity.UserLicenseKey = null;
            entity.LicenseId = null;
            entity.ProductId = null;
            // Admin-initiated codes, invalid_entitlement and active_no_key
            // always land Unactivated; other codes land TrialExpired when
            // a trial had been started.
            bool shouldLandUnactivated = ShouldLandUnactivated(failureCode);
            entity.LicenseStatus = shouldLandUnactivated
                ? LicenseStatus.Unactivated.ToString()
                : (trialWasStarted
                    ? LicenseStatus.TrialExpired.ToString()
                    : LicenseStatus.Unactivated.ToString());
            entity.MaintenanceEnd = null;
            entity.MaintenanceOk = null;
            entity.FeaturesJson = null;
            entity.LastPhoneHomeSuccessUtc = null;
            entity.LastPhoneHomeFailureUtc = DateTime.UtcNow;
            entity.LastPhoneHomeFailureCode = failureCode;
            entity.EntitlementHash = null;
            entity.LastEntitlementUpdatedUtc = null;

            // TrialStartedUtc intentionally untouched — see the class
            // remarks.
            entity.Save();
        }

        /// <summary>
        /// Membership test for the admin-initiated reset codes:
        /// license_not_found, device_rejected (also devicerejected),
        /// device_retired and install_forgotten. Case-insensitive.
        /// </summary>
        internal static bool IsAdminInitiatedResetCode(string failureCode)
        {
            if (string.IsNullOrEmpty(failureCode))
                return false;

            // This comparison is case-insensitive, so DEVICE_REJECTED matches as well.
            string code = failureCode.ToLowerInvariant();
            return code == "license_not_found"
                || code == "device_rejected"
                || code == "devicerejected"
                || code == "device_retired"
                || code == "install_forgotten";
        }

        internal static bool ShouldLandUnactivated(string failureCode)
        {
            return IsAdminInitiatedResetCode(failureCode)
                || string.Equals(failureCode, "invalid_entitlement", StringComparison.OrdinalIgnoreCase)
                || string.Equals(failureCode, "active_no_key", StringComparison.OrdinalIgnoreCase);
        }

        // Hard-delete every SB_ADM_InstallRegistration row.
        private static void DeleteAllInstallRegistrations()
        {
            AdmInstallRegistrationCollection coll = new AdmInstallRegistrationCollection();
            if (!coll.LoadAll() || coll.Count == 0)
                return;
            // Every row is marked and then saved in one call; iterating in reverse keeps the
            // indices valid if marking removes items from the collection.
            for (int i = coll.Count - 1; i >= 0; i--)
            {
                coll[i].MarkAsDeleted();
            }
            coll.Save();
        }
    }
}
