/*
 * Builds and edits the filter list of the report template held in _report on an admin page.
 * LoadFilters reads each stored filter kind for that template into the shared _reportFilters list,
 * turning stored match rows into FieldMatch objects. BindFilters sorts the list and binds it to
 * the gvFilters grid, and it keeps the grid's page number in session. Grid row events decide per
 * row whether the details and delete buttons show, and they route those commands back into
 * _reportFilters and the filter editor view. The FillFilter methods fill the editor's selection
 * lists around the shared _reportFilter: they hide choices already taken, lock the list when that
 * filter is already added, and report whether anything is left to choose.
 */
using System;
using System.Web.UI.WebControls;
using Infragistics.WebUI.WebDataInput;
using System.Collections.Generic;
using System.Linq;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Controls;
using System.Web.UI;

namespace Dravobex.ContentCentral.WebUI.Admin
{
    public partial class AdminReportTemplateDetails : AdminBasePage
    {
        #region Protected Methods

        #region Filters

        /// <summary>
        /// Fills the approval process timeframe list from every value of the key enum and returns
        /// false when no choice remains, so the caller can tell that this filter type has nothing
        /// left to offer.
        /// </summary>
        protected bool FillFilterApprovalProcessTimeframes()
        {
            // Clearing first matters because the method can run again on postback, and items would
            // otherwise pile up.
            listFilterApprovalProcessTimeframes.Items.Clear();
            foreach (ReportTemplate.ReportFilterApprovalProcessTimeframeKeyType keyType in
                Enum.GetValues(typeof(ReportTemplate.ReportFilterApprovalProcessTimeframeKeyType)))
            {
                // Once any timeframe filter exists, only one is allowed per template. For a new
                // filter every key is skipped and the list ends empty. For an added filter only
                // its own key survives, so it stays visible when shown again.
                if (ReportFiltersHaveApprovalProcessTimeframeFilter)
                {
                    if (!_reportFilter.IsAdded || (_reportFilter.ApprovalProcessTimeframeKeyEnum != keyType))
                    {
                        continue;
                    }
                }

                // The visible text is the localized enum name and the value is the enum member
                // name, which is the same form as ApprovalProcessTimeframeKey and lets FindByValue
                // match it below.
                listFilterApprovalProcessTimeframes.Items.Add(
                    new ListItem(keyType.ToLocalizedString<ReportTemplate.ReportFilterApprovalProcessTimeframeKeyType>(),
                        keyType.ToString()));
            }

            // An added filter cannot change its key, so the list is disabled and preset to the
            // stored key. FindByValue is checked first because assigning a SelectedValue that is
            // not among the items throws.
            if (_reportFilter.IsAdded)
            {
                listFilterApprovalProcessTimeframes.Enabled = false;

                ListItem listItem = listFilterApprovalProcessTimeframes.Items.FindByValue(
                    _reportFilter.ApprovalProcessTimeframeKey);

                if (listItem != null)
                {
                    listFilterApprovalProcessTimeframes.SelectedValue = _reportFilter.ApprovalProcessTimeframeKey;
                }
            }
            else
            {
                listFilterApprovalProcessTimeframes.Enabled = true;
            }

            // The method returns whether anything is selectable, and the change handler runs only
            // then, because with an empty list there is no selection to react to.
            bool found = (listFilterApprovalProcessTimeframes.Items.Count > 0);

            if (found)
            {
                // The handler is called directly with null sender and args to refresh whatever
                // depends on the current selection, so it must not use either argument.
                listFilterApprovalProcessTimeframes_SelectedIndexChanged(null, null);
            }

            return found;
        }

