namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
	public partial class AdminDocTypeFields
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected wucAdminTop WucAdminTop1;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.Label Label5;
		protected System.Web.UI.WebControls.Label labelCatalogName;
		protected System.Web.UI.HtmlControls.HtmlTableRow trCatalogDescription;
		protected System.Web.UI.WebControls.Label Label7;
		protected System.Web.UI.WebControls.Label labelCatalogDescription;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.Label labelDocType;
		protected System.Web.UI.HtmlControls.HtmlTableRow trDocTypeDescription;
		protected System.Web.UI.WebControls.Label Label6;
		protected System.Web.UI.WebControls.Label labelDocTypeDescription;
		protected System.Web.UI.WebControls.Label Label8;
		protected System.Web.UI.WebControls.LinkButton lbViewAllFields;
		protected Dravobex.ContentCentral.WebUI.Controls.DataGridWithPageInfo dgFields;
		protected Infragistics.WebUI.WebDataInput.WebImageButton ibAddField;
		protected System.Web.UI.HtmlControls.HtmlGenericControl divTemplateFieldsOrder;
		protected System.Web.UI.WebControls.Label Label4;
		protected System.Web.UI.WebControls.ListBox lbTemplateFields;
		protected System.Web.UI.HtmlControls.HtmlGenericControl divTemplateFieldsOrderMovers;
		protected System.Web.UI.WebControls.ImageButton ibUp;
		protected System.Web.UI.WebControls.ImageButton ibDown;
		protected Infragistics.WebUI.WebDataInput.WebImageButton ibApply;
		protected Infragistics.WebUI.WebDataInput.WebImageButton ibCancel;
	}
}
