/*
 * Builds the paged content cards for folder browsing. At the root it lists catalog folders only;
 * inside a folder it lists sub-folders first and then the folder's document files on the same run
 * of pages. GetContentCardsByPage is the entry point. When no folder is open it uses
 * AddRootFolderContentCards. Otherwise AddSubFolderContentCards fills the page with folders and
 * reports how many pages of folders exist and how many slots are left, and AddDocumentContentCards
 * fills those slots from a document page number shifted past the folder pages. Folder and file
 * counts are computed once and then cached, and filter and sort changes are saved as grid layouts
 * for the browse path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using Dravobex.ContentCentral.BusinessObjects.Utility;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.Action;
using Dravobex.ContentCentral.WebUI.Favorites;
using Dravobex.ContentCentral.WebUI.FolderBrowser;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;
using Dravobex.ContentCentral.WebUI.PacketList;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess
{
    using Dravobex.ContentCentral.WebUI.Properties;
    /// <summary>
    /// Folder-browser data source. It adds folder cards in front of document cards and uses the
    /// BrowseCatalog grid type for everything it loads and saves.
    /// </summary>
    public class ContentCardCollectionFolderBrowserDataSource : ContentCardCollectionDocumentDataSource
    {
        #region Members

        /// <summary>
        /// Number of visible sub-folders of the open folder, kept so the folder helper query in
        /// GetTotalFolders runs at most once per instance.
        /// </summary>
        int? _folderCount;

        /// <summary>
        /// The settings objects are created once per instance, so every query in this instance sees
        /// the same hide and permission options.
        /// </summary>
        FolderSettings _folderSettings = new FolderSettings();
        DocPropsSettings _docPropSettings = new DocPropsSettings();
        WorkQueueSettings _wqSettings = new WorkQueueSettings();
        ApprovalProcessSettings _apSettings = new ApprovalProcessSettings();

        private Dictionary<Guid, CatalogFolderToCatalogCollection> _foldersToCatalogCache = new Dictionary<Guid, CatalogFolderToCatalogCollection>();

        #endregion

        #region Constructor(s)

        /// <summary>
        /// Hands the encrypted folder info and the BrowseCatalog grid type to the base class, with
        /// null for the two arguments this data source does not supply.
        /// </summary>
        public ContentCardCollectionFolderBrowserDataSource(Page page, User currentUser, Guid? documentId, string encryptedFolderInfo, System.Web.SessionState.HttpSessionState sessionState)
            : base(page, currentUser, documentId, null, sessionState, TypeOfGrid.BrowseCatalog, encryptedFolderInfo, null)
        {
        }

        #endregion

        #region Base Class Overrides

        /// <summary>
        /// Returns the doc types found under the current browse path. At the root (empty or null
        /// path) it returns an empty collection, because root pages only show catalog folders.
        /// </summary>
        public override DocTypeCollection GetDocTypesInDataset(ColumnFilters2 filters)
        {
            // 08/20/2015 - BUG090815-21
            var docTypes = new DocTypeCollection();

            if (!string.IsNullOrEmpty(this._browsePath))
            {
                // The permission-limiting field id is passed only when that feature is enabled,
                // otherwise null. The user's limiting field values are cast to strings so they can
                // be matched.
                docTypes.LoadByFolder(
                    _currentUser.Id.Value,
                    this._browseCatalogId,
                    this._browsePath,
                    this._folderSettings.CheckCreatedByWhenLoadingCatalogList,
                    _docPropSettings.EnableFieldForLimitingPermissions
                        ? _docPropSettings.GlobalDocTypeFieldIdForLimitingPermissions
                        : null,
                    _currentUser.UserDocTypePermissionLimitingFieldValueCollectionByUserId.Select(
                        fv => (string) fv.FieldValue).ToArray()
                );
            }

            return docTypes;
        }

        #region GetTotalFiles()

        /// <summary>
        /// Counts the document files under the browse path with the same hide, permission, filter
        /// and field arguments that AddDocumentContentCards uses for paging, so the count matches
        /// the paged rows. The first result is cached in TotalFilesCached.
        /// </summary>
        public override int GetTotalFiles()
        {
            if (!this.TotalFilesCached.HasValue)
            {
                this.TotalFilesCached = DocumentVersionFileCBCollection.GetCountByFolder(
                    _currentUser.Id.Value,
                    this._documentId,
                    this._browsePath,
                    this._wqSettings.HideFromSystem,
                    this._apSettings.HideFromSystem,
                    this._folderSettings.CheckCreatedByWhenLoadingCatalogList,
                    _docPropSettings.EnableFieldForLimitingPermissions
                        ? _docPropSettings.GlobalDocTypeFieldIdForLimitingPermissions
                        : null,
                    _currentUser.UserDocTypePermissionLimitingFieldValueCollectionByUserId.Select(
                        fv => (string) fv.FieldValue).ToArray(),
                    _filters,
                    Fields
                );
            }

            return this.TotalFilesCached.Value;
        }

        #endregion

        #region GetTotalFolders()

        /// <summary>
        /// Counts the folders shown before documents. At the root it counts the catalogs the user
        /// is a member of, optionally checked against the AllowDocSearch permission. Inside a
        /// folder it counts the sub-folders that should be shown. The result is cached in
        /// TotalFoldersCached.
        /// </summary>
        public override int GetTotalFolders()
        {
            if (!this.TotalFoldersCached.HasValue)
            {
                int count;

                if (this._folderInfo == null)
                {
                    var folders = new CatalogCollection();

                    count = folders.GetCountForCatalogsByMembershipAndOptionalPermission(
                        this._currentUser,
                        "AllowDocSearch",
                        this._folderSettings.CheckCreatedByWhenLoadingCatalogList
                    );
                }
                else if (!this._folderCount.HasValue)
                {
                    // Page 1 with int.MaxValue as the page size makes the helper return every
                    // sub-folder in one page, so the count covers all of them and not just one
                    // page.
                    var fbh = new FolderBrowserHelper(
                        this._currentUser,
                        1,
                        int.MaxValue,
                        this._browseCatalogId,
                        this.BrowseContext
                    );
                    var folderInfos = fbh.GetSubFolderInfos(this._folderInfo, false);
                    // Hidden folders, such as those on disabled volumes, are filtered out before
                    // counting, so the count matches what AddSubFolderContentCards displays.
                    var folderInfosToShow = fbh.GetOnlyFoldersThatShouldBeShown(folderInfos);

                    count = folderInfosToShow.Count();

                    this._folderCount = count;
                }
                else
                    count = this._folderCount.Value;

                this.TotalFoldersCached = count;
            }

            return this.TotalFoldersCached.Value;
        }

        #endregion

        #region GetContentCardsByPage(...)

        /// <summary>
        /// pageNumber is zero-based here. The folder helper and the document loader both receive
        /// pageNumber + 1, so they work with one-based pages. distinctThumbnailPathsFromDataset is
        /// shared across all cards built for the page.
        /// </summary>
        public override List<ContentCard> GetContentCardsByPage(
            int pageNumber,
            int pageSize,
            ref Dictionary<Guid, string> distinctThumbnailPathsFromDataset
        )
        {
            FolderBrowserHelper fbh;

            var contentCards = new List<ContentCard>();

            if (this._folderInfo == null)
            {
                // At the root no catalog id is passed, so the helper's CatalogFolderInfos covers
                // the top-level catalogs.
                fbh = new FolderBrowserHelper(
                    this._currentUser,
                    pageNumber + 1,
                    pageSize,
                    (Guid?)null,
                    this.BrowseContext
                );

                AddRootFolderContentCards(fbh, pageNumber, pageSize, distinctThumbnailPathsFromDataset, contentCards);
            }
            else
            {
                int pagesOfFolders,
                    totalFolderCount,
                    remainingItemsAvailableOnPage;

                // Sub-folders take the first pages of the sequence. The out values tell this
                // method whether any room is left for documents and how many pages the folders
                // used.
                AddSubFolderContentCards(
                    pageNumber,
                    pageSize,
                    distinctThumbnailPathsFromDataset,
                    contentCards,
                    out pagesOfFolders,
                    out totalFolderCount,
                    out remainingItemsAvailableOnPage
                );

                // 04/12/2015 - BUG120215-06
                if (remainingItemsAvailableOnPage >= 1)
                {
                    int folderContentItemPageNumber;

                    // Shifts the page number so document paging starts right after the folder
                    // pages. Example with pageSize 10 and 25 folders (3 folder pages): page 2
                    // gives 2 - 3 + 1 = 0, the first document page, shown after the last 5
                    // folders. Page 3 gives 3 - 3 + 1 = 1.
                    folderContentItemPageNumber = pageNumber - pagesOfFolders;

                    // The extra page is added only when the last folder page is partly full. With
                    // 20 folders and pageSize 10, page 2 gives 2 - 2 = 0 with no increment, again
                    // the first document page.
                    if (totalFolderCount % pageSize != 0) folderContentItemPageNumber++;

                    // The full pageSize is passed, not the number of remaining slots, so a page
                    // that mixes folders and documents can show up to pageSize documents after its
                    // folders.
                    AddDocumentContentCards(
                        folderContentItemPageNumber,
                        pageSize,
                        distinctThumbnailPathsFromDataset,
                        contentCards
                    );
                }
            }

            return contentCards;
        }

        #endregion

        #region AddRootFolderContentCards(...)

        /* 09/03/2015 - BUG030915-17
         *  - when in the root, all up-to-date documents were being shown. there is actually no link between
         *    catalogs and documents/document versions/document version files. the app was never showing all up-to
         *    -date documents
         *  - changed it to only show root folders, no other content cards
        */
        private void AddRootFolderContentCards(FolderBrowserHelper fbh, int pageNumber, int pageSize, Dictionary<Guid, string> distinctThumbnailPathsFromDataset, List<ContentCard> contentCards)
        {
            // Reads the grid setting once per call so every card on the page uses the same table
            // or card layout.
            var useTableViewInsteadOfCards = new GridSettings().UseTableViewInsteadOfCardView;

            // Pages the catalog list in memory by skipping pageNumber * pageSize entries. Example:
            // page 2 with pageSize 10 shows catalogs 20 to 29.
            foreach (var catalog in fbh.CatalogFolderInfos.Skip(pageNumber * pageSize).Take(pageSize))
            {
                // 05/28/2015 - docType is not used anymore. it's here to refactor all to one function and make adjustments easier
                contentCards.Add(
                    CreateFolderContentCard(
                        catalog.Key,
                        null,
                        catalog.Value.FolderInfoEncrypted,
                        false,
                        false,
                        true,
                        useTableViewInsteadOfCards
                    )
                );
            }
        }

        #endregion

        #region CreateFolderContentCard(...)

        /// <summary>
        /// Builds one clickable folder card. Clicking it redirects to FolderBrowser.aspx with the
        /// encrypted path in the query string. Optional remove, rename and properties actions open
        /// action-box user controls. In table view those actions go into a container inside the
        /// card's content element instead of being added as dynamic actions.
        /// </summary>
        private ContentCard CreateFolderContentCard(
            string folderName,
            string docType,
            string encryptedDataPath,
            bool addRemoveCardAction,
            bool addRenameCardAction,
            bool addFolderPropertiesCardAction,
            bool displayingTableNotCards
        )
        {
            // A fresh Guid is used for each card's id and for the form data of its actions, so two
            // cards for the same folder never share an id.
            Guid contentCardId = Guid.NewGuid();

            string redirectUrl;
            var card = MaterialDesignUserControlWrapper.GetMaterialDesignUserControlByPageAndWrapperVirtualPath<ContentCard>(_page, "~/MaterialDesign/UserControlWrappers/ContentCardWrapper.ascx");
            card.ID = ComponentHelper.GetContentCardIdForGuid(contentCardId);

            card.IsFolder = true;
            card.Info0_PrimaryText = folderName;
            if (!string.IsNullOrEmpty(docType))
            {
                card.Info0_SecondaryText = docType;
            }

            redirectUrl = VirtualPathUtility.ToAbsolute("~/FolderBrowser/FolderBrowser.aspx" + KeyValueUtility.GetQueryStringForFolderBrowser(encryptedDataPath));

            card.ClientEvents_OnClick = Core.Ajax_GetRedirectFunctionString(redirectUrl, false, false);

            // The encrypted path and the card id are packed into form data that each action's user
            // control receives when it loads.
            string objInfo = KeyValueUtility.GetFormDataForFolderEdit(encryptedDataPath, contentCardId);

            HtmlControl actionContainer = null;

            if (displayingTableNotCards)
            {
                // Table view needs the inner element with class __content_card to host the action
                // container. That container only exists when displayingTableNotCards is true,
                // which is why each branch below checks the same flag before using it.
                var contentLink = HtmlHelper.GetHtmlControlByClassName(card.Controls, "__content_card");

                actionContainer = new HtmlGenericControl("div");
                actionContainer.Attributes.Add("class", "__content_folder_table_action_container");

                contentLink.Controls.Add(actionContainer);
            }

            if (addRemoveCardAction)
            {
                var loadect = Core.Ajax_GetLoadActionBoxUserControlString("~/FolderBrowser/RemoveFolder.ascx", objInfo);

                if (displayingTableNotCards)
                    actionContainer.Controls.Add(new ContentCardAction("~/images/md/icons/action_remove.svg", Resources.md_ContentCard_Action_Remove, loadect));
                else
                    card.AddDynamicAction(new ContentCardAction("~/images/md/icons/action_remove.svg", Resources.md_ContentCard_Action_Remove, loadect));
            }

            if (addRenameCardAction)
            {
                var loadect = Core.Ajax_GetLoadActionBoxUserControlString("~/FolderBrowser/AddEditFolder.ascx", objInfo);

                if (displayingTableNotCards)
                    actionContainer.Controls.Add(new ContentCardAction("~/images/md/icons/action_rename.svg", Resources.md_ContentCard_Action_Rename, loadect));
                else
                    card.AddDynamicAction(new ContentCardAction("~/images/md/icons/action_rename.svg", Resources.md_ContentCard_Action_Rename, loadect));
            }

            if (addFolderPropertiesCardAction)
            {
                var loadect = Core.Ajax_GetLoadActionBoxUserControlString("~/FolderBrowser/FolderProperties.ascx", objInfo);

                // Inserted at index 0 so that in table view the properties action comes before
                // remove and rename, even though it is added last.
                if (displayingTableNotCards)
                    actionContainer.Controls.AddAt(0, new ContentCardAction("~/images/md/icons/action_folderproperties_muted.svg", Resources.md_ContentCard_Action_Properties, loadect));
                else
                    card.AddDynamicAction(new ContentCardAction("~/images/md/icons/action_folderproperties_muted.svg", Resources.md_ContentCard_Action_Properties, loadect));
            }

            // Table view shows the folder name in the Document column at the top of the row.
            if (displayingTableNotCards)
                card.AddClientMetadata(ContentCard.MetadataGroup.TableModeOnlyAtTopOfCard, new ContentCardMetadata("Document", folderName));

            return card;
        }

        #endregion

        #region AddSubFolderContentCards(...)

        /// <summary>
        /// Does not return the InfoEncrypted Dictionaries.
        /// </summary>
        private void AddSubFolderContentCards(
            int pageNumber,
            int pageSize,
            Dictionary<Guid, string> distinctThumbnailPathsFromDataset,
            List<ContentCard> contentCards,
            out int pagesOfFolders,
            out int totalFolderCount,
            out int remainingItemsAvailableOnPage
        )
        {
            // Without an open folder there are no sub-folders, so all outputs are zero and the
            // caller adds no documents.
            if (this._folderInfo == null)
            {
                pagesOfFolders = 0;
                totalFolderCount = 0;
                remainingItemsAvailableOnPage = 0;
                return;
            }

            totalFolderCount = this.GetTotalFolders();
            // Whole pages the folders fill, rounded up. Example: 25 folders with pageSize 10 gives
            // ceil(2.5) = 3.
            pagesOfFolders = (int) Math.Ceiling((decimal) totalFolderCount / (decimal) pageSize);

            /* 04/12/2015 - BUG120215-06
             *  for the new behavior in search or browse where the same page shows some folders and some
             *  documents, if the user gets to the page that contains only documents, this will blow up
             *  because pageNumber + 1 is > pagesOfFolders and thus the list of folders returned are
             *  incorrect -- they won't start at the logical beginning which will be 1
             */
            if (pageNumber + 1 > pagesOfFolders)
            {
                // Any page past the folder pages holds only documents, so every slot is reported
                // free and no folders are loaded.
                remainingItemsAvailableOnPage = pageSize;
                return;
            }

            // Case-insensitive path keys, so two folder infos whose paths differ only in letter
            // case share one folder entity.
            var folderInfos = new List<FolderInfo>();

            // <folder path, document folder entity>
            var folderPathToDocumentFolderEntity = new Dictionary<string, DocumentFolder>(StringComparer.InvariantCultureIgnoreCase);

            // Loads one page of sub-folders at a time and drops the hidden ones. When that leaves
            // fewer than pageSize, it moves on to the next page until the list is full or a page
            // yields nothing. Whole pages are appended, so the list can grow past pageSize.
            // Changing pageNumber here only changes this method's local copy.
            do
            {
                var fbh = new FolderBrowserHelper(this._currentUser, pageNumber + 1, pageSize, (Guid?)null, this.BrowseContext);
                var subFolderInfos = fbh.GetSubFolderInfos(this._folderInfo, false);

                // this whole thing is also done to exclude the disabled volumes
                var forPaging = fbh.GetOnlyFoldersThatShouldBeShown(subFolderInfos).ToList<FolderInfo>();
                
                // Stops when a page has no visible folders, which ends the loop even when fewer
                // than pageSize folders were found.
                if (forPaging.Count == 0) break;

                #region Preload all loaded folders

                foreach (var item in forPaging)
                {
                    // Keeps the folder entity the helper already loaded, so the lookup below does
                    // not need a database call for it.
                    if (!folderPathToDocumentFolderEntity.ContainsKey(item.FullPath))
                    {
                        var folder = fbh.GetLoadedFolderEntity(item.FullPath);
                        if (folder != null)
                            folderPathToDocumentFolderEntity.Add(item.FullPath, folder);
                    }
                }

                #endregion

                folderInfos.AddRange(forPaging);
                pageNumber++;

            } while (folderInfos.Count < pageSize);

            // Slots left for documents. It is zero or negative when the folders filled or
            // overflowed the page, and the caller then adds no documents.
            remainingItemsAvailableOnPage = pageSize - folderInfos.Count;

            var useTableViewInsteadOfCards = new GridSettings().UseTableViewInsteadOfCardView;

            #region Prepopulate a dictionary of <folder path, document folder entity> and <document type / folder doc type names> for all files to display; this prevents database calls

            var documentFolders = new List<DocumentFolder>(folderInfos.Count);
            var prepopulatedDocTypeIds = new List<Guid>();
            foreach (var fi in folderInfos)
            {
                DocumentFolder docFolder;

                // Falls back to a database load only for folders the helper had not loaded. A
                // folder that cannot be loaded is stored as null so the list stays aligned by
                // index with folderInfos.
                if (!folderPathToDocumentFolderEntity.TryGetValue(fi.FullPath, out docFolder) || docFolder == null)
                {
                    docFolder = new DocumentFolder();
                    if (!docFolder.LoadByFolder(fi.FullPath))
                        docFolder = null;
                }

                documentFolders.Add(docFolder);

                // default doc type id
                if (docFolder != null && docFolder.Inherit.Value == false && docFolder.DocTypeId.HasValue)
                    prepopulatedDocTypeIds.Add(docFolder.DocTypeId.Value);
            }

            // turn doc type IDs into doc type NAMES
            Dictionary<Guid, string> docTypeToName = DocTypeCollection.GetNamesByIds(prepopulatedDocTypeIds);

            #endregion

            // documentFolders[i] belongs to folderInfos[i] because both lists were filled in the
            // same order.
            for (int i = 0; i < folderInfos.Count; i++)
            {
                var folderInfo = folderInfos[i];

                // 09/11/2015 - IDEA090915-15
                var docFolder = documentFolders[i];

                string docTypeName = null;

                if (docFolder != null)
                {
                    if (docFolder.Inherit.Value == false && docFolder.DocTypeId.HasValue)
                    {
                        // When the name lookup misses, the card is shown with no secondary text.
                        if (docTypeToName.TryGetValue(docFolder.DocTypeId.Value, out var docTypeNameIfFound))
                            docTypeName = docTypeNameIfFound;
                    }
                }

                // Remove and rename are offered only for folders that are not a root. The
                // properties action is always offered.
                contentCards.Add(
                    CreateFolderContentCard(
                        folderInfo.LastFolder,
                        docTypeName,
                        folderInfo.FolderInfoEncrypted,
                        !folderInfo.IsFolderRoot,
                        !folderInfo.IsFolderRoot,
                        true,
                        useTableViewInsteadOfCards
                    )
                );
            }
        }

        #endregion

        #region AddDocumentContentCards(...)

        /// <summary>
        /// Builds document file cards for one page. pageNumber is zero-based and is sent to the
        /// loader as 1 + pageNumber. Field values, thumbnails, versions and documents are loaded in
        /// bulk before the card loop so each card can be filled from dictionaries instead of
        /// per-item queries.
        /// </summary>
        private void AddDocumentContentCards(
            int pageNumber,
            int pageSize,
            Dictionary<Guid, string> distinctThumbnailPathsFromDataset,
            List<ContentCard> contentCards
        )
        {
            var items = new DocumentVersionFileCBCollection();
            // The selected query columns (name, version id, base name, catalog, doc type, file
            // size) are the item properties used below, and the sort comes from the current data
            // order.
            items.LoadByFolderPaged(
                _currentUser.Id.Value,
                this._documentId,
                this._browsePath,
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
                _docPropSettings.EnableFieldForLimitingPermissions
                    ? _docPropSettings.GlobalDocTypeFieldIdForLimitingPermissions
                    : null,
                _currentUser.UserDocTypePermissionLimitingFieldValueCollectionByUserId.Select(
                    fv => (string) fv.FieldValue).ToArray(),
                _filters,
                Fields,
                items.Query.DocName,
                items.Query.DocumentVersionId,
                items.Query.BaseName,
                items.Query.CatalogName,
                items.Query.DocTypeName,
                items.Query.FileSize
            );

            var documentTable = LoadDocumentFieldsByNameForDocumentIds(items
                .Where(x => x.DocumentId.HasValue).Select(
                    x => x.DocumentId.Value));

            // Maps version ids to thumbnail paths. Items without a thumbnail get no entry, so
            // their lookup below gives null.
            var versionIdToThumbPath = DocumentVersionThumbnailCollection.LoadThumbnailPathsByVersionIds(
                items.Where(x => x.DocumentVersionId.HasValue).Select(x => x.DocumentVersionId.Value));

            // load all document versions and documents for prepopulation
            
            var documentVersionIdsToLoad = items
                .Where(x => x.DocumentVersionId.HasValue)
                .Select(x => x.DocumentVersionId.Value)
                .Distinct()
                .ToList();

            var versionIdToVersion = new Dictionary<Guid, DocumentVersion>();

            // Ids are loaded in batches of 1000. Example: 2500 version ids make three calls with
            // 1000, 1000 and 500 ids.
            const int batchSize = 1000;
            for (var i = 0; i < documentVersionIdsToLoad.Count; i += batchSize)
            {
                var batch = documentVersionIdsToLoad.Skip(i).Take(batchSize).ToList();
                var docVersions = DocumentVersionCollection.LoadByIdsBatch(batch);
                foreach (var docVersion in docVersions)
                {
                    if (docVersion.Id.HasValue)
                        versionIdToVersion[docVersion.Id.Value] = docVersion;
                }
            }

            var documentIdsToLoad = items
                .Where(x => x.DocumentId.HasValue)
                .Select(x => x.DocumentId.Value)
                .Distinct()
                .ToList();

            var documentIdToDocument = new Dictionary<Guid, Document>();

            for (var i = 0; i < documentIdsToLoad.Count; i += batchSize)
            {
                var batch = documentIdsToLoad.Skip(i).Take(batchSize).ToList();
                var documents = DocumentCollection.LoadByIdsBatch(batch);
                foreach (var document in documents)
                {
                    if (document.Id.HasValue)
                        documentIdToDocument[document.Id.Value] = document;
                }
            }

            // Doc type lookup built from the prepopulated documents. It is used below when adding
            // the packet action.
            var docTypeByIdMap = PacketHelper.BuildDocTypeByIdMap(documentIdToDocument.Values);

            foreach (var item in items)
            {
                var card = MaterialDesignUserControlWrapper.GetMaterialDesignUserControlByPageAndWrapperVirtualPath<ContentCard>(_page, "~/MaterialDesign/UserControlWrappers/ContentCardWrapper.ascx");
                // Card ids come from the version id, so they stay the same for the same file
                // across requests, unlike folder card ids.
                card.ID = ComponentHelper.GetContentCardIdForGuid(item.DocumentVersionId.Value);

                DocumentVersion version;
                if (!versionIdToVersion.TryGetValue(item.DocumentVersionId.Value, out version)
                    || version == null)
                {
                    // Falls back to loading the version through the item when the batch did not
                    // return it.
                    version = item.UpToDocumentVersion;
                }

                Document document;
                if (version != null
                    && version.DocumentId.HasValue
                    && documentIdToDocument.TryGetValue(version.DocumentId.Value, out document))
                {
                    // document already prepopulated
                }
                else
                {
                    // Falls back to loading the document through the version when it is not among
                    // the prepopulated documents.
                    document = version.UpToDocumentByDocumentId;
                }

                ContentItemHelper.AddDocumentIdToContentCardByContentItemId(ref card, item.DocumentVersionId.Value, document.Id.Value);

                card.Info0_PrimaryText = FolderBrowserHelper.GetFolderBrowserItemName(item);
                
                versionIdToThumbPath.TryGetValue(item.DocumentVersionId.Value, out var thumbPath);

                // Each distinct thumbnail path gets one Guid that is reused by every card with
                // that path, and the handler URL carries only the Guid. The dictionary is passed
                // in from outside, so reuse also covers cards built earlier on the same page. The
                // fresh Guid here is kept only when the path is new.
                var imageFileGuid = Guid.NewGuid();
                if (distinctThumbnailPathsFromDataset.ContainsValue(thumbPath))
                    imageFileGuid = distinctThumbnailPathsFromDataset.Where(t => t.Value == thumbPath).First().Key;
                else
                    distinctThumbnailPathsFromDataset.Add(imageFileGuid, thumbPath);

                card.ThumbnailLocation = VirtualPathUtility.ToAbsolute(string.Format("~/ThumbnailHandler?id={0}", imageFileGuid));
                card.EnableThumbnailOverlay = true;
                card.SetOverlayFileTypeByFilename(item.BaseName);

                card.AllowSelect = true;
                // The secondary text shows the catalog and the doc type on two lines. Both are
                // also stored as server-side metadata for later use on the server.
                card.Info0_SecondaryText = item.CatalogName + "<br />" + item.DocTypeName;
                card.AddServerSideMetadataToCard(new ContentCardMetadata(ServerSideMetadataName_Catalog, item.CatalogName));
                card.AddServerSideMetadataToCard(new ContentCardMetadata(ServerSideMetadataName_DocType, item.DocTypeName));
                
                // One metadata value is added per configured column. Document, catalog and
                // document type come straight from the card or item. Every other column is read
                // from the preloaded field table, the document and the version, and a null result
                // becomes an empty string.
                foreach (ColumnInfo column in Fields.Items)
                {
                    string value = string.Empty;

                    switch (column.Key)
                    {
                        case "Document":
                            value = card.Info0_PrimaryText;
                            break;

                        case ServerSideMetadataName_Catalog:
                            value = item.CatalogName;
                            break;

                        case "DocumentType":
                            value = item.DocTypeName;
                            break;

                        default:
                            {
                                var v = column.GetValueByDocumentAndDocumentVersionCached(
                                    documentTable,
                                    document,
                                    version,
                                    false,
                                    true,
                                    true,
                                    false,
                                    _docPropSettings.DisplayTimeComponentOfDateInDocumentLists,
                                    null);

                                if (v != null) value = v.ToString();
                                break;
                            }
                    }

                    this.AddMetadataToCard(column, value, card);
                }

                // Clicking the card opens the detail view of this document version.
                card.ClientEvents_OnClick = ActionGenerator.GetActionRouterActionForDocumentDetailAction(this._contentLocation, item.DocumentVersionId.Value);

                ViewHistoryHelper.AddViewHistoryDynamicActionToCard(card, item.DocumentVersionId.Value);

                // The doc type is null when there is no map, the document has no doc type id, or
                // the id is not in the map. The packet action receives that null as is.
                var docType = docTypeByIdMap == null || document.DocTypeId == null || !docTypeByIdMap.TryGetValue(document.DocTypeId.Value, out var dt) ? null : dt;
                // 08/27/2015 - IDEA082715-06/IDEA082415-21
                PacketHelper.AddViewPacketDynamicActionToCard(card, document, docType);

                #region Dynamic Actions

                DownloadHelper.AddDownloadDynamicActionToCard(card, item.DocumentVersionId.Value);
                EmailHelper.AddEmailDynamicActionToCard(card, item.DocumentVersionId.Value);
                EditHelper.AddEditDynamicActionToCard(card, item.DocumentVersionId.Value);
                FavoritesHelper.AddToggleUserDocumentFavoriteStaticActionToCard(card, item.DocumentVersionId.Value, _currentUser, document.Id.Value);
            
                #endregion

                contentCards.Add(card);
            }
        }

        #endregion

        #region ApplyFilter(...)

        /// <summary>
        /// Does not filter rows here. It saves the filter as the BrowseCatalog grid layout for the
        /// user and the current browse path.
        /// </summary>
        public override void ApplyFilter(Dravobex.ContentCentral.BusinessObjects.ColumnFilters2 columnFilters)
        {
            Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess.Base.Common.SaveGridLayoutFromFilter(this, Dravobex.ContentCentral.BusinessObjects.GridColumn.TypeOfGrid.BrowseCatalog, this._currentUser, this._browsePath, columnFilters);
        }

        #endregion

        #region ApplySort(...)

        /// <summary>
        /// Saves the sort as the grid layout for the user and browse path. The catalog id is passed
        /// as well, for when the sort is being saved for the whole catalog.
        /// </summary>
        public override void ApplySort
        (
            List<Dravobex.ContentCentral.WebUI.MaterialDesign.Controls.SortPresenter.DataOrder> sortedColumns,
            bool isSavingCatalogSort
        )
        {
            Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess.Base.Common.SaveGridLayoutFromSort(this, Dravobex.ContentCentral.BusinessObjects.GridColumn.TypeOfGrid.BrowseCatalog, this._currentUser, this._browsePath, this._browseCatalogId, sortedColumns, isSavingCatalogSort);
        }
        
        #endregion
        #endregion

        #region Properties

        /// <summary>
        /// Builds a new context for the current request on every read, so each folder helper gets
        /// one that reflects the current user and request.
        /// </summary>
        private FolderBrowseContext BrowseContext
        {
            get
            {
                FolderBrowseContext context;

                context = FolderBrowseContext.ForCurrentRequest(this._currentUser);
                return context;
            }
        }

        #endregion
    }
}
