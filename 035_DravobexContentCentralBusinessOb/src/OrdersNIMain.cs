/*
 * Defines EntitySpaces business objects for two tables: a collection of user menu items loaded by
 * menu type in index order, and a workflow export queue row holding what to export, its retry
 * state and its error text. Rows enter the queue through EnqueueDocument or EnqueuePacket, which
 * fill a Pending row that is due at once and save it; a duplicate active row turns into a null
 * return instead of an error. The Record methods then move a row through its later states: each
 * adds one to AttemptCount, sets the status and, for transient failures, sets NextAttemptUtc from
 * the backoff ladder. Each class keeps one lazily created query in a field, shared by Query,
 * GetDynamicQuery and Load.
 */
namespace Dravobex.ContentCentral.BusinessObjects {
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using EntitySpaces.Core;
    
    
    /// <summary>
    /// Typed collection of UserMenuItemv7 entities, adding a generic enumerator, a List conversion
    /// and a load by menu type to the generated base.
    /// </summary>
    [Serializable]
    [XmlType("UserMenuItemv7Collection")]
    public class UserMenuItemv7Collection : esUserMenuItemv7Collection, System.Collections.Generic.IEnumerable<UserMenuItemv7> {

        /// <summary>
        /// Null until first use or after QueryReset; Query, GetDynamicQuery and Load all read and
        /// write this one field, so they hand out the same instance.
        /// </summary>
        private UserMenuItemv7Query query;

        #region LoadByUserMenuTypeInDisplayOrder

        /// <summary>
        /// Matches on Type.Name, so only the simple class name without its namespace is compared,
        /// and results come back sorted by Index ascending. It builds on the cached Query instance
        /// rather than a new one, and a null userMenuType throws at the Name access.
        /// </summary>
        public bool LoadByUserMenuTypeInDisplayOrder(System.Type userMenuType) {
            UserMenuItemv7Query query = this.Query;
            query.Where(query.UserMenuType == userMenuType.Name);
            query.OrderBy(query.Index.Ascending);
            return query.Load();
        }

        #endregion

        #region Constructors

        public UserMenuItemv7Collection() {
        }

        #endregion

        #region Convert Generic List<UserMenuItemv7>

        /// <summary>
        /// Copies the entities into a new list in enumeration order; a null collection makes the
        /// foreach throw NullReferenceException.
        /// </summary>
        public static implicit operator System.Collections.Generic.List<UserMenuItemv7>(UserMenuItemv7Collection coll) {
            System.Collections.Generic.List<UserMenuItemv7> list = new System.Collections.Generic.List<UserMenuItemv7>();

            foreach (UserMenuItemv7 entity in coll)
            {
                list.Add(entity);
            }

            return list;
        }

        #endregion

        protected override EntitySpaces.Interfaces.IMetadata Meta {
            get {
                return UserMenuItemv7Metadata.Meta();
            }
        }

        /// <summary>
        /// Same lazy creation as the Query getter, so the base class and callers share one query
        /// object.
        /// </summary>
        protected override EntitySpaces.Interfaces.esDynamicQuery GetDynamicQuery() {
            if ((this.query == null)) {
                this.query = new UserMenuItemv7Query();
                this.InitQuery(query);
            }
            return this.query;
        }

        /// <summary>
        /// Used when the base fills the collection from a DataRow, so each row becomes a typed
        /// UserMenuItemv7.
        /// </summary>
        protected override EntitySpaces.Core.esEntity CreateEntityForCollection(System.Data.DataRow row) {
            return new UserMenuItemv7(row);
        }

        protected override EntitySpaces.Core.esEntity CreateEntity() {
            return new UserMenuItemv7();
        }

        #region Query Logic

        [System.ComponentModel.Browsable(false)]
        public UserMenuItemv7Query Query {
            get {
                if ((this.query == null)) {
                    this.query = new UserMenuItemv7Query();
                    this.InitQuery(query);
                }
                return this.query;
            }
        }

