using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.CCWebServices;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.Security;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Intuit.Ipp.Data;
using Dravobex.ContentCentral.BusinessObjects.Integration;
using System.Web;

namespace Dravobex.ContentCentral.WebUI.Admin.Integration.QuickBooksOnline
{
    /// <summary>
    /// Presenter for the page of one online accounting connection. It decides which panes show
    /// (authorize, connect, disconnect, remove, sandbox) and handles the confirm, disconnect and
    /// remove events sent by ajax.
    /// </summary>
    public class IntegrationPresenter : LocalMaterialDesignPresenter
    {
        #region Private Properties

        private IntegrationView_I _localView { get; set; }

        private BusinessObjects.Integration.QuickBooksOnline _qbo { get; set; }
            
        #endregion

        #region Constructors

        /// <summary>
        /// When isAjax is true nothing is loaded here, because Ajax_GetContent builds its own
        /// connection object for each event. Any failure during the first load is logged and shown
        /// on the view, not thrown.
        /// </summary>
        public IntegrationPresenter(IntegrationView_I view, NameValueCollection formData = null, bool isAjax = false) : base(view, formData, isAjax)
        {
            _localView = view;
            view._formData = formData;

            try
            {
                if (!isAjax)
                {
                    Initialize();
                }
            }
            catch (Exception ex)
            {
                _localView.LogAndShowException(ex);
            }
        }

        #endregion


        #region Public Methods

