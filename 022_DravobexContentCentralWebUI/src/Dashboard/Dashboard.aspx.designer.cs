namespace Dravobex.ContentCentral.WebUI.Dashboard {
    
    
    public partial class Dashboard {
        
        /// <summary>
        /// contentaddbutton control.
        /// </summary>
        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ContentAddButton contentaddbutton;
        
        /// <summary>
        /// tileColumn0 control.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl tileColumn0;
        
        /// <summary>
        /// tileColumn1 control.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl tileColumn1;
        
        /// <summary>
        /// tileColumn2 control.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl tileColumn2;
        
        /// <summary>
        /// tileColumn3 control.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl tileColumn3;
        
        /// <summary>
        /// div_noItemsHint control.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl div_noItemsHint;
    }
}
