/*
 * Sets up the document results grid page across the page lifecycle. OnInit restores the saved
 * view-state key from the session and reads query-string flags to pick one grid mode. It then
 * builds menus, registers client script variables and prepares the column layout. OnLoad hides
 * menu items according to edition, settings, permissions and guest status, then builds the grid on
 * the first request. OnLoadComplete rebuilds when bindDataInPost is set and restores grid state,
 * and OnPreRender reapplies sorting and picks the pager style. Anthem callbacks return early from
 * all four stages, and string-keyed session entries carry state such as the grid type, quick link
 * and folder path.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Linq;

using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Dravobex.ContentCentral.SearchEngine;
using Dravobex.ContentCentral.WebUI.Security;
using Dravobex.ContentCentral.WebUI.Users;
using static Dravobex.ContentCentral.WebUI.Folders.FoldersInput;

using Infragistics.Web.UI.GridControls;
using Infragistics.Web.UI.NavigationControls;

using EntitySpaces.Interfaces;
using DravobexNetExt = Dravobex.NetExt;

namespace Dravobex.ContentCentral.WebUI.Actions {
    #region DocumentResults

    public partial class DocumentResults : SecurityBasePage {
        public System.Data.DataTable dtResults;
        private int recordTotal = 0;
        public bool ThisIsForSaveAllResults = false;
        /// <summary>
        /// Set in OnInit when the packet search or all-versions flag is present. It picks which
        /// session key holds the view-state key, so these embedded modes and the main grid keep
        /// separate saved keys.
        /// </summary>
        private bool ThisIsInIframe = false;

        /// <summary>
        /// Session key read on postback to restore the view-state key for the main grid; the next
        /// constant serves the embedded modes.
        /// </summary>
        private const string session_DocumentResultsViewStateKey = "session_DocumentResultsViewStateKey";
        private const string session_IframeDocumentResultsViewStateKey = "session_IframeDocumentResultsViewStateKey";

        /// <summary>
        /// Session key for the grid type name stored on the first request, compared on postback to
        /// decide whether global settings are reloaded from the database.
        /// </summary>
        private const string sessionGridType = "sessionGridType";

        private Dravobex.ContentCentral.SearchEngine.Engine admSE;
        public const string disabledThumbnail = "disabledThumbnail";
        private Dravobex.ContentCentral.BusinessObjects.Packet packet;
        private Dravobex.ContentCentral.BusinessObjects.Document packetPrimaryDocument;
        public Dravobex.ContentCentral.BusinessObjects.User currentUser;
        /// <summary>
        /// Chosen in OnInit from the query-string flags. When several flags are present, the last
        /// matching check wins, so retention overrides every earlier one.
        /// </summary>
        public GridColumn.TypeOfGrid gridType;
        private bool resetGridState;
        /// <summary>
        /// Read from the session in OnInit, and only for the Search grid type.
        /// </summary>
        public bool searchAllVersions;
        private bool bindDataInPost;
        /// <summary>
        /// Set only in the approval queue for users whose DisableAPSelect option is on.
        /// </summary>
        public bool disableAPSelect;
        /// <summary>
        /// Parsed from the id query value. It holds Guid.Empty when that value is not a valid Guid
        /// and stays null when no id is given.
        /// </summary>
        public Guid? quickLinkId;
        private bool packetSearchIsByUserSearch;
        private GridSettings gridSettings;
        private ApprovalProcessSettings apSettings;
        private WorkQueueSettings wqSettings;
        private FolderSettings folderSettings;
        private DocPropsSettings docPropsSettings;
        private Dictionary<string, int> fieldTally;
        /// <summary>
        /// Top margin for the generic thumbnail, computed in OnInit from the thumbnail width when
        /// thumbnails are enabled.
        /// </summary>
        private int genericThumbnailMarginTop;

        protected System.Web.UI.HtmlControls.HtmlGenericControl styleHead;
        protected System.Web.UI.HtmlControls.HtmlGenericControl gridResultsBody;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected Infragistics.Web.UI.WebScriptManager WebScriptManager1;
        protected Infragistics.Web.UI.NavigationControls.WebDataMenu uwmResultsMenu;
        protected System.Web.UI.WebControls.ImageButton ibRefresh;
        protected System.Web.UI.WebControls.DropDownList listCatalogAndDocTypes;
        protected System.Web.UI.WebControls.LinkButton lbMyQueue;
        protected System.Web.UI.WebControls.LinkButton lbAdminQueue;
        protected System.Web.UI.WebControls.LinkButton lbHistoryQueue;
        protected System.Web.UI.WebControls.Label lblPacketCompletion;
        protected System.Web.UI.WebControls.LinkButton lbRemoveSorting;
        protected System.Web.UI.WebControls.LinkButton lbRemoveFilters;
        protected System.Web.UI.WebControls.LinkButton lbShowAll;
        protected System.Web.UI.WebControls.PlaceHolder phDragDropUploadContainer;
        protected System.Web.UI.WebControls.PlaceHolder phContentDirectorApplet;
        protected System.Web.UI.WebControls.Label labelResults;
        protected System.Web.UI.WebControls.ImageButton ibExportToExcel;
        protected System.Web.UI.HtmlControls.HtmlGenericControl divGrid;
        protected Infragistics.Web.UI.GridControls.WebDataGrid wgResults1;
        protected Infragistics.Web.UI.GridControls.WebExcelExporter WebExcelExporter1;

        #region Constructor

        /// <summary>
        /// Restores the view-state key before base.OnInit runs, then fixes the grid mode, menus,
        /// client flags and column layout so later stages and postback events find them in place.
        /// </summary>
        protected override void OnInit(EventArgs e) {

            // Both the packet search and the all-versions search count as the embedded mode;
            // either flag alone is enough.
            if ((Request.QueryString["packetsearch"] != null) && (Request.QueryString["packetsearch"] == "1")) {
                ThisIsInIframe = true;
            }
            if ((Request.QueryString["allversions"] != null) && (Request.QueryString["allversions"] == "1")) {
                ThisIsInIframe = true;
            }
            if (ThisIsInIframe) {
                // Only postbacks restore a key. On the first request nothing is reserved, and a
                // missing session value is skipped.
                if ((IsPostBack) && (Session[session_IframeDocumentResultsViewStateKey] != null)) {
                    SetViewStateKeyReservedForLoad((string)Session[session_IframeDocumentResultsViewStateKey]);
                }
            } else {
                if ((IsPostBack) && (Session[session_DocumentResultsViewStateKey] != null)) {
                    SetViewStateKeyReservedForLoad((string)Session[session_DocumentResultsViewStateKey]);
                }
            }
            base.OnInit(e);

            Anthem.Manager.Register(this);
            // The user and user id are set here, before any of the mode checks below read user
            // options.
            currentUser = myUtil.GetCurrentUser(this);
            currentUserId = currentUser.Id.Value;
            // Emits e.g. var postback = false; on the first request, because the bool text True or
            // False is lowered to match script syntax.
            ClientScript.RegisterStartupScript(GetType(), "PostBackStatus", "var postback = " + IsPostBack.ToString().ToLower() + ";", true);

            // register an empty template for the grid so it still has 
            // column header info available
            wgResults1.EmptyRowsTemplate = new CustomEmptyRowsTemplate((String)GetLocalResourceObject("SR_GridEmpty"));

            // Menus are built before the mode checks, which disable or hide menu items by key.
            SetLocalizedJavscriptItems();
            BuildMenus();

            // if this is the file browser
            FolderInfo browseFolderInfo = null;
            // Catalog browsing: the folder info returned by SetCatalogBrowserVariables is used
            // later to build the drag-and-drop area, but only when a path was given.
            if ((Request.QueryString["browsecatalog"] != null) && (Request.QueryString["browsecatalog"] == "1")) {
                gridType = GridColumn.TypeOfGrid.BrowseCatalog;
                if (Request.QueryString["path"] != null) {
                    // keep encrypted path - make it available to others
                    string pathEncryptedString = Request.QueryString["path"];
                    // The path is stored still encrypted so other pages can read it; nothing here
                    // decrypts it.
                    Session.Add("parmDocumentResults_BrowseFolderPathEncrypted_string", pathEncryptedString);
                    browseFolderInfo = SetCatalogBrowserVariables(pathEncryptedString);

                    // if we're at the root, don't allow editing of the catalog.
                    if (this.browsePath == "") {
                        // disable edit catalog item
                        DisableMenuItem(typeof(UserMenuEditType).Name);
                    }
                }
            }

            // if this is the packet page
            if ((this.Request.QueryString["packetsearch"] != null) && (this.Request.QueryString["packetsearch"] == "1")) {
                // Packet search variables are set before the grid type changes; this flag also
                // made ThisIsInIframe true above.
                SetPacketSearchVariables();
                this.gridType = GridColumn.TypeOfGrid.PacketSearch;
            }
            // if this is the field only search page
            if ((this.Request.QueryString["fieldonlysearch"] != null) && (this.Request.QueryString["fieldonlysearch"] == "1")) {
                this.gridType = GridColumn.TypeOfGrid.FieldOnlySearch;
            }
            // if this is the checked out page
            if ((this.Request.QueryString["checkedout"] != null) && (this.Request.QueryString["checkedout"] == "1")) {
                // Every mode registers its help page under the same key helpChange. ASP.NET
                // ignores a later startup script with a type and key already registered, so with
                // several flags the first help page is kept while gridType follows the last flag.
                string codingQueueScript = "window.ccTop.helpLocation = 'User/c_managing_checkoutin_checkin.html';";
                ClientScript.RegisterStartupScript(GetType(), "helpChange", codingQueueScript, true);
                this.gridType = GridColumn.TypeOfGrid.CheckedOut;
            }
            // if this is the coding queue
            if ((this.Request.QueryString["codingqueue"] != null) && (this.Request.QueryString["codingqueue"] == "1")) {
                string codingQueueScript = "window.ccTop.helpLocation = 'User/c_capturing_codingqueue.html';";
                ClientScript.RegisterStartupScript(GetType(), "helpChange", codingQueueScript, true);
                this.gridType = GridColumn.TypeOfGrid.CodingQueue;
            }
            // if this is the admin coding queue
            if ((this.Request.QueryString["admincodingqueue"] != null) && (this.Request.QueryString["admincodingqueue"] == "1")) {
                string codingQueueScript = "window.ccTop.helpLocation = 'User/c_capturing_codingqueue.html';";
                ClientScript.RegisterStartupScript(GetType(), "helpChange", codingQueueScript, true);

                // isAdminQueue = 1 is set by the admin coding, admin approval and admin work
                // queues.
                string isAdminQueueScript = "isAdminQueue = 1;";
                ClientScript.RegisterStartupScript(GetType(), "isAdminQueueChange", isAdminQueueScript, true);

                this.gridType = GridColumn.TypeOfGrid.AdminCodingQueue;
            }
            // if this is the all versions search
            if ((this.Request.QueryString["allversions"] != null) && (this.Request.QueryString["allversions"] == "1")) {
                this.gridType = GridColumn.TypeOfGrid.AllVersions;
                this.gridResultsBody.Attributes["onload"] = "SetRow(0);";
            }
            // if this is the approval queue
            if ((this.Request.QueryString["approvalqueue"] != null) && (this.Request.QueryString["approvalqueue"] == "1")) {
                string approvalProcessScript = "window.ccTop.helpLocation = 'User/c_managing_approvalprocess.html';";
                ClientScript.RegisterStartupScript(GetType(), "helpChange", approvalProcessScript, true);

                // The user approval queue sets isApprovalQueue; the admin approval queue sets
                // isAdminQueue instead.
                string isApprovalQueueScript = "isApprovalQueue = 1;";
                ClientScript.RegisterStartupScript(GetType(), "isApprovalQueueChange", isApprovalQueueScript, true);

                // set up so we can disable the select column
                if (currentUser.DisableAPSelect.Value) {
                    disableAPSelect = true;
                    // The sort column setting is taken along with the select flag so both reach
                    // the grid together.
                    disableAPSelectSortColumn = currentUser.DisableAPSelectSortColumn;
                    string disableAPSelectScript = "disableAPSelect = 1;";
                    ClientScript.RegisterStartupScript(GetType(), "disableAPSelectChange", disableAPSelectScript, true);
                }

                this.gridType = GridColumn.TypeOfGrid.ApprovalQueue;
            }
            // if this is the approval queue for administrators
            if ((this.Request.QueryString["adminapprovalqueue"] != null) && (this.Request.QueryString["adminapprovalqueue"] == "1")) {
                string approvalProcessScript = "window.ccTop.helpLocation = 'User/c_managing_approvalprocess.html';";
                ClientScript.RegisterStartupScript(GetType(), "helpChange", approvalProcessScript, true);

                string isAdminQueueScript = "isAdminQueue = 1;";
                ClientScript.RegisterStartupScript(GetType(), "isAdminQueueChange", isAdminQueueScript, true);

                this.gridType = GridColumn.TypeOfGrid.AdminApprovalQueue;
            }
            // if this is the approval history queue
            if ((this.Request.QueryString["historyapprovalqueue"] != null) && (this.Request.QueryString["historyapprovalqueue"] == "1")) {
                string approvalProcessScript = "window.ccTop.helpLocation = 'User/c_managing_approvalprocess.html';";
                ClientScript.RegisterStartupScript(GetType(), "helpChange", approvalProcessScript, true);

                this.gridType = GridColumn.TypeOfGrid.HistoryApprovalQueue;
            }
            // if this is the work queue
            if ((this.Request.QueryString["workqueue"] != null) && (this.Request.QueryString["workqueue"] == "1")) {
                string workQueueScript = "window.ccTop.helpLocation = 'User/c_managing_workqueue.html';";
                ClientScript.RegisterStartupScript(GetType(), "helpChange", workQueueScript, true);

                this.gridType = GridColumn.TypeOfGrid.WorkQueue;
            }
            // if this is the work queue for administrators
            if ((this.Request.QueryString["adminworkqueue"] != null) && (this.Request.QueryString["adminworkqueue"] == "1")) {
                string workQueueScript = "window.ccTop.helpLocation = 'User/c_managing_workqueue.html';";
                ClientScript.RegisterStartupScript(GetType(), "helpChange", workQueueScript, true);

                string isAdminQueueScript = "isAdminQueue = 1;";
                ClientScript.RegisterStartupScript(GetType(), "isAdminQueueChange", isAdminQueueScript, true);

                this.gridType = GridColumn.TypeOfGrid.AdminWorkQueue;
            }
            // if this is the retention queue
            if ((this.Request.QueryString["retention"] != null) && (this.Request.QueryString["retention"] == "1")) {
                string retentionScript = "window.ccTop.helpLocation = 'User/c_managing_retention.html';";
                ClientScript.RegisterStartupScript(GetType(), "helpChange", retentionScript, true);

                this.gridType = GridColumn.TypeOfGrid.Retention;
            }

            // On the first request the grid type is stored and global items are loaded from the
            // database. A postback with the same stored type skips the reload, and a different
            // type leaves the flag as it was.
            if (IsPostBack == false) {
                this.Session.Add(sessionGridType, this.gridType.ToString());
                loadGlobalItemsFromDatabase = true;
            } else if (this.Session[sessionGridType] != null) {
                if ((GridColumn.TypeOfGrid)System.Enum.Parse(typeof(GridColumn.TypeOfGrid), (string)this.Session[sessionGridType]) == this.gridType) {
                    loadGlobalItemsFromDatabase = false;
                }
            }
            // load global session variables (fixes a potential session state error)
            LoadGlobalSettings();

            // set up doc properties if we're in the coding queue, 
            // or we came from the catalog 
            if ((this.gridType == GridColumn.TypeOfGrid.CodingQueue) ||
                (this.gridType == GridColumn.TypeOfGrid.AdminCodingQueue)) {
                // only do this part if we're in the coding queue
                if (folderSettings.OpenDocumentPropertiesInCodingQueue) {
                    // only do this part if the user has this set
                    if (this.currentUser.UserOptions.AutoOpenFirstDoc == true) {
                        // call javascript menu function to mimic clicking on the doc prop menu tool item
                        string showDocPropsScript = @"var showDocProps = 1; function showDocPropsFrame() { 
                    var mnu = $IG.WebDataMenu.find('uwmResultsMenu');
		                if (mnu != null) {
		                    var items = mnu.getItems();
		                    if (items.get_length() > 0) {
		                        for (var index = 0; index < items.get_length(); index++) {
		                            var item = items.getItem(index);
		                            if (item != null && item.get_key() == '" + typeof(UserMenuModifyType).Name + @"') {
		                                var items2 = item.getItems();
		                                if (items.get_length() > 0) {
		                                    for (var index2 = 0; index2 < items2.get_length(); index2++) {
		                                        var item2 = items2.getItem(index2);
		                                        if (item2 != null && item2.get_key() == '" + typeof(UserMenuModifyType).Name + UserMenuModifyType.Properties.ToString() + @"') {
		                                            menuSwitchHandler(item2, admGridRowInfos);
		                                        }
		                                    }
		                                }
		                            }
		                        }
		                    }
		                }
                    }";
                        // Defines showDocProps and showDocPropsFrame, which search the Modify menu
                        // for its Properties child and pass it to menuSwitchHandler as if clicked.
                        // It is added only in coding queue modes, with the folder setting and the
                        // user's AutoOpenFirstDoc both on.
                        ClientScript.RegisterStartupScript(GetType(), "dpScript", showDocPropsScript, true);
                    }
                }
            }

            // set the minimum column width
            if (gridSettings.MinimumColumnWidth > 0) {
                // A zero or negative minimum leaves the grid's own default column width.
                this.wgResults1.DefaultColumnWidth = gridSettings.MinimumColumnWidth;
            }

            // prepare thumbnail script
            if (gridSettings.EnableThumbnails) {
                // Starts the text of the client function loadThumbnails in thumbnailScript.
                thumbnailScript = "function loadThumbnails() {";
                // Centers the generic image: ThumbnailWidth 150 gives (150 - 50) / 2 = 50. The
                // division is on ints, so 151 also gives 50.
                genericThumbnailMarginTop = (int)(Math.Floor((double)((gridSettings.ThumbnailWidth - 50) / 2)));
            }

            // don't add things here if the grid type is the search all versions type or the packet search grid type
            if ((this.gridType != GridColumn.TypeOfGrid.AllVersions) && (this.gridType != GridColumn.TypeOfGrid.PacketSearch)) {
                // The embedded modes are left out so loading them does not overwrite the grid type
                // recorded for the main page in the same session.
                this.Session.Add(WebSessionKeys.WebSession_TypeOfGrid_PrimaryGridType, this.gridType);
            }

            // tells the client script which grid type we are using for saving the folder path cookies
            ClientScript.RegisterStartupScript(GetType(), "setGridType", string.Format("gridtype = '{0}';", this.gridType.ToString()), true);

            if (Session["parmDocumentResults_DataSetChanged"] != null) {
                if ((bool)Session["parmDocumentResults_DataSetChanged"]) {
                    // The flag is one-shot: it reaches the client once and is removed, so the next
                    // request does not report it again.
                    ClientScript.RegisterStartupScript(GetType(), "dataSetChangedScript", "dataSetChanged = true;", true);
                    Session.Remove("parmDocumentResults_DataSetChanged");
                }
            }

            // get the quick link id if there is one - don't erase previous one if there isn't
            if (Request.QueryString["id"] != null) {
                try {
                    // A malformed id sets quickLinkId to Guid.Empty and leaves the session entry
                    // untouched. Either way the Show All link appears and the grid state is reset.
                    this.quickLinkId = new Guid(Request.QueryString["id"].Trim());
                    this.Session.Add("parmDocumentResults_QuickLinkId_Guid", this.quickLinkId);
                } catch {
                    this.quickLinkId = Guid.Empty;
                }
                this.lbShowAll.Visible = true;
                this.resetGridState = true;
            } else {
                // With no id in the query, the stored quick link id is removed from the session.
                this.Session.Remove("parmDocumentResults_QuickLinkId_Guid");
            }

            // if we're anthem ajax, bail out here...
            if (Anthem.Manager.IsCallBack) {
                // Callbacks stop here, after mode and settings are known. The drag-and-drop area,
                // content director and column definitions are built only on full requests.
                return;
            }

            if (browseFolderInfo != null) {
                // browseFolderInfo is non-null only in catalog browsing with a path.
                BuildDragDropArea(browseFolderInfo);
            }

            // build the content director item if triggered - don't use in coding queue mode
            if (this.gridType != GridColumn.TypeOfGrid.CodingQueue) {
                // Skipped only for the user coding queue; the admin coding queue still builds it.
                BuildContentDirectorArea();
            }

            // The user's saved result fields are loaded before either column builder below runs.
            LoadUserGridResultsFields(this.userGridResultsFields, true);

            if (this.gridType == GridColumn.TypeOfGrid.Search) {
                if (Session["parmSearchResults_SearchAllVersions_bool"] != null) {
                    searchAllVersions = (bool)(Session["parmSearchResults_SearchAllVersions_bool"]);
                }
                // The Search grid uses its own column builder; every other mode goes through
                // CreateColumnInfo.
                CreateSearchColumnInfo();
            } else {
                CreateColumnInfo();

            }
        }
        #endregion

        #region OnLoad

        /// <summary>
        /// Runs after view state is loaded. It trims the menu, pushes user options to the client
        /// and sets the body script; on the first request only, it also shows queue links and
        /// builds the grid.
        /// </summary>
        protected override void OnLoad(EventArgs e) {

            base.OnLoad(e);
            // if we're anthem ajax, bail out here...
            if (Anthem.Manager.IsCallBack) {
                return;
            }

            // only show approval if the full version is enabled and the user has permissions
            if ((_edition != ContentCentralEdition.Enterprise) && (_edition != ContentCentralEdition.Hosting)) {
                HideMenuItem(typeof(UserMenuFileType).Name + UserMenuFileType.Approve.ToString());
                HideMenuItem(typeof(UserMenuFileType).Name + UserMenuFileType.RestartApproval.ToString());
                HideMenuItem(typeof(UserMenuApprovalQueueType).Name);
                HideMenuItem(typeof(UserMenuWorkQueueType).Name);
            }
            // Workgroup additionally loses EditPlus and Summary, on top of the items removed
            // above.
            if (_edition == ContentCentralEdition.Workgroup) {
                HideMenuItem(typeof(UserMenuModifyType).Name + UserMenuModifyType.EditPlus.ToString());
                HideMenuItem(typeof(UserMenuModifyType).Name + UserMenuModifyType.Summary.ToString());
            }

            // if stream pdf is left enabled, let user set preferences to disable it
            ViewerSettings viewerSettings = new ViewerSettings();
            // Streaming stays available only when enabled globally and not turned off in the
            // user's options.
            bool enablePDFStreaming = viewerSettings.EnablePDFStreaming && !this.currentUser.UserOptions.DisablePDFStreaming.Value;
            if (!enablePDFStreaming) {
                HideMenuItem(typeof(UserMenuPdfStreamingType).Name);
            }

            // if the user doesn't have share permissions for any docs, hide the Share/Unshare menu items
            if (!this.currentUser.HasSpecifiedPermissionForAnyDocType("AllowDocShare", true)) {
                HideMenuItem(typeof(UserMenuFileType).Name + UserMenuFileType.Share.ToString());
            }

            // handle guest users - eliminate menu items they can't use
            if (this.currentUser.IsGuest) {
                // Guests keep the check menu whole and, under File and Modify, only Print,
                // ContentDirector and Properties. Every other top-level menu is hidden, and
                // finding Properties relabels its parent as View.
                foreach (DataMenuItem dataMenuItem in this.uwmResultsMenu.Items) {
                    string dataMenuItemKey = dataMenuItem.Key.ToString();
                    if ((dataMenuItemKey == "menuCheck") || (dataMenuItemKey == typeof(UserMenuFileType).Name) || (dataMenuItemKey == typeof(UserMenuModifyType).Name)) {
                        foreach (DataMenuItem childDataMenuItem in dataMenuItem.Items) {
                            string childDataMenuItemKey = childDataMenuItem.Key.ToString();
                            // Keys are the type name joined with the enum value text, e.g.
                            // UserMenuModifyType plus Properties gives
                            // UserMenuModifyTypeProperties, matching the keys tested in the coding
                            // queue script.
                            if ((dataMenuItemKey != "menuCheck") && (childDataMenuItemKey != typeof(UserMenuFileType).Name + UserMenuFileType.Print) && (childDataMenuItemKey != typeof(UserMenuFileType).Name + UserMenuFileType.ContentDirector) && (childDataMenuItemKey != typeof(UserMenuModifyType).Name + UserMenuModifyType.Properties)) {
                                childDataMenuItem.Visible = false;
                            }
                            if (childDataMenuItemKey == typeof(UserMenuModifyType).Name + UserMenuModifyType.Properties) {
                                dataMenuItem.Text = LocalizedResources.SR_UserMenuView;
                                childDataMenuItem.Text = (string)GetLocalResourceObject("SR_Properties");
                            }
                        }
                    } else {
                        dataMenuItem.Visible = false;
                    }
                }
            }

            // check to see if the user has this setting - placed here so it gets called when using the form's search button
            UserOptions userOptions = new UserOptions();
            // A user without stored options gets a new record from AddNew, so the flags below are
            // read from it.
            if (!userOptions.LoadByPrimaryKey(this.currentUserId)) {
                userOptions.AddNew();
            }
            // Each option registers a client flag only when true; false registers nothing.
            if (userOptions.DoubleClickOpen.Value) {
                ClientScript.RegisterStartupScript(GetType(), "doubleClickOpen", "doubleClickOpen = true;", true);
            }
            if (userOptions.AutoOpenFirstDoc.Value) {
                ClientScript.RegisterStartupScript(GetType(), "autoOpenFirstDoc", @"showFirstDoc = true;
", true);
            }

            // build the dynamic theme properties
            SetThemeProperties();

            // register the load/resize javascript on the body tag
            this.gridResultsBody.Attributes["onload"] = "setTimeout(function () { loadResults(); }, 150);";
            this.gridResultsBody.Attributes["onresize"] = "setGridHeight();";
            this.gridResultsBody.Attributes["style"] = "margin:0px;padding:0px;overflow:hidden;background-color:#f3f3ef";

            // restore the pager setting when returning to the same grid and folder
            if (this.Session["parmGlobal_GridInfo_gridInfo"] != null) {
                // The saved page number is reused only on a first request for the same grid type
                // and folder. Reopening the same browse folder returns to its page, while a
                // different folder or grid type does not.
                this.gridInfo = (GridInfo)Session["parmGlobal_GridInfo_gridInfo"];
                if ((this.IsPostBack == false) && (this.gridInfo.GridType == this.gridType) && (this.gridInfo.FolderName == this.browsePath)) {
                    this.GridPageNumber = this.gridInfo.SelectedPageNumber;
                }
            }

            // Fax and mail hiding, the queue links and the first grid build happen only on the
            // first request. Postbacks rebuild the grid in OnLoadComplete, and only when
            // bindDataInPost is set.
            if (this.IsPostBack == false) {
                // disable fax and mail if no settings
                FaxSettings faxSettings = new FaxSettings();
                // Fax is hidden when no server type is set or the address is empty; mail is hidden
                // when no SMTP host is set.
                if ((faxSettings.ServerType == FaxServerType.None) || (string.IsNullOrEmpty(faxSettings.ServerAddress))) {
                    HideMenuItem(typeof(UserMenuFileType).Name + UserMenuFileType.Fax.ToString());
                }
                MailSettings mailSettings = new MailSettings();
                if (string.IsNullOrEmpty(mailSettings.SmtpHost)) {
                    HideMenuItem(typeof(UserMenuFileType).Name + UserMenuFileType.Mail.ToString());
                }
                DocTypeCollection dtColl = new DocTypeCollection();
                DocTypeCollection dtCollHistory = new DocTypeCollection();
                // Each queue links to its sibling queues. The admin link shows only when the
                // matching LoadByAdmin query returns document types, the history link only when
                // completed approval processes load for the user, and My Queue on the admin and
                // history views.
                switch (this.gridType) {
                    case GridColumn.TypeOfGrid.HistoryApprovalQueue:
                        // set up admin button
                        dtColl.LoadByAdminApprovalProcessSteps(this.currentUserId);
                        dtCollHistory.LoadByCompletedApprovalProcesses(this.currentUserId);
                        this.lbMyQueue.Visible = true;
                        this.lbAdminQueue.Visible = (dtColl.Count > 0);
                        break;
                    case GridColumn.TypeOfGrid.AdminApprovalQueue:
                        dtColl.LoadByAdminApprovalProcessSteps(this.currentUserId);
                        dtCollHistory.LoadByCompletedApprovalProcesses(this.currentUserId);
                        this.lbMyQueue.Visible = true;
                        this.lbHistoryQueue.Visible = (dtCollHistory.Count > 0);
                        break;
                    case GridColumn.TypeOfGrid.ApprovalQueue:
                        dtColl.LoadByAdminApprovalProcessSteps(this.currentUserId);
                        dtCollHistory.LoadByCompletedApprovalProcesses(this.currentUserId);
                        this.lbAdminQueue.Visible = (dtColl.Count > 0);
                        this.lbHistoryQueue.Visible = (dtCollHistory.Count > 0);
                        break;
                    case GridColumn.TypeOfGrid.WorkQueue:
                        // set up admin button
                        dtColl.LoadByAdminWQDs(this.currentUserId);
                        this.lbAdminQueue.Visible = (dtColl.Count > 0);
                        break;
                    case GridColumn.TypeOfGrid.AdminWorkQueue:
                        dtColl.LoadByAdminWQDs(this.currentUserId);
                        this.lbMyQueue.Visible = true;
                        break;
                    case GridColumn.TypeOfGrid.CodingQueue:
                        // set up admin button
                        dtColl.LoadByAdminPSDs(this.currentUserId);
                        this.lbAdminQueue.Visible = (dtColl.Count > 0);
                        break;
                    case GridColumn.TypeOfGrid.AdminCodingQueue:
                        dtColl.LoadByAdminPSDs(this.currentUserId);
                        this.lbMyQueue.Visible = true;
                        break;
                }
                // The grid is built last, after the menus and queue links are settled.
                this.BuildGrid(false);
            }

        }
        #endregion

        #region OnLoadComplete

        /// <summary>
        /// LoadComplete follows postback event handling, so a rebuild here sees changes made by
        /// those handlers. The rebuild runs even on callbacks, while grid state is restored only on
        /// full requests.
        /// </summary>
        protected override void OnLoadComplete(EventArgs e) {

            base.OnLoadComplete(e);
            if (this.bindDataInPost) {
                BuildGrid(false);
            }

            // if we're anthem ajax, bail out here...
            if (Anthem.Manager.IsCallBack) {
                return;
            }

            // get state for the grid (from the Session)
            RestoreGridState();

        }
        #endregion

        #region OnPreRender

        /// <summary>
        /// Runs last before rendering: on full requests it reapplies the page's sort list to the
        /// grid and chooses the pager style.
        /// </summary>
        protected override void OnPreRender(EventArgs e) {
            base.OnPreRender(e);

            // if we're doing an ajax callback, don't bind the grid sorting (or else it will sort twice)
            if (Anthem.Manager.IsCallBack) {
                return;
            }

            // fix for the IG "default" sorting problem on the first sort after loading grid (reverse state)
            foreach (SortedColumn sortedColumn in this.SortedColumns) {
                // Sorting is added again on each render from SortedColumns. The direction is cast
                // between two enum types, so their numeric values must line up.
                this.wgResults1.Behaviors.Sorting.SortedColumns.Add(sortedColumn.Key, (Infragistics.Web.UI.SortDirection)sortedColumn.Direction);
            }

            if (this.GridTotalPages > gridSettings.MaxPagesForNumericPager) {
                wgResults1.Behaviors.Paging.PagerMode = Infragistics.Web.UI.GridControls.PagerMode.NextPreviousFirstLast;
                // GridPageNumber is zero-based: page index 4 of 30 pages with a maximum of 20
                // shows page 5 of 30, both in N0 format with group separators.
                labelResults.Text += " " + string.Format(GetLocalResourceObject("PageNumberOfTotalFormat").ToString(), (1 + GridPageNumber).ToString("N0"), GridTotalPages.ToString("N0"));
            } else {
                wgResults1.Behaviors.Paging.PagerMode = Infragistics.Web.UI.GridControls.PagerMode.Numeric;
            }
        }
        #endregion

    }
    #endregion
}
