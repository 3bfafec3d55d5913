/*
 * Verifies signed ES256 JWTs and their encoded payloads for a diagnostics protocol: session,
 * command, lease or execution-grant, artifact grant and receipt, and enrollment receipt and
 * confirmation tokens. Every token goes through VerifyAsync. It checks the header against an
 * expected typ and a key from the TrustConfiguration, has JsonWebTokenHandler validate signature,
 * issuer, audience, algorithm and typ, then applies its own time and context rules. The public
 * methods bind those claims to the expected Target and to each other by comparing ids, privileges,
 * expiry windows and SHA-256 digests. Execution passes through ValidatePendingClaimsAsync for
 * session plus command, then AssertLease; renewals later revalidate leases against the accepted
 * command.
 */
using System.Collections.Frozen;
using System.IO;
using System.Security.Cryptography;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;
namespace Dravobex.Diagnostics.Core.Protocol;
public sealed class ExecutionVerifier
{
    /// <summary>
    /// Under System.Text.Json this attribute makes the header fail to deserialize if it carries any
    /// member other than alg, typ and kid. The required modifiers make all three mandatory, so
    /// headers with extra or missing parameters are refused before any key lookup.
    /// </summary>
    [System.Text.Json.Serialization.JsonUnmappedMemberHandling(System.Text.Json.Serialization.JsonUnmappedMemberHandling.Disallow)]
    private sealed record Header
    {
        [System.Text.Json.Serialization.JsonPropertyName("alg")]
        public required string Algorithm { get; init; }

        [System.Text.Json.Serialization.JsonPropertyName("typ")]
        public required string Type { get; init; }

        [System.Text.Json.Serialization.JsonPropertyName("kid")]
        public required string KeyId { get; init; }
    }

    /// <summary>
    /// Supplies the signing keys by kid, the expected issuer, audience and environment, and the
    /// clock used for every time check in VerifyAsync.
    /// </summary>
    private readonly TrustConfiguration Trust;

    public ExecutionVerifier(TrustConfiguration trust)
    {
        Trust = trust;
    }

