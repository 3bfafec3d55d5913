namespace Dravobex.ContentCentral.WebUI.Admin.Catalogs
{
    public partial class AdminDocTypeCaptureForms
    {
        protected wucAdminTop WucAdminTop1;

        protected global::System.Web.UI.WebControls.Label Label4;

        protected global::System.Web.UI.WebControls.Label Label5;

        protected global::System.Web.UI.WebControls.Label uxCatalogName;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trCatalogDescription;

        protected global::System.Web.UI.WebControls.Label Label7;

        protected global::System.Web.UI.WebControls.Label uxCatalogDescription;

        protected global::System.Web.UI.WebControls.Label Label2;

        protected global::System.Web.UI.WebControls.Label uxDocType;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trDocTypeDescription;

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::System.Web.UI.WebControls.Label uxDocTypeDescription;

        protected global::Dravobex.ContentCentral.WebUI.Controls.GridViewWithPageInfo uxCaptureFormsGrid;

        protected global::Infragistics.WebUI.WebDataInput.WebImageButton uxAddCaptureForm;

        protected global::System.Web.UI.WebControls.LinkButton lbCreateDynamic;

        protected global::Infragistics.WebUI.WebDataInput.WebImageButton uxBack;
    }
}
