namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    public partial class wucWorkflowTriggerDetails
    {
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.HtmlControls.HtmlTable tableLocation;
        protected System.Web.UI.WebControls.Label Label9;
        protected System.Web.UI.WebControls.Label labelCatalogName;
        protected System.Web.UI.HtmlControls.HtmlTableRow trCatalogDescription;
        protected System.Web.UI.WebControls.Label Label10;
        protected System.Web.UI.WebControls.Label labelCatalogDescription;
        protected System.Web.UI.WebControls.Label Label11;
        protected System.Web.UI.WebControls.Label labelDocType;
        protected System.Web.UI.HtmlControls.HtmlTableRow trDocTypeDescription;
        protected System.Web.UI.WebControls.Label Label12;
        protected System.Web.UI.WebControls.Label labelDocTypeDescription;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.DropDownList listType;
        protected System.Web.UI.WebControls.DropDownList listSubType;
        protected System.Web.UI.WebControls.Label Label3;
        protected System.Web.UI.WebControls.TextBox textName;
        protected System.Web.UI.WebControls.Label Label4;
        protected System.Web.UI.WebControls.TextBox textDescription;
        protected System.Web.UI.WebControls.Panel panelDetails;
        protected System.Web.UI.WebControls.Panel panelError;
        protected System.Web.UI.WebControls.Label labelError;
        protected System.Web.UI.WebControls.Panel panelMainButtons;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibApply;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibCancel;
        protected System.Web.UI.WebControls.Panel panelBackButton;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibBack;
    }
}
