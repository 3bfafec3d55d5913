/*
 * Prepares a machine for re-enrollment by moving a fixed allowlist of setup and runtime state
 * files into a per-recovery archive and then writing new provisioning settings that carry a fresh
 * enrollment id. The work is a resumable state machine saved in recovery.json, which moves through
 * three phases. In "archiving", each file's length and SHA-256 are recorded before anything moves.
 * In "archived", every file sits in the archive. In "prepared", the new provisioning.json is in
 * place. A recovery.pending.json marker in the runtime directory, keyed by the request digest,
 * exists from the first save of that state until preparation finishes. Running again with the
 * identical request resumes from the saved phase, while a different request under the same
 * recovery id is refused.
 */
using System.Security.Cryptography;
using System.Text.Json;

using Dravobex.Diagnostics.Core.Execution;
using Dravobex.Diagnostics.Core.Protocol;
using Dravobex.Diagnostics.Core.Configuration;
using Dravobex.Diagnostics.Core.Storage;

namespace Dravobex.Diagnostics.Core.Provisioning;

public static class ReenrollmentArchive
{
    /// <summary>
    /// Only these setup names are ever archived, and ValidateState rejects saved records that name
    /// anything else.
    /// </summary>
    private static readonly string[] SetupFiles = [
        "provisioning.json",
        "enrollment-identity.json",
        "enrollment-request.json",
        "enrollment-permit.json",
        "machine-generation.json"
    ];
    /// <summary>
    /// Each database is listed with its -wal, -shm and -journal companions, so whichever of them
    /// exist move together.
    /// </summary>
    private static readonly string[] RuntimeFiles = [
        "enrollment.json",
        "enrollment.pending.json",
        "bootstrap.db",
        "bootstrap.db-wal",
        "bootstrap.db-shm",
        "bootstrap.db-journal",
        "execution.db",
        "execution.db-wal",
        "execution.db-shm",
        "execution.db-journal"
    ];
    /// <summary>
    /// 512 MiB (536,870,912 bytes) is the size limit passed to PrivateFile and the upper bound on
    /// any recorded length.
    /// </summary>
    private const long MaximumFileBytes = 512L * 1024 * 1024;

    /// <summary>
    /// GetAttributes is used only as an existence probe. FileNotFoundException means no marker, and
    /// any other I/O error propagates to the caller.
    /// </summary>
    public static bool IsPending(ProtectedStateDirectory runtime)
    {
        string pending = runtime.PrivateFile("recovery.pending.json", 1024);
        try { System.IO.File.GetAttributes(pending); return true; } catch (System.IO.FileNotFoundException) { return false; }
    }

