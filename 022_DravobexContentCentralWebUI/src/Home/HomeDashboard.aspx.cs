/*
 * Code-behind for a Web Forms home dashboard that shows the signed-in user's name, a search box
 * and four small grids: messages, work queue, approval queue and coding queue. On the first
 * request it only fills the user label, and for editions other than Enterprise and Professional it
 * removes the work and approval queue panels. Each grid is filled only on an async postback whose
 * source element ID matches that grid's refresh button. The matching Prepare method reads the user
 * loaded in OnLoad, sets a title with a count, maps business objects into a nested display class,
 * adds bound columns and data binds. Once that succeeds, OnLoad sets the panel's hidden field to
 * "1". The RowDataBound handlers then pick a per-row icon from fields of the display items that
 * are not shown as columns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Infragistics.WebUI.WebDataInput;

using Dravobex.ContentCentral.BusinessObjects;
using ccObj = Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.SearchEngine;
using Dravobex.ContentCentral.WebUI;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.WebUI.Home
{
    /// <summary>
    /// Dashboard page that inherits from HomeBasePage, from which it takes myUtil and _edition.
    /// Every grid is built in code at request time, so the grid markup supplies only the templated
    /// image column and the row-bound event hookups.
    /// </summary>
    public class HomeDashboard : HomeBasePage
    {
        #region Controls

        protected HtmlHead Head1;
        protected HtmlGenericControl styleHead;
        protected HtmlGenericControl body;
        protected HtmlForm form1;
        protected ScriptManager scriptManager1;
        protected TextBox uxSearchInput;
        protected WebImageButton uxSearch;
        protected Label labelDashboard;
        protected Label labelUser;
        protected UpdatePanel uxMessagesWarp;
        protected HiddenField hMessagesRefreshComplete;
        protected Localize uxMessagesLabel;
        protected GridView uxMessagesGrid;
        protected Button btnMessages;
        protected UpdatePanel uxWorkQueueWarp;
        protected HiddenField hWorkQueueRefreshComplete;
        protected Localize uxWorkQueueLabel;
        protected GridView uxWorkQueueGrid;
        protected Button btnWorkQueue;
        protected UpdatePanel uxApprovalQueueWarp;
        protected HiddenField hApprovalQueueRefreshComplete;
        protected Localize uxApprovalQueueLabel;
        protected GridView uxApprovalQueueGrid;
        protected Button btnApprovalQueue;
        protected UpdatePanel uxCodingQueueWarp;
        protected HiddenField hCodingQueueRefreshComplete;
        protected Localize uxCodingQueueLabel;
        protected GridView uxCodingQueueGrid;
        protected Button btnCodingQueue;

        #endregion // Controls

        #region Data

        /// <summary>
        /// User whose Id every Prepare method and SetThemeProperties read. OnLoad replaces it
        /// before any of them runs, so calling those helpers before OnLoad would use an empty user
        /// whose Id has no value.
        /// </summary>
        private ccObj.User _currentUser = new ccObj.User();

        #endregion // Data   

        #region Properties

        /// <summary>
        /// Display row for the messages grid. The property names From, Subject and Received must
        /// match the DataField strings in PrepareMessagesGrid, or binding fails. IsRead is not a
        /// column and is read only by uxMessagesGrid_RowDataBound to choose the icon.
        /// </summary>
        public class MessageItem
        {
            private string _from = "";
            private bool _isRead = false;
            private string _received = "";
            private string _subject = "";

            public string From
            {
                get { return _from; }
                set { _from = value; }
            }

            public bool IsRead
            {
                get { return _isRead; }
                set { _isRead = value; }
            }

            public string Received
            {
                get { return _received; }
                set { _received = value; }
            }

            public string Subject
            {
                get { return _subject; }
                set { _subject = value; }
            }
        }

        public class CheckedOutItem
        {
            private string _catalog = "";
            private string _document = "";
            private string _dateCheckedOut = "";

            public string Catalog
            {
                get { return _catalog; }
                set { _catalog = value; }
            }

            public string Document
            {
                get { return _document; }
                set { _document = value; }
            }

            public string DateCheckedOut
            {
                get { return _dateCheckedOut; }
                set { _dateCheckedOut = value; }
            }
        }

        /// <summary>
        /// Display row for the approval grid. RuleDirection defaults to Approved, which is also the
        /// value PrepareApprovalQueueGrid falls back to when a step's Direction string does not
        /// parse.
        /// </summary>
        public class ApprovalQueueItem
        {
            private string _catalog = "";
            private string _name = "";
            private string _received = "";
            private ApprovalProcessStep.DirectionType _ruleDirection = ApprovalProcessStep.DirectionType.Approved;

            public string Catalog
            {
                get { return _catalog; }
                set { _catalog = value; }
            }

            public string Name
            {
                get { return _name; }
                set { _name = value; }
            }

            public string Received
            {
                get { return _received; }
                set { _received = value; }
            }

            public ApprovalProcessStep.DirectionType RuleDirection
            {
                get { return _ruleDirection; }
                set { _ruleDirection = value; }
            }
        }

        /// <summary>
        /// Display row for the work queue grid. DateReceived holds an HTML fragment with a line
        /// break, so its column must keep HtmlEncode off.
        /// </summary>
        public class WorkQueueItem
        {
            private string _catalog = "";
            private string _document = "";
            private string _dateReceived = "";

            public string Catalog
            {
                get { return _catalog; }
                set { _catalog = value; }
            }

            public string Document
            {
                get { return _document; }
                set { _document = value; }
            }

            public string DateReceived
            {
                get { return _dateReceived; }
                set { _dateReceived = value; }
            }
        }

        /// <summary>
        /// Member names are matched by Enum.Parse against the stored QueueType string of each
        /// post-scan document. Renaming a member breaks parsing of existing data. The parse is
        /// case-sensitive and also accepts numeric strings such as "1" for Catalog.
        /// </summary>
        public enum CodingQueueType
        {
            User = 0,
            Catalog
        }

        /// <summary>
        /// Display row for the coding queue grid. QueueType is not a bound column and only picks
        /// the row icon. Its unset default is User because that member is 0.
        /// </summary>
        public class CodingQueueItem
        {
            private CodingQueueType _queueType;
            private string _catalog = "";
            private string _document = "";
            private string _dateCaptured = "";

            public string Catalog
            {
                get { return _catalog; }
                set { _catalog = value; }
            }

            public string Document
            {
                get { return _document; }
                set { _document = value; }
            }

            public string DateCaptured
            {
                get { return _dateCaptured; }
                set { _dateCaptured = value; }
            }

            public CodingQueueType QueueType
            {
                get { return _queueType; }
                set { _queueType = value; }
            }
        }



        #endregion // Properties

        #region Event Handlers

        /// <summary>
        /// This is the main entry point/flow controller for this page
        /// </summary>
        /// <param name="e">page load event args</param>
        protected override void OnLoad(EventArgs e) 
        {
            // complete base functions
            base.OnLoad(e);

            // Loads the dashboard's user by the ID resolved from the request, replacing the
            // placeholder set in the field initializer.
            Guid currentUserId = myUtil.GetUserId(this);
            _currentUser = new User();
            _currentUser.LoadByPrimaryKey(currentUserId);

            // The page body calls the client-side initPanels function once it has loaded in the
            // browser.
            body.Attributes.Add("onload", "initPanels();");

            // set themeing for sidebar
            Guid uiThemeId = UITheme.SetSideBarProperties(HttpContext.Current, body, null, _currentUser.Id.Value);

            // setup search button script (we dont want to add a postback trigger for this)
            string sSRTextDefault = GetLocalResourceObject("uxSearchInputResource1.Text").ToString();
            // Builds a client-side click handler as a string. If the box still holds the localized
            // default text, that text is cleared first, so the search runs with an empty term
            // rather than searching for the placeholder.
            string sSearchScript = @"function uxSearch_Click(oButton, oEvent){ var tb = document.getElementById('uxSearchInput');";
            sSearchScript += " if (tb.value == '" + sSRTextDefault + "') tb.value = '';";
            // The term is URL-encoded in the browser and sent with execute=1 to a search frame
            // loader on window.ccTop. The application root comes from ResolveUrl("~"), so the page
            // works under any virtual directory.
            sSearchScript += " window.ccTop.fsnav_loadSearchFS('" + ResolveUrl("~") + "', '?ft=' + encodeURIComponent(tb.value) + '&execute=1'); }";
            // The final true makes ASP.NET wrap the code in script tags. The fixed key
            // "uxSearch_script" keeps it from being registered twice for the same page type.
            ClientScript.RegisterStartupScript(this.GetType(), "uxSearch_script", sSearchScript, true);

            // add theme css links to this page
            Header.Controls.Add(UITheme.CreateCssLink(uiThemeId));
            // Must run after _currentUser is loaded, because it resolves the theme by that user's
            // Id.
            SetThemeProperties();

            // determine if we need to populate the search results
            if (!IsPostBack) 
            {
                // Any edition other than Enterprise or Professional loses the approval and work
                // queues. Those panels are only removed on the first request, and their refresh
                // branches below would only run if their buttons posted back.
                if (_edition != ContentCentralEdition.Enterprise && _edition != ContentCentralEdition.Professional)
                {
                    // remove the approval and work queues
                    uxApprovalQueueWarp.Visible = false;
                    // The panel is hidden and also removed from the page's own control collection.
                    // If it sits inside the form rather than directly under the page, Remove finds
                    // nothing and the Visible flag alone hides it.
                    Controls.Remove(uxApprovalQueueWarp);
                    uxWorkQueueWarp.Visible = false;
                    Controls.Remove(uxWorkQueueWarp);
                }

                // This user comes from a separate myUtil call rather than reusing _currentUser,
                // and supplies only the display label.
                User user = myUtil.GetCurrentUser(this);
                // The two parts are joined with a space and trimmed, so a record with only one
                // part, such as FirstName "Ann" and an empty LastName, gives "Ann" rather than
                // "Ann ".
                if (user.FirstName.Length > 0 || user.LastName.Length > 0)
                {
                    labelUser.Text = (user.FirstName + " " + user.LastName).Trim(); // may have only one if not a person
                }
                // Appends rather than assigns. When both name parts are empty, the domain name in
                // parentheses is added after whatever text the label already holds.
                labelUser.Text += " (" + user.DomainUserName + ")"; // always include the domain name
            }
            else
            {
                // messages
                if (ScriptManager.GetCurrent(Page).AsyncPostBackSourceElementID == "btnMessages")
                {
                    // The comparison uses the literal control ID "btnMessages", which must equal
                    // the ID the ScriptManager reports for the button. Any exception is swallowed,
                    // so the hidden field stays unset and the grid stays unbound for that request.
                    try
                    {
                        PrepareMessagesGrid();
                        // Set only after the grid has bound without error, so a value of "1" on
                        // the client means the refresh succeeded.
                        hMessagesRefreshComplete.Value = "1";
                    }
                    catch
                    {
                    }
                }
                // work queue
                if (ScriptManager.GetCurrent(Page).AsyncPostBackSourceElementID == "btnWorkQueue")
                {
                    // Same pattern for the work queue, keyed on "btnWorkQueue". A failure in
                    // PrepareWorkQueueGrid, such as a document with no current major version,
                    // leaves hWorkQueueRefreshComplete untouched.
                    try
                    {
                        PrepareWorkQueueGrid();
                        hWorkQueueRefreshComplete.Value = "1";
                    }
                    catch
                    {
                    }
                }
                // approval queue
                if (ScriptManager.GetCurrent(Page).AsyncPostBackSourceElementID == "btnApprovalQueue")
                {
                    // Same pattern for the approval queue, keyed on "btnApprovalQueue".
                    // Unparseable step directions are handled inside the Prepare method and do not
                    // reach this catch.
                    try
                    {
                        PrepareApprovalQueueGrid();
                        hApprovalQueueRefreshComplete.Value = "1";
                    }
                    catch
                    {
                    }
                }
                // coding queue
                if (ScriptManager.GetCurrent(Page).AsyncPostBackSourceElementID == "btnCodingQueue")
                {
                    // Same pattern for the coding queue, keyed on "btnCodingQueue". An unknown
                    // QueueType string throws from Enum.Parse inside PrepareCodingQueueGrid and
                    // ends up here.
                    try
                    {
                        PrepareCodingQueueGrid();
                        hCodingQueueRefreshComplete.Value = "1";
                    }
                    catch
                    {
                    }
                }
            }

            // Runs on every request. Pressing Enter (key code 13) in the search box clicks the
            // search button by its rendered ClientID and returns false, so the browser does not
            // submit the form. Any other key returns nothing; the else branch returns true only
            // when the event carries neither which nor keyCode.
            uxSearchInput.Attributes["onkeydown"] = "if(event.which || event.keyCode) {if ((event.which == 13) || (event.keyCode == 13)) {document.getElementById('" + uxSearch.ClientID + "').click();return false;}}else {return true;}";
        }

        /// <summary>
        /// Resolves the active theme on its own: the user's UIThemeMember row, keyed by user Id, if
        /// it exists, otherwise the ThemeId from the ActiveTheme configuration section. It then
        /// appends three CSS rules, built from that theme's general colors, to the styleHead
        /// element.
        /// </summary>
        protected void SetThemeProperties()
        {
            Guid uiThemeId = Guid.Empty;

            // get the correct theme to use from the user's preference or default from web.config
            UITheme activeTheme = new UITheme();
            UIThemeMember uiThemeMember = new UIThemeMember();
            // LoadByPrimaryKey returns whether a row was found, so a user who never chose a theme
            // falls through to the configured default.
            if (uiThemeMember.LoadByPrimaryKey(_currentUser.Id.Value))
            {
                uiThemeId = uiThemeMember.UIThemeId.Value;
            }
            else
            {
                XmlKeyedSection.ActiveTheme section = new XmlKeyedSection.ActiveTheme();
                // The Guid string constructor throws FormatException if the configured ThemeId is
                // not a valid GUID, and this method does not catch it.
                uiThemeId = new Guid(section.ThemeId);
            }
            // The loaded theme is not checked, so a theme Id with no matching row leaves
            // activeTheme unloaded before its General colors are read.
            activeTheme.LoadByPrimaryKey(uiThemeId);

            string strCss = "";
            // The doubled braces are String.Format escapes that emit literal CSS braces. For
            // example, a MenuBackgroundColor of "#003366" gives "tr.instrumentHeader {
            // background-color:#003366; }".
            strCss += String.Format("tr.instrumentHeader {{ background-color:{0}; }}", activeTheme.General.MenuBackgroundColor);
            strCss += String.Format("th.instrumentHeader {{ color:{0}; }}", activeTheme.General.MenuFontColor);
            strCss += String.Format("td.instrumentCell {{ color:{0}; }}", activeTheme.General.FontColor);
            // Appends to any CSS already in the element instead of replacing it. The three rules
            // style the instrumentHeader and instrumentCell classes that the Prepare methods
            // assign to every bound column.
            styleHead.InnerText += strCss;
        }

        #region GridView overrides

        /// <summary>
        /// GridView combined message grid row bind event to override
        /// how data is presented to the user
        /// </summary>
        protected void uxMessagesGrid_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header, footer and pager rows have no DataItem and are skipped.
            if (e.Row.RowType != DataControlRowType.DataRow) return;

            // DataItem is the MessageItem built in PrepareMessagesGrid, because the grid's data
            // source is a list of MessageItem.
            MessageItem item = e.Row.DataItem as MessageItem;

            Image image = e.Row.FindControl("uxMessageImage") as Image;
            // The image is looked up by ID in the row's template, and the row is left alone if the
            // template has no such control.
            if (null != image)
            {
                // Read and unread messages get separate localized image URLs and tooltips, both
                // taken from the page's local resources.
                if (item.IsRead)
                {
                    image.ImageUrl = GetLocalResourceObject("SR_IMG_MsgRead").ToString();
                    image.ToolTip = GetLocalResourceObject("SR_MessageRead").ToString();
                }
                else
                {
                    image.ImageUrl = GetLocalResourceObject("SR_IMG_MsgUnread").ToString();
                    image.ToolTip = GetLocalResourceObject("SR_MessageUnread").ToString();
                }
            }
        }

        /// <summary>
        /// GridView combined approval grid row bind event to override
        /// how data is presented to the user
        /// </summary>
        protected void uxApprovalQueueGrid_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType != DataControlRowType.DataRow) return;

            ApprovalQueueItem item = e.Row.DataItem as ApprovalQueueItem;

            Image image = e.Row.FindControl("uxApprovalQueueImage") as Image;
            if (null != image)
            {
                // Approved and Rejected each get their own icon and alt text. New, and any value
                // not listed, fall to the default branch and show the new icon.
                switch (item.RuleDirection)
                {
                    case ApprovalProcessStep.DirectionType.Approved:
                        {
                            // set the approved icon
                            image.ImageUrl = GetLocalResourceObject("SR_IMG_APApproved").ToString();
                            image.AlternateText = GetLocalResourceObject("SR_APApprovedAltText").ToString();
                        }
                        break;
                    case ApprovalProcessStep.DirectionType.Rejected:
                        {
                            // set the rejected icon
                            image.ImageUrl = GetLocalResourceObject("SR_IMG_APRejected").ToString();
                            image.AlternateText = GetLocalResourceObject("SR_APRejectedAltText").ToString();
                        }
                        break;
                    case ApprovalProcessStep.DirectionType.New:
                    default:
                        {
                            // set the new icon
                            image.ImageUrl = GetLocalResourceObject("SR_IMG_APNew").ToString();
                            image.AlternateText = GetLocalResourceObject("SR_APNewAltText").ToString();
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// GridView combined coding grid row bind event to override
        /// how data is presented to the user
        /// </summary>
        protected void uxCodingQueueGrid_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType != DataControlRowType.DataRow) return;

            CodingQueueItem item = e.Row.DataItem as CodingQueueItem;

            Image image = e.Row.FindControl("uxCodingQueueImage") as Image;
            if (null != image)
            {
                // The switch has no default, so a QueueType outside User and Catalog leaves
                // whatever image the template set.
                switch (item.QueueType)
                {
                    case CodingQueueType.User:
                        {
                            // set the user icon
                            image.ImageUrl = GetLocalResourceObject("SR_IMG_CodingQUser").ToString();
                            image.AlternateText = GetLocalResourceObject("SR_CodingQUserAltText").ToString();
                        }
                        break;
                    case CodingQueueType.Catalog:
                        {
                            // set the catalog icon
                            image.ImageUrl = GetLocalResourceObject("SR_IMG_CodingQCatalog").ToString();
                            image.AlternateText = GetLocalResourceObject("SR_CodingQCatalogAltText").ToString();
                        }
                        break;
                }
            }
        }

        #endregion // GridView overrides

        #endregion // Event Handlers

        #region Helpers
        /// <summary>
        /// prepare the message grid and its content
        /// </summary>
        private void PrepareMessagesGrid()
        {
            // get the message count
            int count = UserMessageCollection.GetCount(_currentUser.Id.Value, true);
            // The title resource must contain a {0} placeholder for the count. "N0" adds group
            // separators for the current culture, so 1234 shows as "1,234" under en-US.
            uxMessagesLabel.Text = String.Format(GetLocalResourceObject("SR_MessageGridTitle").ToString(), count.ToString("N0"));
            // For an empty queue the grid shows the localized empty text and its border is
            // removed. The grid is still bound below, which makes the empty text appear.
            if (0 == count)
            {
                // set the empty text
                uxMessagesGrid.EmptyDataText = GetLocalResourceObject("SR_MessageGridEmpty").ToString();
                uxMessagesGrid.Attributes.Add("style", "border-width:0px");
            }

            // prepare grid template
            UserMessageCollection coll = new UserMessageCollection();
            // Loads the user's messages through LoadByUser with the fixed argument 4. The title
            // count comes from a separate GetCount call, so the title and the number of listed
            // rows need not match.
            coll.LoadByUser(_currentUser.Id.Value, 4);

            // convert to desired display grid
            List<MessageItem> lstMessageItems = new List<MessageItem>();
            foreach (UserMessage message in coll)
            {
                MessageItem item = new MessageItem();
                item.From = message.FromName;
                // IsRead and ReceivedUtc are nullable, and .Value throws InvalidOperationException
                // if a row holds null. That exception would end in OnLoad's empty catch.
                item.IsRead = message.IsRead.Value;
                // ToLocalTime converts the stored UTC time using the web server's time zone, not
                // the browser's.
                DateTime dt = message.ReceivedUtc.Value.ToLocalTime();
                // Date and time are joined with a <br /> so the cell shows the date above the
                // time. This only renders as intended because the Received column sets HtmlEncode
                // to false.
                item.Received = String.Format("{0}{1}{2}",
                    dt.ToShortDateString(),
                    "<br />",
                    dt.ToShortTimeString());
                item.Subject = message.Subject;
                lstMessageItems.Add(item);
            }

            // grab the default columns
            BoundField boundField = new BoundField();
            // Columns are added in code each time this runs. Their DataField strings must match
            // MessageItem property names. From and Subject get 25 and 74 percent of the width, and
            // Received is left to size itself without wrapping.
            boundField.DataField = "From";
            boundField.HeaderText = GetLocalResourceObject("SR_From").ToString();
            boundField.SortExpression = "From";
            boundField.HeaderStyle.CssClass = "instrumentHeader";
            boundField.ItemStyle.CssClass = "instrumentCell";
            boundField.ItemStyle.Width = Unit.Percentage(25);
            uxMessagesGrid.Columns.Add(boundField);
            boundField = new BoundField();
            boundField.DataField = "Subject";
            boundField.HeaderText = GetLocalResourceObject("SR_Subject").ToString();
            boundField.SortExpression = "Subject";
            boundField.HeaderStyle.CssClass = "instrumentHeader";
            boundField.ItemStyle.CssClass = "instrumentCell";
            boundField.ItemStyle.Width = Unit.Percentage(74);
            uxMessagesGrid.Columns.Add(boundField);
            boundField = new BoundField();
            boundField.DataField = "Received";
            boundField.HeaderText = GetLocalResourceObject("SR_Received").ToString();
            boundField.SortExpression = "Received";
            boundField.HtmlEncode = false;
            boundField.HeaderStyle.CssClass = "instrumentHeader";
            boundField.ItemStyle.CssClass = "instrumentCell";
            boundField.ItemStyle.Wrap = false;
            boundField.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
            boundField.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
            uxMessagesGrid.Columns.Add(boundField);

            // set the data source
            uxMessagesGrid.DataSource = lstMessageItems;
            // DataBind raises uxMessagesGrid_RowDataBound for each row, which sets the read or
            // unread icon.
            uxMessagesGrid.DataBind();
        }

        /// <summary>
        /// prepare the approval queue grid and its content
        /// </summary>
        private void PrepareApprovalQueueGrid()
        {
            // Settings that decide whether document-type permissions are limited by a field value.
            // If that is enabled, the global field Id and the user's allowed values for that field
            // are passed to both the count and the load below.
            DocPropsSettings docPropsSettings = new DocPropsSettings();

            // get the approval count
            int count = ApprovalProcessStepCollection.GetCountByUser(
                _currentUser.Id.Value,
                null,
                (docPropsSettings.EnableFieldForLimitingPermissions ? docPropsSettings.GlobalDocTypeFieldIdForLimitingPermissions : null),
                _currentUser.UserDocTypePermissionLimitingFieldValueCollectionByUserId.Select(fv => fv.FieldValue).ToArray(),
                null,
                null);
            // Same title and empty-state handling as the messages grid, using the approval
            // resources.
            uxApprovalQueueLabel.Text = String.Format(GetLocalResourceObject("SR_APGridTitle").ToString(), count.ToString("N0"));
            if (0 == count)
            {
                // set the empty text
                uxApprovalQueueGrid.EmptyDataText = GetLocalResourceObject("SR_APGridEmpty").ToString();
                uxApprovalQueueGrid.Attributes.Add("style", "border-width:0px");
            }

            // prepare grid template
            ApprovalProcessStepCollection coll = new ApprovalProcessStepCollection();
            // Loads approval steps with paging arguments 1 and 4, passing "Priority" where the
            // work and coding queues pass "CreatedUtc". The explicit (Guid?) cast is needed
            // because the other branch of the conditional is a bare null.
            coll.LoadByUserPaged(
                _currentUser.Id.Value,
                null,
                1,
                4,
                DocTypeFieldDataType.Numeric,
                coll.es.Source,
                "Priority",
                null,
                false,
                (docPropsSettings.EnableFieldForLimitingPermissions ? docPropsSettings.GlobalDocTypeFieldIdForLimitingPermissions : (Guid?)null),
                _currentUser.UserDocTypePermissionLimitingFieldValueCollectionByUserId.Select(fv => fv.FieldValue).ToArray(),
                null,
                null);

            // convert to desired display grid
            List<ApprovalQueueItem> lstApprovalQueueItems = new List<ApprovalQueueItem>();
            foreach (ApprovalProcessStep step in coll)
            {
                ApprovalQueueItem item = new ApprovalQueueItem();
                // Each step is walked through its approval process and document type to the owning
                // catalog, giving one lazy lookup per level for each row.
                item.Catalog = step.UpToApprovalProcessByApprovalProcessId.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;
                DateTime dt = step.CreatedUtc.Value.ToLocalTime();
                item.Received = String.Format("{0}{1}{2}",
                    dt.ToShortDateString(),
                    "<br />",
                    dt.ToShortTimeString());

                // grab the file associated with the doc
                Document document = new Document();
                // The document is loaded for every step, although only the non-packet branch reads
                // it.
                document.LoadByPrimaryKey(step.DocumentId.Value);

                if (step.IsPacket)
                {
                    // Packet steps are named from the packet template instead of a file. For a
                    // template "Loan Packet" keyed by field "Account" with value 1001, the name is
                    // "Loan Packet - Account 1001".
                    item.Name = String.Format("{0} - {1} {2}", step.UpToPacketTemplateByPacketTemplateId.Name, step.UpToPacketTemplateByPacketTemplateId.UpToDocTypeFieldByKeyDocTypeFieldId.Name, step.PacketTemplateKeyFieldValue);
                }
                else
                {
                    // Non-packet steps show the base file name of the document's current major
                    // version.
                    item.Name = document.CurrentVersionMajor.DocumentVersionFile.BaseName;
                }

                try
                {
                    // Direction is stored as a string and parsed by member name. An unrecognized
                    // or null value throws, and the catch maps it to Approved so one bad row does
                    // not stop the grid.
                    item.RuleDirection = (ApprovalProcessStep.DirectionType)Enum.Parse(typeof(ApprovalProcessStep.DirectionType), step.Direction);
                }
                catch
                {
                    item.RuleDirection = ApprovalProcessStep.DirectionType.Approved;
                }

                lstApprovalQueueItems.Add(item);
            }

            // grab the default columns
            BoundField boundField = new BoundField();
            // Name takes 99 percent of the width, which squeezes Catalog and Received to their
            // content. HtmlEncode is turned off only for Received, because that value carries the
            // <br /> line break.
            boundField.DataField = "Name";
            boundField.HeaderText = GetLocalResourceObject("SR_Name").ToString();
            boundField.SortExpression = "Name";
            boundField.HeaderStyle.CssClass = "instrumentHeader";
            boundField.ItemStyle.CssClass = "instrumentCell";
            boundField.ItemStyle.Width = Unit.Percentage(99);
            uxApprovalQueueGrid.Columns.Add(boundField);
            boundField = new BoundField();
            boundField.DataField = "Catalog";
            boundField.HeaderText = GetLocalResourceObject("SR_Catalog").ToString();
            boundField.SortExpression = "Catalog";
            boundField.HeaderStyle.CssClass = "instrumentHeader";
            boundField.ItemStyle.CssClass = "instrumentCell";
            boundField.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
            boundField.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
            uxApprovalQueueGrid.Columns.Add(boundField);
            boundField = new BoundField();
            boundField.DataField = "Received";
            boundField.HeaderText = GetLocalResourceObject("SR_Received").ToString();
            boundField.SortExpression = "Received";
            boundField.HeaderStyle.CssClass = "instrumentHeader";
            boundField.ItemStyle.CssClass = "instrumentCell";
            boundField.ItemStyle.Wrap = false;
            boundField.HtmlEncode = false;
            boundField.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
            boundField.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
            uxApprovalQueueGrid.Columns.Add(boundField);

            // set the data source
            uxApprovalQueueGrid.DataSource = lstApprovalQueueItems;
            // Binding raises uxApprovalQueueGrid_RowDataBound, which turns each item's
            // RuleDirection into an icon.
            uxApprovalQueueGrid.DataBind();
        }

        /// <summary>
        /// prepare the work queue grid and its content
        /// </summary>
        private void PrepareWorkQueueGrid()
        {
            DocPropsSettings docPropsSettings = new DocPropsSettings();

            // get the work queue count
            int count = WorkQueueDocumentCollection.GetCountByUser(
                _currentUser.Id.Value,
                null,
                null,
                null,
                (docPropsSettings.EnableFieldForLimitingPermissions ? docPropsSettings.GlobalDocTypeFieldIdForLimitingPermissions : null),
                _currentUser.UserDocTypePermissionLimitingFieldValueCollectionByUserId.Select(fv => fv.FieldValue).ToArray(),
                null,
                null);
            uxWorkQueueLabel.Text = String.Format(GetLocalResourceObject("SR_WorkQGridTitle").ToString(), count.ToString("N0"));
            if (0 == count)
            {
                // set the empty text
                uxWorkQueueGrid.EmptyDataText = GetLocalResourceObject("SR_WorkQGridEmpty").ToString();
                uxWorkQueueGrid.Attributes.Add("style", "border-width:0px");
            }

            // prepare grid template
            WorkQueueDocumentCollection coll = new WorkQueueDocumentCollection();
            // Same paging arguments as the approval load, using "CreatedUtc" in place of
            // "Priority".
            coll.LoadByUserPaged(
                _currentUser.Id.Value,
                null,
                null,
                null,
                1,
                4,
                DocTypeFieldDataType.Numeric,
                coll.es.Source,
                "CreatedUtc",
                null,
                false,
                (docPropsSettings.EnableFieldForLimitingPermissions ? docPropsSettings.GlobalDocTypeFieldIdForLimitingPermissions : (Guid?)null),
                _currentUser.UserDocTypePermissionLimitingFieldValueCollectionByUserId.Select(fv => fv.FieldValue).ToArray(),
                null,
                null);

            // convert to desired display grid
            List<WorkQueueItem> lstWorkQueueItems = new List<WorkQueueItem>();
            foreach (WorkQueueDocument document in coll)
            {
                WorkQueueItem item = new WorkQueueItem();
                // The catalog is reached through the queued document's document type, one lookup
                // chain per row.
                item.Catalog = document.UpToDocumentByDocumentId.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;
                DateTime dt = document.CreatedUtc.Value.ToLocalTime();
                item.DateReceived = String.Format("{0}{1}{2}",
                    dt.ToShortDateString(),
                    "<br />",
                    dt.ToShortTimeString());

                // Returns a nullable Id. .Value throws when the document has no current major
                // version, and that exception reaches OnLoad's catch and leaves the work queue
                // unbound.
                Guid? currentVersionMajorId = Document.GetDocCurrentVersionMajorId(document.DocumentId.Value);
                DocumentVersionFile dvf = new DocumentVersionFile();
                // The version Id is used directly as the DocumentVersionFile primary key.
                // BaseName, the file name without a path, becomes the Document column.
                dvf.LoadByPrimaryKey(currentVersionMajorId.Value);
                item.Document = dvf.BaseName;
                lstWorkQueueItems.Add(item);
            }

            // grab the default columns
            BoundField boundField = new BoundField();
            // Same three-column layout as the approval grid, except the first column is Document.
            // The Received header is bound to DateReceived.
            boundField.DataField = "Document";
            boundField.HeaderText = GetLocalResourceObject("SR_Document").ToString();
            boundField.SortExpression = "Document";
            boundField.HeaderStyle.CssClass = "instrumentHeader";
            boundField.ItemStyle.CssClass = "instrumentCell";
            boundField.ItemStyle.Width = Unit.Percentage(99);
            uxWorkQueueGrid.Columns.Add(boundField);
            boundField = new BoundField();
            boundField.DataField = "Catalog";
            boundField.HeaderText = GetLocalResourceObject("SR_Catalog").ToString();
            boundField.SortExpression = "Catalog";
            boundField.HeaderStyle.CssClass = "instrumentHeader";
            boundField.ItemStyle.CssClass = "instrumentCell";
            boundField.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
            boundField.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
            uxWorkQueueGrid.Columns.Add(boundField);
            boundField = new BoundField();
            boundField.DataField = "DateReceived";
            boundField.HeaderText = GetLocalResourceObject("SR_Received").ToString();
            boundField.SortExpression = "DateReceived";
            boundField.HeaderStyle.CssClass = "instrumentHeader";
            boundField.ItemStyle.CssClass = "instrumentCell";
            boundField.ItemStyle.Wrap = false;
            boundField.HtmlEncode = false;
            boundField.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
            boundField.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
            uxWorkQueueGrid.Columns.Add(boundField);

            // set the data source
            uxWorkQueueGrid.DataSource = lstWorkQueueItems;
            // No RowDataBound handler for this grid appears in this class, so the rows show only
            // the bound columns.
            uxWorkQueueGrid.DataBind();
        }

        /// <summary>
        /// prepare the coding queue grid and its content
        /// </summary>
        private void PrepareCodingQueueGrid()
        {
            // get the post-scan count
            int postScanCount = PostScanDocumentCollection.GetCountByUser(_currentUser.Id.Value, null, null, null);
            // Same title and empty-state handling as the other grids, using the coding queue
            // resources.
            uxCodingQueueLabel.Text = String.Format(GetLocalResourceObject("SR_CodingQGridTitle").ToString(), postScanCount.ToString("N0"));
            if (0 == postScanCount)
            {
                // set the empty text
                uxCodingQueueGrid.EmptyDataText = GetLocalResourceObject("SR_CodingQGridEmpty").ToString();
                uxCodingQueueGrid.Attributes.Add("style", "border-width:0px");
            }

            // prepare grid template
            PostScanDocumentCollection coll = new PostScanDocumentCollection();
            // Loads post-scan documents with paging arguments 1 and 4, passing "CreatedUtc" like
            // the work queue.
            coll.LoadByUserPaged(
                _currentUser.Id.Value,
                null,
                1,
                4,
                DocTypeFieldDataType.Numeric,
                coll.es.Source,
                "CreatedUtc",
                null,
                false,
                null,
                null);

            // convert to desired display grid
            List<CodingQueueItem> lstCodingQueueItems = new List<CodingQueueItem>();
            foreach (PostScanDocument document in coll)
            {
                CodingQueueItem item = new CodingQueueItem();
                // The catalog is reached directly from the post-scan document's document type,
                // with no document record in between.
                item.Catalog = document.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;
                DateTime dt = document.CreatedUtc.Value.ToLocalTime();
                item.DateCaptured = String.Format("{0}{1}{2}",
                    dt.ToShortDateString(),
                    "<br />",
                    dt.ToShortTimeString());
                // Path.GetFileName keeps only the last path segment, so "C:\scan\batch1\page.tif"
                // becomes "page.tif".
                item.Document = Path.GetFileName(document.DocumentPath);
                // Unlike the approval direction, this parse has no fallback. A QueueType string
                // that matches neither enum member aborts the whole grid build.
                item.QueueType = (CodingQueueType)Enum.Parse(typeof(CodingQueueType), document.QueueType);
                lstCodingQueueItems.Add(item);
            }

            // grab the default columns
            BoundField boundField = new BoundField();
            // Same column layout as the work queue grid, but the date column is bound to
            // DateCaptured and takes its header from the SR_Captured resource.
            boundField.DataField = "Document";
            boundField.HeaderText = GetLocalResourceObject("SR_Document").ToString();
            boundField.SortExpression = "Document";
            boundField.HeaderStyle.CssClass = "instrumentHeader";
            boundField.ItemStyle.CssClass = "instrumentCell";
            boundField.ItemStyle.Width = Unit.Percentage(99);
            uxCodingQueueGrid.Columns.Add(boundField);
            boundField = new BoundField();
            boundField.DataField = "Catalog";
            boundField.HeaderText = GetLocalResourceObject("SR_Catalog").ToString();
            boundField.SortExpression = "Catalog";
            boundField.HeaderStyle.CssClass = "instrumentHeader";
            boundField.ItemStyle.CssClass = "instrumentCell";
            boundField.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
            boundField.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
            uxCodingQueueGrid.Columns.Add(boundField);
            boundField = new BoundField();
            boundField.DataField = "DateCaptured";
            boundField.HeaderText = GetLocalResourceObject("SR_Captured").ToString();
            boundField.SortExpression = "DateCaptured";
            boundField.HeaderStyle.CssClass = "instrumentHeader";
            boundField.ItemStyle.CssClass = "instrumentCell";
            boundField.ItemStyle.Wrap = false;
            boundField.HtmlEncode = false;
            boundField.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
            boundField.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
            uxCodingQueueGrid.Columns.Add(boundField);

            // set the data source
            uxCodingQueueGrid.DataSource = lstCodingQueueItems;
            // Binding raises uxCodingQueueGrid_RowDataBound, which shows a user or catalog icon
            // from each item's QueueType.
            uxCodingQueueGrid.DataBind();
        }

        #endregion // Helpers
    }
}
