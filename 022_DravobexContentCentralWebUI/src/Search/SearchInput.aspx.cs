/*
 * Builds a search pane with two modes: a packet search that takes one key value for a chosen
 * packet template, and a catalog and document-type search that offers full text, the searchable
 * fields shared by every selected document type, and system fields. OnInit rebuilds the dynamic
 * checkboxes and field controls on every request from the query string, the posted form and values
 * kept in session, because the current selections decide which fields exist. OnLoad then reads the
 * posted __EVENTTARGET to run the search or clear the fields. The search stores its parameters in
 * session, points the upper frame at the results page and writes a log entry. Client scripts
 * opened in OnInit grow as controls are built and are closed in OnLoadComplete and OnPreRender.
 */
#region Using Statements

using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Infragistics.WebUI.WebDataInput;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI;
using Dravobex.ContentCentral.SearchEngine;


#endregion

namespace Dravobex.ContentCentral.WebUI.Search
{
	public partial class SearchInput : SearchBasePage
	{
        #region Members

        /// <summary>
        /// Fields of the current request's document-type search form. CreateSearchFieldItems builds
        /// the list and CreateSearchFields renders it, and a date field may add a second, range
        /// item right after its primary. Validation, clearing and the search all read this list, so
        /// it must be filled before OnLoad.
        /// </summary>
        private List<SearchFieldItem> searchFields = new List<SearchFieldItem>();
        /// <summary>
        /// System columns that CreateSystemFields actually rendered, kept so lbClearFields_Click
        /// can reset their controls.
        /// </summary>
        private List<SystemFieldItem> systemFields = new List<SystemFieldItem>();
   
        /// <summary>
        /// Catalog IDs checked on a first load, either from "c" query names or from the last search
        /// stored in session; SelectedCatalogs returns these when the request is not a post back.
        /// </summary>
        private List<Guid> notPostBackCatalogs = new List<Guid>();
        /// <summary>
        /// Counterpart of notPostBackCatalogs for document types pre-checked from "dt" query names
        /// or from the session list of the last search's types.
        /// </summary>
        private List<Guid> notPostBackDocTypes = new List<Guid>();
        /// <summary>
        /// On post back SelectedCatalogs treats any catalog in this list as selected even when its
        /// checkbox was not posted "on".
        /// </summary>
        private List<Guid> selectedSingleCatalogs = new List<Guid>();
        /// <summary>
        /// Document types checked on post back, either posted "on" or forced on because their
        /// catalog has exactly one searchable type and was not checked on the previous post back;
        /// SelectedDocTypes treats them as selected.
        /// </summary>
        private List<Guid> selectedSingleDocTypes = new List<Guid>();

        // List of selected catalogs during last post back.
        private List<Guid> prevSelectedCatalogs = new List<Guid>();

        /// <summary>
        /// Custom attribute carrying the field's document type ID in N format on each search field
        /// control; IsAllFieldsValid reads it back to match controls to items.
        /// </summary>
        readonly string loaCustomAttributeDocType = "loaAttDT";
        /// <summary>
        /// Attribute carrying SearchFieldItem.UniqueId, which together with the document type ID
        /// identifies the item a control belongs to.
        /// </summary>
        readonly string loaCustomAttributeUniqueId = "loaAttId";
        /// <summary>
        /// Prefix of search field control IDs, followed by the DocTypeField ID in N format.
        /// </summary>
        readonly string loaFldControlPrefix = "loaFldx";
        /// <summary>
        /// Prefix of the error label rendered under a search field and shown when validation fails.
        /// </summary>
        readonly string loaFldErrorLabelPrefix = "loaErr_";
        /// <summary>
        /// Prefix of packet checkbox IDs; OnInit strips it from the posted event target to recover
        /// the packet ID.
        /// </summary>
        readonly string loaPacketCheckboxPrefix = "loaPacket_";

        /// <summary>
        /// Index path to catalog name, filled while the catalog list is built; keys compare
        /// case-insensitively, and Add throws if two catalogs share an index path under that
        /// comparison.
        /// </summary>
        Dictionary<string, string> dIndexPathCatalogName = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
        /// <summary>
        /// Index path to catalog ID, used with dControlIdIndexPath to turn checked boxes into
        /// catalog IDs for the search.
        /// </summary>
        Dictionary<string, Guid> dIndexPathCatalogId = new Dictionary<string, Guid>(StringComparer.InvariantCultureIgnoreCase);
        /// <summary>
        /// Catalog checkbox ID ("ctlg" plus its position) to catalog ID; SelectedCatalogs walks it
        /// in insertion order, which is catalog load order.
        /// </summary>
        Dictionary<string, Guid> dControlIdCatalogId = new Dictionary<string, Guid>(StringComparer.InvariantCultureIgnoreCase);
        Dictionary<string, string> dControlIdCatalogName = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
        /// <summary>
        /// Checkbox ID to index path; it is also put in session so the next request can count which
        /// of the previous checkboxes were posted "on".
        /// </summary>
        Dictionary<string, string> dControlIdIndexPath = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
        /// <summary>
        /// Doc type checkbox ID ("doctype" plus the type ID in N format) to type ID;
        /// SelectedDocTypes and the search both walk it.
        /// </summary>
        Dictionary<string, Guid> dControlIdDocTypeId = new Dictionary<string, Guid>(StringComparer.InvariantCultureIgnoreCase);
        Dictionary<string, string> dControlIdDocTypeName = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);

        /// <summary>
        /// IDs of the packet templates shown as checkboxes, in load order; the first entry is the
        /// fallback selection.
        /// </summary>
        List<Guid> listAllPacketIds = new List<Guid>();

        /// <summary>
        /// Packet whose key field is shown and searched; stays Guid.Empty until OnInit resolves it
        /// from the query, the posted event target, a posted checkbox or the first template.
        /// </summary>
        Guid checkedPacketId = Guid.Empty;
        /// <summary>
        /// Key field of the selected packet, replaced in CreatePacketKeyField; the search and the
        /// clear handler read its WebControl text.
        /// </summary>
        DocTypeField keyField = new DocTypeField();
        /// <summary>
        /// Includes the packet ID, e.g. "idKeyField_" followed by 32 hex digits, so each packet's
        /// key field gets its own control ID.
        /// </summary>
        string keyFieldControlId
        {
            get { return "idKeyField_" + checkedPacketId.ToString("N"); }
        }

        /// <summary>
        /// Body of a client function that checks every catalog checkbox: OnInit appends one
        /// statement per checkbox and OnPreRender adds the closing brace, so nothing may be
        /// appended after OnPreRender.
        /// </summary>
        string checkAllCatalogsScript = "function checkAllCatalogs() {";
        string unCheckAllCatalogsScript = "function unCheckAllCatalogs() {";
        /// <summary>
        /// Same scheme for document type checkboxes; statements are appended only for types of
        /// checked catalogs.
        /// </summary>
        string checkAllDocTypesScript = "function checkAllDocTypes() {";
        string unCheckAllDocTypesScript = "function unCheckAllDocTypes() {";

        /// <summary>
        /// Read for the catalog list size and for whether full-text search is always used.
        /// </summary>
        SearchSettings searchSettings = new SearchSettings();
        /// <summary>
        /// Supplies the created-by flag passed whenever catalogs and doc types are loaded.
        /// </summary>
        FolderSettings folderSettings = new FolderSettings();
        /// <summary>
        /// Supplies the delay used by the body's onresize handler.
        /// </summary>
        DocPropsSettings docPropsSettings = new DocPropsSettings();

        /// <summary>
        /// Loaded once in OnInit and used for most lookups by user ID; OnLoadComplete and parts of
        /// the save step fetch the user again instead.
        /// </summary>
        private User currentUser;
        /// <summary>
        /// Session key for the catalog IDs checked on the last post back, read back into
        /// prevSelectedCatalogs.
        /// </summary>
        private const string sessionPrevSelectedSearchCatalogs = "sessionPrevSelectedSearchCatalogs";
        /// <summary>
        /// Session key under which OnInit stores listAllPacketIds in packet mode.
        /// </summary>
        private const string sessionListAllPacketIds = "sessionListAllPacketIds";
        /// <summary>
        /// Session key holding a view state key; when it is present on post back, OnInit reserves
        /// that key before base.OnInit runs.
        /// </summary>
        private const string session_SearchInputViewStateKey = "session_SearchInputViewStateKey";
        /// <summary>
        /// True in packet mode, set from the "packet" query value on a first load or from the
        /// posted checkbox on post back. It decides which half of the page OnInit builds and which
        /// branch the search and clear handlers take.
        /// </summary>
        private bool searchByPacket;
        /// <summary>
        /// Set in igwibSearch_Click; true when full-text search is not forced and the full-text box
        /// is empty, which selects the field-only search path.
        /// </summary>
        private bool searchByFieldsOnly;

        /// <summary>
        /// Client function text opened in OnInit, extended by CreateSearchFields with one statement
        /// per range label and range control, and closed and registered in OnLoadComplete. The
        /// function hides those range controls whenever the full-text box holds text and shows them
        /// otherwise.
        /// </summary>
        private string dateRangeVisibilityScript;

        #endregion

        #region Search Field Item

        /// <summary>
        /// One search field as shown on this page, tying a DocTypeField to its control ID, label
        /// text and error label ID.
        /// </summary>
        private class SearchFieldItem
        {
            /// <summary>
            /// Null for a primary field; for the second control of a date range it holds the
            /// primary item's UniqueId, which FindSecondaryByUniqueIdPredicate looks up.
            /// </summary>
            public Guid? ParentUniqueId;

            public DocTypeField DocTypeField;
            /// <summary>
            /// New for every instance, and instances are rebuilt on each request, so it only links
            /// controls to items within one request.
            /// </summary>
            public Guid UniqueId = Guid.NewGuid();
            /// <summary>
            /// Starts as the prefix plus the field ID; CreateSearchFields appends "secondary" to
            /// primary items before creating their controls.
            /// </summary>
            public string WebControlId = "";
            public string Label = "";
            public string ErrorLabelId = "";
            /// <summary>
            /// CreateSearchFieldItem sets it true; CreateSearchFields hides rows and
            /// IsAllFieldsValid skips items where it is false.
            /// </summary>
            public bool ShowField;
           
        }

        #endregion

        #region System Field Item

        /// <summary>
        /// Wraps one system column rendered by CreateSystemFields.
        /// </summary>
        private class SystemFieldItem
        {

            public ColumnInfo SystemField;

            public SystemFieldItem(ColumnInfo systemField)
            {
                SystemField = systemField;
            }

            /// <summary>
            /// The column key; the search reads the column's posted value from Request.Form under
            /// this key.
            /// </summary>
            public String Id
            {
                get { return SystemField.Key; }
            }
        }

        #endregion
        
		#region Event Handlers

        /// <summary>
        /// Builds the whole page for the request. It runs before view state and post data are
        /// loaded, so every dynamic control created here exists in time to receive its posted
        /// value. The order is saved searches, theme and scripts, mode selection from query or
        /// form, then either the packet list or the catalog, doc type and field lists.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            if (IsPostBack && Session[session_SearchInputViewStateKey] != null)
            {
                // Ensure that the ViewState key corresponding to the current request is reserved for
                // processing this ViewState load.
                SetViewStateKeyReservedForLoad((string)Session[session_SearchInputViewStateKey]);
            }

            base.OnInit(e);

            // Registers the page with the Anthem manager.
            Anthem.Manager.Register(this);

            //save PleaseWait localized string to use later in pages for e.g. run scripts.
            ClientScript.RegisterStartupScript(GetType(), "resource_pleaseWait", "var resource_pleaseWait = '" + Resources.LocalizedResources.SR_PleaseWait + "';", true);

            // Both hide-frame images call the same top-window function; SetSavedSearchVisibility
            // later shows only one of them.
            iHideFrame1.Attributes.Add("onclick", "window.ccTop.fs5_hideLeftFrame()");
            iHideFrame2.Attributes.Add("onclick", "window.ccTop.fs5_hideLeftFrame()");

