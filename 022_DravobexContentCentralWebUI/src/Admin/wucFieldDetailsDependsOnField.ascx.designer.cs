namespace Dravobex.ContentCentral.WebUI.Admin
{
	public partial class wucFieldDetailsDependsOnField
	{
		protected System.Web.UI.WebControls.CheckBox checkFieldChoicesDependOnField;
		protected System.Web.UI.HtmlControls.HtmlGenericControl divFieldChoiceDependsOn;
		protected System.Web.UI.WebControls.DropDownList listFieldChoicesDependsOn;
	}
}
