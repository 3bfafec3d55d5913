using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;

using Infragistics.Web.UI.EditorControls;
using Infragistics.Web.UI.ListControls;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Controls;

namespace Dravobex.ContentCentral.WebUI.Admin
{
	public partial class wucFieldDetails : System.Web.UI.UserControl
	{
		private void UpdateDefaultEntry()
		{
			// This field is built only to render the preview input. Duplicate checks, uniqueness,
			// free-text search and the entry list are switched off, so only type, format, mask and
			// padding shape the control.
			DocTypeField tempField = new DocTypeField();
			tempField.Id = Guid.NewGuid();
			tempField.WebControl.ControlUsage = IGControlUsage.EditEntry;
			tempField.CheckForDuplicateValue = false;
			tempField.RequireUniqueValue = false;
			tempField.UseFreeTextSearchInput = false;
			tempField.MultiLineText = checkMultiLineText.Checked;
			tempField.MultiLineTextHeight = ignumMultiLineTextHeight.ValueInt;
			tempField.MultiLineTextWrap = checkMultiLineTextWrap.Checked;
			// The selected index is the decimal length itself, so list item i means i decimal
			// places.
			tempField.DecimalLength = listDecimalLength.SelectedIndex;
			tempField.ZeroFillDecimal = checkZeroFillDecimal.Checked;
			tempField.UseNumberGroupSeparator = checkUseNumberGroupSeparator.Checked;
			tempField.UseEntryList = false;

			// set data type
			DocTypeFieldDataType fieldType = (DocTypeFieldDataType)listFieldType.SelectedIndex + 1;
			tempField.DataTypeEnum = fieldType;

			// set format and mask
			switch (fieldType)
			{
				case DocTypeFieldDataType.Text:
					// if using a custom mask
					if (wddTextFormat.SelectedValue == CatalogTextFieldFormat.Custom.ToString())
					{
						tempField.UseCustomMask = true;
						tempField.Format = igtxtCustomMask.Text;
						tempField.LeftPad = checkLeftPad.Checked;
						tempField.LeftPadChar = igtxtLeftPad.Text;
						tempField.RightPad = checkRightPad.Checked;
						tempField.RightPadChar = igtxtRightPad.Text;
					}
					else
					{
						// set format normally
						tempField.Format = DocTypeField.TextEnum2Format((CatalogTextFieldFormat)Enum.Parse(typeof(CatalogTextFieldFormat), wddTextFormat.SelectedValue));
					}
					break;

				case DocTypeFieldDataType.Date:
					tempField.Format = DocTypeField.DateEnum2Format((CatalogDateFieldFormat)Enum.Parse(typeof(CatalogDateFieldFormat), wddDateFormat.SelectedValue));
					break;
			}

			// build ID used by WebControl creation
			// Used to build prefix and ID
			string prefix = "textDefaultEntry" + fieldType.ToString() + tempField.Format.ToString();

			// create web control child
			WebControl myControl = tempField.WebControl.CreateControl(this.Page, divDefaultEntry, prefix, false);

			// if the field's data type and format match the currently selected values, load default entry value
			if ((EditField.DataTypeEnum == fieldType) && (EditField.Format == tempField.Format))
			{
				// The stored default is loaded only when the data type and format are unchanged.
				// After a change, the old value may not fit the new input's format or mask.
				tempField.WebControl.Text = EditField.DefaultEntryValue;
			}

			// set a common attribute identifying this text box as the default entry control
			myControl.Attributes.Add("defaultEntry", "defaultEntry");

			// select css class
			if (checkMultiLineText.Checked)
			{
				myControl.CssClass = "choiceList";
			}
			else
			{
				myControl.CssClass = "textBoxNoMargin";
			}

			myControl.Width = Unit.Pixel(200);
			// The preview control is recreated on every call and its value is set here, so it does
			// not rely on view state.
			myControl.EnableViewState = false;

			// determine whether the default entry div is visible
			bool showDefaultEntry = checkDefaultCurrentDate.Checked;

			// the current date default only applies to date fields
			if (fieldType != DocTypeFieldDataType.Date)
			{
				showDefaultEntry = false;
			}
			// A date field that defaults to the current date has no fixed entry, so the entry box
			// is hidden.
			divDefaultEntry.Visible = !showDefaultEntry;

			if (checkMultiLineText.Checked)
			{
				panelFieldOptions1.Visible = false;
				panelFieldChoices.Visible = false;
			}
		}

