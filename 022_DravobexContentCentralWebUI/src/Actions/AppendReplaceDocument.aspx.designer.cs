namespace Dravobex.ContentCentral.WebUI.Actions
{
    public partial class AppendReplaceDocument
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl body;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divAppendHeader;

        protected global::System.Web.UI.HtmlControls.HtmlTableCell labelHeader;

        protected global::Infragistics.WebUI.WebDataInput.WebImageButton igwibAppendHelp;

        protected global::System.Web.UI.WebControls.PlaceHolder phContent;

        protected global::System.Web.UI.WebControls.PlaceHolder phDirectScanApplet;
    }
}
