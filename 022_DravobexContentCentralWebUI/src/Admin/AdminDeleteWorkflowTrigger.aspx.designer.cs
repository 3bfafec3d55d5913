namespace Dravobex.ContentCentral.WebUI.Admin
{
	public partial class AdminDeleteWorkflowTrigger
	{
		protected wucAdminTop WucAdminTop1;
		protected System.Web.UI.WebControls.Label labelHeader;
		protected System.Web.UI.WebControls.Label Label4;
		protected System.Web.UI.WebControls.Label labelName;
		protected System.Web.UI.HtmlControls.HtmlTableRow trDescription;
		protected System.Web.UI.WebControls.Label Label8;
		protected System.Web.UI.WebControls.Label labelDescription;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.Label labelTriggerType;
		protected System.Web.UI.WebControls.Label Label3;
		protected System.Web.UI.WebControls.Label labelTriggerSubType;
		protected System.Web.UI.WebControls.Label Label6;
		protected System.Web.UI.WebControls.Label labelCatalogName;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.Label labelDocType;
		protected System.Web.UI.WebControls.Label Label5;
		protected System.Web.UI.WebControls.Label labelTriggerDetails;
		protected System.Web.UI.WebControls.Panel panelError;
		protected System.Web.UI.WebControls.Label labelError;
		protected System.Web.UI.WebControls.Panel panelMainButtons;
		protected Infragistics.WebUI.WebDataInput.WebImageButton ibConfirm;
		protected Infragistics.WebUI.WebDataInput.WebImageButton ibCancel;
		protected System.Web.UI.WebControls.Panel panelBackButton;
		protected Infragistics.WebUI.WebDataInput.WebImageButton ibBack;
	}
}
