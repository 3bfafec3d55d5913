using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.Security;

namespace Dravobex.ContentCentral.WebUI.Base.Utility
{
	/// <summary>
	/// Checks shared by the pages and user controls: the login check and the inactivity logout.
	/// </summary>
	public static class Common
	{
		public const string LogoutPageRelativeLocation = "~/Logout.aspx";

		/// <summary>
		/// True when the session belongs to a logged-in user whose login session is still open and
		/// whose auth token matches the browser's cookie. A session without a user is first
		/// restored from the remember-me cookie where that is allowed. With requireAdmin, the
		/// user also needs adminPermission (one of AdminPermission.PermissionTypesForUI) or, for
		/// any other value, access to the admin menu.
		/// </summary>
		public static bool VerifyLogin(Guid? authenticatedUserId, HttpSessionState session, HttpRequest request, bool requireAdmin, AdminPermission.PermissionType? adminPermission = null)
		{
			HttpContext context = HttpContext.Current;
			if (session == null || request == null || context == null)
			{
				return false;
			}

			if (authenticatedUserId == null)
			{
				if (!Authentication.TryRestoreSessionFromRememberMe(context))
				{
					return false;
				}

				authenticatedUserId = Authentication.GetAuthenticatedUser_Id(context);
				if (authenticatedUserId == null)
				{
					return false;
				}
			}
			else if (!Authentication.IsAuthTokenValid(context))
			{
				return false;
			}

			LoginSession loginSession = new LoginSession();
			if (!loginSession.LoadCustom(session.SessionID) || loginSession.IsLoggedOutForOverLimit == true)
			{
				return false;
			}

			if (!requireAdmin)
			{
				return true;
			}

			User user = new User();
			if (!user.LoadByPrimaryKey(authenticatedUserId.Value))
			{
				return false;
			}

			if (adminPermission.HasValue && AdminPermission.PermissionTypesForUI.Contains(adminPermission.Value.ToString()))
			{
				return user.HasSpecifiedAdminPermissions(adminPermission.Value);
			}

			return user.HasPermissionForAdminMenu;
		}

		/// <summary>
		/// Sends the browser to the logout page after the inactivity time of the login settings
		/// (LogoutTimerDelayInMinutes; 0 turns it off). Every page load starts the time again.
		/// </summary>
		public static void SetupAutomaticLogoutTimer(Page page)
		{
			int minutes = new LoginLogoutSettings().LogoutTimerDelayInMinutes;
			if (minutes <= 0)
			{
				return;
			}

			string script = string.Format(
				"window.setTimeout(function () {{ window.top.location.href = '{0}'; }}, {1});",
				HttpUtility.JavaScriptStringEncode(page.ResolveUrl(LogoutPageRelativeLocation)),
				(long)minutes * 60 * 1000);

			page.ClientScript.RegisterStartupScript(typeof(Common), "AutomaticLogoutTimer", script, true);
		}
	}
}
