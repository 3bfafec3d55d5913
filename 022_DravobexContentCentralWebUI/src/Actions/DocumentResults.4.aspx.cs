/*
 * Builds the menu entries for the document results page. User menu enum values become localized
 * titles. Submenu paths such as "A/B" become nested DataMenuItem nodes keyed "customSubMenu_A_B".
 * Each enabled custom menu item becomes a leaf node plus a JavaScript switch case appended to a
 * shared script string. BuildSubMenuLevel and CreateCustomMenuItemAndAddToMenuItems build keys the
 * same way, so each finds and reuses the submenu nodes the other created. The generated script
 * cases call server page methods through Anthem to fetch a URL or start an external application
 * for the selected rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Dravobex.ASPNET.Controls;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.NetExt;
using EntitySpaces.Interfaces;
using Infragistics.Web.UI.NavigationControls;
using O2S.Components.PDF4NET;
using O2S.Components.PDF4NET.PDFFile;
using Anthem;


using Brettle.Web.NeatUpload;

namespace Dravobex.ContentCentral.WebUI.Actions
{
    public partial class DocumentResults : SecurityBasePage
    {
        /// <summary>
        /// Returns the localized title for a value of one of the user menu enum types by matching
        /// its runtime type. The title starts empty and is returned empty when the matching
        /// conversion throws.
        /// </summary>
        private string GetMenuItemTitleFromEnumType(object enumType)
        {
            string menuItemTitle = String.Empty;
            try
            {
                new TypeSwitch()
                        .Case((UserMenuFileType x) => {menuItemTitle = ((UserMenuFileType)enumType).ToLocalizedString();})
                        .Case((UserMenuEditType x) => {menuItemTitle = ((UserMenuEditType)enumType).ToLocalizedString();})
                        .Case((UserMenuModifyType x) => {menuItemTitle = ((UserMenuModifyType)enumType).ToLocalizedString();})
                        .Case((UserMenuModifyAppendType x) => {menuItemTitle = ((UserMenuModifyAppendType)enumType).ToLocalizedString();})
                        .Case((UserMenuModifyReplaceType x) => {menuItemTitle = ((UserMenuModifyReplaceType)enumType).ToLocalizedString();})
                        .Case((UserMenuViewType x) => {menuItemTitle = ((UserMenuViewType)enumType).ToLocalizedString();})
                        .Case((UserMenuPdfStreamingType x) => { menuItemTitle = ((UserMenuPdfStreamingType)enumType).ToLocalizedString(); })
                        .Case((UserMenuApprovalQueueType x) => { menuItemTitle = ((UserMenuApprovalQueueType)enumType).ToLocalizedString(); })
                        .Case((UserMenuWorkQueueType x) => { menuItemTitle = ((UserMenuWorkQueueType)enumType).ToLocalizedString(); })
                        .Switch(enumType);
            }
            catch
            {
                return String.Empty;
            }

            return menuItemTitle;
        }

        /// <summary>
        /// Resolves a business object type by its short name: "CustomMenuItem" becomes
        /// "Dravobex.ContentCentral.BusinessObjects.CustomMenuItem,
        /// Dravobex.ContentCentral.BusinessObjects". Type.GetType returns null when no such type is
        /// found.
        /// </summary>
        private Type GetBusinessObjectsTypeFromTypeNameString(string typeString)
        {
            return Type.GetType("Dravobex.ContentCentral.BusinessObjects."
                + typeString + ", Dravobex.ContentCentral.BusinessObjects");
        }

        /// <summary>
        /// Ensures a submenu node exists for the given path names, then recursively adds its child
        /// levels beneath it. The name list must be non-empty when the node is missing, because its
        /// last name becomes the node's title.
        /// </summary>
        private void BuildSubMenuLevel(
			IEnumerable<UserMenuItem> umiCollection,
			List<string> currentSubMenuNamesInOrder,
			DataMenuItemCollection menuItems)
        {
            // Joins the names with spaces removed, so ["My Tools", "Export"] gives
            // "customSubMenu_MyTools_Export", the same key CreateCustomMenuItemAndAddToMenuItems
            // builds for that path.
            string newKey = "customSubMenu";
            currentSubMenuNamesInOrder.ForEach(x => { newKey += "_" + x.Replace(" ", ""); });

            DataMenuItem subMenu = menuItems.FindDataMenuItemByKey(newKey);
            if (subMenu == null)
            {
                string menuItemTitle = currentSubMenuNamesInOrder[currentSubMenuNamesInOrder.Count - 1];
                subMenu = new DataMenuItem(menuItemTitle);
                subMenu.Key = newKey;

                menuItems.Add(subMenu);
            }

			// The trailing slash keeps a path like "A/BC" from matching the level ["A","B"], whose
			// prefix is "A/B/". Items with a null path never match.
			string currentSubMenuPathPrefix = String.Empty;
			currentSubMenuNamesInOrder.ForEach(x => { currentSubMenuPathPrefix += x + "/"; });
			IEnumerable<UserMenuItem> itemsWithThisPath = umiCollection
				.Where(umi => umi.SubMenuPath != null && umi.SubMenuPath.StartsWith(currentSubMenuPathPrefix));

            foreach (UserMenuItem umi in itemsWithThisPath)
			{
                List<string> subMenuNamesInOrder = umi.SubMenuPath.Split(
                    new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries).ToList();

                // Only build this submenu if it is at most 1 level deeper than the current sub menu
                if (subMenuNamesInOrder.Count <= (1 + currentSubMenuNamesInOrder.Count))
                {
					BuildSubMenuLevel(umiCollection, subMenuNamesInOrder, subMenu.Items);
                }
            }
        }

        /// <summary>
        /// Walks the item's submenu path, creating any missing levels, then adds the item's leaf
        /// node at the deepest level unless a node with the same key is already there. Script text
        /// produced by CreateCustomMenuItem accumulates in customMenuItemScript across calls.
        /// </summary>
        private void CreateCustomMenuItemAndAddToMenuItems(CustomMenuItem cmi, DataMenuItemCollection menuItems, ref string customMenuItemScript)
        {
            string key = "customSubMenu";
            cmi.SubMenuPath.Split(new char[] { '/' },
                StringSplitOptions.RemoveEmptyEntries).ToList().ForEach(x =>
            {
                key += "_" + x.Replace(" ", "");

                DataMenuItem subMenu = menuItems.FindDataMenuItemByKey(key);
                if (subMenu == null)
                {
                    subMenu = new DataMenuItem(x);
                    subMenu.Key = key;

                    menuItems.Add(subMenu);
                }

                // Reassigning the captured parameter moves the lookup down one level per path
                // segment. After the loop, menuItems is the deepest submenu's collection. An empty
                // path leaves it at the top level.
                menuItems = subMenu.Items;
            });
            DataMenuItem menuItem = CreateCustomMenuItem(cmi.Id.Value, ref customMenuItemScript);
            if (menuItem != null)
            {
                DataMenuItem existingMenuItem = menuItems.FindDataMenuItemByKey(menuItem.Key);
                if (existingMenuItem == null)
                {
                    menuItems.Add(menuItem);
                }
            }
        }

        /// <summary>
        /// Returns null when the item cannot be loaded or is not enabled. Otherwise it returns a
        /// node keyed "custom" plus the id as 32 hex digits without hyphens; the same digits label
        /// the script case this call appends.
        /// </summary>
        protected DataMenuItem CreateCustomMenuItem(Guid customMenuItemId, ref String script)
        {
            CustomMenuItem cmi = new CustomMenuItem();
            if (cmi.LoadByPrimaryKey(customMenuItemId))
            {
                if (cmi.Enabled.Value)
                {
                    string cmiID = cmi.Id.Value.ToString("N");
                    string dmiKey = "custom" + cmiID;
                    switch (cmi.ItemTypeEnum)
                    {
                        case CustomMenuItem.ItemType.LaunchURL:
                            {
                                // Window features default to 800 by 500 with every bar shown.
                                // Height and width are copied as given. Each flag option switches
                                // its feature to "no" only when it parses as false, and
                                // Boolean.Parse throws on any text other than true or false.
                                var options = cmi.GetOptionsFromXmlKeyValuePairs();
                                string height = "500";
                                string width = "800";
                                string directories = "yes";
                                string location = "yes";
                                string menubar = "yes";
                                string resizable = "yes";
                                string scrollbars = "yes";
                                string status = "yes";
                                string toolbar = "yes";
                                if (options.ContainsKey("idLaunchHeight"))
                                {
                                    height = options["idLaunchHeight"];
                                }
                                if (options.ContainsKey("idLaunchWidth"))
                                {
                                    width = options["idLaunchWidth"];
                                }
                                if (options.ContainsKey("idLaunchDirectories") && !Boolean.Parse(options["idLaunchDirectories"]))
                                {
                                    directories = "no";
                                }
                                if (options.ContainsKey("idLaunchLocation") && !Boolean.Parse(options["idLaunchLocation"]))
                                {
                                    location = "no";
                                }
                                if (options.ContainsKey("idLaunchMenubar") && !Boolean.Parse(options["idLaunchMenubar"]))
                                {
                                    menubar = "no";
                                }
                                if (options.ContainsKey("idLaunchResizable") && !Boolean.Parse(options["idLaunchResizable"]))
                                {
                                    resizable = "no";
                                }
                                if (options.ContainsKey("idLaunchScrollbars") && !Boolean.Parse(options["idLaunchScrollbars"]))
                                {
                                    scrollbars = "no";
                                }
                                if (options.ContainsKey("idLaunchStatus") && !Boolean.Parse(options["idLaunchStatus"]))
                                {
                                    status = "no";
                                }
                                if (options.ContainsKey("idLaunchToolbar") && !Boolean.Parse(options["idLaunchToolbar"]))
                                {
                                    toolbar = "no";
                                }
                                // Appends a case for the client-side switch that stores the
                                // selected rows and asks the server for the URL through the GetURL
                                // page method. The page is opened in a window named
                                // customMenuItem, so later launches reuse that window. An empty
                                // result shows a localized message instead.
                                script += "case '" + cmiID + "':" +
                                    @"
								var docInfoId = StoreDocInfoList(aryRows);
								var url = Anthem_InvokePageMethod('GetURL', [customMenuId, docInfoId]);
								if (url.value && url.value.length > 0) {
									var newwindow = window.open(url.value,'customMenuItem',";
                                script += String.Format("'height={0},width={1},directories={2},location={3},menubar={4},resizable={5},scrollbars={6},status={7},toolbar={8}');",
                                    height, width, directories, location, menubar, resizable, scrollbars, status, toolbar);
                                script += @"  if (window.focus && newwindow) { newwindow.focus() }
								}
								else {
									alert('" + GetLocalResourceObject("CustomMenuItem_CannotLaunchWebpage").ToString() + @"');
								}
								break;";
                            }
                            break;
                        case CustomMenuItem.ItemType.ExternalApplicationRun:
                            // Follows the same pattern, but the server method starts the
                            // application, and the client shows a localized success or failure
                            // message based on its boolean result.
                            script += "case '" + cmiID + "':" +
                                @"
								var docInfoId = StoreDocInfoList(aryRows);
								var success = Anthem_InvokePageMethod('ExternalApplicationRun', [customMenuId, docInfoId]);
                                if (success.value)
                                    alert('" + GetLocalResourceObject("CustomMenuItem_ProcessLaunchedSuccessfully").ToString() + @"');
                                else
                                    alert('" + GetLocalResourceObject("CustomMenuItem_ProblemLaunchingProcess").ToString() + @"');
								break;";
                            break;
                    }
                    
                    // Item types other than LaunchURL and ExternalApplicationRun still produce a menu
                    // item, but with no script case.
                    return new DataMenuItem(cmi.Title) { Key = dmiKey };
                }
            }
            return null;
        }
    }
}
