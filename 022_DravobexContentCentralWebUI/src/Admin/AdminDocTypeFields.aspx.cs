#region ' Using '
using System;
using System.Web.UI.WebControls;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.NetExt;
#endregion

namespace Dravobex.ContentCentral.WebUI.Admin
{
	public class AdminDocTypeFields : DocTypeAdminForAnyCatalogBasePage
	{
		#region ' Declarations '
		private string viewAllFieldsKey_bool = "viewAllFieldsKey_bool";

		// this variable holds the view mode displayed
		private bool viewAllFields;

		// the index for the Format column
		private int colFormatIndex = -1;

		// the index for the Required column
		private int colRequiredIndex = -1;

		DocTypeFieldCollection FieldDataSource = new DocTypeFieldCollection();

		private const string sessionDocTypeFieldPageNo = "sessionDocTypeFieldPageNo";

		protected wucAdminTop WucAdminTop1;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.Label Label5;
		protected System.Web.UI.WebControls.Label labelCatalogName;
		protected System.Web.UI.HtmlControls.HtmlTableRow trCatalogDescription;
		protected System.Web.UI.WebControls.Label Label7;
		protected System.Web.UI.WebControls.Label labelCatalogDescription;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.Label labelDocType;
		protected System.Web.UI.HtmlControls.HtmlTableRow trDocTypeDescription;
		protected System.Web.UI.WebControls.Label Label6;
		protected System.Web.UI.WebControls.Label labelDocTypeDescription;
		protected System.Web.UI.WebControls.Label Label8;
		protected System.Web.UI.WebControls.LinkButton lbViewAllFields;
		protected Dravobex.ContentCentral.WebUI.Controls.DataGridWithPageInfo dgFields;
		protected Infragistics.WebUI.WebDataInput.WebImageButton ibAddField;
		protected System.Web.UI.HtmlControls.HtmlGenericControl divTemplateFieldsOrder;
		protected System.Web.UI.WebControls.Label Label4;
		protected System.Web.UI.WebControls.ListBox lbTemplateFields;
		protected System.Web.UI.HtmlControls.HtmlGenericControl divTemplateFieldsOrderMovers;
		protected System.Web.UI.WebControls.ImageButton ibUp;
		protected System.Web.UI.WebControls.ImageButton ibDown;
		protected Infragistics.WebUI.WebDataInput.WebImageButton ibApply;
		protected Infragistics.WebUI.WebDataInput.WebImageButton ibCancel;
		#endregion

		#region ' Base Class Overrides '
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			// Without a doc type id there is nothing to show, so the page sends the admin back to
			// the doc type list.
			if (this._editDocTypeId == Guid.Empty)
			{
				// the page's EditDocTypeId hasn't been set - this page was likely
				// reloaded after an admin timed out - go back to AdminDocTypes.aspx

				RemoveSessionParms();
				Response.Redirect("~/Admin/Catalogs/AdminDocTypes.aspx");
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// get the current view mode from the viewstate
			if (ViewState[viewAllFieldsKey_bool] != null)
				viewAllFields = (bool)ViewState[viewAllFieldsKey_bool];
			
			if (!IsPostBack)
			{
				// initialize the summary information at the top of the page

				DocType doc = new DocType();
				doc.LoadByPrimaryKey(this._editDocTypeId);

				labelCatalogName.Text = doc.UpToCatalogByCatalogId.Name;

				if (!String.IsNullOrEmpty(doc.UpToCatalogByCatalogId.Description))
					labelCatalogDescription.Text = doc.UpToCatalogByCatalogId.Description;
				else
					trCatalogDescription.Visible = false;

				labelDocType.Text = doc.Name;
				if (!String.IsNullOrEmpty(doc.Description))
					labelDocTypeDescription.Text = doc.Description;
				else
					trDocTypeDescription.Visible = false;
			
				DocTypeFieldCollection captureFields = new DocTypeFieldCollection();	
				divTemplateFieldsOrder.Visible = false;
				divTemplateFieldsOrderMovers.Visible = false;
				// The list box is filled only on the first request. After that, view state carries
				// the admin's reordering between postbacks until it is saved.
				if (captureFields.LoadCaptureFieldsInOrder(this._editDocTypeId))
				{
					foreach (DocTypeField field in captureFields)
					{
						lbTemplateFields.Items.Add(field.Name);
					}
					// The order box and its up and down buttons appear only with two or more
					// capture fields, because a single field has nothing to reorder.
					if (captureFields.Count > 1)
					{
						divTemplateFieldsOrder.Visible = true;
						divTemplateFieldsOrderMovers.Visible = true;
					}
				}

				BindData();
			}
		}
		#endregion

