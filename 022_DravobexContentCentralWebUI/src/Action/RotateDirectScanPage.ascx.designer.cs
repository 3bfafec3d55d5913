namespace Dravobex.ContentCentral.WebUI.Action
{
    public partial class RotateDirectScanPage
    {
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden actionbox_title;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl div_confirmation;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl span_confirmationMessage;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __actionbox_footertext;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ButtonGroup __actionbox_buttons;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl initialScriptContent;
    }
}
