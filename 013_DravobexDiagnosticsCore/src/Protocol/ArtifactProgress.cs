/*
 * Reports received bytes, state and remote path; a null FailureCode is left out of the serialized
 * JSON.
 */
using System.Text.Json.Serialization;
namespace Dravobex.Diagnostics.Core.Protocol;
[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
public sealed record ArtifactProgress(long ReceivedBytes,string State,string RemotePath,[property:JsonIgnore(Condition=JsonIgnoreCondition.WhenWritingNull)]string? FailureCode=null);
