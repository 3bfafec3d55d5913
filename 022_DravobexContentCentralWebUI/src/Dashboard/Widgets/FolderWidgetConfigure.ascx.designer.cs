namespace Dravobex.ContentCentral.WebUI.Dashboard.Widgets
{
    public partial class FolderWidgetConfigure
    {
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden _odcb_deepestId;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden actionbox_title;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX.OnDemandComboBox odcb_catalog;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl folderLevels;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __actionbox_footertext;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ButtonGroup __actionbox_buttons;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl initialScriptContent;
    }
}
