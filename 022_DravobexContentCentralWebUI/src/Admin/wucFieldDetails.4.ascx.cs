/*
 * Drives an admin user control that edits the definition of a document-type field or a global
 * field. On the first request it fills the lists from field collections: global fields, depends-on
 * candidates, field types, decimal lengths and Outlook mappings. It then copies the edited field
 * into the controls and sets which panels show. On postbacks it rebuilds the choice-list filter
 * rows and rebinds the text and date format dropdowns. Each integration sub-control gets a
 * delegate for reading the selected data type and subscribes to
 * SelectedDocTypeFieldDataTypeChanged. Checkbox and list handlers keep dependent controls enabled,
 * checked or hidden consistently, and field choices are saved per trigger value through a session
 * key.
 */
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.CCWebServices;
using Resources;
using Dravobex.NetExt;
using System;
using System.Data;
using System.Linq;
using System.Web.UI.WebControls;
using System.Xml.Serialization;
using EntitySpaces.Interfaces;
using Newtonsoft.Json.Linq;
using Infragistics.WebUI.WebDataInput;

namespace Dravobex.ContentCentral.WebUI.Admin
{
	public partial class wucFieldDetails : System.Web.UI.UserControl
	{
		/// <summary>
		/// Runs on every request: script registration, the format tables, integration wiring and
		/// validator setup happen each time, while list filling and copying the field into the
		/// controls happen only on the first request.
		/// </summary>
		protected override void OnLoad( EventArgs e )
		{
			base.OnLoad( e );
			// ChoiceListFilterRowsVS being null means there are no saved filter rows to rebuild,
			// so nothing is recreated even when the filter checkbox is on.
			if( this.Page.IsPostBack && checkUseChoiceListFilter.Checked && ChoiceListFilterRowsVS != null )
			{
				// if this is a post back and choice list filters are being used, 
				// make sure that the rows are recreated (rewired) in the OnLoad event
				RenderChoiceListFilterRows();
			}

			// Allows word characters, whitespace and the listed punctuation, plus a literal
			// backslash only when it is followed by A, a, L, 0, 9 or C. For example, "\A-##"
			// passes and "\X" fails. The trailing star lets an empty value pass, and a
			// RegularExpressionValidator requires the match to cover the whole input.
			string ValidationExpression = @"([\w\s\?\&\[\]\-#(){}<>.]|(\\A)|(\\a)|(\\L)|(\\0)|(\\9)|(\\C))*";

			// The key check emits the script once per page, even if several instances of this
			// control are on it.
			if( !this.Page.ClientScript.IsClientScriptBlockRegistered( this.Page.GetType(), "leftPadValue" ) )
			{
				string strLeftPadValue;
				// Trims the value and, if anything is left, pads it on the left with the element's
				// PadChar attribute back to the untrimmed length. For example, "  42" (length 4)
				// trims to "42" and, with PadChar "0", becomes "0042".
				strLeftPadValue = @"
					function leftPadValue(sender, e) {
	                    var curValue = sender.get_value().replace(/^\s+|\s+$/g, '');
	                    if (curValue.length > 0) {
	                        var fieldLength = sender.get_value().length;
	                        var PadChar = sender.get_element().getAttribute('PadChar');
	                        if (curValue.length < fieldLength) {
	                            var padding = '';
	                            for (count = 0; count < (fieldLength - curValue.length); count++)
	                                padding += PadChar;
	                            sender.set_value(padding + curValue);
	                        }
	                    }
	                }
				";
				this.Page.ClientScript.RegisterClientScriptBlock( this.Page.GetType(), "leftPadValue", strLeftPadValue, true );
			}

			if( !this.Page.ClientScript.IsClientScriptBlockRegistered( this.Page.GetType(), "showHelpCustomMask" ) )
			{
				// Assumes the hosting page is a BasePage, whose myUtil supplies the base URL.
				BasePage page = this.Page as BasePage;
				// The embedded "' + window.ccTop.helpSubDir + '" breaks out of the JavaScript
				// string literal, so the help subdirectory is read in the browser when the
				// function runs.
				string url = page.myUtil.CCBaseUrl + @"/Admin/Help/' + window.ccTop.helpSubDir + 'MiniHelp/catalog_field_custom_mask.html";

				string strShowHelpCustomMask;
				strShowHelpCustomMask = @"
					function showHelpCustomMask() {window.open('" + url + @"','minihelp','height=500,width=400,directories=no,location=no,menubar=no,resizable=yes,scrollbars=no,status=yes,toolbar=no'); }";
				this.Page.ClientScript.RegisterClientScriptBlock( this.Page.GetType(), "showHelpCustomMask", strShowHelpCustomMask, true );
			}

			// Both tables are rebuilt on every request because the format dropdowns are bound from
			// them here on the first load and again in OnPreRender on postbacks.
			CreateTextFormatDataTable();
			CreateDateFormatDataTable();

			// Delegate assignments and event subscriptions belong to this request's control
			// instances, so they are redone on every load. Otherwise the integration sub-controls
			// could not read or follow the selected data type on postbacks.
			integrationQuickBooksOnlineFieldDetails.GetDocTypeFieldDataTypeHandler = GetSelectedDocTypeFieldDataType;
			this.SelectedDocTypeFieldDataTypeChanged += integrationQuickBooksOnlineFieldDetails.ParentSelectedDocTypeFieldDataTypeChanged;

			integrationQuickBooksDesktopFieldDetails.GetDocTypeFieldDataTypeHandler = GetSelectedDocTypeFieldDataType;
			this.SelectedDocTypeFieldDataTypeChanged += integrationQuickBooksDesktopFieldDetails.ParentSelectedDocTypeFieldDataTypeChanged;

			integrationSage50FieldDetails.GetDocTypeFieldDataTypeHandler = GetSelectedDocTypeFieldDataType;
			this.SelectedDocTypeFieldDataTypeChanged += integrationSage50FieldDetails.ParentSelectedDocTypeFieldDataTypeChanged;

			integrationSage50CanadaFieldDetails.GetDocTypeFieldDataTypeHandler = GetSelectedDocTypeFieldDataType;
			this.SelectedDocTypeFieldDataTypeChanged += integrationSage50CanadaFieldDetails.ParentSelectedDocTypeFieldDataTypeChanged;

			integrationEpicorFieldDetails.GetDocTypeFieldDataTypeHandler = GetSelectedDocTypeFieldDataType;
			this.SelectedDocTypeFieldDataTypeChanged += integrationEpicorFieldDetails.ParentSelectedDocTypeFieldDataTypeChanged;

			fieldChoicesIntegrationQuickBooksOnlineFieldDetails.GetDocTypeFieldDataTypeHandler = GetSelectedDocTypeFieldDataType;
			this.SelectedDocTypeFieldDataTypeChanged += fieldChoicesIntegrationQuickBooksOnlineFieldDetails.ParentSelectedDocTypeFieldDataTypeChanged;

			fieldChoicesIntegrationQuickBooksDesktopFieldDetails.GetDocTypeFieldDataTypeHandler = GetSelectedDocTypeFieldDataType;
			this.SelectedDocTypeFieldDataTypeChanged += fieldChoicesIntegrationQuickBooksDesktopFieldDetails.ParentSelectedDocTypeFieldDataTypeChanged;

			fieldChoicesIntegrationSage50FieldDetails.GetDocTypeFieldDataTypeHandler = GetSelectedDocTypeFieldDataType;
			this.SelectedDocTypeFieldDataTypeChanged += fieldChoicesIntegrationSage50FieldDetails.ParentSelectedDocTypeFieldDataTypeChanged;

			fieldChoicesIntegrationSage50CanadaFieldDetails.GetDocTypeFieldDataTypeHandler = GetSelectedDocTypeFieldDataType;
			this.SelectedDocTypeFieldDataTypeChanged += fieldChoicesIntegrationSage50CanadaFieldDetails.ParentSelectedDocTypeFieldDataTypeChanged;

			fieldChoicesIntegrationEpicorFieldDetails.GetDocTypeFieldDataTypeHandler = GetSelectedDocTypeFieldDataType;
			this.SelectedDocTypeFieldDataTypeChanged += fieldChoicesIntegrationEpicorFieldDetails.ParentSelectedDocTypeFieldDataTypeChanged;

			// Everything in this block fills lists and sets initial control state once; on
			// postbacks the values come back from view state and form data.
			if( !IsPostBack )
			{
				BindTextFormatDropDown();
				BindDateFormatDropDown();

				FillDuplicateValueLimitFieldCombo();

				// If either ODBC load fails, the field panels are hidden, an error panel is shown,
				// and the return skips the rest of OnLoad, including the validator setup at the
				// end.
				try
				{
					wucExternalDataSourceFieldDetailsExternalDataSource.LoadAllOdbc(false);
					wucFieldChoicesFieldDetailsExternalDataSource.LoadAllOdbc( true);
				}
				catch( Exception ex )
				{
					LogHelper.Log( ex );
					labelError.Text = LocalizedResources.SR_DataSourceGeneralError;
					panelFromGlobalField.Visible = false;
					panelFromGlobalFieldSeparator.Visible = false;
					panelAllFieldDetails.Visible = false;
					panelError.Visible = true;
					return;
				}

				//trigger the integration applications list dropdown to load...
				integrationApplicationsList.RaiseOnLoad();

				// Single query to get all choice list fields we need
				DocTypeFieldCollection choiceListFields = new DocTypeFieldCollection();

				// Only document-type fields can be based on a global field or depend on sibling
				// capture fields, so those lists are filled only here.
				if( !IsGlobalField )
				{
					// Get the global fields
					DocTypeFieldCollection captureFieldsGlobalChoiceList = new DocTypeFieldCollection();
					captureFieldsGlobalChoiceList.LoadGlobalFields(DocTypeFieldLineItemType.Both);

					foreach( DocTypeField dtField in captureFieldsGlobalChoiceList )
					{
						this.listGlobalFields.Items.Add(new ListItem(dtField.Name, ((esDocTypeField)dtField).Id.Value.ToString("N")));
					}

					DocTypeFieldCollection captureFieldsInOrder = new DocTypeFieldCollection();
					captureFieldsInOrder.LoadCaptureFieldsInOrder( EditDocTypeId.Value );

					foreach( DocTypeField dtField in captureFieldsInOrder)
					{
						// Leaves out the field being edited so it cannot be chosen as something it
						// depends on.
						if (((esDocTypeField)dtField).Id != ((esDocTypeField)EditField).Id)
						{
							this.listRequiredEntryDependsOnFields.Items.Add( new ListItem( dtField.Name, ((esDocTypeField)dtField).Id.Value.ToString( "N" ) ) );
							this.listFromGlobalRequiredEntryDependsOnFields.Items.Add( new ListItem( dtField.Name, ((esDocTypeField)dtField).Id.Value.ToString( "N" ) ) );
						}
					}

					// Query for choice list fields that can be used with the current field's line item type (one query)
					bool isLineItem = ((esDocTypeField)EditField).IsLineItem ?? false;
					// Choice-list parents must match the edited field's line-item kind; a null
					// IsLineItem counts as a non-line-item field.
					DocTypeFieldLineItemType fieldType = isLineItem ?
						DocTypeFieldLineItemType.LineItem :
						DocTypeFieldLineItemType.NonLineItem;
					choiceListFields.LoadChoiceListFieldsByDocTypeId( EditDocTypeId.Value, fieldType );
				}
				else
				{
					bool isLineItem = ((esDocTypeField)EditField).IsLineItem ?? false;
					DocTypeFieldLineItemType fieldType = isLineItem ?
						DocTypeFieldLineItemType.LineItem :
						DocTypeFieldLineItemType.NonLineItem;
					choiceListFields.LoadGlobalChoiceListFields( fieldType);
				}

				// Split the single collection for different uses (in-memory, no additional queries)
				foreach( DocTypeField dtField in choiceListFields)
				{
					// Populate the depends-on-field dropdowns
					if( ((esDocTypeField)dtField).Id != ((esDocTypeField)EditField).Id )
					{
						// The same candidates, again without the field itself, go into all three
						// depends-on selectors, so their item lists line up.
						this.wucUseEntryListFieldDetailsDependsOnField.Items.Add(
							new ListItem( dtField.Name, ((esDocTypeField)dtField).Id.Value.ToString("N") ) );
						this.wucExternalDataSourceFieldDetailsDependsOnField.Items.Add(
							new ListItem( dtField.Name, ((esDocTypeField)dtField).Id.Value.ToString("N") ) );
						this.wucIntegrationFieldDetailsDependsOnField.Items.Add(
							new ListItem( dtField.Name, ((esDocTypeField)dtField).Id.Value.ToString("N") ) );
					}
				}

				//add field types
				foreach( DocTypeFieldDataType fdataType in Enum.GetValues( typeof( DocTypeFieldDataType ) ) )
				{
					// Items are added in Enum.GetValues order, which is sorted by value.
					// GetSelectedDocTypeFieldDataType maps index back to value as index + 1, so
					// the enum values must run contiguously from 1.
					listFieldType.Items.Add( new ListItem( fdataType.ToLocalizedString<DocTypeFieldDataType>(), fdataType.ToString() ) );
				}

				//decimal values
				for( int value = 0; value < 9; value++ )
				{
					// Offers decimal lengths 0 through 8.
					this.listDecimalLength.Items.Add( value.ToString() );
				}

				//populate choicelist value for data-dep fields...
				BindDataDependentFields();

				//get all the fields that can be mapped to Outlook
				foreach( DocTypeField.OutlookFieldType outlookType in Enum.GetValues( typeof( DocTypeField.OutlookFieldType ) ) )
				{
					this.listOutlookField.Items.Add( new ListItem( outlookType.ToLocalizedString<DocTypeFieldDataType>(), outlookType.ToString() ) );
				}

				//base page has initialized the Edit*** stuff by now
				if( this.IsNew )
				{
					// Defaults for a new field: included in templates, shown in the UI and
					// printed.
					this.checkTemplateField.Checked = true;
					this.checkHideFieldInUI.Checked = false;
					this.checkPrintEntry.Checked = true;

					textFieldName.Focus();
				}
				else
				{
					if( EditField.FromGlobalField )
					{
						// GlobalField is assigned before SetControlsFromField runs for a field
						// derived from a global one.
						GlobalField = EditField.UpToDocTypeFieldByGlobalDocTypeFieldId;
					}

					SetControlsFromField( EditField, false );

					// Stored selective choices exist only for a saved field that depends on
					// another field, so both values must be present before loading them.
					if( ((esDocTypeField)EditField).FieldChoicesDependOnDocTypeFieldId.HasValue && ((esDocTypeField)EditField).Id.HasValue )
					{
						LoadSelectiveFieldChoicesFromDatabase();
					}
				}

				// The trigger value list is filled only when at least one choice-list parent was
				// found.
				if( choiceListFields.Count > 0 )
				{
					PopulateFieldChoiceTriggerValueList();
				}

				PopulateFieldChoices();
				// The field-choice integration panel is shown only when the integration source and
				// its depends-on option are both checked.
				if( this.checkUseIntegrationDataSource.Checked && this.wucIntegrationFieldDetailsDependsOnField.Checked )
				{
					this.panelFieldChoicesIntegrationControls.Visible = true;
					EnsureIntegrationSubControlsVisible();
				}
				SetControlsVisibilityAndEnabledStatus();
			}

			// Name error labels are hidden again on every request.
			labelNameError.Visible = false;
			labelGlobalNameError.Visible = false;
			this.UpdateDefaultEntry();
			
			// The three validators share one pattern and are validated immediately on every load,
			// so their IsValid reflects the values posted in this request.
			this.regexpValidatorCustomMask.ValidationExpression = this.regexpValidatorLeftPad.ValidationExpression = this.regexpValidatorRightPad.ValidationExpression = ValidationExpression;

			regexpValidatorCustomMask.Validate();
			regexpValidatorLeftPad.Validate();
			regexpValidatorRightPad.Validate();
		}

