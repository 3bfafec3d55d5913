/*
 * Finds the documents that workflow rules should act on by building SQL Server text and running it
 * through the EntitySpaces `Load` or `ExecuteScalar` calls. Each check has two forms: a paged
 * loader that fills this collection with rows numbered 1..N by `ROW_NUMBER()` and kept between
 * `@rowStart` and `@rowEnd`, and a static count for a single document that returns how many rows
 * match. The loaders for the primary trigger also join `WorkflowRuleCompletion`. They skip a
 * document the rule already handled until the schedule-reset interval has passed since that
 * completion row's `ModifiedUtc`. Table names come from each entity's `es.Source`, and values go
 * in as named parameters. Date-part words cannot be parameters inside `DATEADD`, so they pass
 * through `SanitizeDatePart` and are spliced into the text.
 */
using System;
using System.Collections.Generic;
using System.Text;

// Entity Spaces
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
  public partial class DocumentCollection : esDocumentCollection
  {
    #region Class Specific Code for Collection Classes

    /// <summary>
    /// Builds one CTE over documents, optionally filtered by doc type or catalog, by a document
    /// field test, by file extension and by the rule's other required triggers. It then loads the
    /// requested page into this collection and returns the result of `Load`. Joins are added only
    /// when a later filter needs them, so the JOIN and WHERE sections are driven by the same flags.
    /// </summary>
    internal bool LoadForContentQueryWorkflow(WorkflowRule.ScopeType scope, Guid? docTypeId, Guid? catalogId,
                                              WorkflowTrigger.TriggerType.DocTypeFieldEvaluationType docTypeFieldEvalType, Guid? docTypeFieldId, WorkflowRule.DocTypeFieldValueType? docTypeFieldValueType, List<object> docTypeFieldValues,
                                              Guid workflowRuleId, DateTime processDateTime, int rowStart, int rowEnd,
                                              string scheduleResetIntervalAsDatePart, int scheduleResetMultiplier,
                                              WorkflowTrigger.TriggerType.ContentQueryReturnType returnType,
                                              List<string> fileExtensions, bool filterRequiredFields)
    {
      // These entity instances are created only to read their `es.Source` table names for the SQL
      // text.
      var documentS = new DocumentS();
      var docType = new DocType();
      var documentField = new DocumentField();
      var docTypeField = new DocTypeField();
      var workflowRuleCompletion = new WorkflowRuleCompletion();

      // `Newest` forces the window to rows 1..1 and sorts by `CreatedUtc` descending, so exactly
      // the most recently created document is returned whatever page was requested. Other return
      // types keep the caller's rows in ascending creation order; for example, rows 51..100 is the
      // second page of 50.
      var sortDir = "ASC";
      if (returnType == WorkflowTrigger.TriggerType.ContentQueryReturnType.Newest)
      { // newest
        rowStart = 1;
        rowEnd = 1;
        sortDir = "DESC";
      }

      var sql = new StringBuilder();
      sql.Append("WITH [DravobexRowWithStatement] AS (");
      // `AdmRow` is the 1-based row number that the outer `SELECT` uses for paging; it is computed
      // after all WHERE filters.
      sql.AppendFormat("SELECT [{0}].*, ROW_NUMBER() OVER (ORDER BY [{0}].[{1}] {2}) AS [AdmRow] FROM [{0}]", this.es.Source, "CreatedUtc", sortDir);

      // The `DocumentS` join is needed for `CurrentDocName` in the extension filter and for
      // `CatalogId` in the catalog filter.
      if (fileExtensions.Count > 0 || scope == WorkflowRule.ScopeType.Catalog)
      {
        sql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", documentS.es.Source, es.Source, "Id", "DocumentId");
      }

      // For a field test, each document is joined to its doc type's field definitions, and the
      // field itself is picked later by `@docTypeFieldId`.
      if (docTypeFieldId.HasValue)
      {
        sql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", docTypeField.es.Source, es.Source, "DocTypeId", "DocTypeId");

        // At catalog or global scope the rule names a global field, so each type-specific field is
        // joined to its global parent and the filter is applied to that parent's `Id`.
        if (scope == WorkflowRule.ScopeType.Catalog || scope == WorkflowRule.ScopeType.Global)
          sql.AppendFormat(" INNER JOIN [{0}] AS [GlobalField] ON [{0}].[{1}] = [GlobalField].[{2}]", docTypeField.es.Source,
                           "GlobalDocTypeFieldId", "Id");

        // This is a left join, so a document with no stored value for the field still yields a row
        // with NULL field columns; a "lacks value" style test depends on that.
        sql.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}] AND [{4}].[{5}] = [{0}].[{6}]",
                         documentField.es.Source, docTypeField.es.Source, "Id", "DocTypeFieldId",
                         es.Source, "Id", "DocumentId");
      }

      if (returnType == WorkflowTrigger.TriggerType.ContentQueryReturnType.Newest)
      {
        // In `Newest` mode the completion join is not tied to a document. Any completion row for
        // this rule counts, so the newest document is offered only if the rule never completed or
        // its reset interval has passed.
        sql.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{0}].[{1}] = @workflowRuleId", workflowRuleCompletion.es.Source, "WorkflowRuleId");

        sql.AppendFormat(" WHERE ([{0}].[{1}] IS NULL", workflowRuleCompletion.es.Source, "WorkflowRuleId");
        // For example, with date part "hour" and multiplier 24, a completion modified at time M
        // blocks the rule until `@processDateTime` reaches M plus 24 hours.
        sql.AppendFormat("   OR @processDateTime >= DATEADD(\"{2}\", {3}, [{0}].[{4}]))",
                         workflowRuleCompletion.es.Source, "WorkflowRuleId",
                         SanitizeDatePart(scheduleResetIntervalAsDatePart), scheduleResetMultiplier, "ModifiedUtc");
      }
      else
      {
        // In the other modes completion is tracked per document: a document passes if it has no
        // completion row for this rule or its own reset interval has passed.
        sql.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}] AND [{0}].[{4}] = @workflowRuleId",
                         workflowRuleCompletion.es.Source, es.Source, "Id", "DocumentId",
                         "WorkflowRuleId");

        sql.AppendFormat(" WHERE ([{0}].[{1}] IS NULL", workflowRuleCompletion.es.Source, "DocumentId");
        sql.AppendFormat("   OR ([{0}].[{1}] = @workflowRuleId AND @processDateTime >= DATEADD(\"{2}\", {3}, [{0}].[{4}])))",
                         workflowRuleCompletion.es.Source, "WorkflowRuleId",
                         SanitizeDatePart(scheduleResetIntervalAsDatePart), scheduleResetMultiplier, "ModifiedUtc");
      }

      // Global scope adds no scope filter. The `docTypeId` and `catalogId` parameters are added
      // further down under the same scope conditions.
      if (scope == WorkflowRule.ScopeType.DocType)
      {
        sql.AppendFormat("  AND [{0}].[{1}] = @docTypeId", es.Source, "DocTypeId");
      }
      else if (scope == WorkflowRule.ScopeType.Catalog)
      {
        sql.AppendFormat("  AND [{0}].[{1}] = @catalogId", documentS.es.Source, "CatalogId");
      }

      EntitySpaces.Interfaces.esParameters parameters = new EntitySpaces.Interfaces.esParameters();

      if (docTypeFieldId.HasValue)
      {
        // This mirrors the join choice above: the global alias exists only at catalog or global
        // scope.
        if (scope == WorkflowRule.ScopeType.Catalog || scope == WorkflowRule.ScopeType.Global)
          sql.AppendFormat("  AND [GlobalField].[{0}] = @docTypeFieldId", "Id");
        else
          sql.AppendFormat("  AND [{0}].[{1}] = @docTypeFieldId", docTypeField.es.Source, "Id");
        // The field comparison comes from `GetDocTypeFieldQueryForWorkflow`. It gets the same
        // parameter collection, so any parameters it needs end up in the one query.
        sql.Append(GetDocTypeFieldQueryForWorkflow(parameters, docTypeFieldEvalType, docTypeFieldId.Value, docTypeFieldValues, docTypeFieldValueType));
        parameters.Add("docTypeFieldId", docTypeFieldId.Value);
      }

      // The extensions are ORed inside one parenthesised group, so a document matches if its name
      // ends with any of them.
      if (fileExtensions.Count > 0)
      {
        sql.Append("  AND (");
        for (int i = 0; i < fileExtensions.Count; i++)
        {
          if (i > 0)
            sql.Append(" OR");
          // An indexed name gives each extension its own parameters, for example `fileExtLen0` and
          // `fileExt0`, then `fileExtLen1` and `fileExt1`.
          string extLenParameter = "fileExtLen" + i.ToString();
          string extParameter = "fileExt" + i.ToString();
          // `RIGHT` takes as many trailing characters as the extension is long. For ".pdf",
          // `@fileExtLen0` is 4 and the last four characters of `CurrentDocName` must equal
          // ".pdf".
          sql.AppendFormat(" RIGHT([{0}].[{1}], @{2}) = @{3}",
                           documentS.es.Source, "CurrentDocName", extLenParameter, extParameter);
          parameters.Add(extLenParameter, fileExtensions[i].Length);
          parameters.Add(extParameter, fileExtensions[i]);
        }
        sql.Append(")");
      }

      if (filterRequiredFields)
      {
        // Required-field filtering applies only when every matching document is returned, not in
        // `Newest` mode. It is appended while the CTE's WHERE is still open.
        if (returnType == WorkflowTrigger.TriggerType.ContentQueryReturnType.All)
        {
          AppendRequiredWorkflowFields(sql, parameters, workflowRuleId);
        }
      }

      // `BETWEEN` is inclusive at both ends, so rows 1..1 returns one row.
      sql.Append(") SELECT * FROM [DravobexRowWithStatement] WHERE [AdmRow] BETWEEN @rowStart AND @rowEnd");

      // DocType scope requires `docTypeId` and Catalog scope requires `catalogId`. `.Value` throws
      // `InvalidOperationException` if the matching one is null.
      if (scope == WorkflowRule.ScopeType.DocType)
      {
        parameters.Add("docTypeId", docTypeId.Value);
      }
      else if (scope == WorkflowRule.ScopeType.Catalog)
      {
        parameters.Add("catalogId", catalogId.Value);
      }

      parameters.Add("workflowRuleId", workflowRuleId);
      parameters.Add("processDateTime", processDateTime);
      parameters.Add("rowStart", rowStart);
      parameters.Add("rowEnd", rowEnd);

      // `Load` fills this collection with the page's rows, including the extra `AdmRow` column,
      // and its boolean result is returned unchanged.
      return this.Load(EntitySpaces.Interfaces.esQueryType.SQL, sql.ToString(), parameters);
    }

    /// <summary>
    /// Counts how many times one document matches the content query's field and extension
    /// conditions, for a secondary trigger. It uses the shared builder with an empty parameter
    /// prefix, so the names match the unprefixed `docTypeFieldId` and `fileExt` parameters.
    /// </summary>
    public static int CheckForContentQuerySecondaryWorkflowTrigger(Guid documentId,
                                                              WorkflowTrigger.TriggerType.DocTypeFieldEvaluationType docTypeFieldEvalType, Guid? docTypeFieldId, bool useGlobalField, WorkflowRule.DocTypeFieldValueType? docTypeFieldValueType, List<object> docTypeFieldValues,
                                                              List<string> fileExtensions)
    {
      EntitySpaces.Interfaces.esParameters parameters = new EntitySpaces.Interfaces.esParameters();
      string sql = BuildContentQuerySecondaryWorkflowSql(
        documentId, docTypeFieldEvalType, docTypeFieldId, useGlobalField, docTypeFieldValueType,
        docTypeFieldValues, fileExtensions, parameters, "");

      // With a document id the builder emits `SELECT COUNT(*)`, so the scalar is an int; zero
      // means the document does not qualify.
      return (int)new DocumentCollection()
        .ExecuteScalar(EntitySpaces.Interfaces.esQueryType.SQL, sql, parameters);
    }

    /// <summary>
    /// Narrows the content query to documents that also satisfy each of the rule's other triggers,
    /// but only for rules whose triggers are combined with AND. Rules that cannot be loaded, that
    /// use another boolean, or that have no primary trigger leave the SQL unchanged.
    /// </summary>
    private static void AppendRequiredWorkflowFields(StringBuilder sql, EntitySpaces.Interfaces.esParameters parameters, Guid ruleId)
    {
      WorkflowRule rule = new WorkflowRule();

      if (!rule.LoadByPrimaryKey(ruleId)) return;

      // With OR logic the primary trigger alone decides, so the other triggers must not restrict
      // the result.
      if (rule.TriggerBoolean != WorkflowRule.BooleanType.AND.ToString() ||
          !rule.PrimaryWorkflowRuleTriggerId.HasValue)
        return;
      
      var requiredFieldIndex = 0;
      foreach (WorkflowRuleTrigger candidateTrigger in rule.WorkflowRuleTriggerCollectionByWorkflowRuleId)
      {
        // The primary trigger is the one already expressed by the caller's query, so it is
        // skipped.
        if (candidateTrigger.Id == rule.PrimaryWorkflowRuleTriggerId) continue;

        var activeCandidateTriggerType = candidateTrigger.UpToWorkflowTriggerByWorkflowTriggerId.ActiveTriggerType;
        // Each trigger type gets a distinct prefix for its parameter names, `requiredField0`,
        // `requiredField1` and so on. The index advances even when no query comes back, so
        // prefixes never repeat.
        var requiredFieldCandidateQuery = activeCandidateTriggerType.BuildRequiredFieldCandidateQuery(
          parameters, "requiredField" + requiredFieldIndex++.ToString());

        // A null result means that trigger type adds no document restriction.
        if (requiredFieldCandidateQuery == null) continue;

        // The table is named here by the literal `[Document]`. The candidate query must return a
        // single column of document ids to work inside `IN`.
        sql.Append(" AND [Document].[Id] IN (").Append(requiredFieldCandidateQuery).Append(")");
      }
    }

    /// <summary>
    /// Builds the field and extension check for documents. With a document id it produces a COUNT
    /// for that document. Without one it produces a SELECT of matching document ids that can be
    /// placed inside an IN clause. `prefix` is put in front of the `docTypeFieldId` and extension
    /// parameter names, so several of these fragments can share one parameter collection.
    /// </summary>
    internal static string BuildContentQuerySecondaryWorkflowSql(Guid? documentId,
      WorkflowTrigger.TriggerType.DocTypeFieldEvaluationType docTypeFieldEvalType, Guid? docTypeFieldId, bool useGlobalField,
      WorkflowRule.DocTypeFieldValueType? docTypeFieldValueType, List<object> docTypeFieldValues,
      List<string> fileExtensions, EntitySpaces.Interfaces.esParameters parms, string prefix)
    {
      var documents = new DocumentCollection();
      var documentS = new DocumentS();
      var documentField = new DocumentField();
      var docTypeField = new DocTypeField();

      var documentSource = documents.es.Source;
      var documentSSource = documentS.es.Source;
      var docTypeFieldSource = docTypeField.es.Source;
      var documentFieldSource = documentField.es.Source;
      var fileExtCount = fileExtensions.Count;

      var sql = new StringBuilder();
      // The choice of select list decides the use: a scalar count for a single document, or an id
      // list for the whole table.
      sql.AppendFormat(documentId.HasValue ? "SELECT COUNT(*) FROM [{0}]" : "SELECT [{0}].[Id] FROM [{0}]", documentSource);

      if (fileExtCount > 0)
      {
        sql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
                         documentSSource, documentSource, "Id", "DocumentId");
      }

      if (docTypeFieldId.HasValue)
      {
        sql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", docTypeFieldSource, documentSource, "DocTypeId", "DocTypeId");

        // `useGlobalField` plays the role that catalog or global scope plays in the loader above:
        // the field is matched through its global parent.
        if (useGlobalField)
          sql.AppendFormat(" INNER JOIN [{0}] AS [GlobalField] ON [{0}].[{1}] = [GlobalField].[{2}]", docTypeFieldSource,
                           "GlobalDocTypeFieldId", "Id");

        sql.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}] AND [{4}].[{5}] = [{0}].[{6}]",
                     documentFieldSource, documentSource, "Id", "DocumentId",
                     docTypeFieldSource, "Id", "DocTypeFieldId");
      }

      if (documentId.HasValue)
      { // single document
        sql.AppendFormat(" WHERE [{0}].[{1}] = @documentId", documentSource, "Id");
      }
      else
      { // every document
        // `1=1` keeps the WHERE clause valid so every later condition can start with AND whether
        // or not a document id was given.
        sql.Append(" WHERE 1=1");
      }

      if (docTypeFieldId.HasValue)
      {
        if (useGlobalField)
          sql.AppendFormat("  AND [GlobalField].[{0}] = @{1}docTypeFieldId", 
            "Id", prefix);
        else
          sql.AppendFormat("  AND [{0}].[{1}] = @{2}docTypeFieldId", 
            docTypeFieldSource, "Id", prefix);

        // With a prefix, only `HasValue` and `LacksValue` tests are accepted. Any other evaluation
        // type throws before the field comparison is appended.
        if (prefix.Length > 0 &&
            docTypeFieldEvalType != WorkflowTrigger.TriggerType.DocTypeFieldEvaluationType.HasValue &&
            docTypeFieldEvalType != WorkflowTrigger.TriggerType.DocTypeFieldEvaluationType.LacksValue)
        {
          throw new InvalidOperationException("Unsupported candidate field evaluation.");
        }

        sql.Append(GetDocTypeFieldQueryForWorkflow(parms, docTypeFieldEvalType, docTypeFieldId.Value, docTypeFieldValues, docTypeFieldValueType));
        // The field id parameter carries the prefix so it matches the `@{prefix}docTypeFieldId`
        // placeholder written above.
        parms.Add(prefix + "docTypeFieldId", docTypeFieldId.Value);
      }

      if (fileExtCount > 0)
      {
        sql.Append("  AND (");
        for (int i = 0; i < fileExtCount; i++)
        {
          if (i > 0)
            sql.Append(" OR");
          string extLenParameter = prefix + "fileExtLen" + i.ToString();
          string extParameter = prefix + "fileExt" + i.ToString();
          sql.AppendFormat(" RIGHT([{0}].[{1}], @{2}) = @{3}",
                           documentSSource, "CurrentDocName", extLenParameter, extParameter);
          parms.Add(extLenParameter, fileExtensions[i].Length);
          parms.Add(extParameter, fileExtensions[i]);
        }
        sql.Append(")");
      }

      // `documentId` is added without the prefix, matching the unprefixed `@documentId` written in
      // the WHERE clause.
      if (documentId.HasValue)
      {
        parms.Add("documentId", documentId.Value);
      }

      return sql.ToString();
    }

    /// <summary>
    /// Pages through documents whose first step in an approval process, or in any process linked to
    /// an approval process group, was created at least the given age before the processing time.
    /// Documents completed by this rule within the reset interval are left out. The matching rows
    /// are loaded into this collection, and the result of `Load` is returned.
    /// </summary>
    public bool LoadByApprovalProcessAgeForWorkflow(Guid? approvalProcessId, Guid? approvalProcessGroupId, Guid workflowRuleId,
                                                    DateTime processDateTime, int rowStart, int rowEnd,
                                                    string ageIntervalAsDatePart, int ageMultiplier,
                                                    string scheduleResetIntervalAsDatePart, int scheduleResetMultiplier)
    {
      var apStep = new ApprovalProcessStep();
      var apGroupMember = new ApprovalProcessGroupMember();
      var workflowRuleCompletion = new WorkflowRuleCompletion();

      var sql = new StringBuilder();
      sql.Append("WITH [DravobexRowWithStatement] AS (");
      // The outer numbering runs over a derived table that is aliased back to the document table's
      // name. That lets `[{Source}].*` and `CreatedUtc` refer to its columns.
      sql.AppendFormat("SELECT [{0}].*, ROW_NUMBER() OVER (ORDER BY [{0}].[{1}]) AS [AdmRow] FROM (", this.es.Source, "CreatedUtc");

      // `DISTINCT` collapses the duplicate document rows that the step and group-member joins can
      // produce.
      sql.AppendFormat("SELECT DISTINCT [{0}].* FROM [{0}]", this.es.Source);
      sql.AppendFormat(" INNER JOIN [{0}] AS [t1] ON [{1}].[{2}] = [t1].[{3}]",
                       apStep.es.Source, es.Source, "Id", "DocumentId");
      if (approvalProcessGroupId.HasValue)
      {
        sql.AppendFormat(" INNER JOIN [{0}] ON [t1].[{1}] = [{0}].[{2}]",
                         apGroupMember.es.Source,
                         "ApprovalProcessId", "ApprovalProcessId");
      }
      sql.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}] AND [{0}].[{4}] = @workflowRuleId",
                       workflowRuleCompletion.es.Source, es.Source, "Id", "DocumentId",
                       "WorkflowRuleId");
      // One of `approvalProcessId` or `approvalProcessGroupId` must have a value, since only those
      // branches write the WHERE keyword that the following AND clauses continue. The process id
      // wins if both are given.
      if (approvalProcessId.HasValue)
      {
        sql.AppendFormat(" WHERE [t1].[{0}] = @approvalProcessId", "ApprovalProcessId");
      }
      else if (approvalProcessGroupId.HasValue)
      {
        sql.AppendFormat(" WHERE [{0}].[{1}] = @approvalProcessGroupId", apGroupMember.es.Source, "ApprovalProcessGroupId");
      }
      // The correlated `MIN` keeps only the earliest step of each document within the same
      // approval process, so age is measured from when the document entered that process.
      sql.AppendFormat("  AND [t1].[{0}] = (SELECT MIN([t2].[{0}])",
                       "CreatedUtc");
      sql.AppendFormat("   FROM [{0}] AS [t2]", apStep.es.Source);
      sql.AppendFormat("   WHERE [t1].[{0}] = [t2].[{0}]", "DocumentId");
      sql.AppendFormat("    AND [t1].[{0}] = [t2].[{0}])", "ApprovalProcessId");
      // For example, with date part "day" and multiplier 3, a first step created at or before
      // three days before `@processDateTime` qualifies.
      sql.AppendFormat("  AND [t1].[{0}] <= DATEADD(\"{1}\", -{2}, @processDateTime)", "CreatedUtc",
                       SanitizeDatePart(ageIntervalAsDatePart), ageMultiplier);
      sql.AppendFormat("  AND ([{0}].[{1}] IS NULL", workflowRuleCompletion.es.Source, "DocumentId");
      sql.AppendFormat("   OR ([{0}].[{1}] = @workflowRuleId AND @processDateTime >= DATEADD(\"{2}\", {3}, [{0}].[{4}])))",
                       workflowRuleCompletion.es.Source, "WorkflowRuleId",
                       SanitizeDatePart(scheduleResetIntervalAsDatePart), scheduleResetMultiplier, "ModifiedUtc");
      // The alias ends the derived table, and the line after it ends the CTE and applies the row
      // window.
      sql.AppendFormat(") AS [{0}]", this.es.Source);
      sql.Append(") SELECT * FROM [DravobexRowWithStatement] WHERE [AdmRow] BETWEEN @rowStart AND @rowEnd");

      EntitySpaces.Interfaces.esParameters parameters = new EntitySpaces.Interfaces.esParameters();
      if (approvalProcessId.HasValue)
      {
        parameters.Add("approvalProcessId", approvalProcessId.Value);
      }
      else if (approvalProcessGroupId.HasValue)
      {
        parameters.Add("approvalProcessGroupId", approvalProcessGroupId.Value);
      }
      parameters.Add("workflowRuleId", workflowRuleId);
      parameters.Add("processDateTime", processDateTime);
      parameters.Add("rowStart", rowStart);
      parameters.Add("rowEnd", rowEnd);

      return this.Load(EntitySpaces.Interfaces.esQueryType.SQL, sql.ToString(), parameters);
    }

    /// <summary>
    /// Returns how many rows show that one document's first step in the given process or group is
    /// at least the given age. A result above zero means the secondary trigger is met. Unlike the
    /// loader, it does not check for completions.
    /// </summary>
    public static int CheckApprovalProcessAgeForSecondaryWorkflowTrigger(Guid documentId, Guid? approvalProcessId, Guid? approvalProcessGroupId,
                                                                         DateTime processDateTime,
                                                                         string ageIntervalAsDatePart, int ageMultiplier)
    {
      var documents = new DocumentCollection();
      var apStep = new ApprovalProcessStep();
      var apGroupMember = new ApprovalProcessGroupMember();
      var workflowRuleCompletion = new WorkflowRuleCompletion();

      var sql = new StringBuilder();
      sql.AppendFormat("SELECT COUNT(*) FROM [{0}]", documents.es.Source);
      sql.AppendFormat(" INNER JOIN [{0}] AS [t1] ON [{1}].[{2}] = [t1].[{3}]",
                       apStep.es.Source, documents.es.Source, "Id", "DocumentId");
      if (approvalProcessGroupId.HasValue)
      {
        sql.AppendFormat(" INNER JOIN [{0}] ON [t1].[{1}] = [{0}].[{2}]",
                         apGroupMember.es.Source,
                         "ApprovalProcessId", "ApprovalProcessId");
      }
      // The WHERE keyword is always written here, so both the process and the group filter are
      // written as AND clauses.
      sql.AppendFormat(" WHERE [{0}].[{1}] = @documentId", documents.es.Source, "Id");
      if (approvalProcessId.HasValue)
      {
        sql.AppendFormat("  AND [t1].[{0}] = @approvalProcessId", "ApprovalProcessId");
      }
      else if (approvalProcessGroupId.HasValue)
      {
        sql.AppendFormat("  AND [{0}].[{1}] = @approvalProcessGroupId", apGroupMember.es.Source, "ApprovalProcessGroupId");
      }
      // This is the same earliest-step test as the loader: `t1` must be the document's first step
      // for that approval process.
      sql.AppendFormat("  AND [t1].[{0}] = (SELECT MIN([t2].[{0}])",
                       "CreatedUtc");
      sql.AppendFormat("   FROM [{0}] AS [t2]", apStep.es.Source);
      sql.AppendFormat("   WHERE [t1].[{0}] = [t2].[{0}]", "DocumentId");
      sql.AppendFormat("    AND [t1].[{0}] = [t2].[{0}])", "ApprovalProcessId");
      sql.AppendFormat("  AND [t1].[{0}] <= DATEADD(\"{1}\", -{2}, @processDateTime)", "CreatedUtc",
                       SanitizeDatePart(ageIntervalAsDatePart), ageMultiplier);

      EntitySpaces.Interfaces.esParameters parameters = new EntitySpaces.Interfaces.esParameters();
      parameters.Add("documentId", documentId);
      if (approvalProcessId.HasValue)
      {
        parameters.Add("approvalProcessId", approvalProcessId.Value);
      }
      else if (approvalProcessGroupId.HasValue)
      {
        parameters.Add("approvalProcessGroupId", approvalProcessGroupId.Value);
      }
      parameters.Add("processDateTime", processDateTime);

      // `COUNT(*)` comes back as an int, so the cast holds for SQL Server.
      return (int)documents
                         .ExecuteScalar(EntitySpaces.Interfaces.esQueryType.SQL, sql.ToString(), parameters);
    }
    
    /// <summary>
    /// Pages through documents whose latest step in the approval process belongs to the given
    /// member and is at least the given age. Documents completed by this rule within the reset
    /// interval are skipped. The SQL comes from the static builder so it can also be produced
    /// without an instance.
    /// </summary>
    public bool LoadByApprovalProcessStageAgeForWorkflow(Guid approvalProcessId, Guid approvalProcessMemberId, Guid workflowRuleId,
                                                         DateTime processDateTime, int rowStart, int rowEnd,
                                                         string ageIntervalAsDatePart, int ageMultiplier,
                                                         string scheduleResetIntervalAsDatePart, int scheduleResetMultiplier)
    {
      var apStep = new ApprovalProcessStep();
      var workflowRuleCompletion = new WorkflowRuleCompletion();
      var sql = BuildApprovalProcessStageAgeForWorkflowSql(
        this.es.Source, apStep.es.Source, workflowRuleCompletion.es.Source, ageIntervalAsDatePart, ageMultiplier,
        scheduleResetIntervalAsDatePart, scheduleResetMultiplier);

      EntitySpaces.Interfaces.esParameters parameters = new EntitySpaces.Interfaces.esParameters();
      // The names added here match every placeholder the builder writes, including the row window.
      parameters.Add("approvalProcessId", approvalProcessId);
      parameters.Add("approvalProcessMemberId", approvalProcessMemberId);
      parameters.Add("workflowRuleId", workflowRuleId);
      parameters.Add("processDateTime", processDateTime);
      parameters.Add("rowStart", rowStart);
      parameters.Add("rowEnd", rowEnd);

      return this.Load(EntitySpaces.Interfaces.esQueryType.SQL, sql, parameters);
    }

    /// <summary>
    /// Returns the text of the paged stage-age query. Rows are numbered by the creation time of the
    /// qualifying step, not of the document.
    /// </summary>
    internal static string BuildApprovalProcessStageAgeForWorkflowSql(
      string documentSource, string stepSource, string completionSource, string ageIntervalAsDatePart, int ageMultiplier,
      string scheduleResetIntervalAsDatePart, int scheduleResetMultiplier)
    {
      var sql = new StringBuilder();
      sql.Append("WITH [DravobexRowWithStatement] AS (");
      sql.AppendFormat("SELECT [{0}].*, ROW_NUMBER() OVER (ORDER BY [t1].[{1}]) AS [AdmRow] FROM [{0}]",
                       documentSource, "CreatedUtc");
      sql.AppendFormat(" INNER JOIN [{0}] AS [t1] ON [{1}].[{2}] = [t1].[{3}]",
                       stepSource, documentSource, "Id", "DocumentId");
      sql.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}] AND [{0}].[{4}] = @workflowRuleId",
                       completionSource, documentSource, "Id", "DocumentId",
                       "WorkflowRuleId");
      sql.AppendFormat(" WHERE [t1].[{0}] = @approvalProcessId", "ApprovalProcessId");
      sql.AppendFormat("  AND [t1].[{0}] = @approvalProcessMemberId", "ApprovalProcessMemberId");
      // `MAX` picks the document's most recent step in this approval process. Combined with the
      // member filter, a document is included only while that member's step is its current one.
      sql.AppendFormat("  AND [t1].[{0}] = (SELECT MAX([t2].[{0}])",
                       "CreatedUtc");
      sql.AppendFormat("   FROM [{0}] AS [t2]", stepSource);
      sql.AppendFormat("   WHERE [t1].[{0}] = [t2].[{0}]", "DocumentId");
      sql.AppendFormat("    AND [t2].[{0}] = @approvalProcessId)", "ApprovalProcessId");
      // The step must have been created at or before `@processDateTime` minus the age, for example
      // 2 hours earlier when the part is "hour" and the multiplier is 2.
      sql.AppendFormat("  AND [t1].[{0}] <= DATEADD(\"{1}\", -{2}, @processDateTime)", "CreatedUtc",
                       SanitizeDatePart(ageIntervalAsDatePart), ageMultiplier);
      sql.AppendFormat("  AND ([{0}].[{1}] IS NULL", completionSource, "DocumentId");
      sql.AppendFormat("   OR ([{0}].[{1}] = @workflowRuleId AND @processDateTime >= DATEADD(\"{2}\", {3}, [{0}].[{4}])))",
                       completionSource, "WorkflowRuleId",
                       SanitizeDatePart(scheduleResetIntervalAsDatePart), scheduleResetMultiplier, "ModifiedUtc");
      sql.Append(") SELECT * FROM [DravobexRowWithStatement] WHERE [AdmRow] BETWEEN @rowStart AND @rowEnd");
      return sql.ToString();
    }

    /// <summary>
    /// Counts whether one document's current step in the approval process belongs to the given
    /// member and has reached the given age. A count above zero satisfies the secondary trigger.
    /// </summary>
    public static int CheckApprovalProcessStageAgeForSecondaryWorkflowTrigger(Guid documentId, Guid approvalProcessId, Guid approvalProcessMemberId,
                                                                              DateTime processDateTime,
                                                                              string ageIntervalAsDatePart, int ageMultiplier)
    {
      var documents = new DocumentCollection();
      var apStep = new ApprovalProcessStep();
      var sql = BuildApprovalProcessStageAgeForSecondaryWorkflowTriggerSql(
        documents.es.Source, apStep.es.Source, ageIntervalAsDatePart, ageMultiplier);

      EntitySpaces.Interfaces.esParameters parameters = new EntitySpaces.Interfaces.esParameters();
      parameters.Add("documentId", documentId);
      parameters.Add("approvalProcessId", approvalProcessId);
      parameters.Add("approvalProcessMemberId", approvalProcessMemberId);
      parameters.Add("processDateTime", processDateTime);

      return (int)documents.ExecuteScalar(EntitySpaces.Interfaces.esQueryType.SQL, sql, parameters);
    }

    /// <summary>
    /// Builds the single-document count form of the stage-age query: the same latest-step, member
    /// and age tests without completion checks or paging.
    /// </summary>
    internal static string BuildApprovalProcessStageAgeForSecondaryWorkflowTriggerSql(
      string documentSource, string stepSource, string ageIntervalAsDatePart, int ageMultiplier)
    {
      var sql = new StringBuilder();
      sql.AppendFormat("SELECT COUNT(*) FROM [{0}]", documentSource);
      sql.AppendFormat(" INNER JOIN [{0}] AS [t1] ON [{1}].[{2}] = [t1].[{3}]",
                       stepSource, documentSource, "Id", "DocumentId");
      sql.AppendFormat(" WHERE [{0}].[{1}] = @documentId", documentSource, "Id");
      sql.AppendFormat("  AND [t1].[{0}] = @approvalProcessId", "ApprovalProcessId");
      sql.AppendFormat("  AND [t1].[{0}] = @approvalProcessMemberId", "ApprovalProcessMemberId");
      sql.AppendFormat("  AND [t1].[{0}] = (SELECT MAX([t2].[{0}])", "CreatedUtc");
      sql.AppendFormat("   FROM [{0}] AS [t2]", stepSource);
      sql.AppendFormat("   WHERE [t1].[{0}] = [t2].[{0}]", "DocumentId");
      sql.AppendFormat("    AND [t2].[{0}] = @approvalProcessId)", "ApprovalProcessId");
      sql.AppendFormat("  AND [t1].[{0}] <= DATEADD(\"{1}\", -{2}, @processDateTime)", "CreatedUtc",
                       SanitizeDatePart(ageIntervalAsDatePart), ageMultiplier);

      return sql.ToString();
    }
    
    /// <summary>
    /// Counts documents whose most recent step in the given process or group is their current one,
    /// for use as a total. The count is made only while the rule has no rule-level completion, or
    /// that completion's reset interval has passed. No age filter is applied.
    /// </summary>
    public static int GetApprovalProcessTotalItemsForWorkflow(Guid? approvalProcessId, Guid? approvalProcessGroupId, Guid workflowRuleId,
                                                               DateTime processDateTime,
                                                               string scheduleResetIntervalAsDatePart, int scheduleResetMultiplier)
    {
      var documents = new DocumentCollection();
      var apStep = new ApprovalProcessStep();
      var apGroupMember = new ApprovalProcessGroupMember();
      var workflowRuleCompletion = new WorkflowRuleCompletion();

      var sql = new StringBuilder();
      sql.AppendFormat("SELECT COUNT(*) FROM [{0}]", documents.es.Source);
      sql.AppendFormat(" INNER JOIN [{0}] AS [t1] ON [{1}].[{2}] = [t1].[{3}]",
                       apStep.es.Source, documents.es.Source, "Id", "DocumentId");
      if (approvalProcessGroupId.HasValue)
      {
        sql.AppendFormat(" INNER JOIN [{0}] ON [t1].[{1}] = [{0}].[{2}]",
                         apGroupMember.es.Source,
                         "ApprovalProcessId", "ApprovalProcessId");
      }
      // This join matches only completion rows with no `DocumentId` or `PostScanDocumentId`, that
      // is, rows for the rule as a whole. The result is the same for every document and either
      // keeps or drops all of them.
      sql.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{0}].[{1}] IS NULL AND [{0}].[{2}] IS NULL AND [{0}].[{3}] = @workflowRuleId",
                       workflowRuleCompletion.es.Source, "DocumentId",
                       "PostScanDocumentId",
                       "WorkflowRuleId");
      // As in the other approval queries, the WHERE keyword is written only when one of the two
      // ids has a value.
      if (approvalProcessId.HasValue)
      {
        sql.AppendFormat(" WHERE [t1].[{0}] = @approvalProcessId", "ApprovalProcessId");
      }
      else if (approvalProcessGroupId.HasValue)
      {
        sql.AppendFormat(" WHERE [{0}].[{1}] = @approvalProcessGroupId", apGroupMember.es.Source, "ApprovalProcessGroupId");
      }
      // `MAX` here picks the latest step per document and process, unlike the `MIN` used in the
      // age loader.
      sql.AppendFormat("  AND [t1].[{0}] = (SELECT MAX([t2].[{0}])",
                       "CreatedUtc");
      sql.AppendFormat("   FROM [{0}] AS [t2]", apStep.es.Source);
      sql.AppendFormat("   WHERE [t1].[{0}] = [t2].[{0}]", "DocumentId");
      sql.AppendFormat("    AND [t1].[{0}] = [t2].[{0}])", "ApprovalProcessId");
      sql.AppendFormat("  AND ([{0}].[{1}] IS NULL OR ([{0}].[{1}] = @workflowRuleId AND @processDateTime >= DATEADD(\"{2}\", {3}, [{0}].[{4}])))",
                       workflowRuleCompletion.es.Source, "WorkflowRuleId",
                       SanitizeDatePart(scheduleResetIntervalAsDatePart), scheduleResetMultiplier, "ModifiedUtc");

      EntitySpaces.Interfaces.esParameters parameters = new EntitySpaces.Interfaces.esParameters();
      if (approvalProcessId.HasValue)
      {
        parameters.Add("approvalProcessId", approvalProcessId.Value);
      }
      else if (approvalProcessGroupId.HasValue)
      {
        parameters.Add("approvalProcessGroupId", approvalProcessGroupId.Value);
      }
      parameters.Add("workflowRuleId", workflowRuleId);
      parameters.Add("processDateTime", processDateTime);
      
      return (int)documents.ExecuteScalar(EntitySpaces.Interfaces.esQueryType.SQL, sql.ToString(), parameters);
    }

    /// <summary>
    /// Keeps only ASCII letters from a `DATEADD` date-part word, because that word is written into
    /// the SQL text rather than passed as a parameter. For example, "day;" becomes "day" and "mi
    /// nute" becomes "minute". Digits, punctuation, spaces and non-ASCII letters are dropped.
    /// </summary>
    private static string SanitizeDatePart(string datePart)
    {
      // Null or empty input is returned as it is.
      if (string.IsNullOrEmpty(datePart)) return datePart;
      var safe = new StringBuilder(datePart.Length);
      foreach (char ch in datePart)
      {
        if ((ch >= 'a' && ch <= 'z') || (ch >= 'A' && ch <= 'Z'))
          safe.Append(ch);
      }
      return safe.ToString();
    }

    #endregion
  }
}
