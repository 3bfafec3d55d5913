/*
 * Builds the JavaScript that the capture page's Ajax calls send back to the browser. The lookup
 * path gathers the posted field values and fills them from the primary document of any matching
 * packet. It then runs the document type's external lookups and either saves the partial result in
 * session and opens a result-selection box, or emits scripts that add line-item rows and set each
 * field's value. The properties path first sets up the catalog, document-type, packet-template and
 * capture-form lists for the capture type. It then decides whether document-type fields, AP group
 * controls, the line-items button and capture-form script are rendered, and a helper loads the
 * posted document for append or replace, throwing when it cannot.
 */
using Dravobex.ContentCentral.CCWebServices;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.MicrosoftGraph;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.AppCode;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.DocumentDetail;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Controls;
using O2S.Components.PDF4NET.PDFFile;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;

namespace Dravobex.ContentCentral.WebUI.CaptureNew
{
    using Dravobex.ContentCentral.WebUI.Properties;
    public partial class CapturePagePresenter : LocalMaterialDesignPresenter
    {
        /// <summary>
        /// Returns a script element for the browser. A non-null continuation id means the user has
        /// just picked from a multi-result box and the lookups resume from that lookup; the session
        /// entries written below carry the state between those requests.
        /// </summary>
        private string Ajax_PerformLookupAndReturnContent(CaptureType captureType, 
            Guid? continuingMultipleLookupResolutionProcessWithLookupId)
        {
            // Is this is the final continue in a multi-lookup process?
            var lookupResult = _session[WebSessionKeys.WebSession_MultiOdbcResults_LookupResult] as DocTypeFieldExternalLookupCollection.LookupResult;
            
            // A stored result with a pending line-item row index means rows are still being
            // resolved one at a time, so the selection box is reopened instead of running the
            // lookups again.
            if (lookupResult != null && lookupResult.IndexOfNextLineItemRowInMultiLookupProcess != null)
            {
                return HtmlHelper.GetScriptElementAsString(
                    Core.Ajax_GetLoadActionBoxUserControlString("~/MaterialDesign/Controls/SelectOdbcResult.ascx", ""), null);
            }

            // .Value throws if no document type can be determined from the form data or the
            // document type list.
            var eDocTypeId = DocumentPropertiesHelper.GetCurrentDocTypeId(_formData, _localView.GetIdForDocTypeList()).Value;

            var docProps = new XmlKeyedSection.DocPropsSettings();
            var fieldLookupSettings = new XmlKeyedSection.FieldLookupSettings();
            Dictionary<Guid, string> fieldValues;
            Dictionary<Guid, DocumentPropertiesCommon.LineItemsFieldValues> lineItemFieldValues;
            bool lineItemFieldValuesExist;
            var missingValuesTranslationCheck = string.Empty;
            // Fills fieldValues with the posted regular values and lineItemFieldValues with the
            // posted line-item values, both keyed by field id; both are changed in place below and
            // become the source of the final setter script.
            AreAllFieldsValid(captureType, AjaxEventType.lookup, out fieldValues,
                out lineItemFieldValues, out lineItemFieldValuesExist, eDocTypeId, false,
                ref missingValuesTranslationCheck);
            
            var packetTemplateIds__ = DocumentPropertiesHelper.GetPacketTemplateIds(_formData);

            // Holds field names already copied from a packet's primary document, so when several
            // templates match, the first document to supply a name keeps it.
            var untestedFieldNames = new List<string>(packetTemplateIds__.Length * 2);
            foreach (var templateId in packetTemplateIds__)
            {
                var packetTemplate = new PacketTemplate();
                // Templates that fail to load, or whose key global field has no counterpart in the
                // current document type, are skipped.
                if (!packetTemplate.LoadByPrimaryKey(templateId)) continue;
                
                var guidKeyDocTypeField_currentDocType = new DocTypeField();
                if (!guidKeyDocTypeField_currentDocType.LoadByGlobalField(eDocTypeId, packetTemplate.KeyDocTypeFieldId!.Value)) continue;
                
                var foundDocument = new Document();

                // The packet is identified by the template and the value entered in its key field,
                // so a missing or empty key value means no packet can be looked up.
                if (!fieldValues.ContainsKey(guidKeyDocTypeField_currentDocType.Id!.Value)) continue;
                if (string.IsNullOrEmpty(fieldValues[guidKeyDocTypeField_currentDocType.Id!.Value])) continue;
                        
                if (!foundDocument.LoadPrimaryByPacket(
                    new Packet(
                        packetTemplate.Id!.Value,
                        fieldValues[guidKeyDocTypeField_currentDocType.Id!.Value])))
                    continue;
                
                // Copies each non-empty value from the found document onto the same-named field of
                // the current document type, but only when that field id is already a key of
                // fieldValues, so no new keys are ever added.
                foreach (var kp in foundDocument.GetFieldNamesAndValues(DocTypeFieldLineItemType.Both))
                {
                    if (string.IsNullOrEmpty(kp.Value)) continue;
                    var kpKey = kp.Key;

                    if (untestedFieldNames.Contains(kpKey)) continue;
                            
                    var guidKeyDocTypeField_sourceDoc = new DocTypeField();
                    if (guidKeyDocTypeField_sourceDoc.LoadByGlobalField(
                            foundDocument.DocTypeId!.Value, 
                            packetTemplate.KeyDocTypeFieldId.Value))
                    {
                        // The key field itself is left alone, since its value is what located the
                        // document.
                        if (kpKey == guidKeyDocTypeField_sourceDoc.Name) continue;

                        var field = new DocTypeField();
                        if (!field.LoadByDocTypeAndName(eDocTypeId, kpKey)) continue;

                        if (!fieldValues.ContainsKey(field.Id!.Value))
                            continue;

                        untestedFieldNames.Add(kpKey);
                        fieldValues[field.Id!.Value] = kp.Value;
                    }
                }
            }

            var lookupCollection = new DocTypeFieldExternalLookupCollection();
            
            // The lookups run against the values merged above, so values taken from a packet
            // document can feed the lookup keys.
            lookupCollection.LoadNonWorkflowByDocTypeId(eDocTypeId, true);

            // Line-item values are converted to a per-row form before being passed, and the
            // continuation id lets the collection resume a multi-lookup chain.
            var lookupResultAndSwitch = lookupCollection.PerformLookupsInteractive(fieldValues, 
                lineItemFieldValues.ToDictionary(x => x.Key, x => x.Value.ToLineItemsFieldValuesByRowIndex()), 
                false, continuingMultipleLookupResolutionProcessWithLookupId);
            
            // If the user has to choose between results, we return multi-result table markup.
            if (lookupResultAndSwitch.PossibleValuesNeedingUserIntervention.Length != 0 || 
                (lookupResultAndSwitch.PossibleLineItemValuesNeedingUserIntervention.Length != 0 && 
                lookupResultAndSwitch.PossibleLineItemValuesNeedingUserIntervention.Any(x => x != null && x.Length != 0)) ||
                lookupResultAndSwitch.IdOfNextLookupInMultiLookupProcess != null)
            {
                // Reached when any regular field has several candidate values, when some line-item
                // row has a non-null, non-empty candidate array, or when another lookup in a chain
                // is still to run.
                var fieldValueSettersDict = new Dictionary<Guid, FieldValueSetter>();
                var valueClearersDict = new Dictionary<Guid, string>(); // This is not used at this time.

                // Pass 0 covers regular fields and pass 1 line-item fields; an id seen in both
                // passes is registered once, keeping the first setter. Each setter records whether
                // the field renders as an on-demand combo box (entry list) or a text box, so a
                // chosen value can be written into the right kind of input.
                for (var pass = 0; pass <= 1; pass++)
                {
                    foreach (var fieldGuid in (pass == 0 ? fieldValues.Select(x => x.Key) : lineItemFieldValues.Select(x => x.Key)))
                    {
                        if (fieldValueSettersDict.ContainsKey(fieldGuid)) continue;

                        var docType = new DocTypeField();
                        if (!docType.LoadByPrimaryKey(fieldGuid)) continue;

                        fieldValueSettersDict.Add(fieldGuid, new FieldValueSetter {
                            ValueSetterFormat = docType.UseEntryList!.Value ?
                                DocumentPropertiesHelper._fieldValueSetterStringFormat_OnDemandComboBox :
                                DocumentPropertiesHelper._fieldValueSetterStringFormat_TextBox,
                            IsLineItemField = docType.IsLineItem!.Value
                        });
                    }
                }

                // These session entries are read back on the next request: the stored lookup
                // result is checked at the top of this method, and the client method name tells
                // the selection box which Ajax call continues the process.
                _session.Add(WebSessionKeys.WebSession_MultiOdbcResultValueSetters_FieldValueSetterDict, fieldValueSettersDict);
                _session.Add(WebSessionKeys.WebSession_MultiOdbcResultValueClearers_GuidStringDict, valueClearersDict);

                _session.Add(WebSessionKeys.WebSession_MultiOdbcResults_LookupResult, lookupResultAndSwitch);
                _session.Add(WebSessionKeys.WebSession_MultiOdbcResults_ContinueMultiPassLookupClientMethodName,
                    "md_ajax_getContentForCaptureContentUpdate");

                return HtmlHelper.GetScriptElementAsString(
                    Core.Ajax_GetLoadActionBoxUserControlString("~/MaterialDesign/Controls/SelectOdbcResult.ascx", ""), null);
            }

            // If we are at the end of the process, set the actual values into the document type fields.
            if (lookupResultAndSwitch.DeterminedValues.Count > 0)
            {
                // Values the lookups settled on overwrite the posted or packet-sourced ones.
                foreach (var keyValuePair in lookupResultAndSwitch.DeterminedValues)
                {
                    fieldValues[keyValuePair.Key] = keyValuePair.Value;
                }
            }
            
            // DeterminedLineItemValues is indexed by row, each row mapping field ids to values.
            // Fields the cache reports as line items go into the per-row collection; any other
            // field id goes into fieldValues.
            if (lookupResultAndSwitch.DeterminedLineItemValues != null)
            {
                var docTypeFieldCache = new DocTypeField.DocTypeFieldCache();
                for (var rowIndex = 0; rowIndex < lookupResultAndSwitch.DeterminedLineItemValues.Length; rowIndex++)
                {
                    var field_value_dict = lookupResultAndSwitch.DeterminedLineItemValues[rowIndex];
                    foreach (var kp in field_value_dict)
                    {
                        var guid = kp.Key;
                        
                        if (docTypeFieldCache.GetById(guid).IsLineItem.Value)
                        {
                            // Checked for every value, so once a collection has been created for a
                            // field on one row, later rows of that field take the first branch.
                            var idIsWithinContentBefore = lineItemFieldValues.ContainsKey(guid);

                            if (idIsWithinContentBefore)
                            {
                                lineItemFieldValues[guid].SetValue(
                                    rowIndex,
                                    DocumentPropertiesHelper.GetDocTypeFieldControlId(guid, true, rowIndex),
                                    kp.Value);
                            }
                            else
                            {
                                // A line-item field absent from the posted values gets a new
                                // collection only when the form contains its control for this row;
                                // otherwise the value is discarded.
                                var controlId = DocumentPropertiesHelper.GetDocTypeFieldControlId(guid, true, rowIndex);
                                
                                if (_formData.AllKeys.Contains(controlId))
                                {
                                    lineItemFieldValues[guid] = new DocumentPropertiesCommon.LineItemsFieldValues();
                                    lineItemFieldValues[guid].SetValue(
                                        rowIndex,
                                        controlId,
                                        kp.Value);
                                }
                            }
                        }
                        else
                        {
                            fieldValues[guid] = kp.Value;
                        }
                    }
                }
            }
            
            // Initialize a markup return string and add relevant markup to it.
            var returnString = string.Empty;
            // Add the special case for if this is not the final continue of a multi-lookup process.
            if (continuingMultipleLookupResolutionProcessWithLookupId != null)
            {
                // When resuming after a selection, the script first closes the selection box.
                returnString = Core.Ajax_GetHideActionBoxString();
            }

            // Add lines for each of the field names that has been setting during this method.
            var fieldGuidsAndNamesAndValues = DocumentPropertiesHelper.Ajax_PerformLookupAndReturnContent_GetNewLineItemRowFieldIds(_formData, lineItemFieldValues, out var numberOfRowsToAdd);
            // One add-row call is emitted per row to add, before any setter, so the controls
            // targeted below exist in the browser when the setters run. The ids returned by the
            // helper are appended to the posted control ids so that values for those rows get
            // setters too.
            var counter = 0;
            for (; counter < numberOfRowsToAdd; counter++)
            {
                returnString += "ccweb_lineitems_addNewLineItemRow(__lineItemsContainer);";
            }

            var idGuidsToIterateThrough = DocumentPropertiesHelper.GetDocTypeFieldKeysFromFormData(_formData).Concat(fieldGuidsAndNamesAndValues);
            
            // Each control id is mapped back to its field id. Ids found in neither value
            // dictionary, fields that fail to load, and fields belonging to another document type
            // are skipped.
            foreach (var idGuid__ in idGuidsToIterateThrough)
            {
                var docTypeFieldGuid = DocumentPropertiesHelper.GetGuidFromDocTypeFieldControlId(idGuid__);
                var docTypeField = new DocTypeField();
                var regularField = fieldValues.ContainsKey(docTypeFieldGuid);

                if ((!regularField && !lineItemFieldValues.ContainsKey(docTypeFieldGuid)) ||
                    !docTypeField.LoadByPrimaryKey(docTypeFieldGuid) ||
                    docTypeField.DocTypeId != eDocTypeId) continue;

                // For line-item controls the row index is parsed from the control id, so each
                // row's control receives its own row's value.
                var value = regularField ? 
                    fieldValues[docTypeFieldGuid] : 
                    lineItemFieldValues[docTypeFieldGuid].GetValueByRowIndex(DocumentPropertiesHelper.GetDocTypeFieldLineItemControlRowIndexFromControlId(idGuid__));
                
                // Empty values emit nothing, leaving the browser's current content untouched.
                if (string.IsNullOrEmpty(value)) continue;
                
                // The value is JavaScript-string encoded before it is placed into the setter
                // format, with the control id as the first argument and the value as the second.
                if (docTypeField.UseEntryList!.Value)
                    returnString += string.Format(
                        DocumentPropertiesHelper._fieldValueSetterStringFormat_OnDemandComboBox,
                        idGuid__,
                        HttpUtility.JavaScriptStringEncode(value));
                else
                    returnString += string.Format(
                        DocumentPropertiesHelper._fieldValueSetterStringFormat_TextBox,
                        idGuid__,
                        HttpUtility.JavaScriptStringEncode(value));
            }

            // All statements are wrapped in a single script element.
            return HtmlHelper.GetScriptElementAsString(returnString, null);
        }

