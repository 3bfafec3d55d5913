using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using static Dravobex.ASPNET.Controls.MaterialDesign.Components.ContentContainer;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Integration;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.Security;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects.Web;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Dravobex.ContentCentral.WebUI.Admin.Integration.QuickBooksOnline.CreateConnection
{
    /// <summary>
    /// Landing page for the sign-in callback. It finishes the authorization and redirects; it has
    /// no content of its own.
    /// </summary>
    public class Default : ViewBase
    {
        #region Protected Methods

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            ContentContainer_ForcedContentMode = ContentModeType.evenpadding;

            Toolbar_Title = Properties.Resources.ContentCardCollectionIntegrationApplicationsDataSource_IntegrationApplication_QuickBooksOnline;

            // The Intuit authentication framework expects redirects to go to the root of the application
            // So, we have to catch those root connections and send the user back to the integrations page
            HandleAuthorizationCallback();
        }

        protected Default()
        {
            RequireAdmin = true;
            AdminPermission = BusinessObjects.AdminPermission.PermissionType.Integrations;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The state can carry a return URL, which is used when the flow started outside the
        /// integration page. Extracting that URL is allowed to fail silently, but a failure to
        /// finish the authorization is shown in a message box whose close button goes to the
        /// resolved return URL.
        /// </summary>
        private void HandleAuthorizationCallback()
        {
            string returnUrl = VirtualPathUtility.ToAbsolute("~/Admin/Integration/QuickBooksOnline/Integration.aspx");

            string returnUrlToState = returnUrl;
            string returnUrlToForm = null;

            try
            {
                returnUrlToForm = BusinessObjects.Integration.QuickBooksOnline.ExtractReturnUrlFromState(Context);

                // Only return to pages of this application
                if (!IsLocalUrl(returnUrlToForm))
                {
                    // Any URL that is not local is dropped, so the state cannot send the user to
                    // another host.
                    returnUrlToForm = null;
                }

                // If the state contains a return url, then set it.
                // This is done so that the connection flow can begin from anywhere in the application
                // And! It also means that the flow can be jump-started by an API call
                if (!String.IsNullOrEmpty(returnUrlToForm))
                {
                    returnUrlToState = returnUrlToForm;
                }
            }
            catch
            {
                // Do not throw an error
                // We will just use the default return url above
            }

            try
            {
                // This must run before the redirect, because the new application id is part of the
                // destination URL.
                Guid integrationApplicationId = BusinessObjects.Integration.QuickBooksOnline.HandleAuthorizationCallbackAndReturnIntegrationApplicationId(Context);

                // If this is an API call, then we will be given a return URL.
                // In that case, populate the integration application ID as a parameter.
                //
                // Otherwise, if there is no return url, then fall back to the integration page
                // as default behavior
                if (!String.IsNullOrEmpty(returnUrlToForm))
                {
                    // A custom return URL gets the type and instanceId query parameters, so the
                    // page that started the flow can tell which connection was created.
                    returnUrlToState = returnUrlToForm + "?type=QuickBooksOnline&instanceId=" + integrationApplicationId.ToString();
                }
                else
                {
                    returnUrlToState = returnUrl + IntegrationHelper.GetQueryStringForIntegrationApplication(integrationApplicationId);
                }
            }
            catch (Exception exc)
            {
                div_initialScriptContent.Controls.Add
                (
                    HtmlHelper.GetScriptAsControl
                    (
                        Core.Ajax_GetShowExceptionMessageBoxWithCloseRedirectScriptContent
                        (
                            exc.Message,
                            String.Empty,
                            returnUrlToState
                        )
                    )
                );

                // Returning here skips the redirect, so the script added above can show the error
                // first.
                return;
            }

            // Response.Redirect ends the request by default, so nothing after this line runs.
            Response.Redirect(returnUrlToState);
        }

        /// <summary>
        /// Accepts a root-relative path, an app-relative "~/" path, or an absolute http or https
        /// URL on the same host as this request. "//x" and "/\x" are rejected because browsers
        /// treat them as other hosts. For example "/Admin" is accepted and "//evil" is rejected.
        /// </summary>
        private bool IsLocalUrl(string url)
        {
            if (String.IsNullOrEmpty(url))
            {
                return false;
            }

            if (url[0] == '/')
            {
                return url.Length == 1 || (url[1] != '/' && url[1] != '\\');
            }

            if (url.Length > 1 && url[0] == '~' && url[1] == '/')
            {
                return true;
            }

            Uri absoluteUri;
            return Uri.TryCreate(url, UriKind.Absolute, out absoluteUri)
                && (absoluteUri.Scheme == Uri.UriSchemeHttp || absoluteUri.Scheme == Uri.UriSchemeHttps)
                && String.Equals(absoluteUri.Host, Request.Url.Host, StringComparison.OrdinalIgnoreCase);
        }
        #endregion

        #region Protected Members

        protected HtmlGenericControl div_initialScriptContent;

        #endregion
    }
}
