/*
 * Defines what the capture page offers the code that drives it. It hands out client ids of its
 * lists, checkboxes and text boxes, and builds script text that shows or hides parts of the page.
 * It also takes selected values and client event handlers, and adds guided tours, on top of
 * IViewBase.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.CaptureNew {
	public interface CapturePageView_I : IViewBase {
		void AddContentToDocTypeFieldsContainer(string content);
		void AddScriptContentToInitialScriptsContainer(string scriptContent);
		void SetInfoBarPrimaryAndSelectAllNoneVisibility(bool visible);
		/// <summary>
		/// Write-only, so the current label text cannot be read back through this view.
		/// </summary>
		string CodingTimeLabelText { set; }
		/// <summary>
		/// The GetIdFor methods return client-side ids, so generated script can address these
		/// controls on the browser side.
		/// </summary>
		string GetIdForCatalogList();
		string GetIdForDocTypeList();
		string GetIdForPacketTemplateList();
		string GetIdForCaptureFormList();
		string GetIdForCodingTimeList();
		string GetIdForCodingQueueDestinationList();
		string GetIdForFixedPageCountCheckbox();
		string GetIdForFixedPageCountTextbox();
		string GetIdForPerformLookupAtCaptureCheckbox();
		string GetIdForIncludeEODQCardCheckbox();
		string GetIdForDirectScanAppendReplacePositionList();
		/// <summary>
		/// Each visibility method returns script text instead of changing the page. The text has no
		/// effect until it is emitted, for example through
		/// AddScriptContentToInitialScriptsContainer.
		/// </summary>
		string GetAllContentVisibilityScriptAsString(bool visible);
		string GetCodingTimeListVisibilityScriptContent(bool visible);
		string GetCatalogDocTypeListVisibilityScriptContent(bool visible);
		string GetPacketTemplateListVisibilityScriptContent(bool visible);
		string GetCaptureFormListVisibilityScriptContent(bool visible);
		string GetCodingQueueDestinationListVisibilityScriptContent(bool visible);
		string GetDocPropContentVisibilityScriptContent(bool visible);
		string GetOptionsButtonVisibilityScriptContent(bool visible);
		string GetFixedPageCountVisibilityScriptContent(bool visible);
		string GetPerformLookupAtCaptureTimeVisibilityScriptContent(bool visible);
		string GetIncludeEODQCardVisibilityScriptContent(bool visible);
		string GetPerformLookupButtonVisibilityScriptContent(bool visible);
		string GetRequiredFieldsMessageVisibilityScriptContent(bool visible);
		/// <summary>
		/// Takes two flags besides visible, one for the append-or-replace-document case and one for
		/// append, so the returned script depends on all three values.
		/// </summary>
		string GetDirectScanRelatedVisibilityScriptContent(bool visible, bool isAppendOrReplaceDocument, bool isAppendDocument);
		string GetSubmitButtonVisibilityScriptContent(bool visible);
		string GetUploadControlVisibilityScriptContent(bool visible);
		string GetResetButtonVisibilityScriptContent(bool visible);
		string GetDownloadButtonVisibilityScriptContent(bool visible);
		string GetPreviewButtonVisibilityScriptContent(bool visible);
		string GetSubmitButtonTextSettingScriptContent(string buttonText);
		string GetLineItemsButtonVisibilityScriptAsString(bool visible);
		string GetRemoveLineItemContainerScriptAsString();
		/// <summary>
		/// Selected values are set as OnDemandComboBoxValue objects rather than plain strings.
		/// </summary>
		void SetCodingTimeSelectedValue(OnDemandComboBoxValue value);
		void SetCodingQueueDestinationSelectedValue(OnDemandComboBoxValue value);
		/// <summary>
		/// Event setters take client-side handler script as strings, and the page attaches that
		/// script to the matching control.
		/// </summary>
		void SetSubmitClickEvent(string clickEvent);
		void SetDirectScanSessionId(string sessionId);
		void SetDirectScanCaptureClickEvent(string clickEvent);
		void SetDirectScanStopMouseDownEvent(string mouseDownEvent);
		void SetDirectScanAppendReplaceDocumentTextBoxLabelText(string labelText);
		void SetDirectScanAppendReplaceDocumentTextBoxText(string text);
		void SetDirectScanAppendPositionSelectedValue(OnDemandComboBoxValue value);
		void AddDirectScanTour();
		void AddElectronicTour();
		void AddFormTour();
	}
}
