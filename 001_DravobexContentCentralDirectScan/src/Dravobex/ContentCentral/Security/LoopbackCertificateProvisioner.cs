using System;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Microsoft.Win32;

namespace Dravobex.ContentCentral.Security
{
    public static class LoopbackCertificateProvisioner
    {
        /// <summary>
        /// Issuer text that keeps the older authority installed while any personal certificate's
        /// issuer contains it.
        /// </summary>
        private const string LegacyAuthorityCommonName = "Dravobex ServerAuth CA";
        /// <summary>
        /// Uppercase hex SHA-256 of the older authority's raw bytes, compared case-insensitively in
        /// RemoveLegacyAuthorityWhenUnused.
        /// </summary>
        private const string LegacyAuthoritySha256 =
            "432E76B9FB4F93D5A9876C1E858A390C2251CF0864E379109FDD88DDA2DD9BAF";

        /// <summary>
        /// Creates (if needed) a CA-anchored 127.0.0.1 loopback identity in the
        /// machine certificate stores. Existing identities are reused until they approach expiry.
        /// </summary>
        public static void Provision(string leafFriendlyName, string authorityCommonName)
        {
            if (string.IsNullOrWhiteSpace(leafFriendlyName))
                throw new ArgumentException("A leaf certificate friendly name is required.", nameof(leafFriendlyName));
            if (string.IsNullOrWhiteSpace(authorityCommonName))
                throw new ArgumentException("An authority common name is required.", nameof(authorityCommonName));

            // Subject and Issuer are compared to this exact string, so the common name must be
            // given as CreateAndInstall writes it.
            var authoritySubject = "CN=" + authorityCommonName;
            // The authority is searched with its common name as both subject and friendly name,
            // because CreateAndInstall labels it that way; either lookup may return null, which
            // IsReusable treats as not reusable.
            using (var leaf = FindExactCertificate(
                "127.0.0.1",
                leafFriendlyName,
                StoreLocation.LocalMachine,
                "My"))
            using (var authority = FindExactCertificate(
                authorityCommonName,
                authorityCommonName,
                StoreLocation.LocalMachine,
                "Root"))
            {
                if (!IsReusable(leaf, authority, authoritySubject))
                    CreateAndInstall(leafFriendlyName, authorityCommonName, authoritySubject);
            }

            // Both steps run on every call, including when the existing pair was kept.
            ConfigureFirefoxEnterpriseRoots();
            RemoveLegacyAuthorityWhenUnused();
        }

        /// <summary>
        /// Removes only the exact loopback leaf with the supplied friendly name.
        /// The trusted Root authority is retained while any personal certificate
        /// is still issued by it.
        /// </summary>
        public static void Remove(string leafFriendlyName, string authorityCommonName)
        {
            if (string.IsNullOrWhiteSpace(leafFriendlyName))
                throw new ArgumentException("A leaf certificate friendly name is required.", nameof(leafFriendlyName));
            if (string.IsNullOrWhiteSpace(authorityCommonName))
                throw new ArgumentException("An authority common name is required.", nameof(authorityCommonName));

            // The leaf's private key is deleted too, since the My entry was installed with a
            // persisted machine key.
            RemoveExactCertificates(
                "127.0.0.1", leafFriendlyName, StoreLocation.LocalMachine, "My", true);

            var authoritySubject = "CN=" + authorityCommonName;
            using (var personalStore = new X509Store("My", StoreLocation.LocalMachine))
            {
                personalStore.Open(OpenFlags.ReadOnly);
                // The issuer comparison is exact apart from case: any certificate in My issued by
                // this authority, such as one with another friendly name, keeps the authority
                // installed.
                if (personalStore.Certificates.Cast<X509Certificate2>().Any(
                    certificate => string.Equals(
                        certificate.Issuer,
                        authoritySubject,
                        StringComparison.OrdinalIgnoreCase)))
                    return;
            }

            // No key deletion here, because the Root entry was installed from a public-only
            // export.
            RemoveExactCertificates(
                authorityCommonName,
                authorityCommonName,
                StoreLocation.LocalMachine,
                "Root",
                false);
        }

