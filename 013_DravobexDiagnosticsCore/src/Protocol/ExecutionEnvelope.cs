namespace Dravobex.Diagnostics.Core.Protocol;

/// <summary>
/// Execution envelope carrying the tokens and challenge that authorize a command result.
/// </summary>
public sealed record ExecutionEnvelope(
    /// <summary>Session token.</summary>
    string SessionToken,

    /// <summary>Command authorization token.</summary>
    string CommandToken,

    /// <summary>Command lease token.</summary>
    string LeaseToken,

    /// <summary>Encoded payload.</summary>
    string EncodedPayload,

    /// <summary>Challenge phrase issued with this execution authorization.</summary>
    string Challenge);
