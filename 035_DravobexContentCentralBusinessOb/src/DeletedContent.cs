/*
 * Deletes a document or a queued capture in stages. It moves the item's files into a per-item
 * folder under the configured Deleted Content root, then removes dependent rows and the record,
 * then writes a Delete log entry. MoveFile records each move so that AddAndDeleteOriginal can put
 * files back if a later step throws. The export check is a separate read-only query against the
 * integration outbox tables.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using Dravobex.ContentCentral.BusinessObjects.Licensing;

namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// The Deleted Content folder (System Folders setting): deleting a document or a queued
    /// capture moves its files there, under the item's id, before the record is removed.
    /// </summary>
    public static class DeletedContent
    {
        /// <summary>
        /// Picks the subfolder under the root: Document goes to "Documents" and PostScan goes to
        /// "PostScan".
        /// </summary>
        public enum DocumentType
        {
            Document,
            PostScan
        }

        /// <summary>
        /// Moves the item's files into the Deleted Content folder, removes its record and writes
        /// a Delete log entry. False when the item does not exist; files already moved are put
        /// back when removing the record fails.
        /// </summary>
        public static bool AddAndDeleteOriginal(Guid id, DocumentType type, Guid userId, string hostAddress, ContentCentralEdition edition = ContentCentralEdition.None)
        {
            string root = new XmlKeyedSection.SystemFolders().DeletedContent;
            // The "N" format gives 32 hex digits without dashes, so a document lands in
            // <root>\Documents\<32 digits>.
            string target = Path.Combine(root, type == DocumentType.Document ? "Documents" : "PostScan", id.ToString("N"));
            // Each pair is (original path, new path). The catch block walks these pairs to undo
            // the moves.
            var moved = new List<KeyValuePair<string, string>>();
            string logPath;
            try
            {
                if (type == DocumentType.Document)
                {
                    var document = new Document();
                    if (!document.LoadByPrimaryKey(id))
                    {
                        // The id is unknown: nothing has been moved or logged yet, and the method
                        // returns false.
                        return false;
                    }
                    // The path is read before the record is deleted because the log entry written
                    // at the end needs it.
                    logPath = Document.GetDocPathByDocId(id);
                    var versions = new DocumentVersionCollection();
                    versions.Query.Where(versions.Query.DocumentId == id);
                    versions.Query.Load();
                    // Every version's file goes into the same target folder. MoveFile skips
                    // versions whose path is empty or whose file no longer exists.
                    foreach (DocumentVersion version in versions)
                    {
                        MoveFile(version.GetDocPath(), target, moved);
                    }
                    WorkQueueDocumentCollection.DeleteByDocument(id);
                    document.MarkAsDeleted();
                    document.Save();
                }
                else
                {
                    var postScan = new PostScanDocument();
                    if (!postScan.LoadByPrimaryKey(id))
                    {
                        return false;
                    }
                    logPath = postScan.DocumentPath;
                    MoveFile(postScan.DocumentPath, target, moved);
                    ServiceCommandCollection.DeleteByPostScanDocumentId(id);
                    postScan.MarkAsDeleted();
                    postScan.Save();
                }
            }
            catch
            {
                // Each moved file goes back from Value to Key. An IOException on one file is
                // swallowed so the rest are still restored. The bare throw then rethrows the
                // original exception with its stack.
                foreach (KeyValuePair<string, string> file in moved)
                {
                    try { File.Move(file.Value, file.Key); } catch (IOException) { }
                }
                throw;
            }

            // Logging runs only after the delete has saved. A user id that does not load gives an
            // empty DomainUserName, and a null hostAddress is stored as empty.
            var user = new User();
            var entry = new LogEntry();
            entry.AddNew();
            entry.UserId = userId;
            entry.DomainUserName = user.LoadByPrimaryKey(userId) ? user.DomainUserName : string.Empty;
            entry.IPAddress = hostAddress ?? string.Empty;
            entry.Action = LogEntry.ActionType.Delete.ToString();
            entry.DocumentPath = logPath;
            entry.Save();
            return true;
        }

        /// <summary>
        /// True while an API (CapturePoint) export that filed this document still has post-capture
        /// work in the integration outbox.
        /// </summary>
        public static bool IsCapturePointExportProcessing(Guid documentId)
        {
            // Opens its own connection for each call. The query yields 1 when any export row for
            // the document joins an outbox row whose ConsumedUtc is still null, and 0 otherwise.
            using (var connection = new SqlConnection(DB.EsDefaultConnectionString))
            using (var command = new SqlCommand(@"
SELECT CASE WHEN EXISTS (
    SELECT 1 FROM dbo.IntegrationDocumentExport AS e
      JOIN dbo.IntegrationOutbox AS o ON o.OperationId = e.OperationId
     WHERE e.DocumentId = @documentId AND o.ConsumedUtc IS NULL) THEN 1 ELSE 0 END;", connection))
            {
                command.Parameters.Add("@documentId", SqlDbType.UniqueIdentifier).Value = documentId;
                connection.Open();
                return Convert.ToInt32(command.ExecuteScalar()) == 1;
            }
        }

        /// <summary>
        /// A null, empty or missing source is skipped without error. The target folder is created
        /// only when there is a file to move.
        /// </summary>
        private static void MoveFile(string source, string targetFolder, List<KeyValuePair<string, string>> moved)
        {
            if (string.IsNullOrEmpty(source) || !File.Exists(source))
            {
                return;
            }
            Directory.CreateDirectory(targetFolder);
            string destination = Path.Combine(targetFolder, Path.GetFileName(source));
            int suffix = 1;
            // Name clashes get a numbered suffix. If "scan.pdf" is taken, the loop tries
            // "scan_1.pdf", then "scan_2.pdf", until a free name is found.
            while (File.Exists(destination))
            {
                destination = Path.Combine(targetFolder, Path.GetFileNameWithoutExtension(source) + "_" + suffix++ + Path.GetExtension(source));
            }
            File.Move(source, destination);
            // The pair is recorded only after File.Move succeeds, so a rollback touches only files
            // that really moved.
            moved.Add(new KeyValuePair<string, string>(source, destination));
        }
    }
}
