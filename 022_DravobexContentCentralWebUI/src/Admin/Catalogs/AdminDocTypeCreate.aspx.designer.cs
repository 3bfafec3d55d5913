namespace Dravobex.ContentCentral.WebUI.Admin.Catalogs
{
    public partial class AdminDocTypeCreate
    {
        protected wucAdminTop WucAdminTop1;

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::System.Web.UI.WebControls.Label Label2;

        protected global::System.Web.UI.WebControls.Label labelCatalogName;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trCatalogDescription;

        protected global::System.Web.UI.WebControls.Label Label7;

        protected global::System.Web.UI.WebControls.Label labelCatalogDescription;

        protected global::System.Web.UI.WebControls.Label Label3;

        protected global::System.Web.UI.WebControls.TextBox uxName;

        protected global::System.Web.UI.WebControls.Label Label5;

        protected global::System.Web.UI.WebControls.TextBox uxDescription;

        protected global::System.Web.UI.WebControls.Panel panelImport;

        protected global::System.Web.UI.WebControls.CheckBox cbImportDocType;

        protected global::System.Web.UI.WebControls.DropDownList dlCatalogs;

        protected global::System.Web.UI.WebControls.DropDownList dlDocTypes;

        protected global::System.Web.UI.WebControls.Panel panelError;

        protected global::System.Web.UI.WebControls.Label labelError;

        protected global::System.Web.UI.WebControls.Panel panelMainButtons;

        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibApply;

        protected global::Infragistics.WebUI.WebDataInput.WebImageButton WebImageButton1;

        protected global::System.Web.UI.WebControls.Panel panelBackButton;

        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibBack;
    }
}
