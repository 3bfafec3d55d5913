namespace Dravobex.ContentCentral.WebUI.Admin.md
{
	public partial class AdminCustomMenuItemDetails
	{
		protected global::Infragistics.Web.UI.WebScriptManager WebScriptManager1;
		protected wucAdminTop WucAdminTop1;
		protected global::System.Web.UI.WebControls.Label Label4;
		protected global::System.Web.UI.WebControls.Panel panelContent;
		protected global::System.Web.UI.WebControls.CheckBox cbEnableProcess;
		protected global::System.Web.UI.WebControls.Label Label6;
		protected global::System.Web.UI.WebControls.TextBox textTitle;
		protected global::System.Web.UI.WebControls.Label labelType;
		protected global::System.Web.UI.WebControls.DropDownList listMenuItemType;
		protected global::System.Web.UI.WebControls.Label label1;
		protected global::System.Web.UI.WebControls.DropDownList listParentMenu;
		protected global::System.Web.UI.WebControls.Label lblSubMenu;
		protected global::System.Web.UI.WebControls.TextBox textSubMenu;
		protected global::System.Web.UI.WebControls.Label lblSubMenuFooter;
		protected global::System.Web.UI.WebControls.Panel panelLaunchUrlSourceItems;
		protected global::System.Web.UI.WebControls.Panel panelExternalApplicationSourceItems;
		protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibAddSourceItem;
		protected global::System.Web.UI.WebControls.Panel panelOptions;
		protected global::System.Web.UI.WebControls.Label label2;
		protected global::System.Web.UI.WebControls.Panel panelError;
		protected global::System.Web.UI.WebControls.Label labelError;
		protected global::System.Web.UI.WebControls.Panel panelMainButtons;
		protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibApply;
		protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibCancel;
		protected global::System.Web.UI.WebControls.Panel panelBackButton;
		protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibBack;
	}
}
