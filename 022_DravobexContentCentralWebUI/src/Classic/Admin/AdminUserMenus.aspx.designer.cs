namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    public partial class AdminUserMenus
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl body;
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::Infragistics.Web.UI.WebScriptManager WebScriptManager1;
        protected global::System.Web.UI.ScriptManagerProxy ScriptManagerProxy1;
        protected wucAdminTop WucAdminTop1;
        protected global::System.Web.UI.WebControls.Label labelHeader;
        protected global::System.Web.UI.WebControls.Label labelMenu;
        protected global::System.Web.UI.WebControls.DropDownList ddl_Menu;
        protected global::System.Web.UI.WebControls.LinkButton linkbutton_Reset;
        protected global::System.Web.UI.WebControls.Label labelInstructions;
        protected global::System.Web.UI.WebControls.Repeater MenuItemRepeater;
        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibApply;
        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibBack;
        protected global::System.Web.UI.WebControls.Panel panelConfirmation;
        protected global::System.Web.UI.WebControls.Label labelConfirmation;
    }
}
