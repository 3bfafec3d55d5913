namespace Dravobex.ContentCentral.WebUI.Action
{
    public partial class Signatures
    {
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden actionbox_title;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden assignmentType;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidden_additionalFormDataForRefreshingNumberOfSignatureLocations;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden signatures_constants_defineSignatureLocationUrl;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden signatures_constants_NoSignatureDefinitionsAvailable;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden signatures_constants_YesButtonText;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden signatures_constants_NoButtonText;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden signatures_constants_DeleteSignatureDefinitionTitleText;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden signatures_constants_DeleteSignatureDefinitionBodyText;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden signatures_constants_SelectedUsersHeader;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden signatures_constants_SelectedPredefinedSignatureLocationsDefinitions;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden signatures_constants_SelectedPredefinedSignatureLocationsDefinitionsFormat;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl div_itemName;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl div_skipMessage;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl div_primaryControls;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl div_defineSignatureLocationsContainer;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl div_predefinedSignatureLocationsSourceContainer;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX.OnDemandComboBox odcb_predefinedSignatureLocationsSource;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl div_predefinedSignatureLocationsDefinitionsContainer;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX.OnDemandComboBox odcb_predefinedSignatureLocationsDefinitions;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl div_defineSignatureLocationsDetailsContainer;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.Button button_defineSignatureLocations;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.Button button_deleteSignatureLocationsDefinition;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.Button button_defineNewSignatureLocations;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl div_addresses;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.Button button_displayToAddressSelection;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_addresseeTo;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.CheckBox checkbox_NotifyOnCompletion;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.CheckBox checkbox_SendSignedDocumentToRecipientsWhenSigningIsComplete;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_minimumSignaturesRequiredPerSignatory;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl div_customizeSignatureRequestEmailContainer;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.CheckBox checkbox_CustomizeSignatureRequestEmail;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl div_customizeSignatureRequestEmailContentsContainer;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_customizeSignatureRequestEmailSubject;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_customizeSignatureRequestEmailBody;

        protected global::System.Web.UI.WebControls.Label labelSignatureRequestEmailMessageBodyFooter;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl div_useMessageTemplateForRequestEmailContainer;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.CheckBox checkbox_UseMessageTemplateForRequestEmail;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl div_useMessageTemplateForRequestEmailContentsContainer;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX.OnDemandComboBox odcb_useMessageTemplateForRequestEmail;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl div_signaturesReceivedContainer;

        protected global::System.Web.UI.WebControls.Literal label_SignaturesReceived;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX.OnDemandComboBox odcb_users_multiSelect;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX.OnDemandComboBox odcb_users_singleSelect;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX.OnDemandComboBox odcb_addressbook_multiSelect;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX.OnDemandComboBox odcb_addressbook_singleSelect;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __actionbox_footertext;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ButtonGroup __actionbox_buttons;
    }
}
