namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
  public partial class AdminDeleteDocTypeFieldRecognitionZone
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
    protected global::System.Web.UI.HtmlControls.HtmlTableRow trLabelCondition;
    protected global::System.Web.UI.WebControls.Label Label8;
    protected global::System.Web.UI.WebControls.Label labelCondition;
    protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibConfirm;
    protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibCancel;
  }
}
