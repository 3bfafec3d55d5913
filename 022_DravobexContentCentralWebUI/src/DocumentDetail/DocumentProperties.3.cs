/*
 * Builds the document properties panel for one or more selected documents or coding-queue items.
 * DocPropInit first checks that the selection can be edited, then generates field controls and
 * JavaScript, renders the controls to HTML strings and passes both to the view's containers.
 * Generation runs through GenerateDocumentPropertiesAndReturnScriptContent and then
 * GenerateApprovalProcessGroupFieldsAndReturnScriptContent, which share the documentItems and
 * codingQueueItems lists by ref so the second reuses the items the first loaded.
 * CheckUpdatePermissionAndInitAreaAndReturnScriptContent decides whether the user may edit and
 * sets up the catalog and doc type lists. Other members feed on-demand combo boxes with field
 * choices computed against the posted form data, and build the script that clears fields and
 * toggles their Clear buttons. Script is gathered as plain strings and queued to the view only at
 * the end.
 */
using System;
using System.Collections.Generic;
using System.Web.SessionState;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.Base.Utility;
using System.Linq;
using System.IO;
using Dravobex.NetExt;
using System.Web;
using O2S.Components.PDF4NET;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using System.Web.UI;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using static Dravobex.ContentCentral.WebUI.DocumentDetail.DocumentPropertiesHelper;
using Newtonsoft.Json.Linq;
using System.Web.UI.WebControls;
using EntitySpaces.Interfaces;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using Microsoft.Win32;
using TypeOfField = Dravobex.ContentCentral.WebUI.DocumentDetail.DocumentPropertiesHelper.TypeOfField;

namespace Dravobex.ContentCentral.WebUI.DocumentDetail
{
    using Dravobex.ContentCentral.WebUI.Properties;
    public partial class DocumentProperties
    {
        #region OnDemandComboBox

        /// <summary>
        /// Builds JavaScript that clears fields, sets their displayed values and shows or hides
        /// each field's Clear button. Both dFieldsAndValuesFromUi and docTypeFields belong to the
        /// caller and are changed in place, so after the call they also hold every field listed in
        /// itemsToClear.
        /// </summary>
        private string GetScriptContentForClearingLogic(
            DocPropsSettings docPropSettings,
            bool isMulti,
            DocTypeFieldCollection docTypeFields,
            Dictionary<Guid, string> dFieldsAndValuesFromUi,
            List<Guid> itemsToClear
            )
        {
            // Stays empty, and is returned empty, whenever the settings do not allow empty values.
            string clearLogicScriptContent = string.Empty;

            if ((docPropSettings.AllowEmptyValues))
            {
                //Add any fields that are being cleared and not being auto-filled to the collections list
                //to display those fields
                foreach (Guid itemToClear in itemsToClear)
                {
                    // A field being cleared that has no entry yet gets an empty value, so the
                    // second loop writes an empty string into its control; a field that already
                    // has a value keeps it.
                    if (!dFieldsAndValuesFromUi.ContainsKey(itemToClear))
                    {
                        dFieldsAndValuesFromUi.Add(itemToClear, string.Empty);
                    }
                    // The second loop looks every key up in docTypeFields, so a cleared field
                    // missing from the collection is loaded by its key and attached; when the load
                    // fails nothing is attached.
                    if (!docTypeFields.Any(f => f.Id.Value == itemToClear))
                    {
                        var docTypeField = new DocTypeField();
                        if (docTypeField.LoadByPrimaryKey(itemToClear))
                        {
                            docTypeFields.AttachEntity(docTypeField);
                        }
                    }
                }

                //Go through all the fields and their values that should be cleared and not auto-filled,
                //and clear the field and control and display the Clear button if necessary
                foreach (var kvp in dFieldsAndValuesFromUi)
                {
                    // Matches the field definition for this key to choose the Clear-button script
                    // and the value setter.
                    var field1 = docTypeFields.First(f => f.Id.Value == kvp.Key);
                    if (field1 != null)
                    {
                        // Each field gets exactly one of the two Clear-button scripts, chosen by
                        // ShouldClearButtonBeDisplayed from the settings, the field and the full
                        // set of UI values.
                        if (ShouldClearButtonBeDisplayed(docPropSettings, field1, dFieldsAndValuesFromUi))
                        {
                            clearLogicScriptContent += string.Format(DocumentPropertiesHelper._removeClearedItemAndShowClearButtonFunctionStringFormat, kvp.Key, GetClearFieldControlId(kvp.Key));
                        }
                        else
                        {
                            clearLogicScriptContent += string.Format(DocumentPropertiesHelper._hideClearButtonFunctionStringFormat, GetClearFieldControlId(kvp.Key));
                        }

                        // Entry-list fields are rendered as on-demand combo boxes and plain fields
                        // as text boxes, so the setter format must match the control type; the
                        // value is JavaScript-string encoded because it is placed inside script
                        // text.
                        if (field1.UseEntryList.Value)
                        {
                            clearLogicScriptContent += string.Format(DocumentPropertiesHelper._fieldValueSetterStringFormat_OnDemandComboBox, DocumentPropertiesHelper.GetDocTypeFieldControlId(field1.Id.Value), HttpUtility.JavaScriptStringEncode(kvp.Value));
                        }
                        else
                        {
                            clearLogicScriptContent += string.Format(DocumentPropertiesHelper._fieldValueSetterStringFormat_TextBox, DocumentPropertiesHelper.GetDocTypeFieldControlId(field1.Id.Value), HttpUtility.JavaScriptStringEncode(kvp.Value));
                        }
                    }
                }
            }

            return clearLogicScriptContent;
        }

