namespace Dravobex.ContentCentral.WebUI.Admin.Catalogs
{
	public partial class AdminDocTypeFieldExternalLookups
	{
		protected global::Infragistics.Web.UI.WebScriptManager WebScriptManager1;
		protected wucAdminTop WucAdminTop1;
		protected global::System.Web.UI.HtmlControls.HtmlGenericControl contentContainer;
		protected global::System.Web.UI.WebControls.Label Label1;
		protected global::System.Web.UI.WebControls.Label Label5;
		protected global::System.Web.UI.WebControls.Label uxCatalogName;
		protected global::System.Web.UI.HtmlControls.HtmlTableRow trCatalogDescription;
		protected global::System.Web.UI.WebControls.Label Label7;
		protected global::System.Web.UI.WebControls.Label uxCatalogDescription;
		protected global::System.Web.UI.WebControls.Label Label2;
		protected global::System.Web.UI.WebControls.Label uxDocType;
		protected global::System.Web.UI.HtmlControls.HtmlTableRow trDocTypeDescription;
		protected global::System.Web.UI.WebControls.Label Label4;
		protected global::System.Web.UI.WebControls.Label uxDocTypeDescription;
		protected global::System.Web.UI.WebControls.Panel panelLookups;
		protected global::System.Web.UI.WebControls.Label Label8;
		protected global::Dravobex.ContentCentral.WebUI.Controls.GridViewWithPageInfo uxLookupFields;
		protected global::Infragistics.WebUI.WebDataInput.WebImageButton uxAddLookup;
		protected global::System.Web.UI.HtmlControls.HtmlGenericControl uxMaxResultsDiv;
		protected global::System.Web.UI.WebControls.Label Label3;
		protected global::Infragistics.Web.UI.EditorControls.WebNumericEditor uxMaxResults;
		protected global::System.Web.UI.WebControls.Label Label6;
		protected global::System.Web.UI.WebControls.Panel panelError;
		protected global::System.Web.UI.WebControls.Label lblDataSourceError;
		protected global::System.Web.UI.WebControls.Panel panelMainButtons;
		protected global::Infragistics.WebUI.WebDataInput.WebImageButton uxApply;
		protected global::Infragistics.WebUI.WebDataInput.WebImageButton uxCancel;
		protected global::System.Web.UI.WebControls.Panel panelBackButton;
		protected global::Infragistics.WebUI.WebDataInput.WebImageButton btnBack;
	}
}
