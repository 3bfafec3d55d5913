/*
 * Runs an admin page that lets each user menu be reordered and have its entries switched on or
 * off, per menu type and per submenu path. On the first request a dropdown is filled with every
 * menu type, plus one entry for each submenu path found in that type's custom menu items. The
 * selected entry is bound to a repeater as a single ordered list. The list is built from the
 * enum's default entries, submenu links and custom items, with saved UserMenuItem settings applied
 * to them. Apply reads the repeater's hidden fields back into UserMenuItem records and saves them,
 * and Reset deletes every saved record for the selected type. The dropdown value ("TypeName" or
 * "TypeName/Sub/Path") is the state that all handlers share.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using System.Linq;
using Dravobex.ContentCentral.WebUI.Admin;
using Dravobex.ContentCentral.WebUI.Search;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.AdminPermission;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    public partial class AdminUserMenus : AdminBasePage
    {
        #region Nested data types
        /// <summary>
        /// One row bound to the repeater; the page's hidden fields and checkbox carry these values
        /// back for PersistChanges.
        /// </summary>
        public class MenuItem
        {
            /// <summary>
            /// Menu type name followed by the enum member name, e.g. "UserMenuFileType" + member
            /// name; PersistChanges strips the type-name prefix to recover the member.
            /// </summary>
            public string Key { get; set; }
            public string DisplayName { get; set; }
            /// <summary>
            /// Sort position; either a saved index or the next number from a running counter when
            /// nothing is saved.
            /// </summary>
            public int Index { get; set; }
            /// <summary>
            /// Set only for custom menu items, and used to match their saved setting.
            /// </summary>
            public Guid? CustomMenuItemId { get; set; }
            /// <summary>
            /// Set only for submenu rows: the path relative to the menu type, without a leading
            /// slash, e.g. "A/B".
            /// </summary>
            public string SubMenuPath { get; set; }
            /// <summary>
            /// True only for default enum entries; submenu and custom rows get false.
            /// </summary>
            public bool EnabledValueCanBeChanged { get; set; }
            public bool Enabled { get; set; }
        }
        #endregion
        #region Automatic event handlers
        /// <summary>
        /// Builds the dropdown and the first repeater contents only on the initial request; on
        /// postbacks the existing controls are left for the event handlers to rebuild.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            // The permission type is assigned ahead of base.OnInit, so any base-page logic that
            // runs during init already has it.
            this.PagePermissionType = PermissionType.UserMenus;

            base.OnInit(e);

            if(!IsPostBack)
            {
                //-- Populate dropdown list
                PopulateMenuDropDown();

                //-- Create child repeater items
                CreateMenuItems();
            }
        }

        /// <summary>
        /// Adds the seven menu types in a fixed order; the first item added becomes the default
        /// selection that CreateMenuItems binds on the first request.
        /// </summary>
        private void PopulateMenuDropDown()
        {
            ListItem[] tempListItems = CreateListItemsForUserMenuType( typeof(UserMenuFileType), LocalizedResources.SR_UserMenuFile );
            this.ddl_Menu.Items.AddRange( tempListItems );

            tempListItems = CreateListItemsForUserMenuType( typeof(UserMenuEditType), LocalizedResources.SR_UserMenuEdit );
            this.ddl_Menu.Items.AddRange( tempListItems );

            tempListItems = CreateListItemsForUserMenuType( typeof(UserMenuModifyType), LocalizedResources.SR_UserMenuModify );
            this.ddl_Menu.Items.AddRange( tempListItems );

            tempListItems = CreateListItemsForUserMenuType( typeof(UserMenuViewType), LocalizedResources.SR_UserMenuView );
            this.ddl_Menu.Items.AddRange( tempListItems );
            
            tempListItems = CreateListItemsForUserMenuType( typeof(UserMenuPdfStreamingType), LocalizedResources.SR_UserMenuPdfStreaming );
            this.ddl_Menu.Items.AddRange( tempListItems );
            
            tempListItems = CreateListItemsForUserMenuType( typeof(UserMenuApprovalQueueType), LocalizedResources.SR_UserMenuApprovalQueue );
            this.ddl_Menu.Items.AddRange( tempListItems );

            tempListItems = CreateListItemsForUserMenuType( typeof(UserMenuWorkQueueType), LocalizedResources.SR_UserMenuWorkQueue );
            this.ddl_Menu.Items.AddRange( tempListItems );
        }

        /// <summary>
        /// Returns the top-level item for the type, followed by one item per distinct submenu
        /// prefix taken from its custom menu items. Each value takes the form "TypeName/prefix",
        /// which GetTypeStringAndOptionalSubMenuPathFromListValue later splits at the first slash.
        /// </summary>
        private ListItem[] CreateListItemsForUserMenuType( Type userMenuType, string menuTitle )
        {
            Dictionary<int, List<string>> subMenuNamesByLevel;
            ListItem[] menuListItems = new ListItem[1];
            ListItem mainMenuItem = new ListItem( menuTitle, userMenuType.Name );

            menuListItems[0] = mainMenuItem;

            // Add submenu items (if applicable)
            CustomMenuItemCollection cmiColl = new CustomMenuItemCollection();

            // Only custom items that have a submenu path contribute; if none load, the array holds
            // just the main item.
            if( cmiColl.LoadByParentMenuAndHasSubMenuPath( userMenuType.Name ) )
            {
                // Names already listed, keyed by depth (1-based). Duplicates are detected by name
                // at a given depth, not by full path.
                subMenuNamesByLevel = new Dictionary<int,List<string>>();

                foreach( string subMenuPath in cmiColl.Select( cmi => cmi.SubMenuPath ).ToList() )
                {
                    string currentSubMenuPath = string.Empty;
                    int level = 0;

                    // Walks the path one segment at a time, building a cumulative prefix with a
                    // leading slash. For paths "A/B" then "A/C": "/A" and "/A/B" are added, then
                    // "/A" is skipped (A seen at level 1) and "/A/C" is added.
                    subMenuPath.Split( '/' ).ToList().ForEach( x =>
                    {
                        // The leading "/" joins the type name to the path in the list value, e.g.
                        // "UserMenuFileType/A/B".
                        currentSubMenuPath = currentSubMenuPath + "/" + x;

                        if( !subMenuNamesByLevel.ContainsKey( ++level ) )
                        {
                            subMenuNamesByLevel.Add( level, new List<string>() );
                        }

                        if( !subMenuNamesByLevel[level].Contains( x ) )
                        {
                            // Grows the array by one slot per new entry, keeping entries in
                            // discovery order.
                            Array.Resize( ref menuListItems, menuListItems.Length + 1 );
                            menuListItems[menuListItems.Length - 1] = new ListItem( menuTitle + currentSubMenuPath, userMenuType.Name + currentSubMenuPath );
                        }

                        // Names are recorded even when already present, so the list can hold
                        // repeats; only membership matters.
                        subMenuNamesByLevel[level].Add( x );
                    });
                }
            }

            return menuListItems;
        }

        /// <summary>
        /// Binds the repeater from the current dropdown value; a value without a slash means the
        /// top level, so a null submenu path is passed.
        /// </summary>
        private void CreateMenuItems()
        {
            string[] tempSplitValue = GetTypeStringAndOptionalSubMenuPathFromListValue( this.ddl_Menu.SelectedValue );
            
            MenuItemRepeater.DataSource = GetMenuItemsByTypeStringAndOptionalSubMenuPath( tempSplitValue[0], tempSplitValue.Length > 1 ? tempSplitValue[1] : null );
            MenuItemRepeater.DataBind();
        }

        /// <summary>
        /// Builds the rows in three passes: default enum entries (top level only), submenu links
        /// one level below the current path, then custom items at the current path. Saved settings
        /// supply Index where found; otherwise a shared counter numbers rows in pass order. The
        /// result is sorted by Index. Returns null when the type name does not resolve.
        /// </summary>
        private List<MenuItem> GetMenuItemsByTypeStringAndOptionalSubMenuPath( string userMenuTypeString, string optionalSubMenuPath )
        {
            Type userMenuType = GetBusinessObjectsTypeFromTypeNameString( userMenuTypeString );
            
            if( userMenuType == null )
            {
                return null;
            }
            
            // Get any custom settings
            UserMenuItemCollection umiColl = new UserMenuItemCollection();
            
            // Saved settings for the whole type, including submenu and custom entries at every
            // path; each pass below filters them.
            umiColl.LoadByUserMenuTypeInDisplayOrder( userMenuType );
            
            // Create menu items
            List<MenuItem> menuItemsList = new List<MenuItem>();
            int currMenuNum = 0;

            #region First add default items for current menu type
            // Default enum entries appear only on the top-level view, never inside a submenu.
            if( string.IsNullOrEmpty( optionalSubMenuPath ) )
            {
                foreach( System.Enum enumItem in Enum.GetValues( userMenuType ) )
                {
                    // The placeholder members are compared by name with UserMenuFileType's
                    // members, so a member with either name is skipped in every menu enum.
                    if( enumItem.ToString() == UserMenuFileType.CustomMenuItem.ToString() || enumItem.ToString() == UserMenuFileType.SubMenuItem.ToString() )
                    {
                        continue;
                    }

                    MenuItem menuItem = new MenuItem { 
                        Key = userMenuType.Name + enumItem.ToString(),
                        EnabledValueCanBeChanged = true
                    };

                    // Chooses the localization routine matching the enum's own type; a type with
                    // no case leaves DisplayName null.
                    new TypeSwitch()
                        .Case<UserMenuFileType>( x => menuItem.DisplayName = enumItem.ToLocalizedString<UserMenuFileType>() )
                        .Case<UserMenuEditType>( x => menuItem.DisplayName = enumItem.ToLocalizedString<UserMenuEditType>() )
                        .Case<UserMenuModifyType>( x => menuItem.DisplayName = enumItem.ToLocalizedString<UserMenuModifyType>() )
                        .Case<UserMenuModifyAppendType>( x => menuItem.DisplayName = enumItem.ToLocalizedString<UserMenuModifyAppendType>() )
                        .Case<UserMenuModifyReplaceType>( x => menuItem.DisplayName = enumItem.ToLocalizedString<UserMenuModifyReplaceType>() )
                        .Case<UserMenuViewType>( x => menuItem.DisplayName = enumItem.ToLocalizedString<UserMenuViewType>() )
                        .Case<UserMenuPdfStreamingType>( x => menuItem.DisplayName = enumItem.ToLocalizedString<UserMenuPdfStreamingType>() )
                        .Case<UserMenuApprovalQueueType>( x => menuItem.DisplayName = enumItem.ToLocalizedString<UserMenuApprovalQueueType>() )
                        .Case<UserMenuWorkQueueType>( x => menuItem.DisplayName = enumItem.ToLocalizedString<UserMenuWorkQueueType>() )
                        .Switch( enumItem );

                    // Default entries are matched to saved settings by member name alone.
                    UserMenuItem umi = umiColl.Where( item => item.UserMenuItemType == enumItem.ToString() ).FirstOrDefault();

                    if( umi != null )
                    {
                        menuItem.Index = umi.Index.Value;
                        // A saved setting with no Enabled value counts as enabled.
                        menuItem.Enabled = umi.Enabled.GetValueOrDefault( true );
                    }
                    else
                    {
                        // The counter is shared by all three passes, so unsaved rows keep their
                        // pass order after sorting.
                        menuItem.Index = currMenuNum++;
                        menuItem.Enabled = true;
                    }

                    menuItemsList.Add( menuItem );
                }
            }
            #endregion first add default items for current menu type

            #region Next Add submenu items (if applicable)
            // A second load, this time of items with a submenu path, to derive the submenu links
            // shown at this level.
            CustomMenuItemCollection cmiColl = new CustomMenuItemCollection();

            if( cmiColl.LoadByParentMenuAndHasSubMenuPath( userMenuType.Name ) )
            {
                string subMenuItemKey = UserMenuFileType.SubMenuItem.ToString();
                List<string> subMenuNamesAlreadyAdded = new List<string>();

                foreach( CustomMenuItem cmi in cmiColl )
                {
                    // Depth of the currently selected path; 0 at the top level.
                    int optionalSubMenuPathDepth = 0;
                    string[] optionalSubMenuPathDepthArray = null;

                    if( !string.IsNullOrEmpty( optionalSubMenuPath ) )
                    {
                        optionalSubMenuPathDepthArray = optionalSubMenuPath.Split( '/' );
                        optionalSubMenuPathDepth = optionalSubMenuPathDepthArray.Length;
                    }

                    int subMenuPathDepth = 0;
                    string[] subMenuPathDepthArray = null;

                    if( !string.IsNullOrEmpty( cmi.SubMenuPath ) )
                    {
                        subMenuPathDepthArray = cmi.SubMenuPath.Split( '/' );
                        subMenuPathDepth = subMenuPathDepthArray.Length;
                    }

                    // Only items nested deeper than the current path can produce a child submenu
                    // link.
                    if( subMenuPathDepth > optionalSubMenuPathDepth )
                    {
                        if( string.IsNullOrEmpty( optionalSubMenuPath ) || cmi.SubMenuPath.StartsWith( optionalSubMenuPath ) )
                        {
                            // Picks the segment just below the current depth. With current path
                            // "A" (depth 1) and item path "A/B/C", this gives "B" and the path
                            // "A/B"; at the top level it gives "A" and, after TrimStart, "A".
                            string currSubMenuName = subMenuPathDepthArray[optionalSubMenuPathDepth];
                            string currSubMenuPath = (optionalSubMenuPath + "/" + currSubMenuName).TrimStart( '/' );

                            // Each child name is listed once, even when several custom items share
                            // it.
                            if( !subMenuNamesAlreadyAdded.Contains( currSubMenuName ) )
                            {
                                subMenuNamesAlreadyAdded.Add( currSubMenuName );

                                // Submenu rows share the SubMenuItem key and are told apart by
                                // SubMenuPath; their enabled flag cannot be edited and is always
                                // shown as true.
                                MenuItem menuItem = new MenuItem {
                                    DisplayName = (base.GetLocalResourceObject( "SR_SubmenuColon" ).ToString()) + " " + currSubMenuName,
                                    Key = userMenuType.Name + subMenuItemKey,
                                    SubMenuPath = currSubMenuPath,
                                    EnabledValueCanBeChanged = false
                                };

                                // A saved submenu setting must match both the placeholder member
                                // name and the exact path.
                                UserMenuItem umi = umiColl.Where( item => item.UserMenuItemType == subMenuItemKey &&
                                    item.SubMenuPath == currSubMenuPath
                                ).FirstOrDefault();

                                if( umi != null )
                                {
                                    menuItem.Index = umi.Index.Value;
                                    menuItem.Enabled = true;
                                }
                                else
                                {
                                    menuItem.Index = currMenuNum++;
                                    menuItem.Enabled = true;
                                }

                                menuItemsList.Add( menuItem );
                            }
                        }
                    }
                }
            }
            #endregion second add submenu items (if applicable)

            #region Finally add custom menu items (if applicable)
            // A third load, of the custom items that live at exactly the current path (the top
            // level when the path is null).
            cmiColl = new CustomMenuItemCollection();

            if( cmiColl.LoadByParentMenuAndOptionalSubMenuPath( userMenuType.Name, optionalSubMenuPath ) )
            {
                string customMenuItemKey = UserMenuFileType.CustomMenuItem.ToString();

                foreach( CustomMenuItem cmi in cmiColl )
                {
                    // A custom item's enabled state comes from the item itself, not from the saved
                    // setting; only its position comes from the setting.
                    MenuItem menuItem = new MenuItem {
                        Key = userMenuType.Name + customMenuItemKey,
                        CustomMenuItemId = cmi.Id.Value,
                        DisplayName = cmi.Title,
                        Enabled = cmi.Enabled.Value,
                        EnabledValueCanBeChanged = false
                    };

                    // Saved custom settings are matched by the custom item's Id.
                    UserMenuItem umi = umiColl.Where( item => (item.UserMenuItemType == customMenuItemKey) &&
                        (item.CustomMenuItemId != null && item.CustomMenuItemId.Value == cmi.Id.Value)
                    ).FirstOrDefault();

                    if( umi != null )
                    {
                        menuItem.Index = umi.Index.Value;
                    }
                    else
                    {
                        menuItem.Index = currMenuNum++;
                    }

                    menuItemsList.Add( menuItem );
                }
            }
            #endregion finally add custom menu items (if applicable)

            // Sorts by Index; LINQ's OrderBy is stable, so rows with equal indexes keep the order
            // they were added in.
            return menuItemsList.OrderBy( item => item.Index ).ToList();
        }

        /// <summary>
        /// Resolves an enum name in the business-objects assembly; Type.GetType with this overload
        /// returns null rather than throwing when the type is not found, which the callers check.
        /// </summary>
        private Type GetBusinessObjectsTypeFromTypeNameString( string typeString )
        {
            return Type.GetType( "Dravobex.ContentCentral.BusinessObjects." + typeString + ", Dravobex.ContentCentral.BusinessObjects" );
        }

        /// <summary>
        /// Splits on the first slash only, so "TypeName/A/B" becomes ["TypeName", "A/B"] and a
        /// plain type name stays a single element.
        /// </summary>
        private string[] GetTypeStringAndOptionalSubMenuPathFromListValue( string listValue )
        {
            return listValue.Split( new char[] { '/' }, 2 );
        }

        /// <summary>
        /// Writes the repeater's posted values back to saved settings for the selected type,
        /// updating matched records and adding new ones. Nothing is saved unless every row could be
        /// read.
        /// </summary>
        private void PersistChanges()
        {
            // Retrieve current user menu items and exit if not found
            Type userMenuType = GetBusinessObjectsTypeFromTypeNameString( GetTypeStringAndOptionalSubMenuPathFromListValue( this.ddl_Menu.SelectedValue )[0] );

            if( userMenuType == null )
            {
                return;
            }

            UserMenuItemCollection umiColl = new UserMenuItemCollection();

            // Loads all saved settings for the type, whatever the submenu path, so rows at any
            // level can find their existing record.
            umiColl.LoadByUserMenuTypeInDisplayOrder( userMenuType );

            // Get form field values
            bool allFormFieldsRetrieved = true;

            foreach( Control control in this.MenuItemRepeater.Controls )
            {
                HtmlInputHidden menuItemKey = (HtmlInputHidden)control.FindControl( "menuItemKey" );
                HtmlInputHidden menuItemCustomMenuItemId = (HtmlInputHidden)control.FindControl( "menuItemCustomMenuItemId" );
                HtmlInputHidden menuItemSubMenuPath = (HtmlInputHidden)control.FindControl( "menuItemSubMenuPath" );
                HtmlInputHidden menuItemIndex = (HtmlInputHidden)control.FindControl( "menuItemIndex" );
                CheckBox menuItemEnabled = (CheckBox)control.FindControl( "menuItemEnabled" );

                // A row without its key or index field stops the loop, and the save below is then
                // skipped.
                if( menuItemKey == null || menuItemIndex == null )
                {
                    allFormFieldsRetrieved = false;
                    break;
                }

                // Removes the type-name prefix that the key was built with, leaving the enum
                // member name.
                string userMenuItemTypeName = menuItemKey.Value.Remove( 0, userMenuType.Name.Length );

                object userMenuItemType = Enum.Parse( userMenuType, userMenuItemTypeName );

                // Enum.Parse also accepts numeric text; the round-trip check rejects any key whose
                // text is not exactly a member name.
                if( userMenuItemType.ToString() != userMenuItemTypeName )
                {
                    allFormFieldsRetrieved = false;
                    break;
                }
                
                // Retrieve optional fields for subfiles and custom menu items
                Guid? customMenuItemId = null;

                if( !string.IsNullOrEmpty( menuItemCustomMenuItemId.Value ) )
                {
                    customMenuItemId = new Guid( menuItemCustomMenuItemId.Value );
                }

                string subMenuPath = null;

                if( !string.IsNullOrEmpty( menuItemSubMenuPath.Value ) )
                {
                    subMenuPath = menuItemSubMenuPath.Value;
                }

                // Create or modify user menu item
                UserMenuItem umi = umiColl.Where( u => (u.UserMenuItemType == userMenuItemTypeName) &&
                    (u.CustomMenuItemId == customMenuItemId) && (u.SubMenuPath == subMenuPath)
                ).FirstOrDefault();

                if( umi == null )
                {
                    umi = umiColl.AddNew();
                }

                umi.UserMenuType = userMenuType.Name;
                umi.UserMenuItemType = userMenuItemTypeName;
                umi.CustomMenuItemId = customMenuItemId;
                umi.SubMenuPath = subMenuPath;
                // The posted index comes from the repeater's hidden field and must parse as an
                // integer.
                umi.Index = Int32.Parse( menuItemIndex.Value );
                umi.Enabled = Convert.ToBoolean( menuItemEnabled.Checked );
            }
                    
            // Only update records if all form fields retrieved to protect against data corruption
            if( allFormFieldsRetrieved )
            {
                // All changes are written in one Save call, after every row has been read.
                umiColl.Save();
            }
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Rebuilds the rows for the newly selected entry and clears any earlier confirmation.
        /// </summary>
        protected void ddl_Menu_SelectedIndexChanged( object sender, EventArgs e )
        {
            // Hide any confirmation message
            this.panelConfirmation.Visible = false;

            // Create menu items based on selected menu
            CreateMenuItems();

            // Show reset link if selected menu is not a SubFile
            this.linkbutton_Reset.Visible = GetTypeStringAndOptionalSubMenuPathFromListValue( this.ddl_Menu.SelectedValue ).Length == 1;
        }

        /// <summary>
        /// Deletes every saved setting for the selected type, including those under submenu paths,
        /// then rebinds so defaults and counter order reappear.
        /// </summary>
        protected void linkbutton_Reset_Click( object sender, EventArgs e )
        {
            // Retrieve current user menu items and exit if not found
            Type userMenuType = GetBusinessObjectsTypeFromTypeNameString( GetTypeStringAndOptionalSubMenuPathFromListValue( this.ddl_Menu.SelectedValue )[0] );

            if( userMenuType == null )
            {
                return;
            }

            // Mark all user menu items as deleted
            UserMenuItemCollection umiColl = new UserMenuItemCollection();

            // Deletion runs only when the load reports success.
            if( umiColl.LoadByUserMenuTypeInDisplayOrder( userMenuType ) )
            {
                umiColl.MarkAllAsDeleted();
                umiColl.Save();
            }

            // Recreate menu items so child repeater resets
            CreateMenuItems();
        }

        /// <summary>
        /// Saves, then rebinds so the rows show the saved order and indexes before the confirmation
        /// is shown.
        /// </summary>
        protected void ibApply_Click( object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e )
        {
            // Persist user menu settings
            PersistChanges();

            // Recreate menu items so child repeater rebuilds
            CreateMenuItems();

            // Show confirmation
            this.panelConfirmation.Visible = true;
        } 

        /// <summary>
        /// Clears page session values (none are kept here) and returns to the admin main menu.
        /// </summary>
        protected void ibBack_Click( object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e )
        {
            this.RemoveSessionParms();
            Response.Redirect( "~/Classic/Admin/AdminMainMenu.aspx" );
        }
        #endregion
        /// <summary>
        /// Left empty: this page keeps no session parameters to clear.
        /// </summary>
        public override void RemoveSessionParms()
        {
        }

    }
}
