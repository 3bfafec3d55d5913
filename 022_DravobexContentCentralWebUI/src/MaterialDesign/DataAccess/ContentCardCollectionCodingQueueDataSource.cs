/*
 * Builds the card list for the coding-queue grid from the current user's post-scan documents. The
 * constructor fixes the grid type to CodingQueue. The document-type and count methods query by
 * user and filters, and GetContentCardsByPage loads one page and turns each document into a
 * ContentCard with a thumbnail, metadata for every configured column, a click action and a
 * download action. The caller passes in a thumbnail dictionary and keeps it between calls, so each
 * distinct path keeps one id across pages. After the first call, the count is read from
 * TotalFilesCached while that holds a value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;

using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using Dravobex.ContentCentral.WebUI.Action;
using Dravobex.ContentCentral.WebUI.CodingQueue;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess
{
    public class ContentCardCollectionCodingQueueDataSource : ContentCardCollectionDocumentDataSource
    {
        /// <summary>
        /// Fixes the grid type to CodingQueue, and passes null for the base arguments this class
        /// does not take.
        /// </summary>
        public ContentCardCollectionCodingQueueDataSource(Page page, User currentUser, Guid? documentId, HttpSessionState sessionState)
            : base(page, currentUser, documentId, null, sessionState, TypeOfGrid.CodingQueue, null, null)
        { }

        /// <summary>
        /// Uses the filters passed in, not the stored _filters, and loads the document types of the
        /// user's post-scan documents that match them.
        /// </summary>
        public override DocTypeCollection GetDocTypesInDataset(ColumnFilters2 filters)
        {
            var docTypes = new DocTypeCollection();
            docTypes.LoadByPSDs(_currentUser.Id.Value, filters);
            return docTypes;
        }

        public override int GetTotalFiles()
        {
            // The query runs only while the cache is null, using the stored document id, filters
            // and Fields; later calls reuse the stored count.
            if (!TotalFilesCached.HasValue)
            {
                TotalFilesCached = PostScanDocumentCollection.GetCountByUser(_currentUser.Id.Value, _documentId, _filters, Fields);
            }

            return TotalFilesCached.Value;
        }

        public override List<ContentCard> GetContentCardsByPage(int pageNumber, int pageSize, ref Dictionary<Guid, string> distinctThumbnailPathsFromDataset)
        {
            var contentCardCollection = new List<ContentCard>();

            var postScanDocuments = new PostScanDocumentCollection();

            // pageNumber is zero-based here and the loader takes a one-based page, so page 0
            // requests page 1; the sort comes entirely from _dataOrder.
            postScanDocuments.LoadByUserPaged(_currentUser.Id.Value, _documentId, (1 + pageNumber), pageSize, _dataOrder.FieldDataType, _dataOrder.DataTable, _dataOrder.DataColumn, _dataOrder.Custom, _dataOrder.Descending, _filters, Fields);

            foreach (PostScanDocument postScanDocument in postScanDocuments)
            {               
                // Each card is a new user control created through the wrapper on the current page.
                var contentCard = MaterialDesignUserControlWrapper.GetMaterialDesignUserControlByPageAndWrapperVirtualPath<ContentCard>(_page, "~/MaterialDesign/UserControlWrappers/ContentCardWrapper.ascx");                

                contentCard.ID = CodingQueueHelper.GetIdForCard(postScanDocument.Id.Value);

                var docType = postScanDocument.UpToDocTypeByDocTypeId;
                var catalog = docType.UpToCatalogByCatalogId;

                // The post-scan document id is passed as both the content item id and the document
                // id.
                ContentItemHelper.AddDocumentIdToContentCardByContentItemId(ref contentCard, postScanDocument.Id.Value, postScanDocument.Id.Value);
                contentCard.Info0_PrimaryText = CodingQueueHelper.GetCodingQueueItemName(postScanDocument);

                string thumbPath = postScanDocument.PostScanDocumentThumbnail.ThumbnailPath;

                // A new random id is kept only when the path is not yet in the dictionary;
                // otherwise the existing key is reused, so two documents sharing path A both point
                // at the same handler id. Both ContainsValue and the Where scan walk the whole
                // dictionary.
                Guid thumbnailId = Guid.NewGuid();
                if (distinctThumbnailPathsFromDataset.ContainsValue(thumbPath))
                {
                    thumbnailId = distinctThumbnailPathsFromDataset.Where(t => t.Value == thumbPath).First().Key;
                }
                else
                {
                    distinctThumbnailPathsFromDataset.Add(thumbnailId, thumbPath);
                }

                // Only the id goes into the URL, never the path itself.
                contentCard.ThumbnailLocation = VirtualPathUtility.ToAbsolute(string.Format("~/ThumbnailHandler?id={0}", thumbnailId));

                contentCard.EnableThumbnailOverlay = true;
                contentCard.SetOverlayFileTypeByFilename(postScanDocument.DocumentPath);

                contentCard.AllowSelect = true;
                // Catalog and type names are joined with an HTML line break, so the text is meant
                // to be rendered as markup.
                contentCard.Info0_SecondaryText = catalog.Name + "<br />" + docType.Name;

                contentCard.AddServerSideMetadataToCard(new ContentCardMetadata(ServerSideMetadataName_Catalog, catalog.Name));
                contentCard.AddServerSideMetadataToCard(new ContentCardMetadata(ServerSideMetadataName_DocType, docType.Name));

                // Adds one metadata entry per configured column, in Fields order. Named keys take
                // values already at hand, and any other key asks the column for its value from the
                // post-scan document, leaving an empty string when that is null.
                foreach (ColumnInfo columnInfo in Fields.Items)
                {
                    string fieldValueString = string.Empty;
                    switch (columnInfo.Key)
                    {
                        case "Document":
                            fieldValueString = contentCard.Info0_PrimaryText;
                            break;

                        case ServerSideMetadataName_Catalog:
                            fieldValueString = catalog.Name;
                            break;

                        case "DocumentType":
                            fieldValueString = docType.Name;
                            break;

                        case "DateCaptured":
                            // CreatedUtc is converted to the server's local time before
                            // formatting.
                            fieldValueString = GetDateAsString(postScanDocument.CreatedUtc.Value.ToLocalTime());
                            break;

                        case "PagesCaptured":
                            // "N0" adds group separators and drops decimals; for example, 1234
                            // becomes "1,234" under an en-US culture.
                            fieldValueString = postScanDocument.PagesCaptured.Value.ToString("N0");
                            break;

                        default: object columnValue = columnInfo.GetValueByPostScanDocument(postScanDocument, true);

                            if (columnValue != null)
                                fieldValueString = columnValue.ToString();
                            break;
                    }

                    AddMetadataToCard(columnInfo, fieldValueString, contentCard);
                }                
                
                // The post-scan id fills both id arguments of the detail action, as it does for
                // the content item above.
                contentCard.ClientEvents_OnClick = ActionGenerator.GetDocumentDetailAction(_contentLocation, postScanDocument.Id.Value, postScanDocument.Id.Value);
                DownloadHelper.AddDownloadDynamicActionToCard(contentCard, postScanDocument.Id.Value);

                contentCardCollection.Add(contentCard);
            }

            return contentCardCollection;
        }
    }
}
