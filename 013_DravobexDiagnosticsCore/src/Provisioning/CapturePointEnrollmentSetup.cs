/*
 * Enrolls a CapturePoint support installation from a handoff and returns the committed enrollment
 * configuration. EnsureAsync claims a protected state directory and looks for
 * capturepoint-setup.json. If the file is absent, it derives the identifiers, persists them, and
 * has a permit issued and confirmed within a 60-second deadline. On every path it then loads or
 * renews the permit, commits a verified receipt and cleans up. The public constructor runs as the
 * current agent user, while ForService runs under the system host for a given SID. Each uses a
 * distinct key prefix, so their keys and claims are named apart.
 */
using System.Buffers;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;
using Dravobex.Diagnostics.Core.Configuration;
using Dravobex.Diagnostics.Core.Execution;
using Dravobex.Diagnostics.Core.Protocol;
using Dravobex.Diagnostics.Core.Storage;
using Dravobex.Diagnostics.Core.Transport;
namespace Dravobex.Diagnostics.Core.Provisioning;
public sealed class CapturePointEnrollmentSetup {
    public static string DefaultStatePath => Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Dravobex", "CapturePoint.Support");
    public string StatePath { get; }
    private readonly Func<(string Sid, string Privilege)> identity;
    private readonly string keyPrefix;
    private readonly Func<DateTimeOffset, string, bool>? superseded;
    public CapturePointEnrollmentSetup(string statePath, Func<DateTimeOffset, string, bool>? superseded = null) {
        StatePath = statePath;
        keyPrefix = "Dravobex.CapturePoint.Support.";
        this.superseded = superseded;
        // The identity check runs on each EnsureAsync call, not at construction. The privilege is
        // "administrator" only when the agent user is elevated.
        identity = () => { var user = CurrentUserExecutionPolicy.RequireAgentUser(); return (user.Sid, user.Elevated ? "administrator" : "standard"); };
    }
    private CapturePointEnrollmentSetup(string statePath, string userSid) {
        StatePath = statePath;
        keyPrefix = "Dravobex.CapturePoint.SupportService.";
        // The parsed value is discarded. The call runs at construction so that a SID it rejects
        // fails here rather than later.
        _ = CurrentUserExecutionPolicy.ParseUserSid(userSid);
        identity = () => { ServiceExecutionPolicy.RequireSystemHost(); return (userSid, "administrator"); };
    }
    public static CapturePointEnrollmentSetup ForService(string statePath, string userSid) => new(statePath, userSid);
    public async Task<EnrollmentConfiguration> EnsureAsync(CapturePointHandoff handoff, CancellationToken token) {
        var (sid, privilege) = identity();
        // The credential is parsed before any directory work, so a bad credential throws before a
        // claim is taken.
        _ = handoff.Credential();
        var directory = new ProtectedStateDirectory(StatePath);
        var enrollments = new EnrollmentConfigurationStore(directory);
        while (true) {
            directory.Claim(keyPrefix, sid);
            var existing = ReadSetup(directory);
            // Until a setup file exists, the key name ends in "provisioning". After that it ends
            // in the stored enrollment id.
            var key = new InstallationKey(directory, keyPrefix + (existing?.EnrollmentId ?? "provisioning"));
            var bootstrap = new EnrollmentBootstrapStore(directory, key, userSid: null);

            if (existing is null) {
                // Having no setup file but an existing configuration, pending request or
                // authorization is an inconsistent state, and the method refuses to proceed.
                if (enrollments.TryRead(out _) || bootstrap.PendingPath is not null || bootstrap.HasAuthorization())
                    throw new InvalidOperationException("capturepoint_partial_setup");
                try {
                    HardwareRequirementPolicy.Verify(HardwareKeyAvailable());
                    var requireHardware = HardwareRequirementPolicy.Require();
                    using var deadline = CancellationTokenSource.CreateLinkedTokenSource(token);
                    // The 60-second limit covers only permit issuance and confirmation. The
                    // renewal and commit below use the caller's token alone.
                    deadline.CancelAfter(TimeSpan.FromSeconds(60));
                    string installationId = handoff.Credential().InstallationId;
                    string enrollmentId = LicensedEnrollmentSetup.SupportId("enrollment", "capturepoint", installationId);
                    string customerId = LicensedEnrollmentSetup.SupportId("customer", "capturepoint", handoff.Credential().LedgerId);
                    string installationSupportId = LicensedEnrollmentSetup.SupportId("installation", "capturepoint", installationId);
                    // The setup state is written before any network call. A later run then finds
                    // it and takes the else branch instead of issuing again.
                    directory.Write("capturepoint-setup.json", JsonSerializer.SerializeToUtf8Bytes(new SetupState(1,
                        enrollmentId, customerId, installationSupportId, requireHardware), ProtocolEncoding.Options), 4096);
                    // Now that the enrollment id is known, the key is renamed. The claim is
                    // retired and taken again, and the bootstrap store is rebuilt on the new key.
                    key = new InstallationKey(directory, keyPrefix + enrollmentId);
                    directory.RetireClaim(keyPrefix, sid);
                    directory.Claim(keyPrefix, sid);
                    bootstrap = new EnrollmentBootstrapStore(directory, key, userSid: null);
                    var request = bootstrap.BuildRequest(customerId, installationSupportId);
                    using var transport = EnrollmentTransport.ProductionForProduct("capturepoint");
                    string authority = await bootstrap.IssuePermitAsync(async () => {
                        string issued = await transport.IssueCapturePointPermitAsync(
                            request, handoff.InstallationCredential, handoff.DisplayName, deadline.Token);
                        // The permit is saved as soon as the transport returns it, before
                        // confirmation starts.
                        bootstrap.SavePermit(issued);
                        return issued;
                    }, deadline.Token);
                    // The same nonce is sent with ConfirmAsync and then handed to
                    // AcceptConfirmationAsync.
                    string nonce = bootstrap.BeginConfirmation();
                    VerifiedEnrollmentConfirmation receipt = await transport.ConfirmAsync(request, nonce, deadline.Token);
                    await bootstrap.AcceptConfirmationAsync(receipt.Token, nonce);
                } catch (Exception exception) when (exception is not OperationCanceledException) {
                    // When the callback reports the attempt as superseded, the loop restarts: it
                    // claims again and rereads the setup.
                    if (superseded?.Invoke(DateTimeOffset.UtcNow, keyPrefix) == true) continue;
                    // State is retired only when nothing is pending and no authorization exists,
                    // so partial progress is kept. The original exception is then rethrown.
                    if (bootstrap.PendingPath is null && !bootstrap.HasAuthorization()) { directory.Retire(); key.RetireEncryptionKey(); }
                    throw;
                }
            } else {
                // The claim is retired whether or not the stored hardware requirement passes
                // verification.
                try { HardwareRequirementPolicy.Verify(existing.RequireHardwareKey); } finally { directory.RetireClaim(keyPrefix, sid); }
            }

            // This is read again because the first-time branch has just written the file. On
            // either path it exists here.
            var setup = ReadSetup(directory)!;
            // With requireExpired set to true, renewal is asked for only in the case the name
            // implies. The renewal sends the stored support installation id, not the raw
            // credential value.
            string permit = bootstrap.LoadOrRenewPermit(() => {
                using var renewal = new EnrollmentTransport();
                return renewal.RenewCapturePointPermitAsync(handoff.InstallationCredential, setup.InstallationId);
            }, token, requireExpired: true);
            var committed = await bootstrap.CommitVerifiedAsync(LicensedEnrollmentSetup.CommittedReceipt(
                permit, handoff.Credential().Target(setup.EnrollmentId), "capturepoint"), "capturepoint", token);
            await bootstrap.CleanupConfirmedAsync(committed.Token);
            // The display name always comes from the current handoff, overriding the committed
            // value.
            return committed.Configuration with { DisplayName = handoff.DisplayName };
        }
    }
    /// <summary>
    /// This builds a version 2 enabled configuration with fixed origins, issuer, audience and
    /// trusted keys. The privilege defaults to "standard".
    /// </summary>
    internal static EnrollmentConfiguration Configuration(Target target, string userSid, bool hardware, string privilege = "standard") => new() {
        Version = 2, Target = target, AuthorityOrigin = "https://support-authority.example/",
        BrokerOrigin = "https://support-broker.example/", Issuer = "https://support-authority.example/",
        Audience = "dravobex-diagnostics", Environment = "production",
        Privilege = privilege, StandardWorkerSid = userSid, RequireHardwareKey = hardware, Enabled = true,
        TrustedKeys = ProductionSupportProfile.ExecutionKeys, Product = "capturepoint" };
    /// <summary>
    /// Unknown JSON members are rejected, and ReadSetup accepts only version 1.
    /// </summary>
    [JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
    internal sealed record SetupState(
        [property: JsonPropertyName("v")] int Version,
        [property: JsonPropertyName("enrollmentId")] string EnrollmentId,
        [property: JsonPropertyName("customerId")] string CustomerId,
        [property: JsonPropertyName("installationId")] string InstallationId,
        [property: JsonPropertyName("requireHardwareKey")] bool RequireHardwareKey
    );
    private void Retire() {
        // The state directory is moved to a sibling named with a 17-digit UTC stamp down to the
        // millisecond.
        string retired = StatePath + ".retired-" + DateTimeOffset.UtcNow.ToString("yyyyMMddHHmmssfff", CultureInfo.InvariantCulture);
        Directory.Move(StatePath, retired);
    }
    /// <summary>
    /// Returns null only when the file is absent. A wrong version or an identifier that RequireId
    /// rejects throws instead.
    /// </summary>
    private static SetupState? ReadSetup(ProtectedStateDirectory directory) {
        string path = directory.PrivateFile("capturepoint-setup.json", 4096);
        if (!File.Exists(path)) return null;
        var state = ProtocolEncoding.ReadStrict<SetupState>(File.ReadAllBytes(path));
        if (state.Version != 1) throw new InvalidDataException("invalid_capturepoint_setup");
        _ = ProtocolEncoding.RequireId(state.EnrollmentId);
        _ = ProtocolEncoding.RequireId(state.CustomerId);
        _ = ProtocolEncoding.RequireId(state.InstallationId);
        return state;
    }
    /// <summary>
    /// Probes for a hardware key by creating a throwaway, non-exportable P-256 signing key in the
    /// platform crypto provider under a random name, then deleting it. A CryptographicException
    /// from either step yields false.
    /// </summary>
    private static bool HardwareKeyAvailable() {
        try {
            using var key = System.Security.Cryptography.CngKey.Create(
                System.Security.Cryptography.CngAlgorithm.ECDsaP256, "Dravobex.CapturePoint.Support.Probe." + Guid.NewGuid().ToString("N"),
                new() { Provider = new("Microsoft Platform Crypto Provider"), ExportPolicy = System.Security.Cryptography.CngExportPolicies.None,
                    KeyUsage = System.Security.Cryptography.CngKeyUsages.Signing });
            key.Delete();
            return true;
        } catch (System.Security.Cryptography.CryptographicException) { return false; }
    }
}