        /// <summary>
        /// Returns the physical path of the site's App_Data folder and creates it when missing. A
        /// failure to create it is logged and replaced by an exception carrying only the localized
        /// work-folder message, so callers receive either an existing path or an exception.
        /// </summary>
        private static string GetAppDataDirectory()
        {
            string appDataDirectory = HttpContext.Current.Server.MapPath("~/App_Data");
            if (!Directory.Exists(appDataDirectory))
            {
                try
                {
                    Directory.CreateDirectory(appDataDirectory);
                }
                catch (Exception ex)
                {
                    Base.Utility.Utility.LogException(ex);
                    throw new Exception(Resources.exception_CannotCreateWorkFolder);
                }
            }
            return appDataDirectory;
        }

        /// <summary>
        /// Supplies the choices for an on-demand combo box whose control id starts with the doc
        /// type field prefix, and returns null for any other id or when the field cannot be loaded.
        /// The field id is recovered from the control id, and the choices are computed against the
        /// values currently posted in _formData.
        /// </summary>
        public IOnDemandComboBoxDataSource GetOnDemandComboBoxDataSource(string id)
        {
            if (id.StartsWith(_dtfIdPrefix))
            {
                Guid docTypeFieldControlId = DocumentPropertiesHelper.GetGuidFromDocTypeFieldControlId(id);
                var docTypeField = new DocTypeField();
                if (docTypeField.LoadByPrimaryKey(docTypeFieldControlId))
                {
                    // A field taken from a global field is reloaded in place from the global
                    // definition, so the choice lookup below uses the global field's settings
                    // rather than the local copy's.
                    if (docTypeField.FromGlobalField)
                    {
                        docTypeField.LoadByPrimaryKey(docTypeField.GlobalDocTypeFieldId.Value);
                    }

                    string fieldChoices = String.Empty;
                    // Three cases follow. Choices that depend on another field need that field's
                    // trigger value from the form data. Fields with an integration data source may
                    // be narrowed by the filter text the combo box posted. All others get their
                    // plain choice list. Each case passes the posted source field values.
                    if (docTypeField.FieldChoicesDependOnDocTypeFieldId.HasValue)
                    {
                        string triggerOptionType;
                        string triggerValue;
                        DocumentPropertiesHelper.GetTriggerValuesForDocTypeFieldFromFormData(docTypeField, _formData, id, out triggerOptionType, out triggerValue);
                        // Without a trigger value no choices are fetched and fieldChoices stays
                        // empty, so the returned source holds a single empty string.
                        if (triggerValue != null)
                        {
                            Dictionary<Guid, string> fieldValuesParam = DocumentPropertiesHelper.BuildSourceFieldValuesFromFormData(_formData, id);
                            fieldChoices = docTypeField.GetLocalOrSharedFieldChoices(triggerOptionType, triggerValue, null, false, fieldValuesParam);
                        }
                    }
                    else if (docTypeField.IntegrationDataSource.HasValue && docTypeField.IntegrationDataSource.HasValue
                        || (docTypeField.FromGlobalField && docTypeField.UpToDocTypeFieldByGlobalDocTypeFieldId.IntegrationDataSource.HasValue && docTypeField.UpToDocTypeFieldByGlobalDocTypeFieldId.IntegrationDataSourceType.HasValue))
                    {
                        string filterDisplay = null;
                        // When the combo box posted no filter text, the filter stays null and the
                        // unfiltered integration list is requested.
                        if (this._formData["_ODCB_FilterDisplay"] != null)
                        {
                            filterDisplay = this._formData["_ODCB_FilterDisplay"];
                        }
                        Dictionary<Guid, string> fieldValuesParam = DocumentPropertiesHelper.BuildSourceFieldValuesFromFormData(_formData, id);
                        fieldChoices = docTypeField.GetLocalOrSharedFieldChoices(null, null, filterDisplay, false, fieldValuesParam);
                    }
                    else
                    {
                        Dictionary<Guid, string> fieldValuesParam = DocumentPropertiesHelper.BuildSourceFieldValuesFromFormData(_formData, id);
                        fieldChoices = docTypeField.GetLocalOrSharedFieldChoices(null, null, null, false, fieldValuesParam);
                    }

                    // The choices arrive as one newline-separated string and become one combo box
                    // entry per piece. Split is given the characters of Environment.NewLine and
                    // keeps empty entries.
                    return new OnDemandComboBoxStringArrayDataSource(fieldChoices.Split(Environment.NewLine.ToCharArray()));
                }
            }

            return null;
        }