    /// <summary>
    /// Shared token check. kind selects the expected typ header, and maxLifetime caps ExpiresAt
    /// minus IssuedAt in seconds. When receiptOnly is true, an already expired token is still
    /// accepted if it was issued less than 604800 seconds (seven days) ago.
    /// </summary>
    private async Task<T> VerifyAsync<T>(string token, string kind, int maxLifetime, bool receiptOnly = false)
            where T : CommonClaims
    {
        // The 16 KiB ceiling is checked before splitting, so an oversized string is rejected
        // without further parsing.
        if (token.Length > 16 * 1024)
            throw new InvalidDataException("token_too_large");

        var parts = token.Split('.');

        // A compact JWS has exactly three dot-separated segments; any other count, including a
        // five-part encrypted token, is refused.
        if (parts.Length != 3)
            throw new InvalidDataException("invalid_token");
        // The header is parsed before signature validation so the kid can pick the key. At this
        // point it is unverified and is used only for lookup and early rejection.
        var header = ProtocolEncoding.ReadStrict<Header>(ProtocolEncoding.Decode(parts[0], 1024));
        // Enrollment tokens use their own typ. Every other kind maps to
        // dravobex-support-{kind}+jwt.
        var expectedType = kind switch
        {
            "enrollment-receipt" => "dravobex-enrollment-receipt+jwt",
            "enrollment-confirmation" => "dravobex-enrollment-confirmation+jwt",
            _ => "dravobex-support-" + kind + "+jwt"
        };

        // Only ES256 is accepted, and the kid must name a key in Trust.Keys; an unknown kid fails
        // here rather than falling back to another key.
        if (header.Algorithm != "ES256" || header.Type != expectedType || !Trust.Keys.TryGetValue(header.KeyId, out var key))
            throw new InvalidDataException("untrusted_token_header");

        var payloadBytes = ProtocolEncoding.Decode(parts[1], 10000);
        // The payload is parsed strictly into T before the signature is checked. The object is
        // returned only after the handler validates the same token, so its fields then reflect
        // signed content.
        var unverified = ProtocolEncoding.ReadStrict<T>(payloadBytes);
        // Lifetime validation in the handler is off because the time rules below use
        // Trust.TimeProvider, the per-kind maxLifetime and the receiptOnly exception.
        // RequireExpirationTime still makes an exp claim mandatory, and ValidTypes repeats the typ
        // check with the handler's own parsing.
        var validationParameters = new TokenValidationParameters
        {
            RequireSignedTokens = true,
            ValidateIssuerSigningKey = true,
            IssuerSigningKey = key,
            ValidateIssuer = true,
            ValidIssuer = Trust.Issuer,
            ValidateAudience = true,
            ValidAudience = Trust.Audience,
            ValidAlgorithms = ["ES256"],
            ValidTypes = [expectedType],
            ValidateLifetime = false,
            RequireExpirationTime = true,
            IncludeTokenOnFailedValidation = false,
            LogValidationExceptions = false
        };
        var result = await new JsonWebTokenHandler().ValidateTokenAsync(token, validationParameters);

        if (!result.IsValid)
            throw new InvalidDataException("invalid_signature_or_context");

        // Current time in Unix seconds comes from the configured TimeProvider, so the clock can be
        // replaced through the trust configuration.
        var now = Trust.TimeProvider.GetUtcNow().ToUnixTimeSeconds();

        // Time rules traced for a command token (maxLifetime 60) at now = 1000. IssuedAt 1003
        // passes the 5-second future skew, but 1006 fails. NotBefore must equal IssuedAt.
        // ExpiresAt must be after now unless receiptOnly; with IssuedAt 1003, an ExpiresAt of 1063
        // passes while 1064 exceeds the lifetime. Version must be 1, and the environment must
        // match the configuration and be production, staging or test.
        if (unverified.Version != 1 || unverified.Environment != Trust.Environment || unverified.Issuer != Trust.Issuer || unverified.Audience != Trust.Audience ||
        unverified.Environment is not ("production" or "staging" or "test") ||
        unverified.IssuedAt < 0 || unverified.NotBefore != unverified.IssuedAt || unverified.IssuedAt > now + 5 ||
        (!receiptOnly && unverified.ExpiresAt <= now) || (receiptOnly && now - unverified.IssuedAt >= 604800) ||
        unverified.ExpiresAt <= unverified.IssuedAt || unverified.ExpiresAt - unverified.IssuedAt > maxLifetime)
            throw new InvalidDataException("invalid_token_context_or_time");

        // All four routing ids must be well formed before any caller compares them against its
        // Target.
        ProtocolEncoding.RequireId(unverified.CustomerId);
        ProtocolEncoding.RequireId(unverified.InstallationId);
        ProtocolEncoding.RequireId(unverified.EnrollmentId);
        ProtocolEncoding.RequireId(unverified.TokenId);
        return unverified;
    }

    /// <summary>
    /// The manifest is decoded and checked against the target and privilege ceiling first, then the
    /// grant token is verified, then the two are bound together. The grant's ManifestSha256 must
    /// equal the hash of the exact decoded manifest bytes, which ties the grant to those bytes
    /// rather than to the parsed fields.
    /// </summary>
    public async Task<ValidatedArtifact> ValidateArtifactGrantAsync(string token, string encodedManifest, Target target, string maximumPrivilege)
    {
        var manifestBytes = ProtocolEncoding.Decode(encodedManifest, 8192);
        var manifest = ProtocolEncoding.ReadStrict<ArtifactManifest>(manifestBytes);
        manifest.Validate(target, maximumPrivilege);
        var grant = await VerifyAsync<ArtifactGrantClaims>(token, "artifact-grant", 14400);
        AssertTarget(grant, target);
        ProtocolEncoding.RequireDigest(grant.ManifestSha256);

        // Grant and manifest must agree on installation, transfer, session, privilege and expiry,
        // and only to-device transfers are granted here.
        if (grant.Subject != target.InstallationId || grant.TransferId != manifest.TransferId || grant.SessionId != manifest.SessionId ||
        grant.Privilege != manifest.Privilege || grant.ExpiresAt != manifest.ExpiresAt || manifest.Direction != "to-device" || !ProtocolEncoding.Equal(ProtocolEncoding.Hash(manifestBytes), grant.ManifestSha256))
            throw new InvalidDataException("transfer_grant_mismatch");
        return new ValidatedArtifact(manifest, grant.ManifestSha256);
    }

