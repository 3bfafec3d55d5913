/*
 * Runs a field-only document search from criteria held in session state and turns each page of
 * results into content cards. The constructor copies the selected catalogs, doc types, field
 * values and system field values out of session into fields. The count and page methods pass those
 * same fields, plus several settings objects, to the DocumentSCollection field-only search calls.
 * GetDocTypesInDataset reads session directly and falls back from selected doc types to selected
 * catalogs to every catalog the user may search. Page loading batch-loads documents, versions,
 * files and thumbnail paths before building one card per result row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess
{
    /// <summary>
    /// Field-only search variant of the document card data source; the base constructor receives
    /// the FieldOnlySearch grid type and no document filter values.
    /// </summary>
    public class ContentCardCollectionFieldOnlySearchDataSource : Base.ContentCardCollectionDocumentDataSource
    {
        /// <summary>
        /// Settings objects are created once per instance and read by both GetTotalFiles and
        /// GetContentCardsByPage, so both calls see the same flags.
        /// </summary>
        private ApprovalProcessSettings _apSettings = new ApprovalProcessSettings();
        private WorkQueueSettings _wqSettings = new WorkQueueSettings();
        private SearchSettings _searchSettings = new SearchSettings();
        private FolderSettings _folderSettings = new FolderSettings();
        private DocPropsSettings _docPropSettings = new DocPropsSettings();
        /// <summary>
        /// Search criteria start empty, so the queries get empty collections for any criterion that
        /// session does not supply.
        /// </summary>
        private List<Guid> _catalogIds = new List<Guid>();
        private List<Guid> _docTypeIds = new List<Guid>();
        private Dictionary<string, object> _docTypeFieldNamesAndValues = new Dictionary<string, object>();
        private Dictionary<string, object> _secondaryDocTypeFieldNamesAndValues = new Dictionary<string, object>();
        private Dictionary<string, string> _systemFieldKeysAndValues = new Dictionary<string, string>();

        public ContentCardCollectionFieldOnlySearchDataSource(Page page, User currentUser, Guid? documentId, System.Web.SessionState.HttpSessionState sessionState) 
            : base(page, currentUser, documentId, null, sessionState, BusinessObjects.GridColumn.TypeOfGrid.FieldOnlySearch, null, null)
        {
            // Each session key is checked on its own; a missing key leaves that criterion at its
            // empty default while the others are still copied.
            if (sessionState[WebSessionKeys.WebSession_SearchResults_SelectedCatalogIds] != null)
            {
                this._catalogIds = sessionState[WebSessionKeys.WebSession_SearchResults_SelectedCatalogIds] as System.Collections.Generic.List<Guid>;
            }
            
            if (sessionState[WebSessionKeys.WebSession_SearchResults_SelectedDocTypeIds] != null)
            {
                this._docTypeIds = sessionState[WebSessionKeys.WebSession_SearchResults_SelectedDocTypeIds] as System.Collections.Generic.List<Guid>;
            }

            if (sessionState[WebSessionKeys.WebSession_SearchResults_SelectedDocTypeFieldNamesAndValues] != null)
            {
                this._docTypeFieldNamesAndValues = sessionState[WebSessionKeys.WebSession_SearchResults_SelectedDocTypeFieldNamesAndValues] as System.Collections.Generic.Dictionary<string, object>;
            }

            if (sessionState[WebSessionKeys.WebSession_SearchResults_SelectedSecondaryDocTypeFieldNamesAndValues] != null)
            {
                this._secondaryDocTypeFieldNamesAndValues = sessionState[WebSessionKeys.WebSession_SearchResults_SelectedSecondaryDocTypeFieldNamesAndValues] as System.Collections.Generic.Dictionary<string, object>;
            }

            if (sessionState[WebSessionKeys.WebSession_SearchResults_SelectedSystemFieldKeysAndValues] != null)
            {
                this._systemFieldKeysAndValues = sessionState[WebSessionKeys.WebSession_SearchResults_SelectedSystemFieldKeysAndValues] as System.Collections.Generic.Dictionary<string, string>;
            }
        }

        /// <summary>
        /// Reads the doc type and catalog selections from session rather than from the cached
        /// fields, and builds the set from the first source that yields anything.
        /// </summary>
        public override DocTypeCollection GetDocTypesInDataset(BusinessObjects.ColumnFilters2 filters)
        {
            DocTypeCollection docTypes = new DocTypeCollection();

            if (this._sessionState[WebSessionKeys.WebSession_SearchResults_SelectedDocTypeIds] != null)
            {
                System.Collections.Generic.List<Guid> selectedDocTypes = (System.Collections.Generic.List<Guid>)this._sessionState[WebSessionKeys.WebSession_SearchResults_SelectedDocTypeIds];

                // Ids that fail LoadByPrimaryKey are skipped, so with session ids [A, B] where
                // only B exists, the result holds just B.
                foreach (var docTypeId in selectedDocTypes)
                {
                    DocType addDocType = new DocType();
                    if (addDocType.LoadByPrimaryKey(docTypeId))
                    {
                        docTypes.AttachEntity(addDocType);
                    }
                }
            }

            // A zero count covers both an absent selection and a selection whose ids all failed to
            // load; either case moves on to catalogs.
            if (docTypes.Count == 0)
            {
                // A null list and an empty list both send control to the all-catalogs branch
                // below.
                if (this._sessionState[WebSessionKeys.WebSession_SearchResults_SelectedCatalogIds] != null && ((System.Collections.Generic.List<Guid>)this._sessionState[WebSessionKeys.WebSession_SearchResults_SelectedCatalogIds]).Count > 0)
                {
                    List<Guid> selectedCatalogs = (List<Guid>)this._sessionState[WebSessionKeys.WebSession_SearchResults_SelectedCatalogIds];
                    foreach (var catalogId in selectedCatalogs)
                    {
                        Catalog c = new Catalog();
                        if (c.LoadByPrimaryKey(catalogId))
                        {
                            // Every doc type of every loaded catalog is attached; catalogs whose
                            // key does not load add nothing.
                            foreach (var dt in c.DocTypeCollectionByCatalogId)
                            {
                                docTypes.AttachEntity(dt);
                            }
                        }
                    }
                }
                else
                {
                    // With no catalog selection, the doc types come from all catalogs the user can
                    // search, using the same lookup as the static helper at the end of this class.
                    var catalogs = GetAllCatalogsForFieldOnlySearch(this._currentUser);

                    foreach (var c in catalogs)
                    {
                        foreach (var dt in c.DocTypeCollectionByCatalogId)
                        {
                            docTypes.AttachEntity(dt);
                        }
                    }
                }
            }

            return docTypes;
        }

        /// <summary>
        /// The count is computed once per instance and stored in TotalFilesCached; later calls
        /// return the stored value without querying again.
        /// </summary>
        public override int GetTotalFiles()
        {
            if (this.TotalFilesCached == null)
            {
                // Arguments mirror the paged load except for paging and sort. The limiting field
                // id is passed only when EnableFieldForLimitingPermissions is set, otherwise null,
                // together with the user's own limiting field values.
                this.TotalFilesCached = DocumentSCollection.GetCountForFieldOnlySearchByUser(
                    this._currentUser.Id.Value, 
                    this._docTypeFieldNamesAndValues, 
                    this._secondaryDocTypeFieldNamesAndValues, 
                    this._systemFieldKeysAndValues, 
                    this._catalogIds, 
                    this._docTypeIds,
                    this._wqSettings.HideFromSystem, 
                    this._apSettings.HideFromSystem, 
                    this._folderSettings.CheckCreatedByWhenLoadingCatalogList, 
                    this._searchSettings.UseExactMatchWithFieldOnlySearch, 
                    this._searchSettings.UseWholeWordMatchWithFieldOnlySearch, 
                    this._searchSettings.IgnoreBooleanKeywordsWithFieldOnlySearch,
                    this._docPropSettings.EnableFieldForLimitingPermissions ? this._docPropSettings.GlobalDocTypeFieldIdForLimitingPermissions : null,
                    this._currentUser.UserDocTypePermissionLimitingFieldValueCollectionByUserId.Select(fv => fv.FieldValue).ToArray(), 
                    this._filters,
                    this.Fields);
            }

            return this.TotalFilesCached.Value;
        }

        /// <summary>
        /// pageNumber is zero-based, since 1 + pageNumber goes to the paged load.
        /// distinctThumbnailPathsFromDataset is passed by ref and grows across calls so identical
        /// thumbnail paths share one id.
        /// </summary>
        public override List<ContentCard> GetContentCardsByPage(int pageNumber, int pageSize, ref Dictionary<Guid, string> distinctThumbnailPathsFromDataset)
        {
            List<ContentCard> cards = new List<ContentCard>();

            // The collection's Query columns passed at the end of the call choose which columns
            // the search returns per row.
            DocumentSCollection c = new DocumentSCollection();
            try
            {
                c.LoadForFieldOnlySearchByUserPaged(
                    this._currentUser.Id.Value, 
                    this._docTypeFieldNamesAndValues, 
                    this._secondaryDocTypeFieldNamesAndValues, 
                    this._systemFieldKeysAndValues, 
                    this._catalogIds, 
                    this._docTypeIds,
                    1 + pageNumber,
                    pageSize,
                    this._dataOrder.FieldDataType,
                    this._dataOrder.DataTable,
                    this._dataOrder.DataColumn,
                    this._dataOrder.Custom,
                    this._dataOrder.Descending,
                    this._wqSettings.HideFromSystem,
                    this._apSettings.HideFromSystem,
                    this._folderSettings.CheckCreatedByWhenLoadingCatalogList,
                    this._searchSettings.UseExactMatchWithFieldOnlySearch,
                    this._searchSettings.UseWholeWordMatchWithFieldOnlySearch,
                    this._searchSettings.IgnoreBooleanKeywordsWithFieldOnlySearch,
                    this._docPropSettings.EnableFieldForLimitingPermissions ? this._docPropSettings.GlobalDocTypeFieldIdForLimitingPermissions : null,
                    this._currentUser.UserDocTypePermissionLimitingFieldValueCollectionByUserId.Select(fv => fv.FieldValue).ToArray(),
                    this._filters,
                    this.Fields,
                    null,
                    c.Query.DocumentId, c.Query.DocTypeId, c.Query.CurrentBaseName,
                    c.Query.CurrentDocumentVersionId,
                    c.Query.CatalogName, c.Query.DocTypeName);
            }
            catch (Exception ex)
            {
                // Every failure is logged first. The exception and then each inner exception is
                // checked for "deadlock", case-insensitively through ToLower.
                LogHelper.Log(ex, "Search");
                Exception checkEx = ex;
                bool deadlockFound = false;
                while (checkEx != null)
                {
                    if (checkEx.Message.ToLower().Contains("deadlock"))
                    {
                        // On a deadlock the same query runs once more inside the catch block, so
                        // an exception from this retry propagates without another attempt.
                        deadlockFound = true;
                        // Try once more
                        c.LoadForFieldOnlySearchByUserPaged(
                            this._currentUser.Id.Value,
                            this._docTypeFieldNamesAndValues,
                            this._secondaryDocTypeFieldNamesAndValues,
                            this._systemFieldKeysAndValues,
                            this._catalogIds,
                            this._docTypeIds,
                            1 + pageNumber,
                            pageSize,
                            this._dataOrder.FieldDataType,
                            this._dataOrder.DataTable,
                            this._dataOrder.DataColumn,
                            this._dataOrder.Custom,
                            this._dataOrder.Descending,
                            this._wqSettings.HideFromSystem,
                            this._apSettings.HideFromSystem,
                            this._folderSettings.CheckCreatedByWhenLoadingCatalogList,
                            this._searchSettings.UseExactMatchWithFieldOnlySearch,
                            this._searchSettings.UseWholeWordMatchWithFieldOnlySearch,
                            this._searchSettings.IgnoreBooleanKeywordsWithFieldOnlySearch,
                            this._docPropSettings.EnableFieldForLimitingPermissions ? this._docPropSettings.GlobalDocTypeFieldIdForLimitingPermissions : null,
                            this._currentUser.UserDocTypePermissionLimitingFieldValueCollectionByUserId.Select(fv => fv.FieldValue).ToArray(),
                            this._filters,
                            this.Fields,
                            null,
                            c.Query.DocumentId, c.Query.DocTypeId, c.Query.CurrentBaseName,
                            c.Query.CurrentDocumentVersionId,
                            c.Query.CatalogName, c.Query.DocTypeName);
                        // Stops the walk after the first matching level, so deep chains still
                        // cause only one retry.
                        break;
                    }

                    checkEx = checkEx.InnerException;
                }
                if (!deadlockFound)
                {
                    // Errors with no deadlock anywhere in the chain are rethrown after logging.
                    throw ex;
                }
            }

            // Field lookup built from the result rows, reused below for every card's custom column
            // values.
            var docFieldsByNameForSort = ContentCardCollectionSearchDataSource.GetDocumentFieldsByNameForSort(c);

            // Only rows with a DocumentId feed the batch loads; Distinct keeps a document that
            // appears on several rows from being requested twice.
            var docIds = c.Where(x => x.DocumentId.HasValue).Select(x => x.DocumentId.Value).Distinct().ToList();
            var docsById = new Dictionary<Guid, Document>();
            var docVersionsById = new Dictionary<Guid, DocumentVersion>();

            // Batch load Documents and DocumentVersions in chunks of 1000
            for (int skip = 0; skip < docIds.Count; skip += 1000)
            {
                // Ids are fetched in chunks of 1000; for example 2500 ids give batches of 1000,
                // 1000 and 500.
                var batchIds = docIds.Skip(skip).Take(1000).ToList();
                var batchDocs = DocumentCollection.LoadByIdsBatch(batchIds);
                foreach (var batchDoc in batchDocs)
                {
                    // The first document returned for an id wins; later duplicates are ignored.
                    if (batchDoc.Id.HasValue && !docsById.ContainsKey(batchDoc.Id.Value))
                    {
                        docsById[batchDoc.Id.Value] = batchDoc;
                    }
                }
                // Current major versions are keyed by DocumentId, not by version id, so the card
                // loop can look them up by the row's document.
                var batchVersions = DocumentVersionCollection.LoadCurrentMajorsByDocumentIds(batchIds);
                foreach (var batchVersion in batchVersions)
                {
                    if (batchVersion.DocumentId.HasValue && !docVersionsById.ContainsKey(batchVersion.DocumentId.Value))
                    {
                        docVersionsById[batchVersion.DocumentId.Value] = batchVersion;
                    }
                }
            }

            // Doc type map built from the batch-loaded documents, used later for the packet
            // action.
            var docTypesById = PacketList.PacketHelper.BuildDocTypeByIdMap(docsById.Values);

            // Batch load DocumentVersionFiles
            var versionIds = docVersionsById.Values.Where(v => v.Id.HasValue).Select(v => v.Id.Value).ToList();
            // Files are keyed by DocumentVersionId, and only the first file per version is kept.
            var filesByVersionId = new Dictionary<Guid, DocumentVersionFile>();
            // Same 1000-id chunking as the document batches above.
            for (int skip = 0; skip < versionIds.Count; skip += 1000)
            {
                var batch = versionIds.Skip(skip).Take(1000).ToList();
                var files = DocumentVersionFileCollection.LoadByDocumentVersionIdsBatch(batch);
                foreach (var f in files)
                {
                    if (f.DocumentVersionId.HasValue && !filesByVersionId.ContainsKey(f.DocumentVersionId.Value))
                    {
                        filesByVersionId[f.DocumentVersionId.Value] = f;
                    }
                }
            }

            // Hands each batched version its file so later reads of that version's file use the
            // preloaded one.
            foreach (var v in docVersionsById.Values)
            {
                if (v.Id.HasValue && filesByVersionId.TryGetValue(v.Id.Value, out DocumentVersionFile dvf))
                {
                    v.SetPreloadedDocumentVersionFile(dvf);
                }
            }

            // Batch load thumbnail paths (avoids lazy DocumentVersionFile + DocumentVersionThumbnail load per row)
            var thumbPathsByVersionId = DocumentVersionThumbnailCollection.LoadThumbnailPathsByVersionIds(versionIds);

            // Create a content card for each row

            foreach (var doc in c)
            {
                // Each card is a user control instantiated through its wrapper against the current
                // page.
                var card = MaterialDesignUserControlWrapper.GetMaterialDesignUserControlByPageAndWrapperVirtualPath<ContentCard>(this._page, "~/MaterialDesign/UserControlWrappers/ContentCardWrapper.ascx");

                // The card id is derived from the document id, giving the same document the same
                // id on every page.
                card.ID = ComponentHelper.GetContentCardIdForGuid(doc.DocumentId.Value);
                
                // Documents missing from the batch fall back to the row's own UpToDocument.
                if (!docsById.TryGetValue(doc.DocumentId.Value, out Document d))
                {
                    d = doc.UpToDocument;
                }

                DocumentVersion dv;
                string thumbPath;
                // A batched version takes its path from the batch map, and TryGetValue leaves
                // thumbPath null when no path was found. Otherwise the current major version is
                // loaded on its own and its file's thumbnail path is read.
                if (docVersionsById.TryGetValue(doc.DocumentId.Value, out dv))
                {
                    thumbPathsByVersionId.TryGetValue(dv.Id.Value, out thumbPath);
                }
                else
                {
                    dv = d.CurrentVersionMajor;
                    dv.LoadCurrentMajor(d.Id.Value);
                    thumbPath = dv.DocumentVersionFile.DocumentVersionThumbnail.ThumbnailPath;
                }

                // Links the card to the document id before the display fields are filled in.
                ContentItemHelper.AddDocumentIdToContentCardByContentItemId(ref card, doc.DocumentId.Value, d.Id.Value, false);
                card.Info0_PrimaryText = doc.CurrentBaseName;

                // Check if we need to add a new thumbnail or can a reference to an already added one
                Guid thumbnailId = Guid.NewGuid();
                // Reuses the id already assigned to an identical path, a null path included; for
                // example, two documents sharing a path both get the first document's id and the
                // same handler URL.
                if (distinctThumbnailPathsFromDataset.ContainsValue(thumbPath))
                {
                    // ContainsValue and this Where scan every entry, so each lookup costs time in
                    // proportion to the number of paths collected so far.
                    thumbnailId = distinctThumbnailPathsFromDataset.Where(t => t.Value == thumbPath).First().Key;
                }
                else
                {
                    distinctThumbnailPathsFromDataset.Add(thumbnailId, thumbPath);
                }

                // The thumbnail id, not the path, goes into the URL; ToAbsolute resolves the ~
                // against the application root.
                card.ThumbnailLocation = VirtualPathUtility.ToAbsolute(string.Format("~/ThumbnailHandler?id={0}", thumbnailId));
                card.EnableThumbnailOverlay = true;
                // The overlay file type comes from the document's base name, the same text shown
                // as the card's primary text.
                card.SetOverlayFileTypeByFilename(doc.CurrentBaseName);
                card.AllowSelect = true;
                // Secondary text is HTML, putting catalog and doc type on separate lines.
                card.Info0_SecondaryText = doc.CatalogName + "<br />" + doc.DocTypeName;

                // Catalog and doc type are also stored as server-side metadata under the base
                // class's metadata names.
                card.AddServerSideMetadataToCard(new ContentCardMetadata(ServerSideMetadataName_Catalog, doc.CatalogName));
                card.AddServerSideMetadataToCard(new ContentCardMetadata(ServerSideMetadataName_DocType, doc.DocTypeName));

                // One metadata entry per configured field column. The "Document" column reuses the
                // card's primary text; any other column reads its value through the cached getter,
                // and a null result becomes an empty string.
                foreach (var CustomCols in this.Fields.Items)
                {
                    string value = String.Empty;
                    switch (CustomCols.Key)
                    {
                        case "Document":
                            value = card.Info0_PrimaryText;
                            break;
                        default:
                            var val = CustomCols.GetValueByDocumentAndDocumentVersionCached(docFieldsByNameForSort, d, dv, false, true, true
                                , false
                                , this._docPropSettings.DisplayTimeComponentOfDateInDocumentLists
                                );
                            if (val != null)
                            {
                                value = val.ToString();
                            }
                            break;
                    }
                    AddMetadataToCard(CustomCols, value, card);
                }

                // Clicking the card routes to the document detail action for this document within
                // the current content location.
                card.ClientEvents_OnClick = Utility.ActionGenerator.GetActionRouterActionForDocumentDetailAction(this._contentLocation, doc.DocumentId.Value);

                // ---- View History Action ----
                Action.ViewHistoryHelper.AddViewHistoryDynamicActionToCard(card, doc.DocumentId.Value);

                // ---- View Packet Action ----
                DocType dtForPacket = null;
                // The packet action receives a null doc type when the document has no DocTypeId or
                // the id is not in the map.
                if (d.DocTypeId.HasValue) docTypesById.TryGetValue(d.DocTypeId.Value, out dtForPacket);
                PacketList.PacketHelper.AddViewPacketDynamicActionToCard(card, d, dtForPacket);
                
                // ---- Download Action ----
                Action.DownloadHelper.AddDownloadDynamicActionToCard(card, doc.DocumentId.Value);

                // ---- Email Action ----
                Action.EmailHelper.AddEmailDynamicActionToCard(card, doc.DocumentId.Value);

                // ---- Edit Action ----
                Action.EditHelper.AddEditDynamicActionToCard(card, doc.DocumentId.Value);

                // ---- Favorites ----
                Favorites.FavoritesHelper.AddToggleUserDocumentFavoriteStaticActionToCard(card, doc.DocumentId.Value, this._currentUser, doc.DocumentId.Value);

                // Cards are added in result row order, which follows the sort passed to the paged
                // load.
                cards.Add(card);
            }

            return cards;
        }

        /// <summary>
        /// Loads the catalogs where the user has membership and the AllowDocSearch permission,
        /// checking the creator when the folder setting asks for it.
        /// </summary>
        public static CatalogCollection GetAllCatalogsForFieldOnlySearch(User currentUser)
        {
            FolderSettings folderSettings = new FolderSettings();
            CatalogCollection cc = new CatalogCollection();
            bool gotCatalogs = cc.LoadCatalogsByMembershipAndOptionalPermission(currentUser, "AllowDocSearch", folderSettings.CheckCreatedByWhenLoadingCatalogList, new EntitySpaces.Interfaces.esQueryItem[0]);

            // When the load reports no catalogs, a fresh empty collection is returned instead of
            // cc.
            if (!gotCatalogs)
            {
                // No catalogs found
                return new CatalogCollection();
            }
            else
            {
                return cc;
            }
        }
    }
}
