using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Integration.Workday.UI;
using Dravobex.ContentCentral.WebUI;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Infragistics.WebUI.WebDataInput;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.UI.WebControls;

namespace Dravobex.ContentCentral.WebUI.Admin
{
    public partial class wucFieldDetails : System.Web.UI.UserControl
    {
        #region Field-specific control methods
        /// <summary>
        /// Handles a new selection in the field's own integration application list. It loads the
        /// detail control that matches the application type and hides the other five.
        /// </summary>
        protected void integrationApplicationsList_SelectedIndexChanged(object sender, wucIntegrationApplicationsList.SelectedIndexChangedEventArgs e)
        {
            Guid integrationApplicationId = e.IntegrationApplicationId;

            // Only show the control that corresponds with the integration application type
            bool showWorkday = false;
            bool showQuickBooksOnline = false;
            bool showQuickBooksDesktop = false;
            bool showSage50US = false;
            bool showSage50Canada = false;
            bool showEpicor = false;

            // The Workday, QuickBooks Online and QuickBooks Desktop controls are cleared when the
            // edited field has no loaded integration data source. The QuickBooks controls are also
            // cleared when their ResourceType is still empty, so a QuickBooks control with nothing
            // chosen is reset even on a loaded field.
            bool clearFields = !EditFieldHasIntegrationDataSourceAndItIsLoaded
                || (e.ApplicationType == IntegrationApplication.ApplicationType.QuickBooksDesktop
                && string.IsNullOrEmpty(integrationQuickBooksDesktopFieldDetails.ResourceType))
                || (e.ApplicationType == IntegrationApplication.ApplicationType.QuickBooksOnline
                && string.IsNullOrEmpty(integrationQuickBooksOnlineFieldDetails.ResourceType));

            // Each case builds a new field list object that carries only the selected application
            // id and passes it to the matching detail control. The show flag set in that case
            // drives the visibility block after the switch.
            switch (e.ApplicationType)
            {
                case IntegrationApplication.ApplicationType.Workday:
                    showWorkday = true;

                    var fieldListWorkday = new DocTypeFieldListWorkday { IntegrationApplicationId = integrationApplicationId };
                    integrationWorkdayFieldDetails.SetControlsFromField(fieldListWorkday, clearFields);

                    break;
                case IntegrationApplication.ApplicationType.QuickBooksOnline:
                    showQuickBooksOnline = true;

                    var fieldListQuickBooksOnline = new DocTypeFieldListQuickBooksOnline { IntegrationApplicationId = integrationApplicationId };
                    integrationQuickBooksOnlineFieldDetails.SetControlsFromField(fieldListQuickBooksOnline, clearFields);

                    break;
                case IntegrationApplication.ApplicationType.QuickBooksDesktop:
                    showQuickBooksDesktop = true;

                    var fieldListQuickBooksDesktop = new DocTypeFieldListQuickBooksDesktop { IntegrationApplicationId = integrationApplicationId };
                    integrationQuickBooksDesktopFieldDetails.SetControlsFromField(fieldListQuickBooksDesktop, clearFields);

                    break;
                case IntegrationApplication.ApplicationType.Sage50:
                    showSage50US = true;

                    var fieldListSage50 = new DocTypeFieldListSage50 { IntegrationApplicationId = integrationApplicationId };
                    // The Sage 50, Sage 50 Canada and Epicor controls always receive true here,
                    // whatever clearFields holds.
                    integrationSage50FieldDetails.SetControlsFromField(fieldListSage50, true);

                    break;
                case IntegrationApplication.ApplicationType.Sage50Canada:
                    showSage50Canada = true;

                    var fieldListSage50Canada = new DocTypeFieldListSage50Canada() { IntegrationApplicationId = integrationApplicationId };
                    integrationSage50CanadaFieldDetails.SetControlsFromField(fieldListSage50Canada, true);

                    break;
                case IntegrationApplication.ApplicationType.Epicor:
                    showEpicor = true;

                    var fieldListEpicor = new DocTypeFieldListEpicor() { IntegrationApplicationId = integrationApplicationId };
                    integrationEpicorFieldDetails.SetControlsFromField(fieldListEpicor, true);

                    break;
            }

            // Visibility is set after the switch for all six controls, so a type outside the six
            // cases leaves every detail control hidden.
            integrationWorkdayFieldDetails.Visible = showWorkday;
            integrationQuickBooksOnlineFieldDetails.Visible = showQuickBooksOnline;
            integrationQuickBooksDesktopFieldDetails.Visible = showQuickBooksDesktop;
            integrationSage50FieldDetails.Visible = showSage50US;
            integrationSage50CanadaFieldDetails.Visible = showSage50Canada;
            integrationEpicorFieldDetails.Visible = showEpicor;
        }
        #endregion

