/*
 * Guards every page derived from it. During init it signs out a visitor who has no authenticated
 * user id, has no login-session row for the current session id, or has a row flagged as logged out
 * for over limit. Otherwise it marks the row as processing a page. On unload it clears that flag
 * and stamps the last access time, so the two calls bracket each request.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EntitySpaces.Core;
using Dravobex.ContentCentral.BusinessObjects;
using System.Data.Common;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.Security;

namespace Dravobex.ContentCentral.WebUI
{
/// <summary>
/// Base page for pages that require an authenticated user with an active login session.
/// </summary>
public abstract class SecurityBasePage : BasePage
{
    protected SecurityBasePage()
	{}
	protected string _defaultFrameSetUrl = "";
	/// <summary>
	/// Derived pages set the frameset url here; an empty value skips building frames.
	/// </summary>
	protected abstract void SetDefaultFramesetUrl();
	protected string DefaultFramesetUrl { get { return _defaultFrameSetUrl; } }

    protected override void OnInit(EventArgs e)
    {
        base.OnInit(e);
		SetDefaultFramesetUrl();
		if(!string.IsNullOrEmpty(DefaultFramesetUrl))
		{
			myUtil.ClientScripts.FrameScripts.MakeFrames(this, DefaultFramesetUrl);
		}

		Guid? authUser_Id = Authentication.GetAuthenticatedUser_Id(this.Context);
		
        if (authUser_Id == null)
        {
            myUtil.Logout(true, _isMobile, Request.Url.AbsoluteUri, false, null, false, null);
            return;
        }

        LoginSession lSession = new LoginSession();

        if (lSession.LoadCustom(Session.SessionID))
        {
			// The terminated-session reason from the row is passed on so the logout can show why
			// the session ended.
			if (lSession.IsLoggedOutForOverLimit.Value)
			{
				myUtil.Logout(true, _isMobile, null, false, PageHelper.GetThemeId(), false, Authentication.GetTerminatedSessionLoginReason(lSession));
				return;
			}
           
			lSession.IsProcessingPage = true;
           lSession.Save();
        }
        else
        {
            myUtil.Logout(true, _isMobile, null, false, PageHelper.GetThemeId(), false, null); //--Session id not found on login session table
        }
    } // OnInit()

    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);
        Dravobex.ContentCentral.WebUI.Base.Utility.Common.SetupAutomaticLogoutTimer(this);
    }

    protected override void OnUnload(EventArgs e)
    {
        base.OnUnload(e);

        LoginSession lSession = new LoginSession();

        if (lSession.LoadCustom(Session.SessionID))
        {
			// A row flagged over limit is left untouched, so a session ended for over limit is not
			// marked as recently accessed.
			if (!lSession.IsLoggedOutForOverLimit.Value)
			{
				lSession.IsProcessingPage = false;
				lSession.LastAccessedUtc = DateTime.UtcNow;

				lSession.Save();
			}
        }
    }
} // SecurityBasePage{}
}
