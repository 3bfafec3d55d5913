namespace Dravobex.ContentCentral.WebUI.FolderBrowser
{
    public partial class Paste
    {
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden actionbox_title;
        protected global::System.Web.UI.WebControls.Literal Literal1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl div_errorFileList;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __actionbox_footertext;
        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ButtonGroup __actionbox_buttons;
        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.Button button_close;
    }
}
