using System;

namespace Dravobex.ContentCentral.BusinessObjects.Licensing
{
	/// <summary>
	/// Decision core for runtime license enforcement, kept free of HTTP
	/// dependencies, plus short-lived in-process caches of the current
	/// status.
	/// </summary>
	public static class LicenseGate
	{
		// Hot-path cache: the status is loaded from SB_ADM_LOAValidation
		// and verified at most once per worker per 30s TTL.
		internal static Func<LicenseStatus> _statusReader = () =>
		{
			// Having no row, or a row with neither a license id nor a status, is treated as
			// Unactivated, which routes to registration.
			LocalLicenseState state = LocalLicenseState.Load();
			return state == null
				? LicenseStatus.Unactivated
				: state.GetEffectiveStatus(DateTime.UtcNow);
		};
		private static readonly TimeSpan CacheTtl = TimeSpan.FromSeconds(30);
		private static readonly object _lock = new object();
		private static DateTime _lastResultUtc = DateTime.MinValue;
		/// <summary>
		/// The two caches expire independently, so MayRunCached and CurrentStatusCached can briefly
		/// disagree after the status changes.
		/// </summary>
		private static DateTime _lastStatusUtc = DateTime.MinValue;
		private static bool? _lastResult;
		private static LicenseStatus? _lastStatus;

		/// <summary>
		/// True when runtime operation is permitted for the supplied status.
		/// Maintenance expiry is NOT evaluated here.
		/// </summary>
		public static bool MayRun(LicenseStatus status)
		{
			// Only an active trial or an active license may run.
			if (status == LicenseStatus.TrialActive
				|| status == LicenseStatus.Active)
				return true;

			// Unactivated and Invalid and TrialExpired cover the
			// "not yet activated" and "expired/tampered" cases
			return false;
		}

		/// <summary>
		/// True when updates should be served: maintenance must be in
		/// force and the status must be Active or TrialActive.
		/// </summary>
		public static bool MayReceiveUpdates(LicenseStatus status, bool maintenanceOk)
		{
			// Maintenance is checked first: with maintenanceOk false no status receives updates,
			// even Active.
			if (!maintenanceOk) return false;
			return status == LicenseStatus.Active
				|| status == LicenseStatus.TrialActive;
		}

		/// <summary>
		/// True when the guard should route to the registration wizard:
		/// the install is Unactivated and has no retained registration.
		/// </summary>
		public static bool ShouldRouteToRegister(LicenseStatus status, bool hasRegistration)
		{
			// An Unactivated install that still has registration rows is not routed to the wizard;
			// InstallReset deletes those rows so that this becomes true.
			return status == LicenseStatus.Unactivated && !hasRegistration;
		}

		/// <summary>
		/// True when an authenticated request should be allowed to reach the
		/// app. Uses an in-process cache (per-worker, measured in seconds) so
		/// the hot per-request guards don't recompute on every page hit.
		/// </summary>
		public static bool MayRunCached()
		{
			lock (_lock)
			{
				var now = DateTime.UtcNow;
				if (_lastResult.HasValue && (now - _lastResultUtc) < CacheTtl)
				{
					return _lastResult.Value;
				}

				// Reading the status may run entitlement verification for Active installs, which
				// the 30-second cache keeps off the per-request path.
				LicenseStatus status = _statusReader();
				bool result = MayRun(status);

				_lastResult = result;
				_lastResultUtc = DateTime.UtcNow;
				return result;
			}
		}

		/// <summary>
		/// Cached current status that respects the same TTL as
		/// <see cref="MayRunCached"/>. Used by guards that need the actual
		/// LicenseStatus value rather than just the boolean MayRun answer.
		/// </summary>
		public static LicenseStatus CurrentStatusCached()
		{
			lock (_lock)
			{
				var now = DateTime.UtcNow;
				if (_lastStatus.HasValue && (now - _lastStatusUtc) < CacheTtl)
				{
					return _lastStatus.Value;
				}

				LicenseStatus status = _statusReader();
				_lastStatus = status;
				_lastStatusUtc = DateTime.UtcNow;
				return status;
			}
		}

		/// <summary>
		/// Clears both caches so a mutation of SB_ADM_LOAValidation is
		/// reflected on the next call instead of waiting for the TTL.
		/// </summary>
		public static void InvalidateCache()
		{
			lock (_lock)
			{
				_lastResult = null;
				_lastResultUtc = DateTime.MinValue;
				_lastStatus = null;
				_lastStatusUtc = DateTime.MinValue;
			}
		}

		// Test-only hook: replace the status reader and clear the caches
		// so cache behavior can be exercised without a live database.
		internal static void SetStatusReaderForTests(Func<LicenseStatus> reader)
		{
			lock (_lock)
			{
				_statusReader = reader ?? throw new System.ArgumentNullException(nameof(reader));
				_lastResult = null;
				_lastResultUtc = DateTime.MinValue;
				_lastStatus = null;
				_lastStatusUtc = DateTime.MinValue;
			}
		}

		// Companion for SetStatusReaderForTests: force the TTL to look
		// expired without sleeping inside the test.
		internal static void ExpireCacheForTests()
		{
			lock (_lock)
			{
				_lastResultUtc = DateTime.MinValue;
				_lastStatusUtc = DateTime.MinValue;
			}
		}
	}
}
