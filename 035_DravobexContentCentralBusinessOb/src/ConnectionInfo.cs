/*
 * Keeps database connection settings (SQL Server name, database, port, administrator and user
 * logins, EntitySpaces provider values) in an in-memory Nini XmlConfigSource that is loaded from
 * and saved to an XML file. The SQL administrator password is kept out of that file. It lives in a
 * registry value under HKLM, protected with machine-scope DPAPI. A password change is committed in
 * two phases: a pending value is tagged with the SHA-256 of the XML about to be written, the file
 * is replaced atomically, and the pending value is then promoted. Any read of the store first
 * settles a leftover pending pair by comparing it with the file on disk. A global named mutex
 * serializes these registry and file steps across processes. GetAdminLoginInfo and
 * GetUserLoginInfo turn the settings into SMO SqlConnectionInfo objects.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml;
using System.Threading;
using System.Security.Cryptography;
using System.Security.Principal;

using Microsoft.Win32;

using Dravobex;
using Dravobex.NetExt;
using Dravobex.NetExt.Security;
using Dravobex.NetExt.Security.Cryptography;

using Nini.Config;
using Microsoft.SqlServer.Management.Common;

namespace Dravobex.ContentCentral.BusinessObjects
{
    public class ConnectionInfo
    {
        #region Fields (Config File Section/Key Names)

        /// <summary>
        /// Section names in the XML file; the three section accessors below look them up and add an
        /// empty section when one is absent.
        /// </summary>
        private const string sSectionSql = "SQL";
        private const string sSectionAppLocations = "ApplicationLocations";
        private const string sSectionEntitySpacesConnInfo = "EntitySpacesConnectionInfo";

        //SQL
        private const string sServerName = "ServerName";
        private const string sDbName = "DbName";
        private const string sPort = "Port";

        private const string sAdminAuthType = "AdminAuthType";
        private const string sAdminName = "AdminName";
        private const string sAdminPass = "AdminPass";

        private const string sUserAuthType = "UserAuthType";
        private const string sUserName = "UserName";
        private const string sUserPass = "UserPass";

        //EntitySpaces
        private const string sEsName = "Name";
        private const string sEsProviderMetadataKey = "ProviderMetadataKey";
        private const string sEsSqlAccessType = "SqlAccessType";
        private const string sEsProvider = "Provider";
        private const string sEsProviderClass = "ProviderClass";
        private const string sEsDatabaseVersion = "DatabaseVersion";
        private const string sEsCommandTimeout = "CommandTimeout";

        #endregion

        #region Encryption

        /// <summary>
        /// Passphrase and IV for the Rijndael helpers. They encrypt SqlUserPass in the file and
        /// decrypt legacy SqlAdminPass ciphertext; both helper classes are tried with the same
        /// pair.
        /// </summary>
        private const string passPhrase = "<PASS_PHRASE>";
        private const string initVector = "<INIT_VECTOR_16>";
        #endregion

        /// <summary>
        /// Extra DPAPI entropy. A blob protected with these bytes can only be unprotected by
        /// passing the same bytes back, so changing them makes every stored password unreadable.
        /// </summary>
        private static readonly byte[] protectedAdminEntropy =
            System.Text.Encoding.UTF8.GetBytes("Dravobex.ContentCentral.SqlAdminPassword.v1");
        /// <summary>
        /// HKLM subkey that holds the committed password value and, during a save, the pending
        /// password and the hash of the file it belongs to.
        /// </summary>
        private const string protectedAdminRegistryPath =
            @"SOFTWARE\Dravobex\Content Central Protected Configuration";
        private const string protectedAdminRegistryValue = "SqlAdminPassword";
        /// <summary>
        /// The pending value and its hash value are written as a pair;
        /// RecoverPendingProtectedAdminPassword discards either one found without the other.
        /// </summary>
        private const string protectedAdminPendingRegistryValue =
            "SqlAdminPasswordPending";
        private const string protectedAdminPendingHashRegistryValue =
            "SqlAdminPasswordPendingXmlSha256";
        /// <summary>
        /// 16 * 1024 * 1024 = 16,777,216 bytes; the cap applies when reading the file, hashing it
        /// and serializing a new one.
        /// </summary>
        private const long maximumConnectionInfoBytes = 16L * 1024L * 1024L;
        /// <summary>
        /// The Global\ prefix makes the mutex visible across terminal sessions, so every process on
        /// the machine contends for the same lock.
        /// </summary>
        private const string protectedAdminTransactionMutexName =
            @"Global\Dravobex.ContentCentral.ConnectionInfoCommit.v1";

        // A newly assigned administrator password is held here until Save
        // commits it together with the configuration file.
        private string _pendingSqlAdminPassword;
        /// <summary>
        /// Effective administrator password captured at the first unsaved assignment; SaveCore
        /// writes it as the committed value when the registry key has none yet, so an interrupted
        /// commit falls back to it.
        /// </summary>
        private string _protectedAdminPasswordBaseline;
        /// <summary>
        /// Separates "no change pending" from "pending change to an empty password", which
        /// _pendingSqlAdminPassword alone could not show.
        /// </summary>
        private bool _hasPendingSqlAdminPassword;

        #region Private fields

        /// <summary>
        /// Path used by Load and Save. Recovery and promotion hash TheSystem.ConnectionInfoFilePath
        /// directly instead of this field.
        /// </summary>
        private string _configPath = TheSystem.ConnectionInfoFilePath;
        /// <summary>
        /// Starts empty, so an instance built with loadConnectionInfo false returns the property
        /// defaults until values are set.
        /// </summary>
        private XmlConfigSource _configSource = new XmlConfigSource();

        #endregion

        /// <summary>
        /// Returns instance of Connection Information, optionally loading from config file in the process
        /// </summary>
        /// <param name="loadConnectionInfo">When true, load configuration from the config file</param>
        public ConnectionInfo(bool loadConnectionInfo)
        {
            // Load creates the file and its directory when they are missing, so this constructor
            // can have side effects on disk.
            if (loadConnectionInfo)
                Load();
        }

        /// <summary>
        /// Initializes connection settings from the given stream.
        /// DTD processing and external resolution are disabled.
        /// </summary>
        public ConnectionInfo(Stream connectionInfoStream)
        {
            if (connectionInfoStream == null)
                throw new System.ArgumentNullException("connectionInfoStream");

            // CloseInput false leaves the caller's stream open after the reader is disposed.
            // Prohibiting DTDs and clearing the resolver stop the document from pulling in
            // external entities.
            XmlReaderSettings settings = new XmlReaderSettings
            {
                CloseInput = false,
                DtdProcessing = DtdProcessing.Prohibit,
                XmlResolver = null
            };
            // The whole document is read into the config source inside this using block, so the
            // reader can be disposed right after.
            using (XmlReader reader = XmlReader.Create(connectionInfoStream, settings))
                _configSource = new XmlConfigSource(reader);
        }

        /// <summary>
        /// Reads settings from an existing file without creating it,
        /// retrying briefly when the file is temporarily unavailable.
        /// </summary>
        internal static ConnectionInfo ReadRuntimeSettings(string path)
        {
            // Three attempts in total. An IOException on the first two attempts sleeps and
            // retries; on the third attempt the filter is false and the exception propagates.
            for (int attempt = 0; attempt < 3; attempt++)
            {
                try
                {
                    // FileShare.Delete lets another process rename or replace the file, as
                    // WriteConnectionInfoAtomically does, while this read handle is open.
                    using (FileStream file = new FileStream(
                        path, FileMode.Open, FileAccess.Read,
                        FileShare.Read | FileShare.Delete))
                    {
                        // InvalidDataException derives from IOException, so an oversized file or a
                        // missing SQL section is also retried twice before the exception reaches
                        // the caller.
                        if (file.Length > maximumConnectionInfoBytes)
                            throw new System.IO.InvalidDataException(
                                "The database connection settings file is too large.");
                        ConnectionInfo settings = new ConnectionInfo(file);
                        // Checked on the raw source, not through _sqlConfig, because that accessor
                        // would quietly add an empty section.
                        if (settings._configSource.Configs[sSectionSql] == null)
                            throw new System.IO.InvalidDataException(
                                "The database connection settings file is missing its SQL section.");
                        return settings;
                    }
                }
                catch (IOException) when (attempt < 2)
                {
                    // Short pause before retrying, for a file that is briefly locked or being
                    // replaced; two retries add about 100 ms at most.
                    System.Threading.Thread.Sleep(50);
                }
            }
            // The loop exits only by returning or by letting an exception propagate from the third
            // attempt.
            throw new System.InvalidOperationException(
                "The runtime database connection settings could not be read.");
        }
        #region Useful Property Shortcuts

        /// <summary>
        /// Get-or-create accessor. Reading any SQL property on a source that lacks the section adds
        /// an empty one, and that section is written on the next Save.
        /// </summary>
        private IConfig _sqlConfig
        {
            get
            {
                IConfig sqlConfig = _configSource.Configs[sSectionSql];
                if (sqlConfig == null)
                    sqlConfig = _configSource.AddConfig(sSectionSql);
                return sqlConfig;
            }
        }

        /// <summary>
        /// Same get-or-create pattern for the ApplicationLocations section.
        /// </summary>
        private IConfig _appLocationConfig
        {
            get
            {
                IConfig sqlConfig = _configSource.Configs[sSectionAppLocations];
                if (sqlConfig == null)
                    sqlConfig = _configSource.AddConfig(sSectionAppLocations);
                return sqlConfig;
            }
        }

        /// <summary>
        /// Same get-or-create pattern for the EntitySpaces section.
        /// </summary>
        private IConfig _esConfig
        {
            get
            {
                IConfig sqlConfig = _configSource.Configs[sSectionEntitySpacesConnInfo];
                if (sqlConfig == null)
                    sqlConfig = _configSource.AddConfig(sSectionEntitySpacesConnInfo);
                return sqlConfig;
            }
        }

        #endregion

        #region Properties

        #region Sql Server

        public string SqlServerName
        {
            // The default is used only when the key is absent; a present but empty value is
            // returned as stored.
            get { return _sqlConfig.Get(sServerName, @"(local)\Dravobex"); }
            set { _sqlConfig.Set(sServerName, value); }
        }

        public string SqlDbName
        {
            get { return _sqlConfig.Get(sDbName, "ContentCentral"); }
            set { _sqlConfig.Set(sDbName, value); }
        }

        public int SqlPort
        {
            // 0 means no explicit port; GetBaseLoginInfo then leaves the server name unchanged.
            get { return _sqlConfig.GetInt(sPort, 0); }
            set { _sqlConfig.Set(sPort, value); }
        }

        public string SqlAdminAuthType
        {
            // Stored as text and compared against SQLAuthenticationType.SQL.ToString() in
            // GetAdminLoginInfo; any other value, including the default, selects integrated
            // security.
            get { return _sqlConfig.Get(sAdminAuthType, SQLAuthenticationType.Windows.ToString()); }
            set { _sqlConfig.Set(sAdminAuthType, value); }
        }

        public string SqlAdminName
        {
            get { return _sqlConfig.Get(sAdminName, ""); }
            set { _sqlConfig.Set(sAdminName, value); }
        }

        public string SqlAdminPass
        {
            get
            {
                // An unsaved assignment takes precedence over both stores, so a caller sees its
                // own change before Save commits it.
                if (_hasPendingSqlAdminPassword)
                {
                    return _pendingSqlAdminPassword ?? string.Empty;
                }

                string protectedPassword;
                bool protectedStoreAuthoritative;
                // This call takes the transaction mutex and may promote or discard a leftover
                // pending value before the committed value is read.
                if (TryReadProtectedAdminPassword(
                        out protectedPassword, out protectedStoreAuthoritative))
                {
                    return protectedPassword;
                }
                // The registry key exists but could not be read. The file's legacy ciphertext is
                // ignored rather than used as a fallback.
                if (protectedStoreAuthoritative)
                {
                    return string.Empty;
                }

                // Legacy path, reached only when the protected key does not exist: the password is
                // still held as ciphertext in the file.
                string cipherText = _sqlConfig.Get(sAdminPass, "");
                if (string.IsNullOrEmpty(cipherText))
                {
                    return string.Empty;
                }
                string plainText;
                // The FIPS helper is tried first and the older helper second, so ciphertext
                // written by either one is accepted; if both fail the result is empty.
                if (RijndaelEnhancedFips.TryQuickDecrypt(
                        cipherText, passPhrase, initVector, out plainText))
                    return plainText;
                if (RijndaelEnhanced.TryQuickDecrypt(
                        cipherText, passPhrase, initVector, out plainText))
                    return plainText;
                return string.Empty;
            }
            set
            {
                // Only the first assignment since the last Save records the baseline. For example,
                // setting "a" and then "b" keeps the value that was effective before "a".
                if (!_hasPendingSqlAdminPassword)
                {
                    _protectedAdminPasswordBaseline = SqlAdminPass;
                }
                _pendingSqlAdminPassword = value ?? string.Empty;
                _hasPendingSqlAdminPassword = true;
                // Clears the legacy ciphertext in memory at once, so the next Save never writes
                // the old password back to the file.
                _sqlConfig.Set(sAdminPass, string.Empty);
            }
        }

        /// <summary>
        /// Holds the transaction mutex for the whole migration, including the Save at its end; the
        /// nested acquisitions inside re-enter the same mutex on this thread.
        /// </summary>
        public bool MigrateSqlAdminPasswordToProtectedStore()
        {
            using (AcquireProtectedAdminTransaction())
            {
                return MigrateSqlAdminPasswordToProtectedStoreCore();
            }
        }

        private bool MigrateSqlAdminPasswordToProtectedStoreCore()
        {
            // Read before the store is checked, because the branches below clear this key in
            // memory.
            string legacyCipherText = _sqlConfig.Get(sAdminPass, "");
            string protectedPassword;
            bool protectedStoreAuthoritative;
            // The store already holds a password: the legacy copy is cleared and the file saved,
            // which makes the method safe to call repeatedly.
            if (TryReadProtectedAdminPassword(
                    out protectedPassword, out protectedStoreAuthoritative))
            {
                _sqlConfig.Set(sAdminPass, string.Empty);
                Save();
                return true;
            }
            // A key that exists but cannot be read is not overwritten; returning false leaves both
            // the store and the file as they were.
            if (protectedStoreAuthoritative)
            {
                return false;
            }

            // No legacy password: an empty committed value is written so the key exists, and later
            // reads stop consulting the file.
            if (string.IsNullOrEmpty(legacyCipherText))
            {
                WriteProtectedAdminPassword(string.Empty);
                Save();
                return true;
            }

            string plainText;
            // Ciphertext that neither helper can decrypt is left in the file, and nothing is
            // written to the store.
            if (!RijndaelEnhancedFips.TryQuickDecrypt(
                    legacyCipherText, passPhrase, initVector, out plainText) &&
                !RijndaelEnhanced.TryQuickDecrypt(
                    legacyCipherText, passPhrase, initVector, out plainText))
            {
                return false;
            }

            // The registry write happens before the file is saved without its ciphertext, so a
            // failure between the two steps leaves the password in at least one place.
            WriteProtectedAdminPassword(plainText);
            _sqlConfig.Set(sAdminPass, string.Empty);
            Save();
            return true;
        }

        /// <summary>
        /// Picks the 64-bit registry view on a 64-bit OS whatever the process bitness, so 32-bit
        /// and 64-bit processes read and write the same key.
        /// </summary>
        private static RegistryView ProtectedRegistryView
        {
            get
            {
                return Environment.Is64BitOperatingSystem ?
                    RegistryView.Registry64 :
                    RegistryView.Registry32;
            }
        }

        /// <summary>
        /// Mutex-holding wrapper around TryReadProtectedAdminPasswordCore. Access errors from
        /// creating or waiting on the mutex mark the store authoritative, so callers never fall
        /// back to the legacy file value; a TimeoutException is not caught.
        /// </summary>
        private static bool TryReadProtectedAdminPassword(
            out string password,
            out bool protectedStoreAuthoritative)
        {
            password = string.Empty;
            protectedStoreAuthoritative = false;

            try
            {
                using (AcquireProtectedAdminTransaction())
                {
                    return TryReadProtectedAdminPasswordCore(
                        out password, out protectedStoreAuthoritative);
                }
            }
            catch (System.UnauthorizedAccessException)
            {
                // Fail closed. Existing legacy ciphertext cannot be trusted when
                // the protected store itself is limited or locked.
                protectedStoreAuthoritative = true;
                // Returning false with the authoritative flag set tells SqlAdminPass to return an
                // empty string and SaveCore to refuse to write.
                return false;
            }
            catch (System.Security.SecurityException)
            {
                protectedStoreAuthoritative = true;
                return false;
            }
        }

        /// <summary>
        /// Returns true with the password when the key, its ACL, any pending pair and the committed
        /// value all check out. The authoritative flag is false only when the key does not exist,
        /// which is the one case where callers may use the legacy file value.
        /// </summary>
        private static bool TryReadProtectedAdminPasswordCore(
            out string password,
            out bool protectedStoreAuthoritative)
        {
            password = string.Empty;
            protectedStoreAuthoritative = false;

            try
            {
                // Opened with SetValue as well as query rights, because settling a pending pair
                // may write or delete values during a read.
                using (RegistryKey baseKey = RegistryKey.OpenBaseKey(
                    RegistryHive.LocalMachine, ProtectedRegistryView))
                using (RegistryKey key = baseKey.OpenSubKey(
                    protectedAdminRegistryPath,
                    RegistryKeyPermissionCheck.ReadWriteSubTree,
                    System.Security.AccessControl.RegistryRights.QueryValues
                        | System.Security.AccessControl.RegistryRights.SetValue
                        | System.Security.AccessControl.RegistryRights.ReadPermissions))
                {
                    // No key: the store has never been created on this machine, and the flag stays
                    // false.
                    if (key == null)
                    {
                        return false;
                    }

                    // From here on any failure returns false with the flag set, including an ACL
                    // that fails the check, a missing committed value and a DPAPI error.
                    protectedStoreAuthoritative = true;
                    System.Security.AccessControl.RegistrySecurity security =
                        key.GetAccessControl(
                            System.Security.AccessControl.AccessControlSections.Access
                            | System.Security.AccessControl.AccessControlSections.Owner);
                    // The ACL is checked before any value is trusted, so values under a key with
                    // other owners or grants are never decrypted.
                    if (!IsProtectedAdminRegistryAclSafe(security))
                    {
                        return false;
                    }
                    // Settles an interrupted commit first, so the committed value read below
                    // already reflects it.
                    if (!RecoverPendingProtectedAdminPassword(key))
                    {
                        return false;
                    }

                    // GetValueKind throws IOException when the value is missing; that exception is
                    // caught below and counts as an authoritative failure.
                    if (key.GetValueKind(protectedAdminRegistryValue)
                            != RegistryValueKind.Binary)
                    {
                        return false;
                    }

                    byte[] protectedValue = key.GetValue(
                        protectedAdminRegistryValue,
                        null,
                        RegistryValueOptions.DoNotExpandEnvironmentNames) as byte[];
                    if (protectedValue == null || protectedValue.Length == 0)
                    {
                        return false;
                    }

                    // Machine-scope DPAPI: any account on this machine can unprotect the blob if
                    // it supplies the same entropy bytes.
                    byte[] plainBytes = ProtectedData.Unprotect(
                        protectedValue,
                        protectedAdminEntropy,
                        DataProtectionScope.LocalMachine);
                    try
                    {
                        // The decoder is created with throwOnInvalidBytes true, so bytes that are
                        // not valid UTF-8 raise DecoderFallbackException instead of being replaced
                        // silently.
                        password = new System.Text.UTF8Encoding(
                            false, true).GetString(plainBytes);
                    }
                    finally
                    {
                        // Clears the decrypted bytes even when decoding throws; the resulting
                        // string itself cannot be cleared.
                        Array.Clear(plainBytes, 0, plainBytes.Length);
                    }
                    return true;
                }
            }
            catch (System.UnauthorizedAccessException)
            {
                // Fail closed. Existing legacy ciphertext cannot be trusted when
                // the protected store itself is limited or locked.
                protectedStoreAuthoritative = true;
                return false;
            }
            catch (System.Security.SecurityException)
            {
                protectedStoreAuthoritative = true;
                return false;
            }
            catch (System.Security.Cryptography.CryptographicException)
            {
                protectedStoreAuthoritative = true;
                return false;
            }
            catch (System.Text.DecoderFallbackException)
            {
                protectedStoreAuthoritative = true;
                return false;
            }
            catch (System.IO.IOException)
            {
                protectedStoreAuthoritative = true;
                return false;
            }
        }

        /// <summary>
        /// Finishes or discards a commit left behind by SaveCore. If the file on disk hashes to the
        /// recorded target, the file write completed and the pending password is promoted;
        /// otherwise it is dropped and the committed value stays. The pending pair is gone
        /// afterwards in every case.
        /// </summary>
        private static bool RecoverPendingProtectedAdminPassword(RegistryKey key)
        {
            string[] names = key.GetValueNames();
            bool hasPassword = Array.IndexOf(
                names, protectedAdminPendingRegistryValue) >= 0;
            bool hasHash = Array.IndexOf(
                names, protectedAdminPendingHashRegistryValue) >= 0;
            // Neither value present: no interrupted commit to settle.
            if (!hasPassword && !hasHash)
            {
                return true;
            }

            // A lone value, or values of the wrong kind, cannot be matched to a file, so both are
            // deleted.
            if (!hasPassword || !hasHash ||
                key.GetValueKind(protectedAdminPendingRegistryValue)
                    != RegistryValueKind.Binary ||
                key.GetValueKind(protectedAdminPendingHashRegistryValue)
                    != RegistryValueKind.String)
            {
                AbandonPendingProtectedAdminPassword(key);
                return true;
            }

            byte[] pendingValue = key.GetValue(
                protectedAdminPendingRegistryValue,
                null,
                RegistryValueOptions.DoNotExpandEnvironmentNames) as byte[];
            string targetHash = key.GetValue(
                protectedAdminPendingHashRegistryValue,
                null,
                RegistryValueOptions.DoNotExpandEnvironmentNames) as string;
            // An empty blob or a hash that is not 64 hex characters is treated like a damaged pair
            // and deleted.
            if (pendingValue == null || pendingValue.Length == 0 ||
                !IsSha256Hex(targetHash))
            {
                AbandonPendingProtectedAdminPassword(key);
                return true;
            }

            // Returns null when the file is missing, too large or unreadable; null never equals a
            // valid hash, so the pending value is then discarded.
            string currentHash = TryComputeFileSha256Hex(
                TheSystem.ConnectionInfoFilePath);
            if (string.Equals(currentHash, targetHash,
                    StringComparison.OrdinalIgnoreCase))
            {
                // The comparison ignores case, so an uppercase hash from ComputeSha256Hex matches
                // even if the stored string is lowercase.
                key.SetValue(protectedAdminRegistryValue, pendingValue,
                    RegistryValueKind.Binary);
            }
            // Removing the pair after promoting keeps recovery from running twice for the same
            // commit.
            AbandonPendingProtectedAdminPassword(key);
            key.Flush();
            return true;
        }

        private static void AbandonPendingProtectedAdminPassword(RegistryKey key)
        {
            key.DeleteValue(protectedAdminPendingRegistryValue, false);
            key.DeleteValue(protectedAdminPendingHashRegistryValue, false);
        }

        /// <summary>
        /// Writes the committed value directly under its own mutex acquisition; the mutex re-enters
        /// when SaveCore already holds it.
        /// </summary>
        private static void WriteProtectedAdminPassword(string password)
        {
            using (AcquireProtectedAdminTransaction())
            {
                WriteProtectedAdminPasswordCore(password, null, false);
            }
        }

        /// <summary>
        /// The hash is checked before anything is written, so a pending password is never stored
        /// without a hash that recovery can use.
        /// </summary>
        private static void WritePendingProtectedAdminPassword(
            string password, string targetXmlSha256)
        {
            if (!IsSha256Hex(targetXmlSha256))
            {
                throw new System.ArgumentException(
                    "The target XML hash is invalid.", "targetXmlSha256");
            }
            WriteProtectedAdminPasswordCore(
                password, targetXmlSha256, true);
        }

        /// <summary>
        /// Makes sure the key exists with the expected owner and ACL, then writes either the
        /// committed value or the pending pair. The pending flag decides which.
        /// </summary>
        private static void WriteProtectedAdminPasswordCore(
            string password, string targetXmlSha256, bool pending)
        {
            // Owner used when the key has to be created; replaced below by the key's own owner
            // when the existing ACL passes the check.
            SecurityIdentifier owner =
                ContentCentral.MachineSecurity.MachineProtectedStoreSecurity
                    .GetTrustedCurrentOwner();
            using (RegistryKey baseKey = RegistryKey.OpenBaseKey(
                RegistryHive.LocalMachine, ProtectedRegistryView))
            {
                bool exists = false;
                bool ownershipRepairRequired = false;

                using (RegistryKey readKey = baseKey.OpenSubKey(
                    protectedAdminRegistryPath,
                    RegistryKeyPermissionCheck.ReadSubTree,
                    System.Security.AccessControl.RegistryRights.QueryValues
                        | System.Security.AccessControl.RegistryRights.ReadPermissions))
                {
                    // A missing key is not an error here; it is created further down.
                    if (readKey != null)
                    {
                        exists = true;
                        System.Security.AccessControl.RegistrySecurity security =
                            readKey.GetAccessControl(
                                System.Security.AccessControl.AccessControlSections.Access
                                | System.Security.AccessControl.AccessControlSections.Owner);
                        ownershipRepairRequired =
                            !IsProtectedAdminRegistryAclSafe(security);
                        // Keeps the existing owner so that rewriting a value does not change who
                        // owns the key.
                        if (!ownershipRepairRequired)
                        {
                            owner = (SecurityIdentifier)
                                security.GetOwner(typeof(SecurityIdentifier));
                        }
                    }
                }

                // A key whose ACL fails the check is deleted with all its values, including any
                // committed or pending password, and then recreated.
                if (ownershipRepairRequired)
                {
                    baseKey.DeleteSubKeyTree(protectedAdminRegistryPath, false);
                    exists = false;
                }

                // CreateSubKey applies createAcl only when the key is new, which is why the
                // failing key was deleted first.
                if (!exists)
                {
                    System.Security.AccessControl.RegistrySecurity createAcl =
                        CreateProtectedAdminRegistrySecurity(owner);
                    using (RegistryKey created = baseKey.CreateSubKey(
                        protectedAdminRegistryPath,
                        RegistryKeyPermissionCheck.ReadWriteSubTree,
                        createAcl))
                    {
                        if (created == null)
                        {
                            throw new System.UnauthorizedAccessException(
                                "The protected SQL administrator credential store is unavailable.");
                        }
                    }
                }

                System.Security.AccessControl.RegistryRights accessRights =
                    System.Security.AccessControl.RegistryRights.QueryValues
                    | System.Security.AccessControl.RegistryRights.SetValue
                    | System.Security.AccessControl.RegistryRights.ReadPermissions;
                // Reopened with limited rights, because the handle returned by CreateSubKey was
                // disposed right after creation.
                using (RegistryKey key = baseKey.OpenSubKey(
                    protectedAdminRegistryPath,
                    RegistryKeyPermissionCheck.ReadWriteSubTree,
                    accessRights))
                {
                    if (key == null)
                    {
                        throw new System.UnauthorizedAccessException(
                            "The protected SQL administrator credential store is unavailable.");
                    }

                    System.Security.AccessControl.RegistrySecurity acl =
                        key.GetAccessControl(
                            System.Security.AccessControl.AccessControlSections.Access
                            | System.Security.AccessControl.AccessControlSections.Owner);
                    // Checked again after creation, so that write access is used only on a key
                    // that passed the ACL check.
                    if (!IsProtectedAdminRegistryAclSafe(acl))
                    {
                        throw new System.UnauthorizedAccessException(
                            "The protected SQL administrator credential ACL is unsafe.");
                    }

                    // A null password is stored as empty, matching the SqlAdminPass setter.
                    byte[] plainBytes = System.Text.Encoding.UTF8.GetBytes(
                        password ?? string.Empty);
                    try
                    {
                        // Uses the same entropy and scope that TryReadProtectedAdminPasswordCore
                        // passes to Unprotect; the two have to match.
                        byte[] protectedValue = ProtectedData.Protect(
                            plainBytes, protectedAdminEntropy,
                            DataProtectionScope.LocalMachine);
                        // The pending branch leaves the committed value alone, so a crash before
                        // promotion keeps the previous password readable.
                        if (pending)
                        {
                            key.SetValue(protectedAdminPendingRegistryValue,
                                protectedValue, RegistryValueKind.Binary);
                            key.SetValue(protectedAdminPendingHashRegistryValue,
                                targetXmlSha256, RegistryValueKind.String);
                        }
                        else
                        {
                            key.SetValue(protectedAdminRegistryValue,
                                protectedValue, RegistryValueKind.Binary);
                        }
                        // Flush asks for the values to be written to disk before the file
                        // replacement that follows in SaveCore.
                        key.Flush();
                    }
                    finally
                    {
                        Array.Clear(plainBytes, 0, plainBytes.Length);
                    }
                }
            }
        }

        /// <summary>
        /// Second phase of a commit, run after the file has been replaced. The file must hash to
        /// the value the pending pair was written for, and recovery then copies the pending
        /// password into the committed value.
        /// </summary>
        private static void PromotePendingProtectedAdminPassword(
            string expectedXmlSha256)
        {
            using (RegistryKey baseKey = RegistryKey.OpenBaseKey(
                RegistryHive.LocalMachine, ProtectedRegistryView))
            using (RegistryKey key = baseKey.OpenSubKey(
                protectedAdminRegistryPath,
                RegistryKeyPermissionCheck.ReadWriteSubTree,
                System.Security.AccessControl.RegistryRights.QueryValues |
                System.Security.AccessControl.RegistryRights.SetValue |
                System.Security.AccessControl.RegistryRights.ReadPermissions))
            {
                if (key == null)
                {
                    throw new System.UnauthorizedAccessException(
                        "The protected SQL administrator credential store is unavailable.");
                }

                System.Security.AccessControl.RegistrySecurity acl =
                    key.GetAccessControl(
                        System.Security.AccessControl.AccessControlSections.Access
                        | System.Security.AccessControl.AccessControlSections.Owner);
                if (!IsProtectedAdminRegistryAclSafe(acl))
                {
                    throw new System.UnauthorizedAccessException(
                        "The protected SQL administrator credential ACL is unsafe.");
                }

                string currentHash =
                    TryComputeFileSha256Hex(TheSystem.ConnectionInfoFilePath);
                // On a hash mismatch the || short-circuits, so recovery is not called here and the
                // pending pair stays until the next read discards it.
                if (!string.Equals(
                        currentHash, expectedXmlSha256,
                        StringComparison.OrdinalIgnoreCase) ||
                    !RecoverPendingProtectedAdminPassword(key))
                {
                    throw new System.IO.IOException(
                        "The protected SQL administrator credential transaction did not commit.");
                }
                key.Flush();
            }
        }

        /// <summary>
        /// Opens or creates the machine-wide mutex and waits up to 30 seconds for it. The returned
        /// object releases it on Dispose, so callers wrap each transaction in a using block.
        /// </summary>
        private static IDisposable AcquireProtectedAdminTransaction()
        {
            System.Security.AccessControl.MutexSecurity security =
                new System.Security.AccessControl.MutexSecurity();
            // Protects the ACL from inheritance and drops inherited rules, leaving only the two
            // grants below. A process that is neither LocalSystem nor an Administrators member is
            // then refused access to the mutex.
            security.SetAccessRuleProtection(true, false);
            security.AddAccessRule(
                new System.Security.AccessControl.MutexAccessRule(
                    ContentCentral.MachineSecurity.MachineProtectedStoreSecurity.LocalSystem,
                    System.Security.AccessControl.MutexRights.FullControl,
                    System.Security.AccessControl.AccessControlType.Allow));
            security.AddAccessRule(
                new System.Security.AccessControl.MutexAccessRule(
                    ContentCentral.MachineSecurity.MachineProtectedStoreSecurity.Administrators,
                    System.Security.AccessControl.MutexRights.FullControl,
                    System.Security.AccessControl.AccessControlType.Allow));
            bool created;
            // The security argument takes effect only when this call creates the mutex; an
            // existing mutex keeps its current ACL.
            Mutex mutex = new Mutex(
                false, protectedAdminTransactionMutexName, out created, security);
            bool acquired = false;
            try
            {
                try
                {
                    // AbandonedMutexException means the previous owner exited while holding the
                    // mutex; this thread still acquires it.
                    acquired = mutex.WaitOne(TimeSpan.FromSeconds(30));
                }
                catch (AbandonedMutexException)
                {
                    // The previous owner terminated; ownership passes to us.
                    acquired = true;
                }
                if (!acquired)
                {
                    throw new TimeoutException(
                        "The ConnectionInfo transaction is busy.");
                }
                // After this point the mutex is owned, and disposing the releaser is the only
                // place it is released.
                return new MutexReleaser(mutex);
            }
            catch
            {
                // Disposes the handle only when the wait failed; once acquired, the mutex belongs
                // to the returned releaser.
                if (!acquired)
                {
                    mutex.Dispose();
                }
                throw;
            }
        }

        /// <summary>
        /// Accepts exactly 64 hex digits in either case, the length of a SHA-256 digest written as
        /// text.
        /// </summary>
        private static bool IsSha256Hex(string value)
        {
            if (string.IsNullOrEmpty(value) || value.Length != 64)
            {
                return false;
            }
            foreach (char character in value)
            {
                if (!((character >= '0' && character <= '9') ||
                      (character >= 'a' && character <= 'f') ||
                      (character >= 'A' && character <= 'F')))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns 64 uppercase hex characters, two ("X2") for each of the 32 digest bytes.
        /// </summary>
        private static string ComputeSha256Hex(byte[] value)
        {
            using (System.Security.Cryptography.SHA256 hash =
                System.Security.Cryptography.SHA256.Create())
            {
                byte[] digest = hash.ComputeHash(value);
                System.Text.StringBuilder text =
                    new System.Text.StringBuilder(digest.Length * 2);
                foreach (byte b in digest)
                {
                    text.Append(b.ToString("X2"));
                }
                return text.ToString();
            }
        }

        /// <summary>
        /// Hashes the file contents in the same uppercase format as ComputeSha256Hex, so the hash
        /// of a file written from a byte array equals that array's hash.
        /// </summary>
        private static string TryComputeFileSha256Hex(string path)
        {
            try
            {
                FileInfo info = new FileInfo(path);
                // The size check stops hashing of an unexpectedly large file; null then reads as
                // "does not match" to every caller.
                if (!info.Exists || info.Length < 0L ||
                    info.Length > maximumConnectionInfoBytes)
                {
                    return null;
                }
                using (FileStream file = new FileStream(path,
                           FileMode.Open, FileAccess.Read, FileShare.Read))
                using (System.Security.Cryptography.SHA256 hash =
                    System.Security.Cryptography.SHA256.Create())
                {
                    byte[] digest = hash.ComputeHash(file);
                    System.Text.StringBuilder text =
                        new System.Text.StringBuilder(digest.Length * 2);
                    foreach (byte b in digest)
                    {
                        text.Append(b.ToString("X2"));
                    }
                    return text.ToString();
                }
            }
            catch (IOException)
            {
                return null;
            }
            catch (UnauthorizedAccessException)
            {
                return null;
            }
        }

        /// <summary>
        /// Builds the ACL for a new key: the owner, plus full control for LocalSystem and
        /// Administrators only, with no inheritance. This matches exactly what
        /// IsProtectedAdminRegistryAclSafe accepts.
        /// </summary>
        private static System.Security.AccessControl.RegistrySecurity
            CreateProtectedAdminRegistrySecurity(SecurityIdentifier owner)
        {
            if (!ContentCentral.MachineSecurity.MachineProtectedStoreSecurity
                    .IsTrustedOwner(owner))
            {
                throw new System.UnauthorizedAccessException(
                    "The protected SQL administrator credential owner is unsafe.");
            }

            System.Security.AccessControl.RegistrySecurity security =
                new System.Security.AccessControl.RegistrySecurity();
            // Protecting the rules blocks inheritance from parent keys and drops any inherited
            // entries.
            security.SetAccessRuleProtection(true, false);
            security.SetOwner(owner);
            security.AddAccessRule(new System.Security.AccessControl.RegistryAccessRule(
                ContentCentral.MachineSecurity.MachineProtectedStoreSecurity
                    .LocalSystem,
                System.Security.AccessControl.RegistryRights.FullControl,
                System.Security.AccessControl.InheritanceFlags.None,
                System.Security.AccessControl.PropagationFlags.None,
                System.Security.AccessControl.AccessControlType.Allow));
            security.AddAccessRule(new System.Security.AccessControl.RegistryAccessRule(
                ContentCentral.MachineSecurity.MachineProtectedStoreSecurity
                    .Administrators,
                System.Security.AccessControl.RegistryRights.FullControl,
                System.Security.AccessControl.InheritanceFlags.None,
                System.Security.AccessControl.PropagationFlags.None,
                System.Security.AccessControl.AccessControlType.Allow));
            return security;
        }

        /// <summary>
        /// Accepts only a protected ACL whose owner passes IsTrustedOwner and that holds exactly
        /// two rules: explicit Allow FullControl with no inheritance or propagation, one for
        /// LocalSystem and one for Administrators.
        /// </summary>
        private static bool IsProtectedAdminRegistryAclSafe(
            System.Security.AccessControl.RegistrySecurity security)
        {
            // A null descriptor fails at once, as does one that still inherits rules from its
            // parent.
            if (security == null || !security.AreAccessRulesProtected ||
                !ContentCentral.MachineSecurity.MachineProtectedStoreSecurity
                    .IsTrustedOwner(
                        security.GetOwner(typeof(SecurityIdentifier))))
            {
                return false;
            }

            bool hasSystem = false;
            bool hasAdministrators = false;
            int ruleCount = 0;
            // Explicit and inherited rules are both listed, so an inherited entry is seen and
            // rejected.
            foreach (System.Security.AccessControl.RegistryAccessRule rule in
                     security.GetAccessRules(true, true, typeof(SecurityIdentifier)))
            {
                ruleCount++;
                SecurityIdentifier identity = rule.IdentityReference
                    as SecurityIdentifier;
                // Any deny rule, any partial-rights grant or any inheritable rule fails the whole
                // ACL.
                if (rule.IsInherited ||
                    rule.AccessControlType !=
                        System.Security.AccessControl.AccessControlType.Allow ||
                    identity == null ||
                    rule.InheritanceFlags !=
                        System.Security.AccessControl.InheritanceFlags.None ||
                    rule.PropagationFlags !=
                        System.Security.AccessControl.PropagationFlags.None ||
                    rule.RegistryRights !=
                        System.Security.AccessControl.RegistryRights.FullControl)
                {
                    return false;
                }

                if (identity.Equals(
                        ContentCentral.MachineSecurity.MachineProtectedStoreSecurity
                            .LocalSystem))
                {
                    hasSystem = true;
                }
                else if (identity.Equals(
                        ContentCentral.MachineSecurity.MachineProtectedStoreSecurity
                            .Administrators))
                {
                    hasAdministrators = true;
                }
                else
                {
                    return false;
                }
            }
            // The count check rejects duplicates. Two LocalSystem rules give ruleCount 2 but leave
            // hasAdministrators false, so the ACL fails.
            return ruleCount == 2 && hasSystem && hasAdministrators;
        }

        #region sqlUser

        public string SqlUserAuthType
        {
            get { return _sqlConfig.Get(sUserAuthType, SQLAuthenticationType.Windows.ToString()); }
            set { _sqlConfig.Set(sUserAuthType, value); }
        }

        public string SqlUserName
        {
            get { return _sqlConfig.Get(sUserName, ""); }
            set { _sqlConfig.Set(sUserName, value); }
        }

        /// <summary>
        /// Unlike the admin password, the user password is kept in the file as ciphertext and never
        /// touches the registry store.
        /// </summary>
        public string SqlUserPass
        {
            get
            {
                string cipherText = _sqlConfig.Get(sUserPass, "");
                if (string.IsNullOrEmpty(cipherText))
                    return string.Empty;
                string plainText;
                if (RijndaelEnhancedFips.TryQuickDecrypt(
                    cipherText, passPhrase, initVector, out plainText))
                    return plainText;
                if (RijndaelEnhanced.TryQuickDecrypt(
                    cipherText, passPhrase, initVector, out plainText))
                    return plainText;
                return string.Empty;
            }
            // Always written with the FIPS helper; reads still accept ciphertext produced by the
            // older helper.
            set { _sqlConfig.Set(sUserPass, RijndaelEnhancedFips.QuickEncrypt(value, passPhrase, initVector)); }
        }
        #endregion

        #region EntitySpaces

        public string EsName
        {
            get { return _esConfig.Get(sEsName, "ContentCentral"); }
            set { _esConfig.Set(sEsName, value); }
        }

        public string EsProviderMetadataKey
        {
            get { return _esConfig.Get(sEsProviderMetadataKey, "esDefault"); }
            set { _esConfig.Set(sEsProviderMetadataKey, value); }
        }

        public string EsSqlAccessType
        {
            get { return _esConfig.Get(sEsSqlAccessType, EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL.ToString()); }
            set { _esConfig.Set(sEsSqlAccessType, value); }
        }

        public string EsProvider
        {
            get { return _esConfig.Get(sEsProvider, "EntitySpaces.SqlClientProvider"); }
            set { _esConfig.Set(sEsProvider, value); }
        }

        public string EsProviderClass
        {
            get { return _esConfig.Get(sEsProviderClass, "DataProvider"); }
            set { _esConfig.Set(sEsProviderClass, value); }
        }

        public string EsDatabaseVersion
        {
            get { return _esConfig.Get(sEsDatabaseVersion, "2005"); }
            set { _esConfig.Set(sEsDatabaseVersion, value); }
        }

        /// <summary>
        /// Falls back to 120 when the key is missing.
        /// </summary>
        public int EsCommandTimeout
        {
            get { return _esConfig.GetInt(sEsCommandTimeout, 120); }
            set { _esConfig.Set(sEsCommandTimeout, value); }
        }
        #endregion
        #endregion
        #endregion

        /// <summary>
        /// Creates the directory and an empty XML document when the file is missing, then replaces
        /// the in-memory source with the file's contents. Load does not take the transaction mutex
        /// and does not touch the registry store.
        /// </summary>
        public void Load()
        {
            // If file does not exist...
            if (!File.Exists(_configPath))
            {
                // Make sure the directory exists
                string dir = FilePath.GetDirectory(_configPath);
                // Creating the directory first avoids a DirectoryNotFoundException from the
                // FileStream below.
                if (!Directory.Exists(dir))
                    Directory.CreateDirectory(dir);

                // Then create the file with default props set
                using (FileStream s = new FileStream(_configPath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite))
                {
                    // A new, empty source is saved, so a first Load yields an empty document and
                    // every property returns its default.
                    XmlConfigSource defaultSource = new XmlConfigSource();
                    defaultSource.Save(s);
                }
            }

            // Read the Xml file into memory
            using (FileStream s = new FileStream(_configPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                // Unlike the stream constructor, this reader is created with default
                // XmlReaderSettings.
                XmlReader reader = XmlReader.Create(s);

                _configSource = new XmlConfigSource(reader);
                reader.Close();
            }
        }

        /// <summary>
        /// Serializes saves and password commits across processes by holding the transaction mutex
        /// for the whole SaveCore sequence.
        /// </summary>
        public void Save()
        {
            using (AcquireProtectedAdminTransaction())
            {
                SaveCore();
            }
        }

        /// <summary>
        /// Runs the commit in order: check the store, strip the admin password from the XML,
        /// serialize and hash it, write the pending password, replace the file, promote. A crash
        /// after the file replacement is finished by the next read through
        /// RecoverPendingProtectedAdminPassword.
        /// </summary>
        private void SaveCore()
        {
            string protectedPassword;
            bool protectedStoreAuthoritative;
            bool protectedPasswordExists =
                TryReadProtectedAdminPasswordCore(
                    out protectedPassword, out protectedStoreAuthoritative);
            // An existing but unreadable store is an error here, so a save never overwrites a key
            // it could not verify.
            if (!protectedPasswordExists && protectedStoreAuthoritative)
            {
                // A damaged authoritative store must not be silently replaced.
                throw new System.UnauthorizedAccessException(
                    "The protected SQL administrator credential store is invalid.");
            }
            // Once the store holds a password or one is pending, the file copy is blanked so the
            // password is kept in only one place.
            if (protectedPasswordExists || _hasPendingSqlAdminPassword)
            {
                // The protected store holds the password; keep it out of the file.
                _sqlConfig.Set(sAdminPass, string.Empty);
            }

            byte[] configBytes;
            // The XML is built in memory first, so the exact bytes that are hashed are the bytes
            // written to disk.
            using (MemoryStream buffer = new MemoryStream())
            {
                _configSource.Save(buffer);
                configBytes = buffer.ToArray();
            }
            // Rejects output over 16,777,216 bytes, the same cap ReadRuntimeSettings and
            // TryComputeFileSha256Hex apply.
            if (configBytes.Length > maximumConnectionInfoBytes)
            {
                throw new System.IO.IOException(
                    "ConnectionInfo.xml exceeds the safe size limit.");
            }
            // This hash ties the pending password to this exact file content; recovery promotes
            // the password only when the file on disk hashes the same.
            string targetXmlSha256 = ComputeSha256Hex(configBytes);

            // Only an unsaved SqlAdminPass assignment goes through the two-phase commit; other
            // setting changes just replace the file.
            if (_hasPendingSqlAdminPassword)
            {
                string currentProtected;
                bool currentAuthoritative;
                bool currentExists = TryReadProtectedAdminPasswordCore(
                    out currentProtected, out currentAuthoritative);
                // The store is read again just before writing, since the check at the top may have
                // returned false because no key existed.
                if (!currentExists)
                {
                    if (currentAuthoritative)
                    {
                        throw new System.UnauthorizedAccessException(
                            "The protected SQL administrator credential store is invalid.");
                    }
                    // Gives a new key a committed value first, the password that was effective
                    // before the change, so a discarded pending value leaves a known password
                    // behind.
                    WriteProtectedAdminPassword(
                        _protectedAdminPasswordBaseline ?? string.Empty);
                }
                // Phase one: the new password is stored next to the hash of the file it belongs
                // to, and the committed value is left as it was.
                WritePendingProtectedAdminPassword(
                    _pendingSqlAdminPassword ?? string.Empty, targetXmlSha256);
            }
            // If this throws, the file keeps its old content, and the next read discards the
            // pending value because the hashes differ.
            WriteConnectionInfoAtomically(_configPath, configBytes);

            // Phase two: the file now matches the recorded hash, so the pending password becomes
            // the committed one.
            if (_hasPendingSqlAdminPassword)
            {
                PromotePendingProtectedAdminPassword(
                    targetXmlSha256);
            }
            // Pending state is cleared only after every step succeeds; if a step throws, the
            // pending password and baseline stay set and a later Save retries the commit.
            _pendingSqlAdminPassword = null;
            _protectedAdminPasswordBaseline = null;
            _hasPendingSqlAdminPassword = false;
        }

        /// <summary>
        /// Writes a temporary file in the same directory, gives it the access rules of the file it
        /// replaces, swaps it into place, then checks the owner and access rules of the result.
        /// Throws if the result does not match.
        /// </summary>
        private static void WriteConnectionInfoAtomically(string path, byte[] value)
        {
            string directory = System.IO.Path.GetDirectoryName(path);
            if (string.IsNullOrEmpty(directory))
            {
                throw new System.IO.IOException(
                    "The ConnectionInfo.xml directory is invalid.");
            }
            if (!System.IO.Directory.Exists(directory))
            {
                System.IO.Directory.CreateDirectory(directory);
            }

            // A random name ("N" gives 32 hex digits) in the same directory keeps the later
            // Replace or Move on one volume, and CreateNew refuses to reuse an existing file.
            string tempPath = System.IO.Path.Combine(
                directory,
                ".ConnectionInfo." + System.Guid.NewGuid().ToString("N") + ".tmp");
            bool replaceExisting = System.IO.File.Exists(path);
            System.Security.AccessControl.FileSecurity tempSecurity = null;
            string expectedSddl = null;
            // The existing file's access rules are captured before writing, so the replacement
            // keeps the same rules under a new owner.
            if (replaceExisting)
            {
                tempSecurity = System.IO.File.GetAccessControl(
                    path,
                    System.Security.AccessControl.AccessControlSections.Access);
                // Keep the existing access rules but set a trusted owner.
                tempSecurity.SetOwner(
                    ContentCentral.MachineSecurity.MachineProtectedStoreSecurity
                        .GetTrustedCurrentOwner());
                expectedSddl = tempSecurity.GetSecurityDescriptorSddlForm(
                    System.Security.AccessControl.AccessControlSections.Access);
            }
            try
            {
                // WriteThrough together with Flush(true) pushes the bytes to disk before the swap,
                // so the file is never replaced by partly written content.
                using (System.IO.FileStream stream = new System.IO.FileStream(
                    tempPath, System.IO.FileMode.CreateNew,
                    System.IO.FileAccess.Write, System.IO.FileShare.None,
                    4096, System.IO.FileOptions.WriteThrough))
                {
                    stream.Write(value, 0, value.Length);
                    stream.Flush(true);
                }

                // With no existing file, the temp file's default access rules are the ones
                // expected on the result.
                if (tempSecurity == null)
                {
                    tempSecurity = System.IO.File.GetAccessControl(
                        tempPath,
                        System.Security.AccessControl.AccessControlSections.Access);
                    tempSecurity.SetOwner(
                        ContentCentral.MachineSecurity.MachineProtectedStoreSecurity
                            .GetTrustedCurrentOwner());
                    expectedSddl = tempSecurity.GetSecurityDescriptorSddlForm(
                        System.Security.AccessControl.AccessControlSections.Access);
                }
                // The owner and rules are set on the temp file before it is swapped in, so the
                // file at the final path never carries other permissions.
                System.IO.File.SetAccessControl(tempPath, tempSecurity);
                // File.Replace with no backup path swaps the content into the existing file; Move
                // is used when there is no file yet.
                if (replaceExisting)
                {
                    System.IO.File.Replace(tempPath, path, null, false);
                }
                else
                {
                    System.IO.File.Move(tempPath, path);
                }

                System.Security.AccessControl.FileSecurity finalSecurity =
                    System.IO.File.GetAccessControl(
                        path,
                        System.Security.AccessControl.AccessControlSections.Access
                        | System.Security.AccessControl.AccessControlSections.Owner);
                // The result must have an owner that IsTrustedOwner accepts and access rules whose
                // SDDL is identical to the expected form. A mismatch throws even though the
                // replacement has already happened.
                if (!ContentCentral.MachineSecurity.MachineProtectedStoreSecurity
                        .IsTrustedOwner(
                            finalSecurity.GetOwner(typeof(System.Security.Principal.SecurityIdentifier))) ||
                    (expectedSddl != null &&
                     !string.Equals(
                        expectedSddl,
                        finalSecurity.GetSecurityDescriptorSddlForm(
                            System.Security.AccessControl.AccessControlSections.Access),
                        System.StringComparison.Ordinal)))
                {
                    throw new System.UnauthorizedAccessException(
                        "ConnectionInfo.xml replacement security could not be verified.");
                }
            }
            finally
            {
                // Removes the temp file if it is still there after a failure; errors here are
                // swallowed, so they cannot hide the original exception.
                try
                {
                    if (System.IO.File.Exists(tempPath))
                    {
                        System.IO.File.Delete(tempPath);
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Integrated security unless SqlAdminAuthType equals "SQL" exactly (the comparison is
        /// case-sensitive). Reading SqlAdminPass may take the transaction mutex and read the
        /// registry store.
        /// </summary>
        public SqlConnectionInfo GetAdminLoginInfo(bool includeDatabaseName)
        {
            SqlConnectionInfo connInfo = GetBaseLoginInfo(includeDatabaseName);
            connInfo.UseIntegratedSecurity = true;
            // With SQL authentication and an unreadable store, SqlAdminPass returns an empty
            // string, so the login carries an empty password instead of failing here.
            if (SqlAdminAuthType == SQLAuthenticationType.SQL.ToString())
            {
                connInfo.UseIntegratedSecurity = false;
                connInfo.UserName = SqlAdminName;
                connInfo.Password = SqlAdminPass;
            }
            return connInfo;
        }

        /// <summary>
        /// Same selection as GetAdminLoginInfo, using the user settings, whose password is
        /// decrypted from the file.
        /// </summary>
        public SqlConnectionInfo GetUserLoginInfo(bool includeDatabaseName)
        {
            SqlConnectionInfo connInfo = GetBaseLoginInfo(includeDatabaseName);
            connInfo.UseIntegratedSecurity = true;

            // Any value other than "SQL", including a differently cased "sql", keeps integrated
            // security.
            if (SqlUserAuthType == SQLAuthenticationType.SQL.ToString())
            {
                connInfo.UseIntegratedSecurity = false;
                connInfo.UserName = SqlUserName;
                connInfo.Password = SqlUserPass;
            }
            return connInfo;
        }

        /// <summary>
        /// Shared part of both logins: server name, optional port and optional database, with
        /// integrated security as the starting point.
        /// </summary>
        private SqlConnectionInfo GetBaseLoginInfo(bool includeDatabaseName)
        {
            SqlConnectionInfo connInfo = new SqlConnectionInfo();
            connInfo.ServerName = SqlServerName;
            // The port is appended in SQL Server's "server,port" form. For example, "db01" with
            // port 1433 becomes "db01,1433"; with port 0 the name stays "db01".
            if (SqlPort != 0)
                connInfo.ServerName += "," + SqlPort.ToString();
            if (includeDatabaseName)
                connInfo.DatabaseName = SqlDbName;
            connInfo.UseIntegratedSecurity = true;
            return connInfo;
        }

        /// <summary>
        /// Returned by AcquireProtectedAdminTransaction; its Dispose releases the mutex and then
        /// closes the handle.
        /// </summary>
        private sealed class MutexReleaser : IDisposable
        {
            private Mutex _mutex;

            public MutexReleaser(Mutex mutex)
            {
                _mutex = mutex;
            }

            public void Dispose()
            {
                // Swapping the field to null makes a second Dispose return early, so the mutex is
                // released only once.
                Mutex mutex = Interlocked.Exchange(ref _mutex, null);
                if (mutex == null)
                {
                    return;
                }
                try
                {
                    mutex.ReleaseMutex();
                }
                finally
                {
                    mutex.Dispose();
                }
            }
        }
    }
}
