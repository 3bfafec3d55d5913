/*
 * Builds and runs hand-written SQL Server statements over the post-scan document table and its doc
 * type, field, permission, group and workflow-completion tables, and holds the typed collection
 * plumbing for the entity layer. The workflow methods come in pairs: a load or count over a scope
 * (global, catalog or doc type), and a static Check method that applies the same field and age
 * tests to one document id. Every field-value test comes from GetDocTypeFieldQueryForWorkflow,
 * which writes its values into the esParameters the caller later executes with, so it must receive
 * the caller's own parameter set. The paged user and admin loads and their counts share one shape:
 * fixed joins and a permission WHERE, then GridColumn.CreateFilterClauses extends both, then the
 * text is closed and run. Date-part names are reduced to letters and caller-supplied sort table
 * and column names have ']' doubled before being spliced into SQL; most values travel as named
 * parameters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Xml.Serialization;
using EntitySpaces.DynamicQuery;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;

namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// Typed collection of PostScanDocument entities. Instance Load methods fill this collection
    /// from raw SQL through base.Load, while the static methods create throwaway collection or
    /// entity instances, mainly to read table names through es.Source or to run ExecuteScalar and
    /// ExecuteNonQuery.
    /// </summary>
    [Serializable]
    [XmlType("PostScanDocumentCollection")]
    public class PostScanDocumentCollection : esPostScanDocumentCollection, IEnumerable<PostScanDocument>
    {
	    /// <summary>
	    /// Lazily created dynamic query shared by GetDynamicQuery and the Query property;
	    /// QueryReset clears it and Load(PostScanDocumentQuery) replaces it, so whichever of these
	    /// ran last decides what the next dynamic load uses.
	    /// </summary>
	    private PostScanDocumentQuery query;
		
		/// <summary>
		/// Gets a count of the PostScanDocument records that have the given Document Type by calling ExecuteScalar( COUNT(*) ).
		/// </summary>
		/// <param name="docTypeId"></param>
        /// <returns>int</returns>
		public static int GetCountByDocType(Guid docTypeId)
		{
			// The query filters on DocTypeId and CountAll makes the entity layer select COUNT(*)
			// instead of columns, so ExecuteScalar yields the number of matching rows; a doc type
			// with no documents gives 0.
			PostScanDocumentQuery docs = new PostScanDocumentQuery();
			docs.Where(docs.DocTypeId == docTypeId);
			docs.es.CountAll = true;
			return (int)docs.ExecuteScalar();
		}

		/// <summary>
		/// Counts documents whose doc type belongs to the catalog: the inner join keeps only
		/// documents whose DocTypeId matches a DocType row, and the WHERE tests that row's
		/// CatalogId. A document whose DocTypeId has no DocType row is not counted.
		/// </summary>
		public static int GetCountByCatalog(Guid catalogId)
		{
			PostScanDocumentCollection docs = new PostScanDocumentCollection();
			DocType dt = new DocType();
			StringBuilder sqlText = new StringBuilder();
			sqlText.AppendFormat("SELECT COUNT(*) FROM [{0}]", docs.es.Source);
			sqlText.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", dt.es.Source, docs.es.Source, PostScanDocumentMetadata.ColumnNames.DocTypeId, DocTypeMetadata.ColumnNames.Id);
			sqlText.AppendFormat(" WHERE [{0}].[{1}] = @catalogId", dt.es.Source, DocTypeMetadata.ColumnNames.CatalogId);
			esParameters esParms = new esParameters();
			// The parameter name is added without '@' while the SQL text refers to @catalogId;
			// every esParameters set in this file follows that same naming.
			esParms.Add("catalogId", catalogId);
			return (int)docs.ExecuteScalar(esQueryType.Text, sqlText.ToString(), esParms);
		}

		/// <summary>
		/// Blanks the creator reference on each document created by the given user, leaving the
		/// documents themselves in place. The number of changed rows is not returned, and no
		/// matching rows is not an error.
		/// </summary>
		public static void ClearCreatedByUserId(Guid userId)
		{
			PostScanDocumentCollection docs = new PostScanDocumentCollection();
			StringBuilder sqlText = new StringBuilder();
			sqlText.AppendFormat("UPDATE [{0}]", docs.es.Source);
			sqlText.AppendFormat(" SET [{0}].[{1}] = NULL", docs.es.Source, PostScanDocumentMetadata.ColumnNames.CreatedByUserId);
			sqlText.AppendFormat(" WHERE [{0}].[{1}] = @userId", docs.es.Source, PostScanDocumentMetadata.ColumnNames.CreatedByUserId);
			esParameters esParms = new esParameters();
			esParms.Add("userId", userId);
			docs.ExecuteNonQuery(esQueryType.Text, sqlText.ToString(), esParms);
		}

		/// <summary>
		/// Removes all documents of a doc type together with the ServiceCommand rows that point at
		/// them, in two phases whose order matters.
		/// </summary>
		public static void DeleteByDocType(Guid docTypeId)
		{
			ServiceCommand cmds = new ServiceCommand();
			PostScanDocumentCollection docs = new PostScanDocumentCollection();

			// ServiceCommand
			StringBuilder sqlText = new StringBuilder();
			// T-SQL DELETE ... FROM ... INNER JOIN form: command rows are found through their
			// document's DocTypeId. This has to run before the documents are deleted, because once
			// the documents are gone the join can no longer reach their commands.
			sqlText.AppendFormat("DELETE FROM [{0}] FROM [{0}]", cmds.es.Source);
			sqlText.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
				docs.es.Source, cmds.es.Source,
				ServiceCommandMetadata.ColumnNames.PostScanDocumentId, PostScanDocumentMetadata.ColumnNames.Id);
			sqlText.AppendFormat(" WHERE [{0}].[{1}] = @docTypeId", docs.es.Source, PostScanDocumentMetadata.ColumnNames.DocTypeId);
			esParameters esParms = new esParameters();
			esParms.Add("docTypeId", docTypeId);
			docs.ExecuteNonQuery(esQueryType.Text, sqlText.ToString(), esParms);

			// PostScanDocument
			sqlText = new StringBuilder();
			// Each statement removes at most 50 matching documents; the loop below reruns the same
			// text and parameters until a pass deletes nothing. Example: 120 documents are removed
			// in passes of 50, 50 and 20, and a fourth pass returning 0 ends the loop.
			sqlText.AppendFormat("DELETE TOP(50) FROM [{0}]", docs.es.Source);
			sqlText.AppendFormat(" WHERE [{0}].[{1}] = @docTypeId", docs.es.Source, PostScanDocumentMetadata.ColumnNames.DocTypeId);
			esParms = new esParameters();
			esParms.Add("docTypeId", docTypeId);
			// Starts at 1 only so the loop body runs at least once.
			int rowsAffected = 1;
			while (rowsAffected != 0)
			{
				rowsAffected = docs.ExecuteNonQuery(esQueryType.Text, sqlText.ToString(), esParms);
			}
		}

		/// <summary>
		/// Loads the page of documents old enough for an age trigger and not blocked by a recent
		/// completion of this workflow rule. Rows are numbered oldest CreatedUtc first and only
		/// numbers rowStart through rowEnd, both inclusive, are kept; rowStart 1 and rowEnd 100
		/// gives the 100 oldest eligible documents. DocType scope needs docTypeId and Catalog scope
		/// needs catalogId, because their .Value is read when parameters are added and reading
		/// .Value of an empty Nullable throws InvalidOperationException.
		/// </summary>
		public bool LoadByAgeForWorkflow(
			WorkflowRule.ScopeType scope, Guid? docTypeId, Guid? catalogId,
			WorkflowTrigger.TriggerType.DocTypeFieldEvaluationType docTypeFieldEvalType,
			Guid? docTypeFieldId, WorkflowRule.DocTypeFieldValueType? docTypeFieldValueType, List<object> docTypeFieldValues,
			Guid workflowRuleId, DateTime processDateTime, int rowStart, int rowEnd,
			string ageIntervalAsDatePart, int ageMultiplier, string scheduleResetIntervalAsDatePart, int scheduleResetMultiplier)
		{
			// These entity instances are only used to read each table's source name through
			// es.Source while composing the SQL.
			DocType docType = new DocType();
			PostScanDocumentField docField = new PostScanDocumentField();
			DocTypeField dtf = new DocTypeField();
			WorkflowRuleCompletion completion = new WorkflowRuleCompletion();
			// Both interval names are spliced into DATEADD as text, not as parameters, so they are
			// first reduced to letters by SanitizeDatePart.
			ageIntervalAsDatePart = SanitizeDatePart(ageIntervalAsDatePart);
			scheduleResetIntervalAsDatePart = SanitizeDatePart(scheduleResetIntervalAsDatePart);

			/* Database command */
			StringBuilder sqlText = new StringBuilder();
			// The CTE numbers the rows after all joins and filters inside it have been applied, so
			// the window taken by the final SELECT counts only eligible rows.
			sqlText.Append("WITH [DravobexRowWithStatement] AS (");
			sqlText.AppendFormat("SELECT [{0}].*, ROW_NUMBER() OVER (ORDER BY [{0}].[{1}]) AS [AdmRow] FROM [{0}]", es.Source, PostScanDocumentMetadata.ColumnNames.CreatedUtc);
			// Catalog
			if (scope == WorkflowRule.ScopeType.Catalog)
			{
				// DocType is joined only for Catalog scope, where the scope filter further down
				// reads its CatalogId; the other scopes never reference that table.
				sqlText.AppendFormat(" INNER JOIN [{0}] " + "ON [{1}].[{2}] = [{0}].[{3}]", docType.es.Source, es.Source, PostScanDocumentMetadata.ColumnNames.DocTypeId, DocTypeMetadata.ColumnNames.Id);
			}
			// Fields
			if (docTypeFieldId.HasValue)
			{
				// Joins every field definition of the document's doc type, so a document yields
				// one row per field until the WHERE keeps only the field whose Id is
				// @docTypeFieldId.
				sqlText.AppendFormat(" INNER JOIN [{0}] "
					+ "ON [{1}].[{2}] = [{0}].[{3}]", dtf.es.Source, es.Source, PostScanDocumentMetadata.ColumnNames.DocTypeId, DocTypeFieldMetadata.ColumnNames.DocTypeId);
				if (scope == WorkflowRule.ScopeType.Catalog || scope == WorkflowRule.ScopeType.Global)
				{
					// For Catalog and Global scope the given field id names a global field: each
					// doc-type field is linked through GlobalDocTypeFieldId to the field it
					// derives from, aliased GlobalField, and the WHERE later matches
					// GlobalField.Id instead of the doc-type field's own Id.
					sqlText.AppendFormat(" INNER JOIN [{0}] AS [GlobalField] "
						+ "ON [{0}].[{1}] = [GlobalField].[{2}]", dtf.es.Source, DocTypeFieldMetadata.ColumnNames.GlobalDocTypeFieldId, DocTypeFieldMetadata.ColumnNames.Id);
				}
				// Left outer join to the document's stored value for that field, so documents with
				// no value row stay in the set with NULL value columns; the LacksValue test
				// depends on this by checking for a NULL DocTypeFieldId.
				sqlText.AppendFormat(" LEFT OUTER JOIN [{0}] "
					+ "ON [{1}].[{2}] = [{0}].[{3}] "
					+ "AND [{4}].[{5}] = [{0}].[{6}]",
					docField.es.Source, es.Source, PostScanDocumentMetadata.ColumnNames.Id,
					PostScanDocumentFieldMetadata.ColumnNames.PostScanDocumentId, dtf.es.Source,
					DocTypeFieldMetadata.ColumnNames.Id, PostScanDocumentFieldMetadata.ColumnNames.DocTypeFieldId);
			}
			// Last Workflow
			sqlText.AppendFormat(" LEFT OUTER JOIN [{0}] "
				+ "ON [{1}].[{2}] = [{0}].[{3}] "
				+ "AND [{0}].[{4}] = @workflowRuleId",
				completion.es.Source, es.Source,
				WorkflowRuleCompletionMetadata.ColumnNames.Id,
				WorkflowRuleCompletionMetadata.ColumnNames.PostScanDocumentId,
				WorkflowRuleCompletionMetadata.ColumnNames.WorkflowRuleId);
			// Conditional
			sqlText.AppendFormat(" WHERE [{0}].[{1}] <= DATEADD(\"{2}\", -{3}, @processDateTime)",
				es.Source, PostScanDocumentMetadata.ColumnNames.CreatedUtc, ageIntervalAsDatePart, ageMultiplier);
			// Together with the age test before it, a document passes when it has no completion
			// row for this rule (the left join found nothing, so PostScanDocumentId is NULL) or
			// when the completion's ModifiedUtc plus the reset interval is at or before
			// processDateTime. Example: with an age of 3 day units the document must have been
			// created at least 3 days before processDateTime; with a reset of 7 day units a
			// completion modified 5 days earlier still blocks it, one modified 8 days earlier does
			// not.
			sqlText.AppendFormat("  AND (["
				+ "{0}].[{1}] IS NULL", completion.es.Source, WorkflowRuleCompletionMetadata.ColumnNames.PostScanDocumentId);
			// The reset multiplier is written positive while the age multiplier above is negated:
			// age looks back from processDateTime, reset looks forward from the completion time.
			sqlText.AppendFormat("   OR ([{0}].[{1}] = @workflowRuleId "
				+ "AND @processDateTime >= DATEADD(\"{2}\", {3}, [{0}].[{4}])))",
				completion.es.Source, WorkflowRuleCompletionMetadata.ColumnNames.WorkflowRuleId,
				scheduleResetIntervalAsDatePart, scheduleResetMultiplier,
				WorkflowRuleCompletionMetadata.ColumnNames.ModifiedUtc);
			// Scope
			if (scope == WorkflowRule.ScopeType.DocType)
			{
				// Scope filters: DocType scope matches the document's own DocTypeId, Catalog scope
				// matches the joined DocType's CatalogId, and Global scope adds no filter at all.
				sqlText.AppendFormat("  AND [{0}].[{1}] = @docTypeId",
					es.Source, PostScanDocumentMetadata.ColumnNames.DocTypeId);
			}
			else if (scope == WorkflowRule.ScopeType.Catalog)
			{
				sqlText.AppendFormat("  AND [{0}].[{1}] = @catalogId",
					docType.es.Source, DocTypeMetadata.ColumnNames.CatalogId);
			}
			// Fields
			esParameters esParms = new esParameters();
			// The field filter is appended only when a field id is given; its text starts with '
			// AND', so it relies on the WHERE already opened above.
			if (docTypeFieldId.HasValue)
			{
				if (scope == WorkflowRule.ScopeType.Catalog || scope == WorkflowRule.ScopeType.Global)
				{
					sqlText.AppendFormat("  AND [GlobalField].[{0}] = @docTypeFieldId",
						DocTypeFieldMetadata.ColumnNames.Id);
				}
				else
				{
					sqlText.AppendFormat("  AND [{0}].[{1}] = @docTypeFieldId",
						dtf.es.Source, DocTypeFieldMetadata.ColumnNames.Id);
				}
				// GetDocTypeFieldQueryForWorkflow adds its own value parameters to esParms while
				// returning the clause text, so esParms has to exist before this call and be the
				// same set passed to base.Load.
				sqlText.Append(GetDocTypeFieldQueryForWorkflow(esParms, docTypeFieldEvalType, docTypeFieldId.Value, docTypeFieldValues, docTypeFieldValueType));
				esParms.Add("docTypeFieldId", docTypeFieldId.Value);
			}
			// Window
			sqlText.Append(") SELECT * FROM [DravobexRowWithStatement] "
				+ "WHERE [AdmRow] BETWEEN @rowStart AND @rowEnd");

			// Parameters are added only for the placeholders written for this scope; Global scope
			// text references neither @docTypeId nor @catalogId, so neither is added.
			if (scope == WorkflowRule.ScopeType.DocType)
			{
				esParms.Add("docTypeId", docTypeId.Value);
			}
			else if (scope == WorkflowRule.ScopeType.Catalog)
			{
				esParms.Add("catalogId", catalogId.Value);
			}
			esParms.Add("workflowRuleId", workflowRuleId);
			esParms.Add("processDateTime", processDateTime);
			esParms.Add("rowStart", rowStart);
			esParms.Add("rowEnd", rowEnd);

			// Runs the text as a plain SQL command and fills this collection with the rows of the
			// window; SELECT * also returns the AdmRow number.
			return base.Load(esQueryType.Text, sqlText.ToString(), esParms);
		}

		/// <summary>
		/// Applies the field and age tests of an age trigger to one document and returns how many
		/// joined rows pass; 0 means the document does not meet the trigger. It has no scope or
		/// completion checks, and useGlobalField takes the place of the scope test in deciding
		/// whether docTypeFieldId is matched against the global field or the doc-type field.
		/// </summary>
		public static int CheckAgeForSecondaryWorkflowTrigger(
			Guid PostScanDocumentId, WorkflowTrigger.TriggerType.DocTypeFieldEvaluationType docTypeFieldEvalType,
			Guid? docTypeFieldId, bool useGlobalField, WorkflowRule.DocTypeFieldValueType? docTypeFieldValueType, List<object> docTypeFieldValues,
			DateTime processDateTime, string ageIntervalAsDatePart, int ageMultiplier)
		{
			PostScanDocumentCollection coll = new PostScanDocumentCollection();
			PostScanDocumentField docField = new PostScanDocumentField();
			DocTypeField dtf = new DocTypeField();
			ageIntervalAsDatePart = SanitizeDatePart(ageIntervalAsDatePart);

			/* Database command */
			StringBuilder sqlText = new StringBuilder();
			sqlText.AppendFormat("SELECT COUNT(*) FROM [{0}]", coll.es.Source);
			// Fields
			if (docTypeFieldId.HasValue)
			{
				sqlText.AppendFormat(" INNER JOIN [{0}] "
					+ "ON [{1}].[{2}] = [{0}].[{3}]", dtf.es.Source, coll.es.Source, PostScanDocumentMetadata.ColumnNames.DocTypeId, DocTypeFieldMetadata.ColumnNames.DocTypeId);
				// The GlobalField alias exists only when useGlobalField is true, and the matching
				// WHERE branch below depends on it; both branches must stay in step.
				if (useGlobalField)
				{
					sqlText.AppendFormat(" INNER JOIN [{0}] AS [GlobalField] "
						+ "ON [{0}].[{1}] = [GlobalField].[{2}]", dtf.es.Source, DocTypeFieldMetadata.ColumnNames.GlobalDocTypeFieldId, DocTypeFieldMetadata.ColumnNames.Id);
				}
				sqlText.AppendFormat(" LEFT OUTER JOIN [{0}] "
					+ "ON [{1}].[{2}] = [{0}].[{3}] "
					+ "AND [{4}].[{5}] = [{0}].[{6}]",
					docField.es.Source, coll.es.Source, PostScanDocumentMetadata.ColumnNames.Id,
					PostScanDocumentFieldMetadata.ColumnNames.PostScanDocumentId, dtf.es.Source,
					DocTypeFieldMetadata.ColumnNames.Id, PostScanDocumentFieldMetadata.ColumnNames.DocTypeFieldId);
			}
			// Conditional
			sqlText.AppendFormat(" WHERE [{0}].[{1}] = @PostScanDocumentId",
				coll.es.Source, PostScanDocumentMetadata.ColumnNames.Id);
			// Fields
			esParameters esParms = new esParameters();
			if (docTypeFieldId.HasValue)
			{
				if (useGlobalField)
				{
					sqlText.AppendFormat("  AND [GlobalField].[{0}] = @docTypeFieldId",
						DocTypeFieldMetadata.ColumnNames.Id);
				}
				else
				{
					sqlText.AppendFormat("  AND [{0}].[{1}] = @docTypeFieldId",
						dtf.es.Source, DocTypeFieldMetadata.ColumnNames.Id);
				}
				sqlText.Append(GetDocTypeFieldQueryForWorkflow(esParms, docTypeFieldEvalType, docTypeFieldId.Value, docTypeFieldValues, docTypeFieldValueType));
				esParms.Add("docTypeFieldId", docTypeFieldId.Value);
			}
			// Age
			sqlText.AppendFormat("  AND [{0}].[{1}] <= DATEADD(\"{2}\", -{3}, @processDateTime)",
				coll.es.Source, PostScanDocumentMetadata.ColumnNames.CreatedUtc, ageIntervalAsDatePart, ageMultiplier);

			// Parameters
			esParms.Add("PostScanDocumentId", PostScanDocumentId);
			// @processDateTime is used only by the age test, so the caller's value, not the
			// database clock, decides what counts as now.
			esParms.Add("processDateTime", processDateTime);

			// COUNT(*) comes back as a SQL Server int boxed in object, which the cast unboxes.
			return (int)coll.ExecuteScalar(esQueryType.Text, sqlText.ToString(), esParms);
		}

		/// <summary>
		/// Loads a window of documents for a content-query trigger, with the same scope and field
		/// filters as the age load but no age test. Rows are numbered by CreatedUtc, ascending
		/// unless returnType is Newest.
		/// </summary>
		public bool LoadForContentQueryWorkflow(
			WorkflowRule.ScopeType scope, Guid? docTypeId, Guid? catalogId,
			WorkflowTrigger.TriggerType.DocTypeFieldEvaluationType docTypeFieldEvalType,
			Guid? docTypeFieldId, WorkflowRule.DocTypeFieldValueType? docTypeFieldValueType, List<object> docTypeFieldValues,
			Guid workflowRuleId, DateTime processDateTime, int rowStart, int rowEnd,
			string scheduleResetIntervalAsDatePart, int scheduleResetMultiplier,
			WorkflowTrigger.TriggerType.ContentQueryReturnType returnType)
		{
			DocType docType = new DocType();
			PostScanDocumentField docField = new PostScanDocumentField();
			DocTypeField dtf = new DocTypeField();
			WorkflowRuleCompletion completion = new WorkflowRuleCompletion();
			scheduleResetIntervalAsDatePart = SanitizeDatePart(scheduleResetIntervalAsDatePart);

			// If the content query return type is "Newest" (must be Program Field)
			// then the row start and row end must be forced to 1, and the
			// sort order of the content query must be DESC.
			string sortOrder = "ASC";
			// Newest turns the window into a single row of a descending numbering, so only the
			// most recently created matching document is loaded whatever rowStart and rowEnd were
			// passed. Example: rowStart 51 and rowEnd 100 with Newest become 1 and 1.
			if (returnType == WorkflowTrigger.TriggerType.ContentQueryReturnType.Newest)
			{
				rowStart = 1;
				rowEnd = 1;
				sortOrder = "DESC";
			}

			/* Database command */
			StringBuilder sqlText = new StringBuilder();
			sqlText.Append("WITH [DravobexRowWithStatement] AS (");
			// sortOrder only ever holds ASC or DESC from the code above, which is why it is
			// formatted straight into the OVER clause.
			sqlText.AppendFormat("SELECT [{0}].*, ROW_NUMBER() OVER (ORDER BY [{0}].[{1}] {2}) AS [AdmRow] FROM [{0}]", es.Source, PostScanDocumentMetadata.ColumnNames.CreatedUtc, sortOrder);
			// Catalog
			if (scope == WorkflowRule.ScopeType.Catalog)
			{
				sqlText.AppendFormat(" INNER JOIN [{0}] " + "ON [{1}].[{2}] = [{0}].[{3}]", docType.es.Source, es.Source, PostScanDocumentMetadata.ColumnNames.DocTypeId, DocTypeMetadata.ColumnNames.Id);
			}
			// Fields
			if (docTypeFieldId.HasValue)
			{
				sqlText.AppendFormat(" INNER JOIN [{0}] "
					+ "ON [{1}].[{2}] = [{0}].[{3}]", dtf.es.Source, es.Source, PostScanDocumentMetadata.ColumnNames.DocTypeId, DocTypeFieldMetadata.ColumnNames.DocTypeId);
				if (scope == WorkflowRule.ScopeType.Catalog || scope == WorkflowRule.ScopeType.Global)
				{
					sqlText.AppendFormat(" INNER JOIN [{0}] AS [GlobalField] "
						+ "ON [{0}].[{1}] = [GlobalField].[{2}]", dtf.es.Source, DocTypeFieldMetadata.ColumnNames.GlobalDocTypeFieldId, DocTypeFieldMetadata.ColumnNames.Id);
				}
				sqlText.AppendFormat(" LEFT OUTER JOIN [{0}] "
					+ "ON [{1}].[{2}] = [{0}].[{3}] "
					+ "AND [{4}].[{5}] = [{0}].[{6}]",
					docField.es.Source, es.Source, PostScanDocumentMetadata.ColumnNames.Id,
					PostScanDocumentFieldMetadata.ColumnNames.PostScanDocumentId, dtf.es.Source,
					DocTypeFieldMetadata.ColumnNames.Id, PostScanDocumentFieldMetadata.ColumnNames.DocTypeFieldId);
			}
			// Last Workflow
			if (returnType == WorkflowTrigger.TriggerType.ContentQueryReturnType.Newest)
			{
				// For Newest the completion join matches on the rule alone, not on the document,
				// so every candidate row is paired with each completion record of this rule; a row
				// passes if the rule has no completion record at all or if the reset interval has
				// elapsed since that record's ModifiedUtc.
				sqlText.AppendFormat(" LEFT OUTER JOIN [{0}] "
					+ "ON [{0}].[{1}] = @workflowRuleId",
					completion.es.Source, WorkflowRuleCompletionMetadata.ColumnNames.WorkflowRuleId);
				// Conditional
				sqlText.AppendFormat(" WHERE ([{0}].[{1}] IS NULL",
					completion.es.Source, WorkflowRuleCompletionMetadata.ColumnNames.WorkflowRuleId);
				sqlText.AppendFormat("   OR @processDateTime >= DATEADD(\"{2}\", {3}, [{0}].[{4}]))",
					completion.es.Source, WorkflowRuleCompletionMetadata.ColumnNames.WorkflowRuleId,
					scheduleResetIntervalAsDatePart, scheduleResetMultiplier,
					WorkflowRuleCompletionMetadata.ColumnNames.ModifiedUtc);
			}
			else
			{
				// For other return types the completion record is the one for this document and
				// this rule, and the eligibility test is the same as in LoadByAgeForWorkflow.
				sqlText.AppendFormat(" LEFT OUTER JOIN [{0}] "
					+ "ON [{1}].[{2}] = [{0}].[{3}] "
					+ "AND [{0}].[{4}] = @workflowRuleId",
					completion.es.Source, es.Source, WorkflowRuleCompletionMetadata.ColumnNames.Id,
					WorkflowRuleCompletionMetadata.ColumnNames.PostScanDocumentId,
					WorkflowRuleCompletionMetadata.ColumnNames.WorkflowRuleId);
				// Conditional
				sqlText.AppendFormat(" WHERE ([{0}].[{1}] IS NULL",
					completion.es.Source, WorkflowRuleCompletionMetadata.ColumnNames.PostScanDocumentId);
				sqlText.AppendFormat("   OR ([{0}].[{1}] = @workflowRuleId "
					+ "AND @processDateTime >= DATEADD(\"{2}\", {3}, [{0}].[{4}])))",
					completion.es.Source, WorkflowRuleCompletionMetadata.ColumnNames.WorkflowRuleId,
					scheduleResetIntervalAsDatePart, scheduleResetMultiplier,
					WorkflowRuleCompletionMetadata.ColumnNames.ModifiedUtc);
			}
			// Scope
			if (scope == WorkflowRule.ScopeType.DocType)
			{
				sqlText.AppendFormat("  AND [{0}].[{1}] = @docTypeId",
					es.Source, PostScanDocumentMetadata.ColumnNames.DocTypeId);
			}
			else if (scope == WorkflowRule.ScopeType.Catalog)
			{
				sqlText.AppendFormat("  AND [{0}].[{1}] = @catalogId",
					docType.es.Source, DocTypeMetadata.ColumnNames.CatalogId);
			}
			// Fields
			esParameters esParms = new esParameters();
			// Same field filter and parameter handling as LoadByAgeForWorkflow; the builder must
			// receive esParms so its value parameters reach base.Load.
			if (docTypeFieldId.HasValue)
			{
				if (scope == WorkflowRule.ScopeType.Catalog || scope == WorkflowRule.ScopeType.Global)
				{
					sqlText.AppendFormat("  AND [GlobalField].[{0}] = @docTypeFieldId",
						DocTypeFieldMetadata.ColumnNames.Id);
				}
				else
				{
					sqlText.AppendFormat("  AND [{0}].[{1}] = @docTypeFieldId",
						dtf.es.Source, DocTypeFieldMetadata.ColumnNames.Id);
				}
				sqlText.Append(GetDocTypeFieldQueryForWorkflow(esParms, docTypeFieldEvalType, docTypeFieldId.Value, docTypeFieldValues, docTypeFieldValueType));
				esParms.Add("docTypeFieldId", docTypeFieldId.Value);
			}
			// Window
			sqlText.Append(") SELECT * FROM [DravobexRowWithStatement] "
				+ "WHERE [AdmRow] BETWEEN @rowStart AND @rowEnd");

			if (scope == WorkflowRule.ScopeType.DocType)
			{
				esParms.Add("docTypeId", docTypeId.Value);
			}
			else if (scope == WorkflowRule.ScopeType.Catalog)
			{
				esParms.Add("catalogId", catalogId.Value);
			}
			esParms.Add("workflowRuleId", workflowRuleId);
			esParms.Add("processDateTime", processDateTime);
			esParms.Add("rowStart", rowStart);
			esParms.Add("rowEnd", rowEnd);

			return base.Load(esQueryType.Text, sqlText.ToString(), esParms);
		}

		/// <summary>
		/// Counts, for one document, the joined rows that pass the field test of a content-query
		/// trigger, with no age, scope or completion conditions. Without a field id only the
		/// document id is tested, so the count is 0 when no document has that Id.
		/// </summary>
		public static int CheckForContentQuerySecondaryWorkflowTrigger(
			Guid PostScanDocumentId, WorkflowTrigger.TriggerType.DocTypeFieldEvaluationType docTypeFieldEvalType,
			Guid? docTypeFieldId, bool useGlobalField, WorkflowRule.DocTypeFieldValueType? docTypeFieldValueType, List<object> docTypeFieldValues)
		{
			PostScanDocumentCollection coll = new PostScanDocumentCollection();
			PostScanDocumentField docField = new PostScanDocumentField();
			DocTypeField dtf = new DocTypeField();

			/* Database command */
			StringBuilder sqlText = new StringBuilder();
			sqlText.AppendFormat("SELECT COUNT(*) FROM [{0}]", coll.es.Source);
			// Fields
			if (docTypeFieldId.HasValue)
			{
				sqlText.AppendFormat(" INNER JOIN [{0}] "
					+ "ON [{1}].[{2}] = [{0}].[{3}]", dtf.es.Source, coll.es.Source, PostScanDocumentMetadata.ColumnNames.DocTypeId, DocTypeFieldMetadata.ColumnNames.DocTypeId);
				if (useGlobalField)
				{
					sqlText.AppendFormat(" INNER JOIN [{0}] AS [GlobalField] "
						+ "ON [{0}].[{1}] = [GlobalField].[{2}]", dtf.es.Source, DocTypeFieldMetadata.ColumnNames.GlobalDocTypeFieldId, DocTypeFieldMetadata.ColumnNames.Id);
				}
				sqlText.AppendFormat(" LEFT OUTER JOIN [{0}] "
					+ "ON [{1}].[{2}] = [{0}].[{3}] "
					+ "AND [{4}].[{5}] = [{0}].[{6}]",
					docField.es.Source, coll.es.Source, PostScanDocumentMetadata.ColumnNames.Id,
					PostScanDocumentFieldMetadata.ColumnNames.PostScanDocumentId, dtf.es.Source,
					DocTypeFieldMetadata.ColumnNames.Id, PostScanDocumentFieldMetadata.ColumnNames.DocTypeFieldId);
			}
			// Conditional
			sqlText.AppendFormat(" WHERE [{0}].[{1}] = @PostScanDocumentId",
				coll.es.Source, PostScanDocumentMetadata.ColumnNames.Id);
			// Fields
			esParameters esParms = new esParameters();
			if (docTypeFieldId.HasValue)
			{
				if (useGlobalField)
				{
					sqlText.AppendFormat("  AND [GlobalField].[{0}] = @docTypeFieldId",
						DocTypeFieldMetadata.ColumnNames.Id);
				}
				else
				{
					sqlText.AppendFormat("  AND [{0}].[{1}] = @docTypeFieldId",
						dtf.es.Source, DocTypeFieldMetadata.ColumnNames.Id);
				}
				sqlText.Append(GetDocTypeFieldQueryForWorkflow(esParms, docTypeFieldEvalType, docTypeFieldId.Value, docTypeFieldValues, docTypeFieldValueType));
				esParms.Add("docTypeFieldId", docTypeFieldId.Value);
			}

			// Parameters
			esParms.Add("PostScanDocumentId", PostScanDocumentId);

			return (int)coll.ExecuteScalar(esQueryType.Text, sqlText.ToString(), esParms);
		}

		/// <summary>
		/// Counts the documents of a scope that match the field test and the user and group lists,
		/// as long as this rule has no blocking completion. The completion join only looks at
		/// records whose PostScanDocumentId and DocumentId are both NULL, that is, completions
		/// stored for the rule as a whole rather than for a document, and the reset interval is
		/// checked against those.
		/// </summary>
		public static int GetCodingQueueTotalItemsForWorkflow(
		WorkflowRule.ScopeType scope, Guid? docTypeId, Guid? catalogId,
		WorkflowTrigger.TriggerType.DocTypeFieldEvaluationType docTypeFieldEvalType,
		Guid? docTypeFieldId, WorkflowRule.DocTypeFieldValueType? docTypeFieldValueType, List<object> docTypeFieldValues,
		List<Guid> userIds, List<Guid> groupIds, Guid workflowRuleId, DateTime processDateTime,
		string scheduleResetIntervalAsDatePart, int scheduleResetMultiplier)
		{
			PostScanDocumentCollection postScanDocuments = new PostScanDocumentCollection();
			DocType docType = new DocType();
			PostScanDocumentField docField = new PostScanDocumentField();
			DocTypeField dtf = new DocTypeField();
			GroupMembership groupMembership = new GroupMembership();
			WorkflowRuleCompletion completion = new WorkflowRuleCompletion();
			scheduleResetIntervalAsDatePart = SanitizeDatePart(scheduleResetIntervalAsDatePart);

			/* Database command */
			StringBuilder sqlText = new StringBuilder();
			sqlText.AppendFormat("SELECT COUNT(*) FROM [{0}]", postScanDocuments.es.Source);
			// Catalog
			if (scope == WorkflowRule.ScopeType.Catalog)
			{
				sqlText.AppendFormat(" INNER JOIN [{0}] " + "ON [{1}].[{2}] = [{0}].[{3}]", docType.es.Source, postScanDocuments.es.Source, PostScanDocumentMetadata.ColumnNames.DocTypeId, DocTypeMetadata.ColumnNames.Id);
			}
			// Fields
			if (docTypeFieldId.HasValue)
			{
				sqlText.AppendFormat(" INNER JOIN [{0}] "
					+ "ON [{1}].[{2}] = [{0}].[{3}]", dtf.es.Source, postScanDocuments.es.Source, PostScanDocumentMetadata.ColumnNames.DocTypeId, DocTypeFieldMetadata.ColumnNames.DocTypeId);
				if (scope == WorkflowRule.ScopeType.Catalog || scope == WorkflowRule.ScopeType.Global)
				{
					sqlText.AppendFormat(" INNER JOIN [{0}] AS [GlobalField] "
						+ "ON [{0}].[{1}] = [GlobalField].[{2}]", dtf.es.Source, DocTypeFieldMetadata.ColumnNames.GlobalDocTypeFieldId, DocTypeFieldMetadata.ColumnNames.Id);
				}
				sqlText.AppendFormat(" LEFT OUTER JOIN [{0}] "
					+ "ON [{1}].[{2}] = [{0}].[{3}] "
					+ "AND [{4}].[{5}] = [{0}].[{6}]",
					docField.es.Source, postScanDocuments.es.Source,
					PostScanDocumentMetadata.ColumnNames.Id, PostScanDocumentFieldMetadata.ColumnNames.PostScanDocumentId,
					dtf.es.Source, DocTypeFieldMetadata.ColumnNames.Id, PostScanDocumentFieldMetadata.ColumnNames.DocTypeFieldId);
			}
			// Permissions
			if (groupIds.Count > 0)
			{
				// GroupMembership is joined through the document's UserId only when group ids are
				// given, because the group test from GetGroupQueryForWorkflow names that table;
				// the two conditions must stay in step.
				sqlText.AppendFormat(" INNER JOIN [{0}] "
					+ "ON [{1}].[{2}] = [{0}].[{3}]",
					groupMembership.es.Source, postScanDocuments.es.Source,
					PostScanDocumentMetadata.ColumnNames.UserId, GroupMembershipMetadata.ColumnNames.UserId);
			}
			// Last Workflow
			sqlText.AppendFormat(" LEFT OUTER JOIN [{0}] "
				+ "ON [{0}].[{1}] IS NULL "
				+ "AND [{0}].[{2}] IS NULL "
				+ "AND [{0}].[{3}] = @workflowRuleId",
				completion.es.Source, WorkflowRuleCompletionMetadata.ColumnNames.PostScanDocumentId,
				WorkflowRuleCompletionMetadata.ColumnNames.DocumentId, WorkflowRuleCompletionMetadata.ColumnNames.WorkflowRuleId);
			// Conditional
			sqlText.AppendFormat(" WHERE ([{0}].[{1}] IS NULL OR ([{0}].[{1}] = @workflowRuleId "
				+ "AND @processDateTime >= DATEADD(\"{2}\", {3}, [{0}].[{4}])))",
				completion.es.Source, WorkflowRuleCompletionMetadata.ColumnNames.WorkflowRuleId,
				scheduleResetIntervalAsDatePart, scheduleResetMultiplier,
				WorkflowRuleCompletionMetadata.ColumnNames.ModifiedUtc);
			esParameters esParms = new esParameters();
			// Permissions
			if (userIds.Count > 0 || groupIds.Count > 0)
			{
				// User and group tests are wrapped in one parenthesised group joined by OR, so a
				// document passes if its user is listed or belongs to a listed group. Example: two
				// user ids and one group id give ' AND ( (...UserId = @userv0 OR ...UserId =
				// @userv1) OR  (...GroupId = @groupv0))'. With both lists empty no permission test
				// is added and every user's documents are counted.
				sqlText.Append(" AND (");
			}
			if (userIds.Count > 0)
			{
				sqlText.Append(GetUserQueryForWorkflow(esParms, userIds));
			}
			if (userIds.Count > 0 && groupIds.Count > 0)
			{
				sqlText.Append(" OR ");
			}
			if (groupIds.Count > 0)
			{
				sqlText.Append(GetGroupQueryForWorkflow(esParms, groupIds));
			}
			if (userIds.Count > 0 || groupIds.Count > 0)
			{
				sqlText.Append(")");
			}
			// The scope filters come after the permission group, so their AND binds outside its
			// parentheses.
			if (scope == WorkflowRule.ScopeType.DocType)
			{
				sqlText.AppendFormat("  AND [{0}].[{1}] = @docTypeId",
					postScanDocuments.es.Source, PostScanDocumentMetadata.ColumnNames.DocTypeId);
			}
			else if (scope == WorkflowRule.ScopeType.Catalog)
			{
				sqlText.AppendFormat("  AND [{0}].[{1}] = @catalogId",
					docType.es.Source, DocTypeMetadata.ColumnNames.CatalogId);
			}
			// Fields
			if (docTypeFieldId.HasValue)
			{
				if (scope == WorkflowRule.ScopeType.Catalog || scope == WorkflowRule.ScopeType.Global)
				{
					sqlText.AppendFormat("  AND [GlobalField].[{0}] = @docTypeFieldId",
						DocTypeFieldMetadata.ColumnNames.Id);
				}
				else
				{
					sqlText.AppendFormat("  AND [{0}].[{1}] = @docTypeFieldId",
						dtf.es.Source, DocTypeFieldMetadata.ColumnNames.Id);
				}
				sqlText.Append(GetDocTypeFieldQueryForWorkflow(esParms, docTypeFieldEvalType, docTypeFieldId.Value, docTypeFieldValues, docTypeFieldValueType));
				esParms.Add("docTypeFieldId", docTypeFieldId.Value);
			}

			if (scope == WorkflowRule.ScopeType.DocType)
			{
				esParms.Add("docTypeId", docTypeId.Value);
			}
			else if (scope == WorkflowRule.ScopeType.Catalog)
			{
				esParms.Add("catalogId", catalogId.Value);
			}
			esParms.Add("workflowRuleId", workflowRuleId);
			esParms.Add("processDateTime", processDateTime);

			/* Execute */
			return (int)postScanDocuments.ExecuteScalar(esQueryType.Text, sqlText.ToString(), esParms);
		}

		/// <summary>
		/// Counts scope, permission and field matches with no completion or time conditions, using
		/// the same joins and list handling as GetCodingQueueTotalItemsForWorkflow.
		/// </summary>
		public static int CheckCodingQueueTotalItemsForSecondaryWorkflowTrigger(
			WorkflowRule.ScopeType scope, Guid? docTypeId, Guid? catalogId, WorkflowTrigger.TriggerType.DocTypeFieldEvaluationType docTypeFieldEvalType,
			Guid? docTypeFieldId, WorkflowRule.DocTypeFieldValueType? docTypeFieldValueType, List<object> docTypeFieldValues,
			List<Guid> userIds, List<Guid> groupIds)
		{
			PostScanDocumentCollection postScanDocuments = new PostScanDocumentCollection();
			DocType docType = new DocType();
			PostScanDocumentField docField = new PostScanDocumentField();
			DocTypeField dtf = new DocTypeField();
			GroupMembership groupMembership = new GroupMembership();
			WorkflowRuleCompletion completion = new WorkflowRuleCompletion();

			/* Database command */
			StringBuilder sqlText = new StringBuilder();
			sqlText.AppendFormat("SELECT COUNT(*) FROM [{0}]", postScanDocuments.es.Source);
			// Catalog
			if (scope == WorkflowRule.ScopeType.Catalog)
			{
				sqlText.AppendFormat(" INNER JOIN [{0}] " + "ON [{1}].[{2}] = [{0}].[{3}]", docType.es.Source, postScanDocuments.es.Source, PostScanDocumentMetadata.ColumnNames.DocTypeId, DocTypeMetadata.ColumnNames.Id);
			}
			// Fields
			if (docTypeFieldId.HasValue)
			{
				sqlText.AppendFormat(" INNER JOIN [{0}] "
					+ "ON [{1}].[{2}] = [{0}].[{3}]", dtf.es.Source, postScanDocuments.es.Source, PostScanDocumentMetadata.ColumnNames.DocTypeId, DocTypeFieldMetadata.ColumnNames.DocTypeId);
				if (scope == WorkflowRule.ScopeType.Catalog || scope == WorkflowRule.ScopeType.Global)
				{
					sqlText.AppendFormat(" INNER JOIN [{0}] AS [GlobalField] "
						+ "ON [{0}].[{1}] = [GlobalField].[{2}]", dtf.es.Source, DocTypeFieldMetadata.ColumnNames.GlobalDocTypeFieldId, DocTypeFieldMetadata.ColumnNames.Id);
				}
				sqlText.AppendFormat(" LEFT OUTER JOIN [{0}] "
					+ "ON [{1}].[{2}] = [{0}].[{3}] "
					+ "AND [{4}].[{5}] = [{0}].[{6}]",
					docField.es.Source, postScanDocuments.es.Source,
					PostScanDocumentMetadata.ColumnNames.Id, PostScanDocumentFieldMetadata.ColumnNames.PostScanDocumentId,
					dtf.es.Source, DocTypeFieldMetadata.ColumnNames.Id, PostScanDocumentFieldMetadata.ColumnNames.DocTypeFieldId);
			}
			// Permissions
			if (groupIds.Count > 0)
			{
				sqlText.AppendFormat(" INNER JOIN [{0}] "
					+ "ON [{1}].[{2}] = [{0}].[{3}]",
					groupMembership.es.Source, postScanDocuments.es.Source,
					PostScanDocumentMetadata.ColumnNames.UserId, GroupMembershipMetadata.ColumnNames.UserId);
			}
			// Conditional
			sqlText.Append(" WHERE 1 = 1");
			// The WHERE opens with the always-true 1 = 1 and hasWhere starts true, so each later
			// condition is just prefixed with ' AND '. With empty lists, Global scope and no field
			// id the statement counts every row the joins produce.
			bool hasWhere = true;
			esParameters esParms = new esParameters();
			// Permissions
			if (userIds.Count > 0 || groupIds.Count > 0)
			{
				if (hasWhere)
				{
					sqlText.Append(" AND ");
				}
				else
				{
					hasWhere = true;
				}
				sqlText.Append("(");
			}
			if (userIds.Count > 0)
			{
				sqlText.Append(GetUserQueryForWorkflow(esParms, userIds));
			}
			if (userIds.Count > 0 && groupIds.Count > 0)
			{
				sqlText.Append(" OR ");
			}
			if (groupIds.Count > 0)
			{
				sqlText.Append(GetGroupQueryForWorkflow(esParms, groupIds));
			}
			if (userIds.Count > 0 || groupIds.Count > 0)
			{
				sqlText.Append(")");
			}
			if (scope == WorkflowRule.ScopeType.DocType)
			{
				if (hasWhere)
				{
					sqlText.Append(" AND ");
				}
				else
				{
					hasWhere = true;
				}
				sqlText.AppendFormat("[{0}].[{1}] = @docTypeId",
					postScanDocuments.es.Source, PostScanDocumentMetadata.ColumnNames.DocTypeId);
			}
			else if (scope == WorkflowRule.ScopeType.Catalog)
			{
				if (hasWhere)
				{
					sqlText.Append(" AND ");
				}
				else
				{
					hasWhere = true;
				}
				sqlText.AppendFormat("[{0}].[{1}] = @catalogId",
					docType.es.Source, DocTypeMetadata.ColumnNames.CatalogId);
			}
			// Fields
			if (docTypeFieldId.HasValue)
			{
				if (scope == WorkflowRule.ScopeType.Catalog || scope == WorkflowRule.ScopeType.Global)
				{
					if (hasWhere)
					{
						sqlText.Append(" AND ");
					}
					else
					{
						hasWhere = true;
					}
					sqlText.AppendFormat("[GlobalField].[{0}] = @docTypeFieldId",
						DocTypeFieldMetadata.ColumnNames.Id);
				}
				else
				{
					if (hasWhere)
					{
						sqlText.Append(" AND ");
					}
					else
					{
						hasWhere = true;
					}
					sqlText.AppendFormat("[{0}].[{1}] = @docTypeFieldId",
						dtf.es.Source, DocTypeFieldMetadata.ColumnNames.Id);
				}
				sqlText.Append(GetDocTypeFieldQueryForWorkflow(esParms, docTypeFieldEvalType, docTypeFieldId.Value, docTypeFieldValues, docTypeFieldValueType));
				esParms.Add("docTypeFieldId", docTypeFieldId.Value);
			}

			if (scope == WorkflowRule.ScopeType.DocType)
			{
				esParms.Add("docTypeId", docTypeId.Value);
			}
			else if (scope == WorkflowRule.ScopeType.Catalog)
			{
				esParms.Add("catalogId", catalogId.Value);
			}

			/* Execute */
			return (int)postScanDocuments.ExecuteScalar(esQueryType.Text, sqlText.ToString(), esParms);
		}

		/// <summary>
		/// Loads a window of documents whose value for one field was last modified long enough ago,
		/// numbered by that value's ModifiedUtc ascending. The field joins are unconditional
		/// because docTypeFieldId is required. A document with no stored value for the field has a
		/// NULL ModifiedUtc, which fails the age comparison, so it is never returned.
		/// </summary>
		public bool LoadByPostScanDocumentFieldAgeForWorkflow(
			WorkflowRule.ScopeType scope, Guid? docTypeId, Guid? catalogId,
			WorkflowTrigger.TriggerType.DocTypeFieldEvaluationType docTypeFieldEvalType,
			Guid docTypeFieldId, WorkflowTrigger.TriggerType.DocTypeFieldEvaluationType docTypeFieldEvaluationType,
			WorkflowRule.DocTypeFieldValueType? docTypeFieldValueType, List<object> docTypeFieldValues,
			Guid workflowRuleId, DateTime processDateTime, int rowStart, int rowEnd,
			string ageIntervalAsDatePart, int ageMultiplier,
			string scheduleResetIntervalAsDatePart, int scheduleResetMultiplier)
		{
			DocType docType = new DocType();
			PostScanDocumentField docField = new PostScanDocumentField();
			DocTypeField dtf = new DocTypeField();
			WorkflowRuleCompletion completion = new WorkflowRuleCompletion();
			ageIntervalAsDatePart = SanitizeDatePart(ageIntervalAsDatePart);
			scheduleResetIntervalAsDatePart = SanitizeDatePart(scheduleResetIntervalAsDatePart);

			/* Database command */
			StringBuilder sqlText = new StringBuilder();
			sqlText.Append("WITH [DravobexRowWithStatement] AS (");
			// ROW_NUMBER orders by the joined field value's ModifiedUtc, so the window is taken
			// oldest edit first rather than oldest document first.
			sqlText.AppendFormat("SELECT [{0}].*, ROW_NUMBER() OVER (ORDER BY [{1}].[{2}]) AS [AdmRow] FROM [{0}]",
				es.Source, docField.es.Source, PostScanDocumentFieldMetadata.ColumnNames.ModifiedUtc);
			// Catalog
			if (scope == WorkflowRule.ScopeType.Catalog)
			{
				sqlText.AppendFormat(" INNER JOIN [{0}] "
					+ "ON [{1}].[{2}] = [{0}].[{3}]", docType.es.Source, es.Source,
					PostScanDocumentMetadata.ColumnNames.DocTypeId, DocTypeMetadata.ColumnNames.Id);
			}
			// Fields
			sqlText.AppendFormat(" INNER JOIN [{0}] "
				+ "ON [{1}].[{2}] = [{0}].[{3}]", dtf.es.Source, es.Source,
				PostScanDocumentMetadata.ColumnNames.DocTypeId, DocTypeFieldMetadata.ColumnNames.DocTypeId);
			if (scope == WorkflowRule.ScopeType.Catalog || scope == WorkflowRule.ScopeType.Global)
			{
				sqlText.AppendFormat(" INNER JOIN [{0}] AS [GlobalField] "
					+ "ON [{0}].[{1}] = [GlobalField].[{2}]", dtf.es.Source,
					DocTypeFieldMetadata.ColumnNames.GlobalDocTypeFieldId, DocTypeFieldMetadata.ColumnNames.Id);
			}
			sqlText.AppendFormat(" LEFT OUTER JOIN [{0}] "
				+ "ON [{1}].[{2}] = [{0}].[{3}] "
				+ "AND [{4}].[{5}] = [{0}].[{6}]",
				docField.es.Source, es.Source, PostScanDocumentMetadata.ColumnNames.Id,
				PostScanDocumentFieldMetadata.ColumnNames.PostScanDocumentId, dtf.es.Source,
				DocTypeFieldMetadata.ColumnNames.Id, PostScanDocumentFieldMetadata.ColumnNames.DocTypeFieldId);
			// Last Workflow
			sqlText.AppendFormat(" LEFT OUTER JOIN [{0}] "
				+ "ON [{1}].[{2}] = [{0}].[{3}] "
				+ "AND [{0}].[{4}] = @workflowRuleId",
				completion.es.Source, es.Source, WorkflowRuleCompletionMetadata.ColumnNames.Id,
				WorkflowRuleCompletionMetadata.ColumnNames.PostScanDocumentId, WorkflowRuleCompletionMetadata.ColumnNames.WorkflowRuleId);
			// Conditional
			sqlText.AppendFormat(" WHERE [{0}].[{1}] <= DATEADD(\"{2}\", -{3}, @processDateTime)",
				docField.es.Source, PostScanDocumentFieldMetadata.ColumnNames.ModifiedUtc, ageIntervalAsDatePart, ageMultiplier);
			// Age is measured from the field value's ModifiedUtc, not the document's CreatedUtc;
			// the completion and reset test that follows matches LoadByAgeForWorkflow.
			sqlText.AppendFormat("  AND (["
				+ "{0}].[{1}] IS NULL", completion.es.Source, WorkflowRuleCompletionMetadata.ColumnNames.PostScanDocumentId);
			sqlText.AppendFormat("   OR ([{0}].[{1}] = @workflowRuleId "
				+ "AND @processDateTime >= DATEADD(\"{2}\", {3}, [{0}].[{4}])))",
				completion.es.Source, WorkflowRuleCompletionMetadata.ColumnNames.WorkflowRuleId,
				scheduleResetIntervalAsDatePart, scheduleResetMultiplier,
				WorkflowRuleCompletionMetadata.ColumnNames.ModifiedUtc);
			// Scope
			if (scope == WorkflowRule.ScopeType.DocType)
			{
				sqlText.AppendFormat("  AND [{0}].[{1}] = @docTypeId",
					es.Source, PostScanDocumentMetadata.ColumnNames.DocTypeId);
			}
			else if (scope == WorkflowRule.ScopeType.Catalog)
			{
				sqlText.AppendFormat("  AND [{0}].[{1}] = @catalogId",
					docType.es.Source, DocTypeMetadata.ColumnNames.CatalogId);
			}
			// Fields
			if (scope == WorkflowRule.ScopeType.Catalog || scope == WorkflowRule.ScopeType.Global)
			{
				sqlText.AppendFormat("  AND [GlobalField].[{0}] = @docTypeFieldId",
					DocTypeFieldMetadata.ColumnNames.Id);
			}
			else
			{
				sqlText.AppendFormat("  AND [{0}].[{1}] = @docTypeFieldId",
					dtf.es.Source, DocTypeFieldMetadata.ColumnNames.Id);
			}
			esParameters esParms = new esParameters();
			// Two evaluation-type arguments are involved: the clause is appended only when
			// docTypeFieldEvaluationType is Selected, while its content is built from
			// docTypeFieldEvalType. So HasValue or LacksValue passed as docTypeFieldEvalType has
			// an effect only when docTypeFieldEvaluationType is Selected.
			if (docTypeFieldEvaluationType == WorkflowTrigger.TriggerType.DocTypeFieldEvaluationType.Selected)
			{
				sqlText.Append(GetDocTypeFieldQueryForWorkflow(esParms, docTypeFieldEvalType, docTypeFieldId, docTypeFieldValues, docTypeFieldValueType));
			}
			// Window
			sqlText.Append(") SELECT * FROM [DravobexRowWithStatement] "
				+ "WHERE [AdmRow] BETWEEN @rowStart AND @rowEnd");

			// The field filter above always writes @docTypeFieldId, so the value is added
			// unconditionally here.
			esParms.Add("docTypeFieldId", docTypeFieldId);
			if (scope == WorkflowRule.ScopeType.DocType)
			{
				esParms.Add("docTypeId", docTypeId.Value);
			}
			else if (scope == WorkflowRule.ScopeType.Catalog)
			{
				esParms.Add("catalogId", catalogId.Value);
			}
			esParms.Add("workflowRuleId", workflowRuleId);
			esParms.Add("processDateTime", processDateTime);
			esParms.Add("rowStart", rowStart);
			esParms.Add("rowEnd", rowEnd);

			return base.Load(esQueryType.Text, sqlText.ToString(), esParms);
		}

		/// <summary>
		/// Single-document count for a field-age trigger: 0 when the document is absent, has no
		/// stored value for the field, the value was modified too recently, or the Selected test
		/// fails. useGlobalField decides whether docTypeFieldId is a global field id or the
		/// doc-type field's own id; no completion or reset check is made.
		/// </summary>
		public static int CheckPostScanDocumentFieldAgeForWorkflow(
			Guid PostScanDocumentId, WorkflowTrigger.TriggerType.DocTypeFieldEvaluationType docTypeFieldEvalType,
			Guid docTypeFieldId, bool useGlobalField, WorkflowTrigger.TriggerType.DocTypeFieldEvaluationType docTypeFieldEvaluationType,
			WorkflowRule.DocTypeFieldValueType? docTypeFieldValueType, List<object> docTypeFieldValues,
			DateTime processDateTime, string ageIntervalAsDatePart, int ageMultiplier)
		{
			PostScanDocumentCollection coll = new PostScanDocumentCollection();
			PostScanDocumentField docField = new PostScanDocumentField();
			DocTypeField dtf = new DocTypeField();
			WorkflowRuleCompletion completion = new WorkflowRuleCompletion();
			ageIntervalAsDatePart = SanitizeDatePart(ageIntervalAsDatePart);

			/* Database command */
			StringBuilder sqlText = new StringBuilder();
			sqlText.AppendFormat("SELECT COUNT(*) FROM [{0}]", coll.es.Source);
			// Fields
			sqlText.AppendFormat(" INNER JOIN [{0}] "
				+ "ON [{1}].[{2}] = [{0}].[{3}]", dtf.es.Source, coll.es.Source, PostScanDocumentMetadata.ColumnNames.DocTypeId, DocTypeFieldMetadata.ColumnNames.DocTypeId);
			if (useGlobalField)
			{
				sqlText.AppendFormat(" INNER JOIN [{0}] AS [GlobalField] "
					+ "ON [{0}].[{1}] = [GlobalField].[{2}]", dtf.es.Source, DocTypeFieldMetadata.ColumnNames.GlobalDocTypeFieldId, DocTypeFieldMetadata.ColumnNames.Id);
			}
			sqlText.AppendFormat(" LEFT OUTER JOIN [{0}] "
				+ "ON [{1}].[{2}] = [{0}].[{3}] "
				+ "AND [{4}].[{5}] = [{0}].[{6}]",
				docField.es.Source, coll.es.Source, PostScanDocumentMetadata.ColumnNames.Id,
				PostScanDocumentFieldMetadata.ColumnNames.PostScanDocumentId, dtf.es.Source,
				DocTypeFieldMetadata.ColumnNames.Id, PostScanDocumentFieldMetadata.ColumnNames.DocTypeFieldId);
			// Conditional
			sqlText.AppendFormat(" WHERE [{0}].[{1}] = @PostScanDocumentId",
				coll.es.Source, PostScanDocumentMetadata.ColumnNames.Id);
			// Comparing the field value's ModifiedUtc drops rows where the left join found no
			// value, since NULL never satisfies <=.
			sqlText.AppendFormat("  AND [{0}].[{1}] <= DATEADD(\"{2}\", -{3}, @processDateTime)",
				docField.es.Source, PostScanDocumentFieldMetadata.ColumnNames.ModifiedUtc, ageIntervalAsDatePart, ageMultiplier);
			// Fields
			if (useGlobalField)
			{
				sqlText.AppendFormat("  AND [GlobalField].[{0}] = @docTypeFieldId",
					DocTypeFieldMetadata.ColumnNames.Id);
			}
			else
			{
				sqlText.AppendFormat("  AND [{0}].[{1}] = @docTypeFieldId",
					dtf.es.Source, DocTypeFieldMetadata.ColumnNames.Id);
			}
			esParameters esParms = new esParameters();
			if (docTypeFieldEvaluationType == WorkflowTrigger.TriggerType.DocTypeFieldEvaluationType.Selected)
			{
				sqlText.Append(GetDocTypeFieldQueryForWorkflow(esParms, docTypeFieldEvalType, docTypeFieldId, docTypeFieldValues, docTypeFieldValueType));
			}

			// Parameters
			esParms.Add("PostScanDocumentId", PostScanDocumentId);
			esParms.Add("docTypeFieldId", docTypeFieldId);
			esParms.Add("processDateTime", processDateTime);

			return (int)coll.ExecuteScalar(esQueryType.Text, sqlText.ToString(), esParms);
		}
		
		/// <summary>
		/// Load PostScanDocuments rows (page of data) for a given user that the user has permission to see.
		/// </summary>
		/// <param name="userId"></param>
		/// <param name="pageNumber"></param>
		/// <param name="pageSize"></param>
		/// <param name="orderDataType">Numeric, Date, or Text field</param>
		/// <param name="orderTable">Schema.Table name of the PostScanDocument that has the orderColumn.
		///                          I.E. "PostScanDocument" if ordering by a PostScanDocument.* column
		///							        or "PostScanDocumentField" if ordering by a field in the doc.</param>
		/// <param name="orderColumn">Literal Column name of the PostScanDocument that you are ordering by. (Should be null if orderDocTypeField is entered.)
		///							  I.E. "Id" for PostScanDocument.Id or "DocumentPath" for a field in the doc</param>
		/// <param name="orderDocTypeField">Name of the DocTypeField that you are ordering by. This is a way to sort by a specific DocTypeField. (Should be null if orderColumn is entered.)</param>
		/// <param name="orderDescending">To sort descending is true, ascending is false.</param>
		/// <param name="columnInfoItems">Array of ColumnInfo objects containing all the sortable
		/// properties and special comparison data for those properties.</param>
		/// <returns>A load of PostScanDocuments with their specified column ordering.</returns>
		public bool LoadByUserPaged(Guid userId, Guid? postScanDocumentId, int pageNumber, int pageSize,
			DocTypeFieldDataType orderDataType, string orderTable, string orderColumn, string orderDocTypeField, bool orderDescending, ColumnFilters2 columnFilters,
			GridColumn.ColumnInfoCollection columnInfoItems, params esQueryItem[] fieldsToReturn)
		{
			// Entity instances used only for their table names in the SQL below.
			DocType dtQuery = new DocType();
			Catalog catQuery = new Catalog();
			DocTypeField dtfQuery = new DocTypeField();
			PostScanDocumentField psdfQuery = new PostScanDocumentField();
			DocTypePermission dtpQuery = new DocTypePermission();
			GroupMembership gmQuery = new GroupMembership();

			// userIds comes from UserSubstitute.GetUserIdsForWhichUserIsSubstitute and is used
			// both for the IN list placeholders and, near the end, for their values through
			// Common.AddUserIdInClauseParamValues, so both steps must see this same array.
			Guid[] userIds = UserSubstitute.GetUserIdsForWhichUserIsSubstitute(userId);

			// Because this is also used in NoteCollection, we must create this string
			// using the ':' to ensure that the ':' is found when doing the replacement...
			string userIdInClauseParams = Common.GetUserIdInClauseParams(userIds);

			//Calculate the paging
			int rowFirst = ((pageNumber - 1) * pageSize) + 1;
			// Rows are numbered from 1, so page 3 with pageSize 25 gives rowFirst 51 and rowLast
			// 75. pageNumber is expected to start at 1: page 0 would give -24 to 0 and return
			// nothing.
			int rowLast = (pageNumber) * pageSize;

			//boolean for easy determination of how to order
			bool orderByDocTypeField = (!String.IsNullOrEmpty(orderDocTypeField));
			// Column and Table value must match what Grid.com uses to set this column as the one to order with.
			string fileAndDocumentOrder = "";
			// Ordering by this table's DocumentPath is handled specially: rows are sorted by the
			// file name after the last backslash instead of the whole path.
			if (orderTable == es.Source && orderColumn == "DocumentPath")
			{
				fileAndDocumentOrder = "1";
			}
			bool orderByFileAndDocument = (fileAndDocumentOrder != "");

			//Check to see what the order by is set too
			string orderDir = "ASC";
			if (orderDescending == true)
			{
				orderDir = "DESC";
			}

			//Create columns to select
			StringBuilder select = new StringBuilder();
			// With requested fields each becomes ' [table].[name],' and the final comma is removed
			// by shortening the builder one character, so Id and DocTypeId give ' [T].[Id],
			// [T].[DocTypeId]'. With none, every column of the table is selected.
			if (fieldsToReturn != null && fieldsToReturn.Length != 0)
			{
				foreach (EntitySpaces.Interfaces.esQueryItem qi in fieldsToReturn)
				{
					select.AppendFormat(" [{0}].[{1}],", es.Source, qi.ToString());
				}
				select.Length -= 1;
			}
			else
			{
				select.AppendFormat(" [{0}].*", es.Source);
			}


			//Create sql text
			StringBuilder sqlText = new StringBuilder();
			sqlText.Append("WITH [DravobexRowWithStatement] AS (");
			// The outer select reads from a derived table named like the document table, so
			// '[table].*' and the requested fields resolve to it; that derived table adds
			// AdmOrderByColumn, which ROW_NUMBER numbers in the chosen direction.
			sqlText.AppendFormat("SELECT {0}, ROW_NUMBER() OVER (ORDER BY [AdmOrderByColumn] {1}) AS [AdmRow]", select.ToString(), orderDir);
			if (orderByDocTypeField)
			{
				// Starts as the escaped orderColumn and is replaced by the numeric, date or text
				// value column for those data types; any other data type keeps the caller's column
				// name.
				string columnName = EscapeIdentifier(orderColumn);  // PostScanDocumentField database text data storage column name.

				switch (orderDataType)
				{
					case DocTypeFieldDataType.Numeric:
						columnName = PostScanDocumentFieldMetadata.ColumnNames.FieldNumeric;
						break;
					case DocTypeFieldDataType.Date:
						columnName = PostScanDocumentFieldMetadata.ColumnNames.FieldDate;
						break;
					case DocTypeFieldDataType.Text:
						columnName = PostScanDocumentFieldMetadata.ColumnNames.FieldText;
						break;
				}

				// The order value is the document's stored value for the named field, read through
				// the DocumentFieldForOrder alias that is joined below.
				sqlText.AppendFormat("FROM (SELECT DISTINCT [{0}].*, [DocumentFieldForOrder].[{1}] AS [AdmOrderByColumn]", es.Source, columnName);
			}
			else if (orderByFileAndDocument)
			{
				// Takes the text after the last backslash: start = LEN - CHARINDEX('\',
				// REVERSE(path)) + 2. Example: 'C:\scan\a.tif' has length 13 and its last
				// backslash is 6th from the end, so start is 9 and the value is 'a.tif'. A path
				// with no backslash gives CHARINDEX 0 and a start past the end, so the sort value
				// is empty; at most 260 characters are taken.
				sqlText.AppendFormat(" FROM (SELECT DISTINCT [{0}].*, SUBSTRING([{1}].[{2}],LEN([{1}].[{2}])-CHARINDEX('\\',REVERSE([{1}].[{2}]))+2,260) AS [AdmOrderByColumn]", es.Source, EscapeIdentifier(orderTable), EscapeIdentifier(orderColumn));
			}
			else
			{
				// Default: sort on the caller's table and column, each with ']' doubled by
				// EscapeIdentifier before going inside brackets; the table has to be one named in
				// the FROM or joins for the reference to resolve.
				sqlText.AppendFormat(" FROM (SELECT DISTINCT [{0}].*, [{1}].[{2}] AS [AdmOrderByColumn]", es.Source, EscapeIdentifier(orderTable), EscapeIdentifier(orderColumn));
			}

			sqlText.AppendFormat(" FROM [{0}]", es.Source);
			StringBuilder sqlTextJoin = new StringBuilder();
			// Joins are kept in their own builder so the grid filter step can append more before
			// they are placed after the FROM. The doc-type and catalog joins are inner, so
			// documents whose doc type or catalog row is missing never appear.
			sqlTextJoin.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", dtQuery.es.Source, es.Source, PostScanDocumentMetadata.ColumnNames.DocTypeId, dtQuery.es.Source, DocTypeMetadata.ColumnNames.Id);
			sqlTextJoin.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", catQuery.es.Source, dtQuery.es.Source, DocTypeMetadata.ColumnNames.CatalogId, catQuery.es.Source, CatalogMetadata.ColumnNames.Id);
			if (orderByDocTypeField)
			{
				// Both order joins are left outer and the field is chosen by Name through
				// @orderField, so documents whose doc type lacks a field of that name, or have no
				// stored value for it, remain with a NULL order value.
				sqlTextJoin.AppendFormat(" LEFT OUTER JOIN [{0}] AS [DocTypeFieldForOrder] ON [{1}].[{2}] = [DocTypeFieldForOrder].[{3}] AND [DocTypeFieldForOrder].[{4}] = @orderField", dtfQuery.es.Source, dtQuery.es.Source, DocTypeMetadata.ColumnNames.Id, DocTypeFieldMetadata.ColumnNames.DocTypeId, DocTypeFieldMetadata.ColumnNames.Name);
				sqlTextJoin.AppendFormat(" LEFT OUTER JOIN [{0}] AS [DocumentFieldForOrder] ON [DocTypeFieldForOrder].[{1}] = [DocumentFieldForOrder].[{2}] AND [DocumentFieldForOrder].[{3}] = [{4}].[{5}] ",
					psdfQuery.es.Source, DocTypeFieldMetadata.ColumnNames.Id, PostScanDocumentFieldMetadata.ColumnNames.DocTypeFieldId, PostScanDocumentFieldMetadata.ColumnNames.PostScanDocumentId, es.Source, PostScanDocumentMetadata.ColumnNames.Id);
			}
			// Permission rows are joined only for documents in the 'Catalog' queue type; for
			// 'User' queue documents the permission columns stay NULL. Each matching permission
			// and group membership row yields its own joined row, which is why the inner select
			// uses DISTINCT before numbering.
			sqlTextJoin.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}] AND [{5}].[{6}] = 'Catalog'", dtpQuery.es.Source, dtQuery.es.Source, DocTypeMetadata.ColumnNames.Id, dtpQuery.es.Source, DocTypePermissionMetadata.ColumnNames.DocTypeId, this.es.Source, PostScanDocumentMetadata.ColumnNames.QueueType);
			sqlTextJoin.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", gmQuery.es.Source, dtpQuery.es.Source, DocTypePermissionMetadata.ColumnNames.GroupId, gmQuery.es.Source, GroupMembershipMetadata.ColumnNames.GroupId);
			StringBuilder sqlTextWhere = new StringBuilder();
			// A document is visible when it is in the 'User' queue and owned by one of userIds, or
			// in the 'Catalog' queue with a permission whose AllowDocAdd is 1 granted to one of
			// userIds directly or through a group they belong to. The IN list text comes from
			// Common.GetUserIdInClauseParams; its values are added later.
			sqlTextWhere.AppendFormat(" WHERE (([{0}].[{1}] = 'User' AND [{2}].[{3}] IN ({4}))", this.es.Source, PostScanDocumentMetadata.ColumnNames.QueueType, this.es.Source, PostScanDocumentMetadata.ColumnNames.UserId, userIdInClauseParams);
			sqlTextWhere.AppendFormat("  OR ([{0}].[{1}] = 'Catalog' AND [{2}].[{3}] = 1 ", this.es.Source, PostScanDocumentMetadata.ColumnNames.QueueType, dtpQuery.es.Source, DocTypePermissionMetadata.ColumnNames.AllowDocAdd);
			sqlTextWhere.AppendFormat("   AND ([{0}].[{1}] IN ({4}) OR [{2}].[{3}] IN ({4}))))", dtpQuery.es.Source, DocTypePermissionMetadata.ColumnNames.UserId, gmQuery.es.Source, GroupMembershipMetadata.ColumnNames.UserId, userIdInClauseParams);
			// The optional document id narrows the result to that one document, and only if it
			// passes the visibility test.
			if (postScanDocumentId.HasValue)
			{
				sqlTextWhere.AppendFormat("  AND [{0}].[{1}] = @postScanDocumentId", es.Source, PostScanDocumentMetadata.ColumnNames.Id);
			}

			//filters
			esParameters esParams = new esParameters();
			// CreateFilterClauses receives the join and where builders and the parameter set by
			// ref, so the clauses and parameters it adds for the column filters land in the final
			// text; it must run after the fixed WHERE is built and before the builders are
			// appended to sqlText.
			GridColumn.CreateFilterClauses(GridColumn.TypeOfGrid.CodingQueue, columnFilters, true, ref sqlTextJoin, ref sqlTextWhere, ref esParams, columnInfoItems);

			sqlText.Append(sqlTextJoin);
			sqlText.Append(sqlTextWhere);
			// Closes the derived table and names it after the document table, which the outer
			// select list refers to.
			sqlText.AppendFormat(" ) AS [{0}]", es.Source);

			sqlText.Append(")");
			sqlText.Append("SELECT * FROM [DravobexRowWithStatement]");
			// Window bounds are inclusive and come from the page arithmetic above.
			sqlText.Append("WHERE [AdmRow] BETWEEN @rowFirst AND @rowLast");

			// Add the userIdInClause values.
			Common.AddUserIdInClauseParamValues(esParams, userIds);

			if (postScanDocumentId.HasValue)
			{
				esParams.Add("postScanDocumentId", postScanDocumentId.Value);
			}
			esParams.Add("rowFirst", rowFirst);
			esParams.Add("rowLast", rowLast);

			//only set an order param if we are ordering by a DocType column
			if (orderByDocTypeField)
			{
				// Added only for document-field ordering, since only that branch writes
				// @orderField.
				esParams.Add("orderField", orderDocTypeField);
			}

			bool retVal = base.Load(esQueryType.Text, sqlText.ToString(), esParams);

			return retVal;
		}

		/// <summary>
		/// Admin counterpart of LoadByUserPaged with the same paging, ordering and filter steps.
		/// Visibility rests only on doc-type permissions: a document is included when a permission
		/// with AllowDocAdd 1 is granted to one of userIds directly or through group membership,
		/// whatever its queue type or owner. It can also sort by the owning user's DomainUserName,
		/// which adds a join to the User table.
		/// </summary>
		public bool LoadByAdminPaged(Guid userId, Guid? postScanDocumentId, int pageNumber, int pageSize,
			DocTypeFieldDataType orderDataType, string orderTable, string orderColumn, string orderDocTypeField, bool orderDescending, ColumnFilters2 columnFilters,
			GridColumn.ColumnInfoCollection columnInfoItems, params esQueryItem[] fieldsToReturn)
		{
			DocType dtQuery = new DocType();
			Catalog catQuery = new Catalog();
			DocTypeField dtfQuery = new DocTypeField();
			PostScanDocumentField psdfQuery = new PostScanDocumentField();
			DocTypePermission dtpQuery = new DocTypePermission();
			GroupMembership gmQuery = new GroupMembership();
			User uQuery = new User();

			Guid[] userIds = UserSubstitute.GetUserIdsForWhichUserIsSubstitute(userId);
			// Because this is also used in NoteCollection, we must create this string
			// using the ':' to ensure that the ':' is found when doing the replacement...
			string userIdInClauseParams = Common.GetUserIdInClauseParams(userIds);

			//Calculate the paging
			int rowFirst = ((pageNumber - 1) * pageSize) + 1;
			int rowLast = (pageNumber) * pageSize;

			//boolean for easy determination of how to order
			bool orderByDocTypeField = (!String.IsNullOrEmpty(orderDocTypeField));
			// Column and Table value must match what Grid.com uses to set this column as the one to order with.
			string fileAndDocumentOrder = "";
			if (orderTable == es.Source && orderColumn == "DocumentPath")
			{
				fileAndDocumentOrder = "1";
			}
			bool orderByFileAndDocument = (fileAndDocumentOrder != "");
			// True only for the User table's DomainUserName; the User join below is added just for
			// this case, because the default order branch then names that table.
			bool orderByUserDomain = orderTable == uQuery.es.Source && orderColumn == "DomainUserName";

			//Check to see what the order by is set too
			string orderDir = "ASC";
			if (orderDescending == true)
			{
				orderDir = "DESC";
			}

			//Create columns to select
			StringBuilder select = new StringBuilder();
			if (fieldsToReturn != null && fieldsToReturn.Length != 0)
			{
				foreach (EntitySpaces.Interfaces.esQueryItem qi in fieldsToReturn)
				{
					select.AppendFormat(" [{0}].[{1}],", es.Source, qi.ToString());
				}
				select.Length -= 1;
			}
			else
			{
				select.AppendFormat(" [{0}].*", es.Source);
			}

			//Create sql text
			StringBuilder sqlText = new StringBuilder();
			sqlText.Append("WITH [DravobexRowWithStatement] AS (");
			sqlText.AppendFormat("SELECT {0}, ROW_NUMBER() OVER (ORDER BY [AdmOrderByColumn] {1}) AS [AdmRow]", select.ToString(), orderDir);
			if (orderByDocTypeField)
			{
				string columnName = EscapeIdentifier(orderColumn);  // PostScanDocumentField database text data storage column name.

				switch (orderDataType)
				{
					case DocTypeFieldDataType.Numeric:
						columnName = PostScanDocumentFieldMetadata.ColumnNames.FieldNumeric;
						break;
					case DocTypeFieldDataType.Date:
						columnName = PostScanDocumentFieldMetadata.ColumnNames.FieldDate;
						break;
					case DocTypeFieldDataType.Text:
						columnName = PostScanDocumentFieldMetadata.ColumnNames.FieldText;
						break;
				}

				// Unlike the user version, the value is read through the PostScanDocumentField
				// table name itself rather than an alias, matching the joins below.
				sqlText.AppendFormat("FROM (SELECT DISTINCT [{0}].*, [{1}].[{2}] AS [AdmOrderByColumn]", es.Source, psdfQuery.es.Source, columnName);
			}
			else if (orderByFileAndDocument)
			{
				sqlText.AppendFormat(" FROM (SELECT DISTINCT [{0}].*, SUBSTRING([{1}].[{2}],LEN([{1}].[{2}])-CHARINDEX('\\',REVERSE([{1}].[{2}]))+2,260) AS [AdmOrderByColumn]", es.Source, EscapeIdentifier(orderTable), EscapeIdentifier(orderColumn));
			}
			else
			{
				sqlText.AppendFormat(" FROM (SELECT DISTINCT [{0}].*, [{1}].[{2}] AS [AdmOrderByColumn]", es.Source, EscapeIdentifier(orderTable), EscapeIdentifier(orderColumn));
			}

			sqlText.AppendFormat(" FROM [{0}]", es.Source);
			StringBuilder sqlTextJoin = new StringBuilder();
			sqlTextJoin.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", dtQuery.es.Source, es.Source, PostScanDocumentMetadata.ColumnNames.DocTypeId, dtQuery.es.Source, DocTypeMetadata.ColumnNames.Id);
			sqlTextJoin.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", catQuery.es.Source, dtQuery.es.Source, DocTypeMetadata.ColumnNames.CatalogId, catQuery.es.Source, CatalogMetadata.ColumnNames.Id);

			// If sorting by UserName or Domain User Name (which is the full name of the user) then we need to join with the user table.
			if (orderByUserDomain)
			{
				sqlTextJoin.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", uQuery.es.Source, es.Source, PostScanDocumentMetadata.ColumnNames.UserId, uQuery.es.Source, UserMetadata.ColumnNames.Id);
			}

			if (orderByDocTypeField)
			{
				// For admin ordering the field definition is an inner join and the WHERE requires
				// its Name to equal @orderField, so documents whose doc type has no field of that
				// name are left out; those with the field but no stored value keep a NULL order
				// value through the left join.
				sqlTextJoin.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", dtfQuery.es.Source, dtQuery.es.Source, DocTypeMetadata.ColumnNames.Id, dtfQuery.es.Source, DocTypeFieldMetadata.ColumnNames.DocTypeId);
				sqlTextJoin.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}] AND [{5}].[{6}] = [{7}].[{8}]",
					psdfQuery.es.Source, dtfQuery.es.Source, DocTypeFieldMetadata.ColumnNames.Id, psdfQuery.es.Source, PostScanDocumentFieldMetadata.ColumnNames.DocTypeFieldId, es.Source, PostScanDocumentMetadata.ColumnNames.Id, psdfQuery.es.Source, PostScanDocumentFieldMetadata.ColumnNames.PostScanDocumentId);
			}
			// Unlike the user query, the permission join is not limited to the 'Catalog' queue
			// type.
			sqlTextJoin.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", dtpQuery.es.Source, dtQuery.es.Source, DocTypeMetadata.ColumnNames.Id, dtpQuery.es.Source, DocTypePermissionMetadata.ColumnNames.DocTypeId);
			sqlTextJoin.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", gmQuery.es.Source, dtpQuery.es.Source, DocTypePermissionMetadata.ColumnNames.GroupId, gmQuery.es.Source, GroupMembershipMetadata.ColumnNames.GroupId);
			StringBuilder sqlTextWhere = new StringBuilder();
			// The whole visibility test: AllowDocAdd is 1 and the permission names one of userIds
			// or a group one of them is in. Doc types with no matching permission drop out, since
			// the NULL columns from the left joins fail both tests.
			sqlTextWhere.AppendFormat(" WHERE (([{0}].[{1}] = 1 ", dtpQuery.es.Source, DocTypePermissionMetadata.ColumnNames.AllowDocAdd);
			sqlTextWhere.AppendFormat("   AND ([{0}].[{1}] IN ({4}) OR [{2}].[{3}] IN ({4}))))", dtpQuery.es.Source, DocTypePermissionMetadata.ColumnNames.UserId, gmQuery.es.Source, GroupMembershipMetadata.ColumnNames.UserId, userIdInClauseParams);
			if (postScanDocumentId.HasValue)
			{
				sqlTextWhere.AppendFormat("  AND [{0}].[{1}] = @postScanDocumentId", es.Source, PostScanDocumentMetadata.ColumnNames.Id);
			}
			if (orderByDocTypeField)
			{
				// Narrows the field-definition join to the field named by @orderField.
				sqlTextWhere.AppendFormat("  AND [{0}].[{1}] = @orderField", dtfQuery.es.Source, DocTypeFieldMetadata.ColumnNames.Name);
			}

			//filters
			esParameters esParams = new esParameters();
			GridColumn.CreateFilterClauses(GridColumn.TypeOfGrid.CodingQueue, columnFilters, true, ref sqlTextJoin, ref sqlTextWhere, ref esParams, columnInfoItems);

			sqlText.Append(sqlTextJoin);
			sqlText.Append(sqlTextWhere);
			sqlText.AppendFormat(" ) AS [{0}]", es.Source);

			sqlText.Append(")");
			sqlText.Append("SELECT * FROM [DravobexRowWithStatement]");
			sqlText.Append("WHERE [AdmRow] BETWEEN @rowFirst AND @rowLast");

			// Add the userIdInClause values.
			Common.AddUserIdInClauseParamValues(esParams, userIds);

			if (postScanDocumentId.HasValue)
			{
				esParams.Add("postScanDocumentId", postScanDocumentId.Value);
			}
			esParams.Add("rowFirst", rowFirst);
			esParams.Add("rowLast", rowLast);

			//only set an order param if we are ordering by a DocType column
			if (orderByDocTypeField)
			{
				esParams.Add("orderField", orderDocTypeField);
			}

			bool retVal = base.Load(esQueryType.Text, sqlText.ToString(), esParams);

			return retVal;
		}

		/// <summary>
		/// This function gets a count of the coding queue items the user has permission to see.
		/// </summary>
		/// <param name="userId">User Id.</param>
		/// <param name="postScanDocumentId">Optional Post Scan Document Id.</param>
		/// <param name="columnFilters">Column filters.</param>
		/// <param name="columnInfoItems">Info items in the column.</param>
		/// <returns>An integer count of the items based upon the query.</returns>
		public static int GetCountByUser(Guid userId, Guid? postScanDocumentId, ColumnFilters2 columnFilters,
			GridColumn.ColumnInfoCollection columnInfoItems)
		{
			// Runs the count inside SqlDeadlockRetry.Execute, passing the core query as a lambda
			// plus two label strings; all the SQL lives in GetCountByUserCore.
			return SqlDeadlockRetry.Execute<int>(()=> {
				return PostScanDocumentCollection.GetCountByUserCore(userId, postScanDocumentId, columnFilters, columnInfoItems);
			}, "PostScanDocumentCollection.GetCountByUser", "Capture Service");
		}

		/// <summary>
		/// Counts what LoadByUserPaged shows across all pages: the same joins, visibility test,
		/// optional document id and grid filters, without the order joins or row numbering.
		/// COUNT(*) runs over a SELECT DISTINCT of the document columns, so rows multiplied by the
		/// permission and group joins count once.
		/// </summary>
		private static int GetCountByUserCore(Guid userId, Guid? postScanDocumentId, ColumnFilters2 columnFilters,
			GridColumn.ColumnInfoCollection columnInfoItems)
		{
			PostScanDocumentCollection coll = new PostScanDocumentCollection();
			DocType dtDocType = new DocType();
			Catalog dtCatalog = new Catalog();
			DocTypePermission dtdtPermission = new DocTypePermission();
			GroupMembership dtDocTypeGM = new GroupMembership();

			Guid[] userIds = UserSubstitute.GetUserIdsForWhichUserIsSubstitute(userId);
			// Because this is also used in NoteCollection, we must create this string
			// using the ':' to ensure that the ':' is found when doing the replacement...
			string userIdInClauseParams = Common.GetUserIdInClauseParams(userIds);

			/* Database command */
			StringBuilder sqlText = new StringBuilder();
			// AppendFormat with an empty argument array simply appends the text.
			sqlText.AppendFormat("SELECT COUNT(*)", new object[] { });
			sqlText.AppendFormat(" FROM (SELECT DISTINCT [{0}].*", coll.es.Source);
			sqlText.AppendFormat(" FROM [{0}]", coll.es.Source);
			StringBuilder sqlTextJoin = new StringBuilder();
			sqlTextJoin.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", dtDocType.es.Source, coll.es.Source, PostScanDocumentMetadata.ColumnNames.DocTypeId, dtDocType.es.Source, DocTypeMetadata.ColumnNames.Id);
			sqlTextJoin.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", dtCatalog.es.Source, dtDocType.es.Source, DocTypeMetadata.ColumnNames.CatalogId, dtCatalog.es.Source, CatalogMetadata.ColumnNames.Id);
			sqlTextJoin.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}] AND [{5}].[{6}] = 'Catalog'", dtdtPermission.es.Source, dtDocType.es.Source, DocTypeMetadata.ColumnNames.Id, dtdtPermission.es.Source, DocTypePermissionMetadata.ColumnNames.DocTypeId, coll.es.Source, PostScanDocumentMetadata.ColumnNames.QueueType);
			sqlTextJoin.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", dtDocTypeGM.es.Source, dtdtPermission.es.Source, DocTypePermissionMetadata.ColumnNames.GroupId, dtDocTypeGM.es.Source, GroupMembershipMetadata.ColumnNames.GroupId);

			StringBuilder sqlTextWhere = new StringBuilder();
			sqlTextWhere.AppendFormat(" WHERE (([{0}].[{1}] = 'User' AND [{2}].[{3}] IN ({4}))", coll.es.Source, PostScanDocumentMetadata.ColumnNames.QueueType, coll.es.Source, PostScanDocumentMetadata.ColumnNames.UserId, userIdInClauseParams);
			sqlTextWhere.AppendFormat("  OR ([{0}].[{1}] = 'Catalog' AND [{2}].[{3}] = 1", coll.es.Source, PostScanDocumentMetadata.ColumnNames.QueueType, dtdtPermission.es.Source, DocTypePermissionMetadata.ColumnNames.AllowDocAdd);
			sqlTextWhere.AppendFormat("   AND ([{0}].[{1}] IN ({4}) OR [{2}].[{3}] IN ({4}))))", dtdtPermission.es.Source, DocTypePermissionMetadata.ColumnNames.UserId, dtDocTypeGM.es.Source, GroupMembershipMetadata.ColumnNames.UserId, userIdInClauseParams);
			if (postScanDocumentId.HasValue)
			{
				sqlTextWhere.AppendFormat("  AND [{0}].[{1}] = @postScanDocumentId", coll.es.Source, PostScanDocumentMetadata.ColumnNames.Id);
			}

			//filters
			esParameters esParams = new esParameters();
			GridColumn.CreateFilterClauses(GridColumn.TypeOfGrid.CodingQueue, columnFilters, true, ref sqlTextJoin, ref sqlTextWhere, ref esParams, columnInfoItems);

			sqlText.Append(sqlTextJoin);
			sqlText.Append(sqlTextWhere);
			// SQL Server requires a derived table to be named; the document table's name is
			// reused.
			sqlText.AppendFormat(") AS [{0}]", coll.es.Source);

			// Add the userIdInClause values.
			Common.AddUserIdInClauseParamValues(esParams, userIds);

			if (postScanDocumentId.HasValue)
			{
				esParams.Add("postScanDocumentId", postScanDocumentId.Value);
			}

			/* Execute */
			return (int)coll.ExecuteScalar(esQueryType.Text, sqlText.ToString(), esParams);
		}

		/// <summary>
		/// This function gets a count of the admin coding queue.
		/// </summary>
		/// <param name="userId">User Id.</param>
		/// <param name="postScanDocumentId">Optional Post Scan Document Id.</param>
		/// <param name="columnFilters">Column filters.</param>
		/// <param name="columnInfoItems">Info items in the columns.</param>
		/// <returns>An integer count of the items based upon the query.</returns>
		public static int GetCountByAdmin(Guid userId, Guid? postScanDocumentId, ColumnFilters2 columnFilters,
			GridColumn.ColumnInfoCollection columnInfoItems)
		{
			// Same wrapper as GetCountByUser, around the admin count.
			return SqlDeadlockRetry.Execute<int>(() => {
				return PostScanDocumentCollection.GetCountByAdminCore(userId, postScanDocumentId, columnFilters, columnInfoItems);
			}, "PostScanDocumentCollection.GetCountByAdmin", "Capture Service");
		}

		/// <summary>
		/// Counts what LoadByAdminPaged shows: permission-based visibility only, with no queue-type
		/// condition, counted over SELECT DISTINCT so duplicates from the permission and group
		/// joins count once.
		/// </summary>
		private static int GetCountByAdminCore(Guid userId, Guid? postScanDocumentId, ColumnFilters2 columnFilters,
			GridColumn.ColumnInfoCollection columnInfoItems)
		{
			PostScanDocumentCollection coll = new PostScanDocumentCollection();
			DocType dtDocType = new DocType();
			Catalog dtCatalog = new Catalog();
			DocTypePermission dtdtPermission = new DocTypePermission();
			GroupMembership dtDocTypeGM = new GroupMembership();

			Guid[] userIds = UserSubstitute.GetUserIdsForWhichUserIsSubstitute(userId);
			// Because this is also used in NoteCollection, we must create this string
			// using the ':' to ensure that the ':' is found when doing the replacement...
			string userIdInClauseParams = Common.GetUserIdInClauseParams(userIds);

			/* Database command */
			StringBuilder sqlText = new StringBuilder();
			sqlText.AppendFormat("SELECT COUNT(*)", new object[] { });
			sqlText.AppendFormat(" FROM (SELECT DISTINCT [{0}].*", coll.es.Source);
			sqlText.AppendFormat(" FROM [{0}]", coll.es.Source);
			StringBuilder sqlTextJoin = new StringBuilder();
			sqlTextJoin.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", dtDocType.es.Source, coll.es.Source, PostScanDocumentMetadata.ColumnNames.DocTypeId, dtDocType.es.Source, DocTypeMetadata.ColumnNames.Id);
			sqlTextJoin.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", dtCatalog.es.Source, dtDocType.es.Source, DocTypeMetadata.ColumnNames.CatalogId, dtCatalog.es.Source, CatalogMetadata.ColumnNames.Id);
			sqlTextJoin.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", dtdtPermission.es.Source, dtDocType.es.Source, DocTypeMetadata.ColumnNames.Id, dtdtPermission.es.Source, DocTypePermissionMetadata.ColumnNames.DocTypeId);
			sqlTextJoin.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", dtDocTypeGM.es.Source, dtdtPermission.es.Source, DocTypePermissionMetadata.ColumnNames.GroupId, dtDocTypeGM.es.Source, GroupMembershipMetadata.ColumnNames.GroupId);

			StringBuilder sqlTextWhere = new StringBuilder();
			// Parenthesised as ((AllowDocAdd = 1) AND (user or group match)); the optional
			// document id test follows with its own AND.
			sqlTextWhere.AppendFormat(" WHERE (([{0}].[{1}] = 1)", dtdtPermission.es.Source, DocTypePermissionMetadata.ColumnNames.AllowDocAdd);
			sqlTextWhere.AppendFormat(" AND ([{0}].[{1}] IN ({4}) OR [{2}].[{3}] IN ({4})))", dtdtPermission.es.Source, DocTypePermissionMetadata.ColumnNames.UserId, dtDocTypeGM.es.Source, GroupMembershipMetadata.ColumnNames.UserId, userIdInClauseParams);
			if (postScanDocumentId.HasValue)
			{
				sqlTextWhere.AppendFormat("  AND [{0}].[{1}] = @postScanDocumentId", coll.es.Source, PostScanDocumentMetadata.ColumnNames.Id);
			}

			//filters
			esParameters esParams = new esParameters();
			GridColumn.CreateFilterClauses(GridColumn.TypeOfGrid.CodingQueue, columnFilters, true, ref sqlTextJoin, ref sqlTextWhere, ref esParams, columnInfoItems);

			sqlText.Append(sqlTextJoin);
			sqlText.Append(sqlTextWhere);
			sqlText.AppendFormat(") AS [{0}]", coll.es.Source);

			// Add the userIdInClause values.
			Common.AddUserIdInClauseParamValues(esParams, userIds);

			if (postScanDocumentId.HasValue)
			{
				esParams.Add("postScanDocumentId", postScanDocumentId.Value);
			}

			/* Execute */
			return (int)coll.ExecuteScalar(esQueryType.Text, sqlText.ToString(), esParams);
		}
		
		#region Static Helper functions
		/// <summary>
		/// Returns a WHERE fragment beginning with ' AND' for a workflow trigger's field condition
		/// and adds the value parameters it uses to parms. Every fragment names the
		/// PostScanDocumentField table directly, so the caller's FROM must include it under that
		/// name. For Selected the value type must be set and values supplied, except for the three
		/// comparisons with today's date; HasValue and LacksValue need no values. A value type not
		/// handled below yields an empty string.
		/// </summary>
		public static string GetDocTypeFieldQueryForWorkflow(esParameters parms,
			WorkflowTrigger.TriggerType.DocTypeFieldEvaluationType docTypeFieldEvalType,
			Guid docTypeFieldId, List<object> docTypeFieldValues,
			WorkflowRule.DocTypeFieldValueType? docTypeFieldValueType)
		{
			if (docTypeFieldEvalType == WorkflowTrigger.TriggerType.DocTypeFieldEvaluationType.Selected)
			{
				if (!docTypeFieldValueType.HasValue)
				{
					throw new Exception("DocTypeFieldValueType is Null");
				}
				// The three comparisons with today's date need no values; any other Selected type
				// with an empty list throws here. Only emptiness is checked: NumericRange still
				// reads values[0] and values[1], so a one-item list fails with
				// ArgumentOutOfRangeException.
				if (docTypeFieldValues.Count == 0 &&
					docTypeFieldValueType != WorkflowRule.DocTypeFieldValueType.DateLessThanOrEqualToCurrent && 
					docTypeFieldValueType != WorkflowRule.DocTypeFieldValueType.DateGreaterThanOrEqualToCurrent && 
					docTypeFieldValueType != WorkflowRule.DocTypeFieldValueType.DateEqualToCurrent)
				{
					throw new Exception("Query Builder Expects DocTypeField Values");
				}
			}
			DocTypeField dtf = new DocTypeField();
			// The field definition is loaded to read AllowMultiSelect, which decides how
			// TextEquals values are matched.
			dtf.LoadByPrimaryKey(docTypeFieldId);

			PostScanDocumentField docField = new PostScanDocumentField();
			StringBuilder sqlText = new StringBuilder();

			switch (docTypeFieldEvalType)
			{
				case WorkflowTrigger.TriggerType.DocTypeFieldEvaluationType.Selected:
					switch (docTypeFieldValueType.Value)
					{
						case WorkflowRule.DocTypeFieldValueType.TextEquals:
							// TextEquals matches if any listed value matches; the alternatives are
							// ORed inside one parenthesised group, each with parameters named by
							// its list position.
							sqlText.Append(" AND (");
							StringBuilder outerSqlText = new StringBuilder();
							DocPropsSettings settings = new DocPropsSettings();
							for (int i = 0; i < docTypeFieldValues.Count; i++)
							{
								// For multi-select fields the patterns treat the stored text as
								// comma-separated, so each value is tried as the first, a middle
								// and the last item through three LIKE parameters. Example: value
								// 'B' at index 0 adds dtfv0a 'B,%', dtfv0b '%,B,%' and dtfv0c
								// '%,B'. Any % or _ inside a value keeps its LIKE meaning.
								if (settings.AllowMultipleSelectionDropDownLists && dtf.AllowMultiSelect.Value)
								{
									string parmNameA = "dtfv" + i.ToString() + "a";
									string parmNameB = "dtfv" + i.ToString() + "b";
									string parmNameC = "dtfv" + i.ToString() + "c";
									if (outerSqlText.Length > 0)
									{
										outerSqlText.Append(" OR ");
									}
									// Each value must be a string; the cast throws
									// InvalidCastException for any other type.
									parms.Add(parmNameA, (string)docTypeFieldValues[i] + ",%");
									outerSqlText.AppendFormat("[{0}].[{1}] LIKE @{2}", docField.es.Source, PostScanDocumentFieldMetadata.ColumnNames.FieldText, parmNameA);
									parms.Add(parmNameB, "%," + (string)docTypeFieldValues[i] + ",%");
									outerSqlText.AppendFormat(" OR [{0}].[{1}] LIKE @{2}", docField.es.Source, PostScanDocumentFieldMetadata.ColumnNames.FieldText, parmNameB);
									parms.Add(parmNameC, "%," + (string)docTypeFieldValues[i]);
									outerSqlText.AppendFormat(" OR [{0}].[{1}] LIKE @{2}", docField.es.Source, PostScanDocumentFieldMetadata.ColumnNames.FieldText, parmNameC);
								}
								else
								{
									// Otherwise an exact match: the value at index 2 becomes
									// @dtfv2 and is compared with FieldText by =.
									string dtfvName = "dtfv" + i.ToString();
									parms.Add(dtfvName, (string)docTypeFieldValues[i]);
									if (outerSqlText.Length > 0)
									{
										outerSqlText.Append(" OR ");
									}
									outerSqlText.AppendFormat("[{0}].[{1}] = @{2}", docField.es.Source, PostScanDocumentFieldMetadata.ColumnNames.FieldText, dtfvName);
								}
							}
							sqlText.Append(outerSqlText.ToString());
							// Closes the group opened by ' AND (', keeping the ORs inside it; an
							// empty list was rejected earlier, so the group is never empty.
							sqlText.Append(")");
							break;
						case WorkflowRule.DocTypeFieldValueType.NumericRange:
							outerSqlText = new StringBuilder();
							// NumericRange is inclusive at both ends, with values[0] the lower
							// bound and values[1] the upper. Both must be boxed decimals, since
							// unboxing a boxed int or double as decimal throws
							// InvalidCastException. Example: 10m and 20m match 10, 15.5 and 20.
							outerSqlText.AppendFormat(" AND ([{0}].[{1}] >= @docTypeFieldFromValue AND [{0}].[{1}] <= @docTypeFieldToValue)",
								docField.es.Source, PostScanDocumentFieldMetadata.ColumnNames.FieldNumeric);
							parms.Add("docTypeFieldFromValue", (decimal)docTypeFieldValues[0]);
							parms.Add("docTypeFieldToValue", (decimal)docTypeFieldValues[1]);
							sqlText.Append(outerSqlText.ToString());
							break;
						case WorkflowRule.DocTypeFieldValueType.DateEqualToCurrent:
							outerSqlText = new StringBuilder();
							outerSqlText.AppendFormat(" AND ([{0}].[{1}] = @currentDate)",
								docField.es.Source, PostScanDocumentFieldMetadata.ColumnNames.FieldDate);
							// Uses the local date at midnight of the machine building the query
							// (DateTime.Now.Date), not processDateTime.
							parms.Add("currentDate", DateTime.Now.Date);
							sqlText.Append(outerSqlText.ToString());
							break;
						case WorkflowRule.DocTypeFieldValueType.DateLessThanOrEqualToCurrent:
						case WorkflowRule.DocTypeFieldValueType.DateGreaterThanOrEqualToCurrent:
							// Less-than and greater-than share one fragment; only the operator
							// changes.
							string operatorText = (docTypeFieldValueType.Value == WorkflowRule.DocTypeFieldValueType.DateLessThanOrEqualToCurrent ? "<=" : ">=");
							outerSqlText = new StringBuilder();
							outerSqlText.AppendFormat(" AND ([{0}].[{1}] {2} @currentDate)",
								docField.es.Source, PostScanDocumentFieldMetadata.ColumnNames.FieldDate, operatorText);
							parms.Add("currentDate", DateTime.Now.Date);
							sqlText.Append(outerSqlText.ToString());
							break;
						case WorkflowRule.DocTypeFieldValueType.DateLessThanOrEqualToCurrentPlusOffset:
						case WorkflowRule.DocTypeFieldValueType.DateGreaterThanOrEqualToCurrentPlusOffset:
							operatorText = (docTypeFieldValueType.Value == WorkflowRule.DocTypeFieldValueType.DateLessThanOrEqualToCurrentPlusOffset ? "<=" : ">=");
							outerSqlText = new StringBuilder();
							outerSqlText.AppendFormat(" AND ([{0}].[{1}] {2} @offsetDate)",
								docField.es.Source, PostScanDocumentFieldMetadata.ColumnNames.FieldDate, operatorText);
							// values[0] must be a boxed int number of days added to today's date
							// and may be negative. Example: 30 with <= matches field dates up to
							// 30 days from today.
							parms.Add("offsetDate", DateTime.Now.Date.Add(TimeSpan.FromDays((int)docTypeFieldValues[0])));
							sqlText.Append(outerSqlText.ToString());
							break;
					}
					break;
				case WorkflowTrigger.TriggerType.DocTypeFieldEvaluationType.HasValue:
					// HasValue tests FieldText only: a NULL FieldText, including when no value row
					// was joined, fails != '', so such documents are excluded.
					sqlText.AppendFormat(" AND ([{0}].[{1}] != '')",
						docField.es.Source, PostScanDocumentFieldMetadata.ColumnNames.FieldText);
					break;
				case WorkflowTrigger.TriggerType.DocTypeFieldEvaluationType.LacksValue:
					// LacksValue accepts an empty FieldText or a missing value row, since
					// DocTypeFieldId is NULL only when the left join found nothing. A stored row
					// whose FieldText is NULL matches neither test.
					sqlText.AppendFormat(" AND ([{0}].[{1}] = '' OR [{0}].[{2}] IS NULL)",
						docField.es.Source, PostScanDocumentFieldMetadata.ColumnNames.FieldText, PostScanDocumentFieldMetadata.ColumnNames.DocTypeFieldId);
					break;
			}
			return sqlText.ToString();
		}

		/// <summary>
		/// Builds ' (' plus one equality per user id on the document's UserId, joined by OR, plus
		/// ')', adding parameters userv0, userv1 and so on; an empty list returns an empty string
		/// and adds nothing. Names restart at 0 on each call, so two calls into one parameter set
		/// would produce the same names.
		/// </summary>
		public static string GetUserQueryForWorkflow(esParameters parms, List<Guid> userIds)
		{
			if (userIds.Count == 0)
			{
				return "";
			}
			PostScanDocument post = new PostScanDocument();
			StringBuilder sqlText = new StringBuilder();
			sqlText.Append(" (");
			StringBuilder outerSqlText = new StringBuilder();
			for (int i = 0; i < userIds.Count; i++)
			{
				string userIdName = "userv" + i.ToString();
				if (outerSqlText.Length > 0)
				{
					outerSqlText.Append(" OR ");
				}
				outerSqlText.AppendFormat("[{0}].[{1}] = @{2}", post.es.Source, PostScanDocumentMetadata.ColumnNames.UserId, userIdName);
				parms.Add(userIdName, userIds[i]);
			}
			sqlText.Append(outerSqlText.ToString());
			sqlText.Append(")");
			return sqlText.ToString();
		}

		/// <summary>
		/// Same shape as GetUserQueryForWorkflow with parameters groupv0, groupv1 and so on,
		/// testing GroupMembership.GroupId; the caller's FROM must include the GroupMembership
		/// table under its own name.
		/// </summary>
		public static string GetGroupQueryForWorkflow(esParameters parms, List<Guid> groupIds)
		{
			if (groupIds.Count == 0)
			{
				return "";
			}
			GroupMembership groupMembership = new GroupMembership();
			StringBuilder sqlText = new StringBuilder();
			sqlText.Append(" (");
			StringBuilder outerSqlText = new StringBuilder();
			for (int i = 0; i < groupIds.Count; i++)
			{
				string groupIdName = "groupv" + i.ToString();
				if (outerSqlText.Length > 0)
				{
					outerSqlText.Append(" OR ");
				}
				outerSqlText.AppendFormat("[{0}].[{1}] = @{2}", groupMembership.es.Source, GroupMembershipMetadata.ColumnNames.GroupId, groupIdName);
				parms.Add(groupIdName, groupIds[i]);
			}
			sqlText.Append(outerSqlText.ToString());
			sqlText.Append(")");
			return sqlText.ToString();
		}
		
		/// <summary>
		/// Load PostScanDocument via a SQL query.
		/// </summary>
		/// <param name="sql">SQL query to load Post Scan Documents from. Form should be SELECT * FROM...
		/// Everything will work correctly as long as the TABLE NAME stays as "PostScanDocument".
		/// The query can be anything you want that returns table columns, but the Primary key must be the Posst Scan Document.Id.
		/// Usually just used with SELECT * because you will get all the default information from PostScanDocument.
		/// The Append() brings the resulting rows into the collection.
		/// </param>
		/// <param name="parms">Parameter collection.</param>
		/// <returns>A collection of PostScanDocuments.</returns>
		public static PostScanDocumentCollection LoadFromSql(string sql, EntitySpaces.Interfaces.esParameters parms)
		{
			// A null or empty query returns an empty collection without touching the database;
			// otherwise the caller's text and parameters run unchanged and the rows fill the
			// collection.
			PostScanDocumentCollection coll = new PostScanDocumentCollection();
			if (string.IsNullOrEmpty(sql))
			{
				return coll;
			}			
			coll.Load(esQueryType.Text, sql, parms);

			return coll;
		}

		/// <summary>
		/// Returns distinct DocType IDs for a list of PostScanDocument IDs.
		/// </summary>
		public static HashSet<Guid> GetDistinctDocTypeIds(List<Guid> postScanDocumentIds)
		{
			// Finds the distinct doc type ids of the given documents, querying in chunks and
			// merging into a HashSet so ids repeated across chunks appear once. A null or empty
			// list returns an empty set.
			HashSet<Guid> docTypeIds = new HashSet<Guid>();
			if (postScanDocumentIds == null || postScanDocumentIds.Count == 0)
			{
				return docTypeIds;
			}

			PostScanDocument psd = new PostScanDocument();
			// Each chunk is one query with one parameter per id. Example: 1200 ids run three
			// queries of 500, 500 and 200 ids, each numbering its parameters from p0.
			const int CHUNK = 500;
			for (int start = 0; start < postScanDocumentIds.Count; start += CHUNK)
			{
				var chunk = postScanDocumentIds.Skip(start).Take(CHUNK).ToList();
				StringBuilder sql = new StringBuilder();
				sql.AppendFormat("SELECT DISTINCT [{0}] FROM [{1}] WHERE [{2}] IN (",
					PostScanDocumentMetadata.ColumnNames.DocTypeId, psd.es.Source, PostScanDocumentMetadata.ColumnNames.Id);
				esParameters parms = new esParameters();
				for (int i = 0; i < chunk.Count; i++)
				{
					if (i > 0) sql.Append(",");
					sql.AppendFormat("@p{0}", i);
					parms.Add("p" + i, chunk[i]);
				}
				sql.Append(")");
				// Rows carry only the DocTypeId column; a document with a NULL DocTypeId adds
				// nothing, and ids matching no document simply produce no row.
				var coll = new PostScanDocumentCollection();
				if (coll.Load(esQueryType.Text, sql.ToString(), parms))
				{
					foreach (PostScanDocument doc in coll)
					{
						if (doc.DocTypeId.HasValue)
						{
							docTypeIds.Add(doc.DocTypeId.Value);
						}
					}
				}
			}
			return docTypeIds;
		}

		/// <summary>
		/// Load PostScanDocuments by a list of IDs. Returns every PostScanDocument in the list, no special filtering.
		/// </summary>
		/// <param name="ids">The Post Scan Document Ids to load.</param>
		/// <returns></returns>
		public static PostScanDocumentCollection LoadByIdsBatch(List<Guid> ids)
		{
			// Returns a new collection holding the documents whose Id is in the list, in whatever
			// order the database returns them; ids with no row are skipped and repeated ids yield
			// one row. Unlike GetDistinctDocTypeIds, the whole list goes into one statement with
			// one parameter per id.
			PostScanDocumentCollection coll = new PostScanDocumentCollection();
			if (ids == null || ids.Count == 0)
			{
				return coll;
			}
			PostScanDocument doc = new PostScanDocument();
			StringBuilder sqlText = new StringBuilder();
			sqlText.AppendFormat("SELECT * FROM [{0}] WHERE [{1}] IN (", doc.es.Source, "Id");
			esParameters parms = new esParameters();
			for (int i = 0; i < ids.Count; i++)
			{
				if (i > 0) sqlText.Append(",");
				sqlText.AppendFormat("@p{0}", i);
				parms.Add("p" + i, ids[i]);
			}
			sqlText.Append(")");
			coll.Load(esQueryType.Text, sqlText.ToString(), parms);
			return coll;
		}

		/// <summary>
		/// Keeps only ASCII letters, so 'day' or 'hh' pass unchanged while digits, spaces, quotes
		/// and punctuation are removed; for example 'd ay;' becomes 'day'. Null and empty are
		/// returned as they are.
		/// </summary>
		private static string SanitizeDatePart(string datePart)
		{
			if (string.IsNullOrEmpty(datePart))
			{
				return datePart;
			}
			StringBuilder clean = new StringBuilder();
			foreach (char ch in datePart)
			{
				if ((ch >= 'a' && ch <= 'z') || (ch >= 'A' && ch <= 'Z'))
				{
					clean.Append(ch);
				}
			}
			return clean.ToString();
		}

		/// <summary>
		/// Doubles each ']' so the name can sit inside [ ] brackets as one identifier; 'a]b'
		/// becomes 'a]]b'. Null is returned as null.
		/// </summary>
		private static string EscapeIdentifier(string name)
		{
			return name == null ? null : name.Replace("]", "]]");
		}

		#endregion

		public PostScanDocumentCollection()
		{
		}

		/// <summary>
		/// Copies the entities into a new List through the typed enumerator, so later changes to
		/// the list do not change the collection's membership.
		/// </summary>
		public static implicit operator List<PostScanDocument>(PostScanDocumentCollection coll)
		{
			List<PostScanDocument> list = new List<PostScanDocument>();
			foreach (PostScanDocument entity in (IEnumerable<PostScanDocument>)coll)
			{
				list.Add(entity);
			}
			return list;
		}

		/// <summary>
		/// Supplies PostScanDocumentMetadata.Meta() as this collection's metadata.
		/// </summary>
		protected override IMetadata Meta
		{
			get
			{
				return PostScanDocumentMetadata.Meta();
			}
		}

		/// <summary>
		/// Returns the shared query field, creating and initialising it on first use exactly as the
		/// Query property does.
		/// </summary>
		protected override esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new PostScanDocumentQuery();
				this.InitQuery(this.query);
			}
			return this.query;
		}

		/// <summary>
		/// Wraps a loaded DataRow in a PostScanDocument entity.
		/// </summary>
		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new PostScanDocument(row);
		}

		protected override esEntity CreateEntity()
		{
			return new PostScanDocument();
		}

		/// <summary>
		/// Gives callers the shared dynamic query, built once per collection until QueryReset, so
		/// conditions set on it persist between loads of the same collection.
		/// </summary>
		[Browsable(false)]
		public PostScanDocumentQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new PostScanDocumentQuery();
					this.InitQuery(this.query);
				}
				return this.query;
			}
		}

		/// <summary>
		/// Drops the shared query so the next use of Query or GetDynamicQuery starts from a new,
		/// empty one.
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}

		/// <summary>
		/// Makes the given query the shared one, initialises it against this collection and loads
		/// through it; the Query getter returns that same instance because the field is now set.
		/// </summary>
		public bool Load(PostScanDocumentQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}

		public PostScanDocument AddNew()
		{
			// The as-cast returns null if the base produces an entity of another type.
			PostScanDocument entity = base.AddNewEntity() as PostScanDocument;
			return entity;
		}

		public PostScanDocument FindByPrimaryKey(Guid id)
		{
			// Searches through the base method and returns the result typed; null comes back when
			// the base returns null or another type.
			return base.FindByPrimaryKey(id) as PostScanDocument;
		}

		/// <summary>
		/// Adapts the non-generic enumerator to IEnumerable&lt;PostScanDocument&gt;; each item is
		/// cast with as, so an item of another type would be yielded as null.
		/// </summary>
		IEnumerator<PostScanDocument> IEnumerable<PostScanDocument>.GetEnumerator()
		{
			IEnumerable enumerable = this;
			IEnumerator iterator = enumerable.GetEnumerator();
			while (iterator.MoveNext())
			{
				yield return iterator.Current as PostScanDocument;
			}
		}
	}
}
