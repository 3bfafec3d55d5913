/*
 * Describes one release's installer package; the download client uses its size and SHA-256 to
 * resume, check and keep the file.
 */
using System;
using System.Security.Cryptography;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;

using Microsoft.IdentityModel.Tokens;

namespace Dravobex.Diagnostics.Core.Updates;

/// <summary>
/// Deserialization fails on unknown JSON properties.
/// </summary>
[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
public sealed record ReleasePackage(
    [property: JsonPropertyName("sequence")] long Sequence,
    [property: JsonPropertyName("version")] string Version,
    [property: JsonPropertyName("sha256")] string Sha256,
    [property: JsonPropertyName("sizeBytes")] long SizeBytes);