		#region ' Private Methods '
		private void BuildFields()
		{
			FieldDataSource.LoadByDocTypeIdAndFieldType
			(	this._editDocTypeId,
				DocTypeFieldType.All,
				DocTypeFieldLineItemType.Both
			);

			// filter the collection if the user chose to view only 
			// the capture fields on the filing template
			if (!this.viewAllFields)
			{
				// Uses a DataView-style filter expression to keep only rows whose TemplateField is
				// true. These are the capture fields on the filing template.
				FieldDataSource.Filter = String.Format
				(	"{0} = {1}",
					SQLHelper.DataViewExpression.EscapeColumnName("TemplateField"),
					SQLHelper.DataViewExpression.EscapeBoolValue(true)
				);
			}

			foreach (DocTypeField field in FieldDataSource)
			{
				string example = "";
				switch (field.DataTypeEnum)
				{
					// Data types other than Numeric and Date get their example the same way as
					// Text.
					case DocTypeFieldDataType.Text:
					default:
					{
						// UseCustomMask is read through .Value, so this needs a non-null value for
						// text fields.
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

					case DocTypeFieldDataType.Numeric:
						example = DocTypeField.NumericFormatExample(field);
						break;

					case DocTypeFieldDataType.Date:
						example = DocTypeField.DateFormatExample(field.Format);
						break;

				}

				field.Example = example;
			}
		}

		private void BindData()
		{
			this.BuildFields();

			// The page number from the session is passed through SetPageFromSession with the
			// current row count. The result is stored back, so the grid keeps its page across
			// visits.
			Session.Add
			(	sessionDocTypeFieldPageNo,
				dgFields.SetPageFromSession(Session[sessionDocTypeFieldPageNo], FieldDataSource.Count)
			);

			// build the datagrid columns
			if (colFormatIndex == -1)
			{
				System.Web.UI.WebControls.BoundColumn col = new System.Web.UI.WebControls.BoundColumn();
			
				// The hidden Id column, together with DataKeyField, supplies the key that
				// dgFields_ItemCommand reads from DataKeys.
				col.DataField = "Id";
				col.Visible = false;
				dgFields.Columns.Add(col);

				col = new System.Web.UI.WebControls.BoundColumn();
				col.DataField = "Name";
				col.HeaderText = GetLocalResourceObject("SR_Name").ToString();
				col.SortExpression = col.DataField;
				col.ItemStyle.Font.Bold = true;
				dgFields.Columns.Add(col);
				
				col = new System.Web.UI.WebControls.BoundColumn();
				col.DataField = "DataType";
				col.HeaderText = GetLocalResourceObject("SR_Type").ToString();
				col.SortExpression = col.DataField;
				dgFields.Columns.Add(col);

				col = new System.Web.UI.WebControls.BoundColumn();
				col.DataField = "RequiredEntry";
				col.HeaderText = GetLocalResourceObject("SR_Required").ToString();
				col.SortExpression = col.DataField;
				dgFields.Columns.Add(col);
				colRequiredIndex = dgFields.Columns.IndexOf(col);

				col = new System.Web.UI.WebControls.BoundColumn();
				col.DataField = "Format";
				col.HeaderText = GetLocalResourceObject("SR_Format").ToString();
				col.SortExpression = col.DataField;
				dgFields.Columns.Add(col);
				colFormatIndex = dgFields.Columns.IndexOf(col);

				col = new System.Web.UI.WebControls.BoundColumn();
				col.DataField = "Example";
				col.HeaderText = GetLocalResourceObject("SR_Example").ToString();
				col.SortExpression = col.DataField;
				dgFields.Columns.Add(col);

				dgFields.DataKeyField = "Id";

			}

			dgFields.DataSource = FieldDataSource;
			dgFields.DataBind(FieldDataSource.Count);
		}
		#endregion

		#region ' Event Handlers '
		protected void dgFields_ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			String id = "";
			UrlParams url = null;

			switch (e.CommandName)
			{
				case "Details":
					// get the datakey (id) for the item clicked 
					id = dgFields.DataKeys[e.Item.ItemIndex].ToString();
					
					// hold the order of the fields in case user browses away from page without applying changes
					SaveTemplateFieldsOrder();
					
					// redirect to edit page
					url = new UrlParams("~/Admin/Catalogs/AdminDocTypeFieldDetails.aspx");
					url["id"] = id;
					Response.Redirect(url.Url);
					break;

				case "Delete":
					// get the datakey (id) for the item clicked 
					id = dgFields.DataKeys[e.Item.ItemIndex].ToString();
					
					// hold the order of the fields in case user browses away from page without applying changes
					SaveTemplateFieldsOrder();
					
					// redirect to the admin delete doc type field page
					url = new UrlParams("~/Admin/Catalogs/AdminDeleteDocTypeField.aspx");
					url["id"] = id;
					Response.Redirect(url.Url);
					break;

				default:
					break;
			}
		}

