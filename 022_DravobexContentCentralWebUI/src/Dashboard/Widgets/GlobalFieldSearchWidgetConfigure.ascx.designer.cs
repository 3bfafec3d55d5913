namespace Dravobex.ContentCentral.WebUI.Dashboard.Widgets {
    
    
    public partial class GlobalFieldSearchWidgetConfigure {
        
        /// <summary>
        /// actionbox_title control.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden actionbox_title;
        
        /// <summary>
        /// odcb_globalFields control.
        /// </summary>
        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX.OnDemandComboBox odcb_globalFields;
        
        /// <summary>
        /// odcb_catalogs control.
        /// </summary>
        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX.OnDemandComboBox odcb_catalogs;
        
        /// <summary>
        /// __actionbox_footertext control.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __actionbox_footertext;
        
        /// <summary>
        /// __actionbox_buttons control.
        /// </summary>
        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ButtonGroup __actionbox_buttons;
    }
}