		/// <summary>
		/// The SortList method will sort the field choices in the
		/// text box.  The Sort will happen with a different comparer based
		/// on the datatype of the column.
		/// </summary>
		private void SortList()
		{
			// Choices are split only on CRLF. Empty text still yields one empty element.
			string[] fieldChoices = textFieldChoices.Text.Split(new[] { "\r\n" }, StringSplitOptions.None);

			// The list items are in enum order starting at zero, while the enum starts at one.
			// Example: index 0 gives enum value 1.
			DocTypeFieldDataType fieldType = (DocTypeFieldDataType)listFieldType.SelectedIndex + 1;

			DocTypeField.SortDocTypeFieldChoices(fieldChoices, fieldType);

			textFieldChoices.Text = "";

			// The choice count is only a starting capacity. The builder grows as needed.
			StringBuilder builder = new StringBuilder(fieldChoices.Length);

			foreach (string t in fieldChoices)
			{
				builder = builder.Append(t).Append("\r\n");
			}

			// Split always returns at least one element, so this removes the last trailing CRLF.
			if (fieldChoices.Length > 0)
			{
				builder = builder.Remove(builder.Length - 2, 2);
			}

			textFieldChoices.Text = builder.ToString();
		}

		/// <summary>
		/// Binds the data dependent field grid.
		/// </summary>
		private void BindDataDependentFields()
		{
			foreach (DocTypeField df in EditField.DocTypeFieldCollectionByGlobalDocTypeFieldId)
			{
				wucFieldDetails.DataViewItem item = new wucFieldDetails.DataViewItem();
				item.DocTypeFieldId = df.Id.Value;
				item.CatalogName = df.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;
				item.DocTypeName = df.UpToDocTypeByDocTypeId.Name;
				item.FieldName = df.Name;

				_dependentFields.Add(item);
			}

			// Sort the data source by catalog name, doctype name then
			// field name.
			_dependentFields.Sort(new FieldByCatalogDocTypeFieldNameComparer());

			// The DocTypeFieldId data key is set only after the columns are added. It marks that
			// the columns already exist, so rebinding on later postbacks does not add them twice.
			if (Array.IndexOf(uxFieldGrid.DataKeyNames, "DocTypeFieldId") == -1)
			{
				BoundField b = new BoundField();
				b.DataField = "DocTypeFieldId";
				// The key column stays hidden. It is kept only to supply DataKeyNames.
				b.Visible = false;

				uxFieldGrid.Columns.Add(b);

				// Create Catalog Name
				b = new BoundField();
				b.DataField = "CatalogName";
				b.HeaderText = GetLocalResourceObject("SR_Catalog").ToString();
				// Each column sorts on the property it shows.
				b.SortExpression = b.DataField;

				uxFieldGrid.Columns.Add(b);

				// Create Document Type Name
				b = new BoundField();
				b.DataField = "DocTypeName";
				b.HeaderText = GetLocalResourceObject("SR_DocumentType").ToString();
				b.SortExpression = b.DataField;

				uxFieldGrid.Columns.Add(b);

				// Create Field Name
				b = new BoundField();
				b.DataField = "FieldName";
				b.HeaderText = GetLocalResourceObject("SR_Field").ToString();
				b.SortExpression = b.DataField;

				uxFieldGrid.Columns.Add(b);

				uxFieldGrid.DataKeyNames = new string[] { "DocTypeFieldId" };
			}

			uxFieldGrid.DataSource = _dependentFields;
			uxFieldGrid.DataBind(_dependentFields.Count);
		}

		#region Event Handlers
		#region Field Grid Events
		protected void uxFieldGrid_PageIndexChanging(object sender, GridViewPageEventArgs e)
		{
			uxFieldGrid.PageIndex = e.NewPageIndex;
			// The data is rebuilt after the page index changes, so the grid shows the requested
			// page.
			BindDataDependentFields();
		}

		#endregion
		#endregion

	}
}
