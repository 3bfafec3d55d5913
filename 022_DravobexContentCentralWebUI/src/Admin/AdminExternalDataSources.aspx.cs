/*
 * Lists ODBC external data sources in a paged grid whose columns are built in code, and lets an
 * operator open, delete or test each one. On the first request the collection is filled and bound.
 * The row-bound handler stamps each row's edit and delete buttons with the row index, and the
 * row-command handler parses that index back to read the source's Guid from DataKeys. Details and
 * delete redirect with that Guid, while test reloads the sources, tries a connection to the chosen
 * one, writes the outcome into its TestResult and rebinds. The current page number is kept in
 * session so rebinds return to the same page.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using EntitySpaces.Core;

using Infragistics.WebUI.WebDataInput;

using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.AdminPermission;
using Dravobex.ContentCentral.WebUI.Controls;

using Dravobex.NetExt;
using Dravobex.NetExt.Data.Odbc;

namespace Dravobex.ContentCentral.WebUI.Admin
{
   /// <summary>
   /// Summary description for AdminExternalDatasources.
   /// </summary>
   public partial class AdminExternalDataSources : AdminBasePage
   {
      #region Private Members

      /// <summary>
      /// Session key under which the grid's current page index is kept between requests.
      /// </summary>
      private   const string              sessionExternalDataSourcesPageNo   = "sessionExternalDataSourcesPageNo";
      /// <summary>
      /// Starts empty on every request; BuildDataSources refills it through LoadAllOdbc.
      /// </summary>
      private   ExternalDataSourceCollection ExternalDataSources = new ExternalDataSourceCollection();

      #endregion  // End Private Members

      #region Overrides

      protected override void OnInit(EventArgs e)
      {
         // Set before base.OnInit runs so the value is in place for anything the base page does
         // there.
         this.PagePermissionType = PermissionType.ExternalDataSources;
         base.OnInit(e);
      }

      protected override void OnLoad(EventArgs e)
      {
         base.OnLoad(e);

         // Binding happens here only on the first request; the test and paging handlers rebind on
         // their own.
         if (!this.IsPostBack)
         {
            this.BuildDataSources();
            this.BindData();
         }
      }

      #endregion  // End Overrides

      #region Methods

      private void BuildDataSources()
      {
         // A new collection replaces the old one, so a repeated call starts from a fresh set.
         ExternalDataSources = new ExternalDataSourceCollection();
         ExternalDataSources.LoadAllOdbc();
      }

      private void BindData()
      {
         // Maintain Paging to allow operators to delete, add, and edit data sources multiple times
         // without having to move off of the current page.
         this.Session.Add(sessionExternalDataSourcesPageNo, uxDataSourceGrid.SetPageFromSession(this.Session[sessionExternalDataSourcesPageNo], ExternalDataSources.Count));

         // Columns are added only while DataKeyNames lacks the string form of the query's Id
         // column; the block ends by setting DataKeyNames to "Id", and that key is what a later
         // bind finds when the names match, so columns are not added twice.
         if (Array.IndexOf(this.uxDataSourceGrid.DataKeyNames, this.ExternalDataSources.Query.Id.ToString()) == -1)
         {
            // dynamically add new columns based on the datatable

            BoundField bf;

            bf = new BoundField();
            bf.DataField = "Id";
            bf.Visible = false;
            uxDataSourceGrid.Columns.Add(bf);

            bf = new BoundField();
            bf.DataField = "Name";
            bf.HeaderText = GetLocalResourceObject("SR_Name").ToString();
            bf.SortExpression = bf.DataField;
            bf.ItemStyle.Font.Bold = true;
            uxDataSourceGrid.Columns.Add(bf);

            bf = new BoundField();
            bf.DataField = "Description";
            bf.HeaderText = GetLocalResourceObject("SR_Description").ToString();
            bf.SortExpression = bf.DataField;
            uxDataSourceGrid.Columns.Add(bf);

            // A ButtonField sets its own command argument to the row index, so Test arrives in the
            // same form as the template buttons' arguments.
            ButtonField bfTest = new ButtonField();
            bfTest.ButtonType = ButtonType.Button;
            bfTest.CommandName = "Test";
            bfTest.Text = GetLocalResourceObject("SR_TestButton").ToString();
            uxDataSourceGrid.Columns.Add(bfTest);

            bf = new BoundField();
            // Empty until the Test command fills it for one source with either the product text or
            // the error message.
            bf.DataField = "TestResult";
            bf.HeaderText = GetLocalResourceObject("SR_TestResult").ToString();
            bf.SortExpression = bf.DataField;
            bf.ItemStyle.Font.Bold = true;
            uxDataSourceGrid.Columns.Add(bf);

            // RowCommand reads this key back as a Guid.
            uxDataSourceGrid.DataKeyNames = new string[] { "Id" };
         }

         this.uxDataSourceGrid.DataSource = this.ExternalDataSources;
         this.uxDataSourceGrid.DataBind(ExternalDataSources.Count);
      }

      protected void uxDataSourceGrid_RowDataBound(object sender, GridViewRowEventArgs e)
      {
         // Header, footer and pager rows carry no item buttons.
         if (e.Row.RowType != DataControlRowType.DataRow)
            return;

         ImageButton imgEdit = e.Row.FindControl("uxDetails") as ImageButton;
         // RowIndex counts within the page shown, matching the DataKeys collection the command
         // handler reads.
         imgEdit.CommandArgument = e.Row.RowIndex.ToString();
         ImageButton imgDelete = e.Row.FindControl("uxDelete") as ImageButton;
         imgDelete.CommandArgument = e.Row.RowIndex.ToString();
      }

      protected void uxDataSourceGrid_RowCommand(object sender, GridViewCommandEventArgs e)
      {
         int index = 0;
         UrlParams urlParams;
         Guid dataSourceId = Guid.Empty;
         ExternalDataSource ds;
         Dravobex.NetExt.Data.Odbc.OdbcDataSource myDataSource;

         // Compared in lower case, so "Delete", "Details" and "Test" match whatever case they were
         // given in.
         switch (e.CommandName.ToLowerInvariant())
         {
            case "delete":
               // A non-numeric argument ends the command with no action.
               if (!int.TryParse(e.CommandArgument.ToString(), out index))
                  return;
               dataSourceId = (Guid)uxDataSourceGrid.DataKeys[index].Value;

               urlParams = new UrlParams("~/Admin/AdminDeleteExternalDataSource.aspx");
               // "N" format writes the Guid as 32 hex digits without hyphens.
               urlParams["id"] = dataSourceId.ToString("N");
               Response.Redirect(urlParams.Url);
               break;


            case "details":
               if (!int.TryParse(e.CommandArgument.ToString(), out index))
                  return;
               dataSourceId = (Guid)uxDataSourceGrid.DataKeys[index].Value;

               urlParams = new UrlParams("~/Admin/AdminExternalDataSourceDetails.aspx");
               urlParams["id"] = dataSourceId.ToString("N");
               Response.Redirect(urlParams.Url);
               break;

            case "test":

               if (!int.TryParse(e.CommandArgument.ToString(), out index))
                  return;
               dataSourceId = (Guid)uxDataSourceGrid.DataKeys[index].Value;

               // Reloaded because a postback starts with an empty collection; the DSN and
               // credentials come from the freshly loaded entity.
               BuildDataSources();
               ds = ExternalDataSources.FindByPrimaryKey(dataSourceId);
               myDataSource = new Dravobex.NetExt.Data.Odbc.OdbcDataSource(ds.OdbcDsn, ds.OdbcUsername, ds.OdbcPassword, ds.UseBracketedConnectionString.Value);
               try
               {
                  // Any exception from the connection test is caught by the outer catch and its
                  // message becomes the TestResult.
                  myDataSource.TestConnection();

                  string productString = string.Empty;

                  // Name and version lookups have their own catch: the connection already worked,
                  // so a failure here only falls back to the plain success text.
                  try
                  {
                     String productName = OdbcDataSourceCommand.GetDataSourceProductName(myDataSource);
                     String productVersion = OdbcDataSourceCommand.GetDataSourceProductVersion(myDataSource);
                     productString = string.Format(GetLocalResourceObject("SR_ProductStringFormat").ToString(), productName, productVersion);
                  }
                  catch
                  {
                     productString = GetLocalResourceObject("SR_TestSucceeded").ToString();
                  }

                  ds.TestResult = productString;
               }
               catch (Exception ex)
               {
                  ds.TestResult = ex.Message;
               }

               // Rebinding shows the new TestResult; nothing is saved here, so a later reload no
               // longer holds it.
               BindData();
               break;
         }
      }

      protected void uxDataSourceGrid_PageIndexChanging(object sender, GridViewPageEventArgs e)
      {
         // Stored before BindData, which reads the page back from session through
         // SetPageFromSession.
         Session.Add(sessionExternalDataSourcesPageNo, e.NewPageIndex);
         this.BindData();
      }

      protected void uxAddDataSource_Click(object sender, ButtonEventArgs e)
      {
         Response.Redirect("~/Admin/AdminExternalDataSourceDetails.aspx");
      }
      
      protected void uxBack_Click(object sender, ButtonEventArgs e)
      {
         RemoveSessionParms();
         Response.Redirect("~/Admin/AdminMainMenu.aspx");
      }

      /// <summary>
      /// Holds no session entries to clear; uxBack still calls it before leaving.
      /// </summary>
      public override void RemoveSessionParms()
      {
      }

      #endregion  // End Methods
   }
}