    /// <summary>
    /// Requires a system host, then resolves the setup, runtime and recovery directories under
    /// CommonApplicationData\Dravobex before delegating to the directory-based overload.
    /// </summary>
    public static Task<ReenrollmentPreparation> PrepareAsync(
        ReenrollmentRequest request,
        CancellationToken token)
    {
        ServiceExecutionPolicy.RequireSystemHost();
        string machine = System.IO.Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
            "Dravobex");
        ProtectedStateDirectory setup = SetupInputInstaller.InstalledDirectory(
            System.IO.Path.Combine(machine, "DiagnosticsSetup"));
        ProtectedStateDirectory runtime = SetupInputInstaller.InstalledDirectory(
            System.IO.Path.Combine(machine, "Diagnostics"));
        ProtectedStateDirectory recovery = new(
            System.IO.Path.Combine(machine, "DiagnosticsRecovery"));
        return PrepareAsync(setup, runtime, recovery, request, token);
    }

    internal static async Task<ReenrollmentPreparation> PrepareAsync(
        ProtectedStateDirectory setup,
        ProtectedStateDirectory runtime,
        ProtectedStateDirectory recovery,
        ReenrollmentRequest request,
        CancellationToken token)
    {
        // RecoveryId is checked here because it later becomes a directory name under the recovery
        // path.
        ProtocolEncoding.RequireId(request.RecoveryId);
        ProtocolEncoding.RequireId(request.NewEnrollmentId);
        string? provider = request.MachineIdentity;
        // Only null, which keeps the existing machine identity, or "azure" is accepted.
        if (provider is not null && provider != "azure")
        {
            throw new InvalidDataException("invalid_machine_identity_provider");
        }
        foreach (string id in new[]
        {
            request.PreviousTarget.CustomerId,
            request.PreviousTarget.InstallationId,
            request.PreviousTarget.EnrollmentId
        }) ProtocolEncoding.RequireId(id);
        // Comparing parsed GUIDs rather than strings treats two spellings of the same GUID as the
        // same id.
        if (Guid.Parse(request.NewEnrollmentId) ==
            Guid.Parse(request.PreviousTarget.EnrollmentId))
            throw new InvalidDataException("fresh_enrollment_id_required");
        using System.IO.FileStream lockedRecovery = new(
            recovery.PrivateFile("recovery.lock", 0),
            System.IO.FileMode.OpenOrCreate,
            System.IO.FileAccess.ReadWrite,
            System.IO.FileShare.None);
        using System.IO.FileStream setupOwner = new(
            setup.PrivateFile("enrollment-setup.lock", 0),
            System.IO.FileMode.OpenOrCreate,
            System.IO.FileAccess.ReadWrite,
            System.IO.FileShare.None);
        using System.IO.FileStream runtimeOwner = new(
            runtime.PrivateFile("agent.lock", 0),
            System.IO.FileMode.OpenOrCreate,
            System.IO.FileAccess.ReadWrite,
            System.IO.FileShare.None);
        using System.IO.FileStream bootstrapOwner = new(
            runtime.PrivateFile("bootstrap.lock", 0),
            System.IO.FileMode.OpenOrCreate,
            System.IO.FileAccess.ReadWrite,
            System.IO.FileShare.None);
        // The archive for one recovery holds recovery.json plus Setup and Runtime subfolders that
        // mirror the two live directories.
        ProtectedStateDirectory archive = new(
            System.IO.Path.Combine(recovery.Path, request.RecoveryId));
        ProtectedStateDirectory archivedSetup = new(
            System.IO.Path.Combine(archive.Path, "Setup"));
        ProtectedStateDirectory archivedRuntime = new(
            System.IO.Path.Combine(archive.Path, "Runtime"));
        // The digest binds both the saved state and the pending marker to this exact serialized
        // request.
        string digest = ProtocolEncoding.Hash(
            JsonSerializer.SerializeToUtf8Bytes(request));
        ArchiveState state;
        // A saved state means an earlier run with this recovery id got at least as far as
        // recording the file list.
        if (System.IO.File.Exists(archive.File("recovery.json")))
        {
            state = ProtocolEncoding.ReadStrict<ArchiveState>(
                Read(archive, "recovery.json", 64 * 1024));
            // The version, digest, record-equal request and a known phase must all match, so
            // reusing a recovery id for a different request fails here.
            if (state.Version != 1 || state.RequestDigest != digest ||
                state.Request != request ||
                state.Phase is not ("archiving" or "archived" or "prepared"))
                throw new InvalidDataException("recovery_request_conflict");
            ValidateState(state);
            // An already prepared archive only removes a leftover marker, for example after a run
            // stopped between the final Save and ClearPending, and returns the receipt.
            if (state.Phase == "prepared")
            {
                ClearPending(runtime, digest);
                return Receipt(state, archive.Path);
            }
        }
        else
        {
            // With no recovery.json, any entry in the archive subfolders is undescribed by a file
            // list, so the run stops instead of mixing histories.
            if (System.IO.Directory.EnumerateFileSystemEntries(archivedSetup.Path).Any() ||
                System.IO.Directory.EnumerateFileSystemEntries(archivedRuntime.Path).Any())
                throw new InvalidDataException("recovery_history_unconfirmed");
            // Both the setup settings and the live enrollment configuration must still name the
            // target being replaced.
            SetupConfiguration settings = ProtocolEncoding.ReadStrict<SetupConfiguration>(
                Read(setup, "provisioning.json", 32 * 1024));
            settings.Validate();
            EnrollmentConfiguration current = EnrollmentConfiguration.Load(runtime);
            if (settings.Target != request.PreviousTarget ||
                current.Target != request.PreviousTarget)
                throw new InvalidDataException("recovery_target_mismatch");
            // The new enrollment id must not already have an installation key.
            if (InstallationKey.Exists(
                request.NewEnrollmentId, settings.RequireHardwareKey, "Dravobex.Diagnostics."))
                throw new InvalidDataException("fresh_enrollment_key_required");
            // The worker receipt must be ready and must agree with both the setup id and the
            // worker SID in the live configuration.
            WorkerProvisioningReceipt worker = ProtocolEncoding.ReadStrict<WorkerProvisioningReceipt>(
                Read(setup, "worker-setup.json", 4096));
            if (worker.State != "ready" || worker.SetupId != settings.SetupId ||
                worker.WorkerSid != current.StandardWorkerSid)
                throw new InvalidDataException("recovery_worker_mismatch");
            // Byte equality of the serialized forms requires the live configuration to be exactly
            // what these settings produce for that worker.
            if (!JsonSerializer.SerializeToUtf8Bytes(settings.ForWorker(worker.WorkerSid))
                .SequenceEqual(JsonSerializer.SerializeToUtf8Bytes(current)))
                throw new InvalidDataException("recovery_configuration_mismatch");
            // A production transition is allowed only from the legacy licensed profile.
            if (request.ProductionTransition &&
                !ProductionSupportProfile.IsLegacyLicensedProfile(settings))
                throw new InvalidDataException("production_transition_source_mismatch");
            // A production transition is also refused while the execution journal still reports
            // pending results.
            if (request.ProductionTransition)
            {
                using ExecutionJournal archived = new(runtime, current.Target, runtimeOwner);
                if (archived.Pending().Count != 0)
                    throw new InvalidDataException("production_transition_results_pending");
            }
            // Each allowlisted file that exists is hashed now, and absent names are skipped, so
            // the file list reflects only what is on disk.
            List<ArchivedFile> files = [];
            foreach ((string area, ProtectedStateDirectory directory,
                string[] allowed) in new[]
                {
                    ("Setup", setup, SetupFiles),
                    ("Runtime", runtime, RuntimeFiles)
                })
                foreach (string name in allowed)
                {
                    token.ThrowIfCancellationRequested();
                    string path = directory.PrivateFile(name, MaximumFileBytes);
                    if (System.IO.File.Exists(path))
                        files.Add(await DescribeAsync(area, name, path, token));
                }
            // Only the enrollment id changes in the target. Machine identity is replaced only when
            // the request supplies one.
            SetupConfiguration newSettings = settings with
            {
                Target = settings.Target with { EnrollmentId = request.NewEnrollmentId },
                MachineIdentity = request.MachineIdentity ?? settings.MachineIdentity
            };
            if (request.ProductionTransition)
                newSettings = ProductionSupportProfile.Apply(newSettings);
            // The state is saved in "archiving" before any file moves, so a crash mid-move can
            // resume against known lengths and hashes.
            state = new(1, request, digest, newSettings, files.ToArray(), "archiving");
            ValidateState(state);
            Save(archive, state);
        }
        // This writes the marker, or confirms that an existing marker carries this digest. A
        // marker from another request stops the run.
        EnsurePending(runtime, digest);
        if (state.Phase == "archiving")
        {
            // Suppose three of six files were moved before a crash. On rerun, those three are
            // found in the archive with no live copy, so they are only verified, and the other
            // three are verified, moved and verified again.
            foreach (ArchivedFile file in state.Files)
            {
                token.ThrowIfCancellationRequested();
                ProtectedStateDirectory live = file.Area == "Setup" ? setup : runtime;
                ProtectedStateDirectory saved = file.Area == "Setup" ? archivedSetup : archivedRuntime;
                string source = live.PrivateFile(file.Name, MaximumFileBytes);
                string backup = saved.PrivateFile(file.Name, MaximumFileBytes);
                if (System.IO.File.Exists(backup))
                {
                    // A file present both live and archived is ambiguous, so neither copy is
                    // touched.
                    if (System.IO.File.Exists(source))
                        throw new InvalidDataException("recovery_file_conflict");
                    await VerifyAsync(file, backup, token);
                    continue;
                }
                await VerifyAsync(file, source, token);
                // Passing false for overwrite makes the move fail instead of replacing an archived
                // copy.
                System.IO.File.Move(source, backup, false);
                await VerifyAsync(file, backup, token);
            }
            state = state with { Phase = "archived" };
            Save(archive, state);
        }
        // Every archived file is verified again on each run that reaches this point, including
        // runs resumed from "archived".
        foreach (ArchivedFile file in state.Files)
        {
            await VerifyAsync(file, (file.Area == "Setup" ? archivedSetup : archivedRuntime)
                .PrivateFile(file.Name, MaximumFileBytes), token);
        }
        // provisioning.json was archived, so a live copy here can only be acceptable if it is
        // byte-identical to the new settings written by an earlier run.
        byte[] settingsBytes = JsonSerializer.SerializeToUtf8Bytes(state.NewSettings);
        string liveSettings = setup.PrivateFile("provisioning.json", 32 * 1024);
        if (System.IO.File.Exists(liveSettings))
        {
            if (!Read(setup, "provisioning.json", 32 * 1024).SequenceEqual(settingsBytes))
                throw new InvalidDataException("recovery_settings_conflict");
        }
        else
        {
            EnrollmentSetup.WriteFile(
                setup, "provisioning.json", settingsBytes, 32 * 1024);
        }
        // This is the last point at which cancellation can stop the run before it commits
        // "prepared".
        token.ThrowIfCancellationRequested();
        state = state with { Phase = "prepared" };
        Save(archive, state);
        ClearPending(runtime, digest);
        return Receipt(state, archive.Path);
    }

    /// <summary>
    /// Applies the same checks to a freshly built state and to one read back from recovery.json.
    /// </summary>
    private static void ValidateState(ArchiveState state)
    {
        state.NewSettings.Validate();
        // For a production transition, applying the profile again must change nothing, which means
        // the saved settings already carry it.
        if (state.Request.ProductionTransition &&
            !JsonSerializer.SerializeToUtf8Bytes(state.NewSettings).SequenceEqual(
                JsonSerializer.SerializeToUtf8Bytes(ProductionSupportProfile.Apply(state.NewSettings))))
            throw new InvalidDataException("production_transition_trust_mismatch");
        // The new target must equal the previous target with only the enrollment id swapped.
        if (state.NewSettings.Target !=
            state.Request.PreviousTarget with { EnrollmentId = state.Request.NewEnrollmentId })
            throw new InvalidDataException("invalid_recovery_history");
        if (state.Request.MachineIdentity is not null &&
            state.NewSettings.MachineIdentity != state.Request.MachineIdentity)
            throw new InvalidDataException("invalid_recovery_history");
        // The file list has at most 15 entries, has no duplicate area and name pairs, and always
        // includes provisioning.json and enrollment.json.
        if (state.Files.Length > SetupFiles.Length + RuntimeFiles.Length ||
            state.Files.Select(f => (f.Area, f.Name)).Distinct().Count() != state.Files.Length ||
            !state.Files.Any(f => f.Area == "Setup" && f.Name == "provisioning.json") ||
            !state.Files.Any(f => f.Area == "Runtime" && f.Name == "enrollment.json"))
            throw new InvalidDataException("invalid_recovery_history");
        foreach (ArchivedFile file in state.Files)
        {
            // An unknown area gets an empty allowlist, so every name under it fails.
            string[] allowed = file.Area == "Setup" ? SetupFiles :
                file.Area == "Runtime" ? RuntimeFiles : [];
            if (!allowed.Contains(file.Name) || file.Length < 0 ||
                file.Length > MaximumFileBytes)
                throw new InvalidDataException("invalid_recovery_history");
            ProtocolEncoding.RequireDigest(file.Sha256);
        }
    }

    /// <summary>
    /// Reports the recovery id, the old and new targets, the archive path and the current phase.
    /// </summary>
    private static ReenrollmentPreparation Receipt(
        ArchiveState state,
        string archive)
        => new(state.Request.RecoveryId, state.Request.PreviousTarget,
            state.NewSettings.Target, archive, state.Phase);

    /// <summary>
    /// Rewrites recovery.json in full after each phase change, with a 64 KiB limit.
    /// </summary>
    private static void Save(ProtectedStateDirectory archive, ArchiveState state)
        => EnrollmentSetup.WriteFile(
            archive, "recovery.json", JsonSerializer.SerializeToUtf8Bytes(state),
            64 * 1024);

    /// <summary>
    /// Repeated calls with the same digest are no-ops once the marker exists.
    /// </summary>
    private static void EnsurePending(ProtectedStateDirectory runtime, string digest)
    {
        byte[] bytes = JsonSerializer.SerializeToUtf8Bytes(new PendingRecovery(digest));
        if (IsPending(runtime))
        {
            if (!Read(runtime, "recovery.pending.json", 1024).SequenceEqual(bytes))
                throw new InvalidDataException("another_recovery_pending");
            return;
        }
        EnrollmentSetup.WriteFile(
            runtime, "recovery.pending.json", bytes, 32 * 1024);
    }

    /// <summary>
    /// The marker is deleted only when it holds this digest, so a marker written by a different
    /// request is left in place.
    /// </summary>
    private static void ClearPending(ProtectedStateDirectory runtime, string digest)
    {
        if (IsPending(runtime))
        {
            byte[] expected = JsonSerializer.SerializeToUtf8Bytes(new PendingRecovery(digest));
            if (Read(runtime, "recovery.pending.json", 1024).SequenceEqual(expected))
                System.IO.File.Delete(runtime.PrivateFile("recovery.pending.json", 1024));
        }
    }

    /// <summary>
    /// Reads the whole file at once. The checked cast throws OverflowException for files longer
    /// than int.MaxValue bytes.
    /// </summary>
    private static byte[] Read(
        ProtectedStateDirectory directory,
        string name,
        int limit)
    {
        using System.IO.FileStream stream = new(
            directory.PrivateFile(name, limit),
            System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
        byte[] bytes = new byte[checked((int)stream.Length)];
        stream.ReadExactly(bytes);
        return bytes;
    }

    /// <summary>
    /// Streams the file through SHA-256 and records the stream length and the Base64Url-encoded
    /// hash.
    /// </summary>
    private static async Task<ArchivedFile> DescribeAsync(
        string area,
        string name,
        string path,
        CancellationToken token)
    {
        await using System.IO.FileStream stream = new(
            path, System.IO.FileMode.Open, System.IO.FileAccess.Read,
            System.IO.FileShare.Read, 64 * 1024,
            System.IO.FileOptions.SequentialScan | System.IO.FileOptions.Asynchronous);
        byte[] hash = await SHA256.HashDataAsync(stream, token);
        return new(area, name, stream.Length, Microsoft.IdentityModel.Tokens.Base64UrlEncoder.Encode(hash));
    }

    /// <summary>
    /// Record equality compares the area, name, length and hash, so any change in size or content
    /// fails.
    /// </summary>
    private static async Task VerifyAsync(
        ArchivedFile expected,
        string path,
        CancellationToken token)
    {
        if (await DescribeAsync(expected.Area, expected.Name, path, token) != expected)
            throw new InvalidDataException("recovery_file_changed");
    }

    /// <summary>
    /// Unknown JSON properties in recovery.json cause reading to fail instead of being ignored.
    /// </summary>
    [System.Text.Json.Serialization.JsonUnmappedMemberHandling(
        System.Text.Json.Serialization.JsonUnmappedMemberHandling.Disallow)]
    private sealed record ArchiveState(
        int Version,
        ReenrollmentRequest Request,
        string RequestDigest,
        SetupConfiguration NewSettings,
        ArchivedFile[] Files,
        string Phase);

    /// <summary>
    /// Unknown properties in any file entry are rejected for the same reason.
    /// </summary>
    [System.Text.Json.Serialization.JsonUnmappedMemberHandling(
        System.Text.Json.Serialization.JsonUnmappedMemberHandling.Disallow)]
    private sealed record ArchivedFile(
        string Area,
        string Name,
        long Length,
        string Sha256);

    /// <summary>
    /// The marker holds only the digest, and comparisons rely on the serializer producing identical
    /// bytes for an identical digest.
    /// </summary>
    private sealed record PendingRecovery(string RequestDigest);
}
