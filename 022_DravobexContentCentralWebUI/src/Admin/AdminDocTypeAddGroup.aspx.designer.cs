namespace Dravobex.ContentCentral.WebUI.Admin
{
    public partial class AdminDocTypeAddGroup
    {
        protected wucAdminTop WucAdminTop1;

        protected global::System.Web.UI.WebControls.Label Label2;

        protected global::System.Web.UI.WebControls.Label labelGroups;

        protected global::Dravobex.ContentCentral.WebUI.Controls.GridViewWithPageInfo gvGroups;

        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibApply;

        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibCancel;
    }
}
