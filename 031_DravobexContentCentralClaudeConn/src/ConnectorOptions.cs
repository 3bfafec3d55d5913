using System.Text.Json.Serialization;

namespace Dravobex.ContentCentral.ClaudeConnect;

/// <summary>
/// The connector's settings as service.config holds them. The web application reads the same file,
/// so PublicApplicationUrl, BridgeKey (Base64 of 32 bytes) and ListenPort keep its names.
/// </summary>
public sealed record ConnectorOptions
{
    public int ListenPort { get; init; }
    public string SqlConnectionString { get; init; } = "";
    [JsonPropertyName("PublicApplicationUrl")]
    public Uri PublicApplication { get; init; } = null!;
    [JsonPropertyName("BridgeApplicationUrl")]
    public Uri BridgeApplication { get; init; } = null!;
    [JsonPropertyName("BridgeKey")]
    public byte[] BridgeKeyBytes { get; init; } = [];
    public string SigningCertificateThumbprint { get; init; } = "";
    public string EncryptionCertificateThumbprint { get; init; } = "";

    // The web application forwards {public}/api/claude/{path} to this host's /{path}.
    [JsonIgnore]
    public Uri Issuer => new(PublicApplication, "api/claude/");
    [JsonIgnore]
    public Uri Resource => new(PublicApplication, "api/claude/mcp");

    /// <summary>
    /// The public address must be an https application path ending in '/', as the web application
    /// normalizes it; the bridge must be on loopback, because requests to it carry the bridge proof.
    /// </summary>
    public void Validate()
    {
        if (ListenPort is < 1024 or > 65535 || string.IsNullOrWhiteSpace(SqlConnectionString) || BridgeKeyBytes is not { Length: 32 } ||
            PublicApplication is not { IsAbsoluteUri: true } || PublicApplication.Scheme != Uri.UriSchemeHttps || PublicApplication.IsLoopback ||
            PublicApplication.UserInfo.Length > 0 || PublicApplication.Query.Length > 0 || PublicApplication.Fragment.Length > 0 ||
            !PublicApplication.AbsolutePath.EndsWith('/') ||
            BridgeApplication is not { IsAbsoluteUri: true } || BridgeApplication.Scheme != Uri.UriSchemeHttp || !BridgeApplication.IsLoopback ||
            !BridgeApplication.AbsolutePath.EndsWith('/'))
        {
            throw new InvalidOperationException("Claude Connect's configuration requires repair.");
        }
    }
}
