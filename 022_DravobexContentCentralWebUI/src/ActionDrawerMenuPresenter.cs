/*
 * Builds the per-user action drawer menu for a page and answers the drawer's ajax requests for
 * custom menu items. On a normal request the constructor reorders each customizable root group's
 * stock controls according to the stored user menu records. It also adds configured custom items
 * and collapsible nested sub-menu groups, hides the Print item when no print documents are
 * allowed, and then hides what a guest may not use. Sub-menu groups are found or created by IDs
 * derived from their slash-separated path, so items sharing a path land in the same group. On an
 * ajax request no menu is built; Ajax_GetContent reads the posted custom item, gathers the current
 * item or selected cards, and returns script that opens a URL in a popup or reports whether an
 * external run started.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;


using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Controls;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Controls.ActionDrawerMenu;

using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;

using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX;

using ActionDrawerMenuGroup = Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ActionDrawerMenuGroup;
using ActionDrawerMenuItem = Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ActionDrawerMenuItem;
using ActionDrawerMenuHeader = Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ActionDrawerMenuHeader;
using ActionDrawerMenuItemContainer = Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ActionDrawerMenuItemContainer;

namespace Dravobex.ContentCentral.WebUI
{
    using Resources = Dravobex.ContentCentral.WebUI.Properties.Resources;
    /// <summary>
    /// Works only through ActionDrawerMenuView_I: it reads the stock root groups and their default
    /// item lists, and it hands back each group's final order through SetMenuGroupControlOrder.
    /// </summary>
    public class ActionDrawerMenuPresenter : LocalUserControlMaterialDesignPresenter
    {
        #region "constructors, destructors, instance-level variables"

        public ActionDrawerMenuPresenter(ActionDrawerMenuView_I view,
            NameValueCollection formData = null, bool isAjax = false)
            :
            base(view, formData, isAjax)
        {
			_localView = view;

            // Ajax requests skip menu building entirely, because they are served by
            // Ajax_GetContent instead.
            if (!isAjax)
            {
                LoadUserActions();
                // The guest pass runs after LoadUserActions and only ever sets Visible to false,
                // so whatever it hides stays hidden.
                HideRelevantMenusIfGuest();
            }
        }

        #endregion

        #region "methods"

        /// <summary>
        /// Groups with no ActionDrawerActionEnumType are stock headers or dividers and are left as
        /// they are; every other group is rebuilt by CustomizeMenuGroupItems.
        /// </summary>
        private void LoadUserActions()
        {
            LocalActionDrawerMenuGroup[] rootMenuGroups = _localView.DefaultRootMenuGroups;
            foreach (LocalActionDrawerMenuGroup lam in rootMenuGroups)
            {
                if (lam.ActionDrawerActionEnumType != null)
                {// pick out the customizable items; let standard headers and standard dividers go through as is
                    CustomizeMenuGroupItems(lam, lam.ActionDrawerActionEnumType);
                }
            }

            // The lookup still finds the stock Print control after reordering, because
            // CustomizeMenuGroupItems works on a copy and leaves DefaultMenuItemOrder intact; only
            // the first matching item is hidden.
            if (new PrintSettings().MaxPrintDocuments == 0)
            {// hide the Send and Route action's PrintMerge item if max print documents is set to 0
                LocalActionDrawerMenuGroup lam = rootMenuGroups.Where(mg => mg.ActionDrawerActionEnumType == typeof(ActionDrawerActionSendAndRouteType)).FirstOrDefault();
                if (lam != null)
                {
                    var localMenuItems = _localView.DefaultMenuItemOrder[lam];
                    foreach (ILocalActionDrawerMenuChildControl localmenuitem in localMenuItems)
                    {
                        if ((ActionDrawerActionSendAndRouteType)localmenuitem.ActionDrawerActionEnumValue == ActionDrawerActionSendAndRouteType.Print)
                        {
                            localmenuitem.Visible = false;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds one group's order into parentMenuItems, a ControlCollection owned by a
        /// throwaway control that only holds the new order. Enabled records come first in display
        /// order, then custom items nested in sub-menus, then stock items the records never named,
        /// then enabled custom items registered for this group's enum name. The result goes to
        /// SetMenuGroupControlOrder.
        /// </summary>
        private void CustomizeMenuGroupItems(LocalActionDrawerMenuGroup parentGroup, Type enumType)
        {
            Control tempCtrl = new Control();
            ControlCollection parentMenuItems = new ControlCollection(tempCtrl);
            // parentMenuControlItems is a lazy cast over parentMenuItems, so when it is enumerated
            // at the end it sees every control added along the way.
            IEnumerable<Control> parentMenuControlItems = parentMenuItems.Cast<Control>();

            // don't allow the menu group to clear itself out, copy items into new list so _localView.DefaultMenuItemOrder doesn't get modified
            List<ILocalActionDrawerMenuChildControl> defaultChildControls = new List<ILocalActionDrawerMenuChildControl>(_localView.DefaultMenuItemOrder[parentGroup]);

            UserMenuItemv7Collection umiCollection = new UserMenuItemv7Collection();
            // When no records load, both passes are skipped and the group keeps its stock order,
            // followed by any enabled registered custom items.
            if (umiCollection.LoadByUserMenuTypeInDisplayOrder(enumType))
            {// only process menugroups that have user menuitem records
                // get locally generating enum
                try
                {
                    foreach (UserMenuItemv7 umi in umiCollection)
                    {
                        // Enum.Parse throws for a record name that is not a member of enumType.
                        // The catch below then ends both passes, keeps whatever was already
                        // placed, and the leftover stock items are still appended afterwards.
                        Enum enumItemType = (Enum)Enum.Parse(enumType, umi.UserMenuItemType);
                        // Removing the control from the copy means a disabled item is neither
                        // placed here nor appended with the leftovers.
                        if (!umi.Enabled.Value)
                        {
                            // remove the default item, we're not using it! This is a stock row from the master page
                            ILocalActionDrawerMenuChildControl actionItem = defaultChildControls.FirstOrDefault(x => enumItemType.Equals(x.ActionDrawerActionEnumValue));
                            if (actionItem != null)
                            {
                                defaultChildControls.Remove(actionItem);
                            }
                        }
                        else if (enumItemType.ToString().EndsWith(SubMenuItemTypeString))
                        {
                            // handle top-level sub menus sent in umiCollection
                            List<string> currentSubMenuNamesInOrder = umi.SubMenuPath.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                            // Only top-level sub-menus (one segment, e.g. "Tools") start a build
                            // here; deeper levels are reached through BuildSubMenuLevel's own
                            // recursion.
                            if (currentSubMenuNamesInOrder.Count <= 1)
                            {// should never be completely empty, as this is an actual sub menu item type
                                BuildSubMenuLevel(umiCollection, currentSubMenuNamesInOrder, parentMenuItems);
                            }
                        }
                        else if (enumItemType.ToString().EndsWith(CustomMenuItemTypeString) && string.IsNullOrEmpty(umi.UpToCustomMenuItemv7ByCustomMenuItemv7Id.SubMenuPath))
                        {
                            // only create the menu item here if on the top-level
                            CreateCustomMenuItemAndAddToMenuItems(umi.UpToCustomMenuItemv7ByCustomMenuItemv7Id, parentMenuItems);
                        }
                        else
                        {
                            // Any other enabled record names a stock item. It is moved from the
                            // copy to this record's position, so display order wins over stock
                            // order; a name with no matching stock control is ignored.
                            ILocalActionDrawerMenuChildControl actionItem = defaultChildControls.FirstOrDefault(x => enumItemType.Equals(x.ActionDrawerActionEnumValue));
                            if (actionItem != null)
                            {
                                defaultChildControls.Remove(actionItem);// this will become a duplicate
                                parentMenuItems.Add((Control)actionItem);
                            }
                        }
                    }

                    // Second pass: custom items that sit inside a sub-menu are created only after
                    // all top-level entries exist, so they follow the top-level items and reuse
                    // groups already built above by matching ID.
                    foreach (UserMenuItemv7 umi in umiCollection)
                    {
                        if (umi.Enabled.Value)
                        {
                            var enumItemTypeObject = Enum.Parse(enumType, umi.UserMenuItemType);
                            if (enumItemTypeObject.ToString().EndsWith(CustomMenuItemTypeString) && !string.IsNullOrEmpty(umi.UpToCustomMenuItemv7ByCustomMenuItemv7Id.SubMenuPath))
                            {
                                CreateCustomMenuItemAndAddToMenuItems(umi.UpToCustomMenuItemv7ByCustomMenuItemv7Id, parentMenuItems);
                            }
                        }
                    }
                }
                catch { }
            }

            // Stock items no record mentioned keep their stock relative order and go after
            // everything placed from the records.
            while (defaultChildControls.Count >= 1)
            {// handle the rest 
                ILocalActionDrawerMenuChildControl menuItemObj = defaultChildControls[0];
				defaultChildControls.RemoveAt(0);
                parentMenuItems.Add((Control)menuItemObj);
			}

            CustomMenuItemv7Collection cmiCollection = new CustomMenuItemv7Collection();
            // A custom item already added by the record passes is skipped by the ID check in
            // CreateCustomMenuItemAndAddToMenuItems, so it appears once.
            cmiCollection.LoadEnabledByParentMenu(enumType.Name); // names without sub menus!
            foreach (CustomMenuItemv7 cmi in cmiCollection)
            {
                CreateCustomMenuItemAndAddToMenuItems(cmi, parentMenuItems);
            }

            // set the menugroup order
            _localView.SetMenuGroupControlOrder(parentGroup, parentMenuControlItems.Cast<MaterialDesignUserControl>().ToArray());
        }

        /// <summary>
        /// Builds an assembly-qualified name in the BusinessObjects assembly, e.g. "Document" gives
        /// "Dravobex.ContentCentral.BusinessObjects.Document,
        /// Dravobex.ContentCentral.BusinessObjects"; Type.GetType returns null when no such type
        /// exists.
        /// </summary>
        private Type GetBusinessObjectsTypeFromTypeNameString(string typeString)
        {
            return Type.GetType("Dravobex.ContentCentral.BusinessObjects." + typeString + ", Dravobex.ContentCentral.BusinessObjects");
        }

        /// <summary>
        /// Finds or creates the group for currentSubMenuNamesInOrder in menuItems, then recurses
        /// for each record whose path lies under it. The ID joins each name with spaces removed, so
        /// ["Tools", "My Stuff"] gives "customSubMenu_Tools_MyStuff", the same ID
        /// CreateCustomMenuItemAndAddToMenuItems builds for that path. The header shows only the
        /// last name, "My Stuff".
        /// </summary>
        private void BuildSubMenuLevel(IEnumerable<UserMenuItemv7> umiCollection, List<string> currentSubMenuNamesInOrder, ControlCollection menuItems)
        {// safe to pass copy here; values aren't updated going back up the stack
            // generate the next key to find
            string newKey = "customSubMenu";
            foreach(var x in currentSubMenuNamesInOrder)
            {
                newKey = newKey + "_" + x.Replace(" ", "");
            }

            // find the last-level menu item
            var subMenuGroup = menuItems.Cast<Control>().FirstOrDefault(x => x.ID == newKey);

            // Looking up before creating keeps one group per path even when several records share
            // that path.
            if (subMenuGroup == null)
            {// create group
				string menuNameStringId = currentSubMenuNamesInOrder[currentSubMenuNamesInOrder.Count - 1];

                subMenuGroup = CreateMenuGroup(newKey, menuNameStringId);

                menuItems.Add(subMenuGroup);
            }

            // copy all previous matches and subtract method signature above in the array
			string currentSubMenuPathPrefix = string.Empty;
            // The prefix ends with a slash, e.g. "Tools/" for ["Tools"], so a record under
            // "Toolset" does not count as lying under "Tools".
            currentSubMenuNamesInOrder.ForEach(x => currentSubMenuPathPrefix = currentSubMenuPathPrefix + x + @"/");
			IEnumerable<UserMenuItemv7> subMenues = umiCollection.Where(umi => umi.SubMenuPath != null && umi.SubMenuPath.StartsWith(currentSubMenuPathPrefix));
            foreach (UserMenuItemv7 umi in subMenues)
            {
                // grab the list of sub menu names
                string[] subMenuPath = umi.SubMenuPath.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                // Only records at most one level deeper recurse from here. From ["Tools"],
                // "Tools/My Stuff" recurses, while "Tools/My Stuff/Old" is reached later from the
                // "My Stuff" level, where its three segments pass the check.
                List<string> subMenuNamesInOrder = subMenuPath.ToList();

                // if this belongs here, hand it off to the next level for processing
                if (subMenuNamesInOrder.Count <= 1 + currentSubMenuNamesInOrder.Count)
                {
                    var subMenuItemsChild = subMenuGroup.Controls[1].Controls;
                    BuildSubMenuLevel(umiCollection, subMenuNamesInOrder, subMenuItemsChild);
                }
            }
        }

        /// <summary>
        /// Walks the item's SubMenuPath one segment at a time, building the same cumulative ID as
        /// BuildSubMenuLevel, and finds or creates each group before descending into its item
        /// container. The item goes into the deepest container reached: "Tools/My Stuff" visits
        /// customSubMenu_Tools, then customSubMenu_Tools_MyStuff. An empty path leaves the item in
        /// menuItems itself.
        /// </summary>
        private void CreateCustomMenuItemAndAddToMenuItems(CustomMenuItemv7 cmi, ControlCollection menuItems)
        {
            IEnumerable<Control> menuItemsForQuerying = menuItems.Cast<Control>();

            // create (if needed) the necessary submenu items
            string key = "customSubMenu";
			cmi.SubMenuPath.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries).ToList().ForEach(x => {
                key = key + "_" + x.Replace(" ", "");

                ActionDrawerMenuGroup subMenuGroup = (ActionDrawerMenuGroup)menuItemsForQuerying.FirstOrDefault(y => y.ID == key);
				if (subMenuGroup == null)
				{// create group

					subMenuGroup = CreateMenuGroup(key, x);

					menuItems.Add(subMenuGroup);
				}

				// Reassigning the captured menuItems and menuItemsForQuerying makes the next
				// segment, and the final add below, work one level deeper.
				menuItems = GetMenuGroupItemContainer(subMenuGroup).GetItemContainerControl().Controls;
                menuItemsForQuerying = menuItems.Cast<Control>();
			});

            // create our menu item
			ActionDrawerMenuItem customMenuItem = CreateCustomMenuItem(cmi.Id.Value);
			if (customMenuItem != null) // don't add it to the collection if it's null (probably disabled in the DB)
            {
				// make sure we don't have a duplicate id
                if (menuItemsForQuerying.FirstOrDefault(x => x.ID == customMenuItem.ID) == null)
				{
					// Custom items are matched by their "custom" plus GUID ID, so adding the same
					// item a second time to one container is skipped.
					menuItems.Add(customMenuItem);
				}
            }
        }

        /// <summary>
        /// Returns null when the record cannot be loaded or is disabled. The control ID is "custom"
        /// followed by the GUID as 32 hex digits without hyphens (format "N"), and the same 32
        /// digits are passed to the client click handler.
        /// </summary>
        protected ActionDrawerMenuItem CreateCustomMenuItem(Guid customMenuItemId)
        {
            CustomMenuItemv7 cmi = new CustomMenuItemv7();

            if (cmi.LoadByPrimaryKey(customMenuItemId))
            {
                if (cmi.Enabled.Value)
                {
                    var cmiId = cmi.Id.Value.ToString("N");
                    var newId = "custom" + cmiId;

                    string clickScript = null;
                    bool clientIsMultiCapable = true;
                    // Only LaunchURL and ExternalApplicationRun get a click script; any other type
                    // yields an item with no client click handler.
                    switch (cmi.ItemTypeEnum)
                    {
                        case CustomMenuItemv7.ItemType.LaunchURL:
                            clientIsMultiCapable = false;// can't "multi-select" a bunch of html pages, there's no facility for it
                            // The script calls actiondrawer_customMenuItemHandler with the type
                            // name, e.g. 'LaunchURL', and the 32-digit id.
                            clickScript = "actiondrawer_customMenuItemHandler('" + cmi.ItemTypeEnum.ToString() + "', '" + cmiId + "');";
                            break;
                        case CustomMenuItemv7.ItemType.ExternalApplicationRun:
                            clientIsMultiCapable = false;
                            clickScript = "actiondrawer_customMenuItemHandler('" + cmi.ItemTypeEnum.ToString() + "', '" + cmiId + "');";
                            break;
                        default:
                            break;
                    }

                    // building a new custom menu item
                    var customItem = LoadAscxControl<ActionDrawerMenuItem>();

                    customItem.ID = newId;
                    customItem.ItemText = cmi.Title;
                    customItem.ItemImage = @"~/images/md/icons/action_blank.png";
                    // IsNotMultiCapable receives clientIsMultiCapable unchanged: false for the two
                    // launch types, true for any other type.
                    customItem.IsNotMultiCapable = clientIsMultiCapable;

                    if (!string.IsNullOrEmpty(clickScript))
                    {// only resolve the client item if we have script for it
                        customItem.ClientEvents_OnClick = clickScript;
                    }
                    return customItem;
                }
            }

            return null;
        }

        /// <summary>
        /// Builds a collapsed sub-menu group. The sub-header carrying the title is added first and
        /// the item container second, so the container sits at index 1, which
        /// GetMenuGroupItemContainer depends on.
        /// </summary>
        private static ActionDrawerMenuGroup CreateMenuGroup(string newKey, string menuTitle)
        {
            var subMenuGroup = LoadAscxControl<ActionDrawerMenuGroup>();
            subMenuGroup.ID = newKey;

            var subMenuHeader = LoadAscxControl<ActionDrawerMenuHeader>();
            subMenuHeader.IsSubHeader = true;
            subMenuHeader.ItemText = menuTitle;

            var subMenuItemContainer = LoadAscxControl<ActionDrawerMenuItemContainer>();
            subMenuItemContainer.IsCollapsed = true;// start the container in a rightly-collapsed position

            var subMenuItemsControl = subMenuGroup.GetMenuGroupItemsControl();
            subMenuItemsControl.Controls.Add(subMenuHeader);
            subMenuItemsControl.Controls.Add(subMenuItemContainer);

            return subMenuGroup;
        }

        /// <summary>
        /// Precondition: the group was built by CreateMenuGroup, so index 1 is the item container;
        /// for any other layout the cast throws InvalidCastException.
        /// </summary>
        private static ActionDrawerMenuItemContainer GetMenuGroupItemContainer(ActionDrawerMenuGroup menuGroup)
        {
            return (ActionDrawerMenuItemContainer)menuGroup.GetMenuGroupItemsControl().Controls[1];
        }

        /// <summary>
        /// Page.LoadControl(Type, object[]) creates the control from its type with a null parameter
        /// list; the new Page serves only as the loader.
        /// </summary>
        private static T LoadAscxControl<T>() where T : System.Web.UI.Control
        {
            return (T)(new System.Web.UI.Page()).LoadControl(typeof(T), null);
        }

        /// <summary>
        /// Answers a custom-item click. It returns null when actiondrawer_customMenuId is missing
        /// or not a GUID, when the item is not found, or when it is disabled or of another type;
        /// otherwise it returns script built from the item's type and the documents in scope.
        /// </summary>
        private string HandleCustomMenuItemAjaxRequest()
        {
            Guid customMenuItemId;
            if (_formData["actiondrawer_customMenuId"] == null || !Guid.TryParse(_formData["actiondrawer_customMenuId"], out customMenuItemId))
            {
                return null;
            }

            // get the custom menu item
            CustomMenuItemv7 cmi = new CustomMenuItemv7();
            if (cmi.LoadByPrimaryKey(customMenuItemId))
            {
                if (cmi.Enabled.Value)
                {// it may be disabled by the time we get here
                    List<DocInfo> docInfoList = new List<DocInfo>();

                    HttpSessionState session = _localView.GetSessionState();

                    string returnItem;
                    // A view with a ContentItemId is a single-item page and contributes that one
                    // item; otherwise the selected cards supply the items, and with neither the
                    // list stays empty.
                    if (_localView.ContentItemId.HasValue)
                    {// fall to this portion if it's a view/edit page
                        Guid contentItemId = _localView.ContentItemId.Value;
                        string viewedContentItemPostBackKey = ContentItemHelper._objectKeyPrefix + contentItemId.ToString("N");

                        // When the form carries no document ID under the prefixed key, the
                        // helper's lookup supplies one. It is written into a copy of the form
                        // values, so the collection passed in stays unchanged while
                        // AddContentItemToDocInfoList below still sees the ID.
                        if (_formData[viewedContentItemPostBackKey] == null)
                        {
                            Guid? approvedDocumentId = ContentItemHelper.GetDocumentIdForContentItem(contentItemId, _formData, session, _localView.ContentLocation);

                            if (approvedDocumentId != null)
                            {
                                _formData = new NameValueCollection(_formData);
                                _formData[viewedContentItemPostBackKey] = approvedDocumentId.Value.ToString("N");
                            }
                        }

                        ContentItemHelper.AddContentItemToDocInfoList(contentItemId, ref docInfoList, _localView.ContentLocation, _formData);
                    }
                    else
                    {
                        var cardIds = GetSelectedCardIds();
                        if (cardIds != null && cardIds.Count() > 0)
                        {// fall to this portion if it's a folder view page
                            Guid? primaryDocumentId = null;// will be the first one we encounter in the list loop below

                            // Each card is mapped to its content item GUID and added in the order
                            // GetSelectedCardIds returns them, so docInfoList[0] comes from the
                            // first card.
                            foreach (var cardId in cardIds)
                            {
                                var actionItemGuid = GetActionItemGuidFromCardId(cardId);
                                if (primaryDocumentId == null)
                                {// save this off, going in backwards (documents will be alphabetical) it will just be the last one selected alphabetically
                                    primaryDocumentId = actionItemGuid;
                                }

                                ContentItemHelper.AddContentItemToDocInfoList(actionItemGuid, ref docInfoList, _localView.ContentLocation, _formData);
                            }
                        }
                    }

                    returnItem = null;
                    switch (cmi.ItemTypeEnum)
                    {
                        case CustomMenuItemv7.ItemType.LaunchURL:
                            // Window features start at 800 by 500 with every feature on. An option
                            // present as false text switches its feature to "no", while height and
                            // width are copied as text; bool.Parse throws on anything but true or
                            // false text, in any case.
                            var cmiOptions = cmi.GetOptionsFromXmlKeyValuePairs();

                            // built their defaults
                            string cmiWindowHeight = "500";
                            string cmiWindowWidth = "800";
                            string cmiDirectories = "yes";
                            string cmiLocation = "yes";
                            string cmiMenubar = "yes";
                            string cmiResizable = "yes";
                            string cmiScrollbars = "yes";
                            string cmiStatus = "yes";
                            string cmiToolbar = "yes";

                            // attempt to unpack what we know about the settings
                            if (cmiOptions.ContainsKey("idLaunchHeight"))
                            {
                                cmiWindowHeight = cmiOptions["idLaunchHeight"];
                            }
                            if (cmiOptions.ContainsKey("idLaunchWidth"))
                            {
                                cmiWindowWidth = cmiOptions["idLaunchWidth"];
                            }
                            if (cmiOptions.ContainsKey("idLaunchDirectories") && !bool.Parse(cmiOptions["idLaunchDirectories"]))
                            {
                                cmiDirectories = "no";
                            }
                            if (cmiOptions.ContainsKey("idLaunchLocation") && !bool.Parse(cmiOptions["idLaunchLocation"]))
                            {
                                cmiLocation = "no";
                            }
                            if (cmiOptions.ContainsKey("idLaunchMenubar") && !bool.Parse(cmiOptions["idLaunchMenubar"]))
                            {
                                cmiMenubar = "no";
                            }
                            if (cmiOptions.ContainsKey("idLaunchResizable") && !bool.Parse(cmiOptions["idLaunchResizable"]))
                            {
                                cmiResizable = "no";
                            }
                            if (cmiOptions.ContainsKey("idLaunchScrollbars") && !bool.Parse(cmiOptions["idLaunchScrollbars"]))
                            {
                                cmiScrollbars = "no";
                            }
                            if (cmiOptions.ContainsKey("idLaunchStatus") && !bool.Parse(cmiOptions["idLaunchStatus"]))
                            {
                                cmiStatus = "no";
                            }
                            if (cmiOptions.ContainsKey("idLaunchToolbar") && !bool.Parse(cmiOptions["idLaunchToolbar"]))
                            {
                                cmiToolbar = "no";
                            }

                            // With no options set, the feature string is
                            // "height=500,width=800,directories=yes,location=yes,menubar=yes,resizable=yes,scrollbars=yes,status=yes,toolbar=yes".
                            // The URL is JavaScript-string encoded before it is quoted, and the
                            // fixed window name 'customMenuItem' makes later launches reuse the
                            // same popup. An empty URL, which GetURL returns when nothing loads,
                            // shows the cannot-launch message instead.
                            returnItem = @"
                                    var url = '" + HttpUtility.JavaScriptStringEncode(GetURL(cmi.Id.Value, docInfoList)) + @"';
			                        if (url && url.length > 0) {
				                        var newwindow = window.open(url,'customMenuItem',";
                            returnItem = returnItem + string.Format(@"'height={0},width={1},directories={2},location={3},menubar={4},resizable={5},scrollbars={6},status={7},toolbar={8}');", cmiWindowHeight, cmiWindowWidth, cmiDirectories, cmiLocation, cmiMenubar, cmiResizable, cmiScrollbars, cmiStatus, cmiToolbar);
                            returnItem = returnItem + @"    if (window.focus && newwindow) { newwindow.focus() }
			                        }
			                        else {
				                        " + Dravobex.ASPNET.Controls.MaterialDesign.Components.Core.Ajax_GetShowExceptionMessageBoxScriptContent(Resources.actiondrawermenu_CustomMenuItem_CannotLaunchWebpage, string.Empty) + @"
			                        };";
                            // The assembled JavaScript is returned as a script element string.
                            returnItem = Dravobex.ASPNET.Controls.MaterialDesign.Utility.HtmlHelper.GetScriptElementAsString(returnItem);
                            break;
                        case CustomMenuItemv7.ItemType.ExternalApplicationRun:
                            // The reply is a success or an error message box script, chosen only
                            // by ExternalApplicationRun's boolean.
                            if (ExternalApplicationRun(cmi.Id.Value, docInfoList))
                            {
                                returnItem = Dravobex.ASPNET.Controls.MaterialDesign.Components.Core.Ajax_GetShowInfoMessageBoxScript(Resources.md_MessageBox_Title_Success, Resources.actiondrawermenu_CustomMenuItem_ProcessLaunchedSuccessfully);
                            }
                            else
                            {
                                returnItem = Dravobex.ASPNET.Controls.MaterialDesign.Components.Core.Ajax_GetShowExceptionMessageBoxScript(Resources.actiondrawermenu_CustomMenuItem_ProblemLaunchingProcess, string.Empty);
                            }
                            break;
                        default:
                            break;
                    }

                    return returnItem;
                }
            }

            return null;
        }

        /// <summary>
        /// Uses only the first entry: a document ID entry loads a Document, a post-scan entry loads
        /// a PostScanDocument, and the item's own GetURL builds the address from it. A failed load
        /// or any other entry type gives an empty string.
        /// </summary>
        private string GetURL(Guid customMenuItemId, List<DocInfo> docInfoList)
        {
            CustomMenuItemv7 cmi = new CustomMenuItemv7();
            if (cmi.LoadByPrimaryKey(customMenuItemId))
            {
                if (docInfoList[0] is DocIdDocInfo)
                {
                    DocIdDocInfo ddInfo = (DocIdDocInfo)docInfoList[0];
                    Document document = new Document();
                    if (document.LoadByPrimaryKey(ddInfo.DocId))
                    {
                        return cmi.GetURL(document);
                    }
                }
                else if (docInfoList[0] is PostScanDocInfo)
                {
                    PostScanDocInfo psdInfo = (PostScanDocInfo)docInfoList[0];
                    PostScanDocument psd = new PostScanDocument();
                    if (psd.LoadByPrimaryKey(psdInfo.PostScanId))
                    {
                        return cmi.GetURL(psd);
                    }
                }
            }
            return "";
        }

        private bool ExternalApplicationRun(Guid customMenuItemId, List<DocInfo> docInfoList)
        {
            // One group GUID is created per call and passed to every run, so all documents
            // launched by one click share it.
            Guid executableGroupId = Guid.NewGuid();

            CustomMenuItemv7 cmi = new CustomMenuItemv7();
            // The first entry's type decides which loop runs, and every entry is then read as that
            // type. True is returned once the loop finishes, even if some documents fail to load;
            // false only when the item is not found or the first entry is neither kind.
            if (cmi.LoadByPrimaryKey(customMenuItemId))
            {
                if (docInfoList[0] is DocIdDocInfo)
                {
                    foreach (DocIdDocInfo ddInfo in docInfoList)
                    {
                        Document document = new Document();
                        if (document.LoadByPrimaryKey(ddInfo.DocId))
                        {
                            cmi.ExternalApplicationRun(document, _currentUser, executableGroupId);
                        }
                    }
                    return true;
                }
                else if (docInfoList[0] is PostScanDocInfo)
                {
                    foreach (PostScanDocInfo psdInfo in docInfoList)
                    {
                        PostScanDocument psd = new PostScanDocument();
                        if (psd.LoadByPrimaryKey(psdInfo.PostScanId))
                        {
                            cmi.ExternalApplicationRun(psd, _currentUser, executableGroupId);
                        }
                    }
                    return true;
                }
            }

            return false;
        }

        private void HideRelevantMenusIfGuest()
        {
            if (!_currentUser.IsGuest)
            {// only bother if the user is a guest
                return;
            }

            LocalActionDrawerMenuGroup[] rootMenuGroups = _localView.DefaultRootMenuGroups;

            // Each customizable root group whose enum type is absent from this dictionary is
            // hidden entirely; an allowed group stays visible but keeps only its listed values,
            // here just WebView in the Send and Route group.
            Dictionary<Type, Enum[]> allowableEnumValues = new Dictionary<Type, Enum[]>() {
                { typeof(ActionDrawerActionSendAndRouteType), new Enum[] {ActionDrawerActionSendAndRouteType.WebView}}
            };

            foreach (LocalActionDrawerMenuGroup lam in rootMenuGroups)
            {
                if (lam.ActionDrawerActionEnumType != null)
                {// pick out the customizable items; let standard headers and standard dividers go through as is
                    if (allowableEnumValues.ContainsKey(lam.ActionDrawerActionEnumType))
                    {
                        HideMenuGroupItemIfNotInEnumArray(lam, allowableEnumValues[lam.ActionDrawerActionEnumType]);
                    }
                    else
                    {
                        lam.Visible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Hides each control in the group's DefaultMenuItemOrder whose enum value is not in the
        /// array. Enum[].Contains compares boxed values, so both enum type and value must match;
        /// controls outside DefaultMenuItemOrder are not touched.
        /// </summary>
        private void HideMenuGroupItemIfNotInEnumArray(LocalActionDrawerMenuGroup menuGroup, Enum[] allowableEnumValues)
        {
            var localMenuItems = _localView.DefaultMenuItemOrder[menuGroup];
            foreach (ILocalActionDrawerMenuChildControl localmenuitem in localMenuItems)
            {// only allow this possibility if it defined in the rights dictionary, otherwise, hide the entire menu group
                if (!allowableEnumValues.Contains(localmenuitem.ActionDrawerActionEnumValue))
                {
                    localmenuitem.Visible = false;
                }
            }
        }

        /// <summary>
        /// Both launch types go to the same handler, which then acts on the type stored with the
        /// item rather than the posted one. A missing, unparseable or other value returns null.
        /// </summary>
        public override string Ajax_GetContent(string targetTypeOptional)
        {
            CustomMenuItemv7.ItemType eventType;
            if (_formData["actiondrawer_customMenuEventType"] != null &&
                Enum.TryParse<CustomMenuItemv7.ItemType>(_formData["actiondrawer_customMenuEventType"], out eventType))
            {// parseable value, return data
                switch (eventType)
                {
                    case CustomMenuItemv7.ItemType.ExternalApplicationRun:
                    case CustomMenuItemv7.ItemType.LaunchURL:
                        return HandleCustomMenuItemAjaxRequest();
                    default:
                        break;
                }
            }

            return null;
        }

        #endregion

        #region "properties"

        /// <summary>
        /// Set once in the constructor; every method reaches the view through it.
        /// </summary>
        private ActionDrawerMenuView_I _localView { get; set; }

        /// <summary>
        /// Names of two Send and Route enum members. CustomizeMenuGroupItems matches record names
        /// against them with EndsWith, so in any group's enum a member ending with these strings is
        /// treated as a custom item or sub-menu.
        /// </summary>
        private static readonly string CustomMenuItemTypeString = ActionDrawerActionSendAndRouteType.CustomMenuItem.ToString();
        private static readonly string SubMenuItemTypeString = ActionDrawerActionSendAndRouteType.SubMenuItem.ToString();

        #endregion
    }
}
