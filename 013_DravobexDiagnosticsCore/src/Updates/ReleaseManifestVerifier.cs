/*
 * Verifies signed release metadata and the installer package it names before anything is
 * installed. ReleaseManifestVerifier checks a detached ECDSA P-256 signature over the raw manifest
 * bytes against pinned keys, then checks environment, time window, installer floors and the
 * previously accepted state. It returns the manifest together with a new AcceptedReleaseState for
 * the caller to store. ReleasePackageVerifier takes that verified manifest, opens the named file,
 * matches its length and SHA-256 digest, checks the reported publisher against pinned digests, and
 * hands back a VerifiedReleasePackage that keeps the file open. WindowsInstallerPackage reads
 * identity properties from an MSI database and compares them with the expected family and release
 * version.
 */
using Dravobex.Diagnostics.Core.Protocol;
using Dravobex.Diagnostics.Core.Storage;
using Microsoft.IdentityModel.Tokens;
using System.Buffers.Binary;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace Dravobex.Diagnostics.Core.Updates;

public sealed class ReleaseManifestVerifier
{
    public const int MaximumManifestBytes = 16 * 1024;
    public const int MaximumSignatureBytes = 2 * 1024;
    public const long MaximumPackageBytes = 512L * 1024 * 1024;
    /// <summary>
    /// 2^53 − 1, the largest integer a double holds exactly, so every sequence and timestamp
    /// accepted here survives a round trip through JSON number handling.
    /// </summary>
    private const long MaximumSafeInteger = 9_007_199_254_740_991;
    private readonly string environment;
    private readonly Dictionary<string, string> keys;
    private readonly long minimumMetadataSequence;
    private readonly long minimumReleaseSequence;
    private readonly TimeProvider clock;

    /// <summary>
    /// Digest of the trust configuration. Callers can use it to tell whether stored acceptance
    /// state was produced under the same environment, floors and key set.
    /// </summary>
    internal string TrustBinding { get; }

    public ReleaseManifestVerifier(string environment, IReadOnlyDictionary<string, string> publicKeys,
        long minimumMetadataSequence, long minimumReleaseSequence,
        TimeProvider clock)
    {
        // Rejects everything except the two named environments, between one and five keys, and
        // floors in 1..2^53−1 before any field is assigned.
        if (environment is not ("staging" or "production")
            || publicKeys.Count is < 1 or > 5
            || !Positive(minimumMetadataSequence) || !Positive(minimumReleaseSequence))
            throw new InvalidDataException("invalid_release_trust");
        this.environment = environment;
        this.minimumMetadataSequence = minimumMetadataSequence;
        this.minimumReleaseSequence = minimumReleaseSequence;
        this.clock = clock;
        keys = new Dictionary<string, string>(StringComparer.Ordinal);
        foreach (var entry in publicKeys)
        {
            // Key ids are limited to 1–100 ASCII letters, digits, '_' or '-'. \A and \z anchor the
            // whole string, so a trailing newline cannot slip through as it could with ^ and $.
            if (entry.Key.Length is < 1 or > 100 || !Regex.IsMatch(entry.Key, "\\A[A-Za-z0-9_-]+\\z", RegexOptions.CultureInvariant)
                || entry.Value.Length is < 1 or > 1024
                || !entry.Value.StartsWith("-----BEGIN PUBLIC KEY-----", StringComparison.Ordinal))
                throw new InvalidDataException("invalid_release_key");
            // Each PEM is actually imported to prove it parses and is a 256-bit key on the NIST
            // P-256 curve. A P-384 key or an RSA PEM throws here instead of failing later during
            // verification.
            using var ecdsa = ECDsa.Create();
            ecdsa.ImportFromPem(entry.Value.AsSpan());
            if (ecdsa.KeySize != 256 || ecdsa.ExportParameters(false).Curve.Oid.Value != ECCurve.NamedCurves.nistP256.Oid.Value)
                throw new InvalidDataException("invalid_release_curve");
            // Stores the re-exported SubjectPublicKeyInfo PEM rather than the input text, so
            // whitespace or line-wrapping differences in the configuration do not change
            // TrustBinding.
            keys.Add(entry.Key, ecdsa.ExportSubjectPublicKeyInfoPem());
        }
        // Keys are sorted by ordinal id before serialization, so the same configuration gives the
        // same hash whatever order the input dictionary enumerates in.
        TrustBinding = ProtocolEncoding.Hash(JsonSerializer.SerializeToUtf8Bytes(new
        {
            environment,
            minimumMetadataSequence,
            minimumReleaseSequence,
            keys = keys.OrderBy(static pair => pair.Key, StringComparer.Ordinal).Select(static pair => new { keyId = pair.Key, publicKeyPem = pair.Value }).ToArray()
        }));
    }

