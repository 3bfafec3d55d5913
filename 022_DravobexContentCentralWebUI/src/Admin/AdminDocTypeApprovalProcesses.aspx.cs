/*
 * Shows the approval processes and approval process groups of the document type in
 * `_editDocTypeId` in two paged grids, and hands every row action or add request to another admin
 * page by redirect. OnInit sends the user back to the document type list when no id is set. On the
 * first request OnLoad fills the catalog and document type labels, then binds both grids. Each
 * bind method loads its rows into a private list and builds the grid columns once per page
 * instance, guarded by an index field that starts at -1. The current page of each grid is kept in
 * session under its own key, and every grid event rebinds both grids.
 */
#region

using System;
using System.Collections.Generic;
using Dravobex.ASPNET.Controls;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;
using Dravobex.ContentCentral.WebUI.Controls;
using Dravobex.NetExt;
using Infragistics.WebUI.Shared;
using Infragistics.WebUI.WebDataInput;
using System.Web.UI.WebControls;

#endregion

namespace Dravobex.ContentCentral.WebUI.Admin
{
    public partial class AdminDocTypeApprovalProcesses : DocTypeAdminForAnyCatalogBasePage
    {
        #region Controls
        
        #region WebControls
        
        #endregion
        
		#region Variables	
		/// <summary>
		/// Session keys under which the current page index of each grid is stored between requests.
		/// </summary>
		private const string sessionDocTypeApprovalProcessesPageNo = "sessionDocTypeApprovalProcessesPageNo";
		private const string sessionDocTypeApprovalProcessGroupsPageNo = "sessionDocTypeApprovalProcessGroupsPageNo";

        #endregion

		/// <summary>
		/// Row object bound to the processes grid; equality uses Id alone, so two rows with the
		/// same Id but different name or priority are equal.
		/// </summary>
		[Serializable] private class Process: IEquatable<Process>
		{
			public Process() {
			}
			public Process(Guid id, string name, int priority, bool enabled) {
				Id = id;
				Name = name;
				Priority = priority;
				Enabled = enabled;
			}

			private Guid _Id = Guid.Empty;
            public Guid Id
			{
				get { return _Id; }
				set { _Id = value; }
			}

			private string _Name = "";
            public string Name
			{
				get { return _Name; }
				set { _Name = value; }
			}

			/// <summary>
			/// Priority is 10 only when the parameterless constructor is used; the other
			/// constructor overwrites it.
			/// </summary>
			private int _Priority = 10;
            public int Priority
			{
				get { return _Priority; }
				set { _Priority = value; }
			}

			private bool _Enabled;
            public bool Enabled
			{
				get { return _Enabled; }
				set { _Enabled = value; }
			}

			/// <summary>
			/// Localized yes/no text shown in the grid's enabled column in place of the raw bool.
			/// </summary>
			public string EnabledText
			{
				get { return _Enabled ? LocalizedResources.SR_Yes: LocalizedResources.SR_No; }
			}

			public bool Equals(Process other) {
				return Id == other.Id ? true : false;
			}

		}

		/// <summary>
		/// Row object bound to the process groups grid, built the same way as Process.
		/// </summary>
		[Serializable] private class ProcessGroup: IEquatable<ProcessGroup>
		{
			public ProcessGroup() {
			}
			public ProcessGroup(Guid id, string name, bool assignToDocument) {
				Id = id;
				Name = name;
				AssignToDocument = assignToDocument;
			}

			private Guid _Id = Guid.Empty;
            public Guid Id
			{
				get { return _Id; }
				set { _Id = value; }
			}

			private string _Name = "";
            public string Name
			{
				get { return _Name; }
				set { _Name = value; }
			}

			private bool _AssignToDocument;
            public bool AssignToDocument
			{
				get { return _AssignToDocument; }
				set { _AssignToDocument = value; }
			}

			public string AssignToDocumentText
			{
				get { return _AssignToDocument ? LocalizedResources.SR_Yes: LocalizedResources.SR_No; }
			}

			public bool Equals(ProcessGroup other) {
				return Id == other.Id ? true : false;
			}
		}

		/// <summary>
		/// These lists start empty on every request and are filled by the load methods from the
		/// database.
		/// </summary>
		private List<Process> Processes = new List<Process>();

		private List<ProcessGroup> ProcessGroups = new List<ProcessGroup>();

		/// <summary>
		/// -1 means that in this page instance the columns are not built and the rows are not
		/// loaded yet; after building it holds the index of the hidden Id column.
		/// </summary>
		private int colProcessesIdIndex = -1;

		private int colProcessGroupsIdIndex = -1;
        
		#endregion

		protected override void OnInit(EventArgs e) {
			base.OnInit (e);

			// Without a document type id there is nothing to list, so the user is sent to the
			// document type list; Response.Redirect ends the request here.
			if (_editDocTypeId == Guid.Empty) {
				RemoveSessionParms();
				Response.Redirect("~/Admin/Catalogs/AdminDocTypes.aspx");
			}
		}

		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);

