namespace Dravobex.ContentCentral.WebUI.CaptureNew
{
    public partial class CapturePage
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __input;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox__directScanAppendReplaceDocument;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX.OnDemandComboBox odcb_directScanAppendPosition;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX.OnDemandComboBox odcb_codingTime;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX.OnDemandComboBox odcb_catalog;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX.OnDemandComboBox odcb_docType;

        protected global::System.Web.UI.WebControls.Literal Literal1;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX.OnDemandComboBox odcb_packetTemplate;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl odcb_captureForm_tourbox;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX.OnDemandComboBox odcb_captureForm;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX.OnDemandComboBox odcb_codingQueueDestination;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl docProp_DocTypeFields;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.Button button_lineItems;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden upload_constants_ErrorMessageTitle;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden upload_constants_CloseButtonText;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden upload_constants_fileTooLargeErrorMessage;

        protected global::Dravobex.ContentCentral.WebUI.MaterialDesign.Controls.Upload electronicUpload;

        protected global::Dravobex.ContentCentral.WebUI.CaptureNew.DirectScanOptions directScanOptions;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.CheckBox checkbox_fixedPageCount;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_fixedPageCount;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.CheckBox checkbox_performLookupAtCapture;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.CheckBox checkbox_includeEndOfDocumentQCard;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ButtonGroup buttons;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __output;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __output_Content;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __output_Content_Primary;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __dsInactiveCaptureControls;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __dsActiveCaptureControls;

        protected global::Dravobex.ContentCentral.WebUI.CaptureNew.DirectScanOutput directScanOutput;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __output_Content_Secondary;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl initialScriptContent;
    }
}