        /// <summary>
        /// Fills the work queue arrival list with every key that no other filter in _reportFilters
        /// already uses, and returns false when none remain.
        /// </summary>
        protected bool FillFilterWorkQueueArrival()
        {
            listFilterWorkQueueArrivals.Items.Clear();
            foreach (ReportTemplate.ReportFilterWorkQueueArrivalKeyType keyType in
                Enum.GetValues(typeof(ReportTemplate.ReportFilterWorkQueueArrivalKeyType)))
            {
                // A new filter skips any key an existing filter already holds. For example, if
                // filters exist for keys A and B, a new filter is offered only the remaining keys.
                if (!_reportFilter.IsAdded && (_reportFilters.Find(FindReportFilterByWorkQueueArrivalKeyPredicate(
                    keyType)) != null))
                {
                    continue;
                }

                // An added filter keeps its own key even though _reportFilters contains it, and it
                // skips keys held by other filters. Editing the filter for B in the example above
                // shows B plus the unused keys, but not A.
                if (_reportFilter.IsAdded && (_reportFilter.WorkQueueArrivalKeyEnum != keyType))
                {
                    if (_reportFilters.Find(FindReportFilterByWorkQueueArrivalKeyPredicate(keyType)) != null)
                    {
                        continue;
                    }
                }

                listFilterWorkQueueArrivals.Items.Add(
                    new ListItem(keyType.ToLocalizedString<ReportTemplate.ReportFilterWorkQueueArrivalKeyType>(),
                        keyType.ToString()));
            }

            // Same locking as the other lists: an added filter shows its key disabled and
            // preselected, and only when that key is actually in the list.
            if (_reportFilter.IsAdded)
            {
                listFilterWorkQueueArrivals.Enabled = false;

                ListItem listItem = listFilterWorkQueueArrivals.Items.FindByValue(_reportFilter.WorkQueueArrivalKey);

                if (listItem != null)
                {
                    listFilterWorkQueueArrivals.SelectedValue = _reportFilter.WorkQueueArrivalKey;
                }
            }
            else
            {
                listFilterWorkQueueArrivals.Enabled = true;
            }

            // Returning false here tells the caller that every arrival key is already taken by
            // another filter.
            bool found = (listFilterWorkQueueArrivals.Items.Count > 0);

            if (found)
            {
                listFilterWorkQueueArrivals_SelectedIndexChanged(null, null);
            }

            return found;
        }

        /// <summary>
        /// Fills the packet template list with enabled templates that no other filter uses yet.
        /// Each item's value is the template Guid as a string, and the method returns false when
        /// none remain.
        /// </summary>
        protected bool FillFilterPacketTemplates()
        {
            listFilterPacketTemplates.Items.Clear();

            PacketTemplateCollection packetTemplates = new PacketTemplateCollection();
            // Sorting by name in the query means items are added in alphabetical order, with no
            // later sort of the list needed.
            packetTemplates.Query.OrderBy(packetTemplates.Query.Name.Ascending);

            packetTemplates.LoadAll();

            foreach (PacketTemplate packetTemplate in packetTemplates)
            {
                // Disabled templates are never offered, even to an added filter that refers to
                // one. In that case FindByValue below finds nothing and no item is preselected.
                if (!packetTemplate.Enabled.Value)
                {
                    continue;
                }

                Guid packetTemplateId = packetTemplate.Id.Value;

                // Same exclusion rule as the arrival keys, compared by template Id. A new filter
                // skips any template another filter already uses, and an added filter keeps its
                // own template while skipping those used by others.
                if (!_reportFilter.IsAdded && (_reportFilters.Find(FindReportFilterByPacketTemplateIdPredicate(
                    packetTemplateId)) != null))
                {
                    continue;
                }

                if (_reportFilter.IsAdded && (_reportFilter.PacketTemplateId != packetTemplateId))
                {
                    if (_reportFilters.Find(FindReportFilterByPacketTemplateIdPredicate(packetTemplateId)) != null)
                    {
                        continue;
                    }
                }

                // The value uses Id.ToString(), the same Guid text format as the
                // PacketTemplateId.ToString() lookup below, so the two must keep the same format
                // for preselection to work.
                listFilterPacketTemplates.Items.Add(
                    new ListItem(packetTemplate.Name, packetTemplate.Id.ToString()));
            }

            if (_reportFilter.IsAdded)
            {
                listFilterPacketTemplates.Enabled = false;

                ListItem listItem = listFilterPacketTemplates.Items.FindByValue(
                    _reportFilter.PacketTemplateId.ToString());

                if (listItem != null)
                {
                    listFilterPacketTemplates.SelectedValue = _reportFilter.PacketTemplateId.ToString();
                }
            }
            else
            {
                listFilterPacketTemplates.Enabled = true;
            }

            bool found = (listFilterPacketTemplates.Items.Count > 0);

            if (found)
            {
                // This refreshes the dependent state for the first template, or for the
                // preselected one when the filter is already added.
                listFilterPacketTemplates_SelectedIndexChanged(null, null);
            }

            return found;
        }

