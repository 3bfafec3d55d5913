/*
 * Serializes writes to packet "equality buckets" (rows that share a template, an optional rule or
 * action scope, and a key-value checksum) across three tables. It also supplies SQL fragments that
 * pick one queue item per target. WithBucket takes a named exclusive application lock and
 * key-range locks on the bucket inside a transaction, then runs the caller's write, and ExistingId
 * looks up an exact-value match in a bucket. For queue items, BulkLockSql locks many buckets in
 * sorted order. The guard, retry-winner and reconciliation fragments are appended to callers' SQL
 * so that, among rows aimed at the same document or packet value, the lowest Id wins. Both lock
 * paths build resource names through ApplicationLockSql, so they contend on identical strings for
 * the same bucket.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// Resolves manual and rule-level packet identity inside the same transaction, index seek, and
    /// type-specific scope lock that the corresponding partial unique bucket will enforce.
    /// </summary>
    internal static class PacketValuePersistence
    {
        /// <summary>
        /// WHERE-clause fragment for a query over WorkflowExportQueueItem: the row is excluded when
        /// another row with a different Id has the same action and target in status 0, 1, 2 or 5.
        /// Type 1 rows match on DocumentId. Type 3 rows match on template, checksum and an exact
        /// key value, where two NULL values count as equal.
        /// </summary>
        internal const string ReactivationGuardSql = " AND NOT EXISTS(SELECT 1 FROM dbo.WorkflowExportQueueItem AS Active\r\n            WHERE Active.WorkflowActionId=WorkflowExportQueueItem.WorkflowActionId AND Active.Id<>WorkflowExportQueueItem.Id\r\n              AND Active.Status IN(0,1,2,5) AND Active.ObjectType=WorkflowExportQueueItem.ObjectType\r\n              AND ((Active.ObjectType=1 AND Active.DocumentId=WorkflowExportQueueItem.DocumentId)\r\n                OR (Active.ObjectType=3 AND Active.PacketTemplateId=WorkflowExportQueueItem.PacketTemplateId\r\n                  AND Active.PacketKeyEqualityChecksum=WorkflowExportQueueItem.PacketKeyEqualityChecksum\r\n                  AND (Active.PacketTemplateKeyFieldValue=WorkflowExportQueueItem.PacketTemplateKeyFieldValue\r\n                    OR (Active.PacketTemplateKeyFieldValue IS NULL AND WorkflowExportQueueItem.PacketTemplateKeyFieldValue IS NULL))))) ";
        /// <summary>
        /// Same target matching as the reactivation guard, but only a peer in status 5 blocks the
        /// row.
        /// </summary>
        internal const string UnknownOutcomePeerGuardSql = " AND NOT EXISTS(\r\n            SELECT 1 FROM dbo.WorkflowExportQueueItem AS HeldUnknown\r\n            WHERE HeldUnknown.Status=5 AND HeldUnknown.Id<>WorkflowExportQueueItem.Id\r\n              AND HeldUnknown.WorkflowActionId=WorkflowExportQueueItem.WorkflowActionId\r\n              AND HeldUnknown.ObjectType=WorkflowExportQueueItem.ObjectType\r\n              AND ((HeldUnknown.ObjectType=1 AND HeldUnknown.DocumentId=WorkflowExportQueueItem.DocumentId)\r\n                OR (HeldUnknown.ObjectType=3 AND HeldUnknown.PacketTemplateId=WorkflowExportQueueItem.PacketTemplateId\r\n                  AND HeldUnknown.PacketKeyEqualityChecksum=WorkflowExportQueueItem.PacketKeyEqualityChecksum\r\n                  AND (HeldUnknown.PacketTemplateKeyFieldValue=WorkflowExportQueueItem.PacketTemplateKeyFieldValue\r\n                    OR (HeldUnknown.PacketTemplateKeyFieldValue IS NULL AND WorkflowExportQueueItem.PacketTemplateKeyFieldValue IS NULL))))) ";
        /// <summary>
        /// Maps each supported table to its equality-bucket index. Any other name throws, which
        /// stops the SQL built from a table name before an unknown table can reach it.
        /// </summary>
        private static string IndexFor(string table)
        {
            switch (table)
            {
                case "PacketCompletion": return "IX_PacketCompletion_EqualityBucket";
                case "WorkflowRulePacketCompletion": return "IX_WorkflowRulePacketCompletion_EqualityBucket";
                case "WorkflowExportQueueItem": return "IX_WorkflowExportQueueItem_Packet_EqualityBucket";
                default: throw new ArgumentOutOfRangeException("table");
            }
        }
        /// <summary>
        /// Runs write while this transaction holds the bucket's application lock and range locks. A
        /// concurrent WithBucket on the same bucket waits until this transaction ends.
        /// </summary>
        internal static void WithBucket(string table, Guid templateId, Guid? scopeId,
            string value, Action write)
        {
            string index = IndexFor(table);
            // PacketCompletion buckets have no scope column. Only WorkflowExportQueueItem can
            // reach the last branch, because IndexFor has already rejected other names.
            string scope = table == "PacketCompletion" ? "" : table == "WorkflowRulePacketCompletion" ? "WorkflowRuleId" : "WorkflowActionId";
            // For queue items, only type 3 rows in status 0, 1, 2 or 5 belong to the bucket the
            // range lock covers.
            string queueFilter = table == "WorkflowExportQueueItem" ? " AND Status IN(0,1,2,5) AND ObjectType=3" : "";
            // The checksum is computed under the column's own collation, so the parameter hashes
            // to the same value as the stored PacketKeyEqualityChecksum.
            string collation = FieldStorageSql.ColumnCollation(table, "PacketTemplateKeyFieldValue");
            using (DatabaseTransactionScope transaction = new DatabaseTransactionScope())
            {
                // The scope argument becomes a typed NULL when there is no scope column, so
                // ApplicationLockSql writes "-" into the resource name. The COUNT_BIG result is
                // discarded. The UPDLOCK and HOLDLOCK hints on a forced seek keep the bucket's key
                // range locked until commit.
                using (SqlCommand command = new SqlCommand(ApplicationLockSql(table,
                    "@Template", scope.Length == 0 ? "CAST(NULL AS uniqueidentifier)" : "@Scope",
                    "CHECKSUM(@Value COLLATE " + collation + ")") +
                    "SELECT COUNT_BIG(*) FROM dbo.[" + table + "] WITH(UPDLOCK,HOLDLOCK,FORCESEEK,INDEX([" + index + "])) WHERE PacketTemplateId=@Template" +
                    (scope.Length == 0 ? "" : " AND [" + scope + "]=@Scope") + " AND PacketKeyEqualityChecksum=CHECKSUM(@Value COLLATE " + collation + ")" + queueFilter + ";"))
                {
                    command.Parameters.Add("@Template", SqlDbType.UniqueIdentifier).Value = templateId;
                    // scopeId.Value throws InvalidOperationException when a scoped table is called
                    // with a null scope.
                    if (scope.Length > 0) command.Parameters.Add("@Scope", SqlDbType.UniqueIdentifier).Value = scopeId.Value;
                    // A null value is sent as DBNull, so both the lock name and the range seek use
                    // CHECKSUM of NULL.
                    command.Parameters.Add("@Value", SqlDbType.NVarChar, -1).Value = (object)value ?? DBNull.Value;
                    // Enlisting runs the command on the connection and transaction of the ambient
                    // EntitySpaces scope, so write shares the same locks.
                    EntitySpaces.Interfaces.esTransactionScope.Enlist(command,
                        EntitySpaces.Interfaces.esConfigSettings.DefaultConnection.ConnectionString,
                        delegate() { return new SqlConnection(); });
                    try
                    {
                        // The locks must be held before write runs. If write throws, Complete is
                        // skipped and the exception propagates.
                        command.ExecuteScalar();
                        write();
                        transaction.Complete();
                    }
                    finally
                    {
                        // DeEnlist runs even on failure, releasing the command from the
                        // EntitySpaces scope.
                        EntitySpaces.Interfaces.esTransactionScope.DeEnlist(command);
                    }
                }
            }
        }
        /// <summary>
        /// Builds T-SQL that takes an exclusive sp_getapplock, owned by the transaction and held
        /// until it ends, on a resource of the form
        /// "CC.PacketBucket.&lt;table&gt;.&lt;template&gt;.&lt;scope or -&gt;.&lt;checksum&gt;".
        /// The expressions are spliced in as raw SQL text.
        /// </summary>
        internal static string ApplicationLockSql(string table, string templateExpression, string scopeExpression,
            string checksumExpression)
        {
            string index = IndexFor(table);
            // sp_getapplock returns a negative code on timeout, deadlock or error. The THROW then
            // aborts the batch after the 30000 ms wait rather than letting the write continue
            // unlocked.
            return "DECLARE @PacketScopeResource nvarchar(255),@PacketScopeResult int;\r\n                SET @PacketScopeResource=N'CC.PacketBucket." + table + ".'+CONVERT(nvarchar(36)," + templateExpression + ")+N'.'+\r\n                    COALESCE(CONVERT(nvarchar(36)," + scopeExpression + "),N'-')+N'.'+CONVERT(nvarchar(12)," +
                checksumExpression + ");\r\n                EXEC @PacketScopeResult=sys.sp_getapplock @Resource=@PacketScopeResource,@LockMode='Exclusive',@LockOwner='Transaction',@LockTimeout=30000;\r\n                IF @PacketScopeResult<0 THROW 51515,'The packet update is busy. Retry the operation.',1; ";
        }
        /// <summary>
        /// Returns the lowest Id in the bucket whose stored key equals value exactly, with NULL
        /// matching NULL, optionally skipping exceptId. It returns null when nothing matches. It
        /// takes no locks of its own.
        /// </summary>
        internal static Guid? ExistingId(string table, Guid templateId, Guid? scopeId, string value, Guid? exceptId)
        {
            string index = IndexFor(table);
            string scope = table == "PacketCompletion" ? "" : table == "WorkflowRulePacketCompletion" ? "WorkflowRuleId" : "WorkflowActionId";
            string queueFilter = table == "WorkflowExportQueueItem" ? " AND Status IN(0,1,2,5) AND ObjectType=3" : "";
            string collation = FieldStorageSql.ColumnCollation(table, "PacketTemplateKeyFieldValue");
            // The checksum equality lets the seek use the bucket index. The exact comparison then
            // removes checksum collisions: two different values with equal checksums share a
            // bucket but never match each other.
            using (SqlCommand command = new SqlCommand("SELECT TOP(1) Id FROM dbo.[" + table + "] WHERE PacketTemplateId=@Template" +
                (scope.Length == 0 ? "" : " AND [" + scope + "]=@Scope") + " AND PacketKeyEqualityChecksum=CHECKSUM(@Value COLLATE " + collation + ") AND (PacketTemplateKeyFieldValue=" +
                "@Value OR (PacketTemplateKeyFieldValue IS NULL AND @Value IS NULL))" + queueFilter + (exceptId == null ? "" : " AND Id<>@Except") + " ORDER BY Id;"))
            {
                command.Parameters.Add("@Template", SqlDbType.UniqueIdentifier).Value = templateId;
                if (scope.Length > 0) command.Parameters.Add("@Scope", SqlDbType.UniqueIdentifier).Value = scopeId.Value;
                if (exceptId != null) command.Parameters.Add("@Except", SqlDbType.UniqueIdentifier).Value = exceptId.Value;
                command.Parameters.Add("@Value", SqlDbType.NVarChar, -1).Value = (object)value ?? DBNull.Value;
                EntitySpaces.Interfaces.esTransactionScope.Enlist(command,
                    EntitySpaces.Interfaces.esConfigSettings.DefaultConnection.ConnectionString,
                    delegate() { return new SqlConnection(); });
                // TOP(1) with ORDER BY Id makes the result deterministic when several rows match.
                try { object found = command.ExecuteScalar(); return found == null || found == DBNull.Value ? (Guid?)null : (Guid)found; }
                finally { EntitySpaces.Interfaces.esTransactionScope.DeEnlist(command); }
            }
        }
        /// <summary>
        /// Locks every packet bucket touched by the queue items in parameterList, the caller's SQL
        /// list of Id parameters. It takes the same application lock and range lock that WithBucket
        /// takes for WorkflowExportQueueItem.
        /// </summary>
        internal static string BulkLockSql(string parameterList)
        {
            // Buckets are visited in sorted action, template, checksum order, so two batches that
            // share buckets request the locks in the same order. The checksum is passed as the
            // stored int, so CONVERT produces the same resource string that WithBucket derives
            // from CHECKSUM of the value.
            return "DECLARE @BucketAction uniqueidentifier,@BucketTemplate uniqueidentifier,@BucketChecksum int,@BucketCount bigint;\r\n                DECLARE packetBuckets CURSOR LOCAL FAST_FORWARD FOR\r\n                  SELECT DISTINCT WorkflowActionId,PacketTemplateId,PacketKeyEqualityChecksum\r\n                  FROM dbo.WorkflowExportQueueItem WHERE ObjectType=3 AND Id IN (" + parameterList +
                ")\r\n                  ORDER BY WorkflowActionId,PacketTemplateId,PacketKeyEqualityChecksum;\r\n                OPEN packetBuckets; FETCH NEXT FROM packetBuckets INTO @BucketAction,@BucketTemplate,@BucketChecksum;\r\n                WHILE @@FETCH_STATUS=0 BEGIN " + ApplicationLockSql("WorkflowExportQueueItem", "@BucketTemplate", "@BucketAction", "@BucketChecksum") +
                "\r\n                  SELECT @BucketCount=COUNT_BIG(*) FROM dbo.WorkflowExportQueueItem WITH(UPDLOCK,HOLDLOCK,FORCESEEK,INDEX(IX_WorkflowExportQueueItem_Packet_EqualityBucket))\r\n                  WHERE ObjectType=3 AND Status IN(0,1,2,5) AND WorkflowActionId=@BucketAction AND PacketTemplateId=@BucketTemplate\r\n                    AND PacketKeyEqualityChecksum=@BucketChecksum;\r\n                  FETCH NEXT FROM packetBuckets INTO @BucketAction,@BucketTemplate,@BucketChecksum;\r\n                END;\r\n                CLOSE packetBuckets; DEALLOCATE packetBuckets; ";
        }
        /// <summary>
        /// Fragment appended to a WHERE over WorkflowExportQueueItem. It drops a row when a
        /// lower-Id row in the same list targets the same thing, is in status 0, 2 or 4, and has no
        /// audit row marking it duplicate-suppressed. With rows A&lt;B on one target, only A stays.
        /// The ordering is SQL Server's uniqueidentifier ordering.
        /// </summary>
        internal static string RetryBatchWinnerSql(string parameterList)
        {
            return " AND NOT EXISTS(SELECT 1 FROM dbo.WorkflowExportQueueItem AS Earlier\r\n                WHERE Earlier.Id IN (" + parameterList + ") AND Earlier.Id<WorkflowExportQueueItem.Id\r\n                  AND Earlier.Status IN(0,2,4) AND Earlier.WorkflowActionId=WorkflowExportQueueItem.WorkflowActionId\r\n                  AND NOT EXISTS(SELECT 1 FROM dbo.WorkflowExportQueueReconciliationAudit AS SuppressedEarlier\r\n                    WHERE SuppressedEarlier.QueueItemId=Earlier.Id AND SuppressedEarlier.DuplicateSuppressed=1)\r\n                  AND Earlier.ObjectType=WorkflowExportQueueItem.ObjectType\r\n                  AND ((Earlier.ObjectType=1 AND Earlier.DocumentId=WorkflowExportQueueItem.DocumentId)\r\n                    OR (Earlier.ObjectType=3 AND Earlier.PacketTemplateId=WorkflowExportQueueItem.PacketTemplateId\r\n                      AND Earlier.PacketKeyEqualityChecksum=WorkflowExportQueueItem.PacketKeyEqualityChecksum\r\n                      AND (Earlier.PacketTemplateKeyFieldValue=WorkflowExportQueueItem.PacketTemplateKeyFieldValue\r\n                        OR (Earlier.PacketTemplateKeyFieldValue IS NULL AND WorkflowExportQueueItem.PacketTemplateKeyFieldValue IS NULL))))) ";
        }
        /// <summary>
        /// Builds the shared target predicate: same action and object type, plus DocumentId for
        /// type 1, or template, checksum and exact key value for type 3, with NULL matching NULL.
        /// </summary>
        private static string SameQueueTarget(string left, string right)
        {
            return left + ".WorkflowActionId=" + right + ".WorkflowActionId AND " + left + ".ObjectType=" + right + ".ObjectType AND ((" +
                left + ".ObjectType=1 AND " + left + ".DocumentId=" + right + ".DocumentId) OR (" + left + ".ObjectType=3 AND " + left + ".PacketTemplateId=" + right +
                ".PacketTemplateId AND " + left + ".PacketKeyEqualityChecksum=" + right + ".PacketKeyEqualityChecksum AND (" + left +
                ".PacketTemplateKeyFieldValue=" + right + ".PacketTemplateKeyFieldValue OR (" + left + ".PacketTemplateKeyFieldValue IS NULL AND " + right +
                ".PacketTemplateKeyFieldValue IS NULL))))";
        }
        internal static string ReconciliationDecisionSql(bool posted)
        {
            // A requested item is ineligible while any row on its target is in status 1. When
            // posted is false, a status 5 row outside @requested also blocks it. The requested row
            // itself can never match either test.
            string eligible = " AND NOT EXISTS(SELECT 1 FROM dbo.WorkflowExportQueueItem AS Blocked WITH(UPDLOCK,HOLDLOCK) WHERE " + SameQueueTarget("Blocked", "Requested") +
                " AND (Blocked.Status=1" + (posted ? "" : " OR (Blocked.Status=5 AND NOT EXISTS(SELECT 1 FROM @requested selected WHERE selected.QueueItemId=Blocked.Id))") + "))";
            // When posted, every eligible item gets 0. Otherwise only the lowest-Id eligible item
            // per target gets 0. For example, eligible A<B on one target gives A 0 and B 1.
            string normalWinner = posted ? "CAST(0 AS bit)" : "CAST(CASE WHEN EXISTS(SELECT 1 FROM @winners winner WHERE winner.QueueItemId=Requested.Id) THEN 0 ELSE 1 END AS bit)";
            // The leading semicolon ends the caller's previous statement. Peers in status 0 or 2
            // never overlap the status 5 eligible rows, and EXISTS adds each peer once, so the
            // @decision primary key holds.
            return ";\r\n                DECLARE @eligible TABLE(QueueItemId uniqueidentifier NOT NULL PRIMARY KEY);\r\n                INSERT @eligible SELECT Requested.Id FROM dbo.WorkflowExportQueueItem AS Requested\r\n                  JOIN @requested requestedIds ON requestedIds.QueueItemId=Requested.Id\r\n                  WHERE Requested.Status=5" + eligible + ";\r\n                DECLARE @winners TABLE(QueueItemId uniqueidentifier NOT NULL PRIMARY KEY);\r\n                INSERT @winners SELECT Requested.Id FROM dbo.WorkflowExportQueueItem AS Requested\r\n                  JOIN @eligible eligible ON eligible.QueueItemId=Requested.Id\r\n                  WHERE NOT EXISTS(SELECT 1 FROM dbo.WorkflowExportQueueItem AS Earlier\r\n                    JOIN @eligible earlierEligible ON earlierEligible.QueueItemId=Earlier.Id\r\n                    WHERE Earlier.Id<Requested.Id AND " + SameQueueTarget("Earlier", "Requested") + ");\r\n                DECLARE @decision TABLE(QueueItemId uniqueidentifier NOT NULL PRIMARY KEY,DuplicateSuppressed bit NOT NULL);\r\n                INSERT @decision SELECT Requested.Id," + normalWinner + " FROM dbo.WorkflowExportQueueItem AS Requested\r\n                  JOIN @eligible eligible ON eligible.QueueItemId=Requested.Id;\r\n                INSERT @decision SELECT Peer.Id,CAST(1 AS bit) FROM dbo.WorkflowExportQueueItem AS Peer WITH(UPDLOCK,HOLDLOCK)\r\n                  WHERE Peer.Status IN(0,2) AND EXISTS(SELECT 1 FROM dbo.WorkflowExportQueueItem AS Requested\r\n                    JOIN @eligible eligible ON eligible.QueueItemId=Requested.Id\r\n                    WHERE " + SameQueueTarget("Peer", "Requested") + "); ";
        }
    }
}
