/*
 * Shows a filtered, paged audit log of user actions in a grid for administrators who hold the
 * event viewer permission. On the first request, OnLoad fills the filter lists and sets defaults
 * from the query string, then binds page 0. On later requests, the user list is rebuilt on every
 * load so that the selected user id is available. BindLogTable turns the current filter controls
 * into a LogEntryCollection query, loads it, rebuilds the grid columns for the chosen action, and
 * records which columns gvLog_RowDataBound must reformat. The Apply button and paging both go back
 * through BindLogTable, and Back returns to the page that first opened this one.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Dravobex.ContentCentral.BusinessObjects;
using EntitySpaces.Interfaces;
using static Dravobex.ContentCentral.BusinessObjects.AdminPermission;
using static Dravobex.ContentCentral.BusinessObjects.LogEntry;

namespace Dravobex.ContentCentral.WebUI.Admin
{
    public partial class AdminEventViewer : AdminBasePage
    {
        /// <summary>
        /// Grid column positions that BindLogTable records and gvLog_RowDataBound reads; -1 means
        /// the column is not in the grid, so that cell fix-up is skipped.
        /// </summary>
        int colCreatedIndex = -1;
        int colQCardIdIndex = -1;

        /// <summary>
        /// The permission type is set before base.OnInit runs, so it is already in place for the
        /// base page's own initialisation.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            PagePermissionType = PermissionType.EventViewer;
            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!IsPostBack)
            {
                // Each item shows the localized action name but carries the enum name as its
                // value, which BindLogTable later matches in the LIKE filter and parses back with
                // Enum.Parse; items are sorted by the displayed text.
                listAction.Items.AddRange(
                    Enum.GetValues(typeof(ActionType))
                        .Cast<ActionType>()
                        .Select(action => new ListItem(action.ToLocalizedString<ActionType>(), action.ToString()))
                        .OrderBy(item => item.Text)
                        .ToArray());

                // Setting SelectedValue needs a value that exists in the list, so a given
                // initialAction has to be one of the ActionType names.
                string initialAction = HttpContext.Current.Request.QueryString["initialAction"];
                // With no initialAction in the query string, the page opens on Login.
                listAction.SelectedValue = string.IsNullOrEmpty(initialAction) ? ActionType.Login.ToString() : initialAction;

                // The values "None", "UserName", "LastName" and "FirstName" are compared as
                // literal strings in OnLoad and BindLogTable, so they must stay in step; "None"
                // hides the user list and turns off the user filter.
                listUserType.Items.Add(new ListItem(GetLocalResourceObject("SR_None").ToString(), "None"));
                listUserType.Items.Add(new ListItem(GetLocalResourceObject("SR_Username").ToString(), "UserName"));
                listUserType.Items.Add(new ListItem(GetLocalResourceObject("SR_LastName").ToString(), "LastName"));
                listUserType.Items.Add(new ListItem(GetLocalResourceObject("SR_FirstName").ToString(), "FirstName"));

                // The page-size values are parsed into gvLog.PageSize by BindLogTable, so each
                // must be a whole number.
                ListItemCollection lc = listPerPage.Items;
                lc.Add(new ListItem("5", "5"));
                lc.Add(new ListItem("10", "10"));
                lc.Add(new ListItem("25", "25"));
                lc.Add(new ListItem("50", "50"));
                lc.Add(new ListItem("100", "100"));

                string initialPerPage = HttpContext.Current.Request.QueryString["initialPerPage"];
                // ListItem equality compares both text and value, and a ListItem built from one
                // string uses it for both, so "25" matches the existing item; a missing or
                // unlisted size leaves the first item, 5, selected.
                if(lc.Contains(new ListItem(initialPerPage)))
                {
                    listPerPage.SelectedValue = initialPerPage;
                }

                listSort.Items.Add(new ListItem(GetLocalResourceObject("SR_Ascending").ToString(), "Ascending"));
                listSort.Items.Add(new ListItem(GetLocalResourceObject("SR_Descending").ToString(), "Descending"));
                // Newest entries first by default; BindLogTable treats anything other than
                // "Ascending" as descending.
                listSort.SelectedValue = "Descending";

                // The default window covers the two days up to now, in local time; BindLogTable
                // converts both ends to UTC.
                wdcFrom.Value = DateTime.Now.Subtract(TimeSpan.FromDays(2));
                wdcTo.Value = DateTime.Now;

                BindLogTable(0);

                // Stored only on the first request, because on a postback UrlReferrer would point
                // at this page itself; a null referrer is stored as null, and Back then falls back
                // to the main menu.
                ViewState["OriginalUrlReferrer"] = Request.UrlReferrer?.ToString();
            }

            // Runs on every request, postbacks included, because the user list is cleared and
            // refilled here; BindLogTable later reads its selected value as a user Guid.
            if (listUserType.SelectedValue != "None")
            {
                // The selection is kept by position, not by value, so it survives the rebuild only
                // while LoadAll returns the same users in the same order and the same name type is
                // chosen.
                int index = listUserName.SelectedIndex;
                listUserName.Items.Clear();
                var users = new UserCollection();
                users.LoadAll();

                switch (listUserType.SelectedValue)
                {
                    case "UserName":
                        foreach (User user in users)
                        {
                            // By user name every user is listed, and each item's value is the
                            // user's Guid as text.
                            listUserName.Items.Add(new ListItem(user.DomainUserName, user.Id.Value.ToString()));
                        }
                        break;
                    case "LastName":
                        foreach (User user in users)
                        {
                            // Users with an empty last name are left out of this view, so this
                            // list can be shorter than the user-name one.
                            if (user.LastName.Length > 0)
                            {
                                listUserName.Items.Add(new ListItem(user.LastName + ", " + user.FirstName, user.Id.Value.ToString()));
                            }
                        }
                        break;
                    case "FirstName":
                        foreach (User user in users)
                        {
                            // Users with an empty first name are left out, and the item reads
                            // "First Last".
                            if (user.FirstName.Length > 0)
                            {
                                listUserName.Items.Add(new ListItem(user.FirstName + " " + user.LastName, user.Id.Value.ToString()));
                            }
                        }
                        break;
                }
                listUserName.SelectedIndex = index;
                panelUserName.Visible = true;
            }
            else
            {
                panelUserName.Visible = false;
            }
        }

        /// <summary>
        /// Builds and runs the log query from the filter controls, then rebuilds every grid column
        /// for the selected action and binds page PageIndex. The query is loaded before the columns
        /// are built, and the result set is passed to the grid as a whole, with PageSize and
        /// PageIndex choosing which rows show.
        /// </summary>
        protected void BindLogTable(int PageIndex)
        {
            LogEntryCollection lec = new LogEntryCollection();

            //Action Clause
            string actionVal = listAction.SelectedValue;
            if (actionVal != ActionType.All.ToString())
            {
                // View rows are matched on the View name appearing anywhere in Action.
                if (actionVal == ActionType.View.ToString())
                {
                    // Using LIKE since we have additional info added to the end of View actions.
                    lec.Query.Where(lec.Query.Action.Like("%" + ActionType.View + "%"));
                }
                else
                {
                    // A prefix match, so for example selecting CheckIn finds every Action that
                    // begins with "CheckIn", including any with text added after the name.
                    lec.Query.Where(lec.Query.Action.Like(actionVal + "%"));
                }
            }
            //User Clause
            if (listUserType.SelectedValue != "None")
            {
                // Only reached when a user type other than None is selected; the value is the Guid
                // text that OnLoad put into each list item.
                Guid userId = new Guid(listUserName.SelectedValue);
                lec.Query.Where(lec.Query.UserId.Equal(userId));
            }
            ////From Date Clause
            if (wdcFrom.Value != null)
            {
                // The picker value is taken as local time and moved to UTC, because the stored
                // timestamp column is compared in UTC.
                DateTime tmpDate1 = Convert.ToDateTime(wdcFrom.Value);
                tmpDate1 = DateTime.SpecifyKind(tmpDate1, DateTimeKind.Local);
                tmpDate1 = tmpDate1.ToUniversalTime();
                lec.Query.Where(lec.Query.CreatedUtc.GreaterThanOrEqual(tmpDate1));
                //To Date Clause
                if (wdcTo.Value != null)
                {
                    DateTime tmpDate2 = Convert.ToDateTime(wdcTo.Value);
                    tmpDate2 = DateTime.SpecifyKind(tmpDate2, DateTimeKind.Local);
                    tmpDate2 = tmpDate2.ToUniversalTime();
                    lec.Query.Where(lec.Query.CreatedUtc.LessThanOrEqual(tmpDate2.AddDays(1)));
                }
            }

            ////Sort option
            if (listSort.SelectedValue == "Ascending")
            {
                lec.Query.OrderBy(lec.Query.CreatedUtc.Ascending);
            }
            else
            {
                lec.Query.OrderBy(lec.Query.CreatedUtc.Descending);
            }
            // Runs the assembled query with all the Where and OrderBy clauses added above.
            lec.Query.Load();

            // The columns are cleared and rebuilt on every bind, so the column set always matches
            // the action that is currently selected.
            gvLog.Columns.Clear();
            gvLog.AllowPaging = true;
            // Convert.ToInt16 parses the page-size text from listPerPage, for example "25" gives
            // 25 rows per page.
            gvLog.PageSize = Convert.ToInt16(listPerPage.SelectedValue);
            gvLog.PageIndex = PageIndex;

            BoundField col;
            col = new BoundField();
            col.DataField = lec.Query.CreatedUtc;
            col.HeaderText = GetLocalResourceObject("SR_Date").ToString();
            gvLog.Columns.Add(col);
            // The date column is always added first, so this index is 0 after each bind; the row
            // handler turns its UTC text into local time.
            colCreatedIndex = gvLog.Columns.IndexOf(col);
            col = new BoundField();
            col.DataField = lec.Query.DomainUserName;
            col.HeaderText = GetLocalResourceObject("SR_Username").ToString();
            gvLog.Columns.Add(col);
            col = new BoundField();
            col.DataField = lec.Query.IPAddress;
            col.HeaderText = GetLocalResourceObject("SR_IPAddress").ToString();
            gvLog.Columns.Add(col);
            col = new BoundField();
            col.DataField = lec.Query.Action;
            col.HeaderText = GetLocalResourceObject("SR_Action").ToString();
            gvLog.Columns.Add(col);
            // actionVal is always an ActionType name taken from listAction, so the parse succeeds;
            // action types without a case here get only the four shared columns.
            switch ((ActionType)Enum.Parse(typeof(ActionType), actionVal))
            {
                // All shows every action-specific column, because the rows can be of any type.
                case ActionType.All:
                    col = new BoundField();
                    col.DataField = lec.Query.LoginStatus;
                    col.HeaderText = GetLocalResourceObject("SR_LoginStatus").ToString();
                    gvLog.Columns.Add(col);
                    col = new BoundField();
                    col.DataField = lec.Query.LoginUserAgent;
                    col.HeaderText = GetLocalResourceObject("SR_UserAgent").ToString();
                    gvLog.Columns.Add(col);
                    col = new BoundField();
                    col.DataField = lec.Query.SearchCatalogs;
                    col.HeaderText = GetLocalResourceObject("SR_Catalogs").ToString();
                    gvLog.Columns.Add(col);
                    col = new BoundField();
                    col.DataField = lec.Query.SearchString;
                    col.HeaderText = GetLocalResourceObject("SR_SearchString").ToString();
                    gvLog.Columns.Add(col);
                    col = new BoundField();
                    col.DataField = lec.Query.DocumentPath;
                    col.HeaderText = GetLocalResourceObject("SR_DocumentPath").ToString();
                    gvLog.Columns.Add(col);
                    col = new BoundField();
                    col.DataField = lec.Query.QCardId;
                    col.HeaderText = GetLocalResourceObject("SR_Id").ToString();
                    gvLog.Columns.Add(col);
                    // Remembered so that a QCardId of 0 shows as blank; only the All, View and
                    // Capture branches set this index.
                    colQCardIdIndex = gvLog.Columns.IndexOf(col);
                    col = new BoundField();
                    col.DataField = lec.Query.CodingTime;
                    col.HeaderText = GetLocalResourceObject("SR_CodingTime").ToString();
                    gvLog.Columns.Add(col);
                    col = new BoundField();
                    col.DataField = lec.Query.EmailRcpt;
                    col.HeaderText = GetLocalResourceObject("SR_Recipients").ToString();
                    gvLog.Columns.Add(col);
                    col = new BoundField();
                    col.DataField = lec.Query.EmailSubj;
                    col.HeaderText = GetLocalResourceObject("SR_Subject").ToString();
                    gvLog.Columns.Add(col);
                    col = new BoundField();
                    col.DataField = lec.Query.EmailBody;
                    col.HeaderText = GetLocalResourceObject("SR_MessageBody").ToString();
                    gvLog.Columns.Add(col);
                    col = new BoundField();
                    col.DataField = lec.Query.Details;
                    col.HeaderText = GetLocalResourceObject("SR_Details").ToString();
                    gvLog.Columns.Add(col);
                    break;
                case ActionType.Login:
                    col = new BoundField();
                    col.DataField = lec.Query.LoginStatus;
                    col.HeaderText = GetLocalResourceObject("SR_LoginStatus").ToString();
                    gvLog.Columns.Add(col);
                    col = new BoundField();
                    col.DataField = lec.Query.LoginUserAgent;
                    col.HeaderText = GetLocalResourceObject("SR_UserAgent").ToString();
                    gvLog.Columns.Add(col);
                    break;
                case ActionType.Search:
                    col = new BoundField();
                    col.DataField = lec.Query.SearchCatalogs;
                    col.HeaderText = GetLocalResourceObject("SR_Catalogs").ToString();
                    gvLog.Columns.Add(col);
                    col = new BoundField();
                    col.DataField = lec.Query.SearchString;
                    col.HeaderText = GetLocalResourceObject("SR_SearchString").ToString();
                    gvLog.Columns.Add(col);
                    break;
                case ActionType.PropertiesUpdate:
                    col = new BoundField();
                    col.DataField = lec.Query.DocumentPath;
                    col.HeaderText = GetLocalResourceObject("SR_DocumentPath").ToString();
                    gvLog.Columns.Add(col);
                    col = new BoundField();
                    col.DataField = lec.Query.Details;
                    col.HeaderText = GetLocalResourceObject("SR_Details").ToString();
                    gvLog.Columns.Add(col);
                    break;
                case ActionType.CheckOut:
                    col = new BoundField();
                    col.DataField = lec.Query.DocumentPath;
                    col.HeaderText = GetLocalResourceObject("SR_DocumentPath").ToString();
                    gvLog.Columns.Add(col);
                    break;
                case ActionType.CheckIn:
                    col = new BoundField();
                    col.DataField = lec.Query.DocumentPath;
                    col.HeaderText = GetLocalResourceObject("SR_DocumentPath").ToString();
                    gvLog.Columns.Add(col);
                    break;
                case ActionType.UploadRevision:
                    col = new BoundField();
                    col.DataField = lec.Query.DocumentPath;
                    col.HeaderText = GetLocalResourceObject("SR_DocumentPath").ToString();
                    gvLog.Columns.Add(col);
                    break;
                case ActionType.ApprovedWithPIN:
                    col = new BoundField();
                    col.DataField = lec.Query.DocumentPath;
                    col.HeaderText = GetLocalResourceObject("SR_DocumentPath").ToString();
                    gvLog.Columns.Add(col);
                    col = new BoundField();
                    col.DataField = lec.Query.Details;
                    col.HeaderText = GetLocalResourceObject("SR_Details").ToString();
                    gvLog.Columns.Add(col);
                    break;
                case ActionType.Rename:
                    col = new BoundField();
                    col.DataField = lec.Query.DocumentPath;
                    col.HeaderText = GetLocalResourceObject("SR_DocumentPath").ToString();
                    gvLog.Columns.Add(col);
                    break;
                case ActionType.Replace:
                    col = new BoundField();
                    col.DataField = lec.Query.DocumentPath;
                    col.HeaderText = GetLocalResourceObject("SR_DocumentPath").ToString();
                    gvLog.Columns.Add(col);
                    break;
                case ActionType.Email:
                    col = new BoundField();
                    col.DataField = lec.Query.EmailRcpt;
                    // Email and Fax use the SR_Recipient_s header, while All uses SR_Recipients
                    // for the same field.
                    col.HeaderText = GetLocalResourceObject("SR_Recipient_s").ToString();
                    gvLog.Columns.Add(col);
                    col = new BoundField();
                    col.DataField = lec.Query.EmailSubj;
                    col.HeaderText = GetLocalResourceObject("SR_Subject").ToString();
                    gvLog.Columns.Add(col);
                    col = new BoundField();
                    col.DataField = lec.Query.EmailBody;
                    col.HeaderText = GetLocalResourceObject("SR_MessageBody").ToString();
                    gvLog.Columns.Add(col);
                    col = new BoundField();
                    col.DataField = lec.Query.DocumentPath;
                    col.HeaderText = GetLocalResourceObject("SR_DocumentPath").ToString();
                    gvLog.Columns.Add(col);
                    col = new BoundField();
                    col.DataField = lec.Query.Details;
                    col.HeaderText = GetLocalResourceObject("SR_Details").ToString();
                    gvLog.Columns.Add(col);
                    break;
                case ActionType.Fax:
                    col = new BoundField();
                    col.DataField = lec.Query.EmailRcpt;
                    col.HeaderText = GetLocalResourceObject("SR_Recipient_s").ToString();
                    gvLog.Columns.Add(col);
                    col = new BoundField();
                    col.DataField = lec.Query.EmailSubj;
                    col.HeaderText = GetLocalResourceObject("SR_Subject").ToString();
                    gvLog.Columns.Add(col);
                    col = new BoundField();
                    col.DataField = lec.Query.EmailBody;
                    col.HeaderText = GetLocalResourceObject("SR_MessageBody").ToString();
                    gvLog.Columns.Add(col);
                    col = new BoundField();
                    col.DataField = lec.Query.DocumentPath;
                    col.HeaderText = GetLocalResourceObject("SR_DocumentPath").ToString();
                    gvLog.Columns.Add(col);
                    break;
                case ActionType.Append:
                    col = new BoundField();
                    col.DataField = lec.Query.DocumentPath;
                    col.HeaderText = GetLocalResourceObject("SR_DocumentPath").ToString();
                    gvLog.Columns.Add(col);
                    break;
                case ActionType.Delete:
                    col = new BoundField();
                    col.DataField = lec.Query.DocumentPath;
                    col.HeaderText = GetLocalResourceObject("SR_DocumentPath").ToString();
                    gvLog.Columns.Add(col);
                    break;
                case ActionType.View:
                    col = new BoundField();
                    col.DataField = lec.Query.QCardId;
                    col.HeaderText = GetLocalResourceObject("SR_Id").ToString();
                    gvLog.Columns.Add(col);
                    colQCardIdIndex = gvLog.Columns.IndexOf(col);
                    col = new BoundField();
                    col.DataField = lec.Query.CodingTime;
                    col.HeaderText = GetLocalResourceObject("SR_CodingTime").ToString();
                    gvLog.Columns.Add(col);
                    col = new BoundField();
                    col.DataField = lec.Query.DocumentPath;
                    col.HeaderText = GetLocalResourceObject("SR_DocumentPath").ToString();
                    gvLog.Columns.Add(col);
                    break;
                case ActionType.Capture:
                    col = new BoundField();
                    col.DataField = lec.Query.QCardId;
                    col.HeaderText = GetLocalResourceObject("SR_Id").ToString();
                    gvLog.Columns.Add(col);
                    colQCardIdIndex = gvLog.Columns.IndexOf(col);
                    col = new BoundField();
                    col.DataField = lec.Query.CodingTime;
                    col.HeaderText = GetLocalResourceObject("SR_CodingTime").ToString();
                    gvLog.Columns.Add(col);
                    col = new BoundField();
                    col.DataField = lec.Query.DocumentPath;
                    col.HeaderText = GetLocalResourceObject("SR_DocumentPath").ToString();
                    gvLog.Columns.Add(col);
                    break;
                case ActionType.PreCapture:
                    col = new BoundField();
                    col.DataField = lec.Query.QCardId;
                    col.HeaderText = GetLocalResourceObject("SR_Id").ToString();
                    gvLog.Columns.Add(col);
                    col = new BoundField();
                    col.DataField = lec.Query.CodingTime;
                    col.HeaderText = GetLocalResourceObject("SR_CodingTime").ToString();
                    gvLog.Columns.Add(col);
                    break;
                case ActionType.UserSubstitution:
                    col = new BoundField();
                    col.DataField = lec.Query.Details;
                    col.HeaderText = GetLocalResourceObject("SR_Details").ToString();
                    gvLog.Columns.Add(col);
                    break;
                case ActionType.N1Migration:
                    col = new BoundField();
                    col.DataField = lec.Query.Details;
                    col.HeaderText = GetLocalResourceObject("SR_Details").ToString();
                    gvLog.Columns.Add(col);
                    col = new BoundField();
                    col.DataField = lec.Query.DocumentPath;
                    col.HeaderText = GetLocalResourceObject("SR_DocumentPath").ToString();
                    gvLog.Columns.Add(col);
                    break;
                case ActionType.UserAdministration:
                    col = new BoundField();
                    col.DataField = lec.Query.Details;
                    col.HeaderText = GetLocalResourceObject("SR_Details").ToString();
                    gvLog.Columns.Add(col);
                    break;
            }
            // The grid receives the whole loaded collection, and DataBind is given the total row
            // count from lec.Count.
            gvLog.DataSource = lec;
            gvLog.DataBind(lec.Count);
        }

        /// <summary>
        /// Called for each grid row; header and footer rows are skipped, so only data cells are
        /// rewritten.
        /// </summary>
        protected void gvLog_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType != DataControlRowType.DataRow)
            {
                return;
            }

            if (colCreatedIndex > -1)
            {
                // The cell text is the stored UTC timestamp formatted by the BoundField; it is
                // reparsed, marked as UTC, and shown in the server's local time, mirroring the
                // local-to-UTC conversion of the filter dates.
                DateTime updateDateTime = DateTime.Parse(e.Row.Cells[colCreatedIndex].Text);
                updateDateTime = DateTime.SpecifyKind(updateDateTime, DateTimeKind.Utc);
                updateDateTime = updateDateTime.ToLocalTime();
                e.Row.Cells[colCreatedIndex].Text = updateDateTime.ToString();
            }

            if (colQCardIdIndex > -1)
            {
                // A QCardId of 0 is shown as an empty cell rather than the number.
                if (e.Row.Cells[colQCardIdIndex].Text == "0")
                {
                    e.Row.Cells[colQCardIdIndex].Text = "";
                }
            }
        }

        protected void igwibBack_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // Uses the referrer captured on the first request, which later postbacks do not
            // overwrite.
            string originalUrlReferrer = ViewState["OriginalUrlReferrer"] as string;
            if (originalUrlReferrer != null)
            {
                Response.Redirect(originalUrlReferrer);
                return;
            }

            Response.Redirect("~/Admin/AdminMainMenu.aspx");
        }

        /// <summary>
        /// Rebinds from page 0 so that narrower filters cannot leave the grid on a page index past
        /// the new last page.
        /// </summary>
        protected void igwibApply_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            BindLogTable(0);
        }

        /// <summary>
        /// Rebinds with whatever the filter controls hold now, so a filter changed without pressing
        /// Apply also takes effect when paging.
        /// </summary>
        protected void gvLog_PageIndexChanged(object sender, GridViewPageEventArgs e)
        {
            BindLogTable(e.NewPageIndex);
        }

        /// <summary>
        /// The body is empty, so calling it clears nothing for this page.
        /// </summary>
        public override void RemoveSessionParms()
        {

        }
    }
}
