/*
 * Runs the page where the signed-in user edits their own account. The constructor loads that
 * user's record and options, and for a full page request it also sets field states, visibility and
 * a guidance message on the view. An AJAX post reaches Ajax_GetContent, which validates the
 * substitution input, any PIN change and, when a new password is typed, a re-entry of the current
 * password. It then copies the permitted profile fields and saves everything through
 * SaveUserEntities. Both paths share _editUser, _editUserOptions and _approvalSettings, and every
 * validation throws before any save, so a rejected post persists nothing. Session state carries
 * the reset-password and password-verified flags.
 */
using static Dravobex.ASPNET.Controls.MaterialDesign.Components.Core;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.NetExt.Security.Cryptography;
using EntitySpaces.Core;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text.RegularExpressions;
using System.Web.SessionState;

namespace Dravobex.ContentCentral.WebUI.Users.Management
{
    using Dravobex.ContentCentral.WebUI.Properties;
    public class AddEditUserPresenter : LocalMaterialDesignPresenter
    {
        #region ctor

        /// <summary>
        /// Any failure while loading or setting up the page, including a missing user or options
        /// row, is logged and shown on the view instead of leaving the constructor, so the page can
        /// end up only partly set up.
        /// </summary>
        public AddEditUserPresenter(AddEditUserView_I view, NameValueCollection formData = null, bool isAjax = false)
            : base(view, formData, isAjax)
        {
            _localView = view;

            _session = _localView.GetSessionState();

            try
            {
                InitalizeInstance();

                // Field states and values are set only for a full page render; an AJAX post needs
                // just the loaded entities.
                if (!isAjax)
                {
                    InitalizePage();
                }
            }
            catch (Exception ex)
            {
                _localView.LogAndShowException(ex);
            }
        }

        #endregion ctor

        private AddEditUserView_I _localView;
        private HttpSessionState _session;

        /// <summary>
        /// These hold the signed-in user's rows once InitalizeInstance has loaded them; later edits
        /// are applied to these same instances before saving.
        /// </summary>
        private User _editUser = new User();
        private UserOptions _editUserOptions = new UserOptions();

        /// <summary>
        /// Decides whether the PIN section is shown and checked, and sets the required PIN length.
        /// </summary>
        private ApprovalProcessSettings _approvalSettings = new ApprovalProcessSettings();

        #region Instance

        private void InitalizeInstance()
        {
            // The record edited is always the authenticated user's own; .Value throws when the
            // view has no user ID, and the constructor's catch then reports it.
            Guid userId = _localView.AuthenticatedUser_Id.Value;

            if (!_editUser.LoadByPrimaryKey(userId))
            {
                throw new Exception(string.Format(Resources.exception_user_CannotLoadUserFormat, userId));
            }

            if (!_editUserOptions.LoadByPrimaryKey(userId))
            {
                throw new Exception(string.Format(Resources.exception_user_CannotLoadUserOptionsFormat, userId));
            }

            // Hands the loaded options to the substitution control, which exposes them as
            // UserToEditOptions.
            _localView.UserSubstitution.UserToEditOptions = _editUserOptions;
        }

        #endregion Instance

        #region Page

        private void InitalizePage()
        {
            _localView.VerifyPasswordSectionIsAlwaysVisible = false;

            // A user with an Active Directory ID gets name, email and the password section locked
            // whatever the Allow flags say.
            if (_editUser.ActiveDirectoryId.HasValue)
            {
                _localView.FirstNameIsDisabled = true;
                _localView.LastNameIsDisabled = true;
                _localView.EmailIsDisabled = true;
                _localView.PasswordSectionIsVisible = false;
                _localView.VerifyPasswordSectionIsAlwaysVisible = false;
                _localView.InformationMessage = Resources.user_AddEdit_InfoOrPassChangeAskAdminAD;
            }
            else
            {
                // For local users each Allow flag is a nullable bool read with .Value, so a null
                // flag throws and the constructor reports it.
                if (!_editUser.AllowUpdateProfile.Value)
                {
                    _localView.FirstNameIsDisabled = true;
                    _localView.LastNameIsDisabled = true;
                    _localView.EmailIsDisabled = true;
                }

                if (_editUser.AllowChangePassword.Value)
                {
                    LoginLogoutSettings settings = new LoginLogoutSettings();
                    if (settings.PasswordPolicyEnabled
                        && settings.PasswordPolicyEnforceComplexity)
                    {
                        // Line breaks in the policy text become <br> so the description shows on
                        // several lines when rendered as HTML.
                        _localView.PasswordComplexityDescription = settings.BuildPasswordComplexityDescription().Replace("\r\n", "<br>");
                    }
                }
                else
                {
                    _localView.PasswordSectionIsVisible = false;
                }

                // Each of the four combinations of the two permissions picks one message; e.g.
                // profile allowed and password denied falls through to the last branch and shows
                // UpdateProfileNotPass.
                if (!_editUser.AllowUpdateProfile.Value
                    && !_editUser.AllowChangePassword.Value)
                {
                    _localView.VerifyPasswordSectionIsAlwaysVisible = false;
                    _localView.InformationMessage = Resources.user_AddEdit_InfoOrPassChangeAskAdmin;
                }
                else if (_editUser.AllowUpdateProfile.Value
                         && _editUser.AllowChangePassword.Value)
                {
                    _localView.InformationMessage = Resources.user_AddEdit_UpdateProfileAndPass;
                }
                else if (!_editUser.AllowUpdateProfile.Value)
                {
                    _localView.InformationMessage = Resources.user_AddEdit_UpdatePassNotProfile;
                }
                else if (!_editUser.AllowChangePassword.Value)
                {
                    _localView.InformationMessage = Resources.user_AddEdit_UpdateProfileNotPass;
                }
            }

            _localView.UserName = _editUser.UserName;
            _localView.FirstName = _editUser.FirstName;
            _localView.LastName = _editUser.LastName;
            _localView.Email = _editUser.Email;

            // PIN fields appear only when approvals need a PIN and the user is not a guest; with
            // no stored PIN the old-PIN box is disabled because there is nothing to confirm, and
            // NewPINMaxLength caps input at the configured length.
            if (_approvalSettings.RequirePINForApproval && !_currentUser.IsGuest)
            {
                _localView.OldPINIsDisabled = string.IsNullOrEmpty(_editUser.Pin);
                _localView.NewPINMaxLength = _approvalSettings.PINLength;
            }
            else
            {
                _localView.PinSectionIsVisible = false;
            }
        }