        #region Selective Field Choices
        /// <summary>
        /// Handles the integration application list for the dependent (selective) field choices. It
        /// mirrors the field-level handler but targets the fieldChoices-prefixed detail controls.
        /// </summary>
        protected void fieldChoicesIntegrationApplicationsList_SelectedIndexChanged(object sender, wucIntegrationApplicationsList.SelectedIndexChangedEventArgs e)
        {
            Guid integrationApplicationId = e.IntegrationApplicationId;

            // Only show the control that corresponds with the integration application type
            bool showWorkday = false;
            bool showQuickBooksOnline = false;
            bool showQuickBooksDesktop = false;
            bool showSage50US = false;
            bool showSage50Canada = false;
            bool showEpicor = false;

            // Only clear the fields on the first load when the edited field has no integration data source loaded
            bool clearFields = !EditFieldHasIntegrationDataSourceAndItIsLoaded && !IsPostBack;

            // clearFields can only be true on the first request, so a postback that changes the
            // application keeps what the user has already entered in the Workday and QuickBooks
            // controls. The Sage and Epicor cases below pass true regardless.
            switch (e.ApplicationType)
            {
                case IntegrationApplication.ApplicationType.Workday:
                    showWorkday = true;

                    var fieldListWorkday = new DocTypeFieldListWorkday { IntegrationApplicationId = integrationApplicationId };
                    fieldChoicesIntegrationWorkdayFieldDetails.SetControlsFromField(fieldListWorkday, clearFields);

                    break;
                case IntegrationApplication.ApplicationType.QuickBooksOnline:
                    showQuickBooksOnline = true;

                    var fieldListQuickBooksOnline = new DocTypeFieldListQuickBooksOnline { IntegrationApplicationId = integrationApplicationId };
                    fieldChoicesIntegrationQuickBooksOnlineFieldDetails.SetControlsFromField(fieldListQuickBooksOnline, clearFields);

                    break;
                case IntegrationApplication.ApplicationType.QuickBooksDesktop:
                    showQuickBooksDesktop = true;

                    var fieldListQuickBooksDesktop = new DocTypeFieldListQuickBooksDesktop { IntegrationApplicationId = integrationApplicationId };
                    fieldChoicesIntegrationQuickBooksDesktopFieldDetails.SetControlsFromField(fieldListQuickBooksDesktop, clearFields);

                    break;
                case IntegrationApplication.ApplicationType.Sage50:
                    showSage50US = true;

                    var fieldListSage50 = new DocTypeFieldListSage50 { IntegrationApplicationId = integrationApplicationId };
                    fieldChoicesIntegrationSage50FieldDetails.SetControlsFromField(fieldListSage50, true);

                    break;
                case IntegrationApplication.ApplicationType.Sage50Canada:
                    showSage50Canada = true;

                    var fieldListSage50Canada = new DocTypeFieldListSage50Canada() { IntegrationApplicationId = integrationApplicationId };
                    fieldChoicesIntegrationSage50CanadaFieldDetails.SetControlsFromField(fieldListSage50Canada, true);

                    break;
                case IntegrationApplication.ApplicationType.Epicor:
                    showEpicor = true;

                    var fieldListEpicor = new DocTypeFieldListEpicor() { IntegrationApplicationId = integrationApplicationId };
                    fieldChoicesIntegrationEpicorFieldDetails.SetControlsFromField(fieldListEpicor, true);

                    break;
            }

            fieldChoicesIntegrationWorkdayFieldDetails.Visible = showWorkday;
            fieldChoicesIntegrationQuickBooksOnlineFieldDetails.Visible = showQuickBooksOnline;
            fieldChoicesIntegrationQuickBooksDesktopFieldDetails.Visible = showQuickBooksDesktop;
            fieldChoicesIntegrationSage50FieldDetails.Visible = showSage50US;
            fieldChoicesIntegrationSage50CanadaFieldDetails.Visible = showSage50Canada;
            fieldChoicesIntegrationEpicorFieldDetails.Visible = showEpicor;
        }

