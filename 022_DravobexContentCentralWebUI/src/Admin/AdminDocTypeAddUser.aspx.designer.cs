namespace Dravobex.ContentCentral.WebUI.Admin
{
    public partial class AdminDocTypeAddUser
    {
        protected wucAdminTop WucAdminTop1;

        protected global::System.Web.UI.WebControls.Label label1;

        protected global::System.Web.UI.WebControls.Label labelUsers;

        protected global::Dravobex.ContentCentral.WebUI.Controls.GridViewWithPageInfo gvUsers;

        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibApply;

        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibCancel;
    }
}
