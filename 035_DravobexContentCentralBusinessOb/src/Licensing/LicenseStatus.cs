/*
 * Current license states, from never activated through trial and active to several rejection
 * causes; the default value 0 is Unactivated.
 */
namespace Dravobex.ContentCentral.BusinessObjects.Licensing {
    #region LicenseStatus

    public enum LicenseStatus {
        Unactivated,
        TrialActive,
        TrialExpired,
        Active,
        Invalid,
        ProductMismatch,
        DeviceRejected,
        MaintenanceExpired,
        Suspended
    } // enum LicenseStatus

    #endregion
} // namespace Dravobex.ContentCentral.BusinessObjects.Licensing
