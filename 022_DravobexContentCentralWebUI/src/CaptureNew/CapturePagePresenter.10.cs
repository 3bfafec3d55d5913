/*
 * Validates a capture form posted for one document type, or for a packet template whose primary
 * document type is that type. It gathers field values from the form and emits client script that
 * shows or hides each field's error message. The work runs in three stages. First it settles which
 * fields apply, from the packet template's common capture fields or from the document type's own
 * fields. Then it walks every posted field key, checking XSS safety, format, entry-list membership
 * and duplicates, and collects regular and line-item values as it goes. Last, it checks
 * required-entry dependencies against all collected values and writes warning flags, prior values
 * and duplicate-check values into the session.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Web;

using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;

using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.DocumentPropertiesCommon;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.DocumentDetail;
using static Dravobex.ContentCentral.WebUI.DocumentDetail.DocumentProperties;

namespace Dravobex.ContentCentral.WebUI.CaptureNew
{
    using Dravobex.ContentCentral.WebUI.Properties;
    public partial class CapturePagePresenter : LocalMaterialDesignPresenter
    {
        /// <summary>
        /// Returns false when any check fails, but keeps checking so every failing field gets its
        /// error script appended to scriptContent. With validateFieldValues false, format,
        /// entry-list and dependency errors are skipped, yet a detected duplicate can still return
        /// false. Unsafe input, a foreign document type, or a missing packet permission throws
        /// instead of returning.
        /// </summary>
        private bool AreAllFieldsValid(CaptureType captureType, AjaxEventType eventType, out Dictionary<Guid, string> dFieldsAndValues, out Dictionary<Guid, LineItemsFieldValues> dLineItemFieldsAndValues, out bool lineItemsLoaded, Guid docTypeId, bool validateFieldValues, ref string scriptContent)
        {
            // Starts true and is only ever cleared, so one failure anywhere makes the whole result
            // false.
            bool isValidSoFar = true;
            NameValueCollection formData = _formData;
            dFieldsAndValues = new Dictionary<Guid, string>();
            dLineItemFieldsAndValues = new Dictionary<Guid, LineItemsFieldValues>();
            lineItemsLoaded = false;
            // Keyed by lower-cased field name. It also receives values for posted fields outside
            // the selected field set, and is stored in the session at the end whatever the result.
            Dictionary<string, object> allFieldsAndValuesByFieldName = new Dictionary<string, object>();
            DocTypeFieldCollection updatedFields = new DocTypeFieldCollection();
            // HashSet.Add returns false on a repeat, which queues a non-line-item field for the
            // dependency pass only once even if it is posted under several keys.
            HashSet<Guid> fieldIdsAlreadyValidated = new HashSet<Guid>();
            List<FieldToValidate> detailFieldValuesToCheck = new List<FieldToValidate>();
            // Keyed by the posted field id, and read by the required-entry dependency pass after
            // the main loop.
            Dictionary<Guid, string> dFieldValuesForSelectedValueDependencies = new Dictionary<Guid, string>();
            Dictionary<Guid, LineItemsFieldValues> dLoadedLineItemsFields = new Dictionary<Guid, LineItemsFieldValues>();
            Dictionary<string, DocTypeField> docTypeFieldsDictionary;
            DocTypeField newDocTypeField;
            IList<DocTypeField> docTypeFieldsFromDocumentList = null;

            // Stays null except for packets, where it holds every member document type so the
            // duplicate check can search all of them.
            Guid[] documentDocTypeIds = null;
            // The selected template must be one the user may add documents with, and its primary
            // document type must equal docTypeId, otherwise the capture is rejected.
            if (captureType == CaptureType.QCardPacket)
            {
                var packetTemplates = new PacketTemplateCollection();
                packetTemplates.LoadEnabledByUserAndPermissionAndOptionalDocType(_currentUser.Id.Value, "AllowDocAdd", null);
                PacketTemplate firstAvailablePacketTemplate = packetTemplates.FirstOrDefault();
                Guid? templateId = this.GetCurrentPacketTemplateId(firstAvailablePacketTemplate?.Id);
                var selectedPacketTemplate = packetTemplates.FirstOrDefault(item => { return item.Id == templateId; });
                if (selectedPacketTemplate == null || selectedPacketTemplate.PrimaryDocTypeId != docTypeId)
                {
                    throw new InvalidOperationException(Resources.capture_NoAvailablePacketTemplates);
                }
                // Each member document type needs an id and AllowDocAdd for this user, and one
                // failing member aborts the whole capture.
                foreach (var packetTemplateDocType in selectedPacketTemplate.PacketTemplateDocTypeCollectionByPacketTemplateId)
                {
                    if (!packetTemplateDocType.DocTypeId.HasValue || !DocTypePermission.GetUnifiedPermissions(packetTemplateDocType.DocTypeId.Value, _currentUser.Id.Value).AllowDocAdd.GetValueOrDefault())
                    {
                        throw new UnauthorizedAccessException("You do not have permission to create every packet document type.");
                    }
                }
                docTypeFieldsFromDocumentList = selectedPacketTemplate.GetCommonCaptureFields();
                // The loop above throws for any member without a DocTypeId, so .Value cannot fail
                // here.
                documentDocTypeIds = selectedPacketTemplate.PacketTemplateDocTypeCollectionByPacketTemplateId.Select(member => member.DocTypeId.Value).Distinct().ToArray();
                // ToDictionary throws if two common line-item fields share a name.
                docTypeFieldsDictionary = docTypeFieldsFromDocumentList.Where(field => field.IsLineItem.GetValueOrDefault()).ToDictionary(field => field.Name, field => field);
            }
            else
            {
                // Non-packet path: the helper fills docTypeFieldsDictionary with this document
                // type's line-item fields.
                DocumentPropertiesHelper.GetDocTypeFieldsAsDocTypeFieldControls(false, docTypeId, DocumentPropertiesHelper.TypeOfField.LineItems, out docTypeFieldsDictionary, out newDocTypeField);
            }
            // Built from the ids of the line-item fields only, and filled row by row as their keys
            // appear in the loop.
            var allLineItemsFieldValues = new AllLineItemsFieldValues(docTypeFieldsDictionary.Values.Select(x => x.Id.Value).ToArray(), _formData);
            bool hasDupeValue = false;

            DocTypeFieldCollection dftCollection = new DocTypeFieldCollection();
            // Only the non-packet path loads the document type's fields, so for packets this
            // collection stays empty.
            if (docTypeFieldsFromDocumentList == null)
            {
                dftCollection.LoadByDocTypeIdAndFieldType(docTypeId, DocTypeFieldType.Search, DocTypeFieldLineItemType.Both);
            }
            var idToGlobalFieldDictionaryForUpdate = new Dictionary<Guid, DocTypeField>();
            foreach (var globalField in dftCollection)
            {
                if (globalField.Id.HasValue)
                {
                    idToGlobalFieldDictionaryForUpdate[globalField.Id.Value] = globalField;
                }
            }

            var idToGlobalFieldDictionary = idToGlobalFieldDictionaryForUpdate;
            // For packets the field lookup is replaced by the template's common capture fields.
            if (docTypeFieldsFromDocumentList != null)
            {
                idToGlobalFieldDictionary = docTypeFieldsFromDocumentList.ToDictionary(field => field.Id.Value, field => field);
            }
            // Keys whose field id cannot be parsed are skipped without error.
            foreach (string key in DocumentPropertiesHelper.GetDocTypeFieldKeysFromFormData(formData))
            {
                Guid docTypeFieldId;
                if (DocumentPropertiesHelper.TryGetGuidFromDocTypeFieldControlId(key, out docTypeFieldId))
                {
                    if (idToGlobalFieldDictionary.TryGetValue(docTypeFieldId, out var docTypeField))
                    {
                        // Fields with no DocTypeId pass, but a field bound to another document
                        // type aborts validation.
                        if (docTypeField.DocTypeId.HasValue)
                        {
                            if (docTypeField.DocTypeId.Value != docTypeId)
                            {
                                throw new Exception(Resources.exception_FieldsDontMatchSelectedDocType);
                            }
                        }
                        // Binding the control to this form key and the form data makes
                        // docTypeField.Control.Value read the posted value.
                        var docTypeFieldControlOperation = new DocTypeField.DocTypeFieldControlOperations(docTypeField, key);
                        docTypeFieldControlOperation.SetControlContextIsCapture(true);
                        docTypeFieldControlOperation.SetFormData(formData);
                        docTypeField.Control = docTypeFieldControlOperation;
                        // The hide script goes out for every field first, so a field that now
                        // passes clears any earlier message, and a later failure appends a show
                        // script after it.
                        scriptContent += DocumentPropertiesHelper.GetHideErrorMessageScriptAsString(docTypeField.UseEntryList.Value, key);
                        string incomingFieldValue = docTypeField.Control.Value;
                        // Only text fields that are not multi-select entry lists are trimmed, for
                        // example " INV 12 " becomes "INV 12".
                        if (!string.IsNullOrEmpty(incomingFieldValue) && docTypeField.DataTypeEnum == DocTypeFieldDataType.Text && !(docTypeField.UseEntryList.GetValueOrDefault() && docTypeField.AllowMultiSelect.GetValueOrDefault()))
                        {
                            incomingFieldValue = incomingFieldValue.Trim();
                        }

                        // An unsafe value throws and stops the whole validation rather than just
                        // marking the field invalid.
                        if (!BusinessObjects.Security.StringIsXssSafe(incomingFieldValue))
                        {
                            throw new Exception(Resources.exception_PotentiallyUnsafeFieldValues);
                        }

                        var isLineItem = docTypeField.IsLineItem.Value;
                        // Line-item values travel in dLineItemFieldsAndValues, so only regular
                        // fields are added to dFieldsAndValues at the end of the loop body.
                        bool willSaveFieldForLaterSaving = !isLineItem;
                        if (isLineItem)
                        {
                            if (allLineItemsFieldValues.AddValueForLineItem(key, incomingFieldValue, out var lineItemsFieldValues, out bool fieldUpdated))
                            {
                                if (fieldUpdated)
                                {
                                    dLoadedLineItemsFields.Add(docTypeFieldId, lineItemsFieldValues);
                                }
                            }
                            // A line-item field is posted once per row, and only its first row
                            // adds the output entry and attaches the field to updatedFields.
                            if (!dLineItemFieldsAndValues.ContainsKey(docTypeField.Id.Value))
                            {
                                dLineItemFieldsAndValues.Add(docTypeField.Id.Value, lineItemsFieldValues);
                                updatedFields.AttachEntity(docTypeField);
                            }
                        }
                        else
                        {
                            // Important to use 'docTypeFieldId' instead of 'DocTypeField.Id.Value' since the incoming value may be for a pre-global Det version.
                            dFieldValuesForSelectedValueDependencies.Add(docTypeFieldId, incomingFieldValue);
                        }

                        // Line-item fields are queued once per row and carry their row index,
                        // while a regular field is queued only the first time.
                        bool addedToFieldsAlreadyValidated = fieldIdsAlreadyValidated.Add(docTypeField.Id.Value);
                        if (addedToFieldsAlreadyValidated || isLineItem)
                        {
                            var fieldToValidate = new FieldToValidate(docTypeField, key, docTypeFieldControlOperation);
                            if (isLineItem)
                            {
                                fieldToValidate.RowIndexIfLineItem = DocumentPropertiesHelper.GetDocTypeFieldLineItemControlRowIndexFromControlId(key);
                            }
                            detailFieldValuesToCheck.Add(fieldToValidate);
                        }
                        string rejectReason = null;
                        if (validateFieldValues)
                        {
                            // The required check receives dFieldsAndValues as built so far, which
                            // holds only regular fields processed earlier in this loop.
                            if (!docTypeFieldControlOperation.IsValueValid(ref rejectReason, DocumentPropertiesHelper.GetFieldIsRequired(docTypeField, dFieldsAndValues)))
                            {
                                isValidSoFar = false;
                                // Backslashes are doubled before quotes are escaped, so the
                                // backslash added for a quote is not doubled again: it's becomes
                                // it\'s inside the JavaScript string.
                                scriptContent += DocumentPropertiesHelper.GetShowErrorMessageScriptAsString(docTypeField, key, rejectReason.Replace("\\", "\\\\").Replace("'", "\\'"));
                                // Skipping to the next key also skips the entry-list and duplicate
                                // checks and keeps the invalid value out of dFieldsAndValues.
                                continue;
                            }
                        }

                        // Only closed entry lists, where new entries are not allowed, are checked
                        // against the allowed choices.
                        if (docTypeField.AllowNewEntry == false && docTypeField.UseEntryList.GetValueOrDefault())
                        {
                            List<string> entryListChoices;
                            // Dependent choices are computed from trigger values read from the
                            // same form, so the allowed list matches what the user had on screen.
                            if (docTypeField.FieldChoicesDependOnDocTypeFieldId != null)
                            {
                                string parentTriggerValue = null, triggerValue = null;
                                DocumentPropertiesHelper.GetTriggerValuesForDocTypeFieldFromFormData(docTypeField, formData, key, out parentTriggerValue, out triggerValue);
                                var dSelectedValues = DocumentPropertiesHelper.BuildSourceFieldValuesFromFormData(formData, key);
                                var fieldChoices = docTypeField.GetLocalOrSharedFieldChoices(parentTriggerValue, triggerValue, null, false, dSelectedValues);
                                entryListChoices = docTypeField.GetFieldChoicesAsList(fieldChoices);
                            }
                            else
                            {
                                var dSelectedValues = DocumentPropertiesHelper.BuildSourceFieldValuesFromFormData(formData, key);
                                var fieldChoices = docTypeField.GetLocalOrSharedFieldChoices(null, null, null, false, dSelectedValues);
                                entryListChoices = docTypeField.GetFieldChoicesAsList(fieldChoices);
                            }
                            // If nothing was posted as entry-list values for a multi-select field,
                            // the combobox's selected value is checked instead, and it replaces
                            // the dependency value stored under the field's own id.
                            string[] valuesToCheckForEntryListChoices = docTypeFieldControlOperation.AllEntryListValues;
                            if (valuesToCheckForEntryListChoices.Length == 0 && docTypeField.AllowMultiSelect.Value)
                            {
                                var selectedOnDemandComboboxValue = OnDemandComboBox.GetSelectedValueByFormDataAndId(formData, key);
                                if (!string.IsNullOrEmpty(selectedOnDemandComboboxValue.Value))
                                {
                                    incomingFieldValue = selectedOnDemandComboboxValue.Value;
                                    dFieldValuesForSelectedValueDependencies[docTypeField.Id.Value] = selectedOnDemandComboboxValue.Value;
                                    valuesToCheckForEntryListChoices = new string[] { incomingFieldValue };
                                }
                            }
                            bool shouldContinueToNextLineItem = false;
                            for (int j = 0; j < valuesToCheckForEntryListChoices.Length; j++)
                            {
                                // Empty strings are never rejected, and no value is rejected when
                                // validateFieldValues is false.
                                if ((entryListChoices != null && !entryListChoices.Contains(valuesToCheckForEntryListChoices[j]) && valuesToCheckForEntryListChoices[j] != string.Empty) && validateFieldValues)
                                {
                                    // A multi-select value picked in the combobox may not be among the posted entry list values yet;
                                    // accept it when the combobox value itself is a valid choice.
                                    if (docTypeField.AllowMultiSelect.Value && j == 0 && !string.IsNullOrEmpty(incomingFieldValue) && entryListChoices.Contains(incomingFieldValue))
                                    {
                                        continue;
                                    }
                                    isValidSoFar = false;
                                    scriptContent += DocumentPropertiesHelper.GetShowErrorMessageScriptAsString(docTypeField, key, Resources.docprop_InvalidSelection);
                                    shouldContinueToNextLineItem = true;
                                    break;
                                }
                            }
                            if (shouldContinueToNextLineItem)
                            {
                                // A rejected choice moves on to the next form key, so this field
                                // gets no duplicate check and is not saved.
                                continue;
                            }
                        }

                        if (docTypeField.CheckForDuplicateValue.Value)
                        {
                            string parentValue = null;
                            // The parent field's posted value scopes the duplicate search and is
                            // appended to the value compared with the cached one.
                            if (docTypeField.DuplicateValueDependsOnDocTypeFieldId != null)
                            {
                                var docTypeFieldWithParent = docTypeField.UpToDocTypeFieldByDuplicateValueDependsOnDocTypeFieldId;
                                // On the non-packet path, a parent belonging to another document
                                // type is reloaded as this document type's copy of that global
                                // field, so the form control id built below matches what was
                                // posted.
                                if (docTypeFieldsFromDocumentList == null && (docTypeFieldWithParent.DocTypeId != docTypeId))
                                {
                                    docTypeFieldWithParent = new DocTypeField();
                                    docTypeFieldWithParent.LoadByGlobalField(docTypeId, docTypeField.DuplicateValueDependsOnDocTypeFieldId.Value);
                                }
                                parentValue = formData[DocumentPropertiesHelper.GetDocTypeFieldControlId(docTypeFieldWithParent.Id.Value)];
                            }
                            Guid idToCheck = docTypeField.Id.Value;
                            bool valueIsInUseAlready = false;
                            //Get the cached data and check if what was valid before is valid again.  This is to stop the exclamation mark appearing if you go back through the add wizard.
                            long longToCheck = 0;
                            bool userHasAlreadyBeenWarnedOfDuplicateValue;
                            // Holds values cached by an earlier submit, together with whether the
                            // user was already shown a duplicate warning.
                            Dictionary<Guid, string> dPreviousFieldValues = DocumentPropertiesHelper.GetPreviousFieldValuesCollection(_session, out userHasAlreadyBeenWarnedOfDuplicateValue);

                            // Auto-increment values are checked against spent numbers. A value
                            // that does not parse as a long skips the duplicate check entirely.
                            if (docTypeField.AutoIncrement.Value)
                            {
                                if (long.TryParse(docTypeFieldControlOperation.Value, out longToCheck))
                                {
                                    // Spent numbers of a field copied from a global field are
                                    // looked up under the global field's id.
                                    if (docTypeField.FromGlobalField)
                                    {
                                        idToCheck = docTypeField.GlobalDocTypeFieldId.Value;
                                    }
                                    if (DocTypeFieldSpentNumericValue.ValueExistsForDocTypeField(idToCheck, longToCheck, true))
                                    {
                                        valueIsInUseAlready = true;
                                    }

                                    if (docTypeField.RequireUniqueValue.Value)
                                    {
                                        // For a field that requires uniqueness, the cached value
                                        // is removed from this dictionary.
                                        if (dPreviousFieldValues.ContainsKey(docTypeField.Id.Value))
                                        {
                                            dPreviousFieldValues.Remove(docTypeField.Id.Value);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (docTypeFieldControlOperation.Value != null)
                                {
                                    // Outside packets one count query suffices. For packets, each
                                    // member type's copy of the field is searched, stopping at the
                                    // first hit.
                                    if (documentDocTypeIds == null)
                                    {
                                        valueIsInUseAlready = DocumentFieldCollection.GetExistingValueCount(docTypeField, docTypeFieldControlOperation.Value, parentValue, new List<Guid>()) > 0;
                                    }
                                    else
                                    {
                                        foreach (Guid docTypeIdToSearch in documentDocTypeIds)
                                        {
                                            DocTypeField docTypeFieldFromDocTypeIdToSearch = new DocTypeField();

                                            if (docTypeFieldFromDocTypeIdToSearch.LoadByGlobalField(docTypeIdToSearch, docTypeField.Id.Value))
                                            {
                                                if (DocumentFieldCollection.GetExistingValueCount(docTypeFieldFromDocTypeIdToSearch, docTypeFieldControlOperation.Value, parentValue, new List<Guid>()) > 0)
                                                {
                                                    valueIsInUseAlready = true;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            if (valueIsInUseAlready)
                            {
                                string valueToCheck = docTypeFieldControlOperation.Value;
                                if (!string.IsNullOrEmpty(parentValue))
                                {
                                    // For example, value "A100" with parent "X" is compared as
                                    // "A100X".
                                    valueToCheck = valueToCheck + parentValue;
                                }
                                // The duplicate is ignored only when uniqueness is not required, a
                                // cached value exists, and either it equals valueToCheck or
                                // validation is off. For example, a cached "A100X" and a
                                // resubmitted "A100X" pass silently.
                                if (!((!docTypeField.RequireUniqueValue.GetValueOrDefault() && dPreviousFieldValues.ContainsKey(docTypeField.Id.Value) && !(dPreviousFieldValues[docTypeField.Id.Value] != valueToCheck && validateFieldValues))))
                                {
                                    // A non-unique field fails only until the user has been warned
                                    // once, after which the message still shows but the form stays
                                    // valid.
                                    if (docTypeField.RequireUniqueValue.GetValueOrDefault() || (!userHasAlreadyBeenWarnedOfDuplicateValue))
                                    {
                                        isValidSoFar = false;
                                    }
                                    rejectReason = Resources.docprop_DuplicateValue;
                                    hasDupeValue = true;
                                    if (docTypeField.AutoIncrement.Value)
                                    {
                                        Dictionary<Guid, long> autoIncrementFieldValuesFromSession = DocumentPropertiesHelper.GetAutoIncrementFieldValuesFromSession(_session);
                                        Dictionary<Guid, long> autoIncrementOverrideFieldValuesFromSession = DocumentPropertiesHelper.GetAutoIncrementOverrideFieldValuesFromSession(_session);
                                        // Adds a clickable span that puts the session's
                                        // auto-increment value for idToCheck into the input. The
                                        // dictionary indexer throws if the session holds no value
                                        // for that id.
                                        rejectReason += String.Format("&nbsp;&nbsp;<span style=\"text-decoration:underline;cursor:pointer\" onclick=\"{0}\">{1}</span>", String.Format(@"document.getElementById(\'{0}\').value = \'{1}\';", key, autoIncrementFieldValuesFromSession[idToCheck].ToString()), Resources.docprop_UseAutoIncrementValue);
                                        if (autoIncrementOverrideFieldValuesFromSession.ContainsKey(idToCheck))
                                        {
                                            // The number the user typed is recorded as the
                                            // override for this field and saved back to the
                                            // session.
                                            autoIncrementOverrideFieldValuesFromSession[idToCheck] = longToCheck;
                                        }
                                        else
                                        {
                                            autoIncrementOverrideFieldValuesFromSession.Add(idToCheck, longToCheck);
                                        }
                                        DocumentPropertiesHelper.SaveAutoIncrementOverrideFieldValues(autoIncrementOverrideFieldValuesFromSession, _session);
                                    }
                                    scriptContent += DocumentPropertiesHelper.GetShowErrorMessageScriptAsString(docTypeField, key, rejectReason);
                                }
                            }
                        }

                        if (willSaveFieldForLaterSaving)
                        {
                            // Both dictionaries use Add, so a repeated field id, or names
                            // differing only by case, would throw here.
                            dFieldsAndValues.Add(docTypeFieldId, incomingFieldValue);
                            allFieldsAndValuesByFieldName.Add(docTypeField.Name.ToLowerInvariant(), incomingFieldValue);
                            updatedFields.AttachEntity(docTypeField);
                        }
                    }
                    else
                    {
                        // A posted field outside the template's common fields aborts a packet
                        // submit. In other cases the field is loaded by id and looked at only for
                        // its value.
                        if (docTypeFieldsFromDocumentList != null && eventType == AjaxEventType.submit)
                        {
                            throw new InvalidOperationException(Resources.exception_FieldsDontMatchSelectedDocType);
                        }
                        // Some dont have a doctypeid
                        var newestField = new DocTypeField();
                        // Such fields are never validated and never reach dFieldsAndValues. Only
                        // named regular fields with a safe, non-empty value go into the name map,
                        // and the first value for a name is kept.
                        if (newestField.LoadByPrimaryKey(docTypeFieldId))
                        {
                            if (newestField.IsLineItem == false && !string.IsNullOrEmpty(newestField.Name))
                            {
                                var docTypeFieldControlOperations = new DocTypeField.DocTypeFieldControlOperations(newestField, key);
                                docTypeFieldControlOperations.SetControlContextIsCapture(true);
                                docTypeFieldControlOperations.SetFormData(_formData);
                                string incomingFieldValue = docTypeFieldControlOperations.Value;
                                if (!string.IsNullOrEmpty(incomingFieldValue) && newestField.DataTypeEnum == DocTypeFieldDataType.Text && !(newestField.UseEntryList.GetValueOrDefault() && newestField.AllowMultiSelect.GetValueOrDefault()))
                                {
                                    incomingFieldValue = incomingFieldValue.Trim();
                                }
                                if (!string.IsNullOrEmpty(incomingFieldValue) && BusinessObjects.Security.StringIsXssSafe(incomingFieldValue))
                                {
                                    string lowerCaseKey = newestField.Name.ToLowerInvariant();
                                    if (!allFieldsAndValuesByFieldName.ContainsKey(lowerCaseKey))
                                    {
                                        allFieldsAndValuesByFieldName.Add(lowerCaseKey, incomingFieldValue);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // lineItemsLoaded is set only when the helper reports loaded line items and at least
            // one row index, zero or more, exists.
            if (allLineItemsFieldValues.EnsureAllLineValuesPresentAndReturnIfLineItemsLoaded(out int maxRowIndex))
            {
                if (maxRowIndex >= 0)
                {
                    lineItemsLoaded = true;
                }
            }
            // Only a real submit changes session state, so other ajax events do not count as the
            // user having seen a duplicate warning.
            if (eventType == AjaxEventType.submit)
            {
                if (hasDupeValue)
                {
                    // Setting this flag lets the next submit pass non-unique duplicates as
                    // warnings, as handled in the duplicate check above.
                    DocumentPropertiesHelper.SetUserAlreadyWarnedOfDuplicateValues(_session, true);
                }
                if (isValidSoFar)
                {
                    // Cached only on success, and this cache is what later submits compare against
                    // to suppress repeat duplicate errors.
                    DocumentPropertiesHelper.SaveCurrentValuesForFutureDupeCheckIfNecessary(true, dFieldValuesForSelectedValueDependencies, _session, true);
                }
            }
            // This pass runs after the loop because the controlling field may be posted after the
            // dependent one, so all values must be gathered first.
            for (int i_fieldToValidate = 0; i_fieldToValidate < detailFieldValuesToCheck.Count; i_fieldToValidate++)
            {
                FieldToValidate fieldToValidate = detailFieldValuesToCheck[i_fieldToValidate];
                var docTypeField = fieldToValidate.DocTypeField;
                // Validate RequiredEntryDependsOnDocTypeFieldId...
                if (docTypeField.IsLineItem == false)
                {
                    if (docTypeField.RequiredEntryDependsOnDocTypeFieldId != null)
                    {
                        dFieldValuesForSelectedValueDependencies.TryGetValue(docTypeField.RequiredEntryDependsOnDocTypeFieldId.Value, out var valueForDependencyIdField);
                        dFieldValuesForSelectedValueDependencies.TryGetValue(docTypeField.Id.Value, out var valueForThisField);
                        bool shouldValidateDependency = false;
                        // With no trigger value configured, any non-empty parent makes this field
                        // required. Otherwise the parent must match case-insensitively: with
                        // trigger "Yes", a parent of "yes" and an empty field here, the field is
                        // flagged.
                        if (string.IsNullOrEmpty(docTypeField.RequiredEntryDependsOnValue))
                        {
                            if (!string.IsNullOrEmpty(valueForDependencyIdField) && string.IsNullOrEmpty(valueForThisField))
                            {
                                shouldValidateDependency = true;
                            }
                        }
                        else
                        {
                            if (docTypeField.RequiredEntryDependsOnValue.Equals(valueForDependencyIdField, StringComparison.InvariantCultureIgnoreCase) && string.IsNullOrEmpty(valueForThisField))
                            {
                                shouldValidateDependency = true;
                            }
                        }
                        if (shouldValidateDependency && validateFieldValues)
                        {
                            isValidSoFar = false;
                            // The control id is rebuilt from the field's own id, not from the
                            // posted key.
                            scriptContent += DocumentPropertiesHelper.GetShowErrorMessageScriptAsString(docTypeField, DocumentPropertiesHelper.GetDocTypeFieldControlId(docTypeField.Id.Value), Resources.docprop_RequiredEntry);
                        }
                    }
                }
            }
            if (isValidSoFar)
            {
                // Field choices are refreshed only after a fully valid pass, using trigger values
                // read from the form.
                updatedFields.UpdateFieldChoices_New(GetTriggerValuesForDocTypeFieldFromFormData);
            }
            // Stored whether or not validation passed, including values gathered from fields
            // outside the selected set.
            _session.Add(session_PriorValues, allFieldsAndValuesByFieldName);
            return isValidSoFar;
        }
    }
}
