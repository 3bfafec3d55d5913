namespace Dravobex.ContentCentral.WebUI.Admin
{
	public partial class wucWorkflowRules
	{
		protected global::System.Web.UI.WebControls.Label Label1;
		protected global::System.Web.UI.HtmlControls.HtmlTable tableLocation;
		protected global::System.Web.UI.WebControls.Label Label5;
		protected global::System.Web.UI.WebControls.Label labelCatalogName;
		protected global::System.Web.UI.HtmlControls.HtmlTableRow trCatalogDescription;
		protected global::System.Web.UI.WebControls.Label Label7;
		protected global::System.Web.UI.WebControls.Label labelCatalogDescription;
		protected global::System.Web.UI.WebControls.Label Label2;
		protected global::System.Web.UI.WebControls.Label uxDocType;
		protected global::System.Web.UI.HtmlControls.HtmlTableRow trDocTypeDescription;
		protected global::System.Web.UI.WebControls.Label Label4;
		protected global::System.Web.UI.WebControls.Label uxDocTypeDescription;
		protected global::System.Web.UI.WebControls.Label labelType;
		protected global::System.Web.UI.WebControls.DropDownList listType;
		protected global::System.Web.UI.WebControls.Label labelSubType;
		protected global::System.Web.UI.WebControls.DropDownList listSubType;
		protected global::System.Web.UI.WebControls.Label labelCatalog;
		protected global::System.Web.UI.WebControls.DropDownList listCatalog;
		protected global::System.Web.UI.WebControls.Label labelDocType;
		protected global::System.Web.UI.WebControls.DropDownList listDocType;
		protected global::System.Web.UI.HtmlControls.HtmlGenericControl hrSeparator;
		protected global::Dravobex.ContentCentral.WebUI.Controls.DataGridWithPageInfo dgRules;
		protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibAddRule;
		protected global::System.Web.UI.WebControls.TextBox textFilter;
		protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibFilter;
		protected global::System.Web.UI.HtmlControls.HtmlGenericControl divClear;
		protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibClear;
		protected global::System.Web.UI.WebControls.CheckBox cbHidePreBuilt;
		protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibBack;
	}
}
