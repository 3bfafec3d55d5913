namespace Dravobex.ContentCentral.WebUI.Admin
{
    public partial class AdminDocTypeCreatorPermissions
    {
        protected wucAdminTop WucAdminTop1;
        protected global::System.Web.UI.WebControls.Label labelHeader;
        protected global::System.Web.UI.WebControls.Label Label11;
        protected global::System.Web.UI.WebControls.Label labelCatalogName;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trCatalogDescription;
        protected global::System.Web.UI.WebControls.Label Label13;
        protected global::System.Web.UI.WebControls.Label labelCatalogDescription;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.Label labelDocType;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trDocTypeDescription;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.WebControls.Label labelDocTypeDescription;
        protected global::System.Web.UI.WebControls.Label Label17;
        protected global::System.Web.UI.WebControls.Label labelCreatorHeader;
        protected global::System.Web.UI.WebControls.CheckBox checkSearch;
        protected global::System.Web.UI.WebControls.CheckBox checkView;
        protected global::System.Web.UI.WebControls.CheckBox checkDelete;
        protected global::System.Web.UI.WebControls.CheckBox checkEdit;
        protected global::System.Web.UI.WebControls.CheckBox checkMetaEdit;
        protected global::System.Web.UI.WebControls.CheckBox checkDocDownload;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow eePermissions01;
        protected global::System.Web.UI.WebControls.CheckBox checkDocViewInApprovalQueue;
        protected global::System.Web.UI.WebControls.CheckBox checkDocShare;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow eePermissions02;
        protected global::System.Web.UI.WebControls.CheckBox checkApprovalProcessAssign;
        protected global::System.Web.UI.WebControls.CheckBox checkWorkQueueAssign;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow eecePermissions01;
        protected global::System.Web.UI.WebControls.CheckBox checkApprovalProcessReview;
        protected global::System.Web.UI.WebControls.CheckBox checkAllowAnnotationWrite;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow eePermissions03;
        protected global::System.Web.UI.WebControls.CheckBox checkRetentionOverrides;
        protected global::System.Web.UI.WebControls.CheckBox checkAllowAnnotationPrint;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow eePermissions04;
        protected global::System.Web.UI.WebControls.CheckBox checkDocEditInApprovalQueue;
        protected global::System.Web.UI.WebControls.CheckBox checkFieldEditInApprovalQueue;
        protected global::System.Web.UI.WebControls.CheckBox checkBrowse;
        protected global::System.Web.UI.WebControls.Panel panelError;
        protected global::System.Web.UI.WebControls.Label labelError;
        protected global::System.Web.UI.WebControls.Panel panelMainButtons;
        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibApply;
        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibCancel;
        protected global::System.Web.UI.WebControls.Panel panelBackButton;
        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibBack;
    }
}