		protected void dgFields_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e) 
		{
			if (e.Item.ItemType == System.Web.UI.WebControls.ListItemType.Item || 
				e.Item.ItemType == System.Web.UI.WebControls.ListItemType.AlternatingItem ||
				e.Item.ItemType == System.Web.UI.WebControls.ListItemType.SelectedItem)
			{
				if (	(this.colFormatIndex > -1) &&
						(e.Item.Cells[this.colFormatIndex].Text != "&nbsp;"))
				{
					// Format strings can contain characters such as < or &, so they are
					// HTML-encoded before display.
					e.Item.Cells[this.colFormatIndex].Text = Server.HtmlEncode
					(
						e.Item.Cells[this.colFormatIndex].Text
					);
				}
				
				if (this.colRequiredIndex > -1)
				{
					// A bound bool renders as Boolean.TrueString ("True"). Any other text,
					// including an empty cell, is shown as the localized No.
					if (e.Item.Cells[this.colRequiredIndex].Text == System.Boolean.TrueString)
					{
						e.Item.Cells[this.colRequiredIndex].Text = GetLocalResourceObject("SR_Yes").ToString();
					}
					else
					{
						e.Item.Cells[this.colRequiredIndex].Text = GetLocalResourceObject("SR_No").ToString();
					}
				}
			}
		}

		protected void dgFields_PageIndexChanged(object sender, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
		{
			Session.Add(sessionDocTypeFieldPageNo, e.NewPageIndex);

			BindData();
		}

		protected void lbViewAllFields_Click(object sender, System.EventArgs e)
		{
			// switch the display mode
			viewAllFields = !viewAllFields;
			// The view mode is kept in ViewState because the field is reset on every request.
			// OnLoad restores it before any click handler runs.
			ViewState[viewAllFieldsKey_bool] = viewAllFields;

			lbViewAllFields.Text = viewAllFields ? GetLocalResourceObject("SR_ViewCaptureFields").ToString() : GetLocalResourceObject("SR_ViewAllFields").ToString();
			BindData();
		}
		
		protected void ibAddField_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
			// hold the order of the fields in case user browses away from page without applying changes
			SaveTemplateFieldsOrder();
			
			Response.Redirect("~/Admin/Catalogs/AdminDocTypeFieldDetails.aspx");
		} 

		/// <summary>
		/// Moves the selected capture field one place up. With the selection at index 2, the item
		/// is removed and reinserted at index 1.
		/// </summary>
		protected void ibUp_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			// reload the control in case the post back is from a second click
			// of the up button with an item selected, which would redo the 
			// drag/drop not desireable
			BindData();
			
