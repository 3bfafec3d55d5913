/*
 * Shows workflow rules in a paged grid that can be filtered by trigger type, sub-type, catalog,
 * document type, free text and a hide-pre-built checkbox. It runs in one of two modes. With
 * IsDocType set, it is scoped to the document type in _editDocTypeId and hides the catalog and
 * document type pickers; otherwise those pickers drive the query. On first load OnLoad fills the
 * lists, restores earlier selections from session and binds. Each change handler calls
 * BindDataGrid, which runs LoadRules, adds columns once per control instance, and binds;
 * ItemDataBound then reloads each rule to fill the computed cells and adjust the row buttons.
 * OnUnload writes the selections back to session for the next first load.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using EntitySpaces.Core;
using Infragistics.WebUI.WebDataInput;
using Dravobex.NetExt;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Controls;

namespace Dravobex.ContentCentral.WebUI.Admin
{
	public partial class wucWorkflowRules : System.Web.UI.UserControl
	{
		/// <summary>
		/// Refilled by LoadRules on every BindDataGrid call. It serves as the grid's data source,
		/// and its Count drives paging.
		/// </summary>
		private WorkflowRuleCollection _workflowRules = new WorkflowRuleCollection();

		/// <summary>
		/// Session key for the text filter. It is written by the Filter and Clear buttons and read
		/// back only on first load.
		/// </summary>
		private const string sessionWorkflowRulesFilter = "sessionWorkflowRulesFilter";

		/// <summary>
		/// Read in OnLoad, so it must be set before the control loads. It also decides which grid
		/// columns are created.
		/// </summary>
		public bool IsDocType { get; set; }

		/// <summary>
		/// Used only when IsDocType is true. It loads the location header and is passed as the
		/// document type id to every LoadCustom call.
		/// </summary>
		public Guid _editDocTypeId { get; set; }

		public string RedirectLocation { get; set; }
		/// <summary>
		/// Used by Add with no id, and by the row Details command with an id query parameter
		/// appended through UrlParams.
		/// </summary>
		public string DetailsLocation { get; set; }
		public string DuplicateLocation { get; set; }
		public string DeleteLocation { get; set; }

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Puts the filter button's UniqueID in the hidden __EVENTTARGET field, so a postback
			// that leaves this value unchanged is raised as an ibFilter click.
			Parent.Page.ClientScript.RegisterHiddenField("__EVENTTARGET", ibFilter.UniqueID);

			// The lists are built and session selections restored only on the first request. On
			// postbacks the lists keep their items and selections through view state.
			if (!IsPostBack)
			{
				if (IsDocType)
				{
					// Fills the location header with the catalog and document type names. An empty
					// description hides its table row instead of showing a blank.
					DocType dt = new DocType();
					dt.LoadByPrimaryKey(_editDocTypeId);

                    labelCatalogName.Text = dt.UpToCatalogByCatalogId.Name;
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
				}
				else
				{
					tableLocation.Visible = false;
				}

				if (Session["SessionHidePreBuilt"] != null)
				{
					// Stored as the string form of a bool by cbHidePreBuilt_CheckedChanged, so
					// bool.Parse reads it back.
					bool visible = bool.Parse((string)Session["SessionHidePreBuilt"]);
					cbHidePreBuilt.Checked = visible;
				}

				if (Session[sessionWorkflowRulesFilter] != null)
				{
					var filter = (string)Session[sessionWorkflowRulesFilter];
					if (!string.IsNullOrEmpty(filter))
					{
						textFilter.Text = filter;
					}
				}

				var trigger = new WorkflowTrigger();
				trigger.AddTriggerTypes();

				foreach (WorkflowTrigger.TriggerType ttype in trigger.Types)
				{
					listType.Items.Add(new ListItem(ttype.Description, ttype.Type));
				}
				// Sorting happens before the "all types" entry is inserted, which keeps that entry
				// at index 0. LoadRules and FillSubTypeList treat index 0 as "no type filter".
				WorkflowRule.SortList(listType);

				listType.Items.Insert(0, new ListItem(GetLocalResourceObject("SR_AllTypes").ToString(), Guid.Empty.ToString("N")));
				// Always true after the insert. A stored type is restored only if it is still in
				// the list; otherwise "all types" stays selected.
				if (listType.Items.Count >= 1)
				{
					listType.SelectedIndex = 0;
					if (Session["SessionTriggerType"] != null)
					{
						var item = listType.Items.FindByValue(((string)Session["SessionTriggerType"]));
						if (item != null)
						{
							listType.SelectedValue = item.Value;
						}
					}
				}

				// Must run after listType's selection is restored, because the sub-types come from
				// the selected type.
				FillSubTypeList();

				if (IsDocType)
				{
					labelCatalog.Visible = false;
					labelDocType.Visible = false;
					listCatalog.Visible = false;
					listDocType.Visible = false;
					hrSeparator.Visible = false;
				}
				else
				{
					// Fixed layout that LoadRules and listCatalog_SelectedIndexChanged rely on by
					// index: 0 is "global only", 1 is "all catalogs", and 2 onward are catalogs
					// whose value is the Guid in N format.
					listCatalog.Items.Add(new ListItem(GetLocalResourceObject("SR_GlobalOnly").ToString(),
					                                   "IdGlobal"));
					listCatalog.Items.Add(new ListItem(GetLocalResourceObject("SR_AllCatalogs").ToString(),
					                                   Guid.Empty.ToString("N")));

					CatalogCollection colCatalogs = new CatalogCollection();
					colCatalogs.LoadAll();
					foreach (Catalog catalog in colCatalogs)
					{
						listCatalog.Items.Add(
							new ListItem(catalog.Name, catalog.Id.Value.ToString("N")));
					}

					if (listCatalog.Items.Count >= 2)
					{
						// Defaults to index 2, the first loaded catalog, before any stored catalog
						// value is tried.
						listCatalog.SelectedIndex = 2;
						if (Session["SessionCatalog"] != null)
						{
							var item = listCatalog.Items.FindByValue((string)Session["SessionCatalog"]);
							if (item != null)
							{
								listCatalog.SelectedValue = item.Value;
							}
						}
					}

					// A document type list exists only for a specific catalog (index 2 onward).
					// Indices 0 and 1 hide it.
					if (listCatalog.SelectedIndex > 1) // user has picked a catalog
					{
						FillDocTypeList();
					}
					else // load all
					{
						labelDocType.Visible = false;
						listDocType.Visible = false;
					}
				}
				// Passes false so the page number saved in session is reapplied instead of
				// resetting to the first page.
				BindDataGrid(false);
			}
			// Runs on every request, so the Clear link appears only when the filter has non-blank
			// text.
			divClear.Visible = !String.IsNullOrEmpty(textFilter.Text.Trim());
		}

		protected override void OnUnload(EventArgs e)
		{
			// Saves every selection, including those of hidden lists, so the next first load in
			// this session can restore them.
			Session.Add("SessionTriggerType", listType.SelectedValue);	
			Session.Add("SessionTriggerSubType", listSubType.SelectedValue);
			Session.Add("SessionCatalog", listCatalog.SelectedValue);
			Session.Add("SessionDocType", listDocType.SelectedValue);

			base.OnUnload(e);
		}

		/// <summary>
		/// Turns the list selections into one LoadCustom call. Its arguments are catalog id,
		/// document type id, three flags, trigger type, sub-type, filter and hide-pre-built. Index
		/// 0 of listType or listSubType passes null for that part.
		/// </summary>
		protected void LoadRules()
		{
			string filter = textFilter.Text.Trim();

			bool hidePreBuilt = cbHidePreBuilt.Checked;
			// In document type mode, every call passes _editDocTypeId with the third flag set.
			// Only the type and sub-type vary.
			if(IsDocType)
            {
				if(listType.SelectedIndex == 0)
				{
					_workflowRules.LoadCustom(null, _editDocTypeId, false, false, true, null, null, filter, hidePreBuilt);
				}
				else
				{
					if(listSubType.SelectedIndex == 0)
					{
						_workflowRules.LoadCustom(null, _editDocTypeId, false, false, true, listType.SelectedValue, null, filter, hidePreBuilt);
					}
					else
					{
						_workflowRules.LoadCustom(null, _editDocTypeId, false, false, true, listType.SelectedValue, listSubType.SelectedValue, filter, hidePreBuilt);
					}
				}
			}
			else
			{
                // Global mode. Catalog index 0 sets the second flag, and index 1 passes neither
                // id. Index 2 onward passes the catalog Guid, or the document type Guid when a
                // document type past "all" (index 0) is picked.
                if(listType.SelectedIndex == 0)
                {
                    if(listCatalog.SelectedIndex == 0)
                    {
						_workflowRules.LoadCustom(null, null, false, true, false, null, null, filter, hidePreBuilt);
                    }
                    else if(listCatalog.SelectedIndex == 1)
                    {
						_workflowRules.LoadCustom(null, null, true, false, false, null, null, filter, hidePreBuilt);
                    }
                    else
                    {
                        if(listDocType.SelectedIndex == 0)
                        {
							// The list values were written with ToString("N"), and new Guid parses
							// that 32-digit form back.
							_workflowRules.LoadCustom(new Guid(listCatalog.SelectedValue), null, false, false, false, null, null, filter, hidePreBuilt);
                        }
                        else
                        {
							_workflowRules.LoadCustom(null, new Guid(listDocType.SelectedValue), false, false, false, null, null, filter, hidePreBuilt);
                        }
                    }
                }
                else
                {
                    if(listSubType.SelectedIndex == 0)
                    {
                        if(listCatalog.SelectedIndex == 0)
                        {
							_workflowRules.LoadCustom(null, null, false, true, false, listType.SelectedValue, null, filter, hidePreBuilt);
                        }
                        else if(listCatalog.SelectedIndex == 1)
                        {
							_workflowRules.LoadCustom(null, null, false, false, false, listType.SelectedValue, null, filter, hidePreBuilt);
                        }
                        else
                        {
                            if(listDocType.SelectedIndex == 0)
                            {
								_workflowRules.LoadCustom(new Guid(listCatalog.SelectedValue), null, false, false, false, listType.SelectedValue, null, filter, hidePreBuilt);
                            }
                            else
                            {
								_workflowRules.LoadCustom(null, new Guid(listDocType.SelectedValue), false, false, false, listType.SelectedValue, null, filter, hidePreBuilt);
                            }
                        }
                    }
                    else
                    {
                        if(listCatalog.SelectedIndex == 0)
                        {
							_workflowRules.LoadCustom(null, null, false, true, false, listType.SelectedValue, listSubType.SelectedValue, filter, hidePreBuilt);
                        }
                        else if(listCatalog.SelectedIndex == 1)
                        {
							_workflowRules.LoadCustom(null, null, false, false, false, listType.SelectedValue, listSubType.SelectedValue, filter, hidePreBuilt);
                        }
                        else
                        {
                            if(listDocType.SelectedIndex == 0)
                            {
								_workflowRules.LoadCustom(new Guid(listCatalog.SelectedValue), null, false, false, false, listType.SelectedValue, listSubType.SelectedValue, filter, hidePreBuilt);
                            }
                            else
                            {
								_workflowRules.LoadCustom(null, new Guid(listDocType.SelectedValue), false, false, false, listType.SelectedValue, listSubType.SelectedValue, filter, hidePreBuilt);
                            }
                        }
                    }
                }
            }
		}

        /// <summary>
        /// Hides the sub-type picker when "all types" is selected or the type has no sub-types.
        /// Otherwise it rebuilds the picker from the selected type's sub-types.
        /// </summary>
        protected void FillSubTypeList()
        {
            if(listType.SelectedIndex == 0)
            {
                labelSubType.Visible = false;
                listSubType.Visible = false;
                return;
            }

			var trigger = new WorkflowTrigger();
			trigger.AddTriggerTypes();

			var list = trigger.GetTriggerType(listType.SelectedValue).SubTypes;
			if(list == null)
            {
                labelSubType.Visible = false;
                listSubType.Visible = false;
                return;
            }

            labelSubType.Visible = true;
            listSubType.Visible = true;
            // Cleared first because this runs again on every type change.
            listSubType.Items.Clear();
            foreach(WorkflowTrigger.TriggerType ttype in list)
            {
                string description = ttype.Description;
                // In document type mode, each sub-type shows its DocTypeDescription, and sub-types
                // flagged DisplayInGlobalAdminScopeOnly are left out.
                if(IsDocType)
                {
                    description = ttype.DocTypeDescription;
                    if(ttype.DisplayInGlobalAdminScopeOnly)
                    {
                        continue;
                    }
                }

                listSubType.Items.Add(new ListItem(description, ttype.SubType));
            }
            WorkflowRule.SortList(listSubType);

            listSubType.Items.Insert(0, new ListItem(GetLocalResourceObject("SR_AllSubTypes").ToString(), Guid.Empty.ToString("N")));
            if(listSubType.Items.Count >= 1)
            {
                listSubType.SelectedIndex = 0;
                // The stored sub-type is restored only on first load. After a type change on
                // postback the selection stays at "all sub-types".
                if(IsPostBack == false && Session["SessionTriggerSubType"] != null)
                {
                    var item = listSubType.Items.FindByValue((string)Session["SessionTriggerSubType"]);
                    if(item != null)
                    {
                        listSubType.SelectedValue = item.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the document type list: "all document types" at index 0, then the selected
        /// catalog's document types with Guid N values.
        /// </summary>
        protected void FillDocTypeList()
        {
            listDocType.Items.Clear();
            listDocType.Items.Add(new ListItem(GetLocalResourceObject("SR_AllDocumentTypes").ToString(),
                                               Guid.Empty.ToString("N")));
            DocTypeCollection colDocTypes = new DocTypeCollection();
            if(listCatalog.SelectedIndex > 1) // user has picked a catalog
            {
                colDocTypes.LoadByCatalogId(new Guid(listCatalog.SelectedValue));
            }
            foreach(DocType dt in colDocTypes)
            {
                listDocType.Items.Add(
                    new ListItem(dt.Name, dt.Id.Value.ToString("N")));
            }
            if(listDocType.Items.Count >= 1)
            {
                // Defaults to index 1, the catalog's first document type, rather than "all". A
                // stored choice is restored only on first load.
                listDocType.SelectedIndex = 1;
                if(IsPostBack == false && Session["SessionDocType"] != null)
                {
                    var item = listDocType.Items.FindByValue((string)Session["SessionDocType"]);
                    if(item != null)
                    {
                        listDocType.SelectedValue = item.Value;
                    }
                }
            }
        }

        /// <summary>
        /// "Global only" and "all catalogs" hide the document type list. A specific catalog refills
        /// it, and any change returns to the first page.
        /// </summary>
        protected void listCatalog_SelectedIndexChanged(object sender, EventArgs e)
        {
            if(listCatalog.SelectedIndex == 0 || listCatalog.SelectedIndex == 1)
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
            BindDataGrid(true);
        }

        protected void listDocType_SelectedIndexChanged(object sender, EventArgs e)
		{
			BindDataGrid(true);
		}

		protected void listType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The sub-types are rebuilt before binding so that LoadRules reads a sub-type that
            // belongs to the new type.
            FillSubTypeList();
            BindDataGrid(true);
        }

        protected void listSubType_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindDataGrid(true);
        }

        protected void cbHidePreBuilt_CheckedChanged(object sender, EventArgs e)
        {
            // Stored as a string to match the bool.Parse in OnLoad.
            Session.Add("SessionHidePreBuilt", cbHidePreBuilt.Checked.ToString());
            BindDataGrid(true);
        }
		
        protected void dgRules_PageIndexChanged(object sender, DataGridPageChangedEventArgs e)
        {
            // Saves the new page number first; BindDataGrid(false) then applies it through
            // SetPageFromSession.
            Session.Add("SessionRulePageNo", e.NewPageIndex);
            BindDataGrid(false);
        }

        protected void ibAddRule_Click(object sender, ButtonEventArgs e)
        {
            Response.Redirect(DetailsLocation);
        }

        protected void ibBack_Click(object sender, ButtonEventArgs e)
        {
            Response.Redirect(RedirectLocation);
        }

		protected void ibFilter_Click(object sender, ButtonEventArgs e)
		{
			// The trimmed filter is saved for the next first load. Binding resets to page 1
			// because the result set changes.
			Session.Add(sessionWorkflowRulesFilter, textFilter.Text.Trim());
			BindDataGrid(true);
		}

		protected void ibClear_Click(object sender, ButtonEventArgs e)
		{
			// The empty filter is stored too, so a later first load does not bring back the old
			// text.
			textFilter.Text = "";
			Session.Add(sessionWorkflowRulesFilter, textFilter.Text.Trim());
			divClear.Visible = false;
			BindDataGrid(true);
		}

		protected void dgRules_ItemCommand(object source, DataGridCommandEventArgs e)
		{
			if(e.Item.ItemType == ListItemType.Item ||
				e.Item.ItemType == ListItemType.AlternatingItem ||
				e.Item.ItemType == ListItemType.SelectedItem)
			{
				// DataKeys holds the rule Id because DataKeyField is set in BindDataGrid. The
				// {0:N} format gives the Guid as 32 hex digits without hyphens.
				string id = String.Format("{0:N}", dgRules.DataKeys[e.Item.ItemIndex]);
				int index = e.Item.ItemIndex;
				UrlParams u = null;

				// Response.Redirect(string) ends the response, so the rebinding below runs only
				// for other command names.
				switch(e.CommandName)
				{
					case "Details":
						u = new UrlParams(DetailsLocation);
						u["id"] = id;
						Response.Redirect(u.Url);
						break;

					case "Duplicate":
						u = new UrlParams(DuplicateLocation);
						u["id"] = id;
						Response.Redirect(u.Url);
						break;

					case "Delete":
						u = new UrlParams(DeleteLocation);
						u["id"] = id;
						Response.Redirect(u.Url);
						break;
				}

				BindDataGrid(false);
			}
		}

		/// <summary>
		/// Reloads each data row's rule by the text of the hidden Id cell. If that text does not
		/// parse as a Guid, or no rule has that key, the row keeps its plain bound values.
		/// </summary>
		protected void dgRules_ItemDataBound(object sender, DataGridItemEventArgs e)
		{
			if(e.Item.ItemType == ListItemType.Item ||
				e.Item.ItemType == ListItemType.AlternatingItem ||
				e.Item.ItemType == ListItemType.SelectedItem)
			{
				WorkflowRule workflowRule = new WorkflowRule();
				if (colIdIndex > -1)
				{
					Guid id;
					try
					{
						id = new Guid(e.Item.Cells[colIdIndex].Text);
					}
					catch
					{
						return;
					}

					if (!workflowRule.LoadByPrimaryKey(id))
					{
						return;
					}
				}

				// Rules with DisableUIEdit get a view icon in place of the edit icon and no Delete
				// button. In document type mode, Duplicate is also hidden unless the primary
				// trigger's scope is Global.
				if (workflowRule.DisableUIEdit.Value)
				{
					ImageButton btnDetails = e.Item.FindControl("ibDetails") as ImageButton;
					if (btnDetails != null)
					{
						btnDetails.ImageUrl = "~/Classic/images/view.png";
					}

					ImageButton btnDelete = e.Item.FindControl("ibDelete") as ImageButton;
					if (btnDelete != null)
					{
						btnDelete.Visible = false;
					}

					if (IsDocType)
					{
						if (workflowRule.UpToWorkflowRuleTriggerByPrimaryWorkflowRuleTriggerId.UpToWorkflowTriggerByWorkflowTriggerId.ActiveTriggerType.ScopeType != WorkflowRule.ScopeType.Global)
						{
							ImageButton btnDupl = e.Item.FindControl("ibDuplicate") as ImageButton;
							if (btnDupl != null)
							{
								btnDupl.Visible = false;
							}
						}
					}
				}

				// Replaces the bound Enabled value with localized yes/no text.
				if (colEnabledIndex > -1)
				{
					if (workflowRule.Enabled.Value)
					{
						e.Item.Cells[colEnabledIndex].Text = GetLocalResourceObject("SR_Yes").ToString();
					}
					else
					{
						e.Item.Cells[colEnabledIndex].Text = GetLocalResourceObject("SR_No").ToString();
					}
				}

				// The catalog and document type are reached through the rule's document type.
				// Rules without one show an en dash entity in both cells.
				if (colCatalogIndex > -1)
				{
					if (workflowRule.DocTypeId.HasValue)
					{
						e.Item.Cells[colCatalogIndex].Text = workflowRule.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;
					}
					else
					{
						e.Item.Cells[colCatalogIndex].Text = "&ndash;";
					}
				}

				if (colDocTypeIndex > -1)
				{
					if (workflowRule.DocTypeId.HasValue)
					{
						e.Item.Cells[colDocTypeIndex].Text = workflowRule.UpToDocTypeByDocTypeId.Name;
					}
					else
					{
						e.Item.Cells[colDocTypeIndex].Text = "&ndash;";
					}
				}

				if (colPrimaryTriggerIndex > -1)
				{
					// AddTriggerTypes has to run before GetTriggerType, as in FillSubTypeList. The
					// cell reads "<type's DocTypeDescription>::<active trigger's Description>".
					WorkflowTrigger trigger = workflowRule.UpToWorkflowRuleTriggerByPrimaryWorkflowRuleTriggerId.UpToWorkflowTriggerByWorkflowTriggerId;
					trigger.AddTriggerTypes();
					WorkflowTrigger.TriggerType data = trigger.GetTriggerType(trigger.Type);
					e.Item.Cells[colPrimaryTriggerIndex].Text = data.DocTypeDescription + "::" + trigger.ActiveTriggerType.Description;
				}
			}
		}
		
		#region methods

		/// <summary>
		/// Grid column positions, with -1 meaning "not created yet". The catalog and document type
		/// positions stay -1 in document type mode, which skips those cells in ItemDataBound.
		/// </summary>
		private int colIdIndex = -1;
		private int colEnabledIndex = -1;
		private int colCatalogIndex = -1;
		private int colDocTypeIndex = -1;
		private int colPrimaryTriggerIndex = -1;
		/// <summary>
		/// Queries the rules, sets the page, adds the columns if they are missing, then binds.
		/// resetPage is true when the filters change, so the view returns to the first page.
		/// </summary>
		private void BindDataGrid(bool resetPage)   
		{
			LoadRules();
			
			if(resetPage)
			{
				dgRules.CurrentPageIndex = 0;
			}
			else
			{
				// Hands the stored page and the rule count to SetPageFromSession and stores its
				// result back in session.
				Session.Add("SessionRulePageNo", dgRules.SetPageFromSession(Session["SessionRulePageNo"], _workflowRules.Count));
			}

			// Columns are added in this order: hidden Id, Enabled, Catalog and Document Type
			// (global mode only), Name, Description (document type mode only), Primary Trigger.
			// Positions come from IndexOf, so they count any columns declared ahead of these.
			if(colIdIndex == -1) // Bind using visible columns on first pass...
			{
				BoundColumn boundCol = new BoundColumn();

				//---
				//  Id
				//---
				boundCol.DataField = "Id";
				boundCol.Visible = false;
				dgRules.Columns.Add(boundCol);
				colIdIndex = dgRules.Columns.IndexOf(boundCol);

				//---
				//  Enabled
				//---
				boundCol = new BoundColumn();
				boundCol.DataField = "Enabled";
				boundCol.HeaderText = GetLocalResourceObject("SR_Enabled").ToString();
				boundCol.SortExpression = boundCol.DataField;
				dgRules.Columns.Add(boundCol);
				colEnabledIndex = dgRules.Columns.IndexOf(boundCol);

				if(IsDocType == false)
				{
					//---
					//  Catalog
					//---
					TemplateColumn templateCol = new TemplateColumn();
					templateCol.HeaderText = GetLocalResourceObject("SR_Catalog").ToString();
					dgRules.Columns.Add(templateCol);
					colCatalogIndex = dgRules.Columns.IndexOf(templateCol);

					//---
					//  Document Type
					//---
					templateCol = new TemplateColumn();
					templateCol.HeaderText = GetLocalResourceObject("SR_DocType").ToString();
					dgRules.Columns.Add(templateCol);
					colDocTypeIndex = dgRules.Columns.IndexOf(templateCol);
				}

				//---
				//  Name
				//---
				boundCol = new BoundColumn();
				boundCol.DataField = "Name";
				boundCol.HeaderText = GetLocalResourceObject("SR_Name").ToString();
				boundCol.SortExpression = boundCol.DataField;
				boundCol.ItemStyle.Font.Bold = true;
				dgRules.Columns.Add(boundCol);

				if(IsDocType)
				{
					//---
					//  Description
					//---
					boundCol = new BoundColumn();
					boundCol.DataField = "Description";
					boundCol.HeaderText = GetLocalResourceObject("SR_Description").ToString();
					boundCol.SortExpression = boundCol.DataField;
					dgRules.Columns.Add(boundCol);
				}

				//---
				//  Primary Trigger
				//---
				TemplateColumn templateCol1 = new TemplateColumn();
				templateCol1.HeaderText = GetLocalResourceObject("SR_PrimaryTrigger").ToString();
				dgRules.Columns.Add(templateCol1);
				colPrimaryTriggerIndex = dgRules.Columns.IndexOf(templateCol1);

				// Makes DataKeys hold each rule's Id for dgRules_ItemCommand.
				dgRules.DataKeyField = "Id";
			}

			dgRules.DataSource = _workflowRules;
			// Uses the DataGridWithPageInfo overload, which also receives the total rule count.
			dgRules.DataBind(_workflowRules.Count);
		}
		#endregion
	}
}
