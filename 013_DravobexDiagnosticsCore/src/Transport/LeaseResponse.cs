using System.Text.Json.Serialization;

namespace Dravobex.Diagnostics.Core.Transport;

/// <summary>
/// JSON body returned for a lease request.
/// </summary>
[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
internal sealed record LeaseResponse
{
    /// <summary>
    /// Lease token.
    /// </summary>
    [JsonPropertyName("leaseToken")]
    public string LeaseToken { get; init; }

    /// <summary>
    /// A response without a "leaseToken" field reaches this constructor as null instead of failing
    /// deserialization.
    /// </summary>
    public LeaseResponse(string LeaseToken)
    {
        this.LeaseToken = LeaseToken;
    }

    public void Deconstruct(out string LeaseToken)
    {
        LeaseToken = this.LeaseToken;
    }
}
