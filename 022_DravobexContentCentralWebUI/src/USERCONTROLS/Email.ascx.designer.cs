namespace Dravobex.ContentCentral.WebUI.USERCONTROLS
{
    public partial class Email
    {
        protected System.Web.UI.HtmlControls.HtmlInputHidden actionbox_title;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidden_zipAttachmentsIsForced;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidden_passwordProtectZipIsForced;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidden_requestIsForAddressBookOdcb;
        protected Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX.OnDemandComboBox odcb_addressbook;
        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_documentsNoPermissionError;
        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_documentsMissingError;
        protected Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX.OnDemandComboBox odcb_messageTemplates;
        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_addresseeFrom;
        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.Button button_displayToAddressSelection;
        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_addresseeTo;
        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.Button button_displayCcAddressSelection;
        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_addresseeCc;
        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_subject;
        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_message;
        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_attachmentFileNames;
        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.CheckBox check_zipAttachments;
        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_zipFileName;
        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.CheckBox check_passwordProtectZip;
        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_zipFilePassword;
        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_zipFilePasswordConfirm;
        protected System.Web.UI.HtmlControls.HtmlGenericControl __actionbox_footertext;
        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ButtonGroup __actionbox_buttons;
    }
}
