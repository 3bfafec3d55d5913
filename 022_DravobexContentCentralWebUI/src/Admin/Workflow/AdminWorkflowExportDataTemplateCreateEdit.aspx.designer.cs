namespace Dravobex.ContentCentral.WebUI.Admin.Workflow
{
	public partial class AdminWorkflowExportDataTemplateCreateEdit
	{
		protected global::Infragistics.Web.UI.WebScriptManager WebScriptManager1;
		protected global::Dravobex.ContentCentral.WebUI.Admin.wucAdminTop WucAdminTop1;
		protected global::System.Web.UI.WebControls.Label Label1;
		protected global::System.Web.UI.WebControls.Panel panelContent;
		protected global::System.Web.UI.WebControls.Label Label3;
		protected global::System.Web.UI.WebControls.TextBox uxName;
		protected global::System.Web.UI.WebControls.Label Label5;
		protected global::System.Web.UI.WebControls.TextBox uxDescription;
		protected global::System.Web.UI.WebControls.Label labelTemplateType;
		protected global::System.Web.UI.WebControls.DropDownList listTemplateType;
		protected global::System.Web.UI.HtmlControls.HtmlTableRow trFilePaths;
		protected global::System.Web.UI.WebControls.Label Label2;
		protected global::System.Web.UI.WebControls.DropDownList listPaths;
		protected global::System.Web.UI.HtmlControls.HtmlTableRow trFileTypes;
		protected global::System.Web.UI.WebControls.Label Label4;
		protected global::System.Web.UI.WebControls.DropDownList listFileTypes;
		protected global::System.Web.UI.HtmlControls.HtmlTableRow trFileIncludeHeader;
		protected global::System.Web.UI.WebControls.Label labelIncludeHeader;
		protected global::System.Web.UI.WebControls.CheckBox checkIncludeHeader;
		protected global::System.Web.UI.WebControls.Label labelCatalog;
		protected global::System.Web.UI.WebControls.DropDownList listCatalog;
		protected global::System.Web.UI.WebControls.Label labelDocType;
		protected global::System.Web.UI.WebControls.DropDownList listDocType;
		protected global::System.Web.UI.HtmlControls.HtmlTableRow trFileAppendFieldValueToFilename;
		protected global::System.Web.UI.WebControls.Label labelAppendFieldValueToFilename;
		protected global::System.Web.UI.WebControls.CheckBox checkAppendFieldValueToFilename;
		protected global::System.Web.UI.HtmlControls.HtmlTableRow trFileFieldToAppend;
		protected global::System.Web.UI.WebControls.Label labelFieldToAppend;
		protected global::System.Web.UI.WebControls.DropDownList listFieldToAppend;
		protected global::System.Web.UI.HtmlControls.HtmlTableRow trSageX3Integration;
		protected global::System.Web.UI.WebControls.Label labelIntegration;
		protected global::Dravobex.ContentCentral.WebUI.Admin.wucIntegrationApplicationsList integrationApplicationsList;
		protected global::System.Web.UI.HtmlControls.HtmlTableRow trSageX3TemplateName;
		protected global::System.Web.UI.WebControls.Label labelElementDescription;
		protected global::System.Web.UI.WebControls.TextBox sageX3TemplateName;
		protected global::System.Web.UI.WebControls.Panel panelError;
		protected global::System.Web.UI.WebControls.Label labelError;
		protected global::System.Web.UI.WebControls.Panel panelMainButtons;
		protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibApply;
		protected global::Infragistics.WebUI.WebDataInput.WebImageButton WebImageButton1;
		protected global::System.Web.UI.WebControls.Panel panelBackButton;
		protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibBack;
	}
}
