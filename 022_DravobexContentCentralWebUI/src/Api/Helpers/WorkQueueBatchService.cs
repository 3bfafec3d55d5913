/*
 * Assigns batches of documents to work queues. Options loads a recipient snapshot once per
 * distinct doc type and combines the snapshots through DocumentBatchPolicy.CommonOptions, failing
 * the whole call if any document cannot be assigned. Send first registers the request with
 * WorkQueueOperationReceipts, returning a stored result on replay, then handles each document in
 * its own serializable scope, sends notifications after that scope completes, and records a
 * per-document outcome. Receipts are rows in dbo.WorkQueueOperationReceipt, reached on a separate
 * non-enlisted connection and matched by operation id, actor and a SHA-256 request fingerprint;
 * Begin precedes the work and Complete follows it once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.Api.Controllers;
using EntitySpaces.Interfaces;
using Newtonsoft.Json;

namespace Dravobex.ContentCentral.WebUI.Api.Helpers
{
    internal static class WorkQueueBatchService
    {
        public static WorkQueueAssignOptionsDto Options(User actor, Guid[] ids)
        {
            var options = new List<AssignOptionsDto>();
            var seenDocTypes = new HashSet<Guid>();
            foreach (var id in ids)
            {
                // AuthorizedDocument throws for any unavailable or non-assignable document, so one
                // bad id fails the whole options call.
                var document = AuthorizedDocument(actor, id);
                // Later documents of an already seen doc type are still authorized but add no
                // further options.
                if (!seenDocTypes.Add(document.DocTypeId.Value)) continue;
                var recipients = QueuesController.LoadWorkQueueRecipientSnapshot(document.DocTypeId.Value, actor);
                options.Add(new AssignOptionsDto { Users = recipients.Users, Groups = recipients.Groups });
            }

            var settings = new WorkQueueSettings();
            // The expiration multiplier and interval are reported only when LimitExpiration is on;
            // otherwise both are null.
            return new WorkQueueAssignOptionsDto
            {
                Users = DocumentBatchPolicy.CommonOptions(options.Select(item => item.Users), item => item.Id),
                Groups = DocumentBatchPolicy.CommonOptions(options.Select(item => item.Groups), item => item.Id),
                LimitExpiration = settings.LimitExpiration,
                MaxExpirationMultiplier = settings.LimitExpiration ? settings.MaxExpirationMultiplier : (int?)null,
                MaxExpirationInterval = settings.LimitExpiration ? settings.MaxExpirationInterval.ToString() : null
            };
        }

        /// <summary>
        /// Loads the document with LoadForPropertyUpdate when forUpdate is set, else
        /// LoadByPrimaryKey, then requires the limiting-field policy and AllowWorkQueueAssign,
        /// treating a null permission as denied. Missing and forbidden documents throw the same
        /// message, so callers cannot tell them apart.
        /// </summary>
        private static Document AuthorizedDocument(User actor, Guid id, bool forUpdate = false)
        {
            var document = new Document();
            bool loaded = forUpdate ? document.LoadForPropertyUpdate(id) : document.LoadByPrimaryKey(id);
            if (!loaded || document.DocTypeId == null ||
                !DocumentLimitingFieldAccessPolicy.AllowsDocument(actor, id, document.DocTypeId.Value))
                throw new UnauthorizedAccessException("A selected document is unavailable or you do not have permission to assign it.");

            var permissions = DocTypePermission.GetUnifiedPermissions(
                document.DocTypeId.Value, actor.Id.Value, id, null, (DocTypePermission)null, null);
            if ((permissions.AllowWorkQueueAssign ?? false) != true)
                throw new UnauthorizedAccessException("A selected document is unavailable or you do not have permission to assign it.");
            return document;
        }

        public static BulkActionResult Send(User actor, SendToWorkQueueRequest request, Action<Exception> log)
        {
            var ids = DocumentBatchPolicy.ParseDocumentIds(request?.DocumentIds);
            // The intent covers the actor, the parsed ids and every assignment option, and is what
            // the receipt fingerprints; reusing an operation id with any different value is not
            // treated as a replay.
            var intent = JsonConvert.SerializeObject(new
            {
                actor = actor.Id,
                ids,
                request.SendToMyQueue,
                request.UserIds,
                request.GroupIds,
                request.NeverExpires,
                request.ExpirationMultiplier,
                request.ExpirationInterval
            });
            BulkActionResult previous;
            // With no operation id Begin returns null and no replay check applies; on a replay the
            // stored result is returned without touching any document.
            var receipt = WorkQueueOperationReceipts.Begin(actor.Id.Value, request.OperationId, "send", intent, out previous);
            if (previous != null) return previous;

            var results = new List<BatchDocumentActionResult>();
            foreach (var id in ids)
            {
                // Collects only entries created in this document's scope, so notifications go to
                // new assignments and not to refreshed group entries.
                var notificationTargets = new List<Tuple<Guid, WorkQueueDocument.MemberType>>();
                try
                {
                    // Each document runs in its own serializable scope, and exceptions are caught
                    // per document so the loop continues with the next id.
                    using (var transaction = new DatabaseTransactionScope(esTransactionScopeOption.Required, System.Data.IsolationLevel.Serializable))
                    {
                        var document = AuthorizedDocument(actor, id, forUpdate: true);
                        var recipients = QueuesController.LoadWorkQueueRecipientSnapshot(document.DocTypeId.Value, actor);
                        // The plan is checked against the recipients allowed for this doc type; a
                        // refusal throws and is reported as Refused without being logged.
                        var plan = CodingWorkQueueAssignmentPolicy.TryCreatePlan(
                            new CodingWorkQueueAssignmentInput
                            {
                                Enabled = true,
                                SendToMyQueue = request.SendToMyQueue,
                                UserIds = request.UserIds,
                                GroupIds = request.GroupIds,
                                NeverExpires = request.NeverExpires,
                                ExpirationMultiplier = request.ExpirationMultiplier,
                                ExpirationInterval = request.ExpirationInterval
                            },
                            actor.Id.Value, recipients.UserIds, recipients.GroupIds,
                            out CodingWorkQueueAssignmentPlan validated,
                            out string refusalCode,
                            out string refusalMessage);
                        if (!plan) throw new WorkQueueAssignmentRefusedException(refusalCode, refusalMessage);
                        WorkQueueIntervalType interval;
                        // An interval that does not parse as WorkQueueIntervalType is passed as
                        // null rather than failing the document.
                        WorkQueueIntervalType? expirationInterval = validated.ExpirationInterval != null &&
                            Enum.TryParse(validated.ExpirationInterval, out interval) ? interval : (WorkQueueIntervalType?)null;
                        // Users that already hold an entry for this document are skipped and not
                        // notified.
                        foreach (var userId in validated.UserIds)
                            if (!new WorkQueueDocument().LoadByDocumentAndUser(id, userId))
                            {
                                WorkQueueDocument.CreateNew(id, null, userId, WorkQueueDocument.MemberType.User, expirationInterval, validated.ExpirationMultiplier, actor, false, false, false);
                                notificationTargets.Add(Tuple.Create(userId, WorkQueueDocument.MemberType.User));
                            }
                        foreach (var groupId in validated.GroupIds)
                        {
                            var wq = new WorkQueueDocument();
                            // An existing group entry is reopened: its completion records are
                            // marked deleted and saved, and an arrival workflow event is raised.
                            if (wq.LoadByDocumentAndGroup(id, groupId))
                            {
                                wq.WorkQueueDocumentCompletionCollectionByWorkQueueDocumentId.MarkAllAsDeleted();
                                wq.Save();
                                wq.CreateArrivalWorkflowEvent(actor.Id.Value);
                            }
                            else
                            {
                                WorkQueueDocument.CreateNew(id, null, groupId, WorkQueueDocument.MemberType.Group, expirationInterval, validated.ExpirationMultiplier, actor, false, false, false);
                                notificationTargets.Add(Tuple.Create(groupId, WorkQueueDocument.MemberType.Group));
                            }
                        }
                        // Complete is reached only when every step above succeeded, and the
                        // notifications below run after the scope ends.
                        transaction.Complete();
                    }

                    // A notification failure is logged and flagged on the result, but the document
                    // still counts as assigned.
                    bool notificationFailed = false;
                    foreach (var target in notificationTargets)
                        try { WorkQueueDocument.SendCommittedAssignmentNotification(id, target.Item1, target.Item2); }
                        catch (Exception notificationException) { log(notificationException); notificationFailed = true; }
                    results.Add(WorkQueueAssignmentResults.Assigned(id, notificationFailed));
                }
                catch (UnauthorizedAccessException ex) { log(ex); results.Add(WorkQueueAssignmentResults.NotPermitted(id, "A selected document is unavailable or you do not have permission to assign it.")); }
                catch (WorkQueueAssignmentRefusedException ex) { results.Add(WorkQueueAssignmentResults.Refused(id, ex)); }
                catch (Exception ex) { log(ex); results.Add(WorkQueueAssignmentResults.Failed(id)); }
            }
            // SuccessCount is ids.Length minus the results reporting failure; with five ids and
            // two failing results the message reads "Sent 3 of 5 documents to work queue".
            var failedIds = results.Where(item => !item.Success).Select(item => item.DocumentId).ToArray();
            var result = new BulkActionResult
            {
                SuccessCount = ids.Length - failedIds.Length,
                FailedCount = failedIds.Length,
                FailedIds = failedIds,
                Results = results.ToArray(),
                Message = $"Sent {(ids.Length - failedIds.Length)} of {ids.Length} documents to work queue"
            };
            // The result is stored only after every document is processed; if the process stops
            // earlier, the row keeps a null ResultJson and a retry with the same operation id
            // throws for reconciliation.
            receipt?.Complete(result);
            return result;
        }
    }

    /// <summary>
    /// Keeps one row per operation so a retried batch returns the first result instead of assigning
    /// again.
    /// </summary>
    internal sealed class WorkQueueOperationReceipts
    {
        /// <summary>
        /// Rows older than this many days are purged in small batches whenever a new receipt is
        /// inserted.
        /// </summary>
        private const int ReplayWindowDays = 14;
        private readonly string connectionString;
        private readonly Guid operationId;
        private readonly Guid actorId;
        private readonly byte[] fingerprint;

        private WorkQueueOperationReceipts(string connectionString, Guid operationId, Guid actorId, byte[] fingerprint)
        {
            this.connectionString = connectionString;
            this.operationId = operationId;
            this.actorId = actorId;
            this.fingerprint = fingerprint;
        }

        /// <summary>
        /// No operation id means no receipt; otherwise the default EntitySpaces connection string
        /// is used.
        /// </summary>
        public static WorkQueueOperationReceipts Begin(Guid actorId, string operationId,
            string action, string requestIdentity, out Dravobex.ContentCentral.WebUI.Api.Controllers.BulkActionResult previous)
        {
            previous = null;
            if (string.IsNullOrEmpty(operationId)) return null;

            return Begin(esConfigSettings.DefaultConnection.ConnectionString, actorId, operationId,
                action, requestIdentity, out previous);
        }

        internal static WorkQueueOperationReceipts Begin(string connectionString, Guid actorId, string operationId,
            string action, string requestIdentity, out Dravobex.ContentCentral.WebUI.Api.Controllers.BulkActionResult previous)
        {
            previous = null;
            if (string.IsNullOrEmpty(operationId)) return null;
            Guid parsed;
            // The id must be a non-empty GUID in hyphenated "D" form, otherwise ArgumentException
            // is thrown.
            if (!Guid.TryParseExact(operationId, "D", out parsed) || parsed == Guid.Empty)
                throw new ArgumentException("The work queue request identifier is invalid.");

            byte[] hash;
            // The fingerprint is SHA-256 of action, a newline and requestIdentity, giving the 32
            // bytes the Binary(32) parameter expects.
            using (var sha = System.Security.Cryptography.SHA256.Create())
                hash = sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes(action + "\n" + requestIdentity));

            var receipt = new WorkQueueOperationReceipts(connectionString, parsed, actorId, hash);
            using (var connection = receipt.Open())
            {
                try
                {
                    // Deletes at most 32 receipts older than ReplayWindowDays, never the current
                    // id, then inserts the new row with a null ResultJson.
                    using (var command = receipt.Command(connection, @"
DELETE TOP (32) FROM dbo.WorkQueueOperationReceipt
WHERE CreatedUtc < DATEADD(day, -@window, SYSUTCDATETIME()) AND OperationId <> @id;
INSERT dbo.WorkQueueOperationReceipt (OperationId, ActorId, RequestFingerprint, CreatedUtc)
VALUES (@id, @actor, @fingerprint, SYSUTCDATETIME());"))
                    {
                        command.Parameters.Add("@window", System.Data.SqlDbType.Int).Value = ReplayWindowDays;
                        command.ExecuteNonQuery();
                    }
                    return receipt;
                }
                catch (System.Data.SqlClient.SqlException ex) when (ex.Number == 2601 || ex.Number == 2627)
                {
                    // A duplicate key (2601 or 2627) means the id was used before; the stored
                    // result is returned only when actor and fingerprint match. A row for a
                    // different actor or request, or one whose result is still null, throws
                    // instead.
                    using (var command = receipt.Command(connection, @"
SELECT ResultJson FROM dbo.WorkQueueOperationReceipt
WHERE OperationId = @id AND ActorId = @actor AND RequestFingerprint = @fingerprint;"))
                    {
                        var json = command.ExecuteScalar();
                        if (json == null || json == DBNull.Value)
                            throw new InvalidOperationException("The earlier work queue request requires reconciliation.");
                        previous = JsonConvert.DeserializeObject<Dravobex.ContentCentral.WebUI.Api.Controllers.BulkActionResult>((string)json)
                            ?? throw new InvalidOperationException("The earlier work queue result could not be read.");
                        // Returning null with previous set tells Send to skip all work.
                        return null;
                    }
                }
            }
        }

        public void Complete(Dravobex.ContentCentral.WebUI.Api.Controllers.BulkActionResult result)
        {
            // Only a row whose ResultJson is still null is updated, so exactly one row must
            // change; completing twice or after the row was purged throws.
            if (result == null) throw new ArgumentNullException("result");
            using (var connection = Open())
            using (var command = Command(connection, @"
UPDATE dbo.WorkQueueOperationReceipt SET ResultJson = @result
WHERE OperationId = @id AND ActorId = @actor AND RequestFingerprint = @fingerprint AND ResultJson IS NULL;"))
            {
                command.Parameters.Add("@result", System.Data.SqlDbType.NVarChar, -1).Value = JsonConvert.SerializeObject(result);
                if (command.ExecuteNonQuery() != 1)
                    throw new InvalidOperationException("The work queue request could not be completed.");
            }
        }

        private System.Data.SqlClient.SqlConnection Open()
        {
            // Enlist is false so receipt writes stay outside any ambient transaction, and the
            // connection is disposed if Open fails.
            var builder = new System.Data.SqlClient.SqlConnectionStringBuilder(connectionString)
            {
                ConnectTimeout = 5,
                Enlist = false
            };
            var connection = new System.Data.SqlClient.SqlConnection(builder.ConnectionString);
            try { connection.Open(); return connection; }
            catch { connection.Dispose(); throw; }
        }

        private System.Data.SqlClient.SqlCommand Command(System.Data.SqlClient.SqlConnection connection, string text)
        {
            var command = connection.CreateCommand();
            command.CommandText = text;
            command.CommandTimeout = 5;
            command.Parameters.Add("@id", System.Data.SqlDbType.UniqueIdentifier).Value = operationId;
            command.Parameters.Add("@actor", System.Data.SqlDbType.UniqueIdentifier).Value = actorId;
            command.Parameters.Add("@fingerprint", System.Data.SqlDbType.Binary, 32).Value = fingerprint;
            return command;
        }
    }
}
