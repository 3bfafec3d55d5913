namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    public partial class AdminSystemFields
    {
        protected System.Web.UI.HtmlControls.HtmlGenericControl body;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected wucAdminTop WucAdminTop1;
        protected System.Web.UI.WebControls.Label labelHeader;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.ListBox lbAvailableFields;
        protected System.Web.UI.WebControls.ImageButton ibAdd;
        protected System.Web.UI.WebControls.ImageButton ibRemove;
        protected System.Web.UI.WebControls.Label Label4;
        protected System.Web.UI.WebControls.ListBox lbEnabledFields;
        protected System.Web.UI.WebControls.ImageButton ibUp;
        protected System.Web.UI.WebControls.ImageButton ibDown;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibApply;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibBack;
        protected System.Web.UI.WebControls.LinkButton linkUpdateUserSystemFields;
    }
}
