/*
 * Declares a page type with only a form field and no logic of its own beyond the base page.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace Dravobex.ContentCentral.WebUI
{
    public class KeepAlive : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;

    }
}
