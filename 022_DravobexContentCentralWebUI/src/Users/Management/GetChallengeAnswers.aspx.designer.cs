namespace Dravobex.ContentCentral.WebUI.Users.Management
{
    public partial class GetChallengeAnswers
    {
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden actionbox_title;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden _purpose;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl div_description;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX.OnDemandComboBox odcb_question1;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl div_question1text;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_answer1;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX.OnDemandComboBox odcb_question2;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl div_question2text;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_answer2;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX.OnDemandComboBox odcb_question3;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl div_question3text;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_answer3;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __actionbox_footertext;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ButtonGroup __actionbox_buttons;
    }
}
