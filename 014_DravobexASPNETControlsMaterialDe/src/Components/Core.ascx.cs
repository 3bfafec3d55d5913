/*
 * Builds JavaScript call strings for the client script layer: redirects, page reloads, content and
 * action-box loading, card deselect and dispose, and information, exception and confirmation
 * message boxes. Most helpers come in pairs: a ...String or ...ScriptContent form returns the bare
 * call text, and a ...Script form wraps it with HtmlHelper.GetScriptElementAsString. Shorter
 * overloads fill in the title and button text from GlobalResources and forward to the longest
 * overload. URLs pass through EnsureUrlIsAbsolute before they are embedded. At pre-render the
 * control also emits a script that sets _md_ajax_serverRootPath to the request's scheme and host
 * followed by the application's virtual root.
 */
using System;
using System.Web;
using System.Web.UI;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;

namespace Dravobex.ASPNET.Controls.MaterialDesign.Components
{
    public class Core : UserControl
    {
        private const string Id_MessageBox_ConfirmedId = "__messagebox_confirmedid";

        protected Components.ButtonGroup __messagebox_buttons;

        protected override void OnPreRender(EventArgs e)
        {
            // The scheme and host, with any non-default port, come from the current request, and
            // the path comes from ToAbsolute("~"). The client therefore gets a full root address
            // for the application however deeply nested the current page is.
            Controls.Add(HtmlHelper.GetScriptAsControl("_md_ajax_serverRootPath = '" + Request.Url.GetComponents(UriComponents.SchemeAndServer, UriFormat.UriEscaped) + VirtualPathUtility.ToAbsolute("~") + "';"));
            base.OnPreRender(e);
        }

        #region Ajax Helpers

        /// <summary>
        /// When forceCurrentPageToBrowserHistory is set, history.pushState first adds the current
        /// location as a new history entry, so the page can still be reached with Back after the
        /// redirect.
        /// </summary>
        public static string Ajax_GetRedirectFunctionString(string pageLocation, bool forceCurrentPageToBrowserHistory = false, bool hideDrawerBackingAnimation = false)
        {
            string returnScriptContent = string.Empty;

            if(forceCurrentPageToBrowserHistory)
            {
                returnScriptContent += "history.pushState(null, null, location.href);";
            }

            pageLocation = EnsureUrlIsAbsolute(pageLocation);
            // The bool is lower-cased because bool.ToString gives True or False, which are not
            // JavaScript literals. For example, (x, false, true) ends in md_redirectTo("/app/x",
            // true);.
            returnScriptContent += "md_redirectTo(\"" + pageLocation + "\", " + hideDrawerBackingAnimation.ToString().ToLowerInvariant() + ");";
            return returnScriptContent;
        }

        /// <summary>
        /// Only two arguments are forwarded, so the drawer animation flag here is always false.
        /// </summary>
        public static string Ajax_GetRedirectScript(string pageLocation, bool forceCurrentPageToBrowserHistory = false)
        {
            return HtmlHelper.GetScriptElementAsString(Ajax_GetRedirectFunctionString(pageLocation, forceCurrentPageToBrowserHistory));
        }

        /// <summary>
        /// Unlike Ajax_GetRedirectFunctionString, this form has no history option and calls
        /// md_redirectAsReplaceTo instead.
        /// </summary>
        public static string Ajax_GetRedirectAsReplaceToFunctionString(string pageLocation)
        {
            string returnScriptContent = string.Empty;
            pageLocation = EnsureUrlIsAbsolute(pageLocation);
            returnScriptContent += "md_redirectAsReplaceTo(\"" + pageLocation + "\");";
            return returnScriptContent;
        }

        /// <summary>
        /// A login redirect is a plain redirect script with the default options.
        /// </summary>
        public static string Ajax_GetLoginScript(string loginPageLocation)
        {
            return Ajax_GetRedirectScript(loginPageLocation);
        }

        public static string Ajax_GetReloadCurrentPageFunctionString()
        {
            return "md_reloadPage();";
        }

        public static string Ajax_GetReloadCurrentPageScript()
        {
            return HtmlHelper.GetScriptElementAsString(Ajax_GetReloadCurrentPageFunctionString());
        }

