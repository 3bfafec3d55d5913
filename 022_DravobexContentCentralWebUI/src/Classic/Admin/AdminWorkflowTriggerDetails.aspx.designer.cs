namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    public partial class AdminWorkflowTriggerDetails
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Infragistics.Web.UI.WebScriptManager WebScriptManager1;
        protected global::Dravobex.ContentCentral.WebUI.Classic.Admin.wucAdminTop WucAdminTop1;
        protected global::Dravobex.ContentCentral.WebUI.Classic.Admin.wucWorkflowTriggerDetails wucWorkflowTriggerDetails1;
    }
}
