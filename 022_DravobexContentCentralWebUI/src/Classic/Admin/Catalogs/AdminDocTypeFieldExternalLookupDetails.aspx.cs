using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using EntitySpaces.Core;
using Infragistics.WebUI.WebDataInput;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Dravobex.ContentCentral.WebUI.Admin;
using Dravobex.NetExt.Data.Odbc;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin.Catalogs
{
	/// <summary>
	/// Provides the functionality to add or edit lookup information for a Doc Type Field.
	/// </summary>
	/// <remarks>
	/// Based on the AdminDocTypeFieldRulesDetails.aspx page.
	/// </remarks>
	public partial class AdminDocTypeFieldExternalLookupDetails : DocTypeAdminForAnyCatalogBasePage
	{
		#region Vars

		/// <summary>
		/// Indicates whether a new lookup is being created.
		/// </summary>
		private bool _isNew;

		/// <summary>
		/// ViewState key that stores the List containing all the LookupItems.
		/// </summary>
		private const string VS_LookupItems = "VS_LookupItems";
		/// <remarks>
		/// List containing all the LookupItems of the Lookup, at this moment, instantiated
		/// and with their information updated with the changes shown on the UI.
		/// </remarks>
		private List<LookupItem> LookupItems = new List<LookupItem>();

		/// <summary>
		/// ViewState key that stores the List containing all the SelectItems.
		/// </summary>
		private const string VS_SelectItems = "VS_SelectItems";
		/// <remarks>
		/// List containing all the SelectItems of the Lookup, at this moment, instantiated
		/// and with their information updated with the changes shown on the UI.
		/// </remarks>
		private List<SelectItem> SelectItems = new List<SelectItem>();

		/// <summary>
		/// The DocTypeFieldExternalLookup object which will correspond to the lookup the admin is editing.
		/// </summary>
		private DocTypeFieldExternalLookup _editLookup = new DocTypeFieldExternalLookup();

		#endregion //Vars

		#region UI Constant Values

		/// <summary>
		/// Left margin for Select and Populate lines.
		/// </summary>
		private const int DepthMarginLeft = 21;
		/// <summary>
		/// Right margin for Select and Populate lines.
		/// </summary>
		private const int DepthMarginRight = 13;

		#endregion //UI Constant Values

		#region UI Constant Ids

		/// <summary>
		/// Id for Select's dropdownlist of Field destination.
		/// </summary>
		private const string idSelectListDestDtf = "idSelectListDestDtf";
		/// <summary>
		/// Id for Select's dropdownlist of External Field.
		/// </summary>
		private const string idSelectListExtColumn = "idSelectListExtColumn";
		/// <summary>
		/// Id for Select's Remove Item button.
		/// </summary>
		private const string idSelectRemoveItem = "idSelectRemoveItem";
		/// <summary>
		/// Id for Select's Add Item button.
		/// </summary>
		private const string idSelectAddItem = "idSelectAddItem";

		/// <summary>
		/// Id for Populate's boolean dropdownlist.
		/// </summary>
		private const string idListBoolean = "idListBoolean";
		/// <summary>
		/// Id for Populate's ExternalColumn dropdownlist.
		/// </summary>
		private const string idListExtColumn = "idListExtColumn";
		/// <summary>
		/// Id for Populate's 'Value From Field' dropdownlist.
		/// </summary>
		private const string idListOperator = "idListOperator";
		/// <summary>
		/// Id for Populate's 'Value From Field'...'Static'...'Group' dropdownlist.
		/// </summary>
		private const string idListType = "idListType";
		/// <summary>
		/// Id for Populate's Static textbox.
		/// </summary>
		private const string idTextStatic = "idTextStatic";
		/// <summary>
		/// Id for Populate's Field dropdownlist.
		/// </summary>
		private const string idListField = "idListField";
		/// <summary>
		/// Id for Populate's Add Item button.
		/// </summary>
		private const string idAddItem = "idAddItem";
		/// <summary>
		/// Id for Populate's Remove Item button.
		/// </summary>
		private const string idRemoveItem = "idRemoveItem";
		/// <summary>
		/// Id for Populate's Add Group button.
		/// </summary>
		private const string idAddGroup = "idAddGroup";
		/// <summary>
		/// Id for Populate's Remove Group button.
		/// </summary>
		private const string idRemoveGroup = "idRemoveGroup";

		#endregion //UI Constant Ids

		#region docTypeFields

		/// <summary>
		/// Collection of Doc Type Fields for the Doc Type.
		/// </summary>
		private DocTypeFieldCollection _docTypeFields = null;

		#endregion //docTypeFields

		#region Page Events

		/// <summary>
		/// Performs the steps required to initialize the Page via the OnInit method.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			// Base initialisation must run first, because it sets _edition and _editDocTypeId,
			// which are checked below.
			base.OnInit(e);

			// Only allowed in non-Workgroup editions
			if (_edition == ContentCentralEdition.Workgroup)
			{

				RemoveSessionParms();
				// Response.Redirect(string) ends the response. The return only makes clear that
				// nothing else runs.
				Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");
				return;
			}

			//If there is no DocType selected, returns to the External Lookups list page.
			if (_editDocTypeId == Guid.Empty)
			{
				RemoveSessionParms();
				Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeFieldExternalLookups.aspx");
				return;
			}

			//If coming from an edit button, loads the lookup to edit.
			//If it cannot load it, or no lookupId has been specified in the querystring, it means that we are creating a new one.
			if (Request.QueryString["id"] == null || !_editLookup.LoadByPrimaryKey(new Guid(Request.QueryString["id"])))
			{
				_editLookup.AddNew();
				_isNew = true;
			}

		}

		/// <summary>
		/// Performs the setup required to initialize the Page object via the OnLoad method.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			divErrorMessage.Visible = false;

			//Load FIELDS only, not LINE ITEMS
			_docTypeFields = new DocTypeFieldCollection();
			// These fields are loaded on every request, postbacks included, because every rendered
			// destination and field dropdown is filled from them.
			_docTypeFields.LoadByDocTypeIdAndFieldType(_editDocTypeId, DocTypeFieldType.All, DocTypeFieldLineItemType.NonLineItem);

			// Dynamic controls are rebuilt on every request from these ViewState lists. The lists
			// must be restored before the rendering below, so that posted values and button events
			// match controls with the same IDs.
			if (IsPostBack)
			{
				if (ViewState[VS_SelectItems] != null)
				{
					this.SelectItems = ViewState[VS_SelectItems] as List<SelectItem>;
				}
				if (ViewState[VS_LookupItems] != null)
				{
					this.LookupItems = ViewState[VS_LookupItems] as List<LookupItem>;
				}

			}
			else
			{
				// Clears any state left from an earlier load of the page so the lists start from
				// the database or defaults.
				ViewState.Remove(VS_SelectItems);
				ViewState.Remove(VS_LookupItems);

				var dt = new DocType();
				dt.LoadByPrimaryKey(_editDocTypeId);
				uxCatalogName.Text = dt.UpToCatalogByCatalogId.Name;
				uxDocType.Text = dt.Name;
				if (!string.IsNullOrEmpty(dt.UpToCatalogByCatalogId.Description))
				{
					uxCatalogDescription.Text = dt.UpToCatalogByCatalogId.Description;
				}
				else
				{
					trCatalogDescription.Visible = false;
				}
				if (!string.IsNullOrEmpty(dt.Description))
				{
					uxDocTypeDescription.Text = dt.Description;
				}
				else
				{
					trDocTypeDescription.Visible = false;
				}

				var externalDataSources = new ExternalDataSourceCollection();
				externalDataSources.LoadAllOdbc();   // Right now, OdbcDsn is the only type supported, so...
				foreach (var dataSource in externalDataSources)
				{
					// Guid "N" format gives 32 hex digits with no hyphens. new Guid(string) parses
					// it back when the value is read.
					uxExternalDataSourceList.Items.Add(new System.Web.UI.WebControls.ListItem(dataSource.Name, dataSource.Id.Value.ToString("N")));
				}

				// The editor cannot be built without at least one field and one source. The page
				// then shows only the message and the Back button.
				if (_docTypeFields.Count == 0 || externalDataSources.Count == 0)
				{
					panelContent.Visible = false;
					panelNoObject.Visible = true;
					panelMainButtons.Visible = false;
					panelBackButton.Visible = true;

					if (_docTypeFields.Count == 0)
					{
						labelNoObject.Text = GetLocalResourceObject("SR_NoFields").ToString();
					}
					else if (externalDataSources.Count == 0)
					{
						labelNoObject.Text = GetLocalResourceObject("SR_NoSources").ToString();
					}

					return;
				}
				else
				{
					if (_isNew)
					{
						uxEnabled.Checked = true;
					}
					else
					{
						uxEnabled.Checked = _editLookup.Enabled.Value;
						uxExternalDataSourceList.SelectedValue = _editLookup.ExternalDataSourceId.Value.ToString("N");
					}

					try
					{
						// For a new lookup, the first listed source is the one selected, because
						// none has been chosen yet.
						CreateTableList(new Guid(uxExternalDataSourceList.SelectedValue));
					}
					catch (Exception ex)
					{
						// A failure to reach the source hides the editor and leaves only Back. The
						// return also skips rendering the items.
						LogHelper.Log(ex);

						contentContainer.Visible = false;
						lblDataSourceError.Text = Resources.LocalizedResources.SR_DataSourceGeneralError;
						lblDataSourceError.Visible = true;
						panelMainButtons.Visible = false;
						panelBackButton.Visible = true;

						return;
					}

					if (_isNew)
					{
						CreateAndRenderNewSelectItems();
						CreateAndRenderNewLookupItems();
					}
					else
					{
						//Load select data
						uxOverwriteFieldDataInsideUI.Checked = _editLookup.OverwriteFieldDataInsideUI.Value;
						uxOverwriteFieldDataOutsideUI.Checked = _editLookup.OverwriteFieldDataOutsideUI.Value;
						uxWorkflowOnly.Checked = _editLookup.WorkflowOnly.Value;

						LoadSelectItemsFromDB();
						// The items loaded from the database are stored at once, so the next
						// postback restores them from ViewState instead of reading the database
						// again.
						ViewState.Add(VS_SelectItems, SelectItems);

						LoadLookupItemsFromDB();
						ViewState.Add(VS_LookupItems, LookupItems);
					}
				}

			}

			// These run on every request. They run after the early returns above, which skip them
			// when there is nothing to edit or the source failed.
			panelSelectItems.Controls.Clear();
			RenderSelectItems();

			panelLookupItems.Controls.Clear();
			// Rendering starts at group 0, depth 0. Nested groups are reached by recursion through
			// their group rows.
			RenderLookupItemsByGroup(0, 0);
		}

		#endregion //Page Events

		#region Render Methods

		/// <summary>
		/// Method that handles the event raised when the Select Item - External DataSource Table dropdownlist
		/// has changed its selected value.
		/// </summary>
		protected void uxExternalDataSourceList_SelectedIndexChanged(object sender, EventArgs e)
		{
			var externalDataSourceGuid = new Guid(uxExternalDataSourceList.SelectedValue);

			// The list is cleared first so tables from the previously selected source do not build
			// up.
			uxExternalTableList.Items.Clear();
			try
			{
				CreateTableList(externalDataSourceGuid);
				// A new source or table makes the old column choices meaningless, so both item
				// lists are reset to a single blank row.
				CreateAndRenderNewSelectItems();
				CreateAndRenderNewLookupItems();
			}
			catch (Exception)
			{
				// The exception is not logged here, unlike in OnLoad. Only the message is shown.
				spanErrorMessage.InnerText = GetLocalResourceObject("SR_UnableToOpenExternalDataSource").ToString();
				divErrorMessage.Visible = true;
			}
		}

		/// <summary>
		/// Method that handles the event raised when the Populate - External DataSource Table dropdownlist
		/// has changed its selected value.
		/// </summary>
		protected void uxExternalTableList_SelectedIndexChanged(object sender, EventArgs e)
		{
			CreateAndRenderNewSelectItems();
			CreateAndRenderNewLookupItems();
		}

		/// <summary>
		/// Obtains the list of tables in the External Data Source and loads 
		/// it into the ExternalTableList dropdown list.
		/// </summary>
		protected void CreateTableList(Guid dataSourceId)
		{

			var dataSource = new ExternalDataSource();
			dataSource.LoadByPrimaryKey(dataSourceId);

			var osource = new OdbcDataSource(dataSource.OdbcDsn, dataSource.OdbcUsername, dataSource.OdbcPassword, dataSource.UseBracketedConnectionString.Value);

			var odbcComm = osource.CreateOdbcDataSourceCommand();
			var DSTables = odbcComm.GetTables();

			foreach (var info in DSTables)
			{
				uxExternalTableList.Items.Add(odbcComm.FormatTableIdentifier(info));
			}

			if (uxExternalTableList.Items.Count > 0)
			{
				trTable.Visible = true;
				panelSelectItems.Visible = true;
			}
			else
			{
				trTable.Visible = false;
				panelSelectItems.Visible = false;
			}

			//Loads the target table
			if (!IsPostBack)
			{
				var info = new TableInfo();
				info.Table = _editLookup.ExternalTableName;
				info.Schema = _editLookup.ExternalTableSchema;

				uxExternalTableList.SelectedValue = odbcComm.FormatTableIdentifier(info);
			}
		}

		/// <summary>
		/// Obtains the list of external columns of the current selected External Data Source and Table.
		/// </summary>
		/// <returns>List of external columns.</returns>
		protected List<ColumnInfo> GetExternalValueColumnsList()
		{
			List<ColumnInfo> columns = new List<ColumnInfo>();

			var dataSrcGuid = new Guid(uxExternalDataSourceList.SelectedValue);

			string table = uxExternalTableList.SelectedValue;
			if (!string.IsNullOrEmpty(table))
			{
				try
				{
					var dataSource = new ExternalDataSource();
					dataSource.LoadByPrimaryKey(dataSrcGuid);

					OdbcDataSource osource = new OdbcDataSource(dataSource.OdbcDsn, dataSource.OdbcUsername, dataSource.OdbcPassword, dataSource.UseBracketedConnectionString.Value);
					OdbcDataSourceCommand odbcComm = osource.CreateOdbcDataSourceCommand();

					// This opens the source and reads its columns every time it is called. It is
					// called once per rendered row, so each row costs one round trip.
					columns = odbcComm.GetColumns(table);
				}
				catch (Exception)
				{
					spanErrorMessage.InnerText = GetLocalResourceObject("SR_UnableToOpenExternalDataSource").ToString();
					divErrorMessage.Visible = true;
				}
			}

			return columns;
		}

		/// <summary>
		/// Loads the LookupItems information from the Database on the local variable LookupItems, list of LookupItem objects.
		/// </summary>
		protected void LoadLookupItemsFromDB()
		{
			DocTypeFieldExternalLookupItemCollection lookupItems = new DocTypeFieldExternalLookupItemCollection();
			lookupItems.LoadByDocTypeFieldExternalLookup(_editLookup.Id.Value);
			foreach (DocTypeFieldExternalLookupItem lookupItemDb in lookupItems)
			{
				// Group and ItemOrder are required in stored rows. .Value throws if either is
				// null.
				LookupItem lookItm = new LookupItem(lookupItemDb.Type, lookupItemDb.Group.Value, lookupItemDb.ItemOrder.Value);
				lookItm.ExternalColumn = lookupItemDb.ExternalColumn;
				lookItm.DocTypeFieldId = lookupItemDb.DocTypeFieldId;
				lookItm.StaticValue = lookupItemDb.StaticValue;
				lookItm.NewGroup = lookupItemDb.NewGroup;
				lookItm.Boolean = lookupItemDb.Boolean;
				lookItm.Operator = lookupItemDb.Operator;

				LookupItems.Add(lookItm);
			}
			// Sorting keeps rows in Id order, the same order UpdateLookupItems leaves them in.
			LookupItems.Sort(new LookupItemByIdComparer());
		}

		/// <summary>
		/// Loads the SelectItems information from the Database on the local variable SelectItems, list of SelectItem objects.
		/// </summary>
		private void LoadSelectItemsFromDB()
		{
			DocTypeFieldExternalLookupSelectItemCollection selectItems = new DocTypeFieldExternalLookupSelectItemCollection();
			selectItems.LoadByDocTypeFieldExternalLookupId(_editLookup.Id.Value);
			foreach (DocTypeFieldExternalLookupSelectItem selectItemDb in selectItems)
			{
				SelectItem selectItm = new SelectItem(selectItemDb.ItemOrder.Value);
				selectItm.DestinationDocTypeFieldId = selectItemDb.DestinationDocTypeFieldId.Value;
				selectItm.ExternalColumn = selectItemDb.ExternalValueColumn;

				SelectItems.Add(selectItm);

			}
		}

		#endregion //Render Methods

		#region Sel UI

		/// <summary>
		/// Performs the steps required to generate a list of new Select Items, an empty item,
		/// (with no destination field and with no external column selected).
		/// </summary>
		private void CreateAndRenderNewSelectItems()
		{
			SelectItems = new List<SelectItem>();
			// Order 0 is the first row, which gets no remove button, so at least one select item
			// always remains.
			SelectItems.Add(new SelectItem(0));

			ViewState.Add(VS_SelectItems, SelectItems);

			panelSelectItems.Controls.Clear();
			RenderSelectItems();
		}

		/// <summary>
		/// Renders the one or many SelectItems.
		/// </summary>
		private void RenderSelectItems()
		{
			// The assignment both sets visibility and tests it. With no table selected, the
			// section is hidden and nothing is rendered.
			if ((divSelectItems.Visible = !string.IsNullOrEmpty(uxExternalTableList.SelectedValue)) == false)
			{
				return;
			}

			foreach (var selectItem in SelectItems)
			{
				RenderSelectItem(selectItem);
			}

			// Render Add Item Button
			RenderSelectButtons();
		}

		/// <summary>
		/// Renders the controls for an individual Select Item.
		/// </summary>
		private void RenderSelectItem(SelectItem selectItem)
		{
			int itemOrder = selectItem.ItemOrder;
			// The first row never gets a remove button, so the list cannot become empty from the
			// UI.
			if (itemOrder > 0)
			{
				//Remove Item button only for not first Item of the group
				RenderSelectRemoveButtonControl(selectItem);
			}

			//'Populate' Text
			var labelPopulate = new System.Web.UI.WebControls.Label();
			labelPopulate.CssClass = "labelSmall";
			labelPopulate.Text = GetLocalResourceObject("SR_Populate").ToString();
			if (itemOrder == 0)
			{
				labelPopulate.Style.Add(HtmlTextWriterStyle.MarginLeft, DepthMarginLeft.ToString() + "px");
			}
			else
			{
				labelPopulate.Style.Add(HtmlTextWriterStyle.MarginLeft, "5px");
			}
			labelPopulate.Style.Add(HtmlTextWriterStyle.MarginBottom, "3px");
			panelSelectItems.Controls.Add(labelPopulate);

			//'DestinationDocTypeField' Select Box
			var listDestDtfList = new System.Web.UI.WebControls.DropDownList();
			// The ID must be rebuilt the same way on every request, or UpdateSelectItems cannot
			// find the control and the posted value is lost.
			listDestDtfList.ID = idSelectListDestDtf + selectItem.Id;
			listDestDtfList.CssClass = "dropDown";
			listDestDtfList.Style.Add(HtmlTextWriterStyle.MarginLeft, "5px");

			foreach (var field in _docTypeFields)
			{
				listDestDtfList.Items.Add(new System.Web.UI.WebControls.ListItem(field.Name, field.Id.Value.ToString("N")));
			}
			if (selectItem.DestinationDocTypeFieldId != null)
			{
				listDestDtfList.SelectedValue = selectItem.DestinationDocTypeFieldId.Value.ToString("N");
			}

			panelSelectItems.Controls.Add(listDestDtfList);

			//'From' Text
			var labelFrom = new System.Web.UI.WebControls.Label();
			labelFrom.CssClass = "labelSmall";
			labelFrom.Text = GetLocalResourceObject("SR_From").ToString();
			labelFrom.Style.Add(HtmlTextWriterStyle.MarginLeft, "5px");
			labelFrom.Style.Add(HtmlTextWriterStyle.MarginBottom, "3px");
			panelSelectItems.Controls.Add(labelFrom);

			//'ExternalColumn' DropDown
			var listExtColList = new System.Web.UI.WebControls.DropDownList();
			listExtColList.ID = idSelectListExtColumn + selectItem.Id;
			listExtColList.CssClass = "dropDown";
			listExtColList.Style.Add(HtmlTextWriterStyle.MarginLeft, "5px");

			foreach (var columnInfo in GetExternalValueColumnsList())
			{
				listExtColList.Items.Add(new System.Web.UI.WebControls.ListItem(columnInfo.Column));
			}
			// ListItem equality compares text and value, so a stored column that is no longer in
			// the table is left unselected instead of throwing.
			if (!string.IsNullOrEmpty(selectItem.ExternalColumn) && listExtColList.Items.Contains(new System.Web.UI.WebControls.ListItem(selectItem.ExternalColumn)))
			{
				listExtColList.SelectedValue = selectItem.ExternalColumn;
			}

			panelSelectItems.Controls.Add(listExtColList);


			//Line Break
			panelSelectItems.Controls.Add(new System.Web.UI.LiteralControl("<br />"));

		}

		/// <summary>
		/// Renders the RemoveItem button for the requested SelectItem.
		/// </summary>
		private void RenderSelectRemoveButtonControl(SelectItem selectItem)
		{
			var remItemButton = new System.Web.UI.WebControls.ImageButton();
			remItemButton.ID = idSelectRemoveItem + selectItem.Id;
			remItemButton.Click += new System.Web.UI.ImageClickEventHandler(ibSelectRemove_Click);
			remItemButton.ImageUrl = "~/Classic/images/delete.png";
			remItemButton.Style.Add(HtmlTextWriterStyle.MarginBottom, "3px");
			panelSelectItems.Controls.Add(remItemButton);

		}

		/// <summary>
		/// Renders the AddItem button for SelectItems.
		/// </summary>
		private void RenderSelectButtons()
		{
			// SPACE
			var btnSpace = new System.Web.UI.HtmlControls.HtmlGenericControl("span");
			btnSpace.Style.Add(HtmlTextWriterStyle.Width, "21px");

			panelSelectItems.Controls.Add(btnSpace);

			// ADD ITEM
			var btnSelectAddItem = new WebImageButton();
			panelSelectItems.Controls.Add(btnSelectAddItem);
			btnSelectAddItem.ToolTip = GetLocalResourceObject("SR_AddItem").ToString();
			btnSelectAddItem.ID = idSelectAddItem;
			btnSelectAddItem.Click += new ClickHandler(btnSelectAddItem_Click);
			btnSelectAddItem.UseBrowserDefaults = false;
			btnSelectAddItem.RoundedCorners.RenderingType = ButtonRoundedCornersType.BrowserDefaults;
			btnSelectAddItem.RoundedCorners.ImageUrl = GetLocalResourceObject("SR_IMG_BtnAddLookupItemDefault").ToString();
			btnSelectAddItem.RoundedCorners.DisabledImageUrl = GetLocalResourceObject("SR_IMG_BtnAddLookupItemDisabled").ToString();
			btnSelectAddItem.RoundedCorners.FocusImageUrl = GetLocalResourceObject("SR_IMG_BtnAddLookupItemFocus").ToString();
			btnSelectAddItem.RoundedCorners.HoverImageUrl = GetLocalResourceObject("SR_IMG_BtnAddLookupItemHover").ToString();
			btnSelectAddItem.RoundedCorners.PressedImageUrl = GetLocalResourceObject("SR_IMG_BtnAddLookupItemPressed").ToString();
			btnSelectAddItem.Appearance.Style.Height = new System.Web.UI.WebControls.Unit(27);
			btnSelectAddItem.Appearance.Style.Width = new System.Web.UI.WebControls.Unit(92);

			//Line Break
			panelSelectItems.Controls.Add(new System.Web.UI.LiteralControl("<br />"));
		}

		#endregion //Sel UI

		#region Pop UI

		/// <summary>
		/// Performs the steps required to generate a list of new LookupItems, an empty item with group 0,
		/// (with no field, no external column or static value selected, and horizontal).
		/// </summary>
		protected void CreateAndRenderNewLookupItems()
		{
			LookupItems = new List<LookupItem>();
			// A new lookup starts with one ValueFromField row at group 0, order 0.
			LookupItems.Add(new LookupItem(DocTypeFieldExternalLookupItem.LookupType.Field.ToString(), 0, 0));

			ViewState.Add(VS_LookupItems, LookupItems);

			panelLookupItems.Controls.Clear();
			RenderLookupItemsByGroup(0, 0);
		}

		/// <summary>
		/// Renders as html the group specified and lower levels (recursively).
		/// </summary>
		/// <param name="group">Group.</param>
		/// <param name="depth">Depth of the group.</param>
		protected void RenderLookupItemsByGroup(int group, int depth)
		{
			// As for select items, no table selected means the section is hidden and nothing is
			// rendered.
			if ((divLookupItems.Visible = !string.IsNullOrEmpty(uxExternalTableList.SelectedValue)) == false)
			{
				return;
			}
			foreach (var lookupItem in LookupItems)
			{
				if (lookupItem.Group == group)
				{
					if (lookupItem.TypeEnum == DocTypeFieldExternalLookupItem.LookupType.Group)
					{
						//Render Group Tree
						RenderGroupLine(depth);
						RenderRemoveButtonControl(lookupItem, depth);
						RenderBooleanControl(lookupItem, depth);
						// Line Break
						panelLookupItems.Controls.Add(new System.Web.UI.LiteralControl("<br />"));

						// NewGroup is always set on Group rows created by btnAddGroup_Click, so
						// the cast is expected not to fail for them.
						RenderLookupItemsByGroup((int)lookupItem.NewGroup, depth + 1);
					}
					else
					{
						//Render LookupItem
						RenderLookupItem(lookupItem, depth);
					}
				}
			}

			//Buttons Array Line
			RenderGroupButtons(group, depth);
		}

		/// <summary>
		/// Renders as html code for a lookupItem.
		/// </summary>
		/// <param name="lookupItem">LookupItem to render.</param>
		/// <param name="depth">Depth of the lookupItem.</param>
		protected void RenderLookupItem(LookupItem lookupItem, int depth)
		{
			//Group tree
			int group = lookupItem.Group;
			int itemOrder = lookupItem.ItemOrder;

			// Rows of group 0 need no tree line. Depth is 0 there anyway.
			if (group > 0)
			{
				RenderGroupLine(depth);
			}

			//Remove Item button only for not first Item of the group
			if (itemOrder > 0)
			{
				RenderRemoveButtonControl(lookupItem, depth);
				RenderBooleanControl(lookupItem, depth);
			}

			//'ExternalColumn' DropDown
			var listExtColList = new System.Web.UI.WebControls.DropDownList();
			listExtColList.ID = idListExtColumn + lookupItem.Id;
			listExtColList.CssClass = "dropDown";
			if (itemOrder == 0)
			{
				listExtColList.Style.Add(HtmlTextWriterStyle.MarginLeft, DepthMarginLeft.ToString() + "px");
			}
			else
			{
				listExtColList.Style.Add(HtmlTextWriterStyle.MarginLeft, "5px");
			}

			foreach (var columnInfo in GetExternalValueColumnsList())
			{
				listExtColList.Items.Add(new System.Web.UI.WebControls.ListItem(columnInfo.Column));
			}
			if (!string.IsNullOrEmpty(lookupItem.ExternalColumn) && listExtColList.Items.Contains(new System.Web.UI.WebControls.ListItem(lookupItem.ExternalColumn)))
			{
				listExtColList.SelectedValue = lookupItem.ExternalColumn;
			}

			panelLookupItems.Controls.Add(listExtColList);

			//'Operator' Dropdownlist
			var listOperator = new System.Web.UI.WebControls.DropDownList();
			listOperator.ID = idListOperator + lookupItem.Id;
			listOperator.CssClass = "dropDown";
			listOperator.Style.Add(HtmlTextWriterStyle.MarginLeft, "5px");

			foreach (DocTypeFieldExternalLookupItem.OperatorType operatorType in Enum.GetValues(typeof(DocTypeFieldExternalLookupItem.OperatorType)))
			{
				listOperator.Items.Add(new System.Web.UI.WebControls.ListItem(DocTypeFieldExternalLookupItem.GetOperatorForUI(operatorType), operatorType.ToString()));
			}
			if (lookupItem.OperatorEnum != null)
			{
				listOperator.SelectedValue = lookupItem.Operator;
			}

			panelLookupItems.Controls.Add(listOperator);

			//Field or StaticValue dropdown
			var listTypeList = new System.Web.UI.WebControls.DropDownList();
			listTypeList.ID = idListType + lookupItem.Id;
			listTypeList.CssClass = "dropDown";
			listTypeList.Style.Add(HtmlTextWriterStyle.MarginLeft, "5px");
			// Changing the type posts back at once, so the field dropdown and the static textbox
			// can swap visibility.
			listTypeList.AutoPostBack = true;
			listTypeList.SelectedIndexChanged += new EventHandler(listType_SelectedIndexChanged);

			//Fills dropdown with the text corresponding to values from the enum.
			foreach (string type in Enum.GetNames(typeof(DocTypeFieldExternalLookupItem.LookupType)))
			{
				// Group is left out on purpose. The type of a row can only be switched between
				// field and static, never turned into a group.
				switch ((DocTypeFieldExternalLookupItem.LookupType)Enum.Parse(typeof(DocTypeFieldExternalLookupItem.LookupType), type))
				{
					case DocTypeFieldExternalLookupItem.LookupType.Field:
						listTypeList.Items.Add(new System.Web.UI.WebControls.ListItem(GetLocalResourceObject("SR_ValueFromField").ToString(), type));
						break;
					case DocTypeFieldExternalLookupItem.LookupType.Static:
						listTypeList.Items.Add(new System.Web.UI.WebControls.ListItem(GetLocalResourceObject("SR_StaticValue").ToString(), type));
						break;
					default:
						break;
				}
			}
			// This row is never a Group row, so its type is one of the two values added above and
			// SelectedValue finds it.
			listTypeList.SelectedValue = lookupItem.Type;
			panelLookupItems.Controls.Add(listTypeList);

			//Field Select Box
			var listFieldList = new System.Web.UI.WebControls.DropDownList();
			listFieldList.ID = idListField + lookupItem.Id;
			listFieldList.CssClass = "dropDown";
			listFieldList.Style.Add(HtmlTextWriterStyle.MarginLeft, "5px");

			foreach (var field in _docTypeFields)
			{
				listFieldList.Items.Add(new System.Web.UI.WebControls.ListItem(field.Name, field.Id.Value.ToString("N")));
			}
			if (listTypeList.SelectedValue == DocTypeFieldExternalLookupItem.LookupType.Field.ToString())
			{
				if (lookupItem.DocTypeFieldId != null)
				{
					listFieldList.SelectedValue = lookupItem.DocTypeFieldId.Value.ToString("N");
				}
			}
			else
			{
				// The hidden list stays in the control tree, so UpdateLookupItems still finds it
				// and reads a value from it.
				listFieldList.Visible = false;
			}

			panelLookupItems.Controls.Add(listFieldList);

			//StaticValue Textbox
			var txtStaticValue = new System.Web.UI.WebControls.TextBox();
			txtStaticValue.ID = idTextStatic + lookupItem.Id;
			txtStaticValue.CssClass = "textBox";
			txtStaticValue.Style.Add(HtmlTextWriterStyle.MarginLeft, "5px");
			if (listTypeList.SelectedValue == DocTypeFieldExternalLookupItem.LookupType.Static.ToString())
			{
				txtStaticValue.Text = lookupItem.StaticValue;
			}
			else
			{
				txtStaticValue.Visible = false;
			}
			panelLookupItems.Controls.Add(txtStaticValue);

			//Line Break
			panelLookupItems.Controls.Add(new System.Web.UI.LiteralControl("<br />"));
		}

		/// <summary>
		/// Renders the icon of the new group, which begins after the "depthMarginSize" + 6 pixels.
		/// </summary>
		/// <param name="depth">The depth of the group being rendered.</param>
		protected void RenderGroupLine(int depth)
		{
			//Add icon left margins and branch icon x depth
			for (int i = 0; i < depth; i++)
			{
				//Group Line
				var imgGroupLine = new System.Web.UI.WebControls.Image();
				// Each depth level adds one image with 21px on the left and 13px on the right, so
				// depth 2 indents by two such units.
				imgGroupLine.Style.Add(HtmlTextWriterStyle.MarginLeft, DepthMarginLeft.ToString() + "px");
				imgGroupLine.Style.Add(HtmlTextWriterStyle.MarginRight, DepthMarginRight.ToString() + "px");
				imgGroupLine.ImageUrl = "~/Classic/images/lookup-groupline.gif";
				imgGroupLine.Visible = true;
				panelLookupItems.Controls.Add(imgGroupLine);
			}
		}

		/// <summary>
		/// Renders the RemoveItem/RemoveGroup button for the requested LookupItem or group.
		/// </summary>
		/// <param name="lookupItem">The lookupItem to which it belongs the RemoveItem/RemoveGroup button.</param>
		/// <param name="depth">The depth of the level.</param>
		protected void RenderRemoveButtonControl(LookupItem lookupItem, int depth)
		{
			//Remove Item
			var remItemButton = new System.Web.UI.WebControls.ImageButton();
			if (lookupItem.TypeEnum == DocTypeFieldExternalLookupItem.LookupType.Group)
			{
				//RemoveGroup
				remItemButton.ID = idRemoveGroup + lookupItem.Id;
				remItemButton.Click += new System.Web.UI.ImageClickEventHandler(ibRemoveGroup_Click);
			}
			else
			{
				remItemButton.ID = idRemoveItem + lookupItem.Id;
				remItemButton.Click += new System.Web.UI.ImageClickEventHandler(ibRemoveItem_Click);
			}

			remItemButton.ImageUrl = "~/Classic/images/delete.png";
			remItemButton.Style.Add(HtmlTextWriterStyle.MarginBottom, "3px");

			panelLookupItems.Controls.Add(remItemButton);
		}

		/// <summary>
		/// Renders the Boolean dropdownlist for the requested LookupItem.
		/// </summary>
		/// <param name="lookupItem">The lookupItem to which it belongs the Boolean dropdownlist.</param>
		/// <param name="depth">The depth of the level.</param>
		protected void RenderBooleanControl(LookupItem lookupItem, int depth)
		{
			//Bool
			var listBoolList = new System.Web.UI.WebControls.DropDownList();
			listBoolList.ID = idListBoolean + lookupItem.Id;
			listBoolList.CssClass = "dropDown";
			listBoolList.Style.Add(HtmlTextWriterStyle.MarginLeft, "5px");

			foreach (string type in Enum.GetNames(typeof(DocTypeFieldExternalLookupItem.BooleanType)))
			{
				listBoolList.Items.Add(new System.Web.UI.WebControls.ListItem(type));
			}
			if (lookupItem.BooleanEnum != null)
			{
				listBoolList.SelectedValue = lookupItem.Boolean;
			}

			panelLookupItems.Controls.Add(listBoolList);
		}

		/// <summary>
		/// Renders the AddItem and AddGroup buttons, for the end of a group or for the group 0, when it is empty and it is the only
		/// LookupItem left on the UI.
		/// </summary>
		/// <param name="group">Group of the lookupItem all the buttons will belong to.</param>
		/// <param name="depth">Depth of the level.</param>
		protected void RenderGroupButtons(int group, int depth)
		{
			string groupStr = group.ToString();

			//Add tree on group depth
			RenderGroupLine(depth);

			//Buttons add
			////SPACE
			var btnSpace = new System.Web.UI.HtmlControls.HtmlGenericControl("span");
			if (group == 0)
			{
				// Group 0 gets 21px, matching DepthMarginLeft. Nested groups get 17px after their
				// tree images.
				btnSpace.Style.Add(HtmlTextWriterStyle.Width, "21px");
			}
			else
			{
				btnSpace.Style.Add(HtmlTextWriterStyle.Width, "17px");
			}

			panelLookupItems.Controls.Add(btnSpace);

			//// ADD ITEM
			var btnAddItem = new WebImageButton();
			panelLookupItems.Controls.Add(btnAddItem);
			btnAddItem.ToolTip = GetLocalResourceObject("SR_AddItem").ToString();
			// The group number is appended to the ID. btnAddItem_Click strips the prefix and
			// parses it back, so the two must stay in step.
			btnAddItem.ID = idAddItem + groupStr;
			btnAddItem.Click += new ClickHandler(btnAddItem_Click);
			btnAddItem.UseBrowserDefaults = false;
			btnAddItem.RoundedCorners.RenderingType = ButtonRoundedCornersType.BrowserDefaults;
			btnAddItem.RoundedCorners.ImageUrl = GetLocalResourceObject("SR_IMG_BtnAddLookupItemDefault").ToString();
			btnAddItem.RoundedCorners.DisabledImageUrl = GetLocalResourceObject("SR_IMG_BtnAddLookupItemDisabled").ToString();
			btnAddItem.RoundedCorners.FocusImageUrl = GetLocalResourceObject("SR_IMG_BtnAddLookupItemFocus").ToString();
			btnAddItem.RoundedCorners.HoverImageUrl = GetLocalResourceObject("SR_IMG_BtnAddLookupItemHover").ToString();
			btnAddItem.RoundedCorners.PressedImageUrl = GetLocalResourceObject("SR_IMG_BtnAddLookupItemPressed").ToString();
			btnAddItem.Appearance.Style.Height = new System.Web.UI.WebControls.Unit(27);
			btnAddItem.Appearance.Style.Width = new System.Web.UI.WebControls.Unit(92);

			//// SEPARATOR
			var btnSeparator = new System.Web.UI.HtmlControls.HtmlGenericControl("span");
			btnSeparator.Attributes.Add("class", "buttonSeparator");

			panelLookupItems.Controls.Add(btnSeparator);

			//// ADD GROUP
			var btnAddGroup = new WebImageButton();
			panelLookupItems.Controls.Add(btnAddGroup);
			btnAddGroup.ToolTip = GetLocalResourceObject("SR_AddGroup").ToString();
			btnAddGroup.ID = idAddGroup + groupStr;
			btnAddGroup.Click += new ClickHandler(btnAddGroup_Click);
			btnAddGroup.UseBrowserDefaults = false;
			btnAddGroup.RoundedCorners.RenderingType = ButtonRoundedCornersType.BrowserDefaults;
			btnAddGroup.RoundedCorners.ImageUrl = GetLocalResourceObject("SR_IMG_BtnAddLookupGroupDefault").ToString();
			btnAddGroup.RoundedCorners.DisabledImageUrl = GetLocalResourceObject("SR_IMG_BtnAddLookupGroupDisabled").ToString();
			btnAddGroup.RoundedCorners.FocusImageUrl = GetLocalResourceObject("SR_IMG_BtnAddLookupGroupFocus").ToString();
			btnAddGroup.RoundedCorners.HoverImageUrl = GetLocalResourceObject("SR_IMG_BtnAddLookupGroupHover").ToString();
			btnAddGroup.RoundedCorners.PressedImageUrl = GetLocalResourceObject("SR_IMG_BtnAddLookupGroupPressed").ToString();
			btnAddGroup.Appearance.Style.Height = new System.Web.UI.WebControls.Unit(27);
			btnAddGroup.Appearance.Style.Width = new System.Web.UI.WebControls.Unit(92);

			//Line Break
			panelLookupItems.Controls.Add(new System.Web.UI.LiteralControl("<br />"));
		}

		#endregion //Pop UI

		#region Update Items (after changes made to UI or same session)

		/// <summary>
		/// Method that saves the state of the SelectItems vars and updates them with the values of the UI.
		/// </summary>
		private void UpdateSelectItems()
		{
			foreach (SelectItem selectItem in SelectItems)
			{
				var listDestDtfList = panelSelectItems.FindControl(idSelectListDestDtf + selectItem.Id) as System.Web.UI.WebControls.DropDownList;
				if (listDestDtfList != null)
				{
					// The destination list always holds at least one field, because the page stops
					// earlier when there are none. So SelectedValue is a Guid string in "N"
					// format.
					selectItem.DestinationDocTypeFieldId = new Guid(listDestDtfList.SelectedValue);
				}

				var listExtColList = panelSelectItems.FindControl(idSelectListExtColumn + selectItem.Id) as System.Web.UI.WebControls.DropDownList;
				if (listExtColList != null)
				{
					selectItem.ExternalColumn = listExtColList.SelectedValue;
				}
			}
			ViewState.Add(VS_SelectItems, this.SelectItems);
		}

		/// <summary>
		/// Method that saves the state of the LookupItems vars and updates them with the values of the UI.
		/// </summary>
		protected void UpdateLookupItems()
		{
			foreach (LookupItem lookItm in LookupItems)
			{
				var listBoolList = panelLookupItems.FindControl(idListBoolean + lookItm.Id) as System.Web.UI.WebControls.DropDownList;
				if (listBoolList != null)
				{
					lookItm.Boolean = listBoolList.SelectedValue;
				}

				var listExtColList = panelLookupItems.FindControl(idListExtColumn + lookItm.Id) as System.Web.UI.WebControls.DropDownList;
				if (listExtColList != null)
				{
					lookItm.ExternalColumn = listExtColList.SelectedValue;
				}

				var operatorList = panelLookupItems.FindControl(idListOperator + lookItm.Id) as System.Web.UI.WebControls.DropDownList;
				if (operatorList != null)
				{
					lookItm.Operator = operatorList.SelectedValue;
				}

				var listTypeList = panelLookupItems.FindControl(idListType + lookItm.Id) as System.Web.UI.WebControls.DropDownList;
				if (listTypeList != null)
				{
					lookItm.Type = listTypeList.SelectedValue;
				}

				var listFieldList = panelLookupItems.FindControl(idListField + lookItm.Id) as System.Web.UI.WebControls.DropDownList;
				if (listFieldList != null)
				{
					// This runs even for static rows, because the hidden field list is still
					// found. The Guid parse needs a non-empty value.
					lookItm.DocTypeFieldId = new Guid(listFieldList.SelectedValue);
				}

				var txtStaticValue = panelLookupItems.FindControl(idTextStatic + lookItm.Id) as System.Web.UI.WebControls.TextBox;
				if (txtStaticValue != null)
				{
					lookItm.StaticValue = txtStaticValue.Text;
				}
			}

			// Sorting uses the string Id "group_order" with string comparison. For example, "0_1"
			// sorts before "1_0", which sorts before "10_0", which sorts before "2_0".
			LookupItems.Sort(new LookupItemByIdComparer());
			ViewState.Add(VS_LookupItems, this.LookupItems);
		}

		#endregion //Update Items (after changes made to UI or same session)

		#region Methods

		/// <summary>
		/// Obtains the max group existing + 1, which corresponds with the next new group to be created.
		/// </summary>
		/// <returns>max group existing + 1</returns>
		protected int GetNewGroup()
		{
			int maxGroup = 0;
			foreach (LookupItem lookItm in LookupItems)
			{
				// Only first rows (ItemOrder 0) are counted, because every group has a row with
				// order 0 once it exists. For example, groups 0 and 2 present gives 3.
				if (lookItm.ItemOrder == 0 && (lookItm.Group + 1) > maxGroup)
				{
					maxGroup = (lookItm.Group + 1);
				}
			}
			return maxGroup;
		}

		/// <summary>
		/// Obtains the max itemOrder existing in the group + 1, which corresponds with the next new lookup item in this group.
		/// </summary>
		/// <param name="currentGroup">The group integer to search and compare against.</param>
		/// <returns>Max itemOrder existing in the group + 1.</returns>
		protected int GetNewItemOrder(int currentGroup)
		{
			int maxOrder = 0;
			foreach (LookupItem lookItm in LookupItems)
			{
				// For example, orders 0, 1 and 3 in the group give 4, and a group with no rows
				// gives 0. This is the next free order, not the count of rows.
				if (lookItm.Group == currentGroup && (lookItm.ItemOrder + 1) > maxOrder)
				{
					maxOrder = (lookItm.ItemOrder + 1);
				}
			}
			return maxOrder;
		}

		#endregion //Methods

		#region Event Handlers

		/// <summary>
		/// Event called when one item of a dropdownlist with Field or Static Value is clicked.
		/// </summary>
		protected void listType_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The UI values are saved first, so the new type is recorded before the rows are
			// redrawn.
			UpdateLookupItems();

			panelLookupItems.Controls.Clear();
			RenderLookupItemsByGroup(0, 0);
		}

		/// <summary>
		/// Event called when one the Select AddItem button is clicked. Adds an empty item to the select list.
		/// </summary>
		protected void btnSelectAddItem_Click(object sender, ButtonEventArgs e)
		{
			UpdateSelectItems();

			// Id is ItemOrder as text, so this is the highest order plus one. For example, orders
			// 0 and 2 give 3. The list is never empty here, because the first item (order 0) has
			// no remove button.
			var newOrder = SelectItems.Max(x => int.Parse(x.Id)) + 1;

			SelectItem selectItm = new SelectItem(newOrder);

			SelectItems.Add(selectItm);
			ViewState.Add(VS_SelectItems, SelectItems);

			panelSelectItems.Controls.Clear();
			RenderSelectItems();
		}

		/// <summary>
		/// Event called when one the Select remove SelectItem button is clicked.
		/// </summary>
		protected void ibSelectRemove_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			UpdateSelectItems();

			//Select remove button of the item.
			var imgButton = sender as System.Web.UI.WebControls.ImageButton;
			// Removing the prefix leaves the item's Id, which is its ItemOrder.
			string itemId = imgButton.ID.Substring(idSelectRemoveItem.Length);

			if (string.IsNullOrEmpty(itemId))
			{
				return;
			}

			//Find and remove the item.
			var selectItem = SelectItems.FirstOrDefault(x => x.Id == itemId);
			if (selectItem == null)
			{
				return;
			}

			SelectItems.Remove(selectItem);
			ViewState.Add(VS_SelectItems, SelectItems);

			panelSelectItems.Controls.Clear();
			RenderSelectItems();
		}

		/// <summary>
		/// Event called when one the add item button is clicked.
		/// </summary>
		protected void btnAddItem_Click(object sender, ButtonEventArgs e)
		{
			UpdateLookupItems();

			var imgButton = sender as Infragistics.WebUI.WebDataInput.WebImageButton;
			int group;
			// If the suffix is not a group number, the click is ignored.
			if (!int.TryParse(imgButton.ID.Substring(idAddItem.Length), out group))
			{
				//Add item button of the group selected.
				return;
			}

			//Create the new lookupItem
			var itemOrder = GetNewItemOrder(group);
			var lookItm = new LookupItem(DocTypeFieldExternalLookupItem.LookupType.Field.ToString(), group, itemOrder);

			LookupItems.Add(lookItm);
			LookupItems.Sort(new LookupItemByIdComparer());
			ViewState.Add(VS_LookupItems, LookupItems);

			panelLookupItems.Controls.Clear();
			RenderLookupItemsByGroup(0, 0);
		}

		/// <summary>
		/// Event called when one the add group button is clicked.
		/// </summary>
		protected void btnAddGroup_Click(object sender, ButtonEventArgs e)
		{
			UpdateLookupItems();

			var imgButton = sender as Infragistics.WebUI.WebDataInput.WebImageButton;
			int group;
			if (!int.TryParse(imgButton.ID.Substring(idAddGroup.Length), out group))
			{
				//Add item button of the group selected.
				return;
			}

			// Both numbers are taken before either new row is added, so the new group row and its
			// first child agree on the group numbers.
			int newGroup = GetNewGroup();
			int newItemOrder = GetNewItemOrder(group);

			//Create the new lookupItem_Group
			LookupItem lookItm = new LookupItem(DocTypeFieldExternalLookupItem.LookupType.Group.ToString(), group, newItemOrder);

			// NewGroup links this row to the group it opens. The recursive render and remove
			// follow this link.
			lookItm.NewGroup = newGroup;
			//Default values for Group object
			lookItm.Boolean = DocTypeFieldExternalLookupItem.BooleanType.AND.ToString();

			LookupItems.Add(lookItm);


			//Create the new lookupItem
			lookItm = new LookupItem(DocTypeFieldExternalLookupItem.LookupType.Field.ToString(), newGroup, 0);
			LookupItems.Add(lookItm);
			LookupItems.Sort(new LookupItemByIdComparer());
			ViewState.Add(VS_LookupItems, LookupItems);

			panelLookupItems.Controls.Clear();
			RenderLookupItemsByGroup(0, 0);
		}

		/// <summary>
		/// Event called when one the remove group button is clicked.
		/// </summary>
		protected void ibRemoveGroup_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			UpdateLookupItems();

			//Group button of the lookupItem.
			var imgButton = sender as System.Web.UI.WebControls.ImageButton;
			string itemId = imgButton.ID.Substring(idRemoveGroup.Length);

			if (string.IsNullOrEmpty(itemId))
			{
				return;
			}

			//Find the lookupItem.
			var lookItemGroup = LookupItems.Find(FindByIdPredicate(itemId));
			// If the row is not found, for example after a stale postback, nothing changes.
			if (lookItemGroup == null)
			{
				return;
			}

			//New list
			var newList = new List<LookupItem>();
			var removedGroups = new List<int>();
			var removedGroup = (int)lookItemGroup.NewGroup;
			removedGroups.Add(removedGroup);

			// Each row is sorted into one of three cases. Rows inside the removed group are
			// dropped, and any subgroups they open are collected. Rows in lower-numbered groups
			// are kept unless they are the group row that opens the removed group. Rows in
			// higher-numbered groups get their Group lowered by one. Rows that fit none of these
			// cases are left out of the new list.
			foreach (var lookItm in LookupItems)
			{
				if (lookItm.Group == removedGroup)
				{
					//The lookItm should not be added to the new list. All their childs in removedGroups.
					AddToRemovedGroupsRecursive(lookItm, ref removedGroups);
				}
				else if (lookItm.Group < removedGroup && lookItm.NewGroup != removedGroup)
				{
					newList.Add(lookItm);
				}
				else if (lookItm.Group > removedGroup && !removedGroups.Contains(removedGroup))
				{
					lookItm.Group = lookItm.Group - 1;
					newList.Add(lookItm);
				}
			}


			// The new list is not re-sorted here. Rows keep the order they had in LookupItems.
			LookupItems = newList;
			ViewState.Add(VS_LookupItems, LookupItems);

			panelLookupItems.Controls.Clear();
			RenderLookupItemsByGroup(0, 0);
		}

		/// <summary>
		/// Event called when one the remove item button is clicked.
		/// </summary>
		protected void ibRemoveItem_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			UpdateLookupItems();

			//Select remove button of the item.
			var imgButton = sender as System.Web.UI.WebControls.ImageButton;
			string itemId = imgButton.ID.Substring(idRemoveItem.Length);

			if (string.IsNullOrEmpty(itemId))
			{
				return;
			}

			//Find and remove the item.
			var lookupItem = LookupItems.Find(FindByIdPredicate(itemId));
			if (lookupItem == null)
			{
				return;
			}
			// Other rows keep their orders, so gaps can remain. GetNewItemOrder always continues
			// past the highest order.
			LookupItems.Remove(lookupItem);
			ViewState.Add(VS_LookupItems, LookupItems);

			panelLookupItems.Controls.Clear();
			RenderLookupItemsByGroup(0, 0);
		}

		/// <summary>
		/// Adds the group of lookupItem to the list of removedGroups and recursively its subgrups.
		/// </summary>
		/// <param name="lookupItem">The lookupItem which group will be added. Also its "sub grups"</param>
		/// <param name="removedGroups">The list of groups to which the new group will be added.</param>
		protected void AddToRemovedGroupsRecursive(LookupItem lookupItem, ref List<int> removedGroups)
		{
			// Only Group rows have NewGroup set, so condition rows end the recursion. Each
			// subgroup is added once, and every row in it is then visited in turn.
			if (lookupItem.NewGroup != null)
			{
				//It's a group which has been removed.
				if (!removedGroups.Contains((int)lookupItem.NewGroup))
				{
					removedGroups.Add((int)lookupItem.NewGroup);
				}

				foreach (var lookItm in LookupItems)
				{
					if (lookItm.Group == (int)lookupItem.NewGroup)
					{
						AddToRemovedGroupsRecursive(lookItm, ref removedGroups);
					}
				}
			}
		}

		/// <summary>
		/// Event called when the user clicks on the Apply button. Saves the Lookup and LookupItems on the DB
		/// and redirects to the Lookups main page.
		/// </summary>
		protected void uxApply_Click(object sender, ButtonEventArgs e)
		{
			UpdateSelectItems();
			UpdateLookupItems();

			// Both dropdowns can be empty, for example when the source has no tables.
			if (string.IsNullOrEmpty(uxExternalDataSourceList.SelectedValue) ||
					string.IsNullOrEmpty(uxExternalTableList.SelectedValue))
			{
				spanErrorMessage.InnerText = GetLocalResourceObject("SR_EnterValueAllItems").ToString();
				divErrorMessage.Visible = true;
				return;
			}

			// Each destination field may appear only once. Two items with no destination also
			// count as duplicates. The check compares every pair, which is fine for the few rows
			// this page holds.
			if (!SelectItems.TrueForAll(x => SelectItems.Count(y => y.DestinationDocTypeFieldId == x.DestinationDocTypeFieldId) == 1))
			{
				spanErrorMessage.InnerText = GetLocalResourceObject("SR_CannotPopulateMoreOnce").ToString();
				divErrorMessage.Visible = true;
				return;
			}

			_editLookup.DocTypeId = _editDocTypeId;
			_editLookup.Enabled = uxEnabled.Checked;

			var externalDataSource = new ExternalDataSource();
			externalDataSource.LoadByPrimaryKey(new Guid(uxExternalDataSourceList.SelectedValue));
			_editLookup.ExternalDataSourceId = externalDataSource.Id.Value;
			string dsn = externalDataSource.OdbcDsn;
			string username = externalDataSource.OdbcUsername;
			string password = externalDataSource.OdbcPassword;
			var osource = new OdbcDataSource(dsn, username, password, externalDataSource.UseBracketedConnectionString.Value);

			var odbcComm = osource.CreateOdbcDataSourceCommand();
			// This parses the identifier formatted by FormatTableIdentifier back into its schema
			// and table parts.
			TableInfo info = odbcComm.FormattedTableIdentifier(uxExternalTableList.SelectedValue);
			_editLookup.ExternalTableName = info.Table;
			_editLookup.ExternalTableSchema = info.Schema;

			_editLookup.OverwriteFieldDataInsideUI = uxOverwriteFieldDataInsideUI.Checked;
			_editLookup.OverwriteFieldDataOutsideUI = uxOverwriteFieldDataOutsideUI.Checked;
			_editLookup.WorkflowOnly = uxWorkflowOnly.Checked;

			//If it is a new lookup, set the lookupItemOrder to insert the new element on the last position
			if (_isNew)
			{
				// A new lookup is placed after the existing ones. For example, with 3 lookups on
				// the doc type, it gets order 4.
				_editLookup.ItemOrder = DocTypeFieldExternalLookupCollection.GetCount(_editDocTypeId, null) + 1;
			}
			// The lookup is saved first so a new one has its key before child rows are attached to
			// it.
			_editLookup.Save();

			//If editing an existing lookup, we reinsert all the LookupsItems
			if (!_isNew)
			{
				// On edit, all existing child rows are marked deleted and rebuilt from the UI
				// lists. The deletes and inserts are both applied by the Save below.
				_editLookup.DocTypeFieldExternalLookupSelectItemCollectionByDocTypeFieldExternalLookupId.MarkAllAsDeleted();
				_editLookup.DocTypeFieldExternalLookupItemCollectionByDocTypeFieldExternalLookupId.MarkAllAsDeleted();
			}

			//Insert Select Items
			foreach (SelectItem selItm in SelectItems)
			{
				var lookupSelectItem = _editLookup.DocTypeFieldExternalLookupSelectItemCollectionByDocTypeFieldExternalLookupId.AddNew();
				lookupSelectItem.DestinationDocTypeFieldId = selItm.DestinationDocTypeFieldId;
				lookupSelectItem.ExternalValueColumn = selItm.ExternalColumn;

				lookupSelectItem.ItemOrder = selItm.ItemOrder;
			}

			//Insert Populate Items
			foreach (LookupItem lookItm in LookupItems)
			{
				var lookupItem = _editLookup.DocTypeFieldExternalLookupItemCollectionByDocTypeFieldExternalLookupId.AddNew();

				//If is the principal group or it is something new
				if ((lookItm.Group == 0 && lookItm.ItemOrder == 0) || lookItm.NewGroup != null)
				{	//IgnoreEmptyFields only for conditions, received values or NEW group
					lookupItem.IgnoreEmptyFields = true;
				}

				//Not possible on group
				if (lookItm.ItemOrder > 0)
				{
					lookupItem.Boolean = lookItm.Boolean;
				}
				lookupItem.Type = lookItm.Type;

				lookupItem.Group = lookItm.Group;
				lookupItem.ItemOrder = lookItm.ItemOrder;

				if (lookItm.TypeEnum == DocTypeFieldExternalLookupItem.LookupType.Field)
				{
					lookupItem.ExternalColumn = lookItm.ExternalColumn;
					lookupItem.Operator = lookItm.Operator;
					// DocTypeFieldId is always set by UpdateLookupItems, because the field list
					// exists for every condition row.
					lookupItem.DocTypeFieldId = lookItm.DocTypeFieldId.Value;
				}
				else if (lookItm.TypeEnum == DocTypeFieldExternalLookupItem.LookupType.Static)
				{
					lookupItem.ExternalColumn = lookItm.ExternalColumn;
					lookupItem.Operator = lookItm.Operator;
					lookupItem.StaticValue = lookItm.StaticValue;
				}
				else if (lookItm.TypeEnum == DocTypeFieldExternalLookupItem.LookupType.Group)
				{
					lookupItem.NewGroup = lookItm.NewGroup.Value;
				}
			}
			_editLookup.Save();

			// The redirect happens only after both saves succeed. An exception skips it and leaves
			// the user on the page.
			Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeFieldExternalLookups.aspx");
		}

		/// <summary>
		/// Event called when the user clicks on the Cancel button.
		/// Redirects to the main page.
		/// </summary>
		protected void uxCancel_Click(object sender, ButtonEventArgs e)
		{
			Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeFieldExternalLookups.aspx");
		}

		/// <summary>
		/// Event called when the user clicks on the Back Button (when there are no objects and create panel with back button).
		/// Redirects to the main page.
		/// </summary>
		protected void ibBack_Click(object sender, ButtonEventArgs e)
		{
			Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeFieldExternalLookups.aspx");
		}

		/// <summary>
		/// For searching a lookupitem in List.Find method.
		/// </summary>
		/// <param name="id">The id of the lookupItem we are looking for.</param>
		/// <returns>True if the id equals the id of the parameter.</returns>
		protected static Predicate<LookupItem> FindByIdPredicate(string id)
		{
			return lookupItem => lookupItem.Id == id;
		}

		#endregion //Event Handlers

		#region Remove Session Parms

		/// <summary>
		/// This page keeps no session parameters, so there is nothing to remove.
		/// </summary>
		public override void RemoveSessionParms()
		{
		}

		#endregion

		#region Sub Classes

		/// <summary>
		/// Helper class for better manage of the data of the LookupItem. Only used when interacting with Infragistics controls.
		/// </summary>
		[Serializable]
		protected class LookupItem
		{
			private string _ExternalColumn = null;
			/// <summary>
			/// The column of the External DataSource.
			/// </summary>
			public string ExternalColumn
			{
				get { return _ExternalColumn; }
				set { _ExternalColumn = value; }
			}

			/// <summary>
			/// The constructor always overwrites this default.
			/// </summary>
			private string _Type = DocTypeFieldExternalLookupItem.LookupType.Static.ToString();
			/// <summary>
			/// The type of operation this LookupItem will do.
			/// </summary>
			public string Type
			{
				get { return _Type; }
				set { _Type = value; }
			}
			/// <summary>
			/// Same as Type but on Enum, to be functional.
			/// </summary>
			public DocTypeFieldExternalLookupItem.LookupType TypeEnum
			{
				// Enum.Parse throws on any string that is not a LookupType name.
				get { return (DocTypeFieldExternalLookupItem.LookupType)Enum.Parse(typeof(DocTypeFieldExternalLookupItem.LookupType), _Type); }
			}

			private Guid? _DocTypeFieldId = null;
			/// <summary>
			/// The Id of the Destination DocTypeField of the populate, if Type==ValueFromField
			/// </summary>
			public Guid? DocTypeFieldId
			{
				get { return _DocTypeFieldId; }
				set { _DocTypeFieldId = value; }
			}

			private string _StaticValue = null;
			/// <summary>
			/// The Destination static value of the populate, if Type==Static
			/// </summary>
			public string StaticValue
			{
				get { return _StaticValue; }
				set { _StaticValue = value; }
			}

			private int? _NewGroup = null;
			/// <summary>
			/// The Group of which this LookupItem is parent, if Type==Group
			/// </summary>
			public int? NewGroup
			{
				get { return _NewGroup; }
				set { _NewGroup = value; }
			}

			private string _Boolean = "";
			/// <summary>
			/// The Boolean operation to be done with the former LookupItem on its group.
			/// </summary>
			public string Boolean
			{
				get { return _Boolean; }
				set { _Boolean = value; }
			}
			/// <summary>
			/// Same as Boolean enum but on Enum, to be functional.
			/// </summary>
			public DocTypeFieldExternalLookupItem.BooleanType? BooleanEnum
			{
				get
				{
					// An empty Boolean means no AND/OR has been chosen. This is the case for the
					// first row of a group.
					if (string.IsNullOrEmpty(_Boolean))
					{
						return null;
					}
					else
					{
						return (DocTypeFieldExternalLookupItem.BooleanType)Enum.Parse(typeof(DocTypeFieldExternalLookupItem.BooleanType), _Boolean);
					}
				}
			}

			private string _Operator = "";
			/// <summary>
			/// The Operator equals or not equals.
			/// </summary>
			public string Operator
			{
				get { return _Operator; }
				set { _Operator = value; }
			}
			/// <summary>
			/// Same as Operator enum but on Enum, to be functional.
			/// </summary>
			public DocTypeFieldExternalLookupItem.OperatorType? OperatorEnum
			{
				get
				{
					// An empty Operator means none has been chosen. The operator dropdown then
					// keeps its first entry.
					if (string.IsNullOrEmpty(_Operator))
					{
						return null;
					}
					else
					{
						return (DocTypeFieldExternalLookupItem.OperatorType)Enum.Parse(typeof(DocTypeFieldExternalLookupItem.OperatorType), _Operator);
					}
				}
			}

			private int _Group;
			/// <summary>
			/// The Group to which belongs this LookupItem.
			/// </summary>
			public int Group
			{
				get { return _Group; }
				set { _Group = value; }
			}

			private int _ItemOrder;
			/// <summary>
			/// The order of this LookupItem in the Group.
			/// </summary>
			public int ItemOrder
			{
				get { return _ItemOrder; }
				set { _ItemOrder = value; }
			}

			/// <summary>
			/// It will serve for creating and manageing controls, knowing the group and order of the LookupItem.
			/// </summary>
			public string Id
			{
				// The Id is "group_order", for example "2_1" for the second row of group 2.
				// Control IDs and FindByIdPredicate depend on this pair being unique across all
				// rows.
				get { return _Group.ToString() + "_" + _ItemOrder.ToString(); }
			}

			/// <summary>
			/// Constructor.
			/// </summary>
			/// <param name="type">DocTypeFieldExternalLookupItem.LookupType.</param>
			/// <param name="group">Group to which belongs this item.</param>
			/// <param name="itemOrder">Order of this item in the group.</param>
			public LookupItem(string type, int group, int itemOrder)
			{
				this.Type = type;
				this.Group = group;
				this.ItemOrder = itemOrder;
			}

		}

		/// <summary>
		/// Class for use in .Sort methods on lists of LookupItems.
		/// </summary>
		private class LookupItemByIdComparer : IComparer<LookupItem>
		{
			public int Compare(LookupItem x, LookupItem y)
			{
				// The comparison is on the text of Id, not on its numbers. So "1_10" sorts before
				// "1_2".
				return x.Id.CompareTo(y.Id);
			}
		}

		/// <summary>
		/// Helper class to be serialized in the Viewstate, which simulates the behaviour of the external column
		/// row in datagrids. Only used when interacting with Infragistics controls.
		/// </summary>
		[Serializable()]
		protected class SelectItem : IEquatable<SelectItem>, IComparer<SelectItem>
		{
			/// <summary>
			/// Constructor.
			/// </summary>
			/// <param name="itemOrder">The order of this LookupItem in the Group.</param>
			public SelectItem(int itemOrder)
			{
				this.ItemOrder = itemOrder;
			}

			/// <summary>
			/// The order of this LookupItem in the Group.
			/// </summary>
			public int ItemOrder { get; private set; }

			/// <summary>
			/// It will serve for controls id management.
			/// </summary>
			public string Id
			{
				// The Id is just ItemOrder as text, so control IDs stay stable only while
				// ItemOrder values are unique.
				get { return this.ItemOrder.ToString(); }
			}

			/// <summary>
			/// Destination doc type field of the select item.
			/// </summary>
			public Guid? DestinationDocTypeFieldId { get; set; }

			/// <summary>
			/// External column to insert into the destination field.
			/// </summary>
			public string ExternalColumn { get; set; }

			/// <summary>
			/// Equals method.
			/// </summary>
			/// <param name="other">To compare against.</param>
			/// <returns>Boolean indicating if it is equal.</returns>
			public bool Equals(SelectItem other)
			{
				if (other == null)
				{
					return false;
				}
				// Two items are equal when their ItemOrder matches, whatever their field or
				// column.
				return this.Id == other.Id;
			}

			/// <summary>
			/// Compares this object with another one.
			/// </summary>
			/// <param name="obj">To compare against.</param>
			/// <returns>Boolean indicating if it is equal.</returns>
			public override bool Equals(Object obj)
			{
				if (obj == null)
				{
					return false;
				}
				SelectItem otherobj = obj as SelectItem;
				if (otherobj == null)
				{
					return false;
				}
				return this.Equals(otherobj);
			}
			/// <summary>
			/// GetHashCode method.
			/// </summary>
			/// <returns>Int with hash code.</returns>
			public override int GetHashCode()
			{
				// The hash is taken from Id, the same key Equals uses, so equal items always hash
				// alike.
				return this.Id.GetHashCode();
			}

			/// <summary>
			/// Comparer method.
			/// </summary>
			/// <param name="x">To compare against.</param>
			/// <param name="y">To compare against.</param>
			/// <returns>Int with comparison result.</returns>
			public int Compare(SelectItem x, SelectItem y)
			{
				return x.Id.CompareTo(y.Id);
			}

		}

		#endregion //Sub Classes
	}
}
