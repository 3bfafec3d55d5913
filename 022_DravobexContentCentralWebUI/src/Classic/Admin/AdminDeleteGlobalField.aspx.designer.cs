namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    public partial class AdminDeleteGlobalField
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected wucAdminTop WucAdminTop1;

        protected global::System.Web.UI.WebControls.Label labelHeader;

        protected global::System.Web.UI.WebControls.Label Label3;

        protected global::System.Web.UI.WebControls.Label uxName;

        protected global::System.Web.UI.WebControls.Label Label2;

        protected global::System.Web.UI.WebControls.Label uxDateType;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trFormat;

        protected global::System.Web.UI.WebControls.Label Label4;

        protected global::System.Web.UI.WebControls.Label uxFormat;

        protected global::System.Web.UI.WebControls.Panel panelMainContent;

        protected global::System.Web.UI.WebControls.Label label1;

        protected global::System.Web.UI.WebControls.Label label5;

        protected global::Dravobex.ContentCentral.WebUI.Controls.GridViewWithPageInfo uxFieldGrid;

        protected global::System.Web.UI.WebControls.Panel panelError;

        protected global::System.Web.UI.WebControls.Label labelError;

        protected global::System.Web.UI.WebControls.Panel panelMainButtons;

        protected global::Infragistics.WebUI.WebDataInput.WebImageButton uxConfirm;

        protected global::Infragistics.WebUI.WebDataInput.WebImageButton uxCancel;

        protected global::System.Web.UI.WebControls.Panel panelBackButton;

        protected global::Infragistics.WebUI.WebDataInput.WebImageButton uxBack;
    }
}
