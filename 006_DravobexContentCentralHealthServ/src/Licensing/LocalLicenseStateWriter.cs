/*
 * Converts license state between the immutable LicenseStateSnapshot and the mutable
 * LocalLicenseState that LocalLicenseState.Load returns and Save is called on. Read loads the
 * stored state and maps it through a snapshot builder; Write maps a snapshot back and saves it.
 * Both mappings copy the same thirteen fields one to one, so a field added to either type must be
 * added to both methods or it is dropped on the round trip.
 */
using Dravobex.ContentCentral.BusinessObjects.Licensing;

namespace Dravobex.ContentCentral.HealthService.Licensing
{
    /// <summary>Production <see cref="ILocalLicenseStateWriter"/>, delegating to the shared persistor.</summary>
    internal sealed class LocalLicenseStateWriter : ILocalLicenseStateWriter
    {
        public LicenseStateSnapshot Read()
        {
            var s = LocalLicenseState.Load();
            // A null from Load is passed through as null, which LicenseSync.ReadOrEmpty replaces
            // with an empty snapshot.
            return s == null ? null : ToSnapshot(s);
        }

        public void Write(LicenseStateSnapshot snapshot)
        {
            // A null snapshot is ignored: nothing is saved and no exception is thrown.
            if (snapshot == null) return;

            var s = ToLocal(snapshot);
            s.Save();
        }

        private static LocalLicenseState ToLocal(LicenseStateSnapshot snap)
        {
            return new LocalLicenseState
            {
                LicenseId = snap.LicenseId,
                ProductId = snap.ProductId,
                LicenseStatus = snap.LicenseStatus,
                MaintenanceEnd = snap.MaintenanceEnd,
                MaintenanceOk = snap.MaintenanceOk,
                FeaturesJson = snap.FeaturesJson,
                LastPhoneHomeSuccessUtc = snap.LastPhoneHomeSuccessUtc,
                LastPhoneHomeFailureUtc = snap.LastPhoneHomeFailureUtc,
                LastPhoneHomeFailureCode = snap.LastPhoneHomeFailureCode,
                EntitlementHash = snap.EntitlementHash,
                LastEntitlementUpdatedUtc = snap.LastEntitlementUpdatedUtc,
                TrialStartedUtc = snap.TrialStartedUtc,
                EnforceMaintenance = snap.EnforceMaintenance
            };
        }

        private static LicenseStateSnapshot ToSnapshot(LocalLicenseState s)
        {
            // Goes through the Builder because the snapshot constructor is private; Build is the
            // only way to create one.
            return new LicenseStateSnapshot.Builder
            {
                LicenseId = s.LicenseId,
                ProductId = s.ProductId,
                LicenseStatus = s.LicenseStatus,
                MaintenanceEnd = s.MaintenanceEnd,
                MaintenanceOk = s.MaintenanceOk,
                FeaturesJson = s.FeaturesJson,
                LastPhoneHomeSuccessUtc = s.LastPhoneHomeSuccessUtc,
                LastPhoneHomeFailureUtc = s.LastPhoneHomeFailureUtc,
                LastPhoneHomeFailureCode = s.LastPhoneHomeFailureCode,
                EntitlementHash = s.EntitlementHash,
                LastEntitlementUpdatedUtc = s.LastEntitlementUpdatedUtc,
                TrialStartedUtc = s.TrialStartedUtc,
                EnforceMaintenance = s.EnforceMaintenance
            }.Build();
        }
    }
}
