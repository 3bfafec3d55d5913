/*
 * Provides the checks and dispatcher behind the setup helper's transactional install commands. The
 * checks decide whether to trust installer-state folders, cached helper copies, system executables
 * and a LocalSystem msiexec parent. TryRunTransactionalProductCommand matches the first argument
 * against six command names. It routes the call to validation, prepare or rollback, or the prove
 * and commit steps, and turns each boolean result into exit code 0 or 1. Rollback reads a ten-line
 * snapshot file, then hands restoration to a composite of runtime restore, IIS restore and
 * snapshot finalization. Static fields share service names, authorization time windows and a
 * native process-information layout.
 */
using System;
using System.IO;
using Dravobex;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Microsoft.Win32;
using Microsoft.Web.Administration;
using System.Web.Script.Serialization;
using Dravobex.ContentCentral;
using Dravobex.ContentCentral.MachineSecurity;

namespace SetupHelper {
	static partial class Program {
		/// <summary>
		/// Reads the windir environment variable, so the result is null when that variable is not
		/// set.
		/// </summary>
		internal static string GetWindowsFolder() {
			return Environment.GetEnvironmentVariable("windir");
		}

		/// <summary>
		/// Accepts the folder only if it exists, is not a reparse point, has the exact expected
		/// name, and sits directly under the machine-wide application data folder, whose own entry
		/// must not be a reparse point either. Trailing separators are trimmed on both sides, so a
		/// root written with or without a final slash compares equal. Any exception while reading
		/// paths or attributes yields false.
		/// </summary>
		private static bool HasSafeInstallerStatePath(DirectoryInfo stateDirectory) {
			try {
				if (stateDirectory == null ||
					!stateDirectory.Exists ||
					(stateDirectory.Attributes &
					 FileAttributes.ReparsePoint) != 0) {
					return false;
				}
				DirectoryInfo parent = stateDirectory.Parent;
				string expectedRoot = Path.GetFullPath(
					Environment.GetFolderPath(
						Environment.SpecialFolder.CommonApplicationData))
					.TrimEnd(Path.DirectorySeparatorChar,
					         Path.AltDirectorySeparatorChar);
				return parent != null &&
					string.Equals(stateDirectory.Name,
					              "Dravobex Content Central Installer State",
					              StringComparison.OrdinalIgnoreCase) &&
					string.Equals(Path.GetFullPath(parent.FullName)
						.TrimEnd(Path.DirectorySeparatorChar,
						         Path.AltDirectorySeparatorChar),
						expectedRoot,
						StringComparison.OrdinalIgnoreCase) &&
					(parent.Attributes & FileAttributes.ReparsePoint) == 0;
			} catch {
				return false;
			}
		}

