/*
 * Builds paged Material Design content cards for the administrator's coding queue from post-scan
 * documents loaded for the current user. Each card carries the document's catalog and document
 * type, a deduplicated thumbnail id, metadata for every configured grid column, and open and
 * download actions. Counts and document-type lists use the same user id, filters and field set as
 * the paged load, so the three views describe one dataset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Action;
using Dravobex.ContentCentral.WebUI.CodingQueue;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;
using CC = Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess {
    public class ContentCardCollectionAdminCodingQueueDataSource : ContentCardCollectionDocumentDataSource {

        /// <summary>
        /// The base receives null for the unused arguments and the AdminCodingQueue grid type,
        /// which selects the columns exposed through Fields.
        /// </summary>
        public ContentCardCollectionAdminCodingQueueDataSource(Page page, User currentUser, Guid? documentId, HttpSessionState sessionState) :
            base(page, currentUser, documentId, null, sessionState, GridColumn.TypeOfGrid.AdminCodingQueue, null, null) { }

        /// <summary>
        /// Requires the current user to have an Id; the filters narrow which document types are
        /// returned.
        /// </summary>
        public override DocTypeCollection GetDocTypesInDataset(ColumnFilters2 filters) {
            var dtc = new DocTypeCollection();
            dtc.LoadByAdminPSDs(_currentUser.Id.Value, filters);
            return dtc;
        }
        /// <summary>
        /// The count is queried once and then served from TotalFilesCached, so later calls return
        /// the first result even if filters change, until the base clears it.
        /// </summary>
        public override int GetTotalFiles() {
            if (!TotalFilesCached.HasValue)
                TotalFilesCached = PostScanDocumentCollection.GetCountByAdmin(_currentUser.Id.Value, _documentId, _filters, this.Fields);

            return TotalFilesCached.Value;
        }

        public override List<ContentCard> GetContentCardsByPage(int pageNumber, int pageSize, ref Dictionary<Guid, string> distinctThumbnailPathsFromDataset) {
            var contentCards = new List<ContentCard>();

            var psdc = new PostScanDocumentCollection();
            // The caller's page number is zero-based and the loader's is one-based, so page 0
            // becomes page 1. Sort field, table, column, custom flag and direction all come from
            // _dataOrder.
            psdc.LoadByAdminPaged(_currentUser.Id.Value, _documentId, 1 + pageNumber, pageSize, _dataOrder.FieldDataType, _dataOrder.DataTable, _dataOrder.DataColumn, _dataOrder.Custom, _dataOrder.Descending, _filters, this.Fields);
            foreach (PostScanDocument psd in psdc) {
                var card = Dravobex.ASPNET.Controls.MaterialDesign.Base.MaterialDesignUserControlWrapper.GetMaterialDesignUserControlByPageAndWrapperVirtualPath<ContentCard>(_page, "~/MaterialDesign/UserControlWrappers/ContentCardWrapper.ascx");
                card.ID = CodingQueueHelper.GetIdForCard(psd.Id.Value);

                DocType dt = psd.UpToDocTypeByDocTypeId;
                Catalog c = dt.UpToCatalogByCatalogId;

                ContentItemHelper.AddDocumentIdToContentCardByContentItemId(ref card, psd.Id.Value, psd.Id.Value, false);

                card.Info0_PrimaryText = CodingQueueHelper.GetCodingQueueItemName(psd);

                #region Thumbnail
                string thumbPath = psd.PostScanDocumentThumbnail.ThumbnailPath;
                Guid thumbnailId = Guid.NewGuid();
                // The dictionary is passed by ref and shared across calls, so each distinct path
                // gets one id. If two documents share a path, the second reuses the first
                // document's key. A new path keeps the fresh Guid and is added.
                if (distinctThumbnailPathsFromDataset.ContainsValue(thumbPath)) {
                    thumbnailId = distinctThumbnailPathsFromDataset.Where(t => t.Value == thumbPath).First().Key;
                } else {
                    distinctThumbnailPathsFromDataset.Add(thumbnailId, thumbPath);
                }
                // Only the id goes into the URL; the handler must resolve it to a path through the
                // shared dictionary.
                card.ThumbnailLocation = VirtualPathUtility.ToAbsolute($"~/ThumbnailHandler?id={thumbnailId}");
                card.EnableThumbnailOverlay = true;
                card.SetOverlayFileTypeByFilename(psd.DocumentPath);
                #endregion

                card.AllowSelect = true;

                // Catalog and document type are joined with an HTML line break, so the secondary
                // text is rendered as markup.
                card.Info0_SecondaryText = $"{c.Name}{"<br />"}{dt.Name}";

                card.AddServerSideMetadataToCard(new ContentCardMetadata(ServerSideMetadataName_Catalog, c.Name));
                card.AddServerSideMetadataToCard(new ContentCardMetadata(ServerSideMetadataName_DocType, dt.Name));

                // Known column keys reuse values already loaded for this card. Every other column
                // asks the column itself, and a null result leaves an empty string.
                foreach (GridColumn.ColumnInfo stuff in this.Fields.Items) {
                    string val = string.Empty;
                    switch (stuff.Key) {
                        case ServerSideMetadataName_Catalog:
                            val = c.Name;
                            break;
                        case "DocumentType":
                            val = dt.Name;
                            break;
                        case "Document":
                            val = card.Info0_PrimaryText;
                            break;
                        case "DateCaptured":
                            val = LocalContentCardCollectionDataSource.GetDateAsString(psd.CreatedUtc.Value.ToLocalTime());
                            break;
                        case "PagesCaptured":
                            // N0 adds group separators and no decimals, so 1234 becomes "1,234"
                            // under an English culture.
                            val = psd.PagesCaptured.Value.ToString("N0");
                            break;
                        case "User":
                            val = psd.UpToUserByUserId.UserName;
                            break;
                        default:
                            var value = stuff.GetValueByPostScanDocument(psd, true);
                            if (value != null)
                                val = value.ToString();
                            break;
                    }

                    this.AddMetadataToCard(stuff, val, card);
                }

                // The document id fills both id arguments, as in the earlier
                // AddDocumentIdToContentCardByContentItemId call.
                card.ClientEvents_OnClick = ActionGenerator.GetDocumentDetailAction(_contentLocation, psd.Id.Value, psd.Id.Value, false);
                DownloadHelper.AddDownloadDynamicActionToCard(card, psd.Id.Value);

                contentCards.Add(card);
            }

            return contentCards;
        }
    }
}
