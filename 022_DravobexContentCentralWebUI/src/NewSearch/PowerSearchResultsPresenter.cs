using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.Base.Utility;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.SearchEngine;
using dtSearch.Engine;

namespace Dravobex.ContentCentral.WebUI.NewSearch
{
	using Dravobex.ContentCentral.WebUI.Properties;
	/// <summary>
	/// Presenter for the power search results page. It picks full-text or field-only search, fills
	/// the session with results, and hands the first page of content cards to the view.
	/// </summary>
	public class PowerSearchResultsPresenter : LocalMaterialDesignPresenter
	{
		#region Private Properties
		private SearchSettings _searchSettings;

		private PowerSearchResultsView_I _localView { get; set; }
		#endregion

		public PowerSearchResultsPresenter(PowerSearchResultsView_I view, NameValueCollection formData = null, bool isAjax = false)
			: base(view, formData, isAjax)
		{
			//set local copies
			_localView = view;
			_searchSettings = new SearchSettings();

			try
			{
				//only run this first portion of the Presenter if this was NOT an Ajax request
				if (!isAjax)
				{
					// Clears results from any earlier search before a new one runs, so stale lists
					// are not shown.
					var session = _localView.GetSessionState();
					//remove both for full text and field only
					session.Remove(WebSessionKeys.WebSession_SearchResults);
					session.Remove(WebSessionKeys.WebSession_SearchResults_CatalogIdsAndNamesForFiltering);
					session.Remove(WebSessionKeys.WebSession_SearchResults_FilteredCatalogIds);
					session.Remove(WebSessionKeys.WebSession_SearchResults_DocTypeIdsAndNamesForFiltering);

					bool isFullTextSearch = ThisIsAFullTextSearch();

					if (isFullTextSearch)
						_localView.ContentLocation = TypeOfGrid.Search;
					else
						_localView.ContentLocation = TypeOfGrid.FieldOnlySearch;

					ContentCardCollectionDataSource dataSource = GetContentCardCollectionDataSource(session, isFullTextSearch);

					//only run dtSearch if it's a full text search, for field only search it's ok to let data access layer
					//do all data retrieval work
					if (isFullTextSearch)
					{
						// When isFullTextSearch is true, GetContentCardCollectionDataSource
						// returns the search data source, so this cast yields that type.
						PerformFullTextSearchAndSaveResultsToSession(dataSource as ContentCardCollectionSearchDataSource);
					}
					else
					{
						// Field-only searches only log here. The data source does the retrieval
						// itself.
						LogFieldOnlySearchAction();
					}

					//create content cards
					IContentCardCollection cardCollection =
						GetContentCardCollection(dataSource, _initialPageNumber);

					_localView.AddContentCardCollectionToContent(cardCollection);
					_localView.Infobar_TotalFiles = dataSource.GetTotalFiles();
				}
			}
			catch (Exception ex)
			{
				// Any failure during setup is shown in the view instead of propagating.
				_localView.LogAndShowException(ex);
			}
		}

