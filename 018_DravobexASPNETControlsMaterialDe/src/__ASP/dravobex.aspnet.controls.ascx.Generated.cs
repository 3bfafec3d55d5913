#pragma warning disable 1591

namespace __ASP {
    
    
    /// <summary>
    /// FastObjectFactory_dravobex_aspnet_controls_ascx class.
    /// </summary>
    /// <remarks>
    /// Auto-generated class.
    /// </remarks>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class @FastObjectFactory_dravobex_aspnet_controls_ascx {
        
        /// <summary>
        /// Auto-generated method. Do not modify or remove the method, or its single line of content.
        /// </summary>
        private FastObjectFactory_dravobex_aspnet_controls_ascx() {
            // The private constructor keeps the factory from being instantiated; every creator
            // method is static and is reached by name rather than through an instance.
            ;
        }
        
        /// <summary>
        /// Auto-generated method. Do not modify or remove the method, or its single line of content.
        /// </summary>
        private static object @Create_Dravobex_ASPNET_Controls_MaterialDesign_Components_ASCX_ContentCardAction() {
            // Each creator returns a new instance on every call and shares no state, so controls
            // built for one page or request are never reused by another.
            return new global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ContentCardAction();
        }
        
        /// <summary>
        /// Auto-generated method. Do not modify or remove the method, or its single line of content.
        /// </summary>
        private static object @Create_Dravobex_ASPNET_Controls_MaterialDesign_Components_ASCX_ContentCardMetadata() {
            return new global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ContentCardMetadata();
        }
        
        /// <summary>
        /// Auto-generated method. Do not modify or remove the method, or its single line of content.
        /// </summary>
        private static object @Create_Dravobex_ASPNET_Controls_MaterialDesign_Components_ASCX_NavDrawer() {
            // The creator methods are private and have no callers in this class, so they are found
            // by their exact names; renaming one or changing its signature leaves that control
            // without a fast creator.
            return new global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.NavDrawer();
        }
        
        /// <summary>
        /// Auto-generated method. Do not modify or remove the method, or its single line of content.
        /// </summary>
        private static object @Create_Dravobex_ASPNET_Controls_MaterialDesign_Components_ASCX_ButtonGroup() {
            return new global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ButtonGroup();
        }
        
        /// <summary>
        /// Auto-generated method. Do not modify or remove the method, or its single line of content.
        /// </summary>
        private static object @Create_Dravobex_ASPNET_Controls_MaterialDesign_Components_ASCX_TabGroup() {
            return new global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TabGroup();
        }
        
        /// <summary>
        /// Auto-generated method. Do not modify or remove the method, or its single line of content.
        /// </summary>
        private static object @Create_Dravobex_ASPNET_Controls_MaterialDesign_Components_ASCX_ContentContainer() {
            return new global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ContentContainer();
        }
        
        /// <summary>
        /// Auto-generated method. Do not modify or remove the method, or its single line of content.
        /// </summary>
        private static object @Create_Dravobex_ASPNET_Controls_MaterialDesign_Components_ASCX_TextBox() {
            return new global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox();
        }
        
        /// <summary>
        /// Auto-generated method. Do not modify or remove the method, or its single line of content.
        /// </summary>
        private static object @Create_Dravobex_ASPNET_Controls_MaterialDesign_Components_ASCX_InfoBar() {
            return new global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.InfoBar();
        }
        
        /// <summary>
        /// Auto-generated method. Do not modify or remove the method, or its single line of content.
        /// </summary>
        private static object @Create_Dravobex_ASPNET_Controls_MaterialDesign_Components_ASCX_Button() {
            return new global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.Button();
        }
        
        /// <summary>
        /// Auto-generated method. Do not modify or remove the method, or its single line of content.
        /// </summary>
        private static object @Create_Dravobex_ASPNET_Controls_MaterialDesign_Components_ASCX_ToolBar() {
            return new global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ToolBar();
        }
        
        /// <summary>
        /// Auto-generated method. Do not modify or remove the method, or its single line of content.
        /// </summary>
        private static object @Create_Dravobex_ASPNET_Controls_MaterialDesign_Components_ASCX_ActionDrawer() {
            return new global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ActionDrawer();
        }
        
        /// <summary>
        /// Auto-generated method. Do not modify or remove the method, or its single line of content.
        /// </summary>
        private static object @Create_Dravobex_ASPNET_Controls_MaterialDesign_Components_ASCX_CheckBox() {
            return new global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.CheckBox();
        }
        
        /// <summary>
        /// Auto-generated method. Do not modify or remove the method, or its single line of content.
        /// </summary>
        private static object @Create_Dravobex_ASPNET_Controls_MaterialDesign_Components_ASCX_UserDrawer() {
            return new global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.UserDrawer();
        }
        
