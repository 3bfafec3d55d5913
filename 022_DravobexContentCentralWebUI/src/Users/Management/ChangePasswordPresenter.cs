/*
 * Drives the password-change action box. On a normal render, the constructor fills in the expiry
 * description, the complexity rules converted to HTML line breaks, and the domain and user name
 * taken from the login-page session. On an Ajax post, Ajax_GetContent checks the posted fields and
 * authenticates with the current password. Only a success or expired-password result goes on to
 * apply the new password through ChangePasswordHelper, save and log. It then returns client
 * scripts, while any other result records a rejected login and throws.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.Security;
using System;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.WebUI.Users.Management
{
    using Dravobex.ContentCentral.WebUI.Properties;
    public class ChangePasswordPresenter : LocalUserControlMaterialDesignPresenter
    {
        public ChangePasswordPresenter(ChangePasswordView_I view, NameValueCollection formData = null, bool isAjax = false) : base(view, formData, isAjax) 
        {
            _localView = view;

            if (!isAjax)
            {
                _localView.Description = Resources.user_AddEdit_PasswordExpired;

                var loginSettings = new LoginLogoutSettings();
                _localView.PasswordComplexityDescription = loginSettings.BuildPasswordComplexityDescription().Replace("\r\n", "<br>");

                // The cast goes through object because the interface type is not statically a
                // UserControl. If the view is not a UserControl, the cast throws.
                var parentUserControl = (UserControl)(object)_localView;
                Guid unused2;
                string domain, username;
                // Only the domain and user name out values are used here. The returned user and
                // the Guid are discarded.
                var unused3 = GetChallengeAnswersHelper.GetUserForUnauthenticatedSessionFromLoginPage(parentUserControl.Request, parentUserControl.Session, out unused2, out domain, out username);
                _localView.UserDomainName = domain;
                _localView.UserName = username;
            }
        } 

        /// <summary>
        /// Always true, so the presenter does not require an authenticated session.
        /// </summary>
        protected override bool VerifyLogin() { return true; }
        
        public override string Ajax_GetContent(string targetTypeOptional)
        {
            // Errors are reported by throwing with a resource message rather than returning a
            // script.
            if (string.IsNullOrEmpty(_localView.CurrentPassword) || string.IsNullOrEmpty(_localView.NewPassword) || string.IsNullOrEmpty(_localView.NewPasswordConfirm))
            {
                throw new Exception(Resources.exception_changepassword_AllFieldsAreRequired);
            }

            if (_localView.NewPassword != _localView.NewPasswordConfirm)
            {
                throw new Exception(Resources.exception_Exception_PasswordsDoNotMatch);
            }

            // The identity comes from the hidden fields posted back with the form, checked against
            // the current password typed by the user.
            AuthenticationResult result = User.Authenticate(_localView.UserDomainName, _localView.UserName, _localView.CurrentPassword);
            switch (result)
            {
                case AuthenticationResult.Success:
                // An expired password still proves the caller knows the current password, which is
                // the situation this screen handles.
                case AuthenticationResult.PasswordExpired:
                    var user = new User();
                    user.LoadByOptionalDomainAndUsername(_localView.UserDomainName, _localView.UserName);

                    var passwordWasChanged = ChangePasswordHelper.ChangePasswordOnUserIfAppropriate(user, _localView.NewPassword, _localView.NewPasswordConfirm);
                    // Save is called whether or not the helper changed the password. The log entry
                    // below is written only when it returns true.
                    user.Save();

                    if (passwordWasChanged)
                    {
                        var parentUserControl = (UserControl) (object) _localView;
                        LogEntry.WriteUserAdminEvent(LogEntry.ActionType.UserAdministration, user, parentUserControl.Request.UserHostAddress, string.Format("Reset password via account recovery: {0}", user.DomainUserName));
                    }

                    // Closes the action box and shows a success message that tells the user to log
                    // in with the new password.
                    return Core.Ajax_GetHideActionBoxScript()
                        + Core.Ajax_GetShowInfoMessageBoxScript(Resources.md_MessageBox_Title_Success, Resources.changepassword_PasswordUpdatedPleaseLogin);
                        
                default:
                    // Every other authentication result records a rejected login under the posted
                    // user name, then throws.
                    Authentication.RecordRejectedLogin(HttpContext.Current, null, _localView.UserName, "Failure", null, "Login", true);
                    throw new Exception(Resources.user_AddEdit_InvalidPassword);
            }
        }

        #region private vars managed through interface
        private ChangePasswordView_I _localView { get;  set; }
        #endregion
    }
}
