/*
 * Manages the option-editing state of an admin control that edits one document-type field
 * definition, either global or belonging to a document type. Most checkbox handlers just post back
 * into CheckChanged, which recomputes the visible, enabled and checked state of every dependent
 * option from the current checkboxes on each pass. FromGlobalCheckChanged does the same for the
 * panels that reuse a global field, and UpdateFormat does it for the text-format, mask and padding
 * controls. The format dropdowns are bound to DataTables built from the text and date format
 * enums, with localized column names. The duplicate-check mapping dropdowns are filled with the
 * fields that are in scope for the field being edited.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Linq;
using Dravobex.ASPNET.Controls;
using Dravobex.ContentCentral.BusinessObjects;
using Infragistics.WebUI.WebDataInput;
using Dravobex.NetExt;
using Infragistics.WebUI.Shared;

namespace Dravobex.ContentCentral.WebUI.Admin
{
    public partial class wucFieldDetails : System.Web.UI.UserControl
    {
        /// <summary>
        /// Rebuilds the four duplicate-check mapping lists from scratch, so every list offers the
        /// same entries. Each item shows the field's display name and carries its Name as the
        /// value.
        /// </summary>
        private void PopulateQBMappingDropdowns()
        {
            // All four lists are handled together, so a missing Vendor list means there is nothing
            // to fill.
            if (this.listQBMapping_Vendor == null) return;

            // Clearing first keeps repeated calls (each time the QB checkbox is ticked) from
            // appending duplicate entries.
            this.listQBMapping_Vendor.Items.Clear();
            this.listQBMapping_RefNumber.Items.Clear();
            this.listQBMapping_TxnDate.Items.Clear();
            this.listQBMapping_Amount.Items.Clear();

            // Add (None) item to each list
            this.listQBMapping_Vendor.Items.Add(new ListItem("(None)", ""));
            // The "(None)" item has an empty value, and UpdateQBMappingCount treats an empty value
            // as not mapped.
            this.listQBMapping_RefNumber.Items.Add(new ListItem("(None)", ""));
            this.listQBMapping_TxnDate.Items.Add(new ListItem("(None)", ""));
            this.listQBMapping_Amount.Items.Add(new ListItem("(None)", ""));

            DocTypeFieldCollection fields = new DocTypeFieldCollection();
            // Global fields draw on the global field set. Fields of a document type draw only on
            // that document type's fields.
            if (this.IsGlobalField)
            {
                fields.LoadGlobalFields(DocTypeFieldLineItemType.Both);
            }
            else if (EditDocTypeId != null)
            {
                // Only Name and DisplayName are loaded, because the dropdowns need nothing else.
                fields.Query.Select(fields.Query.Name, fields.Query.DisplayName);
                fields.Query.Where(fields.Query.DocTypeId == EditDocTypeId.Value);
                // Only header-level fields are offered: a field counts as not a line item when
                // IsLineItem is false or null.
                fields.Query.Where(fields.Query.IsLineItem == false || fields.Query.IsLineItem.IsNull());
                fields.Query.OrderBy(fields.Query.DisplayName.Ascending);
                fields.Query.Load();
            }
            else
            {
                // With neither a global field nor a document type id there is no field set to
                // query, so the lists keep only "(None)".
                return;
            }

            foreach (DocTypeField field in fields)
            {
                // A field with a null or empty DisplayName shows its Name instead, so no list item
                // has a blank label.
                string displayName = string.IsNullOrEmpty(field.DisplayName) ? field.Name : field.DisplayName;
                this.listQBMapping_Vendor.Items.Add(new ListItem(displayName, field.Name));
                this.listQBMapping_RefNumber.Items.Add(new ListItem(displayName, field.Name));
                this.listQBMapping_TxnDate.Items.Add(new ListItem(displayName, field.Name));
                this.listQBMapping_Amount.Items.Add(new ListItem(displayName, field.Name));
            }
        }

        /// <summary>
        /// Counts the mapping lists whose selected value is not empty, so "(None)" never counts.
        /// For example, with Vendor and Amount mapped and the other two on "(None)", the label
        /// reads "Duplicate check fields mapped: 2 of 4".
        /// </summary>
        private void UpdateQBMappingCount()
        {
            if (this.labelQBMappingCount == null) return;
            int count = 0;
            if (!string.IsNullOrEmpty(this.listQBMapping_Vendor.SelectedValue)) count++;
            if (!string.IsNullOrEmpty(this.listQBMapping_RefNumber.SelectedValue)) count++;
            if (!string.IsNullOrEmpty(this.listQBMapping_TxnDate.SelectedValue)) count++;
            if (!string.IsNullOrEmpty(this.listQBMapping_Amount.SelectedValue)) count++;
            this.labelQBMappingCount.Text = string.Format("Duplicate check fields mapped: {0} of 4", count);
        }

        protected void checkCheckForQBDuplicateValue_CheckedChanged(object sender, EventArgs e)
        {
            // The mapping panel follows the checkbox, so unticking it hides the mappings without
            // clearing their lists.
            this.panelQBDuplicateMappings.Visible = this.checkCheckForQBDuplicateValue.Checked;
            if (this.checkCheckForQBDuplicateValue.Checked)
            {
                // The QB duplicate check and the ordinary duplicate check exclude each other:
                // turning this one on clears the other and hides its limit panel.
                // checkCheckForDuplicateValue_CheckedChanged does the reverse.
                this.checkCheckForDuplicateValue.Checked = false;
                this.panelLimitDuplicateValue.Visible = false;
            }
            if (this.checkCheckForQBDuplicateValue.Checked)
            {
                // The lists are filled before counting, because the count reads each list's
                // SelectedValue.
                this.PopulateQBMappingDropdowns();
                this.UpdateQBMappingCount();
            }
            // CheckChanged runs last so the shared option state is recomputed with the new
            // duplicate-check settings.
            this.CheckChanged();
        }

        protected void listQBMapping_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.UpdateQBMappingCount();
        }

        protected void checkAutoCaptureDate_CheckedChanged(object sender, EventArgs e)
        {
            // The field type is taken from the dropdown's position, not its value: index 0 maps to
            // enum value 1, index 1 to value 2, and so on. The dropdown order must therefore match
            // the DocTypeFieldDataType numbering.
            DocTypeFieldDataType type = (DocTypeFieldDataType)(listFieldType.SelectedIndex + 1);
            switch (type)
            {
                // if they're adding a new date field
                case DocTypeFieldDataType.Date:
                    // For a date field, auto-capture removes manual entry, so the choices and the
                    // three option panels are hidden while it is on and shown again when it is
                    // off.
                    this.panelFieldChoices.Visible = (!this.checkAutoCaptureDate.Checked);
                    this.panelFieldOptions1.Visible = (!this.checkAutoCaptureDate.Checked);
                    this.panelFieldOptions2.Visible = (!this.checkAutoCaptureDate.Checked);
                    this.panelFieldOptions3.Visible = (!this.checkAutoCaptureDate.Checked);
                    break;
            }
        }

        protected void checkUseExternalDataSource_CheckedChanged(object sender, EventArgs e)
        {
            this.CheckChanged();
        }

        protected void checkUseIntegrationDataSource_CheckedChanged(object sender, EventArgs e)
        {
            this.CheckChanged();
        }


        protected void checkUseEntryList_CheckedChanged(object sender, EventArgs e)
        {
            this.CheckChanged();
        }

        /// <summary>
        /// The trigger-value list is refilled after CheckChanged because the dependency checkbox
        /// decides whether that list is relevant.
        /// </summary>
        protected void wucUseEntryListFieldDetailsDependsOnField_CheckedChanged(object sender, EventArgs e)
        {
            this.CheckChanged();
            this.PopulateFieldChoiceTriggerValueList();
        }

        protected void wucIntegrationFieldDetailsDependsOnField_CheckedChanged(object sender, EventArgs e)
        {
            // The selected application is captured before CheckChanged, because CheckChanged can
            // raise this list's selected-index event. If the selection comes back cleared, it is
            // restored from this saved copy.
            Guid? appId = this.integrationApplicationsList.SelectedIntegrationApplicationId;

            // get the base visibility of all controls, which is the default
            this.CheckChanged();

            // if appId has been populated...
            if (appId.HasValue)
            {
                // and if the value of SelectedIntegrationApplicationIdhas been cleared
                if (!this.integrationApplicationsList.SelectedIntegrationApplicationId.HasValue)
                {
                    // reset appId
                    this.integrationApplicationsList.SelectedIntegrationApplicationId = appId;
                }
            }

            // This overrides the panel visibility that CheckChanged just set: with an integration
            // source that depends on another field, the choices panel appears only once a
            // depends-on field has actually been selected.
            if (this.checkUseIntegrationDataSource.Checked && this.wucIntegrationFieldDetailsDependsOnField.Checked)
            {
                this.panelFieldChoices.Visible = (!string.IsNullOrEmpty(this.wucIntegrationFieldDetailsDependsOnField.SelectedValue));
            }

            this.PopulateFieldChoiceTriggerValueList();
        }

        protected void wucIntegrationFieldDetailsFieldChoiceDependsOn_SelectedFieldIndexChanged(object sender, EventArgs e)
        {
            // The trigger values are refreshed first, then the choices panel is reopened if a
            // depends-on field is now selected under an integration source.
            this.PopulateFieldChoiceTriggerValueList();

            if (this.checkUseIntegrationDataSource.Checked && this.wucIntegrationFieldDetailsDependsOnField.Checked && !string.IsNullOrEmpty(this.wucIntegrationFieldDetailsDependsOnField.SelectedValue))
            {
                this.panelFieldChoices.Visible = true;
            }
        }

        protected void checkAllowNewEntry_CheckedChanged(object sender, EventArgs e)
        {
            this.CheckChanged();
        }

        protected void checkTemplateField_CheckedChanged(object sender, EventArgs e)
        {
            this.CheckChanged();
        }

        protected void checkRequiredEntry_CheckedChanged(object sender, EventArgs e)
        {
            this.CheckChanged();
        }

        protected void checkRequiredEntryDependsOn_CheckedChanged(object sender, EventArgs e)
        {
            this.CheckChanged();
        }

        protected void checkRequiredEntryDependsOnValue_CheckedChanged(object sender, EventArgs e)
        {
            this.CheckChanged();
        }

        protected void checkFromGlobalRequiredEntryDependsOn_CheckedChanged(object sender, EventArgs e)
        {
            this.FromGlobalCheckChanged();
        }

        protected void checkFromGlobalRequiredEntryDependsOnValue_CheckedChanged(object sender, EventArgs e)
        {
            this.FromGlobalCheckChanged();
        }

        protected void checkCheckForDuplicateValue_CheckedChanged(object sender, EventArgs e)
        {
            // The null checks let this handler run even when the QB checkbox or its panel is
            // absent. When both checkboxes exist, checking this one turns the QB check off.
            if (this.checkCheckForDuplicateValue.Checked && this.checkCheckForQBDuplicateValue != null)
            {
                this.checkCheckForQBDuplicateValue.Checked = false;
                if (this.panelQBDuplicateMappings != null) this.panelQBDuplicateMappings.Visible = false;
            }
            this.CheckChanged();
        }

        protected void checkLimitDuplicateValueByOtherField_CheckedChanged(object sender, EventArgs e)
        {
            this.CheckChanged();
        }

        protected void checkZeroFillDecimal_CheckedChanged(object sender, EventArgs e)
        {
            this.CheckChanged();
        }

        protected void checkUseNumberGroupSeparator_CheckedChanged(object sender, EventArgs e)
        {
            this.CheckChanged();
        }

        protected void checkAutoIncrement_CheckedChanged(object sender, EventArgs e)
        {
            this.CheckChanged();
        }

        protected void checkAllowIncrementOverride_CheckedChanged(object sender, EventArgs e)
        {
            this.CheckChanged();
        }

        protected void checkMapToOutlookField_CheckedChanged(object sender, EventArgs e)
        {
            this.CheckChanged();
        }

        protected void wddTextFormat_SelectionChanged(object sender, EventArgs e)
        {
            // A text-format change only affects the format, mask and padding controls, so
            // UpdateFormat runs instead of CheckChanged.
            this.UpdateFormat();
        }

        protected void wddDateFormat_SelectionChanged(object sender, EventArgs e)
        {
        }

        protected void checkLeftPad_CheckedChanged(object sender, EventArgs e)
        {
            // Left and right padding exclude each other. UpdateFormat disables one while the other
            // is checked.
            this.UpdateFormat();
        }

        protected void checkRightPad_CheckedChanged(object sender, EventArgs e)
        {
            this.UpdateFormat();
        }

        protected void lbSort_Click(object sender, EventArgs e)
        {
            // The padding and mask validators are switched off first so that this sort postback is
            // not blocked by empty padding or mask inputs.
            this.requiredFieldValidatorLeftPad.Enabled = false;
            this.requiredFieldValidatorRightPad.Enabled = false;
            this.requiredFieldValidatorCustomMask.Enabled = false;
            this.SortList();
        }

        /// <summary>
        /// Builds the table behind the text-format dropdown. Each column is named by a localized
        /// resource string, and BindTextFormatDropDown looks up the same resource keys for its text
        /// and value fields, so the two must stay in step.
        /// </summary>
        private void CreateTextFormatDataTable()
        {
            // Create new DataTable instance.
            dtTextFormat = new DataTable();

            // Create new DataColumn and add to DataTable.
            dtTextFormat.Columns.Add(this.GetLocalResourceObject("SR_Value").ToString());
            dtTextFormat.Columns.Add(this.GetLocalResourceObject("SR_Type").ToString());
            dtTextFormat.Columns.Add(this.GetLocalResourceObject("SR_Format").ToString());
            dtTextFormat.Columns.Add(this.GetLocalResourceObject("SR_Example").ToString());

            // Create new DataRow objects and add to DataTable.
            foreach (CatalogTextFieldFormat type in Enum.GetValues(typeof(CatalogTextFieldFormat)))
            {
                // When a format string exists, it is prefixed with the localized "Format" label
                // and ends with a semicolon. An empty format stays empty, so no dangling label is
                // shown.
                string format = DocTypeField.TextEnum2Format(type);
                if (!string.IsNullOrEmpty(format))
                    format = string.Format("{0}: {1};", this.GetLocalResourceObject("SR_Format").ToString(), format);

                string example = DocTypeField.TextFormatExample(type);
                if (!string.IsNullOrEmpty(example))
                    example = string.Format("{0}: {1}", this.GetLocalResourceObject("SR_Example").ToString(), example);

                // The value column receives the enum itself. UpdateFormat compares the dropdown's
                // SelectedValue with the enum's ToString() text, so this column has to carry that
                // text.
                dtTextFormat.Rows.Add(type, type.ToLocalizedString(),
                    format, example);
            }
        }

        /// <summary>
        /// Rebinding replaces the dropdown items, so on a postback the current index is kept and
        /// restored afterwards. On first load, or when nothing is selected (-1), it falls back to
        /// index 0.
        /// </summary>
        private void BindTextFormatDropDown()
        {
            // Store the currently selected item
            int selectedIndex = 0;
            if (this.IsPostBack && this.wddTextFormat.SelectedItemIndex > -1)
                selectedIndex = this.wddTextFormat.SelectedItemIndex;

            // The TextField and ValueField names are the localized column names from
            // CreateTextFormatDataTable: the localized type name is displayed and the enum text is
            // the value.
            this.wddTextFormat.DataSource = this.dtTextFormat;
            this.wddTextFormat.TextField = this.GetLocalResourceObject("SR_Type").ToString();
            this.wddTextFormat.ValueField = this.GetLocalResourceObject("SR_Value").ToString();
            this.wddTextFormat.DataBind();

            // Reset the selected item
            this.wddTextFormat.SelectedItemIndex = selectedIndex;
        }

        /// <summary>
        /// The date-format table has no separate type column. Its dropdown shows the format pattern
        /// itself, taken from DateEnum2Format, with the enum as the value.
        /// </summary>
        private void CreateDateFormatDataTable()
        {
            // Create new DataTable instance.
            dtDateFormat = new DataTable();

            // Create new DataColumn and add to DataTable.
            dtDateFormat.Columns.Add(this.GetLocalResourceObject("SR_Value").ToString());
            dtDateFormat.Columns.Add(this.GetLocalResourceObject("SR_Format").ToString());
            dtDateFormat.Columns.Add(this.GetLocalResourceObject("SR_Example").ToString());

            // Create new DataRow objects and add to DataTable.
            foreach (CatalogDateFieldFormat type in Enum.GetValues(typeof(CatalogDateFieldFormat)))
            {
                string example = DocTypeField.DateFormatExample(type);
                if (!string.IsNullOrEmpty(example))
                    example = string.Format("{0}: {1}", this.GetLocalResourceObject("SR_Example").ToString(), example);
                // Column order here is value, format, example, matching the three columns added
                // above.
                dtDateFormat.Rows.Add(type, DocTypeField.DateEnum2Format(type), example);
            }
        }

        /// <summary>
        /// Looks up a local resource by key and casts it to string. The result is null when the key
        /// has no resource.
        /// </summary>
        public string GetLocalizedColumnName(string name)
        {
            return (string)this.GetLocalResourceObject(name);
        }

        private void BindDateFormatDropDown()
        {
            // Store the currently selected item
            int selectedIndex = 0;
            // Like the text-format binding, this keeps the selected index across the rebind,
            // falling back to 0.
            if (this.IsPostBack && this.wddDateFormat.SelectedItemIndex > -1)
                selectedIndex = this.wddDateFormat.SelectedItemIndex;

            this.wddDateFormat.DataSource = this.dtDateFormat;
            this.wddDateFormat.TextField = this.GetLocalResourceObject("SR_Format").ToString();
            this.wddDateFormat.ValueField = this.GetLocalResourceObject("SR_Value").ToString();
            this.wddDateFormat.DataBind();

            // Reset the selected item
            this.wddDateFormat.SelectedItemIndex = selectedIndex;
        }

        /// <summary>
        /// Fills the list of fields that can limit the duplicate check. A field of a document type
        /// requires EditDocTypeId to have a value, because .Value is read without a check.
        /// </summary>
        private void FillDuplicateValueLimitFieldCombo()
        {
            var fields = new DocTypeFieldCollection();
            if (this.IsGlobalField)
            {
                fields.LoadGlobalFields(DocTypeFieldLineItemType.Both);
            }
            else
            {
                // Both header and line-item fields of every field type are loaded.
                fields.LoadByDocTypeIdAndFieldType(this.EditDocTypeId.Value, DocTypeFieldType.All, DocTypeFieldLineItemType.Both);
            }
            if (!this.IsNew)
            {
                // When an existing field is being edited, a filter such as "Id <> '<its id>'"
                // removes that field, so it cannot limit its own duplicate check.
                fields.Filter = string.Format("{0} <> '{1}'",
                    "Id", this.EditField.Id.Value);
            }
            this.listDuplicateValueDependsOnField.DataSource = fields;
            // Each item shows the field's Name and carries its Id as the value.
            this.listDuplicateValueDependsOnField.DataTextField = "Name";
            this.listDuplicateValueDependsOnField.DataValueField = "Id";
            this.listDuplicateValueDependsOnField.DataBind();
        }

        /// <summary>
        /// Recomputes the full enabled, visible and checked state of the field options from the
        /// current checkboxes. Nearly every handler ends here, so it must give the same result no
        /// matter which control triggered it.
        /// </summary>
        private void CheckChanged()
        {
            // Error indicators from an earlier pass are cleared on every recompute.
            this.labelIntegrationDependsOnError.Visible = false;
            this.panelError.Visible = false;

            // Multi-line text, auto-increment and auto-capture date take priority over line item:
            // if any is checked, the line-item box is cleared before its effects below are
            // applied.
            if (this.checkMultiLineText.Checked || this.checkAutoIncrement.Checked || this.checkAutoCaptureDate.Checked)
                this.checkIsLineItem.Checked = false;

            bool notLineItem = (!this.checkIsLineItem.Checked);
            // A line item clears the header-only options and forces the field to be a template
            // field.
            if (this.checkIsLineItem.Checked)
            {
                this.checkMultiLineText.Checked = false;
                this.checkAutoIncrement.Checked = false;
                this.checkAutoCaptureDate.Checked = false;
                this.checkAddNewEntry.Checked = false;
                this.checkTemplateField.Checked = true;
                this.checkRequiredEntryDependsOn.Checked = false;
                this.checkHideFieldInUI.Checked = false;
                this.checkPrintEntry.Checked = false;
                this.checkCheckForDuplicateValue.Checked = false;
                this.checkTextSearchInput.Checked = false;
            }
            // These options are available only for non-line-item fields. For line items they stay
            // disabled as well as cleared.
            this.checkTemplateField.Enabled = notLineItem;
            this.checkHideFieldInUI.Enabled = notLineItem;
            this.checkPrintEntry.Enabled = notLineItem;
            this.checkCheckForDuplicateValue.Enabled = notLineItem;
            this.checkTextSearchInput.Enabled = notLineItem;

            // Defaults for the choices and integration controls are set first, so each data-source
            // branch below only changes what differs from them.
            labelFieldChoicesOnePerLine.Visible = true;
            this.wucExternalDataSourceFieldDetailsExternalDataSource.Visible = true;
            this.wucFieldChoicesFieldDetailsExternalDataSource.Visible = false;
            this.panelIntegrationControls.Visible = true;
            this.panelFieldChoicesIntegrationControls.Visible = false;
            this.textFieldChoices.Visible = true;
            this.divFieldChoicesSortControls.Visible = true;

            // Only one choice source is active at a time, in the order external, then integration,
            // then entry list. The active source disables the checkboxes for the others.
            if (this.checkUseExternalDataSource.Checked)
            {
                // set checkUseEntryList and checkUseIntegrationDataSource visibility and value
                this.checkUseEntryList.Enabled = false;
                this.checkUseIntegrationDataSource.Enabled = false;

                // set external-data-source layout visibility and value
                this.panelExternalDataSource.Visible = true;

                // Multi-select is allowed whenever the choices come from an external, integration
                // or entry-list source.
                checkAllowMultiSelect.Enabled = true;

                // set the 'fields choices depend on another fields value' visibility and value
                if (this.wucExternalDataSourceFieldDetailsDependsOnField.Checked)
                {
                    // The trigger-value selector appears only when the list already holds values.
                    // When choices depend on another field, the free-text choices and sort
                    // controls give way to the per-field external source control, and sorting is
                    // turned off.
                    this.divfieldChoiceListTriggerValue.Visible = (this.listFieldChoiceListTriggerValue.Items.Count > 0);
                    this.labelFieldChoicesOnePerLine.Visible = false;
                    this.wucExternalDataSourceFieldDetailsExternalDataSource.Visible = false;
                    this.wucFieldChoicesFieldDetailsExternalDataSource.Visible = true;
                    this.textFieldChoices.Visible = false;
                    this.divFieldChoicesSortControls.Visible = false;
                    this.checkSort.Checked = false;
                }
                else
                {
                    this.divfieldChoiceListTriggerValue.Visible = false;
                }
            }
            else if (this.checkUseIntegrationDataSource.Checked)
            {
                // set checkUseEntryList and checkUseExternalDataSource enabled state
                this.checkUseEntryList.Enabled = false;
                this.checkUseExternalDataSource.Enabled = false;

                // set external-data-source layout visibility and value
                this.panelUseIntegrationExternalDataSource.Visible = true;
                // Unless the edited field's integration source is already loaded, the applications
                // list's change event is raised here so its handlers run as if the user had
                // changed the selection.
                if (!this.EditFieldHasIntegrationDataSourceAndItIsLoaded)
                {
                    // raise an event for integrationApplicationsList
                    this.integrationApplicationsList.RaiseSelectedIndexChanged();
                }

                checkAllowMultiSelect.Enabled = true;

                // set the 'fields choices depend on another fields value' visibility and value
                if (this.wucIntegrationFieldDetailsDependsOnField.Checked)
                {
                    // This mirrors the external-source case: dependent choices replace the
                    // free-text choices and sort controls with the integration choice controls.
                    this.divfieldChoiceListTriggerValue.Visible = (this.listFieldChoiceListTriggerValue.Items.Count > 0);
                    this.labelFieldChoicesOnePerLine.Visible = false;
                    this.panelIntegrationControls.Visible = false;
                    this.panelFieldChoicesIntegrationControls.Visible = true;
                    this.textFieldChoices.Visible = false;
                    this.divFieldChoicesSortControls.Visible = false;
                    this.checkSort.Checked = false;
                    // The choices panel stays hidden until a depends-on field is chosen. The
                    // integration depends-on handlers reopen it after one is selected.
                    if (string.IsNullOrEmpty(this.wucIntegrationFieldDetailsDependsOnField.SelectedValue))
                    {
                        this.panelFieldChoices.Visible = false;
                    }
                }
                else
                {
                    this.divfieldChoiceListTriggerValue.Visible = false;
                }

                this.EnsureIntegrationSubControlsVisible();
            }
            else
            {
                // Enable checkUseExternalDataSource and checkUseIntegrationDataSource. panels are initially all disabled
                // here to disallow copy/pasting an external data source int the fields box
                this.checkUseExternalDataSource.Enabled = true;
                // With no external or integration source, both source checkboxes become selectable
                // again and all source panels are hidden.
                this.checkUseIntegrationDataSource.Enabled = true;
                this.panelExternalDataSource.Visible = false;
                this.panelUseIntegrationExternalDataSource.Visible = false;
                this.panelIntegrationControls.Visible = false;
                this.panelFieldChoicesIntegrationControls.Visible = false;

                // allow use of entry list
                this.checkUseEntryList.Enabled = true;

                // set the 'use entry list' visibility and value
                if (this.checkUseEntryList.Checked)
                {
                    // With an entry list, multi-select and the depends-on option become available.
                    checkAllowMultiSelect.Enabled = true;
                    this.wucUseEntryListFieldDetailsDependsOnField.Enabled = true;
                    this.divUseEntryListFieldChoicesDependOnField.Visible = true;
                    // set the 'fields choices depend on another fields value' visibility and value
                    if (this.wucUseEntryListFieldDetailsDependsOnField.Checked)
                    {
                        this.divfieldChoiceListTriggerValue.Visible = (this.listFieldChoiceListTriggerValue.Items.Count > 0);
                    }
                    else
                    {
                        this.divfieldChoiceListTriggerValue.Visible = false;
                    }

                    // set checkAllowNewEntry and checkAddNewEntry
                    if (this.checkAllowMultiSelect.Checked)
                    {
                        /* if you can select more than one field choice, you cannot create
                         * a new field choice yet, so we just disable these two check boxes.
                         * We could use this checked and enabled state as a reminder for
                         * the user if we want to allow mulit-select in the future
                         */
                        this.checkAllowNewEntry.Checked = false;
                        this.checkAllowNewEntry.Enabled = false;
                    }
                    else
                    {
                        this.checkAllowNewEntry.Enabled = true;
                    }

                    // "Add new entry" requires "allow new entry" and is also unavailable for line
                    // items. Otherwise it is cleared and disabled.
                    if (this.checkAllowNewEntry.Checked)
                    {
                        this.checkAddNewEntry.Enabled = notLineItem;
                    }
                    else
                    {
                        this.checkAddNewEntry.Checked = false;
                        this.checkAddNewEntry.Enabled = false;
                    }
                }
                else
                {
                    // Without an entry list, every entry-list option is cleared and disabled,
                    // while its depends-on section stays visible.
                    this.divUseEntryListFieldChoicesDependOnField.Visible = true;
                    this.wucUseEntryListFieldDetailsDependsOnField.Checked = false;
                    this.wucUseEntryListFieldDetailsDependsOnField.Enabled = false;
                    this.divfieldChoiceListTriggerValue.Visible = false;
                    this.checkAllowNewEntry.Checked = false;
                    this.checkAllowNewEntry.Enabled = false;
                    this.checkAddNewEntry.Checked = false;
                    this.checkAddNewEntry.Enabled = false;
                    checkAllowMultiSelect.Enabled = false;
                }
            }

            // These three are unavailable for line items. Together with the clearing at the top,
            // this keeps them and line item from being checked together.
            this.checkMultiLineText.Enabled = notLineItem;
            this.checkAutoIncrement.Enabled = notLineItem;
            this.checkAutoCaptureDate.Enabled = notLineItem;

            // The options below apply only to template fields. For a non-template field they are
            // cleared as well as disabled.
            if (this.checkTemplateField.Checked)
            {
                this.checkAllowIncrementOverride.Enabled = true;
                this.checkRequiredEntry.Enabled = true;
                this.checkHideFieldInUI.Enabled = notLineItem;
                this.checkPrintEntry.Enabled = notLineItem;
            }
            else
            {
                this.checkAllowIncrementOverride.Enabled = false;
                this.checkAllowIncrementOverride.Checked = false;
                this.checkRequiredEntry.Enabled = false;
                this.checkRequiredEntry.Checked = false;
                this.checkHideFieldInUI.Enabled = false;
                this.checkHideFieldInUI.Checked = false;
                this.checkPrintEntry.Enabled = false;
                this.checkPrintEntry.Checked = false;
            }

            // Auto-increment replaces manual entry options with increment settings: a start value
            // for a new field, or the current value for an existing one.
            if (this.checkAutoIncrement.Checked)
            {
                // A new field gets an editable start value whose number format follows the
                // group-separator checkbox.
                if (this.IsNew)
                {
                    this.panelNewIncrementValue.Visible = true;

                    // Get a clone of the current thread's culture
                    var cultureInfo = new System.Globalization.CultureInfo(
                        System.Globalization.CultureInfo.CurrentCulture.LCID);
                    // A new CultureInfo built from the current LCID gives a writable NumberFormat,
                    // so group sizes can be changed without touching the thread's culture.
                    var formatInfo = cultureInfo.NumberFormat;
                    if (this.checkUseNumberGroupSeparator.Checked)
                    {
                        // A group size of 3 gives digit grouping such as 1,234,567. The single 0
                        // in the else branch turns grouping off.
                        formatInfo.NumberGroupSizes = new int[] { 3 };
                    }
                    else
                    {
                        formatInfo.NumberGroupSizes = new int[1];
                    }
                    this.wneIncrementStartValue.Culture = cultureInfo;
                }
                else
                {
                    // An existing field shows its current counter as read-only text.
                    this.panelCurrentIncrementValue.Visible = true;

                    if (this.checkUseNumberGroupSeparator.Checked)
                    {
                        // "N0" inserts group separators and no decimals: for example, 12345
                        // becomes "12,345" under a culture that groups with commas.
                        this.labelCurrentValue.Text = EditField.CurrentValue.ToString("N0");
                    }
                    else
                    {
                        this.labelCurrentValue.Text = EditField.CurrentValue.ToString();
                    }
                }

                this.panelFieldOptions1.Visible = false;
                this.panelFieldChoices.Visible = false;
                this.panelRequireUniqueValue.Visible = true;
                // A unique-value requirement matters only when the user may override the generated
                // number, so its checkbox is enabled only then.
                this.checkRequireUniqueValue.Enabled = this.checkAllowIncrementOverride.Checked;
                this.panelNonIncrementOptions.Visible = false;
                this.checkTextSearchInput.Visible = false;
                this.checkTextSearchInput.Checked = false;
                // An auto-increment field needs entry only if it is a template field and override
                // is allowed. Its checkbox is indented further (20px against 10px) to show that
                // dependency.
                this.checkRequiredEntry.Enabled = (this.checkTemplateField.Checked && this.checkAllowIncrementOverride.Checked);
                this.spanRequiredEntry.Style[HtmlTextWriterStyle.MarginLeft] = "20px";
                this.panelIncrementOverride.Visible = true;
                this.panelFieldOptions3.Visible = false;
                this.panelCheckForDuplicateValue.Visible = false;
            }
            else
            {
                // Without auto-increment, the increment panels are hidden and their checkboxes
                // cleared, and the normal entry, choice and duplicate options come back.
                this.panelNewIncrementValue.Visible = false;
                this.panelCurrentIncrementValue.Visible = false;
                this.panelFieldOptions1.Visible = true;
                this.panelFieldChoices.Visible = true;
                this.panelRequireUniqueValue.Visible = false;
                this.checkRequireUniqueValue.Checked = false;
                this.panelNonIncrementOptions.Visible = true;
                this.panelIncrementOverride.Visible = false;
                this.checkAllowIncrementOverride.Checked = false;
                this.checkTextSearchInput.Visible = true;
                this.checkRequiredEntry.Enabled = this.checkTemplateField.Checked;
                this.spanRequiredEntry.Style[HtmlTextWriterStyle.MarginLeft] = "10px";
                this.panelFieldOptions3.Visible = true;
                this.panelCheckForDuplicateValue.Visible = true;
                // The limit panel follows the duplicate check. Turning the duplicate check off
                // also clears the limit-by-field option, which in turn hides the depends-on-field
                // panel.
                this.panelLimitDuplicateValue.Visible = checkCheckForDuplicateValue.Checked;
                if (!checkCheckForDuplicateValue.Checked)
                {
                    checkLimitDuplicateValueByOtherField.Checked = false;
                }
                this.panelDuplicateValueDependsOnField.Visible = checkLimitDuplicateValueByOtherField.Checked;
            }

            // Global fields cannot make required entry depend on another field, so those panels
            // are hidden.
            if (this.IsGlobalField)
            {
                this.panelCheckRequiredEntryDependsOn.Visible = false;
                this.panelListRequiredEntryDependsOnFields.Visible = false;
                this.panelCheckRequiredEntryDependsOnValue.Visible = false;
                this.panelTextRequiredEntryDependsOnValue.Visible = false;
            }
            else
            {
                // The required-entry options form a chain: required, then depends on a field, then
                // depends on a value. Each link is enabled only when the previous one is checked,
                // and cleared otherwise. The steps run in chain order, so one pass cascades the
                // clearing, e.g. unchecking required also clears the depends-on value.
                if (this.checkRequiredEntry.Checked)
                {
                    this.checkRequiredEntryDependsOn.Enabled = notLineItem;
                }
                else
                {
                    this.checkRequiredEntryDependsOn.Enabled = false;
                    this.checkRequiredEntryDependsOn.Checked = false;
                }

                if (this.checkRequiredEntryDependsOn.Checked)
                {
                    this.panelListRequiredEntryDependsOnFields.Enabled = true;
                }
                else
                {
                    this.panelListRequiredEntryDependsOnFields.Enabled = false;
                }

                if (this.checkRequiredEntryDependsOn.Checked)
                {
                    this.checkRequiredEntryDependsOnValue.Enabled = true;
                }
                else
                {
                    this.checkRequiredEntryDependsOnValue.Enabled = false;
                    this.checkRequiredEntryDependsOnValue.Checked = false;
                }

                if (this.checkRequiredEntryDependsOnValue.Checked)
                {
                    this.panelTextRequiredEntryDependsOnValue.Enabled = true;
                }
                else
                {
                    this.panelTextRequiredEntryDependsOnValue.Enabled = false;
                }
            }

            // The Outlook mapping panel simply follows its checkbox.
            this.panelOutlookField.Visible = this.checkMapToOutlookField.Checked;
        }

        /// <summary>
        /// Recomputes the controls for taking a field from a global field. While that option is
        /// checked, the global-field list and the inherited required-entry panels are shown and the
        /// full field details are hidden.
        /// </summary>
        private void FromGlobalCheckChanged()
        {
            this.listGlobalFields.Visible = this.checkUseGlobalField.Checked;

            // The separator appears only for a field that is not itself global, when global fields
            // exist to choose from and none is in use.
            this.panelFromGlobalFieldSeparator.Visible = (!this.IsGlobalField &&
                (this.listGlobalFields.Items.Count > 0) && (!this.checkUseGlobalField.Checked));
            this.panelFromGlobalCheckRequiredEntryDependsOn.Visible = checkUseGlobalField.Checked;
            this.panelFromGlobalListRequiredEntryDependsOnFields.Visible = checkUseGlobalField.Checked;
            this.panelFromGlobalCheckRequiredEntryDependsOnValue.Visible = checkUseGlobalField.Checked;
            this.panelFromGlobalTextRequiredEntryDependsOnValue.Visible = checkUseGlobalField.Checked;
            this.panelAllFieldDetails.Visible = !this.checkUseGlobalField.Checked;

            // The depends-on field list and the value checkbox follow the depends-on checkbox, and
            // the value text box follows the value checkbox.
            this.listFromGlobalRequiredEntryDependsOnFields.Enabled = this.checkFromGlobalRequiredEntryDependsOn.Checked;
            this.checkFromGlobalRequiredEntryDependsOnValue.Enabled = this.checkFromGlobalRequiredEntryDependsOn.Checked;
            this.textFromGlobalRequiredEntryDependsOnValue.Enabled = this.checkFromGlobalRequiredEntryDependsOnValue.Checked;
            // Turning off the depends-on option also clears its value option, so no value
            // condition is left without a field.
            if (!this.checkFromGlobalRequiredEntryDependsOn.Checked)
            {
                this.checkFromGlobalRequiredEntryDependsOnValue.Checked = false;
            }
        }

        /// <summary>
        /// Adjusts the text-format controls. Any format other than free entry hides the multi-line,
        /// choice and first option panels, and only the custom format shows the mask and padding
        /// inputs.
        /// </summary>
        private void UpdateFormat()
        {
            // Multi-line options are shown by default and hidden below for every non-free-entry
            // format.
            panelMultiLineOptions.Visible = true;

            // Only for text formats
            if (wddTextFormat.SelectedValue != CatalogTextFieldFormat.FreeEntry.ToString())
            {
                panelMultiLineOptions.Visible = false;
                panelFieldChoices.Visible = false;
                panelFieldOptions1.Visible = false;
            }
            else if (!checkMultiLineText.Checked)
            {
                // For free entry, choices and the first options panel are reopened only for
                // single-line text. With multi-line checked they are left as they are.
                panelFieldChoices.Visible = true;
                panelFieldOptions1.Visible = true;
            }

            // Only for MASK
            if (wddTextFormat.SelectedValue == CatalogTextFieldFormat.Custom.ToString())
            {
                // A custom mask shows the mask input and padding options, with both padding sides
                // enabled before exclusivity is applied.
                igtxtCustomMask.Visible = true;
                lblCustomMask.Visible = true;
                helpCustomMask.Visible = true;
                panelPaddingOptions.Visible = true;
                checkLeftPad.Enabled = true;
                igtxtLeftPad.Enabled = true;
                checkRightPad.Enabled = true;
                igtxtRightPad.Enabled = true;

                // Only one side may pad at a time. Left padding is tested first, so if both are
                // checked the right side is the one disabled.
                if (checkLeftPad.Checked)
                {
                    checkRightPad.Enabled = false;
                    igtxtRightPad.Enabled = false;
                }
                else if (checkRightPad.Checked)
                {
                    checkLeftPad.Enabled = false;
                    igtxtLeftPad.Enabled = false;
                }
            }
            else
            {
                // Other formats hide the mask and padding inputs but leave their checkbox states
                // unchanged.
                igtxtCustomMask.Visible = false;
                helpCustomMask.Visible = false;
                lblCustomMask.Visible = false;
                panelPaddingOptions.Visible = false;
            }
        }
    }
}
