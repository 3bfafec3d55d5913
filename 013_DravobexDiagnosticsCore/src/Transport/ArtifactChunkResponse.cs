using System.Text.Json.Serialization;

using Dravobex.Diagnostics.Core.Protocol;

namespace Dravobex.Diagnostics.Core.Transport;

/// <summary>
/// JSON body returned for an artifact chunk request.
/// </summary>
[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
internal sealed record ArtifactChunkResponse
{
    /// <summary>Chunk body.</summary>
    [JsonPropertyName("chunk")]
    public ArtifactChunk Chunk { get; init; }

    /// <summary>
    /// System.Text.Json binds this constructor by matching the parameter name to Chunk, ignoring
    /// case; renaming it breaks deserialization.
    /// </summary>
    public ArtifactChunkResponse(ArtifactChunk Chunk)
    {
        this.Chunk = Chunk;
    }

    public void Deconstruct(out ArtifactChunk Chunk)
    {
        Chunk = this.Chunk;
    }
}
