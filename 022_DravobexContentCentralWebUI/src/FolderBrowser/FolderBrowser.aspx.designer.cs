namespace Dravobex.ContentCentral.WebUI.FolderBrowser
{
    public partial class FolderBrowser
    {
        protected global::System.Web.UI.ScriptManagerProxy ScriptManagerProxy1;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden folderbrowser_upload_constants_ErrorMessageTitle;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden folderbrowser_upload_constants_UploadFailedMessage;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden folderbrowser_upload_constants_CloseButtonText;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden folderbrowser_hidden_initializeDragAndDrop;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl div_dragAndDropSettingsJavaScript;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ContentAddButton contentaddbutton;
    }
}
