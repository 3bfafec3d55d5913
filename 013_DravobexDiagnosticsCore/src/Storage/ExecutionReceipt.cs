using Dravobex.Diagnostics.Core.Execution;
using Dravobex.Diagnostics.Core.Protocol;

namespace Dravobex.Diagnostics.Core.Storage;

/// <summary>
/// The outcome of one command; State is an unconstrained string, not an enum.
/// </summary>
public sealed record ExecutionReceipt(CommandClaims Claims, string State, ProcessResult Result);
