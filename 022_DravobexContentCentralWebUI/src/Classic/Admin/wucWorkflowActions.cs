/*
 * Lists workflow actions in an admin grid, filtered by action type, catalog, document type, free
 * text and a hide-pre-built checkbox. When IsDocType is set the list is limited to the single
 * document type in _editDocTypeId, and the catalog and document-type pickers are hidden. OnLoad
 * builds the pickers on the first request and restores earlier choices from Session, which
 * OnUnload and the event handlers keep up to date. Every change goes through BindDataGrid:
 * LoadActions first fills _workflowActions from the current selections, then the grid's columns
 * are added and the data is bound. dgActions_ItemDataBound then fills the computed cells of each
 * row, and the row buttons redirect to the configured pages with the row's id.
 */
#region Usings

using System;
using ADO = System.Data;
using System.Security;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Dravobex.ASPNET.Controls;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Controls;
using Dravobex.NetExt;
using Brettle.Web.NeatUpload;

#endregion // Usings

//-----------------------------------------------------------------------------

namespace Dravobex.ContentCentral.WebUI.Classic.Admin {

	/// <summary>
	/// The host page must set IsDocType, _editDocTypeId and the four location properties before
	/// OnLoad runs, because OnLoad and the handlers read them directly.
	/// </summary>
	public class wucWorkflowActions: UserControl {

		// Controls ---------------------------------------------------------------

		protected System.Web.UI.WebControls.Label Label1;

		protected System.Web.UI.HtmlControls.HtmlTable tableLocation;
		protected System.Web.UI.WebControls.Label Label5;
		protected System.Web.UI.WebControls.Label labelCatalogName;
		protected System.Web.UI.HtmlControls.HtmlTableRow trCatalogDescription;
		protected System.Web.UI.WebControls.Label Label7;
		protected System.Web.UI.WebControls.Label labelCatalogDescription;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.Label uxDocType;
		protected System.Web.UI.HtmlControls.HtmlTableRow trDocTypeDescription;
		protected System.Web.UI.WebControls.Label Label4;
		protected System.Web.UI.WebControls.Label uxDocTypeDescription;

		protected System.Web.UI.WebControls.Label labelType;
		protected System.Web.UI.WebControls.DropDownList listType;

		protected System.Web.UI.WebControls.Label labelCatalog;
		protected System.Web.UI.WebControls.DropDownList listCatalog;

		protected System.Web.UI.WebControls.Label labelDocType;
		protected System.Web.UI.WebControls.DropDownList listDocType;

		protected System.Web.UI.HtmlControls.HtmlGenericControl hrSeparator;
		protected DataGridWithPageInfo dgActions;

		protected Infragistics.WebUI.WebDataInput.WebImageButton ibAddAction;

		protected System.Web.UI.WebControls.TextBox textFilter;
		protected Infragistics.WebUI.WebDataInput.WebImageButton ibFilter;
		protected System.Web.UI.HtmlControls.HtmlGenericControl divClear;
		protected Infragistics.WebUI.WebDataInput.WebImageButton ibClear;

		protected System.Web.UI.WebControls.CheckBox cbHidePreBuilt;


		protected Infragistics.WebUI.WebDataInput.WebImageButton ibBack;

		// Properties -------------------------------------------------------------

		public bool IsDocType {
			get;
			set;
		}

		/// <summary>
		/// Only used when IsDocType is true: it is passed to LoadCustom as the document-type id and
		/// to HideFromDocType for each row.
		/// </summary>
		public Guid _editDocTypeId {
			get;
			set;
		}

		public string RedirectLocation {
			get;
			set;
		}

		public string DuplicateLocation {
			get;
			set;
		}

		public string DetailsLocation {
			get;
			set;
		}

		public string DeleteLocation {
			get;
			set;
		}

		// Events -----------------------------------------------------------------

		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);

			// The hidden __EVENTTARGET field starts out holding the filter button's UniqueID, so a
			// form submit that leaves the field unchanged is raised as an ibFilter postback.
			Parent.Page.ClientScript.RegisterHiddenField("__EVENTTARGET", ibFilter.UniqueID);

