/*
 * Manages a ten-line runtime state snapshot file that records an upgrade's phase, its predecessor
 * and successor versions, the bound executable path, three SHA-256 hashes and a comma-separated
 * capture of service and app pool states. Each of the four prove and unprove entry points checks
 * the installed files and registrations, then reads the snapshot twice if needed: first as bound
 * to the predecessor version, then as bound to the successor. SelectRuntimePackagePhaseAction then
 * decides whether the step is already done, is a phase move or is refused, and only the phase is
 * rewritten. MarkContentCentralRuntimeMutationStarted moves a snapshot from phase "C" to "M"
 * within a 45-second budget, recapturing states until they are stable and match before the app
 * pool is prepared. Every rewrite goes through TryReplaceAndReadRuntimeSnapshot, which reparses
 * what it wrote, and removal deletes the file only if its text still equals the text that was
 * validated.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;

namespace SetupHelper
{
    internal static partial class Program
    {
        /// <summary>
        /// Moves the snapshot from phase "B" to "P" and binds the requested successor version. This
        /// needs the executable, the business objects assembly and all three registration checks to
        /// report exactly that version. A snapshot already at "P" for the same successor is
        /// accepted unchanged.
        /// </summary>
        private static bool ProveContentCentralRuntimePackages(
            string configurationManagerPath,
            string predecessorVersion,
            string successorVersion)
        {
            try
            {
                Version successor;
                FileInfo executable, hiddenConfigurationPath;
                // The conditions short-circuit, so the version string must parse before any file
                // or registry check runs. The registration checks cover the base package, the
                // search package and the product identified by DiagnosticsUpgradeCode, each at
                // exactly successorVersion.
                if (!Version.TryParse(successorVersion, out successor) ||
                    !TryGetProvisioningInputs(
                        configurationManagerPath, out executable,
                        out hiddenConfigurationPath) ||
                    !HasExpectedProductVersion(executable, successorVersion) ||
                    !HasExactRegisteredContentCentralVersion(successorVersion) ||
                    !HasExactRegisteredSmartSearchVersion(successorVersion) ||
                    !HasExactRegisteredProductVersion(
                        DiagnosticsUpgradeCode, successorVersion))
                    return false;
                string businessObjectsPath = Path.Combine(
                    executable.DirectoryName, "Dravobex.ContentCentral.BusinessObjects.dll");
                FileInfo businessObjects = new FileInfo(businessObjectsPath);
                // The assembly beside the executable must also be a regular file, not a directory
                // or reparse point, at the successor version. An install directory where only the
                // executable carries the new version fails here.
                if (!businessObjects.Exists ||
                    (businessObjects.Attributes & (FileAttributes.Directory |
                                                   FileAttributes.ReparsePoint)) != 0 ||
                    !HasExpectedProductVersion(businessObjects, successorVersion))
                    return false;
                FileInfo configurationPath;
                FileStream configuration;
                // This configuration stream stays open for the whole using block, so both snapshot
                // read attempts hash the same stream against the snapshot's stored configuration
                // hash.
                if (!TryOpenProvisioningConfiguration(
                        executable, out configurationPath, out configuration)) return false;
                using (configuration)
                {
                    RuntimeStateSnapshot snapshot;
                    // The first attempt treats the snapshot as still bound to predecessorVersion
                    // and checks the configuration hash but not the file hashes. If that fails,
                    // for example because the stored predecessor differs, the second attempt
                    // accepts any predecessor but requires the snapshot to already name
                    // successorVersion and be past phase "C".
                    if (!TryReadRuntimeStateSnapshot(
                            executable, predecessorVersion, false, true, configuration,
                            out snapshot) &&
                        !TryReadRuntimeStateSnapshotForBoundSuccessor(
                            executable, successorVersion, configuration, out snapshot))
                        return false;
                    // With the same successor, phase "B" gives "transition" and phase "P" gives
                    // "accept", so a repeated call is a no-op. Any other phase, or a different
                    // bound successor, gives "reject".
                    string action = SelectRuntimePackagePhaseAction(
                        "prove", snapshot.Phase, snapshot.SuccessorVersion, successorVersion);
                    if (action == "accept") return true;
                    if (action != "transition") return false;

                    RuntimeStateSnapshot proven;
                    // Passing successorVersion rather than "-" rewrites the bound successor as
                    // well as the phase. No follow-up action runs after the write.
                    return CompleteDurableRuntimePhaseTransition(
                        () => TryReplaceRuntimeSnapshotPhase(snapshot, "P", successorVersion,
                            out proven),
                        null);
                }
            }
            catch
            {
                // Any exception during verification, reading or writing reports failure instead of
                // escaping to the caller.
                return false;
            }
        }
        /// <summary>
        /// Moves the snapshot to phase "B" once the executable, the business objects assembly and
        /// the registered base package are all at successorVersion. Unlike the runtime proof, it
        /// does not check the search package or the DiagnosticsUpgradeCode registration. Phases
        /// "B", "P" and "S" already count as proven.
        /// </summary>
        private static bool ProveContentCentralBasePackage(
            string configurationManagerPath,
            string predecessorVersion,
            string successorVersion)
        {
            try
            {
                Version successor;
                FileInfo executable, hiddenConfigurationPath;
                if (!Version.TryParse(successorVersion, out successor) ||
                    !TryGetProvisioningInputs(
                        configurationManagerPath, out executable,
                        out hiddenConfigurationPath) ||
                    !HasExpectedProductVersion(executable, successorVersion) ||
                    !HasExactRegisteredContentCentralVersion(successorVersion)) return false;
                string businessObjectsPath = Path.Combine(
                    executable.DirectoryName, "Dravobex.ContentCentral.BusinessObjects.dll");
                FileInfo businessObjects = new FileInfo(businessObjectsPath);
                if (!businessObjects.Exists ||
                    (businessObjects.Attributes & (FileAttributes.Directory |
                                                   FileAttributes.ReparsePoint)) != 0 ||
                    !HasExpectedProductVersion(businessObjects, successorVersion))
                    return false;
                FileInfo configurationPath;
                FileStream configuration;
                if (!TryOpenProvisioningConfiguration(
                        executable, out configurationPath, out configuration)) return false;
                using (configuration)
                {
                    RuntimeStateSnapshot snapshot;
                    if (!TryReadRuntimeStateSnapshot(
                            executable, predecessorVersion, false, true, configuration, out snapshot) &&
                        !TryReadRuntimeStateSnapshotForBoundSuccessor(
                            executable, successorVersion, configuration, out snapshot)) return false;

                    // Both "C" and "M" transition to "B". The "-" argument keeps the successor
                    // version already bound in the snapshot.
                    string action = SelectRuntimePackagePhaseAction(
                        "prove-base", snapshot.Phase, snapshot.SuccessorVersion,
                        successorVersion);
                    if (action == "accept") return true;
                    if (action != "transition") return false;

                    RuntimeStateSnapshot proven;
                    return CompleteDurableRuntimePhaseTransition(
                        () => TryReplaceRuntimeSnapshotPhase(snapshot, "B", "-", out proven),
                        null);
                }
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Reverses the base proof by moving phase "B" back to "M", and accepts a snapshot already
        /// at "M". Both version strings must parse, but no installed-file or registration version
        /// is checked before reading.
        /// </summary>
        private static bool UnproveContentCentralBasePackage(
            string configurationManagerPath,
            string predecessorVersion,
            string successorVersion)
        {
            try
            {
                Version predecessor, successor;
                if (!Version.TryParse(predecessorVersion, out predecessor) ||
                    !Version.TryParse(successorVersion, out successor))
                    return false;
                // With no snapshot file there is nothing to demote, so the call reports success
                // rather than failure.
                if (!File.Exists(RuntimeStateSnapshotPath))
                    return true;
                FileInfo executable, hiddenConfigurationPath;
                FileInfo configurationPath;
                FileStream configuration;
                if (!TryGetProvisioningInputs(
                        configurationManagerPath, out executable,
                        out hiddenConfigurationPath) ||
                    !TryOpenProvisioningConfiguration(
                        executable, out configurationPath, out configuration))
                    return false;
                using (configuration)
                {
                    RuntimeStateSnapshot snapshot;
                    if (!TryReadRuntimeStateSnapshot(
                            executable, predecessorVersion, false, true, configuration,
                            out snapshot) &&
                        !TryReadRuntimeStateSnapshotForBoundSuccessor(
                            executable, successorVersion, configuration, out snapshot))
                        return false;
                    string action = SelectRuntimePackagePhaseAction(
                        "unprove-base", snapshot.Phase, snapshot.SuccessorVersion, successorVersion);
                    if (action == "accept") return true;
                    if (action != "transition") return false;

                    RuntimeStateSnapshot mutationStarted;
                    // Only the phase changes; "-" keeps the bound successor.
                    return CompleteDurableRuntimePhaseTransition(
                        () => TryReplaceRuntimeSnapshotPhase(
                            snapshot, "M", "-", out mutationStarted),
                        null);
                }
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Reverses the runtime proof by moving "P" back to "B", and accepts "B" as already done.
        /// Unlike the other entry points it parses neither version string itself and checks no
        /// installed files before reading. A missing snapshot again counts as success.
        /// </summary>
        private static bool UnproveContentCentralRuntimePackages(
            string configurationManagerPath,
            string predecessorVersion,
            string successorVersion)
        {
            try
            {
                if (!File.Exists(RuntimeStateSnapshotPath))
                    return true;
                FileInfo executable, hiddenConfigurationPath;
                FileInfo configurationPath;
                FileStream configuration;
                if (!TryGetProvisioningInputs(
                        configurationManagerPath, out executable,
                        out hiddenConfigurationPath) ||
                    !TryOpenProvisioningConfiguration(
                        executable, out configurationPath, out configuration))
                    return false;
                using (configuration)
                {
                    RuntimeStateSnapshot snapshot;
                    if (!TryReadRuntimeStateSnapshot(
                            executable, predecessorVersion, false, true, configuration,
                            out snapshot) &&
                        !TryReadRuntimeStateSnapshotForBoundSuccessor(
                            executable, successorVersion, configuration, out snapshot))
                        return false;
                    string action = SelectRuntimePackagePhaseAction(
                        "unprove", snapshot.Phase, snapshot.SuccessorVersion, successorVersion);
                    if (action == "accept") return true;
                    if (action != "transition") return false;

                    RuntimeStateSnapshot basePackageProven;
                    return CompleteDurableRuntimePhaseTransition(
                        () => TryReplaceRuntimeSnapshotPhase(
                            snapshot, "B", "-", out basePackageProven),
                        null);
                }
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Decision table for the phase machine. It returns "transition" when the operation may
        /// move the stored phase, "accept" when the phase already reflects the operation, and
        /// "reject" for everything else, including an unknown operation or a bound successor that
        /// differs case-insensitively from the requested one. The moves are prove-base C/M→B,
        /// unprove-base B→M, prove B→P and unprove P→B; commit accepts "S" and transitions from
        /// "P". Example: ("commit","P","2.0","2.0") gives "transition", while
        /// ("commit","P","2.0","2.1") gives "reject".
        /// </summary>
        private static string SelectRuntimePackagePhaseAction(
            string operation, string phase, string boundSuccessorVersion,
            string requestedSuccessorVersion)
        {
            bool sameSuccessor = string.Equals(
                boundSuccessorVersion, requestedSuccessorVersion, StringComparison.OrdinalIgnoreCase);
            if (operation == "prove-base")
            {
                if ((phase == "C" || phase == "M") && sameSuccessor) return "transition";
                if ((phase == "B" || phase == "P" || phase == "S") && sameSuccessor)
                    return "accept";
            }
            else if (operation == "unprove-base")
            {
                if (phase == "B" && sameSuccessor) return "transition";
                if (phase == "M" && sameSuccessor) return "accept";
            }
            else if (operation == "prove")
            {
                if (phase == "B" && sameSuccessor) return "transition";
                if (phase == "P" && sameSuccessor) return "accept";
            }
            else if (operation == "unprove")
            {
                if (phase == "P" && sameSuccessor) return "transition";
                if (phase == "B" && sameSuccessor) return "accept";
            }
            else if (operation == "commit")
            {
                if (phase == "P" && sameSuccessor) return "transition";
                if (phase == "S" && sameSuccessor) return "accept";
            }
            return "reject";
        }
        /// <summary>
        /// Runs the durable write and, only when it returns true, the follow-up action. A null
        /// write delegate counts as failure. Every caller in this file passes a null follow-up.
        /// </summary>
        private static bool CompleteDurableRuntimePhaseTransition(
            Func<bool> durablePhaseWrite, Action afterDurableWrite)
        {
            if (durablePhaseWrite == null || !durablePhaseWrite()) return false;

            if (afterDurableWrite != null) afterDurableWrite();
            return true;
        }
        /// <summary>
        /// Both restore delegates run even if the first fails, so each part gets its own attempt.
        /// Captured state is retired only when both restores succeeded, and the result is true only
        /// if all three steps did. A null delegate counts as a failed step.
        /// </summary>
        private static bool CompleteCompositeRuntimeRollback(
            Func<bool> restoreRuntimeAndDemote, Func<bool> restoreAncillaryState,
            Func<bool> retireCapturedState)
        {
            bool runtimeRestored = restoreRuntimeAndDemote != null && restoreRuntimeAndDemote();
            bool ancillaryRestored = restoreAncillaryState != null && restoreAncillaryState();
            bool capturedStateRetired = runtimeRestored && ancillaryRestored &&
                retireCapturedState != null && retireCapturedState();
            return runtimeRestored && ancillaryRestored && capturedStateRetired;
        }
        /// <summary>
        /// Restores SSO configuration from its rollback root, then the IIS site bindings, the site
        /// root physical path and the application HTTP redirect state. An SSO failure is reported
        /// to standard error and Trace but does not stop the IIS restores, which always run. The
        /// result is true only if all four succeeded.
        /// </summary>
        private static bool RestoreContentCentralAncillaryIisState()
        {
            bool ssoRestored = false;
            try
            {
                SsoUpgradeState.RestoreConfiguration(
                    SsoUpgradeState.GetRollbackConfigurationRoot(), true);
                ssoRestored = true;
            }
            catch (Exception ex)
            {
                string message = FormatSsoRestoreFailure(ex);
                // Each reporting channel is wrapped on its own, so a broken console or trace
                // listener cannot stop the remaining restores.
                try { Console.Error.WriteLine(message); } catch { }
                try
                {
                    Trace.TraceError(message);
                    Trace.Flush();
                }
                catch { }
            }

            bool siteBindingsRestored = ConfigureIis.RestoreSiteBindings();
            bool physicalPathRestored = ConfigureIis.RestoreSiteRootPhysicalPath();
            bool redirectRestored = ConfigureIis.RestoreApplicationHttpRedirectState();
            return ssoRestored && siteBindingsRestored &&
                physicalPathRestored && redirectRestored;
        }
        /// <summary>
        /// Admits the start of runtime mutation for expectedProductVersion within 45 seconds
        /// overall, ending with ConfigureIis.PrepareContentCentralAppPoolForInstall given whatever
        /// time remains. A blank version skips snapshot handling entirely and prepares the app pool
        /// with the full 45 seconds.
        /// </summary>
        internal static bool MarkContentCentralRuntimeMutationStarted(string expectedProductVersion)
        {
            if (string.IsNullOrWhiteSpace(expectedProductVersion))
            {
                return ConfigureIis.PrepareContentCentralAppPoolForInstall(
                    TimeSpan.FromSeconds(45));
            }

            // The stopwatch starts before any file access, so reading and validating the snapshot
            // count against the 45-second budget.
            Stopwatch admissionClock = Stopwatch.StartNew();
            try
            {
                RuntimeStateSnapshot snapshot;
                // The snapshot is read raw here only to recover its bound executable path. A
                // missing file, a file too short for that field or bad Base64 throws and ends in
                // false through the catch. TryGetProvisioningInputs then revalidates the path and
                // replaces the FileInfo.
                string[] snapshotLines = File.ReadAllText(
                    new FileInfo(RuntimeStateSnapshotPath).FullName,
                    Encoding.UTF8).Split(new[] { '\n' }, StringSplitOptions.None);
                FileInfo snapshotExecutable = new FileInfo(Encoding.UTF8.GetString(
                    Convert.FromBase64String(snapshotLines[5])));
                FileInfo snapshotConfiguration;
                if (!TryGetProvisioningInputs(
                        snapshotExecutable.FullName, out snapshotExecutable,
                        out snapshotConfiguration))
                    return false;
                FileInfo configurationPath;
                FileStream configuration;
                if (!TryOpenProvisioningConfiguration(
                        snapshotExecutable, out configurationPath, out configuration))
                    return false;
                using (configuration)
                {
                    // In this first read, the executable hash, the business objects hash and the
                    // configuration hash must all match, with expectedProductVersion as
                    // predecessor. The fallback reads the snapshot as already bound to that
                    // version as successor. The configuration stream is disposed before any
                    // waiting begins.
                    if (!TryReadRuntimeStateSnapshot(
                            snapshotExecutable, expectedProductVersion, true, true,
                            configuration, out snapshot) &&
                        !TryReadRuntimeStateSnapshotForBoundSuccessor(
                            snapshotExecutable, expectedProductVersion, configuration,
                            out snapshot))
                        return false;
                }
                // These phases are already past admission, so only app pool preparation remains,
                // using the leftover budget. For example, if reading took 3 s, preparation gets 42
                // s; once the budget is spent, none is attempted.
                if (snapshot.Phase == "M" || snapshot.Phase == "B" || snapshot.Phase == "P")
                {
                    TimeSpan remaining = TimeSpan.FromSeconds(45) - admissionClock.Elapsed;
                    return remaining > TimeSpan.Zero &&
                        ConfigureIis.PrepareContentCentralAppPoolForInstall(remaining);
                }
                // The parser allows only five phases, so this refuses "S".
                if (snapshot.Phase != "C") return false;

                // Each pass captures a stable set of runtime states, stores them if they differ
                // from the snapshot, writes phase "M", and then revalidates. Only drift followed
                // by a successful rollback sends control round again, and the loop stops once 45
                // seconds have elapsed.
                while (admissionClock.Elapsed < TimeSpan.FromSeconds(45))
                {
                    TimeSpan remaining = TimeSpan.FromSeconds(45) - admissionClock.Elapsed;
                    string admittedStates;
                    if (!WaitForStableRuntimeCapture(
                            remaining, ObserveRuntimeCaptureOnce,
                            Thread.Sleep, out admittedStates))
                        return false;
                    // When the captured states equal the stored ones (ordinal comparison), the
                    // state rewrite is skipped and the token stays the same.
                    if (!string.Equals(snapshot.SerializedStates, admittedStates,
                            StringComparison.Ordinal) &&
                        !TryReplaceRuntimeSnapshotStates(snapshot, admittedStates, out snapshot))
                        return false;
                    // snapshot is reassigned after each rewrite, so the next replacement starts
                    // from the text just written.
                    if (!TryReplaceRuntimeSnapshotPhase(snapshot, "M", "-", out snapshot))
                        return false;
                    remaining = TimeSpan.FromSeconds(45) - admissionClock.Elapsed;
                    bool drifted;
                    // The rollback role restores ancillary IIS state, the mutate role prepares the
                    // app pool, and the after-write role demotes verified ancillary state before
                    // revalidation.
                    if (TryCompleteRuntimeMutationAdmission(
                            snapshot.SerializedStates, remaining,
                            ObserveRuntimeCaptureOnce, Thread.Sleep,
                            delegate { return RestoreContentCentralAncillaryIisState(); },
                            ConfigureIis.PrepareContentCentralAppPoolForInstall,
                            delegate { TransactionalInstaller.DemoteVerifiedAncillaryState(); },
                            out drifted)) return true;
                    if (!drifted) return false;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// After the phase write, this runs afterPhaseWrite, waits for a stable capture within
        /// timeout and compares it ordinally with expectedStates; on a match it calls mutate with
        /// the remaining time. A failed capture, a mismatch or an exception each call rollbackPhase
        /// and return false. Only a mismatch sets drifted, and only to the rollback's result, so
        /// callers retry only when the rollback succeeded.
        /// </summary>
        private static bool TryCompleteRuntimeMutationAdmission(
            string expectedStates, TimeSpan timeout,
            Func<TimeSpan, string> observer, Action<int> delay,
            Func<bool> rollbackPhase, Func<TimeSpan, bool> mutate,
            Action afterPhaseWrite, out bool drifted)
        {
            drifted = false;
            // A spent budget returns before afterPhaseWrite runs, so nothing is demoted or rolled
            // back.
            if (timeout <= TimeSpan.Zero) return false;
            Stopwatch clock = Stopwatch.StartNew();
            try
            {
                afterPhaseWrite();
                string revalidatedStates;
                if (!WaitForStableRuntimeCapture(
                        timeout, observer, delay, out revalidatedStates))
                {
                    rollbackPhase();
                    return false;
                }
                if (!string.Equals(expectedStates, revalidatedStates, StringComparison.Ordinal))
                {
                    drifted = rollbackPhase();
                    return false;
                }
                TimeSpan remaining = timeout - clock.Elapsed;
                return remaining > TimeSpan.Zero && mutate(remaining);
            }
            catch
            {
                // Rollback errors are swallowed so the original failure still returns false.
                try { rollbackPhase(); }
                catch { }
                return false;
            }
        }
        /// <summary>
        /// Replaces the state list and issues a fresh token, leaving phase and versions unchanged.
        /// The list is checked with IsValidRuntimeStateValues first, so a capture the parser would
        /// refuse is never written.
        /// </summary>
        private static bool TryReplaceRuntimeSnapshotStates(
            RuntimeStateSnapshot snapshot, string states,
            out RuntimeStateSnapshot replacement)
        {
            replacement = null;
            if (!IsValidRuntimeStateValues(states)) return false;
            string[] lines = snapshot.ExactText.Split(
                new[] { '\n' }, StringSplitOptions.None);
            lines[1] = Guid.NewGuid().ToString("D");
            lines[9] = states;
            return TryReplaceAndReadRuntimeSnapshot(snapshot, lines, out replacement);
        }
        /// <summary>
        /// Rewrites the phase and successor fields and keeps the token. A successorVersion of "-"
        /// keeps the snapshot's bound successor; any other value must parse as a Version. For
        /// example, "2.1.0" binds 2.1.0, while "next" is refused before any write.
        /// </summary>
        private static bool TryReplaceRuntimeSnapshotPhase(
            RuntimeStateSnapshot snapshot, string phase, string successorVersion,
            out RuntimeStateSnapshot replacement)
        {
            replacement = null;
            if (phase != "C" && phase != "M" && phase != "B" &&
                phase != "P" && phase != "S")
                return false;
            string[] lines = snapshot.ExactText.Split(
                new[] { '\n' }, StringSplitOptions.None);
            lines[2] = phase;
            string boundSuccessorVersion = successorVersion == "-"
                ? snapshot.SuccessorVersion : successorVersion;
            Version successor;
            if (!Version.TryParse(boundSuccessorVersion, out successor)) return false;
            lines[4] = boundSuccessorVersion;
            return TryReplaceAndReadRuntimeSnapshot(snapshot, lines, out replacement);
        }
        /// <summary>
        /// Writes the joined lines through TryReplaceProtectedInstallerStateFile, passing both the
        /// previously read text and the new text. It then reparses the new text using its own
        /// predecessor field, so the returned snapshot reflects exactly what was written.
        /// </summary>
        private static bool TryReplaceAndReadRuntimeSnapshot(
            RuntimeStateSnapshot snapshot, string[] lines,
            out RuntimeStateSnapshot replacement)
        {
            replacement = null;
            string serialized = string.Join("\n", lines);
            if (!TryReplaceProtectedInstallerStateFile(
                    RuntimeStateSnapshotPath, snapshot.ExactText, serialized)) return false;
            return TryParseRuntimeStateSnapshot(
                serialized, lines[3], out replacement);
        }
        /// <summary>
        /// Loads the snapshot bound to expectedProductVersion as predecessor and to the
        /// executable's full path, compared case-insensitively. The file must be a plain file
        /// carrying the restricted installer ACL. requireExecutableHash adds hash checks of the
        /// executable and the business objects assembly beside it, and requireConfigurationHash
        /// hashes the supplied stream. Any exception, including bad Base64, gives false.
        /// </summary>
        private static bool TryReadRuntimeStateSnapshot(
            FileInfo executable, string expectedProductVersion, bool requireExecutableHash,
            bool requireConfigurationHash, Stream stableConfiguration, out RuntimeStateSnapshot snapshot)
        {
            snapshot = null;
            try
            {
                FileInfo path = new FileInfo(RuntimeStateSnapshotPath);
                Version expected;
                if (executable == null || string.IsNullOrWhiteSpace(expectedProductVersion) ||
                    !Version.TryParse(expectedProductVersion, out expected) ||
                    !path.Exists ||
                    (path.Attributes & (FileAttributes.Directory | FileAttributes.ReparsePoint)) != 0 ||
                    !HasRestrictedInstallerStatePathAcl(path)) return false;

                string exact = File.ReadAllText(path.FullName, Encoding.UTF8);
                string[] lines = exact.Split(new[] { '\n' }, StringSplitOptions.None);
                // Parsing first guarantees exactly ten lines, so the index lookups that follow
                // cannot go out of range.
                if (!TryParseRuntimeStateSnapshot(exact, expectedProductVersion, out snapshot) ||
                    !string.Equals(Encoding.UTF8.GetString(Convert.FromBase64String(lines[5])),
                        executable.FullName, StringComparison.OrdinalIgnoreCase) ||
                    (requireExecutableHash && (!executable.Exists ||
                        !MatchesExpectedRuntimeFileHash(lines[6], executable.FullName) ||
                        !MatchesExpectedRuntimeFileHash(lines[7], Path.Combine(
                            executable.DirectoryName, "Dravobex.ContentCentral.BusinessObjects.dll")))) ||
                    (requireConfigurationHash &&
                        !MatchesExpectedRuntimeConfigurationHash(lines[8], stableConfiguration)))
                    return false;
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Fallback reader for snapshots already bound to expectedSuccessorVersion. It accepts
        /// whatever predecessor is stored, but the phase must be "M", "B", "P" or "S". The
        /// executable and business objects assembly must report that version, the base package must
        /// be registered at it, and the configuration hash must match. File hashes are not checked,
        /// and any failure leaves snapshot null.
        /// </summary>
        private static bool TryReadRuntimeStateSnapshotForBoundSuccessor(
            FileInfo executable, string expectedSuccessorVersion,
            Stream stableConfiguration, out RuntimeStateSnapshot snapshot)
        {
            snapshot = null;
            try
            {
                FileInfo snapshotInfo = new FileInfo(RuntimeStateSnapshotPath);
                if (executable == null || !executable.Exists ||
                    (executable.Attributes & (FileAttributes.Directory | FileAttributes.ReparsePoint)) != 0 ||
                    !snapshotInfo.Exists ||
                    (snapshotInfo.Attributes & (FileAttributes.Directory | FileAttributes.ReparsePoint)) != 0 ||
                    !HasRestrictedInstallerStatePathAcl(snapshotInfo) ||
                    !HasExactRegisteredContentCentralVersion(expectedSuccessorVersion) ||
                    !HasExpectedProductVersion(executable, expectedSuccessorVersion)) return false;
                string exact = File.ReadAllText(snapshotInfo.FullName, Encoding.UTF8);
                string[] lines = exact.Split(new[] { '\n' }, StringSplitOptions.None);
                // Passing the file's own predecessor field as the expected version makes the
                // parser's predecessor comparison pass, so only the successor is pinned.
                if (lines.Length != 10 || !TryParseRuntimeStateSnapshot(exact, lines[3], out snapshot) ||
                    !string.Equals(snapshot.SuccessorVersion, expectedSuccessorVersion,
                        StringComparison.OrdinalIgnoreCase) ||
                    (snapshot.Phase != "M" && snapshot.Phase != "B" &&
                     snapshot.Phase != "P" && snapshot.Phase != "S") ||
                    !string.Equals(Encoding.UTF8.GetString(Convert.FromBase64String(lines[5])),
                        executable.FullName, StringComparison.OrdinalIgnoreCase) ||
                    !MatchesExpectedRuntimeConfigurationHash(lines[8], stableConfiguration))
                    return false;
                FileInfo businessObjects = new FileInfo(Path.Combine(
                    executable.DirectoryName, "Dravobex.ContentCentral.BusinessObjects.dll"));
                if (!businessObjects.Exists ||
                    (businessObjects.Attributes & (FileAttributes.Directory | FileAttributes.ReparsePoint)) != 0 ||
                    !HasExpectedProductVersion(businessObjects, expectedSuccessorVersion)) return false;
                // Phases "P" and "S" also require the search package to be registered at the
                // successor version, as the runtime proof demands.
                if (snapshot.Phase == "P" || snapshot.Phase == "S")
                {
                    if (!HasExactRegisteredSmartSearchVersion(expectedSuccessorVersion))
                        return false;
                }
                return true;
            }
            catch
            {
                snapshot = null;
                return false;
            }
        }
        /// <summary>
        /// Strict parser for the ten-line format. It requires the header, a "D"-format GUID token,
        /// a phase among "C", "M", "B", "P" and "S", a predecessor equal to expectedProductVersion
        /// (case-insensitive) and a parsable successor. These are followed by a Base64 UTF-8
        /// executable path, three 64-character hashes and the state list. Any exception gives false
        /// with snapshot null.
        /// </summary>
        private static bool TryParseRuntimeStateSnapshot(
            string exact, string expectedProductVersion, out RuntimeStateSnapshot snapshot)
        {
            snapshot = null;
            try
            {
                string[] lines = exact.Split(new[] { '\n' }, StringSplitOptions.None);
                Guid token;
                Version predecessor, successor;
                if (lines.Length != 10 ||
                    !string.Equals(lines[0], RuntimeStateSnapshotHeader,
                        StringComparison.Ordinal) ||
                    !Guid.TryParseExact(lines[1], "D", out token) ||
                    (lines[2] != "C" && lines[2] != "M" && lines[2] != "B" &&
                     lines[2] != "P" && lines[2] != "S") ||
                    !Version.TryParse(lines[3], out predecessor) ||
                    !string.Equals(lines[3], expectedProductVersion,
                        StringComparison.OrdinalIgnoreCase) ||
                    !Version.TryParse(lines[4], out successor)) return false;
                byte[] pathBytes;
                try { pathBytes = Convert.FromBase64String(lines[5]); }
                catch { return false; }
                string executablePath = Encoding.UTF8.GetString(pathBytes);
                // The path must be rooted and already in normalized full form, so
                // "C:\app\..\x.exe" is refused because GetFullPath would change it. The three
                // hashes are checked for length only.
                if (!Path.IsPathRooted(executablePath) ||
                    !string.Equals(Path.GetFullPath(executablePath), executablePath,
                        StringComparison.OrdinalIgnoreCase) ||
                    lines[6].Length != 64 || lines[7].Length != 64 ||
                    lines[8].Length != 64) return false;
                // With N names in RuntimeServiceNames the list holds 2N+3 fields: N service
                // states, the app pool state, the auto-start flag, the bitness value, then N start
                // modes. For N = 2 that is s0,s1,pool,auto,bit,m0,m1.
                string[] states = lines[9].Split(new[] { ',' });
                if (states.Length != RuntimeServiceNames.Length * 2 + 3) return false;
                string[] serviceStates = new string[RuntimeServiceNames.Length];
                // The extra iteration checks the app pool state at index N with the same M/S/R
                // rule without storing it in serviceStates.
                for (int i = 0; i < serviceStates.Length + 1; i++)
                {
                    if (!IsValidRuntimeUnitState(states[i])) return false;
                    if (i < serviceStates.Length) serviceStates[i] = states[i];
                }
                string autoStartValue = states[RuntimeServiceNames.Length + 1];
                string bitnessValue = states[RuntimeServiceNames.Length + 2];
                int startModeIndex = RuntimeServiceNames.Length + 3;
                string[] startModes = new string[RuntimeServiceNames.Length];
                for (int i = 0; i < startModes.Length; i++)
                {
                    startModes[i] = states[startModeIndex + i];
                    // A service state of "M" must pair with start mode "M", and start mode "M"
                    // must pair with state "M".
                    if (!IsValidRuntimeServiceStartMode(startModes[i]) ||
                        ((serviceStates[i] == "M") != (startModes[i] == "M")))
                        return false;
                }
                if (autoStartValue != "0" && autoStartValue != "1") return false;
                string serializedAppPoolState = states[RuntimeServiceNames.Length];
                // An app pool state of "M" requires auto-start "0" and, through
                // IsValidAppPoolBitnessState, bitness "M"; states "S" and "R" need bitness "0" or
                // "1".
                if (serializedAppPoolState == "M" && autoStartValue != "0") return false;
                if (!IsValidAppPoolBitnessState(serializedAppPoolState, bitnessValue))
                    return false;
                // The exact text is kept so later rewrites and removals can be compared with the
                // file contents character for character.
                snapshot = new RuntimeStateSnapshot
                {
                    ExactText = exact,
                    Token = token.ToString("D"),
                    Phase = lines[2],
                    PredecessorVersion = lines[3],
                    SuccessorVersion = lines[4],
                    ServiceStates = serviceStates,
                    ServiceStartModes = startModes,
                    AppPoolState = serializedAppPoolState,
                    AppPoolAutoStart = autoStartValue == "1",
                    AppPoolEnable32Bit = bitnessValue == "1",
                    SerializedStates = lines[9]
                };
                return true;
            }
            catch { return false; }
        }
        private static bool IsValidRuntimeUnitState(string state)
        {
            return state == "M" || state == "S" || state == "R";
        }
        private static bool IsValidRuntimeServiceStartMode(string mode)
        {
            return mode == "M" || mode == "A" || mode == "L" ||
                mode == "D" || mode == "X";
        }
        private static bool IsValidAppPoolBitnessState(string poolState, string bitnessValue)
        {
            if (poolState == "M")
                return bitnessValue == "M";
            return (poolState == "S" || poolState == "R") &&
                (bitnessValue == "0" || bitnessValue == "1");
        }
        /// <summary>
        /// Checks a state list on its own by wrapping it in a ten-line snapshot whose other fields
        /// meet every parser rule, so only the list can make parsing fail.
        /// </summary>
        private static bool IsValidRuntimeStateValues(string value)
        {
            RuntimeStateSnapshot probe;
            return TryParseRuntimeStateSnapshot(string.Join("\n", new[] {
                RuntimeStateSnapshotHeader,
                Guid.NewGuid().ToString("D"), "C",
                "1.0.0.0", "1.0.0.0",
                Convert.ToBase64String(Encoding.UTF8.GetBytes("C:\\fixture.exe")),
                new string('A', 64), new string('A', 64), new string('A', 64), value
            }), "1.0.0.0", out probe);
        }
        /// <summary>
        /// A null stream, or a blank or wrong-length hash, fails without hashing. Otherwise the
        /// comparison with ComputeSha256's result is ordinal, so letter case matters.
        /// </summary>
        private static bool MatchesExpectedRuntimeConfigurationHash(
            string expectedHash, Stream stableConfiguration)
        {
            return stableConfiguration != null && !string.IsNullOrWhiteSpace(expectedHash) &&
                expectedHash.Length == 64 &&
                string.Equals(expectedHash, ComputeSha256(stableConfiguration),
                    StringComparison.Ordinal);
        }
        /// <summary>
        /// Requires a rooted path, normalizes it, and hashes only an existing regular file. Any
        /// exception gives false.
        /// </summary>
        private static bool MatchesExpectedRuntimeFileHash(string expectedHash, string path)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(expectedHash) || expectedHash.Length != 64 ||
                    string.IsNullOrWhiteSpace(path) || !Path.IsPathRooted(path)) return false;
                FileInfo file = new FileInfo(Path.GetFullPath(path));
                return file.Exists &&
                    (file.Attributes & (FileAttributes.Directory |
                                        FileAttributes.ReparsePoint)) == 0 &&
                    string.Equals(expectedHash, ComputeSha256(file.FullName),
                        StringComparison.Ordinal);
            }
            catch { return false; }
        }
        /// <summary>
        /// Removes a leftover snapshot before a new capture when one of two retirement rules allows
        /// it. CanRetireTransactionCommittedSnapshot is tried first, then the package-owned rule.
        /// Files larger than 16384 bytes, directories, reparse points, files without the restricted
        /// ACL, or a missing executable give false and leave the file in place.
        /// </summary>
        private static bool TryRetireCommittedSnapshotForCapture(
            FileInfo executable, string currentProductVersion, Stream stableConfiguration)
        {
            try
            {
                FileInfo snapshotInfo = new FileInfo(RuntimeStateSnapshotPath);
                if (!snapshotInfo.Exists || snapshotInfo.Length > 16384 ||
                    (snapshotInfo.Attributes & (FileAttributes.Directory |
                                                FileAttributes.ReparsePoint)) != 0 ||
                    !HasRestrictedInstallerStatePathAcl(snapshotInfo) ||
                    executable == null || !executable.Exists) return false;
                string exact = File.ReadAllText(snapshotInfo.FullName, Encoding.UTF8);
                string[] lines = exact.Split(new[] { '\n' }, StringSplitOptions.None);
                FileInfo businessObjects = new FileInfo(Path.Combine(
                    executable.DirectoryName, "Dravobex.ContentCentral.BusinessObjects.dll"));
                // Computed in its own try, so a bad Base64 path only clears this flag instead of
                // aborting retirement.
                bool exactBoundPath = false;
                try
                {
                    exactBoundPath = lines.Length == 10 && string.Equals(
                        Encoding.UTF8.GetString(Convert.FromBase64String(lines[5])),
                        executable.FullName, StringComparison.OrdinalIgnoreCase);
                }
                catch
                {
                    exactBoundPath = false;
                }
                RuntimeStateSnapshot snapshot;
                // The length guard stops a short file from throwing here; its empty expected
                // version then fails the parse.
                if (!TryParseRuntimeStateSnapshot(exact, lines.Length > 3 ? lines[3] : "", out snapshot))
                    return false;
                // Each installed-state check is evaluated against currentProductVersion and passed
                // in as a flag, and the same checks are repeated for the package-owned rule below.
                if (CanRetireTransactionCommittedSnapshot(
                        transactionalRuntimeCapture, snapshot.Phase, snapshot.PredecessorVersion,
                        snapshot.SuccessorVersion, currentProductVersion,
                        HasExactRegisteredContentCentralVersion(currentProductVersion),
                        HasExactRegisteredSmartSearchVersion(currentProductVersion),
                        HasExactRegisteredProductVersion(DiagnosticsUpgradeCode,
                            currentProductVersion),
                        HasExpectedProductVersion(executable, currentProductVersion),
                        businessObjects.Exists &&
                        (businessObjects.Attributes & (FileAttributes.Directory |
                                                       FileAttributes.ReparsePoint)) == 0 &&
                        HasExpectedProductVersion(businessObjects, currentProductVersion),
                        exactBoundPath,
                    lines.Length == 10 && MatchesExpectedRuntimeConfigurationHash(
                        lines[8], stableConfiguration)))
                    return TryRemoveRuntimeStateSnapshot(exact);
                return TryRetirePackageOwnedRuntimeSnapshot(
                    snapshot.Phase, snapshot.SuccessorVersion, currentProductVersion,
                    HasExactRegisteredContentCentralVersion(currentProductVersion),
                    HasExactRegisteredSmartSearchVersion(currentProductVersion),
                    HasExpectedProductVersion(executable, currentProductVersion),
                    businessObjects.Exists &&
                    (businessObjects.Attributes & (FileAttributes.Directory |
                                                   FileAttributes.ReparsePoint)) == 0 &&
                    HasExpectedProductVersion(businessObjects, currentProductVersion),
                    exactBoundPath,
                    lines.Length == 10 && MatchesExpectedRuntimeConfigurationHash(
                        lines[8], stableConfiguration),
                    delegate { return TryRemoveRuntimeStateSnapshot(exact); });
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Calls retire only when the package-owned rule allows it. A null retire delegate counts
        /// as failure.
        /// </summary>
        private static bool TryRetirePackageOwnedRuntimeSnapshot(
            string phase, string boundSuccessorVersion, string currentProductVersion,
            bool exactBasePackage, bool exactSearchPackage, bool exactExecutable,
            bool exactBusinessObjects, bool exactBoundPath, bool exactConfiguration,
            Func<bool> retire)
        {
            return CanRetirePackageOwnedRuntimeSnapshot(
                phase, boundSuccessorVersion, currentProductVersion, exactBasePackage,
                exactSearchPackage, exactExecutable, exactBusinessObjects, exactBoundPath,
                exactConfiguration) && retire != null && retire();
        }
        /// <summary>
        /// Allows retirement only for a snapshot in phase "S" whose bound successor equals
        /// currentProductVersion case-insensitively, with every install check true. For example,
        /// phase "P" is refused, as is "S" bound to 2.0 when 2.1 is being checked.
        /// </summary>
        private static bool CanRetirePackageOwnedRuntimeSnapshot(
            string phase, string boundSuccessorVersion, string currentProductVersion,
            bool exactBasePackage, bool exactSearchPackage, bool exactExecutable,
            bool exactBusinessObjects, bool exactBoundPath, bool exactConfiguration)
        {
            bool enabledPackageTuple = phase == "S" && exactBasePackage && exactSearchPackage;
            return phase == "S" && string.Equals(
                       boundSuccessorVersion, currentProductVersion,
                       StringComparison.OrdinalIgnoreCase) &&
                enabledPackageTuple && exactExecutable && exactBusinessObjects &&
                exactBoundPath && exactConfiguration;
        }
        /// <summary>
        /// Deletes the snapshot only if it is still a plain, ACL-restricted file whose text exactly
        /// matches expectedSnapshot, so a file rewritten since it was read survives. Success means
        /// the file is absent afterwards.
        /// </summary>
        private static bool TryRemoveRuntimeStateSnapshot(string expectedSnapshot)
        {
            try
            {
                FileInfo snapshotInfo = new FileInfo(RuntimeStateSnapshotPath);
                if (!snapshotInfo.Exists ||
                    (snapshotInfo.Attributes & (FileAttributes.Directory |
                                                FileAttributes.ReparsePoint)) != 0 ||
                    !HasRestrictedInstallerStatePathAcl(snapshotInfo) ||
                    !string.Equals(File.ReadAllText(snapshotInfo.FullName, Encoding.UTF8),
                        expectedSnapshot, StringComparison.Ordinal)) return false;
                File.Delete(snapshotInfo.FullName);
                return !File.Exists(snapshotInfo.FullName);
            }
            catch { return false; }
        }
    }
}
