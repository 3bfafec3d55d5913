namespace Dravobex.ContentCentral.WebUI.Admin {
    
    
    public partial class AdminDocTypeWorkflowTriggerDetails {
        
        /// <summary>
        /// WebScriptManager1 control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::Infragistics.Web.UI.WebScriptManager WebScriptManager1;
        
        /// <summary>
        /// WucAdminTop1 control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::Dravobex.ContentCentral.WebUI.Admin.wucAdminTop WucAdminTop1;
        
        /// <summary>
        /// wucWorkflowTriggerDetails1 control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::Dravobex.ContentCentral.WebUI.Admin.wucWorkflowTriggerDetails wucWorkflowTriggerDetails1;
    }
}
