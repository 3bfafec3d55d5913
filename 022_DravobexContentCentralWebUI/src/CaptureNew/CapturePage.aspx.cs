/*
 * Sets up the capture page and acts as the view that CapturePagePresenter is given. On a normal
 * load it sets the content container options, binds data sources to the on-demand combo boxes, and
 * only then builds a presenter from the query string. An Ajax request gets a presenter built from
 * posted form data around a fresh page instance. Most members do not change the page directly.
 * They either return fixed element ids or return JavaScript text made of ccweb_showControl or
 * ccweb_hideControl calls. The rest set values, handlers or labels on controls declared in the
 * designer part of the class.
 */
using System;
using System.Collections.Specialized;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ContentCentral.WebUI.Tour;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using System.Data;
using static Dravobex.ASPNET.Controls.MaterialDesign.Components.ContentContainer;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Anthem;

namespace Dravobex.ContentCentral.WebUI.CaptureNew
{
    public partial class CapturePage : ViewBase, CapturePageView_I
    {
        protected override void OnLoad(EventArgs e)
        {
            // The base load runs first, so the content container settings that follow are applied
            // after it.
            base.OnLoad(e);
            ContentContainer_CustomThemeCssPath = "~/css/md/theme/capture";
            ContentContainer_ForcedContentMode = ContentModeType.evenpadding;
            ContentContainer_RefreshContentOnBrowserBackButton = true;
            ContentLocation = GridColumn.TypeOfGrid.Capture;
            SetOnDemandComboBoxesDataSource();
            // The presenter is created last, after every combo box has a data source, so anything
            // it does through this view already sees bound lists. The third argument is false here
            // and true in the Ajax path.
            _presenter = new CapturePagePresenter(this, Request.QueryString, false);
        }

        public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
        {
            // Builds a separate page object rather than reusing this one, with event validation
            // turned off, and feeds the presenter the posted form values instead of the query
            // string.
            return new CapturePagePresenter(new CapturePage() { EnableEventValidation = false }, formData, true);
        }

        private void SetOnDemandComboBoxesDataSource()
        {
            // get list of excluded/unsearchable coding times during capture (subset of all coding times)
            QCardCodingTime[] excludedCodingTimes = CapturePagePresenter.GetExcludedQCardCodingTimes();
            // The excluded coding times are passed to the enum data source, whereas the other
            // enum-backed lists below are given null.
            odcb_codingTime.DataSource = new OnDemandComboBoxEnumDataSource<QCardCodingTime>(excludedCodingTimes);
            odcb_codingTime.DataBind();
                        
            // set coding queue destinations combo box datasource and databind
            odcb_codingQueueDestination.DataSource = new OnDemandComboBoxEnumDataSource<QCardQueueType>(null);
            odcb_codingQueueDestination.DataBind();

            // set direct scan append position data source and databind
            odcb_directScanAppendPosition.DataSource = new OnDemandComboBoxEnumDataSource<CapturePagePresenter.DirectScanAppendPosition>(null);
            odcb_directScanAppendPosition.DataBind();

            // set catalog combo box datasource and databind
            odcb_catalog.DataSource = new OnDemandComboBox2dDataTableDataSource(new DataTable());
            odcb_catalog.DataBind();

            // set doc type combo box datasource and databind
            DocPropsSettings settings = new DocPropsSettings();
            // The filter style comes from DocPropsSettings: Contains when
            // UseContainsFilterStyleInOnDemandComboBox is true, otherwise StartsWith. With
            // Contains, typing "voice" would match "Invoice", while StartsWith would need "Inv".
            odcb_docType.FilterStyle = settings.UseContainsFilterStyleInOnDemandComboBox ? OnDemandComboBox._ODCB_FilterStyle.Contains : OnDemandComboBox._ODCB_FilterStyle.StartsWith;
            odcb_docType.DataSource = new OnDemandComboBox2dDataTableDataSource(new DataTable());
            odcb_docType.DataBind();

            // set packet template combo box datasource and databind
            odcb_packetTemplate.DataSource = new OnDemandComboBox2dDataTableDataSource(new DataTable());
            odcb_packetTemplate.DataBind();

            // set capture form combo box datasource and databind
            odcb_captureForm.DataSource = new OnDemandComboBox2dDataTableDataSource(new DataTable());
            odcb_captureForm.DataBind();
        }

        public void AddContentToDocTypeFieldsContainer(string content)
        {
            // The string is added as a LiteralControl, so it is written into the doc type fields
            // container as given. Each call appends after earlier content.
            docProp_DocTypeFields.Controls.Add(new System.Web.UI.LiteralControl(content));
        }

