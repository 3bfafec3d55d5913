namespace Dravobex.ContentCentral.WebUI.Home
{
    public partial class Home
    {
        protected global::System.Web.UI.WebControls.Localize locNoFrames;
    }
}
