/*
 * Receives one to-device artifact into its own directory under a transfer root, keeping a
 * persisted copy of the manifest and a progress.json record whose ReceivedBytes is the durable
 * offset. Each public method takes transfer.lock exclusively, loads and validates progress, acts,
 * and persists the new state through Save. Append grows payload.part chunk by chunk, Complete
 * verifies length and SHA-256 and moves the file into Files, and Cancel and Fail record terminal
 * states. A replayed chunk or completion is checked against what is stored instead of being
 * written again.
 */
namespace Dravobex.Diagnostics.Core.Storage;

using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Principal;
using Microsoft.IdentityModel.Tokens;
using Dravobex.Diagnostics.Core.Protocol;
using Dravobex.Diagnostics.Core.Transport;

/// <summary>Stores one verified folder/text delivery with resumable chunk offsets.</summary>
public sealed class ArtifactReceiver {
  /// <summary>
  /// The artifact chunk size; ParallelChunkDownload accepts it as well as the 8 MiB file parts.
  /// </summary>
  private const int ChunkBytes = 262_144;

  private readonly ProtectedStateDirectory directory;
  private readonly ArtifactManifest manifest;
  private readonly TimeProvider clock;

  /// <summary>Opens or creates a transfer under a protected ordinary ACL root.</summary>
  /// <param name="root">Ordinary ACL transfer root.</param>
  /// <param name="verifiedManifest">Manifest already verified with the enrolled key ID.</param>
  /// <param name="target">Current verified device context.</param>
  /// <param name="maximumPrivilege">Grant maximum privilege.</param>
  /// <param name="clock">Expiry clock.</param>
  public ArtifactReceiver(ProtectedStateDirectory root, ArtifactManifest verifiedManifest, Target target, string maximumPrivilege, TimeProvider clock) {
    verifiedManifest.Validate(target, maximumPrivilege);
    if (verifiedManifest.Direction != "to-device") {
      throw new InvalidDataException("invalid_transfer_direction");
    }
    root.AssertNoReparsePoints();
    this.manifest = verifiedManifest;
    this.clock = clock;
    this.directory = new ProtectedStateDirectory(Path.Combine(root.Path, verifiedManifest.TransferId));
    // Held for the rest of the constructor, so manifest and progress initialization cannot
    // interleave with another opener of the same transfer.
    using var _ = this.Lock();
    var persisted = this.directory.PrivateFile("manifest.json", 8192);
    if (File.Exists(persisted)) {
      // A transfer ID reused with a different manifest is refused; an identical one reopens the
      // existing transfer.
      if (ProtocolEncoding.ReadStrict<ArtifactManifest>(File.ReadAllBytes(persisted)) != this.manifest) {
        throw new InvalidDataException("transfer_id_conflict");
      }
    } else {
      ArtifactReceiver.WriteNew(persisted, System.Text.Json.JsonSerializer.SerializeToUtf8Bytes(this.manifest));
    }
    if (!File.Exists(this.directory.File("progress.json"))) {
      this.Save(new ArtifactProgress(0, "receiving", null, null));
    }
  }