        /// <summary>
        /// Returns specific html data for a specific event (id_eventType on the req params).
        /// </summary>
        /// <param name="targetTypeOptional">Used to determine which content to load. Can be "card" or "page".</param>
        public override string Ajax_GetContent(string targetTypeOptional)
        {
            // Check for known ajax events
            string eventParam = KeyValueUtility.GetEventTypeFromCollection(_formData);

            EventType eventEnum;
            // An unknown or missing event type falls through and returns null.
            if (Enum.TryParse<EventType>(eventParam, out eventEnum))
            {
                // Get the Integration Instance
                Guid? integrationApplicationId = GetIntegrationApplicationId();

                IntegrationApplication integrationApplication = new IntegrationApplication();
                // The id is cast without a null check, so an ajax request with neither an
                // application id nor a known realm id throws here. The load result is kept so that
                // each case can skip work on a missing record.
                bool integrationApplicationAloadedSuccessfully = integrationApplication.LoadByPrimaryKey((Guid)integrationApplicationId);

                switch (eventEnum)
                {
                    case EventType.UpdateProperties:

                        // UpdateProperties does not check the load result. It only rebuilds the
                        // connect URL with the sandbox flag the form currently holds, so the
                        // sign-in link follows the toggle before anything is saved.
                        _qbo = new Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksOnline((Guid)integrationApplicationId);
                        _qbo.UseSandbox = _localView.UseSandbox;
                        string url = _qbo.GetConnectToQuickBooksUrl(HttpContext.Current, null);

                        // Return a script to update the connect url
                        return HtmlHelper.GetScriptElementAsString(String.Format("UpdateConnectToQuickBooksUrl('{0}');", url));

                    case EventType.ConfirmDisconnect:

                        // If the record did not load, no confirmation box is shown and the method
                        // returns null.
                        if (integrationApplicationAloadedSuccessfully)
                        {
                            // Return show the disconnect confirmation box
                            // The new event will be appended
                            return Core.Ajax_GetShowConfirmationMessageBoxScript(
                                Properties.Resources.messagebox_title_DisconnectIntegration,
                                Properties.Resources.messagebox_body_ConfirmDisconnectIntegration,
                                String.Format("{0}={1}", "__eventType", EventType.Disconnect.ToString())
                            );
                        }

                        break;

                    case EventType.Disconnect:

                        // The page reloads even when the record was not found, so the panes are
                        // recalculated from whatever state is stored.
                        if (integrationApplicationAloadedSuccessfully)
                        {
                            _qbo = new Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksOnline((Guid)integrationApplicationId);
                            _qbo.Disconnect();
                        }

                        // and then reload the page
                        // the reload will appear without a dialog box, immediately...
                        return Core.Ajax_GetReloadCurrentPageScript();

                    case EventType.ConfirmRemove:

                        if (integrationApplicationAloadedSuccessfully)
                        {
                            // Return show the remove confirmation box
                            // The new event will be appended
                            return Core.Ajax_GetShowConfirmationMessageBoxScript(
                                Properties.Resources.messagebox_title_RemoveIntegration,
                                Properties.Resources.messagebox_body_ConfirmRemoveIntegration,
                                String.Format("{0}={1}", "__eventType", EventType.Remove.ToString())
                            );
                        }

                        break;

                    case EventType.Remove:

                        // Deletion is two steps: MarkAsDeleted only flags the record, and Save
                        // writes the delete.
                        if (integrationApplicationAloadedSuccessfully)
                        {
                            integrationApplication.MarkAsDeleted();
                            integrationApplication.Save();
                        }

                        // and then redirect to the integration list
                        // redirect will appear without a dialog box, immediately...
                        return Core.Ajax_GetRedirectScript("~/Admin/Integration/QuickBooksOnline/IntegrationCollection.aspx", false);
                }
            }

            return null;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// An application id in the form data takes priority. The realm id lookup is only a
        /// fallback, for requests that carry only the realm id. Returns null when neither one
        /// resolves.
        /// </summary>
        private Guid? GetIntegrationApplicationId()
        {
            // First, check if an integration application ID was specified
            Guid? integrationApplicationId = IntegrationHelper.GetIntegrationApplicationFromFormData(_formData);
                
            // If not, and a QBO realm ID was specified, try to find an integration instance that matches that value
            if (integrationApplicationId == null)
            {
                string qboRealmId = IntegrationHelper.GetQboRealmIdFromFormData(_formData);
                if (!String.IsNullOrEmpty(qboRealmId))
                {
                    integrationApplicationId = IntegrationApplicationKeyValuePair.GetIntegrationApplicationIdByKeyAndStringValue(IntegrationApplication.QuickBooksOnline_Key.RealmId.ToString(), qboRealmId);
                }
            }

            return integrationApplicationId;
        }

        /// <summary>
        /// Throws when no application can be resolved. The constructor catches the exception and
        /// shows it.
        /// </summary>
        private void Initialize()
        {
            Guid? integrationApplicationId = GetIntegrationApplicationId();
            
            if (integrationApplicationId == null)
            {
                throw new Exception(Dravobex.ContentCentral.WebUI.Properties.Resources.exception_Integration_CannotDetermineIntegrationApplication);
            }

            _qbo = new Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksOnline((Guid)integrationApplicationId);

            _localView.Toolbar_Title = Dravobex.ContentCentral.WebUI.Properties.Resources.md_ToolBar_Title_QuickBooksOnline + " - " + _qbo.Company;

            // The authorization-required pane depends only on whether connection data exists. An
            // expired refresh token shows the connect pane but does not show this pane.
            _localView.ShowAuthorizationRequiredPane = !_qbo.ConnectionDataIsPresent;

            // Show the connect pane if connection data is not present or if the refresh token has expired
            bool showConnectPane = (!_qbo.ConnectionDataIsPresent || _qbo.RefreshTokenExpired);
            
            // Connect and disconnect are always opposites. Remove and sandbox only appear while
            // connect is showing, so a live connection has to be disconnected before it can be
            // removed or switched to sandbox.
            _localView.ShowConnectPane = showConnectPane;
            _localView.ShowDisconnectPane = !showConnectPane;
            _localView.ShowRemovePane = showConnectPane;
            _localView.ShowSandboxPane = showConnectPane;

            _localView.AuthUrl = _qbo.GetConnectToQuickBooksUrl(HttpContext.Current, null);
            _localView.UseSandbox = _qbo.UseSandbox;

            // Attempt to validate user's access

            // See if the access token exists
            // If it doesn't, then skip this step
            // since its primary purpose is to detect invalid refresh tokens
            // and if the user has never logged in before, they won't ahve an access token yet
            if (!String.IsNullOrEmpty(_qbo.AccessToken))
            {
                // This makes a live call to the accounting service on every full page load
                // whenever an access token is stored.
                DisplayVerificationData();
            }
        }

        /// <summary>
        /// Any failure, or an expired refresh token, switches the page back to the signed-out
        /// layout instead of showing an error.
        /// </summary>
        private void DisplayVerificationData()
        {
            try
            {
                // The result is not used; the call only proves the stored tokens still work.
                List<Company> companies = _qbo.GetCompanies();

                // Check if the refresh token expired, since our API wrapper just ignores it
                if (_qbo.RefreshTokenExpired)
                {
                    // Throwing here sends control to the catch below, so an expired token gets the
                    // same handling as a failed call.
                    throw new Exception("Refresh token expired");
                }

                _localView.ShowConnectedPane = true;
            }
            // There was problem accessing the company
            // The access token might have been invalid.
            // Prompt the user to login
            catch
            {
                _localView.ShowAuthorizationRequiredPane = true;
                _localView.ShowConnectPane = true;
                _localView.ShowSandboxPane = true;
                _localView.ShowDisconnectPane = false; // don't show disconnect/sync options
                _localView.ShowRemovePane = true;

            }
        }
            
        #endregion
            
        #region Public Enums

        /// <summary>
        /// The names are parsed from the posted event type, so renaming a member breaks the client
        /// scripts that send it.
        /// </summary>
        public enum EventType
        {
            UpdateProperties,
            ConfirmDisconnect,
            Disconnect,
            ConfirmRemove,
            Remove
        }

        #endregion
    }
}
