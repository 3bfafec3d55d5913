/*
 * Abstract base for the preference pages. It passes init and load straight through to
 * SecurityBasePage, points the default frameset at the preferences page, and makes every subclass
 * supply RemoveSessionParms, which wucPrefTop calls before it leaves the page.
 */
namespace Dravobex.ContentCentral.WebUI.Pref
{
    using System;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;

    using Dravobex.ContentCentral.BusinessObjects;
    using Dravobex.ContentCentral.WebUI.Base;

    public abstract class PrefBasePage : SecurityBasePage
    {
        // Abstracts that are implemented by sub-class
        public abstract void RemoveSessionParms();

        #region OnInit
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
        }
        #endregion

        #region OnLoad
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }
        #endregion

        #region SetDefaultFramesetUrl
        protected override void SetDefaultFramesetUrl()
        {
            // Stores in the inherited _defaultFrameSetUrl the client path that
            // myUtil.AppPathToClientPath builds for this page from the app-relative
            // Pref/Pref.aspx.
            _defaultFrameSetUrl = myUtil.AppPathToClientPath(this, "Pref/Pref.aspx");
        }
        #endregion
    }
}