        #endregion Page

        /// <summary>
        /// Builds the success script first, then validates and saves; any exception along the way
        /// means nothing was saved and the script is not returned. The script's close callback
        /// reloads the current page.
        /// </summary>
        private string Ajax_AddEditUserAndReturnContent()
        {
            string successMessage = Ajax_GetShowInfoMessageBoxWithCloseFunctionScript(
                Resources.md_MessageBox_Title_Success
                , Resources.user_AddEdit_UpdateSuccessful
                ,
                "function () {" +
                      Ajax_GetReloadCurrentPageFunctionString()
                + "}");

            string userSubstitutionError;
            // Substitution input is checked before anything else, and its error text becomes the
            // exception message unchanged.
            if (!_localView.UserSubstitution.IsValid(out userSubstitutionError))
            {
                throw new Exception(userSubstitutionError);
            }

            bool userSubstitutionVisible = _localView.UserSubstitution.SubstitutionIsVisible;

            List<esEntity> additionalEntitiesToSave = null;
            UserSubstituteCollection editUserSubstituteCol = null;

            // Substitution settings are taken only when the control is visible; otherwise
            // EnableSubstitute keeps its loaded value, and the collection and extra entities stay
            // null.
            if (userSubstitutionVisible)
            {
                _editUserOptions.EnableSubstitute = _localView.UserSubstitution.IsEnableUserSubstitutionChecked;

                if (_editUserOptions.EnableSubstitute.Value)
                {
                    editUserSubstituteCol = _localView.UserSubstitution.GetUserSubstituteChanges(out additionalEntitiesToSave);
                }
            }

            if (_approvalSettings.RequirePINForApproval && !_currentUser.IsGuest)
            {
                // A PIN change is attempted only if either box has text; leaving both empty keeps
                // the stored PIN.
                if (!string.IsNullOrEmpty(_localView.OldPIN) || !string.IsNullOrEmpty(_localView.NewPIN))
                {
                    // With no stored PIN, any old-PIN entry is accepted; otherwise the SHA-1 hash
                    // of the typed old PIN must equal the stored value.
                    if (string.IsNullOrEmpty(_editUser.Pin) || _editUser.Pin == SHA1.GetHash(_localView.OldPIN))
                    {
                        // Built from the configured length, e.g. PINLength 4 gives ^\d{4}$, which
                        // accepts 0427 and rejects 427, 04271 and 04a7; an empty new PIN also
                        // fails.
                        Regex regex = new Regex("^\\d{" + _approvalSettings.PINLength.ToString() + "}$");
                        if (regex.IsMatch(_localView.NewPIN))
                        {
                            // Only the clear text is set here; it is written later by
                            // _editUser.Save, after the password checks have passed.
                            _editUser.PinClearText = _localView.NewPIN;
                        }
                        else
                        {
                            // NewPIN is invalid (doesn't match the pattern)
                            throw new Exception(
                                string.Format(
                                         Resources.user_AddEdit_PinIsInvalidFormat
                                       , _approvalSettings.PINLength.ToString()));
                        }
                    }
                    else
                    {
                        // OldPIN is incorrect
                        throw new Exception(Resources.user_AddEdit_IncorrectOldPin);
                    }
                }
            }

            if (_editUser.ActiveDirectoryId.HasValue)
            {
                // AD-managed users don't need to verify (re-authentication) to update profile
                // (Admin grants update/change privileges only based on user being able to authenticate)
                // (NOTE: At present no portion of the data is editable by the user, other than the PIN and user options)
                SaveUserEntities(userSubstitutionVisible, editUserSubstituteCol, additionalEntitiesToSave);
            }
            else
            {
                // Text in either password box counts as a change request and triggers
                // re-verification, unless the session marks a reset-password flow.
                bool wantToChangePassword = !string.IsNullOrEmpty(_localView.Password) || !string.IsNullOrEmpty(_localView.PasswordConfirm);
                // The session entry is read as bool?; a missing or non-bool entry counts as false.
                bool isResetPasswordFlow = (_session["IsResetPasswordFlow"] as bool?) ?? false;

                if (wantToChangePassword && !isResetPasswordFlow)
                {
                    // User needs to re-verify as has provided a user password - even if not required - 
                    // if user doesn't cancel then process will attempt to change it
                    // (We do not use authentication token /ticket in cookie to "force" re-login as that is less intuitive
                    // and cause users to lose modified data accidentally)
                    string justTheUserName, justTheDomain;
                    // Re-verification checks the password from the verify box, with null treated
                    // as empty, against the domain-qualified name split into its user and domain
                    // parts.
                    string password = _localView.PasswordVerify ?? "";
                    User.SplitDomainUserName(_localView.AuthenticatedUser_DomainUserName, out justTheUserName, out justTheDomain);
                    AuthenticationResult authResult = User.Authenticate(justTheUserName, justTheDomain, password);

                    // Disabled accounts, wrong passwords and unknown results stop the save with a
                    // message; an expired current password is let through because a new password
                    // is being set.
                    switch (authResult)
                    {
                        case AuthenticationResult.AccountDisabled:
                            throw new Exception(Resources.user_AddEdit_AccountDisabled + "\r\n"
                                                                                      + Resources.user_AddEdit_ContactAdmin);
                        case AuthenticationResult.Failure:
                            throw new Exception(Resources.user_AddEdit_InvalidPassword);
                        case AuthenticationResult.PasswordExpired:
                            if (!wantToChangePassword)
                            {
                                throw new Exception(Resources.user_AddEdit_PasswordExpired);
                            }
                            break;
                        case AuthenticationResult.Success:
                            break;
                        default:
                            throw new Exception(Resources.user_AddEdit_UnknownLoginError + "\r\n"
                                                                                         + Resources.user_AddEdit_ContactAdmin);
                    }

                    // Records in session that the user re-entered their password successfully.
                    _session[WebSessionKeys.WebSession_PasswordVerified_bool] = true;
                }

                // Profile fields are copied only under AllowUpdateProfile; all three must pass the
                // XSS check before any of them is assigned.
                if (_editUser.AllowUpdateProfile.Value)
                {
                    // Allow Update Profile:
                    {
                        if (!(BusinessObjects.Security.StringIsXssSafe(_localView.FirstName)) ||
                            !(BusinessObjects.Security.StringIsXssSafe(_localView.LastName)) ||
                            !(BusinessObjects.Security.StringIsXssSafe(_localView.Email)))
                        {
                            throw new Exception(Resources.exception_PotentiallyUnsafeValues);
                        }

                        _editUser.FirstName = _localView.FirstName;
                        _editUser.LastName = _localView.LastName;
                        _editUser.Email = _localView.Email;
                    }
                }

                // Runs before saving, so any password change made on _editUser is written by the
                // same Save call.
                ChangePasswordHelper.ChangePasswordOnUserIfAppropriate(_editUser, _localView.Password, _localView.PasswordConfirm);
                SaveUserEntities(userSubstitutionVisible, editUserSubstituteCol, additionalEntitiesToSave);

                // The reset-password flag is cleared only after a successful save, so one reset
                // flow covers one update; if saving throws, the flag stays.
                if (isResetPasswordFlow)
                {
                    _session.Remove("IsResetPasswordFlow");
                }
            }

            return successMessage;
        }

