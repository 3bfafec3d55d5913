/*
 * Reads, checks, locks and writes a field's selection value for two pairs of tables: regular
 * document fields and staged post-scan fields. The owner row holds the text projection and a
 * header (representation, revision, counts and digest), and a child table holds the ordered entry
 * rows. FieldSelectionStore runs the SQL, and every read rebuilds the value from its entries and
 * compares it with the stored header, throwing on any difference. FieldSelectionOwnerState is the
 * in-memory state for one owner row, reached through delegates. Get, Set or RawAssigned record a
 * baseline; BeforeSave locks and checks the row for concurrent changes; AfterSave writes inside
 * the ambient transaction and clears the pending state only when that transaction commits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// SQL for loading, conflict-checking and saving selections; staged picks the PostScan table
    /// set, otherwise the regular DocumentField tables are used.
    /// </summary>
    public static class FieldSelectionStore
    {
        /// <summary>
        /// Loads one owner through the batch path. A missing row (deleted, or an unknown id)
        /// becomes a user-facing error rather than a null result.
        /// </summary>
        internal static FieldSelectionValue Load(bool staged, Guid ownerId)
        {
            Dictionary<Guid, FieldSelectionValue> rows = LoadBatch(staged, new[] { ownerId });
            FieldSelectionValue value;
            if (!rows.TryGetValue(ownerId, out value))
            {
                throw new InvalidOperationException(
                    "The saved field could not be loaded. Reload the document and try again.");
            }
            return value;
        }

        /// <summary>
        /// Batch-loads regular fields so each one does not query on its own. Only persisted,
        /// not-yet-loaded fields with a structured header are included. Fields whose rows are not
        /// returned are left uncached here.
        /// </summary>
        public static void Preload(IEnumerable<DocumentField> fields)
        {
            if (fields == null) { return; }
            List<DocumentField> targets = fields.Where(
                field => field.Id.HasValue && !field.es.IsAdded && !field.HasLoadedFieldSelections
                         && field.HasStructuredSelectionHeader()).ToList();
            Dictionary<Guid, FieldSelectionValue> rows = LoadBatch(false, targets.Select(field => field.Id.Value));
            foreach (DocumentField field in targets)
            {
                FieldSelectionValue value;
                if (rows.TryGetValue(field.Id.Value, out value)) { field.CacheFieldSelections(value); }
            }
        }

        /// <summary>
        /// Same as the DocumentField overload, but reads the staged tables (staged = true).
        /// </summary>
        public static void Preload(IEnumerable<PostScanDocumentField> fields)
        {
            if (fields == null) { return; }
            List<PostScanDocumentField> targets = fields.Where(
                field => field.Id.HasValue && !field.es.IsAdded && !field.HasLoadedFieldSelections
                         && field.HasStructuredSelectionHeader()).ToList();
            Dictionary<Guid, FieldSelectionValue> rows = LoadBatch(true, targets.Select(field => field.Id.Value));
            foreach (PostScanDocumentField field in targets)
            {
                FieldSelectionValue value;
                if (rows.TryGetValue(field.Id.Value, out value)) { field.CacheFieldSelections(value); }
            }
        }

        /// <summary>
        /// Returns validated values keyed by owner id. The owner rows are read first, then entries
        /// only for structured owners, and each value is checked against its header before it is
        /// returned. Ids with no owner row are simply absent from the result.
        /// </summary>
        private static Dictionary<Guid, FieldSelectionValue> LoadBatch(bool staged, IEnumerable<Guid> ownerIds)
        {
            Dictionary<Guid, FieldSelectionValue> result = new Dictionary<Guid, FieldSelectionValue>();
            // Distinct stops a repeated id from becoming two parameters. An empty list returns an
            // empty result without opening a scope.
            List<Guid> ids = ownerIds.Distinct().ToList();
            if (ids.Count == 0) { return result; }
            string ownerTable = staged ? "PostScanDocumentField" : "DocumentField";
            string entryTable = staged ? "PostScanDocumentFieldSelection" : "DocumentFieldSelection";
            string textColumn = staged ? "FieldText" : "IndexFieldText";
            // Chunks of 500 ids keep each IN list well under SQL Server's 2,100-parameter limit.
            // For example, 1,203 ids run as chunks of 500, 500 and 203, each in its own
            // transaction scope.
            for (int offset = 0; offset < ids.Count; offset += 500)
            {
                List<Guid> chunk = ids.Skip(offset).Take(500).ToList();
                using (DatabaseTransactionScope scope = new DatabaseTransactionScope())
                using (SqlCommand fieldCommand = new SqlCommand())
                {
                    string ownerParameters = AddIds(fieldCommand, chunk);
                    // HOLDLOCK keeps the owner rows locked until the scope ends, so the entry rows
                    // read next cannot be rewritten under headers that were already read.
                    fieldCommand.CommandText =
                        "SELECT Id," + textColumn + ",ValueRepresentation,ValueRevision,ValueEntryCount," +
                        "ValueLiteralCount,HasRetainedLegacy,ValueDigest FROM dbo.[" + ownerTable +
                        "] WITH(HOLDLOCK) WHERE Id IN (" + ownerParameters + ") ORDER BY Id";
                    DataTable fieldRows = Read(fieldCommand);
                    // Only SelectionsV1 owners have entry rows to fetch. Any other non-null
                    // representation is rejected further down.
                    List<Guid> structuredOwners = fieldRows.Rows.Cast<DataRow>()
                        .Where(row => !row.IsNull("ValueRepresentation") &&
                                      Convert.ToByte(row["ValueRepresentation"])
                                      == (byte)FieldSelectionRepresentation.SelectionsV1)
                        .Select(row => (Guid)row["Id"]).ToList();
                    Dictionary<Guid, List<FieldSelectionEntry>> entriesByOwner = new Dictionary<Guid, List<FieldSelectionEntry>>();
                    if (structuredOwners.Count > 0)
                    {
                        using (SqlCommand entryCommand = new SqlCommand())
                        {
                            string entryOwnerParameters = AddIds(entryCommand, structuredOwners);
                            entryCommand.CommandText =
                                "SELECT OwnerFieldRowId,Ordinal,EntryKind,Value FROM dbo.[" + entryTable +
                                "] WHERE OwnerFieldRowId IN (" + entryOwnerParameters +
                                ") ORDER BY OwnerFieldRowId,Ordinal";
                            foreach (DataRow row in Read(entryCommand).Rows)
                            {
                                Guid owner = (Guid)row["OwnerFieldRowId"];
                                List<FieldSelectionEntry> entries;
                                if (!entriesByOwner.TryGetValue(owner, out entries))
                                {
                                    entriesByOwner[owner] = entries = new List<FieldSelectionEntry>();
                                }
                                // Ordinals must run 0, 1, 2 … with no gap or duplicate, because
                                // they are checked against the list length. For example, ordinals
                                // 0, 1, 3 fail at 3, since two entries were added before it.
                                if (Convert.ToInt32(row["Ordinal"]) != entries.Count) { throw IntegrityError(); }
                                entries.Add(new FieldSelectionEntry(
                                    (FieldSelectionEntryKind)Convert.ToByte(row["EntryKind"]),
                                    (string)row["Value"]));
                            }
                        }
                    }

                    foreach (DataRow row in fieldRows.Rows)
                    {
                        Guid ownerId = (Guid)row["Id"];
                        Guid? revision = row.IsNull("ValueRevision") ? (Guid?)null : (Guid)row["ValueRevision"];
                        string projection = (string)row[textColumn];
                        // A null representation marks a raw-text value with no entry rows. It is
                        // built from the text column and the revision alone.
                        if (row.IsNull("ValueRepresentation"))
                        {
                            result[ownerId] = FieldSelectionValue.FromRaw(projection, revision);
                            continue;
                        }
                        if (Convert.ToByte(row["ValueRepresentation"]) != (byte)FieldSelectionRepresentation.SelectionsV1)
                        {
                            throw IntegrityError();
                        }
                        List<FieldSelectionEntry> entries;
                        // A structured owner with no entry rows is rebuilt from an empty list, and
                        // the header comparison below then decides whether that is consistent.
                        if (!entriesByOwner.TryGetValue(ownerId, out entries)) { entries = new List<FieldSelectionEntry>(); }
                        FieldSelectionValue metadataValue = FieldSelectionValue.FromEntries(entries, revision);
                        // Every header column must be present and must equal what the rebuilt
                        // value computes: entry count, literal count, retained-legacy flag,
                        // projection text (ordinal compare) and digest bytes. A null revision also
                        // fails.
                        if (!revision.HasValue || row.IsNull("ValueEntryCount") || row.IsNull("ValueLiteralCount") ||
                            row.IsNull("HasRetainedLegacy") || row.IsNull("ValueDigest") ||
                            metadataValue.EntryCount != Convert.ToInt32(row["ValueEntryCount"]) ||
                            metadataValue.LiteralCount != Convert.ToInt32(row["ValueLiteralCount"]) ||
                            metadataValue.HasRetainedLegacy != Convert.ToBoolean(row["HasRetainedLegacy"]) ||
                            !string.Equals(metadataValue.Projection, projection, StringComparison.Ordinal) ||
                            !metadataValue.Digest.SequenceEqual((byte[])row["ValueDigest"]))
                        {
                            throw IntegrityError();
                        }
                        result[ownerId] = metadataValue;
                    }
                    // Reached only after the whole chunk passed validation. A throw above leaves
                    // the scope uncompleted.
                    scope.Complete();
                }
            }
            return result;
        }

        /// <summary>
        /// Rejects a save when the stored row has moved on. UPDLOCK with HOLDLOCK keeps other
        /// writers off the row until the transaction ends, so Persist writes what was checked here.
        /// The row is accepted if it still matches the baseline, already equals the desired value,
        /// or equals this state's own last persisted value.
        /// </summary>
        internal static void LockForWrite(bool staged, Guid ownerId, Guid? baselineRevision, string baselineText,
            FieldSelectionValue desired, FieldSelectionValue lastPersistedValue)
        {
            using (SqlCommand command = new SqlCommand(
                "SELECT ValueRevision," + (staged ? "FieldText" : "IndexFieldText") +
                ",ValueDigest,ValueRepresentation FROM dbo.[" +
                (staged ? "PostScanDocumentField" : "DocumentField") +
                "] WITH(UPDLOCK,HOLDLOCK) WHERE Id=@id"))
            {
                command.Parameters.Add("@id", SqlDbType.UniqueIdentifier).Value = ownerId;
                DataTable rows = Read(command);
                // Zero rows (the owner was deleted) counts as a conflict, not as a missing value.
                if (rows.Rows.Count != 1) { throw new FieldSelectionConflictException(); }
                Guid? currentRevision = rows.Rows[0].IsNull(0) ? (Guid?)null : (Guid)rows.Rows[0][0];
                string currentText = (string)rows.Rows[0][1];
                // The baseline check compares only revision and text. The digest and
                // representation are checked only in the two mutation comparisons.
                bool matchesBaseline = currentRevision == baselineRevision
                                       && string.Equals(currentText, baselineText,
                                           StringComparison.Ordinal);
                bool matchesDesired = MatchesStoredMutation(rows.Rows[0], desired);
                bool matchesLastPersisted = lastPersistedValue != null
                                            && MatchesStoredMutation(rows.Rows[0], lastPersistedValue);
                if (!matchesBaseline && !matchesDesired && !matchesLastPersisted)
                {
                    throw new FieldSelectionConflictException();
                }
            }
        }

        /// <summary>
        /// Column positions follow LockForWrite's SELECT: 0 revision, 1 text, 2 digest, 3
        /// representation. A structured value needs representation SelectionsV1 and an equal
        /// digest. A raw value needs a null representation, and its digest is not compared.
        /// </summary>
        private static bool MatchesStoredMutation(DataRow row, FieldSelectionValue value)
        {
            Guid? currentRevision = row.IsNull(0) ? (Guid?)null : (Guid)row[0];
            bool structured = value.Representation == FieldSelectionRepresentation.SelectionsV1;
            return currentRevision == value.Revision &&
                   string.Equals((string)row[1], value.Projection, StringComparison.Ordinal) &&
                   (structured
                       ? !row.IsNull(3) && Convert.ToByte(row[3]) == (byte)FieldSelectionRepresentation.SelectionsV1
                       : row.IsNull(3)) &&
                   (!structured || !row.IsNull(2) && value.Digest.SequenceEqual((byte[])row[2]));
        }

        /// <summary>
        /// Rewrites one owner's value. The header columns are updated and all existing entry rows
        /// are deleted in one batch, then entries are inserted again. For a raw value the header
        /// count, flag and digest columns are set to NULL.
        /// </summary>
        internal static void Persist(bool staged, Guid ownerId, FieldSelectionValue value)
        {
            // An ambient EntitySpaces transaction is required so the update, delete and inserts
            // commit or roll back together with the document save.
            if (esTransactionScope.GetCurrentTransactionScopeOption() == esTransactionScopeOption.None)
            {
                throw new InvalidOperationException("Selections must be saved in the document transaction.");
            }
            string ownerTable = staged ? "PostScanDocumentField" : "DocumentField";
            string entryTable = staged ? "PostScanDocumentFieldSelection" : "DocumentFieldSelection";
            string textColumn = staged ? "FieldText" : "IndexFieldText";
            using (SqlCommand command = new SqlCommand(
                "UPDATE dbo.[" + ownerTable + "] SET " + textColumn + "=@text,ValueRepresentation=@format," +
                "ValueRevision=@revision,ValueEntryCount=@entries,ValueLiteralCount=@literals," +
                "HasRetainedLegacy=@retained,ValueDigest=@digest WHERE Id=@id; " +
                "DELETE FROM dbo.[" + entryTable + "] WHERE OwnerFieldRowId=@id;"))
            {
                bool structured = value.Representation == FieldSelectionRepresentation.SelectionsV1;
                command.Parameters.Add("@id", SqlDbType.UniqueIdentifier).Value = ownerId;
                command.Parameters.Add("@text", SqlDbType.NVarChar, -1).Value = value.Projection;
                command.Parameters.Add("@format", SqlDbType.TinyInt).Value =
                    structured ? (object)(byte)FieldSelectionRepresentation.SelectionsV1 : DBNull.Value;
                command.Parameters.Add("@revision", SqlDbType.UniqueIdentifier).Value =
                    value.Revision.HasValue ? (object)value.Revision.Value : DBNull.Value;
                command.Parameters.Add("@entries", SqlDbType.Int).Value =
                    structured ? (object)value.EntryCount : DBNull.Value;
                command.Parameters.Add("@literals", SqlDbType.Int).Value =
                    structured ? (object)value.LiteralCount : DBNull.Value;
                command.Parameters.Add("@retained", SqlDbType.Bit).Value =
                    structured ? (object)value.HasRetainedLegacy : DBNull.Value;
                command.Parameters.Add("@digest", SqlDbType.Binary, 32).Value =
                    structured ? (object)value.Digest : DBNull.Value;
                Execute(command);
            }
            // Batches of 400 entries use 1,201 parameters each (three per entry plus @owner). For
            // example, 950 entries run as 400, 400 and 150 rows.
            for (int offset = 0; offset < value.Entries.Count; offset += 400)
            {
                using (SqlCommand command = new SqlCommand())
                {
                    // Load() requires Ordinal 0..N-1 and reconstructs from
                    // exactly this collection order; insertion order is inert.
                    command.Parameters.Add("@owner", SqlDbType.UniqueIdentifier).Value = ownerId;
                    StringBuilder insert = new StringBuilder(
                        "INSERT INTO dbo.[" + entryTable + "] (OwnerFieldRowId,Ordinal,EntryKind,Value) VALUES ");
                    // The last batch takes only what is left, for example 950 - 800 = 150.
                    int end = Math.Min(400,
                        value.Entries.Count - offset);
                    for (int index = 0; index < end; index++)
                    {
                        if (index > 0) { insert.Append(','); }
                        insert.Append("(@owner,@ordinal").Append(index).Append(",@kind").Append(index)
                            .Append(",@value").Append(index).Append(')');
                        FieldSelectionEntry entry = value.Entries[offset + index];
                        // Parameter names restart at 0 in each batch, but the stored ordinal is
                        // absolute (offset + index), so ordinals run 0…N-1 across all batches as
                        // LoadBatch requires.
                        command.Parameters.Add("@ordinal" + index, SqlDbType.Int).Value = offset + index;
                        command.Parameters.Add("@kind" + index, SqlDbType.TinyInt).Value = (byte)entry.Kind;
                        command.Parameters.Add("@value" + index, SqlDbType.NVarChar, -1).Value = entry.Value;
                    }
                    command.CommandText = insert.ToString();
                    Execute(command);
                }
            }
        }

        private static string AddIds(SqlCommand command, IList<Guid> ids)
        {
            string[] names = new string[ids.Count];
            for (int index = 0; index < ids.Count; index++)
            {
                names[index] = "@id" + index;
                command.Parameters.Add(names[index], SqlDbType.UniqueIdentifier).Value = ids[index];
            }
            return string.Join(",", names);
        }

        /// <summary>
        /// Enlists the command on the EntitySpaces transaction connection and buffers all rows into
        /// a DataTable, so the reader is closed before the next command runs. DeEnlist runs even
        /// when the query throws.
        /// </summary>
        private static DataTable Read(SqlCommand command)
        {
            esTransactionScope.Enlist(command, esConfigSettings.DefaultConnection.ConnectionString,
                () => new SqlConnection());
            try
            {
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    DataTable table = new DataTable();
                    table.Load(reader);
                    return table;
                }
            }
            finally { esTransactionScope.DeEnlist(command); }
        }

        /// <summary>
        /// Non-query counterpart of Read, with the same enlist and de-enlist pairing.
        /// </summary>
        private static void Execute(SqlCommand command)
        {
            esTransactionScope.Enlist(command, esConfigSettings.DefaultConnection.ConnectionString,
                () => new SqlConnection());
            try { command.ExecuteNonQuery(); }
            finally { esTransactionScope.DeEnlist(command); }
        }

        /// <summary>
        /// One exception type for stored selections that fail the consistency checks, shared by
        /// LoadBatch.
        /// </summary>
        private static InvalidOperationException IntegrityError()
        {
            return new InvalidOperationException(
                "The saved selections are inconsistent. No values were changed. " +
                "Contact your administrator with this document's identifier.");
        }
    }

    /// <summary>
    /// Selection state for one owner entity. The delegates read and write the entity's own id,
    /// new-row flag, text column, revision and header, so the cache can be compared with the row at
    /// any time.
    /// </summary>
    internal sealed class FieldSelectionOwnerState
    {
        private readonly bool staged;
        private readonly Func<Guid?> id;
        private readonly Func<bool> isNew;
        private readonly Func<string> readProjection;
        private readonly Func<Guid?> readRevision;
        private readonly Func<bool> hasStructuredHeader;
        private readonly Action<string> writeProjection;
        private readonly Action<FieldSelectionValue> writeHeader;
        /// <summary>
        /// Cached value, or null until Get, Cache, Set or RawAssigned fills it.
        /// </summary>
        private FieldSelectionValue value;
        /// <summary>
        /// True from the first change until a committed save of the same value.
        /// </summary>
        private bool dirty;
        /// <summary>
        /// Revision and text the row had before the first pending change; LockForWrite compares the
        /// stored row against them.
        /// </summary>
        private Guid? baselineRevision;
        private string baselineText;
        /// <summary>
        /// Value written by AfterSave but not yet committed; lets a later save see this state's own
        /// write without reporting a conflict.
        /// </summary>
        private FieldSelectionValue lastPersistedValue;

        internal FieldSelectionOwnerState(bool staged, Func<Guid?> id, Func<bool> isNew,
            Func<string> readProjection, Func<Guid?> readRevision, Func<bool> hasStructuredHeader,
            Action<string> writeProjection, Action<FieldSelectionValue> writeHeader)
        {
            this.staged = staged;
            this.id = id;
            this.isNew = isNew;
            this.readProjection = readProjection;
            this.readRevision = readRevision;
            this.hasStructuredHeader = hasStructuredHeader;
            this.writeProjection = writeProjection;
            this.writeHeader = writeHeader;
        }

        internal bool IsLoaded { get { return value != null; } }

        /// <summary>
        /// Loads lazily. Persisted rows with a structured header come from the store; new rows or
        /// raw rows are built from the entity's columns. A loaded value that disagrees with the
        /// entity's columns means the database differs from what the entity holds, so it is a
        /// conflict.
        /// </summary>
        internal FieldSelectionValue Get()
        {
            DiscardCacheAfterRowReset();
            if (value == null)
            {
                FieldSelectionValue fromRow = !isNew() && id().HasValue && hasStructuredHeader()
                    ? FieldSelectionStore.Load(staged, id().Value)
                    : FieldSelectionValue.FromRaw(readProjection(), readRevision());
                if (!MatchesCurrentRow(fromRow)) { throw new FieldSelectionConflictException(); }
                value = fromRow;
            }
            return value;
        }

        /// <summary>
        /// Takes a preloaded snapshot. When a change is pending the snapshot is ignored, so it
        /// cannot overwrite the unsaved edit.
        /// </summary>
        internal void Cache(FieldSelectionValue snapshot)
        {
            DiscardCacheAfterRowReset();
            if (dirty) { return; }
            if (!MatchesCurrentRow(snapshot)) { throw new FieldSelectionConflictException(); }
            value = snapshot;
        }

        /// <summary>
        /// A null projection on the entity is treated as empty. The structured-header flag must
        /// agree with the snapshot's representation.
        /// </summary>
        private bool MatchesCurrentRow(FieldSelectionValue snapshot)
        {
            return snapshot.Revision == readRevision() &&
                   string.Equals(snapshot.Projection, readProjection() ?? string.Empty, StringComparison.Ordinal) &&
                   (snapshot.Representation == FieldSelectionRepresentation.SelectionsV1) == hasStructuredHeader();
        }

        /// <summary>
        /// If the entity's columns no longer match the cached value (for example, after the entity
        /// was reloaded), all state is dropped, including any pending change and its baseline.
        /// </summary>
        private void DiscardCacheAfterRowReset()
        {
            if (value == null || MatchesCurrentRow(value)) { return; }
            value = null;
            dirty = false;
            baselineRevision = null;
            baselineText = null;
            lastPersistedValue = null;
        }

        /// <summary>
        /// Handles a direct text assignment. Null and empty are treated as equal, so an assignment
        /// that changes nothing leaves the state alone. Otherwise a raw value with a new revision
        /// is built and only the header is written back.
        /// </summary>
        internal void RawAssigned(string before, string after)
        {
            DiscardCacheAfterRowReset();
            before = before ?? string.Empty;
            after = after ?? string.Empty;
            if (string.Equals(before, after, StringComparison.Ordinal)) { return; }
            BeginChange(before);
            value = FieldSelectionValue.FromRaw(after, Guid.NewGuid());
            writeHeader(value);
        }

        /// <summary>
        /// Values with equal content are a no-op. Otherwise the snapshot gets a fresh revision, so
        /// every real change is visible to LockForWrite.
        /// </summary>
        internal void Set(FieldSelectionValue snapshot)
        {
            if (snapshot == null) { throw new ArgumentNullException("snapshot"); }
            FieldSelectionValue current = Get();
            if (FieldSelectionValue.ContentEquals(current, snapshot)) { return; }
            BeginChange(current.Projection);
            value = snapshot.WithRevision(Guid.NewGuid());
            // Reader-critical text stays in its authoritative text column; the
            // revision-bearing header is never persisted without that exact text.
            writeProjection(value.Projection);
            writeHeader(value);
        }

        /// <summary>
        /// Only the first change records a baseline. After edits A→B→C the baseline stays A, which
        /// is what the stored row should still hold at save time.
        /// </summary>
        private void BeginChange(string originalText)
        {
            if (dirty) { return; }
            baselineRevision = value != null ? value.Revision : readRevision();
            baselineText = originalText ?? string.Empty;
            dirty = true;
        }

        /// <summary>
        /// New or id-less rows have no stored row to conflict with, so they skip the lock.
        /// </summary>
        internal void BeforeSave()
        {
            DiscardCacheAfterRowReset();
            if (!dirty) { return; }
            if (isNew() || !id().HasValue) { return; }
            FieldSelectionStore.LockForWrite(staged, id().Value, baselineRevision, baselineText, value,
                lastPersistedValue);
        }

        /// <summary>
        /// Writes the pending value inside the save transaction. The commit callback clears the
        /// dirty state only if no later Set or RawAssigned replaced the saved instance; otherwise
        /// the newer change stays pending, and lastPersistedValue lets its lock accept this write.
        /// </summary>
        internal void AfterSave()
        {
            if (!dirty || !id().HasValue) { return; }
            FieldSelectionValue saved = value;
            FieldSelectionStore.Persist(staged, id().Value, saved);
            lastPersistedValue = saved;
            esTransactionScope.AddForCommit(new SelectionCommit(() =>
            {
                if (!ReferenceEquals(saved, value)) { return; }
                dirty = false;
                baselineRevision = saved.Revision;
                baselineText = saved.Projection;
                lastPersistedValue = null;
            }));
        }

        /// <summary>
        /// Adapts an action to ICommittable for the transaction's commit list. Commit always
        /// reports success.
        /// </summary>
        private sealed class SelectionCommit : ICommittable
        {
            private readonly Action action;
            internal SelectionCommit(Action action) { this.action = action; }
            public bool Commit() { action(); return true; }
        }
    }
}
