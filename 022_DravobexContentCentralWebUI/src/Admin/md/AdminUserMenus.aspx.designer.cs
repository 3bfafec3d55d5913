namespace Dravobex.ContentCentral.WebUI.Admin.md {
    
    
    public partial class AdminUserMenus {
        
        /// <summary>
        /// WebScriptManager1 control.
        /// </summary>
        protected global::Infragistics.Web.UI.WebScriptManager WebScriptManager1;
        
        /// <summary>
        /// WucAdminTop1 control.
        /// </summary>
        protected global::Dravobex.ContentCentral.WebUI.Admin.wucAdminTop WucAdminTop1;
        
        /// <summary>
        /// labelHeader control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label labelHeader;
        
        /// <summary>
        /// labelMenu control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label labelMenu;
        
        /// <summary>
        /// ddl_Menu control.
        /// </summary>
        protected global::System.Web.UI.WebControls.DropDownList ddl_Menu;
        
        /// <summary>
        /// linkbutton_Reset control.
        /// </summary>
        protected global::System.Web.UI.WebControls.LinkButton linkbutton_Reset;
        
        /// <summary>
        /// labelInstructions control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label labelInstructions;
        
        /// <summary>
        /// wucSortableList control.
        /// </summary>
        protected global::Dravobex.ContentCentral.WebUI.MaterialDesign.Controls.SortableList wucSortableList;
        
        /// <summary>
        /// ibApply control.
        /// </summary>
        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibApply;
        
        /// <summary>
        /// ibBack control.
        /// </summary>
        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibBack;
        
        /// <summary>
        /// panelConfirmation control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Panel panelConfirmation;
        
        /// <summary>
        /// labelConfirmation control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label labelConfirmation;
    }
}
