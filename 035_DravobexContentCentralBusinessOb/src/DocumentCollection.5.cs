/*
 * Counts documents for workflow triggers. Each method builds a SQL Server text query that joins
 * the document table to approval-step or work-queue rows, then runs it through ExecuteScalar on a
 * new DocumentCollection. Table names come from each entity's es.Source and column names from the
 * metadata ColumnNames classes. Ids, dates and rule ids are passed as named esParameters, whose
 * names must match the @ placeholders in the text. The Get...ForWorkflow variants add a filter on
 * rule-level completion rows, so documents are counted only while the rule has not completed or
 * its reset interval has passed; the Check... variants leave that filter out. Shared helpers
 * supply the user, group and document-field clauses, and ToSafeDatePart reduces the interval name
 * to letters before it is written into DATEADD.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	public partial class DocumentCollection : esDocumentCollection
	{
        /// <summary>
        /// Counts documents whose latest step in an approval process belongs to the given process,
        /// or to any process of the given group. The correlated subquery keeps only step rows whose
        /// CreatedUtc equals the maximum for that document and process, so older steps of the same
        /// document never add to the count.
        /// </summary>
        public static int CheckApprovalProcessTotalItemsForSecondaryWorkflowTrigger(Guid? approvalProcessId, Guid? approvalProcessGroupId)
        {
            // The collection supplies the document table name and runs the final scalar query; the
            // step and group-member entities serve here as sources of table names.
            DocumentCollection coll = new DocumentCollection();
            ApprovalProcessStep appProcStepQuery = new ApprovalProcessStep();
            ApprovalProcessGroupMember appProcGroupMbrQuery = new ApprovalProcessGroupMember();
            WorkflowRuleCompletion wrkRuleCompleteQuery = new WorkflowRuleCompletion();

            System.Text.StringBuilder query = new System.Text.StringBuilder();

            query.AppendFormat("SELECT COUNT(*) FROM [{0}]", coll.es.Source);
            // Aliasing the step table as t1 lets the subquery below open the same table again as
            // t2 and compare the two copies.
            query.AppendFormat(" INNER JOIN [{0}] AS [t1] ON [{1}].[{2}] = [t1].[{3}]", appProcStepQuery.es.Source, coll.es.Source, DocumentMetadata.ColumnNames.Id, ApprovalProcessStepMetadata.ColumnNames.DocumentId);

            // Joining group members on ApprovalProcessId pairs each step row with the group-member
            // rows of its process, which the group filter further down then narrows.
            if (approvalProcessGroupId.HasValue)
            {
                query.AppendFormat(" INNER JOIN [{0}] ON [t1].[{1}] = [{0}].[{2}]", appProcGroupMbrQuery.es.Source, ApprovalProcessStepMetadata.ColumnNames.ApprovalProcessId, ApprovalProcessGroupMemberMetadata.ColumnNames.ApprovalProcessId);
            }

            // A specific process id takes precedence: when both ids are given, the group join
            // above is still added, but only approvalProcessId filters the rows.
            if (approvalProcessId.HasValue)
            {
                query.AppendFormat(" WHERE [t1].[{0}] = @approvalProcessId", ApprovalProcessStepMetadata.ColumnNames.ApprovalProcessId);
            }
            else if (approvalProcessGroupId.HasValue)
            {
                query.AppendFormat(" WHERE [{0}].[{1}] = @approvalProcessGroupId", appProcGroupMbrQuery.es.Source, ApprovalProcessGroupMemberMetadata.ColumnNames.ApprovalProcessGroupId);
            }

            // The subquery matches t2 to t1 on both DocumentId and ApprovalProcessId, so a
            // document that went through several processes is judged by its latest step within
            // each process separately.
            query.AppendFormat("  AND [t1].[{0}] = (SELECT MAX([t2].[{0}])", ApprovalProcessStepMetadata.ColumnNames.CreatedUtc);
            query.AppendFormat("   FROM [{0}] AS [t2]", appProcStepQuery.es.Source);
            query.AppendFormat("   WHERE [t1].[{0}] = [t2].[{0}]", ApprovalProcessStepMetadata.ColumnNames.DocumentId);
            query.AppendFormat("    AND [t1].[{0}] = [t2].[{0}])", ApprovalProcessStepMetadata.ColumnNames.ApprovalProcessId);

            // One parameter is added, following the same precedence as the WHERE text, so each @
            // name written into the query has a matching entry.
            esParameters parms = new esParameters();
            if (approvalProcessId.HasValue)
            {
                parms.Add("approvalProcessId", approvalProcessId.Value);
            }
            else if (approvalProcessGroupId.HasValue)
            {
                parms.Add("approvalProcessGroupId", approvalProcessGroupId.Value);
            }

            // COUNT(*) comes back from SQL Server as a boxed int, which the cast unboxes.
            return (int)coll.ExecuteScalar(esQueryType.Text, query.ToString(), parms);
        }

        /// <summary>
        /// Counts documents whose most recent step in the given approval process sits at the given
        /// member. The count applies only while the workflow rule is due: either the rule has no
        /// rule-level completion row, or processDateTime has reached that row's ModifiedUtc plus
        /// the reset interval. Example: datepart "day" with multiplier 7 and a completion at 10:00
        /// on day 1 gives a due time of 10:00 on day 8. A processDateTime of 09:59 that day yields
        /// 0; one at 10:00 counts the documents.
        /// </summary>
        public static int GetApprovalProcessStageTotalItemsForWorkflow(Guid approvalProcessId, Guid approvalProcessMemberId, Guid workflowRuleId, DateTime processDateTime, string scheduleResetIntervalAsDatePart, int scheduleResetMultiplier)
        {
            DocumentCollection coll = new DocumentCollection();
            ApprovalProcessStep appProcStepQuery = new ApprovalProcessStep();
            WorkflowRuleCompletion wrkRuleCompleteQuery = new WorkflowRuleCompletion();

            System.Text.StringBuilder query = new System.Text.StringBuilder();

            query.AppendFormat("SELECT COUNT(*) FROM [{0}]", coll.es.Source);
            query.AppendFormat(" INNER JOIN [{0}] AS [t1] ON [{1}].[{2}] = [t1].[{3}]", appProcStepQuery.es.Source, coll.es.Source, DocumentMetadata.ColumnNames.Id, ApprovalProcessStepMetadata.ColumnNames.DocumentId);
            // The left join attaches only completion rows that carry neither DocumentId nor
            // PostScanDocumentId, which are rows recorded for the rule as a whole. The ON clause
            // does not refer to the current document, so every document row sees the same
            // completion rows.
            query.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{0}].[{1}] IS NULL AND [{0}].[{2}] IS NULL AND [{0}].[{3}] = @workflowRuleId", wrkRuleCompleteQuery.es.Source, WorkflowRuleCompletionMetadata.ColumnNames.DocumentId, WorkflowRuleCompletionMetadata.ColumnNames.PostScanDocumentId, WorkflowRuleCompletionMetadata.ColumnNames.WorkflowRuleId);
            query.AppendFormat(" WHERE [t1].[{0}] = @approvalProcessId", ApprovalProcessStepMetadata.ColumnNames.ApprovalProcessId);
            // The member filter restricts the steps to one stage of the process.
            query.AppendFormat("  AND [t1].[{0}] = @approvalProcessMemberId", ApprovalProcessStepMetadata.ColumnNames.ApprovalProcessMemberId);
            // Unlike the process-total method, t2 is pinned to @approvalProcessId rather than to
            // t1's process; together with the t1 filter this picks each document's latest step in
            // this one process.
            query.AppendFormat("  AND [t1].[{0}] = (SELECT MAX([t2].[{0}])", ApprovalProcessStepMetadata.ColumnNames.CreatedUtc);
            query.AppendFormat("   FROM [{0}] AS [t2]", appProcStepQuery.es.Source);
            query.AppendFormat("   WHERE [t1].[{0}] = [t2].[{0}]", ApprovalProcessStepMetadata.ColumnNames.DocumentId);
            query.AppendFormat("    AND [t2].[{0}] = @approvalProcessId)", ApprovalProcessStepMetadata.ColumnNames.ApprovalProcessId);
            // If the left join found nothing, the completion columns are NULL and the document
            // passes. Otherwise it passes only once DATEADD(datepart, multiplier, ModifiedUtc) is
            // at or before processDateTime. The datepart and the multiplier are written into the
            // text rather than bound, because DATEADD takes its datepart as a keyword.
            // ToSafeDatePart strips the string to letters, and the int formats as an integer
            // literal.
            query.AppendFormat("  AND ([{0}].[{1}] IS NULL OR ([{0}].[{1}] = @workflowRuleId AND @processDateTime >= DATEADD(\"{2}\", {3}, [{0}].[{4}])))", wrkRuleCompleteQuery.es.Source, WorkflowRuleCompletionMetadata.ColumnNames.WorkflowRuleId, ToSafeDatePart(scheduleResetIntervalAsDatePart), scheduleResetMultiplier, WorkflowRuleCompletionMetadata.ColumnNames.ModifiedUtc);

            // Four named parameters back the @ placeholders above; the datepart and multiplier
            // need none because they are already in the text.
            esParameters parms = new esParameters();
            parms.Add("approvalProcessId", approvalProcessId);
            parms.Add("approvalProcessMemberId", approvalProcessMemberId);
            parms.Add("workflowRuleId", workflowRuleId);
            parms.Add("processDateTime", processDateTime);

            return (int)coll.ExecuteScalar(esQueryType.Text, query.ToString(), parms);
        }

        /// <summary>
        /// Performs the same stage count as the method above without the completion join and
        /// due-time filter. It therefore counts documents at the stage regardless of when the
        /// workflow rule last completed.
        /// </summary>
        public static int CheckApprovalProcessStageTotalItemsForSecondaryWorkflowTrigger(Guid approvalProcessId, Guid approvalProcessMemberId)
        {
            DocumentCollection coll = new DocumentCollection();
            ApprovalProcessStep appProcStepQuery = new ApprovalProcessStep();
            WorkflowRuleCompletion wrkRuleCompleteQuery = new WorkflowRuleCompletion();

            System.Text.StringBuilder query = new System.Text.StringBuilder();

            query.AppendFormat("SELECT COUNT(*) FROM [{0}]", coll.es.Source);
            query.AppendFormat(" INNER JOIN [{0}] AS [t1] ON [{1}].[{2}] = [t1].[{3}]", appProcStepQuery.es.Source, coll.es.Source, DocumentMetadata.ColumnNames.Id, ApprovalProcessStepMetadata.ColumnNames.DocumentId);
            query.AppendFormat(" WHERE [t1].[{0}] = @approvalProcessId", ApprovalProcessStepMetadata.ColumnNames.ApprovalProcessId);
            query.AppendFormat("  AND [t1].[{0}] = @approvalProcessMemberId", ApprovalProcessStepMetadata.ColumnNames.ApprovalProcessMemberId);
            query.AppendFormat("  AND [t1].[{0}] = (SELECT MAX([t2].[{0}])", ApprovalProcessStepMetadata.ColumnNames.CreatedUtc);
            query.AppendFormat("   FROM [{0}] AS [t2]", appProcStepQuery.es.Source);
            query.AppendFormat("   WHERE [t1].[{0}] = [t2].[{0}]", ApprovalProcessStepMetadata.ColumnNames.DocumentId);
            query.AppendFormat("    AND [t2].[{0}] = @approvalProcessId)", ApprovalProcessStepMetadata.ColumnNames.ApprovalProcessId);

            esParameters parms = new esParameters();
            parms.Add("approvalProcessId", approvalProcessId);
            parms.Add("approvalProcessMemberId", approvalProcessMemberId);

            return (int)coll.ExecuteScalar(esQueryType.Text, query.ToString(), parms);
        }

        /// <summary>
        /// Counts documents whose latest approval step, across all processes, is assigned to any
        /// listed user or group. The count is narrowed by scope (a doc type, a catalog, or neither
        /// for global scope), optionally by one document field, and applies only while the rule is
        /// due, as in the stage count. With both lists empty, no member join or member clause is
        /// added, so every document's latest step counts.
        /// </summary>
        public static int GetApprovalQueueTotalItemsForWorkflow(
            WorkflowRule.ScopeType scope,
            Guid? docTypeId,
            Guid? catalogId,
            WorkflowTrigger.TriggerType.DocTypeFieldEvaluationType docTypeFieldEvalType, Guid? docTypeFieldId, WorkflowRule.DocTypeFieldValueType? docTypeFieldValueType, List<object> docTypeFieldValues,
            List<Guid> userIds, List<Guid> groupIds,
            Guid workflowRuleId, DateTime processDateTime, string scheduleResetIntervalAsDatePart, int scheduleResetMultiplier)
        {
            DocumentCollection coll = new DocumentCollection();
            DocType docTypeQuery = new DocType();
            DocumentField docFieldQuery = new DocumentField();
            DocTypeField docTypeFieldQuery = new DocTypeField();
            ApprovalProcessStep appProcStepQuery = new ApprovalProcessStep();
            ApprovalProcessMember appProcMemberQuery = new ApprovalProcessMember();
            GroupMembership groupMemberQuery = new GroupMembership();
            WorkflowRuleCompletion wrkRuleCompleteQuery = new WorkflowRuleCompletion();

            System.Text.StringBuilder query = new System.Text.StringBuilder();

            query.AppendFormat("SELECT COUNT(*) FROM [{0}]", coll.es.Source);
            // Catalog scope joins DocType only to reach its CatalogId column for the @catalogId
            // filter added later.
            if (scope == WorkflowRule.ScopeType.Catalog)
            {
                query.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", docTypeQuery.es.Source, coll.es.Source, DocumentMetadata.ColumnNames.DocTypeId, DocTypeMetadata.ColumnNames.Id);
            }
            // Every field definition of the document's doc type is joined here, then narrowed to
            // the requested one by the @docTypeFieldId filter further down.
            if (docTypeFieldId.HasValue)
            {
                query.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", docTypeFieldQuery.es.Source, coll.es.Source, DocumentMetadata.ColumnNames.DocTypeId, DocTypeFieldMetadata.ColumnNames.DocTypeId);
                // For catalog and global scope the requested id is compared against the
                // GlobalField alias. Joining each doc-type field to its GlobalDocTypeFieldId
                // parent lets one global id match the linked field on any doc type.
                if (scope == WorkflowRule.ScopeType.Catalog || scope == WorkflowRule.ScopeType.Global)
                {
                    query.AppendFormat(" INNER JOIN [{0}] AS [GlobalField] ON [{0}].[{1}] = [GlobalField].[{2}]", docTypeFieldQuery.es.Source, DocTypeFieldMetadata.ColumnNames.GlobalDocTypeFieldId, DocTypeFieldMetadata.ColumnNames.Id);
                }
                // A left join keeps documents that have no stored value for the field; their
                // DocumentField columns are NULL for the evaluation clause to judge.
                query.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}] AND [{4}].[{5}] = [{0}].[{6}]", docFieldQuery.es.Source, coll.es.Source, DocumentMetadata.ColumnNames.Id, DocumentFieldMetadata.ColumnNames.DocumentId, docTypeFieldQuery.es.Source, DocTypeFieldMetadata.ColumnNames.Id, DocumentFieldMetadata.ColumnNames.DocTypeFieldId);
            }
            // Unlike the process methods, the t2 subquery here correlates on DocumentId only, so
            // the step compared is the document's latest step in any process.
            query.AppendFormat(" INNER JOIN [{0}] AS [t1] ON [{1}].[{2}] = [t1].[{3}]", appProcStepQuery.es.Source, coll.es.Source, DocumentMetadata.ColumnNames.Id, ApprovalProcessStepMetadata.ColumnNames.DocumentId);
            // The member table is joined whenever either list is non-empty, because both the user
            // clause and the group clause read its columns.
            if (userIds.Count > 0 || groupIds.Count > 0)
            {
                query.AppendFormat(" INNER JOIN [{0}] ON [t1].[{1}] = [{0}].[{2}]", appProcMemberQuery.es.Source, ApprovalProcessStepMetadata.ColumnNames.ApprovalProcessMemberId, ApprovalProcessMemberMetadata.ColumnNames.Id);
            }
            // Group membership is matched through the member's UserId.
            if (groupIds.Count > 0)
            {
                query.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", groupMemberQuery.es.Source, appProcMemberQuery.es.Source, ApprovalProcessMemberMetadata.ColumnNames.UserId, GroupMembershipMetadata.ColumnNames.UserId);
            }
            query.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{0}].[{1}] IS NULL AND [{0}].[{2}] IS NULL AND [{0}].[{3}] = @workflowRuleId", wrkRuleCompleteQuery.es.Source, WorkflowRuleCompletionMetadata.ColumnNames.DocumentId, WorkflowRuleCompletionMetadata.ColumnNames.PostScanDocumentId, WorkflowRuleCompletionMetadata.ColumnNames.WorkflowRuleId);
            // This WHERE is written unconditionally and opens the filter chain, so the later
            // conditions in this method can start with AND.
            query.AppendFormat(" WHERE [t1].[{0}] = (SELECT MAX([t2].[{0}])", ApprovalProcessStepMetadata.ColumnNames.CreatedUtc);
            query.AppendFormat("   FROM [{0}] AS [t2]", appProcStepQuery.es.Source);
            query.AppendFormat("   WHERE [t1].[{0}] = [t2].[{0}])", ApprovalProcessStepMetadata.ColumnNames.DocumentId);
            // The user and group clauses are wrapped in one parenthesised group so their OR stays
            // inside the surrounding AND chain. With both lists empty nothing is written, not even
            // empty parentheses.
            if (userIds.Count > 0 || groupIds.Count > 0)
            {
                query.Append(" AND (");
            }

            // The parameter collection is created before the helper calls because each helper
            // receives it along with the list it renders.
            esParameters parms = new esParameters();

            if (userIds.Count > 0)
            {
                query.Append(GetUserQueryForWorkflow(parms, userIds, appProcMemberQuery.es.Source, ApprovalProcessMemberMetadata.ColumnNames.UserId));
            }

            // OR is written only when both clauses exist, so a lone clause never gets a dangling
            // operator.
            if (userIds.Count > 0 && groupIds.Count > 0)
            {
                query.Append(" OR ");
            }

            if (groupIds.Count > 0)
            {
                // The approval-queue methods pass true as the last argument, while the work-queue
                // methods pass false; the column given is the member's GroupId.
                query.Append(GetGroupQueryForWorkflow(parms, groupIds, appProcMemberQuery.es.Source, ApprovalProcessMemberMetadata.ColumnNames.GroupId, true));
            }

            if (userIds.Count > 0 || groupIds.Count > 0)
            {
                query.Append(")");
            }

            // Scope decides which id filter is added. DocType compares the document's own
            // DocTypeId, Catalog compares the joined DocType's CatalogId, and any other scope adds
            // none.
            if (scope == WorkflowRule.ScopeType.DocType)
            {
                query.AppendFormat("  AND [{0}].[{1}] = @docTypeId", coll.es.Source, DocumentMetadata.ColumnNames.DocTypeId);
            }
            else if (scope == WorkflowRule.ScopeType.Catalog)
            {
                query.AppendFormat("  AND [{0}].[{1}] = @catalogId", docTypeQuery.es.Source, DocTypeMetadata.ColumnNames.CatalogId);
            }

            // The id filter selects the field definition, either through GlobalField or directly,
            // matching the join chosen above. The helper then appends the evaluation clause,
            // receiving the evaluation type, the field id, the values and the value type.
            if (docTypeFieldId.HasValue)
            {
                if (scope == WorkflowRule.ScopeType.Catalog || scope == WorkflowRule.ScopeType.Global)
                {
                    query.AppendFormat("  AND [GlobalField].[{0}] = @docTypeFieldId", DocTypeFieldMetadata.ColumnNames.Id);
                }
                else
                {
                    query.AppendFormat("  AND [{0}].[{1}] = @docTypeFieldId", docTypeFieldQuery.es.Source, DocTypeFieldMetadata.ColumnNames.Id);
                }
                query.Append(
                    GetDocTypeFieldQueryForWorkflow(
                        parms,
                        docTypeFieldEvalType,
                        docTypeFieldId.Value,
                        docTypeFieldValues,
                        docTypeFieldValueType));
                // docTypeFieldId is added after the helper call. The helper's parameters and this
                // one share one collection, so their names must differ.
                parms.Add("docTypeFieldId", docTypeFieldId.Value);
            }

            // This is the same due-time check as in the stage count, here appended after the scope
            // and field filters.
            query.AppendFormat("  AND ([{0}].[{1}] IS NULL OR ([{0}].[{1}] = @workflowRuleId AND @processDateTime >= DATEADD(\"{2}\", {3}, [{0}].[{4}])))", wrkRuleCompleteQuery.es.Source, WorkflowRuleCompletionMetadata.ColumnNames.WorkflowRuleId, ToSafeDatePart(scheduleResetIntervalAsDatePart), scheduleResetMultiplier, WorkflowRuleCompletionMetadata.ColumnNames.ModifiedUtc);

            // Scope DocType requires docTypeId and scope Catalog requires catalogId; reading Value
            // on an empty nullable throws InvalidOperationException before any query runs.
            if (scope == WorkflowRule.ScopeType.DocType)
            {
                parms.Add("docTypeId", docTypeId.Value);
            }
            else if (scope == WorkflowRule.ScopeType.Catalog)
            {
                parms.Add("catalogId", catalogId.Value);
            }
            parms.Add("workflowRuleId", workflowRuleId);
            parms.Add("processDateTime", processDateTime);

            return (int)coll.ExecuteScalar(esQueryType.Text, query.ToString(), parms);
        }

        /// <summary>
        /// Performs the same approval-queue count as the previous method without the workflow-rule
        /// completion join and due-time filter. Joins, member clauses, scope filters and field
        /// filters are built the same way.
        /// </summary>
        public static int CheckApprovalQueueTotalItemsForSecondaryWorkflowTrigger(
            WorkflowRule.ScopeType scope,
            Guid? docTypeId,
            Guid? catalogId,
            WorkflowTrigger.TriggerType.DocTypeFieldEvaluationType docTypeFieldEvalType, Guid? docTypeFieldId, WorkflowRule.DocTypeFieldValueType? docTypeFieldValueType, List<object> docTypeFieldValues,
            List<Guid> userIds, List<Guid> groupIds)
        {
            DocumentCollection coll = new DocumentCollection();
            DocType docTypeQuery = new DocType();
            DocumentField docFieldQuery = new DocumentField();
            DocTypeField docTypeFieldQuery = new DocTypeField();
            ApprovalProcessStep appProcStepQuery = new ApprovalProcessStep();
            ApprovalProcessMember appProcMemberQuery = new ApprovalProcessMember();
            GroupMembership groupMemberQuery = new GroupMembership();

            System.Text.StringBuilder query = new System.Text.StringBuilder();

            query.AppendFormat("SELECT COUNT(*) FROM [{0}]", coll.es.Source);
            if (scope == WorkflowRule.ScopeType.Catalog)
            {
                query.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", docTypeQuery.es.Source, coll.es.Source, DocumentMetadata.ColumnNames.DocTypeId, DocTypeMetadata.ColumnNames.Id);
            }
            if (docTypeFieldId.HasValue)
            {
                query.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", docTypeFieldQuery.es.Source, coll.es.Source, DocumentMetadata.ColumnNames.DocTypeId, DocTypeFieldMetadata.ColumnNames.DocTypeId);
                if (scope == WorkflowRule.ScopeType.Catalog || scope == WorkflowRule.ScopeType.Global)
                {
                    query.AppendFormat(" INNER JOIN [{0}] AS [GlobalField] ON [{0}].[{1}] = [GlobalField].[{2}]", docTypeFieldQuery.es.Source, DocTypeFieldMetadata.ColumnNames.GlobalDocTypeFieldId, DocTypeFieldMetadata.ColumnNames.Id);
                }
                query.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}] AND [{4}].[{5}] = [{0}].[{6}]", docFieldQuery.es.Source, coll.es.Source, DocumentMetadata.ColumnNames.Id, DocumentFieldMetadata.ColumnNames.DocumentId, docTypeFieldQuery.es.Source, DocTypeFieldMetadata.ColumnNames.Id, DocumentFieldMetadata.ColumnNames.DocTypeFieldId);
            }
            // The step table is again aliased t1 so the latest-step subquery can compare it with
            // t2 on DocumentId alone.
            query.AppendFormat(" INNER JOIN [{0}] AS [t1] ON [{1}].[{2}] = [t1].[{3}]", appProcStepQuery.es.Source, coll.es.Source, DocumentMetadata.ColumnNames.Id, ApprovalProcessStepMetadata.ColumnNames.DocumentId);
            if (userIds.Count > 0 || groupIds.Count > 0)
            {
                query.AppendFormat(" INNER JOIN [{0}] ON [t1].[{1}] = [{0}].[{2}]", appProcMemberQuery.es.Source, ApprovalProcessStepMetadata.ColumnNames.ApprovalProcessMemberId, ApprovalProcessMemberMetadata.ColumnNames.Id);
            }
            if (groupIds.Count > 0)
            {
                query.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", groupMemberQuery.es.Source, appProcMemberQuery.es.Source, ApprovalProcessMemberMetadata.ColumnNames.UserId, GroupMembershipMetadata.ColumnNames.UserId);
            }
            // WHERE is written unconditionally here as well, so each later condition begins with
            // AND.
            query.AppendFormat(" WHERE [t1].[{0}] = (SELECT MAX([t2].[{0}])", ApprovalProcessStepMetadata.ColumnNames.CreatedUtc);
            query.AppendFormat("   FROM [{0}] AS [t2]", appProcStepQuery.es.Source);
            query.AppendFormat("   WHERE [t1].[{0}] = [t2].[{0}])", ApprovalProcessStepMetadata.ColumnNames.DocumentId);
            // When either list is non-empty, the member clauses are wrapped in one parenthesised
            // group joined to the chain with AND.
            if (userIds.Count > 0 || groupIds.Count > 0)
            {
                query.Append(" AND (");
            }

            esParameters parms = new esParameters();

            if (userIds.Count > 0)
            {
                query.Append(GetUserQueryForWorkflow(parms, userIds, appProcMemberQuery.es.Source, ApprovalProcessMemberMetadata.ColumnNames.UserId));
            }

            if (userIds.Count > 0 && groupIds.Count > 0)
            {
                query.Append(" OR ");
            }

            if (groupIds.Count > 0)
            {
                query.Append(GetGroupQueryForWorkflow(parms, groupIds, appProcMemberQuery.es.Source, ApprovalProcessMemberMetadata.ColumnNames.GroupId, true));
            }

            if (userIds.Count > 0 || groupIds.Count > 0)
            {
                query.Append(")");
            }

            // Only DocType and Catalog scope add an id filter, and each has a matching parameter
            // added further down.
            if (scope == WorkflowRule.ScopeType.DocType)
            {
                query.AppendFormat("  AND [{0}].[{1}] = @docTypeId", coll.es.Source, DocumentMetadata.ColumnNames.DocTypeId);
            }
            else if (scope == WorkflowRule.ScopeType.Catalog)
            {
                query.AppendFormat("  AND [{0}].[{1}] = @catalogId", docTypeQuery.es.Source, DocTypeMetadata.ColumnNames.CatalogId);
            }

            // Field filtering follows the same global or direct choice as the joins added above.
            if (docTypeFieldId.HasValue)
            {
                if (scope == WorkflowRule.ScopeType.Catalog || scope == WorkflowRule.ScopeType.Global)
                {
                    query.AppendFormat("  AND [GlobalField].[{0}] = @docTypeFieldId", DocTypeFieldMetadata.ColumnNames.Id);
                }
                else
                {
                    query.AppendFormat("  AND [{0}].[{1}] = @docTypeFieldId", docTypeFieldQuery.es.Source, DocTypeFieldMetadata.ColumnNames.Id);
                }
                query.Append(
                    GetDocTypeFieldQueryForWorkflow(
                        parms,
                        docTypeFieldEvalType,
                        docTypeFieldId.Value,
                        docTypeFieldValues,
                        docTypeFieldValueType));
                parms.Add("docTypeFieldId", docTypeFieldId.Value);
            }

            // Parameters for the scope ids are added last; their @ names match the text written
            // above.
            if (scope == WorkflowRule.ScopeType.DocType)
            {
                parms.Add("docTypeId", docTypeId.Value);
            }
            else if (scope == WorkflowRule.ScopeType.Catalog)
            {
                parms.Add("catalogId", catalogId.Value);
            }

            return (int)coll.ExecuteScalar(esQueryType.Text, query.ToString(), parms);
        }

        /// <summary>
        /// Counts documents that have at least one WorkQueueDocument row, filtered by assigned user
        /// or group, by scope and by an optional field, and only while the rule is due. Users and
        /// groups are read straight from WorkQueueDocument columns, so no member or
        /// group-membership table is joined.
        /// </summary>
        public static int GetWorkQueueTotalItemsForWorkflow(
            WorkflowRule.ScopeType scope,
            Guid? docTypeId,
            Guid? catalogId,
            WorkflowTrigger.TriggerType.DocTypeFieldEvaluationType docTypeFieldEvalType, Guid? docTypeFieldId, WorkflowRule.DocTypeFieldValueType? docTypeFieldValueType, List<object> docTypeFieldValues,
            List<Guid> userIds, List<Guid> groupIds,
            Guid workflowRuleId, DateTime processDateTime, string scheduleResetIntervalAsDatePart, int scheduleResetMultiplier)
        {
            DocumentCollection coll = new DocumentCollection();
            DocType docTypeQuery = new DocType();
            DocumentField docFieldQuery = new DocumentField();
            DocTypeField docTypeFieldQuery = new DocTypeField();
            WorkQueueDocument wrkQueDocQuery = new WorkQueueDocument();
            WorkQueueDocumentCompletion wrkQueDocComplQuery = new WorkQueueDocumentCompletion();
            WorkflowRuleCompletion wrkRuleCompleteQuery = new WorkflowRuleCompletion();

            System.Text.StringBuilder query = new System.Text.StringBuilder();

            query.AppendFormat("SELECT COUNT(*) FROM [{0}]", coll.es.Source);
            if (scope == WorkflowRule.ScopeType.Catalog)
            {
                query.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", docTypeQuery.es.Source, coll.es.Source, DocumentMetadata.ColumnNames.DocTypeId, DocTypeMetadata.ColumnNames.Id);
            }
            if (docTypeFieldId.HasValue)
            {
                query.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", docTypeFieldQuery.es.Source, coll.es.Source, DocumentMetadata.ColumnNames.DocTypeId, DocTypeFieldMetadata.ColumnNames.DocTypeId);
                if (scope == WorkflowRule.ScopeType.Catalog || scope == WorkflowRule.ScopeType.Global)
                {
                    query.AppendFormat(" INNER JOIN [{0}] AS [GlobalField] ON [{0}].[{1}] = [GlobalField].[{2}]", docTypeFieldQuery.es.Source, DocTypeFieldMetadata.ColumnNames.GlobalDocTypeFieldId, DocTypeFieldMetadata.ColumnNames.Id);
                }
                query.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}] AND [{4}].[{5}] = [{0}].[{6}]", docFieldQuery.es.Source, coll.es.Source, DocumentMetadata.ColumnNames.Id, DocumentFieldMetadata.ColumnNames.DocumentId, docTypeFieldQuery.es.Source, DocTypeFieldMetadata.ColumnNames.Id, DocumentFieldMetadata.ColumnNames.DocTypeFieldId);
            }
            // The inner join keeps only documents that appear in WorkQueueDocument.
            query.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", wrkQueDocQuery.es.Source, coll.es.Source, DocumentMetadata.ColumnNames.Id, WorkQueueDocumentMetadata.ColumnNames.DocumentId);
            // This is the same rule-level completion join as in the approval methods: rows with no
            // document ids for this workflow rule.
            query.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{0}].[{1}] IS NULL AND [{0}].[{2}] IS NULL AND [{0}].[{3}] = @workflowRuleId", wrkRuleCompleteQuery.es.Source, WorkflowRuleCompletionMetadata.ColumnNames.DocumentId, WorkflowRuleCompletionMetadata.ColumnNames.PostScanDocumentId, WorkflowRuleCompletionMetadata.ColumnNames.WorkflowRuleId);
            // The due-time check opens the WHERE here, which is why the user and group group below
            // starts with AND.
            query.AppendFormat(" WHERE ([{0}].[{1}] IS NULL OR ([{0}].[{1}] = @workflowRuleId AND @processDateTime >= DATEADD(\"{2}\", {3}, [{0}].[{4}])))", wrkRuleCompleteQuery.es.Source, WorkflowRuleCompletionMetadata.ColumnNames.WorkflowRuleId, ToSafeDatePart(scheduleResetIntervalAsDatePart), scheduleResetMultiplier, WorkflowRuleCompletionMetadata.ColumnNames.ModifiedUtc);

            esParameters parms = new esParameters();

            if (userIds.Count > 0 || groupIds.Count > 0)
            {
                query.Append("  AND (");
            }
            if (userIds.Count > 0)
            {
                // The user clause reads WorkQueueDocument's UserId column.
                query.Append(GetUserQueryForWorkflow(parms, userIds, wrkQueDocQuery.es.Source, WorkQueueDocumentMetadata.ColumnNames.UserId));
            }

            if (userIds.Count > 0 && groupIds.Count > 0)
            {
                query.Append(" OR ");
            }

            if (groupIds.Count > 0)
            {
                // Work-queue groups are matched on WorkQueueDocument's GroupId column, with false
                // as the last argument.
                query.Append(GetGroupQueryForWorkflow(parms, groupIds, wrkQueDocQuery.es.Source, WorkQueueDocumentMetadata.ColumnNames.GroupId, false));
            }

            if (userIds.Count > 0 || groupIds.Count > 0)
            {
                query.Append(")");
            }

            if (scope == WorkflowRule.ScopeType.DocType)
            {
                query.AppendFormat("  AND [{0}].[{1}] = @docTypeId", coll.es.Source, DocumentMetadata.ColumnNames.DocTypeId);
            }
            else if (scope == WorkflowRule.ScopeType.Catalog)
            {
                query.AppendFormat("  AND [{0}].[{1}] = @catalogId", docTypeQuery.es.Source, DocTypeMetadata.ColumnNames.CatalogId);
            }

            if (docTypeFieldId.HasValue)
            {
                if (scope == WorkflowRule.ScopeType.Catalog || scope == WorkflowRule.ScopeType.Global)
                {
                    query.AppendFormat("  AND [GlobalField].[{0}] = @docTypeFieldId", DocTypeFieldMetadata.ColumnNames.Id);
                }
                else
                {
                    query.AppendFormat("  AND [{0}].[{1}] = @docTypeFieldId", docTypeFieldQuery.es.Source, DocTypeFieldMetadata.ColumnNames.Id);
                }
                query.Append(
                    GetDocTypeFieldQueryForWorkflow(
                        parms,
                        docTypeFieldEvalType,
                        docTypeFieldId.Value,
                        docTypeFieldValues,
                        docTypeFieldValueType));
                parms.Add("docTypeFieldId", docTypeFieldId.Value);
            }

            // Scope parameters are added last, as in the approval methods; each scope requires its
            // nullable id to have a value.
            if (scope == WorkflowRule.ScopeType.DocType)
            {
                parms.Add("docTypeId", docTypeId.Value);
            }
            else if (scope == WorkflowRule.ScopeType.Catalog)
            {
                parms.Add("catalogId", catalogId.Value);
            }
            parms.Add("workflowRuleId", workflowRuleId);
            parms.Add("processDateTime", processDateTime);

            return (int)coll.ExecuteScalar(esQueryType.Text, query.ToString(), parms);
        }

        /// <summary>
        /// Counts documents in work queues without the completion filter. Because no condition is
        /// written unconditionally, the first filter that applies writes the WHERE keyword, and
        /// whereAdded tracks whether it has been written.
        /// </summary>
        public static int CheckWorkQueueTotalItemsForSecondaryWorkflowTrigger(
            WorkflowRule.ScopeType scope,
            Guid? docTypeId,
            Guid? catalogId,
            WorkflowTrigger.TriggerType.DocTypeFieldEvaluationType docTypeFieldEvalType, Guid? docTypeFieldId, WorkflowRule.DocTypeFieldValueType? docTypeFieldValueType, List<object> docTypeFieldValues,
            List<Guid> userIds, List<Guid> groupIds)
        {
            DocumentCollection coll = new DocumentCollection();
            DocType docTypeQuery = new DocType();
            DocumentField docFieldQuery = new DocumentField();
            DocTypeField docTypeFieldQuery = new DocTypeField();
            WorkQueueDocument wrkQueDocQuery = new WorkQueueDocument();
            WorkQueueDocumentCompletion wrkQueDocComplQuery = new WorkQueueDocumentCompletion();

            System.Text.StringBuilder query = new System.Text.StringBuilder();

            query.AppendFormat("SELECT COUNT(*) FROM [{0}]", coll.es.Source);
            if (scope == WorkflowRule.ScopeType.Catalog)
            {
                query.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", docTypeQuery.es.Source, coll.es.Source, DocumentMetadata.ColumnNames.DocTypeId, DocTypeMetadata.ColumnNames.Id);
            }
            if (docTypeFieldId.HasValue)
            {
                query.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", docTypeFieldQuery.es.Source, coll.es.Source, DocumentMetadata.ColumnNames.DocTypeId, DocTypeFieldMetadata.ColumnNames.DocTypeId);
                if (scope == WorkflowRule.ScopeType.Catalog || scope == WorkflowRule.ScopeType.Global)
                {
                    query.AppendFormat(" INNER JOIN [{0}] AS [GlobalField] ON [{0}].[{1}] = [GlobalField].[{2}]", docTypeFieldQuery.es.Source, DocTypeFieldMetadata.ColumnNames.GlobalDocTypeFieldId, DocTypeFieldMetadata.ColumnNames.Id);
                }
                query.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}] AND [{4}].[{5}] = [{0}].[{6}]", docFieldQuery.es.Source, coll.es.Source, DocumentMetadata.ColumnNames.Id, DocumentFieldMetadata.ColumnNames.DocumentId, docTypeFieldQuery.es.Source, DocTypeFieldMetadata.ColumnNames.Id, DocumentFieldMetadata.ColumnNames.DocTypeFieldId);
            }
            query.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", wrkQueDocQuery.es.Source, coll.es.Source, DocumentMetadata.ColumnNames.Id, WorkQueueDocumentMetadata.ColumnNames.DocumentId);

            // whereAdded records whether WHERE has been written. Each filter block writes WHERE if
            // it comes first and AND otherwise. Example: with global scope, no users and no
            // groups, but a field id, the field block comes first and writes " WHERE
            // [GlobalField]...". With no users, no groups, global scope and no field, the query
            // has no WHERE and counts every document row joined to a work-queue row.
            bool whereAdded = false;
            esParameters parms = new esParameters();

            if (userIds.Count > 0 || groupIds.Count > 0)
            {
                if (whereAdded)
                {
                    query.Append("  AND (");
                }
                else
                {
                    query.Append(" WHERE (");
                }
            }
            if (userIds.Count > 0)
            {
                query.Append(GetUserQueryForWorkflow(parms, userIds, wrkQueDocQuery.es.Source, WorkQueueDocumentMetadata.ColumnNames.UserId));
            }

            if (userIds.Count > 0 && groupIds.Count > 0)
            {
                query.Append(" OR ");
            }

            if (groupIds.Count > 0)
            {
                query.Append(GetGroupQueryForWorkflow(parms, groupIds, wrkQueDocQuery.es.Source, WorkQueueDocumentMetadata.ColumnNames.GroupId, false));
            }

            if (userIds.Count > 0 || groupIds.Count > 0)
            {
                query.Append(")");
                // The flag is set after the closing parenthesis so that a scope or field filter
                // that follows is joined with AND.
                whereAdded = true;
            }

            // DocType scope filters on the document's own DocTypeId, written after WHERE or AND
            // depending on the flag.
            if (scope == WorkflowRule.ScopeType.DocType)
            {
                if (whereAdded)
                {
                    query.Append("  AND ");
                }
                else
                {
                    query.Append(" WHERE ");
                }
                query.AppendFormat("[{0}].[{1}] = @docTypeId", coll.es.Source, DocumentMetadata.ColumnNames.DocTypeId);
                whereAdded = true;
            }
            else if (scope == WorkflowRule.ScopeType.Catalog)
            {
                if (whereAdded)
                {
                    query.Append("  AND ");
                }
                else
                {
                    query.Append(" WHERE ");
                }
                query.AppendFormat("[{0}].[{1}] = @catalogId", docTypeQuery.es.Source, DocTypeMetadata.ColumnNames.CatalogId);
                whereAdded = true;
            }

            // The field filter follows the scope filter and writes WHERE itself only when no user,
            // group or scope condition was added before it.
            if (docTypeFieldId.HasValue)
            {
                if (whereAdded)
                {
                    query.Append("  AND ");
                }
                else
                {
                    query.Append(" WHERE ");
                }
                // The GlobalField alias exists only for catalog and global scope, matching the
                // join added above.
                if (scope == WorkflowRule.ScopeType.Catalog || scope == WorkflowRule.ScopeType.Global)
                {
                    query.AppendFormat("[GlobalField].[{0}] = @docTypeFieldId", DocTypeFieldMetadata.ColumnNames.Id);
                }
                else
                {
                    query.AppendFormat("[{0}].[{1}] = @docTypeFieldId", docTypeFieldQuery.es.Source, DocTypeFieldMetadata.ColumnNames.Id);
                }
                query.Append(
                    GetDocTypeFieldQueryForWorkflow(
                        parms,
                        docTypeFieldEvalType,
                        docTypeFieldId.Value,
                        docTypeFieldValues,
                        docTypeFieldValueType));
                parms.Add("docTypeFieldId", docTypeFieldId.Value);
            }

            if (scope == WorkflowRule.ScopeType.DocType)
            {
                parms.Add("docTypeId", docTypeId.Value);
            }
            else if (scope == WorkflowRule.ScopeType.Catalog)
            {
                parms.Add("catalogId", catalogId.Value);
            }

            return (int)coll.ExecuteScalar(esQueryType.Text, query.ToString(), parms);
        }

        /// <summary>
        /// Returns datePart with every character other than ASCII a–z and A–Z removed, so the value
        /// written into the DATEADD text holds only letters. Null and empty input is returned
        /// unchanged. Examples: "day" stays "day", "wk 2" becomes "wk", and "123" becomes an empty
        /// string.
        /// </summary>
        private static string ToSafeDatePart(string datePart)
        {
            if (string.IsNullOrEmpty(datePart))
            {
                return datePart;
            }

            System.Text.StringBuilder safe = new System.Text.StringBuilder();
            foreach (char ch in datePart)
            {
                // Comparing char ranges admits only ASCII letters; char.IsLetter would also let
                // through accented and other Unicode letters.
                if ((ch >= 'a' && ch <= 'z') || (ch >= 'A' && ch <= 'Z'))
                {
                    safe.Append(ch);
                }
            }
            return safe.ToString();
        }
    }
}
