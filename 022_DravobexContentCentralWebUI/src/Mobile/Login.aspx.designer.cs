namespace Dravobex.ContentCentral.WebUI.Mobile {

	public partial class Login {

		protected global::System.Web.UI.HtmlControls.HtmlForm form1;

		protected global::System.Web.UI.HtmlControls.HtmlImage imgSplash;

		protected global::System.Web.UI.HtmlControls.HtmlGenericControl divError;

		protected global::System.Web.UI.WebControls.Label lblError;

		protected global::System.Web.UI.HtmlControls.HtmlGenericControl divDomain;

		protected global::System.Web.UI.WebControls.Label lblDomain;

		protected global::System.Web.UI.WebControls.DropDownList listDomain;

		protected global::System.Web.UI.WebControls.Label lblUsername;

		protected global::System.Web.UI.WebControls.TextBox textUsername;

		protected global::System.Web.UI.WebControls.Label lblPassword;

		protected global::System.Web.UI.WebControls.TextBox textPass;

		protected global::System.Web.UI.HtmlControls.HtmlGenericControl divRemember;

		protected global::System.Web.UI.WebControls.CheckBox checkRememberLogin;

		protected global::System.Web.UI.HtmlControls.HtmlGenericControl divLicense;

		protected global::System.Web.UI.WebControls.Label lblLicense;

		protected global::System.Web.UI.WebControls.LinkButton lnkLogin;

		protected global::System.Web.UI.WebControls.LinkButton lnkFullSite;

		protected global::System.Web.UI.HtmlControls.HtmlAnchor lnkHelp;
	}
}
