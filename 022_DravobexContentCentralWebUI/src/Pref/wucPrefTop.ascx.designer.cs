namespace Dravobex.ContentCentral.WebUI.Pref
{
    public partial class wucPrefTop
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divBreadCrumb;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divCCVersion;
    }
}
