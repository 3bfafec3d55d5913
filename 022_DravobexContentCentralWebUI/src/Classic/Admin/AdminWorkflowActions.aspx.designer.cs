namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    public partial class AdminWorkflowActions
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::Dravobex.ContentCentral.WebUI.Classic.Admin.wucAdminTop WucAdminTop1;
        protected global::Dravobex.ContentCentral.WebUI.Classic.Admin.wucWorkflowActions wucWorkflowActions1;
    }
}