        /// <summary>
        /// Builds the JSON integration filter parameters for the current field from whichever
        /// detail control is active. It returns null when no application is selected or when the
        /// resource type or field is empty. The optional trigger values select which stored
        /// selective choice supplies LastCacheRefreshUtc.
        /// </summary>
        private string GetIntegrationFilterParameters(string parentTriggerValue = null, string triggerValue = null)
        {
            // The field counts as dependent only when its integration choices depend on another
            // field and the choices panel is visible. When either condition fails, the field-level
            // controls are read instead.
            var isDependentField = wucIntegrationFieldDetailsDependsOnField.Checked && panelFieldChoicesIntegrationControls.Visible;

            // The other information is on the control; integration filter parameters are only built from here, filling in values that we have internally
            IntegrationApplication.ApplicationType? integrationApplicationType = isDependentField
                ? fieldChoicesIntegrationApplicationsList.SelectedApplicationType
                : integrationApplicationsList.SelectedApplicationType;

            // Returns null with no application selected, so callers get null rather than an empty
            // JSON object.
            if (integrationApplicationType == null)
            {
                return null;
            }

            string resourceType = "";
            string resourceField = "";

            switch (integrationApplicationType.Value)
            {
                case IntegrationApplication.ApplicationType.Workday:
                    if (isDependentField)
                    {
                        // Workday keeps its resource type as three pipe-joined parts,
                        // "ServiceType|Service|ServiceOperation"; SetIntegrationFilterParameters
                        // splits this string apart again. Because the two pipes are always
                        // present, this string is never empty, so for Workday only an empty Field
                        // triggers the null return below.
                        resourceType = fieldChoicesIntegrationWorkdayFieldDetails.ServiceType + "|" + fieldChoicesIntegrationWorkdayFieldDetails.Service + "|" + fieldChoicesIntegrationWorkdayFieldDetails.ServiceOperation;
                        resourceField = fieldChoicesIntegrationWorkdayFieldDetails.Field;
                    }
                    else
                    {
                        resourceType = integrationWorkdayFieldDetails.ServiceType + "|" + integrationWorkdayFieldDetails.Service + "|" + integrationWorkdayFieldDetails.ServiceOperation;
                        resourceField = integrationWorkdayFieldDetails.Field;
                    }

                    break;
                case IntegrationApplication.ApplicationType.QuickBooksOnline:
                    if (isDependentField)
                    {
                        resourceType = fieldChoicesIntegrationQuickBooksOnlineFieldDetails.ResourceType;
                        resourceField = fieldChoicesIntegrationQuickBooksOnlineFieldDetails.Field;
                    }
                    else
                    {
                        resourceType = integrationQuickBooksOnlineFieldDetails.ResourceType;
                        resourceField = integrationQuickBooksOnlineFieldDetails.Field;
                    }

                    break;
                case IntegrationApplication.ApplicationType.QuickBooksDesktop:
                    if (isDependentField)
                    {
                        resourceType = fieldChoicesIntegrationQuickBooksDesktopFieldDetails.ResourceType;
                        resourceField = fieldChoicesIntegrationQuickBooksDesktopFieldDetails.Field;
                    }
                    else
                    {
                        resourceType = integrationQuickBooksDesktopFieldDetails.ResourceType;
                        resourceField = integrationQuickBooksDesktopFieldDetails.Field;
                    }

                    break;
                case IntegrationApplication.ApplicationType.Sage50:
                    if (isDependentField)
                    {
                        resourceType = fieldChoicesIntegrationSage50FieldDetails.ResourceType;
                        resourceField = fieldChoicesIntegrationSage50FieldDetails.Field;
                    }
                    else
                    {
                        resourceType = integrationSage50FieldDetails.ResourceType;
                        resourceField = integrationSage50FieldDetails.Field;
                    }

                    break;
                case IntegrationApplication.ApplicationType.Sage50Canada:
                    if (isDependentField)
                    {
                        resourceType = fieldChoicesIntegrationSage50CanadaFieldDetails.ResourceType;
                        resourceField = fieldChoicesIntegrationSage50CanadaFieldDetails.Field;
                    }
                    else
                    {
                        resourceType = integrationSage50CanadaFieldDetails.ResourceType;
                        resourceField = integrationSage50CanadaFieldDetails.Field;
                    }

                    break;
                case IntegrationApplication.ApplicationType.Epicor:
                    if (isDependentField)
                    {
                        resourceType = fieldChoicesIntegrationEpicorFieldDetails.ResourceType;
                        resourceField = fieldChoicesIntegrationEpicorFieldDetails.Field;
                    }
                    else
                    {
                        resourceType = integrationEpicorFieldDetails.ResourceType;
                        resourceField = integrationEpicorFieldDetails.Field;
                    }

                    break;
            }

            // A missing resource type or field means the user has not finished choosing, so no
            // parameters are produced.
            if (string.IsNullOrEmpty(resourceType) || string.IsNullOrEmpty(resourceField))
            {
                return null;
            }

            // AdditionalFilters starts empty; this method fills in only the resource type, the
            // resource field and, for dependent fields, the cache refresh time.
            var filters = new DocTypeField.IntegrationFilterParametersData
            {
                ResourceType = resourceType,
                ResourceField = resourceField,
                AdditionalFilters = new Dictionary<string, object>()
            };

            // For a dependent field, the last cache refresh time is carried over from the
            // parameters already stored for the same parent/trigger pair. This keeps that time
            // from being lost when the parameters are rebuilt.
            if (isDependentField)
            {
                // Find existing Integration Filter Parameters for cache refresh information, if they exist and can be discovered
                var useParentTriggerValue = parentTriggerValue;
                var useTriggerValue = triggerValue;

                // When the caller did not pass both trigger values, the selected item in the
                // trigger value list is used. Its value is split back into the parent trigger
                // value and the trigger value.
                if (string.IsNullOrEmpty(useParentTriggerValue) ||
                    string.IsNullOrEmpty(useTriggerValue))
                {
                    if (!string.IsNullOrEmpty(listFieldChoiceListTriggerValue.SelectedValue))
                    {
                        var selectedValues = GetParentTriggerValueAndTriggerValueFromSelectedValue(listFieldChoiceListTriggerValue.SelectedValue);

                        // Only a split that yields exactly two parts is used; any other result
                        // leaves the caller's values, or nulls, in place, so the lookup below is
                        // skipped.
                        if (selectedValues.Length == 2)
                        {
                            useParentTriggerValue = selectedValues[0];
                            useTriggerValue = selectedValues[1];
                        }
                    }
                }

                // Both levels of _selectiveFieldChoices are checked before indexing, so a pair
                // with no stored choices is skipped instead of failing.
                if (!string.IsNullOrEmpty(useParentTriggerValue) &&
                    !string.IsNullOrEmpty(useTriggerValue) &&
                    _selectiveFieldChoices.ContainsKey(useParentTriggerValue) &&
                    _selectiveFieldChoices[useParentTriggerValue].ContainsKey(useTriggerValue))
                {
                    var fieldChoices = _selectiveFieldChoices[useParentTriggerValue][useTriggerValue];

                    if (!string.IsNullOrEmpty(fieldChoices.IntegrationFilterParameters))
                    {
                        try
                        {
                            // Stored parameters that cannot be parsed are skipped by the catch
                            // below, and the new parameters are still returned, only without a
                            // cache refresh time.
                            var existingParameters = JsonConvert.DeserializeObject<DocTypeField.IntegrationFilterParametersData>(fieldChoices.IntegrationFilterParameters);
                            if (existingParameters != null)
                            {
                                if (existingParameters.LastCacheRefreshUtc != null)
                                {
                                    filters.LastCacheRefreshUtc = existingParameters.LastCacheRefreshUtc;
                                }
                            }
                        }
                        catch (Exception)
                        {
                            // Just ignore these, if they can't be parsed, not required
                        }
                    }
                }
            }

            // The serialized object always holds the resource type, the field and an empty
            // AdditionalFilters, and holds LastCacheRefreshUtc only when it was found above.
            return JsonConvert.SerializeObject(filters);
        }