        /// <summary>
        /// Each optional argument is emitted either as a double-quoted string or as the JavaScript
        /// literal null when it is null or empty. For example, ("a=1", null) gives
        /// md_ajax_contentcontainer_getContent("a=1", null);.
        /// </summary>
        public static string Ajax_GetGetContentFunctionString(string additionalFormDataUrlEncodedOptional = null, string targetTypeOptional = null)
        {
            string returnResult = "md_ajax_contentcontainer_getContent(";
            if(string.IsNullOrEmpty(additionalFormDataUrlEncodedOptional))
            {
                returnResult += "null";
            }
            else
            {
                returnResult += "\"" + additionalFormDataUrlEncodedOptional + "\"";
            }
            returnResult += ", ";
            if(string.IsNullOrEmpty(targetTypeOptional))
            {
                returnResult += "null";
            }
            else
            {
                returnResult += "\"" + targetTypeOptional + "\"";
            }
            returnResult += ");";
            return returnResult;
        }

        /// <summary>
        /// A query string on userControlPath is split off and appended to the pass-through form
        /// data, joined with &amp; only when data is already present. For example,
        /// ("~/X.ascx?id=5", "mode=edit") yields path '~/X.ascx' and data 'mode=edit&amp;id=5'.
        /// Only the segment between the first and second ? is kept.
        /// </summary>
        public static string Ajax_GetLoadActionBoxUserControlString(string userControlPath, string passThroughFormDataUrlEncoded = "")
        {
            string[] pathParts = userControlPath.Split(new char[] { '?' });
            if (pathParts.Length > 1)
            {
                passThroughFormDataUrlEncoded = passThroughFormDataUrlEncoded + (passThroughFormDataUrlEncoded.Length > 0 ? "&" : string.Empty) + pathParts[1];
            }

            // Empty form data becomes the literal null. The trailing true is the same on every
            // call.
            return "md_ajax_actionbox_getContentForReplaceByUserControlPath('" + pathParts[0] + "'," + (!string.IsNullOrEmpty(passThroughFormDataUrlEncoded) ? "'" + passThroughFormDataUrlEncoded + "'" : "null") + ",true);";
        }

        public static string Ajax_GetLoadActionBoxUserControlScript(string userControlPath, string passThroughFormDataUrlEncoded = "")
	    {
            return HtmlHelper.GetScriptElementAsString(Ajax_GetLoadActionBoxUserControlString(userControlPath, passThroughFormDataUrlEncoded));
        }

        public static string Ajax_GetHideActionBoxScript()
	    {
            return HtmlHelper.GetScriptElementAsString(Ajax_GetHideActionBoxString());
        }

        public static string Ajax_GetHideActionBoxString()
        {
            return "actionbox_hide();";
        }

        public static string Ajax_GetHideMessageBoxString()
	    {
            return "messagebox_hide();";
        }

        public static string Ajax_GetDeselectCardScript(string cardId)
        {
            return HtmlHelper.GetScriptElementAsString(Ajax_GetDeselectCardString(cardId));
        }

        public static string Ajax_GetDeselectCardString(string cardId)
        {
            return "card_unselect(document.getElementById('" + cardId + "'), true, true);";
        }

        public static string Ajax_GetDisposeCardScript(string cardId)
        {
            return HtmlHelper.GetScriptElementAsString(Ajax_GetDisposeCardString(cardId));
        }

        public static string Ajax_GetDisposeCardString(string cardId)
        {
            return "card_dispose(document.getElementById('" + cardId + "'), true);";
        }

        public static string Ajax_GetShowInfoMessageBoxScriptContent(string title, string bodyText, string bodydetailText, string closeButtonText)
	    {
            return string.Format("messagebox_showInformation('{0}','{1}','{2}','{3}');", 
                title.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\u000D").Replace("\n", "\\u000A"),
                bodyText.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\u000D").Replace("\n", "\\u000A"),
                bodydetailText.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\u000D").Replace("\n", "\\u000A"),
                closeButtonText.Replace("\\", "\\\\").Replace("'", "\\'"));
	    }

        public static string Ajax_GetShowInfoMessageBoxScript(string title, string bodyText, string bodydetailText, string closeButtonText)
	    {
            return HtmlHelper.GetScriptElementAsString(Ajax_GetShowInfoMessageBoxScriptContent(title, bodyText, bodydetailText, closeButtonText));
        }

        public static string Ajax_GetShowInfoMessageBoxScript(string title, string bodyText, string bodydetailText)
        {
            return Ajax_GetShowInfoMessageBoxScript(title, bodyText, bodydetailText, GlobalResources.messagebox_button_close);
        }

