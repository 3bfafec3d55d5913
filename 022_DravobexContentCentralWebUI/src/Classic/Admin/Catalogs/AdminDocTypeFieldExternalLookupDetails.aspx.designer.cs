#pragma warning disable 1591

namespace Dravobex.ContentCentral.WebUI.Classic.Admin.Catalogs {
    
    
    public partial class AdminDocTypeFieldExternalLookupDetails {
        
        /// <summary>
        /// Head1 control.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        
        /// <summary>
        /// form1 control.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        
        /// <summary>
        /// WucAdminTop1 control.
        /// </summary>
        protected global::Dravobex.ContentCentral.WebUI.Admin.wucAdminTop WucAdminTop1;
        
        /// <summary>
        /// contentContainer control.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl contentContainer;
        
        /// <summary>
        /// Label1 control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label Label1;
        
        /// <summary>
        /// Label5 control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label Label5;
        
        /// <summary>
        /// uxCatalogName control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label uxCatalogName;
        
        /// <summary>
        /// trCatalogDescription control.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trCatalogDescription;
        
        /// <summary>
        /// Label11 control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label Label11;
        
        /// <summary>
        /// uxCatalogDescription control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label uxCatalogDescription;
        
        /// <summary>
        /// Label10 control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label Label10;
        
        /// <summary>
        /// uxDocType control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label uxDocType;
        
        /// <summary>
        /// trDocTypeDescription control.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trDocTypeDescription;
        
        /// <summary>
        /// Label7 control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label Label7;
        
        /// <summary>
        /// uxDocTypeDescription control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label uxDocTypeDescription;
        
        /// <summary>
        /// panelNoObject control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Panel panelNoObject;
        
        /// <summary>
        /// labelNoObject control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label labelNoObject;
        
        /// <summary>
        /// panelContent control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Panel panelContent;
        
        /// <summary>
        /// uxEnabled control.
        /// </summary>
        protected global::System.Web.UI.WebControls.CheckBox uxEnabled;
        
        /// <summary>
        /// Label2 control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label Label2;
        
        /// <summary>
        /// Label3 control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label Label3;
        
        /// <summary>
        /// uxExternalDataSourceList control.
        /// </summary>
        protected global::System.Web.UI.WebControls.DropDownList uxExternalDataSourceList;
        
        /// <summary>
        /// trTable control.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trTable;
        
        /// <summary>
        /// Label6 control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label Label6;
        
        /// <summary>
        /// uxExternalTableList control.
        /// </summary>
        protected global::System.Web.UI.WebControls.DropDownList uxExternalTableList;
        
        /// <summary>
        /// divSelectItems control.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divSelectItems;
        
        /// <summary>
        /// Label12 control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label Label12;
        
        /// <summary>
        /// panelSelectItems control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Panel panelSelectItems;
        
        /// <summary>
        /// divLookupItems control.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divLookupItems;
        
        /// <summary>
        /// Label8 control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label Label8;
        
        /// <summary>
        /// panelLookupItems control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Panel panelLookupItems;
        
        /// <summary>
        /// uxOverwriteFieldDataInsideUI control.
        /// </summary>
        protected global::System.Web.UI.WebControls.CheckBox uxOverwriteFieldDataInsideUI;
        
        /// <summary>
        /// uxOverwriteFieldDataOutsideUI control.
        /// </summary>
        protected global::System.Web.UI.WebControls.CheckBox uxOverwriteFieldDataOutsideUI;
        
        /// <summary>
        /// uxWorkflowOnly control.
        /// </summary>
        protected global::System.Web.UI.WebControls.CheckBox uxWorkflowOnly;
        
        /// <summary>
        /// divErrorMessage control.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divErrorMessage;
        
        /// <summary>
        /// spanErrorMessage control.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl spanErrorMessage;
        
        /// <summary>
        /// lblDataSourceError control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label lblDataSourceError;
        
        /// <summary>
        /// panelMainButtons control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Panel panelMainButtons;
        
        /// <summary>
        /// uxApply control.
        /// </summary>
        protected global::Infragistics.WebUI.WebDataInput.WebImageButton uxApply;
        
        /// <summary>
        /// uxCancel control.
        /// </summary>
        protected global::Infragistics.WebUI.WebDataInput.WebImageButton uxCancel;
        
        /// <summary>
        /// panelBackButton control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Panel panelBackButton;
        
        /// <summary>
        /// ibBack control.
        /// </summary>
        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibBack;
    }
}
