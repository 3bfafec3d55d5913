namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
	public partial class AdminExternalDataSourceDetails
	{
		protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

		protected global::System.Web.UI.HtmlControls.HtmlForm form1;

		protected wucAdminTop WucAdminTop1;

		protected global::System.Web.UI.WebControls.Label Label4;

		protected global::System.Web.UI.WebControls.Label Label3;

		protected global::System.Web.UI.WebControls.TextBox uxName;

		protected global::System.Web.UI.WebControls.Label Label1;

		protected global::System.Web.UI.WebControls.TextBox uxDescription;

		protected global::System.Web.UI.WebControls.Label Label2;

		protected global::System.Web.UI.WebControls.DropDownList uxDsnList;

		protected global::System.Web.UI.WebControls.Label Label5;

		protected global::System.Web.UI.WebControls.TextBox uxUsername;

		protected global::System.Web.UI.WebControls.Label Label6;

		protected global::System.Web.UI.WebControls.TextBox uxPassword;

		protected global::System.Web.UI.WebControls.Label Label8;

		protected global::System.Web.UI.WebControls.TextBox uxConfirmPassword;

		protected global::System.Web.UI.WebControls.CheckBox uxUseBracketedConnectionString;

		protected global::System.Web.UI.WebControls.CompareValidator uxCompareValidatorPass;

		protected global::System.Web.UI.WebControls.Label uxConfirmPasswordLabel;

		protected global::System.Web.UI.WebControls.CheckBox uxClearPassword;

		protected global::System.Web.UI.WebControls.Panel panelError;

		protected global::System.Web.UI.WebControls.Label labelError;

		protected global::Infragistics.WebUI.WebDataInput.WebImageButton uxApply;

		protected global::Infragistics.WebUI.WebDataInput.WebImageButton uxCancel;
	}
}
