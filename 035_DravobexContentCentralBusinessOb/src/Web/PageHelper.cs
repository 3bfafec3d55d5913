/*
 * Detects a mobile browser for the current request and can redirect it, and reads the user's theme
 * id from session state. Every method goes through HttpContext.Current, so each needs an active
 * request.
 */
#region

using System;
using System.Web;
using System.Web.SessionState;

#endregion

namespace Dravobex.ContentCentral.BusinessObjects.Web
{
    public static class PageHelper
    {

        public static bool DetectAndRedirectMobile(string url)
        {
            if (IsMobileBrowser())
            {
                HttpContext.Current.Response.Redirect(url);
                return true;
            }
    
            return false;
        }

        public static bool IsMobileBrowser()
        {
            HttpRequest nvc = HttpContext.Current.Request;

            // A bypassMobile value of "1" turns detection off entirely, overriding even the
            // explicit mobile flag.
            if (nvc.QueryString["bypassMobile"] == null || nvc.QueryString["bypassMobile"] != "1")
            {
                if (nvc.QueryString[KeyValueUtility.DataKey_BrowserIsMobile] == "1")
                    return true;

                // Lower-casing lets the substring tests below match any case. When no user agent
                // is sent, the request still counts as mobile if the browser capabilities report a
                // mobile device.
                string userAgent = nvc.UserAgent?.ToString()?.ToLower();
                if (!string.IsNullOrEmpty(userAgent) || nvc.Browser.IsMobileDevice )
                {
                    if (nvc.Browser.IsMobileDevice ||
                    userAgent.Contains("iphone") ||
                    userAgent.Contains("blackberry") ||
                    userAgent.Contains("mobile") ||
                    userAgent.Contains("windows ce") ||
                    userAgent.Contains("opera mini") ||
                    userAgent.Contains("palm") ||
                    userAgent.Contains("android"))
                        return true;
                }
            }

            return false;
        }

        public static Guid? GetThemeId()
        {
            Guid? themeId = null;

            HttpSessionState session = HttpContext.Current.Session;
            if (session != null)
            {
                object obj_parmGlobal_UserTheme_guid = session["parmGlobal_UserTheme_guid"];

                if (obj_parmGlobal_UserTheme_guid != null)
                {
                    // The stored object is unboxed directly, so anything other than a Guid in that
                    // session slot throws InvalidCastException.
                    themeId = (Guid)obj_parmGlobal_UserTheme_guid;
                }
            }

            return themeId;
        }

    }
}
