namespace Dravobex.ContentCentral.WebUI.Dashboard.Widgets
{
    public partial class SearchWidget
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl catalogName;
    }
}
