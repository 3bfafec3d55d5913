namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
  public partial class AdminDeleteDocTypeField
  {
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    protected wucAdminTop WucAdminTop1;
    protected global::System.Web.UI.WebControls.Label Label4;
    protected global::System.Web.UI.WebControls.Label Label6;
    protected global::System.Web.UI.WebControls.Label labelCatalogName;
    protected global::System.Web.UI.WebControls.Label Label2;
    protected global::System.Web.UI.WebControls.Label labelDocType;
    protected global::System.Web.UI.WebControls.Label Label1;
    protected global::System.Web.UI.WebControls.Label labelFieldName;
    protected global::System.Web.UI.WebControls.Label Label8;
    protected global::System.Web.UI.WebControls.Label labelFieldType;
    protected global::System.Web.UI.WebControls.Label Label10;
    protected global::System.Web.UI.WebControls.Label labelTemplateField;
    protected global::System.Web.UI.WebControls.Panel panelError;
    protected global::System.Web.UI.WebControls.Label labelError;
    protected global::System.Web.UI.WebControls.Panel panelMainButtons;
    protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibConfirm;
    protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibCancel;
    protected global::System.Web.UI.WebControls.Panel panelBackButton;
    protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibBack;
  }
}