        /// <summary>
        /// Drops the cached query so the next access to Query builds and initializes a fresh one.
        /// </summary>
        public void QueryReset() {
            this.query = null;
        }

        /// <summary>
        /// Replaces the cached query with the caller's, initializes it for this collection, then
        /// loads through Query, which now returns that same instance.
        /// </summary>
        public bool Load(UserMenuItemv7Query query) {
            this.query = query;
            this.InitQuery(query);
            return this.Query.Load();
        }

        #endregion

        /// <summary>
        /// The as cast yields null if the base hands back an entity of another type.
        /// </summary>
        public UserMenuItemv7 AddNew() {
            UserMenuItemv7 entity = this.AddNewEntity() as UserMenuItemv7;

            return entity;
        }

        /// <summary>
        /// The as cast turns a null or differently typed base result into null.
        /// </summary>
        public UserMenuItemv7 FindByPrimaryKey(System.Guid id) {
            return base.FindByPrimaryKey(id) as UserMenuItemv7;
        }

        #region IEnumerable<UserMenuItemv7>

        /// <summary>
        /// Walks the non-generic enumerator and casts each item with as, so an item of another type
        /// comes out as null instead of throwing.
        /// </summary>
        System.Collections.Generic.IEnumerator<UserMenuItemv7> System.Collections.Generic.IEnumerable<UserMenuItemv7>.GetEnumerator() {
            System.Collections.IEnumerable enumerable = ((System.Collections.IEnumerable)(this));
            System.Collections.IEnumerator enumerator = enumerable.GetEnumerator();
            while (enumerator.MoveNext()) {
                yield return enumerator.Current as UserMenuItemv7;
            }
        }

        #endregion
    }

    [Serializable]
    public class UserMenuItemv7Query : esUserMenuItemv7Query {

        #region Constructors
        public UserMenuItemv7Query() {

        }

        /// <summary>
        /// The alias is stored on es.JoinAlias so this query can be told apart when it is joined
        /// with others.
        /// </summary>
        public UserMenuItemv7Query(string joinAlias)
        {
            this.es.JoinAlias = joinAlias;
        }
        #endregion

    }

    /// <summary>
    /// One row in the workflow export queue.
    /// </summary>
    [Serializable]
    public class WorkflowExportQueueItem : esWorkflowExportQueueItem {

        /// <summary>
        /// Lazily created query shared by Query, GetDynamicQuery and Load, as in the collection.
        /// </summary>
        private WorkflowExportQueueItemQuery query;

        #region Save Override with PostedDocument Idempotency

        /// <summary>
        /// Only rows with ObjectType 3, both PacketTemplateId and WorkflowActionId set, a status of
        /// Pending, InProgress, Failed or OutcomeUnknown, and not marked deleted take the guarded
        /// path. For example a Succeeded or PermanentlyFailed row, or one with a null
        /// PacketTemplateId, goes straight to base.Save.
        /// </summary>
        public override void Save() {
            // Application-level idempotency check for packet rows whose
            // PacketTemplateId + WorkflowActionId are known and which are
            // in an active status. Other rows are saved directly.
            if (this.ObjectType == 3
                && this.PacketTemplateId.HasValue
                && this.WorkflowActionId.HasValue
                && (this.Status == (int)QueueStatus.Pending
                    || this.Status == (int)QueueStatus.InProgress
                    || this.Status == (int)QueueStatus.Failed
                    || this.Status == (int)QueueStatus.OutcomeUnknown)
                && !this.es.IsDeleted)
            {
                // Run the check and the save inside the same bucket so a
                // concurrent enqueue for the same packet instance can't
                // pass the check as well.
                PacketValuePersistence.WithBucket(
                    "WorkflowExportQueueItem",
                    this.PacketTemplateId.Value,
                    this.WorkflowActionId,
                    this.PacketTemplateKeyFieldValue,
                    () =>
                    {
                        // The lookup is keyed on table name, template, action and key field value,
                        // and is also given this row's Id.
                        Guid? existingId = PacketValuePersistence.ExistingId(
                            "WorkflowExportQueueItem",
                            this.PacketTemplateId.Value,
                            this.WorkflowActionId,
                            this.PacketTemplateKeyFieldValue,
                            this.Id);
                        if (existingId.HasValue)
                        {
                            // EnqueueInternal catches this exception and returns null, so enqueue
                            // callers see a duplicate as a null row, not an error.
                            throw new DuplicateActivePacketExportException();
                        }

                        base.Save();
                    });
                // Returns here so base.Save is not run a second time outside the bucket.
                return;
            }

            base.Save();
        }