			// SelectedIndex is read after BindData. BindData rebinds only the grid, so the list
			// box still holds the posted order and selection.
			int 				selected = this.lbTemplateFields.SelectedIndex;

			//	will not do b/c if not selected
			if ((-1 == selected) || (0 == selected))
			{
				return;
			}

			ListItem swap;

			// Clears every selection so that only the moved item stays selected. That lets
			// repeated clicks keep moving the same field.
			foreach (ListItem item in lbTemplateFields.Items)
			{
				item.Selected = false;
			}

			lbTemplateFields.Items[selected].Selected = true;
			swap = this.lbTemplateFields.Items[selected];
			this.lbTemplateFields.Items.Remove(swap);
			this.lbTemplateFields.Items.Insert(selected - 1, swap);
		}	
		
		protected void ibDown_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			// reload the control in case the post back is from a second click
			// of the down button with an item selected, which would redo the 
			// drag/drop not desireable
			BindData();
			
			int selected = this.lbTemplateFields.SelectedIndex;

			//	will not do b/c if not selected
			if ((-1 == selected) || ((this.lbTemplateFields.Items.Count - 1) == selected))
			{
				return;
			}

			ListItem swap;

			foreach (ListItem item in lbTemplateFields.Items)
			{
				item.Selected = false;
			}

			lbTemplateFields.Items[selected].Selected = true;
			swap = this.lbTemplateFields.Items[selected];
			this.lbTemplateFields.Items.Remove(swap);
			this.lbTemplateFields.Items.Insert(selected + 1, swap);
		}	

		protected void ibApply_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
			// The filing configuration lock is held only while the order is written. The redirect
			// happens after it is released.
			using (FilingConfigurationLock.Acquire(this._editDocTypeId))
			{
				SaveTemplateFieldsOrder();
			}

			RemoveSessionParms();
			Response.Redirect("~/Admin/Catalogs/AdminDocTypes.aspx");
		}

		protected void ibCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
			RemoveSessionParms();
			Response.Redirect("~/Admin/Catalogs/AdminDocTypes.aspx");
		}
		#endregion

		#region ' SaveChangesToTemplateFieldsOrder() '
		/// <summary>
		/// Persists the list box order as each field's TemplateFieldOrder. Every field of the doc
		/// type is first reset to 0, then the listed capture fields are numbered from 1 in list
		/// order, so a field dropped from the list ends up with 0.
		/// </summary>
		private void SaveTemplateFieldsOrder()
		{
			//	order fields as they've been passed in to us on the form
			DocTypeFieldCollection allFields = new DocTypeFieldCollection();
			// The reset covers DocTypeFieldType.All, not just Document fields. That way no field
			// keeps a stale order value from an earlier save.
			if (allFields.LoadByDocTypeIdAndFieldType(this._editDocTypeId,
			                                          DocTypeFieldType.All,
			                                          DocTypeFieldLineItemType.Both))
			{
				//	reset all fields to having no   TemplateFieldOrder
				//   b/c fields that have it could have it if they 
				//   were on the template
				foreach (DocTypeField field in allFields)
				{
					field.TemplateFieldOrder = 0;
				}
				allFields.Save();
			}

			DocTypeFieldCollection docTypeFields = new DocTypeFieldCollection();
			foreach (ListItem fieldOnTemplate in this.lbTemplateFields.Items)
			{
				DocTypeField field = new DocTypeField();
				// Fields are matched by name within the doc type. A name with no matching field is
				// skipped, and the remaining fields are still numbered without gaps; for example,
				// with list A, X, B and no X, A gets 1 and B gets 2.
				if (field.LoadByDocTypeAndName(this._editDocTypeId, fieldOnTemplate.Text))
				{
					docTypeFields.AttachEntity(field);
				}
			}
			
			int templateOrderValue = 0;
			foreach (DocTypeField field in docTypeFields)
			{
				templateOrderValue++;
				// update the Template Order
				field.TemplateFieldOrder = templateOrderValue;
			}
			// Nothing is saved when no listed name matched a field.
			if (docTypeFields.Count > 0)
				docTypeFields.Save();
		} 
		#endregion

		public override void RemoveSessionParms()
		{
		}
	}
}