        /// <summary>
        /// Rebuilds _reportFilters from the stored filter tables of the current template and then
        /// rebinds the grid. Any unsaved in-memory changes to the list are discarded.
        /// </summary>
        protected void LoadFilters()
        {
            // Clearing first keeps a repeated load from duplicating every filter.
            _reportFilters.Clear();

            ReportFilterCatalogCollection reportFilterCatalogs = new ReportFilterCatalogCollection();
            // Every block below follows the same pattern: if the load returns false, that filter
            // kind is simply left out.
            if (reportFilterCatalogs.LoadByReportTemplateId(_report.Id.Value))
            {
                foreach (ReportFilterCatalog reportFilterCatalog in reportFilterCatalogs)
                {
                    _reportFilters.Add(new ReportFilter(
                        reportFilterCatalog.Id.Value, ReportTemplate.ReportFilterType.Catalog,
                        reportFilterCatalog.CatalogId.Value, reportFilterCatalog.UpToCatalogByCatalogId.Name));
                }
            }

            ReportFilterDocTypeCollection reportFilterDocTypes = new ReportFilterDocTypeCollection();
            if (reportFilterDocTypes.LoadByReportTemplateId(_report.Id.Value))
            {
                foreach (ReportFilterDocType reportFilterDocType in reportFilterDocTypes)
                {
                    // The details text for a doc type filter comes from GetCatalogDocTypeDetails
                    // and not from a related name, unlike the catalog, approval process and packet
                    // template filters.
                    _reportFilters.Add(new ReportFilter(reportFilterDocType.Id.Value, ReportTemplate.ReportFilterType.DocType,
                        reportFilterDocType.DocTypeId.Value, GetCatalogDocTypeDetails(reportFilterDocType.DocTypeId.Value)));
                }
            }

            ReportFilterDocTypeFieldCollection reportFilterDocTypeFields = new ReportFilterDocTypeFieldCollection();
            if (reportFilterDocTypeFields.LoadByReportTemplateId(_report.Id.Value))
            {
                foreach (ReportFilterDocTypeField reportFilterDocTypeField in reportFilterDocTypeFields)
                {
                    // Field filters also carry the field's data type, which later picks which
                    // match type enum is parsed for each match row.
                    ReportFilter reportFilter = new ReportFilter(reportFilterDocTypeField.Id.Value,
                        ReportTemplate.ReportFilterType.DocTypeField,
                        reportFilterDocTypeField.UpToDocTypeFieldByDocTypeFieldId.DataTypeEnum,
                        reportFilterDocTypeField.DocTypeFieldId.Value,
                        reportFilterDocTypeField.UpToDocTypeFieldByDocTypeFieldId.Name);

                    // Only the doc type field matches are explicitly ordered by ItemOrder before
                    // loading, so their order in DocTypeFieldMatches follows the stored item
                    // order.
                    reportFilterDocTypeField.ReportFilterDocTypeFieldMatchCollectionByReportFilterDocTypeFieldId.Query.OrderBy(
                        new ReportFilterDocTypeFieldMatch().Query.ItemOrder.Ascending);
                    reportFilterDocTypeField.ReportFilterDocTypeFieldMatchCollectionByReportFilterDocTypeFieldId.Query.Load();

                    foreach (ReportFilterDocTypeFieldMatch reportFilterDocTypeFieldMatch in
                        reportFilterDocTypeField.ReportFilterDocTypeFieldMatchCollectionByReportFilterDocTypeFieldId)
                    {
                        FieldMatch fieldMatch = new FieldMatch(reportFilterDocTypeFieldMatch.Id.Value);

                        // MatchType is stored as a string and parsed by enum name. Enum.Parse
                        // throws ArgumentException when the text names no member, and data types
                        // other than Text, Numeric and Date leave every match type unset.
                        switch (reportFilter.DocTypeFieldType)
                        {
                            case DocTypeFieldDataType.Text:
                                fieldMatch.TextMatchType = (ReportTemplate.ReportFilterTextMatchType)Enum.Parse(
                                    typeof(ReportTemplate.ReportFilterTextMatchType), 
                                    reportFilterDocTypeFieldMatch.MatchType);
                                break;
                            case DocTypeFieldDataType.Numeric:
                                fieldMatch.NumericMatchType = (ReportTemplate.ReportFilterNumericMatchType)Enum.Parse(
                                    typeof(ReportTemplate.ReportFilterNumericMatchType), 
                                    reportFilterDocTypeFieldMatch.MatchType);
                                break;
                            case DocTypeFieldDataType.Date:
                                fieldMatch.DateMatchType = (ReportTemplate.ReportFilterDateMatchType)Enum.Parse(
                                    typeof(ReportTemplate.ReportFilterDateMatchType), 
                                    reportFilterDocTypeFieldMatch.MatchType);
                                break;
                        }

                        // Value2 holds the second operand of the match, such as the upper bound of
                        // a range, and is copied whatever the match type.
                        fieldMatch.Value = reportFilterDocTypeFieldMatch.MatchValue;
                        fieldMatch.Value2 = reportFilterDocTypeFieldMatch.MatchValue2;

                        reportFilter.DocTypeFieldMatches.Add(fieldMatch);
                    }

                    _reportFilters.Add(reportFilter);
                }
            }

            // System field filters are handled like doc type field filters, but the key is a
            // stored SystemFieldKey and the switch uses SystemFieldType instead of
            // DocTypeFieldType.
            ReportFilterSystemFieldCollection reportFilterSystemFields = new ReportFilterSystemFieldCollection();
            if (reportFilterSystemFields.LoadByReportTemplateId(_report.Id.Value))
            {
                foreach (ReportFilterSystemField reportFilterSystemField in reportFilterSystemFields)
                {
                    ReportFilter reportFilter = new ReportFilter(reportFilterSystemField.Id.Value,
                        ReportTemplate.ReportFilterType.SystemField,
                        reportFilterSystemField.SystemFieldKey,
                        reportFilterSystemField.SystemFieldKeyEnum
                            .ToLocalizedString<ReportTemplate.ReportFilterSystemFieldKeyType>());

                    // No OrderBy is applied here, so matches come in whatever order the related
                    // collection loads them.
                    foreach (ReportFilterSystemFieldMatch reportFilterSystemFieldMatch in
                        reportFilterSystemField.ReportFilterSystemFieldMatchCollectionByReportFilterSystemFieldId)
                    {
                        FieldMatch fieldMatch = new FieldMatch(reportFilterSystemFieldMatch.Id.Value);

                        switch (reportFilter.SystemFieldType)
                        {
                            case SystemFieldDataType.Text:
                                fieldMatch.TextMatchType = (ReportTemplate.ReportFilterTextMatchType)Enum.Parse(
                                    typeof(ReportTemplate.ReportFilterTextMatchType),
                                    reportFilterSystemFieldMatch.MatchType);
                                break;
                            case SystemFieldDataType.Numeric:
                                fieldMatch.NumericMatchType = (ReportTemplate.ReportFilterNumericMatchType)Enum.Parse(
                                    typeof(ReportTemplate.ReportFilterNumericMatchType),
                                    reportFilterSystemFieldMatch.MatchType);
                                break;
                            case SystemFieldDataType.Date:
                                fieldMatch.DateMatchType = (ReportTemplate.ReportFilterDateMatchType)Enum.Parse(
                                    typeof(ReportTemplate.ReportFilterDateMatchType),
                                    reportFilterSystemFieldMatch.MatchType);
                                break;
                        }

                        fieldMatch.Value = reportFilterSystemFieldMatch.MatchValue;
                        fieldMatch.Value2 = reportFilterSystemFieldMatch.MatchValue2;

                        reportFilter.SystemFieldMatches.Add(fieldMatch);
                    }

                    _reportFilters.Add(reportFilter);
                }
            }

            // Approval process filters carry only the process id and name, with no match rows.
            ReportFilterApprovalProcessCollection reportFilterApprovalProcesses
                = new ReportFilterApprovalProcessCollection();
            if (reportFilterApprovalProcesses.LoadByReportTemplateId(_report.Id.Value))
            {
                foreach (ReportFilterApprovalProcess reportFilterApprovalProcess in reportFilterApprovalProcesses)
                {
                    _reportFilters.Add(new ReportFilter(reportFilterApprovalProcess.Id.Value,
                        ReportTemplate.ReportFilterType.ApprovalProcess,
                        reportFilterApprovalProcess.ApprovalProcessId.Value,
                        reportFilterApprovalProcess.UpToApprovalProcessByApprovalProcessId.Name));
                }
            }

            ReportFilterApprovalProcessTimeframeCollection reportFilterApprovalProcessTimeframes
                = new ReportFilterApprovalProcessTimeframeCollection();
            if (reportFilterApprovalProcessTimeframes.LoadByReportTemplateId(_report.Id.Value))
            {
                foreach (ReportFilterApprovalProcessTimeframe reportFilterApprovalProcessTimeframe
                    in reportFilterApprovalProcessTimeframes)
                {
                    // Timeframe filters store the key string, with the localized enum name as
                    // their details.
                    ReportFilter reportFilter = new ReportFilter(reportFilterApprovalProcessTimeframe.Id.Value,
                        ReportTemplate.ReportFilterType.ApprovalProcessTimeframe,
                        reportFilterApprovalProcessTimeframe.ApprovalProcessTimeframeKey,
                        reportFilterApprovalProcessTimeframe.APTimeFrameKeyEnum
                            .ToLocalizedString<ReportTemplate.ReportFilterApprovalProcessTimeframeKeyType>());

                    foreach (ReportFilterApprovalProcessTimeframeMatch reportFilterApprovalProcessTimeframeMatch in
                        reportFilterApprovalProcessTimeframe.ReportFilterApprovalProcessTimeframeMatchCollectionByReportFilterApprovalProcessTimeframeId)
                    {
                        FieldMatch fieldMatch = new FieldMatch(reportFilterApprovalProcessTimeframeMatch.Id.Value);
                        // Timeframe matches are always date matches, so no switch on a data type
                        // is needed.
                        fieldMatch.DateMatchType = (ReportTemplate.ReportFilterDateMatchType)Enum.Parse(
                            typeof(ReportTemplate.ReportFilterDateMatchType),
                            reportFilterApprovalProcessTimeframeMatch.MatchType);

                        fieldMatch.Value = reportFilterApprovalProcessTimeframeMatch.MatchValue;
                        fieldMatch.Value2 = reportFilterApprovalProcessTimeframeMatch.MatchValue2;

                        reportFilter.ApprovalProcessTimeframeMatches.Add(fieldMatch);
                    }

                    _reportFilters.Add(reportFilter);
                }
            }

            // Arrival filters work like timeframe filters, but their matches use the time match
            // enum.
            ReportFilterWorkQueueArrivalCollection reportFilterWorkQueueArrivals
                = new ReportFilterWorkQueueArrivalCollection();
            if (reportFilterWorkQueueArrivals.LoadByReportTemplateId(_report.Id.Value))
            {
                foreach (ReportFilterWorkQueueArrival reportFilterWorkQueueArrival in reportFilterWorkQueueArrivals)
                {
                    ReportFilter reportFilter = new ReportFilter(reportFilterWorkQueueArrival.Id.Value,
                        ReportTemplate.ReportFilterType.WorkQueueArrival,
                        reportFilterWorkQueueArrival.WorkQueueArrivalKey,
                        reportFilterWorkQueueArrival.WorkQueueArrivalKeyEnum
                            .ToLocalizedString<ReportTemplate.ReportFilterWorkQueueArrivalKeyType>());

                    foreach (ReportFilterWorkQueueArrivalMatch reportFilterWorkQueueArrivalMatch in
                        reportFilterWorkQueueArrival.ReportFilterWorkQueueArrivalMatchCollectionByReportFilterWorkQueueArrivalId)
                    {
                        FieldMatch fieldMatch = new FieldMatch(reportFilterWorkQueueArrivalMatch.Id.Value);
                        fieldMatch.TimeMatchType = (ReportTemplate.ReportFilterTimeMatchType)Enum.Parse(
                            typeof(ReportTemplate.ReportFilterTimeMatchType),
                            reportFilterWorkQueueArrivalMatch.MatchType);

                        fieldMatch.Value = reportFilterWorkQueueArrivalMatch.MatchValue;
                        fieldMatch.Value2 = reportFilterWorkQueueArrivalMatch.MatchValue2;

                        reportFilter.WorkQueueArrivalMatches.Add(fieldMatch);
                    }

                    _reportFilters.Add(reportFilter);
                }
            }

            // Packet template filters carry only the template id and its name.
            ReportFilterPacketTemplateCollection reportFilterPacketTemplates
                = new ReportFilterPacketTemplateCollection();
            if (reportFilterPacketTemplates.LoadByReportTemplateId(_report.Id.Value))
            {
                foreach (ReportFilterPacketTemplate reportFilterPacketTemplate in reportFilterPacketTemplates)
                {
                    _reportFilters.Add(new ReportFilter(reportFilterPacketTemplate.Id.Value,
                        ReportTemplate.ReportFilterType.PacketTemplate,
                        reportFilterPacketTemplate.PacketTemplateId.Value,
                        reportFilterPacketTemplate.UpToPacketTemplateByPacketTemplateId.Name));
                }
            }

            // Rebinding happens only after every kind is loaded, so the grid never shows a partial
            // list.
            BindFilters();
        }

