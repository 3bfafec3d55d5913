/*
 * Builds SQL Server SELECT statements over documents, their field values, doc types, packet
 * templates and workflow completion records, and runs them through EntitySpaces Load or
 * ExecuteScalar with named parameters. The instance Load methods fill this collection with one
 * page of rows: the query sits in a CTE that numbers rows with ROW_NUMBER, and the outer SELECT
 * keeps AdmRow between @rowStart and @rowEnd. The static methods return a count or a yes/no for a
 * single document or packet. Table names come from the es.Source of entity objects constructed for
 * that purpose. In each method, the clauses that add an @name to the SQL and the calls that add
 * that parameter test the same conditions, so each named parameter gets a value.
 */
using System;
using System.Text;
using System.Collections.Generic;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
    public partial class DocumentCollection : esDocumentCollection, System.Collections.Generic.IEnumerable<Document>
    {
        /// <summary>
        /// Loads one page of documents whose value for the chosen field was last modified at least
        /// ageMultiplier units of ageIntervalAsDatePart before processDateTime. A document also
        /// needs either no completion row for workflowRuleId or one old enough for the schedule
        /// reset to have passed. Rows are numbered by the field value's ModifiedUtc in ascending
        /// order, so the oldest values come first. Returns the result of Load.
        /// </summary>
        public bool LoadByDocumentFieldAgeForWorkflow(WorkflowRule.ScopeType scope, Guid? docTypeId, Guid? catalogId, Guid docTypeFieldId, WorkflowTrigger.TriggerType.DocTypeFieldEvaluationType docTypeFieldEvalType, WorkflowRule.DocTypeFieldValueType? docTypeFieldValueType, List<object> docTypeFieldValues, Guid workflowRuleId, DateTime processDateTime, int rowStart, int rowEnd, string ageIntervalAsDatePart, int ageMultiplier, string scheduleResetIntervalAsDatePart, int scheduleResetMultiplier)
        {
            // These instances are only used to read their es.Source table names when building the
            // SQL text.
            DocType docType = new DocType();
            DocumentField documentField = new DocumentField();
            DocTypeField docTypeField = new DocTypeField();
            WorkflowRuleCompletion workflowRuleCompletion = new WorkflowRuleCompletion();

            StringBuilder sqlBuilder = new StringBuilder();
            // The CTE is needed because SQL Server does not allow ROW_NUMBER in the WHERE clause
            // of the same SELECT, so paging is applied in the outer query on AdmRow.
            sqlBuilder.Append("WITH [DravobexRowWithStatement] AS (");
            // Only the document table's columns plus AdmRow are projected, so Load fills Document
            // entities. The ORDER BY uses the left-joined field value's ModifiedUtc.
            sqlBuilder.AppendFormat("SELECT [{0}].*, ROW_NUMBER() OVER (ORDER BY [{1}].[{2}]) AS [AdmRow] FROM [{0}]", this.es.Source, documentField.es.Source, "ModifiedUtc");
            if (scope == WorkflowRule.ScopeType.Catalog)
            {
                // DocType is joined only for Catalog scope, because only the CatalogId filter
                // added further down needs it.
                sqlBuilder.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", docType.es.Source, this.es.Source, "DocTypeId", "Id");
            }
            // This pairs each document with every DocTypeField of its doc type. The docTypeFieldId
            // filter at the end of the WHERE clause narrows it to one field.
            sqlBuilder.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", docTypeField.es.Source, this.es.Source, "DocTypeId", "DocTypeId");
            if (scope == WorkflowRule.ScopeType.Catalog || scope == WorkflowRule.ScopeType.Global)
            {
                // For Catalog and Global scope, docTypeFieldId names a global field. This
                // self-join links each doc-type field to its parent through GlobalDocTypeFieldId,
                // so the filter can compare against the global id. DocType scope compares
                // docTypeFieldId with the field's own Id instead.
                sqlBuilder.AppendFormat(" INNER JOIN [{0}] AS [GlobalField] ON [{0}].[{1}] = [GlobalField].[{2}]", docTypeField.es.Source, "GlobalDocTypeFieldId", "Id");
            }
            // This is a LEFT join, but the age test in WHERE compares DocumentField.ModifiedUtc. A
            // NULL there is never <= a date, so documents with no stored value for the field are
            // dropped.
            sqlBuilder.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}] AND [{4}].[{5}] = [{0}].[{6}]", documentField.es.Source, this.es.Source, "Id", "DocumentId", docTypeField.es.Source, "Id", "DocTypeFieldId");
            // The rule id is in the ON clause, so completions for other rules do not match. A
            // document this rule has never completed gets NULL columns, and the IS NULL branch
            // below accepts it.
            sqlBuilder.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}] AND [{0}].[{4}] = @workflowRuleId", workflowRuleCompletion.es.Source, this.es.Source, "Id", "DocumentId", "WorkflowRuleId");
            // The multiplier is written into the SQL text and negated. With "day" and 30, the
            // cutoff is processDateTime minus 30 days: a value modified 31 days earlier qualifies
            // and one modified 29 days earlier does not. The datepart comes from ToSafeDatePart.
            sqlBuilder.AppendFormat(" WHERE [{0}].[{1}] <= DATEADD(\"{2}\", -{3}, @processDateTime)", documentField.es.Source, "ModifiedUtc", ToSafeDatePart(ageIntervalAsDatePart), ageMultiplier);
            sqlBuilder.AppendFormat("  AND ([{0}].[{1}] IS NULL", workflowRuleCompletion.es.Source, "DocumentId");
            // A completed document becomes eligible again once processDateTime reaches the
            // completion's ModifiedUtc plus scheduleResetMultiplier units. For example, with
            // "week" and 2, a completion modified 14 days before processDateTime lets the document
            // through again.
            sqlBuilder.AppendFormat("   OR ([{0}].[{1}] = @workflowRuleId AND @processDateTime >= DATEADD(\"{2}\", {3}, [{0}].[{4}])))", workflowRuleCompletion.es.Source, "WorkflowRuleId", ToSafeDatePart(scheduleResetIntervalAsDatePart), scheduleResetMultiplier, "ModifiedUtc");
            // Global scope adds no doc type or catalog filter, so it covers documents of every doc
            // type.
            if (scope == WorkflowRule.ScopeType.DocType)
            {
                sqlBuilder.AppendFormat("  AND [{0}].[{1}] = @docTypeId", this.es.Source, "DocTypeId");
            }
            else if (scope == WorkflowRule.ScopeType.Catalog)
            {
                sqlBuilder.AppendFormat("  AND [{0}].[{1}] = @catalogId", docType.es.Source, "CatalogId");
            }
            if (scope == WorkflowRule.ScopeType.Catalog || scope == WorkflowRule.ScopeType.Global)
            {
                sqlBuilder.AppendFormat("  AND [GlobalField].[{0}] = @docTypeFieldId", "Id");
            }
            else
            {
                sqlBuilder.AppendFormat("  AND [{0}].[{1}] = @docTypeFieldId", docTypeField.es.Source, "Id");
            }
            // The parameter set is created before the field-value fragment is built, because
            // GetDocTypeFieldQueryForWorkflow receives it together with the values it compares
            // against.
            esParameters esParams = new esParameters();
            // The value predicate is appended only for Selected evaluation. Other evaluation types
            // filter on field age alone.
            if (docTypeFieldEvalType == WorkflowTrigger.TriggerType.DocTypeFieldEvaluationType.Selected)
            {
                sqlBuilder.Append(GetDocTypeFieldQueryForWorkflow(esParams, docTypeFieldEvalType, docTypeFieldId, docTypeFieldValues, docTypeFieldValueType));
            }
            // BETWEEN is inclusive, so rowStart 1 and rowEnd 50 returns the first 50 rows, and 51
            // to 100 returns the next page.
            sqlBuilder.Append(") SELECT * FROM [DravobexRowWithStatement] WHERE [AdmRow] BETWEEN @rowStart AND @rowEnd");
            esParams.Add("docTypeFieldId", docTypeFieldId);
            if (scope == WorkflowRule.ScopeType.DocType)
            {
                // The scope acts as a precondition: DocType scope needs a non-null docTypeId and
                // Catalog scope a non-null catalogId, otherwise .Value throws
                // InvalidOperationException before any query runs.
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
            return this.Load(esQueryType.SQL, sqlBuilder.ToString(), esParams);
        }
        /// <summary>
        /// Counts whether one document meets the same field-age and optional field-value test as
        /// the paged load. It applies no scope, completion or schedule-reset filter. useGlobalField
        /// decides whether docTypeFieldId is compared with the global parent field or with the
        /// doc-type field itself. A result of 0 means the trigger does not apply.
        /// </summary>
        public static int CheckDocumentFieldAgeForSecondaryWorkflowTrigger(
          Guid documentId, 
          Guid docTypeFieldId, 
          bool useGlobalField, 
          WorkflowTrigger.TriggerType.DocTypeFieldEvaluationType docTypeFieldEvalType, 
          WorkflowRule.DocTypeFieldValueType? docTypeFieldValueType,
          List<object> docTypeFieldValues,
          DateTime processDateTime,
          string ageIntervalAsDatePart, 
          int ageMultiplier)
        {
            // This collection supplies the documents table name and also executes the scalar
            // query.
            DocumentCollection docs = new DocumentCollection();
            DocumentField docField = new DocumentField();
            DocTypeField docTypeField = new DocTypeField();
            WorkflowRuleCompletion workflowRuleCompletion = new WorkflowRuleCompletion();

            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.AppendFormat("SELECT COUNT(*) FROM [{0}]", docs.es.Source);
            sqlBuilder.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", docTypeField.es.Source, docs.es.Source, "DocTypeId", "DocTypeId");
            if (useGlobalField)
            {
                sqlBuilder.AppendFormat(" INNER JOIN [{0}] AS [GlobalField] ON [{0}].[{1}] = [GlobalField].[{2}]", docTypeField.es.Source, "GlobalDocTypeFieldId", "Id");
            }
            // As in the paged load, the LEFT join combined with the ModifiedUtc comparison gives a
            // count of 0 when the document has no stored value for the field.
            sqlBuilder.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}] AND [{4}].[{5}] = [{0}].[{6}]", docField.es.Source, docs.es.Source, "Id", "DocumentId", docTypeField.es.Source, "Id", "DocTypeFieldId");
            sqlBuilder.AppendFormat(" WHERE [{0}].[{1}] = @documentId", docs.es.Source, "Id");
            sqlBuilder.AppendFormat("  AND [{0}].[{1}] <= DATEADD(\"{2}\", -{3}, @processDateTime)", docField.es.Source, "ModifiedUtc", ToSafeDatePart(ageIntervalAsDatePart), ageMultiplier);
            if (useGlobalField)
            {
                sqlBuilder.AppendFormat("  AND [GlobalField].[{0}] = @docTypeFieldId", "Id");
            }
            else
            {
                sqlBuilder.AppendFormat("  AND [{0}].[{1}] = @docTypeFieldId", docTypeField.es.Source, "Id");
            }
            esParameters esParams = new esParameters();
            // The extra value predicate is appended only for Selected evaluation, matching the
            // paged load.
            if (docTypeFieldEvalType == WorkflowTrigger.TriggerType.DocTypeFieldEvaluationType.Selected)
            {
                sqlBuilder.Append(GetDocTypeFieldQueryForWorkflow(esParams, docTypeFieldEvalType, docTypeFieldId, docTypeFieldValues, docTypeFieldValueType));
            }
            esParams.Add("documentId", documentId);
            esParams.Add("docTypeFieldId", docTypeFieldId);
            esParams.Add("processDateTime", processDateTime);
            // SQL Server returns COUNT(*) as int, so the boxed scalar is unboxed directly to int.
            return (int)docs.ExecuteScalar(esQueryType.SQL, sqlBuilder.ToString(), esParams);
        }
        /// <summary>
        /// Loads one page of packets for a template. A packet is a distinct non-empty key field
        /// value shared by documents whose doc types are required for the template. A packet is
        /// kept when the number of distinct required doc types present with that key equals
        /// (Complete) or differs from (Incomplete) the template's total required count. It also
        /// needs no completion for this rule and key value, or a completion old enough for the
        /// reset to have passed. Each row carries the key value as SpecialBinder plus AdmRow, not
        /// Document columns.
        /// </summary>
        public bool LoadByPacketCompletionForWorkflow(Guid packetTemplateId, WorkflowTrigger.TriggerType.PacketCompletionType completionType, WorkflowTrigger.TriggerType.DocTypeFieldEvaluationType docTypeFieldEvalType, Guid? docTypeFieldId, WorkflowRule.DocTypeFieldValueType? docTypeFieldValueType, List<object> docTypeFieldValues, Guid workflowRuleId, DateTime processDateTime, int rowStart, int rowEnd, string scheduleResetIntervalAsDatePart, int scheduleResetMultiplier)
        {
            DocType docType = new DocType();
            PacketTemplate packetTemplate = new PacketTemplate();
            PacketTemplateDocType packetTemplateDocType = new PacketTemplateDocType();
            DocTypeField docTypeField = new DocTypeField();
            DocumentField documentField = new DocumentField();
            WorkflowRulePacketCompletion workflowRulePacketCompletion = new WorkflowRulePacketCompletion();

            PacketTemplate masterPacketTemplate = new PacketTemplate();
            // The master template is loaded first because the choice of key column depends on its
            // key field's MultiLineText flag. Calling .Value needs that flag to be non-null.
            masterPacketTemplate.LoadByPrimaryKey(packetTemplateId);

            // Multi-line key fields keep their value in MemoFieldText and others in
            // IndexFieldText. The chosen column is used both as SpecialBinder and in the key
            // comparisons.
            string packetTemplateKeyFieldValueColumn = masterPacketTemplate.UpToDocTypeFieldByKeyDocTypeFieldId.MultiLineText.Value
                ? DocumentField.ColumnNames.MemoFieldText
                : DocumentField.ColumnNames.IndexFieldText;

            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.Append("WITH [DravobexRowWithStatement] AS (");
            // Packets are numbered by their key value, so pages come out in key order.
            sqlBuilder.AppendFormat(" SELECT [{0}].*, ROW_NUMBER() OVER (ORDER BY [{0}].[SpecialBinder]) AS [AdmRow] FROM (", this.es.Source);
            // DISTINCT reduces the many documents that share a key value to one row per packet.
            sqlBuilder.AppendFormat(" SELECT DISTINCT [MasterKeyDocumentField].[{0}] AS [SpecialBinder] FROM [{1}]", packetTemplateKeyFieldValueColumn, this.es.Source);
            sqlBuilder.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", docType.es.Source, this.es.Source, "DocTypeId", "Id");
            sqlBuilder.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", packetTemplateDocType.es.Source, this.es.Source, "DocTypeId", packetTemplateDocType.es.Source, "DocTypeId");
            sqlBuilder.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", packetTemplate.es.Source, packetTemplateDocType.es.Source, "PacketTemplateId", packetTemplate.es.Source, "Id");
            // GlobalKeyDocTypeField is the template's key field. KeyDocTypeField matches every
            // doc-type field derived from it, so each document's own copy of the key field can be
            // found.
            sqlBuilder.AppendFormat(" INNER JOIN [{0}] AS [GlobalKeyDocTypeField] ON [{1}].[{2}] = [GlobalKeyDocTypeField].[{3}]", docTypeField.es.Source, packetTemplate.es.Source, "KeyDocTypeFieldId", "Id");
            sqlBuilder.AppendFormat(" INNER JOIN [{0}] AS [KeyDocTypeField] ON [GlobalKeyDocTypeField].[{1}] = [KeyDocTypeField].[{2}]", docTypeField.es.Source, "Id", "GlobalDocTypeFieldId");
            // Documents whose IndexFieldText key is an empty string are left out, so blank keys
            // never form a packet.
            sqlBuilder.AppendFormat(" INNER JOIN [{0}] AS [MasterKeyDocumentField] ON [KeyDocTypeField].[{1}] = [MasterKeyDocumentField].[{2}] AND [{3}].[{4}] = [MasterKeyDocumentField].[{5}] AND [MasterKeyDocumentField].[{6}] != ''", documentField.es.Source, "Id", "DocTypeFieldId", this.es.Source, "Id", "DocumentId", "IndexFieldText");

            if (docTypeFieldId.HasValue)
            {
                // The optional field test applies to a field of the template's primary doc type,
                // and only when that field's Id equals @docTypeFieldId.
                sqlBuilder.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}] AND [{0}].[{4}] = @docTypeFieldId", docTypeField.es.Source, packetTemplate.es.Source, "PrimaryDocTypeId", "DocTypeId", "Id");
                sqlBuilder.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}] AND [{4}].[{5}] = [{0}].[{6}]", documentField.es.Source, docTypeField.es.Source, "Id", "DocTypeFieldId", this.es.Source, "Id", "DocumentId");
            }

            // Packet completions are matched on template, key value and rule together, so
            // completing one packet does not hide other packets of the same template.
            sqlBuilder.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}] AND [MasterKeyDocumentField].[{4}] = [{0}].[{5}] AND [{0}].[{6}] = @workflowRuleId", workflowRulePacketCompletion.es.Source, packetTemplate.es.Source, "Id", "PacketTemplateId", packetTemplateKeyFieldValueColumn, "PacketTemplateKeyFieldValue", "WorkflowRuleId");

            esParameters esParams = new esParameters();
            sqlBuilder.AppendFormat(" WHERE [{0}].[{1}] = @packetTemplateId", packetTemplate.es.Source, "Id");
            // Only documents whose doc type is required for completion can supply a packet key.
            sqlBuilder.AppendFormat("  AND [{0}].[{1}] = 1", packetTemplateDocType.es.Source, "RequiredForCompletion");

            if (docTypeFieldId.HasValue)
            {
                // The fragment and @docTypeFieldId are added only when a field id is given, the
                // same condition that added the two joins above.
                sqlBuilder.AppendFormat(GetDocTypeFieldQueryForWorkflow(esParams, docTypeFieldEvalType, docTypeFieldId.Value, docTypeFieldValues, docTypeFieldValueType));
                esParams.Add("docTypeFieldId", docTypeFieldId.Value);
            }

            // This correlated subquery counts the distinct required template doc types that have
            // at least one document carrying the same key value as the outer row.
            sqlBuilder.Append("  AND (");
            sqlBuilder.AppendFormat("SELECT COUNT(DISTINCT [{0}].[{1}]) FROM [{2}]", packetTemplateDocType.es.Source, "Id", packetTemplate.es.Source);
            sqlBuilder.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", packetTemplateDocType.es.Source, packetTemplate.es.Source, "Id", packetTemplateDocType.es.Source, "PacketTemplateId");
            sqlBuilder.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", this.es.Source, packetTemplateDocType.es.Source, "DocTypeId", this.es.Source, "DocTypeId");
            sqlBuilder.AppendFormat(" INNER JOIN [{0}] AS [GlobalKeyDocTypeField] ON [{1}].[{2}] = [GlobalKeyDocTypeField].[{3}]", docTypeField.es.Source, packetTemplate.es.Source, "KeyDocTypeFieldId", "Id");
            sqlBuilder.AppendFormat(" INNER JOIN [{0}] AS [KeyDocTypeField] ON [GlobalKeyDocTypeField].[{1}] = [KeyDocTypeField].[{2}]", docTypeField.es.Source, "Id", "GlobalDocTypeFieldId");
            sqlBuilder.AppendFormat(" INNER JOIN [{0}] AS [KeyDocumentField] ON [KeyDocTypeField].[{1}] = [KeyDocumentField].[{2}] AND [{3}].[{4}] = [KeyDocumentField].[{5}]", documentField.es.Source, "Id", "DocTypeFieldId", this.es.Source, "Id", "DocumentId");
            sqlBuilder.AppendFormat(" WHERE [{0}].[{1}] = @packetTemplateId", packetTemplate.es.Source, "Id");
            sqlBuilder.AppendFormat("  AND [KeyDocumentField].[{0}] = [MasterKeyDocumentField].[{0}]", packetTemplateKeyFieldValueColumn);
            sqlBuilder.AppendFormat("  AND [{0}].[{1}] = 1", packetTemplateDocType.es.Source, "RequiredForCompletion");

            if (completionType == WorkflowTrigger.TriggerType.PacketCompletionType.Complete)
            {
                // For example, if a template requires 3 doc types and key "X" has documents of
                // only 2 of them, then 2 != 3. The packet matches Incomplete and not Complete.
                sqlBuilder.Append("  ) = (");
            }
            else if (completionType == WorkflowTrigger.TriggerType.PacketCompletionType.Incomplete)
            {
                sqlBuilder.Append("  ) != (");
            }

            // The right-hand side is the total number of required doc-type entries for the
            // template.
            sqlBuilder.AppendFormat("SELECT COUNT([{0}].[{1}]) FROM [{2}]", packetTemplateDocType.es.Source, "Id", packetTemplate.es.Source);
            sqlBuilder.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", packetTemplateDocType.es.Source, packetTemplate.es.Source, "Id", packetTemplateDocType.es.Source, "PacketTemplateId");
            sqlBuilder.AppendFormat(" WHERE [{0}].[{1}] = @packetTemplateId", packetTemplate.es.Source, "Id");
            sqlBuilder.AppendFormat(" AND [{0}].[{1}] = 1", packetTemplateDocType.es.Source, "RequiredForCompletion");

            sqlBuilder.Append("  )");
            sqlBuilder.AppendFormat("  AND ([{0}].[{1}] IS NULL", workflowRulePacketCompletion.es.Source, "PacketTemplateId");
            // This uses the same reset rule as the document-age load, here keyed by packet
            // completion records.
            sqlBuilder.AppendFormat("   OR ([{0}].[{1}] = @workflowRuleId AND @processDateTime >= DATEADD(\"{2}\", {3}, [{0}].[{4}])))", workflowRulePacketCompletion.es.Source, "WorkflowRuleId", ToSafeDatePart(scheduleResetIntervalAsDatePart), scheduleResetMultiplier, "ModifiedUtc");
            // The derived table is aliased with the documents table name so the outer [name].*
            // projection resolves to its columns.
            sqlBuilder.AppendFormat(" ) AS [{0}]", this.es.Source);
            sqlBuilder.Append(") SELECT * FROM [DravobexRowWithStatement] WHERE [AdmRow] BETWEEN @rowStart AND @rowEnd");

            esParams.Add("packetTemplateId", packetTemplateId);
            esParams.Add("workflowRuleId", workflowRuleId);
            esParams.Add("processDateTime", processDateTime);
            esParams.Add("rowStart", rowStart);
            esParams.Add("rowEnd", rowEnd);
            return this.Load(esQueryType.SQL, sqlBuilder.ToString(), esParams);
        }

        /// <summary>
        /// Checks whether the packet that contains documentId is complete or incomplete. The
        /// packet's key value is read from that document, and the count of required doc types
        /// present with that key is compared to the template's required total. SELECT 1 WHERE
        /// produces a row only when the comparison holds, and any non-null scalar is read as true.
        /// </summary>
        public static bool CheckPacketCompletionForSecondaryWorkflowTrigger(Guid documentId, Guid packetTemplateId, WorkflowTrigger.TriggerType.PacketCompletionType completionType)
        {
            DocumentCollection docs = new DocumentCollection();
            DocType docType = new DocType();
            PacketTemplate packetTemplate = new PacketTemplate();
            PacketTemplateDocType packetTemplateDocType = new PacketTemplateDocType();
            DocTypeField docTypeField = new DocTypeField();
            DocumentField documentField = new DocumentField();

            PacketTemplate masterPacketTemplate = new PacketTemplate();
            masterPacketTemplate.LoadByPrimaryKey(packetTemplateId);

            // The key column is chosen from the master template's key field in the same way as in
            // the paged packet load.
            string packetTemplateKeyFieldValueColumn = masterPacketTemplate.UpToDocTypeFieldByKeyDocTypeFieldId.MultiLineText.Value
                ? DocumentField.ColumnNames.MemoFieldText
                : DocumentField.ColumnNames.IndexFieldText;

            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.Append("SELECT 1 WHERE (");
            // The left-hand count is the number of distinct required template doc types that have
            // a document carrying the same key value as documentId.
            sqlBuilder.AppendFormat("SELECT COUNT(DISTINCT [{0}].[{1}]) FROM [{2}]", packetTemplateDocType.es.Source, "Id", docs.es.Source);
            sqlBuilder.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", docType.es.Source, docs.es.Source, "DocTypeId", docType.es.Source, "Id");
            sqlBuilder.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", packetTemplateDocType.es.Source, docType.es.Source, "Id", packetTemplateDocType.es.Source, "DocTypeId");
            sqlBuilder.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", packetTemplate.es.Source, packetTemplateDocType.es.Source, "PacketTemplateId", packetTemplate.es.Source, "Id");
            sqlBuilder.AppendFormat(" INNER JOIN [{0}] AS [GlobalKeyDocTypeField] ON [{1}].[{2}] = [GlobalKeyDocTypeField].[{3}]", docTypeField.es.Source, packetTemplate.es.Source, "KeyDocTypeFieldId", "Id");
            sqlBuilder.AppendFormat(" INNER JOIN [{0}] AS [KeyDocTypeField] ON [GlobalKeyDocTypeField].[{1}] = [KeyDocTypeField].[{2}]", docTypeField.es.Source, "Id", "GlobalDocTypeFieldId");
            sqlBuilder.AppendFormat(" INNER JOIN [{0}] AS [KeyDocumentField] ON [KeyDocTypeField].[{1}] = [KeyDocumentField].[{2}] AND [{3}].[{4}] = [KeyDocumentField].[{5}]", documentField.es.Source, "Id", "DocTypeFieldId", docs.es.Source, "Id", "DocumentId");
            sqlBuilder.AppendFormat(" WHERE [{0}].[{1}] = @packetTemplateId", packetTemplate.es.Source, "Id");
            sqlBuilder.AppendFormat("  AND [{0}].[{1}] = 1", packetTemplateDocType.es.Source, "RequiredForCompletion");
            sqlBuilder.AppendFormat("  AND [KeyDocumentField].[{0}] = (", packetTemplateKeyFieldValueColumn);
            // This scalar subquery reads the key value stored on documentId for the key field. It
            // refers to the outer GlobalKeyDocTypeField, so it is evaluated per outer row.
            sqlBuilder.AppendFormat("   SELECT [{0}].[{1}] FROM [{0}]", documentField.es.Source, packetTemplateKeyFieldValueColumn);
            sqlBuilder.AppendFormat("   INNER JOIN [{0}] AS [KeyDocTypeField] ON [GlobalKeyDocTypeField].[{1}] = [KeyDocTypeField].[{2}]", docTypeField.es.Source, "Id", "GlobalDocTypeFieldId");
            sqlBuilder.AppendFormat("   INNER JOIN [{0}] AS [KeyDocumentField] ON [KeyDocTypeField].[{1}] = [KeyDocumentField].[{2}] AND [KeyDocumentField].[{3}] = @documentId", documentField.es.Source, "Id", "DocTypeFieldId", "DocumentId");
            sqlBuilder.AppendFormat("   WHERE [{0}].[{1}] = @documentId", documentField.es.Source, "DocumentId");
            sqlBuilder.AppendFormat("    AND [{0}].[{1}] = [KeyDocTypeField].[{2}]", documentField.es.Source, "DocTypeFieldId", "Id");
            sqlBuilder.Append("  )");

            if (completionType == WorkflowTrigger.TriggerType.PacketCompletionType.Complete)
            {
                // Complete requires the counts to be equal, and Incomplete requires them to
                // differ.
                sqlBuilder.Append(") = (");
            }
            else if (completionType == WorkflowTrigger.TriggerType.PacketCompletionType.Incomplete)
            {
                sqlBuilder.Append(") != (");
            }

            // This gives the total number of required doc-type entries for the template, the same
            // count used by the paged packet load.
            sqlBuilder.AppendFormat("SELECT COUNT([{0}].[{1}]) FROM [{2}]", packetTemplateDocType.es.Source, "Id", packetTemplate.es.Source);
            sqlBuilder.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", packetTemplateDocType.es.Source, packetTemplate.es.Source, "Id", packetTemplateDocType.es.Source, "PacketTemplateId");
            sqlBuilder.AppendFormat(" WHERE [{0}].[{1}] = @packetTemplateId", packetTemplate.es.Source, "Id");
            sqlBuilder.AppendFormat(" AND [{0}].[{1}] = 1", packetTemplateDocType.es.Source, "RequiredForCompletion");
            sqlBuilder.Append(")");

            esParameters esParams = new esParameters();
            esParams.Add("packetTemplateId", packetTemplateId);
            esParams.Add("documentId", documentId);
            var results = docs.ExecuteScalar(esQueryType.SQL, sqlBuilder.ToString(), esParams);
            return results != null;
        }

        /// <summary>
        /// Returns true when at least one document in the template's packet with key value
        /// packetTemplateKeyValue passes the field-value fragment for a field of the template's
        /// primary doc type. docTypeFieldId must be non-null, because .Value is read
        /// unconditionally.
        /// </summary>
        public static bool PacketPassesDocTypeFieldEvaluation(Guid packetTemplateId, string packetTemplateKeyValue, WorkflowTrigger.TriggerType.DocTypeFieldEvaluationType docTypeFieldEvalType, Guid? docTypeFieldId, WorkflowRule.DocTypeFieldValueType? docTypeFieldValueType, List<object> docTypeFieldValues)
        {
            DocumentCollection docs = new DocumentCollection();
            DocType docType = new DocType();
            PacketTemplate packetTemplate = new PacketTemplate();
            PacketTemplateDocType packetTemplateDocType = new PacketTemplateDocType();
            DocTypeField docTypeField = new DocTypeField();
            DocumentField documentField = new DocumentField();

            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.AppendFormat(" SELECT COUNT([{0}].[{1}]) FROM [{0}]", docs.es.Source, "Id");
            sqlBuilder.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", docType.es.Source, docs.es.Source, "DocTypeId", "Id");
            sqlBuilder.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", packetTemplateDocType.es.Source, docs.es.Source, "DocTypeId", packetTemplateDocType.es.Source, "DocTypeId");
            sqlBuilder.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", packetTemplate.es.Source, packetTemplateDocType.es.Source, "PacketTemplateId", packetTemplate.es.Source, "Id");
            sqlBuilder.AppendFormat(" INNER JOIN [{0}] AS [GlobalKeyDocTypeField] ON [{1}].[{2}] = [GlobalKeyDocTypeField].[{3}]", docTypeField.es.Source, packetTemplate.es.Source, "KeyDocTypeFieldId", "Id");
            sqlBuilder.AppendFormat(" INNER JOIN [{0}] AS [KeyDocTypeField] ON [GlobalKeyDocTypeField].[{1}] = [KeyDocTypeField].[{2}]", docTypeField.es.Source, "Id", "GlobalDocTypeFieldId");
            sqlBuilder.AppendFormat(" INNER JOIN [{0}] AS [MasterKeyDocumentField] ON [KeyDocTypeField].[{1}] = [MasterKeyDocumentField].[{2}] AND [{3}].[{4}] = [MasterKeyDocumentField].[{5}]", documentField.es.Source, "Id", "DocTypeFieldId", docs.es.Source, "Id", "DocumentId");
            // The field is taken from the template's primary doc type and must have Id
            // @docTypeFieldId. The LEFT join then picks up each document's stored value for it, if
            // any.
            sqlBuilder.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}] AND [{0}].[{4}] = @docTypeFieldId", docTypeField.es.Source, packetTemplate.es.Source, "PrimaryDocTypeId", "DocTypeId", "Id");
            sqlBuilder.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}] AND [{4}].[{5}] = [{0}].[{6}]", documentField.es.Source, docTypeField.es.Source, "Id", "DocTypeFieldId", docs.es.Source, "Id", "DocumentId");

            esParameters esParams = new esParameters();
            sqlBuilder.AppendFormat(" WHERE [{0}].[{1}] = @packetTemplateId", packetTemplate.es.Source, "Id");
            // The key is compared against IndexFieldText, whatever the key field's MultiLineText
            // flag is.
            sqlBuilder.AppendFormat(" AND [MasterKeyDocumentField].[{0}] = @packetTemplateKeyValue", DocumentField.ColumnNames.IndexFieldText);
            // The fragment is appended with no evaluation-type check, so it always takes part
            // here.
            sqlBuilder.AppendFormat(GetDocTypeFieldQueryForWorkflow(esParams, docTypeFieldEvalType, docTypeFieldId.Value, docTypeFieldValues, docTypeFieldValueType));
            esParams.Add("docTypeFieldId", docTypeFieldId.Value);
            esParams.Add("packetTemplateId", packetTemplateId);
            esParams.Add("packetTemplateKeyValue", packetTemplateKeyValue);
            int results = (int)docs.ExecuteScalar(esQueryType.SQL, sqlBuilder.ToString(), esParams);
            return results > 0;
        }

        /// <summary>
        /// Loads every distinct document in the packet, optionally limited to one doc type, with no
        /// row limit.
        /// </summary>
        public bool LoadByPacket(Packet packet, Guid? docTypeId)
        {
            return LoadByPacketCore(packet, docTypeId, null, null);
        }

        /// <summary>
        /// With exactDocumentId, at most 1 row is loaded: that document, if it belongs to the
        /// packet and has the given doc type. Without it, the first 2 documents of that doc type
        /// are loaded.
        /// </summary>
        internal bool LoadApprovalSignaturePacketDocuments(Packet packet, Guid docTypeId, Guid? exactDocumentId)
        {
            return LoadByPacketCore(packet, docTypeId, exactDocumentId.HasValue ? 1 : 2, exactDocumentId);
        }

        /// <summary>
        /// Finds documents whose key field value equals the packet's stored key value for its
        /// template. The optional doc type, row cap and exact document filters each add a clause
        /// and a parameter under the same HasValue test.
        /// </summary>
        private bool LoadByPacketCore(Packet packet, Guid? docTypeId, int? maximumRows, Guid? exactDocumentId)
        {
            PacketTemplate packetTemplate = new PacketTemplate();
            PacketTemplateDocType packetTemplateDocType = new PacketTemplateDocType();
            DocType docType = new DocType();
            DocTypeField docTypeField = new DocTypeField();
            DocumentField documentField = new DocumentField();

            // The key column comes from the packet's template's key field. The chain reads the
            // template and that field through the parent properties, and MultiLineText must be
            // non-null.
            string packetTemplateKeyFieldValueColumn = packet.UpToPacketTemplateByPacketTemplateId.UpToDocTypeFieldByKeyDocTypeFieldId.MultiLineText.Value
                ? DocumentField.ColumnNames.MemoFieldText
                : DocumentField.ColumnNames.IndexFieldText;

            StringBuilder sqlBuilder = new StringBuilder();
            // DISTINCT removes any repeated document rows the joins produce, so each document is
            // loaded once.
            sqlBuilder.Append("SELECT DISTINCT ");
            if (maximumRows.HasValue)
            {
                // The row cap is passed as a parameter in parentheses rather than written into the
                // SQL text.
                sqlBuilder.Append("TOP (@maximumRows) ");
            }
            sqlBuilder.AppendFormat("[{0}].* FROM [{0}]", this.es.Source);
            sqlBuilder.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", docType.es.Source, this.es.Source, "DocTypeId", docType.es.Source, "Id");
            sqlBuilder.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", packetTemplateDocType.es.Source, docType.es.Source, "Id", packetTemplateDocType.es.Source, "DocTypeId");
            sqlBuilder.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", packetTemplate.es.Source, packetTemplateDocType.es.Source, "PacketTemplateId", packetTemplate.es.Source, "Id");
            sqlBuilder.AppendFormat(" INNER JOIN [{0}] AS [GlobalKeyDocTypeField] ON [{1}].[{2}] = [GlobalKeyDocTypeField].[{3}]", docTypeField.es.Source, packetTemplate.es.Source, "KeyDocTypeFieldId", "Id");
            sqlBuilder.AppendFormat(" INNER JOIN [{0}] AS [KeyDocTypeField] ON [GlobalKeyDocTypeField].[{1}] = [KeyDocTypeField].[{2}]", docTypeField.es.Source, "Id", "GlobalDocTypeFieldId");
            sqlBuilder.AppendFormat(" INNER JOIN [{0}] AS [KeyDocumentField] ON [KeyDocTypeField].[{1}] = [KeyDocumentField].[{2}] AND [{3}].[{4}] = [KeyDocumentField].[{5}]", documentField.es.Source, "Id", "DocTypeFieldId", this.es.Source, "Id", "DocumentId");
            sqlBuilder.AppendFormat(" WHERE [{0}].[{1}] = @packetTemplateId", packetTemplate.es.Source, "Id");
            // The comparison uses the column matching the key field's type, so multi-line keys are
            // matched on MemoFieldText.
            sqlBuilder.AppendFormat("  AND [KeyDocumentField].[{0}] = @packetTemplateKeyFieldValue", packetTemplateKeyFieldValueColumn);
            if (docTypeId.HasValue)
            {
                sqlBuilder.AppendFormat("  AND [{0}].[{1}] = @docTypeId", this.es.Source, "DocTypeId");
            }
            if (exactDocumentId.HasValue)
            {
                sqlBuilder.AppendFormat(" AND [{0}].[{1}] = @exactDocumentId", this.es.Source, "Id");
            }

            esParameters esParams = new esParameters();
            esParams.Add("packetTemplateId", packet.PacketTemplateId);
            // The packet's key value and template id supply the two parameters present in every
            // variant of this query.
            esParams.Add("packetTemplateKeyFieldValue", packet.PacketTemplateKeyFieldValue);
            if (docTypeId.HasValue)
            {
                esParams.Add("docTypeId", docTypeId);
            }
            if (maximumRows.HasValue)
            {
                esParams.Add("maximumRows", maximumRows.Value);
            }
            if (exactDocumentId.HasValue)
            {
                esParams.Add("exactDocumentId", exactDocumentId.Value);
            }

            return this.Load(esQueryType.SQL, sqlBuilder.ToString(), esParams);
        }
    }
}
