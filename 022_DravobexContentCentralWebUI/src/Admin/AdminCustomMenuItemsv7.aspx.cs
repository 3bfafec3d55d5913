/*
 * Lists custom menu items in a paged grid, sorted by submenu path and then by title. Each row's
 * delete or details command redirects to another page with the item's Guid. Data is bound only on
 * the first request and again on every page change. The page number is kept in session, so it is
 * restored when the list is opened again. Each row button carries its row index, and RowCommand
 * turns that index back into the item Id through the grid's DataKeys.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.AdminPermission;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.Controls;
using Dravobex.NetExt;

namespace Dravobex.ContentCentral.WebUI.Admin
{
    public class AdminCustomMenuItemsv7 : AdminBasePage
    {
        /// <summary>
        /// A new collection is created with each page instance and filled by BuildDataSources. It
        /// is loaded again every time BindData runs, so it is never shared between requests.
        /// </summary>
        private CustomMenuItemv7Collection MenuItems = new CustomMenuItemv7Collection();
        /// <summary>
        /// This session key is shared by BindData, which reads and rewrites it, and by the paging
        /// handler, which writes it.
        /// </summary>
        private const String sessionMenuItemsPageNo = "sessionMenuItemsPageNo";

        protected wucAdminTop WucAdminTop1;
        protected Label Label4;
        protected GridViewWithPageInfo gvMenuItems;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibAddMenuItem;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibBack;


        protected override void OnInit(EventArgs e)
        {
            // The permission type is assigned before base.OnInit runs, so it is already set while
            // the base initialisation executes.
            PagePermissionType = PermissionType.CustomMenuItems;
            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Postbacks are not rebound here. A page change rebinds in its own handler, and row
            // commands redirect away.
            if (!IsPostBack)
            {
                BindData();
            }
        }

        private void BuildDataSources()
        {
            // Sorting by SubMenuPath and then Title keeps the items of one submenu together and
            // orders them by title.
            MenuItems.Query.OrderBy(MenuItems.Query.SubMenuPath.Ascending,
                                    MenuItems.Query.Title.Ascending);
                 
            MenuItems.LoadAll();
        }

        private void BindData()
        {

            BuildDataSources();

            // The stored page index is passed in along with the item count. It is null on a first
            // visit. Whatever index SetPageFromSession returns is written back under the same key.
            Session.Add(sessionMenuItemsPageNo, gvMenuItems.SetPageFromSession(Session[sessionMenuItemsPageNo],
                                                                               MenuItems.Count));


            // Columns are built only while DataKeyNames lacks the query's Id column name. The
            // assignment at the end of this block adds it, so later binds on the same grid skip
            // the block and the columns are not duplicated.
            if (Array.IndexOf(gvMenuItems.DataKeyNames, MenuItems.Query.Id.ToString()) == -1)
            {
                // The Id column is added but hidden, so it is not shown to the user.
                BoundField bf = new BoundField();
                bf.DataField = "Id";
                bf.Visible = false;
                gvMenuItems.Columns.Add(bf);

                bf = new BoundField();
                bf.DataField = "SubMenuPath";
                bf.HeaderText = GetLocalResourceObject("SR_SubmenuPath").ToString();
                gvMenuItems.Columns.Add(bf);

                bf = new BoundField();
                bf.DataField = "Title";
                bf.HeaderText = GetLocalResourceObject("SR_Title").ToString();
                bf.ItemStyle.Font.Bold = true;
                gvMenuItems.Columns.Add(bf);

                bf = new BoundField();
                bf.DataField = "EnabledString";
                bf.HeaderText = GetLocalResourceObject("SR_Enabled").ToString();
                bf.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                gvMenuItems.Columns.Add(bf);

                bf = new BoundField();
                bf.DataField = "Type";
                bf.HeaderText = GetLocalResourceObject("SR_Type").ToString();
                gvMenuItems.Columns.Add(bf);

                bf = new BoundField();
                bf.DataField = "MenuItemAbstract";
                bf.HeaderText = GetLocalResourceObject("SR_Details").ToString();
                gvMenuItems.Columns.Add(bf);

                // Making Id the data key lets RowCommand read each row's Guid as
                // DataKeys[rowIndex].Value.
                gvMenuItems.DataKeyNames = new String[] { "Id" };
            }

            gvMenuItems.DataSource = MenuItems;
            gvMenuItems.DataBind(MenuItems.Count);
        }

        /// <summary>
        /// Only data rows have their buttons stamped. Header, footer and other row types return
        /// early.
        /// </summary>
        protected void gvMenuItems_RowDataBound(Object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType != DataControlRowType.DataRow)
                return;

            ImageButton uxDetails = e.Row.FindControl("uxDetails") as ImageButton;
            // RowIndex counts rows on the current page only. DataKeys covers that same page, so
            // the index later maps to the right item.
            uxDetails.CommandArgument = e.Row.RowIndex.ToString();

            ImageButton uxDelete = e.Row.FindControl("uxDelete") as ImageButton;
            uxDelete.CommandArgument = e.Row.RowIndex.ToString();
        }

        protected void gvMenuItems_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            UrlParams urlParams;
            int rowIndex = 0;
            Guid itemId = Guid.Empty;
            

            // Command names are lower-cased first, so "Delete" and "delete" both match. Any other
            // command is ignored.
            switch (e.CommandName.ToLowerInvariant())
            {
                case "delete":
                    // If the argument is not a number, the handler returns without redirecting.
                    if (!int.TryParse(e.CommandArgument.ToString(), out rowIndex))
                        return;
                    itemId = (Guid)gvMenuItems.DataKeys[rowIndex].Value;

                    urlParams = new UrlParams("~/Admin/AdminDeleteCustomMenuItemv7.aspx");
                    // The "N" format writes the Guid as 32 hex digits with no hyphens.
                    urlParams["id"] = itemId.ToString("N");
                    Response.Redirect(urlParams.Url);
                    break;

                case "details":
                    if (!int.TryParse(e.CommandArgument.ToString(), out rowIndex))
                        return;
                    itemId = (Guid)gvMenuItems.DataKeys[rowIndex].Value;

                    // Details opens the same page that the Add button opens, but with an id, so it
                    // works on an existing item.
                    urlParams = new UrlParams("~/Admin/md/AdminCustomActionDetails.aspx");
                    urlParams["id"] = itemId.ToString("N");
                    Response.Redirect(urlParams.Url);
                    break;
                default:
                    break;
            }

            
        }

        #region Paging Events

        protected void gvMenuItems_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            // The new index is stored before BindData runs, so SetPageFromSession picks it up
            // during the rebind.
            Session.Add(sessionMenuItemsPageNo, e.NewPageIndex);
            BindData();
        }

        #endregion

        protected void ibAddMenuItem_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            Response.Redirect("~/Admin/md/AdminCustomActionDetails.aspx");
        }

        protected void ibBack_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // RemoveSessionParms is empty on this page, so the stored page number stays in session
            // after going back.
            RemoveSessionParms();
            Response.Redirect("~/Admin/AdminMainMenu.aspx");
        }

        public override void RemoveSessionParms()
        {
        }
    }
}