		/// <summary>
		/// On postbacks it only rebinds the format dropdowns. On the first request it asks the
		/// visible QuickBooks Online or QuickBooks Desktop detail control to run its load logic;
		/// other application types get nothing here.
		/// </summary>
		protected override void OnPreRender( EventArgs e)
		{
			base.OnPreRender( e );

			if (IsPostBack)
			{
				this.BindTextFormatDropDown();
				BindDateFormatDropDown();
				return;
			}

			if (checkUseIntegrationDataSource.Checked)
			{
				if (this.integrationApplicationsList.SelectedIntegrationApplicationId.HasValue == true )
				{
					switch (this.integrationApplicationsList.SelectedApplicationType)
					{
						case IntegrationApplication.ApplicationType.QuickBooksOnline:
							if (this.integrationQuickBooksOnlineFieldDetails.Visible == true)
							{
								this.integrationQuickBooksOnlineFieldDetails.RaiseOnLoad();
							}
							break;
						case IntegrationApplication.ApplicationType.QuickBooksDesktop:
							if (this.integrationQuickBooksDesktopFieldDetails.Visible == true)
							{
								this.integrationQuickBooksDesktopFieldDetails.RaiseOnLoad();
							}
							break;
						default:
							//do nothing
							break;

					}
				}
			}
		}

