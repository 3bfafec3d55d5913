/*
 * Turns approval-process step history into a paged CSV report driven by a ReportTemplate, and also
 * loads and counts history rows through EntitySpaces. GenerateReport first builds a distinct inner
 * query of document and approval-process pairs from the template's filters. It then adds one
 * aliased select per report column plus hidden sort columns and wraps the result in an outer
 * paging query. For each row of each page it computes one CSV value per column, partly from the
 * aliased result columns and partly from per-row history lists loaded through
 * LoadByApprovalProcessAndDocument. The Query property, GetDynamicQuery and Load share one lazily
 * created query field, so conditions appended by Where and OrderBy build up on that instance until
 * QueryReset clears it.
 */
using System;
using System.Text;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Strongly typed collection of ApprovalProcessStepHistory entities on top of the EntitySpaces
	/// base collection. The XmlType attribute fixes the element name used when the collection is
	/// XML-serialized, and the generic IEnumerable lets callers iterate typed entities with
	/// foreach.
	/// </summary>
	[Serializable]
	[System.Xml.Serialization.XmlType("ApprovalProcessStepHistoryCollection")]
	public class ApprovalProcessStepHistoryCollection : esApprovalProcessStepHistoryCollection, System.Collections.Generic.IEnumerable<ApprovalProcessStepHistory>
	{
		/// <summary>
		/// Backing field for this collection's query. Query and GetDynamicQuery create it lazily,
		/// Load replaces it and QueryReset clears it. GenerateReport declares a local variable with
		/// the same name, which hides this field inside that method, so the report queries never
		/// touch it.
		/// </summary>
		ApprovalProcessStepHistoryQuery query;

		/// <summary>
		/// Loads every history row for one approval process and one document, sorted by CreatedUtc;
		/// descending puts the newest row first. GenerateReport relies on both orders: it scans
		/// ascending lists for first occurrences and descending lists for the latest ones. It
		/// stores the returned Load result as its 'loaded' flag and reads rows only when that flag
		/// is true.
		/// </summary>
		public bool LoadByApprovalProcessAndDocument(System.Guid approvalProcessId, System.Guid documentId, bool descending)
		{
			// Where appends to the shared query, so a second call on the same instance keeps the
			// first call's conditions as well. GenerateReport always calls this on a newly created
			// collection.
			Query.Where(Query.ApprovalProcessId == approvalProcessId, Query.DocumentId == documentId);

			if (descending)
			{
				Query.OrderBy(Query.CreatedUtc.Descending);
			}
			else
			{
				Query.OrderBy(Query.CreatedUtc.Ascending);
			}

			// Runs the accumulated query and fills this collection; the returned bool is what the
			// report code tests before it reads rows.
			return Query.Load();
		}

		/// <summary>
		/// Builds and runs the report for one template and streams it through
		/// ReportGenerator.ReportWriter into a single CSV. The steps must run in this order.
		/// Filters come first, then the column selects, which may reuse the field subqueries
		/// created by the doc type field filters. Sort columns come next and the paged load last.
		/// Failures during the paged phase are logged and rethrown with the template name in the
		/// message.
		/// </summary>
		public void GenerateReport(ReportTemplate reportTemplate)
		{
			//Main Query. Alias is required if query has already been used.
			ApprovalProcessStepHistoryQuery mainQuery = new ApprovalProcessStepHistoryQuery("pagingQuery");
			// Inner query: one row per distinct document and approval-process pair, later wrapped
			// by mainQuery as the subquery aliased pagingQuery. Distinct collapses the many
			// history rows of one pair into one report line. Any extra select whose value differs
			// between history rows of the same pair would therefore give that pair several lines.
			ApprovalProcessStepHistoryQuery query = new ApprovalProcessStepHistoryQuery("DocumentsByApprovalProcess");
			query.es.Distinct = true;

			// The approval process and document version joins are added up front. The other Join
			// calls below are made only when a filter, column or segment asks for them.
			query.JoinApprovalProcess();
			query.JoinDocumentVersion();
			// DocumentId and ApprovalProcessId are the key of each report line; the row pass reads
			// them back to load the pair's history and status.
			query.Select(query.DocumentId);
			query.Select(query.ApprovalProcessId);

			// Doc types implied by the chosen approval processes, and catalogs implied by the
			// chosen doc types. Each later filter group skips ids already covered by the group
			// before it, so the OR list gets no redundant term.
			System.Collections.Generic.List<Guid> catalogList = new System.Collections.Generic.List<Guid>();
			System.Collections.Generic.List<Guid> doctypeList = new System.Collections.Generic.List<Guid>();
			// Until the doc type field filters switch it, conditions are joined by OR. The
			// approval process, doc type and catalog filters therefore widen the result set
			// together instead of narrowing it.
			query.es.DefaultConjunction = esConjunction.Or;

			//ReportFilterApprovalProcess
			bool firstWhereStatement = true;
			// firstWhereStatement opens one outer parenthesis around all three OR groups. Each
			// group flag opens an inner parenthesis only when its group adds a term, so a template
			// with no such filters adds no parentheses at all.
			bool reportFilterApprovalProcess = false;
			// Example: processes A and B, both for doc type D1, give (ApprovalProcessId = A OR
			// ApprovalProcessId = B) and doctypeList {D1}. A doc type filter on D1 then adds
			// nothing, while a filter on D2 adds OR (DocType.Id = D2).
			foreach (ReportFilterApprovalProcess methodReportFilterApprovalProcess in reportTemplate.ReportFilterApprovalProcessCollectionByReportTemplateId)
			{
				if (firstWhereStatement)
				{
					firstWhereStatement = false;
					query.Where(new esWhereItem(esParenthesis.Open));
				}

				if (reportFilterApprovalProcess == false)
				{
					query.Where(new esWhereItem(esParenthesis.Open));
					reportFilterApprovalProcess = true;
				}

				query.Where(query.ApprovalProcessId.Equal(methodReportFilterApprovalProcess.ApprovalProcessId));

				//Get additional doctype list from approval processes
				if (doctypeList.Contains(methodReportFilterApprovalProcess.UpToApprovalProcessByApprovalProcessId.DocTypeId.Value) == false)
				{
					doctypeList.Add(methodReportFilterApprovalProcess.UpToApprovalProcessByApprovalProcessId.DocTypeId.Value);
				}
			}
			// Closes the approval process group only if it was opened, which keeps the parentheses
			// balanced.
			if (reportFilterApprovalProcess == true)
			{
				query.Where(new esWhereItem(esParenthesis.Close));
			}

			//ReportFilterDocType
			bool reportFilterDocType = false;
			foreach (ReportFilterDocType methodReportFilterDocType in reportTemplate.ReportFilterDocTypeCollectionByReportTemplateId)
			{
				// A doc type already implied by a selected approval process does not get its own
				// OR term.
				if (doctypeList.Contains(methodReportFilterDocType.DocTypeId.Value) == false)
				{
					if (firstWhereStatement)
					{
						firstWhereStatement = false;
						query.Where(new esWhereItem(esParenthesis.Open));
					}

					if (reportFilterDocType == false)
					{
						query.Where(new esWhereItem(esParenthesis.Open));
						reportFilterDocType = true;
					}

					query.Where(query.QueryDocType.Id.Equal(methodReportFilterDocType.DocTypeId));
				}

				//Get additional catalog list from doctypes
				if (catalogList.Contains(methodReportFilterDocType.UpToDocTypeByDocTypeId.CatalogId.Value) == false)
				{
					catalogList.Add(methodReportFilterDocType.UpToDocTypeByDocTypeId.CatalogId.Value);
				}
			}
			if (reportFilterDocType == true)
			{
				query.Where(new esWhereItem(esParenthesis.Close));
			}

			//ReportFilterCatalog
			bool reportFilterCatalog = false;
			foreach (ReportFilterCatalog methodReportFilterCatalog in reportTemplate.ReportFilterCatalogCollectionByReportTemplateId)
			{
				// Catalog terms are added only for catalogs that no chosen doc type already
				// reaches.
				if (catalogList.Contains(methodReportFilterCatalog.CatalogId.Value) == false)
				{
					if (firstWhereStatement)
					{
						firstWhereStatement = false;
						query.Where(new esWhereItem(esParenthesis.Open));
					}

					if (reportFilterCatalog == false)
					{
						query.Where(new esWhereItem(esParenthesis.Open));
						reportFilterCatalog = true;
					}

					query.Where(query.QueryCatalog.Id.Equal(methodReportFilterCatalog.CatalogId));
				}
			}
			if (reportFilterCatalog == true)
			{
				query.Where(new esWhereItem(esParenthesis.Close));
			}

			// Closes the outer parenthesis opened by whichever group added the first term.
			if (firstWhereStatement == false)
			{
				query.Where(new esWhereItem(esParenthesis.Close));
			}

			//ReportFilterDocTypeField
			System.Collections.Generic.Dictionary<Guid, DocumentFieldQuery> docTypeFieldQueryDictionary = new System.Collections.Generic.Dictionary<Guid, DocumentFieldQuery>();
			// docTypeFieldQueryDictionary maps a DocTypeFieldId to the aliased DocumentFieldQuery
			// joined for it, so columns and segments reuse that join instead of adding a second
			// one. reportFilterDocTypeField starts true and turns false once the outer AND group
			// is opened. docTypeFieldQueryAliasCounter numbers each joined field subquery and
			// carries on into the column pass.
			bool reportFilterDocTypeField = true;
			bool reportFilterDocTypeFieldsSubQuery = false;
			int docTypeFieldQueryAliasCounter = 0;

			// Each doc type field filter becomes its own parenthesised group, ANDed with the rest,
			// with that field's matches ORed inside it. Example: a text field with matches 'a' and
			// 'b' plus a date field with one range give AND ((text a OR text b) AND (date range)).
			foreach (ReportFilterDocTypeField methodReportFilterDocTypeField in reportTemplate.ReportFilterDocTypeFieldCollectionByReportTemplateId)
			{
				DocTypeField methodDocTypeField = new DocTypeField();
				// A filter whose field id no longer loads is skipped; its group flag stays false,
				// so no closing parenthesis is added for it.
				if (methodDocTypeField.LoadByPrimaryKey(methodReportFilterDocTypeField.DocTypeFieldId.Value))
				{
					if (reportFilterDocTypeField)
					{
						reportFilterDocTypeField = false;
						// Switching to AND here is what makes every later filter group narrow the
						// result of the OR groups above.
						query.es.DefaultConjunction = esConjunction.And;
						query.Where(new esWhereItem(esParenthesis.Open));
					}
					if (reportFilterDocTypeFieldsSubQuery == false)
					{
						query.es.DefaultConjunction = esConjunction.And;
						query.Where(new esWhereItem(esParenthesis.Open));
						query.es.DefaultConjunction = esConjunction.Or;
						reportFilterDocTypeFieldsSubQuery = true;
						// JoinDocument comes first because AddDocTypeFieldToQuery links the field
						// subquery through query.QueryDocument.Id.
						query.JoinDocument();
					}

					// Incremented before use, so the first field alias number is 1. The counter
					// keeps growing through the column pass, so alias numbers do not repeat within
					// one report.
					docTypeFieldQueryAliasCounter++;
					DocumentFieldQuery subQuery = new DocumentFieldQuery();

					// Returns the query with the field's DocumentFieldQuery joined and fills
					// subQuery by reference. The last argument is true here and false in the
					// column pass. The cast with as yields null if another query type came back.
					query = ReportGenerator.AddDocTypeFieldToQuery(docTypeFieldQueryAliasCounter, methodReportFilterDocTypeField.DocTypeFieldId.Value, methodDocTypeField.DocTypeId, query, query.QueryDocument.Id, query.QueryDocType.Id, ref subQuery, true) as ApprovalProcessStepHistoryQuery;

					foreach (ReportFilterDocTypeFieldMatch methodReportFilterDocTypeFieldMatch in methodReportFilterDocTypeField.ReportFilterDocTypeFieldMatchCollectionByReportFilterDocTypeFieldId)
					{
						// Only Text, Numeric and Date fields get match conditions; other data
						// types add the join but no condition.
						switch (methodDocTypeField.DataTypeEnum)
						{
							case DocTypeFieldDataType.Text:
								// Text matches are tested against both IndexFieldText and
								// MemoFieldText of the field subquery.
								query = ReportGenerator.AddTextMatchToQuery(methodReportFilterDocTypeFieldMatch.MatchType, methodReportFilterDocTypeFieldMatch.MatchValue, methodReportFilterDocTypeFieldMatch.MatchValue2, query, subQuery.IndexFieldText, subQuery.MemoFieldText) as ApprovalProcessStepHistoryQuery;
								break;

							case DocTypeFieldDataType.Numeric:
								// Numeric matches use IndexFieldText, the same text column that
								// text matches use.
								query = ReportGenerator.AddNumericMatchToQuery(methodReportFilterDocTypeFieldMatch.MatchType, methodReportFilterDocTypeFieldMatch.MatchValue, methodReportFilterDocTypeFieldMatch.MatchValue2, query, subQuery.IndexFieldText) as ApprovalProcessStepHistoryQuery;
								break;

							case DocTypeFieldDataType.Date:
								// Date matches use the subquery's IndexFieldDate column.
								query = ReportGenerator.AddDateMatchToQuery(methodReportFilterDocTypeFieldMatch.MatchType, methodReportFilterDocTypeFieldMatch.MatchValue, methodReportFilterDocTypeFieldMatch.MatchValue2, query, subQuery.IndexFieldDate) as ApprovalProcessStepHistoryQuery;
								break;
						}
					}

					// Each DocTypeFieldId may appear in only one filter row of a template, because
					// Dictionary.Add throws on a repeated key.
					docTypeFieldQueryDictionary.Add(methodReportFilterDocTypeField.DocTypeFieldId.Value, subQuery);
				}
				if (reportFilterDocTypeFieldsSubQuery == true)
				{
					query.Where(new esWhereItem(esParenthesis.Close));
				}
				// Reset for every field so the next field opens its own AND-joined group.
				reportFilterDocTypeFieldsSubQuery = false;
			}
			// Closes the outer AND group around all field groups, but only if at least one field
			// loaded.
			if (reportFilterDocTypeField == false)
			{
				query.Where(new esWhereItem(esParenthesis.Close));
			}

			//ReportFilterSystemField
			bool firstSystemFieldFilterStatement = true;
			// System field filters form one AND group that holds a single OR sub-group. The inner
			// flag is set once and never reset inside the loop, so the matches of every system
			// field entry are ORed together.
			bool reportFilterSystemField = false;
			foreach (ReportFilterSystemField methodReportFilterSystemField in reportTemplate.ReportFilterSystemFieldCollectionByReportTemplateId)
			{
				if (firstSystemFieldFilterStatement)
				{
					firstSystemFieldFilterStatement = false;
					query.es.DefaultConjunction = esConjunction.And;
					query.Where(new esWhereItem(esParenthesis.Open));
				}

				if (reportFilterSystemField == false)
				{
					query.es.DefaultConjunction = esConjunction.And;
					query.Where(new esWhereItem(esParenthesis.Open));
					query.es.DefaultConjunction = esConjunction.Or;
					reportFilterSystemField = true;
				}

				// Only DateCreated is handled; any other key still opens the groups but adds no
				// condition.
				switch (methodReportFilterSystemField.SystemFieldKeyEnum)
				{
					case ReportTemplate.ReportFilterSystemFieldKeyType.DateCreated:
						query.JoinDocument();

						foreach (ReportFilterSystemFieldMatch methodReportFilterSystemFieldMatch in methodReportFilterSystemField.ReportFilterSystemFieldMatchCollectionByReportFilterSystemFieldId)
						{
							// Each date match is compared with the document's CreatedUtc, which is
							// why JoinDocument is called just before.
							query = ReportGenerator.AddDateMatchToQuery(methodReportFilterSystemFieldMatch.MatchType, methodReportFilterSystemFieldMatch.MatchValue, methodReportFilterSystemFieldMatch.MatchValue2, query, query.QueryDocument.CreatedUtc) as ApprovalProcessStepHistoryQuery;
						}
						break;
				}
			}
			if (reportFilterSystemField)
			{
				query.Where(new esWhereItem(esParenthesis.Close));
			}
			reportFilterSystemField = false;
			// Closes the outer AND group after the inner OR group, in the reverse order of
			// opening.
			if (firstSystemFieldFilterStatement == false)
			{
				query.Where(new esWhereItem(esParenthesis.Close));
			}

			//ReportFilterApprovalProcessTimeFrame
			bool firstAPTimeFrameFilterStatement = true;
			// Approval process timeframe filters use the same layout as the system field filters:
			// one AND group with one shared OR sub-group for all timeframe entries.
			bool reportFilterApprovalProcessTimeframe = false;
			foreach (ReportFilterApprovalProcessTimeframe methodReportFilterApprovalProcessTimeframe in reportTemplate.ReportFilterApprovalProcessTimeframeCollectionByReportTemplateId)
			{
				if (firstAPTimeFrameFilterStatement)
				{
					firstAPTimeFrameFilterStatement = false;
					query.es.DefaultConjunction = esConjunction.And;
					query.Where(new esWhereItem(esParenthesis.Open));
				}

				if (reportFilterApprovalProcessTimeframe == false)
				{
					query.es.DefaultConjunction = esConjunction.And;
					query.Where(new esWhereItem(esParenthesis.Open));
					query.es.DefaultConjunction = esConjunction.Or;
					reportFilterApprovalProcessTimeframe = true;
				}

				switch (methodReportFilterApprovalProcessTimeframe.APTimeFrameKeyEnum)
				{
					case ReportTemplate.ReportFilterApprovalProcessTimeframeKeyType.Active:
						// Active keeps only pairs whose document has a row in the approval process
						// step table, through this join and the DocumentId equality.
						query.JoinApprovalProcessStep();
						query.Where(query.QueryApprovalProcessStep.DocumentId == query.DocumentId);
						break;

					case ReportTemplate.ReportFilterApprovalProcessTimeframeKeyType.Specific:
						// Specific applies each date match to the CreatedUtc of the row joined by
						// JoinApprovalProcessStepHistoryMostRecent.
						query.JoinApprovalProcessStepHistoryMostRecent();

						foreach (ReportFilterApprovalProcessTimeframeMatch methodReportFilterApprovalProcessTimeframeMatch in methodReportFilterApprovalProcessTimeframe.ReportFilterApprovalProcessTimeframeMatchCollectionByReportFilterApprovalProcessTimeframeId)
						{
							query = ReportGenerator.AddDateMatchToQuery(methodReportFilterApprovalProcessTimeframeMatch.MatchType, methodReportFilterApprovalProcessTimeframeMatch.MatchValue, methodReportFilterApprovalProcessTimeframeMatch.MatchValue2, query, query.QueryApprovalProcessStepHistoryMostRecent.CreatedUtc) as ApprovalProcessStepHistoryQuery;
						}
						break;
				}
			}
			if (reportFilterApprovalProcessTimeframe)
			{
				query.Where(new esWhereItem(esParenthesis.Close));
			}
			reportFilterApprovalProcessTimeframe = false;
			if (firstAPTimeFrameFilterStatement == false)
			{
				query.Where(new esWhereItem(esParenthesis.Close));
			}

			//ReportTypeList
			reportTemplate.ReportColumnCollectionByReportTemplateId.Query.OrderBy(reportTemplate.ReportColumnCollectionByReportTemplateId.Query.ItemOrder.Ascending);
			// Columns are loaded once, in ItemOrder ascending. The row pass iterates this same
			// loaded collection, so each record's values come out in that order.
			reportTemplate.ReportColumnCollectionByReportTemplateId.Query.Load();
			// First pass over the columns: add the aliased select each column needs. The row pass
			// inside the paging loop reads the values back through the same alias constants.
			foreach (ReportColumn methodReportColumn in reportTemplate.ReportColumnCollectionByReportTemplateId)
			{
				switch (methodReportColumn.TypeEnum)
				{
					#region ReportColumnType.Segment

					case ReportTemplate.ReportColumnType.Segment:

						// SegmentTypeKeyEnum.Value requires every Segment column to carry a
						// segment type.
						switch (methodReportColumn.SegmentTypeKeyEnum.Value)
						{
							#region ReportSegmentType.Catalog

							case ReportTemplate.ReportSegmentType.Catalog:
								query.Select(query.QueryCatalog.Name.As(ReportGenerator.colSegment_CatalogName));
								break;

							#endregion

							#region ReportSegmentType.DocType

							case ReportTemplate.ReportSegmentType.DocType:
								query.Select(query.QueryDocType.Name.As(ReportGenerator.colSegment_DocTypeName));
								break;

							#endregion

							#region ReportSegmentType.DocTypeField

							case ReportTemplate.ReportSegmentType.DocTypeField:
								// Reuses the filter's join when one exists. The alias suffix is
								// the subquery's JoinAlias, which the row pass rebuilds the same
								// way to read the value back.
								if (docTypeFieldQueryDictionary.ContainsKey(methodReportColumn.DocTypeFieldId.Value))
								{
									DocumentFieldQuery methodDocumentFieldQuery = docTypeFieldQueryDictionary[methodReportColumn.DocTypeFieldId.Value];
									query.Select(methodDocumentFieldQuery.IndexFieldText.As(ReportGenerator.colSegment_DocTypeFieldText + methodDocumentFieldQuery.es.JoinAlias));
								}
								else
								{
									DocTypeField methodDocTypeField = new DocTypeField();
									if (methodDocTypeField.LoadByPrimaryKey(methodReportColumn.DocTypeFieldId.Value))
									{
										DocumentFieldQuery subQuery = new DocumentFieldQuery();

										docTypeFieldQueryAliasCounter++;

										// A column for a field with no filter adds its own join,
										// passing false as the last argument. The new subquery is
										// stored so that a segment on the same field can sort by
										// it.
										query = ReportGenerator.AddDocTypeFieldToQuery(docTypeFieldQueryAliasCounter, methodReportColumn.DocTypeFieldId.Value, methodDocTypeField.DocTypeId, query, query.QueryDocument.Id, query.QueryDocType.Id, ref subQuery, false) as ApprovalProcessStepHistoryQuery;

										query.Select(subQuery.IndexFieldText.As(ReportGenerator.colSegment_DocTypeFieldText + subQuery.es.JoinAlias));
										docTypeFieldQueryDictionary.Add(methodReportColumn.DocTypeFieldId.Value, subQuery);
									}
								}
								break;

							#endregion

							#region ReportSegmentType.ApprovalProcess

							case ReportTemplate.ReportSegmentType.ApprovalProcess:
								query.Select(query.QueryApprovalProcess.Name.As(ReportGenerator.colSegment_ApprovalProcessName));
								break;

								#endregion
						}

						break;

					#endregion

					#region ReportColumnType.ReportTypeRequired

					case ReportTemplate.ReportColumnType.ReportTypeRequired:
						// ReportTypeKey is stored as text and parsed as a member name or numeric
						// value; Enum.Parse throws for text that matches neither.
						ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsTypeRequired methodReportTypeRow = (ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsTypeRequired)((int)Enum.Parse(typeof(ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsTypeRequired), methodReportColumn.ReportTypeKey));

						// Only ApprovalProcessName needs a select. ApprovalProcessStatus is worked
						// out per row in the row pass.
						switch (methodReportTypeRow)
						{
							case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsTypeRequired.ApprovalProcessName:
								query.Select(query.QueryApprovalProcess.Name.As(ApprovalProcessStepHistoryQuery.colReportType_ApprovalProcessName));
								break;
						}

						break;

					#endregion

					#region ReportColumnType.SystemField

					// Each system field makes the join its column needs before selecting it under
					// a fixed alias.
					case ReportTemplate.ReportColumnType.SystemField:
						switch (methodReportColumn.SystemFieldTypeKeyEnum.Value)
						{
							case ReportTemplate.ReportColumnSystemField.Catalog:
								query.JoinCatalog();
								query.Select(query.QueryCatalog.Name.As(ReportGenerator.colSystemField_CatalogName));
								break;

							case ReportTemplate.ReportColumnSystemField.CatalogId:
								query.JoinCatalog();
								query.Select(query.QueryCatalog.Id.As(ReportGenerator.colSystemField_CatalogId));
								break;

							case ReportTemplate.ReportColumnSystemField.DocType:
								query.JoinDocType();
								query.Select(query.QueryDocType.Name.As(ReportGenerator.colSystemField_DocTypeName));
								break;

							case ReportTemplate.ReportColumnSystemField.DocTypeId:
								query.JoinDocType();
								query.Select(query.QueryDocType.Id.As(ReportGenerator.colSystemField_DocTypeId));
								break;

							case ReportTemplate.ReportColumnSystemField.DocumentCreationDate:
								query.JoinDocument();
								query.Select(query.QueryDocument.CreatedUtc.As(ReportGenerator.colSystemField_DocumentCreationDate));
								break;

							case ReportTemplate.ReportColumnSystemField.DocumentCreator:
								query.JoinDocument();
								query.Select(query.QueryDocument.CreatedByDomainUserName.As(ReportGenerator.colSystemField_DocumentCreator));
								break;

							case ReportTemplate.ReportColumnSystemField.DocumentFilename:
								query.JoinDocumentVersionFile();
								query.Select(query.QueryDocumentVersionFile.DocName.As(ReportGenerator.colSystemField_DocumentFilename));
								break;

							case ReportTemplate.ReportColumnSystemField.DocumentFolder:
								query.JoinDocumentFolder();
								query.Select(query.QueryDocumentFolder.DocFolder.As(ReportGenerator.colSystemField_DocumentFolder));
								break;

							case ReportTemplate.ReportColumnSystemField.DocumentId:
								query.JoinDocument();
								query.Select(query.QueryDocument.Id.As(ReportGenerator.colSystemField_DocumentId));
								break;

							case ReportTemplate.ReportColumnSystemField.DocumentModifiedDate:
								query.JoinDocumentVersion();
								query.Select(query.QueryDocumentVersion.CreatedUtc.As(ReportGenerator.colSystemField_DocumentModifiedDate));
								break;

							case ReportTemplate.ReportColumnSystemField.DocumentPath:
								query.JoinDocumentVersionFile();
								query.JoinDocumentFolder();
								// The path is the folder text directly followed by the file name;
								// no separator is inserted here.
								query.Select((query.QueryDocumentFolder.DocFolder + query.QueryDocumentVersionFile.DocName).As(ReportGenerator.colSystemField_DocumentPath));
								break;

							case ReportTemplate.ReportColumnSystemField.DocumentVersion:
								query.JoinDocumentVersion();
								// The version text is built in SQL as major.minor; for example, 3
								// and 12 give '3.12'.
								query.Select((query.QueryDocumentVersion.VersionMajor.Cast(esCastType.String) + "." + query.QueryDocumentVersion.VersionMinor.Cast(esCastType.String)).As(ReportGenerator.colSystemField_DocumentVersion));
								break;

							case ReportTemplate.ReportColumnSystemField.PagesCaptured:
								query.JoinDocumentVersion();
								query.Select(query.QueryDocumentVersion.PagesCaptured.As(ReportGenerator.colSystemField_PagesCaptured));
								break;
						}
						break;

						#endregion
				}
			}

			//SegmentList
			bool progressAPNAdded = false;
			// Segments define the sort order. Each segment, in ItemOrder, adds a hidden select on
			// the inner query and an ascending OrderBy by that alias on mainQuery, so rows that
			// share segment values arrive together.
			reportTemplate.ReportSegmentCollectionByReportTemplateId.Query.OrderBy(reportTemplate.ReportSegmentCollectionByReportTemplateId.Query.ItemOrder.Ascending);
			reportTemplate.ReportSegmentCollectionByReportTemplateId.Query.Load();
			foreach (ReportSegment methodReportSegment in reportTemplate.ReportSegmentCollectionByReportTemplateId)
			{
				switch (methodReportSegment.TypeEnum)
				{
					case ReportTemplate.ReportSegmentType.Catalog:
						string sortByValue_catalogName = "catalogNameForOrderBy";
						query.Select(query.QueryCatalog.Name.As(sortByValue_catalogName));
						mainQuery.OrderBy(sortByValue_catalogName, esOrderByDirection.Ascending);
						break;

					case ReportTemplate.ReportSegmentType.DocType:
						string sortByValue_doctypeName = "docTypeNameForOrderBy";
						query.Select(query.QueryDocType.Name.As(sortByValue_doctypeName));
						mainQuery.OrderBy(sortByValue_doctypeName, esOrderByDirection.Ascending);
						break;

					case ReportTemplate.ReportSegmentType.DocTypeField:
						// A doc type field segment sorts only if a filter or column already joined
						// that field; otherwise it adds no sort. The alias includes the field id
						// in N format (32 hex digits), so several field segments get distinct
						// aliases.
						if (methodReportSegment.DocTypeFieldId.HasValue)
						{
							if (docTypeFieldQueryDictionary.ContainsKey(methodReportSegment.DocTypeFieldId.Value))
							{
								string sortByValue_docTypeField = "docTypeFieldForOrderBy_" + methodReportSegment.DocTypeFieldId.Value.ToString("N");
								query.Select(docTypeFieldQueryDictionary[methodReportSegment.DocTypeFieldId.Value].IndexFieldText.As(sortByValue_docTypeField));
								mainQuery.OrderBy(sortByValue_docTypeField, esOrderByDirection.Ascending);
							}
						}
						break;

					case ReportTemplate.ReportSegmentType.ApprovalProcess:
						string sortByValue_apName = "apNameForOrderBy";
						query.Select(query.QueryApprovalProcess.Name.As(sortByValue_apName));
						mainQuery.OrderBy(sortByValue_apName, esOrderByDirection.Ascending);
						progressAPNAdded = true;
						break;
				}
			}

			// Approval process name is always part of the sort. If no segment added it, it comes
			// after the segment sorts. Folder and file name follow as the last sort keys.
			if (progressAPNAdded == false)
			{
				string sortByValue_apName = "apNameForOrderBy";
				query.Select(query.QueryApprovalProcess.Name.As(sortByValue_apName));
				mainQuery.OrderBy(sortByValue_apName, esOrderByDirection.Ascending);
			}

			string sortByValue_docFolder = "docFolderForOrderBy";
			query.Select(query.QueryDocumentFolder.DocFolder.As(sortByValue_docFolder));
			mainQuery.OrderBy(sortByValue_docFolder, esOrderByDirection.Ascending);

			string sortByValue_docName = "docNameForOrderBy";
			query.Select(query.QueryDocumentVersionFile.DocName.As(sortByValue_docName));
			mainQuery.OrderBy(sortByValue_docName, esOrderByDirection.Ascending);

			// Holds one page of results at a time; a new instance is created after each page.
			ApprovalProcessStepHistoryCollection collection = new ApprovalProcessStepHistoryCollection();
			try
			{
				//Write document record info
				ReportGenerator.ReportWriter writer = new ReportGenerator.ReportWriter(reportTemplate);
				// Keeps the segment values across all pages, so a segment header depends on value
				// changes and not on page boundaries.
				ReportGenerator.SegmentValues segmentValuesMonitor = new ReportGenerator.SegmentValues();

				//Paging implemented
				mainQuery.Select().From(query).As("pagingQuery");
				mainQuery.es.PageNumber = 1;
				// Pages start at 1 and hold ReportGenerator.SQLPageSize rows each; PageNumber is
				// advanced after every page.
				mainQuery.es.PageSize = ReportGenerator.SQLPageSize;
				System.Collections.Specialized.StringCollection csv;

				//All the data is being printed into one CSV file. HeaderRecord should be created only once. that is why true was passed
				System.Collections.Specialized.StringCollection headerRecordInfo = ReportGenerator.GenerateHeaderRecordInfo(reportTemplate, writer, true);

				// Loops until a page loads no rows; each pass handles one page of distinct
				// document and approval-process pairs.
				while (collection.Load(mainQuery))
				{
					LogHelper.Log("Report Template: " + reportTemplate.Name + "; Page Number: " + mainQuery.es.PageNumber.ToString(),
									 System.Diagnostics.TraceEventType.Verbose,
									 "Workflow");

					// Cache that is rebuilt every page. It maps a doc type id to a map from a
					// report column's field id to the concrete field id of that doc type, so
					// global field lookups are not repeated for every row.
					System.Collections.Generic.Dictionary<Guid, System.Collections.Generic.Dictionary<Guid, Guid>> methodDocTypeFieldDocTypeFieldsMappedColumns = new System.Collections.Generic.Dictionary<Guid, System.Collections.Generic.Dictionary<Guid, Guid>>(); //primary key = docTypeId.Value; DocTypeFieldID to GlobalDocTypeFieldID

					foreach (ApprovalProcessStepHistory methodApprovalProcessStepHistory in collection)
					{
						// The doc type of the row's approval process, used to resolve doc type
						// field columns; .Value requires the approval process to have one.
						Guid methodDocTypeId_Required = methodApprovalProcessStepHistory.UpToApprovalProcessByApprovalProcessId.DocTypeId.Value;

						// Per-row lazy caches. The ascending and descending history lists for this
						// pair are loaded only when a ReportType column needs them, and the
						// baseline and end rows are searched once per row.
						ApprovalProcessStepHistoryCollection approvalProcessStepsHistoryCollection = new ApprovalProcessStepHistoryCollection();
						bool approvalProcessStepsHistoryCollectionLoaded = false;

						// This descending list, newest first, is scanned by the
						// RejectionOnFirstStage, ApprovalOnFinalStage, Latest and Multiple
						// columns; the ascending list above serves the First columns.
						ApprovalProcessStepHistoryCollection approvalProcessStepsHistoryCollection_rejectionOnFirstStage = new ApprovalProcessStepHistoryCollection();
						bool approvalProcessStepsHistoryCollection_rejectionOnFirstStageLoaded = false;
						// Baseline row: the newest New action in the history, which is the most
						// recent start of the process for this document. Every dated column below
						// considers only rows created at or after its CreatedUtc.
						ApprovalProcessStepHistory approvalProcessStepHistory_rejectionOnFirstStage = new ApprovalProcessStepHistory();
						bool approvalProcessStepHistory_rejectionOnFirstStageFound = false;
						ApprovalProcessStepHistory approvalProcessStepHistory_ApprovalOnFinalStage = new ApprovalProcessStepHistory();
						bool approvalProcessStepHistory_ApprovalOnFinalStageFound = false;

						//Create Values inside csv strings
						csv = new System.Collections.Specialized.StringCollection();
						// Becomes true when any segment column value changed on this record, and
						// then triggers a segment header before the record.
						bool hasDocTypeFieldColumnValueUpdated = false;

						// The full Document is loaded at most once per row, and only when a mapped
						// doc type field column needs it.
						Document doc = null;
						bool document_Populated = false;

						foreach (ReportColumn methodReportColumn in reportTemplate.ReportColumnCollectionByReportTemplateId)
						{
							switch (methodReportColumn.TypeEnum)
							{
								#region ReportColumnType.Segment

								case ReportTemplate.ReportColumnType.Segment:

									// Starts empty, so a field segment without a joined subquery
									// yields an empty value.
									string columnValue_Segment = "";

									switch (methodReportColumn.SegmentTypeKeyEnum.Value)
									{
										case ReportTemplate.ReportSegmentType.Catalog:
											columnValue_Segment = methodApprovalProcessStepHistory.GetColumn(ReportGenerator.colSegment_CatalogName).ToString();
											break;

										case ReportTemplate.ReportSegmentType.DocType:
											columnValue_Segment = methodApprovalProcessStepHistory.GetColumn(ReportGenerator.colSegment_DocTypeName).ToString();
											break;

										case ReportTemplate.ReportSegmentType.DocTypeField:
											if (methodReportColumn.DocTypeFieldId.HasValue)
											{
												if (docTypeFieldQueryDictionary.ContainsKey(methodReportColumn.DocTypeFieldId.Value))
												{
													columnValue_Segment = methodApprovalProcessStepHistory.GetColumn(ReportGenerator.colSegment_DocTypeFieldText + docTypeFieldQueryDictionary[methodReportColumn.DocTypeFieldId.Value].es.JoinAlias).ToString();
												}
											}
											break;

										case ReportTemplate.ReportSegmentType.ApprovalProcess:
											columnValue_Segment = methodApprovalProcessStepHistory.GetColumn(ReportGenerator.colSegment_ApprovalProcessName).ToString();
											break;
									}

									// The call is made on its own line before the OR, so every
									// segment column reaches the monitor even after an earlier one
									// has reported a change.
									bool isSegmentUpdated = segmentValuesMonitor.IsValueUpdated(methodReportColumn.SegmentTypeKeyEnum.Value, methodReportColumn.DocTypeFieldId, columnValue_Segment);
									hasDocTypeFieldColumnValueUpdated = hasDocTypeFieldColumnValueUpdated || isSegmentUpdated;

									csv.Add(columnValue_Segment);
									break;

								#endregion

								#region ReportColumnType.ReportTypeRequired

								case ReportTemplate.ReportColumnType.ReportTypeRequired:

									switch ((ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsTypeRequired)((int)Enum.Parse(typeof(ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsTypeRequired), methodReportColumn.ReportTypeKey)))
									{
										case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsTypeRequired.ApprovalProcessName:
											csv.Add(methodApprovalProcessStepHistory.GetColumn(ApprovalProcessStepHistoryQuery.colReportType_ApprovalProcessName).ToString());
											break;

										case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsTypeRequired.ApprovalProcessStatus:
											ApprovalProcessStatus methodApprovalProcessStatus = new ApprovalProcessStatus();

											// When the pair has no status row, a New status is
											// shown only if the approval process's doc type equals
											// the document's doc type; otherwise the cell is
											// empty.
											if (methodApprovalProcessStatus.LoadByApprovalProcessAndDocument(methodApprovalProcessStepHistory.ApprovalProcessId.Value, methodApprovalProcessStepHistory.DocumentId.Value) == false)
											{
												//Determine if entry is inside 
												ApprovalProcess methodApprovalProcess = new ApprovalProcess();
												if (methodApprovalProcess.LoadByPrimaryKey(methodApprovalProcessStepHistory.ApprovalProcessId.Value))
												{
													if (methodApprovalProcess.DocTypeId.Value == methodApprovalProcessStepHistory.UpToDocumentByDocumentId.DocTypeId.Value)
													{
														methodApprovalProcessStatus = new ApprovalProcessStatus();
														methodApprovalProcessStatus.StatusTypeEnum = ApprovalProcessStatus.TypeOfStatus.New;
														// A new, unsaved status entity with StatusTypeEnum
														// set to New supplies the Details text.
														csv.Add(methodApprovalProcessStatus.Details);
													}
													else
													{
														csv.Add("");
													}
												}
												else
												{
													csv.Add("");
												}
											}
											else
											{
												csv.Add(methodApprovalProcessStatus.Details);
											}

											break;

										default:
											csv.Add("");
											break;
									}
									break;

								#endregion

								#region ReportColumnType.ReportType

								case ReportTemplate.ReportColumnType.ReportType:

									// A false load result leaves the flag false, so the next
									// ReportType column of the same row tries the load again, and
									// a pair with no history prints empty in every such column.
									if (approvalProcessStepsHistoryCollectionLoaded == false)
									{
										approvalProcessStepsHistoryCollectionLoaded = approvalProcessStepsHistoryCollection.LoadByApprovalProcessAndDocument(methodApprovalProcessStepHistory.ApprovalProcessId.Value, methodApprovalProcessStepHistory.DocumentId.Value, false);
									}

									if (approvalProcessStepsHistoryCollection_rejectionOnFirstStageLoaded == false)
									{
										approvalProcessStepsHistoryCollection_rejectionOnFirstStageLoaded = approvalProcessStepsHistoryCollection_rejectionOnFirstStage.LoadByApprovalProcessAndDocument(methodApprovalProcessStepHistory.ApprovalProcessId.Value, methodApprovalProcessStepHistory.DocumentId.Value, true);
									}

									// Scans newest first for a New action, so the first hit is the
									// most recent process start.
									if (approvalProcessStepHistory_rejectionOnFirstStageFound == false && approvalProcessStepsHistoryCollection_rejectionOnFirstStageLoaded)
									{
										foreach (ApprovalProcessStepHistory methodApprovalProcessStepHistory_rejectionOnFirstStage in approvalProcessStepsHistoryCollection_rejectionOnFirstStage)
										{
											if (methodApprovalProcessStepHistory_rejectionOnFirstStage.ActionEnum != null && methodApprovalProcessStepHistory_rejectionOnFirstStage.ActionEnum == ApprovalProcessStepHistory.ActionType.New)
											{
												approvalProcessStepHistory_rejectionOnFirstStage = methodApprovalProcessStepHistory_rejectionOnFirstStage;
												approvalProcessStepHistory_rejectionOnFirstStageFound = true;
												break;
											}
										}
									}

									// With no New row, the newest row of any action becomes the
									// baseline for the comparisons below. The found flag stays
									// false, so ProcessStart prints empty.
									if (approvalProcessStepHistory_rejectionOnFirstStageFound == false && approvalProcessStepsHistoryCollection_rejectionOnFirstStageLoaded)
									{
										approvalProcessStepHistory_rejectionOnFirstStage = approvalProcessStepsHistoryCollection_rejectionOnFirstStage[0];
									}

									if (approvalProcessStepHistory_ApprovalOnFinalStageFound == false && approvalProcessStepsHistoryCollection_rejectionOnFirstStageLoaded)
									{
										foreach (ApprovalProcessStepHistory methodApprovalProcessStepHistory_ApprovalOnFinalStage in approvalProcessStepsHistoryCollection_rejectionOnFirstStage)
										{
											if (methodApprovalProcessStepHistory_ApprovalOnFinalStage.ActionEnum != null && (methodApprovalProcessStepHistory_ApprovalOnFinalStage.ActionEnum == ApprovalProcessStepHistory.ActionType.Completed || methodApprovalProcessStepHistory_ApprovalOnFinalStage.ActionEnum == ApprovalProcessStepHistory.ActionType.RemovedByAdmin || methodApprovalProcessStepHistory_ApprovalOnFinalStage.ActionEnum == ApprovalProcessStepHistory.ActionType.RemovedByFirstRejection || methodApprovalProcessStepHistory_ApprovalOnFinalStage.ActionEnum == ApprovalProcessStepHistory.ActionType.RemovedByOtherAssignment))
											{
												approvalProcessStepHistory_ApprovalOnFinalStage = methodApprovalProcessStepHistory_ApprovalOnFinalStage;
												approvalProcessStepHistory_ApprovalOnFinalStageFound = true;
											}
											break;
										}
									}

									// ReportTypeKey is parsed against a second enum here, so the
									// same key must name a member of
									// ReportColumnReportTypeApprovalProcessDocumentsType.
									switch ((ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType)((int)Enum.Parse(typeof(ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType), methodReportColumn.ReportTypeKey)))
									{
										#region Each operation is against a end date (or null) and begin date

										// ProcessStart prints the baseline New row's time,
										// converted from UTC to local time and formatted with
										// FullDateTimeFormat.
										case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.ProcessStart:
											if (approvalProcessStepHistory_rejectionOnFirstStageFound)
											{
												csv.Add(approvalProcessStepHistory_rejectionOnFirstStage.CreatedUtc.Value.ToLocalTime().ToString(ReportGenerator.FullDateTimeFormat));
											}
											else
											{
												csv.Add("");
											}

											break;

										// ProcessEnd prints the end row chosen above, in the same
										// local date format.
										case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.ProcessEnd:
											if (approvalProcessStepHistory_ApprovalOnFinalStageFound)
											{
												csv.Add(approvalProcessStepHistory_ApprovalOnFinalStage.CreatedUtc.Value.ToLocalTime().ToString(ReportGenerator.FullDateTimeFormat));
											}
											else
											{
												csv.Add("");
											}

											break;

										// Prints the newest RemovedByFirstRejection row at or
										// after the baseline. Example: starts at 09:00 and 14:00
										// and removals at 10:00 and 15:00 give baseline 14:00, and
										// 15:00 is printed; the 10:00 removal belongs to the
										// earlier run and is ignored.
										case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.RejectionOnFirstStage:
											if (approvalProcessStepsHistoryCollection_rejectionOnFirstStageLoaded)
											{
												bool datePrinted = false;
												foreach (ApprovalProcessStepHistory methodApprovalProcessStepHistory_rejectionOnFirstStage in approvalProcessStepsHistoryCollection_rejectionOnFirstStage)
												{
													if (methodApprovalProcessStepHistory_rejectionOnFirstStage.ActionEnum != null && methodApprovalProcessStepHistory_rejectionOnFirstStage.ActionEnum == ApprovalProcessStepHistory.ActionType.RemovedByFirstRejection)
													{
														if (methodApprovalProcessStepHistory_rejectionOnFirstStage.CreatedUtc.Value >= approvalProcessStepHistory_rejectionOnFirstStage.CreatedUtc.Value)
														{
															csv.Add(methodApprovalProcessStepHistory_rejectionOnFirstStage.CreatedUtc.Value.ToLocalTime().ToString(ReportGenerator.FullDateTimeFormat));
															datePrinted = true;
															break;
														}
													}
												}
												if (datePrinted == false)
												{
													csv.Add("");
												}
											}
											else
											{
												csv.Add("");
											}
											break;

										// Same search for the newest Completed row since the
										// baseline.
										case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.ApprovalOnFinalStage:

											if (approvalProcessStepsHistoryCollection_rejectionOnFirstStageLoaded)
											{
												bool datePrinted = false;
												foreach (ApprovalProcessStepHistory methodApprovalProcessStepHistory_ApprovalOnFinalStage in approvalProcessStepsHistoryCollection_rejectionOnFirstStage)
												{
													if (methodApprovalProcessStepHistory_ApprovalOnFinalStage.ActionEnum != null && methodApprovalProcessStepHistory_ApprovalOnFinalStage.ActionEnum == ApprovalProcessStepHistory.ActionType.Completed)
													{
														if (methodApprovalProcessStepHistory_ApprovalOnFinalStage.CreatedUtc.Value >= approvalProcessStepHistory_rejectionOnFirstStage.CreatedUtc.Value)
														{
															csv.Add(methodApprovalProcessStepHistory_ApprovalOnFinalStage.CreatedUtc.Value.ToLocalTime().ToString(ReportGenerator.FullDateTimeFormat));
															datePrinted = true;
															break;
														}
													}
												}
												if (datePrinted == false)
												{
													csv.Add("");
												}
												break;
											}
											else
											{
												csv.Add("");
											}
											break;

										// First columns scan the ascending list, so the first
										// match at or after the baseline is the earliest approval
										// at the column's stage in the current run. Example:
										// baseline 09:00 and stage approvals at 08:00, 10:00 and
										// 12:00 print 10:00. A column with no ApprovalProcessStage
										// never matches and prints empty.
										case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.FirstApprovalToStage:
											if (approvalProcessStepsHistoryCollectionLoaded)
											{
												bool datePrinted = false;
												foreach (ApprovalProcessStepHistory methodStepHistory in approvalProcessStepsHistoryCollection)
												{
													if (methodReportColumn.ApprovalProcessStage.HasValue && methodStepHistory.CurrentStage == methodReportColumn.ApprovalProcessStage.Value && methodStepHistory.ActionEnum != null && methodStepHistory.ActionEnum == ApprovalProcessStepHistory.ActionType.Approved)
													{
														if (methodStepHistory.CreatedUtc.Value >= approvalProcessStepHistory_rejectionOnFirstStage.CreatedUtc.Value)
														{
															csv.Add(methodStepHistory.CreatedUtc.Value.ToLocalTime().ToString(ReportGenerator.FullDateTimeFormat));
															datePrinted = true;
															break;
														}
													}
												}
												if (datePrinted == false)
												{
													csv.Add("");
												}
											}
											else
											{
												csv.Add("");
											}
											break;

										// Same earliest-since-baseline search for rejections at
										// the column's stage.
										case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.FirstRejectionToStage:
											if (approvalProcessStepsHistoryCollectionLoaded)
											{
												bool datePrinted = false;
												foreach (ApprovalProcessStepHistory methodStepHistory in approvalProcessStepsHistoryCollection)
												{
													if (methodReportColumn.ApprovalProcessStage.HasValue && methodStepHistory.CurrentStage == methodReportColumn.ApprovalProcessStage.Value && methodStepHistory.ActionEnum != null && methodStepHistory.ActionEnum == ApprovalProcessStepHistory.ActionType.Rejected)
													{
														if (methodStepHistory.CreatedUtc.Value >= approvalProcessStepHistory_rejectionOnFirstStage.CreatedUtc.Value)
														{
															csv.Add(methodStepHistory.CreatedUtc.Value.ToLocalTime().ToString(ReportGenerator.FullDateTimeFormat));
															datePrinted = true;
															break;
														}
													}
												}
												if (datePrinted == false)
												{
													csv.Add("");
												}
											}
											else
											{
												csv.Add("");
											}
											break;

										// Latest columns scan the descending list, so the first
										// match is the newest approval at the stage since the
										// baseline; with the example above this prints 12:00.
										case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestApprovalToStage:
											if (approvalProcessStepsHistoryCollection_rejectionOnFirstStageLoaded)
											{
												bool datePrinted = false;
												foreach (ApprovalProcessStepHistory methodStepHistory in approvalProcessStepsHistoryCollection_rejectionOnFirstStage)
												{
													if (methodReportColumn.ApprovalProcessStage.HasValue && methodStepHistory.CurrentStage == methodReportColumn.ApprovalProcessStage.Value && methodStepHistory.ActionEnum != null && methodStepHistory.ActionEnum == ApprovalProcessStepHistory.ActionType.Approved)
													{
														if (methodStepHistory.CreatedUtc.Value >= approvalProcessStepHistory_rejectionOnFirstStage.CreatedUtc.Value)
														{
															csv.Add(methodStepHistory.CreatedUtc.Value.ToLocalTime().ToString(ReportGenerator.FullDateTimeFormat));
															datePrinted = true;
															break;
														}
													}
												}
												if (datePrinted == false)
												{
													csv.Add("");
												}
											}
											else
											{
												csv.Add("");
											}
											break;

										// Same newest-since-baseline search for rejections at the
										// column's stage.
										case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestRejectionToStage:
											if (approvalProcessStepsHistoryCollection_rejectionOnFirstStageLoaded)
											{
												bool datePrinted = false;
												foreach (ApprovalProcessStepHistory methodStepHistory in approvalProcessStepsHistoryCollection_rejectionOnFirstStage)
												{
													if (methodReportColumn.ApprovalProcessStage.HasValue && methodStepHistory.CurrentStage == methodReportColumn.ApprovalProcessStage.Value && methodStepHistory.ActionEnum != null && methodStepHistory.ActionEnum == ApprovalProcessStepHistory.ActionType.Rejected)
													{
														if (methodStepHistory.CreatedUtc.Value >= approvalProcessStepHistory_rejectionOnFirstStage.CreatedUtc.Value)
														{
															csv.Add(methodStepHistory.CreatedUtc.Value.ToLocalTime().ToString(ReportGenerator.FullDateTimeFormat));
															datePrinted = true;
															break;
														}
													}
												}
												if (datePrinted == false)
												{
													csv.Add("");
												}
											}
											else
											{
												csv.Add("");
											}
											break;

										// Counts stage approvals since the baseline, newest first,
										// and prints the newest only once a second one is found.
										// Example: approvals at 10:00 and 12:00 print 12:00, while
										// a single approval at 12:00 prints empty.
										case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestApprovalToStageMultiple:
											if (approvalProcessStepsHistoryCollection_rejectionOnFirstStageLoaded)
											{
												bool datePrinted = false;
												int counter = 0;
												ApprovalProcessStepHistory methodApprovalProcessStepHistory_first = new ApprovalProcessStepHistory();
												foreach (ApprovalProcessStepHistory methodStepHistory in approvalProcessStepsHistoryCollection_rejectionOnFirstStage)
												{
													if (methodReportColumn.ApprovalProcessStage.HasValue && methodStepHistory.CurrentStage == methodReportColumn.ApprovalProcessStage.Value && methodStepHistory.ActionEnum != null && methodStepHistory.ActionEnum == ApprovalProcessStepHistory.ActionType.Approved)
													{
														if (methodStepHistory.CreatedUtc.Value >= approvalProcessStepHistory_rejectionOnFirstStage.CreatedUtc.Value)
														{
															counter++;
															if (counter == 1)
															{
																methodApprovalProcessStepHistory_first = methodStepHistory;
															}
															if (counter == 2)
															{
																datePrinted = true;
																break;
															}
														}
													}
												}
												if (datePrinted)
												{
													csv.Add(methodApprovalProcessStepHistory_first.CreatedUtc.Value.ToLocalTime().ToString(ReportGenerator.FullDateTimeFormat));
												}
												else
												{
													csv.Add("");
												}
											}
											else
											{
												csv.Add("");
											}
											break;

										// Same two-occurrence rule for rejections: the newest one
										// is printed only if at least two rejections at the stage
										// follow the baseline.
										case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestRejectionToStageMultiple:
											if (approvalProcessStepsHistoryCollection_rejectionOnFirstStageLoaded)
											{
												bool datePrinted = false;
												int counter = 0;
												ApprovalProcessStepHistory methodApprovalProcessStepHistory_first = new ApprovalProcessStepHistory();
												foreach (ApprovalProcessStepHistory methodStepHistory in approvalProcessStepsHistoryCollection_rejectionOnFirstStage)
												{
													if (methodReportColumn.ApprovalProcessStage.HasValue && methodStepHistory.CurrentStage == methodReportColumn.ApprovalProcessStage.Value && methodStepHistory.ActionEnum != null && methodStepHistory.ActionEnum == ApprovalProcessStepHistory.ActionType.Rejected)
													{
														if (methodStepHistory.CreatedUtc.Value >= approvalProcessStepHistory_rejectionOnFirstStage.CreatedUtc.Value)
														{
															counter++;
															if (counter == 1)
															{
																methodApprovalProcessStepHistory_first = methodStepHistory;
															}
															if (counter == 2)
															{
																datePrinted = true;
																break;
															}
														}
													}
												}
												if (datePrinted)
												{
													csv.Add(methodApprovalProcessStepHistory_first.CreatedUtc.Value.ToLocalTime().ToString(ReportGenerator.FullDateTimeFormat));
												}
												else
												{
													csv.Add("");
												}
											}
											else
											{
												csv.Add("");
											}
											break;

										#endregion

										#region Each operation is against an end date (or null) and begin date, but returns a value rather than a date

										// The User variants repeat the date searches above but
										// print the matching row's UserDesc instead of its time.
										case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.RejectionOnFirstStage_User:
											if (approvalProcessStepsHistoryCollection_rejectionOnFirstStageLoaded)
											{
												bool dataPrinted = false;
												foreach (ApprovalProcessStepHistory methodApprovalProcessStepHistory_rejectionOnFirstStage in approvalProcessStepsHistoryCollection_rejectionOnFirstStage)
												{
													if (methodApprovalProcessStepHistory_rejectionOnFirstStage.ActionEnum != null && methodApprovalProcessStepHistory_rejectionOnFirstStage.ActionEnum == ApprovalProcessStepHistory.ActionType.RemovedByFirstRejection)
													{
														if (methodApprovalProcessStepHistory_rejectionOnFirstStage.CreatedUtc.Value >= approvalProcessStepHistory_rejectionOnFirstStage.CreatedUtc.Value)
														{
															csv.Add(methodApprovalProcessStepHistory_rejectionOnFirstStage.UserDesc);
															dataPrinted = true;
															break;
														}
													}
												}
												if (dataPrinted == false)
												{
													csv.Add("");
												}
											}
											else
											{
												csv.Add("");
											}
											break;

										case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.ApprovalOnFinalStage_User:

											if (approvalProcessStepsHistoryCollection_rejectionOnFirstStageLoaded)
											{
												bool dataPrinted = false;
												foreach (ApprovalProcessStepHistory methodApprovalProcessStepHistory_ApprovalOnFinalStage in approvalProcessStepsHistoryCollection_rejectionOnFirstStage)
												{
													if (methodApprovalProcessStepHistory_ApprovalOnFinalStage.ActionEnum != null && methodApprovalProcessStepHistory_ApprovalOnFinalStage.ActionEnum == ApprovalProcessStepHistory.ActionType.Completed)
													{
														if (methodApprovalProcessStepHistory_ApprovalOnFinalStage.CreatedUtc.Value >= approvalProcessStepHistory_rejectionOnFirstStage.CreatedUtc.Value)
														{
															csv.Add(methodApprovalProcessStepHistory_ApprovalOnFinalStage.UserDesc);
															dataPrinted = true;
															break;
														}
													}
												}
												if (dataPrinted == false)
												{
													csv.Add("");
												}
											}
											else
											{
												csv.Add("");
											}
											break;

										case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.FirstApprovalToStage_User:
											if (approvalProcessStepsHistoryCollectionLoaded)
											{
												bool dataPrinted = false;
												foreach (ApprovalProcessStepHistory methodStepHistory in approvalProcessStepsHistoryCollection)
												{
													if (methodReportColumn.ApprovalProcessStage.HasValue && methodStepHistory.CurrentStage == methodReportColumn.ApprovalProcessStage.Value && methodStepHistory.ActionEnum != null && methodStepHistory.ActionEnum == ApprovalProcessStepHistory.ActionType.Approved)
													{
														if (methodStepHistory.CreatedUtc.Value >= approvalProcessStepHistory_rejectionOnFirstStage.CreatedUtc.Value)
														{
															csv.Add(methodStepHistory.UserDesc);
															dataPrinted = true;
															break;
														}
													}
												}
												if (dataPrinted == false)
												{
													csv.Add("");
												}
											}
											else
											{
												csv.Add("");
											}
											break;

										case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.FirstRejectionToStage_User:
											if (approvalProcessStepsHistoryCollectionLoaded)
											{
												bool dataPrinted = false;
												foreach (ApprovalProcessStepHistory methodStepHistory in approvalProcessStepsHistoryCollection)
												{
													if (methodReportColumn.ApprovalProcessStage.HasValue && methodStepHistory.CurrentStage == methodReportColumn.ApprovalProcessStage.Value && methodStepHistory.ActionEnum != null && methodStepHistory.ActionEnum == ApprovalProcessStepHistory.ActionType.Rejected)
													{
														if (methodStepHistory.CreatedUtc.Value >= approvalProcessStepHistory_rejectionOnFirstStage.CreatedUtc.Value)
														{
															csv.Add(methodStepHistory.UserDesc);
															dataPrinted = true;
															break;
														}
													}
												}
												if (dataPrinted == false)
												{
													csv.Add("");
												}
											}
											else
											{
												csv.Add("");
											}
											break;

										case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestApprovalToStage_User:
											if (approvalProcessStepsHistoryCollection_rejectionOnFirstStageLoaded)
											{
												bool dataPrinted = false;
												foreach (ApprovalProcessStepHistory methodStepHistory in approvalProcessStepsHistoryCollection_rejectionOnFirstStage)
												{
													if (methodReportColumn.ApprovalProcessStage.HasValue && methodStepHistory.CurrentStage == methodReportColumn.ApprovalProcessStage.Value && methodStepHistory.ActionEnum != null && methodStepHistory.ActionEnum == ApprovalProcessStepHistory.ActionType.Approved)
													{
														if (methodStepHistory.CreatedUtc.Value >= approvalProcessStepHistory_rejectionOnFirstStage.CreatedUtc.Value)
														{
															csv.Add(methodStepHistory.UserDesc);
															dataPrinted = true;
															break;
														}
													}
												}
												if (dataPrinted == false)
												{
													csv.Add("");
												}
											}
											else
											{
												csv.Add("");
											}
											break;

										case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestRejectionToStage_User:
											if (approvalProcessStepsHistoryCollection_rejectionOnFirstStageLoaded)
											{
												bool dataPrinted = false;
												foreach (ApprovalProcessStepHistory methodStepHistory in approvalProcessStepsHistoryCollection_rejectionOnFirstStage)
												{
													if (methodReportColumn.ApprovalProcessStage.HasValue && methodStepHistory.CurrentStage == methodReportColumn.ApprovalProcessStage.Value && methodStepHistory.ActionEnum != null && methodStepHistory.ActionEnum == ApprovalProcessStepHistory.ActionType.Rejected)
													{
														if (methodStepHistory.CreatedUtc.Value >= approvalProcessStepHistory_rejectionOnFirstStage.CreatedUtc.Value)
														{
															csv.Add(methodStepHistory.UserDesc);
															dataPrinted = true;
															break;
														}
													}
												}
												if (dataPrinted == false)
												{
													csv.Add("");
												}
											}
											else
											{
												csv.Add("");
											}
											break;

										// Same two-occurrence rule as
										// LatestApprovalToStageMultiple, printing the newest
										// matching row's UserDesc.
										case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestApprovalToStageMultiple_User:
											if (approvalProcessStepsHistoryCollection_rejectionOnFirstStageLoaded)
											{
												bool dataPrinted = false;
												int counter = 0;
												ApprovalProcessStepHistory methodApprovalProcessStepHistory_first = new ApprovalProcessStepHistory();
												foreach (ApprovalProcessStepHistory methodStepHistory in approvalProcessStepsHistoryCollection_rejectionOnFirstStage)
												{
													if (methodReportColumn.ApprovalProcessStage.HasValue && methodStepHistory.CurrentStage == methodReportColumn.ApprovalProcessStage.Value && methodStepHistory.ActionEnum != null && methodStepHistory.ActionEnum == ApprovalProcessStepHistory.ActionType.Approved)
													{
														if (methodStepHistory.CreatedUtc.Value >= approvalProcessStepHistory_rejectionOnFirstStage.CreatedUtc.Value)
														{
															counter++;
															if (counter == 1)
															{
																methodApprovalProcessStepHistory_first = methodStepHistory;
															}
															if (counter == 2)
															{
																dataPrinted = true;
																break;
															}
														}
													}
												}
												if (dataPrinted)
												{
													csv.Add(methodApprovalProcessStepHistory_first.UserDesc);
												}
												else
												{
													csv.Add("");
												}
											}
											else
											{
												csv.Add("");
											}
											break;

										case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestRejectionToStageMultiple_User:
											if (approvalProcessStepsHistoryCollection_rejectionOnFirstStageLoaded)
											{
												bool dataPrinted = false;
												int counter = 0;
												ApprovalProcessStepHistory methodApprovalProcessStepHistory_first = new ApprovalProcessStepHistory();
												foreach (ApprovalProcessStepHistory methodStepHistory in approvalProcessStepsHistoryCollection_rejectionOnFirstStage)
												{
													if (methodReportColumn.ApprovalProcessStage.HasValue && methodStepHistory.CurrentStage == methodReportColumn.ApprovalProcessStage.Value && methodStepHistory.ActionEnum != null && methodStepHistory.ActionEnum == ApprovalProcessStepHistory.ActionType.Rejected)
													{
														if (methodStepHistory.CreatedUtc.Value >= approvalProcessStepHistory_rejectionOnFirstStage.CreatedUtc.Value)
														{
															counter++;
															if (counter == 1)
															{
																methodApprovalProcessStepHistory_first = methodStepHistory;
															}
															if (counter == 2)
															{
																dataPrinted = true;
																break;
															}
														}
													}
												}
												if (dataPrinted)
												{
													csv.Add(methodApprovalProcessStepHistory_first.UserDesc);
												}
												else
												{
													csv.Add("");
												}
											}
											else
											{
												csv.Add("");
											}
											break;

										#endregion

										#region Each operation is against an end date (or null) and begin date, but returns a note rather than a date

										// The Notes variants also skip rows whose Note is null or
										// empty, so they print the note of the newest or earliest
										// matching row that has one.
										case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.RejectionOnFirstStage_Notes:
											if (approvalProcessStepsHistoryCollection_rejectionOnFirstStageLoaded)
											{
												bool dataPrinted = false;
												foreach (ApprovalProcessStepHistory methodApprovalProcessStepHistory_rejectionOnFirstStage in approvalProcessStepsHistoryCollection_rejectionOnFirstStage)
												{
													if (methodApprovalProcessStepHistory_rejectionOnFirstStage.ActionEnum != null && methodApprovalProcessStepHistory_rejectionOnFirstStage.ActionEnum == ApprovalProcessStepHistory.ActionType.RemovedByFirstRejection)
													{
														if (methodApprovalProcessStepHistory_rejectionOnFirstStage.CreatedUtc.Value >= approvalProcessStepHistory_rejectionOnFirstStage.CreatedUtc.Value && string.IsNullOrEmpty(methodApprovalProcessStepHistory_rejectionOnFirstStage.Note) == false)
														{
															csv.Add(methodApprovalProcessStepHistory_rejectionOnFirstStage.Note);
															dataPrinted = true;
															break;
														}
													}
												}
												if (dataPrinted == false)
												{
													csv.Add("");
												}
											}
											else
											{
												csv.Add("");
											}
											break;

										case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.ApprovalOnFinalStage_Notes:

											if (approvalProcessStepsHistoryCollection_rejectionOnFirstStageLoaded)
											{
												bool dataPrinted = false;
												foreach (ApprovalProcessStepHistory methodApprovalProcessStepHistory_ApprovalOnFinalStage in approvalProcessStepsHistoryCollection_rejectionOnFirstStage)
												{
													if (methodApprovalProcessStepHistory_ApprovalOnFinalStage.ActionEnum != null && methodApprovalProcessStepHistory_ApprovalOnFinalStage.ActionEnum == ApprovalProcessStepHistory.ActionType.Completed)
													{
														if (methodApprovalProcessStepHistory_ApprovalOnFinalStage.CreatedUtc.Value >= approvalProcessStepHistory_rejectionOnFirstStage.CreatedUtc.Value && string.IsNullOrEmpty(methodApprovalProcessStepHistory_ApprovalOnFinalStage.Note) == false)
														{
															csv.Add(methodApprovalProcessStepHistory_ApprovalOnFinalStage.Note);
															dataPrinted = true;
															break;
														}
													}
												}
												if (dataPrinted == false)
												{
													csv.Add("");
												}
											}
											else
											{
												csv.Add("");
											}
											break;

										case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.FirstApprovalToStage_Notes:
											if (approvalProcessStepsHistoryCollectionLoaded)
											{
												bool dataPrinted = false;
												foreach (ApprovalProcessStepHistory methodStepHistory in approvalProcessStepsHistoryCollection)
												{
													if (methodReportColumn.ApprovalProcessStage.HasValue && methodStepHistory.CurrentStage == methodReportColumn.ApprovalProcessStage.Value && methodStepHistory.ActionEnum != null && methodStepHistory.ActionEnum == ApprovalProcessStepHistory.ActionType.Approved)
													{
														if (methodStepHistory.CreatedUtc.Value >= approvalProcessStepHistory_rejectionOnFirstStage.CreatedUtc.Value && string.IsNullOrEmpty(methodStepHistory.Note) == false)
														{
															csv.Add(methodStepHistory.Note);
															dataPrinted = true;
															break;
														}
													}
												}
												if (dataPrinted == false)
												{
													csv.Add("");
												}
											}
											else
											{
												csv.Add("");
											}
											break;

										case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.FirstRejectionToStage_Notes:
											if (approvalProcessStepsHistoryCollectionLoaded)
											{
												bool dataPrinted = false;
												foreach (ApprovalProcessStepHistory methodStepHistory in approvalProcessStepsHistoryCollection)
												{
													if (methodReportColumn.ApprovalProcessStage.HasValue && methodStepHistory.CurrentStage == methodReportColumn.ApprovalProcessStage.Value && methodStepHistory.ActionEnum != null && methodStepHistory.ActionEnum == ApprovalProcessStepHistory.ActionType.Rejected)
													{
														if (methodStepHistory.CreatedUtc.Value >= approvalProcessStepHistory_rejectionOnFirstStage.CreatedUtc.Value && string.IsNullOrEmpty(methodStepHistory.Note) == false)
														{
															csv.Add(methodStepHistory.Note);
															dataPrinted = true;
															break;
														}
													}
												}
												if (dataPrinted == false)
												{
													csv.Add("");
												}
											}
											else
											{
												csv.Add("");
											}
											break;

										case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestApprovalToStage_Notes:
											if (approvalProcessStepsHistoryCollection_rejectionOnFirstStageLoaded)
											{
												bool dataPrinted = false;
												foreach (ApprovalProcessStepHistory methodStepHistory in approvalProcessStepsHistoryCollection_rejectionOnFirstStage)
												{
													if (methodReportColumn.ApprovalProcessStage.HasValue && methodStepHistory.CurrentStage == methodReportColumn.ApprovalProcessStage.Value && methodStepHistory.ActionEnum != null && methodStepHistory.ActionEnum == ApprovalProcessStepHistory.ActionType.Approved)
													{
														if (methodStepHistory.CreatedUtc.Value >= approvalProcessStepHistory_rejectionOnFirstStage.CreatedUtc.Value && string.IsNullOrEmpty(methodStepHistory.Note) == false)
														{
															csv.Add(methodStepHistory.Note);
															dataPrinted = true;
															break;
														}
													}
												}
												if (dataPrinted == false)
												{
													csv.Add("");
												}
											}
											else
											{
												csv.Add("");
											}
											break;

										case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestRejectionToStage_Notes:
											if (approvalProcessStepsHistoryCollection_rejectionOnFirstStageLoaded)
											{
												bool dataPrinted = false;
												foreach (ApprovalProcessStepHistory methodStepHistory in approvalProcessStepsHistoryCollection_rejectionOnFirstStage)
												{
													if (methodReportColumn.ApprovalProcessStage.HasValue && methodStepHistory.CurrentStage == methodReportColumn.ApprovalProcessStage.Value && methodStepHistory.ActionEnum != null && methodStepHistory.ActionEnum == ApprovalProcessStepHistory.ActionType.Rejected)
													{
														if (methodStepHistory.CreatedUtc.Value >= approvalProcessStepHistory_rejectionOnFirstStage.CreatedUtc.Value && string.IsNullOrEmpty(methodStepHistory.Note) == false)
														{
															csv.Add(methodStepHistory.Note);
															dataPrinted = true;
															break;
														}
													}
												}
												if (dataPrinted == false)
												{
													csv.Add("");
												}
											}
											else
											{
												csv.Add("");
											}
											break;

										// Only rows with a note are counted here. Two approvals
										// since the baseline, one of them without a note, print
										// empty.
										case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestApprovalToStageMultiple_Notes:
											if (approvalProcessStepsHistoryCollection_rejectionOnFirstStageLoaded)
											{
												bool dataPrinted = false;
												int counter = 0;
												ApprovalProcessStepHistory methodApprovalProcessStepHistory_first = new ApprovalProcessStepHistory();
												foreach (ApprovalProcessStepHistory methodStepHistory in approvalProcessStepsHistoryCollection_rejectionOnFirstStage)
												{
													if (methodReportColumn.ApprovalProcessStage.HasValue && methodStepHistory.CurrentStage == methodReportColumn.ApprovalProcessStage.Value && methodStepHistory.ActionEnum != null && methodStepHistory.ActionEnum == ApprovalProcessStepHistory.ActionType.Approved)
													{
														if (methodStepHistory.CreatedUtc.Value >= approvalProcessStepHistory_rejectionOnFirstStage.CreatedUtc.Value && string.IsNullOrEmpty(methodStepHistory.Note) == false)
														{
															counter++;
															if (counter == 1)
															{
																methodApprovalProcessStepHistory_first = methodStepHistory;
															}
															if (counter == 2)
															{
																dataPrinted = true;
																break;
															}
														}
													}
												}
												if (dataPrinted)
												{
													csv.Add(methodApprovalProcessStepHistory_first.Note);
												}
												else
												{
													csv.Add("");
												}
											}
											else
											{
												csv.Add("");
											}
											break;

										case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestRejectionToStageMultiple_Notes:
											if (approvalProcessStepsHistoryCollection_rejectionOnFirstStageLoaded)
											{
												bool dataPrinted = false;
												int counter = 0;
												ApprovalProcessStepHistory methodApprovalProcessStepHistory_first = new ApprovalProcessStepHistory();
												foreach (ApprovalProcessStepHistory methodStepHistory in approvalProcessStepsHistoryCollection_rejectionOnFirstStage)
												{
													if (methodReportColumn.ApprovalProcessStage.HasValue && methodStepHistory.CurrentStage == methodReportColumn.ApprovalProcessStage.Value && methodStepHistory.ActionEnum != null && methodStepHistory.ActionEnum == ApprovalProcessStepHistory.ActionType.Rejected)
													{
														if (methodStepHistory.CreatedUtc.Value >= approvalProcessStepHistory_rejectionOnFirstStage.CreatedUtc.Value && string.IsNullOrEmpty(methodStepHistory.Note) == false)
														{
															counter++;
															if (counter == 1)
															{
																methodApprovalProcessStepHistory_first = methodStepHistory;
															}
															if (counter == 2)
															{
																dataPrinted = true;
																break;
															}
														}
													}
												}
												if (dataPrinted)
												{
													csv.Add(methodApprovalProcessStepHistory_first.Note);
												}
												else
												{
													csv.Add("");
												}
											}
											else
											{
												csv.Add("");
											}
											break;

										#endregion

										// An unknown key still adds an empty value so the record
										// stays aligned.
										default:
											csv.Add("");
											break;
									}
									break;

								#endregion

								#region ReportColumnType.DocTypeField

								case ReportTemplate.ReportColumnType.DocTypeField:
									// A column with DocTypeFieldName is looked up by name in the
									// document's own doc type for every row, without caching.
									if (string.IsNullOrEmpty(methodReportColumn.DocTypeFieldName) == false)
									{
										// This will explicitly point to a field with name from the DocType
										DocTypeField methodDocTypeField = new DocTypeField();
										if (methodDocTypeField.LoadByDocTypeAndName(methodApprovalProcessStepHistory.UpToDocumentByDocumentId.DocTypeId.Value, methodReportColumn.DocTypeFieldName))
										{
											string methodColumnValue_DocTypeField_ByName = methodApprovalProcessStepHistory.UpToDocumentByDocumentId.GetFieldData(methodDocTypeField.Id.Value);
											if (string.IsNullOrEmpty(methodColumnValue_DocTypeField_ByName) == false)
											{
												csv.Add(methodColumnValue_DocTypeField_ByName);
											}
											else
											{
												csv.Add("");
											}
										}
										else
										{
											csv.Add("");
										}
									}
									else
									{
										// Otherwise the column's field id is mapped to a field of
										// the approval process's doc type, and the mapping is
										// cached for the rest of the page.
										if (methodDocTypeFieldDocTypeFieldsMappedColumns.ContainsKey(methodDocTypeId_Required) == false)
										{
											methodDocTypeFieldDocTypeFieldsMappedColumns.Add(methodDocTypeId_Required, new System.Collections.Generic.Dictionary<Guid, Guid>());
										}

										if (methodDocTypeFieldDocTypeFieldsMappedColumns[methodDocTypeId_Required].ContainsKey(methodReportColumn.DocTypeFieldId.Value) == false)
										{
											// A field that belongs to a doc type maps to itself. A
											// field with no DocTypeId is mapped through
											// LoadByGlobalField to that doc type's own field. If
											// that lookup fails nothing is cached, so it is tried
											// again for the next row on the page.
											if (methodReportColumn.UpToDocTypeFieldByDocTypeFieldId.DocTypeId != null)
											{
												methodDocTypeFieldDocTypeFieldsMappedColumns[methodDocTypeId_Required].Add(methodReportColumn.DocTypeFieldId.Value, methodReportColumn.DocTypeFieldId.Value);
											}
											else
											{
												DocTypeField methodDocTypeField = new DocTypeField();
												if (methodDocTypeField.LoadByGlobalField(methodDocTypeId_Required, methodReportColumn.DocTypeFieldId.Value))
												{
													methodDocTypeFieldDocTypeFieldsMappedColumns[methodDocTypeId_Required].Add(methodReportColumn.DocTypeFieldId.Value, methodDocTypeField.Id.Value);
												}
											}
										}

										// A column whose field could not be mapped prints empty.
										if (methodDocTypeFieldDocTypeFieldsMappedColumns[methodDocTypeId_Required].ContainsKey(methodReportColumn.DocTypeFieldId.Value) == true)
										{
											string methodColumnValue_DocTypeField = string.Empty;

											// The document is loaded once per row. A failed load
											// leaves doc null with document_Populated true, so
											// later columns of the row print empty without another
											// load.
											if (document_Populated == false)
											{
												Document methodDocument = new Document();
												doc = methodDocument.LoadByPrimaryKey(methodApprovalProcessStepHistory.DocumentId.Value) ? methodDocument : null;

												document_Populated = true;
											}

											if (doc != null)
											{
												// The value is read through the mapped field id, not
												// the column's own id, so a global column reads the
												// doc type's own copy of the field.
												methodColumnValue_DocTypeField = doc.GetFieldData(methodDocTypeFieldDocTypeFieldsMappedColumns[methodDocTypeId_Required][methodReportColumn.DocTypeFieldId.Value]);
											}

											if (string.IsNullOrEmpty(methodColumnValue_DocTypeField) == false)
											{
												csv.Add(methodColumnValue_DocTypeField);
											}
											else
											{
												csv.Add("");
											}
										}
										else
										{
											csv.Add("");
										}
									}
									break;

								#endregion

								#region ReportColumnType.SystemField

								// Reads back the aliases selected in the column pass. Dates are
								// unboxed to DateTime, converted from UTC to local time and
								// formatted with FullDateTimeFormat; the other values print their
								// ToString text.
								case ReportTemplate.ReportColumnType.SystemField:
									switch (methodReportColumn.SystemFieldTypeKeyEnum.Value)
									{
										case ReportTemplate.ReportColumnSystemField.Catalog:
											csv.Add(methodApprovalProcessStepHistory.GetColumn(ReportGenerator.colSystemField_CatalogName).ToString());
											break;

										case ReportTemplate.ReportColumnSystemField.CatalogId:
											csv.Add(methodApprovalProcessStepHistory.GetColumn(ReportGenerator.colSystemField_CatalogId).ToString());
											break;

										case ReportTemplate.ReportColumnSystemField.DocType:
											csv.Add(methodApprovalProcessStepHistory.GetColumn(ReportGenerator.colSystemField_DocTypeName).ToString());
											break;

										case ReportTemplate.ReportColumnSystemField.DocTypeId:
											csv.Add(methodApprovalProcessStepHistory.GetColumn(ReportGenerator.colSystemField_DocTypeId).ToString());
											break;

										case ReportTemplate.ReportColumnSystemField.DocumentCreationDate:
											csv.Add(((DateTime)methodApprovalProcessStepHistory.GetColumn(ReportGenerator.colSystemField_DocumentCreationDate)).ToLocalTime().ToString(ReportGenerator.FullDateTimeFormat));
											break;

										case ReportTemplate.ReportColumnSystemField.DocumentCreator:
											csv.Add(methodApprovalProcessStepHistory.GetColumn(ReportGenerator.colSystemField_DocumentCreator).ToString());
											break;

										case ReportTemplate.ReportColumnSystemField.DocumentFilename:
											csv.Add(methodApprovalProcessStepHistory.GetColumn(ReportGenerator.colSystemField_DocumentFilename).ToString());
											break;

										case ReportTemplate.ReportColumnSystemField.DocumentFolder:
											csv.Add(methodApprovalProcessStepHistory.GetColumn(ReportGenerator.colSystemField_DocumentFolder).ToString());
											break;

										case ReportTemplate.ReportColumnSystemField.DocumentId:
											csv.Add(methodApprovalProcessStepHistory.GetColumn(ReportGenerator.colSystemField_DocumentId).ToString());
											break;

										case ReportTemplate.ReportColumnSystemField.DocumentModifiedDate:
											csv.Add(((DateTime)methodApprovalProcessStepHistory.GetColumn(ReportGenerator.colSystemField_DocumentModifiedDate)).ToLocalTime().ToString(ReportGenerator.FullDateTimeFormat));
											break;

										case ReportTemplate.ReportColumnSystemField.DocumentPath:
											csv.Add(methodApprovalProcessStepHistory.GetColumn(ReportGenerator.colSystemField_DocumentPath).ToString());
											break;

										case ReportTemplate.ReportColumnSystemField.DocumentVersion:
											csv.Add(methodApprovalProcessStepHistory.GetColumn(ReportGenerator.colSystemField_DocumentVersion).ToString());
											break;

										case ReportTemplate.ReportColumnSystemField.PagesCaptured:
											csv.Add(methodApprovalProcessStepHistory.GetColumn(ReportGenerator.colSystemField_PagesCaptured).ToString());
											break;

										default:
											csv.Add("");
											break;
									}
									break;

								#endregion

								default:
									csv.Add("");
									break;
							}
						}

						// Segment headers are written only when the template asks for them and a
						// segment value changed on this record, and the column header is repeated
						// after each one. CreateSegmentHeaders.Value requires the flag to be set.
						if (reportTemplate.CreateSegmentHeaders.Value && hasDocTypeFieldColumnValueUpdated)
						{
							writer.WriteSegmentHeader(reportTemplate.ReportSegmentCollectionByReportTemplateId, segmentValuesMonitor);
							writer.WriteCSVHeader(headerRecordInfo, false);
						}
						// The record is written after any segment header, so it appears under the
						// header of its own segment values.
						writer.WriteCSVRecord(csv);
					}

					// Moves to the next page. The page's collection is disposed and a new one
					// receives the next page.
					mainQuery.es.PageNumber++;
					collection.Dispose();
					collection = new ApprovalProcessStepHistoryCollection();
				}

				// Finishes the output after the last page; when an exception is thrown this call
				// is not reached.
				writer.CloseAndFinish();
			}
			catch (Exception err)
			{
				// Any exception in the paging phase is replaced by a plain Exception whose message
				// combines the template name and the original message. It is logged under the
				// Workflow category before being thrown.
				String templateErrorMessage = String.Format(ResourceFiles.LocalizedResources.SR_ReportGenerator_Error_CannotCreateReport, reportTemplate.Name, err.Message);
				LogHelper.Log(templateErrorMessage, System.Diagnostics.TraceEventType.Error, "Workflow");
				throw new Exception(templateErrorMessage);
			}
		}

		/// <summary>
		/// Get count of entries that satisfies the processGroup and Document ID condition
		/// </summary>
		/// <param name="approvalProcessGroupId"></param>
		/// <param name="documentId"></param>
		/// <returns></returns>
		public static int GetCountByProcessGroupandDocument(System.Guid approvalProcessGroupId, System.Guid documentId)
		{
			// The collection and group member entities supply the table names for the SQL text
			// through es.Source.
			ApprovalProcessStepHistoryCollection approvalProcessStepHistoryCollection = new ApprovalProcessStepHistoryCollection();
			ApprovalProcessGroupMember approvalProcessGroupMember = new ApprovalProcessGroupMember();
			Document document = new Document();

			#region strQueryCount

			StringBuilder strQueryCount = new StringBuilder();
			// Builds SELECT COUNT(*) FROM history INNER JOIN group member ON the two
			// ApprovalProcessId columns, filtered by @approvalProcessGroupId and @documentId.
			// Table and column names come from metadata, and the two values are passed as
			// parameters.
			strQueryCount.AppendFormat("SELECT COUNT(*) FROM  [{0}]", approvalProcessStepHistoryCollection.es.Source);
			// Each history row is counted once per matching group member row, so a process listed
			// twice in the same group counts its rows twice.
			strQueryCount.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", approvalProcessGroupMember.es.Source, approvalProcessStepHistoryCollection.es.Source, ApprovalProcessStepHistoryMetadata.ColumnNames.ApprovalProcessId, approvalProcessGroupMember.es.Source, ApprovalProcessGroupMemberMetadata.ColumnNames.ApprovalProcessId);
			strQueryCount.AppendFormat("  WHERE [{0}].[{1}] = @approvalProcessGroupId", approvalProcessGroupMember.es.Source, ApprovalProcessGroupMemberMetadata.ColumnNames.ApprovalProcessGroupId);
			strQueryCount.AppendFormat("   AND [{0}].[{1}] = @documentId", approvalProcessStepHistoryCollection.es.Source, ApprovalProcessStepHistoryMetadata.ColumnNames.DocumentId);

			esParameters methodParams = new esParameters();
			methodParams.Add("approvalProcessGroupId", approvalProcessGroupId);
			methodParams.Add("documentId", documentId);
			#endregion
			// The object returned by ExecuteScalar is unboxed directly to int.
			return (int)approvalProcessStepHistoryCollection.ExecuteScalar(esQueryType.Text, strQueryCount.ToString(), methodParams);
		}

		#region IEnumerable Members

		/// <summary>Internal Use Only - Explicit Interface Implementation of IEnumerable.GetEnumerator()</summary>
		/// <returns>IEnumerator</returns>
		System.Collections.Generic.IEnumerator<ApprovalProcessStepHistory> System.Collections.Generic.IEnumerable<ApprovalProcessStepHistory>.GetEnumerator()
		{
			// Wraps the base class's non-generic enumerator. The as cast yields null for any
			// element that is not an ApprovalProcessStepHistory instead of throwing.
			System.Collections.IEnumerable enumerable = this;
			System.Collections.IEnumerator iterator = enumerable.GetEnumerator();

			while (iterator.MoveNext())
			{
				yield return iterator.Current as ApprovalProcessStepHistory;
			}
		}

		#endregion

		#region Cast

		/// <summary>Casts the object to his type.  This is really only used internally, but is safe to do so.  Returns a strongly typed collection.</summary>
		///<returns>ApprovalProcessStepHistoryCollection</returns>
		public static implicit operator System.Collections.Generic.List<ApprovalProcessStepHistory>(ApprovalProcessStepHistoryCollection coll)
		{
			// Copies the entity references into a new list, so adding or removing list items
			// leaves the collection unchanged. A null collection makes the foreach throw
			// NullReferenceException.
			System.Collections.Generic.List<ApprovalProcessStepHistory> list = new System.Collections.Generic.List<ApprovalProcessStepHistory>();

			foreach (ApprovalProcessStepHistory emp in coll)
			{
				list.Add(emp);
			}

			return list;
		}

		/// <summary>Called by the framework, this function returns the type metadata.</summary>
		/// <returns>IMetadata</returns>
		protected override EntitySpaces.Interfaces.IMetadata Meta
		{
			// Supplies the column and table metadata that the base collection uses to build and
			// load queries.
			get { return ApprovalProcessStepHistoryMetadata.Meta(); }
		}

		/// <summary>Called by the framework, this function returns the type dynamic queryable.</summary>
		/// <returns>SqlDynamicQuery</returns>
		protected override EntitySpaces.Interfaces.esDynamicQuery GetDynamicQuery()
		{
			// Same lazy creation as the Query property. Both share the query field, so the
			// framework and callers work on one query object.
			if (this.query == null)
			{
				this.query = new ApprovalProcessStepHistoryQuery();
				this.InitQuery(query);
			}

			return this.query;
		}

		/// <summary>Called by the framework's collection interface, this method accepts a data row and returns a business object.  Used when loading collections from data.</summary>
		/// <returns>esEntity</returns>
		protected override EntitySpaces.Core.esEntity CreateEntityForCollection(System.Data.DataRow row)
		{
			// Wraps a loaded data row as an entity while the collection fills from a query result.
			return new ApprovalProcessStepHistory(row);
		}

		/// <summary>Called by the framework and returns a new instance of the esEntity object.  Overriden so as to return the ApprovalProcessStepHistory type.</summary>
		/// <returns>esEntity</returns>
		protected override EntitySpaces.Core.esEntity CreateEntity()
		{
			return new ApprovalProcessStepHistory();
		}

		#endregion

		#region Query Logic

		/// <summary>Gets the associated SqlDynamicQuery (for the query model) used to load the collection.</summary>
		[System.ComponentModel.Browsable(false)]
		public ApprovalProcessStepHistoryQuery Query
		{
			get
			{
				// Created on first access and initialised against this collection. Later Where and
				// OrderBy calls add to this same object until QueryReset runs.
				if (this.query == null)
				{
					this.query = new ApprovalProcessStepHistoryQuery();
					this.InitQuery(query);
				}
				return this.query;
			}
		}

		/// <summary>Resets the collection query.  This query is lazy initalized when the Query property is accessed.</summary>
		public void QueryReset()
		{
			// The next Query access builds a new query, dropping conditions added by earlier calls
			// such as LoadByApprovalProcessAndDocument.
			this.query = null;
		}

		/// <summary>Loads the collection with the associated query object.</summary>
		public bool Load(ApprovalProcessStepHistoryQuery query)
		{
			// The passed query becomes this collection's query, so Query returns it afterwards;
			// GenerateReport loads each page of mainQuery this way.
			this.query = query;this.InitQuery(this.query);
			return this.Query.Load();
		}

		#endregion

		#region Helpers
		/// <summary>
		/// Quick type-safe way to add a new ApprovalProcessStepHistory.
		/// </summary>
		/// <returns>ApprovalProcessStepHistory</returns>
		public ApprovalProcessStepHistory AddNew()
		{
			// The as cast gives null instead of throwing if the framework returns another entity
			// type.
			ApprovalProcessStepHistory entity = this.AddNewEntity() as ApprovalProcessStepHistory;

			return entity;
		}

		/// <summary>
		/// This method entity is not indexed and does not override equals.  An indexed dictionary of entities
		/// is used to improve the performance of the FindByPrimaryKey method (and all methods that use it, e.g. FindByPKList).
		/// </summary>
		/// <param name="id"></param>
		/// <returns>The matching ApprovalProcessStepHistory entity.</returns>
		public ApprovalProcessStepHistory FindByPrimaryKey(System.Guid id)
		{
			// Boxes the Guid to call the base object-keyed lookup; the as cast yields null when
			// that lookup returns nothing of this type.
			return this.FindByPrimaryKey((object)id) as ApprovalProcessStepHistory;
		}
		#endregion
	}
}
