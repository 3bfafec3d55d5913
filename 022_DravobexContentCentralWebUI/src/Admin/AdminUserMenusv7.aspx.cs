/*
 * Lets an administrator reorder the entries of each user menu and switch some of them on or off.
 * On the first request the drop-down gets one entry per menu enum type, followed by one entry for
 * each distinct submenu path found in that menu's custom items. The repeater is then bound to
 * MenuItem rows for the selected entry. Rows are built from enum members, submenu rows and custom
 * menu items, and any saved UserMenuItemv7 record with a matching key supplies the stored position
 * and, for enum rows, the stored enabled state. Apply reads the rows back from the repeater's
 * hidden fields and saves them, and Reset deletes every saved record for the menu type.
 */
namespace Dravobex.ContentCentral.WebUI.Admin
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Dravobex.ContentCentral.BusinessObjects;
    using static Dravobex.ContentCentral.BusinessObjects.AdminPermission;

    using Infragistics.WebUI.WebDataInput;
    using Infragistics.Web.UI.LayoutControls;
    using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;

    //------------------------------------------------------------------------------
    public class AdminUserMenusv7 : AdminBasePage
    {
        #region controls
        protected Infragistics.Web.UI.WebScriptManager WebScriptManager1;
        protected System.Web.UI.ScriptManagerProxy ScriptManagerProxy1;
        protected wucAdminTop WucAdminTop1;
        protected System.Web.UI.WebControls.Label labelHeader;
        protected System.Web.UI.WebControls.Label labelMenu;
        /// <summary>
        /// Each value is either a bare type name or a type name followed by a slash and a submenu
        /// path, and every handler below works out its menu from the selected value.
        /// </summary>
        protected System.Web.UI.WebControls.DropDownList ddl_Menu;
        protected System.Web.UI.WebControls.LinkButton linkbutton_Reset;
        protected System.Web.UI.WebControls.Label labelInstructions;
        protected System.Web.UI.WebControls.Repeater MenuItemRepeater;
        protected WebImageButton ibApply;
        protected WebImageButton ibBack;
        protected System.Web.UI.WebControls.Panel panelConfirmation;
        protected System.Web.UI.WebControls.Label labelConfirmation;
        #endregion


        #region properties
        #endregion


        #region events
        //------------------------------------------------------------------------------
        protected override void OnInit(EventArgs e)
        {
            // The permission type is assigned before the base initialisation runs, so it is
            // already in place during that call.
            this.PagePermissionType = AdminPermission.PermissionType.UserMenus;
            base.OnInit(e);

            // Only the first request fills the controls; postbacks keep their existing state and
            // rebuild the rows through the event handlers.
            if (!IsPostBack)
            {
                // This must run first, because CreateMenuItems reads the drop-down's selected
                // value, which is the first entry (the File menu) when nothing has been selected.
                PopulateMenuDropDown();
                CreateMenuItems();
            }
        }

        //------------------------------------------------------------------------------
        private void PopulateMenuDropDown()
        {
            // Each call returns a top-level entry followed by that menu's submenu entries, so the
            // drop-down lists the menus as groups in this fixed order.
            var listitems = CreateListItemsForUserMenuType(typeof(UserMenuFileType), LocalizedResources.SR_UserMenuFile);
            this.ddl_Menu.Items.AddRange(listitems);
                            
            listitems = CreateListItemsForUserMenuType(typeof(UserMenuEditType), LocalizedResources.SR_UserMenuEdit);
            this.ddl_Menu.Items.AddRange(listitems);
                
            listitems = CreateListItemsForUserMenuType(typeof(UserMenuModifyType), LocalizedResources.SR_UserMenuModify);
            this.ddl_Menu.Items.AddRange(listitems);

            listitems = CreateListItemsForUserMenuType(typeof(UserMenuViewType), LocalizedResources.SR_UserMenuView);
            this.ddl_Menu.Items.AddRange(listitems);
                            
            listitems = CreateListItemsForUserMenuType(typeof(UserMenuPdfStreamingType), LocalizedResources.SR_UserMenuPdfStreaming);
            this.ddl_Menu.Items.AddRange(listitems);
                            
            listitems = CreateListItemsForUserMenuType(typeof(UserMenuApprovalQueueType), LocalizedResources.SR_UserMenuApprovalQueue);
            this.ddl_Menu.Items.AddRange(listitems);
                            
            listitems = CreateListItemsForUserMenuType(typeof(UserMenuWorkQueueType), LocalizedResources.SR_UserMenuWorkQueue);
            this.ddl_Menu.Items.AddRange(listitems);
        }

        //------------------------------------------------------------------------------
        private System.Web.UI.WebControls.ListItem[] CreateListItemsForUserMenuType(Type userMenuType, string menuTitle)
        {
            // The first entry is always the top-level menu, and its value is only the type name,
            // for example "UserMenuFileType".
            var listItems = new System.Web.UI.WebControls.ListItem[]
            {
                new System.Web.UI.WebControls.ListItem(menuTitle, userMenuType.Name)
            };

            var customMenuItems = new CustomMenuItemv7Collection();
            // Submenu entries are added only when custom items with a submenu path load for this
            // menu.
            if (customMenuItems.LoadByParentMenuAndHasSubMenuPath(userMenuType.Name))
            {
                // Records the segment names already seen at each depth, so a segment name that has
                // already appeared at the same depth is not added again.
                Dictionary<int, List<string>> subMenuNamesByLevel = new Dictionary<int, List<string>>();
                List<string> subMenuPaths = customMenuItems.Select(cmi => cmi.SubMenuPath).ToList();
                foreach (var subMenuPath in subMenuPaths)
                {
                    string currentSubMenuPath = string.Empty;
                    int level = 0;
                    // Example: the paths "Tools/Export" and "Tools/Import" give "Title/Tools"
                    // once, then "Title/Tools/Export" and "Title/Tools/Import", with values such
                    // as "UserMenuFileType/Tools/Export".
                    subMenuPath.Split('/').ToList().ForEach(x =>
                    {
                        level++;
                        currentSubMenuPath += "/" + x;
                        if (!subMenuNamesByLevel.ContainsKey(level))
                        {
                            subMenuNamesByLevel.Add(level, new List<string>());
                        }

                        if( !subMenuNamesByLevel[level].Contains(x) )
                        {
                            // The array grows by one element for each new entry, which keeps the
                            // entries in the order they are found.
                            Array.Resize(ref listItems, listItems.Length + 1);
                            listItems[listItems.Length - 1] = new System.Web.UI.WebControls.ListItem(menuTitle + currentSubMenuPath, userMenuType.Name + currentSubMenuPath);
                        }

                        // The name is added even when it is already present, because this list is
                        // only checked with Contains.
                        subMenuNamesByLevel[level].Add(x);
                    });
                }
            }

            return listItems;
        }

        //------------------------------------------------------------------------------
        private void CreateMenuItems()
        {
            // This gives one element for a top-level entry and two for a submenu entry.
            var typeStringAndOptionalSubMenu = GetTypeStringAndOptionalSubMenuPathFromListValue(this.ddl_Menu.SelectedValue);
            // A top-level entry passes null as the path, which selects the enum-member branch
            // below.
            var menuItems = GetMenuItemsByTypeStringAndOptionalSubMenuPath(typeStringAndOptionalSubMenu[0], typeStringAndOptionalSubMenu.Length > 1 ? typeStringAndOptionalSubMenu[1] : null);
            this.MenuItemRepeater.DataSource = menuItems;
            this.MenuItemRepeater.DataBind();
        }

        //------------------------------------------------------------------------------
        private List<MenuItem> GetMenuItemsByTypeStringAndOptionalSubMenuPath(string userMenuTypeString, string optionalSubMenuPath)
        {
            var type = GetBusinessObjectsTypeFromTypeNameString(userMenuTypeString);
            if (type == null)
            {
                // A type name that cannot be resolved leaves the repeater bound to null, so it
                // shows no rows.
                return null;
            }

            var userMenuItems = new UserMenuItemv7Collection();
            // The saved records for this menu type supply the stored index and enabled state of
            // rows that already have one.
            userMenuItems.LoadByUserMenuTypeInDisplayOrder(type);

            var menuItems = new List<MenuItem>();

            // Rows with no saved record are numbered in the order they are built, and this counter
            // is shared by all three sections below.
            int index = 0;

            // Enum members are listed only at the top level; a submenu view shows only its child
            // submenus and custom items.
            if (string.IsNullOrEmpty(optionalSubMenuPath))
            {
                foreach (Enum enumItem in System.Enum.GetValues(type))
                {
                    // The CustomMenuItem and SubMenuItem members are compared by their
                    // UserMenuFileType names, because those rows are built from the custom item
                    // data further down.
                    if (enumItem.ToString() != UserMenuFileType.CustomMenuItem.ToString() && enumItem.ToString() != UserMenuFileType.SubMenuItem.ToString())
                    {
                        MenuItem menuItem = new MenuItem()
                        {
                            Key = type.Name + enumItem.ToString(),
                            EnabledValueCanBeChanged = true
                        };

                        // The localised display name is chosen by the runtime enum type of the
                        // member.
                        new TypeSwitch()
                        .Case<UserMenuFileType>(x => menuItem.DisplayName = enumItem.ToLocalizedString<UserMenuFileType>())
                        .Case<UserMenuEditType>(x => menuItem.DisplayName = enumItem.ToLocalizedString<UserMenuEditType>())
                        .Case<UserMenuModifyType>(x => menuItem.DisplayName = enumItem.ToLocalizedString<UserMenuModifyType>())
                        .Case<UserMenuModifyAppendType>(x => menuItem.DisplayName = enumItem.ToLocalizedString<UserMenuModifyAppendType>())
                        .Case<UserMenuModifyReplaceType>(x => menuItem.DisplayName = enumItem.ToLocalizedString<UserMenuModifyReplaceType>())
                        .Case<UserMenuViewType>(x => menuItem.DisplayName = enumItem.ToLocalizedString<UserMenuViewType>())
                        .Case<UserMenuPdfStreamingType>(x => menuItem.DisplayName = enumItem.ToLocalizedString<UserMenuPdfStreamingType>())
                        .Case<UserMenuApprovalQueueType>(x => menuItem.DisplayName = enumItem.ToLocalizedString<UserMenuApprovalQueueType>())
                        .Case<UserMenuWorkQueueType>(x => menuItem.DisplayName = enumItem.ToLocalizedString<UserMenuWorkQueueType>())
                        .Switch(enumItem);

                        var userMenu = userMenuItems.Where(item => item.UserMenuItemType == enumItem.ToString()).FirstOrDefault();
                        if (userMenu != null)
                        {
                            menuItem.Index = (int)userMenu.Index;
                            // A saved record whose enabled value is null counts as enabled.
                            menuItem.Enabled = userMenu.Enabled.GetValueOrDefault(true);
                        }
                        else
                        {
                            menuItem.Index = index++;
                            menuItem.Enabled = true;
                        }

                        menuItems.Add(menuItem);
                    }
                }
            }
            
            // A second load of custom items with submenu paths, used here to build the child
            // submenu rows of the current level.
            var subMenuItems = new CustomMenuItemv7Collection();
            if (subMenuItems.LoadByParentMenuAndHasSubMenuPath(type.Name))
            {
                string subMenuItemKey = UserMenuFileType.SubMenuItem.ToString();
                List<string> addedItemsByName = new List<string>();
                foreach (var cmi in subMenuItems)
                {                    
                    // only create the display rows for the submenu levels directly beneath this level
                    int optionalSubMenuParts = 0;
                    string[] optionalSubMenuParts2 = null;
                    if (!string.IsNullOrEmpty(optionalSubMenuPath))
                    {
                        optionalSubMenuParts2 = optionalSubMenuPath.Split('/');
                        optionalSubMenuParts = optionalSubMenuParts2.Length;
                    }

                    int subMenuParts = 0;
                    string[] subMenuParts2 = null;
                    if (!string.IsNullOrEmpty(cmi.SubMenuPath))
                    {
                        subMenuParts2 = cmi.SubMenuPath.Split('/');
                        subMenuParts = subMenuParts2.Length;
                    }

                    // Example: at the top level the current depth is 0, so "Tools/Export" (two
                    // parts) gives the row name "Tools" with path "Tools". From the path "Tools"
                    // (one part) the same item gives "Export" with path "Tools/Export".
                    if (subMenuParts > optionalSubMenuParts)
                    {
                        if (string.IsNullOrEmpty(optionalSubMenuPath) || cmi.SubMenuPath.StartsWith(optionalSubMenuPath + "/"))
                        {
                            string subMenuItemName = subMenuParts2[optionalSubMenuParts];
                            // When there is no current path, Concat yields a leading slash, and
                            // TrimStart removes it so top-level submenu paths have no leading
                            // slash.
                            string newSubMenuPath = string.Concat(optionalSubMenuPath, "/", subMenuItemName).TrimStart('/');
                            // Several custom items under the same child submenu produce only one
                            // row.
                            if (!addedItemsByName.Contains(subMenuItemName))
                            {
                                addedItemsByName.Add(subMenuItemName);

                                MenuItem menuItem = new MenuItem()
                                {
                                    DisplayName = this.GetLocalResourceObject("SR_SubmenuColon").ToString() + " " + subMenuItemName,
                                    Key = type.Name + subMenuItemKey,
                                    SubMenuPath = newSubMenuPath,
                                    EnabledValueCanBeChanged = false
                                };

                                // A saved submenu record is matched on both the key and the full
                                // path, and it supplies only the index; submenu rows are always
                                // shown as enabled and cannot be toggled.
                                var userMenu = userMenuItems.Where(item => item.UserMenuItemType == subMenuItemKey && item.SubMenuPath == newSubMenuPath).FirstOrDefault();
                                if (userMenu != null)
                                {
                                    menuItem.Index = (int)userMenu.Index;
                                    menuItem.Enabled = true;
                                }
                                else
                                {
                                    menuItem.Index = index++;
                                    menuItem.Enabled = true;
                                }

                                menuItems.Add(menuItem);
                            }
                        }
                    }
                }
            }

            subMenuItems = new CustomMenuItemv7Collection();
            // Loads the custom items that sit directly in this menu, or in this submenu when a
            // path is given.
            if (subMenuItems.LoadByParentMenuAndOptionalSubMenuPath(type.Name, optionalSubMenuPath))
            {
                string customMenuItemKey = UserMenuFileType.CustomMenuItem.ToString();
                foreach (var cmi in subMenuItems)
                {
                    // For custom items the enabled state comes from the custom item itself, and a
                    // saved record supplies only the index.
                    MenuItem menuItem = new MenuItem()
                    {
                        Key = type.Name + customMenuItemKey,
                        CustomMenuItemv7Id = cmi.Id.Value,
                        DisplayName = cmi.Title,
                        Enabled = cmi.Enabled.Value,
                        EnabledValueCanBeChanged = false
                    };

                    var userMenu = userMenuItems.Where(item =>
                        {
                            if (item.UserMenuItemType == customMenuItemKey)
                            {
                                return item.CustomMenuItemv7Id == cmi.Id.Value;
                            }

                            return false;
                        }).FirstOrDefault();

                    if (userMenu != null)
                    {
                        menuItem.Index = (int)userMenu.Index;
                    }
                    else
                    {
                        menuItem.Index = index++;
                    }

                    menuItems.Add(menuItem);
                }
            }


            // OrderBy is a stable sort, so rows with equal indexes keep the order in which they
            // were built.
            return menuItems.OrderBy(item => item.Index).ToList();
        }

        //------------------------------------------------------------------------------
        private Type GetBusinessObjectsTypeFromTypeNameString(string typeString)
        {
            // An assembly-qualified name is used; Type.GetType returns null when no type matches.
            return Type.GetType("Dravobex.ContentCentral.BusinessObjects." + typeString + ", Dravobex.ContentCentral.BusinessObjects");
        }

        //------------------------------------------------------------------------------
        private string[] GetTypeStringAndOptionalSubMenuPathFromListValue(string listValue)
        {
            // Splitting into at most two parts keeps the whole path together:
            // "UserMenuFileType/Tools/Export" becomes "UserMenuFileType" and "Tools/Export".
            var values = listValue.Split(new char[] { '/' }, 2);
            return values;
        }

        //------------------------------------------------------------------------------
        private void PersistChanges()
        {
            // The type comes from the current drop-down value, so the repeater rows must have been
            // bound for that same menu.
            var type = GetBusinessObjectsTypeFromTypeNameString(GetTypeStringAndOptionalSubMenuPathFromListValue(this.ddl_Menu.SelectedValue)[0]);
            if (type == null)
            {
                return;
            }

            var userMenuItems = new UserMenuItemv7Collection();
            userMenuItems.LoadByUserMenuTypeInDisplayOrder(type);

            bool validParametersPassed = true;

            foreach (System.Web.UI.Control con in this.MenuItemRepeater.Controls)
            {
                var hiddenKey = (System.Web.UI.HtmlControls.HtmlInputHidden)con.FindControl("menuItemKey");
                var hiddenCustomMenuItemId = (System.Web.UI.HtmlControls.HtmlInputHidden)con.FindControl("menuItemCustomMenuItemId");
                var hiddenSubMenuPath = (System.Web.UI.HtmlControls.HtmlInputHidden)con.FindControl("menuItemSubMenuPath");
                var hiddenIndex = (System.Web.UI.HtmlControls.HtmlInputHidden)con.FindControl("menuItemIndex");
                var checkEnabled = (System.Web.UI.WebControls.CheckBox)con.FindControl("menuItemEnabled");

                // A row missing the key or index field ends the loop, and then nothing at all is
                // saved.
                if (hiddenKey == null || hiddenIndex == null)
                {
                    validParametersPassed = false;
                    break;
                }

                // Keys are built as the type name followed by the member name, so removing the
                // prefix leaves the member name. For example, "UserMenuFileTypeCustomMenuItem" becomes
                // "CustomMenuItem".
                string userMenuItemTypeName = hiddenKey.Value.Remove(0, type.Name.Length);
                // Enum.Parse throws when the name is not a member of the type.
                Enum userMenuItemType = (Enum)Enum.Parse(type, userMenuItemTypeName);

                // A numeric string that parses to a named member fails this check, because
                // ToString returns the member name rather than the number.
                if (userMenuItemType.ToString() != userMenuItemTypeName)
                {
                    validParametersPassed = false;
                    break;
                }

                Guid? customMenuItemId = null;
                if (!string.IsNullOrEmpty(hiddenCustomMenuItemId.Value))
                {
                    customMenuItemId = new Guid(hiddenCustomMenuItemId.Value);
                }

                string subMenuPath = null;
                if (!string.IsNullOrEmpty(hiddenSubMenuPath.Value))
                {
                    subMenuPath = hiddenSubMenuPath.Value;
                }

                // A saved record is identified by the member name, custom item id and submenu path
                // together; when no record matches, a new one is added to the collection.
                UserMenuItemv7 userMenuItem = userMenuItems.Where(u => u.UserMenuItemType == userMenuItemTypeName && u.CustomMenuItemv7Id == customMenuItemId && u.SubMenuPath == subMenuPath).FirstOrDefault();
                if (userMenuItem == null)
                {
                    userMenuItem = userMenuItems.AddNew();
                }

                userMenuItem.UserMenuType = type.Name;
                userMenuItem.UserMenuItemType = userMenuItemTypeName;
                userMenuItem.CustomMenuItemv7Id = customMenuItemId;
                userMenuItem.SubMenuPath = subMenuPath;
                // The index posted back in the hidden field becomes the stored display position.
                userMenuItem.Index = int.Parse(hiddenIndex.Value);
                userMenuItem.Enabled = Convert.ToBoolean(checkEnabled.Checked);
            }

            // Changes made to earlier rows before a break stay unsaved, because the collection is
            // written only when every row passed.
            if( validParametersPassed )
            {
                userMenuItems.Save();
            }
        }
        //------------------------------------------------------------------------------
        protected void ddl_Menu_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.panelConfirmation.Visible = false;
            CreateMenuItems();
            // Reset is offered only for top-level entries, whose value has no path part.
            this.linkbutton_Reset.Visible = GetTypeStringAndOptionalSubMenuPathFromListValue(this.ddl_Menu.SelectedValue).Length == 1;
        }

        //------------------------------------------------------------------------------
        protected void linkbutton_Reset_Click(object sender, EventArgs e)
        {
            var type = GetBusinessObjectsTypeFromTypeNameString(GetTypeStringAndOptionalSubMenuPathFromListValue(this.ddl_Menu.SelectedValue)[0]);
            if (type == null)
            {
                return;
            }

            var userMenuItems = new UserMenuItemv7Collection();
            // Deletes every saved record for the menu type, including the records for all of its
            // submenu paths, and then rebinds so the rows show their default order and state.
            if (userMenuItems.LoadByUserMenuTypeInDisplayOrder(type))
            {
                userMenuItems.MarkAllAsDeleted();
                userMenuItems.Save();
            }
            CreateMenuItems();
        }

        //------------------------------------------------------------------------------
        protected void ibApply_Click(object sender, ButtonEventArgs e)
        {
            // Saving comes before rebinding, so the rebuilt rows show the stored order.
            PersistChanges();
            CreateMenuItems();
            this.panelConfirmation.Visible = true;
        }
        #endregion


        #region methods

        //------------------------------------------------------------------------------
        protected void ibBack_Click(object sender, ButtonEventArgs e)
        {
            RemoveSessionParms();
            // RemoveSessionParms is overridden as empty, so the call removes nothing before the
            // redirect.
            Response.Redirect("~/Admin/AdminMainMenu.aspx");
        }

        //------------------------------------------------------------------------------
        public override void RemoveSessionParms()
        {
        }
        #endregion


        #region Helper Classes

        //------------------------------------------------------------------------------
        public class MenuItem
        {
            /// <summary>
            /// The menu type name followed by the member name, which PersistChanges splits apart
            /// again using the type name's length.
            /// </summary>
            public string Key { get; set; }
            public string DisplayName { get; set; }
            /// <summary>
            /// The sort position, taken from a saved record or from the running counter in the row
            /// builder.
            /// </summary>
            public int Index { get; set; }
            public Guid? CustomMenuItemv7Id { get; set; }
            public string SubMenuPath { get; set; }
            /// <summary>
            /// Is true only for enum-member rows; submenu and custom item rows are built with
            /// false.
            /// </summary>
            public bool EnabledValueCanBeChanged { get; set; }
            public bool Enabled { get; set; }
        }
        #endregion
    }
}
