/*
 * Ends the current user's session when the page loads, first looking up the theme tied to that
 * user so the logout call can pass it on.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI
{
    /// <summary>
    /// Logs the current user out.
    /// </summary>
    public class Logout : BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Keep the user's own theme for the page shown after logout.
            Guid? currentUserThemeId = null;
            // The user id doubles as the primary key of the theme membership row; when no row
            // exists the theme id stays null.
            Guid userId = myUtil.GetUserId(this);
            UIThemeMember themeMember = new UIThemeMember();
            if (themeMember.LoadByPrimaryKey(userId))
            {
                currentUserThemeId = themeMember.UIThemeId.Value;
            }

            myUtil.Logout(true, false, null, true, currentUserThemeId, false, null);
        }
    }
}
