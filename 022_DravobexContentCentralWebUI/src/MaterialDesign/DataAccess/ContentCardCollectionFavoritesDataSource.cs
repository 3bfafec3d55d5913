/*
 * Lists the current user's favorite documents as content cards with thumbnails, metadata and
 * document actions. It builds on the document data source using the Favorites grid type. Doc-type
 * listing, the total count and page loading all pass the same permission-limiting field id and the
 * user's limiting values. Each page comes back sorted and filtered from the loader. For each
 * favorite, the code resolves the document's current major version and reuses thumbnail keys
 * through a caller-supplied dictionary. It decides from cached per-doc-type view permissions, with
 * a creator fallback, whether doc-type fields are shown, then attaches metadata and actions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.Web.UI.WebControls;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.Action;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;
using Dravobex.ContentCentral.WebUI.PacketList;
using Dravobex.ContentCentral.BusinessObjects.Web;
using MaterialDesignUserControlWrapper = Dravobex.ASPNET.Controls.MaterialDesign.Base.MaterialDesignUserControlWrapper;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess
{
    public class ContentCardCollectionFavoritesDataSource : ContentCardCollectionDocumentDataSource
    {
        #region Fields
        /// <summary>
        /// EnableFieldForLimitingPermissions on these settings decides whether the global limiting
        /// field id or null is passed to every query below.
        /// </summary>
        private DocPropsSettings _docPropSettings = new DocPropsSettings();
        #endregion

        public ContentCardCollectionFavoritesDataSource(System.Web.UI.Page page, User currentUser, System.Guid? documentId, HttpSessionState sessionState) :
            base(page, currentUser, documentId, null, sessionState, TypeOfGrid.Favorites, null, null)
        {
        }

        public override DocTypeCollection GetDocTypesInDataset(ColumnFilters2 filters)
        {
            var collection = new DocTypeCollection();
            // When limiting is disabled, the field id is null, but the user's limiting values are
            // still passed.
            collection.LoadByFavorites(_currentUser.Id.Value, _docPropSettings.EnableFieldForLimitingPermissions ? _docPropSettings.GlobalDocTypeFieldIdForLimitingPermissions : null, _currentUser.UserDocTypePermissionLimitingFieldValueCollectionByUserId.Select(fv => fv.FieldValue).ToArray());
            return collection;
        }
        
        public override int GetTotalFiles()
        {
            // Once set, the count is reused by later calls on this instance, so _filters and
            // Fields are read only on the first call.
            if (!TotalFilesCached.HasValue)
            {
                TotalFilesCached = UserDocumentFavoriteCollection.GetCountByUser(_currentUser.Id.Value, _docPropSettings.EnableFieldForLimitingPermissions ? _docPropSettings.GlobalDocTypeFieldIdForLimitingPermissions : null, _currentUser.UserDocTypePermissionLimitingFieldValueCollectionByUserId.Select(fv => fv.FieldValue).ToArray(), _filters, this.Fields);
            }
            return TotalFilesCached.Value;
        }

        public override List<ContentCard> GetContentCardsByPage(int pageNumber, int pageSize, ref Dictionary<Guid, string> distinctThumbnailPathsFromDataset)
        {
            List<ContentCard> contentCards = new List<ContentCard>();

            UserDocumentFavoriteCollection documents = new UserDocumentFavoriteCollection();
            // The loader's page numbers are one-based, so pageNumber 0 becomes page 1. Sort
            // settings come from _dataOrder, and filtering and paging are done by the load.
            documents.LoadByUserPaged(_currentUser.Id.Value, 1 + pageNumber, pageSize, _dataOrder.FieldDataType, _dataOrder.DataTable, _dataOrder.DataColumn, _dataOrder.Custom, _dataOrder.Descending, _docPropSettings.EnableFieldForLimitingPermissions ? _docPropSettings.GlobalDocTypeFieldIdForLimitingPermissions : null, _currentUser.UserDocTypePermissionLimitingFieldValueCollectionByUserId.Select(fv => fv.FieldValue).ToArray(), _filters, this.Fields);

            // The substitute ids and both permission dictionaries live for one page call.
            // Permission lookups therefore happen once per doc type, not once per card.
            System.Guid[] userIdsForWhichUserIsSubstitute = UserSubstitute.GetUserIdsForWhichUserIsSubstitute(_currentUser.Id.Value);
            Dictionary<System.Guid, bool> viewPermissionsByDocType = new Dictionary<System.Guid, bool>();
            Dictionary<System.Guid, bool> creatorViewPermissionsByDocType = new Dictionary<System.Guid, bool>();

            foreach (var favorite in documents)
            {
                var contentCard = MaterialDesignUserControlWrapper.GetMaterialDesignUserControlByPageAndWrapperVirtualPath<ContentCard>(_page, "~/MaterialDesign/UserControlWrappers/ContentCardWrapper.ascx");
                ContentCard card = contentCard;
                card.ID = ComponentHelper.GetContentCardIdForGuid(favorite.Id.Value);

                Document document = favorite.UpToDocumentByDocumentId;
                DocType docType = document.UpToDocTypeByDocTypeId;
                Catalog catalog = docType.UpToCatalogByCatalogId;
                // The current major version must be loaded before documentVersion and its file are
                // read on the next lines.
                document.CurrentVersionMajor.LoadCurrentMajor(favorite.DocumentId.Value);
                DocumentVersion documentVersion = document.CurrentVersionMajor;
                DocumentVersionFile documentVersionFile = documentVersion.DocumentVersionFile;

                ContentItemHelper.AddDocumentIdToContentCardByContentItemId(ref card, favorite.Id.Value, document.Id.Value, false);

                //primary text line
                card.Info0_PrimaryText = documentVersionFile.BaseName;

                //thumbnail
                string thumbPath = favorite.UpToDocumentByDocumentId.CurrentVersionMajor.DocumentVersionFile.DocumentVersionThumbnail.ThumbnailPath;

                // A fresh key is kept only if this thumbnail path is new. If two favorites share
                // path P, the first adds (g1, P) and the second finds P and reuses g1, so both
                // cards request the same id.
                Guid thumbnailDictionaryKey = Guid.NewGuid();
                if (distinctThumbnailPathsFromDataset.ContainsValue(thumbPath))
                {
                    thumbnailDictionaryKey = distinctThumbnailPathsFromDataset.Where(t => t.Value == thumbPath).First().Key; //only one
                }
                else
                {
                    distinctThumbnailPathsFromDataset.Add(thumbnailDictionaryKey, thumbPath);
                }

                // The URL carries only the dictionary key, not the thumbnail path.
                card.ThumbnailLocation = System.Web.VirtualPathUtility.ToAbsolute(string.Format("~/ThumbnailHandler?id={0}", thumbnailDictionaryKey));
                card.EnableThumbnailOverlay = true;
                card.SetOverlayFileTypeByFilename(documentVersionFile.BaseName);

                //card can be selected
                card.AllowSelect = true;

                //secondary text line
                card.Info0_SecondaryText = catalog.Name + "<br />" + docType.Name;

                //server-side metadata
                card.AddServerSideMetadataToCard(new ContentCardMetadata(ServerSideMetadataName_Catalog, catalog.Name));
                card.AddServerSideMetadataToCard(new ContentCardMetadata(ServerSideMetadataName_DocType, docType.Name));

                //metadata
                bool displayAllUserMetadata;
                // The first card of each doc type queries the unified permissions and later cards
                // reuse the result. .Value throws if AllowDocView is null.
                if (!viewPermissionsByDocType.TryGetValue(docType.Id.Value, out displayAllUserMetadata))
                {
                    displayAllUserMetadata = DocTypePermission.GetUnifiedPermissions(docType.Id.Value, _currentUser.Id.Value, null, null, null, null).AllowDocView.Value;
                    viewPermissionsByDocType[docType.Id.Value] = displayAllUserMetadata;
                }

                //if the user can't view the doc type it does't mean they can't see all metadata. They may have created the document or be subsitute. So we need to check if they are the creator or substitute
                //and then get the view permission by themselves.
                if (!displayAllUserMetadata)
                {
                    // The creator fallback is tried only when the document's creator is one of the
                    // users the current user substitutes for.
                    if (document.CreatedByUserId.HasValue && userIdsForWhichUserIsSubstitute.Contains(document.CreatedByUserId.Value))
                    {
                        bool creatorAndsSubstituteDisplayAllUserMetadata;
                        if (!creatorViewPermissionsByDocType.TryGetValue(docType.Id.Value, out creatorAndsSubstituteDisplayAllUserMetadata))
                        {
                            DocTypePermission creatorPermission = new DocTypePermission();
                            // If no creator permission loads, the result is false without reading
                            // AllowDocView. A null AllowDocView also counts as false.
                            creatorAndsSubstituteDisplayAllUserMetadata = creatorPermission.LoadForCreatorByDocType(docType.Id.Value) && creatorPermission.AllowDocView.GetValueOrDefault(false);
                            creatorViewPermissionsByDocType[docType.Id.Value] = creatorAndsSubstituteDisplayAllUserMetadata;
                        }

                        if (creatorAndsSubstituteDisplayAllUserMetadata)
                        {
                            displayAllUserMetadata = true;
                        }
                    }
                }

                foreach (var fieldInfo in Fields.Items)
                {
                    // Without permission, doc-type fields are skipped entirely, so the card gets
                    // no entry for them, not even an empty one.
                    if (fieldInfo.FieldTypeEnum == TypeOfField.DocType && !displayAllUserMetadata)
                    {
                        continue;
                    }

                    string fieldValue = string.Empty;
                    switch (fieldInfo.Key)
                    {
                        // The "Document" column reuses the file base name set as the primary text.
                        case "Document":
                            fieldValue = card.Info0_PrimaryText;
                            break;
                        default:

                            // A null result leaves fieldValue empty. Dates include the time part
                            // only if the settings enable it.
                            var result = fieldInfo.GetValueByDocumentAndDocumentVersion(document, documentVersion, false, true, true, false, _docPropSettings.DisplayTimeComponentOfDateInDocumentLists); 
                            if (result != null)
                            {
                                fieldValue = result.ToString();
                            }

                            break;
                    }

                    this.AddMetadataToCard(fieldInfo, fieldValue, card);
                }

                // The grid type, favorite id and document id together choose the detail view that
                // a click opens.
                card.ClientEvents_OnClick = ActionGenerator.GetDocumentDetailAction((TypeOfGrid)this._contentLocation, favorite.Id.Value, document.Id.Value, false);

                ViewHistoryHelper.AddViewHistoryDynamicActionToCard(card, favorite.Id.Value);
                PacketHelper.AddViewPacketDynamicActionToCard(card, document);

                DownloadHelper.AddDownloadDynamicActionToCard(card, favorite.Id.Value);
                EmailHelper.AddEmailDynamicActionToCard(card, favorite.Id.Value);
                EditHelper.AddEditDynamicActionToCard(card, favorite.Id.Value);

                // The remove action loads the Favorites/Remove control with form data for this
                // favorite in the current grid type.
                string formData = KeyValueUtility.GetFormDataForContentLocationAndContentItem((TypeOfGrid)this._contentLocation, favorite.Id.Value, false);
                card.AddDynamicAction(new ContentCardAction("~/images/md/icons/action_favoritesremove.svg", Properties.Resources.md_ContentCard_Action_RemoveFromFavorites, $"md_ajax_actionbox_getContentForReplaceByUserControlPath('~/Favorites/Remove.ascx','{formData}',true);", null, false));

                contentCards.Add(card);
            }
            
            return contentCards;
        }
    }
}
