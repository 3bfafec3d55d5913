using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace SetupHelper {
	/// <summary>
	/// Proves that a process is an exact live process, identified by its ID and
	/// start time, or a live descendant of it.
	///
	/// The walk is BOUNDED and IDENTITY-CHECKED so stale IDs and PID recycling fail SAFELY:
	/// - NtQueryInformationProcess reads the parent edge from the live handle
	///   being inspected.
	/// - The expected ancestor is matched together with its exact start instant.
	///   An exited, PID-reused, inaccessible, cyclic, or out-of-budget probe
	///   never proves ancestry.
	/// </summary>
	internal static class ProcessAncestry {
		/// <summary>
		/// Stops after 32 parent hops.
		/// </summary>
		private const int MaximumAncestryDepth = 32;

		[StructLayout(LayoutKind.Sequential)]
		private struct ProcessBasicInformation {
			/// <summary>
			/// IntPtr fields make the layout follow the process bitness, as
			/// PROCESS_BASIC_INFORMATION does.
			/// </summary>
			internal IntPtr Reserved1;
			internal IntPtr PebBaseAddress;
			internal IntPtr Reserved2_0;
			internal IntPtr Reserved2_1;
			internal IntPtr UniqueProcessId;
			internal IntPtr InheritedFromUniqueProcessId;
		}

		[DllImport("ntdll.dll")]
		private static extern int NtQueryInformationProcess(IntPtr processHandle,
			int processInformationClass, ref ProcessBasicInformation processInformation,
			int processInformationLength, out int returnLength);

		/// <summary>
		/// Whether descendantProcessId is proven to be a live descendant of the
		/// exact expected process. Every failure mode (unavailable probe, missing
		/// process, mismatched start time, exited process, cycle, depth overflow,
		/// out-of-range parent ID) is a clean false.
		/// </summary>
		internal static bool IsExactLiveAncestor(int descendantProcessId, int expectedAncestorProcessId,
			long expectedAncestorStartUtcTicks) {
			// A process never counts as its own descendant. Non-positive IDs or ticks never match.
			if (descendantProcessId <= 0 || expectedAncestorProcessId <= 0 || expectedAncestorStartUtcTicks <= 0
				|| descendantProcessId == expectedAncestorProcessId) {
				return false;
			}
			HashSet<int> seen = new HashSet<int>();
			int current = descendantProcessId;
			for (int step = 0; step < MaximumAncestryDepth; step++) {
				if (!seen.Add(current)) {
					// a parent-pid cycle through recycled identities is never authority
					return false;
				}
				int parent;
				if (!TryGetExactLiveParentProcessId(current, out parent)) {
					return false;
				}
				// A PID match alone is not enough; the start time below rejects a recycled PID.
				if (parent == expectedAncestorProcessId) {
					// proven ancestor; confirm that the SPECIFIC instance (not a
					// recycled PID) is still live with the recorded start instant
					return IsExactLiveProcess(expectedAncestorProcessId, expectedAncestorStartUtcTicks);
				}
				// A zero parent or a self-parent ends the walk without proof.
				if (parent <= 0 || parent == current) {
					return false;
				}
				current = parent;
			}
			// depth budget exceeded: refuse rather than traverse an unbounded chain
			return false;
		}

		private static bool TryGetExactLiveParentProcessId(int processId, out int parentProcessId) {
			parentProcessId = 0;
			try {
				using (Process process = Process.GetProcessById(processId)) {
					if (process.HasExited) return false;
					ProcessBasicInformation info = new ProcessBasicInformation();
					int returned;
					// Information class 0 is ProcessBasicInformation.
					int status = NtQueryInformationProcess(process.Handle, 0, ref info,
						Marshal.SizeOf(typeof(ProcessBasicInformation)), out returned);
					// Checked again after the query so a process that exited meanwhile yields no
					// parent.
					if (status != 0 || process.HasExited) return false;
					long raw = info.InheritedFromUniqueProcessId.ToInt64();
					// The parent ID arrives pointer-sized, so it must fit an int before it can be
					// used as a process ID.
					if (raw <= 0 || raw > int.MaxValue) return false;
					parentProcessId = (int)raw;
					return true;
				}
			} catch {
				return false;
			}
		}

		private static bool IsExactLiveProcess(int processId, long expectedStartUtcTicks) {
			try {
				using (Process process = Process.GetProcessById(processId)) {
					// Start time is compared as UTC ticks, so the caller must record it the same
					// way, down to the tick.
					return !process.HasExited
						&& process.StartTime.ToUniversalTime().Ticks == expectedStartUtcTicks
						&& !process.HasExited;
				}
			} catch {
				return false;
			}
		}
	}
}