    /// <summary>
    /// Receipt tokens may live up to 604800 seconds. The signed claims carry the hash of the
    /// receipt payload, so the payload bytes are hashed as received and compared. Both are then
    /// matched to the manifest approved earlier through ValidateArtifactGrantAsync.
    /// </summary>
    public async Task<ArtifactReceipt> ValidateArtifactReceiptAsync(string token, string encodedPayload, ValidatedArtifact artifact, Target target)
    {
        var claims = await VerifyAsync<ArtifactReceiptClaims>(token, "artifact-receipt", 604800);
        AssertTarget(claims, target);
        var bytes = ProtocolEncoding.Decode(encodedPayload, 8192);
        var receipt = ProtocolEncoding.ReadStrict<ArtifactReceipt>(bytes);
        AssertTarget(receipt, target);
        var manifest = artifact.Manifest;

        // State rules: failed requires a FailureCode accepted by ArtifactFailure.IsValid, and
        // every other state requires no FailureCode. Complete also requires ReceivedBytes equal to
        // the manifest length and a non-empty RemotePath. For a 4096-byte manifest, receiving at
        // 1000 bytes passes, but complete at 4095 fails. RecordedAt must equal the token's
        // IssuedAt.
        if (claims.Subject != target.InstallationId || claims.TransferId != manifest.TransferId || claims.SessionId != manifest.SessionId || claims.Privilege != manifest.Privilege ||
        !ProtocolEncoding.Equal(claims.ManifestSha256, artifact.ManifestSha256) || !ProtocolEncoding.Equal(claims.ReceiptSha256, ProtocolEncoding.Hash(bytes)) ||
        receipt.TransferId != manifest.TransferId || receipt.SessionId != manifest.SessionId || receipt.Privilege != manifest.Privilege || receipt.RecordedAt != claims.IssuedAt ||
        receipt.ByteLength != manifest.ByteLength || !ProtocolEncoding.Equal(receipt.Sha256, manifest.Sha256) || receipt.ReceivedBytes < 0 || receipt.ReceivedBytes > manifest.ByteLength ||
        receipt.State is not ("receiving" or "complete" or "cancelled" or "failed") || (receipt.RemotePath?.Length > 1024) ||
        (receipt.State == "failed" ? !ArtifactFailure.IsValid(receipt.FailureCode) : receipt.FailureCode is not null) ||
        (receipt.State == "complete" && (receipt.ReceivedBytes != manifest.ByteLength || string.IsNullOrEmpty(receipt.RemotePath)))
        )
            throw new InvalidDataException("transfer_receipt_mismatch");
        return receipt;
    }

    /// <summary>
    /// Usable only with a trust configuration whose audience is the enrollment audience, which is
    /// checked before any token work. Receipts may live up to 900 seconds.
    /// </summary>
    public async Task<EnrollmentReceiptClaims> ValidateEnrollmentReceiptAsync(
            string token, Target target, string requestSha256, string deviceThumbprint, string machineBindingSha256)
    {
        if (Trust.Audience != "dravobex-diagnostics-enrollment")
            throw new InvalidDataException("enrollment_trust_required");
        var receipt = await VerifyAsync<EnrollmentReceiptClaims>(token, "enrollment-receipt", 900);
        ValidateEnrollmentBinding(receipt, target, requestSha256, deviceThumbprint, machineBindingSha256);
        return receipt;
    }

    /// <summary>
    /// The confirmation token lives at most 60 seconds. On top of the shared enrollment binding,
    /// its ConfirmationNonce must equal the nonce the caller supplies, and both values are
    /// digest-checked first.
    /// </summary>
    public async Task<EnrollmentConfirmationClaims> ValidateEnrollmentConfirmationAsync(
            string token, Target target, string requestSha256, string deviceThumbprint, string machineBindingSha256, string confirmationNonce)
    {
        if (Trust.Audience != "dravobex-diagnostics-enrollment")
            throw new InvalidDataException("enrollment_trust_required");
        ProtocolEncoding.RequireDigest(confirmationNonce);
        var confirmation = await VerifyAsync<EnrollmentConfirmationClaims>(token, "enrollment-confirmation", 60);
        ValidateEnrollmentBinding(confirmation, target, requestSha256, deviceThumbprint, machineBindingSha256);
        ProtocolEncoding.RequireDigest(confirmation.ConfirmationNonce);
        if (!ProtocolEncoding.Equal(confirmation.ConfirmationNonce, confirmationNonce))
            throw new InvalidDataException("enrollment_confirmation_nonce_mismatch");
        return confirmation;
    }