        /// <summary>
        /// Accepts the pair only if every check passes: present leaf with private key, expected
        /// subject and issuer names, more than 30 days left on both, server-auth usage, the exact
        /// loopback names and a chain that builds through the found authority.
        /// </summary>
        private static bool IsReusable(
            X509Certificate2 leaf,
            X509Certificate2 authority,
            string authoritySubject)
        {
            if (leaf == null || authority == null || !leaf.HasPrivateKey) return false;
            if (!string.Equals(leaf.Subject, "CN=127.0.0.1", StringComparison.OrdinalIgnoreCase)) return false;
            if (!string.Equals(leaf.Issuer, authoritySubject, StringComparison.OrdinalIgnoreCase)) return false;
            if (!string.Equals(authority.Subject, authoritySubject, StringComparison.OrdinalIgnoreCase)) return false;
            // Example: a leaf whose NotAfter is 20 days away fails here and the whole pair is
            // regenerated.
            if (leaf.NotAfter.ToUniversalTime() <= DateTime.UtcNow.AddDays(30)) return false;
            if (authority.NotAfter.ToUniversalTime() <= DateTime.UtcNow.AddDays(30)) return false;
            if (!HasServerAuthenticationUsage(leaf) || !HasLoopbackSubjectAlternativeNames(leaf))
                return false;

            // HTTPS browsers validate a certificate path, not merely an issuer
            // name. NoFlag retains full signature/key-usage/BasicConstraints
            // validation while revocation checking is skipped.
            using (var chain = new X509Chain())
            {
                chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
                chain.ChainPolicy.VerificationFlags = X509VerificationFlags.NoFlag;
                // Build returns false when the path cannot reach a trusted root or a signature,
                // usage or constraint check fails.
                if (!chain.Build(leaf)) return false;
                // Confirms the built path passes through the authority that was looked up, not
                // another certificate carrying the same subject name.
                return chain.ChainElements.Cast<X509ChainElement>().Any(element =>
                    string.Equals(
                        element.Certificate.Thumbprint,
                        authority.Thumbprint,
                        StringComparison.OrdinalIgnoreCase));
            }
        }

        private static bool HasServerAuthenticationUsage(X509Certificate2 certificate)
        {
            // Scans every EKU extension and succeeds if any lists the TLS server-authentication
            // OID.
            return certificate.Extensions.OfType<X509EnhancedKeyUsageExtension>()
                .SelectMany(extension => extension.EnhancedKeyUsages.Cast<Oid>())
                .Any(oid => string.Equals(oid.Value, "1.3.6.1.5.5.7.3.1", StringComparison.Ordinal));
        }

        private static bool HasLoopbackSubjectAlternativeNames(X509Certificate2 certificate)
        {
            // Only the first subjectAltName extension is examined.
            var subjectAlternativeName = certificate.Extensions
                .Cast<X509Extension>()
                .FirstOrDefault(item =>
                    item.Oid != null
                    && item.Oid.Value == "2.5.29.17");
            if (subjectAlternativeName == null) return false;

            // Compare the full DER payload: its exact names, order, and byte
            // layout must match what this provider writes.
            byte[] expected = CreateLoopbackSubjectAlternativeName().RawData;
            return subjectAlternativeName.RawData.SequenceEqual(expected);
        }

