namespace Dravobex.ContentCentral.WebUI.Admin
{
	public partial class AdminExportHistory
	{
		protected wucAdminTop WucAdminTop1;
		protected System.Web.UI.WebControls.Label labelHeading;
		protected System.Web.UI.WebControls.Label labelIntegrationFilter;
		protected System.Web.UI.WebControls.Label labelStatus;
		protected System.Web.UI.WebControls.Panel panelGrid;
		protected System.Web.UI.WebControls.Repeater rptItems;
		protected System.Web.UI.WebControls.Button btnRefresh;
		protected System.Web.UI.WebControls.Button btnQueue;
		protected System.Web.UI.WebControls.Panel panelPager;
		protected System.Web.UI.WebControls.Button btnPrevPage;
		protected System.Web.UI.WebControls.Button btnNextPage;
		protected System.Web.UI.WebControls.Label labelPageInfo;
		protected Infragistics.WebUI.WebDataInput.WebImageButton ibBack;
	}
}
