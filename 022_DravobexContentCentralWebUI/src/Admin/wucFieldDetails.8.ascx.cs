/*
 * Gathers and checks the settings of a document-type field entered in an admin user control, then
 * writes them onto the field being edited (EditField) and its related records.
 * ValidateAndGatherSettings is the entry point: it saves the current trigger-value choices, checks
 * validators, the name, the integration resource and the report templates that use the field, and
 * only then copies the controls onto EditField and settles the choice-list dependency mode.
 * Integration settings live both on EditField and in one supporting list object per integration
 * application type, held in the Supporting...FieldListForGlobalOrNonGlobalLocalField properties.
 * SetFieldFromControls_HandleUseIntegrationDataSource fills the list for the selected type, and
 * DeleteUnneededIntegrationRecords deletes the lists of every other type. Other helpers clear
 * settings, read choice lists from the controls, and keep panel and detail-control visibility in
 * line with the checkboxes.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using Dravobex.ContentCentral.BusinessObjects;
using EntitySpaces.Core;
using Dravobex.ASPNET.Controls;

namespace Dravobex.ContentCentral.WebUI.Admin
{
    public partial class wucFieldDetails : System.Web.UI.UserControl
    {
        // CCWEB-4504: Clears out the 'QB should check for duplicate' setting for another field since
        // there can only be one for each QB resource type. Call this before saving data to the current field.
        private void ClearQBDuplicateSettingsFromRelatedFields()
        {
            // Related fields are either the other global fields, if this is the global field, or
            // the locally defined fields, which is this form will be both the doc type field list
            // and the list quick books field list
            DocTypeFieldCollection docTypeFieldList = new DocTypeFieldCollection();

            // Picks the related set: global non-line-item fields when editing a global field,
            // otherwise the non-line-item fields of all types for the edited document type; with
            // neither, there is nothing to compare and the method does nothing.
            if (IsGlobalField)
            {
                docTypeFieldList.LoadGlobalFields(DocTypeFieldLineItemType.NonLineItem);
            }
            else if (EditDocTypeId != null)
            {
                docTypeFieldList.LoadByDocTypeIdAndFieldType(EditDocTypeId.Value, DocTypeFieldType.All, DocTypeFieldLineItemType.NonLineItem);
            }
            else
            {
                return;
            }

            List<Guid> fieldsToUpdate = new List<Guid>();

            // Collects only other saved fields (non-null Id, not the edited one) whose duplicate
            // check is on and that map any of the four mapping slots to the edited field's current
            // name.
            foreach (DocTypeField field in docTypeFieldList)
            {
                if (field.Id != null && field.Id != EditField.Id)
                {
                    if (field.CheckForQuickBooksDuplicateValue != null)
                    {
                        if (field.CheckForQuickBooksDuplicateValue.Value == true)
                        {
                            if (field.QBFieldMappingVendor == EditField.Name ||
                                field.QBFieldMappingRefNumber == EditField.Name ||
                                field.QBFieldMappingTxnDate == EditField.Name ||
                                field.QBFieldMappingAmount == EditField.Name)
                            {
                                // Ids are gathered first and each field is reloaded by key below,
                                // so the collection being enumerated is never changed during the
                                // loop.
                                fieldsToUpdate.Add(field.Id.Value);
                            }
                        }
                    }
                }
            }

            foreach (Guid fieldId in fieldsToUpdate)
            {
                DocTypeField field = new DocTypeField();

                // A field that no longer loads by its key is skipped; for the rest the flag is
                // switched off and all four mappings are emptied, not only the one that matched,
                // and each field is saved on its own.
                if (field.LoadByPrimaryKey(fieldId))
                {
                    field.CheckForQuickBooksDuplicateValue = false;
                    field.QBFieldMappingVendor = null;
                    field.QBFieldMappingRefNumber = null;
                    field.QBFieldMappingTxnDate = null;
                    field.QBFieldMappingAmount = null;
                    field.Save();
                }
            }
        }

        /// <summary>
        /// Returns true when an integration data source is selected and its settings were copied;
        /// returns false either when the data type belongs to the Epicor pair but another
        /// application type is selected (nothing is changed then), or when no integration source is
        /// used, after the integration settings on EditField have been cleared.
        /// </summary>
        private bool SetFieldFromControls_HandleUseIntegrationDataSource(DocTypeFieldDataType fieldDataType)
        {
            bool returnValue = true;

            if (IntegrationDataSourceIsSelected(fieldDataType))
            {
                Guid? selectedIntegrationApplicationId = integrationApplicationsList.SelectedIntegrationApplicationId;
                IntegrationApplication.ApplicationType? selectedIntegrationApplicationType = integrationApplicationsList.SelectedApplicationType;

                // The data type is matched by its enum name, so only the EpicorNVarchar and
                // EpicorInt values set this flag.
                bool epicorIntegrationApplicationType = fieldDataType.ToString() == "EpicorNVarchar" || fieldDataType.ToString() == "EpicorInt";

                if (epicorIntegrationApplicationType && selectedIntegrationApplicationType != IntegrationApplication.ApplicationType.Epicor)
                {
                    return false;
                }

                EditField.IntegrationDataSourceType = (int)selectedIntegrationApplicationType.Value; // CCWEB-4749: always save integration data source type, even if the field is a global field. Need this later when we determine if this field can be used as a dependent field and if so what the integration app type is.

                if (selectedIntegrationApplicationType != null)
                {
                    switch (selectedIntegrationApplicationType)
                    {
                        case IntegrationApplication.ApplicationType.Workday:
                            {
                                // Each branch reuses the supporting list already held for this
                                // field, or creates one tied to the selected application, resets
                                // its LastCacheRefreshUtc, lets the matching detail control copy
                                // its settings in, and stores it back in the property so that a
                                // later save or DeleteUnneededIntegrationRecords acts on this same
                                // object.
                                DocTypeFieldListWorkday workdayList = this.SupportingWorkdayFieldListForGlobalOrNonGlobalLocalField ?? new DocTypeFieldListWorkday { IntegrationApplicationId = selectedIntegrationApplicationId };
                                workdayList.LastCacheRefreshUtc = Dravobex.ContentCentral.BusinessObjects.DateHelper.GetMinimumTSqlDateUtc();
                                integrationWorkdayFieldDetails.SetFieldFromControls(workdayList);
                                this.SupportingWorkdayFieldListForGlobalOrNonGlobalLocalField = workdayList;
                            }
                            break;
                        case IntegrationApplication.ApplicationType.QuickBooksOnline:
                            {
                                DocTypeFieldListQuickBooksOnline quickBooksOnlineList = this.SupportingQuickBooksOnlineFieldListForGlobalOrNonGlobalLocalField ?? new DocTypeFieldListQuickBooksOnline { IntegrationApplicationId = selectedIntegrationApplicationId };
                                quickBooksOnlineList.LastCacheRefreshUtc = Dravobex.ContentCentral.BusinessObjects.DateHelper.GetMinimumTSqlDateUtc();
                                integrationQuickBooksOnlineFieldDetails.SetFieldFromControls(quickBooksOnlineList);
                                this.SupportingQuickBooksOnlineFieldListForGlobalOrNonGlobalLocalField = quickBooksOnlineList;
                            }
                            break;
                        case IntegrationApplication.ApplicationType.QuickBooksDesktop:
                            {
                                DocTypeFieldListQuickBooksDesktop quickBooksDesktopList = this.SupportingQuickBooksDesktopFieldListForGlobalOrNonGlobalLocalField ?? new DocTypeFieldListQuickBooksDesktop { IntegrationApplicationId = selectedIntegrationApplicationId };
                                quickBooksDesktopList.LastCacheRefreshUtc = Dravobex.ContentCentral.BusinessObjects.DateHelper.GetMinimumTSqlDateUtc();
                                integrationQuickBooksDesktopFieldDetails.SetFieldFromControls(quickBooksDesktopList);
                                this.SupportingQuickBooksDesktopFieldListForGlobalOrNonGlobalLocalField = quickBooksDesktopList;
                            }
                            break;
                        case IntegrationApplication.ApplicationType.Sage50Canada:
                            {
                                DocTypeFieldListSage50Canada sage50CanadaList = this.SupportingSage50CanadaFieldListForGlobalOrNonGlobalLocalField ?? new DocTypeFieldListSage50Canada { IntegrationApplicationId = selectedIntegrationApplicationId };
                                sage50CanadaList.LastCacheRefreshUtc = Dravobex.ContentCentral.BusinessObjects.DateHelper.GetMinimumTSqlDateUtc();
                                integrationSage50CanadaFieldDetails.SetFieldFromControls(sage50CanadaList);
                                this.SupportingSage50CanadaFieldListForGlobalOrNonGlobalLocalField = sage50CanadaList;
                            }
                            break;
                        case IntegrationApplication.ApplicationType.Sage50:
                            {
                                DocTypeFieldListSage50 sage50List = this.SupportingSage50FieldListForGlobalOrNonGlobalLocalField ?? new DocTypeFieldListSage50 { IntegrationApplicationId = selectedIntegrationApplicationId };
                                sage50List.LastCacheRefreshUtc = Dravobex.ContentCentral.BusinessObjects.DateHelper.GetMinimumTSqlDateUtc();
                                integrationSage50FieldDetails.SetFieldFromControls(sage50List);
                                this.SupportingSage50FieldListForGlobalOrNonGlobalLocalField = sage50List;
                            }
                            break;
                        case IntegrationApplication.ApplicationType.Epicor:
                            {
                                DocTypeFieldListEpicor epicorList = this.SupportingEpicorFieldListForGlobalOrNonGlobalLocalField ?? new DocTypeFieldListEpicor { IntegrationApplicationId = selectedIntegrationApplicationId };
                                epicorList.LastCacheRefreshUtc = Dravobex.ContentCentral.BusinessObjects.DateHelper.GetMinimumTSqlDateUtc();
                                integrationEpicorFieldDetails.SetFieldFromControls(epicorList);
                                this.SupportingEpicorFieldListForGlobalOrNonGlobalLocalField = epicorList;
                            }
                            break;
                    }
                }
            }
            else
            {
                ClearOutIntegrationSettings();

                returnValue = false;
            }

            return returnValue;
        }

        /// <summary>
        /// Empties both the external-data-source and the integration settings on EditField; it only
        /// touches the in-memory field and saves nothing.
        /// </summary>
        private void ClearOutExternalDataSourceAndIntegrationSettings()
        {
            ClearOutExternalDataSourceSettings();
            ClearOutIntegrationSettings();
        }

        private void ClearOutExternalDataSourceSettings()
        {
            EditField.ChoiceListFromExternalDataSource = false;
            EditField.ExternalDataSource = null;
            EditField.ExternalDataTable = null;
            EditField.ExternalDataColumn = null;
        }

        /// <summary>
        /// Besides emptying the source and its type, switches off ChoiceListFromIntegration, so the
        /// field stops drawing its choices from an integration.
        /// </summary>
        private void ClearOutIntegrationSettings()
        {
            EditField.IntegrationDataSource = null;
            EditField.IntegrationDataSourceType = null;
            EditField.ChoiceListFromIntegration = false;
        }

        /// <summary>
        /// Builds the choice set for one trigger value. The plain choices always come from the text
        /// box; in dependent external-source mode the source, table and column are added, and in
        /// dependent integration mode the application id and filter parameters are added. Returns
        /// null when the active mode lacks any of its required values, so a null result means
        /// incomplete settings. When neither dependent mode is on, only the text-box choices are
        /// returned.
        /// </summary>
        private DocTypeField.SelectiveFieldChoices GetSelectiveFieldChoicesFromControl(string parentTriggerValue = null, string triggerValue = null)
        {
            DocTypeField.SelectiveFieldChoices choices = new DocTypeField.SelectiveFieldChoices()
            {
                FieldChoices = GetFieldChoicesFromControl()
            };

            if (checkUseExternalDataSource.Checked && wucExternalDataSourceFieldDetailsDependsOnField.Checked)
            {
                string externalDataSourceIdString = wucFieldChoicesFieldDetailsExternalDataSource.SelectedExternalDataSource;

                // A null selection yields a null source; a non-null string must be in a Guid
                // format, because the Guid constructor throws FormatException otherwise.
                choices.ExternalDataSource = externalDataSourceIdString != null ? new Guid(externalDataSourceIdString) : default(Guid?);
                choices.ExternalDataTable = wucFieldChoicesFieldDetailsExternalDataSource.SelectedExternalTable;
                choices.ExternalDataColumn = wucFieldChoicesFieldDetailsExternalDataSource.SelectedExternalColumn;

                if (choices.ExternalDataSource == null || string.IsNullOrEmpty(choices.ExternalDataTable) || string.IsNullOrEmpty(choices.ExternalDataColumn))
                {
                    return null;
                }
            }
            else if (checkUseIntegrationDataSource.Checked && wucIntegrationFieldDetailsDependsOnField.Checked)
            {
                choices.IntegrationApplicationId = fieldChoicesIntegrationApplicationsList.SelectedIntegrationApplicationId;
                // The filter parameters depend on the trigger pair passed in, so a call without
                // the pair builds them from null values.
                choices.IntegrationFilterParameters = GetIntegrationFilterParameters(parentTriggerValue, triggerValue);

                if (choices.IntegrationApplicationId == null || string.IsNullOrEmpty(choices.IntegrationFilterParameters))
                {
                    return null;
                }
            }

            return choices;
        }

        /// <summary>
        /// Splits on CRLF only and drops empty lines; lines that fail the XSS check are dropped
        /// silently, and the rest are trimmed after the check. For example, "Red\r\n\r\n Blue "
        /// gives ["Red", "Blue"], while text joined by a bare "\n" stays one entry.
        /// </summary>
        private List<string> GetFieldChoicesFromControl()
        {
            string fieldChoicesRaw = textFieldChoices.Text;
            string[] fieldChoices = fieldChoicesRaw.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            List<string> choicesList = new List<string>();

            foreach (string fieldChoice in fieldChoices)
            {
                if (BusinessObjects.Security.StringIsXssSafe(fieldChoice))
                {
                    choicesList.Add(fieldChoice.Trim());
                }
            }

            return choicesList;
        }

        /// <summary>
        /// Recomputes panel visibility and then calls the change handlers directly with dummy event
        /// arguments, so visibility follows the current control values without a real postback
        /// event.
        /// </summary>
        private void SetControlsVisibilityAndEnabledStatus()
        {
            // The global-field panels are shown only for a local field and only when at least one
            // global field is listed to pick from.
            panelFromGlobalField.Visible = !IsGlobalField && listGlobalFields.Items.Count > 0;
            panelAutoIncrementFromGlobal.Visible = !IsGlobalField && GlobalField != null && GlobalField.AutoIncrement.Value;
            panelFromGlobalFieldSeparator.Visible = !IsGlobalField && listGlobalFields.Items.Count > 0;

            // Dependent fields are shown only for a global field that has already been saved.
            panelDependentFields.Visible = IsGlobalField && !IsNew;

            UpdateFormat();
            checkUseGlobalField_CheckedChanged(null, new EventArgs());
            checkMultiLineText_CheckedChanged(this, new EventArgs());
            checkAutoCaptureDate_CheckedChanged(this, new EventArgs());
            listFieldType_SelectedIndexChanged(this, new EventArgs());

            CheckChanged();

            // Runs after the handler calls and CheckChanged, so an active choice-list filter hides
            // the field choices whatever visibility those calls set.
            if (checkUseChoiceListFilter != null && checkUseChoiceListFilter.Checked)
            {
                panelFieldChoices.Visible = false;
            }
        }

        /// <summary>
        /// Returns true only after every check passes and the settings have been copied onto
        /// EditField. On false, EditField is left unchanged and an error label or panel is shown,
        /// except when the page validators have already failed.
        /// </summary>
        public bool ValidateAndGatherSettings()
        {
            // The choices typed for the currently selected trigger value are saved first, and only
            // when the selected value splits into exactly a parent trigger and a trigger value, so
            // they are kept even if a later check stops the save.
            if (checkUseIntegrationDataSource.Checked && wucIntegrationFieldDetailsDependsOnField.Checked && !string.IsNullOrEmpty(listFieldChoiceListTriggerValue.SelectedValue))
            {
                string[] parentTrigAndTrigValue = GetParentTriggerValueAndTriggerValueFromSelectedValue(listFieldChoiceListTriggerValue.SelectedValue);

                if (parentTrigAndTrigValue.Length == 2)
                {
                    SaveCurrentFieldChoices(parentTrigAndTrigValue[0], parentTrigAndTrigValue[1]);
                }
            }

            // The existing comment explains these three lines: validators for padding and the
            // custom mask are switched off when their option is not in use.
            if (!checkLeftPad.Checked) //controls are inside hiding panels so they'll fire if previously unchecked
                requiredFieldValidatorLeftPad.Enabled = false;
            if (!checkRightPad.Checked)
                requiredFieldValidatorRightPad.Enabled = false;
            if (wddTextFormat.SelectedValue != CatalogTextFieldFormat.Custom.ToString())
                requiredFieldValidatorCustomMask.Enabled = false;

            if (this.Page.IsValid == false)
                return false;

            labelNameError.Visible = false;
            labelGlobalNameError.Visible = false;

            if (textFieldName.Text.Trim().Length < 1) //shouldn't happen, due to validator control
            {
                labelNameError.Visible = true;
                labelGlobalNameError.Visible = true;
                return false;
            }

            // In dependent integration mode a parent field must be chosen; the error label is
            // reset when it is, so a message from an earlier attempt does not stay on screen.
            if (checkUseIntegrationDataSource.Checked && wucIntegrationFieldDetailsDependsOnField.Checked)
            {
                if (String.IsNullOrEmpty(wucIntegrationFieldDetailsDependsOnField.SelectedValue))
                {
                    labelIntegrationDependsOnError.Visible = true;
                    return false;
                }
                else
                {
                    labelIntegrationDependsOnError.Visible = false;
                }
            }
            
            if (this.checkUseIntegrationDataSource.Checked)
            {
                if (this.integrationApplicationsList.SelectedIntegrationApplicationId.HasValue)
                {
                    IntegrationApplication.ApplicationType? selectedApplicationType = this.integrationApplicationsList.SelectedApplicationType;

                    //CCWEB-4223: when either QuickBooks Online and QuickBooks Desktop integrations are selected,
                    //require a resource and field, instead of silently saving a field with no settings (and which will retrieve no possible choices)
                    
                    if (selectedApplicationType != null)
                    {
                        bool resourceAndFieldSelected = true;
                        string requiredResouceAndFieldError = "";

                        // Only the two QuickBooks application types require a resource type and a
                        // field, and only while their detail control is visible; every other type
                        // passes this check. For example, a chosen resource type with an empty
                        // field gives false and shows the message.
                        switch (selectedApplicationType)
                        {
                            case IntegrationApplication.ApplicationType.QuickBooksOnline:
                                if (this.integrationQuickBooksOnlineFieldDetails.Visible)
                                {
                                    resourceAndFieldSelected = !String.IsNullOrEmpty(this.integrationQuickBooksOnlineFieldDetails.ResourceType) && !String.IsNullOrEmpty(this.integrationQuickBooksOnlineFieldDetails.Field);
                                    requiredResouceAndFieldError = "Please select both Resource Type and Field for the integration.";
                                }
                                break;
                            case IntegrationApplication.ApplicationType.QuickBooksDesktop:
                                if (this.integrationQuickBooksDesktopFieldDetails.Visible)
                                {
                                    resourceAndFieldSelected = !String.IsNullOrEmpty(this.integrationQuickBooksDesktopFieldDetails.ResourceType) && !String.IsNullOrEmpty(this.integrationQuickBooksDesktopFieldDetails.Field);
                                    requiredResouceAndFieldError = "Please select both Resource Type and Field for the integration.";
                                }
                                break;
                        }

                        if (!resourceAndFieldSelected)
                        {
                            labelError.Text = requiredResouceAndFieldError;
                            panelError.Visible = true;

                            return false;
                        }
                    }
                }
            }

            string name = textFieldName.Text.Trim();

            // A new field must not share its trimmed name with any field of the document type. An
            // existing field is checked only when the name changed, so keeping its own name never
            // counts as a clash.
            if (IsNew)
            {
                DocTypeField field = new DocTypeField();

                if (field.LoadByDocTypeAndName(EditDocTypeId, name))
                {
                    labelNameError.Visible = true;
                    labelGlobalNameError.Visible = true;
                    return false;
                }
            }
            else
            {
                if (EditField.Name != name)
                {
                    DocTypeField field = new DocTypeField();

                    if (field.LoadByDocTypeAndName(EditDocTypeId, name))
                    {
                        labelNameError.Visible = true;
                        labelGlobalNameError.Visible = true;
                        return false;
                    }
                }
            }

            // Changing the data type of a saved field is refused when any report template uses it;
            // the error lists the localized message and then each template name, each followed by
            // a line break.
            if (!IsNew && GetSelectedDocTypeFieldDataType() != this.EditField.DataTypeEnum)
            {
                Dictionary<Guid, string> templatesUsingField = DocTypeFieldCollection.GetReportTemplatesByDocTypeField(this.EditField.Id.Value);

                if (templatesUsingField.Count > 0)
                {
                    // field can't me changed since it's used by one or more report templates
                    this.labelError.Text = this.GetLocalResourceObject("SR_ReportTemplatesUsingField").ToString() + "<br />";

                    foreach (KeyValuePair<Guid, string> templateLink in templatesUsingField)
                    {
                        this.labelError.Text += templateLink.Value + "<br />";
                    }

                    panelError.Visible = true;
                    return false;
                }
            }

            // The dependency mode is set after the other settings are copied, so its result is
            // final for this save.
            SetFieldFromControls();
            ApplyChoiceListDependencyMode();

            return true;
        }

        /// <summary>
        /// Sets the choice-list dependency mode in priority order. A dependent external source with
        /// the choice-list filter gives Criteria and clears the parent field id. Any other
        /// dependency, whether entry list, integration or external source without the filter, gives
        /// ParentValue and leaves the parent id as it is. With no dependency the mode is null. For
        /// example, external source plus depends-on with the filter unchecked gives ParentValue.
        /// Unset controls count as unchecked.
        /// </summary>
        private void ApplyChoiceListDependencyMode()
        {
            if (this.EditField == null)
            {
                return;
            }

            bool useEntryList = checkUseEntryList != null && checkUseEntryList.Checked;
            bool useEntryListDependency = useEntryList && this.wucUseEntryListFieldDetailsDependsOnField != null && this.wucUseEntryListFieldDetailsDependsOnField.Checked;
            bool useIntegrationDependency = this.checkUseIntegrationDataSource != null && this.checkUseIntegrationDataSource.Checked && this.wucIntegrationFieldDetailsDependsOnField != null && this.wucIntegrationFieldDetailsDependsOnField.Checked;
            bool useExternalDataSource = this.checkUseExternalDataSource != null && this.checkUseExternalDataSource.Checked;
            bool useExternalDependency = useExternalDataSource && this.wucExternalDataSourceFieldDetailsDependsOnField != null && this.wucExternalDataSourceFieldDetailsDependsOnField.Checked;
            bool useExternalChoiceListFilter = useExternalDependency && this.checkUseChoiceListFilter != null && this.checkUseChoiceListFilter.Checked;
            bool useExternalParentChoices = useExternalDependency && !useExternalChoiceListFilter;

            if (useExternalChoiceListFilter)
            {
                this.EditField.ChoiceListDependencyModeEnum = DocTypeField.ChoiceListDependencyModeType.Criteria;
                this.EditField.FieldChoicesDependOnDocTypeFieldId = null;
                return;
            }

            if (useEntryListDependency || useIntegrationDependency || useExternalParentChoices)
            {
                this.EditField.ChoiceListDependencyModeEnum = DocTypeField.ChoiceListDependencyModeType.ParentValue;
                return;
            }

            this.EditField.ChoiceListDependencyModeEnum = null;
        }

        /// <summary>
        /// Keeps at most the supporting list that belongs to the selected application type and
        /// deletes each other list that exists, by marking it deleted and saving it. With the
        /// integration source unchecked, every list is deleted.
        /// </summary>
        private void DeleteUnneededIntegrationRecords()
        {
            bool deleteWorkday = false;
            bool deleteQuickBooksOnline = false;
            bool deleteQuickBooksDesktop = false;
            bool deleteSage50 = false;
            bool deleteSage50Canada = false;
            bool deleteEpicor = false;

            if (this.checkUseIntegrationDataSource.Checked)
            {
                // When the integration source is checked but no application type is selected, the
                // null type differs from every member, so all six flags become true. With
                // QuickBooksOnline selected, only its list survives.
                deleteWorkday = this.integrationApplicationsList.SelectedApplicationType != IntegrationApplication.ApplicationType.Workday;
                deleteQuickBooksOnline = this.integrationApplicationsList.SelectedApplicationType != IntegrationApplication.ApplicationType.QuickBooksOnline;
                deleteQuickBooksDesktop = this.integrationApplicationsList.SelectedApplicationType != IntegrationApplication.ApplicationType.QuickBooksDesktop;
                deleteSage50 = this.integrationApplicationsList.SelectedApplicationType != IntegrationApplication.ApplicationType.Sage50;
                deleteSage50Canada = this.integrationApplicationsList.SelectedApplicationType != IntegrationApplication.ApplicationType.Sage50Canada;
                deleteEpicor = this.integrationApplicationsList.SelectedApplicationType != IntegrationApplication.ApplicationType.Epicor;
            }
            else
            {
                deleteWorkday = true;
                deleteQuickBooksOnline = true;
                deleteQuickBooksDesktop = true;
                deleteSage50 = true;
                deleteSage50Canada = true;
                deleteEpicor = true;
            }
            if (deleteWorkday && this.SupportingWorkdayFieldListForGlobalOrNonGlobalLocalField != null)
            {
                this.SupportingWorkdayFieldListForGlobalOrNonGlobalLocalField.MarkAsDeleted();
                this.SupportingWorkdayFieldListForGlobalOrNonGlobalLocalField.Save();
            }
            if (deleteQuickBooksOnline && this.SupportingQuickBooksOnlineFieldListForGlobalOrNonGlobalLocalField != null)
            {
                this.SupportingQuickBooksOnlineFieldListForGlobalOrNonGlobalLocalField.MarkAsDeleted();
                this.SupportingQuickBooksOnlineFieldListForGlobalOrNonGlobalLocalField.Save();
            }
            if (deleteQuickBooksDesktop && this.SupportingQuickBooksDesktopFieldListForGlobalOrNonGlobalLocalField != null)
            {
                this.SupportingQuickBooksDesktopFieldListForGlobalOrNonGlobalLocalField.MarkAsDeleted();
                this.SupportingQuickBooksDesktopFieldListForGlobalOrNonGlobalLocalField.Save();
            }
            if (deleteSage50 && this.SupportingSage50FieldListForGlobalOrNonGlobalLocalField != null)
            {
                this.SupportingSage50FieldListForGlobalOrNonGlobalLocalField.MarkAsDeleted();
                this.SupportingSage50FieldListForGlobalOrNonGlobalLocalField.Save();
            }
            if (deleteSage50Canada && this.SupportingSage50CanadaFieldListForGlobalOrNonGlobalLocalField != null)
            {
                this.SupportingSage50CanadaFieldListForGlobalOrNonGlobalLocalField.MarkAsDeleted();
                this.SupportingSage50CanadaFieldListForGlobalOrNonGlobalLocalField.Save();
            }
            if (deleteEpicor && this.SupportingEpicorFieldListForGlobalOrNonGlobalLocalField != null)
            {
                this.SupportingEpicorFieldListForGlobalOrNonGlobalLocalField.MarkAsDeleted();
                this.SupportingEpicorFieldListForGlobalOrNonGlobalLocalField.Save();
            }
        }
        //CCWEB-3837: ensure trigger value drop-down refreshed when External Data Source setting changed
        protected void wucExternalDataSourceFieldDetailsDependsOnField_CheckedChanged(object sender, EventArgs e)
        {
            CheckChanged();
            PopulateFieldChoiceTriggerValueList();
            bool dependentOn = this.wucExternalDataSourceFieldDetailsDependsOnField.Checked;
            panelDependencySubOptions.Visible = dependentOn;
            if (!dependentOn)
            {
                checkUseChoiceListFilter.Checked = false;
                panelChoiceListFilter.Visible = false;
                this.wucExternalDataSourceFieldDetailsDependsOnField.ShowDropdown = true;
            }
        }

        protected void wucExternalDataSourceFieldDetailsFieldChoiceDependsOn_SelectedFieldIndexChanged(object sender, EventArgs e)
        {
            PopulateFieldChoiceTriggerValueList();
        }

        private void PopulateFieldChoiceExternalDataSourceValues()
        {
        }

        /// <summary>
        /// Handles the main integration picker and the field-choices picker on their own: in each
        /// group only the detail control for the selected type is made visible. When a picker has
        /// no application or type, the visibility of its group is left as it is.
        /// </summary>
        private void EnsureIntegrationSubControlsVisible()
        {
            if (this.integrationApplicationsList.SelectedIntegrationApplicationId.HasValue)
            {
                IntegrationApplication.ApplicationType? selectedApplicationType = this.integrationApplicationsList.SelectedApplicationType;

                if (selectedApplicationType.HasValue)
                {
                    this.integrationWorkdayFieldDetails.Visible = (selectedApplicationType.Value == IntegrationApplication.ApplicationType.Workday);
                    this.integrationQuickBooksOnlineFieldDetails.Visible = (selectedApplicationType.Value == IntegrationApplication.ApplicationType.QuickBooksOnline);
                    this.integrationQuickBooksDesktopFieldDetails.Visible = (selectedApplicationType.Value == IntegrationApplication.ApplicationType.QuickBooksDesktop);
                    this.integrationSage50FieldDetails.Visible = (selectedApplicationType.Value == IntegrationApplication.ApplicationType.Sage50);
                    this.integrationSage50CanadaFieldDetails.Visible = (selectedApplicationType.Value == IntegrationApplication.ApplicationType.Sage50Canada);
                    this.integrationEpicorFieldDetails.Visible = (selectedApplicationType.Value == IntegrationApplication.ApplicationType.Epicor);
                }
            }

            if (this.fieldChoicesIntegrationApplicationsList.SelectedIntegrationApplicationId.HasValue)
            {
                IntegrationApplication.ApplicationType? selectedApplicationType = this.fieldChoicesIntegrationApplicationsList.SelectedApplicationType;

                if (selectedApplicationType.HasValue)
                {
                    this.fieldChoicesIntegrationWorkdayFieldDetails.Visible = (selectedApplicationType.Value == IntegrationApplication.ApplicationType.Workday);
                    this.fieldChoicesIntegrationQuickBooksOnlineFieldDetails.Visible = (selectedApplicationType.Value == IntegrationApplication.ApplicationType.QuickBooksOnline);
                    this.fieldChoicesIntegrationQuickBooksDesktopFieldDetails.Visible = (selectedApplicationType.Value == IntegrationApplication.ApplicationType.QuickBooksDesktop);
                    this.fieldChoicesIntegrationSage50FieldDetails.Visible = (selectedApplicationType.Value == IntegrationApplication.ApplicationType.Sage50);
                    this.fieldChoicesIntegrationSage50CanadaFieldDetails.Visible = (selectedApplicationType.Value == IntegrationApplication.ApplicationType.Sage50Canada);
                    this.fieldChoicesIntegrationEpicorFieldDetails.Visible = (selectedApplicationType.Value == IntegrationApplication.ApplicationType.Epicor);
                }
            }
        }
    }
}
