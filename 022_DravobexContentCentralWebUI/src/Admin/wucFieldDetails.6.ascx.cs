/*
 * Fills the field-details admin control from a stored DocTypeField: SetControlsFromField copies
 * each setting into its checkbox, text box or list and turns dependent option groups on or off.
 * Two inputs steer which controls are set: IsGlobalField (the control edits a global field) and
 * fromSelectGlobalField (a global field is the template for a new local one). The choice source is
 * settled in two passes, first external data source versus entry list and then integration data
 * source, and each pass gives its own "depends on" control to
 * SetDependsOnFieldControlSelectedValue. Lists are populated before their saved values are
 * selected, and choice-list filters load last.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Dravobex.ContentCentral.BusinessObjects;
using Infragistics.Web.UI.EditorControls;

namespace Dravobex.ContentCentral.WebUI.Admin
{
	public partial class wucFieldDetails : System.Web.UI.UserControl
	{
		#region PROTECTED METHODS
		/// <summary>
		/// Copies every editable property of fromField into the form. When fromSelectGlobalField is
		/// true, fromField is a global field used as the base for a new local field, so the global
		/// link is shown checked and integration settings are not carried over.
		/// </summary>
		private void SetControlsFromField(DocTypeField fromField, bool fromSelectGlobalField)
		{
			// Reused in turn for each nullable field id read below (global link, required-entry
			// dependency, duplicate-value dependency).
			Guid? tempGuid;

			// A global field cannot itself link to another global field, so its link checkbox is
			// always cleared and the link-related controls below are left untouched.
			if (this.IsGlobalField == true)
			{
				this.checkUseGlobalField.Checked = false;
			}
			else
			{
				this.checkUseGlobalField.Checked = false;

				// Either a chosen global template or an existing GlobalDocTypeFieldId (checked
				// next) turns the link checkbox on, so the box ends up checked if either applies.
				if (fromSelectGlobalField == true)
				{
					//We are passing in a global field as a reference...
					//We need to spawn a new non-global field based on this
					//information.  Set the checkUseGlobalField to true
					checkUseGlobalField.Checked = true;
				}

				//Now check to see if we have a global field reference...
				tempGuid = fromField.GlobalDocTypeFieldId;

				if (tempGuid.HasValue)
				{
					checkUseGlobalField.Checked = true;
					// The "N" format gives 32 hex digits with no hyphens, so the global-field list
					// must use that form for its item values.
					this.listGlobalFields.SelectedValue = tempGuid.Value.ToString("N");
				}

    			//Now check to see if we have a RequiredEntryDependsOn references...
				this.checkRequiredEntryDependsOn.Checked = false;
	    		tempGuid = fromField.RequiredEntryDependsOnDocTypeFieldId;

				if (tempGuid.HasValue)
				{
					this.checkRequiredEntryDependsOn.Checked = true;
					this.listRequiredEntryDependsOnFields.SelectedValue = tempGuid.Value.ToString("N");
				}

    			//Now check to see if we have a RequiredEntryDependsOn references in global field...
				this.checkFromGlobalRequiredEntryDependsOn.Checked = false;
	    		// The global-side dependency controls are filled from the same
	    		// RequiredEntryDependsOnDocTypeFieldId as the local pair above, so both lists get
	    		// the same target when it is set.
	    		tempGuid = fromField.RequiredEntryDependsOnDocTypeFieldId;

				if (tempGuid.HasValue)
				{
					this.checkFromGlobalRequiredEntryDependsOn.Checked = true;
					this.listFromGlobalRequiredEntryDependsOnFields.SelectedValue = tempGuid.Value.ToString("N");
				}

    			//Now check to see if we have a RequiredEntrtDependsonValue...
				this.checkRequiredEntryDependsOnValue.Checked = false;

	    		// A null or empty dependency value leaves both value checkboxes cleared and the
	    		// text boxes as they were.
	    		if (!string.IsNullOrEmpty(fromField.RequiredEntryDependsOnValue))
	    		{
					this.checkRequiredEntryDependsOnValue.Checked = true;
    				this.textRequiredEntryDependsOnValue.Text = fromField.RequiredEntryDependsOnValue;
    			}

    			//Now check to see if we have a RequiredEntrtDependsonValue in global field...
				this.checkFromGlobalRequiredEntryDependsOnValue.Checked = false;

	    		if (!string.IsNullOrEmpty(fromField.RequiredEntryDependsOnValue))
	    		{
					this.checkFromGlobalRequiredEntryDependsOnValue.Checked = true;
    				this.textFromGlobalRequiredEntryDependsOnValue.Text = fromField.RequiredEntryDependsOnValue;
    			}
			}

			//Set the DataType control...
			this.listFieldType.SelectedValue = fromField.DataType.ToString();

			//Get Field's Name & Display Name...
			this.textFieldName.Text = fromField.Name;

			// A display name equal to the field name is shown as an empty box; for example Name
			// "Total" with DisplayName "Total" gives "", while DisplayName "Grand Total" is shown
			// as is.
			if (fromField.DisplayName == fromField.Name)
			{
				this.textDisplayName.Text = "";
			}
			else if (fromField.DisplayName != fromField.Name)
			{
				this.textDisplayName.Text = fromField.DisplayName;
			}
			
			//Check for duplicate values...
			this.checkCheckForDuplicateValue.Checked = fromField.CheckForDuplicateValue.Value;
			// A duplicate-value dependency checks the limit box, but the dependent-field list is
			// only selected when that list belongs to this field.
			tempGuid = fromField.DuplicateValueDependsOnDocTypeFieldId;
			
			if (tempGuid.HasValue)
			{
				this.checkLimitDuplicateValueByOtherField.Checked = true;
				
				// This reduces to IsGlobalField or an unchecked global link, so a local field
				// linked to a global one keeps its limit box checked without a list selection. The
				// id uses the default hyphenated format, not the "N" form used for the global
				// lists.
				if ((IsGlobalField == true) || ((IsGlobalField == false) && (checkUseGlobalField.Checked == false)))
				{
					this.listDuplicateValueDependsOnField.SelectedValue = tempGuid.Value.ToString();
				}
			}
			
			//Get the rest of the field's properties...
			this.checkRequireUniqueValue.Checked = fromField.RequireUniqueValue.Value;
			this.checkTextSearchInput.Checked = fromField.UseFreeTextSearchInput.Value;
			this.checkAutoIncrement.Checked = fromField.AutoIncrement.Value;
			// For a new field the from-global auto-increment box stays cleared and the current
			// counter label is left unchanged.
			this.checkAutoIncrementFromGlobal.Checked = (IsNew == false) ? fromField.AutoIncrement.Value : false;

			if (IsNew == false)
			{
				this.labelCurrentValue.Text = fromField.CurrentValue.ToString();
			}

			this.checkAllowIncrementOverride.Checked = fromField.AllowIncrementOverride.Value;
			this.checkMultiLineText.Checked = fromField.MultiLineText.Value;
			this.checkMultiLineTextWrap.Checked = fromField.MultiLineTextWrap.Value;
			((WebTextEditor)this.ignumMultiLineTextHeight).Value = (fromField.MultiLineTextHeight.Value > 0) ? EditField.MultiLineTextHeight.Value : 3;
			this.checkUseNumberGroupSeparator.Checked = fromField.UseNumberGroupSeparator.Value;
			this.listDecimalLength.SelectedValue = fromField.DecimalLength.ToString();
			this.checkZeroFillDecimal.Checked = fromField.ZeroFillDecimal.Value;
			this.checkAutoCaptureDate.Checked = fromField.AutoCaptureDate.Value;

			//Handle the dated field type
			switch (fromField.DataTypeEnum)
			{
				// Date fields map Format to a date-format enum; Numeric fields leave both format
				// lists unchanged.
				case DocTypeFieldDataType.Date:
					var formatEnumDate = DocTypeField.Format2DateEnum(fromField.Format);
					this.wddDateFormat.SelectedValue = formatEnumDate.ToString();
					break;
				case DocTypeFieldDataType.Numeric:
					break;
				case DocTypeFieldDataType.Text:
				// Text and any other data type use the text-format list, and a custom mask
				// overrides whatever Format maps to by selecting Custom.
				default:
					var formatEnumText = DocTypeField.Format2TextEnum(fromField.Format);

					if (fromField.UseCustomMask == true)
					{
						this.wddTextFormat.SelectedValue = CatalogTextFieldFormat.Custom.ToString();
					}
					else
					{
						this.wddTextFormat.SelectedValue = formatEnumText.ToString();
					}

					break;
			}

			//Check to see if field is part of a line item set...
			this.checkIsLineItem.Checked = fromField.IsLineItem.Value;
			
			//Check to see if we are using external DataSource...
			if (fromField.ChoiceListFromExternalDataSource.Value == true)
			{
				this.checkUseExternalDataSource.Checked = true;
				// The id is passed both as a Guid and as its lowercase string with hyphens
				// removed, which is the same text ToString("N") gives.
				this.wucExternalDataSourceFieldDetailsExternalDataSource.SetSelectedExternalDataSource(new Guid?(fromField.ExternalDataSource.Value), (fromField.ExternalDataSource.Value.ToString()).Replace("-", ""));

				// Table and column are only selected when non-empty, and the table is set before
				// the column so the column choices belong to that table.
				if ((fromField.ExternalDataTable != null) && (fromField.ExternalDataTable != string.Empty))
				{
					this.wucExternalDataSourceFieldDetailsExternalDataSource.SetSelectedExternalTable(fromField.ExternalDataSource.Value, fromField.ExternalDataTable);
				}

				if ((fromField.ExternalDataColumn != null) && (fromField.ExternalDataColumn != string.Empty))
				{
					this.wucExternalDataSourceFieldDetailsExternalDataSource.SetSelectedExternalDataColumn(fromField.ExternalDataColumn);
				}

				//Handle 'use entry list' checkbox and 'multi-select' checkbox
				this.checkUseEntryList.Checked = false;
				// An external data source excludes the entry list, so the entry list, its
				// dependency control and the new-entry options are cleared and disabled, while
				// multi-select stays available.
				this.checkUseEntryList.Enabled = false;
				this.checkAllowMultiSelect.Checked = fromField.AllowMultiSelect.Value;
				this.checkAllowMultiSelect.Enabled = true;

				//Handle 'depends on field' checkbox
				this.wucUseEntryListFieldDetailsDependsOnField.Checked = false;
				this.wucUseEntryListFieldDetailsDependsOnField.Enabled = false;

				this.checkAllowNewEntry.Checked = false;
				this.checkAllowNewEntry.Enabled = false;
				this.checkAddNewEntry.Checked = false;
				this.checkAddNewEntry.Enabled = false;

				//Set the "Depends on" control state & selected value...
				this.wucExternalDataSourceFieldDetailsDependsOnField.Checked = fromField.FieldChoicesDependOnDocTypeFieldId.HasValue;
				this.wucExternalDataSourceFieldDetailsDependsOnField.Enabled = true;
				SetDependsOnFieldControlSelectedValue(this.wucExternalDataSourceFieldDetailsDependsOnField, fromField);
			}
			else
			{
				//NOT Using external DataSource...
				this.checkUseExternalDataSource.Checked = false;

				bool useEntryList = true;

				// A field tied to an integration keeps entry-list options only when it is being
				// copied from a global template, because in that case the integration block below
				// is skipped.
				if ((fromField.IntegrationDataSource.HasValue == true) ||
				    (fromField.ChoiceListFromIntegration.Value == true))
				{
					useEntryList = fromSelectGlobalField;
				}

				//Handle 'use entry list' checkbox and 'multi-select' checkbox
				if (useEntryList == false)
				{
					this.checkUseEntryList.Checked = false;
					this.checkUseEntryList.Enabled = false;
					this.checkAllowMultiSelect.Checked = fromField.AllowMultiSelect.Value;
					this.checkAllowMultiSelect.Enabled = false;
				}
				else
				{
					this.checkUseEntryList.Checked = fromField.UseEntryList.Value;
					this.checkUseEntryList.Enabled = true;

					this.checkAllowMultiSelect.Checked = fromField.AllowMultiSelect.Value;
					this.checkAllowMultiSelect.Enabled = true;
				}

				//Handle 'depends on field' checkbox
				if (useEntryList == false)
				{
					this.wucUseEntryListFieldDetailsDependsOnField.Checked = false;
					this.wucUseEntryListFieldDetailsDependsOnField.Enabled = false;

					this.checkAllowNewEntry.Checked = false;
					this.checkAllowNewEntry.Enabled = false;
					this.checkAddNewEntry.Checked = false;
					this.checkAddNewEntry.Enabled = false;
				}
				else
				{
					this.wucUseEntryListFieldDetailsDependsOnField.Checked = fromField.FieldChoicesDependOnDocTypeFieldId.HasValue;
					this.wucUseEntryListFieldDetailsDependsOnField.Enabled = true;

					SetDependsOnFieldControlSelectedValue(this.wucUseEntryListFieldDetailsDependsOnField, fromField);

					this.checkAllowNewEntry.Checked = fromField.AllowNewEntry.Value;
					this.checkAllowNewEntry.Enabled = true;
					this.checkAddNewEntry.Checked = fromField.AddNewEntry.Value;
					this.checkAddNewEntry.Enabled = true;
				}
			}

			//Is the field using an integration DataSource?
			if (((fromField.IntegrationDataSource.HasValue == true) ||
			    (fromField.ChoiceListFromIntegration.Value == true)) &&
			    (fromSelectGlobalField == false))
			{
				//YES...
				this.checkUseIntegrationDataSource.Checked = true;

				//Determine which type of integration DataSource...
				if (fromField.IntegrationDataSource.HasValue == true)
				{
					//Set the appropriate DataSource wuc control state and selected value...
					if (fromField.IntegrationDataSourceType != null)
					{
						// The stored type is cast to the application-type enum; a type with no
						// case here selects no application and shows no detail panel. Each case
						// selects the application id from that integration's supporting field and
						// then loads that integration's detail control from the same field.
						switch ((IntegrationApplication.ApplicationType) fromField.IntegrationDataSourceType.Value)
						{
							case IntegrationApplication.ApplicationType.QuickBooksOnline:
								this.integrationApplicationsList.
									SelectedIntegrationApplicationId =
									SupportingQuickBooksOnlineFieldListForGlobalOrNonGlobalLocalField.
										IntegrationApplicationId.Value;

								this.integrationQuickBooksOnlineFieldDetails.SetControlsFromField(
									SupportingQuickBooksOnlineFieldListForGlobalOrNonGlobalLocalField, false);
								this.integrationQuickBooksOnlineFieldDetails.Visible = true;
								break;

							case IntegrationApplication.ApplicationType.QuickBooksDesktop:
								this.integrationApplicationsList.
									SelectedIntegrationApplicationId =
									SupportingQuickBooksDesktopFieldListForGlobalOrNonGlobalLocalField.
										IntegrationApplicationId.Value;

								this.integrationQuickBooksDesktopFieldDetails.SetControlsFromField(
									SupportingQuickBooksDesktopFieldListForGlobalOrNonGlobalLocalField, false);
								this.integrationQuickBooksDesktopFieldDetails.Visible = true;
								break;

							case IntegrationApplication.ApplicationType.Sage50:
								this.integrationApplicationsList.
									SelectedIntegrationApplicationId =
									SupportingSage50FieldListForGlobalOrNonGlobalLocalField.IntegrationApplicationId.
										Value;

								this.integrationSage50FieldDetails.SetControlsFromField(
									SupportingSage50FieldListForGlobalOrNonGlobalLocalField, false);
								this.integrationSage50FieldDetails.Visible = true;
								break;

							case IntegrationApplication.ApplicationType.Sage50Canada:
								this.integrationApplicationsList.
									SelectedIntegrationApplicationId =
									SupportingSage50CanadaFieldListForGlobalOrNonGlobalLocalField
										.IntegrationApplicationId.Value;

								this.integrationSage50CanadaFieldDetails.SetControlsFromField(
									SupportingSage50CanadaFieldListForGlobalOrNonGlobalLocalField, false);
								this.integrationSage50CanadaFieldDetails.Visible = true;
								break;

                            case IntegrationApplication.ApplicationType.Workday:
                                this.integrationApplicationsList.
                                    SelectedIntegrationApplicationId =
                                    SupportingWorkdayFieldListForGlobalOrNonGlobalLocalField.IntegrationApplicationId.Value;

                                this.integrationWorkdayFieldDetails.SetControlsFromField(
                                    SupportingWorkdayFieldListForGlobalOrNonGlobalLocalField, false);
                                this.integrationWorkdayFieldDetails.Visible = true;
                                break;

                            case IntegrationApplication.ApplicationType.Epicor:
                                this.integrationApplicationsList.
                                    SelectedIntegrationApplicationId =
                                    SupportingEpicorFieldListForGlobalOrNonGlobalLocalField.IntegrationApplicationId
                                        .Value;

                                this.integrationEpicorFieldDetails.SetControlsFromField(
                                    SupportingEpicorFieldListForGlobalOrNonGlobalLocalField, false);
                                this.integrationEpicorFieldDetails.Visible = true;
                                break;
                        }
					}
				}


			    //Set the "Depends on" control state & selected value...
				this.wucIntegrationFieldDetailsDependsOnField.Checked = fromField.FieldChoicesDependOnDocTypeFieldId.HasValue;
				this.wucIntegrationFieldDetailsDependsOnField.Enabled = true;
				SetDependsOnFieldControlSelectedValue(this.wucIntegrationFieldDetailsDependsOnField, fromField);
			}
			else
			{
				//Not using an integration dataSource...
				this.checkUseIntegrationDataSource.Checked = false;
                // Only three integration detail panels are hidden here; the other three keep
                // whatever visibility they already had.
                this.integrationWorkdayFieldDetails.Visible = false;
                this.integrationQuickBooksOnlineFieldDetails.Visible = false;
				this.integrationQuickBooksDesktopFieldDetails.Visible = false;
			}

			//Check Required Entry checkbox...
			this.checkRequiredEntry.Checked = fromField.RequiredEntry.Value;

			//Check Hide For UI checkbox...
			this.checkHideFieldInUI.Checked = fromField.HideFieldInUI.Value;

			this.checkPrintEntry.Checked = fromField.PrintEntry.Value;

			// The predictive and context flags are nullable, and a missing value shows as
			// unchecked.
			this.checkFiePredictable.Checked = fromField.FiePredictable.HasValue ? fromField.FiePredictable.Value : false;

			this.checkFieContextField.Checked = fromField.FieContextField.HasValue
				? fromField.FieContextField.Value
				: false;

			this.checkFieLineItemContext.Checked = fromField.FieLineItemContext.HasValue
				? fromField.FieLineItemContext.Value
				: false;

			// Line-item context is only editable while the context-field box is checked.
			this.checkFieLineItemContext.Enabled = this.checkFieContextField.Checked;

			this.checkTemplateField.Checked = fromField.TemplateField.Value;

			//Check Always Default To Current Date checkbox...
			this.checkDefaultCurrentDate.Checked = fromField.DefaultCurrentDate.Value;

			//Check Sort checkbox...
			this.checkSort.Checked = fromField.KeepFieldChoicesSorted.Value;

			//Set custom mask text...

			this.igtxtCustomMask.Value = fromField.Format;

			// A null pad character leaves the pad text box with its previous value.
			this.checkLeftPad.Checked = fromField.LeftPad.Value;
			if (fromField.LeftPadChar != null)
			{
				this.igtxtLeftPad.Value = fromField.LeftPadChar.ToString();
			}

			this.checkRightPad.Checked = fromField.RightPad.Value;
			if (fromField.RightPadChar != null)
			{
				this.igtxtRightPad.Value = fromField.RightPadChar.ToString();
			}

			this.checkMapToOutlookField.Checked = fromField.MapToOutlookField.Value;
			// The saved name is selected only if the list has it, since setting SelectedValue to a
			// value not in Items throws ArgumentOutOfRangeException; otherwise the current
			// selection stays.
			if ((string.IsNullOrEmpty(fromField.OutlookFieldName) == false) &&
				(this.listOutlookField.Items.FindByValue(fromField.OutlookFieldName) != null))
			{
				this.listOutlookField.SelectedValue = fromField.OutlookFieldName;
			}

			// Runs after checkIsLineItem is set above, so line-item-dependent controls follow the
			// loaded value.
			SetControlStateBasedOnLineItemSelection(checkIsLineItem.Checked);

			// Set up Balance Check panel
			if (panelBalanceCheck != null)
			{
				// Balance checking is offered only for numeric fields that are not line items, and
				// its list is filled before any saved id is selected below.
				bool isDecimalField = fromField.DataTypeEnum == DocTypeFieldDataType.Numeric;
				bool isLineItem = fromField.IsLineItem.HasValue ? fromField.IsLineItem.Value : false;

				panelBalanceCheck.Visible = isDecimalField && !isLineItem;

				if (panelBalanceCheck.Visible)
				{
					// Populate the balance check field dropdown
					PopulateBalanceCheckFieldDropdown();
				}
			}

			// Set the balance check field selection if configured
			if (fromField.BalanceCheckFieldId.HasValue && panelBalanceCheck != null &&
				panelBalanceCheck.Visible && listBalanceCheckField != null)
			{
				string balanceCheckFieldIdString = fromField.BalanceCheckFieldId.Value.ToString();
				// Only try to set the value if it exists in the dropdown (might have been deleted)
				if (listBalanceCheckField.Items.FindByValue(balanceCheckFieldIdString) != null)
				{
					listBalanceCheckField.SelectedValue = balanceCheckFieldIdString;
				}
			}

			// Load QuickBooks Duplicate Mappings
			if (checkCheckForQBDuplicateValue != null)
			{
				// The mapping panel follows the duplicate-check flag, with null read as off; its
				// four lists are populated first, then each saved mapping is selected only when
				// present.
				checkCheckForQBDuplicateValue.Checked = fromField.CheckForQuickBooksDuplicateValue.HasValue
					? fromField.CheckForQuickBooksDuplicateValue.Value
					: false;

				panelQBDuplicateMappings.Visible = checkCheckForQBDuplicateValue.Checked;

				if (panelQBDuplicateMappings.Visible)
				{
					// Populate the dropdowns
					PopulateQBMappingDropdowns();

					// Set the saved selections if they exist
					if (!string.IsNullOrEmpty(fromField.QBFieldMappingVendor) &&
						listQBMapping_Vendor.Items.FindByValue(fromField.QBFieldMappingVendor) != null)
					{
						listQBMapping_Vendor.SelectedValue = fromField.QBFieldMappingVendor;
					}

					if (!string.IsNullOrEmpty(fromField.QBFieldMappingRefNumber) &&
						listQBMapping_RefNumber.Items.FindByValue(fromField.QBFieldMappingRefNumber) != null)
					{
						listQBMapping_RefNumber.SelectedValue = fromField.QBFieldMappingRefNumber;
					}

					if (!string.IsNullOrEmpty(fromField.QBFieldMappingTxnDate) &&
						listQBMapping_TxnDate.Items.FindByValue(fromField.QBFieldMappingTxnDate) != null)
					{
						listQBMapping_TxnDate.SelectedValue = fromField.QBFieldMappingTxnDate;
					}

					if (!string.IsNullOrEmpty(fromField.QBFieldMappingAmount) &&
						listQBMapping_Amount.Items.FindByValue(fromField.QBFieldMappingAmount) != null)
					{
						listQBMapping_Amount.SelectedValue = fromField.QBFieldMappingAmount;
					}

					// Recomputed after all four selections are applied so the count reflects the
					// loaded mappings.
					UpdateQBMappingCount();
				}
			}

			// Loaded last, after the choice-source and dependency controls have their final state.
			LoadChoiceListFilters();
		}
		#endregion
	}
}