		#region Event handlers
		/// <summary>
		/// Passing a null sender toggles the global-field state without auto-loading the selected
		/// global field.
		/// </summary>
		protected void checkUseGlobalField_CheckedChanged( object sender, EventArgs e )
		{
			FromGlobalCheckChanged();

			// Auto-load selected global field details when the checkbox is checked
			if( sender != null && checkUseGlobalField.Checked)
			{
				listGlobalFields_SelectedIndexChanged(sender, new EventArgs());
			}
		}

		protected void listGlobalFields_SelectedIndexChanged( object sender, EventArgs e )
		{
			// Expects the selected item's value to be a Guid string, as the global field list is
			// filled in OnLoad. When no row matches the key, the controls are left unchanged.
			DocTypeField gf = new DocTypeField();

			// This function is triggered by the SelectedIndexChanged event of the list box.
			if( gf.LoadByPrimaryKey( new Guid( listGlobalFields.SelectedValue ) ))
			{
				this.GlobalField = gf;
				SetControlsFromField( gf, true);
				SetControlsVisibilityAndEnabledStatus();
			}
		}

		protected void listFieldType_SelectedIndexChanged( object sender, EventArgs e )
		{
			labelNameError.Visible = false;
			labelGlobalNameError.Visible = false;

			// The MultiView's views must be in the same order as the field type list, since the
			// selected index picks the view directly.
			this.MultiView1.ActiveViewIndex = this.listFieldType.SelectedIndex;
			this.panelDefaultCurrentDate.Visible = MultiView1.GetActiveView() == viewDate;

			//Set visibility of panels
			DocTypeFieldDataType selectedFieldType = this.GetSelectedDocTypeFieldDataType();
			// For numeric fields the custom mask is cleared, and choices and options are hidden
			// while automatic date capture is checked.
			if( selectedFieldType == DocTypeFieldDataType.Numeric )
			{
				igtxtCustomMask.Value = "";
				this.panelFieldChoices.Visible = !checkAutoCaptureDate.Checked;
				this.panelFieldOptions1.Visible = !checkAutoCaptureDate.Checked;
				this.panelFieldOptions2.Visible = !checkAutoCaptureDate.Checked;
				this.panelFieldOptions3.Visible = !checkAutoCaptureDate.Checked;
			}
			else
			{
				// A text field with a format other than free entry gets no choices or the first
				// option group. Free-entry text and other non-numeric types show them.
				if( selectedFieldType == DocTypeFieldDataType.Text && this.wddTextFormat.SelectedValue != CatalogTextFieldFormat.FreeEntry.ToString())
				{
					//choices, etc. make no sense for non-text formats
					this.panelFieldChoices.Visible = false;
					this.panelFieldOptions1.Visible = false;
				}
				else
				{
					this.panelFieldChoices.Visible = true;
					this.panelFieldOptions1.Visible = true;
				}

				this.panelFieldOptions2.Visible = true;
				this.panelFieldOptions3.Visible = true;
			}
            
			//multi-line text isn't available except for text fields
			if( selectedFieldType != DocTypeFieldDataType.Text )
			{
				this.checkMultiLineText.Checked = false;
				this.checkMultiLineTextWrap.Checked = false;
			}

			//the Outlook field mapping is only available as an option if it's 
			//enabled on the system, and then only if the field is text or numeric
			this.panelOutlookFields.Visible = docPropsSettings.AllowFieldMappingToOutlook && 
				( selectedFieldType == DocTypeFieldDataType.Text || selectedFieldType == DocTypeFieldDataType.Numeric );
			
			// Subscribers are told only on postbacks, meaning user changes. The null check skips
			// raising when nobody has subscribed.
			if( IsPostBack && ( SelectedDocTypeFieldDataTypeChanged != null ) )
			{
				SelectedDocTypeFieldDataTypeChanged( this, EventArgs.Empty );
			}
		}