        /// <summary>
        /// Sorts _reportFilters, restores the page number from session and binds the grid. It is
        /// called after every change to the list so that buttons and paging match the list.
        /// </summary>
        protected void BindFilters()
        {
            // New filters cannot be added while any segment or column uses a doc type field,
            // because those depend on the filters already present.
            ibAddFilter.Visible = !ReportSegmentsHaveDocTypeFieldSegment && !ReportColumnsHaveDocTypeFieldColumn;

            SortReportFilters();
            // SortReportFilters runs before binding so that row indexes, data keys and the page
            // restored from session all refer to the sorted order. The page number is written back
            // after SetPageFromSession so that the session holds the value actually used.
            Session.Add(session_reportFiltersPageNo,
                gvFilters.SetPageFromSession(Session[session_reportFiltersPageNo], _reportFilters.Count));

            // The columns are built only once. The final step sets DataKeyNames to contain "Id",
            // so on later binds this check fails and no duplicate columns are added.
            if (Array.IndexOf(gvFilters.DataKeyNames, "Id") == -1)
            {
                BoundField boundField = new BoundField();
                boundField.DataField = "Id";
                boundField.Visible = false;
                // The Id column is hidden but still bound, and together with DataKeyNames it lets
                // the row handlers read each row's filter Id.
                gvFilters.Columns.Add(boundField);

                boundField = new BoundField();
                // Both visible columns sort on their own data field, so the sort expression
                // matches the property name of ReportFilter.
                boundField.DataField = "TypeString";
                boundField.HeaderText =
                    GetLocalResourceObject("SR_Grid_Type").ToString();
                boundField.SortExpression = boundField.DataField;
                gvFilters.Columns.Add(boundField);

                boundField = new BoundField();
                boundField.DataField = "DetailsShort";
                boundField.HeaderText =
                    GetLocalResourceObject("SR_Grid_Details").ToString();
                boundField.SortExpression = boundField.DataField;
                boundField.ItemStyle.Font.Bold = true;
                gvFilters.Columns.Add(boundField);

                gvFilters.DataKeyNames = new string[] { "Id" };
            }

            // The grid binds to the live _reportFilters list, so changes to the list show up after
            // the next BindFilters.
            gvFilters.DataSource = _reportFilters;
            gvFilters.DataBind(_reportFilters.Count);
        }

