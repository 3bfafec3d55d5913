/*
 * Lists outcomes of credential recovery: not needed, recovered, retry later, reset to fresh.
 */
using Dravobex.ContentCentral.HealthService;

namespace Dravobex.ContentCentral.HealthService.Licensing {
    internal enum ActiveLicenseCredentialRecoveryResult {
        NotNeeded,
        Recovered,
        RetryLater,
        ResetToFresh
    }

}
