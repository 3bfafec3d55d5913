namespace Dravobex.ContentCentral.WebUI.Users
{
    public partial class AccountSecurity
    {
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidden_eventType;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidden_setupSecret;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidden_verifyCode;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl div_setupRequired;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl div_shieldIcon;

        protected global::System.Web.UI.WebControls.Literal literal_mfaStatus;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl div_enableMfa;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl div_mfaEnabled;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl div_setupSection;

        protected global::System.Web.UI.WebControls.Image img_qrCode;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl literal_manualKey;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_verifyCode;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl div_recoveryCodes;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl literal_recoveryCodes;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_currentTotp;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.Button button_confirmVerify;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_disableTotp;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.Button button_verifyForDisable;
    }
}
