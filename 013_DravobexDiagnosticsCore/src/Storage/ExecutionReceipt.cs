using Dravobex.Diagnostics.Core.Execution;
using Dravobex.Diagnostics.Core.Protocol;

namespace Dravobex.Diagnostics.Core.Storage;

/// <summary>
/// The outcome of one command; State is an unconstrained string, not an enum.
/// </summary>
public sealed record ExecutionReceipt(CommandClaims Claims, string State, ProcessResult? Result)
{
    /// <summary>The stored result once the command has completed, else null.</summary>
    public ProcessResult? Done => State == "completed" ? Result : null;

    /// <summary>The spooled output streams of the stored result.</summary>
    public OutputArtifact[] OutputArtifacts => Result?.OutputArtifacts ?? [];

    /// <summary>The upload manifest of one output stream, once the command has completed.</summary>
    public ArtifactManifest? Manifest(OutputArtifact artifact) => Done is null ? null : ArtifactManifest.ForOutput(Claims, artifact);
}