        /// <summary>
        /// Builds a fresh authority and leaf on every call; the authority's private key exists only
        /// inside this method, so a later renewal always creates a new authority as well.
        /// </summary>
        private static void CreateAndInstall(
            string leafFriendlyName,
            string authorityCommonName,
            string authoritySubject)
        {
            // Both certificates start one day in the past, so a clock running slightly behind
            // still sees them as valid.
            var notBefore = DateTimeOffset.UtcNow.AddDays(-1);
            using (var authorityKey = RSA.Create())
            {
                authorityKey.KeySize = 3072;
                var authorityRequest = new CertificateRequest(
                    new X500DistinguishedName(authoritySubject),
                    authorityKey,
                    HashAlgorithmName.SHA256,
                    RSASignaturePadding.Pkcs1);
                // Marks the authority as a CA with no path-length limit, flagged critical.
                authorityRequest.CertificateExtensions.Add(
                    new X509BasicConstraintsExtension(true, false, 0, true));
                // Limits the authority key to signing certificates and CRLs.
                authorityRequest.CertificateExtensions.Add(new X509KeyUsageExtension(
                    X509KeyUsageFlags.KeyCertSign | X509KeyUsageFlags.CrlSign,
                    true));
                authorityRequest.CertificateExtensions.Add(
                    new X509SubjectKeyIdentifierExtension(authorityRequest.PublicKey, false));

                // Self-signed for ten years; only its public part is later stored in Root.
                using (var unboundAuthority = authorityRequest.CreateSelfSigned(
                    notBefore,
                    notBefore.AddYears(10)))
                using (var leafKey = RSA.Create())
                {
                    leafKey.KeySize = 2048;
                    var leafRequest = new CertificateRequest(
                        new X500DistinguishedName("CN=127.0.0.1"),
                        leafKey,
                        HashAlgorithmName.SHA256,
                        RSASignaturePadding.Pkcs1);
                    // Marks the leaf as not a CA, so it cannot sign further certificates.
                    leafRequest.CertificateExtensions.Add(
                        new X509BasicConstraintsExtension(false, false, 0, true));
                    leafRequest.CertificateExtensions.Add(new X509KeyUsageExtension(
                        X509KeyUsageFlags.DigitalSignature
                        | X509KeyUsageFlags.KeyEncipherment,
                        true));
                    var enhancedKeyUsages = new OidCollection();
                    enhancedKeyUsages.Add(new Oid("1.3.6.1.5.5.7.3.1")); // server auth
                    // The EKU is critical and lists only server authentication, which
                    // HasServerAuthenticationUsage checks later.
                    leafRequest.CertificateExtensions.Add(
                        new X509EnhancedKeyUsageExtension(enhancedKeyUsages, true));
                    leafRequest.CertificateExtensions.Add(CreateLoopbackSubjectAlternativeName());
                    leafRequest.CertificateExtensions.Add(
                        new X509SubjectKeyIdentifierExtension(leafRequest.PublicKey, false));

                    // 16 random bytes form the serial number.
                    var serial = new byte[16];
                    using (var random = RandomNumberGenerator.Create())
                        random.GetBytes(serial);
                    serial[0] &= 0x7f; // Keep the DER integer positive.
                    // A serial of all zeros is replaced so the value is never zero.
                    if (serial.All(value => value == 0)) serial[0] = 1;

                    // Signed by the new authority and valid for two years, so the leaf reaches the
                    // 30-day threshold well before the authority.
                    using (var unboundLeaf = leafRequest.Create(
                        unboundAuthority,
                        notBefore,
                        notBefore.AddYears(2),
                        serial))
                    using (var signingLeaf = unboundLeaf.CopyWithPrivateKey(leafKey))
                    // The Root store receives only the public authority certificate.
                    using (var authorityTrustPackage = new X509Certificate2(
                        unboundAuthority.Export(X509ContentType.Cert)))
                    using (var finalLeaf = PersistMachineKey(signingLeaf))
                    {
                        // Friendly names are how FindExactCertificate, ReplaceCertificate and
                        // RemoveExactCertificates later recognise these certificates.
                        authorityTrustPackage.FriendlyName = authorityCommonName;
                        finalLeaf.FriendlyName = leafFriendlyName;

                        // Replacing by fixed subject AND friendly name leaves
                        // other certificates in the stores untouched.
                        ReplaceCertificate(
                            authorityTrustPackage, authorityCommonName, authorityCommonName,
                            StoreLocation.LocalMachine, "Root");
                        // The leaf goes into My only after the authority that issued it has been
                        // placed in Root.
                        ReplaceCertificate(
                            finalLeaf, "127.0.0.1", leafFriendlyName,
                            StoreLocation.LocalMachine, "My");

                    }
                }
            }
        }

