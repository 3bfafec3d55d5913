using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint
{
    /// <summary>
    /// The Integration Service's side of API document exports: removal of abandoned staged uploads
    /// and the post-capture outbox.
    /// </summary>
    public sealed partial class IntegrationDocumentExportService
    {
        /// <summary>
        /// StagingCleanupLastError is nvarchar(500).
        /// </summary>
        private const int MaxCleanupErrorLength = 500;

        private static readonly TimeSpan FirstCleanupRetryDelay = TimeSpan.FromMinutes(1);
        private static readonly TimeSpan LongestCleanupRetryDelay = TimeSpan.FromHours(1);

        /// <summary>
        /// Removes the staged upload of the next export whose staging cleanup is due: not yet
        /// cleaned, available by utcNow and with no live upload lease. The file is deleted only when
        /// it lies below uploadRoot. Returns true when an export was handled (cleaned, or its failure
        /// recorded for a later retry) and false when none was due or a stop was asked for. A
        /// database failure propagates.
        /// </summary>
        public static bool ProcessNextAbandonedStaging(string uploadRoot, DateTime utcNow, Func<bool> isAborted)
        {
            if (isAborted != null && isAborted())
            {
                return false;
            }

            Guid operationId;
            string cleanupPath;
            int attemptCount;
            using (var connection = new SqlConnection(DB.EsDefaultConnectionString))
            {
                connection.Open();
                using (var command = new SqlCommand(@"
SELECT TOP (1) OperationId, CleanupPath, StagingCleanupAttemptCount
  FROM dbo.IntegrationDocumentExport WITH (READPAST)
 WHERE StagingCleanupUtc IS NULL
   AND StagingCleanupAvailableUtc<=@now
   AND (UploadLeaseExpiresUtc IS NULL OR UploadLeaseExpiresUtc<=@now)
 ORDER BY StagingCleanupAvailableUtc, OperationId;", connection))
                {
                    command.Parameters.Add("@now", SqlDbType.DateTime2).Value = utcNow;
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (!reader.Read())
                        {
                            return false;
                        }
                        operationId = reader.GetGuid(0);
                        cleanupPath = reader.IsDBNull(1) ? null : reader.GetString(1);
                        attemptCount = reader.GetInt32(2);
                    }
                }

                string failure = null;
                try
                {
                    DeleteStagedFile(uploadRoot, cleanupPath);
                }
                catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException ||
                                           ex is ArgumentException || ex is NotSupportedException)
                {
                    failure = ex.GetType().FullName + ": " + ex.Message;
                }

                if (failure == null)
                {
                    using (var command = new SqlCommand(@"
UPDATE dbo.IntegrationDocumentExport
   SET StagingCleanupUtc=@now, StagingCleanupLastError=NULL
 WHERE OperationId=@operationId AND StagingCleanupUtc IS NULL;", connection))
                    {
                        command.Parameters.Add("@now", SqlDbType.DateTime2).Value = utcNow;
                        command.Parameters.Add("@operationId", SqlDbType.UniqueIdentifier).Value = operationId;
                        command.ExecuteNonQuery();
                    }
                }
                else
                {
                    using (var command = new SqlCommand(@"
UPDATE dbo.IntegrationDocumentExport
   SET StagingCleanupAttemptCount=StagingCleanupAttemptCount+1,
       StagingCleanupLastError=@error,
       StagingCleanupAvailableUtc=@nextAttempt
 WHERE OperationId=@operationId AND StagingCleanupUtc IS NULL;", connection))
                    {
                        command.Parameters.Add("@error", SqlDbType.NVarChar, MaxCleanupErrorLength).Value =
                            failure.Length > MaxCleanupErrorLength ? failure.Substring(0, MaxCleanupErrorLength) : failure;
                        command.Parameters.Add("@nextAttempt", SqlDbType.DateTime2).Value = utcNow + CleanupRetryDelay(attemptCount + 1);
                        command.Parameters.Add("@operationId", SqlDbType.UniqueIdentifier).Value = operationId;
                        command.ExecuteNonQuery();
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Processes the next post-capture intent of the outbox that is due by utcNow.
        /// </summary>
        public static bool ProcessNextDueOutbox(DateTime utcNow, Func<bool> isAborted)
        {
            // The outbox's intents (IntegrationOutbox: OperationId, IntentKind, ConsumedUtc) are
            // written by the API document export, whose layout and intent kinds this repository
            // does not carry.
            throw new NotImplementedException("API document post-capture intents cannot be processed: the intent kinds of dbo.IntegrationOutbox are not defined in this build.");
        }

        /// <summary>
        /// Deletes the staged file at cleanupPath when it lies below uploadRoot; a missing file is
        /// already clean, and no recorded path leaves nothing to delete. A path outside the root is
        /// refused.
        /// </summary>
        internal static void DeleteStagedFile(string uploadRoot, string cleanupPath)
        {
            if (string.IsNullOrEmpty(cleanupPath))
            {
                return;
            }

            string root = Path.GetFullPath(uploadRoot).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string path = Path.GetFullPath(cleanupPath);
            if (!path.StartsWith(root, StringComparison.OrdinalIgnoreCase))
            {
                throw new UnauthorizedAccessException("The staged upload '" + path + "' is not below the upload directory '" + root + "'.");
            }

            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// One minute after the first failure, doubling with each further failure, at most one hour.
        /// Example: the third failure waits four minutes.
        /// </summary>
        internal static TimeSpan CleanupRetryDelay(int failures)
        {
            TimeSpan delay = FirstCleanupRetryDelay;
            for (int i = 1; i < failures && delay < LongestCleanupRetryDelay; i++)
            {
                delay = delay + delay;
            }
            return delay < LongestCleanupRetryDelay ? delay : LongestCleanupRetryDelay;
        }
    }
}
