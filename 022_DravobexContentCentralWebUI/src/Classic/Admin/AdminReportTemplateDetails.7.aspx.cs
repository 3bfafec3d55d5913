/*
 * Handles the segment and output-column steps of the report template admin page. Applying a new
 * segment attaches it to the page's segment collection and moves a DocType segment to sit right
 * after the Catalog segment. It then regenerates the Segment output columns so they come first and
 * in segment order, and rebinds the output columns and filters. The output-column fill methods
 * populate drop-down lists, leaving out doc type and system fields that other columns already use,
 * and lock the choice when an existing column is being edited; each then calls the matching
 * selection-changed handler so dependent controls refresh. Views switch through mvMain, and the
 * vertical scroll position is carried across the switch in Session.
 */
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Admin;
using Infragistics.WebUI.WebDataInput;
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    public partial class AdminReportTemplateDetails : AdminBasePage
    {
        /// <summary>
        /// Reorders _reportSegments so the DocType segment sits directly after the Catalog segment,
        /// keeping every other segment in its relative place. It acts only when the given segment
        /// is a Catalog or DocType one and both kinds are present. Example: [A, DocType, B,
        /// Catalog, C] becomes [A, B, Catalog, DocType, C].
        /// </summary>
        protected void ForceDocTypeAfterCatalogSegment(ReportSegment reportSegment)
        {
            if (reportSegment.TypeEnum == ReportTemplate.ReportSegmentType.Catalog ||
                reportSegment.TypeEnum == ReportTemplate.ReportSegmentType.DocType)
            {
                if (ReportSegmentsHaveCatalogSegment && ReportSegmentsHaveDocTypeSegment)
                {
                    ReportSegmentCollection tempCollection = new ReportSegmentCollection();

                    ReportSegment catalogSegment = null;
                    ReportSegment docTypeSegment = null;
                    // If a type occurs more than once, the later match overwrites the earlier one,
                    // so the last Catalog and last DocType segments are the ones paired.
                    foreach (ReportSegment segment in _reportSegments)
                    {
                        if (segment.TypeEnum == ReportTemplate.ReportSegmentType.Catalog)
                        {
                            catalogSegment = segment;
                        }
                        else if (segment.TypeEnum == ReportTemplate.ReportSegmentType.DocType)
                        {
                            docTypeSegment = segment;
                        }
                    }

                    // Rebuilds in the original order: at the Catalog position both segments are
                    // emitted, and the DocType segment is skipped where it originally stood so it
                    // is not attached twice.
                    foreach (ReportSegment segment in _reportSegments)
                    {
                        if (segment == catalogSegment)
                        {
                            tempCollection.AttachEntity(catalogSegment);
                            tempCollection.AttachEntity(docTypeSegment);
                        }
                        else if (segment != docTypeSegment)
                        {
                            tempCollection.AttachEntity(segment);
                        }
                    }

                    // The field is replaced by the new collection instead of the old one being
                    // changed while it is enumerated.
                    _reportSegments = tempCollection;
                }
            }
        }

        /// <summary>
        /// Same reordering as ForceDocTypeAfterCatalogSegment, except that the Catalog segment
        /// moves to just before the DocType segment instead of the DocType moving. Example: [A,
        /// DocType, B, Catalog, C] becomes [A, Catalog, DocType, B, C].
        /// </summary>
        protected void ForceCatalogBeforeDocTypeSegment(ReportSegment reportSegment)
        {
            if (reportSegment.TypeEnum == ReportTemplate.ReportSegmentType.Catalog ||
                reportSegment.TypeEnum == ReportTemplate.ReportSegmentType.DocType)
            {
                if (ReportSegmentsHaveCatalogSegment && ReportSegmentsHaveDocTypeSegment)
                {
                    ReportSegmentCollection tempCollection = new ReportSegmentCollection();

                    ReportSegment catalogSegment = null;
                    ReportSegment docTypeSegment = null;
                    foreach (ReportSegment segment in _reportSegments)
                    {
                        if (segment.TypeEnum == ReportTemplate.ReportSegmentType.Catalog)
                        {
                            catalogSegment = segment;
                        }
                        else if (segment.TypeEnum == ReportTemplate.ReportSegmentType.DocType)
                        {
                            docTypeSegment = segment;
                        }
                    }

                    foreach (ReportSegment segment in _reportSegments)
                    {
                        // The pair is emitted where the DocType segment stood, and the Catalog
                        // segment is skipped at its old position.
                        if (segment == docTypeSegment)
                        {
                            tempCollection.AttachEntity(catalogSegment);
                            tempCollection.AttachEntity(docTypeSegment);
                        }
                        else if (segment != catalogSegment)
                        {
                            tempCollection.AttachEntity(segment);
                        }
                    }

                    _reportSegments = tempCollection;
                }
            }
        }

        /// <summary>
        /// Opens the segment editor for a brand-new segment, leaving the report view.
        /// </summary>
        protected void ibAddSegment_Click(object sender, ButtonEventArgs e)
        {
            // NOTE: Preserve any changes done to the column headers, as adding a segment will perform a rebind
            SaveColumnHeaderText();

            ResetPanelSegments();

            // _reportSegment holds the segment being edited; it gets no Id until
            // ibApplySegment_Click assigns one.
            _reportSegment = new ReportSegment();

            FillSegmentTypes();
            // Called with null sender and args to run the same refresh as a user selection, so the
            // controls that depend on the segment type match the type now selected.
            listSegmentType_SelectedIndexChanged(null, null);

            mvMain.SetActiveView(viewSegment);

            // keep scrollbars position
            Session.Add(Session_ScrollY, scrollY.Value);
        }

        /// <summary>
        /// Commits the segment being edited, then rebuilds everything that depends on segment order
        /// before returning to the report view.
        /// </summary>
        protected void ibApplySegment_Click(object sender, ButtonEventArgs e)
        {
            switch (_reportSegment.TypeEnum)
            {
                case ReportTemplate.ReportSegmentType.DocType:
                    // For a DocType segment the chosen field is parsed from the list value; the
                    // Guid constructor throws if that value is empty or not a Guid string.
                    _reportSegment.DocTypeFieldId = new Guid(listSegmentDocTypeFields.SelectedValue);
                    break;

                default:
                    // Every other segment type gets no doc type field id.
                    _reportSegment.DocTypeFieldId = null;
                    break;
            }

            // A new Id is assigned on each apply, so the segment is attached as a new entity.
            _reportSegment.Id = Guid.NewGuid();

            _reportSegments.AttachEntity(_reportSegment);
            // Must run before AddSegmentColumnsFirstAndInOrder, which creates one Segment column
            // per segment in the order of _reportSegments.
            ForceDocTypeAfterCatalogSegment(_reportSegment);
            BindSegments();

            // Regenerates the Segment columns before output columns and filters are bound, so both
            // bindings see the new columns.
            AddSegmentColumnsFirstAndInOrder();

            BindOutputColumns();
            BindFilters();

            mvMain.SetActiveView(viewReport);
            // Restores the scroll position saved by ibAddSegment_Click; if the session holds none,
            // the hidden field keeps its current value.
            if (Session[Session_ScrollY] != null)
                scrollY.Value = (string)Session[Session_ScrollY];
        }

        /// <summary>
        /// Discards the segment being edited: _reportSegments is left unchanged and only the report
        /// view and scroll position come back.
        /// </summary>
        protected void ibCancelSegment_Click(object sender, ButtonEventArgs e)
        {
            mvMain.SetActiveView(viewReport);
            if (Session[Session_ScrollY] != null)
                scrollY.Value = (string)Session[Session_ScrollY];
        }

        /// <summary>
        /// Behaves exactly like ibCancelSegment_Click.
        /// </summary>
        protected void ibBackSegment_Click(object sender, ButtonEventArgs e)
        {
            mvMain.SetActiveView(viewReport);
            if (Session[Session_ScrollY] != null)
                scrollY.Value = (string)Session[Session_ScrollY];
        }

        /// <summary>
        /// Switches the output column editor to an error state: content and main buttons are
        /// hidden, and the message and a back button are shown. ResetPanelOutputColumns undoes
        /// this.
        /// </summary>
        protected void ShowOutputColumnError(string errorMessage)
        {
            panelOutputContent.Visible = false;
            panelOutputColumnError.Visible = true;
            panelOutputColumnMainButtons.Visible = false;
            panelOutputColumnBackButton.Visible = true;
            labelOutputError.Text = errorMessage;
        }

        /// <summary>
        /// Restores the normal editor layout and also hides the approval process stage panel, which
        /// ShowOutputColumnError leaves as it is.
        /// </summary>
        protected void ResetPanelOutputColumns()
        {
            panelOutputContent.Visible = true;
            panelOutputColumnError.Visible = false;
            panelOutputColumnApprovalProcessStage.Visible = false;
            panelOutputColumnMainButtons.Visible = true;
            panelOutputColumnBackButton.Visible = false;
        }

        /// <summary>
        /// Adds one ReportTypeRequired column for each value of the required-column enum that
        /// belongs to the report's type; report types without a case add nothing. Example: an enum
        /// with three values yields ItemOrder 0, 1 and 2, in the order Enum.GetValues returns them,
        /// which is by underlying value.
        /// </summary>
        protected void AddReportTypeRequiredOutputColumns()
        {
            // Starts at -1 because it is incremented before use, so the first column gets 0;
            // numbering restarts at 0 on each call whatever columns already exist.
            int itemOrder = -1;
            switch (_report.TypeEnum)
            {
                case ReportTemplate.ReportType.Documents:
                    foreach (ReportTemplate.ReportColumnReportTypeDocumentsTypeRequired item in
                        Enum.GetValues(typeof(ReportTemplate.ReportColumnReportTypeDocumentsTypeRequired)))
                    {
                        itemOrder++;
                        _reportColumns.AttachEntity(
                            GetReportTypeRequiredOutputColumn(item.ToString(), itemOrder));
                    }
                    break;

                case ReportTemplate.ReportType.CapturedDocuments:
                    foreach (ReportTemplate.ReportColumnReportTypeDocumentsCapturedTypeRequired item in
                        Enum.GetValues(typeof(ReportTemplate.ReportColumnReportTypeDocumentsCapturedTypeRequired)))
                    {
                        itemOrder++;
                        _reportColumns.AttachEntity(
                            GetReportTypeRequiredOutputColumn(item.ToString(), itemOrder));
                    }
                    break;

                case ReportTemplate.ReportType.CapturedPages:
                    foreach (ReportTemplate.ReportColumnReportTypePagesCapturedTypeRequired item in
                        Enum.GetValues(typeof(ReportTemplate.ReportColumnReportTypePagesCapturedTypeRequired)))
                    {
                        itemOrder++;
                        _reportColumns.AttachEntity(
                            GetReportTypeRequiredOutputColumn(item.ToString(), itemOrder));
                    }
                    break;

                case ReportTemplate.ReportType.ApprovalProcessDocuments:
                    foreach (ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsTypeRequired item in
                        Enum.GetValues(typeof(ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsTypeRequired)))
                    {
                        itemOrder++;
                        _reportColumns.AttachEntity(
                            GetReportTypeRequiredOutputColumn(item.ToString(), itemOrder));
                    }
                    break;

                case ReportTemplate.ReportType.WorkQueueDocuments:
                    foreach (ReportTemplate.ReportColumnReportTypeWorkQueueDocumentsTypeRequired item in
                        Enum.GetValues(typeof(ReportTemplate.ReportColumnReportTypeWorkQueueDocumentsTypeRequired)))
                    {
                        itemOrder++;
                        _reportColumns.AttachEntity(
                            GetReportTypeRequiredOutputColumn(item.ToString(), itemOrder));
                    }
                    break;
            }
        }

        /// <summary>
        /// Builds a column without attaching it; the caller attaches it. The key is the enum
        /// value's name. _report.TypeEnum must have a value, otherwise reading Value throws
        /// InvalidOperationException.
        /// </summary>
        protected ReportColumn GetReportTypeRequiredOutputColumn(string key, int itemOrder)
        {
            ReportColumn newReportColumn = new ReportColumn();
            newReportColumn.Id = Guid.NewGuid();
            newReportColumn.TypeEnum = ReportTemplate.ReportColumnType.ReportTypeRequired;
            newReportColumn.ReportTypeKey = key;
            newReportColumn.ItemOrder = itemOrder;
            newReportColumn.ReportType = _report.TypeEnum.Value;
            return newReportColumn;
        }

        /// <summary>
        /// Regenerates all Segment columns and places them before every other column, one per
        /// segment in _reportSegments order. Example: columns [Segment(Catalog), Field X, System Y]
        /// with segments [Catalog, DocType on field X] become [Segment(Catalog), Segment(DocType
        /// X), System Y]; the plain Field X column is dropped because the DocType segment column
        /// now carries that field.
        /// </summary>
        protected void AddSegmentColumnsFirstAndInOrder()
        {
            // Ids are gathered first and detached in a second pass, so the collection is not
            // changed while it is being enumerated.
            List<Guid> documentOutputColumnIds = new List<Guid>();
            foreach (ReportColumn reportColumn in _reportColumns)
            {
                if (reportColumn.TypeEnum == ReportTemplate.ReportColumnType.Segment)
                    documentOutputColumnIds.Add(reportColumn.Id.Value);
            }
            foreach (Guid documentOutputColumnId in documentOutputColumnIds)
                _reportColumns.DetachEntity(_reportColumns.FindByPrimaryKey(documentOutputColumnId));

            ReportColumnCollection tempCollection = new ReportColumnCollection();
            foreach (ReportSegment reportSegment in _reportSegments)
            {
                // Fresh Ids are made on every run, so Segment column Ids do not survive a rebuild.
                ReportColumn newReportColumn = tempCollection.AddNew();
                newReportColumn.Id = Guid.NewGuid();
                newReportColumn.TypeEnum = ReportTemplate.ReportColumnType.Segment;
                newReportColumn.SegmentTypeKeyEnum = reportSegment.TypeEnum;
                newReportColumn.ReportType = _report.TypeEnum.Value;

                switch (reportSegment.TypeEnum)
                {
                    case ReportTemplate.ReportSegmentType.DocType:
                        // A DocType segment must carry a DocTypeFieldId, as ibApplySegment_Click
                        // sets; otherwise reading Value throws.
                        newReportColumn.DocTypeFieldId = reportSegment.DocTypeFieldId.Value;
                        // The search runs after the old Segment columns were detached, so a match
                        // is a regular column for the same field; detaching it keeps the field
                        // from being output twice.
                        ReportColumn reportDocTypeColumn = _reportColumns.FindByDocTypeFieldId(reportSegment.DocTypeFieldId.Value);
                        if (reportDocTypeColumn != null)
                        {
                            _reportColumns.DetachEntity(reportDocTypeColumn);
                        }
                        break;
                }
            }

            // The remaining non-segment columns follow the Segment columns in their current order.
            foreach (ReportColumn reportColumn in _reportColumns)
                tempCollection.AttachEntity(reportColumn);

            _reportColumns = tempCollection;
        }

        /// <summary>
        /// Fills the column type list with the types a user may pick; Segment and
        /// ReportTypeRequired are left out because the methods above create those columns in code.
        /// </summary>
        protected void FillOutputColumnTypes()
        {
            listOutputColumnType.Items.Clear();
            foreach (ReportTemplate.ReportColumnType reportColumnType in
                Enum.GetValues(typeof(ReportTemplate.ReportColumnType)))
            {
                if (reportColumnType != ReportTemplate.ReportColumnType.Segment &&
                    reportColumnType != ReportTemplate.ReportColumnType.ReportTypeRequired)
                {
                    // Text is the localized label and the value is the enum name.
                    listOutputColumnType.Items.Add(
                        new ListItem(reportColumnType.ToLocalizedString<ReportTemplate.ReportColumnType>(), reportColumnType.ToString()));
                }
            }

            // When no type is left, the editor is put into its error state.
            if (listOutputColumnType.Items.Count == 0)
            {
                ShowOutputColumnError(GetLocalResourceObject("SR_NoAvailableOutputColumns").ToString());
            }

            // The type can be chosen only for a new column (none, or one without an Id); an
            // existing column keeps its type.
            listOutputColumnType.Enabled = (_reportColumn == null || !_reportColumn.Id.HasValue);
        }

        /// <summary>
        /// Fills the doc type field list and returns whether it has any entry. _reportColumn must
        /// not be null. Entries come in this order: number fields, like-named number fields, then
        /// integer fields.
        /// </summary>
        protected bool FillOutputColumnDocTypeFields()
        {
            listOutputColumnDocTypeFields.Items.Clear();

            Dictionary<Guid, string> integerDocTypeFields = new Dictionary<Guid, string>();
            Dictionary<Guid, string> numberDocTypeFields = new Dictionary<Guid, string>();
            Dictionary<string, string> numberDocTypeFieldsLikeNamed = new Dictionary<string, string>();

            // The three dictionaries are filled through the ref parameters by
            // GetAllDocTypeFieldsByFilters.
            GetAllDocTypeFieldsByFilters(
                ref integerDocTypeFields,
                ref numberDocTypeFields,
                ref numberDocTypeFieldsLikeNamed);

            foreach (var mainFields in numberDocTypeFields)
            {
                var docTypeFieldId = mainFields.Key;
                var docTypeFieldName = mainFields.Value;

                // For a new column, a field is skipped if a column that has an Id already uses it;
                // a matching column without an Id does not count.
                if (_reportColumn.Id == null && _reportColumns.FindByDocTypeFieldId(docTypeFieldId) != null
                    && _reportColumns.FindByDocTypeFieldId(docTypeFieldId).Id != null)
                {
                    continue;
                }

                // When editing, fields used by other columns are skipped but the column's own
                // field stays, so it can still be shown as selected.
                if (_reportColumn.Id != null && _reportColumn.DocTypeFieldId != docTypeFieldId
                    && _reportColumns.FindByDocTypeFieldId(docTypeFieldId) != null
                    && _reportColumns.FindByDocTypeFieldId(docTypeFieldId).Id != null)
                {
                    continue;
                }

                // The value is the Guid in "N" format (32 hex digits, no hyphens), the same format
                // used below to preselect the edited column's field.
                listOutputColumnDocTypeFields.Items.Add(
                    new ListItem(docTypeFieldName, docTypeFieldId.ToString("N")));
            }

            // Like-named fields are keyed by name, not id, and matched with
            // FindByDocTypeFieldName; the entry text is the label and the value is the name behind
            // outputColumnLikeNamedFieldPrefix, unlike the Guid values of the other entries.
            foreach (var mainFields in numberDocTypeFieldsLikeNamed)
            {
                var docTypeFieldName = mainFields.Key;
                var docTypeFieldLabel = mainFields.Value;

                if (_reportColumn.Id == null && _reportColumns.FindByDocTypeFieldName(docTypeFieldName) != null
                    && _reportColumns.FindByDocTypeFieldName(docTypeFieldName).Id != null)
                {
                    continue;
                }

                if (_reportColumn.Id != null && _reportColumn.DocTypeFieldName != docTypeFieldName
                    && _reportColumns.FindByDocTypeFieldName(docTypeFieldName) != null
                    && _reportColumns.FindByDocTypeFieldName(docTypeFieldName).Id != null)
                {
                    continue;
                }

                listOutputColumnDocTypeFields.Items.Add(
                    new ListItem(docTypeFieldLabel, outputColumnLikeNamedFieldPrefix + docTypeFieldName));
            }

            // Integer fields go last, under the same skip rules as number fields.
            foreach (var mainFields in integerDocTypeFields)
            {
                var docTypeFieldId = mainFields.Key;
                var docTypeFieldName = mainFields.Value;

                if (_reportColumn.Id == null && _reportColumns.FindByDocTypeFieldId(docTypeFieldId) != null
                    && _reportColumns.FindByDocTypeFieldId(docTypeFieldId).Id != null)
                {
                    continue;
                }

                if (_reportColumn.Id != null && _reportColumn.DocTypeFieldId != docTypeFieldId
                    && _reportColumns.FindByDocTypeFieldId(docTypeFieldId) != null
                    && _reportColumns.FindByDocTypeFieldId(docTypeFieldId).Id != null)
                {
                    continue;
                }

                listOutputColumnDocTypeFields.Items.Add(
                    new ListItem(docTypeFieldName, docTypeFieldId.ToString("N")));
            }

            // Editing a column bound to a doc type field locks the list; the field is selected
            // only if it is among the entries.
            if (_reportColumn.Id != null && _reportColumn.DocTypeFieldId != null)
            {
                listOutputColumnDocTypeFields.Enabled = false;
                if (listOutputColumnDocTypeFields.Items.FindByValue(_reportColumn.DocTypeFieldId.Value.ToString("N")) != null)
                {
                    listOutputColumnDocTypeFields.SelectedValue =
                         _reportColumn.DocTypeFieldId.Value.ToString("N");
                }
            }
            else
            {
                listOutputColumnDocTypeFields.Enabled = true;
            }

            bool result = listOutputColumnDocTypeFields.Items.Count > 0;

            // The dependent refresh runs only when there is something to select; a false result
            // tells the caller that no field is available.
            if (result)
            {
                listOutputColumnDocTypeFields_SelectedIndexChanged(null, null);
            }

            return result;
        }

        /// <summary>
        /// Fills the system field list and returns whether it has any entry. A new column skips any
        /// system field already in use; when editing, fields used by other columns are skipped but
        /// the column's own stays. Unlike doc type fields, any matching column counts, with or
        /// without an Id.
        /// </summary>
        protected bool FillOutputColumnSystemFields()
        {
            listOutputColumnSystemFields.Items.Clear();

            foreach (ReportTemplate.ReportColumnSystemField systemField in
                Enum.GetValues(typeof(ReportTemplate.ReportColumnSystemField)))
            {
                if ((_reportColumn.Id == null && _reportColumns.FindBySystemFieldTypeKey(systemField) != null) ||
                    (_reportColumn.Id != null && _reportColumn.SystemFieldTypeKeyEnum != systemField &&
                     _reportColumns.FindBySystemFieldTypeKey(systemField) != null))
                {
                    continue;
                }

                // CapturedDocuments and CapturedPages reports offer no system fields, so the list
                // is always empty for them.
                switch (_report.TypeEnum)
                {
                    case ReportTemplate.ReportType.CapturedDocuments:
                    case ReportTemplate.ReportType.CapturedPages:
                        continue;
                }

                listOutputColumnSystemFields.Items.Add(new ListItem(
                    systemField.ToLocalizedString<ReportTemplate.ReportColumnSystemField>(), systemField.ToString()));
            }

            // Editing a column bound to a system field locks the list and selects that field when
            // it is among the entries.
            if (_reportColumn.Id != null && !string.IsNullOrEmpty(_reportColumn.SystemFieldTypeKey))
            {
                listOutputColumnSystemFields.Enabled = false;
                if (listOutputColumnSystemFields.Items.FindByValue(_reportColumn.SystemFieldTypeKey) != null)
                {
                    listOutputColumnSystemFields.SelectedValue = _reportColumn.SystemFieldTypeKey;
                }
            }
            else
            {
                listOutputColumnSystemFields.Enabled = true;
            }

            bool result = listOutputColumnSystemFields.Items.Count > 0;

            if (result)
            {
                listOutputColumnSystemFields_SelectedIndexChanged(null, null);
            }

            return result;
        }

        /// <summary>
        /// Fills the report-type field list and returns whether it has any entry; only
        /// ApprovalProcessDocuments and WorkQueueDocuments reports get entries, others get an empty
        /// list and false. Each value is offered whether or not another column already uses it.
        /// </summary>
        protected bool FillOutputColumnReportTypeFields()
        {
            listOutputColumnReportTypeFields.Items.Clear();

            switch (_report.TypeEnum)
            {
                case ReportTemplate.ReportType.ApprovalProcessDocuments:
                    foreach (ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType reportType in
                        Enum.GetValues(typeof(ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType)))
                    {
                        // A continue inside this switch moves on to the next enum value; the break
                        // leaves only the switch, so the value is still added.
                        switch (reportType)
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
                            case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.FirstRejectionToStage:
                            case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestRejectionToStage:
                            case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestRejectionToStageMultiple:
                            case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.FirstRejectionToStage_User:
                            case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestRejectionToStage_User:
                            case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestRejectionToStageMultiple_User:
                            case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.FirstRejectionToStage_Notes:
                            case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestRejectionToStage_Notes:
                            case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestRejectionToStageMultiple_Notes:
                                // Stage columns are offered only when some approval process
                                // has more than one stage.
                                if (HighestStageCountOnApprovalProcesses <= 1)
                                    continue;
                                break;
                        }
                        listOutputColumnReportTypeFields.Items.Add(new ListItem(
                            reportType.ToLocalizedString<ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType>(), reportType.ToString()));
                    }
                    break;

                // Work queue reports offer every value of their enum.
                case ReportTemplate.ReportType.WorkQueueDocuments:
                    foreach (ReportTemplate.ReportColumnReportTypeWorkQueueDocumentsType reportType in
                        Enum.GetValues(typeof(ReportTemplate.ReportColumnReportTypeWorkQueueDocumentsType)))
                    {
                        listOutputColumnReportTypeFields.Items.Add(new ListItem(
                             reportType.ToLocalizedString<ReportTemplate.ReportColumnReportTypeWorkQueueDocumentsType>(), reportType.ToString()));
                    }
                    break;
            }

            // Editing a column bound to a report-type key locks the list and selects that key when
            // it is among the entries.
            if (_reportColumn.Id != null && !string.IsNullOrEmpty(_reportColumn.ReportTypeKey))
            {
                listOutputColumnReportTypeFields.Enabled = false;
                if (listOutputColumnReportTypeFields.Items.FindByValue(_reportColumn.ReportTypeKey) != null)
                {
                    listOutputColumnReportTypeFields.SelectedValue = _reportColumn.ReportTypeKey;
                }
            }
            else
            {
                listOutputColumnReportTypeFields.Enabled = true;
            }

            // With entries present the selection-changed handler runs with null args to refresh
            // dependent controls.
            bool result = listOutputColumnReportTypeFields.Items.Count > 0;

            if (result)
            {
                listOutputColumnReportTypeFields_SelectedIndexChanged(null, null);
            }

            return result;
        }
    }
}
