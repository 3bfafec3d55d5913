/*
 * Lists message templates in a paged DataGrid, filtered by message type, catalog, doc type, name
 * text and a hide pre-built flag. In doc type mode (IsDocType with _editDocTypeId) only that doc
 * type's templates are shown, and the catalog and doc type dropdowns are hidden. On the first
 * request OnLoad builds the dropdowns and restores earlier choices from session; OnUnload writes
 * the dropdown selections back. Grid refreshes go through BindDataGrid, which reloads templates
 * from the current selections via LoadTemplates, adds columns once and binds. Row commands
 * redirect to locations set by the hosting page.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Dravobex.NetExt;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.SearchEngine;
using Dravobex.ContentCentral.WebUI.Admin;
using Infragistics.WebUI.WebDataInput;


namespace Dravobex.ContentCentral.WebUI.Admin
{
	public class wucMessageTemplates : System.Web.UI.UserControl
	{
		#region controls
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
		protected Dravobex.ContentCentral.WebUI.Controls.DataGridWithPageInfo dgTemplates;
		protected Infragistics.WebUI.WebDataInput.WebImageButton ibAddTemplate;
		protected System.Web.UI.WebControls.TextBox textFilter;
		protected Infragistics.WebUI.WebDataInput.WebImageButton ibFilter;
		protected System.Web.UI.HtmlControls.HtmlGenericControl divClear;
		protected Infragistics.WebUI.WebDataInput.WebImageButton ibClear;
		protected System.Web.UI.WebControls.CheckBox cbHidePreBuilt;
		protected Infragistics.WebUI.WebDataInput.WebImageButton ibBack;
		#endregion
		#region private members
		private const string sessionMessageTemplatesFilter = "sessionMessageTemplatesFilter";
		/// <summary>
		/// Recomputed from the query string in every OnLoad. During a postback, click handlers run
		/// after Load, so they see the current value.
		/// </summary>
		private bool workflowRedirect;
		/// <summary>
		/// Filled by LoadTemplates and bound as the grid's data source. Its Count also feeds page
		/// restoring and DataBind.
		/// </summary>
		private MessageTemplateCollection _messageTemplates = new MessageTemplateCollection();
		#endregion
		#region public properties
		/// <summary>
		/// The hosting page must set IsDocType and _editDocTypeId before OnLoad, because the first
		/// request reads them to load the doc type and to choose which dropdowns and columns exist.
		/// </summary>
		public bool IsDocType { get; set; } = false;
		public Guid _editDocTypeId { get; set; }
		public string RedirectLocation { get; set; }
		public string DetailsLocation { get; set; }
		public string DuplicateLocation { get; set; }
		public string DeleteLocation { get; set; }
		#endregion
		/////////////////////////////////////////////////////////////////////////
		#region events - used to set properties above when control is used
		/////////////////////////////////////////////////////////////////////////

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Purpose: Name of control that will cause postback.
			// __EVENTARGUMENT is always null if it resolves to a TextBox (or similar) control.
			// We do this once to apply to any textbox that may need to have javascript page submit on _ENTER_KEY_PRESS.
			Parent.Page.ClientScript.RegisterHiddenField("__EVENTTARGET", ibFilter.UniqueID);
			
			// Only the exact value "1" turns on workflow mode, which makes every redirect below
			// carry workflow=1 forward.
			if ((Request.QueryString["workflow"] != null) && (Request.QueryString["workflow"] == "1"))
			{
				workflowRedirect = true;
			}

			// On postbacks this block is skipped, so only the event handlers below rebind the
			// grid.
			if (!Page.IsPostBack)
			{								
				// setup location info
				if (this.IsDocType)
				{
					// Loads the doc type being edited to show its catalog and doc type names. A
					// missing description hides its row rather than showing it empty.
					DocType _docType = new DocType();
					_docType.LoadByPrimaryKey(_editDocTypeId);

					this.labelCatalogName.Text = _docType.UpToCatalogByCatalogId.Name;
					if (!String.IsNullOrEmpty(_docType.UpToCatalogByCatalogId.Description))
					{
						this.labelCatalogDescription.Text = _docType.UpToCatalogByCatalogId.Description;
					}
					else
					{
						this.trCatalogDescription.Visible = false;
					}

					this.uxDocType.Text = _docType.Name;
					if (!String.IsNullOrEmpty(_docType.Description))
					{
						this.uxDocTypeDescription.Text = _docType.Description;
					}
					else
					{
						this.trDocTypeDescription.Visible = false;
					}
				}
				else
				{
					tableLocation.Visible = false;
				}


				// filter stuff
				if (Session["SessionHidePreBuilt"] != null)
				{
					bool _session_hide_pre_built;
					// cbHidePreBuilt_CheckedChanged stores the flag as the text of bool.ToString,
					// so Boolean.Parse can read it back.
					_session_hide_pre_built = Boolean.Parse((string)Session["SessionHidePreBuilt"]);
					this.cbHidePreBuilt.Checked = _session_hide_pre_built;
				}

				if (Session[sessionMessageTemplatesFilter] != null)
				{
					string _templateFilter = (string)Session[sessionMessageTemplatesFilter];
                    if (!String.IsNullOrEmpty(_templateFilter))
                    {
                        textFilter.Text = _templateFilter;
                    }
				}


				// setup the dropdown lists
				foreach (MessageTemplate.MessageType _type in Enum.GetValues(typeof(MessageTemplate.MessageType)))
				{
					// Every enum member except the one named Unknown becomes an item. Its value is
					// the member name, which LoadTemplates later parses with Enum.Parse.
					if (_type.ToString() != "Unknown")
					{
						// don't want to show unknowns.
						this.listType.Items.Add(new ListItem(_type.ToLocalizedString<MessageTemplate.MessageType>(), _type.ToString()));
					}
				}

				// The all-types entry goes in at index 0, which LoadTemplates treats as no type
				// filter. The saved selection replaces it only if an item with that value still
				// exists.
				listType.Items.Insert(0, new ListItem(this.GetLocalResourceObject("SR_AllTypes").ToString(), Guid.Empty.ToString("N")));
				if (listType.Items.Count >= 1)
				{
					listType.SelectedIndex = 0;
					if (Session["SessionMessageType"] != null)
					{
						ListItem _listItem;
						_listItem = listType.Items.FindByValue((string)Session["SessionMessageType"]);
						if (_listItem != null)
						{
							listType.SelectedValue = _listItem.Value;
						}
					}
				}

				// if its doctype only, need to hide the catalog,doctypeid labels+combo boxes
				// and the hr between them and the grid
				if (this.IsDocType)
				{
					this.labelCatalog.Visible = false;
					this.labelDocType.Visible = false;
					this.listCatalog.Visible = false;
					this.listDocType.Visible = false;
					this.hrSeparator.Visible = false;
				}
				else
				{
					// need special entries in catalog dropdown because messages can
					// be association with all catalogs or docs
					this.listCatalog.Items.Add(new ListItem(this.GetLocalResourceObject("SR_GlobalOnly").ToString(), "IdGlobal"));
					this.listCatalog.Items.Add(new ListItem(this.GetLocalResourceObject("SR_AllCatalogs").ToString(), Guid.Empty.ToString("N")));

					CatalogCollection _catalogs = new CatalogCollection();
					_catalogs.LoadAll();

					foreach (Catalog _catalog in _catalogs)
					{
						// Real catalogs follow the two fixed entries, so they start at index 2.
						// Their values are ids in N format, which LoadTemplates and
						// FillDocTypeList turn back into Guids.
						this.listCatalog.Items.Add(new ListItem(_catalog.Name, ((Guid)_catalog.Id).ToString("N")));
					}

					if (listCatalog.Items.Count >= 2)
					{
						// Index 2, the first real catalog, is the default selection; the saved
						// catalog wins if it is still listed.
						listCatalog.SelectedIndex = 2;
						if (Session["SessionCatalog"] != null)
						{
							ListItem _listItem;
							_listItem = listCatalog.Items.FindByValue((string)Session["SessionCatalog"]);
							if (_listItem != null)
							{
								listCatalog.SelectedValue = _listItem.Value;
							}
						}
					}

					// Only a real catalog has doc types to list, so selecting either fixed entry
					// hides the doc type dropdown instead.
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

				// Binds without resetting the page, so the page number saved in session is
				// restored.
				BindDataGrid(false);
			}

			// Runs on every request, so the clear button shows only while the filter box holds
			// non-blank text.
			this.divClear.Visible = (!String.IsNullOrEmpty(this.textFilter.Text.Trim()));
		}

		protected override void OnUnload(EventArgs e)
		{
			// Saved at unload so the next first request restores these choices. The values are
			// whatever is selected at the end of this request, after any handler has changed them.
			Session.Add("SessionMessageType", listType.SelectedValue);
			Session.Add("SessionCatalog", listCatalog.SelectedValue);
			Session.Add("SessionDocType", listDocType.SelectedValue);

			base.OnUnload(e);
		}
		#endregion
		/////////////////////////////////////////////////////////////////////////
		#region helper functions
		/////////////////////////////////////////////////////////////////////////
		protected void LoadTemplates()
		{
			string _nameFilter = this.textFilter.Text.Trim();
			bool _hidePreBuilt = cbHidePreBuilt.Checked;
			MessageTemplate.MessageType _type;
			try
			{
				// A value that does not parse falls back to the enum's default member. The index-0
				// branches below ignore _type and pass null.
				_type = (MessageTemplate.MessageType)Enum.Parse(typeof(MessageTemplate.MessageType), listType.SelectedValue);
			}
			catch
			{
				_type = default(MessageTemplate.MessageType);
			}
			// In doc type mode, templates are selected by the edited doc type id and the type
			// only, with catalog passed as null.
			if (this.IsDocType)
			{
				// for doctypes there are only doctype scoped messages to worry about,
				// so we load them straight away and don't do any of the rigmarole below

				if (listType.SelectedIndex == 0)
				{
					_messageTemplates.LoadCustom(
						null,			// no filtering by catalog
						_editDocTypeId,
						false, false, false, false, false, false, false, true,
						null,			// all types
						_nameFilter,
						_hidePreBuilt);
				}
				else
				{
					_messageTemplates.LoadCustom(
						null,			// no filtering by catalog
						_editDocTypeId,
						false, false, false, false, false, false, false, true,
						_type,			// type
						_nameFilter,
						_hidePreBuilt);
				}
			}
			else
			{
				// Outside doc type mode the branch depends on dropdown indexes. Catalog indexes 0
				// and 1 are the two fixed entries and pass no ids. From index 2 on, the selected
				// catalog is passed, or, when a doc type is picked, only that doc type. Each
				// branch also passes its own pattern of the eight boolean flags.
				if (listType.SelectedIndex == 0)
				{
					// all types
					if (listCatalog.SelectedIndex == 0)
					{
						// all 
						_messageTemplates.LoadCustom(
							null,			// no filtering by catalog
							null,			// no filtering by doctype
							false, false, false, false, false, false, true, false,
							null,			// no filtering by type
							_nameFilter,
							_hidePreBuilt);
					}
					else if (listCatalog.SelectedIndex == 1)
					{
						// global
						_messageTemplates.LoadCustom(
							null,
							null,
							false, false, false, false, false, true, false, false,
							null,			// type
							_nameFilter,
							_hidePreBuilt);
					}
					else
					{
						// Doc type index 0 is the all-doc-types entry that FillDocTypeList adds
						// first.
						if (listDocType.SelectedIndex == 0)
						{
							// all doctypes in the catalog
							_messageTemplates.LoadCustom(
								new Guid(listCatalog.SelectedValue),
								null,			// no filtering by doc type
								false, false, false, false, false, false, false, false,
								null,			// no filtering by type
								_nameFilter,
								_hidePreBuilt);
						}
						else
						{
							// specific doctype
							_messageTemplates.LoadCustom(
								null,			// no filtering by catalog!!! because one with a doctype overrides the catalog type
								new Guid(listDocType.SelectedValue),
								false, false, false, false, false, false, false, false,
								null,			// no filtering by type
								_nameFilter,
								_hidePreBuilt);
						}
					}
				}
				else
				{
					// by type
					if (listCatalog.SelectedIndex == 0)
					{
						// all 
						_messageTemplates.LoadCustom(
							null,			// no filtering by catalog
							null,			// no filtering by doctype
							false, false, false, false, false, false, true, false,
							_type,			// type
							_nameFilter,
							_hidePreBuilt);
					}
					else if (listCatalog.SelectedIndex == 1)
					{
						// global
						_messageTemplates.LoadCustom(
							null,
							null,
							false, false, false, false, false, false, false, false,
							_type,			// type
							_nameFilter,
							_hidePreBuilt);
					}
					else
					{
						// Makes the same catalog and doc type choice as the all-types branch
						// above, but also passes the parsed _type as the type filter.
						if (listDocType.SelectedIndex == 0)
						{
							// all doctypes in the catalog
							_messageTemplates.LoadCustom(
								new Guid(listCatalog.SelectedValue),
								null,			// no filtering by doc type
								false, false, false, false, false, false, false, false,
								_type,			// type
								_nameFilter,
								_hidePreBuilt);
						}
						else
						{
							// specific doctype
							_messageTemplates.LoadCustom(
								null,			// no filtering by catalog!!!
								new Guid(listDocType.SelectedValue),
								false, false, false, false, false, false, false, false,
								_type,			// type
								_nameFilter,
								_hidePreBuilt);
						}
					}
				}
			}
		}

		protected void FillDocTypeList()
		{
			// Rebuilds the list from scratch on each call, so switching catalogs never leaves the
			// previous catalog's doc types behind.
			listDocType.Items.Clear();
			listDocType.Items.Add(new ListItem(this.GetLocalResourceObject("SR_AllDocumentTypes").ToString(), Guid.Empty.ToString("N")));

			DocTypeCollection _docTypes = new DocTypeCollection();
			// When a fixed catalog entry is selected, the collection stays empty and only the all
			// entry is listed.
			if (listCatalog.SelectedIndex > 1)
			{
				_docTypes.LoadByCatalogId(new Guid(listCatalog.SelectedValue));
			}

			foreach (DocType _docType in _docTypes)
			{
				listDocType.Items.Add(new ListItem(_docType.Name, ((Guid)_docType.Id).ToString("N")));
			}

			if (listDocType.Items.Count >= 1)
			{
				// Index 1 is the first real doc type, so a freshly filled list defaults to it
				// rather than to all doc types. The saved doc type is restored only on the first
				// request, so a catalog change on postback keeps this default.
				listDocType.SelectedIndex = 1;
				if (!Page.IsPostBack && Session["SessionDocType"] != null)
				{
					ListItem _listItem;
					_listItem = listDocType.Items.FindByValue((string)Session["SessionDocType"]);
					if (_listItem != null)
					{
						listDocType.SelectedValue = _listItem.Value;
					}
				}
			}
		}
		#endregion
		/////////////////////////////////////////////////////////////////////////
		#region event handlers
		/////////////////////////////////////////////////////////////////////////
		protected void listCatalog_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The two fixed catalog entries have no doc types, so the doc type dropdown is hidden.
			// Otherwise it is shown and refilled for the new catalog.
			if ((listCatalog.SelectedIndex == 0) || (listCatalog.SelectedIndex == 1))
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

			// Filter changes rebind from page 0, because the old page number may not exist in the
			// new result.
			BindDataGrid(true);
		}

		protected void listDocType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			BindDataGrid(true);
		}

		protected void listType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			BindDataGrid(true);
		}

		protected void cbHidePreBuilt_CheckedChanged(object sender, EventArgs e)
		{
			// Stored as a string, which OnLoad parses back on the next first request.
			Session.Add("SessionHidePreBuilt", this.cbHidePreBuilt.Checked.ToString());
			BindDataGrid(true);
		}

		protected void dgTemplates_PageIndexChanged(object sender, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
		{
			// The new page index goes to session first, because BindDataGrid(false) reads the page
			// from there.
			Session.Add("SessionTemplatePageNo", e.NewPageIndex);
			BindDataGrid(false);
		}

		protected void ibAddTemplate_Click(object sender, ButtonEventArgs e)
		{
			if (workflowRedirect)
			{
				// Adds workflow=1 as the query string, so the details page stays in workflow mode.
				DetailsLocation += "?workflow=1";
			}
			Response.Redirect(DetailsLocation);
		}

		protected void ibBack_Click(object sender, ButtonEventArgs e)
		{
			Response.Redirect(RedirectLocation);
		}

		protected void ibFilter_Click(object sender, ButtonEventArgs e)
		{
			// Saved so that a later first request refills the filter box.
			Session.Add(sessionMessageTemplatesFilter, this.textFilter.Text.Trim());
			BindDataGrid(true);
		}

		protected void ibClear_Click(object sender, ButtonEventArgs e)
		{
			this.textFilter.Text = "";
			// Storing the now-empty filter clears it for later first requests too.
			Session.Add(sessionMessageTemplatesFilter, this.textFilter.Text.Trim());
			this.divClear.Visible = false;
			BindDataGrid(true);
		}

		protected void dgTemplates_ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			if ((e.Item.ItemType == System.Web.UI.WebControls.ListItemType.Item) ||
				(e.Item.ItemType == System.Web.UI.WebControls.ListItemType.AlternatingItem) ||
				(e.Item.ItemType == System.Web.UI.WebControls.ListItemType.SelectedItem))
			{
                // The row's data key is the template Id, set through DataKeyField in BindDataGrid,
                // and is formatted without hyphens for the id parameter.
                string _msgTempId = string.Format("{0:N}", dgTemplates.DataKeys[e.Item.ItemIndex]);
                UrlParams _getUrlParams = null;
                switch (e.CommandName)
				{
					case "Details":
                        _getUrlParams = new UrlParams(DetailsLocation);
                        _getUrlParams["id"] = _msgTempId;
                        if (workflowRedirect)
						{
                            _getUrlParams["workflow"] = "1";
						}
						// Response.Redirect with only a URL ends the response, so the rebind after
						// the switch runs only for other command names.
						Response.Redirect(_getUrlParams.Url);
						break;
					case "Duplicate":
                        _getUrlParams = new UrlParams(DuplicateLocation);
                        _getUrlParams["id"] = _msgTempId;
                        if (workflowRedirect)
						{
                            _getUrlParams["workflow"] = "1";
						}
						Response.Redirect(_getUrlParams.Url);
						break;
					case "Delete":
                        _getUrlParams = new UrlParams(DeleteLocation);
                        _getUrlParams["id"] = _msgTempId;
                        if (workflowRedirect)
						{
                            _getUrlParams["workflow"] = "1";
						}
						Response.Redirect(_getUrlParams.Url);
						break;
				}
				// If we've deleted an item row, and are on the last page--which is now out of range
				// we need to rebind before SetPageFromSession() cause the receiving page bind set 
				// the page correctly.
				BindDataGrid(false);
			}
		}

		protected void dgTemplates_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
		{
			if ((e.Item.ItemType == System.Web.UI.WebControls.ListItemType.Item) ||
				(e.Item.ItemType == System.Web.UI.WebControls.ListItemType.AlternatingItem) ||
				(e.Item.ItemType == System.Web.UI.WebControls.ListItemType.SelectedItem))
			{

				// Each row reloads its template by the id in the hidden Id column. A row whose id
				// cell is not a GUID, or whose template is not found, is left as bound.
				MessageTemplate _template = new MessageTemplate();
				if (this.colIdIndex > -1)
				{
					Guid _templateId;
					try
					{
						_templateId = new Guid(e.Item.Cells[this.colIdIndex].Text);
					}
					catch
					{
						return;
					}

					if (!_template.LoadByPrimaryKey(_templateId))
					{
						return;
					}
				}

				// only delete is a visible images - for system/global templates, change it to detail
				if ((_template.DisableUIEdit == true) || 
					(this.IsDocType && _template.Scope == MessageTemplate.ScopeType.Global.ToString()))
				{
					// Templates that block UI editing, and global templates in doc type mode, show
					// a view icon in place of the details image and lose the delete button.
					ImageButton ibDetailsConverted = e.Item.FindControl("ibDetails") as ImageButton;
					if (ibDetailsConverted != null)
					{
						ibDetailsConverted.ImageUrl = "~/Classic/images/view.png";
					}
					ImageButton ibDeleteConverted = e.Item.FindControl("ibDelete") as ImageButton;
					if (ibDeleteConverted != null)
					{
						ibDeleteConverted.Visible = false;
					}
					// In doc type mode, such a template that is not scoped to the doc type also
					// loses the duplicate button.
					if ((this.IsDocType) && (_template.Scope != MessageTemplate.ScopeType.DocType.ToString()))
					{
						// if copying a global or catalog doctype make ibDuplicate invisible because they shouldnt be able to Duplicate it
						ImageButton ibDuplicateConverted = e.Item.FindControl("ibDuplicate") as ImageButton;
						if (ibDuplicateConverted != null)
						{
							ibDuplicateConverted.Visible = false;
						}
					}
				}


				if (this.colEnabledIndex > -1)
				{
					// The bound Enabled cell holds the boolean's text, so comparing it with
					// true.ToString() picks the localized yes or no.
					if (e.Item.Cells[this.colEnabledIndex].Text == true.ToString())
					{
						e.Item.Cells[this.colEnabledIndex].Text = this.GetLocalResourceObject("SR_Yes").ToString();
					}
					else
					{
						e.Item.Cells[this.colEnabledIndex].Text = this.GetLocalResourceObject("SR_No").ToString();
					}
				}

				// The catalog and doc type columns exist only outside doc type mode. Their indexes
				// otherwise stay -1, so this block and the next are skipped. A template without a
				// doc type shows an en dash in both cells.
				if (this.colCatalogIndex > -1)
				{
					if (_template.DocTypeId != null)
					{
                        e.Item.Cells[this.colCatalogIndex].Text = _template.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;
                    }
					else
					{
						e.Item.Cells[this.colCatalogIndex].Text = "&ndash;";
					}
				}

				if (this.colDocTypeIndex > -1)
				{
					if (_template.DocTypeId != null)
					{
                        e.Item.Cells[this.colDocTypeIndex].Text = _template.UpToDocTypeByDocTypeId.Name;
                    }
					else
					{
						e.Item.Cells[this.colDocTypeIndex].Text = "&ndash;";
					}
				}
			}
		}

		/// <summary>
		/// Hold the grid positions of the added columns and stay -1 until BindDataGrid adds them.
		/// ItemDataBound treats -1 as a column that does not exist.
		/// </summary>
		private int colIdIndex = -1;
		private int colEnabledIndex = -1;
		private int colCatalogIndex = -1;
		private int colDocTypeIndex = -1;
		private void BindDataGrid(bool resetPage)
		{
			// Templates are reloaded on each bind, so the grid reflects the current dropdowns,
			// filter text and checkbox.
			LoadTemplates();

			if (resetPage == true)
			{
				dgTemplates.CurrentPageIndex = 0;
			}
			else
			{
				// Passes the saved page and the template count to the grid's SetPageFromSession,
				// then stores the page it returns back in session.
				Session.Add("SessionTemplatePageNo", dgTemplates.SetPageFromSession(Session["SessionTemplatePageNo"], _messageTemplates.Count));
			}

			// Runs at most once per control instance, because colIdIndex is set inside the block.
			if (this.colIdIndex == -1)
			{
				BoundColumn bColumnSelectId = new BoundColumn();
				bColumnSelectId.DataField = "Id";
				bColumnSelectId.Visible = false;
				dgTemplates.Columns.Add(bColumnSelectId);
				// IndexOf records the real position, counting any columns already on the grid. The
				// added order is hidden Id, Enabled, Catalog and doc type outside doc type mode,
				// Name, Type, Visibility, then Scope outside doc type mode.
				colIdIndex = dgTemplates.Columns.IndexOf(bColumnSelectId);

				bColumnSelectId = new BoundColumn();
				bColumnSelectId.DataField = "Enabled";
				bColumnSelectId.HeaderText = this.GetLocalResourceObject("SR_Enabled").ToString();
				bColumnSelectId.SortExpression = bColumnSelectId.DataField;
				dgTemplates.Columns.Add(bColumnSelectId);
				colEnabledIndex = dgTemplates.Columns.IndexOf(bColumnSelectId);

				if (!this.IsDocType)
				{
					TemplateColumn tColumn = new TemplateColumn();
					tColumn.HeaderText = this.GetLocalResourceObject("SR_Catalog").ToString();
					dgTemplates.Columns.Add(tColumn);
					colCatalogIndex = dgTemplates.Columns.IndexOf(tColumn);

					tColumn = new TemplateColumn();
					tColumn.HeaderText = this.GetLocalResourceObject("SR_DocumentType").ToString();
					dgTemplates.Columns.Add(tColumn);
					colDocTypeIndex = dgTemplates.Columns.IndexOf(tColumn);
				}

				bColumnSelectId = new BoundColumn();
				bColumnSelectId.DataField = "Name";
				bColumnSelectId.HeaderText = this.GetLocalResourceObject("SR_Name").ToString();
				bColumnSelectId.SortExpression = bColumnSelectId.DataField;
				dgTemplates.Columns.Add(bColumnSelectId);

				bColumnSelectId = new BoundColumn();
				bColumnSelectId.DataField = "Type";
				bColumnSelectId.HeaderText = this.GetLocalResourceObject("SR_Type").ToString();
				bColumnSelectId.SortExpression = bColumnSelectId.DataField;
				dgTemplates.Columns.Add(bColumnSelectId);

				bColumnSelectId = new BoundColumn();
				bColumnSelectId.DataField = "Visibility";
				bColumnSelectId.HeaderText = this.GetLocalResourceObject("SR_Visibility").ToString();
				bColumnSelectId.SortExpression = bColumnSelectId.DataField;
				dgTemplates.Columns.Add(bColumnSelectId);

				if (!this.IsDocType)
				{
					bColumnSelectId = new BoundColumn();
					bColumnSelectId.DataField = "Scope";
					bColumnSelectId.HeaderText = this.GetLocalResourceObject("SR_Scope").ToString();
					bColumnSelectId.SortExpression = bColumnSelectId.DataField;
					dgTemplates.Columns.Add(bColumnSelectId);
				}

				// DataKeyField Id fills DataKeys, which dgTemplates_ItemCommand reads to get a
				// row's template id.
				dgTemplates.DataKeyField = "Id";
			}

			dgTemplates.DataSource = _messageTemplates;
			// Calls the grid's DataBind overload that takes the item total.
			dgTemplates.DataBind(_messageTemplates.Count);
		}
		#endregion
	}
}
