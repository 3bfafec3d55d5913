namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    public partial class AdminGroupDetails
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::Dravobex.ContentCentral.WebUI.Classic.Admin.wucAdminTop WucAdminTop1;

        protected global::Infragistics.Web.UI.WebScriptManager WebScriptManager1;

        protected global::System.Web.UI.WebControls.Label labelTitle;

        protected global::System.Web.UI.WebControls.Label label1;

        protected global::System.Web.UI.WebControls.Label labelAdminGroup;

        protected global::System.Web.UI.WebControls.TextBox textGroupName;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidatorGroupName;

        protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidatorGroupName;

        protected global::System.Web.UI.WebControls.Label label2;

        protected global::System.Web.UI.WebControls.Label labelAdminDesc;

        protected global::System.Web.UI.WebControls.TextBox textDescription;

        protected global::Infragistics.Web.UI.NavigationControls.WebExplorerBar panelPermissions;

        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibApply;

        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibCancel;

        protected global::System.Web.UI.WebControls.Label labelError;
    }
}