        /// <summary>
        /// Returns script that populates and shows or hides the selection lists for the capture
        /// type and reports the chosen document type, packet template and capture form. Any capture
        /// type not listed in the switch returns an empty script with all three out values null.
        /// </summary>
        private string CreateCommonControlsAndReturnScriptContent(bool catalogChanged, CaptureType captureType,
            QCardCodingTime codingTime, out Guid? docTypeId, out Guid? packetTemplateId, out Guid? selectedCaptureFormId)
        {
            var script = string.Empty;
            docTypeId = null;
            packetTemplateId = null;
            selectedCaptureFormId = null;

            switch (captureType)
            {
                case CaptureType.DirectScan:
                case CaptureType.DirectScanZonal:
                case CaptureType.QCard:
                case CaptureType.DocTypeQCard:
                case CaptureType.Electronic:
                case CaptureType.Form:
                    {
                        // docTypeId comes from the catalog and document type lists; the Form
                        // branch below dereferences it, so it must be set for that capture type.
                        script += PopulateCatalogAndDocTypeListsAndReturnScriptContent(catalogChanged, captureType, codingTime, out docTypeId);

                        bool showCatalogDocTypeList;
                        // Electronic, DirectScanZonal and the enum's default value always show the
                        // catalog and document type list. The other types show it only for the
                        // PreCapture, Versatile or OcrOnly coding times; for example, QCard with
                        // any other coding time hides the list.
                        if (captureType != CaptureType.Electronic &&
                            captureType != default(CaptureType) &&
                            captureType != CaptureType.DirectScanZonal)
                        {
                            showCatalogDocTypeList = codingTime == QCardCodingTime.PreCapture ||
                                                     codingTime == QCardCodingTime.Versatile ||
                                                     codingTime == QCardCodingTime.OcrOnly;
                        }
                        else
                        {
                            showCatalogDocTypeList = true;
                        }

                        script += _localView.GetCatalogDocTypeListVisibilityScriptContent(showCatalogDocTypeList);
                        script += _localView.GetPacketTemplateListVisibilityScriptContent(false);
                        if (captureType == CaptureType.Form)
                        {
                            script += PopulateCaptureFormListAndReturnScriptContent(docTypeId.Value, out selectedCaptureFormId);
                        }
                        script += _localView.GetCaptureFormListVisibilityScriptContent(captureType == CaptureType.Form);
                        break;
                    }
                case CaptureType.QCardPacket:
                    // Packet capture takes its document type and template from the packet list and
                    // shows only that list.
                    script += PopulatePacketListAndReturnScriptContent(out docTypeId, out packetTemplateId);
                    script += _localView.GetPacketTemplateListVisibilityScriptContent(true);
                    script += _localView.GetCatalogDocTypeListVisibilityScriptContent(false);
                    script += _localView.GetCaptureFormListVisibilityScriptContent(false);
                    break;
            }

            return script;
        }

