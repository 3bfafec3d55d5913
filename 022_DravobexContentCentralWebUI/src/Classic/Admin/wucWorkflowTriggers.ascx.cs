/*
 * Lists workflow triggers in a paged grid that an admin can narrow by trigger type, sub type,
 * catalog and document type, by a text filter, and by hiding pre-built triggers. It works either
 * across all scopes or for the one document type set through IsDocType and _editDocTypeId. On
 * first load OnLoad fills the drop-downs in dependency order (type, then sub type, then catalog,
 * then document type) and restores earlier choices from Session. Each change handler refills any
 * dependent list and calls BindDataGrid, which queries through LoadTriggers, adds the grid columns
 * once and binds. dgTriggers_ItemDataBound then reloads each row's trigger to fill its descriptive
 * cells, and OnUnload writes the list selections back to Session.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Controls;
using Dravobex.NetExt;
using Infragistics.WebUI.WebDataInput;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
	public partial class wucWorkflowTriggers : System.Web.UI.UserControl
	{
		protected Label Label1;
		protected HtmlTable tableLocation;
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
		protected Label labelType;
		protected DropDownList listType;
		protected Label labelSubType;
		protected DropDownList listSubType;
		protected Label labelCatalog;
		protected DropDownList listCatalog;
		protected Label labelDocType;
		protected DropDownList listDocType;
		protected HtmlGenericControl hrSeparator;
		protected DataGridWithPageInfo dgTriggers;
		protected WebImageButton ibAddTrigger;
		protected TextBox textFilter;
		protected WebImageButton ibFilter;
		protected HtmlGenericControl divClear;
		protected WebImageButton ibClear;
		protected CheckBox cbHidePreBuilt;
		protected WebImageButton ibBack;

		/// <summary>
		/// Holds the result of the latest LoadTriggers call; BindDataGrid uses it both as the
		/// grid's data source and for the row count used in paging.
		/// </summary>
		private WorkflowTriggerCollection _workflowTriggers = new WorkflowTriggerCollection();
		/// <summary>
		/// Each column index starts at -1, meaning that column has not been added on this instance;
		/// BindDataGrid records real positions and dgTriggers_ItemDataBound skips any index still
		/// at -1, so in document type scope the catalog and document type columns stay unused.
		/// </summary>
		private int colIdIndex = -1;
		private int colTypeIndex = -1;
		private int colSubTypeIndex = -1;
		private int colCatalogIndex = -1;
		private int colDocTypeIndex = -1;
		private int colDetailsIndex = -1;

		/// <summary>
		/// OnLoad reads IsDocType and _editDocTypeId, so the host must set them before the control
		/// loads; true limits every list and query to that one document type.
		/// </summary>
		public bool IsDocType { get; set; }
		public Guid _editDocTypeId { get; set; }
		/// <summary>
		/// Target URLs for the back, add, details, duplicate and delete actions; the row actions
		/// append the trigger id as an id query parameter.
		/// </summary>
		public String RedirectLocation { get; set; }
		public String DetailsLocation { get; set; }
		public String DuplicateLocation { get; set; }
		public String DeleteLocation { get; set; }

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// ASP.NET reads __EVENTTARGET to find the control that raised a postback, so posting
			// the filter button's UniqueID by default means a submit no other control claims, such
			// as pressing Enter in textFilter, is raised as an ibFilter event.
			this.Parent.Page.ClientScript.RegisterHiddenField("__EVENTTARGET", ibFilter.UniqueID);

			// The lists and grid are built only on the first request; on postbacks the change
			// handlers refill and rebind what they affect.
			if (!IsPostBack)
			{
				if (IsDocType)
				{
					// In document type scope the header shows the document type and its catalog,
					// hiding each description row that would be empty.
					DocType docType = new DocType();
					docType.LoadByPrimaryKey(_editDocTypeId);

					labelCatalogName.Text = docType.UpToCatalogByCatalogId.Name;
					if (!String.IsNullOrEmpty(docType.UpToCatalogByCatalogId.Description))
						labelCatalogDescription.Text = docType.UpToCatalogByCatalogId.Description;
					else
						trCatalogDescription.Visible = false;

					uxDocType.Text = docType.Name;
					if (!String.IsNullOrEmpty(docType.Description))
						uxDocTypeDescription.Text = docType.Description;
					else
						trDocTypeDescription.Visible = false;
				}
				else
				{
					// Global scope has no single location to show, so the header table is hidden.
					tableLocation.Visible = false;
				}

				if (Session["SessionHidePreBuilt"] != null)
				{
					// cbHidePreBuilt_CheckedChanged stores the bool as its ToString text, which is
					// why it is parsed back here.
					bool hidePreBuilt = Boolean.Parse((string)Session["SessionHidePreBuilt"]);
					cbHidePreBuilt.Checked = hidePreBuilt;
				}

				if (Session["SessionTriggerTextFilter"] != null)
				{
					string textFilterS = (string)Session["SessionTriggerTextFilter"];
					if (!String.IsNullOrEmpty(textFilterS))
					{
						textFilter.Text = textFilterS;
					}
				}

				WorkflowTrigger workflowTrigger =
					new WorkflowTrigger();
				workflowTrigger.AddTriggerTypes();

				foreach (WorkflowTrigger.TriggerType triggerType in workflowTrigger.Types)
				{
					// Types marked for global administration only are dropped when editing a
					// single document type and kept in global scope.
					if (!(triggerType.DisplayInGlobalAdminScopeOnly && IsDocType))
					{
						listType.Items.Add(new ListItem(
							triggerType.Description, triggerType.Type));
					}
				}

				WorkflowRule.SortList(listType);

				// The 'all types' entry is inserted after sorting so it stays at index 0;
				// LoadTriggers and FillSubTypeList treat index 0 as no type filter rather than
				// matching its empty-Guid value.
				listType.Items.Insert(0, new ListItem(
					GetLocalResourceObject("SR_AllTypes").ToString(), Guid.Empty.ToString("N")));

				if (listType.Items.Count >= 1)
				{
					listType.SelectedIndex = 0;

					// A saved type is restored only if it is still in the list; otherwise 'all
					// types' stays selected.
					if (Session["SessionTriggerType"] != null)
					{
						ListItem selectItem = listType.Items.FindByValue(
							(string)Session["SessionTriggerType"]);
						if (selectItem != null)
						{
							listType.SelectedValue = selectItem.Value;
						}
					}
				}

				// Sub types depend on the selected type, so they are filled only after the type
				// selection has been restored.
				FillSubTypeList();

				if (IsDocType)
				{
					// In document type scope the catalog and document type are fixed by
					// _editDocTypeId, so their filters are hidden.
					labelCatalog.Visible = false;
					labelDocType.Visible = false;
					listCatalog.Visible = false;
					listDocType.Visible = false;
					hrSeparator.Visible = false;
				}
				else
				{
					// LoadTriggers and listCatalog_SelectedIndexChanged rely on this layout: index
					// 0 is Global only, index 1 is all catalogs, and loaded catalogs start at
					// index 2.
					listCatalog.Items.Add(new ListItem(
						GetLocalResourceObject("SR_GlobalOnly").ToString(), "IdGlobal"));
					listCatalog.Items.Add(new ListItem(
						GetLocalResourceObject("SR_AllCatalogs").ToString(), Guid.Empty.ToString("N")));

					CatalogCollection catalogs = new CatalogCollection();
					catalogs.LoadAll();
					foreach (Catalog catalog in catalogs)
					{
						listCatalog.Items.Add(new ListItem(catalog.Name, catalog.Id.Value.ToString("N")));
					}

					if (listCatalog.Items.Count >= 2)
					{
						// The first loaded catalog, at index 2, is the default until a saved
						// catalog from Session replaces it.
						listCatalog.SelectedIndex = 2;

						if (Session["SessionCatalog"] != null)
						{
							ListItem selectItem = listCatalog.Items.FindByValue(
								(string)Session["SessionCatalog"]);
							if (selectItem != null)
							{
								listCatalog.SelectedValue = selectItem.Value;
							}
						}
					}

					// If a specific catalog is selected, then load the document types
					// for that catalog, otherwise, don't display the document types
					// drop down.
					if (listCatalog.SelectedIndex > 1)
					{
						FillDocTypeList();
					}
					else
					{
						labelDocType.Visible = false;
						listDocType.Visible = false;
					}
				}

				// false keeps the page number saved in Session instead of going back to the first
				// page.
				BindDataGrid(false);
			}

			// Runs on every request so the clear button shows whenever the filter box holds more
			// than whitespace.
			divClear.Visible = !String.IsNullOrEmpty(textFilter.Text.Trim());
		}

		protected override void OnUnload(EventArgs e)
		{
			// Saving on unload captures each list's selection after this request's events, ready
			// for the next first load to restore.
			Session.Add("SessionTriggerType", listType.SelectedValue);
			Session.Add("SessionTriggerSubType", listSubType.SelectedValue);
			Session.Add("SessionCatalog", listCatalog.SelectedValue);
			Session.Add("SessionDocType", listDocType.SelectedValue);

			base.OnUnload(e);
		}

		/// <summary>
		/// Turns the current selections into one LoadCustom call; a null type or sub type means no
		/// filter on it, and the text filter and hide-pre-built setting are always passed.
		/// </summary>
		protected void LoadTriggers()
		{
			string textFilter = this.textFilter.Text.Trim();
			bool hidePreBuiltTriggers = cbHidePreBuilt.Checked;

			if (this.IsDocType)
			{
				// In document type scope the catalog id stays null and the document type id is
				// always _editDocTypeId, so only type and sub type narrow the query; for example,
				// a type at index 3 with sub type index 0 passes that type's value and a null sub
				// type.
				if (listType.SelectedIndex == 0)
					_workflowTriggers.LoadCustom(new Guid?(), _editDocTypeId, false, false, null, null, textFilter, hidePreBuiltTriggers);
				else if (listSubType.SelectedIndex == 0)
					_workflowTriggers.LoadCustom(new Guid?(), _editDocTypeId, false, false, listType.SelectedValue, null, textFilter, hidePreBuiltTriggers);
				else
					_workflowTriggers.LoadCustom(new Guid?(), _editDocTypeId, false, false, listType.SelectedValue, listSubType.SelectedValue, textFilter, hidePreBuiltTriggers);
			}
			else
			{
				// In global scope each type branch applies the same catalog rules: index 0 (Global
				// only) sets the fourth argument true, index 1 passes no catalog or document type
				// id, a catalog with 'all document types' passes the catalog id, and a specific
				// document type passes only its own id.
				if (listType.SelectedIndex == 0)
				{
					if (listCatalog.SelectedIndex == 0)
						_workflowTriggers.LoadCustom(new Guid?(), new Guid?(), false, true, null, null, textFilter, hidePreBuiltTriggers);
					else if (listCatalog.SelectedIndex == 1)
						_workflowTriggers.LoadCustom(new Guid?(), new Guid?(), true, false, null, null, textFilter, hidePreBuiltTriggers);
					else if (listDocType.SelectedIndex == 0)
						_workflowTriggers.LoadCustom(new Guid?(new Guid(listCatalog.SelectedValue)), new Guid?(), false, false, null, null, textFilter, hidePreBuiltTriggers);
					else
						_workflowTriggers.LoadCustom(new Guid?(), new Guid?(new Guid(listDocType.SelectedValue)), false, false, null, null, textFilter, hidePreBuiltTriggers);
				}
				else if (listSubType.SelectedIndex == 0)
				{
					if (listCatalog.SelectedIndex == 0)
						_workflowTriggers.LoadCustom(new Guid?(), new Guid?(), false, true, listType.SelectedValue, null, textFilter, hidePreBuiltTriggers);
					else if (listCatalog.SelectedIndex == 1)
						_workflowTriggers.LoadCustom(new Guid?(), new Guid?(), false, false, listType.SelectedValue, null, textFilter, hidePreBuiltTriggers);
					else if (listDocType.SelectedIndex == 0)
						_workflowTriggers.LoadCustom(new Guid?(new Guid(listCatalog.SelectedValue)), new Guid?(), false, false, listType.SelectedValue, null, textFilter, hidePreBuiltTriggers);
					else
						_workflowTriggers.LoadCustom(new Guid?(), new Guid?(new Guid(listDocType.SelectedValue)), false, false, listType.SelectedValue, null, textFilter, hidePreBuiltTriggers);
				}
				else
				{
					if (listCatalog.SelectedIndex == 0)
						_workflowTriggers.LoadCustom(new Guid?(), new Guid?(), false, true, listType.SelectedValue, listSubType.SelectedValue, textFilter, hidePreBuiltTriggers);
					else if (listCatalog.SelectedIndex == 1)
						_workflowTriggers.LoadCustom(new Guid?(), new Guid?(), false, false, listType.SelectedValue, listSubType.SelectedValue, textFilter, hidePreBuiltTriggers);
					else if (listDocType.SelectedIndex == 0)
						_workflowTriggers.LoadCustom(new Guid?(new Guid(listCatalog.SelectedValue)), new Guid?(), false, false, listType.SelectedValue, listSubType.SelectedValue, textFilter, hidePreBuiltTriggers);
					else
						_workflowTriggers.LoadCustom(new Guid?(), new Guid?(new Guid(listDocType.SelectedValue)), false, false, listType.SelectedValue, listSubType.SelectedValue, textFilter, hidePreBuiltTriggers);
				}
			}
		}

		/// <summary>
		/// Shows and refills the sub type list for the selected type; for 'all types', or a type
		/// with no sub types, the list is hidden and its items are left unchanged.
		/// </summary>
		protected void FillSubTypeList()
		{
			if (listType.SelectedIndex == 0)
			{
				labelSubType.Visible = false;
				listSubType.Visible = false;
			}
			else
			{
				WorkflowTrigger workflowTrigger =
					new WorkflowTrigger();
				workflowTrigger.AddTriggerTypes();
				// AddTriggerTypes must fill the new trigger's type list before GetTriggerType can
				// look up the selected type.
				List<WorkflowTrigger.TriggerType> subTypes = workflowTrigger.GetTriggerType(
					listType.SelectedValue).SubTypes;

				if (subTypes == null)
				{
					labelSubType.Visible = false;
					listSubType.Visible = false;
				}
				else
				{
					labelSubType.Visible = true;
					listSubType.Visible = true;
					listSubType.Items.Clear();
					foreach (WorkflowTrigger.TriggerType triggerType in subTypes)
					{
						string description = triggerType.Description;

						// Document type scope uses the doc-type wording and skips sub types meant
						// only for global administration.
						if (IsDocType)
						{
							description = triggerType.DocTypeDescription;
							if (triggerType.DisplayInGlobalAdminScopeOnly) continue;
						}

						listSubType.Items.Add(new ListItem(description, triggerType.SubType));
					}

					WorkflowRule.SortList(listSubType);

					listSubType.Items.Insert(0, new ListItem(
						GetLocalResourceObject("SR_AllSubTypes").ToString(), Guid.Empty.ToString("N")));

					if (listSubType.Items.Count >= 1)
					{
						listSubType.SelectedIndex = 0;

						// The saved sub type is applied only on first load; after a type change on
						// postback the list starts at 'all sub types'.
						if (!IsPostBack && Session["SessionTriggerSubType"] != null)
						{
							ListItem selectItem = listSubType.Items.FindByValue(
								(string)Session["SessionTriggerSubType"]);
							if (selectItem != null)
							{
								listSubType.SelectedValue = selectItem.Value;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds the document type list for the selected catalog, with 'all document types' at
		/// index 0; for catalog index 0 or 1 no types are loaded.
		/// </summary>
		protected void FillDocTypeList()
		{
			listDocType.Items.Clear();

			listDocType.Items.Add(new ListItem(
				GetLocalResourceObject("SR_AllDocumentTypes").ToString(), Guid.Empty.ToString("N")));

			DocTypeCollection docTypes = new DocTypeCollection();
			if (listCatalog.SelectedIndex > 1)
			{
				docTypes.LoadByCatalogId(new Guid(listCatalog.SelectedValue));
			}
			foreach (DocType docType in docTypes)
			{
				listDocType.Items.Add(new ListItem(
					docType.Name, docType.Id.Value.ToString("N")));
			}

			if (listDocType.Items.Count >= 1)
			{
				// Index 1 is the first real document type, the default until a saved choice from
				// Session is applied on first load.
				listDocType.SelectedIndex = 1;

				if (!IsPostBack && Session["SessionDocType"] != null)
				{
					ListItem selectItem = listDocType.Items.FindByValue(
						(string)Session["SessionDocType"]);
					if (selectItem != null)
					{
						listDocType.SelectedValue = selectItem.Value;
					}
				}
			}
		}


		protected void listCatalog_SelectedIndexChanged(object sender, EventArgs e)
		{
			// If a specific catalog is selected, then load the document types
			// for that catalog, otherwise, don't display the document types
			// drop down.
			if (listCatalog.SelectedIndex == 0 || listCatalog.SelectedIndex == 1)
			{
				labelDocType.Visible = false;
				listDocType.Visible = false;
			}
			else
			{
				labelDocType.Visible = true;
				listDocType.Visible = true;
				FillDocTypeList();
			}

			// true sends the grid back to its first page because the result set has changed.
			BindDataGrid(true);
		}

		protected void listDocType_SelectedIndexChanged(object sender, EventArgs e)
		{
			BindDataGrid(true);
		}

		protected void listType_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The sub type list is refilled before binding because LoadTriggers reads its
			// selection.
			FillSubTypeList();
			BindDataGrid(true);
		}

		protected void listSubType_SelectedIndexChanged(object sender, EventArgs e)
		{
			BindDataGrid(true);
		}

		protected void cbHidePreBuilt_CheckedChanged(object sender, EventArgs e)
		{
			// Remember the user's setting
			Session.Add("SessionHidePreBuilt", cbHidePreBuilt.Checked.ToString());
			BindDataGrid(true);
		}

		protected void dgTriggers_PageIndexChanged(object sender, DataGridPageChangedEventArgs e)
		{
			// The new page is stored first because BindDataGrid(false) reads the page back from
			// Session, not from the event.
			Session.Add("SessionTriggerPageNo", e.NewPageIndex);
			BindDataGrid(false);
		}

		protected void ibAddTrigger_Click(object sender, ButtonEventArgs e)
		{
			Response.Redirect(DetailsLocation);
		}

		protected void ibBack_Click(object sender, ButtonEventArgs e)
		{
			Response.Redirect(RedirectLocation);
		}

		protected void ibFilter_Click(object sender, ButtonEventArgs e)
		{
			// The trimmed filter is saved so the next first load can restore it.
			Session.Add("SessionTriggerTextFilter", textFilter.Text.Trim());
			BindDataGrid(true);
		}

		protected void ibClear_Click(object sender, ButtonEventArgs e)
		{
			textFilter.Text = "";
			Session.Add("SessionTriggerTextFilter", textFilter.Text.Trim());
			divClear.Visible = false;
			BindDataGrid(true);
		}

		protected void dgTriggers_ItemCommand(
			object source, DataGridCommandEventArgs e)
		{
			if (e.Item.ItemType == ListItemType.Item
				|| e.Item.ItemType == ListItemType.AlternatingItem
				|| e.Item.ItemType == ListItemType.SelectedItem)
			{
				// DataKeys holds each row's Id value; the N format writes the Guid as 32 hex
				// digits without hyphens for the query string.
				String trigger_id = String.Format("{0:N}", dgTriggers.DataKeys[e.Item.ItemIndex]);

				UrlParams urlParams = null; // type-safe url querystring object
				int index = e.Item.ItemIndex;
				switch (e.CommandName)
				{
					case "Details":
						urlParams = new UrlParams(DetailsLocation);
						urlParams["id"] = trigger_id;
						Response.Redirect(urlParams.Url);
						break;

					case "Duplicate":
						urlParams = new UrlParams(DuplicateLocation);
						urlParams["id"] = trigger_id;
						Response.Redirect(urlParams.Url);
						break;

					case "Delete":
						urlParams = new UrlParams(DeleteLocation);
						urlParams["id"] = trigger_id;
						Response.Redirect(urlParams.Url);
						break;
				}

				// Response.Redirect with one argument ends the response, so this rebind runs only
				// for command names other than the three handled above.
				BindDataGrid(false);
			}
		}

		protected void dgTriggers_ItemDataBound(object sender, DataGridItemEventArgs e)
		{
			if (e.Item.ItemType == ListItemType.Item
				|| e.Item.ItemType == ListItemType.AlternatingItem
				|| e.Item.ItemType == ListItemType.SelectedItem)
			{
				// Each row reloads its trigger by the id in the hidden Id column; if that text is
				// not a Guid or no trigger is found, the row is left as bound.
				WorkflowTrigger trigger = new WorkflowTrigger();

				if (this.colIdIndex > -1)
				{
					Guid id;
					try { id = new Guid(e.Item.Cells[colIdIndex].Text); }
					catch { return; }
					if (!trigger.LoadByPrimaryKey(id)) return;
				}

				// Triggers with UI editing disabled get a view icon and lose the delete button; in
				// document type scope they also lose duplicate unless the trigger's own scope is
				// document type.
				if (trigger.DisableUIEdit.Value)
				{
					ImageButton ibDetails = e.Item.FindControl("ibDetails") as ImageButton;
					if (ibDetails != null)
						ibDetails.ImageUrl = "~/Classic/images/view.png";

					ImageButton ibDelete = e.Item.FindControl("ibDelete") as ImageButton;
					if (ibDelete != null)
						ibDelete.Visible = false;

					if (this.IsDocType && trigger.ActiveTriggerType.ScopeType
						!= WorkflowRule.ScopeType.DocType)
					{
						ImageButton ibDuplicate = e.Item.FindControl("ibDuplicate") as ImageButton;
						if (ibDuplicate != null)
							ibDuplicate.Visible = false;
					}
				}

				// The type and sub type cells hold raw bound values and are overwritten here with
				// display descriptions; a trigger with no matching sub type shows an en dash.
				WorkflowTrigger.TriggerType type = trigger.GetTriggerType(trigger.Type);
				WorkflowTrigger.TriggerType subType = type.GetTriggerSubType(trigger.SubType);

				if (colTypeIndex > -1) e.Item.Cells[colTypeIndex].Text = type.DocTypeDescription;
				if (colSubTypeIndex > -1)
				{
					if (subType == null)
						e.Item.Cells[colSubTypeIndex].Text = "&ndash;";
					else
						e.Item.Cells[colSubTypeIndex].Text = subType.DocTypeDescription;
				}

				if (colCatalogIndex > -1)
				{
					// The catalog comes from the trigger's own catalog id, or else from its
					// document type's catalog; a trigger with neither shows an en dash.
					if (trigger.CatalogId != null)
						e.Item.Cells[colCatalogIndex].Text = trigger.UpToCatalogByCatalogId.Name;
					else if (trigger.DocTypeId != null)
						e.Item.Cells[colCatalogIndex].Text = trigger.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;
					else
						e.Item.Cells[colCatalogIndex].Text = "&ndash;";
				}

				if (colDocTypeIndex > -1)
				{
					if (trigger.DocTypeId != null)
						e.Item.Cells[colDocTypeIndex].Text = trigger.UpToDocTypeByDocTypeId.Name;
					else
						e.Item.Cells[colDocTypeIndex].Text = "&ndash;";
				}

				if (colDetailsIndex > -1)
				{
                    trigger.ActiveTriggerType.RenderAbstractDetails(e.Item.Cells[colDetailsIndex]);
				}
			}
		}

		/// <summary>
		/// resetPage true starts at page 0; false restores the page stored in Session, which the
		/// page-change and first-load paths rely on.
		/// </summary>
		private void BindDataGrid(bool resetPage)
		{
			LoadTriggers();

			if (resetPage)
			{
				dgTriggers.CurrentPageIndex = 0;
			}
			else
			{
				// This greatly simplifies the process of renumbering things fter a delete
				// takes place because the delete just redirects to itself (it feels a lot
				// easier to me than trying to update the datagrid)!
				Session.Add("SessionTriggerPageNo",
					dgTriggers.SetPageFromSession(Session["SessionTriggerPageNo"], _workflowTriggers.Count));
			}

			// Columns are added only while colIdIndex is -1, so the first bind on a control
			// instance adds them and later binds reuse them; positions come from IndexOf because
			// columns declared in markup come first, so with one declared column in global scope
			// Id lands at 1, Catalog 2, Doc Type 3, Type 4, Sub Type 5, Name 6, Details 7.
			if (colIdIndex == -1)
			{
				// Id column
				BoundColumn column = new BoundColumn();
				column.DataField = "Id";
				// This hidden column carries the id that dgTriggers_ItemDataBound reads to reload
				// each row's trigger.
				column.Visible = false;
				dgTriggers.Columns.Add(column);
				colIdIndex = dgTriggers.Columns.IndexOf(column);

				if (!IsDocType)
				{
					// Catalog column
					TemplateColumn templateColumn = new TemplateColumn();
					templateColumn.HeaderText = GetLocalResourceObject("SR_Catalog").ToString();
					dgTriggers.Columns.Add(templateColumn);
					colCatalogIndex = dgTriggers.Columns.IndexOf(templateColumn);

					//// Doc Type column
					templateColumn = new TemplateColumn();
					templateColumn.HeaderText = GetLocalResourceObject("SR_DocType").ToString();
					dgTriggers.Columns.Add(templateColumn);
					colDocTypeIndex = dgTriggers.Columns.IndexOf(templateColumn);
				}

				// Type column
				column = new BoundColumn();
				column.DataField = "Type";
				column.HeaderText = GetLocalResourceObject("SR_Type").ToString();
				column.SortExpression = column.DataField;
				column.ItemStyle.Font.Bold = true;
				dgTriggers.Columns.Add(column);
				colTypeIndex = dgTriggers.Columns.IndexOf(column);

				// Sub Type column
				column = new BoundColumn();
				column.DataField = "SubType";
				column.HeaderText = GetLocalResourceObject("SR_SubType").ToString();
				column.SortExpression = column.DataField;
				dgTriggers.Columns.Add(column);
				colSubTypeIndex = dgTriggers.Columns.IndexOf(column);

				// Name column
				column = new BoundColumn();
				column.DataField = "Name";
				column.HeaderText = GetLocalResourceObject("SR_Name").ToString();
				column.SortExpression = column.DataField;
				dgTriggers.Columns.Add(column);

				// Details column
				TemplateColumn templateColumn1 = new TemplateColumn();
				templateColumn1.HeaderText = GetLocalResourceObject("SR_Details").ToString();
				dgTriggers.Columns.Add(templateColumn1);
				colDetailsIndex = dgTriggers.Columns.IndexOf(templateColumn1);

				// Setting DataKeyField to Id fills the DataKeys collection that
				// dgTriggers_ItemCommand reads.
				dgTriggers.DataKeyField = "Id";
			}

			// bindata
			dgTriggers.DataSource = _workflowTriggers;
			// The row count is passed with the data source for the grid's paging information.
			dgTriggers.DataBind(_workflowTriggers.Count);
		}
	}
}
