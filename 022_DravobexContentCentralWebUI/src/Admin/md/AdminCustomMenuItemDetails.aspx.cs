/*
 * Lets an admin create or edit a custom menu item: its title, enabled flag, type, parent menu,
 * sub-menu path, a list of source items and, for launch-URL items, pop-up window options. OnLoad
 * loads the record named by the "id" query value or starts a new one, and fills the fixed
 * drop-downs on the first request. On every load it rebuilds the dynamic source-item and option
 * controls so posted values and control events can bind. The working SourceItem list travels
 * between requests in view state under VS_SourceItems; each handler first copies control values
 * back with UpdateSourceItems, then changes the list, stores it again and re-renders.
 * ibApply_Click validates, saves the item and its options, replaces its stored sources with the
 * list in order, and redirects to the list page.
 */
#region "using"
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Infragistics.Web.UI;
using Dravobex.ContentCentral.WebUI.Classic;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.AdminPermission;
using Infragistics.WebUI.WebDataInput;
using Infragistics.Web.UI.EditorControls;
#endregion

namespace Dravobex.ContentCentral.WebUI.Admin.md
{
	public partial class AdminCustomMenuItemDetails : AdminBasePage
	{
		#region "Protected"		
		/// <summary>
		/// Assigns the permission area before base.OnInit runs, so whatever the base page does
		/// during initialisation already sees it.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			PagePermissionType = Dravobex.ContentCentral.BusinessObjects.AdminPermission.PermissionType.CustomMenuItems;
			base.OnInit(e);
		}

		/// <summary>
		/// Runs on every request, first-time and postback, and ends by rebuilding the dynamic
		/// controls, which must exist before the postback event handlers run.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Load the CustomMenuItemv7 or add new.
			if (Request.QueryString["id"] == null || !_editCustomMenuItem.LoadByPrimaryKey(new Guid(Request.QueryString["id"])))
			{
				_editCustomMenuItem.AddNew();
				// _isNew decides the option defaults in RenderOptionItems and how ibApply_Click
				// checks title clashes and replaces old sources.
				_isNew = true;
			}

			// Load the collection of distinct DocTypeFields (by name only).
			Fields = new DocTypeFieldCollection();
			// Reloaded on each request because the field drop-downs built in
			// RenderLaunchUrlSourceItems are recreated on each request too.
			Fields.LoadAllDistinctNameOnlyNonSpecial();

			#region "start page load"
			// On postback the list comes back from view state; if the entry is missing,
			// SourceItems stays the empty list from its field initializer.
			if (IsPostBack == true)
			{
				if (ViewState[VS_SourceItems] != null)
				{
					SourceItems = ViewState[VS_SourceItems] as List<SourceItem>;
				}
			}
			else
			{
				// Clears any leftover entry so the first request starts from the record rather
				// than from an earlier page's list.
				ViewState.Remove(VS_SourceItems);
				// Only types with a resource text in the switch get a list entry, so an enum
				// member without a case never appears in the type drop-down.
				foreach (CustomMenuItemv7.ItemType menuItemType in Enum.GetValues(typeof(CustomMenuItemv7.ItemType)))
				{
					var text = "";
					switch (menuItemType)
					{
						case CustomMenuItemv7.ItemType.LaunchURL:
							text = GetLocalResourceObject("SR_LaunchWebPage").ToString();
							break;

						case CustomMenuItemv7.ItemType.ExternalApplicationRun:
							text = (string) GetLocalResourceObject("SR_RunExternalApplication");
							break;
					}
                    
					if (!string.IsNullOrEmpty(text))
					{
						listMenuItemType.Items.Add(new ListItem(text, menuItemType.ToString()));
					}
				}

				// The value of each parent menu entry is the type name of an action drawer class,
				// and that name is what ParentMenu stores.
				listParentMenu.Items.Add(new ListItem(Properties.Resources.ActionDrawerActionSendAndRouteType, typeof(ActionDrawerActionSendAndRouteType).Name));
				listParentMenu.Items.Add(new ListItem(Properties.Resources.ActionDrawerActionFolderBrowserType, typeof(ActionDrawerActionFolderBrowserType).Name));                
				listParentMenu.Items.Add(new ListItem(Properties.Resources.ActionDrawerActionMakeChangesType, typeof(ActionDrawerActionMakeChangesType).Name));
				listParentMenu.Items.Add(new ListItem(Properties.Resources.ActionDrawerActionDoMoreType, typeof(ActionDrawerActionDoMoreType).Name));
				listParentMenu.Items.Add(new ListItem(Properties.Resources.ActionDrawerActionApprovalQueueType, typeof(ActionDrawerActionApprovalQueueType).Name));
				listParentMenu.Items.Add(new ListItem(Properties.Resources.ActionDrawerActionWorkQueueType, typeof(ActionDrawerActionWorkQueueType).Name));
                
				// A new item starts enabled and with one default source item: ItemOrder 0 and a
				// Static launch type.
				if (_isNew)
				{
					cbEnableProcess.Checked = true;

					// We're going to add one URL source item to our pool of fields.
					CreateAndRenderNewSourceItems();
				}
				else
				{
					// The stored Type and ParentMenu strings must match values added above, which
					// are enum names and action drawer type names.
					cbEnableProcess.Checked = _editCustomMenuItem.Enabled.Value;
					textTitle.Text          = _editCustomMenuItem.Title;
                    listMenuItemType.SelectedValue = _editCustomMenuItem.Type;
                    listParentMenu.SelectedValue = _editCustomMenuItem.ParentMenu;
                    textSubMenu.Text        = _editCustomMenuItem.SubMenuPath;
					// Appends to SourceItems, which is still empty here because this branch only
					// runs on a first request.
					LoadSourceItemsFromDB();

                    // setup viewstate
					ViewState.Add(VS_SourceItems, SourceItems);
				}
			}

			// Setup the source items.
			panelLaunchUrlSourceItems.Controls.Clear();
			panelExternalApplicationSourceItems.Controls.Clear();
			