        /// <summary>
        /// Saves the options first, then the substitute collection, then the user, and finally the
        /// extra entities from the substitution control. The collection and the extra entities are
        /// touched only when the section is visible and enabled, the same condition under which the
        /// caller filled them, so they are non-null whenever used.
        /// </summary>
        private void SaveUserEntities(bool userSubstitutionVisible, UserSubstituteCollection editUserSubstituteCol, List<esEntity> additionalEntitiesToSave)
        {
            _editUserOptions.Save();
            if (userSubstitutionVisible)
            {
                if (_editUserOptions.EnableSubstitute.Value)
                {
                    editUserSubstituteCol.Save();
                }
            }

            _editUser.Save();

            if (userSubstitutionVisible)
            {
                if (_editUserOptions.EnableSubstitute.Value)
                {
                    foreach (esEntity entity in additionalEntitiesToSave)
                    {
                        entity.Save();
                    }
                }
            }
        }

        #region MaterialDesignPresenter

        /// <summary>
        /// AJAX entry point: targetTypeOptional is not used, and exceptions from the update
        /// propagate to the caller.
        /// </summary>
        public override string Ajax_GetContent(string targetTypeOptional)
        {
            string result = Ajax_AddEditUserAndReturnContent();
            return result;
        }

        #endregion MaterialDesignPresenter
    }
}