        public void AddScriptContentToInitialScriptsContainer(string scriptContent)
        {
            // Each call appends another script control, so scripts end up in call order.
            initialScriptContent.Controls.Add(HtmlHelper.GetScriptAsControl(scriptContent, null));
        }

        private void SetOnDemandComboBoxOnChangeEvent(OnDemandComboBox onDemandComboBox, string onChangeEvent)
        {
            // A null or empty handler leaves whatever handler the combo box already has.
            if (!String.IsNullOrEmpty(onChangeEvent))
            {
                onDemandComboBox.ClientEvents_OnChange = onChangeEvent;
            }
        }               

        public void SetInfoBarPrimaryAndSelectAllNoneVisibility(bool visible)
        {
            // The primary info and select-all/none options on the info bar are always switched
            // together.
            Infobar_EnablePrimaryInfo = visible;
            Infobar_EnableSelectAllNone = visible;
        }

        private string GetElementVisibilityScriptContent(bool visible, string id)
        {
            // For example, visible false with id "button_reset" gives
            // "ccweb_hideControl('button_reset');". The id goes between single quotes as it is.
            return (visible ? "ccweb_showControl" : "ccweb_hideControl") + "('" + id + "');";
        }

        // Doc Prop related visibility settings        

        public string GetIdForCatalogList()
        {
            // These returned ids repeat the control names used in the markup and designer fields.
            // Client script and FindControlRecursive look elements up by these strings, so
            // renaming a control means changing the matching string here.
            return "odcb_catalog";
        }

        public string GetIdForDocTypeList()
        {
            return "odcb_docType";
        }

        public string GetIdForPacketTemplateList()
        {
            return "odcb_packetTemplate";
        }

        public string GetIdForCaptureFormList()
        {
            return "odcb_captureForm";
        }

        public string GetIdForCodingTimeList()
        {
            return "odcb_codingTime";
        }

        public string GetIdForCodingTimeListTourBox()
        {
            // This is the wrapper element around the coding time list.
            // GetCodingTimeListVisibilityScriptContent toggles this wrapper rather than the list
            // id.
            return "odcb_codingTime_tourbox";
        }

        public string GetIdForDocPropContent()
        {
            return "docProp_Content";
        }

        public string GetIdForCodingQueueDestinationList()
        {
            return "odcb_codingQueueDestination";
        }

        public string GetIdForFixedPageCountCheckbox()
        {
            return "checkbox_fixedPageCount";
        }

        public string GetIdForFixedPageCountTextbox()
        {
            return "textbox_fixedPageCount";
        }

        public string GetIdForPerformLookupAtCaptureCheckbox()
        {
            return "checkbox_performLookupAtCapture";
        }

        public string GetIdForIncludeEODQCardCheckbox()
        {
            return "checkbox_includeEndOfDocumentQCard";
        }

        private string GetIdForSubmitButton()
        {
            // The same id is used to find the button in SetSubmitClickEvent and to toggle it in
            // GetSubmitButtonVisibilityScriptContent.
            return "button_captureSubmit";  // set on control when created
        }

        public string GetIdForLineItemsButton()
        {
            return "button_lineItems";
        }

        public string GetIdForDirectScanAppendReplaceControlsDiv()
        {
            return "__directScanAppendReplaceControls"; // set in form (aspx) view
        }

        public string GetIdForDirectScanAppendReplaceDocumentTextBox()
        {
            return "textbox__directScanAppendReplaceDocument"; // set in form (aspx) view
        }

        public string GetIdForDirectScanAppendReplacePositionList()
        {
            return "odcb_directScanAppendPosition";
        }

        public string GetAllContentVisibilityScriptAsString(bool visible)
        {
            // Joins three statements that all take the same visible flag. For false, the result is
            // three ccweb_hideControl calls back to back, separated only by their semicolons.
            return GetElementVisibilityScriptContent(visible, "__allControls")
                + GetElementVisibilityScriptContent(visible, "__dsInactiveCaptureControls")
                + GetElementVisibilityScriptContent(visible, DirectScanOutput.GetIdForDirectScanStartCaptureInstructionsContainer());
        }

        public string GetCodingTimeListVisibilityScriptContent(bool visible)
        {
            return GetElementVisibilityScriptContent(visible, GetIdForCodingTimeListTourBox());
        }

        public string GetCatalogDocTypeListVisibilityScriptContent(bool visible)
        {            
            // Catalog and doc type share a single tourbox, so they are shown or hidden together.
            return GetElementVisibilityScriptContent(visible, "catalogDocType_tourbox");            
        }

