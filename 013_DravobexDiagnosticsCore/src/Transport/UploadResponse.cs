using System.Text.Json.Serialization;

namespace Dravobex.Diagnostics.Core.Transport;

/// <summary>
/// JSON body returned for an upload request.
/// </summary>
[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
internal sealed record UploadResponse
{
    /// <summary>True when the request was accepted.</summary>
    [JsonPropertyName("accepted")]
    public bool Accepted { get; init; }

    /// <summary>
    /// A response without an "accepted" field arrives here as false, so it reads the same as a
    /// rejection.
    /// </summary>
    public UploadResponse(bool Accepted)
    {
        this.Accepted = Accepted;
    }

    public void Deconstruct(out bool Accepted)
    {
        Accepted = this.Accepted;
    }
}
