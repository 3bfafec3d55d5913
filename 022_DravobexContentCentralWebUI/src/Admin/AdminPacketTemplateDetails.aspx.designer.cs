namespace Dravobex.ContentCentral.WebUI.Admin
{
    public partial class AdminPacketTemplateDetails
    {
        protected wucAdminTop WucAdminTop1;
        protected global::System.Web.UI.WebControls.MultiView mainView;
        protected global::System.Web.UI.WebControls.View viewTemplate;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::System.Web.UI.WebControls.Panel panelNoObject;
        protected global::System.Web.UI.WebControls.Label labelNoObject;
        protected global::System.Web.UI.WebControls.Panel panelContent;
        protected global::System.Web.UI.WebControls.CheckBox cbEnableProcess;
        protected global::System.Web.UI.WebControls.Label Label6;
        protected global::System.Web.UI.WebControls.TextBox textName;
        protected global::System.Web.UI.WebControls.Label Label7;
        protected global::System.Web.UI.WebControls.TextBox textDescription;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.DropDownList listDocTypeField;
        protected global::System.Web.UI.WebControls.Label labelPacketSort;
        protected global::System.Web.UI.WebControls.Label labelPacketSortInfo;
        protected global::System.Web.UI.WebControls.Label labelPrimarySort;
        protected global::System.Web.UI.WebControls.DropDownList ddlPrimarySortField;
        protected global::System.Web.UI.WebControls.CheckBox cbPrimarySortNullsLast;
        protected global::System.Web.UI.WebControls.DropDownList ddlPrimarySortDirection;
        protected global::System.Web.UI.WebControls.Panel panelSecondarySort;
        protected global::System.Web.UI.WebControls.Label labelSecondarySort;
        protected global::System.Web.UI.WebControls.DropDownList ddlSecondarySortField;
        protected global::System.Web.UI.WebControls.CheckBox cbSecondarySortNullsLast;
        protected global::System.Web.UI.WebControls.DropDownList ddlSecondarySortDirection;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::Dravobex.ContentCentral.WebUI.Controls.GridViewWithPageInfo gvDocTypes;
        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibAddDocType;
        protected global::System.Web.UI.WebControls.Panel panelPrimaryDocType;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.WebControls.DropDownList listPrimaryDocType;
        protected global::System.Web.UI.WebControls.CheckBox cbEnableSystemField;
        protected global::System.Web.UI.WebControls.Panel panelSystemFieldName;
        protected global::System.Web.UI.WebControls.Label Label19;
        protected global::System.Web.UI.WebControls.TextBox textSystemFieldName;
        protected global::System.Web.UI.WebControls.Panel panelError;
        protected global::System.Web.UI.WebControls.Label labelError;
        protected global::System.Web.UI.WebControls.Panel panelMainButtons;
        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibApply;
        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibCancel;
        protected global::System.Web.UI.WebControls.Panel panelBackButton;
        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibBack;
        protected global::System.Web.UI.WebControls.View viewAddDocType;
        protected global::System.Web.UI.WebControls.Label labelDocTypesAvailable;
        protected global::Dravobex.ContentCentral.WebUI.Controls.GridViewWithPageInfo gvDocTypesAvailable;
        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibAddDocTypeApply;
        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibAddDocTypeCancel;
    }
}
