/*
 * Maintains the list of output columns for a report template and the editor used to add a new one.
 * LoadOutputColumns reads the template's columns into _reportColumns, and every later edit changes
 * that in-memory collection and rebinds the paged grid through BindOutputColumns, with nothing
 * written back to the store here. Header text typed into the grid lives only in its text boxes
 * until SaveColumnHeaderText copies it into _reportColumns, so each handler that rebuilds or
 * rebinds the collection calls it first. The new-column editor works on _reportColumn: choosing a
 * type clears its keys and fills the matching field list, and for approval-process reports
 * choosing a field also rebuilds the stage list.
 */
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using Dravobex.ContentCentral.BusinessObjects;
using Infragistics.WebUI.WebDataInput;

namespace Dravobex.ContentCentral.WebUI.Admin
{
	public partial class AdminReportTemplateDetails : AdminBasePage
	{
		//***************************************************************************************************************
		protected void FillOutputColumnApprovalProcessStages ()
		{
			// Cleared first because this runs again each time a report-type field is picked, and
			// items would otherwise pile up from earlier picks.
			this.listOutputColumnApprovalProcessStage.Items.Clear ();
			{
				// Only add the approval process stages if this is a report column for an
				//  approval process report.
				if (_reportColumn.ReportType == ReportTemplate.ReportType.ApprovalProcessDocuments
					&& _reportColumn.TypeEnum == ReportTemplate.ReportColumnType.ReportType)
				{
					// ReportTypeKey must hold the name of a member of this enum, since Enum.Parse
					// throws on null or on an unknown name.
					ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType rcrt = (ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType)System.Enum.Parse (typeof (ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType), _reportColumn.ReportTypeKey);

					// Now we can actually find the approval process and start adding
					//  the stages to the combo
					List<Guid> approvalProcessIds = new System.Collections.Generic.List<Guid>();
					Dictionary<Guid,string> approvalProcessVersionDescriptions = new Dictionary<Guid, string>();
					// What the stage list offers depends on how many approval process ids come
					// back: none, one, or several.
					GetApprovalProcessesByFilters (ref approvalProcessIds, ref approvalProcessVersionDescriptions, true);

					// When no process matches, nothing is added and the panel is hidden at the
					// end.
					if (approvalProcessIds.Count >= 1)
					{
						// With several processes the stage names differ between them, so only
						// numbered "Stage n" entries are offered, up to the largest stage count
						// found.
						if (approvalProcessIds.Count > 1)
						{
							// Since we are using multiple approval processes we need to
							//  show all of the approval process stages
							switch (rcrt)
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
								{
									// Show one less row than there are approval process stages since the
									//  report column being approved does not have a position set.
									for (int i = 2; i <= this.HighestStageCountOnApprovalProcesses; i++)
									{
										// For approval types the entries run from 2 to the highest
										// stage count, so with 4 stages you get Stage 2, 3 and 4,
										// each valued with its number. The property is read on
										// every loop test, and each read repeats the process
										// lookup and loads.
										this.listOutputColumnApprovalProcessStage.Items.Add (new ListItem (GetLocalResourceObject ("SR_Stage").ToString() + " " + i.ToString (), i.ToString ()));
									} // for
									break;
								} // case

								case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.FirstRejectionToStage:
								case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestRejectionToStage:
								case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestRejectionToStageMultiple:
								case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.FirstRejectionToStage_User:
								case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestRejectionToStage_User:
								case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestRejectionToStageMultiple_User:
								case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.FirstRejectionToStage_Notes:
								case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestRejectionToStage_Notes:
								case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestRejectionToStageMultiple_Notes:
								{
									// Show one less row than there are approval process stages since the
									//  report column being approved does not have a position set.
									for (int i = 1; i < this.HighestStageCountOnApprovalProcesses; i++)
									{
										// For rejection types the entries run from 1 to one below
										// the highest count, so with 4 stages you get Stage 1, 2
										// and 3.
										this.listOutputColumnApprovalProcessStage.Items.Add (new ListItem (GetLocalResourceObject ("SR_Stage").ToString() + " " + i.ToString (), i.ToString ()));
									} // for
									break;
								} // case

								// Any other report-type key adds no entries, which leaves the
								// panel hidden.
								default: break;
							} // switch
						} // if various approval processes
						else
						{
							// Since we are using one (1) approval process we only need to
							//  show the approval process stages that that approval uses
							ApprovalProcess ap = new ApprovalProcess();
							// If the process can't be loaded, no entries are added.
							if (ap.LoadByPrimaryKey (approvalProcessIds[0]))
							{
								// The sort must be set on the query before Load so that members,
								// and therefore the list entries, come in stage order.
								ap.ApprovalProcessMemberCollectionByApprovalProcessId.Query.OrderBy (ap.ApprovalProcessMemberCollectionByApprovalProcessId.Query.Position.Ascending);
								ap.ApprovalProcessMemberCollectionByApprovalProcessId.Query.Load ();
								foreach (ApprovalProcessMember apm in ap.ApprovalProcessMemberCollectionByApprovalProcessId)
								{
									switch (rcrt)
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
										{
											// Position is nullable; a null Position compares as
											// false and the member is skipped. Only stage 2 and
											// above can be a target for approvals.
											if ((apm.Position > 1) == true)
											{
												// Shown as "position: member name", with the
												// position number as the value.
												this.listOutputColumnApprovalProcessStage.Items.Add (new ListItem (apm.Position + ": " + apm.MemberName, apm.Position.Value.ToString ()));
											}
											break;
										} // case

										case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.FirstRejectionToStage:
										case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestRejectionToStage:
										case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestRejectionToStageMultiple:
										case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.FirstRejectionToStage_User:
										case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestRejectionToStage_User:
										case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestRejectionToStageMultiple_User:
										case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.FirstRejectionToStage_Notes:
										case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestRejectionToStage_Notes:
										case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestRejectionToStageMultiple_Notes:
										{
											// Rejection targets exclude the last position; with 4
											// members at positions 1 to 4 the entries are 1, 2 and
											// 3. This relies on positions matching the member
											// count.
											if ((apm.Position < ap.ApprovalProcessMemberCollectionByApprovalProcessId.Count) == true)
											{
												this.listOutputColumnApprovalProcessStage.Items.Add (new ListItem (apm.Position + ": " + apm.MemberName, apm.Position.Value.ToString ()));
											}
											break;
										} // case

										default: break;
									} // switch
								} // foreach approval process member
							} // if we could read the approval process being shown
						} // if only using one approval process
					}
				} // if report column is for an approval process
			}
			// Visibility follows whatever was added, so every path that adds nothing hides the
			// panel.
			this.panelOutputColumnApprovalProcessStage.Visible = this.listOutputColumnApprovalProcessStage.Items.Count > 0;
		} // FillOutputColumnApprovalProcessStages

		//***************************************************************************************************************
		protected void LoadOutputColumns ()
		{
			_reportColumns = new ReportColumnCollection();
			// Reloads from the store for the current template, replacing any unsaved reordering,
			// deletions or header edits held in _reportColumns.
			_reportColumns.LoadByReportTemplateId (_report.Id.Value);
			foreach (ReportColumn rc in _reportColumns)
			{
				// Each column is stamped with the template's report type, because the stage list
				// and ReportColumnsHaveApprovalProcessColumn test rc.ReportType.
				rc.ReportType = _report.TypeEnum.Value;
			} // foreach output column
			BindOutputColumns ();
		} // LoadOutputColumns

		//***************************************************************************************************************
		protected void BindOutputColumns ()
		{
			// The stored page number and the column count go through the grid's
			// SetPageFromSession, and its result is written back under the same session key, which
			// Session.Add replaces.
			this.Session.Add (session_reportColumnsPageNo, this.gvOutputColumns.SetPageFromSession (this.Session[session_reportColumnsPageNo], _reportColumns.Count));
			// Keying rows by Id lets RowCommand find the clicked column's Guid through DataKeys.
			this.gvOutputColumns.DataKeyNames = new string[ ] { "Id" };
			this.gvOutputColumns.DataSource = _reportColumns;
			this.gvOutputColumns.DataBind (_reportColumns.Count);
		} // BindOutputColumns

		//***************************************************************************************************************
		protected void SaveColumnHeaderText ()
		{
			foreach (GridViewRow dr in this.gvOutputColumns.Rows)
			{
				// Grid rows are numbered per page, so the page offset is added to reach the
				// collection index; for example, row 3 on page index 1 with page size 10 is item
				// 13.
				int rowIndex = dr.RowIndex + (this.gvOutputColumns.PageIndex * this.gvOutputColumns.PageSize);
				TextBox tbHeader = dr.FindControl ("colHeaderText") as TextBox;
				if (tbHeader != null)
				{
					// Stored trimmed; RowDataBound fills the text boxes again from this value when
					// the grid is rebound.
					_reportColumns[rowIndex].HeaderText = tbHeader.Text.Trim ();
				}
			}
			// Rebinds so the grid reflects the collection after the copy.
			BindOutputColumns ();
		} // SaveColumnHeaderText

		//***************************************************************************************************************
		protected int HighestStageCountOnApprovalProcesses
		{
			// Returns the largest member count over all approval processes matching the filters,
			// for example 5 for processes with 3 and 5 members, or 0 when none match or none load.
			// Each read repeats the lookup and loads every process.
			get
			{
				List<Guid> approvalProcessIds = new System.Collections.Generic.List<Guid>();
				Dictionary<Guid,string> approvalProcessVersionDescriptions = new Dictionary<Guid, string>();
				GetApprovalProcessesByFilters (ref approvalProcessIds, ref approvalProcessVersionDescriptions, true);

				int highestStageCount = 0;
				foreach (Guid approvalProcessId in approvalProcessIds)
				{
					ApprovalProcess ap = new ApprovalProcess();
					if (ap.LoadByPrimaryKey (approvalProcessId))
					{
						// A process's member count is taken as its number of stages.
						if (ap.ApprovalProcessMemberCollectionByApprovalProcessId.Count > highestStageCount)
						{
							highestStageCount = ap.ApprovalProcessMemberCollectionByApprovalProcessId.Count;
						}
					} // if we could read the approval process
				}
				return highestStageCount;
			} // get
		} // property HighestStageCountOnApprovalProcesses

		//***************************************************************************************************************
		protected void gvOutputColumns_RowDataBound(object sender, GridViewRowEventArgs e)
		{
			// Header, footer and pager rows have no column behind them.
			if (e.Row.RowType != DataControlRowType.DataRow)
			{
				return;
			} // if not data row
			
			// Converts the per-page row index to the collection index, as in SaveColumnHeaderText.
			int rowIndex = e.Row.RowIndex + (gvOutputColumns.PageIndex * gvOutputColumns.PageSize);

			// The type column is located by its localized header text, so that resource and the
			// grid column header must stay the same.
			int typeEnumColIndex = gvOutputColumns.GetColumnIndexByHeaderText (GetLocalResourceObject ("bfTypeEnumResource1.HeaderText").ToString ());
			// The cell holds the enum name, which is parsed and then shown in localized form; text
			// that isn't a member name makes Enum.Parse throw.
			ReportTemplate.ReportColumnType type = (ReportTemplate.ReportColumnType)System.Enum.Parse (typeof (ReportTemplate.ReportColumnType), e.Row.Cells[typeEnumColIndex].Text);
			e.Row.Cells[typeEnumColIndex].Text = type.ToLocalizedString<ReportTemplate.ReportColumnType>();

			ImageButton moveUpButton = e.Row.FindControl ("ibMoveItemUp") as ImageButton;
			// The argument is the per-page index, because RowCommand indexes DataKeys with it, and
			// DataKeys only covers the current page.
			moveUpButton.CommandArgument = e.Row.RowIndex.ToString ();
			// Move up is hidden on the first row, on ReportTypeRequired rows, and on the row just
			// below one, so nothing can be moved above a required column.
			if (rowIndex == 0)
			{
				moveUpButton.Visible = false;
			}
			else if (_reportColumns[rowIndex].TypeEnum == ReportTemplate.ReportColumnType.ReportTypeRequired)
			{
				moveUpButton.Visible = false;
			}
			else if (rowIndex > 0 && _reportColumns[rowIndex-1].TypeEnum == ReportTemplate.ReportColumnType.ReportTypeRequired)
			{
				moveUpButton.Visible = false;
			}

			ImageButton moveDownButton = e.Row.FindControl ("ibMoveItemDown") as ImageButton;
			moveDownButton.CommandArgument = e.Row.RowIndex.ToString ();
			// Move down is hidden on the last row and on ReportTypeRequired rows; together with
			// the rule above, a required column cannot be moved by its own buttons.
			if (rowIndex == _reportColumns.Count - 1)
			{
				moveDownButton.Visible = false;
			}
			else if (_reportColumns[rowIndex].TypeEnum == ReportTemplate.ReportColumnType.ReportTypeRequired)
			{
				moveDownButton.Visible = false;
			}

			// If the row contains the Search Results or the Signature
			//  then we should not show the delete button for the row
			ImageButton deleteButton = e.Row.FindControl ("uxDelete") as ImageButton;
			deleteButton.CommandArgument = e.Row.RowIndex.ToString ();
			// ReportTypeRequired and Segment columns can't be deleted from the grid.
			if (_reportColumns[rowIndex].TypeEnum == ReportTemplate.ReportColumnType.ReportTypeRequired
				|| _reportColumns[rowIndex].TypeEnum == ReportTemplate.ReportColumnType.Segment)
			{
				deleteButton.Visible = false;
			}

			TextBox tbHeader = e.Row.FindControl ("colHeaderText") as TextBox;
			// Only a stored, non-empty header replaces the text box content, so blank headers keep
			// whatever the text box already holds.
			if (tbHeader != null && !string.IsNullOrEmpty (_reportColumns[rowIndex].HeaderText))
			{
				tbHeader.Text = _reportColumns[rowIndex].HeaderText;
			}
		} // gvOutputColumns_RowDataBound

		//***************************************************************************************************************
		protected void gvOutputColumns_RowCommand(object sender, GridViewCommandEventArgs e)
		{
			int index = 0;
			// Commands whose argument is not an integer are ignored.
			if (!int.TryParse (e.CommandArgument.ToString (), out index))
			{
				return;
			} // if argument is not the index value
			// The clicked column is matched by Id rather than by position while the collection is
			// rebuilt.
			Guid reportColumnId = (Guid)gvOutputColumns.DataKeys[index].Value;
			// We need to ensure we get the right row based on the index value
			int rowIndex = index + (this.gvOutputColumns.PageIndex * this.gvOutputColumns.PageSize);
			// Lower-cased so the command names match in any letter case.
			switch (e.CommandName.ToLowerInvariant ())
			{
				case "up":
				{
					// Edited headers are copied in before the collection is rebuilt and rebound,
					// or the typed text would be lost.
					this.SaveColumnHeaderText ();
					ReportColumnCollection rcc = new ReportColumnCollection ();
					ReportColumn prevReport = null;
					int foundId = -1;
					// Each item is held back by one step in prevReport; on reaching the target,
					// the target is added first and the held item after it, swapping the two. With
					// A, B, C and C moved up: A is held, B adds A, then C adds C and B, giving A,
					// C, B.
					foreach (ReportColumn report in _reportColumns)
					{
						foundId++;
						if (report.Id.Value == reportColumnId)
						{
							rcc.AttachEntity (report);
							if (prevReport != null)
							{
								rcc.AttachEntity (prevReport);
							} // if we need to add the previous report
							prevReport = null;
						} // if we want to move the current report up
						else
						{
							if (prevReport != null)
							{
								rcc.AttachEntity (prevReport);
							} // if we need to add the previous report
							prevReport = report;
						} // if this is not the report we want to move up
					} // foreach report
					// We have to add the last item if there was no item after the item we wanted to move up!
					if (prevReport != null)
					{
						// Adds the item still held when the loop ends.
						rcc.AttachEntity (prevReport);
					} // if we need to add the previous report
					// Only the in-memory list changes; nothing is saved here.
					_reportColumns = rcc;
					BindOutputColumns ();
					break;
				} // case up

				case "down":
				{
					this.SaveColumnHeaderText ();
					ReportColumnCollection rcc = new ReportColumnCollection ();
					ReportColumn moveDown = null;
					int foundId = -1;
					// The target is held in moveDown and added right after the next item, swapping
					// the two. With A, B, C and A moved down: A is held, B adds B then A, and C
					// adds C, giving B, A, C.
					foreach (ReportColumn report in _reportColumns)
					{
						foundId++;
						if (report.Id.Value == reportColumnId)
						{
							moveDown = report;
						} // if we want to move the current report down
						else
						{
							rcc.AttachEntity (report);
							if (moveDown != null)
							{
								rcc.AttachEntity (moveDown);
								moveDown = null;
							} // if we need to add the previous report
						} // if this is not the report we want to move down
					} // foreach report
					_reportColumns = rcc;
					BindOutputColumns ();
					break;
				} // case down

				case "deleterow":
				{
					this.SaveColumnHeaderText ();
					ReportColumnCollection rcc = new ReportColumnCollection ();
					// Rebuilds the collection with every column except the one whose Id matches.
					foreach (ReportColumn searchResults in _reportColumns)
					{
						if (searchResults.Id.Value != reportColumnId)
						{
							rcc.AttachEntity (searchResults);
						}
					}
					_reportColumns = rcc;
					BindOutputColumns ();
					this.BindFilters (); // sometimes the report filter can use this column. make sure to load it so that we aren't left with an invalid filter
					break;
				} // case delete row
			}
		} // gvOutputColumns_RowCommand

		//***************************************************************************************************************
		protected void gvOutputColumns_PageIndexChanging(object sender, GridViewPageEventArgs e)
		{
			// Headers from the page being left are saved before the grid shows another page.
			this.SaveColumnHeaderText ();
			// The new page index is stored in the session; BindOutputColumns reads it back through
			// SetPageFromSession.
			this.Session.Add (session_reportColumnsPageNo, e.NewPageIndex);
			this.BindOutputColumns ();
		} // gvOutputColumns_PageIndexChanging

		//***************************************************************************************************************
		protected void listOutputColumnType_SelectedIndexChanged (object sender, EventArgs e)
		{
			// Changing the type clears every type-specific key, so the column keeps no field,
			// stage or key from an earlier type.
			this._reportColumn.Type = this.listOutputColumnType.SelectedValue;
			this._reportColumn.ReportType = _report.TypeEnum.Value;
			this._reportColumn.DocTypeFieldId = null;
			this._reportColumn.ApprovalProcessStage = null;
			this._reportColumn.ReportTypeKey = null;
			this._reportColumn.SegmentTypeKey = null;
			this._reportColumn.SystemFieldTypeKey = null;
			this.ResetPanelOutputColumns ();

			// Only these three types have their own view; any other type leaves the active view
			// unchanged.
			switch ((ReportTemplate.ReportColumnType)Enum.Parse (typeof (ReportTemplate.ReportColumnType), this.listOutputColumnType.SelectedValue))
			{
				case ReportTemplate.ReportColumnType.ReportType:
				{
					// The fill methods return false when there is nothing to offer; the error is
					// shown but the view is still switched to.
					if (!this.FillOutputColumnReportTypeFields ())
					{
						ShowOutputColumnError (GetLocalResourceObject ("SR_NoAvailableReportTypeFieldsForOutputColumns").ToString ());
					}
					this.mvOutputColumn.SetActiveView (this.viewOutputColumnReportType);

					break;
				} // case

				case ReportTemplate.ReportColumnType.SystemField:
				{
					if (!this.FillOutputColumnSystemFields ())
					{
						ShowOutputColumnError (GetLocalResourceObject ("SR_NoAvailableSystemFieldsForOutputColumns").ToString ());
					}
					this.mvOutputColumn.SetActiveView (this.viewOutputColumnSystemFields);

					break;
				} // case

				case ReportTemplate.ReportColumnType.DocTypeField:
				{
					if (!this.FillOutputColumnDocTypeFields ())
					{
						ShowOutputColumnError (GetLocalResourceObject ("SR_NoAvailableDocTypeFieldsForOutputColumns").ToString ());
					}
					this.mvOutputColumn.SetActiveView (this.viewOutputColumnDocTypeFields);
					break;
				} // case
			} // switch
		} // listOutputColumnType_SelectedIndexChanged

		//***************************************************************************************************************
		protected void listOutputColumnDocTypeFields_SelectedIndexChanged (object sender, EventArgs e)
		{
			// Only applies when the column being edited is a document-type field column.
			if (this._reportColumn.TypeEnum == ReportTemplate.ReportColumnType.DocTypeField)
			{
				Guid docTypeFieldId = Guid.Empty;
				try
				{
					// Values starting with the like-named prefix are not single field Guids, so
					// they are not parsed and DocTypeFieldId keeps its previous value.
					if (!this.listOutputColumnDocTypeFields.SelectedValue.StartsWith (outputColumnLikeNamedFieldPrefix))
					{
						docTypeFieldId = new Guid (this.listOutputColumnDocTypeFields.SelectedValue);
					}
				}
				catch
				{
					// A value that isn't a valid Guid makes the Guid constructor throw; it is
					// treated as no selection.
					docTypeFieldId = Guid.Empty;
				}
				DocTypeField docTypeField = new DocTypeField ();
				// The id is set only when a field with that Guid actually loads.
				if (docTypeFieldId != Guid.Empty && docTypeField.LoadByPrimaryKey (docTypeFieldId))
				{
					this._reportColumn.DocTypeFieldId = docTypeField.Id.Value;
				}
			}
		} // listOutputColumnDocTypeFields_SelectedIndexChanged

		//***************************************************************************************************************
		protected void listOutputColumnSystemFields_SelectedIndexChanged (object sender, EventArgs e)
		{
			if (this._reportColumn.TypeEnum == ReportTemplate.ReportColumnType.SystemField)
			{
				// The selected value is stored as the system field key string.
				this._reportColumn.SystemFieldTypeKey = this.listOutputColumnSystemFields.SelectedValue;
			}
		} // listOutputColumnSystemFields_SelectedIndexChanged
		
		//***************************************************************************************************************
		protected void listOutputColumnReportTypeFields_SelectedIndexChanged (object sender, EventArgs e)
		{
			if (this._reportColumn.TypeEnum == ReportTemplate.ReportColumnType.ReportType)
			{
				// The key is stored before the stages are refilled, because
				// FillOutputColumnApprovalProcessStages parses ReportTypeKey.
				this._reportColumn.ReportTypeKey = this.listOutputColumnReportTypeFields.SelectedValue;
			}

			if (this._reportColumn.ReportType == ReportTemplate.ReportType.ApprovalProcessDocuments)
			{
				// The stage choices depend on the chosen key, approval or rejection, so they are
				// rebuilt on each selection.
				this.FillOutputColumnApprovalProcessStages ();
			}
		} // listOutputColumnReportTypeFields_SelectedIndexChanged
		
		//***************************************************************************************************************
		protected bool ReportColumnsHaveDocTypeFieldColumn
		{
			get
			{
				// Returns true at the first document-type field column; an empty collection gives
				// false.
				foreach (ReportColumn rc in _reportColumns)
				{
					if (rc.TypeEnum == ReportTemplate.ReportColumnType.DocTypeField)
					{
						return true;
					}
				} // foreach column
				return false;
			} // get
		} // ReportColumnsHaveDocTypeFieldColumn
		
		//***************************************************************************************************************
		protected bool ReportColumnsHaveApprovalProcessColumn
		{
			get
			{
				foreach (ReportColumn rc in _reportColumns)
				{
					// Relies on ReportType having been stamped on each column, which
					// LoadOutputColumns does.
					if (rc.TypeEnum == ReportTemplate.ReportColumnType.ReportType
						&& rc.ReportType == ReportTemplate.ReportType.ApprovalProcessDocuments)
					{
						return true;
					}
				} // foreach column
				return false;
			} // get
		} // ReportColumnsHaveApprovalProcessColumn
		
		//***************************************************************************************************************
		protected void ibAddOutputColumn_Click (object sender, ButtonEventArgs e)
		{
			// Grid headers are saved first, because showing the editor changes the page and the
			// grid is rebound later.
			this.SaveColumnHeaderText ();
			this.ResetPanelOutputColumns ();

			// The new column starts blank; the type handler fills in its type and report type.
			_reportColumn = new ReportColumn ();

			FillOutputColumnTypes ();
			// Called directly to set up the editor for the preselected type; the handler ignores
			// sender and e, but reads listOutputColumnType, so FillOutputColumnTypes has to run
			// first.
			listOutputColumnType_SelectedIndexChanged (null, null);

			// Switches the main view to the output column editor.
			this.mvMain.SetActiveView (this.viewOutput);
			
			// We need to track the scroll bar position now
			this.Session.Add (Session_ScrollY, this.scrollY.Value);
		} // ibAddOutputColumn_Click
	}
}
