namespace Dravobex.ContentCentral.WebUI.Actions
{
    public partial class DeleteDocument
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl body;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divDeleteHeader;
        protected global::System.Web.UI.WebControls.Localize Localize1;
        protected global::Infragistics.WebUI.WebDataInput.WebImageButton igwibDeleteHelp;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl spanDocList;
        protected global::System.Web.UI.WebControls.Panel panelNote;
        protected global::System.Web.UI.WebControls.Label lblNote;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divError;
        protected global::System.Web.UI.WebControls.Label lblError;
        protected global::Infragistics.WebUI.WebDataInput.WebImageButton btnDelete;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl buttonSeparator;
        protected global::Infragistics.WebUI.WebDataInput.WebImageButton btnClose;
    }
}
