/*
 * Lists global, non-line-item document-type fields in a paged grid whose columns are built in
 * code, with a computed example of each field's format. Each bind reloads the fields, fills their
 * Example values, restores the page number from session and binds. The row-bound handler stamps
 * the edit and delete buttons with the row index and turns the Required column into localized yes
 * or no text. Row commands turn that index into the field's Guid and redirect to the details or
 * delete page.
 */
using System;
using System.Data;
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

namespace Dravobex.ContentCentral.WebUI.Admin
{
   /// <summary>
   /// Summary description for AdminGlobalFields.
   /// </summary>
   public partial class AdminGlobalFields : AdminBasePage
   {
      #region Private Members

      private   const string                 sessionGlobalFieldsPageNo   = "sessionGlobalFieldsPageNo";
      private   DocTypeFieldCollection       GlobalFields       = new DocTypeFieldCollection();
      /// <summary>
      /// Filled in OnLoad; serves as the Required column's header and as the text RowDataBound uses
      /// to find that column.
      /// </summary>
      private   string _headerRequired = "";

      #endregion  // End Private Members

      #region Overrides

      protected override void OnInit(EventArgs e)
      {
         this.PagePermissionType = PermissionType.GlobalFields;
         base.OnInit(e);
      }

      protected override void OnLoad(EventArgs e)
      {
         base.OnLoad(e);

         // Read on every request, postbacks included, because RowDataBound needs it whenever the
         // grid is bound.
         this._headerRequired = GetLocalResourceObject("SR_Required").ToString();

         if (!this.IsPostBack)
         {
            this.BindData();
         }
      }

      #endregion  // End Overrides

      #region Methods

      private void BuildFields()
      {
         GlobalFields.LoadGlobalFields(DocTypeFieldLineItemType.NonLineItem);
         // Example is stored on each entity so the grid can bind it like any other column.
         for (int i = 0; i < GlobalFields.Count; i++)
         {
            DocTypeField dtField = GlobalFields[i];
            string example = "";
            switch (dtField.DataTypeEnum)
            {
               // Numeric examples take the whole field, while date and text examples take only its
               // Format.
               case DocTypeFieldDataType.Numeric:
                  example = DocTypeField.NumericFormatExample(dtField);
                  break;
               case DocTypeFieldDataType.Date:
                  example = DocTypeField.DateFormatExample(dtField.Format);
                  break;
               default:
                  // A custom mask replaces the text example with a localized label.
                  if (dtField.UseCustomMask.Value)
                     example = GetLocalResourceObject("SR_Custom").ToString();
                  else
                     example = DocTypeField.TextFormatExample(dtField.Format);
                  break;
            }
            dtField.Example = example;
         }
      }

      private void BindData()
      {
         // Fields are reloaded on every bind, paging included, so edits made elsewhere appear.
         this.BuildFields();

         // Maintain Paging to allow operators to delete, add, and edit fields multiple times
         // without having to move off of the current page.
         this.Session.Add(sessionGlobalFieldsPageNo, uxFieldGrid.SetPageFromSession(this.Session[sessionGlobalFieldsPageNo], GlobalFields.Count));

         // Columns are added only while DataKeyNames lacks the string form of the query's Id
         // column; setting DataKeyNames to "Id" at the end is what a later bind finds when the
         // names match, so columns are not duplicated.
         if (Array.IndexOf(this.uxFieldGrid.DataKeyNames, this.GlobalFields.Query.Id.ToString()) == -1)
         {
            // dynamically add new columns based on the datatable

            BoundField bf;

            bf = new BoundField();
            bf.DataField = "Id";
            bf.Visible = false;
            uxFieldGrid.Columns.Add(bf);

            bf = new BoundField();
            bf.DataField = "Name";
            bf.HeaderText = GetLocalResourceObject("SR_Name").ToString();
            bf.SortExpression = bf.DataField;
            bf.ItemStyle.Font.Bold = true;
            uxFieldGrid.Columns.Add(bf);

            bf = new BoundField();
            bf.DataField = "DataType";
            bf.HeaderText = GetLocalResourceObject("SR_Type").ToString();
            bf.SortExpression = bf.DataField;
            uxFieldGrid.Columns.Add(bf);

            bf = new BoundField();
            bf.DataField = "RequiredEntry";
            // Must equal _headerRequired exactly, because GetColumnIndexByHeaderText looks the
            // column up by this text.
            bf.HeaderText = this._headerRequired;
            bf.SortExpression = bf.DataField;
            uxFieldGrid.Columns.Add(bf);

            bf = new BoundField();
            bf.DataField = "Format";
            bf.HeaderText = GetLocalResourceObject("SR_Format").ToString();
            bf.SortExpression = bf.DataField;
            uxFieldGrid.Columns.Add(bf);

            bf = new BoundField();
            bf.DataField = "Example";
            bf.HeaderText = GetLocalResourceObject("SR_Example").ToString();
            bf.SortExpression = bf.DataField;
            uxFieldGrid.Columns.Add(bf);
            
            this.uxFieldGrid.DataKeyNames = new string[] { "Id" };
         }

         this.uxFieldGrid.DataSource = this.GlobalFields;
         this.uxFieldGrid.DataBind(GlobalFields.Count);
      }

      protected void uxFieldGrid_RowDataBound(object sender, GridViewRowEventArgs e)
      {
         if (e.Row.RowType != DataControlRowType.DataRow)
            return;

         ImageButton imgEdit = e.Row.FindControl("uxDetails") as ImageButton;
         imgEdit.CommandArgument = e.Row.RowIndex.ToString();
         ImageButton imgDelete = e.Row.FindControl("uxDelete") as ImageButton;
         imgDelete.CommandArgument = e.Row.RowIndex.ToString();

         // Finding the column by header keeps this working if the column order changes.
         int index = this.uxFieldGrid.GetColumnIndexByHeaderText(this._headerRequired);
         // A boolean bound field renders as "True" or "False"; any other text, empty included,
         // shows No.
         if (e.Row.Cells[index].Text == true.ToString())
            e.Row.Cells[index].Text = GetLocalResourceObject("SR_Yes").ToString();
         else
            e.Row.Cells[index].Text = GetLocalResourceObject("SR_No").ToString();
      }

      protected void uxFieldGrid_RowCommand(object sender, GridViewCommandEventArgs e)
      {
         int index = 0;
         // Parsed once before the switch, since both commands need the row's key.
         if (!int.TryParse(e.CommandArgument.ToString(), out index))
            return;

         UrlParams urlParams;
         Guid id = (Guid)uxFieldGrid.DataKeys[index].Value;
         DocTypeField docTypeField = (DocTypeField)uxFieldGrid.Rows[index].DataItem;

         switch (e.CommandName.ToLowerInvariant())
         {
            case "delete":
               urlParams = new UrlParams("~/Admin/AdminDeleteGlobalField.aspx");
               urlParams["id"] = id.ToString("N");
               Response.Redirect(urlParams.Url);
               break;

            case "details":
               urlParams = new UrlParams("~/Admin/AdminGlobalFieldDetails.aspx");
               urlParams["id"] = id.ToString("N");
               Response.Redirect(urlParams.Url);
               break;
         }
      }

      protected void uxFieldGrid_PageIndexChanging(object sender, GridViewPageEventArgs e)
      {
         // Stored before BindData, which reads the page back from session.
         Session.Add(sessionGlobalFieldsPageNo, e.NewPageIndex);
         this.BindData();
      }

      protected void uxAddGlobalField_Click(object sender, ButtonEventArgs e)
      {
         Response.Redirect("~/Admin/AdminGlobalFieldDetails.aspx");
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