        #endregion

        #region DocPropInit

        /// <summary>
        /// Convenience overload for callers that do not need to know whether line item fields
        /// exist.
        /// </summary>
        public void DocPropInit(List<DocInfo> docInfoList)
        {
            bool lineItemFieldsExist;
            DocPropInit(docInfoList, out lineItemFieldsExist);
        }

        /// <summary>
        /// Builds the properties panel for the selected items and reports through
        /// lineItemFieldsExist whether the current doc type has line item fields. A null or empty
        /// list leaves it false and does nothing. The first item drives the queue type, the doc
        /// type and the single-item id.
        /// </summary>
        public void DocPropInit(List<DocInfo> docInfoList, out bool lineItemFieldsExist)
        {
            lineItemFieldsExist = false;

            if (docInfoList == null || docInfoList.Count == 0)
            {
                return;
            }
            // firstItemId is the document id for regular documents and the post scan id for
            // coding-queue items; any other DocInfo kind leaves it Guid.Empty.
            DocInfo firstDocInfo = docInfoList[0];
            Guid firstItemId = Guid.Empty;
            if (firstDocInfo is DocIdDocInfo)
            {
                firstItemId = (firstDocInfo as DocIdDocInfo).DocId;
            }
            else if (firstDocInfo is PostScanDocInfo)
            {
                firstItemId = (firstDocInfo as PostScanDocInfo).PostScanId;
            }

            // The queue is decided by the first item only, so a selection counts as coding-queue
            // work when its first entry is a PostScanDocInfo.
            bool isCodingQueue = firstDocInfo is PostScanDocInfo;
            // The approval queue is recognised from the view's content location, not from the
            // items.
            bool isApprovalQueue = _localView.ContentLocation == TypeOfGrid.ApprovalQueue;
            bool isMulti = docInfoList.Count > 1;
            DocPropsSettings docPropSettings = new DocPropsSettings();

            //Clear any stored auto-increment override values
            _session.Remove("parmCapture_AutoIncrementOverrideValues_dict");

            //Verify that all selected documents are the same doc type if multiple
            //are selected
            if (isMulti)
            {
                // Every selected item is compared with the first. One mismatch hides the controls,
                // shows the multiple-doc-types message and ends initialization before any fields
                // are built.
                bool sameDocTypes = true;
                foreach (var docInfo in docInfoList)
                {
                    if (docInfo.DocTypeId != docInfoList[0].DocTypeId)
                    {
                        sameDocTypes = false;
                        break;
                    }
                }

                if (!sameDocTypes)
                {
                    this._localView.AddDocPropScriptContentToInitialScriptsContainer(GetScriptContentForHidingDocPropControlsAndShowingMessage(Resources.docprop_multipleDocTypesError));
                    return;
                }
            }

            //Only show the fields if none of the documents is checked out
            if (!isCodingQueue)
            {
                // Check-out blocking applies only outside the coding queue, and only when the
                // settings do not allow updates during check-out. With several items, the search
                // stops at the first checked-out document found.
                if (!docPropSettings.AllowUpdateDuringCheckOut)
                {
                    bool canShowDocPropFields = true;
                    if (isMulti)
                    {
                        foreach (DocIdDocInfo docInfo in docInfoList)
                        {
                            var docCO = new DocumentCheckedOut();

                            if (docCO.LoadCustom(docInfo.DocId))
                            {
                                canShowDocPropFields = false;
                                break;
                            }
                        }
                    }
                    else
                    {
                        var docCO = new DocumentCheckedOut();

                        if (docCO.LoadCustom(firstItemId))
                        {
                            canShowDocPropFields = false;
                        }
                    }

                    if (!canShowDocPropFields)
                    {
                        // Guests are not shown the checked-out messages; they fall through and the
                        // panel is built as usual.
                        if (!_currentUser.IsGuest)
                        {
                            if (isMulti)
                            {
                                // A multi-selection gets its own notice, separate from the
                                // single-document error.
                                AddScriptContentForHidingDocPropControlsAndShowingMessage(Resources.docprop_multiCheckedOutNotice);
                                return;
                            }

                            AddScriptContentForHidingDocPropControlsAndShowingMessage(Resources.docprop_checkedOutError);
                            return;
                        }
                    }
                }

            }

            // The update and reset button scripts are queued at once. The script gathered by the
            // generation steps below is queued after them.
            _localView.AddDocPropScriptContentToInitialScriptsContainer(_localView.GetUpdateButtonVisibilityScriptAsString(isCodingQueue));
            _localView.AddDocPropScriptContentToInitialScriptsContainer(_localView.GetResetButtonVisibilityScriptAsString(isCodingQueue));

            if (isCodingQueue)
            {
                // Coding-queue items always start with filing rules turned on.
                this._localView.UseFilingRules = true;
            }

            // Both lists start null, so the first generation step loads them from docInfoList.
            // They are passed by ref, so the approval-group step reuses the loaded items instead
            // of loading them again.
            List<Document> documentItems = null;
            List<PostScanDocument> codingQueueItems = null;
            string scriptContent = GenerateDocumentPropertiesAndReturnScriptContent(
                docInfoList
                , firstDocInfo
                , firstItemId
                , isCodingQueue
                , isApprovalQueue
                , isMulti
                , false //isCatalogChange
                , false //isDocTypeChangeEvent
                , docPropSettings
                , TypeOfField.Regular
                , out lineItemFieldsExist
                , out FieldValuesControlCollection docTypeFieldControls
                , out ControlCollection systemFieldControls
                , ref documentItems
                , ref codingQueueItems);

            // The doc type given to the approval-group step comes from the first loaded item of
            // whichever list matches the queue.
            Guid? firstDocTypeIdOut = null;
            if (isCodingQueue && codingQueueItems.Count > 0)
            {
                Guid firstDocTypeIdNotNullable = codingQueueItems[0].DocTypeId.Value;
                firstDocTypeIdOut = firstDocTypeIdNotNullable;
            }
            else if (!isCodingQueue && documentItems.Count > 0)
            {
                Guid firstDocTypeIdNotNullable = documentItems[0].DocTypeId.Value;
                firstDocTypeIdOut = firstDocTypeIdNotNullable;
            }

            //Add the doc type field controls to the page
            if (docTypeFieldControls != null)
            {
                // Controls are rendered to an HTML string rather than added to the page's control
                // tree. Only the controls under the first entry of docTypeFieldControls are
                // rendered, and the result goes to the first doc type fields container.
                using (TextWriter textWriter = new StringWriter())
                {
                    using (HtmlTextWriter htmlTextWriter = new HtmlTextWriter(textWriter))
                    {
                        foreach (Control control in docTypeFieldControls[0].Controls)
                        {
                            // Each control is given the view's page before rendering, so it
                            // renders in that page's context while detached from any tree.
                            control.Page = _localView.GetPage();
                            control.RenderControl(htmlTextWriter);
                        }

                        _localView.AddContentToDocTypeFields1Container(textWriter.ToString());
                    }
                }
            }

            //Add the system field controls to the page
            if (systemFieldControls != null)
            {
                // System field controls are rendered the same way into the system fields
                // container. The collection is empty for multi-selections, coding-queue items and
                // AJAX requests, and the container then receives an empty string.
                using (TextWriter textWriter = new StringWriter())
                {
                    using (HtmlTextWriter htmlTextWriter = new HtmlTextWriter(textWriter))
                    {

                        foreach (Control control in systemFieldControls)
                        {
                            control.Page = _localView.GetPage();
                            control.RenderControl(htmlTextWriter);
                        }

                        _localView.AddContentToSystemFieldsContainer(textWriter.ToString());
                    }
                }
            }

            // Approval process group fields are built after the regular fields, and their script
            // is appended to the same scriptContent.
            ControlCollection apGroupControls;
            scriptContent += GenerateApprovalProcessGroupFieldsAndReturnScriptContent(
                docInfoList
                , firstDocInfo
                , firstItemId
                , firstDocTypeIdOut.Value
                , isCodingQueue
                , isApprovalQueue
                , isMulti
                , false //isCatalogChange
                , docPropSettings
                , out apGroupControls
                , ref documentItems
                , ref codingQueueItems);

            //Add the approval process group controls to the page
            if (apGroupControls != null)
            {
                // Group controls go to the second doc type fields container, kept apart from the
                // regular fields.
                using (TextWriter textWriter = new StringWriter())
                {
                    using (HtmlTextWriter htmlTextWriter = new HtmlTextWriter(textWriter))
                    {
                        foreach (Control control in apGroupControls)
                        {
                            control.Page = _localView.GetPage();
                            control.RenderControl(htmlTextWriter);
                        }

                        _localView.AddContentToDocTypeFields2Container(textWriter.ToString());
                    }
                }
            }

            // All generated script is queued as one block; nothing is added when neither step
            // produced any.
            if (!string.IsNullOrEmpty(scriptContent))
            {
                _localView.AddDocPropScriptContentToInitialScriptsContainer(scriptContent);
            }
        }

