namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    public partial class AdminGroupAddUsers
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::Dravobex.ContentCentral.WebUI.Classic.Admin.wucAdminTop WucAdminTop1;

        protected global::System.Web.UI.WebControls.Label labelHeader;

        protected global::System.Web.UI.WebControls.Panel panelUsers;

        protected global::System.Web.UI.WebControls.Label labelUsers;

        protected global::Dravobex.ContentCentral.WebUI.Controls.GridViewWithPageInfo gvUsers;

        protected global::System.Web.UI.WebControls.Panel panelError;

        protected global::System.Web.UI.WebControls.Label labelError;

        protected global::System.Web.UI.WebControls.Panel panelMainButtons;

        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibApply;

        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibCancel;

        protected global::System.Web.UI.WebControls.Panel panelBackButton;

        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibBack;
    }
}
