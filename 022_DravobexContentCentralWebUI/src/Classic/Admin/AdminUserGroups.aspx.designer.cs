namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
	public partial class AdminUserGroups
	{
		protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
		protected wucAdminTop WucAdminTop1;
		protected global::System.Web.UI.WebControls.Label Label7;
		protected global::Dravobex.ContentCentral.WebUI.Controls.GridViewWithPageInfo gvGroups;
		protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibAddGroup;
		protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibBack;
	}
}
