namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    public partial class AdminSetDefaultDocType
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Dravobex.ContentCentral.WebUI.Classic.Admin.wucAdminTop WucAdminTop1;
        protected global::System.Web.UI.WebControls.Label labelHeader;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.Label labelCatalogName;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trCatalogDescription;
        protected global::System.Web.UI.WebControls.Label Label7;
        protected global::System.Web.UI.WebControls.Label labelCatalogDescription;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.WebControls.Label labelDocType;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trDocTypeDescription;
        protected global::System.Web.UI.WebControls.Label Label5;
        protected global::System.Web.UI.WebControls.Label labelDocTypeDescription;
        protected global::System.Web.UI.WebControls.Panel panelError;
        protected global::System.Web.UI.WebControls.Label labelError;
        protected global::System.Web.UI.WebControls.Panel panelMainButtons;
        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibConfirm;
        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibCancel;
        protected global::System.Web.UI.WebControls.Panel panelBackButton;
        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibBack;
    }
}