    /// <summary>
    /// Shared by receipt and confirmation; the confirmation claims are passed where receipt claims
    /// are expected. TokenId must equal the target's EnrollmentId, and consent and policy versions
    /// must be positive. Request hash, device thumbprint and machine binding hash must match the
    /// caller's values, with all six digests format-checked before comparison.
    /// </summary>
    private static void ValidateEnrollmentBinding(
            EnrollmentReceiptClaims receipt, Target target, string requestSha256, string deviceThumbprint, string machineBindingSha256)
    {
        AssertTarget(receipt, target);
        ProtocolEncoding.RequireId(receipt.ConsentId);
        foreach (var digest in new[] { receipt.RequestSha256, receipt.DeviceThumbprint, receipt.MachineBindingSha256,
                requestSha256, deviceThumbprint, machineBindingSha256 })
            ProtocolEncoding.RequireDigest(digest);

        if (receipt.Subject != target.InstallationId || receipt.TokenId != target.EnrollmentId ||
                receipt.ConsentVersion <= 0 || receipt.PolicyVersion <= 0 ||
                !ProtocolEncoding.Equal(receipt.RequestSha256, requestSha256) ||
                !ProtocolEncoding.Equal(receipt.DeviceThumbprint, deviceThumbprint) ||
                !ProtocolEncoding.Equal(receipt.MachineBindingSha256, machineBindingSha256))
            throw new InvalidDataException("enrollment_receipt_binding_mismatch");
    }

    /// <summary>
    /// A payload with a non-null Execution marks an administration command. That needs an
    /// execution-grant of up to 14400 seconds whose expiry stays within the command's IssuedAt plus
    /// TimeoutSeconds. Otherwise a lease of at most 60 seconds is required. The result carries the
    /// lease expiry.
    /// </summary>
    public async Task<ValidatedExecution> ValidateAsync(ExecutionEnvelope envelope, Target target, string allowedPrivilege)
    {
        var (session, command, payload) = await ValidatePendingAsync(
                envelope.SessionToken, envelope.CommandToken, envelope.EncodedPayload, target, allowedPrivilege);
        bool administration = payload.Execution is not null;
        var lease = await VerifyAsync<LeaseClaims>(
                envelope.LeaseToken, administration ? "execution-grant" : "lease", administration ? 14400 : 60);
        AssertLease(lease, session, command, envelope.Challenge, target, administration ? payload.TimeoutSeconds : null);
        return new ValidatedExecution(command, payload, lease.ExpiresAt);
    }

    /// <summary>
    /// Handles a command whose payload could not be parsed, so there is no Execution field to
    /// choose the lease kind. The lease header's typ is read unverified to pick the kind.
    /// VerifyAsync then requires that same typ, so any other header is checked as a plain lease. No
    /// administration timeout bound applies here.
    /// </summary>
    public async Task<CommandClaims> ValidateUnreadablePayloadLeaseAsync(ExecutionEnvelope envelope, Target target, string allowedPrivilege)
    {
        var accepted = await ValidatePendingAcceptanceAsync(
                envelope.SessionToken, envelope.CommandToken, envelope.EncodedPayload, target, allowedPrivilege);
        // A readable payload must go through ValidateAsync; this path accepts only the unreadable
        // case.
        if (accepted.Payload is not null)
            throw new InvalidDataException("payload_is_readable");
        if (envelope.LeaseToken.Length > 16 * 1024)
            throw new InvalidDataException("token_too_large");
        var parts = envelope.LeaseToken.Split('.');
        if (parts.Length != 3)
            throw new InvalidDataException("invalid_token");
        var header = ProtocolEncoding.ReadStrict<Header>(ProtocolEncoding.Decode(parts[0], 1024));
        bool administration = header.Type == "dravobex-support-execution-grant+jwt";
        var lease = await VerifyAsync<LeaseClaims>(
                envelope.LeaseToken, administration ? "execution-grant" : "lease", administration ? 14400 : 60);
        AssertLease(lease, accepted.Session, accepted.Claims, envelope.Challenge, target, null);
        return accepted.Claims;
    }

    /// <summary>
    /// The lease must name the target installation, the session and the command, and expire no
    /// later than the session. When a timeout is given, it must also expire no later than command
    /// IssuedAt plus timeout: a command issued at 1000 with timeout 300 allows expiry up to 1300.
    /// It must be issued no earlier than the command, carry Allowed, and repeat the command's
    /// payload hash and the caller's challenge.
    /// </summary>
    private static void AssertLease(LeaseClaims lease, SessionClaims session, CommandClaims command, string challenge, Target target, int? administrationTimeoutSeconds)
    {
        AssertTarget(lease, target);
        foreach (string id in new[] { lease.SessionId, lease.CommandId })
            ProtocolEncoding.RequireId(id);
        foreach (string digest in new[] { lease.PayloadSha256, lease.Challenge, challenge })
            ProtocolEncoding.RequireDigest(digest);
        if (lease.Subject != target.InstallationId || lease.SessionId != session.SessionId || lease.CommandId != command.CommandId ||
                lease.ExpiresAt > session.ExpiresAt ||
                (administrationTimeoutSeconds is int timeout && lease.ExpiresAt > command.IssuedAt + timeout) ||
                lease.IssuedAt < command.IssuedAt || !lease.Allowed ||
                !ProtocolEncoding.Equal(lease.PayloadSha256, command.PayloadSha256) ||
                !ProtocolEncoding.Equal(lease.Challenge, challenge))
            throw new InvalidDataException("execution_context_mismatch");
    }