        /// <summary>
        /// Loads the document whose id is posted in the form; a missing id and a failed load raise
        /// the same exception message.
        /// </summary>
        private Document GetDirectScanAppendReplaceDocument()
        {
            var documentId = KeyValueUtility.GetDocumentGuidFromCollection(_formData);
            if (documentId == null)
            {
                throw new Exception(Resources.exception_CannotDetermineDocument);
            }

            var document = new Document();
            if (!document.LoadByPrimaryKey(documentId.Value))
            {
                throw new Exception(Resources.exception_CannotDetermineDocument);
            }

            return document;
        }

        /// <summary>
        /// Returns script that builds the capture page's property area. It outputs the field
        /// controls, the AP group controls and, for Form capture, whether the chosen form is
        /// legacy; that flag stays null unless the form loads.
        /// </summary>
        private string GenerateDocumentPropertiesAndReturnScriptContent(AjaxEventType? eventType, CaptureType captureType,
            QCardCodingTime codingTime, Dictionary<string, string> quickLinkFields,
            XmlKeyedSection.DocPropsSettings docPropSettings, XmlKeyedSection.CaptureUISettings captureUiSettings,
            DocumentPropertiesHelper.TypeOfField typeOfFields, out bool forRegularFieldsOnly_LineItemFieldsExist,
            out DocumentProperties.FieldValuesControlCollection docTypeFieldControls, out ControlCollection apGroupControls,
            out bool? selectedCaptureFormIsLegacy)
        {
            forRegularFieldsOnly_LineItemFieldsExist = false;
            var script = string.Empty;
            docTypeFieldControls = new DocumentProperties.FieldValuesControlCollection();
            apGroupControls = new ControlCollection(new Control());
            selectedCaptureFormIsLegacy = null;

            Guid? docTypeId, packetTemplateId, selectedCaptureFormId;
            // Only a catalog change event tells the common step that the catalog changed. The
            // docTypeId set here is dereferenced further down wherever fields or AP groups are
            // built.
            script += CreateCommonControlsAndReturnScriptContent(
                eventType.HasValue && eventType.Value == AjaxEventType.catalogchange, captureType, codingTime,
                out docTypeId, out packetTemplateId, out selectedCaptureFormId);

            if (eventType.HasValue && eventType.Value == AjaxEventType.apgchange)
            {
                Dictionary<Guid, string> currentFieldValues;
                Dictionary<Guid, DocumentPropertiesCommon.LineItemsFieldValues> currentLineItemFieldValues;
                bool currentLineItemFieldValuesExist;
                var translationCheck = string.Empty;
                AreAllFieldsValid(captureType, AjaxEventType.lookup, out currentFieldValues,
                    out currentLineItemFieldValues, out currentLineItemFieldValuesExist, docTypeId.Value, false,
                    ref translationCheck);

                Dictionary<Guid, Guid> apGroupSelections, invalidApGroupSelections;
                DocumentPropertiesHelper.AreAllAPGroupSelectionsValid(out apGroupSelections, out invalidApGroupSelections,
                    true, _formData, _session, ref translationCheck);
            }

            // DirectScan, QCard and Electronic show fields only for the PreCapture or Versatile
            // coding times, and QCardPacket and Form always show them. Every other type, such as
            // DirectScanZonal or DocTypeQCard, shows none.
            var showDocTypeFields = false;
            switch (captureType)
            {
                case CaptureType.DirectScan:
                case CaptureType.QCard:
                case CaptureType.Electronic:
                    showDocTypeFields = codingTime == QCardCodingTime.PreCapture ||
                                        codingTime == QCardCodingTime.Versatile;
                    break;
                case CaptureType.QCardPacket:
                case CaptureType.Form:
                    showDocTypeFields = true;
                    break;
            }

            // Starts true only for a loadlineitems event; it is replaced by a computed value when
            // fields are shown with the default field type.
            var lineItemsButtonVisible = eventType.GetValueOrDefault() == AjaxEventType.loadlineitems;
            var fieldsByName = new Dictionary<string, DocTypeField>();

            if (showDocTypeFields)
            {
                // Packet capture builds controls only for the fields common to the packet
                // template, and passes the reset event on to the builder.
                if (captureType == CaptureType.QCardPacket)
                {
                    Dictionary<string, DocTypeField> commonFieldsByName;
                    docTypeFieldControls = CreateAndReturnCommonDocTypeFieldControls(docTypeId.Value, quickLinkFields,
                        docPropSettings, captureUiSettings, eventType.GetValueOrDefault() == AjaxEventType.reset,
                        packetTemplateId, typeOfFields, out commonFieldsByName);
                }
                else
                {
                    DocTypeField fieldToFocus = null;
                    docTypeFieldControls = CreateAndReturnDocTypeFieldControls(docTypeId.Value, quickLinkFields,
                        docPropSettings, captureUiSettings, typeOfFields, eventType.GetValueOrDefault() == AjaxEventType.reset,
                        out fieldsByName, out fieldToFocus, captureType, selectedCaptureFormId);

                    var lastKeyCode = DocumentPropertiesHelper.GetLastKeyCode(_formData);
                    var lastShiftKey = DocumentPropertiesHelper.GetLastShiftKey(_formData);

                    // The focus script is emitted only when a field to focus was returned and the
                    // last posted key code is "9" with shift posted as "false". Entry-list fields
                    // are focused through the on-demand combo box's display input, and other
                    // fields by their element id.
                    if (fieldToFocus != null && fieldToFocus.Id.HasValue &&
                        !string.IsNullOrEmpty(lastKeyCode) && !string.IsNullOrEmpty(lastShiftKey) &&
                        lastKeyCode == "9" && lastShiftKey == "false")
                    {
                        if (fieldToFocus.UseEntryList.Value)
                            script += string.Format(
                                "var focusField = _ODCB_GetDisplayInputByParentId('{0}'); if (focusField) focusField.focus();",
                                DocumentPropertiesHelper.GetDocTypeFieldControlId(fieldToFocus.Id.Value));
                        else
                            script += string.Format(
                                "var focusField = document.getElementById('{0}'); if (focusField) focusField.focus();",
                                DocumentPropertiesHelper.GetDocTypeFieldControlId(fieldToFocus.Id.Value));
                    }
                }

                // AP group controls and the computed line-items button state apply only for the
                // default field type. For other types the button keeps its event-based value, and
                // no visibility script is added here.
                if (typeOfFields == default(DocumentPropertiesHelper.TypeOfField))
                {
                    apGroupControls = CreateAndReturnAPGroupControls(docTypeId.Value, docPropSettings,
                        eventType.GetValueOrDefault() == AjaxEventType.reset);
                    lineItemsButtonVisible = DocumentPropertiesHelper.IsLineItemsButtonVisible(docTypeId.Value, false, false,
                        captureType == CaptureType.DocTypeQCard, out forRegularFieldsOnly_LineItemFieldsExist);
                    script += _localView.GetLineItemsButtonVisibilityScriptAsString(lineItemsButtonVisible);
                }
            }
            else
            {
                // Only the button is hidden here; lineItemsButtonVisible keeps its event-based
                // value, so a loadlineitems event still keeps the line-item container below.
                script += _localView.GetLineItemsButtonVisibilityScriptAsString(false);
            }

            // When the button is not visible, the line-item container is removed from the page.
            if (!lineItemsButtonVisible)
            {
                script += _localView.GetRemoveLineItemContainerScriptAsString();
            }

            // For Form capture with a chosen form, the form's own JavaScript is processed against
            // the fields by name and the control-id function, then appended to the script.
            // fieldsByName is filled only in the non-packet branch above.
            if (typeOfFields == default(DocumentPropertiesHelper.TypeOfField) &&
                captureType == CaptureType.Form && selectedCaptureFormId.HasValue)
            {
                var captureForm = new DocTypeCaptureForm();
                if (captureForm.LoadByPrimaryKey(selectedCaptureFormId.Value))
                {
                    selectedCaptureFormIsLegacy = captureForm.IsLegacy.Value;
                    script += captureForm.ProcessUserJavascriptAndReturnScriptContent(fieldsByName,
                        DocumentPropertiesHelper.GetDocTypeFieldControlId);
                }
            }

            return script;
        }
    }
}
