namespace Dravobex.ContentCentral.WebUI.Admin.Catalogs
{
  public partial class AdminDocTypeRename
  {
    protected wucAdminTop WucAdminTop1;
    protected System.Web.UI.WebControls.Label Label1;
    protected System.Web.UI.WebControls.Label Label2;
    protected System.Web.UI.WebControls.Label labelCatalogName;
    protected System.Web.UI.HtmlControls.HtmlTableRow trCatalogDescription;
    protected System.Web.UI.WebControls.Label Label7;
    protected System.Web.UI.WebControls.Label labelCatalogDescription;
    protected System.Web.UI.WebControls.Label Label4;
    protected System.Web.UI.WebControls.Label labelDocType;
    protected System.Web.UI.HtmlControls.HtmlTableRow trDocTypeDescription;
    protected System.Web.UI.WebControls.Label Label6;
    protected System.Web.UI.WebControls.Label labelDocTypeDescription;
    protected System.Web.UI.HtmlControls.HtmlTable tableNameDesc;
    protected System.Web.UI.WebControls.Label Label3;
    protected System.Web.UI.WebControls.TextBox uxName;
    protected System.Web.UI.WebControls.Label Label5;
    protected System.Web.UI.WebControls.TextBox uxDescription;
    protected System.Web.UI.WebControls.Panel panelError;
    protected System.Web.UI.WebControls.Label labelError;
    protected System.Web.UI.WebControls.Panel panelMainButtons;
    protected Infragistics.WebUI.WebDataInput.WebImageButton ibApply;
    protected Infragistics.WebUI.WebDataInput.WebImageButton ibCancel;
    protected System.Web.UI.WebControls.Panel panelBackButton;
    protected Infragistics.WebUI.WebDataInput.WebImageButton ibBack;
  }
}