        #endregion

        #region EnqueueDocument

        /// <summary>
        /// Inserts a Document-shape queue row.
        /// </summary>
        public static WorkflowExportQueueItem EnqueueDocument(
            Guid integrationApplicationId,
            Guid workflowActionId,
            string workflowActionName,
            Guid? workflowRuleId,
            string workflowRuleName,
            string triggerSummary,
            Guid documentId)
        {
            // Packet fields are passed as null, so the Save override's packet check never applies;
            // only the database unique index can reject a duplicate.
            return EnqueueInternal(
                integrationApplicationId,
                workflowActionId,
                workflowActionName,
                workflowRuleId,
                workflowRuleName,
                triggerSummary,
                WorkflowRule.ObjectType.Document,
                documentId,
                null,
                null);
        }

        /// <summary>
        /// Inserts a Packet-shape queue row; DocumentId stays null and the packet template and key
        /// field value identify the instance.
        /// </summary>
        public static WorkflowExportQueueItem EnqueuePacket(
            Guid integrationApplicationId,
            Guid workflowActionId,
            string workflowActionName,
            Guid? workflowRuleId,
            string workflowRuleName,
            string triggerSummary,
            Guid packetTemplateId,
            string packetTemplateKeyFieldValue)
        {
            return EnqueueInternal(
                integrationApplicationId,
                workflowActionId,
                workflowActionName,
                workflowRuleId,
                workflowRuleName,
                triggerSummary,
                WorkflowRule.ObjectType.Packet,
                null,
                packetTemplateId,
                packetTemplateKeyFieldValue);
        }

        private static WorkflowExportQueueItem EnqueueInternal(
            Guid integrationApplicationId,
            Guid workflowActionId,
            string workflowActionName,
            Guid? workflowRuleId,
            string workflowRuleName,
            string triggerSummary,
            WorkflowRule.ObjectType objectType,
            Guid? documentId,
            Guid? packetTemplateId,
            string packetTemplateKeyFieldValue)
        {
            // Every field is set here before Save, because the Save override reads ObjectType,
            // PacketTemplateId, WorkflowActionId and Status to decide on the duplicate check.
            WorkflowExportQueueItem row = new WorkflowExportQueueItem();
            row.IntegrationApplicationId = integrationApplicationId;
            row.WorkflowActionId = workflowActionId;
            // Null names and summary are stored as empty strings, while
            // PacketTemplateKeyFieldValue is stored as passed, null included.
            row.WorkflowActionName = workflowActionName ?? string.Empty;
            row.WorkflowRuleId = workflowRuleId;
            row.WorkflowRuleName = workflowRuleName ?? string.Empty;
            row.TriggerSummary = triggerSummary ?? string.Empty;
            row.ObjectType = (int)objectType;
            row.DocumentId = documentId;
            row.PacketTemplateId = packetTemplateId;
            row.PacketTemplateKeyFieldValue = packetTemplateKeyFieldValue;
            // A new row starts Pending with no attempts, so both the duplicate check and
            // IsAutomaticallyRetryable treat it as active.
            row.StatusEnum = QueueStatus.Pending;
            row.AttemptCount = 0;
            // Setting NextAttemptUtc to now makes the row due at once.
            row.NextAttemptUtc = DateTime.UtcNow;
            row.LastEventLoggedAttempt = 0;
            row.CreatedUtc = DateTime.UtcNow;
            row.ModifiedUtc = DateTime.UtcNow;
            // Any other exception from Save propagates to the caller unchanged.
            try
            {
                row.Save();
            }
            catch (DuplicateActivePacketExportException)
            {
                // An active row for the same packet instance and action
                // already exists; treat the enqueue as a no-op.
                return null;
            }
            catch (Exception ex) when (IsDuplicateActiveQueueItemViolation(ex))
            {
                // The queue's own unique index rejected a second active
                // row; the existing row does the work.
                return null;
            }
            // Callers must handle null as well as a saved row.
            return row;
        }

