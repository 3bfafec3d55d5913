/*
 * Holds the receipt record and two small carriers: one pairs a token with an encoded payload, and
 * one pairs a manifest with its hash string. The receipt extends Target and carries the transfer,
 * session and privilege, the expected length and hash, received bytes, state, remote path and a
 * recording time. Only the failure code is optional, and it is dropped from output when null.
 */
using System.Text.Json.Serialization;
namespace Dravobex.Diagnostics.Core.Protocol;
/// <summary>
/// Any JSON member without a mapping here makes deserialization fail.
/// </summary>
[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
public sealed record ArtifactReceipt:Target{[JsonPropertyName("transferId")]public required string TransferId{get;init;}[JsonPropertyName("sessionId")]public required string SessionId{get;init;}[JsonPropertyName("privilege")]public required string Privilege{get;init;}[JsonPropertyName("byteLength")]public required long ByteLength{get;init;}[JsonPropertyName("sha256")]public required string Sha256{get;init;}[JsonPropertyName("receivedBytes")]public required long ReceivedBytes{get;init;}[JsonPropertyName("state")]public required string State{get;init;}[JsonPropertyName("remotePath")]public required string RemotePath{get;init;}[JsonPropertyName("recordedAt")]public required long RecordedAt{get;init;}[JsonPropertyName("failureCode")][JsonIgnore(Condition=JsonIgnoreCondition.WhenWritingNull)]public string? FailureCode{get;init;}}
public sealed partial record SignedArtifactReceipt(string Token,string EncodedPayload);
/// <summary>
/// Holds a manifest together with the hash string it was checked under.
/// </summary>
public sealed record ValidatedArtifact(ArtifactManifest Manifest,string ManifestSha256);