        /// <summary>
        /// Auto-generated method. Do not modify or remove the method, or its single line of content.
        /// </summary>
        private static object @Create_Dravobex_ASPNET_Controls_MaterialDesign_Components_ASCX_Core() {
            return new global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.Core();
        }
        
        /// <summary>
        /// Auto-generated method. Do not modify or remove the method, or its single line of content.
        /// </summary>
        private static object @Create_Dravobex_ASPNET_Controls_MaterialDesign_Components_ASCX_ContentPager() {
            return new global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ContentPager();
        }
        
        /// <summary>
        /// Auto-generated method. Do not modify or remove the method, or its single line of content.
        /// </summary>
        private static object @Create_Dravobex_ASPNET_Controls_MaterialDesign_Components_ASCX_ContentCardTable() {
            return new global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ContentCardTable();
        }
        
        /// <summary>
        /// Auto-generated method. Do not modify or remove the method, or its single line of content.
        /// </summary>
        private static object @Create_Dravobex_ASPNET_Controls_MaterialDesign_Components_ASCX_ContentCard() {
            return new global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ContentCard();
        }
        
        /// <summary>
        /// Auto-generated method. Do not modify or remove the method, or its single line of content.
        /// </summary>
        private static object @Create_Dravobex_ASPNET_Controls_MaterialDesign_Components_ASCX_ContentCardCollection() {
            return new global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ContentCardCollection();
        }
        
        /// <summary>
        /// Auto-generated method. Do not modify or remove the method, or its single line of content.
        /// </summary>
        private static object @Create_Dravobex_ASPNET_Controls_MaterialDesign_Components_ASCX_ContentAddButton() {
            return new global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ContentAddButton();
        }
        
        /// <summary>
        /// Auto-generated method. Do not modify or remove the method, or its single line of content.
        /// </summary>
        private static object @Create_Dravobex_ASPNET_Controls_MaterialDesign_Controls_ASCX_OnDemandComboBox() {
            // This one creator builds a type from the Controls namespace rather than Components,
            // so its method name carries that namespace to keep it distinct from the other
            // creators.
            return new global::Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX.OnDemandComboBox();
        }
        
        /// <summary>
        /// Auto-generated method. Do not modify or remove the method, or its single line of content.
        /// </summary>
        private static object @Create_Dravobex_ASPNET_Controls_MaterialDesign_Components_ASCX_UserDrawerMenuItem() {
            return new global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.UserDrawerMenuItem();
        }
        
        /// <summary>
        /// Auto-generated method. Do not modify or remove the method, or its single line of content.
        /// </summary>
        private static object @Create_Dravobex_ASPNET_Controls_MaterialDesign_Components_ASCX_NavDrawerMenuItem() {
            return new global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.NavDrawerMenuItem();
        }
        
        /// <summary>
        /// Auto-generated method. Do not modify or remove the method, or its single line of content.
        /// </summary>
        private static object @Create_Dravobex_ASPNET_Controls_MaterialDesign_Components_ASCX_ActionDrawerMenuGroup() {
            return new global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ActionDrawerMenuGroup();
        }
        
        /// <summary>
        /// Auto-generated method. Do not modify or remove the method, or its single line of content.
        /// </summary>
        private static object @Create_Dravobex_ASPNET_Controls_MaterialDesign_Components_ASCX_ActionDrawerMenuItem() {
            return new global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ActionDrawerMenuItem();
        }
        
        /// <summary>
        /// Auto-generated method. Do not modify or remove the method, or its single line of content.
        /// </summary>
        private static object @Create_Dravobex_ASPNET_Controls_MaterialDesign_Components_ASCX_ActionDrawerMenuHeader() {
            return new global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ActionDrawerMenuHeader();
        }
        
        /// <summary>
        /// Auto-generated method. Do not modify or remove the method, or its single line of content.
        /// </summary>
        private static object @Create_Dravobex_ASPNET_Controls_MaterialDesign_Components_ASCX_ActionDrawerMenuItemContainer() {
            return new global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ActionDrawerMenuItemContainer();
        }
        
        /// <summary>
        /// Auto-generated method. Do not modify or remove the method, or its single line of content.
        /// </summary>
        private static object @Create_Dravobex_ASPNET_Controls_MaterialDesign_Components_ASCX_Tab() {
            // Every creator follows the same pattern of Create_ plus the full type name with dots
            // replaced by underscores; a new control added to the library needs a matching method
            // in this form.
            return new global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.Tab();
        }
    }
}
#pragma warning restore 1591
