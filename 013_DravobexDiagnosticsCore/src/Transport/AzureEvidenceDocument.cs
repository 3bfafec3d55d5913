using System.Text.Json.Serialization;

namespace Dravobex.Diagnostics.Core.Transport;

/// <summary>
/// Signed transport envelope for Azure platform provisioning evidence.
/// </summary>
/// <param name="Encoding">Encoded evidence document.</param>
/// <param name="Signature">Signature of the evidence document.</param>
[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
internal sealed record AzureEvidenceDocument(string Encoding, string Signature)
{
    /// <summary>
    /// Gets the encoded evidence document.
    /// </summary>
    [JsonPropertyName("encoding")]
    public string Encoding { get; init; } = Encoding;

    /// <summary>
    /// Gets the signature of the evidence document.
    /// </summary>
    [JsonPropertyName("signature")]
    public string Signature { get; init; } = Signature;
}
