namespace Dravobex.ContentCentral.WebUI.Admin
{

    public partial class AdminUserPermissions
    {
        protected global::Dravobex.ContentCentral.WebUI.Admin.wucAdminTop WucAdminTop1;

        protected global::System.Web.UI.ScriptManager scriptManager1;

        protected global::System.Web.UI.WebControls.Label Label7;

        protected global::System.Web.UI.WebControls.Label Label3;

        protected global::System.Web.UI.WebControls.Label labelUsername;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trFirstName;

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::System.Web.UI.WebControls.Label labelFirstName;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trLastName;

        protected global::System.Web.UI.WebControls.Label Label8;

        protected global::System.Web.UI.WebControls.Label labelLastName;

        protected global::System.Web.UI.WebControls.Panel panelPermissions;

        protected global::System.Web.UI.WebControls.Label labelCatalog;

        protected global::Infragistics.Web.UI.ListControls.WebDropDown wddCatalogs1;

        protected global::Dravobex.ContentCentral.WebUI.Controls.GridViewWithPageInfo gvPermissions;

        protected global::System.Web.UI.WebControls.Panel panelError;

        protected global::System.Web.UI.WebControls.Label labelError;

        protected global::System.Web.UI.WebControls.Panel panelMainButtons;

        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibApply;

        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibCancel;

        protected global::System.Web.UI.WebControls.Panel panelBackButton;

        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibBack;
    }
}
