/*
 * Sage 50 integration detail page and its presenter. The presenter loads stored connection
 * settings into text boxes, runs a save-and-test round trip through the Sage 50 proxy, and removes
 * the integration after confirmation. A normal load passes Request.QueryString as form data, so
 * Initialize can read the integration id that Sage50Helper's query string carries. Ajax posts
 * build a presenter with isAjax set, which skips Initialize and dispatches on the posted event
 * type in Ajax_GetContent instead. Results go back to the browser as script strings: message
 * boxes, a title update or a redirect.
 */
using System;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI.HtmlControls;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX;
using static Dravobex.ASPNET.Controls.MaterialDesign.Components.ContentContainer;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.AdminPermission;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Core = Dravobex.ASPNET.Controls.MaterialDesign.Components.Core;

namespace Dravobex.ContentCentral.WebUI.Admin.Integration.Sage50
{
    using Dravobex.ContentCentral.WebUI.Properties;
    /// <summary>
    /// The presenter can read and write the three company fields, but can only show or hide the
    /// remove pane.
    /// </summary>
    public interface IntegrationView_I : IViewBase, ILocalSettingsView
    {
        string CompanyName { get; set; }
        string CompanyUserName { get; set; }
        string CompanyPassword { get; set; }

        bool ShowRemovePane { set; }
    }

    public class Integration : ViewBase, IntegrationView_I
    {
        protected HtmlGenericControl div_settings;
        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_companyName;
        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_companyUserName;
        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_companyPassword;
        protected HtmlGenericControl div_remove;

        /// <summary>
        /// Marks the page as admin-only, gated on the Integrations permission.
        /// </summary>
        protected Integration()
        {
            RequireAdmin = true;
            AdminPermission = PermissionType.Integrations;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            ContentContainer_ForcedContentMode = ContentModeType.evenpadding;

            // The query string serves as form data here, and that is where Initialize looks for
            // the integration id.
            _presenter = new IntegrationPresenter(this, Request.QueryString);
        }

        public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
        {
            // A new page instance backs each Ajax post. With isAjax true the presenter constructor
            // skips Initialize, so no stored settings are loaded into it.
            IntegrationPresenter presenter = new IntegrationPresenter(new Integration(), formData, true);
            return presenter;
        }

        /*##########################################################################################*/
        #region Properties

        public string CompanyName
        {
            // The getter returns the posted value for the named field through ComponentHelper; the
            // setter writes to the text box for rendering. The other two company fields below
            // follow the same pattern.
            get { return ComponentHelper.GetTextBoxValue(_formData, textbox_companyName, "textbox_companyName", false); }
            set { textbox_companyName.ValueAsString = value; }
        }

        public string CompanyUserName
        {
            get { return ComponentHelper.GetTextBoxValue(_formData, textbox_companyUserName, "textbox_companyUserName", false); }
            set { textbox_companyUserName.ValueAsString = value; }
        }

        public string CompanyPassword
        {
            get { return ComponentHelper.GetTextBoxValue(_formData, textbox_companyPassword, "textbox_companyPassword", false); }
            set { textbox_companyPassword.ValueAsString = value; }
        }

        public bool ShowRemovePane
        {
            set
            {
                div_remove.Visible = value;
            }
        }

        #endregion
    }

    public class IntegrationPresenter : LocalMaterialDesignPresenter
    {
        /// <summary>
        /// Names accepted in the __eventType form field. ConfirmRemove replies with a confirmation
        /// box that posts back Remove.
        /// </summary>
        public enum EventType
        {
            SaveAndTest,
            ConfirmRemove,
            Remove
        }

        private IntegrationView_I _localView { get; set; }

        private object _qbd { get; set; }

        /// <summary>
        /// Any exception raised while initializing, including a missing id, is logged and shown
        /// through the view instead of failing the request.
        /// </summary>
        public IntegrationPresenter(IntegrationView_I view, NameValueCollection formData = null, bool isAjax = false) : base(view, formData, isAjax)
        {
            _localView = view;
            view._formData = formData;

            try
            {
                if (!isAjax)
                {
                    // initialize UI
                    Initialize();
                }
            }
            catch (Exception ex)
            {
                _localView.LogAndShowException(ex);
            }
        }

        #region Private Methods

        /// <summary>
        /// Fills the form and title from the stored settings. It needs the integration id in the
        /// form data and throws otherwise, which the constructor catches.
        /// </summary>
        private void Initialize()
        {
            // get integration application id
            Guid? iaId = Sage50Helper.GetIntegrationApplicationFromFormData(_formData);

            // sanity
            if (!iaId.HasValue)
            {
                throw new Exception(Resources.exception_Sage50_CannotDetermineIntegrationApplication);
            }

            // Once an id is present, the remove pane is always shown.
            _localView.ShowRemovePane = true;

            // get settings
            IntegrationApplication.Sage50.Settings settings = new IntegrationApplication.Sage50.Settings(iaId.Value);
            _localView.CompanyName = settings.CompanyName;
            _localView.CompanyUserName = settings.CompanyUserName;
            _localView.CompanyPassword = settings.CompanyPassword;
            // With a resource text of 'Sage 50' and a stored company name of 'Main Office', the
            // title reads 'Sage 50 - Main Office'.
            _localView.Toolbar_Title = Resources.md_ToolBar_Title_Sage50 + " - " + settings.CompanyName;
        }

