namespace Dravobex.ContentCentral.WebUI.Admin {
    
    
    public partial class AdminDocTypeWorkflowRuleDetails {
        
        /// <summary>
        /// WucAdminTop1 control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::Dravobex.ContentCentral.WebUI.Admin.wucAdminTop WucAdminTop1;
        
        /// <summary>
        /// wucWorkflowRuleDetails1 control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::Dravobex.ContentCentral.WebUI.Admin.wucWorkflowRuleDetails wucWorkflowRuleDetails1;
    }
}
