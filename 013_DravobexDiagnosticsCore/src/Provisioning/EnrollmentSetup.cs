using System.Text.Json.Serialization;
using Dravobex.Diagnostics.Core.Protocol;
using Dravobex.Diagnostics.Core.Storage;

namespace Dravobex.Diagnostics.Core.Provisioning;

/// <summary>File handling shared by the machine setup steps.</summary>
public static class EnrollmentSetup
{
    /// <summary>
    /// Replaces one protected file in a single step: the bytes go to a staging file first and are moved over the
    /// target, so a crash leaves the old content or the new one.
    /// </summary>
    public static void WriteFile(ProtectedStateDirectory directory, string name, byte[] bytes, int maximumBytes)
    {
        if (bytes.Length > maximumBytes) throw new InvalidDataException("setup_file_too_large");
        var target = directory.PrivateFile(name, maximumBytes);
        var staging = directory.File(name + ".tmp");
        using (var stream = new FileStream(staging, FileMode.Create, FileAccess.Write, FileShare.None, 4096, FileOptions.WriteThrough))
        {
            stream.Write(bytes);
            stream.Flush(true);
        }
        File.Move(staging, target, true);
    }
}

/// <summary>Finds the state folders the machine setup installed.</summary>
public static class SetupInputInstaller
{
    /// <summary>An installed folder must already exist; it is opened with the protected-folder checks.</summary>
    public static ProtectedStateDirectory InstalledDirectory(string path) =>
        Directory.Exists(path) ? new ProtectedStateDirectory(path) : throw new InvalidDataException("setup_directory_missing");
}

/// <summary>What the worker-account setup recorded: its state, the setup it belongs to and the worker's SID.</summary>
[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
public sealed record WorkerProvisioningReceipt(
    [property: JsonPropertyName("state")] string State,
    [property: JsonPropertyName("setupId")] string SetupId,
    [property: JsonPropertyName("workerSid")] string WorkerSid);

/// <summary>The outcome of preparing a re-enrollment: the old and new targets, the archive folder and its phase.</summary>
public sealed record ReenrollmentPreparation(string RecoveryId, Target PreviousTarget, Target NewTarget, string ArchivePath, string Phase);