        /// <summary>
        /// The Use Filing Rules check box is offered only when the doc type has folder building or
        /// file building enabled and also lets the user bypass it. A doc type that cannot be loaded
        /// raises an exception instead of hiding the box.
        /// </summary>
        private static bool IsUseFilingRulesCheckBoxVisible(Guid docTypeId)
        {
            var docType = new DocType();
            if (!docType.LoadByPrimaryKey(docTypeId))
            {
                throw new Exception(Resources.exception_CannotLoadDocType);
            }
            if (docType.FolderBuildingEnabled.Value || docType.FileBuildingEnabled.Value)
            {
                return docType.AllowUserToBypassFolderFileBuilding.Value;
            }
            return false;
        }

        private void AddScriptContentForHidingDocPropControlsAndShowingMessage(string message)
        {
            this._localView.AddDocPropScriptContentToInitialScriptsContainer(GetScriptContentForHidingDocPropControlsAndShowingMessage(message));
        }

        /// <summary>
        /// Places the message inside single quotes as the argument of a
        /// HideDocPropControlsAndShowMessage call.
        /// </summary>
        private string GetScriptContentForHidingDocPropControlsAndShowingMessage(string message)
        {
            return string.Format("HideDocPropControlsAndShowMessage('{0}');", message);
        }

