/*
 * Brings a set of Windows services and an IIS app pool to a quiet state and holds them there, runs
 * an external configuration executable within a deadline, and captures, restores, commits and
 * removes an on-disk snapshot of service and app-pool state. The snapshot is a ten-line,
 * newline-joined text record at a fixed path under CommonApplicationData. Capture, restore,
 * cleanup, finalize and commit each open a lock on the provisioning configuration first and do all
 * their snapshot reads and writes while holding it. The phase recorded in the snapshot decides
 * what each entry point does with an existing file. Most failures are reported as diagnostics and
 * returned as false or a nonzero code rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.IO;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.ServiceProcess;
using System.Threading;
using System.Web.UI;

using Dravobex.ContentCentral.Installation;

using Microsoft.Win32;

namespace SetupHelper
{
	static partial class Program
	{
		#region GetSqlClientAliasRegistryPaths
		/// <summary>
		/// Builds a new array on every call, so a caller that changes it does not affect later
		/// callers.
		/// </summary>
		private static string[] GetSqlClientAliasRegistryPaths()
		{
			return new string[]
			{
				@"SOFTWARE\Microsoft\MSSQLServer\Client\ConnectTo",
				@"SOFTWARE\Microsoft\Microsoft SQL Server\Client\ConnectTo"
			};
		}
		#endregion

		#region GetSqlClientAliasRegistryViews
		/// <summary>
		/// Lists the 64-bit view first, so a caller that walks the array in order checks the 64-bit
		/// view before the 32-bit one. A new array is built on every call.
		/// </summary>
		private static RegistryView[] GetSqlClientAliasRegistryViews()
		{
			return new RegistryView[]
			{
				RegistryView.Registry64,
				RegistryView.Registry32
			};
		}
		#endregion

		#region QuiesceContentCentralRuntime
		/// <summary>
		/// Hands three delegates to RuntimeActivationGate.RepairUntilStable and returns its result:
		/// a repair sweep, an observation of the exact target state, and a check that the deadline
		/// still has time left. Returns false without acting when either argument is null or the
		/// service list is empty.
		/// </summary>
		private static bool QuiesceContentCentralRuntime(
			IEnumerable<string> services, InstallerOperationDeadline operationDeadline)
		{
			if (services == null || operationDeadline == null) return false;
			// Copies the sequence once so that every delegate works on the same list, even if the
			// source would yield something different when enumerated again.
			var serviceNames = new List<string>(services);
			if (serviceNames.Count == 0) return false;
			// The eight-second window goes to the gate and is also the reserve the repair sweep
			// needs before acting. Each stop or app-pool action is capped at 30 seconds, a whole
			// observation pass at one second, and each app-pool query at six seconds.
			TimeSpan stableDuration = TimeSpan.FromSeconds(8.0);
			TimeSpan maximumActionDuration = TimeSpan.FromSeconds(30.0);
			TimeSpan maximumObservationDuration = TimeSpan.FromSeconds(1.0);
			TimeSpan appcmdLifecycleBudget = TimeSpan.FromSeconds(6.0);
			return RuntimeActivationGate.RepairUntilStable(
				stableDuration,
				maximumObservationDuration,
				delegate
				{
					RepairQuiescentRuntimeState(serviceNames, operationDeadline,
						stableDuration, maximumActionDuration);
				},
				delegate
				{
					return TryObserveExactQuiescentRuntimeState(serviceNames,
						operationDeadline, maximumObservationDuration,
						appcmdLifecycleBudget);
				},
				delegate
				{
					TimeSpan continuationRemaining;
					return operationDeadline.TryGetRemaining(out continuationRemaining);
				});
		}

		/// <summary>
		/// Sets every service to demand start before checking the deadline. Only when
		/// operationDeadline.TryGetRemaining(stableDuration, ...) succeeds does it quiesce the app
		/// pool and then stop each service that is not already in state "S". Each action is limited
		/// to the smaller of the time left and maximumActionDuration; with 12 seconds left and a
		/// 30-second cap, the action gets 12 seconds.
		/// </summary>
		private static void RepairQuiescentRuntimeState(IList<string> serviceNames,
			InstallerOperationDeadline operationDeadline, TimeSpan stableDuration,
			TimeSpan maximumActionDuration)
		{
			foreach (string serviceName in serviceNames)
			{
				MyServiceController.SetServiceToDemandStart(serviceName);
			}
			TimeSpan sweepRemaining;
			if (!operationDeadline.TryGetRemaining(stableDuration, out sweepRemaining))
			{
				return;
			}
			ConfigureIis.QuiesceContentCentralAppPool(sweepRemaining < maximumActionDuration
				? sweepRemaining : maximumActionDuration);
			foreach (string serviceName in serviceNames)
			{
				string state;
				// Services already reporting "S" are skipped, so a repeated sweep does not send
				// them another stop. A failed state query falls through to a stop.
				if (MyServiceController.TryGetServiceRuntimeState(serviceName, out state)
					&& state == "S") continue;
				// The deadline is checked again before each stop, so a slow earlier stop can end
				// the sweep. Services that were not reached wait for the gate's next repair round.
				if (!operationDeadline.TryGetRemaining(
					stableDuration, out sweepRemaining)) return;
				MyServiceController.StopService(serviceName,
					sweepRemaining < maximumActionDuration ? sweepRemaining
					: maximumActionDuration);
			}
		}

		/// <summary>
		/// Returns true only when, within one observation window, every service reports "S" with
		/// demand start, the app pool reports "S" and its auto-start is off. Any failed query, an
		/// expired deadline, or elapsed time beyond maximumObservationDuration returns false, which
		/// the gate takes as not yet in the target state.
		/// </summary>
		private static bool TryObserveExactQuiescentRuntimeState(
			IList<string> serviceNames, InstallerOperationDeadline operationDeadline,
			TimeSpan maximumObservationDuration, TimeSpan appcmdLifecycleBudget)
		{
			System.Diagnostics.Stopwatch observation = System.Diagnostics.Stopwatch.StartNew();
			foreach (string serviceName in serviceNames)
			{
				TimeSpan serviceQueryRemaining;
				string state;
				bool demandStart;
				if (!operationDeadline.TryGetRemaining(out serviceQueryRemaining)
					|| observation.Elapsed >= maximumObservationDuration
					|| !MyServiceController.TryGetServiceRuntimeState(
						serviceName, out state) || state != "S"
					|| !MyServiceController.TryGetServiceDemandStart(
						serviceName, out demandStart) || !demandStart) return false;
			}
			TimeSpan appcmdRemaining;
			string appPoolState;
			// The app-pool query starts only when the deadline still has at least
			// appcmdLifecycleBudget, because that same budget is passed to the query as its time
			// limit. Elapsed time is checked both before and after the query.
			if (observation.Elapsed >= maximumObservationDuration
				|| !operationDeadline.TryGetRemaining(out appcmdRemaining)
				|| appcmdRemaining < appcmdLifecycleBudget
				|| !ConfigureIis.TryGetContentCentralAppPoolRuntimeState(
				appcmdLifecycleBudget, out appPoolState)
				|| appPoolState != "S"
				|| observation.Elapsed > maximumObservationDuration) return false;
			// The auto-start query gets the same budget check. The final expression also requires
			// total elapsed time of at most maximumObservationDuration, so a pass that took 1.2
			// seconds fails even when every state matched.
			if (!operationDeadline.TryGetRemaining(out appcmdRemaining)
				|| appcmdRemaining < appcmdLifecycleBudget) return false;
			bool autoStart;
			return ConfigureIis.TryGetContentCentralAppPoolAutoStart(
				appcmdLifecycleBudget, out autoStart)
				&& appPoolState == "S" && !autoStart
				&& observation.Elapsed <= maximumObservationDuration;
		}
		#endregion

		#region RunDatabaseUpdateWithRetry
		/// <summary>
		/// Calls the attempt once. A result of zero, or a nonzero result without the retry flag, is
		/// returned as it is. Otherwise it reports the warning and calls the attempt a second and
		/// last time, returning that result. For example, a first result of 3 with retry false
		/// returns 3 and reports nothing.
		/// </summary>
		private static int RunDatabaseUpdateWithRetry(
			DatabaseUpdateAttempt attempt, Action<string> reportWarning)
		{
			bool retry;
			int result = attempt(out retry);
			if (result == 0 || !retry) return result;
			reportWarning(
				"The database update did not complete. Retrying once from its last completed step.");
			return attempt(out retry);
		}
		#endregion

		#region RunConfigurationManager
		/// <summary>
		/// Each call starts its own 120-minute deadline at the moment of the call.
		/// </summary>
		private static int RunConfigurationManager(FileInfo executable, string arguments)
		{
			return RunConfigurationManager(executable, arguments,
				new InstallerOperationDeadline(TimeSpan.FromMinutes(120.0)));
		}

		/// <summary>
		/// For callers that do not need to know whether the process actually ran to completion.
		/// </summary>
		private static int RunConfigurationManager(FileInfo executable, string arguments,
			InstallerOperationDeadline deadline)
		{
			bool completed;
			return RunConfigurationManager(executable, arguments, deadline, out completed);
		}

		/// <summary>
		/// Runs the executable from its own directory with no shell and no window. Returns 1 when
		/// the deadline check fails, or when the process did not start, timed out, was cancelled or
		/// its process tree was not fully reaped. Otherwise it returns the process exit code. An
		/// exit code of 1 from the executable can be told apart from a runner failure only through
		/// completed.
		/// </summary>
		private static int RunConfigurationManager(FileInfo executable,
			string arguments, InstallerOperationDeadline deadline, out bool completed)
		{
			completed = false;
			var processInfo = new System.Diagnostics.ProcessStartInfo()
			{
				FileName = executable.FullName,
				Arguments = arguments,
				WorkingDirectory = executable.DirectoryName,
				UseShellExecute = false,
				CreateNoWindow = true,
				WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden
			};
			TimeSpan remaining;
			// The overload that takes a minimum acts as a gate. If it fails, the process is not
			// started at all, and remaining becomes the run limit only when it succeeds.
			if (deadline == null || !deadline.TryGetRemaining(
				TimeSpan.FromMinutes(10.0), out remaining))
			{
				System.Diagnostics.Trace.TraceError(
					"Configuration Manager exceeded the bounded installer operation deadline " +
					"before the next phase could start.");
				return 1;
			}
			var result = BoundedProcessRunner.Run(processInfo, remaining,
				TimeSpan.FromSeconds(15.0));
			if (!result.Started || result.TimedOut || result.Cancelled || !result.TreeReaped)
			{
				System.Diagnostics.Trace.TraceError(result.TreeReaped
					? "Configuration Manager exceeded the bounded installer operation deadline."
					: "Configuration Manager did not stop its complete process tree safely.");
				return 1;
			}
			// completed is set only on this path, after every runner failure flag has been ruled
			// out.
			completed = true;
			return result.ExitCode;
		}
		#endregion

		#region Runtime State Snapshot

		/// <summary>
		/// Writes the same text to standard error and to Trace. Each write has its own try block,
		/// so a failure in one neither skips the other nor reaches the caller.
		/// </summary>
		private static void ReportBestEffortRuntimeStateWarning(string operation)
		{
			string text = "Content Central predecessor runtime-state " + operation +
				" was unavailable. The invoking installer transaction will decide " +
				"whether this operation is required.";
			try { Console.Error.WriteLine(text); } catch { }
			try
			{
				System.Diagnostics.Trace.TraceWarning(text);
				System.Diagnostics.Trace.Flush();
			}
			catch { }
		}

		/// <summary>
		/// Every snapshot read, write and removal in this class uses this one fixed path.
		/// </summary>
		private static string RuntimeStateSnapshotPath
		{
			get
			{
				return Path.Combine(Environment.GetFolderPath(
						Environment.SpecialFolder.CommonApplicationData),
					"Dravobex Content Central Installer State",
					"PredecessorRuntimeState.pending");
			}
		}

		/// <summary>
		/// Reads the file version of this assembly. It throws when the attribute is absent, so the
		/// version comparison in GetIisRecoveryContext never runs against null.
		/// </summary>
		internal static string IisRecoveryHelperVersion
		{
			get
			{
				var attribute = (System.Reflection.AssemblyFileVersionAttribute)Attribute.GetCustomAttribute(
					typeof(Program).Assembly,
					typeof(System.Reflection.AssemblyFileVersionAttribute));
				if (attribute == null)
					throw new InvalidOperationException("Installer version is unavailable.");
				return attribute.Version;
			}
		}

		internal static string GetIisRecoveryContext(out bool replay)
		{
			replay = false;
			var info = new FileInfo(RuntimeStateSnapshotPath);
			if (!info.Exists) return null;
			if ((info.Attributes & (FileAttributes.Directory | FileAttributes.ReparsePoint)) != 0
				|| info.Length > 65536 || !HasRestrictedInstallerStatePathAcl(info))
				throw new InvalidDataException("Installer recovery context is unsafe.");
			string exact = File.ReadAllText(info.FullName, System.Text.Encoding.UTF8);
			// Splits only on '\n', so a trailing newline produces an eleventh element and fails
			// the count check.
			string[] lines = exact.Split('\n');
			RuntimeStateSnapshot snapshot;
			if (lines.Length != 10
				|| !TryParseRuntimeStateSnapshot(exact, lines[3], out snapshot)
				|| !string.Equals(snapshot.SuccessorVersion,
					IisRecoveryHelperVersion, StringComparison.Ordinal))
				throw new InvalidDataException("Installer recovery context belongs to a different version.");
			var connectionInfo = new FileInfo(Path.Combine(Environment.GetFolderPath(
					Environment.SpecialFolder.CommonApplicationData), "Dravobex",
				"Content Central", "ConnectionInfo.xml"));
			if (!connectionInfo.Exists
				|| (connectionInfo.Attributes & FileAttributes.ReparsePoint) != 0)
				throw new InvalidDataException("Installer recovery database binding is unavailable.");
			// Opens the connection file with FileShare.Read, which blocks writers while it is
			// hashed. Refresh rereads its attributes after opening, so the checks apply to the
			// file that was actually opened.
			using (FileStream configuration = new FileStream(connectionInfo.FullName,
				FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				connectionInfo.Refresh();
				if (!connectionInfo.Exists
					|| (connectionInfo.Attributes & (FileAttributes.Directory
						| FileAttributes.ReparsePoint)) != 0)
					throw new InvalidDataException(
						"Installer recovery database binding is unsafe.");
				if (!MatchesExpectedRuntimeConfigurationHash(lines[8], configuration))
					throw new InvalidDataException("Installer recovery database binding changed.");
			}
			replay = snapshot.Phase == "M" || snapshot.Phase == "B"
				|| snapshot.Phase == "P";
			return GetIisRecoveryContextId(exact);
		}

		internal static string GetIisRecoveryContextId(string exact)
		{
			string[] lines = exact.Split('\n');
			if (lines.Length != 10)
				throw new InvalidDataException("Invalid installer recovery context.");
			string identity = string.Join("\n", new string[]
			{
				lines[0], lines[3], lines[4], lines[5], lines[6], lines[7], lines[8]
			});
			using (var stream = new MemoryStream(
				System.Text.Encoding.UTF8.GetBytes(identity)))
			{
				return ComputeSha256(stream);
			}
		}

		/// <summary>
		/// Polls the observer until two stable readings in a row carry identical states. A pending
		/// reading clears the baseline, a stable reading with different states becomes the new
		/// baseline, and a fatal or unrecognised reading ends with false. For example, the readings
		/// "A", pending, "A", "A" succeed on the fourth. The observer always receives the time
		/// still left.
		/// </summary>
		private static bool WaitForStableRuntimeCapture(TimeSpan timeout,
			Func<TimeSpan, string> observer, Action<int> delay, out string stableStates)
		{
			stableStates = null;
			if (timeout <= TimeSpan.Zero || observer == null || delay == null)
				return false;
			var timer = System.Diagnostics.Stopwatch.StartNew();
			string firstStates = null;
			while (timer.Elapsed < timeout)
			{
				string observed = observer(timeout - timer.Elapsed);
				if (observed == RuntimeCaptureFatal) return false;
				if (observed == RuntimeCapturePending) firstStates = null;
				else if (observed != null && observed.StartsWith(
					RuntimeCaptureStablePrefix, StringComparison.Ordinal))
				{
					string states = observed.Substring(RuntimeCaptureStablePrefix.Length);
					if (string.Equals(states, firstStates, StringComparison.Ordinal))
					{
						stableStates = states;
						return true;
					}
					firstStates = states;
				}
				else return false;
				TimeSpan remaining = timeout - timer.Elapsed;
				if (remaining <= TimeSpan.Zero) break;
				// Sleeps for the time left, clamped to 1 to 250 ms: with 80 ms left it sleeps 80
				// ms, and with 3 seconds left it sleeps 250 ms.
				delay((int)Math.Max(1.0, Math.Min(250.0, remaining.TotalMilliseconds)));
			}
			return false;
		}

		/// <summary>
		/// Makes one pass over the services and then the app pool. It returns pending when any
		/// query fails, is severed, or when a service's state and start mode disagree about "M"
		/// (exactly one of them is "M"). Otherwise it returns the stable prefix followed by 13
		/// comma-joined fields: five service states, the app-pool state, auto-start, bitness and
		/// five start modes.
		/// </summary>
		private static string ObserveRuntimeCaptureOnce(TimeSpan timeout)
		{
			var observation = System.Diagnostics.Stopwatch.StartNew();
			string[] states = new string[RuntimeServiceNames.Length];
			string[] startModes = new string[RuntimeServiceNames.Length];
			for (int index = 0; index < RuntimeServiceNames.Length; index++)
			{
				bool querySevered;
				if (!MyServiceController.TryGetServiceRuntimeStateOnce(
					RuntimeServiceNames[index], out states[index], out querySevered))
					return RuntimeCapturePending;
				if (querySevered) return RuntimeCapturePending;
				if (!MyServiceController.TryGetServiceStartMode(
					RuntimeServiceNames[index], out startModes[index]) ||
					(states[index] == "M") != (startModes[index] == "M"))
					return RuntimeCapturePending;
			}
			TimeSpan remaining = timeout - observation.Elapsed;
			string appState;
			bool appQuerySevered;
			if (remaining <= TimeSpan.Zero
				|| !ConfigureIis.TryGetContentCentralAppPoolRuntimeStateOnce(
					remaining, out appState, out appQuerySevered))
				return RuntimeCapturePending;
			if (appQuerySevered) return RuntimeCapturePending;
			bool autoStart = false;
			bool enable32Bit = false;
			// When the app-pool state is "M", auto-start and bitness are not queried. Auto-start
			// is written as "0" and bitness as "M", so the record always has 13 fields.
			if (appState != "M")
			{
				remaining = timeout - observation.Elapsed;
				if (remaining <= TimeSpan.Zero
					|| !ConfigureIis.TryGetContentCentralAppPoolAutoStart(
						remaining, out autoStart))
					return RuntimeCapturePending;
				remaining = timeout - observation.Elapsed;
				if (remaining <= TimeSpan.Zero || !ConfigureIis.TryGetContentCentralAppPoolBitness(
					remaining, out enable32Bit)) return RuntimeCapturePending;
			}
			return RuntimeCaptureStablePrefix + string.Join(",", new string[]
			{
				states[0], states[1], states[2], states[3], states[4], appState,
				autoStart ? "1" : "0",
				appState == "M" ? "M" : (enable32Bit ? "1" : "0"),
				startModes[0], startModes[1], startModes[2], startModes[3], startModes[4]
			});
		}

		/// <summary>
		/// Checks the version strings, the provisioning inputs, the file and registered predecessor
		/// versions and the data library. Then, while holding the configuration lock, it settles
		/// any existing snapshot, waits up to 45 seconds for a stable capture, writes a new phase
		/// "C" record and reads it back. Any exception is reported by type and HRESULT and returns
		/// false.
		/// </summary>
		private static bool CaptureContentCentralRuntimeState(
			string configurationManagerPath, string expectedProductVersion,
			string intendedSuccessorVersion)
		{
			try
			{
				Version version;
				if (!Version.TryParse(expectedProductVersion, out version))
					return RejectInstallerStateOperation(
						"Runtime snapshot capture", "invalid predecessor version");
				Version successorVersion;
				if (!Version.TryParse(intendedSuccessorVersion, out successorVersion))
					return RejectInstallerStateOperation(
						"Runtime snapshot capture", "invalid successor version");
				FileInfo executable, configuration;
				if (!TryGetProvisioningInputs(
					configurationManagerPath, out executable, out configuration))
					return RejectInstallerStateOperation(
						"Runtime snapshot capture", "missing provisioning inputs");
				if (!HasExpectedPredecessorProductVersion(executable, expectedProductVersion))
					return RejectInstallerStateOperation(
						"Runtime snapshot capture", "configuration manager version mismatch");
				if (!HasExactRegisteredContentCentralVersion(expectedProductVersion))
					return RejectInstallerStateOperation(
						"Runtime snapshot capture", "registered product version mismatch");
				// The data library beside the executable must be a regular, non-reparse file at
				// the predecessor version, because its hash goes into the record.
				var dataLibrary = new FileInfo(Path.Combine(
					executable.DirectoryName, "Dravobex.ContentCentral.BusinessObjects.dll"));
				if (!dataLibrary.Exists
					|| (dataLibrary.Attributes & (FileAttributes.Directory
						| FileAttributes.ReparsePoint)) != 0
					|| !HasExpectedPredecessorProductVersion(dataLibrary, expectedProductVersion))
					return RejectInstallerStateOperation(
						"Runtime snapshot capture", "business objects version mismatch");
				FileInfo connectionInfo;
				FileStream configurationLock;
				if (!TryOpenProvisioningConfiguration(
					executable, out connectionInfo, out configurationLock))
					return RejectInstallerStateOperation(
						"Runtime snapshot capture", "configuration lock unavailable");
				using (configurationLock)
				{
					// First tries to retire a committed snapshot. If the file is still there
					// afterwards, the code below decides what happens to it.
					if (File.Exists(RuntimeStateSnapshotPath))
						TryRetireCommittedSnapshotForCapture(
							executable, expectedProductVersion, configurationLock);
					if (File.Exists(RuntimeStateSnapshotPath))
					{
						RuntimeStateSnapshot existing;
						// Reads the file as bound to this predecessor. The table then returns
						// reuse (keep the earlier capture and report success), recover (restore
						// the recorded state with a database probe, then delete the file), retire
						// (delete it) or anything else, which is rejected.
						if (TryReadRuntimeStateSnapshot(executable, expectedProductVersion,
							true, true, configurationLock, out existing))
						{
							string action = SelectExistingRuntimeStateCaptureAction(
							existing.Phase, existing.SuccessorVersion, expectedProductVersion,
							intendedSuccessorVersion, HasExactRegisteredContentCentralVersion(
								expectedProductVersion));
							if (action == "reuse") return true;
							if (action == "recover")
							{
								if (!RestoreRuntimeSnapshotState(executable, existing, true,
									expectedProductVersion)
									|| !TryRemoveRuntimeStateSnapshot(existing.ExactText))
									return RejectInstallerStateOperation(
										"Runtime snapshot capture",
										"older candidate state could not be safely recovered");
							}
							else if (action == "retire")
							{
								if (!TryRemoveRuntimeStateSnapshot(existing.ExactText))
									return RejectInstallerStateOperation(
										"Runtime snapshot capture",
										"existing state could not be retired");
							}
							else return RejectInstallerStateOperation(
								"Runtime snapshot capture", "existing state is not reusable");
						}
						else
						{
							// A file that does not read as predecessor-bound must be bound to the
							// intended successor. Any phase other than "S" is kept and counts as
							// success, and a phase "S" file is removed only when that successor
							// version is registered.
							RuntimeStateSnapshot retained;
							if (!TryReadRuntimeStateSnapshotForBoundSuccessor(executable,
								intendedSuccessorVersion, configurationLock, out retained))
								return RejectInstallerStateOperation(
									"Runtime snapshot capture", "retained state ownership mismatch");
							if (retained.Phase != "S") return true;
							if (!HasExactRegisteredSmartSearchVersion(intendedSuccessorVersion)
								|| !TryRemoveRuntimeStateSnapshot(retained.ExactText))
								return RejectInstallerStateOperation(
									"Runtime snapshot capture",
									"committed state could not be retired");
						}
					}
					string stableStates;
					// Thread.Sleep is passed in as the delay, so this call blocks the current
					// thread for up to 45 seconds.
					if (!WaitForStableRuntimeCapture(TimeSpan.FromSeconds(45.0),
						ObserveRuntimeCaptureOnce, Thread.Sleep, out stableStates))
						return RejectInstallerStateOperation(
							"Runtime snapshot capture", "runtime state did not stabilize");
					// Record layout by line: the header, a new GUID, phase "C", the predecessor
					// and successor versions, the executable path as Base64 UTF-8, SHA-256 of the
					// executable, of the data library and of the locked configuration, and the
					// stable states.
					string text = string.Join("\n", new string[]
					{
						RuntimeStateSnapshotHeader,
						Guid.NewGuid().ToString("D"), "C", expectedProductVersion,
						intendedSuccessorVersion, Convert.ToBase64String(
							System.Text.Encoding.UTF8.GetBytes(executable.FullName)),
						ComputeSha256(executable.FullName), ComputeSha256(
							dataLibrary.FullName), ComputeSha256(configurationLock),
						stableStates
					});
					if (!TryWriteProtectedInstallerStateFile(RuntimeStateSnapshotPath, text))
						return RejectInstallerStateOperation(
							"Runtime snapshot capture", "protected state write failed");
					RuntimeStateSnapshot written;
					// Reads the file back through the same validation and requires exact ordinal
					// equality with the written text, so a file that parses but differs is still
					// rejected.
					return (TryReadRuntimeStateSnapshot(executable, expectedProductVersion,
						true, true, configurationLock, out written) &&
						string.Equals(written.ExactText, text, StringComparison.Ordinal))
						|| RejectInstallerStateOperation(
							"Runtime snapshot capture", "protected state readback failed");
				}
			}
			catch (Exception error)
			{
				ReportInstallerDiagnostic(FormatInstallerStateException(
					"Runtime snapshot capture", error));
				return false;
			}
		}

		/// <summary>
		/// Always returns false, so a caller can report and fail in one return statement.
		/// </summary>
		private static bool RejectInstallerStateOperation(string operation, string reason)
		{
			ReportInstallerDiagnostic(operation + " rejected: " + reason + ".");
			return false;
		}

		/// <summary>
		/// The message carries only the exception type and HResult, shown as eight hex digits. An
		/// HResult of -1, for example, prints as 0xFFFFFFFF; the exception message is not included.
		/// </summary>
		private static string FormatInstallerStateException(string operation, Exception error)
		{
			return string.Format(System.Globalization.CultureInfo.InvariantCulture,
				"{0} failed ({1}, HRESULT 0x{2:X8}).",
				operation, error.GetType().FullName, unchecked((uint)error.HResult));
		}

		/// <summary>
		/// Returns true when there is no snapshot file. Otherwise it needs a rooted path and the
		/// configuration lock, then reads the file as predecessor-bound and removes it. Any
		/// exception returns false.
		/// </summary>
		private static bool CleanupContentCentralRuntimeState(
			string configurationManagerPath, string expectedProductVersion)
		{
			try
			{
				if (!File.Exists(RuntimeStateSnapshotPath)) return true;
				if (string.IsNullOrWhiteSpace(configurationManagerPath)
					|| !Path.IsPathRooted(configurationManagerPath))
					return false;
				var cleanupExecutable = new FileInfo(Path.GetFullPath(
					configurationManagerPath));
				FileInfo _;
				FileStream cleanupLock;
				if (!TryOpenProvisioningConfiguration(cleanupExecutable, out _, out cleanupLock))
					return false;
				using (cleanupLock)
				{
					RuntimeStateSnapshot snapshot;
					return TryReadRuntimeStateSnapshot(cleanupExecutable,
						expectedProductVersion, false, true, cleanupLock, out snapshot)
						&& TryRemoveRuntimeStateSnapshot(snapshot.ExactText);
				}
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Phases "M", "B" and "P" give reuse when the successors match ignoring case, otherwise
		/// recover when the current registration is exact, otherwise reject. Phase "C" gives retire
		/// when either condition holds. Phase "S" gives retire only when the successor matches,
		/// equals the current version and the registration is exact. Any other phase is rejected.
		/// For example, phase "C" with successor "2.0", intended "2.1" and an exact registration
		/// gives retire.
		/// </summary>
		private static string SelectExistingRuntimeStateCaptureAction(
			string phase, string successorVersion, string currentVersion,
			string intendedSuccessorVersion, bool exactCurrentRegistration)
		{
			bool successorMatches = string.Equals(
				successorVersion, intendedSuccessorVersion, StringComparison.OrdinalIgnoreCase);
			if (phase == "M" || phase == "B" || phase == "P")
				return successorMatches ? "reuse"
					: exactCurrentRegistration ? "recover" : "reject";
			if (phase == "C")
				return successorMatches || exactCurrentRegistration
					? "retire" : "reject";
			if (phase == "S" && successorMatches && exactCurrentRegistration &&
				string.Equals(successorVersion, currentVersion, StringComparison.OrdinalIgnoreCase))
				return "retire";
			return "reject";
		}

		/// <summary>
		/// Uses the retiring form, so a successfully restored predecessor snapshot is deleted.
		/// </summary>
		private static bool RestoreContentCentralRuntime(
			string configurationManagerPath, string expectedProductVersion,
			string expectedSuccessorVersion)
		{
			return RestoreContentCentralRuntime(configurationManagerPath,
				expectedProductVersion, expectedSuccessorVersion, true);
		}

		/// <summary>
		/// Tries first to read the snapshot as bound to the predecessor, which also needs the
		/// registered and file versions to match. Only if that fails does it try the successor
		/// binding. A successor-owned snapshot is restored without a database probe. A
		/// predecessor-owned one in phase "M", "B" or "P" is restored with a probe and then either
		/// removed or moved to phase "C".
		/// </summary>
		private static bool RestoreContentCentralRuntime(
			string configurationManagerPath, string expectedProductVersion,
			string expectedSuccessorVersion, bool retireSnapshot)
		{
			Version version;
			FileInfo executable, configuration;
			if (!Version.TryParse(expectedProductVersion, out version)
				|| !TryGetProvisioningInputs(configurationManagerPath, out executable, out configuration))
				return false;
			var dataLibrary = new FileInfo(Path.Combine(
				executable.DirectoryName, "Dravobex.ContentCentral.BusinessObjects.dll"));
			if (!dataLibrary.Exists || (dataLibrary.Attributes & (FileAttributes.Directory
				| FileAttributes.ReparsePoint)) != 0) return false;
			FileInfo connectionInfo;
			FileStream configurationLock;
			if (!TryOpenProvisioningConfiguration(executable, out connectionInfo,
				out configurationLock)) return false;
			using (configurationLock)
			{
				RuntimeStateSnapshot snapshot = null;
				bool exactPredecessorSnapshot =
					HasExactRegisteredContentCentralVersion(expectedProductVersion)
					&& HasExpectedPredecessorProductVersion(executable, expectedProductVersion)
					&& HasExpectedPredecessorProductVersion(dataLibrary, expectedProductVersion)
					&& TryReadRuntimeStateSnapshot(executable, expectedProductVersion,
						true, true, configurationLock, out snapshot);
				bool exactSuccessorSnapshot = false;
				if (!exactPredecessorSnapshot)
					exactSuccessorSnapshot = TryReadRuntimeStateSnapshotForBoundSuccessor(
						executable, expectedSuccessorVersion, configurationLock, out snapshot);
				// When neither read succeeds, both flags are false and the result is reject, so
				// snapshot is never dereferenced while null.
				string ownership = SelectRuntimeRestoreOwnership(
					snapshot == null ? null : snapshot.PredecessorVersion,
					snapshot == null ? null : snapshot.SuccessorVersion,
					expectedProductVersion, expectedSuccessorVersion,
					exactPredecessorSnapshot, exactSuccessorSnapshot);
				if (ownership == "successor")
				{
					if (snapshot.Phase == "S") return false;
					return RestoreRuntimeSnapshotState(executable, snapshot, false,
						expectedSuccessorVersion);
				}
				if (ownership != "predecessor") return false;
				if (snapshot.Phase == "S") return false;
				if (snapshot.Phase == "C")
					return !retireSnapshot || TryRemoveRuntimeStateSnapshot(snapshot.ExactText);
				if ((snapshot.Phase != "M" && snapshot.Phase != "B" && snapshot.Phase != "P")
					|| !RestoreRuntimeSnapshotState(executable, snapshot, true,
						expectedProductVersion)) return false;
				if (retireSnapshot)
					return TryRemoveRuntimeStateSnapshot(snapshot.ExactText);
				RuntimeStateSnapshot retained;
				// With retireSnapshot false, the file is kept but rewritten as phase "C", which
				// the capture and restore paths later handle through their "C" branches.
				return TryReplaceRuntimeSnapshotPhase(snapshot, "C", "-", out retained);
			}
		}

		/// <summary>
		/// Exactly one of the two reads must have succeeded. Predecessor ownership needs both
		/// versions to match ignoring case; successor ownership needs only the successor version.
		/// If both reads succeeded, the result is reject.
		/// </summary>
		private static string SelectRuntimeRestoreOwnership(
			string snapshotPredecessorVersion, string snapshotSuccessorVersion,
			string requestedPredecessorVersion, string requestedSuccessorVersion,
			bool exactPredecessorSnapshot, bool exactSuccessorSnapshot)
		{
			bool predecessorOwnershipMatches =
				string.Equals(snapshotPredecessorVersion, requestedPredecessorVersion,
					StringComparison.OrdinalIgnoreCase)
				&& string.Equals(snapshotSuccessorVersion, requestedSuccessorVersion,
					StringComparison.OrdinalIgnoreCase);
			bool successorOwnershipMatches = string.Equals(snapshotSuccessorVersion,
				requestedSuccessorVersion, StringComparison.OrdinalIgnoreCase);
			if (exactPredecessorSnapshot && !exactSuccessorSnapshot
				&& predecessorOwnershipMatches) return "predecessor";
			if (!exactPredecessorSnapshot && exactSuccessorSnapshot
				&& successorOwnershipMatches) return "successor";
			return "reject";
		}

		/// <summary>
		/// Runs the optional database probe and prepares the app pool, then restores every service.
		/// On any failure it stops all services, prepares the app pool again and returns false.
		/// App-pool bitness is set only when the recorded app-pool state is not "M".
		/// </summary>
		private static bool RestoreRuntimeSnapshotState(FileInfo executable,
			RuntimeStateSnapshot snapshot, bool requireDatabaseProbe,
			string probeVersion)
		{
			if (snapshot == null || executable == null || (requireDatabaseProbe &&
				!RunRestoredDatabaseCompatibilityProbe(executable.DirectoryName, probeVersion)) ||
				!ConfigureIis.PrepareContentCentralAppPoolForInstall()) return false;
			bool ok = true;
			for (int index = 0; index < RuntimeServiceNames.Length; index++)
			{
				string service = RuntimeServiceNames[index];
				// The call comes before "&& ok", so every service is still attempted after an
				// earlier one fails.
				ok = RestoreServiceRuntimeAndStartMode(snapshot.ServiceStates[index],
					snapshot.ServiceStartModes[index],
					delegate { return ObserveStableServiceRuntimeState(service); },
					delegate
					{
						string mode;
						return MyServiceController.TryGetServiceStartMode(service, out mode)
							? mode : null;
					},
					delegate(string state) { return MyServiceController.SetServiceRuntimeState(
						service, state); },
					delegate(string mode) { return MyServiceController.SetServiceStartMode(
						service, mode); }) && ok;
			}
			if (!ok)
			{
				foreach (string service in RuntimeServiceNames)
					MyServiceController.StopService(service);
				ConfigureIis.PrepareContentCentralAppPoolForInstall();
				return false;
			}
			if ((snapshot.AppPoolState != "M" && !ConfigureIis.SetContentCentralAppPoolBitness(
				snapshot.AppPoolEnable32Bit)) || !ConfigureIis.SetContentCentralAppPoolRuntimeState(
				snapshot.AppPoolState, snapshot.AppPoolAutoStart))
			{
				foreach (string service in RuntimeServiceNames)
					MyServiceController.StopService(service);
				ConfigureIis.PrepareContentCentralAppPoolForInstall();
				return false;
			}
			return true;
		}

		/// <summary>
		/// Only a severed query is retried, every 100 ms for up to 30 seconds. A failed query
		/// returns null at once, and the caller's validation rejects null.
		/// </summary>
		private static string ObserveStableServiceRuntimeState(string service)
		{
			var timer = System.Diagnostics.Stopwatch.StartNew();
			do
			{
				string state;
				bool querySevered;
				if (!MyServiceController.TryGetServiceRuntimeStateOnce(
					service, out state, out querySevered)) return null;
				if (!querySevered) return state;
				Thread.Sleep(100);
			} while (timer.Elapsed < TimeSpan.FromSeconds(30.0));
			return null;
		}

		/// <summary>
		/// Both the desired and the observed state and mode must be valid and must agree about "M",
		/// and a service observed as "M" cannot be moved to any other state. Each delegate call is
		/// wrapped so that an exception counts as failure. The mode is set and checked again after
		/// the state change, and the state is checked once more at the end.
		/// </summary>
		private static bool RestoreServiceRuntimeAndStartMode(string desiredState,
			string desiredMode, Func<string> observeState, Func<string> observeMode,
			Func<string, bool> setState, Func<string, bool> setMode)
		{
			if (!IsValidRuntimeUnitState(desiredState) || !IsValidRuntimeServiceStartMode(desiredMode)
				|| (desiredState == "M") != (desiredMode == "M")
				|| observeState == null || observeMode == null || setState == null
				|| setMode == null) return false;
			string observedState, observedMode;
			try
			{
				observedState = observeState();
				observedMode = observeMode();
				if (!IsValidRuntimeUnitState(observedState)
					|| !IsValidRuntimeServiceStartMode(observedMode)
					|| (observedState == "M") != (observedMode == "M")) return false;
				if (desiredState != "M" && observedState == "M") return false;
			}
			catch { return false; }
			bool stateRestored = false;
			try
			{
				bool modeRestorePreparedForState = true;
				if (desiredState == "R")
				{
					// Picks the mode to use while moving to "R". Desired "R"/"X" with observed
					// "S"/"X" uses "D"; desired "R"/"X" with the service already "R" uses "X"; a
					// desired mode other than "X" is used directly.
					string transient = desiredMode == "X" && observedState != "R"
						? observedMode == "X" ? "D" : observedMode : desiredMode;
					if (observedMode != transient) modeRestorePreparedForState = setMode(transient);
				}
				stateRestored = modeRestorePreparedForState
					&& (observedState == desiredState || setState(desiredState));
			}
			catch { stateRestored = false; }
			bool modeRestored = false;
			// Reads the mode before writing it, so no set is sent when it already matches; the
			// check below confirms the result either way.
			try { modeRestored = observeMode() == desiredMode; } catch { }
			if (!modeRestored)
			{
				try { modeRestored = setMode(desiredMode); }
				catch { modeRestored = false; }
			}
			try { modeRestored = observeMode() == desiredMode && modeRestored; }
			catch { modeRestored = false; }
			try { return stateRestored && modeRestored && observeState() == desiredState; }
			catch { return false; }
		}

		/// <summary>
		/// When the snapshot reads as bound to expectedProductVersion, it is removed unless its
		/// phase is "S". Otherwise success only requires a successor-bound snapshot outside phase
		/// "S", and that file is left in place.
		/// </summary>
		private static bool FinalizeRestoredRuntimeSnapshot(
			string configurationManagerPath, string expectedProductVersion,
			string expectedSuccessorVersion)
		{
			FileInfo executable, configuration;
			if (!TryGetProvisioningInputs(configurationManagerPath, out executable,
				out configuration))
				return false;
			FileInfo connectionInfo;
			FileStream configurationLock;
			if (!TryOpenProvisioningConfiguration(executable, out connectionInfo,
				out configurationLock)) return false;
			using (configurationLock)
			{
				RuntimeStateSnapshot successorSnapshot;
				if (TryReadRuntimeStateSnapshot(executable, expectedProductVersion,
					true, true, configurationLock, out successorSnapshot))
					return successorSnapshot.Phase != "S"
						&& TryRemoveRuntimeStateSnapshot(successorSnapshot.ExactText);
				RuntimeStateSnapshot predecessorSnapshot;
				return TryReadRuntimeStateSnapshotForBoundSuccessor(executable,
					expectedSuccessorVersion, configurationLock, out predecessorSnapshot)
					&& predecessorSnapshot.Phase != "S";
			}
		}

		/// <summary>
		/// Needs the successor version registered for all three products. Reads the snapshot as
		/// predecessor-bound, then as successor-bound, and asks the phase table what to do: accept
		/// returns true, and transition rewrites the snapshot to phase "S" with the successor
		/// version through CompleteDurableRuntimePhaseTransition. Any other action, or any
		/// exception, returns false.
		/// </summary>
		private static bool CommitContentCentralRuntimeState(
			string configurationManagerPath, string predecessorVersion,
			string successorVersion)
		{
			RuntimeStateSnapshot snapshot;
			try
			{
				if (!HasExactRegisteredContentCentralVersion(successorVersion)
					|| !HasExactRegisteredSmartSearchVersion(successorVersion)
					|| !HasExactRegisteredProductVersion(
					DiagnosticsUpgradeCode, successorVersion)) return false;
				FileInfo executable, configurationData;
				FileInfo connectionInfo;
				FileStream configurationLock;
				if (!TryGetProvisioningInputs(configurationManagerPath, out executable,
					out configurationData) || !TryOpenProvisioningConfiguration(
						executable, out connectionInfo, out configurationLock)) return false;
				using (configurationLock)
				{
					bool exactPredecessorSnapshot =
						TryReadRuntimeStateSnapshot(executable, predecessorVersion, false,
							true, configurationLock, out snapshot);
					bool exactSuccessorSnapshot = false;
					if (!exactPredecessorSnapshot)
						exactSuccessorSnapshot = TryReadRuntimeStateSnapshotForBoundSuccessor(
							executable, successorVersion, configurationLock, out snapshot);
					if (!exactPredecessorSnapshot && !exactSuccessorSnapshot) return false;
					string action = SelectRuntimePackagePhaseAction("commit", snapshot.Phase,
						snapshot.SuccessorVersion, successorVersion);
					if (action == "accept") return true;
					if (action != "transition") return false;
					return CompleteDurableRuntimePhaseTransition(
						delegate { RuntimeStateSnapshot retired;
							return TryReplaceRuntimeSnapshotPhase(snapshot, "S", successorVersion, out retired); },
						null);
				}
			}
			catch { return false; }
		}
		#endregion
	}
}