    private static bool Positive(long value) => value is > 0 and <= MaximumSafeInteger;

    /// <summary>
    /// The accepted window is IssuedAt ≤ now &lt; ExpiresAt, in Unix seconds. With IssuedAt 1000
    /// and ExpiresAt 2000, now 2000 already throws. Call this again at install time, because a
    /// manifest verified earlier may have expired since.
    /// </summary>
    internal void RequireFresh(VerifiedReleaseManifest release)
    {
        long now = clock.GetUtcNow().ToUnixTimeSeconds();
        if (release.Manifest.IssuedAt > now || release.Manifest.ExpiresAt <= now)
            throw new InvalidDataException("release_installation_authorization_expired");
    }

    public VerifiedReleaseManifest Verify(ReadOnlySpan<byte> manifestBytes, ReadOnlySpan<byte> signatureBytes, AcceptedReleaseState? previous)
    {
        // Bounds both inputs before parsing: 1..16 KiB for the manifest and 1..2 KiB for the
        // signature. Empty input is rejected here rather than by the parser.
        if (manifestBytes.Length is < 1 or > MaximumManifestBytes || signatureBytes.Length is < 1 or > MaximumSignatureBytes)
            throw new InvalidDataException("invalid_release_metadata_size");
        byte[] metadata = manifestBytes.ToArray();
        // Only the signature envelope is parsed at this point. The manifest itself is not
        // deserialized until its bytes have passed both the digest and the signature checks.
        var signature = ProtocolEncoding.ReadStrict<ReleaseSignature>(signatureBytes.ToArray());
        if (signature.SchemaVersion != 1 || signature.Algorithm != "ecdsa-p256-sha256" || signature.KeyId is null
            || !keys.TryGetValue(signature.KeyId, out string? publicKey))
            throw new InvalidDataException("untrusted_release_signature");
        // The digest named in the envelope must match the hash of the exact received bytes. A
        // signature made over a different manifest fails here with a distinct error before the
        // ECDSA check runs.
        ProtocolEncoding.RequireDigest(signature.ManifestSha256);
        string digest = ProtocolEncoding.Hash(metadata);
        if (!ProtocolEncoding.Equal(signature.ManifestSha256, digest))
            throw new InvalidDataException("release_metadata_digest_mismatch");
        using (var key = ECDsa.Create())
        {
            key.ImportFromPem(publicKey.AsSpan());
            // Verifies over the raw metadata bytes, not a re-serialization, with the DER-encoded
            // ECDSA signature format. A signature in IEEE P1363 (r||s) form fails.
            if (!key.VerifyData(metadata, ProtocolEncoding.Decode(signature.Signature, 80), HashAlgorithmName.SHA256, DSASignatureFormat.Rfc3279DerSequence))
                throw new InvalidDataException("invalid_release_signature");
        }

        var manifest = ProtocolEncoding.ReadStrict<ReleaseManifest>(metadata);
        long now = clock.GetUtcNow().ToUnixTimeSeconds();
        // The lifetime is capped at 7 × 24 × 3600 = 604800 seconds. For example, IssuedAt 0 with
        // ExpiresAt 604801 is rejected even while the current time lies inside that range.
        if (manifest.SchemaVersion != 1 || manifest.Purpose != "dravobex-diagnostics-release" || manifest.Environment != environment || manifest.Platform != "windows-x64"
            || !Positive(manifest.Sequence) || !Positive(manifest.MinimumReleaseSequence) || manifest.IssuedAt < 0
            || manifest.ExpiresAt > MaximumSafeInteger || manifest.IssuedAt > now || manifest.ExpiresAt <= now
            || manifest.ExpiresAt <= manifest.IssuedAt || manifest.ExpiresAt - manifest.IssuedAt > 7L * 24 * 3600)
            throw new InvalidDataException("invalid_release_context_or_time");
        // Installer-configured floors: a correctly signed but older manifest below them is refused
        // even when no previous state exists.
        if (manifest.Sequence < minimumMetadataSequence || manifest.MinimumReleaseSequence < minimumReleaseSequence)
            throw new InvalidDataException("release_below_installer_floor");
        if (previous is not null)
        {
            // Previous state comes from storage, so it is revalidated here. HighestReleaseSequence
            // of 0 must pair with a null digest, and any positive value must pair with a digest.
            ProtocolEncoding.RequireDigest(previous.ManifestSha256);
            if (previous.Environment != environment || !Positive(previous.Sequence) || !Positive(previous.MinimumReleaseSequence)
                || previous.HighestReleaseSequence is < 0 or > MaximumSafeInteger || previous.HighestReleaseSequence == 0 != (previous.HighestReleaseSha256 is null))
                throw new InvalidDataException("invalid_release_acceptance_state");
            if (previous.HighestReleaseSha256 is not null)
                ProtocolEncoding.RequireDigest(previous.HighestReleaseSha256);
            // Both metadata sequence and minimum release sequence may only stay equal or grow.
            // Replaying a lower sequence throws as a rollback.
            if (manifest.Sequence < previous.Sequence || manifest.MinimumReleaseSequence < previous.MinimumReleaseSequence)
                throw new InvalidDataException("release_metadata_rollback");
            // The same sequence is accepted only for byte-identical metadata. Two differently
            // signed manifests claiming one sequence number are treated as a conflict.
            if (manifest.Sequence == previous.Sequence && !ProtocolEncoding.Equal(digest, previous.ManifestSha256))
                throw new InvalidDataException("release_metadata_sequence_conflict");
        }

        // With no previous state the high-water mark starts at 0 and no digest, so any positive
        // package sequence can become the first accepted package.
        long high = previous?.HighestReleaseSequence ?? 0;
        string? highDigest = previous?.HighestReleaseSha256;
        ReleasePackage? package = manifest.Package;
        // A null Package is still a valid manifest. It keeps the previous high-water mark, and
        // ReleasePackageVerifier later refuses it as suspended.
        if (package is not null)
        {
            ProtocolEncoding.RequireDigest(package.Sha256);
            if (!Positive(package.Sequence) || package.SizeBytes is < 1 or > MaximumPackageBytes || package.Version is null
                || !Regex.IsMatch(package.Version, "\\A[0-9]{1,6}\\.[0-9]{1,6}\\.[0-9]{1,6}(\\.[0-9]{1,6})?\\z", RegexOptions.CultureInvariant))
                throw new InvalidDataException("invalid_release_package");
            // Example: with previous high 5 and digest X, package sequence 4 throws, 5 with digest
            // X passes unchanged, 5 with another digest throws as a conflict, and 6 advances the
            // mark.
            if (package.Sequence < manifest.MinimumReleaseSequence || package.Sequence < high)
                throw new InvalidDataException("release_package_rollback");
            if (package.Sequence == high && !ProtocolEncoding.Equal(package.Sha256, highDigest))
                throw new InvalidDataException("release_package_sequence_conflict");
            high = package.Sequence;
            highDigest = package.Sha256;
        }
        // Nothing is persisted here. The returned state carries the new metadata digest and
        // high-water mark and becomes the next call's previous only if the caller stores it.
        return new(manifest, new AcceptedReleaseState(environment, manifest.Sequence, digest, manifest.MinimumReleaseSequence, high, highDigest));
    }
}

