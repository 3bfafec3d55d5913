namespace Dravobex.ContentCentral.WebUI.Admin
{
   public partial class AdminGlobalFieldDetails
   {
      protected wucAdminTop WucAdminTop1;
      protected global::System.Web.UI.ScriptManager ScriptManager1;
      protected global::System.Web.UI.WebControls.Label Label2;
      protected wucFieldDetails wucFieldDetails1;
      protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibApply;
      protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibCancel;
   }
}