        /// <summary>
        /// Decides per data row whether the details and delete buttons show, and puts the full
        /// filter details in the details cell's tooltip.
        /// </summary>
        protected void gvFilters_RowDataBound(Object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType != DataControlRowType.DataRow)
            {
                return;
            }

            // RowIndex is the row's position on the current page, and DataKeys is indexed the same
            // way, so this yields the filter Id of this row.
            Guid reportFilterId = (Guid)gvFilters.DataKeys[e.Row.RowIndex].Value;

            bool deletable = true;
            bool detailable = true;

            // Filters that others build on cannot be deleted. A catalog filter is locked while any
            // doc type, doc type field or approval process filter exists, and a doc type filter is
            // locked while any doc type field or approval process filter exists.
            if (((e.Row.DataItem as ReportFilter).Type == ReportTemplate.ReportFilterType.Catalog) 
                && (ReportFiltersHaveDocTypeFilter || ReportFiltersHaveDocTypeFieldFilter
                || ReportFiltersHaveApprovalProcessFilter))
            {
                deletable = false;
            }

            if (((e.Row.DataItem as ReportFilter).Type == ReportTemplate.ReportFilterType.DocType) 
                && (ReportFiltersHaveDocTypeFieldFilter || ReportFiltersHaveApprovalProcessFilter))
            {
                deletable = false;
            }

