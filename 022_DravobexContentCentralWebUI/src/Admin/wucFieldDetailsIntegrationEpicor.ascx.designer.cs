namespace Dravobex.ContentCentral.WebUI.Admin
{
	public partial class wucFieldDetailsIntegrationEpicor
	{
		protected System.Web.UI.HtmlControls.HtmlGenericControl divAllOtherControls;
		protected System.Web.UI.WebControls.DropDownList uxEpicorResourceType;
		protected System.Web.UI.HtmlControls.HtmlGenericControl divFieldContainer;
		protected System.Web.UI.WebControls.Label labelEpicorResourceField;
		protected System.Web.UI.WebControls.DropDownList uxEpicorResourceField;
		protected System.Web.UI.HtmlControls.HtmlGenericControl divEpicorLineItemSysRowIDFieldContainer;
	}
}
