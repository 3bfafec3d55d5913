/*
 * Runs the admin page that creates or edits one custom menu item: its title, enabled flag, item
 * type, parent menu, submenu path, an ordered list of source rows and, for URL launches, a set of
 * window options. OnLoad loads the record named by the id query value or starts a new one. It
 * keeps the editable rows in a serializable list held in ViewState, and rebuilds their controls on
 * each request with IDs derived from each row's order number. Event handlers first copy posted
 * control values back into that list through UpdateSourceItems, then change the list, store it
 * again and re-render. ibApply_Click validates the input, saves the item, replaces its child
 * source records and redirects to the list page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI.WebControls;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;
using Dravobex.ContentCentral.WebUI.Admin;

using Infragistics.WebUI.WebDataInput;
using Infragistics.Web.UI.EditorControls;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
	public partial class AdminCustomMenuItemDetails : AdminBasePage
	{
		protected override void OnInit(System.EventArgs e)
		{
			// Set before base.OnInit is called, so the permission type is already in place while
			// the base page runs its own initialization.
			this.PagePermissionType = AdminPermission.PermissionType.CustomMenuItems;
			base.OnInit(e);
		}

		protected override void OnLoad(System.EventArgs e)
		{
			base.OnLoad(e);

			// A missing id, or one that matches no record, switches the page to create mode on a
			// fresh entity; an id that is not a valid GUID makes the Guid constructor throw
			// instead. This runs on every request, so _isNew is known to all later steps and to
			// every event handler.
			if (Request.QueryString["id"] == null || !_editCustomMenuItem.LoadByPrimaryKey(new Guid(Request.QueryString["id"]))) // NEW
			{
				_editCustomMenuItem.AddNew();
				_isNew = true;
			}

			// The distinct document type field names are reloaded on every request because
			// RenderLaunchUrlSourceItems fills each row's field dropdown from them.
			Fields = new DocTypeFieldCollection();
			Fields.LoadAllDistinctNameOnlyNonSpecial();

			if (IsPostBack)
			{
				if (ViewState[VS_SourceItems] != null)
				{
					// On postbacks the working list comes back as it was last stored, by the first
					// load or by an event handler; values posted in this request are not in it
					// until UpdateSourceItems copies them.
					SourceItems = ViewState[VS_SourceItems] as List<SourceItem>;
				}
			}
			else // !IsPostBack
			{
				// A first load drops any stored list before building a fresh one below.
				ViewState.Remove(VS_SourceItems);

				// Only item types with a case below get a display text; any other enum value keeps
				// the empty string and is left out of the dropdown by the check that follows.
				foreach (CustomMenuItem.ItemType enumValue in Enum.GetValues(typeof(CustomMenuItem.ItemType)))
				{
					string displayText = string.Empty;

					switch (enumValue)
					{
						case CustomMenuItem.ItemType.LaunchURL:
							displayText = GetLocalResourceObject("SR_LaunchWebPage").ToString();
							break;
						case CustomMenuItem.ItemType.ExternalApplicationRun:
							displayText = (string)GetLocalResourceObject("SR_RunExternalApplication");
							break;
					}

					if (!string.IsNullOrEmpty(displayText))
					{
						// The option value is the enum name, which is what the render, update and
						// save steps parse back into an ItemType.
						this.listMenuItemType.Items.Add(new ListItem(displayText, enumValue.ToString()));
					}
				}

				// Each parent menu option uses the simple name of a menu type as its value, and
				// that string is what ibApply_Click saves into ParentMenu.
				listParentMenu.Items.Add(new ListItem(LocalizedResources.SR_UserMenuFile, typeof(UserMenuFileType).Name));
				listParentMenu.Items.Add(new ListItem(LocalizedResources.SR_UserMenuEdit, typeof(UserMenuEditType).Name));
				listParentMenu.Items.Add(new ListItem(LocalizedResources.SR_UserMenuModify, typeof(UserMenuModifyType).Name));
				listParentMenu.Items.Add(new ListItem(LocalizedResources.SR_UserMenuView, typeof(UserMenuViewType).Name));
				listParentMenu.Items.Add(new ListItem(LocalizedResources.SR_UserMenuApprovalQueue, typeof(UserMenuApprovalQueueType).Name));
				listParentMenu.Items.Add(new ListItem(LocalizedResources.SR_UserMenuWorkQueue, typeof(UserMenuWorkQueueType).Name));			

				if (_isNew)
				{
					// A new item starts enabled with exactly one default row, whose ItemOrder is 0
					// and which therefore gets no remove button.
					cbEnableProcess.Checked = true;

					CreateAndRenderNewSourceItems();
				}
				else // Edit mode
				{
					// Edit mode copies the stored values into the static controls, then loads the
					// child rows.
					cbEnableProcess.Checked = _editCustomMenuItem.Enabled.Value;
					textTitle.Text = _editCustomMenuItem.Title;
					listMenuItemType.SelectedValue = _editCustomMenuItem.Type;
					listParentMenu.SelectedValue = _editCustomMenuItem.ParentMenu;
					textSubMenu.Text = _editCustomMenuItem.SubMenuPath;

					LoadSourceItemsFromDB();

					// The loaded rows are stored so that postbacks can restore them in the branch
					// above.
					ViewState.Add(VS_SourceItems, SourceItems);
				}
			}

			// Dynamic row controls are rebuilt on every request with the same IDs, which lets
			// ASP.NET restore their posted values and raise their click and selection events after
			// Load. Handlers that change the list clear the panels and render again.
			panelLaunchUrlSourceItems.Controls.Clear();
			panelExternalApplicationSourceItems.Controls.Clear();
			RenderSourceItems();

			//-- Render the global Options
			RenderOptionItems();
		}

		//**********************************************************************
		/// <summary>
		/// Creates the distinct source Items.
		/// </summary>
		//**********************************************************************
		protected void CreateAndRenderNewSourceItems()
		{
			// Resets the working list to a single default row (ItemOrder 0, Static type) and
			// stores it, replacing any earlier list under the same key. It only clears the panels;
			// the caller does the rendering afterwards.
			SourceItems = new List<SourceItem>();
			SourceItems.Add(new SourceItem());
			ViewState.Add(VS_SourceItems, SourceItems);

			panelLaunchUrlSourceItems.Controls.Clear();
			panelExternalApplicationSourceItems.Controls.Clear();
		}

		//**********************************************************************
		/// <summary>
		/// Loads the source items from db.
		/// </summary>
		//**********************************************************************
		protected void LoadSourceItemsFromDB()
		{
			// Reads the child source records of the loaded item and turns each one into a
			// SourceItem for the editor.
			CustomMenuItemSourceCollection customMenuItemSourceColl = new CustomMenuItemSourceCollection();
			customMenuItemSourceColl.LoadByCustomMenuItem(_editCustomMenuItem.Id.Value);

			// Rows are appended in collection order and sorted by ItemOrder afterwards, so the
			// editor shows them in their saved order whatever order the collection returns.
			foreach (CustomMenuItemSource customMenuSourceItem in customMenuItemSourceColl)
			{
				// The fields copied depend on the parent item's type. URL launches take the order,
				// field name, static value, system field key, encoding flag and launch type.
				// External application runs take only the order and the application id.
				switch (_editCustomMenuItem.ItemTypeEnum)
				{
					case CustomMenuItem.ItemType.LaunchURL:

						SourceItem item = new SourceItem();

						item.ItemOrder = customMenuSourceItem.ItemOrder;
						item.DocTypeFieldName = customMenuSourceItem.DocTypeFieldName;
						item.StaticValue = customMenuSourceItem.StaticValue;
						item.SystemFieldKey = customMenuSourceItem.SystemFieldKey;
						item.UrlEncoded = customMenuSourceItem.UrlEncoded.Value;
						switch (_editCustomMenuItem.ItemTypeEnum)
						{
							case CustomMenuItem.ItemType.LaunchURL:
								item.LaunchURLType = customMenuSourceItem.LaunchURLTypeEnum.Value;
								break;
						}
						SourceItems.Add(item);						
						break;

					case CustomMenuItem.ItemType.ExternalApplicationRun:

						SourceItem item_externalApp = new SourceItem();

						item_externalApp.ItemOrder = customMenuSourceItem.ItemOrder;
						item_externalApp.ExternalApplicationId = customMenuSourceItem.ExternalApplicationId;

						SourceItems.Add(item_externalApp);						
						break;
				}				
			}

			// sort by the loading order
			SourceItems.Sort(new SourceItemByItemOrderComparer());
		}

		//**********************************************************************
		/// <summary>
		/// Renders the source items.
		/// </summary>
		//**********************************************************************
		protected void RenderSourceItems()
		{
			// The layout is chosen from the item type currently selected in the dropdown, not the
			// stored one, so a changed selection is drawn with the new layout. Other item types
			// render nothing.
			switch (GetMenuItemTypeFromList())
			{
				case CustomMenuItem.ItemType.LaunchURL:
					RenderLaunchUrlSourceItems();
					break;
				case CustomMenuItem.ItemType.ExternalApplicationRun:
					RenderExternalApplicationSourceItems();
					break;
			}
		}

		//**********************************************************************
		/// <summary>
		/// Renders the additional options items.
		/// </summary>
		//**********************************************************************
		protected void RenderOptionItems()
		{
			// Stored options are read on every call, but they are only applied on a first load of
			// an existing item.
			Dictionary<string, string> storedOptions = _editCustomMenuItem.GetOptionsFromXmlKeyValuePairs();

			switch (GetMenuItemTypeFromList())
			{
				// Only URL launches have window options. For other types the panel stays empty,
				// and RenderExternalApplicationSourceItems hides it.
				case CustomMenuItem.ItemType.LaunchURL:

					// WIDTH
					Label label1 = new Label();
					label1.Text = GetLocalResourceObject("SR_Width").ToString();
					label1.CssClass = "labelSmall";
					label1.Attributes.Add("style", "margin-right:5px");
					panelOptions.Controls.Add(label1);

					// The control ID doubles as the options key, so ibApply_Click finds the editor
					// through the same constant and stores its value under it. The editor accepts
					// values from 100 to 2000.
					WebNumericEditor numEditLaunchWidth = new WebNumericEditor();
					numEditLaunchWidth.ID = idLaunchWidth;
					numEditLaunchWidth.Width = Unit.Pixel(50);
					numEditLaunchWidth.MinValue = 100;
					numEditLaunchWidth.MaxValue = 2000;
					// There are three cases. A first load of an existing item takes the stored
					// value if the key exists. A first load of a new item gets the default: 800
					// wide, 500 high, every checkbox ticked. On postback nothing is set, so the
					// posted value is kept. An existing item without the key keeps the control's
					// own default.
					if (!IsPostBack && !_isNew && storedOptions.ContainsKey(idLaunchWidth))
					{
						// int.Parse throws if the stored text is not a whole number. ibApply_Click
						// writes the value with ValueInt.ToString, so values saved by this page
						// parse back.
						numEditLaunchWidth.ValueInt = int.Parse(storedOptions[idLaunchWidth]);
					}
					else if (!IsPostBack && _isNew)
					{
						numEditLaunchWidth.ValueInt = 800;
					}
					panelOptions.Controls.Add(numEditLaunchWidth);
					panelOptions.Controls.Add(new System.Web.UI.LiteralControl("<br />"));

					// HEIGHT
					Label label2 = new Label();
					label2.Text = GetLocalResourceObject("SR_Height").ToString();
					label2.CssClass = "labelSmall";
					label2.Attributes.Add("style", "margin-right:5px");
					panelOptions.Controls.Add(label2);

					WebNumericEditor numEditLaunchHeight = new WebNumericEditor();
					numEditLaunchHeight.ID = idLaunchHeight;
					numEditLaunchHeight.Width = Unit.Pixel(50);
					numEditLaunchHeight.MinValue = 100;
					numEditLaunchHeight.MaxValue = 2000;
					if (!IsPostBack && !_isNew && storedOptions.ContainsKey(idLaunchHeight))
					{
						numEditLaunchHeight.ValueInt = int.Parse(storedOptions[idLaunchHeight]);
					}
					else if (!IsPostBack && _isNew)
					{
						numEditLaunchHeight.ValueInt = 500;
					}
					panelOptions.Controls.Add(numEditLaunchHeight);
					panelOptions.Controls.Add(new System.Web.UI.LiteralControl("<br />"));

					//Show Location
					CheckBox checkBoxLaunchLocation = new CheckBox();
					checkBoxLaunchLocation.ID = idLaunchLocation;
					checkBoxLaunchLocation.CssClass = "labelSmall";
					checkBoxLaunchLocation.Text = GetLocalResourceObject("SR_ShowLocationBar").ToString();
					if (!IsPostBack && !_isNew && storedOptions.ContainsKey(idLaunchLocation))
					{
						// bool.Parse accepts the "True" and "False" text that Checked.ToString
						// produces when the page saves, in any letter case.
						checkBoxLaunchLocation.Checked = bool.Parse(storedOptions[idLaunchLocation]);
					}
					else if (!IsPostBack && _isNew)
					{
						checkBoxLaunchLocation.Checked = true;
					}
					panelOptions.Controls.Add(checkBoxLaunchLocation);
					panelOptions.Controls.Add(new System.Web.UI.LiteralControl("<br />"));

					//Show MenuBar
					CheckBox checkBoxLaunchMenubar = new CheckBox();
					checkBoxLaunchMenubar.ID = idLaunchMenubar;
					checkBoxLaunchMenubar.CssClass = "labelSmall";
					checkBoxLaunchMenubar.Text = GetLocalResourceObject("SR_ShowMenuBar").ToString();
					if (!IsPostBack && !_isNew && storedOptions.ContainsKey(idLaunchMenubar))
					{
						checkBoxLaunchMenubar.Checked = bool.Parse(storedOptions[idLaunchMenubar]);
					}
					else if (!IsPostBack && _isNew)
					{
						checkBoxLaunchMenubar.Checked = true;
					}
					panelOptions.Controls.Add(checkBoxLaunchMenubar);
					panelOptions.Controls.Add(new System.Web.UI.LiteralControl("<br />"));

					//Show Toolbar
					CheckBox checkBoxLaunchToolbar = new CheckBox();
					checkBoxLaunchToolbar.ID = idLaunchToolbar;
					checkBoxLaunchToolbar.CssClass = "labelSmall";
					checkBoxLaunchToolbar.Text = GetLocalResourceObject("SR_ShowToolbar").ToString();
					if (!IsPostBack && !_isNew && storedOptions.ContainsKey(idLaunchToolbar))
					{
						checkBoxLaunchToolbar.Checked = bool.Parse(storedOptions[idLaunchToolbar]);
					}
					else if (!IsPostBack && _isNew)
					{
						checkBoxLaunchToolbar.Checked = true;
					}
					panelOptions.Controls.Add(checkBoxLaunchToolbar);
					panelOptions.Controls.Add(new System.Web.UI.LiteralControl("<br />"));

					//Show Status
					CheckBox checkBoxLaunchStatus = new CheckBox();
					checkBoxLaunchStatus.ID = idLaunchStatus;
					checkBoxLaunchStatus.CssClass = "labelSmall";
					checkBoxLaunchStatus.Text = GetLocalResourceObject("SR_ShowStatusBar").ToString();
					if (!IsPostBack && !_isNew && storedOptions.ContainsKey(idLaunchStatus))
					{
						checkBoxLaunchStatus.Checked = bool.Parse(storedOptions[idLaunchStatus]);
					}
					else if (!IsPostBack && _isNew)
					{
						checkBoxLaunchStatus.Checked = true;
					}
					panelOptions.Controls.Add(checkBoxLaunchStatus);
					panelOptions.Controls.Add(new System.Web.UI.LiteralControl("<br />"));

					//Show Directories
					CheckBox checkBoxLaunchDirectories = new CheckBox();
					checkBoxLaunchDirectories.ID = idLaunchDirectories;
					checkBoxLaunchDirectories.CssClass = "labelSmall";
					checkBoxLaunchDirectories.Text = GetLocalResourceObject("SR_ShowDirectoryButtons").ToString();
					if (!IsPostBack && !_isNew && storedOptions.ContainsKey(idLaunchDirectories))
					{
						checkBoxLaunchDirectories.Checked = bool.Parse(storedOptions[idLaunchDirectories]);
					}
					else if (!IsPostBack && _isNew)
					{
						checkBoxLaunchDirectories.Checked = true;
					}
					panelOptions.Controls.Add(checkBoxLaunchDirectories);
					panelOptions.Controls.Add(new System.Web.UI.LiteralControl("<br />"));

					//Show Scrollbars
					CheckBox checkBoxLaunchScrollbars = new CheckBox();
					checkBoxLaunchScrollbars.ID = idLaunchScrollbars;
					checkBoxLaunchScrollbars.CssClass = "labelSmall";
					checkBoxLaunchScrollbars.Text = GetLocalResourceObject("SR_ShowScrollbars").ToString();
					if (!IsPostBack && !_isNew && storedOptions.ContainsKey(idLaunchScrollbars))
					{
						checkBoxLaunchScrollbars.Checked = bool.Parse(storedOptions[idLaunchScrollbars]);
					}
					else if (!IsPostBack && _isNew)
					{
						checkBoxLaunchScrollbars.Checked = true;
					}
					panelOptions.Controls.Add(checkBoxLaunchScrollbars);
					panelOptions.Controls.Add(new System.Web.UI.LiteralControl("<br />"));

					CheckBox checkBoxLaunchResizable = new CheckBox();
					checkBoxLaunchResizable.ID = idLaunchResizable;
					checkBoxLaunchResizable.CssClass = "labelSmall";
					checkBoxLaunchResizable.Text = GetLocalResourceObject("SR_Resizable").ToString();
					if (!IsPostBack && !_isNew && storedOptions.ContainsKey(idLaunchResizable))
					{
						checkBoxLaunchResizable.Checked = bool.Parse(storedOptions[idLaunchResizable]);
					}
					else if (!IsPostBack && _isNew)
					{
						checkBoxLaunchResizable.Checked = true;
					}
					// The last option is not followed by a line break.
					panelOptions.Controls.Add(checkBoxLaunchResizable);

					break;
			}
		}

		//**********************************************************************
		/// <summary>
		/// Renders the external application source items.
		/// </summary>
		//**********************************************************************
		private void RenderExternalApplicationSourceItems()
		{
			// An external application item works from a single source row, so the add button is
			// hidden, and so is the URL window options panel.
			ibAddSourceItem.Visible = false;

			Label label = new Label();
			label.ID = "labelExternalApplication";
			label.CssClass = "labelMedium";
			label.Text = (string)GetLocalResourceObject("SR_ExternalApplication");

			panelOptions.Visible = false;

			panelExternalApplicationSourceItems.Controls.Add(label);
			panelExternalApplicationSourceItems.Controls.Add(new System.Web.UI.LiteralControl("<br />"));

			// The full list of external applications is loaded each time this layout is drawn.
			ExternalApplicationCollection externalApplicationColl = new ExternalApplicationCollection();
			externalApplicationColl.LoadAll();

			// The dropdown appears only when a source row exists and at least one application is
			// defined. Otherwise a notice label takes its place, and UpdateSourceItems finds no
			// dropdown, so the row's application id stays as it was.
			if (SourceItems.Count > 0 && externalApplicationColl.Count > 0)
			{
				DropDownList listExternalApplication = new DropDownList();
				// The ID carries no row suffix, unlike the URL row controls, so there is one
				// dropdown, and UpdateSourceItems writes its choice into every row.
				listExternalApplication.ID = idListExternalApplication;
				listExternalApplication.CssClass = "dropDownNoMargin";

				foreach (ExternalApplication externalApplication in externalApplicationColl)
				{
					// Values use the GUID "N" format, 32 hex digits without hyphens, which the
					// Guid constructor in UpdateSourceItems accepts.
					listExternalApplication.Items.Add(new ListItem(externalApplication.Name, externalApplication.Id.Value.ToString("N")));
				}

				// Only the first row's stored application is preselected. If that application is
				// no longer listed, no selection is made and the first option shows.
				if (SourceItems[0].ExternalApplicationId.HasValue)
				{
					ListItem itemExternalApplication = listExternalApplication.Items.FindByValue(SourceItems[0].ExternalApplicationId.Value.ToString("N"));
					if (itemExternalApplication != null)
					{
						listExternalApplication.SelectedValue = itemExternalApplication.Value;
					}
				}

				panelExternalApplicationSourceItems.Controls.Add(listExternalApplication);
			}
			else
			{
				Label labelNoExternalApplications = new Label();
				labelNoExternalApplications.CssClass = "labelMedium";
				labelNoExternalApplications.Text = (string)GetLocalResourceObject("SR_NoAvailableExternalApplications");

				panelExternalApplicationSourceItems.Controls.Add(labelNoExternalApplications);
			}
		}

		//**********************************************************************
		/// <summary>
		/// Renders the launch URL source items.
		/// </summary>
		//**********************************************************************
		private void RenderLaunchUrlSourceItems()
		{
			// URL launches can hold many rows, so the add button and the options panel are shown.
			ibAddSourceItem.Visible = true;

			Label label = new Label();
			label.ID = "labelURL";
			label.CssClass = "labelMedium";
			label.Text = "URL"; 

			panelOptions.Visible = true;

			panelLaunchUrlSourceItems.Controls.Add(label);
			panelLaunchUrlSourceItems.Controls.Add(new System.Web.UI.LiteralControl("<br />"));

			// Each row gets controls whose IDs are a prefix plus the row's Id, which is its
			// ItemOrder as text; for example, ItemOrder 2 gives idTextStatic2. UpdateSourceItems
			// and ibRemoveSourceItem_Click use these IDs to find the controls again.
			foreach (SourceItem source in SourceItems)
			{
				//------------------ REMOVE BUTTON ------------------
				if (source.ItemOrder > 0)
				{
					// The row with ItemOrder 0 gets no remove button, so it cannot be removed from
					// the page and the list keeps at least that row.
					ImageButton ibRemove = new ImageButton();
					ibRemove.ID = idRemoveSourceItem + source.Id;
					ibRemove.Click += new System.Web.UI.ImageClickEventHandler(ibRemoveSourceItem_Click);
					ibRemove.ImageUrl = "~/Classic/images/delete.png";
					ibRemove.Style.Add(System.Web.UI.HtmlTextWriterStyle.MarginBottom, "3px");
					panelLaunchUrlSourceItems.Controls.Add(ibRemove);
				}

				//------------------ GET TYPE FROM MENU ITEMS ------------------
				CustomMenuItem.ItemType menuItemType = (CustomMenuItem.ItemType)Enum.Parse(typeof(CustomMenuItem.ItemType), this.listMenuItemType.SelectedValue);

				// The selected list value is parsed here with Enum.Parse directly; only URL
				// launches draw row controls in this method.
				switch (menuItemType)
				{
					case CustomMenuItem.ItemType.LaunchURL:
					{
						//------------------ DROPDOWN LAUNCH URL TYPE ------------------
						DropDownList listSourceItemType = new DropDownList();
						listSourceItemType.ID = idSourceItemType + source.Id;
						listSourceItemType.CssClass = "dropDown";

						// if there are more than one different source items.
						if (SourceItems.Count > 1)
						{
							// With more than one row, the row without a remove button (ItemOrder
							// 0) is indented 21px so its dropdown lines up with rows that have
							// one. The add button is shifted the same way. A single row uses no
							// indent.
							ibAddSourceItem.Style.Add(System.Web.UI.HtmlTextWriterStyle.MarginLeft, "21px");

							if (source.ItemOrder == 0)
							{
								listSourceItemType.Style.Add(System.Web.UI.HtmlTextWriterStyle.MarginLeft, "21px");
							}
							else
							{
								listSourceItemType.Style.Add(System.Web.UI.HtmlTextWriterStyle.MarginLeft, "5px");
							}
						}
						else
						{
							ibAddSourceItem.Style.Add(System.Web.UI.HtmlTextWriterStyle.MarginLeft, "0px");
						}

						if (source.ItemOrder == 0)
						{
							ibAddSourceItem.Style.Add(System.Web.UI.HtmlTextWriterStyle.PaddingTop, "5px");
						}

						// Changing a row's source type posts back at once, so
						// listSourceItemType_SelectedIndexChanged can keep the edits and redraw
						// the row with the matching value control.
						listSourceItemType.AutoPostBack = true;
						listSourceItemType.SelectedIndexChanged += new EventHandler(listSourceItemType_SelectedIndexChanged);

						//------------------ Display NAME FOR THE LAUNCH URL SOURCES ------------------
						foreach (string itemTypeStr in Enum.GetNames(typeof(CustomMenuItemSource.LaunchURLType)))
						{
							// Each enum name is parsed back to its value to pick the localized
							// text; any name without a case here is not offered.
							switch ((CustomMenuItemSource.LaunchURLType)Enum.Parse(typeof(CustomMenuItemSource.LaunchURLType), itemTypeStr))
							{
								#region case CustomMenuItemSource.LaunchURLType.DocTypeField:
								case CustomMenuItemSource.LaunchURLType.Field:
									listSourceItemType.Items.Add(new ListItem(GetLocalResourceObject("SR_ValueFromField").ToString(), itemTypeStr));
									break;
								#endregion
								#region case CustomMenuItemSource.LaunchURLType.StaticValue:
								case CustomMenuItemSource.LaunchURLType.Static:
									listSourceItemType.Items.Add(new ListItem(GetLocalResourceObject("SR_StaticValue").ToString(), itemTypeStr));
									break;
								#endregion
								#region case CustomMenuItemSource.LaunchURLType.SystemField:
								case CustomMenuItemSource.LaunchURLType.SystemField:
									listSourceItemType.Items.Add(new ListItem(GetLocalResourceObject("SR_SystemField").ToString(), itemTypeStr));
									break;
								#endregion
							}
						}

						// New rows default to Static, so their text box is the value control
						// shown.
						listSourceItemType.SelectedValue = source.LaunchURLType.ToString();
						panelLaunchUrlSourceItems.Controls.Add(listSourceItemType);

						//------------------ Dropdown DOCUMENT TYPE FIELDS ------------------
						DropDownList listField = new DropDownList();
						listField.ID = idListField + source.Id;
						listField.CssClass = "dropDown";
						listField.Style.Add(System.Web.UI.HtmlTextWriterStyle.MarginLeft, "5px");

						foreach (DocTypeField field in Fields)
						{
							// Each item uses the field name as both text and value, and that value
							// is what DocTypeFieldName receives.
							listField.Items.Add(new ListItem(field.Name));
						}

						if (listSourceItemType.SelectedValue == CustomMenuItemSource.LaunchURLType.Field.ToString())
						{
							if (!String.IsNullOrEmpty(source.DocTypeFieldName)) // Edit Mode or was previously selected.
							{
								listField.SelectedValue = source.DocTypeFieldName;
							}
						}
						else
						{
							listField.Visible = false;
						}
						panelLaunchUrlSourceItems.Controls.Add(listField);

						//------------------ STATIC VALUE TEXT ------------------
						TextBox textStatic = new TextBox();
						textStatic.ID = idTextStatic + source.Id;
						textStatic.CssClass = "textBox";
						textStatic.Style.Add(System.Web.UI.HtmlTextWriterStyle.MarginLeft, "5px");
						textStatic.Width = 350;

						if (listSourceItemType.SelectedValue == CustomMenuItemSource.LaunchURLType.Static.ToString())
						{
							textStatic.Text = source.StaticValue;
						}
						else
						{
							textStatic.Visible = false;
						}
						panelLaunchUrlSourceItems.Controls.Add(textStatic);

						//------------------ Dropdown SYSTEM TYPE FIELDS ------------------
						DropDownList listSystemField = new DropDownList();
						listSystemField.ID = idListSystemField + source.Id;
						listSystemField.CssClass = "dropDown";
						listSystemField.Style.Add(System.Web.UI.HtmlTextWriterStyle.MarginLeft, "5px");

						foreach (CustomMenuItemSource.SystemFieldType systemType in Enum.GetValues(typeof(CustomMenuItemSource.SystemFieldType)))
						{
							// The value is the enum name and becomes SystemFieldKey; the text is
							// the localized name.
							listSystemField.Items.Add(new ListItem(systemType.ToLocalizedString<CustomMenuItemSource.SystemFieldType>(), systemType.ToString()));
						}

						if (listSourceItemType.SelectedValue == CustomMenuItemSource.LaunchURLType.SystemField.ToString())
						{
							// Edit Mode
							if (!String.IsNullOrEmpty(source.SystemFieldKey))
							{
								listSystemField.SelectedValue = source.SystemFieldKey;
							}
						}
						else
						{
							listSystemField.Visible = false;
						}
						panelLaunchUrlSourceItems.Controls.Add(listSystemField);

						//------------------ Url Encoded CheckBox ------------------
						CheckBox checkBoxUrlEncoded = new CheckBox();
						checkBoxUrlEncoded.ID = idCheckBoxUrlEncoded + source.Id;
						checkBoxUrlEncoded.Text = GetLocalResourceObject("SR_UrlEncoded").ToString();
						checkBoxUrlEncoded.CssClass = "labelSmall";
						checkBoxUrlEncoded.Style.Add(System.Web.UI.HtmlTextWriterStyle.MarginLeft, "5px");

						// URL encoding is offered only for values taken from document or system
						// fields; static rows hide the checkbox.
						if (listSourceItemType.SelectedValue == CustomMenuItemSource.LaunchURLType.SystemField.ToString() ||
							listSourceItemType.SelectedValue == CustomMenuItemSource.LaunchURLType.Field.ToString())
						{
							checkBoxUrlEncoded.Checked = source.UrlEncoded;
						}
						else
						{
							checkBoxUrlEncoded.Visible = false;
						}
						panelLaunchUrlSourceItems.Controls.Add(checkBoxUrlEncoded);
						panelLaunchUrlSourceItems.Controls.Add(new System.Web.UI.LiteralControl("<br />"));

						break;
					}

				}
			}
		}

		//**********************************************************************
		/// <summary>
		/// Updates the source items.
		/// </summary>
		//**********************************************************************
		protected void UpdateSourceItems()
		{
			// Copies posted values from the rebuilt row controls back into the working list. It
			// relies on OnLoad having recreated the controls with the same IDs, so it must run in
			// an event handler before the list or the panels are changed.
			foreach (SourceItem item in SourceItems)
			{
				//------------------ URL ENCODED CHECKBOX ------------------
				CheckBox checkBoxUrlEncoded = panelLaunchUrlSourceItems.FindControl(idCheckBoxUrlEncoded + item.Id) as CheckBox;
				if (checkBoxUrlEncoded != null)
				{
					item.UrlEncoded = checkBoxUrlEncoded.Checked;
				}

				switch (GetMenuItemTypeFromList())
				{
					case CustomMenuItem.ItemType.LaunchURL:

						#region listSourceItemType
						//------------------ LAUNCH URL RENDER TYPE ------------------
						DropDownList listSourceItemType = panelLaunchUrlSourceItems.FindControl(idSourceItemType + item.Id) as DropDownList;
						if (listSourceItemType != null)
						{
							// The source type is read first because the switch below uses it to
							// pick the one value control to read. Values held for the other types
							// stay in the row unchanged.
							item.LaunchURLType = (CustomMenuItemSource.LaunchURLType)Enum.Parse(typeof(CustomMenuItemSource.LaunchURLType), listSourceItemType.SelectedValue);
						}
						#endregion												

						switch (item.LaunchURLType)
						{
							case CustomMenuItemSource.LaunchURLType.Field:
								#region listField
								DropDownList listField = panelLaunchUrlSourceItems.FindControl(idListField + item.Id) as DropDownList;
								if (listField != null)
								{
									item.DocTypeFieldName = listField.SelectedValue;
								}
								#endregion
								break;
							case CustomMenuItemSource.LaunchURLType.Static:
								#region textStatic
								TextBox textStatic = panelLaunchUrlSourceItems.FindControl(idTextStatic + item.Id) as TextBox;
								if (textStatic != null)
								{
									// Because assignment goes through the StaticValue setter, an
									// empty text box leaves the row's earlier value in place, and
									// any other text is trimmed.
									item.StaticValue = textStatic.Text;
								}
								#endregion
								break;
							case CustomMenuItemSource.LaunchURLType.SystemField:
								#region listSystemField
								DropDownList listSystemField = panelLaunchUrlSourceItems.FindControl(idListSystemField + item.Id) as DropDownList;
								if (listSystemField != null)
								{
									item.SystemFieldKey = listSystemField.SelectedValue;
								}
								#endregion
								break;
						}					

						break;

					case CustomMenuItem.ItemType.ExternalApplicationRun:

						#region listExternalApplication
						// One dropdown serves all rows, so every row gets the same application id.
						// An empty selected value would make the Guid constructor throw.
						DropDownList listExternalApplication = panelExternalApplicationSourceItems.FindControl(idListExternalApplication) as DropDownList;
						if (listExternalApplication != null)
						{
							item.ExternalApplicationId = new Guid(listExternalApplication.SelectedValue);
						}
						#endregion

						break;							
				}
			}

			// sort by the loading order
			SourceItems.Sort(new SourceItemByItemOrderComparer());

			// The sorted list replaces the stored copy, so the next postback restores these edits.
			ViewState.Add(VS_SourceItems, SourceItems);
		}

		//**********************************************************************
		/// <summary>
		/// Gets the type of the menu item type from list.
		/// </summary>
		/// <returns></returns>
		//**********************************************************************
		private CustomMenuItem.ItemType GetMenuItemTypeFromList()
		{			
			// Every render, update and save step reads the item type through this method, so the
			// live dropdown selection decides, not the stored record.
			return listMenuItemType.SelectedValue.ToEnum<CustomMenuItem.ItemType>(true);
		}

		#region List Events

		//**********************************************************************
		/// <summary>
		/// Handles the SelectedIndexChanged event of the listMenuItemType control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		//**********************************************************************
		protected void listMenuItemType_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Recreate the Source Items list
			CreateAndRenderNewSourceItems();

			// clear the current source items
			panelLaunchUrlSourceItems.Controls.Clear();
			panelExternalApplicationSourceItems.Controls.Clear();

			// Posted values of the page's static controls are loaded before Load, so OnLoad has
			// already drawn the old rows under the new type. This handler discards them for one
			// fresh default row and draws again. The options panel built in OnLoad is not rebuilt
			// here.
			RenderSourceItems();			
		}

		//**********************************************************************
		/// <summary>
		/// Handles the SelectedIndexChanged event of the listSourceItemType control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		//**********************************************************************
		protected void listSourceItemType_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Saves the row edits, including the newly chosen source type, before redrawing, so
			// the row switches to the value control that type needs.
			UpdateSourceItems();

			// clear the current source items
			panelLaunchUrlSourceItems.Controls.Clear();
			panelExternalApplicationSourceItems.Controls.Clear();

			RenderSourceItems();			
		}
		#endregion

		#region Image Button Events

		//**********************************************************************
		/// <summary>
		/// Handles the Click event of the ibAddSourceItem control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="Infragistics.WebUI.WebDataInput.ButtonEventArgs"/> instance containing the event data.</param>
		//**********************************************************************
		protected void ibAddSourceItem_Click(object sender, ButtonEventArgs e)
		{
			// Captures the current edits first; without this, values typed into existing rows
			// would be lost when the panels are rebuilt from the list.
			UpdateSourceItems();

			// Get the max index number of the item ID's.
			int itemOrder = SourceItems.Max(x => int.Parse(x.Id)) + 1;

			// The new order is one more than the highest existing order, not the row count, so it
			// never repeats an order left behind by removals. With orders 0, 1 and 3 the maximum
			// is 3 and the new row gets 4. The count would give 3 and duplicate control IDs. Max
			// throws on an empty list.
			SourceItem sourceItem = new SourceItem();			
			sourceItem.ItemOrder = itemOrder;

			SourceItems.Add(sourceItem);

			// sort by the loading order
			SourceItems.Sort(new SourceItemByItemOrderComparer());

			// The stored list is replaced so that the extra row survives the next postback.
			ViewState.Add(VS_SourceItems, SourceItems);

			// clear the current source items
			panelLaunchUrlSourceItems.Controls.Clear();
			panelExternalApplicationSourceItems.Controls.Clear();
			
			RenderSourceItems();
		}

		//**********************************************************************
		/// <summary>
		/// Handles the Click event of the ibRemoveSourceItem control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Web.UI.ImageClickEventArgs"/> instance containing the event data.</param>
		//**********************************************************************
		protected void ibRemoveSourceItem_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			UpdateSourceItems();

			// The button's ID is the remove prefix followed by the row's Id, so cutting off the
			// prefix yields that Id: idRemoveSourceItem3 gives 3.
			ImageButton ibRemoveSourceItem = (sender as ImageButton);

			string idCustomMenuSourceItem = ibRemoveSourceItem.ID.Substring(idRemoveSourceItem.Length);

			// Returns early when the button ID holds nothing beyond the prefix.
			if (string.IsNullOrEmpty(idCustomMenuSourceItem))
			{
				return;
			}

			// FindByIdPredicate matches on the text Id; when nothing matches, the list is left
			// unchanged.
			SourceItem sourceItem = SourceItems.Find(FindByIdPredicate(idCustomMenuSourceItem));

			if (sourceItem == null)
			{
				return;
			}

			// The remaining rows keep their order numbers, so gaps such as 0, 2 are allowed;
			// ibApply_Click renumbers the rows when saving.
			SourceItems.Remove(sourceItem);
			ViewState.Add(VS_SourceItems, SourceItems);

			// clear the current source items
			panelLaunchUrlSourceItems.Controls.Clear();
			panelExternalApplicationSourceItems.Controls.Clear();

			RenderSourceItems();
		}
		#endregion

		#region Buttons

		//***********************************************************************
		/// <summary>
		/// Handles the Click event of the ibApply control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="Infragistics.WebUI.WebDataInput.ButtonEventArgs"/> instance containing the event data.</param>
		//***********************************************************************
		protected void ibApply_Click(object sender, ButtonEventArgs e)
		{
			// Posted row values are copied into the list before validation, so the checks below
			// see what is on screen.
			UpdateSourceItems();

			if (string.IsNullOrEmpty(textTitle.Text.Trim()))
			{
				labelError.Text = GetLocalResourceObject("SR_ProvideTitle").ToString();
				panelError.Visible = true;
				return;
			}
			else
			{
				// Check to see if this specific title exists
				CustomMenuItemCollection customMenuItems = new CustomMenuItemCollection();
				// The lookup uses the trimmed title. A match blocks saving, unless this is an edit
				// and the first match is this same record.
				if (customMenuItems.LoadByTitle(textTitle.Text.Trim()))
				{
					if (_isNew || (_isNew == false && customMenuItems[0].Id.Value != _editCustomMenuItem.Id.Value))
					{
						labelError.Text = GetLocalResourceObject("SR_TitleExists").ToString();
						panelError.Visible = true;
						return;
					}
				}

				switch (GetMenuItemTypeFromList())
				{
					case CustomMenuItem.ItemType.LaunchURL:

						//------------------ IF STATIC VALUES SELECTED - THEY CAN'T BE EMPTY ------------------
						foreach (SourceItem source in this.SourceItems)
						{
							// A static row must carry text; field and system field rows are not
							// checked here.
							if (source.LaunchURLType == CustomMenuItemSource.LaunchURLType.Static && String.IsNullOrEmpty(source.StaticValue))
							{
								labelError.Text = GetLocalResourceObject("SR_StaticValuesEmpty").ToString();
								panelError.Visible = true;
								return;
							}
						}
						break;

					case CustomMenuItem.ItemType.ExternalApplicationRun:

						//------------------ NO EXTERNAL APPLICATION SELECTED ------------------
						foreach (SourceItem source in this.SourceItems)
						{
							// Every row of an external application item needs an application
							// chosen.
							if (source.ExternalApplicationId.HasValue == false)
							{
								labelError.Text = GetLocalResourceObject("SR_NoExternalApplicationSelected").ToString();
								panelError.Visible = true;
								return;
							}
						}
						break;							
				}

				#region Save CustomMenuItem
				_editCustomMenuItem.Title = textTitle.Text.Trim();
				_editCustomMenuItem.Enabled = cbEnableProcess.Checked;
				_editCustomMenuItem.Type = GetMenuItemTypeFromList().ToString();
				_editCustomMenuItem.ParentMenu = listParentMenu.SelectedValue;
				// The submenu path is trimmed and any leading slashes are removed: " /Tools/Web "
				// becomes "Tools/Web".
				_editCustomMenuItem.SubMenuPath = textSubMenu.Text.Trim().TrimStart('/');

				// Options are collected only for URL launches, keyed by the same control IDs that
				// RenderOptionItems reads them back with. Other item types leave the stored
				// options untouched.
				Dictionary<string, string> launchOptions = new Dictionary<string, string>();
				switch (GetMenuItemTypeFromList())
				{
					case CustomMenuItem.ItemType.LaunchURL:

						//------------------ WIDTH ------------------
						WebNumericEditor numEditLaunchWidth = panelOptions.FindControl(idLaunchWidth) as WebNumericEditor;

						if (numEditLaunchWidth != null)
						{							
							// ValueInt.ToString stores plain integer text, which int.Parse reads
							// back on the next edit.
							launchOptions.Add(idLaunchWidth, numEditLaunchWidth.ValueInt.ToString());
						}

						//------------------ HEIGHT ------------------
						WebNumericEditor numEditLaunchHeight = panelOptions.FindControl(idLaunchHeight) as WebNumericEditor;

						if (numEditLaunchHeight != null)
						{
							launchOptions.Add(idLaunchHeight, numEditLaunchHeight.ValueInt.ToString());
						}

						//------------------ LOCATION ------------------
						CheckBox checkBoxLaunchLocation = panelOptions.FindControl(idLaunchLocation) as CheckBox;

						if (checkBoxLaunchLocation != null)
						{
							// Checkbox states are stored as "True" or "False".
							launchOptions.Add(idLaunchLocation, checkBoxLaunchLocation.Checked.ToString());
						}


						//------------------ MENU BAR ------------------
						CheckBox checkBoxLaunchMenubar = panelOptions.FindControl(idLaunchMenubar) as CheckBox;

						if (checkBoxLaunchMenubar != null)
						{
							launchOptions.Add(idLaunchMenubar, checkBoxLaunchMenubar.Checked.ToString());
						}

						//------------------ TOOL BAR ------------------
						CheckBox checkBoxToolbar = panelOptions.FindControl(idLaunchToolbar) as CheckBox;

						if (checkBoxToolbar != null)
						{
							launchOptions.Add(idLaunchToolbar, checkBoxToolbar.Checked.ToString());
						}

						//------------------ STATUS ------------------
						CheckBox checkBoxLaunchStatus = panelOptions.FindControl(idLaunchStatus) as CheckBox;

						if (checkBoxLaunchStatus != null)
						{
							launchOptions.Add(idLaunchStatus, checkBoxLaunchStatus.Checked.ToString());
						}

						//------------------ SCROLLBARS ------------------
						CheckBox checkBoxLaunchScrollbars = panelOptions.FindControl(idLaunchScrollbars) as CheckBox;

						if (checkBoxLaunchScrollbars != null)
						{
							launchOptions.Add(idLaunchScrollbars, checkBoxLaunchScrollbars.Checked.ToString());
						}

						//------------------ DIRECTORIES ------------------
						CheckBox checkBoxDirectories = panelOptions.FindControl(idLaunchDirectories) as CheckBox;

						if (checkBoxDirectories != null)
						{
							launchOptions.Add(idLaunchDirectories, checkBoxDirectories.Checked.ToString());
						}

						//------------------ RESIZABLE ------------------
						CheckBox checkBoxResizable = panelOptions.FindControl(idLaunchResizable) as CheckBox;

						if (checkBoxResizable != null)
						{
							launchOptions.Add(idLaunchResizable, checkBoxResizable.Checked.ToString());
						}

						_editCustomMenuItem.SetXmlKeyValuePairsFromOptions(launchOptions);
						break;
				}

				_editCustomMenuItem.Save();

				if (_isNew == false)
				{
					// Delete all the Children .. I know this is easier then updating them.
					_editCustomMenuItem.CustomMenuItemSourceCollectionByCustomMenuItemId.MarkAllAsDeleted();				
				}

				// For an edit, every existing source record has just been marked deleted, and this
				// save applies that. The rows from the working list are then added afresh rather
				// than matched to the old records.
				_editCustomMenuItem.Save();		
			
				// Saved orders are renumbered 0, 1, 2 in list order, and the list is already
				// sorted by ItemOrder, so gaps left by removed rows close up: rows with orders 0,
				// 2 and 5 are saved as 0, 1 and 2.
				int itemOrder = 0;

				foreach (SourceItem source in SourceItems)
				{
					#region Save CustomMenuItemSource
					CustomMenuItemSource customMenuSourceItem = _editCustomMenuItem.CustomMenuItemSourceCollectionByCustomMenuItemId.AddNew();

					switch (GetMenuItemTypeFromList())
					{
						case CustomMenuItem.ItemType.LaunchURL:

							// Only the value that matches the row's source type is copied; values
							// left over from other types are not saved.
							customMenuSourceItem.Type = source.LaunchURLType.ToString();
							customMenuSourceItem.ItemOrder = itemOrder;
							customMenuSourceItem.UrlEncoded = source.UrlEncoded;

							switch (source.LaunchURLType)
							{
								case CustomMenuItemSource.LaunchURLType.Field:
									customMenuSourceItem.DocTypeFieldName = source.DocTypeFieldName;
									break;
								case CustomMenuItemSource.LaunchURLType.Static:
									customMenuSourceItem.StaticValue = source.StaticValue.Trim();
									break;
								case CustomMenuItemSource.LaunchURLType.SystemField:
									customMenuSourceItem.SystemFieldKey = source.SystemFieldKey;
									break;
							}							

							break;

						case CustomMenuItem.ItemType.ExternalApplicationRun:

							// External application rows store only the application id.
							customMenuSourceItem.ExternalApplicationId = source.ExternalApplicationId;

							break;							
					}

					itemOrder++;

					#endregion	
				}

				// This final save writes the newly added source records.
				_editCustomMenuItem.Save();
				#endregion

				//------------------ Remove All SessionParms ------------------
				RemoveSessionParms();

				// Back To Admin Custom menu items Page
				Response.Redirect("~/Classic/Admin/AdminCustomMenuItems.aspx");
			}
		}

		//**********************************************************************
		/// <summary>
		/// Handles the Click event of the ibCancel control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="Infragistics.WebUI.WebDataInput.ButtonEventArgs"/> instance containing the event data.</param>
		//**********************************************************************
		protected void ibCancel_Click(object sender, ButtonEventArgs e)
		{
			//------------------ Remove All SessionParms ------------------
			RemoveSessionParms();

			// Back To Admin Custom menu items Page
			Response.Redirect("~/Classic/Admin/AdminCustomMenuItems.aspx");
		}

		//**********************************************************************
		/// <summary>
		/// Handles the Click event of the ibBack control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="Infragistics.WebUI.WebDataInput.ButtonEventArgs"/> instance containing the event data.</param>
		//**********************************************************************
		protected void ibBack_Click(object sender, ButtonEventArgs e)
		{
			//------------------ Remove All SessionParms ------------------
			RemoveSessionParms();

			// Back To Admin Custom menu items Page
			Response.Redirect("~/Classic/Admin/AdminCustomMenuItems.aspx");
		}
		#endregion

		//**********************************************************************
		/// <summary>
		/// Clears all session variables related to this page
		/// </summary>
		//**********************************************************************
		public override void RemoveSessionParms()
		{
		}

//*********************************************************************
/// <summary>
/// Class Instancing
/// </summary>
//*********************************************************************
		private CustomMenuItem _editCustomMenuItem = new CustomMenuItem();

//*********************************************************************
/// <summary>
/// PRIVATE CODE: 
/// </summary>
//*********************************************************************
		#region PRIVATE CODE

		private const string VS_SourceItems = "VS_SourceItems";
		/// <summary>
		/// Set in OnLoad before any event handler runs. It is true when the page creates a new
		/// record, and it selects the defaults in OnLoad and RenderOptionItems and the duplicate
		/// title rule in ibApply_Click.
		/// </summary>
		private bool _isNew;

		//------------------ UNIQUE ID PREFIXES FOR SOURCE ITEMS IN CUSTOM MENU ITEM ------------------
		#region Id Prefix Strings
		
		private const string idSourceItemType = "idListSourceItemType";
		/// <summary>
		/// Each prefix is joined with a row's Id to form that row's control ID, so each row's
		/// controls have distinct IDs within the panel.
		/// </summary>
		private const string idTextStatic = "idTextStatic";
		private const string idListField = "idListField";
		private const string idListSystemField = "idListSystemField";
		private const string idCheckBoxUrlEncoded = "idCheckBoxUrlEncoded";
		private const string idRemoveSourceItem = "idRemoveSourceItem";
		/// <summary>
		/// Used without a row suffix, because the external application layout has a single
		/// dropdown.
		/// </summary>
		private const string idListExternalApplication = "idListExternalApplication";

		#endregion

		//------------------ IDS AND OPTION KEYS FOR THE LAUNCH OPTIONS ------------------
		#region Launch Option Ids

		private const string idLaunchWidth = "idLaunchWidth";
		/// <summary>
		/// These IDs also serve as the keys in the options dictionary saved on the item.
		/// </summary>
		private const string idLaunchHeight = "idLaunchHeight";
		private const string idLaunchLocation = "idLaunchLocation";
		private const string idLaunchMenubar = "idLaunchMenubar";
		private const string idLaunchToolbar = "idLaunchToolbar";
		private const string idLaunchStatus = "idLaunchStatus";
		private const string idLaunchDirectories = "idLaunchDirectories";
		private const string idLaunchScrollbars = "idLaunchScrollbars";
		private const string idLaunchResizable = "idLaunchResizable";

		#endregion

		/// <summary>
		/// Filled in OnLoad on every request; null before that.
		/// </summary>
		private DocTypeFieldCollection Fields;

		// VS, needs to be an instanced variable otherwise we have problems when using a custom PredicateFind
		private List<SourceItem> SourceItems = new List<SourceItem>();		

		/// <summary>
		/// Marked serializable because the list of these rows is stored in ViewState between
		/// postbacks.
		/// </summary>
		[Serializable]
		protected class SourceItem
		{
			/// <summary>
			/// New rows start as static values.
			/// </summary>
			private CustomMenuItemSource.LaunchURLType _LaunchURLType = CustomMenuItemSource.LaunchURLType.Static;

			private string _DocTypeFieldName;
			private string _StaticValue;
			private string _SystemFieldKey;
			private Guid? _externalApplicationId;
			private bool _urlEncoded;

			private int? _ItemOrder = 0;
			/// <summary>
			/// ItemOrder sorts the rows and its text forms Id, so it is the key for both ordering
			/// and control lookup. It defaults to 0.
			/// </summary>
			public int? ItemOrder
			{
				get
				{
					return _ItemOrder;
				}
				set
				{
					// Assigning null throws, so the order is never null and
					// SourceItemByItemOrderComparer can read .Value without a null check.
					_ItemOrder = value.Value;
				}
			}

			#region PUBLIC PROPERTIES
			
			public CustomMenuItemSource.LaunchURLType LaunchURLType
			{
				get
				{
					return _LaunchURLType;
				}
				set
				{
					_LaunchURLType = value;
				}
			}

			public string DocTypeFieldName
			{
				get
				{
					return _DocTypeFieldName;
				}
				set
				{
					_DocTypeFieldName = value;
				}
			}

			public string StaticValue
			{
				get
				{
					return _StaticValue;
				}
				set
				{
					// Null or empty input is ignored, so the earlier value stays; any other text
					// is trimmed before it is kept.
					if (!String.IsNullOrEmpty(value))
					{
						_StaticValue = value.Trim();
					}
				}
			}

			public string SystemFieldKey
			{
				get
				{
					return _SystemFieldKey;
				}
				set
				{
					// Null or empty input is ignored, and the earlier key stays.
					if (!String.IsNullOrEmpty(value))
					{
						_SystemFieldKey = value;
					}
				}
			}

			public Guid? ExternalApplicationId
			{
				get
				{
					return _externalApplicationId;
				}
				set
				{
					_externalApplicationId = value;
				}
			}

			public bool UrlEncoded
			{
				get
				{
					return _urlEncoded;
				}
				set
				{
					_urlEncoded = value;
				}	
			}

/// <summary> 
///	PUBLIC PROPERTY, Id:
///	Short Description: The item order as text
/// </summary> 
			public string Id
			{
				// Order 3 gives "3"; the text is unique only as long as the orders are.
				get { return this._ItemOrder.ToString(); }
			}
			#endregion
		}

		/// <summary>
		/// Local Class: IComparer&lt;SourceItem&gt;
		/// Sorts the values by the Id.
		/// </summary>
		private class SourceItemByIdComparer : IComparer<SourceItem>
		{
			public int Compare(SourceItem x, SourceItem y)
			{
				// Compares the text form, so "10" sorts before "2".
				return x.Id.CompareTo(y.Id);
			}
		}

		/// <summary>
		/// Local Class: IComparer&lt;SourceItem&gt;
		/// Sorts the values by the ItemOrder.
		/// </summary>
		private class SourceItemByItemOrderComparer : IComparer<SourceItem>
		{
			public int Compare(SourceItem x, SourceItem y)
			{
				// Compares the orders as numbers, so 2 precedes 10. Every sort of the working list
				// in this page uses this comparer.
				return x.ItemOrder.Value.CompareTo(y.ItemOrder.Value);
			}
		}

		#region Action Functions

		/// <summary>
		/// Returns a delegate that captures id and matches rows whose Id text equals it;
		/// ibRemoveSourceItem_Click passes it to List.Find.
		/// </summary>
		protected static Predicate<SourceItem> FindByIdPredicate(string id)
		{
			return delegate(SourceItem sourceItem)
			{
				return sourceItem.Id == id;
			};
		}
		#endregion
		#endregion
	}
}
