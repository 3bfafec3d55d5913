/*
 * Builds the editable and read-only controls for a document type's fields on the document
 * properties view and returns them as one collection. The main method first works out from
 * approval process data whether the current user may edit fields. It turns the configured field
 * controls into line item variants when needed, builds balance check scripts for paired fields,
 * and collects each field's current value. For each shown field it then either calls the second
 * method, which wires lookup, dependency, prediction and balance check scripts and a clear button,
 * or builds a read-only control. `_balanceCheckFieldToScript` is cleared and refilled by the main
 * method before the per-field method reads it, while `_balanceCheckRegistrationScript` and
 * `_predictionBlurTriggerScript` are appended to and emitted as scripts at the end.
 */
using Dravobex.ASPNET.Controls;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using static Dravobex.ContentCentral.BusinessObjects.DocumentPropertiesCommon;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.WebUI.DocumentDetail
{
    using Dravobex.ContentCentral.WebUI.Properties;
    public partial class DocumentProperties
    {
        /// <summary>
        /// used for UpdateDocTypeFields MaterialDesing control
        /// </summary>
        /// <param name="typeOfField"></param>
        /// <param name="lineItemIndex"></param>
        /// <param name="isCodingQueue"></param>
        /// <param name="isMulti"></param>
        /// <param name="isDocTypeChangeEvent"></param>
        /// <param name="currentDocTypeId"></param>
        /// <param name="docInfoList"></param>
        /// <param name="dtfcCollection"></param>
        /// <param name="documentItems"></param>
        /// <param name="codingQueueItems"></param>
        /// <param name="docPropSettings"></param>
        /// <returns></returns>
        private ControlCollection CreateAndReturnUpdatableDocTypeFieldControls(DocumentPropertiesHelper.TypeOfField typeOfField,
                                                                    int lineItemIndex,
                                                                    bool isCodingQueue,
                                                                    bool isMulti,
                                                                    bool isDocTypeChangeEvent,
                                                                        Guid currentDocTypeId,
                                                                        List<DocInfo> docInfoList,
                                                                        List<DocTypeFieldControl> dtfcCollection,
                                                                        List<Dravobex.ContentCentral.BusinessObjects.Document> documentItems,
                                                                        List<Dravobex.ContentCentral.BusinessObjects.PostScanDocument> codingQueueItems,
                                                                        DocPropsSettings docPropSettings
            )
        {
            // A ControlCollection needs an owner, so a throwaway Control is used. Every field
            // control, read-only control and script built below is added here and the collection
            // is returned. It is also handed to the packet lookup helper before any field is
            // processed, so anything that helper adds comes before the field controls.
            var docFieldUpdateCntrl1 = new ControlCollection(new Control());

            // These ids are the fields that ODBC lookups for this document type depend on. The
            // per-field method marks a field in this list as a key field, giving it a clickable
            // lookup label and an Enter-key lookup.
            var odbcExternalDbLookupsDependOnFieldIds = DocumentPropertiesHelper.GetOdbcLookupsDocTypeFieldIds(currentDocTypeId);

            var currentDocTypeId1 = currentDocTypeId;
            // The packet template key field ids are treated the same way as the ODBC input fields
            // when the per-field method marks key fields.
            var packetTemplateKeyFieldIds =
                DocumentPropertiesHelper.HandlePacketLookupsReturnKeyFieldIds(currentDocTypeId1,
                        _currentUser.Id.Value, typeOfField, docFieldUpdateCntrl1);

            // AllowFieldEditLimiter on these settings gates both the restriction checks below and
            // the per-field hiding in the main loop.
            var appProcSet = new ApprovalProcessSettings();

            // This is set when a document has fully restrictive approval processes and the user is
            // associated with none of them. Later, in the main loop, it makes every field
            // read-only.
            var restrictedQueueOrFieldEditingFieldReadOnly = false;
            // This is set when the user is tied to a field-limiting approval process on a document
            // but is not a current member of it. Like the flag above, it makes every field
            // read-only.
            var restrictedAnotherUsersApprovalQueue = false;
            var numApprovalProcessStepsOnMyDocument = 0;
            // This is assigned, not summed, for each document whose restrictive processes load, so
            // it holds the count for the last such document. Its only use is the greater-than-zero
            // test that gates the second restriction check.
            var numFullyRestrictedApprovalProccessesOnDocumentUserIsAMemberOfAndIsNotUnderReview = 0;

            #region Begin Checking Field Restrictions
            // In the coding queue, or when the limiter is off, every check is skipped. The flags
            // stay false and the step count stays zero, so no field is hidden for restriction
            // reasons.
            if (!isCodingQueue && appProcSet.AllowFieldEditLimiter) //these checks are moot if only in coding queue type
            {
                // foreach casts each DocInfo element to DocIdDocInfo, so an element of another
                // type throws InvalidCastException. Step counts are summed across all documents;
                // for example, documents with 1 and 0 steps give 1, which is enough to run the
                // checks.
                foreach (DocIdDocInfo di in docInfoList)
                {
                    numApprovalProcessStepsOnMyDocument += ApprovalProcessStepCollection.GetCountByDocument(di.DocId);
                }

                //if any of the documents we are working with are in an approval queue...
                if (numApprovalProcessStepsOnMyDocument > 0)
                {
                    foreach (DocIdDocInfo di in docInfoList)
                    {
                        var appProcs = new ApprovalProcessCollection();
                        // Only processes that fully restrict field editing on this document are
                        // loaded, and the user check runs only when the load reports success.
                        if (appProcs.LoadByDocumentIdAndFullFieldEditingRestriction(di.DocId))
                        {
                            // This counts the loaded processes that the user has no association
                            // with.
                            var aProcCount = 0;
                            numFullyRestrictedApprovalProccessesOnDocumentUserIsAMemberOfAndIsNotUnderReview =
                                appProcs.Count;
                            foreach (ApprovalProcess ap in appProcs)
                            {
                                if (
                                        !ApprovalProcessCollection
                                            .UserHasAssociationWithFullyRestrictiveFieldLimitingApprovalProcessByActiveDocument
                                            (
                                             _currentUser.Id.Value,
                                             di.DocId,
                                             ap.Id.Value))
                                {
                                    aProcCount++;
                                }
                            }

                            // When the user has no association with any of the loaded processes,
                            // for example 2 processes and a count of 2, fields become read-only.
                            // The break stops examining further documents.
                            if (appProcs.Count == aProcCount)
                            {
                                restrictedQueueOrFieldEditingFieldReadOnly = true;
                                break;
                            }
                        }
                    }

                    // The second check runs only when the first did not fire and the last document
                    // examined had fully restrictive processes.
                    if ((numFullyRestrictedApprovalProccessesOnDocumentUserIsAMemberOfAndIsNotUnderReview > 0) &&
                        (!restrictedQueueOrFieldEditingFieldReadOnly))
                    {
                        foreach (DocIdDocInfo di in docInfoList)
                        {
                            //note: field restriction here - field is restricted for user b//c the user is not a restricted member of a configured queue that CONTAINS the document in question
                            if (ApprovalProcessCollection
                                .UserHasAssociationWithFieldLimitingApprovalProcessByActiveDocumentButIsNotCurrentMember(
                                    _currentUser.Id.Value, di.DocId))
                            {
                                // One matching document is enough to restrict every field, so the
                                // loop stops there.
                                restrictedAnotherUsersApprovalQueue = true;
                                break;
                            }
                        }
                    }
                }
            }

            #endregion

            //modify the docTypeFieldControl, making necessary changes for LineItems, as well as restricting fields on document detail as needed
            bool isForLineItem = typeOfField == DocumentPropertiesHelper.TypeOfField.LineItems ||
                                 typeOfField == DocumentPropertiesHelper.TypeOfField.NewLineItem;
            // In line item mode each control is converted to its line item form. A NewLineItem
            // gets a null index, meaning no saved row yet, and an existing row gets lineItemIndex.
            // Outside line item mode the controls are kept as they are, typed as the base class.
            var docTypeFieldControls = new List<DocTypeFieldControlBase>(
                dtfcCollection.Select(dtfc => isForLineItem
                    ? dtfc.ToLineItem(typeOfField == DocumentPropertiesHelper.TypeOfField.NewLineItem ? (int?)null : lineItemIndex)
                    : dtfc as DocTypeFieldControlBase));


            // The map is cleared so it holds only the pairs for this document type.
            // CreateAndReturnUpdatableDocFieldControl reads it to attach each field's balance
            // check script.
            _balanceCheckFieldToScript.Clear();


            var dtfcCol = new DocTypeFieldCollection();
            // This loads every field that has a balance check partner and belongs either to the
            // current document type or to no document type, which makes it a global field.
            dtfcCol.Query
                .Select(dtfcCol.Query.Id, dtfcCol.Query.BalanceCheckFieldId, dtfcCol.Query.DocTypeId)
                .Where(dtfcCol.Query.BalanceCheckFieldId.IsNotNull())
                .Where(dtfcCol.Query.Or(dtfcCol.Query.DocTypeId == currentDocTypeId, dtfcCol.Query.DocTypeId.IsNull()))
                .Load();

            //set up a dictionary where fieldId can be matched to a particular balance check FieldId, with a line item value
            foreach (var dtf in dtfcCol)
            {
                // Both ids are needed to form a pair, so rows missing either are ignored.
                if (dtf.BalanceCheckFieldId.HasValue && dtf.Id.HasValue)
                {
                    Guid doubleBalanceCheckFieldId;
                    // A global field is mapped to the current document type's field whose
                    // GlobalDocTypeFieldId points at it. If the document type has no such field,
                    // the whole pair is skipped.
                    if (!dtf.DocTypeId.HasValue)
                    {
                        var dtfcCol2 = new DocTypeFieldCollection();
                        dtfcCol2.Query.Select(dtfcCol2.Query.Id).Where(dtfcCol2.Query.DocTypeId == currentDocTypeId)
                            .Where(dtfcCol2.Query.GlobalDocTypeFieldId ==
                                   dtf.Id
                                       .Value) //need to get the current docTypeField that is associated with the global version
                            .Load();
                        if (dtfcCol2.Count > 0)
                        {
                            doubleBalanceCheckFieldId = dtfcCol2[0].Id.Value;
                        }
                        else
                        {
                            continue;
                        }
                    }
                    else
                    {
                        doubleBalanceCheckFieldId = dtf.Id.Value;
                    }

                    // The partner id of a global field is resolved the same way, and the pair is
                    // skipped if the current document type has no matching field.
                    Guid doubleBalanceCheckFieldId2;
                    if (!dtf.DocTypeId.HasValue)
                    {
                        var dtfcCol2 = new DocTypeFieldCollection();
                        dtfcCol2.Query.Select(dtfcCol2.Query.Id).Where(dtfcCol2.Query.DocTypeId == currentDocTypeId)
                            .Where(dtfcCol2.Query.GlobalDocTypeFieldId ==
                                   dtf.BalanceCheckFieldId.Value) //need to get the current docTypeField that is associated with the global version
                            .Load();
                        if (dtfcCol2.Count > 0)
                        {
                            doubleBalanceCheckFieldId2 = dtfcCol2[0].Id.Value;
                        }
                        else
                        {
                            continue;
                        }
                    }
                    else
                    {
                        doubleBalanceCheckFieldId2 = dtf.BalanceCheckFieldId.Value;
                    }

                    // The first id comes from the helper, while the second is built from the
                    // prefix, the id and the line item suffix, so the partner is addressed as a
                    // line item control. With ids A and B the script is
                    // `ccweb_balanceCheck('A','B');`.
                    var controlId = DocumentPropertiesHelper.GetDocTypeFieldControlId(doubleBalanceCheckFieldId);
                    var controlId2 = DocumentPropertiesHelper._dtfIdPrefix + doubleBalanceCheckFieldId2.ToString() +
                                     DocumentPropertiesHelper._dtfIdLineItemSuffix;
                    var script = $"ccweb_balanceCheck('{controlId}','{controlId2}');";
                    // Both fields map to the same script, so editing either one runs the check.
                    // The indexer overwrites, so a field that appears in several pairs keeps only
                    // the last pair's script.
                    _balanceCheckFieldToScript[doubleBalanceCheckFieldId] = script;
                    _balanceCheckFieldToScript[doubleBalanceCheckFieldId2] = script;
                    // One registration call is appended per pair. All of them are emitted together
                    // after the loop, followed by the listener initialisation.
                    _balanceCheckRegistrationScript +=
                        $"ccweb_registerBalanceCheck('{controlId}','{controlId2}');";
                }
            }

            #region get prior values

            //Get all of the prior values
            var priorValues = new Dictionary<string, object>();
            // The same values are stored twice: keyed by field id for the dupe-check save, and
            // keyed by lower-cased field name for the control builders. Add throws
            // ArgumentException if two controls share a field id, or share a name ignoring case.
            var currentFieldValues = new Dictionary<Guid, string>();
            foreach (var dtfc in docTypeFieldControls)
            {
                string fieldValue;
                if (isForLineItem)
                {
                    // A new line item has no index and therefore no stored value, so its field
                    // starts as null.
                    if (((DocTypeFieldControlLineItem) dtfc).LineItemIndex != null)
                    {
                        // Only the first document or coding queue item is read here, even when
                        // several are selected.
                        var indexFieldDataObj = !isCodingQueue
                            ? (IIndexFieldData) documentItems[0]
                            : (IIndexFieldData) codingQueueItems[0];
                        fieldValue = indexFieldDataObj.GetFieldDataForLineItems(dtfc.DocTypeField.Id.Value,
                            ((DocTypeFieldControlLineItem) dtfc).LineItemIndex.Value);
                    }
                    else
                    {
                        fieldValue = null;
                    }
                }
                else
                {
                    fieldValue = !isCodingQueue
                        ? documentItems[0].GetFieldData(dtfc.DocTypeField.Id.Value, null)
                        : codingQueueItems[0].GetFieldData(dtfc.DocTypeField.Id.Value, null);
                }

                currentFieldValues.Add(dtfc.DocTypeField.Id.Value, fieldValue);
                priorValues.Add(dtfc.DocTypeField.Name.ToLowerInvariant(), fieldValue);
            }

            // The values are saved only on a full, non-ajax request.
            if (!_isAjax)
            {
                //Support for ctrl + alt + k and post back state restoration for documents that have identical values i.e. invoice numbers, doc ref numbers.
                DocumentPropertiesHelper.SaveCurrentValuesForFutureDupeCheckIfNecessary(false, currentFieldValues,
                    _session, false);
            }

            #endregion

            // Controls whose ShowField is false are skipped entirely and produce neither an
            // editable nor a read-only control.
            for (var i = 0; i < docTypeFieldControls.Count; i++)
            {
                if (docTypeFieldControls[i].ShowField)
                {
                    var dtfc = docTypeFieldControls[i];
                    //Don't show the field if
                    var showField = true;



                    //it is autoCapture and we don't allow it to be edited
                    if (!isCodingQueue && (dtfc.DocTypeField.DataTypeEnum ==
                                           DocTypeFieldDataType.Date &&
                                           dtfc.DocTypeField.AutoCaptureDate != null))
                    {
                        // Auto-capture date fields lose their editable control unless the settings
                        // allow editing them, and are shown through the read-only branch instead.
                        if (dtfc.DocTypeField.AutoCaptureDate.Value && !docPropSettings.AllowAutoCaptureDateEdit)
                        {
                            showField = false;
                        }
                    }

                    // Any one of three conditions, checked per document, makes the field
                    // read-only: full restriction, a per-field limitation on this field for the
                    // user, or another user's approval queue. Because the flags are tested inside
                    // the loop, an empty docInfoList hides nothing here.
                    if (!isCodingQueue && showField)
                    {
                        if (appProcSet.AllowFieldEditLimiter)
                        {
                            if (numApprovalProcessStepsOnMyDocument > 0)
                            {
                                //dont show the field if ANY of the queues specifically restrict users from being able to mod this field
                                foreach (DocIdDocInfo di in docInfoList)
                                {
                                    if (restrictedQueueOrFieldEditingFieldReadOnly)
                                    {
                                        showField = false;
                                        break; //break out of for each loop if the init for loop
                                    }

                                    //if the field is under the field editing control of any of the queues the user is in
                                    if (
                                        ApprovalProcessMemberFieldPermissionCollection
                                            .DocTypeFieldOnDocumentIsInQueueOfUserWithFieldEditLimitation(
                                                dtfc.DocTypeField.Id.Value, di.DocId, _currentUser.Id.Value))
                                    {
                                        showField = false;
                                        break; //break out of for each loop if the init for loop
                                    }

                                    if (restrictedAnotherUsersApprovalQueue)
                                    {
                                        showField = false;
                                        break; //break out of for each loop if the init for loop
                                    }
                                }
                            }
                        }
                    }

                    // Under the en-US culture, a date field whose format is day-first, such as
                    // dMyyyy_slash or ddMMyy_dash, gets no editable control and goes to the
                    // read-only branch.
                    if (Thread.CurrentThread.CurrentCulture.Name ==
                        CultureInfo.CreateSpecificCulture(Language.EN_US.ToCultureString()).Name
                        && dtfc.DocTypeField.DataTypeEnum == DocTypeFieldDataType.Date)
                    {
                        if (dtfc.DocTypeField.Format == DocTypeField.DateEnum2Format(CatalogDateFieldFormat.dMyyyy_slash)
                            || dtfc.DocTypeField.Format == DocTypeField.DateEnum2Format(CatalogDateFieldFormat.ddMMyyyy_slash)
                            || dtfc.DocTypeField.Format == DocTypeField.DateEnum2Format(CatalogDateFieldFormat.dMyy_slash)
                            || dtfc.DocTypeField.Format == DocTypeField.DateEnum2Format(CatalogDateFieldFormat.ddMMyy_slash)
                            || dtfc.DocTypeField.Format == DocTypeField.DateEnum2Format(CatalogDateFieldFormat.dMyyyy_dash)
                            || dtfc.DocTypeField.Format == DocTypeField.DateEnum2Format(CatalogDateFieldFormat.ddMMyyyy_dash)
                            || dtfc.DocTypeField.Format == DocTypeField.DateEnum2Format(CatalogDateFieldFormat.dMyy_dash)
                            || dtfc.DocTypeField.Format == DocTypeField.DateEnum2Format(CatalogDateFieldFormat.ddMMyy_dash)
                        )
                        {
                            showField = false;
                        }
                    }

                    // In multi-document mode, a duplicate-check field that depends on another
                    // field is dropped. The continue bypasses both branches below, so no control
                    // at all is rendered for it.
                    if (isMulti)
                    {
                        if (dtfc.DocTypeField.CheckForDuplicateValue != null)
                        {
                            if (dtfc.DocTypeField.CheckForDuplicateValue.Value)
                            {
                                if (dtfc.DocTypeField.DuplicateValueDependsOnDocTypeFieldId != null)
                                {
                                    showField = false;
                                    continue;
                                }
                            }
                        }
                    }

                    if (showField)
                    {
                        // The editable control is built with the prior values, key field lists and
                        // settings, and a null result is simply not added.
                        var updatedControl = CreateAndReturnUpdatableDocFieldControl(dtfc, isCodingQueue, isMulti, isDocTypeChangeEvent,
                            documentItems, codingQueueItems, priorValues, odbcExternalDbLookupsDependOnFieldIds, packetTemplateKeyFieldIds, docPropSettings);
                        if (updatedControl != null)
                            docFieldUpdateCntrl1.Add(updatedControl);
                    }
                    else
                    {
                        //Chek if key field
                        //if it is a key field, it will end up in the readonly list so it will be input to the readonly textbox and run the lookup

                        string fieldValue = string.Empty;
                        // fieldIsKey can only become true in multi mode, where
                        // GetMultiDocFieldValue sets it. In single mode it stays false.
                        bool fieldIsKey = false;
                        if (isMulti)
                        {
                            decimal fieldValueAsDecimal;
                            GetMultiDocFieldValue(dtfc.DocTypeField, isCodingQueue, isDocTypeChangeEvent, documentItems,
                                codingQueueItems, out fieldValue, out fieldValueAsDecimal, out fieldIsKey);
                        }
                        else
                        {
                            fieldValue = documentItems[0].GetFieldData(dtfc.DocTypeField.Id.Value, null);
                        }

                        // The read-only control takes its value from priorValues, looked up by
                        // name, and the key flag tells it whether to act as a lookup input.
                        var docTypeFieldControlCollectionReadOnly = CreateAndReturnReadOnlyDocFieldControl(dtfc,
                            priorValues,
                            fieldIsKey, isCodingQueue);

                        if (docTypeFieldControlCollectionReadOnly != null)
                            docFieldUpdateCntrl1.Add(docTypeFieldControlCollectionReadOnly);
                    }
                }
            }

            // The registration script is emitted once, after all fields, and ends by initialising
            // listeners so they attach only after every pair is registered.
            if (_balanceCheckRegistrationScript.Length > 0)
            {
                docFieldUpdateCntrl1.Add(HtmlHelper.GetScriptAsControl(
                    _balanceCheckRegistrationScript + "ccweb_initBalanceCheckListeners();"));
            }

            // Prediction triggers are appended by the per-field method and emitted here in one
            // script control.
            if (_predictionBlurTriggerScript.Length > 0)
            {
                docFieldUpdateCntrl1.Add(HtmlHelper.GetScriptAsControl(_predictionBlurTriggerScript));
            }


            return docFieldUpdateCntrl1;

        }

        /// <summary>
        /// used for CreateAndReturnUpdatableDocTypeFieldControls
        /// </summary>
        /// <param name="dtfc"></param>
        /// <param name="isCodingQueue"></param>
        /// <param name="isMulti"></param>
        /// <param name="isDocTypeChangeEvent"></param>
        /// <param name="documentItems"></param>
        /// <param name="codingQueueItems"></param>
        /// <param name="priorValues"></param>
        /// <param name="odbcInputFields"></param>
        /// <param name="packetTemplateKeyFieldIds"></param>
        /// <param name="docPropSettings"></param>
        /// <returns></returns>
        private Control CreateAndReturnUpdatableDocFieldControl(DocTypeFieldControlBase dtfc, bool isCodingQueue,
            bool isMulti, bool isDocTypeChangeEvent,
            List<Dravobex.ContentCentral.BusinessObjects.Document> documentItems,
            List<Dravobex.ContentCentral.BusinessObjects.PostScanDocument> codingQueueItems,
            Dictionary<string, object> priorValues, List<Guid> odbcInputFields, List<Guid> packetTemplateKeyFieldIds, DocPropsSettings docPropSettings)
        {
            // A field listed as an ODBC input or a packet key gets a clickable key indicator in
            // its label and an Enter-key handler, both calling performLookup. It also sets
            // `_atLeastOneKeyFieldIsShowing`.
            var labelText = dtfc.LabelText;
            string keyPressFunctionContent = null;
            if (odbcInputFields.Contains(dtfc.DocTypeField.Id.Value) ||
                packetTemplateKeyFieldIds.Contains(dtfc.DocTypeField.Id.Value))
            {
                labelText = labelText + " <span class=\"keyFieldIndicator\" onclick=\"performLookup();\">" +
                            Resources.docprop_KeyField + "</span>";
                _atLeastOneKeyFieldIsShowing = true;
                keyPressFunctionContent = "if (event.keyCode == 13) performLookup();";
            }



            // The operations object is stored on the field's Control. Later steps, including
            // SetUpdatableFieldValue, value holding and auto increment, read and write the value
            // through `dtfc.DocTypeField.Control`.
            var docFieldControl = new DocTypeField.DocTypeFieldControlOperations(dtfc.DocTypeField, dtfc.ControlId, labelText,
                isCodingQueue, false, _formData); //include_clear_button param is false

            dtfc.DocTypeField.Control = docFieldControl;

            string onChangeFunctionContent = null;

            // When other fields' choices depend on this one, a change posts an ajax update naming
            // this control. Line item controls also add a flag, giving for example
            // `__eventInitiatorControlId=X&__lineItemFieldsOnly=true`.
            if (dtfc.DocTypeField.GetCountOfFieldsDependentOnFieldChoices() > 0)
            {
                var postData = "__eventInitiatorControlId=" + dtfc.ControlId;
                if (dtfc.ControlId.Contains(DocumentPropertiesHelper._dtfIdLineItemSuffix))
                    postData += "&__lineItemFieldsOnly=true";
                onChangeFunctionContent =
                    "md_ajax_getContentForDocTypeFieldsUpdate('fieldvaluechange', '" + postData + "');";
            }

            //Add PREDICTION script function that will only fire once the field has the data value set.
            if (dtfc.DocTypeField.FieContextField != null)
            {
                // Only fields flagged as prediction context register a blur trigger. The main
                // method emits the accumulated script after the loop.
                if (dtfc.DocTypeField.FieContextField.Value)
                {
                    this._predictionBlurTriggerScript += $"ccweb_registerPredictionBlurTrigger('{dtfc.ControlId}');";
                }
            }
            
            if (dtfc.DocTypeField.Id != null)
            {
                // A balance check script is appended after any ajax update call, or used alone
                // when there is no such call.
                if(_balanceCheckFieldToScript.ContainsKey(dtfc.DocTypeField.Id.Value))
                {
                    var scriptForField = _balanceCheckFieldToScript[dtfc.DocTypeField.Id.Value];
                    onChangeFunctionContent = onChangeFunctionContent == null ? scriptForField : onChangeFunctionContent + scriptForField;
                }
            }

            string triggerValueIsNullOrEmpty = null;
            string triggerValue = null;
            // UseEntryList is a nullable value read with .Value, so a null value throws. For entry
            // list fields whose choices depend on another field, the trigger value is read from
            // posted form data when this is a line item control and form data exists; otherwise it
            // comes from priorValues by field name.
            if (dtfc.DocTypeField.UseEntryList.Value)
            {
                if (dtfc.DocTypeField.FieldChoicesDependOnDocTypeFieldId != null)
                {
                    // Line item controls are recognised here by the number placeholder suffix in
                    // the control id.
                    var isLineItem = dtfc.ControlId.Contains(DocumentPropertiesHelper._dtfIdLineItemNumberIdSuffixPlaceholder);

                    if(isLineItem && _formData != null)
                    {
                        DocumentPropertiesHelper.GetTriggerValuesForDocTypeFieldFromFormData(dtfc.DocTypeField, _formData, dtfc.ControlId, out triggerValueIsNullOrEmpty, out triggerValue);
                    }
                    else
                    {
                        //prepare the values for calling the control
                        DocumentPropertiesHelper.GetTriggerValuesForDocTypeFieldFromPriorValues(dtfc.DocTypeField, priorValues,
                        out triggerValueIsNullOrEmpty, out triggerValue);
                    }
                    
                }
            }

            //Also, pass in the value of the triggering field should it be of another field type than 'entry list'... so we can gather available options and load
            //the dependent field based on the value set on the current field... instead of having to wait for a user to set this field and re-trigger off a form data post that
            //will set form data using the ajax post.
            var fieldControl = docFieldControl.GetControl((Page)_localView.GetPage(), true,
                triggerValueIsNullOrEmpty, triggerValue,
                onChangeFunctionContent, keyPressFunctionContent, null, null);

            // The field's value is set after the control has been created, through the Control
            // assigned above.
            SetUpdatableFieldValue(dtfc, isCodingQueue, isMulti, isDocTypeChangeEvent, documentItems,
                codingQueueItems);

            var dict = new Dictionary<string, object>();
            // The last committed values come from session when present; otherwise an empty
            // dictionary is used, so the hold step finds nothing.
            if (_session[DocumentPropertiesHelper.session_DocumentPropertiesLastCommitValues] != null)
            {
                dict = (Dictionary<string, object>) _session[DocumentPropertiesHelper.session_DocumentPropertiesLastCommitValues];
            }

            // Holding applies only in the coding queue, with the setting on, and only to a field
            // that is still empty. The non-short-circuit & gives the same result as && for these
            // bools.
            if (string.IsNullOrEmpty(dtfc.DocTypeField.Control.Value) && docPropSettings.HoldCommittedValuesInCodingQueue &
                isCodingQueue) // allow data holding only on coding queue documents
            {
                // Auto increment fields are excluded from holding because they receive their own
                // value in the next step.
                if (dtfc.DocTypeField.AutoIncrement.Value == false && dict.Count > 0)
                {
                    // The held value is matched by field name, ignoring case. When nothing
                    // matches, FirstOrDefault returns a default pair with a null Key, which the
                    // next check rejects, and only string values are copied.
                    var hold = dict.Where(fv => fv.Key.ToLower() == dtfc.DocTypeField.Name.ToLower()).FirstOrDefault();
                    if (hold.Key != null & hold.Value is string)
                    {
                        dtfc.DocTypeField.Control.Value = hold.Value as string;
                    }
                }
            }
            
            // A still-empty auto increment field in the coding queue gets a saved or newly issued
            // number from the session-backed helper.
            if (isCodingQueue && dtfc.DocTypeField.AutoIncrement.Value &&
                string.IsNullOrEmpty(dtfc.DocTypeField.Control.Value))
                dtfc.DocTypeField.Control.ValueAsDecimal =
                    DocumentPropertiesHelper.GetSavedOrNewAutoIncrementValue(dtfc.DocTypeField, _session);


            // A field hidden in the UI is returned bare, with no wrapper and no clear button.
            Control docFieldWithButtonMaybe = new Control();
            //add a clear button if appropriate settings

            if (dtfc.DocTypeField.HideFieldInUI.Value)
            {
                docFieldWithButtonMaybe = fieldControl;
            }
            else
            {
                // Table-cell layout places the field and the clear button side by side inside the
                // table-display div built below.
                docFieldControl.SetStyle("display:table-cell;height:82px;vertical-align:top;");
                
                // The wrapper is loaded against a throwaway Page, and the button's Page is set to
                // the real page just before rendering.
                var clearButton = MaterialDesignUserControlWrapper.GetMaterialDesignUserControlByPageAndWrapperVirtualPath<Button>(new Page(), "~/MaterialDesign/UserControlWrappers/ButtonWrapper.ascx");
                clearButton.ID = dtfc.ClearId;
                string displayStyle = "vertical-align:top;margin:21px -16px 0px 8px;";
                // && binds tighter than ||, so each side checks the matching item type: coding
                // queue items in the coding queue, documents otherwise. When clearing is not
                // allowed the button is still rendered, but with display:none.
                if (isCodingQueue &&
                        this.ShouldClearButtonBeDisplayed<PostScanDocument>(docPropSettings, dtfc.DocTypeField, isMulti, codingQueueItems) ||
                        !isCodingQueue &&
                        this.ShouldClearButtonBeDisplayed<Document>(docPropSettings, dtfc.DocTypeField, isMulti, documentItems)
                    )
                {
                    displayStyle += "display:table-cell;";
                }
                else
                {
                    displayStyle += "display:none;";
                }
                clearButton.Style = displayStyle;
                clearButton.Text = Resources.button_CLEAR;
                // The click script clears the field addressed by its standard control id.
                clearButton.ClientEvents_OnClick = GetScriptContentToClearField(dtfc.DocTypeField.Id.Value,
                    DocumentPropertiesHelper.GetDocTypeFieldControlId(dtfc.DocTypeField.Id.Value),
                    false, dtfc.DocTypeField.UseEntryList.Value, null, false);
                
                var divwrap = new HtmlGenericControl("div");
                divwrap.Style.Add("clear", "both");
                divwrap.Style.Add("display", "table");
                divwrap.Style.Add("width", "100%");
                    
                // The field and the button are rendered to an HTML string that becomes the div's
                // InnerHtml, so the returned div carries static markup rather than child controls.
                using (TextWriter tw = new StringWriter())
                {
                    using (HtmlTextWriter hw = new HtmlTextWriter(tw))
                    {
                        fieldControl.Page = (Page)_localView.GetPage();
                        fieldControl.RenderControl(hw);
                        clearButton.Page = (Page)_localView.GetPage();
                        clearButton.RenderControl(hw);
                        divwrap.InnerHtml = tw.ToString();
                    }
                }

                docFieldWithButtonMaybe = divwrap;
            }
            return docFieldWithButtonMaybe;
        }

        /// <summary>
        /// Used to determine whether the clear function should be displayed for
        /// a specified doc field.
        /// Will not allow DocPropsSettings.AllowEmptyValues if the dtf is an item in a line item, or
        /// if the DocTypeField is a RequiredField.
        /// </summary>
        /// <param name="docPropSettings"></param>
        /// <param name="dtf"></param>
        /// <returns></returns>
        private bool ShouldClearButtonBeDisplayed(DocPropsSettings docPropSettings, DocTypeField dtf, Dictionary<Guid, string> allFieldsAndValues)
        {
            //can't clear fields on the line item
            if (docPropSettings.AllowEmptyValues)
            {
                // Line item fields can never be cleared. Other fields can be cleared only when
                // empty values are allowed and the field is not required.
                if (dtf.IsLineItem.Value)
                {
                    return false;
                }

                // The required check receives every field's value, so it can depend on the values
                // of other fields.
                if (DocumentPropertiesHelper.GetFieldIsRequired(dtf, allFieldsAndValues))
                {
                    return false;
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Overload for methodName - ShouldClearButtonBeDisplayed(DocPropsSettings.. but accepts Document List.  This is a specialized case method used in CreateAndReturnUpdatableDocFieldControl
        /// </summary>
        private bool ShouldClearButtonBeDisplayed<T>(DocPropsSettings docPropSettings, DocTypeField dtf, bool isMulti, List<T> documentOrCodingQueueItems)
        {
            // All field values are gathered from the items only when empty values are allowed,
            // because otherwise the answer is false without them.
            if (docPropSettings.AllowEmptyValues)
            {
                var allFieldsAndValues = DocumentPropertiesHelper.GetAllFieldsAndValuesFromItems<T>(isMulti, documentOrCodingQueueItems);
                return this.ShouldClearButtonBeDisplayed(docPropSettings, dtf, allFieldsAndValues);
            }
            return false;
        }

    }
}
