/*
 * Shows the approval processes and approval process groups of the document type in _editDocTypeId,
 * in two paged grids. On the first request it loads the document type to fill the catalog and
 * document type labels, then binds both grids. Binding copies the business objects into in-memory
 * lists and builds the grid columns once per page instance. Row commands and buttons redirect to
 * the details, duplicate, delete or add pages, passing the row Guid. Each grid's current page is
 * kept in session, and every postback handler rebinds both grids because OnLoad binds only on the
 * first request.
 */
using System;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.SessionState;
using Infragistics.WebUI.WebDataInput;
using Infragistics.WebUI.WebDataInput.DesignTime;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.DocumentMetadata;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;
using System.Collections.Generic;
using Dravobex.NetExt;
using Dravobex.ContentCentral.WebUI.Admin;
using Dravobex.ContentCentral.WebUI.Controls;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
	public class AdminDocTypeApprovalProcesses : DocTypeAdminForAnyCatalogBasePage
	{
		/// <summary>
		/// Session keys holding the current page index of each grid, so the page survives across
		/// requests within the session.
		/// </summary>
		const string sessionDocTypeApprovalProcessesPageNo = "sessionDocTypeApprovalProcessesPageNo";
		const string sessionDocTypeApprovalProcessGroupsPageNo = "sessionDocTypeApprovalProcessGroupsPageNo";

		protected HtmlForm Form1;
		protected wucAdminTop WucAdminTop1;
		protected Label Label1;
		protected Label Label5;
		protected Label labelCatalogName;
		protected HtmlTableRow trCatalogDescription;
		protected Label Label7;
		protected Label labelCatalogDescription;
		protected Label Label2;
		protected Label uxDocType;
		protected HtmlTableRow trDocTypeDescription;
		protected Label Label4;
		protected Label uxDocTypeDescription;
		protected Label Label8;
		protected DataGridWithPageInfo dgProcesses;
		protected WebImageButton ibAddProcess;
		protected Label Label3;
		protected DataGridWithPageInfo dgProcessGroups;
		protected WebImageButton ibAddGroup;
		protected WebImageButton uxBack;

		#region Classes used to simulate DataRow

		/// <summary>
		/// Lightweight row object the grid binds to. The BoundColumn DataField names ("Id", "Name",
		/// "Priority", "EnabledText") must match these public property names.
		/// </summary>
		[Serializable]
		class Process : IEquatable<Process>
		{
			#region Private variables

			private Guid _Id = Guid.Empty;
			private string _Name = "";
			/// <summary>
			/// Default priority, which applies only when the parameterless constructor is used.
			/// </summary>
			private int _Priority = 10;
			private bool _Enabled = false;

			#endregion

			#region Public properties

			public Process()
			{
			}

			public Process(Guid id, string name, int priority, bool enabled)
			{
				Id = id;
				Name = name;
				Priority = priority;
				Enabled = enabled;
			}

			public Guid Id
			{
				get
				{
					return _Id;
				}
				set
				{
					_Id = value;
				}
			}

			public string Name
			{
				get
				{
					return _Name;
				}
				set
				{
					_Name = value;
				}
			}

			public int Priority
			{
				get
				{
					return _Priority;
				}
				set
				{
					_Priority = value;
				}
			}

			public bool Enabled
			{
				get
				{
					return _Enabled;
				}
				set
				{
					_Enabled = value;
				}
			}

			/// <summary>
			/// Gives the grid a localized yes/no text, so the Enabled column shows and sorts by
			/// this text rather than the bool.
			/// </summary>
			public string EnabledText
			{
				get
				{
					if (_Enabled == true)
						return LocalizedResources.SR_Yes;
					else
						return LocalizedResources.SR_No;
				}
			}
			#endregion

			#region IEquatable<Process> Members

			/// <summary>
			/// Equality compares Id only, so List lookups treat two rows with the same Id as equal
			/// even if their names or priorities differ. The argument must be non-null because
			/// other.Id is read directly.
			/// </summary>
			public bool Equals(Process other)
			{
				if (Id == other.Id)
					return true;
				else
					return false;
			}

			#endregion
		}

		/// <summary>
		/// Row object for the groups grid, bound through its properties "Id", "Name" and
		/// "AssignToDocumentText".
		/// </summary>
		[Serializable]
		class ProcessGroup : IEquatable<ProcessGroup>
		{
			#region Private variables

			private Guid _Id = Guid.Empty;
			private string _Name = "";
			private bool _AssignToDocument = false;

			#endregion

			#region Public properties

			public ProcessGroup()
			{
			}

			public ProcessGroup(Guid id, string name, bool assignToDocument)
			{
				Id = id;
				Name = name;
				AssignToDocument = assignToDocument;
			}

			public Guid Id
			{
				get
				{
					return _Id;
				}
				set
				{
					_Id = value;
				}
			}

			public string Name
			{
				get
				{
					return _Name;
				}
				set
				{
					_Name = value;
				}
			}

			public bool AssignToDocument
			{
				get
				{
					return _AssignToDocument;
				}
				set
				{
					_AssignToDocument = value;
				}
			}

			/// <summary>
			/// Localized yes/no for the assign-to-document flag, which the groups grid displays and
			/// sorts on.
			/// </summary>
			public string AssignToDocumentText
			{
				get
				{
					if (_AssignToDocument == true)
						return LocalizedResources.SR_Yes;
					else
						return LocalizedResources.SR_No;
				}
			}
			#endregion

			#region IEquatable<ProcessGroup> Members

			/// <summary>
			/// Groups, like processes, are equal when their Id matches.
			/// </summary>
			public bool Equals(ProcessGroup other)
			{
				if (Id == other.Id)
					return true;
				else
					return false;
			}

			#endregion
		}

		#endregion
		/// <summary>
		/// Filled by LoadProcesses and LoadProcessGroups on the first bind of each page instance.
		/// They are not kept in view state, so each request reloads them.
		/// </summary>
		private List<Process> Processes = new List<Process>();
		private List<ProcessGroup> ProcessGroups = new List<ProcessGroup>();

		/// <summary>
		/// A value of -1 means the grid's columns have not been built and its list has not been
		/// loaded in this page instance. Binding then stores the hidden Id column's index here.
		/// </summary>
		private int colProcessesIdIndex = -1;
		private int colProcessGroupsIdIndex = -1;

		#region Page Load Functions

		/// <summary>
		/// Without a selected document type, the page sends the user back to the document type
		/// list. Response.Redirect ends the response, so OnLoad does not run.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			if (_editDocTypeId == Guid.Empty)
			{
				RemoveSessionParms();
				Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad( e );

			// Labels and grids are filled only on the first request. On postbacks, the event
			// handlers rebind the grids.
			if (!IsPostBack)
			{
				DocType dt = new DocType();
				dt.LoadByPrimaryKey(_editDocTypeId);

				labelCatalogName.Text = dt.UpToCatalogByCatalogId.Name;
				// An empty description hides the whole table row instead of showing a blank label.
				if (!string.IsNullOrEmpty(dt.UpToCatalogByCatalogId.Description))
				{
					labelCatalogDescription.Text = dt.UpToCatalogByCatalogId.Description;
				}
				else
				{
					trCatalogDescription.Visible = false;
				}

				uxDocType.Text = dt.Name;
				if (!string.IsNullOrEmpty(dt.Description))
				{
					uxDocTypeDescription.Text = dt.Description;
				}
				else
				{
					trDocTypeDescription.Visible = false;
				}
				BindProcessData();
				BindProcessGroupData();
			}
		}

		/// <summary>
		/// Reads Id, Priority and Enabled through .Value, so every loaded process must have these
		/// set.
		/// </summary>
		private void LoadProcesses()
		{
			ApprovalProcessCollection coll = new ApprovalProcessCollection();
			coll.LoadByDocType(_editDocTypeId);
			foreach (ApprovalProcess ap in coll)
			{
				Processes.Add(new Process(ap.Id.Value, ap.Name, ap.Priority.Value, ap.Enabled.Value));
			}
		}

		private void LoadProcessGroups()
		{
			ApprovalProcessGroupCollection coll = new ApprovalProcessGroupCollection();
			coll.LoadByDocType(_editDocTypeId);
			foreach (ApprovalProcessGroup apg in coll)
			{
				ProcessGroups.Add(new ProcessGroup(apg.Id.Value, apg.Name, apg.AssignToDocument.Value));
			}
		}

		#endregion

		#region DataGrid Events and Functions

		/// <summary>
		/// The first call in a page instance loads the list and appends the columns. Later calls in
		/// the same instance only rebind the data. The hidden Id column together with DataKeyField
		/// "Id" lets the command handlers read each row's Guid from DataKeys.
		/// </summary>
		private void BindProcessData()
		{
			if (colProcessesIdIndex == -1)
			{
				LoadProcesses();

				BoundColumn bc = new BoundColumn();
				bc.DataField = "Id";
				bc.Visible = false;
				dgProcesses.Columns.Add(bc);
				colProcessesIdIndex = dgProcesses.Columns.IndexOf(bc);

				bc = new BoundColumn();
				bc.DataField = "Name";
				bc.HeaderText = GetLocalResourceObject("SR_Name").ToString();
				bc.SortExpression = bc.DataField;
				bc.ItemStyle.Font.Bold = true;
				dgProcesses.Columns.Add(bc);

				bc = new BoundColumn();
				bc.DataField = "Priority";
				bc.HeaderText = GetLocalResourceObject("SR_Priority").ToString();
				bc.SortExpression = bc.DataField;
				dgProcesses.Columns.Add(bc);

				bc = new BoundColumn();
				bc.DataField = "EnabledText";
				bc.HeaderText = GetLocalResourceObject("SR_Enabled").ToString();
				bc.SortExpression = bc.DataField;
				dgProcesses.Columns.Add(bc);

				dgProcesses.DataKeyField = "Id";
			}

			// Passes the stored page and the row count to SetPageFromSession, and writes whatever
			// page index it returns back to session.
			Session.Add(sessionDocTypeApprovalProcessesPageNo, dgProcesses.SetPageFromSession(Session[sessionDocTypeApprovalProcessesPageNo], Processes.Count));
			dgProcesses.DataSource = Processes;
			dgProcesses.DataBind(Processes.Count);
		}

		/// <summary>
		/// Mirrors BindProcessData for the groups grid, with a centered assign-to-document column.
		/// </summary>
		private void BindProcessGroupData()
		{
			if (colProcessGroupsIdIndex == -1)
			{
				LoadProcessGroups();

				BoundColumn bc = new BoundColumn();
				bc.DataField = "Id";
				bc.Visible = false;
				dgProcessGroups.Columns.Add(bc);
				colProcessGroupsIdIndex = dgProcessGroups.Columns.IndexOf(bc);

				bc = new BoundColumn();
				bc.DataField = "Name";
				bc.HeaderText = GetLocalResourceObject("SR_Name").ToString();
				bc.SortExpression = bc.DataField;
				bc.ItemStyle.Font.Bold = true;
				dgProcessGroups.Columns.Add(bc);

				bc = new BoundColumn();
				bc.DataField = "AssignToDocumentText";
				bc.HeaderText = GetLocalResourceObject("SR_AssignToDocuments").ToString();
				bc.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
				bc.SortExpression = bc.DataField;
				dgProcessGroups.Columns.Add(bc);

				dgProcessGroups.DataKeyField = "Id";
			}

			Session.Add(sessionDocTypeApprovalProcessGroupsPageNo, dgProcessGroups.SetPageFromSession(Session[sessionDocTypeApprovalProcessGroupsPageNo], ProcessGroups.Count));
			dgProcessGroups.DataSource = ProcessGroups;
			dgProcessGroups.DataBind(ProcessGroups.Count);
		}

		/// <summary>
		/// Details, Duplicate and Delete each format the row's Guid with "N" (32 hex digits without
		/// hyphens) as the id parameter and redirect. Any other command falls through to the
		/// rebind.
		/// </summary>
		protected void dgProcesses_ItemCommand(object source, DataGridCommandEventArgs e)
		{
			string id = "";
			UrlParams up = null;
			int index = 0;

			switch (e.CommandName)
			{
				case "Details":
					index = e.Item.ItemIndex;
					id = string.Format("{0:N}", dgProcesses.DataKeys[e.Item.ItemIndex]);
					up = new UrlParams("~/Classic/Admin/Catalogs/AdminDocTypeApprovalProcessDetails.aspx");
					up["id"] = id;
					Response.Redirect(up.Url);
					break;
				case "Duplicate":
					index = e.Item.ItemIndex;
					id = string.Format("{0:N}", dgProcesses.DataKeys[e.Item.ItemIndex]);
					up = new UrlParams("~/Classic/Admin/Catalogs/AdminDuplicateApprovalProcess.aspx");
					up["id"] = id;
					Response.Redirect(up.Url);
					break;
				case "Delete":
					index = e.Item.ItemIndex;
					id = string.Format("{0:N}", dgProcesses.DataKeys[e.Item.ItemIndex]);
					up = new UrlParams("~/Classic/Admin/Catalogs/AdminDeleteApprovalProcess.aspx");
					up["id"] = id;
					Response.Redirect(up.Url);
					break;
			}
			// Reached only for unmatched commands, because each matched case redirects and ends
			// the response.
			BindProcessData();
			BindProcessGroupData();
		}

		/// <summary>
		/// Stores the new index before binding so SetPageFromSession picks it up. Both grids are
		/// rebound since neither was bound in OnLoad on this postback.
		/// </summary>
		protected void dgProcesses_PageIndexChanged(object sender, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
		{
			Session.Add(sessionDocTypeApprovalProcessesPageNo, e.NewPageIndex);
			// Rebind with new page
			BindProcessData();
			BindProcessGroupData();
		}

		/// <summary>
		/// Groups offer only Details and Delete, with no Duplicate. Each passes the Guid in "N"
		/// format.
		/// </summary>
		protected void dgProcessGroups_ItemCommand(object source, DataGridCommandEventArgs e)
		{
			string id = "";
			UrlParams up = null;
			int index = 0;

			switch (e.CommandName)
			{
				case "Details":
					index = e.Item.ItemIndex;
					id = string.Format("{0:N}", dgProcessGroups.DataKeys[e.Item.ItemIndex]);
					up = new UrlParams("~/Classic/Admin/Catalogs/AdminDocTypeApprovalProcessGroupDetails.aspx");
					up["id"] = id;
					Response.Redirect(up.Url);
					break;
				case "Delete":
					index = e.Item.ItemIndex;
					id = string.Format("{0:N}", dgProcessGroups.DataKeys[e.Item.ItemIndex]);
					up = new UrlParams("~/Classic/Admin/Catalogs/AdminDeleteApprovalProcessGroup.aspx");
					up["id"] = id;
					Response.Redirect(up.Url);
					break;
			}
			BindProcessData();
			BindProcessGroupData();
		}

		/// <summary>
		/// Same as the process paging handler, but it stores the group grid's page.
		/// </summary>
		protected void dgProcessGroups_PageIndexChanged(object sender, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
		{
			Session.Add(sessionDocTypeApprovalProcessGroupsPageNo, e.NewPageIndex);
			// Rebind with new page
			BindProcessData();
			BindProcessGroupData();
		}

		#endregion

		#region Button Functions

		/// <summary>
		/// Opens the details page without an id parameter, for a new process.
		/// </summary>
		protected void ibAddProcess_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
			Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeApprovalProcessDetails.aspx");
		}

		/// <summary>
		/// Opens the group details page without an id parameter, for a new group.
		/// </summary>
		protected void ibAddGroup_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
			Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeApprovalProcessGroupDetails.aspx");
		}

		/// <summary>
		/// Clears the session parameters before returning to the document type list.
		/// </summary>
		protected void uxBack_Click(object sender, ButtonEventArgs e)
		{
			RemoveSessionParms();
			Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");
		}

		#endregion

		#region Extra Functions

		/// <summary>
		/// This override has an empty body, so calls from OnInit and Back leave both page-number
		/// entries in session.
		/// </summary>
		public override void RemoveSessionParms()
		{

		}

		#endregion
	}
}
