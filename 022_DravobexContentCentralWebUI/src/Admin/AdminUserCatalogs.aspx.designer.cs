namespace Dravobex.ContentCentral.WebUI.Admin
{
    public partial class AdminUserCatalogs
    {
        protected wucAdminTop WucAdminTop1;
        protected global::System.Web.UI.WebControls.Label Label7;
        protected global::System.Web.UI.WebControls.Label labelUserHeader;
        protected global::System.Web.UI.WebControls.Label labelUserName;
        protected global::Dravobex.ContentCentral.WebUI.Controls.GridViewWithPageInfo gvCatalogs;
        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibAddCatalog;
        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibBack;
    }
}
