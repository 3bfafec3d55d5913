/*
 * Shows the template-capture fields of one document type in a paged grid and lets an admin reorder
 * them in a list box, then saves the order back to the fields. OnInit sends the user back to the
 * doc type list when no doc type id is being edited. On first load, OnLoad fills the header labels
 * and the order list and binds the grid. Later postbacks rebind through BindData, which builds the
 * data source, adds grid columns on its first pass and binds. Every way out to the details, delete
 * and add pages first writes the current list order through SaveTemplateFieldsOrder, while Cancel
 * leaves without saving.
 */
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.NetExt;
using Dravobex.ContentCentral.WebUI.Classic.Admin;
using EntitySpaces.Core;
using Infragistics.WebUI.WebDataInput;
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
	public partial class AdminDocTypeFields : Dravobex.ContentCentral.WebUI.Admin.DocTypeAdminForAnyCatalogBasePage
	{
		
		  #region Control Events 

		/// <summary>
		/// Chooses between all fields (true) and template fields only (false). The value is kept
		/// across postbacks under viewAllFieldsKey_bool in ViewState.
		/// </summary>
		private bool viewAllFields = false;

		private const string sessionDocTypeFieldPageNo = "sessionDocTypeFieldPageNo";

		private DocTypeFieldCollection FieldDataSource = new DocTypeFieldCollection();

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
            
            //must have a edit doc type id, else return to docTypes
            if (_editDocTypeId == Guid.Empty)
            {
                // Response.Redirect(string) ends the response, so the page never loads with an
                // empty doc type id.
                RemoveSessionParms();
				Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");
            }
		}
        
        public override void RemoveSessionParms()
        {
            // nothing to remove yet
        }

        // ViewState
        private string viewAllFieldsKey_bool = "viewAllFieldsKey_bool";
        
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (this.ViewState[viewAllFieldsKey_bool] != null)
            {
                // OnLoad runs before the postback click handlers, so lbViewAllFields_Click toggles
                // the value restored here and not the default false.
                viewAllFields = (bool)this.ViewState[viewAllFieldsKey_bool];
            }

            if (!IsPostBack)
            {
				// Load the doc type
				DocType obj = new DocType();
				obj.LoadByPrimaryKey(_editDocTypeId);

                //load up the labels
                labelCatalogName.Text = obj.UpToCatalogByCatalogId.Name;
                if (!string.IsNullOrEmpty(obj.UpToCatalogByCatalogId.Description))
                {
                    labelCatalogDescription.Text = obj.UpToCatalogByCatalogId.Description;
                }
                else
                {
                    trCatalogDescription.Visible = false;
                }
                
                labelDocType.Text = obj.Name;
                if (!string.IsNullOrEmpty(obj.Description))
                {
                    labelDocTypeDescription.Text = obj.Description;
                }
                else
                {
                    trDocTypeDescription.Visible = false;
                }

				// template field ordering
				DocTypeFieldCollection colFields = new DocTypeFieldCollection();
                divTemplateFieldsOrder.Visible = false;
                divTemplateFieldsOrderMovers.Visible = false;
				// The order list is filled with field names only, and SaveTemplateFieldsOrder
				// later maps each name back to its field. The movers stay hidden unless there are
				// at least two fields, since a single field has nothing to reorder.
				if (colFields.LoadCaptureFieldsInOrder(_editDocTypeId))
				{
					foreach (DocTypeField objField in colFields)
					{
						lbTemplateFields.Items.Add(objField.Name);
					}
					if (colFields.Count > 1)
					{
                        divTemplateFieldsOrder.Visible = true;
                        divTemplateFieldsOrderMovers.Visible = true;
					}
				}

                // bind datagrid
                BindData();
            }
        }
		#endregion
                
		#region Datagrid Events

		void BuildFields()
		{
            // Loads every field of the doc type, then narrows it to rows whose TemplateField is
            // true unless viewAllFields is set.
            FieldDataSource.LoadByDocTypeIdAndFieldType(_editDocTypeId,
                                                        DocTypeFieldType.All,
                                                        DocTypeFieldLineItemType.Both);
            if (!viewAllFields)
            {
                FieldDataSource.Filter = string.Format("{0} = {1}",
                    SQLHelper.DataViewExpression.EscapeColumnName("TemplateField"),
                    SQLHelper.DataViewExpression.EscapeBoolValue(true));
            }
			foreach (DocTypeField field in FieldDataSource)
			{
                string example = "";
                // Text and any data type without its own case share the default branch. That
                // branch reads UseCustomMask.Value, so the flag must have a value.
                switch (field.DataTypeEnum)
                {
					case DocTypeFieldDataType.Numeric:
                        example = DocTypeField.NumericFormatExample(field);
                        break;

                    case DocTypeFieldDataType.Date:
                        example = DocTypeField.DateFormatExample(field.Format);
                        break;

					case DocTypeFieldDataType.Text:
                    default:
                        if (field.UseCustomMask.Value)
                        {
							example = GetLocalResourceObject("SR_Custom").ToString();
                        }
                        else
                        {
							example = DocTypeField.TextFormatExample(field.Format);
                        }
                        break;
                }

                // Fills the Example property, which the grid's "Example" column binds to.
                field.Example = example;
			}
		}

		void BindData()
		{
            BuildFields();
            
            // page setup
			Session.Add(sessionDocTypeFieldPageNo, dgFields.SetPageFromSession(Session[sessionDocTypeFieldPageNo],
                FieldDataSource.Count));

			// Create the fixed columns
			if (colFormatIndex == -1)
			{
				// details
				colDetailsIndex = 0;

				// delete
				colDeleteIndex = 1;
                
                        // id
                BoundColumn col = new BoundColumn();
                // Hidden, but it holds the Id; DataKeyField below also feeds dgFields.DataKeys,
                // which the command and row handlers use to find the field.
                col.DataField = DocTypeField.ColumnNames.Id;
                col.Visible = false;
                dgFields.Columns.Add(col);

				// Name
				col = new BoundColumn();
				col.DataField = DocTypeField.ColumnNames.Name;
				col.HeaderText = GetLocalResourceObject("SR_Name").ToString();
				col.SortExpression = col.DataField;
				col.ItemStyle.Font.Bold = true;
				dgFields.Columns.Add(col);

				// DataType
                col = new BoundColumn();
                col.DataField = DocTypeField.ColumnNames.DataType;
				col.HeaderText = GetLocalResourceObject("SR_Type").ToString();
				col.SortExpression = col.DataField;
				dgFields.Columns.Add(col);

				// Required
                col = new BoundColumn();
                col.DataField = DocTypeField.ColumnNames.RequiredEntry;
				col.HeaderText = GetLocalResourceObject("SR_Required").ToString();
				col.SortExpression = col.DataField;
				dgFields.Columns.Add(col);

				// grab the id for required for converting for display
				colRequiredIndex = dgFields.Columns.IndexOf(col);

				// Format
                col = new BoundColumn();
                col.DataField = DocTypeField.ColumnNames.Format;
				col.HeaderText = GetLocalResourceObject("SR_Format").ToString();
				col.SortExpression = col.DataField;
				dgFields.Columns.Add(col);

				// grab the id for format
				colFormatIndex = dgFields.Columns.IndexOf(col);

                col = new BoundColumn();
                col.DataField = "Example";
				col.HeaderText = GetLocalResourceObject("SR_Example").ToString();
				col.SortExpression = col.DataField;
				dgFields.Columns.Add(col);
				
                        dgFields.DataKeyField = DocTypeField.ColumnNames.Id;
            }

			// Data bind the grid
            dgFields.DataSource = FieldDataSource;
			dgFields.DataBind(FieldDataSource.Count);
		}

		protected void dgFields_ItemCommand(object source, DataGridCommandEventArgs e)
		{
			// Handle the command based on which command was clicked
			string id = "";
			UrlParams urlp = null;
			// Command names other than Details and Delete fall through and nothing happens.
			switch (e.CommandName)
			{
				// Details
				case "Details":
					// The row's Id comes from DataKeys by item index, so the grid must be bound on
					// this request. The list order is saved before the redirect so reorderings are
					// not lost.
					id = dgFields.DataKeys[e.Item.ItemIndex].ToString();
                    SaveTemplateFieldsOrder();
					urlp = new UrlParams("~/Classic/Admin/Catalogs/AdminDocTypeFieldDetails.aspx");
					urlp["id"] = id;
					Response.Redirect(urlp.Url);
					break;

				// Delete
				case "Delete":
					id = dgFields.DataKeys[e.Item.ItemIndex].ToString();
                    SaveTemplateFieldsOrder();
					urlp = new UrlParams("~/Classic/Admin/Catalogs/AdminDeleteDocTypeField.aspx");
					urlp["id"] = id;
					Response.Redirect(urlp.Url);
					break;
			}
		}

		#region Advancd Datagridng support
		private int colDetailsIndex = -1;
		private int colDeleteIndex = -1;
		private int colFormatIndex = -1;
		private int colRequiredIndex = -1;

		protected void dgFields_ItemDataBound(Object sender, DataGridItemEventArgs e)
		{
			// Header, footer and pager rows are skipped; only rows that carry data are changed.
			if (e.Item.ItemType == ListItemType.Item ||
				e.Item.ItemType == ListItemType.AlternatingItem ||
				e.Item.ItemType == ListItemType.SelectedItem)
			{
                DisableModificationOfModernOnlyFields(e);

				// encode Format string
				if (colFormatIndex > -1)
				{
					// An empty bound cell renders as "&nbsp;", and encoding it would display the
					// entity as literal text. Every other value is HTML-encoded so format strings
					// containing markup characters show as typed.
					if (e.Item.Cells[colFormatIndex].Text != "&nbsp;")
					{
                        e.Item.Cells[colFormatIndex].Text = this.Page.Server.HtmlEncode(e.Item.Cells[colFormatIndex].Text);
					}

				}

				// convert Required to Yes/No
				if (colRequiredIndex > -1)
				{
					// A bound bool renders as true.ToString(), which is "True". Any other text,
					// including an empty cell, shows as No.
					if (e.Item.Cells[colRequiredIndex].Text == true.ToString())
					{
						e.Item.Cells[colRequiredIndex].Text = GetLocalResourceObject("SR_Yes").ToString();
					}
					else
					{
						e.Item.Cells[colRequiredIndex].Text = GetLocalResourceObject("SR_No").ToString();
					}
				}
			}
        }

        private void DisableModificationOfModernOnlyFields(DataGridItemEventArgs e)
        {
            // On an empty grid there are no data keys to look up.
            if (FieldDataSource.Count == 0)
                return;

            // get the related object
            Guid docTypeFieldId = (Guid)dgFields.DataKeys[e.Item.ItemIndex];
            // Reloads each row's field by its key, so every bound row costs one more load.
            DocTypeField theField = new DocTypeField();
            bool objectExists = theField.LoadByPrimaryKey(docTypeFieldId);
            if (!objectExists)
                return;

            //
            // determine if it is one which can't modify with Classic
            //
            bool isIntegrationFieldBoundToIntegrationDataSource = theField.IntegrationDataSource.HasValue && theField.IntegrationDataSourceType.HasValue;
            bool isLineItemField = theField.IsLineItem.Value;

            // A field is locked here if it is bound to an integration data source (both the source
            // and its type set) or is a line item. IsLineItem.Value needs a value.
            bool disableModification = isIntegrationFieldBoundToIntegrationDataSource || 
                                        isLineItemField;

            //
            // apply it
            //
            if (disableModification)
            {
                // create a title message which describes why they can't wel with it in Classic
                string toolTip;
                // When a field is both, the integration message wins.
                if (isIntegrationFieldBoundToIntegrationDataSource)
                {
                    toolTip = GetLocalResourceObject("SR_IntegrationRelated").ToString();
                }
                else
                {
                    toolTip = GetLocalResourceObject("SR_CannotModifyLineItemFieldInClassic").ToString();
                }
                
                // set the modification buttons to be inactive and have as a 
                // tooltip the reason why
                TableCell cellDetails = e.Item.Cells[colDetailsIndex];
                TableCell cellDelete = e.Item.Cells[colDeleteIndex];

                Control detailsButton = cellDetails.FindControl("ibDetails");
                Control deleteButton = cellDelete.FindControl("ibDelete");

                // apply tooltip to cells
                cellDetails.ToolTip = toolTip;
                cellDelete.ToolTip = toolTip;

                // update buttons
                if (detailsButton != null)
                    detailsButton.Visible = false;
                if (deleteButton != null)
                    deleteButton.Visible = false;
            }
        }

		//This method handles the PageIndexChanged event of the DataGridControl
		protected void dgFields_PageIndexChanged(object sender, DataGridPageChangedEventArgs e)
		{
			// update the page number in the session
			Session.Add(sessionDocTypeFieldPageNo, e.NewPageIndex);

			// rebind the grid
			BindData();
        }
		#endregion
        
		#endregion

		#region Button Events
        protected void lbViewAllFields_Click(object sender, EventArgs e)
        {
            viewAllFields = !viewAllFields;
            // Stored so OnLoad restores it on the next postback. The link text then names the
            // other mode, the one a click would switch to.
            this.ViewState[viewAllFieldsKey_bool] = viewAllFields;

            // update
            lbViewAllFields.Text = viewAllFields ? GetLocalResourceObject("SR_ViewCaptureFields").ToString() :
                                                   GetLocalResourceObject("SR_ViewAllFields").ToString();

            // update the grid
            BindData();
        }

		protected void ibAddField_Click(object sender, ButtonEventArgs e)
		{
            SaveTemplateFieldsOrder();
			// No id is passed, so the details page gets no field to load.
			Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeFieldDetails.aspx");
		}

		protected void ibUp_Click(object sender, ImageClickEventArgs e)
		{
            // get the updated items    
            BindData();

			// move the item up
			int index = lbTemplateFields.SelectedIndex;
			// -1 means nothing is selected, and 0 is already at the top. For example, with A,B,C
			// and C (index 2) selected, C is removed and inserted at 1, giving A,C,B. C stays
			// selected, so repeated clicks keep moving it.
			if ((index != -1) && (index != 0))
			{
				foreach (ListItem item in lbTemplateFields.Items)
				{
					item.Selected = false;
				}
				lbTemplateFields.Items[index].Selected = true;

				ListItem srcItem = lbTemplateFields.Items[index];
				lbTemplateFields.Items.Remove(srcItem);
				lbTemplateFields.Items.Insert(index - 1, srcItem);
			}
		}

		protected void ibDown_Click(object sender, ImageClickEventArgs e)
		{
            // get the updated items    
            BindData();

			// move the item down
			int index = lbTemplateFields.SelectedIndex;
			// The last index cannot move down; otherwise the item is reinserted one place later,
			// the mirror image of ibUp_Click.
			if ((index != -1) && (lbTemplateFields.Items.Count - 1 != index))
			{
				foreach (ListItem item in lbTemplateFields.Items)
				{
					item.Selected = false;
				}
				lbTemplateFields.Items[index].Selected = true;

				ListItem srcItem = lbTemplateFields.Items[index];
				lbTemplateFields.Items.Remove(srcItem);
				lbTemplateFields.Items.Insert(index + 1, srcItem);
			}
		}
		                
        protected void ibApply_Click(object sender, ButtonEventArgs e)
        {
            // The lock returned by Acquire is disposed when the using block ends, so the save runs
            // while the doc type's filing configuration is locked, and the lock is released before
            // the redirect.
            using (FilingConfigurationLock.Acquire(_editDocTypeId))
            {
                SaveTemplateFieldsOrder();
            }
            RemoveSessionParms();
            Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");
        }

        protected void ibCancel_Click(object sender, ButtonEventArgs e)
        {
            // Leaves without saving, so any changes made in the order list are dropped.
            RemoveSessionParms();
            Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");
        }

		#endregion

		#region Save Template Fields
		private void SaveTemplateFieldsOrder()
		{
			// reset existing to not be in the order
			DocTypeFieldCollection colExisting = new DocTypeFieldCollection();

            // First sets every non-line-item field of the doc type to order 0, so fields no longer
            // in the list lose any old position.
            if (colExisting.LoadByDocTypeIdAndFieldType(_editDocTypeId, 
                                                        DocTypeFieldType.All, 
                                                        DocTypeFieldLineItemType.NonLineItem))
			{
				foreach (DocTypeField obj in colExisting)
				{
					obj.TemplateFieldOrder = 0;
				}
				colExisting.Save();
			}

			// save to template field ordering
			DocTypeFieldCollection colFields = new DocTypeFieldCollection();
			foreach (ListItem item in lbTemplateFields.Items)
			{
				DocTypeField field = new DocTypeField();
				// Names that no longer match a field are skipped. Because idx grows only per
				// attached field, the numbering has no gaps. For example, the list Date, Amount,
				// Vendor is saved as 1, 2, 3.
				if (field.LoadByDocTypeAndName(_editDocTypeId, item.Text))
					colFields.AttachEntity(field);
			}
			int idx = 0;
			foreach (DocTypeField obj in colFields)
			{
				idx += 1;
				obj.TemplateFieldOrder = idx;
			}
			// With an empty list, only the reset to 0 above is saved.
			if (colFields.Count > 0)
				colFields.Save();
		}
		#endregion
	}
}
