namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    public partial class AdminWorkflowTriggers
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::Dravobex.ContentCentral.WebUI.Classic.Admin.wucAdminTop WucAdminTop1;
        protected global::Dravobex.ContentCentral.WebUI.Classic.Admin.wucWorkflowTriggers wucWorkflowTriggers1;
    }
}