        /// <summary>
        /// Applies stored JSON filter parameters to the active detail control; it is the reverse of
        /// GetIntegrationFilterParameters. The target control depends on the currently selected
        /// application type and on the dependent-field check, so callers select the application
        /// first and call this afterwards.
        /// </summary>
        private void SetIntegrationFilterParameters(string filterParametersJson)
        {
            // Null or empty JSON leaves every control untouched.
            if (string.IsNullOrEmpty(filterParametersJson))
            {
                return;
            }

            // Any failure, whether parsing or a control setter, is swallowed. Values already
            // assigned before the failure stay on the controls.
            try
            {
                var filterParameters = JsonConvert.DeserializeObject<DocTypeField.IntegrationFilterParametersData>(filterParametersJson);
                if (filterParameters == null)
                {
                    return;
                }

                // This is the same dependent-field test as in GetIntegrationFilterParameters, so
                // values go back to the same controls they were read from.
                var isDependentField = wucIntegrationFieldDetailsDependsOnField.Checked && panelFieldChoicesIntegrationControls.Visible;

                IntegrationApplication.ApplicationType? integrationApplicationType = isDependentField
                    ? fieldChoicesIntegrationApplicationsList.SelectedApplicationType
                    : integrationApplicationsList.SelectedApplicationType;

                if (integrationApplicationType == null)
                {
                    return;
                }

                switch (integrationApplicationType.Value)
                {
                    case IntegrationApplication.ApplicationType.Workday:
                        if (!string.IsNullOrEmpty(filterParameters.ResourceType))
                        {
                            // For Workday we store Service Type, Service and Service Operation with pipes as the delimiters
                            var resourceTypeParts = filterParameters.ResourceType.Split('|');
                            // Needs all three pipe-separated parts. For example "A|B|C" sets
                            // ServiceType from "A", Service to "B" and ServiceOperation to "C",
                            // while "A|B" sets none of the three.
                            if (resourceTypeParts.Length >= 3)
                            {
                                Dravobex.ContentCentral.BusinessObjects.IntegrationApplication.Workday.ServiceType serviceType;

                                // If the first part does not parse as a Workday ServiceType, the
                                // service type is left as it was, but Service and ServiceOperation
                                // are still assigned.
                                if (Enum.TryParse(resourceTypeParts[0], out serviceType))
                                {
                                    if (isDependentField)
                                    {
                                        fieldChoicesIntegrationWorkdayFieldDetails.ServiceType = serviceType;
                                    }
                                    else
                                    {
                                        integrationWorkdayFieldDetails.ServiceType = serviceType;
                                    }
                                }

                                if (resourceTypeParts.Length > 1)
                                {
                                    if (isDependentField)
                                    {
                                        fieldChoicesIntegrationWorkdayFieldDetails.Service = resourceTypeParts[1];
                                    }
                                    else
                                    {
                                        integrationWorkdayFieldDetails.Service = resourceTypeParts[1];
                                    }
                                }

                                if (resourceTypeParts.Length > 2)
                                {
                                    if (isDependentField)
                                    {
                                        fieldChoicesIntegrationWorkdayFieldDetails.ServiceOperation = resourceTypeParts[2];
                                    }
                                    else
                                    {
                                        integrationWorkdayFieldDetails.ServiceOperation = resourceTypeParts[2];
                                    }
                                }
                            }
                        }

                        // The Workday Field is assigned even when the resource type is missing or
                        // has fewer than three parts.
                        if (isDependentField)
                        {
                            fieldChoicesIntegrationWorkdayFieldDetails.Field = filterParameters.ResourceField;
                        }
                        else
                        {
                            integrationWorkdayFieldDetails.Field = filterParameters.ResourceField;
                        }

                        break;
                    case IntegrationApplication.ApplicationType.QuickBooksOnline:
                        if (isDependentField)
                        {
                            fieldChoicesIntegrationQuickBooksOnlineFieldDetails.ResourceType = filterParameters.ResourceType;
                            fieldChoicesIntegrationQuickBooksOnlineFieldDetails.Field = filterParameters.ResourceField;
                        }
                        else
                        {
                            integrationQuickBooksOnlineFieldDetails.ResourceType = filterParameters.ResourceType;
                            integrationQuickBooksOnlineFieldDetails.Field = filterParameters.ResourceField;
                        }

                        break;
                    case IntegrationApplication.ApplicationType.QuickBooksDesktop:
                        if (isDependentField)
                        {
                            fieldChoicesIntegrationQuickBooksDesktopFieldDetails.ResourceType = filterParameters.ResourceType;
                            // For QuickBooks Desktop, RaiseOnLoad runs between setting
                            // ResourceType and Field, so the field is assigned only after the
                            // control has loaded for that resource type.
                            fieldChoicesIntegrationQuickBooksDesktopFieldDetails.RaiseOnLoad();
                            fieldChoicesIntegrationQuickBooksDesktopFieldDetails.Field = filterParameters.ResourceField;
                        }
                        else
                        {
                            integrationQuickBooksDesktopFieldDetails.ResourceType = filterParameters.ResourceType;
                            integrationQuickBooksDesktopFieldDetails.RaiseOnLoad();
                            integrationQuickBooksDesktopFieldDetails.Field = filterParameters.ResourceField;
                        }

                        break;
                    case IntegrationApplication.ApplicationType.Sage50:
                        if (isDependentField)
                        {
                            fieldChoicesIntegrationSage50FieldDetails.ResourceType = filterParameters.ResourceType;
                            fieldChoicesIntegrationSage50FieldDetails.Field = filterParameters.ResourceField;
                        }
                        else
                        {
                            integrationSage50FieldDetails.ResourceType = filterParameters.ResourceType;
                            integrationSage50FieldDetails.Field = filterParameters.ResourceField;
                        }

                        break;
                    case IntegrationApplication.ApplicationType.Sage50Canada:
                        if (isDependentField)
                        {
                            fieldChoicesIntegrationSage50CanadaFieldDetails.ResourceType = filterParameters.ResourceType;
                            fieldChoicesIntegrationSage50CanadaFieldDetails.Field = filterParameters.ResourceField;
                        }
                        else
                        {
                            integrationSage50CanadaFieldDetails.ResourceType = filterParameters.ResourceType;
                            integrationSage50CanadaFieldDetails.Field = filterParameters.ResourceField;
                        }

                        break;
                    case IntegrationApplication.ApplicationType.Epicor:
                        if (isDependentField)
                        {
                            fieldChoicesIntegrationEpicorFieldDetails.ResourceType = filterParameters.ResourceType;
                            fieldChoicesIntegrationEpicorFieldDetails.Field = filterParameters.ResourceField;
                        }
                        else
                        {
                            integrationEpicorFieldDetails.ResourceType = filterParameters.ResourceType;
                            integrationEpicorFieldDetails.Field = filterParameters.ResourceField;
                        }

                        break;
                }
            }
            catch
            {
                // Ignore exceptions, we can't recover from them
            }
        }