			// On postbacks the lists keep their items and selections through view state, so they
			// are built and seeded from Session only on the first request.
			if (!this.IsPostBack) {
				WorkflowAction _action;

				if (this.IsDocType) {
					var _docType = new DocType();
					_docType.LoadByPrimaryKey(this._editDocTypeId);

					labelCatalogName.Text = _docType.UpToCatalogByCatalogId.Name;
					if (!string.IsNullOrEmpty(_docType.UpToCatalogByCatalogId.Description)) {
						labelCatalogDescription.Text = _docType.UpToCatalogByCatalogId.Description;
					}
					else {
						trCatalogDescription.Visible = false;
					}

					uxDocType.Text = _docType.Name;
					if (!string.IsNullOrEmpty(_docType.Description)) {
						uxDocTypeDescription.Text = _docType.Description;
					}
					else {
						trDocTypeDescription.Visible = false;
					}
				}
				else {
					this.tableLocation.Visible = false;
				}

				// The value is written by cbHidePreBuilt_CheckedChanged as bool.ToString(), so
				// bool.Parse reads it back as "True" or "False"; despite the variable's name it
				// sets the hide checkbox.
				if (Session["SessionHidePreBuilt"] != null) {
					bool _show = bool.Parse((String)Session["SessionHidePreBuilt"]);
					this.cbHidePreBuilt.Checked = _show;
				}

				if (Session["SessionActionTextFilter"] != null) {
					string _actionTextFilter = (string)Session["SessionActionTextFilter"];
					if (!string.IsNullOrEmpty(_actionTextFilter)) {
						this.textFilter.Text = _actionTextFilter;
					}
				}
				
				_action = new WorkflowAction();
				_action.AddActionTypes(this.IsDocType);
				foreach (WorkflowAction.ActionType _type in _action.Types) {
					// In document-type mode, types flagged for the global admin scope only are
					// left out.
					if (!(this.IsDocType && _type.DisplayInGlobalAdminScopeOnly)) {
						this.listType.Items.Add(new ListItem(_type.ActionDescription, _type.Type));
					}
				}
				WorkflowRule.SortList(this.listType);

				// Inserted after sorting so the "all types" entry stays at index 0; LoadActions
				// treats index 0 as no type filter.
				this.listType.Items.Insert(0, new ListItem(this.GetLocalResourceObject("SR_AllTypes").ToString(), Guid.Empty.ToString("N")));

				// The saved type is applied only if it still exists in the list; otherwise the
				// "all" entry stays selected.
				if (this.listType.Items.Count >= 1) {
					this.listType.SelectedIndex = 0;
					if (Session["SessionActionType"] != null) {
						var _selectedType = this.listType.Items.FindByValue((string)Session["SessionActionType"]);
						if (_selectedType != null) {
							this.listType.SelectedValue = _selectedType.Value;
						}
					}
				}

				if (this.IsDocType) {
					this.labelCatalog.Visible = false;
					this.labelDocType.Visible = false;
					this.listCatalog.Visible = false;
					this.listDocType.Visible = false;

					this.hrSeparator.Visible = false;
				}
				else {
					// The catalog list always begins with two fixed entries: index 0 is "global
					// only" and index 1 is "all catalogs". Real catalogs start at index 2, and
					// LoadActions, FillDocTypeList and listCatalog_SelectedIndexChanged depend on
					// these indexes.
					this.listCatalog.Items.Add(new ListItem(this.GetLocalResourceObject("SR_GlobalOnly").ToString(), "IdGlobal"));
					this.listCatalog.Items.Add(new ListItem(this.GetLocalResourceObject("SR_AllCatalogs").ToString(), Guid.Empty.ToString("N")));

					var _catalogs = new CatalogCollection();
					_catalogs.LoadAll();

					foreach (Catalog _catalog in _catalogs) {
						this.listCatalog.Items.Add(new ListItem(_catalog.Name, ((Guid)_catalog.Id).ToString("N")));
					}

					if (this.listCatalog.Items.Count >= 2) {
						// The default is the first real catalog, which is replaced by the saved
						// catalog when its value is still in the list.
						this.listCatalog.SelectedIndex = 2;
						if (Session["SessionCatalog"] != null) {
							var _selectedCatalog = this.listCatalog.Items.FindByValue((string)Session["SessionCatalog"]);
							if (_selectedCatalog != null) {
								this.listCatalog.SelectedValue = _selectedCatalog.Value;
							}
						}
					}

					// Document types exist only under a real catalog, so for "global only" and
					// "all" the document-type picker is hidden.
					if (this.listCatalog.SelectedIndex > 1) {
						FillDocTypeList();
					}
					else {
						this.labelDocType.Visible = false;
						this.listDocType.Visible = false;
					}
				}

				BindDataGrid(false);
			}

