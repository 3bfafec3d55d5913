namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
  public partial class AdminDeleteCatalog
  {
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    protected wucAdminTop WucAdminTop1;
    protected global::System.Web.UI.WebControls.Label labelHeader;
    protected global::System.Web.UI.WebControls.Label Label2;
    protected global::System.Web.UI.WebControls.Label labelCatalogName;
    protected global::System.Web.UI.HtmlControls.HtmlTableRow trCatalogDescription;
    protected global::System.Web.UI.WebControls.Label Label7;
    protected global::System.Web.UI.WebControls.Label labelCatalogDescription;
    protected global::System.Web.UI.WebControls.Panel panelWarningPacketTemplates;
    protected global::System.Web.UI.WebControls.Label labelWarningPacketTemplates;
    protected global::System.Web.UI.WebControls.Panel panelError;
    protected global::System.Web.UI.WebControls.Label labelError;
    protected global::System.Web.UI.WebControls.Panel panelMainButtons;
    protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibConfirm;
    protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibCancel;
    protected global::System.Web.UI.WebControls.Panel panelBackButton;
    protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibBack;
  }
}
