namespace Dravobex.ContentCentral.WebUI.Admin
{
	public partial class wucFieldDetailsIntegrationSage50Canada
	{
		protected System.Web.UI.HtmlControls.HtmlGenericControl divAllOtherControls;
		protected System.Web.UI.WebControls.DropDownList uxSage50CanadaResourceType;
		protected System.Web.UI.HtmlControls.HtmlGenericControl divFieldContainer;
		protected System.Web.UI.WebControls.Label labelSage50CanadaResourceField;
		protected System.Web.UI.WebControls.DropDownList uxSage50CanadaResourceField;
	}
}
