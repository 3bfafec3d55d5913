/*
 * Defines the JSON records that name a diagnostics target and a file fetch, and a signing key held
 * in Windows CNG that issues compact ES256 tokens. An InstallationKey is built by Create, Open,
 * CreateProcess, CreateConnector or OpenConnector, and every one of these goes through the private
 * constructor, which enforces a 256-bit key that cannot be exported. Device keys can build and
 * check enrollment requests and sign command results and artifact receipts, while connector keys
 * are refused for those. Both kinds can sign request proofs. All token output passes through
 * SignCompact, and one lock guards the signer for key export, signing and disposal.
 */
namespace Dravobex.Diagnostics.Core.Protocol;

using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using Dravobex.Diagnostics.Core.Configuration;
using Dravobex.Diagnostics.Core.Execution;
using Microsoft.IdentityModel.Tokens;

/// <summary>
/// Unknown JSON members make deserialization fail. DeviceId, ProcessId and Root are excluded from
/// JSON, so a received target can never set them.
/// </summary>
[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
public record Target {
    [JsonPropertyName("customerId")]
    public required string CustomerId { get; init; }
    [JsonPropertyName("installationId")]
    public required string InstallationId { get; init; }
    [JsonPropertyName("enrollmentId")]
    public required string EnrollmentId { get; init; }
    /// <summary>The device is named by its installation id.</summary>
    [JsonIgnore]
    public string DeviceId => InstallationId;
    /// <summary>
    /// Local delivery context the host sets on its own target and never sends: the agent process that places
    /// received files, and the folder prefix they land under.
    /// </summary>
    [JsonIgnore]
    public string? ProcessId { get; init; }
    [JsonIgnore]
    public string? Root { get; init; }
}

/// <summary>
/// Unknown members are rejected and both properties are required, so JSON that lacks path or folder
/// fails to deserialize.
/// </summary>
[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
public sealed record FetchRequest {
    [JsonPropertyName("path")]
    public required string Path { get; init; }
    [JsonPropertyName("folder")]
    public required string Folder { get; init; }
}

/// <summary>
/// Wraps one P-256 CNG key and an ECDsaCng signer over it. The connector flag decides which
/// operations are allowed and the prefix of KeyId.
/// </summary>
public sealed class InstallationKey : IDisposable {
    /// <summary>
    /// KeyName accepts only these three prefixes, so device key names stay inside these namespaces.
    /// </summary>
    public const string DiagnosticsKeyPrefix = "Dravobex.Diagnostics.";
    public const string CapturePointKeyPrefix = "Dravobex.CapturePoint.Support.";
    public const string CapturePointServiceKeyPrefix = "Dravobex.CapturePoint.SupportService.";
    private readonly CngKey key;
    private readonly ECDsaCng signer;
    /// <summary>
    /// Serializes public-key export, signing and disposal across threads that share one instance.
    /// </summary>
    private readonly object gate = new();
    /// <summary>
    /// Set to true by CreateProcess, CreateConnector and OpenConnector. It blocks enrollment,
    /// result signing and receipt signing.
    /// </summary>
    private readonly bool connector;
    /// <summary>
    /// Opened keys are checked here too. A stored key that is not 256-bit, or that allows export,
    /// is disposed together with its signer before the throw, so it is not leaked.
    /// </summary>
    private InstallationKey(string enrollmentId, CngKey key, bool connector = false) {
        EnrollmentId = enrollmentId;
        this.key = key;
        this.connector = connector;
        signer = new(key);
        if (signer.KeySize != 256 || key.ExportPolicy != CngExportPolicies.None) {
            Dispose();
            throw new InvalidDataException("invalid_installation_key_policy");
        }
    }
    public string EnrollmentId { get; }
    /// <summary>
    /// For example, enrollment id "e1" gives "device-e1" on a device key and "connector-e1" on a
    /// connector key.
    /// </summary>
    public string KeyId => (connector ? "connector-" : "device-") + EnrollmentId;
    /// <summary>
    /// True only for keys held by the platform's TPM-backed provider.
    /// </summary>
    public bool HardwareProtected => key.Provider?.Provider == "Microsoft Platform Crypto Provider";
    /// <summary>
    /// For example, DiagnosticsKeyPrefix with "e1" gives "Dravobex.Diagnostics.e1". Any other
    /// prefix throws, even after the id has passed its check.
    /// </summary>
    private static string KeyName(string prefix, string enrollmentId) {
        ProtocolEncoding.RequireId(enrollmentId);
        if (prefix is not (DiagnosticsKeyPrefix or CapturePointKeyPrefix or CapturePointServiceKeyPrefix)) {
            throw new InvalidDataException("invalid_installation_key_prefix");
        }
        return prefix + enrollmentId;
    }
    /// <summary>
    /// Makes a named, persisted key that can sign but not be exported. requireHardware selects the
    /// TPM provider or the software provider.
    /// </summary>
    public static InstallationKey Create(
        string enrollmentId,
        bool requireHardware,
        string keyPrefix = DiagnosticsKeyPrefix) {
        var name = KeyName(keyPrefix, enrollmentId);
        var provider = new CngProvider(requireHardware
            ? "Microsoft Platform Crypto Provider"
            : "Microsoft Software Key Storage Provider");
        var key = CngKey.Create(CngAlgorithm.ECDsaP256, name, new() {
            Provider = provider,
            ExportPolicy = CngExportPolicies.None,
            KeyUsage = CngKeyUsages.Signing
        });
        return new(enrollmentId, key);
    }
    internal static InstallationKey CreateProcess(string enrollmentId) {
        ProtocolEncoding.RequireId(enrollmentId);
        // An unnamed key is process-private.  It cannot be reopened,
        // exported or deleted after disposal and therefore never persists.
        var key = CngKey.Create(CngAlgorithm.ECDsaP256, null, new() {
            Provider = CngProvider.MicrosoftSoftwareKeyStorageProvider,
            ExportPolicy = CngExportPolicies.None,
            KeyUsage = CngKeyUsages.Signing
        });
        // Checks that the provider really returned an unnamed key. The key is disposed before the
        // throw.
        if (!key.IsEphemeral) {
            key.Dispose();
            throw new InvalidDataException("ephemeral_process_key_required");
        }
        // Marked as connector, so this throwaway key can sign proofs but never enrollment
        // requests, results or receipts.
        return new(enrollmentId, key, true);
    }
    /// <summary>
    /// Must use the same prefix and the same requireHardware value as Create, because each provider
    /// keeps its own store of named keys.
    /// </summary>
    public static InstallationKey Open(
        string enrollmentId,
        bool requireHardware,
        string keyPrefix = DiagnosticsKeyPrefix) {
        var name = KeyName(keyPrefix, enrollmentId);
        var provider = new CngProvider(requireHardware
            ? "Microsoft Platform Crypto Provider"
            : "Microsoft Software Key Storage Provider");
        var key = CngKey.Open(name, provider);
        return new(enrollmentId, key);
    }
    /// <summary>
    /// Checks for the name without opening the key, using the same provider choice as Open.
    /// </summary>
    internal static bool Exists(
        string enrollmentId,
        bool requireHardware,
        string keyPrefix = DiagnosticsKeyPrefix) =>
        CngKey.Exists(KeyName(keyPrefix, enrollmentId), new(requireHardware
            ? "Microsoft Platform Crypto Provider"
            : "Microsoft Software Key Storage Provider"));

    /// <summary>Connector-only key, independently named from device keys.</summary>
    public static InstallationKey CreateConnector(string identityId, bool requireHardware) {
        // The name skips KeyName, so its "Dravobex.Support." prefix lies outside the three
        // prefixes KeyName allows.
        ProtocolEncoding.RequireId(identityId);
        var provider = new CngProvider(requireHardware
            ? "Microsoft Platform Crypto Provider"
            : "Microsoft Software Key Storage Provider");
        var key = CngKey.Create(CngAlgorithm.ECDsaP256, "Dravobex.Support." + identityId, new() {
            Provider = provider,
            ExportPolicy = CngExportPolicies.None,
            KeyUsage = CngKeyUsages.Signing
        });
        return new(identityId, key, true);
    }
    /// <summary>
    /// Reopens the key under the name CreateConnector used. The provider must match the one used at
    /// creation.
    /// </summary>
    public static InstallationKey OpenConnector(string identityId, bool requireHardware) {
        ProtocolEncoding.RequireId(identityId);
        var provider = new CngProvider(requireHardware
            ? "Microsoft Platform Crypto Provider"
            : "Microsoft Software Key Storage Provider");
        return new(
            identityId,
            CngKey.Open("Dravobex.Support." + identityId, provider),
            true);
    }
    /// <summary>
    /// Exports only the public point. Entries are added in the sorted order crv, kty, x, y that RFC
    /// 7638 uses for EC thumbprints.
    /// </summary>
    public IReadOnlyDictionary<string, string> PublicJwk() {
        ECParameters parameters;
        lock (gate) { parameters = signer.ExportParameters(false); }
        return new Dictionary<string, string> {
            ["crv"] = "P-256",
            ["kty"] = "EC",
            ["x"] = Base64UrlEncoder.Encode(parameters.Q.X!),
            ["y"] = Base64UrlEncoder.Encode(parameters.Q.Y!)
        };
    }
    /// <summary>
    /// Hashes the compact JSON of PublicJwk. ValidateEnrollmentRequest compares this with the
    /// library's thumbprint of a received key, so both must encode the same member set and order.
    /// </summary>
    public string Thumbprint =>
        ProtocolEncoding.Hash(JsonSerializer.SerializeToUtf8Bytes(PublicJwk()));
    /// <summary>
    /// Only a device key whose EnrollmentId equals the target's may enroll. Each call gets a fresh
    /// request id and a nonce from 32 random bytes, which is 43 base64url characters.
    /// </summary>
    public byte[] CreateEnrollmentRequest(Target target, string machineBindingSha256) {
        ProtocolEncoding.RequireId(target.CustomerId);
        ProtocolEncoding.RequireId(target.InstallationId);
        ProtocolEncoding.RequireId(target.EnrollmentId);
        ProtocolEncoding.RequireDigest(machineBindingSha256);
        if (connector || target.EnrollmentId != EnrollmentId) {
            throw new InvalidDataException("enrollment_device_key_required");
        }
        return JsonSerializer.SerializeToUtf8Bytes(new EnrollmentRequest {
            Version = 1,
            Target = target,
            RequestId = Guid.NewGuid().ToString(),
            DevicePublicJwk = JsonSerializer.SerializeToElement(PublicJwk()),
            MachineBindingSha256 = machineBindingSha256,
            Nonce = Base64UrlEncoder.Encode(RandomNumberGenerator.GetBytes(32)),
        });
    }
    /// <summary>
    /// Parses the embedded JWK through the shared trust-key parser. Validation passes only if the
    /// request carries this key's own public key, has version 1, names this enrollment, and is
    /// checked by a device key.
    /// </summary>
    public void ValidateEnrollmentRequest(EnrollmentRequest request) {
        ProtocolEncoding.RequireId(request.Target.CustomerId);
        ProtocolEncoding.RequireId(request.Target.InstallationId);
        ProtocolEncoding.RequireId(request.Target.EnrollmentId);
        ProtocolEncoding.RequireId(request.RequestId);
        ProtocolEncoding.RequireDigest(request.MachineBindingSha256);
        ProtocolEncoding.RequireDigest(request.Nonce);
        var keys = EnrollmentConfiguration.ParseTrustKeys(
            [new("request", request.DevicePublicJwk)]);
        if (connector || request.Version != 1 || request.Target.EnrollmentId != EnrollmentId ||
            !ProtocolEncoding.Equal(Base64UrlEncoder.Encode(keys["request"].ComputeJwkThumbprint()), Thumbprint)) {
            throw new InvalidDataException("enrollment_device_key_required");
        }
    }
    /// <summary>
    /// Builds a proof token of type dpop+jwt that embeds the public JWK. A URI with user info, a
    /// query or a fragment is rejected, so hq is only scheme, authority and path. The at and hash
    /// claims tie the proof to the access token and to the exact body bytes. The token carries no
    /// exp.
    /// </summary>
    public string SignProof(
        string method,
        Uri endpoint,
        string accessToken,
        byte[] body,
        string nonce,
        DateTimeOffset now) {
        if (method is not ("GET" or "POST" or "DELETE") ||
            endpoint.UserInfo.Length > 0 || endpoint.Query.Length > 0 || endpoint.Fragment.Length > 0) {
            throw new InvalidDataException("invalid_proof_request");
        }
        ProtocolEncoding.RequireDigest(nonce);
        var header = new {
            alg = "ES256",
            typ = "dpop+jwt",
            jwk = PublicJwk()
        };
        var claims = new {
            jti = Guid.NewGuid().ToString(),
            iat = now.ToUnixTimeSeconds(),
            ht = method,
            hq = endpoint.AbsoluteUri,
            n = nonce,
            at = ProtocolEncoding.Hash(Encoding.UTF8.GetBytes(accessToken)),
            hash = ProtocolEncoding.Hash(body)
        };
        return SignCompact(header, claims);
    }
    /// <summary>
    /// Runs the artifact, failure and info validators before anything is signed, so a bad result
    /// throws instead of producing a token.
    /// </summary>
    public SignedDeviceResult SignResult(CommandClaims command, ProcessResult result, DateTimeOffset now) {
        if (connector) { throw new InvalidOperationException("connector_key_cannot_sign_device_results"); }
        if (command.EnrollmentId != EnrollmentId) { throw new InvalidDataException("result_enrollment_mismatch"); }
        // Seven days is 604800 seconds. The checked addition throws rather than wrapping.
        const long lifetimeSeconds = 7 * 24 * 60 * 60;
        var expiresAt = checked(now.ToUnixTimeSeconds() + lifetimeSeconds);
        OutputArtifact.Validate(result.OutputArtifacts);
        result.ExecutionFailure?.Validate();
        result.ExecutionInfo?.Validate();
        var resultPayload = new DeviceResultPayload {
            Status = result.Status,
            StartedAt = result.StartedAt?.ToUnixTimeSeconds(),
            FinishedAt = result.FinishedAt.ToUnixTimeSeconds(),
            ExitCode = result.ExitCode,
            Stdout = result.Stdout,
            Stderr = result.Stderr,
            Truncated = result.Truncated,
            TerminationConfirmed = result.TerminationConfirmed,
            OutputArtifacts = result.OutputArtifacts,
            OutputCaptureFailure = result.OutputCaptureFailure,
            ExecutionFailure = result.ExecutionFailure,
            ExecutionInfo = result.ExecutionInfo,
        };
        // These exact bytes are both hashed into resultSha256 and returned encoded, so a verifier
        // can re-hash the decoded payload and compare.
        var resultBytes = JsonSerializer.SerializeToUtf8Bytes(resultPayload);
        // The 32 MiB limit (33554432 bytes) applies to the raw JSON, before base64url makes it
        // about a third larger.
        if (resultBytes.Length > 32 * 1024 * 1024) {
            throw new InvalidDataException("result_too_large");
        }
        // Copying the command's identifiers and payloadSha256 binds the result to one command. iss
        // and enrollmentId come from this key, not from the command.
        var claims = new {
            version = 1,
            iss = $"urn:dravobex:diagnostics:{EnrollmentId}",
            aud = "dravobex-support-results",
            sub = command.InstallationId,
            jti = Guid.NewGuid().ToString(),
            iat = now.ToUnixTimeSeconds(),
            nbf = now.ToUnixTimeSeconds(),
            exp = expiresAt,
            env = command.Environment,
            customerId = command.CustomerId,
            installationId = command.InstallationId,
            enrollmentId = EnrollmentId,
            sessionId = command.SessionId,
            commandId = command.CommandId,
            payloadSha256 = command.PayloadSha256,
            resultSha256 = ProtocolEncoding.Hash(resultBytes)
        };
        var header = new { alg = "ES256", typ = "dravobex-support-result+jwt", kid = KeyId };
        var token = SignCompact(header, claims);
        return new(token, Base64UrlEncoder.Encode(resultBytes));
    }
    /// <summary>
    /// Valid states: receiving, complete, cancelled or failed. ReceivedBytes must lie between 0 and
    /// ByteLength. Failed needs a valid failure code and every other state needs none. Complete
    /// needs every byte and a non-empty RemotePath. For ByteLength 100, "complete" at 99 bytes
    /// throws, while "receiving" at 100 passes.
    /// </summary>
    public SignedArtifactReceipt SignArtifactReceipt(
        ValidatedArtifact artifact,
        ArtifactProgress progress,
        string environment,
        DateTimeOffset now) {
        var manifest = artifact.Manifest;
        if (connector || manifest.EnrollmentId != EnrollmentId) {
            throw new InvalidDataException("artifact_device_key_required");
        }
        if (progress.State is not ("receiving" or "complete" or "cancelled" or "failed") ||
            progress.ReceivedBytes is < 0 || progress.ReceivedBytes > manifest.ByteLength ||
            (progress.State == "failed" ? !ArtifactFailure.IsValid(progress.FailureCode) : progress.FailureCode is not null) ||
            (progress.State == "complete" && (progress.ReceivedBytes != manifest.ByteLength ||
                string.IsNullOrEmpty(progress.RemotePath)))) {
            throw new InvalidDataException("invalid_transfer_progress");
        }
        // One timestamp feeds RecordedAt, iat and nbf, and exp is that value plus 604800.
        var now2 = now.ToUnixTimeSeconds();
        var receipt = new ArtifactReceipt {
            CustomerId = manifest.CustomerId,
            InstallationId = manifest.InstallationId,
            EnrollmentId = manifest.EnrollmentId,
            TransferId = manifest.TransferId,
            SessionId = manifest.SessionId,
            Privilege = manifest.Privilege,
            ByteLength = manifest.ByteLength,
            Sha256 = manifest.Sha256,
            ReceivedBytes = progress.ReceivedBytes,
            State = progress.State,
            RemotePath = progress.RemotePath,
            RecordedAt = now2,
            FailureCode = progress.FailureCode,
        };
        // The receipt follows the same pattern as results: the token carries the hash of these
        // bytes, and the bytes travel beside it encoded.
        var receiptBytes = JsonSerializer.SerializeToUtf8Bytes(receipt);
        // Environment comes from the caller, while every other identifier comes from the validated
        // manifest.
        var claims = new ArtifactReceiptClaims {
            Version = 1,
            Issuer = "urn:dravobex:diagnostics:" + EnrollmentId,
            Audience = "dravobex-support-results",
            Subject = manifest.InstallationId,
            TokenId = Guid.NewGuid().ToString(),
            IssuedAt = now2,
            NotBefore = now2,
            ExpiresAt = now2 + 7 * 24 * 60 * 60,
            Environment = environment,
            CustomerId = manifest.CustomerId,
            InstallationId = manifest.InstallationId,
            EnrollmentId = manifest.EnrollmentId,
            TransferId = manifest.TransferId,
            SessionId = manifest.SessionId,
            Privilege = manifest.Privilege,
            ManifestSha256 = artifact.ManifestSha256,
            ReceiptSha256 = ProtocolEncoding.Hash(receiptBytes),
        };
        var header = new { alg = "ES256", typ = "dravobex-support-artifact-receipt+jwt", kid = KeyId };
        return new(SignCompact(header, claims), Base64UrlEncoder.Encode(receiptBytes));
    }
    /// <summary>
    /// Produces JWS compact form: base64url header, a dot, base64url claims, then a signature over
    /// the ASCII bytes of those two parts. P1363 format gives the fixed 64-byte r-then-s value that
    /// ES256 tokens expect.
    /// </summary>
    private string SignCompact(object header, object claims) {
        var encodedHeader = Base64UrlEncoder.Encode(JsonSerializer.SerializeToUtf8Bytes(header));
        var encodedClaims = Base64UrlEncoder.Encode(JsonSerializer.SerializeToUtf8Bytes(claims));
        var input = encodedHeader + "." + encodedClaims;
        byte[] signature;
        // Signing happens under the lock so that Dispose cannot release the signer mid-signature.
        lock (gate) {
            signature = signer.SignData(Encoding.ASCII.GetBytes(input), HashAlgorithmName.SHA256,
                DSASignatureFormat.IeeeP1363FixedFieldConcatenation);
        }
        return input + "." + Base64UrlEncoder.Encode(signature);
    }
    /// <summary>
    /// Uses the same lock as signing and export, so disposal waits for a signature in progress. The
    /// instance cannot be used afterwards.
    /// </summary>
    public void Dispose() {
        lock (gate) { signer.Dispose(); key.Dispose(); }
    }
}

/// <summary>
/// Pairs the result token with the base64url of the payload bytes whose hash the token carries.
/// </summary>
public sealed record SignedDeviceResult(string ResultToken, string EncodedPayload);