		/// <summary>
		/// Maps list position to enum value as index + 1; for example, index 2 gives the value 3.
		/// An empty list has index -1, which gives 0.
		/// </summary>
		public DocTypeFieldDataType GetSelectedDocTypeFieldDataType()
		{
			return (DocTypeFieldDataType)(this.listFieldType.SelectedIndex + 1);
		}

		protected void wucUseEntryListFieldDetailsFieldChoiceDependsOn_SelectedFieldIndexChanged( object sender, EventArgs e )
		{
			PopulateFieldChoiceTriggerValueList();
		}

		/// <summary>
		/// The choices being edited are first saved under the previously selected trigger value,
		/// read from session, before PopulateFieldChoices loads the new one. Only then is the new
		/// selection stored for the next change. Reversing this order would lose the edits.
		/// </summary>
		protected void listFieldChoiceListTriggerValue_SelectedIndexChanged( object sender, EventArgs e )
		{
			if( Session[ session_triggerValueListSelectedValue ] != null )
			{
				string parentTriggerValue, triggerValue;
				string[] parts = GetParentTriggerValueAndTriggerValueFromSelectedValue( (string)Session[ session_triggerValueListSelectedValue ] );
				// Because empty entries are removed, a value built from an empty parent trigger
				// value yields one part, so its choices are not saved here. A value containing the
				// separator yields more than two parts and is also skipped.
				if( parts.Length == 2 )
				{
					parentTriggerValue = parts[ 0 ];
					triggerValue = parts[ 1 ];

					SaveCurrentFieldChoices( parentTriggerValue, triggerValue );
				}
			}

			PopulateFieldChoices();

			Session.Add( session_triggerValueListSelectedValue, listFieldChoiceListTriggerValue.SelectedValue );
		}

