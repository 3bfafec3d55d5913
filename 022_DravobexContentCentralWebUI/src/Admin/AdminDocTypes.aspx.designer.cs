namespace Dravobex.ContentCentral.WebUI.Admin
{
	public partial class AdminDocTypes
	{
		protected wucAdminTop WucAdminTop1;

		protected System.Web.UI.ScriptManager scriptManager1;

		protected System.Web.UI.WebControls.Label labelCatalog;

		protected Infragistics.Web.UI.ListControls.WebDropDown wddCatalogs1;

		protected Infragistics.WebUI.WebDataInput.WebImageButton ibCreateCatalog;

		protected Infragistics.WebUI.WebDataInput.WebImageButton ibRenameCatalog;

		protected Infragistics.WebUI.WebDataInput.WebImageButton ibDeleteCatalog;

		protected System.Web.UI.HtmlControls.HtmlTableRow trDocTypes;

		protected System.Web.UI.WebControls.Label labelDocType;

		protected Infragistics.Web.UI.ListControls.WebDropDown wddDocTypes1;

		protected Infragistics.WebUI.WebDataInput.WebImageButton ibCreateDocType;

		protected Infragistics.WebUI.WebDataInput.WebImageButton ibRenameDocType;

		protected Infragistics.WebUI.WebDataInput.WebImageButton ibSetDefaultDocType;

		protected Infragistics.WebUI.WebDataInput.WebImageButton ibDeleteDocType;

		protected System.Web.UI.WebControls.Panel panelTools;

		protected Infragistics.WebUI.WebDataInput.WebImageButton ibBack;
	}
}