  private FileStream Lock() => new(this.directory.File("transfer.lock"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
  private ArtifactProgress Load() {
    var progress = ProtocolEncoding.ReadStrict<ArtifactProgress>(File.ReadAllBytes(this.directory.PrivateFile("progress.json", 4096)));
    // Rejects any of these: progress outside 0..ByteLength, an unknown state, a failure code
    // outside 'failed' or an invalid one inside it, or a finalizing or complete record short of
    // ByteLength. Such a file makes every later call throw.
    var invalid = progress.ReceivedBytes is < 0 || progress.ReceivedBytes > this.manifest.ByteLength
        || progress.State is not ("receiving" or "finalizing" or "complete" or "cancelled" or "failed")
        || (progress.State == "failed"
          ? !ArtifactFailure.IsValid(progress.FailureCode)
          : progress.FailureCode is not null)
        || progress.State is "finalizing" or "complete" && progress.ReceivedBytes != this.manifest.ByteLength;
    return invalid ? throw new InvalidDataException("invalid_transfer_progress") : progress;
  }
  private static void WriteNew(string path, byte[] bytes) {
    using var stream = new FileStream(path, FileMode.CreateNew, FileAccess.Write, FileShare.None, 4096, FileOptions.WriteThrough);
    stream.Write(bytes);
    stream.Flush(true);
  }
  private void Save(ArtifactProgress progress) {
    // Writes a uniquely named temporary file, then moves it over progress.json, so the record is
    // replaced whole rather than rewritten in place; the finally removes the temporary if the move
    // did not happen.
    var temporary = this.directory.File(Guid.NewGuid().ToString("N") + ".json");
    try {
      ArtifactReceiver.WriteNew(temporary, System.Text.Json.JsonSerializer.SerializeToUtf8Bytes(progress));
      File.Move(temporary, this.directory.File("progress.json"), true);
    } finally {
      if (File.Exists(temporary)) {
        File.Delete(temporary);
      }
    }
  }
  private void AssertLive(ArtifactProgress progress) {
    // Expiry is inclusive: at exactly ExpiresAt seconds the transfer is already dead.
    if (this.manifest.ExpiresAt <= this.clock.GetUtcNow().ToUnixTimeSeconds()) {
      throw new InvalidOperationException("transfer_expired");
    }
    if (progress.State == "cancelled") {
      throw new InvalidOperationException("transfer_cancelled");
    }
    if (progress.State == "failed") {
      throw new InvalidOperationException("transfer_failed");
    }
  }
  private string Destination() {
    var files = new ProtectedStateDirectory(Path.Combine(this.directory.Path, "Files"));
    var path = Path.Combine(files.Path, this.manifest.FileName);
    if (File.Exists(path) && (File.GetAttributes(path) & FileAttributes.ReparsePoint) != 0) {
      throw new InvalidDataException("transfer_destination_reparse_point");
    }
    return path;
  }

  /// <summary>Returns durable progress for replayed status requests.</summary>
  public ArtifactProgress Status() {
    using var _ = this.Lock();
    return this.Load();
  }

  /// <summary>Appends one authenticated chunk only at the current durable offset.</summary>
  public ArtifactProgress Append(ArtifactChunk chunk) {
    using var _ = this.Lock();
    var progress = this.Load();
    this.AssertLive(progress);
    ProtocolEncoding.RequireDigest(chunk.Sha256);
    var content = ProtocolEncoding.Decode(chunk.Data, ArtifactReceiver.ChunkBytes);
    // Chunks are aligned to 262,144 bytes, and only the last may be shorter. For ByteLength
    // 600,000 the offsets are 0, 262,144 and 524,288, and the last chunk carries 75,712 bytes. The
    // data must also hash to the chunk's declared digest.
    if (chunk.Offset < 0 || chunk.Offset % ArtifactReceiver.ChunkBytes != 0 || chunk.Offset >= this.manifest.ByteLength
        || content.Length != Math.Min(ArtifactReceiver.ChunkBytes, this.manifest.ByteLength - chunk.Offset)
        || !ProtocolEncoding.Equal(ProtocolEncoding.Hash(content), chunk.Sha256)) {
      throw new InvalidDataException("invalid_transfer_chunk");
    }
    // An offset past the durable one would leave a gap. During finalizing the staged file may
    // already have moved, so no chunk is accepted.
    if (chunk.Offset > progress.ReceivedBytes || progress.State == "finalizing") {
      throw new InvalidDataException("transfer_offset_mismatch");
    }
    // After completion the staged file is gone, so replayed chunks are compared against the
    // promoted destination, opened read-only.
    var path = progress.State == "complete" ? this.Destination() : this.directory.PrivateFile("payload.part", this.manifest.ByteLength);
    using var stream = new FileStream(path, progress.State == "complete" ? FileMode.Open : FileMode.OpenOrCreate, progress.State == "complete" ? FileAccess.Read : FileAccess.ReadWrite, FileShare.None);
    // A replayed chunk changes nothing: identical bytes return current progress, and different
    // ones are a conflict.
    if (chunk.Offset < progress.ReceivedBytes) {
      stream.Position = chunk.Offset;
      var existing = new byte[content.Length];
      stream.ReadExactly(existing);
      return existing.AsSpan().SequenceEqual(content) ? progress : throw new InvalidDataException("transfer_chunk_conflict");
    }
    if (progress.State != "receiving" || stream.Length < progress.ReceivedBytes) {
      throw new InvalidDataException("transfer_progress_mismatch");
    }
    // Truncating to the durable offset discards bytes from an append whose progress save never
    // happened, so the file matches ReceivedBytes before writing.
    stream.SetLength(progress.ReceivedBytes);
    stream.Position = progress.ReceivedBytes;
    stream.Write(content);
    // Flushed to disk before progress is saved, so ReceivedBytes does not count bytes that are not
    // yet durable.
    stream.Flush(true);
    progress = progress with { ReceivedBytes = progress.ReceivedBytes + content.Length };
    this.Save(progress);
    return progress;
  }

  private void VerifyFile(string path) {
    if ((File.GetAttributes(path) & FileAttributes.ReparsePoint) != 0) {
      throw new InvalidDataException("transfer_file_reparse_point");
    }
    using var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.None);
    if (stream.Length != this.manifest.ByteLength
        || !ProtocolEncoding.Equal(Base64UrlEncoder.Encode(SHA256.HashData(stream)), this.manifest.Sha256)) {
      throw new InvalidDataException("transfer_digest_mismatch");
    }
  }

  /// <summary>Verifies and atomically promotes the transfer at its exact declared length and digest.</summary>
  public ArtifactProgress Complete(string? standardWorkerSid = null) {
    using var _ = this.Lock();
    var progress = this.Load();
    // Idempotent after success: the destination is re-verified and the stored progress returned.
    if (progress.State == "complete") {
      this.VerifyFile(this.Destination());
      return progress;
    }
    this.AssertLive(progress);
    if (progress.ReceivedBytes != this.manifest.ByteLength) {
      throw new InvalidDataException("transfer_incomplete");
    }
    var staged = this.directory.PrivateFile("payload.part", this.manifest.ByteLength);
    var destination = this.Destination();
    // This state means an earlier call moved the file but stopped before recording completion, so
    // the destination is verified and the remaining steps resume. If the staged file still exists,
    // the else branch redoes the verify and the move.
    if (progress.State == "finalizing" && !File.Exists(staged) && File.Exists(destination)) {
      this.VerifyFile(destination);
    } else if (File.Exists(destination)) {
      throw new InvalidDataException("transfer_destination_exists");
    } else {
      // An empty transfer never received a chunk, so its staged file is created empty here.
      if (this.manifest.ByteLength == 0 && !File.Exists(staged)) {
        ArtifactReceiver.WriteNew(staged, []);
      }
      this.VerifyFile(staged);
      this.AssertLive(progress);
      // Saved before the move, so that after an interruption between the two, the branch above
      // recognizes the moved file and Cancel leaves it alone.
      progress = progress with { State = "finalizing" };
      this.Save(progress);
      File.Move(staged, destination, false);
    }
    // Grants the supplied worker SID read and execute on the destination; this also runs when
    // resuming from finalizing.
    if (this.manifest.Privilege == "standard") {
      if (standardWorkerSid is null) {
        throw new InvalidOperationException("standard_worker_identity_required");
      }
      var sid = new SecurityIdentifier(standardWorkerSid);
      var info = new FileInfo(destination);
      var access = info.GetAccessControl();
      access.AddAccessRule(new FileSystemAccessRule(sid, FileSystemRights.ReadAndExecute, AccessControlType.Allow));
      info.SetAccessControl(access);
    }
    progress = progress with { State = "complete", RemotePath = destination };
    this.Save(progress);
    return progress;
  }

  /// <summary>Cancels a non-terminal replayable transfer.</summary>
  public ArtifactProgress Cancel() {
    using var _ = this.Lock();
    var progress = this.Load();
    if (progress.State is "complete" or "failed") {
      return progress;
    }
    // Finalizing with no staged file means the move already happened, so progress is returned
    // unchanged rather than cancelled.
    if (progress.State == "finalizing" && !File.Exists(this.directory.PrivateFile("payload.part", this.manifest.ByteLength))) {
      return progress;
    }
    progress = progress with { State = "cancelled" };
    this.Save(progress);
    return progress;
  }

  /// <summary>Durably records the failed side of a signed two-ended transfer aggregate.</summary>
  /// <param name="code">Sanitized Artifact failure atom.</param>
  public ArtifactProgress Fail(string code) {
    if (!ArtifactFailure.IsValid(code)) {
      throw new InvalidDataException("invalid_transfer_failure");
    }
    using var _ = this.Lock();
    var progress = this.Load();
    // Receiving or finalizing transfers can still be marked failed; the other states are returned
    // unchanged.
    if (progress.State is "complete" or "cancelled" or "failed") {
      return progress;
    }
    progress = progress with { State = "failed", FailureCode = code };
    this.Save(progress);
    return progress;
  }
}
