/*
 * Runs a full-text search for a full page request, keeps only the hits the current user may see
 * and that pass the exact-match system field filters, sorts them, and stores them in session so
 * later page requests can read them. The constructor clears the previous search's session keys,
 * builds a data source over the view's session, calls PerformSearchAndSaveResultsToSession, then
 * renders the first page of content cards and the total file count.
 * PerformSearchAndSaveResultsToSession picks the catalogs, collects their index paths, logs the
 * query, and reruns a dtSearch job with a growing file limit until it has enough results or stops
 * getting new ones. Each hit is loaded as a DocumentS in batches and checked for doc type
 * permission, limiting field value, exact-match filters, and work queue or approval hiding. AJAX
 * requests skip all of this, and Ajax_GetNextPage only renders a page from a new data source built
 * on the same session state.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Linq;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.SearchEngine;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ContentCentral.WebUI.Search;
using Dravobex.ContentCentral.WebUI.Base;
using System.Web.SessionState;
using System.Web;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;

namespace Dravobex.ContentCentral.WebUI.NewSearch
{
    /// <summary>
    /// Presenter for the search page: only a non-AJAX construction searches, while AJAX calls page
    /// through a data source built on the same session.
    /// </summary>
    public class SearchPresenter : LocalMaterialDesignPresenter
    {
        /// <summary>
        /// Holds the view as SearchView_I so its session, page and content-card methods can be
        /// called; the same view is also passed to the base presenter.
        /// </summary>
        private SearchView_I _localView { get; set; }

        /// <summary>
        /// formData carries the request values read later ("c", "ft" and the toolbar search key);
        /// isAjax set to true skips the whole search and rendering block.
        /// </summary>
        public SearchPresenter(SearchView_I view, NameValueCollection formData = null, bool isAjax = false) : base(view, formData, isAjax)
        {
            this._localView = view;

            try
            {
                // Only a full page request clears and rebuilds the results; an AJAX request leaves
                // whatever the last full request stored.
                if (!(isAjax))
                {
                    HttpSessionState SessionState = this._localView.GetSessionState();

                    // Clearing these keys first matters: the catalog name dictionary is only
                    // rebuilt when its key is absent, and an early return in the search leaves no
                    // results key, so stale results from an earlier search cannot be shown.
                    SessionState.Remove(Base.WebSessionKeys.WebSession_SearchResults);
                    SessionState.Remove(Base.WebSessionKeys.WebSession_SearchResults_CatalogIdsAndNamesForFiltering);
                    SessionState.Remove(Base.WebSessionKeys.WebSession_SearchResults_FilteredCatalogIds);
                    SessionState.Remove(Base.WebSessionKeys.WebSession_SearchResults_DocTypeIdsAndNamesForFiltering);

                    // The same data source instance is used for the search, for rendering the
                    // first page and for the total count, so state set on it during the search
                    // (such as the DocumentS cache) is visible to both.
                    ContentCardCollectionSearchDataSource DataSource = this.GetContentCardCollectionDataSource();
                    this.PerformSearchAndSaveResultsToSession(DataSource);

                    // Renders the page given by the base presenter's initial page number from the
                    // results just stored.
                    var ContentCardCollection = this.GetContentCardCollection(DataSource, this._initialPageNumber);
                    this._localView.AddContentCardCollectionToContent(ContentCardCollection);

                    // The total comes from the data source after the search, not from a count
                    // taken here.
                    this._localView.Infobar_TotalFiles = DataSource.GetTotalFiles();
                }

            }
            catch (Exception Ex)
            {
                // Any failure in clearing, searching or rendering is logged and shown through the
                // view rather than thrown from the constructor, so session may be left partly
                // cleared.
                this._localView.LogAndShowException(Ex);
            }
        }

        /// <summary>
        /// Decides which catalogs to search, runs dtSearch in growing passes, filters and sorts the
        /// hits, and writes the list to session under WebSession_SearchResults; it writes nothing
        /// there when no catalog has an index path.
        /// </summary>
        private void PerformSearchAndSaveResultsToSession(ContentCardCollectionSearchDataSource dataSource)
        {
            var SessionState = this._localView.GetSessionState();
            CatalogCollection ManuallySelectedCatalogsSearchedAgainst = new CatalogCollection();

            // A "c" value means catalogs were chosen from a dropdown; GetValues returns every "c"
            // entry, so several catalogs can be chosen at once.
            if (base._formData["c"] != null)
            {
                // The user selected a particular document collection for search from a dropdown list rather than a doc drawer.
                string[] CatalogIds = base._formData.GetValues("c");

                foreach (var catalogId in CatalogIds)
                {
                    Catalog catalog = new Catalog();

                    // Ids that LoadCustom cannot load are skipped; if none load, the collection
                    // stays empty and the search below falls back to every catalog the user may
                    // access.
                    if (catalog.LoadCustom(catalogId))
                    {
                        ManuallySelectedCatalogsSearchedAgainst.AttachEntity(catalog);
                    }
                }
            }
            else
            {
                ManuallySelectedCatalogsSearchedAgainst = dataSource.GetFilteredCatalogs();
            }

            var DocTypesSearchedAgainst = dataSource.GetFilteredDocTypes();

            CatalogCollection AllCatalogsUserHasAccessTo = null;

            // The id-to-name dictionary is only built when its key is missing, which after the
            // constructor's clearing is every full search; when the key already exists
            // AllCatalogsUserHasAccessTo stays null and is loaded again below only if needed.
            if (SessionState[Base.WebSessionKeys.WebSession_SearchResults_CatalogIdsAndNamesForFiltering] == null)
            {
                AllCatalogsUserHasAccessTo = dataSource.GetAllCatalogsByUserPermission();
                SessionState.Add(Base.WebSessionKeys.WebSession_SearchResults_CatalogIdsAndNamesForFiltering, AllCatalogsUserHasAccessTo.ToDictionary(c => c.Id, c => c.Name));
            }

            // Stores the ids of the manual selection even when it is empty, so the stored list
            // shows whether the search was narrowed.
            SessionState.Add(Base.WebSessionKeys.WebSession_SearchResults_FilteredCatalogIds, ManuallySelectedCatalogsSearchedAgainst.Select(c => c.Id.Value).ToList());

            CatalogCollection CatalogsToSearchAgainst;

            // A non-empty manual selection wins; otherwise every permitted catalog is searched.
            if (ManuallySelectedCatalogsSearchedAgainst != null && ManuallySelectedCatalogsSearchedAgainst.Count > 0)
                CatalogsToSearchAgainst = ManuallySelectedCatalogsSearchedAgainst;
            else
            {
                // Covers both the case where the session dictionary already existed and the case
                // where the first load returned nothing.
                if (AllCatalogsUserHasAccessTo == null || AllCatalogsUserHasAccessTo.Count == 0)
                    AllCatalogsUserHasAccessTo = dataSource.GetAllCatalogsByUserPermission();

                CatalogsToSearchAgainst = AllCatalogsUserHasAccessTo;
            }

            StringCollection IndexPaths = GetDtSearchIndexPathsFromFilteredCatalogs(CatalogsToSearchAgainst);

            // With no index paths there is nothing to search, and returning here leaves
            // WebSession_SearchResults unset.
            if (IndexPaths.Count < 1)
                return;

            var QueryString = GetFullTextSearchQuery();

            var SearchSettings = new SearchSettings();
            var GridSettings = new GridSettings();
            var FlexDocPropsSettings = new DocPropsSettings();

            string BooleanConditionsForLogging = string.Empty;

            // QueryString is passed by ref, so the data source may rewrite it while folding the
            // doc type conditions into dtSearch boolean conditions; the log below records the
            // rewritten query and the separate logging text.
            string BooleanConditions = dataSource.GetDtSearchBooleanConditionsFromDocTypes(ref QueryString, DocTypesSearchedAgainst, SearchSettings.AppendWildcardToChoiceLists, null, null, out BooleanConditionsForLogging);

            LogSearchAction(CatalogsToSearchAgainst, QueryString, BooleanConditionsForLogging);

            // Keyed by sort value, so the keys double as the sort order at the end; a later result
            // whose sort value equals an earlier one's is not added.
            var SearchResultBin = new Dictionary<string, ContentCardCollectionSearchDataSource.SearchResult>();
            // Maps each dtSearch index filename to its first position in the result list; it
            // removes duplicate files across passes and lets a hit be selected again later with
            // GetNthDoc.
            var UnsortableSearchResultsBin = new Dictionary<string, int>();

            // If MaxFilesToRetrieve is N, the passes ask for N, N+500, N+1000 and so on, each pass
            // rerunning the whole search with the larger limit.
            int NumFilesToRetrieve = GridSettings.MaxFilesToRetrieve;
            int NumFilesToRetrieveIncrement = 500;
            int LastFileRetrievedLastIteration = 0;
            int LastFoundInLastIteration = -1; // If the .Count on the search results is unchanged in the while loop, then we're just spinning our wheels.

            // Both permission caches live outside the loop, so each doc type is checked once per
            // search, not once per pass.
            var EvaluatedForCanSearchPermissions = new Dictionary<Guid, bool>();
            var EvaluatedForCreatePurgePermissions = new Dictionary<Guid, bool>();

            // Caches the limiting field per doc type; a null entry means that doc type has no
            // usable limiting field and its documents are excluded when restrictions apply.
            var LimitingDocTypeFields = new Dictionary<Guid, DocTypeField>();

            // The sort column's kind decides which caches must be built in each pass; with no
            // matching column the flags below are all false.
            var SortColumn = dataSource.FieldsForFilteringOrSorting.FromKey(dataSource.SortOrder.ColumnInfoKey);
            bool FilterableOrSortableIndexField = SortColumn != null && (SortColumn.FieldTypeEnum == GridColumn.TypeOfField.DocType || SortColumn.FieldTypeEnum == GridColumn.TypeOfField.System);
            bool ColumnIsIndexField = SortColumn != null && SortColumn.FieldTypeEnum == GridColumn.TypeOfField.DocType;
            bool ColumnIsSystemFieldPath = SortColumn != null && SortColumn.FieldTypeEnum == GridColumn.TypeOfField.System && SortColumn.SystemFieldType.GetValueOrDefault() == SystemField.TypeOfField.FilePath;
            
            // Collects every DocumentS loaded in any pass; it is handed to the data source when
            // the loop ends through the target check.
            var DocumentSCollectionObjectsUsedForFilteringAndSorting = new DocumentSCollection();

            while(true)
            {
                // A fresh engine and job are made in every pass, because only the file limit
                // changes between passes.
                var Engine = new Engine(SearchSettings.SynonymCharacter);
                
                var Job = Engine.GetSearchJob();
                Job.IndexesToSearch = IndexPaths;
                Job.Request = QueryString;
                Job.BooleanConditions = BooleanConditions;
                Job.MaxFilesToRetrieve = NumFilesToRetrieve;

                Job.SearchFlags |= dtSearch.Engine.SearchFlags.dtsSearchAutoTermWeight;
                Job.SearchFlags |= dtSearch.Engine.SearchFlags.dtsSearchDelayDocInfo;
                Job.SearchFlags |= dtSearch.Engine.SearchFlags.dtsSearchTypeAllWords;
                Job.SearchFlags |= dtSearch.Engine.SearchFlags.dtsSearchWantHitsByWord;

                if (new SearchSettings().AllowStemming)
                {
                    Job.SearchFlags |= dtSearch.Engine.SearchFlags.dtsSearchStemming;
                }

                Job.Execute();

                dtSearch.Engine.SearchResults Results = Job.Results;

                // The first pass can never stop here because the counter starts at -1; a later
                // pass that returns the same count as the last one gains nothing, so the loop
                // ends.
                if (Results.Count == LastFoundInLastIteration)
                {
                    // We've got the same exact number of results this iteration as last. We can't gain anything by trying to get more results now.
                    break; // We have all the results we care to get.
                }
                else
                {
                    LastFoundInLastIteration = Results.Count;
                }

                var NewIndexOnlySearchResultsToEvaluateAsWellAsTheirIndexFilenames = new List<string>();

                // Only positions not scanned in the previous pass are read: with a limit of 1000
                // the first pass reads 0 to 999, and the next pass with 1500 starts at 1000.
                for (int i = LastFileRetrievedLastIteration; i < Results.Count; i++)
                {
                    // GetNthDoc moves Results.CurrentItem to hit i so its filename can be read.
                    Job.Results.GetNthDoc(i);

                    var IndexFilename = ContentCardCollectionSearchDataSource.GetFileNameFromDtSearchResult(Job.Results.CurrentItem);

                    // Only the first position of each filename is kept, and only new filenames are
                    // queued for loading in this pass.
                    if (!UnsortableSearchResultsBin.ContainsKey(IndexFilename))
                    {
                        UnsortableSearchResultsBin.Add(IndexFilename, i);

                        NewIndexOnlySearchResultsToEvaluateAsWellAsTheirIndexFilenames.Add(IndexFilename);
                    }
                }

                DocumentSCollection InnerDocumentSCollection = new DocumentSCollection();

                // Filenames are turned into DocumentS rows 100 at a time to limit the size of each
                // load.
                int BatchSize = 100;
                int UpperBound = NewIndexOnlySearchResultsToEvaluateAsWellAsTheirIndexFilenames.Count;

                for (int i = 0; i < UpperBound; i += BatchSize)
                {
                    var TempDocumentSCollection = new DocumentSCollection();

                    // For 250 filenames the takes are 100, 100, then 250 % 100 = 50; when the
                    // count is an exact multiple of 100 the first branch holds for every batch, so
                    // a take of 0 never occurs.
                    int ItemsToTakeOnFinalIteration = i + BatchSize <= UpperBound ? BatchSize : UpperBound % BatchSize;

                    TempDocumentSCollection.LoadByDocumentPaths(NewIndexOnlySearchResultsToEvaluateAsWellAsTheirIndexFilenames.Skip(i).Take(ItemsToTakeOnFinalIteration), 50);

                    // Each loaded document goes into this pass's collection for evaluation and
                    // into the search-wide collection that is later given to the data source.
                    foreach (DocumentS Document in TempDocumentSCollection)
                    {
                        InnerDocumentSCollection.AttachEntity(Document);
                        DocumentSCollectionObjectsUsedForFilteringAndSorting.AttachEntity(Document);
                    }
                }

                var CatalogFilter = dataSource.GetSystemFieldFilters();

                // ==== Document pre-fetching code to increase performance in cases of 10's to 100's of thousands of results. ================

                GridColumn.ColumnInfoCollection SystemFields = SystemField.MasterColumnInfo;

                // Restrictions by limiting field value apply only to non-administrators, only when
                // the setting is on, and only when the user has at least one permitted value.
                bool CurrentUserIsAdministrator = this._currentUser.IsAdministrator();

                bool ApplyUserDocTypeIndexFieldValueRestrictions = !CurrentUserIsAdministrator && FlexDocPropsSettings.EnableFieldForLimitingPermissions && this._currentUser.UserDocTypePermissionLimitingFieldValueCollectionByUserId.Count() > 0; 

                // Permitted values are compared without regard to case, and a null permitted value
                // becomes the empty string, the same value a document gets when its field is not
                // found.
                var AllAuthorizedFieldValues = !ApplyUserDocTypeIndexFieldValueRestrictions ? null : new HashSet<string>(this._currentUser.UserDocTypePermissionLimitingFieldValueCollectionByUserId.Select(fv => fv.FieldValue ?? string.Empty), StringComparer.OrdinalIgnoreCase);

                var WorkQueueSettings = new WorkQueueSettings();

                var ApprovalProcessSettings = new ApprovalProcessSettings();

                List<Guid> AllPreFetchedDocIds = new List<Guid>();

                // Document ids are gathered only when at least one hide setting is on, since they
                // are only needed for the two exclusion lookups below.
                if (WorkQueueSettings.HideFromSystem || ApprovalProcessSettings.HideFromSystem)
                {
                    for (int i=0;i<InnerDocumentSCollection.Count;i++)
                    {
                        DocumentS doc = InnerDocumentSCollection[i];
                        
                        if (doc != null)
                        {
                            Guid? docId = doc.DocumentId;
                            
                            if (docId != null)
                                AllPreFetchedDocIds.Add(docId.Value);
                        }
                    }
                }

                // I expect there might not be workqueue items for the vast majority of docs. Therefore we won't save any time/memory by deriving the HashSet with LINQ.
                HashSet<Guid> DocumentsIdsExcludedByWorkQueue = WorkQueueSettings.HideFromSystem ? WorkQueueDocumentCollection.GetDocumentIdsWithRows(AllPreFetchedDocIds, 1000) : new HashSet<Guid>();

                HashSet<Guid> DocumentIdsExcludedVisaApprovalProcess = ApprovalProcessSettings.HideFromSystem ? ApprovalProcessStepCollection.GetDocumentIdsOnLatestStep(AllPreFetchedDocIds, 1000) : new HashSet<Guid>();

                // Keyed by (document id, doc type field id), holding the limiting field's value
                // for each document that has one.
                Dictionary<Tuple<Guid, Guid>, DocumentField> DataCache = new Dictionary<Tuple<Guid, Guid>, DocumentField>();
                if (ApplyUserDocTypeIndexFieldValueRestrictions)
                {
                    var InnerDataCache = new List<Guid>();
                    var InnerDataCache2 = new List<Guid>();

                    for (int i = 0; i < InnerDocumentSCollection.Count; i++)
                    {
                        DocumentS doc = InnerDocumentSCollection[i];

                        if (doc != null)
                        {
                            Guid DtId = doc.DocTypeId.Value;
                            DocTypeField DtField;

                            // Resolves the limiting field for a doc type once: it must load from
                            // the global limiting field id and also be one of the doc type's
                            // non-line-item search fields, otherwise null is cached.
                            if (!LimitingDocTypeFields.TryGetValue(DtId, out DtField))
                            {
                                var LoadedDtField = new DocTypeField();
                                DtField = LoadedDtField.LoadByGlobalField(DtId, FlexDocPropsSettings.GlobalDocTypeFieldIdForLimitingPermissions.Value) ? LoadedDtField : null;

                                if (DtField != null)
                                {
                                    var DtFields = new DocTypeFieldCollection();
                                    DtFields.LoadByDocTypeIdAndFieldType(DtId, DocTypeFieldType.Search, DocTypeFieldLineItemType.NonLineItem);

                                    bool IndexFieldFound = false;
                                    foreach (DocTypeField Dtf in DtFields)
                                    {
                                        if (Dtf.Id.Value == DtField.Id.Value)
                                        {
                                            IndexFieldFound = true;
                                            break;
                                        }
                                    }

                                    if (!IndexFieldFound)
                                        DtField = null;
                                }

                                LimitingDocTypeFields[DtId] = DtField;
                            }

                            // Gathers document ids and distinct field ids so all limiting values
                            // for this pass come from one batched load.
                            if (DtField != null && doc.DocumentId != null)
                            {
                                InnerDataCache.Add(doc.DocumentId.Value);
                                
                                if (!InnerDataCache2.Contains(DtField.Id.Value))
                                    InnerDataCache2.Add(DtField.Id.Value);
                            }
                        }
                    }

                    DataCache = DocumentFieldCollection.LoadByDocumentIdsAndDocTypeFieldIds(InnerDataCache, InnerDataCache2, 1000);
                }

                // Current versions are only needed when system field filters exist, since only the
                // filter check below reads them.
                var DocVersionCache = CatalogFilter.Count > 0 ? SearchPresenterCommon.BuildCurrentDocumentVersionCache(InnerDocumentSCollection) : new Dictionary<Guid, DocumentVersion>();

                // Scans the filters once per pass to learn whether an exact FilePath or
                // DateCreated filter exists, so only the caches that those filters need are built.
                bool CatalogFilterIncludesDocName = false;
                bool CatalogFilterIncludesCreatedBy = false;
                foreach (ColumnFilter2 Cf in CatalogFilter)
                {
                    if (Cf.Condition != null && Cf.Condition.Rule is TextFilterRules2.Equals)
                    {
                        GridColumn.ColumnInfo Ci = SystemFields.FromKey(Cf.ColumnKey);

                        if (Ci != null && Ci.SystemFieldType.HasValue)
                        {
                            if (Ci.SystemFieldType.Value == SystemField.TypeOfField.FilePath)
                                CatalogFilterIncludesDocName = true;
                            else if (Ci.SystemFieldType.Value == SystemField.TypeOfField.DateCreated)
                                CatalogFilterIncludesCreatedBy = true;
                        }
                    }
                }

                // Each cache is built only when the sort column or a filter needs it; otherwise an
                // empty dictionary makes every lookup miss and the callee uses its own fallback.
                var DocCache = FilterableOrSortableIndexField || CatalogFilterIncludesCreatedBy 
                    ? SearchPresenterCommon.BuildDocumentByDocIdCache(InnerDocumentSCollection) 
                    : new Dictionary<Guid, Document>();

                var CurrentMajorVersionCache = FilterableOrSortableIndexField 
                    ? SearchPresenterCommon.BuildCurrentMajorVersionByDocIdCache(InnerDocumentSCollection) 
                    : new Dictionary<Guid, DocumentVersion>();

                var DocumentFieldsByNameCache = ColumnIsIndexField 
                    ? ContentCardCollectionSearchDataSource.GetDocumentFieldsByNameForSort(InnerDocumentSCollection) 
                    : new Dictionary<Guid, Dictionary<string, DocumentField>>();
                
                var DocPathCache = ColumnIsSystemFieldPath || CatalogFilterIncludesDocName 
                    ? SearchPresenterCommon.BuildDocPathByDocIdCache(InnerDocumentSCollection) 
                    : new Dictionary<Guid, string>();

                // Loop through the loaded documents and create our SearchResult objects to be bound to the grid control.
                for(int i=0;i<InnerDocumentSCollection.Count;i++)
                {
                    var SearchResult = InnerDocumentSCollection[i];

                    if (SearchResult != null)
                    {
                        // A loaded document is matched back to its hit by folder plus current
                        // name; a document whose path is not in the bin is skipped.
                        var FullyQualifiedPath = SearchResult.DocFolder + SearchResult.CurrentDocName;
                    
                        if (UnsortableSearchResultsBin.ContainsKey(FullyQualifiedPath))
                        { 
                            // Makes Job.Results.CurrentItem point at this document's hit, which is
                            // read when the SearchResult object is built below.
                            Job.Results.GetNthDoc(UnsortableSearchResultsBin[FullyQualifiedPath]);

                            // First we check if this DocType is available for search by this user.
                            Guid DtId = SearchResult.DocTypeId.Value;

                            // Check if this results DocType can be searched by this user based off of:
                            // (1.) Their group DocType permissions -OR-
                            // (2.) In the case of a purge drawer, if they are allowed to create this DocType of doc (check the Create Purge permission tied to the Doc.CreatedBy user).

                            // #1 Evaulate the group DocType permissions.
                            bool CanUserSearchDocType;
                            // First check: the user's unified group permission for the doc type,
                            // cached per doc type.
                            if (!EvaluatedForCanSearchPermissions.TryGetValue(DtId, out CanUserSearchDocType))
                            {
                                var Dtp = DocTypePermission.GetUnifiedPermissions(DtId, this._currentUser.Id.Value);

                                CanUserSearchDocType = Dtp.AllowDocSearch.GetValueOrDefault();

                                EvaluatedForCanSearchPermissions[DtId] = CanUserSearchDocType;
                            }

                            if (!CanUserSearchDocType)
                            {
                                // #2 Evaulate whether this user can create the DocType the doc in the search results was created from.
                                bool HasCanCreateDocTypeClearance;

                                // Second check, reached only when group permission denies search:
                                // the creator permission for the doc type, cached per doc type,
                                // and then a per-document unified permission that is not cached.
                                if (!EvaluatedForCreatePurgePermissions.TryGetValue(DtId, out HasCanCreateDocTypeClearance))
                                {
                                    var CreatedBy = new DocTypePermission();

                                    HasCanCreateDocTypeClearance = CreatedBy.LoadForCreatorByDocType(DtId) ? CreatedBy.AllowDocSearch.GetValueOrDefault() : false;

                                    EvaluatedForCreatePurgePermissions[DtId] = HasCanCreateDocTypeClearance;
                                }
                                
                                if (!HasCanCreateDocTypeClearance)
                                    continue;

                                var EffectiveDoctypeClearance = DocTypePermission.GetUnifiedPermissions(DtId, this._currentUser.Id.Value, SearchResult.DocumentId.Value);

                                // Do not add to search results if the user doesnt have access to it.
                                if (!EffectiveDoctypeClearance.AllowDocSearch.Value)
                                    continue;
                            }

                            // With restrictions on, a document is kept only if its limiting field
                            // value is in the permitted set; the value comes from line items, memo
                            // text or index text depending on the field, and a missing cache entry
                            // counts as the empty string.
                            if (ApplyUserDocTypeIndexFieldValueRestrictions)
                            {
                                DocTypeField Dtf = LimitingDocTypeFields[DtId];

                                if (Dtf == null)
                                    continue;

                                string Str = "";

                                DocumentField CachedField;
                                bool FoundInCache = DataCache.TryGetValue(Tuple.Create(SearchResult.DocumentId.Value, Dtf.Id.Value), out CachedField);

                                if (FoundInCache)
                                {
                                    Str = Dtf.IsLineItem.Value ? CachedField.LineItems : (Dtf.MultiLineText.Value ? CachedField.MemoFieldText : CachedField.IndexFieldText);
                                }

                                var CurrentFieldValue = Str ?? string.Empty;
                                if (!AllAuthorizedFieldValues.Contains(CurrentFieldValue))
                                    continue;
                            }

                            bool IncludeInSearchResults = true;

                            // Only Equals filters are applied here; a single filter that does not
                            // match excludes the document.
                            if (CatalogFilter.Count > 0)
                            {
                                foreach (ColumnFilter2 Cf in CatalogFilter)
                                {
                                    if (Cf.Condition != null && Cf.Condition.Rule is TextFilterRules2.Equals)
                                    {
                                        GridColumn.ColumnInfo Ci = SystemFields.FromKey(Cf.ColumnKey);
                                        
                                        if (Ci != null)
                                        {
                                            // Prefers the prefetched current version and falls
                                            // back to the document's own version property when it
                                            // is absent from the cache.
                                            var DocVersion = SearchResult.CurrentDocumentVersionId.HasValue && DocVersionCache.TryGetValue(SearchResult.CurrentDocumentVersionId.Value, out DocumentVersion TempDocVersion) ? TempDocVersion : SearchResult.UpToDocumentVersionByCurrentDocumentVersionId;

                                            Document Doc = null;
                                            string DocRootedPath = null;

                                            if (SearchResult.DocumentId.HasValue)
                                            {
                                                DocCache.TryGetValue(SearchResult.DocumentId.Value, out Doc);
                                                DocPathCache.TryGetValue(SearchResult.DocumentId.Value, out DocRootedPath);
                                            }

                                            object FieldValueToFilterAgainst = Ci.GetSystemFieldValueAsObject(DocVersion, SearchResult.DocumentId.Value, SearchResult.DocTypeId.Value, false, Doc, DocRootedPath);

                                            bool ItemValueDoesNotMatchRequiredValueExactly = false;

                                            // Text compares strings exactly, numbers compare by
                                            // their ToString output, and dates compare by short
                                            // date string, so two times on the same day match.
                                            switch(Ci.DataType)
                                            {
                                                case GridColumn.TypeOfData.Text:
                                                    ItemValueDoesNotMatchRequiredValueExactly = ((String)FieldValueToFilterAgainst) != ((String)Cf.Condition.Value);
                                                    break;
                                                case GridColumn.TypeOfData.Numeric:
                                                    ItemValueDoesNotMatchRequiredValueExactly = FieldValueToFilterAgainst.ToString() != Cf.Condition.Value.ToString();
                                                    break;
                                                case GridColumn.TypeOfData.Date:
                                                    ItemValueDoesNotMatchRequiredValueExactly = ((DateTime)FieldValueToFilterAgainst).ToShortDateString() != ((DateTime)Cf.Condition.Value).ToShortDateString();
                                                    break;
                                            }

                                            if (ItemValueDoesNotMatchRequiredValueExactly)
                                            {
                                                IncludeInSearchResults = false;
                                                break;
                                            }
                                        }
                                    }
                                }    
                            }

                            // Documents held in a work queue or on an approval step are dropped
                            // only after passing every other check, and only when the matching
                            // hide setting is on.
                            if (IncludeInSearchResults)
                            {
                                if (WorkQueueSettings.HideFromSystem && DocumentsIdsExcludedByWorkQueue.Contains(SearchResult.DocumentId.Value))
                                    continue;

                                if (ApprovalProcessSettings.HideFromSystem && DocumentIdsExcludedVisaApprovalProcess.Contains(SearchResult.DocumentId.Value))
                                    continue;

                                var SearchResultObject = new ContentCardCollectionSearchDataSource.SearchResult(Job.Results.CurrentItem, SearchResult.CatalogId.Value, SearchResult.CatalogName, SearchResult.DocTypeId.Value, SearchResult.DocTypeName);

                                // The sort value is computed from the sort column using whichever
                                // caches were built for this pass.
                                string SortValue = SearchPresenterCommon.getSortValueForSearchResult(SortColumn, SearchResultObject, SearchResult, DocCache, CurrentMajorVersionCache, DocumentFieldsByNameCache, DocPathCache);

                                if (!SearchResultBin.ContainsKey(SortValue))
                                    SearchResultBin.Add(SortValue, SearchResultObject);

                                // Determine whether the SearchResultBin is big enough.
                                if (SearchSettings.TargetSpecificNumberOfFullTextSearchResults && SearchResultBin.Count >= SearchSettings.FullTextSearchResultsToTarget)
                                {
                                    break; // We have the results we want or all results specified by the max results member. No more need to iterate through the dtSearch results.
                                }
                            }
                        }
                    }
                }

                // Without a target, one pass is enough; with a target, the loop ends only once
                // enough results are collected, and in both cases the data source receives every
                // DocumentS loaded.
                if (!SearchSettings.TargetSpecificNumberOfFullTextSearchResults || SearchResultBin.Count >= SearchSettings.FullTextSearchResultsToTarget)
                {
                    dataSource.SetDocumentSCollectionCache(DocumentSCollectionObjectsUsedForFilteringAndSorting);
                    break;
                }

                // The next pass starts scanning where this pass's limit ended and asks for 500
                // more files.
                LastFileRetrievedLastIteration = NumFilesToRetrieve;
                NumFilesToRetrieve += NumFilesToRetrieveIncrement;
            }

            // Stop evaluating the search results.
            //
            // Whether we sort results by date or by other types of document fields we have to do it here in order for the paging logic below to work. Otherwise the partial set
            // of results we would need to sort on the database after the fact isn't guaranteed to be a contiguous set encompassing only the first x number of search results after
            // we get re-queried by GetPagedDataSource after this function returns control.
            var LinqFilteredSortedResults = new List<ContentCardCollectionSearchDataSource.SearchResult>();

            // Sorting uses the invariant culture and ignores case, so sort values that differ only
            // in case order next to each other.
            if (dataSource.SortOrder.Descending)
            {
                LinqFilteredSortedResults = SearchResultBin.OrderByDescending(sr => sr.Key, StringComparer.InvariantCultureIgnoreCase).Select(sr => sr.Value).ToList();
            }
            else
            {
                LinqFilteredSortedResults = SearchResultBin.OrderBy(sr => sr.Key, StringComparer.InvariantCultureIgnoreCase).Select(sr => sr.Value).ToList();
            }

            // This sorted list is what later page requests read from session.
            SessionState.Add(Base.WebSessionKeys.WebSession_SearchResults, LinqFilteredSortedResults);
        }

        /// <summary>
        /// Returns one index path per catalog in catalog order, or an empty collection for a null
        /// or empty input.
        /// </summary>
        private StringCollection GetDtSearchIndexPathsFromFilteredCatalogs(CatalogCollection filteredCatalogs)
        {
            StringCollection IndexPaths = new StringCollection();

            if (filteredCatalogs == null || filteredCatalogs.Count == 0)
                return new StringCollection();

            foreach (var catalog in filteredCatalogs)
            {
                IndexPaths.Add(catalog.IndexPath);
            }

            return IndexPaths;
        }

        /// <summary>
        /// Writes one Search log entry with the user, the request's IP address, the catalog names
        /// joined by ";" and the search text; a failed save is swallowed so logging never stops the
        /// search.
        /// </summary>
        private void LogSearchAction(CatalogCollection catalogs, string fullTextSearchQuery, string booleanConditionsForLogging)
        {
            LogEntry NewLogEntry = new LogEntry();
            NewLogEntry.AddNew();
            NewLogEntry.UserId = this._currentUser.Id.Value;
            NewLogEntry.DomainUserName = this._currentUser.DomainUserName;
            NewLogEntry.IPAddress = HttpContext.Current.Request.UserHostAddress.ToString();
            NewLogEntry.Action = LogEntry.ActionType.Search.ToString();

            foreach (var c in catalogs)
            {
                if (NewLogEntry.SearchCatalogs.Length > 0)
                {
                    NewLogEntry.SearchCatalogs += ";";
                }

                NewLogEntry.SearchCatalogs += c.Name;
            }


            // The search text becomes the query, then " and " only when both parts are non-empty,
            // then the boolean conditions text.
            if (fullTextSearchQuery.Length > 0)
            {
                NewLogEntry.SearchString += fullTextSearchQuery;
            }

            if (fullTextSearchQuery.Length > 0 && booleanConditionsForLogging.ToString().Length > 0)
            {
                NewLogEntry.SearchString += " and ";
            }

            if (booleanConditionsForLogging.ToString().Length > 0)
            {
                NewLogEntry.SearchString += booleanConditionsForLogging.ToString();
            }

            try
            {
                NewLogEntry.Save();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// An "ft" value takes precedence and is returned as is; otherwise the toolbar value is
        /// URL-decoded, and when both are absent the fixed string "xlastword" is returned.
        /// </summary>
        private string GetFullTextSearchQuery()
        {
            if (base._formData["ft"] != null)
            {
                // We got here from an outside, external search query parameter hit.
                return base._formData["ft"];
            }
            else
            {
                // Coming here from the Doc Drawer.
                return base._formData[ToolBar.SearchValueKey] == null ? "xlastword" : HttpUtility.UrlDecode(base._formData[ToolBar.SearchValueKey]);
            }
        }

        /// <summary>
        /// Builds a new data source each call from the view's page, the current user and the view's
        /// session state.
        /// </summary>
        private ContentCardCollectionSearchDataSource GetContentCardCollectionDataSource()
        {
            var dataSource = new ContentCardCollectionSearchDataSource(this._localView.GetPage(), this._currentUser, null, this._localView.GetSessionState());

            return dataSource;
        }

        /// <summary>
        /// Builds the content cards from a new data source, moves to the page number given in the
        /// form data, and returns that page's HTML.
        /// </summary>
        public override string Ajax_GetNextPage()
        {
            var contentPager = this.GetContentCardCollection(this.GetContentCardCollectionDataSource());
            contentPager.SetCurrentPage(ContentPager.GetPageNumberFromFormData(this._formData));

            return contentPager.GetContentCardHtmlForCurrentPage();
        }

        /// <summary>
        /// Returns null for every target type.
        /// </summary>
        public override string Ajax_GetContent(string targetTypeOptional)
        {
            return null;
        }
    }
}
