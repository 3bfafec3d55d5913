/*
 * Builds the content cards and counts for a grid of completed approval processes belonging to the
 * current user. The constructor fixes the grid type to HistoryApprovalQueue, and the queries read
 * state held by the base class (_currentUser, _filters, _dataOrder, Fields). GetContentCardsByPage
 * loads one page of completion records and turns each into a card with a thumbnail, column
 * metadata and actions. The caller passes the same dictionary by ref to successive page calls, so
 * cards that share a thumbnail path reuse one thumbnail id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.Action;
using Dravobex.ContentCentral.WebUI.Favorites;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;
using Dravobex.ContentCentral.WebUI.PacketList;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess
{
    public class ContentCardCollectionHistoryApprovalQueueDataSource : ContentCardCollectionDocumentDataSource
    {
        #region Constructors
            
        /// <summary>
        /// Passes TypeOfGrid.HistoryApprovalQueue to the base constructor and leaves the other
        /// optional base arguments null.
        /// </summary>
        public ContentCardCollectionHistoryApprovalQueueDataSource(Page page, User currentUser, Guid? documentId, 
            System.Web.SessionState.HttpSessionState sessionState) : base(page, currentUser, documentId, null, sessionState, TypeOfGrid.HistoryApprovalQueue, null, null)
        {

        }

        #endregion

        public override DocTypeCollection GetDocTypesInDataset(ColumnFilters2 filters)
        {
            var docTypes = new DocTypeCollection();
            // Lists only the doc types that occur in the current user's completed approval
            // processes under the given filters.
            docTypes.LoadByCompletedApprovalProcesses(_currentUser.Id.Value, filters, null);
            return docTypes;
        }

        public override int GetTotalFiles()
        {
            // The count is queried once and then served from TotalFilesCached for as long as that
            // property holds a value, so later filter changes are not reflected until it is
            // cleared.
            if (!TotalFilesCached.HasValue)
            {
                TotalFilesCached = ApprovalProcessCompletionCollection.GetCountByAdmin(_currentUser.Id.Value, _documentId, _filters, Fields);
            }

            return TotalFilesCached.Value;
        }

        public override List<ContentCard> GetContentCardsByPage(int pageNumber, int pageSize,
            ref Dictionary<Guid, string> distinctThumbnailPathsFromDataset)
        {
            var cards = new List<ContentCard>();

            var items = new ApprovalProcessCompletionCollection();
            // The incoming page number is zero-based and the loader expects one-based pages, so
            // pageNumber 0 requests page 1. Sorting follows the current _dataOrder settings.
            items.LoadByAdminPaged(_currentUser.Id.Value, null, (1 + pageNumber), pageSize, _dataOrder.FieldDataType, _dataOrder.DataTable, _dataOrder.DataColumn, _dataOrder.Custom, _dataOrder.Descending, _filters, Fields);

            // These settings are read for every column below to decide whether checked-out
            // documents hide their metadata.
            ApprovalProcessSettings aps = new ApprovalProcessSettings();

            var businessHoursCalculation = new BusinessHoursCalculation("AdmCCWebsite");

            foreach (var item in items)
            {
                // Each card is a fresh instance of the wrapper user control, and its ID is derived
                // from the completion record's Id so it stays unique per row.
                var card = MaterialDesignUserControlWrapper.GetMaterialDesignUserControlByPageAndWrapperVirtualPath<ContentCard>(_page, "~/MaterialDesign/UserControlWrappers/ContentCardWrapper.ascx");
                card.ID = ComponentHelper.GetContentCardIdForGuid(item.Id.Value);

                var document = item.UpToDocumentByDocumentId;
                var docType = document.UpToDocTypeByDocTypeId;
                var catalog = docType.UpToCatalogByCatalogId;

                // Loads the current major version into the document before its file and thumbnail
                // are read below.
                document.CurrentVersionMajor.LoadCurrentMajor(item.DocumentId.Value);
                var current = document.CurrentVersionMajor;
                var currentFile = current.DocumentVersionFile;

                ContentItemHelper.AddDocumentIdToContentCardByContentItemId(ref card, item.Id.Value, document.Id.Value);

                card.Info0_PrimaryText = currentFile.BaseName;
               
                var thumbPath = item.UpToDocumentByDocumentId.CurrentVersionMajor.DocumentVersionFile.DocumentVersionThumbnail.ThumbnailPath;

                #region Avoid Unnecessarily Downloading of Duplicate Thumbnail

                // A new id is used only when the path has not been seen yet. If two cards share
                // path P, the first stores (g1, P) and the second finds P and reuses g1, so both
                // URLs request ?id=g1.
                var thumbId = Guid.NewGuid();

                if (distinctThumbnailPathsFromDataset.ContainsValue(thumbPath))
                {
                    // This lookup scans the whole dictionary by value, so it costs more as more
                    // distinct paths accumulate across pages.
                    thumbId = distinctThumbnailPathsFromDataset.Where(t => t.Value == thumbPath).First().Key;
                }
                else
                {
                    distinctThumbnailPathsFromDataset.Add(thumbId, thumbPath);
                }
                #endregion

                // Resolves the app-relative handler path to an absolute URL that carries the
                // thumbnail id.
                card.ThumbnailLocation = VirtualPathUtility.ToAbsolute(string.Format("~/ThumbnailHandler?id={0}", thumbId));
                card.EnableThumbnailOverlay = true;
                card.SetOverlayFileTypeByFilename(currentFile.BaseName);
                card.AllowSelect = true;
                // Renders the catalog and doc type on two lines through an HTML line break.
                card.Info0_SecondaryText = string.Format("{0}<br />{1}", catalog.Name, docType.Name);

                card.AddServerSideMetadataToCard(new ContentCardMetadata(ServerSideMetadataName_Catalog, catalog.Name));
                card.AddServerSideMetadataToCard(new ContentCardMetadata(ServerSideMetadataName_DocType, docType.Name));
               

                var dps = new DocPropsSettings();
                foreach (var column in Fields.Items)
                {
                    // When the settings hide checked-out documents and the first checkout belongs
                    // to another user, every column is skipped. The card is still added, but it
                    // carries no column metadata.
                    if (aps.AllowCheckOut && aps.HideWhenCheckedOut)
                    {
                        var docCheckedOuts = document.DocumentCheckedOutCollectionByDocumentId;

                        if (docCheckedOuts.Count > 0 && docCheckedOuts[0].UserId != _currentUser.Id.Value)
                            continue;
                    }

                    #region Set Metadata For Column

                    // Starts empty, so a column whose default lookup returns null still adds an
                    // empty value.
                    string val = string.Empty;
                    switch (column.Key)
                    {
                        case ServerSideMetadataName_Catalog:
                            val = catalog.Name;
                            break;
                        case "DocumentType":
                            val = docType.Name;
                            break;
                        case "Name":
                            val = card.Info0_PrimaryText;
                            break;
                        case "ApprovalProcess":
                            val = item.ApprovalProcessName;
                            break;
                        case "Action":
                            val = item.CompletionType;
                            break;
                        case "CompletedBy":
                            val = item.CompletionDomainUserName;
                            break;
                        case "Duration":
                            // Duration is the end time minus the start time. For example, 09:00 to
                            // 11:30 yields a 2:30 TimeSpan for GetDurationAsString to format. Both
                            // dates must be set, or Value throws.
                            val = this.GetDurationAsString(item.EndDateUtc.Value - item.StartDateUtc.Value);
                            break;
                        case "StartDate":
                            // Stored UTC times are shown in the server's local time.
                            val = GetDateAsString(item.StartDateUtc.Value.ToLocalTime());
                            break;
                        case "EndDate":
                            val = GetDateAsString(item.EndDateUtc.Value.ToLocalTime());
                            break;
                        default:
                            // Any column not handled above is read from the document and its
                            // current version. The DocPropsSettings flag decides whether dates
                            // include their time.
                            var value = column.GetValueByDocumentAndDocumentVersion(document, current, false, true, true, false, dps.DisplayTimeComponentOfDateInDocumentLists);

                            if (value != null)
                            {
                                val = value.ToString();
                            }
                            break;
                    }

                    AddMetadataToCard(column, val, card);

                    #endregion
                }

                // Clicking the card opens the document detail for this record within the current
                // content location.
                card.ClientEvents_OnClick = ActionGenerator.GetDocumentDetailAction(_contentLocation, item.Id.Value, document.Id.Value);
                ViewHistoryHelper.AddViewHistoryDynamicActionToCard(card, item.Id.Value);

                // The packet action receives the whole document rather than an id.
                PacketHelper.AddViewPacketDynamicActionToCard(card, document);

                DownloadHelper.AddDownloadDynamicActionToCard(card, item.Id.Value);
                EmailHelper.AddEmailDynamicActionToCard(card, item.Id.Value);
                EditHelper.AddEditDynamicActionToCard(card, item.Id.Value);
                FavoritesHelper.AddToggleUserDocumentFavoriteStaticActionToCard(card, item.Id.Value, _currentUser, document.Id.Value);
                cards.Add(card);
            }
            return cards;
        }

        /// <summary>
        /// Always reports true, so consumers treat this source as an approval queue.
        /// </summary>
        public override bool IsAnApprovalQueue
        {
            get
            {
                return true;
            }
        }
    }
}
