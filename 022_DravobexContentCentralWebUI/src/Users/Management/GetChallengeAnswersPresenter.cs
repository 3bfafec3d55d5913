/*
 * Handles both purposes of the security challenge control. Construction outside Ajax fills the
 * view: it writes the purpose into the hidden field, sets the description and close-button text,
 * and in validate mode sets the three questions from stored answers or from fixed defaults.
 * Ajax_GetContent checks the posted questions and answers. For define, it replaces the user's
 * stored answers and hides the action box. For validate, it checks each answer, logs the user in,
 * marks the session for the reset-password flow and redirects to the profile page. VerifyLogin
 * skips the base check in validate mode, because the user is not logged in yet.
 */
using System;
using System.Collections.Specialized;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Controls;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using System.Web;

namespace Dravobex.ContentCentral.WebUI.Users.Management
{
    public class GetChallengeAnswersPresenter
        : LocalUserControlMaterialDesignPresenter
    {
        // M: Constructor
        public GetChallengeAnswersPresenter(GetChallengeAnswersView_I view, NameValueCollection formData = null, bool isAjax = false)
            : base(view, formData, isAjax)
        {
            _localView = view;

            // Resolved on every path, Ajax included, so posted form data must carry the "_purpose"
            // hidden field written just below.
            _purpose = GetChallengeAnswersHelper.GetPurpose(formData);

            if (!isAjax) // *** NOT Ajax ***
            {
                _localView.Purpose = _purpose.ToString();

                switch (_purpose)
                {
                    case GetChallengeAnswersHelper.PurposeType.define:
                        _localView.Description = Properties.Resources.securitychallenge_Description_define;
                        _localView.CloseButtonText = Properties.Resources.button_SKIP;

                        break;

                    case GetChallengeAnswersHelper.PurposeType.validate:
                        // AllowChangePassword is read with .Value. A user who may not change their
                        // password is stopped here, before any question is shown.
                        if (!_currentUser.AllowChangePassword.Value)
                            throw new Exception(Properties.Resources.exception_ForgotPassword_PleaseContactYourAdministrator);

                        _localView.Description = Properties.Resources.securitychallenge_Description_validate;
                        _localView.CloseButtonText = Properties.Resources.button_CLOSE;

                        // Falls back to Guid.Empty when there is no current user.
                        Guid userId = (_currentUser == null) ? Guid.Empty : _currentUser.Id.Value;

                        UserChallengeItemCollection answers = new UserChallengeItemCollection();

                        // Stored questions are used only if loading succeeds and at least
                        // _requiredAnswers items exist. For example, with 3 required and 4 stored,
                        // answers[0] to answers[2] fill Question1 to Question3 and the fourth is
                        // ignored. Index values above 2 are ignored by the default case.
                        if (answers.LoadAllForUser(userId) && (answers.Count >= UserChallengeItem._requiredAnswers))
                        {
                            for (int i = 0; i < UserChallengeItem._requiredAnswers; i++)
                            {
                                switch (i)
                                {
                                    case 0:
                                        _localView.Question1 = answers[i].Question;
                                        break;

                                    case 1:
                                        _localView.Question2 = answers[i].Question;
                                        break;

                                    case 2:
                                        _localView.Question3 = answers[i].Question;
                                        break;

                                    default:
                                        break;
                                }
                            }
                        }
                        else
                        {
                            // With too few stored answers, fixed questions are shown instead.
                            // AnswerPasses later decides against the stored data.
                            for (int i = 0; i < UserChallengeItem._requiredAnswers; i++)
                            {
                                switch (i)
                                {
                                    case 0:
                                        _localView.Question1 = UserChallengeItem.QuestionType.ThirdGradeTeacher;
                                        break;

                                    case 1:
                                        _localView.Question2 = UserChallengeItem.QuestionType.ChildhoodHero;
                                        break;

                                    case 2:
                                        _localView.Question3 = UserChallengeItem.QuestionType.JohnsMiddleName;
                                        break;

                                    default:
                                        break;
                                }
                            }
                        }

                        break;
                }
            }
        }

        // M: VerifyLogin
        protected override bool VerifyLogin()
        {
            GetChallengeAnswersHelper.PurposeType purpose = GetChallengeAnswersHelper.GetPurpose(_formData);

            if (purpose == GetChallengeAnswersHelper.PurposeType.validate)
                return true; // *** CLIENT WILL NOT BE LOGGED IN AT THIS POINT; ALWAYS SKIP HERE

            // The define purpose and any other purpose use the base login check.
            return base.VerifyLogin();
        }

        // P: _localView
        private GetChallengeAnswersView_I _localView { get; set; }

        // M: Ajax_GetContent
        public override string Ajax_GetContent(string targetTypeOptional)
        {
            #region Validate

            // This check runs before the duplicate check below, which reads .Value on all three
            // questions and would throw InvalidOperationException on an unselected one.
            if ((_purpose == GetChallengeAnswersHelper.PurposeType.define) && (!_localView.Question1.HasValue || !_localView.Question2.HasValue || !_localView.Question3.HasValue))
                throw new Exception(Properties.Resources.exception_securitychallenge_YouMustSelectAndAnswerThreeQuestions);

            // For example, Question1 = Question3 = ChildhoodHero is rejected, even when Question2
            // differs.
            if ((_purpose == GetChallengeAnswersHelper.PurposeType.define) && ((_localView.Question1.Value == _localView.Question2.Value) || (_localView.Question1.Value == _localView.Question3.Value) || (_localView.Question2.Value == _localView.Question3.Value)))
                throw new Exception(Properties.Resources.exception_securitychallenge_YouMustSelectThreeDifferentQuestions);

            // The empty-answer check applies to both purposes.
            if (string.IsNullOrEmpty(_localView.Answer1) || string.IsNullOrEmpty(_localView.Answer2) || string.IsNullOrEmpty(_localView.Answer3))
                throw new Exception(Properties.Resources.exception_securitychallenge_YouMustAnswerAllThreeQuestions);

            #endregion

            Guid userId = (_currentUser == null) ? Guid.Empty : _currentUser.Id.Value;

            switch (_purpose)
            {
                case GetChallengeAnswersHelper.PurposeType.define:
                    // Existing answers are deleted first and positions 1 to 3 are added, so define
                    // replaces the whole set instead of adding to it.
                    UserChallengeItem.DeleteAllForUser(userId);
                    UserChallengeItem.AddForUser(userId, 1, _localView.Question1.Value, _localView.Answer1);
                    UserChallengeItem.AddForUser(userId, 2, _localView.Question2.Value, _localView.Answer2);
                    UserChallengeItem.AddForUser(userId, 3, _localView.Question3.Value, _localView.Answer3);

                    return ASPNET.Controls.MaterialDesign.Components.Core.Ajax_GetHideActionBoxScript();

                case GetChallengeAnswersHelper.PurposeType.validate:
                    // Each question is passed to AnswerPasses as its integer value. A single wrong
                    // answer fails the whole attempt with one message that does not say which
                    // answer failed.
                    if (!UserChallengeItem.AnswerPasses(userId, (int)_localView.Question1.Value, _localView.Answer1) || !UserChallengeItem.AnswerPasses(userId, (int)_localView.Question2.Value, _localView.Answer2) || !UserChallengeItem.AnswerPasses(userId, (int)_localView.Question3.Value, _localView.Answer3))
                        throw new Exception(Properties.Resources.exception_securitychallenge_OneOrMoreAnswersAreIncorrect);

                    // Accounts with MFA enabled are refused after their answers pass and before
                    // any login happens.
                    if (_currentUser.IsMfaEnabled)
                        throw new Exception("Your account has multi-factor authentication enabled. Please use your authenticator app to sign in, or contact your administrator to reset MFA.");

                    // *** CREDENTIALS ARE STILL OK; LET CLIENT IN ***
                    ContentCentral.WebUI.Security.Authentication.LoginUser(_currentUser, false, false);

                    // The session flag and the isResetPasswordFlow=1 query value in the redirect
                    // both mark the request as a password reset.
                    HttpContext.Current.Session["IsResetPasswordFlow"] = true;

                    // Records in session that MFA setup is needed when the login settings require
                    // MFA.
                    var mfaChallengeSettings = new ContentCentral.BusinessObjects.XmlKeyedSection.LoginLogoutSettings();
                    if (mfaChallengeSettings.MfaRequired && !_currentUser.IsMfaEnabled)
                        System.Web.HttpContext.Current.Session[Base.WebSessionKeys.WebSession_MfaSetupRequired_bool] = true;

                    // The returned script shows a message box, and closing it redirects to the
                    // profile page in reset-password mode.
                    return ASPNET.Controls.MaterialDesign.Components.Core.Ajax_GetShowInfoMessageBoxWithCloseRedirectScript(Properties.Resources.messagebox_title_ResetPassword, Properties.Resources.messagebox_body_ResetPasswordOnFollowingPage, "~/User/Management/AddEditUser.aspx?isResetPasswordFlow=1");
            }

            // Reached only when _purpose holds a value other than define or validate.
            return null;
        }

        // P: _purpose
        private GetChallengeAnswersHelper.PurposeType _purpose { get; set; }
    }
}
