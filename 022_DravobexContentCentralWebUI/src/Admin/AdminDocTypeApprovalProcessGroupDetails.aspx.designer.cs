namespace Dravobex.ContentCentral.WebUI.Admin
{
	public partial class AdminDocTypeApprovalProcessGroupDetails
	{
		protected wucAdminTop WucAdminTop1;
		protected global::System.Web.UI.WebControls.MultiView mainView;
		protected global::System.Web.UI.WebControls.View viewGroup;
		protected global::System.Web.UI.WebControls.Label Label2;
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
		protected global::System.Web.UI.WebControls.Panel panelContent;
		protected global::System.Web.UI.WebControls.Label Label3;
		protected global::System.Web.UI.WebControls.TextBox textGroupName;
		protected global::System.Web.UI.WebControls.Label Label1;
		protected global::System.Web.UI.WebControls.TextBox textGroupDescription;
		protected global::System.Web.UI.WebControls.Label Label4;
		protected global::Dravobex.ContentCentral.WebUI.Controls.GridViewWithPageInfo gvGroupMembers;
		protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibAddProcess;
		protected global::System.Web.UI.WebControls.Panel panelOptions;
		protected global::System.Web.UI.WebControls.CheckBox cbAssignToDocument;
		protected global::System.Web.UI.WebControls.Panel panelAssignmentOptions;
		protected global::System.Web.UI.WebControls.CheckBox cbAutoStartOnCapture;
		protected global::System.Web.UI.WebControls.CheckBox cbAutoStartOnUpdate;
		protected global::System.Web.UI.WebControls.CheckBox cbHideAfterRelatedAssignment;
		protected global::System.Web.UI.WebControls.CheckBox cbRequireAssignment;
		protected global::System.Web.UI.WebControls.Panel panelError;
		protected global::System.Web.UI.WebControls.Label labelError;
		protected global::System.Web.UI.WebControls.Panel panelMainButtons;
		protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibApply;
		protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibCancel;
		protected global::System.Web.UI.WebControls.Panel panelBackButton;
		protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibBack;
		protected global::System.Web.UI.WebControls.View viewAddProcess;
		protected global::System.Web.UI.WebControls.Label labelProcesses;
		protected global::Dravobex.ContentCentral.WebUI.Controls.GridViewWithPageInfo gvAvailableProcesses;
		protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibAddProcessApply;
		protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibAddProcessCancel;
	}
}
