/*
 * Edits one approval process group of the document type whose id `_editDocTypeId` holds, creating
 * the group when the query string has no id and loading it by that id otherwise. On the first
 * request it fills the header labels, the option checkboxes and two lists of ProcessMember
 * snapshots: the processes already in the group and the doc type's remaining processes. Those
 * lists ride across postbacks in ViewState, while ticks made on the paged grid of available
 * processes are kept in a Session dictionary keyed by process id. Adding and removing only move
 * entries between the two lists; the database is written only by Apply, which saves the group,
 * reconciles its member rows with the list and redirects.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;
using Dravobex.ContentCentral.WebUI.Controls;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.WebUI.Admin
{
	public partial class AdminDocTypeApprovalProcessGroupDetails : DocTypeAdminForAnyCatalogBasePage
	{
		#region Private Members

		/// <summary>
		/// Session key for ProcessState; it is dropped on a first request and whenever the add view
		/// is opened, so ticks never carry over between add rounds.
		/// </summary>
		private const string Session_ProcessState = "Session_ProcessState";
		/// <summary>
		/// ViewState keys for the two lists; ProcessMember is marked Serializable so the lists can
		/// be stored there.
		/// </summary>
		private const string VS_ApprovalProcessGroupMembers = "VS_ApprovalProcessGroupMembers";
		private const string VS_ApprovalProcessesAvailable = "VS_ApprovalProcessesAvailable";

		/// <summary>
		/// Rebuilt on every request in OnLoad, by AddNew or by loading from the query string id, so
		/// event handlers always work on a freshly loaded entity.
		/// </summary>
		ApprovalProcessGroup editProcessGroup = new ApprovalProcessGroup();
		/// <summary>
		/// True only when the query string has no id; recomputed on each request.
		/// </summary>
		bool isNew;

		/// <summary>
		/// Working set of group members, kept sorted by name; gvGroupMembers_RowCommand uses its
		/// command argument as an index into this list.
		/// </summary>
		List<ProcessMember> ApprovalProcessGroupMembers = new List<ProcessMember>();
		/// <summary>
		/// Processes of the doc type not in ApprovalProcessGroupMembers; an id should sit in only
		/// one of the two lists.
		/// </summary>
		List<ProcessMember> ApprovalProcessesAvailable = new List<ProcessMember>();
		/// <summary>
		/// Process id to checkbox state on gvAvailableProcesses; holds entries only for rows on
		/// pages that were read by UpdateProcessState.
		/// </summary>
		Dictionary< Guid, bool > ProcessState = new Dictionary< Guid, bool >();

		/// <summary>
		/// Snapshot of an approval process (id, name, flags) that can live in ViewState instead of
		/// entity objects.
		/// </summary>
		[Serializable]
		private class ProcessMember : IEquatable< ProcessMember >
		{
			public ProcessMember() { }
			public ProcessMember( Guid approvalProcessId, string name, bool enabled, bool enableDeadlines )
			{
				ApprovalProcessId = approvalProcessId;
				Name = name;
				Enabled = enabled;
				EnableDeadlines = enableDeadlines;
			}

			private Guid _ApprovalProcessId = Guid.Empty;
			public Guid ApprovalProcessId
			{
				get { return _ApprovalProcessId; }
				set { _ApprovalProcessId = value; }
			}

			private String _Name = string.Empty;
			public string Name
			{
				get { return _Name; }
				set { _Name = value; }
			}

			private bool _Enabled;
			public bool Enabled
			{
				get { return _Enabled; }
				set { _Enabled = value; }
			}
			/// <summary>
			/// Localized yes/no text; BindGrid binds a column to this property rather than to the
			/// bool.
			/// </summary>
			public string EnabledText
			{
				get { return _Enabled ? LocalizedResources.SR_Yes : LocalizedResources.SR_No; }
			}

			private bool _EnableDeadlines;
			public bool EnableDeadlines
			{
				get { return _EnableDeadlines; }
				set { _EnableDeadlines = value; }
			}
			public string EnableDeadlinesText
			{
				get { return _EnableDeadlines ? LocalizedResources.SR_Yes : LocalizedResources.SR_No; }
			}

			/// <summary>
			/// Equality looks only at the process id, so List.Remove finds a member by id even when
			/// name or flags differ.
			/// </summary>
			public bool Equals( ProcessMember other )
			{
				if ( this.ApprovalProcessId == other.ApprovalProcessId )
					return true;
				else
					return false;
			}
		}
		/// <summary>
		/// Orders by Name with string.CompareTo, which is culture-sensitive; both lists are
		/// re-sorted with it after each move.
		/// </summary>
		private class ProcessMemberByNameComparer : IComparer<ProcessMember>
		{
			public int Compare( ProcessMember x, ProcessMember y )
			{
				return x.Name.CompareTo( y.Name );
			}
		}
		/// <summary>
		/// Builds a match-by-id predicate for List.Find, which returns null when no entry matches,
		/// so "== null" below means "not in the list".
		/// </summary>
		private static Predicate< ProcessMember > FindByApprovalProcessIdPredicate( Guid approvalProcessId )
		{
			return delegate( ProcessMember processMember )
			{
				return processMember.ApprovalProcessId == approvalProcessId;
			};
		}

		#endregion

		/// <summary>
		/// Without a doc type id the page has nothing to edit; Response.Redirect(string) ends the
		/// response, so OnLoad does not run.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			//-----------------------------
			// Ensure that an Edit DocType 
			// id was provided
			//-----------------------------
			if ( _editDocTypeId == Guid.Empty )
			{
				// The override further down is empty, so this call clears nothing on this page.
				RemoveSessionParms();
				this.Response.Redirect( "~/Admin/Catalogs/AdminDocTypes.aspx" );
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			
			//---------------------
			// Get item being edited
			//---------------------
			if ( this.Request.QueryString[ "id" ] == null )
			{
				// A new group gets a new entity on every request, postbacks included, until Apply
				// saves it.
				editProcessGroup.AddNew();
				isNew = true;
			}
			else if ( !editProcessGroup.LoadByPrimaryKey( new Guid( this.Request.QueryString[ "id" ] ) ) )
			{
				// An id that matches no group sends the user back to the process list; a malformed
				// id makes the Guid constructor throw FormatException first.
				RemoveSessionParms();
				this.Response.Redirect( "~/Admin/Catalogs/AdminDocTypeApprovalProcesses.aspx" );
			}

			if ( this.IsPostBack )
			{
				// Postbacks restore the tick dictionary and both lists, since the fields above
				// start empty on each request.
				if ( this.Session[ Session_ProcessState ] != null )
				{
					this.ProcessState = ( Dictionary< Guid, bool > ) this.Session[ Session_ProcessState ];
				}

				if ( this.ViewState[ VS_ApprovalProcessGroupMembers ] != null )
				{
                    this.ApprovalProcessGroupMembers = this.ViewState[VS_ApprovalProcessGroupMembers] as List<ProcessMember>;
				}

				if ( this.ViewState[ VS_ApprovalProcessesAvailable ] != null )
				{
                    this.ApprovalProcessesAvailable = this.ViewState[VS_ApprovalProcessesAvailable] as List<ProcessMember>;
				}
			}
			else
			{
				// A first request discards ticks and members left by an earlier visit to this page
				// in the same session.
				this.Session.Remove( Session_ProcessState );
				this.ViewState.Remove( VS_ApprovalProcessGroupMembers );

				//-----------------------------
				// Add Catalog Name, Catalog Description, DocType and DocType Description
				//-----------------------------
				DocType docType = new DocType();
				// The doc type supplies the header labels for both it and its catalog.
				docType.LoadByPrimaryKey(_editDocTypeId);

				this.labelCatalogName.Text = docType.UpToCatalogByCatalogId.Name;
				if (!string.IsNullOrEmpty(docType.UpToCatalogByCatalogId.Description))
				{
					this.labelCatalogDescription.Text = docType.UpToCatalogByCatalogId.Description;
				}
				else
				{
					// Empty descriptions hide their whole table row rather than showing a blank
					// label.
					this.trCatalogDescription.Visible = false;
				}

				this.labelDocType.Text = docType.Name;
				if (!string.IsNullOrEmpty(docType.Description))
				{
					this.labelDocTypeDescription.Text = docType.Description;
				}
				else
				{
					this.trDocTypeDescription.Visible = false;
				}

				//-----------------------------
				// Add Group Name & Group Description
				//-----------------------------
				if ( !isNew )
				{
					// The nullable flag columns are read through .Value into the checkboxes.
					textGroupName.Text = editProcessGroup.Name;
					textGroupDescription.Text = editProcessGroup.Description;
					cbAssignToDocument.Checked = editProcessGroup.AssignToDocument.Value;
					cbAutoStartOnCapture.Checked = editProcessGroup.EnableAutoStartOnCapture.Value;
					cbAutoStartOnUpdate.Checked = editProcessGroup.EnableAutoStartOnUpdate.Value;
					cbHideAfterRelatedAssignment.Checked = editProcessGroup.HideAfterRelatedAssignment.Value;
					cbRequireAssignment.Checked = editProcessGroup.RequireAssignment.Value;

					//-----------------------------
					// Load Existing Process Members
					//-----------------------------
					LoadProcessMembers();
				}
				else
				{
					cbAssignToDocument.Checked = false;
					cbAutoStartOnCapture.Checked = false;
					cbAutoStartOnUpdate.Checked = false;
					cbHideAfterRelatedAssignment.Checked = false;
					cbRequireAssignment.Checked = false;
				}

				// Must follow LoadProcessMembers, because it excludes current members; for a new
				// group the member list is empty, so every process of the doc type is available.
				CreateProcessesAvailable();
			}

			// Hidden on each load; ibApply runs after OnLoad and shows it again when validation
			// fails.
			this.panelError.Visible = false;
			// Follows the checkbox's posted value, so the assignment sub-options appear or hide on
			// each round trip.
			this.panelAssignmentOptions.Visible = cbAssignToDocument.Checked;

			// On postbacks the members grid keeps its rows from its own state; handlers rebind it
			// only after the list changes.
			if ( !this.IsPostBack )
			{
				BindGrid( gvGroupMembers, ApprovalProcessGroupMembers );
			}
		}

		#region Private Methods

		/// <summary>
		/// Keeps the doc type's processes whose id is not already a member, in load order; if
		/// LoadByDocType returns false the list stays empty. StateBag.Add replaces any earlier
		/// value.
		/// </summary>
		private void CreateProcessesAvailable()
		{
			ApprovalProcessesAvailable.Clear();

			ApprovalProcessCollection collApprovalProcesses = new ApprovalProcessCollection();
			if ( collApprovalProcesses.LoadByDocType( _editDocTypeId ) )
			{
				foreach ( ApprovalProcess approvalProcess in collApprovalProcesses )
				{
					if ( ApprovalProcessGroupMembers.Find( FindByApprovalProcessIdPredicate( approvalProcess.Id.Value ) ) == null )
					{
						ApprovalProcessesAvailable.Add( new ProcessMember( approvalProcess.Id.Value, approvalProcess.Name, approvalProcess.Enabled.Value, approvalProcess.EnableDeadlines.Value ) );
					}
				}
			}

			ViewState.Add( VS_ApprovalProcessesAvailable, ApprovalProcessesAvailable );
		}
		
		/// <summary>
		/// Turns the group's member rows into snapshots, reading name and flags through each row's
		/// related process, then sorts by name and stores the list in ViewState.
		/// </summary>
		private void LoadProcessMembers()
		{
			foreach ( ApprovalProcessGroupMember processGroupMember in editProcessGroup.ApprovalProcessGroupMemberCollectionByApprovalProcessGroupId )
			{
				ProcessMember processMember = new ProcessMember( processGroupMember.ApprovalProcessId.Value, processGroupMember.UpToApprovalProcessByApprovalProcessId.Name, processGroupMember.UpToApprovalProcessByApprovalProcessId.Enabled.Value, processGroupMember.UpToApprovalProcessByApprovalProcessId.EnableDeadlines.Value );
				ApprovalProcessGroupMembers.Add( processMember );
			}
			
			ApprovalProcessGroupMembers.Sort( new ProcessMemberByNameComparer() );

			ViewState.Add( VS_ApprovalProcessGroupMembers, ApprovalProcessGroupMembers );
		}

		/// <summary>
		/// Columns are added once per grid; a DataKeyNames already containing ApprovalProcessId
		/// marks the grid as set up, and it is assigned last below. Column order: hidden id, name,
		/// enabled, uses deadlines.
		/// </summary>
		private void BindGrid( GridViewWithPageInfo gv, List<ProcessMember> processMembers )
		{
			if ( Array.IndexOf( gv.DataKeyNames, "ApprovalProcessId" ) == -1 )
			{
				BoundField b = new BoundField();
				b.DataField = "ApprovalProcessId";
				b.Visible = false;
				gv.Columns.Add( b );

				b = new BoundField();
				b.DataField = "Name";
				b.HeaderText = this.GetLocalResourceObject( "SR_Name" ).ToString();
				b.SortExpression = b.DataField;
				b.ItemStyle.Font.Bold = true;
				gv.Columns.Add( b );

				b = new BoundField();
				b.DataField = "EnabledText";
				b.HeaderText = this.GetLocalResourceObject( "SR_Enabled" ).ToString();
				b.SortExpression = b.DataField;
				gv.Columns.Add( b );

				b = new BoundField();
				b.DataField = "EnableDeadlinesText";
				b.HeaderText = this.GetLocalResourceObject( "SR_UsesDeadlines" ).ToString();
				b.SortExpression = b.DataField;
				gv.Columns.Add( b );

				// These data keys are read back by UpdateProcessState and
				// gvAvailableProcesses_RowDataBound to map rows to process ids.
				gv.DataKeyNames = new string[] { "ApprovalProcessId" };
			}

			gv.DataSource = processMembers;
			// GridViewWithPageInfo's DataBind overload is given the total item count.
			gv.DataBind( processMembers.Count );
		}

		#endregion

		#region Overrides

		public override void RemoveSessionParms()
		{
		}

		#endregion

		/// <summary>
		/// Copies the checkboxes of the page currently shown in gvAvailableProcesses into
		/// ProcessState, overwriting earlier values, then stores it in Session. Rows hold only one
		/// page, so this must run before the page index changes. Example: tick A on page 1 and move
		/// to page 2; ProcessState then holds A:true plus false for the other page-1 rows.
		/// </summary>
		protected void UpdateProcessState()
		{
			//------------------
			// Gather checkbox state...
			//------------------
			foreach ( GridViewRow row in this.gvAvailableProcesses.Rows )
			{
				if ( row.RowType == DataControlRowType.DataRow )
				{
					// The key is turned into text and parsed back into a Guid.
					Guid approvalProcessId = new Guid( this.gvAvailableProcesses.DataKeys[ row.RowIndex ].Value.ToString() );
					CheckBox cb = row.FindControl( "checkAddProcess" ) as CheckBox;
					if ( cb != null )
					{
						if ( !ProcessState.ContainsKey( approvalProcessId ) )
						{
							ProcessState.Add( approvalProcessId, cb.Checked );
						}
						else
						{
							ProcessState[ approvalProcessId ] = cb.Checked;
						}
					}
				}
			}
			// HttpSessionState.Add replaces the value already stored under this key.
			this.Session.Add( Session_ProcessState, ProcessState );
		}

		/// <summary>
		/// Command arguments that are not integers are ignored; a "Remove" moves the indexed member
		/// back to the available list, re-sorts both lists, saves them to ViewState and rebinds the
		/// members grid.
		/// </summary>
		protected void gvGroupMembers_RowCommand( object sender, GridViewCommandEventArgs e )
		{
			int selectedIndex = 0;

			if ( !Int32.TryParse( e.CommandArgument.ToString(), out selectedIndex ) )
			{
				return;
			}

			string commandName = e.CommandName;

			if ( commandName == "Remove" )
			{
				ProcessMember processMember = new ProcessMember( ApprovalProcessGroupMembers[ selectedIndex ].ApprovalProcessId, ApprovalProcessGroupMembers[ selectedIndex ].Name, ApprovalProcessGroupMembers[ selectedIndex ].Enabled, ApprovalProcessGroupMembers[ selectedIndex ].EnableDeadlines );

				ApprovalProcessGroupMembers.RemoveAt( selectedIndex );
				ApprovalProcessesAvailable.Add( processMember );
				ApprovalProcessesAvailable.Sort( new ProcessMemberByNameComparer() );

				ViewState.Add( VS_ApprovalProcessesAvailable, ApprovalProcessesAvailable );
				ApprovalProcessGroupMembers.Sort( new ProcessMemberByNameComparer() );
				ViewState.Add( VS_ApprovalProcessGroupMembers, ApprovalProcessGroupMembers );

				BindGrid( gvGroupMembers, ApprovalProcessGroupMembers );
			}
		}
		protected void gvGroupMembers_PageIndexChanging(object sender, GridViewPageEventArgs e)
		{
			gvGroupMembers.PageIndex = e.NewPageIndex;
			BindGrid( gvGroupMembers, ApprovalProcessGroupMembers );
		}
		/// <summary>
		/// When a page of available processes is bound, rows whose id has a saved tick get it back;
		/// ids not in ProcessState keep the checkbox default.
		/// </summary>
		protected void gvAvailableProcesses_RowDataBound( object sender, GridViewRowEventArgs e )
		{
			if ( e.Row.RowType != DataControlRowType.DataRow )
			{
				return;
			}
			Guid approvalProcessId = ( Guid ) this.gvAvailableProcesses.DataKeys[ e.Row.RowIndex ][0];
			if ( this.ProcessState.ContainsKey( approvalProcessId ) )
			{
				CheckBox cb = e.Row.FindControl( "checkAddProcess" ) as CheckBox;
				if ( cb != null )
				{
					cb.Checked = this.ProcessState[ approvalProcessId ];
				}
			}
		}
		/// <summary>
		/// Ticks on the outgoing page are saved before the index moves, and RowDataBound restores
		/// them when the user returns.
		/// </summary>
		protected void gvAvailableProcesses_PageIndexChanging( object sender, GridViewPageEventArgs e )
		{
			UpdateProcessState();

			gvAvailableProcesses.PageIndex = e.NewPageIndex;
			BindGrid( gvAvailableProcesses, ApprovalProcessesAvailable );
		}
		/// <summary>
		/// ProcessState was already restored from Session in OnLoad, so binding here can re-tick
		/// rows; the loop after the bind unchecks every row of the first page.
		/// </summary>
		protected void ibAddProcess_Click( object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e )
		{
			Session.Remove( Session_ProcessState );

			gvAvailableProcesses.PageIndex = 0;
			BindGrid( gvAvailableProcesses, ApprovalProcessesAvailable );
			foreach ( GridViewRow row in gvAvailableProcesses.Rows )
			{
				CheckBox cb = row.FindControl( "checkAddProcess" ) as CheckBox;
				cb.Checked = false;
			}
			mainView.ActiveViewIndex = 1;
		}
		/// <summary>
		/// Reads ticks on the current page, adds every ticked available process to the members,
		/// then removes ticked ids from the available list. Example: available A, B, C with ticks
		/// A:true, B:false gives members plus A and available B, C.
		/// </summary>
		protected void ibAddProcessApply_Click( object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e )
		{
			UpdateProcessState();

			foreach ( ProcessMember processMember in ApprovalProcessesAvailable )
			{
				if ( ProcessState.ContainsKey( processMember.ApprovalProcessId ) && ProcessState[processMember.ApprovalProcessId] )
				{
					ApprovalProcessGroupMembers.Add( new ProcessMember( processMember.ApprovalProcessId, processMember.Name, processMember.Enabled, processMember.EnableDeadlines ) );
				}
			}

			foreach ( KeyValuePair< Guid, bool > kvp in ProcessState )
			{
				if ( kvp.Value )
				{
					// A ticked id no longer in the list makes Find return null, and Remove then
					// removes nothing.
					ApprovalProcessesAvailable.Remove( ApprovalProcessesAvailable.Find( FindByApprovalProcessIdPredicate( kvp.Key ) ) );
				}
			}

			ViewState.Add( VS_ApprovalProcessesAvailable, ApprovalProcessesAvailable );
			ApprovalProcessGroupMembers.Sort( new ProcessMemberByNameComparer() );
			ViewState.Add( VS_ApprovalProcessGroupMembers, ApprovalProcessGroupMembers );

			BindGrid( gvGroupMembers, ApprovalProcessGroupMembers );
			mainView.ActiveViewIndex = 0;
		}
		protected void ibAddProcessCancel_Click( object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e )
		{
			mainView.ActiveViewIndex = 0;
		}

		/// <summary>
		/// Names must be one or more characters from \w (which in .NET includes Unicode letters and
		/// digits), underscore, hyphen, dot or space; an empty name fails. A group also needs at
		/// least one member.
		/// </summary>
		protected void ibApply_Click( object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e )
		{
			Regex rx = new Regex( "^[\\w_\\-\\.\\ ]+$" );
			Match m = rx.Match( textGroupName.Text );
			if ( !m.Success )
			{
				labelError.Text = this.GetLocalResourceObject( "SR_ProvideValidName" ).ToString() + "<br />" + this.GetLocalResourceObject( "SR_NamesConsistOf" ).ToString();
				panelError.Visible = true;
				return;
			}
			if ( ApprovalProcessGroupMembers.Count == 0 )
			{
				labelError.Text = this.GetLocalResourceObject( "SR_SelectAP" ).ToString();
				panelError.Visible = true;
				return;
			}

			if ( isNew )
			{
				editProcessGroup.AddNew();
			}

			editProcessGroup.DocTypeId = _editDocTypeId;
			editProcessGroup.Name = textGroupName.Text;
			editProcessGroup.Description = textGroupDescription.Text;

			// The four sub-options are saved only when AssignToDocument is on; otherwise they are
			// forced to false whatever the checkboxes show.
			editProcessGroup.AssignToDocument = cbAssignToDocument.Checked;
			if ( editProcessGroup.AssignToDocument.Value )
			{
				editProcessGroup.EnableAutoStartOnCapture = cbAutoStartOnCapture.Checked;
				editProcessGroup.EnableAutoStartOnUpdate = cbAutoStartOnUpdate.Checked;
				editProcessGroup.RequireAssignment = cbRequireAssignment.Checked;
				editProcessGroup.HideAfterRelatedAssignment = cbHideAfterRelatedAssignment.Checked;
			}
			else
			{
				editProcessGroup.EnableAutoStartOnCapture = false;
				editProcessGroup.EnableAutoStartOnUpdate = false;
				editProcessGroup.HideAfterRelatedAssignment = false;
				editProcessGroup.RequireAssignment = false;
			}

			// Saved before members are reconciled, because the member loop reads
			// editProcessGroup.Id.
			editProcessGroup.Save();

			UpdateProcessState();

			// Stored member rows whose process is no longer in the list are marked for deletion.
			foreach ( ApprovalProcessGroupMember approvalProcessGroupMember in editProcessGroup.ApprovalProcessGroupMemberCollectionByApprovalProcessGroupId )
			{
				if ( ApprovalProcessGroupMembers.Find( FindByApprovalProcessIdPredicate( approvalProcessGroupMember.ApprovalProcessId.Value ) ) == null )
				{
					approvalProcessGroupMember.MarkAsDeleted();
				}
			}

			// Members without a stored row get a new one in the group's collection; existing rows
			// are left as they are.
			foreach ( ProcessMember processMember in ApprovalProcessGroupMembers )
			{
				ApprovalProcessGroupMember approvalProcessGroupMember = new ApprovalProcessGroupMember();
				if ( !approvalProcessGroupMember.LoadByApprovalProcessAndApprovalProcessGroup( processMember.ApprovalProcessId, editProcessGroup.Id.Value ) )
				{
					approvalProcessGroupMember = editProcessGroup.ApprovalProcessGroupMemberCollectionByApprovalProcessGroupId.AddNew();
					approvalProcessGroupMember.ApprovalProcessId = processMember.ApprovalProcessId;
					approvalProcessGroupMember.ApprovalProcessGroupId = editProcessGroup.Id.Value;
				}
			}

			// This save writes the deletions and additions, and the auto-start workflow step runs
			// after that.
			editProcessGroup.Save();
			editProcessGroup.ManageWorkflowRecordsForAutoStart();
			this.Response.Redirect( "~/Admin/Catalogs/AdminDocTypeApprovalProcesses.aspx" );
		}

		/// <summary>
		/// Nothing is saved before Apply, so leaving discards every change made on the page.
		/// </summary>
		protected void ibCancel_Click( object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e )
		{
			this.Response.Redirect( "~/Admin/Catalogs/AdminDocTypeApprovalProcesses.aspx" );
		}
		protected void ibBack_Click( object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e )
		{
			this.Response.Redirect( "~/Admin/Catalogs/AdminDocTypeApprovalProcesses.aspx" );
		}
	}
}
