/*
 * Deletes expired artifact work in two bounded passes that share one removal counter: first stale
 * GUID-named .data files in the current output root, then expired to-device transfer directories.
 * RunIfDue gates itself to once per hour and uses OrdinaryBoundedTree to vet a directory before
 * deleting it recursively. Storage errors are swallowed per entry and per pass, so one bad item
 * never stops the rest or reaches the caller.
 */
namespace Dravobex.Diagnostics.Core.Storage;

using Dravobex.Diagnostics.Core.Protocol;

/// <summary>Hourly bounded cleanup of expired Phase 4c artifact work.</summary>
public sealed class ArtifactMaintenance {
  private readonly ProtectedStateDirectory transfers;
  private readonly Func<ProtectedStateDirectory> outputDirectory;
  private readonly TimeProvider clock;
  /// <summary>
  /// Defaults to the minimum value, so the first call always runs.
  /// </summary>
  private DateTimeOffset nextRun;

  /// <summary>Creates maintenance sharing Phase 4c durable state paths.</summary>
  /// <param name="transfers">Protected ordinary ACL transfer root.</param>
  /// <param name="outputDirectory">Current protected artifact output root.</param>
  /// <param name="clock">Time source.</param>
  public ArtifactMaintenance(ProtectedStateDirectory transfers, Func<ProtectedStateDirectory> outputDirectory, TimeProvider clock) {
    this.transfers = transfers;
    this.outputDirectory = outputDirectory;
    this.clock = clock;
  }

  private static bool IsStorageError(Exception error) => error is IOException or UnauthorizedAccessException or InvalidDataException;

  /// <summary>Runs bounded cleanup at most once per hour.</summary>
  /// <returns>Expired artifact records or transfer entries removed.</returns>
  // NOLINTNEXTLINE(readability-function-cognitive-complexity): bounded isolated cleanup steps share one schedule guard.
  public int RunIfDue() {
    var now = this.clock.GetUtcNow();
    if (now < this.nextRun) {
      return 0;
    }
    // Advanced before any work, so a run that removes nothing or fails still waits an hour.
    this.nextRun = now.AddHours(1);
    var removed = 0;
    try {
      var root = this.outputDirectory();
      root.AssertNoReparsePoints();
      foreach (var file in Directory.EnumerateFiles(root.Path, "*.data", SearchOption.TopDirectoryOnly)) {
        if (removed >= 64) {
          break;
        }
        if (!Guid.TryParseExact(Path.GetFileNameWithoutExtension(file), "D", out _)) {
          continue;
        }
        // Keeps files written within the last seven days; the >= also keeps a file exactly seven
        // days old.
        if (File.GetLastWriteTimeUtc(file) >= now.AddDays(-7).UtcDateTime) {
          continue;
        }
        try {
          File.Delete(root.PrivateFile(Path.GetFileName(file), 1L << 30));
          removed++;
        } catch (Exception error) when (ArtifactMaintenance.IsStorageError(error)) { }
      }
    } catch (Exception error) when (ArtifactMaintenance.IsStorageError(error)) { }
    try {
      this.transfers.AssertNoReparsePoints();
      // The trailing separator stops a sibling path that merely begins with the root's text from
      // passing the prefix check.
      var rootPath = Path.GetFullPath(this.transfers.Path) + Path.DirectorySeparatorChar;
      var scanned = 0;
      foreach (var directory in Directory.EnumerateDirectories(this.transfers.Path, "*", SearchOption.TopDirectoryOnly)) {
        // The 96 cap includes the file pass, so after 64 file deletions only 32 transfers can go;
        // at most 512 directories are examined.
        if (scanned++ >= 512 || removed >= 96) {
          break;
        }
        if (!Guid.TryParseExact(Path.GetFileName(directory), "D", out _)) {
          continue;
        }
        try {
          var full = Path.GetFullPath(directory);
          if (!full.StartsWith(rootPath, StringComparison.OrdinalIgnoreCase)) {
            continue;
          }
          var state = new ProtectedStateDirectory(full);
          var manifest = ProtocolEncoding.ReadStrict<ArtifactManifest>(File.ReadAllBytes(state.PrivateFile("manifest.json", 8192)));
          // Removed only when the manifest names this directory as a version 1 to-device transfer
          // whose ExpiresAt, in Unix seconds, is at least seven days past.
          if (manifest.Version != 1 || manifest.Direction != "to-device"
              || manifest.TransferId != Path.GetFileName(directory)
              || manifest.ExpiresAt > now.AddDays(-7).ToUnixTimeSeconds()
              || !ArtifactMaintenance.OrdinaryBoundedTree(full)) {
            continue;
          }
          // Checked again right before the recursive delete, after the manifest read and the tree
          // walk.
          this.transfers.AssertNoReparsePoints();
          Directory.Delete(full, true);
          removed++;
        } catch (Exception error) when (ArtifactMaintenance.IsStorageError(error) || error is System.Text.Json.JsonException) { }
      }
    } catch (Exception error) when (ArtifactMaintenance.IsStorageError(error)) { }
    return removed;
  }

  private static bool OrdinaryBoundedTree(string root) {
    var stack = new Stack<(string Path, int Depth)>();
    stack.Push((root, 0));
    var entries = 0;
    var prefix = root + Path.DirectorySeparatorChar;
    while (stack.TryPop(out var item)) {
      // Directories more than three levels below root are rejected when popped. The entry count in
      // the next check spans the whole tree, so a 65th entry anywhere fails.
      if ((File.GetAttributes(item.Path) & FileAttributes.ReparsePoint) != 0 || item.Depth > 3) {
        return false;
      }
      foreach (var child in Directory.EnumerateFileSystemEntries(item.Path, "*", SearchOption.TopDirectoryOnly)) {
        if (++entries > 64 || !Path.GetFullPath(child).StartsWith(prefix, StringComparison.OrdinalIgnoreCase)) {
          return false;
        }
        var attributes = File.GetAttributes(child);
        if ((attributes & FileAttributes.ReparsePoint) != 0) {
          return false;
        }
        if ((attributes & FileAttributes.Directory) != 0) {
          stack.Push((child, item.Depth + 1));
        }
      }
    }
    return true;
  }
}
