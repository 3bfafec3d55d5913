/*
 * Builds the left-hand navigation page from two Infragistics WebDataTree controls: a category tree
 * and a catalog browser tree of catalogs and their document folders. On the first request, OnLoad
 * hides categories by edition, permission and guest status, and adds one root node per catalog
 * that has mapped folders. When a "ccf" link arrives, it also preselects a category and walks down
 * to a document's folder. Every browser node carries an encrypted FolderInfo in its DataPath,
 * which the demand-load handler, the quick-link walker and the Anthem AJAX methods decode to find
 * folders. Paging state is passed between requests in session: AjaxSetNodePage stores a requested
 * page, OnInit reads it, and GetSubFolderInfos consumes it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using EntitySpaces.Interfaces;
using Infragistics.Web.UI.NavigationControls;
using Dravobex.NetExt;
using Dravobex.NetExt.IO;
using Dravobex.NetExt.Security.Cryptography;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Anthem;

namespace Dravobex.ContentCentral.WebUI.Folders
{
    public class FoldersInput : FoldersBasePage
    {
        /// <summary>
        /// Permission caches passed by ref to CatalogBrowser.ShouldShowFolder for each folder node
        /// added during this request, so lookups made for one node are reused for its siblings.
        /// They live only as long as the page instance.
        /// </summary>
        private Dictionary<Guid, DocTypePermission> _docTypePermissionCache = new Dictionary<Guid, DocTypePermission>();
        private Dictionary<Guid, DocTypePermission> _creatorPermissionCache = new Dictionary<Guid, DocTypePermission>();
        /// <summary>
        /// Supplies the catalog browser name override, the paging switch and page size, and the
        /// created-by check used when catalogs and folders are filtered.
        /// </summary>
        FolderSettings folderSettings = new FolderSettings();
        private User _currentUser;
        /// <summary>
        /// Folder set filled lazily by CatalogBrowser.GetFoldersFromCache on normal demand loads
        /// and also handed to ShouldShowFolder, so both share one loaded collection per request.
        /// </summary>
        private DocumentFolderCollection _subFoldersAndAllParentFolders;
        private DocPropsSettings _folderVisibilityDocPropsSettings;
        /// <summary>
        /// Nullable so IsAdministrator is queried at most once per request, and only when
        /// ResolveAdminForFolderVisibility gets past its settings check.
        /// </summary>
        private bool? _currentUserIsAdministratorCache;
        /// <summary>
        /// Keyed by catalog id and filled by GetFoldersToCatalogFromCache, so each catalog's mapped
        /// root folders are loaded once per request.
        /// </summary>
        Dictionary<Guid, CatalogFolderToCatalogCollection> _foldersToCatalogCache = new Dictionary<Guid, CatalogFolderToCatalogCollection>();
        /// <summary>
        /// Holds a KeyValuePair of folder FullPath and requested page number. AjaxSetNodePage
        /// writes it, OnInit reads it, and GetSubFolderInfos removes it once that folder's children
        /// are loaded.
        /// </summary>
        private const string session_BrowseTreeNodePageKeyValuePair = "session_BrowseTreeNodePageKeyValuePair";
        /// <summary>
        /// Its presence in session is what keeps paging on during postbacks. If it is missing,
        /// _pageSize stays null and every paging branch is skipped.
        /// </summary>
        private const string session_BrowseTreeNodePageSize = "session_BrowseTreeNodePageSize";
        /// <summary>
        /// Server-side view-state id written in igBrowseTree_PreRender and handed back to
        /// SetViewStateKeyReservedForLoad at the start of the next postback.
        /// </summary>
        private const string session_FoldersInputViewStateKey = "session_FoldersInputViewStateKey";
        /// <summary>
        /// Folder path the session page request applies to. GetSubFolderInfos compares it with each
        /// parent it loads.
        /// </summary>
        private string _nodeFullPathForPage;
        /// <summary>
        /// Requested page for _nodeFullPathForPage. GetSubFolderInfos resets it to 1 whenever
        /// another folder, or no folder, is targeted.
        /// </summary>
        private int? _pageNumber;
        /// <summary>
        /// Null means paging is off for the whole request. Otherwise it is the number of folders
        /// per page.
        /// </summary>
        private int? _pageSize;
        protected HtmlGenericControl styleHead;
        protected HtmlGenericControl body;
        protected HtmlForm form1;
        protected Infragistics.Web.UI.WebScriptManager WebScriptManager1;
        protected WebDataTree igFoldersTree;
        protected HtmlGenericControl divBrowser;
        protected WebDataTree igBrowseTree;
        protected WebDataMenu uxPopUpMenu;
        #region Event Handlers
        /// <summary>
        /// Order matters here: the reserved view-state key must be set before base.OnInit, and the
        /// paging fields must be filled before any demand-load event reads them.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
      // Only postbacks have saved view state to restore. A first request never looks for a key.
      if (IsPostBack && Session[session_FoldersInputViewStateKey] != null)
        SetViewStateKeyReservedForLoad(((string)Session[session_FoldersInputViewStateKey]));

            base.OnInit(e);

            Anthem.Manager.Register(this);

      if (Session[session_BrowseTreeNodePageKeyValuePair] != null)
      {
        // The same session value is cast twice: Key becomes the target folder path and Value
        // becomes the page number.
        _nodeFullPathForPage = ((KeyValuePair<string, int>)Session[session_BrowseTreeNodePageKeyValuePair]).Key;
        _pageNumber = ((KeyValuePair<string, int>)Session[session_BrowseTreeNodePageKeyValuePair]).Value;
      }

      if (Session[session_BrowseTreeNodePageSize] != null)
        _pageSize = (int)Session[session_BrowseTreeNodePageSize];

            // The current user is needed by OnLoad, the demand-load handler, AddChildNode and the
            // permission checks.
            _currentUser = myUtil.GetCurrentUser(this.Page);

            // Relies on a node keyed "nodeCatalogBrowser" existing in the category tree markup,
            // because the lookup result is dereferenced directly.
            if (!string.IsNullOrEmpty(folderSettings.CatalogBrowserNameOverride))
                igFoldersTree.Nodes.FindNavItemByKey("nodeCatalogBrowser").Text = folderSettings.CatalogBrowserNameOverride;

      // Clear the page number and page size when a new page is being loaded, needed
      // to reset paging after returning from a different page
            if (!IsPostBack)
            {
                Session.Remove(session_BrowseTreeNodePageSize);
                Session.Remove(session_BrowseTreeNodePageKeyValuePair);

                // On a first request with paging enabled, the configured size is set and saved,
                // and later postbacks restore it at the session check above. With paging disabled,
                // _pageSize stays null.
                if (folderSettings.EnablePagingInCatalogBrowser)
                {
                    _pageSize = folderSettings.PageSizeInCatalogBrowser;
                    Session.Add(session_BrowseTreeNodePageSize, _pageSize.Value);
                }
            }
        }
        /// <summary>
        /// Theme and sidebar setup and the divBrowser visibility toggle run on every request.
        /// Building the trees and handling quick links runs only when the request is not a
        /// postback.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            Guid _uiThemeId = UITheme.SetSideBarProperties(HttpContext.Current, this.body, null, _currentUser.Id.Value);
            this.Page.Header.Controls.Add(UITheme.CreateCssLink(_uiThemeId));
            SetThemeProperties();

            // Used later for disabling empty node expander buttons that would allow drag and drop of folders
            this.body.Attributes.Add("onload", "loadFolders();");
            
            DragDropSettings ddSettings = new DragDropSettings();
            
            DataTreeNode node;
            if (!IsPostBack)
            {
              bool isAdmin = _currentUser.IsAdministrator();

                // Get all catalogs to which the logged in user has access and that AllowDocSearch
                CatalogCollection catalogCol = new CatalogCollection();
                catalogCol.LoadCatalogsByMembershipAndOptionalPermission(_currentUser, "AllowDocSearch",
                                                                         folderSettings.CheckCreatedByWhenLoadingCatalogList,
                                                                         catalogCol.Query.Id, catalogCol.Query.Name);

                // Counts whether the user holds AllowRetentionOverride for any doc type, honouring
                // the created-by setting. This, together with the edition, decides whether Custom
                // Policies stays visible.
                bool hasRetentionOverride = _currentUser.HasSpecifiedPermissionForAnyDocType("AllowRetentionOverride",
                                                                                             folderSettings.
                                                                                                 CheckCreatedByWhenLoadingCatalogList);

                UserLicense ul = new UserLicense();
              // Custom Policies is hidden when the user lacks the override permission or the
              // edition is Standard. Either condition alone is enough.
              if (!hasRetentionOverride || _edition == ContentCentralEdition.Standard) // Hide Custom Policies
                    igFoldersTree.Nodes.FindNavItemByText(GetLocalResourceObject("SR_CustomPolicies").ToString(), true).Visible = false;

                // Approval Queue and Work Queue remain only for the Professional and Enterprise
                // editions. Every other edition hides both.
                if (_edition != ContentCentralEdition.Professional && _edition != ContentCentralEdition.Enterprise) // Hide Work and Approval Queues
                {
                    igFoldersTree.Nodes.FindNavItemByText(GetLocalResourceObject("SR_ApprovalQueue").ToString(),
                                                          true).Visible = false;
                    igFoldersTree.Nodes.FindNavItemByText(GetLocalResourceObject("SR_WorkQueue").ToString(),
                                                          true).Visible = false;
                }

                // First need to hide all nodes that the guest user should not see.
                if (_currentUser.IsGuest)
                {
                    // Guests see only the Work Queue category. Every other top-level node is
                    // hidden, and matching is by localized resource text, so the resource strings
                    // must equal the node texts.
                    foreach (DataTreeNode dtn in igFoldersTree.Nodes)
                    {
                        if (dtn.Text == GetLocalResourceObject("SR_WorkQueue").ToString())
                        {
                            // Exposes the Work Queue node index to client script and switches the
                            // frames so the guest lands in the right-hand pane.
                            string script = "var nodeIndexToClick = '" + dtn.Index + "'; window.ccTop.fs5_hideLeftFrame(); window.ccTop.fs5_showRightFrame();";
                            Page.ClientScript.RegisterStartupScript(GetType(), "guestFolderAccess", script, true);
                        }
                        else
                        {
                            dtn.Visible = false;
                        }
                    }
                }

                // Loop thru CBs
                foreach (Catalog c in catalogCol)
                {
                    // Uses the per-request cache, so the quick-link code below can look up the
                    // same catalog again without another load.
                    CatalogFolderToCatalogCollection ftcCol = GetFoldersToCatalogFromCache(c.Id.Value);
                    // Only add to tree if there is at least one folder with a doc
                    if (ftcCol.Count >= 1)
                    {
                      // Create a node
                        node = igBrowseTree.Nodes.Add(c.Name);
                        node.CssClass = "browseItem";

                        // With IsEmptyParent set, the node shows an expander without having
                        // children, so expanding it raises igBrowseTree_DemandLoad. The block
                        // below settles the final value.
                        node.IsEmptyParent = true;

                        // Set node data path
                        FolderInfo nodeInfo = FolderInfo.CreateFromNotEncrypted(c.Name, c.Id.Value, true, false, "", 0);
                        // This block always runs when the node is created, because the outer test
                        // already requires at least one mapped folder. It marks the node as both
                        // catalog root and folder root and points FullPath at the first mapped
                        // folder.
                        if (ftcCol.Count > 0)
                        {
                            node.IsEmptyParent = false;
                            nodeInfo.NodeId = node.Index.ToString();
                            nodeInfo.IsFolderRoot = true;
                            nodeInfo.FullPath = ftcCol[0].Folder;
                            nodeInfo.FolderDepth = DocumentFolder.GetFolderDepth(ftcCol[0].Folder);

                            // The expander rule: with several mapped roots the node is always
                            // expandable, since its children are those roots. With one root it is
                            // expandable only if that folder has subfolders. For example, a single
                            // root with 0 subfolders gets no expander.
                            int subFolderCount = DocumentFolderCollection.GetSubFolderCount(ftcCol[0].Folder, DocumentFolder.GetFolderDepth(ftcCol[0].Folder));
                            if (ftcCol.Count > 1)
                                node.IsEmptyParent = true;
                            else
                                node.IsEmptyParent = (subFolderCount > 0);                          

                            try
                            {
                                if (_pageSize != null)
                                {
                                    // Example with 23 subfolders and a page size of 10:
                                    // Ceiling(2.3) gives 3 pages, so the key becomes "1_3_10_23",
                                    // meaning current page, page count, page size and folder
                                    // count. A page size of 0 throws in the division, and the
                                    // catch leaves the node without a paging key.
                                    int nodePageCount = (int)Math.Ceiling(((decimal)subFolderCount / (decimal)_pageSize));
                                    node.Key = "1_" + nodePageCount + "_" + _pageSize + "_" + subFolderCount;
                                    nodeInfo.PageCount = nodePageCount;
                                }
                            }
                            catch { }
                        }

                        // DataPath carries the URL-encoded encrypted FolderInfo. Every later
                        // handler rebuilds the folder state from it rather than from node text.
                        node.DataPath = Server.UrlEncode(nodeInfo.FolderInfoEncrypted);

                    }
                }

                // check if came from link first, in which case process, otherwise do nothing as normal
                if (Request.QueryString["ccf"] != null)
                {
                    // Lowercased so the category switch below matches regardless of case in the
                    // link.
                    string ccItemName = Request.QueryString["ccf"].ToLowerInvariant();                    
                    DataTreeNode categoryNode = null;
                    DataTreeNode foldersNode = null;

                    // This page and right frame are children of Files.aspx page, 
                    // so Files.aspx page must have Ajaxified this page when the
                    // querystring folder keyword was detected, have to use query 
                    // string instead of AnthemEx
                    switch (ccItemName)
                    {
                        case "custompolicies": // Custom Policies
                            categoryNode = igFoldersTree.Nodes.FindNodeByText(GetLocalResourceObject("SR_CustomPolicies").ToString());
                            break;

                        case "catalogbrowser": // Catalog Browser
                            // The Catalog Browser category is chosen first, so even if no folder
                            // is resolved below, this category is still selected.
                            categoryNode = igFoldersTree.Nodes.FindNodeByKey("nodeCatalogBrowser");
                            DataTreeNode browseNode = null;
                            if (Request.QueryString["id"] != null)  // documentid - select node to file and show file below node
                            {
                                Guid tempDocId = Guid.Empty;
                                try 
                                { 
                                    // A malformed id breaks out of the switch. Because
                                    // categoryNode is already set, the Catalog Browser category is
                                    // still selected, but no folder is opened.
                                    tempDocId = new Guid(Request.QueryString["id"]); 
                                }
                                catch { break; }

                                Document doc = new Document();
                                if (doc.LoadByPrimaryKey(tempDocId))
                                {
                                    // first find catalog node of the from the child doc
                                    string documentFolder = Document.GetDocPathByDocId(tempDocId);
                                    CatalogFolderToCatalogCollection ftccol = GetFoldersToCatalogFromCache(doc.UpToDocTypeByDocTypeId.CatalogId.Value);
                                    
                                    string folderName = "";
                                    // Picks the longest mapped root that prefixes the document
                                    // path, ignoring case. Example: with roots \\srv\A\ and
                                    // \\srv\A\B\ and a document at \\srv\A\B\C\x.pdf, the chosen
                                    // root is \\srv\A\B\ and docFolder becomes "C".
                                    foreach (CatalogFolderToCatalog ftc in ftccol)
                                    {
                                        if (documentFolder.StartsWith(ftc.Folder, StringComparison.InvariantCultureIgnoreCase))
                                            if (ftc.Folder.Length > folderName.Length)
                                                folderName = ftc.Folder;
                                    }

                                    string docFolder = Path.GetDirectoryName(documentFolder.Substring(folderName.Length));
                                    // With several roots, the first level under the catalog node
                                    // is the roots themselves (see GetSubFolderInfos), so the
                                    // root's last segment is prepended. Example: root
                                    // \\srv\WorkQueue\ trims to \\srv\WorkQueue, yields
                                    // "WorkQueue", and docFolder becomes "WorkQueue\C".
                                    if (ftccol.Count > 1) // If the catalog has more than one root, then the root folder name (i.e. \WorkQueue\) is needed 
                                    {
                                        char[] delimiters = { Path.DirectorySeparatorChar };
                                        string tempRootFolderName = folderName.TrimEnd(delimiters);
                                        string rootFolderName = tempRootFolderName.Substring(tempRootFolderName.LastIndexOfAny(delimiters) + 1);
                                        docFolder = rootFolderName + Path.DirectorySeparatorChar + docFolder;
                                    }

                                    string[] foldersToExpand = docFolder.Split(new char[1] { Path.DirectorySeparatorChar });

                                    // Builds keys d1, d2 and so on, one per path segment. This is
                                    // the same shape the "c" link form supplies in the real query
                                    // string, so both paths share GetChildNodeFromQueryString.
                                    NameValueCollection foldersQueryString = new NameValueCollection();
                                    int i = 1;
                                    foreach (string s in foldersToExpand)
                                    {
                                        string key = "d" + i.ToString("D");
                                        foldersQueryString.Add(key, s);
                                        i++;
                                    }

                                    // The catalog node is found by its display text, which is the
                                    // catalog name used when the node was added.
                                    browseNode = igBrowseTree.Nodes.FindNodeByText(doc.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name);

                                    if (browseNode != null)
                                    {                                        
                                        browseNode.Expanded = true;
                                        
                                        browseNode = GetChildNodeFromQueryString(browseNode, foldersQueryString);
                                    }
                                }
                            }
                            else // if no documentid and just catalog/folders - catalog backup for custom log
                            {
                                // Link form without a document: "c" names the catalog, and d1..dn
                                // name the folders, read directly from Request.QueryString.
                                if (Request.QueryString["c"] != null)
                                {
                                    browseNode = igBrowseTree.Nodes.FindNodeByText(Request.QueryString["c"]);
                                    if (browseNode != null)
                                    {
                                        browseNode.Expanded = true;
                                        browseNode = GetChildNodeFromQueryString(browseNode, Request.QueryString);
                                    }
                                }
                            }

                            // Whichever branch resolved a folder node, it becomes selected and is
                            // remembered so the startup script can open it.
                            if (browseNode != null)
                            {
                                browseNode.Selected = true;
                                foldersNode = browseNode;
                            }
                            break;

                        case "messages": // Messages
                            categoryNode = igFoldersTree.Nodes.FindNodeByText(GetLocalResourceObject("SR_Messages").ToString());
                            break;

                        case "checkedout": // Checked Out
                            categoryNode = igFoldersTree.Nodes.FindNodeByText(GetLocalResourceObject("SR_CheckedOut").ToString());
                            break;

                        case "approvalqueue": // Approval Queue
                            categoryNode = igFoldersTree.Nodes.FindNodeByText(GetLocalResourceObject("SR_ApprovalQueue").ToString());
                            break;

                        case "workqueue": // Work Queue
                            categoryNode = igFoldersTree.Nodes.FindNodeByText(GetLocalResourceObject("SR_WorkQueue").ToString());
                            break;

                        case "codingqueue": // Coding Queue
                            categoryNode = igFoldersTree.Nodes.FindNodeByText(GetLocalResourceObject("SR_CodingQueue").ToString());
                            break;
                    }

                    // With no matching ccf value, categoryNode stays null and no script is
                    // registered, so the page behaves as a normal first load.
                    if (categoryNode != null)
                    {
                        categoryNode.Selected = true;

                        // tack on any id value referenced for the QuickLink so it doesn't get lost
                        string postAction = "";
                        if (Request.QueryString["id"] != null)
                        {
                            postAction = Request.QueryString["id"];
                            // The id is forwarded by appending it to the node's NavigateUrl as an
                            // extra query parameter.
                            categoryNode.NavigateUrl = categoryNode.NavigateUrl + "&id=" + postAction;
                        }

                        // Need to submit the selected catalog node, if applicable, and also to submit the entire page
                        string executeCode = "var submitSelection = true; " +
                                             "setTimeout(function() { setFoldersTreeNodeBackground(null, '" + categoryNode.Key + "'); }, 50); " +
                                             "setTimeout(function executeSelection() { " +
                                             "executeSelectedCcNode(); ";

                        // The client script runs in two timed steps: after 50 ms it highlights the
                        // category node by key, and after 150 ms it executes the selection and,
                        // when a folder was resolved, calls openBrowserNode with its DataPath and
                        // the forwarded id.
                        if (foldersNode != null)
                            executeCode += "openBrowserNode('" + foldersNode.DataPath + "', '" + postAction + "');";

                        executeCode += "}, 150); ";

                        Page.ClientScript.RegisterStartupScript(GetType(), "submitSelection", executeCode, true);
                    }
                }
            }

            // Runs on postbacks too, so the browser div always follows whichever category is
            // currently selected.
            node = igFoldersTree.Nodes.FindNodeByKey("nodeCatalogBrowser");
            if (node.Selected)
            {
                divBrowser.Attributes["style"] = "display: block";
            }
            else
            {
                divBrowser.Attributes["style"] = "display: none";
            }
        }
        // traverse children nodes loading more nodes from the db if possible and return final TreeNode to that particular querystring folder
        protected DataTreeNode GetChildNodeFromQueryString(DataTreeNode childNode, NameValueCollection queryString)
        {
            // Walks keys d1, d2 and so on until one is missing. At each step it loads every child
            // of the current node with unlimited depth, adds them all as nodes, and moves into the
            // child whose last folder name matches. Example: d1=Invoices, d2=Paid first opens
            // Invoices under the catalog and then Paid under Invoices.
            int i = 1;
            string key = "d" + i.ToString("D");

            while (queryString[key] != null)
            {
                string folderName = queryString[key];

                // Passes true so the unlimited-depth lookup is used and the shared
                // _subFoldersAndAllParentFolders set is left alone.
                List<FolderInfo> parentSubFolders = GetSubFolderInfos(FolderInfo.CreateFromEncrypted(Server.UrlDecode(childNode.DataPath)), childNode, true);
                // Folder names are compared ignoring case, and only the last path segment of each
                // child is checked.
                int foundIndex = parentSubFolders.FindIndex(fi => string.Compare(fi.LastFolder, folderName, StringComparison.InvariantCultureIgnoreCase) == 0);
                DataTreeNode expandNode = null;
                // An unmatched segment ends the walk, and the deepest node matched so far is
                // returned.
                if (foundIndex == -1) break;
                else
                {
                    childNode.Expanded = true;

                    // Access maps are built once for all siblings, so AddChildNode can answer
                    // visibility from them instead of querying once per folder.
                    Dictionary<string, bool> folderCreatorAccessByPath = CatalogBrowser.BuildFolderCreatorAccessMap(parentSubFolders.Select(f => f.FullPath).ToList(), _currentUser, folderSettings);
                    Dictionary<string, bool> folderAccessByPath = CatalogBrowser.BuildFolderAccessMap(
                        parentSubFolders.Select(f => f.FullPath).ToList(),
                        _currentUser,
                        GetFolderVisibilityDocPropsSettings(),
                        ResolveAdminForFolderVisibility());

                    List<KeyValuePair<string, int>> folderDepthPairs = parentSubFolders
                        .Select(f => new KeyValuePair<string, int>(f.FullPath, f.FolderDepth))
                        .ToList();

                    Dictionary<string, int> subFolderCounts = null;
                    Dictionary<string, bool> hasChildButtons = null;

                    // With paging, subfolder counts for all siblings come back in one batch and
                    // are passed as a known count. Without paging, only a has-children flag per
                    // folder is needed.
                    if (_pageSize != null)
                        subFolderCounts = DocumentFolderCollection.GetSubFolderCountsForFolders(folderDepthPairs);
                    else
                        hasChildButtons = DocumentFolderCollection.GetHasChildrenForFolders(folderDepthPairs);

                    for (int index = 0; index < parentSubFolders.Count; index++)
                    {
                        FolderInfo fi = parentSubFolders[index];
                        DataTreeNode newFolder;

                        if (_pageSize != null)
                        {
                            int subFolderCount;
                            // TryGetValue leaves 0 for a path missing from the batch, so that
                            // folder gets no expander and a page count of 0.
                            subFolderCounts.TryGetValue(fi.FullPath, out subFolderCount);

                            newFolder = AddChildNode(childNode,
                                null,
                                fi,
                                null,
                                subFolderCount,
                                folderCreatorAccessByPath: folderCreatorAccessByPath,
                                folderAccessByPath: folderAccessByPath);
                        }
                        else
                        {
                            bool hasChild;
                            hasChildButtons.TryGetValue(fi.FullPath, out hasChild);

                            newFolder = AddChildNode(childNode,
                                                     null,
                                                     fi,
                                                     hasChild,
                                                     folderCreatorAccessByPath: folderCreatorAccessByPath,
                                                     folderAccessByPath: folderAccessByPath);
                        }

                        // AddChildNode returns null for a folder hidden by visibility rules.
                        // expandNode then stays null, the walk stays on the same parent, and the
                        // next key is searched among that parent's children.
                        if (index == foundIndex)
                            expandNode = newFolder;
                    }

                    if (expandNode != null)
                        childNode = expandNode;
                }

                i++;

                key = "d" + i.ToString("D");
            }

            return childNode;
        }

        /// <summary>
        /// Chooses the user's own theme membership when one exists, otherwise the active theme. It
        /// then appends CSS for the tree and menu classes to styleHead and exposes the menu
        /// background colour to client script as foldersTreeBGColor.
        /// </summary>
        protected void SetThemeProperties()
        {
            UITheme theTheme = new UITheme();

            Guid uiThemeId = Guid.Empty;
            UIThemeMember uiThemeMember = new UIThemeMember();
            if (uiThemeMember.LoadByPrimaryKey(_currentUser.Id.Value))
            {
              uiThemeId = uiThemeMember.UIThemeId.Value;
            }
            else
            {
              ActiveTheme activeTheme = new ActiveTheme();
              // Fallback used when the user has no theme membership record. The active theme id is
              // parsed from its string form.
              uiThemeId = new Guid(activeTheme.ThemeId);
            }
            theTheme.LoadByPrimaryKey(uiThemeId);

            string st = string.Format(".foldersNode {{ color:{0}; }}",
                                      theTheme.General.FontColor);
            st += string.Format(".foldersSelected {{ color:{0}; background-color:{1}; }}",
                                theTheme.General.MenuFontColor,
                                theTheme.General.MenuBackgroundColor);

            st += string.Format(".cbNode {{ color:{0}; }}",
                                theTheme.General.FontColor);
            st += string.Format(".cbSelected {{ color:{0}; background-color:{1}; }}",
                                theTheme.General.MenuFontColor,
                                theTheme.General.MenuBackgroundColor);

            st += string.Format(".igdm_MenuItemVerticalRootLink {{ color:{0}; }}",
                                theTheme.General.FontColor);

            st += string.Format(".igdm_MenuItemVerticalRootActive a {{ color:{0}; }}",
                                theTheme.General.MenuFontColor);
            st += string.Format(".igdm_MenuItemVerticalRootActive {{ background-color:{0}; }}",
                                theTheme.General.MenuBackgroundColor);

            st += string.Format(".igdm_MenuItemVerticalRootHover {{ background-color:{0}; }}",
                                theTheme.General.MenuBackgroundColor);

            // Appends rather than replaces, so any style text already in styleHead's InnerText is
            // kept.
            this.styleHead.InnerText += st;

            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "setFoldersTreeBGColor",
                                                    "foldersTreeBGColor = '" + theTheme.General.MenuBackgroundColor +
                                                    "';", true);
        }
        /// <summary>
        /// Raised by the browser tree when an expandable node without children is opened. It
        /// replaces the node's children with one page of visible subfolders, preceded by a pager
        /// row when there is more than one page.
        /// </summary>
        protected void igBrowseTree_DemandLoad(object sender, DataTreeNodeEventArgs e)
        {
            // Nodes without a DataPath, such as the pager row, have nothing to expand.
            if (string.IsNullOrEmpty(e.Node.DataPath))
                return;

            FolderInfo nodeInfo = FolderInfo.CreateFromEncrypted(e.Node.DataPath);
            // Besides listing the children, this call also sets _pageNumber: it keeps the page
            // requested through session only when this node is the folder it was requested for,
            // and otherwise uses 1.
            List<FolderInfo> parentSubFolders = GetSubFolderInfos(nodeInfo, e.Node, false);

            int nodePageNumber = 1;
            if (folderSettings.EnablePagingInCatalogBrowser)
            {
                try
                {
                    // Reads the second key segment, which is the page count in the
                    // "page_count_size_folders" format set in OnLoad and AddChildNode. A key
                    // without that segment throws and falls back to 1.
                    nodePageNumber = int.Parse(e.Node.Key.Split('_')[1]);
                }
                catch
                {
                    nodePageNumber = 1;
                }
            }
            // Clearing first means that reloading a node for another page replaces the previous
            // page's children instead of appending to them.
            e.Node.Nodes.Clear();

            // A pager row is shown only when paging is on and there are at least 2 pages. Example:
            // page 2 of 3 enables both Prev and Next, while page 3 of 3 disables Next.
            if (_pageSize != null && nodePageNumber > 1) //inert pager
            {
                string pageLabel = GetLocalResourceObject("SR_PageLabel").ToString();
                string pagerString = string.Format(pageLabel, _pageNumber.Value.ToString("N0"), nodePageNumber.ToString("N0"));
                
                if (_pageNumber > 1)
                    pagerString += " <a class=\"linkButton\" style=\"font-size:12px\" href=\"#\" onclick=\"igBrowseTree_ShowPrevPage('" + nodeInfo.NodeId + "');\">Prev</a>";
                else
                    pagerString += " <span class=\"linkButtonDisabled\" style=\"font-size:12px\">" + GetLocalResourceObject("SR_Prev").ToString() + "</span>";

                if (_pageNumber < nodePageNumber)
                    pagerString += " <a class=\"linkButton\" style=\"font-size:12px\" href=\"#\" onclick=\"igBrowseTree_ShowNextPage('" + nodeInfo.NodeId + "');\">Next</a>";
                else
                    pagerString += " <span class=\"linkButtonDisabled\" style=\"font-size:12px\">" + GetLocalResourceObject("SR_Next").ToString() + "</span>";

                // The input id is built from the node's NodeId plus "_input", so client script can
                // tell which node's page box fired checkPageInput.
                pagerString += " <input type=\"text\" id=\"" + nodeInfo.NodeId + "_input\" style=\"width:25px;height:16px;font-size:10px;padding:0;margin:0\" maxlength=\"10\" onkeydown=\"return checkPageInput(event, this.id, this.value);\" />";

                DataTreeNode pagerNavItem = e.Node.Nodes.Add(pagerString);
                pagerNavItem.IsEmptyParent = false;
                // Disabled, blank-imaged, keyed "pager" and given no DataPath, so it cannot be
                // selected or expanded like a folder.
                pagerNavItem.Enabled = false;
                pagerNavItem.ImageUrl = "~/Classic/images/1x1t.gif";
                pagerNavItem.CssClass = "browseItemPager";
                pagerNavItem.Key = "pager";
            }

            List<KeyValuePair<string, int>> parentFolderDepths = parentSubFolders
                .Select(f => new KeyValuePair<string, int>(f.FullPath, f.FolderDepth))
                .ToList();

            Dictionary<string, int> subFolderCounts = null;
            Dictionary<string, bool> hasChildButtons = null;

            if (_pageSize != null)
                subFolderCounts = DocumentFolderCollection.GetSubFolderCountsForFolders(parentFolderDepths);
            else
                hasChildButtons = DocumentFolderCollection.GetHasChildrenForFolders(parentFolderDepths);

            // Visibility inputs are computed once for the whole page of children before any node
            // is added.
            Dictionary<string, bool> folderCreatorAccessByPath = CatalogBrowser.BuildFolderCreatorAccessMap(parentSubFolders.Select(f => f.FullPath).ToList(), _currentUser, folderSettings);
            Dictionary<string, bool> folderAccessByPath = CatalogBrowser.BuildFolderAccessMap(
                parentSubFolders.Select(f => f.FullPath).ToList(),
                _currentUser,
                GetFolderVisibilityDocPropsSettings(),
                ResolveAdminForFolderVisibility());

            foreach (FolderInfo fi in parentSubFolders)
            {
                if (_pageSize != null)
                {
                    int subFolderCount;
                    subFolderCounts.TryGetValue(fi.FullPath, out subFolderCount);

                    // Passing nodeInfo as the parent gives each child a dotted NodeId, such as
                    // "2.0" for the first child of node "2".
                    AddChildNode(e.Node, nodeInfo, fi, null, subFolderCount,
                        folderCreatorAccessByPath, folderAccessByPath);
                }
                else
                {
                    bool hasChild;
                    hasChildButtons.TryGetValue(fi.FullPath, out hasChild);

                    AddChildNode(e.Node, nodeInfo, fi, hasChild, null,
                        folderCreatorAccessByPath, folderAccessByPath);
                }
            }
        }
        /// <summary>
        /// The id returned by SetSessionViewStateKey is stored in session so OnInit can reserve it
        /// before base.OnInit on the next postback.
        /// </summary>
        protected void igBrowseTree_PreRender(object sender, EventArgs e)
        {
            // Save viewstate to a file instead of the browser
            string viewStateId = SetSessionViewStateKey();

            Session.Add(session_FoldersInputViewStateKey, viewStateId);
        }

        /// <summary>
        /// Determines whether the current user is able to view non-visible docs on the
        /// files list, which is needed to render folders that only contain things
        /// NOT viewable by the current user.
        /// </summary>
        private bool ResolveAdminForFolderVisibility()
        {
            DocPropsSettings settings = GetFolderVisibilityDocPropsSettings();

            // When either setting is off, the method returns false without calling
            // IsAdministrator. The admin result matters only when both folder hiding and limiting
            // permissions are enabled.
            if (!settings.HideFolderWhenNoVisibleFilesWithin ||
                !settings.EnableFieldForLimitingPermissions)
            {
                return false;
            }

            if (!_currentUserIsAdministratorCache.HasValue)
            {
                _currentUserIsAdministratorCache = _currentUser.IsAdministrator();
            }

            return _currentUserIsAdministratorCache.Value;
        }

        /// <summary>
        /// Gets the folder-visibility docprop settings, creating them once and
        /// reusing them afterwards.
        /// </summary>
        private DocPropsSettings GetFolderVisibilityDocPropsSettings()
        {
            // Created on first use and then shared by every AddChildNode call and access-map build
            // in the request.
            if (_folderVisibilityDocPropsSettings == null)
            {
                _folderVisibilityDocPropsSettings = new DocPropsSettings();
            }

            return _folderVisibilityDocPropsSettings;
        }
        #endregion
        #region Private Methods

        /// <summary>
        /// Adds one folder node under parent, or returns null without adding anything when
        /// ShouldShowFolder rejects the path. The permission caches go by ref so they keep growing
        /// across calls. The node gets its expander flag, its paging key, a NodeId and the
        /// encrypted DataPath.
        /// </summary>
        private DataTreeNode AddChildNode(
            DataTreeNode parent,
            FolderInfo parentInfo,
            FolderInfo nodeInfo,
            bool? showExpand,
            int? knownSubFolderCount = null,
            Dictionary<string, bool> folderCreatorAccessByPath = null,
            Dictionary<string, bool> folderAccessByPath = null)
        {
            if (!CatalogBrowser.ShouldShowFolder(
                nodeInfo.FullPath,
                ref _subFoldersAndAllParentFolders,
                ref _creatorPermissionCache,
                ref _docTypePermissionCache,
                _currentUser,
                GetFolderVisibilityDocPropsSettings(),
                folderSettings,
                ResolveAdminForFolderVisibility(),
                folderAccessByPath,
                folderCreatorAccessByPath))
            {
                return null;
            }

            // Create sub folder count once so we can use it to determine to folder has sub folders 
            // and to set the per page configurations immediately instead of waiting till after the 
            // node is clicked/expanded
            int? subFolderCount = knownSubFolderCount;
            // Decision table for the count: a known count is used as given. Otherwise the count is
            // queried when showExpand is null, or when paging needs it. When showExpand is given
            // and paging is off, the count stays null.
            if (subFolderCount == null)
            {
                if (showExpand == null)
                    subFolderCount = DocumentFolderCollection.GetSubFolderCount(nodeInfo.FullPath, nodeInfo.FolderDepth);
                else if (_pageSize != null)
                    subFolderCount = DocumentFolderCollection.GetSubFolderCount(nodeInfo.FullPath, nodeInfo.FolderDepth);
            }

            DataTreeNode node = parent.Nodes.Add(nodeInfo.LastFolder);
            // An explicit showExpand always wins. Otherwise a null count compares as false, and a
            // count of 0 also gives no expander.
            node.IsEmptyParent = (showExpand ?? (subFolderCount > 0));
            node.CssClass = "browseItem";

            // Used if paging enabled
            if (_pageSize != null)
            {
                // An unknown count is treated as 0. For example, with 0 folders and a page size of
                // 10, the page count is Ceiling(0) = 0 and the key is "1_0_10_0".
                int folderCount = subFolderCount.GetValueOrDefault();
                int nodePageCount = (int)Math.Ceiling(((decimal)folderCount / (decimal)_pageSize));
                node.Key = "1_" + nodePageCount + "_" + _pageSize + "_" + folderCount;
                nodeInfo.PageCount = nodePageCount;
            }

            // Without parentInfo, as in the quick-link walk, NodeId is just the node's index among
            // its siblings rather than a dotted path.
            if (parentInfo == null)
                nodeInfo.NodeId = node.Index.ToString();
            else
                nodeInfo.NodeId = parentInfo.NodeId + "." + node.Index.ToString();

            // Encrypted last, because NodeId and PageCount were set just above and both are part
            // of the encrypted string.
            node.DataPath = Server.UrlEncode(nodeInfo.FolderInfoEncrypted);

            return node;
        }
        /// <summary>
        /// Both paths are resolved to absolute form, which collapses ".." segments, and the path
        /// must start with the base plus a separator while being strictly longer, ignoring case.
        /// Example: base C:\Docs with path C:\Docs\..\Other resolves to C:\Other and fails. C:\Docs
        /// itself fails on length, and an empty base means the current directory.
        /// </summary>
        private static bool IsPathWithinFolder(string baseFolder, string path)
        {
            string fullBase = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
            if (!fullBase.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
                fullBase += Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            return fullPath.Length > fullBase.Length && fullPath.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase);
        }
        /// <summary>
        /// Caches each catalog's mapped-folder collection for the page instance, so repeated
        /// lookups in one request load the catalog only once.
        /// </summary>
        private CatalogFolderToCatalogCollection GetFoldersToCatalogFromCache(Guid catalogId)
        {
            if (_foldersToCatalogCache.ContainsKey(catalogId))
                return _foldersToCatalogCache[catalogId];

            Catalog c = new Catalog();
            c.LoadByPrimaryKey(catalogId);
            _foldersToCatalogCache.Add(catalogId, c.CatalogFolderToCatalogCollectionByCatalogId);

            return c.CatalogFolderToCatalogCollectionByCatalogId;
        }
        /// <summary>
        /// Lists a node's children. For a multi-root catalog these are its mapped roots. For a
        /// single-root catalog or a plain folder, they are the subfolders of that path, limited by
        /// the current page and page size.
        /// </summary>
        private List<FolderInfo> GetSubFolderInfos(FolderInfo parent, DataTreeNode parentNode, bool getUnlimitedDepthForQuickLink)
        {
            // Example: AjaxSetNodePage stored \\srv\A\ with page 3. On the next postback, loading
            // \\srv\A\ uses page 3 and removes the session pair so it applies once, while any
            // other folder loads page 1.
            if (_pageSize != null)
            {
                if (string.IsNullOrEmpty(_nodeFullPathForPage))
                    _pageNumber = 1;
                else if (!string.IsNullOrEmpty(_nodeFullPathForPage) && _nodeFullPathForPage != parent.FullPath)
                    _pageNumber = 1;
                else if (!string.IsNullOrEmpty(_nodeFullPathForPage) && _nodeFullPathForPage == parent.FullPath)
                    Session.Remove(session_BrowseTreeNodePageKeyValuePair);
            }
            
            List<FolderInfo> FolderInfos = new List<FolderInfo>();

            if (parent.IsCatalogRoot) // fetch the paths of the document folders mapped directly to the catalog
            {
                CatalogFolderToCatalogCollection ftccol = GetFoldersToCatalogFromCache(parent.CatalogId);
                if (ftccol != null)
                {
                    // Each mapped root becomes a child marked as a folder root. The depth passed
                    // is the catalog node's depth, not one computed from the root's own path.
                    if (ftccol.Count > 1) // These paths are the different catalog roots
                    {
                        foreach (CatalogFolderToCatalog ftc in ftccol)
                        {
                            FolderInfos.Add(FolderInfo.CreateFromNotEncrypted(parent.CatalogName, parent.CatalogId, false, true, ftc.Folder, DocumentFolder.GetFolderDepth(parent.FullPath)));
                        }
                    }
                    else
                        if (ftccol.Count == 1) // These paths are subfolders of the main catalog root
                    {                     
                        try
                        {
                            IEnumerable<string> folders;

                            // The quick-link walk uses a fresh local collection with unlimited
                            // depth, leaving the shared _subFoldersAndAllParentFolders as the
                            // normal demand loads left it.
                            if (getUnlimitedDepthForQuickLink)
                            {
                                DocumentFolderCollection dfc = null;
                                folders = CatalogBrowser.GetFoldersFromCache(ref dfc, ftccol[0].Folder, true, _pageNumber, _pageSize).GetSubFoldersFromTree(ftccol[0].Folder);
                            }
                            else
                                folders = CatalogBrowser.GetFoldersFromCache(ref _subFoldersAndAllParentFolders, ftccol[0].Folder, false, _pageNumber, _pageSize).GetSubFoldersFromTree(ftccol[0].Folder);

                            foreach (string folder in folders)
                            {
                                // Child names are relative to the root. The combined path is used
                                // both as the child's FullPath and to compute its depth.
                                string newPath = Path.Combine(ftccol[0].Folder, folder);
                                FolderInfos.Add(FolderInfo.CreateFromNotEncrypted(parent.CatalogName, parent.CatalogId, false, false, newPath, DocumentFolder.GetFolderDepth(newPath)));
                            }
                        }
                        catch { }
                    }
                }
            }                  
            else // fetch all subfolders of the given folder that have at least one doc of section type
            {
                try
                {
                    IEnumerable<string> folders;

                    if (getUnlimitedDepthForQuickLink)
                    {
                        DocumentFolderCollection dfc = null;
                        folders = CatalogBrowser.GetFoldersFromCache(ref dfc, parent.FullPath, true, _pageNumber, _pageSize).GetSubFoldersFromTree(parent.FullPath);
                    }
                    else
                        folders = CatalogBrowser.GetFoldersFromCache(ref _subFoldersAndAllParentFolders, parent.FullPath, false, _pageNumber, _pageSize).GetSubFoldersFromTree(parent.FullPath);

                    foreach (string folder in folders)
                    {
                        // Same relative-to-absolute join as the single-root branch, but anchored
                        // at the parent folder's own FullPath.
                        string newPath = Path.Combine(parent.FullPath, folder);
                        FolderInfos.Add(FolderInfo.CreateFromNotEncrypted(parent.CatalogName, parent.CatalogId, false, false, newPath, DocumentFolder.GetFolderDepth(newPath)));
                    }
                }
                catch { }
            }

            return FolderInfos;
        }
        #endregion
        #region Anthem Methods
        /// <summary>
        /// Returns an empty string on success, otherwise a localized message, and any exception
        /// becomes that message plus the exception text. Checks run in this order: data path,
        /// multi-root, permission (any of add, edit or meta-edit in the catalog), empty name,
        /// containment, existing record. Only then does it write.
        /// </summary>
        [Anthem.Method]
        public string AjaxCreateFolder(string parentNodeDataPath, string newFolderName)
        {
            try
            {
                if (string.IsNullOrEmpty(parentNodeDataPath))
                    return GetLocalResourceObject("SR_CreateFolderFailedInvalidData").ToString();

                FolderInfo parentInfo = FolderInfo.CreateFromEncrypted(Server.UrlDecode(parentNodeDataPath));

                // Reject if trying to add at the catalog root when catalog has multiple roots.
                // Just a precaution, since the context menu options should be hidden in this case.
                if (parentInfo.IsCatalogRoot && !parentInfo.IsFolderRoot) 
                    return GetLocalResourceObject("SR_CreateFolderFailedMultipleRoots").ToString();

                // check if user has folder create permission
                _currentUser = myUtil.GetCurrentUser(this.Page);
                if (!_currentUser.HasSpecifiedPermissionForAnyDocTypeInCatalog("AllowDocAdd", parentInfo.CatalogId, false) &&
                    !_currentUser.HasSpecifiedPermissionForAnyDocTypeInCatalog("AllowDocEdit", parentInfo.CatalogId, false) &&
                    !_currentUser.HasSpecifiedPermissionForAnyDocTypeInCatalog("AllowDocMetaEdit", parentInfo.CatalogId, false))
                    return GetLocalResourceObject("SR_CreateFolderFailedNoPermission").ToString();

                // Reject if the new folder name is empty
                if (newFolderName.Trim().Length < 1)
                    return GetLocalResourceObject("SR_CreateFolderFailedNameEmpty").ToString();

                // Path.Combine returns the second argument alone when it is rooted, and a name
                // containing ".." can climb above the parent. The containment check that follows
                // turns both cases away.
                string newPath = Path.Combine(parentInfo.FullPath, newFolderName.Trim());

                // Reject if the new folder would not lie below the parent folder
                if (!IsPathWithinFolder(parentInfo.FullPath, newPath))
                    return GetLocalResourceObject("SR_CreateFolderFailedInvalidData").ToString();

                // Reject if there is already a folder mapped to that folder
                DocumentFolder df = new DocumentFolder();
                if (df.LoadByFolder(newPath))
                    return GetLocalResourceObject("SR_CreateFolderFailedAlreadyExists").ToString();

                // Add to database first
                using (DatabaseTransactionScope transSc = new DatabaseTransactionScope())
                {
                    DocumentFolder.AddFolderAndParents(newPath, null);

                    if (!Directory.Exists(newPath))
                        Directory.CreateDirectory(newPath);

                    transSc.Complete();
                }

                return "";
            }
            catch (Exception ex)
            {
                return GetLocalResourceObject("SR_CreateFolderFailed").ToString() + Environment.NewLine + Environment.NewLine + ex.Message;
            }
        }
        [Anthem.Method]
        public string AjaxRenameFolder(string nodeDataPath, string newFolderName)
        {
            try
            {
                if (string.IsNullOrEmpty(nodeDataPath))
                    return GetLocalResourceObject("SR_RenameFolderFailedInvalidData").ToString();

                FolderInfo fi = FolderInfo.CreateFromEncrypted(Server.UrlDecode(nodeDataPath));
                // Neither a catalog node nor a root folder node can be renamed. Only folders below
                // a root qualify.
                if (fi.IsCatalogRoot)
                    return GetLocalResourceObject("SR_RenameFolderFailedIsCatalog").ToString();

                if (fi.IsFolderRoot)
                    return GetLocalResourceObject("SR_RenameFolderFailedMultipleRoots").ToString();

                _currentUser = myUtil.GetCurrentUser(this.Page);
                if (!_currentUser.HasSpecifiedPermissionForAnyDocTypeInCatalog("AllowDocEdit", fi.CatalogId, false) &&
                    !_currentUser.HasSpecifiedPermissionForAnyDocTypeInCatalog("AllowDocMetaEdit", fi.CatalogId, false))
                    return GetLocalResourceObject("SR_RenameFolderFailedNoPermission").ToString();

                // Reject if the new folder name is empty
                if (newFolderName.Trim().Length < 1)
                    return GetLocalResourceObject("SR_RenameFolderFailedNameEmpty").ToString();

                // Trailing separators are trimmed so FilePath.GetDirectory returns the real parent
                // rather than the folder itself. Example: \\srv\A\B\ becomes \\srv\A\B, the parent
                // is \\srv\A, and the new path is \\srv\A\NewName.
                string oldPath = fi.FullPath.TrimEnd('\\', '/');
                string parentPath = FilePath.GetDirectory(oldPath) ?? oldPath;
                string newPath = Path.Combine(parentPath, newFolderName.Trim());

                // Reject if the renamed folder would not lie below the parent folder
                if (!IsPathWithinFolder(parentPath, newPath))
                    return GetLocalResourceObject("SR_RenameFolderFailedInvalidData").ToString();

                // Reject if there is already a folder mapped to that folder
                DocumentFolder df = new DocumentFolder();
                if ((Path.GetFileName(fi.FullPath).ToLowerInvariant() != newFolderName.Trim().ToLowerInvariant()) && df.LoadByFolder(newPath))
                    return GetLocalResourceObject("SR_RenameFolderFailedAlreadyExists").ToString();

                // Rename in database first
                DocumentFolderCollection.RenameFolder(fi.FullPath, newPath, fi.CatalogId);

                return "";
            }
            catch (Exception ex)
            {
                return GetLocalResourceObject("SR_RenameFolderFailed").ToString() + Environment.NewLine + Environment.NewLine + ex.Message;
            }
        }
        /// <summary>
        /// Deletes only an empty, unreferenced folder. It is rejected when it has subfolder
        /// records, documents in its record, any file or directory left on disk, or workflow
        /// actions pointing at its record. The check messages are returned in that order.
        /// </summary>
        [Anthem.Method]
        public string AjaxDeleteFolder(string nodeDataPath)
        {
            try
            {
                if (string.IsNullOrEmpty(nodeDataPath))
                    return GetLocalResourceObject("SR_DeleteFolderFailedInvalidData").ToString();

                FolderInfo fi = FolderInfo.CreateFromEncrypted(Server.UrlDecode(nodeDataPath));
                if (fi.IsCatalogRoot)
                    return GetLocalResourceObject("SR_DeleteFolderFailedIsCatalog").ToString();

                if (fi.IsFolderRoot)
                    return GetLocalResourceObject("SR_DeleteFolderFailedMultipleRoots").ToString();

                _currentUser = myUtil.GetCurrentUser(this.Page);
                // Check if user does not have permissions to delete
                if (!_currentUser.HasSpecifiedPermissionForAnyDocTypeInCatalog("AllowDocDelete", fi.CatalogId, false))
                    return GetLocalResourceObject("SR_DeleteFolderFailedNoPermission").ToString();

                bool hasSubFolders = false;
                // Check if this folder has subfolders
                if (DocumentFolderCollection.GetSubFolderCount(fi.FullPath, fi.FolderDepth) > 0)
                    hasSubFolders = true;

                bool folderHasDocuments = false;
                // Check if this folder has documents
                DocumentFolder df = new DocumentFolder();
                bool isInDbSuccessfully = false;
                // The assignment records whether a folder record exists. A folder that exists only
                // on disk skips the document count, the workflow check and the record deletion.
                if (isInDbSuccessfully = df.LoadByFolder(fi.FullPath))
                    folderHasDocuments = df.HasDocuments();

                if (hasSubFolders | folderHasDocuments)
                    return GetLocalResourceObject("SR_DeleteFolderFailedSubItems").ToString();


                // Check server for any remaining files or subfolders
                if (Directory.Exists(fi.FullPath) && Directory.GetFileSystemEntries(fi.FullPath).Length > 0)
                    return GetLocalResourceObject("SR_DeleteFolderFailedServerSubItems").ToString();

                WorkflowActionCollection actions = new WorkflowActionCollection();
                if (isInDbSuccessfully)
                {
                    if (WorkflowActionCollection.GetCountByDocumentFolder(df.Id.Value) > 0)
                        return GetLocalResourceObject("SR_DeleteFolderFailedWorkflowAction").ToString();
                }

                // Do not delete from server first in cases where database prevents folder deletion
                using (DatabaseTransactionScope transSc = new DatabaseTransactionScope())
                {
                    // The record is marked deleted and saved before the directory is removed. A
                    // non-recursive Directory.Delete that throws leaves the scope without
                    // Complete.
                    if (isInDbSuccessfully)
                    {
                        df.MarkAsDeleted();
                        df.Save();
                    }

                    if (Directory.Exists(fi.FullPath))
                        Directory.Delete(fi.FullPath, false);

                    transSc.Complete();
                }

                return "";
            }
            catch (Exception ex)
            {
                return GetLocalResourceObject("SR_DeleteFolderFailed").ToString() + Environment.NewLine + Environment.NewLine + ex.Message;
            }
        }
        /// <summary>
        /// Stores a DragDrop record whose UploadQueryString is "?fi=" followed by the data path as
        /// received. It returns the record id as 32 hex digits without hyphens (format "N").
        /// </summary>
        [Anthem.Method]
        public string GetDragDropUploadId(string nodeDataPath)
        {
            string queryString = "?fi=" + nodeDataPath;

            DragDrop dd = new DragDrop();
            dd.AddNew();
            dd.UploadQueryString = queryString;
            dd.Save();

            return dd.Id.Value.ToString("N");
        }
        /// <summary>
        /// Unlike the other AJAX methods, failures here throw exceptions instead of returning a
        /// message. On success it stores the URL-decoded encrypted FolderInfo in a new session
        /// record and returns that record's id in "N" format.
        /// </summary>
        [Anthem.Method]
        public string GetDocumentPropertiesSessionId(string nodeDataPath)
        {
            if (string.IsNullOrEmpty(nodeDataPath))
                throw new Exception(GetLocalResourceObject("SR_ShowPropertiesFailedInvalidData").ToString());

            FolderInfo fi = FolderInfo.CreateFromEncrypted(Server.UrlDecode(nodeDataPath));

            if (fi.IsCatalogRoot && !fi.IsFolderRoot)
                throw new Exception(GetLocalResourceObject("SR_ShowPropertiesFailedMultipleRoots").ToString());

            DocumentFolder df = new DocumentFolder();
            if (!df.LoadByFolder(fi.FullPath))
                throw new Exception(GetLocalResourceObject("SR_ShowPropertiesFailedDoesNotExist").ToString());

            // Add session with folder info to database
            FolderPropertiesSession session = new FolderPropertiesSession();
            session.AddNew();
            session.FolderInfoEncrypted = Server.UrlDecode(nodeDataPath);
            session.Save();

            return session.Id.Value.ToString("N");
        }
        /// <summary>
        /// Records which folder should show which page on the next request. HttpSessionState.Add
        /// overwrites an earlier pair stored under the same key, so only the latest request counts.
        /// </summary>
        [Anthem.Method]
        public string AjaxSetNodePage(string dataPath, int page)
        {
            FolderInfo nodeInfo = FolderInfo.CreateFromEncrypted(Server.UrlDecode(dataPath));

            try
            {
                Session.Add(session_BrowseTreeNodePageKeyValuePair, new KeyValuePair<string, int>(nodeInfo.FullPath, page));
            }
            catch
            {
                return GetLocalResourceObject("SR_SetNodePageFailed").ToString();
            }

            return "";
        }
        #endregion        
        #region Helper Class
        /// <summary>
        /// Node state that travels through the client inside DataPath as one encrypted,
        /// pipe-separated string. The private constructors force creation through the two
        /// factories, and a new instance starts with both root flags true and PageCount 1.
        /// </summary>
        public class FolderInfo
        {
            public static FolderInfo CreateFromEncrypted(string encryptedFolderInfo)
            {
                FolderInfo fi = new FolderInfo(encryptedFolderInfo);
                return fi;
            }
            public static FolderInfo CreateFromNotEncrypted(string catalogName, Guid catalogId, bool isCatalogRoot, bool isFolderRoot, string folderPath, int folderDepth)
            {
                FolderInfo fi = new FolderInfo();

                fi.CatalogName = catalogName;
                fi.CatalogId = catalogId;
                fi.IsCatalogRoot = isCatalogRoot;
                fi.IsFolderRoot = isFolderRoot;
                fi.FullPath = folderPath;
                fi.FolderDepth = folderDepth;

                return fi;
            }
            /// <summary>
            /// Both constants feed every encrypt and decrypt call here. Strings produced before
            /// either value changes will no longer decrypt to the same fields.
            /// </summary>
            private const string passPhrase = "PASSPHRASE_PLACEHOLDER";
            private const string initVector = "INITVECTOR_16CHR";

            private FolderInfo() { }
            private FolderInfo(string encryptedFolderInfo)
            {
                SetFromEncrypted(encryptedFolderInfo);
            }

            private int _folderDepth;            
            private string _catalogName = "";
            private Guid _catalogId = Guid.Empty;
            private bool _isCatalogRoot = true;
            private bool _isFolderRoot = true;
            private string _fullPath = "";
            private string _nodeId = "";
            private int _pageCount = 1;
            public string CatalogName
            {
                get { return _catalogName; }
                set { _catalogName = value; }
            }
            public Guid CatalogId
            {
                get { return _catalogId; }
                set { _catalogId = value; }
            }
            public bool IsCatalogRoot
            {
                get { return _isCatalogRoot; }
                set { _isCatalogRoot = value; }
            }
            public bool IsFolderRoot
            {
                get { return _isFolderRoot; }
                set { _isFolderRoot = value; }
            }
            public string FullPath
            {
                get { return _fullPath; }
                set {
                    // FullPath is normalized: null becomes "", and a non-empty path gets a
                    // trailing backslash, so "\\srv\A" is stored as "\\srv\A\". Path comparisons
                    // elsewhere, such as the page-request match, see this form.
                    _fullPath = (value == null) ? "" : value;
                    if (!string.IsNullOrEmpty(_fullPath) && !_fullPath.EndsWith("\\", StringComparison.InvariantCulture))
                        _fullPath += "\\";
                }
            }
            public int FolderDepth
            {
                get { return _folderDepth; }
                set { _folderDepth = value; }
            }
            public string NodeId
            {
                get { return _nodeId; }
                set { _nodeId = value; }
            }
            public int PageCount
            {
                get { return _pageCount; }
                set { _pageCount = value; }
            }
            public string LastFolder
            {
                get { return PathUtility.GetLastFolderOrFile(this.FullPath, @"\"); }
            }
            public string FolderInfoEncrypted
            {
                get
                {
                    // The field order is path, catalog-root flag, folder-root flag, catalog id,
                    // catalog name, node id, page count and depth. SetFromEncrypted reads the same
                    // order, so both places must change together.
                    string rawValue = FullPath + "|" +
                        (IsCatalogRoot ? "1" : "0") + "|" +
                        (IsFolderRoot ? "1" : "0") + "|" +
                        CatalogId.ToString() + "|" +
                        CatalogName + "|" +
                        NodeId + "|" +
                        PageCount.ToString() + "|" +
                        FolderDepth.ToString();
                    return RijndaelEnhancedFips.QuickEncrypt(rawValue, passPhrase, initVector);
                }
            }
            private void SetFromEncrypted(string encryptedFolderInfo)
            {
                string rawValue = RijndaelEnhancedFips.QuickDecrypt(encryptedFolderInfo, passPhrase, initVector);
                // The split is capped at 8 parts, so the last field keeps any extra text. Fewer
                // than 8 parts, or a bad Guid or number, throws to the caller.
                string[] parts = rawValue.Split(new char[] { '|' }, 8, StringSplitOptions.None);
                FullPath = parts[0];
                IsCatalogRoot = (parts[1] == "1" ? true : false);
                IsFolderRoot = (parts[2] == "1" ? true : false);
                CatalogId = new Guid(parts[3]);
                CatalogName = parts[4];
                NodeId = parts[5];
                // The values go back through the property setters, so FullPath is normalized again
                // on decryption.
                PageCount = int.Parse(parts[6]);
                FolderDepth = int.Parse(parts[7]);
            }
        }
        #endregion
    }
}
