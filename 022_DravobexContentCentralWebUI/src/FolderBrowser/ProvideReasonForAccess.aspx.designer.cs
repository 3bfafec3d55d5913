namespace Dravobex.ContentCentral.WebUI.FolderBrowser
{
    public partial class ProvideReasonForAccess
    {
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden __passThruFormData;
        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_reason;
        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.Button Button2;
    }
}
