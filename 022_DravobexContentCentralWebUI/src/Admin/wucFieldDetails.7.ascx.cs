/*
 * Turns the field-details editor's control state into a DocTypeField and keeps related fields
 * consistent with it. RepopulateParentFieldDropdowns fills the three depends-on dropdowns with
 * candidate parent choice-list fields. SetDependsOnFieldControlSelectedValue then selects a stored
 * parent in one of those dropdowns, once they are filled. SetFieldFromControls first forces
 * conflicting checkboxes on or off, then reads every setting, taking values from the referenced
 * global field (cached in GlobalField) where the field uses one. It passes them to the numeric,
 * date or text atomic setter chosen by data type, then updates the QB duplicate-check mapping and,
 * through PropagateQBDuplicateSettings, copies or clears that mapping on the fields it names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using Dravobex.ContentCentral.BusinessObjects;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.WebUI.Admin
{
    public partial class wucFieldDetails : System.Web.UI.UserControl
    {
        /// <summary>
        /// Rebuilds all three depends-on dropdowns from one list of candidate parents, so the three
        /// always offer the same items. Each selection is captured before the lists are cleared and
        /// restored only if its value is still present, so a rebuild never selects a field that is
        /// no longer a candidate.
        /// </summary>
        private void RepopulateParentFieldDropdowns()
        {
            // Repopulate the lists of available parents

            string prevSelectedItem_wucUseEntryListFieldDetailsDependsOnField = wucUseEntryListFieldDetailsDependsOnField.SelectedValue;
            // These reads must come before the Clear calls below, which reset SelectedValue.
            string prevSelectedItem_wucExternalDataSourceFieldDetailsDependsOnField = wucExternalDataSourceFieldDetailsDependsOnField.SelectedValue;
            string prevSelectedItem_wucIntegrationFieldDetailsDependsOnField = wucIntegrationFieldDetailsDependsOnField.SelectedValue;

            wucUseEntryListFieldDetailsDependsOnField.Items.Clear();
            wucExternalDataSourceFieldDetailsDependsOnField.Items.Clear();
            wucIntegrationFieldDetailsDependsOnField.Items.Clear();

            // Get a list of all possible 'parent' fields
            DocTypeFieldCollection DocTypeFieldCollectionOfAllIntegrationParentFields = new DocTypeFieldCollection();

            if (!this.IsGlobalField
                && this.EditDocTypeId != null)
            {
                // The candidate parents share the edited field's line-item kind: when
                // checkIsLineItem is ticked only line-item choice-list fields are offered,
                // otherwise only non-line-item ones.
                DocTypeFieldLineItemType fieldLineItemType = checkIsLineItem.Checked ? DocTypeFieldLineItemType.LineItem : DocTypeFieldLineItemType.NonLineItem;
                DocTypeFieldCollectionOfAllIntegrationParentFields.LoadChoiceListFieldsByDocTypeId((Guid)this.EditDocTypeId, fieldLineItemType);
            }
            else
            {
                // This branch also runs for a non-global field that has no EditDocTypeId yet,
                // which then gets the global choice-list fields as candidates.
                DocTypeFieldLineItemType fieldLineItemType = checkIsLineItem.Checked ? DocTypeFieldLineItemType.LineItem : DocTypeFieldLineItemType.NonLineItem;
                DocTypeFieldCollectionOfAllIntegrationParentFields.LoadGlobalChoiceListFields(fieldLineItemType);
            }

            foreach (DocTypeField dtf in DocTypeFieldCollectionOfAllIntegrationParentFields)
            {
                // Skipping the edited field itself keeps a field from being offered as its own
                // parent.
                if (dtf.Id != this.EditField.Id)
                {
                    // Item values use the Guid "N" format (32 hex digits, no hyphens).
                    // SetDependsOnFieldControlSelectedValue looks values up in the same format,
                    // and SetFieldFromControls reads them back with Guid.TryParse, which accepts
                    // that format.
                    wucUseEntryListFieldDetailsDependsOnField.Items.Add(new ListItem(dtf.Name, ((Guid)dtf.Id).ToString("N")));
                    wucExternalDataSourceFieldDetailsDependsOnField.Items.Add(new ListItem(dtf.Name, ((Guid)dtf.Id).ToString("N")));
                    wucIntegrationFieldDetailsDependsOnField.Items.Add(new ListItem(dtf.Name, ((Guid)dtf.Id).ToString("N")));
                }
            }

            // Restore the old selected values (if they're still in the list)
            if (!string.IsNullOrEmpty(prevSelectedItem_wucUseEntryListFieldDetailsDependsOnField)
                && wucUseEntryListFieldDetailsDependsOnField.Items.FindByValue(prevSelectedItem_wucUseEntryListFieldDetailsDependsOnField) != null)
            {
                // Assigning a value missing from the list would fail, which is why FindByValue is
                // checked first; an empty or vanished previous value leaves the control's default
                // selection.
                wucUseEntryListFieldDetailsDependsOnField.SelectedValue = prevSelectedItem_wucUseEntryListFieldDetailsDependsOnField;
            }
            if (!string.IsNullOrEmpty(prevSelectedItem_wucExternalDataSourceFieldDetailsDependsOnField)
                && wucExternalDataSourceFieldDetailsDependsOnField.Items.FindByValue(prevSelectedItem_wucExternalDataSourceFieldDetailsDependsOnField) != null)
            {
                wucExternalDataSourceFieldDetailsDependsOnField.SelectedValue = prevSelectedItem_wucExternalDataSourceFieldDetailsDependsOnField;
            }
            if (!string.IsNullOrEmpty(prevSelectedItem_wucIntegrationFieldDetailsDependsOnField)
                && wucIntegrationFieldDetailsDependsOnField.Items.FindByValue(prevSelectedItem_wucIntegrationFieldDetailsDependsOnField) != null)
            {
                wucIntegrationFieldDetailsDependsOnField.SelectedValue = prevSelectedItem_wucIntegrationFieldDetailsDependsOnField;
            }
        }

        /// <summary>
        /// Shows the stored FieldChoicesDependOnDocTypeFieldId of fromField in the given depends-on
        /// control. It has to run after RepopulateParentFieldDropdowns has filled that control:
        /// with an empty list FindByValue finds nothing and the control is simply unchecked.
        /// </summary>
        private static void SetDependsOnFieldControlSelectedValue(
            wucFieldDetailsDependsOnField fieldDetailsDependsOnFieldControl,
            DocTypeField fromField)
        {
            // A field with no parent leaves the control unchecked, and SetFieldFromControls then
            // reads no parent from it.
            if (fromField.FieldChoicesDependOnDocTypeFieldId.HasValue)
            {
                // The "N" format here must match the item values built in
                // RepopulateParentFieldDropdowns, or no stored parent would ever be found.
                if (fieldDetailsDependsOnFieldControl.Items.FindByValue(fromField.FieldChoicesDependOnDocTypeFieldId.Value.ToString("N")) != null)
                {
                    fieldDetailsDependsOnFieldControl.SelectedValue = fromField.FieldChoicesDependOnDocTypeFieldId.Value.ToString("N");
                }
                else
                {
                    // Orphaned field... clear it
                    fieldDetailsDependsOnFieldControl.Checked = false;
                }
            }
            else
            {
                fieldDetailsDependsOnFieldControl.Checked = false;
            }
        }

        /// <summary>
        /// Copies the control state into EditField. The order matters: the override blocks near the
        /// top change checkboxes before the later lines read them into locals, so the forced values
        /// are what is saved. The atomic setter must run before the QB section, which overwrites
        /// EditField's QB mapping after first reading the old one.
        /// </summary>
        private void SetFieldFromControls()
        {
            // The data type picks the atomic setter in the switch below and decides whether
            // MapToOutlookField is considered at all.
            DocTypeFieldDataType fieldDataType = GetSelectedDocTypeFieldDataType();

            // Grab the id of the referenced global field, if any
            Guid? globalFieldReferenceId = null;
            // A global field cannot itself reference a global field, so only a document field with
            // checkUseGlobalField ticked gets a reference id. new Guid throws on an empty or
            // malformed value, so listGlobalFields needs a valid selection whenever that box is
            // ticked.
            if ((!IsGlobalField) && (checkUseGlobalField.Checked))
            {
                globalFieldReferenceId = new Guid(listGlobalFields.SelectedValue);
            }

            // Check of the field entry is required and is dependent on another field
            Guid? dependeeGuid = null;
            // Stays empty unless the matching "value" checkbox is ticked, so a dependency can
            // exist without a specific trigger value.
            string dependeeValue = "";
            // Global fields never get a required-entry dependency here; dependeeGuid stays null
            // for them.
            if (!IsGlobalField)
            {
                // A field backed by a global field reads its dependency from the checkFromGlobal…
                // controls, while a plain field reads it from the checkRequiredEntry… controls.
                if (checkUseGlobalField.Checked)
                {
                    if (checkFromGlobalRequiredEntryDependsOn.Checked)
                    {
                        dependeeGuid = new Guid(listFromGlobalRequiredEntryDependsOnFields.SelectedValue);
                        if (checkFromGlobalRequiredEntryDependsOnValue.Checked)
                        {
                            dependeeValue = this.textFromGlobalRequiredEntryDependsOnValue.Text;
                        }
                    }
                }
                else if (checkRequiredEntryDependsOn.Checked)
                {
                    dependeeGuid = new Guid(listRequiredEntryDependsOnFields.SelectedValue);
                    if (checkRequiredEntryDependsOnValue.Checked)
                    {
                        dependeeValue = this.textRequiredEntryDependsOnValue.Text;
                    }
                }
            }

            // To be safe, if multiline text is checked, then make sure
            // the entry list, and multi select, are unchecked
            if (checkMultiLineText.Checked)
            {
                // Clearing these before the values are read below makes sure a multi-line text
                // field is never saved with an entry list, multi-select or new-entry options.
                checkUseEntryList.Checked = false;
                checkAllowMultiSelect.Checked = false;
                wucUseEntryListFieldDetailsDependsOnField.Checked = false;
                checkAllowNewEntry.Checked = false;
                checkAddNewEntry.Checked = false;
                // CheckChanged is called after the checkboxes change so that whatever it derives
                // from them sees the forced values.
                CheckChanged();
            }

            // To be safe, if using AutoCaptureDate then make certain UI-related
            // settings are unchecked.
            if (checkAutoCaptureDate.Checked)
            {
                // Auto-captured dates are filled in by the system, so the entry-list and
                // user-entry options are switched off and the field is forced to be a template
                // field.
                checkUseEntryList.Checked = false;
                checkAllowMultiSelect.Checked = false;
                wucUseEntryListFieldDetailsDependsOnField.Checked = false;
                checkAllowNewEntry.Checked = false;
                checkAddNewEntry.Checked = false;
                checkTemplateField.Checked = true;
                checkRequiredEntry.Checked = false;
                checkHideFieldInUI.Checked = false;
                checkPrintEntry.Checked = false;
                // Only one or the other can be checked, and AutoCaptureDate overrides DefaultCurrentDate
                checkDefaultCurrentDate.Checked = false;
                CheckChanged();
            }

            // A field backed by a global field takes its auto-increment flag from
            // checkAutoIncrementFromGlobal, not from its own checkAutoIncrement box.
            bool autoIncrement = false;
            if (checkUseGlobalField.Checked)
            {
                autoIncrement = checkAutoIncrementFromGlobal.Checked;
            }
            else
            {
                autoIncrement = checkAutoIncrement.Checked;
            }
            if (autoIncrement)
            {
                // If AutoIncrement is enabled, then duplicates must be checked
                checkCheckForDuplicateValue.Checked = true;

                // Also set the StartValue and initial CurrentValue
                if (IsNew)
                {
                    // New field, set everything from "wneIncrementStartValue"
                    this.EditField.StartValue = wneIncrementStartValue.ValueLong;
                    // Both values come from the same control for a new field, so the first number
                    // handed out equals the configured start, e.g. 1000 gives StartValue 1000 and
                    // CurrentValue 1000.
                    this.EditField.DocTypeFieldCurrentNumericValue.CurrentValue = wneIncrementStartValue.ValueLong;
                }
                else
                {
                    // Never clobber a value set with this control... just set to 1
                    this.EditField.StartValue = 1L;
                }


                // This happens before requiredEntry and requireUniqueValue are read further down,
                // so those locals pick up the cleared state.
                if (!checkAllowIncrementOverride.Checked)
                {
                    // Never required, never unique if no override is set
                    // (because we don't need to by definition)
                    checkRequiredEntry.Checked = false;
                    // Setting checkCheckForDuplicateValue above also happens before
                    // checkForDuplicateValue is read, so every auto-incrementing field is saved
                    // with duplicate checking on.
                    checkRequireUniqueValue.Checked = false;
                }
            }

            bool checkForDuplicateValue = this.checkCheckForDuplicateValue.Checked;
            Guid? checkForDuplicateValueWithDependentFieldGuid = null;
            // For a global field or a plain document field, the duplicate limit comes from this
            // form and applies only when both duplicate checking and the limit box are ticked.
            if (IsGlobalField || (!checkUseGlobalField.Checked))
            {
                if ((checkForDuplicateValue)
                    && (checkLimitDuplicateValueByOtherField.Checked))
                {
                    checkForDuplicateValueWithDependentFieldGuid = new Guid(listDuplicateValueDependsOnField.SelectedValue);
                }
            }
            else if (checkUseGlobalField.Checked)
            {
                // The referenced global field is loaded once and cached in this.GlobalField; the
                // parent-field and MapToOutlookField blocks below reuse it through the same
                // es.HasData test instead of loading it again.
                bool duplicateGlobalFieldLoaded = false;
                if (GlobalField != null && GlobalField.es.HasData)
                {
                    duplicateGlobalFieldLoaded = true;
                }
                else
                {
                    this.GlobalField = new DocTypeField();
                    // If the load fails, checkForDuplicateValueWithDependentFieldGuid stays null.
                    duplicateGlobalFieldLoaded = GlobalField.LoadByPrimaryKey(new Guid(listGlobalFields.SelectedValue));
                }

                if (duplicateGlobalFieldLoaded)
                {
                    // A field backed by a global field copies the global's duplicate-limit field
                    // instead of reading the form.
                    checkForDuplicateValueWithDependentFieldGuid = GlobalField.DuplicateValueDependsOnDocTypeFieldId;
                }
            }

            bool requireUniqueValue = this.checkRequireUniqueValue.Checked;
            bool textSearchInput = this.checkTextSearchInput.Checked;
            bool useEntryList = this.checkUseEntryList.Checked;
            bool allowMultiSelect = this.checkAllowMultiSelect.Checked;

            // Determine the parent field the choices depend on, if any
            Guid? fieldChoicesDependOnField = null;
            // Only the first ticked control counts, in the order entry list, external data source,
            // integration. A value that fails TryParse leaves the field without a parent instead
            // of throwing.
            if (IsGlobalField || (!checkUseGlobalField.Checked))
            {
                Guid parentFieldGuid;
                if (wucUseEntryListFieldDetailsDependsOnField.Checked)
                {
                    if (Guid.TryParse(wucUseEntryListFieldDetailsDependsOnField.SelectedValue, out parentFieldGuid))
                    {
                        fieldChoicesDependOnField = parentFieldGuid;
                    }
                }
                else if (wucExternalDataSourceFieldDetailsDependsOnField.Checked)
                {
                    if (Guid.TryParse(wucExternalDataSourceFieldDetailsDependsOnField.SelectedValue, out parentFieldGuid))
                    {
                        fieldChoicesDependOnField = parentFieldGuid;
                    }
                }
                else if (wucIntegrationFieldDetailsDependsOnField.Checked
                    && Guid.TryParse(wucIntegrationFieldDetailsDependsOnField.SelectedValue, out parentFieldGuid))
                {
                    fieldChoicesDependOnField = parentFieldGuid;
                }
            }
            else
            {
                // Same lazy load and cache of GlobalField as in the duplicate block above.
                bool parentGlobalFieldLoaded = false;
                if (GlobalField != null && GlobalField.es.HasData)
                {
                    parentGlobalFieldLoaded = true;
                }
                else
                {
                    this.GlobalField = new DocTypeField();
                    parentGlobalFieldLoaded = GlobalField.LoadByPrimaryKey(new Guid(listGlobalFields.SelectedValue));
                }

                if (parentGlobalFieldLoaded
                    && GlobalField.FieldChoicesDependOnDocTypeFieldId.HasValue)
                {
                    // A field backed by a global field inherits the global's parent field; if the
                    // global has none, the field has none either.
                    fieldChoicesDependOnField = GlobalField.FieldChoicesDependOnDocTypeFieldId.Value;
                }
            }

            bool allowNewEntry = this.checkAllowNewEntry.Checked;
            bool addNewEntry = this.checkAddNewEntry.Checked;
            bool requiredEntry = this.checkRequiredEntry.Checked;
            bool hideFieldInUI = this.checkHideFieldInUI.Checked;
            bool printEntry = this.checkPrintEntry.Checked;
            bool fieldIsPredictable = this.checkFiePredictable.Checked;
            bool fieldIsContextField = checkFieContextField.Checked;
            bool fieldIsLineItemContext = this.checkFieLineItemContext.Checked;
            Guid? balanceCheckFieldId = null;
            // The balance-check list is null-checked before use. An empty or non-Guid selection
            // leaves balanceCheckFieldId null, and only the numeric setter receives this value.
            if (listBalanceCheckField != null)
            {
                if ((!string.IsNullOrEmpty(this.listBalanceCheckField.SelectedValue))
                    && Guid.TryParse(this.listBalanceCheckField.SelectedValue, out Guid tempGuid))
                {
                    balanceCheckFieldId = tempGuid;
                }
            }
            // The QB checkbox and each mapping list are null-checked. The four mapping names are
            // read only when checking is enabled, so with it off all four stay null and the QB
            // section at the end clears the mapping.
            bool qbCheckForDuplicateValue = (this.checkCheckForQBDuplicateValue != null && this.checkCheckForQBDuplicateValue.Checked);
            string qbMappingVendor = null;
            string qbMappingRefNumber = null;
            string qbMappingTxnDate = null;
            string qbMappingAmount = null;
            if (qbCheckForDuplicateValue)
            {
                if (this.listQBMapping_Vendor != null && !string.IsNullOrEmpty(this.listQBMapping_Vendor.SelectedValue))
                {
                    qbMappingVendor = this.listQBMapping_Vendor.SelectedValue;
                }
                if (this.listQBMapping_RefNumber != null && !string.IsNullOrEmpty(this.listQBMapping_RefNumber.SelectedValue))
                {
                    qbMappingRefNumber = this.listQBMapping_RefNumber.SelectedValue;
                }
                if (this.listQBMapping_TxnDate != null && !string.IsNullOrEmpty(this.listQBMapping_TxnDate.SelectedValue))
                {
                    qbMappingTxnDate = this.listQBMapping_TxnDate.SelectedValue;
                }
                if (this.listQBMapping_Amount != null && !string.IsNullOrEmpty(this.listQBMapping_Amount.SelectedValue))
                {
                    qbMappingAmount = this.listQBMapping_Amount.SelectedValue;
                }
            }
            bool templateField = this.checkTemplateField.Checked;
            bool defaultCurrentDate = this.checkDefaultCurrentDate.Checked;

            // Determine the default field for the text fields and then save it
            string defaultEntryValue = "";
            // Only children carrying a "defaultEntry" attribute count, and if several do, the last
            // one wins. Each is wrapped in a throwaway DocTypeField with a new Id so its text can
            // be read through fld.WebControl and trimmed.
            foreach (Control ctrl in this.divDefaultEntry.Controls)
            {
                WebControl webCtrl = ctrl as WebControl;
                DocTypeField fld = new DocTypeField();

                if (webCtrl != null)
                {
                    if (webCtrl.Attributes["defaultEntry"] != null)
                    {
                        fld.Id = Guid.NewGuid();
                        fld.WebControl.SetControl(webCtrl);
                        fld.UseEntryList = false;
                        fld.MultiLineText = checkMultiLineText.Checked;
                        defaultEntryValue = fld.WebControl.Text.Trim();
                    }
                }
            }
            // A default value that fails the check is dropped to an empty string, not rejected
            // with an error.
            if (!BusinessObjects.Security.StringIsXssSafe(defaultEntryValue))
            {
                defaultEntryValue = string.Empty;
            }

            bool isLineItem = checkIsLineItem.Checked;
            // Whenever GlobalField has been set, its DefaultEntryValue replaces the value read
            // from the form above.
            if (this.GlobalField != null)
            {
                defaultEntryValue = this.GlobalField.DefaultEntryValue;
            }

            // The sort flag is saved as read, and SortList also runs right away so the choices
            // collected below reflect it.
            bool sort = this.checkSort.Checked;
            if (checkSort.Checked)
            {
                SortList();
            }

            // By default, leave the template field order unchanged
            int templateFieldOrder = (int)this.EditField.TemplateFieldOrder;

            // Global fields keep their existing order; only a document field that is a template
            // field can get a new one.
            if ((!this.IsGlobalField) && templateField)
            {
                // If this field isn't already a template field,
                // we need to get its value, too

                if (!this.EditField.TemplateField.Value)
                {
                    // A field becoming a template field goes after the current last one, e.g. a
                    // largest order of 4 gives this field 5. The Guid cast expects EditDocTypeId
                    // to be set here.
                    int largestTemplateFieldOrder = DocTypeFieldCollection.GetLargestTemplateFieldOrder((Guid)this.EditDocTypeId);
                    largestTemplateFieldOrder++;
                    templateFieldOrder = largestTemplateFieldOrder;
                }
            }

            // Field name is form-affecting, so make sure it is only alphanumeric
            string varName = textFieldName.Text.Trim();
            // Unlike the display name, an unsafe variable name becomes the fixed text "invalid",
            // so the field is never saved with an empty name.
            if (!BusinessObjects.Security.StringIsXssSafe(varName))
            {
                varName = "invalid";
            }

            // Display name is rendered to text output, so make sure it is only alphanumeric
            string displayName = textDisplayName.Text.Trim();
            if (!BusinessObjects.Security.StringIsXssSafe(displayName))
            {
                displayName = string.Empty;
            }

            // Make sure that if it's just a global field, and no
            // display name was set, that then we set it to varName,
            // since otherwise the field may not show up in Manage Field.
            if ((displayName.Length <= 0)
                && (this.IsGlobalField || templateField))
            {
                // Example: an empty display name on a template field named "InvoiceNo" is saved as
                // "InvoiceNo". A plain non-template document field can still be saved with no
                // display name.
                displayName = varName;
            }

            DocTypeField.OutlookFieldType? outlookFieldTypeEnum = null;
            bool mapToOutlookField = false;
            // Numeric fields never map: for them mapToOutlookField stays false and
            // outlookFieldTypeEnum stays null.
            if ((fieldDataType == DocTypeFieldDataType.Text)
                || (fieldDataType == DocTypeFieldDataType.Date))
            {
                if (IsGlobalField
                    || (!checkUseGlobalField.Checked))
                {
                    mapToOutlookField = checkMapToOutlookField.Checked;
                    if (mapToOutlookField)
                    {
                        // Enum.Parse needs the selected value to be an OutlookFieldType member
                        // name and throws otherwise.
                        outlookFieldTypeEnum = (DocTypeField.OutlookFieldType)
                            Enum.Parse(typeof(DocTypeField.OutlookFieldType), this.listOutlookField.SelectedValue);
                    }
                }
                else
                {
                    // A field backed by a global field copies the global's MapToOutlookField flag
                    // and OutlookFieldName; if the global cannot be loaded, the field is saved
                    // without a mapping.
                    if (GlobalField != null && GlobalField.es.HasData)
                    {
                        mapToOutlookField = GlobalField.MapToOutlookField.Value;
                        if (mapToOutlookField)
                        {
                            outlookFieldTypeEnum = (DocTypeField.OutlookFieldType)
                                Enum.Parse(typeof(DocTypeField.OutlookFieldType), GlobalField.OutlookFieldName);
                        }
                    }
                    else
                    {
                        GlobalField = new DocTypeField();
                        if (GlobalField.LoadByPrimaryKey(new Guid(listGlobalFields.SelectedValue)))
                        {
                            mapToOutlookField = GlobalField.MapToOutlookField.Value;
                            if (mapToOutlookField)
                            {
                                outlookFieldTypeEnum = (DocTypeField.OutlookFieldType)
                                    Enum.Parse(typeof(DocTypeField.OutlookFieldType), GlobalField.OutlookFieldName);
                            }
                        }
                    }
                }
            }

            // First, determine if we're setting choices from a parent field
            List<string> fieldChoices = new List<string>();
            // With a parent field, choices are stored per trigger value through
            // SaveCurrentFieldChoices, and fieldChoices stays the empty list handed to the atomic
            // setters. Without one, the flat list comes from GetFieldChoicesFromControl.
            if (fieldChoicesDependOnField.HasValue)
            {
                // Get the currently selected parent trigger value
                if (!string.IsNullOrEmpty(this.listFieldChoiceListTriggerValue.SelectedValue))
                {
                    // The result must hold exactly two entries, parent trigger value first and
                    // trigger value second; any other length skips the save. An empty trigger
                    // selection also skips it.
                    string[] parentTriggerValueAndTriggerValueArray = GetParentTriggerValueAndTriggerValueFromSelectedValue(this.listFieldChoiceListTriggerValue.SelectedValue);
                    if (parentTriggerValueAndTriggerValueArray.Length == 2)
                    {
                        // Save whatever is currently selected to the appropriate trigger value
                        SaveCurrentFieldChoices(
                            parentTriggerValue: parentTriggerValueAndTriggerValueArray[0],
                            triggerValue: parentTriggerValueAndTriggerValueArray[1]);
                    }
                }
            }
            else
            {
                fieldChoices = GetFieldChoicesFromControl();
            }

            // Call the runtime method based on the data type
            switch (fieldDataType)
            {
                case DocTypeFieldDataType.Numeric:

                    // Numeric fields keep their integration settings only when the helper returns
                    // true; otherwise external data source and integration settings are both
                    // cleared. The numeric setter takes no parent-field argument.
                    if (!SetFieldFromControls_HandleUseIntegrationDataSource(fieldDataType))
                    {
                        ClearOutExternalDataSourceAndIntegrationSettings();
                    }

                    EditField.SetNumericAtomic(
                        this.EditDocTypeId,
                        globalFieldReferenceId,
                        dependeeGuid,
                        dependeeValue,
                        varName,
                        displayName,
                        autoIncrement,
                        checkAllowIncrementOverride.Checked,
                        checkUseNumberGroupSeparator.Checked,
                        listDecimalLength.SelectedIndex,
                        checkZeroFillDecimal.Checked,
                        checkForDuplicateValue,
                        checkForDuplicateValueWithDependentFieldGuid,
                        requireUniqueValue,
                        textSearchInput,
                        useEntryList,
                        allowMultiSelect,
                        allowNewEntry,
                        addNewEntry,
                        requiredEntry,
                        hideFieldInUI,
                        printEntry,
                        templateField,
                        templateFieldOrder,
                        defaultEntryValue,
                        sort,
                        fieldChoices,
                        mapToOutlookField,
                        outlookFieldTypeEnum,
                        isLineItem,
                        fieldIsPredictable,
                        fieldIsContextField,
                        balanceCheckFieldId,
                        fieldIsLineItemContext);
                    break;

                case DocTypeFieldDataType.Date:

                    // Date fields never keep external data source or integration settings.
                    ClearOutExternalDataSourceAndIntegrationSettings();

                    // The chosen CatalogDateFieldFormat name is parsed and turned into a format
                    // string by DateEnum2Format before saving.
                    string dateFormat = Dravobex.ContentCentral.BusinessObjects.DocTypeField.DateEnum2Format(
                        (CatalogDateFieldFormat)Enum.Parse(typeof(CatalogDateFieldFormat), this.wddDateFormat.SelectedValue));
                    EditField.SetDateAtomic(
                        this.EditDocTypeId,
                        globalFieldReferenceId,
                        dependeeGuid,
                        dependeeValue,
                        varName,
                        displayName,
                        dateFormat,
                        checkAutoCaptureDate.Checked,
                        defaultCurrentDate,
                        checkForDuplicateValue,
                        checkForDuplicateValueWithDependentFieldGuid,
                        requireUniqueValue,
                        textSearchInput,
                        useEntryList,
                        allowMultiSelect,
                        allowNewEntry,
                        addNewEntry,
                        requiredEntry,
                        hideFieldInUI,
                        printEntry,
                        templateField,
                        templateFieldOrder,
                        defaultEntryValue,
                        sort,
                        fieldChoices,
                        mapToOutlookField,
                        outlookFieldTypeEnum,
                        isLineItem,
                        fieldIsPredictable,
                        fieldIsContextField,
                        fieldIsLineItemContext);
                    break;

                // Any data type other than Numeric or Date is saved as text.
                case DocTypeFieldDataType.Text:
                default:

                    string maskFormat = DocTypeField.TextEnum2Format(
                       (CatalogTextFieldFormat)Enum.Parse(typeof(CatalogTextFieldFormat), this.wddTextFormat.SelectedValue));
                    // Any format other than FreeEntry turns off the entry list, the parent field
                    // and new-entry options, overriding what was read above.
                    if (this.wddTextFormat.SelectedValue != CatalogTextFieldFormat.FreeEntry.ToString())
                    {
                        // Special disabling rule... these can only be applied to 'regular text'
                        useEntryList = false;
                        fieldChoicesDependOnField = null;
                        allowNewEntry = false;
                        addNewEntry = false;
                    }

                    bool customMask = false;
                    // For the Custom format, the mask typed in igtxtCustomMask replaces the format
                    // string computed just above.
                    if (this.wddTextFormat.SelectedValue == CatalogTextFieldFormat.Custom.ToString())
                    {
                        customMask = true;
                        maskFormat = this.igtxtCustomMask.Value.ToString();
                    }

                    if (this.checkUseExternalDataSource.Checked)
                    {
                        this.EditField.ChoiceListFromExternalDataSource = true;
                        // new Guid throws if the selected data source is not a valid Guid string,
                        // so one must be chosen whenever checkUseExternalDataSource is ticked.
                        this.EditField.ExternalDataSource = new Guid(this.wucExternalDataSourceFieldDetailsExternalDataSource.SelectedExternalDataSource);
                        this.EditField.ExternalDataTable = this.wucExternalDataSourceFieldDetailsExternalDataSource.SelectedExternalTable;
                        this.EditField.ExternalDataColumn = this.wucExternalDataSourceFieldDetailsExternalDataSource.SelectedExternalColumn;
                    }
                    else
                    {
                        ClearOutExternalDataSourceSettings();
                    }

                    // Text fields ignore the helper's return value; only external data source
                    // settings were cleared above, never integration settings.
                    SetFieldFromControls_HandleUseIntegrationDataSource(fieldDataType);

                    // Text is the only setter that receives fieldChoicesDependOnField and
                    // _selectiveFieldChoices.
                    EditField.SetTextAtomic(
                        this.EditDocTypeId,
                        globalFieldReferenceId,
                        dependeeGuid,
                        dependeeValue,
                        varName,
                        displayName,
                        maskFormat,
                        customMask,
                        this.checkLeftPad.Checked,
                        this.igtxtLeftPad.Value.ToString(),
                        this.checkRightPad.Checked,
                        this.igtxtRightPad.Value.ToString(),
                        0,
                        checkMultiLineText.Checked,
                        ignumMultiLineTextHeight.ValueInt,
                        checkMultiLineTextWrap.Checked,
                        checkForDuplicateValue,
                        checkForDuplicateValueWithDependentFieldGuid,
                        requireUniqueValue,
                        textSearchInput,
                        useEntryList,
                        allowMultiSelect,
                        fieldChoicesDependOnField,
                        allowNewEntry,
                        addNewEntry,
                        requiredEntry,
                        hideFieldInUI,
                        printEntry,
                        templateField,
                        templateFieldOrder,
                        defaultEntryValue,
                        sort,
                        fieldChoices,
                        this._selectiveFieldChoices,
                        mapToOutlookField,
                        outlookFieldTypeEnum,
                        isLineItem,
                        fieldIsPredictable,
                        fieldIsContextField,
                        fieldIsLineItemContext);
                    break;
            }

            //
            // Beginning QuickBooks Duplicate Settings
            //

            HashSet<string> oldMappedFieldNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // The old mapping is read from EditField before the assignments below overwrite it;
            // PropagateQBDuplicateSettings uses this set to find fields that have dropped out of
            // the mapping.
            if (!string.IsNullOrEmpty(this.EditField.QBFieldMappingVendor))
            {
                oldMappedFieldNames.Add(this.EditField.QBFieldMappingVendor);
            }
            if (!string.IsNullOrEmpty(this.EditField.QBFieldMappingRefNumber))
            {
                oldMappedFieldNames.Add(this.EditField.QBFieldMappingRefNumber);
            }
            if (!string.IsNullOrEmpty(this.EditField.QBFieldMappingTxnDate))
            {
                oldMappedFieldNames.Add(this.EditField.QBFieldMappingTxnDate);
            }
            if (!string.IsNullOrEmpty(this.EditField.QBFieldMappingAmount))
            {
                oldMappedFieldNames.Add(this.EditField.QBFieldMappingAmount);
            }
            
            // The edited field is left out because its own settings are written directly below,
            // not through propagation.
            oldMappedFieldNames.Remove(this.EditField.Name);

            // Validate the QuickBooks mapping on the edited field
            // The mapping is reset if it doesn't include the edited field itself
            bool qbDuplicateValueMapNeedsToBeReset = false;
            if (qbCheckForDuplicateValue)
            {
                HashSet<string> currentMappingSet = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                if (!string.IsNullOrEmpty(qbMappingVendor)) currentMappingSet.Add(qbMappingVendor);
                if (!string.IsNullOrEmpty(qbMappingRefNumber)) currentMappingSet.Add(qbMappingRefNumber);
                if (!string.IsNullOrEmpty(qbMappingTxnDate)) currentMappingSet.Add(qbMappingTxnDate);
                if (!string.IsNullOrEmpty(qbMappingAmount)) currentMappingSet.Add(qbMappingAmount);

                // Case-insensitive: a mapping with Vendor "vendor", RefNumber "InvNo" and Amount
                // "Total" on a field named "INVNO" is kept; if no entry names the field, its flag
                // and all four mappings are cleared.
                if (!currentMappingSet.Contains(this.EditField.Name))
                {
                    qbDuplicateValueMapNeedsToBeReset = true;
                }
            }

            // When the reset applies, this field alone is cleared; the propagation below depends
            // only on qbCheckForDuplicateValue, not on the reset flag.
            this.EditField.CheckForQuickBooksDuplicateValue = qbDuplicateValueMapNeedsToBeReset ? false : qbCheckForDuplicateValue;
            this.EditField.QBFieldMappingVendor = qbDuplicateValueMapNeedsToBeReset ? null : qbMappingVendor;
            this.EditField.QBFieldMappingRefNumber = qbDuplicateValueMapNeedsToBeReset ? null : qbMappingRefNumber;
            this.EditField.QBFieldMappingTxnDate = qbDuplicateValueMapNeedsToBeReset ? null : qbMappingTxnDate;
            this.EditField.QBFieldMappingAmount = qbDuplicateValueMapNeedsToBeReset ? null : qbMappingAmount;

            if (qbCheckForDuplicateValue)
            {
                PropagateQBDuplicateSettings(qbMappingVendor, qbMappingRefNumber, qbMappingTxnDate, qbMappingAmount, oldMappedFieldNames);
            }
            else if (!qbCheckForDuplicateValue)
            {
                ClearQBDuplicateSettingsFromRelatedFields();
            }

            //
            // Finishing QuickBooks Duplicate Settings
            //
        }

        /// <summary>
        /// Copies the given mapping onto every other non-line-item field named in it, and clears
        /// the mapping from fields named in the old mapping but not the new one. Example: old
        /// {Vendor, Total}, new {Vendor, Amount}: Vendor and Amount get the new mapping, Total is
        /// cleared. All name comparisons ignore case.
        /// </summary>
        private void PropagateQBDuplicateSettings(string vendor, string refNumber, string txnDate, string amount, HashSet<string> oldMappedFieldNames)
        {
            HashSet<string> mappedFieldNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            if (!string.IsNullOrEmpty(vendor)) mappedFieldNames.Add(vendor);
            if (!string.IsNullOrEmpty(refNumber)) mappedFieldNames.Add(refNumber);
            if (!string.IsNullOrEmpty(txnDate)) mappedFieldNames.Add(txnDate);
            if (!string.IsNullOrEmpty(amount)) mappedFieldNames.Add(amount);
            // The edited field is excluded, so a mapping that names only this field has nothing to
            // propagate.
            mappedFieldNames.Remove(this.EditField.Name);

            HashSet<string> fieldNamesToRemove = new HashSet<string>(oldMappedFieldNames, StringComparer.OrdinalIgnoreCase);
            // Names still mapped are taken out of the clear set, so no field is both set and
            // cleared.
            fieldNamesToRemove.ExceptWith(mappedFieldNames);

            if (mappedFieldNames.Count == 0 && fieldNamesToRemove.Count == 0)
            {
                return; // No need to go any further
            }

            // Load eligible target fields
            DocTypeFieldCollection eligibleFields = new DocTypeFieldCollection();
            // A global field propagates only to non-line-item global fields, a document field only
            // to its own doc type's non-line-item fields; line-item fields are never touched.
            if (IsGlobalField)
            {
                eligibleFields.LoadGlobalFields(DocTypeFieldLineItemType.NonLineItem);
            }
            else if (EditDocTypeId != null)
            {
                eligibleFields.LoadByDocTypeIdAndFieldType(
                    EditDocTypeId.Value, DocTypeFieldType.All, DocTypeFieldLineItemType.NonLineItem);
            }
            else
            {
                // A non-global field without a doc type has no related fields to update.
                return;
            }

            List<Guid> fieldsToSet = new List<Guid>();
            List<Guid> fieldsToClear = new List<Guid>();

            foreach (DocTypeField field in eligibleFields)
            {
                // Fields are matched by Name, so every field sharing a mapped name gets the
                // mapping.
                if (field.Id != null && field.Id != this.EditField.Id)
                {
                    if (mappedFieldNames.Contains(field.Name))
                    {
                        fieldsToSet.Add(field.Id.Value);
                    }
                    else if (fieldNamesToRemove.Contains(field.Name))
                    {
                        fieldsToClear.Add(field.Id.Value);
                    }
                }
            }

            // Apply to target fields
            foreach (Guid fieldId in fieldsToSet)
            {
                DocTypeField targetField = new DocTypeField();
                // Each target is reloaded by its id and saved on its own; a field that fails to
                // load is skipped and the others are still processed.
                if (targetField.LoadByPrimaryKey(fieldId))
                {
                    targetField.CheckForQuickBooksDuplicateValue = true;
                    targetField.QBFieldMappingVendor = vendor;
                    targetField.QBFieldMappingRefNumber = refNumber;
                    targetField.QBFieldMappingTxnDate = txnDate;
                    targetField.QBFieldMappingAmount = amount;
                    targetField.Save();
                }
            }

            // Clear from removed target fields
            foreach (Guid fieldId in fieldsToClear)
            {
                // Clearing mirrors the set loop: the flag goes off and all four mapping names
                // become null.
                DocTypeField targetField = new DocTypeField();
                if (targetField.LoadByPrimaryKey(fieldId))
                {
                    targetField.CheckForQuickBooksDuplicateValue = false;
                    targetField.QBFieldMappingVendor = null;
                    targetField.QBFieldMappingRefNumber = null;
                    targetField.QBFieldMappingTxnDate = null;
                    targetField.QBFieldMappingAmount = null;
                    targetField.Save();
                }
            }
        }
    }
}