		/// <summary>
		/// Requires a protected DACL with a trusted owner, where every entry is an Allow rule.
		/// LocalSystem and Administrators must hold full control, and Users may hold only a
		/// read-style grant. A deny rule, an unresolved identity or any other account fails the
		/// check, and all three grants must be present for true.
		/// </summary>
		private static bool HasRestrictedInstallerStateAcl(
			FileSystemSecurity security, bool directory
		) {
			if (security == null || !security.AreAccessRulesProtected) {
				return false;
			}
			SecurityIdentifier localSystem = new SecurityIdentifier(
				WellKnownSidType.LocalSystemSid, null);
			SecurityIdentifier administrators = new SecurityIdentifier(
				WellKnownSidType.BuiltinAdministratorsSid, null);
			SecurityIdentifier users = new SecurityIdentifier(
				WellKnownSidType.BuiltinUsersSid, null);
			SecurityIdentifier owner = security.GetOwner(typeof(SecurityIdentifier))
				as SecurityIdentifier;
			if (owner == null || !MachineProtectedStoreSecurity.IsTrustedOwner(owner)) {
				return false;
			}
			bool localSystemFull = false;
			bool administratorsFull = false;
			bool usersTraverse = false;
			foreach (FileSystemAccessRule rule in
				security.GetAccessRules(true, true, typeof(SecurityIdentifier))) {
				SecurityIdentifier identity = rule.IdentityReference as SecurityIdentifier;
				if (identity == null ||
					rule.AccessControlType != AccessControlType.Allow) {
					return false;
				}
				if (identity.Equals(localSystem) || identity.Equals(administrators)) {
					// Each grant must carry every FullControl bit; for example, Modify alone lacks
					// ChangePermissions and TakeOwnership, so it rejects the ACL.
					if ((rule.FileSystemRights & FileSystemRights.FullControl) !=
						FileSystemRights.FullControl) {
						return false;
					}
					if (identity.Equals(localSystem)) {
						localSystemFull = true;
					} else {
						administratorsFull = true;
					}
				} else if (identity.Equals(users)) {
					const FileSystemRights forbiddenForUsers =
						FileSystemRights.WriteData |
						FileSystemRights.AppendData |
						FileSystemRights.WriteExtendedAttributes |
						FileSystemRights.DeleteSubdirectoriesAndFiles |
						FileSystemRights.WriteAttributes |
						FileSystemRights.Delete |
						FileSystemRights.ChangePermissions |
						FileSystemRights.TakeOwnership;
					const FileSystemRights directoryTraverse =
						FileSystemRights.ExecuteFile |
						FileSystemRights.ReadAttributes |
						FileSystemRights.ReadExtendedAttributes |
						FileSystemRights.ReadPermissions;
					const FileSystemRights directoryInherit =
						FileSystemRights.ListDirectory | directoryTraverse;
					const FileSystemRights fileRead =
						FileSystemRights.ReadAttributes;
					// A directory needs at least one listing or traverse bit, and a file needs
					// ReadAttributes. For example, a Users rule of ReadAndExecute on a file passes
					// the forbidden-rights test and the expected-bit test, but fails because it
					// includes ReadData.
					FileSystemRights expected = directory ?
						directoryInherit : fileRead;
					FileSystemRights actual = rule.FileSystemRights;
					if ((actual & forbiddenForUsers) != 0 ||
						(actual & expected) == 0 ||
						(!directory && (actual & FileSystemRights.ReadData) != 0)) {
						return false;
					}
					// Several Users rules are allowed as long as each one passes; any single
					// passing rule sets the flag.
					usersTraverse = true;
				} else {
					return false;
				}
			}
			return localSystemFull && administratorsFull && usersTraverse;
		}

		/// <summary>
		/// Builds a path under the native system directory from single-name segments. It returns
		/// the path only after proving the target is an existing regular file with no reparse
		/// points in any folder up to that root. Every failure throws, so callers never receive a
		/// fallback path.
		/// </summary>
		internal static string GetTrustedSystemExecutable(params string[] relativeSegments) {
			if (relativeSegments == null || relativeSegments.Length == 0) {
				throw new ArgumentException("A system executable path is required.",
					"relativeSegments");
			}
			string systemDirectory = Environment.SystemDirectory;
			// A 32-bit process on 64-bit Windows is redirected from System32 to SysWOW64, so the
			// Sysnative alias is used to reach native binaries; C:\Windows\System32 becomes
			// C:\Windows\Sysnative.
			if (Environment.Is64BitOperatingSystem && !Environment.Is64BitProcess) {
				DirectoryInfo parent = Directory.GetParent(systemDirectory);
				if (parent == null) {
					throw new InvalidOperationException("The Windows system directory is invalid.");
				}
				systemDirectory = Path.Combine(parent.FullName, "Sysnative");
			}
			string candidate = systemDirectory;
			foreach (string segment in relativeSegments) {
				// Rejecting separators and dot segments keeps each argument a single name, so
				// Path.Combine cannot climb out of the root or be reset by an absolute segment.
				if (string.IsNullOrWhiteSpace(segment) ||
					segment.IndexOfAny(new[] {
						Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar
					}) >= 0 ||
					segment == "." || segment == "..") {
					throw new InvalidOperationException(
						"The Windows system executable identity is invalid.");
				}
				candidate = Path.Combine(candidate, segment);
			}
			candidate = Path.GetFullPath(candidate);
			const string unsafeCandidate = "The trusted Windows system executable is missing or unsafe.";
			string trustedRoot = Path.GetFullPath(systemDirectory)
				.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
			// Appending the separator stops a sibling folder such as System32Extra from passing a
			// plain prefix test.
			if (!candidate.StartsWith(
				trustedRoot + Path.DirectorySeparatorChar,
				StringComparison.OrdinalIgnoreCase)) {
				throw new InvalidOperationException(
					"The Windows system executable escaped its trusted root.");
			}
			FileInfo file = new FileInfo(candidate);
			if (!file.Exists ||
				(file.Attributes & (FileAttributes.Directory |
				                    FileAttributes.ReparsePoint)) != 0) {
				throw new InvalidOperationException(unsafeCandidate);
			}
			// Walks upward from the file's folder until it reaches the trusted root, rejecting any
			// reparse point on the way. A null parent means the root was never reached.
			DirectoryInfo ancestor = file.Directory;
			while (ancestor != null &&
				!string.Equals(
					ancestor.FullName.TrimEnd(Path.DirectorySeparatorChar),
					trustedRoot,
					StringComparison.OrdinalIgnoreCase)) {
				if ((ancestor.Attributes & FileAttributes.ReparsePoint) != 0) {
					throw new InvalidOperationException(
						"The Windows system executable ancestry is unsafe.");
				}
				ancestor = ancestor.Parent;
			}
			if (ancestor == null) {
				throw new InvalidOperationException(
					"The Windows system executable ancestry is invalid.");
			}
			return file.FullName;
		}

