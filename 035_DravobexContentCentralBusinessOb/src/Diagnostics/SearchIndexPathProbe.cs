using System;
using System.Diagnostics;
using System.IO;

namespace Dravobex.ContentCentral.BusinessObjects.Diagnostics
{
    /// <summary>
    /// What a look at a catalog's search index folder found. Indeterminate means the probe could
    /// not tell (time ran out, an I/O error); only InaccessibilityConfirmed says the folder is
    /// really missing or denied.
    /// </summary>
    public sealed class SearchIndexPathProbeResult
    {
        public bool Exists { get; set; }
        public bool Accessible { get; set; }
        /// <summary>Only existence was checked because the file budget was spent.</summary>
        public bool MetadataOnly { get; set; }
        public bool Indeterminate { get; set; }
        /// <summary>The file count stopped at the budget or the deadline.</summary>
        public bool Truncated { get; set; }
        public string ReasonCode { get; set; }
        public int FileCount { get; set; }
        public long TotalBytes { get; set; }
        public DateTime? NewestWriteUtc { get; set; }

        public bool InaccessibilityConfirmed
        {
            get { return !Indeterminate && ReasonCode != "not-configured" && !Accessible; }
        }
    }

    /// <summary>
    /// Looks at a search index folder within a shared time deadline and file budget, so a slow or
    /// huge index share cannot stall the diagnostics bundle.
    /// </summary>
    public static class SearchIndexPathProbe
    {
        public static SearchIndexPathProbeResult Probe(string indexPath, Stopwatch elapsed, TimeSpan deadline, ref int fileBudget)
        {
            var result = new SearchIndexPathProbeResult();
            if (string.IsNullOrWhiteSpace(indexPath))
            {
                result.ReasonCode = "not-configured";
                return result;
            }
            if (elapsed.Elapsed >= deadline)
            {
                result.Indeterminate = true;
                result.ReasonCode = "deadline";
                return result;
            }

            try
            {
                var folder = new DirectoryInfo(indexPath);
                if (!folder.Exists)
                {
                    result.ReasonCode = "path-not-found";
                    return result;
                }
                result.Exists = true;

                if (fileBudget <= 0)
                {
                    // Listing the folder proves it can be read.
                    folder.GetFileSystemInfos();
                    result.Accessible = true;
                    result.MetadataOnly = true;
                    return result;
                }

                foreach (FileInfo file in folder.EnumerateFiles("*", SearchOption.AllDirectories))
                {
                    if (fileBudget <= 0 || elapsed.Elapsed >= deadline)
                    {
                        result.Truncated = true;
                        break;
                    }
                    fileBudget--;
                    result.FileCount++;
                    result.TotalBytes += file.Length;
                    if (!result.NewestWriteUtc.HasValue || file.LastWriteTimeUtc > result.NewestWriteUtc.Value)
                    {
                        result.NewestWriteUtc = file.LastWriteTimeUtc;
                    }
                }
                result.Accessible = true;
            }
            catch (UnauthorizedAccessException)
            {
                result.Accessible = false;
                result.ReasonCode = "access-denied";
            }
            catch (Exception ex) when (ex is IOException || ex is System.Security.SecurityException)
            {
                result.Indeterminate = true;
                result.ReasonCode = "io-error";
            }
            return result;
        }
    }
}
