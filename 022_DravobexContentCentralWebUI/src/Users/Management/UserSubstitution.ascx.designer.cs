namespace Dravobex.ContentCentral.WebUI.Users.Management
{
    public partial class UserSubstitution
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl div_userSubstitutionContainer;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidden_userSubstitutionInitialStateEnabled;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.CheckBox checkbox_UserSubstitutionEnabled;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidden_listSelectionTitle;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidden_listSelectionLabel;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidden_listSelectionDataSourceCallbackId;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidden_userSubstitutionListSelectionUserIdToExclude;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.Button button_selectUserSubstitutes;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_userSubstituteFromDate;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_userSubstituteToDate;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidden_selectedSubstituteUserIds;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_selectedSubstituteUserNames;
    }
}
