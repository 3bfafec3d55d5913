namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    public partial class AdminDeleteCustomMenuItem
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected wucAdminTop WucAdminTop1;

        protected global::System.Web.UI.WebControls.Label labelHeader;

        protected global::System.Web.UI.WebControls.Label Label3;

        protected global::System.Web.UI.WebControls.Label uxTitle;

        protected global::System.Web.UI.WebControls.Panel panelError;

        protected global::System.Web.UI.WebControls.Label labelError;

        protected global::System.Web.UI.WebControls.Panel panelMainButtons;

        protected global::Infragistics.WebUI.WebDataInput.WebImageButton uxConfirm;

        protected global::Infragistics.WebUI.WebDataInput.WebImageButton uxCancel;

        protected global::System.Web.UI.WebControls.Panel panelBackButton;

        protected global::Infragistics.WebUI.WebDataInput.WebImageButton uxBack;
    }
}
