namespace Dravobex.ContentCentral.WebUI.Action
{
    public partial class AppendReplaceQCard
    {
        protected System.Web.UI.HtmlControls.HtmlGenericControl __actionbox_body;
        protected Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX.OnDemandComboBox odcb_pdfAppendPosition;
        protected System.Web.UI.HtmlControls.HtmlGenericControl div_qcardPdfContainer;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidden_qcardBarcodeId;
        protected System.Web.UI.HtmlControls.HtmlGenericControl __actionbox_footertext;
        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ButtonGroup __actionbox_buttons;
        protected System.Web.UI.HtmlControls.HtmlGenericControl initialScriptsContainer;
    }
}
