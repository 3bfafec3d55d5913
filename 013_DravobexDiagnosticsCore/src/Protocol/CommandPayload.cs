using System.Text.Json;
using System.Text.Json.Serialization;

namespace Dravobex.Diagnostics.Core.Protocol;

/// <summary>
/// The signed command body. A fetch or receive block names a file transfer; an execution block marks an
/// administration run, which is authorized by an execution grant instead of a plain lease.
/// </summary>
[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
public sealed record CommandPayload
{
    [JsonPropertyName("timeoutSeconds")] public required int TimeoutSeconds { get; init; }
    [JsonPropertyName("fetch"), JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] public FetchRequest? Fetch { get; init; }
    [JsonPropertyName("receive"), JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] public ReceiveRequest? Receive { get; init; }
    [JsonPropertyName("execution"), JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] public JsonElement? Execution { get; init; }
}

/// <summary>The outcome of one command as the device records and reports it.</summary>
[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
public sealed record ProcessResult(
    [property: JsonPropertyName("status")] string Status,
    [property: JsonPropertyName("exitCode")] int? ExitCode,
    [property: JsonPropertyName("stdout")] string Stdout,
    [property: JsonPropertyName("stderr")] string Stderr,
    [property: JsonPropertyName("truncated")] bool Truncated,
    [property: JsonPropertyName("terminationConfirmed")] bool TerminationConfirmed,
    [property: JsonPropertyName("startedAt")] DateTimeOffset? StartedAt,
    [property: JsonPropertyName("finishedAt")] DateTimeOffset FinishedAt)
{
    [JsonPropertyName("outputArtifacts"), JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] public OutputArtifact[]? OutputArtifacts { get; init; }
    [JsonPropertyName("outputCaptureFailure"), JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] public string? OutputCaptureFailure { get; init; }
    [JsonPropertyName("executionFailure"), JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] public ExecutionFailure? ExecutionFailure { get; init; }
    [JsonPropertyName("executionInfo"), JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] public ExecutionInfo? ExecutionInfo { get; init; }
}

/// <summary>A client-safe description of why a worker could not run: the stage, a short code and the native error.</summary>
[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
public sealed record ExecutionFailure(
    [property: JsonPropertyName("stage")] string Stage,
    [property: JsonPropertyName("code")] string Code,
    [property: JsonPropertyName("nativeError")] int? NativeError,
    [property: JsonPropertyName("processStarted")] bool ProcessStarted)
{
    public void Validate()
    {
        if (!ShortCode(Stage) || !ShortCode(Code) || NativeError is < 0 or > ushort.MaxValue)
            throw new InvalidDataException("invalid_execution_failure");
    }

    internal static bool ShortCode(string? value) =>
        value is { Length: >= 1 and <= 64 } && value.All(c => c is >= 'a' and <= 'z' or >= '0' and <= '9' or '-');
}

/// <summary>The engine that ran the command.</summary>
[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
public sealed record ExecutionInfo(
    [property: JsonPropertyName("engine")] string Engine,
    [property: JsonPropertyName("engineVersion")] string EngineVersion)
{
    public void Validate()
    {
        if (!ExecutionFailure.ShortCode(Engine) || EngineVersion is not { Length: >= 1 and <= 64 } || EngineVersion.Any(char.IsControl))
            throw new InvalidDataException("invalid_execution_info");
    }
}

/// <summary>An engine the device can run, with its version.</summary>
[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
public sealed record EngineCapability(
    [property: JsonPropertyName("engine")] string Engine,
    [property: JsonPropertyName("version")] string Version);

/// <summary>
/// One spooled output stream of a command (stdout or stderr), stored as <see cref="Name"/> in the output directory
/// and uploaded under its own transfer id.
/// </summary>
[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
public sealed record OutputArtifact(
    [property: JsonPropertyName("stream")] string Stream,
    [property: JsonPropertyName("transferId")] string TransferId,
    [property: JsonPropertyName("byteLength")] long ByteLength,
    [property: JsonPropertyName("sha256")] string Sha256,
    [property: JsonPropertyName("truncated")] bool Truncated)
{
    [JsonIgnore] public string Name => TransferId + ".data";

    /// <summary>At most one artifact per stream; each is non-empty, at most 1 GiB and names a digest.</summary>
    public static void Validate(OutputArtifact[]? artifacts)
    {
        if (artifacts is null) return;
        if (artifacts.Length > 2 || artifacts.Select(a => a.Stream).Distinct().Count() != artifacts.Length)
            throw new InvalidDataException("invalid_output_artifacts");
        foreach (var artifact in artifacts)
        {
            ProtocolEncoding.RequireId(artifact.TransferId);
            ProtocolEncoding.RequireDigest(artifact.Sha256);
            if (artifact.Stream is not ("stdout" or "stderr") || artifact.ByteLength is < 1 or > 1L << 30)
                throw new InvalidDataException("invalid_output_artifacts");
        }
    }
}

/// <summary>The result body a device signs: times are Unix seconds.</summary>
[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
public sealed record DeviceResultPayload
{
    [JsonPropertyName("status")] public required string Status { get; init; }
    [JsonPropertyName("startedAt")] public long? StartedAt { get; init; }
    [JsonPropertyName("finishedAt")] public required long FinishedAt { get; init; }
    [JsonPropertyName("exitCode")] public int? ExitCode { get; init; }
    [JsonPropertyName("stdout")] public required string Stdout { get; init; }
    [JsonPropertyName("stderr")] public required string Stderr { get; init; }
    [JsonPropertyName("truncated")] public required bool Truncated { get; init; }
    [JsonPropertyName("terminationConfirmed")] public required bool TerminationConfirmed { get; init; }
    [JsonPropertyName("outputArtifacts"), JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] public OutputArtifact[]? OutputArtifacts { get; init; }
    [JsonPropertyName("outputCaptureFailure"), JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] public string? OutputCaptureFailure { get; init; }
    [JsonPropertyName("executionFailure"), JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] public ExecutionFailure? ExecutionFailure { get; init; }
    [JsonPropertyName("executionInfo"), JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] public ExecutionInfo? ExecutionInfo { get; init; }
}