/// <summary>
/// Owns the open package stream. It was opened with FileShare.Read, so other handles cannot write
/// the verified file while this object is alive; dispose it only after installation has read the
/// file.
/// </summary>
public sealed class VerifiedReleasePackage : IDisposable
{
    private readonly FileStream stream;

    internal VerifiedReleasePackage(FileStream stream, VerifiedReleaseManifest release, VerifiedPackagePublisher publisher)
    {
        this.stream = stream;
        Release = release;
        Publisher = publisher;
    }

    public string Path
    {
        get
        {
            // The path is only handed out while the handle is open, because the content checks no
            // longer hold once writers are allowed back in.
            ObjectDisposedException.ThrowIf(stream.SafeFileHandle.IsClosed, this);
            return stream.Name;
        }
    }
    public VerifiedReleaseManifest Release { get; }
    public VerifiedPackagePublisher Publisher { get; }
    public void Dispose() => stream.Dispose();
}

public sealed class ReleasePackageVerifier
{
    /// <summary>
    /// In the single-key mode these are digests of publisher public keys. In the signing-profile
    /// mode they are digests of issuing CA keys.
    /// </summary>
    private readonly HashSet<string> publisherKeys;
    private readonly string? signingProfileIdentity;
    private readonly TimeProvider clock;
    private readonly IPackageSignatureVerifier signatures;

