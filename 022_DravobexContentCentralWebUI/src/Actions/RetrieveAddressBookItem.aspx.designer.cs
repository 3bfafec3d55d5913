namespace Dravobex.ContentCentral.WebUI.Actions
{
	public partial class RetrieveAddressBookItem
	{
		protected System.Web.UI.HtmlControls.HtmlGenericControl body;
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.HtmlControls.HtmlGenericControl divDeleteHeader;
		protected System.Web.UI.WebControls.Localize Localize1;
		protected Infragistics.WebUI.WebDataInput.WebImageButton igwibAddressBookHelp;
		protected System.Web.UI.WebControls.ListBox listRecipients;
		protected System.Web.UI.WebControls.TextBox textAdd;
		protected Infragistics.WebUI.WebDataInput.WebImageButton igwibAdd;
		protected Infragistics.WebUI.WebDataInput.WebImageButton igwibDelete;
		protected Infragistics.WebUI.WebDataInput.WebImageButton igwibTo;
		protected System.Web.UI.WebControls.TextBox textPreTo;
		protected System.Web.UI.HtmlControls.HtmlTableCell tdAddCC;
		protected Infragistics.WebUI.WebDataInput.WebImageButton igwibCC;
		protected System.Web.UI.HtmlControls.HtmlTableCell tdPreCC;
		protected System.Web.UI.WebControls.TextBox textPreCC;
		protected System.Web.UI.HtmlControls.HtmlTableCell tdAddFaxTo;
		protected System.Web.UI.WebControls.Label labelFaxTo;
		protected System.Web.UI.HtmlControls.HtmlTableCell tdPreFaxTo;
		protected System.Web.UI.WebControls.TextBox textPreFaxTo;
		protected System.Web.UI.HtmlControls.HtmlTableCell tdAddFaxCompany;
		protected System.Web.UI.WebControls.Label labelFaxCompany;
		protected System.Web.UI.HtmlControls.HtmlTableCell tdPreFaxCompany;
		protected System.Web.UI.WebControls.TextBox textPreFaxCompany;
		protected Infragistics.WebUI.WebDataInput.WebImageButton igwibApply;
		protected Infragistics.WebUI.WebDataInput.WebImageButton btnClose;
	}
}
