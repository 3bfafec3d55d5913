/*
 * Defines the limits and part arithmetic for chunked file transfers, checks and cleans file names,
 * computes CRC-32C checksums, and declares the JSON records that describe a transfer. A manifest
 * fixes the file's size and its chunk size. FileTransfer turns the size into part counts and part
 * lengths. Each FilePart carries a CRC-32C string whose format RequireCrc32c checks and
 * Crc32C.ToBase64 produces. FileManifest.Validate ties these rules to the caller's Target and to
 * the checks in ProtocolEncoding.
 */
using System;
using System.Buffers;
using System.Buffers.Binary;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Runtime.Intrinsics.X86;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;

namespace Dravobex.Diagnostics.Core.Protocol;

/// <summary>
/// Carries a fixed message, so callers can tell a cancelled signed execution apart from other
/// failures.
/// </summary>
public sealed class RemoteCommandCancelledException : Exception
{
    public RemoteCommandCancelledException() : base("signed_execution_cancelled") { }
}

public static partial class FileTransfer
{
    public const int PartBytes = 8 * 1024 * 1024;
    public const long MaximumBytes = 16L * 1024 * 1024 * 1024;
    public const int MaximumUrlsPerRequest = 16;
    public const long ManifestLifetimeSeconds = 604800;
    /// <summary>
    /// Divides and rounds up, so 8 MiB + 1 byte gives 2 parts and 0 bytes gives 0. At MaximumBytes
    /// the count is 2048, well inside int, and the checked cast throws if that range is ever
    /// exceeded.
    /// </summary>
    public static int PartCount(long byteLength) => checked((int)((byteLength + PartBytes - 1) / PartBytes));
    public static int PartLength(long byteLength, long offset)
    {
        // An offset must fall on a part boundary inside the file, so a zero-length file has no
        // valid offset.
        if (offset < 0 || offset % PartBytes != 0 || offset >= byteLength)
            throw new InvalidDataException("file_part_offset_invalid");
        // Only the last part can be short: for a 10 MiB file, offset 8 MiB gives 2 MiB.
        return (int)Math.Min(PartBytes, byteLength - offset);
    }
    /// <summary>
    /// Four bytes in base64 are six significant characters plus "==", which is exactly what
    /// ToBase64 emits.
    /// </summary>
    [GeneratedRegex("^[A-Za-z0-9+/]{6}==$", RegexOptions.CultureInvariant)]
    private static partial Regex Crc32cPattern();
    public static void RequireCrc32c(string value)
    {
        if (!Crc32cPattern().IsMatch(value)) throw new InvalidDataException("invalid_crc32c");
    }
    /// <summary>
    /// Matches Windows device names in any case, whether they stand alone or are followed by an
    /// extension.
    /// </summary>
    [GeneratedRegex("^(con|prn|aux|nul|com[1-9]|lpt[1-9])(?:\\.|$)", RegexOptions.CultureInvariant | RegexOptions.IgnoreCase)]
    private static partial Regex ReservedName();
    /// <summary>
    /// Rejects control and path characters, leading or trailing spaces, a trailing dot, dot names
    /// and device names.
    /// </summary>
    public static bool IsValidName(string name) =>
        name.Length is >= 1 and <= 200 && name == name.Trim() && !name.EndsWith('.') &&
        name is not "." and not ".." && !name.Any(c => c < ' ' || "<>:\"/\\|?*".Contains(c)) &&
        !ReservedName().IsMatch(name);
    public static string SafeName(string name)
    {
        // Replaces forbidden characters with underscores and strips outer spaces and trailing
        // dots, so most names can be kept rather than rejected.
        var value = new string(name.Select(c => c < ' ' || "<>:\"/\\|?*".Contains(c) ? '_' : c).ToArray())
            .Trim().TrimEnd('.').Trim();
        if (value.Length > 200)
        {
            var extension = Path.GetExtension(value);
            // Keeps an extension only if it has 1 to 20 characters, counting the dot, so
            // truncating to 200 keeps the extension intact.
            if (extension.Length > 20 || extension.Length == 0) extension = "";
            value = value[..(200 - extension.Length)].TrimEnd().TrimEnd('.') + extension;
        }
        if (value.Length == 0 || value is "." or "..") value = "file";
        // The underscore prefix stops the device-name pattern matching at the start of the name.
        if (ReservedName().IsMatch(value)) value = "_" + value;
        // Re-checks the result because the prefix can push a 200-character name to 201, and falls
        // back to "file".
        return IsValidName(value) ? value : "file";
    }
}

