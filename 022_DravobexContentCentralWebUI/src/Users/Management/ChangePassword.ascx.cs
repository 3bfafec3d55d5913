/*
 * Declares the view contract for a password-change action box, a static helper that validates and
 * applies a new password, and the user control that implements the view for a caller who is not
 * yet logged in. OnInit turns off the login check and sets up the session from the login page
 * before base initialization runs. On a normal render, OnLoad builds a presenter from the query
 * string, and the view's setters write text and hidden identity fields. On an Ajax post,
 * Ajax_GetPresenter builds a fresh control over the posted form data, so every getter reads from
 * _formData through ComponentHelper.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;
using Dravobex.ContentCentral.WebUI.Security;
using System;
using System.Collections.Specialized;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX;

namespace Dravobex.ContentCentral.WebUI.Users.Management
{
    using Dravobex.ContentCentral.WebUI.Properties;
    /// <summary>
    /// Setter-only members push display text into the control. Getter-only members read what the
    /// user submitted. Domain and user name go both ways so the identity written at render comes
    /// back with the Ajax post.
    /// </summary>
    public interface ChangePasswordView_I : IUserControlViewBase
    {
        string Purpose { set; }
        string Description { set; }
        string CloseButtonText { set; }
        string PasswordComplexityDescription { set; }
        string CurrentPassword { get; }
        string NewPassword { get; }
        string NewPasswordConfirm { get; }
        string UserDomainName { get; set; }
        string UserName { get; set; }
    }

    static class ChangePasswordHelper
    {
        public static string GetStartChangePasswordScript()
        {
            return "action_changePassword_Start();";
        }

        /// <summary> Returns true if the password was changed, or false if it was not (e.g. if not permitted on this account). </summary>
        public static bool ChangePasswordOnUserIfAppropriate(User user, string newPassword, string newPasswordConfirm)
        {
            // An empty new password, or an account that may not change its password, returns false
            // before any validation. No exception is thrown in that case.
            if (user.AllowChangePassword.Value && newPassword != string.Empty)
            {
                string validationError = GetPasswordValidationError(user, newPassword, newPasswordConfirm);
                if (validationError != null)
                {
                    // Turns CRLF into <br> so that multi-line messages, such as complexity rules,
                    // show as separate lines when displayed as HTML.
                    throw new Exception(validationError.Replace("\r\n", "<br>"));
                }
                
                // Only sets the value on the object in memory. The caller must call Save for the
                // change to persist.
                user.PassWordClearText = newPassword;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks run in a fixed order: both fields present, exact ordinal match, complexity, then
        /// different from the current password. The first failure's message is returned, and null
        /// means valid. For example, "Secret1" against "secret1" fails at the match step, because
        /// ordinal comparison is case-sensitive.
        /// </summary>
        public static string GetPasswordValidationError(User user, string password, string confirmation)
        {
            if (string.IsNullOrEmpty(password) || string.IsNullOrEmpty(confirmation))
            {
                return Resources.exception_changepassword_AllFieldsAreRequired;
            }

            if (!string.Equals(password, confirmation, StringComparison.Ordinal))
            {
                return Resources.user_AddEdit_PasswordDoNotMatch;
            }

            string message;
            if (!LoginLogoutSettings.DoesPasswordMeetComplexityRequirements(password, out message))
            {
                return message;
            }

            // A throwaway User turns the clear text into UserPass the same way the real user's
            // stored value was produced. Comparing the two catches reuse of the current password
            // without reading it in clear text.
            var newUser = new User {PassWordClearText = password};
            if (string.Equals(newUser.UserPass, user.UserPass, StringComparison.Ordinal))
            {
                return Resources.user_AddEdit_NewPasswordMustBeDifferentFromCurrent;
            }

            return null;
        }
    }

    public class ChangePassword : UserControlViewBase, ChangePasswordView_I
    {
        protected HtmlInputHidden actionbox_title;
        protected HtmlInputHidden _purpose;
        protected HtmlGenericControl div_description;
        protected HtmlInputHidden hidden_userDomainName;
        protected HtmlInputHidden hidden_userName;
        protected ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_passwordCurrent;
        protected ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_passwordNew;
        protected HtmlGenericControl div_passwordComplexityDescription;
        protected ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_passwordNewVerify;
        protected HtmlGenericControl __actionbox_footertext;
        protected ASPNET.Controls.MaterialDesign.Components.ASCX.ButtonGroup __actionbox_buttons;

        protected override void OnInit(EventArgs e)
        {
            // Set before base.OnInit runs, so the flag is already in place during base
            // initialization.
            SkipVerifyLogin = true;

            // Session is not yet authenticated at login page time, but we still need
            // to supply this user's identity so the password can be verified.
            GetChallengeAnswersHelper.InitializeUnauthenticatedSessionFromLoginPage(Request, Session);
            // Base initialization follows the session setup above, so it sees the identity placed
            // there.
            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            
            _presenter = new ChangePasswordPresenter(this, Request.QueryString); 
        }

        public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
        {
            // Builds a new, unrendered control, so its server controls hold no posted state. The
            // presenter's reads depend on formData passed through the constructor.
            return new ChangePasswordPresenter(new ChangePassword(), formData, true);
        }

        #region interface
        public string Purpose { set { _purpose.Value = value; } }
        public string Description { set { div_description.InnerText = value; } }
        /// <summary>
        /// If no button has the id "button_close", the text is silently dropped.
        /// </summary>
        public string CloseButtonText { set { var b = __actionbox_buttons.GetButtonById("button_close"); if (b != null) { b.Text = value; } } }
        public string PasswordComplexityDescription
        {
            set       
            {
                div_passwordComplexityDescription.InnerHtml = value;
                // Hides the complexity block entirely when there is no text to show.
                div_passwordComplexityDescription.Visible = !string.IsNullOrEmpty(value);
            }
        }

        /// <summary>
        /// The final false argument is passed the same way for all three password boxes.
        /// </summary>
        public string CurrentPassword { get { return ComponentHelper.GetTextBoxValue(_formData, textbox_passwordCurrent, "textbox_passwordCurrent", false); } }
        public string NewPassword { get { return ComponentHelper.GetTextBoxValue(_formData, textbox_passwordNew, "textbox_passwordNew", false); } }
        public string NewPasswordConfirm { get { return ComponentHelper.GetTextBoxValue(_formData, textbox_passwordNewVerify, "textbox_passwordNewVerify", false); } }
        
        public string UserDomainName { get { return ComponentHelper.GetInputHiddenValue(_formData, hidden_userDomainName, "hidden_userDomainName"); } set { hidden_userDomainName.Value = value; } }
        public string UserName { get { return ComponentHelper.GetInputHiddenValue(_formData, hidden_userName, "hidden_userName"); } set { hidden_userName.Value = value; } }
        #endregion
    }
}
