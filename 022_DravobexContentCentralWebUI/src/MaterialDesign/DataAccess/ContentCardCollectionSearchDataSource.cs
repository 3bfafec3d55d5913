/*
 * Turns dtSearch full-text hits into paged content cards, and builds the dtSearch boolean query
 * text used for metadata-filtered searches. The hit list lives in session state as SearchResult
 * items. GetContentCardsByPage maps each hit's file path to a stored document, loads fields,
 * versions, thumbnails and permissions for the page in batches, and fills one card per matched
 * document. SetFilterRestrictions reads catalog lists from session and form data to limit which
 * filter values and match types may be offered, and writes the doc types it finds back to session.
 * The query builders combine doc type ids, field conditions and the typed text into one boolean
 * expression plus a readable twin for logging, moving a boolean text query into the conditions
 * when no other criteria exist.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Controls;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;
using Dravobex.ContentCentral.WebUI.NewSearch;
using Dravobex.ContentCentral.WebUI.PacketList;
using Dravobex.ContentCentral.SearchEngine;
using Dravobex.ContentCentral.SemanticSearch.Core;
using dtSearch.Engine;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using static Dravobex.ContentCentral.BusinessObjects.Document;
using static Dravobex.ContentCentral.BusinessObjects.DocumentVersionFile;
using static Dravobex.ContentCentral.BusinessObjects.User;
using static Dravobex.ContentCentral.WebUI.Base.WebSessionKeys;
using static Dravobex.ContentCentral.WebUI.MaterialDesign.Controls.FilterPresenter;
using static Dravobex.ContentCentral.WebUI.MaterialDesign.Utility.ComponentHelper;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess {
    using Dravobex.ContentCentral.WebUI.Properties;
    /// <summary>
    /// Search-results variant of the document card source: the grid type handed to the base is
    /// Search, and card data comes from the hit list stored in session under
    /// WebSession_SearchResults.
    /// </summary>
    public class ContentCardCollectionSearchDataSource : ContentCardCollectionDocumentDataSource {

        /// <summary>
        /// One dtSearch hit reduced to plain values plus the catalog and doc type passed in with
        /// it; marked Serializable because lists of it are read back from session state.
        /// </summary>
        [Serializable]
        public class SearchResult {
            public string FilePath { get; private set; }

            public string FileName { get; private set; }

            public string DisplayName { get; private set; }

            public int Size { get; private set; }

            public int HitCount { get; private set; }

            public int Score { get; private set; }

            public StringDictionary UserFields { get; private set; }

            public Guid CatalogId { get; private set; }
            public string CatalogName { get; private set; }

            public Guid DocTypeId { get; private set; }
            public string DocTypeName { get; private set; }

            /// <summary>
            /// FilePath goes through GetFileNameFromDtSearchResult, so a hit inside a .zip, .mdb or
            /// .dbf container points at the container file itself; FileName is then the last
            /// segment of that path.
            /// </summary>
            public SearchResult(SearchResultsItem searchResult, Guid catalogId, string catalogName, Guid docTypeId, string docTypeName) {
                string filePath = GetFileNameFromDtSearchResult(searchResult);

                this.FilePath = filePath;
                this.FileName = new FileInfo(filePath).Name;
                this.DisplayName = searchResult.DisplayName;
                this.Size = searchResult.Size;
                this.HitCount = searchResult.HitCount;
                this.Score = searchResult.Score;
                this.UserFields = searchResult.UserFields;

                this.CatalogId = catalogId;
                this.CatalogName = catalogName;
                this.DocTypeId = docTypeId;
                this.DocTypeName = docTypeName;
            }
        }

        /// <summary>
        /// One field condition as a caller supplies it: the field's id, a free-form operator that
        /// the operator-aware builder passes through NormalizeOperator, and the raw value.
        /// </summary>
        public class FieldSearchConditionInfo {
            public Guid FieldId { get; set; }
            public string Operator { get; set; }
            public string Value { get; set; }
        }

        /// <summary>
        /// Hit count seen by the last GetContentCardsByPage call; GetTotalFiles falls back to it
        /// only when session holds no result list.
        /// </summary>
        private int _total;
        private const string _dtSearchIndex = "_dtSearchIndex";
        /// <summary>
        /// Optional lookup from document path (DocFolder + CurrentDocName, case-insensitive) to
        /// stored document, set by SetDocumentSCollectionCache. When it is null,
        /// GetContentCardsByPage loads only the current page's documents itself.
        /// </summary>
        private Dictionary<string, DocumentS> _dsByDocPathCache { get; set; }

        /// <summary>
        /// Passes TypeOfGrid.Search to the base so the columns and filters are those of the search
        /// grid; formData, when given, is later read by SetFilterRestrictions for the live filter
        /// selections.
        /// </summary>
        public ContentCardCollectionSearchDataSource(Page page, User currentUser, Guid? documentId, HttpSessionState sessionState, NameValueCollection formData = null)
                    : base(page, currentUser, documentId, null, sessionState, GridColumn.TypeOfGrid.Search, null, formData) {
        }

        /// <summary>
        /// Builds the allowed match types and values for each filter column and hands them to the
        /// base in one call at the end. Catalog and DocumentType are handled first, from session
        /// and form data, and skipped in the column loop because Dictionary.Add would throw on
        /// their keys a second time.
        /// </summary>
        protected override void SetFilterRestrictions() {
            var restrictions = new Dictionary<string, FilterRestrictions>();

            // The catalogs the user could pick before any filter was applied; each becomes an
            // allowed value, with the catalog name as key and the id as value.
            var allowedCatalogsBeforeFilterSelections = _sessionState[WebSession_SearchResults_CatalogIdsAndNamesForFiltering] as Dictionary<Guid?, string>;
            if(allowedCatalogsBeforeFilterSelections != null && allowedCatalogsBeforeFilterSelections.Count > 0) {
                var allowedValues = new NameValueCollection();
                foreach(var pair in allowedCatalogsBeforeFilterSelections) {
                    if(pair.Key != null) {
                        allowedValues.Add(pair.Value, pair.Key.Value.ToString());
                    }
                }
                // The catalog filter offers only Contains, limited to the values gathered above.
                restrictions.Add(ServerSideMetadataName_Catalog, new FilterRestrictions { AllowedMatchTypes = new Enum[] { TextFilterRules2.Contains }, AllowedValues = allowedValues });
            }

            // Doc types offered for filtering depend on which catalogs are selected: a Catalog
            // filter in the posted form wins, otherwise the list saved in session is used.
            List<Guid> filteredCatalogIds = new List<Guid>();
            ColumnFilters2 filters = new ColumnFilters2();
            if(_formData != null) {
                filters = GetFiltersFromFormData(this, _formData);
            }
            if(filters.Count > 0) {
                // Only the first Catalog filter is honoured, and only when its value parses as a
                // GUID; with no usable Catalog filter the list stays empty and no doc types are
                // offered.
                ColumnFilter2 catalogFilter = filters.Where(f => f.ColumnKey == ServerSideMetadataName_Catalog).FirstOrDefault();
                if(catalogFilter != null && Guid.TryParse((string)catalogFilter.Condition.Value, out Guid filteredCatalogId) && filteredCatalogIds.Contains(filteredCatalogId) == false) {
                    filteredCatalogIds.Add(filteredCatalogId);
                }
            }
            else if(_sessionState[WebSession_SearchResults_FilteredCatalogIds] != null) {
                // Session is read only when the form carried no filters at all; a form with other
                // filters but no Catalog filter leaves the list empty.
                filteredCatalogIds = _sessionState[WebSession_SearchResults_FilteredCatalogIds] as List<Guid>;
            }

            // An empty catalog list gives an empty doc type collection, which leads to the empty
            // DocumentType restriction below. The doc types found are stored in session under the
            // doc type filtering key, keyed by id with the name as value.
            var allDocTypes = GetAllDocTypesByCatalogsAndUserPermission(filteredCatalogIds);
            var allowedDocTypesBeforeFilterSelections = allDocTypes.ToDictionary(dt => dt.Id, dt => dt.Name);
            _sessionState.Add(WebSession_SearchResults_DocTypeIdsAndNamesForFiltering, allowedDocTypesBeforeFilterSelections);

            if(allowedDocTypesBeforeFilterSelections != null && allowedDocTypesBeforeFilterSelections.Count > 0) {
                var allowedValues = new NameValueCollection();
                foreach(var pair in allowedDocTypesBeforeFilterSelections) {
                    if(pair.Key != null) {
                        allowedValues.Add(pair.Value, pair.Key.Value.ToString());
                    }
                }
                restrictions.Add("DocumentType", new FilterRestrictions { AllowedMatchTypes = new Enum[] { TextFilterRules2.Contains }, AllowedValues = allowedValues });
            }
            else {
                // With no permitted doc types the DocumentType filter gets no match types and no
                // values at all.
                restrictions.Add("DocumentType", new FilterRestrictions { AllowedMatchTypes = new Enum[] { }, AllowedValues = null });
            }

            foreach(var column in Fields.Items) {
                if(column.Key == ServerSideMetadataName_Catalog) {
                    continue;
                }
                if(column.Key == "DocumentType") {
                    continue;
                }

                // Only DocType and System fields get a restriction, one match type per data type:
                // Text allows Contains, Numeric and Date allow Equals. Other field types, and
                // DocType or System fields of any other data type, get no entry.
                switch(column.FieldTypeEnum) {
                    case GridColumn.TypeOfField.DocType:
                    case GridColumn.TypeOfField.System:
                        switch(column.DataType) {
                            case GridColumn.TypeOfData.Text:
                                restrictions.Add(column.Key, new FilterRestrictions { AllowedMatchTypes = new Enum[] { TextFilterRules2.Contains } });
                                break;
                            case GridColumn.TypeOfData.Numeric:
                                restrictions.Add(column.Key, new FilterRestrictions { AllowedMatchTypes = new Enum[] { NumericFilterRules2.Equals } });
                                break;
                            case GridColumn.TypeOfData.Date:
                                restrictions.Add(column.Key, new FilterRestrictions { AllowedMatchTypes = new Enum[] { DateTimeFilterRules2.Equals } });
                                break;
                        }
                        break;
                    default:
                        continue;
                }
            }

            SetFilterRestrictions(restrictions);
        }

        /// <summary>
        /// Indexes a preloaded collection by the same path key that SearchResult.FilePath is looked
        /// up with; ToDictionary throws if two documents share a path, so the collection must hold
        /// unique paths.
        /// </summary>
        public void SetDocumentSCollectionCache(DocumentSCollection dsCache) {
            _dsByDocPathCache = dsCache.ToDictionary(x => x.DocFolder + x.CurrentDocName, StringComparer.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Returns the doc types the user may search across every catalog they may search, loaded
        /// fresh on each call.
        /// </summary>
        public override DocTypeCollection GetDocTypesInDataset(ColumnFilters2 filters) {
            DocTypeCollection docTypes = GetAllDocTypesByCatalogsAndUserPermission(GetAllCatalogsByUserPermission().Select(c => c.Id.Value).ToList());
            return docTypes;
        }

        /// <summary>
        /// The stored hit list is authoritative; _total is only a fallback and stays zero until
        /// GetContentCardsByPage has run.
        /// </summary>
        public override int GetTotalFiles() {
            if(_sessionState != null && _sessionState[WebSession_SearchResults] != null) {
                List<SearchResult> results = _sessionState[WebSession_SearchResults] as List<SearchResult>;
                if(results != null) {
                    return results.Count;
                }
            }
            return _total;
        }

        /// <summary>
        /// Builds cards for one page of the hit list. pageNumber is zero-based: page 2 with
        /// pageSize 20 over 45 hits covers indexes 40 to 44, so five cards at most. Hits whose path
        /// matches no stored document produce no card, so a page can hold fewer cards than hits.
        /// distinctThumbnailPathsFromDataset is passed by ref and gains an entry for each thumbnail
        /// path not yet in it.
        /// </summary>
        public override List<ContentCard> GetContentCardsByPage(int pageNumber, int pageSize, ref Dictionary<Guid, string> distinctThumbnailPathsFromDataset) {
            if(_sessionState[WebSession_SearchResults] == null) {
                return new List<ContentCard>();
            }
            List<SearchResult> results = _sessionState[WebSession_SearchResults] as List<SearchResult>;
            _total = results.Count;
            // Read once so every card on the page uses the same date display setting.
            var docPropsSettings = new Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.DocPropsSettings();

            // Cards point at the thumbnail handler with a generated id, never at the thumbnail
            // path itself.
            var thumbnailHandlerPath = VirtualPathUtility.ToAbsolute("~/ThumbnailHandler?id=");
            var i = pageNumber * pageSize;
            var last = Math.Min(i + pageSize, results.Count);

            var pageDocumentsByPath = new Dictionary<string, DocumentS>();
            var dsByDocPathCache = _dsByDocPathCache;
            // No preloaded cache: load documents for this page's paths only, 100 paths per query,
            // then index them case-insensitively, keeping the first document found for a path.
            if(dsByDocPathCache == null) {
                var pagePaths = new List<string>(last - i);
                for(var k = i; k < last; k++) {
                    pagePaths.Add(results[k].FilePath);
                }

                var pageDocuments = new DocumentSCollection();
                for(var j = 0; j < pagePaths.Count; j += 100) {
                    var batchPaths = pagePaths.Skip(j).Take(100).ToList();
                    var batchDocs = new DocumentSCollection();
                    batchDocs.LoadByDocumentPaths(batchPaths, batchPaths.Count);
                    foreach(var doc in batchDocs) {
                        pageDocuments.AttachEntity(doc);
                    }
                }

                dsByDocPathCache = new Dictionary<string, DocumentS>(StringComparer.InvariantCultureIgnoreCase);
                foreach(var doc in pageDocuments) {
                    var docPath = doc.DocFolder + doc.CurrentDocName;
                    if(dsByDocPathCache.ContainsKey(docPath) == false) {
                        dsByDocPathCache[docPath] = doc;
                    }
                }
            }

            // Narrow the cache to this page; pageDocumentsByPath is the set every batch lookup
            // below is built from.
            for(int k = i; k < last; k++) {
                var result = results[k];
                var docPath = result.FilePath;
                if(dsByDocPathCache.TryGetValue(docPath, out var doc)) {
                    pageDocumentsByPath[docPath] = doc;
                }
            }

            // Fields, documents, current major versions and doc types are fetched once for the
            // whole page, so the card loop does dictionary lookups instead of per-card queries.
            var customFields = BatchDocumentFieldRetriever.GetDocumentFieldsByName(pageDocumentsByPath.Values);
            var docsByDocId = SearchPresenterCommon.BuildDocumentByDocIdCache(pageDocumentsByPath.Values);
            var versionsByDocId = SearchPresenterCommon.BuildCurrentMajorVersionByDocIdCache(pageDocumentsByPath.Values);
            var docTypesById = Dravobex.ContentCentral.WebUI.PacketList.PacketHelper.BuildDocTypeByIdMap(docsByDocId.Values);
            // Version files and thumbnail paths are loaded in batches of 1000 version ids; for
            // files only the first one per version is kept, while a later thumbnail for the same
            // version overwrites an earlier one.
            var currentVersionIds = versionsByDocId.Values.Where(v => v.Id.HasValue).Select(v => v.Id.Value).Distinct().ToList();
            var versionFilesByVersionId = new Dictionary<Guid, DocumentVersionFile>();
            var thumbnailPathsByVersionId = new Dictionary<Guid, string>();
            for(var batchStart = 0; batchStart < currentVersionIds.Count; batchStart += 1000) {
                var batchIds = currentVersionIds.Skip(batchStart).Take(1000).ToList();
                foreach(var file in DocumentVersionFileCollection.LoadByDocumentVersionIdsBatch(batchIds)) {
                    if(file.DocumentVersionId.HasValue && versionFilesByVersionId.ContainsKey(file.DocumentVersionId.Value) == false) {
                        versionFilesByVersionId[file.DocumentVersionId.Value] = file;
                    }
                }
                foreach(var thumb in DocumentVersionThumbnailCollection.LoadThumbnailPathsByVersionIds(batchIds)) {
                    thumbnailPathsByVersionId[thumb.Key] = thumb.Value;
                }
            }

            List<ContentCard> cards = new List<ContentCard>(last);
            var filePermissionByDocTypeId = new Dictionary<Guid, bool>();
            var creatorPermissionByDocTypeId = new Dictionary<Guid, bool>();
            HashSet<Guid> userSubstituteIds = null;
            // One card per matched hit in the range from i up to last; the card control is created
            // from the wrapper user control on the current page.
            for(int i0 = i; i0 < last; i0++) {
                string thumbPath;
                ContentCard card = MaterialDesignUserControlWrapper.GetMaterialDesignUserControlByPageAndWrapperVirtualPath<ContentCard>(_page, "~/MaterialDesign/UserControlWrappers/ContentCardWrapper.ascx");
                var result = results[i0];
                var docPath = result.FilePath;
                // A hit with no stored document at its path is skipped; no card and no metadata
                // are produced for it.
                if(!pageDocumentsByPath.TryGetValue(docPath, out var doc)) {
                    continue;
                }

                Guid documentId = doc.DocumentId.Value;
                // A document missing from the page's document map is loaded through the DocumentS
                // entity instead.
                if(!docsByDocId.TryGetValue(documentId, out var document)) {
                    document = doc.UpToDocument;
                }

                // A document missing from the version batch loads its current major version
                // through the DocumentS entity.
                if(!versionsByDocId.TryGetValue(documentId, out var currentVersion)) {
                    currentVersion = doc.UpToDocumentVersionByCurrentDocumentVersionId;
                    currentVersion.LoadCurrentMajor(documentId);
                }

                card.ID = GetContentCardIdForGuid(documentId);

                ContentItemHelper.AddDocumentIdToContentCardByContentItemId(ref card, documentId, document.Id.Value, false);
                card.Info0_PrimaryText = doc.CurrentBaseName;

                // When the version's file came in the batch, the thumbnail comes from the batch
                // map (null if none); otherwise it is read through the version's file and
                // thumbnail entities.
                if((currentVersion != null) && currentVersion.Id.HasValue && versionFilesByVersionId.ContainsKey(currentVersion.Id.Value)) {
                    thumbPath = thumbnailPathsByVersionId.TryGetValue(currentVersion.Id.Value, out var cachedThumbPath) ? cachedThumbPath : null;
                }
                else {
                    thumbPath = currentVersion.DocumentVersionFile.DocumentVersionThumbnail.ThumbnailPath;
                }

                // Each distinct thumbnail path gets one id for the whole dataset: a path already
                // present reuses its id, a new one gets Guid.NewGuid and is added. Cards sharing a
                // thumbnail therefore share a handler URL. The lookup scans the map's values for
                // every card.
                Guid thumbnailPathProcessId;
                if(distinctThumbnailPathsFromDataset.ContainsValue(thumbPath)) {
                    thumbnailPathProcessId = distinctThumbnailPathsFromDataset.First(t => t.Value == thumbPath).Key;
                }
                else {
                    thumbnailPathProcessId = Guid.NewGuid();
                    distinctThumbnailPathsFromDataset.Add(thumbnailPathProcessId, thumbPath);
                }

                card.ThumbnailLocation = thumbnailHandlerPath + thumbnailPathProcessId.ToString();
                card.EnableThumbnailOverlay = true;
                card.SetOverlayFileTypeByFilename(doc.CurrentBaseName);
                card.AllowSelect = true;
                // The secondary text joins catalog and doc type with an HTML line break, so it is
                // meant to be rendered as markup.
                card.Info0_SecondaryText = doc.CatalogName + "<br />" + doc.DocTypeName;

                // Catalog and doc type are also attached as server-side metadata under the same
                // names the filter code uses.
                card.AddServerSideMetadataToCard(new ContentCardMetadata(ServerSideMetadataName_Catalog, doc.CatalogName));
                card.AddServerSideMetadataToCard(new ContentCardMetadata(ServerSideMetadataName_DocType, doc.DocTypeName));

                // View permission is resolved once per doc type per call and cached in
                // filePermissionByDocTypeId.
                bool hasFilePermission;
                var docTypeId = doc.DocTypeId.Value;
                if(!filePermissionByDocTypeId.TryGetValue(docTypeId, out hasFilePermission)) {
                    hasFilePermission = DocTypePermission.GetUnifiedPermissions(docTypeId, _currentUser.Id.Value, null, null, null, null).AllowDocView.GetValueOrDefault();
                    filePermissionByDocTypeId[docTypeId] = hasFilePermission;
                }

                // Without general view rights, access is granted only if creator view permission
                // exists for the doc type and the current user is a substitute for the document's
                // creator. The substitute list is loaded at most once per call, on first need.
                if(!hasFilePermission) {
                    bool hasCreatorPermission;
                    if(!creatorPermissionByDocTypeId.TryGetValue(docTypeId, out hasCreatorPermission)) {
                        var creatorDocTypePermission = new DocTypePermission();
                        hasCreatorPermission = creatorDocTypePermission.LoadForCreatorByDocType(docTypeId) && creatorDocTypePermission.AllowDocView.GetValueOrDefault();
                        creatorPermissionByDocTypeId[docTypeId] = hasCreatorPermission;
                    }

                    if(hasCreatorPermission && document.CreatedByUserId.HasValue) {
                        if(userSubstituteIds == null) {
                            userSubstituteIds = new HashSet<Guid>(UserSubstitute.GetUserIdsForWhichUserIsSubstitute(_currentUser.Id.Value));
                        }

                        if(userSubstituteIds.Contains(document.CreatedByUserId.Value)) {
                            hasFilePermission = true;
                        }
                    }
                }

                // Columns backed by doc type fields are left off the card when the user lacks view
                // permission; catalog, doc type and system columns are still added.
                foreach(var column in Fields.Items) {
                    if((column.FieldTypeEnum == GridColumn.TypeOfField.DocType) && (hasFilePermission == false)) {
                        continue;
                    }

                    var val = string.Empty;

                    switch(column.Key) {
                        case ServerSideMetadataName_Catalog:
                            val = doc.CatalogName;
                            break;
                        case "DocumentType":
                            val = doc.DocTypeName;
                            break;
                        case "Document": //column name is "Document" but is actually Content Card Primary Text
                            val = card.Info0_PrimaryText;
                            break;
                        default:
                            //Get Value of Metadata
                            if(column.GetValueByDocumentAndDocumentVersionCached(customFields, document, currentVersion, false, true, true, false, docPropsSettings.DisplayTimeComponentOfDateInDocumentLists) is object v) {
                                val = v.ToString();
                            }
                            break;
                    }

                    AddMetadataToCard(column, val, card);
                }

                // Size, hit count and relevance come from the dtSearch hit itself and are added to
                // each card as text columns with localized headers.
                var fileSizeColumn = new Dravobex.ContentCentral.BusinessObjects.GridColumn.ColumnInfo(GridColumn.TypeOfField.Grid, "dtf_*DocSize", Dravobex.ContentCentral.BusinessObjects.GridColumn.TypeOfData.Text, null, null, null) { LocalizedHeader = Resources.dtsearch_DocSize };
                AddMetadataToCard(fileSizeColumn, result.Size.ToString(), card);
                var nHitsColumn = new Dravobex.ContentCentral.BusinessObjects.GridColumn.ColumnInfo(GridColumn.TypeOfField.Grid, "dtf_*Hits", Dravobex.ContentCentral.BusinessObjects.GridColumn.TypeOfData.Text, null, null, null) { LocalizedHeader = Resources.dtsearch_Hits };
                AddMetadataToCard(nHitsColumn, result.HitCount.ToString(), card);
                var scoreColumn = new Dravobex.ContentCentral.BusinessObjects.GridColumn.ColumnInfo(GridColumn.TypeOfField.Grid, "dtf_*Relevance", Dravobex.ContentCentral.BusinessObjects.GridColumn.TypeOfData.Text, null, null, null) { LocalizedHeader = Resources.dtsearch_Relevance };
                AddMetadataToCard(scoreColumn, result.Score.ToString(), card);

                // Clicking the card opens the document detail for this document id; view history,
                // packet, download, email, edit and favourite actions are added after it.
                card.ClientEvents_OnClick = ActionGenerator.GetActionRouterActionForDocumentDetailAction(_contentLocation, documentId);

                Dravobex.ContentCentral.WebUI.Action.ViewHistoryHelper.AddViewHistoryDynamicActionToCard(card, documentId);

                // docType stays null when the document has no doc type or the page map lacks it;
                // the packet helper receives it as is.
                DocType docType = null;
                if(document.DocTypeId.HasValue)
                    docTypesById.TryGetValue(document.DocTypeId.Value, out docType);
                Dravobex.ContentCentral.WebUI.PacketList.PacketHelper.AddViewPacketDynamicActionToCard(card, document, docType);

                Dravobex.ContentCentral.WebUI.Action.DownloadHelper.AddDownloadDynamicActionToCard(card, documentId);
                Dravobex.ContentCentral.WebUI.Action.EmailHelper.AddEmailDynamicActionToCard(card, documentId);
                Dravobex.ContentCentral.WebUI.Action.EditHelper.AddEditDynamicActionToCard(card, documentId);

                Dravobex.ContentCentral.WebUI.Favorites.FavoritesHelper.AddToggleUserDocumentFavoriteStaticActionToCard(card, documentId, _currentUser, documentId: documentId);

                cards.Add(card);
            }
            return cards;
        }

        /// <summary>
        /// Loads fields for each distinct document in the collection: null entries and documents
        /// without an id are skipped, and a duplicate id keeps its first document. A null
        /// collection passes no ids to the loader.
        /// </summary>
        public static Dictionary<Guid, Dictionary<string, DocumentField>> GetDocumentFieldsByNameForSort(DocumentSCollection dsCache) {
            Dictionary<Guid, DocumentS> docPropsSearchResults = new Dictionary<Guid, DocumentS>();
            if(dsCache != null) {
                for(int i = 0; i < dsCache.Count; i++) {
                    DocumentS doc = dsCache[i];
                    if(doc != null) {
                        if(doc.DocumentId.HasValue) {
                            if(!docPropsSearchResults.ContainsKey(doc.DocumentId.Value)) {
                                docPropsSearchResults.Add(doc.DocumentId.Value, doc);
                            }

                        }
                    }
                }
            }
            return BatchDocumentFieldRetriever.GetDocumentFieldsByName(docPropsSearchResults.Values);
        }

        /// <summary>
        /// Each document passed must have a DocumentId, since .Value is read for every one.
        /// </summary>
        private static class BatchDocumentFieldRetriever {
            public static Dictionary<Guid, Dictionary<string, DocumentField>> GetDocumentFieldsByName(IEnumerable<DocumentS> documents) {
                return ContentCardCollectionDocumentDataSource.LoadDocumentFieldsByNameForDocumentIds(documents.Select(x => x.DocumentId.Value));
            }
        }

        /// <summary>
        /// Collects the catalogs named by Contains filters on the Catalog column; the filter value
        /// is parsed with new Guid, so it must be a GUID string, and ids that do not load are
        /// skipped.
        /// </summary>
        public CatalogCollection GetFilteredCatalogs() {
            CatalogCollection cc = new CatalogCollection();
            foreach(ColumnFilter2 filter in _filters) {
                if(filter.ColumnKey == ServerSideMetadataName_Catalog) {
                    switch((TextFilterRules2)filter.Condition.Rule) {
                        case TextFilterRules2.Contains: {
                                Catalog c = new Catalog();
                                if(c.LoadByPrimaryKey(new Guid((string)filter.Condition.Value))) {
                                    cc.AttachEntity(c);
                                }
                                break;
                            }
                    }
                }
            }
            return cc;
        }

        /// <summary>
        /// Same as GetFilteredCatalogs for the DocumentType column, except that a value that is not
        /// a GUID is skipped instead of parsed.
        /// </summary>
        public DocTypeCollection GetFilteredDocTypes() {
            DocTypeCollection dtc = new DocTypeCollection();
            foreach(ColumnFilter2 filter in _filters) {
                if(filter.ColumnKey == "DocumentType") {
                    switch((TextFilterRules2)filter.Condition.Rule) {
                        case TextFilterRules2.Contains: {
                                DocType d = new DocType();
                                if(Guid.TryParse((string)filter.Condition.Value, out Guid docTypeId) && d.LoadByPrimaryKey(docTypeId)) {
                                    dtc.AttachEntity(d);
                                }
                                break;
                            }
                    }
                }
            }
            return dtc;
        }

        /// <summary>
        /// Maps caller operators onto the fixed set BuildFieldConditionExpression understands.
        /// Matching ignores case and surrounding spaces, so " Equals " becomes "equals"; null,
        /// blank or unknown text such as "like" becomes "contains".
        /// </summary>
        private static string NormalizeOperator(string op) {
            if(string.IsNullOrWhiteSpace(op)) {
                return "contains";
            }

            switch(op.Trim().ToLowerInvariant()) {
                case "contains":
                case "startswith":
                case "endswith":
                case "equals":
                case "notequals":
                case "greaterthan":
                case "lessthan":
                case "greaterthanorequal":
                case "lessthanorequal":
                case "isempty":
                case "isnotempty":
                    return op.Trim().ToLowerInvariant();
                default:
                    return "contains";
            }
        }

        /// <summary>
        /// Wraps a value containing a space in double quotes so dtSearch treats it as a phrase: red
        /// car becomes "red car". Values already quoted or holding a * wildcard are only trimmed;
        /// null or blank values come back unchanged.
        /// </summary>
        private static string QuoteIfNeeded(string value) {
            if(string.IsNullOrWhiteSpace(value)) {
                return value;
            }

            var trimmed = value.Trim();
            if((trimmed.StartsWith("\"") && trimmed.EndsWith("\"")) || trimmed.Contains("*")) {
                return trimmed;
            }

            return trimmed.Contains(" ") ? "\"" + trimmed + "\"" : trimmed;
        }

        /// <summary>
        /// Turns one field condition into a dtSearch term on the hex-encoded field name, plus a log
        /// form on the readable name. It returns null when a value-based operator has a blank
        /// value, and callers skip such conditions. isempty and isnotempty ignore the value
        /// entirely.
        /// </summary>
        private static string BuildFieldConditionExpression(string fieldHexName, string fieldNameForLog, string op,
            string rawValue, bool isChoiceList, bool appendWildcardToChoiceLists, out string logExpression) {
            logExpression = string.Empty;

            var normalizedOp = NormalizeOperator(op);
            // Emptiness is expressed as whether the field contains xfirstword, negated for
            // isempty.
            if(normalizedOp == "isempty") {
                logExpression = "(" + fieldNameForLog + " is empty)";
                return "not (" + fieldHexName + " contains (xfirstword))";
            }

            if(normalizedOp == "isnotempty") {
                logExpression = "(" + fieldNameForLog + " is not empty)";
                return "(" + fieldHexName + " contains (xfirstword))";
            }

            if(string.IsNullOrWhiteSpace(rawValue)) {
                return null;
            }

            var value = rawValue.Trim();
            // Operator-specific value shaping: equals quotes phrases, startswith and endswith add
            // a trailing or leading * unless present (abc becomes abc* or *abc), and any other
            // operator gets a trailing * only for choice-list fields when
            // appendWildcardToChoiceLists is set.
            switch(normalizedOp) {
                case "equals":
                    value = QuoteIfNeeded(value);
                    break;
                case "startswith":
                    if(!value.EndsWith("*")) {
                        value += "*";
                    }
                    break;
                case "endswith":
                    if(!value.StartsWith("*")) {
                        value = "*" + value;
                    }
                    break;
                default:
                    if((isChoiceList && appendWildcardToChoiceLists) && value.EndsWith("*") == false) {
                        value += "*";
                    }
                    break;
            }

            // Comparison operators become dtSearch range terms. A non-negative integer becomes
            // min~~max: greaterthan 5 gives 6~~999999999999, lessthan 5 gives 0~~4, lessthan 0
            // gives 0~~0. A date gives date(from ~~ to) in MM/dd/yyyy, using the date itself as
            // one bound for both strict and inclusive forms. Any other value is used as is.
            if(normalizedOp == "greaterthan" || normalizedOp == "lessthan"
                || normalizedOp == "greaterthanorequal" || normalizedOp == "lessthanorequal") {
                var operatorSymbol = normalizedOp == "lessthan" ? "<" :
                    normalizedOp == "greaterthanorequal" ? ">=" :
                    normalizedOp == "lessthanorequal" ? "<=" : ">";
                string fieldValue;
                long intValue;
                DateTime dateValue;
                if(long.TryParse(value, out intValue) && intValue >= 0) {
                    long fieldMin, fieldMax;
                    switch(normalizedOp) {
                        case "greaterthan": fieldMin = intValue + 1; fieldMax = 999999999999L; break;
                        case "greaterthanorequal": fieldMin = intValue; fieldMax = 999999999999L; break;
                        case "lessthan": fieldMin = 0; fieldMax = intValue > 0 ? intValue - 1 : 0; break;
                        default: fieldMin = 0; fieldMax = intValue; break;
                    }
                    // greaterthan 999999999999 would yield a lower bound one past the upper bound;
                    // clamping turns it into 999999999999~~999999999999.
                    if(fieldMin > 999999999999L) {
                        fieldMin = 999999999999L;
                    }
                    fieldValue = fieldMin + "~~" + fieldMax;
                }
                else if(DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out dateValue)) {
                    var isoDate = dateValue.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
                    string dateLowerBound, dateUpperBound;
                    if(normalizedOp == "greaterthan" || normalizedOp == "greaterthanorequal") {
                        dateLowerBound = isoDate;
                        dateUpperBound = "12/31/2999";
                    }
                    else {
                        dateLowerBound = "01/01/1900";
                        dateUpperBound = isoDate;
                    }
                    fieldValue = "date(" + dateLowerBound + " ~~ " + dateUpperBound + ")";
                }
                else {
                    fieldValue = value;
                }

                // The log form shows the symbol and the value, not the range, e.g. (Amount > 5).
                logExpression = "(" + fieldNameForLog + " " + operatorSymbol + " " + value + ")";
                return "(" + fieldHexName + " contains (" + fieldValue + "))";
            }

            // The remaining operators all use contains: notequals negates the term, and equals
            // differs from contains only in its log wording.
            var expression = "(" + fieldHexName + " contains (" + value + "))";
            var logValue = "(" + fieldNameForLog + " contains (" + value + "))";

            if(normalizedOp == "notequals") {
                logExpression = "not " + logValue;
                return "not " + expression;
            }

            if(normalizedOp == "equals") {
                logExpression = "(" + fieldNameForLog + " equals (" + value + "))";
            }
            else {
                logExpression = logValue;
            }
            return expression;
        }

        /// <summary>
        /// Builds dtSearch boolean conditions from the current grid filters plus extra field
        /// values, scoped by doc types. Fields are resolved against the first doc type only, or as
        /// global fields when there are none; then each listed doc type gets its own clause, ORed
        /// with the others. fullTextSearchQuery may be rewritten: quoted, replaced by xlastword, or
        /// moved into the conditions and cleared.
        /// </summary>
        public string GetDtSearchBooleanConditionsFromDocTypes(ref string fullTextSearchQuery, DocTypeCollection docTypes,
            bool appendWildcardToChoiceLists,
            Dictionary<string, object> docTypeFieldNamesAndValues, Dictionary<string, object> secondaryDocTypeFieldNamesAndValues,
            out string booleanConditionsForLogging) {
            string booleanConditions = string.Empty;
            booleanConditionsForLogging = string.Empty;

            // A hyphenated query with no " -" is quoted as a phrase, so ab-12 becomes "ab-12"; a
            // GUID is searched both as typed and with its hyphens removed, joined by or. A query
            // containing " -" is left unchanged.
            if(fullTextSearchQuery.Contains("-") && fullTextSearchQuery.Contains(" -") == false) {
                var query = fullTextSearchQuery.Trim();
                if(Guid.TryParse(query, out Guid parsedGuid)) {
                    fullTextSearchQuery = "(\"" + query + "\" or \"" + query.Replace("-", "") + "\")";
                }
                else {
                    fullTextSearchQuery = "\"" + query + "\"";
                }
            }

            // Decided from the possibly quoted text, before any conditions are built.
            bool isBooleanSearch = Engine.IsBooleanSearch(fullTextSearchQuery);
            DocTypeFieldCollection metadataFields = new DocTypeFieldCollection();
            Dictionary<Guid, string> fieldValues = new Dictionary<Guid, string>();
            // Only filters on known columns count, and only with the rule the restrictions allow:
            // Contains for text, Equals for numbers and dates. Each DocType field is taken once,
            // by its field id.
            foreach(ColumnFilter2 filter in _filters) {
                if(Fields.AllKeys.Contains(filter.ColumnKey)) {
                    switch(filter.DataType) {
                        case GridColumn.TypeOfData.Text:
                            if(!(filter.Condition.Rule is TextFilterRules2)) { continue; }
                            if((TextFilterRules2)filter.Condition.Rule != TextFilterRules2.Contains) { continue; }
                            break;
                        case GridColumn.TypeOfData.Numeric:
                            if(!(filter.Condition.Rule is NumericFilterRules2)) { continue; }
                            if((NumericFilterRules2)filter.Condition.Rule != NumericFilterRules2.Equals) { continue; }
                            break;
                        case GridColumn.TypeOfData.Date:
                            if(!(filter.Condition.Rule is DateTimeFilterRules2)) { continue; }
                            if((DateTimeFilterRules2)filter.Condition.Rule != DateTimeFilterRules2.Equals) { continue; }
                            break;
                    }
                    var fab = Fields.FromKey(filter.ColumnKey);
                    if(fab.FieldTypeEnum == GridColumn.TypeOfField.DocType) {
                        // The field is loaded from the first doc type in docTypes, or as a global
                        // field when there are none; that single field id is then reused in every
                        // doc type clause.
                        DocTypeField field = new DocTypeField();
                        bool success = false;
                        if(docTypes == null || docTypes.Count == 0) {
                            success = field.LoadGlobalField(fab.DocTypeFieldName);
                        }
                        else {
                            success = field.LoadByDocTypeAndName(docTypes[0].Id.Value, fab.DocTypeFieldName);
                        }
                        if(success) {
                            if(fieldValues.ContainsKey(field.Id.Value) == false) {
                                metadataFields.AttachEntity(field);
                                fieldValues.Add(field.Id.Value, filter.Condition.Value.ToString());
                            }
                        }
                    }
                }
            }

            // Extra field values: nullable dates are written as MM/dd/yyyy, string arrays are
            // joined with commas, and anything else is cast to string. A field already set by a
            // grid filter keeps the filter's value.
            if(docTypeFieldNamesAndValues != null) {
                foreach(var entry in docTypeFieldNamesAndValues) {
                    DocTypeField field = new DocTypeField();
                    bool success = false;
                    if(docTypes == null || docTypes.Count == 0) {
                        success = field.LoadGlobalField((string)entry.Key);
                    }
                    else {
                        success = field.LoadByDocTypeAndName(docTypes[0].Id.Value, (string)entry.Key);
                    }
                    if(success) {
                        if(fieldValues.ContainsKey(field.Id.Value) == false) {
                            metadataFields.AttachEntity(field);
                            if(entry.Value is DateTime?) {
                                var dateValue = (DateTime?)entry.Value;
                                fieldValues.Add(field.Id.Value, dateValue.Value.ToString("MM/dd/yyyy"));
                            }
                            else if(entry.Value is string[]) {
                                fieldValues.Add(field.Id.Value, string.Join(",", (string[])entry.Value));
                            }
                            else {
                                fieldValues.Add(field.Id.Value, (string)entry.Value);
                            }
                        }
                    }
                }
            }

            // Without doc types the fields form one AND group. For fields A=1 and B=2 the text
            // after the closing step below is ((A contains (1)) and (B contains (2))), with A and
            // B hex-encoded. Fields with blank values are skipped.
            if(docTypes == null || docTypes.Count == 0) {
                var fieldCount = 0;
                foreach(DocTypeField field in metadataFields) {
                    var fieldValue = fieldValues[field.Id.Value];
                    if(fieldValue == null || fieldValue.Length < 1) {
                        continue;
                    }

                    if(fieldCount > 0) {
                        booleanConditions += ") and ";
                        booleanConditionsForLogging += ") and ";
                    }
                    else {
                        // Assigns rather than appends; booleanConditions is still empty for the
                        // first field.
                        booleanConditions = "(";
                        booleanConditionsForLogging += "(";
                    }

                    // Choice-list fields get a trailing * when requested, so abc matches abc and
                    // any word beginning with it.
                    if((field.UseEntryList.Value && appendWildcardToChoiceLists) && (fieldValue.EndsWith("*") == false)) {
                        //append a wildcard only on the end, not the start or middle
                        fieldValue = fieldValue + "*";
                    }
                    booleanConditions += string.Format("({0} contains ({1})", DocumentField.NameToLowerToHex(field.Name), fieldValue);
                    booleanConditionsForLogging += string.Format("({0} contains ({1})", field.Name, fieldValue);
                    fieldCount++;
                }
                if(fieldCount > 0) {
                    booleanConditions += ")";
                    booleanConditionsForLogging += ")";
                }

                // A boolean text query is ANDed onto the field group, or opened as its own group
                // when there are no fields; the matching ) comes from the closing step after the
                // branches.
                if(isBooleanSearch && !string.IsNullOrEmpty(fullTextSearchQuery)) {
                    if(!string.IsNullOrEmpty(booleanConditions)) {
                        booleanConditions += string.Format(" and {0}", fullTextSearchQuery);
                        booleanConditionsForLogging += string.Format(" and {0}", fullTextSearchQuery);
                    }
                    else {
                        booleanConditions += string.Format("({0}", fullTextSearchQuery);
                        booleanConditionsForLogging += string.Format("({0}", fullTextSearchQuery);
                    }
                }
            }
            else {
                // With doc types, each gets a clause matching its id and, if any fields apply, an
                // AND group of them; clauses are joined with OR. For one doc type and no fields
                // the final text is ((X contains (id))), where X is the hex name of
                // AdmCCDocTypeId.
                var docTypeCount = 0;

                foreach(DocType docType in docTypes) {
                    if(docTypeCount > 0) {
                        booleanConditions += ") or ";
                        booleanConditionsForLogging += ") or ";
                    }
                    // The doc type id is written in N format, 32 hex digits without hyphens.
                    booleanConditions += string.Format("(({0} contains ({1})", DocumentField.NameToLowerToHex("AdmCCDocTypeId"), docType.Id.Value.ToString("N"));
                    booleanConditionsForLogging += string.Format("((Document Type contains ({0})", docType.Name);

                    docTypeCount++;
                    var fieldCount = 0;

                    foreach(DocTypeField field in metadataFields) {
                        var fieldValue = fieldValues[field.Id.Value];
                        if(fieldValue == null || fieldValue.Length < 1) {
                            continue;
                        }

                        if(fieldCount > 0) {
                            booleanConditions += " and ";
                            booleanConditionsForLogging += " and ";
                        }
                        else {
                            booleanConditions += " and (";
                            booleanConditionsForLogging += " and (";
                        }

                        if((field.UseEntryList.Value && appendWildcardToChoiceLists) && (fieldValue.EndsWith("*") == false)) {
                            //append a wildcard only on the end, not the start or middle
                            fieldValue = fieldValue + "*";
                        }

                        booleanConditions += string.Format("({0} contains ({1}))", DocumentField.NameToLowerToHex(field.Name), fieldValue);
                        booleanConditionsForLogging += string.Format("({0} contains ({1}))", field.Name, fieldValue);
                        fieldCount++;
                    }
                    if(fieldCount > 0) {
                        booleanConditions += ")";
                        booleanConditionsForLogging += ")";
                    }

                    // A boolean text query is repeated inside each doc type clause, so it applies
                    // to every branch of the OR.
                    if(isBooleanSearch) {
                        booleanConditions += string.Format(") and {0}", fullTextSearchQuery);
                        booleanConditionsForLogging += string.Format(") and {0}", fullTextSearchQuery);
                    }
                    else {
                        booleanConditions += ")";
                        booleanConditionsForLogging += ")";
                    }
                }
            }

            // With neither text nor conditions the query becomes xlastword; otherwise the last
            // open group is closed here, which each branch above leaves open.
            if(string.IsNullOrEmpty(fullTextSearchQuery) && string.IsNullOrEmpty(booleanConditions)) {
                fullTextSearchQuery = "xlastword";
            }
            else if(!string.IsNullOrEmpty(booleanConditions)) {
                booleanConditions += ")";
                booleanConditionsForLogging += ")";
            }

            // A boolean text query with no conditions moves into the returned conditions, and
            // fullTextSearchQuery comes back empty.
            if(Engine.IsBooleanSearch(fullTextSearchQuery) && string.IsNullOrEmpty(booleanConditions)) { //only munge txt if no criteria provided
                booleanConditions = fullTextSearchQuery;
                booleanConditionsForLogging = fullTextSearchQuery;
                fullTextSearchQuery = string.Empty;
            }

            return booleanConditions;
        }

        /// <summary>
        /// Static form taking field ids with values instead of grid filters. The text is first
        /// passed through DtSearchQueryPolicy.Prepare, values are normalized, and fields are keyed
        /// by name case-insensitively, so two ids with the same field name keep the first value.
        /// The output has the same shape as GetDtSearchBooleanConditionsFromDocTypes.
        /// </summary>
        public static string BuildDtSearchBooleanConditions(ref string fullTextSearchQuery,
            List<Guid> docTypeIds, Dictionary<Guid, string> fieldConditions,
            bool appendWildcardToChoiceLists, out string booleanConditionsForLogging) {
            string booleanConditions = string.Empty;
            booleanConditionsForLogging = string.Empty;

            if(string.IsNullOrWhiteSpace(fullTextSearchQuery) == false) {
                fullTextSearchQuery = DtSearchQueryPolicy.Prepare(fullTextSearchQuery, false);
            }

            // IsBooleanSearch receives an empty string in place of a null query.
            bool isBooleanSearch = Engine.IsBooleanSearch(fullTextSearchQuery ?? "");
            var normalizedFieldValues = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);

            if(fieldConditions != null) {
                foreach(var entry in fieldConditions) {
                    if(string.IsNullOrEmpty(entry.Value) == false) {
                        var field = new DocTypeField();
                        // Ids that do not load, and blank values, are dropped before any clause is
                        // built.
                        if(field.LoadByPrimaryKey(entry.Key) && normalizedFieldValues.ContainsKey(field.Name) == false) {
                            normalizedFieldValues.Add(field.Name, DtSearchQueryPolicy.NormalizeFieldValue(entry.Value));
                        }
                    }
                }
            }

            // Without doc types each name is looked up as a global field only to learn whether it
            // is a choice list; a name that is not a global field is still used, just without the
            // wildcard.
            if(docTypeIds == null || docTypeIds.Count == 0) {
                var fieldCount = 0;

                foreach(var fieldEntry in normalizedFieldValues) {
                    var fieldName = fieldEntry.Key;
                    var fieldValue = fieldEntry.Value;
                    if(string.IsNullOrEmpty(fieldValue)) {
                        continue;
                    }

                    var field = new DocTypeField();
                    bool isEntryListField = false;
                    if(field.LoadGlobalField(fieldName)) {
                        isEntryListField = field.UseEntryList.HasValue && field.UseEntryList.Value;
                    }

                    if(fieldCount > 0) {
                        booleanConditions += ") and ";
                        booleanConditionsForLogging += ") and ";
                    }
                    else {
                        booleanConditions = "(";
                        booleanConditionsForLogging += "(";
                    }

                    if(isEntryListField && appendWildcardToChoiceLists && fieldValue.EndsWith("*") == false) {
                        fieldValue += "*";
                    }

                    booleanConditions += string.Format("({0} contains ({1})", DocumentField.NameToLowerToHex(fieldName), fieldValue);
                    booleanConditionsForLogging += string.Format("({0} contains ({1})", fieldName, fieldValue);
                    fieldCount++;
                }

                if(fieldCount > 0) {
                    booleanConditions += ")";
                    booleanConditionsForLogging += ")";
                }

                if(isBooleanSearch && !string.IsNullOrEmpty(fullTextSearchQuery)) {
                    if(!string.IsNullOrEmpty(booleanConditions)) {
                        booleanConditions += " and ";
                        booleanConditionsForLogging += " and ";
                    }
                    else {
                        booleanConditions = "(";
                        booleanConditionsForLogging += "(";
                    }
                    booleanConditions += fullTextSearchQuery;
                    booleanConditionsForLogging += fullTextSearchQuery;
                }
            }
            else {
                var docTypeCount = 0;

                // Doc type ids that fail to load are skipped entirely, and a field name is
                // included only where it exists on that doc type.
                foreach(var docTypeId in docTypeIds) {
                    var docType = new DocType();
                    if(docType.LoadByPrimaryKey(docTypeId)) {
                        if(docTypeCount > 0) {
                            booleanConditions += ") or ";
                            booleanConditionsForLogging += ") or ";
                        }
                        booleanConditions += string.Format("(({0} contains ({1})", DocumentField.NameToLowerToHex("AdmCCDocTypeId"), docTypeId.ToString("N"));
                        booleanConditionsForLogging += string.Format("((Document Type contains ({0})", docType.Name);

                        docTypeCount++;
                        var fieldCount = 0;

                        foreach(var fieldEntry in normalizedFieldValues) {
                            var fieldName = fieldEntry.Key;
                            var fieldValue = fieldEntry.Value;
                            if(string.IsNullOrEmpty(fieldValue)) {
                                continue;
                            }

                            var field = new DocTypeField();
                            if(field.LoadByDocTypeAndName(docTypeId, fieldName) == false) {
                                continue;
                            }

                            if(fieldCount > 0) {
                                booleanConditions += " and ";
                                booleanConditionsForLogging += " and ";
                            }
                            else {
                                booleanConditions += " and (";
                                booleanConditionsForLogging += " and (";
                            }

                            if((field.UseEntryList.HasValue && field.UseEntryList.Value) && appendWildcardToChoiceLists && fieldValue.EndsWith("*") == false) {
                                fieldValue += "*";
                            }

                            booleanConditions += string.Format("({0} contains ({1}))", DocumentField.NameToLowerToHex(field.Name), fieldValue);
                            booleanConditionsForLogging += string.Format("({0} contains ({1}))", field.Name, fieldValue);
                            fieldCount++;
                        }

                        if(fieldCount > 0) {
                            booleanConditions += ")";
                            booleanConditionsForLogging += ")";
                        }

                        if(isBooleanSearch) {
                            booleanConditions += string.Format(") and {0}", fullTextSearchQuery);
                            booleanConditionsForLogging += string.Format(") and {0}", fullTextSearchQuery);
                        }
                        else {
                            booleanConditions += ")";
                            booleanConditionsForLogging += ")";
                        }
                    }
                }
            }

            // Same closing rules as the instance builder: xlastword when everything is empty,
            // otherwise one ) to close the last group.
            if(string.IsNullOrEmpty(fullTextSearchQuery) && string.IsNullOrEmpty(booleanConditions)) {
                fullTextSearchQuery = "xlastword";
            }
            else if(!string.IsNullOrEmpty(booleanConditions)) {
                booleanConditions += ")";
                booleanConditionsForLogging += ")";
            }

            if(Engine.IsBooleanSearch(fullTextSearchQuery ?? "") && string.IsNullOrEmpty(booleanConditions)) {
                booleanConditions = fullTextSearchQuery;
                booleanConditionsForLogging = fullTextSearchQuery;
                fullTextSearchQuery = string.Empty;
            }

            return booleanConditions;
        }

        public CatalogCollection GetAllCatalogsByUserPermission() {
            var fs = new Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.FolderSettings();
            CatalogCollection cc = new CatalogCollection();
            cc.LoadCatalogsByMembershipAndOptionalPermission(_currentUser, "AllowDocSearch", fs.CheckCreatedByWhenLoadingCatalogList);
            return cc;
        }

        public DocTypeCollection GetAllDocTypesByCatalogsAndUserPermission(List<Guid> filteredCatalogIds) {
            var docTypes = new DocTypeCollection();
            if(filteredCatalogIds == null || filteredCatalogIds.Count == 0) {
                return docTypes;
            }

            var fs = new Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.FolderSettings();
            docTypes.LoadByCatalogAndSpecifiedPermission(filteredCatalogIds.ToArray(), _currentUser, "AllowDocSearch", new Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.FolderSettings().CheckCreatedByWhenLoadingCatalogList);
            return docTypes;
        }

        /// <summary>
        /// For a hit inside a .zip, .mdb or .dbf container, recognised by the extension followed by
        /// &gt; in Filename, returns Location up to and including the last occurrence of that
        /// extension, so the hit maps to the container path. The 4 is the length of the extension
        /// with its dot. Other hits return Filename unchanged.
        /// </summary>
        public static string GetFileNameFromDtSearchResult(dtSearch.Engine.SearchResultsItem currentItem) {
            var filename = currentItem.Filename;
            if(filename.Contains(".zip>")) {
                return currentItem.Location.Substring(0, 4 + currentItem.Location.LastIndexOf(".zip"));
            }
            else if(filename.Contains(".mdb>")) {
                return currentItem.Location.Substring(0, 4 + currentItem.Location.LastIndexOf(".mdb"));
            }
            else if(filename.Contains(".dbf>")) {
                return currentItem.Location.Substring(0, 4 + currentItem.Location.LastIndexOf(".dbf"));
            }
            else
                return filename;
        }

        /// <summary>
        /// A field condition after its id has been resolved to a field name and its operator and
        /// value normalized.
        /// </summary>
        private class ResolvedFieldCondition {
            public string FieldName { get; set; }
            public string Operator { get; set; }
            public string Value { get; set; }
        }

        /// <summary>
        /// Runs the operator-aware builder without a work budget, so fields and doc types are
        /// loaded one at a time with their own queries.
        /// </summary>
        public static string BuildDtSearchBooleanConditions(ref string fullTextSearchQuery,
            List<Guid> docTypeIds, List<FieldSearchConditionInfo> fieldConditions,
            bool appendWildcardToChoiceLists, out string booleanConditionsForLogging) {
            return BuildDtSearchBooleanConditions(ref fullTextSearchQuery, docTypeIds, fieldConditions,
                appendWildcardToChoiceLists, out booleanConditionsForLogging, (SearchWorkBudget)null);
        }

        /// <summary>
        /// Operator-aware builder: each condition goes through BuildFieldConditionExpression, so
        /// equals, ranges and isempty are honoured. With a workBudget it throws if already expired,
        /// loads fields in batches of 1000 ids and uses budget-aware lookups with its timeout and
        /// token; without one it falls back to per-entity loads. Each group is closed where it
        /// opens, so no trailing ) is added at the end.
        /// </summary>
        public static string BuildDtSearchBooleanConditions(ref string fullTextSearchQuery,
            List<Guid> docTypeIds, List<FieldSearchConditionInfo> fieldConditions,
            bool appendWildcardToChoiceLists, out string booleanConditionsForLogging,
            SearchWorkBudget workBudget) {
            // Checked once on entry; later loads receive the budget's timeout and token instead.
            if(workBudget != null) {
                workBudget.ThrowIfExpired();
            }

            string booleanConditions = string.Empty;
            booleanConditionsForLogging = string.Empty;

            if(string.IsNullOrWhiteSpace(fullTextSearchQuery) == false) {
                fullTextSearchQuery = DtSearchQueryPolicy.Prepare(fullTextSearchQuery, false);
            }

            bool isBooleanSearch = Engine.IsBooleanSearch(fullTextSearchQuery ?? "");
            var resolvedFieldConditions = new List<ResolvedFieldCondition>();

            var fieldIds = (fieldConditions ?? new List<FieldSearchConditionInfo>())
                .Where(c => c != null)
                .Select(c => c.FieldId)
                .ToList();
            // Batch lookup only when a budget is present; otherwise fieldsById stays null and each
            // condition loads its field by primary key.
            var fieldsById = workBudget == null
                ? null
                : DocTypeFieldCollection.LoadByIdsBatch(fieldIds, 1000, workBudget.GetTimeoutSeconds(), workBudget.Token);

            // Conditions that are null or whose field cannot be found are dropped; duplicate
            // conditions are kept, unlike the dictionary-based overload.
            if(fieldConditions != null) {
                foreach(var condition in fieldConditions) {
                    if(condition == null) {
                        continue;
                    }

                    DocTypeField field;
                    if(fieldsById != null) {
                        if(fieldsById.TryGetValue(condition.FieldId, out field) == false) {
                            continue;
                        }
                    }
                    else {
                        field = new DocTypeField();
                        if(field.LoadByPrimaryKey(condition.FieldId) == false) {
                            continue;
                        }
                    }

                    // The field name, not the id, is kept because each later lookup resolves the
                    // name again, globally or per doc type.
                    resolvedFieldConditions.Add(new ResolvedFieldCondition {
                        FieldName = field.Name,
                        Operator = NormalizeOperator(condition.Operator),
                        Value = DtSearchQueryPolicy.NormalizeFieldValue(condition.Value)
                    });
                }
            }

            if(docTypeIds == null || docTypeIds.Count == 0) {
                var fieldCount = 0;
                var booleanConditionsBuilder = new StringBuilder();
                var logConditionsBuilder = new StringBuilder();

                // No doc types: each condition is resolved as a global field (doc type null in the
                // budget lookup), and the resulting terms form one AND group. For Color equals red
                // car this gives ((C contains ("red car"))), with C the hex name.
                foreach(var condition in resolvedFieldConditions) {
                    var field = workBudget == null
                        ? new DocTypeField()
                        : DocTypeFieldCollection.LoadSearchFieldByName(null, condition.FieldName,
                            workBudget.GetTimeoutSeconds(), workBudget.Token);
                    // Without a budget the global load decides whether the condition is used; with
                    // a budget a non-null lookup result is enough.
                    if(field != null && (workBudget != null || field.LoadGlobalField(condition.FieldName))) {
                        var isChoiceList = workBudget == null
                            ? (field.UseEntryList.HasValue && field.UseEntryList.Value)
                            : field.UsesEntryListForSearch(workBudget.GetTimeoutSeconds(), workBudget.Token);
                        string logExpression;
                        var dtSearchExpression = BuildFieldConditionExpression(
                            DocumentField.NameToLowerToHex(field.Name),
                            field.Name,
                            condition.Operator,
                            condition.Value,
                            isChoiceList,
                            appendWildcardToChoiceLists,
                            out logExpression);
                        if(string.IsNullOrEmpty(dtSearchExpression)) continue;

                        if(fieldCount > 0) {
                            booleanConditionsBuilder.Append(" and ");
                            logConditionsBuilder.Append(" and ");
                        }
                        else {
                            booleanConditionsBuilder.Append("(");
                            logConditionsBuilder.Append("(");
                        }

                        booleanConditionsBuilder.Append(dtSearchExpression);
                        logConditionsBuilder.Append(logExpression);
                        fieldCount++;
                    }
                }

                if(fieldCount > 0) {
                    booleanConditionsBuilder.Append(")");
                    logConditionsBuilder.Append(")");
                }

                // A boolean text query is ANDed after the group, or stands alone in parentheses
                // when no field term was produced.
                if(isBooleanSearch && !string.IsNullOrEmpty(fullTextSearchQuery)) {
                    if(fieldCount > 0) {
                        booleanConditionsBuilder.Append(" and ").Append(fullTextSearchQuery);
                        logConditionsBuilder.Append(" and ").Append(fullTextSearchQuery);
                    }
                    else {
                        booleanConditionsBuilder.Append("(").Append(fullTextSearchQuery).Append(")");
                        logConditionsBuilder.Append("(").Append(fullTextSearchQuery).Append(")");
                    }
                }

                booleanConditions = booleanConditionsBuilder.ToString();
                booleanConditionsForLogging = logConditionsBuilder.ToString();
            }
            else {
                var docTypeCount = 0;
                var booleanConditionsBuilder = new StringBuilder();
                var logConditionsBuilder = new StringBuilder();

                // Each loaded doc type yields a clause of the form ((D contains (id)) and (terms)
                // and query), where the terms and query parts appear only when present; clauses
                // are joined by OR, and doc types that cannot be loaded are skipped without adding
                // an OR.
                foreach(var docTypeId in docTypeIds) {
                    var docType = workBudget == null
                        ? new DocType()
                        : DocTypeCollection.LoadSearchTypeById(docTypeId,
                            workBudget.GetTimeoutSeconds(), workBudget.Token);
                    if(docType != null && (workBudget != null || docType.LoadByPrimaryKey(docTypeId))) {
                        if(docTypeCount > 0) {
                            booleanConditionsBuilder.Append(" or ");
                            logConditionsBuilder.Append(" or ");
                        }

                        var docTypeClause = new StringBuilder();
                        var docTypeLog = new StringBuilder();
                        docTypeClause.Append("((")
                            .Append(DocumentField.NameToLowerToHex("AdmCCDocTypeId"))
                            .Append(" contains (").Append(docTypeId.ToString("N")).Append("))");
                        docTypeLog.Append("((Document Type contains (")
                            .Append(docType.Name).Append("))");

                        var fieldCount = 0;

                        // A condition whose field is not defined on this doc type is skipped for
                        // this doc type only.
                        foreach(var condition in resolvedFieldConditions) {
                            var field = workBudget == null
                                ? new DocTypeField()
                                : DocTypeFieldCollection.LoadSearchFieldByName(docTypeId, condition.FieldName,
                                    workBudget.GetTimeoutSeconds(), workBudget.Token);
                            if(field == null) {
                                continue;
                            }
                            if(workBudget == null && field.LoadByDocTypeAndName(docTypeId, condition.FieldName) == false) {
                                continue;
                            }

                            var isChoiceList = workBudget == null
                                ? (field.UseEntryList.HasValue && field.UseEntryList.Value)
                                : field.UsesEntryListForSearch(workBudget.GetTimeoutSeconds(), workBudget.Token);
                            string logExpression;
                            var dtSearchExpression = BuildFieldConditionExpression(
                                DocumentField.NameToLowerToHex(field.Name),
                                field.Name,
                                condition.Operator,
                                condition.Value,
                                isChoiceList,
                                appendWildcardToChoiceLists,
                                out logExpression);
                            if(string.IsNullOrEmpty(dtSearchExpression)) continue;

                            // The first term opens the field group with " and (" after the doc
                            // type match; later terms join with " and ".
                            if(fieldCount == 0) {
                                docTypeClause.Append(" and (");
                                docTypeLog.Append(" and (");
                            }
                            else {
                                docTypeClause.Append(" and ");
                                docTypeLog.Append(" and ");
                            }

                            docTypeClause.Append(dtSearchExpression);
                            docTypeLog.Append(logExpression);
                            fieldCount++;
                        }

                        if(fieldCount > 0) {
                            docTypeClause.Append(")");
                            docTypeLog.Append(")");
                        }

                        // The boolean text query is placed inside each doc type clause, so it
                        // applies to every branch of the OR.
                        if(isBooleanSearch && !string.IsNullOrEmpty(fullTextSearchQuery)) {
                            docTypeClause.Append(" and ").Append(fullTextSearchQuery);
                            docTypeLog.Append(" and ").Append(fullTextSearchQuery);
                        }

                        docTypeClause.Append(")");
                        docTypeLog.Append(")");

                        booleanConditionsBuilder.Append(docTypeClause);
                        logConditionsBuilder.Append(docTypeLog);
                        docTypeCount++;
                    }
                }

                booleanConditions = booleanConditionsBuilder.ToString();
                booleanConditionsForLogging = logConditionsBuilder.ToString();
            }

            // Same fallbacks as the other builders, but with no extra closing ), since every group
            // here is already closed.
            if(string.IsNullOrEmpty(fullTextSearchQuery) && string.IsNullOrEmpty(booleanConditions)) {
                fullTextSearchQuery = "xlastword";
            }
            if(Engine.IsBooleanSearch(fullTextSearchQuery ?? "") && string.IsNullOrEmpty(booleanConditions)) {
                booleanConditions = fullTextSearchQuery;
                booleanConditionsForLogging = fullTextSearchQuery;
                fullTextSearchQuery = string.Empty;
            }

            return booleanConditions;
        }
    }
}
