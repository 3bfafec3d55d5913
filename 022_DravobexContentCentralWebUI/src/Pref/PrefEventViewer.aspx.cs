/*
 * Shows the signed-in user's own activity log as a paged, themed grid, with filters for action
 * type, date range, page size and sort order. OnInit caches the user id, which both the theme
 * lookup and the log query read. OnLoad applies the theme, fills the filter lists and their
 * defaults on the first request, and binds page zero. BindLogTable builds a query from the current
 * filter controls, loads it, rebuilds the grid columns to suit the chosen action, and records
 * column positions in two fields that gvLog_RowDataBound reads while that same bind runs. The
 * Apply button and grid paging both rebind from scratch, so every page change reruns the query.
 */
using System;
using System.Data;
using System.Web.UI.HtmlControls;

using Dravobex.ContentCentral.WebUI;
using Dravobex.ContentCentral.BusinessObjects;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Dravobex.ContentCentral.WebUI.Pref
{
    public partial class PrefEventViewer : PrefBasePage
    {
        /// <summary>
        /// Set in OnInit, which runs before OnLoad, so SetThemeProperties and BindLogTable can rely
        /// on it; it picks the theme membership record and limits the log rows to this user.
        /// </summary>
        private Guid currentUserId;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // Cached here so later steps in the same request share one id instead of each calling
            // back into myUtil.
            currentUserId = myUtil.GetUserId(this);

        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Important Note: A call to UITheme.SetSideBarProperties()
            // must be placed before the call to SetThemeProperties().

            Guid themeId = UITheme.SetSideBarProperties(HttpContext.Current,
                this.body, null, myUtil.GetUserId(this));
            // The theme id returned by the sidebar setup picks the stylesheet linked into the page
            // header; SetThemeProperties then adds inline rules on top of that link.
            this.Header.Controls.Add(UITheme.CreateCssLink(themeId));

            SetThemeProperties();

            // The lists are filled only on the first request; on postbacks the page relies on the
            // controls keeping their items and selections, so filling them again would duplicate
            // every entry.
            if (!IsPostBack)
            {
                // One entry per ActionType member, with a localized label as text and the enum
                // name as value; BindLogTable later parses that value back with Enum.Parse, so the
                // value must stay the exact member name.
                foreach (LogEntry.ActionType val in Enum.GetValues(typeof(LogEntry.ActionType)))
                    listAction.Items.Add(new ListItem(val.ToLocalizedString<LogEntry.ActionType>(), val.ToString()));
                // Default filter shows login events.
                listAction.SelectedValue = LogEntry.ActionType.Login.ToString();

                // The values must be numeric strings, because BindLogTable converts the selected
                // one to the grid's page size; no item is marked selected, so the first one, 5, is
                // used until the user changes it.
                listPerPage.Items.Add(new ListItem("5", "5"));
                listPerPage.Items.Add(new ListItem("10", "10"));
                listPerPage.Items.Add(new ListItem("25", "25"));
                listPerPage.Items.Add(new ListItem("50", "50"));
                listPerPage.Items.Add(new ListItem("100", "100"));

                // The values "Ascending" and "Descending" are compared as literal strings in
                // BindLogTable, so they must not be localized; only the display text comes from
                // resources.
                listSort.Items.Add(new ListItem(GetLocalResourceObject("SR_Ascending").ToString(), "Ascending"));
                listSort.Items.Add(new ListItem(GetLocalResourceObject("SR_Descending").ToString(), "Descending"));
                listSort.SelectedValue = "Descending";

                // The default range covers the last two days, ending now.
                wdcFrom.Value = DateTime.Now.Subtract(TimeSpan.FromDays(2));
                wdcTo.Value = DateTime.Now;

                // Page zero is bound only on the first request; after that the Apply button or
                // grid paging triggers a rebind.
                BindLogTable(0);
            }
        }

        /// <summary>
        /// Picks the user's own theme if a membership record exists for currentUserId, otherwise
        /// the theme named as active in configuration, then appends CSS rules using its colors for
        /// the grid header, cells and pager and for the calendar popups (the wmc classes).
        /// </summary>
        protected void SetThemeProperties()
        {
            Guid themeId = Guid.Empty;
            UITheme esTheme = new UITheme();
            UIThemeMember esMember = new UIThemeMember();
            if (esMember.LoadByPrimaryKey(currentUserId))
            {
                // UIThemeId is read through Value, so a membership record found here is expected
                // to carry a theme id.
                themeId = esMember.UIThemeId.Value;
            }
            else
            {
                //Get the active theme
                XmlKeyedSection.ActiveTheme aTheme = new XmlKeyedSection.ActiveTheme();
                // The configured theme id is a string that must parse as a Guid, or the Guid
                // constructor throws.
                themeId = new Guid(aTheme.ThemeId);
            }
            esTheme.LoadByPrimaryKey(themeId);

            // Doubled braces in a format string emit literal braces, so a MenuBackgroundColor of
            // "#336699" yields "tr.dataGridHeader { background-color:#336699; }". Each later block
            // appends one more rule the same way.
            string CSS = String.Format("tr.dataGridHeader " +
                            "{{ " +
                            "background-color:{0}; " +
                            "}}", esTheme.General.MenuBackgroundColor);
            CSS += String.Format("tr.dataGridHeader th " +
                                "{{ " +
                                "color:{0}; " +
                                "}}", esTheme.General.MenuFontColor);
            CSS += String.Format("tr.dataGridCell td " +
                                "{{ " +
                                "color:{0}; " +
                                "}}", esTheme.General.FontColor);
            CSS += String.Format("tr.dataGridPager td " +
                                "{{ " +
                                "background-color:{0}; " +
                                "color:{1}; " +
                                "}}", esTheme.General.MenuBackgroundColor, esTheme.General.MenuFontColor);
            CSS += String.Format("span.dataGridPagerInfo " +
                                "{{ " +
                                "color:{0}; " +
                                "}}", esTheme.General.MenuFontColor);
            CSS += String.Format(".wmcHeader " +
                                "{{ " +
                                "background-color: {0}; " +
                                "color:{1}; " +
                                "}}", esTheme.General.MenuBackgroundColor, esTheme.General.MenuFontColor);
            CSS += String.Format(".wmcMonthYearHover " +
                                "{{ " +
                                "color:{0}; " +
                                "}}", esTheme.General.FontColor);
            // Selected, hovered and focused calendar days reuse the results grid's selected-row
            // color, so they match the grid highlight.
            CSS += String.Format(".wmcSelected, .wmcHover, .wmcFocus " +
                                "{{ " +
                                "background-color: {0}; " +
                                "color:{1}; " +
                                "}}", esTheme.Results.SelectedRowColor, esTheme.General.FontColor);
            CSS += String.Format(".wmcToday " +
                                "{{ " +
                                "color:{0}; " +
                                "}}", esTheme.General.FontColor);
            CSS += String.Format(".wmcDayOfWeek, .wmcFooterToday " +
                                "{{ " +
                                "background-color:{0}; " +
                                "color:{1}; " +
                                "}}", esTheme.General.MenuBackgroundColor, esTheme.General.MenuFontColor);
            CSS += String.Format(".wmcMonthYearSelectorHover " +
                                "{{ " +
                                "background-color:{0}; " +
                                "color:{1}; " +
                                "}}", esTheme.Results.SelectedRowColor, esTheme.General.FontColor);
            CSS += String.Format(".wmcMonthYearSelectorSelected " +
                                "{{ " +
                                "color:{0}; " +
                                "}}", esTheme.General.MenuFontColor);
            // Appended, not assigned, so any rules already in the style element are kept.
            styleHead.InnerText += CSS;
        }

        /// <summary>
        /// Rebuilds the query and grid from the current control values on every call; PageIndex is
        /// the zero-based grid page to show.
        /// </summary>
        protected void BindLogTable(int PageIndex)
        {
            LogEntryCollection logColl = new LogEntryCollection();
            string selection = listAction.SelectedValue;
            // All adds no action condition, so every action type is returned.
            if (selection == LogEntry.ActionType.All.ToString()) { }
            else if (selection == LogEntry.ActionType.CreateCard.ToString())
            {
                // CreateCard is filtered by rows whose Action contains the ModifyCard name
                // anywhere, rather than by a prefix of its own name.
                logColl.Query.Where(logColl.Query.Action.Like("%" + LogEntry.ActionType.ModifyCard.ToString() + "%"));
            }
            else
            {
                // A prefix match on the enum name: selecting "View" becomes View%, which also
                // matches entries whose Action starts with ViewImage.
                logColl.Query.Where(logColl.Query.Action.Like(selection + "%"));
            }
            // This condition applies to every selection, so only the current user's entries are
            // ever listed.
            logColl.Query.Where(logColl.Query.UserId.Equal(currentUserId));

            // The To date is checked only inside this block, so an empty From date drops both date
            // bounds.
            if (wdcFrom.Value != null)
            {
                DateTime from = Convert.ToDateTime(wdcFrom.Value);
                // The picker value is treated as local server time and converted to UTC, because
                // the stored CreatedUtc column is compared in UTC.
                from = DateTime.SpecifyKind(from, DateTimeKind.Local);
                from = from.ToUniversalTime();
                logColl.Query.Where(logColl.Query.CreatedUtc.GreaterThanOrEqual(from));
                if (wdcTo.Value != null)
                {
                    DateTime to = Convert.ToDateTime(wdcTo.Value);
                    to = DateTime.SpecifyKind(to, DateTimeKind.Local);
                    to = to.ToUniversalTime();
                    // One day is added to the To bound. With To at midnight on a date, rows up to
                    // midnight of the next day pass, so that whole date is included; with To at
                    // 14:00, rows up to 14:00 the next day pass.
                    logColl.Query.Where(logColl.Query.CreatedUtc.LessThanOrEqual(to.AddDays(1)));
                }
            }

            // Any value other than "Ascending" sorts newest first.
            if (listSort.SelectedValue == "Ascending")
            {
                logColl.Query.OrderBy(logColl.Query.CreatedUtc.Ascending);
            }
            else
            {
                logColl.Query.OrderBy(logColl.Query.CreatedUtc.Descending);
            }

            // Runs the query; the grid columns are then cleared and rebuilt because the set of
            // columns depends on the selected action.
            logColl.Query.Load();

            //Update Table
            gvLog.Columns.Clear();
            gvLog.AllowPaging = true;
            // Works because listPerPage holds only numeric values from 5 to 100.
            gvLog.PageSize = Convert.ToInt16(listPerPage.SelectedValue);
            gvLog.PageIndex = PageIndex;

            //Date Column
            var field = new BoundField { DataField = (string)logColl.Query.CreatedUtc, HeaderText = GetLocalResourceObject("SR_Date").ToString() };
            gvLog.Columns.Add(field);
            // Always index 0 here, since the columns were just cleared; gvLog_RowDataBound uses it
            // to convert each row's date to local time.
            colCreatedIndex = gvLog.Columns.IndexOf(field);

            //IP Address
            field = new BoundField { DataField = (string)logColl.Query.IPAddress, HeaderText = GetLocalResourceObject("SR_IPAddress").ToString() };
            gvLog.Columns.Add(field);

            //Action Column
            field = new BoundField { DataField = (string)logColl.Query.Action, HeaderText = GetLocalResourceObject("SR_Action").ToString() };
            gvLog.Columns.Add(field);

            // The value comes from the action list filled with enum names, so the parse succeeds;
            // a member with no case below gets only the three common columns.
            switch ((LogEntry.ActionType)Enum.Parse(typeof(LogEntry.ActionType), selection))
            {
                // All shows every optional column group, since rows of any action type may appear
                // together.
                case LogEntry.ActionType.All:
                    //Login Columns            
                    field = new BoundField { DataField = (string)logColl.Query.LoginStatus, HeaderText = GetLocalResourceObject("SR_LoginStatus").ToString() };
                    gvLog.Columns.Add(field);

                    field = new BoundField { DataField = (string)logColl.Query.LoginUserAgent, HeaderText = GetLocalResourceObject("SR_UserAgent").ToString() };
                    gvLog.Columns.Add(field);

                    //Search Columns            
                    field = new BoundField { DataField = (string)logColl.Query.SearchCatalogs, HeaderText = GetLocalResourceObject("SR_Catalogs").ToString() };
                    gvLog.Columns.Add(field);

                    field = new BoundField { DataField = (string)logColl.Query.SearchString, HeaderText = GetLocalResourceObject("SR_SearchString").ToString() };
                    gvLog.Columns.Add(field);

                    //QCard Columns
                    field = new BoundField { DataField = (string)logColl.Query.DocumentPath, HeaderText = GetLocalResourceObject("SR_DocumentPath").ToString() };
                    gvLog.Columns.Add(field);

                    field = new BoundField { DataField = (string)logColl.Query.QCardId, HeaderText = GetLocalResourceObject("SR_Id").ToString() };
                    gvLog.Columns.Add(field);
                    // Recorded so gvLog_RowDataBound can blank zero ids; CreateCard and ModifyCard
                    // record it the same way.
                    colQCardIdIndex = gvLog.Columns.IndexOf(field);

                    field = new BoundField { DataField = (string)logColl.Query.CodingTime, HeaderText = GetLocalResourceObject("SR_CodingTime").ToString() };
                    gvLog.Columns.Add(field);

                    //Email Columns
                    field = new BoundField { DataField = (string)logColl.Query.EmailRcpt, HeaderText = GetLocalResourceObject("SR_Recipients").ToString() };
                    gvLog.Columns.Add(field);

                    field = new BoundField { DataField = (string)logColl.Query.EmailSubj, HeaderText = GetLocalResourceObject("SR_Subject").ToString() };
                    gvLog.Columns.Add(field);

                    field = new BoundField { DataField = (string)logColl.Query.EmailBody, HeaderText = GetLocalResourceObject("SR_MessageBody").ToString() };
                    gvLog.Columns.Add(field);

                    //Details
                    field = new BoundField { DataField = (string)logColl.Query.Details, HeaderText = GetLocalResourceObject("SR_Details").ToString() };
                    gvLog.Columns.Add(field);

                    break;
                // Each remaining case adds only the columns that its action type fills in.
                case LogEntry.ActionType.Login:
                    //Login Columns            
                    field = new BoundField { DataField = (string)logColl.Query.LoginStatus, HeaderText = GetLocalResourceObject("SR_LoginStatus").ToString() };
                    gvLog.Columns.Add(field);

                    field = new BoundField { DataField = (string)logColl.Query.LoginUserAgent, HeaderText = GetLocalResourceObject("SR_UserAgent").ToString() };
                    gvLog.Columns.Add(field);
                    break;
                case LogEntry.ActionType.Search:
                    //Search Columns            
                    field = new BoundField { DataField = (string)logColl.Query.SearchCatalogs, HeaderText = GetLocalResourceObject("SR_Catalogs").ToString() };
                    gvLog.Columns.Add(field);

                    field = new BoundField { DataField = (string)logColl.Query.SearchString, HeaderText = GetLocalResourceObject("SR_SearchString").ToString() };
                    gvLog.Columns.Add(field);
                    break;
                case LogEntry.ActionType.DocumentPassedQC:
                    //QCApprove Columns
                    field = new BoundField { DataField = (string)logColl.Query.DocumentPath, HeaderText = GetLocalResourceObject("SR_DocumentPath").ToString() };
                    gvLog.Columns.Add(field);
                    break;
                case LogEntry.ActionType.PrintDoc:
                    field = new BoundField { DataField = (string)logColl.Query.DocumentPath, HeaderText = GetLocalResourceObject("SR_DocumentPath").ToString() };
                    gvLog.Columns.Add(field);
                    break;
                case LogEntry.ActionType.PrintedMT:
                    field = new BoundField { DataField = (string)logColl.Query.DocumentPath, HeaderText = GetLocalResourceObject("SR_DocumentPath").ToString() };
                    gvLog.Columns.Add(field);
                    break;
                case LogEntry.ActionType.AnnotateCard:
                    field = new BoundField { DataField = (string)logColl.Query.DocumentPath, HeaderText = GetLocalResourceObject("SR_DocumentPath").ToString() };
                    gvLog.Columns.Add(field);
                    break;
                case LogEntry.ActionType.ViewImage:
                    field = new BoundField { DataField = (string)logColl.Query.DocumentPath, HeaderText = GetLocalResourceObject("SR_DocumentPath").ToString() };
                    gvLog.Columns.Add(field);
                    break;
                case LogEntry.ActionType.View:
                    field = new BoundField { DataField = (string)logColl.Query.DocumentPath, HeaderText = GetLocalResourceObject("SR_DocumentPath").ToString() };
                    gvLog.Columns.Add(field);
                    break;
                case LogEntry.ActionType.DownloadDoc:
                    field = new BoundField { DataField = (string)logColl.Query.DocumentPath, HeaderText = GetLocalResourceObject("SR_DocumentPath").ToString() };
                    gvLog.Columns.Add(field);
                    break;
                case LogEntry.ActionType.EmailError:
                    //Email Columns
                    field = new BoundField { DataField = (string)logColl.Query.EmailRcpt, HeaderText = GetLocalResourceObject("SR_Recipient_s").ToString() };
                    gvLog.Columns.Add(field);

                    field = new BoundField { DataField = (string)logColl.Query.EmailSubj, HeaderText = GetLocalResourceObject("SR_Subject").ToString() };
                    gvLog.Columns.Add(field);

                    field = new BoundField { DataField = (string)logColl.Query.EmailBody, HeaderText = GetLocalResourceObject("SR_MessageBody").ToString() };
                    gvLog.Columns.Add(field);

                    //QCard Columns
                    field = new BoundField { DataField = (string)logColl.Query.DocumentPath, HeaderText = GetLocalResourceObject("SR_DocumentPath").ToString() };
                    gvLog.Columns.Add(field);
                    break;
                case LogEntry.ActionType.EmailDocs:
                    //Email Columns
                    field = new BoundField { DataField = (string)logColl.Query.EmailRcpt, HeaderText = GetLocalResourceObject("SR_Recipient_s").ToString() };
                    gvLog.Columns.Add(field);

                    field = new BoundField { DataField = (string)logColl.Query.EmailSubj, HeaderText = GetLocalResourceObject("SR_Subject").ToString() };
                    gvLog.Columns.Add(field);

                    field = new BoundField { DataField = (string)logColl.Query.EmailBody, HeaderText = GetLocalResourceObject("SR_MessageBody").ToString() };
                    gvLog.Columns.Add(field);

                    //QCard Columns
                    field = new BoundField { DataField = (string)logColl.Query.DocumentPath, HeaderText = GetLocalResourceObject("SR_DocumentPath").ToString() };
                    gvLog.Columns.Add(field);
                    break;
                case LogEntry.ActionType.Delete:
                    //QCard Columns
                    field = new BoundField { DataField = (string)logColl.Query.DocumentPath, HeaderText = GetLocalResourceObject("SR_DocumentPath").ToString() };
                    gvLog.Columns.Add(field);
                    break;
                case LogEntry.ActionType.RestoreCard:
                    //QCard Columns
                    field = new BoundField { DataField = (string)logColl.Query.DocumentPath, HeaderText = GetLocalResourceObject("SR_DocumentPath").ToString() };
                    gvLog.Columns.Add(field);
                    break;
                case LogEntry.ActionType.CreateCard:
                    //QCard Columns
                    field = new BoundField { DataField = (string)logColl.Query.QCardId, HeaderText = GetLocalResourceObject("SR_Id").ToString() };
                    gvLog.Columns.Add(field);
                    colQCardIdIndex = gvLog.Columns.IndexOf(field);

                    field = new BoundField { DataField = (string)logColl.Query.CodingTime, HeaderText = GetLocalResourceObject("SR_CodingTime").ToString() };
                    gvLog.Columns.Add(field);

                    field = new BoundField { DataField = (string)logColl.Query.DocumentPath, HeaderText = GetLocalResourceObject("SR_DocumentPath").ToString() };
                    gvLog.Columns.Add(field);
                    break;
                case LogEntry.ActionType.ModifyCard:
                    //QCard Columns
                    field = new BoundField { DataField = (string)logColl.Query.QCardId, HeaderText = GetLocalResourceObject("SR_Id").ToString() };
                    gvLog.Columns.Add(field);
                    colQCardIdIndex = gvLog.Columns.IndexOf(field);

                    field = new BoundField { DataField = (string)logColl.Query.CodingTime, HeaderText = GetLocalResourceObject("SR_CodingTime").ToString() };
                    gvLog.Columns.Add(field);

                    field = new BoundField { DataField = (string)logColl.Query.DocumentPath, HeaderText = GetLocalResourceObject("SR_DocumentPath").ToString() };
                    gvLog.Columns.Add(field);
                    break;
                // The id column is added here without recording colQCardIdIndex, so ids of 0 are
                // left as shown.
                case LogEntry.ActionType.MoveCard:
                    //QCard Columns
                    field = new BoundField { DataField = (string)logColl.Query.QCardId, HeaderText = GetLocalResourceObject("SR_Id").ToString() };
                    gvLog.Columns.Add(field);

                    field = new BoundField { DataField = (string)logColl.Query.CodingTime, HeaderText = GetLocalResourceObject("SR_CodingTime").ToString() };
                    gvLog.Columns.Add(field);
                    break;
                // Other shows only the free-form Details column.
                case LogEntry.ActionType.Other:
                    //Details
                    field = new BoundField { DataField = (string)logColl.Query.Details, HeaderText = GetLocalResourceObject("SR_Details").ToString() };
                    gvLog.Columns.Add(field);
                    break;
            }

            // The collection was loaded above; DataBind receives its row count through the grid
            // class's own overload.
            gvLog.DataSource = logColl;
            gvLog.DataBind(logColl.Count);
        }

        /// <summary>
        /// Both indexes start at -1 on each new page instance, meaning the column is absent;
        /// BindLogTable sets them before DataBind raises the row events that read them.
        /// </summary>
        int colCreatedIndex = -1;
        int colQCardIdIndex = -1;
        /// <summary>
        /// Runs for each grid row during DataBind and rewrites cell text after the BoundFields have
        /// filled it.
        /// </summary>
        protected void gvLog_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            //Only iterate through the DataRows
            if (e.Row.RowType != DataControlRowType.DataRow)
                return;

            // Header, footer and pager rows returned above, so only data cells are parsed here.
            if (colCreatedIndex > -1)
            {
                // The cell holds the stored UTC value as text; it is parsed with the current
                // culture, marked as UTC and converted to server local time, so a value of 12:00
                // UTC shows as 13:00 on a server one hour ahead.
                DateTime date = DateTime.Parse(e.Row.Cells[colCreatedIndex].Text);
                date = DateTime.SpecifyKind(date, DateTimeKind.Utc);
                date = date.ToLocalTime();
                e.Row.Cells[colCreatedIndex].Text = date.ToString();
            }

            //QCard related
            if (colQCardIdIndex > -1)
            {
                // An id of 0 is shown as an empty cell.
                if (e.Row.Cells[colQCardIdIndex].Text == "0")
                {
                    e.Row.Cells[colQCardIdIndex].Text = "";
                }
            }
        }

        /// <summary>
        /// Returns to the preferences main menu; the filters are not kept.
        /// </summary>
        protected void igwibBack_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            Response.Redirect("~/Classic/Pref/PrefMainMenu.aspx");
        }

        /// <summary>
        /// Restarts at page zero, since new filters may yield fewer pages than the current index.
        /// </summary>
        protected void igwibApply_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            BindLogTable(0);
        }

        /// <summary>
        /// Rebinds with the requested page, so the query runs again with the current filter values
        /// rather than a cached result.
        /// </summary>
        protected void gvLog_PageIndexChanged(object sender, GridViewPageEventArgs e)
        {
            BindLogTable(e.NewPageIndex);
        }

        /// <summary>
        /// Left empty: the filters are read from the page controls on each bind, not from session
        /// values.
        /// </summary>
        public override void RemoveSessionParms()
        {

        }
    }
}
