/*
 * Admin page that lists the catalogs in which the user named by the "id" query value is a catalog
 * administrator. OnLoad loads that user and sends the browser back to the user list if the id is
 * missing, the user can't be loaded, or the user is a backing service user. On the first request
 * it loads the catalogs and binds the grid. The current page number is kept in session across
 * paging. Row "Remove" commands and the add button redirect to the removal and add pages, and
 * non-administrators see neither button.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Dravobex.ContentCentral.BusinessObjects;
using EntitySpaces.Core;
using Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint;
using Infragistics.WebUI.Misc;
using Infragistics.WebUI.WebDataInput;
using Dravobex.ContentCentral.WebUI.Controls;
using System.Data;
using Dravobex.ContentCentral.WebUI.Admin;
using Dravobex.NetExt;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    public class AdminUserCatalogs : AdminBasePage
    {
        /// <summary>
        /// Filled in OnLoad from the "id" query value; the later handlers rely on its Id being set.
        /// </summary>
        private User editUser = new User();
        private User currentUser;
        /// <summary>
        /// Stays empty unless BuildUserCatalogs runs during the current request.
        /// </summary>
        private CatalogCollection UserCatalogs = new CatalogCollection();
        private bool isAdmin;

        /// <summary>
        /// Session key under which the grid's page index is stored between requests.
        /// </summary>
        const string sessionUserCatalogsPageNo = "sessionUserCatalogsPageNo";

        protected HtmlForm Form1;
        protected wucAdminTop WucAdminTop1;
        protected Label Label7;
        protected GridViewWithPageInfo gvCatalogs;
        protected WebImageButton ibAddCatalog;
        protected WebImageButton ibBack;

        protected override void OnInit(EventArgs e)
        {
            PagePermissionType = AdminPermission.PermissionType.Users;

            base.OnInit(e);
            currentUser = myUtil.GetCurrentUser(this);

            // Determines what to do if the user is or is NOT an Administrator
            isAdmin = currentUser.IsAdministrator();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);   // Call Base onLoad method

            // A malformed id makes new Guid throw instead of redirecting;
            // Response.Redirect(string) ends the response by default, so code below it does not
            // run.
            if (Request.QueryString["id"] == null || !editUser.LoadByPrimaryKey(new Guid(Request.QueryString["id"])))
            {
                RemoveSessionParms();
                Response.Redirect("~/Classic/Admin/AdminUsers.aspx");
            }

            if (editUser.Id != null)
            {
                var mgr = new IntegrationClientManager();
                if (mgr.IsBackingServiceUser(editUser.Id.Value))
                {
                    RemoveSessionParms();
                    Response.Redirect("~/Classic/Admin/AdminUsers.aspx");
                    return;
                }
            }

            // On postbacks nothing is bound here, and the grid is rebuilt only by the paging
            // handler.
            if (!this.IsPostBack)
            {
                BuildUserCatalogs();
                BindData();
            }

            if (!currentUser.IsAdministrator())
            {
                ibAddCatalog.Visible = false;
            }
        }

        /// <summary>
        /// Loads every catalog with a catalog-admin membership for the edited user.
        /// </summary>
        private void BuildUserCatalogs()
        {
            UserCatalogs.LoadCatalogsByCatalogAdminMembership(editUser.Id.Value);
        }

        private void BindData()
        {
            // The stored page number and the row count go to the grid, and the page it returns is
            // written back to session.
            Session.Add(sessionUserCatalogsPageNo, gvCatalogs.SetPageFromSession(Session[sessionUserCatalogsPageNo], UserCatalogs.Count));
            
            // DataKeyNames is set to the Id field only after the columns are added, so it marks
            // that they already exist and stops them being added a second time.
            if (Array.IndexOf(gvCatalogs.DataKeyNames, UserCatalogs.Query.Id.ToString()) == -1)
            {
                // no Field, add them to grid
                BoundField field = new BoundField();
                // The hidden Id column carries the catalog key that the row handlers read.
                field.DataField = UserCatalogs.Query.Id.ToString();
                field.Visible = false;
                gvCatalogs.Columns.Add(field);

                field = new BoundField();
                field.DataField = UserCatalogs.Query.Name.ToString();
                field.HeaderText = GetLocalResourceObject("SR_CatalogName").ToString();
                field.SortExpression = field.DataField;
                field.ItemStyle.Font.Bold = true;
                gvCatalogs.Columns.Add(field);

                field = new BoundField();
                field.DataField = UserCatalogs.Query.Description.ToString();
                field.HeaderText = GetLocalResourceObject("SR_Description").ToString();
                field.SortExpression = field.DataField;
                gvCatalogs.Columns.Add(field);
                gvCatalogs.DataKeyNames = new string[] { UserCatalogs.Query.Id.ToString() };
            }

            gvCatalogs.DataSource = UserCatalogs;
            gvCatalogs.DataBind(UserCatalogs.Count);
        }

        protected void gvCatalogs_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            UrlParams up;
            switch (e.CommandName)
            {
                case "Remove":
                    up = new UrlParams("~/Classic/Admin/AdminUserRemoveCatalog.aspx");
                    CatalogAdminMembership cam = new CatalogAdminMembership();
                    // CommandArgument holds the catalog id set in RowDataBound; it is used to find
                    // the membership that links this user to that catalog.
                    cam.LoadByUserAndCatalog(editUser.Id.Value, new Guid(e.CommandArgument as string));
                    // The "N" format writes the Guid as 32 hex digits with no hyphens.
                    up["id"] = cam.Id.Value.ToString("N");
                    Response.Redirect(up.Url);
                    break;
            }
        }

        protected void gvCatalogs_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType != DataControlRowType.DataRow)
            {
                return;
            }

            string stat = DataBinder.Eval(e.Row.DataItem, UserCatalogs.Query.Name.ToString()).ToString();
            ImageButton ib = e.Row.FindControl("ibRemove") as ImageButton;
            ib.CommandArgument = DataBinder.Eval(e.Row.DataItem, UserCatalogs.Query.Id.ToString()).ToString();
            // isAdmin was cached in OnInit, so each row reuses it without asking the user object
            // again.
            if (!isAdmin)
            {
                ib.Visible = false;
            }
        }

        protected void gvCatalogs_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            // The new index is stored first, so that BindData reads it back from session when it
            // sets the page.
            Session.Add(sessionUserCatalogsPageNo, e.NewPageIndex);
            BuildUserCatalogs();
            BindData();
        }

        protected void ibAddCatalog_Click(object sender, ButtonEventArgs e)
        {
            UrlParams up = new UrlParams("~/Classic/Admin/AdminUserAddCatalogs.aspx");
            // The add page receives the edited user's id, not a catalog id.
            up["id"] = editUser.Id.Value.ToString("N");
            Response.Redirect(up.Url);
        }

        protected void ibBack_Click(object sender, ButtonEventArgs e)
        {
            RemoveSessionParms();
            Response.Redirect("~/Classic/Admin/AdminUsers.aspx");
        }

        /// <summary>
        /// Empty override, so the calls made before each redirect clear no session values on this
        /// page.
        /// </summary>
        public override void RemoveSessionParms()
        {
        }
    }
}
