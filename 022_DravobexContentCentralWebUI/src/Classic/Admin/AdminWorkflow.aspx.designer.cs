namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    public partial class AdminWorkflow
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::Dravobex.ContentCentral.WebUI.Classic.Admin.wucAdminTop WucAdminTop1;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.Panel panelTools;
        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibBack;
    }
}
