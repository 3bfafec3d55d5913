namespace Dravobex.ContentCentral.WebUI
{
    public partial class LoginWithSsoIdp
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.Core md_core;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ContentContainer md_contentcontainer;
    }
}