        /// <summary>
        /// Places the message inside single quotes as the argument of a ShowUpdatedMessage call.
        /// </summary>
        private string GetScriptContentToShowUpdatedMessage(string message)
        {
            return string.Format("ShowUpdatedMessage('{0}');", message);
        }

        /// <summary>
        /// Produces the requested kind of doc type field controls, plus script for visibility and
        /// focus around them. It loads the items when both ref lists are empty, checks update
        /// permission and builds the field controls. For regular fields it also decides the system
        /// fields and the line items, filing rules, lookup and commit buttons. The line item flag
        /// is computed only for TypeOfField.Regular and stays false otherwise.
        /// </summary>
        private string GenerateDocumentPropertiesAndReturnScriptContent(
            List<DocInfo> docInfoList
            , DocInfo firstDocInfo
            , Guid firstItemId
            , bool isCodingQueue
            , bool isApprovalQueue
            , bool isMulti
            , bool isCatalogChange
            , bool isDocTypeChangeEvent
            , DocPropsSettings docPropSettings
            , TypeOfField typeOfFields
            , out bool forRegularFieldsOnly_LineItemFieldsExist
            , out FieldValuesControlCollection docTypeFieldControls
            , out ControlCollection systemFieldControls
            , ref List<Document> documentItems
            , ref List<PostScanDocument> codingQueueItems
            )
        {
            string scriptContent = string.Empty;

            // Starts as an empty collection owned by a throwaway Control, so the out parameter is
            // set on every path, including non-regular field types.
            systemFieldControls = new System.Web.UI.ControlCollection(new Control());

            bool canUpdate = false;
            // Items are loaded only when both lists are empty; a caller that passes loaded items
            // skips the loading.
            if (documentItems == null || documentItems.Count == 0)
            {
                if (codingQueueItems == null || codingQueueItems.Count == 0)
                {
                    GetDocumentItemsAndCodingQueueItemsFromDocInfoList(docInfoList, isCodingQueue, out documentItems, out codingQueueItems);
                }
            }

            // Regular documents take their doc type from the first loaded document. When no
            // documents are loaded, as in the coding queue, the first DocInfo's doc type is used.
            Guid firstDocTypeId = documentItems.Count > 0 ? documentItems[0].DocTypeId.Value : firstDocInfo.DocTypeId;
            // The canUpdate result decides whether the field controls are editable, and whether
            // the lookup and commit buttons are shown.
            scriptContent += CheckUpdatePermissionAndInitAreaAndReturnScriptContent(
                firstDocInfo
                , firstItemId
                , firstDocTypeId
                , isCodingQueue
                , isApprovalQueue
                , isCatalogChange
                , docPropSettings
                , out canUpdate);


            forRegularFieldsOnly_LineItemFieldsExist = false;

            //Create the doc type field controls
            docTypeFieldControls = CreateAndReturnDocTypeFieldControls(
                docInfoList
                , isCodingQueue
                , isMulti
                , isDocTypeChangeEvent
                , canUpdate
                , docPropSettings
                , documentItems
                , codingQueueItems
                , typeOfFields
                , out Dictionary<string, DocTypeField> docTypeFieldIdTrackingMap
                , out DocTypeField focusField);

            string lastKeyCode = DocumentPropertiesHelper.GetLastKeyCode(_formData);
            string lastShiftKey = DocumentPropertiesHelper.GetLastShiftKey(_formData);

            // Focus is moved only when the last posted key code is "9" with shift reported as
            // "false". It targets the field returned by the control builder: entry-list fields
            // focus the display input of their on-demand combo box, and plain fields focus the
            // element with the field's control id.
            if (focusField != null)
            {
                if (focusField.Id.HasValue && !String.IsNullOrEmpty(lastKeyCode) && !String.IsNullOrEmpty(lastShiftKey) && lastKeyCode == "9" && lastShiftKey == "false")
                {
                    if (focusField.UseEntryList.Value)
                    {
                        scriptContent += string.Format("var focusField = _ODCB_GetDisplayInputByParentId('{0}'); if (focusField) focusField.focus();", DocumentPropertiesHelper.GetDocTypeFieldControlId(focusField.Id.Value));
                    }
                    else
                    {
                        scriptContent += string.Format("var focusField = document.getElementById('{0}'); if (focusField) focusField.focus();", DocumentPropertiesHelper.GetDocTypeFieldControlId(focusField.Id.Value));
                    }
                }
            }

            //Handle system fields and line items button if not updating fields
            if (typeOfFields == TypeOfField.Regular)
            {
                //Hide the system fields if there is not only one document or we are working in the coding queue
                if (!isCodingQueue && !isMulti)
                {
                    // System fields are built only on a non-AJAX load of a single document outside
                    // the coding queue. AJAX requests get an empty collection, so Count > 0 passes
                    // false to the visibility script.
                    if (!_isAjax)
                    {
                        systemFieldControls = CreateAndReturnReadOnlySystemFieldControls(firstItemId, docPropSettings);
                    }
                    else
                    {
                        systemFieldControls = new System.Web.UI.ControlCollection(new Control());
                    }
                    scriptContent += this._localView.GetSystemFieldsVisibilityScriptAsString(systemFieldControls.Count > 0);
                }
                else
                {
                    systemFieldControls = new System.Web.UI.ControlCollection(new Control());
                    scriptContent += this._localView.GetSystemFieldsVisibilityScriptAsString(false);
                }


                //Show or hide the Line Items button based on the presence of line item fields
                //and viewing rules for this specific doc type and document
                Guid currentDocTypeId = (DocumentPropertiesHelper.GetCurrentDocTypeId(this._formData, this._localView.GetIdForDocTypeList(), firstDocTypeId)).Value;
                // The line items button uses the doc type currently posted in the doc type list,
                // falling back to firstDocTypeId, so a doc type change in the form is reflected.
                // The same call fills the line item flag reported back to DocPropInit.
                bool lineItemButtonIsVisible = DocumentPropertiesHelper.IsLineItemsButtonVisible(currentDocTypeId, isCodingQueue, isMulti, false, out forRegularFieldsOnly_LineItemFieldsExist);
                scriptContent += this._localView.GetLineItemsButtonVisibilityScriptAsString(lineItemButtonIsVisible);

                //Show or hide the UseFilingRules checkbox based on admin settings for doc type
                bool showUseRulesCheckBox = IsUseFilingRulesCheckBoxVisible(currentDocTypeId);
                // The check box visibility also follows the posted doc type, not the stored one.
                scriptContent += this._localView.GetUseFilingRulesCheckBoxVisibilityScriptAsString(showUseRulesCheckBox);

                //Show or hide the lookup button only if we permitted user-entry field values and
                //there is a key field to lookup on
                scriptContent += this._localView.GetPerformLookupButtonVisibilityScriptAsString(canUpdate && _atLeastOneKeyFieldIsShowing);

                //Hide the commit button (normally shown when the doc type list is visible in the coding queue)
                //in non-coding queue to cover cases where we are in the coding queue but the commit button
                //should not be visible
                if (!canUpdate && !this._localView.DocTypeListIsVisible)
                {
                    // The commit button is hidden only when the user cannot update and the doc
                    // type list is not visible; otherwise its visibility is left unchanged.
                    scriptContent += this._localView.GetCommitButtonVisibilityScriptAsString(false);
                }

                if (!_isAjax && !isCodingQueue && !isMulti)
                {
                    // Capture-form user JavaScript is added only on a non-AJAX load of a single
                    // document created from a capture form template. The tracking map lets that
                    // script address fields by the control ids generated for them.
                    var document = documentItems[0];

                    //Write the User Javascript Block Container content for Capture Form pages
                    if (document.CreatedFromCaptureFormTemplateId.HasValue)
                    {
                        var captureForm = new DocTypeCaptureForm();
                        if (captureForm.LoadByPrimaryKey(document.CreatedFromCaptureFormTemplateId.Value))
                        {
                            scriptContent += captureForm.ProcessUserJavascriptAndReturnScriptContent(docTypeFieldIdTrackingMap, DocumentPropertiesHelper.GetDocTypeFieldControlId);
                        }
                    }
                }
            }

            return scriptContent;
        }

