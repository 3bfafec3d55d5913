namespace Dravobex.ContentCentral.WebUI.Signatures
{
    public partial class Signatures
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm masterform;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden signatures_constants_ErrorMessageTitle;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden signatures_constants_CloseButtonText;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden signatures_constants_YesButtonText;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden signatures_constants_NoButtonText;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden signatures_constants_atLeastOneSignatureToSubmitErrorMessage;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden signatures_constants_allSignaturesRequiredToSubmitErrorMessagePrefix;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden signatures_constants_initialSignaturesInvalidLengthErrorMessagePrefix;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden signatures_constants_signaturesInvalidMissingDependsOnFieldPrefix;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden signatures_constants_SignaturesRemainingTitle;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden signatures_constants_signaturesRemainingErrorMessagePrefix;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden signatures_constants_SignaturePlaceholderSign;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden signatures_constants_SignaturePlaceholderInitial;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden signatures_constants_SignaturePlaceholderPrintedName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden signatures_constants_SignaturePlaceholderDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden signatures_constants_SignaturePlaceholderOther;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden signatures_constants_NewSignatureNameTypeFullPrefix;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden signatures_constants_NewSignatureNameTypeInitialsPrefix;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden signatures_constants_NewSignatureNameTypePrintedNamePrefix;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden signatures_constants_NewSignatureNameTypeDateAutoPrefix;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden signatures_constants_NewSignatureNameTypeOtherPrefix;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden signatures_constants_SignatureNameNotUnique;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden signatures_constants_ClearAllTitleText;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden signatures_constants_ClearAllBodyText;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden signatures_constants_NameIsRequiredToSave;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden signatures_constants_AllWorkflowEntriesRequiredToSave;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl div_contentDirectorSettingsJavaScript;
        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.Core md_core;
        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ToolBar md_toolbar;
        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.InfoBar md_infobar;
        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ContentAddButton md_contentadd;
        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ContentContainer md_contentcontainer;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl initialScriptsContainer;
    }
}
