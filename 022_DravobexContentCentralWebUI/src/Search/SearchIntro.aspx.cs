/*
 * Loads the search intro page: after the base load it reads the current user's id and, only when
 * that user has a theme membership record, links that theme's stylesheet into the page header.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Search {
    public class SearchIntro : SearchBasePage {
        private Guid currentUserId = Guid.Empty;

        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);

            // get the current user from Session
            currentUserId = myUtil.GetUserId(this);

            // Handle UI Theme
            UITheme theme = new UITheme();
            Guid themeId = Guid.Empty;
            UIThemeMember themeMember = new UIThemeMember();

            // The membership is looked up by the user's id; without a record, no theme link is
            // added here.
            if (themeMember.LoadByPrimaryKey(currentUserId)) {
                themeId = themeMember.UIThemeId.Value;
                this.Header.Controls.Add(UITheme.CreateCssLink(themeId));
            } // end if
        } // end OnLoad()
    } // end class
} // end namespace