        /// <summary>
        /// Rebuilds the trigger value list from the parent field chosen in the active depends-on
        /// selector and returns nothing. On the first request it also loads the persisted selective
        /// choices and, for integration fields, auto-selects the first trigger value and restores
        /// its integration settings.
        /// </summary>
        protected void PopulateFieldChoiceTriggerValueList()
        {
            // The list is cleared first, so repeated calls do not duplicate items added by the
            // handler below.
            listFieldChoiceListTriggerValue.Items.Clear();

            var usesExternalDataSource = wucExternalDataSourceFieldDetailsDependsOnField.Checked;
            var usesIntegrationDataSource = wucIntegrationFieldDetailsDependsOnField.Checked;

            wucFieldDetailsDependsOnField parentChoiceSelector = null;

            // Selector precedence is external data source, then integration, then entry list. The
            // entry-list selector is the fallback even when none of the three is checked.
            if (usesExternalDataSource)
            {
                parentChoiceSelector = wucExternalDataSourceFieldDetailsDependsOnField;
            }
            else if (usesIntegrationDataSource)
            {
                parentChoiceSelector = wucIntegrationFieldDetailsDependsOnField;
            }
            else
            {
                parentChoiceSelector = wucUseEntryListFieldDetailsDependsOnField;
            }

            // Get parent choice values
            var parentChoicesByTriggerValue = new Dictionary<string, List<string>>();

            Guid parentDocTypeFieldId;
            // If the selector's value is not a Guid, the list stays empty and
            // parentChoicesByTriggerValue stays an empty dictionary.
            // LoadPersistedSelectiveFieldChoices then does nothing, because it requires at least
            // one entry.
            if (Guid.TryParse(parentChoiceSelector.SelectedValue, out parentDocTypeFieldId))
            {
                // Called once per parent choice while GetParentChoicesByParentTriggerValue runs.
                // Top-level parents show only the trigger value; otherwise the text is "parent:
                // trigger", so parent "North" with trigger "Sales" shows as "North: Sales".
                var handler = new DocTypeField.GetParentChoicesByParentTriggerValueHandler((isTopLevelParent, parentTriggerValue, triggerValue) =>
                {
                    var displayString = isTopLevelParent
                        ? triggerValue
                        : $"{parentTriggerValue}: {triggerValue}";

                    // The item value packs both trigger values into one string, which
                    // GetParentTriggerValueAndTriggerValueFromSelectedValue later splits back into
                    // two parts.
                    listFieldChoiceListTriggerValue.Items.Add(new ListItem(displayString,
                        GetListValueForParentTriggerValueAndTriggerValue(parentTriggerValue, triggerValue)));
                });

                bool isCyclicForeignKey;
                parentChoicesByTriggerValue = DocTypeField.GetParentChoicesByParentTriggerValue(parentDocTypeFieldId, handler, out isCyclicForeignKey);

                // On a cyclic foreign key, the list's current selected value is stored in the
                // session under session_triggerValueListSelectedValue. Session.Add replaces any
                // earlier value stored under that key.
                if (isCyclicForeignKey)
                {
                    // Persist the selected value so it is still selected after the callback
                    Session.Add(session_triggerValueListSelectedValue, listFieldChoiceListTriggerValue.SelectedValue);
                }
            }

            // CheckChanged runs after the list is rebuilt and before the first-request logic
            // below.
            CheckChanged();

            // Everything below runs only on the first request, so a postback never reloads
            // persisted choices or changes the user's trigger selection.
            if (!IsPostBack)
            {
                // Load saved values if they aren't already loaded
                if (EditField.FieldChoicesDependOnDocTypeFieldId == null
                    || _selectiveFieldChoices.Count == 0)
                {
                    // Persisted choices are loaded only when the field has no parent field yet or
                    // nothing is cached in _selectiveFieldChoices, which avoids adding the same
                    // keys twice.
                    LoadPersistedSelectiveFieldChoices(parentChoicesByTriggerValue);
                }

                // When loading an integration field with no trigger value selected,
                // select the first trigger value and load its integration settings.
                if (checkUseIntegrationDataSource.Checked && wucIntegrationFieldDetailsDependsOnField.Checked)
                {
                    // For integration fields, the integration sub-controls are made visible before
                    // a trigger value is picked and its settings are applied.
                    EnsureIntegrationSubControlsVisible();

                    // If LoadPersistedSelectiveFieldChoices has already selected the first item,
                    // SelectedValue is no longer empty and this block is skipped.
                    if (string.IsNullOrEmpty(listFieldChoiceListTriggerValue.SelectedValue) && listFieldChoiceListTriggerValue.Items.Count > 0)
                    {
                        listFieldChoiceListTriggerValue.SelectedIndex = 0;
                        Session.Add(session_triggerValueListSelectedValue, listFieldChoiceListTriggerValue.SelectedValue);

                        // Populate the field based upon what is set
                        var triggerValueParts = GetParentTriggerValueAndTriggerValueFromSelectedValue(listFieldChoiceListTriggerValue.SelectedValue);

                        // The pair is restored only when the selected value splits into two parts
                        // and choices exist for both keys.
                        if (triggerValueParts.Length == 2
                            && _selectiveFieldChoices.ContainsKey(triggerValueParts[0])
                            && _selectiveFieldChoices[triggerValueParts[0]].ContainsKey(triggerValueParts[1]))
                        {
                            var fieldChoices = _selectiveFieldChoices[triggerValueParts[0]][triggerValueParts[1]];

                            if (fieldChoices.IntegrationApplicationId != null)
                            {
                                // An empty application list is loaded first so that the stored
                                // application id can be selected in it.
                                if (fieldChoicesIntegrationApplicationsList.Count == 0)
                                {
                                    fieldChoicesIntegrationApplicationsList.RaiseOnLoad();
                                }

                                // Selecting the id and raising the selection change runs
                                // fieldChoicesIntegrationApplicationsList_SelectedIndexChanged,
                                // which shows and loads the matching detail control. The filter
                                // parameters below need that control to be in place.
                                fieldChoicesIntegrationApplicationsList.SelectedIntegrationApplicationId = fieldChoices.IntegrationApplicationId;
                                fieldChoicesIntegrationApplicationsList.RaiseSelectedIndexChanged();

                                // Ensure this is visible, in case it is being used to store the information, but the field is not flagged as an integration
                                EnsureIntegrationSubControlsVisible();

                                // The stored filter parameters are applied last, after the
                                // matching detail control has been loaded by the selection change.
                                if (!string.IsNullOrEmpty(fieldChoices.IntegrationFilterParameters))
                                {
                                    SetIntegrationFilterParameters(fieldChoices.IntegrationFilterParameters);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Merges the persisted selective choices of an existing field into _selectiveFieldChoices
        /// and stores the whole lookup in the session under session_selectiveFieldChoices. Nothing
        /// happens for a new field or when there are no parent choices.
        /// </summary>
        protected void LoadPersistedSelectiveFieldChoices(Dictionary<string, List<string>> parentChoicesByOptionalTriggerValue)
        {
            // Both conditions must hold: the field must be saved, and at least one parent choice
            // must exist to key the persisted choices.
            if (!IsNew && parentChoicesByOptionalTriggerValue.Count > 0)
            {
                var persistedChoices = DocTypeField.GetSelectiveFieldChoicesByParentTriggerValue(EditField, parentChoicesByOptionalTriggerValue);

                foreach (var persistedChoice in persistedChoices)
                {
                    // Entries are added under the parent trigger value; the caller only calls this
                    // when no parent field is set or the lookup is empty, so existing keys are not
                    // expected here.
                    _selectiveFieldChoices.Add(persistedChoice.Key, persistedChoice.Value);
                }

                // Persist the selective field choices to session
                Session.Add(session_selectiveFieldChoices, _selectiveFieldChoices);

                // When loading an integration field with no trigger value selected,
                // select the first trigger value and load its integration settings.
                if (checkUseIntegrationDataSource.Checked && wucIntegrationFieldDetailsDependsOnField.Checked
                    && string.IsNullOrEmpty(listFieldChoiceListTriggerValue.SelectedValue) && listFieldChoiceListTriggerValue.Items.Count > 0)
                {
                    // This mirrors the first-request logic in PopulateFieldChoiceTriggerValueList,
                    // except that it does not load an empty application list before selecting the
                    // stored application id.
                    listFieldChoiceListTriggerValue.SelectedIndex = 0;
                    Session.Add(session_triggerValueListSelectedValue, listFieldChoiceListTriggerValue.SelectedValue);

                    // Populate the field based upon what is set
                    var triggerValueParts = GetParentTriggerValueAndTriggerValueFromSelectedValue(listFieldChoiceListTriggerValue.SelectedValue);

                    if (triggerValueParts.Length == 2
                        && _selectiveFieldChoices.ContainsKey(triggerValueParts[0])
                        && _selectiveFieldChoices[triggerValueParts[0]].ContainsKey(triggerValueParts[1]))
                    {
                        var fieldChoices = _selectiveFieldChoices[triggerValueParts[0]][triggerValueParts[1]];

                        if (fieldChoices.IntegrationApplicationId != null)
                        {
                            // The selection change shows and loads the matching detail control
                            // before the stored filter parameters are applied below.
                            fieldChoicesIntegrationApplicationsList.SelectedIntegrationApplicationId = fieldChoices.IntegrationApplicationId;
                            fieldChoicesIntegrationApplicationsList.RaiseSelectedIndexChanged();

                            // Ensure this is visible, in case it is being used to store the information, but the field is not flagged as an integration
                            EnsureIntegrationSubControlsVisible();

                            if (!string.IsNullOrEmpty(fieldChoices.IntegrationFilterParameters))
                            {
                                SetIntegrationFilterParameters(fieldChoices.IntegrationFilterParameters);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows the choices for the current state in the page's controls. For a dependent field it
        /// uses the choices stored for the selected parent/trigger pair; otherwise it uses the
        /// edited field's local or shared choices. The result goes to the external data source
        /// selector, to the integration controls, or to the multi-line text box.
        /// </summary>
        private void PopulateFieldChoices()
        {
            // The text box is cleared first, so it stays empty whenever an external or integration
            // data source is in use.
            textFieldChoices.Text = string.Empty;

            // Find the field choices to populate based upon what is set
            var fieldChoiceData = new DocTypeField.SelectiveFieldChoices();

            // Any of the three depends-on selectors being checked makes the field dependent.
            if (wucUseEntryListFieldDetailsDependsOnField.Checked || wucExternalDataSourceFieldDetailsDependsOnField.Checked || wucIntegrationFieldDetailsDependsOnField.Checked)
            {
                if (!string.IsNullOrEmpty(listFieldChoiceListTriggerValue.SelectedValue))
                {
                    var triggerValueParts = GetParentTriggerValueAndTriggerValueFromSelectedValue(listFieldChoiceListTriggerValue.SelectedValue);

                    if (triggerValueParts.Length == 2
                        && _selectiveFieldChoices.ContainsKey(triggerValueParts[0])
                        && _selectiveFieldChoices[triggerValueParts[0]].ContainsKey(triggerValueParts[1]))
                    {
                        // fieldChoiceData stays a new, empty SelectiveFieldChoices object when no
                        // trigger value is selected or no choices are stored for the pair.
                        fieldChoiceData = _selectiveFieldChoices[triggerValueParts[0]][triggerValueParts[1]];

                        // Integration settings are restored only when the field uses an
                        // integration data source that depends on another field and the stored
                        // choice names an application.
                        if ((checkUseIntegrationDataSource.Checked && wucIntegrationFieldDetailsDependsOnField.Checked) && fieldChoiceData.IntegrationApplicationId != null)
                        {
                            // Now we need to set the selected integration
                            if (fieldChoicesIntegrationApplicationsList.Count == 0)
                            {
                                fieldChoicesIntegrationApplicationsList.RaiseOnLoad();
                            }

                            fieldChoicesIntegrationApplicationsList.SelectedIntegrationApplicationId = fieldChoiceData.IntegrationApplicationId;
                            fieldChoicesIntegrationApplicationsList.RaiseSelectedIndexChanged();

                            // Ensure this is visible, in case it is being used to store the information, but the field is not flagged as an integration
                            EnsureIntegrationSubControlsVisible();

                            if (!string.IsNullOrEmpty(fieldChoiceData.IntegrationFilterParameters))
                            {
                                SetIntegrationFilterParameters(fieldChoiceData.IntegrationFilterParameters);
                            }
                        }
                    }
                }
            }
            else
            {
                // A field that is not dependent reads its own choices, local or shared, from
                // EditField.
                fieldChoiceData.FieldChoices = EditField.GetFieldChoicesAsList(EditField.LocalOrSharedFieldChoices);
            }

            // The external data source branch takes priority over both the integration branch and
            // the text branch.
            if (checkUseExternalDataSource.Checked)
            {
                if (wucExternalDataSourceFieldDetailsDependsOnField.Checked && fieldChoiceData.ExternalDataSource != null)
                {
                    // The data source is passed both as a value and as its string form with
                    // hyphens removed, followed by the stored table and column.
                    wucFieldChoicesFieldDetailsExternalDataSource.SetSelectedExternalDataSource(fieldChoiceData.ExternalDataSource.Value, fieldChoiceData.ExternalDataSource.Value.ToString().Replace("-", ""));
                    wucFieldChoicesFieldDetailsExternalDataSource.SetSelectedExternalTable(fieldChoiceData.ExternalDataSource.Value, fieldChoiceData.ExternalDataTable);
                    wucFieldChoicesFieldDetailsExternalDataSource.SetSelectedExternalDataColumn(fieldChoiceData.ExternalDataColumn);
                }
                else
                {
                    // With no dependent external source stored, the selector is reset by passing
                    // nulls.
                    wucFieldChoicesFieldDetailsExternalDataSource.SetSelectedExternalDataSource(null, null);
                }
            }
            else if (!checkUseIntegrationDataSource.Checked)
            {
                // Keep the text box populated with the field choices
                var fieldChoices = fieldChoiceData.FieldChoices;
                var sb = new StringBuilder(fieldChoices.Count);

                foreach (var currentChoice in fieldChoices)
                {
                    // Each choice is followed by "\r\n", one choice per line.
                    sb = sb.Append(currentChoice).Append("\r\n");
                }

                // Remove trailing newline
                if (fieldChoices.Count > 0)
                {
                    // Removes the final "\r\n". For choices ["A", "B"], "A\r\nB\r\n" becomes
                    // "A\r\nB".
                    sb = sb.Remove(sb.Length - 2, 2);

                    // When the first choice is empty, the text starts with a line break, and one
                    // more is inserted. For choices ["", "A"], "\r\nA" becomes "\r\n\r\nA".
                    if (sb.ToString().StartsWith("\r\n"))
                    {
                        sb.Insert(0, "\r\n");
                    }
                }

                // With no choices, the builder is empty and the text box ends up empty.
                textFieldChoices.Text = sb.ToString();
            }
        }

        #endregion
    }
}
