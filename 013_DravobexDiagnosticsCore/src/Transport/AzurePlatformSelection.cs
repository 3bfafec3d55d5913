using System.Text.Json.Serialization;

namespace Dravobex.Diagnostics.Core.Transport;

/// <summary>
/// Azure platform selection for a managed system.
/// </summary>
/// <param name="VmId">Azure Virtual Machine identifier for the managed system.</param>
/// <param name="SubscriptionId">Azure subscription identifier for the managed system.</param>
[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
public sealed record AzurePlatformSelection(string VmId, string SubscriptionId)
{
    /// <summary>
    /// Gets the Azure Virtual Machine identifier for the managed system.
    /// </summary>
    [JsonPropertyName("vmId")]
    public string VmId { get; init; } = VmId;

    /// <summary>
    /// Gets the Azure subscription identifier for the managed system.
    /// </summary>
    [JsonPropertyName("subscriptionId")]
    public string SubscriptionId { get; init; } = SubscriptionId;
}
