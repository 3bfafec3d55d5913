/*
 * Renders the document results grid's row icons for queue type, approval direction or document
 * status, and turns thumbnail cells into markup that a client script fills in later. It also
 * handles the grid's events for moving columns, sorting, paging, filtering and Excel export.
 * Sorting, filtering, column moves and sort removal all end in SaveGridLayout, which deletes the
 * user's stored GridResultsField rows for the grid and writes one row per entry of ColumnInfoItems
 * with its order, sort position and filter. Handlers set the shared flags bindDataInPost and
 * resetGridState, and RestoreGridState reads resetGridState and gridInfo to register a startup
 * script that restores checked rows, the selected row and the scroll position. The queue buttons
 * redirect to this same page with a query-string flag that chooses another queue grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Dravobex.ContentCentral.BusinessObjects;
using Infragistics.Web.UI.GridControls;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.WebUI.Actions
{
    public partial class DocumentResults : SecurityBasePage
    {
        // This event handler makes changes to the grid rows when they are bound to datasource
        protected void wgResults1_InitializeRow(object sender, Infragistics.Web.UI.GridControls.RowEventArgs e)
        {
            // Working variables shared by the switch branches; gri is reassigned several times
            // inside the default branch.
            GridRecordItem gri = null;
            Image imgCtrl = null;
            string typeToken = string.Empty;
            GridRecordItem gri2 = null;

            // gridType decides which icon column is filled: coding queues show the queue type,
            // approval queues show the step direction, and every other grid gets a computed
            // document status icon.
            switch (gridType)
            {
                case GridColumn.TypeOfGrid.CodingQueue:
                case GridColumn.TypeOfGrid.AdminCodingQueue:
                    // Use Type of Queue of document to add queue icons
                    gri = e.Row.Items.FindItemByKey("fldQueueType");
                    // gri is used without a null check, so coding queue rows are expected to carry
                    // an item keyed "fldQueueType".
                    typeToken = gri.Text;

                    GridRecordItem gridRow = e.Row.Items.FindItemByKey("colQueueType") as GridRecordItem;
                    if (gridRow != null)
                    {
                        // The Image is used below without a null check, so the colQueueType
                        // template is expected to contain ibQueueType.
                        imgCtrl = gridRow.FindControl("ibQueueType") as Image;

                        QCardQueueType qType;
                        // Enum.Parse accepts a member name or a numeric string; any failure, an
                        // empty cell text included, is caught and falls back to Catalog, so an
                        // unrecognised token shows the shared queue icon.
                        try
                        {
                            // Get the queue item
                            qType = (QCardQueueType)Enum.Parse(typeof(QCardQueueType), typeToken);
                        }
                        catch
                        {
                            qType = QCardQueueType.Catalog;
                        }

                        // Only User and Catalog set an icon; any other parsed value leaves the
                        // image as the template renders it.
                        if (qType == QCardQueueType.User)
                        {
                            // Set image for personal
                            imgCtrl.ImageUrl = "~/Classic/images/cq_personal.png";
                            imgCtrl.AlternateText = GetLocalResourceObject("SR_DocBelongsPersonalQueue").ToString();
                        }
                        else if (qType == QCardQueueType.Catalog)
                        {
                            // Set image for shared
                            imgCtrl.ImageUrl = "~/Classic/images/cq_shared.png";
                            imgCtrl.AlternateText = GetLocalResourceObject("SR_DocBelongsSharedQueue").ToString();
                        }
                    }
                    break;

                case GridColumn.TypeOfGrid.ApprovalQueue:
                case GridColumn.TypeOfGrid.AdminApprovalQueue:
                    // Use Approval Process status of document to add arrow icons
                    gri = e.Row.Items.FindItemByKey(fldQueueType);
                    typeToken = gri.Text;

                    gri2 = e.Row.Items.FindItemByKey("colApprovalProcessDirection");
                    if (gri2 != null)
                    {
                        imgCtrl = gri2.FindControl("ibApprovalProcessDirection") as Image;

                        ApprovalProcessStep.DirectionType dirType;
                        // A token that does not parse falls back to Approved, so the row shows the
                        // approved arrow and the "previous user approved" text.
                        try
                        {
                            // Get the direction item
                            dirType = (ApprovalProcessStep.DirectionType)Enum.Parse(typeof(ApprovalProcessStep.DirectionType), typeToken);
                        }
                        catch
                        {
                            dirType = ApprovalProcessStep.DirectionType.Approved;
                        }

                        // Only New, Approved and Rejected set an icon; any other direction leaves
                        // the image unchanged.
                        switch (dirType)
                        {
                            case ApprovalProcessStep.DirectionType.New:
                                // Set image for new document
                                imgCtrl.ImageUrl = "~/Classic/images/ap_new.png";
                                // This branch runs only for ApprovalQueue and AdminApprovalQueue,
                                // so exactly one of these two alt texts is applied for a New step.
                                if (gridType == GridColumn.TypeOfGrid.AdminApprovalQueue) imgCtrl.AlternateText = GetLocalResourceObject("SR_UserFirstReceive").ToString();
                                if (gridType == GridColumn.TypeOfGrid.ApprovalQueue) imgCtrl.AlternateText = GetLocalResourceObject("SR_YouFirstReceive").ToString();
                                break;

                            case ApprovalProcessStep.DirectionType.Approved:
                                // Set image for document in ap queue
                                imgCtrl.ImageUrl = "~/Classic/images/ap_approved.png";
                                imgCtrl.AlternateText = GetLocalResourceObject("SR_PreviousUserApproved").ToString();
                                break;

                            case ApprovalProcessStep.DirectionType.Rejected:
                                // Set image for document rejected
                                imgCtrl.ImageUrl = "~/Classic/images/ap_rejected.png";
                                imgCtrl.AlternateText = GetLocalResourceObject("SR_PreviousUserRejected").ToString();
                                break;
                        }
                    }
                    break;

                default:
                    // Use Document ID field to access data
                    gri = e.Row.Items.FindItemByKey(fldDocId);
                    // The cell text is expected to be the document's Guid; it is parsed below.
                    string docToken = gri.Text;

                    TemplateDataField tdf = wgResults1.Columns.FromKey("colDocumentStatus") as TemplateDataField;
                    if (tdf != null)
                    {
                        // The status column is unhidden while the first row (Index 0) is
                        // initialised; with no rows bound it keeps whatever Hidden state it
                        // already had.
                        if (e.Row.Index == 0) tdf.Hidden = false;

                        gri = e.Row.Items.FindItemByKey("colDocumentStatus");
                        imgCtrl = gri.FindControl("ibDocumentStatus") as Image;
                        if (imgCtrl != null)
                        {
                            Guid gDocId = Guid.Empty;
                            // An unparsable id is swallowed and leaves Guid.Empty; the icon is
                            // then set only if LoadByPrimaryKey still finds a document.
                            try
                            {
                                gDocId = new Guid(docToken);
                            }
                            catch
                            {
                            }

                            Document doc = new Document();
                            // Each bound row makes its own Document load and up to four count or
                            // existence calls, so the work per page grows with the number of rows
                            // shown.
                            if (doc.LoadByPrimaryKey(gDocId))
                            {
                                string sAltText = GetLocalResourceObject("SR_DocStatus").ToString() + " ";
                                // sImage stays empty when the user may edit, the document is not
                                // checked out and the apSettings condition below fails; the image
                                // then gets an empty URL and the alt text holds only the label.
                                string sImage = "";

                                // The first match wins, in this order: an approval step for the
                                // current user, any approval step, the user's work queue, any work
                                // queue, then the check-out state; a document in both the user's
                                // approval queue and some work queue shows ap_myqueue.
                                if (ApprovalProcessStepCollection.GetCountByDocumentAndUser(gDocId, currentUserId) > 0)
                                {
                                    sAltText += " " + GetLocalResourceObject("SR_DocInYourAPQ").ToString();
                                    sImage = "~/Classic/images/ap_myqueue.png";
                                }
                                else if (ApprovalProcessStepCollection.GetCountByDocument(gDocId) > 0)
                                {
                                    sAltText += " " + GetLocalResourceObject("SR_DocOnAP").ToString();
                                    sImage = "~/Classic/images/ap_otherqueue.png";
                                }
                                else if (WorkQueueDocumentCollection.WorkQueueDocumentExistsForUser(gDocId, currentUserId))
                                {
                                    sAltText += " " + GetLocalResourceObject("SR_DocInYourWorkQ").ToString();
                                    sImage = "~/Classic/images/wq_myqueue.png";
                                }
                                else if (WorkQueueDocumentCollection.GetCountByDocument(gDocId) > 0)
                                {
                                    sAltText += " " + GetLocalResourceObject("SR_DocOnWorkQ").ToString();
                                    sImage = "~/Classic/images/wq_otherqueue.png";
                                }
                                else
                                {
                                    // Check for check out permissions
                                    if (HasUnifiedDocPermission(
                                        (Guid)doc.DocTypeId, currentUserId, (Guid)doc.Id, 
                                        p => p.AllowDocEdit, 
                                        _statusIconDocTypePermissions,
                                        _statusIconCreatorPermissions))
                                    {
                                        // Check for check out status
                                        DocumentCheckedOutCollection dcoc = doc.DocumentCheckedOutCollectionByDocumentId;

                                        // An empty DocumentCheckedOutCollection means no one holds
                                        // the document.
                                        if (dcoc.Count == 0)
                                        {
                                            // With check-out disabled in apSettings, check-out is
                                            // still offered when the document has no approval
                                            // steps.
                                            if (apSettings.AllowCheckOut || (!apSettings.AllowCheckOut && ApprovalProcessStepCollection.GetCountByDocument(gDocId) == 0))
                                            {
                                                // Document Available for Checkout
                                                sAltText += " " + GetLocalResourceObject("SR_DocAvailableCheckOut").ToString(); 
                                                sImage = "~/Classic/images/checkout.png";
                                            }
                                        }
                                        else
                                        {
                                            // Only the first check-out record is compared with the
                                            // current user.
                                            if (dcoc[0].UserId == currentUserId)
                                            {
                                                // Document Checked Out by you
                                                sAltText += " " + GetLocalResourceObject("SR_DocCheckedOutByYou").ToString();
                                                sImage = "~/Classic/images/checkin.png";
                                            }
                                            else
                                            {
                                                // Document Checked Out by other user
                                                sAltText += " " + GetLocalResourceObject("SR_DocCheckedOutAnotherUser").ToString();
                                                sImage = "~/Classic/images/checkedout.png";
                                            }
                                        }
                                    }
                                    else
                                    {
                                        sAltText += " " + GetLocalResourceObject("SR_NoPermissionCheckOut").ToString();
                                        sImage = "~/Classic/images/checkoutdisabled.png";
                                    }
                                }

                                // Set status image and tooltip
                                imgCtrl.ImageUrl = sImage;
                                imgCtrl.AlternateText = sAltText;
                            }
                        }
                    }
                    break;
            }

            // Runs after the switch for every grid type; the Thumbnail cell's raw text is replaced
            // with the markup built below.
            if (e.Row.Items.FindItemByKey("Thumbnail") != null)
            {
                GridRecordItem thumbnailHeaderCell = e.Row.Items.FindItemByKey("Thumbnail");
                thumbnailHeaderCell.Text = GetThumbnailCellTextAndUpdateThumbnailScript(thumbnailHeaderCell);
            }
        }

        /// <summary>
        /// Builds the HTML for one thumbnail cell. A source seen before reuses its element id. A
        /// new source gets a fresh Guid stored in dThumbnailIdPath (Guid to source) and
        /// dThumbnailIdIndex (Guid to element id), plus a line appended to thumbnailScript that
        /// sets the element's src to ShowThumbnail.aspx with that Guid. The img is rendered with an
        /// empty src, so the picture appears only when thumbnailScript runs in the browser.
        /// </summary>
        protected string GetThumbnailCellTextAndUpdateThumbnailScript(GridRecordItem gri)
        {
            var thumbnailHtmlSource = gri.Text;

            // Empty text, or text equal to disabledThumbnail, gets the generic placeholder image
            // instead.
            if (!string.IsNullOrEmpty(thumbnailHtmlSource) && thumbnailHtmlSource != disabledThumbnail)
            {
                Guid thumbnailId = Guid.Empty;
                var thumbnailHtmlId = "cctn_";

                if (dThumbnailIdPath.ContainsValue(thumbnailHtmlSource))
                {
                    // This is a reverse lookup by value; a source is only added when it is absent,
                    // so each source maps to a single Guid and First finds it.
                    thumbnailId = dThumbnailIdPath.Where(x => x.Value == thumbnailHtmlSource).Select(x => x.Key).First();
                    thumbnailHtmlId = dThumbnailIdIndex.Where(x => x.Key == thumbnailId).Select(x => x.Value).First();
                }
                else
                {
                    thumbnailId = Guid.NewGuid();
                    dThumbnailIdPath.Add(thumbnailId, thumbnailHtmlSource);
                    // The counter is incremented before use, so the first new thumbnail gets the
                    // id "cctn_1", the next "cctn_2", and so on.
                    thumbnailImageIndexCounter++;
                    thumbnailHtmlId += thumbnailImageIndexCounter.ToString("N0"); // add unique id for the image element

                    dThumbnailIdIndex.Add(thumbnailId, thumbnailHtmlId);

                    // A slash is added only when ApplicationPath lacks one: "/" gives
                    // "/Classic/Actions/...", and "/app" gives "/app/Classic/Actions/...". The "N"
                    // format writes the Guid as 32 hex digits without hyphens.
                    string thumbnailSrc = Request.ApplicationPath + (Request.ApplicationPath.EndsWith("/") ? "" : "/") + "Classic/Actions/ShowThumbnail.aspx?id=" + thumbnailId.ToString("N");
                    // The script looks up the element by id and sets its src only if that element
                    // exists on the page.
                    thumbnailScript += string.Format("var {0}=document.getElementById('{0}');" +
                                                    "if({0}){0}.src='{1}';",
                                                    thumbnailHtmlId, thumbnailSrc);
                }

                // The width comes from gridSettings.ThumbnailWidth and the src is left empty for
                // the script to fill.
                thumbnailHtmlSource = string.Format("<img id=\"{0}\" border=\"0\" style=\"width:{1}px;\" src=\"\" alt=\"\" />", thumbnailHtmlId, gridSettings.ThumbnailWidth);
            }
            else
            {
                // The placeholder is wrapped in a div of the thumbnail width and offset from the
                // top by genericThumbnailMarginTop.
                thumbnailHtmlSource = string.Format("<div style=\"width:{0}px\">", gridSettings.ThumbnailWidth) +
                    string.Format("<img border=\"0\" style=\"margin-top:{0}px\" src=\"", genericThumbnailMarginTop) + Request.ApplicationPath +
                    (Request.ApplicationPath.EndsWith("/") ? "" : "/") +
                    "Classic/images/thumbnail_none.png\" alt=\"\" /></div>";
            }

            return thumbnailHtmlSource;
        }

        protected void wgResults1_CustomDataBinding(object sender, DataBindingEventArgs e)
        {
            // Cancelling the grid's own binding and supplying dtResults means dtResults and
            // recordTotal must already be filled when the grid binds.
            e.Cancel = true;
            e.DataSource = dtResults;
            // The total reported to the grid is recordTotal rather than the number of rows in
            // dtResults.
            e.SelectArguments.TotalRowCount = recordTotal;
        }

        /// <summary>
        /// Reloads the stored column order first, then shifts the moved column in ColumnInfoItems
        /// by the difference in visible index and saves. Example: a column at list index 7 dragged
        /// from visible index 5 to 2 gives colPos 3 and newPos 4.
        /// </summary>
        protected void wgResults1_ColumnMoved(object sender, ColumnMovingEventArgs e)
        {
            // Get fields property previous state
            GetSortedColumnsFromDB();

            // Get ColumnInfo by Key
            GridColumn.ColumnInfo ci = ColumnInfoItems.FromKey(e.Column.Key);
            if (ci != null)
            {
                // Get current position
                int cIndex = ColumnInfoItems.Items.IndexOf(ci);
                // A key that is not in ColumnInfoItems skips the reorder, but the layout is still
                // saved below.
                if (cIndex > -1)
                {
                    if (e.PreviousVisibleIndex > e.Column.VisibleIndex) // Column drag left
                    {
                        // Get number of column moved
                        int colPos = e.PreviousVisibleIndex - e.Column.VisibleIndex;

                        // Calculate New Position
                        int newPos = cIndex - colPos;
                        if (newPos >= 0)
                        {
                            // Reorder
                            ColumnInfoItems.Remove(ci);
                            // Removing first shifts only the items after cIndex; for a left move
                            // newPos is below cIndex, so the target index is unaffected.
                            ColumnInfoItems.Insert(newPos, ci);
                        }
                    }
                    else if (e.PreviousVisibleIndex < e.Column.VisibleIndex) // Column drag right
                    {
                        // Get number of column moved
                        int colPos = e.Column.VisibleIndex - e.PreviousVisibleIndex;

                        // Calculate New Position
                        int newPos = cIndex + colPos;
                        // Example: cIndex 2 dragged from visible index 1 to 4 gives colPos 3 and
                        // newPos 5; after the removal the list is one shorter, and the column is
                        // inserted at 5.
                        if (newPos >= 0)
                        {
                            // Reorder
                            ColumnInfoItems.Remove(ci);
                            ColumnInfoItems.Insert(newPos, ci);
                        }
                    }
                }
            }

            // resetGridState is false here, so checked rows, selection and scroll survive a column
            // move, while bindDataInPost asks for the data to be bound again on this post.
            SaveGridLayout();
            resetGridState = false;
            bindDataInPost = true;
        }

        /// <summary>
        /// For an ApprovalQueue with disableAPSelect the handler returns early, so the sort is
        /// neither read nor saved.
        /// </summary>
        protected void wgResults1_ColumnSorted(object sender, SortingEventArgs e)
        {
            // disable sorting for these grids...
            if (gridType == GridColumn.TypeOfGrid.ApprovalQueue && disableAPSelect) return;

            // The sort is read from the grid here, not from the database, so SaveGridLayout stores
            // the new order; paging then returns to the first page and the grid state is reset.
            GetSortedColumnsFromGrid();
            SaveGridLayout();
            GridPageNumber = 0;
            bindDataInPost = true;
            resetGridState = true;

            // Show/hide remove sorting button
            lbRemoveSorting.Visible = SortedColumns.Count > 0;
        }

        #region Page navigation methods

        /// <summary>
        /// A page change rebuilds the grid and resets its state, so the checked rows and scroll
        /// position of the previous page are cleared.
        /// </summary>
        protected void wgResults1_PageIndexChanged(object sender, PagingEventArgs e)
        {
            BuildGrid(false);
            resetGridState = true;
        }

        #endregion Page navigation methods

        #region Filtering methods

        // Method is handled for server side filtering
        protected void wgResults1_DataFiltered(object sender, FilteredEventArgs e)
        {
            // disable filtering for these grids...
            if (gridType == GridColumn.TypeOfGrid.ApprovalQueue && disableAPSelect) return;

            // The sort comes from the stored layout, while SaveGridLayout reads the new filters
            // straight from wgResults1.
            GetSortedColumnsFromDB();
            SaveGridLayout();

            // Reset paging
            GridPageNumber = 0;

            // Clear count
            Session.Remove("parmSearchResults_Count_int");

            bindDataInPost = true;
            resetGridState = true;
        }

        protected void lbRemoveSorting_Click(object sender, EventArgs e)
        {
            // With SortedColumns empty, SaveGridLayout writes SortIndex 0 for every column.
            SortedColumns.Clear();
            SaveGridLayout();
            GridPageNumber = 0;
            BuildGrid(false);
            resetGridState = true;
            lbRemoveSorting.Visible = false;
        }

        protected void lbRemoveFilters_Click(object sender, EventArgs e)
        {
            // Filters are cleared before saving so that no column is stored with a filter.
            wgResults1.Behaviors.Filtering.ColumnFilters.Clear();
            GetSortedColumnsFromDB();
            SaveGridLayout();

            // Reset paging
            GridPageNumber = 0;

            // Clear count
            Session.Remove("parmSearchResults_Count_int");

            BuildGrid(false);
            resetGridState = true;
            lbRemoveFilters.Visible = false;
        }

        // Method builds filter drop down list
        protected Dictionary<string, List<object>> wgResults1_PopulateUniqueFilterValues(object sender)
        {
            Dictionary<string, List<object>> dict = new Dictionary<string, List<object>>();

            return dict;
        }

        #endregion Filtering methods

        protected void ibRefresh_Click(object sender, EventArgs e)
        {
            // Rebuilds the grid with false, the same flag the paging and sort-removal handlers
            // use; the export handler passes true.
            BuildGrid(false);
        }

        /// <summary>
        /// Drops the cached grid state in session and redirects to the same path with every query
        /// parameter except "id". Example: "?id=5&amp;codingqueue=1" becomes "?codingqueue=1".
        /// </summary>
        protected void lbShowAll_Click(object sender, EventArgs e)
        {
            // Reset grid cached info var
            Session.Remove("parmGlobal_GridInfo_gridInfo");

            // Build URL without id parameter.
            string queryString = "";
            // The first kept parameter is prefixed with "?" and the rest with "&".
            for (int i = 0; i < Request.QueryString.Count; i++)
            {
                if (Request.QueryString.Keys[i] != "id")
                {
                    queryString += (string.IsNullOrEmpty(queryString) ? "?" : "&") +
                                    Request.QueryString.Keys[i] + "=" + Request.QueryString[i];
                }
            }

            // Redirect to last browse state
            Response.Redirect((Request.Path + queryString).Replace("+", "%2b"));
        }

        protected void lbAdminQueue_Click(object sender, EventArgs e)
        {
            // Approval and history approval grids go to the admin approval queue, coding to admin
            // coding, and work to admin work; other grid types stay on the page.
            if (gridType == GridColumn.TypeOfGrid.ApprovalQueue ||
                gridType == GridColumn.TypeOfGrid.HistoryApprovalQueue)
            {
                Response.Redirect("~/Classic/Actions/DocumentResults.aspx?" + "adminapprovalqueue=1");
            }
            else if (gridType == GridColumn.TypeOfGrid.CodingQueue)
            {
                Response.Redirect("~/Classic/Actions/DocumentResults.aspx?" + "admincodingqueue=1");
            }
            else if (gridType == GridColumn.TypeOfGrid.WorkQueue)
            {
                Response.Redirect("~/Classic/Actions/DocumentResults.aspx?" + "adminworkqueue=1");
            }
        }

        protected void lbHistoryQueue_Click(object sender, EventArgs e)
        {
            // Only the approval and admin approval grids can switch to the history view.
            if (gridType == GridColumn.TypeOfGrid.ApprovalQueue || 
                gridType == GridColumn.TypeOfGrid.AdminApprovalQueue)
            {
                Response.Redirect("~/Classic/Actions/DocumentResults.aspx?" + "historyapprovalqueue=1");
            }
        }

        protected void lbMyQueue_Click(object sender, EventArgs e)
        {
            // Each admin or history grid redirects back to the matching personal queue.
            if (gridType == GridColumn.TypeOfGrid.AdminApprovalQueue || 
                gridType == GridColumn.TypeOfGrid.HistoryApprovalQueue)
            {
                Response.Redirect("~/Classic/Actions/DocumentResults.aspx?" + "approvalqueue=1");
            }
            else if (gridType == GridColumn.TypeOfGrid.AdminCodingQueue)
            {
                Response.Redirect("~/Classic/Actions/DocumentResults.aspx?" + "codingqueue=1");
            }
            else if (gridType == GridColumn.TypeOfGrid.AdminWorkQueue)
            {
                Response.Redirect("~/Classic/Actions/DocumentResults.aspx?" + "workqueue=1");
            }
        }

        protected void listCatalogAndDocTypes_SelectedIndexChanged(object sender, EventArgs e)
        {
            BuildGrid(false);
            // RegisterStartupScript keeps only the first script registered under a given type and
            // key, and RestoreGridState also uses "GridScript", so whichever registers first is
            // the one emitted.
            ClientScript.RegisterStartupScript(GetType(), "GridScript", "gridReset = true;", true);
        }

        #region Grid config methods

        /// <summary>
        /// Loads the user's stored column settings into grfc and reports whether any were found.
        /// BrowseCatalog first tries the layout saved for browsePath and, if that is empty, falls
        /// back to the generic BrowseCatalog layout only when allowBrowserTemplate is true.
        /// CheckedOut grids share the Search layout.
        /// </summary>
        public bool LoadUserGridResultsFields(GridResultsFieldCollection grfc, bool allowBrowserTemplate)
        {
            // Folder grids are saved by folder name
            if (gridType == GridColumn.TypeOfGrid.BrowseCatalog)
            {
                grfc.LoadByGridTypeAndParameter(currentUserId, gridType, browsePath);
                if (grfc.Count > 0) return true;

                return allowBrowserTemplate && grfc.LoadByGridType(currentUserId, gridType, false);
            }
            else
            {
                // no special gridResultsFields for grids of 'GridType.CheckedOutDocuments'
                GridColumn.TypeOfGrid gt = GridColumn.TypeOfGrid.CheckedOut == gridType ? GridColumn.TypeOfGrid.Search : gridType;
                return grfc.LoadByGridType(currentUserId, gt, false);
            }
        }

        // Method save layout columns settings by type of grid
        protected void SaveGridLayout()
        {
            // Get document folder for "Browse of Folders" settings
            Guid gFolderId = Guid.Empty;
            // gFolderId stays Guid.Empty for other grids or when browsePath does not resolve to a
            // folder.
            if (gridType == GridColumn.TypeOfGrid.BrowseCatalog)
            {
                DocumentFolder docFolder = new DocumentFolder();
                if (docFolder.LoadByFolder(browsePath))
                {
                    gFolderId = docFolder.Id.Value;
                }
            }

            // Clean colum settings from DB by user and type of grid
            GridResultsFieldCollection col = new GridResultsFieldCollection();

            // Passing false means a folder browse deletes only that folder's rows and leaves the
            // generic BrowseCatalog layout alone.
            bool allowBrowserTemplate = false;
            if (LoadUserGridResultsFields(col, allowBrowserTemplate))
            {
                foreach (GridResultsField grf in col)
                {
                    if (grf.GridColumnKey == "Thumbnail" && !gridSettings.EnableThumbnails)
                        continue; // don't mess with user's thumbnail settings if thumbnail are disabled...
                    grf.MarkAsDeleted();
                }
                // The deletions are written in one Save before the new rows are created.
                col.Save();
            }

            // userGridResultsFields is rebuilt from scratch and ends holding exactly the rows
            // written below.
            userGridResultsFields = new GridResultsFieldCollection();

            foreach (GridColumn.ColumnInfo columnInfo in ColumnInfoItems.Items)
            {
                GridResultsField grf = new GridResultsField();
                grf.UserId = currentUserId;
                grf.FieldTypeEnum = columnInfo.FieldTypeEnum;
                grf.GridColumnKey = columnInfo.Key;

                // Guid.Empty leaves DocumentFolderId unset, so the row belongs to the grid type
                // rather than to a folder.
                if (!gFolderId.Equals(Guid.Empty)) grf.DocumentFolderId = gFolderId;

                // no special gridResultsFields for grids of 'GridType.CheckedOutDocuments'
                GridColumn.TypeOfGrid gt = GridColumn.TypeOfGrid.CheckedOut == gridType ? GridColumn.TypeOfGrid.Search : gridType;

                grf.GridType = gt.ToString(); // Set Grid Type...
                // FieldOrder is the column's position in ColumnInfoItems, which is how a column
                // move persists.
                grf.FieldOrder = ColumnInfoItems.Items.IndexOf(columnInfo);
                grf.SortIndex = 0;

                // Get sorted column if exists
                SortedColumn sc = SortedColumns.FirstOrDefault(x => string.Compare(x.Key, columnInfo.Key, true) == 0);
                if (sc != null)
                {
                    // Set sort properties
                    grf.SortDirection = sc.Direction;
                    grf.SortIndex = SortedColumns.IndexOf(sc) + 1;
                }

                // Try to save the filter...
                if (wgResults1.Behaviors.Filtering.ColumnFilters[columnInfo.Key] != null)
                {
                    // The filter is cast straight to ColumnFilter2, and only text, number and date
                    // rules are stored.
                    ColumnFilter2 columnFilter = (ColumnFilter2)wgResults1.Behaviors.Filtering.ColumnFilters[columnInfo.Key];
                    grf.IsFiltered = true;

                    if (columnFilter.Condition is RuleTextNode2)
                    {
                        RuleTextNode2 textNode = columnFilter.Condition as RuleTextNode2;
                        grf.FilterCondition = textNode.Rule.ToString();
                        // An empty text value keeps the condition but stores no FilterText.
                        if (!string.IsNullOrEmpty(textNode.Value)) grf.FilterText = textNode.Value;
                    }
                    else if (columnFilter.Condition is RuleNumberNode2)
                    {
                        RuleNumberNode2 intNode = columnFilter.Condition as RuleNumberNode2;
                        grf.FilterCondition = intNode.Rule.ToString();
                        grf.FilterNumeric = intNode.Value;
                    }
                    else if (columnFilter.Condition is RuleDateNode2)
                    {
                        RuleDateNode2 dateNode = columnFilter.Condition as RuleDateNode2;
                        grf.FilterCondition = dateNode.Rule.ToString();
                        DateTime dt = dateNode.Value;
                        // A date equal to the default DateTime counts as no value. Only years from
                        // 1753 on are stored, which is the lower limit of SQL Server's datetime
                        // type. The year is checked on the date part, but the full dateNode.Value
                        // with its time is what gets stored.
                        if (dt.Date != new DateTime().Date)
                        {
                            // Fix SQL datetime oveflow exception
                            dt = dateNode.Value.Date;
                            if (dt.Year >= 1753) grf.FilterDate = dateNode.Value; // set filter
                        }
                    }
                }

                // Save setting
                grf.Save();

                // added to the list...
                userGridResultsFields.AttachEntity(grf);
            }
        }

        /// <summary>
        /// With resetGridState set, the saved state is first cleared to page 1, row 0, no checked
        /// rows and no scroll. The script is then registered only when gridInfo was recorded for
        /// this same grid type and folder.
        /// </summary>
        protected void RestoreGridState()
        {
            if (resetGridState)
            {
                gridInfo.CheckedRowNumbers = new int[0];
                gridInfo.SelectedPageNumber = 1;
                gridInfo.SelectedRowNumber = 0;
                gridInfo.DivScrollLeft = 0;
                gridInfo.DivScrollTop = 0;
            }

            if (gridInfo.GridType == gridType && gridInfo.FolderName == browsePath)
            {
                string jScript = "";

                // Register script to restore grid state
                if (gridInfo.CheckedRowNumbers != null && gridInfo.CheckedRowNumbers.Length > 0)
                {
                    // Transform into array format
                    string rowNumbers = "[";
                    // Example: checked rows {2, 5} become "[2,5,", then "[2,5]" after the trailing
                    // comma is trimmed.
                    Array.ForEach(gridInfo.CheckedRowNumbers, delegate(int rowNum)
                    {
                        rowNumbers += rowNum.ToString() + ",";
                    });
                    rowNumbers = rowNumbers.TrimEnd(',');
                    rowNumbers += "]";

                    jScript += string.Format("gridCheckedRowNumbers = {0};\n", rowNumbers);
                }

                // Row 0 passes this test, so a reset still tells the client to select the first
                // row.
                if (gridInfo.SelectedRowNumber >= 0)
                {
                    jScript += string.Format("gridSelectedRowNumber = {0};\n", gridInfo.SelectedRowNumber);
                }

                // Only the vertical scroll is sent; DivScrollLeft is never written to the script.
                if (gridInfo.DivScrollTop > 0)
                {
                    jScript += string.Format("gridDivScrollTop = {0};\n", gridInfo.DivScrollTop);
                }

                if (resetGridState)
                    jScript += "gridReset = true;\n";

                ClientScript.RegisterStartupScript(
                    GetType(),
                    "GridScript",
                    jScript,
                    true);
            }
        }

        #endregion Grid config methods

        /// <summary>
        /// The grid is rebuilt with true before exporting. AllDataInDataSource exports every row in
        /// the data source rather than only the page on screen. The Excel 97-2003 workbook format
        /// matches the ".xls" download name.
        /// </summary>
        protected void ibExportToExcel_Click(object sender, ImageClickEventArgs e)
        {
            // Populate grid again!
            BuildGrid(true);

            // prevent export to resend data extra requests
            WebExcelExporter1.DownloadName = GetLocalResourceObject("SR_Documents").ToString() + ".xls";
            WebExcelExporter1.ExportMode = ExportMode.DownloadHeader;
            WebExcelExporter1.DataExportMode = DataExportMode.AllDataInDataSource;
            WebExcelExporter1.WorkbookFormat = Infragistics.Documents.Excel.WorkbookFormat.Excel97To2003;
            WebExcelExporter1.Export(wgResults1);
        }
    }
}
