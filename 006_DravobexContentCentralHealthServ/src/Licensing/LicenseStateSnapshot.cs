using System;

namespace Dravobex.ContentCentral.HealthService.Licensing
{
    using Dravobex.ContentCentral.BusinessObjects.Licensing;

    /// <summary>
    /// Immutable, in-memory representation of the licensing state persisted through
    /// <see cref="LocalLicenseState"/>. Changes are made through a <see cref="Builder"/>,
    /// either directly or via <see cref="With"/>.
    /// <para>The fields here deliberately mirror <see cref="LocalLicenseState"/>, but
    /// EntitlementHash / last-update-utc fields are <c>null</c> when no entitlement token has ever been received.</para>
    /// </summary>
    public sealed class LicenseStateSnapshot
    {
        // ---- ctor + fields ----------------------------------------------

        private LicenseStateSnapshot(
            string licenseId,
            string productId,
            LicenseStatus licenseStatus,
            DateTime? maintenanceEnd,
            bool? maintenanceOk,
            string featuresJson,
            DateTime? lastPhoneHomeSuccessUtc,
            DateTime? lastPhoneHomeFailureUtc,
            string lastPhoneHomeFailureCode,
            byte[] entitlementHash,
            DateTime? lastEntitlementUpdatedUtc,
            DateTime? trialStartedUtc,
            bool? enforceMaintenance)
        {
            // Values are stored exactly as passed; nothing here validates or normalises them, so
            // null strings and null dates are legal in every field.
            LicenseId = licenseId;
            ProductId = productId;
            LicenseStatus = licenseStatus;
            MaintenanceEnd = maintenanceEnd;
            MaintenanceOk = maintenanceOk;
            FeaturesJson = featuresJson;
            LastPhoneHomeSuccessUtc = lastPhoneHomeSuccessUtc;
            LastPhoneHomeFailureUtc = lastPhoneHomeFailureUtc;
            LastPhoneHomeFailureCode = lastPhoneHomeFailureCode;
            // The array is stored as given, not copied, so a caller that keeps the reference can
            // still change the bytes behind this snapshot.
            EntitlementHash = entitlementHash;
            LastEntitlementUpdatedUtc = lastEntitlementUpdatedUtc;
            TrialStartedUtc = trialStartedUtc;
            EnforceMaintenance = enforceMaintenance;
        }

        // ---- public surface ---------------------------------------------

        /// <summary>
        /// Empty snapshot, used to seed updaters that start from "no state on disk yet".
        /// All fields default to the underlying type's null / default value.
        /// </summary>
        public static LicenseStateSnapshot Empty => new Builder().Build();

        public string LicenseId { get; }
        public string ProductId { get; }
        public LicenseStatus LicenseStatus { get; }

        // NULL means "never received an expiry from phone-home".
        public DateTime? MaintenanceEnd { get; }
        public bool? MaintenanceOk { get; }
        public string FeaturesJson { get; }

        public DateTime? LastPhoneHomeSuccessUtc { get; }
        public DateTime? LastPhoneHomeFailureUtc { get; }
        public string LastPhoneHomeFailureCode { get; }

        /// <summary>
        /// Null until a non-empty entitlement token has been hashed; afterwards a SHA-256 digest,
        /// 32 bytes.
        /// </summary>
        public byte[] EntitlementHash { get; }
        /// <summary>
        /// Moves only when EntitlementHash changes, so it records when the token last differed, not
        /// when it was last fetched.
        /// </summary>
        public DateTime? LastEntitlementUpdatedUtc { get; }

        /// <summary>
        /// Once set from a token response it is never overwritten by a later one, so the trial
        /// window cannot be pushed forward.
        /// </summary>
        public DateTime? TrialStartedUtc { get; }

        public bool? EnforceMaintenance { get; }

        /// <summary>Returns a <see cref="Builder"/> seeded with the current values, ready for mutation.</summary>
        public LicenseStateSnapshot.Builder ToBuilder()
        {
            // Every field must be listed here; a field left out would silently reset to its
            // default on each With call.
            return new Builder
            {
                LicenseId = LicenseId,
                ProductId = ProductId,
                LicenseStatus = LicenseStatus,
                MaintenanceEnd = MaintenanceEnd,
                MaintenanceOk = MaintenanceOk,
                FeaturesJson = FeaturesJson,
                LastPhoneHomeSuccessUtc = LastPhoneHomeSuccessUtc,
                LastPhoneHomeFailureUtc = LastPhoneHomeFailureUtc,
                LastPhoneHomeFailureCode = LastPhoneHomeFailureCode,
                EntitlementHash = EntitlementHash,
                LastEntitlementUpdatedUtc = LastEntitlementUpdatedUtc,
                TrialStartedUtc = TrialStartedUtc,
                EnforceMaintenance = EnforceMaintenance,
            };
        }

        /// <summary>Convenience: clone-with-mutation. The mutator runs against a temp builder; result is a new snapshot.</summary>
        public LicenseStateSnapshot With(Action<Builder> mutator)
        {
            if (mutator == null)
                throw new ArgumentNullException(nameof(mutator));

            // The mutator works on a fresh builder, so this snapshot stays unchanged even if the
            // mutator throws part way.
            var builder = ToBuilder();
            mutator(builder);
            return builder.Build();
        }

        // ---- builder ----------------------------------------------------

        /// <summary>Mutable staging object. Only <see cref="Build"/> produces a <see cref="LicenseStateSnapshot"/>.</summary>
        public sealed class Builder
        {
            public string LicenseId { get; set; }
            public string ProductId { get; set; }
            public LicenseStatus LicenseStatus { get; set; }
            public DateTime? MaintenanceEnd { get; set; }
            public bool? MaintenanceOk { get; set; }
            public string FeaturesJson { get; set; }
            public DateTime? LastPhoneHomeSuccessUtc { get; set; }
            public DateTime? LastPhoneHomeFailureUtc { get; set; }
            public string LastPhoneHomeFailureCode { get; set; }
            public byte[] EntitlementHash { get; set; }
            public DateTime? LastEntitlementUpdatedUtc { get; set; }
            public DateTime? TrialStartedUtc { get; set; }
            public bool? EnforceMaintenance { get; set; }

            /// <summary>
            /// Each call creates a new snapshot, so one builder can be reused and changed again
            /// after Build.
            /// </summary>
            public LicenseStateSnapshot Build()
            {
                return new LicenseStateSnapshot(
                    LicenseId,
                    ProductId,
                    LicenseStatus,
                    MaintenanceEnd,
                    MaintenanceOk,
                    FeaturesJson,
                    LastPhoneHomeSuccessUtc,
                    LastPhoneHomeFailureUtc,
                    LastPhoneHomeFailureCode,
                    EntitlementHash,
                    LastEntitlementUpdatedUtc,
                    TrialStartedUtc,
                    EnforceMaintenance);
            }
        }
    }
}
