namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
	public partial class wucWorkflowActionDetails
	{
		protected global::System.Web.UI.WebControls.Label Label2;
		protected global::System.Web.UI.HtmlControls.HtmlTable tableLocation;
		protected global::System.Web.UI.WebControls.Label Label9;
		protected global::System.Web.UI.WebControls.Label labelCatalogName;
		protected global::System.Web.UI.HtmlControls.HtmlTableRow trCatalogDescription;
		protected global::System.Web.UI.WebControls.Label Label10;
		protected global::System.Web.UI.WebControls.Label labelCatalogDescription;
		protected global::System.Web.UI.WebControls.Label Label11;
		protected global::System.Web.UI.WebControls.Label labelDocType;
		protected global::System.Web.UI.HtmlControls.HtmlTableRow trDocTypeDescription;
		protected global::System.Web.UI.WebControls.Label Label12;
		protected global::System.Web.UI.WebControls.Label labelDocTypeDescription;
		protected global::System.Web.UI.WebControls.Label Label1;
		protected global::System.Web.UI.WebControls.DropDownList listType;
		protected global::System.Web.UI.WebControls.Label Label3;
		protected global::System.Web.UI.WebControls.TextBox textName;
		protected global::System.Web.UI.WebControls.Label Label4;
		protected global::System.Web.UI.WebControls.TextBox textDescription;
		protected global::System.Web.UI.WebControls.Panel panelDetails;
		protected global::System.Web.UI.WebControls.Panel panelError;
		protected global::System.Web.UI.WebControls.Label labelError;
		protected global::System.Web.UI.WebControls.Panel panelMainButtons;
		protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibApply;
		protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibCancel;
		protected global::System.Web.UI.WebControls.Panel panelBackButton;
		protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibBack;
	}
}
