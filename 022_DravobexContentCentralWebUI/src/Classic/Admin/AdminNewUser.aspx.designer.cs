namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    public partial class AdminNewUser
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::Dravobex.ContentCentral.WebUI.Classic.Admin.wucAdminTop WucAdminTop1;
        protected global::Infragistics.Web.UI.WebScriptManager WebScriptManager1;
        protected global::System.Web.UI.WebControls.Label Label7;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.TextBox textUser;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidatorUserName;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidatorUserName;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.TextBox textFirst;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.WebControls.TextBox textLast;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::System.Web.UI.WebControls.TextBox textEmail;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidatorEmail;
        protected global::System.Web.UI.WebControls.Label Label5;
        protected global::System.Web.UI.WebControls.TextBox textPassword;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidatorPass;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidatorPass;
        protected global::System.Web.UI.WebControls.Label Label6;
        protected global::System.Web.UI.WebControls.TextBox textConfirm;
        protected global::System.Web.UI.WebControls.CompareValidator CompareValidatorPass;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidatorConfirm;
        protected global::System.Web.UI.WebControls.CheckBox checkAllowUserUpdateProfile;
        protected global::System.Web.UI.WebControls.CheckBox checkAllowUserChangePassword;
        protected global::System.Web.UI.WebControls.Label labelThemes;
        protected global::System.Web.UI.WebControls.DropDownList listThemes;
        protected global::Infragistics.Web.UI.NavigationControls.WebExplorerBar panelPermissions;
        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibApply;
        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibCancel;
        protected global::System.Web.UI.WebControls.Label labelError;
    }
}
