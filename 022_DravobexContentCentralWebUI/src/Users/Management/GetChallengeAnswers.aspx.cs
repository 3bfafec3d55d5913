/*
 * A user control and its static helper let a user either define three security challenge answers
 * or answer them to regain access. The purpose ("define" or "validate") comes from the "_purpose"
 * key, first in the query string and later in the posted form via the hidden field. In validate
 * mode, OnInit turns off login verification and puts a user id and domain user name into session,
 * built from the login page's query values, before base initialization runs. OnLoad binds the
 * three question combo boxes and creates the presenter. The Ajax path builds a fresh control and
 * presenter from the posted form data. Question getters parse posted combo box values, and
 * question setters fix a question and lock its combo box.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.Model.Utility;

namespace Dravobex.ContentCentral.WebUI.Users.Management
{
    #region User Control

    public partial class GetChallengeAnswers
        : UserControlViewBase, GetChallengeAnswersView_I
    {
        /// <summary>
        /// All of this runs before base.OnInit, so base initialization already sees SkipVerifyLogin
        /// set and the session entries in place.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            // GetPurpose throws when "_purpose" is missing or does not parse, so the control
            // cannot initialize without a valid purpose in the query string.
            GetChallengeAnswersHelper.PurposeType purpose = GetChallengeAnswersHelper.GetPurpose(Request.QueryString);

            if (purpose == GetChallengeAnswersHelper.PurposeType.validate)
            {
                SkipVerifyLogin = true;

                // The session receives Guid.Empty as the user id when the login page's name and
                // domain match no user.
                GetChallengeAnswersHelper.InitializeUnauthenticatedSessionFromLoginPage(Request, Session);
            }

            base.OnInit(e);
        }

        // M: OnLoad
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The presenter is created before the combo boxes are bound. Its constructor may call
            // the question setters, which select a value and disable each box.
            _presenter = new GetChallengeAnswersPresenter(this, Request.QueryString);

            // Each combo box gets its own enum data source instance and is bound on every load.
            odcb_question1.DataSource = new OnDemandComboBoxEnumDataSource<UserChallengeItem.QuestionType>(UserChallengeItem.QuestionType._null);
            odcb_question1.DataBind();

            odcb_question2.DataSource = new OnDemandComboBoxEnumDataSource<UserChallengeItem.QuestionType>(UserChallengeItem.QuestionType._null);
            odcb_question2.DataBind();

            odcb_question3.DataSource = new OnDemandComboBoxEnumDataSource<UserChallengeItem.QuestionType>(UserChallengeItem.QuestionType._null);
            odcb_question3.DataBind();
        }

        // M: Ajax_GetPresenter
        public override MaterialDesignPresenter Ajax_GetPresenter(System.Collections.Specialized.NameValueCollection formData)
        {
            // The Ajax presenter uses a new control instance and the posted form. With isAjax
            // true, its constructor skips every view setter and only resolves the purpose.
            return new GetChallengeAnswersPresenter(new GetChallengeAnswers(), formData, true);
        }

        #region GetChallengeAnswersView_I

        // P: Purpose
        public string Purpose { set { _purpose.Value = value; } }

        // P: Description
        public string Description { set { div_description.InnerText = value; } }

        // P: CloseButtonText
        public string CloseButtonText
        {
            set
            {
                // If the button group has no "button_close" button, the text is not applied.
                ASPNET.Controls.MaterialDesign.Components.Button button = __actionbox_buttons.GetButtonById("button_close");

                if (button != null)
                    button.Text = value;
            }
        }

        // P: Question1
        public UserChallengeItem.QuestionType? Question1
        {
            get
            {
                // Reads the posted selection from _formData by id, not from the server control, so
                // it only reflects a submitted form; a missing entry gives null.
                OnDemandComboBoxValue value = ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox.OnDemandComboBox.GetSelectedValueByFormDataAndId(_formData, "odcb_question1");

                UserChallengeItem.QuestionType type;

                // A posted enum name such as "ChildhoodHero" returns that member. A missing or
                // unparsable value returns null. Enum.TryParse also accepts integer strings.
                if ((value != null) && Enum.TryParse<UserChallengeItem.QuestionType>(value.Value, out type))
                    return type;
                else
                    return null;
            }
            set
            {
                // The setter reads value.Value, so assigning null throws
                // InvalidOperationException. It stores the localized description as display text
                // and the enum name as the value, which is the form the getter parses back.
                odcb_question1.SetSelectedValue(new OnDemandComboBoxValue(value.Value.GetLocalizedDescription(false), value.Value.ToString()));

                // Once the presenter sets a question, the box is disabled so the shown question
                // stays as given.
                odcb_question1.IsDisabled = true;
            }
        }

        // P: Question2
        public UserChallengeItem.QuestionType? Question2
        {
            get
            {
                OnDemandComboBoxValue value = ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox.OnDemandComboBox.GetSelectedValueByFormDataAndId(_formData, "odcb_question2");

                UserChallengeItem.QuestionType type;

                if ((value != null) && Enum.TryParse<UserChallengeItem.QuestionType>(value.Value, out type))
                    return type;
                else
                    return null;
            }
            set
            {
                // Same display/value pairing and precondition as Question1.
                odcb_question2.SetSelectedValue(new OnDemandComboBoxValue(value.Value.GetLocalizedDescription(false), value.Value.ToString()));

                odcb_question2.IsDisabled = true;
            }
        }

        // P: Question3
        public UserChallengeItem.QuestionType? Question3
        {
            get
            {
                OnDemandComboBoxValue value = ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox.OnDemandComboBox.GetSelectedValueByFormDataAndId(_formData, "odcb_question3");

                UserChallengeItem.QuestionType type;

                if ((value != null) && Enum.TryParse<UserChallengeItem.QuestionType>(value.Value, out type))
                    return type;
                else
                    return null;
            }
            set
            {
                odcb_question3.SetSelectedValue(new OnDemandComboBoxValue(value.Value.GetLocalizedDescription(false), value.Value.ToString()));

                odcb_question3.IsDisabled = true;
            }
        }

        // P: Answer1
        public string Answer1
        {
            get
            {
                // Answers are read from posted form data. An absent field comes back as whatever
                // the helper returns for it, and the presenter treats null or empty as unanswered.
                return Dravobex.ContentCentral.WebUI.MaterialDesign.Utility.ComponentHelper.GetTextBoxValue(_formData, textbox_answer1, "textbox_answer1");
            }
        }

        // P: Answer2
        public string Answer2
        {
            get
            {
                return Dravobex.ContentCentral.WebUI.MaterialDesign.Utility.ComponentHelper.GetTextBoxValue(_formData, textbox_answer2, "textbox_answer2");
            }
        }

        // P: Answer3
        public string Answer3
        {
            get
            {
                return Dravobex.ContentCentral.WebUI.MaterialDesign.Utility.ComponentHelper.GetTextBoxValue(_formData, textbox_answer3, "textbox_answer3");
            }
        }

        #endregion
    }

    #endregion

    #region Helper

    /// <summary>
    /// Helpers shared by this control and its presenter: resolving the purpose, prompting a
    /// logged-in user to define answers, and preparing session for a user who has not logged in.
    /// </summary>
    internal static class GetChallengeAnswersHelper
    {
        /// <summary>
        /// Used both as the query string key and as the id of the hidden field that the Purpose
        /// setter writes. That is how Ajax posts carry the purpose back.
        /// </summary>
        public static readonly string _key_purpose = "_purpose";

        // T: PurposeType
        public enum PurposeType
        {
            define,
            validate
        }

        // M: GetPurpose
        public static PurposeType GetPurpose(System.Collections.Specialized.NameValueCollection formData)
        {
            PurposeType purpose;

            // Parsing is case-sensitive: "validate" gives validate, while "Validate" fails and
            // throws. A missing key throws the same exception.
            if ((formData[_key_purpose] == null) || !Enum.TryParse<PurposeType>(formData[_key_purpose], out purpose))
                throw new Exception(Properties.Resources.exception_securitychallenge_CannotDeterminePurpose);

            return purpose;
        }

        // M: StartDefineChallengeAnswerIfNeeded
        public static void StartDefineChallengeAnswerIfNeeded(ViewBase view)
        {
            ContentCentral.BusinessObjects.XmlKeyedSection.LoginLogoutSettings settings = new ContentCentral.BusinessObjects.XmlKeyedSection.LoginLogoutSettings();

            // The prompt is only considered when the forgotten-password handler and
            // question/answer challenges are both enabled in settings.
            if (settings.AllowForgottenPasswordHandler && settings.UseQuestionAnswerChallenge)
            {
                // Requires an authenticated user, because AuthenticatedUser_Id.Value throws on
                // null. The client script is queued only when the user lacks the required answers.
                if (!UserChallengeItem.UserHasRequiredAnswers(view.AuthenticatedUser_Id.Value))
                    view.AddPostScript("action_getChallengeAnswers_StartDefine();");
            }
        }

        // M: GetUserForUnauthenticatedSessionFromLoginPage
        public static BusinessObjects.User GetUserForUnauthenticatedSessionFromLoginPage(HttpRequest request, HttpSessionState session, out Guid userId, out string domain, out string domainUserName)
        {
            string username = request.QueryString["textbox_username"]; // *** MUST MATCH LoginLogoutLogic

            string domainId = null;

            // The domain comes from the login form's "odcb_domain" selection carried in the query
            // string.
            ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox.OnDemandComboBoxValue value = ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox.OnDemandComboBox.GetSelectedValueByFormDataAndId(request.QueryString, "odcb_domain");

            if ((value != null) && !string.IsNullOrEmpty(value.Value))
                domainId = value.Value;

            domain = string.Empty;

            // No selection, an empty id, the Guid.Empty string or an unparsable id all leave
            // domain as string.Empty, so the lookup runs without a domain.
            if (!string.IsNullOrEmpty(domainId) && (domainId != Guid.Empty.ToString()))
            {
                Guid domainGuid;

                if (Guid.TryParse(domainId, out domainGuid))
                    domain = BusinessObjects.ActiveDirectoryDomain.GetName(domainGuid);
            }

            // These defaults are what the out parameters return when no user matches.
            userId = Guid.Empty;
            domainUserName = "9B9D9F1D-B42C-4445-B0B6-A9E5F1CF55D3"; // *** MUST MATCH LoginLogoutLogic

            BusinessObjects.User user = new BusinessObjects.User();

            // The User object is returned even when loading fails. Callers should rely on userId,
            // which stays Guid.Empty in that case.
            if (user.LoadByOptionalDomainAndUsername(domain, username))
            {
                userId = user.Id.Value;
                domainUserName = user.DomainUserName;
            }

            return user;
        }

        // M: InitializeUnauthenticatedSessionFromLoginPage
        public static void InitializeUnauthenticatedSessionFromLoginPage(HttpRequest request, HttpSessionState session)
        {
            Guid userId;
            string domain;
            string domainUserName;
            BusinessObjects.User user = GetUserForUnauthenticatedSessionFromLoginPage(request, session, out userId, out domain, out domainUserName);

            // Both entries are always written, including the defaults when no user was found.
            session.Add(WebSessionKeys.WebSession_AuthenticatedUser_Id_Guid_nullable, userId);
            session.Add(WebSessionKeys.WebSession_AuthenticatedUser_DomainUsername_string, domainUserName);
        }
    }

    #endregion
}