            currentUser = myUtil.GetCurrentUser(this);

            // The current user's saved searches fill the drop-down, leaving out those the user's
            // options list as hidden.
            SavedSearchCollection myCol = new SavedSearchCollection();
            myCol.LoadCurrentUser(currentUser.Id.Value);

            UserOptions uopts = new UserOptions();
            uopts.LoadByPrimaryKey(currentUser.Id.Value);

            foreach (SavedSearch savedSearch in myCol)
            {

                // Don't show saved searches of hidden searches?
                if (!uopts.HiddenSearches.Contains(savedSearch.SearchId.Value))
                {
                    // The value is the saved search URL plus its searchId; the client SavedSearch
                    // function appends this value to the Search.aspx address.
                    ListItem li = new ListItem
                    {
                        Text = savedSearch.Title,
                        Value = savedSearch.SearchUrl() + "&searchId=" + savedSearch.SearchId
                    };

                    // Preselects the saved search whose ID matches the "searchId" query value, so
                    // a rerun shows its title in the drop-down.
                    if (Request["searchId"] == savedSearch.SearchId.ToString())
                    {
                        li.Selected = true;
                    }

                    ddlSavedSearches.Items.Add(li);
                }
            }

            SetSavedSearchVisibility();

            // Applies the user's theme to the body and adds the matching stylesheet link to the
            // page head.
            Guid currentUITheme = UITheme.SetSideBarProperties(HttpContext.Current, body, null, currentUser.Id.Value);
            Header.Controls.Add(UITheme.CreateCssLink(currentUITheme));


            body.Attributes.Add("onload", "loadSearch();");
            // The resize handler waits DropDownStateFixDelayInMilliseconds before calling the top
            // window's list width update.
            body.Attributes.Add("onresize", "setTimeout('window.ccTop.listsWidthUpdate(1)', " +
                docPropsSettings.DropDownStateFixDelayInMilliseconds + ");");

            dateRangeVisibilityScript = "function setDateRangeControlVisibility() {\r\n" +
                                        "            var visibility = 'block';\r\n" +
                                        "            var fullText = document.getElementById('textFullText');\r\n" +
                                        "            if (fullText && fullText.value.length > 0)\r\n" +
                                        "                visibility = 'none';";

            // Names from the "c" query values; keys compare case-insensitively and values stay
            // empty, only the keys are used.
            Dictionary<string, string> dInputCatalogs = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
            Dictionary<string, string> dInputDocTypes = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
            // Packet template name taken from the "packet" query value and matched below to a
            // template name, ignoring case.
            string esqueDecoded = "";
            // Set below to true when a first request carries any query string at all; the
            // session-based pre-checking of catalogs and doc types runs only while it stays false.
            bool isEmpty = false;

            //Check if user permission for search by packets - if so:
            PacketTemplateCollection ptColl = new PacketTemplateCollection();
            // Templates the user may search; the same collection later fills the packet list, and
            // a user with none never sees the packet checkbox.
            ptColl.LoadEnabledByUserAndPermissionAndOptionalDocType(currentUser.Id.Value, "AllowDocSearch", null);
            if (ptColl.Count > 0)
            {
                //currentUser has access to packets, so show checkbox for search by packet:
                phCheckSearchByPacket.Visible = true;

            }

            // Catalogs checked on the previous post back, used to spot a catalog that was newly
            // checked on this post back.
            if (Session[sessionPrevSelectedSearchCatalogs] != null)
            {
                prevSelectedCatalogs = Session[sessionPrevSelectedSearchCatalogs] as List<Guid>;
            }

            // On a first load the previous plain request and boolean conditions are dropped from
            // session, while the stored catalog and doc type selections stay and can pre-check the
            // lists below.
            if (!IsPostBack)
            {
                Session.Remove("parmSearchResults_SearchRequest_string");
                Session.Remove("parmSearchResults_BooleanConditions_string");

                // E.g. "?c=Invoices" makes it true, while a bare URL leaves it false.
                isEmpty = Request.QueryString.Count > 0;

                // First time through
                if (Request.QueryString["c"] != null)
                {
                    // Get catalogs names for input passed in from Action URL
                    string[] inputCatalogs = Request.QueryString.GetValues("c");
                    // Each repeated "c" value is added once; duplicates are skipped.
                    foreach (string ctlg in inputCatalogs)
                    {
                        if (!dInputCatalogs.ContainsKey(ctlg))
                            dInputCatalogs.Add(ctlg, "");
                    }
                }

                if (Request.QueryString["dt"] != null)
                {
                    // Get docTypes names for input passed in from Action URL
                    string[] inputDocTypes = Request.QueryString.GetValues("dt");
                    foreach (string dtctlg in inputDocTypes)
                    {
                        if (!dInputDocTypes.ContainsKey(dtctlg))
                            dInputDocTypes.Add(dtctlg, "");
                    }
                }
                
                // A "packet" value switches to packet mode and checks the box before any post back
                // has happened.
                if (Request.QueryString["packet"] != null)
                {
                    //Search through all packets - will get packet id later in code.
                    esqueDecoded = Request.QueryString["packet"];
                    
                    checkSearchByPacket.Checked = true;
                    searchByPacket = true;
                }

            }
            else
            {
                // On post back the mode follows the posted state of the packet checkbox, which
                // posts "on" when checked.
                if (Request.Form[checkSearchByPacket.ID] == "on")
                    searchByPacket = true;

            }

