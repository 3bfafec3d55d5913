/*
 * Serves the QuickBooks Desktop connection detail page. On a full page load the constructor reads
 * the connection id from the posted form data, fills the view from the stored settings and shows
 * the remove pane. On an Ajax call it only keeps the form data, and Ajax_GetContent later acts on
 * the posted event name. SaveAndTest sends a time-based token through the desktop proxy and
 * compares the echoed token to tell a real reply from a timeout. Removal takes two steps:
 * ConfirmRemove returns a confirmation box whose follow-up post carries Remove, and Remove deletes
 * the record and redirects to the connection list.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using System;
using System.Collections.Specialized;
using System.Web;

namespace Dravobex.ContentCentral.WebUI.Admin.Integration.QuickBooksDesktop
{
    using Dravobex.ContentCentral.WebUI.Properties;
    /// <summary>
    /// Handles the QuickBooks Desktop detail page: loads the stored settings on first display and
    /// serves the save/test and remove Ajax events.
    /// </summary>
    public class IntegrationPresenter : LocalMaterialDesignPresenter
    {
        /// <summary>
        /// These names arrive as __eventType and are read with Enum.TryParse, which is
        /// case-sensitive, so "saveandtest" fails; a numeric string also parses, so "2" becomes
        /// Remove.
        /// </summary>
        public enum EventType
        {
            SaveAndTest,
            ConfirmRemove,
            Remove
        }

        /// <summary>
        /// The same view the base receives, kept under its page-specific interface so its
        /// QuickBooks Desktop fields can be reached.
        /// </summary>
        private IntegrationView_I _localView { get; set; }

        public IntegrationPresenter(IntegrationView_I view, NameValueCollection formData = null, bool isAjax = false) : base(view, formData, isAjax)
        {
            _localView = view;
            view._formData = formData;

            try
            {
                // Ajax calls skip Initialize because their page has no controls to fill.
                if (!isAjax)
                {
                    Initialize();
                }
            }
            catch (Exception ex)
            {
                // Any failure in Initialize, a missing id included, goes to the view's
                // LogAndShowException instead of leaving the constructor.
                _localView.LogAndShowException(ex);
            }
        }

        #region Private Methods

        private void Initialize()
        {
            Guid? iaId = QuickBooksDesktopHelper.GetIntegrationApplicationFromFormData(_formData);

            if (!iaId.HasValue)
            {
                // The throw lands in the constructor's catch, so a page opened without a usable id
                // shows this message rather than empty fields.
                throw new Exception(Resources.exception_Integration_CannotDetermineIntegrationApplication);
            }

            _localView.ShowRemovePane = true;

            IntegrationApplication.QuickBooksDesktop.Settings settings = new IntegrationApplication.QuickBooksDesktop.Settings(iaId.Value);
            _localView.CompanyFileLocation = settings.CompanyFileLocation;
            _localView.ConnectionIdleTimeoutInSeconds = settings.ConnectionIdleTimeoutInSeconds;
            // The connection shows as active whenever configuration data is present;
            // AuthorizationCompleted plays no part here.
            _localView.IsConnectionActive = settings.ConfigurationDataIsPresent;
            // With a Company of "Acme" the title is the resource text, then " - ", then "Acme"; an
            // empty company leaves the title ending in " - ".
            _localView.Toolbar_Title = Resources.IntegrationApplication_QuickBooksDesktop + " - " + settings.Company;
        }

        /// <summary>
        /// Copies the entered settings, then runs a round-trip connection test and returns script
        /// that shows the outcome.
        /// </summary>
        private string SaveAndTestAndReturnScriptContent(Guid iaId)
        {
            string script = string.Empty;

            IntegrationApplication.QuickBooksDesktop.Settings settings = new IntegrationApplication.QuickBooksDesktop.Settings(iaId);
            // The entered values are copied onto the settings before the authorization check, so
            // they are applied even when the test is refused.
            settings.CompanyFileLocation = _localView.CompanyFileLocation;
            settings.ConnectionIdleTimeoutInSeconds = _localView.ConnectionIdleTimeoutInSeconds;

            // AuthorizationCompleted is nullable; a missing flag counts as not authorized.
            if (settings.AuthorizationCompleted != true)
            {
                // No test is sent in this case; the info box script is the only output.
                script += Core.Ajax_GetShowInfoMessageBoxScript(Resources.md_MessageBox_Title_ActionRequired, Resources.messagebox_body_AuthorizeInQuickBooksDesktopBeforeTest);
                return script;
            }

            // A reply counts only when it echoes this one-time token; a stale or missing reply is
            // reported as timed out.
            string testToken = DateTime.UtcNow.Ticks.ToString();
            BusinessObjects.Integration.QuickBooksDesktop.QuickBooksDesktopProxy proxy = new BusinessObjects.Integration.QuickBooksDesktop.QuickBooksDesktopProxy(iaId);
            // The send time and the token go to the proxy, and the response carries back whatever
            // token it received.
            BusinessObjects.Integration.QuickBooksDesktop.QuickBooksDesktopProxy.ConnectionTestResponse response = proxy.TestConnection(DateTime.UtcNow, testToken);

            // gotResponse is false whenever the echoed token differs from this one, and that case
            // is shown as a timeout rather than with the response's own message.
            bool gotResponse = response.Token == testToken;
            if (gotResponse && response.TestSucceeded)
            {
                // On success the browser toolbar takes the company name, JavaScript-encoded so
                // quotes or backslashes in it cannot break the script string.
                script += HtmlHelper.GetScriptElementAsString(string.Format(@"toolbar_setTitle(""{0}"");", HttpUtility.JavaScriptStringEncode(settings.Company)));
                script += Core.Ajax_GetShowInfoMessageBoxScript(Resources.md_MessageBox_Title_Success, Resources.messagebox_body_ConnectionTestSuccessful);
                return script;
            }

            // "\r\n" is replaced before "\n" so a Windows line end becomes one tag: "a\r\nb" gives
            // "a<br />b", not two breaks; a null message shows as empty.
            script += Core.Ajax_GetShowExceptionMessageBoxScript(Resources.exception_QuickBooksDesktop_ConnectionIssue,
                                                                 gotResponse
                                                                    ? (response.TestMessage ?? string.Empty).Replace("\r\n", "<br />").Replace("\n", "<br />")
                                                                    : Resources.exception_QuickBooksDesktop_ConnectionTestTimedOut);
            return script;
        }

        #endregion

        public override string Ajax_GetNextPage()
        {
            // This page has no paged card list, so a next-page request is rejected.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns script for the event named in the form data, or null for an unknown event or a
        /// ConfirmRemove on a record that failed to load.
        /// </summary>
        public override string Ajax_GetContent(string targetTypeOptional)
        {
            string eventTypeString = KeyValueUtility.GetEventTypeFromCollection(_formData);
            EventType result;

            if (Enum.TryParse(eventTypeString, out result))
            {
                Guid? iaId = QuickBooksDesktopHelper.GetIntegrationApplicationFromFormData(_formData);
                IntegrationApplication ia = new IntegrationApplication();
                // The record is loaded for every recognised event so that ConfirmRemove and Remove
                // can tell whether it still exists.
                bool loaded = ia.LoadByPrimaryKey(iaId.Value);

                switch (result)
                {
                    case EventType.SaveAndTest:
                        return SaveAndTestAndReturnScriptContent(iaId.Value);

                    case EventType.ConfirmRemove:
                        if (loaded)
                        {
                            // A connection still used by workflow actions is refused before any
                            // confirmation is offered.
                            if (ia.WorkflowActionCollectionByIntegrationApplicationId.Count > 0)
                            {
                                return Core.Ajax_GetShowExceptionMessageBoxScript(Resources.exception_integration_WorkflowActionExists, string.Empty);
                            }

                            // The confirmation's follow-up post carries "__eventType=Remove",
                            // which brings the next request back to this method's Remove case.
                            return Core.Ajax_GetShowConfirmationMessageBoxScript(Resources.messagebox_title_DisconnectIntegration, Resources.messagebox_body_ConfirmDisconnectAndRemoveIntegration, string.Format("{0}={1}", @"__eventType", EventType.Remove.ToString()));
                        }
                        // When the record did not load, the switch is left and the method returns
                        // null.
                        break;

                    case EventType.Remove:
                        if (loaded)
                        {
                            // The record is marked as deleted and then saved; if it did not load,
                            // nothing is deleted but the redirect below is still returned.
                            ia.MarkAsDeleted();
                            ia.Save();
                        }
                        return Core.Ajax_GetRedirectScript("~/Admin/Integration/QuickBooksDesktop/IntegrationCollection.aspx", false);
                }
            }

            return null;
        }
    }
}
