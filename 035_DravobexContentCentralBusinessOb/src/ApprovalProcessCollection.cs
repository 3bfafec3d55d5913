/*
 * Loads, counts, deletes and saves approval-process rows through EntitySpaces. It works either
 * through the typed ApprovalProcessQuery held lazily in the private query field, or through
 * hand-built T-SQL text. In that text, table names come from each entity's es.Source and column
 * names from the CST constants, while values are passed as named esParameters. Instance Load
 * methods fill this collection. Static helpers create their own temporary collection or entity
 * only to reach a connection and a table name. Save first clears workflow records for rows marked
 * deleted, then normalizes deadline fields on the remaining rows, and only then calls the base
 * save.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// Typed collection of ApprovalProcess entities that also implements
    /// IEnumerable&lt;ApprovalProcess&gt;, so foreach and LINQ see the entity type rather than
    /// object.
    /// </summary>
    [Serializable]
    [System.Xml.Serialization.XmlType("ApprovalProcessCollection")]
    public class ApprovalProcessCollection : esApprovalProcessCollection, IEnumerable<ApprovalProcess>
    {
        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public ApprovalProcessCollection()
        {
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Supplies the table and column metadata the base collection uses to map rows to entities.
        /// </summary>
        protected override IMetadata Meta => ApprovalProcessMetadata.Meta();

        /// <summary>
        /// Framework hook that returns the same lazily created query as the public Query property,
        /// so both paths share one instance until QueryReset clears the field.
        /// </summary>
        protected override esDynamicQuery GetDynamicQuery()
        {
            if (this.query == null)
            {
                this.query = new ApprovalProcessQuery();
                this.InitQuery(this.query);
            }
            return this.query;
        }

        /// <summary>
        /// Called by the base class for each loaded DataRow, so every item it builds is an
        /// ApprovalProcess wrapping that row.
        /// </summary>
        protected override esEntity CreateEntityForCollection(DataRow row)
        {
            return new ApprovalProcess(row);
        }

        protected override esEntity CreateEntity()
        {
            return new ApprovalProcess();
        }

        #region Explicit Implementation of IEnumerable<ApprovalProcess>

        /// <summary>
        /// Walks the non-generic enumerator and casts each item with as, so an item that is not an
        /// ApprovalProcess comes out as null instead of throwing.
        /// </summary>
        IEnumerator<ApprovalProcess> IEnumerable<ApprovalProcess>.GetEnumerator()
        {
            // Going through the non-generic interface reaches the base enumerator rather than
            // calling this method again.
            System.Collections.IEnumerable enumerable = this;
            System.Collections.IEnumerator iterator = enumerable.GetEnumerator();
            while (iterator.MoveNext())
                yield return iterator.Current as ApprovalProcess;
        }

        #endregion
        
        #endregion

        #region Public Static Methods

        /// <summary>
        /// Adds a where clause and sort to the shared query object, so clauses from an earlier call
        /// on the same instance remain unless QueryReset runs first. Rows come back ordered by
        /// name, and the base Load result is returned.
        /// </summary>
        public bool LoadByDocType(Guid docTypeId)
        {
            this.Query.Where(
                this.Query.DocTypeId.Equal(docTypeId)
            );
            this.Query.OrderBy(this.Query.Name.Ascending);
            return this.Query.Load();
        }
        
        /// <summary>
        /// Loads the processes linked to the given group through group-member rows, but only when
        /// that group's AssignToDocument column is 1, ordered by process name. For example, a group
        /// with AssignToDocument 0 yields no rows even if it has members.
        /// </summary>
        public bool LoadByAssignmentGroup(Guid approvalProcessGroupId)
        {
            var apm = new ApprovalProcessGroupMember();
            var apg = new ApprovalProcessGroup();

            StringBuilder sql = new StringBuilder();
            sql.AppendFormat("SELECT [{0}].* FROM [{0}]", this.es.Source);
            sql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", 
                apm.es.Source, this.es.Source, CST.ApprovalProcess.Id, CST.ApprovalProcessGroupMember.ApprovalProcessId);
            sql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", 
                apg.es.Source, apm.es.Source, CST.ApprovalProcessGroupMember.ApprovalProcessGroupId, CST.ApprovalProcessGroup.Id);
            // Only table and column names are formatted into the text; the group id itself travels
            // as the named parameter added below.
            sql.AppendFormat(" WHERE [{0}].[{1}] = @approvalProcessGroupId",  apg.es.Source, CST.ApprovalProcessGroup.Id);
            sql.AppendFormat("  AND [{0}].[{1}] = 1", apg.es.Source, CST.ApprovalProcessGroup.AssignToDocument);
            sql.AppendFormat(" ORDER BY [{0}].[{1}]", this.es.Source, CST.ApprovalProcess.Name);

            esParameters parameters = new esParameters();
            parameters.Add("approvalProcessGroupId", approvalProcessGroupId);
            
            return this.Load(esQueryType.Text, sql.ToString(), parameters);
        }
        
        /// <summary>
        /// Finds enabled processes of the doc type that have no step row for this document. The
        /// left join keeps every process, and the IS NULL test keeps only those for which the join
        /// found no step with that document id.
        /// </summary>
        public bool LoadEnabledAvailableByDocument(Guid documentId, Guid docTypeId)
        {
            var aps = new ApprovalProcessStepCollection();
            
            StringBuilder sql = new StringBuilder();
            sql.AppendFormat("SELECT [{0}].* FROM [{0}]", this.es.Source);
            // The documentId test sits in the ON clause rather than in WHERE. In WHERE it would
            // remove the unmatched rows that the later IS NULL check depends on.
            sql.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}] AND [{0}].[{4}] = @documentId", 
                aps.es.Source, this.es.Source, CST.ApprovalProcess.Id, CST.ApprovalProcessStep.ApprovalProcessId, CST.ApprovalProcessStep.DocumentId);
            sql.AppendFormat(" WHERE [{0}].[{1}] = @docTypeId", this.es.Source, CST.ApprovalProcess.DocTypeId);
            sql.AppendFormat("  AND [{0}].[{1}] = 1", this.es.Source, CST.ApprovalProcess.Enabled);
            sql.AppendFormat("  AND [{0}].[{1}] IS NULL", aps.es.Source, CST.ApprovalProcessStep.DocumentId);
            sql.AppendFormat(" ORDER BY [{0}].[{1}]", this.es.Source, CST.ApprovalProcess.Name);

            esParameters parameters = new esParameters();
            parameters.Add("documentId", documentId);
            parameters.Add("docTypeId", docTypeId);

            return this.Load(esQueryType.Text, sql.ToString(), parameters);
        }

        /// <summary>
        /// Loads processes that have at least one step for the document and have both
        /// AllowFieldEditLimiter and LimitAllFieldEditing set to 1. DISTINCT collapses a process
        /// with several steps on that document into a single row.
        /// </summary>
        public bool LoadByDocumentIdAndFullFieldEditingRestriction(Guid documentId)
        {
            var aps = new ApprovalProcessStep();
            var apsColl = new ApprovalProcessStepCollection();

            StringBuilder sql = new StringBuilder();
            sql.AppendFormat("SELECT DISTINCT [{0}].*", this.es.Source);
            sql.AppendFormat("  FROM [{0}]", this.es.Source);
            sql.AppendFormat("       INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
                aps.es.Source, this.es.Source, CST.ApprovalProcess.Id, aps.es.Source, CST.ApprovalProcessStep.ApprovalProcessId);
            sql.AppendFormat(" WHERE [{0}].[{1}] = @documentId", 
                aps.es.Source, CST.ApprovalProcessStep.DocumentId);
            sql.AppendFormat("   AND [{0}].[{1}] = 1",
                this.es.Source, CST.ApprovalProcess.AllowFieldEditLimiter);
            sql.AppendFormat("   AND [{0}].[{1}] = 1",
                this.es.Source, CST.ApprovalProcess.LimitAllFieldEditing);

            esParameters parameters = new esParameters();
            parameters.Add("documentId", documentId);

            return this.Load(esQueryType.Text, sql.ToString(), parameters);
        }

        public static ApprovalProcessCollection LoadByIdsBatch(List<Guid> ids)
        {
            var coll = new ApprovalProcessCollection();
            if (ids == null || ids.Count == 0)
            {
                return coll;
            }

            // A new entity is created here only to read its table name.
            string table = new ApprovalProcess().es.Source;
            var sql = new StringBuilder();
            sql.AppendFormat("SELECT * FROM [{0}] WHERE [{1}] IN (", table, CST.ApprovalProcess.Id);
            
            var parameters = new esParameters();
            for (int i = 0; i < ids.Count; i++)
            {
                // A comma goes before every parameter except the first.
                if (i > 0) sql.Append(",");
                sql.AppendFormat("@p{0}", i);
                parameters.Add($"p{i}", ids[i]);
            }
            
            sql.Append(")");

            coll.Load(esQueryType.Text, sql.ToString(), parameters);
            return coll;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Deleted rows are revived, cleaned up and deleted again before the deadline pass and the
        /// base save, which then writes every pending change. The order matters, because the
        /// clean-up needs the rows readable while base.Save still needs them marked deleted.
        /// </summary>
        public override void Save()
        {
            // If rows were deleted, we are going to actually delete any workflow rules on any hierarchy
            // entities here since EntitySpaces doesn't kept track of the lost hierarchy along with
            // these rows in the collection. This is both more easier and efficient than the alternative
            // of actually calling a recursive delete on each deleted Collection.
            var filter = this.RowStateFilter;
            // Setting the filter to Deleted makes the loop see only rows pending deletion. The
            // previous filter is restored afterward, so the deadline loop sees the normal view.
            this.RowStateFilter = DataViewRowState.Deleted;
            foreach (var entity in this)
            {
                // RejectChanges undoes the pending delete so the row's Id can be read again;
                // MarkAsDeleted below restores the delete after the clean-up.
                entity.RejectChanges();
                // A separate entity is loaded from the database so that its workflow trigger and
                // action collections reflect the stored data.
                var apWF = new ApprovalProcess();
                apWF.LoadByPrimaryKey(entity.Id.Value);
                apWF.RemoveMessageTemplateAndWorkflowRecordsForDeadlines();
                apWF.RemoveWorkflowRecordsForAutoStart();
                // Note - there is no iterative logic for workflow rule hierarchy - these records truly
                // only go 2 levels for a few small inter-related objects and don't like triggers 
                // to delete your record itself if your trigger happens to be hierarchically
                // linked into your action set.
                WorkflowRule.RemoveAssociatedRecords(apWF.WorkflowTriggerCollectionByApprovalProcessId,
                    apWF.WorkflowActionCollectionByApprovalProcessId,
                    new WorkflowTriggerUserCollection(), new WorkflowTriggerGroupCollection(),
                    new WorkflowActionUserCollection(), new WorkflowActionGroupCollection());

                // Puts the delete back so base.Save still removes the row.
                entity.MarkAsDeleted();
            }
            this.RowStateFilter = filter;
            
            // Ensure deadlines are reset to their maximum values for all records if deadlines aren't enabled.
            foreach (var item in this)
            {
                // Deadlines count as off when ProcessDeadlineEnabled is false or the interval enum
                // is missing or None. Such rows get the maximum multiplier and minutes and an
                // empty interval string.
                if (!item.ProcessDeadlineEnabled || item.DeadlineIntervalAsEnum.GetValueOrDefault(WorkflowRule.AgeIntervalType.None) == WorkflowRule.AgeIntervalType.None)
                {
                    item.DeadlineMultiplier = ApprovalProcess.MaxMultiplier;
                    item.DeadlineInterval = "";
                    item.DeadlineIntervalInMinutes = ApprovalProcess.MaxIntervalInMinutes;
                }
                else if (item.DeadlineIntervalAsEnum.HasValue)
                {
                    // Otherwise the minutes come from the lookup table for the chosen interval,
                    // and the multiplier is left as entered.
                    item.DeadlineIntervalInMinutes =
                        WorkflowRule.AgeIntervalTypeInMinutes[item.DeadlineIntervalAsEnum.Value];
                }
            }

            base.Save();
        }
        
        #endregion

        #region Overridden operators

        /// <summary>
        /// Copies the items into a new list in enumeration order, so adding to or removing from the
        /// list does not change the collection's rows.
        /// </summary>
        public static implicit operator List<ApprovalProcess>(ApprovalProcessCollection coll)
        {
            List<ApprovalProcess> list = new List<ApprovalProcess>();
            foreach (ApprovalProcess entity in coll)
                list.Add(entity);

            return list;
        }
        
        #endregion

        #region Custom Properties
        
        /// <summary>
        /// Backing field shared by Query, GetDynamicQuery and Load; null means the next access
        /// builds a fresh query.
        /// </summary>
        private ApprovalProcessQuery query = null;
        
        #endregion

        #region Query Logic

        /// <summary>
        /// When called, begins to allow queries to be generated against this collection.
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Browsable(false)]
        public ApprovalProcessQuery Query
        {
            get
            {
                if (this.query == null)
                {
                    this.query = new ApprovalProcessQuery();
                    this.InitQuery(this.query);
                }
                return this.query;
            }
        }

        /// <summary>
        /// Resets the autogenerated query back to null.  Allows for multiple queries
        /// </summary>
        public void QueryReset()
        {
            // After this, the next Query access starts a new query without the earlier where or
            // order-by clauses.
            this.query = null;
        }

        /// <summary>
        /// Load the collection from a DynamicQuery.
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public bool Load(ApprovalProcessQuery query)
        {
            // The passed query replaces the stored one and is bound to this collection before
            // loading, so the Query property returns it afterwards.
            this.query = query;
            this.InitQuery(this.query);
            return this.Query.Load();
        }

        /// <summary>
        /// Adds a new entity to the collection.
        /// </summary>
        /// <returns>ApprovalProcess</returns>
        public ApprovalProcess AddNew()
        {
            // The base class creates and attaches the entity; the as cast yields an
            // ApprovalProcess because CreateEntity builds one.
            ApprovalProcess entity = base.AddNewEntity() as ApprovalProcess;
            return entity;
        }

        /// <summary>
        /// Returns the count of approval processes for the given doc type.
        /// </summary>
        /// <param name="docTypeId"></param>
        /// <returns></returns>
        public static int GetCount(Guid docTypeId)
        {
            // Uses a single entity's query with CountAll set, so the database returns a count
            // rather than rows; the scalar is cast straight to int.
            ApprovalProcess ap = new ApprovalProcess();
            ApprovalProcessQuery query = ap.Query;
            query.Where(query.DocTypeId.Equal(docTypeId));
            query.es.CountAll = true;
            return (int) query.ExecuteScalar();
        }

        /// <summary>
        /// Issues one DELETE for every row of the doc type without loading them, so the workflow
        /// clean-up in Save does not run for these rows.
        /// </summary>
        public static void DeleteByDocType(Guid docTypeId)
        {
            ApprovalProcessCollection coll = new ApprovalProcessCollection();
            StringBuilder sql = new StringBuilder();
            sql.AppendFormat("DELETE FROM [{0}]", coll.es.Source);
            sql.AppendFormat(" WHERE [{0}].[{1}] = @docTypeId", coll.es.Source, CST.ApprovalProcess.DocTypeId);

            esParameters parameters = new esParameters();
            parameters.Add("docTypeId", docTypeId);

            coll.ExecuteNonQuery(esQueryType.Text, sql.ToString(), parameters);
        }

        /// <summary>
        /// Returns the count of approval processes that have the given peer review group id within user processes.
        /// </summary>
        /// <param name="groupId"></param>
        /// <returns></returns>
        public static int GetCountByPeerReviewGroup(Guid groupId)
        {
            // COUNT(*) counts joined rows, so a process with several matching member rows is
            // counted once per row. The member type and routing type are enum names written as
            // quoted literals into the SQL; only the group id is a parameter.
            var apMColl = new ApprovalProcessCollection();
            var apmMember = new ApprovalProcessMember();
            StringBuilder sql = new StringBuilder();
            sql.AppendFormat("SELECT COUNT(*) FROM [{0}]", apMColl.es.Source);
            sql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", 
                apmMember.es.Source, apMColl.es.Source, CST.ApprovalProcess.Id, CST.ApprovalProcessMember.ApprovalProcessId);
            sql.AppendFormat(" WHERE [{0}].[{1}] = '{2}'", 
                apmMember.es.Source, CST.ApprovalProcessMember.Type, ApprovalProcessMember.MemberType.Group.ToString());
            sql.AppendFormat("  AND [{0}].[{1}] = '{2}'",
                apmMember.es.Source, CST.ApprovalProcessMember.GroupMemberRoutingType, ApprovalProcessMember.GroupRoutingType.Review.ToString());
            sql.AppendFormat("  AND [{0}].[{1}] = @groupId",
                apmMember.es.Source, CST.ApprovalProcessMember.GroupId);

            esParameters parameters = new esParameters();
            parameters.Add("groupId", groupId);

            return (int) apMColl.ExecuteScalar(esQueryType.Text, sql.ToString(), parameters);
        }

        /// <summary>
        /// Returns the ids and names of report templates linked to the process through
        /// report-filter rows, built with aliased EntitySpaces queries. The loaded rows carry only
        /// the aliased id and name columns, which are read back with GetColumn.
        /// </summary>
        public static Dictionary<Guid, string> GetReportTemplatesByApprovalProcess(Guid approvalProcessId)
        {
            ApprovalProcessQuery apq = new ApprovalProcessQuery("apq");
            ReportFilterApprovalProcessQuery rfapq = new ReportFilterApprovalProcessQuery("rfaq");
            ReportTemplateQuery rtq = new ReportTemplateQuery("rtq");

            apq.es.Distinct = true;
            apq.Select
                (
                rtq.Id.As("id"),
                rtq.Name.As("name")
                );
            apq.LeftJoin(rfapq).On(apq.Id == rfapq.ApprovalProcessId);
            apq.InnerJoin(rtq).On(rfapq.ReportTemplateId == rtq.Id);
            apq.Where(apq.Id.Equal(approvalProcessId));

            ApprovalProcessCollection coll = new ApprovalProcessCollection();
            coll.Load(apq);

            Dictionary<Guid, string> dict = new Dictionary<Guid, string>();
            foreach (ApprovalProcess entity in coll)
            {
                // DISTINCT in the query and this ContainsKey check together keep each template id
                // to one entry.
                if (!dict.ContainsKey((Guid)entity.GetColumn("id")))
                {
                    dict.Add((Guid)entity.GetColumn("id"), (string)entity.GetColumn("name"));
                }
            }

            return dict;
        }

        /// <summary>
        /// Returns boolean indicating if the given user has an association with the given
        /// approval process by the given document (AND THE APPROVAL PROCESS IS FULLY
        /// RESTRINCTIVE IN TERMS OF field limiting)
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="documentId"></param>
        /// <param name="approvalProcessId"></param>
        /// <returns></returns>
        public static bool UserHasAssociationWithFullyRestrictiveFieldLimitingApprovalProcessByActiveDocument(Guid userId, Guid documentId, Guid approvalProcessId)
        {
            #region SQL

            // Wraps a count in CASE, so the scalar is 1 when any matching row exists and 0
            // otherwise. A member row matches the user when its type is User with that user id,
            // Group with a membership row for the user, or Creator when the user created the
            // document.
            ApprovalProcessCollection apColl = new ApprovalProcessCollection();
            ApprovalProcessStep aps = new ApprovalProcessStep();
            ApprovalProcessMember apm = new ApprovalProcessMember();
            Document doc = new Document();
            GroupMembership gm = new GroupMembership();
            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT CASE WHEN (");
            sql.AppendFormat(" SELECT COUNT([{0}].[{1}]) FROM [{0}]", apColl.es.Source, CST.ApprovalProcess.Id);
            sql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", aps.es.Source, apColl.es.Source,
                CST.ApprovalProcess.Id, CST.ApprovalProcessStep.ApprovalProcessId);
            sql.AppendFormat("  AND [{0}].[{1}] = @documentId", aps.es.Source, CST.ApprovalProcessStep.DocumentId);
            // Correlated subquery in which aps2 aliases the same step table. The outer step row
            // must hold the latest CreatedUtc among steps that share its document and process, so
            // only the most recent step per process counts.
            sql.AppendFormat(
                "  AND [{0}].[{1}] = (SELECT MAX([aps2].[{1}]) FROM [{0}] AS [aps2] WHERE [{0}].[{2}] = [aps2].[{2}] AND [{0}].[{3}] = [aps2].[{3}])",
                aps.es.Source, "CreatedUtc", CST.ApprovalProcessStep.DocumentId,
                CST.ApprovalProcessStep.ApprovalProcessId);
            sql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", apm.es.Source, apColl.es.Source,
                CST.ApprovalProcess.Id, CST.ApprovalProcessMember.ApprovalProcessId);
            sql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", doc.es.Source, aps.es.Source,
                CST.ApprovalProcessStep.DocumentId, CST.Document.Id);
            // A left join, so User and Creator members, which need no group membership row, are
            // not dropped.
            sql.AppendFormat(" LEFT JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", gm.es.Source, apm.es.Source,
                CST.ApprovalProcessMember.GroupId, CST.GroupMembership.GroupId);
            sql.AppendFormat(" WHERE [{0}].[{1}] = @apId", apColl.es.Source, CST.ApprovalProcess.Id);
            sql.Append(" AND (");
            sql.AppendFormat(" ([{0}].[{1}] = 'User' AND [{0}].[{2}] = @userId)", apm.es.Source,
                CST.ApprovalProcessMember.Type, CST.ApprovalProcessMember.UserId);
            sql.AppendFormat(" OR ([{0}].[{1}] = 'Group' AND [{2}].[{3}] = @userId)", apm.es.Source,
                CST.ApprovalProcessMember.Type, gm.es.Source, CST.GroupMembership.UserId);
            sql.AppendFormat(" OR ([{0}].[{1}] = 'Creator' AND [{2}].[{3}] = @userId)", apm.es.Source,
                CST.ApprovalProcessMember.Type, doc.es.Source, CST.Document.CreatedByUserId);
            sql.Append(")");
            sql.Append(") > 0 THEN 1 ELSE 0 END");

            esParameters parameters = new esParameters();
            parameters.Add("documentId", documentId);
            parameters.Add("apId", approvalProcessId);
            parameters.Add("userId", userId);

            #endregion

            // Only the CASE result is read; any value above zero maps to true.
            bool result = false;
            if ((int) apColl.ExecuteScalar(esQueryType.Text, sql.ToString(), parameters) > 0)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Returns boolean indicating if the given user has an association with a NON-CURRENT approval process by the given document (AND THE APPROVAL PROCESS IS FIELD LIMITING)
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="documentId"></param>
        /// <returns></returns>
        public static bool UserHasAssociationWithFieldLimitingApprovalProcessByActiveDocumentButIsNotCurrentMember(Guid userId, Guid documentId)
        {
            #region SQL

            // Builds two COUNT queries over the same joins as the method above. The second query
            // also requires the member row to differ from the step's ApprovalProcessMemberId, and
            // INTERSECT combines the two. No process id is passed, so every process whose latest
            // step is on the document is considered.
            ApprovalProcessCollection apColl = new ApprovalProcessCollection();
            ApprovalProcessStep aps = new ApprovalProcessStep();
            ApprovalProcessMember apm = new ApprovalProcessMember();
            Document doc = new Document();
            GroupMembership gm = new GroupMembership();
            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT CASE WHEN (");
            sql.AppendFormat(" SELECT COUNT([{0}].[{1}]) FROM [{2}]", apm.es.Source, CST.ApprovalProcessMember.Id, apColl.es.Source);
            sql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", aps.es.Source, apColl.es.Source, CST.ApprovalProcess.Id, CST.ApprovalProcessStep.ApprovalProcessId);
            sql.AppendFormat("  AND [{0}].[{1}] = @documentId", aps.es.Source, CST.ApprovalProcessStep.DocumentId);
            sql.AppendFormat(
                "  AND [{0}].[{1}] = (SELECT MAX([aps2].[{1}]) FROM [{0}] AS [aps2] WHERE [{0}].[{2}] = [aps2].[{2}] AND [{0}].[{3}] = [aps2].[{3}])",
                aps.es.Source, "CreatedUtc", CST.ApprovalProcessStep.DocumentId, CST.ApprovalProcessStep.ApprovalProcessId);
            sql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", apm.es.Source, apColl.es.Source, CST.ApprovalProcess.Id, CST.ApprovalProcessMember.ApprovalProcessId);
            sql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", doc.es.Source, aps.es.Source, CST.ApprovalProcessStep.DocumentId, CST.Document.Id);
            sql.AppendFormat(" LEFT JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", gm.es.Source, apm.es.Source, CST.ApprovalProcessMember.GroupId, CST.GroupMembership.GroupId);
            sql.Append(" WHERE (");
            sql.AppendFormat(" ([{0}].[{1}] = 'User' AND [{0}].[{2}] = @userId)", apm.es.Source, CST.ApprovalProcessMember.Type, CST.ApprovalProcessMember.UserId);
            sql.AppendFormat(" OR ([{0}].[{1}] = 'Group' AND [{2}].[{3}] = @userId)", apm.es.Source, CST.ApprovalProcessMember.Type, gm.es.Source, CST.GroupMembership.UserId);
            sql.AppendFormat(" OR ([{0}].[{1}] = 'Creator' AND [{2}].[{3}] = @userId)", apm.es.Source, CST.ApprovalProcessMember.Type, doc.es.Source, CST.Document.CreatedByUserId);
            sql.Append(")");
            // INTERSECT keeps a count only when both single-row results are equal. For example,
            // counts 3 and 3 give 3 and the CASE yields 1, while counts 3 and 2 leave the subquery
            // empty and the CASE yields 0.
            sql.Append(" INTERSECT");
            sql.AppendFormat(" SELECT COUNT([{0}].[{1}]) FROM [{2}]", apm.es.Source, CST.ApprovalProcessMember.Id, apColl.es.Source);
            sql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", aps.es.Source, apColl.es.Source, CST.ApprovalProcess.Id, CST.ApprovalProcessStep.ApprovalProcessId);
            sql.AppendFormat("  AND [{0}].[{1}] = @documentId", aps.es.Source, CST.ApprovalProcessStep.DocumentId);
            sql.AppendFormat(
                "  AND [{0}].[{1}] = (SELECT MAX([aps2].[{1}]) FROM [{0}] AS [aps2] WHERE [{0}].[{2}] = [aps2].[{2}] AND [{0}].[{3}] = [aps2].[{3}])",
                aps.es.Source, "CreatedUtc", CST.ApprovalProcessStep.DocumentId, CST.ApprovalProcessStep.ApprovalProcessId);
            sql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", apm.es.Source, apColl.es.Source, CST.ApprovalProcess.Id, CST.ApprovalProcessMember.ApprovalProcessId);
            sql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", doc.es.Source, aps.es.Source, CST.ApprovalProcessStep.DocumentId, CST.Document.Id);
            sql.AppendFormat(" LEFT JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", gm.es.Source, apm.es.Source, CST.ApprovalProcessMember.GroupId, CST.GroupMembership.GroupId);
            // Excludes the member row that is recorded on the step itself.
            sql.AppendFormat(" WHERE [{0}].[{1}] != [{2}].[{3}]", apm.es.Source, CST.ApprovalProcessMember.Id, aps.es.Source, CST.ApprovalProcessStep.ApprovalProcessMemberId);
            sql.Append(" AND (");
            sql.AppendFormat(" ([{0}].[{1}] = 'User' AND [{0}].[{2}] = @userId)", apm.es.Source, CST.ApprovalProcessMember.Type, CST.ApprovalProcessMember.UserId);
            sql.AppendFormat(" OR ([{0}].[{1}] = 'Group' AND [{2}].[{3}] = @userId)", apm.es.Source, CST.ApprovalProcessMember.Type, gm.es.Source, CST.GroupMembership.UserId);
            sql.AppendFormat(" OR ([{0}].[{1}] = 'Creator' AND [{2}].[{3}] = @userId)", apm.es.Source, CST.ApprovalProcessMember.Type, doc.es.Source, CST.Document.CreatedByUserId);
            sql.Append(")");
            sql.Append(") > 0 THEN 1 ELSE 0 END");

            esParameters parameters = new esParameters();
            parameters.Add("documentId", documentId);
            parameters.Add("userId", userId);

            #endregion

            bool result = false;
            if ((int)apColl.ExecuteScalar(esQueryType.Text, sql.ToString(), parameters) > 0)
            {
                result = true;
            }
            return result;
        }

        #region FindByPrimaryKey Accelerated Method
        
        /// <summary>
        /// Find an entity by it's key.
        /// </summary>
        /// <param name="id">System.Guid</param>
        /// <returns>ApprovalProcess</returns>
        public ApprovalProcess FindByPrimaryKey(System.Guid id)
        {
            // Casts the base lookup result with as, so anything other than an ApprovalProcess
            // comes back as null.
            return base.FindByPrimaryKey(id) as ApprovalProcess;
        }
        
        #endregion

        #endregion

    }
}
