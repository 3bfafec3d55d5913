/*
 * Lists non-line-item global fields in a paged grid with name, type, required flag, format and a
 * format example, and redirects to the details or delete page for a row. Each call to BindData
 * reloads the fields and fills each field's Example text from its data type and format, then binds
 * the grid. During row binding each field is loaded again by its key. Its modify and remove
 * buttons are hidden when it has integration settings or is a line item, with a tooltip giving the
 * reason. The Required column is found by its localized header text, which OnLoad sets before any
 * binding.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Infragistics.WebUI.WebDataInput;

using Dravobex.ASPNET.Controls;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.NetExt;

using EntitySpaces.Core;


namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
	public partial class AdminGlobalFields : Dravobex.ContentCentral.WebUI.Admin.AdminBasePage
	{
		#region Fields
		/// <summary>
		/// Cell positions of the details and delete buttons within a row, used when hiding them.
		/// </summary>
		private const int colDetailsIndex = 0;
		private const int colDeleteIndex = 1;
        private DocTypeFieldCollection GlobalFields = new DocTypeFieldCollection();
		/// <summary>
		/// Holds the localized Required header, used both as the column header and to find that
		/// column while rows bind.
		/// </summary>
		private string _headerRequired = "";
        private const string sessionGlobalFieldsPageNo = "sessionGlobalFieldsPageNo";
		#endregion

		#region UI Events

		protected override void OnInit(EventArgs e)
		{
			PagePermissionType = AdminPermission.PermissionType.GlobalFields;
			base.OnInit(e);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			_headerRequired = GetLocalResourceObject("SR_Required").ToString();
            
			if (!IsPostBack)
			{
				BindData();
			}
		}

		private void BuildFields()
		{
			GlobalFields.LoadGlobalFields( DocTypeFieldLineItemType.NonLineItem);

			for (int i = 0; i < GlobalFields.Count; i++)
			{
				string sDTFMask = "";
				DocTypeField globalField = GlobalFields[i];

				// A data type other than Numeric or Date falls through default into the Text case.
				switch (globalField.DataTypeEnum)
				{
					case DocTypeFieldDataType.Numeric:
						sDTFMask = DocTypeField.NumericFormatExample( globalField );
						break;

					case DocTypeFieldDataType.Date:
						sDTFMask = DocTypeField.DateFormatExample( globalField.Format );
						break;

					default:
					case DocTypeFieldDataType.Text:
						// A custom mask shows the localized custom text instead of a generated
						// example.
						if (globalField.UseCustomMask.Value)
						{
							sDTFMask = GetLocalResourceObject("SR_Custom").ToString();
						}
						else
						{
							sDTFMask = DocTypeField.TextFormatExample( globalField.Format );
						}
						break;
				}

				globalField.Example = sDTFMask;
			}
		}

		private void BindData()
		{
			BuildFields();

            // The session page and the row count go through SetPageFromSession, and the result is
            // stored back for the next bind.
            Session.Add(sessionGlobalFieldsPageNo, uxFieldGrid.SetPageFromSession(Session[sessionGlobalFieldsPageNo], GlobalFields.Count));

            // Columns are appended only while DataKeyNames lacks the string form of the Id column.
            // Setting DataKeyNames at the end of the block gives RowCommand its row-index-to-Guid
            // lookup.
            if (Array.IndexOf(uxFieldGrid.DataKeyNames, GlobalFields.Query.Id.ToString()) == -1)
			{
				BoundField field = new BoundField();
				field.DataField = "Id";
				field.Visible = false;
				uxFieldGrid.Columns.Add(field);

				field = new BoundField();
				field.DataField = "Name";
				field.HeaderText = GetLocalResourceObject("SR_Name").ToString();
				field.SortExpression = field.DataField;
				field.ItemStyle.Font.Bold = true;
				uxFieldGrid.Columns.Add(field);

				field = new BoundField();
				field.DataField = "DataType";
				field.HeaderText = GetLocalResourceObject("SR_Type").ToString();
				field.SortExpression = field.DataField;
				uxFieldGrid.Columns.Add(field);

				field = new BoundField();
				field.DataField = "RequiredEntry";
				field.HeaderText = _headerRequired;
				field.SortExpression = field.DataField;
				uxFieldGrid.Columns.Add(field);

				field = new BoundField();
				field.DataField = "Format";
				field.HeaderText = GetLocalResourceObject("SR_Format").ToString();
				field.SortExpression = field.DataField;
				uxFieldGrid.Columns.Add(field);

				field = new BoundField();
				field.DataField = "Example";
				field.HeaderText = GetLocalResourceObject("SR_Example").ToString();
				field.SortExpression = field.DataField;
				uxFieldGrid.Columns.Add(field);

				uxFieldGrid.DataKeyNames = new string[] { "Id" };
			}

			uxFieldGrid.DataSource = GlobalFields;
			uxFieldGrid.DataBind(GlobalFields.Count);
		}

		protected void uxFieldGrid_RowDataBound(object sender, GridViewRowEventArgs e)
		{
			if (e.Row.RowType != DataControlRowType.DataRow)
			{
				return;
			}

            // This runs before the buttons get their arguments, so hidden buttons still receive
            // them.
            DisableModificationOfModernOnlyFields(e);

			ImageButton imageButton = e.Row.FindControl("uxDetails") as ImageButton;
			imageButton.CommandArgument = e.Row.RowIndex.ToString();
			imageButton = e.Row.FindControl("uxDelete") as ImageButton;
			imageButton.CommandArgument = e.Row.RowIndex.ToString();

			int requiredColIndex = uxFieldGrid.GetColumnIndexByHeaderText( _headerRequired );

			// Only the text of true, "True", shows Yes; any other cell text, including empty,
			// shows No.
			if (e.Row.Cells[requiredColIndex].Text == true.ToString())
			{
				e.Row.Cells[requiredColIndex].Text = GetLocalResourceObject("SR_Yes").ToString();
			}
			else
			{
				e.Row.Cells[requiredColIndex].Text = GetLocalResourceObject("SR_No").ToString();
			}
		}

		protected void uxFieldGrid_RowCommand(object sender, GridViewCommandEventArgs e)
		{
			int index = 0;

			// Both commands carry the row index set in RowDataBound, so it is parsed once before
			// the switch, and a non-number ends the handler.
			if (!int.TryParse(e.CommandArgument.ToString(), out index))
			{
				return;
			}

			UrlParams url;
			Guid id = (Guid)uxFieldGrid.DataKeys[index].Value;
			DocTypeField del = (DocTypeField)uxFieldGrid.Rows[index].DataItem;

			switch (e.CommandName.ToLowerInvariant())
			{
				case "delete":
					url = new UrlParams("~/Classic/Admin/AdminDeleteGlobalField.aspx");
					url["id"] = id.ToString("N");
					Response.Redirect(url.Url);
					break;
				case "details":
                    url = new UrlParams("~/Classic/Admin/AdminGlobalFieldDetails.aspx");
					url["id"] = id.ToString("N");
					Response.Redirect(url.Url);
					break;
			}
		}

		protected void uxFieldGrid_PageIndexChanging(object sender, GridViewPageEventArgs e)
		{
			// The new page is stored before rebinding so SetPageFromSession uses it.
			Session.Add(sessionGlobalFieldsPageNo, e.NewPageIndex);

			BindData();
		}

		protected void uxAddGlobalField_Click(object sender, ButtonEventArgs e)
		{
			Response.Redirect("~/Classic/Admin/AdminGlobalFieldDetails.aspx");
		}

		protected void uxBack_Click(object sender, ButtonEventArgs e)
		{
			RemoveSessionParms();
			Response.Redirect("~/Classic/Admin/AdminMainMenu.aspx");
		}
		#endregion

		public override void RemoveSessionParms()
		{
		}

        private void DisableModificationOfModernOnlyFields(GridViewRowEventArgs e)
        {
            Guid id = (Guid)uxFieldGrid.DataKeys[e.Row.RowIndex].Value;
            DocTypeField dtf = new DocTypeField();

            // A row whose field no longer loads keeps its buttons.
            if (!dtf.LoadByPrimaryKey(id))
            {
                return;
            }

            // A field counts as integration-related only when both IntegrationDataSource and
            // IntegrationDataSourceType are set.
            bool isModernGlobalField = (dtf.IntegrationDataSource != null && dtf.IntegrationDataSourceType != null);
            bool isLineItemField = dtf.IsLineItem.Value;

            if (isModernGlobalField || isLineItemField)
            {
                // When a field is both integration-related and a line item, the integration
                // tooltip is the one shown.
                string toolTip = isModernGlobalField ? GetLocalResourceObject("SR_IntegrationRelated").ToString() : GetLocalResourceObject("SR_CannotModifyLineItemFieldInClassic").ToString();
                TableCell modifyCell = e.Row.Cells[colDetailsIndex];
                TableCell removeCell = e.Row.Cells[colDeleteIndex];
                
                Control modifyImageButton = modifyCell.FindControl("uxDetails");
                Control removeImageButton = removeCell.FindControl("uxDelete");

                modifyCell.ToolTip = toolTip;
                removeCell.ToolTip = toolTip;

                // Each button is hidden only if it was found in its cell; the tooltip is set
                // either way.
                if (modifyImageButton != null)
                {
                    modifyImageButton.Visible = false;
                }

                if (removeImageButton != null)
                {
                    removeImageButton.Visible = false;
                }
            }
        }
    }
}