		/// <summary>
		/// Builds the list value that GetParentTriggerValueAndTriggerValueFromSelectedValue splits
		/// apart again.
		/// </summary>
		private static string GetListValueForParentTriggerValueAndTriggerValue(string parentTriggerValue, string triggerValue)
		{
			return parentTriggerValue + _triggerValuesSeparator + triggerValue;
		}

		private static string[] GetParentTriggerValueAndTriggerValueFromSelectedValue(string selectedValue)
		{
			return selectedValue.Split( new string[] { _triggerValuesSeparator }, StringSplitOptions.RemoveEmptyEntries );
		}

		/// <summary>
		/// CheckChanged runs before the text-type check, so it also runs for non-text fields, where
		/// nothing else changes.
		/// </summary>
		protected void checkMultiLineText_CheckedChanged( object sender, EventArgs e )
		{
			this.CheckChanged();

			DocTypeFieldDataType fieldType = (DocTypeFieldDataType)(this.listFieldType.SelectedIndex+1);
			if( fieldType != DocTypeFieldDataType.Text )
			{
				return;
			}

			//multiline field should be wrapped
			this.checkMultiLineTextWrap.Enabled = this.checkMultiLineText.Checked;

			//maybe setting a height?
			this.ignumMultiLineTextHeight.Enabled = this.checkMultiLineText.Checked;

			//if multiline, hide choices, etc.
			this.panelFieldChoices.Visible = !this.checkMultiLineText.Checked;
			this.panelFieldOptions1.Visible = !this.checkMultiLineText.Checked;

			//make sure text format is set properly
			if( this.checkMultiLineText.Checked )
			{
				// Multi-line entry needs free-entry text, so the format is forced and UpdateFormat
				// is applied to match.
				this.wddTextFormat.SelectedValue = CatalogTextFieldFormat.FreeEntry.ToString();
				this.UpdateFormat();
			}
		}