public static class Crc32C
{
    private static readonly uint[] Table = BuildTable();
    private static uint[] BuildTable()
    {
        var table = new uint[256];
        for (uint i = 0; i < 256; i++)
        {
            var value = i;
            // 0x82F63B78 is the reflected Castagnoli polynomial, the same one the SSE4.2 crc32
            // instruction uses, so the table and hardware paths agree.
            for (var bit = 0; bit < 8; bit++) value = (value & 1) != 0 ? (value >> 1) ^ 0x82F63B78 : value >> 1;
            table[i] = value;
        }
        return table;
    }
    public static uint Append(uint crc, ReadOnlySpan<byte> data)
    {
        // Inverting on entry and on exit lets calls chain: Append(Compute(a), b) equals Compute of
        // a followed by b.
        var state = ~crc;
        if (Sse42.X64.IsSupported)
        {
            var qword = (ulong)state;
            while (data.Length >= 8)
            {
                qword = Sse42.X64.Crc32(qword, BinaryPrimitives.ReadUInt64LittleEndian(data));
                data = data[8..];
            }
            // The instruction's result fits in the low 32 bits, so the cast keeps the whole
            // checksum.
            state = (uint)qword;
        }
        else if (Sse42.IsSupported)
        {
            while (data.Length >= 4)
            {
                state = Sse42.Crc32(state, BinaryPrimitives.ReadUInt32LittleEndian(data));
                data = data[4..];
            }
        }
        // Handles the bytes the wide loops leave over, or every byte when SSE4.2 is absent.
        foreach (var value in data) state = Table[(int)((state ^ value) & 0xFF)] ^ (state >> 8);
        return ~state;
    }
    public static uint Compute(ReadOnlySpan<byte> data) => Append(0, data);
    public static string ToBase64(uint crc)
    {
        Span<byte> bytes = stackalloc byte[4];
        // Big-endian byte order fixes the byte sequence that the base64 encodes.
        BinaryPrimitives.WriteUInt32BigEndian(bytes, crc);
        return Convert.ToBase64String(bytes);
    }
}

/// <summary>
/// Rejects unknown JSON members, so a manifest with extra fields fails to deserialize.
/// </summary>
[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
public sealed record FileManifest
{
    [JsonPropertyName("v")] public required int Version { get; init; }
    [JsonPropertyName("customerId")] public required string CustomerId { get; init; }
    [JsonPropertyName("installationId")] public required string InstallationId { get; init; }
    [JsonPropertyName("enrollmentId")] public required string EnrollmentId { get; init; }
    [JsonPropertyName("transferId")] public required string TransferId { get; init; }
    [JsonPropertyName("sessionId")] public required string SessionId { get; init; }
    [JsonPropertyName("privilege")] public required string Privilege { get; init; }
    [JsonPropertyName("direction")] public required string Direction { get; init; }
    [JsonPropertyName("purpose")] public required string Purpose { get; init; }
    [JsonPropertyName("commandId")] public required string? CommandId { get; init; }
    [JsonPropertyName("fileName")] public required string FileName { get; init; }
    [JsonPropertyName("byteLength")] public required long ByteLength { get; init; }
    [JsonPropertyName("sha256")] public required string Sha256 { get; init; }
    [JsonPropertyName("chunkBytes")] public required int ChunkBytes { get; init; }
    [JsonPropertyName("expiresAt")] public required long ExpiresAt { get; init; }
    public void Validate(Target target, string direction = "from-device")
    {
        foreach (var id in new[] { CustomerId, InstallationId, EnrollmentId, TransferId, SessionId })
            ProtocolEncoding.RequireId(id);
        // A transfer from the device needs a command id, one to the device must have none, and any
        // other direction is rejected.
        if (direction == "from-device") ProtocolEncoding.RequireId(CommandId ?? throw new InvalidDataException("invalid_file_manifest"));
        else if (direction != "to-device" || CommandId is not null) throw new InvalidDataException("invalid_file_manifest");
        ProtocolEncoding.RequirePrivilege(Privilege);
        ProtocolEncoding.RequireDigest(Sha256);
        if (CustomerId != target.CustomerId || InstallationId != target.InstallationId || EnrollmentId != target.EnrollmentId)
            throw new InvalidDataException("transfer_target_mismatch");
        // ChunkBytes must equal PartBytes, so PartCount and PartLength agree with the sender's
        // parts.
        if (Version != 2 || Direction != direction || Purpose != "file" || ByteLength is < 0 or > FileTransfer.MaximumBytes ||
            ChunkBytes != FileTransfer.PartBytes || ExpiresAt < 0 || !FileTransfer.IsValidName(FileName))
            throw new InvalidDataException("invalid_file_manifest");
    }
}

[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
public sealed record FilePart(
    [property: JsonPropertyName("offset")] long Offset,
    [property: JsonPropertyName("sha256")] string Sha256,
    [property: JsonPropertyName("crc32c")] string Crc32c);

[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
public sealed record FileTransferView(
    [property: JsonPropertyName("encodedManifest")] string EncodedManifest,
    [property: JsonPropertyName("state")] string State,
    [property: JsonPropertyName("parts")] FilePart[] Parts);
