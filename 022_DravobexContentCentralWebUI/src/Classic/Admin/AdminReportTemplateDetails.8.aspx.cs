/*
 * Manages the report template's output columns on this admin page: it loads them for a template,
 * shows them in a paged grid, and lets the user reorder, delete, rename and add columns. The
 * column list lives in the partial class's _reportColumns collection, while _reportColumn holds
 * the single column being built in the add panel. Grid rows are addressed by a page-relative row
 * index, which becomes a collection index by adding PageIndex times PageSize. Typed header text is
 * copied back into the collection by SaveColumnHeaderText before every reorder, delete, page
 * change or add, because each of those rebinds the grid from the collection. Choosing a column
 * type resets the column's keys and fills the matching field list, and for approval process
 * document reports choosing a field also fills the stage list.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Controls;
using System.Collections.Generic;
using Infragistics.WebUI.WebDataInput;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    public partial class AdminReportTemplateDetails : Dravobex.ContentCentral.WebUI.Admin.AdminBasePage
    {        
        #region Output columns
        /// <summary>
        /// Fills the stage drop-down for the column being added. The stages depend on the chosen
        /// report-type key and on how many approval processes the current filters match: several
        /// processes give numbered generic stages, one gives that process's members by position,
        /// and none gives an empty list.
        /// </summary>
        protected void FillOutputColumnApprovalProcessStages()
        {
            // Cleared first because the list is refilled every time the report-type field changes;
            // without this, stages from an earlier choice would remain.
            listOutputColumnApprovalProcessStage.Items.Clear();

            // Any other report type or column type leaves the list empty, so the panel is hidden
            // at the end.
            if (_reportColumn.ReportType == ReportTemplate.ReportType.ApprovalProcessDocuments && _reportColumn.TypeEnum == ReportTemplate.ReportColumnType.ReportType)
            {
                // The key is parsed as an enum member name, and Enum.Parse throws if it is null or
                // not a member name. listOutputColumnReportTypeFields_SelectedIndexChanged sets
                // the key before it calls here.
                ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType fieldType = (ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType)Enum.Parse(
                  typeof(ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType), _reportColumn.ReportTypeKey);

                List<Guid> approvalProcessIds = new List<Guid>();
                Dictionary<Guid, string> approvalProcessNames = new Dictionary<Guid, string>();
                // Filled through the ref arguments; only the ids and their count are read here,
                // not the names.
                GetApprovalProcessesByFilters(ref approvalProcessIds, ref approvalProcessNames, true);
                if (approvalProcessIds.Count >= 1)
                {
                    // if there's more than one approval process, add generic stage entries
                    if (approvalProcessIds.Count > 1)
                    {
                        // Field types outside the two groups below add no stages.
                        switch (fieldType)
                        {
                            case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.FirstApprovalToStage:
                            case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestApprovalToStage:
                            case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestApprovalToStageMultiple:
                            case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.FirstApprovalToStage_User:
                            case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestApprovalToStage_User:
                            case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestApprovalToStageMultiple_User:
                            case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.FirstApprovalToStage_Notes:
                            case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestApprovalToStage_Notes:
                            case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestApprovalToStageMultiple_Notes:
                                // With several approval processes the stages are listed
                                // generically. A column about approvals to a stage can only report
                                // on a stage that has one before it, so the list runs from 2 up to
                                // and including the highest member count. For example, with a
                                // highest count of 4 it offers stages 2, 3 and 4. The property is
                                // read again on every loop test, so each test reloads all the
                                // approval processes.
                                for (int counter = 2; counter <= HighestStageCountOnApprovalProcesses; counter++)
                                    listOutputColumnApprovalProcessStage.Items.Add(new ListItem(GetLocalResourceObject("SR_Stage").ToString() + " " + counter.ToString(), counter.ToString()));
                                break;
                            case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.FirstRejectionToStage:
                            case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestRejectionToStage:
                            case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestRejectionToStageMultiple:
                            case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.FirstRejectionToStage_User:
                            case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestRejectionToStage_User:
                            case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestRejectionToStageMultiple_User:
                            case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.FirstRejectionToStage_Notes:
                            case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestRejectionToStage_Notes:
                            case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestRejectionToStageMultiple_Notes:
                                // A column about rejections to a stage leaves out the last stage, so
                                // the list runs from 1 up to the highest count minus one. For
                                // example, with a highest count of 4 it offers stages 1, 2 and 3.
                                for (int counter = 1; counter < HighestStageCountOnApprovalProcesses; counter++)
                                    listOutputColumnApprovalProcessStage.Items.Add(new ListItem(GetLocalResourceObject("SR_Stage").ToString() + " " + counter.ToString(), counter.ToString()));
                                break;
                        }
                    }
                    else
                    {
                        // Exactly one process matched, so its own members are listed, each shown
                        // as its position and member name with the position as the value, for
                        // example "3: " plus the name, with value "3".
                        ApprovalProcess ap = new ApprovalProcess();
                        // If the process does not load, nothing is added and the panel is hidden.
                        if (ap.LoadByPrimaryKey(approvalProcessIds[0]))
                        {
                            // The order is set before Load, so the members come back sorted by
                            // Position and the list follows stage order.
                            ap.ApprovalProcessMemberCollectionByApprovalProcessId.Query.OrderBy(ap.ApprovalProcessMemberCollectionByApprovalProcessId.Query.Position.Ascending);
                            ap.ApprovalProcessMemberCollectionByApprovalProcessId.Query.Load();

                            // A member whose Position is null compares false in both tests below,
                            // so it is never listed.
                            foreach (ApprovalProcessMember apm in ap.ApprovalProcessMemberCollectionByApprovalProcessId)
                            {
                                switch (fieldType)
                                {
                                    case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.FirstApprovalToStage:
                                    case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestApprovalToStage:
                                    case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestApprovalToStageMultiple:
                                    case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.FirstApprovalToStage_User:
                                    case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestApprovalToStage_User:
                                    case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestApprovalToStageMultiple_User:
                                    case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.FirstApprovalToStage_Notes:
                                    case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestApprovalToStage_Notes:
                                    case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestApprovalToStageMultiple_Notes:
                                        // An approval-to-stage column on a single process skips
                                        // position 1, because no stage comes before the first one.
                                        if (apm.Position > 1)
                                            listOutputColumnApprovalProcessStage.Items.Add(new ListItem(apm.Position.ToString() + ": " + apm.MemberName, apm.Position.Value.ToString()));
                                        break;
                                    case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.FirstRejectionToStage:
                                    case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestRejectionToStage:
                                    case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestRejectionToStageMultiple:
                                    case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.FirstRejectionToStage_User:
                                    case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestRejectionToStage_User:
                                    case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestRejectionToStageMultiple_User:
                                    case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.FirstRejectionToStage_Notes:
                                    case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestRejectionToStage_Notes:
                                    case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestRejectionToStageMultiple_Notes:
                                        // A rejection-to-stage column skips the member whose
                                        // position equals the member count. This treats positions
                                        // as running 1..Count, so the last position is the final
                                        // stage.
                                        if (apm.Position < ap.ApprovalProcessMemberCollectionByApprovalProcessId.Count)
                                            listOutputColumnApprovalProcessStage.Items.Add(new ListItem(apm.Position.ToString() + ": " + apm.MemberName, apm.Position.Value.ToString()));
                                        break;
                                }
                            }
                        }
                    }
                }
            }
            // Visibility follows the item count, so an empty list hides the whole panel instead of
            // showing a blank drop-down.
            panelOutputColumnApprovalProcessStage.Visible = listOutputColumnApprovalProcessStage.Items.Count > 0;
        }
        /// <summary>
        /// Reloads the template's saved columns and replaces whatever _reportColumns held,
        /// including unsaved edits.
        /// </summary>
        protected void LoadOutputColumns()
        {
            _reportColumns = new ReportColumnCollection();
            _reportColumns.LoadByReportTemplateId(_report.Id.Value);
            // Each column is stamped with the report's type because
            // ReportColumnsHaveApprovalProcessColumn and the stage logic test the column's own
            // ReportType.
            foreach (ReportColumn rc in _reportColumns)
                rc.ReportType = _report.TypeEnum.Value;
            BindOutputColumns();
        }
        protected void BindOutputColumns()
        {
            // The stored page number and the row count are passed to SetPageFromSession, and its
            // result is written back under the same key, so the session holds the page the grid
            // now shows.
            Session.Add(session_reportColumnsPageNo, gvOutputColumns.SetPageFromSession(Session[session_reportColumnsPageNo], _reportColumns.Count));
            // Row ids are kept as data keys; gvOutputColumns_RowCommand reads DataKeys for the
            // clicked row to find the column to move or delete.
            gvOutputColumns.DataKeyNames = new string[] { "Id" };
            gvOutputColumns.DataSource = _reportColumns;
            gvOutputColumns.DataBind(_reportColumns.Count);
        }
        /// <summary>
        /// Copies the header text typed into the visible rows back into _reportColumns, then
        /// rebinds. It must run before any action that rebinds the grid, because the rebind refills
        /// each text box from the collection and would otherwise drop unsaved edits.
        /// </summary>
        protected void SaveColumnHeaderText()
        {
            foreach (GridViewRow gvr in gvOutputColumns.Rows)
            {
                // Grid rows are page-relative, so the page offset is added to get the collection
                // index. With PageSize 10 on PageIndex 2, row 3 maps to index 23.
                int rwIndex = gvr.RowIndex + (gvOutputColumns.PageIndex * gvOutputColumns.PageSize);
                TextBox tb = gvr.FindControl("colHeaderText") as TextBox;
                // Rows without the header text box are skipped.
                if (tb != null)
                    _reportColumns[rwIndex].HeaderText = tb.Text.Trim();
            }
            BindOutputColumns();
        }
        /// <summary>
        /// Returns the largest member count among the approval processes that match the current
        /// filters, or 0 when none match or none load. Each read repeats the filter query and all
        /// the loads.
        /// </summary>
        protected int HighestStageCountOnApprovalProcesses
        {
            get
            {
                List<Guid> approvalProcessIds = new List<Guid>();
                Dictionary<Guid, string> approvalProcessNames = new Dictionary<Guid, string>();
                GetApprovalProcessesByFilters(ref approvalProcessIds, ref approvalProcessNames, true);
                int count = 0;
                // For example, processes with 3, 5 and 4 members give 5.
                foreach (Guid approvalProcessId in approvalProcessIds)
                {
                    ApprovalProcess ap = new ApprovalProcess();
                    if (ap.LoadByPrimaryKey(approvalProcessId))
                        if (ap.ApprovalProcessMemberCollectionByApprovalProcessId.Count > count)
                            count = ap.ApprovalProcessMemberCollectionByApprovalProcessId.Count;
                }
                return count;
            }
        }
        /// <summary>
        /// Formats each data row: it shows the column type as localized text, hides the move and
        /// delete buttons that do not apply, and fills the header text box from the model.
        /// </summary>
        protected void gvOutputColumns_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header, footer and pager rows have no column behind them.
            if (e.Row.RowType != DataControlRowType.DataRow)
                return;

            // Uses the same page-offset mapping as SaveColumnHeaderText. rtcIndex indexes
            // _reportColumns, while the buttons below keep the page-relative RowIndex.
            int rtcIndex = e.Row.RowIndex + (gvOutputColumns.PageIndex * gvOutputColumns.PageSize);
            // The type column is located by its localized header text, so the resource string and
            // the grid's header must match.
            int typeEnumColIndex = gvOutputColumns.GetColumnIndexByHeaderText(GetLocalResourceObject("bfTypeEnumResource1.HeaderText").ToString());
            // The cell holds the enum member name from binding. It is parsed before being replaced
            // with the localized text, and Enum.Parse throws if the cell holds anything else.
            ReportTemplate.ReportColumnType reportColumnType = (ReportTemplate.ReportColumnType)Enum.Parse(typeof(ReportTemplate.ReportColumnType), e.Row.Cells[typeEnumColIndex].Text);
            e.Row.Cells[typeEnumColIndex].Text = reportColumnType.ToLocalizedString<ReportTemplate.ReportColumnType>();

            ImageButton ib = e.Row.FindControl("ibMoveItemUp") as ImageButton;
            // RowCommand expects the page-relative index because it indexes DataKeys, which covers
            // only the current page.
            ib.CommandArgument = e.Row.RowIndex.ToString();
            // hide if first row, a required row or right below a required row
            if (rtcIndex == 0)
            {
                ib.Visible = false;
            }
            else if (_reportColumns[rtcIndex].TypeEnum == ReportTemplate.ReportColumnType.ReportTypeRequired)
            {
                ib.Visible = false;
            }
            else if (rtcIndex > 0 && _reportColumns[rtcIndex - 1].TypeEnum == ReportTemplate.ReportColumnType.ReportTypeRequired)
            {
                // Together these rules stop a non-required column from moving up past a required
                // one.
                ib.Visible = false;
            }

            // hide if last row or a required row
            ib = e.Row.FindControl("ibMoveItemDown") as ImageButton;
            ib.CommandArgument = e.Row.RowIndex.ToString();
            // This compares against the last index of the whole collection, not of the page, so
            // the last row of an earlier page can still move down.
            if (rtcIndex == _reportColumns.Count - 1)
            {
                ib.Visible = false;
            }
            else if (_reportColumns[rtcIndex].TypeEnum == ReportTemplate.ReportColumnType.ReportTypeRequired)
            {
                ib.Visible = false;
            }

            // hide for required and segment rows
            ib = e.Row.FindControl("uxDelete") as ImageButton;
            ib.CommandArgument = e.Row.RowIndex.ToString();
            // Required and segment columns cannot be deleted from the grid.
            if (_reportColumns[rtcIndex].TypeEnum == ReportTemplate.ReportColumnType.ReportTypeRequired || _reportColumns[rtcIndex].TypeEnum == ReportTemplate.ReportColumnType.Segment)
                ib.Visible = false;

            // Only a non-empty model value overwrites the box; an empty or null header leaves the
            // box's text as it is.
            TextBox tb = e.Row.FindControl("colHeaderText") as TextBox;
            if (tb != null)
                if (!string.IsNullOrEmpty(_reportColumns[rtcIndex].HeaderText))
                    tb.Text = _reportColumns[rtcIndex].HeaderText;
        }
        /// <summary>
        /// Handles the per-row up, down and delete buttons. Each one builds a new
        /// ReportColumnCollection, attaches the same ReportColumn objects in the new order, makes
        /// it _reportColumns and rebinds.
        /// </summary>
        protected void gvOutputColumns_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            int rwIndex = 0;
            // A non-numeric argument ends the handler without any action.
            if (!int.TryParse(e.CommandArgument.ToString(), out rwIndex))
                return;

            // DataKeys covers only the current page, so the page-relative index is used here, and
            // the column is then found by its Id.
            Guid rtcID = (Guid)gvOutputColumns.DataKeys[rwIndex].Value;
            int rtcIndex = rwIndex + (gvOutputColumns.PageIndex * gvOutputColumns.PageSize);

            switch (e.CommandName.ToLowerInvariant())
            {
                case "up":
                    // Saved first so typed headers survive the rebuild and rebind.
                    SaveColumnHeaderText();
                    ReportColumnCollection tempPLOMLIsCol1 = new ReportColumnCollection();
                    ReportColumn prCol1 = null;
                    int rowIdx1 = -1;
                    // The previous column is held pending in prCol1; when the target is reached it
                    // is attached before that pending column, so the two swap. For A, B, C with
                    // target C: A is held, B attaches A and is held, and C attaches C then B,
                    // giving A, C, B.
                    foreach (ReportColumn rtc in _reportColumns)
                    {
                        rowIdx1++;
                        if (rtc.Id.Value == rtcID)
                        {
                            tempPLOMLIsCol1.AttachEntity(rtc);
                            if (prCol1 != null)
                                tempPLOMLIsCol1.AttachEntity(prCol1);
                            prCol1 = null;
                        }
                        else
                        {
                            if (prCol1 != null)
                                tempPLOMLIsCol1.AttachEntity(prCol1);
                            prCol1 = rtc;
                        }
                    }
                    // Attaches the last held column when the target was not last in the list.
                    if (prCol1 != null)
                        tempPLOMLIsCol1.AttachEntity(prCol1);

                    _reportColumns = tempPLOMLIsCol1;
                    BindOutputColumns();
                    break;
                case "down":
                    SaveColumnHeaderText();
                    ReportColumnCollection tempPLOMLIsCol2 = new ReportColumnCollection();
                    ReportColumn savedEntity1 = null;
                    int rowIdx2 = -1;
                    // The target is held in savedEntity1 and attached right after the next column.
                    // For A, B, C with target A: A is held, B is attached followed by A, then C,
                    // giving B, A, C.
                    foreach (ReportColumn rtc in _reportColumns)
                    {
                        rowIdx2++;
                        if (rtc.Id.Value == rtcID)
                        {
                            savedEntity1 = rtc;
                        }
                        else
                        {
                            tempPLOMLIsCol2.AttachEntity(rtc);
                            if (savedEntity1 != null)
                            {
                                tempPLOMLIsCol2.AttachEntity(savedEntity1);
                                savedEntity1 = null;
                            }
                        }
                    }
                    _reportColumns = tempPLOMLIsCol2;
                    BindOutputColumns();
                    break;
                case "deleterow":
                    SaveColumnHeaderText();
                    ReportColumnCollection tempCollection = new ReportColumnCollection();
                    // Keeps every column except the one with the chosen Id.
                    foreach (ReportColumn rtc in _reportColumns)
                        if (rtc.Id.Value != rtcID)
                            tempCollection.AttachEntity(rtc);
                    _reportColumns = tempCollection;
                    BindOutputColumns();

                    // Only deletion also rebinds the filters; moving keeps the same set of
                    // columns.
                    BindFilters();
                    break;
            }
        }
        /// <summary>
        /// Headers on the page being left are saved before the page changes. The new index is
        /// stored in the session, and BindOutputColumns reads it back through SetPageFromSession.
        /// </summary>
        protected void gvOutputColumns_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            SaveColumnHeaderText();
            Session.Add(session_reportColumnsPageNo, e.NewPageIndex);
            BindOutputColumns();
        }
        /// <summary>
        /// Starts a fresh choice for the column being added: it sets the type, copies the report's
        /// type, and clears every field key and the stage so nothing from the previous type
        /// remains. It then fills and shows the field list for the new type.
        /// </summary>
        protected void listOutputColumnType_SelectedIndexChanged(object sender, EventArgs e)
        {
            _reportColumn.Type = listOutputColumnType.SelectedValue;
            _reportColumn.ReportType = _report.TypeEnum.Value;
            _reportColumn.DocTypeFieldId = null;
            _reportColumn.ApprovalProcessStage = null;
            _reportColumn.ReportTypeKey = null;
            _reportColumn.SegmentTypeKey = null;
            _reportColumn.SystemFieldTypeKey = null;
            ResetPanelOutputColumns();
            // The selected value must be a ReportColumnType member name. A type with no case here,
            // such as Segment, changes no view.
            switch ((ReportTemplate.ReportColumnType)Enum.Parse(
                typeof(ReportTemplate.ReportColumnType), listOutputColumnType.SelectedValue))
            {
                // A required column needs no field selection, so no view is changed.
                case ReportTemplate.ReportColumnType.ReportTypeRequired:
                    break;
                case ReportTemplate.ReportColumnType.ReportType:
                    // When the fill finds no fields, the error is shown but the view is still
                    // switched.
                    if (!FillOutputColumnReportTypeFields())
                        ShowOutputColumnError(GetLocalResourceObject("SR_NoAvailableReportTypeFieldsForOutputColumns").ToString());
                    mvOutputColumn.SetActiveView(viewOutputColumnReportType);
                    break;
                case ReportTemplate.ReportColumnType.SystemField:
                    if (!FillOutputColumnSystemFields())
                        ShowOutputColumnError(GetLocalResourceObject("SR_NoAvailableSystemFieldsForOutputColumns").ToString());
                    mvOutputColumn.SetActiveView(viewOutputColumnSystemFields);
                    break;
                case ReportTemplate.ReportColumnType.DocTypeField:
                    if (!FillOutputColumnDocTypeFields())
                        ShowOutputColumnError(GetLocalResourceObject("SR_NoAvailableDocTypeFieldsForOutputColumns").ToString());
                    mvOutputColumn.SetActiveView(viewOutputColumnDocTypeFields);
                    break;
            }
        }
        /// <summary>
        /// Stores the chosen document type field on the column, but only when a field with that Id
        /// loads.
        /// </summary>
        protected void listOutputColumnDocTypeFields_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_reportColumn.TypeEnum == ReportTemplate.ReportColumnType.DocTypeField)
            {
                Guid docTypeFieldID = Guid.Empty;
                // A value that is not a valid Guid is caught and leaves the Id empty instead of
                // throwing.
                try
                {
                    // Values beginning with the like-named prefix are not parsed and leave the Id
                    // empty.
                    if (!listOutputColumnDocTypeFields.SelectedValue.StartsWith(outputColumnLikeNamedFieldPrefix))
                        docTypeFieldID = new Guid(listOutputColumnDocTypeFields.SelectedValue);
                }
                catch
                {
                    docTypeFieldID = Guid.Empty;
                }
                DocTypeField dtf = new DocTypeField();
                // With an empty or unknown Id, DocTypeFieldId keeps its previous value, which the
                // type change set to null.
                if (docTypeFieldID != Guid.Empty && dtf.LoadByPrimaryKey(docTypeFieldID))
                    _reportColumn.DocTypeFieldId = dtf.Id.Value;
            }
        }
        protected void listOutputColumnSystemFields_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Ignored unless the column being added is a system field column.
            if (_reportColumn.TypeEnum == ReportTemplate.ReportColumnType.SystemField)
                _reportColumn.SystemFieldTypeKey = listOutputColumnSystemFields.SelectedValue;
        }
        protected void listOutputColumnReportTypeFields_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_reportColumn.TypeEnum == ReportTemplate.ReportColumnType.ReportType)
                _reportColumn.ReportTypeKey = listOutputColumnReportTypeFields.SelectedValue;
            // The stage list depends on the chosen key, so it is refilled after every choice.
            // FillOutputColumnApprovalProcessStages itself also checks that the column is a
            // report-type column.
            if (_reportColumn.ReportType == ReportTemplate.ReportType.ApprovalProcessDocuments)
                FillOutputColumnApprovalProcessStages();
        }
        /// <summary>
        /// True as soon as any column is a document type field column; false for an empty
        /// collection.
        /// </summary>
        protected bool ReportColumnsHaveDocTypeFieldColumn
        {
            get
            {
                foreach (ReportColumn rc in _reportColumns)
                    if (rc.TypeEnum == ReportTemplate.ReportColumnType.DocTypeField)
                        return true;
                return false;
            }
        }
        /// <summary>
        /// Relies on each column's ReportType, which LoadOutputColumns sets from the report.
        /// </summary>
        protected bool ReportColumnsHaveApprovalProcessColumn
        {
            get
            {
                foreach (ReportColumn rc in _reportColumns)
                    if (rc.TypeEnum == ReportTemplate.ReportColumnType.ReportType && rc.ReportType == ReportTemplate.ReportType.ApprovalProcessDocuments)
                        return true;
                return false;
            }
        }


        /// <summary>
        /// Opens the add-column panel. It saves typed headers, starts a new column, fills the type
        /// list and calls the type-change handler directly, so the panel matches the type selected
        /// by default; nulls are passed because the handler reads neither argument.
        /// </summary>
        protected void ibAddOutputColumn_Click(object sender, ButtonEventArgs e)
        {
            SaveColumnHeaderText();
            ResetPanelOutputColumns();
            _reportColumn = new ReportColumn();
            FillOutputColumnTypes();
            listOutputColumnType_SelectedIndexChanged(null, null);
            mvMain.SetActiveView(viewOutput);

            // The scroll position from the scrollY field is kept in the session under
            // Session_ScrollY.
            Session.Add(Session_ScrollY, scrollY.Value);
        }
        #endregion
    }
}
