namespace Dravobex.ContentCentral.WebUI.Actions
{
	public partial class MultipleOdbcResults
	{
		protected System.Web.UI.HtmlControls.HtmlHead Head1;
		protected System.Web.UI.HtmlControls.HtmlGenericControl body;
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.HtmlControls.HtmlGenericControl divResultsHeader;
		protected Infragistics.WebUI.WebDataInput.WebImageButton igwibHelp;
		protected System.Web.UI.WebControls.Label uxSelectRowLabel;
		protected Dravobex.ContentCentral.WebUI.Controls.GridViewWithPageInfo uxFieldGrid;
		protected System.Web.UI.WebControls.Label uxErrorLabel;
		protected Infragistics.WebUI.WebDataInput.WebImageButton uxApply;
		protected Infragistics.WebUI.WebDataInput.WebImageButton uxCancel;
	}
}
