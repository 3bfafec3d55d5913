/*
 * Registration page that acts as the view for a RegisterPresenter. The presenter fills and
 * configures the page through the Register_View_I setters, and the page passes submitted form
 * values back to it. A new presenter is created on every request in OnLoad. The submit handler
 * runs later in the page lifecycle, so it always finds _localPresenter set.
 */
using System;
using System.Web.UI;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;

namespace Dravobex.ContentCentral.WebUI
{
    public partial class Register : MaterialDesignPage, Register_View_I
    {
        /// <summary>
        /// Holds the presenter with its concrete type so HandleSubmit can be called. The same
        /// object is also stored in the inherited _presenter field.
        /// </summary>
        private RegisterPresenter _localPresenter;

        #region Protected UI Controls

        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.Core md_core;
        protected System.Web.UI.HtmlControls.HtmlImage img_logo;
        protected System.Web.UI.WebControls.Literal literal_pill;
        protected System.Web.UI.WebControls.Literal literal_headline;
        protected System.Web.UI.WebControls.Literal literal_bodyText;
        protected System.Web.UI.WebControls.Panel panel_notReady;
        protected System.Web.UI.WebControls.Panel panel_info;
        protected System.Web.UI.WebControls.Literal literal_info;
        protected System.Web.UI.WebControls.Panel panel_form;
        protected System.Web.UI.WebControls.Panel panel_error;
        protected System.Web.UI.WebControls.Literal literal_error;
        protected System.Web.UI.WebControls.TextBox textbox_companyName;
        protected System.Web.UI.WebControls.TextBox textbox_contactEmail;
        protected System.Web.UI.WebControls.TextBox textbox_contactPhone;
        protected System.Web.UI.WebControls.Button button_submit;
        protected System.Web.UI.WebControls.Panel panel_backToLogin;

        #endregion

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            _localPresenter = new RegisterPresenter(this, null, false);
            this._presenter = _localPresenter;

            // PopulateView runs only on the first GET. On a postback the text boxes keep the
            // values the user posted instead of being reset.
            if (!IsPostBack)
            {
                _localPresenter.PopulateView();
            }
        }

        protected void button_submit_Click(object sender, EventArgs e)
        {
            // The raw text box values go to the presenter unchanged; any validation or trimming is
            // left to HandleSubmit.
            RegisterPresenter.SubmitResult submitResult = _localPresenter.HandleSubmit(
                textbox_companyName.Text,
                textbox_contactEmail.Text,
                textbox_contactPhone.Text);

            if (submitResult.SaveSucceeded)
            {
                // Passing true ends the response right after the redirect, so nothing after this
                // line runs on success.
                Response.Redirect("~/Login.aspx", true);
            }
            else
            {
                // On failure the page re-renders with the user's input still in place and the
                // message shown through the setter below.
                ErrorMessage = submitResult.ErrorMessage;
            }
        }

        #region Register_View_I Members

        public string Headline
        {
            // A null value becomes an empty string, and the text is HTML-encoded, so presenter
            // strings can't inject markup into the literal.
            set { literal_headline.Text = Server.HtmlEncode(value ?? string.Empty); }
        }

        public string BodyText
        {
            set { literal_bodyText.Text = Server.HtmlEncode(value ?? string.Empty); }
        }

        public string ErrorMessage
        {
            set
            {
                string msg = value ?? string.Empty;
                // With no error panel the setter does nothing at all, not even setting the
                // literal.
                if (panel_error == null) return;

                // An empty or null message hides the panel and clears the literal, so assigning an
                // empty string is how an earlier error is removed.
                if (string.IsNullOrEmpty(msg))
                {
                    panel_error.Visible = false;
                    if (literal_error != null)
                        literal_error.Text = string.Empty;
                }
                else
                {
                    panel_error.Visible = true;
                    if (literal_error != null)
                        literal_error.Text = Server.HtmlEncode(msg);
                }
            }
        }

        public string InfoMessage
        {
            set
            {
                string msg = value ?? string.Empty;
                // Follows the same rules as ErrorMessage: empty or null hides and clears the info
                // panel, and text is encoded.
                if (panel_info == null) return;

                if (string.IsNullOrEmpty(msg))
                {
                    panel_info.Visible = false;
                    if (literal_info != null)
                        literal_info.Text = string.Empty;
                }
                else
                {
                    panel_info.Visible = true;
                    if (literal_info != null)
                        literal_info.Text = Server.HtmlEncode(msg);
                }
            }
        }

        public bool ShowDeviceIdNotReadyMessage
        {
            set
            {
                if (panel_notReady != null)
                    panel_notReady.Visible = value;
                // Setting true hides the form, but setting false only hides the notice and does
                // not make the form visible again.
                if (value && panel_form != null)
                    panel_form.Visible = false;
            }
        }

        public string CompanyName
        {
            set
            {
                // Null becomes an empty string; a missing control is skipped without error.
                if (textbox_companyName != null)
                    textbox_companyName.Text = value ?? string.Empty;
            }
        }

        public string ContactEmail
        {
            set
            {
                if (textbox_contactEmail != null)
                    textbox_contactEmail.Text = value ?? string.Empty;
            }
        }

        public string ContactPhone
        {
            set
            {
                if (textbox_contactPhone != null)
                    textbox_contactPhone.Text = value ?? string.Empty;
            }
        }

        public bool ReadOnly
        {
            // True disables all three inputs and hides the submit button rather than disabling it,
            // so a read-only view offers no submit action.
            set
            {
                if (textbox_companyName != null)
                    textbox_companyName.Enabled = !value;
                if (textbox_contactEmail != null)
                    textbox_contactEmail.Enabled = !value;
                if (textbox_contactPhone != null)
                    textbox_contactPhone.Enabled = !value;
                if (button_submit != null)
                    button_submit.Visible = !value;
            }
        }

        public bool ShowBackToLoginLink
        {
            set
            {
                if (panel_backToLogin != null)
                    panel_backToLogin.Visible = value;
            }
        }

        #endregion
    }
}
