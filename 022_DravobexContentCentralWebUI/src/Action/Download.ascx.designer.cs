namespace Dravobex.ContentCentral.WebUI.Action
{
    public partial class Download
    {
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden actionbox_title;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl div_errorMessage;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl div_errorFileList;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __actionbox_footertext;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ButtonGroup __actionbox_buttons;
    }
}
