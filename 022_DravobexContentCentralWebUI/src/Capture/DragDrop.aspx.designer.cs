namespace Dravobex.ContentCentral.WebUI.Capture
{
    public partial class DragDrop
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl body;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Infragistics.WebUI.WebDataInput.WebImageButton igwibDragDropHelp;

        protected global::System.Web.UI.WebControls.Label labelDocType;

        protected global::System.Web.UI.WebControls.DropDownList dlDocType;

        protected global::System.Web.UI.WebControls.PlaceHolder phDragDropUploadContainer;

        protected global::Infragistics.WebUI.WebDataInput.WebImageButton igwibUpload;

        protected global::Infragistics.WebUI.WebDataInput.WebImageButton igwibCancelUpload;

        protected global::Infragistics.WebUI.WebDataInput.WebImageButton igwibAdd;

        protected global::System.Web.UI.WebControls.PlaceHolder phDragDropUploadApplet;

        protected global::Infragistics.WebUI.WebDataInput.WebImageButton btnClose;
    }
}