			if (! IsPostBack) {
				DocType docType = new DocType();
				docType.LoadByPrimaryKey(_editDocTypeId);

				// Assumes the document type has a catalog; a blank description hides its table row
				// instead of showing an empty label.
				labelCatalogName.Text = docType.UpToCatalogByCatalogId.Name;
				if (! string.IsNullOrEmpty(docType.UpToCatalogByCatalogId.Description))
					labelCatalogDescription.Text = docType.UpToCatalogByCatalogId.Description;
				else
					trCatalogDescription.Visible = false;
				uxDocType.Text = docType.Name;
				if (! string.IsNullOrEmpty(docType.Description))
					uxDocTypeDescription.Text = docType.Description;
				else
					trDocTypeDescription.Visible = false;

				BindProcessData();
				BindProcessGroupData();
			}
		}

		private void LoadProcesses() {
			ApprovalProcessCollection coll = new ApprovalProcessCollection();
			coll.LoadByDocType(_editDocTypeId);
			// Id, Priority and Enabled are read through .Value, so each must be set on every
			// loaded process.
			foreach (ApprovalProcess p in coll)
				Processes.Add(new Process(p.Id.Value, p.Name, p.Priority.Value, p.Enabled.Value));
		}
		private void LoadProcessGroups() {
			ApprovalProcessGroupCollection coll = new ApprovalProcessGroupCollection();
			coll.LoadByDocType(_editDocTypeId);
			foreach (ApprovalProcessGroup pg in coll)
				ProcessGroups.Add(new ProcessGroup(pg.Id.Value, pg.Name, pg.AssignToDocument.Value));
		}

		#region Data Bind

		#region Processes
		private void BindProcessData() {
			// Guarded so that a second call in the same request neither adds the columns twice nor
			// appends the rows twice.
			if (colProcessesIdIndex == -1) {
				LoadProcesses();
				BoundColumn boundColumn;

				boundColumn = new BoundColumn();
				boundColumn.DataField = "Id";
				boundColumn.Visible = false;
				dgProcesses.Columns.Add(boundColumn);
				// Storing the index also marks the grid as built for the check above.
				colProcessesIdIndex = dgProcesses.Columns.IndexOf(boundColumn);

				boundColumn = new BoundColumn();
				boundColumn.DataField = "Name";
				boundColumn.HeaderText = GetLocalResourceObject("SR_Name").ToString();
                boundColumn.SortExpression = boundColumn.DataField;
				boundColumn.ItemStyle.Font.Bold = true;
				dgProcesses.Columns.Add(boundColumn);

				boundColumn = new BoundColumn();
				boundColumn.DataField = "Priority";
				boundColumn.HeaderText = GetLocalResourceObject("SR_Priority").ToString();
                boundColumn.SortExpression = boundColumn.DataField;
				dgProcesses.Columns.Add(boundColumn);

				boundColumn = new BoundColumn();
				boundColumn.DataField = "EnabledText";
				boundColumn.HeaderText = GetLocalResourceObject("SR_Enabled").ToString();
                boundColumn.SortExpression = boundColumn.DataField;
				dgProcesses.Columns.Add(boundColumn);

				// With Id as the data key, DataKeys[ItemIndex] in the item command handler returns
				// the row's Guid.
				dgProcesses.DataKeyField = "Id";
            }

			// The stored page and the row count go to SetPageFromSession, and its return is
			// written back under the same key, which replaces any earlier value.
			Session.Add(sessionDocTypeApprovalProcessesPageNo, dgProcesses.SetPageFromSession(Session[sessionDocTypeApprovalProcessesPageNo], Processes.Count));

			dgProcesses.DataSource = Processes;
			// The row count is passed to the grid's own DataBind overload.
			dgProcesses.DataBind(Processes.Count);
		}
		#endregion

		#region ProcessGroups
		private void BindProcessGroupData() {
			if (colProcessGroupsIdIndex == -1) {
				LoadProcessGroups();

				BoundColumn boundColumn;

				boundColumn = new BoundColumn();
				boundColumn.DataField = "Id";
				boundColumn.Visible = false;
				dgProcessGroups.Columns.Add(boundColumn);
				// Same role as colProcessesIdIndex, for the groups grid.
				colProcessGroupsIdIndex = dgProcessGroups.Columns.IndexOf(boundColumn);

				boundColumn = new BoundColumn();
				boundColumn.DataField = "Name";
				boundColumn.HeaderText = GetLocalResourceObject("SR_Name").ToString();
                boundColumn.SortExpression = boundColumn.DataField;
				boundColumn.ItemStyle.Font.Bold = true;
				dgProcessGroups.Columns.Add(boundColumn);

				boundColumn = new BoundColumn();
				boundColumn.DataField = "AssignToDocumentText";
				boundColumn.HeaderText = GetLocalResourceObject("SR_AssignToDocuments").ToString();
                boundColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                boundColumn.SortExpression = boundColumn.DataField;
				dgProcessGroups.Columns.Add(boundColumn);

				dgProcessGroups.DataKeyField = "Id";
            }

			Session.Add(sessionDocTypeApprovalProcessGroupsPageNo, dgProcessGroups.SetPageFromSession(Session[sessionDocTypeApprovalProcessGroupsPageNo], ProcessGroups.Count));

			dgProcessGroups.DataSource = ProcessGroups;
			dgProcessGroups.DataBind(ProcessGroups.Count);
		}
		#endregion

		#endregion

		#region Processes
		protected void dgProcesses_ItemCommand(object source, DataGridCommandEventArgs e) {
			string id = "";
			UrlParams urlParams = null;
			int itemIndex = 0;

			// Each command reads the clicked row's Guid from DataKeys and redirects to the
			// matching page with it as the id parameter.
			switch (e.CommandName) {
				case "Details":
					itemIndex = e.Item.ItemIndex;
					// The N format writes the Guid as 32 hex digits without hyphens.
					id = string.Format("{0:N}", dgProcesses.DataKeys[e.Item.ItemIndex]);

					urlParams = new UrlParams("~/Admin/Catalogs/AdminDocTypeApprovalProcessDetails.aspx");
					urlParams["id"] = id;
					Response.Redirect(urlParams.Url);

					break;

				case "Duplicate":
					itemIndex = e.Item.ItemIndex;
					id = string.Format("{0:N}", dgProcesses.DataKeys[e.Item.ItemIndex]);

					urlParams = new UrlParams("~/Admin/Catalogs/AdminDuplicateApprovalProcess.aspx");
					urlParams["id"] = id;
					Response.Redirect(urlParams.Url);

					break;

				case "Delete":
					itemIndex = e.Item.ItemIndex;
					id = string.Format("{0:N}", dgProcesses.DataKeys[e.Item.ItemIndex]);

					urlParams = new UrlParams("~/Admin/Catalogs/AdminDeleteApprovalProcess.aspx");
					urlParams["id"] = id;
					Response.Redirect(urlParams.Url);

					break;
			}

			// Reached only for a command other than the three above, because each of them ends the
			// request with a redirect.
			BindProcessData();
			BindProcessGroupData();
		}
		protected void dgProcesses_PageIndexChanged(object sender, DataGridPageChangedEventArgs e) {
			// The new page is stored first so that BindProcessData picks it up through
			// SetPageFromSession.
			Session.Add(sessionDocTypeApprovalProcessesPageNo, e.NewPageIndex);

			BindProcessData();
			BindProcessGroupData();
		}
		#endregion

		#region ProcessGroups
		/// <summary>
		/// Like dgProcesses_ItemCommand, but groups offer only details and delete.
		/// </summary>
		protected void dgProcessGroups_ItemCommand(object source, DataGridCommandEventArgs e) {
			string id = "";
			UrlParams urlParams = null;
			int itemIndex = 0;

			switch (e.CommandName) {
				case "Details":
					itemIndex = e.Item.ItemIndex;
					id = string.Format("{0:N}", dgProcessGroups.DataKeys[e.Item.ItemIndex]);

					urlParams = new UrlParams("~/Admin/Catalogs/AdminDocTypeApprovalProcessGroupDetails.aspx");
					urlParams["id"] = id;
					Response.Redirect(urlParams.Url);

					break;

				case "Delete":
					itemIndex = e.Item.ItemIndex;
					id = string.Format("{0:N}", dgProcessGroups.DataKeys[e.Item.ItemIndex]);

					urlParams = new UrlParams("~/Admin/Catalogs/AdminDeleteApprovalProcessGroup.aspx");
					urlParams["id"] = id;
					Response.Redirect(urlParams.Url);

					break;
			}

			BindProcessData();
			BindProcessGroupData();
		}
		/// <summary>
		/// Stores the new groups page, then rebinds both grids because this postback does not bind
		/// in OnLoad.
		/// </summary>
		protected void dgProcessGroups_PageIndexChanged(object sender, DataGridPageChangedEventArgs e) {
			Session.Add(sessionDocTypeApprovalProcessGroupsPageNo, e.NewPageIndex);

			BindProcessData();
			BindProcessGroupData();
		}
		#endregion

		#region Events

		#region Web Events

		/// <summary>
		/// Opens the process details page with no id parameter.
		/// </summary>
		protected void ibAddProcess_Click(object sender, ButtonEventArgs e) {
			Response.Redirect("~/Admin/Catalogs/AdminDocTypeApprovalProcessDetails.aspx");
		}

		protected void ibAddGroup_Click(object sender, ButtonEventArgs e) {
			Response.Redirect("~/Admin/Catalogs/AdminDocTypeApprovalProcessGroupDetails.aspx");
		}

        #endregion

        #region Button Events

		/// <summary>
		/// Clears session parameters before leaving, as OnInit does on its redirect.
		/// </summary>
		protected void uxBack_Click(object sender, ButtonEventArgs e) {
			RemoveSessionParms();
			Response.Redirect("~/Admin/Catalogs/AdminDocTypes.aspx");
		}

		#endregion

		#endregion

		#region RemoveSessionParms
		/// <summary>
		/// Clears nothing, so both page-number keys stay in session after leaving the page.
		/// </summary>
		public override void RemoveSessionParms() {
        }
		#endregion
	}
}
