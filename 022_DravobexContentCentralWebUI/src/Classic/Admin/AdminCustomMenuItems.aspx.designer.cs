namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    public partial class AdminCustomMenuItems
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected wucAdminTop WucAdminTop1;

        protected global::System.Web.UI.WebControls.Label Label4;

        protected global::Dravobex.ContentCentral.WebUI.Controls.GridViewWithPageInfo gvMenuItems;

        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibAddMenuItem;

        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibBack;
    }
}