    public ReleasePackageVerifier(IReadOnlyCollection<string> publisherKeys, TimeProvider clock)
        : this(publisherKeys, clock, new WindowsPackageSignature())
    {
    }

    internal ReleasePackageVerifier(IReadOnlyCollection<string> publisherKeys, TimeProvider clock, IPackageSignatureVerifier signatures)
        : this(publisherKeys, clock, signatures, null)
    {
    }

    /// <summary>
    /// Signing-profile mode: trust requires an issuer key from the pinned set plus the given
    /// enhanced key usage identity on the publisher.
    /// </summary>
    public ReleasePackageVerifier(IReadOnlyCollection<string> issuingCaKeys, string signingProfileIdentity, TimeProvider clock)
        : this(issuingCaKeys, signingProfileIdentity, clock, new WindowsPackageSignature())
    {
    }

    internal ReleasePackageVerifier(IReadOnlyCollection<string> issuingCaKeys, string signingProfileIdentity,
        TimeProvider clock, IPackageSignatureVerifier signatures)
        : this(issuingCaKeys, clock, signatures, RequireSigningProfile(signingProfileIdentity))
    {
    }

    private ReleasePackageVerifier(IReadOnlyCollection<string> publisherKeys, TimeProvider clock,
        IPackageSignatureVerifier signatures, string? signingProfileIdentity)
    {
        // Between one and five pinned digests are required, and each must pass the protocol digest
        // format check. Duplicates collapse in the ordinal set.
        if (publisherKeys.Count is < 1 or > 5)
            throw new InvalidDataException("package_publisher_pins_required");
        this.publisherKeys = new(StringComparer.Ordinal);
        foreach (string publicKeyDigest in publisherKeys)
        {
            ProtocolEncoding.RequireDigest(publicKeyDigest);
            this.publisherKeys.Add(publicKeyDigest);
        }
        this.signingProfileIdentity = signingProfileIdentity;
        this.clock = clock;
        this.signatures = signatures;
    }

    private static string RequireSigningProfile(string identity)
    {
        // The identity must be this exact prefix followed by exactly four dot-separated unsigned
        // 32-bit decimals.
        const string prefix = "1.3.6.1.4.1.311.97.";
        if (identity is null || !identity.StartsWith(prefix, StringComparison.Ordinal))
            throw new InvalidDataException("package_signing_profile_invalid");
        string[] components = identity[prefix.Length..].Split('.');
        // The round-trip comparison rejects non-canonical forms: "01" parses to 1, but "1" !=
        // "01", so it fails. NumberStyles.None also rules out signs and whitespace.
        if (components.Length != 4 || components.Any(static component =>
            !uint.TryParse(component, NumberStyles.None, CultureInfo.InvariantCulture, out uint value)
            || value.ToString(CultureInfo.InvariantCulture) != component))
            throw new InvalidDataException("package_signing_profile_invalid");
        return identity;
    }

    public VerifiedReleasePackage Open(ProtectedStateDirectory directory, string name, VerifiedReleaseManifest release)
    {
        // OpenCandidate has already checked freshness, package presence and exact length.
        // Everything after it runs inside a try so the stream is disposed on any failure.
        var stream = OpenCandidate(directory, name, release);
        try
        {
            // Hashes the whole file as it is open now and compares it with the manifest digest.
            // Position is reset afterwards because hashing leaves the stream at its end.
            string digest = Base64UrlEncoder.Encode(SHA256.HashData(stream));
            if (!ProtocolEncoding.Equal(digest, release.Manifest.Package!.Sha256))
                throw new InvalidDataException("release_package_hash_mismatch");
            stream.Position = 0;
            // The signature verifier receives the already open handle along with the name, so it
            // checks the same file whose digest was just computed.
            return AcceptPublisher(stream, release, signatures.Verify(stream.Name, stream.SafeFileHandle));
        }
        catch
        {
            stream.Dispose();
            throw;
        }
    }