		/// <summary>
		/// Reports only the exception type and the HRESULT as eight hex digits of its unsigned
		/// value; for example, -2147024891 prints as 0x80070005. The exception message is left out.
		/// </summary>
		private static string FormatSsoRestoreFailure(Exception error) {
			return string.Format(CultureInfo.InvariantCulture,
				"SSO configuration recovery failed ({0}, HRESULT 0x{1:X8}).",
				error.GetType().FullName,
				(uint)error.HResult);
		}

		/// <summary>
		/// Success includes a source that already exists and returns true. Any failure is written
		/// to standard error and to Trace as a warning, then false is returned. Each write has its
		/// own catch, so logging problems cannot escape.
		/// </summary>
		private static bool TryCreateEventLogSource(string source, string logName) {
			try {
				if (!EventLog.SourceExists(source)) {
					EventLog.CreateEventSource(source, logName);
				}
				return true;
			} catch (Exception error) {
				string message = string.Format(CultureInfo.InvariantCulture,
					"Optional Event Log source registration was unavailable ({0}, HRESULT 0x{1:X8}).",
					error.GetType().Name,
					(uint)error.HResult);
				try { Console.Error.WriteLine(message); } catch { }
				try {
					Trace.TraceWarning(message);
					Trace.Flush();
				} catch { }
				return false;
			}
		}

		/// <summary>
		/// Returns false only when the first argument names none of the six commands, leaving it to
		/// the caller. Once a command matches, it returns true, and exitCode stays 1 unless the
		/// chosen step succeeds with the expected argument count.
		/// </summary>
		private static bool TryRunTransactionalProductCommand(string[] args,
			out int exitCode) {
			exitCode = 1;
			if (args == null || args.Length == 0 || args[0] == null) {
				return false;
			}
			// Strips leading dashes and slashes, so -Name, --Name and /Name all match, compared
			// case-insensitively.
			string normalized = args[0].TrimStart('-', '/');
			bool validate = normalized.Equals(
				"ValidateCachedTransactionalHelper", StringComparison.OrdinalIgnoreCase);
			bool prepare = normalized.Equals(
				"PrepareTransactionalProduct", StringComparison.OrdinalIgnoreCase);
			bool rollback = normalized.Equals(
				"RollbackTransactionalProduct", StringComparison.OrdinalIgnoreCase);
			bool prove = normalized.Equals(
				"ProveTransactionalBase", StringComparison.OrdinalIgnoreCase);
			bool proveRuntimePackages = normalized.Equals(
				"ProveTransactionalPackages", StringComparison.OrdinalIgnoreCase);
			bool commit = normalized.Equals(
				"CommitTransactionalRuntime", StringComparison.OrdinalIgnoreCase);
			if (!validate && !prepare && !rollback && !prove &&
				!proveRuntimePackages && !commit) {
				return false;
			}
			try {
				if (validate) {
					// Takes the product version and the helper path; any other argument count
					// leaves exit code 1.
					if (args.Length == 3 &&
						ValidateCachedTransactionalHelper(args[1], args[2])) {
						exitCode = 0;
					}
					return true;
				}
				if (prepare || rollback) {
					// SYSTEM authority is the integrity gate: the parent
					// query ties the claim to msiexec, and its start time
					// confirms that the parent PID has not been reused.
					if (!IsSystemMsiChild()) {
						return true;
					}
					// Prepare takes six values after the command name, and rollback takes only the
					// successor version. A wrong count for either leaves exit code 1.
					if (prepare) {
						if (args.Length != 7) {
							return true;
						}
						exitCode = !PrepareTransactionalProduct(args[1], args[2],
							args[3], args[4], args[5], args[6]) ? 1 : 0;
					} else if (args.Length == 2) {
						exitCode = !RollbackTransactionalProduct(args[1]) ? 1 : 0;
					}
					return true;
				}
				// Prove, package proof and commit each take three values after the command name;
				// args[3] is also passed as the product version to the bundle authorization check.
				if (args.Length != 4) {
					return true;
				}
				// When no snapshot file exists and this bundle's parent still holds an unused
				// authorization, the step changes nothing and reports success.
				bool firstPackageConfigurationStep =
					!File.Exists(RuntimeStateSnapshotPath);
				bool firstBundleBaseExecutable =
					firstPackageConfigurationStep &&
					HasOwnUnusedBundleAuthorization(args[3]);
				if (firstBundleBaseExecutable) {
					// While the bundle's own authorization is still unused,
					// nothing is changed here.
					exitCode = 0;
					return true;
				}
				// Picks the prove, package-proof or commit routine from the flags and maps true to
				// exit code 0 and false to 1.
				exitCode = !(prove ? ProveContentCentralBasePackage(args[1],
						args[2], args[3]) : proveRuntimePackages ?
					ProveContentCentralRuntimePackages(args[1], args[2],
						args[3]) : CommitContentCentralRuntimeState(args[1],
						args[2], args[3])) ? 1 : 0;
			} catch (Exception error) {
				// Exceptions are reported and swallowed, so the command still counts as handled
				// and exits with 1.
				ReportInstallerDiagnostic(FormatInstallerStateException(
					"Transactional product setup", error));
			}
			return true;
		}

