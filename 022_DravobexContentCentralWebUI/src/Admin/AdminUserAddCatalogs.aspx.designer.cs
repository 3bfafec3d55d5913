namespace Dravobex.ContentCentral.WebUI.Admin
{
    public partial class AdminUserAddCatalogs
    {
        protected wucAdminTop WucAdminTop1;
        protected System.Web.UI.WebControls.Label labelTitle;
        protected System.Web.UI.WebControls.Label labelCatalogs;
        protected Dravobex.ContentCentral.WebUI.Controls.GridViewWithPageInfo gvCatalogs;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibApply;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibCancel;
    }
}