    /// <summary>
    /// The asynchronous path verifies the publisher through PackageSignatureProcess by file name.
    /// It checks for cancellation again afterwards so a late cancellation still disposes the
    /// stream.
    /// </summary>
    public async Task<VerifiedReleasePackage> OpenAsync(ProtectedStateDirectory directory, string name, VerifiedReleaseManifest release, CancellationToken token)
    {
        token.ThrowIfCancellationRequested();
        var stream = OpenCandidate(directory, name, release);
        try
        {
            string digest = Base64UrlEncoder.Encode(await SHA256.HashDataAsync(stream, token).ConfigureAwait(false));
            if (!ProtocolEncoding.Equal(digest, release.Manifest.Package!.Sha256))
                throw new InvalidDataException("release_package_hash_mismatch");
            stream.Position = 0;
            var publisher = await new PackageSignatureProcess().VerifyAsync(stream.Name, token).ConfigureAwait(false);
            token.ThrowIfCancellationRequested();
            return AcceptPublisher(stream, release, publisher);
        }
        catch
        {
            stream.Dispose();
            throw;
        }
    }

    private FileStream OpenCandidate(ProtectedStateDirectory directory, string name, VerifiedReleaseManifest release)
    {
        RequireFresh(release);
        var package = release.Manifest.Package ?? throw new InvalidDataException("release_suspended");
        // Read sharing only: other readers are allowed, but writers cannot open the file while
        // this stream exists.
        var stream = new FileStream(directory.PrivateFile(name, ReleaseManifestVerifier.MaximumPackageBytes),
            FileMode.Open, FileAccess.Read, FileShare.Read, 64 * 1024, FileOptions.Asynchronous | FileOptions.SequentialScan);
        try
        {
            directory.PrivateFile(name, ReleaseManifestVerifier.MaximumPackageBytes);
            // An exact size match is required, so a truncated or extended file fails before the
            // cost of hashing up to 512 MiB.
            if (stream.Length != package.SizeBytes)
                throw new InvalidDataException("release_package_length_mismatch");
            return stream;
        }
        catch
        {
            stream.Dispose();
            throw;
        }
    }

    private VerifiedReleasePackage AcceptPublisher(FileStream stream, VerifiedReleaseManifest release, VerifiedPackagePublisher publisher)
    {
        // Without a signing profile, the publisher's own key digest must be pinned. With a
        // profile, some issuer key must be pinned and the profile identity must appear among the
        // enhanced key usages. A null list counts as untrusted.
        bool trusted = signingProfileIdentity is null
            ? publisherKeys.Contains(publisher.PublicKeySha256)
            : publisher.IssuerPublicKeys?.Any(publisherKeys.Contains) == true
                && publisher.EnhancedKeyUsages?.Contains(signingProfileIdentity, StringComparer.Ordinal) == true;
        if (!trusted)
            throw new InvalidDataException("release_package_publisher_untrusted");
        // Freshness is rechecked after hashing and signature verification, which can take long
        // enough for the manifest to expire in between.
        RequireFresh(release);
        return new VerifiedReleasePackage(stream, release, publisher);
    }

    private void RequireFresh(VerifiedReleaseManifest release)
    {
        long now = clock.GetUtcNow().ToUnixTimeSeconds();
        // The same window as ReleaseManifestVerifier.RequireFresh, IssuedAt ≤ now < ExpiresAt, but
        // with a package-specific error code.
        if (now < release.Manifest.IssuedAt || now >= release.Manifest.ExpiresAt)
            throw new InvalidDataException("release_package_metadata_not_current");
    }
}

public sealed record WindowsInstallerPackage(string ProductCode, string UpgradeCode, string ProductVersion)
{
    internal static readonly Guid DiagnosticsFamily = new("A52C11CC-AD39-4EAD-9105-8C90296EF86F");

    internal void RequireDiagnostics(string releaseVersion)
    {
        // Both codes must be braced GUIDs ("B" format). The product code must be non-empty, and
        // the upgrade code must equal DiagnosticsFamily exactly.
        if (!Guid.TryParseExact(ProductCode, "B", out Guid product) || product == Guid.Empty
            || !Guid.TryParseExact(UpgradeCode, "B", out Guid upgrade)
            || upgrade != DiagnosticsFamily)
            throw new InvalidDataException("release_package_wrong_product");
        if (!Version.TryParse(ProductVersion, out Version? actual) || actual.Build < 0
            || actual.Revision >= 0 || actual.Major > 255 || actual.Minor > 255
            || actual.Build > 65535 || !Version.TryParse(releaseVersion, out Version? expected)
            || actual != expected)
            throw new InvalidDataException("release_package_version_mismatch");
    }