        /// <summary>
        /// Returns true when an exception thrown out of a queue-item
        /// save is a unique index or constraint violation (2601 / 2627)
        /// of the UQ_WorkflowExportQueueItem_Document_Active index.
        /// </summary>
        private static bool IsDuplicateActiveQueueItemViolation(Exception ex)
        {
            // Walk the InnerException chain so a wrapped SqlException is
            // found as well.
            for (Exception current = ex; current != null; current = current.InnerException)
            {
                // A link in the chain that is not a SqlException is skipped and the walk moves on
                // to its InnerException.
                SqlException sqlEx = current as SqlException;
                // Both the error number and the index name in the message must match; a unique
                // violation on any other index returns false and the exception propagates.
                if (sqlEx != null
                    && (sqlEx.Number == 2601
                        || sqlEx.Number == 2627)
                    && sqlEx.Message.IndexOf(
                        "UQ_WorkflowExportQueueItem_Document_Active",
                        StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region Typed Accessors

        /// <summary>
        /// A null ObjectType reads as enum value 0.
        /// </summary>
        public WorkflowRule.ObjectType ObjectTypeEnum
        {
            get { return (WorkflowRule.ObjectType)(this.ObjectType ?? 0); }
        }

        #endregion

        #region From-queue-worker recursion sentinel

        /// <summary>
        /// Parameter key that marks a call as driven by the export
        /// queue worker.
        /// </summary>
        public const string FromQueueWorkerSentinelKey = "_FromExportQueue";

        /// <summary>
        /// Returns true when the supplied parameter dictionary carries
        /// the from-queue-worker sentinel.
        /// </summary>
        public static bool IsBeingInvokedFromQueueWorker(IDictionary<string, string> parameters)
        {
            if (parameters == null)
                return false;
            // Only the key's presence counts; its value, even empty, is ignored.
            return parameters.ContainsKey(FromQueueWorkerSentinelKey);
        }
        #endregion

        #region Status Enum

        /// <summary>
        /// Stored in Status as these ints, so the numbers must stay stable for rows already saved.
        /// </summary>
        public enum QueueStatus
        {
            Pending = 0,
            InProgress = 1,
            Failed = 2,
            Succeeded = 3,
            PermanentlyFailed = 4,
            OutcomeUnknown = 5
        }

        public QueueStatus StatusEnum
        {
            // A null Status reads as Pending, the same as a freshly enqueued row.
            get { return (QueueStatus)(this.Status ?? (int)QueueStatus.Pending); }
            set { this.Status = (int)value; }
        }

        /// <summary>
        /// True when the queue worker should pick the
        /// row up on its next sweep. Pending and Failed are retryable;
        /// Succeeded, PermanentlyFailed, OutcomeUnknown are not.
        /// </summary>
        public static bool IsAutomaticallyRetryable(QueueStatus status)
        {
            // OutcomeUnknown is not retried automatically even though Save still counts it as
            // active, so such a row keeps blocking a new enqueue for the same packet and action.
            return status == QueueStatus.Pending || status == QueueStatus.Failed;
        }
        #endregion

        #region Backoff Policy

        /// <summary>
        /// 5m, 10m, 20m, 40m, then 1h (capped). The attempt-1 failure
        /// waits 5 minutes, attempt-2 waits 10, etc.
        /// </summary>
        private static readonly TimeSpan[] _backoffLadder = new TimeSpan[]
        {
            TimeSpan.FromMinutes(5),
            TimeSpan.FromMinutes(10),
            TimeSpan.FromMinutes(20),
            TimeSpan.FromMinutes(40),
        };
        /// <summary>
        /// Used for every attempt past the end of the ladder.
        /// </summary>
        private static readonly TimeSpan _backoffCeiling = TimeSpan.FromHours(1);

        /// <summary>
        /// Zero or negative input is clamped to 1 and gets the first step. For attempt 6, idx is 5,
        /// which is past the four steps, so the wait is one hour.
        /// </summary>
        public static TimeSpan GetBackoffForAttempt(int attemptNumber)
        {
            // attemptNumber is 1-based (the most-recent attempt). Ladder
            // index for the failure after attempt N is N-1.
            if (attemptNumber < 1) attemptNumber = 1;
            int idx = attemptNumber - 1;
            if (idx < _backoffLadder.Length)
                return _backoffLadder[idx];
            return _backoffCeiling;
        }
        #endregion

        #region Event-log throttling

        /// <summary>
        /// Decides whether the just-failed attempt should also write an
        /// event log entry: on attempt 1, and afterwards once at least
        /// EventLogAttemptStride attempts have passed since the last
        /// logged attempt.
        /// </summary>
        public bool ShouldLogFailureForCurrentAttempt()
        {
            // Reads AttemptCount as stored, so whether the caller has already let a Record method
            // increment it changes which attempt is tested.
            int attempt = this.AttemptCount ?? 0;
            if (attempt <= 0) return false;
            int lastLogged = this.LastEventLoggedAttempt ?? 0;
            // Attempt 1 always logs, whatever lastLogged holds.
            if (attempt == 1) return true;
            // With the stride of 10 and lastLogged 1, attempt 10 gives 9 and does not log, attempt
            // 11 gives 10 and logs.
            return (attempt - lastLogged) >= EventLogAttemptStride;
        }

        public const int EventLogAttemptStride = 10;
        #endregion

        #region Convenience Setters

        /// <summary>
        /// Leaves NextAttemptUtc and LastEventLoggedAttempt as they were; only the status and error
        /// text mark the row as done.
        /// </summary>
        public void RecordSuccess()
        {
            this.AttemptCount = (this.AttemptCount ?? 0) + 1;
            this.StatusEnum = QueueStatus.Succeeded;
            this.LastAttemptUtc = DateTime.UtcNow;
            this.ModifiedUtc = DateTime.UtcNow;
            // Clear error text on success.
            this.LastError = null;
            this.LastErrorShort = null;
        }

        public void RecordTransientFailure(string fullError, bool eventWasLogged)
        {
            this.AttemptCount = (this.AttemptCount ?? 0) + 1;
            this.StatusEnum = QueueStatus.Failed;
            this.LastAttemptUtc = DateTime.UtcNow;
            // Uses the count just incremented, so the first failure waits the first ladder step
            // and the fifth failure onward waits the one-hour ceiling.
            this.NextAttemptUtc = DateTime.UtcNow.Add(GetBackoffForAttempt(this.AttemptCount.Value));
            this.LastError = fullError;
            this.LastErrorShort = ShortenError(fullError);
            // The logged attempt is only advanced when the caller says an event was written, which
            // keeps the stride in ShouldLogFailureForCurrentAttempt counting from the last real
            // log entry.
            if (eventWasLogged)
                this.LastEventLoggedAttempt = this.AttemptCount;
            this.ModifiedUtc = DateTime.UtcNow;
        }

        /// <summary>
        /// NextAttemptUtc keeps its old value; the PermanentlyFailed status alone keeps the row out
        /// of IsAutomaticallyRetryable.
        /// </summary>
        public void RecordPermanentFailure(string fullError)
        {
            this.AttemptCount = (this.AttemptCount ?? 0) + 1;
            this.StatusEnum = QueueStatus.PermanentlyFailed;
            this.LastAttemptUtc = DateTime.UtcNow;
            this.LastError = fullError;
            this.LastErrorShort = ShortenError(fullError);
            this.ModifiedUtc = DateTime.UtcNow;
        }

        public void RecordOutcomeUnknown(string fullError)
        {
            this.AttemptCount = (this.AttemptCount ?? 0) + 1;
            this.StatusEnum = QueueStatus.OutcomeUnknown;
            this.LastAttemptUtc = DateTime.UtcNow;
            this.NextAttemptUtc = null; // do not let the next sweep pick this row up
            this.LastError = fullError;
            this.LastErrorShort = ShortenError(fullError);
            this.ModifiedUtc = DateTime.UtcNow;
        }

        /// <summary>
        /// Null and empty input come back unchanged.
        /// </summary>
        public static string ShortenError(string error)
        {
            // First newline-bounded chunk, capped at 510 chars.
            if (string.IsNullOrEmpty(error)) return error;
            // Cuts at the first carriage return or line feed, so a stack trace after the message
            // line is dropped.
            int newline = error.IndexOfAny(new char[] { '\r', '\n' });
            string first = newline >= 0 ? error.Substring(0, newline) : error;
            // The cap is applied after the newline cut, so a 600-char single line becomes its
            // first 510 chars.
            if (first.Length > 510)
                first = first.Substring(0, 510);
            return first;
        }
        #endregion

        #region Hierarchical/PreSave Overrides

        /// <summary>
        /// Returns a new empty list, so no related child properties are exposed through this
        /// entity.
        /// </summary>
        protected override List<esPropertyDescriptor> GetHierarchicalProperties()
        {
            List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
            return props;
        }

        /// <summary>
        /// Left empty, so no key values are copied to or from related entities before or after a
        /// save.
        /// </summary>
        protected override void ApplyPreSaveKeys()
        {
        }

        protected override void ApplyPostSaveKeys()
        {
        }

        protected override void ApplyPostOneSaveKeys()
        {
        }
        #endregion

        #region Constructors

        public WorkflowExportQueueItem() : base()
        {
        }

        /// <summary>
        /// Wraps an existing DataRow, as when the base builds entities from a query result.
        /// </summary>
        public WorkflowExportQueueItem(DataRow row) : base(row)
        {
        }
        #endregion

        #region Meta/Query Accessors

        protected override EntitySpaces.Interfaces.IMetadata Meta
        {
            get { return WorkflowExportQueueItemMetadata.Meta(); }
        }

        /// <summary>
        /// Same lazy creation as the Query getter, so the base and callers share one query object.
        /// </summary>
        protected override esWorkflowExportQueueItemQuery GetDynamicQuery()
        {
            if (this.query == null)
            {
                this.query = new WorkflowExportQueueItemQuery();
                this.InitQuery(this.query);
            }
            return this.query;
        }

        #region Query Logic

        [System.ComponentModel.Browsable(false)]
        public WorkflowExportQueueItemQuery Query
        {
            get
            {
                if (this.query == null)
                {
                    this.query = new WorkflowExportQueueItemQuery();
                    this.InitQuery(this.query);
                }
                return this.query;
            }
        }

        public void QueryReset()
        {
            this.query = null;
        }

        /// <summary>
        /// Replaces the cached query with the caller's, initializes it for this entity, then loads
        /// through Query, which now returns that instance.
        /// </summary>
        public bool Load(WorkflowExportQueueItemQuery query)
        {
            this.query = query;
            this.InitQuery(this.query);
            return this.Query.Load();
        }
        #endregion
        #endregion

    }
}