        /// <summary>
        /// Exports the certificate with its key to PFX under a random password and re-imports it
        /// with MachineKeySet and PersistKeySet, giving a copy whose key is stored in the machine
        /// key set.
        /// </summary>
        private static X509Certificate2 PersistMachineKey(X509Certificate2 certificate)
        {
            byte[] passwordBytes = new byte[32];
            byte[] pfx = null;
            string password;
            using (var random = RandomNumberGenerator.Create())
                random.GetBytes(passwordBytes);
            // 32 random bytes become a 44-character Base64 password used only for this export and
            // import.
            password = Convert.ToBase64String(passwordBytes);
            try
            {
                pfx = certificate.Export(X509ContentType.Pfx, password);
                return new X509Certificate2(
                    pfx, password,
                    X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.PersistKeySet);
            }
            finally
            {
                // The password bytes and PFX buffer are zeroed whether the import succeeds or
                // throws.
                Array.Clear(passwordBytes, 0, passwordBytes.Length);
                if (pfx != null) Array.Clear(pfx, 0, pfx.Length);
            }
        }

        private static X509Extension CreateLoopbackSubjectAlternativeName()
        {
            // subjectAltName: dNSName=localhost and iPAddress=127.0.0.1.
            // DER: SEQUENCE { [2] "localhost", [7] 127.0.0.1 }.
            byte[] dnsName = Encoding.ASCII.GetBytes("localhost");
            // Size is 4 header bytes, 9 name bytes, 2 address header bytes and 4 address bytes, 19
            // in total.
            var rawData = new byte[4 + dnsName.Length + 2 + 4];
            int offset = 0;
            rawData[offset++] = 0x30;
            // Short-form DER length: 19 - 2 = 17 bytes of content follow the SEQUENCE header.
            rawData[offset++] = (byte)(rawData.Length - 2);
            // Context tag 2 is dNSName, followed by its length of 9.
            rawData[offset++] = 0x82;
            rawData[offset++] = (byte)dnsName.Length;
            Buffer.BlockCopy(dnsName, 0, rawData, offset, dnsName.Length);
            offset += dnsName.Length;
            rawData[offset++] = 0x87;
            rawData[offset++] = 4;
            byte[] address = IPAddress.Loopback.GetAddressBytes();
            Buffer.BlockCopy(address, 0, rawData, offset, address.Length);

            return new X509Extension("2.5.29.17", rawData, false);
        }

        private static X509Certificate2 FindExactCertificate(
            string subjectName,
            string friendlyName,
            StoreLocation location,
            string storeName)
        {
            using (var store = new X509Store(storeName, location))
            {
                store.Open(OpenFlags.ReadOnly);
                foreach (X509Certificate2 certificate in store.Certificates.Find(
                    X509FindType.FindBySubjectName, subjectName, false))
                {
                    // Returns the first subject match whose friendly name is equal under an
                    // ordinal comparison, as a new instance the caller disposes; null when none
                    // match.
                    if (string.Equals(certificate.FriendlyName, friendlyName, StringComparison.Ordinal))
                        return new X509Certificate2(certificate);
                }
                return null;
            }
        }

        /// <summary>
        /// Removes every entry with the given subject and exact friendly name, then adds the
        /// replacement; the add happens even when nothing was removed.
        /// </summary>
        private static void ReplaceCertificate(
            X509Certificate2 replacement,
            string subjectName,
            string friendlyName,
            StoreLocation location,
            string storeName)
        {
            using (var store = new X509Store(storeName, location))
            {
                store.Open(OpenFlags.ReadWrite);
                X509Certificate2Collection existing = store.Certificates.Find(
                    X509FindType.FindBySubjectName, subjectName, false);
                var identifiedAsOurs = new X509Certificate2Collection();
                foreach (X509Certificate2 certificate in existing)
                {
                    if (string.Equals(certificate.FriendlyName, friendlyName, StringComparison.Ordinal))
                        identifiedAsOurs.Add(certificate);
                }
                if (identifiedAsOurs.Count > 0)
                    store.RemoveRange(identifiedAsOurs);
                store.Add(replacement);
            }
        }

        private static void RemoveExactCertificates(
            string subjectName,
            string friendlyName,
            StoreLocation location,
            string storeName,
            bool removePrivateKeys)
        {
            using (var store = new X509Store(storeName, location))
            {
                store.Open(OpenFlags.ReadWrite);
                X509Certificate2Collection candidates = store.Certificates.Find(
                    X509FindType.FindBySubjectName,
                    subjectName,
                    false);
                // Matches are collected first and removed afterwards, so the store is not changed
                // while the search results are being enumerated.
                var selected = new X509Certificate2Collection();
                foreach (X509Certificate2 candidate in candidates)
                {
                    if (string.Equals(
                        candidate.FriendlyName,
                        friendlyName,
                        StringComparison.Ordinal))
                    {
                        selected.Add(candidate);
                    }
                }

                foreach (X509Certificate2 certificate in selected)
                {
                    store.Remove(certificate);
                    // The key is deleted after the store entry is removed, and only when the
                    // caller asks for it.
                    if (removePrivateKeys) DeletePrivateKey(certificate);
                }
            }
        }

