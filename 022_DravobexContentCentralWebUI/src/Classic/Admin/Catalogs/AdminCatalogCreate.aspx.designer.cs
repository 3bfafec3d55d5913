namespace Dravobex.ContentCentral.WebUI.Classic.Admin.Catalogs
{
    public partial class AdminCatalogCreate
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Dravobex.ContentCentral.WebUI.Classic.Admin.wucAdminTop WucAdminTop1;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.WebControls.TextBox uxName;
        protected global::System.Web.UI.WebControls.Label Label5;
        protected global::System.Web.UI.WebControls.TextBox uxDescription;
        protected global::System.Web.UI.WebControls.Panel panelImport;
        protected global::System.Web.UI.WebControls.CheckBox cbImportCatalog;
        protected global::System.Web.UI.WebControls.DropDownList dlCatalogs;
        protected global::System.Web.UI.WebControls.Panel panelError;
        protected global::System.Web.UI.WebControls.Label labelError;
        protected global::System.Web.UI.WebControls.Panel panelMainButtons;
        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibApply;
        protected global::Infragistics.WebUI.WebDataInput.WebImageButton WebImageButton1;
        protected global::System.Web.UI.WebControls.Panel panelBackButton;
        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibBack;
    }
}