			// Dynamic controls are rebuilt on each load with the same IDs as before so ASP.NET can
			// map posted values and raise the Click and SelectedIndexChanged events of the per-row
			// controls; the handlers then clear the panels and render again from the changed list.
			RenderSourceItems();
		    // panelOptions is not cleared here, so option controls are added once per request.
		    RenderOptionItems();
			#endregion
		}

		/// <summary>
		/// Replaces the list with one default source item, stores it in view state and empties both
		/// panels. It adds no controls itself; its callers render afterwards, or OnLoad does on a
		/// first request.
		/// </summary>
		protected void CreateAndRenderNewSourceItems()
		{
			SourceItems = new List<SourceItem>();
			SourceItems.Add(new SourceItem());
            
			// Setup the viewstate
			ViewState.Add(VS_SourceItems, SourceItems);

			panelLaunchUrlSourceItems.Controls.Clear();
			panelExternalApplicationSourceItems.Controls.Clear();
		}

		/// <summary>
		/// Builds SourceItems from the stored source rows of the loaded item. Each row is converted
		/// according to the item's stored type, and rows are sorted by ItemOrder afterwards.
		/// ibApply_Click saves orders as 0, 1, 2 and so on, so after a load the row Ids are "0",
		/// "1", "2" and the control IDs built from them follow.
		/// </summary>
		protected void LoadSourceItemsFromDB()
		{
		    CustomMenuItemv7SourceCollection sources = new CustomMenuItemv7SourceCollection();
			sources.LoadByCustomMenuItem(_editCustomMenuItem.Id.Value);

			foreach (CustomMenuItemv7Source source in sources)
			{
				// Switches on the record's stored type rather than the drop-down; on a first
				// request the two agree because the drop-down was just set from the record.
				switch (_editCustomMenuItem.ItemTypeEnum)
				{
					case CustomMenuItemv7.ItemType.LaunchURL:
				        SourceItem launchUrlSource = new SourceItem();
				        launchUrlSource.ItemOrder = source.ItemOrder;
				        launchUrlSource.DocTypeFieldName = source.DocTypeFieldName;
				        launchUrlSource.StaticValue = source.StaticValue;
				        launchUrlSource.SystemFieldKey = source.SystemFieldKey;
				        // Reads UrlEncoded through .Value, so a stored row for a launch-URL item
				        // is expected to have this flag set.
				        launchUrlSource.UrlEncoded = source.UrlEncoded.Value;

				        if (_editCustomMenuItem.ItemTypeEnum == CustomMenuItemv7.ItemType.LaunchURL)
				        {
				            launchUrlSource.LaunchURLType = source.LaunchURLTypeEnum.Value;
				        }
                        
				        SourceItems.Add(launchUrlSource);
						break;

					// External-application rows carry only their order and the chosen application.
					case CustomMenuItemv7.ItemType.ExternalApplicationRun:
				        SourceItem externalAppSource = new SourceItem();                        
				        externalAppSource.ItemOrder = source.ItemOrder;
				        externalAppSource.ExternalApplicationId = source.ExternalApplicationId;
				        SourceItems.Add(externalAppSource);
						break;
				}
			}

			// Sort the list to make sure our items are in the correct order.
			SourceItems.Sort(new SourceItemByItemOrderComparer());
		}

		/// <summary>
		/// Chooses by the type selected in the drop-down, not the stored record, so after a type
		/// change on postback the controls for the newly chosen type are built.
		/// </summary>
		protected void RenderSourceItems()
		{
			switch (GetMenuItemTypeFromList())
			{
				case CustomMenuItemv7.ItemType.LaunchURL:
					RenderLaunchUrlSourceItems();
					break;

				case CustomMenuItemv7.ItemType.ExternalApplicationRun:
					RenderExternalApplicationSourceItems();
					break;
			}
		}

        /// <summary>
        /// Builds the pop-up window option controls for launch-URL items; other types add nothing
        /// here. Stored options seed the controls only on a first request. On postback the controls
        /// take their values from the posted form. A new item gets 800 x 500 with every check box
        /// ticked. An existing item missing a key leaves that control at its unset default.
        /// </summary>
        protected void RenderOptionItems()
        {
            // Options are read from the record's stored XML key-value pairs; a new record gives
            // whatever that method returns for an empty item.
            Dictionary<string, string> options = _editCustomMenuItem.GetOptionsFromXmlKeyValuePairs();

            switch (GetMenuItemTypeFromList())
            {
                case CustomMenuItemv7.ItemType.LaunchURL:
                    
                    // ************************
                    // WIDTH
                    // ************************

                    Label lblWidth = new Label();
                    lblWidth.Text = GetLocalResourceObject("SR_Width").ToString();
                    lblWidth.CssClass = "labelSmall";
                    lblWidth.Attributes.Add("style", "margin-right:5px");
                    panelOptions.Controls.Add(lblWidth);

                    WebNumericEditor webNumWidth = new WebNumericEditor();
                    // The option constant serves as both the control ID and the key of the stored
                    // option, which is how ibApply_Click finds the control and names the saved
                    // value.
                    webNumWidth.ID = OPT_LAUNCH_WIDTH;
                    webNumWidth.Width = Unit.Pixel(50);
                    // The editor keeps the width between 100 and 2000 pixels.
                    webNumWidth.MinValue = 100;
                    webNumWidth.MaxValue = 2000;

                    if (!IsPostBack)
                    {
                        if (!_isNew && options.ContainsKey(OPT_LAUNCH_WIDTH))
                        {
                            // Stored values are written by ibApply_Click as ValueInt.ToString(),
                            // so a saved width of 800 comes back as "800" and parses to 800.
                            webNumWidth.ValueInt = int.Parse(options[OPT_LAUNCH_WIDTH]);
                        }
                        else if (_isNew)
                        {
                            webNumWidth.ValueInt = 800;
                        }
                    }
                    panelOptions.Controls.Add(webNumWidth);
                    panelOptions.Controls.Add(new LiteralControl("<br />"));

                    // ************************
                    // HEIGHT
                    // ************************
                    Label lblHeight = new Label();
                    lblHeight.Text = GetLocalResourceObject("SR_Height").ToString();
                    lblHeight.CssClass = "labelSmall";
                    lblHeight.Attributes.Add("style", "margin-right:5px");
                    panelOptions.Controls.Add(lblHeight);

                    WebNumericEditor webNumHeight = new WebNumericEditor();
                    webNumHeight.ID = OPT_LAUNCH_HEIGHT;
                    webNumHeight.Width = Unit.Pixel(50);
                    webNumHeight.MinValue = 100;
                    webNumHeight.MaxValue = 2000;

                    if (!IsPostBack)
                    {
                        if (!_isNew && options.ContainsKey(OPT_LAUNCH_HEIGHT))
                        {
                            webNumHeight.ValueInt = int.Parse(options[OPT_LAUNCH_HEIGHT]);
                        }
                        else if (_isNew)
                        {
                            webNumHeight.ValueInt = 500;
                        }
                    }
                    panelOptions.Controls.Add(webNumHeight);
                    panelOptions.Controls.Add(new LiteralControl("<br />"));

                    // ************************
                    // LOCATION
                    // ************************
                    CheckBox chkLocation = new CheckBox();
                    chkLocation.ID = OPT_LAUNCH_SHOW_LOCATION;
                    chkLocation.CssClass = "labelSmall";
                    chkLocation.Text = GetLocalResourceObject("SR_ShowLocationBar").ToString();

                    if (!IsPostBack)
                    {
                        if (!_isNew && options.ContainsKey(OPT_LAUNCH_SHOW_LOCATION))
                        {
                            // Values were saved with Checked.ToString(), giving "True" or "False",
                            // which bool.Parse reads back.
                            chkLocation.Checked = bool.Parse(options[OPT_LAUNCH_SHOW_LOCATION]);
                        }
                        else if (_isNew)
                        {
                            chkLocation.Checked = true;
                        }
                    }
                    panelOptions.Controls.Add(chkLocation);
                    panelOptions.Controls.Add(new LiteralControl("<br />"));

                    // ************************
                    // MENU BAR
                    // ************************
                    CheckBox chkMenuBar = new CheckBox();
                    chkMenuBar.ID = OPT_LAUNCH_SHOW_MENU_BAR;
                    chkMenuBar.CssClass = "labelSmall";
                    chkMenuBar.Text = GetLocalResourceObject("SR_ShowMenuBar").ToString();

                    if (!IsPostBack)
                    {
                        if (!_isNew && options.ContainsKey(OPT_LAUNCH_SHOW_MENU_BAR))
                        {
                            chkMenuBar.Checked = bool.Parse(options[OPT_LAUNCH_SHOW_MENU_BAR]);
                        }
                        else if (_isNew)
                        {
                            chkMenuBar.Checked = true;
                        }
                    }
                    panelOptions.Controls.Add(chkMenuBar);
                    panelOptions.Controls.Add(new LiteralControl("<br />"));

                    // ************************
                    // TOOL BAR
                    // ************************
                    CheckBox chkToolBar = new CheckBox();
                    chkToolBar.ID = OPT_LAUNCH_SHOW_TOOL_BAR;
                    chkToolBar.CssClass = "labelSmall";
                    chkToolBar.Text = GetLocalResourceObject("SR_ShowToolbar").ToString();

                    if (!IsPostBack)
                    {
                        if (!_isNew && options.ContainsKey(OPT_LAUNCH_SHOW_TOOL_BAR))
                        {
                            chkToolBar.Checked = bool.Parse(options[OPT_LAUNCH_SHOW_TOOL_BAR]);
                        }
                        else if (_isNew)
                        {
                            chkToolBar.Checked = true;
                        }
                    }
                    panelOptions.Controls.Add(chkToolBar);
                    panelOptions.Controls.Add(new LiteralControl("<br />"));

                    // ************************
                    // STATUS BAR
                    // ************************
                    CheckBox chkStatusBar = new CheckBox();
                    chkStatusBar.ID = OPT_LAUNCH_SHOW_STATUS_BAR;
                    chkStatusBar.CssClass = "labelSmall";
                    chkStatusBar.Text = GetLocalResourceObject("SR_ShowStatusBar").ToString();

                    if (!IsPostBack)
                    {
                        if (!_isNew && options.ContainsKey(OPT_LAUNCH_SHOW_STATUS_BAR))
                        {
                            chkStatusBar.Checked = bool.Parse(options[OPT_LAUNCH_SHOW_STATUS_BAR]);
                        }
                        else if (_isNew)
                        {
                            chkStatusBar.Checked = true;
                        }
                    }
                    panelOptions.Controls.Add(chkStatusBar);
                    panelOptions.Controls.Add(new LiteralControl("<br />"));


                    // ************************
                    // DIRECTORIES
                    // ************************ 
                    CheckBox chkDirectories = new CheckBox();
                    chkDirectories.ID = OPT_LAUNCH_SHOW_DIRECTORY_BUTTONS;
                    chkDirectories.CssClass = "labelSmall";
                    chkDirectories.Text = GetLocalResourceObject("SR_ShowDirectoryButtons").ToString();

                    if (!IsPostBack)
                    {
                        if (!_isNew && options.ContainsKey(OPT_LAUNCH_SHOW_DIRECTORY_BUTTONS))
                        {
                            chkDirectories.Checked = bool.Parse(options[OPT_LAUNCH_SHOW_DIRECTORY_BUTTONS]);
                        }
                        else if (_isNew)
                        {
                            chkDirectories.Checked = true;
                        }
                    }
                    panelOptions.Controls.Add(chkDirectories);
                    panelOptions.Controls.Add(new LiteralControl("<br />"));

                    // ************************
                    // SCROLLBARS
                    // ************************
                    CheckBox chkScrollbars = new CheckBox();
                    chkScrollbars.ID = OPT_LAUNCH_SHOW_SCROLL_BARS;
                    chkScrollbars.CssClass = "labelSmall";
                    chkScrollbars.Text = GetLocalResourceObject("SR_ShowScrollbars").ToString();

                    if (!IsPostBack)
                    {
                        if (!_isNew && options.ContainsKey(OPT_LAUNCH_SHOW_SCROLL_BARS))
                        {
                            chkScrollbars.Checked = bool.Parse(options[OPT_LAUNCH_SHOW_SCROLL_BARS]);
                        }
                        else if (_isNew)
                        {
                            chkScrollbars.Checked = true;
                        }
                    }
                    panelOptions.Controls.Add(chkScrollbars);
                    panelOptions.Controls.Add(new LiteralControl("<br />"));

                    // ************************
                    // RESIZABLE
                    // ************************
                    CheckBox chkResizable = new CheckBox();
                    chkResizable.ID = OPT_LAUNCH_RESIZABLE;
                    chkResizable.CssClass = "labelSmall";
                    chkResizable.Text = GetLocalResourceObject("SR_Resizable").ToString();

                    if (!IsPostBack)
                    {
                        if (!_isNew && options.ContainsKey(OPT_LAUNCH_RESIZABLE))
                        {
                            chkResizable.Checked = bool.Parse(options[OPT_LAUNCH_RESIZABLE]);
                        }
                        else if (_isNew)
                        {
                            chkResizable.Checked = true;
                        }
                    }
                    panelOptions.Controls.Add(chkResizable);
                    break;

            }
        }

		/// <summary>
		/// Hides the add button and the options panel, since an external-application item has one
		/// source and no window options. With at least one source item and one application, it
		/// builds a drop-down of all applications and preselects the first row's application if it
		/// is still listed. Otherwise it shows a message instead. In that case UpdateSourceItems
		/// finds no drop-down, the row's application stays unset, and ibApply_Click stops with the
		/// "no application selected" error.
		/// </summary>
		private void RenderExternalApplicationSourceItems()
		{
			ibAddSourceItem.Visible = false;

            Label labelExternalApplication = new Label();
            labelExternalApplication.ID = "labelExternalApplication";
            labelExternalApplication.CssClass = "labelMedium";
            labelExternalApplication.Text = (string)GetLocalResourceObject("SR_ExternalApplication");

            panelOptions.Visible = false;

			panelExternalApplicationSourceItems.Controls.Add(labelExternalApplication);
			panelExternalApplicationSourceItems.Controls.Add(new LiteralControl("<br />"));

			ExternalApplicationCollection applications = new ExternalApplicationCollection();
			applications.LoadAll();

			if (SourceItems.Count > 0 && applications.Count > 0)
			{
				DropDownList listExternalApplication = new DropDownList();
				// This ID has no row suffix because there is only one application drop-down, read
				// back for each row in UpdateSourceItems.
				listExternalApplication.ID = idListExternalApplication;
				listExternalApplication.CssClass = "dropDownNoMargin";

				foreach (ExternalApplication application in applications)
				{
					// The "N" format writes the Guid as 32 hex digits without hyphens, a form the
					// Guid string constructor in UpdateSourceItems parses back.
					listExternalApplication.Items.Add(new ListItem(application.Name, application.Id.Value.ToString("N")));
				}

				if (SourceItems[0].ExternalApplicationId != null)
				{
					ListItem item = listExternalApplication.Items.FindByValue(SourceItems[0].ExternalApplicationId.Value.ToString("N"));

					if (item != null)
					{
						listExternalApplication.SelectedValue = item.Value;
					}
				}

				panelExternalApplicationSourceItems.Controls.Add(listExternalApplication);
			}
            else
            {
                Label labelNoAvailAppsFound = new Label();
                labelNoAvailAppsFound.CssClass = "labelMedium";
                labelNoAvailAppsFound.Text = (string)GetLocalResourceObject("SR_NoAvailableExternalApplications");
                panelExternalApplicationSourceItems.Controls.Add(labelNoAvailAppsFound);
            }
		}

		/// <summary>
		/// Adds one line of controls for each source item: a remove button from the second row on,
		/// a source-type list, then a field list, a static text box, a system-field list and a
		/// URL-encoded check box. Control IDs are a prefix plus source.Id, which is ItemOrder as
		/// text, so ItemOrder 2 gives "idListField2". All value controls are created, but only the
		/// ones matching the row's type are visible.
		/// </summary>
		private void RenderLaunchUrlSourceItems()
		{
			ibAddSourceItem.Visible = true;

            Label label = new Label();
            label.ID = "labelURL";
            label.CssClass = "labelMedium";
            label.Text = "URL";

            panelOptions.Visible = true;

            panelLaunchUrlSourceItems.Controls.Add(label);
            panelLaunchUrlSourceItems.Controls.Add(new LiteralControl("<br />"));
		    
            #region "sourceitems"
		    foreach (SourceItem source in SourceItems)
			{
				// The row with ItemOrder 0 gets no remove button, so that entry stays in the list.
				if (source.ItemOrder > 0)
				{
					// Not the first one, we need a remove button for it.
					var removeSourceItem = new ImageButton();
					removeSourceItem.ID = idRemoveSourceItem + source.Id;
					// Wired on every rebuild, because dynamic controls lose their handlers between
					// requests.
					removeSourceItem.Click += new ImageClickEventHandler(ibRemoveSourceItem_Click);
					removeSourceItem.ImageUrl = "~/Classic/images/delete.png";
					removeSourceItem.Style.Add(HtmlTextWriterStyle.MarginBottom, "3px");
					panelLaunchUrlSourceItems.Controls.Add(removeSourceItem);
				}
				
                var menuItemType = ((CustomMenuItemv7.ItemType)Enum.Parse(typeof(CustomMenuItemv7.ItemType), listMenuItemType.SelectedValue));

                if (menuItemType == CustomMenuItemv7.ItemType.LaunchURL)
                {
                    // This is the DropDownList for which type of URL source item it is (e.g. "Value From Field" or "Static Value").
                    DropDownList listSourceType = new DropDownList();
                    listSourceType.ID = idSourceItemType + source.Id;
                    listSourceType.CssClass = "dropDown";
                    // With several rows, the first row's list and the add button are shifted 21px
                    // to line up with later rows, which start with the delete image. For example,
                    // with rows 0 and 1, row 0's list gets 21px and row 1's list gets 5px after
                    // its image.
                    if (SourceItems.Count > 1)
                    {
                        ibAddSourceItem.Style.Add(HtmlTextWriterStyle.MarginLeft, "21px");
                        if (source.ItemOrder == 0)
                        {
                            listSourceType.Style.Add(HtmlTextWriterStyle.MarginLeft, "21px");
                        }
                        else
                        {
                            listSourceType.Style.Add(HtmlTextWriterStyle.MarginLeft, "5px");
                        }
                    }
                    else
                    {
                        ibAddSourceItem.Style.Add(HtmlTextWriterStyle.MarginLeft, "0px");
                    }

                    if (source.ItemOrder == 0)
                    {
                        ibAddSourceItem.Style.Add(HtmlTextWriterStyle.PaddingTop, "5px");
                    }

                    // Changing a row's type posts back at once, and
                    // listSourceItemType_SelectedIndexChanged redraws the row with the value
                    // control for its new type.
                    listSourceType.AutoPostBack = true;
                    listSourceType.SelectedIndexChanged += new EventHandler(listSourceItemType_SelectedIndexChanged);

                    // Item values are the enum member names, which UpdateSourceItems parses back;
                    // a member without a case here gets no entry.
                    foreach (string item in Enum.GetNames(typeof(CustomMenuItemv7Source.LaunchURLType)))
                    {
                        switch ((CustomMenuItemv7Source.LaunchURLType)Enum.Parse(typeof(CustomMenuItemv7Source.LaunchURLType), item))
                        {
                            case CustomMenuItemv7Source.LaunchURLType.Field:
                                listSourceType.Items.Add(new ListItem(GetLocalResourceObject("SR_ValueFromField").ToString(), item));
                                break;

                            case CustomMenuItemv7Source.LaunchURLType.Static:
                                listSourceType.Items.Add(new ListItem(GetLocalResourceObject("SR_StaticValue").ToString(), item));
                                break;

                            case CustomMenuItemv7Source.LaunchURLType.SystemField:
                                listSourceType.Items.Add(new ListItem(GetLocalResourceObject("SR_SystemField").ToString(), item));
                                break;
                        }
                    }
                    listSourceType.SelectedValue = source.LaunchURLType.ToString();
                    panelLaunchUrlSourceItems.Controls.Add(listSourceType);

                    // This is the DropDownList for the Doc Type Field if this source item is a field.
                    DropDownList listField = new DropDownList();
                    listField.ID = idListField + source.Id;
                    listField.CssClass = "dropDown";
                    listField.Style.Add(HtmlTextWriterStyle.MarginLeft, "5px");

                    foreach (DocTypeField field in Fields)
                    {
                        // Field names act as both text and value, so DocTypeFieldName stores the
                        // plain name.
                        listField.Items.Add(new ListItem(field.Name));
                    }

                    // The field list is shown only for Field rows, and a saved field name is
                    // preselected when present.
                    if (listSourceType.SelectedValue == CustomMenuItemv7Source.LaunchURLType.Field.ToString())
                    {
                        if (!string.IsNullOrEmpty(source.DocTypeFieldName))
                        {
                            listField.SelectedValue = source.DocTypeFieldName;
                        }
                    }
                    else
                    {
                        listField.Visible = false;
                    }
                    panelLaunchUrlSourceItems.Controls.Add(listField);

                    // This is the text box if this source item is a static value.
                    TextBox textStatic = new TextBox();
                    textStatic.ID = idTextStatic + source.Id;
                    textStatic.CssClass = "textBox";
                    textStatic.Style.Add(HtmlTextWriterStyle.MarginLeft, "5px");
                    textStatic.Width = 350;

                    if (listSourceType.SelectedValue == DocTypeFieldExternalLookupItem.LookupType.Static.ToString())
                    {
                        textStatic.Text = source.StaticValue;
                    }
                    else
                    {
                        textStatic.Visible = false;
                    }
                    panelLaunchUrlSourceItems.Controls.Add(textStatic);

                    // This is the DropDownList for the System Fields if this source item is a system field.
                    DropDownList listSystemField = new DropDownList();
                    listSystemField.ID = idListSystemField + source.Id;
                    listSystemField.CssClass = "dropDown";
                    listSystemField.Style.Add(HtmlTextWriterStyle.MarginLeft, "5px");

                    foreach (CustomMenuItemv7Source.SystemFieldType systemField in Enum.GetValues(typeof(CustomMenuItemv7Source.SystemFieldType)))
                    {
                        // Shows a localized label but keeps the enum name as the value, which is
                        // what SystemFieldKey stores.
                        listSystemField.Items.Add(new ListItem(systemField.ToLocalizedString<CustomMenuItemv7Source.SystemFieldType>(), systemField.ToString()));
                    }

                    if (listSourceType.SelectedValue == CustomMenuItemv7Source.LaunchURLType.SystemField.ToString())
                    {
                        if (!string.IsNullOrEmpty(source.SystemFieldKey))
                        {
                            listSystemField.SelectedValue = source.SystemFieldKey;
                        }
                    }
                    else
                    {
                        listSystemField.Visible = false;
                    }
                    panelLaunchUrlSourceItems.Controls.Add(listSystemField);

                    // This is the checkbox for whether or not to encode this source item.
                    CheckBox checkBoxUrlEncoded = new CheckBox();
                    checkBoxUrlEncoded.ID = idCheckBoxUrlEncoded + source.Id;
                    checkBoxUrlEncoded.Text = GetLocalResourceObject("SR_UrlEncoded").ToString();
                    checkBoxUrlEncoded.CssClass = "labelSmall";
                    checkBoxUrlEncoded.Style.Add(HtmlTextWriterStyle.MarginLeft, "5px");

                    // The encoding choice applies to field and system-field values; static rows
                    // hide it.
                    if (listSourceType.SelectedValue == CustomMenuItemv7Source.LaunchURLType.SystemField.ToString() || listSourceType.SelectedValue == CustomMenuItemv7Source.LaunchURLType.Field.ToString())
                    {
                        checkBoxUrlEncoded.Checked = source.UrlEncoded;
                    }
                    else
                    {
                        checkBoxUrlEncoded.Visible = false;
                    }
                    panelLaunchUrlSourceItems.Controls.Add(checkBoxUrlEncoded);

                    panelLaunchUrlSourceItems.Controls.Add(new LiteralControl("<br />"));
                }
			}
		    #endregion
		}

		/// <summary>
		/// Copies the current control values back into the SourceItems list, matching controls by
		/// prefix plus the row's Id. A control that is not found leaves its field as it was. Each
		/// handler calls this before changing or saving the list; without it, edits made on the
		/// page since the last render would be lost. The list is then sorted by ItemOrder and
		/// stored again in view state.
		/// </summary>
		protected void UpdateSourceItems()
		{
			// If they are in the postback lifecycle within this call, we actually need to replace some of our source items we have
			// with the data in the controls. Otherwise, there is no need to do this since we just loaded or rendered.
			foreach (SourceItem source in SourceItems)
			{
				CheckBox checkBoxEncoded = panelLaunchUrlSourceItems.FindControl(idCheckBoxUrlEncoded + source.Id) as CheckBox;

				if (checkBoxEncoded != null)
				{
					source.UrlEncoded = checkBoxEncoded.Checked;
				}

				switch (GetMenuItemTypeFromList())
				{
					case CustomMenuItemv7.ItemType.LaunchURL:
						var listSourceItemType = panelLaunchUrlSourceItems.FindControl(idSourceItemType + source.Id) as DropDownList;

						if (listSourceItemType != null)
						{
							// The launch type is updated before the value is read, so a row just
							// switched from Static to Field reads the field list. That list was
							// hidden and returns its first entry, since a drop-down with items
							// selects index 0 by default.
							source.LaunchURLType = (CustomMenuItemv7Source.LaunchURLType) Enum.Parse(typeof(CustomMenuItemv7Source.LaunchURLType), listSourceItemType.SelectedValue);
						}

						switch (source.LaunchURLType)
						{
							case CustomMenuItemv7Source.LaunchURLType.Field:
								var listField = panelLaunchUrlSourceItems.FindControl(idListField + source.Id) as DropDownList;

								if (listField != null)
								{
									source.DocTypeFieldName = listField.SelectedValue;
								}
								break;

							case CustomMenuItemv7Source.LaunchURLType.Static:
								var textStatic = panelLaunchUrlSourceItems.FindControl(idTextStatic + source.Id) as TextBox;

								if (textStatic != null)
								{
									source.StaticValue = textStatic.Text;
								}
								break;
							
							case CustomMenuItemv7Source.LaunchURLType.SystemField:
								var listSystemField = panelLaunchUrlSourceItems.FindControl(idListSystemField + source.Id) as DropDownList;
								if (listSystemField != null)
								{
									source.SystemFieldKey = listSystemField.SelectedValue;
								}
								break;
						}
						break;

					case CustomMenuItemv7.ItemType.ExternalApplicationRun:
						var listExternalApplication = panelExternalApplicationSourceItems.FindControl(idListExternalApplication) as DropDownList;

						if (listExternalApplication != null)
						{
							// Every row takes the same selected application, since there is a
							// single drop-down.
							source.ExternalApplicationId = new Guid(listExternalApplication.SelectedValue);
						}
						break;
				}
			}

			// Sort the list to make sure our items show in the same order (after the deserialize from viewstate).
			SourceItems.Sort(new SourceItemByItemOrderComparer());
			
			ViewState.Add(VS_SourceItems, SourceItems);
		}

		/// <summary>
		/// Reads the drop-down rather than the loaded record, so the result reflects a type change
		/// made on this postback before it is saved.
		/// </summary>
		private CustomMenuItemv7.ItemType GetMenuItemTypeFromList()
		{
			return EnumExtensions.ToEnum<CustomMenuItemv7.ItemType>(listMenuItemType.SelectedValue, true);			
		}

		/// <summary>
		/// A type change throws away the current rows and starts again with one default row,
		/// because launch-URL and external-application rows hold different data.
		/// </summary>
		protected void listMenuItemType_SelectedIndexChanged(object sender, EventArgs e)
		{
		    CreateAndRenderNewSourceItems();
			panelLaunchUrlSourceItems.Controls.Clear();
			panelExternalApplicationSourceItems.Controls.Clear();
		    RenderSourceItems();            
		}

		/// <summary>
		/// The row's new type is captured first so the re-render shows the value control that
		/// matches it.
		/// </summary>
		protected void listSourceItemType_SelectedIndexChanged(object sender, EventArgs e)
		{
			UpdateSourceItems();

			// Recreate the fields.
			panelLaunchUrlSourceItems.Controls.Clear();
			panelExternalApplicationSourceItems.Controls.Clear();
			
			RenderSourceItems();
		}

		/// <summary>
		/// Captures pending edits, then appends a row whose ItemOrder is one above the highest Id.
		/// For example, Ids "0" and "2" give a new row 3, so a new row never reuses the Id, and
		/// therefore the control IDs, of an existing row.
		/// </summary>
		protected void ibAddSourceItem_Click(object sender, ButtonEventArgs e)
		{

			UpdateSourceItems();

			// Add a new URL to the end with the next number as its key.
			var maximumIndexValue = SourceItems.Max(x => Int32.Parse(x.Id)) + 1;
			var newSourceItem = new SourceItem();
		    newSourceItem.ItemOrder = maximumIndexValue;
			SourceItems.Add(newSourceItem);

			// Sort the list to make sure our items show in the same order (after the deserialize from viewstate).
			SourceItems.Sort(new SourceItemByItemOrderComparer());

			// Replace the viewstate.
			ViewState.Add(VS_SourceItems, SourceItems);

			// Recreate the fields.
			panelLaunchUrlSourceItems.Controls.Clear();
			panelExternalApplicationSourceItems.Controls.Clear();

			RenderSourceItems();
		}

		/// <summary>
		/// The row to remove is named by the button's ID suffix. For example, "idRemoveSourceItem2"
		/// gives "2", the row with ItemOrder 2. Remaining rows keep their ItemOrder, so gaps such
		/// as 0, 2 can appear; they are closed on save, where orders are renumbered.
		/// </summary>
		protected void ibRemoveSourceItem_Click(object sender, ImageClickEventArgs e)
		{
			UpdateSourceItems();

			var button = sender as ImageButton;
			var sid = button.ID.Substring(idRemoveSourceItem.Length);

			if (string.IsNullOrEmpty(sid))
			{
				return;
			}

			SourceItem source = SourceItems.Find(FindByIdPredicate(sid));

			if (source == null)
			{
				return;
			}

			// Remove the source from the list.
			SourceItems.Remove(source);

			// Replace the viewstate.
			ViewState.Add(VS_SourceItems, SourceItems);
			
			panelLaunchUrlSourceItems.Controls.Clear();
			panelExternalApplicationSourceItems.Controls.Clear();

			RenderSourceItems();
		}

		/// <summary>
		/// Validates in this order: a non-blank title, a title not used by another record,
		/// non-empty static values for launch-URL rows, and a chosen application for
		/// external-application rows. The first failure shows its message and returns without
		/// saving. It then saves the item, its options and its sources, and redirects.
		/// </summary>
		protected void ibApply_Click(object sender, ButtonEventArgs e)
		{
			UpdateSourceItems();

			#region "Validation"
			
			if (string.IsNullOrEmpty(textTitle.Text.Trim()))
			{
				labelError.Text = GetLocalResourceObject("SR_ProvideTitle").ToString();
				panelError.Visible = true;
				return;
			}

			var titleSearchCollection = new CustomMenuItemv7Collection();

			if (titleSearchCollection.LoadByTitle(textTitle.Text.Trim()))
			{
				// A matching title is an error for a new item, or when the match is a different
				// record; only the first match is compared.
				if (_isNew || (titleSearchCollection[0].Id.Value != _editCustomMenuItem.Id.Value))
				{
					labelError.Text = GetLocalResourceObject("SR_TitleExists").ToString();
					panelError.Visible = true;
					return;
				}
			}

			switch(GetMenuItemTypeFromList())
			{
				case CustomMenuItemv7.ItemType.LaunchURL:
					foreach (SourceItem source in SourceItems)
					{
						if (source.LaunchURLType == CustomMenuItemv7Source.LaunchURLType.Static && string.IsNullOrEmpty(source.StaticValue))
						{
							labelError.Text = GetLocalResourceObject("SR_StaticValuesEmpty").ToString();
							panelError.Visible = true;
							return;
						}
					}
					break;

				case CustomMenuItemv7.ItemType.ExternalApplicationRun:
					foreach (SourceItem source in SourceItems)
					{
						if (source.ExternalApplicationId == null)
						{
							labelError.Text = GetLocalResourceObject("SR_NoExternalApplicationSelected").ToString();
							panelError.Visible = true;
							return;
						}
					}
					break;
			}
			
			#endregion

			// Save the item itself.
			_editCustomMenuItem.Title = textTitle.Text.Trim();
			_editCustomMenuItem.Enabled = cbEnableProcess.Checked;
			_editCustomMenuItem.Type = GetMenuItemTypeFromList().ToString();
            _editCustomMenuItem.ParentMenu = listParentMenu.SelectedValue;
            // Trims and drops leading slashes, so " /Tools/Links " is saved as "Tools/Links".
            _editCustomMenuItem.SubMenuPath = textSubMenu.Text.Trim().TrimStart('/');


            { // Setup and save the options

                // Options are gathered only for launch-URL items; for other types the stored
                // options are not written here.
                Dictionary<string, string> options = new Dictionary<string, string>();

                switch (GetMenuItemTypeFromList())
                {
                    case CustomMenuItemv7.ItemType.LaunchURL:
                        
                        WebNumericEditor webNumWidth = panelOptions.FindControl(OPT_LAUNCH_WIDTH) as WebNumericEditor;
                        if (webNumWidth != null)
                        {
                            options.Add(OPT_LAUNCH_WIDTH, webNumWidth.ValueInt.ToString());
                        }

                        WebNumericEditor webNumHeight = panelOptions.FindControl(OPT_LAUNCH_HEIGHT) as WebNumericEditor;
                        if (webNumHeight != null)
                        {
                            options.Add(OPT_LAUNCH_HEIGHT, webNumHeight.ValueInt.ToString());
                        }

                        CheckBox chkLocation = panelOptions.FindControl(OPT_LAUNCH_SHOW_LOCATION) as CheckBox;
                        if (chkLocation != null)
                        {
                            options.Add(OPT_LAUNCH_SHOW_LOCATION, chkLocation.Checked.ToString());
                        }

                        CheckBox chkMenuBar = panelOptions.FindControl(OPT_LAUNCH_SHOW_MENU_BAR) as CheckBox;
                        if (chkMenuBar != null)
                        {
                            options.Add(OPT_LAUNCH_SHOW_MENU_BAR, chkMenuBar.Checked.ToString());
                        }

                        CheckBox chkToolBar = panelOptions.FindControl(OPT_LAUNCH_SHOW_TOOL_BAR) as CheckBox;
                        if (chkToolBar != null)
                        {
                            options.Add(OPT_LAUNCH_SHOW_TOOL_BAR, chkToolBar.Checked.ToString());
                        }

                        CheckBox chkStatusBar = panelOptions.FindControl(OPT_LAUNCH_SHOW_STATUS_BAR) as CheckBox;
                        if (chkStatusBar != null)
                        {
                            options.Add(OPT_LAUNCH_SHOW_STATUS_BAR, chkStatusBar.Checked.ToString());
                        }

                        CheckBox chkScrollbars = panelOptions.FindControl(OPT_LAUNCH_SHOW_SCROLL_BARS) as CheckBox;
                        if (chkScrollbars != null)
                        {
                            options.Add(OPT_LAUNCH_SHOW_SCROLL_BARS, chkScrollbars.Checked.ToString());
                        }

                        CheckBox chkDirectories = panelOptions.FindControl(OPT_LAUNCH_SHOW_DIRECTORY_BUTTONS) as CheckBox;
                        if (chkDirectories != null)
                        {
                            options.Add(OPT_LAUNCH_SHOW_DIRECTORY_BUTTONS, chkDirectories.Checked.ToString());
                        }

                        CheckBox chkResizable = panelOptions.FindControl(OPT_LAUNCH_RESIZABLE) as CheckBox;
                        if (chkResizable != null)
                        {
                            options.Add(OPT_LAUNCH_RESIZABLE, chkResizable.Checked.ToString());
                        }
                        _editCustomMenuItem.SetXmlKeyValuePairsFromOptions(options);

                        break;
                }

                    // Save all so that we get our internal ID.
                _editCustomMenuItem.Save();
                 
                 // If this is not new, we need to delete all of the old sources before adding the new ones.   
                 if (!_isNew)
                 {
                   // Existing source rows are marked deleted and saved before new ones are added,
                   // so an edit replaces the whole set rather than merging with it.
                   _editCustomMenuItem.CustomMenuItemv7SourceCollectionByCustomMenuItemv7Id.MarkAllAsDeleted();
                 }
                _editCustomMenuItem.Save();
                    // Rows are written with ItemOrder 0, 1, 2 in list order, whatever their
                    // in-page orders were; for example, in-page orders 0 and 3 are saved as 0 and
                    // 1.
                    int order = 0;

                    // Save the sources.
                    foreach (SourceItem source in SourceItems)
                    {
                       CustomMenuItemv7Source menuItemSource = _editCustomMenuItem.CustomMenuItemv7SourceCollectionByCustomMenuItemv7Id.AddNew();

                       switch (GetMenuItemTypeFromList())
                       {
                         case CustomMenuItemv7.ItemType.LaunchURL:
                                   // Only the value belonging to the row's launch type is copied;
                                   // the other value columns are left unset on the new row.
                                   menuItemSource.Type = source.LaunchURLType.ToString();
                                   menuItemSource.ItemOrder = order;
                                   menuItemSource.UrlEncoded = source.UrlEncoded;
                       
                                  switch (source.LaunchURLType)
                                  {
                                    case CustomMenuItemv7Source.LaunchURLType.Field:
                                      menuItemSource.DocTypeFieldName = source.DocTypeFieldName;
                                      break;
                       
                                    case CustomMenuItemv7Source.LaunchURLType.Static:
                                      // Validation above rejected empty static values for
                                      // launch-URL rows before this Trim.
                                      menuItemSource.StaticValue = source.StaticValue.Trim();
                                      break;
                                    case CustomMenuItemv7Source.LaunchURLType.SystemField:
                                      menuItemSource.SystemFieldKey = source.SystemFieldKey;
					                  break;
                                  }
						   break;
                         case CustomMenuItemv7.ItemType.ExternalApplicationRun:
				   		   menuItemSource.ExternalApplicationId = source.ExternalApplicationId;
						   break;
                       }
                       order++;
                    }
                    
                    // This save stores the new source rows that were added after the earlier
                    // saves.
                    _editCustomMenuItem.Save();

                    RemoveSessionParms();
                    Response.Redirect("~/Admin/AdminCustomMenuItemsv7.aspx");

            }
		}

		/// <summary>
		/// Leaves without saving; nothing entered on the page is written.
		/// </summary>
		protected void ibCancel_Click(object sender, ButtonEventArgs e)
		{
			RemoveSessionParms();
		    Response.Redirect("~/Admin/AdminCustomMenuItemsv7.aspx");
		}

		protected void ibBack_Click(object sender, ButtonEventArgs e)
		{
			RemoveSessionParms();			
            Response.Redirect("~/Admin/AdminCustomMenuItemv7.aspx");
		}

		/// <summary>
		/// Called before each redirect; this page keeps nothing in session to clear.
		/// </summary>
		public override void RemoveSessionParms()
		{
			// None to remove.
		}
		#endregion

        #region "private"
		/// <summary>
		/// Created fresh on each request and then either loaded from the "id" query value or set up
		/// as new in OnLoad.
		/// </summary>
		private CustomMenuItemv7 _editCustomMenuItem = new CustomMenuItemv7();
		private const string VS_SourceItems = "VS_SourceItems";

		/// <summary>
		/// The working list of source rows, kept in view state between requests; the constructor
		/// value is what remains when no view state entry exists.
		/// </summary>
		private List<SourceItem> SourceItems = new List<SourceItem>();
		private bool _isNew;

		private DocTypeFieldCollection Fields;

		/// <summary>
		/// Prefixes for per-row control IDs, each joined with SourceItem.Id; they must differ from
		/// one another so FindControl gets the right control for each row.
		/// </summary>
		private const string idSourceItemType = "idListSourceItemType";
		private const string idTextStatic = "idTextStatic";
		private const string idListField = "idListField";
        private const string idListSystemField = "idListSystemField";
		private const string idCheckBoxUrlEncoded = "idCheckBoxUrlEncoded";
		private const string idRemoveSourceItem = "idRemoveSourceItem";
		private const string idListExternalApplication = "idListExternalApplication";

		/// <summary>
		/// Each value is both a control ID in panelOptions and a key in the stored options;
		/// changing one leaves existing saved options under the old key unread.
		/// </summary>
		private const string OPT_LAUNCH_WIDTH = "idLaunchWidth";
		private const string OPT_LAUNCH_HEIGHT = "idLaunchHeight";
		private const string OPT_LAUNCH_SHOW_LOCATION = "idLaunchLocation";
		private const string OPT_LAUNCH_SHOW_MENU_BAR = "idLaunchMenubar";
		private const string OPT_LAUNCH_SHOW_TOOL_BAR = "idLaunchToolbar";
		private const string OPT_LAUNCH_SHOW_STATUS_BAR = "idLaunchStatus";
		private const string OPT_LAUNCH_SHOW_DIRECTORY_BUTTONS = "idLaunchDirectories";
		private const string OPT_LAUNCH_SHOW_SCROLL_BARS = "idLaunchScrollbars";
		private const string OPT_LAUNCH_RESIZABLE = "idLaunchResizable";
		
		/// <summary>
		/// Holds one row of the editor. It must stay serializable because the list is stored in
		/// view state. Launch-URL rows use the type, field, static, system-field and encoding
		/// members; external-application rows use ExternalApplicationId.
		/// </summary>
		[Serializable]
		protected class SourceItem
		{
			/// <summary>
			/// New rows start as Static values.
			/// </summary>
			private CustomMenuItemv7Source.LaunchURLType _LaunchURLType = CustomMenuItemv7Source.LaunchURLType.Static;
			public CustomMenuItemv7Source.LaunchURLType LaunchURLType
			{
				get { return _LaunchURLType; }
				set { _LaunchURLType = value; }
			}

			private string _DocTypeFieldName;
			public string DocTypeFieldName
			{
				get { return _DocTypeFieldName; }
				set { _DocTypeFieldName = value; }
			}

			private string _StaticValue;
			public string StaticValue
			{
				get { return _StaticValue; }
				set
				{
					// A null or empty assignment is ignored and the previous value kept; other
					// values are trimmed, so " abc " is stored as "abc".
					if (!string.IsNullOrEmpty(value))
					{
						_StaticValue = value.Trim();
					}
				}
			}

			private string _SystemFieldKey;
			public string SystemFieldKey
			{
				get { return _SystemFieldKey; }
				set
				{
					// A null or empty key is ignored, so an earlier key survives such an
					// assignment.
					if (!string.IsNullOrEmpty(value))
					{
						_SystemFieldKey = value;
					}
				}
			}

			private Guid? _externalApplicationId;
			public Guid? ExternalApplicationId
			{
				get { return _externalApplicationId; }
				set { _externalApplicationId = value; }
			}

			private bool _urlEncoded;
			public bool UrlEncoded
			{
				get { return _urlEncoded; }
				set { _urlEncoded = value; }
			}

			/// <summary>
			/// Defaults to 0, the first row. Assigning null throws because the setter reads
			/// value.Value, so callers must pass a number.
			/// </summary>
			private int? _ItemOrder = 0;
			public int? ItemOrder
			{ 
				get { return _ItemOrder; }
				set { _ItemOrder = value.Value; }
			} 

			/// <summary>
			/// The row's ItemOrder as text; it feeds control IDs and removal lookups, so ItemOrder
			/// must be unique within the list.
			/// </summary>
			public string Id
			{ 
				get  { return _ItemOrder.ToString(); } 
			} 
				
		} 

        /// <summary>
        /// Matches rows by their Id text, such as "2" for ItemOrder 2.
        /// </summary>
        protected static Predicate<SourceItem> FindByIdPredicate(string id)
		{
			return sourceItem => sourceItem.Id == id;
		}


		private class SourceItemByIdComparer : IComparer<SourceItem>
		{
			/// <summary>
			/// Compares Ids as text, so "10" sorts before "2".
			/// </summary>
			public int Compare(SourceItem x, SourceItem y)
			{
				return x.Id.CompareTo(y.Id);
			}
		}

		private class SourceItemByItemOrderComparer : IComparer<SourceItem>
		{
			public int Compare(SourceItem x, SourceItem y)
			{
				// Compares numerically, so 2 sorts before 10; ItemOrder is never null here because
				// its default is 0 and its setter rejects null.
				return x.ItemOrder.Value.CompareTo(y.ItemOrder.Value);				
			}			
		}
		#endregion
	}
}
