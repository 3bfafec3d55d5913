/*
 * Pages, counts and changes workflow export queue rows in SQL Server, built on an EntitySpaces
 * collection. A drain worker calls LoadNextDue to claim one due row as InProgress and load it, and
 * calls MarkOutcomeUnknownIfInProgress to park a row whose delivery result is unclear. Operator
 * retry, delete and reconcile requests pass their id lists through NormalizeMutationIds. Each then
 * runs one transaction per chunk of parameterized SQL that locks the rows, counts what will be
 * skipped, changes the rest and returns the counts as a single result row, read back through Load
 * and GetColumn. The paged grid calls LoadActive or LoadHistory, which count with raw SQL and then
 * load one page through the cached Query.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
using System.Text;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// Typed EntitySpaces collection of WorkflowExportQueueItem rows. Its static methods each build
    /// a throwaway instance only to reach es.Source and to run raw SQL through Load.
    /// </summary>
    [Serializable]
    [System.Xml.Serialization.XmlType("WorkflowExportQueueItemCollection")]
    public class WorkflowExportQueueItemCollection : esWorkflowExportQueueItemCollection, IEnumerable<WorkflowExportQueueItem>
    {
        // Default and safety limits for the queue UI's paged load.
        public const int DefaultPageSize = 50;

        // Upper bound on the number of queue items one operator request may change.
        public const int MaxBulkMutationIds = 500;

        /// <summary>
        /// Lazily created query shared by GetDynamicQuery, Query, QueryReset and Load(query). Every
        /// Where and OrderBy added to it stays until QueryReset or Load replaces it.
        /// </summary>
        private WorkflowExportQueueItemQuery query;

        public WorkflowExportQueueItemCollection()
        {
        }

        // Distinct ids of a bulk request; a request above the limit is rejected.
        private static List<Guid> NormalizeMutationIds(IEnumerable<Guid> ids)
        {
            // A null id list becomes an empty list, and every caller returns 0 on that without
            // touching the database.
            if (ids == null)
                return new List<Guid>();

            // Take stops after one id past the limit, so a very long input is not read to its end.
            // With 600 ids holding 100 duplicates, 500 distinct ids remain and no exception is
            // thrown. With 501 distinct ids, the count check below throws.
            List<Guid> idList = ids.Distinct().Take(MaxBulkMutationIds + 1).ToList();
            if (idList.Count > MaxBulkMutationIds)
                throw new ArgumentOutOfRangeException("ids", "No more than 500 queue items may be changed in one request.");
            return idList;
        }

        // The drain worker claims the next due row in the database: an
        // UPDLOCK/READPAST peek flips it to InProgress in one statement,
        // and only that one claimed row is then materialized.
        public static WorkflowExportQueueItem LoadNextDue()
        {
            // Status values come from the enum and are formatted into the SQL as integer literals;
            // they are not passed as parameters.
            const int statusPending = (int)WorkflowExportQueueItem.QueueStatus.Pending;
            const int statusFailed = (int)WorkflowExportQueueItem.QueueStatus.Failed;
            const int statusInProgress = (int)WorkflowExportQueueItem.QueueStatus.InProgress;

            // Used only for es.Source and to run the claim batch; its loaded row carries just the
            // claimed Id.
            WorkflowExportQueueItemCollection probe = new WorkflowExportQueueItemCollection();

            StringBuilder sql = new StringBuilder();
            sql.Append("DECLARE @claimedId uniqueidentifier;");
            sql.Append(" WITH cte AS (");
            sql.Append(" SELECT TOP 1 [Id], [Status], [LastAttemptUtc], [ModifiedUtc]");
            // UPDLOCK holds the chosen row against a second worker, and READPAST skips rows
            // another worker has already locked instead of waiting. Two concurrent drains
            // therefore pick different rows.
            sql.Append(" FROM ").Append(probe.es.Source).Append(" WITH (UPDLOCK, READPAST)");
            // Only Pending or Failed rows whose NextAttemptUtc has come are candidates. A NULL
            // NextAttemptUtc never satisfies <=, so such a row is not claimed here.
            sql.AppendFormat(" WHERE [Status] IN ({0},{1}) AND [NextAttemptUtc] <= GETUTCDATE()", statusPending, statusFailed);
            // A row is not claimed while another item for the same action and
            // target is held as OutcomeUnknown.
            sql.Append(" AND NOT EXISTS(\r\n            SELECT 1 FROM dbo.WorkflowExportQueueItem AS HeldUnknown\r\n            WHERE HeldUnknown.Status=5 AND HeldUnknown.Id<>WorkflowExportQueueItem.Id\r\n              AND HeldUnknown.WorkflowActionId=WorkflowExportQueueItem.WorkflowActionId\r\n              AND HeldUnknown.ObjectType=WorkflowExportQueueItem.ObjectType\r\n              AND ((HeldUnknown.ObjectType=1 AND HeldUnknown.DocumentId=WorkflowExportQueueItem.DocumentId)\r\n                OR (HeldUnknown.ObjectType=3 AND HeldUnknown.PacketTemplateId=WorkflowExportQueueItem.PacketTemplateId\r\n                  AND HeldUnknown.PacketKeyEqualityChecksum=WorkflowExportQueueItem.PacketKeyEqualityChecksum\r\n                  AND (HeldUnknown.PacketTemplateKeyFieldValue=WorkflowExportQueueItem.PacketTemplateKeyFieldValue\r\n                    OR (HeldUnknown.PacketTemplateKeyFieldValue IS NULL AND WorkflowExportQueueItem.PacketTemplateKeyFieldValue IS NULL))))) ");
            // The oldest due time is claimed first. The closing parenthesis ends the CTE, and the
            // UPDATE below runs against that single row.
            sql.Append(" ORDER BY [NextAttemptUtc])");
            // The UPDATE marks the row InProgress, stamps both timestamps, and copies its Id into
            // @claimedId within one statement, so claim and identification cannot drift apart.
            sql.AppendFormat(" UPDATE cte SET [Status] = {0}, [LastAttemptUtc] = GETUTCDATE(), [ModifiedUtc] = GETUTCDATE(), @claimedId = [Id];", statusInProgress);
            // The batch always returns one row. When nothing was due, the UPDATE touched no row,
            // @claimedId stays NULL, and the code below returns null on the DBNull value.
            sql.Append(" SELECT @claimedId AS [Id]");

            esParameters parms = new esParameters();
            // Runs the whole claim batch as one SQL text with no parameters.
            probe.Load(esQueryType.SQL, sql.ToString(), parms);
            if (probe.Count == 0)
                return null;

            object idObj = probe[0].GetColumn("Id");
            if (idObj == null || idObj == DBNull.Value)
                return null;

            // Materialization is a separate read by primary key after the claim has already been
            // made in the database.
            Guid claimedId = (Guid)idObj;
            WorkflowExportQueueItem claimed = new WorkflowExportQueueItem();
            try
            {
                // A false result returns null but leaves the row InProgress. Only an exception
                // takes the release path below.
                if (!claimed.LoadByPrimaryKey(claimedId))
                    return null;
            }
            catch
            {
                // Materialization failed after the claim flipped this row to
                // InProgress. Release the claim back to Pending so it is not
                // stranded. Best-effort and targeted on the claimed Id.
                try { ReleaseClaimToPending(claimedId); } catch { }
                // The original exception is rethrown after the release attempt; any failure of the
                // release itself is swallowed so that it cannot hide the original.
                throw;
            }

            // The caller owns the claimed row: it stays InProgress until the caller moves it on,
            // for example through MarkOutcomeUnknownIfInProgress.
            return claimed;
        }

        // Flips one claimed row back to Pending and due now. AttemptCount and
        // LastError are not touched: nothing was delivered.
        private static void ReleaseClaimToPending(Guid id)
        {
            // Same status literals as the claim, so the release only matches a row still in the
            // state LoadNextDue set.
            const int statusPending = (int)WorkflowExportQueueItem.QueueStatus.Pending;
            const int statusInProgress = (int)WorkflowExportQueueItem.QueueStatus.InProgress;

            WorkflowExportQueueItemCollection release = new WorkflowExportQueueItemCollection();
            StringBuilder sql = new StringBuilder();
            sql.Append("UPDATE ").Append(release.es.Source);
            sql.AppendFormat(" SET [Status] = {0}, [NextAttemptUtc] = GETUTCDATE(), [ModifiedUtc] = GETUTCDATE()", statusPending);
            // The InProgress guard makes this a no-op when the row has already moved to another
            // status.
            sql.AppendFormat(" WHERE [Status] = {0} AND [Id] = @id", statusInProgress);
            sql.Append("; SELECT @@ROWCOUNT AS [Affected]");
            esParameters parms = new esParameters();
            parms.Add("id", id);
            // The trailing row count is loaded, but nothing here reads it.
            release.Load(esQueryType.SQL, sql.ToString(), parms);
        }

        // Operator retry: flips the named rows to Pending with NextAttemptUtc=now.
        public static int RetryByIds(IEnumerable<Guid> ids)
        {
            // Convenience overload that discards the OutcomeUnknown skip count.
            int skippedUnknown;
            return RetryByIds(ids, out skippedUnknown);
        }

        // Requeues only non-held rows and reports how many of the requested
        // rows were skipped because they are held as OutcomeUnknown. Rows whose
        // target already has another active or held item are not requeued.
        public static int RetryByIds(IEnumerable<Guid> ids, out int skippedOutcomeUnknown)
        {
            // Zeroed first, so the out value is defined even on the early return for an empty
            // list.
            skippedOutcomeUnknown = 0;
            List<Guid> idList = NormalizeMutationIds(ids);
            if (idList.Count == 0)
                return 0;

            const int statusPending = (int)WorkflowExportQueueItem.QueueStatus.Pending;
            const int statusFailed = (int)WorkflowExportQueueItem.QueueStatus.Failed;
            const int statusPermanentlyFailed = (int)WorkflowExportQueueItem.QueueStatus.PermanentlyFailed;
            const int statusOutcomeUnknown = (int)WorkflowExportQueueItem.QueueStatus.OutcomeUnknown;

            int total = 0;
            // 1,000-id chunks stay well under SQL Server's 2,100-parameter
            // ceiling.
            for (int offset = 0; offset < idList.Count; offset += 1000)
            {
                List<Guid> chunk = idList.Skip(offset).Take(1000).ToList();

                WorkflowExportQueueItemCollection probe = new WorkflowExportQueueItemCollection();
                StringBuilder sql = new StringBuilder();
                // XACT_ABORT ON makes any runtime error roll back the whole transaction, so the
                // skip count and the update of a chunk are never committed apart.
                sql.Append("SET XACT_ABORT ON; BEGIN TRANSACTION; DECLARE @skippedUnknown int;");
                // BulkLockSql receives the same @id0..@idN names that are bound below. The names
                // must line up with the parameter loop, which also numbers from 0.
                sql.Append(PacketValuePersistence.BulkLockSql(string.Join(",", Enumerable.Range(0, chunk.Count).Select(i => "@id" + i))));
                sql.Append(" SELECT @skippedUnknown = COALESCE(SUM(CASE WHEN [Status] = ");
                sql.Append(statusOutcomeUnknown).Append(" THEN 1 ELSE 0 END), 0) FROM ");
                // UPDLOCK with HOLDLOCK keeps the counted rows locked until COMMIT, so the
                // OutcomeUnknown count matches the rows the UPDATE then leaves alone.
                sql.Append(probe.es.Source).Append(" WITH (UPDLOCK, HOLDLOCK) WHERE [Id] IN (");
                esParameters parms = new esParameters();
                // One shared timestamp sets both NextAttemptUtc and ModifiedUtc for every row in
                // the chunk.
                parms.Add("nowUtc", DateTime.UtcNow);
                for (int i = 0; i < chunk.Count; i++)
                {
                    if (i > 0) sql.Append(",");
                    string parmName = "id" + i.ToString();
                    sql.Append("@").Append(parmName);
                    // Each Guid is bound as a parameter; only the generated names @id0, @id1 and
                    // so on enter the SQL text.
                    parms.Add(parmName, chunk[i]);
                }
                sql.Append(");");
                sql.Append("UPDATE ").Append(probe.es.Source);
                sql.AppendFormat(" SET [Status] = {0}, [NextAttemptUtc] = @nowUtc, [ModifiedUtc] = @nowUtc", statusPending);
                // Pending, Failed and PermanentlyFailed rows are eligible. InProgress and
                // OutcomeUnknown rows never match, so a Pending row is only pulled forward to now.
                sql.AppendFormat(" WHERE [Status] IN ({0},{1},{2}) AND [Id] IN (", statusPending, statusFailed, statusPermanentlyFailed);
                // Repeats the same parameter names; the values are already bound, so only the text
                // is emitted again.
                for (int i = 0; i < chunk.Count; i++)
                {
                    if (i > 0) sql.Append(",");
                    sql.Append("@id").Append(i.ToString());
                }
                // Skip rows whose target already has another active or held
                // queue item.
                sql.Append(")").Append(" AND NOT EXISTS(SELECT 1 FROM dbo.WorkflowExportQueueItem AS Active\r\n            WHERE Active.WorkflowActionId=WorkflowExportQueueItem.WorkflowActionId AND Active.Id<>WorkflowExportQueueItem.Id\r\n              AND Active.Status IN(0,1,2,5) AND Active.ObjectType=WorkflowExportQueueItem.ObjectType\r\n              AND ((Active.ObjectType=1 AND Active.DocumentId=WorkflowExportQueueItem.DocumentId)\r\n                OR (Active.ObjectType=3 AND Active.PacketTemplateId=WorkflowExportQueueItem.PacketTemplateId\r\n                  AND Active.PacketKeyEqualityChecksum=WorkflowExportQueueItem.PacketKeyEqualityChecksum\r\n                  AND (Active.PacketTemplateKeyFieldValue=WorkflowExportQueueItem.PacketTemplateKeyFieldValue\r\n                    OR (Active.PacketTemplateKeyFieldValue IS NULL AND WorkflowExportQueueItem.PacketTemplateKeyFieldValue IS NULL))))) ");
                // Appended straight after the NOT EXISTS, so whatever condition it returns extends
                // the same WHERE clause.
                sql.Append(PacketValuePersistence.RetryBatchWinnerSql(string.Join(",", Enumerable.Range(0, chunk.Count).Select(i => "@id" + i))));
                // Rows whose duplicate was suppressed during reconciliation
                // must not be retried.
                sql.Append(" AND NOT EXISTS(SELECT 1 FROM dbo.WorkflowExportQueueReconciliationAudit AS ReconciledDuplicate WHERE ReconciledDuplicate.QueueItemId=WorkflowExportQueueItem.Id AND ReconciledDuplicate.DuplicateSuppressed=1)");
                // @@ROWCOUNT is captured straight after the UPDATE because COMMIT and later
                // statements would reset it.
                sql.Append("; DECLARE @affected int; SET @affected = @@ROWCOUNT; COMMIT TRANSACTION;");
                // Example: ids A (Failed, no competitor), B (OutcomeUnknown) and C (Pending, with
                // another active item on its target) give Affected 1 and SkippedUnknown 1. C
                // appears in neither count.
                sql.Append(" SELECT @affected AS [Affected], @skippedUnknown AS [SkippedUnknown]");
                probe.Load(esQueryType.SQL, sql.ToString(), parms);
                if (probe.Count > 0)
                {
                    object affected = probe[0].GetColumn("Affected");
                    if (affected != null && affected != DBNull.Value)
                        total += Convert.ToInt32(affected);
                    object skipped = probe[0].GetColumn("SkippedUnknown");
                    if (skipped != null && skipped != DBNull.Value)
                        skippedOutcomeUnknown += Convert.ToInt32(skipped);
                }
            }
            return total;
        }

        // Operator delete. Rows that are InProgress, OutcomeUnknown or carry
        // reconciliation audit evidence are left in place; all of them are
        // reported together as skipped.
        public static int DeleteByIds(IEnumerable<Guid> ids, out int skippedInProgress)
        {
            int skippedUnknown;
            // The middle overload has already added the reconciled count into skippedUnknown, so
            // one addition here covers both.
            int total = DeleteByIds(ids, out skippedInProgress, out skippedUnknown);
            skippedInProgress += skippedUnknown;
            return total;
        }

        // Reports InProgress rows and OutcomeUnknown rows separately; rows with
        // reconciliation evidence are counted with the OutcomeUnknown ones.
        public static int DeleteByIds(IEnumerable<Guid> ids, out int skippedInProgress, out int skippedOutcomeUnknown)
        {
            int skippedReconciled;
            // Reconciled rows are merged into skippedOutcomeUnknown; callers that need them apart
            // use the four-out overload.
            int total = DeleteByIds(ids, out skippedInProgress, out skippedOutcomeUnknown, out skippedReconciled);
            skippedOutcomeUnknown += skippedReconciled;
            return total;
        }

        // OutcomeUnknown and InProgress rows are never deleted, and a row with
        // reconciliation audit evidence is kept with its audit.
        public static int DeleteByIds(IEnumerable<Guid> ids, out int skippedInProgress, out int skippedOutcomeUnknown, out int skippedReconciled)
        {
            // All three outs are zeroed before the empty-list early return.
            skippedInProgress = 0;
            skippedOutcomeUnknown = 0;
            skippedReconciled = 0;
            List<Guid> idList = NormalizeMutationIds(ids);
            if (idList.Count == 0)
                return 0;

            const int statusInProgress = (int)WorkflowExportQueueItem.QueueStatus.InProgress;
            const int statusOutcomeUnknown = (int)WorkflowExportQueueItem.QueueStatus.OutcomeUnknown;

            int total = 0;
            // 1,000-id chunks stay well under SQL Server's 2,100-parameter
            // ceiling.
            for (int offset = 0; offset < idList.Count; offset += 1000)
            {
                List<Guid> chunk = idList.Skip(offset).Take(1000).ToList();

                WorkflowExportQueueItemCollection probe = new WorkflowExportQueueItemCollection();
                StringBuilder sql = new StringBuilder();
                // Uses the same pattern as retry: XACT_ABORT, skip counts taken under held locks,
                // then the change and the captured row count inside one transaction.
                sql.Append("SET XACT_ABORT ON; BEGIN TRANSACTION; DECLARE @skippedInProgress int, @skippedUnknown int, @skippedReconciled int;");
                sql.Append(" SELECT @skippedInProgress = COALESCE(SUM(CASE WHEN [Status] = ");
                sql.Append(statusInProgress).Append(" THEN 1 ELSE 0 END), 0),");
                sql.Append(" @skippedUnknown = COALESCE(SUM(CASE WHEN [Status] = ");
                sql.Append(statusOutcomeUnknown).Append(" THEN 1 ELSE 0 END), 0),");
                // The reconciled count only covers rows that are not OutcomeUnknown, so an
                // OutcomeUnknown row with audit rows is counted once, as unknown. The condition
                // does not exclude InProgress, so an InProgress row with audit rows is counted in
                // both the InProgress and the reconciled totals.
                sql.Append(" @skippedReconciled = COALESCE(SUM(CASE WHEN [Status] <> ");
                sql.Append(statusOutcomeUnknown).Append(" AND EXISTS (SELECT 1 FROM dbo.WorkflowExportQueueReconciliationAudit a WHERE a.QueueItemId = ");
                // Qualifies Id with the source table name so that, inside the subquery, it refers
                // to the outer queue row and not to the audit table.
                sql.Append(probe.es.Source).Append(".[Id]) THEN 1 ELSE 0 END), 0) FROM ");
                sql.Append(probe.es.Source).Append(" WITH (UPDLOCK, HOLDLOCK) WHERE [Id] IN (");
                esParameters parms = new esParameters();
                for (int i = 0; i < chunk.Count; i++)
                {
                    if (i > 0) sql.Append(",");
                    string parmName = "id" + i.ToString();
                    sql.Append("@").Append(parmName);
                    parms.Add(parmName, chunk[i]);
                }
                sql.Append(");");
                sql.Append("DELETE FROM ").Append(probe.es.Source);
                // Rows with reconciliation evidence are never deleted.
                sql.AppendFormat(" WHERE [Status] NOT IN ({0},{1}) AND NOT EXISTS (SELECT 1 FROM dbo.WorkflowExportQueueReconciliationAudit a WHERE a.QueueItemId = ", statusInProgress, statusOutcomeUnknown);
                sql.Append(probe.es.Source).Append(".[Id]) AND [Id] IN (");
                for (int i = 0; i < chunk.Count; i++)
                {
                    if (i > 0) sql.Append(",");
                    sql.Append("@id").Append(i.ToString());
                }
                // The delete's row count is taken before COMMIT, for the same reason as in
                // RetryByIds.
                sql.Append("); DECLARE @affected int; SET @affected = @@ROWCOUNT; COMMIT TRANSACTION;");
                sql.Append(" SELECT @affected AS [Affected], @skippedInProgress AS [SkippedInProgress], @skippedUnknown AS [SkippedUnknown], @skippedReconciled AS [SkippedReconciled]");
                probe.Load(esQueryType.SQL, sql.ToString(), parms);
                if (probe.Count > 0)
                {
                    object affected = probe[0].GetColumn("Affected");
                    if (affected != null && affected != DBNull.Value)
                        total += Convert.ToInt32(affected);
                    object skippedProgress = probe[0].GetColumn("SkippedInProgress");
                    if (skippedProgress != null && skippedProgress != DBNull.Value)
                        skippedInProgress += Convert.ToInt32(skippedProgress);
                    object skippedNotActive = probe[0].GetColumn("SkippedUnknown");
                    // SkippedUnknown feeds skippedOutcomeUnknown; the next column,
                    // SkippedReconciled, is returned separately.
                    if (skippedNotActive != null && skippedNotActive != DBNull.Value)
                        skippedOutcomeUnknown += Convert.ToInt32(skippedNotActive);
                    object skippedReconc = probe[0].GetColumn("SkippedReconciled");
                    if (skippedReconc != null && skippedReconc != DBNull.Value)
                        skippedReconciled += Convert.ToInt32(skippedReconc);
                }
            }
            return total;
        }

        // After a transport failure whose outcome is unknown, the InProgress row
        // is flipped to OutcomeUnknown right away instead of the normal requeue
        // backoff: the attempt is counted, NextAttemptUtc is cleared and the
        // error recorded, so no automatic retry picks it up until an operator
        // reconciles it.
        public static int MarkOutcomeUnknownIfInProgress(Guid id, string fullError, DateTime nowUtc)
        {
            // Only a row still InProgress is changed. A row that has already left that state
            // returns 0 and is not touched.
            const int statusInProgress = (int)WorkflowExportQueueItem.QueueStatus.InProgress;
            const int statusOutcomeUnknown = (int)WorkflowExportQueueItem.QueueStatus.OutcomeUnknown;

            WorkflowExportQueueItemCollection probe = new WorkflowExportQueueItemCollection();
            StringBuilder sql = new StringBuilder();
            sql.Append("UPDATE ").Append(probe.es.Source);
            // COALESCE treats a NULL AttemptCount as 0, so the first recorded attempt stores 1.
            sql.AppendFormat(" SET [Status] = {0}, [AttemptCount] = COALESCE([AttemptCount], 0) + 1,", statusOutcomeUnknown);
            // A NULL NextAttemptUtc keeps the row out of LoadNextDue, whose due test never matches
            // NULL.
            sql.Append(" [LastAttemptUtc] = @nowUtc, [NextAttemptUtc] = NULL, [ModifiedUtc] = @nowUtc,");
            sql.Append(" [LastError] = @fullError, [LastErrorShort] = @shortError");
            sql.AppendFormat(" WHERE [Status] = {0} AND [Id] = @id;", statusInProgress);
            sql.Append(" SELECT @@ROWCOUNT AS [Affected]");

            esParameters parms = new esParameters();
            parms.Add("id", id);
            parms.Add("nowUtc", nowUtc);
            parms.Add("fullError", fullError);
            // The short form of the error is computed on the client by ShortenError and bound as
            // its own parameter.
            parms.Add("shortError", WorkflowExportQueueItem.ShortenError(fullError));

            probe.Load(esQueryType.SQL, sql.ToString(), parms);
            if (probe.Count == 0)
                return 0;

            // Returns 1 when the InProgress row was found and flipped, otherwise 0.
            object affected = probe[0].GetColumn("Affected");
            if (affected != null && affected != DBNull.Value)
                return Convert.ToInt32(affected);
            return 0;
        }

        /// <summary>
        /// posted=true: the export is recorded as present at the target and the row moves to the
        /// Succeeded status.
        /// </summary>
        public static int ConfirmOutcomePostedByIds(IEnumerable<Guid> ids, Guid reconciledByUserId, DateTime reconciledUtc)
            => ResolveOutcomeUnknownByIds(ids, true, reconciledByUserId, reconciledUtc);

        /// <summary>
        /// posted=false: the row goes back to Pending, due immediately, unless the decision SQL
        /// suppresses it as a duplicate.
        /// </summary>
        public static int ConfirmOutcomeNotPostedAndRetryByIds(IEnumerable<Guid> ids, Guid reconciledByUserId, DateTime reconciledUtc)
            => ResolveOutcomeUnknownByIds(ids, false, reconciledByUserId, reconciledUtc);

        // Operator reconciliation of OutcomeUnknown rows: either record that the
        // export reached the accounting target, or requeue it for one retry.
        // Each resolved row gets a reconciliation audit record.
        private static int ResolveOutcomeUnknownByIds(IEnumerable<Guid> ids, bool posted, Guid reconciledByUserId, DateTime reconciledUtc)
        {
            // Both checks run before the id list is read, so an invalid user or a non-UTC time
            // throws even when the list is empty.
            if (reconciledByUserId == Guid.Empty)
                throw new ArgumentException("A non-empty authenticated user id is required.", "reconciledByUserId");
            if (reconciledUtc.Kind != DateTimeKind.Utc)
                throw new ArgumentException("The reconciliation timestamp must be UTC.", "reconciledUtc");
            List<Guid> idList = NormalizeMutationIds(ids);
            if (idList.Count == 0) return 0;
            const int unknown = (int)WorkflowExportQueueItem.QueueStatus.OutcomeUnknown;
            const int movedToHistory = (int)WorkflowExportQueueItem.QueueStatus.Succeeded;
            const int pending = (int)WorkflowExportQueueItem.QueueStatus.Pending;
            // Built once per call and shared by every chunk; {0:O} writes the round-trip UTC form
            // and {1:N} writes the user id as 32 hex digits with no dashes.
            string resolution = string.Format(
                "Outcome reconciled at {0:O} by authenticated user {1:N}: {2}",
                reconciledUtc, reconciledByUserId,
                posted
                    ? "the accounting target already contains the export."
                    : "the accounting target does not contain the export; retry requested.");
            int affectedTotal = 0;
            for (int offset = 0; offset < idList.Count; offset += 1000)
            {
                List<Guid> chunk = idList.Skip(offset).Take(1000).ToList();
                WorkflowExportQueueItemCollection probe = new WorkflowExportQueueItemCollection();
                StringBuilder sql = new StringBuilder();
                // @resolved collects, through the OUTPUT clause, the ids the UPDATE actually
                // changed; only those rows receive audit records.
                sql.Append("SET XACT_ABORT ON; BEGIN TRANSACTION; DECLARE @resolved TABLE ([QueueItemId] uniqueidentifier NOT NULL PRIMARY KEY);");
                sql.Append(PacketValuePersistence.BulkLockSql(string.Join(",", Enumerable.Range(0, chunk.Count).Select(i => "@id" + i))));
                // @requested keeps only the requested rows that are OutcomeUnknown, locked until
                // COMMIT; requested ids in any other status drop out here.
                sql.Append(" DECLARE @requested TABLE(QueueItemId uniqueidentifier NOT NULL PRIMARY KEY); INSERT @requested SELECT [Id] FROM ").Append(probe.es.Source).Append(" WITH (UPDLOCK, HOLDLOCK)");
                sql.AppendFormat(" WHERE [Status] = {0} AND [Id] IN (", unknown);
                esParameters parms = new esParameters();
                parms.Add("nowUtc", reconciledUtc);
                parms.Add("resolution", resolution);
                // Suppressed duplicates get this text instead of the resolution text. It states
                // that the item must not be retried, and RetryByIds honors that through the
                // DuplicateSuppressed audit check.
                parms.Add("suppression", string.Format("Duplicate queued export suppressed at {0:O} by authenticated user {1:N}. {2} This queue item must not be retried.", reconciledUtc, reconciledByUserId, posted ? "The accounting target already contains the export." : "One reconciled attempt is authorized to retry for this complete target."));
                // Succeeded when posted, Pending otherwise; the decision join can override it per
                // row.
                parms.Add("targetStatus", posted ? movedToHistory : pending);
                // Written to the audit Resolution column: 1 for posted, 0 for retry.
                parms.Add("resolutionCode", posted ? 1 : 0);
                parms.Add("reconciledByUserId", reconciledByUserId);
                for (int i = 0; i < chunk.Count; i++)
                {
                    if (i > 0) sql.Append(",");
                    string name = "id" + i.ToString();
                    sql.Append("@").Append(name);
                    parms.Add(name, chunk[i]);
                }
                sql.Append(")");
                // Appended between the @requested insert and the UPDATE, so the @decision rows the
                // UPDATE joins must exist by this point in the batch.
                sql.Append(PacketValuePersistence.ReconciliationDecisionSql(posted));
                // A suppressed duplicate gets status 4; every other joined row gets @targetStatus.
                sql.Append(" UPDATE QueueItem SET [Status]=CASE WHEN Decision.DuplicateSuppressed=1 THEN 4 ELSE @targetStatus END,[ModifiedUtc]=@nowUtc,");
                // NextAttemptUtc is set to now only for a row that is not suppressed and whose
                // target status is 0; every other row gets NULL and is not picked up by
                // LoadNextDue.
                sql.Append(" [NextAttemptUtc]=CASE WHEN Decision.DuplicateSuppressed=0 AND @targetStatus=0 THEN @nowUtc ELSE NULL END,");
                // The note is appended to any existing LastError after a CR LF, so the earlier
                // error text is kept. An empty or NULL LastError is replaced by the note.
                sql.Append(" [LastError]=CASE WHEN QueueItem.[LastError] IS NULL OR QueueItem.[LastError]=N'' THEN CASE WHEN Decision.DuplicateSuppressed=1 THEN @suppression ELSE @resolution END ELSE QueueItem.[LastError]+CHAR(13)+CHAR(10)+CASE WHEN Decision.DuplicateSuppressed=1 THEN @suppression ELSE @resolution END END,");
                sql.Append(" [LastErrorShort]=CASE WHEN Decision.DuplicateSuppressed=1 THEN @suppression ELSE @resolution END");
                // Only rows currently in status 0, 2 or 5 that have a @decision entry are updated,
                // and their ids are captured into @resolved.
                sql.Append(" OUTPUT inserted.[Id] INTO @resolved([QueueItemId]) FROM ").Append(probe.es.Source).Append(" AS QueueItem JOIN @decision AS Decision ON Decision.QueueItemId=QueueItem.Id WHERE QueueItem.Status IN(0,2,5)");
                sql.Append("; INSERT dbo.WorkflowExportQueueReconciliationAudit");
                sql.Append(" ([Id],[QueueItemId],[Resolution],[ReconciledByUserId],[ReconciledUtc],[DuplicateSuppressed])");
                // One audit row is written per updated item, carrying the decision's
                // DuplicateSuppressed flag. Audit rows also make the item undeletable through
                // DeleteByIds.
                sql.Append(" SELECT NEWID(),Resolved.[QueueItemId],@resolutionCode,@reconciledByUserId,@nowUtc,Decision.DuplicateSuppressed FROM @resolved AS Resolved JOIN @decision AS Decision ON Decision.QueueItemId=Resolved.QueueItemId;");
                // The count returned is taken from @eligible, not from the UPDATE's row count.
                sql.Append(" DECLARE @affected int=(SELECT COUNT(*) FROM @eligible); COMMIT TRANSACTION; SELECT @affected AS [Affected]");
                probe.Load(esQueryType.SQL, sql.ToString(), parms);
                if (probe.Count > 0)
                {
                    object affected = probe[0].GetColumn("Affected");
                    if (affected != null && affected != DBNull.Value) affectedTotal += Convert.ToInt32(affected);
                }
            }
            return affectedTotal;
        }

        /// <summary>
        /// Counts rows of one status among the ids in 1,000-id chunks with a plain SELECT, without
        /// locks or a transaction. It does not apply the 500-id limit, so a longer list runs
        /// several chunks.
        /// </summary>
        private static int CountByIdsAndStatus(List<Guid> idList, int status)
        {
            if (idList.Count == 0)
                return 0;

            int total = 0;
            for (int offset = 0; offset < idList.Count; offset += 1000)
            {
                List<Guid> chunk = idList.Skip(offset).Take(1000).ToList();
                WorkflowExportQueueItemCollection probe = new WorkflowExportQueueItemCollection();
                StringBuilder sql = new StringBuilder();
                sql.Append("SELECT COUNT(*) AS [Cnt] FROM ").Append(probe.es.Source);
                sql.AppendFormat(" WHERE [Status] = {0} AND [Id] IN (", status);
                esParameters parms = new esParameters();
                for (int i = 0; i < chunk.Count; i++)
                {
                    if (i > 0) sql.Append(",");
                    string parmName = "id" + i.ToString();
                    sql.Append("@").Append(parmName);
                    parms.Add(parmName, chunk[i]);
                }
                sql.Append(")");
                probe.Load(esQueryType.SQL, sql.ToString(), parms);
                if (probe.Count > 0)
                {
                    object value = probe[0].GetColumn("Cnt");
                    // Only a null column is skipped here.
                    if (value != null)
                        total += Convert.ToInt32(value);
                }
            }
            return total;
        }

        // The queue UI's paged load: only the page of rows actually displayed
        // is materialized. Each returns the filtered total count so the grid
        // can render its page controls.

        // Active view: every row not moved to history.
        public bool LoadActive(System.Collections.Generic.ICollection<Guid> integrationApplicationIds, int pageNumber, int pageSize, out int totalCount)
        {
            // The count runs first as its own query; when it is zero the page load is skipped and
            // false is returned.
            totalCount = CountActive(integrationApplicationIds);
            if (totalCount == 0)
                return false;

            ApplyPaging(pageNumber, pageSize);
            // Every row whose status is not Succeeded, newest created first.
            this.Query.Where(this.Query.Status != (int)WorkflowExportQueueItem.QueueStatus.Succeeded);
            ApplyIntegrationApplicationFilter(integrationApplicationIds);
            this.Query.OrderBy(this.Query.CreatedUtc.Descending);
            // Conditions are added to the cached Query, so a second load on the same instance
            // needs QueryReset first.
            return this.Query.Load();
        }

        public bool LoadHistory(System.Collections.Generic.ICollection<Guid> integrationApplicationIds, int pageNumber, int pageSize, out int totalCount)
        {
            // History is the Succeeded rows only, counted with the same filters as the page.
            totalCount = CountHistory(integrationApplicationIds);
            if (totalCount == 0)
                return false;

            ApplyPaging(pageNumber, pageSize);
            this.Query.Where(this.Query.Status == (int)WorkflowExportQueueItem.QueueStatus.Succeeded);
            ApplyIntegrationApplicationFilter(integrationApplicationIds);
            // Ordered by LastAttemptUtc, latest first.
            this.Query.OrderBy(this.Query.LastAttemptUtc.Descending);
            return this.Query.Load();
        }

        private static int CountActive(System.Collections.Generic.ICollection<Guid> integrationApplicationIds)
        {
            return CountWhere(integrationApplicationIds, true);
        }

        private static int CountHistory(System.Collections.Generic.ICollection<Guid> integrationApplicationIds)
        {
            return CountWhere(integrationApplicationIds, false);
        }

        // Raw COUNT(*) against the entity's Source with the same status and
        // application filters the paged Load() applies.
        private static int CountWhere(System.Collections.Generic.ICollection<Guid> integrationApplicationIds, bool inProgressOrPendingOrFailedOrPermFailed)
        {
            // Status and application filters are written as raw SQL against es.Source; they have
            // to stay in step with the Where calls in LoadActive and LoadHistory.
            WorkflowExportQueueItemCollection probe = new WorkflowExportQueueItemCollection();

            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT COUNT(*) AS [Cnt] FROM ").Append(probe.es.Source);
            sql.Append(" WHERE [Status] ");
            // true yields "<> Succeeded" (the active view); false yields "= Succeeded" (history).
            sql.Append(inProgressOrPendingOrFailedOrPermFailed ? "<> " : "= ");
            sql.Append((int)WorkflowExportQueueItem.QueueStatus.Succeeded);

            esParameters parms = new esParameters();
            if (integrationApplicationIds != null && integrationApplicationIds.Count > 0)
            {
                sql.Append(" AND [IntegrationApplicationId] IN (");
                int i = 0;
                // Distinct drops repeated application ids, and each one becomes its own parameter
                // @iaid0, @iaid1 and so on.
                foreach (Guid appId in integrationApplicationIds.Distinct())
                {
                    if (i > 0) sql.Append(",");
                    string parmName = "iaid" + i.ToString();
                    sql.Append("@").Append(parmName);
                    parms.Add(parmName, appId);
                    i++;
                }
                sql.Append(")");
            }

            probe.Load(esQueryType.SQL, sql.ToString(), parms);
            if (probe.Count == 0)
                return 0;

            object val = probe[0].GetColumn("Cnt");
            if (val == null)
                return 0;
            // The COUNT(*) column is converted to an int.
            return Convert.ToInt32(val);
        }

        private void ApplyPaging(int pageNumber, int pageSize)
        {
            // Example: pageNumber 0 and pageSize -5 become page 1 of 50 rows.
            if (pageSize <= 0)
                pageSize = DefaultPageSize;
            if (pageNumber <= 0)
                pageNumber = 1;
            this.Query.es.PageNumber = pageNumber;
            this.Query.es.PageSize = pageSize;
        }

        // A null/empty set means "no application filter" (every
        // application's rows). Otherwise the page is restricted to
        // IntegrationApplicationId IN (...).
        private void ApplyIntegrationApplicationFilter(System.Collections.Generic.ICollection<Guid> integrationApplicationIds)
        {
            if (integrationApplicationIds == null || integrationApplicationIds.Count == 0)
                return;
            // The ids are passed to In() as strings.
            this.Query.Where(this.Query.IntegrationApplicationId.In(integrationApplicationIds.Select(x => x.ToString()).ToArray()));
        }

        /// <summary>
        /// Copies the items into a new list through the typed enumerator, so each element is
        /// whatever that enumerator yields.
        /// </summary>
        public static implicit operator List<WorkflowExportQueueItem>(WorkflowExportQueueItemCollection coll)
        {
            List<WorkflowExportQueueItem> list = new List<WorkflowExportQueueItem>();
            foreach (WorkflowExportQueueItem item in (IEnumerable<WorkflowExportQueueItem>)coll)
            {
                list.Add(item);
            }
            return list;
        }

        #region Implement Abstract Methods and properties

        protected override IMetadata Meta
        {
            // Column and table metadata come from the generated WorkflowExportQueueItemMetadata.
            get { return BusinessObjects.WorkflowExportQueueItemMetadata.Meta(); }
        }

        /// <summary>
        /// Shares the lazily created query with the Query property, so both paths return the same
        /// instance.
        /// </summary>
        protected override esDynamicQuery GetDynamicQuery()
        {
            if (this.query == null)
            {
                this.query = new WorkflowExportQueueItemQuery();
                this.InitQuery(query);
            }
            return this.query;
        }

        protected override esEntity CreateEntityForCollection(System.Data.DataRow row)
        {
            // Wraps a loaded DataRow in a typed entity for the collection.
            return new BusinessObjects.WorkflowExportQueueItem(row);
        }

        protected override esEntity CreateEntity()
        {
            return new WorkflowExportQueueItem();
        }

        #endregion

        [System.ComponentModel.Browsable(false)]
        public WorkflowExportQueueItemQuery Query
        {
            get
            {
                // First access creates the query and registers it with this collection through
                // InitQuery.
                if (this.query == null)
                {
                    this.query = new WorkflowExportQueueItemQuery();
                    this.InitQuery(query);
                }

                return this.query;
            }
        }

        /// <summary>
        /// Resets the collection object to come out of a <i>Loaded</i> state. Once called,
        /// the object is usable for executing a new query where only the WHERE clause,
        /// if any, and HAVING clause, if any, are applied. The Fields of the previous
        /// query will be inherited. Default is 'false'.
        /// </summary>
        public void QueryReset()
        {
            // Dropping the query makes the next Query access build a fresh one with no Where or
            // OrderBy.
            this.query = null;
        }

        /// <summary>
        /// Loads this collection with data
        /// </summary>
        /// <param name="query">The query to perform</param>
        public bool Load(WorkflowExportQueueItemQuery query)
        {
            // Replaces the cached query with the caller's query, binds it to this collection, and
            // then loads through it.
            this.query = query;
            this.InitQuery(this.query);
            return Query.Load();
        }

        /// <summary>
        /// Adds a new entity to the collection and returns the new Entity to the caller 
        /// </summary>
        public new WorkflowExportQueueItem AddNew()
        {
            // The base AddNewEntity creates the entity through CreateEntity; the "as" cast returns
            // it typed.
            WorkflowExportQueueItem entity = base.AddNewEntity() as WorkflowExportQueueItem;
            return entity;
        }
        public WorkflowExportQueueItem FindByPrimaryKey(System.Guid id)
        {
            // Searches the rows already loaded in this collection by Id, returning null through
            // "as" when the base result is not a WorkflowExportQueueItem.
            return base.FindByPrimaryKey(id) as WorkflowExportQueueItem;
        }

        #region IEnumerable<WorkflowExportQueueItem> Members

        IEnumerator<WorkflowExportQueueItem> IEnumerable<WorkflowExportQueueItem>.GetEnumerator()
        {
            // Casts to the non-generic interface so that the base enumerator is used and not this
            // method.
            System.Collections.IEnumerable enumerable = (System.Collections.IEnumerable)this;

            System.Collections.IEnumerator iterator = enumerable.GetEnumerator();

            while (iterator.MoveNext() == true)
            {
                // "as" yields null for any element that is not a WorkflowExportQueueItem, rather
                // than throwing.
                yield return iterator.Current as WorkflowExportQueueItem;
            }
        }

        #endregion
    }

    /// <summary>
    /// Typed query for WorkflowExportQueueItem; the joinAlias constructor lets it take part in
    /// joins under that alias.
    /// </summary>
    [Serializable]
    public class WorkflowExportQueueItemQuery : esWorkflowExportQueueItemQuery
    {
        public WorkflowExportQueueItemQuery()
        {
        }

        public WorkflowExportQueueItemQuery(string joinAlias)
        {
            this.es.JoinAlias = joinAlias;
        }
    }

}
