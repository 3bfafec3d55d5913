using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Admin;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Infragistics.WebUI.WebDataInput;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    public partial class AdminReportTemplateDetails : AdminBasePage
    {
        /// <summary>
        /// Occurs when the ibApply button is clicked.
        /// </summary>
        /// <param name="sender">The object that sent this event.</param>
        /// <param name="e">The event arguments.</param>
        protected void ibApply_Click(object sender, ButtonEventArgs e)
        {
            // Runs first so header text typed into the column grid is copied into the column list
            // before the columns are rebuilt from that list further down.
            SaveColumnHeaderText();

            // validate the name is not empty
            if (string.IsNullOrEmpty(textName.Text))
            {
                // The name is checked before anything is marked for deletion or saved, so a failed
                // check leaves the stored template untouched.
                ShowError(GetLocalResourceObject("SR_ErrorNoName").ToString());
                return;
            }

            // validate the filename is not empty
            if (string.IsNullOrEmpty(textFilename.Text))
            {
                ShowError(GetLocalResourceObject("SR_ErrorNoFilename").ToString());
                return;
            }

            // delete all filters, columns, and segments (and child items) and resave them all anew.  We do this because the GRID only gives us the currently
            // displayed items, but if the columns segments were paged and changed groups we lose that information and was easier to delete all and save all

            // mark all for deletion
            if (!isNew)
            {
                // Every child row is deleted and then re-added from the in-memory lists. The grid
                // only returns the rows on the current page, so saving row by row would lose rows
                // that were paged away or moved between groups.
                _report.ReportFilterCatalogCollectionByReportTemplateId.MarkAllAsDeleted();
                _report.ReportFilterDocTypeCollectionByReportTemplateId.MarkAllAsDeleted();
                _report.ReportFilterDocTypeFieldCollectionByReportTemplateId.MarkAllAsDeleted();
                _report.ReportFilterSystemFieldCollectionByReportTemplateId.MarkAllAsDeleted();
                _report.ReportFilterApprovalProcessCollectionByReportTemplateId.MarkAllAsDeleted();
                _report.ReportFilterApprovalProcessTimeframeCollectionByReportTemplateId.MarkAllAsDeleted();
                _report.ReportFilterWorkQueueArrivalCollectionByReportTemplateId.MarkAllAsDeleted();
                _report.ReportColumnCollectionByReportTemplateId.MarkAllAsDeleted();
                _report.ReportSegmentCollectionByReportTemplateId.MarkAllAsDeleted();
                // This Save commits the deletions on their own. The AddNew calls below then fill
                // emptied collections, and old and new rows are never mixed in one save. A new
                // template has no stored children, so the step is skipped.
                _report.Save();
            }

            // save the filters
            foreach (ReportFilter reportFilter in _reportFilters)
            {
                // Each filter goes into the collection for its own type. A type with no case here
                // is silently not saved.
                switch (reportFilter.Type)
                {
                    case ReportTemplate.ReportFilterType.Catalog:
                        ReportFilterCatalog reportFilterCatalogSingle = _report.ReportFilterCatalogCollectionByReportTemplateId.AddNew();
                        reportFilterCatalogSingle.CatalogId = reportFilter.CatalogId;
                        break;

                    case ReportTemplate.ReportFilterType.DocType:
                        ReportFilterDocType reportFilterDocTypeSingle = _report.ReportFilterDocTypeCollectionByReportTemplateId.AddNew();
                        reportFilterDocTypeSingle.DocTypeId = reportFilter.DocTypeId;
                        break;

                    case ReportTemplate.ReportFilterType.DocTypeField:
                        ReportFilterDocTypeField reportFilterDocTypeField = _report.ReportFilterDocTypeFieldCollectionByReportTemplateId.AddNew();
                        reportFilterDocTypeField.DocTypeFieldId = reportFilter.DocTypeFieldId;

                        // resave all the matches
                        int matchOrder = 1;
                        foreach (FieldMatch fieldMatch in reportFilter.DocTypeFieldMatches)
                        {
                            // Deleted matches are dropped here. Because all rows were removed
                            // above, skipping a match is what removes it from storage.
                            if (!fieldMatch.IsDeleted)
                            {
                                ReportFilterDocTypeFieldMatch reportFilterDocTypeFieldMatch = reportFilterDocTypeField.ReportFilterDocTypeFieldMatchCollectionByReportFilterDocTypeFieldId.AddNew();
                                reportFilterDocTypeFieldMatch.ItemOrder = matchOrder;

                                // The match type is taken from the enum that fits the field's data
                                // type. A data type outside Text, Number and Date leaves MatchType
                                // unset, while the values are still stored.
                                switch (reportFilter.DocTypeFieldType)
                                {
                                    case DocTypeFieldDataType.Text:
                                        reportFilterDocTypeFieldMatch.MatchType = fieldMatch.TextMatchType.ToString();
                                        break;

                                    case DocTypeFieldDataType.Numeric:
                                        reportFilterDocTypeFieldMatch.MatchType = fieldMatch.NumericMatchType.ToString();
                                        break;

                                    case DocTypeFieldDataType.Date:
                                        reportFilterDocTypeFieldMatch.MatchType = fieldMatch.DateMatchType.ToString();
                                        break;
                                }

                                reportFilterDocTypeFieldMatch.MatchValue = fieldMatch.Value;
                                reportFilterDocTypeFieldMatch.MatchValue2 = fieldMatch.Value2;
                                matchOrder++;
                            }
                        }
                        break;

                    case ReportTemplate.ReportFilterType.SystemField:
                        ReportFilterSystemField reportFilterSystemField = _report.ReportFilterSystemFieldCollectionByReportTemplateId.AddNew();
                        reportFilterSystemField.SystemFieldKey = reportFilter.SystemFieldKey;

                        // resave all the matches
                        matchOrder = 1;
                        foreach (FieldMatch fieldMatch in reportFilter.SystemFieldMatches)
                        {
                            if (!fieldMatch.IsDeleted)
                            {
                                ReportFilterSystemFieldMatch reportFilterSystemFieldMatch = reportFilterSystemField.ReportFilterSystemFieldMatchCollectionByReportFilterSystemFieldId.AddNew();
                                reportFilterSystemFieldMatch.ItemOrder = matchOrder;


                                // Same data-type rule as for document type fields, but keyed on
                                // the system field type.
                                switch (reportFilter.SystemFieldType)
                                {
                                    case Dravobex.ContentCentral.BusinessObjects.SystemFieldDataType.Text:
                                        reportFilterSystemFieldMatch.MatchType = fieldMatch.TextMatchType.ToString();
                                        break;

                                    case Dravobex.ContentCentral.BusinessObjects.SystemFieldDataType.Numeric:
                                        reportFilterSystemFieldMatch.MatchType = fieldMatch.NumericMatchType.ToString();
                                        break;

                                    case Dravobex.ContentCentral.BusinessObjects.SystemFieldDataType.Date:
                                        reportFilterSystemFieldMatch.MatchType = fieldMatch.DateMatchType.ToString();
                                        break;
                                }

                                reportFilterSystemFieldMatch.MatchValue = fieldMatch.Value;
                                reportFilterSystemFieldMatch.MatchValue2 = fieldMatch.Value2;
                                matchOrder++;
                            }
                        }
                        break;

                    case ReportTemplate.ReportFilterType.ApprovalProcess:
                        ReportFilterApprovalProcess reportFilterApprovalProcess = _report.ReportFilterApprovalProcessCollectionByReportTemplateId.AddNew();
                        reportFilterApprovalProcess.ApprovalProcessId = reportFilter.ApprovalProcessId;
                        break;

                    case ReportTemplate.ReportFilterType.ApprovalProcessTimeframe:
                        ReportFilterApprovalProcessTimeframe reportFilterApprovalProcessTimeframe = _report.ReportFilterApprovalProcessTimeframeCollectionByReportTemplateId.AddNew();
                        reportFilterApprovalProcessTimeframe.ApprovalProcessTimeframeKey = reportFilter.ApprovalProcessTimeframeKey;

                        // resave all the matches
                        matchOrder = 1;
                        foreach (FieldMatch fieldMatch in reportFilter.ApprovalProcessTimeframeMatches)
                        {
                            if (!fieldMatch.IsDeleted)
                            {
                                ReportFilterApprovalProcessTimeframeMatch reportFilterApprovalProcessTimeframeMatch = reportFilterApprovalProcessTimeframe.ReportFilterApprovalProcessTimeframeMatchCollectionByReportFilterApprovalProcessTimeframeId.AddNew();
                                reportFilterApprovalProcessTimeframeMatch.ItemOrder = matchOrder;
                                // Timeframe matches are always dates, so the date match type is
                                // stored without checking a data type.
                                reportFilterApprovalProcessTimeframeMatch.MatchType = fieldMatch.DateMatchType.ToString();
                                reportFilterApprovalProcessTimeframeMatch.MatchValue = fieldMatch.Value;
                                reportFilterApprovalProcessTimeframeMatch.MatchValue2 = fieldMatch.Value2;
                                matchOrder++;
                            }
                        }
                        break;

                    case ReportTemplate.ReportFilterType.WorkQueueArrival:
                        ReportFilterWorkQueueArrival reportFilterWorkQueueArrival = _report.ReportFilterWorkQueueArrivalCollectionByReportTemplateId.AddNew();
                        reportFilterWorkQueueArrival.WorkQueueArrivalKey = reportFilter.WorkQueueArrivalKey;

                        // resave all the matches
                        matchOrder = 1;
                        foreach (FieldMatch fieldMatch in reportFilter.WorkQueueArrivalMatches)
                        {
                            if (!fieldMatch.IsDeleted)
                            {
                                ReportFilterWorkQueueArrivalMatch reportFilterWorkQueueArrivalMatch = reportFilterWorkQueueArrival.ReportFilterWorkQueueArrivalMatchCollectionByReportFilterWorkQueueArrivalId.AddNew();
                                reportFilterWorkQueueArrivalMatch.ItemOrder = matchOrder;

                                // .Value on the nullable key throws if WorkQueueArrivalKeyEnum is
                                // null. Only ArrivalHour sets MatchType, and other keys
                                // store the values without a match type.
                                switch (reportFilter.WorkQueueArrivalKeyEnum.Value)
                                {
                                    case ReportTemplate.ReportFilterWorkQueueArrivalKeyType.ArrivalHour:
                                        reportFilterWorkQueueArrivalMatch.MatchType = fieldMatch.TimeMatchType.ToString();
                                        break;
                                }

                                reportFilterWorkQueueArrivalMatch.MatchValue = fieldMatch.Value;
                                reportFilterWorkQueueArrivalMatch.MatchValue2 = fieldMatch.Value2;
                                matchOrder++;
                            }
                        }
                        break;
                }
            }

            // save the segments
            int itemOrder = -1;
            foreach (ReportSegment reportSegment in _reportSegments)
            {
                itemOrder++;
                // .Value throws if a segment in the list has no Id, so every segment must carry
                // one before it is saved.
                Guid reportSegmentId = reportSegment.Id.Value;

                ReportSegment reportSegmentSingle = _report.ReportSegmentCollectionByReportTemplateId.AddNew();
                // The segment keeps its existing Id instead of getting a new one, so its identity
                // is the same after the delete-and-resave.
                reportSegmentSingle.Id = reportSegment.Id.Value;
                reportSegmentSingle.Type = reportSegment.Type;
                reportSegmentSingle.ItemOrder = itemOrder;
                reportSegmentSingle.DocTypeFieldId = reportSegment.DocTypeFieldId;
            }

            // save the columns
            itemOrder = -1;
            foreach (ReportColumn reportColumn in _reportColumns)
            {
                itemOrder++;

                ReportColumn reportColumnSingle = _report.ReportColumnCollectionByReportTemplateId.AddNew();
                reportColumnSingle.Type = reportColumn.Type;
                reportColumnSingle.ItemOrder = itemOrder;

                // A field name takes precedence over a field id. When both are present only the
                // name is stored, and when neither is present both stay unset.
                if (!string.IsNullOrEmpty(reportColumn.DocTypeFieldName))
                {
                    reportColumnSingle.DocTypeFieldName = reportColumn.DocTypeFieldName;
                }
                else if (reportColumn.DocTypeFieldId != null)
                {
                    reportColumnSingle.DocTypeFieldId = reportColumn.DocTypeFieldId.Value;
                }

                reportColumnSingle.SystemFieldTypeKey = reportColumn.SystemFieldTypeKey;
                reportColumnSingle.SegmentTypeKey = reportColumn.SegmentTypeKey;
                reportColumnSingle.ReportTypeKey = reportColumn.ReportTypeKey;

                // The stage is copied only when present, so the new row keeps its default when the
                // source has none.
                if (reportColumn.ApprovalProcessStage != null)
                {
                    reportColumnSingle.ApprovalProcessStage = reportColumn.ApprovalProcessStage.Value;
                }

                // add the extended column properties
                if (!string.IsNullOrEmpty(reportColumn.HeaderText)) reportColumnSingle.HeaderText = reportColumn.HeaderText;
            }

            // save the report object
            _report.Name = textName.Text;
            // Name and filename were already checked as non-empty. Description may be empty.
            _report.Description = textDescription.Text;
            _report.Type = listReportType.SelectedValue;
            _report.Enabled = cbEnabled.Checked;

            // The extension check ignores case. "report" becomes "report.csv", while "Report.CSV"
            // is kept as typed.
            if (!textFilename.Text.ToLowerInvariant().EndsWith(".csv")) _report.OutputFilename = textFilename.Text + ".csv";
            else _report.OutputFilename = textFilename.Text;

            // The file mode is stored as the selected list value string.
            _report.FileOutputMode = listFilemode.SelectedValue;

            // always set to CSV
            _report.OutputFileType = ReportTemplate.ReportFileOutputType.CSV.ToString();

            // save the createheaders boolean
            _report.CreateSegmentHeaders = cbCreateSegmentHeaders.Checked;

            // A single Save writes the template fields together with all the filters, matches,
            // segments and columns added above.
            _report.Save();

            // remove session parms and go back to the report template list page
            RemoveSessionParms();

            // Response.Redirect(string) ends the response, so nothing after it runs on this
            // request.
            Response.Redirect("~/Classic/Admin/AdminReportTemplates.aspx"); // send them back to the main report template list page        
        }

        /// <summary>
        /// Occurs when the ibCancel button is clicked.
        /// </summary>
        /// <param name="sender">The object that sent this event.</param>
        /// <param name="e">The event arguments.</param>
        protected void ibCancel_Click(object sender, ButtonEventArgs e)
        {
            // Session state is cleared before leaving, the same as after a save. Nothing typed on
            // the page is stored.
            RemoveSessionParms();
            Response.Redirect("~/Classic/Admin/AdminReportTemplates.aspx");  // send them back to the main report template list page
        }

        #region Helper Methods

        /// <summary>
        /// This page keeps no session parameters, so there is nothing to remove. It is still called
        /// on both exit paths.
        /// </summary>
        public override void RemoveSessionParms()
        {

        }

        #endregion

        #region Methods for filters

        protected void ShowFilterError(string errorMessage)
        {
            // The error replaces the filter content and main buttons with the error text and a
            // back button. ResetPanelFilter undoes this.
            panelFilterContent.Visible = false;
            panelFilterError.Visible = true;
            panelFilterMainButtons.Visible = false;
            panelFilterBackButton.Visible = true;
            labelFilterError.Text = errorMessage;
        }

        protected void ResetPanelFilter()
        {
            // Restores the normal filter view and also hides any match error left from an earlier
            // attempt.
            panelFilterContent.Visible = true;
            panelFilterError.Visible = false;
            panelFilterMainButtons.Visible = true;
            panelFilterBackButton.Visible = false;
            panelMatchError.Visible = false;
        }

        /// <summary>
        /// Gets the filter types into the listbox based on what filters are available to add
        /// </summary>
        protected void FillFilterTypes()
        {
            // The list is rebuilt from scratch each time, so it reflects the current filters and
            // report type.
            listFilterType.Items.Clear();

            // Filter types appear in the enum's declared order. Any type without a case below is
            // always offered.
            foreach (ReportTemplate.ReportFilterType filterType in Enum.GetValues(typeof(ReportTemplate.ReportFilterType)))
            {
                switch (filterType)
                {
                    case ReportTemplate.ReportFilterType.Catalog:
                        // Catalog and document type filters are no longer offered once a document
                        // type field or approval process filter exists. Those lists are built from
                        // the catalog and document type filters already chosen.
                        if (ReportFiltersHaveDocTypeFieldFilter || ReportFiltersHaveApprovalProcessFilter) continue;
                        break;

                    case ReportTemplate.ReportFilterType.DocType:
                        if (ReportFiltersHaveDocTypeFieldFilter || ReportFiltersHaveApprovalProcessFilter) continue;
                        break;

                    // disable if report is not an approval process report or already has an approval process column
                    case ReportTemplate.ReportFilterType.ApprovalProcess:
                        // An approval process filter is offered only on approval process reports
                        // that have no approval process column yet.
                        if (listReportType.SelectedValue != ReportTemplate.ReportType.ApprovalProcessDocuments.ToString() || ReportColumnsHaveApprovalProcessColumn) continue;
                        break;

                    // disable if report is not an approval process report
                    case ReportTemplate.ReportFilterType.ApprovalProcessTimeframe:
                        if (listReportType.SelectedValue != ReportTemplate.ReportType.ApprovalProcessDocuments.ToString()) continue;
                        break;

                    case ReportTemplate.ReportFilterType.WorkQueueArrival:
                        // Work queue arrival filters are offered only on work queue reports.
                        if (listReportType.SelectedValue != ReportTemplate.ReportType.WorkQueueDocuments.ToString()) continue;
                        break;
                }

                listFilterType.Items.Add(new ListItem(filterType.ToLocalizedString<ReportTemplate.ReportFilterType>(), filterType.ToString()));
            }

            // disable the list if we are using edit mode
            listFilterType.Enabled = _reportFilter == null || !_reportFilter.IsAdded;
        }
        /// <summary>
        /// Gets the catalogs into the listbox available based on what catalogs are not in report
        /// </summary>
        protected bool FillFilterCatalogs()
        {
            listFilterCatalogs.Items.Clear();

            CatalogCollection catalogs = new CatalogCollection();
            catalogs.LoadAll();
            foreach (Catalog catalog in catalogs)
            {
                // When adding, any catalog already used by a filter is hidden so the same catalog
                // cannot be added twice.
                if (!_reportFilter.IsAdded) // only add to list if not already in the list
                {
                    if (_reportFilters.Find(FindReportFilterByCatalogIdPredicate(catalog.Id.Value)) != null) continue;
                }

                // When editing, the catalog of the filter being edited stays in the list so it can
                // still be shown as selected. Other used catalogs are hidden.
                if (_reportFilter.IsAdded) // only add to list if not already in the list
                {
                    if (_reportFilter.CatalogId != catalog.Id.Value)
                    {
                        if (_reportFilters.Find(FindReportFilterByCatalogIdPredicate(catalog.Id.Value)) != null) continue;
                    }
                }

                listFilterCatalogs.Items.Add(new ListItem(catalog.Name, catalog.Id.Value.ToString("N")));
            }

            // select item if we are in edit mode
            if (_reportFilter.IsAdded)
            {
                // The value is checked before it is selected, because setting a SelectedValue that
                // is not in the list throws.
                var li = listFilterCatalogs.Items.FindByValue(_reportFilter.CatalogId.ToString("N"));
                if (li != null) listFilterCatalogs.SelectedValue = _reportFilter.CatalogId.ToString("N");
            }

            // False means no catalog is left to offer.
            return listFilterCatalogs.Items.Count > 0;
        }

        /// <summary>
        /// Gets the document types that are available to be added based on what catalogs are in the report
        /// </summary>
        protected bool FillFilterDocTypes()
        {
            listFilterDocTypes.Items.Clear();

            // iterate through the report catalog filters and add the doctypes to the list
            foreach (ReportFilter reportFilter in _reportFilters)
            {
                // Document types are offered only from catalogs already chosen as filters. With no
                // catalog filter the list stays empty and this returns false.
                if (reportFilter.Type == ReportTemplate.ReportFilterType.Catalog)
                {
                    DocTypeCollection docTypeCollection = new DocTypeCollection();
                    if (docTypeCollection.LoadByCatalogId(reportFilter.CatalogId))
                    {
                        foreach (DocType docType in docTypeCollection)
                        {
                            if (!_reportFilter.IsAdded) // only add to list if not already in the list
                            {
                                if (_reportFilters.Find(FindReportFilterByDocTypeIdPredicate(docType.Id.Value)) != null) continue;
                            }

                            if (_reportFilter.IsAdded) // only add to list if not already in the list
                            {
                                if (_reportFilter.DocTypeId != docType.Id.Value)
                                {
                                    if (_reportFilters.Find(FindReportFilterByDocTypeIdPredicate(docType.Id.Value)) != null) continue;
                                }
                            }

                            // The display text is the catalog filter's details, then "::", then
                            // the document type name, so the same type name under two catalogs can
                            // be told apart.
                            listFilterDocTypes.Items.Add(new ListItem(reportFilter.Details + "::" + docType.Name, docType.Id.Value.ToString("N")));
                        }
                    }
                }

                // select item if we are in edit mode
                if (_reportFilter.IsAdded)
                {
                    var li = listFilterDocTypes.Items.FindByValue(_reportFilter.DocTypeId.ToString("N"));
                    if (li != null) listFilterDocTypes.SelectedValue = _reportFilter.DocTypeId.ToString("N");
                }
            }

            return listFilterDocTypes.Items.Count > 0;
        }

        /// <summary>
        /// Gets the document type fields available based on what doctypes had been included in the report
        /// When looking at DocTypeFields of a catalog we are going to find only ones that are common across all doctypes
        /// </summary>
        protected bool FillFilterDocTypeFields()
        {
            listFilterDocTypeFields.Items.Clear();

            // step 1: collect the doctypefields and their common id's
            List<Guid> commonDocTypeFieldIds = new List<Guid>();
            Dictionary<Guid, string> commonDocTypeFieldNames = new Dictionary<Guid, string>();
            // Fills both the ids and their names. Every id returned must have an entry in the
            // names dictionary, or the lookup below throws.
            GetCommonDocTypeFieldsByFilters(ref commonDocTypeFieldIds, ref commonDocTypeFieldNames);

            // step 2: add the listbox contents with dictionary values
            foreach (Guid id in commonDocTypeFieldIds)
            {
                // Same rule as for catalogs: a field already used by a filter is hidden, except
                // the one being edited.
                if (!_reportFilter.IsAdded && _reportFilters.Find(FindReportFilterByDocTypeFieldIdPredicate(id)) != null) continue;

                if (_reportFilter.IsAdded && _reportFilter.DocTypeFieldId != id)
                {
                    if (_reportFilters.Find(FindReportFilterByDocTypeFieldIdPredicate(id)) != null) continue;
                }

                listFilterDocTypeFields.Items.Add(new ListItem(commonDocTypeFieldNames[id], id.ToString("N")));
            }

            // select item if we are in edit mode
            if (_reportFilter.IsAdded)
            {
                // lock the item to be uneditable on the list box - they can only edit the match type
                listFilterDocTypeFields.Enabled = false;

                var li = listFilterDocTypeFields.Items.FindByValue(_reportFilter.DocTypeFieldId.ToString("N"));
                if (li != null) listFilterDocTypeFields.SelectedValue = _reportFilter.DocTypeFieldId.ToString("N");
            }
            else
            {
                listFilterDocTypeFields.Enabled = true;
            }

            bool ret = (listFilterDocTypeFields.Items.Count > 0);

            if (ret)
            {
                // Set before the handler is called directly, so the handler can tell a
                // programmatic load from a user selection.
                isDocTypeFilterLoad = true;
                // Called with null sender and args to load the match options for the current
                // selection. The handler must not rely on either argument.
                listFilterDocTypeFields_SelectedIndexChanged(null, null);
            }

            return ret;
        }
        /// <summary>
        /// Gets the system fields that are avaialble to be added
        /// </summary>
        protected bool FillFilterSystemFields()
        {
            listFilterSystemFields.Items.Clear();

            // System field keys come from the enum in declared order, and one filter is allowed
            // per key.
            foreach (ReportTemplate.ReportFilterSystemFieldKeyType filterSystemFieldKey in Enum.GetValues(typeof(ReportTemplate.ReportFilterSystemFieldKeyType)))
            {
                if (!_reportFilter.IsAdded && _reportFilters.Find(FindReportFilterBySystemFieldKeyPredicate(filterSystemFieldKey)) != null) continue;

                if (_reportFilter.IsAdded && _reportFilter.SystemFieldKeyEnum != filterSystemFieldKey)
                {
                    if (_reportFilters.Find(FindReportFilterBySystemFieldKeyPredicate(filterSystemFieldKey)) != null) continue;
                }

                listFilterSystemFields.Items.Add(new ListItem(filterSystemFieldKey.ToLocalizedString<ReportTemplate.ReportFilterSystemFieldKeyType>(), filterSystemFieldKey.ToString()));
            }

            // disable the user ability to modify the systemfield filter and then select the systemfield key if we are in edit mode
            if (_reportFilter.IsAdded)
            {
                listFilterSystemFields.Enabled = false;

                var li = listFilterSystemFields.Items.FindByValue(_reportFilter.SystemFieldKey);
                if (li != null) listFilterSystemFields.SelectedValue = _reportFilter.SystemFieldKey;
            }
            else
            {
                listFilterSystemFields.Enabled = true;
            }

            // if there are items, call update to load the SYSTEM FIELD TYPE data
            bool ret = (listFilterSystemFields.Items.Count > 0);
            // Loads the system field type data for the selected key. With no items this is skipped
            // and false is returned.
            if (ret) listFilterSystemFields_SelectedIndexChanged(null, null);
            return ret;
        }

        /// <summary>
        /// Gets the approval processes available to be added
        /// </summary>
        protected bool FillFilterApprovalProcesses()
        {
            listFilterApprovalProcesses.Items.Clear();

            List<Guid> commonApprovalProcessIds = new List<Guid>();
            Dictionary<Guid, string> commonApprovalProcessNames = new Dictionary<Guid, string>();
            // The false argument is passed through unchanged. Ids and names come back filled
            // together, as for document type fields.
            GetApprovalProcessesByFilters(ref commonApprovalProcessIds, ref commonApprovalProcessNames, false);

            foreach (Guid id in commonApprovalProcessIds)
            {
                if (!_reportFilter.IsAdded && _reportFilters.Find(FindReportFilterByApprovalProcessIdPredicate(id)) != null) continue;

                if (_reportFilter.IsAdded && _reportFilter.ApprovalProcessId != id)
                {
                    if (_reportFilters.Find(FindReportFilterByApprovalProcessIdPredicate(id)) != null) continue;
                }

                listFilterApprovalProcesses.Items.Add(new ListItem(commonApprovalProcessNames[id], id.ToString("N")));
            }

            // select item if we are in edit mode
            if (_reportFilter.IsAdded)
            {
                // lock the item to be uneditable on the list box - they can only edit the match type
                listFilterApprovalProcesses.Enabled = false;

                var li = listFilterApprovalProcesses.Items.FindByValue(_reportFilter.ApprovalProcessId.ToString("N"));
                if (li != null) listFilterApprovalProcesses.SelectedValue = _reportFilter.ApprovalProcessId.ToString("N");
            }
            else
            {
                listFilterApprovalProcesses.Enabled = true;
            }

            // if there are items, call update for the selected approval process
            bool ret = (listFilterApprovalProcesses.Items.Count > 0);

            // Loads the options for the selected approval process. When the list is empty this is
            // skipped.
            if (ret) listFilterApprovalProcesses_SelectedIndexChanged(null, null);
            return ret;
        }

        /// <summary>
        /// Gets the approval process timeframes available to be added
        /// </summary>
        protected bool FillFilterApprovalProcessTimeframes()
        {
            listFilterApprovalProcessTimeframes.Items.Clear();

            foreach (ReportTemplate.ReportFilterApprovalProcessTimeframeKeyType filterApprovalProcessTimeframeKey in Enum.GetValues(typeof(ReportTemplate.ReportFilterApprovalProcessTimeframeKeyType)))
            {
                // Only one timeframe filter is allowed. Once one exists, a new filter gets an
                // empty list, and editing shows only the timeframe already chosen.
                if (ReportFiltersHaveApprovalProcessTimeframeFilter)
                {
                    // a timeframe filter already exists, so skip everything unless we are editing it
                    if (!_reportFilter.IsAdded) continue;

                    // while editing, only keep the timeframe of the filter being edited
                    if (_reportFilter.ApprovalProcessTimeframeKeyEnum != filterApprovalProcessTimeframeKey) continue;
                }

                listFilterApprovalProcessTimeframes.Items.Add(new ListItem(filterApprovalProcessTimeframeKey.ToLocalizedString<ReportTemplate.ReportFilterApprovalProcessTimeframeKeyType>(), filterApprovalProcessTimeframeKey.ToString()));
            }

            // disable the user ability to modify the approvalprocess timeframe filter and then select the timeframe key if we are in edit mode
            if (_reportFilter.IsAdded)
            {
                listFilterApprovalProcessTimeframes.Enabled = false;

                var li = listFilterApprovalProcessTimeframes.Items.FindByValue(_reportFilter.ApprovalProcessTimeframeKey);
                if (li != null) listFilterApprovalProcessTimeframes.SelectedValue = _reportFilter.ApprovalProcessTimeframeKey;
            }
            else
            {
                listFilterApprovalProcessTimeframes.Enabled = true;
            }

            // if there are items, call update to load the timeframe data
            bool ret = (listFilterApprovalProcessTimeframes.Items.Count > 0);
            // Loads the match data for the selected timeframe. The return value tells whether
            // anything can be added.
            if (ret) listFilterApprovalProcessTimeframes_SelectedIndexChanged(null, null);
            return ret;
        }

        #endregion
    }
}
