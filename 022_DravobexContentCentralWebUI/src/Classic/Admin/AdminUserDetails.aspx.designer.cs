namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
  public partial class AdminUserDetails
  {
    protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
    protected global::Dravobex.ContentCentral.WebUI.Classic.Admin.wucAdminTop WucAdminTop1;
    protected global::Infragistics.Web.UI.WebScriptManager WebScriptManager1;
    protected global::System.Web.UI.WebControls.MultiView mainView;
    protected global::System.Web.UI.WebControls.View viewUserDetails;
    protected global::System.Web.UI.WebControls.Label labelTitle;
    protected global::System.Web.UI.WebControls.Label Label1;
    protected global::System.Web.UI.WebControls.TextBox textUser;
    protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidatorUserName;
    protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidatorUserName;
    protected global::System.Web.UI.WebControls.Label labelAdminGroup;
    protected global::System.Web.UI.WebControls.TextBox textFirst;
    protected global::System.Web.UI.WebControls.Label labelAdminDesc;
    protected global::System.Web.UI.WebControls.TextBox textLast;
    protected global::System.Web.UI.WebControls.Label Label4;
    protected global::System.Web.UI.WebControls.TextBox textEmail;
    protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidatorEmail;
    protected global::System.Web.UI.HtmlControls.HtmlTableRow rowPassword;
    protected global::System.Web.UI.WebControls.Label Label5;
    protected global::System.Web.UI.WebControls.TextBox textPassword;
    protected global::System.Web.UI.WebControls.Label labelPasswordError;
    protected global::System.Web.UI.HtmlControls.HtmlTableRow rowConfirm;
    protected global::System.Web.UI.WebControls.Label Label6;
    protected global::System.Web.UI.WebControls.TextBox textConfirm;
    protected global::System.Web.UI.WebControls.CompareValidator CompareValidatorPass;
    protected global::System.Web.UI.WebControls.Label labelConfirmPassword;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl labelActiveDirectoryUser;
    protected global::System.Web.UI.WebControls.CheckBox checkGuestUser;
    protected global::System.Web.UI.WebControls.CheckBox checkDisabled;
    protected global::System.Web.UI.WebControls.CheckBox checkClearPIN;
    protected global::System.Web.UI.WebControls.Panel panelAllowUpdate;
    protected global::System.Web.UI.WebControls.CheckBox checkAllowUserUpdateProfile;
    protected global::System.Web.UI.WebControls.CheckBox checkAllowUserChangePassword;
    protected global::System.Web.UI.WebControls.Panel panelApprovalQueueOptions;
    protected global::System.Web.UI.WebControls.CheckBox checkDisableAPSelect;
    protected global::System.Web.UI.WebControls.Panel panelDisableAPSelect;
    protected global::System.Web.UI.WebControls.Label Label2;
    protected global::System.Web.UI.WebControls.DropDownList listSortColumn;
    protected global::Dravobex.ContentCentral.WebUI.Controls.wucUserSubstitution ucUserSubstitutionView;
    protected global::System.Web.UI.WebControls.Label labelThemes;
    protected global::System.Web.UI.WebControls.DropDownList listThemes;
    protected global::System.Web.UI.WebControls.Panel panelAdminPermissions;
    protected global::Infragistics.Web.UI.NavigationControls.WebExplorerBar panelPermissions;
    protected global::System.Web.UI.WebControls.Panel panelVerifyPassword;
    protected global::System.Web.UI.WebControls.TextBox textVerifyPassword;
    protected global::System.Web.UI.WebControls.Label labelVerifyPasswordError;
    protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibApply;
    protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibCancel;
    protected global::System.Web.UI.WebControls.Label labelError;
    protected global::System.Web.UI.WebControls.View viewAddUser;
    protected global::Dravobex.ContentCentral.WebUI.Controls.wucUserSubstitution ucUserSubstitutionEdit;
  }
}
