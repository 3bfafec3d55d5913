/*
 * Bundles command claims, payload and a lease expiry value into one record.
 */
namespace Dravobex.Diagnostics.Core.Protocol;

public sealed record ValidatedExecution(
    CommandClaims Claims,
    CommandPayload Payload,
    long LeaseExpiresAt);