		/// <summary>
		/// Reads the user's selections from session, runs dtSearch over the chosen catalogs in
		/// growing passes, filters each hit by permission, limiting field, system field filters and
		/// queue rules, then stores the sorted results in session.
		/// </summary>
		private void PerformFullTextSearchAndSaveResultsToSession(ContentCardCollectionSearchDataSource dataSource)
		{
			var session = _localView.GetSessionState();
			//Get what we need from session
			List<Guid> selectedCatalogIds = new List<Guid>();
			if (session[WebSessionKeys.WebSession_SearchResults_SelectedCatalogIds] != null)
			{
				selectedCatalogIds = session[WebSessionKeys.WebSession_SearchResults_SelectedCatalogIds] as List<Guid>;
			}

			Dictionary<Guid?, string> selectedCatalogNamesById = new Dictionary<Guid?, string>();
			if (session[WebSessionKeys.WebSession_SearchResults_SelectedCatalogNamesById] != null)
			{
				selectedCatalogNamesById = session[WebSessionKeys.WebSession_SearchResults_SelectedCatalogNamesById] as Dictionary<Guid?, string>;
			}

			List<Guid> selectedDocTypeIds = new List<Guid>();
			if (session[WebSessionKeys.WebSession_SearchResults_SelectedDocTypeIds] != null)
			{
				selectedDocTypeIds = session[WebSessionKeys.WebSession_SearchResults_SelectedDocTypeIds] as List<Guid>;
			}

			Dictionary<string, object> selectedDocTypeFieldNamesAndValues = new Dictionary<string, object>();
			if (session[WebSessionKeys.WebSession_SearchResults_SelectedDocTypeFieldNamesAndValues] != null)
			{
				selectedDocTypeFieldNamesAndValues = session[WebSessionKeys.WebSession_SearchResults_SelectedDocTypeFieldNamesAndValues] as Dictionary<string, object>;
			}

			Dictionary<string, object> selectedSecondaryDocTypeFieldNamesAndValues = new Dictionary<string, object>();
			if (session[WebSessionKeys.WebSession_SearchResults_SelectedSecondaryDocTypeFieldNamesAndValues] != null)
			{
				selectedSecondaryDocTypeFieldNamesAndValues = session[WebSessionKeys.WebSession_SearchResults_SelectedSecondaryDocTypeFieldNamesAndValues] as Dictionary<string, object>;
			}

			Dictionary<string, string> selectedSystemFieldKeysAndValues = new Dictionary<string, string>();
			if (session[WebSessionKeys.WebSession_SearchResults_SelectedSystemFieldKeysAndValues] != null)
			{
				selectedSystemFieldKeysAndValues = session[WebSessionKeys.WebSession_SearchResults_SelectedSystemFieldKeysAndValues] as Dictionary<string, string>;
			}
			//End Get what we need from session

			//if nothing selected we need to load up all the Ids
			if (selectedCatalogIds.Count == 0)
			{
				// No catalog chosen means every catalog the user may search is used, together with
				// its names for filtering.
				var allCatalogs = dataSource.GetAllCatalogsByUserPermission();
				selectedCatalogIds = allCatalogs.Select(c => c.Id.Value).ToList();
				selectedCatalogNamesById = allCatalogs.ToDictionary(c => c.Id, c => c.Name);
			}

			var filteredCatalogs = dataSource.GetFilteredCatalogs();
			var filteredDocTypes = dataSource.GetFilteredDocTypes();

			//save for filtering
			if (session[WebSessionKeys.WebSession_SearchResults_CatalogIdsAndNamesForFiltering] == null)
			{
				session.Add(WebSessionKeys.WebSession_SearchResults_CatalogIdsAndNamesForFiltering, selectedCatalogNamesById);
			}
			session.Add(WebSessionKeys.WebSession_SearchResults_FilteredCatalogIds,
					filteredCatalogs.Select(c => c.Id.Value).ToList());

			//Create CatalogCollection
			CatalogCollection dtSearchCatalogs;

			// Filtered catalogs take precedence over the selected catalogs. Ids that fail to load
			// are dropped.
			if (filteredCatalogs != null && filteredCatalogs.Count > 0)
				dtSearchCatalogs = filteredCatalogs;
			else
			{
				dtSearchCatalogs = new CatalogCollection();
				foreach (Guid id in selectedCatalogIds)
				{
					Catalog c = new Catalog();
					if (c.LoadByPrimaryKey(id))
					{
						dtSearchCatalogs.AttachEntity(c);
					}
				}
			}

			//No directory to search!
			StringCollection dtSearchIndexPaths = GetDtSearchIndexPathsFromCatalogCollection(dtSearchCatalogs);
			// Without index paths, nothing is logged and no results list is stored in session.
			if (dtSearchIndexPaths.Count < 1)
				return;

			//Create DocTypeCollection
			DocTypeCollection dtSearchDocTypes;

			// Same precedence as catalogs: filtered doctypes first, then the selected ids that
			// load.
			if (filteredDocTypes != null && filteredDocTypes.Count > 0)
				dtSearchDocTypes = filteredDocTypes;
			else
			{
				dtSearchDocTypes = new DocTypeCollection();
				foreach (Guid id in selectedDocTypeIds)
				{
					DocType d = new DocType();
					if (d.LoadByPrimaryKey(id))
					{
						dtSearchDocTypes.AttachEntity(d);
					}
				}
			}

			// The request is passed by ref and may be rewritten. It is logged after that call, so
			// the log holds the query as actually run.
			string dtSearchRequest = GetFullTextSearchQuery(session);
			GridSettings gridSettings = new GridSettings();
			DocPropsSettings docPropsSettings = new DocPropsSettings();
			string booleanConditionsForLogging = string.Empty;
			string dtSearchBooleanConditions = dataSource.GetDtSearchBooleanConditionsFromDocTypes
				(ref dtSearchRequest, dtSearchDocTypes, _searchSettings.AppendWildcardToChoiceLists, 
				selectedDocTypeFieldNamesAndValues, selectedSecondaryDocTypeFieldNamesAndValues, 
				out booleanConditionsForLogging);
			//Log this action
			LogFullTextSearchAction(dtSearchCatalogs, dtSearchRequest, booleanConditionsForLogging);

			//save these results
			var allSearchResults = new Dictionary<string, ContentCardCollectionSearchDataSource.SearchResult>();
			Dictionary<string, int> allSearchResultsForDocuments = new Dictionary<string, int>();

			/*
			dtSearch may return a very large number of results, so they are retrieved in passes: start with a
			limit, process the results, and if more are needed raise the limit and continue from where the
			previous pass ended
			 */

			//set our initial number to retrieve
			int maxFilesToRetrieve = gridSettings.MaxFilesToRetrieve;
			int amountToIncrementByToPass = 500;
			int startingIndex = 0;
			// Starts at -1 so the first pass can never match a real result count.
			int lastCount = -1;

			//new permissions
			var canSearchPermissionByDocTypeId = new Dictionary<Guid, bool>();
			var createdByPermissionByDocTypeId = new Dictionary<Guid, bool>();
			//cache of the limiting field per doc type, keyed on DocTypeId, null if the doctype has no valid limiting field
			var limitingFieldsByDocTypeId = new Dictionary<Guid, DocTypeField>();
			//For filtering and sorting
			ColumnInfo ci = dataSource.FieldsForFilteringOrSorting.FromKey(dataSource.SortOrder.ColumnInfoKey);
			// These flags decide which per-pass caches are built for sorting by the selected
			// column.
			bool sortingBySystemOrDocTypeField = 
				ci != null && (ci.FieldTypeEnum == TypeOfField.System || ci.FieldTypeEnum == TypeOfField.DocType);
			bool sortingByDocTypeField = 
				ci != null && ci.FieldTypeEnum == TypeOfField.DocType;
			bool sortingByFullPathField = 
				ci != null && ci.FieldTypeEnum == TypeOfField.System && ci.SystemFieldType.GetValueOrDefault() == SystemField.TypeOfField.FilePath;
			var cachedDocs = new DocumentSCollection();
			while (true)
			{
				// A new engine and job are built on every pass, each with the raised limit.
				Engine engine = new Engine(_searchSettings.SynonymCharacter);
				//Create search job
				SearchJob job = engine.GetSearchJob();

				//load with our catalogs
				job.IndexesToSearch = dtSearchIndexPaths;

				//full text search is passed as full request, not two parts
				job.Request = dtSearchRequest;

				//set the conditions for boolean operators
				job.BooleanConditions = dtSearchBooleanConditions;
				//set the amount to retrieve
				job.MaxFilesToRetrieve = maxFilesToRetrieve;

				//Search flags are always the flags
				job.SearchFlags |= (SearchFlags)0x1000;
				job.SearchFlags |= (SearchFlags)0x40000;
				job.SearchFlags |= (SearchFlags)0x10000;
				job.SearchFlags |= (SearchFlags)0x100000;

				if (_searchSettings.AllowStemming)
				{
					job.SearchFlags |= SearchFlags.dtsSearchStemming;
				}

				//execute the job
				job.Execute();

				// get search results
				SearchResults results = job.Results;

				//if we've found the same total number, we don't need to repeat
				if (results.Count == lastCount)
					break;

				lastCount = results.Count;
				var resultsDocPaths = new List<string>();

				//go through the results for the filenames. get these filenames so we can look up the documents
				//in an actual Database call.  this will let us check permissions and locate filenames.  Only
				//of interest is the starting index, that's where we resume iterating through the results
				for (int i = startingIndex; i < results.Count; i++)
				{
					results.GetNthDoc(i);

					var docPath = ContentCardCollectionSearchDataSource.GetFileNameFromDtSearchResult(results.CurrentItem);
					// A path seen in an earlier pass or earlier in this pass keeps its first hit
					// index. Later duplicates are not reloaded or reprocessed.
					if (!allSearchResultsForDocuments.ContainsKey(docPath))
					{
						allSearchResultsForDocuments.Add(docPath, i);
						resultsDocPaths.Add(docPath);
					}
				}

				//get DocumentS objects using paths. get the files in a block
				var docs = new DocumentSCollection();

				int amountPerBlock = 100;
				int itemCount = resultsDocPaths.Count;
				int block = 0;
				while (block < itemCount)
				{
					var docSBlock = new DocumentSCollection();
					// The last block takes only the remainder. With 250 paths, blocks start at 0,
					// 100 and 200 and take 100, 100 and 250 % 100 = 50.
					int amountToRetrieve = block + amountPerBlock <= itemCount ? amountPerBlock : itemCount % amountPerBlock;
					docSBlock.LoadByDocumentPaths(resultsDocPaths.Skip(block).Take(amountToRetrieve), 50);

					foreach (DocumentS doc in docSBlock)
					{
						//add to local collection for columns below
						docs.AttachEntity(doc);
						//add to dataSource collection for sorting later on
						cachedDocs.AttachEntity(doc);
					}

					block += amountPerBlock;
				}

				ColumnInfoCollection masterColumnInfo = SystemField.MasterColumnInfo;

				//run permissions first to limit what is passed into the other filters so they have less to process
				var systemFieldFilters = dataSource.GetSystemFieldFilters();
				var iAmAnAdministrator = _currentUser.IsAdministrator();
				var workQSettings = new WorkQueueSettings();
				var hideBatchesInWorkQ = workQSettings.HideFromSystem;
				var approvalProcessSettings = new ApprovalProcessSettings();
				var hideBatchesInApprovalProcess = approvalProcessSettings.HideFromSystem;
				//non-administrators with limiting field values only see docs whose limiting field matches one of them
				var useLimitingFieldsToLimitDocs = !iAmAnAdministrator && docPropsSettings.EnableFieldForLimitingPermissions &&
												   _currentUser.UserDocTypePermissionLimitingFieldValueCollectionByUserId.Count() > 0;
				//null when limiting fields are not used
				var limitingFieldValuesForUser = useLimitingFieldsToLimitDocs 
								? new HashSet<string>(_currentUser.UserDocTypePermissionLimitingFieldValueCollectionByUserId
										.Select(fv => fv.FieldValue ?? string.Empty), StringComparer.OrdinalIgnoreCase)
								: null;
				var docIdsToRemove = new List<Guid>();

				//location restrictions
				if (hideBatchesInWorkQ || hideBatchesInApprovalProcess)
				{
					//start with the full list of DocumentIds, sometimes may have a null docId
					for (int i = 0; i < docs.Count; i++)
					{
						DocumentS doc = docs[i];
						if (doc != null && doc.DocumentId.HasValue)
							docIdsToRemove.Add(doc.DocumentId.Value);
					}
				}
				//Check to see which documents cannot be shown based on workqueue and/or approval process restriction.
				//Check in chunks.
				var docsInWorkQ = hideBatchesInWorkQ ? WorkQueueDocumentCollection.GetDocumentIdsWithRows(docIdsToRemove, 1000) : new HashSet<Guid>();
				// Documents in this set are skipped when approval-process hiding is enabled.
				var docsInApprovalProcessNotOnLatestStep = hideBatchesInApprovalProcess ? ApprovalProcessStepCollection.GetDocumentIdsOnLatestStep(docIdsToRemove, 1000) : new HashSet<Guid>();

				//limiting field values keyed on docId and doc type field id
				Dictionary<Tuple<Guid, Guid>, DocumentField> limitingFieldValuesByDocIdAndDocTypeFieldId 
					= new Dictionary<Tuple<Guid, Guid>, DocumentField>();
				if (useLimitingFieldsToLimitDocs)
				{
					//Build the docTypeId-docId list
					var filteredDocs = new List<Guid>();
					var limitingFieldsByDocTypeIdSet = new List<Guid>();
					for (int i = 0; i < docs.Count; i++)
					{
						DocumentS doc = docs[i];
						if (doc != null)
						{
							var docTypeGuid = doc.DocTypeId.Value;
							DocTypeField limitingField;
							if (!limitingFieldsByDocTypeId.TryGetValue(docTypeGuid, out limitingField))
							{
								var docTypeField = new DocTypeField();
								limitingField = docTypeField.LoadByGlobalField(docTypeGuid, docPropsSettings.GlobalDocTypeFieldIdForLimitingPermissions.Value)
													? docTypeField : null;
								//the limiting field must still be one of the doctype's fields of the expected type,
								//if not, null it out so it gets filtered the same way a deleted field does
								if (limitingField != null)
								{
									var fields = new DocTypeFieldCollection();
									fields.LoadByDocTypeIdAndFieldType(docTypeGuid, DocTypeFieldType.Search, DocTypeFieldLineItemType.NonLineItem);
									bool limitingFieldIsValid = false;
									foreach (DocTypeField field in fields)
									{
										if(field.Id.Value == limitingField.Id.Value)
										{
											limitingFieldIsValid = true;
											break;
										}
									}
									if (!limitingFieldIsValid)
									{
										limitingField = null;
									}
								}
								//Add the lookup into the cache
								limitingFieldsByDocTypeId[docTypeGuid] = limitingField;
							}

							//this doc can be checked for the limiting fields, add it to our filtering list
							if (limitingField != null && doc.DocumentId.HasValue)
							{
								filteredDocs.Add(doc.DocumentId.Value);

								//keep the limiting field IDs filtered down also
								if (!limitingFieldsByDocTypeIdSet.Contains(limitingField.Id.Value))
									limitingFieldsByDocTypeIdSet.Add(limitingField.Id.Value);
							}
						}
					}

					//cache the values with the document id and the doctype field id so we can query into the actual value
					limitingFieldValuesByDocIdAndDocTypeFieldId = DocumentFieldCollection.LoadByDocumentIdsAndDocTypeFieldIds(filteredDocs, limitingFieldsByDocTypeIdSet, 1000);
				}

				//cache the values for the docIds we're about to loop through - note that this only applies if we are
				//filtering by fields.  if that's not the case, than the data won't be used, and it's
				//better to avoid the roundtrip if we can
				var docIdCurrentDocVersionIdCache = (systemFieldFilters.Count > 0) ? SearchPresenterCommon.BuildCurrentDocumentVersionCache(docs) : new Dictionary<Guid, DocumentVersion>();

				// Only IsEqualTo filters on full path or file extension need the extra caches.
				// Other filters get empty ones.
				bool needsDocPathCache = false, needsDocCache = false;
				foreach (ColumnFilter2 cf in systemFieldFilters)
				{
					if (cf.Condition != null && cf.Condition.Rule is TextFilterRules2.Equals &&
						masterColumnInfo.FromKey(cf.ColumnKey) != null)
					{
						ColumnInfo colInfo = masterColumnInfo.FromKey(cf.ColumnKey);
						if (colInfo.SystemFieldType == SystemField.TypeOfField.FilePath)
						{
							needsDocPathCache = true;
						}
						else if (colInfo.SystemFieldType == SystemField.TypeOfField.DateCreated)
						{
							needsDocCache = true;
						}
					}
				}

				//used for filtering and sorting
				var allDocsByDocIdCache = (sortingBySystemOrDocTypeField || needsDocCache) ? SearchPresenterCommon.BuildDocumentByDocIdCache(docs) : new Dictionary<Guid, Document>();
				//Major Version for sorting
				var currentMajorVersionByDocIdCache = (sortingBySystemOrDocTypeField) ? SearchPresenterCommon.BuildCurrentMajorVersionByDocIdCache(docs) : new Dictionary<Guid, DocumentVersion>();
				//name => loaded doc fields cache
				var docFieldValuesByDocIdAndFieldName = sortingByDocTypeField 
						? ContentCardCollectionSearchDataSource.GetDocumentFieldsByNameForSort(docs) : new Dictionary<Guid, Dictionary<string, DocumentField>>();
				//Fullpath System Field filtering and sorting
				var docPathsByDocIdCache = (sortingByFullPathField || needsDocPathCache) ? SearchPresenterCommon.BuildDocPathByDocIdCache(docs) : new Dictionary<Guid, string>();

				//search results
				foreach (DocumentS doc in docs)
				{
					// This key must be built the same way as the path from
					// GetFileNameFromDtSearchResult, or the document is skipped silently.
					string tempDocPath = doc.DocFolder + doc.CurrentDocName;

					if (allSearchResultsForDocuments.ContainsKey(tempDocPath))
					{
						// Positions results.CurrentItem on this document's hit, which the
						// SearchResult below reads.
						results.GetNthDoc(allSearchResultsForDocuments[tempDocPath]);

						bool hasDocSearchPermission;
						//all user based filtering is done here instead of in the ContentCardCollectionSearchDataSource.
						//If the user can't search docs of this doctype, fall back to the creator permissions of the doctype
						Guid tempDocTypeId = doc.DocTypeId.Value;
						// Per-doctype permission results are cached across passes, so each doctype
						// is queried once per search.
						if (!canSearchPermissionByDocTypeId.TryGetValue(tempDocTypeId, out hasDocSearchPermission))
						{
							canSearchPermissionByDocTypeId[tempDocTypeId] =
								hasDocSearchPermission = DocTypePermission.GetUnifiedPermissions(tempDocTypeId, _currentUser.Id.Value, null, null, null, 
								null).AllowDocSearch.GetValueOrDefault();
						}

						// Doctype-level search denied: the document is kept only if the creator
						// permission allows search and the per-document unified permission also
						// allows it.
						if (!hasDocSearchPermission)
						{
							//Make sure conditions pass
							bool hasDocCreatorPermission;
							if (!createdByPermissionByDocTypeId.TryGetValue(tempDocTypeId, out hasDocCreatorPermission))
							{
								DocTypePermission tempDtp = new DocTypePermission();
								hasDocCreatorPermission = tempDtp.LoadForCreatorByDocType(tempDocTypeId) &&
									tempDtp.AllowDocSearch.GetValueOrDefault();

								createdByPermissionByDocTypeId[tempDocTypeId] = hasDocCreatorPermission;
							}
							if (!hasDocCreatorPermission)
							{
								continue;
							}
							// The per-document lookup is not cached and runs once for each such
							// document.
							if (!DocTypePermission.GetUnifiedPermissions(tempDocTypeId, _currentUser.Id.Value,
								doc.DocumentId.Value, null, null, null).AllowDocSearch.Value)
								continue;
						}

						//limiting fields permissions check, based on the limiting field selected from the document properties screen.
						if (useLimitingFieldsToLimitDocs)
						{
							//docs of a doctype without a valid limiting field are not shown
							var limitingField = limitingFieldsByDocTypeId[doc.DocTypeId.Value];
							// Documents of doctypes without a valid limiting field are never shown
							// to users under limiting-field rules.
							if (limitingField == null)
							{
								continue;
							}

							//Next, let's determine what the doc field is
							string docFieldValue = "";
							DocumentField limitingFieldValue;
							if (limitingFieldValuesByDocIdAndDocTypeFieldId.TryGetValue(Tuple.Create(doc.DocumentId.Value, limitingField.Id.Value), out limitingFieldValue))
							{
								docFieldValue = limitingField.IsLineItem.Value ? limitingFieldValue.LineItems :
										(limitingField.MultiLineText.Value ? limitingFieldValue.MemoFieldText : limitingFieldValue.IndexFieldText);
							}
							// A document with no stored value is compared as an empty string. It
							// passes only if the user has an empty limiting value. The match
							// ignores case.
							if (!limitingFieldValuesForUser.Contains(docFieldValue ?? string.Empty))
							{
								continue;
							}
						}

						//System Field value filtering
						bool passesFilterCheck = true;

						if (systemFieldFilters.Count > 0)
						{
							foreach (ColumnFilter2 cf in systemFieldFilters)
							{
								if (cf.Condition != null && cf.Condition.Rule is TextFilterRules2.Equals &&	
									masterColumnInfo.FromKey(cf.ColumnKey) != null)
								{
									//get the current Document Version from the cache if we can
									DocumentVersion dv = doc.CurrentDocumentVersionId != null && docIdCurrentDocVersionIdCache.TryGetValue(doc.CurrentDocumentVersionId.Value, out dv) ?
										dv : doc.UpToDocumentVersionByCurrentDocumentVersionId;

									Document dd = null;
									string path = null;
									//try to get these doc related values from cache
									if (doc.DocumentId != null)
									{
										allDocsByDocIdCache.TryGetValue(doc.DocumentId.Value, out dd);
										docPathsByDocIdCache.TryGetValue(doc.DocumentId.Value, out path);
									}

									object ov = masterColumnInfo.FromKey(cf.ColumnKey).GetSystemFieldValueAsObject(
										dv, doc.DocumentId.Value, doc.DocTypeId.Value, false, dd, path);

									bool conditionFails = false;
									switch (masterColumnInfo.FromKey(cf.ColumnKey).DataType)
									{
										// Text matches only on exact, case-sensitive equality.
										case TypeOfData.Text:
											{
												conditionFails = ((string)ov != (string)cf.Condition.Value);
												break;
											}
										// Numbers are compared by their string forms, so
										// differently formatted equal values do not match.
										case TypeOfData.Numeric:
											{
												conditionFails = (ov.ToString() != cf.Condition.Value.ToString());
												break;
											}
										// Dates are compared by short date string in the current
										// culture, so the time of day is ignored.
										case TypeOfData.Date:
											{
												conditionFails = (((DateTime)ov).ToShortDateString() !=
													((DateTime)cf.Condition.Value).ToShortDateString());
												break;
											}
									}
									// A single failing filter is enough to exclude the document.
									if (conditionFails)
									{
										passesFilterCheck = false;
										break;
									}
								}
							}
						}

						//If the doc type is still valid go ahead and create new search result and add to list
						if (passesFilterCheck)
						{
							//Workqueue and approval process restrictions on viewing:
							if (hideBatchesInWorkQ && docsInWorkQ.Contains(doc.DocumentId.Value))
							{
								continue;
							}
							if (hideBatchesInApprovalProcess && docsInApprovalProcessNotOnLatestStep.Contains(doc.DocumentId.Value))
							{
								continue;
							}

							//Add the result
							var temp = new ContentCardCollectionSearchDataSource.SearchResult(results.CurrentItem,
								doc.CatalogId.Value, doc.CatalogName, doc.DocTypeId.Value, doc.DocTypeName);

							string sortKey = SearchPresenterCommon.getSortValueForSearchResult(ci, temp, doc,
													allDocsByDocIdCache,
													currentMajorVersionByDocIdCache,
													docFieldValuesByDocIdAndFieldName,
													docPathsByDocIdCache);

							// Results are keyed by sort value, so a later document with an equal
							// sort key is not added.
							if (!allSearchResults.ContainsKey(sortKey))
							{
								allSearchResults.Add(sortKey, temp);
							}

							//should we end here?
							if (_searchSettings.TargetSpecificNumberOfFullTextSearchResults &&
									allSearchResults.Count >= _searchSettings.FullTextSearchResultsToTarget)
								break;
						}
					}
				}

				//break out of the loop if we're done. check to see if user has a target result amount setting
				if (!_searchSettings.TargetSpecificNumberOfFullTextSearchResults ||
						allSearchResults.Count >= _searchSettings.FullTextSearchResultsToTarget)
				{
					//cache the docs in the data source so they don't have to be loaded again
					dataSource.SetDocumentSCollectionCache(cachedDocs);
					break;
				}

				//increment our first part of the total result set we've retrieved, and our amount to retrieve
				startingIndex = maxFilesToRetrieve;
				maxFilesToRetrieve += amountToIncrementByToPass;
			}

			//now set this in the session
			List<ContentCardCollectionSearchDataSource.SearchResult> sortedList = new List<ContentCardCollectionSearchDataSource.SearchResult>();
			// Sort keys are compared with invariant culture, ignoring case, in the direction of
			// the data source's sort order.
			if (dataSource.SortOrder.Descending)
				sortedList = allSearchResults.OrderByDescending(sr => sr.Key, StringComparer.InvariantCultureIgnoreCase).Select(sr => sr.Value).ToList();
			else
				sortedList = allSearchResults.OrderBy(sr => sr.Key, StringComparer.InvariantCultureIgnoreCase).Select(sr => sr.Value).ToList();

			session.Add(WebSessionKeys.WebSession_SearchResults, sortedList);
		}

