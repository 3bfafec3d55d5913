namespace Dravobex.ContentCentral.WebUI.Admin.Catalogs
{
  public partial class AdminDocTypeFieldExternalLookupDetails
  {
    protected wucAdminTop WucAdminTop1;
    protected System.Web.UI.HtmlControls.HtmlGenericControl contentContainer;
    protected System.Web.UI.WebControls.Label Label1;
    protected System.Web.UI.WebControls.Label Label5;
    protected System.Web.UI.WebControls.Label uxCatalogName;
    protected System.Web.UI.HtmlControls.HtmlTableRow trCatalogDescription;
    protected System.Web.UI.WebControls.Label Label11;
    protected System.Web.UI.WebControls.Label uxCatalogDescription;
    protected System.Web.UI.WebControls.Label Label10;
    protected System.Web.UI.WebControls.Label uxDocType;
    protected System.Web.UI.HtmlControls.HtmlTableRow trDocTypeDescription;
    protected System.Web.UI.WebControls.Label Label7;
    protected System.Web.UI.WebControls.Label uxDocTypeDescription;
    protected System.Web.UI.WebControls.Panel panelNoObject;
    protected System.Web.UI.WebControls.Label labelNoObject;
    protected System.Web.UI.WebControls.Panel panelContent;
    protected System.Web.UI.WebControls.CheckBox uxEnabled;
    protected System.Web.UI.WebControls.Label Label4;
    protected System.Web.UI.WebControls.DropDownList uxLookupDataSourceTypeList;
    protected System.Web.UI.HtmlControls.HtmlGenericControl divOdbcExternalDataSourceWrapper;
    protected System.Web.UI.WebControls.Label Label2;
    protected System.Web.UI.WebControls.Label Label3;
    protected System.Web.UI.WebControls.DropDownList uxExternalDataSourceList;
    protected System.Web.UI.HtmlControls.HtmlTableRow trTable;
    protected System.Web.UI.WebControls.Label Label6;
    protected System.Web.UI.WebControls.DropDownList uxExternalTableList;
    protected System.Web.UI.HtmlControls.HtmlGenericControl divIntegrationDataSourceWrapper;
    protected System.Web.UI.WebControls.Label Label9;
    protected System.Web.UI.WebControls.Label labelIntegration;
    protected wucIntegrationApplicationsList integrationApplicationsList;
    protected Dravobex.ContentCentral.BusinessObjects.Integration.Workday.UI.FieldDetailsIntegrationWorkday integrationWorkdayFieldDetails;
    protected wucFieldDetailsIntegrationQuickBooksDesktop integrationQuickBooksDesktopFieldDetails;
    protected wucFieldDetailsIntegrationSage50 integrationSage50FieldDetails;
    protected wucFieldDetailsIntegrationSage50Canada integrationSage50CanadaFieldDetails;
    protected wucFieldDetailsIntegrationQuickBooksOnline integrationQuickBooksOnlineFieldDetails;
    protected wucFieldDetailsIntegrationEpicor integrationEpicorFieldDetails;
    protected System.Web.UI.HtmlControls.HtmlGenericControl divSelectItems;
    protected System.Web.UI.WebControls.Label Label12;
    protected System.Web.UI.WebControls.Panel panelSelectItems;
    protected System.Web.UI.HtmlControls.HtmlGenericControl divLookupItems;
    protected System.Web.UI.WebControls.Label Label8;
    protected System.Web.UI.WebControls.Panel panelLookupItems;
    protected System.Web.UI.WebControls.CheckBox uxOverwriteFieldDataInsideUI;
    protected System.Web.UI.WebControls.CheckBox uxOverwriteFieldDataOutsideUI;
    protected System.Web.UI.WebControls.CheckBox uxWorkflowOnly;
    protected System.Web.UI.HtmlControls.HtmlGenericControl divErrorMessage;
    protected System.Web.UI.HtmlControls.HtmlGenericControl spanErrorMessage;
    protected System.Web.UI.WebControls.Label lblDataSourceError;
    protected System.Web.UI.WebControls.Panel panelMainButtons;
    protected Infragistics.WebUI.WebDataInput.WebImageButton uxApply;
    protected Infragistics.WebUI.WebDataInput.WebImageButton uxCancel;
    protected System.Web.UI.WebControls.Panel panelBackButton;
    protected Infragistics.WebUI.WebDataInput.WebImageButton ibBack;
  }
}
