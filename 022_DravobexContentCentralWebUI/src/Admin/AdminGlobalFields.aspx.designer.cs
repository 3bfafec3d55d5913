namespace Dravobex.ContentCentral.WebUI.Admin
{
   public partial class AdminGlobalFields
   {
      protected wucAdminTop WucAdminTop1;
      protected global::System.Web.UI.WebControls.Label Label4;
      protected global::Dravobex.ContentCentral.WebUI.Controls.GridViewWithPageInfo uxFieldGrid;
      protected global::Infragistics.WebUI.WebDataInput.WebImageButton uxAddGlobalField;
      protected global::Infragistics.WebUI.WebDataInput.WebImageButton uxBack;
   }
}