		protected void checkFieContextField_CheckedChanged( object sender, EventArgs e )
		{
			//the "Use line item context in field entry logic" checkbox is disabled unless the "Field entry logic uses eContext" is checked
			checkFieLineItemContext.Enabled = this.checkFieContextField.Checked;

			//uncheck the checkbox to make sure it won't accidentally get saved
			if( !this.checkFieContextField.Checked )
			{
				this.checkFieLineItemContext.Checked = false;
			}
		}

		protected void checkIsLineItem_CheckedChanged(object sender, EventArgs e)
		{
			// (1) Enable/disable all the other check boxes to make sure nothing weird can happen with line item fields
			// (2) Repopulate the required fields dropdown to make sure the correct document type field type items are dependable on this field
			SetControlStateBasedOnLineItemSelection( checkIsLineItem.Checked );
			RepopulateParentFieldDropdowns();
		}

		/// <summary>
		/// Line-item fields are always template fields and are never hidden, printed, checked for
		/// duplicate values or used as text search input. The controls are locked in those states,
		/// and they are re-enabled when the checkbox is cleared without restoring earlier values.
		/// </summary>
		private void SetControlStateBasedOnLineItemSelection( bool isLineItem )
		{
			// Disable whichever controls "isLineItem" would conflict with
			checkTemplateField.Enabled = !isLineItem;
			checkHideFieldInUI.Enabled = !isLineItem;
			checkPrintEntry.Enabled = !isLineItem;
			checkCheckForDuplicateValue.Enabled = !isLineItem;
			checkTextSearchInput.Enabled = !isLineItem;

			// If this is a line item set the corresponding controls to their appropriate values
			if( isLineItem )
			{
				checkTemplateField.Checked = true;

				checkHideFieldInUI.Checked =  false;
				checkPrintEntry.Checked = false;
				checkCheckForDuplicateValue.Checked = false;
				checkTextSearchInput.Checked = false;
			}

			// Show balance check checkbox for numeric fields (not for line item fields - validation doesn't make sense there)
			bool isSelectField = listFieldType.SelectedValue == DocTypeFieldDataType.Numeric.ToString();
			// The balance check is offered only for non-line-item numeric fields.
			bool showBalanceCheck = !isLineItem && isSelectField;
			// Both balance-check controls are null-checked before use.
			if( panelBalanceCheck != null )
			{
				panelBalanceCheck.Visible = showBalanceCheck;
				// Populate the dropdown with line item fields when showing the balance check
				if( showBalanceCheck )
				{
					// The dropdown is refilled each time the panel is shown, so it reflects the
					// current global or document-type scope.
					PopulateBalanceCheckFieldDropdown();
				}
			}

			// Update the label based on whether this is a global field
			if( labelBalanceCheck != null )
			{
				// The label text is fixed English rather than a localized resource.
				labelBalanceCheck.Text = this.IsGlobalField ? "Balance check against global line item field:" : "Balance check against line item field:";
			}

			// CheckChanged runs after the line-item states have been set.
			CheckChanged();
		}

