namespace Dravobex.ContentCentral.WebUI.Pref
{
    public partial class PrefUserProfile
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl styleHead;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl body;
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::Dravobex.ContentCentral.WebUI.Pref.wucPrefTop WucPrefTop1;
        protected global::Infragistics.Web.UI.WebScriptManager WebScriptManager1;
        protected global::System.Web.UI.WebControls.MultiView mainView;
        protected global::System.Web.UI.WebControls.View viewUserDetails;
        protected global::System.Web.UI.WebControls.Label labelTitle;
        protected global::System.Web.UI.WebControls.Label labelInfo;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.TextBox textUser;
        protected global::System.Web.UI.WebControls.Label labelAdminGroup;
        protected global::System.Web.UI.WebControls.TextBox textFirst;
        protected global::System.Web.UI.WebControls.Label labelAdminDesc;
        protected global::System.Web.UI.WebControls.TextBox textLast;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::System.Web.UI.WebControls.TextBox textEmail;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow rowPassword;
        protected global::System.Web.UI.WebControls.Label Label5;
        protected global::System.Web.UI.WebControls.TextBox textPassword;
        protected global::System.Web.UI.WebControls.Label labelPasswordError;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow rowConfirm;
        protected global::System.Web.UI.WebControls.Label Label6;
        protected global::System.Web.UI.WebControls.TextBox textConfirm;
        protected global::System.Web.UI.WebControls.CompareValidator CompareValidatorPass;
        protected global::System.Web.UI.WebControls.Label labelConfirmPassword;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl separatorUserSubstitutionView;
        protected global::Dravobex.ContentCentral.WebUI.Controls.wucUserSubstitution ucUserSubstitutionView;
        protected global::System.Web.UI.WebControls.Panel panelVerifyPassword;
        protected global::System.Web.UI.WebControls.Label labelVerifyPasswordToApplyChanges;
        protected global::System.Web.UI.WebControls.TextBox textVerifyPassword;
        protected global::System.Web.UI.WebControls.Label labelVerifyPasswordError;
        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibApply;
        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibCancel;
        protected global::System.Web.UI.WebControls.Label labelError;
        protected global::System.Web.UI.WebControls.View viewAddUser;
        protected global::Dravobex.ContentCentral.WebUI.Controls.wucUserSubstitution ucUserSubstitutionEdit;
    }
}
