/*
 * Manages a report template's segments and output columns on an admin page, switching a multi-view
 * between the report view and the segment editor. Adding a segment stores the page scroll position
 * in session, and applying, cancelling or going back restores it. Applying also attaches the new
 * segment, keeps the doc type and catalog segments next to each other, and rebuilds the column
 * list so segment columns come first before the lists are rebound. The fill methods populate the
 * output column drop-downs from enums and field lookups, hide choices already taken by other
 * columns and lock the list when an existing column is edited. State is shared through _report,
 * _reportSegment(s) and _reportColumn(s), which these methods read and replace.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Admin
{
	public partial class AdminReportTemplateDetails : AdminBasePage
    {
        #region Protected Methods

        /// <summary>
        /// Runs only when the changed segment is a DocType or Catalog segment and both kinds are
        /// present. It rebuilds _reportSegments so the Catalog segment sits directly after the
        /// DocType segment, at the DocType's position: [A, Catalog, B, DocType] becomes [A, B,
        /// DocType, Catalog]. With several segments of one kind, the last one found in the first
        /// pass is paired and the others keep their places.
        /// </summary>
        protected void ForceDocTypeAfterCatalogSegment(ReportSegment reportSegment)
        {
            if (reportSegment.TypeEnum == ReportTemplate.ReportSegmentType.DocType || reportSegment.TypeEnum == ReportTemplate.ReportSegmentType.Catalog)
            {
                if (ReportSegmentsHaveCatalogSegment && ReportSegmentsHaveDocTypeSegment)
                {
                    ReportSegmentCollection reportSegments = new ReportSegmentCollection();
                    ReportSegment docTypeSegment = null;
                    ReportSegment catalogSegment = null;
                    // This first pass only locates the pair, so the collection is not changed
                    // while it is being enumerated.
                    foreach (ReportSegment segment in _reportSegments)
                    {
                        if (segment.TypeEnum == ReportTemplate.ReportSegmentType.DocType)
                        {
                            docTypeSegment = segment;
                        }
                        else if (segment.TypeEnum == ReportTemplate.ReportSegmentType.Catalog)
                        {
                            catalogSegment = segment;
                        }
                    }
                    foreach(ReportSegment segment in _reportSegments)
                    {
                        // Both segments are written at the DocType's slot, DocType first. The
                        // Catalog's own slot is skipped below so it is not attached twice.
                        if (segment == docTypeSegment)
                        {
                            reportSegments.AttachEntity(docTypeSegment);
                            reportSegments.AttachEntity(catalogSegment);
                        }
                        else if (segment != catalogSegment)
                        {
                            reportSegments.AttachEntity(segment);
                        }
                    }
                    // The field is replaced by the new collection rather than reordered in place.
                    _reportSegments = reportSegments;
                }
            }
        }
        
        /// <summary>
        /// Builds the same DocType-then-Catalog pair as the method above, but places it at the
        /// Catalog's position: [A, Catalog, B, DocType] becomes [A, DocType, Catalog, B]. The same
        /// guards apply, and with duplicates of a kind only the last one found is moved.
        /// </summary>
        protected void ForceCatalogBeforeDocTypeSegment(ReportSegment reportSegment)
        {
            if (reportSegment.TypeEnum == ReportTemplate.ReportSegmentType.DocType || reportSegment.TypeEnum == ReportTemplate.ReportSegmentType.Catalog)
            {
                if (ReportSegmentsHaveCatalogSegment && ReportSegmentsHaveDocTypeSegment)
                {
                    ReportSegmentCollection reportSegments = new ReportSegmentCollection();
                    ReportSegment docTypeSegment = null;
                    ReportSegment catalogSegment = null;
                    foreach (ReportSegment segment in _reportSegments)
                    {
                        if (segment.TypeEnum == ReportTemplate.ReportSegmentType.DocType)
                        {
                            docTypeSegment = segment;
                        }
                        else if (segment.TypeEnum == ReportTemplate.ReportSegmentType.Catalog)
                        {
                            catalogSegment = segment;
                        }
                    }
                    foreach(ReportSegment segment in _reportSegments)
                    {
                        // At the Catalog's slot the DocType is written first, then the Catalog,
                        // and the DocType's original slot is skipped.
                        if (segment == catalogSegment)
                        {
                            reportSegments.AttachEntity(docTypeSegment);
                            reportSegments.AttachEntity(catalogSegment);
                        }
                        else if (segment != docTypeSegment)
                        {
                            reportSegments.AttachEntity(segment);
                        }
                    }
                    _reportSegments = reportSegments;
                }
            }
        }

        /// <summary>
        /// Opens the segment editor with a fresh segment that is not yet in _reportSegments.
        /// </summary>
        protected void ibAddSegment_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            SaveColumnHeaderText();
            ResetPanelSegments();
            _reportSegment = new ReportSegment();
            FillSegmentTypes();
            // The handler is called directly with null arguments so the type-dependent controls
            // match the type list's initial selection. It therefore cannot rely on sender or event
            // args.
            listSegmentType_SelectedIndexChanged(null, null);
            mvMain.SetActiveView(viewSegment);
            // The scroll position is kept in session so the apply, cancel and back handlers can
            // restore it. Add replaces any value already stored under the key.
            Session.Add(Session_ScrollY, scrollY.Value);
        }

        /// <summary>
        /// Commits the segment built in the editor and rebuilds everything that depends on the
        /// segment list.
        /// </summary>
        protected void ibApplySegment_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            switch (_reportSegment.TypeEnum)
            {
                // Only DocTypeField segments carry a field id. new Guid throws FormatException if
                // the selected value is not a valid Guid. Every other type clears the id.
                case ReportTemplate.ReportSegmentType.DocTypeField:
                    _reportSegment.DocTypeFieldId = new Guid(listSegmentDocTypeFields.SelectedValue);
                    break;

                default:
                    _reportSegment.DocTypeFieldId = null;
                    break;
            }
            // A new Id is assigned each time a segment is applied.
            _reportSegment.Id = Guid.NewGuid();
            _reportSegments.AttachEntity(_reportSegment);
            // The order of these steps matters. Segments are reordered before the segment columns
            // are rebuilt, because AddSegmentColumnsFirstAndInOrder creates columns in the order
            // of _reportSegments.
            ForceDocTypeAfterCatalogSegment(_reportSegment);
            BindSegments();
            AddSegmentColumnsFirstAndInOrder();
            BindOutputColumns();
            BindFilters();
            mvMain.SetActiveView(viewReport);
            // The session value is present only after ibAddSegment_Click has stored it. Without
            // it, the scroll field keeps its posted value.
            if (Session[Session_ScrollY] != null)
            {
                scrollY.Value = (string)Session[Session_ScrollY];
            }
        }

        /// <summary>
        /// Returns to the report view without attaching _reportSegment, so _reportSegments is
        /// unchanged. Only the scroll position is restored.
        /// </summary>
        protected void ibCancelSegment_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            mvMain.SetActiveView(viewReport);
            if (Session[Session_ScrollY] != null)
            {
                scrollY.Value = (string)Session[Session_ScrollY];
            }
        }

        /// <summary>
        /// Same effect as cancel: returns to the report view and restores the saved scroll position
        /// without touching the segment lists.
        /// </summary>
        protected void ibBackSegment_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            mvMain.SetActiveView(viewReport);
            if (Session[Session_ScrollY] != null)
            {
                scrollY.Value = (string)Session[Session_ScrollY];
            }
        }

		/// <summary>
		/// Puts the output column editor into its error state. The content and main buttons are
		/// hidden and the error panel and back button are shown, so only the way back remains.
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
		/// Restores the normal editor layout that ShowOutputColumnError replaces, and also hides
		/// the approval process stage panel.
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
		/// Appends one ReportTypeRequired column for each member of the enum that matches the
		/// report's type. itemOrder starts at -1 and is incremented before use, so orders run 0, 1,
		/// 2 and so on in Enum.GetValues order, which is sorted by underlying value. Report types
		/// without a case here add nothing.
		/// </summary>
		protected void AddReportTypeRequiredOutputColumns()
		{
			int itemOrder = -1;
			switch (_report.TypeEnum)
			{
				case ReportTemplate.ReportType.Documents:
					foreach (ReportTemplate.ReportColumnReportTypeDocumentsTypeRequired type in Enum.GetValues(typeof(ReportTemplate.ReportColumnReportTypeDocumentsTypeRequired)))
					{
						itemOrder++;
						// The enum member's name becomes the column's ReportTypeKey.
						_reportColumns.AttachEntity(GetReportTypeRequiredOutputColumn(type.ToString(), itemOrder));
					}
					break;

				case ReportTemplate.ReportType.CapturedDocuments:
					foreach (ReportTemplate.ReportColumnReportTypeDocumentsCapturedTypeRequired type in Enum.GetValues(typeof(ReportTemplate.ReportColumnReportTypeDocumentsCapturedTypeRequired)))
					{
						itemOrder++;
						_reportColumns.AttachEntity(GetReportTypeRequiredOutputColumn(type.ToString(), itemOrder));
					}
					break;

				case ReportTemplate.ReportType.CapturedPages:
					foreach (ReportTemplate.ReportColumnReportTypePagesCapturedTypeRequired type in Enum.GetValues(typeof(ReportTemplate.ReportColumnReportTypePagesCapturedTypeRequired)))
					{
						itemOrder++;
						_reportColumns.AttachEntity(GetReportTypeRequiredOutputColumn(type.ToString(), itemOrder));
					}
					break;

				case ReportTemplate.ReportType.ApprovalProcessDocuments:
					foreach (ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsTypeRequired type in Enum.GetValues(typeof(ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsTypeRequired)))
					{
						itemOrder++;
						_reportColumns.AttachEntity(GetReportTypeRequiredOutputColumn(type.ToString(), itemOrder));
					}
					break;

				case ReportTemplate.ReportType.WorkQueueDocuments:
					foreach (ReportTemplate.ReportColumnReportTypeWorkQueueDocumentsTypeRequired type in Enum.GetValues(typeof(ReportTemplate.ReportColumnReportTypeWorkQueueDocumentsTypeRequired)))
					{
						itemOrder++;
						_reportColumns.AttachEntity(GetReportTypeRequiredOutputColumn(type.ToString(), itemOrder));
					}
					break;

				case ReportTemplate.ReportType.IncompletePackets:
					foreach (ReportTemplate.ReportColumnReportTypeIncompletePacketsTypeRequired type in Enum.GetValues(typeof(ReportTemplate.ReportColumnReportTypeIncompletePacketsTypeRequired)))
					{
						itemOrder++;
						_reportColumns.AttachEntity(GetReportTypeRequiredOutputColumn(type.ToString(), itemOrder));
					}
					break;
			}
		}

		/// <summary>
		/// Builds a column that is not yet in any collection; the caller attaches it. Reading
		/// _report.TypeEnum.Value requires the report's type to be set.
		/// </summary>
		protected ReportColumn GetReportTypeRequiredOutputColumn(string key, int itemOrder)
		{
			ReportColumn reportColumn = new ReportColumn();
			reportColumn.Id = Guid.NewGuid();
			reportColumn.TypeEnum = ReportTemplate.ReportColumnType.ReportTypeRequired;
			reportColumn.ReportTypeKey = key;
			reportColumn.ItemOrder = itemOrder;
			reportColumn.ReportType = _report.TypeEnum.Value;
			return reportColumn;
		}

        /// <summary>
        /// Rebuilds _reportColumns so there is one Segment column per segment, first and in segment
        /// order, followed by the other columns in their previous order. Example: segments
        /// [Catalog, DocTypeField F] and columns [old Segment, field F, system X] give [Segment
        /// Catalog, Segment F, system X]. Both the old segment column and the plain column for
        /// field F are dropped.
        /// </summary>
        protected void AddSegmentColumnsFirstAndInOrder()
        {
            List<Guid> columnIds = new List<Guid>();
            // Ids are gathered first and detached in a separate loop so _reportColumns is not
            // changed while the foreach walks it.
            foreach (ReportColumn column in _reportColumns)
            {
                if (column.TypeEnum == ReportTemplate.ReportColumnType.Segment)
                {
                    columnIds.Add(column.Id.Value);
                }
            }

            foreach(Guid columnId in columnIds)
            {
                _reportColumns.DetachEntity(_reportColumns.FindByPrimaryKey(columnId));
            }

            ReportColumnCollection reportColumns = new ReportColumnCollection();
            foreach (ReportSegment reportSegment in _reportSegments)
            {
                // Every call creates new Segment columns with new Ids, so previous segment columns
                // are never reused.
                ReportColumn segmentColumn = reportColumns.AddNew();
                segmentColumn.Id = Guid.NewGuid();
                segmentColumn.TypeEnum = ReportTemplate.ReportColumnType.Segment;
                segmentColumn.SegmentTypeKeyEnum = reportSegment.TypeEnum;
                segmentColumn.ReportType = _report.TypeEnum.Value;
                // A DocTypeField segment column already shows its field, so a plain column for the
                // same field is removed to keep it from appearing twice. Only the one column that
                // FindByDocTypeFieldId returns is removed, and reading DocTypeFieldId.Value
                // requires the segment to carry a field id.
                if (reportSegment.TypeEnum == ReportTemplate.ReportSegmentType.DocTypeField)
                {
                    segmentColumn.DocTypeFieldId = reportSegment.DocTypeFieldId.Value;
                    ReportColumn existingDocTypeColumn =
                        _reportColumns.FindByDocTypeFieldId(reportSegment.DocTypeFieldId.Value);
                    if (existingDocTypeColumn != null)
                    {
                        _reportColumns.DetachEntity(existingDocTypeColumn);
                    }
                }
            }
            // The remaining columns are appended after the segment columns in their relative
            // order. ItemOrder values are not changed here.
            foreach (ReportColumn existingColumn in _reportColumns)
            {
                reportColumns.AttachEntity(existingColumn);
            }
            _reportColumns = reportColumns;
        }

		/// <summary>
		/// Offers every column type except ReportTypeRequired and Segment, which are created in
		/// code rather than picked. The item text is localized and the value is the enum name.
		/// </summary>
		protected void FillOutputColumnTypes()
		{
			listOutputColumnType.Items.Clear();
			foreach (ReportTemplate.ReportColumnType type in Enum.GetValues(typeof(ReportTemplate.ReportColumnType)))
			{
				if (type != ReportTemplate.ReportColumnType.ReportTypeRequired && type != ReportTemplate.ReportColumnType.Segment)
				{
					listOutputColumnType.Items.Add(new ListItem(type.ToLocalizedString<ReportTemplate.ReportColumnType>(), type.ToString()));
				}
			}
			// If no type is left, the error panel replaces the editor.
			if (listOutputColumnType.Items.Count == 0)
			{
				ShowOutputColumnError(GetLocalResourceObject("SR_NoAvailableOutputColumns").ToString());
			}
			// The type can only be chosen for a new column. A null _reportColumn, or one without
			// an Id, enables the list; an existing column locks it.
			listOutputColumnType.Enabled = _reportColumn == null || !_reportColumn.Id.HasValue;
		}

        /// <summary>
        /// Fills the field list from three groups in a fixed order: indexed fields, named index
        /// fields, then index-only fields. A field is hidden when another column with an Id already
        /// uses it, but while editing, the edited column's own field stays. Unlike
        /// FillOutputColumnTypes, this reads _reportColumn.Id, so _reportColumn must not be null.
        /// Returns true when at least one field is listed.
        /// </summary>
        protected bool FillOutputColumnDocTypeFields()
        {
            listOutputColumnDocTypeFields.Items.Clear();
            Dictionary<Guid, string> indexOnlyDocumentFieldsList = new Dictionary<Guid, string>();
            Dictionary<Guid, string> indexedDocumentFieldsList = new Dictionary<Guid, string>();
            Dictionary<string, string> allNamedIndexFieldsList = new Dictionary<string, string>();
            GetAllDocTypeFieldsByFilters(ref indexOnlyDocumentFieldsList, ref indexedDocumentFieldsList, ref allNamedIndexFieldsList);
            foreach (KeyValuePair<Guid, string> item in indexedDocumentFieldsList)
            {
                Guid fieldId = item.Key;
                string fieldName = item.Value;
                // For a new column (no Id), any field already taken by a saved column is skipped.
                // While editing, a field is skipped only when it belongs to a different column.
                // The nullable comparison is true when the edited column has no field id.
                if (!_reportColumn.Id.HasValue && (_reportColumns.FindByDocTypeFieldId(fieldId) != null && _reportColumns.FindByDocTypeFieldId(fieldId).Id.HasValue))
                {
                    continue;
                }
                else if (_reportColumn.Id.HasValue && (_reportColumn.DocTypeFieldId != fieldId && _reportColumns.FindByDocTypeFieldId(fieldId) != null && _reportColumns.FindByDocTypeFieldId(fieldId).Id.HasValue))
                {
                    continue;
                }                

                // The item value is the Guid in N format, 32 hex digits without hyphens.
                listOutputColumnDocTypeFields.Items.Add(new ListItem(fieldName, fieldId.ToString("N")));
            }
            // Named fields are matched by name rather than id, using the same new and edit rules
            // as above.
            foreach (KeyValuePair<string, string> item in allNamedIndexFieldsList)
            {
                string name = item.Key;
                string displayText = item.Value;
                if (!_reportColumn.Id.HasValue && (_reportColumns.FindByDocTypeFieldName(name) != null && _reportColumns.FindByDocTypeFieldName(name).Id.HasValue))
                {
                    continue;
                }
                else if (_reportColumn.Id.HasValue && (_reportColumn.DocTypeFieldName != name && _reportColumns.FindByDocTypeFieldName(name) != null && _reportColumns.FindByDocTypeFieldName(name).Id.HasValue))
                {
                    continue;
                }

                // Unlike the plain Guid values of the other two groups, this value puts
                // outputColumnLikeNamedFieldPrefix before the name.
                listOutputColumnDocTypeFields.Items.Add(new ListItem(displayText, outputColumnLikeNamedFieldPrefix + name));
            }
            // Index-only fields come last and follow the same id rules as the indexed group.
            foreach (KeyValuePair<Guid, string> item in indexOnlyDocumentFieldsList)
            {
                Guid fieldId = item.Key;
                string fieldName = item.Value;
                if (!_reportColumn.Id.HasValue && (_reportColumns.FindByDocTypeFieldId(fieldId) != null && _reportColumns.FindByDocTypeFieldId(fieldId).Id.HasValue))
                {
                    continue;
                }
                else if (_reportColumn.Id.HasValue && (_reportColumn.DocTypeFieldId != fieldId && _reportColumns.FindByDocTypeFieldId(fieldId) != null && _reportColumns.FindByDocTypeFieldId(fieldId).Id.HasValue))
                {
                    continue;
                }

                listOutputColumnDocTypeFields.Items.Add(new ListItem(fieldName, fieldId.ToString("N")));
            }
            // An edited column bound to a field id has its field list locked. Its field is
            // selected only if it is still in the list, because setting SelectedValue to a missing
            // value throws. A column that uses a named field has no DocTypeFieldId, so its list
            // stays enabled.
            if (_reportColumn.Id.HasValue && _reportColumn.DocTypeFieldId.HasValue)
            {
                listOutputColumnDocTypeFields.Enabled = false;
                if (listOutputColumnDocTypeFields.Items.FindByValue(_reportColumn.DocTypeFieldId.Value.ToString("N")) != null)
                {
                    listOutputColumnDocTypeFields.SelectedValue = _reportColumn.DocTypeFieldId.Value.ToString("N");
                }                
            }
            else
            {
                listOutputColumnDocTypeFields.Enabled = true;
            }
            // The selection handler is run directly so dependent controls match the first or
            // locked selection. It is skipped when the list is empty.
            bool success = listOutputColumnDocTypeFields.Items.Count > 0;
            if (success)
            {
                listOutputColumnDocTypeFields_SelectedIndexChanged(null, null);
            }
            return success;
        }

        /// <summary>
        /// Lists system fields not yet used by another column, and locks the list to the edited
        /// column's field when editing. Unlike the doc type field checks, any column returned by
        /// FindBySystemFieldTypeKey counts as taken, whether or not it has an Id.
        /// </summary>
        protected bool FillOutputColumnSystemFields()
        {
            listOutputColumnSystemFields.Items.Clear();
            foreach (ReportTemplate.ReportColumnSystemField reportColumnSystemField in Enum.GetValues(typeof(ReportTemplate.ReportColumnSystemField)))
            {
                if (!_reportColumn.Id.HasValue && _reportColumns.FindBySystemFieldTypeKey(reportColumnSystemField) != null)
                {
                    continue;
                }
                if (_reportColumn.Id.HasValue && _reportColumn.SystemFieldTypeKeyEnum != reportColumnSystemField && _reportColumns.FindBySystemFieldTypeKey(reportColumnSystemField) != null)
                {
                    continue;
                }
                // For CapturedDocuments and CapturedPages, continue inside this switch moves on to
                // the next enum member. As a result no system field is listed and the method
                // returns false.
                switch(_report.TypeEnum)
                {
                    case ReportTemplate.ReportType.CapturedDocuments:
                    case ReportTemplate.ReportType.CapturedPages:
                        continue;
                }
                listOutputColumnSystemFields.Items.Add(new ListItem(reportColumnSystemField.ToLocalizedString<ReportTemplate.ReportColumnSystemField>(), reportColumnSystemField.ToString()));
            }
            // Locking and selection follow the stored SystemFieldTypeKey string, which is selected
            // only if it equals one of the enum names used as item values.
            if (_reportColumn.Id.HasValue && !String.IsNullOrEmpty(_reportColumn.SystemFieldTypeKey))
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
            bool success = listOutputColumnSystemFields.Items.Count > 0;
            if (success)
            {
                listOutputColumnSystemFields_SelectedIndexChanged(null, null);
            }
            return success;
        }

        /// <summary>
        /// Only ApprovalProcessDocuments and WorkQueueDocuments have report-type fields; for any
        /// other type the list stays empty and false is returned. Locking and selection on edit
        /// follow the other fill methods, using ReportTypeKey.
        /// </summary>
        protected bool FillOutputColumnReportTypeFields()
        {
            listOutputColumnReportTypeFields.Items.Clear();
            switch (_report.TypeEnum)
            {
                case ReportTemplate.ReportType.ApprovalProcessDocuments:
                    foreach (ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType type in Enum.GetValues(typeof(ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType)))
                    {
                        switch (type)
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
                                // The 18 stage-based entries above need at least two stages. With
                                // HighestStageCountOnApprovalProcesses of 1, continue skips them
                                // and only the other members are listed. With 2 or more, break
                                // leaves the switch and they are added below.
                                if (HighestStageCountOnApprovalProcesses < 2)
                                {
                                    continue;
                                }
                                break;
                        }
                        listOutputColumnReportTypeFields.Items.Add(new ListItem(type.ToLocalizedString<ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType>(), type.ToString()));
                    }
                    break;

                case ReportTemplate.ReportType.WorkQueueDocuments:
                    foreach (ReportTemplate.ReportColumnReportTypeWorkQueueDocumentsType type in Enum.GetValues(typeof(ReportTemplate.ReportColumnReportTypeWorkQueueDocumentsType)))
                    {
                        // Every work queue field is offered, including ones other columns already
                        // use.
                        listOutputColumnReportTypeFields.Items.Add(new ListItem(type.ToLocalizedString<ReportTemplate.ReportColumnReportTypeWorkQueueDocumentsType>(), type.ToString()));
                    }
                    break;
            }
            if (_reportColumn.Id.HasValue && !String.IsNullOrEmpty(_reportColumn.ReportTypeKey))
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
            bool success = listOutputColumnReportTypeFields.Items.Count > 0;
            if (success)
            {
                // Runs only when the list has an item whose selection dependent controls can
                // follow.
                listOutputColumnReportTypeFields_SelectedIndexChanged(null, null);
            }
            return success;
        }

        #endregion Protected Methods
    }
}