		/// <summary>
		/// Returns one index path per catalog, or an empty collection for a null or empty input.
		/// </summary>
		private StringCollection GetDtSearchIndexPathsFromCatalogCollection(CatalogCollection catalogs)
		{
			if (catalogs == null || catalogs.Count == 0)
			{
				return new StringCollection();
			}

			StringCollection collection = new StringCollection();
			foreach (Catalog c in catalogs)
			{
				collection.Add(c.IndexPath);
			}
			return collection;
		}

		/// <summary>
		/// Each step is wrapped separately. A failure logs a warning with the step number and
		/// abandons the entry unsaved, so search logging never throws to the caller.
		/// </summary>
		private void LogFullTextSearchAction(CatalogCollection catalogs, string fullTextSearchQuery, string booleanConditionsForLogging)
		{
			LogEntry le;
			try
			{
				le = new LogEntry();
				le.AddNew();

				le.UserId = _currentUser.Id.Value;
				le.DomainUserName = _currentUser.DomainUserName;
				le.IPAddress = HttpContext.Current.Request.UserHostAddress.ToString();
				le.Action = LogEntry.ActionType.Search.ToString();
			}
			catch (Exception ex)
			{
				string message = string.Format(Resources.exception_LogSearchFormat, "1");
				Utility.LogException(new Exception(message, ex), System.Diagnostics.EventLogEntryType.Warning);
				return;
			}

			try
			{
				foreach (Catalog c in catalogs)
				{
					if (le.SearchCatalogs.Length > 0)
						le.SearchCatalogs += ";";
					le.SearchCatalogs += c.Name;
				}
			}
			catch (Exception ex)
			{
				string message = string.Format(Resources.exception_LogSearchFormat, "2");
				Utility.LogException(new Exception(message, ex), System.Diagnostics.EventLogEntryType.Warning);
				return;
			}

			try
			{
				if (fullTextSearchQuery.Length > 0)
				{
					le.SearchString += fullTextSearchQuery;
				}
				// " and " is added only when both the query and the conditions are non-empty.
				if (fullTextSearchQuery.Length > 0 && booleanConditionsForLogging.ToString().Length > 0)
				{
					le.SearchString += " and ";
				}
				if (booleanConditionsForLogging.ToString().Length > 0)
				{
					le.SearchString += booleanConditionsForLogging.ToString();
				}
			}
			catch (Exception ex)
			{
				string message = string.Format(Resources.exception_LogSearchFormat, "3");
				Utility.LogException(new Exception(message, ex), System.Diagnostics.EventLogEntryType.Warning);
				return;
			}

			try
			{
				le.Save();
			}
			catch (Exception ex)
			{
				string message = string.Format(Resources.exception_LogSearchFormat, "4");
				Utility.LogException(new Exception(message, ex), System.Diagnostics.EventLogEntryType.Warning);
			}
		}