        public string GetPacketTemplateListVisibilityScriptContent(bool visible)
        {
            return GetElementVisibilityScriptContent(visible, GetIdForPacketTemplateList());
        }

        public string GetCaptureFormListVisibilityScriptContent(bool visible)
        {
            // Toggles both the capture form list and its tourbox wrapper.
            return GetElementVisibilityScriptContent(visible, GetIdForCaptureFormList())
                + GetElementVisibilityScriptContent(visible, "odcb_captureForm_tourbox");
        }

        public string GetCodingQueueDestinationListVisibilityScriptContent(bool visible)
        {
            return GetElementVisibilityScriptContent(visible, GetIdForCodingQueueDestinationList());
        }

        public string GetDocPropContentVisibilityScriptContent(bool visible)
        {
            return GetElementVisibilityScriptContent(visible, GetIdForDocPropContent());
        }

        public string GetOptionsButtonVisibilityScriptContent(bool visible)
        {
            return GetElementVisibilityScriptContent(visible, "button_SetOptionsVisibility");
        }

        // Options related visibility settings

        public string GetFixedPageCountVisibilityScriptContent(bool visible)
        {
            return GetElementVisibilityScriptContent(visible, "div_fixedPageCount");
        }

        public string GetPerformLookupAtCaptureTimeVisibilityScriptContent(bool visible)
        {
            return GetElementVisibilityScriptContent(visible, "div_performLookupAtCapture");
        }

        public string GetIncludeEODQCardVisibilityScriptContent(bool visible)
        {
            return GetElementVisibilityScriptContent(visible, "div_includeEndOfDocumentQCard");
        }

        public string GetPerformLookupButtonVisibilityScriptContent(bool visible)
        {
            return GetElementVisibilityScriptContent(visible, "button_performLookup");
        }

        public string GetRequiredFieldsMessageVisibilityScriptContent(bool visible)
        {
            return GetElementVisibilityScriptContent(visible, "requiredFieldsMessage");
        }

        public string GetDirectScanRelatedVisibilityScriptContent(bool visible, bool isAppendOrReplaceDocument, bool isAppendDocument)
        {
            // The PDF settings are read again on each call.
            PdfCaptureSettings pdfSettings = new PdfCaptureSettings();

            // The first three elements follow visible. The append/replace div follows only
            // isAppendOrReplaceDocument, even when visible is false. The position list is shown
            // only when PdfAllowAppendingAtBeginningOfDoc and isAppendDocument are both true. For
            // example, visible true, isAppendOrReplaceDocument true and isAppendDocument false
            // shows the containers and the append/replace div but hides the position list.
            // __dsInactiveCaptureControls is also toggled by
            // GetAllContentVisibilityScriptAsString, so if both scripts run, the later one
            // decides.
            return GetElementVisibilityScriptContent(visible, "div_directScanOptionsContainer")
                + GetElementVisibilityScriptContent(visible, "__dsInactiveCaptureControls")
                + GetElementVisibilityScriptContent(visible, "div_directScanOutputContainer")                
                + GetElementVisibilityScriptContent(isAppendOrReplaceDocument, GetIdForDirectScanAppendReplaceControlsDiv()) // set in form (aspx) view
                + GetElementVisibilityScriptContent(pdfSettings.PdfAllowAppendingAtBeginningOfDoc && isAppendDocument, GetIdForDirectScanAppendReplacePositionList());
        }

        public string GetSubmitButtonVisibilityScriptContent(bool visible)
        {
            return GetElementVisibilityScriptContent(visible, GetIdForSubmitButton());
        }

        public string GetUploadControlVisibilityScriptContent(bool visible)
        {
            return GetElementVisibilityScriptContent(visible, "uploadContainer")
                + GetElementVisibilityScriptContent(visible, "button_upload");
        }

        public string GetResetButtonVisibilityScriptContent(bool visible)
        {
            return GetElementVisibilityScriptContent(visible, "button_reset");
        }

        public string GetDownloadButtonVisibilityScriptContent(bool visible)
        {
            return GetElementVisibilityScriptContent(visible, "button_download");
        }

        public string GetPreviewButtonVisibilityScriptContent(bool visible)
        {
            return GetElementVisibilityScriptContent(visible, "button_preview");
        }

        public string GetSubmitButtonTextSettingScriptContent(string buttonText)
        {
            // For example, "Submit" becomes capture_setSubmitButtonText('Submit');.
            return String.Format("capture_setSubmitButtonText('{0}');", buttonText);
        }

