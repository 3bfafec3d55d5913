namespace Dravobex.ContentCentral.WebUI.Admin
{
	public partial class AdminDuplicateWorkflowTrigger
	{
		protected wucAdminTop WucAdminTop1;
		protected global::System.Web.UI.WebControls.Label labelHeader;
		protected global::System.Web.UI.WebControls.Label Label4;
		protected global::System.Web.UI.WebControls.Label labelName;
		protected global::System.Web.UI.HtmlControls.HtmlTableRow trDescription;
		protected global::System.Web.UI.WebControls.Label Label8;
		protected global::System.Web.UI.WebControls.Label labelDescription;
		protected global::System.Web.UI.WebControls.Label Label1;
		protected global::System.Web.UI.WebControls.Label labelTriggerType;
		protected global::System.Web.UI.WebControls.Label Label3;
		protected global::System.Web.UI.WebControls.Label labelTriggerSubType;
		protected global::System.Web.UI.WebControls.Label Label6;
		protected global::System.Web.UI.WebControls.Label labelCatalogName;
		protected global::System.Web.UI.WebControls.Label Label2;
		protected global::System.Web.UI.WebControls.Label labelDocType;
		protected global::System.Web.UI.WebControls.Label Label5;
		protected global::System.Web.UI.WebControls.Label labelTriggerDetails;
		protected global::System.Web.UI.WebControls.Panel panelError;
		protected global::System.Web.UI.WebControls.Label labelError;
		protected global::System.Web.UI.WebControls.Panel panelMainButtons;
		protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibConfirm;
		protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibCancel;
		protected global::System.Web.UI.WebControls.Panel panelBackButton;
		protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibBack;
	}
}
