/*
 * Decides whether a locally active license that has lost its credential can be repaired, using
 * three injected delegates that load the local state, attempt recovery by device, and reset the
 * state to fresh with a reason code. Only an active license without a credential triggers
 * recovery; a null state or any other status is reported as not needed.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Dravobex.ContentCentral.BusinessObjects.Licensing;

namespace Dravobex.ContentCentral.HealthService.Licensing
{
    internal sealed class ActiveLicenseCredentialRecovery
    {
        /// <summary>
        /// Reason code passed to the reset delegate when device recovery gives a definite failure.
        /// </summary>
        internal const string FailureCode = "active_no_key";

        private readonly Func<LocalLicenseState> _loadState;
        private readonly Func<CancellationToken, Task<bool?>> _recoverByDevice;
        private readonly Action<string> _resetToFresh;

        internal ActiveLicenseCredentialRecovery(
            Func<LocalLicenseState> loadState,
            Func<CancellationToken, Task<bool?>> recoverByDevice,
            Action<string> resetToFresh)
        {
            _loadState = loadState ?? throw new ArgumentNullException(nameof(loadState));
            _recoverByDevice = recoverByDevice ?? throw new ArgumentNullException(nameof(recoverByDevice));
            _resetToFresh = resetToFresh ?? throw new ArgumentNullException(nameof(resetToFresh));
        }

        internal async Task<ActiveLicenseCredentialRecoveryResult> EnsureRecoverableAsync(CancellationToken token)
        {
            token.ThrowIfCancellationRequested();
            LocalLicenseState state = _loadState();

            if (state == null
                || state.LicenseStatus != LicenseStatus.Active
                || state.HasCredential)
            {
                return ActiveLicenseCredentialRecoveryResult.NotNeeded;
            }

            // The nullable result is read three ways: true means recovered, null is treated as
            // inconclusive and answered with retry later, and only false leads to the reset below.
            bool? recovered = await _recoverByDevice(token).ConfigureAwait(false);
            if (recovered == true)
            {
                return ActiveLicenseCredentialRecoveryResult.Recovered;
            }

            if (recovered == null)
            {
                return ActiveLicenseCredentialRecoveryResult.RetryLater;
            }

            _resetToFresh(FailureCode);
            return ActiveLicenseCredentialRecoveryResult.ResetToFresh;
        }
    }
}
