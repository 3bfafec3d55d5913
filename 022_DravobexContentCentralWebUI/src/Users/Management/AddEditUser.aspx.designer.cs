namespace Dravobex.ContentCentral.WebUI.Users.Management
{
    public partial class AddEditUser
    {
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidden_alwaysShowConfirmPasswordSection;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl div_informationMessage;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_userName;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_firstName;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_lastName;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_email;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl div_passwordContainer;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_password;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl div_passwordComplexityDescription;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_passwordConfirm;

        protected global::Dravobex.ContentCentral.WebUI.Users.Management.UserSubstitution control_userSubstitution;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl div_pinContainer;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_pinOld;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_pinNew;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl div_verifyPasswordContainer;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_passwordVerify;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.Button button_submit;
    }
}
