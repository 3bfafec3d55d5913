using System;

namespace Dravobex.ContentCentral.BusinessObjects.Licensing
{
	/// <summary>
	/// Local license snapshot loaded from and saved to the
	/// SB_ADM_LOAValidation row.
	/// </summary>
	public sealed class LocalLicenseState
	{
		const int TrialWindowDays = 7;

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
		// Timestamp when the current trial period began (7-day window)
		public DateTime? TrialStartedUtc { get; set; }
		public int? LicenseStateSchemaVersion { get; set; }
		public bool? EnforceMaintenance { get; set; }
		public bool HasCredential { get; set; }
		internal string CredentialKey { get; set; }

		public bool IsTrialElapsed(DateTime utcNow)
		{
			// Only TrialActive can elapse. A trial without a start time never expires here, and
			// the comparison is strict, so the exact moment of 7 days is still active.
			return LicenseStatus == LicenseStatus.TrialActive
				&& TrialStartedUtc.HasValue
				&& utcNow > TrialStartedUtc.Value.AddDays(TrialWindowDays);
		}

		/// <summary>Effective status accounts for elapsed trials.</summary>
		public LicenseStatus GetEffectiveStatus(DateTime utcNow)
		{
			if (IsTrialElapsed(utcNow))
				return LicenseStatus.TrialExpired;

			if (LicenseStatus == LicenseStatus.Active)
			{
				// An Active status with no stored key, or whose key fails verification, is
				// reported as Invalid, which blocks MayRun.
				if (!HasCredential)
					return LicenseStatus.Invalid;
				if (EntitlementVerifier.Verify(CredentialKey) == VerificationResult.Tampered)
					return LicenseStatus.Invalid;
			}
			return LicenseStatus;
		}

		/// <summary>
		/// Hydrates a local state snapshot from the caller-supplied entity.
		/// Returns null when the entity is missing or carries neither a
		/// license id nor a status; an unparseable status becomes Invalid.
		/// </summary>
		public static LocalLicenseState FromEntity(AdmLOAValidation entity)
		{
			if (entity == null) return null;
			if (string.IsNullOrEmpty(entity.LicenseId)
				&& string.IsNullOrEmpty(entity.LicenseStatus))
			{
				return null;
			}

			LicenseStatus status;
			// Parsing is case-insensitive; an unknown or empty string becomes Invalid, so it fails
			// closed.
			if (!Enum.TryParse(entity.LicenseStatus, ignoreCase: true, out status))
			{
				status = LicenseStatus.Invalid;
			}

			return new LocalLicenseState
			{
				LicenseId = entity.LicenseId,
				ProductId = entity.ProductId,
				LicenseStatus = status,
				MaintenanceEnd = entity.MaintenanceEnd,
				MaintenanceOk = entity.MaintenanceOk,
				FeaturesJson = entity.FeaturesJson,
				LastPhoneHomeSuccessUtc = entity.LastPhoneHomeSuccessUtc,
				LastPhoneHomeFailureUtc = entity.LastPhoneHomeFailureUtc,
				LastPhoneHomeFailureCode = entity.LastPhoneHomeFailureCode,
				EntitlementHash = entity.EntitlementHash,
				LastEntitlementUpdatedUtc = entity.LastEntitlementUpdatedUtc,
				TrialStartedUtc = entity.TrialStartedUtc,
				LicenseStateSchemaVersion = entity.LicenseStateSchemaVersion,
				EnforceMaintenance = entity.EnforceMaintenance,
				HasCredential = !string.IsNullOrWhiteSpace(entity.UserLicenseKey),
				CredentialKey = entity.UserLicenseKey
			};
		}

		/// <summary>
		/// Writes the snapshot back onto a caller-supplied entity so the
		/// caller can persist via <c>entity.Save()</c>. Companion to
		/// <see cref="FromEntity"/>.
		/// </summary>
		public void ToEntity(AdmLOAValidation entity)
		{
			if (entity == null) throw new ArgumentNullException(nameof(entity));
			// An Active state must be backed by a persisted entitlement
			// credential; other statuses may be persisted credential-free.
			if (LicenseStatus == LicenseStatus.Active
				&& string.IsNullOrWhiteSpace(entity.UserLicenseKey))
			{
				throw new InvalidOperationException(
					"An Active local license state requires a persisted "
					+ "entitlement credential.");
			}

			entity.LicenseId = LicenseId;
			entity.ProductId = ProductId;
			entity.LicenseStatus = LicenseStatus.ToString();
			entity.MaintenanceEnd = MaintenanceEnd;
			entity.MaintenanceOk = MaintenanceOk;
			entity.FeaturesJson = FeaturesJson;
			entity.LastPhoneHomeSuccessUtc = LastPhoneHomeSuccessUtc;
			entity.LastPhoneHomeFailureUtc = LastPhoneHomeFailureUtc;
			entity.LastPhoneHomeFailureCode = LastPhoneHomeFailureCode;
			entity.EntitlementHash = EntitlementHash;
			entity.LastEntitlementUpdatedUtc = LastEntitlementUpdatedUtc;
			entity.TrialStartedUtc = TrialStartedUtc;
			entity.LicenseStateSchemaVersion = LicenseStateSchemaVersion;
			entity.EnforceMaintenance = EnforceMaintenance;
		}

		/// <summary>
		/// Loads the snapshot from the SB_ADM_LOAValidation row, or null
		/// when there is no row.
		/// </summary>
		public static LocalLicenseState Load()
		{
			AdmLOAValidation entity = new AdmLOAValidation();
			if (!entity.LoadTop())
				return null;
			return FromEntity(entity);
		}

		/// <summary>
		/// Saves the snapshot to the SB_ADM_LOAValidation row, creating
		/// the row when it does not exist yet.
		/// </summary>
		public void Save()
		{
			AdmLOAValidation entity = new AdmLOAValidation();
			if (!entity.LoadTop())
				entity.AddNew();
			ToEntity(entity);
			entity.Save();
		}
	}
}