        public static string Ajax_GetShowInfoMessageBoxScript(string title, string bodyText)
        {
            return Ajax_GetShowInfoMessageBoxScript(title, bodyText, string.Empty, GlobalResources.messagebox_button_close);
        }

        /// <summary>
        /// The redirect target is made absolute and then inserted into its quotes without further
        /// escaping.
        /// </summary>
        public static string Ajax_GetShowInfoMessageBoxWithCloseRedirectScriptContent(string title, string bodyText, string bodydetailText, string closeButtonText, string closeRedirectLocation)
	    {
            closeRedirectLocation = EnsureUrlIsAbsolute(closeRedirectLocation);
            return string.Format("messagebox_showInformationAndRedirectOnClose('{0}','{1}','{2}','{3}','{4}');", 
                title.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\u000D").Replace("\n", "\\u000A"),
                bodyText.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\u000D").Replace("\n", "\\u000A"),
                bodydetailText.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\u000D").Replace("\n", "\\u000A"),
                closeButtonText.Replace("\\", "\\\\").Replace("'", "\\'"), 
                closeRedirectLocation);
        }

        public static string Ajax_GetShowInfoMessageBoxWithCloseRedirectScript(string title, string bodyText, string bodydetailText, string closeButtonText, string closeRedirectLocation)
	    {
            return HtmlHelper.GetScriptElementAsString(Ajax_GetShowInfoMessageBoxWithCloseRedirectScriptContent(title, bodyText, bodydetailText, closeButtonText, closeRedirectLocation));
        }

        public static string Ajax_GetShowInfoMessageBoxWithCloseRedirectScript(string title, string bodyText, string bodydetailText, string closeRedirectLocation)
	    {
            // Uses GlobalResources.messagebox_button_close as the button text.
            return Ajax_GetShowInfoMessageBoxWithCloseRedirectScript(title, bodyText, bodydetailText, GlobalResources.messagebox_button_close, closeRedirectLocation);
    }

        public static string Ajax_GetShowInfoMessageBoxWithCloseRedirectScript(string title, string bodyText, string closeRedirectLocation)
        {
            return Ajax_GetShowInfoMessageBoxWithCloseRedirectScript(title, bodyText, string.Empty, GlobalResources.messagebox_button_close, closeRedirectLocation);
        }

        /// <summary>
        /// closeFunction is inserted without quotes, so it must be a JavaScript expression, such as
        /// a function name or function literal, that the client calls on close.
        /// </summary>
        public static string Ajax_GetShowInfoMessageBoxWithCloseFunctionScriptContent(string title, string bodyText, string bodydetailText, string closeButtonText, string closeFunction)
	    {
            return string.Format("messagebox_showInformationAndExecuteFunctionOnClose('{0}','{1}','{2}','{3}',{4});", 
                 title.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\u000D").Replace("\n", "\\u000A"),
                 bodyText.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\u000D").Replace("\n", "\\u000A"),
                 bodydetailText.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\u000D").Replace("\n", "\\u000A"),
                 closeButtonText.Replace("\\", "\\\\").Replace("'", "\\'"), 
                 closeFunction);
        }

        public static string Ajax_GetShowInfoMessageBoxWithCloseFunctionScript(string title, string bodyText, string bodydetailText, string closeButtonText, string closeFunction)
	    {
            return HtmlHelper.GetScriptElementAsString(Ajax_GetShowInfoMessageBoxWithCloseFunctionScriptContent(title, bodyText, bodydetailText, closeButtonText, closeFunction));
        }

        public static string Ajax_GetShowInfoMessageBoxWithCloseFunctionScript(string title, string bodyText, string bodydetailText, string closeFunction)
	    {
            return Ajax_GetShowInfoMessageBoxWithCloseFunctionScript(title, bodyText, bodydetailText, GlobalResources.messagebox_button_close, closeFunction);
        }

        public static string Ajax_GetShowInfoMessageBoxWithCloseFunctionScript(string title, string bodyText, string closeFunction)
        {
            return Ajax_GetShowInfoMessageBoxWithCloseFunctionScript(title, bodyText, string.Empty, GlobalResources.messagebox_button_close, closeFunction);
        }

        /// <summary>
        /// The exception variants are the information box with a fixed problem title and the close
        /// button text.
        /// </summary>
        public static string Ajax_GetShowExceptionMessageBoxScript(string bodyText, string bodydetailText)
        {
            return Ajax_GetShowInfoMessageBoxScript(GlobalResources.messagebox_title_ThereSeemsToBeAProblem, bodyText, bodydetailText, GlobalResources.messagebox_button_close);
        }

