using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Infragistics.WebUI.WebDataInput;


namespace Dravobex.ContentCentral.WebUI.Admin
{
    public partial class AdminUserCatalogs : AdminBasePage
    {
        // Local Variables
        BusinessObjects.User currentUser;
        /// <summary>
        /// Filled in OnInit. Row binding reads this flag to hide the per-row Remove buttons for
        /// non-administrators.
        /// </summary>
        bool isAdmin;

        // Local Constants
        BusinessObjects.User editUser = new BusinessObjects.User();
        /// <summary>
        /// Session key that holds this grid's page index across requests; page changes write it and
        /// BindData reads it back.
        /// </summary>
        const string sessionUserCatalogsPageNo = "sessionUserCatalogsPageNo";

        /// <summary>
        /// Filled only by BuildUserCatalogs. Any handler that calls BindData must load it first, or
        /// the grid binds an empty collection.
        /// </summary>
        BusinessObjects.CatalogCollection UserCatalogs = new BusinessObjects.CatalogCollection();

        protected override void OnInit(EventArgs e)
        {
            this.PagePermissionType = BusinessObjects.AdminPermission.PermissionType.Users;

            base.OnInit(e);

            // Get Current Users Permissions
            currentUser = myUtil.GetCurrentUser(this);
            // The role is read once per request, before OnLoad or any event handler runs.
            isAdmin = currentUser.IsAdministrator();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // If there is no "Id" in the querystring, or the id found does not bring back anything
            // from the admin user table, then send back to the default page
            if (Request.QueryString["id"] == null ||
                !editUser.LoadByPrimaryKey(new Guid(Request.QueryString["id"])))
            {
                RemoveSessionParms();
                // The user is loaded on postbacks as well, because the handlers read editUser.Id.
                Response.Redirect("~/Admin/AdminUsers.aspx");
            }

            /* Check the Users TrusteeTypeId to make sure that this user is not a backing service.  If they are, this will take or return nothing so
               redirect back to the users page. */
            if (editUser.Id != null)
            {
                BusinessObjects.Integration.CapturePoint.IntegrationClientManager integrationClientManager = new BusinessObjects.Integration.CapturePoint.IntegrationClientManager();
                // Service accounts have no catalogs to manage here, so they are sent back to the
                // users list.
                if (integrationClientManager.IsBackingServiceUser((Guid)editUser.Id))
                {
                    RemoveSessionParms();
                    Response.Redirect("~/Admin/AdminUsers.aspx");
                }
            }

            // We're Good!
            if (!IsPostBack)
            {
                // Get the Users Catalog Collection to start with
                BuildUserCatalogs();

                // On postbacks the grid is rebuilt from view state, and this data load is skipped.
                BindData();
            }

            // Rechecked on every request, so the Add button stays hidden for non-administrators on
            // postbacks too.
            if (!currentUser.IsAdministrator())
                ibAddCatalog.Visible = false;
        }

        private void BuildUserCatalogs()
        {
            // Get the Users Catalog Collection to start with
            UserCatalogs.LoadCatalogsByCatalogAdminMembership((Guid)editUser.Id);
        }

        private void BindData()
        {
            //
            // Bind the Data
            //

            // Bind the Header
            labelUserName.Text = editUser.UserName;

            // Bind the Grid
            Session.Add(sessionUserCatalogsPageNo, gvCatalogs.SetPageFromSession(Session[sessionUserCatalogsPageNo], UserCatalogs.Count));
            // The columns are added only once: DataKeyNames holding the Id field name shows they
            // already exist. Without this check, every bind would add a second set of columns.
            if (Array.IndexOf(gvCatalogs.DataKeyNames, UserCatalogs.Query.Id.ToString()) == -1)
            {
                // Build Columns
                BoundField bf = new BoundField();
                // A hidden Id column keeps the catalog id in the row without showing it.
                bf.DataField = UserCatalogs.Query.Id.ToString();
                bf.Visible = false;
                gvCatalogs.Columns.Add(bf);

                bf = new BoundField();
                bf.DataField = UserCatalogs.Query.Name.ToString();
                bf.HeaderText = GetLocalResourceObject("SR_CatalogName").ToString();
                bf.SortExpression = bf.DataField;
                bf.ItemStyle.Font.Bold = true;
                gvCatalogs.Columns.Add(bf);

                bf = new BoundField();
                bf.DataField = UserCatalogs.Query.Description.ToString();
                bf.HeaderText = GetLocalResourceObject("SR_Description").ToString();
                bf.SortExpression = bf.DataField;
                gvCatalogs.Columns.Add(bf);

                gvCatalogs.DataKeyNames = new string[] { UserCatalogs.Query.Id.ToString() };
            }

            // Add the DataSource and bind
            gvCatalogs.DataSource = UserCatalogs;
            // The row count is passed along with the data source, presumably for the grid's
            // page-info display.
            gvCatalogs.DataBind(UserCatalogs.Count);
        }

        protected void gvCatalogs_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            switch (e.CommandName)
            {
                case "Remove":
                    {
                        Dravobex.NetExt.UrlParams urlParams = new Dravobex.NetExt.UrlParams("~/Admin/AdminUserRemoveCatalog.aspx");
                        BusinessObjects.CatalogAdminMembership cam = new BusinessObjects.CatalogAdminMembership();
                        // The row's CommandArgument carries the catalog id that was set in
                        // RowDataBound. The membership is looked up by user and catalog, and its
                        // own id goes to the remove page in the 32-digit "N" format.
                        cam.LoadByUserAndCatalog((Guid)editUser.Id, new Guid(e.CommandArgument as string));
                        urlParams["id"] = ((Guid)cam.Id).ToString("N");

                        Response.Redirect(urlParams.Url);
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Set the remove command argument and hide the remove icon for non-administrators.
        /// </summary>
        protected void gvCatalogs_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType != DataControlRowType.DataRow)
                return;

            string name = DataBinder.Eval(e.Row.DataItem, UserCatalogs.Query.Name.ToString()).ToString();

            ImageButton ibRemove = e.Row.FindControl("ibRemove") as ImageButton;
            // The Remove button carries the catalog id as a string, which the Remove command later
            // parses back into a GUID.
            ibRemove.CommandArgument = DataBinder.Eval(e.Row.DataItem, UserCatalogs.Query.Id.ToString()).ToString();

            if (!isAdmin)
                ibRemove.Visible = false;
        }

        protected void gvCatalogs_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            // Remember the new page index in the session
            Session.Add(sessionUserCatalogsPageNo, e.NewPageIndex);

            // Get the Users Catalog Collection
            BuildUserCatalogs(); // had to add this to be able to page back after added/removing records

            // Data Bind to the Catalogs Collection
            BindData();
        }

        protected void ibAddCatalog_Click(object sender, ButtonEventArgs e)
        {
            Dravobex.NetExt.UrlParams destPage = new Dravobex.NetExt.UrlParams("~/Admin/AdminUserAddCatalogs.aspx");
            // The user id is passed in the 32-digit "N" format without dashes.
            destPage["id"] = ((Guid)editUser.Id).ToString("N");
            Response.Redirect(destPage.Url);
        }

        protected void ibBack_Click(object sender, ButtonEventArgs e)
        {
            RemoveSessionParms();
            Response.Redirect("~/Admin/AdminUsers.aspx");
        }

        public override void RemoveSessionParms()
        {    
        }
    }
}
