/*
 * Lists the custom menu items in a paged grid, sorted by submenu path and then title, and sends
 * the admin to a details or delete page for a chosen row. On the first request BindData loads the
 * items, restores the page number saved in session and adds the grid columns; paging saves the new
 * page to session and rebinds. RowDataBound puts each row's index into its Details and Delete
 * buttons, and RowCommand turns that index back into the row's Guid key through DataKeys before
 * redirecting with the id in the query string.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Dravobex.ContentCentral.WebUI.Admin;
using Dravobex.ContentCentral.SearchEngine;
using Dravobex.ContentCentral.BusinessObjects;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.NetExt;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
  public partial class AdminCustomMenuItems : AdminBasePage
  {
      #region variables

      /// <summary>
      /// Session key for the grid's page number; RemoveSessionParms below leaves it in place, so a
      /// later visit reopens the same page.
      /// </summary>
      private const string sessionMenuItemsPageNo = "sessionMenuItemsPageNo";

      /// <summary>
      /// A new, empty collection on each request; BuildDataSources must run before anything reads
      /// it.
      /// </summary>
      CustomMenuItemCollection MenuItems = new CustomMenuItemCollection();

      #endregion

      #region event handlers

      #region page init/load

      protected override void OnInit(EventArgs e)
      {
          // Assigned before base.OnInit so the value is already set when the base class
          // initializes.
          this.PagePermissionType = AdminPermission.PermissionType.CustomMenuItems;
          base.OnInit(e);
      }

      protected override void OnLoad(System.EventArgs e)
      {
          base.OnLoad(e);
          // Only the first request binds here; on postbacks only paging rebinds, in
          // gvMenuItems_PageIndexChanging.
          if (!IsPostBack)
          {
              BindData();
          }
      }

      #endregion

      #region page events

      #region BuildDataSources

      /// <summary>
      /// The ordering has to be added to the query before LoadAll runs it and fills MenuItems.
      /// </summary>
      private void BuildDataSources()
      {
          // sort by submenu path, then by title
          MenuItems.Query.OrderBy(MenuItems.Query.SubMenuPath.Ascending,
                                  MenuItems.Query.Title.Ascending);

          MenuItems.LoadAll();
      }

      #endregion

      #region bind data

      private void BindData()
      {
          this.BuildDataSources();

          // set the page from the session
          Session.Add(AdminCustomMenuItems.sessionMenuItemsPageNo, gvMenuItems.SetPageFromSession(Session[AdminCustomMenuItems.sessionMenuItemsPageNo], MenuItems.Count));

          // The column set is built only while DataKeyNames lacks the value from the query's Id
          // column; the block ends by setting DataKeyNames to Id.
          if (Array.IndexOf(gvMenuItems.DataKeyNames, MenuItems.Query.Id.ToString()) == -1)
          {
              BoundField column = new BoundField();
              column.DataField = "Id";
              column.Visible = false;
              gvMenuItems.Columns.Add(column);

              column = new BoundField();
              column.DataField = "SubMenuPath";
              column.HeaderText = GetLocalResourceObject("SR_SubmenuPath").ToString();
              gvMenuItems.Columns.Add(column);

              column = new BoundField();
              column.DataField = "Title";
              column.HeaderText = GetLocalResourceObject("SR_Title").ToString();
              column.ItemStyle.Font.Bold = true;
              gvMenuItems.Columns.Add(column);

              column = new BoundField();
              column.DataField = "EnabledString";
              column.HeaderText = GetLocalResourceObject("SR_Enabled").ToString();
              column.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
              gvMenuItems.Columns.Add(column);

              column = new BoundField();
              column.DataField = "Type";
              column.HeaderText = GetLocalResourceObject("SR_Type").ToString();
              gvMenuItems.Columns.Add(column);

              column = new BoundField();
              column.DataField = "MenuItemAbstract";
              column.HeaderText = GetLocalResourceObject("SR_Details").ToString();
              gvMenuItems.Columns.Add(column);

              // RowCommand casts DataKeys[rowIndex].Value to Guid, so this key must stay the Guid
              // Id.
              gvMenuItems.DataKeyNames = new string [] {"Id"};
          }

          // bind
          gvMenuItems.DataSource = this.MenuItems;
          gvMenuItems.DataBind(this.MenuItems.Count);
      }

      protected void gvMenuItems_RowDataBound(object sender, GridViewRowEventArgs e)
      {
          // if this isn't a data row, we don't care
          if (e.Row.RowType != DataControlRowType.DataRow)
          {
              return;
          }

          // get the various controls
          ImageButton ibDetails = e.Row.FindControl("uxDetails") as ImageButton;
          ImageButton ibDelete = e.Row.FindControl("uxDelete") as ImageButton;

          // set the command argument for each to the row index
          ibDetails.CommandArgument = e.Row.RowIndex.ToString();
          // RowIndex counts rows on the current page only, as DataKeys does, so the third row on
          // any page carries 2 and maps to that page's third key.
          ibDelete.CommandArgument = e.Row.RowIndex.ToString();
      }

      protected void gvMenuItems_RowCommand(object sender, GridViewCommandEventArgs e)
      {
          int itemIndex = 0;
          UrlParams jumpParms;
          Guid id = Guid.Empty;

          // Names are compared in lower case, so Delete or DELETE also match; any other command
          // does nothing.
          switch (e.CommandName.ToLowerInvariant())
          {
              case "delete":
                  if (!int.TryParse(e.CommandArgument.ToString(), out itemIndex))
                  {
                      break;
                  }

                  id = (Guid)(gvMenuItems.DataKeys[itemIndex].Value);

                  jumpParms = new UrlParams("~/Classic/Admin/AdminDeleteCustomMenuItem.aspx");
                  // Format N writes the Guid as 32 hex digits with no hyphens, which the target
                  // page parses with new Guid.
                  jumpParms["id"] = id.ToString("N");
                  Response.Redirect(jumpParms.Url);
                  break;

              case "details":
                  if (!int.TryParse(e.CommandArgument.ToString(), out itemIndex))
                  {
                      break;
                  }

                  id = (Guid)(gvMenuItems.DataKeys[itemIndex].Value);

                  jumpParms = new UrlParams("~/Classic/Admin/AdminCustomMenuItemDetails.aspx");
                  jumpParms["id"] = id.ToString("N");
                  Response.Redirect(jumpParms.Url);
                  break;
          }
      }

      /// <summary>
      /// The index goes to session before BindData because BindData takes the page from session,
      /// not from e.
      /// </summary>
      protected void gvMenuItems_PageIndexChanging(object sender, GridViewPageEventArgs e)
      {
          // save the page to the session
          Session.Add(AdminCustomMenuItems.sessionMenuItemsPageNo, e.NewPageIndex);

          // now bind
          BindData();
      }

      protected void ibAddMenuItem_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
      {
          // redirect the user to the menu item details page
          Response.Redirect("~/Classic/Admin/AdminCustomMenuItemDetails.aspx");
      }
      #endregion 

      #region back button event

      /// <summary>
      /// RemoveSessionParms is empty on this page, so the back button only redirects to the admin
      /// main menu.
      /// </summary>
      protected void ibBack_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
      {
          this.RemoveSessionParms();
          Response.Redirect("~/Classic/Admin/AdminMainMenu.aspx");
      }

      #endregion

      #endregion

      #endregion

      #region public methods

      public override void RemoveSessionParms()
      {
      }

      #endregion
  }
}