		/// <summary>
		/// Accepts a rooted path to SetupHelper.exe only if the file, its folder and that folder's
		/// parent all pass the cache ACL check. Its product version must match, and its SHA-256
		/// must equal the running executable's. The three companion files beside it must also be
		/// protected.
		/// </summary>
		private static bool ValidateCachedTransactionalHelper(
			string productVersion, string path
		) {
			Version parsedVersion;
			if (!Version.TryParse(productVersion, out parsedVersion) ||
				string.IsNullOrWhiteSpace(path) || !Path.IsPathRooted(path)) {
				return false;
			}
			// GetFullPath normalizes dot segments before the name and ACL checks read the entry.
			FileInfo helper = new FileInfo(Path.GetFullPath(path));
			if (!string.Equals(helper.Name, "SetupHelper.exe",
					StringComparison.OrdinalIgnoreCase) ||
				!IsProtectedCacheEntry(helper) ||
				helper.Directory == null ||
				!IsProtectedCacheEntry(helper.Directory) ||
				helper.Directory.Parent == null ||
				!IsProtectedCacheEntry(helper.Directory.Parent) ||
				!HasExpectedProductVersion(helper, productVersion)) {
				return false;
			}
			string currentExecutable = Process.GetCurrentProcess().MainModule.FileName;
			// The cached helper must be a byte-exact copy of this executable.
			if (!string.Equals(
					ComputeSha256(helper.FullName),
					ComputeSha256(currentExecutable),
					StringComparison.Ordinal)) {
				return false;
			}
			foreach (string sibling in new[] {
					"Dravobex.NetExt.dll",
					"Interop.IWshRuntimeLibrary.dll",
					"Test-InstalledDatabaseCompatibility.ps1" }) {
				if (!IsProtectedCacheEntry(new FileInfo(
						Path.Combine(helper.DirectoryName, sibling)))) {
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Missing entries and reparse points fail before any ACL is read. Otherwise the access and
		/// owner sections are loaded and judged by IsProtectedCacheAcl.
		/// </summary>
		private static bool IsProtectedCacheEntry(FileSystemInfo entry) {
			if (!entry.Exists ||
				(entry.Attributes & FileAttributes.ReparsePoint) != 0) {
				return false;
			}
			FileSystemSecurity security = entry is DirectoryInfo
				? (FileSystemSecurity)((DirectoryInfo)entry).GetAccessControl(
					AccessControlSections.Access | AccessControlSections.Owner)
				: ((FileInfo)entry).GetAccessControl(
					AccessControlSections.Access | AccessControlSections.Owner);
			return IsProtectedCacheAcl(security);
		}

		/// <summary>
		/// Passes when the owner is trusted, a DACL is present, and every effective Allow rule that
		/// can write, delete, re-permission or take ownership belongs to a trusted identity. Deny
		/// rules, read-only rules and inherit-only rules are skipped because they grant no write
		/// access to the entry itself.
		/// </summary>
		private static bool IsProtectedCacheAcl(FileSystemSecurity acl) {
			if (!MachineProtectedStoreSecurity.IsTrustedOwner(acl.GetOwner(
					typeof(SecurityIdentifier)))) {
				return false;
			}
			RawSecurityDescriptor descriptor = new RawSecurityDescriptor(
				acl.GetSecurityDescriptorBinaryForm(), 0);
			// A descriptor with no DACL grants everyone full access, so a missing DACL counts as
			// unprotected.
			if ((descriptor.ControlFlags &
					ControlFlags.DiscretionaryAclPresent) == 0 ||
				descriptor.DiscretionaryAcl == null) {
				return false;
			}
			const FileSystemRights mutating =
				FileSystemRights.WriteData | FileSystemRights.AppendData |
				FileSystemRights.WriteExtendedAttributes |
				FileSystemRights.DeleteSubdirectoriesAndFiles |
				FileSystemRights.WriteAttributes | FileSystemRights.Delete |
				FileSystemRights.ChangePermissions |
				FileSystemRights.TakeOwnership;
			// GENERIC_ALL | GENERIC_WRITE
			const FileSystemRights owningAuthority =
				(FileSystemRights)0x50000000;
			foreach (FileSystemAccessRule rule in acl.GetAccessRules(
					true, true, typeof(SecurityIdentifier))) {
				// Inherit-only entries apply only to children, so they cannot change this entry.
				if (rule.AccessControlType != AccessControlType.Allow ||
					(rule.PropagationFlags &
						PropagationFlags.InheritOnly) != 0 ||
					((rule.FileSystemRights & mutating) == 0 &&
						(rule.FileSystemRights & owningAuthority) == 0)) {
					continue;
				}
				if (!MachineProtectedStoreSecurity.IsTrustedOwner(
						rule.IdentityReference)) {
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// True only when this process runs as LocalSystem and its parent is a running msiexec from
		/// System32 or SysWOW64. The parent's UTC start ticks must also equal the recorded parent
		/// creation time.
		/// </summary>
		private static bool IsSystemMsiChild() {
			using (WindowsIdentity identity = WindowsIdentity.GetCurrent()) {
				if (identity.User == null ||
					!identity.User.Equals(MachineProtectedStoreSecurity.LocalSystem)) {
					return false;
				}
			}
			int parentPid;
			long parentCreatedTicks;
			if (!TryGetParentProcessIdentity(out parentPid,
					out parentCreatedTicks)) {
				return false;
			}
			using (Process msiexec = Process.GetProcessById(parentPid)) {
				// GetProcessById throws if the parent is already gone, and MainModule can throw
				// when access is denied. Either failure reaches the dispatcher's catch and exits
				// with 1.
				string executable = msiexec.MainModule.FileName;
				string windows = Environment.GetFolderPath(
					Environment.SpecialFolder.Windows);
				return !msiexec.HasExited &&
					msiexec.StartTime.ToUniversalTime().Ticks ==
						parentCreatedTicks &&
					(string.Equals(executable,
						Path.Combine(windows, "System32", "msiexec.exe"),
						StringComparison.OrdinalIgnoreCase) ||
					 string.Equals(executable,
						Path.Combine(windows, "SysWOW64", "msiexec.exe"),
						StringComparison.OrdinalIgnoreCase));
			}
		}

		/// <summary>
		/// Checks that the successor version parses and that configured is exactly "0" or "1", then
		/// confirms the target IIS site. When predecessorState is "5", it also requires an
		/// installed application on that target. For a configured replacement, runtime state is
		/// captured with the capture flag set, and the flag is cleared in finally even on failure.
		/// The IIS preflight then runs with the unconfigured and replacing flags.
		/// </summary>
		private static bool PrepareTransactionalProduct(
			string successorVersion, string predecessorVersion,
			string predecessorState, string configured, string applicationPath,
			string configurationManagerPath
		) {
			Version successor;
			if (!Version.TryParse(successorVersion, out successor) ||
				(configured != "0" && configured != "1")) {
				return false;
			}
			string siteName;
			string siteId;
			if (!ContentCentralIisSite.TryConfirmTarget(
					applicationPath, out siteName, out siteId)) {
				ReportInstallerDiagnostic("The IIS site that hosts " +
					"Content Central could not be confirmed; see " +
					"CC_IIS_SiteResolution.log.");
				return false;
			}
			bool replacing = predecessorState == "5";
			if (replacing && !ConfigureIis.HasInstalledApplicationOnTarget(
					applicationPath)) {
				ReportInstallerDiagnostic("Content Central is installed, " +
					"but Default Web Site has no /ContentCentral " +
					"application or product root, and setup could not " +
					"confirm that recreating it there keeps the customer's " +
					"URL (another IIS site shares Default Web Site's root " +
					"folder, Default Web Site or its root is missing, IIS " +
					"shared configuration is enabled, or the IIS " +
					"configuration could not be read); restore the " +
					"application on " +
					"the site users reach before running setup again; " +
					"setup stopped without changes.");
				return false;
			}
			if (replacing && configured == "1") {
				transactionalRuntimeCapture = true;
				try {
					if (!CaptureContentCentralRuntimeState(
						configurationManagerPath, predecessorVersion,
						successorVersion)) {
						return false;
					}
				} finally {
					transactionalRuntimeCapture = false;
				}
			}
			return ConfigureIis.PreflightContentCentralIis(applicationPath,
				predecessorVersion, configured != "1", replacing);
		}

		/// <summary>
		/// With no snapshot file, only ancillary IIS state is restored. Otherwise the file must be
		/// at most 16384 bytes, pass the restricted ACL check and be a regular file. It must split
		/// into exactly ten lines that parse into a snapshot for the same successor version. Its
		/// sixth line, Base64-decoded as UTF-8, gives the configuration manager path.
		/// </summary>
		private static bool RollbackTransactionalProduct(
			string successorVersion
		) {
			if (!File.Exists(RuntimeStateSnapshotPath)) {
				return RestoreContentCentralAncillaryIisState();
			}
			FileInfo stateFile = new FileInfo(RuntimeStateSnapshotPath);
			if (stateFile.Length > 16384 ||
				!HasRestrictedInstallerStatePathAcl(stateFile) ||
				(stateFile.Attributes & (FileAttributes.Directory |
					FileAttributes.ReparsePoint)) != 0) {
				return false;
			}
			string protectedText = File.ReadAllText(stateFile.FullName,
				Encoding.UTF8);
			// A trailing newline produces an empty final element, which counts toward the ten.
			string[] lines = protectedText.Split('\n');
			RuntimeStateSnapshot snapshot;
			if (lines.Length != 10 || !TryParseRuntimeStateSnapshot(
					protectedText, lines[3], out snapshot) ||
				!string.Equals(snapshot.SuccessorVersion, successorVersion,
					StringComparison.OrdinalIgnoreCase)) {
				return false;
			}
			string configPath = Encoding.UTF8.GetString(
				Convert.FromBase64String(lines[5]));
			return RestoreCapturedRuntimeAndIis(configPath,
				snapshot.PredecessorVersion, successorVersion);
		}

		/// <summary>
		/// Supplies three steps to CompleteCompositeRuntimeRollback: runtime restore, ancillary IIS
		/// restore, then snapshot finalization. How failures combine is decided by that routine.
		/// </summary>
		private static bool RestoreCapturedRuntimeAndIis(
			string configurationManagerPath, string predecessorVersion,
			string successorVersion
		) {
			return CompleteCompositeRuntimeRollback(
				delegate {
					return RestoreContentCentralRuntime(
						configurationManagerPath, predecessorVersion,
						successorVersion, false);
				},
				delegate {
					return RestoreContentCentralAncillaryIisState();
				},
				delegate {
					return FinalizeRestoredRuntimeSnapshot(
						configurationManagerPath, predecessorVersion,
						successorVersion);
				});
		}

		/// <summary>
		/// True only when the version's authorization value exists in the configured registry view
		/// and is live at the current UTC time. It must also be bound to the same parent process ID
		/// and creation ticks as the expected bundle parent. A missing name, parent identity or key
		/// yields false.
		/// </summary>
		private static bool HasOwnUnusedBundleAuthorization(string productVersion) {
			string valueName;
			int parentPid;
			long parentCreatedTicks;
			if (!TryGetBundleMsiAuthorizationValueName(productVersion,
					out valueName) ||
				!TryGetExpectedBundleParentIdentity(productVersion,
					out parentPid, out parentCreatedTicks)) {
				return false;
			}
			using (RegistryKey baseKey = RegistryKey.OpenBaseKey(
					RegistryHive.LocalMachine,
					BundleMsiAuthorizationRegistryView))
			using (RegistryKey key = baseKey.OpenSubKey(
					BundleMsiAuthorizationRegistryPath, false)) {
				if (key == null) {
					return false;
				}
				int boundPid;
				long boundCreatedTicks;
				return IsLiveBundleMsiAuthorization(
					key.GetValue(valueName, null,
						RegistryValueOptions.DoNotExpandEnvironmentNames) as string,
					productVersion, DateTime.UtcNow,
					out boundPid, out boundCreatedTicks) &&
					boundPid == parentPid &&
					boundCreatedTicks == parentCreatedTicks;
			}
		}

		/// <summary>
		/// Every condition must hold. The caller owns the new MSI transaction and the phase is M, B
		/// or P. The current version equals the successor and differs from the predecessor, and all
		/// seven exactness flags are true. A current version still equal to the predecessor blocks
		/// retirement.
		/// </summary>
		private static bool CanRetireTransactionCommittedSnapshot(
			bool ownsNewMsiTransaction, string phase,
			string predecessorVersion, string successorVersion,
			string currentVersion, bool exactBase, bool exactSearch,
			bool exactDiagnostics, bool exactExecutable,
			bool exactBusinessObjects, bool exactPath, bool exactConfiguration
		) {
			return ownsNewMsiTransaction && (phase == "M" || phase == "B" ||
				phase == "P") &&
				!string.Equals(predecessorVersion, currentVersion,
					StringComparison.OrdinalIgnoreCase) &&
				string.Equals(successorVersion, currentVersion,
					StringComparison.OrdinalIgnoreCase) &&
				exactBase && exactSearch && exactDiagnostics &&
				exactExecutable && exactBusinessObjects &&
				exactPath && exactConfiguration;
		}

		/// <summary>
		/// Holds values parsed from the runtime snapshot file; the rollback path here reads its
		/// predecessor and successor versions.
		/// </summary>
		private sealed class RuntimeStateSnapshot {
			internal string ExactText;
			internal string Token;
			internal string Phase;
			internal string PredecessorVersion;
			internal string SuccessorVersion;
			internal string[] ServiceStates;
			internal string[] ServiceStartModes;
			internal string AppPoolState;
			internal bool AppPoolAutoStart;
			internal bool AppPoolEnable32Bit;
			internal string SerializedStates;
		}

		private static readonly string[] RuntimeServiceNames = {
			"AdmCCCaptureSvc",
			"AdmCCCatalogSvc",
			"AdmCCWorkflowSvc",
			"AdmCCIntegrationSvc",
			"AdmCCHealthSvc"
		};
		/// <summary>
		/// Shared timing for bundle authorizations: a ten-minute lifetime, plus a one-minute
		/// allowance for timestamps ahead of the clock.
		/// </summary>
		private static readonly TimeSpan BundleMsiAuthorizationLifetime =
			TimeSpan.FromMinutes(10);
		private static readonly TimeSpan BundleMsiAuthorizationFutureTolerance =
			TimeSpan.FromMinutes(1);

		delegate int DatabaseUpdateAttempt(out bool completed);

		/// <summary>
		/// Sequential layout matches the native PROCESS_BASIC_INFORMATION structure with
		/// pointer-sized members, so its size follows process bitness. InheritedFromUniqueProcessId
		/// holds the parent process ID.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		private struct ProcessBasicInformation {
			internal IntPtr Reserved1;
			internal IntPtr PebBaseAddress;
			internal IntPtr Reserved2_0;
			internal IntPtr Reserved2_1;
			internal IntPtr UniqueProcessId;
			internal IntPtr InheritedFromUniqueProcessId;
		}
	}
}
