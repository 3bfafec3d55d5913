/*
 * Rebuilds the document results grid, wgResults1, for whichever view gridType selects. BuildGrid
 * creates a fresh dtResults and lets PrepareDataTableAndGrid collect filters, which are copied
 * into the grid's filter behaviour. A switch on gridType then hides or shows context menu entries
 * in uwmResultsMenu and calls the matching GetDataSet_ loader. After that, headers are set from
 * ColumnInfoItems and dtResults is bound. The rest hides key columns, turns off filtering where
 * needed, sends column indexes to client script and adjusts alignment and the frames when there
 * are no rows.
 */
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Brettle.Web.NeatUpload;
using Infragistics.Web.UI;
using Infragistics.Web.UI.EditorControls;
using Infragistics.Web.UI.GridControls;
using Infragistics.Web.UI.LayoutControls;
using Infragistics.Web.UI.NavigationControls;
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Dravobex.ContentCentral.WebUI.Actions
{
    public partial class DocumentResults : SecurityBasePage
    {
        #region BuildGrid

        /// <summary>
        /// buildForExport is used only by PrepareDataTableAndGrid. Everything else depends on page
        /// fields that must already be set: gridType, gridSettings, apSettings, packet, _edition,
        /// currentUser and ColumnInfoItems.
        /// </summary>
        protected void BuildGrid(bool buildForExport)
        {
            // CreateColumnInfo runs again on every postback except for the Search grid type. On
            // the first request it does not run here, so ColumnInfoItems must already be filled by
            // then.
            if (IsPostBack && gridType != GridColumn.TypeOfGrid.Search)
            {
                // after the first time through, if we're looking at a packet search result 
                // that is not a user search we have to BuildGrid to pick up the correct columns
                // because BuildForPacket() is called before we have figured out if this is a
                // packet search result or a user search
                //
                // we also have to rebuild if this is not the first time and the
                // grid type is not None (meaning more than the packet search tab)
                CreateColumnInfo();
            }

            // A new DataTable is made on every call, so rows from an earlier build are dropped
            // before any loader runs.
            dtResults = new DataTable();
            var filters = new ColumnFilters2();
            // PrepareDataTableAndGrid fills the local filter collection. Those filters are the
            // only ones copied into the grid below.
            PrepareDataTableAndGrid(buildForExport, filters);

            Infragistics.Web.UI.GridControls.ColumnFilters infColumnFilters = wgResults1.Behaviors.Filtering.ColumnFilters;
            // Clearing first means that repeated builds replace the grid's filters instead of
            // adding more copies of them.
            infColumnFilters.Clear();
            foreach (ColumnFilter2 cf in filters)
            {
                // Each filter is converted against wgResults1 itself, so the grid's columns need
                // to exist by this point.
                infColumnFilters.Add(cf.ToInfragisticsColumnFilter(wgResults1));
            }
            wgResults1.Rows.Clear();

            // The loaders get one more than GridPageNumber, so a GridPageNumber of 0 is passed as
            // page 1. The Search loader does not receive this value.
            var getPageFirst = GridPageNumber + 1;
            List<DocInfo> docInfoList;
            DocIdDocInfo docInfo;

            // Each case hides the menu entries that view does not offer and then calls its loader.
            // The loaders get the page, the page size, the grid's own filters cast to
            // ColumnFilters2, and true. Menu keys are a menu type name alone for a top-level
            // group, or the type name joined to a member for a single entry. A gridType not listed
            // here calls no loader, so an empty dtResults is bound.
            switch (gridType)
            {
                case GridColumn.TypeOfGrid.AllVersions:
                    HideMenuItem(typeof(UserMenuEditType).Name);
                    HideMenuItem(typeof(UserMenuModifyType).Name + UserMenuModifyType.CheckOut);
                    HideMenuItem(typeof(UserMenuViewType).Name);
                    HideMenuItem(typeof(UserMenuPdfStreamingType).Name);
                    HideMenuItem(typeof(UserMenuApprovalQueueType).Name);
                    HideMenuItem(typeof(UserMenuWorkQueueType).Name);
                    HideMenuItem(typeof(UserMenuFileType).Name + UserMenuFileType.AddToWorkQueue);

                    // The list comes from the page's query string through myUtil.
                    docInfoList = myUtil.GetDocInfoListByQueryStringId(this);
                    // With no document to show, the method returns at once. Binding, column
                    // hiding, the client scripts and the empty-result frame handling are all
                    // skipped, so the grid keeps its cleared rows and the filters copied above.
                    if (docInfoList == null ||
                        docInfoList.Count < 1)
                    {
                        return;
                    }

                    // Only the first entry is used. It must be a DocIdDocInfo, or the cast throws
                    // InvalidCastException.
                    docInfo = (DocIdDocInfo)docInfoList[0];

                    // HttpSessionState.Add replaces any value already stored under this key. The
                    // session therefore holds the document id from the most recent all-versions
                    // build.
                    Session.Add("parmDocumentResults_AllVersionsDocumentId_Guid", docInfo.DocId);

                    // Unlike the other loaders, this one also gets the id of the document whose
                    // versions are listed.
                    GetDataSet_AllVersions(
                        getPageFirst,
                        gridSettings.GridPageSize,
                        (ColumnFilters2)wgResults1.Behaviors.Filtering.ColumnFilters,
                        true,
                        docInfo.DocId);
                    break;
                case GridColumn.TypeOfGrid.BrowseCatalog:
                    HideMenuItem(typeof(UserMenuApprovalQueueType).Name);
                    HideMenuItem(typeof(UserMenuWorkQueueType).Name);

                    GetDataSet_BrowseCatalog(
                        getPageFirst,
                        gridSettings.GridPageSize,
                        (ColumnFilters2)wgResults1.Behaviors.Filtering.ColumnFilters,
                        true);
                    break;
                case GridColumn.TypeOfGrid.PacketSearch:
                    // packetPrimaryDocument is replaced on every build, so a primary document
                    // loaded by an earlier request is not kept.
                    packetPrimaryDocument = new Document();
                    // The split-packet entry is shown only in Enterprise or Hosting editions, only
                    // when packet is set, and only when LoadPrimaryByPacket returns true. In every
                    // other case this code leaves that entry as it is.
                    if (_edition == ContentCentralEdition.Enterprise ||
                        _edition == ContentCentralEdition.Hosting)
                    {
                        if (packet != null &&
                            packetPrimaryDocument.LoadPrimaryByPacket(packet))
                        {
                            ShowMenuItem(typeof(UserMenuFileType).Name + UserMenuFileType.SplitPacket);
                        }
                    }

                    HideMenuItem(typeof(UserMenuApprovalQueueType).Name);
                    HideMenuItem(typeof(UserMenuWorkQueueType).Name);

                    // CheckOut stays available only when the packet results come from a user
                    // search (packetSearchIsByUserSearch).
                    if (!packetSearchIsByUserSearch)
                    {
                        HideMenuItem(typeof(UserMenuModifyType).Name + UserMenuModifyType.CheckOut);
                    }
                    HideMenuItem(typeof(UserMenuEditType).Name);
                    HideMenuItem(typeof(UserMenuViewType).Name + UserMenuViewType.View);
                    HideMenuItem(typeof(UserMenuFileType).Name + UserMenuFileType.AddToWorkQueue);

                    GetDataSet_PacketSearch(
                        getPageFirst,
                        gridSettings.GridPageSize,
                        (ColumnFilters2)wgResults1.Behaviors.Filtering.ColumnFilters,
                        true);
                    break;
                case GridColumn.TypeOfGrid.FieldOnlySearch:
                    HideMenuItem(typeof(UserMenuApprovalQueueType).Name);
                    HideMenuItem(typeof(UserMenuWorkQueueType).Name);
                    HideMenuItem(typeof(UserMenuEditType).Name);
                    HideMenuItem(typeof(UserMenuFileType).Name + UserMenuFileType.AddToWorkQueue);

                    GetDataSet_FieldOnlySearch(
                        getPageFirst,
                        gridSettings.GridPageSize,
                        (ColumnFilters2)wgResults1.Behaviors.Filtering.ColumnFilters,
                        true);
                    break;
                case GridColumn.TypeOfGrid.CheckedOut:
                    HideMenuItem(typeof(UserMenuEditType).Name);
                    HideMenuItem(typeof(UserMenuFileType).Name + UserMenuFileType.SplitPacket);
                    HideMenuItem(typeof(UserMenuApprovalQueueType).Name);
                    HideMenuItem(typeof(UserMenuWorkQueueType).Name);
                    HideMenuItem(typeof(UserMenuModifyType).Name + UserMenuModifyType.UndoCheckOut);
                    HideMenuItem(typeof(UserMenuFileType).Name + UserMenuFileType.AddToWorkQueue);

                    GetDataSet_CheckedOut(
                        getPageFirst,
                        gridSettings.GridPageSize,
                        (ColumnFilters2)wgResults1.Behaviors.Filtering.ColumnFilters,
                        true);
                    break;
                case GridColumn.TypeOfGrid.ApprovalQueue:
                    // Delete is offered only when the approval settings allow it. Likewise, the
                    // Edit and EditNew items below depend on AllowCheckOut.
                    if (!apSettings.AllowDelete)
                    {
                        HideMenuItem(typeof(UserMenuFileType).Name + UserMenuFileType.Delete);
                    }

                    HideMenuItem(typeof(UserMenuEditType).Name);
                    HideMenuItem(typeof(UserMenuWorkQueueType).Name);
                    HideMenuItem(typeof(UserMenuFileType).Name + UserMenuFileType.AddToWorkQueue);
                    // This key is built from the type name plus the literal "Enqueue" rather than
                    // an enum member. The admin approval queue below does not hide this entry.
                    HideMenuItem(typeof(UserMenuApprovalQueueType).Name + "Enqueue");

                    if (!apSettings.AllowCheckOut)
                    {
                        HideMenuItem(typeof(UserMenuModifyType).Name + UserMenuModifyType.Edit);
                        HideMenuItem(typeof(UserMenuModifyType).Name + UserMenuModifyType.EditNew);
                    }

                    GetDataSet_ApprovalQueue(
                        getPageFirst,
                        gridSettings.GridPageSize,
                        (ColumnFilters2)wgResults1.Behaviors.Filtering.ColumnFilters,
                        true);
                    break;
                case GridColumn.TypeOfGrid.AdminApprovalQueue:
                    if (!apSettings.AllowDelete)
                    {
                        HideMenuItem(typeof(UserMenuFileType).Name + UserMenuFileType.Delete);
                    }

                    HideMenuItem(typeof(UserMenuEditType).Name);
                    HideMenuItem(typeof(UserMenuWorkQueueType).Name);
                    HideMenuItem(typeof(UserMenuFileType).Name + UserMenuFileType.AddToWorkQueue);

                    if (!apSettings.AllowCheckOut)
                    {
                        HideMenuItem(typeof(UserMenuModifyType).Name + UserMenuModifyType.Edit);
                        HideMenuItem(typeof(UserMenuModifyType).Name + UserMenuModifyType.EditNew);
                    }

                    GetDataSet_AdminApprovalQueue(
                        getPageFirst,
                        gridSettings.GridPageSize,
                        (ColumnFilters2)wgResults1.Behaviors.Filtering.ColumnFilters,
                        true);
                    break;
                case GridColumn.TypeOfGrid.HistoryApprovalQueue:
                    HideMenuItem(typeof(UserMenuEditType).Name);
                    HideMenuItem(typeof(UserMenuApprovalQueueType).Name);
                    HideMenuItem(typeof(UserMenuWorkQueueType).Name);
                    HideMenuItem(typeof(UserMenuFileType).Name + UserMenuFileType.AddToWorkQueue);

                    // The history loader takes one more argument, passed as null here.
                    GetDataSet_HistoryApprovalQueue(
                        getPageFirst,
                        gridSettings.GridPageSize,
                        (ColumnFilters2)wgResults1.Behaviors.Filtering.ColumnFilters,
                        true, null);
                    break;
                case GridColumn.TypeOfGrid.WorkQueue:
                    HideMenuItem(typeof(UserMenuEditType).Name);
                    HideMenuItem(typeof(UserMenuApprovalQueueType).Name);
                    HideMenuItem(typeof(UserMenuFileType).Name + UserMenuFileType.AddToWorkQueue);
                    HideMenuItem(typeof(UserMenuFileType).Name + UserMenuFileType.DriveFile);
                    HideMenuItem(typeof(UserMenuWorkQueueType).Name + UserMenuWorkQueueType.Dequeue);

                    // The work queue loaders take two more arguments, both passed as null here.
                    GetDataSet_WorkQueue(
                        getPageFirst,
                        gridSettings.GridPageSize,
                        (ColumnFilters2)wgResults1.Behaviors.Filtering.ColumnFilters,
                        true, null, null);
                    break;
                case GridColumn.TypeOfGrid.AdminWorkQueue:
                    HideMenuItem(typeof(UserMenuEditType).Name);
                    HideMenuItem(typeof(UserMenuApprovalQueueType).Name);
                    HideMenuItem(typeof(UserMenuWorkQueueType).Name + UserMenuWorkQueueType.Assign);
                    HideMenuItem(typeof(UserMenuWorkQueueType).Name + UserMenuWorkQueueType.Enqueue);
                    HideMenuItem(typeof(UserMenuFileType).Name + UserMenuFileType.AddToWorkQueue);

                    GetDataSet_AdminWorkQueue(
                        getPageFirst,
                        gridSettings.GridPageSize,
                        (ColumnFilters2)wgResults1.Behaviors.Filtering.ColumnFilters,
                        true, null, null);
                    break;
                case GridColumn.TypeOfGrid.Retention:
                    HideMenuItem(typeof(UserMenuEditType).Name);
                    HideMenuItem(typeof(UserMenuFileType).Name + UserMenuFileType.DriveFile);
                    HideMenuItem(typeof(UserMenuApprovalQueueType).Name);
                    HideMenuItem(typeof(UserMenuWorkQueueType).Name);
                    HideMenuItem(typeof(UserMenuFileType).Name + UserMenuFileType.AddToWorkQueue);

                    GetDataSet_Retention(
                        getPageFirst,
                        gridSettings.GridPageSize,
                        (ColumnFilters2)wgResults1.Behaviors.Filtering.ColumnFilters,
                        true);
                    break;
                case GridColumn.TypeOfGrid.CodingQueue:
                    // The coding queue walks the menu tree itself instead of calling HideMenuItem
                    // for each entry. In the File group, every child except Delete and
                    // AddToClipboard is hidden. In the Modify group, only CheckOut and Undelete
                    // stay visible.
                    foreach (DataMenuItem dmi in uwmResultsMenu.Items)
                    {
                        if (dmi.Key.ToString() == typeof(UserMenuFileType).Name)
                        {
                            foreach (DataMenuItem iDmi in dmi.Items)
                            {
                                string key = iDmi.Key.ToString();

                                // Children whose key starts with "custom" are skipped, so a child
                                // keyed, for example, "customReport" keeps its visibility. The
                                // admin coding queue below has no such exception.
                                if (!key.StartsWith("custom"))
                                {
                                    if (key != typeof(UserMenuFileType).Name + UserMenuFileType.Delete
                                        && key != typeof(UserMenuFileType).Name + UserMenuFileType.AddToClipboard)
                                    {
                                        iDmi.Visible = false;
                                    }
                                }
                            }
                        }

                        if (dmi.Key.ToString() == typeof(UserMenuModifyType).Name)
                        {
                            foreach (DataMenuItem iDmi in dmi.Items)
                            {
                                string key = iDmi.Key.ToString();

                                if (!key.StartsWith("custom"))
                                {
                                    if (key != typeof(UserMenuModifyType).Name + UserMenuModifyType.CheckOut
                                        && key != typeof(UserMenuModifyType).Name + UserMenuModifyType.Undelete)
                                    {
                                        iDmi.Visible = false;
                                    }
                                    else if (key == typeof(UserMenuModifyType).Name + UserMenuModifyType.CheckOut)
                                    {
                                        // CheckOut stays visible but takes the local resource text
                                        // SR_CodeDocuments as its label. The same item then reads
                                        // as the coding action.
                                        iDmi.Text = GetLocalResourceObject("SR_CodeDocuments").ToString();
                                    }
                                }
                            }
                        }
                    }

                    // These calls run after the loop and also hide whole groups, View among them,
                    // plus the EditNew item.
                    HideMenuItem(typeof(UserMenuEditType).Name);
                    HideMenuItem(typeof(UserMenuViewType).Name);
                    HideMenuItem(typeof(UserMenuApprovalQueueType).Name);
                    HideMenuItem(typeof(UserMenuWorkQueueType).Name);
                    HideMenuItem(typeof(UserMenuFileType).Name + UserMenuFileType.AddToWorkQueue);
                    HideMenuItem(typeof(UserMenuModifyType).Name + UserMenuModifyType.EditNew);

                    GetDataSet_CodingQueue(
                        getPageFirst,
                        gridSettings.GridPageSize,
                        (ColumnFilters2)wgResults1.Behaviors.Filtering.ColumnFilters,
                        true);
                    break;
                case GridColumn.TypeOfGrid.AdminCodingQueue:
                    // Same walk as the coding queue above, except that every non-matching child is
                    // hidden, including keys that start with "custom".
                    foreach (DataMenuItem dmi in uwmResultsMenu.Items)
                    {
                        if (dmi.Key.ToString() == typeof(UserMenuFileType).Name)
                        {
                            foreach (DataMenuItem iDmi in dmi.Items)
                            {
                                string key = iDmi.Key.ToString();
                                if (key != typeof(UserMenuFileType).Name + UserMenuFileType.Delete
                                    && key != typeof(UserMenuFileType).Name + UserMenuFileType.AddToClipboard)
                                {
                                    iDmi.Visible = false;
                                }
                            }
                        }

                        if (dmi.Key.ToString() == typeof(UserMenuModifyType).Name)
                        {
                            foreach (DataMenuItem iDmi in dmi.Items)
                            {
                                string key = iDmi.Key.ToString();

                                if (key != typeof(UserMenuModifyType).Name + UserMenuModifyType.CheckOut
                                    && key != typeof(UserMenuModifyType).Name + UserMenuModifyType.Undelete)
                                {
                                    iDmi.Visible = false;
                                }
                                else if (key == typeof(UserMenuModifyType).Name + UserMenuModifyType.CheckOut)
                                {
                                    iDmi.Text = GetLocalResourceObject("SR_CodeDocuments").ToString();
                                }
                            }
                        }
                    }

                    HideMenuItem(typeof(UserMenuEditType).Name);
                    HideMenuItem(typeof(UserMenuViewType).Name);
                    HideMenuItem(typeof(UserMenuApprovalQueueType).Name);
                    HideMenuItem(typeof(UserMenuWorkQueueType).Name);
                    HideMenuItem(typeof(UserMenuFileType).Name + UserMenuFileType.AddToWorkQueue);
                    HideMenuItem(typeof(UserMenuModifyType).Name + UserMenuModifyType.EditNew);

                    GetDataSet_AdminCodingQueue(
                        getPageFirst,
                        gridSettings.GridPageSize,
                        (ColumnFilters2)wgResults1.Behaviors.Filtering.ColumnFilters,
                        true);
                    break;
                case GridColumn.TypeOfGrid.Search:
                    HideMenuItem(typeof(UserMenuApprovalQueueType).Name);
                    HideMenuItem(typeof(UserMenuWorkQueueType).Name);
                    HideMenuItem(typeof(UserMenuEditType).Name);
                    HideMenuItem(typeof(UserMenuFileType).Name + UserMenuFileType.AddToWorkQueue);

                    // The search loader gets only the page size and true. No page number and no
                    // grid filters are passed to it.
                    GetDataSet_Search(gridSettings.GridPageSize, true);
                    break;
            }

            // Headers are set by key before DataBind, so each ColumnInfoItems key must already
            // match a grid column.
            foreach (GridColumn.ColumnInfo ci in ColumnInfoItems.Items)
            {
                wgResults1.Columns.FromKey(ci.Key).Header.Text = ci.LocalizedHeader;
            }

            wgResults1.DataSource = dtResults;
            // Any sort state left from an earlier request is cleared before binding.
            wgResults1.Behaviors.Sorting.SortedColumns.Clear();
            wgResults1.DataBind();

            // set hidden columns
            wgResults1.Columns.FromKey(fldDocTypeId).Hidden = true;
            // These id, encoding and queue-type columns stay hidden after binding. The grid still
            // has their values even though users do not see them.
            wgResults1.Columns.FromKey(fldDocId).Hidden = true;
            wgResults1.Columns.FromKey(fldDocVersionId).Hidden = true;
            wgResults1.Columns.FromKey(fldCustomId).Hidden = true;
            wgResults1.Columns.FromKey(fldSearchResultEncoded).Hidden = true;
            wgResults1.Columns.FromKey(fldQueueType).Hidden = true;

            // turn off filtering where we do not support it
            foreach (GridColumn.ColumnInfo ci in ColumnInfoItems.Items)
            {
                // For the Search grid type filtering is turned off on every column. For other
                // types it is turned off only on columns marked as not filterable.
                if (!ci.IsFilterable
                    || gridType == GridColumn.TypeOfGrid.Search)
                {
                    ColumnFilteringSetting cfs = new ColumnFilteringSetting(wgResults1, ci.Key);

                    cfs.Enabled = false;

                    wgResults1.Behaviors.Filtering.ColumnSettings.Add(cfs);
                }
            }

            // Builds JavaScript assignments that tell client code where certain columns sit. For
            // example, a Catalog column at grid index 3 adds "colIndexCatalog = 3;". Only Catalog,
            // DocumentType and sys_ keys ending in FileSize, PagesCaptured or VersionMajor are
            // mapped.
            string scriptContent = "";

            foreach (GridField gCol in wgResults1.Columns)
            {
                // we are re-mapping specialized grid fields to their column indexes
                // in dtResults for easy, non-iterative access to relevant results
                switch (gCol.Key)
                {
                    case "Catalog":
                        scriptContent += "colIndexCatalog = " + gCol.Index + ";";
                        break;
                    case "DocumentType":
                        scriptContent += "colIndexDocType = " + gCol.Index + ";";
                        break;
                    default:
                        if (gCol.Key.StartsWith("sys_"))
                        {
                            if (gCol.Key.EndsWith(SystemField.TypeOfField.FileSize.ToString()))
                            {
                                scriptContent += "colIndexSystemFileSize = " + gCol.Index + ";";
                            }
                            else if (gCol.Key.EndsWith(SystemField.TypeOfField.PagesCaptured.ToString()))
                            {
                                scriptContent += "colIndexSystemPagesCaptured = " + gCol.Index + ";";
                            }
                            else if (gCol.Key.EndsWith(SystemField.TypeOfField.VersionMajor.ToString()))
                            {
                                scriptContent += "colIndexSystemVersionMajor = " + gCol.Index + ";";
                            }
                        }
                        break;
                }
            }

            // The script is registered only when at least one column matched. With addScriptTags
            // set to true, ASP.NET wraps it in script tags, and the type and key pair registers it
            // once per page.
            if (!string.IsNullOrEmpty(scriptContent))
            {
                ClientScript.RegisterStartupScript(GetType(), "colIndexScript", scriptContent, true);
            }

            // The remove-filters link is shown only when filters are active and the view is not
            // Search. This method never hides it again.
            if (wgResults1.Behaviors.Filtering.ColumnFilters.Count > 0
                && gridType != GridColumn.TypeOfGrid.Search)
            {
                lbRemoveFilters.Visible = true;
            }

            if (gridType == GridColumn.TypeOfGrid.Search)
            {
                // The 'as' cast and the null check let the Search view work when no
                // ThumbnailPathHidden column exists.
                var thumbCol = wgResults1.Columns.FromKey("ThumbnailPathHidden") as GridField;

                if (thumbCol != null)
                {
                    thumbCol.Hidden = true;
                }
            }

            //'we do a one-off for each Grid Type on the right fields
            foreach (GridColumn.ColumnInfo ci in ColumnInfoItems.Items)
            {
                // These grid-type branches do not depend on ci. They repeat for each column entry,
                // and if ColumnInfoItems is empty they do not run at all.
                if (gridType == GridColumn.TypeOfGrid.ApprovalQueue)
                {
                    this.SetColumnAsCenterAlignment("Priority");
                }
                else if (gridType == GridColumn.TypeOfGrid.AdminApprovalQueue)
                {
                    this.SetColumnAsCenterAlignment("Priority");
                    this.SetColumnAsCenterAlignment("Votes");
                    this.SetColumnAsCenterAlignment("Required");
                    this.SetColumnAsCenterAlignment("RejectionVotes");
                    this.SetColumnAsCenterAlignment("RejectionsRequired");
                }
                else if (gridType == GridColumn.TypeOfGrid.AllVersions)
                {
                    this.SetColumnAsCenterAlignment("V");
                }
                // This chain is separate from the grid-type branches above, so it applies to every
                // view. It matches exact keys such as "sys_" plus FileSize, while the script loop
                // above matches keys that end with the field name.
                if (ci.Key == "sys_" + SystemField.TypeOfField.FileSize)
                {
                    this.SetColumnAsCenterAlignment(ci.Key);
                }
                else if (ci.Key == "sys_" + SystemField.TypeOfField.PagesCaptured)
                {
                    this.SetColumnAsCenterAlignment(ci.Key);
                }
                else if (ci.Key == "sys_" + SystemField.TypeOfField.VersionMajor)
                {
                    this.SetColumnAsCenterAlignment(ci.Key);
                }
                else if (ci.Key == "Thumbnail")
                {
                    this.SetColumnAsCenterAlignment(ci.Key);
                }
            }

            // With no rows to show there is nothing to sort, so the remove-sorting link is hidden.
            if (dtResults.Rows.Count == 0)
            {
                lbRemoveSorting.Visible = false;

                // Outside the all-versions and packet views, and only for non-guest users, an
                // empty result runs client functions on window.ccTop. These hide the right frame
                // and show the left one.
                if (gridType != GridColumn.TypeOfGrid.AllVersions
                    && gridType != GridColumn.TypeOfGrid.PacketSearch
                    && !currentUser.IsGuest)
                {
                    string scriptInitialFrames = "window.ccTop.fs5_hideRightFrame(); window.ccTop.fs5_showLeftFrame();";
                    ClientScript.RegisterStartupScript(GetType(), "frameChange", scriptInitialFrames, true);
                }
            }
        }
        #endregion
    }
}
