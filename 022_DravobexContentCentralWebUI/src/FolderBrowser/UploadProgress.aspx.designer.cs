namespace Dravobex.ContentCentral.WebUI.FolderBrowser
{
    public partial class UploadProgress
    {
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden actionbox_title;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidden_folderBrowserDragAndDropObjectName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidden_folderBrowserDragAndDropProgressElementName;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __actionbox_footertext;
        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ButtonGroup __actionbox_buttons;
        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.Button button_cancelUpload;
    }
}