    /// <summary>
    /// Reads the payload against the command's PayloadSha256 and lets any read error propagate.
    /// </summary>
    public async Task<(SessionClaims Session, CommandClaims Command, CommandPayload Payload)>
            ValidatePendingAsync(string sessionToken, string commandToken, string encodedPayload, Target target, string allowedPrivilege)
    {
        var (session, command) = await ValidatePendingClaimsAsync(sessionToken, commandToken, target, allowedPrivilege);
        var payload = ProtocolEncoding.ReadPayload(encodedPayload, command.PayloadSha256);
        return (session, command, payload);
    }
    /// <summary>
    /// Same as ValidatePendingAsync, except a JsonException while reading the payload yields a null
    /// Payload instead of failing. Other exceptions still propagate, and the session and command
    /// checks always run first.
    /// </summary>
    public async Task<PendingAcceptance> ValidatePendingAcceptanceAsync(string sessionToken, string commandToken, string encodedPayload, Target target, string allowedPrivilege)
    {
        var (session, command) = await ValidatePendingClaimsAsync(sessionToken, commandToken, target, allowedPrivilege);
        CommandPayload? payload;
        try { payload = ProtocolEncoding.ReadPayload(encodedPayload, command.PayloadSha256); }
        catch (JsonException) { payload = null; }
        return new(session, command, payload);
    }

    /// <summary>
    /// allowedPrivilege is the local ceiling and is format-checked before any token work. Session
    /// tokens may live 14400 seconds and command tokens 60.
    /// </summary>
    private async Task<(SessionClaims Session, CommandClaims Command)> ValidatePendingClaimsAsync(
            string sessionToken, string commandToken, Target target, string allowedPrivilege)
    {
        ProtocolEncoding.RequirePrivilege(allowedPrivilege);
        var session = await VerifyAsync<SessionClaims>(sessionToken, "session", 14400);
        var command = await VerifyAsync<CommandClaims>(commandToken, "command", 60);

        foreach (var claims in new CommonClaims[] { session, command })
            AssertTarget(claims, target);

        foreach (var id in new[] { session.SessionId, command.SessionId, command.CommandId })
            ProtocolEncoding.RequireId(id);

        foreach (var digest in new[] { session.Confirmation.Thumbprint, command.PayloadSha256 })
            ProtocolEncoding.RequireDigest(digest);

        ProtocolEncoding.RequirePrivilege(session.Privilege);
        ProtocolEncoding.RequirePrivilege(command.Privilege);

        // The command must belong to the session: same session id, actor, privilege and policy
        // version, with its validity window inside the session's. Sequence is limited to 1 through
        // 2^53−1, the largest integer a double represents exactly.
        if (session.ActorType is not ("human" or "workload") || session.ActorId.Length is < 1 or > 512 ||
                command.ActorId.Length is < 1 or > 512 || session.ClientId.Length is < 1 or > 128 ||
                command.Sequence is < 1 or > 9007199254740991 || command.PolicyVersion <= 0 ||
                command.Subject != target.InstallationId || command.SessionId != session.SessionId || command.ActorId != session.ActorId ||
                command.Privilege != session.Privilege || command.PolicyVersion != session.PolicyVersion ||
                command.ExpiresAt > session.ExpiresAt || command.IssuedAt < session.IssuedAt)
            throw new InvalidDataException("execution_context_mismatch");

        // Only administrator commands need the local ceiling check; other privileges pass once
        // they match the session.
        if (command.Privilege == "administrator" && allowedPrivilege != "administrator")
            throw new InvalidDataException("local_elevation_denied");
        return (session, command);
    }

