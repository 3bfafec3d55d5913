namespace Dravobex.ContentCentral.WebUI.Dashboard.Widgets
{
    public partial class SearchWidgetConfigure
    {
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden actionbox_title;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX.OnDemandComboBox odcb_catalog;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __actionbox_footertext;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ButtonGroup __actionbox_buttons;
    }
}
