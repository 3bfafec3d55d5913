/*
 * Code-behind for the QuickBooks Online integration detail page, giving a presenter access to its
 * panes, connect link and sandbox checkbox through IntegrationView_I. On a normal load the page
 * passes its query string to IntegrationPresenter as form data. Ajax posts get a separate
 * presenter built over a fresh page instance with the posted form data. The page itself only
 * toggles panes and moves values in and out of controls, so which panes appear is decided by
 * whoever holds the interface.
 */
using System;
using System.Collections.Specialized;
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
using Dravobex.ContentCentral.WebUI.Properties;


namespace Dravobex.ContentCentral.WebUI.Admin.Integration.QuickBooksOnline
{
    /// <summary>
    /// The presenter's view of the page: of its own members, only UseSandbox can be read back,
    /// while the panes and the auth link can only be set.
    /// </summary>
    public interface IntegrationView_I : IViewBase, ILocalSettingsView
    {
        string AuthUrl { set; }

        bool ShowAuthorizationRequiredPane { set; }
        bool ShowSandboxPane { set; }
        bool UseSandbox { get; set; }
        
        bool ShowConnectPane { set; }

        bool ShowConnectedPane { set; }
        bool ShowDisconnectPane { set; }

        bool ShowRemovePane { set; }
    }

    public class Integration : ViewBase, IntegrationView_I
    {
        protected HtmlGenericControl div_authorizationRequired;
        protected HtmlGenericControl div_sandbox;
        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.CheckBox checkbox_UseSandbox;
        protected HtmlGenericControl div_connectToQuickBooks;
        protected HtmlAnchor a_connectToQuickBooks;
        protected HtmlGenericControl div_connected;
        protected HtmlGenericControl div_disconnect;
        protected HtmlGenericControl div_remove;

        /// <summary>
        /// Marks the page as admin-only, gated on the Integrations permission, before any loading
        /// runs.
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

            // The presenter is created last, after base loading and the layout mode, and takes the
            // query string as its form data.
            _presenter = new IntegrationPresenter(this, Request.QueryString);
        }

        public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
        {
            // Ajax calls are served by a new page object rather than this one, with isAjax true so
            // the presenter knows it is handling a post.
            IntegrationPresenter presenter = new IntegrationPresenter(new Integration(), formData, true);
            return presenter;
        }

        public bool ShowAuthorizationRequiredPane
        {
            set
            {
                // Each pane setter toggles Visible on one container, and a server control with
                // Visible false is not rendered at all.
                div_authorizationRequired.Visible = value;
            }   
        }

        public bool ShowConnectPane
        {
            set
            {
                div_connectToQuickBooks.Visible = value;
            }
        }

        public bool ShowConnectedPane
        {
            set
            {
                div_connected.Visible = value;
            }
        }

        public bool ShowDisconnectPane
        {
            set
            {
                div_disconnect.Visible = value;
            }
        }

        public bool ShowRemovePane
        {
            set
            {
                div_remove.Visible = value;
            }
        }

        public bool ShowSandboxPane
        {
            set
            {
                div_sandbox.Visible = value;
            }
        }

        public string AuthUrl
        {
            set
            {
                // The auth URL becomes the href of the connect anchor.
                a_connectToQuickBooks.HRef = value;
            }
        }

        public bool UseSandbox
        {
            // The getter reads through ComponentHelper with the posted form data and the
            // checkbox's field name; the setter only changes the rendered control.
            get { return ComponentHelper.GetCheckBoxValue(_formData, checkbox_UseSandbox, "checkbox_UseSandbox"); }
            set { checkbox_UseSandbox.Checked = value; }
        }
    }
}
