namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    public partial class AdminDocTypes
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::Dravobex.ContentCentral.WebUI.Classic.Admin.wucAdminTop WucAdminTop1;

        protected global::System.Web.UI.ScriptManager scriptManager1;

        protected global::System.Web.UI.WebControls.Label labelCatalog;

        protected global::Infragistics.Web.UI.ListControls.WebDropDown wddCatalogs1;

        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibCreateCatalog;

        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibRenameCatalog;

        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibDeleteCatalog;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trDocTypes;

        protected global::System.Web.UI.WebControls.Label labelDocType;

        protected global::Infragistics.Web.UI.ListControls.WebDropDown wddDocTypes1;

        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibCreateDocType;

        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibRenameDocType;

        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibSetDefaultDocType;

        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibDeleteDocType;

        protected global::System.Web.UI.WebControls.Panel panelTools;

        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibBack;
    }
}
