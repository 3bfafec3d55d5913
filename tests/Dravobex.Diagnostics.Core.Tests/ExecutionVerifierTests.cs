/*
 * Builds a trust configuration around a test key and signs a support-command token for one device.
 * The verifier must accept that token and must reject the same signature once the payload names
 * another command.
 */
using Dravobex.Diagnostics.Core.Protocol;
using Microsoft.IdentityModel.Tokens;
using Xunit;

namespace Dravobex.Diagnostics.Core.Tests;

public class ExecutionVerifierTests
{
    /// <summary>
    /// One device identity serves the whole test: the token's sub and installationId claims, and
    /// the Target given to the verifier, all come from it.
    /// </summary>
    private static readonly Target Device = new()
    {
        CustomerId = Guid.NewGuid().ToString(), InstallationId = Guid.NewGuid().ToString(), EnrollmentId = Guid.NewGuid().ToString()
    };

    [Fact]
    public async Task SignedCommandIsAcceptedAndATamperedOneRejected()
    {
        using var keys = new TestKeys();
        // The public key is registered under the same id that TestKeys writes as kid into every
        // token header; the issuer, audience and environment given here match the iss, aud and env
        // claims.
        var trust = new TrustConfiguration("https://authority.test/", "dravobex-diagnostics", "test",
            new Dictionary<string, SecurityKey> { ["authority-1"] = keys.SecurityKey }, TimeProvider.System);
        var verifier = new ExecutionVerifier(trust);
        // The token is valid from now for 60 seconds, and the verifier checks it against the
        // system clock well inside that window.
        var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        var commandId = Guid.NewGuid().ToString();
        var token = keys.Sign("dravobex-support-command+jwt", new Dictionary<string, object>
        {
            ["version"] = 1, ["iss"] = "https://authority.test/", ["aud"] = "dravobex-diagnostics", ["sub"] = Device.InstallationId,
            ["jti"] = Guid.NewGuid().ToString(), ["iat"] = now, ["nbf"] = now, ["exp"] = now + 60, ["env"] = "test",
            ["customerId"] = Device.CustomerId, ["installationId"] = Device.InstallationId, ["enrollmentId"] = Device.EnrollmentId,
            ["sessionId"] = Guid.NewGuid().ToString(), ["commandId"] = commandId, ["actorId"] = "support-agent",
            ["privilege"] = "standard", ["sequence"] = 1, ["payloadSha256"] = ProtocolEncoding.Hash([1, 2, 3]), ["policyVersion"] = 1
        });

        var command = await verifier.ValidateCommandStartAsync(token, Device);
        Assert.Equal(commandId, command.CommandId);

        // The same signature over a payload that names another command.
        var parts = token.Split('.');
        // The second dot-separated segment is the payload; swapping in another command id and
        // re-encoding it keeps the header and signature unchanged, so only the signature check can
        // catch the change.
        var forged = Base64UrlEncoder.Encode(Base64UrlEncoder.Decode(parts[1]).Replace(commandId, Guid.NewGuid().ToString()));
        var error = await Assert.ThrowsAsync<InvalidDataException>(() => verifier.ValidateCommandStartAsync(parts[0] + "." + forged + "." + parts[2], Device));
        Assert.Equal("invalid_signature_or_context", error.Message);
    }
}