		/// <summary>
		/// Clears the list first so repeated calls don't pile up items; "(None)" with an empty
		/// value always comes first. Values use the Guid's default hyphenated form, unlike the
		/// N-format values in the other lists.
		/// </summary>
		private void PopulateBalanceCheckFieldDropdown()
		{
			if( listBalanceCheckField == null )
			{
				return;
			}

			// Clear the dropdown
			listBalanceCheckField.Items.Clear();

			// Add "(None)" option
			listBalanceCheckField.Items.Add( new ListItem( "(None)", "" ) );

			// Query for numeric line item fields
			if( this.IsGlobalField )
			{
				// For global fields, show global line item numeric fields
				DocTypeFieldCollection fields = new DocTypeFieldCollection();
				// Global fields are the rows with no DocTypeId. Only Id, Name and DisplayName are
				// selected, so other properties of the loaded fields stay unset.
				DocTypeFieldQuery query = fields.Query;
				query.Select( query.Id, query.Name, query.DisplayName );
				query.Where( query.DocTypeId.IsNull() );
				query.Where( query.IsLineItem == true );
				query.Where( query.DataType == DocTypeFieldDataType.Numeric.ToString() );
				query.OrderBy( query.DisplayName.Ascending );
				query.Load();

				foreach( DocTypeField field in fields )
				{
					// Falls back to Name when DisplayName is empty.
					string displayName = !string.IsNullOrEmpty( field.DisplayName ) ? field.DisplayName : field.Name;
					listBalanceCheckField.Items.Add( new ListItem( displayName, field.Id.ToString() ) );
				}
			}
			else
			{
				// For document type-specific fields, show doc type-specific line item numeric fields
				if( this.EditDocTypeId.HasValue )
				{
					// Without an EditDocTypeId, only "(None)" is offered.
					DocTypeFieldCollection fields = new DocTypeFieldCollection();
					DocTypeFieldQuery query = fields.Query;
					query.Select( query.Id, query.Name, query.DisplayName );
					query.Where( query.DocTypeId == this.EditDocTypeId.Value );
					query.Where( query.IsLineItem == true );
					query.Where( query.DataType == DocTypeFieldDataType.Numeric.ToString() );
					query.OrderBy( query.DisplayName.Ascending );
					query.Load();

					foreach( DocTypeField field in fields )
					{
						string displayName = !string.IsNullOrEmpty( field.DisplayName ) ? field.DisplayName : field.Name;
						listBalanceCheckField.Items.Add( new ListItem( displayName, field.Id.ToString() ) );
					}
				}
			}
		}
		#endregion

	}
}