		/// <summary>
		/// Builds the audit entry for a field-only search from the session selections. It follows
		/// the same step-numbered warning pattern, and an entry is never saved after a failed step.
		/// </summary>
		private void LogFieldOnlySearchAction()
		{
			//Get what we need from session
			Dictionary<Guid?, string> selectedCatalogNamesById = new Dictionary<Guid?, string>();
			List<string> selectedDocTypeNames = new List<string>();
			Dictionary<string, object> selectedDocTypeFieldNamesAndValues = new Dictionary<string, object>();
			Dictionary<string, object> selectedSecondaryDocTypeFieldNamesAndValues = new Dictionary<string, object>();
			Dictionary<string, string> selectedSystemFieldKeysAndValues = new Dictionary<string, string>();

			try
			{
				var session = _localView.GetSessionState();
				if (session[WebSessionKeys.WebSession_SearchResults_SelectedCatalogNamesById] != null)
				{
					selectedCatalogNamesById = session[WebSessionKeys.WebSession_SearchResults_SelectedCatalogNamesById] as Dictionary<Guid?, string>;
				}

				if (session[WebSessionKeys.WebSession_SearchResults_SelectedDocTypeNames] != null)
				{
					selectedDocTypeNames = session[WebSessionKeys.WebSession_SearchResults_SelectedDocTypeNames] as List<string>;
				}

				if (session[WebSessionKeys.WebSession_SearchResults_SelectedDocTypeFieldNamesAndValues] != null)
				{
					selectedDocTypeFieldNamesAndValues = session[WebSessionKeys.WebSession_SearchResults_SelectedDocTypeFieldNamesAndValues] as Dictionary<string, object>;
				}

				if (session[WebSessionKeys.WebSession_SearchResults_SelectedSecondaryDocTypeFieldNamesAndValues] != null)
				{
					selectedSecondaryDocTypeFieldNamesAndValues = session[WebSessionKeys.WebSession_SearchResults_SelectedSecondaryDocTypeFieldNamesAndValues] as Dictionary<string, object>;
				}

				if (session[WebSessionKeys.WebSession_SearchResults_SelectedSystemFieldKeysAndValues] != null)
				{
					selectedSystemFieldKeysAndValues = session[WebSessionKeys.WebSession_SearchResults_SelectedSystemFieldKeysAndValues] as Dictionary<string, string>;
				}
			}
			catch (Exception ex)
			{
				string message = string.Format(Resources.exception_LogSearchFormat, "1");
				Utility.LogException(new Exception(message, ex), System.Diagnostics.EventLogEntryType.Warning);
				return;
			}
			//End Get what we need from session

			LogEntry le;
			try
			{
				le = new LogEntry();
				le.AddNew();

				le.UserId = _currentUser.Id.Value;
				le.DomainUserName = _currentUser.DomainUserName;
				le.IPAddress = HttpContext.Current.Request.UserHostAddress.ToString();
				le.Action = LogEntry.ActionType.Search.ToString();
			}
			catch (Exception ex)
			{
				string message = string.Format(Resources.exception_LogSearchFormat, "2");
				Utility.LogException(new Exception(message, ex), System.Diagnostics.EventLogEntryType.Warning);
				return;
			}

			try
			{
				foreach (KeyValuePair<Guid?, string> kvp in selectedCatalogNamesById)
				{
					if (le.SearchCatalogs.Length > 0)
						le.SearchCatalogs += ";";
					le.SearchCatalogs += kvp.Value;
				}
			}
			catch (Exception ex)
			{
				string message = string.Format(Resources.exception_LogSearchFormat, "3");
				Utility.LogException(new Exception(message, ex), System.Diagnostics.EventLogEntryType.Warning);
				return;
			}

			try
			{
				bool firstTime = true;
				foreach (string docTypeName in selectedDocTypeNames)
				{
					if (firstTime)
					{
						if (le.SearchString.Length > 0)
							le.SearchString += ";";
						le.SearchString += Resources.powersearch_DocTypesColon;
						firstTime = false;
					}
					else
					{
						le.SearchString += ";";
					}
					le.SearchString += docTypeName;
				}
			}
			catch (Exception ex)
			{
				string message = string.Format(Resources.exception_LogSearchFormat, "4");
				Utility.LogException(new Exception(message, ex), System.Diagnostics.EventLogEntryType.Warning);
				return;
			}

			try
			{
				bool firstTime = true;
				foreach (KeyValuePair<string, object> kvp in selectedDocTypeFieldNamesAndValues)
				{
					if (kvp.Value != null)
					{
						if (firstTime)
						{
							if (le.SearchString.Length > 0)
								le.SearchString += ";";
							le.SearchString += Resources.powersearch_DocTypeFieldsColon;
							firstTime = false;
						}
						else
						{
							le.SearchString += ";";
						}
						// A date with a matching secondary value is logged as a range from the
						// first date to the second.
						if (selectedSecondaryDocTypeFieldNamesAndValues.ContainsKey(kvp.Key) && kvp.Value is DateTime)
						{
							le.SearchString += String.Format("({0} >= {1} AND {0} <= {2})", kvp.Key, 
								((DateTime)kvp.Value).ToShortDateString(),
								((DateTime)selectedSecondaryDocTypeFieldNamesAndValues[kvp.Key]).ToShortDateString());
						}
						else if (kvp.Value is string[])
						{
							le.SearchString += string.Format("({0} contains {1})", kvp.Key, string.Join(",", (string[])kvp.Value));
						}
						else
						{
							le.SearchString += string.Format("({0} contains {1})", kvp.Key, kvp.Value);
						}
					}
				}
			}
			catch (Exception ex)
			{
				string message = string.Format(Resources.exception_LogSearchFormat, "5");
				Utility.LogException(new Exception(message, ex), System.Diagnostics.EventLogEntryType.Warning);
				return;
			}

			try
			{
				bool firstTime = true;
				ColumnInfoCollection masterColumnInfo = SystemField.MasterColumnInfo;
				foreach (KeyValuePair<string, string> kvp in selectedSystemFieldKeysAndValues)
				{
					// System fields with empty values are left out of the log.
					if (!string.IsNullOrEmpty(kvp.Value))
					{
						if (firstTime)
						{
							if (le.SearchString.Length > 0)
								le.SearchString += ";";
							le.SearchString += Resources.powersearch_SystemFieldsColon;
							firstTime = false;
						}
						else
						{
							le.SearchString += ";";
						}
						le.SearchString += string.Format("({0} equals {1})", masterColumnInfo.FromKey(kvp.Key).LocalizedHeader,
							kvp.Value);
					}
				}
			}
			catch (Exception ex)
			{
				string message = string.Format(Resources.exception_LogSearchFormat, "6");
				Utility.LogException(new Exception(message, ex), System.Diagnostics.EventLogEntryType.Warning);
				return;
			}

			try
			{
				le.Save();
			}
			catch (Exception ex)
			{
				string message = string.Format(Resources.exception_LogSearchFormat, "7");
				Utility.LogException(new Exception(message, ex), System.Diagnostics.EventLogEntryType.Warning);
			}
		}

