namespace Dravobex.ContentCentral.WebUI.Admin
{
    public partial class AdminDocTypeMembership
    {
        protected wucAdminTop WucAdminTop1;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.Label labelCatalogName;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trCatalogDescription;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.Label labelCatalogDescription;
        protected global::System.Web.UI.WebControls.Label Label5;
        protected global::System.Web.UI.WebControls.Label labelDocType;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trDocTypeDescription;
        protected global::System.Web.UI.WebControls.Label Label6;
        protected global::System.Web.UI.WebControls.Label labelDocTypeDescription;
        protected global::System.Web.UI.WebControls.Label Label8;
        protected global::Dravobex.ContentCentral.WebUI.Controls.DataGridWithPageInfo dgGroups;
        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibAddGroup;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::Dravobex.ContentCentral.WebUI.Controls.DataGridWithPageInfo dgUsers;
        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibAddUser;
        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibBack;
    }
}