            // Packet mode builds only the packet list and the key field; the catalog, doc type and
            // field lists are not created in this request.
            if (searchByPacket)
            {
                phPacketSearch.Visible = true;
                phSearchButton.Visible = true;
                
                
                foreach (PacketTemplate packetTemplate in ptColl)
                {
                    HtmlInputCheckBox htmlInputCheckBox = new HtmlInputCheckBox();
                    htmlInputCheckBox.ID = loaPacketCheckboxPrefix + packetTemplate.Id.Value.ToString("N");
                    // View state is off because OnLoad sets Checked from checkedPacketId on every
                    // request.
                    htmlInputCheckBox.EnableViewState = false;
                    // Clicking posts back at once with the checkbox ID as the event target, which
                    // the code below reads to learn which packet was clicked.
                    htmlInputCheckBox.Attributes.Add("onclick", "javascript:setTimeout('__doPostBack(\\'" + htmlInputCheckBox.ID + "\\',\\'\\')', 0)");

                    // On a first load the template named by the "packet" query value, compared
                    // ignoring case, starts checked and becomes the selected packet.
                    if (!IsPostBack && !string.IsNullOrEmpty(esqueDecoded) &&
                        string.Compare(packetTemplate.Name, esqueDecoded, StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        htmlInputCheckBox.Checked = true;
                        checkedPacketId = packetTemplate.Id.Value;
                    }

                    HtmlGenericControl label = new HtmlGenericControl("label");
                    label.Attributes.Add("for", htmlInputCheckBox.ID);
                    label.InnerHtml = "&nbsp;" + packetTemplate.Name;

                    HtmlGenericControl div = new HtmlGenericControl("div");
                    div.Controls.Add(htmlInputCheckBox);
                    div.Controls.Add(label);

                    plPacketsWrapper.Controls.Add(div);
                    listAllPacketIds.Add(packetTemplate.Id.Value);
                }

                // Store the packets in the session for future use.
                Session.Add(sessionListAllPacketIds, listAllPacketIds);

                // With execute=1 on a first load, registers executeSearch, which clicks the second
                // search button, and sets submitSearch true alongside it.
                if (!IsPostBack && Request.QueryString["execute"] != null &&
                    Request.QueryString["execute"] == "1")
                {
                    // Script to execute the search.
                    String script =
                        "var submitSearch = true; function executeSearch() { ";
                    script += "var searchBtn = ig_getWebControlById('" + igwibSearch2.ID +
                        "'); searchBtn.click(); } ";
                    ClientScript.RegisterStartupScript(GetType(), "executeSearch", script, true);
                }

                // Determine which packet was clicked or if we are coming from the search result
                // display.
                string postedPacketId = Request.Form["__EventTarget"];
                // A target such as "loaPacket_" plus 32 hex digits means that packet was just
                // clicked; the text after the prefix is parsed as the packet ID.
                if (!string.IsNullOrEmpty(postedPacketId) &&
                    postedPacketId.Substring(0, loaPacketCheckboxPrefix.Length) ==
                    loaPacketCheckboxPrefix)
                {
                    checkedPacketId = new Guid(postedPacketId.Substring(loaPacketCheckboxPrefix.Length));
                }
                else
                {
                    // Otherwise the first template whose checkbox posted "on" wins and any later
                    // checked boxes are ignored.
                    foreach (Guid packetId in listAllPacketIds)
                    {
                        string checkBoxId = loaPacketCheckboxPrefix + packetId.ToString("N");
                        HtmlInputCheckBox chkBoxPacket = this.FindControl(checkBoxId) as HtmlInputCheckBox;
                        if (chkBoxPacket != null && Request.Form[checkBoxId] != null &&
                            Request.Form[checkBoxId] == "on")
                        {
                            checkedPacketId = packetId;
                            break;
                        }
                    }
                }

                // If a packet is not identified at this point - then the person is coming to
                // search by packet for the first time - select the first packet in the list of
                // packets.
                if (checkedPacketId == Guid.Empty)
                {
                    // Indexing requires listAllPacketIds to hold at least one template.
                    checkedPacketId = listAllPacketIds[0];
                }

                // Must run after checkedPacketId is final, since the key field and its control ID
                // depend on the packet.
                CreatePacketKeyField();
            }
            else
            {
                phFullText.Visible = true;
                phCatalogs.Visible = true;

                // Set Catalog List
                int catalogSize = searchSettings.CatalogDropDownSize;
                // E.g. a CatalogDropDownSize of 10 stores 200 in the hidden CatalogSize field.
                CatalogSize.Value = (19 * catalogSize + 10).ToString();

                // Get all inputSearchCatalogs
                Dictionary<string, string> catalogNamesIndexPathsToSearch = new Dictionary<string, string>();
                // Values written by the last search in igwibSearch_Click: both field searches
                // store the catalog and doc type lists, and the full-text path also stores the
                // search-all flags. They pre-check catalogs and doc types when the page is loaded
                // again.
                object parm = Session["parmSearchResults_CatalogNamesIndexPathsToSearch_kvp"];
                if (parm != null)
                {
                    catalogNamesIndexPathsToSearch = parm as Dictionary<string, string>;
                }

                // Get all inputSearchDocTypes
                StringCollection inputDocTypesToSearch = new StringCollection();
                parm = Session["parmSearchResults_DocTypesToSearch_specialStringCol"];
                if (parm != null)
                {
                    inputDocTypesToSearch = (StringCollection)parm;
                }

                // Check if search all button was pressed
                bool inputIsCatalogSearchAll = false;
                parm = Session["parmSearchResults_SearchAllCatalogs_bool"];
                if (parm != null)
                {
                    inputIsCatalogSearchAll = (bool)parm;
                }

                // Check if search all button was pressed
                bool inputIsDocTypeSearchAll = false;
                parm = Session["parmSearchResults_SearchAllDocTypes_bool"];
                if (parm != null)
                {
                    inputIsDocTypeSearchAll = (bool)parm;
                }

                // Counts catalog checkboxes from the previous rendering that are posted "on",
                // matched by the control IDs stored in session; more than one adds the catalog
                // name to each doc type label.
                int inputCatalogUniqueCount = 0;

                // Get all controlIds from input catalogs selection.
                parm = Session["parmCatalogs_ControlIdIndexPath_kvp"];
                if (parm != null)
                {
                    foreach (KeyValuePair<string, string> de in (Dictionary<string, string>)parm)
                    {
                        if (Request.Form[de.Key] == "on")
                        {
                            // Found control checked previously
                            inputCatalogUniqueCount++;
                        }
                    }
                }


                // Get all catalogs display selected catalogs.
                CatalogCollection catalogs = new CatalogCollection();
                // Catalogs the user may search; their order sets the positional "ctlg" IDs, which
                // must line up with the IDs stored by the previous request.
                catalogs.LoadCatalogsByMembershipAndOptionalPermission(currentUser, "AllowDocSearch",
                    folderSettings.CheckCreatedByWhenLoadingCatalogList);

                // Collects catalog IDs: checked catalogs on post back, plus each checked catalog
                // again once its doc types are built; it becomes the next request's
                // prevSelectedCatalogs.
                List<Guid> prevSelectedDocTypes = new List<Guid>();

                int catalogEntryCount = 0;
                foreach (Catalog oCatalog in catalogs)
                {
                    // IDs follow position, e.g. the third catalog gets "ctlg2".
                    HtmlInputCheckBox htmlInputCheckBox = new HtmlInputCheckBox();
                    htmlInputCheckBox.ID = "ctlg" + catalogEntryCount;
                    htmlInputCheckBox.Attributes.Add("onclick", "javascript:setTimeout('__doPostBack(\\'" + htmlInputCheckBox.ID + "\\',\\'\\')', 0)");

                    checkAllCatalogsScript +=
                        string.Format("document.getElementById('{0}').checked = true;", htmlInputCheckBox.ID);
                    unCheckAllCatalogsScript +=
                        string.Format("document.getElementById('{0}').checked = false;", htmlInputCheckBox.ID);

                    // On post back the posted state wins; on a first load the check comes from "c"
                    // query names, or else, only with no query string and no search-all flag, from
                    // the index paths of the last search.
                    if (IsPostBack)
                    {
                        if (Request.Form[htmlInputCheckBox.ID] == "on")
                        {
                            htmlInputCheckBox.Checked = true;
                            prevSelectedDocTypes.Add(oCatalog.Id.Value);
                        }
                    }
                    else
                    {
                        if (dInputCatalogs.Count > 0)
                        {
                            // Handle input from extenal controls
                            if (dInputCatalogs.ContainsKey(oCatalog.Name))
                            {
                                htmlInputCheckBox.Checked = true;
                                notPostBackCatalogs.Add(oCatalog.Id.Value);
                            }
                        }
                        else
                        {
                            if (!isEmpty)
                            {
                                if (!inputIsCatalogSearchAll)
                                {
                                    // Request is not search all then find selected catalogs
                                    if (catalogNamesIndexPathsToSearch.Count > 0)
                                    {

                                        // Determine if catalog should be checked
                                        if (catalogNamesIndexPathsToSearch.Count > 0)
                                        {
                                            // Matches on the index path, which is the value side
                                            // of the stored name-to-path pairs.
                                            if (catalogNamesIndexPathsToSearch.ContainsValue(oCatalog.IndexPath))
                                            {
                                                htmlInputCheckBox.Checked = true;
                                                notPostBackCatalogs.Add(oCatalog.Id.Value);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    HtmlGenericControl lbl = new HtmlGenericControl("label");
                    lbl.Attributes.Add("for", htmlInputCheckBox.ID);
                    lbl.InnerHtml = "&nbsp;" + oCatalog.Name;

                    HtmlGenericControl dtlDiv = new HtmlGenericControl("div");
                    dtlDiv.Controls.Add(htmlInputCheckBox);
                    dtlDiv.Controls.Add(lbl);

                    clCatalogsWrapper.Controls.Add(dtlDiv);

                    // Build up dictionaries
                    dIndexPathCatalogName.Add(oCatalog.IndexPath, oCatalog.Name);
                    dIndexPathCatalogId.Add(oCatalog.IndexPath, oCatalog.Id.Value);
                    dControlIdCatalogId.Add(htmlInputCheckBox.ID, oCatalog.Id.Value);
                    dControlIdCatalogName.Add(htmlInputCheckBox.ID, oCatalog.Name);
                    dControlIdIndexPath.Add(htmlInputCheckBox.ID, oCatalog.IndexPath);

                    catalogEntryCount++;

                    // Setup docTypes
                    if (htmlInputCheckBox.Checked)
                    {
                        // Only checked catalogs contribute doc types, so unchecking a catalog
                        // drops its types, and the fields built from them, on the post back it
                        // causes.
                        DocTypeCollection docTypes = new DocTypeCollection();
                        docTypes.LoadByCatalogAndSpecifiedPermission(oCatalog.Id.Value, currentUser,
                            "AllowDocSearch", folderSettings.CheckCreatedByWhenLoadingCatalogList);

                        foreach (DocType docType in docTypes)
                        {
                            HtmlInputCheckBox chkDocType = new HtmlInputCheckBox();
                            // Built from the type ID, so the same type keeps the same checkbox ID
                            // across requests.
                            chkDocType.ID = "doctype" + docType.Id.Value.ToString("N");
                            chkDocType.Attributes.Add("onclick", "javascript:setTimeout('__doPostBack(\\'" + chkDocType.ID + "\\',\\'\\')', 0)");

                            checkAllDocTypesScript += string.Format("document.getElementById('{0}').checked = true;", chkDocType.ID);
                            unCheckAllDocTypesScript += string.Format("document.getElementById('{0}').checked = false;", chkDocType.ID);

                            if (IsPostBack)
                            {
                                if (Request.Form[chkDocType.ID] == "on")
                                {
                                    chkDocType.Checked = true;
                                    selectedSingleDocTypes.Add(docType.Id.Value);
                                }

                                // Check if only one doc type was available to be checked - pre-check docTypes that
                                // are checked but whose parent catalog is not selected:
                                if (docTypes.Count == 1)
                                {
                                    // A catalog with one searchable type that was not checked on
                                    // the previous post back gets that type checked automatically;
                                    // once the catalog stays checked, the user's own choice for
                                    // the type is kept.
                                    if (!prevSelectedCatalogs.Contains(docType.CatalogId.Value))
                                    {
                                        chkDocType.Checked = true;
                                        selectedSingleDocTypes.Add(docType.Id.Value);
                                    }
                                }

                            }
                            else
                            {
                                // On a first load "dt" query names take priority; otherwise, with
                                // no query string and no search-all flag, types listed in the last
                                // search's N-format ID collection are checked.
                                if (dInputDocTypes.Count > 0)
                                {
                                    // Handle input from extenal controls
                                    if (dInputDocTypes.ContainsKey(docType.Name))
                                    {
                                        chkDocType.Checked = true;
                                        notPostBackDocTypes.Add(docType.Id.Value);
                                    }
                                }
                                else
                                {
                                    if (!isEmpty)
                                    {
                                        if (!inputIsDocTypeSearchAll)
                                        {
                                            // Request is not search all then find all selected dt

                                            if (inputDocTypesToSearch.Count > 0)
                                            {
                                                // Determine if docType should be checked
                                                if (inputDocTypesToSearch.IndexOf(docType.Id.Value.ToString("N")) > -1)
                                                {
                                                    chkDocType.Checked = true;
                                                    notPostBackDocTypes.Add(docType.Id.Value);
                                                }
                                            }
                                        }
                                    }
                                }
                            }


                            HtmlGenericControl dtlblmain = new HtmlGenericControl("label");
                            dtlblmain.Attributes.Add("for", chkDocType.ID);
                            // Adds the catalog name in a smaller span when more than one catalog
                            // was checked previously, or on a first load when the last search
                            // covered more than one catalog, so types with the same name can be
                            // told apart.
                            if (inputCatalogUniqueCount > 1 || (!(IsPostBack) && catalogNamesIndexPathsToSearch.Count > 1))
                            {
                                dtlblmain.InnerHtml = "&nbsp;" + docType.Name + " <span style=\"font-size:11px\">(" + oCatalog.Name + ")</span>";
                            }
                            else
                            {
                                dtlblmain.InnerHtml = "&nbsp;" + docType.Name;
                            }


                            HtmlGenericControl dtlDiv2 = new HtmlGenericControl("div");
                            dtlDiv2.Controls.Add(chkDocType);
                            dtlDiv2.Controls.Add(dtlblmain);

                            dtlDocTypesWrapper.Controls.Add(dtlDiv2);

                            dControlIdDocTypeId.Add(chkDocType.ID, docType.Id.Value);
                            dControlIdDocTypeName.Add(chkDocType.ID, docType.Name);

                        }

                        prevSelectedDocTypes.Add(oCatalog.Id.Value);
                    }
                }

                // Store the catalogs in the session for future use.
                Session.Add("parmCatalogs_ControlIdIndexPath_kvp", dControlIdIndexPath);
                // The next request reads this back as prevSelectedCatalogs.
                Session.Add(sessionPrevSelectedSearchCatalogs, prevSelectedDocTypes);

                // The doc type panel and the search button appear only when a checked catalog
                // produced at least one type.
                if (dtlDocTypesWrapper.Controls.Count > 0)
                {
                    phDocTypes.Visible = true;
                    phSearchButton.Visible = true;
                }

                // Create search fields and system fields
                int nbrOfDocTypeFields = CreateSearchFields();
                // Both read SelectedCatalogs and SelectedDocTypes, which use the dictionaries
                // filled by the catalog loop, so they must run after it.
                int nbrOfSystemFields = CreateSystemFields();

                if (nbrOfDocTypeFields > 0 || nbrOfSystemFields > 0)
                {
                    // Registers a default __EVENTTARGET naming igwibSearch2 when any field was
                    // rendered and igwibSearch otherwise; OnLoad runs the search for either value.
                    ClientScript.RegisterHiddenField("__EVENTTARGET", igwibSearch2.ID);
                    divFields.Visible = true;
                    phSearchButton.Visible = true;
                }
                else
                {
                    ClientScript.RegisterHiddenField("__EVENTTARGET", igwibSearch.ID);
                }

                if (!IsPostBack && Request.QueryString["ft"] != null)
                {
                    textFullText.Text = Request.QueryString["ft"];
                }

                // Same auto-run as in packet mode, but the script clicks igwibSearch after a 150
                // ms delay.
                if (!IsPostBack && Request.QueryString["execute"] != null &&
                    Request.QueryString["execute"] == "1")
                {

                    // Script to execute the search. Attempted to call the PerformClick() on the
                    // asp:LinkButton for the search, but there are no references to the javascript
                    // function __doPostBack in the rendered page, which is a necessary part of
                    // using the PerformClick() function.
                    String script = 
                        "var submitSearch = true; function executeSearch() { ";
                    script += "var searchBtn = ig_getWebControlById('" + igwibSearch.ID + 
                        "'); setTimeout(function () { searchBtn.click(); }, 150); } ";
                    ClientScript.RegisterStartupScript(GetType(), "executeSearch", script, true);
                }
            }
        }

        /// <summary>
        /// Runs after OnInit has rebuilt the controls and post data has been loaded, so the
        /// handlers called here see the posted field values.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (searchByPacket)
            {
                foreach (Guid packetId in listAllPacketIds)
                {
                    // Makes the packet checkboxes act as a single choice: only checkedPacketId
                    // stays checked, whatever was posted.
                    HtmlInputCheckBox chkBoxPacket = this.FindControl(loaPacketCheckboxPrefix + packetId.ToString("N"))
                        as HtmlInputCheckBox;

                    chkBoxPacket.Checked = packetId == checkedPacketId;
                }
            }

            // Dispatches on the posted event target instead of server-side click events; the
            // saved-search apply button also runs the search.
            if (Request.Form["__EVENTTARGET"] != null &&
                (Request.Form["__EVENTTARGET"] == "igwibSearch" ||
                 Request.Form["__EVENTTARGET"] == "igwibSearch2" ||
                 Request.Form["__EVENTTARGET"] == "igwibApplySavedSearch"))
            {

                igwibSearch_Click();
            }

            // Both clear links reset the same field values.
            if (Request.Form["__EVENTTARGET"] != null &&
                (Request.Form["__EVENTTARGET"] == "lbClearFields" ||
                 Request.Form["__EVENTTARGET"] == "lbClearSearch"))
            {

                lbClearFields_Click();
            }
        }

        protected override void OnLoadComplete(EventArgs e)
        {
            base.OnLoadComplete(e);

            // The client SavedSearch function moves the parent window to Search.aspx plus the
            // selected option's value, ignoring the item at index 0.
            string script = "function SavedSearch(dropdown) {" +
                            "if(dropdown.selectedIndex > 0) {" +
                                "window.parent.location = '" + myUtil.CCBaseUrl + "/Classic/Search/Search.aspx' + dropdown.options[dropdown.selectedIndex].value;" +
                            "} " +
                            "}";

            UserOptions uopts = new UserOptions();
            uopts.LoadByPrimaryKey(myUtil.GetCurrentUser(this).Id.Value);

            if (uopts.GetProperty("AutoExecuteSearches") != null &&
                uopts.GetProperty("AutoExecuteSearches").ToLower() == "true")
            {
                // The script ends in "value;} }", so inserting at Length - 4 puts the text before
                // that semicolon, giving "...value + '&execute=1';} }" and adding execute=1 to
                // every saved-search URL.
                script = script.Insert(script.Length - 4, " + '&execute=1'");
            }

            ClientScript.RegisterStartupScript(GetType(), "SavedSearch", script, true);

            if (dateRangeVisibilityScript != null)
            {
                // Closes the date-range function after CreateSearchFields has appended all
                // statements, and adds a deferred list width update to it.
                dateRangeVisibilityScript += "setTimeout('window.ccTop.listsWidthUpdate(1)', 100);} ";
                ClientScript.RegisterStartupScript(GetType(), "dateRangeVisibilityScript", dateRangeVisibilityScript, true);
            }
        }

        /// <summary>
        /// The saved-search rows and the first hide icon show only when the drop-down holds more
        /// than one item; otherwise only the second hide icon shows. Called after the list is
        /// filled in OnInit and again after a search is saved.
        /// </summary>
        protected void SetSavedSearchVisibility()
        {
            trSavedSearches1.Visible = ddlSavedSearches.Items.Count > 1;
            trSavedSearches2.Visible = ddlSavedSearches.Items.Count > 1;
            iHideFrame1.Visible = ddlSavedSearches.Items.Count > 1;
            iHideFrame2.Visible = ddlSavedSearches.Items.Count <= 1;
        }

		/// <summary>
		/// Closes the four check and uncheck functions; this runs after OnInit added every catalog
		/// and doc type checkbox, so each function covers all boxes rendered.
		/// </summary>
		protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            checkAllCatalogsScript += "}";
            ClientScript.RegisterStartupScript(GetType(), "checkAllCatalogsScript", checkAllCatalogsScript, true);

            unCheckAllCatalogsScript += "}";
            ClientScript.RegisterStartupScript(GetType(), "unCheckAllCatalogsScript", unCheckAllCatalogsScript, true);

            checkAllDocTypesScript += "}";
            ClientScript.RegisterStartupScript(GetType(), "checkAllDocTypesScript", checkAllDocTypesScript, true);

            unCheckAllDocTypesScript += "}";
            ClientScript.RegisterStartupScript(GetType(), "unCheckAllDocTypesScript", unCheckAllDocTypesScript, true);
        }

		/// <summary>
		/// Server click handler with no body; clearing runs through the parameterless overload,
		/// which OnLoad calls when the event target is a clear link.
		/// </summary>
		protected void lbClearFields_Click(Object sender, EventArgs e)
		{
		    
		    
		}

		/// <summary>
		/// Packet mode clears only the key field; otherwise the full text, every search field and
		/// every rendered system field are reset.
		/// </summary>
		protected void lbClearFields_Click()
		{
		    if (searchByPacket)
		    {

                keyField.WebControl.Text = "";
            }
		    else
		    {

                textFullText.Text = null;
                foreach (SearchFieldItem searchFieldItem in searchFields)
                {
                    searchFieldItem.DocTypeField.WebControl.Text = "";
                }

                foreach (SystemFieldItem systemFieldItem in systemFields)
                {
                    systemFieldItem.SystemField.ClearControlForUI();
                }
            }
        
        }

		/// <summary>
		/// Server click handler with no body; OnLoad calls the parameterless overload when the
		/// event target is a search button.
		/// </summary>
		protected void igwibSearch_Click(Object sender, ButtonEventArgs e)
		{
		    
		    
		}

		/// <summary>
		/// Reads the values bound during OnInit and routes to a packet, field-only or full-text
		/// search. Each path stores its parameters in session, registers a script that loads
		/// DocumentResults.aspx into the upper frame and writes a log entry; the two field paths
		/// also build a SavedSearch that is stored when the user asked to save it.
		/// </summary>
		protected void igwibSearch_Click()
		{
            // If the previous search being rerun we need to remove the session variables that
            // determine the columns to display.
            Session.Remove("parmGlobal_GridInfo_gridInfo");

            // E.g. with AlwaysUseDtSearch off and an empty full-text box, the field-only path runs
            // whatever the fields hold.
            searchByFieldsOnly = searchSettings.AlwaysUseDtSearch == false && String.IsNullOrEmpty(textFullText.Text);

            Dictionary<string, string> catalogNamesIndexPathsToSearch = new Dictionary<string, string>();
            StringCollection docTypesToSearch = new StringCollection();

            SearchSettings choiceListSettings = new SearchSettings();
            // When on, values of choice-list fields get a trailing "*" unless they already end
            // with one.
            bool autoAppendWildcardToChoiceLists = choiceListSettings.AppendWildcardToChoiceLists;

            //Build a saved search if the user decides to save it.
            SavedSearch search = null;

            // The packet path leaves search null, so a packet search is never stored as a saved
            // search.
            if (searchByPacket)
            {

                // Setup the session variables

                // Save the packet id we are searching.
                Session.Add("parmPacketSearchResults_PacketId_Guid", checkedPacketId);

                // Save the key value got the packet being searched.
                string keyValue = keyField.WebControl.Text.Trim();
                // The trimmed key text goes to the results page together with the packet ID.
                Session.Add("parmPacketSearchResults_PacketKeyFieldValue_string", keyValue);

                // Load the search results page
                myUtil.ClientScripts.FrameScripts.ReplaceFrameLocationOnLoad(
                    this,
                    "ccUpperFrame",
                    myUtil.AppPathToClientPath(this, "Classic/Actions/DocumentResults.aspx?packetsearch=1&searchedbyvalue=1")
                );

                // Updated 4/10/13 - We used to log a variety of information about the searches to the loglistentry table.
                // Removing longstrings from loglistentry table and searching and sorting only in logentry table.
                // This section populates searchString and searchCatalogs columns with any information available based
                // upon the search parameters.
                LogEntry logEntry = new LogEntry();
                logEntry.AddNew();
                logEntry.UserId = Guid.Parse(currentUser.Id.Value.ToString());
                logEntry.DomainUserName = currentUser.DomainUserName;
                logEntry.IPAddress = HttpContext.Current.Request.UserHostAddress.ToString();
                logEntry.Action = LogEntry.ActionType.Search.ToString();

                //This column is defaulted to N/A.
                logEntry.SearchCatalogs = GetLocalResourceObject("SR_NA").ToString();

                // Loading the template and saving the log share one try; an exception from either
                // is caught and dropped, after the results page script has been registered.
                try
                {
                    //Log which packet was searched and the value of the key for that packet.
                    PacketTemplate ptemplate = new PacketTemplate();
                    ptemplate.LoadByPrimaryKey(checkedPacketId);
                    logEntry.SearchString = string.Format(GetLocalResourceObject("SR_PacketSearchStringLog").ToString(),
                        ptemplate.Name,
                        keyValue);

                    logEntry.Save();
                }
                catch (Exception ex)
                {
                }

            }
            else if (searchByFieldsOnly)
            {
                Dictionary<Guid, string> fieldsAndValues;
                // Invalid input shows the error labels and ends the search with nothing stored in
                // session.
                if (!IsAllFieldsValid(out fieldsAndValues)) return;

                search = new SavedSearch();

                Dictionary<string, object> dtFieldsAndValues = new Dictionary<string, object>();
                Dictionary<string, string> dtFieldsAndStringValues = new Dictionary<string, string>();

                Dictionary<string, object> dtFieldsAndValuesSecondary = new Dictionary<string, object>();
                Dictionary<string, string> dtFieldsAndStringValuesSecondary = new Dictionary<string, string>();

                foreach (KeyValuePair<Guid, string> kvp in fieldsAndValues)
                {

                    if (!String.IsNullOrEmpty(kvp.Value))
                    {
                        // Second range items are skipped here; their value is read through their
                        // primary below.
                        SearchFieldItem searchFieldItem = searchFields.Find(FindByUniqueIdPredicate(kvp.Key));

                        if (searchFieldItem == null || searchFieldItem.ParentUniqueId != null)
                            continue;

                        string value = kvp.Value;
                        // E.g. "Smith" on a choice-list field becomes "Smith*".
                        if (searchFieldItem.DocTypeField.UseEntryList.Value && autoAppendWildcardToChoiceLists)
                        {
                            if (!value.EndsWith("*"))
                                value += "*";
                        }

                        dtFieldsAndValues.Add(searchFieldItem.DocTypeField.Name, value);

                        search.Fields.Add(searchFieldItem.DocTypeField.Name, value);

                        dtFieldsAndStringValues.Add(searchFieldItem.DocTypeField.Name, value);

                        SearchFieldItem searchFieldItemSecondary = searchFields.Find(
                            FindSecondaryByUniqueIdPredicate(searchFieldItem.UniqueId));
                        // Only when the second range box also has a value are both texts parsed
                        // with the field's format and the current culture; the primary entry is
                        // then replaced by a DateTime and the upper bound goes to the secondary
                        // dictionary, while a single value stays a string.
                        if (searchFieldItemSecondary != null &&
                            fieldsAndValues.ContainsKey(searchFieldItemSecondary.UniqueId) &&
                            !string.IsNullOrEmpty(fieldsAndValues[searchFieldItemSecondary.UniqueId]))
                        {
                            DateTime dt = DateTime.ParseExact(value,
                                searchFieldItem.DocTypeField.Format, Thread.CurrentThread.CurrentCulture);
                            dtFieldsAndValues[searchFieldItem.DocTypeField.Name] = dt;

                            DateTime dtSecondary = 
                                DateTime.ParseExact(
                                    fieldsAndValues[searchFieldItemSecondary.UniqueId],
                                    searchFieldItem.DocTypeField.Format, Thread.CurrentThread.CurrentCulture);
                            dtFieldsAndValuesSecondary.Add(searchFieldItem.DocTypeField.Name, dtSecondary);

                            dtFieldsAndStringValuesSecondary.Add(searchFieldItem.DocTypeField.Name,
                                fieldsAndValues[searchFieldItemSecondary.UniqueId]);
                        }
                    }
                }

                Session.Add("parmSearchResults_DocTypeFieldValues_dict", dtFieldsAndValues);

                Session.Add("parmSearchResults_DocTypeFieldValuesSecondary_dict", dtFieldsAndValuesSecondary);

                // System Fields
                var systemFieldsList = new Dictionary<string, string>();

                // Only columns the user may access and that posted a non-empty value are kept,
                // keyed by column key.
                foreach (var item in SystemField.MasterColumnInfo.Items)
                {
                    if (item.AllowUserAccess && !String.IsNullOrEmpty(Request.Form[item.Key]))
                    {
                        systemFieldsList.Add(item.Key, Request.Form[item.Key]);

                        search.Fields.Add(item.Key, Request.Form[item.Key]);
                    }
                }

                Session.Add("parmSearchResults_SystemFieldValues_dict", systemFieldsList);

                List<Guid> catalogIdsToSearch = new List<Guid>();
                List<string> catalogNamesToSearch = new List<string>();
                // Each catalog checkbox posted "on" is mapped through its index path to an ID and
                // a name for the session, the log and the saved search.
                foreach (var kvp in dControlIdIndexPath)
                {
                    if (Request.Form[kvp.Key] == "on")
                    {
                        catalogIdsToSearch.Add(dIndexPathCatalogId[kvp.Value]);
                        catalogNamesToSearch.Add(dIndexPathCatalogName[kvp.Value]);

                        catalogNamesIndexPathsToSearch.Add(dIndexPathCatalogName[kvp.Value], kvp.Value);
                        search.Catalogs.Add(dIndexPathCatalogId[kvp.Value], dIndexPathCatalogName[kvp.Value]);
                    }
                }

                Session.Add("parmSearchResults_CatalogIdsToSearch_list", catalogIdsToSearch);
                Session.Add("parmSearchResults_CatalogNamesIndexPathsToSearch_kvp",
                    catalogNamesIndexPathsToSearch);

                List<Guid> docTypeIdsToSearch = new List<Guid>();
                List<string> docTypeNamesToSearch = new List<string>();
                // Doc type IDs go to session both as Guids and as N-format strings; OnInit reads
                // the string form to pre-check types on the next load.
                foreach (var kvp in dControlIdDocTypeId)
                {
                    if (Request.Form[kvp.Key] == "on")
                    {
                        docTypeIdsToSearch.Add(kvp.Value);
                        docTypeNamesToSearch.Add(dControlIdDocTypeName[kvp.Key]);

                        docTypesToSearch.Add(kvp.Value.ToString("N"));

                        search.DocumentTypes.Add(kvp.Value, dControlIdDocTypeName[kvp.Key]);
                    }
                }

                Session.Add("parmSearchResults_DocTypeIdsToSearch_list", docTypeIdsToSearch);
                Session.Add("parmSearchResults_DocTypesToSearch_specialStringCol", docTypesToSearch);

                // Load the search results page
                myUtil.ClientScripts.FrameScripts.ReplaceFrameLocationOnLoad(
                    this,
                    "ccUpperFrame",
                    myUtil.AppPathToClientPath(this, "Classic/Actions/DocumentResults.aspx?fieldonlysearch=1")
                );

                // Updated 4/10/13 - We used to log a variety of information about the searches to the loglistentry table.
                // Removing longstrings from loglistentry table and searching and sorting only in logentry table.
                // This section populates searchString and searchCatalogs columns with any information available based
                // upon the search parameters.
                LogEntry logEntry = new LogEntry();
                logEntry.AddNew();
                logEntry.UserId = Guid.Parse(currentUser.Id.Value.ToString());
                logEntry.DomainUserName = currentUser.DomainUserName;
                logEntry.IPAddress = HttpContext.Current.Request.UserHostAddress.ToString();
                logEntry.Action = LogEntry.ActionType.Search.ToString();

                // Catalog names are joined with ";", e.g. "A;B".
                foreach (string ctlgName in catalogNamesToSearch)
                {
                    if (logEntry.SearchCatalogs.Length > 0)
                    {
                        logEntry.SearchCatalogs += ";";
                    }
                    logEntry.SearchCatalogs += ctlgName;
                }

                // The first doc type is prefixed by the localized doc type label, with a ";"
                // before it when the string already has text; later ones are separated by ";".
                bool firstDoctypeToLog = false;
                foreach (string value in docTypeNamesToSearch)
                {
                    if (firstDoctypeToLog)
                    {
                        logEntry.SearchString += ";";
                    }
                    else
                    {
                        firstDoctypeToLog = true;
                        if (logEntry.SearchString.Length > 0)
                        {
                            logEntry.SearchString += ";";
                        }
                        logEntry.SearchString += (string)GetLocalResourceObject("SR_Log_DocTypes");
                    }

                    logEntry.SearchString += value;
                }

                // Same scheme for fields: ranges log as "(Name >= low AND Name <= high)", single
                // values as "(Name contains value)".
                bool firstFieldToLog = false;
                foreach (var kvp in dtFieldsAndStringValues)
                {

                    if (firstFieldToLog)
                    {
                        logEntry.SearchString += ";";
                    }
                    else if (!string.IsNullOrEmpty(kvp.Value))
                    {
                        firstFieldToLog = true;
                        if (logEntry.SearchString.Length > 0)
                        {
                            logEntry.SearchString += ";";
                        }
                        logEntry.SearchString += (string)GetLocalResourceObject("SR_Log_DocTypeFields");
                    }

                    if (!string.IsNullOrEmpty(kvp.Value))
                    {
                        if (dtFieldsAndStringValuesSecondary.ContainsKey(kvp.Key))
                        {
                            logEntry.SearchString += string.Format(
                                "({0} >= {1} AND {0} <= {2})", 
                                kvp.Key, kvp.Value, dtFieldsAndStringValuesSecondary[kvp.Key]);
                        }
                        else
                        {
                            logEntry.SearchString += string.Format(
                                "({0} contains {1})", kvp.Key, kvp.Value);
                        }
                    }
                }

                // System fields log with the column's localized header, e.g. "(Header equals
                // value)".
                bool firstSystemFieldToLog = false;
                foreach (var kvp in systemFieldsList)
                {

                    if (firstSystemFieldToLog)
                    {
                        logEntry.SearchString += ";";
                    }
                    else if (!string.IsNullOrEmpty(kvp.Value))
                    {
                        firstSystemFieldToLog = true;
                        if (logEntry.SearchString.Length > 0)
                        {
                            logEntry.SearchString += ";";
                        }
                        logEntry.SearchString += (string)GetLocalResourceObject("SR_Log_SystemFields");
                    }

                    if (!string.IsNullOrEmpty(kvp.Value))
                    {
                        logEntry.SearchString += string.Format("({0} equals {1})", SystemField.MasterColumnInfo.FromKey(kvp.Key).LocalizedHeader, kvp.Value);
                    }
                }

                // A failed log save is caught and ignored after the results page script has been
                // registered.
                try
                {
                    logEntry.Save();
                }
                catch (Exception ex)
                {

                }
            }


            else
            {
                // Case search supplied

                Dictionary<Guid, string> fieldsAndValues;
                // Same validation as the field-only path; errors end the search here.
                if (!IsAllFieldsValid(out fieldsAndValues)) return;

                search = new SavedSearch();

                // Extract the Key fields, docTypes and catalogs from the current request for "Case" search
                Dictionary<string, string> inputCatalogNamesIndexPathsToSearch = new Dictionary<string, string>();
                StringCollection inputDocTypesToSearch = new StringCollection();

                //
                // Do all selected catalogs
                //

                // Set flag to determine if input search all flag should be overridden
                bool catalogSearchAll = false;

                // Get all controlIds from input catalogs selection.
                foreach (KeyValuePair<string, string> kvp in dControlIdIndexPath)
                {
                    // Every listed catalog goes into the fallback set, while only those posted
                    // "on" go into the search set.
                    string catalogName = dIndexPathCatalogName[kvp.Value];
                    inputCatalogNamesIndexPathsToSearch.Add(catalogName, kvp.Value);

                    // Keep the catalogs the user selected to search
                    if (Request.Form[kvp.Key] == "on")
                    {
                        catalogNamesIndexPathsToSearch.Add(catalogName, kvp.Value);
                    }
                }

                if (catalogNamesIndexPathsToSearch.Count < 1)
                {
                    // No catalogs checked on the action links page so search all catalogs PMCC-600
                    catalogNamesIndexPathsToSearch = inputCatalogNamesIndexPathsToSearch;
                    // The flag is stored in session, and on the next load it makes OnInit skip
                    // pre-checking catalogs from the stored list.
                    catalogSearchAll = true;
                }

                //
                // Do all selected docTypes
                //

                // Set flag to determine if input search all flag should be overridden
                bool docTypeSearchAll = false;

                // Get all control ids from input docType selection.
                foreach (KeyValuePair<string, Guid> kvp in dControlIdDocTypeId)
                {

                    inputDocTypesToSearch.Add(kvp.Value.ToString("N"));

                    // Determine if any docType controls were selected
                    if (Request.Form[kvp.Key] == "on")
                    {
                        docTypesToSearch.Add(kvp.Value.ToString("N"));
                    }
                }

                // docTypesToSearch stays empty in this case, which selects the single-group
                // condition form below.
                if (docTypesToSearch.Count < 1)
                {
                    // No docTypes checked on the actions links page so search all docTypes PMCC-600
                    docTypeSearchAll = true;
                }

                //
                // Build Boolean condition
                //

                // PMCC-1214 - Call both phrase and boolean searches. Check if both options are specified
                string textFullTxt = Request.Form["textFullText"];

                // Check for hyphenated words and turn them into phrase searches - PMCC-1354
                if (textFullTxt.Contains("-") && !textFullTxt.Contains(" -"))
                {
                    // E.g. e-mail is wrapped in double quotes, while "cats -dogs" stays as typed
                    // because it contains " -".
                    textFullTxt = "\"" + textFullTxt.Trim() + "\"";
                }

                // Boolean text is merged into the condition string, and the plain request is then
                // sent empty.
                bool isBooleanSearch = Engine.IsBooleanSearch(textFullTxt);

                // Used by clients using the Content Viewer Add In to search
                Session.Add("parmSearchResults_ContentViewerSearchTerms", isBooleanSearch ? "" : textFullTxt);

                // Only non-blank text is kept on the saved search.
                if (textFullTxt.Trim() != "")
                {
                    search.FullTextSearch = textFullTxt;
                }

                StringBuilder fieldValuesBuilder = new StringBuilder();
                StringBuilder logFieldValues = new StringBuilder();

                // Without checked doc types all primary field values are ANDed into one group;
                // with checked types one group is built per type and the groups are ORed.
                if (docTypesToSearch.Count == 0)
                {
                    int uniquePerDoctypeBooleanFieldsCount = 0;
                    
                    foreach (var kvp in fieldsAndValues)
                    {
                        SearchFieldItem searchFieldItem = searchFields.Find(FindByUniqueIdPredicate(kvp.Key));
                        // Second range items are left out of the condition.
                        if (searchFieldItem.ParentUniqueId == null)
                        {
                            string currentState = kvp.Value;

                            if (currentState != null && currentState.Length >= 1)
                            {
                                // Trace for A=x and B=y, writing A' for the converted name of A:
                                // "(" then "(A' contains (x)" then ") and (B' contains (y)" then
                                // the ")" below gives "((A' contains (x)) and (B' contains (y))",
                                // with one parenthesis left open for the final ")" after both
                                // branches.
                                if (uniquePerDoctypeBooleanFieldsCount > 0)
                                {
                                    fieldValuesBuilder.Append(") and ");
                                    logFieldValues.Append(") and ");
                                }
                                else
                                {

                                    fieldValuesBuilder.Append("(");
                                    logFieldValues.Append("(");
                                }

                                if (searchFieldItem.DocTypeField.UseEntryList.Value && autoAppendWildcardToChoiceLists)
                                {
                                    if (!currentState.EndsWith("*"))
                                        currentState += "*";
                                }

                                // The condition uses DocumentField.NameToLowerToHex of the field
                                // name, while the log copy keeps the readable name.
                                fieldValuesBuilder.Append(string.Format(
                                    "({0} contains ({1})",
                                    DocumentField.NameToLowerToHex(searchFieldItem.DocTypeField.Name), currentState));


                               
                                    logFieldValues.Append(string.Format(
                                        "({0} contains ({1})",
                                        searchFieldItem.DocTypeField.Name, currentState));


                                
                                uniquePerDoctypeBooleanFieldsCount++;
                            }
                        }
                    }

                    if (uniquePerDoctypeBooleanFieldsCount > 0)
                    {
                        fieldValuesBuilder.Append(")");
                        logFieldValues.Append(")");
                    }

                    // Boolean text joins the group with " and "; with no field values it opens its
                    // own "(" instead, e.g. "(a OR b", closed by the final ")".
                    if (isBooleanSearch)
                    {
                        if (fieldValuesBuilder.Length > 0)
                        {
                            fieldValuesBuilder.Append(" and ");
                            logFieldValues.Append(" and ");
                        }
                        else
                        {
                            fieldValuesBuilder.Append("(");
                            logFieldValues.Append("(");
                        }

                        fieldValuesBuilder.Append(textFullTxt);
                        logFieldValues.Append(textFullTxt);
                    }
                }
                else
                {
                    int byDocTypeCounter = 0;

                    // Trace for one type T with A=x: "((T' contains (id)" + " and (" + "(A'
                    // contains (x))" + ")" + ")" gives "((T' contains (id) and ((A' contains
                    // (x))))" with one parenthesis open; a second type is joined by ") or ", which
                    // closes the first group.
                    foreach (string docTypeSelected in docTypesToSearch)
                    {
                        if (byDocTypeCounter > 0)
                        {
                            fieldValuesBuilder.Append(") or ");
                            logFieldValues.Append(") or ");
                        }

                        // The type filter uses the converted name of "AdmCCDocTypeId" and the type
                        // ID in N format.
                        fieldValuesBuilder.Append(string.Format(
                            "(({0} contains ({1})",
                            DocumentField.NameToLowerToHex("AdmCCDocTypeId"), docTypeSelected));

                        DocType docT = new DocType();
                        // The log and the saved search use the loaded type's name.
                        docT.LoadByPrimaryKey(new Guid(docTypeSelected));

                        logFieldValues.Append(string.Format(
                            "((Document Type contains ({0})",
                            docT.Name));

                        search.DocumentTypes.Add((Guid)docT.Id, docT.Name);

                        byDocTypeCounter++;
                        int uniquePerDoctypeBooleanFieldsCount = 0;
                        foreach (var kvp in fieldsAndValues)
                        {
                            SearchFieldItem searchFieldItem = searchFields.Find(FindByUniqueIdPredicate(kvp.Key));
                            if (searchFieldItem.ParentUniqueId == null)
                            {
                                string currentState = kvp.Value;

                                if (currentState != null && currentState.Length >= 1)
                                {
                                    // Saved search fields are keyed by label, so a field already
                                    // added for an earlier type is not added again.
                                    if (!search.Fields.ContainsKey(searchFieldItem.Label))
                                    {
                                        search.Fields.Add(searchFieldItem.Label, kvp.Value);
                                    }

                                    if (uniquePerDoctypeBooleanFieldsCount > 0)
                                    {
                                        fieldValuesBuilder.Append(" and ");
                                        logFieldValues.Append(" and ");
                                    }
                                    else
                                    {

                                        fieldValuesBuilder.Append(" and (");
                                        logFieldValues.Append(" and (");
                                    }

                                    if (searchFieldItem.DocTypeField.UseEntryList.Value && autoAppendWildcardToChoiceLists)
                                    {
                                        if (!currentState.EndsWith("*"))
                                            currentState += "*";
                                    }

                                    fieldValuesBuilder.Append(string.Format(
                                        "({0} contains ({1}))",
                                        DocumentField.NameToLowerToHex(searchFieldItem.DocTypeField.Name), currentState));

                                    logFieldValues.Append(string.Format(
                                        "({0} contains ({1}))",
                                        searchFieldItem.DocTypeField.Name, currentState));

                                    uniquePerDoctypeBooleanFieldsCount++;
                                }
                            }
                        }

                        if (uniquePerDoctypeBooleanFieldsCount > 0)
                        {
                            fieldValuesBuilder.Append(")");
                            logFieldValues.Append(")");
                        }

                        // With a boolean request, ") and text" closes the type's inner group and
                        // appends the text, e.g. "((T' contains (id)) and a OR b"; without it a
                        // plain ")" closes the group.
                        if (isBooleanSearch)
                        {
                            fieldValuesBuilder.Append(string.Format(") and {0}", textFullTxt));

                            logFieldValues.Append(string.Format(") and {0}", textFullTxt));
                        }
                        else
                        {
                            fieldValuesBuilder.Append(")");
                            logFieldValues.Append(")");
                        }

                    }
                }

                // Reached when no type is checked, no field condition was built and the full-text
                // box is empty; the request text then becomes the fixed term "xlastword".
                if (string.IsNullOrEmpty(textFullTxt) && string.IsNullOrEmpty(fieldValuesBuilder.ToString()))
                {
                    textFullTxt = "xlastword";
                }
                else if (!string.IsNullOrEmpty(fieldValuesBuilder.ToString()))
                {
                    // Closes the one parenthesis that each non-empty condition leaves open, as in
                    // the traces above.
                    fieldValuesBuilder.Append(")");
                    logFieldValues.Append(")");
                }

                // If boolean search without field conditions, use the search text as the boolean condition.
                if (Engine.IsBooleanSearch(textFullTxt) && string.IsNullOrEmpty(fieldValuesBuilder.ToString()))
                {
                    fieldValuesBuilder.Append(textFullTxt);
                    logFieldValues.Append(textFullTxt);
                    // Clearing the text keeps it out of the plain request and stops the log from
                    // recording it twice.
                    textFullTxt = "";
                }
                
                // Setup the session variables

                Session.Add("parmSearchResults_CatalogNamesIndexPathsToSearch_kvp",
                    catalogNamesIndexPathsToSearch);
                Session.Add("parmSearchResults_DocTypesToSearch_specialStringCol",
                    docTypesToSearch);


                // The plain request is blank for boolean text, which travels in the condition
                // string instead.
                Session.Add("parmSearchResults_SearchRequest_string",
                    isBooleanSearch ? "" : textFullTxt);
                Session.Add("parmSearchResults_BooleanConditions_string", fieldValuesBuilder.ToString());

                // OnInit reads these flags on the next first load and skips pre-checking from
                // session when they are true.
                Session.Add("parmSearchResults_SearchAllCatalogs_bool", catalogSearchAll);
                Session.Add("parmSearchResults_SearchAllDocTypes_bool", docTypeSearchAll);

                Session.Add("parmSearchResults_SearchAllVersions_bool", checkSearchAllVersions.Checked);

                // System Fields
                var systemFieldsListFld = new Dictionary<string, string>();

                // Unlike the field-only path, a posted empty value is kept; only a missing form
                // key drops the column.
                foreach (var item in SystemField.MasterColumnInfo.Items)
                {
                    if (item.AllowUserAccess && Request.Form[item.Key] != null)
                    {
                        systemFieldsListFld.Add(item.Key, Request.Form[item.Key]);
                    }
                }

                Session.Add("parmSearchResults_SystemFieldValues_dict", systemFieldsListFld);

                // Load the search results page
                myUtil.ClientScripts.FrameScripts.ReplaceFrameLocationOnLoad(
                    this,
                    "ccUpperFrame",
                    myUtil.AppPathToClientPath(this, "Classic/Actions/DocumentResults.aspx")
                );

                // Updated 4/10/13 - We used to log a variety of information about the searches to the loglistentry table.
                // Removing longstrings from loglistentry table and searching and sorting only in logentry table.
                // This section populates searchString and searchCatalogs columns with any information available based
                // upon the search parameters.
                LogEntry logEntry = new LogEntry();
                logEntry.AddNew();
                logEntry.UserId = Guid.Parse(currentUser.Id.Value.ToString());
                logEntry.DomainUserName = currentUser.DomainUserName;
                logEntry.IPAddress = HttpContext.Current.Request.UserHostAddress.ToString();
                logEntry.Action = LogEntry.ActionType.Search.ToString();

                // Catalog names are joined with ";" in the log, and each searched catalog is added
                // to the saved search.
                foreach (var kvp in catalogNamesIndexPathsToSearch)
                {
                    if (logEntry.SearchCatalogs.Length > 0)
                    {
                        logEntry.SearchCatalogs += ";";
                    }
                    logEntry.SearchCatalogs += kvp.Key;
                    search.Catalogs.Add(dIndexPathCatalogId[kvp.Value], dIndexPathCatalogName[kvp.Value]);
                }

                if (textFullTxt.Length > 0)
                    logEntry.SearchString += textFullTxt;

                // E.g. text "report" with a condition string logs as "report and " followed by
                // that condition.
                if (textFullTxt.Length > 0 && logFieldValues.ToString().Length > 0)
                    logEntry.SearchString += " and ";

                if (logFieldValues.ToString().Length > 0)
                    logEntry.SearchString += logFieldValues.ToString();

                try
                {
                    logEntry.Save();
                }
                catch (Exception ex)
                {

                }

            }
            
            // Saving applies only to the two field searches; a title already used by one of the
            // user's saved searches shows lblSearchTitleError and stops without saving.
            if (chbSaveSearch.Checked && search != null)
            {

                SavedSearchCollection coll = new SavedSearchCollection();
                bool inUse = false;

                coll.LoadCurrentUser(myUtil.GetCurrentUser(this).Id.Value);

                // A blank title becomes "{untitled}", which then goes through the same duplicate
                // check.
                search.Title = (txtSearchTitle.Text != "" ? txtSearchTitle.Text : "{untitled}");

                foreach (SavedSearch s in coll)
                {

                    if (s.Title == search.Title)
                    {
                        inUse = true;

                    }

                }

                if (inUse)
                {

                    lblSearchTitleError.Visible = true;

                    return;

                }

                //Currenly only allowing the owner to edit it and no other options.
                search.Owner = myUtil.GetCurrentUser(this).Id;
                // The saved search is owned by the current user and is not public.
                search.IsPublic = false;

                search.Save();

                chbSaveSearch.Checked = false;
                txtSearchTitle.Text = "";

                SavedSearchCollection myCol = new SavedSearchCollection();
                myCol.LoadCurrentUser(currentUser.Id.Value);

                UserOptions uopts = new UserOptions();
                uopts.LoadByPrimaryKey(currentUser.Id.Value);

                // Rebuilds the drop-down with an empty first item; entries here must also pass
                // CanView, and their values are SearchUrl() without the searchId suffix that
                // OnInit adds.
                ddlSavedSearches.Items.Clear();
                ddlSavedSearches.Items.Add(new ListItem());

                foreach (SavedSearch savedSearch in myCol)
                {
                    if (savedSearch.CanView(currentUser.Id.Value))
                    {

                        // Don't show saved searches of hidden searches?
                        if (!uopts.HiddenSearches.Contains(savedSearch.SearchId.Value))
                        {
                            ddlSavedSearches.Items.Add(
                                new ListItem
                                {
                                    Text = savedSearch.Title,
                                    Value = savedSearch.SearchUrl()
                                });
                        }
                    }
                }

                // Recomputed because the item count changed.
                SetSavedSearchVisibility();
            }

		}

		#endregion

        #region Helper Methods

        /// <summary>
        /// Builds the field table from searchFields: three rows per item for the label, the input
        /// control and a hidden error label, each row hidden when ShowField is false. Returns how
        /// many items have ShowField set, counting a range's second item.
        /// </summary>
        private int CreateSearchFields()
        {
            CreateSearchFieldItems();

            int count = 1;

            string key = "f" + count.ToString("D");

            Dictionary<String, String> filter = new Dictionary<String, String>(StringComparer.InvariantCultureIgnoreCase);

            // On a first load, query pairs f1/v1, f2/v2 and so on prefill fields by label until
            // the first missing fN; e.g. "?f1=Name&v1=Smith&f2=Date" gives Name=Smith and Date
            // empty. A repeated name throws on Add.
            while (!IsPostBack && Request.QueryString[key] != null)
            {
                string valueKey = "v" + count.ToString("D");

                string value = (Request.QueryString[valueKey] != null ? Request.QueryString[valueKey] : "");

                filter.Add(Request.QueryString[key], value);

                count++;
                key = "f" + count.ToString("D");
            }

            tblDocTypeFields.Rows.Clear();

            int fieldCounter = 0;
            foreach (SearchFieldItem searchFieldItem in searchFields)
            {

                TableRow row = new TableRow();

                TableCell cell = new TableCell();


                Label lbl = new Label();
                lbl.Text = Server.HtmlEncode(searchFieldItem.Label);
                lbl.CssClass = "labelSmall";

                // The label ID uses the item's base control ID, before the suffix below is
                // applied.
                lbl.ID = searchFieldItem.WebControlId + "_label";

                // Set page to display datarangecontrol secondary label.
                if (searchFieldItem.ParentUniqueId != null)
                {
                    lbl.ID += "secondary";
                    // Second range labels and controls get a statement in the date-range function,
                    // so they hide while full text is entered.
                    dateRangeVisibilityScript += "document.getElementById('" + lbl.ID + "').style.display = visibility;";
                }

                cell.Controls.Add(lbl);

                row.Cells.Add(cell);

                row.Visible = searchFieldItem.ShowField;

                tblDocTypeFields.Rows.Add(row);

                row = new TableRow();

                tblDocTypeFields.Rows.Add(row);

                cell = new TableCell();

                row.Cells.Add(cell);
                
                // Note: We need to set this here in order for the DateRangeControl to be the first one in and 
                // of itself properly.
                searchFieldItem.WebControlId = 
                    searchFieldItem.ParentUniqueId != null 
                        ? searchFieldItem.WebControlId
                        : searchFieldItem.WebControlId + "secondary";

                // Primary items get "secondary" appended while second range items keep the base
                // ID, e.g. "loaFldx" plus the field ID plus "secondary" for the first box and
                // "loaFldx" plus the field ID for the second; both items come from the same field,
                // so this keeps their control IDs apart.
                WebControl webControl = searchFieldItem.DocTypeField.WebControl.CreateControl(Page, cell,
                    searchFieldItem.WebControlId, false);

                if (searchFieldItem.ParentUniqueId != null)
                {
                    dateRangeVisibilityScript += "document.getElementById('" + webControl.ID + "').style.display = visibility;";
                }
                
                // These attributes are how IsAllFieldsValid finds the item behind each control in
                // the table.
                webControl.Attributes.Add(loaCustomAttributeDocType,
                    Server.HtmlEncode(searchFieldItem.DocTypeField.DocTypeId.Value.ToString("N")));
                webControl.Attributes.Add(loaCustomAttributeUniqueId,
                    Server.HtmlEncode(searchFieldItem.UniqueId.ToString("N")));
 
                webControl.Width = Unit.Percentage(100);

                if (searchFieldItem.DocTypeField.MultiLineText.Value)
                    webControl.CssClass = "textBox";

                if (searchFieldItem.DocTypeField.AutoIncrement.Value)
                    webControl.Enabled = true;

                // Prefill matches the item label, so a second range item only matches a query name
                // that includes its localized range suffix.
                if (!IsPostBack && filter.Count > 0)
                {
                    string val = "";

                    if (filter.TryGetValue(searchFieldItem.Label.ToString(), out val))
                    {
                        searchFieldItem.DocTypeField.WebControl.Text = val;
                    }
                }

                row.Visible = searchFieldItem.ShowField;

                cell = new TableCell();

                row = new TableRow();
                Label vlbl = new Label();
                // For a second range item the suffix makes this ID differ from the one
                // IsAllFieldsValid looks up, so that item's errors appear in the primary item's
                // label.
                vlbl.ID = searchFieldItem.ErrorLabelId;
                if (searchFieldItem.ParentUniqueId != null)
                {
                    vlbl.ID += "secondary";
                }
                
                vlbl.Visible = false;
                cell.Controls.Add(vlbl);

                row.Cells.Add(cell);

                row.Visible = searchFieldItem.ShowField;

                tblDocTypeFields.Rows.Add(row);

                if (searchFieldItem.ShowField)

                    fieldCounter++;
            }

            return fieldCounter;
        }

        /// <summary>
        /// Fills searchFields with the default search fields shared by every chosen document type.
        /// The types are the checked ones, or, when none is checked, all searchable types of the
        /// checked catalogs; with neither the list stays empty.
        /// </summary>
        private void CreateSearchFieldItems()
        {
            List<Guid> docTypeIds = new List<Guid>();

            if (SelectedDocTypes.Count == 0 && SelectedCatalogs.Count >= 1)
            {
                foreach (Guid catalogId in SelectedCatalogs)
                {
                    DocTypeCollection docTypes = new DocTypeCollection();
                    docTypes.LoadByCatalogAndSpecifiedPermission(catalogId, currentUser, "AllowDocSearch",
                        folderSettings.CheckCreatedByWhenLoadingCatalogList);

                    foreach (DocType dt in docTypes)
                    {
                        docTypeIds.Add(dt.Id.Value);
                    }
                }
            }
            else
            {
                if (SelectedDocTypes.Count > 0)
                {
                    docTypeIds = SelectedDocTypes;
                }
                else
                {
                    return;
                }
            }

            bool first = true;

            // Counts, per label, how many types have a matching field; the first type sets each
            // count to 1.
            Dictionary<string, int> fieldCounter = new Dictionary<string, int>();

            foreach (Guid docTypeId in docTypeIds)
            {
                DocTypeDefaultUserSearchFieldCollection coll =
                    new DocTypeDefaultUserSearchFieldCollection();
                coll.LoadCustom(docTypeId, currentUser.Id.Value);

                foreach (DocTypeDefaultUserSearchField dtdusf in coll)
                {
                    // Items come only from the first type; each later type only adds to the
                    // counts, so a field found only in later types never appears.
                    if (first)
                    {
                        SearchFieldItem searchFieldItem = CreateSearchFieldItem(dtdusf, null);
                        searchFields.Add(searchFieldItem);

                        // A date field gets a second item for the range's upper bound unless it
                        // uses free-text input or full-text search is forced.
                        if (dtdusf.UpToDocTypeFieldByDocTypeFieldId.DataTypeEnum == DocTypeFieldDataType.Date)
                        {
                            // PMAUG-67: Only add a second dateRangeControl when the first one isn't set to free-text only. When it
                            // is a free-text only, then we are most likely going to perform a full-text search and a dateRangeControl
                            // would just pollute the field window.
                            if (
                                !((DocTypeField)dtdusf.UpToDocTypeFieldByDocTypeFieldId).UseFreeTextSearchInput.Value && 
                                !searchSettings.AlwaysUseDtSearch)
                            {
                                SearchFieldItem searchFieldItem2 = CreateSearchFieldItem(dtdusf, searchFieldItem.UniqueId);
                                searchFields.Add(searchFieldItem2);
                            }
                        }

                        fieldCounter.Add(searchFieldItem.Label, 1);
                    }
                    else
                    {
                        // Later types are matched by display name against item labels and then by
                        // AreFieldsIdentical; a range's second item never matches because its
                        // label carries the range suffix.
                        SearchFieldItem searchFieldItem =
                            searchFields.Find(FindByLabelPredicate(
                                ((DocTypeField)dtdusf.UpToDocTypeFieldByDocTypeFieldId).DisplayName));

                        if (searchFieldItem != null &&
                            AreFieldsIdentical(searchFieldItem.DocTypeField, dtdusf.UpToDocTypeFieldByDocTypeFieldId))
                        {
                            fieldCounter[searchFieldItem.Label]++;
                        }
                    }
                }

                if (first)
                    first = false;
            }

            // E.g. with types A, B and C, a field present and identical in A and B only has a
            // count of 2, below 3, and is removed together with its range item.
            foreach (KeyValuePair<string, int> kvp in fieldCounter)
            {
                if (kvp.Value < docTypeIds.Count)
                {
                    SearchFieldItem searchFieldItem = searchFields.Find(FindByLabelPredicate(kvp.Key));

                    if (searchFieldItem != null)
                    {
                        searchFields.Remove(searchFieldItem);

                        SearchFieldItem searchFieldItemSecondary = searchFields.Find(
                            FindSecondaryByUniqueIdPredicate(searchFieldItem.UniqueId));
                        if (searchFieldItemSecondary != null)
                            searchFields.Remove(searchFieldItemSecondary);
                    }
                }
            }
        }

        /// <summary>
        /// Builds one item; a non-null parentUniqueId makes it the second control of a date range,
        /// with the localized range suffix on its label. Both items of a range start with the same
        /// control ID and error label ID.
        /// </summary>
        private SearchFieldItem CreateSearchFieldItem(DocTypeDefaultUserSearchField dtdusf, Guid? parentUniqueId)
        {
            SearchFieldItem searchFieldItem = new SearchFieldItem();

            searchFieldItem.DocTypeField = dtdusf.UpToDocTypeFieldByDocTypeFieldId;
            searchFieldItem.DocTypeField.WebControl.ControlUsage = IGControlUsage.SearchEntry;

            searchFieldItem.WebControlId = loaFldControlPrefix +
                searchFieldItem.DocTypeField.Id.Value.ToString("N");
            if (parentUniqueId != null)
            {
                //Append a (use for range) string to the end of the name.
                searchFieldItem.Label = searchFieldItem.DocTypeField.DisplayName + " " +
                                        GetLocalResourceObject("SR_UseForRange");
            }
            else
            {
                searchFieldItem.Label = searchFieldItem.DocTypeField.DisplayName;
            }

            searchFieldItem.ErrorLabelId = loaFldErrorLabelPrefix +
                                           searchFieldItem.DocTypeField.Id.Value.ToString("N");
            searchFieldItem.ShowField = true;
            searchFieldItem.ParentUniqueId = parentUniqueId;

            return searchFieldItem;
        }

        /// <summary>
        /// Two fields with the same global field ID are identical at once; otherwise every listed
        /// property must match, and for text fields using an entry list the choices must match
        /// after trimming.
        /// </summary>
        protected bool AreFieldsIdentical(DocTypeField dtf1, DocTypeField dtf2)
        {
            // If GlobalDocTypeFieldId's are set then see if they are equal
            if (dtf1.GlobalDocTypeFieldId.HasValue)
            {
                if (dtf2.GlobalDocTypeFieldId.HasValue)
                {
                    if (dtf1.GlobalDocTypeFieldId.Value == dtf2.GlobalDocTypeFieldId.Value)
                    {
                        return true;
                    }
                }
            }

            if (dtf1.DataType != dtf2.DataType) return false;

            if (dtf1.DataTypeEnum == DocTypeFieldDataType.Text)
            {
                if (dtf1.UseEntryList.Value)
                {
                    if (dtf1.LocalOrSharedFieldChoices.Trim() != dtf2.LocalOrSharedFieldChoices.Trim())
                        return false;
                }
            }

            if (dtf1.MultiLineText.Value != dtf2.MultiLineText.Value) return false;
            if (dtf1.UseCustomMask.Value != dtf2.UseCustomMask.Value) return false;
            if (dtf1.Format != dtf2.Format) return false;
            if (dtf1.LeftPad.Value != dtf2.LeftPad.Value) return false;
            if (dtf1.RightPad.Value != dtf2.RightPad.Value) return false;
            if (dtf1.LeftPadChar != dtf2.LeftPadChar) return false;
            if (dtf1.RightPadChar != dtf2.RightPadChar) return false;
            if (dtf1.Length.Value != dtf2.Length.Value) return false;
            if (dtf1.DecimalLength.Value != dtf2.DecimalLength.Value) return false;
            if (dtf1.UseNumberGroupSeparator.Value != dtf2.UseNumberGroupSeparator.Value)
                return false;
            if (dtf1.ZeroFillDecimal.Value != dtf2.ZeroFillDecimal.Value) return false;
            if (dtf1.UseEntryList.Value != dtf2.UseEntryList.Value) return false;
            if (dtf1.AllowNewEntry.Value != dtf2.AllowNewEntry.Value) return false;
            if (dtf1.AddNewEntry.Value != dtf2.AddNewEntry.Value) return false;
            if (dtf1.UseFreeTextSearchInput.Value != dtf2.UseFreeTextSearchInput.Value) return false;
            if (dtf1.AutoIncrement.Value != dtf2.AutoIncrement.Value) return false;

            // CurrentValue is compared too, so fields that differ only in their current value
            // count as different.
            if (dtf1.CurrentValue != dtf2.CurrentValue) return false;

            return true;
        }

        /// <summary>
        /// On post back, catalogs whose checkbox posted "on" or that are in selectedSingleCatalogs,
        /// in catalog order; on a first load, notPostBackCatalogs. It reads dControlIdCatalogId, so
        /// on post back it is empty until OnInit's catalog loop has run, and each call returns a
        /// new list.
        /// </summary>
        private List<Guid> SelectedCatalogs
        {
            get
            {
                List<Guid> selectedCatalogs = new List<Guid>();

                if (IsPostBack)
                {
                    foreach (var kvp in dControlIdCatalogId)
                    {
                        if (selectedSingleCatalogs.Contains(kvp.Value))
                        {
                            selectedCatalogs.Add(kvp.Value);
                        }
                        else if (Request.Form[kvp.Key] == "on")
                        {
                            selectedCatalogs.Add(kvp.Value);
                        }

                    }
                }
                else
                {
                    if (notPostBackCatalogs.Count > 0)
                    {
                        foreach (Guid id in notPostBackCatalogs)
                        {
                            selectedCatalogs.Add(id);
                        }
                    }
                }

                return selectedCatalogs;
            }
        }

        /// <summary>
        /// Same rules as SelectedCatalogs for doc types, so on post back it includes types forced
        /// on because their catalog has a single type.
        /// </summary>
        private List<Guid> SelectedDocTypes
        {
            get
            {
                List<Guid> selectedDocTypes = new List<Guid>();

                if (IsPostBack)
                {
                    foreach (var kvp in dControlIdDocTypeId)
                    {
                        if (selectedSingleDocTypes.Contains(kvp.Value))
                        {
                            selectedDocTypes.Add(kvp.Value);
                        }
                        else if (Request.Form[kvp.Key] == "on")
                        {
                            selectedDocTypes.Add(kvp.Value);
                        }

                    }
                }
                else
                {
                    if (notPostBackDocTypes.Count > 0)
                    {
                        foreach (Guid id in notPostBackDocTypes)
                        {
                            selectedDocTypes.Add(id);
                        }
                    }
                }

                return selectedDocTypes;
            }
        }

        // Method to create single key field when search by packet is chosen - id was idKeyField, now idKeyField_packetid.
        private void CreatePacketKeyField()
        {
            // Shows the field area and replaces the table contents with one label row and one
            // input row for the selected packet's key field.
            divFields.Visible = true;

            string key = "key";

            string value = "";

            // The "key" query value prefills the key field on a first load only.
            if (!IsPostBack && Request.QueryString[key] != null)
            {
                value = Request.QueryString[key];
            }

            PacketTemplate packetTemplate = new PacketTemplate();
            packetTemplate.LoadByPrimaryKey(checkedPacketId);

            // keyField is replaced here, so the search and clear handlers work on the control
            // created below.
            keyField = packetTemplate.UpToDocTypeFieldByKeyDocTypeFieldId;

            tblDocTypeFields.Rows.Clear();

            TableRow row = new TableRow();

            TableCell cell = new TableCell();

            Label lbl = new Label();
            lbl.Text = Server.HtmlEncode(keyField.DisplayName);
            lbl.CssClass = "labelSmall";

            cell.Controls.Add(lbl);

            row.Cells.Add(cell);

            tblDocTypeFields.Rows.Add(row);

            row = new TableRow();

            tblDocTypeFields.Rows.Add(row);

            cell = new TableCell();

            row.Cells.Add(cell);

            // The ID includes checkedPacketId, so switching packets creates a control with a new
            // ID instead of reusing the previous packet's one.
            WebControl webControl = keyField.WebControl.CreateControl(Page, cell, keyFieldControlId, false);

            if (keyField.AutoIncrement.Value)
                webControl.Enabled = true;

            webControl.Width = Unit.Percentage(100);

            webControl.CssClass = "textBox";

            if (!IsPostBack && !String.IsNullOrEmpty(value))
            {
                keyField.WebControl.Text = value;
            }
        }

        /// <summary>
        /// Renders the system columns that fit the current selection as label and control row pairs
        /// and records them in systemFields. Returns the number rendered, or 0 when the selection
        /// yields no document types.
        /// </summary>
        private int CreateSystemFields()
        {
            divFields.Visible = true;

            int count = 1;

            string key = "f" + count.ToString("D");

            Dictionary<String, String> filter = new Dictionary<String, String>(StringComparer.InvariantCultureIgnoreCase);

            while (!IsPostBack && Request.QueryString[key] != null)
            {
                string valueKey = "v" + count.ToString("D");

                string value = (Request.QueryString[valueKey] != null ? Request.QueryString[valueKey] : "");

                filter.Add(Request.QueryString[key], value);

                count++;
                key = "f" + count.ToString("D");
            }

            List<Guid> docTypeIds = new List<Guid>();

            // With no checked types and exactly one checked catalog, all types of that catalog are
            // used; no types with zero or several checked catalogs falls to the else and returns
            // 0.
            if (SelectedDocTypes.Count == 0 && SelectedCatalogs.Count == 1)
            {
                Catalog catalog = new Catalog();

                if (catalog.LoadByPrimaryKey(SelectedCatalogs[0]))
                {
                    foreach (DocType dt in catalog.DocTypeCollectionByCatalogId)
                    {
                        docTypeIds.Add(dt.Id.Value);
                    }
                }
            }
            else
            {
                if (SelectedDocTypes.Count > 0)
                {
                    docTypeIds = SelectedDocTypes;
                }
                else
                {
                    return 0;
                }
            }

            ColumnInfoCollection infos = SystemField.MasterColumnInfo;

            tblSystemFields.Rows.Clear();

            int fieldCounter = 0;
           
            foreach (ColumnInfo item in infos.Items)
            {
                if (item.AllowUserAccess && item.SystemFieldType != null)
                {
                    Control control;

                    // A continue inside this switch skips to the next column of the outer loop.
                    switch (item.SystemFieldType)
                    {
                        case SystemField.TypeOfField.ApprovalProcessStatus:
                            // Check properties first before assigning the control.
                            ApprovalProcess ap = new ApprovalProcess();

                            // An approval status column is shown only with exactly one type that
                            // is the approval process's own; if the process ID is missing or does
                            // not load, the column is shown without this check.
                            if (item.CustomGuid.HasValue)
                            {
                                if (ap.LoadByPrimaryKey(item.CustomGuid.Value))
                                {

                                    if (docTypeIds.Count == 0 || docTypeIds.Count > 1)
                                        continue;

                                    if (docTypeIds.Count == 1)
                                    {

                                        if (docTypeIds[0] != ap.DocTypeId.Value)
                                            continue;

                                    }
                                }
                            }
                            break;
                        case SystemField.TypeOfField.PacketCompletionStatus:
                            PacketTemplate pt = new PacketTemplate();

                            // A packet completion column is shown only when the template includes
                            // every selected type, with the same fallback when the template ID is
                            // missing or does not load.
                            if (item.CustomGuid.HasValue)
                            {
                                if (pt.LoadByPrimaryKey(item.CustomGuid.Value))
                                {

                                    if (docTypeIds.Count == 0)
                                        continue;

                                    bool hasAllDocTypes = true;
                                    foreach (Guid id in docTypeIds)
                                    {
                                        if (!PacketTemplate.HasDocType(pt.Id.Value, id))
                                        {
                                            hasAllDocTypes = false;
                                            break;
                                        }
                                    }

                                    if (!hasAllDocTypes)
                                        continue;
                                }
                            }
                            break;
                    }

                    // Columns whose control comes back null are neither rendered nor counted.
                    control = item.GetControlForUI(true);

                    if (control != null)
                    {
                        fieldCounter++;

                        systemFields.Add(new SystemFieldItem(item));

                        // Prefills from the f/v query pairs by column key, setting the control's
                        // selected value as a DropDownList.
                        if (filter.ContainsKey(item.Key))
                            ((DropDownList)control).SelectedValue = filter[item.Key];

                        TableRow row = new TableRow();

                        TableCell cell = new TableCell();

                        Label lbl = new Label();
                        lbl.Text = Server.HtmlEncode(item.LocalizedHeader);
                        lbl.CssClass = "labelSmall";

                        cell.Controls.Add(lbl);

                        row.Cells.Add(cell);

                        tblSystemFields.Rows.Add(row);

                        row = new TableRow();

                        tblSystemFields.Rows.Add(row);

                        cell = new TableCell();

                        row.Cells.Add(cell);

                        cell.Controls.Add(control);
                    }
                }
            }

            return fieldCounter;
        }

        /// <summary>
        /// Walks every control in the field table, finds its item through the two custom
        /// attributes, binds the item's field to the control and validates it. It keeps going after
        /// a failure so each invalid field shows its message; valid values come back keyed by
        /// UniqueId, and the result is false if any field failed.
        /// </summary>
        private bool IsAllFieldsValid(out Dictionary<Guid, string> fieldsAndValues)
        {
            bool isValid = true;

            fieldsAndValues = new Dictionary<Guid, string>();

            foreach (TableRow row in tblDocTypeFields.Rows)
            {
                foreach (TableCell cell in row.Cells)
                {
                    foreach (Control control in cell.Controls)
                    {
                        WebControl webControl = control as WebControl;

                        if (webControl != null)
                        {

                            if (webControl.Attributes[loaCustomAttributeDocType] != null &&
                                webControl.Attributes[loaCustomAttributeUniqueId] != null)
                            {
                                string docTypeId =
                                    Server.HtmlDecode(webControl.Attributes[loaCustomAttributeDocType]);
                                Guid uniqueId =
                                    new Guid(Server.HtmlDecode(webControl.Attributes[loaCustomAttributeUniqueId]));

                                SearchFieldItem searchFieldItem = null;
                                foreach (SearchFieldItem searchFieldItemLoop in searchFields)
                                {
                                    // Doc type IDs are compared as N-format strings ignoring case,
                                    // and then the unique ID must match exactly.
                                    if (
                                        String.Compare(
                                            ((DocTypeField)(searchFieldItemLoop.DocTypeField)).DocTypeId.Value.ToString("N"),
                                            docTypeId,
                                            true) == 0)
                                    {
                                        if (searchFieldItemLoop.UniqueId == uniqueId)
                                        {
                                            searchFieldItem = searchFieldItemLoop;
                                            break;
                                        }
                                    }
                                }

                                if (searchFieldItem != null)
                                {
                                    if (searchFieldItem.ShowField)
                                    {
                                        searchFieldItem.DocTypeField.WebControl.ControlUsage =
                                            IGControlUsage.SearchEntry;
                                        // Points the field's WebControl at the posted control so
                                        // IsInputValid and Text read the user's entry.
                                        searchFieldItem.DocTypeField.WebControl.SetControl(webControl);

                                        string sError = "";

                                        WebControl webErrorControl =
                                            tblDocTypeFields.FindControl(searchFieldItem.ErrorLabelId) as
                                                WebControl;
                                        // Hidden first so a message from an earlier attempt does
                                        // not stay on screen.
                                        webErrorControl.Visible = false;

                                        if (
                                            !searchFieldItem.DocTypeField.WebControl.IsInputValid(ref sError,
                                                null))
                                        {
                                            isValid = false;

                                            ((Label)webErrorControl).Text =
                                                @"<span class=""labelError"" style=""margin-bottom: 10px"">" +
                                                sError + @"</span>";

                                            webErrorControl.Visible = true;
                                        }
                                        else
                                        {
                                            string text = searchFieldItem.DocTypeField.WebControl.Text;

                                            // Stored under the item's UniqueId, which the search
                                            // uses to find the item again.
                                            fieldsAndValues.Add(searchFieldItem.UniqueId, text);
                                        }
                                    }

                                }

                            }
                        }
                    }
                }

            }


            return isValid;
        }



        #endregion

        #region Lambda Predicates

    private Predicate<SearchFieldItem> FindByUniqueIdPredicate(Guid uniqueId)
        {
            return x => x.UniqueId == uniqueId;
        }

        /// <summary>
        /// Finds the second item of a date range from its primary's UniqueId.
        /// </summary>
        private Predicate<SearchFieldItem> FindSecondaryByUniqueIdPredicate(Guid uniqueId)
        {
            return x => x.ParentUniqueId == uniqueId;
        }

        /// <summary>
        /// Exact, case-sensitive match on the label text.
        /// </summary>
        private Predicate<SearchFieldItem> FindByLabelPredicate(string label)
        {
            return x => x.Label == label;
        }

        #endregion
    }
}