        /// <summary>
        /// Copies the three form values onto a settings object for the id, checks authorization,
        /// runs a connection test and builds the script for the outcome. Each of the three paths
        /// adds exactly one message box, so the result is never empty.
        /// </summary>
        private string SaveAndTestAndReturnScriptContent(Guid iaId)
        {
            string script = string.Empty;

            // get settings
            IntegrationApplication.Sage50.Settings settings = new IntegrationApplication.Sage50.Settings(iaId);
            settings.CompanyName = _localView.CompanyName;
            settings.CompanyUserName = _localView.CompanyUserName;
            settings.CompanyPassword = _localView.CompanyPassword;
            
            // test connection status
            if (settings.AuthorizationCompleted != true)
            {
                script += Core.Ajax_GetShowInfoMessageBoxScript(Resources.md_MessageBox_Title_ActionRequired, Resources.messagebox_body_AuthorizeInSage50BeforeTest);
                return script;
            }

            // send request
            DateTime requestTimeUtc = DateTime.UtcNow;
            // The token is the current UTC tick count as text, for example '638400000000000000'.
            // It is read separately from requestTimeUtc, so the two values can differ by a few
            // ticks.
            string testToken = DateTime.UtcNow.Ticks.ToString();

            BusinessObjects.Integration.Sage50.Sage50Proxy proxy = new BusinessObjects.Integration.Sage50.Sage50Proxy(iaId);
            BusinessObjects.Integration.Sage50.Sage50Proxy.ConnectionTestResponse response = proxy.TestConnection(requestTimeUtc, testToken);

            // check response
            bool gotResponse = false;
            // A response counts only when it echoes this request's token. Any other token, null
            // included, is reported below as a timeout.
            if (response.Token == testToken)
            {
                gotResponse = true;

                if (response.TestSucceeded)
                {
                    // dispaly success message
                    script += HtmlHelper.GetScriptElementAsString(string.Format(@"toolbar_setTitle(""{0}"");", HttpUtility.JavaScriptStringEncode(settings.CompanyName)));
                    script += Core.Ajax_GetShowInfoMessageBoxScript(Resources.md_MessageBox_Title_Success, Resources.messagebox_body_ConnectionTestSuccessful);

                    return script;
                }
            }

            // display exception message
            script += Core.Ajax_GetShowExceptionMessageBoxScript(Resources.exception_Sage50_ConnectionIssue,
                                                                 gotResponse
                                                                    ? response.TestMessage.Replace("\r\n", "<br />").Replace("\n", "<br />")
                                                                    : Resources.exception_Sage50_ConnectionTestTimedOut);
            return script;
        }

        #endregion

        public override string Ajax_GetNextPage()
        {
            // The detail page has no paging, so a next-page request is rejected.
            throw new NotSupportedException();
        }

        public override string Ajax_GetContent(string targetTypeOptional)
        {
            // check event type
            string eventTypeString = KeyValueUtility.GetEventTypeFromCollection(_formData);
            EventType result;

            // Enum.TryParse also accepts numeric text, so '2' is read as Remove. A number that
            // names no member, such as '7', parses but matches no case and ends with null.
            if (Enum.TryParse(eventTypeString, out result))
            {
                // get integration application id
                Guid? iaId = Sage50Helper.GetIntegrationApplicationFromFormData(_formData);
                IntegrationApplication ia = new IntegrationApplication();
                // Each event needs the id in the form data, because .Value throws when it is
                // absent. loaded records whether a row with that id was found.
                bool loaded = ia.LoadByPrimaryKey(iaId.Value);

                // event
                switch (result)
                {
                    case EventType.SaveAndTest:

                        // save and test
                        return SaveAndTestAndReturnScriptContent(iaId.Value);

                    case EventType.ConfirmRemove:

                        if (loaded)
                        {
                            // sanity
                            if (ia.WorkflowActionCollectionByIntegrationApplicationId.Count > 0)
                            {
                                return Core.Ajax_GetShowExceptionMessageBoxScript(Resources.exception_integration_WorkflowActionExists, string.Empty);
                            }

                            // The confirm box carries __eventType=Remove, so accepting it posts a
                            // Remove event back to this method.
                            return Core.Ajax_GetShowConfirmationMessageBoxScript(Resources.messagebox_title_DisconnectIntegration, Resources.messagebox_body_ConfirmDisconnectAndRemoveIntegration, string.Format("{0}={1}", @"__eventType", EventType.Remove.ToString()));
                        }

                        // If no record was found, the confirm step returns null, the same as an
                        // unknown event.
                        break;

                    case EventType.Remove:

                        if (loaded)
                        {
                            // MarkAsDeleted followed by Save deletes the row. The delete is
                            // skipped for a missing record, but the redirect back to the list
                            // happens either way.
                            ia.MarkAsDeleted();
                            ia.Save();
                        }

                        return Core.Ajax_GetRedirectScript("~/Admin/Integration/Sage50/IntegrationCollection.aspx", false);
                }
            }

            return null;
        }
    }
}