    internal static WindowsInstallerPackage Read(string path)
    {
        // A null persist argument opens the database read-only in the Windows Installer API. The
        // finally block closes the handle even if a property read throws.
        RequireSuccess(MsiOpenDatabaseW(path, IntPtr.Zero, out uint database));
        try
        {
            return new(ReadProperty(database, "ProductCode"), ReadProperty(database, "UpgradeCode"), ReadProperty(database, "ProductVersion"));
        }
        finally
        {
            MsiCloseHandle(database);
        }
    }

    private static string ReadProperty(uint database, string property)
    {
        // Parameterized query: the '?' is bound from field 1 of the parameter record, so the
        // property name is never spliced into the SQL text.
        RequireSuccess(MsiDatabaseOpenViewW(database, "SELECT `Value` FROM `Property` WHERE `Property` = ?", out uint view));
        try
        {
            uint parameters = MsiCreateRecord(1);
            if (parameters == 0) throw new InvalidDataException("release_package_identity_unreadable");
            try
            {
                RequireSuccess(MsiRecordSetStringW(parameters, 1, property));
                RequireSuccess(MsiViewExecute(view, parameters));
            }
            finally { MsiCloseHandle(parameters); }
            // A missing property makes the fetch return a non-zero code, which surfaces as
            // identity_unreadable rather than as an empty value.
            RequireSuccess(MsiViewFetch(view, out uint record));
            try
            {
                var value = new System.Text.StringBuilder(128);
                // Length is passed in as the buffer size and comes back as the character count. A
                // value longer than 128 characters makes the call return a non-zero code, so it
                // throws instead of truncating.
                uint length = (uint)value.Capacity;
                RequireSuccess(MsiRecordGetStringW(record, 1, value, ref length));
                if (length == 0) throw new InvalidDataException("release_package_identity_missing");
                return value.ToString();
            }
            finally { MsiCloseHandle(record); }
        }
        finally
        {
            MsiCloseHandle(view);
        }
    }

    private static void RequireSuccess(uint result)
    {
        // Every non-zero Windows Installer result, including "no more items" and "more data", maps
        // to the same error.
        if (result != 0) throw new InvalidDataException("release_package_identity_unreadable");
    }

    /// <summary>
    /// Loading is limited to the System32 directory, so a msi.dll placed beside the application or
    /// in the working directory is not picked up.
    /// </summary>
    [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
    [DllImport("msi.dll", ExactSpelling = true, CharSet = CharSet.Unicode)]
    private static extern uint MsiOpenDatabaseW(string path, IntPtr persist, out uint database);

    [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
    [DllImport("msi.dll", ExactSpelling = true, CharSet = CharSet.Unicode)]
    private static extern uint MsiDatabaseOpenViewW(uint database, string query, out uint view);

    [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
    [DllImport("msi.dll", ExactSpelling = true)]
    private static extern uint MsiViewExecute(uint view, uint record);

    [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
    [DllImport("msi.dll", ExactSpelling = true)]
    private static extern uint MsiViewFetch(uint view, out uint record);

    [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
    [DllImport("msi.dll", ExactSpelling = true, CharSet = CharSet.Unicode)]
    private static extern uint MsiRecordGetStringW(uint record, uint field, System.Text.StringBuilder value, ref uint length);

    [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
    [DllImport("msi.dll", ExactSpelling = true)]
    private static extern uint MsiCreateRecord(uint parameters);

    [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
    [DllImport("msi.dll", ExactSpelling = true, CharSet = CharSet.Unicode)]
    private static extern uint MsiRecordSetStringW(uint record, uint field, string value);

    [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
    [DllImport("msi.dll", ExactSpelling = true)]
    private static extern uint MsiCloseHandle(uint handle);
}

/// <summary>
/// Holds product code, state and version of an installed product as plain strings, with no
/// validation here.
/// </summary>
public sealed record RegisteredDiagnosticsProduct(string ProductCode, string State, string Version);
