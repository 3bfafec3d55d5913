using Dravobex.Diagnostics.Core.Protocol;
using System.Text.Json;
using Microsoft.IdentityModel.Tokens;

namespace Dravobex.Diagnostics.Core.Transport;

internal sealed partial class MachineConnectionClient
{
    /// <summary>
    /// Opens a fresh machine connection: asks the authority for a challenge, answers it with the platform's attested
    /// document for the challenge nonce and this process's public key, and keeps the connection until its expiry,
    /// counted on the monotonic clock from before the answer was sent. A failure holds off the next attempt for 30
    /// seconds.
    /// </summary>
    private async Task RefreshAsync()
    {
        var token = lifetime.Token;
        try
        {
            var requestId = Guid.NewGuid().ToString();
            var challenge = await RemoteResponse.ReadAsync(
                async () => ProtocolEncoding.ReadStrict<MachineChallenge>(await send(
                    new Uri(authority, "v1/machine-connections/challenges").AbsoluteUri,
                    JsonSerializer.SerializeToUtf8Bytes(new
                    {
                        requestId,
                        customerId = target.CustomerId,
                        installationId = target.InstallationId,
                        enrollmentId = target.EnrollmentId
                    }), requestId, token)),
                value =>
                {
                    ProtocolEncoding.RequireId(value.ChallengeId);
                    if (value.RequestId != requestId || value.Nonce.Length != 10 || value.Nonce.Any(c => c is < '0' or > '9'))
                        throw new InvalidDataException("invalid_machine_challenge");
                });
            var now = clock.GetUtcNow().ToUnixTimeSeconds();
            // A challenge must still be open and close within five minutes.
            if (challenge.ExpiresAt <= now || challenge.ExpiresAt - now > 300) throw new SupportChallengeTimingException();
            var document = await readEvidence(challenge.Nonce, token);
            var started = clock.GetTimestamp();
            var receipt = await RemoteResponse.ReadAsync(
                async () => ProtocolEncoding.ReadStrict<MachineConnectionReceipt>(await send(
                    new Uri(authority, "v1/machine-connections").AbsoluteUri,
                    JsonSerializer.SerializeToUtf8Bytes(new
                    {
                        requestId,
                        challengeId = challenge.ChallengeId,
                        evidence = Base64UrlEncoder.Encode(document),
                        key = processKey.PublicJwk()
                    }), requestId, token)),
                value => ProtocolEncoding.RequireId(value.ConnectionId));
            var remaining = receipt.ExpiresAt - clock.GetUtcNow().ToUnixTimeSeconds();
            // A connection must outlast the 120-second early-refresh window and live at most a day.
            if (remaining <= 120 || remaining > 86400) throw new SupportChallengeTimingException();
            lock (gate)
            {
                if (!disposed) current = new MachineConnectionSnapshot(receipt.ConnectionId, started + remaining * clock.TimestampFrequency);
            }
        }
        catch
        {
            lock (gate) retryAfter = clock.GetTimestamp() + 30 * clock.TimestampFrequency;
            throw;
        }
    }
}
