/*
 * Grant claims add a required transfer, session, privilege and manifest hash to the inherited
 * common claims.
 */
using System.Text.Json.Serialization;
namespace Dravobex.Diagnostics.Core.Protocol;
/// <summary>
/// Deserializing JSON that has a member not mapped here throws instead of ignoring it.
/// </summary>
[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
public record ArtifactGrantClaims:CommonClaims{[JsonPropertyName("transferId")]public required string TransferId{get;init;}[JsonPropertyName("sessionId")]public required string SessionId{get;init;}[JsonPropertyName("privilege")]public required string Privilege{get;init;}[JsonPropertyName("manifestSha256")]public required string ManifestSha256{get;init;}}
