namespace Dravobex.ContentCentral.WebUI.Actions
{
	public partial class RenameDocument
	{
		protected System.Web.UI.HtmlControls.HtmlHead Head1;
		protected System.Web.UI.HtmlControls.HtmlGenericControl body;
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.WebControls.Localize Localize1;
		protected Infragistics.WebUI.WebDataInput.WebImageButton igwibHelp;
		protected System.Web.UI.WebControls.Panel uxControlsPanel;
		protected System.Web.UI.WebControls.Label uxDocName;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.TextBox uxNewName;
		protected System.Web.UI.WebControls.Label uxErrorLabel;
		protected Infragistics.WebUI.WebDataInput.WebImageButton uxApply;
		protected System.Web.UI.HtmlControls.HtmlGenericControl uxButtonSeparator;
		protected Infragistics.WebUI.WebDataInput.WebImageButton uxClose;
	}
}