        public string GetLineItemsButtonVisibilityScriptAsString(bool visible)
        {
            // bool.ToString gives "True" or "False", so it is lowercased to form a JavaScript
            // literal. For true, the result is "capture_lineItemPropertiesExist = true;" followed
            // by a line break and the show call for the line items button.
            return "capture_lineItemPropertiesExist = " + visible.ToString().ToLowerInvariant() + ";\r\n" +
                GetElementVisibilityScriptContent(visible, GetIdForLineItemsButton());
        }

        public string GetRemoveLineItemContainerScriptAsString()
        {
            return "ccweb_lineitems_removeLineItemsContainer();";
        }

        public void SetCodingTimeSelectedValue(OnDemandComboBoxValue value)
        {
            odcb_codingTime.SetSelectedValue(value);
        }

        public void SetCodingQueueDestinationSelectedValue(OnDemandComboBoxValue value)
        {
            odcb_codingQueueDestination.SetSelectedValue(value);
        }

        public void SetSubmitClickEvent(string clickEvent)
        {
            // Null or empty leaves the existing click handler unchanged.
            if (!String.IsNullOrEmpty(clickEvent))
            {
                // The button is found by a recursive search from the page by its id, and the found
                // control is then treated as the component Button.
                System.Web.UI.Control submitButtonControl = Base.Utility.Utility.FindControlRecursive(this, GetIdForSubmitButton());
                if (submitButtonControl != null)
                {
                    (submitButtonControl as Dravobex.ASPNET.Controls.MaterialDesign.Components.Button).ClientEvents_OnClick = clickEvent;
                }
            }
        }

        public void SetDirectScanAppendPositionSelectedValue(OnDemandComboBoxValue value)
        {
            odcb_directScanAppendPosition.SetSelectedValue(value);
        }

        public void SetDirectScanSessionId(string sessionId)
        {
            // Setting a session id also marks the capture type as direct scan. It then turns off
            // the master content container's default vertical scrolling.
            directScanOptions.DirectScanSessionId = sessionId;
            directScanOptions.CaptureTypeIsDirectScan = true;

            ((Master)Master).ContentContainer.DefaultOverflowYIsScroll = false;
        }

        public void SetDirectScanCaptureClickEvent(string clickEvent)
        {
            if (!string.IsNullOrEmpty(clickEvent))
            {
                // The handler goes into the onclick attribute of the inactive capture controls
                // element. Empty input leaves the attribute unchanged.
                __dsInactiveCaptureControls.Attributes["onclick"] = clickEvent;
            }
        }

        public void SetDirectScanStopMouseDownEvent(string mouseDownEvent)
        {
            if (!string.IsNullOrEmpty(mouseDownEvent))
            {
                // Despite the method name, the handler is written to the onclick attribute of the
                // active capture controls element. Empty input leaves the attribute unchanged.
                __dsActiveCaptureControls.Attributes["onclick"] = mouseDownEvent;
            }
        }

        public void SetDirectScanAppendReplaceDocumentTextBoxLabelText(string labelText)
        {
            // The text box is looked up on each call. If it is not found, the label is left as it
            // is.
            System.Web.UI.Control txtBoxControl = Base.Utility.Utility.FindControlRecursive(this, GetIdForDirectScanAppendReplaceDocumentTextBox());
            if (txtBoxControl != null)
            {
                (txtBoxControl as TextBox).LabelText = labelText;
            }
        }

        public void SetDirectScanAppendReplaceDocumentTextBoxText(string text)
        {
            // The same lookup as for the label, but this sets the text box value instead. If it is
            // not found, nothing changes.
            System.Web.UI.Control txtBoxControl = Base.Utility.Utility.FindControlRecursive(this, GetIdForDirectScanAppendReplaceDocumentTextBox());
            if (txtBoxControl != null)
            {
                (txtBoxControl as TextBox).ValueAsString = text;
            }
        }

        public void AddDirectScanTour()
        {
            // The tour script is queued as a post script, and the master page's tour starter is
            // then shown. Each of the three tour methods follows this same two-step pattern.
            AddPostScript(TourFactory.GetDirectScanTourScriptContent(), null);
            ShowTourRestarter();
        }

        public void AddElectronicTour()
        {
            AddPostScript(TourFactory.GetElectronicTourScriptContent(), null);
            ShowTourRestarter();
        }

        public void AddFormTour()
        {
            AddPostScript(TourFactory.GetFormTourScriptContent(), null);
            ShowTourRestarter();
        }

        private void ShowTourRestarter()
        {
            ((Master)Master).ShowTourStarter();
        }

        public string CodingTimeLabelText
        {
            // A write-only property that forwards the text straight to the coding time combo box
            // label.
            set { odcb_codingTime.LabelText = value; }
        }
    }
}
