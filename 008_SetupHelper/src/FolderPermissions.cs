/*
 * Grants and checks Windows access control during setup for a web application root, a data folder
 * tree and a connection info file. It also moves two secret files into a Security subfolder. Each
 * public method checks its path, applies access rules through the private grant helpers, then
 * reads back the applied ACL and returns true only if the expected rules are present. Most failure
 * paths return false rather than throw. Directory grants share one deny check that covers broad
 * groups. Reparse-point checks run before each change so links are not followed, and the class
 * keeps no state between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Security.Cryptography;
using Dravobex.ContentCentral.MachineSecurity;

namespace SetupHelper
{
    /// <summary>
    /// Stateless helper with no fields, so the public methods can be called in any order and
    /// repeated. Rerunning one re-applies or re-checks its grants.
    /// </summary>
    public class FolderPermissions
    {
        /// <summary>
        /// This function sets the security on the specified application root folder
        /// so that the users are able to read/execute the contents. This is required
        /// so that IIS is able to serve some files.
        /// </summary>
        public bool SetCcWebFolderPermissions(string appRootFolder)
        {
            // Rejects blank or relative paths and missing folders up front, so every later grant
            // targets an existing absolute root.
            if (string.IsNullOrWhiteSpace(appRootFolder)) return false;
            if (!Path.IsPathRooted(appRootFolder)) return false;
            if (!Directory.Exists(appRootFolder)) return false;

            // The string overload translates the account name outside any try. A name that cannot
            // be resolved throws out of this method instead of returning false, because this
            // method has no catch.
            bool iisUsrOk = AddAndVerifyDirectoryGrant(
                appRootFolder, "IUSR", FileSystemRights.ReadAndExecute);
            // Grants run in sequence and stop at the first failure. Grants already applied by
            // earlier steps stay in place.
            if (!iisUsrOk) return false;

            bool appRootNSOk = AddAndVerifyDirectoryGrant(
                appRootFolder, @"NT AUTHORITY\NETWORK SERVICE", FileSystemRights.ReadAndExecute);
            if (!appRootNSOk) return false;

            // App_Data must already exist, because the grant helper returns false for a missing
            // folder rather than creating it. By that point the root grants have already been
            // applied.
            string adminFolder = Path.Combine(appRootFolder, "App_Data");
            // This right set covers reading, writing, appending, deleting and attribute changes.
            // It leaves out ChangePermissions and TakeOwnership, so the service account can change
            // content but not the ACL.
            bool adminFolderOk = AddAndVerifyDirectoryGrant(
                adminFolder, @"NT AUTHORITY\NETWORK SERVICE",
                FileSystemRights.ReadData | FileSystemRights.WriteData |
                FileSystemRights.AppendData | FileSystemRights.ReadExtendedAttributes |
                FileSystemRights.WriteExtendedAttributes | FileSystemRights.ExecuteFile |
                FileSystemRights.DeleteSubdirectoriesAndFiles | FileSystemRights.ReadAttributes |
                FileSystemRights.WriteAttributes | FileSystemRights.Delete |
                FileSystemRights.ReadPermissions);
            if (!adminFolderOk) return false;

            // Themes receives the same eleven-flag right set as App_Data. Both grants are
            // inherited by the folders and files below.
            string regionsFolder = Path.Combine (appRootFolder, "Themes");
            bool regionOk = AddAndVerifyDirectoryGrant (
                regionsFolder, @"NT AUTHORITY\NETWORK SERVICE",
				FileSystemRights.ReadData | FileSystemRights.WriteData |
				FileSystemRights.AppendData | FileSystemRights.ReadExtendedAttributes |
				FileSystemRights.WriteExtendedAttributes | FileSystemRights.ExecuteFile |
				FileSystemRights.DeleteSubdirectoriesAndFiles | FileSystemRights.ReadAttributes |
				FileSystemRights.WriteAttributes | FileSystemRights.Delete |
				FileSystemRights.ReadPermissions
            );
            if (!regionOk) return false;

            return true;
        }

        public bool SetDataFolderPermissions(string dataFolder)
        {
            // The catch-all turns any exception into false, including name translation and IO
            // errors. Folders created and grants applied before the failure are not undone.
            try
            {
                if (string.IsNullOrWhiteSpace(dataFolder)) return false;
                if (!Path.IsPathRooted(dataFolder)) return false;
                if (!Directory.Exists(dataFolder)) return false;
                // The full path is resolved before the checks, so relative segments cannot change
                // which folder is inspected. The folder itself must be named Dravobex and must not
                // be a link.
                DirectoryInfo dravobexFolder = new DirectoryInfo(Path.GetFullPath(dataFolder));
                // Example: a rooted path whose ".." segment resolves to a folder named dravobex
                // passes, because the name test ignores case. A junction with that name fails
                // here.
                if ((dravobexFolder.Attributes & FileAttributes.ReparsePoint) != 0)
                    return false;
                if (!string.Equals(dravobexFolder.Name, "Dravobex", StringComparison.OrdinalIgnoreCase))
                    return false;

                // Resolved once and reused for every grant below, so the account name is looked up
                // a single time.
                SecurityIdentifier nsSid = (SecurityIdentifier)
                    new NTAccount(@"NT AUTHORITY\NETWORK SERVICE")
                    .Translate(typeof(SecurityIdentifier));

                // Example: for D:\Data\Dravobex this builds D:\Data\Dravobex\Content Central.
                string ccDataFolder = Path.Combine(dravobexFolder.FullName, "Content Central");
                // CreateDirectory succeeds silently when the folder already exists. The reparse
                // test that follows therefore also catches a link that was already in place.
                Directory.CreateDirectory(ccDataFolder);
                DirectoryInfo ccDataInfo = new DirectoryInfo(ccDataFolder);
                if ((ccDataInfo.Attributes & FileAttributes.ReparsePoint) != 0)
                    return false;
                // Read is granted without inheritance, so it covers only Content Central itself.
                // The subfolders get their own grants below. EnsureDirectoryGrant skips writing
                // when an equal or wider grant is already effective.
                if (!EnsureDirectoryGrant(ccDataFolder, nsSid, FileSystemRights.Read, false))
                    return false;

                // The list holds thirteen subfolders. Security is one of them, so it exists and
                // carries the inherited grant before the secret files are moved into it.
                string[] writableSubfolders = new string[]
                {
                    "Documents", "Incoming", "System", "Logs", "Reports",
                    "Thumbnails", "CaptureFormTemplates", "WorkflowExport",
                    "DocumentSecondary", "WorkflowPacketMergeTemp",
                    "DocumentFromFormTemp", "CaptureTemp", "Security"
                };
                foreach (string subfolder in writableSubfolders)
                {
                    string subfolderPath = Path.Combine(ccDataFolder, subfolder);
                    Directory.CreateDirectory(subfolderPath);
                    // With inherit set to true, only allow rules that carry both container and
                    // object inheritance count. A matching grant that applies to the folder alone
                    // would be added again.
                    if (!EnsureDirectoryGrant(subfolderPath, nsSid,
                        FileSystemRights.ReadData | FileSystemRights.WriteData |
                        FileSystemRights.AppendData | FileSystemRights.ReadExtendedAttributes |
                        FileSystemRights.WriteExtendedAttributes | FileSystemRights.ExecuteFile |
                        FileSystemRights.DeleteSubdirectoriesAndFiles | FileSystemRights.ReadAttributes |
                        FileSystemRights.WriteAttributes | FileSystemRights.Delete |
                        FileSystemRights.ReadPermissions, true))
                    {
                        return false;
                    }
                }

                string securityFolder = Path.Combine(ccDataFolder, "Security");
                // Each name is looked for directly under Content Central and reconciled into
                // Security under the same name.
                string[] secretFileNames = new string[]
                {
                    "MfaKey.config", "ContentDirectorAuthKey.dat"
                };
                foreach (string secretFileName in secretFileNames)
                {
                    string legacyPath = Path.Combine(ccDataFolder, secretFileName);
                    string destinationPath = Path.Combine(securityFolder, secretFileName);
                    // One failed secret stops the loop. A secret handled earlier stays in its new
                    // place.
                    if (!ReconcileLegacySecret(legacyPath, destinationPath, securityFolder))
                        return false;
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Moves a secret from its old location into the Security folder. Returns true when nothing
        /// is left at the old path. If the destination already holds different content, the old
        /// file is kept as a hashed, locked-down conflict copy before it is deleted.
        /// </summary>
        private static bool ReconcileLegacySecret(
            string legacyPath, string destinationPath, string securityFolder)
        {
            // No old file means there is nothing to move, which counts as success. This keeps
            // reruns harmless.
            if (!File.Exists(legacyPath))
                return true;
            // Walks each existing ancestor of both paths, so a link anywhere above the old file or
            // the Security folder aborts the move.
            if (ExistingPathContainsReparsePoint(legacyPath))
                return false;
            if (ExistingPathContainsReparsePoint(securityFolder))
                return false;
            if (File.Exists(destinationPath) &&
                ExistingPathContainsReparsePoint(destinationPath))
                return false;

            FileInfo legacyInfo = new FileInfo(legacyPath);
            // A folder or link sitting under the secret's name is refused rather than moved.
            if ((legacyInfo.Attributes & (FileAttributes.Directory | FileAttributes.ReparsePoint)) != 0)
                return false;

            if (!File.Exists(destinationPath))
            {
                // File.Move throws if the destination appears in the meantime, and the caller's
                // catch turns that into false. Afterward the destination must exist, the source
                // must be gone, and no link may have appeared.
                File.Move(legacyPath, destinationPath);
                return File.Exists(destinationPath) &&
                    !File.Exists(legacyPath) &&
                    !ExistingPathContainsReparsePoint(destinationPath);
            }

            FileInfo destinationInfo = new FileInfo(destinationPath);
            if ((destinationInfo.Attributes & (FileAttributes.Directory | FileAttributes.ReparsePoint)) != 0)
                return false;

            // Identical content makes the old copy redundant, so it is only deleted.
            if (FilesHaveSameContent(legacyPath, destinationPath))
            {
                File.Delete(legacyPath);
                return !File.Exists(legacyPath);
            }

            // Naming the copy by its content hash gives different old contents different names. A
            // rerun with the same content finds the same name, for example
            // MfaKey.config.legacy-<64 hex digits>.conflict.
            string legacyHash = ComputeFileSha256(legacyPath);
            string conflictPath = Path.Combine(
                securityFolder,
                legacyInfo.Name + ".legacy-" + legacyHash + ".conflict");
            if (File.Exists(conflictPath))
            {
                // A conflict file from an earlier run is reused only if it is not a link, holds
                // the same bytes and still has the restricted ACL. Otherwise the old file is kept.
                if (ExistingPathContainsReparsePoint(conflictPath) ||
                    !FilesHaveSameContent(legacyPath, conflictPath) ||
                    !HasRestrictedConflictFileSecurity(new FileInfo(conflictPath)))
                {
                    return false;
                }
            }
            else
            {
                WriteRestrictedConflictCopy(legacyPath, conflictPath);
            }

            // Checked again after either branch, so the old file is deleted only when a matching,
            // protected copy is confirmed on disk.
            if (!FilesHaveSameContent(legacyPath, conflictPath) ||
                !HasRestrictedConflictFileSecurity(new FileInfo(conflictPath)))
            {
                return false;
            }

            File.Delete(legacyPath);
            return !File.Exists(legacyPath);
        }

        /// <summary>
        /// Writes a copy under a temporary name, locks down its ACL, then renames it. The file
        /// never exists under its final name without the restricted ACL.
        /// </summary>
        private static void WriteRestrictedConflictCopy(
            string sourcePath, string destinationPath)
        {
            // The random suffix combined with FileMode.CreateNew below makes the temporary name
            // unique. Creation fails rather than overwriting an existing file.
            string temporaryPath = destinationPath + ".tmp-" + Guid.NewGuid().ToString("N");
            try
            {
                using (FileStream source = new FileStream(
                    sourcePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                using (FileStream destination = new FileStream(
                    temporaryPath, FileMode.CreateNew, FileAccess.Write,
                    FileShare.None, 4096, FileOptions.WriteThrough))
                {
                    // WriteThrough together with Flush(true) pushes the bytes to disk before the
                    // ACL is set and the file is renamed.
                    source.CopyTo(destination);
                    destination.Flush(true);
                }

                FileInfo temporary = new FileInfo(temporaryPath);
                // The ACL is applied and re-read on the temporary file. A copy that does not come
                // back restricted throws before it is renamed.
                temporary.SetAccessControl(CreateRestrictedConflictFileSecurity());
                if (!HasRestrictedConflictFileSecurity(temporary))
                {
                    throw new InvalidOperationException(
                        "The legacy secret conflict copy is not protected.");
                }

                // An explicit pre-check with a clearer message. File.Move would also throw if the
                // name were already taken.
                if (File.Exists(destinationPath))
                {
                    throw new IOException(
                        "The legacy secret conflict destination already exists.");
                }
                File.Move(temporaryPath, destinationPath);
                // The ACL is checked a third time after the rename. A throw at any point leaves
                // the old secret in place, because the caller deletes it only after this method
                // returns.
                if (!HasRestrictedConflictFileSecurity(new FileInfo(destinationPath)))
                {
                    throw new InvalidOperationException(
                        "The legacy secret conflict artifact is not protected.");
                }
            }
            finally
            {
                // Cleans up only after a failure, because a successful move leaves nothing at the
                // temporary path.
                if (File.Exists(temporaryPath))
                    File.Delete(temporaryPath);
            }
        }

        /// <summary>
        /// Builds a descriptor that disables inheritance, drops inherited rules and allows full
        /// control only to LocalSystem and Administrators. The owner comes from the
        /// MachineProtectedStoreSecurity helper.
        /// </summary>
        private static FileSecurity CreateRestrictedConflictFileSecurity()
        {
            FileSecurity security = new FileSecurity();
            security.SetAccessRuleProtection(true, false);
            security.SetOwner(
                MachineProtectedStoreSecurity.GetTrustedCurrentOwner());
            security.AddAccessRule(new FileSystemAccessRule(
                MachineProtectedStoreSecurity.LocalSystem,
                FileSystemRights.FullControl, AccessControlType.Allow));
            security.AddAccessRule(new FileSystemAccessRule(
                MachineProtectedStoreSecurity.Administrators,
                FileSystemRights.FullControl, AccessControlType.Allow));
            return security;
        }

        /// <summary>
        /// Accepts a file only if its DACL is protected and the helper accepts its owner. Every
        /// rule must be an allow rule with full control for LocalSystem or Administrators, and both
        /// must be present.
        /// </summary>
        private static bool HasRestrictedConflictFileSecurity(FileInfo file)
        {
            if (file == null || !file.Exists)
                return false;
            // Folders and links are refused, so only a plain file can count as protected.
            if ((file.Attributes & (FileAttributes.Directory | FileAttributes.ReparsePoint)) != 0)
                return false;
            FileSecurity security = file.GetAccessControl(
                AccessControlSections.Access | AccessControlSections.Owner);
            // The owner is read as a SID and passed to the helper's IsTrustedOwner check.
            if (!security.AreAccessRulesProtected ||
                !MachineProtectedStoreSecurity.IsTrustedOwner(
                    (SecurityIdentifier)security.GetOwner(
                        typeof(SecurityIdentifier))))
            {
                return false;
            }
            bool localSystemAllowed = false;
            bool administratorsAllowed = false;
            foreach (AuthorizationRule rule in security.GetAccessRules(
                true, true, typeof(SecurityIdentifier)))
            {
                FileSystemAccessRule access = rule as FileSystemAccessRule;
                SecurityIdentifier identity = access == null
                    ? null : access.IdentityReference as SecurityIdentifier;
                // Any other identity, any deny rule, or a rule that does not resolve to a SID
                // makes the file count as unprotected. Example: an extra Users read rule returns
                // false.
                if (identity == null ||
                    access.AccessControlType != AccessControlType.Allow ||
                    (!identity.Equals(MachineProtectedStoreSecurity.LocalSystem) &&
                     !identity.Equals(MachineProtectedStoreSecurity.Administrators)))
                {
                    return false;
                }
                // Partial grants such as Read-only for Administrators also fail. Each listed
                // identity must hold every FullControl bit.
                if ((access.FileSystemRights & FileSystemRights.FullControl) !=
                    FileSystemRights.FullControl)
                {
                    return false;
                }
                if (identity.Equals(MachineProtectedStoreSecurity.LocalSystem))
                    localSystemAllowed = true;
                if (identity.Equals(MachineProtectedStoreSecurity.Administrators))
                    administratorsAllowed = true;
            }
            // Both flags are needed, so an ACL holding only a LocalSystem rule is rejected.
            return localSystemAllowed && administratorsAllowed;
        }

        /// <summary>
        /// Compares two files byte by byte in 81920-byte blocks after a length check.
        /// </summary>
        private static bool FilesHaveSameContent(
            string firstPath, string secondPath)
        {
            FileInfo first = new FileInfo(firstPath);
            FileInfo second = new FileInfo(secondPath);
            // Different lengths decide the answer without opening either file.
            if (first.Length != second.Length)
                return false;

            byte[] firstBuffer = new byte[81920];
            byte[] secondBuffer = new byte[81920];
            using (FileStream firstStream = new FileStream(
                firstPath, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (FileStream secondStream = new FileStream(
                secondPath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                while (true)
                {
                    int firstRead = firstStream.Read(firstBuffer, 0, firstBuffer.Length);
                    int secondRead = secondStream.Read(secondBuffer, 0, secondBuffer.Length);
                    // Example: two 100000-byte files are read as 81920 and then 18080 bytes. A
                    // mismatch in read counts returns false.
                    if (firstRead != secondRead)
                        return false;
                    // Both streams reaching end together with no byte difference means the files
                    // match. A zero-length pair returns true on the first pass.
                    if (firstRead == 0)
                        return true;
                    for (int index = 0; index < firstRead; ++index)
                    {
                        if (firstBuffer[index] != secondBuffer[index])
                            return false;
                    }
                }
            }
        }

        private static string ComputeFileSha256(string path)
        {
            using (SHA256 sha256 = SHA256.Create())
            using (FileStream stream = new FileStream(
                path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // BitConverter gives dash-separated uppercase pairs. Removing the dashes leaves 64
                // hex characters for the 32-byte digest, which are used in the conflict file name.
                return BitConverter.ToString(sha256.ComputeHash(stream))
                    .Replace("-", string.Empty);
            }
        }

        /// <summary>
        /// Replaces the connection info file's ACL with a fixed, non-inherited set. It then
        /// re-reads the ACL and returns true only if every rule matches the intended grants.
        /// </summary>
        public bool SetConnectionInfoFilePermissions(string connectionInfoPath)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(connectionInfoPath)) return false;
                if (!Path.IsPathRooted(connectionInfoPath)) return false;
                if (!File.Exists(connectionInfoPath)) return false;
                // The path is resolved to its full form before the name and parent checks, so
                // relative segments cannot change which file is checked.
                FileInfo connectionInfoFile = new FileInfo(Path.GetFullPath(connectionInfoPath));
                if ((connectionInfoFile.Attributes & (FileAttributes.Directory | FileAttributes.ReparsePoint)) != 0)
                    return false;
                // Also rejects a link in any existing ancestor folder, not only on the file
                // itself.
                if (ExistingPathContainsReparsePoint(connectionInfoFile.FullName))
                    return false;
                // The file must sit at Dravobex\Content Central\ConnectionInfo.xml. This guards
                // against locking down an unrelated file.
                if (!string.Equals(connectionInfoFile.Name, "ConnectionInfo.xml", StringComparison.OrdinalIgnoreCase))
                    return false;
                // Directory and Parent are checked for null, so a file directly under a drive root
                // fails instead of throwing.
                if (connectionInfoFile.Directory == null ||
                    !string.Equals(connectionInfoFile.Directory.Name, "Content Central", StringComparison.OrdinalIgnoreCase))
                    return false;
                if (connectionInfoFile.Directory.Parent == null ||
                    !string.Equals(connectionInfoFile.Directory.Parent.Name, "Dravobex", StringComparison.OrdinalIgnoreCase))
                    return false;

                // SYSTEM and Administrators are built from well-known SID types, while NETWORK
                // SERVICE is resolved by name. A failed lookup throws into the catch and returns
                // false.
                SecurityIdentifier networkServiceSid = (SecurityIdentifier)
                    new NTAccount(@"NT AUTHORITY\NETWORK SERVICE")
                    .Translate(typeof(SecurityIdentifier));
                SecurityIdentifier systemSid = new SecurityIdentifier(
                    WellKnownSidType.LocalSystemSid, null);
                SecurityIdentifier administratorsSid = new SecurityIdentifier(
                    WellKnownSidType.BuiltinAdministratorsSid, null);

                FileSecurity security = new FileSecurity();
                // Protecting the DACL without keeping inherited rules means only the three rules
                // added below remain on the file.
                security.SetAccessRuleProtection(true, false);
                security.SetOwner(
                    MachineProtectedStoreSecurity.GetTrustedCurrentOwner());
                security.AddAccessRule(new FileSystemAccessRule(
                    systemSid, FileSystemRights.FullControl, AccessControlType.Allow));
                security.AddAccessRule(new FileSystemAccessRule(
                    administratorsSid, FileSystemRights.FullControl, AccessControlType.Allow));

                // A read-only set: data, extended attributes, attributes and permissions, plus
                // Synchronize so the file can be waited on.
                FileSystemRights networkServiceRights =
                    FileSystemRights.ReadData | FileSystemRights.ReadExtendedAttributes |
                    FileSystemRights.ReadAttributes | FileSystemRights.ReadPermissions |
                    FileSystemRights.Synchronize;
                security.AddAccessRule(new FileSystemAccessRule(
                    networkServiceSid, networkServiceRights, AccessControlType.Allow));

                // This replaces the file's access and owner sections with the descriptor built
                // above.
                connectionInfoFile.SetAccessControl(security);

                // The ACL is read back, so the result reflects what the file system stored rather
                // than what was requested.
                FileSecurity appliedSecurity = connectionInfoFile.GetAccessControl(
                    AccessControlSections.Access | AccessControlSections.Owner);
                bool networkServiceReadGranted = false;
                bool systemFullControlGranted = false;
                bool administratorsFullControlGranted = false;
                foreach (FileSystemAccessRule rule in appliedSecurity.GetAccessRules(
                    true, true, typeof(SecurityIdentifier)))
                {
                    SecurityIdentifier identity =
                        rule.IdentityReference as SecurityIdentifier;
                    // Any deny rule, any rule that does not resolve to a SID, or any fourth
                    // identity fails the check.
                    if (rule.AccessControlType != AccessControlType.Allow ||
                        identity == null ||
                        (!identity.Equals(networkServiceSid) &&
                         !identity.Equals(systemSid) &&
                         !identity.Equals(administratorsSid)))
                    {
                        return false;
                    }
                    if (identity.Equals(networkServiceSid))
                    {
                        // The service account may hold no bit that writes, deletes or changes
                        // permissions or ownership. This holds even when the read bits are also
                        // present.
                        FileSystemRights networkServiceMutatingRights =
                            FileSystemRights.WriteData | FileSystemRights.AppendData |
                            FileSystemRights.WriteExtendedAttributes |
                            FileSystemRights.WriteAttributes | FileSystemRights.Delete |
                            FileSystemRights.ChangePermissions | FileSystemRights.TakeOwnership;
                        if ((rule.FileSystemRights & networkServiceMutatingRights) != 0)
                            return false;
                        // The read grant counts only when all five requested bits are present in
                        // one rule.
                        if ((rule.FileSystemRights & networkServiceRights) == networkServiceRights)
                            networkServiceReadGranted = true;
                    }
                    else if (identity.Equals(systemSid))
                    {
                        // SYSTEM needs every FullControl bit in a single rule for its flag to be
                        // set.
                        if ((rule.FileSystemRights & FileSystemRights.FullControl) ==
                            FileSystemRights.FullControl)
                        {
                            systemFullControlGranted = true;
                        }
                    }
                    else if ((rule.FileSystemRights & FileSystemRights.FullControl) ==
                        FileSystemRights.FullControl)
                    {
                        // Only Administrators can reach this branch, because the earlier identity
                        // test excluded all other SIDs.
                        administratorsFullControlGranted = true;
                    }
                }

                // All three grants must be present, the DACL must still be protected and the
                // helper must accept the stored owner.
                return networkServiceReadGranted &&
                    systemFullControlGranted &&
                    administratorsFullControlGranted &&
                    appliedSecurity.AreAccessRulesProtected &&
                    MachineProtectedStoreSecurity.IsTrustedOwner(
                        (SecurityIdentifier)appliedSecurity.GetOwner(
                        typeof(SecurityIdentifier)));
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Walks from the full path up to the root and reports a reparse point on any component
        /// that exists. Example: for D:\A\B\f.txt it checks f.txt, B, A and D:\.
        /// </summary>
        private static bool ExistingPathContainsReparsePoint(string path)
        {
            string fullPath = Path.GetFullPath(path);
            while (!string.IsNullOrEmpty(fullPath))
            {
                // Components that do not exist are skipped, so a path not yet created can still be
                // tested.
                if (File.Exists(fullPath) || Directory.Exists(fullPath))
                {
                    FileAttributes attributes = File.GetAttributes(fullPath);
                    if ((attributes & FileAttributes.ReparsePoint) != 0)
                        return true;
                }
                DirectoryInfo parent = Directory.GetParent(fullPath);
                // Directory.GetParent returns null at the root, which ends the walk.
                if (parent == null)
                    break;
                fullPath = parent.FullName;
            }
            return false;
        }

        /// <summary>
        /// Resolves an account name to a SID and always requests an inherited grant. A translation
        /// error throws to the caller.
        /// </summary>
        private static bool AddAndVerifyDirectoryGrant (
            string folder, string identity, FileSystemRights rights)
        {
            SecurityIdentifier sid = (SecurityIdentifier)
                new NTAccount(identity).Translate(typeof(SecurityIdentifier));
            return AddAndVerifyDirectoryGrant(
                folder, sid, rights, true);
        }

        /// <summary>
        /// Adds one allow rule, writes the ACL, and re-reads it. The grant counts as confirmed only
        /// if no broad deny overlaps it and a single stored rule covers all requested rights.
        /// </summary>
        private static bool AddAndVerifyDirectoryGrant(
            string folder, SecurityIdentifier sid,
            FileSystemRights rights, bool inherit)
        {
            try
            {
                DirectoryInfo folderInfo = new DirectoryInfo(folder);
                if (!folderInfo.Exists)
                    return false;
                // Links are refused so the ACL change cannot land on a link target.
                if ((folderInfo.Attributes & FileAttributes.ReparsePoint) != 0)
                    return false;
                DirectorySecurity security =
                    folderInfo.GetAccessControl();
                // With inherit set, both container and object inheritance are requested, so
                // subfolders and files receive the grant. PropagationFlags.None also keeps it on
                // the folder itself.
                InheritanceFlags inheritance = inherit
                    ? InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit
                    : InheritanceFlags.None;
                security.AddAccessRule(new FileSystemAccessRule(
                    sid, rights, inheritance,
                    PropagationFlags.None, AccessControlType.Allow));
                folderInfo.SetAccessControl(security);

                // Inherited rules are included in the read-back, so a deny inherited from a parent
                // is also seen.
                AuthorizationRuleCollection appliedRules =
                    folderInfo.GetAccessControl(
                        AccessControlSections.Access)
                    .GetAccessRules(
                        true, true, typeof(SecurityIdentifier));
                // The target SID is included with Everyone, Authenticated Users and Users. A deny
                // on any of them that shares a requested bit would override the new grant. The
                // SIDs are compared as strings, ignoring case.
                HashSet<string> broadAccountSids = new HashSet<string>(
                    new[]
                    {
                        sid.Value,
                        new SecurityIdentifier(
                            WellKnownSidType.WorldSid, null).Value,
                        new SecurityIdentifier(
                            WellKnownSidType.AuthenticatedUserSid,
                            null).Value,
                        new SecurityIdentifier(
                            WellKnownSidType.BuiltinUsersSid, null).Value
                    },
                    StringComparer.OrdinalIgnoreCase);
                // IIS_IUSRS and SERVICE are added only when their names resolve on this machine.
                AddTranslatedSid(
                    broadAccountSids, @"BUILTIN\IIS_IUSRS");
                AddTranslatedSid(
                    broadAccountSids, @"NT AUTHORITY\SERVICE");

                foreach (FileSystemAccessRule rule in appliedRules)
                {
                    SecurityIdentifier identity =
                        rule.IdentityReference as SecurityIdentifier;
                    if (identity == null)
                        continue;
                    // Example: requesting ReadData when Users is denied Delete passes, but a Users
                    // deny on ReadData fails.
                    if (rule.AccessControlType == AccessControlType.Deny &&
                        broadAccountSids.Contains(identity.Value) &&
                        (rule.FileSystemRights & rights) != 0)
                    {
                        return false;
                    }
                }

                foreach (FileSystemAccessRule rule in appliedRules)
                {
                    SecurityIdentifier identity =
                        rule.IdentityReference as SecurityIdentifier;
                    if (identity == null || !identity.Equals(sid))
                        continue;
                    if (rule.AccessControlType != AccessControlType.Allow)
                        continue;
                    // Unlike HasEffectiveDirectoryGrant, this loop needs one rule that holds every
                    // requested bit, not a union across rules.
                    if ((rule.FileSystemRights & rights) != rights)
                        continue;
                    // A non-inherited request accepts a matching rule whatever its inheritance
                    // flags.
                    if (!inherit)
                        return true;
                    if ((rule.InheritanceFlags &
                        InheritanceFlags.ContainerInherit) != 0 &&
                        (rule.InheritanceFlags &
                        InheritanceFlags.ObjectInherit) != 0)
                        return true;
                }
                // Reached when no single rule qualifies, even if the rules together would cover
                // the rights.
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Checks the existing ACL first and writes only when the grant is not yet effective, so
        /// reruns leave a correct folder unchanged.
        /// </summary>
        private static bool EnsureDirectoryGrant(
            string folder, SecurityIdentifier sid,
            FileSystemRights rights, bool inherit)
        {
            return HasEffectiveDirectoryGrant(folder, sid, rights, inherit)
                || AddAndVerifyDirectoryGrant(folder, sid, rights, inherit);
        }

        /// <summary>
        /// Reports whether the allow rules for the SID already add up to the requested rights,
        /// given the same broad-account deny check as the add path.
        /// </summary>
        private static bool HasEffectiveDirectoryGrant(
            string folder, SecurityIdentifier sid,
            FileSystemRights rights, bool inherit)
        {
            try
            {
                DirectoryInfo folderInfo = new DirectoryInfo(folder);
                if (!folderInfo.Exists)
                    return false;
                if ((folderInfo.Attributes & FileAttributes.ReparsePoint) != 0)
                    return false;
                AuthorizationRuleCollection appliedRules =
                    folderInfo.GetAccessControl(
                        AccessControlSections.Access)
                    .GetAccessRules(
                        true, true, typeof(SecurityIdentifier));
                // Rights from all qualifying allow rules are combined here. Example: one rule with
                // ReadData and another with WriteData together satisfy a request for both.
                FileSystemRights effectiveRights = 0;
                HashSet<string> broadAccountSids = new HashSet<string>(
                    new[]
                    {
                        sid.Value,
                        new SecurityIdentifier(
                            WellKnownSidType.WorldSid, null).Value,
                        new SecurityIdentifier(
                            WellKnownSidType.AuthenticatedUserSid,
                            null).Value,
                        new SecurityIdentifier(
                            WellKnownSidType.BuiltinUsersSid, null).Value
                    },
                    StringComparer.OrdinalIgnoreCase);
                AddTranslatedSid(
                    broadAccountSids, @"BUILTIN\IIS_IUSRS");
                AddTranslatedSid(
                    broadAccountSids, @"NT AUTHORITY\SERVICE");

                foreach (AuthorizationRule authorizationRule in appliedRules)
                {
                    FileSystemAccessRule rule =
                        authorizationRule as FileSystemAccessRule;
                    SecurityIdentifier identity = rule == null
                        ? null : rule.IdentityReference as SecurityIdentifier;
                    if (identity == null)
                        continue;
                    // A deny rule fails the check as soon as it is met. This does not depend on
                    // how far the allow rules have added up.
                    if (rule.AccessControlType == AccessControlType.Deny &&
                        broadAccountSids.Contains(identity.Value) &&
                        (rule.FileSystemRights & rights) != 0)
                    {
                        return false;
                    }
                    if (rule.AccessControlType != AccessControlType.Allow)
                        continue;
                    if (!identity.Equals(sid))
                        continue;
                    InheritanceFlags required = InheritanceFlags.ContainerInherit |
                        InheritanceFlags.ObjectInherit;
                    // For an inherited request, a rule missing either inheritance flag adds
                    // nothing. It could not pass the rights on to both subfolders and files.
                    if (inherit && (rule.InheritanceFlags & required) != required)
                        continue;
                    effectiveRights |= rule.FileSystemRights;
                }
                // Every requested bit must be present in the combined rights. Extra bits are
                // allowed.
                return (effectiveRights & rights) == rights;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Adds an account's SID to the set when its name resolves. If the name does not resolve,
        /// any exception is swallowed and the set stays unchanged.
        /// </summary>
        private static void AddTranslatedSid(
            ISet<string> values, string identity)
        {
            try
            {
                SecurityIdentifier sid = (SecurityIdentifier)
                    new NTAccount(identity)
                    .Translate(typeof(SecurityIdentifier));
                // HashSet.Add ignores a SID already in the set, so repeated entries cause no
                // error.
                values.Add(sid.Value);
            }
            catch
            {
                // The identity may not exist on every Windows edition.
            }
        }
    }
}