		/// <summary>
		/// Full text is used when the setting forces dtSearch or when the session holds a non-empty
		/// full-text query.
		/// </summary>
		private bool ThisIsAFullTextSearch()
		{
			return _searchSettings.AlwaysUseDtSearch || !string.IsNullOrEmpty(GetFullTextSearchQuery(_localView.GetSessionState()));
		}

		private static string GetFullTextSearchQuery(HttpSessionState session)
		{
			return session[WebSessionKeys.WebSession_SearchResults_FullTextValue] as string;
		}
		
		private ContentCardCollectionDataSource GetContentCardCollectionDataSource(HttpSessionState session, bool isFullTextSearch)
		{
			if (isFullTextSearch)
				return new ContentCardCollectionSearchDataSource(_localView.GetPage(), _currentUser, null, session);
			else
				return new ContentCardCollectionFieldOnlySearchDataSource(_localView.GetPage(), _currentUser, null, session);
		}

		#region  Ajax

		/// <summary>
		/// An Ajax page request rebuilds the data source from session and renders only the
		/// requested page. The constructor skipped the search for this request.
		/// </summary>
		public override string Ajax_GetNextPage()
		{
			var dataSource = GetContentCardCollectionDataSource(_localView.GetSessionState(), ThisIsAFullTextSearch());
			//create content cards
			IContentCardCollection cardCollection = GetContentCardCollection(dataSource);

			cardCollection.SetCurrentPage(ContentPager.GetPageNumberFromFormData(_formData));
			return cardCollection.GetContentCardHtmlForCurrentPage();
		}
		
		/// <summary>
		/// This page returns no Ajax content.
		/// </summary>
		public override string Ajax_GetContent(string targetTypeOptional)
		{
			return null;
		}

		#endregion
	}
}
