/*
 * Keeps the setup helper's state between runs. Small text markers live in a ProgramData folder
 * that only SYSTEM and Administrators may write, and a per-version registry value lets a bundle
 * authorize its own MSI. Each state file is written to a random sibling, moved or replaced into
 * place, then read back. Replacements and removals compare against the exact text last read, so
 * two runs do not silently overwrite each other. The fresh-provisioning marker ties a
 * Configuration Manager path to the SQL server and port read from ConnectionInfo.xml while that
 * file is held open with read-only sharing. The IIS activation marker records a state that
 * CompleteConfiguredIisActivation advances one step at a time, saving each step before the next.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using Dravobex.ContentCentral.Installation;
using Dravobex.ContentCentral.MachineSecurity;
using Microsoft.Win32;

namespace SetupHelper
{
    internal static partial class Program
    {
        /// <summary>
        /// Only a file with exactly this name, compared without case, is accepted as Configuration
        /// Manager; a rooted path to any other file is refused in TryGetProvisioningInputs.
        /// </summary>
        const string ConfigurationManagerFileName = "Dravobex.ContentCentral.ConfigurationManager.exe";
        /// <summary>
        /// Status that ends the related-product enumeration in HasExactRegisteredProductVersion;
        /// any other nonzero status is treated as a failure.
        /// </summary>
        const int MsiErrorNoMoreItems = 259;
        /// <summary>
        /// Upper bound in bytes for a marker file read; a longer file fails the read instead of
        /// being parsed.
        /// </summary>
        const int MaximumMarkerLength = 4096;

        /// <summary>
        /// Shared folder for every pending marker; TryEnsureProtectedInstallerStateFolder creates
        /// it with its restricted ACL before any marker is written into it.
        /// </summary>
        internal static string InstallerStateFolder
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(
                        Environment.SpecialFolder.CommonApplicationData),
                    "Dravobex Content Central Installer State");
            }
        }

        /// <summary>
        /// Exists from PrepareFreshDatabaseProvisioning until RemoveFreshDatabaseProvisioningMarker
        /// deletes it, and stays behind after an interrupted run so a retry can reuse it.
        /// </summary>
        private static string FreshProvisioningMarkerPath
        {
            get { return Path.Combine(InstallerStateFolder, "FreshDatabaseProvisioning.pending"); }
        }

        /// <summary>
        /// The same file Configuration Manager looks for before it asks this helper to complete
        /// activation.
        /// </summary>
        private static string ConfiguredIisActivationPath
        {
            // Its content is parsed by TryReadConfiguredIisActivation, which accepts both a legacy
            // two-line form and the current three-line form.
            get { return Path.Combine(InstallerStateFolder, "ConfiguredIisActivation.pending"); }
        }

        /// <summary>
        /// Trailing separators are trimmed so the root has one form, for example C:\ProgramData\
        /// becomes C:\ProgramData, before it is combined into the ConnectionInfo.xml path and
        /// passed to HasSafeConnectionInfoPath.
        /// </summary>
        private static string ProgramDataRoot
        {
            get
            {
                return Path.GetFullPath(Environment.GetFolderPath(
                    Environment.SpecialFolder.CommonApplicationData))
                    .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            }
        }

        /// <summary>
        /// Picks the 64-bit view on any 64-bit Windows, so a 32-bit and a 64-bit caller read and
        /// write the same authorization value instead of one landing under the redirected 32-bit
        /// view.
        /// </summary>
        private static RegistryView BundleMsiAuthorizationRegistryView
        {
            get { return Environment.Is64BitOperatingSystem ? RegistryView.Registry64 : RegistryView.Registry32; }
        }

        /// <summary>
        /// Upper-case hex of the whole stream. The position is put back afterwards, because
        /// callers keep using the same held-open stream.
        /// </summary>
        internal static string ComputeSha256(Stream stream)
        {
            // Hashing always starts at offset 0, whatever the caller has already read; the stream
            // must be seekable, or setting Position throws.
            long originalPosition = stream.Position;
            try
            {
                stream.Position = 0;
                using (SHA256 sha256 = SHA256.Create())
                {
                    // Example: the 32-byte digest formats as "AB-CD-..." and the dashes are
                    // removed, giving 64 upper-case hex characters that callers put into command
                    // lines.
                    return BitConverter.ToString(sha256.ComputeHash(stream)).Replace("-", string.Empty);
                }
            }
            finally
            {
                stream.Position = originalPosition;
            }
        }

        /// <summary>
        /// Opens with read sharing, so no writer can open the file during the hash, then delegates
        /// to the stream overload; exceptions from the open reach the caller.
        /// </summary>
        internal static string ComputeSha256(string path)
        {
            using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return ComputeSha256(stream);
            }
        }

        /// <summary>
        /// Accepts only a rooted path to an existing regular Configuration Manager executable, and
        /// gives the fixed ProgramData ConnectionInfo.xml beside it, whose folder chain must be safe.
        /// The configuration file itself is not opened here.
        /// </summary>
        private static bool TryGetProvisioningInputs(string configurationManagerPath,
            out FileInfo executable, out FileInfo configuration)
        {
            executable = null;
            configuration = null;
            try
            {
                // A relative path is refused before GetFullPath, so it is never resolved against
                // the current directory.
                if (string.IsNullOrWhiteSpace(configurationManagerPath) ||
                    !Path.IsPathRooted(configurationManagerPath))
                    return false;
                // Directories and reparse points are refused, so a link or junction carrying the
                // executable's name cannot stand in for a regular file.
                FileInfo candidate = new FileInfo(Path.GetFullPath(configurationManagerPath));
                if (!candidate.Exists ||
                    (candidate.Attributes & (FileAttributes.Directory | FileAttributes.ReparsePoint)) != 0 ||
                    !string.Equals(candidate.Name, ConfigurationManagerFileName, StringComparison.OrdinalIgnoreCase))
                    return false;
                // The configuration location is fixed under ProgramData and does not depend on
                // where the executable lives.
                string programData = ProgramDataRoot;
                FileInfo connectionInfo = new FileInfo(Path.Combine(
                    programData, "Dravobex", "Content Central", "ConnectionInfo.xml"));
                if (!HasSafeConnectionInfoPath(connectionInfo, programData))
                    return false;
                executable = candidate;
                configuration = connectionInfo;
                return true;
            }
            catch
            {
                // Any exception, for example from GetFullPath on an invalid path, becomes a plain
                // refusal with both outs still null.
                return false;
            }
        }

        /// <summary>
        /// Opens the persisted SQL configuration with read sharing only and keeps the stream, so no
        /// writer can change it while it is hashed and read. The path is checked again after the
        /// open, because it could have been swapped in between.
        /// </summary>
        private static bool TryOpenProvisioningConfiguration(FileInfo executable,
            out FileInfo configuration, out FileStream stream)
        {
            configuration = null;
            stream = null;
            FileInfo checkedExecutable, connectionInfo;
            // The executable passed in is checked again through its full path, so a FileInfo
            // obtained earlier is not taken as it stands.
            if (executable == null ||
                !TryGetProvisioningInputs(executable.FullName, out checkedExecutable, out connectionInfo))
                return false;
            FileStream opened = null;
            try
            {
                // FileShare.Read lets other readers in but makes any open for writing fail while
                // this handle lives; the caller owns the returned stream and must dispose it.
                opened = new FileStream(connectionInfo.FullName, FileMode.Open, FileAccess.Read, FileShare.Read);
                // Refresh drops the attributes cached before the open, so the second path check
                // looks at the file as it is now.
                connectionInfo.Refresh();
                if (!HasSafeConnectionInfoPath(connectionInfo, ProgramDataRoot))
                {
                    opened.Dispose();
                    return false;
                }
                configuration = connectionInfo;
                stream = opened;
                return true;
            }
            catch
            {
                // On any failure the handle is closed here, because the caller gets no stream to
                // dispose.
                if (opened != null)
                    opened.Dispose();
                return false;
            }
        }

        /// <summary>
        /// The file's product version must equal the expected version, compared without case.
        /// </summary>
        private static bool HasExpectedProductVersion(FileInfo file, string expectedVersion)
        {
            try
            {
                // An empty expected version never matches, even against a file whose product
                // version is empty.
                if (file == null || string.IsNullOrWhiteSpace(expectedVersion))
                    return false;
                // Refresh makes Exists and Attributes reflect the disk now rather than when the
                // FileInfo was created.
                file.Refresh();
                if (!file.Exists ||
                    (file.Attributes & (FileAttributes.Directory | FileAttributes.ReparsePoint)) != 0)
                    return false;
                string productVersion = FileVersionInfo.GetVersionInfo(file.FullName).ProductVersion;
                return productVersion != null && string.Equals(productVersion.Trim(),
                    expectedVersion.Trim(), StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// A predecessor may have been built before the product version was stamped into every
        /// file, so its file version also counts.
        /// </summary>
        private static bool HasExpectedPredecessorProductVersion(FileInfo file, string expectedVersion)
        {
            // The file-version fallback runs only when the product version did not match; a null
            // file makes the fallback throw, which ends in the catch with false.
            if (HasExpectedProductVersion(file, expectedVersion))
                return true;
            try
            {
                string fileVersion = FileVersionInfo.GetVersionInfo(file.FullName).FileVersion;
                return fileVersion != null && string.Equals(fileVersion.Trim(),
                    expectedVersion.Trim(), StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Thin wrappers that fix the upgrade family passed to HasExactRegisteredProductVersion,
        /// one for each product.
        /// </summary>
        private static bool HasExactRegisteredContentCentralVersion(string version)
        {
            return HasExactRegisteredProductVersion(ContentCentralUpgradeCode, version);
        }

        private static bool HasExactRegisteredSmartSearchVersion(string version)
        {
            return HasExactRegisteredProductVersion(SmartSearchUpgradeCode, version);
        }

        /// <summary>
        /// Exactly one product of the upgrade family may be registered, and its version must equal
        /// the expected one. No registration, two registrations or an unreadable one give false.
        /// </summary>
        private static bool HasExactRegisteredProductVersion(string upgradeCode, string version)
        {
            try
            {
                Version parsed;
                // A version that does not parse is refused before any Windows Installer call,
                // though the final comparison is made on the raw strings.
                if (!Version.TryParse(version, out parsed))
                    return false;
                string registered = null;
                // The loop has no bound of its own; it ends on the no-more-items status, on any
                // other error, or on finding a second product.
                for (int index = 0; ; index++)
                {
                    // Capacity 39 holds a braced product GUID of 38 characters plus its
                    // terminator.
                    StringBuilder productCode = new StringBuilder(39);
                    int status = MsiEnumRelatedProducts(upgradeCode, 0, index, productCode);
                    if (status == MsiErrorNoMoreItems)
                        break;
                    // A second related product gives false, because with two registrations the
                    // installed version is ambiguous.
                    if (status != 0 || registered != null)
                        return false;
                    // length is passed by reference as the buffer size; a version string too long
                    // for 64 characters gives a nonzero status, which is treated as failure.
                    int length = 64;
                    StringBuilder value = new StringBuilder(length);
                    if (MsiGetProductInfo(productCode.ToString(), "VersionString", value, ref length) != 0)
                        return false;
                    registered = value.ToString();
                }
                return string.Equals(registered, version, StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The file must sit in the installer state folder, and both the folder and the file must
        /// carry the restricted installer-state ACL.
        /// </summary>
        private static bool HasRestrictedInstallerStatePathAcl(FileInfo file)
        {
            try
            {
                // The checks short-circuit, so the folder must pass its path and ACL checks before
                // the file's own ACL is read; an ACL that cannot be read throws and gives false.
                return file != null && file.Directory != null &&
                    HasSafeInstallerStatePath(file.Directory) &&
                    HasRestrictedInstallerStateAcl(file.Directory.GetAccessControl(
                        AccessControlSections.Access | AccessControlSections.Owner), true) &&
                    HasRestrictedInstallerStateAcl(file.GetAccessControl(
                        AccessControlSections.Access | AccessControlSections.Owner), false);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Creates the installer state folder with the restricted ACL when it is missing, and
        /// checks the folder that is there.
        /// </summary>
        internal static bool TryEnsureProtectedInstallerStateFolder()
        {
            try
            {
                DirectoryInfo folder = new DirectoryInfo(InstallerStateFolder);
                // An existing folder is never re-secured here, only checked below, so a folder
                // with a wrong ACL makes this fail rather than be repaired.
                if (!folder.Exists)
                {
                    DirectorySecurity security = new DirectorySecurity();
                    // The owner is set explicitly instead of being left to whatever the creating
                    // token would assign.
                    security.SetOwner(MachineProtectedStoreSecurity.GetTrustedCurrentOwner());
                    // Protection is on and inherited rules are discarded, so nothing from
                    // ProgramData's own ACL flows into the folder.
                    security.SetAccessRuleProtection(true, false);
                    // SYSTEM and Administrators get full control that is inherited by subfolders
                    // and files, while the Users rule below has no inheritance flags and applies
                    // to the folder alone.
                    foreach (SecurityIdentifier trusted in new[] {
                        MachineProtectedStoreSecurity.LocalSystem, MachineProtectedStoreSecurity.Administrators })
                        security.AddAccessRule(new FileSystemAccessRule(trusted, FileSystemRights.FullControl,
                            InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                            PropagationFlags.None, AccessControlType.Allow));
                    // Users may list and traverse the folder, never write to it.
                    security.AddAccessRule(new FileSystemAccessRule(
                        new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null),
                        FileSystemRights.ListDirectory | FileSystemRights.ExecuteFile |
                        FileSystemRights.ReadAttributes | FileSystemRights.ReadExtendedAttributes |
                        FileSystemRights.ReadPermissions,
                        AccessControlType.Allow));
                    // The security descriptor is applied at creation, so the folder never exists
                    // with the default inherited ACL.
                    folder.Create(security);
                    // Refresh is needed because the DirectoryInfo had cached Exists as false.
                    folder.Refresh();
                }
                // Runs for a folder created a moment ago as well, so a folder that someone else
                // created in between is still checked.
                return HasSafeInstallerStatePath(folder) && HasRestrictedInstallerStateAcl(
                    folder.GetAccessControl(AccessControlSections.Access | AccessControlSections.Owner), true);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Writes a new state file beside the target under its own protected ACL (Users may only
        /// read its attributes). The caller moves it into place.
        /// </summary>
        private static string WriteProtectedInstallerStateCandidate(string path, string text)
        {
            FileSecurity security = new FileSecurity();
            security.SetOwner(MachineProtectedStoreSecurity.GetTrustedCurrentOwner());
            // Inheritance from the folder is blocked, so the file's ACL is exactly the three rules
            // below.
            security.SetAccessRuleProtection(true, false);
            security.AddAccessRule(new FileSystemAccessRule(MachineProtectedStoreSecurity.LocalSystem,
                FileSystemRights.FullControl, AccessControlType.Allow));
            security.AddAccessRule(new FileSystemAccessRule(MachineProtectedStoreSecurity.Administrators,
                FileSystemRights.FullControl, AccessControlType.Allow));
            security.AddAccessRule(new FileSystemAccessRule(
                new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null),
                FileSystemRights.ReadAttributes, AccessControlType.Allow));
            // Example: for ...\FreshDatabaseProvisioning.pending the candidate is
            // ...\FreshDatabaseProvisioning.pending.<32 hex digits>.new, in the same folder, so
            // the later move or replace stays on one volume.
            string candidate = path + "." + Guid.NewGuid().ToString("N") + ".new";
            // UTF-8 without a byte-order mark, so the text read back with ReadAllText equals the
            // text written and the ordinal comparisons after a write hold.
            byte[] bytes = new UTF8Encoding(false).GetBytes(text);
            // WriteThrough asks for the bytes to reach the disk before the handle closes; the
            // security is applied at creation, so the candidate never carries an inherited ACL.
            using (FileStream stream = File.Create(candidate, 4096, FileOptions.WriteThrough, security))
            {
                stream.Write(bytes, 0, bytes.Length);
            }
            return candidate;
        }

        /// <summary>
        /// Creates a state file that must not exist yet, then reads it back: success means the
        /// protected file now holds exactly this text.
        /// </summary>
        internal static bool TryWriteProtectedInstallerStateFile(string path, string text)
        {
            string candidate = null;
            try
            {
                FileInfo target = new FileInfo(path);
                // An existing target makes this fail; callers that must change a file use
                // TryReplaceProtectedInstallerStateFile instead.
                if (!TryEnsureProtectedInstallerStateFolder() || target.Exists)
                    return false;
                candidate = WriteProtectedInstallerStateCandidate(target.FullName, text);
                // File.Move throws when the target appeared after the check, so a concurrent
                // writer's file is not overwritten; the catch then returns false and the finally
                // block deletes the candidate.
                File.Move(candidate, target.FullName);
                // Once moved, the candidate name no longer exists; clearing it keeps the finally
                // block from acting on it.
                candidate = null;
                string written;
                // The read-back reuses the shape, path and ACL checks, so success also requires
                // the moved file to pass them; no length limit is applied here.
                return TryReadProtectedInstallerStateFile(target.FullName, int.MaxValue, out written) &&
                    string.Equals(written, text, StringComparison.Ordinal);
            }
            catch
            {
                return false;
            }
            finally
            {
                // Only a candidate that was created but not moved is left here; deletion errors
                // are swallowed so they cannot change the result.
                if (candidate != null)
                {
                    try { File.Delete(candidate); } catch { }
                }
            }
        }

        /// <summary>
        /// Compare-and-replace: the file is replaced only while it still holds expectedText, so a
        /// change made by another writer in between is never overwritten.
        /// </summary>
        internal static bool TryReplaceProtectedInstallerStateFile(string path, string expectedText, string text)
        {
            string candidate = null;
            try
            {
                FileInfo target = new FileInfo(path);
                string current;
                // A missing target reads as true with null text, which matches only a null
                // expectedText, and then File.Replace throws on the missing file and the result is
                // false.
                if (!TryReadProtectedInstallerStateFile(target.FullName, int.MaxValue, out current) ||
                    !string.Equals(current, expectedText, StringComparison.Ordinal))
                    return false;
                candidate = WriteProtectedInstallerStateCandidate(target.FullName, text);
                // File.Replace puts the candidate under the target name with no backup file kept;
                // the candidate name is gone afterwards.
                File.Replace(candidate, target.FullName, null);
                candidate = null;
                string written;
                // Read back as after a fresh write, so success means the file now holds exactly
                // the new text.
                return TryReadProtectedInstallerStateFile(target.FullName, int.MaxValue, out written) &&
                    string.Equals(written, text, StringComparison.Ordinal);
            }
            catch
            {
                return false;
            }
            finally
            {
                if (candidate != null)
                {
                    try { File.Delete(candidate); } catch { }
                }
            }
        }

        /// <summary>
        /// Reads a regular, restricted state file of at most maximumLength bytes. A missing file
        /// gives true with null text.
        /// </summary>
        internal static bool TryReadProtectedInstallerStateFile(string path, long maximumLength, out string text)
        {
            text = null;
            try
            {
                FileInfo file = new FileInfo(path);
                // A missing path counts as an absent file only when no directory has that name; a
                // directory there makes the read fail.
                if (!file.Exists)
                    return !Directory.Exists(path);
                // Reparse points are refused so a link cannot redirect the read; the length is
                // checked in bytes against the caller's limit, for example MaximumMarkerLength for
                // markers.
                if ((file.Attributes & (FileAttributes.Directory | FileAttributes.ReparsePoint)) != 0 ||
                    file.Length > maximumLength || !HasRestrictedInstallerStatePathAcl(file))
                    return false;
                // Read as UTF-8, matching the encoding used by
                // WriteProtectedInstallerStateCandidate.
                text = File.ReadAllText(file.FullName, Encoding.UTF8);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Deletes the state file only while it still holds the text the caller validated, and
        /// reports success once it is gone.
        /// </summary>
        internal static bool TryRemoveProtectedInstallerStateFile(string path, string expectedText)
        {
            try
            {
                string current;
                // A missing file reads as null text and matches only a null expectedText;
                // File.Delete on the missing path then does nothing, and the method reports true.
                if (!TryReadProtectedInstallerStateFile(path, int.MaxValue, out current) ||
                    !string.Equals(current, expectedText, StringComparison.Ordinal))
                    return false;
                File.Delete(path);
                // Success is judged by the file being gone afterwards, not by Delete returning.
                return !File.Exists(path);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The SQL target (server and port) the marker is bound to. -GenerateDb may rewrite the
        /// configuration file, but never its target.
        /// </summary>
        private static bool TryFormatFreshProvisioningTarget(Stream lockedConnectionInfo, out string target)
        {
            target = null;
            string serverName;
            int port;
            // The target is read through the already-open stream rather than by reopening the
            // path.
            if (!TryReadConfiguredSqlTarget(lockedConnectionInfo, out serverName, out port))
                return false;
            // Example: server sql01 and port 1433 become "sql01,1433", which is Base64-encoded
            // from UTF-8 so a comma or line break in the server name cannot change the marker's
            // line layout.
            target = Convert.ToBase64String(Encoding.UTF8.GetBytes(
                serverName + "," + port.ToString(CultureInfo.InvariantCulture)));
            return true;
        }

        /// <summary>
        /// Marker layout, four "\n"-separated lines: header, marker id (GUID "D"), Base64 UTF-8
        /// Configuration Manager path, Base64 UTF-8 "server,port" of the SQL target.
        /// </summary>
        private static bool TryValidateFreshProvisioningMarker(FileInfo executable,
            FileInfo connectionInfo, FileStream lockedConnectionInfo, out string markerId)
        {
            markerId = null;
            try
            {
                string exact, target;
                Guid id;
                // The ConnectionInfo path is checked again before the marker is trusted; a missing
                // marker reads as null text and gives false.
                if (executable == null || connectionInfo == null ||
                    !HasSafeConnectionInfoPath(connectionInfo, ProgramDataRoot) ||
                    !TryReadProtectedInstallerStateFile(FreshProvisioningMarkerPath, MaximumMarkerLength, out exact) ||
                    exact == null || !TryFormatFreshProvisioningTarget(lockedConnectionInfo, out target))
                    return false;
                // A trailing newline would add a fifth, empty element and fail the line count.
                string[] lines = exact.Split('\n');
                // Each line must match exactly: the path line is compared with the Base64 of this
                // executable's full path, so a marker made for another copy of Configuration
                // Manager, or for another server or port, is refused.
                if (lines.Length != 4 ||
                    !string.Equals(lines[0], FreshProvisioningMarkerHeader, StringComparison.Ordinal) ||
                    !Guid.TryParseExact(lines[1], "D", out id) ||
                    !string.Equals(lines[2], Convert.ToBase64String(Encoding.UTF8.GetBytes(executable.FullName)),
                        StringComparison.Ordinal) ||
                    !string.Equals(lines[3], target, StringComparison.Ordinal))
                    return false;
                // The id is returned as written, so TryRemoveFreshProvisioningMarker can check it
                // against the file it reads next.
                markerId = lines[1];
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Re-reads the marker and deletes it only while its id line still equals the one validated
        /// earlier, so a marker replaced in between by another run is left alone; the delete itself
        /// compares the full text once more.
        /// </summary>
        private static bool TryRemoveFreshProvisioningMarker(string markerId)
        {
            string exact;
            if (string.IsNullOrEmpty(markerId) ||
                !TryReadProtectedInstallerStateFile(FreshProvisioningMarkerPath, MaximumMarkerLength, out exact) ||
                exact == null)
                return false;
            string[] lines = exact.Split('\n');
            return lines.Length == 4 && string.Equals(lines[1], markerId, StringComparison.Ordinal) &&
                TryRemoveProtectedInstallerStateFile(FreshProvisioningMarkerPath, exact);
        }

        /// <summary>
        /// Authorizes the fresh database provisioning of a later ProvisionDatabaseAndStartServices.
        /// A marker an interrupted attempt left for the same tool and target is kept, so the retry
        /// reuses it; a marker for anything else is refused.
        /// </summary>
        private static int PrepareFreshDatabaseProvisioning(string configurationManagerPath)
        {
            FileInfo executable, configuration;
            FileStream configurationLock;
            // Inputs are resolved first, then the configuration is opened and held; the lock stays
            // open for the whole method, so the target written into the marker comes from the same
            // file contents that were checked.
            if (!TryGetProvisioningInputs(configurationManagerPath, out executable, out configuration) ||
                !TryOpenProvisioningConfiguration(executable, out configuration, out configurationLock))
            {
                ReportInstallerDiagnostic("Fresh database provisioning could not be prepared: the persisted SQL configuration is missing or unsafe.");
                return 1;
            }
            using (configurationLock)
            {
                string markerId, target;
                // A valid marker for this executable and target is reused as it stands, keeping
                // its id, so the retry of an interrupted attempt succeeds.
                if (TryValidateFreshProvisioningMarker(executable, configuration, configurationLock, out markerId))
                    return 0;
                // A marker that exists but does not validate, for example one for another server,
                // is never replaced, and the run fails instead.
                if (File.Exists(FreshProvisioningMarkerPath) ||
                    !TryFormatFreshProvisioningTarget(configurationLock, out target) ||
                    !TryWriteProtectedInstallerStateFile(FreshProvisioningMarkerPath, string.Join("\n", new[]
                    {
                        FreshProvisioningMarkerHeader,
                        Guid.NewGuid().ToString("D"),
                        Convert.ToBase64String(Encoding.UTF8.GetBytes(executable.FullName)),
                        target
                    })))
                {
                    ReportInstallerDiagnostic("Fresh database provisioning could not be prepared: the retry authorization marker could not be written.");
                    return 1;
                }
                return 0;
            }
        }

        /// <summary>
        /// No marker means nothing to remove, which counts as success even when the inputs are
        /// unusable.
        /// </summary>
        private static int RemoveFreshDatabaseProvisioningMarker(string configurationManagerPath)
        {
            if (!File.Exists(FreshProvisioningMarkerPath))
                return 0;
            FileInfo executable, configuration;
            FileStream configurationLock;
            // Removal needs the same checks as creation: the marker must still match this
            // executable and the SQL target read under the lock, so a marker for another target is
            // kept and the failure is reported.
            if (TryGetProvisioningInputs(configurationManagerPath, out executable, out configuration) &&
                TryOpenProvisioningConfiguration(executable, out configuration, out configurationLock))
            {
                using (configurationLock)
                {
                    string markerId;
                    if (TryValidateFreshProvisioningMarker(executable, configuration, configurationLock, out markerId) &&
                        TryRemoveFreshProvisioningMarker(markerId))
                        return 0;
                }
            }
            ReportInstallerDiagnostic("The fresh database provisioning marker could not be verified and removed.");
            return 1;
        }

        /// <summary>
        /// Marker layout: header, Base64 UTF-8 Configuration Manager path and, from v2 on, the
        /// state. A legacy v1 marker has no state line and still awaits database completion.
        /// </summary>
        private static bool TryReadConfiguredIisActivation(FileInfo executable, out string exact, out string state)
        {
            exact = null;
            state = null;
            if (executable == null ||
                !TryReadProtectedInstallerStateFile(ConfiguredIisActivationPath, MaximumMarkerLength, out exact) ||
                exact == null)
                return false;
            string[] lines = exact.Split('\n');
            // Example: a current marker is the header, the Base64 path and one of the three
            // states; a legacy one has only its own header and the Base64 path.
            bool legacy = lines.Length == 2 &&
                string.Equals(lines[0], LegacyConfiguredIisActivationHeader, StringComparison.Ordinal);
            // Because && binds tighter than ||, the check of the Base64 path on the second line
            // applies to legacy markers as well as to current ones.
            if (!legacy && (lines.Length != 3 ||
                    !string.Equals(lines[0], ConfiguredIisActivationHeader, StringComparison.Ordinal) ||
                    (lines[2] != ConfiguredIisAwaitingDatabase && lines[2] != ConfiguredIisDatabaseComplete &&
                     lines[2] != ConfiguredIisActivated)) ||
                !string.Equals(lines[1], Convert.ToBase64String(Encoding.UTF8.GetBytes(executable.FullName)),
                    StringComparison.Ordinal))
                return false;
            // A legacy marker is read as awaiting the database, so completing it runs the
            // verification step.
            state = legacy ? ConfiguredIisAwaitingDatabase : lines[2];
            return true;
        }

        /// <summary>
        /// Always produces the current three-line form, so a legacy marker is upgraded the first
        /// time it is replaced.
        /// </summary>
        private static string FormatConfiguredIisActivation(FileInfo executable, string state)
        {
            return string.Join("\n", new[]
            {
                ConfiguredIisActivationHeader,
                Convert.ToBase64String(Encoding.UTF8.GetBytes(executable.FullName)),
                state
            });
        }

        /// <summary>
        /// Records that IIS activation waits in the given state. keepExisting leaves a marker that
        /// is already bound to this Configuration Manager as it is.
        /// </summary>
        private static int PrepareConfiguredIisActivationState(string configurationManagerPath,
            string state, bool keepExisting)
        {
            FileInfo executable, configuration;
            string exact, current;
            // Only the executable is checked here; the configuration file is neither opened nor
            // read.
            if (!TryGetProvisioningInputs(configurationManagerPath, out executable, out configuration))
            {
                ReportInstallerDiagnostic("Configured IIS activation could not be prepared: Configuration Manager is missing or unsafe.");
                return 1;
            }
            // A marker that exists but belongs to another executable or is malformed reads as not
            // existing, and the write below then fails on File.Exists.
            bool existing = TryReadConfiguredIisActivation(executable, out exact, out current);
            // With keepExisting, a marker already in any state is left alone, so progress recorded
            // by an earlier run is not reset.
            if (existing && keepExisting)
                return 0;
            string text = FormatConfiguredIisActivation(executable, state);
            // An existing marker is replaced only while it still holds the text just read;
            // otherwise a new one is created only when no file is there at all.
            bool recorded = existing
                ? TryReplaceProtectedInstallerStateFile(ConfiguredIisActivationPath, exact, text)
                : !File.Exists(ConfiguredIisActivationPath) &&
                  TryWriteProtectedInstallerStateFile(ConfiguredIisActivationPath, text);
            if (!recorded)
            {
                ReportInstallerDiagnostic("Configured IIS activation could not be prepared: its pending marker could not be written.");
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Starts the sequence at database verification, overwriting any progress a marker for this
        /// executable recorded.
        /// </summary>
        private static int PrepareConfiguredIisActivation(string configurationManagerPath)
        {
            return PrepareConfiguredIisActivationState(configurationManagerPath, ConfiguredIisAwaitingDatabase, false);
        }

        /// <summary>
        /// Same starting state, but an existing marker for this executable is kept, so its recorded
        /// progress survives.
        /// </summary>
        private static int PrepareConfiguredIisActivationForUnconfiguredMaintenance(string configurationManagerPath)
        {
            return PrepareConfiguredIisActivationState(configurationManagerPath, ConfiguredIisAwaitingDatabase, true);
        }

        /// <summary>
        /// The database was completed through Configuration Manager, so activation only has to
        /// start the runtime.
        /// </summary>
        private static int PrepareConfigurationManagerDatabaseCompletion(string configurationManagerPath)
        {
            // Replaces any marker for this executable, so CompleteConfiguredIisActivation skips
            // the verification step.
            return PrepareConfiguredIisActivationState(configurationManagerPath, ConfiguredIisDatabaseComplete, false);
        }

        /// <summary>
        /// Removes the marker only when it belongs to this executable and still holds the text just
        /// read; a marker that cannot be verified is left and reported, and an absent marker is
        /// success.
        /// </summary>
        private static int RemoveConfiguredIisActivation(string configurationManagerPath)
        {
            if (!File.Exists(ConfiguredIisActivationPath))
                return 0;
            FileInfo executable, configuration;
            string exact, state;
            if (TryGetProvisioningInputs(configurationManagerPath, out executable, out configuration) &&
                TryReadConfiguredIisActivation(executable, out exact, out state) &&
                TryRemoveProtectedInstallerStateFile(ConfiguredIisActivationPath, exact))
                return 0;
            ReportInstallerDiagnostic("The pending configured IIS activation could not be verified and removed.");
            return 1;
        }

        /// <summary>
        /// Runs the pending activation forward from its recorded state: the database is verified
        /// against the configuration as it is now, then the runtime is started, and the marker is
        /// removed last. Each step is recorded first, so a retry resumes where this one stopped.
        /// Without a marker there is nothing to complete.
        /// </summary>
        private static int CompleteConfiguredIisActivation(string configurationManagerPath)
        {
            if (!File.Exists(ConfiguredIisActivationPath))
                return 0;
            // One deadline covers both the database verification and the runtime activation, so
            // together they get at most 120 minutes.
            InstallerOperationDeadline operationDeadline = new InstallerOperationDeadline(TimeSpan.FromMinutes(120));
            FileInfo executable, configuration;
            string exact, state;
            if (!TryGetProvisioningInputs(configurationManagerPath, out executable, out configuration) ||
                !TryReadConfiguredIisActivation(executable, out exact, out state))
            {
                ReportInstallerDiagnostic("Configured IIS activation failed: its pending marker is unsafe or belongs to another Configuration Manager.");
                return 1;
            }
            // States advance from awaiting database to database complete to activated, after which
            // the marker is removed; a run that stopped after any step resumes at the next one.
            if (state == ConfiguredIisAwaitingDatabase)
            {
                FileInfo connectionInfo;
                FileStream connectionLock;
                // The configuration is locked only for the verification, and the hash passed to
                // Configuration Manager comes from that locked stream, naming exactly which
                // contents the check must match.
                if (!TryOpenProvisioningConfiguration(executable, out connectionInfo, out connectionLock))
                {
                    ReportInstallerDiagnostic("Configured IIS activation failed: the persisted SQL configuration is missing or unsafe.");
                    return 1;
                }
                using (connectionLock)
                {
                    if (RunConfigurationManager(executable,
                        "-VerifyDatabaseCompatibility -ExpectedConnectionInfoSha256 \"" + ComputeSha256(connectionLock) + "\"",
                        operationDeadline) != 0)
                    {
                        ReportInstallerDiagnostic("Configured IIS activation failed: the configured SQL target is not a compatible Content Central database.");
                        return 1;
                    }
                }
                // Progress is recorded before the next step, so if activation then fails, a retry
                // skips the verification.
                if (!TryAdvanceConfiguredIisActivation(executable, ref exact, ConfiguredIisDatabaseComplete))
                    return 1;
                // The local state follows the recorded one, so the next block runs in this same
                // call.
                state = ConfiguredIisDatabaseComplete;
            }
            // Entered directly for a database-complete marker and after the verification above; an
            // activated marker skips this block and goes straight to removal.
            if (state == ConfiguredIisDatabaseComplete)
            {
                if (ActivateContentCentralRuntime(operationDeadline) != 0 ||
                    !TryAdvanceConfiguredIisActivation(executable, ref exact, ConfiguredIisActivated))
                    return 1;
            }
            // exact holds the last text this run wrote, so removal fails if another run changed
            // the marker in the meantime.
            if (!TryRemoveProtectedInstallerStateFile(ConfiguredIisActivationPath, exact))
            {
                ReportInstallerDiagnostic("Content Central was activated, but its pending IIS activation marker could not be removed.");
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Moves the marker from the text in exact to the new state by compare-and-replace; on
        /// success exact is updated by reference, so the caller's next replace or removal expects
        /// the text just written.
        /// </summary>
        private static bool TryAdvanceConfiguredIisActivation(FileInfo executable, ref string exact, string state)
        {
            string text = FormatConfiguredIisActivation(executable, state);
            if (!TryReplaceProtectedInstallerStateFile(ConfiguredIisActivationPath, exact, text))
            {
                ReportInstallerDiagnostic("Configured IIS activation could not record its progress.");
                return false;
            }
            exact = text;
            return true;
        }

        /// <summary>
        /// Runs Test-InstalledDatabaseCompatibility.ps1, shipped beside this helper, against the
        /// restored installation. Only a clean exit 0 within ten minutes proves compatibility.
        /// </summary>
        private static bool RunRestoredDatabaseCompatibilityProbe(string installDirectory, string probeVersion)
        {
            try
            {
                Version version;
                // A double quote in the directory is refused because the path is placed inside
                // quotes on the PowerShell command line.
                if (string.IsNullOrWhiteSpace(installDirectory) || !Path.IsPathRooted(installDirectory) ||
                    installDirectory.IndexOf('"') >= 0 || !Version.TryParse(probeVersion, out version))
                    return false;
                // The script is looked up beside this helper's own assembly, not in the current
                // directory or on PATH.
                FileInfo script = new FileInfo(Path.Combine(
                    Path.GetDirectoryName(typeof(Program).Assembly.Location),
                    "Test-InstalledDatabaseCompatibility.ps1"));
                if (!script.Exists ||
                    (script.Attributes & (FileAttributes.Directory | FileAttributes.ReparsePoint)) != 0)
                    return false;
                string powerShell = GetTrustedSystemExecutable("WindowsPowerShell", "v1.0", "powershell.exe");
                // Trailing backslashes are trimmed because a backslash right before the closing
                // quote would escape it under Windows command-line parsing; the version is written
                // from the parsed Version, so only digits and dots reach the command line.
                BoundedProcessRunner.Result result = BoundedProcessRunner.Run(
                    new ProcessStartInfo(powerShell,
                        "-NoLogo -NoProfile -NonInteractive -ExecutionPolicy Bypass -File \"" + script.FullName +
                        "\" -InstallDirectory \"" + Path.GetFullPath(installDirectory).TrimEnd('\\') +
                        "\" -ExpectedVersion \"" + version.ToString() + "\"")
                    {
                        CreateNoWindow = true,
                        UseShellExecute = false
                    },
                    TimeSpan.FromMinutes(10),
                    TimeSpan.FromSeconds(15));
                // The runner's result alone decides; ten minutes is the limit given to it for the
                // script.
                return result.Succeeded;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Example: "5.2.1" names the value BundleMsiAuthorization-5.2.1; because the name goes
        /// through Version, "05.2.1" names the same value.
        /// </summary>
        private static bool TryGetBundleMsiAuthorizationValueName(string productVersion, out string valueName)
        {
            valueName = null;
            Version version;
            if (!Version.TryParse(productVersion, out version))
                return false;
            valueName = "BundleMsiAuthorization-" + version.ToString();
            return true;
        }

        /// <summary>
        /// Layout, five "\n"-separated lines: header, product version, bundle PID, bundle start
        /// time and issue time (both UTC ticks). A live authorization is at most ten minutes old
        /// and at most one minute in the future.
        /// </summary>
        private static bool IsLiveBundleMsiAuthorization(string value, string productVersion,
            DateTime utcNow, out int boundPid, out long boundCreatedTicks)
        {
            boundPid = 0;
            boundCreatedTicks = 0;
            if (value == null)
                return false;
            string[] lines = value.Split('\n');
            int pid;
            long createdTicks, issuedTicks;
            // NumberStyles.None accepts digits only, with no sign, spaces or separators, so
            // negative numbers never parse; the upper check on issuedTicks keeps the DateTime
            // constructor from throwing.
            if (lines.Length != 5 ||
                !string.Equals(lines[0], BundleMsiAuthorizationHeader, StringComparison.Ordinal) ||
                !string.Equals(lines[1], productVersion, StringComparison.OrdinalIgnoreCase) ||
                !int.TryParse(lines[2], NumberStyles.None, CultureInfo.InvariantCulture, out pid) ||
                !long.TryParse(lines[3], NumberStyles.None, CultureInfo.InvariantCulture, out createdTicks) ||
                !long.TryParse(lines[4], NumberStyles.None, CultureInfo.InvariantCulture, out issuedTicks) ||
                pid <= 0 || createdTicks <= 0 || issuedTicks > DateTime.MaxValue.Ticks)
                return false;
            DateTime issued = new DateTime(issuedTicks, DateTimeKind.Utc);
            // Example with a ten-minute lifetime: a value issued 9 minutes before utcNow is live
            // and one issued 11 minutes before is stale; an issue time ahead of utcNow by more
            // than the future tolerance is refused too.
            if (issued - utcNow > BundleMsiAuthorizationFutureTolerance ||
                utcNow - issued > BundleMsiAuthorizationLifetime)
                return false;
            // The bound PID and start ticks are handed back so the caller can compare them with
            // the process it expects.
            boundPid = pid;
            boundCreatedTicks = createdTicks;
            return true;
        }

        /// <summary>
        /// The parent's PID from this process's own basic information, with its start time. The
        /// parent must have started before this process and still be the live ancestor, so a
        /// recycled PID is never taken for it.
        /// </summary>
        private static bool TryGetParentProcessIdentity(out int parentPid, out long parentCreatedTicks)
        {
            parentPid = 0;
            parentCreatedTicks = 0;
            try
            {
                using (Process current = Process.GetCurrentProcess())
                {
                    ProcessBasicInformation information = new ProcessBasicInformation();
                    int returned;
                    // Information class 0 asks for the process basic information, whose
                    // InheritedFromUniqueProcessId is the parent's PID; a nonzero status is
                    // treated as failure.
                    if (NtQueryInformationProcess(current.Handle, 0, ref information,
                            Marshal.SizeOf(typeof(ProcessBasicInformation)), out returned) != 0)
                        return false;
                    long raw = information.InheritedFromUniqueProcessId.ToInt64();
                    // The PID arrives as a pointer-sized value; anything outside 1 to int.MaxValue
                    // cannot be passed to GetProcessById.
                    if (raw <= 0 || raw > int.MaxValue)
                        return false;
                    using (Process parent = Process.GetProcessById((int)raw))
                    {
                        // Start times are compared in UTC ticks; a process started after this one
                        // cannot be its parent, so a process that reused the PID is refused.
                        long ticks = parent.StartTime.ToUniversalTime().Ticks;
                        if (parent.HasExited || ticks > current.StartTime.ToUniversalTime().Ticks ||
                            !ProcessAncestry.IsExactLiveAncestor(current.Id, (int)raw, ticks))
                            return false;
                        parentPid = (int)raw;
                        parentCreatedTicks = ticks;
                        return true;
                    }
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The bundle is this process's parent, and its executable carries the product version.
        /// </summary>
        private static bool TryGetExpectedBundleParentIdentity(string productVersion,
            out int parentPid, out long parentCreatedTicks)
        {
            // The parent is opened again by PID to read its main module path; if that fails or the
            // version does not match, both outs are reset to zero.
            if (TryGetParentProcessIdentity(out parentPid, out parentCreatedTicks))
            {
                try
                {
                    using (Process parent = Process.GetProcessById(parentPid))
                    {
                        // The executable's product version must equal the version the caller
                        // named, compared as trimmed strings without case.
                        if (HasExpectedProductVersion(new FileInfo(parent.MainModule.FileName), productVersion))
                            return true;
                    }
                }
                catch
                {
                }
            }
            parentPid = 0;
            parentCreatedTicks = 0;
            return false;
        }

        /// <summary>
        /// AuthorizeBundleMsi &lt;productVersion&gt; records, for the calling bundle, that its own
        /// MSI may run; RevokeBundleMsiAuthorization &lt;productVersion&gt; removes the record.
        /// Returns false for any other command. Handled commands return 1 unless they succeed.
        /// </summary>
        private static bool TryRunBundleMsiAuthorizationCommand(string[] args, out int exitCode)
        {
            exitCode = 1;
            if (args == null || args.Length == 0 || args[0] == null)
                return false;
            // Leading dashes and slashes are dropped, so -AuthorizeBundleMsi, /AuthorizeBundleMsi
            // and AuthorizeBundleMsi are the same command.
            string command = args[0].TrimStart('-', '/');
            bool authorize = command.Equals("AuthorizeBundleMsi", StringComparison.OrdinalIgnoreCase);
            bool revoke = command.Equals("RevokeBundleMsiAuthorization", StringComparison.OrdinalIgnoreCase);
            if (!authorize && !revoke)
                return false;
            try
            {
                string valueName;
                // A wrong argument count or an unparsable version is handled with exit code 1 and
                // no diagnostic.
                if (args.Length != 2 || !TryGetBundleMsiAuthorizationValueName(args[1], out valueName))
                    return true;
                int parentPid = 0;
                long parentCreatedTicks = 0;
                // Revocation needs no parent check, and parentPid and parentCreatedTicks stay zero
                // for it.
                if (authorize && !TryGetExpectedBundleParentIdentity(args[1], out parentPid, out parentCreatedTicks))
                {
                    ReportInstallerDiagnostic("The installer bundle could not be identified, so its MSI authorization was not recorded.");
                    return true;
                }
                // The key lives under HKLM in the view chosen by
                // BundleMsiAuthorizationRegistryView; CreateSubKey opens it, or creates it when it
                // is missing.
                using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine,
                    BundleMsiAuthorizationRegistryView))
                using (RegistryKey key = baseKey.CreateSubKey(BundleMsiAuthorizationRegistryPath,
                    RegistryKeyPermissionCheck.ReadWriteSubTree))
                {
                    if (revoke)
                    {
                        // With throwOnMissingValue false, revoking an absent value succeeds; the
                        // exit code is 0 once the value is gone.
                        key.DeleteValue(valueName, false);
                        exitCode = key.GetValue(valueName) == null ? 0 : 1;
                        return true;
                    }
                    // Five lines in the order IsLiveBundleMsiAuthorization expects: header, the
                    // version as given, the parent PID, the parent start ticks and the current UTC
                    // ticks as the issue time.
                    key.SetValue(valueName, string.Join("\n", new[]
                    {
                        BundleMsiAuthorizationHeader,
                        args[1],
                        parentPid.ToString(CultureInfo.InvariantCulture),
                        parentCreatedTicks.ToString(CultureInfo.InvariantCulture),
                        DateTime.UtcNow.Ticks.ToString(CultureInfo.InvariantCulture)
                    }), RegistryValueKind.String);
                    // Flush asks for the key to be written out before the value is read back.
                    key.Flush();
                    int boundPid;
                    long boundCreatedTicks;
                    // Read back without expanding environment names; the authorization counts only
                    // when it is live and bound to this exact parent, so a value changed by
                    // another writer in between gives 1.
                    exitCode = IsLiveBundleMsiAuthorization(
                        key.GetValue(valueName, null, RegistryValueOptions.DoNotExpandEnvironmentNames) as string,
                        args[1], DateTime.UtcNow, out boundPid, out boundCreatedTicks) &&
                        boundPid == parentPid && boundCreatedTicks == parentCreatedTicks ? 0 : 1;
                }
            }
            catch (Exception error)
            {
                // Exceptions such as a denied registry open are reported and leave exitCode at 1,
                // while the command still counts as handled.
                ReportInstallerDiagnostic(FormatInstallerStateException("Bundle MSI authorization", error));
            }
            return true;
        }
    }
}
