namespace Dravobex.ContentCentral.WebUI.Admin.Workflow
{
	public partial class AdminWorkflowExportTemplates
	{
		protected global::System.Web.UI.ScriptManager scriptManager1;
		protected global::Dravobex.ContentCentral.WebUI.Admin.wucAdminTop WucAdminTop1;
		protected global::System.Web.UI.WebControls.Label Label1;
		protected global::System.Web.UI.WebControls.Label labelExportDataTemplate;
		protected global::Infragistics.Web.UI.ListControls.WebDropDown wddExportDataTemplate1;
		protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibCreateExportDataTemplate;
		protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibEditExportDataTemplate;
		protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibRenameExportDataTemplate;
		protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibDeleteExportDataTemplate;
		protected global::System.Web.UI.WebControls.Panel panelElements;
		protected global::System.Web.UI.HtmlControls.HtmlTableRow trTemplateDescription;
		protected global::System.Web.UI.WebControls.Label LabelTemplateDescription;
		protected global::System.Web.UI.WebControls.Label displayTemplateDescription;
		protected global::System.Web.UI.HtmlControls.HtmlTableRow trTemplateType;
		protected global::System.Web.UI.WebControls.Label labelFileTypeTemplateType;
		protected global::System.Web.UI.WebControls.Label displayTemplateType;
		protected global::System.Web.UI.HtmlControls.HtmlTableRow trFileExportDataPath;
		protected global::System.Web.UI.WebControls.Label LabelExportDataPath;
		protected global::System.Web.UI.WebControls.Label displayExportDataPath;
		protected global::System.Web.UI.HtmlControls.HtmlTableRow trFileFileType;
		protected global::System.Web.UI.WebControls.Label labelFileType;
		protected global::System.Web.UI.WebControls.Label displayFileType;
		protected global::System.Web.UI.WebControls.Label labelCatalog;
		protected global::System.Web.UI.WebControls.Label displayCatalog;
		protected global::System.Web.UI.HtmlControls.HtmlTableRow trCatalogDescription;
		protected global::System.Web.UI.WebControls.Label labelCatalogDescription;
		protected global::System.Web.UI.WebControls.Label displayCatalogDescription;
		protected global::System.Web.UI.HtmlControls.HtmlTableRow trLabelDocType;
		protected global::System.Web.UI.WebControls.Label labelDocType;
		protected global::System.Web.UI.WebControls.Label displayDocType;
		protected global::System.Web.UI.HtmlControls.HtmlTableRow trDocTypeDescription;
		protected global::System.Web.UI.WebControls.Label labelDocTypeDescription;
		protected global::System.Web.UI.WebControls.Label displayDocTypeDescription;
		protected global::System.Web.UI.WebControls.Label Label8;
		protected global::Dravobex.ContentCentral.WebUI.Controls.DataGridWithPageInfo dgElements;
		protected global::System.Web.UI.WebControls.ImageButton ibDetails;
		protected global::System.Web.UI.WebControls.ImageButton ibDelete;
		protected global::System.Web.UI.WebControls.ImageButton ibMoveUp;
		protected global::System.Web.UI.WebControls.ImageButton ibMoveDown;
		protected global::System.Web.UI.WebControls.Panel panelAddElement;
		protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibAddElement;
		protected global::System.Web.UI.WebControls.Panel panelUpload;
		protected global::System.Web.UI.WebControls.Label lblUploadSageX3ImportTemplateCsv;
		protected global::Brettle.Web.NeatUpload.InputFile inputFile;
		protected global::Brettle.Web.NeatUpload.ProgressBar progressBar;
		protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibUpload;
		protected global::System.Web.UI.WebControls.Panel panelError;
		protected global::System.Web.UI.WebControls.Label labelError;
		protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibBack;
	}
}
