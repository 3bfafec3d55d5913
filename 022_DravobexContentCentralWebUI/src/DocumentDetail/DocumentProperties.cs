/*
 * Builds the HTML and JavaScript returned to document-properties Ajax requests.
 * Ajax_GetDocPropContent picks a handler from the event type. Events that rebuild fields go
 * through Ajax_GetDocPropFieldContent, which renders the generated control collections into a
 * string writer and then appends client script. Lookup events go through
 * Ajax_PerformLookupAndReturnScriptContent, which gathers the posted values, copies in values from
 * packet primary documents, runs the external lookups and emits client calls that set or clear
 * fields. The view, session and posted form data given to the constructor are shared by the
 * handlers, and session entries carry an unfinished multi-lookup across requests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.DocumentPropertiesCommon;
using Dravobex.ContentCentral.BusinessObjects.Web;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Controls;
using System.Web;
using System.Web.SessionState;
using DocInfoList = System.Collections.Generic.List<Dravobex.ContentCentral.WebUI.DocInfo>;
using System.IO;
using System.Web.UI;
using Dravobex.ContentCentral.WebUI.AppCode;
using Components = Dravobex.ASPNET.Controls.MaterialDesign.Components;
using TypeOfField = Dravobex.ContentCentral.WebUI.DocumentDetail.DocumentPropertiesHelper.TypeOfField;
using NameValueCollection = System.Collections.Specialized.NameValueCollection;
// ReSharper disable InconsistentNaming

namespace Dravobex.ContentCentral.WebUI.DocumentDetail
{
    public partial class DocumentProperties
    {
        private bool _atLeastOneKeyFieldIsShowing;
        /// <summary>
        /// Set once by the constructor and read by the handlers below. _formData is the posted
        /// form, and the handlers take current field values, control ids and the lookup
        /// continuation id from it.
        /// </summary>
        private DocumentPropertiesView_I _localView { get; set; }
        private User _currentUser { get; set; }
        private HttpSessionState _session { get; set; }
        private NameValueCollection _formData { get; set; }
        private bool _isAjax { get; set; }
        /// <summary>
        /// Maps a field id to a balance-check script. In the loadlineitems path, a non-empty map
        /// makes the handler emit a deferred script that registers the listeners, and an empty map
        /// emits nothing.
        /// </summary>
        private Dictionary<Guid, string> _balanceCheckFieldToScript = new Dictionary<Guid, string>();
        private string _balanceCheckRegistrationScript = "";
        private string _predictionBlurTriggerScript = "";

        #region .ctor

        /// <summary>
        /// Only stores the request context. Nothing is checked here, so a null argument shows up
        /// only when a handler dereferences it.
        /// </summary>
        public DocumentProperties(DocumentPropertiesView_I view, User currentUser, HttpSessionState session,
            NameValueCollection formData, bool isAjax)
        {
            _localView = view;
            _currentUser = currentUser;
            _session = session;
            _formData = formData;
            _isAjax = isAjax;
        }

        #endregion

        #region Ajax

        /// <summary>
        /// Prefixes and script formats for the ids used when fields are cleared on the client.
        /// </summary>
        private const string _sysIdPrefix = "sys_Id_";
        private const string _controlClearIdPrefix = "c_ClearId_";
        private const string _clearedItemPrefix = "cleared_";
        private const string _clearedUpdateAllowedAfterLookupItemPrefix = "clearedUpdateAllowedAfterLookup_";
        /// <summary>
        /// Eight placeholders. {4}, {5} and {6} are not quoted, so they go into the JavaScript as
        /// raw literals, while the other values go in as quoted strings.
        /// </summary>
        private const string _addClearedItemFunctionStringFormat =
            "AddClearedItemForId('{0}','{1}','{2}','{3}',{4},{5},{6},'{7}');";

        /// <summary>
        /// Entry point for every Ajax event. Each branch returns either rendered field markup or a
        /// script element. Events that are not listed, such as pdfstream or docload, fall through
        /// and return string.Empty.
        /// </summary>
        public string Ajax_GetDocPropContent(AjaxEventType eventType, DocInfoList docInfoList)
        {
            var retVal = string.Empty;
            switch (eventType)
            {
                // These five events all rebuild field markup, so they share one handler that
                // branches on the event again.
                case AjaxEventType.reset:
                case AjaxEventType.catalogchange:
                case AjaxEventType.doctypechange:
                case AjaxEventType.apgchange:
                case AjaxEventType.loadlineitems:
                    retVal = Ajax_GetDocPropFieldContent(eventType, docInfoList);
                    break;

                case AjaxEventType.lookup:
                    // The continuation id comes from the posted form. A null id starts a new
                    // lookup, and a non-null id resumes a multi-lookup chain.
                    retVal = HtmlHelper.GetScriptElementAsString(
                        Ajax_PerformLookupAndReturnScriptContent(docInfoList,
                            KeyValueUtility.Lookup_GetContinueMultiLookupProcessAtId(_formData)));
                    break;

                case AjaxEventType.fieldvaluechange:
                {
                    // Works from the posted form alone. The document list is not used for this
                    // event.
                    retVal = DocumentPropertiesHelper.Ajax_GetDependentFieldContent(_formData);

                    break;
                }

                case AjaxEventType.update:
                    // The update, commit and predict branches each wrap the script returned by
                    // their handler in a script element.
                    retVal = HtmlHelper.GetScriptElementAsString(Ajax_UpdateAndReturnScriptContent(docInfoList));
                    break;
                case AjaxEventType.commit:
                    retVal = HtmlHelper.GetScriptElementAsString(Ajax_CommitAndReturnScriptContent(docInfoList));
                    break;
                case AjaxEventType.predict:
                    retVal = HtmlHelper.GetScriptElementAsString(Ajax_PredictAndReturnScriptContent(docInfoList));
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// Rebuilds field markup for one Ajax event. The first document supplies the ids and the
        /// document type, and the list length only sets the isMulti flag. Returns null for a null
        /// or empty list.
        /// </summary>
        private string Ajax_GetDocPropFieldContent(AjaxEventType eventType,
                                                                    DocInfoList docInfoList)
    {
            if (docInfoList == null || docInfoList.Count == 0) return null;

            var docInfo = docInfoList[0];
            var docOrCodingQId = Guid.Empty;
            // The id stays Guid.Empty when the first entry is neither a DocIdDocInfo nor a
            // PostScanDocInfo.
            if (docInfo is DocIdDocInfo)
                docOrCodingQId = (docInfo as DocIdDocInfo).DocId;
            else if (docInfo is PostScanDocInfo)
                docOrCodingQId = (docInfo as PostScanDocInfo).PostScanId;
            var docTypeId = docInfo.DocTypeId;
            var isPostScanDoc = docInfo is PostScanDocInfo;
            // Required-field markers are added only when the view is the coding queue grid.
            var doAddRequiredField = _localView.ContentLocation == GridColumn.TypeOfGrid.CodingQueue;
            var isMultipleDocs = docInfoList.Count > 1;
            var docPropsSettings = new DocPropsSettings();

            FieldValuesControlCollection controlsOutput;
            ControlCollection tempControlList;
            List<Document> docs = null;
            List<PostScanDocument> codingQDocs = null;
            bool atLeastOneLineItem;

            // Rendered controls are written straight to tWriter. Script and extra HTML are
            // collected separately and appended after them.
            using (System.IO.TextWriter tWriter = new StringWriter())
            using (var hWriter = new System.Web.UI.HtmlTextWriter(tWriter))
            {
                var jsContent = string.Empty;
                var htmlContent = string.Empty;
                switch (eventType)
                {
                    case AjaxEventType.reset:
                    case AjaxEventType.catalogchange:
                    case AjaxEventType.doctypechange:
                        // Regular fields for a reset, catalog change or document type change. Only
                        // the first control collection, controlsOutput[0], is rendered.
                        jsContent += GenerateDocumentPropertiesAndReturnScriptContent(
                            docInfoList, docInfo, docOrCodingQId, isPostScanDoc, doAddRequiredField,
                            isMulti: isMultipleDocs,
                            isCatalogChange: eventType == AjaxEventType.catalogchange,
                            isDocTypeChangeEvent: eventType == AjaxEventType.doctypechange,
                            docPropSettings: docPropsSettings, typeOfFields: TypeOfField.Regular,
                            forRegularFieldsOnly_LineItemFieldsExist: out atLeastOneLineItem, docTypeFieldControls: out controlsOutput,
                            systemFieldControls: out tempControlList, documentItems: ref docs, codingQueueItems: ref codingQDocs);

                        if (controlsOutput != null)
                        {
                            foreach (Control control in controlsOutput[0].Controls)
                            {
                                // Each control is attached to the view's page before it renders.
                                control.Page = (Page)_localView.GetPage();
                                control.RenderControl(hWriter);
                            }
                        }

                        // After the fields are regenerated, the client removes the line-item
                        // container and requests 'apgchange' content. The approval process group
                        // fields therefore arrive in a second Ajax round trip.
                        jsContent += "ccweb_lineitems_removeLineItemsContainer();";
                        jsContent += "md_ajax_getContentForDocTypeFieldsReplace('apgchange');";
                        break;

                    case AjaxEventType.apgchange:
                        // isCatalogChange is always false here, and only the approval-group
                        // controls are rendered.
                        jsContent += GenerateApprovalProcessGroupFieldsAndReturnScriptContent(
                            docInfoList, docInfo, docOrCodingQId, docTypeId, isPostScanDoc, doAddRequiredField,
                            isMulti: isMultipleDocs,
                            isCatalogChange: false, docPropSettings: docPropsSettings,
                            apGroupControls: out tempControlList, documentItems: ref docs, codingQueueItems: ref codingQDocs);

                        if (tempControlList != null)
                        {
                            foreach (System.Web.UI.Control control in tempControlList)
                            {
                                control.Page = (Page)_localView.GetPage();
                                control.RenderControl(hWriter);
                            }
                        }

                        break;

                    case AjaxEventType.loadlineitems:
                        // The first of two generation passes: existing line-item rows
                        // (TypeOfField.LineItems). Inside this case, eventType is loadlineitems,
                        // so both change flags evaluate to false.
                        jsContent += GenerateDocumentPropertiesAndReturnScriptContent(
                            docInfoList, docInfo, docOrCodingQId, isPostScanDoc, doAddRequiredField,
                            isMulti: isMultipleDocs,
                            isCatalogChange: eventType == AjaxEventType.catalogchange,
                            isDocTypeChangeEvent: eventType == AjaxEventType.doctypechange,
                            docPropSettings: docPropsSettings, typeOfFields: TypeOfField.LineItems,
                            forRegularFieldsOnly_LineItemFieldsExist: out atLeastOneLineItem, docTypeFieldControls: out controlsOutput,
                            systemFieldControls: out tempControlList, documentItems: ref docs, codingQueueItems: ref codingQDocs);

                        FieldValuesControlCollection newLineItemRowControlsOutput;
                        ControlCollection newLineItemRow_tempControlList;
                        List<Document> newLineItemRow_docs = null;
                        List<PostScanDocument> newLineItemRow_codingQDocs = null;
                        // The second pass builds the template row for new line items. It uses its
                        // own out and ref variables so the first pass's controls and document
                        // lists are kept. Its returned script is discarded, and atLeastOneLineItem
                        // is overwritten.
                        GenerateDocumentPropertiesAndReturnScriptContent(
                            docInfoList, docInfo, docOrCodingQId, isPostScanDoc, doAddRequiredField,
                            isMulti: isMultipleDocs,
                            isCatalogChange: false,
                            isDocTypeChangeEvent: false,
                            docPropSettings: docPropsSettings, typeOfFields: TypeOfField.NewLineItem,
                            forRegularFieldsOnly_LineItemFieldsExist: out atLeastOneLineItem, docTypeFieldControls: out newLineItemRowControlsOutput,
                            systemFieldControls: out newLineItemRow_tempControlList, documentItems: ref newLineItemRow_docs, codingQueueItems: ref newLineItemRow_codingQDocs);

                        // The presenter combines the existing rows with the new-row template, and
                        // the client then recounts the rows.
                        htmlContent = LineItemsPresenter.Ajax_LoadLineItems(_formData, controlsOutput, newLineItemRowControlsOutput);
                        htmlContent += HtmlHelper.GetScriptElementAsString("ccweb_lineitems_updateLineItemRowCount();");

                        // add events to enforce balance
                        if (_balanceCheckFieldToScript.Count > 0)
                        {
                            var balanceCheckRegistrationScript = "";
                            // Distinct joins a shared script only once. For example, two fields
                            // mapped to the same script string add it a single time.
                            foreach (var script in _balanceCheckFieldToScript.Values.Distinct())
                            {
                                balanceCheckRegistrationScript += script;
                            }

                            // The typeof check skips the init call when the client function is not
                            // defined.
                            balanceCheckRegistrationScript += "if (typeof ccweb_initBalanceCheckListeners === 'function') ccweb_initBalanceCheckListeners();";

                            htmlContent += HtmlHelper.GetScriptElementAsString(
                                $"setTimeout(function() {{ {balanceCheckRegistrationScript} }}, 300);");
                        }

                        break;

                    // These events add nothing, so the writer stays empty and an empty string is
                    // returned.
                    case AjaxEventType.pdfstream:
                        // No Op
                        break;
                    case AjaxEventType.docload:
                        // No Op
                        break;
                    case AjaxEventType.lookup:
                        // No Op
                        break;
                }

                // Output order is rendered controls, then one script element holding jsContent,
                // then htmlContent.
                if (!string.IsNullOrEmpty(jsContent))
                {
                    tWriter.Write(HtmlHelper.GetScriptElementAsString(jsContent));
                }

                if (!string.IsNullOrEmpty(htmlContent))
                {
                    tWriter.Write(htmlContent);
                }

                return tWriter.ToString();
            }
        }

        /// <summary>
        /// Runs the external lookups for the current document type and returns a JavaScript body
        /// (not wrapped) that sets or clears the form fields. If the user must choose among
        /// results, it instead stores state in the session and returns markup that opens the
        /// SelectOdbcResult dialog.
        /// </summary>
        private string Ajax_PerformLookupAndReturnScriptContent(DocInfoList docInfoList, Guid? continuingMultipleLookupResolutionProcessWithLookupId)
        {
            #region Check for Continuing MultiLookup Resolvation Process

            var multiOdbcInfo = _session[WebSessionKeys.WebSession_MultiOdbcResults_LookupResult] as DocTypeFieldExternalLookupCollection.LookupResult;
            // A stored result that still has a pending line-item row index means a multi-lookup is
            // in progress, so the dialog is reopened instead of starting a new lookup.
            if (multiOdbcInfo != null && multiOdbcInfo.IndexOfNextLineItemRowInMultiLookupProcess != null)
            {
                return Components.Core.Ajax_GetLoadActionBoxUserControlString("~/MaterialDesign/Controls/SelectOdbcResult.ascx", "");
            }

            #endregion

            var originalDocTypeId = _localView.GetOriginalDocTypeId();
            // The document type comes from the posted form, with the view's original type as the
            // fallback. Without one there is nothing to look up, and null is returned.
            var docTypeId = DocumentPropertiesHelper.GetCurrentDocTypeId(_formData, _localView.GetIdForDocTypeList(), originalDocTypeId);
            if (!docTypeId.HasValue)
            {
                return null;
            }

            var docPropsSettings = new DocPropsSettings();
            // A field is cleared only when both this setting and the lookup setting's
            // AllowEmptyValues are true.
            var allowEmptyValues = docPropsSettings.AllowEmptyValues;

            var lookupSettings = new FieldLookupSettings();
            var clearFieldsIfNoValuesFound = lookupSettings.AllowEmptyValues;
            var updateFieldsAllowedAfterClear = lookupSettings.AllowValueUpdateAfterCleared;

            var allFieldsHaveBeenIncludedInLookupProcess = new List<Guid>();

            var errorMsg = string.Empty;
            // The first entry decides whether coding-queue items or document items are loaded.
            var isPostScanDoc = docInfoList[0] is PostScanDocInfo;
            var codingQDocs = new List<PostScanDocument>();
            var docs = new List<Document>();
            if (isPostScanDoc)
            {
                codingQDocs = GetCodingQueueItems(docInfoList);
            }
            else
            {
                docs = GetDocumentItems(docInfoList);
            }

            Dictionary<Guid, string> fieldValueDict;
            Dictionary<Guid, LineItemsFieldValues> lineItemValuesDict;
            bool atLeastOneLineItem;
            DocTypeFieldCollection docTypeFieldsCollection;
            // Called mainly for its outputs: the posted regular values, the line-item values and
            // the field collection. validateForSubmit is false, and any message it writes into
            // errorMsg is replaced after the lookups.
            AreAllFieldsValid(
                AjaxEventType.lookup, docInfoList, docs, codingQDocs,
                out fieldValueDict, out lineItemValuesDict, out atLeastOneLineItem, out docTypeFieldsCollection, docTypeId.Value,
                outputInvalidFieldsAndValues: true, validateForSubmit: false,
                itemsToBeCleared: out allFieldsHaveBeenIncludedInLookupProcess, scriptContent: ref errorMsg);

            #region Save Packet Values on DocTypeField Cache

            // For each packet template id in the form, this finds the current type's field bound
            // to the template's key global field. If that field has a non-empty value, it loads
            // the packet's primary document and copies the primary document's non-empty,
            // non-line-item values into fieldValueDict. The lookups then run with those values.
            var templateIdsFormData = DocumentPropertiesHelper.GetPacketTemplateIds(_formData);
            // Names already copied are recorded here, so when two templates both supply a field
            // with the same name, the first template's value is kept.
            var saveTheseKeysViaCookieFilePath = new List<string>(templateIdsFormData.Length * 2);
            foreach (var templateIdFormData in templateIdsFormData)
            {
                var packetTemplate = new PacketTemplate();
                if (packetTemplate.LoadByPrimaryKey(templateIdFormData))
                {
                    var packetPriKeyDocTypeField = new DocTypeField();
                    if (packetPriKeyDocTypeField.LoadByGlobalField(docTypeId.Value, packetTemplate.KeyDocTypeFieldId.Value))
                    {
                        var packetPriKeyDoc = new Document();
                        if (fieldValueDict.ContainsKey(packetPriKeyDocTypeField.Id.Value))
                        {
                            if (!string.IsNullOrEmpty(fieldValueDict[packetPriKeyDocTypeField.Id.Value]))
                            {
                                if (packetPriKeyDoc.LoadPrimaryByPacket(new Packet(packetTemplate.Id.Value, fieldValueDict[packetPriKeyDocTypeField.Id.Value])))
                                {
                                    foreach (var fieldNameAndValue in packetPriKeyDoc.GetFieldNamesAndValues(DocTypeFieldLineItemType.NonLineItem))
                                    {
                                        if (!string.IsNullOrEmpty(fieldNameAndValue.Value))
                                        {
                                            var fieldName = fieldNameAndValue.Key;
                                            if (!saveTheseKeysViaCookieFilePath.Contains(fieldName))
                                            {
                                                var packetPriKeyDocField = new DocTypeField();
                                                if (packetPriKeyDocField.LoadByGlobalField(packetPriKeyDoc.DocTypeId.Value, packetTemplate.KeyDocTypeFieldId.Value))
                                                {
                                                    // The key field itself is skipped, so the packet key
                                                    // value in the form is not overwritten.
                                                    if (fieldName != packetPriKeyDocField.Name)
                                                    {
                                                        var thisPacketField = new DocTypeField();
                                                        if (thisPacketField.LoadByDocTypeAndName(docTypeId, fieldName))
                                                        {
                                                            // A value is copied only when the current document
                                                            // type has a same-named field that already appears
                                                            // in fieldValueDict.
                                                            if (fieldValueDict.ContainsKey(thisPacketField.Id.Value))
                                                            {
                                                                saveTheseKeysViaCookieFilePath.Add(fieldName);
                                                                fieldValueDict[thisPacketField.Id.Value] = fieldNameAndValue.Value;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            #endregion

            var multiOdbcResults = new DocTypeFieldExternalLookupCollection();
            // Loads the non-workflow external lookups for the document type. The line-item values
            // are re-keyed per row before the lookups run, and the continuation id is passed
            // through.
            multiOdbcResults.LoadNonWorkflowByDocTypeId(docTypeId.Value, true);
            var lookupResults = multiOdbcResults.PerformLookupsInteractive(fieldValueDict, lineItemValuesDict.ToDictionary(x => x.Key, x => x.Value.ToLineItemsFieldValuesByRowIndex()), returnAllFields: false, continuingMultipleLookupResolutionProcessWithLookupId);
            // User input is needed when regular values are ambiguous, when any line-item row has
            // candidate values, or when another lookup in the chain is still pending.
            if (lookupResults.PossibleValuesNeedingUserIntervention.Length > 0 ||
                (lookupResults.PossibleLineItemValuesNeedingUserIntervention.Length > 0 && lookupResults.PossibleLineItemValuesNeedingUserIntervention.Any(x => x != null && x.Length > 0)) ||
                lookupResults.IdOfNextLookupInMultiLookupProcess != null)
            {
                #region Set Session Data To Later Be Used To Select From A Dropdownlist In Multilookup Process

                // For every regular and line-item field id, this builds a value setter (combo-box
                // format for entry-list fields, text-box format otherwise) and, if clearing is
                // allowed, a script that clears the field. The selection dialog reads both from
                // the session.
                var fieldValueSetterDict = new Dictionary<Guid, FieldValueSetter>();
                var valueClearerDict = new Dictionary<Guid, string>();
                var idsMdlOs = new[] { fieldValueDict.Select(x => x.Key), lineItemValuesDict.Select(x => x.Key) };
                for (var outerLoopIndex = 0; outerLoopIndex < idsMdlOs.Length; outerLoopIndex++)
                {
                    var ids = idsMdlOs[outerLoopIndex];
                    foreach (var fieldId in ids)
                    {
                        // The ContainsKey checks skip an id that appears in both sequences, so Add
                        // does not throw on a duplicate key.
                        if (!fieldValueSetterDict.ContainsKey(fieldId))
                        {
                            var field = new DocTypeField();
                            if (field.LoadByPrimaryKey(fieldId))
                            {
                                FieldValueSetter valueSetter;
                                var usesEntryList = field.UseEntryList.Value;
                                if (usesEntryList)
                                {
                                    valueSetter = new FieldValueSetter { ValueSetterFormat = DocumentPropertiesHelper._fieldValueSetterStringFormat_OnDemandComboBox };
                                }
                                else
                                {
                                    valueSetter = new FieldValueSetter { ValueSetterFormat = DocumentPropertiesHelper._fieldValueSetterStringFormat_TextBox };
                                }

                                valueSetter.IsLineItemField = field.IsLineItem.Value;
                                fieldValueSetterDict.Add(fieldId, valueSetter);

                                if (allowEmptyValues && clearFieldsIfNoValuesFound)
                                {
                                    if (!valueClearerDict.ContainsKey(fieldId))
                                        valueClearerDict.Add(fieldId, GetScriptContentToClearField(fieldId, DocumentPropertiesHelper.GetDocTypeFieldControlId(fieldId), true, isODCB: usesEntryList, secondaryControlId: null, allowFieldUpdateAfterCleared: updateFieldsAllowedAfterClear));
                                }
                            }
                        }
                    }
                }

                // HttpSessionState.Add overwrites an existing entry, so each lookup that needs
                // input replaces the previous stored state. The stored client method name is the
                // function the dialog uses to continue the process.
                _session.Add(WebSessionKeys.WebSession_MultiOdbcResultValueSetters_FieldValueSetterDict, fieldValueSetterDict);
                _session.Add(WebSessionKeys.WebSession_MultiOdbcResultValueClearers_GuidStringDict, valueClearerDict);
                _session.Add(WebSessionKeys.WebSession_MultiOdbcResults_LookupResult, lookupResults);
                _session.Add(WebSessionKeys.WebSession_MultiOdbcResults_ContinueMultiPassLookupClientMethodName, "md_ajax_getContentForDocTypeFieldsUpdate");

                #endregion

                // No field setters are emitted on this pass. The dialog takes over.
                return Components.Core.Ajax_GetLoadActionBoxUserControlString("~/MaterialDesign/Controls/SelectOdbcResult.ascx", "");
            }
            if (lookupResults.DeterminedValues.Count > 0)
            {
                // Values the lookups determined overwrite the posted regular values.
                foreach (var kv in lookupResults.DeterminedValues)
                {
                    fieldValueDict[kv.Key] = kv.Value;
                }
            }

            // Rows are processed by index. A field that is not a line-item field goes into the
            // regular dictionary. A line-item field missing from lineItemValuesDict is added only
            // when the form has a control for that row, and is dropped otherwise.
            if (lookupResults.DeterminedLineItemValues != null)
            {
                // The cache avoids reloading the same field definition for every row.
                var dtfCache = new DocTypeField.DocTypeFieldCache();
                var detemrinedLineItemValues = lookupResults.DeterminedLineItemValues;
                var dtlivLength = detemrinedLineItemValues.Length;
                for (var rowIndex = 0; rowIndex < dtlivLength; rowIndex++)
                {
                    var driv = detemrinedLineItemValues[rowIndex];
                    foreach (var kv in driv)
                    {
                        var fieldId = kv.Key;
                        var field = dtfCache.GetById(fieldId);
                        if (field.IsLineItem.Value)
                        {
                            var fieldExistsInLiValuesDict = lineItemValuesDict.ContainsKey(fieldId);
                            if (fieldExistsInLiValuesDict)
                            {
                                lineItemValuesDict[fieldId].SetValue(rowIndex, DocumentPropertiesHelper.GetDocTypeFieldControlId(fieldId, true, rowIndex), kv.Value);
                            }
                            else
                            {
                                var controlKey = DocumentPropertiesHelper.GetDocTypeFieldControlId(fieldId, true, rowIndex);
                                var fieldExistsInFormData = _formData.AllKeys.Contains(controlKey);
                                if (fieldExistsInFormData)
                                {
                                    lineItemValuesDict[fieldId] = new LineItemsFieldValues();
                                    lineItemValuesDict[fieldId].SetValue(rowIndex, controlKey, kv.Value);
                                }
                            }
                        }
                        else
                        {
                            fieldValueDict[fieldId] = kv.Value;
                        }
                    }
                }
            }

            // The validation output is dropped, and from here errorMsg holds the client script.
            // When a multi-lookup is being resumed, the script first hides the action box.
            errorMsg = string.Empty;
            if (continuingMultipleLookupResolutionProcessWithLookupId != null)
            {
                errorMsg = Components.Core.Ajax_GetHideActionBoxString();
            }


            int numberOfNewLineItemRowsToAdd;
            // One client call per new row is emitted before the setter calls later in the same
            // script, and the new rows' control ids are appended to the keys set below.
            var newLineItemRowFieldIds = DocumentPropertiesHelper.Ajax_PerformLookupAndReturnContent_GetNewLineItemRowFieldIds(_formData, lineItemValuesDict, out numberOfNewLineItemRowsToAdd);
            for (var counter = 0; counter < numberOfNewLineItemRowsToAdd; counter++)
            {
                errorMsg += "ccweb_lineitems_addNewLineItemRow(__lineItemsContainer);";
            }

            // Form control keys plus the new-row keys. Each key is mapped back to its field id.
            var docTypeFieldKeysToGetValueAt = DocumentPropertiesHelper.GetDocTypeFieldKeysFromFormData(_formData).Concat(newLineItemRowFieldIds);
            foreach (var docTypeFieldKey in docTypeFieldKeysToGetValueAt)
            {
                var guid = DocumentPropertiesHelper.GetGuidFromDocTypeFieldControlId(docTypeFieldKey);
                var docTypeField = new DocTypeField();
                var fieldExistsInFieldValueDict = fieldValueDict.ContainsKey(guid);
                if (fieldExistsInFieldValueDict || lineItemValuesDict.ContainsKey(guid))
                {
                    if (docTypeField.LoadByPrimaryKey(guid))
                    {
                        var docTypeFieldDocTypeId = docTypeField.DocTypeId.Value;
                        // Only fields that have a value entry and belong to the current document
                        // type get a setter or clearer. Fields of another type are skipped.
                        if (docTypeFieldDocTypeId == docTypeId.Value)
                        {
                            // For a line-item field, the row index is parsed from the control id.
                            // For example, a key for row 2 reads row 2 of that field's values.
                            var fieldValueToUse = fieldExistsInFieldValueDict ? fieldValueDict[guid] : lineItemValuesDict[guid].GetValueByRowIndex(DocumentPropertiesHelper.GetDocTypeFieldLineItemControlRowIndexFromControlId(docTypeFieldKey));
                            // An empty value clears the field only when both empty-value settings
                            // are true. Otherwise the client keeps its current value.
                            if (string.IsNullOrEmpty(fieldValueToUse))
                            {
                                if (clearFieldsIfNoValuesFound && allowEmptyValues)
                                {
                                    errorMsg += GetScriptContentToClearField(guid, DocumentPropertiesHelper.GetDocTypeFieldControlId(guid), true, isODCB: docTypeField.UseEntryList.Value, secondaryControlId: null, allowFieldUpdateAfterCleared: updateFieldsAllowedAfterClear);
                                }
                            }
                            else
                            {
                                if (docTypeField.UseEntryList.Value)
                                {
                                    // JavaScriptStringEncode escapes quotes and backslashes, so
                                    // the value cannot break out of the script string literal.
                                    errorMsg += string.Format(DocumentPropertiesHelper._fieldValueSetterStringFormat_OnDemandComboBox,
                                                        docTypeFieldKey,
                                                        HttpUtility.JavaScriptStringEncode(fieldValueToUse));
                                }
                                else
                                {
                                    errorMsg += string.Format(DocumentPropertiesHelper._fieldValueSetterStringFormat_TextBox,
                                            docTypeFieldKey,
                                            HttpUtility.JavaScriptStringEncode(fieldValueToUse));
                                }
                            }
                        }
                    }
                }
            }

            // The caller wraps this body in a script element.
            return errorMsg;
        }

        #endregion


    }
}
