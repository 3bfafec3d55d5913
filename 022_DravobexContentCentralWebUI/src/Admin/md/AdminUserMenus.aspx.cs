/*
 * Lets an administrator reorder, enable and disable the entries of six action-drawer menus and of
 * their nested submenus, and saves the result as user menu rows. The drop-down values encode a
 * menu type name, optionally followed by a slash and a submenu path. CreateMenuItems splits the
 * selected value and merges three sources into one list ordered by Index: the menu type's enum
 * members, submenu entries derived from custom item paths, and the custom items themselves. Saved
 * user menu rows override the default order and enabled state. Apply writes the sortable list back
 * and then rebuilds it, while Reset deletes every saved row for the type and rebuilds the
 * defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI.WebControls; // Required for ListItem

using EntitySpaces.Interfaces;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Controls;
using Dravobex.ContentCentral.WebUI.Model.Utility;

using Infragistics.WebUI.WebDataInput; // Required for Button Control

namespace Dravobex.ContentCentral.WebUI.Admin.md
{
    public partial class AdminUserMenus : AdminBasePage
    {
        protected override void OnInit(EventArgs e)
        {
            // Assigned before base.OnInit runs, so the value is already set during the base
            // class's own initialization.
            this.PagePermissionType = AdminPermission.PermissionType.UserMenus;

            base.OnInit(e);

            // Only the first request fills the drop-down. Calling AddRange on every postback would
            // add each entry again.
            if (!this.IsPostBack)
            {
                this.PopulateMenuDropDown();
                this.CreateMenuItems();
            }
        }

        /// <summary>
        /// Each menu type adds one top-level entry and then its submenu entries, so the drop-down
        /// groups every submenu right after its parent menu.
        /// </summary>
        private void PopulateMenuDropDown()
        {
            #region MenuPage ListItems

            var listItemsForUserMenuType = CreateListItemsForUserMenuType(typeof(ActionDrawerActionSendAndRouteType), Properties.Resources.ActionDrawerActionSendAndRouteType);
            this.ddl_Menu.Items.AddRange(listItemsForUserMenuType);

            listItemsForUserMenuType = CreateListItemsForUserMenuType(typeof(ActionDrawerActionFolderBrowserType), Properties.Resources.ActionDrawerActionFolderBrowserType);
            this.ddl_Menu.Items.AddRange(listItemsForUserMenuType);

            listItemsForUserMenuType = CreateListItemsForUserMenuType(typeof(ActionDrawerActionMakeChangesType), Properties.Resources.ActionDrawerActionMakeChangesType);
            this.ddl_Menu.Items.AddRange(listItemsForUserMenuType);

            listItemsForUserMenuType = CreateListItemsForUserMenuType(typeof(ActionDrawerActionDoMoreType), Properties.Resources.ActionDrawerActionDoMoreType);
            this.ddl_Menu.Items.AddRange(listItemsForUserMenuType);

            listItemsForUserMenuType = CreateListItemsForUserMenuType(typeof(ActionDrawerActionApprovalQueueType), Properties.Resources.ActionDrawerActionApprovalQueueType);
            this.ddl_Menu.Items.AddRange(listItemsForUserMenuType);

            listItemsForUserMenuType = CreateListItemsForUserMenuType(typeof(ActionDrawerActionWorkQueueType), Properties.Resources.ActionDrawerActionWorkQueueType);
            this.ddl_Menu.Items.AddRange(listItemsForUserMenuType);

            #endregion MenuPage ListItems
        }

        /// <summary>
        /// Returns the menu's own entry (value is the type name) plus one entry for each distinct
        /// submenu path prefix. For example, paths "Tools/Export" and "Tools/Import" give the
        /// values Type, Type/Tools, Type/Tools/Export and Type/Tools/Import.
        /// </summary>
        private ListItem[] CreateListItemsForUserMenuType(Type userMenuType, string menuTitle)
        {
            ListItem[] listItems = new ListItem[1];
            ListItem listItem = new ListItem(menuTitle, userMenuType.Name);
            listItems[0] = listItem;

            CustomMenuItemv7Collection cmiCollection = new CustomMenuItemv7Collection();
            // When no custom item of this menu has a submenu path, the array keeps just the single
            // top-level entry.
            if (cmiCollection.LoadByParentMenuAndHasSubMenuPath(userMenuType.Name))
            {
                Dictionary<int, List<string>> subMenuNamesByLevel = new Dictionary<int, List<string>>();

                var subMenuPaths = cmiCollection.Select((cmi) =>
                {
                    return cmi.SubMenuPath;
                }).ToList();

                foreach (string subMenuPath in subMenuPaths)
                {
                    string currentSubMenuPath = string.Empty;
                    int level = 0;

                    // currentSubMenuPath builds a leading-slash prefix one segment at a time
                    // ("/Tools", then "/Tools/Export"), and level counts the segments.
                    subMenuPath.Split('/').ToList().ForEach((pathPart) =>
                    {
                        level++;
                        currentSubMenuPath += "/" + pathPart;

                        if (!subMenuNamesByLevel.ContainsKey(level))
                        {
                            subMenuNamesByLevel.Add(level, new List<string>());
                        }

                        // Prefixes already seen at this depth are skipped, so a shared parent such
                        // as "/Tools" is listed only once. The array grows by one slot for each
                        // new prefix.
                        if (!subMenuNamesByLevel[level].Contains(currentSubMenuPath))
                        {
                            Array.Resize(ref listItems, listItems.Length + 1);
                            listItems[listItems.Length - 1] = new ListItem(menuTitle + currentSubMenuPath, userMenuType.Name + currentSubMenuPath);
                        }

                        subMenuNamesByLevel[level].Add(currentSubMenuPath);
                    });
                }
            }

            return listItems;
        }

        private void CreateMenuItems()
        {
            // Splitting at the first slash only means "Type/Tools/Export" gives the type name and
            // "Tools/Export", with no leading slash. A top-level value gives a single element.
            string[] typeAndSubMenu = GetTypeStringAndOptionalSubMenuPathFromListValue(this.ddl_Menu.SelectedValue);
            string optionalSubMenuPath = typeAndSubMenu.Length > 1 ? typeAndSubMenu[1] : null;
            this.wucSortableList.ListDataSource = GetMenuItemsByTypeStringAndOptionalSubMenuPath(typeAndSubMenu[0], optionalSubMenuPath);
        }

        /// <summary>
        /// Returns null when the type name does not resolve. Otherwise it returns the built-in,
        /// submenu and custom entries, sorted by Index.
        /// </summary>
        private List<SortableListPresenter.ListItem> GetMenuItemsByTypeStringAndOptionalSubMenuPath(string userMenuTypeString, string optionalSubMenuPath)
        {
            Type userMenuType = GetBusinessObjectsTypeFromTypeNameString(userMenuTypeString);
            if (userMenuType == null)
            {
                return null;
            }

            UserMenuItemv7Collection umiCollection = new UserMenuItemv7Collection();
            umiCollection.LoadByUserMenuTypeInDisplayOrder(userMenuType);

            List<SortableListPresenter.ListItem> menuItems = new List<SortableListPresenter.ListItem>();
            // Supplies the Index for entries that have no saved row, counting up from 0 in the
            // order entries are created. These values can equal saved indexes.
            int defaultItemIncrement = 0;

            // Create regular menu items.
            if (string.IsNullOrEmpty(optionalSubMenuPath))
            {
                // Built-in enum items are only listed at the top level. SubMenuItem and
                // CustomMenuItem are left out, because the custom value stands for the submenu
                // and custom rows added below.
                foreach (Enum enumItem in Enum.GetValues(userMenuType))
                {
                    // The two excluded names are compared as strings, so any menu type whose
                    // members use those names leaves them out too.
                    if (enumItem.ToString() != ActionDrawerActionSendAndRouteType.SubMenuItem.ToString() &&
                        enumItem.ToString() != ActionDrawerActionSendAndRouteType.CustomMenuItem.ToString())
                    {
                        SortableListPresenter.ListItem menuItem = new SortableListPresenter.ListItem()
                        {
                            Key = userMenuType.Name + enumItem.ToString(),
                            EnabledValueCanBeChanged = true,
                        };

                        // Every case sets the same localized description, and the switch picks the
                        // case by the enum value's runtime type.
                        new TypeSwitch()
                            .Case<ActionDrawerActionSendAndRouteType>(x => { menuItem.DisplayName = enumItem.GetLocalizedDescription(); })
                            .Case<ActionDrawerActionFolderBrowserType>(x => { menuItem.DisplayName = enumItem.GetLocalizedDescription(); })
                            .Case<ActionDrawerActionMakeChangesType>(x => { menuItem.DisplayName = enumItem.GetLocalizedDescription(); })
                            .Case<ActionDrawerActionDoMoreType>(x => { menuItem.DisplayName = enumItem.GetLocalizedDescription(); })
                            .Case<ActionDrawerActionApprovalQueueType>(x => { menuItem.DisplayName = enumItem.GetLocalizedDescription(); })
                            .Case<ActionDrawerActionWorkQueueType>(x => { menuItem.DisplayName = enumItem.GetLocalizedDescription(); })
                            .Switch(enumItem);

                        // Built-in entries match their saved row by member name only. A missing
                        // Enabled value counts as enabled.
                        var umi_MenuItem = umiCollection.Where(item => item.UserMenuItemType == enumItem.ToString()).FirstOrDefault();
                        if (umi_MenuItem != null)
                        {
                            menuItem.Index = umi_MenuItem.Index.Value;
                            menuItem.Enabled = umi_MenuItem.Enabled ?? true;
                        }
                        else
                        {
                            menuItem.Index = defaultItemIncrement++;
                            menuItem.Enabled = true;
                        }

                        menuItems.Add(menuItem);
                    }
                }
            }

            // Create submenus for use in nested menu paths
            CustomMenuItemv7Collection cmiCollection = new CustomMenuItemv7Collection();
            // Submenu entries are produced only for the next path level below the current
            // selection, so each submenu shows its direct child submenus.
            if (cmiCollection.LoadByParentMenuAndHasSubMenuPath(userMenuType.Name))
            {
                string subMenuItemKey = ActionDrawerActionSendAndRouteType.SubMenuItem.ToString();
                List<string> menusAlreadyAdded = new List<string>();

                foreach (CustomMenuItemv7 cmi in cmiCollection)
                {
                    // Depth of the current selection: 0 at the top level, 1 for "Tools", 2 for
                    // "Tools/Export".
                    int subMenuItemPathLevel = 0;
                    string[] optionalSubMenuPathParts = new string[] { };
                    if (!string.IsNullOrEmpty(optionalSubMenuPath))
                    {
                        optionalSubMenuPathParts = optionalSubMenuPath.Split('/');
                        subMenuItemPathLevel = optionalSubMenuPathParts.Length;
                    }

                    int subMenuPathLevel = 0;
                    string[] cmiSubMenuPathParts = new string[] { };
                    if (!string.IsNullOrEmpty(cmi.SubMenuPath))
                    {
                        cmiSubMenuPathParts = cmi.SubMenuPath.Split('/');
                        subMenuPathLevel = cmiSubMenuPathParts.Length;
                    }

                    // Only custom items nested deeper than the current selection can contribute a
                    // child submenu.
                    if (subMenuPathLevel > subMenuItemPathLevel)
                    {
                        if (string.IsNullOrEmpty(optionalSubMenuPath) || cmi.SubMenuPath.StartsWith(optionalSubMenuPath))
                        {
                            // Picks the segment just below the current level. Example: at "Tools",
                            // item path "Tools/Export" gives "Export" and subMenuPath
                            // "Tools/Export". At the top level it gives "Tools", and TrimStart
                            // removes the leading slash.
                            string pathPart = cmiSubMenuPathParts[subMenuItemPathLevel];
                            string subMenuPath = (optionalSubMenuPath + "/" + pathPart).TrimStart('/');

                            // Several custom items under the same child submenu must produce only
                            // one submenu entry.
                            if (!menusAlreadyAdded.Contains(pathPart))
                            {
                                menusAlreadyAdded.Add(pathPart);

                                SortableListPresenter.ListItem menuItem = new SortableListPresenter.ListItem()
                                {
                                    DisplayName = base.GetLocalResourceObject("SR_SubmenuColon").ToString() + " " + pathPart,
                                    Key = userMenuType.Name + subMenuItemKey,
                                    SubMenuPath = subMenuPath,
                                    EnabledValueCanBeChanged = false,
                                };

                                // Submenu rows are matched by the SubMenuItem key together with
                                // the full path. Their enabled state is always shown as true and
                                // cannot be changed here.
                                var umi_MenuItem = umiCollection.Where(item => item.UserMenuItemType == subMenuItemKey && item.SubMenuPath == subMenuPath).FirstOrDefault();
                                if (umi_MenuItem != null)
                                {
                                    menuItem.Index = umi_MenuItem.Index.Value;
                                    menuItem.Enabled = true;
                                }
                                else
                                {
                                    menuItem.Index = defaultItemIncrement++;
                                    menuItem.Enabled = true;
                                }

                                menuItems.Add(menuItem);
                            }
                        }
                    }
                }
            }

            // Create custom menu items
            cmiCollection = new CustomMenuItemv7Collection();
            // Custom items are loaded for this exact level, so only items whose path equals the
            // selection (or the top level) appear as rows.
            if (cmiCollection.LoadByParentMenuAndOptionalSubMenuPath(userMenuType.Name, optionalSubMenuPath))
            {
                string customMenuItemKey = ActionDrawerActionSendAndRouteType.CustomMenuItem.ToString();

                foreach (CustomMenuItemv7 cmi in cmiCollection)
                {
                    // The enabled state comes from the custom item itself, not from a saved user
                    // menu row, and it cannot be toggled in this list.
                    SortableListPresenter.ListItem ci = new SortableListPresenter.ListItem()
                    {
                        Key = userMenuType.Name + customMenuItemKey,
                        CustomListItemId = cmi.Id.Value,
                        DisplayName = cmi.Title,
                        Enabled = cmi.Enabled.Value,
                        EnabledValueCanBeChanged = false,
                    };

                    var umi_MenuItem = umiCollection
                        .Where(item => item.UserMenuItemType == customMenuItemKey && item.CustomMenuItemv7Id == cmi.Id.Value)
                        .FirstOrDefault();

                    if (umi_MenuItem != null)
                    {
                        ci.Index = umi_MenuItem.Index.Value;
                    }
                    else
                    {
                        ci.Index = defaultItemIncrement++;
                    }

                    menuItems.Add(ci);
                }
            }

            // Entries with the same Index keep their creation order, because OrderBy is a stable
            // sort.
            return menuItems.OrderBy(item => item.Index).ToList();
        }

        private Type GetBusinessObjectsTypeFromTypeNameString(string typeString)
        {
            // Only types in the BusinessObjects assembly and namespace can resolve. An unknown
            // name returns null, and callers stop at that point.
            Type t = Type.GetType("Dravobex.ContentCentral.BusinessObjects." + typeString + ", Dravobex.ContentCentral.BusinessObjects");
            return t;
        }

        private string[] GetTypeStringAndOptionalSubMenuPathFromListValue(string listValue)
        {
            return listValue.Split(new char[] { '/' }, 2);
        }

        /// <summary>
        /// Upserts one user menu row per list entry and saves them together. If any key fails the
        /// enum round-trip check, nothing is saved.
        /// </summary>
        private void PersistChanges()
        {
            string[] typeAndSubMenu = GetTypeStringAndOptionalSubMenuPathFromListValue(this.ddl_Menu.SelectedValue);
            Type userMenuType = GetBusinessObjectsTypeFromTypeNameString(typeAndSubMenu[0]);
            if (userMenuType == null)
            {
                return;
            }

            UserMenuItemv7Collection umiCollection = new UserMenuItemv7Collection();
            umiCollection.LoadByUserMenuTypeInDisplayOrder(userMenuType);

            bool enumIdsAreValid = true;
            // OrderedListItems carry the Index and Enabled values as the user arranged them.
            SortableListPresenter.ListItem[] orderedListItems = this.wucSortableList.OrderedListItems;

            // Loop through the user's updated menu items. Update the UserMenuItem_v7 table with details from the menu items
            foreach (SortableListPresenter.ListItem menuItem in orderedListItems)
            {
                // Keys are built as the menu type name followed by the enum member name, so
                // stripping the type name's length leaves the member name. Submenu and custom rows
                // carry SubMenuItem or CustomMenuItem here, and Enum.Parse throws if that name is not a
                // member of the selected menu type.
                string userMenuItemTypeName = menuItem.Key.Remove(0, userMenuType.Name.Length);
                var enumMenuItem = Enum.Parse(userMenuType, userMenuItemTypeName);

                // make sure the ID string was really an enum
                if (enumMenuItem.ToString() != userMenuItemTypeName)
                {
                    // A name that parses but prints back differently, such as a numeric string
                    // mapping to a defined member, stops the whole save.
                    enumIdsAreValid = false;
                    break;
                }

                // A row is identified by item type, custom item id and submenu path, so each
                // submenu and custom entry gets its own row.
                UserMenuItemv7 umi_MenuItem = umiCollection
                    .Where(u =>
                        u.UserMenuItemType == userMenuItemTypeName
                        && u.CustomMenuItemv7Id == menuItem.CustomListItemId
                        && u.SubMenuPath == menuItem.SubMenuPath)
                    .FirstOrDefault();
                if (umi_MenuItem == null)
                {
                    // New rows are only added to the collection here. They are written when Save
                    // runs after the loop.
                    umi_MenuItem = umiCollection.AddNew();
                }

                umi_MenuItem.UserMenuType = userMenuType.Name;
                umi_MenuItem.UserMenuItemType = userMenuItemTypeName;
                umi_MenuItem.CustomMenuItemv7Id = menuItem.CustomListItemId;
                umi_MenuItem.SubMenuPath = menuItem.SubMenuPath;
                umi_MenuItem.Index = menuItem.Index;
                umi_MenuItem.Enabled = menuItem.Enabled;
            }

            if (enumIdsAreValid)
            {
                umiCollection.Save();
            }
        }

        /// <summary>
        /// The confirmation panel is hidden so that an earlier Apply message does not carry over to
        /// another menu.
        /// </summary>
        protected void ddl_Menu_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.panelConfirmation.Visible = false;
            this.CreateMenuItems();
            // Reset is offered only for a top-level menu, that is, a value with no submenu path.
            this.linkbutton_Reset.Visible = this.GetTypeStringAndOptionalSubMenuPathFromListValue(this.ddl_Menu.SelectedValue).Length == 1;
        }

        /// <summary>
        /// Deletes every saved row for the menu type, including rows for its submenus. The rebuilt
        /// list then falls back to enum order and default indexes.
        /// </summary>
        protected void linkbutton_Reset_Click(object sender, EventArgs e)
        {
            string[] typeAndSubMenu = GetTypeStringAndOptionalSubMenuPathFromListValue(this.ddl_Menu.SelectedValue);
            Type userMenuType = GetBusinessObjectsTypeFromTypeNameString(typeAndSubMenu[0]);
            if (userMenuType == null)
            {
                return;
            }

            UserMenuItemv7Collection umiCollection = new UserMenuItemv7Collection();
            // Nothing is deleted or saved when no rows exist for this type.
            bool hasItemInCollection = umiCollection.LoadByUserMenuTypeInDisplayOrder(userMenuType);
            if (hasItemInCollection)
            {
                umiCollection.MarkAllAsDeleted();
                umiCollection.Save();
            }

            /// This re-creates a fresh list of default menu items
            this.CreateMenuItems();
        }

        /// <summary>
        /// Persisting first means the rebuilt list reads back the indexes that were just saved.
        /// </summary>
        protected void ibApply_Click(object sender, ButtonEventArgs e)
        {
            /// This applies the new positions of the menu items to the existing databased user menu items
            this.PersistChanges();

            /// This re-creates a fresh list of the default menu items in their current positions based on the database values
            this.CreateMenuItems();

            /// This shows the "Updated" panel
            this.panelConfirmation.Visible = true;
        }

        protected void ibBack_Click(object sender, ButtonEventArgs e)
        {
            RemoveSessionParms();
            Response.Redirect("~/Admin/AdminMainMenu.aspx");
        }

        /// <summary>
        /// Left empty, so ibBack_Click clears no session values before redirecting.
        /// </summary>
        public override void RemoveSessionParms()
        {
        }
    }
}