			// Runs on every request, after the first-load code, so the clear button appears only
			// while the filter box holds non-blank text.
			this.divClear.Visible = !string.IsNullOrEmpty(this.textFilter.Text.Trim());
		}

		/// <summary>
		/// Stores the three selections at the end of every request. Session.Add replaces any
		/// earlier value, so the next first load restores the latest choices.
		/// </summary>
		protected override void OnUnload(EventArgs e) {
			Session.Add("SessionActionType", this.listType.SelectedValue);
			Session.Add("SessionCatalog", this.listCatalog.SelectedValue);
			Session.Add("SessionDocType", this.listDocType.SelectedValue);

			base.OnUnload(e);
		}

		// Private Methods --------------------------------------------------------

		//-----------------------------------------------------------------------------
		
		protected void LoadActions() {
			// Chooses one LoadCustom call from the selections. The type argument is null for type
			// index 0 and the selected value otherwise. Catalog index 0 sets the second flag, and
			// document-type mode sets the third flag. Catalog index 1 sets the first flag only
			// when no type is chosen; with a type, all flags are false. For a real catalog,
			// document-type index 0 passes the catalog id, and any other index passes the selected
			// document-type id.
			String _filter = this.textFilter.Text.Trim();
			bool _hidePreBuilt = this.cbHidePreBuilt.Checked;
			
			if (this.IsDocType) {
				if (this.listType.SelectedIndex == 0) {
					this._workflowActions.LoadCustom(
						null, this._editDocTypeId,
						false, false, true,
						null,
						_filter, _hidePreBuilt);
				}
				else {
					this._workflowActions.LoadCustom(
						null, this._editDocTypeId,
						false, false, true,
						this.listType.SelectedValue,
						_filter, _hidePreBuilt);
				}
			}
			else {
				if (this.listType.SelectedIndex == 0) {
					if (this.listCatalog.SelectedIndex == 0) {
						this._workflowActions.LoadCustom(
							null, null,
							false, true, false,
							null,
							_filter, _hidePreBuilt);
					}
					else if (this.listCatalog.SelectedIndex == 1) {
						this._workflowActions.LoadCustom(
							null, null,
							true, false, false,
							null,
							_filter, _hidePreBuilt);
					}
					else if (this.listDocType.SelectedIndex == 0) {
						this._workflowActions.LoadCustom(
							new Guid(this.listCatalog.SelectedValue), null,
							false, false, false,
							null,
							_filter, _hidePreBuilt);
					}
					else {
						this._workflowActions.LoadCustom(
							null, new Guid(this.listDocType.SelectedValue),
							false, false, false,
							null,
							_filter, _hidePreBuilt);
					}
				}
				else {
					if (this.listCatalog.SelectedIndex == 0) {
						this._workflowActions.LoadCustom(
							null, null,
							false, true, false,
							this.listType.SelectedValue,
							_filter, _hidePreBuilt);
					}
					else if (this.listCatalog.SelectedIndex == 1) {
						this._workflowActions.LoadCustom(
							null, null,
							false, false, false,
							this.listType.SelectedValue,
							_filter, _hidePreBuilt);
					}
					else if (this.listDocType.SelectedIndex == 0) {
						this._workflowActions.LoadCustom(
							new Guid(this.listCatalog.SelectedValue), null,
							false, false, false,
							this.listType.SelectedValue,
							_filter, _hidePreBuilt);
					}
					else {
						this._workflowActions.LoadCustom(
							null, new Guid(this.listDocType.SelectedValue),
							false, false, false,
							this.listType.SelectedValue,
							_filter, _hidePreBuilt);
					}
				}
			}
		}

		//.............................................................................

		protected void FillDocTypeList() {
			// Rebuilds the list from scratch, so the "all document types" entry is always at index
			// 0, which LoadActions reads as "whole catalog".
			this.listDocType.Items.Clear();
			this.listDocType.Items.Add(new ListItem(this.GetLocalResourceObject("SR_AllDocumentTypes").ToString(), Guid.Empty.ToString("N")));

			var _docTypes = new DocTypeCollection();
			// With "global only" or "all" selected there is no catalog id, so the list keeps just
			// the "all" entry.
			if (this.listCatalog.SelectedIndex > 1) {
				_docTypes.LoadByCatalogId(new Guid(this.listCatalog.SelectedValue));
			}

			foreach (DocType _docType in _docTypes) {
				this.listDocType.Items.Add(new ListItem(_docType.Name, ((Guid)_docType.Id).ToString("N")));
			}

			if (this.listDocType.Items.Count >= 1) {
				// The default is the first real document type. The saved value is applied only on
				// the first request, so changing the catalog on a postback does not restore a
				// document type from an earlier visit.
				this.listDocType.SelectedIndex = 1;
				if (!this.IsPostBack && Session["SessionDocType"] != null) {
					var _selectedValue = this.listDocType.Items.FindByValue((string)Session["SessionDocType"]);
					if (_selectedValue != null) {
						this.listDocType.SelectedValue = _selectedValue.Value;
					}
				}
			}
		}

		protected void listCatalog_SelectedIndexChanged(object sender, EventArgs e) {
			// The grid page is reset because the set of matching actions changes.
			if ((this.listCatalog.SelectedIndex == 0) || (this.listCatalog.SelectedIndex == 1)) // "Global-Only" or "All"
			{
				this.labelDocType.Visible = false;
				this.listDocType.Visible = false;
			}
			else {
				this.labelDocType.Visible = true;
				this.listDocType.Visible = true;
				FillDocTypeList();
			}

			BindDataGrid(true);
		}

		protected void listDocType_SelectedIndexChanged(object sender, EventArgs e) {
			BindDataGrid(true);
		}

		protected void listType_SelectedIndexChanged(object sender, EventArgs e) {
			BindDataGrid(true);
		}

		protected void cbHidePreBuilt_CheckedChanged(object sender, EventArgs e) {
			// Stored as a string so that OnLoad can parse it on the next first request.
			Session.Add("SessionHidePreBuilt", this.cbHidePreBuilt.Checked.ToString());
			BindDataGrid(true);
		}

		protected void dgActions_PageIndexChanged(object sender, DataGridPageChangedEventArgs e) {
			// The new index goes into Session first because BindDataGrid(false) reads the page
			// back from there.
			Session.Add("SessionActionPageNo", (int)e.NewPageIndex);
			BindDataGrid(false);
		}

		protected void ibAddAction_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e) {
			Response.Redirect(this.DetailsLocation);
		}

		protected void ibBack_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e) {
			Response.Redirect(this.RedirectLocation);
		}

		protected void ibFilter_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e) {
			Session.Add("SessionActionTextFilter", this.textFilter.Text.Trim());
			BindDataGrid(true);
		}

		protected void ibClear_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
			// The text and the stored filter are cleared here. The clear button is also hidden
			// directly, because OnLoad set its visibility from the old text before this click
			// event ran.
			this.textFilter.Text = "";
			Session.Add("SessionActionTextFilter", this.textFilter.Text.Trim());
			this.divClear.Visible = false;

			BindDataGrid(true);
		}

		//...........................................................................

		protected void dgActions_ItemCommand(object source, DataGridCommandEventArgs e) {
			if ((e.Item.ItemType == ListItemType.Item) ||
				(e.Item.ItemType == ListItemType.AlternatingItem) ||
				(e.Item.ItemType == ListItemType.SelectedItem)) {
				// DataKeys holds each row's Id because BindDataGrid sets DataKeyField to "Id"; the
				// "N" format gives the GUID without dashes.
				string _id = String.Format("{0:N}", this.dgActions.DataKeys[e.Item.ItemIndex]);
				UrlParams _url = null;
				int _itemIndex = e.Item.ItemIndex;

				switch (e.CommandName) {
					case "Details":
						_url = new UrlParams(this.DetailsLocation);
						_url["id"] = _id;
						// Response.Redirect(string) ends the response, so the rebind below runs
						// only for command names not handled in this switch.
						Response.Redirect(_url.Url);
						break;

					case "Duplicate":
						_url = new UrlParams(this.DuplicateLocation);
						_url["id"] = _id;
						Response.Redirect(_url.Url);
						break;

					case "Delete":
						_url = new UrlParams(this.DeleteLocation);
						_url["id"] = _id;
						Response.Redirect(_url.Url);
						break;
				}

				BindDataGrid(false);
			}
		}

		//...........................................................................

		protected void dgActions_ItemDataBound(Object sender, DataGridItemEventArgs e) {
			if ((e.Item.ItemType == ListItemType.Item) ||
				(e.Item.ItemType == ListItemType.AlternatingItem) ||
				(e.Item.ItemType == ListItemType.SelectedItem)) {

				var _action = new WorkflowAction();
				// The id is read from the hidden Id column. If that text does not parse as a GUID,
				// or no action is found for it, the row keeps its plain bound values.
				if (this.colIdIndex > -1) {
					Guid _id;
					try {
						_id = new Guid(e.Item.Cells[colIdIndex].Text);
					}
					catch {
						return;
					}
					if (!_action.LoadByPrimaryKey(_id)) {
						return;
					}
				}

				// For actions the current scope should not edit, Details shows a view icon and
				// Delete is hidden. In document-type mode Duplicate is also hidden unless the
				// action type's scope is DocType or Global.
				if (_action.HideFromDocType(this._editDocTypeId, this.IsDocType)) {
					if (e.Item.FindControl("ibDetails") is ImageButton _detailsButton) {
						_detailsButton.ImageUrl = "~/Classic/images/view.png";
					}
					if (e.Item.FindControl("ibDelete") is ImageButton _deleteButton) {
						_deleteButton.Visible = false;
					}
					if (this.IsDocType &&
						_action.ActiveActionType.ScopeType != WorkflowRule.ScopeType.DocType &&
						_action.ActiveActionType.ScopeType != WorkflowRule.ScopeType.Global) {
						if (e.Item.FindControl("ibDuplicate") is ImageButton _duplicateButton) {
							_duplicateButton.Visible = false;
						}
					}
				}

				// Replaces the raw Type value from the bound column with the action type's
				// description.
				var _actionType = _action.GetActionType(_action.Type);
				if (this.colTypeIndex > -1) {
					e.Item.Cells[colTypeIndex].Text = _actionType.ActionDescription;
				}

				if (this.colCatalogIndex > -1) {
					// The catalog comes from the action itself, or else from the catalog of its
					// document type; an action with neither shows a dash entity.
					if (_action.CatalogId.HasValue) {
						e.Item.Cells[this.colCatalogIndex].Text = _action.UpToCatalogByCatalogId.Name;
					}
					else if (_action.DocTypeId.HasValue) {
						e.Item.Cells[this.colCatalogIndex].Text = _action.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;
					}
					else {
						e.Item.Cells[this.colCatalogIndex].Text = "&ndash;";
					}
				}

				if (this.colDocTypeIndex > -1) {
					if (_action.DocTypeId.HasValue) {
						e.Item.Cells[this.colDocTypeIndex].Text = _action.UpToDocTypeByDocTypeId.Name;
					}
					else {
						e.Item.Cells[this.colDocTypeIndex].Text = "&ndash;";
					}
				}

				if (this.colDetailsIndex > -1) {
					// The action type writes its own summary into the Details cell.
					_action.ActiveActionType.RenderAbstractDetails(e.Item.Cells[colDetailsIndex], this.IsDocType);
				}
			}
		}

		//.............................................................................

		private void BindDataGrid(bool resetPage) {
			// Loads first so that _workflowActions.Count is known when the page index is checked
			// below.
			LoadActions();
			
			// Filter changes start again at page 0. Otherwise the saved page is passed with the
			// row count to SetPageFromSession, and its result is saved back for the next request.
			if (resetPage) {
				this.dgActions.CurrentPageIndex = 0;
			}
			else {
				Session.Add("SessionActionPageNo", this.dgActions.SetPageFromSession(Session["SessionActionPageNo"], this._workflowActions.Count));
			}

			// colIdIndex is -1 only until the columns have been added in this control instance.
			// The recorded indexes tell dgActions_ItemDataBound which cells to fill.
			if (this.colIdIndex == -1) {
				var _boundColumn = new BoundColumn();
				_boundColumn.DataField = "Id";
				_boundColumn.Visible = false;
				this.dgActions.Columns.Add(_boundColumn);
				this.colIdIndex = this.dgActions.Columns.IndexOf(_boundColumn);

				TemplateColumn _templateColumn;

				// The catalog and document-type columns are added only outside document-type mode,
				// so their indexes stay -1 there and ItemDataBound skips them.
				if (!this.IsDocType) {
					_templateColumn = new TemplateColumn();
					_templateColumn.HeaderText = this.GetLocalResourceObject("SR_Catalog").ToString();
					this.dgActions.Columns.Add(_templateColumn);
					this.colCatalogIndex = this.dgActions.Columns.IndexOf(_templateColumn);

					_templateColumn = new TemplateColumn();
					_templateColumn.HeaderText = this.GetLocalResourceObject("SR_DocType").ToString();
					this.dgActions.Columns.Add(_templateColumn);
					this.colDocTypeIndex = this.dgActions.Columns.IndexOf(_templateColumn);
				}

				_boundColumn = new BoundColumn();
				_boundColumn.DataField = "Type";
				_boundColumn.HeaderText = this.GetLocalResourceObject("SR_Type").ToString();
				_boundColumn.SortExpression = _boundColumn.DataField;
				_boundColumn.ItemStyle.Font.Bold = true;
				this.dgActions.Columns.Add(_boundColumn);
				this.colTypeIndex = this.dgActions.Columns.IndexOf(_boundColumn);
			 
				// The Name column needs no change after binding, so its index is not kept.
				_boundColumn = new BoundColumn();
				_boundColumn.DataField = "Name";
				_boundColumn.HeaderText = this.GetLocalResourceObject("SR_Name").ToString();
				_boundColumn.SortExpression = _boundColumn.DataField;
				this.dgActions.Columns.Add(_boundColumn);

				_templateColumn = new TemplateColumn();
				_templateColumn.HeaderText = this.GetLocalResourceObject("SR_Details").ToString();
				this.dgActions.Columns.Add(_templateColumn);
				this.colDetailsIndex = this.dgActions.Columns.IndexOf(_templateColumn);

				this.dgActions.DataKeyField = "Id";
			}

			this.dgActions.DataSource = this._workflowActions;
			this.dgActions.DataBind(this._workflowActions.Count);
		}

		// Private Members --------------------------------------------------------

		private WorkflowActionCollection _workflowActions = new WorkflowActionCollection();
		/// <summary>
		/// Each index is -1 until BindDataGrid adds its column; a -1 tells dgActions_ItemDataBound
		/// to skip that cell.
		/// </summary>
		private int colIdIndex = -1;
		private int colTypeIndex = -1;
		private int colCatalogIndex = -1;
		private int colDocTypeIndex = -1;
		private int colDetailsIndex = -1;
	}
}
