namespace Dravobex.ContentCentral.WebUI.Admin
{
    public partial class AdminDocTypeFieldDetails
    {
        protected wucAdminTop WucAdminTop1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.WebControls.Label Label2;

        protected global::System.Web.UI.WebControls.Label Label5;

        protected global::System.Web.UI.WebControls.Label labelCatalogName;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trCatalogDescription;

        protected global::System.Web.UI.WebControls.Label Label9;

        protected global::System.Web.UI.WebControls.Label labelCatalogDescription;

        protected global::System.Web.UI.WebControls.Label Label15;

        protected global::System.Web.UI.WebControls.Label labelDocType;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trDocTypeDescription;

        protected global::System.Web.UI.WebControls.Label Label16;

        protected global::System.Web.UI.WebControls.Label labelDocTypeDescription;

        protected wucFieldDetails wucFieldDetails1;

        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibApply;

        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibCancel;
    }
}
