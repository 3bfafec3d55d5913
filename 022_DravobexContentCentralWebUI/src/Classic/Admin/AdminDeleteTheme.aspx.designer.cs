namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    public partial class AdminDeleteTheme
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected wucAdminTop WucAdminTop1;
        protected global::System.Web.UI.WebControls.Label labelHeader;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.Label labelThemeName;
        protected global::System.Web.UI.WebControls.Panel panelError;
        protected global::System.Web.UI.WebControls.Label labelError;
        protected global::System.Web.UI.WebControls.Panel panelMainButtons;
        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibConfirm;
        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibCancel;
        protected global::System.Web.UI.WebControls.Panel panelBackButton;
        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibBack;
    }
}
