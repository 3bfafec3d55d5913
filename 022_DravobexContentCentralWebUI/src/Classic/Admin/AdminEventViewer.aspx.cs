/*
 * Shows an admin page that lists log entries filtered by action, user, date range, page size and
 * sort order. On the first request it fills the filter lists with defaults and binds page 0. On
 * every request it rebuilds the user list whenever a user filter type is chosen. BindLogTable
 * turns the current control values into a query, loads it, rebuilds the grid columns (four common
 * ones plus ones that depend on the action) and binds. gvLog_RowDataBound then uses column
 * positions recorded during that bind to show times in local time and blank zero Ids.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Infragistics.Web.UI.EditorControls;
using Infragistics.WebUI.WebDataInput;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Admin;
using Dravobex.ContentCentral.WebUI.Controls;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    /// <summary>
    /// Each bind reads its filters from the controls' current values, so paging and Apply both run
    /// the query again with whatever the controls hold at that moment.
    /// </summary>
    public class AdminEventViewer : AdminBasePage
    {
        protected HtmlForm form1;
        protected ScriptManager scriptManager1;
        protected wucAdminTop WucAdminTop1;
        protected Label Label4;
        protected Label lblAction;
        protected DropDownList listAction;
        protected Label lblUserBy;
        protected DropDownList listUserType;
        protected Panel panelUserName;
        protected DropDownList listUserName;
        protected Label lblFromDate;
        protected WebDatePicker wdcFrom;
        protected WebMonthCalendar WebMonthCalendar1;
        protected Label lblToDate;
        protected WebDatePicker wdcTo;
        protected WebMonthCalendar WebMonthCalendar2;
        protected Label lblView;
        protected DropDownList listPerPage;
        protected Label lblSort;
        protected DropDownList listSort;
        protected WebImageButton igwibApply;
        protected GridViewWithPageInfo gvLog;
        protected WebImageButton igwibBack;

        /// <summary>
        /// Position of the created-date column, set by BindLogTable and read by gvLog_RowDataBound.
        /// It is -1 until a bind runs in the current request, which skips the date conversion.
        /// Because the columns are cleared and the date column is added first, every bind sets it
        /// to 0.
        /// </summary>
        private int colCreatedIndex = -1;
        /// <summary>
        /// Position of the QCardId column whose zero values are blanked. It stays -1 unless the
        /// bound action is All, AllCapture or Capture, the only cases that record it.
        /// </summary>
        private int colQCardIdIndex = -1;

        protected override void OnInit(EventArgs e)
        {
            // Set before base.OnInit so the permission type is already assigned when the base
            // page's own init runs.
            PagePermissionType = BusinessObjects.AdminPermission.PermissionType.EventViewer;
            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Only the first request fills the lists; on postbacks they already hold their items,
            // so adding them again would duplicate entries and reset the user's choices.
            if (!IsPostBack)
            {
                // Each item's value is the enum name, which BindLogTable compares with ToString
                // results and turns back into the enum with Enum.Parse.
                foreach (LogEntry.ActionType type in Enum.GetValues(typeof(LogEntry.ActionType)))
                {
                    listAction.Items.Add(new ListItem(type.ToLocalizedString<LogEntry.ActionType>(), type.ToString()));
                }

                listAction.SelectedValue = LogEntry.ActionType.Login.ToString();

                // The values None, UserName, LastName and FirstName are the keys tested below and
                // in BindLogTable; only the display text comes from resources.
                listUserType.Items.Add(new ListItem(GetLocalResourceObject("SR_None").ToString(), "None"));
                listUserType.Items.Add(new ListItem(GetLocalResourceObject("SR_Username").ToString(), "UserName"));
                listUserType.Items.Add(new ListItem(GetLocalResourceObject("SR_LastName").ToString(), "LastName"));
                listUserType.Items.Add(new ListItem(GetLocalResourceObject("SR_FirstName").ToString(), "FirstName"));

                // These values go through Convert.ToInt16 in BindLogTable, so every entry must be
                // a whole number.
                listPerPage.Items.Add(new ListItem("5", "5"));
                listPerPage.Items.Add(new ListItem("10", "10"));
                listPerPage.Items.Add(new ListItem("25", "25"));
                listPerPage.Items.Add(new ListItem("50", "50"));
                listPerPage.Items.Add(new ListItem("100", "100"));

                listSort.Items.Add(new ListItem(GetLocalResourceObject("SR_Ascending").ToString(), "Ascending"));
                listSort.Items.Add(new ListItem(GetLocalResourceObject("SR_Descending").ToString(), "Descending"));
                listSort.SelectedValue = "Descending";

                // The first window runs from two days before now to now. With the one-day
                // extension BindLogTable adds to the To value, the first query reaches a day past
                // the current time.
                wdcFrom.Value = DateTime.Now.Subtract(TimeSpan.FromDays(2));
                wdcTo.Value = DateTime.Now;

                BindLogTable(0);
            }

            // Runs on postbacks too, and before the Apply and paging handlers fire, so
            // listUserName is filled again by the time BindLogTable reads its selected value.
            if (listUserType.SelectedValue != "None")
            {
                // The list is rebuilt from scratch, so the selection is kept by position rather
                // than by Id and put back after the refill.
                int prevIndex = listUserName.SelectedIndex;

                listUserName.Items.Clear();

                UserCollection users = new UserCollection();
                // Loads every user on each request that has a user filter active.
                users.LoadAll();

                switch (listUserType.SelectedValue)
                {
                    // UserName mode lists every user. Each item's value is the user Id as text,
                    // which BindLogTable turns back into a Guid.
                    case "UserName":
                        foreach (User user in users)
                        {
                            listUserName.Items.Add(new ListItem(user.DomainUserName, user.Id.Value.ToString()));
                        }
                        break;
                    case "LastName":
                        // LastName mode skips users whose last name is empty and shows "Last,
                        // First".
                        foreach (User user in users)
                        {
                            if (user.LastName.Length > 0)
                            {
                                listUserName.Items.Add(new ListItem(user.LastName + ", " + user.FirstName, user.Id.Value.ToString()));
                            }
                        }

                        break;
                    case "FirstName":
                        // FirstName mode skips users whose first name is empty and shows "First
                        // Last".
                        foreach (User user in users)
                        {
                            if (user.FirstName.Length > 0)
                            {
                                listUserName.Items.Add(new ListItem(user.FirstName + " " + user.LastName, user.Id.Value.ToString()));
                            }
                        }

                        break;

                }

                listUserName.SelectedIndex = prevIndex;
                // The user picker is shown only while a filter type other than None is chosen.
                panelUserName.Visible = true;
            }
            else
            {
                panelUserName.Visible = false;
            }
        }

        /// <summary>
        /// Builds and loads the filtered query, then rebuilds the grid columns and binds page
        /// PageIndex, which is zero-based. It is called on the first load and from Apply with 0,
        /// and from paging with the new page index.
        /// </summary>
        protected void BindLogTable(int PageIndex)
        {
            // Create the query
            LogEntryCollection col = new LogEntryCollection();

            // Holds the enum name from listAction; All adds no action condition at all.
            string action = listAction.SelectedValue;

            if (action != LogEntry.ActionType.All.ToString())
            {
                if (action == LogEntry.ActionType.AllCapture.ToString())
                {
                    // AllCapture matches any action whose text contains the Capture name anywhere,
                    // so it also picks up PreCapture, not only Capture itself.
                    col.Query.Where(col.Query.Action.Like("%" + LogEntry.ActionType.Capture + "%"));
                }
                else
                {
                    // Every other action is a prefix match, so a name that starts another one also
                    // returns that one; for example CheckIn returns CheckInUndo and CheckInForce
                    // rows as well.
                    col.Query.Where(col.Query.Action.Like(action + "%"));
                }
            }

            // Filters on the single user picked in listUserName, whose item values are user Ids.
            if (listUserType.SelectedValue != "None")
            {
                var userId = new Guid(listUserName.SelectedValue);
                col.Query.Where(col.Query.UserId == userId);
            }

            // The To bound sits inside this block, so clearing From also drops the To limit and
            // leaves the query with no date range.
            if (wdcFrom.Value != null)
            {
                var fromDate = Convert.ToDateTime(wdcFrom.Value);
                //first get the actual date/time with Local as Kind.
                fromDate = DateTime.SpecifyKind(fromDate, DateTimeKind.Local);
                //then convert it as UTC.
                fromDate = fromDate.ToUniversalTime();
                //Use the adjusted date in the Where...
                col.Query.Where(col.Query.CreatedUtc >= fromDate);

                // The upper bound is To plus one day, so a To of midnight local takes in that
                // whole day. With a local offset of +2 hours, midnight becomes 22:00 UTC the day
                // before, and the bound becomes 22:00 UTC on the chosen day, which is the next
                // local midnight.
                if (wdcTo.Value != null)
                {
                    var toDate = Convert.ToDateTime(wdcTo.Value);
                    //first get the actual date/time with Local as Kind.
                    toDate = DateTime.SpecifyKind(toDate, DateTimeKind.Local);
                    //then convert it as UTC.
                    toDate = toDate.ToUniversalTime();
                    //Use the adjusted date in the Where...
                    col.Query.Where(col.Query.CreatedUtc <= toDate.AddDays(1));
                }
            }

            // If sort
            if (listSort.SelectedValue == "Ascending")
                col.Query.OrderBy(col.Query.CreatedUtc.Ascending);
            else
                col.Query.OrderBy(col.Query.CreatedUtc.Descending);

            // Loads every matching row; the grid's PageSize and PageIndex then choose which of
            // them are shown.
            col.Query.Load();

            // Set up the grid
            gvLog.Columns.Clear();
            gvLog.AllowPaging = true;
            // The value is one of the page sizes from 5 to 100 added on the first load.
            gvLog.PageSize = Convert.ToInt16(listPerPage.SelectedValue);
            gvLog.PageIndex = PageIndex;

            BoundField dc;

            // Add all the base columns
            dc = new BoundField();
            // Column order is date, user name, IP address and action, followed by the columns for
            // the chosen action. The date column comes first, so its index is 0.
            dc.DataField = col.Query.CreatedUtc;
            dc.HeaderText = GetLocalResourceObject("SR_Date").ToString();
            gvLog.Columns.Add(dc);
            // Recorded so gvLog_RowDataBound can find the date cell in each row.
            colCreatedIndex = gvLog.Columns.IndexOf(dc);

            dc = new BoundField();
            dc.DataField = col.Query.DomainUserName;
            dc.HeaderText = GetLocalResourceObject("SR_Username").ToString();
            gvLog.Columns.Add(dc);

            dc = new BoundField();
            dc.DataField = col.Query.IPAddress;
            dc.HeaderText = GetLocalResourceObject("SR_IPAddress").ToString();
            gvLog.Columns.Add(dc);

            dc = new BoundField();
            dc.DataField = col.Query.Action;
            dc.HeaderText = GetLocalResourceObject("SR_Action").ToString();
            gvLog.Columns.Add(dc);

            // Enum.Parse succeeds because listAction's values are enum names. An action with no
            // case below gets only the four base columns.
            LogEntry.ActionType parsedType = (LogEntry.ActionType)Enum.Parse(typeof(LogEntry.ActionType), action);
            switch (parsedType)
            {
                // All shows every optional column, so rows of any action type can show their
                // fields side by side.
                case LogEntry.ActionType.All:
                    dc = new BoundField();
                    dc.DataField = col.Query.LoginStatus;
                    dc.HeaderText = GetLocalResourceObject("SR_LoginStatus").ToString();
                    gvLog.Columns.Add(dc);

                    dc = new BoundField();
                    dc.DataField = col.Query.LoginUserAgent;
                    dc.HeaderText = GetLocalResourceObject("SR_UserAgent").ToString();
                    gvLog.Columns.Add(dc);

                    dc = new BoundField();
                    dc.DataField = col.Query.SearchCatalogs;
                    dc.HeaderText = GetLocalResourceObject("SR_Catalogs").ToString();
                    gvLog.Columns.Add(dc);

                    dc = new BoundField();
                    dc.DataField = col.Query.SearchString;
                    dc.HeaderText = GetLocalResourceObject("SR_SearchString").ToString();
                    gvLog.Columns.Add(dc);

                    dc = new BoundField();
                    dc.DataField = col.Query.DocumentPath;
                    dc.HeaderText = GetLocalResourceObject("SR_DocumentPath").ToString();
                    gvLog.Columns.Add(dc);

                    dc = new BoundField();
                    dc.DataField = col.Query.QCardId;
                    dc.HeaderText = GetLocalResourceObject("SR_Id").ToString();
                    gvLog.Columns.Add(dc);
                    // Recorded so zero Ids in this column are shown blank.
                    colQCardIdIndex = gvLog.Columns.IndexOf(dc);

                    dc = new BoundField();
                    dc.DataField = col.Query.CodingTime;
                    dc.HeaderText = GetLocalResourceObject("SR_CodingTime").ToString();
                    gvLog.Columns.Add(dc);

                    dc = new BoundField();
                    dc.DataField = col.Query.EmailRcpt;
                    dc.HeaderText = GetLocalResourceObject("SR_Recipients").ToString();
                    gvLog.Columns.Add(dc);

                    dc = new BoundField();
                    dc.DataField = col.Query.EmailSubj;
                    dc.HeaderText = GetLocalResourceObject("SR_Subject").ToString();
                    gvLog.Columns.Add(dc);

                    dc = new BoundField();
                    dc.DataField = col.Query.EmailBody;
                    dc.HeaderText = GetLocalResourceObject("SR_MessageBody").ToString();
                    gvLog.Columns.Add(dc);

                    dc = new BoundField();
                    dc.DataField = col.Query.Details;
                    dc.HeaderText = GetLocalResourceObject("SR_Details").ToString();
                    gvLog.Columns.Add(dc);

                    break;

                case LogEntry.ActionType.Login:
                    dc = new BoundField();
                    dc.DataField = col.Query.LoginStatus;
                    dc.HeaderText = GetLocalResourceObject("SR_LoginStatus").ToString();
                    gvLog.Columns.Add(dc);

                    dc = new BoundField();
                    dc.DataField = col.Query.LoginUserAgent;
                    dc.HeaderText = GetLocalResourceObject("SR_UserAgent").ToString();
                    gvLog.Columns.Add(dc);
                    break;

                case LogEntry.ActionType.Search:
                    dc = new BoundField();
                    dc.DataField = col.Query.SearchCatalogs;
                    dc.HeaderText = GetLocalResourceObject("SR_Catalogs").ToString();
                    gvLog.Columns.Add(dc);

                    dc = new BoundField();
                    dc.DataField = col.Query.SearchString;
                    dc.HeaderText = GetLocalResourceObject("SR_SearchString").ToString();
                    gvLog.Columns.Add(dc);
                    break;

                case LogEntry.ActionType.Delete:
                    dc = new BoundField();
                    dc.DataField = col.Query.DocumentPath;
                    dc.HeaderText = GetLocalResourceObject("SR_DocumentPath").ToString();
                    gvLog.Columns.Add(dc);
                    break;

                case LogEntry.ActionType.View:
                    dc = new BoundField();
                    dc.DataField = col.Query.DocumentPath;
                    dc.HeaderText = GetLocalResourceObject("SR_DocumentPath").ToString();
                    gvLog.Columns.Add(dc);
                    break;

                case LogEntry.ActionType.PrintDoc:
                    dc = new BoundField();
                    dc.DataField = col.Query.DocumentPath;
                    dc.HeaderText = GetLocalResourceObject("SR_DocumentPath").ToString();
                    gvLog.Columns.Add(dc);
                    break;

                case LogEntry.ActionType.DownloadDoc:
                    dc = new BoundField();
                    dc.DataField = col.Query.DocumentPath;
                    dc.HeaderText = GetLocalResourceObject("SR_DocumentPath").ToString();
                    gvLog.Columns.Add(dc);
                    break;

                case LogEntry.ActionType.Fax:
                    dc = new BoundField();
                    dc.DataField = col.Query.DocumentPath;
                    dc.HeaderText = GetLocalResourceObject("SR_DocumentPath").ToString();
                    gvLog.Columns.Add(dc);
                    break;

                case LogEntry.ActionType.Email:
                    dc = new BoundField();
                    dc.DataField = col.Query.DocumentPath;
                    dc.HeaderText = GetLocalResourceObject("SR_DocumentPath").ToString();
                    gvLog.Columns.Add(dc);
                    break;

                case LogEntry.ActionType.ExportDoc:
                    dc = new BoundField();
                    dc.DataField = col.Query.DocumentPath;
                    dc.HeaderText = GetLocalResourceObject("SR_DocumentPath").ToString();
                    gvLog.Columns.Add(dc);
                    break;

                // EmailDocs and EmailZip use the SR_Recipient_s header, while All uses
                // SR_Recipients.
                case LogEntry.ActionType.EmailDocs:
                    dc = new BoundField();
                    dc.DataField = col.Query.EmailRcpt;
                    dc.HeaderText = GetLocalResourceObject("SR_Recipient_s").ToString();
                    gvLog.Columns.Add(dc);

                    dc = new BoundField();
                    dc.DataField = col.Query.EmailSubj;
                    dc.HeaderText = GetLocalResourceObject("SR_Subject").ToString();
                    gvLog.Columns.Add(dc);

                    dc = new BoundField();
                    dc.DataField = col.Query.EmailBody;
                    dc.HeaderText = GetLocalResourceObject("SR_MessageBody").ToString();
                    gvLog.Columns.Add(dc);

                    dc = new BoundField();
                    dc.DataField = col.Query.DocumentPath;
                    dc.HeaderText = GetLocalResourceObject("SR_DocumentPath").ToString();
                    gvLog.Columns.Add(dc);
                    break;

                case LogEntry.ActionType.EmailZip:
                    dc = new BoundField();
                    dc.DataField = col.Query.EmailRcpt;
                    dc.HeaderText = GetLocalResourceObject("SR_Recipient_s").ToString();
                    gvLog.Columns.Add(dc);

                    dc = new BoundField();
                    dc.DataField = col.Query.EmailSubj;
                    dc.HeaderText = GetLocalResourceObject("SR_Subject").ToString();
                    gvLog.Columns.Add(dc);

                    dc = new BoundField();
                    dc.DataField = col.Query.EmailBody;
                    dc.HeaderText = GetLocalResourceObject("SR_MessageBody").ToString();
                    gvLog.Columns.Add(dc);

                    dc = new BoundField();
                    dc.DataField = col.Query.DocumentPath;
                    dc.HeaderText = GetLocalResourceObject("SR_DocumentPath").ToString();
                    gvLog.Columns.Add(dc);
                    break;

                case LogEntry.ActionType.CodeDocument:
                    dc = new BoundField();
                    dc.DataField = col.Query.DocumentPath;
                    dc.HeaderText = GetLocalResourceObject("SR_DocumentPath").ToString();
                    gvLog.Columns.Add(dc);
                    break;

                case LogEntry.ActionType.MultiCodeSimple:
                    dc = new BoundField();
                    dc.DataField = col.Query.DocumentPath;
                    dc.HeaderText = GetLocalResourceObject("SR_DocumentPath").ToString();
                    gvLog.Columns.Add(dc);
                    break;

                // AllCapture and Capture show the Id, coding time and document path, and record
                // the Id column for blanking.
                case LogEntry.ActionType.AllCapture:
                    dc = new BoundField();
                    dc.DataField = col.Query.QCardId;
                    dc.HeaderText = GetLocalResourceObject("SR_Id").ToString();
                    gvLog.Columns.Add(dc);
                    colQCardIdIndex = gvLog.Columns.IndexOf(dc);

                    dc = new BoundField();
                    dc.DataField = col.Query.CodingTime;
                    dc.HeaderText = GetLocalResourceObject("SR_CodingTime").ToString();
                    gvLog.Columns.Add(dc);

                    dc = new BoundField();
                    dc.DataField = col.Query.DocumentPath;
                    dc.HeaderText = GetLocalResourceObject("SR_DocumentPath").ToString();
                    gvLog.Columns.Add(dc);
                    break;

                case LogEntry.ActionType.Capture:
                    dc = new BoundField();
                    dc.DataField = col.Query.QCardId;
                    dc.HeaderText = GetLocalResourceObject("SR_Id").ToString();
                    gvLog.Columns.Add(dc);
                    colQCardIdIndex = gvLog.Columns.IndexOf(dc);

                    dc = new BoundField();
                    dc.DataField = col.Query.CodingTime;
                    dc.HeaderText = GetLocalResourceObject("SR_CodingTime").ToString();
                    gvLog.Columns.Add(dc);

                    dc = new BoundField();
                    dc.DataField = col.Query.DocumentPath;
                    dc.HeaderText = GetLocalResourceObject("SR_DocumentPath").ToString();
                    gvLog.Columns.Add(dc);
                    break;

                // PreCapture shows only the Id and coding time and does not record the Id column,
                // so zeros stay visible.
                case LogEntry.ActionType.PreCapture:
                    dc = new BoundField();
                    dc.DataField = col.Query.QCardId;
                    dc.HeaderText = GetLocalResourceObject("SR_Id").ToString();
                    gvLog.Columns.Add(dc);

                    dc = new BoundField();
                    dc.DataField = col.Query.CodingTime;
                    dc.HeaderText = GetLocalResourceObject("SR_CodingTime").ToString();
                    gvLog.Columns.Add(dc);
                    break;

                // PropertiesUpdate shows only the Details field after the base columns.
                case LogEntry.ActionType.PropertiesUpdate:
                    dc = new BoundField();
                    dc.DataField = col.Query.Details;
                    dc.HeaderText = GetLocalResourceObject("SR_Details").ToString();
                    gvLog.Columns.Add(dc);
                    break;
            }

            gvLog.DataSource = col;
            // Passes the number of loaded rows along with the bind.
            gvLog.DataBind(col.Count);
        }

        /// <summary>
        /// Adjusts each data row after binding; header, footer and pager rows are skipped because
        /// they do not hold log values.
        /// </summary>
        protected void gvLog_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType != DataControlRowType.DataRow)
            {
                return;
            }

            if (colCreatedIndex > -1)
            {
                // The stored value is UTC but carries no kind, so it is parsed, marked as UTC,
                // then moved to the server's local time. For example, 14:00 stored on a server at
                // +2 hours shows as 16:00.
                DateTime adjustedDate = DateTime.Parse(e.Row.Cells[colCreatedIndex].Text);
                adjustedDate = DateTime.SpecifyKind(adjustedDate, DateTimeKind.Utc);
                adjustedDate = adjustedDate.ToLocalTime();
                e.Row.Cells[colCreatedIndex].Text = adjustedDate.ToString();
            }

            // Only All, AllCapture and Capture record this index, so other actions, including
            // PreCapture, show their QCardId values unchanged.
            if (colQCardIdIndex > -1)
            {
                // A zero Id is shown as an empty cell.
                if (e.Row.Cells[colQCardIdIndex].Text == "0")
                {
                    e.Row.Cells[colQCardIdIndex].Text = "";
                }
            }
        }

        /// <summary>
        /// Leaves the page for the admin main menu without binding the grid.
        /// </summary>
        protected void igwibBack_Click(object sender, ButtonEventArgs e)
        {
            Response.Redirect("~/Classic/Admin/AdminMainMenu.aspx");
        }
        protected void igwibApply_Click(object sender, ButtonEventArgs e)
        {
            // Starts again at the first page, since a new filter may return fewer pages than the
            // current index.
            BindLogTable(0);
        }

        protected void gvLog_PageIndexChanged(object sender, GridViewPageEventArgs e)
        {
            // Binds the requested page by running the whole query again with the current control
            // values.
            BindLogTable(e.NewPageIndex);
        }

        /// <summary>
        /// The base page's hook is overridden with an empty body, so this page clears nothing here.
        /// </summary>
        public override void RemoveSessionParms()
        {
        }
    }
}
