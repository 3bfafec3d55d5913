namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    public partial class AdminWorkflowRuleDetails
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Dravobex.ContentCentral.WebUI.Classic.Admin.wucAdminTop WucAdminTop1;
        protected global::Dravobex.ContentCentral.WebUI.Classic.Admin.wucWorkflowRuleDetails wucWorkflowRuleDetails1;
    }
}
