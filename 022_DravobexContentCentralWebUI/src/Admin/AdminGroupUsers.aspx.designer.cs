namespace Dravobex.ContentCentral.WebUI.Admin
{
    public partial class AdminGroupUsers
    {
        protected global::Dravobex.ContentCentral.WebUI.Admin.wucAdminTop WucAdminTop1;

        protected global::System.Web.UI.WebControls.Label Label7;

        protected global::System.Web.UI.WebControls.Label labelGroupNameHeader;

        protected global::System.Web.UI.WebControls.Label labelGroupName;

        protected global::System.Web.UI.WebControls.Label labelGroupDescriptionHeader;

        protected global::System.Web.UI.WebControls.Label labelGroupDescription;

        protected global::Dravobex.ContentCentral.WebUI.Controls.GridViewWithPageInfo gvUsers;

        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibAddUser;

        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibBack;
    }
}
