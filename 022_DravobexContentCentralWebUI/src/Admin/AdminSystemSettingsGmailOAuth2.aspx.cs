/*
 * Completes a Gmail OAuth2 web-application authorization inside a popup window opened by another
 * page. On load it reads the authorization code and the state value from the query string. It uses
 * the state to find and remove the client settings kept in session, then passes them with the code
 * to Gmail.CompleteWebApplicationAuthorizationAsync. That call reports tokens through
 * HandleAccessToken, which stores them in two fields that are later written into a startup script.
 * The script hands the success flag, any error text and both tokens to a function on the opener
 * window, and closes the popup only when there was no error.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Security.Policy;
using System.Threading.Tasks;
using System.Web;
using System.Web.UI;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Google;
using Dravobex.ContentCentral.BusinessObjects.Web;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;

namespace Dravobex.ContentCentral.WebUI.Admin
{
    public class AdminSystemSettingsGmailOAuth2 : System.Web.UI.Page
    {
        /// <summary>
        /// Session keys are this prefix followed by the returned state value; a state of "abc"
        /// gives the key "CCOAuth2_abc".
        /// </summary>
        public const string CCOAuth2IdPrefix = "CCOAuth2_";

        /// <summary>
        /// JavaScript-encoded tokens set by HandleAccessToken; if that callback never runs they
        /// stay null and interpolate as empty strings in the script.
        /// </summary>
        private string _accessTokenForJs;
        private string _refreshTokenForJs;

        protected System.Web.UI.HtmlControls.HtmlForm form1;

        /// <summary>
        /// Runs the whole code exchange on every load, with no postback check.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            BeginAuthorization();
        }

        private void BeginAuthorization()
        {
            string clientIdValue;
            string clientSecretValue;
            string userNameValue;
            string redirectUrlValue;

            // Pull authorization code from the query string of the call
            string authorizationCode = Request.QueryString["code"];

            // Pull the unique code we embedded in the querystring, which was provided to us from Google during redirect, and verify it matches what we have in session to prevent CRSF
            string returnedUniquueId = Request.QueryString["state"];
            string sessionKey = CCOAuth2IdPrefix + returnedUniquueId;
            var savedOAuth2Properties = (Dictionary<string, string>)Session[sessionKey];
            string errorMessage = "";
            bool externalCallReturnSuccessful = false;

            // The entry is removed before it is read, so each state value works once; a missing or
            // already used entry leaves savedOAuth2Properties null, and the indexer below then
            // throws into the last catch.
            Session.Remove(sessionKey);

            try
            {
                clientIdValue = savedOAuth2Properties["clientId"];
                clientSecretValue = savedOAuth2Properties["clientSecret"];
                userNameValue = savedOAuth2Properties["userName"];
                redirectUrlValue = savedOAuth2Properties["redirectUrl"];

                // Task.Run puts the async call on a thread-pool thread and .Result blocks until it
                // ends; a failure arrives wrapped in an AggregateException, which the first catch
                // unwraps when it holds exactly one inner exception.
                externalCallReturnSuccessful = Task.Run(() => Gmail.CompleteWebApplicationAuthorizationAsync(clientIdValue, clientSecretValue, userNameValue, authorizationCode, redirectUrlValue, HandleAccessToken)).Result;
            }
            catch (Exception ex) when ((ex is AggregateException && (ex as AggregateException).InnerExceptions.Count == 1))
            {
                ex = (ex as AggregateException).InnerExceptions[0];
                LogHelper.Log(ex);
                // The message is HTML-decoded and then escaped so it can sit inside the
                // single-quoted JavaScript literal below.
                errorMessage = HttpUtility.JavaScriptStringEncode(WebUtility.HtmlDecode(ex.Message));
            }
            catch (AggregateException aggEx)
            {
                LogHelper.Log(aggEx);
                errorMessage = HttpUtility.JavaScriptStringEncode(WebUtility.HtmlDecode(aggEx.Message));
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
                errorMessage = HttpUtility.JavaScriptStringEncode(WebUtility.HtmlDecode(ex.Message));
            }

            // bool.ToString gives "True" or "False"; lowering it yields a JavaScript boolean
            // literal.
            string success = externalCallReturnSuccessful.ToString().ToLower();

            var storeTokensAndCloseWindowJsInitializer =
                $"(function() {{"
                + Environment.NewLine +
                $"    const errorMessage = '{errorMessage}';"
                + Environment.NewLine +
                $"    window.opener.returnGmailOAuth2TestResult({success}, errorMessage, '{_accessTokenForJs}', '{_refreshTokenForJs}');"
                + Environment.NewLine +
                $"    // Only close the window if no error occurred, so that more details may be garnered from the original window"
                + Environment.NewLine +
                $"    if (!errorMessage) {{"
                + Environment.NewLine +
                $"        window.close();"
                + Environment.NewLine +
                $"    }}"
                + Environment.NewLine +
                $"}})();";

            // Update the calling window with the pass/fail status of obtaining the access/refresh tokens,
            // and the appropriate access/refresh tokens
            ClientScript.RegisterStartupScript(this.GetType(), "GmailOAuth2Popup", storeTokensAndCloseWindowJsInitializer, addScriptTags: true);
        }

        private void HandleAccessToken(string accessToken, string refreshToken)
        {
            _accessTokenForJs = HttpUtility.JavaScriptStringEncode(accessToken);
            _refreshTokenForJs = HttpUtility.JavaScriptStringEncode(refreshToken);
        }
    }
}
