/*
 * Handles the Apply and Cancel buttons of a report template editor and fills the filter editor's
 * drop-down lists. Apply checks the name and filename, then rewrites the template's filters,
 * segments and columns from the page's in-memory lists _reportFilters, _reportSegments and
 * _reportColumns before saving and redirecting to the template list. Each Fill method clears and
 * rebuilds one list, hides choices already used by another filter in _reportFilters while keeping
 * the choice of the filter being edited (_reportFilter) when it IsAdded, and returns whether
 * anything is left to pick. Apart from FillFilterTypes, the Fill methods read _reportFilter
 * without a null check, so it must be set before they are called.
 */
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using Infragistics.WebUI.WebDataInput;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Admin
{
	public partial class AdminReportTemplateDetails : AdminBasePage
	{
		#region Buttons
		protected void ibApply_Click(object sender, ButtonEventArgs e)
		{
			// Column header text is captured before validation, so it runs even when validation
			// fails and the method returns early.
			SaveColumnHeaderText();
			if (string.IsNullOrEmpty(textName.Text))
			{
				ShowError(GetLocalResourceObject("SR_ErrorNoName").ToString());
				return;
			}
			if (string.IsNullOrEmpty(textFilename.Text))
			{
				ShowError(GetLocalResourceObject("SR_ErrorNoFilename").ToString());
				return;
			}

			// Child rows are replaced rather than updated: for a stored template every existing
			// row is marked deleted and saved here, and the loops below add fresh rows from the
			// in-memory lists. A new template has no rows to drop.
			if (!isNew)
			{
				_report.ReportFilterCatalogCollectionByReportTemplateId.MarkAllAsDeleted();
				_report.ReportFilterDocTypeCollectionByReportTemplateId.MarkAllAsDeleted();
				_report.ReportFilterDocTypeFieldCollectionByReportTemplateId.MarkAllAsDeleted();
				_report.ReportFilterSystemFieldCollectionByReportTemplateId.MarkAllAsDeleted();
				_report.ReportFilterApprovalProcessCollectionByReportTemplateId.MarkAllAsDeleted();
				_report.ReportFilterApprovalProcessTimeframeCollectionByReportTemplateId.MarkAllAsDeleted();
				_report.ReportFilterWorkQueueArrivalCollectionByReportTemplateId.MarkAllAsDeleted();
				_report.ReportFilterPacketTemplateCollectionByReportTemplateId.MarkAllAsDeleted();
				_report.ReportColumnCollectionByReportTemplateId.MarkAllAsDeleted();
				_report.ReportSegmentCollectionByReportTemplateId.MarkAllAsDeleted();
				_report.Save();
			}

			int index;
			// Each in-memory filter adds one row to the collection that matches its Type; a type
			// with no case here adds nothing.
			foreach (ReportFilter filter in _reportFilters)
			{
				#region Filter
				switch (filter.Type)
				{
					case ReportTemplate.ReportFilterType.Catalog:
						ReportFilterCatalog rfc = _report.ReportFilterCatalogCollectionByReportTemplateId.AddNew();
						rfc.CatalogId = filter.CatalogId;
						break;
					case ReportTemplate.ReportFilterType.DocType:
						ReportFilterDocType rfdt = _report.ReportFilterDocTypeCollectionByReportTemplateId.AddNew();
						rfdt.DocTypeId = filter.DocTypeId;
						break;
					case ReportTemplate.ReportFilterType.DocTypeField:
						ReportFilterDocTypeField rfdtf = _report.ReportFilterDocTypeFieldCollectionByReportTemplateId.AddNew();
						rfdtf.DocTypeFieldId = filter.DocTypeFieldId;
						// Deleted matches are skipped and the rest get consecutive ItemOrder
						// values from 1, so matches [A, deleted B, C] are stored as A=1 and C=2.
						// The variable is scoped to the whole switch, which is why the later cases
						// reuse it and reset it.
						int fieldMatchOrder = 1;
						foreach (FieldMatch fieldMatch in filter.DocTypeFieldMatches)
						{
							if (!fieldMatch.IsDeleted)
							{
								ReportFilterDocTypeFieldMatch rfdtfm = rfdtf.ReportFilterDocTypeFieldMatchCollectionByReportFilterDocTypeFieldId.AddNew();
								rfdtfm.ItemOrder = fieldMatchOrder;
								// MatchType is stored as the name of the match enum that fits the
								// field's data type; any other data type leaves MatchType unset.
								switch (filter.DocTypeFieldType)
								{
									case DocTypeFieldDataType.Text:
										rfdtfm.MatchType = fieldMatch.TextMatchType.ToString();
										break;
									case DocTypeFieldDataType.Numeric:
										rfdtfm.MatchType = fieldMatch.NumericMatchType.ToString();
										break;
									case DocTypeFieldDataType.Date:
										rfdtfm.MatchType = fieldMatch.DateMatchType.ToString();
										break;
								}
								// A null Value is stored as an empty string, while Value2 is
								// copied as it is and may stay null.
								rfdtfm.MatchValue = fieldMatch.Value ?? string.Empty;
								rfdtfm.MatchValue2 = fieldMatch.Value2;
								fieldMatchOrder++;
							}
						}
						break;
					case ReportTemplate.ReportFilterType.SystemField:
						ReportFilterSystemField rfsf = _report.ReportFilterSystemFieldCollectionByReportTemplateId.AddNew();
						rfsf.SystemFieldKey = filter.SystemFieldKey;
						// Reset here because the counter is shared with the other cases of the
						// switch.
						fieldMatchOrder = 1;
						foreach (FieldMatch fieldMatch in filter.SystemFieldMatches)
						{
							if (!fieldMatch.IsDeleted)
							{
								ReportFilterSystemFieldMatch rfsfm = rfsf.ReportFilterSystemFieldMatchCollectionByReportFilterSystemFieldId.AddNew();
								rfsfm.ItemOrder = fieldMatchOrder;
								// Same mapping as for doc type fields, keyed on the system field's
								// data type instead.
								switch (filter.SystemFieldType)
								{
									case SystemFieldDataType.Text:
										rfsfm.MatchType = fieldMatch.TextMatchType.ToString();
										break;
									case SystemFieldDataType.Numeric:
										rfsfm.MatchType = fieldMatch.NumericMatchType.ToString();
										break;
									case SystemFieldDataType.Date:
										rfsfm.MatchType = fieldMatch.DateMatchType.ToString();
										break;
								}
								rfsfm.MatchValue = fieldMatch.Value ?? string.Empty;
								rfsfm.MatchValue2 = fieldMatch.Value2;
								fieldMatchOrder++;
							}
						}
						break;
					case ReportTemplate.ReportFilterType.ApprovalProcess:
						ReportFilterApprovalProcess rfap = _report.ReportFilterApprovalProcessCollectionByReportTemplateId.AddNew();
						rfap.ApprovalProcessId = filter.ApprovalProcessId;
						break;
					case ReportTemplate.ReportFilterType.ApprovalProcessTimeframe:
						ReportFilterApprovalProcessTimeframe rfapt = _report.ReportFilterApprovalProcessTimeframeCollectionByReportTemplateId.AddNew();
						rfapt.ApprovalProcessTimeframeKey = filter.ApprovalProcessTimeframeKey;
						fieldMatchOrder = 1;
						foreach (FieldMatch fieldMatch in filter.ApprovalProcessTimeframeMatches)
						{
							if (!fieldMatch.IsDeleted)
							{
								ReportFilterApprovalProcessTimeframeMatch rfaptm = rfapt.ReportFilterApprovalProcessTimeframeMatchCollectionByReportFilterApprovalProcessTimeframeId.AddNew();
								rfaptm.ItemOrder = fieldMatchOrder;
								// Timeframe matches always use the date match type, whatever the
								// timeframe key.
								rfaptm.MatchType = fieldMatch.DateMatchType.ToString();
								rfaptm.MatchValue = fieldMatch.Value ?? string.Empty;
								rfaptm.MatchValue2 = fieldMatch.Value2;
								fieldMatchOrder++;
							}
						}
						break;
					case ReportTemplate.ReportFilterType.WorkQueueArrival:
						ReportFilterWorkQueueArrival rfwqa = _report.ReportFilterWorkQueueArrivalCollectionByReportTemplateId.AddNew();
						rfwqa.WorkQueueArrivalKey = filter.WorkQueueArrivalKey;
						fieldMatchOrder = 1;
						foreach (FieldMatch fieldMatch in filter.WorkQueueArrivalMatches)
						{
							if (!fieldMatch.IsDeleted)
							{
								ReportFilterWorkQueueArrivalMatch rfwqam = rfwqa.ReportFilterWorkQueueArrivalMatchCollectionByReportFilterWorkQueueArrivalId.AddNew();
								rfwqam.ItemOrder = fieldMatchOrder;
								// WorkQueueArrivalKeyEnum is read through .Value, so it must hold
								// a value here; only ArrivalHour sets a MatchType, and other keys
								// leave it unset.
								switch (filter.WorkQueueArrivalKeyEnum.Value)
								{
									case ReportTemplate.ReportFilterWorkQueueArrivalKeyType.ArrivalHour:
										rfwqam.MatchType = fieldMatch.TimeMatchType.ToString();
										break;
								}
								rfwqam.MatchValue = fieldMatch.Value ?? string.Empty;
								rfwqam.MatchValue2 = fieldMatch.Value2;
								fieldMatchOrder++;
							}
						}
						break;
					case ReportTemplate.ReportFilterType.PacketTemplate:
						ReportFilterPacketTemplate rfpt = _report.ReportFilterPacketTemplateCollectionByReportTemplateId.AddNew();
						rfpt.PacketTemplateId = filter.PacketTemplateId;
						break;
				}
				#endregion
			}

			#region Segments
			// Starting at -1 and incrementing first makes ItemOrder the zero-based list position
			// (0, 1, 2…), unlike the filter matches, which start at 1.
			index = -1;
			foreach (ReportSegment rs in _reportSegments)
			{
				index++;

				var reportSegment = _report.ReportSegmentCollectionByReportTemplateId.AddNew();
				// The segment keeps the Id of the in-memory segment, so rs.Id must have a value.
				reportSegment.Id = rs.Id.Value;
				reportSegment.Type = rs.Type;
				reportSegment.ItemOrder = index;
				reportSegment.DocTypeFieldId = rs.DocTypeFieldId;
			}
			#endregion
			#region Columns
			index = -1;
			foreach (ReportColumn rc in _reportColumns)
			{
				index++;
				ReportColumn reportColumn = _report.ReportColumnCollectionByReportTemplateId.AddNew();
				reportColumn.Type = rc.Type;
				reportColumn.ItemOrder = index;
				// A column refers to its field by name when a name is set, otherwise by id; when
				// both are empty neither is set.
				if (!string.IsNullOrEmpty(rc.DocTypeFieldName))
				{
					reportColumn.DocTypeFieldName = rc.DocTypeFieldName;
				}
				else if (rc.DocTypeFieldId.HasValue)
				{
					reportColumn.DocTypeFieldId = rc.DocTypeFieldId.Value;
				}
				reportColumn.SystemFieldTypeKey = rc.SystemFieldTypeKey;
				reportColumn.SegmentTypeKey = rc.SegmentTypeKey;
				reportColumn.ReportTypeKey = rc.ReportTypeKey;
				// Optional values are copied only when present, so a null stage or an empty header
				// leaves the new row's defaults in place.
				if (rc.ApprovalProcessStage.HasValue) reportColumn.ApprovalProcessStage = rc.ApprovalProcessStage.Value;
				if (!string.IsNullOrEmpty(rc.HeaderText)) reportColumn.HeaderText = rc.HeaderText;
			}
			#endregion

			_report.Name = textName.Text;
			_report.Description = textDescription.Text;
			_report.Type = listReportType.SelectedValue;
			_report.Enabled = cbEnabled.Checked;
			// The extension check ignores case: "Report" becomes "Report.csv", while "Report.CSV"
			// is kept as typed. The output type is always CSV.
			if (!textFilename.Text.ToLowerInvariant().EndsWith(".csv"))
			{
				_report.OutputFilename = textFilename.Text + ".csv";
			}
			else
			{
				_report.OutputFilename = textFilename.Text;
			}
			_report.FileOutputMode = listFilemode.SelectedValue;
			_report.OutputFileType = ReportTemplate.ReportFileOutputType.CSV.ToString();
			_report.CreateSegmentHeaders = cbCreateSegmentHeaders.Checked;

			// This second save stores the rebuilt child rows together with the header fields set
			// above.
			_report.Save();
			RemoveSessionParms();
			Response.Redirect("~/Admin/AdminReportTemplates.aspx");
		}

		protected void ibCancel_Click(object sender, ButtonEventArgs e)
		{
			// Cancel leaves the in-memory lists unsaved and goes straight back to the template
			// list.
			RemoveSessionParms();
			Response.Redirect("~/Admin/AdminReportTemplates.aspx");
		}
		#endregion

		/// <summary>
		/// Overrides the base page hook with an empty body, so the calls in the button handlers
		/// clear nothing for this page.
		/// </summary>
		public override void RemoveSessionParms()
		{
		}

		#region Filter
		protected void ShowFilterError(string errorMessage)
		{
			// Swaps the filter content and main buttons for the error panel and a back button;
			// ResetPanelFilter restores the normal layout.
			panelFilterContent.Visible = false;
			panelFilterError.Visible = true;
			panelFilterMainButtons.Visible = false;
			panelFilterBackButton.Visible = true;
			labelFilterError.Text = errorMessage;
		}

		protected void ResetPanelFilter()
		{
			panelFilterContent.Visible = true;
			panelFilterError.Visible = false;
			panelFilterMainButtons.Visible = true;
			panelFilterBackButton.Visible = false;
			// Also hides the match error panel, which ShowFilterError does not touch.
			panelMatchError.Visible = false;
		}

		protected void FillFilterTypes()
		{
			listFilterType.Items.Clear();
			// The IncompletePackets report type counts as a packet log report for the rules below.
			bool isPacketLogReport = this.listReportType.SelectedValue == ReportTemplate.ReportType.IncompletePackets.ToString();

			// Builds the type list from every enum value, skipping types that do not fit the
			// selected report type or the filters already present.
			foreach (ReportTemplate.ReportFilterType type in Enum.GetValues(typeof(ReportTemplate.ReportFilterType)))
			{
				// only Doc Type Field/System Field/Packet Template filters can be added to Packet Log reports
				if (isPacketLogReport && type != ReportTemplate.ReportFilterType.DocTypeField && type != ReportTemplate.ReportFilterType.SystemField && type != ReportTemplate.ReportFilterType.PacketTemplate)
				{
					continue;
				}

				switch (type)
				{
					case ReportTemplate.ReportFilterType.Catalog:
						// Catalog and doc type filters are no longer offered once a doc type field
						// filter or an approval process filter exists.
						if (this.ReportFiltersHaveDocTypeFieldFilter || this.ReportFiltersHaveApprovalProcessFilter)
						{
							continue;
						}
						break;
					case ReportTemplate.ReportFilterType.DocType:
						if (this.ReportFiltersHaveDocTypeFieldFilter || this.ReportFiltersHaveApprovalProcessFilter)
						{
							continue;
						}
						break;
					case ReportTemplate.ReportFilterType.ApprovalProcess:
						// For ACR Reports Only
						if (this.listReportType.SelectedValue != ReportTemplate.ReportType.ApprovalProcessDocuments.ToString() || this.ReportColumnsHaveApprovalProcessColumn)
						{
							continue;
						}
						break;
					case ReportTemplate.ReportFilterType.ApprovalProcessTimeframe:
						// For ACR Reports Only
						if (this.listReportType.SelectedValue != ReportTemplate.ReportType.ApprovalProcessDocuments.ToString())
						{
							continue;
						}
						break;
					case ReportTemplate.ReportFilterType.WorkQueueArrival:
						// For Work Queue Arrival Reports Only
						if (this.listReportType.SelectedValue != ReportTemplate.ReportType.WorkQueueDocuments.ToString())
						{
							continue;
						}
						break;
					case ReportTemplate.ReportFilterType.PacketTemplate:
						// For Packet Log Reports Only
						if (!isPacketLogReport)
						{
							continue;
						}
						break;
				}

				// The item text is localized, while the value is the enum name, which is what the
				// rest of the page compares against.
				listFilterType.Items.Add(new ListItem(type.ToLocalizedString<ReportTemplate.ReportFilterType>(), type.ToString()));
			}

			if (isPacketLogReport)
			{
				// Packet log reports start with the packet template type selected, which is only
				// offered for that report type.
				listFilterType.SelectedValue = ReportTemplate.ReportFilterType.PacketTemplate.ToString();
			}

			// The type can be changed only for a filter that has not been added yet; a null
			// _reportFilter means no filter is being edited, so the list stays enabled.
			listFilterType.Enabled = _reportFilter == null || !_reportFilter.IsAdded;
		}

		protected bool FillFilterCatalogs()
		{
			listFilterCatalogs.Items.Clear();

			CatalogCollection catalogs = new CatalogCollection();
			// Every catalog is a candidate, unlike doc types, which come only from catalogs
			// already chosen in filters.
			catalogs.LoadAll();

			foreach (Catalog catalog in catalogs)
			{
				// Make sure its not already in the list
				if (!this._reportFilter.IsAdded)
				{
					if (this._reportFilters.Find(FindReportFilterByCatalogIdPredicate(catalog.Id.Value)) != null)
					{
						continue;
					}
				}

				// Ok to have the same one in the list if its to be selected
				if (this._reportFilter.IsAdded)
				{
					if (this._reportFilter.CatalogId != catalog.Id.Value)
					{
						if (this._reportFilters.Find(FindReportFilterByCatalogIdPredicate(catalog.Id.Value)) != null)
						{
							continue;
						}
					}
				}

				listFilterCatalogs.Items.Add(new ListItem(catalog.Name, catalog.Id.Value.ToString("N")));
			}

			// Select it if necessary
			if (this._reportFilter.IsAdded)
			{
				// The selection is set only when the catalog survived the filtering above;
				// otherwise the list keeps its default selection.
				ListItem item = listFilterCatalogs.Items.FindByValue(_reportFilter.CatalogId.ToString("N"));
				if (item != null)
				{
					listFilterCatalogs.SelectedValue = _reportFilter.CatalogId.ToString("N");
				}
			}

			// True when at least one catalog can be chosen.
			return listFilterCatalogs.Items.Count > 0;
		}

		protected bool FillFilterDocTypes()
		{
			listFilterDocTypes.Items.Clear();

			// Doc types are drawn only from the catalogs of catalog filters, so with no catalog
			// filter the list stays empty and the method returns false.
			foreach (ReportFilter filter in _reportFilters)
			{
				if (filter.Type == ReportTemplate.ReportFilterType.Catalog)
				{
					DocTypeCollection docTypes = new DocTypeCollection();
					if (docTypes.LoadByCatalogId(filter.CatalogId))
					{
						foreach (DocType docType in docTypes)
						{
							// Make sure its not already in the list
							if (!this._reportFilter.IsAdded)
							{
								if (this._reportFilters.Find(FindReportFilterByDocTypeIdPredicate(docType.Id.Value)) != null)
								{
									continue;
								}
							}

							// Ok to have the same one in the list if its to be selected
							if (this._reportFilter.IsAdded)
							{
								if (this._reportFilter.DocTypeId != docType.Id.Value)
								{
									if (this._reportFilters.Find(FindReportFilterByDocTypeIdPredicate(docType.Id.Value)) != null)
									{
										continue;
									}
								}
							}
							// The item text has the catalog filter's Details, then "::", then the
							// doc type name, so doc types from different catalogs can be told
							// apart.
							listFilterDocTypes.Items.Add(new ListItem(filter.Details + "::" + docType.Name, docType.Id.Value.ToString("N")));
						}
					}
				}

				// Select it if necessary
				if (this._reportFilter.IsAdded)
				{
					ListItem item = listFilterDocTypes.Items.FindByValue(_reportFilter.DocTypeId.ToString("N"));
					if (item != null)
					{
						listFilterDocTypes.SelectedValue = _reportFilter.DocTypeId.ToString("N");
					}
				}
			}

			return listFilterDocTypes.Items.Count > 0;
		}

		protected bool FillFilterDocTypeFields()
		{
			listFilterDocTypeFields.Items.Clear();

			List<Guid> fieldIds = new List<Guid>();
			Dictionary<Guid, string> fieldNames = new Dictionary<Guid, string>();
			// Both the candidate ids and their display names come from
			// GetCommonDocTypeFieldsByFilters, and every returned id is looked up in fieldNames
			// below.
			this.GetCommonDocTypeFieldsByFilters(ref fieldIds, ref fieldNames);

			foreach (Guid fieldId in fieldIds)
			{
				// Make sure its not already in the list
				if (!this._reportFilter.IsAdded)
				{
					if (this._reportFilters.Find(FindReportFilterByDocTypeFieldIdPredicate(fieldId)) != null)
					{
						continue;
					}
				}

				// Ok to have the same one in the list if its to be selected
				if (this._reportFilter.IsAdded)
				{
					if (this._reportFilter.DocTypeFieldId != fieldId)
					{
						if (this._reportFilters.Find(FindReportFilterByDocTypeFieldIdPredicate(fieldId)) != null)
						{
							continue;
						}
					}
				}
				listFilterDocTypeFields.Items.Add(new ListItem(fieldNames[fieldId], fieldId.ToString("N")));
			}

			// Select it if necessary
			if (this._reportFilter.IsAdded)
			{
				// While an added filter is edited, its field cannot be changed, only its matches.
				listFilterDocTypeFields.Enabled = false;
				ListItem item = listFilterDocTypeFields.Items.FindByValue(_reportFilter.DocTypeFieldId.ToString("N"));
				if (item != null)
				{
					listFilterDocTypeFields.SelectedValue = _reportFilter.DocTypeFieldId.ToString("N");
				}
			}
			else
			{
				listFilterDocTypeFields.Enabled = true;
			}

			bool found = listFilterDocTypeFields.Items.Count > 0;
			if (found)
			{
				// The flag is set before the selection handler is called directly with null sender
				// and args, so the handler does its work for the initial selection without a
				// postback; it must accept null arguments.
				isDocTypeFilterLoad = true;
				listFilterDocTypeFields_SelectedIndexChanged(null,null); // Hardcoded Sender/Args
			}
			return found;
		}

		protected bool FillFilterSystemFields()
		{
			listFilterSystemFields.Items.Clear();

			// Candidates are every value of the system field key enum, filtered by the same used
			// or selected rule as the catalogs.
			foreach (ReportTemplate.ReportFilterSystemFieldKeyType key in Enum.GetValues(typeof(ReportTemplate.ReportFilterSystemFieldKeyType)))
			{
				// Make sure its not already in the list
				if (!this._reportFilter.IsAdded)
				{
					if (this._reportFilters.Find(FindReportFilterBySystemFieldKeyPredicate(key)) != null)
					{
						continue;
					}
				}

				// Ok to have the same one in the list if its to be selected
				if (this._reportFilter.IsAdded)
				{
					if (this._reportFilter.SystemFieldKeyEnum != key)
					{
						if (this._reportFilters.Find(FindReportFilterBySystemFieldKeyPredicate(key)) != null)
						{
							continue;
						}
					}
				}
				// The item value is the enum name, which is the same string form as the stored
				// SystemFieldKey used for the selection below.
				listFilterSystemFields.Items.Add(new ListItem(key.ToLocalizedString<ReportTemplate.ReportFilterSystemFieldKeyType>(), key.ToString()));
			}

			// Select it if necessary
			if (this._reportFilter.IsAdded)
			{
				listFilterSystemFields.Enabled = false;
				ListItem item = listFilterSystemFields.Items.FindByValue(_reportFilter.SystemFieldKey);
				if (item != null)
				{
					listFilterSystemFields.SelectedValue = _reportFilter.SystemFieldKey;
				}
			}
			else
			{
				listFilterSystemFields.Enabled = true;
			}

			bool found = listFilterSystemFields.Items.Count > 0;
			if (found)
			{
				// As with doc type fields, the selection handler is called directly with null
				// arguments so it runs for the first item shown.
				listFilterSystemFields_SelectedIndexChanged(null, null);
			}
			return found;
		}

		protected bool FillFilterApprovalProcesses()
		{
			listFilterApprovalProcesses.Items.Clear();

			List<Guid> approvalProcessIds = new List<Guid>();
			Dictionary<Guid, string> approvalProcessNames = new Dictionary<Guid, string>();
			// Candidate approval processes and their names come from
			// GetApprovalProcessesByFilters, and every returned id must have a name in
			// approvalProcessNames.
			this.GetApprovalProcessesByFilters(ref approvalProcessIds, ref approvalProcessNames, false);

			foreach (Guid approvalProcessId in approvalProcessIds)
			{
				// Make sure its not already in the list
				if (!this._reportFilter.IsAdded)
				{
					if (this._reportFilters.Find(FindReportFilterByApprovalProcessIdPredicate(approvalProcessId)) != null)
					{
						continue;
					}
				}

				// Ok to have the same one in the list if its to be selected
				if (this._reportFilter.IsAdded)
				{
					if (this._reportFilter.ApprovalProcessId != approvalProcessId)
					{
						if (this._reportFilters.Find(FindReportFilterByApprovalProcessIdPredicate(approvalProcessId)) != null)
						{
							continue;
						}
					}
				}
				listFilterApprovalProcesses.Items.Add(new ListItem(approvalProcessNames[approvalProcessId], approvalProcessId.ToString("N")));
			}

			// Select it if necessary
			if (this._reportFilter.IsAdded)
			{
				// While an added filter is edited, the approval process is locked, just as the
				// field lists are.
				listFilterApprovalProcesses.Enabled = false;
				ListItem item = listFilterApprovalProcesses.Items.FindByValue(_reportFilter.ApprovalProcessId.ToString("N"));
				if (item != null)
				{
					listFilterApprovalProcesses.SelectedValue = _reportFilter.ApprovalProcessId.ToString("N");
				}
			}
			else
			{
				listFilterApprovalProcesses.Enabled = true;
			}

			bool found = listFilterApprovalProcesses.Items.Count > 0;
			if (found)
			{
				// Runs the selection handler for the initial item, and the result tells the caller
				// whether any approval process can be chosen.
				listFilterApprovalProcesses_SelectedIndexChanged(null, null);
			}
			return found;
		}
		#endregion
	}
}