        /// <summary>
        /// Builds the approval process group controls for the selection. On AJAX requests it
        /// repeats the permission check and area initialization, keeping only their script; the
        /// computed canUpdate is not used further. Items are loaded here only when both ref lists
        /// are empty.
        /// </summary>
        private string GenerateApprovalProcessGroupFieldsAndReturnScriptContent(
            List<DocInfo> docInfoList
            , DocInfo firstDocInfo
            , Guid firstItemId
            , Guid firstDocTypeId
            , bool isCodingQueue
            , bool isApprovalQueue
            , bool isMulti
            , bool isCatalogChange
            , DocPropsSettings docPropSettings
            , out ControlCollection apGroupControls
            , ref List<Document> documentItems
            , ref List<PostScanDocument> codingQueueItems
            )
        {

            string scriptContent = string.Empty;

            apGroupControls = new ControlCollection(new Control());

            //These sections are not run the first time the page is loaded w/out an ajax call, because
            //we need the Update panel loaded first, so these cases are handled separately
            if (_isAjax)
            {
                bool canUpdate = false;
                scriptContent += CheckUpdatePermissionAndInitAreaAndReturnScriptContent(
                    firstDocInfo
                    , firstItemId
                    , firstDocTypeId
                    , isCodingQueue
                    , isApprovalQueue
                    , isCatalogChange
                    , docPropSettings
                    , out canUpdate);
            }

            if (documentItems == null || documentItems.Count == 0)
            {
                if (codingQueueItems == null || codingQueueItems.Count == 0)
                {
                    GetDocumentItemsAndCodingQueueItemsFromDocInfoList(docInfoList, isCodingQueue, out documentItems, out codingQueueItems);
                }
            }


            // The group controls are built for the first DocInfo's doc type; within this method
            // firstDocTypeId feeds only the permission check above.
            apGroupControls = CreateAndReturnAPGroupControls(isCodingQueue
                    , isMulti
                    , firstDocInfo.DocTypeId
                    , documentItems
                    , codingQueueItems
                    , docPropSettings);

            return scriptContent;
        }

