namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    public partial class AdminDocTypeWorkflow
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::Dravobex.ContentCentral.WebUI.Classic.Admin.wucAdminTop WucAdminTop1;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.Label Label5;
        protected global::System.Web.UI.WebControls.Label labelCatalogName;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trCatalogDescription;
        protected global::System.Web.UI.WebControls.Label Label7;
        protected global::System.Web.UI.WebControls.Label labelCatalogDescription;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.Label uxDocType;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trDocTypeDescription;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::System.Web.UI.WebControls.Label uxDocTypeDescription;
        protected global::System.Web.UI.WebControls.Panel panelTools;
        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibBack;
    }
}
