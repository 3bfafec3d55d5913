/*
 * Builds SQL Server queries over the document tables and either loads the matching rows into this
 * collection, runs updates, or returns counts. Three load methods select documents past their
 * retention period, documents not yet linked to a retro-folder build item, and documents eligible
 * to be made searchable. The count method for the make-searchable case mirrors the load method's
 * joins and filters, so the two must change together. The workflow helpers do not run SQL. They
 * append named values to a caller-supplied esParameters and return a WHERE fragment for the caller
 * to splice into its own query.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;


namespace Dravobex.ContentCentral.BusinessObjects
{
	public partial class DocumentCollection : esDocumentCollection, System.Collections.Generic.IEnumerable<Document>
	{

		#region BulkLoaderExtensionMethods

		/// <summary>
		/// Loads up to top documents of the given type whose retention period has elapsed, oldest
		/// CreatedUtc first. A document's own policy row, when present, overrides the type-level
		/// policy.
		/// </summary>
		public bool LoadTopExpiredByDocTypeForRetentionPolicy(Guid docTypeId, int top)
		{
			var tDocRetentionPolicy = new DocumentRetentionPolicy();
			var tDocTypeRetentionPolicy = new DocTypeRetentionPolicy();
			var tDocType = new DocType();

			var sql = new StringBuilder();
			// top is formatted straight into the text, since TOP cannot take the @docTypeId style
			// parameter used below.
			sql.AppendFormat("SELECT TOP {0} [t1].* FROM [{1}] AS [t1]",
				top.ToString("D"), this.es.Source);
			// The left join keeps documents that have no per-document policy row, so the
			// type-level branch of the OR can still match them.
			sql.AppendFormat(" LEFT OUTER JOIN [{0}] AS [t2] ON [t1].[{1}] = [t2].[{2}]",
				tDocRetentionPolicy.es.Source,
				nameof(Document.Id),
				nameof(DocumentRetentionPolicy.DocumentId));
			sql.AppendFormat(" INNER JOIN [{0}] AS [t3] ON [t1].[{1}] = [t3].[{2}]",
				tDocTypeRetentionPolicy.es.Source,
				nameof(Document.DocTypeId),
				nameof(DocTypeRetentionPolicy.DocTypeId));

			sql.AppendFormat("WHERE [t3].[{0}] = @docTypeId", nameof(DocTypeRetentionPolicy.DocTypeId));
			// First branch: a per-document policy exists and is not disabled. A row whose Disabled
			// is NULL also fails the != 1 test, so it matches neither branch.
			sql.AppendFormat(" AND (([t2].[{0}] != 1",
				nameof(DocumentRetentionPolicy.Disabled));
			// Subtracting a number from getutcdate() in SQL Server moves back that many days. With
			// PeriodBase 30 and PeriodMultiplier 2, a document matches when it was created more
			// than 60 days before now (UTC).
			sql.AppendFormat("  AND [t1].[{0}] < (getutcdate() - ([t2].[{1}] * [t2].[{2}])))",
				nameof(Document.CreatedUtc),
				nameof(DocumentRetentionPolicy.PeriodBase),
				nameof(DocumentRetentionPolicy.PeriodMultiplier));
			// Second branch: no per-document policy row was joined, so the type-level period from
			// t3 is used instead.
			sql.AppendFormat(" OR ([t2].[{0}] IS NULL",
				nameof(DocumentRetentionPolicy.DocumentId));
			sql.AppendFormat("  AND [t1].[{0}] < (getutcdate() - ([t3].[{1}] * [t3].[{2}]))))",
				nameof(Document.CreatedUtc),
				nameof(DocTypeRetentionPolicy.PeriodBase),
				nameof(DocTypeRetentionPolicy.PeriodMultiplier));
			sql.AppendFormat(" ORDER BY [t1].[{0}] ASC",
				nameof(Document.CreatedUtc));

			var parms = new EntitySpaces.Interfaces.esParameters();
			parms.Add("docTypeId", docTypeId);

			return this.Load(esQueryType.SQL, sql.ToString(), parms);
		}

		/// <summary>
		/// Loads up to top documents in the catalog that have no RetroFolderFileBuildItem row,
		/// found through a left join plus an IS NULL test. No ordering is applied, so which rows
		/// make up the top set is not fixed.
		/// </summary>
		public bool LoadTopByCatalogIdWhereRetroFolderFileBuildItemIsNull(Guid catalogId, int top)
		{
			var docTypeQuery = new DocTypeQuery("[dt]");
			var docQuery = new DocumentQuery("[d]");
			var rffbiQuery = new RetroFolderFileBuildItemQuery("[rffbi]");

			docQuery.InnerJoin(docTypeQuery).On(docQuery.DocTypeId == docTypeQuery.Id);
			docQuery.LeftJoin(rffbiQuery).On(docQuery.Id == rffbiQuery.DocumentId);

			docQuery.Where(rffbiQuery.DocumentId.IsNull() & docTypeQuery.CatalogId == catalogId);
			docQuery.es.Top = top;

			return Load(docQuery);
		}

		/// <summary>
		/// Loads only Id and DocTypeId of catalog documents whose latest major version has a file
		/// ending in one of the given extensions and that have no MakeSearchable row yet. There is
		/// one row per matching file, so a document can appear more than once.
		/// </summary>
		public bool LoadIdAndDocTypeIdForCatalogMakeSearchable(Guid catalogId, List<string> extensions)
		{
			var tDocumentCollection = new DocumentCollection();
			var tDocType = new DocType();
			var tDocumentVersion = new DocumentVersion();
			var tDocumentVersionFile = new DocumentVersionFile();
			var tMakeSearchable = new MakeSearchable();

			var sql = new StringBuilder();
			sql.AppendFormat("SELECT [d].[{0}], [d].[{1}]",
				nameof(Document.Id),
				nameof(Document.DocTypeId));
			sql.AppendFormat(" FROM [{0}] AS [d]", tDocumentCollection.es.Source);
			sql.AppendFormat(" INNER JOIN [{0}] AS [dt] ON [dt].[{1}] = [d].[{2}]",
				tDocType.es.Source,
				nameof(DocType.Id),
				nameof(Document.DocTypeId));
			sql.AppendFormat("   AND [dt].[{0}] = @catalogId",
				nameof(DocType.CatalogId));
			sql.AppendFormat(" INNER JOIN [{0}] AS [t1] ON [t1].[{1}] = [d].[{2}]",
				tDocumentVersion.es.Source,
				nameof(DocumentVersion.DocumentId),
				nameof(Document.Id));
			sql.AppendFormat(" INNER JOIN [{0}] AS [dvf] ON [dvf].[{1}] = [t1].[{2}]",
				tDocumentVersionFile.es.Source,
				nameof(DocumentVersionFile.DocumentVersionId),
				nameof(DocumentVersion.Id));
			// The left join, paired with the IS NULL test further down, drops documents already
			// recorded in MakeSearchable.
			sql.AppendFormat(" LEFT OUTER JOIN [{0}] AS [ms] ON [ms].[{1}] = [d].[{2}]",
				tMakeSearchable.es.Source,
				nameof(MakeSearchable.ExistingDocumentId),
				nameof(Document.Id));

			sql.AppendFormat(" WHERE (");
			var extDictionary = new SortedList<string, string>();

			var extCBRef = 0;
			// Each extension becomes its own LIKE parameter, and the conditions are joined with
			// OR.
			foreach (var ext in extensions)
			{
				var tDocFile = new StringBuilder();
				tDocFile.Append(ext);
				// LIKE wildcards and bracket characters are prefixed with '|', which the ESCAPE
				// @escapeChar clause names as the escape character, so they match literally. The
				// leading % then makes the pattern an "ends with" test: "_x.tif" becomes
				// "%|_x.tif".
				tDocFile.Replace("%", "|%");
				tDocFile.Replace("_", "|_");
				tDocFile.Replace("[", "|[");
				tDocFile.Replace("]", "|]");
				tDocFile.Replace("^", "|^");
				tDocFile.Insert(0, "%");

				// Names run extParam0, extParam1 and so on, so keys stay unique. Parameters are
				// bound by name, so SortedList's text ordering of the keys does not matter.
				var extParam = string.Format("extParam{0}", extCBRef.ToString("D"));
				extDictionary.Add(extParam, tDocFile.ToString());

				if (extCBRef > 0)
				{
					sql.AppendFormat(" OR ");
				}
				sql.AppendFormat(" [dvf].[{0}] LIKE @{1} ESCAPE @escapeChar",
					nameof(DocumentVersionFile.DocName),
					extParam);

				extCBRef++;
			}

			sql.AppendFormat(" )");

			sql.AppendFormat(" AND (");
			// The subquery returns the highest VersionMajor for the same document only when this
			// t1 row has VersionMinor 0, because the minor test refers to t1. Otherwise it yields
			// NULL and the row fails. In effect only a row with minor 0 and the document's top
			// major passes.
			sql.AppendFormat("   [t1].[{0}] = (",
				nameof(DocumentVersion.VersionMajor));
			sql.AppendFormat("     SELECT MAX([t2].[{0}])",
				nameof(DocumentVersion.VersionMajor));
			sql.AppendFormat("     FROM [{0}] AS [t2]", tDocumentVersion.es.Source);
			sql.AppendFormat("     WHERE [t1].[{0}] = [t2].[{0}]",
				nameof(DocumentVersion.DocumentId));
			sql.AppendFormat("       AND [t1].[{0}] = (0)",
				nameof(DocumentVersion.VersionMinor));
			sql.AppendFormat("   )");
			sql.AppendFormat(" )");

			sql.AppendFormat(" AND [ms].[{0}] IS NULL",
				nameof(MakeSearchable.ExistingDocumentId));

			// The order is by doc type name, then file name, which the count query in
			// GetCountForCatalogMakeSearchable leaves out.
			sql.AppendFormat(" ORDER BY [dt].[{0}], [dvf].[{1}]",
				nameof(DocType.Name),
				nameof(DocumentVersionFile.DocName));

			var parms = new EntitySpaces.Interfaces.esParameters();
			parms.Add("catalogId", catalogId);
			parms.Add("escapeChar", '|');
			foreach (var extKVP in extDictionary)
			{
				parms.Add(extKVP.Key, extKVP.Value);
			}

			return this.Load(esQueryType.SQL, sql.ToString(), parms);
		}

		/// <summary>
		/// Marks every document of the type as requiring indexing. When asked, it then stamps
		/// ModifiedUtc with the current UTC time in a second, separate statement.
		/// </summary>
		public static void SetRequiresIndexingForDocs(Guid docTypeId, bool updateDocsModifiedDate)
		{
			var tDocument = new Document();

			var sql = new StringBuilder();
			sql.AppendFormat("UPDATE [{0}]", tDocument.es.Source);
			sql.AppendFormat(" SET [{0}].[{1}] = 1", tDocument.es.Source,
				nameof(Document.RequiresIndexing));
			sql.AppendFormat(" WHERE [{0}].[{1}] = @docTypeId", tDocument.es.Source,
				nameof(Document.DocTypeId));

			var parms = new esParameters();
			parms.Add("docTypeId", docTypeId);

			var util = new esUtility();
			util.ExecuteNonQuery(esQueryType.SQL, sql.ToString(), parms);

			// Both statements use the same docTypeId filter, so the same set of rows is touched.
			// Each runs through its own esUtility and parameter set.
			if (updateDocsModifiedDate)
			{
				sql = new StringBuilder();
				sql.AppendFormat("UPDATE [{0}]", tDocument.es.Source);
				sql.AppendFormat(" SET [{0}].[{1}] = @utc", tDocument.es.Source,
					nameof(Document.ModifiedUtc));
				sql.AppendFormat(" WHERE [{0}].[{1}] = @docTypeId", tDocument.es.Source,
					nameof(Document.DocTypeId));

				parms = new esParameters();
				parms.Add("utc", DateTime.UtcNow);
				parms.Add("docTypeId", docTypeId);

				util = new esUtility();
				util.ExecuteNonQuery(esQueryType.SQL, sql.ToString(), parms);
			}
		}

		/// <summary>
		/// Public entry point that returns only the SQL fragment and discards the memo-field flag
		/// computed by the builder.
		/// </summary>
		public static string GetDocTypeFieldQueryForWorkflow(
			EntitySpaces.Interfaces.esParameters parms,
			WorkflowTrigger.TriggerType.DocTypeFieldEvaluationType docTypeFieldEvalType,
			Guid docTypeFieldId, List<Object> docTypeFieldValues,
			WorkflowRule.DocTypeFieldValueType? docTypeFieldValueType)
		{
			bool usesMemoFieldText;
			return BuildDocTypeFieldQueryForWorkflow(parms,
				docTypeFieldEvalType, docTypeFieldId, docTypeFieldValues, docTypeFieldValueType,
				out usesMemoFieldText);
		}

		/// <summary>
		/// Returns a fragment that starts with " AND", to be appended to a query that already has a
		/// WHERE on the document-field table. Values go into parms under fixed names (dtfv0,
		/// currentDate, offsetDate and so on), so two calls sharing one parms can produce the same
		/// name twice.
		/// </summary>
		private static string BuildDocTypeFieldQueryForWorkflow(
			EntitySpaces.Interfaces.esParameters parms,
			WorkflowTrigger.TriggerType.DocTypeFieldEvaluationType docTypeFieldEvalType,
			Guid docTypeFieldId, List<Object> docTypeFieldValues,
			WorkflowRule.DocTypeFieldValueType? docTypeFieldValueType,
			out bool usesMemoFieldText)
		{
			if (docTypeFieldEvalType
				== WorkflowTrigger.TriggerType.DocTypeFieldEvaluationType.Selected)
			{
				// Only the Selected evaluation reads a value type and value list. HasValue and
				// LacksValue ignore both.
				if (docTypeFieldValueType == null)
				{
					throw new Exception("DocTypeFieldValueType is Null");
				}

				// The three "current date" comparisons need no values. Every other Selected type
				// needs at least one, including the PlusOffset types, which read the day offset
				// from element 0.
				if (docTypeFieldValues.Count == 0 &&
					docTypeFieldValueType != WorkflowRule.DocTypeFieldValueType.DateLessThanOrEqualToCurrent &&
					docTypeFieldValueType != WorkflowRule.DocTypeFieldValueType.DateGreaterThanOrEqualToCurrent &&
					docTypeFieldValueType != WorkflowRule.DocTypeFieldValueType.DateEqualToCurrent)
				{
					throw new Exception("Query Builder Expects DocTypeField Values");
				}
			}

			var tDocTypeField = new DocTypeField();
			tDocTypeField.LoadByPrimaryKey(docTypeFieldId);
			// The DocTypeField row is loaded to decide between MemoFieldText and IndexFieldText.
			// The out flag treats a null MultiLineText as false, while the .Value reads further
			// down throw InvalidOperationException when it is null.
			usesMemoFieldText = tDocTypeField.MultiLineText ?? false;

			var tDocumentField = new DocumentField();
			var sql = new StringBuilder();
			switch (docTypeFieldEvalType)
			{
				case WorkflowTrigger.TriggerType.DocTypeFieldEvaluationType.Selected:
				// A value type matching no case adds nothing, leaving the fragment empty.
				switch (docTypeFieldValueType.Value)
				{
					case WorkflowRule.DocTypeFieldValueType.TextEquals:
						sql.Append(" AND (");

						var sqlFieldValue = new StringBuilder();
						var dtfSection = new XmlKeyedSection.DocPropsSettings();
						// Each value adds one OR group, and the whole set is wrapped in a single "
						// AND (...)".
						for (var i = 0; i < docTypeFieldValues.Count; i++)
						{
							if (sqlFieldValue.Length > 0)
							{
								sqlFieldValue.Append(" OR ");
							}

							// For the value "Red", the four patterns match "Red", "Red,Blue",
							// "Blue,Red,Green" and "Blue,Red", covering the value at each position
							// of a comma-separated list. The suffix letters a-d keep the four
							// parameter names for each value distinct.
							if (dtfSection.AllowMultipleSelectionDropDownLists
								&& tDocTypeField.AllowMultiSelect.Value)
							{
								// NOTE: This CAN CAUSE FALSE POSITIVES because the format for multi-selections
								// is "field1_value,field2_value,field3_value" (comma-delimited). To fix
								// this, we would perhaps have to store option count as well as a value
								// for each option, which would allow us to retrieve the option count
								// and value, and compare "for equals".
								// Evaluates if the field contains only the specified value
								var rvRef = string.Format("dtfv" + i.ToString() + "a");
								parms.Add(rvRef, (String)docTypeFieldValues[i]);
								sqlFieldValue.AppendFormat("[{0}].[{1}] = @{2}",
									tDocumentField.es.Source, nameof(DocumentField.IndexFieldText), rvRef);

								// NOTE: This CAN CAUSE FALSE POSITIVES because the format for multi-selections
								// is "field1_value,field2_value,field3_value" (comma-delimited). To fix
								// this, we would perhaps have to store option count as well as a value
								// for each option, which would allow us to retrieve the option count
								// and value, and compare "for equals".
								// Evaluates if the field contains the beginning of the specified value
								rvRef = string.Format("dtfv" + i.ToString() + "b");
								parms.Add(rvRef, ((String)docTypeFieldValues[i]) + ",%");

								sqlFieldValue.AppendFormat(" OR [{0}].[{1}] LIKE @{2}",
									tDocumentField.es.Source, nameof(DocumentField.IndexFieldText), rvRef);

								// NOTE: This CAN CAUSE FALSE POSITIVES because the format for multi-selections
								// is "field1_value,field2_value,field3_value" (comma-delimited). To fix
								// this, we would perhaps have to store option count as well as a value
								// for each option, which would allow us to retrieve the option count
								// and value, and compare "for equals".
								// Evaluates if the field contains the mid-string section of the specified value
								rvRef = string.Format("dtfv" + i.ToString() + "c");
								parms.Add(rvRef, "%," + ((String)docTypeFieldValues[i]) + ",%");

								sqlFieldValue.AppendFormat(" OR [{0}].[{1}] LIKE @{2}",
									tDocumentField.es.Source,
									nameof(DocumentField.IndexFieldText), rvRef);

								// NOTE: This CAN CAUSE FALSE POSITIVES because the format for multi-selections
								// is "field1_value,field2_value,field3_value" (comma-delimited). To fix
								// this, we would perhaps have to store option count as well as a value
								// for each option, which would allow us to retrieve the option count
								// and value, and compare "for equals".
								// Evaluates if the field contains the end of the specified value
								rvRef = string.Format("dtfv" + i.ToString() + "d");
								parms.Add(rvRef, "%," + ((String)docTypeFieldValues[i]));

								sqlFieldValue.AppendFormat(" OR [{0}].[{1}] LIKE @{2}",
									tDocumentField.es.Source,
									nameof(DocumentField.IndexFieldText), rvRef);
							}
							else
							{
								// standard select, may be free text field if looking into first
								// stage index field (not memo field)
								var rvRef = string.Format("dtfv{0}", i.ToString());
								parms.Add(rvRef, (String)docTypeFieldValues[i]);
								// Multi-line fields store their text in MemoFieldText, so equality
								// is tested there rather than on the index text.
								if (tDocTypeField.MultiLineText.Value)
								{
									sqlFieldValue.AppendFormat("[{0}].[{1}] = @{2}",
										tDocumentField.es.Source,
										nameof(DocumentField.MemoFieldText),
										rvRef);
								}
								else
								{
									sqlFieldValue.AppendFormat("[{0}].[{1}] = @{2}",
										tDocumentField.es.Source,
										nameof(DocumentField.IndexFieldText), rvRef);
								}
							}
						}
						sql.Append(sqlFieldValue.ToString());

						sql.Append(")");
						break;
					// Inclusive range: element 0 is the lower bound and element 1 the upper.
					// Unboxing with (Decimal) requires each element to be a boxed decimal; an int
					// or double element throws InvalidCastException.
					case WorkflowRule.DocTypeFieldValueType.NumericRange:
						sqlFieldValue = new StringBuilder();
						sqlFieldValue.AppendFormat(" AND ([{0}].[{1}] >= @docTypeFieldFromValue AND [{0}].[{1}] <= @docTypeFieldToValue)",
							tDocumentField.es.Source,
							nameof(DocumentField.IndexFieldNumeric));
						parms.Add("docTypeFieldFromValue", (Decimal)docTypeFieldValues[0]);
						parms.Add("docTypeFieldToValue", (Decimal)docTypeFieldValues[1]);
						sql.Append(sqlFieldValue.ToString());
						break;
					case WorkflowRule.DocTypeFieldValueType.DateEqualToCurrent:
						sqlFieldValue = new StringBuilder();
						// The non-empty IndexFieldText test limits the date comparison to fields
						// that actually hold a value. Today's date is taken from local time at
						// midnight, unlike the UTC arithmetic used for retention.
						sqlFieldValue.AppendFormat(" AND ([{0}].[{1}] != '' AND [{0}].[{2}] = @currentDate)",
							tDocumentField.es.Source,
							nameof(DocumentField.IndexFieldText),
							nameof(DocumentField.IndexFieldDate));
						parms.Add("currentDate", DateTime.Now.Date);
						sql.Append(sqlFieldValue.ToString());
						break;
					case WorkflowRule.DocTypeFieldValueType.DateLessThanOrEqualToCurrent:
					case WorkflowRule.DocTypeFieldValueType.DateGreaterThanOrEqualToCurrent:
					{
						// One branch serves both cases; only the comparison operator differs.
						var compareSymbol = docTypeFieldValueType.Value
							== WorkflowRule.DocTypeFieldValueType.DateLessThanOrEqualToCurrent
							? "<=" : ">=";

						sqlFieldValue = new StringBuilder();
						sqlFieldValue.AppendFormat(" AND ([{0}].[{1}] != '' AND [{0}].[{2}] {3} @currentDate)",
							tDocumentField.es.Source,
							nameof(DocumentField.IndexFieldText),
							nameof(DocumentField.IndexFieldDate),
							compareSymbol);

						parms.Add("currentDate", DateTime.Now.Date);
						sql.Append(sqlFieldValue.ToString());
						break;
					}
					case WorkflowRule.DocTypeFieldValueType.DateLessThanOrEqualToCurrentPlusOffset:
					case WorkflowRule.DocTypeFieldValueType.DateGreaterThanOrEqualToCurrentPlusOffset:
					{
						var compareSymbol = docTypeFieldValueType.Value
							== WorkflowRule.DocTypeFieldValueType.DateLessThanOrEqualToCurrentPlusOffset
							? "<=" : ">=";

						sqlFieldValue = new StringBuilder();
						sqlFieldValue.AppendFormat(" AND ([{0}].[{1}] != '' AND [{0}].[{2}] {3} @offsetDate)",
							tDocumentField.es.Source,
							nameof(DocumentField.IndexFieldText),
							nameof(DocumentField.IndexFieldDate),
							compareSymbol);
						// calculate the offset date
						parms.Add("offsetDate", DateTime.Now.Date.Add(TimeSpan.FromDays((int)docTypeFieldValues[0])));
						sql.Append(sqlFieldValue.ToString());
						break;
					}
				}
				break;
				case WorkflowTrigger.TriggerType.DocTypeFieldEvaluationType.HasValue:
					// A NULL text fails the != '' test in SQL, so this matches only non-empty
					// values.
					if (tDocTypeField.MultiLineText.Value)
					{
						sql.AppendFormat(" AND ([{0}].[{1}] != '')",
							tDocumentField.es.Source,
							nameof(DocumentField.MemoFieldText));
					}
					else
					{
						sql.AppendFormat(" AND ([{0}].[{1}] != '')",
							tDocumentField.es.Source,
							nameof(DocumentField.IndexFieldText));
					}
					break;
				case WorkflowTrigger.TriggerType.DocTypeFieldEvaluationType.LacksValue:
					if (tDocTypeField.MultiLineText.Value)
					{
						// A row counts as lacking a value when its text is empty or its
						// DocTypeFieldId is NULL.
						sql.AppendFormat(" AND ([{0}].[{1}] = '' OR [{0}].[{2}] IS NULL)",
							tDocumentField.es.Source,
							nameof(DocumentField.MemoFieldText),
							nameof(DocumentField.DocTypeFieldId));
					}
					else
					{
						sql.AppendFormat(" AND ([{0}].[{1}] = '' OR [{0}].[{2}] IS NULL)",
							tDocumentField.es.Source,
							nameof(DocumentField.IndexFieldText),
							nameof(DocumentField.DocTypeFieldId));
					}
					break;
			}
			return sql.ToString();
		}

		public static string GetUserQueryForWorkflow(EntitySpaces.Interfaces.esParameters parms,
			List<Guid> userIds, string dataTable, string dataColumn)
		{
			if (userIds.Count == 0)
			{
				return "";
			}
			var sql = new StringBuilder();
			sql.Append(" (");
			var sqlUsers = new StringBuilder();
			for (var i = 0; i < userIds.Count; i++)
			{
				var rvRef = string.Format("userv" + i.ToString());
				if (sqlUsers.Length > 0)
				{
					sqlUsers.Append(" OR ");
				}
				sqlUsers.AppendFormat("[{0}].[{1}] = @{2}",
					dataTable, dataColumn, rvRef);
				parms.Add(rvRef, (Guid)userIds[i]);
			}
			sql.Append(sqlUsers.ToString());
			sql.Append(")");
			return sql.ToString();
		}

		/// <summary>
		/// Works like GetUserQueryForWorkflow using groupv names. When includeGroupMembership is
		/// true, each id also matches GroupMembership.GroupId through the same parameter. For two
		/// groups that gives four OR terms, and the caller's query must already join
		/// GroupMembership.
		/// </summary>
		public static string GetGroupQueryForWorkflow(EntitySpaces.Interfaces.esParameters parms,
			List<Guid> groupIds, string dataTable, string dataColumn, bool includeGroupMembership)
		{
			if (groupIds.Count == 0)
			{
				return "";
			}
			var tGroupMembership = new GroupMembership();

			var sql = new StringBuilder();
			sql.Append(" (");
			var sqlGroups = new StringBuilder();
			for (var i = 0; i < groupIds.Count; i++)
			{
				var rvRef = string.Format("groupv" + i.ToString());
				if (sqlGroups.Length > 0)
				{
					sqlGroups.Append(" OR ");
				}
				sqlGroups.AppendFormat("[{0}].[{1}] = @{2}",
					dataTable, dataColumn, rvRef);
				if (includeGroupMembership == true)
				{
					sqlGroups.AppendFormat(" OR [{0}].[{1}] = @{2}",
						tGroupMembership.es.Source,
						nameof(GroupMembership.GroupId), rvRef);
				}
				parms.Add(rvRef, (Guid)groupIds[i]);
			}
			sql.Append(sqlGroups.ToString());
			sql.Append(")");
			return sql.ToString();
		}

		/// <summary>
		/// Counts documents whose type belongs to the catalog. CountAll makes the query a COUNT(*),
		/// and the scalar is unboxed as Int32.
		/// </summary>
		public static Int32 GetCountByCatalog(Guid catalogId)
		{
			var docQuery = new DocumentQuery("[d]");
			var docTypeQuery = new DocTypeQuery("[dt]");
			docQuery.InnerJoin(docTypeQuery).On(docQuery.DocTypeId == docTypeQuery.Id);
			docQuery.Where(docTypeQuery.CatalogId == catalogId);
			docQuery.es.CountAll = true;
			return (Int32)docQuery.ExecuteScalar();
		}

		/// <summary>
		/// Mirrors LoadIdAndDocTypeIdForCatalogMakeSearchable, with the same joins, escaping,
		/// version and MakeSearchable filters, and counts the resulting rows. Because each matching
		/// file is a row, the count can exceed the number of distinct documents.
		/// </summary>
		public static Int32 GetCountForCatalogMakeSearchable(Guid catalogId, List<string> extensions)
		{
			var tDocumentCollection = new DocumentCollection();
			var tDocType = new DocType();
			var tDocumentVersion = new DocumentVersion();
			var tDocumentVersionFile = new DocumentVersionFile();
			var tMakeSearchable = new MakeSearchable();

			var sql = new StringBuilder();
			sql.AppendFormat("SELECT COUNT(*)");
			sql.AppendFormat(" FROM [{0}] AS [d]", tDocumentCollection.es.Source);
			sql.AppendFormat(" INNER JOIN [{0}] AS [dt] ON [dt].[{1}] = [d].[{2}]",
				tDocType.es.Source,
				nameof(DocType.Id),
				nameof(Document.DocTypeId));
			sql.AppendFormat("   AND [dt].[{0}] = @catalogId",
				nameof(DocType.CatalogId));
			sql.AppendFormat(" INNER JOIN [{0}] AS [t1] ON [t1].[{1}] = [d].[{2}]",
				tDocumentVersion.es.Source,
				nameof(DocumentVersion.DocumentId),
				nameof(Document.Id));
			sql.AppendFormat(" INNER JOIN [{0}] AS [dvf] ON [dvf].[{1}] = [t1].[{2}]",
				tDocumentVersionFile.es.Source,
				nameof(DocumentVersionFile.DocumentVersionId),
				nameof(DocumentVersion.Id));
			sql.AppendFormat(" LEFT OUTER JOIN [{0}] AS [ms] ON [ms].[{1}] = [d].[{2}]",
				tMakeSearchable.es.Source,
				nameof(MakeSearchable.ExistingDocumentId),
				nameof(Document.Id));

			sql.AppendFormat(" WHERE (");
			var extDictionary = new SortedList<string, string>();

			var extCBRef = 0;
			foreach (var ext in extensions)
			{
				var tDocFile = new StringBuilder();
				tDocFile.Append(ext);
				tDocFile.Replace("%", "|%");
				tDocFile.Replace("_", "|_");
				tDocFile.Replace("[", "|[");
				tDocFile.Replace("]", "|]");
				tDocFile.Replace("^", "|^");
				tDocFile.Insert(0, "%");

				var extParam = string.Format("extParam{0}", extCBRef.ToString("D"));
				extDictionary.Add(extParam, tDocFile.ToString());

				if (extCBRef > 0)
				{
					sql.AppendFormat(" OR ");
				}
				sql.AppendFormat(" [dvf].[{0}] LIKE @{1} ESCAPE @escapeChar",
					nameof(DocumentVersionFile.DocName),
					extParam);

				extCBRef++;
			}

			sql.AppendFormat(" )");

			sql.AppendFormat(" AND (");
			sql.AppendFormat("   [t1].[{0}] = (",
				nameof(DocumentVersion.VersionMajor));
			sql.AppendFormat("     SELECT MAX([t2].[{0}])",
				nameof(DocumentVersion.VersionMajor));
			sql.AppendFormat("     FROM [{0}] AS [t2]", tDocumentVersion.es.Source);
			sql.AppendFormat("     WHERE [t1].[{0}] = [t2].[{0}]",
				nameof(DocumentVersion.DocumentId));
			sql.AppendFormat("       AND [t1].[{0}] = (0)",
				nameof(DocumentVersion.VersionMinor));
			sql.AppendFormat("   )");
			sql.AppendFormat(" )");

			sql.AppendFormat(" AND [ms].[{0}] IS NULL",
				nameof(MakeSearchable.ExistingDocumentId));

			var parms = new EntitySpaces.Interfaces.esParameters();
			parms.Add("catalogId", catalogId);
			parms.Add("escapeChar", '|');
			foreach (var extKVP in extDictionary)
			{
				parms.Add(extKVP.Key, extKVP.Value);
			}

			// The scalar runs through a new collection instance, so no rows are loaded into any
			// collection.
			return (Int32)tDocumentCollection.ExecuteScalar(esQueryType.SQL, sql.ToString(), parms);
		}

		/// <summary>
		/// Although this is an instance method, it reads no state of this collection and runs the
		/// count through a new instance.
		/// </summary>
		public Int32 GetCountForDocType(Guid docTypeId)
		{
			var tDocumentCollection = new DocumentCollection();
			var tDocument = new Document();
			var sql = new StringBuilder();
			sql.AppendFormat("SELECT COUNT(*)");
			sql.AppendFormat(" FROM [{0}]", tDocument.es.Source);
			sql.AppendFormat(" WHERE [{0}].[{1}] = @docTypeId", tDocument.es.Source, nameof(Document.DocTypeId));
			var parms = new esParameters();
			parms.Add("docTypeId", docTypeId);

			return (Int32)tDocumentCollection.ExecuteScalar(esQueryType.SQL, sql.ToString(), parms);
		}

		/// <summary>
		/// Counts every row of the Document table, with no filter.
		/// </summary>
		public Int32 GetCount()
		{
			var docQuery = new DocumentQuery("[d]");
			docQuery.es.CountAll = true;
			return (Int32)docQuery.ExecuteScalar();
		}

		#endregion
	}
}