        /// <summary>
        /// Decides whether the user may edit the fields and runs the catalog and doc type list
        /// setup for the queue, returning the script produced. A missing firstDocTypeId falls back
        /// to the first DocInfo's doc type.
        /// </summary>
        private string CheckUpdatePermissionAndInitAreaAndReturnScriptContent(
            DocInfo firstDocInfo
            , Guid firstItemId
            , Guid? firstDocTypeId
            , bool isCodingQueue
            , bool isApprovalQueue
            , bool isCatalogChange
            , DocPropsSettings docPropSettings
            , out bool canUpdate)
        {
            string scriptContent = string.Empty;

            var unifiedDocTypePermission = new DocTypePermission();
            if (!firstDocTypeId.HasValue)
            {
                firstDocTypeId = firstDocInfo.DocTypeId;
            }
            Guid docTypeId = firstDocTypeId.Value;
            Guid membershipId = _currentUser.Id.Value;
            Guid? documentId = firstItemId;
            Guid? postScanId = null;
            Guid? library = null;

            // Permissions are unified for the doc type, the current user, and firstItemId passed
            // as the document id, with no post scan id, in every queue.
            unifiedDocTypePermission = DocTypePermission.GetUnifiedPermissions(docTypeId, membershipId, documentId, postScanId);

            canUpdate = false;

            //If we are coding the Post Scan, we should be able to view and edit fields
            //by default
            if (isCodingQueue)
            {
                // In the coding queue fields are editable by default. In the approval queue either
                // metadata edit or approval-queue field edit permission is enough. Elsewhere only
                // metadata edit counts.
                canUpdate = true;
            }
            else if (isApprovalQueue)
            {
                canUpdate = unifiedDocTypePermission.AllowDocMetaEdit.Value || unifiedDocTypePermission.AllowFieldEditInApprovalQueue.Value;
            }
            else
            {
                canUpdate = unifiedDocTypePermission.AllowDocMetaEdit.Value;
            }

            //Do not allow Post Scan documents to be edited without view permission unless
            //setting is enabled
            if ((isCodingQueue && !unifiedDocTypePermission.AllowDocView.Value)
                || (firstDocInfo is DocIdDocInfo && !_currentUser.CanViewDocument((firstDocInfo as DocIdDocInfo).DocId, unifiedDocTypePermission, _localView.ContentLocation)))
            {
                // The view check fails for a coding-queue item without AllowDocView, or for a
                // document the user cannot view in the current content location. Unless the
                // setting allows editing without view permission, only the hide-and-message script
                // is returned and queue initialization is skipped; canUpdate keeps the value
                // already computed.
                if (!docPropSettings.AllowMetadataEditPermissionWithoutViewPermission)
                {
                    scriptContent = GetScriptContentForHidingDocPropControlsAndShowingMessage(Resources.exception_CannotViewDocument);
                    return scriptContent;
                }
            }

            if (isCodingQueue)
            {
                scriptContent += InitCodingQueueAndReturnScriptsAsString(firstDocInfo, isCatalogChange, docPropSettings);
            }
            else
            {
                scriptContent += InitNonCodingQueueAndReturnScriptsAsString(firstDocInfo, isCatalogChange, canUpdate, docPropSettings);
            }
            return scriptContent;
        }