        public static string Ajax_GetShowExceptionMessageBoxWithCloseFunctionScript(string bodyText, string bodydetailText, string closeFunction)
	    {
            return Ajax_GetShowInfoMessageBoxWithCloseFunctionScript(GlobalResources.messagebox_title_ThereSeemsToBeAProblem, bodyText, bodydetailText, GlobalResources.messagebox_button_close, closeFunction);
        }

        public static string Ajax_GetShowExceptionMessageBoxScriptContent(string bodyText, string bodydetailText)
        {
            return Ajax_GetShowInfoMessageBoxScriptContent(GlobalResources.messagebox_title_ThereSeemsToBeAProblem, bodyText, bodydetailText, GlobalResources.messagebox_button_close);
        }

        public static string Ajax_GetShowExceptionMessageBoxWithCloseFunctionScriptContent(string bodyText, string bodydetailText, string closeFunction)
	    {
            return Ajax_GetShowInfoMessageBoxWithCloseFunctionScriptContent(GlobalResources.messagebox_title_ThereSeemsToBeAProblem, bodyText, bodydetailText, GlobalResources.messagebox_button_close, closeFunction);
        }

        public static string Ajax_GetShowExceptionMessageBoxWithCloseRedirectScriptContent(string bodyText, string bodydetailText, string closeRedirectLocation)
        {
            return Ajax_GetShowInfoMessageBoxWithCloseRedirectScriptContent(GlobalResources.messagebox_title_ThereSeemsToBeAProblem, bodyText, bodydetailText, GlobalResources.messagebox_button_close, closeRedirectLocation);
        }

        /// <summary>
        /// There is no bare-content form here, so the result is always a full script element. The
        /// form data is passed unchanged as the sixth string argument.
        /// </summary>
        public static string Ajax_GetShowConfirmationMessageBoxScript(string title, string bodyText, string bodydetailText, string confirmButtonText, string denyButtonText, string confirmFormDataUrlEncoded)
	    {
            return HtmlHelper.GetScriptElementAsString(string.Format("messagebox_showConfirmation('{0}','{1}','{2}','{3}','{4}','{5}');", 
                title.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\u000D").Replace("\n", "\\u000A"),
                bodyText.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\u000D").Replace("\n", "\\u000A"),
                bodydetailText.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\u000D").Replace("\n", "\\u000A"),
                confirmButtonText.Replace("\\", "\\\\").Replace("'", "\\'"),
                denyButtonText.Replace("\\", "\\\\").Replace("'", "\\'"), 
                confirmFormDataUrlEncoded));
        }

        /// <summary>
        /// Defaults the buttons to the yes and no resources.
        /// </summary>
        public static string Ajax_GetShowConfirmationMessageBoxScript(string title, string bodyText, string bodydetailText, string confirmFormDataUrlEncoded)
	    {
            return Ajax_GetShowConfirmationMessageBoxScript(title, bodyText, bodydetailText, GlobalResources.messagebox_button_yes, GlobalResources.messagebox_button_no, confirmFormDataUrlEncoded);
        }

        public static string Ajax_GetShowConfirmationMessageBoxScript(string title, string bodyText, string confirmFormDataUrlEncoded)
        {
            return Ajax_GetShowConfirmationMessageBoxScript(title, bodyText, string.Empty, GlobalResources.messagebox_button_yes, GlobalResources.messagebox_button_no, confirmFormDataUrlEncoded);
        }

        /// <summary>
        /// There are three cases. A string that parses as an absolute URI comes back unchanged. An
        /// app-relative path such as ~/a/b.aspx is mapped to its rooted form, for example
        /// /app/a/b.aspx. Anything else is combined with the application root, so with root /app a
        /// relative b.aspx becomes /app/b.aspx.
        /// </summary>
        private static string EnsureUrlIsAbsolute(string relativeOrAbsoluteUrl)
        {
            if (Uri.TryCreate(relativeOrAbsoluteUrl, UriKind.Absolute, out Uri foo))
            {
                return relativeOrAbsoluteUrl;
            }
            
            if (VirtualPathUtility.IsAppRelative(relativeOrAbsoluteUrl))
            {
                return VirtualPathUtility.ToAbsolute(relativeOrAbsoluteUrl);
            }

            return VirtualPathUtility.Combine(VirtualPathUtility.ToAbsolute("~") + "/", relativeOrAbsoluteUrl);
        }
        #endregion
    }
}
