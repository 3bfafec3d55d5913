using System;
using System.Diagnostics;

namespace SetupHelper {
	/// <summary>
	/// Tracks one time budget shared by several bounded operations.
	///
	/// The budget bounds all operations together, not each wait individually:
	/// each operation reads the remaining time at its own start, so two sequential
	/// long waits can never double the effective blocking time.
	/// </summary>
	internal sealed class InstallerOperationDeadline {
		private readonly Stopwatch elapsed;
		private readonly TimeSpan limit;

		internal InstallerOperationDeadline(TimeSpan limit) {
			if (limit <= TimeSpan.Zero) throw new ArgumentOutOfRangeException("limit");
			this.limit = limit;
			// The budget starts at construction, not at the first query.
			this.elapsed = Stopwatch.StartNew();
		}

		/// <summary>The budget still available to start a bounded operation.</summary>
		internal bool TryGetRemaining(out TimeSpan remaining) {
			// Example: limit 60 s and 45 s elapsed leave 15 s. With a 10 s reserve, the overload
			// below returns 5 s.
			remaining = limit - elapsed.Elapsed;
			if (remaining <= TimeSpan.Zero) {
				remaining = TimeSpan.Zero;
				return false;
			}
			return true;
		}

		/// <summary>
		/// The remaining budget minus a reserve the caller must keep for fixed-cost
		/// cleanup that runs after the wait. False once the reserve is exhausted.
		/// </summary>
		internal bool TryGetRemaining(TimeSpan reserve, out TimeSpan remaining) {
			// A negative reserve would stretch the budget, so it is rejected.
			if (reserve < TimeSpan.Zero) throw new ArgumentOutOfRangeException("reserve");
			if (!TryGetRemaining(out remaining)) return false;
			remaining -= reserve;
			if (remaining <= TimeSpan.Zero) {
				remaining = TimeSpan.Zero;
				return false;
			}
			return true;
		}
	}
}
