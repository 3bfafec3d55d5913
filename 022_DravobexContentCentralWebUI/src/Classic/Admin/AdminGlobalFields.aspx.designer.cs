namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
	public partial class AdminGlobalFields
	{
		protected global::System.Web.UI.HtmlControls.HtmlForm form1;

		protected wucAdminTop WucAdminTop1;

		protected global::System.Web.UI.WebControls.Label Label4;

		protected global::Dravobex.ContentCentral.WebUI.Controls.GridViewWithPageInfo uxFieldGrid;

		protected global::Infragistics.WebUI.WebDataInput.WebImageButton uxAddGlobalField;

		protected global::Infragistics.WebUI.WebDataInput.WebImageButton uxBack;
	}
}