            // While any segment or column uses a doc type field, no filter of any kind can be
            // deleted.
            if (ReportSegmentsHaveDocTypeFieldSegment)
            {
                deletable = false;
            }

            if (ReportColumnsHaveDocTypeFieldColumn)
            {
                deletable = false;
            }

            // Approval process filters have nothing to edit, so only their details button is
            // hidden.
            if ((e.Row.DataItem as ReportFilter).Type == ReportTemplate.ReportFilterType.ApprovalProcess)
            {
                detailable = false;
            }

            // A packet template filter is locked while any doc type field filter exists.
            if (((e.Row.DataItem as ReportFilter).Type == ReportTemplate.ReportFilterType.PacketTemplate)
                && ReportFiltersHaveDocTypeFieldFilter)
            {
                deletable = false;
            }

            // The row index goes into CommandArgument, and gvFilters_RowCommand parses it back to
            // look up the data key.
            ImageButton imageButton = e.Row.FindControl("uxDetails") as ImageButton;
            imageButton.CommandArgument = e.Row.RowIndex.ToString();

            // A row that cannot be deleted also loses its details button, so locked filters cannot
            // be edited either.
            if (!deletable || !detailable)
            {
                imageButton.Visible = false;
            }

            imageButton = e.Row.FindControl("uxDelete") as ImageButton;
            imageButton.CommandArgument = e.Row.RowIndex.ToString();