        /// <summary>
        /// Deletes persisted RSA key material for CSP and non-ephemeral CNG keys; other key types
        /// and certificates without a private key are left alone.
        /// </summary>
        private static void DeletePrivateKey(X509Certificate2 certificate)
        {
            if (!certificate.HasPrivateKey) return;
            using (var privateKey = certificate.GetRSAPrivateKey())
            {
                if (privateKey is RSACryptoServiceProvider csp)
                {
                    // With persistence turned off, Clear deletes the key container as well as
                    // releasing the handle.
                    csp.PersistKeyInCsp = false;
                    csp.Clear();
                }
                else if (privateKey is RSACng cng && !cng.Key.IsEphemeral)
                {
                    cng.Key.Delete();
                }
            }
        }

        private static void ConfigureFirefoxEnterpriseRoots()
        {
            // Firefox otherwise uses its own NSS database instead of the
            // Windows certificate stores; this standard policy tells Firefox
            // to extend that trust through enterprise roots.
            RegistryView[] views = Environment.Is64BitOperatingSystem
                                 ? new[] { RegistryView.Registry64, RegistryView.Registry32 }
                                 : new[] { RegistryView.Registry32 };
            // On 64-bit Windows the value is written under both registry views, so 32-bit and
            // 64-bit readers both see it.
            foreach (RegistryView view in views)
            {
                using (var baseKey = RegistryKey.OpenBaseKey(
                    RegistryHive.LocalMachine,
                    view))
                using (var key = baseKey.CreateSubKey(
                    @"SOFTWARE\Policies\Mozilla\Firefox\Certificates",
                    RegistryKeyPermissionCheck.ReadWriteSubTree))
                {
                    // CreateSubKey opens the key if it exists or creates it; a null result stops
                    // provisioning with an exception.
                    if (key == null)
                        throw new InvalidOperationException("Unable to configure Firefox enterprise-root trust.");
                    // The DWORD 1 turns on the enterprise-roots policy.
                    key.SetValue("ImportEnterpriseRoots", 1, RegistryValueKind.DWord);
                }
            }
        }

        private static void RemoveLegacyAuthorityWhenUnused()
        {
            // The legacy anchor stays while any personal certificate is still
            // issued by it.
            using (var personalStore = new X509Store("My", StoreLocation.LocalMachine))
            {
                personalStore.Open(OpenFlags.ReadOnly);
                // Substring match on the issuer text, so any issuer containing CN= followed by the
                // constant, with further attributes after it, also keeps the older authority.
                if (personalStore.Certificates.Cast<X509Certificate2>().Any(
                    certificate => certificate.Issuer.IndexOf(
                        "CN=" + LegacyAuthorityCommonName,
                        StringComparison.OrdinalIgnoreCase) >= 0))
                    return;
            }

            // Retire only the known legacy authority, identified by its fingerprint.
            using (var rootStore = new X509Store("Root", StoreLocation.LocalMachine))
            using (var sha256 = SHA256.Create())
            {
                rootStore.Open(OpenFlags.ReadWrite);
                var toRemove = new X509Certificate2Collection();
                foreach (X509Certificate2 root in rootStore.Certificates)
                {
                    // BitConverter gives dash-separated uppercase hex pairs; removing the dashes
                    // yields the 64-character form of the constant.
                    string fingerprint = BitConverter.ToString(
                        sha256.ComputeHash(root.RawData)).Replace("-", string.Empty);
                    if (string.Equals(
                        fingerprint,
                        LegacyAuthoritySha256,
                        StringComparison.OrdinalIgnoreCase)) toRemove.Add(root);
                }
                // Removes every Root certificate whose fingerprint matched; when none match the
                // store is left unchanged.
                if (toRemove.Count > 0) rootStore.RemoveRange(toRemove);
            }
        }
    }
}
