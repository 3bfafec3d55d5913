/*
 * Serves the capture page's AJAX requests and sets up its document properties on first load.
 * Ajax_GetContent reads the event type from the posted form data and resolves the capture type. It
 * then sends field-affecting events to Ajax_GetDocTypeFieldContent, field value changes and
 * lookups to their helpers, and submit, preview and download to the session-creating or
 * electronic-upload helpers. DocPropInit builds the initial controls and scripts for each capture
 * type and hands them to the view. Both paths share _formData, _session and _localView, render the
 * generated controls to HTML strings, and wrap scripts with HtmlHelper so the client can run them.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.SessionState;

using Anthem;
using Infragistics.WebUI.WebDataInput;

using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Utility;
using Dravobex.ContentCentral.BusinessObjects.Web;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Controls;
using Brettle.Web.NeatUpload;

namespace Dravobex.ContentCentral.WebUI.CaptureNew
{
    using Dravobex.ContentCentral.WebUI.Properties;
    public partial class CapturePagePresenter : LocalMaterialDesignPresenter
    {
        #region Public/Protected/Private/Internal Methods

        /// <summary>
        /// Returns null when the request carries no recognized event type. Otherwise it
        /// concatenates HTML and script fragments into one string. An event type not listed in the
        /// switch yields an empty string rather than null.
        /// </summary>
        public override string Ajax_GetContent(string targetTypeOptional)
        {
            string contentToReturn = string.Empty;

            // The event type is parsed from _formData, so a plain postback without the AJAX marker
            // ends here with null before any session lookup.
            AjaxEventType? ajaxEventType = Utility.GetAjaxEventType(_formData);
            if(ajaxEventType == null)
                return null;

            // Verify that the session values for capture type and code time exist.
            CaptureType? captureType = GetCaptureType();
            // The check comes before the switch so every branch below can use captureType.Value
            // without testing it again.
            if(captureType == null)
                throw new MissingFieldException(Resources.exception_CannotDetermineCaptureType);

            // Process the AJAX request
            switch(ajaxEventType.Value)
            {
                // Code Time Change, Catalog Change, Doc Type Change, Form Change, Packet Template Change, 
                // and APG Change: Update any controls whose host flags indicate they may need to be changed 
                // due to the change. Visibility of controls is always set - even if the visibility hasn't 
                // changed.
                case AjaxEventType.codingtimechange:
                case AjaxEventType.catalogchange:
                case AjaxEventType.doctypechange:
                case AjaxEventType.formchange:
                case AjaxEventType.packettemplatechange:
                case AjaxEventType.apgchange:
                case AjaxEventType.reset:
                case AjaxEventType.loadlineitems:
                    // Only the field-affecting events need the coding time. A null here means it
                    // cannot be resolved from the capture type, and the request fails rather than
                    // rendering fields for an unknown time.
                    QCardCodingTime? codingTime = GetCodingTime(captureType.Value, null);
                    if(codingTime == null)
                        throw new MissingFieldException(Resources.capture_CannotDetermineCodingTime);

                    bool? selectedCaptureFormIsLegacy;
                    // The legacy-form flag produced here is passed straight into the visibility
                    // script below, so the two calls must stay in this order.
                    contentToReturn += Ajax_GetDocTypeFieldContent(ajaxEventType.Value,
                            captureType.Value, codingTime.Value, out selectedCaptureFormIsLegacy);

                    // A line-item load returns only line-item markup. Control visibility is left
                    // untouched, so no visibility script is appended.
                    if(ajaxEventType.Value != AjaxEventType.loadlineitems)
                    {
                        contentToReturn += 
                            HtmlHelper.GetScriptElementAsString(
                                GetCommonVisibilityScriptContent(captureType.Value, codingTime.Value, 
                                    selectedCaptureFormIsLegacy, ajaxEventType.Value));
                    }
                    break;

                    // Field Value Change: Update the field values for all dependent fields.
                case AjaxEventType.fieldvaluechange:
                    // Dependent field values are computed from the raw form data alone; capture
                    // type and coding time play no part in this branch.
                    contentToReturn += Dravobex.ContentCentral.WebUI.DocumentDetail.DocumentPropertiesHelper.Ajax_GetDependentFieldContent(_formData);
                    break;

                    // Lookup: Perform the lookup and append its content to the return.
                case AjaxEventType.lookup:

                    // The form data may name a point at which an interrupted multi-step lookup
                    // should continue; that id is passed through so the lookup resumes there.
                    contentToReturn += Ajax_PerformLookupAndReturnContent(
                        captureType.Value,
                        KeyValueUtility.Lookup_GetContinueMultiLookupProcessAtId(_formData));
                    break;

                    // Submit, Preview, and Download: Send data to create the session for going to the 
                    // preview page. Should occur before the eSignature page, if any.
                case AjaxEventType.submit:
                case AjaxEventType.preview:
                case AjaxEventType.download:
                    try
                    {
                        if(captureType.HasValue)
                        {
                            switch(captureType.Value)
                            {
                                case CaptureType.DirectScan:
                                case CaptureType.DirectScanZonal:
								case CaptureType.QCard:
								case CaptureType.QCardPacket:
								case CaptureType.DocTypeQCard:
                                case CaptureType.Form:
                                case CaptureType.DirectScanAppend:
                                case CaptureType.DirectScanReplace:
									// For a Form preview, the submit button is made visible first,
									// so its script precedes the session content in the returned
									// string.
									if(captureType.Value == CaptureType.Form
											&& ajaxEventType.Value == AjaxEventType.preview)
									{
										contentToReturn += HtmlHelper.GetScriptElementAsString(_localView.GetSubmitButtonVisibilityScriptContent(true));
									}

                                    // The same helper handles every scan, QCard and Form capture
                                    // type, and it receives the event type to tell submit, preview
                                    // and download apart.
                                    contentToReturn += Ajax_CreateQCardOrFormOrDirectScanSessionAndReturnContent(captureType.Value, ajaxEventType.Value);
                                    break;

                                // Electronic capture handles the upload itself and ignores which
                                // of the three events triggered it.
                                case CaptureType.Electronic:
                                    contentToReturn += Ajax_ProcessElectronicUploadAndReturnContent();
                                    break;
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        // Any failure during submit, preview or download is rethrown wrapped
                        // together with CaptureErrorMessageBoxCloseFunction, so the error carries
                        // that close function for the capture error box.
                        throw new
                            WrapperExceptionWithCloseFunctionException(exception,
                                CaptureErrorMessageBoxCloseFunction);
                    }
                    break;
            }

            return contentToReturn;
		}

        /// <summary>
        /// Runs on initial page setup, not on AJAX. codingTime is dereferenced with .Value for the
        /// scan, QCard, Electronic, Form and DocTypeQCard types, so it must be non-null for them.
        /// The append and replace types never read it. selectedCaptureFormIsLegacy stays null
        /// except in the first branch.
        /// </summary>
        public void DocPropInit(CaptureType captureType, QCardCodingTime? codingTime,
            out bool? selectedCaptureFormIsLegacy)
        {
            selectedCaptureFormIsLegacy = null;
            DocPropsSettings docPropsSettings = new DocPropsSettings();
            CaptureUISettings captureUISettings = new CaptureUISettings();

            // If the auto-increment override values exist, they should have already been deleted by the client
            // when they're no longer applicable, but just in case, do it again.
            _session.Remove("parmCapture_AutoIncrementOverrideValues_dict");

            // Each branch adds to this script, and it is added to the view only at the end if
            // anything was produced.
            string initialScriptContent = string.Empty;

			switch(captureType)
            {
				case CaptureType.DirectScan:
				case CaptureType.DirectScanZonal:
				case CaptureType.QCard:
				case CaptureType.QCardPacket:
				case CaptureType.Electronic:
				case CaptureType.Form:
                    // Go through the list of "x" values and create the collection of CustomQueryStringField objects.
                    int cqsfCounter = 1;
                    Dictionary<string, string> customQueryStringFieldObjects = new Dictionary<string, string>();
                    // Walks the numbered pairs f1/v1, f2/v2 and so on, stopping at the first
                    // missing f index. For example, f1=Amount, v1=10, f2=Name, v2 empty, then no
                    // f3, gives {"amount": "10"}, and Name is skipped.
                    while(_formData["f" + cqsfCounter.ToString()] != null)
                    {
                        // The quick-link flag is set as soon as any numbered field name exists,
                        // even if every value turns out empty.
                        _quickLinksExistForSettingAtLeastOneFieldValue = true;
                        if(string.IsNullOrEmpty(_formData["v" + cqsfCounter.ToString()]))
                        {
                            cqsfCounter++;
                            continue;
                        }

                        // Names are URL-decoded and lowercased, and values are only decoded. Two
                        // names differing only in case, both with values, make Dictionary.Add
                        // throw ArgumentException.
                        customQueryStringFieldObjects.Add(
                            HttpUtility.UrlDecode(_formData["f" + cqsfCounter.ToString()]).ToLowerInvariant(),
                                HttpUtility.UrlDecode(_formData["v" + cqsfCounter.ToString()]));
                        cqsfCounter++;
                    }

                    // Generate the content which will contain all the needed script and controls.
                    bool isFieldValueListEditable;
                    Dravobex.ContentCentral.WebUI.DocumentDetail.DocumentProperties.FieldValuesControlCollection
                        regularFieldValuesControlCollection;
                    ControlCollection regularFieldValuesForFormControls;
                    // A null event type marks this as initial generation. The AJAX path passes the
                    // actual event type instead.
                    initialScriptContent = GenerateDocumentPropertiesAndReturnScriptContent(null, captureType,
                         codingTime.Value, customQueryStringFieldObjects, docPropsSettings, captureUISettings,
                         Dravobex.ContentCentral.WebUI.DocumentDetail.DocumentPropertiesHelper.TypeOfField.Regular,
                         out isFieldValueListEditable, out regularFieldValuesControlCollection,
                         out regularFieldValuesForFormControls, out selectedCaptureFormIsLegacy);
                    using(TextWriter textWriter = new StringWriter())
                    {
                        using(HtmlTextWriter controlsHtmlWriter = new HtmlTextWriter(textWriter))
                        {
                            // Controls are rendered only when the collection holds exactly one
                            // entry; zero or several entries render nothing from it.
                            if(regularFieldValuesControlCollection.Count == 1)
                            {
                                // If there were some controls generated, render them to HTML.
                                foreach(Control control in regularFieldValuesControlCollection[0].Controls)
                                {
                                    // Each control is attached to the view's real page before
                                    // rendering, unlike the AJAX path, which uses a throwaway
                                    // page.
                                    control.Page = (Page)_localView.GetPage();
                                    control.RenderControl(controlsHtmlWriter);
                                }
                            }

                            if(regularFieldValuesForFormControls != null)
                            {
                                foreach(Control control in regularFieldValuesForFormControls)
                                {
                                    control.Page = (Page)_localView.GetPage();
                                    control.RenderControl(controlsHtmlWriter);
                                }
                            }

                            // Markup from both the regular and the form control collections ends
                            // up in the doc type fields container as one HTML string.
                            _localView.AddContentToDocTypeFieldsContainer(textWriter.ToString());
                        }
                    }
                    break;

                case CaptureType.DocTypeQCard:
                    Guid? selectedDocTypeId;
                    Guid? selectedCatalogId;
                    Guid? currentCatalogId;
                    // The first argument is false here, whereas the AJAX path passes true only for
                    // a catalog change.
                    initialScriptContent = CreateCommonControlsAndReturnScriptContent(false, captureType,
                        codingTime.Value, out selectedDocTypeId, out selectedCatalogId, out currentCatalogId);
                    // DocTypeQCard capture has no line items, so the line-items button is hidden.
                    initialScriptContent += _localView.GetLineItemsButtonVisibilityScriptAsString(false);
                    break;

                case CaptureType.DirectScanAppend:
                case CaptureType.DirectScanReplace:
                    // The existing document whose file will be appended to or replaced supplies
                    // the catalog, doc type and file name shown below.
                    Document documentToAppendReplace = GetDirectScanAppendReplaceDocument();

                    // Set the original Doc Type Id, to make sure that it doesn't change.
                    _initialCatalogId = documentToAppendReplace.UpToDocTypeByDocTypeId.CatalogId;
                    // Recording the document's own catalog and doc type as the initial ids keeps
                    // later processing on that document's type.
                    _initialDocTypeId = documentToAppendReplace.DocTypeId;

                    string actualLabelText;
                    if(captureType == CaptureType.DirectScanAppend)
                        actualLabelText = Resources.capture_DirectScanAppendDocument;
                    else	// DirectScanReplace
                        actualLabelText = Resources.capture_DirectScanReplaceDocument;

                    _localView.SetDirectScanAppendReplaceDocumentTextBoxLabelText(actualLabelText);

                    // The same document is the one that will be views, and will get the new file.
                    _localView.SetDirectScanAppendReplaceDocumentTextBoxText(documentToAppendReplace.CurrentVersionMajor.DocumentVersionFile.BaseName);

                    // Note: There cannot be an APG or an eSignature selection, so just hide the packet template list.
                    initialScriptContent += _localView.GetPacketTemplateListVisibilityScriptContent(false);
                    // The catalog, doc type, form and property areas are hidden as well, since the
                    // document's type is fixed and not editable here.
                    initialScriptContent += _localView.GetCatalogDocTypeListVisibilityScriptContent(false);
                    initialScriptContent += _localView.GetCaptureFormListVisibilityScriptContent(false);
                    initialScriptContent += _localView.GetDocPropContentVisibilityScriptContent(false);
                    break;
            }

            // An empty script is not added, so the initial scripts container gets nothing for a
            // branch that produced none.
            if(!string.IsNullOrEmpty(initialScriptContent))
                _localView.AddScriptContentToInitialScriptsContainer(initialScriptContent);
        }

		#endregion

		#region Private Methods
		
		/// <summary>
		/// Process an Ajax request for AJAX_EVENT_TYPE_CODING_TIME_LOAD and return the document 
		/// properties script/controls.
		/// </summary>
		/// <param name="captureType">UDT CaptureType.</param>
		/// <param name="qCardCodingTime">Enum representing the code time e.g. FetchTime</param>
		private string Ajax_GetDocTypeFieldContent(AjaxEventType eventType,
				CaptureType captureType, QCardCodingTime qCardCodingTime,
                out bool? selectedCaptureFormIsLegacy)
		{
            // Fresh settings objects are created on every call and passed by reference into the
            // generation helpers.
            DocPropsSettings docPropsSettings = new DocPropsSettings();
            CaptureUISettings captureUISettings = new CaptureUISettings();

            selectedCaptureFormIsLegacy = null;

			// Afterwards, generate the return for the field contained within the popup.
			Dravobex.ContentCentral.WebUI.DocumentDetail.DocumentProperties.FieldValuesControlCollection
                regularFieldValuesControlCollection;
            ControlCollection regularFieldValuesForFormControlCollection;

            // If we're loading line items, the processing is really different. So just process and exit the function.
            if(eventType == AjaxEventType.loadlineitems)
            {
	            // A line-item load generates fields twice, once for existing line items and once
	            // for a new row. Only the first call's script and legacy flag are kept.
	            using(TextWriter textWriter = new StringWriter())
	            {
	                using (new HtmlTextWriter(textWriter))
	                {
                        bool isFieldValueListEditable;

                        // We need to cache first the existing field value content.
                        string scriptToReturn = GenerateDocumentPropertiesAndReturnScriptContent(eventType, captureType,
                             qCardCodingTime, null, docPropsSettings, captureUISettings,
                             Dravobex.ContentCentral.WebUI.DocumentDetail.DocumentPropertiesHelper.TypeOfField.LineItems,
                             out isFieldValueListEditable, out regularFieldValuesControlCollection,
                             out regularFieldValuesForFormControlCollection, out selectedCaptureFormIsLegacy);

                        Dravobex.ContentCentral.WebUI.DocumentDetail.DocumentProperties.FieldValuesControlCollection
                            newLineItemFieldValuesControlCollection;
                        ControlCollection newLineItemFieldValuesForFormControlCollection;
                        bool? selectedEditCaptureFormIsLegacy;
                        // The new-row pass is run for its controls only. Its script and legacy
                        // flag are discarded.
                        GenerateDocumentPropertiesAndReturnScriptContent(eventType, captureType,
                            qCardCodingTime, null, docPropsSettings, captureUISettings,
                            Dravobex.ContentCentral.WebUI.DocumentDetail.DocumentPropertiesHelper.TypeOfField.NewLineItem,
                            out isFieldValueListEditable,
                            out newLineItemFieldValuesControlCollection,
                            out newLineItemFieldValuesForFormControlCollection,
                            out selectedEditCaptureFormIsLegacy);
                        
                        // LineItemsPresenter builds the line-item markup from the form data and
                        // both collections, existing rows first and new-row template second.
                        string lineItemsContentToReturn = LineItemsPresenter.Ajax_LoadLineItems(_formData,
                                regularFieldValuesControlCollection,
                                newLineItemFieldValuesControlCollection);

                        // The client row-count update is appended after the line-item markup so it
                        // runs once that markup is present.
                        lineItemsContentToReturn +=
                            HtmlHelper.GetScriptElementAsString("ccweb_lineitems_updateLineItemRowCount();");

                        // In this path the field script is written before the line-item markup,
                        // while the regular path below writes controls first and script last.
                        if(!string.IsNullOrEmpty(scriptToReturn))
			                textWriter.Write(HtmlHelper.GetScriptElementAsString(scriptToReturn));

			            if(!string.IsNullOrEmpty(lineItemsContentToReturn))
			                textWriter.Write(lineItemsContentToReturn);

	                    return textWriter.ToString();
                    }
                }
            }


            // Reinitialize all the line items and regular field value objects.
            try
            {
                // This block runs validation over the current doc type, and its outputs are never
                // read afterwards. Any exception is ignored. For example, if no current doc type
                // id is found, currentDocTypeId.Value throws InvalidOperationException and
                // validation is simply skipped.
                NameValueCollection formData = _formData;
                string docTypeListListControlHostFlag = _localView.GetIdForDocTypeList();
                Guid? currentDocTypeId = Dravobex.ContentCentral.WebUI.DocumentDetail.DocumentPropertiesHelper.GetCurrentDocTypeId(formData,
                    docTypeListListControlHostFlag, null);
                Guid docTypeId = currentDocTypeId.Value;

                string firstInvalidFieldPresentationName = string.Empty;
                Dictionary<Guid, string> lineItemsFieldNamesAndFieldValues;
                Dictionary<Guid, Dravobex.ContentCentral.BusinessObjects.DocumentPropertiesCommon.LineItemsFieldValues>
                    lineItemsFieldValues;
                bool canEditQuantityField;
                // The false argument and the ref name are passed as shown. The first invalid field
                // name collected here is not used further.
                AreAllFieldsValid(captureType, eventType,
                    out lineItemsFieldNamesAndFieldValues, out lineItemsFieldValues, out canEditQuantityField,
                    docTypeId, false, ref firstInvalidFieldPresentationName);
            }
            catch
            {
            }

            // DirectScanZonal is treated here like DocTypeQCard, with common controls only, even
            // though DocPropInit builds regular fields for it on first load.
            switch (captureType)
			{
                    // Legal Capture Types For Action: Create the field value control collections and generate the 
                    // controls.
				case CaptureType.DirectScan:
				case CaptureType.QCard:
				case CaptureType.QCardPacket:
                case CaptureType.Electronic:
                case CaptureType.Form:
                    {
                    bool isFieldValueListEditable;
                    // Unlike the line-item path, the regular pass's legacy flag is returned to the
                    // caller for the visibility script.
                    string scriptToReturn = GenerateDocumentPropertiesAndReturnScriptContent(eventType, captureType,
                         qCardCodingTime, null, docPropsSettings, captureUISettings,
                         Dravobex.ContentCentral.WebUI.DocumentDetail.DocumentPropertiesHelper.TypeOfField.Regular,
                         out isFieldValueListEditable, out regularFieldValuesControlCollection,
                         out regularFieldValuesForFormControlCollection, out selectedCaptureFormIsLegacy);
	                using(TextWriter textWriter = new StringWriter())
	                {
	                    using (HtmlTextWriter controlsHtmlWriter = new HtmlTextWriter(textWriter))
	                    {
                            // A null collection is skipped here; the exactly-one-entry rule from
                            // DocPropInit then applies.
                            if(regularFieldValuesControlCollection != null)
                            {
                                if(regularFieldValuesControlCollection.Count == 1)
                                {
		                            // If there were some controls generated, render them to HTML.
		                            foreach(Control control in regularFieldValuesControlCollection[0].Controls)
		                            {
                                        // Each control gets its own new Page with event validation
                                        // off, since an AJAX callback has no view page to render
                                        // against.
                                        control.Page = new System.Web.UI.Page() { EnableEventValidation = false };	
			                            control.RenderControl(controlsHtmlWriter);
		                            }
                                }
                            }

                            if(regularFieldValuesForFormControlCollection != null)
                            {
		                        foreach(Control control in regularFieldValuesForFormControlCollection)
		                        {
			                        control.Page = new System.Web.UI.Page() { EnableEventValidation = false };	
			                        control.RenderControl(controlsHtmlWriter);
		                        }
                            }

                            // The script element is written after the controls, so the client
                            // script can find the rendered fields.
                            if(!string.IsNullOrEmpty(scriptToReturn))
                                textWriter.Write(HtmlHelper.GetScriptElementAsString(scriptToReturn));

		                    return textWriter.ToString();
	                    }
                    }
                }

                    // Not-So-Legal Capture Types For Action: Just return the common controls.
                //	Note that DocTypeQCards do not have regular field values or line items.
                case CaptureType.DirectScanZonal:
				case CaptureType.DocTypeQCard:
                    Guid? selectedDocTypeId;
                    Guid? selectedCatalogId;
                    Guid? currentCatalogId;
					// Passing true only for a catalog change tells the common-control builder that
					// the catalog changed. The selected and current ids come back but are not used
					// here.
					string scriptContentCommon = CreateCommonControlsAndReturnScriptContent(
					        eventType == AjaxEventType.catalogchange, captureType, qCardCodingTime,
					        out selectedDocTypeId, out selectedCatalogId, out currentCatalogId);
					// These capture types never show line items, so the button is hidden on every
					// refresh.
					scriptContentCommon += _localView.GetLineItemsButtonVisibilityScriptAsString(false);
                    
                    // Only script is returned for these types; no field markup is rendered.
                    return HtmlHelper.GetScriptElementAsString(scriptContentCommon);
            }

			// DirectScanAppend, DirectScanReplace and any other unlisted capture type fall through
			// to null. The caller's string concatenation then adds nothing.
			return null;
		}

		#endregion
    }
}
