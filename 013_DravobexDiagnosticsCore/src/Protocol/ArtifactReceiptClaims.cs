/*
 * Receipt claims keep every grant claim, add a required receipt hash, and reject unknown JSON
 * members.
 */
using System.Text.Json.Serialization;
namespace Dravobex.Diagnostics.Core.Protocol;
[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
public sealed record ArtifactReceiptClaims:ArtifactGrantClaims{[JsonPropertyName("receiptSha256")]public required string ReceiptSha256{get;init;}}