    /// <summary>
    /// receiptOnly lets a command token past its expiry look up its receipt for up to seven days
    /// after issue. The checks are narrower than for execution and need no session token.
    /// </summary>
    public async Task<CommandClaims> ValidateReceiptLookupAsync(string commandToken, Target target)
    {
        var command = await VerifyAsync<CommandClaims>(commandToken, "command", 60, receiptOnly: true);
        AssertTarget(command, target);
        ProtocolEncoding.RequireId(command.CommandId);
        ProtocolEncoding.RequireId(command.SessionId);
        ProtocolEncoding.RequireDigest(command.PayloadSha256);
        ProtocolEncoding.RequirePrivilege(command.Privilege);
        if (command.Subject != target.InstallationId || command.Sequence < 1 || command.PolicyVersion < 1)
            throw new InvalidDataException("invalid_receipt_lookup");
        return command;
    }
    /// <summary>
    /// Uses the normal 60-second lifetime and checks only the target and ids; payload and session
    /// binding are not repeated here.
    /// </summary>
    public async Task<CommandClaims> ValidateCommandStartAsync(string commandToken, Target target)
    {
        var command = await VerifyAsync<CommandClaims>(commandToken, "command", 60);
        AssertTarget(command, target);
        ProtocolEncoding.RequireId(command.CommandId);
        ProtocolEncoding.RequireId(command.SessionId);
        if (command.Subject != target.InstallationId)
            throw new InvalidDataException("command_target_mismatch");
        return command;
    }
    /// <summary>
    /// historyOnly is passed as receiptOnly, so an expired session can still be accepted for up to
    /// seven days. The session's token id must be its session id and its subject must be its actor.
    /// Client id and confirmation thumbprint must equal the connecting client's values.
    /// </summary>
    public async Task<SessionClaims> ValidateConnectorSessionAsync(
            string token, Target target, string clientId, string thumbprint, bool historyOnly = false)
    {
        var session = await VerifyAsync<SessionClaims>(token, "session", 14400, historyOnly);
        AssertTarget(session, target);
        ProtocolEncoding.RequireId(session.SessionId);
        ProtocolEncoding.RequirePrivilege(session.Privilege);
        ProtocolEncoding.RequireDigest(session.Confirmation.Thumbprint);
        if (session.ActorType is not ("human" or "workload") || session.ActorId.Length is < 1 or > 512 ||
                session.PolicyVersion < 1 || session.TokenId != session.SessionId ||
                session.ClientId != clientId || session.Subject != session.ActorId ||
                !ProtocolEncoding.Equal(session.Confirmation.Thumbprint, thumbprint))
            throw new InvalidDataException("connector_session_mismatch");
        return session;
    }

    /// <summary>
    /// Validates a replacement lease for an accepted command and returns its expiry. With
    /// administrationDeadline set, an execution-grant is expected whose ExpiresAt equals that
    /// deadline exactly, so renewal cannot extend it. Without it, a lease of at most 60 seconds is
    /// expected.
    /// </summary>
    public async Task<long> ValidateRenewalAsync(
            string token, Target target, CommandClaims command, string challenge, long? administrationDeadline = null)
    {
        var lease = await VerifyAsync<LeaseClaims>(
                token, administrationDeadline is null ? "lease" : "execution-grant", administrationDeadline is null ? 60 : 14400);
        AssertTarget(lease, target);
        if (lease.Subject != target.InstallationId || lease.SessionId != command.SessionId || lease.CommandId != command.CommandId ||
                (administrationDeadline is not null && lease.ExpiresAt != administrationDeadline.Value) ||
                !ProtocolEncoding.Equal(lease.PayloadSha256, command.PayloadSha256) ||
                !ProtocolEncoding.Equal(lease.Challenge, challenge))
            throw new InvalidDataException("lease_context_mismatch");
        // Allowed is checked after the context. A well-bound refusal of an administration grant
        // therefore becomes a cancellation, while the same refusal of a plain lease is reported as
        // a mismatch.
        if (!lease.Allowed)
            throw administrationDeadline is null ? new InvalidDataException("lease_context_mismatch") : new RemoteCommandCancelledException();
        return lease.ExpiresAt;
    }

    /// <summary>
    /// Compares customer, installation and enrollment ids. Claim types are passed here as Target,
    /// so every token's routing ids are checked the same way.
    /// </summary>
    public static void AssertTarget(Target actual, Target expected)
    {
        if (
        actual.CustomerId != expected.CustomerId ||
        actual.InstallationId != expected.InstallationId ||
        actual.EnrollmentId != expected.EnrollmentId
        )

            throw new InvalidDataException("target_mismatch");
    }
}