            if (!deletable)
            {
                imageButton.Visible = false;
            }

            // The details column is found by its localized header and not by a fixed index. For
            // example, with the hidden Id column first, type second and details third, this
            // returns 2.
            int detailsColumnIndex = gvFilters.GetColumnIndexByHeaderText(
                GetLocalResourceObject("SR_Grid_Details").ToString());

            ReportFilter reportFilter = _reportFilters.Find(FindReportFilterByIdPredicate(reportFilterId));

            if (reportFilter != null)
            {
                // The cell shows DetailsShort, and the tooltip gives the full Details text.
                e.Row.Cells[detailsColumnIndex].ToolTip = reportFilter.Details;
            }
        }

        /// <summary>
        /// Handles the details and delete buttons of a row, using the row index passed in
        /// CommandArgument.
        /// </summary>
        protected void gvFilters_RowCommand(Object sender, GridViewCommandEventArgs e)
        {
            int rowIndex = 0;

            // Commands whose argument is not an integer are ignored.
            if (!Int32.TryParse(e.CommandArgument.ToString(), out rowIndex))
            {
                return;
            }

            Guid reportFilterId = (Guid)gvFilters.DataKeys[rowIndex].Value;

            // The command name is lower-cased first, so the case of the markup value does not
            // matter.
            switch (e.CommandName.ToLowerInvariant())
            {
                case "deleterow":
                    // Deleting only removes the filter from the in-memory list and rebinds, and it
                    // leaves _reportFilter pointing at the removed filter.
                    _reportFilter = _reportFilters.Find(FindReportFilterByIdPredicate(reportFilterId));

                    if (_reportFilter != null)
                    {
                        _reportFilters.Remove(_reportFilter);

                        BindFilters();
                    }

                    break;
                case "details":
                    // The editor panel is reset before the chosen filter is loaded, so values from
                    // an earlier edit do not carry over.
                    ResetPanelFilter();
                    // _reportFilter is set before FillFilterTypes and the type handler run, so the
                    // fill methods read the chosen filter through it, including its IsAdded state.
                    _reportFilter = _reportFilters.Find(FindReportFilterByIdPredicate(reportFilterId));

                    FillFilterTypes();

                    if (_reportFilter != null)
                    {
                        ListItem listItem = listFilterType.Items.FindByValue(_reportFilter.Type.ToString());

                        if (listItem != null)
                        {
                            // Preselect the filter's type only when that type is in the list,
                            // since assigning a missing value throws.
                            listFilterType.SelectedValue = _reportFilter.Type.ToString();
                        }

                        // Calling the type change handler directly fills the controls for the
                        // selected type. It runs before the view switch, so the editor is fully
                        // filled when shown.
                        listFilterType_SelectedIndexChanged(null, null);

                        // If the Id was not found, the view stays on the grid and nothing is
                        // shown.
                        mvMain.SetActiveView(viewFilter);
                    }

                    break;
            }
        }

        /// <summary>
        /// Stores the new page in session before rebinding, because BindFilters reads the page from
        /// session and not from the event args.
        /// </summary>
        protected void gvFilters_PageIndexChanging(Object sender, GridViewPageEventArgs e)
        {
            Session.Add(session_reportFiltersPageNo, e.NewPageIndex);
            BindFilters();
        }

        #endregion

        #endregion
    }
}
