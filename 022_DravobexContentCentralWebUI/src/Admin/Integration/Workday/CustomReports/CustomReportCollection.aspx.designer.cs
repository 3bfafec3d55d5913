namespace Dravobex.ContentCentral.WebUI.Admin.Integration.Workday.CustomReports {
    
    
    public partial class CustomReportCollection {
        
        /// <summary>
        /// contentaddbutton control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ContentAddButton contentaddbutton;
        
        /// <summary>
        /// div_noItemsHint control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl div_noItemsHint;
    }
}
