/*
 * Builds raw SQL text and runs it to find documents that qualify for workflow rules by three
 * tests: how long they have sat in a work queue, how long an open signature session has existed,
 * and whether new content was created inside an age window. Each query is assembled the same way:
 * a base table, then joins chosen by rule scope and optional field filter, then WHERE clauses,
 * with values bound by name through one esParameters object. The helpers GetUserQueryForWorkflow,
 * GetGroupQueryForWorkflow and GetDocTypeFieldQueryForWorkflow append SQL fragments and receive
 * that same esParameters object, so anything they add is sent with the final query. Load methods
 * fill this collection one page at a time, while the static Check and IsContent methods return a
 * count or flag for one document.
 */
using System;
using System.Collections.Generic;
using System.Text;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
    public partial class DocumentCollection : esDocumentCollection
    {
        /// <summary>
        /// Fills this collection with one page of documents whose work-queue entry is at least the
        /// given age and that have not been handled by this rule since the reset interval. Scope
        /// decides the extra filter: DocType needs docTypeId and Catalog needs catalogId, because
        /// .Value is read on them below and throws when they are null. Global scope adds neither
        /// filter.
        /// </summary>
        public bool LoadByWorkQueueAgeForWorkflow(WorkflowRule.ScopeType scope, Guid? docTypeId, Guid? catalogId, WorkflowTrigger.TriggerType.DocTypeFieldEvaluationType docTypeFieldEvalType, Guid? docTypeFieldId, WorkflowRule.DocTypeFieldValueType? docTypeFieldValueType, List<object> docTypeFieldValues, List<Guid> userIds, List<Guid> groupIds, Guid workflowRuleId, DateTime processDateTime, int rowStart, int rowEnd, string ageIntervalAsDatePart, int ageMultiplier, string scheduleResetIntervalAsDatePart, int scheduleResetMultiplier)
        {
            // These entity instances are never loaded; they are only used to read their table
            // names through es.Source, so the SQL follows the mapped table names.
            DocType qDocType = new DocType();
            DocumentField qDocumentField = new DocumentField();
            DocTypeField qDocTypeField = new DocTypeField();
            WorkQueueDocument qWorkQueueDoc = new WorkQueueDocument();
            WorkflowRuleCompletion qWorkflowRuleCompletion = new WorkflowRuleCompletion();

            StringBuilder sb = new StringBuilder();
            // The common table expression numbers every matching row so that the outer SELECT can
            // return just rows rowStart to rowEnd.
            sb.Append("WITH [DravobexRowWithStatement] AS (");
            // Numbering is ordered by the document's CreatedUtc, so paging is stable from oldest
            // to newest document. Only the document table's columns are selected, which is what
            // Load expects to map into this collection.
            sb.AppendFormat("SELECT [{0}].*, ROW_NUMBER() OVER (ORDER BY [{0}].[{1}]) AS [AdmRow] FROM [{0}]", es.Source, "CreatedUtc");

            // The DocType join is needed only for catalog scope, because the catalog filter added
            // later reads CatalogId from the doc type table.
            if (scope == WorkflowRule.ScopeType.Catalog)
            {
                sb.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", qDocType.es.Source, es.Source, "DocTypeId", "Id");
            }

            if (docTypeFieldId != null)
            {
                // Joins every field defined for the document's doc type; the filter on
                // @docTypeFieldId added later narrows this to the single field the rule evaluates.
                sb.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", qDocTypeField.es.Source, es.Source, "DocTypeId", "DocTypeId");
                if (scope == WorkflowRule.ScopeType.Catalog || scope == WorkflowRule.ScopeType.Global)
                {
                    // In catalog and global scope the rule names a shared global field, and each
                    // doc type's field points to it through GlobalDocTypeFieldId. Matching on
                    // GlobalField.Id therefore finds the right per-doc-type field across many doc
                    // types.
                    sb.AppendFormat(" INNER JOIN [{0}] AS [GlobalField] ON [{0}].[{1}] = [GlobalField].[{2}]", qDocTypeField.es.Source, "GlobalDocTypeFieldId", "Id");
                }
                // Left outer join, so a document with no stored value for the field still stays in
                // the result, and the field condition appended later decides whether it qualifies.
                sb.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}] AND [{4}].[{5}] = [{0}].[{6}]",
                    qDocumentField.es.Source, es.Source, "Id", "DocumentId", qDocTypeField.es.Source, "Id", "DocTypeFieldId");
            }

            // Inner join, so only documents that currently have a work-queue entry can match. A
            // document with several entries gives one row per entry.
            sb.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", qWorkQueueDoc.es.Source, es.Source, "Id", "DocumentId");
            // The rule id sits in the ON clause rather than in WHERE, so documents with no
            // completion row for this rule survive the join with NULL completion columns.
            sb.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}] AND [{0}].[{4}] = @workflowRuleId", qWorkflowRuleCompletion.es.Source, es.Source, "Id", "DocumentId", "WorkflowRuleId");
            // Age test: with ageIntervalAsDatePart "day", ageMultiplier 3 and processDateTime on
            // the 10th at noon, only entries created on or before the 7th at noon pass. The date
            // part and multiplier go into the SQL text itself rather than being bound as
            // parameters.
            sb.AppendFormat(" WHERE [{0}].[{1}] <= DATEADD(\"{2}\", -{3}, @processDateTime)", qWorkQueueDoc.es.Source, "CreatedUtc", SanitizeDatePart(ageIntervalAsDatePart), ageMultiplier);

            esParameters esParams = new esParameters();
            // The parentheses make the user and group tests one alternative block. Without them,
            // the OR between them would escape the surrounding AND chain. With both lists empty,
            // no user or group restriction is added at all.
            if (userIds.Count > 0 || groupIds.Count > 0) { sb.Append("  AND ("); }
            if (userIds.Count > 0)
            {
                sb.Append(GetUserQueryForWorkflow(esParams, userIds, qWorkQueueDoc.es.Source, "UserId"));
            }
            if (userIds.Count > 0 && groupIds.Count > 0) { sb.Append(" OR "); }
            if (groupIds.Count > 0)
            {
                sb.Append(GetGroupQueryForWorkflow(esParams, groupIds, qWorkQueueDoc.es.Source, "GroupId", false));
            }
            if (userIds.Count > 0 || groupIds.Count > 0) { sb.Append(")"); }

            // A document qualifies if it has never been completed for this rule, or if the reset
            // interval has elapsed since the completion was last modified.
            sb.AppendFormat("  AND ([{0}].[{1}] IS NULL", 
                qWorkflowRuleCompletion.es.Source, "DocumentId");
            // Example: with reset date part "hour", multiplier 24 and ModifiedUtc on the 1st at
            // 08:00, the document becomes eligible again once processDateTime reaches the 2nd at
            // 08:00.
            sb.AppendFormat("   OR ([{0}].[{1}] = @workflowRuleId AND @processDateTime >= DATEADD(\"{2}\", {3}, [{0}].[{4}])))",
                qWorkflowRuleCompletion.es.Source, "WorkflowRuleId", SanitizeDatePart(scheduleResetIntervalAsDatePart), scheduleResetMultiplier, "ModifiedUtc");

            // Only one of these filters applies; Global scope adds neither, so documents of every
            // doc type are considered.
            if (scope == WorkflowRule.ScopeType.DocType)
            {
                sb.AppendFormat("  AND [{0}].[{1}] = @docTypeId",
                    es.Source, "DocTypeId");
            }
            else if (scope == WorkflowRule.ScopeType.Catalog)
            {
                sb.AppendFormat("  AND [{0}].[{1}] = @catalogId",
                    qDocType.es.Source, "CatalogId");
            }

            if (docTypeFieldId != null)
            {
                // Catalog and global scope compare against the joined GlobalField alias, which
                // exists only in those scopes. DocType scope compares the doc type's own field id
                // directly.
                if (scope == WorkflowRule.ScopeType.Catalog || scope == WorkflowRule.ScopeType.Global)
                {
                    sb.AppendFormat("  AND [GlobalField].[{0}] = @docTypeFieldId",
                        "Id");
                }
                else
                {
                    sb.AppendFormat("  AND [{0}].[{1}] = @docTypeFieldId",
                        qDocTypeField.es.Source, "Id");
                }
                // Appends the value comparison for the chosen field and evaluation type,
                // registering any value parameters it needs in esParams.
                sb.Append(GetDocTypeFieldQueryForWorkflow(esParams, docTypeFieldEvalType, docTypeFieldId.Value, docTypeFieldValues, docTypeFieldValueType));
                esParams.Add("docTypeFieldId", docTypeFieldId.Value);
            }
            // BETWEEN is inclusive at both ends: rowStart 1 and rowEnd 50 return the first 50
            // numbered rows.
            sb.Append(") SELECT * FROM [DravobexRowWithStatement] WHERE [AdmRow] BETWEEN @rowStart AND @rowEnd");

            // Parameters are bound by name, so adding them after the SQL text is built is fine.
            // They must match the placeholders the chosen scope placed in the text.
            if (scope == WorkflowRule.ScopeType.DocType)
            {
                esParams.Add("docTypeId", docTypeId.Value);
            }
            else if (scope == WorkflowRule.ScopeType.Catalog)
            {
                esParams.Add("catalogId", catalogId.Value);
            }

            esParams.Add("workflowRuleId", workflowRuleId);
            esParams.Add("processDateTime", processDateTime);
            esParams.Add("rowStart", rowStart);
            esParams.Add("rowEnd", rowEnd);

            // Load replaces this collection's contents with the page found. Its bool result is
            // passed straight back to the caller.
            return Load(esQueryType.Text, sb.ToString(), esParams);
        }

        /// <summary>
        /// Returns how many joined rows match for a single document: work-queue entry old enough,
        /// optional user or group restriction, and optional field condition. A result above zero
        /// means the document meets this trigger. useGlobalField takes the place of scope in
        /// choosing between the GlobalField alias and the doc type field. This method has no
        /// completion or reset check and no paging.
        /// </summary>
        public static int CheckWorkQueueAgeForSecondaryWorkflowTrigger(Guid documentId, WorkflowTrigger.TriggerType.DocTypeFieldEvaluationType docTypeFieldEvalType, Guid? docTypeFieldId, bool useGlobalField, WorkflowRule.DocTypeFieldValueType? docTypeFieldValueType, List<object> docTypeFieldValues, List<Guid> userIds, List<Guid> groupIds, DateTime processDateTime, string ageIntervalAsDatePart, int ageMultiplier)
        {
            DocumentCollection qDocument = new DocumentCollection();
            DocumentField qDocumentField = new DocumentField();
            DocTypeField qDocTypeField = new DocTypeField();
            WorkQueueDocument qWorkQueueDoc = new WorkQueueDocument();

            StringBuilder sb = new StringBuilder();
            // A separate DocumentCollection is created because this method is static and needs an
            // instance to read the table name and run the query.
            sb.AppendFormat("SELECT COUNT(*) FROM [{0}]", qDocument.es.Source);

            if (docTypeFieldId != null)
            {
                sb.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
                    qDocTypeField.es.Source, qDocument.es.Source, "DocTypeId", "DocTypeId");

                // The GlobalField join must be present whenever useGlobalField is true, because
                // the filter below refers to that alias.
                if (useGlobalField)
                {
                    sb.AppendFormat(" INNER JOIN [{0}] AS [GlobalField] ON [{0}].[{1}] = [GlobalField].[{2}]",
                        qDocTypeField.es.Source, "GlobalDocTypeFieldId", "Id");
                }

                sb.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}] AND [{4}].[{5}] = [{0}].[{6}]",
                    qDocumentField.es.Source, qDocument.es.Source, "Id", "DocumentId", qDocTypeField.es.Source, "Id", "DocTypeFieldId");
            }

            sb.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
                qWorkQueueDoc.es.Source, qDocument.es.Source, "Id", "DocumentId");
            // Restricting to one document id makes the count a yes-or-no test for that document;
            // several queue entries or field rows may raise it above one.
            sb.AppendFormat(" WHERE [{0}].[{1}] = @documentId",
                qDocument.es.Source, "Id");

            esParameters esParams = new esParameters();
            if (userIds.Count > 0 || groupIds.Count > 0) { sb.Append("  AND ("); }
            if (userIds.Count > 0)
            {
                sb.Append(GetUserQueryForWorkflow(esParams, userIds, qWorkQueueDoc.es.Source, "UserId"));
            }
            if (userIds.Count > 0 && groupIds.Count > 0) { sb.Append(" OR "); }
            if (groupIds.Count > 0)
            {
                sb.Append(GetGroupQueryForWorkflow(esParams, groupIds, qWorkQueueDoc.es.Source, "GroupId", false));
            }
            if (userIds.Count > 0 || groupIds.Count > 0) { sb.Append(")"); }

            if (docTypeFieldId != null)
            {
                if (useGlobalField)
                {
                    sb.AppendFormat("  AND [GlobalField].[{0}] = @docTypeFieldId", "Id");
                }
                else
                {
                    sb.AppendFormat("  AND [{0}].[{1}] = @docTypeFieldId", qDocTypeField.es.Source, "Id");
                }
                sb.Append(GetDocTypeFieldQueryForWorkflow(esParams, docTypeFieldEvalType, docTypeFieldId.Value, docTypeFieldValues, docTypeFieldValueType));
                esParams.Add("docTypeFieldId", docTypeFieldId.Value);
            }
            // Same age rule as the paged load: the queue entry must be at least ageMultiplier date
            // parts older than processDateTime.
            sb.AppendFormat("  AND [{0}].[{1}] <= DATEADD(\"{2}\", -{3}, @processDateTime)", qWorkQueueDoc.es.Source, "CreatedUtc", SanitizeDatePart(ageIntervalAsDatePart), ageMultiplier);

            esParams.Add("documentId", documentId);
            esParams.Add("processDateTime", processDateTime);

            // COUNT(*) comes back as an int, so the result is cast directly.
            return (int)qDocument.ExecuteScalar(esQueryType.Text, sb.ToString(), esParams);
        }       

        /// <summary>
        /// Same as the work-queue age load, but it measures age from an open signature session
        /// instead of a work-queue entry, and it has no user or group restriction. DocType scope
        /// needs docTypeId and Catalog scope needs catalogId.
        /// </summary>
        public bool LoadBySignatureQueueAgeForWorkflow(WorkflowRule.ScopeType scope, Guid? docTypeId, Guid? catalogId, WorkflowTrigger.TriggerType.DocTypeFieldEvaluationType docTypeFieldEvalType, Guid? docTypeFieldId, WorkflowRule.DocTypeFieldValueType? docTypeFieldValueType, List<object> docTypeFieldValues, List<Guid> userIds, List<Guid> groupIds, Guid workflowRuleId, DateTime processDateTime, int rowStart, int rowEnd, string ageIntervalAsDatePart, int ageMultiplier, string scheduleResetIntervalAsDatePart, int scheduleResetMultiplier)
        {
            DocType qDocType = new DocType();
            DocumentField qDocumentField = new DocumentField();
            DocTypeField qDocTypeField = new DocTypeField();
            SignatureSession qSigSession = new SignatureSession();
            WorkflowRuleCompletion qWorkflowRuleCompletion = new WorkflowRuleCompletion();

            StringBuilder sb = new StringBuilder();
            sb.Append("WITH [DravobexRowWithStatement] AS (");
            sb.AppendFormat("SELECT [{0}].*, ROW_NUMBER() OVER (ORDER BY [{0}].[{1}]) AS [AdmRow] FROM [{0}]", es.Source, "CreatedUtc");

            if (scope == WorkflowRule.ScopeType.Catalog)
            {
                sb.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", qDocType.es.Source, es.Source, "DocTypeId", "Id");
            }

            if (docTypeFieldId != null)
            {
                sb.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", qDocTypeField.es.Source, es.Source, "DocTypeId", "DocTypeId");
                if (scope == WorkflowRule.ScopeType.Catalog || scope == WorkflowRule.ScopeType.Global)
                {
                    sb.AppendFormat(" INNER JOIN [{0}] AS [GlobalField] ON [{0}].[{1}] = [GlobalField].[{2}]", qDocTypeField.es.Source, "GlobalDocTypeFieldId", "Id");
                }
                sb.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}] AND [{4}].[{5}] = [{0}].[{6}]",
                    qDocumentField.es.Source, es.Source, "Id", "DocumentId", qDocTypeField.es.Source, "Id", "DocTypeFieldId");
            }

            // Inner join, so only documents with at least one signature session can match. Each
            // session becomes its own row before numbering.
            sb.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", qSigSession.es.Source, es.Source, "Id", "DocumentId");
            sb.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}] AND [{0}].[{4}] = @workflowRuleId", qWorkflowRuleCompletion.es.Source, es.Source, "Id", "DocumentId", "WorkflowRuleId");
            // Example: with date part "day" and multiplier 2, a session created 2 or more days
            // before processDateTime passes.
            sb.AppendFormat(" WHERE [{0}].[{1}] <= DATEADD(\"{2}\", -{3}, @processDateTime)", qSigSession.es.Source, "CreatedUtc", SanitizeDatePart(ageIntervalAsDatePart), ageMultiplier);
            // Complete = 0 keeps only sessions not yet completed, so finished signature work never
            // triggers the rule.
            sb.AppendFormat("  AND [{0}].[{1}] = 0",
                qSigSession.es.Source, "Complete");

            esParameters esParams = new esParameters();
            // Same completion and reset window as the work-queue load: either never completed for
            // this rule, or reset time reached since ModifiedUtc.
            sb.AppendFormat("  AND ([{0}].[{1}] IS NULL", qWorkflowRuleCompletion.es.Source, "DocumentId");
            sb.AppendFormat("   OR ([{0}].[{1}] = @workflowRuleId AND @processDateTime >= DATEADD(\"{2}\", {3}, [{0}].[{4}])))", qWorkflowRuleCompletion.es.Source, "WorkflowRuleId", SanitizeDatePart(scheduleResetIntervalAsDatePart), scheduleResetMultiplier, "ModifiedUtc");

            if (scope == WorkflowRule.ScopeType.DocType)
            {
                sb.AppendFormat("  AND [{0}].[{1}] = @docTypeId",
                    es.Source, "DocTypeId");
            }
            else if (scope == WorkflowRule.ScopeType.Catalog)
            {
                sb.AppendFormat("  AND [{0}].[{1}] = @catalogId",
                    qDocType.es.Source, "CatalogId");
            }

            if (docTypeFieldId != null)
            {
                if (scope == WorkflowRule.ScopeType.Catalog || scope == WorkflowRule.ScopeType.Global)
                {
                    sb.AppendFormat("  AND [GlobalField].[{0}] = @docTypeFieldId",
                        "Id");
                }
                else
                {
                    sb.AppendFormat("  AND [{0}].[{1}] = @docTypeFieldId",
                        qDocTypeField.es.Source, "Id");
                }
                sb.Append(GetDocTypeFieldQueryForWorkflow(esParams, docTypeFieldEvalType, docTypeFieldId.Value, docTypeFieldValues, docTypeFieldValueType));
                esParams.Add("docTypeFieldId", docTypeFieldId.Value);
            }
            sb.Append(") SELECT * FROM [DravobexRowWithStatement] WHERE [AdmRow] BETWEEN @rowStart AND @rowEnd");

            if (scope == WorkflowRule.ScopeType.DocType)
            {
                esParams.Add("docTypeId", docTypeId.Value);
            }
            else if (scope == WorkflowRule.ScopeType.Catalog)
            {
                esParams.Add("catalogId", catalogId.Value);
            }

            esParams.Add("workflowRuleId", workflowRuleId);
            esParams.Add("processDateTime", processDateTime);
            esParams.Add("rowStart", rowStart);
            esParams.Add("rowEnd", rowEnd);

            // The result is one page of documents ordered by document CreatedUtc, loaded into this
            // collection.
            return Load(esQueryType.Text, sb.ToString(), esParams);
        }

        /// <summary>
        /// Counts matching rows for one document that has an open signature session at least the
        /// given age, with the optional field condition. A result above zero means the trigger is
        /// met.
        /// </summary>
        public static int CheckSignatureQueueAgeForSecondaryWorkflowTrigger(Guid documentId, WorkflowTrigger.TriggerType.DocTypeFieldEvaluationType docTypeFieldEvalType, Guid? docTypeFieldId, bool useGlobalField, WorkflowRule.DocTypeFieldValueType? docTypeFieldValueType, List<object> docTypeFieldValues, List<Guid> userIds, List<Guid> groupIds, DateTime processDateTime, string ageIntervalAsDatePart, int ageMultiplier)
        {
            DocumentCollection qDocument = new DocumentCollection();
            DocumentField qDocumentField = new DocumentField();
            DocTypeField qDocTypeField = new DocTypeField();
            SignatureSession qSigSession = new SignatureSession();

            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("SELECT COUNT(*) FROM [{0}]", qDocument.es.Source);

            if (docTypeFieldId != null)
            {
                sb.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
                    qDocTypeField.es.Source, qDocument.es.Source, "DocTypeId", "DocTypeId");

                if (useGlobalField)
                {
                    sb.AppendFormat(" INNER JOIN [{0}] AS [GlobalField] ON [{0}].[{1}] = [GlobalField].[{2}]",
                        qDocTypeField.es.Source, "GlobalDocTypeFieldId", "Id");
                }

                sb.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}] AND [{4}].[{5}] = [{0}].[{6}]",
                    qDocumentField.es.Source, qDocument.es.Source, "Id", "DocumentId", qDocTypeField.es.Source, "Id", "DocTypeFieldId");
            }

            sb.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
                qSigSession.es.Source, qDocument.es.Source, "Id", "DocumentId");
            sb.AppendFormat(" WHERE [{0}].[{1}] = @documentId",
                qDocument.es.Source, "Id");

            esParameters esParams = new esParameters();
            // The field filter is added before the age test here; all clauses are joined with AND,
            // so their order does not change the result.
            if (docTypeFieldId != null)
            {
                if (useGlobalField)
                {
                    sb.AppendFormat("  AND [GlobalField].[{0}] = @docTypeFieldId", "Id");
                }
                else
                {
                    sb.AppendFormat("  AND [{0}].[{1}] = @docTypeFieldId", qDocTypeField.es.Source, "Id");
                }
                sb.Append(GetDocTypeFieldQueryForWorkflow(esParams, docTypeFieldEvalType, docTypeFieldId.Value, docTypeFieldValues, docTypeFieldValueType));
                esParams.Add("docTypeFieldId", docTypeFieldId.Value);
            }
            // Both the age and Complete = 0 tests apply to the joined signature session, so one
            // old, open session is enough for the count to be above zero.
            sb.AppendFormat("  AND [{0}].[{1}] <= DATEADD(\"{2}\", -{3}, @processDateTime)", qSigSession.es.Source, "CreatedUtc", SanitizeDatePart(ageIntervalAsDatePart), ageMultiplier);
            sb.AppendFormat("  AND [{0}].[{1}] = 0",
                qSigSession.es.Source, "Complete");

            esParams.Add("documentId", documentId);
            esParams.Add("processDateTime", processDateTime);

            // COUNT(*) is returned as an int.
            return (int)qDocument.ExecuteScalar(esQueryType.Text, sb.ToString(), esParams);
        }

        /// <summary>
        /// Returns true only when a cleared completion exists for this rule and no document in
        /// scope was created within the age window. When no cleared completion exists, it returns
        /// false, and it also deletes the rule's completions if new content is found. Example:
        /// cleared count 0 with a recent document found deletes the completions and returns false;
        /// cleared count 2 with nothing found returns true.
        /// </summary>
        public static bool WorkflowEntityLacksNewContent(WorkflowRule.ScopeType scope, Guid? docTypeId, Guid? catalogId, WorkflowTrigger.TriggerType.DocTypeFieldEvaluationType docTypeFieldEvalType, Guid? docTypeFieldId, WorkflowRule.DocTypeFieldValueType? docTypeFieldValueType, List<object> docTypeFieldValues, Guid workflowRuleId, DateTime processDateTime, string ageIntervalAsDatePart, int ageMultiplier, string scheduleResetIntervalAsDatePart, int scheduleResetMultiplier)
        {
            DocumentCollection qDocumentCollection = new DocumentCollection();
            DocType qDocType = new DocType();
            DocumentField qDocumentField = new DocumentField();
            DocTypeField qDocTypeField = new DocTypeField();
            WorkflowRuleCompletion qWorkflowRuleCompletion = new WorkflowRuleCompletion();

            // Computed before the content query; only its count above zero is used.
            bool hasClearedWorkflowRuleCompletion = WorkflowRuleCompletionCollection.CheckForClearedWorkflowRuleCompletion(workflowRuleId, processDateTime, scheduleResetIntervalAsDatePart, scheduleResetMultiplier) > 0;

            StringBuilder sb = new StringBuilder();
            // TOP 1 with the ORDER BY below fetches at most the newest qualifying document,
            // because only whether one exists matters.
            sb.AppendFormat("SELECT TOP 1 [{0}].* FROM [{0}]", qDocumentCollection.es.Source);

            if (scope == WorkflowRule.ScopeType.Catalog)
            {
                sb.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", qDocType.es.Source, qDocumentCollection.es.Source, "DocTypeId", "Id");
            }

            if (docTypeFieldId != null)
            {
                sb.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", qDocTypeField.es.Source, qDocumentCollection.es.Source, "DocTypeId", "DocTypeId");
                if (scope == WorkflowRule.ScopeType.Catalog || scope == WorkflowRule.ScopeType.Global)
                {
                    sb.AppendFormat(" INNER JOIN [{0}] AS [GlobalField] ON [{0}].[{1}] = [GlobalField].[{2}]", qDocTypeField.es.Source, "GlobalDocTypeFieldId", "Id");
                }
                sb.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}] AND [{4}].[{5}] = [{0}].[{6}]",
                    qDocumentField.es.Source, qDocumentCollection.es.Source, "Id", "DocumentId", qDocTypeField.es.Source, "Id", "DocTypeFieldId");
            }

            // Uses >= rather than <=: here the document itself must be created within the last
            // ageMultiplier date parts, meaning new content, instead of being at least that old.
            sb.AppendFormat(" WHERE [{0}].[{1}] >= DATEADD(\"{2}\", -{3}, @processDateTime)", qDocumentCollection.es.Source, "CreatedUtc", SanitizeDatePart(ageIntervalAsDatePart), ageMultiplier);

            if (scope == WorkflowRule.ScopeType.DocType)
            {
                sb.AppendFormat("  AND [{0}].[{1}] = @docTypeId",
                    qDocumentCollection.es.Source, "DocTypeId");
            }
            else if (scope == WorkflowRule.ScopeType.Catalog)
            {
                sb.AppendFormat("  AND [{0}].[{1}] = @catalogId",
                    qDocType.es.Source, "CatalogId");
            }

            esParameters esParams = new esParameters();
            if (docTypeFieldId != null)
            {
                if (scope == WorkflowRule.ScopeType.Catalog || scope == WorkflowRule.ScopeType.Global)
                {
                    sb.AppendFormat("  AND [GlobalField].[{0}] = @docTypeFieldId",
                        "Id");
                }
                else
                {
                    sb.AppendFormat("  AND [{0}].[{1}] = @docTypeFieldId",
                        qDocTypeField.es.Source, "Id");
                }
                sb.Append(GetDocTypeFieldQueryForWorkflow(esParams, docTypeFieldEvalType, docTypeFieldId.Value, docTypeFieldValues, docTypeFieldValueType));
                esParams.Add("docTypeFieldId", docTypeFieldId.Value);
            }
            // The newest document sorts first, so TOP 1 picks it.
            sb.AppendFormat(" ORDER BY [{0}].[{1}] DESC", qDocumentCollection.es.Source, "CreatedUtc");

            if (scope == WorkflowRule.ScopeType.DocType)
            {
                esParams.Add("docTypeId", docTypeId.Value);
            }
            else if (scope == WorkflowRule.ScopeType.Catalog)
            {
                esParams.Add("catalogId", catalogId.Value);
            }

            esParams.Add("workflowRuleId", workflowRuleId);
            esParams.Add("processDateTime", processDateTime);

            // Load returns false when no row comes back, so hasNoNewContent is true exactly when
            // no recent document matched.
            bool hasNoNewContent = !qDocumentCollection.Load(esQueryType.Text, sb.ToString(), esParams);

            // Without a cleared completion the result is always false. Finding new content in that
            // state removes every completion for this rule through DeleteByWorkflowRuleId.
            if (!hasClearedWorkflowRuleCompletion)
            {
                if (!hasNoNewContent)
                {
                    WorkflowRuleCompletionCollection.DeleteByWorkflowRuleId(workflowRuleId);
                }
                return false;
            }
            else
            {
                // With a cleared completion, the rule reports true only when nothing new was
                // created in the window.
                return hasNoNewContent;
            }            
        }

        /// <summary>
        /// Tells whether one document was created within the last ageMultiplier date parts before
        /// processDateTime and, when a field id is given, meets the field condition. useGlobalField
        /// chooses the GlobalField alias or the doc type field, as in the secondary trigger checks.
        /// </summary>
        public static bool IsContentNewContent(Guid documentId, WorkflowTrigger.TriggerType.DocTypeFieldEvaluationType docTypeFieldEvalType, Guid? docTypeFieldId, bool useGlobalField, WorkflowRule.DocTypeFieldValueType? docTypeFieldValueType, List<object> docTypeFieldValues, DateTime processDateTime, string ageIntervalAsDatePart, int ageMultiplier)
        {
            DocumentCollection qDocument = new DocumentCollection();
            DocumentField qDocumentField = new DocumentField();
            DocTypeField qDocTypeField = new DocTypeField();

            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("SELECT COUNT(*) FROM [{0}]", qDocument.es.Source);

            if (docTypeFieldId != null)
            {
                sb.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
                    qDocTypeField.es.Source, qDocument.es.Source, "DocTypeId", "DocTypeId");

                if (useGlobalField)
                {
                    sb.AppendFormat(" INNER JOIN [{0}] AS [GlobalField] ON [{0}].[{1}] = [GlobalField].[{2}]",
                        qDocTypeField.es.Source, "GlobalDocTypeFieldId", "Id");
                }

                sb.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}] AND [{4}].[{5}] = [{0}].[{6}]",
                    qDocumentField.es.Source, qDocument.es.Source, "Id", "DocumentId", qDocTypeField.es.Source, "Id", "DocTypeFieldId");
            }

            sb.AppendFormat(" WHERE [{0}].[{1}] = @documentId",
                qDocument.es.Source, "Id");

            esParameters esParams = new esParameters();
            if (docTypeFieldId != null)
            {
                if (useGlobalField)
                {
                    sb.AppendFormat("  AND [GlobalField].[{0}] = @docTypeFieldId", "Id");
                }
                else
                {
                    sb.AppendFormat("  AND [{0}].[{1}] = @docTypeFieldId", qDocTypeField.es.Source, "Id");
                }
                sb.Append(GetDocTypeFieldQueryForWorkflow(esParams, docTypeFieldEvalType, docTypeFieldId.Value, docTypeFieldValues, docTypeFieldValueType));
                esParams.Add("docTypeFieldId", docTypeFieldId.Value);
            }
            // Example: with date part "hour", multiplier 6 and processDateTime at 18:00, a
            // document created at 12:00 or later the same day counts as new.
            sb.AppendFormat("  AND [{0}].[{1}] >= DATEADD(\"{2}\", -{3}, @processDateTime)", qDocument.es.Source, "CreatedUtc", SanitizeDatePart(ageIntervalAsDatePart), ageMultiplier);

            esParams.Add("documentId", documentId);
            esParams.Add("processDateTime", processDateTime);

            // Any count above zero means true, so several matching field rows give the same answer
            // as one.
            return (int)qDocument.ExecuteScalar(esQueryType.Text, sb.ToString(), esParams) > 0;
        }

        /// <summary>
        /// Forwards every argument to the overload that takes one more bool, always passing false
        /// for it.
        /// </summary>
        public bool LoadForContentQueryWorkflow(WorkflowRule.ScopeType scope, Guid? docTypeId, Guid? catalogId, WorkflowTrigger.TriggerType.DocTypeFieldEvaluationType docTypeFieldEvalType, Guid? docTypeFieldId, WorkflowRule.DocTypeFieldValueType? docTypeFieldValueType, List<object> docTypeFieldValues, Guid workflowRuleId, DateTime processDateTime, int rowStart, int rowEnd, string scheduleResetIntervalAsDatePart, int scheduleResetMultiplier, WorkflowTrigger.TriggerType.ContentQueryReturnType returnType, List<string> fileExtensions)
        {
            return LoadForContentQueryWorkflow(scope, docTypeId, catalogId, docTypeFieldEvalType, docTypeFieldId, docTypeFieldValueType, docTypeFieldValues, workflowRuleId, processDateTime, rowStart, rowEnd, scheduleResetIntervalAsDatePart, scheduleResetMultiplier, returnType, fileExtensions, false);
        }
    }
}