        /// <summary>
        /// Sets up the catalog and doc type on-demand lists for a coding-queue item and returns the
        /// script that reloads them. firstDocInfo must be a PostScanDocInfo, because its post scan
        /// id is read through a direct cast.
        /// </summary>
        private string InitCodingQueueAndReturnScriptsAsString(DocInfo firstDocInfo, bool isCatalogChange, DocPropsSettings docPropSettings)
        {
            string scriptContent = string.Empty;

            // On the first load the editable catalog and doc type lists are shown and the
            // read-only name labels hidden; AJAX requests leave their visibility as it is.
            if (!_isAjax)
            {
                scriptContent += this._localView.GetCatalogListVisibilityScriptAsString(true);
                scriptContent += this._localView.GetDocTypeListVisibilityScriptAsString(true);
                scriptContent += this._localView.GetCatalogNameVisibilityScriptAsString(false);
                scriptContent += this._localView.GetDocTypeNameVisibilityScriptAsString(false);
            }

            //Set the Catalog list (and Doc Type list) fields from the post scan doc
            var catalogCollection = new CatalogCollection();
            // Only catalogs where the user has AllowDocAdd permission are listed. Each row holds
            // the name in column 0 and the id string in column 1, the layout the reload string
            // expects.
            catalogCollection.LoadCatalogsByMembershipAndOptionalPermission(this._currentUser, "AllowDocAdd", false);
            var catalogDataTable = OnDemandComboBox2dDataTableDataSource.CreateNewNameValueDataTable();
            foreach (Catalog catalog in catalogCollection)
            {
                var row = catalogDataTable.NewRow();
                catalogDataTable.Rows.Add(row);
                row[0] = catalog.Name;
                row[1] = catalog.Id.Value.ToString();
            }

            var postScanDocument = new PostScanDocument();
            postScanDocument.LoadByPrimaryKey((firstDocInfo as PostScanDocInfo).PostScanId);

            // The doc type stored on the post scan document supplies the fallback catalog and doc
            // type when the form has not posted a choice.
            DocType preScanDocType = postScanDocument.UpToDocTypeByDocTypeId;

            //The catalog displayed should either be the one from the form data (already stored in the catalog list)
            //or else the catalog for the PostScan document's doc type
            Guid? currentCatalogId = DocumentPropertiesHelper.GetCurrentCatalogId(this._formData, this._localView.GetIdForCatalogList(), preScanDocType.CatalogId.Value);

            scriptContent += DocumentPropertiesHelper.GetOnDemandComboBoxReloadString(this._localView.GetIdForCatalogList(), catalogDataTable, currentCatalogId.ToString(), _maxListItems);

            var docTypeCollection = new DocTypeCollection();

            // Repeats the lookup with currentCatalogId as the fallback, so it yields the posted
            // catalog when there is one and otherwise the pre-scan doc type's catalog.
            Guid postScanCatalogId = DocumentPropertiesHelper.GetCurrentCatalogId(this._formData, this._localView.GetIdForCatalogList(), currentCatalogId).Value;
            // Doc types are listed only when the catalog yields some the user may add documents
            // to; otherwise no doc type reload script is produced.
            if (docTypeCollection.LoadByCatalogAndSpecifiedPermission(postScanCatalogId, this._currentUser, "AllowDocAdd", false))
            {
                var userDefaultDocType = new UserDefaultDocType();
                bool defaultDocTypeIsLoaded = userDefaultDocType.LoadByCatalog(this._currentUser.Id.Value, postScanCatalogId);

                var docTypeDataTable = OnDemandComboBox2dDataTableDataSource.CreateNewNameValueDataTable();
                foreach (DocType docType in docTypeCollection)
                {
                    var row = docTypeDataTable.NewRow();
                    if (defaultDocTypeIsLoaded)
                    {
                        // The user's default doc type for this catalog is moved to the top. It is
                        // inserted at index 0 when rows already exist, and appended when it is the
                        // first row, which is also index 0. For doc types A, D, C with D the
                        // default, the rows end up D, A, C.
                        if (docType.Id.Value == userDefaultDocType.DocTypeId.Value && docTypeDataTable.Rows.Count > 0)
                        {
                            docTypeDataTable.Rows.InsertAt(row, 0);
                        }
                        else
                        {
                            docTypeDataTable.Rows.Add(row);
                        }
                    }
                    else
                    {
                        docTypeDataTable.Rows.Add(row);
                    }
                    row[0] = docType.Name;
                    row[1] = docType.Id.Value.ToString();
                }

                // The selected doc type is the one posted for the list, falling back to the
                // pre-scan doc type.
                scriptContent += DocumentPropertiesHelper.GetOnDemandComboBoxReloadString(this._localView.GetIdForDocTypeList(), docTypeDataTable, DocumentPropertiesHelper.GetCurrentDocTypeId(_formData, _localView.GetIdForDocTypeList(), preScanDocType.Id).ToString(), _maxListItems);

                if (isCatalogChange)
                {
                    // On a catalog change the first row is selected, which is the user's default
                    // when it is listed. The posted value input is also overwritten, so later
                    // reads of _formData in this request see the new doc type. The display name is
                    // JavaScript-encoded, while the value is a GUID string.
                    scriptContent += string.Format("_ODCB_SetDisplayAndValue('{0}','{1}','{2}',false,true);", this._localView.GetIdForDocTypeList(), HttpUtility.JavaScriptStringEncode((string)docTypeDataTable.Rows[0][0]), (string)docTypeDataTable.Rows[0][1]);
                    this._formData[this._localView.GetIdForDocTypeList() + "$" + "_ODCB_ValueInput"] = (string)docTypeDataTable.Rows[0][1];
                }

            }
            return scriptContent;
        }
        #endregion
    }
}
