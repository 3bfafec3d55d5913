using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Infragistics.Web.UI.ListControls;
using Infragistics.WebUI.WebDataInput;

using Dravobex.ContentCentral.WebUI.Controls;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    public partial class AdminUserPermissions
    {
        protected HtmlForm Form1;
        protected wucAdminTop WucAdminTop1;
        protected ScriptManager scriptManager1;
        protected Label Label7;
        protected Label Label3;
        protected Label labelUsername;
        protected HtmlTableRow trFirstName;
        protected Label Label1;
        protected Label labelFirstName;
        protected HtmlTableRow trLastName;
        protected Label Label8;
        protected Label labelLastName;
        protected Panel panelPermissions;
        protected Label labelCatalog;
        protected WebDropDown wddCatalogs1;
        protected GridViewWithPageInfo gvPermissions;
        protected Panel panelError;
        protected Label labelError;
        protected Panel panelMainButtons;
        protected WebImageButton ibApply;
        protected WebImageButton ibCancel;
        protected Panel panelBackButton;
        protected WebImageButton ibBack;
    }
}
