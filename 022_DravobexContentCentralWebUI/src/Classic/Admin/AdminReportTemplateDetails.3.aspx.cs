/*
 * Loads a report template's stored filters of seven kinds into the in-memory list _reportFilters,
 * shows them in the paged gvFilters grid, and drives the filter editor view. The grid's row
 * commands either remove a filter from that list or open it in the editor; the add button starts a
 * new ReportFilter and restores the last chosen filter type from session. The field _reportFilter
 * holds the filter being edited and is shared by all handlers. listFilterType_SelectedIndexChanged
 * hands off to a fill method for each type, such as FillFilterWorkQueueArrival, whose boolean
 * result decides whether an error is shown. Deleting here changes only the in-memory list.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Drawing;
using Dravobex.ContentCentral.BusinessObjects;
using Infragistics.WebUI.WebDataInput;
using Dravobex.ContentCentral.WebUI.Controls;
using Dravobex.ContentCentral.WebUI.Admin;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    public partial class AdminReportTemplateDetails : AdminBasePage
    {


        #region Filters


        /// <summary>
        /// Fills the work queue arrival key list and returns false when no key can be offered. A
        /// new filter gets only the keys no other filter uses. A filter being edited also gets its
        /// own key, with the list locked on it. Example: keys A, B and C, with filters already on A
        /// and B. A new filter is offered only C. Editing the A filter offers A and C, with A
        /// selected and the list disabled.
        /// </summary>
        protected bool FillFilterWorkQueueArrival()
        {
            // Cleared first so that repeated calls, one per type change, do not stack duplicate
            // items.
            listFilterWorkQueueArrivals.Items.Clear();

            foreach (ReportTemplate.ReportFilterWorkQueueArrivalKeyType workQueueArrivalKeyType in Enum.GetValues(typeof(ReportTemplate.ReportFilterWorkQueueArrivalKeyType)))
            {
                // Passes for an edited filter, or for any key that no existing filter uses yet.
                if (_reportFilter.IsAdded || _reportFilters.Find(FindReportFilterByWorkQueueArrivalKeyPredicate(workQueueArrivalKeyType)) == null)
                {
                    // For an edited filter this narrows the keys to its own key plus the unused
                    // ones. For a new filter the right-hand test already held in the outer check.
                    if (_reportFilter.IsAdded && _reportFilter.WorkQueueArrivalKeyEnum == workQueueArrivalKeyType || !(_reportFilters.Find(FindReportFilterByWorkQueueArrivalKeyPredicate(workQueueArrivalKeyType)) != null))
                    {
                        // The item text is the localized name and the value is the enum name. That
                        // value is what WorkQueueArrivalKey is matched against below.
                        listFilterWorkQueueArrivals.Items.Add(new ListItem(workQueueArrivalKeyType.ToLocalizedString<ReportTemplate.ReportFilterWorkQueueArrivalKeyType>(), workQueueArrivalKeyType.ToString()));
                    }
                }
            }

            if (_reportFilter.IsAdded)
            {
                listFilterWorkQueueArrivals.Enabled = false;
                // Checked first because setting SelectedValue on a ListControl to a value with no
                // matching item throws ArgumentOutOfRangeException.
                ListItem li = listFilterWorkQueueArrivals.Items.FindByValue(_reportFilter.WorkQueueArrivalKey);
                if (li != null)
                {
                    listFilterWorkQueueArrivals.SelectedValue = _reportFilter.WorkQueueArrivalKey;
                }
            }
            else
            {
                listFilterWorkQueueArrivals.Enabled = true;
            }

            bool result = listFilterWorkQueueArrivals.Items.Count > 0;
            if (result)
            {
                // Invoked directly with null arguments so the controls that depend on the chosen
                // key are refreshed. This happens only when at least one item exists.
                listFilterWorkQueueArrivals_SelectedIndexChanged(null, null);
            }

            return result;
        }


        #endregion


        #region Load/Bind/Show


        /// <summary>
        /// Rebuilds _reportFilters from storage, one collection per filter kind, for the current
        /// template, then rebinds the grid. _report.Id must have a value, or reading .Value throws.
        /// </summary>
        protected void LoadFilters()
        {
            // Cleared so that reloading does not append the stored filters a second time.
            _reportFilters.Clear();

            // catalogs
            ReportFilterCatalogCollection reportFilterCatalogs = new ReportFilterCatalogCollection();
            // Rows are added only when the load call reports success. A false result leaves this
            // kind with no entries.
            if (reportFilterCatalogs.LoadByReportTemplateId(_report.Id.Value))
            {
                foreach (ReportFilterCatalog reportFilterCatalog in reportFilterCatalogs)
                {
                    // The display name is taken from the related catalog record.
                    _reportFilters.Add(new ReportFilter(reportFilterCatalog.Id.Value, ReportTemplate.ReportFilterType.Catalog, reportFilterCatalog.CatalogId.Value, reportFilterCatalog.UpToCatalogByCatalogId.Name));
                }
            }

            // DocTypes
            ReportFilterDocTypeCollection reportFilterDocTypes = new ReportFilterDocTypeCollection();
            if (reportFilterDocTypes.LoadByReportTemplateId(_report.Id.Value))
            {
                foreach (ReportFilterDocType reportFilterDocType in reportFilterDocTypes)
                {
                    // Doc type details come from GetCatalogDocTypeDetails, not from a related
                    // record's name.
                    _reportFilters.Add(new ReportFilter(reportFilterDocType.Id.Value, ReportTemplate.ReportFilterType.DocType, reportFilterDocType.DocTypeId.Value, GetCatalogDocTypeDetails(reportFilterDocType.DocTypeId.Value)));
                }
            }

            // DocTypeFields
            ReportFilterDocTypeFieldCollection reportFilterDocTypeFields = new ReportFilterDocTypeFieldCollection();
            if (reportFilterDocTypeFields.LoadByReportTemplateId(_report.Id.Value))
            {
                foreach (ReportFilterDocTypeField reportFilterDocTypeField in reportFilterDocTypeFields)
                {
                    // This constructor also receives the field's data type, which later selects
                    // the match type enum in the switch below.
                    ReportFilter rf = new ReportFilter(reportFilterDocTypeField.Id.Value, ReportTemplate.ReportFilterType.DocTypeField, reportFilterDocTypeField.UpToDocTypeFieldByDocTypeFieldId.DataTypeEnum, reportFilterDocTypeField.DocTypeFieldId.Value, reportFilterDocTypeField.UpToDocTypeFieldByDocTypeFieldId.Name);

                    ReportFilterDocTypeFieldMatchQuery reportFilterDocTypeFieldMatchQuery = new ReportFilterDocTypeFieldMatchQuery();
                    // Orders the related match rows by ItemOrder ascending before loading them, so
                    // the matches keep their stored order.
                    reportFilterDocTypeField.ReportFilterDocTypeFieldMatchCollectionByReportFilterDocTypeFieldId.Query.OrderBy(reportFilterDocTypeFieldMatchQuery.ItemOrder.Ascending);
                    reportFilterDocTypeField.ReportFilterDocTypeFieldMatchCollectionByReportFilterDocTypeFieldId.Query.Load();
                    
                    foreach (ReportFilterDocTypeFieldMatch tempReportFilterDocTypeFieldMatch in reportFilterDocTypeField.ReportFilterDocTypeFieldMatchCollectionByReportFilterDocTypeFieldId)
                    {
                        FieldMatch fieldMatch = new FieldMatch(tempReportFilterDocTypeFieldMatch.Id.Value);
                        // Stored match types are strings parsed into the enum that fits the data
                        // type. Enum.Parse throws ArgumentException if the string is not a name in
                        // that enum. Any data type other than Text, Numeric or Date sets no match
                        // type, but its values are still copied.
                        switch (rf.DocTypeFieldType)
                        {
                            case DocTypeFieldDataType.Text:
                                fieldMatch.TextMatchType = (ReportTemplate.ReportFilterTextMatchType)Enum.Parse(typeof(ReportTemplate.ReportFilterTextMatchType), tempReportFilterDocTypeFieldMatch.MatchType);
                                break;
                            case DocTypeFieldDataType.Numeric:
                                fieldMatch.NumericMatchType = (ReportTemplate.ReportFilterNumericMatchType)Enum.Parse(typeof(ReportTemplate.ReportFilterNumericMatchType), tempReportFilterDocTypeFieldMatch.MatchType);
                                break;
                            case DocTypeFieldDataType.Date:
                                fieldMatch.DateMatchType = (ReportTemplate.ReportFilterDateMatchType)Enum.Parse(typeof(ReportTemplate.ReportFilterDateMatchType), tempReportFilterDocTypeFieldMatch.MatchType);
                                break;
                        }
                        fieldMatch.Value = tempReportFilterDocTypeFieldMatch.MatchValue;
                        fieldMatch.Value2 = tempReportFilterDocTypeFieldMatch.MatchValue2;
                        rf.DocTypeFieldMatches.Add(fieldMatch);
                    }

                    _reportFilters.Add(rf);
                }
            }

            // SystemFields
            ReportFilterSystemFieldCollection reportFilterSystemFields = new ReportFilterSystemFieldCollection();
            if (reportFilterSystemFields.LoadByReportTemplateId(_report.Id.Value))
            {
                foreach (ReportFilterSystemField reportFilterSystemField in reportFilterSystemFields)
                {
                    // The system field key is stored as a string. The grid text is its localized
                    // enum name.
                    ReportFilter rf = new ReportFilter(reportFilterSystemField.Id.Value, ReportTemplate.ReportFilterType.SystemField, reportFilterSystemField.SystemFieldKey, reportFilterSystemField.SystemFieldKeyEnum.ToLocalizedString<ReportTemplate.ReportFilterSystemFieldKeyType>());
                    foreach (ReportFilterSystemFieldMatch tempReportFilterSystemFieldMatch in reportFilterSystemField.ReportFilterSystemFieldMatchCollectionByReportFilterSystemFieldId)
                    {
                        FieldMatch fieldMatch = new FieldMatch(tempReportFilterSystemFieldMatch.Id.Value);
                        // The switch reads rf.SystemFieldType, which the ReportFilter exposes for
                        // the key passed to its constructor.
                        switch (rf.SystemFieldType)
                        {
                            case SystemFieldDataType.Text:
                                fieldMatch.TextMatchType = (ReportTemplate.ReportFilterTextMatchType)Enum.Parse(typeof(ReportTemplate.ReportFilterTextMatchType), tempReportFilterSystemFieldMatch.MatchType);
                            break;
                            case SystemFieldDataType.Numeric:
                                fieldMatch.NumericMatchType = (ReportTemplate.ReportFilterNumericMatchType)Enum.Parse(typeof(ReportTemplate.ReportFilterNumericMatchType), tempReportFilterSystemFieldMatch.MatchType);
                                break;
                            case SystemFieldDataType.Date:
                                fieldMatch.DateMatchType = (ReportTemplate.ReportFilterDateMatchType)Enum.Parse(typeof(ReportTemplate.ReportFilterDateMatchType), tempReportFilterSystemFieldMatch.MatchType);
                                break;
                        }
                        fieldMatch.Value = tempReportFilterSystemFieldMatch.MatchValue;
                        fieldMatch.Value2 = tempReportFilterSystemFieldMatch.MatchValue2;
                        rf.SystemFieldMatches.Add(fieldMatch);
                    }

                    _reportFilters.Add(rf);
                }
            }

            // ApprovalProcesses
            ReportFilterApprovalProcessCollection reportFilterApprovalProcesses = new ReportFilterApprovalProcessCollection();
            if (reportFilterApprovalProcesses.LoadByReportTemplateId(_report.Id.Value))
            {
                foreach (ReportFilterApprovalProcess reportFilterApprovalProcess in reportFilterApprovalProcesses)
                {
                    _reportFilters.Add(new ReportFilter(reportFilterApprovalProcess.Id.Value, ReportTemplate.ReportFilterType.ApprovalProcess, reportFilterApprovalProcess.ApprovalProcessId.Value, reportFilterApprovalProcess.UpToApprovalProcessByApprovalProcessId.Name));
                }
            }

            // ApprovalProcessTimeframes
            ReportFilterApprovalProcessTimeframeCollection reportFilterApprovalProcessTimeframes = new ReportFilterApprovalProcessTimeframeCollection();
            if (reportFilterApprovalProcessTimeframes.LoadByReportTemplateId(_report.Id.Value))
            {
                foreach (ReportFilterApprovalProcessTimeframe reportFilterApprovalProcessTimeframe in reportFilterApprovalProcessTimeframes)
                {
                    ReportFilter rf = new ReportFilter(reportFilterApprovalProcessTimeframe.Id.Value, ReportTemplate.ReportFilterType.ApprovalProcessTimeframe, reportFilterApprovalProcessTimeframe.ApprovalProcessTimeframeKey, reportFilterApprovalProcessTimeframe.APTimeFrameKeyEnum.ToLocalizedString<ReportTemplate.ReportFilterApprovalProcessTimeframeKeyType>());
                    foreach (ReportFilterApprovalProcessTimeframeMatch tempReportFilterApprovalProcessTimeframeMatch in reportFilterApprovalProcessTimeframe.ReportFilterApprovalProcessTimeframeMatchCollectionByReportFilterApprovalProcessTimeframeId)
                    {
                        FieldMatch fieldMatch = new FieldMatch(tempReportFilterApprovalProcessTimeframeMatch.Id.Value);
                        // Timeframe matches are always parsed as date match types, whatever their
                        // key.
                        fieldMatch.DateMatchType = (ReportTemplate.ReportFilterDateMatchType)Enum.Parse(typeof(ReportTemplate.ReportFilterDateMatchType), tempReportFilterApprovalProcessTimeframeMatch.MatchType);
                        fieldMatch.Value = tempReportFilterApprovalProcessTimeframeMatch.MatchValue;
                        fieldMatch.Value2 = tempReportFilterApprovalProcessTimeframeMatch.MatchValue2;
                        rf.ApprovalProcessTimeframeMatches.Add(fieldMatch);
                    }

                    _reportFilters.Add(rf);
                }
            }

            // WorkQueueArrivals
            ReportFilterWorkQueueArrivalCollection reportFilterWorkQueueArrivals = new ReportFilterWorkQueueArrivalCollection();
            if (reportFilterWorkQueueArrivals.LoadByReportTemplateId(_report.Id.Value))
            {
                foreach (ReportFilterWorkQueueArrival reportFilterWorkQueueArrival in reportFilterWorkQueueArrivals)
                {
                    ReportFilter rf = new ReportFilter(reportFilterWorkQueueArrival.Id.Value, ReportTemplate.ReportFilterType.WorkQueueArrival, reportFilterWorkQueueArrival.WorkQueueArrivalKey, reportFilterWorkQueueArrival.WorkQueueArrivalKeyEnum.ToLocalizedString<ReportTemplate.ReportFilterWorkQueueArrivalKeyType>());
                    foreach (ReportFilterWorkQueueArrivalMatch tempReportFilterWorkQueueArrivalMatch in reportFilterWorkQueueArrival.ReportFilterWorkQueueArrivalMatchCollectionByReportFilterWorkQueueArrivalId)
                    {
                        FieldMatch fieldMatch = new FieldMatch(tempReportFilterWorkQueueArrivalMatch.Id.Value);
                        // Work queue arrival matches are always parsed as time match types.
                        fieldMatch.TimeMatchType = (ReportTemplate.ReportFilterTimeMatchType)Enum.Parse(typeof(ReportTemplate.ReportFilterTimeMatchType), tempReportFilterWorkQueueArrivalMatch.MatchType);
                        fieldMatch.Value = tempReportFilterWorkQueueArrivalMatch.MatchValue;
                        fieldMatch.Value2 = tempReportFilterWorkQueueArrivalMatch.MatchValue2;
                        rf.WorkQueueArrivalMatches.Add(fieldMatch);
                    }

                    _reportFilters.Add(rf);
                }
            }

            // Binding at the end means every load ends with a sorted, paged grid.
            BindFilters();
        }

        /// <summary>
        /// Sorts the list, restores the grid page from session and binds. The dynamic columns are
        /// created only once per grid instance.
        /// </summary>
        protected void BindFilters()
        {
            // New filters cannot be added while any report segment or column uses a doc type
            // field.
            ibAddFilter.Visible = !ReportSegmentsHaveDocTypeFieldSegment && !ReportColumnsHaveDocTypeFieldColumn;

            SortReportFilters();
            // The stored page number and the row count go to SetPageFromSession, and its result is
            // written back to session for the next bind.
            Session.Add(session_reportFiltersPageNo, gvFilters.SetPageFromSession(Session[session_reportFiltersPageNo], _reportFilters.Count));

            // create display columns
            ReportFilter rf = new ReportFilter();
            // The "Id" entry in DataKeyNames acts as the marker that the columns already exist. It
            // is set only after they are added, so later binds do not append duplicate columns.
            if (Array.IndexOf(gvFilters.DataKeyNames, "Id") == -1)
            {
                BoundField column;

                // A hidden Id column is kept alongside the data key.
                column = new BoundField();
                column.DataField = "Id";
                column.Visible = false;
                gvFilters.Columns.Add(column);

                column = new BoundField();
                column.DataField = "TypeString";
                column.HeaderText = GetLocalResourceObject("SR_Grid_Type").ToString();
                // The sort expression equals the bound property name, so sorting works on
                // TypeString and DetailsShort.
                column.SortExpression = column.DataField;
                gvFilters.Columns.Add(column);

                column = new BoundField();
                column.DataField = "DetailsShort";
                column.HeaderText = GetLocalResourceObject("SR_Grid_Details").ToString();
                column.SortExpression = column.DataField;
                // The short details column is bold. Its full text is shown as a tooltip in
                // gvFilters_RowDataBound.
                column.ItemStyle.Font.Bold = true;
                gvFilters.Columns.Add(column);

                gvFilters.DataKeyNames = new string[] { "Id" };
            }

            gvFilters.DataSource = _reportFilters;
            gvFilters.DataBind(_reportFilters.Count);
        }

        /// <summary>
        /// For each data row, decides whether the details and delete buttons show and sets the
        /// full-details tooltip. Example: a template with only Catalog and DocType filters and no
        /// doc type field segments or columns. Its catalog row hides both buttons, and its doc type
        /// row shows both.
        /// </summary>
        protected void gvFilters_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType != DataControlRowType.DataRow)
            {
                return;
            }

            // DataKeys is indexed by the row's position within the current page.
            System.Guid id = (System.Guid)gvFilters.DataKeys[e.Row.RowIndex].Value;

            // hide edit/delete if in doc type field filters and there is a doc type field segment/column
            bool showEditDeleteForFilterType = true;
            bool showExpandForFilterType = true;

                // A Catalog filter is locked while any DocType, DocTypeField or ApprovalProcess
                // filter exists that may depend on it.
                if ((e.Row.DataItem as ReportFilter).Type == ReportTemplate.ReportFilterType.Catalog)
                {
                    if (ReportFiltersHaveDocTypeFilter || ReportFiltersHaveDocTypeFieldFilter || ReportFiltersHaveApprovalProcessFilter)
                    {
                        showEditDeleteForFilterType = false;
                    }
                }

                // A DocType filter is locked while DocTypeField or ApprovalProcess filters exist.
                if ((e.Row.DataItem as ReportFilter).Type == ReportTemplate.ReportFilterType.DocType)
                {
                    if (ReportFiltersHaveDocTypeFieldFilter || ReportFiltersHaveApprovalProcessFilter)
                    {
                        showEditDeleteForFilterType = false;
                    }
                }

                // Any doc type field segment or column locks every row, whatever its type.
                if (ReportSegmentsHaveDocTypeFieldSegment)
                {
                    showEditDeleteForFilterType = false;
                }

                if (ReportColumnsHaveDocTypeFieldColumn)
                {
                    showEditDeleteForFilterType = false;
                }

                // ApprovalProcess rows have nothing to expand. Their details button is hidden, but
                // they can still be deleted if not locked.
                if ((e.Row.DataItem as ReportFilter).Type == ReportTemplate.ReportFilterType.ApprovalProcess)
                {
                    showExpandForFilterType = false;
                }

            ImageButton button = e.Row.FindControl("uxDetails") as ImageButton;
            // The page-relative row index is what gvFilters_RowCommand parses to look up DataKeys.
            button.CommandArgument = e.Row.RowIndex.ToString();
            if (!showEditDeleteForFilterType || !showExpandForFilterType)
            {
                button.Visible = false;
            }

            button = e.Row.FindControl("uxDelete") as ImageButton;
            button.CommandArgument = e.Row.RowIndex.ToString();
            if (!showEditDeleteForFilterType)
            {
                button.Visible = false;
            }

            // The details column is found by its localized header text, the same resource used
            // when creating it in BindFilters.
            int colIndex = gvFilters.GetColumnIndexByHeaderText(GetLocalResourceObject("SR_Grid_Details").ToString());
            // The filter is looked up by Id in the full list, so the tooltip is right on any page.
            ReportFilter temp = _reportFilters.Find(FindReportFilterByIdPredicate(id));
            if (temp != null)
            {
                // The tooltip carries the full Details text, while the cell shows DetailsShort.
                e.Row.Cells[colIndex].ToolTip = temp.Details;
            }
        }

        /// <summary>
        /// Handles the grid's delete and details commands for the row named in CommandArgument. An
        /// argument that is not an integer ends the handler silently.
        /// </summary>
        protected void gvFilters_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            int rowIndex = 0;
            if (!int.TryParse(e.CommandArgument.ToString(), out rowIndex))
            {
                return;
            }

            Guid id = (Guid)gvFilters.DataKeys[rowIndex].Value;
            int index = rowIndex + (gvFilters.PageIndex * gvFilters.PageSize);

            // Command names are compared in lower case, so any casing of "deleterow" or "details"
            // matches.
            switch (e.CommandName.ToLowerInvariant())
            {
                case "deleterow":
                    // The deleted filter also becomes _reportFilter. Removal affects only the
                    // in-memory list, which is then rebound.
                    _reportFilter = _reportFilters.Find(FindReportFilterByIdPredicate(id));
                    if (_reportFilter != null)
                    {
                        _reportFilters.Remove(_reportFilter);
                        BindFilters();
                    }
                break;
                case "details":
                    // The panel is reset and the type list filled before the type is selected.
                    // listFilterType_SelectedIndexChanged then reads the type back from that list.
                    ResetPanelFilter();
                    _reportFilter = _reportFilters.Find(FindReportFilterByIdPredicate(id));
                    FillFilterTypes();

                    // If no filter has this Id, nothing else happens and the editor view is not
                    // shown.
                    if (_reportFilter != null)
                    {
                        // The type is selected only if it is in the list, since setting a value
                        // with no matching item throws.
                        ListItem li = listFilterType.Items.FindByValue(_reportFilter.Type.ToString());
                        if (li != null)
                        {
                            listFilterType.SelectedValue = _reportFilter.Type.ToString();
                        }
                        listFilterType_SelectedIndexChanged(null, null);

                        mvMain.SetActiveView(viewFilter);
                    }
                break;
            }
        }

        protected void gvFilters_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            // The new page is stored before rebinding, because BindFilters reads the page back
            // from session.
            Session.Add(session_reportFiltersPageNo, e.NewPageIndex);

            BindFilters();
        }

        /// <summary>
        /// Called both by the list and directly with nulls. It sets _reportFilter.Type from the
        /// selected value, so _reportFilter must not be null and the value must be a
        /// ReportFilterType name. It then fills and shows the view for that type.
        /// </summary>
        protected void listFilterType_SelectedIndexChanged(object sender, EventArgs e)
        {
            _reportFilter.Type = (ReportTemplate.ReportFilterType)Enum.Parse(typeof(ReportTemplate.ReportFilterType), listFilterType.SelectedValue);
            // The panel is reset after the type is set, so leftover input from the previous type
            // is cleared before the new one is filled.
            ResetPanelFilter();

            bool filterDocType = false;

            switch (_reportFilter.Type)
            {
                case ReportTemplate.ReportFilterType.Catalog:
                    if (!FillFilterCatalogs())
                    {
                        ShowFilterError(GetLocalResourceObject("SR_NoAvailableCatalogs").ToString());
                    }

                    mvFilter.SetActiveView(viewFilterTypeCatalog);
                    break;
                case ReportTemplate.ReportFilterType.DocType:
                    // make sure there is atleast 1 catalog filter
                    foreach (ReportFilter reportFilter in _reportFilters)
                    {
                        if (reportFilter.Type == ReportTemplate.ReportFilterType.Catalog)
                        {
                            filterDocType = true;
                            break;
                        }
                    }

                    // The missing-catalog error takes precedence, and the doc types are not filled
                    // at all in that case. Unlike the other types, a DocType failure leaves
                    // _reportFilter.Type unchanged.
                    if (!filterDocType)
                    {
                        ShowFilterError(GetLocalResourceObject("SR_NoCatalogFilter").ToString());
                    }
                    else if (!FillFilterDocTypes())
                    {
                        ShowFilterError(GetLocalResourceObject("SR_NoAvailableDocTypes").ToString());
                    }
                    
                    mvFilter.SetActiveView(viewFilterTypeDocType);
                    break;
                case ReportTemplate.ReportFilterType.DocTypeField:
                    if (!FillFilterDocTypeFields())
                    {
                        ShowFilterError(GetLocalResourceObject("SR_NoAvailableDocTypeFields").ToString());
                        // When no option exists, the type falls back to Catalog. This type's view
                        // is still shown below, together with the error.
                        _reportFilter.Type = ReportTemplate.ReportFilterType.Catalog;
                    }
                    
                    mvFilter.SetActiveView(viewFilterTypeDocTypeField);
                    break;
                case ReportTemplate.ReportFilterType.SystemField:
                    if (!FillFilterSystemFields())
                    {
                        ShowFilterError(GetLocalResourceObject("SR_NoAvailableSystemFields").ToString());
                        _reportFilter.Type = ReportTemplate.ReportFilterType.Catalog;
                    }

                    mvFilter.SetActiveView(viewFilterTypeSystemField);
                    break;
                case ReportTemplate.ReportFilterType.ApprovalProcess:
                    if (!FillFilterApprovalProcesses())
                    {
                        ShowFilterError(GetLocalResourceObject("SR_NoAvailableApprovalProcesses").ToString());
                        _reportFilter.Type = ReportTemplate.ReportFilterType.Catalog;
                    }
                    
                    mvFilter.SetActiveView(viewFilterTypeApprovalProcess);
                    break;
                case ReportTemplate.ReportFilterType.ApprovalProcessTimeframe:
                    if (!FillFilterApprovalProcessTimeframes())
                    {
                        ShowFilterError(GetLocalResourceObject("SR_NoAvailableApprovalProcessTimeframes").ToString());
                        _reportFilter.Type = ReportTemplate.ReportFilterType.Catalog;
                    }
                    
                    mvFilter.SetActiveView(viewFilterTypeApprovalProcessTimeframe);
                    break;
                case ReportTemplate.ReportFilterType.WorkQueueArrival:
                    if (!FillFilterWorkQueueArrival())
                    {
                        ShowFilterError(GetLocalResourceObject("SR_NoAvailableWorkQueueArrivals").ToString());
                        _reportFilter.Type = ReportTemplate.ReportFilterType.Catalog;
                    }

                    mvFilter.SetActiveView(viewFilterTypeWorkQueueArrival);
                    break;
            }

            // The chosen type is remembered in session so the next ibAddFilter_Click starts with
            // it.
            Session.Add(session_reportFilterTypeSelectedValue, listFilterType.SelectedValue);
        }

        #endregion


        #region Buttons


        /// <summary>
        /// Opens the editor for a brand-new filter, first saving the column header text and
        /// resetting the panel. The last filter type chosen this session is preselected when the
        /// list still has it.
        /// </summary>
        protected void ibAddFilter_Click(object sender, ButtonEventArgs e)
        {
            SaveColumnHeaderText();
            ResetPanelFilter();

            // A fresh ReportFilter replaces any filter left in _reportFilter by an earlier
            // command.
            _reportFilter = new ReportFilter();

            if (Session[session_reportFilterTypeSelectedValue] != null)
            {
                ListItem li = listFilterType.Items.FindByValue((string)Session[session_reportFilterTypeSelectedValue]);
                if (li != null)
                {
                    listFilterType.SelectedValue = (string)Session[session_reportFilterTypeSelectedValue];
                }
            }
            FillFilterTypes();
            // Runs the type handler directly so the view and options match the preselected type
            // before the editor is shown.
            listFilterType_SelectedIndexChanged(null, null);

            mvMain.SetActiveView(viewFilter);
            // The page's current scroll position is kept in session under Session_ScrollY.
            Session.Add(Session_ScrollY, scrollY.Value);
        }

        protected void ibApplyFilter_Click(object sender, ButtonEventArgs e)
        {
        }

        #endregion
    }

}
