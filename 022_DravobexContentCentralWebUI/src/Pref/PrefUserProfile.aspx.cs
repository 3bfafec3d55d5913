/*
 * Lets the signed-in user edit their own name, email, password and substitute settings. OnInit
 * binds both substitution controls to the shared editUserOptions and ViewState. OnLoad loads the
 * user and options records, adds theme styling, and enables or locks fields by Active Directory
 * link and the AllowUpdateProfile and AllowChangePassword flags. ibApply_Click validates
 * substitutions. For non-AD users it also checks the current password once per session and
 * validates any new password. It then saves options, substitutes, the user and changed entities,
 * and returns to the preferences menu. Two handlers switch the MultiView between details and the
 * substitute editor.
 */
namespace Dravobex.ContentCentral.WebUI.Pref
{
    using System;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.UI.HtmlControls;
    using Infragistics.WebUI.Shared;
    using Infragistics.WebUI.WebDataInput;
    using System.Text.RegularExpressions;
    using Dravobex.ContentCentral.BusinessObjects;
    using Dravobex.ContentCentral.WebUI.Base;
    using Dravobex.ContentCentral.WebUI.Controls;
    using System.Collections.Generic;
    using EntitySpaces.Core;


    public partial class PrefUserProfile : PrefBasePage
    {
        /// <summary>
        /// Both records are loaded for the current user in OnLoad. editUserOptions already exists
        /// here so that OnInit can pass the same instance to both substitution controls before that
        /// load runs.
        /// </summary>
        private User editUser = new User();
        private UserOptions editUserOptions = new UserOptions();
        private Guid currentUserId;
        /// <summary>
        /// Read from session in OnLoad. When true, the verify panel is hidden and Apply skips
        /// re-authentication.
        /// </summary>
        private bool passwordVerified;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            XmlKeyedSection.UserSettings userSettings = new XmlKeyedSection.UserSettings();
            // Hiding the controls does not skip the Initialize calls below, so both controls still
            // get the shared ViewState and options object.
            if (!userSettings.AllowUsersToDefineSubstitutes)
            {
                ucUserSubstitutionView.Visible = false;
                ucUserSubstitutionEdit.Visible = false;
            }

            ucUserSubstitutionView.Initialize(this.ViewState, editUserOptions);
            ucUserSubstitutionEdit.Initialize(this.ViewState, editUserOptions);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            currentUserId = myUtil.GetUserId(this);
            // Both loads must succeed. If either record is missing, the page clears its session
            // values and goes back to the menu. Response.Redirect with one argument ends the
            // request, so the rest of OnLoad does not run.
            if (!(editUser.LoadByPrimaryKey(currentUserId) && editUserOptions.LoadByPrimaryKey(currentUserId)))
            {
                RemoveSessionParms();
                Response.Redirect("~/Classic/Pref/PrefMainMenu.aspx");
            }

            // The returned theme id is used to add the matching stylesheet link to the page
            // header.
            Guid themeId = UITheme.SetSideBarProperties(HttpContext.Current, body, null, myUtil.GetUserId(this));
            this.Header.Controls.Add(UITheme.CreateCssLink(themeId));

            SetThemeProperties();

            // A successful check in ibApply_Click stores true under this key, so later requests in
            // the same session start with the verify panel hidden.
            if (Session[WebSessionKeys.WebSession_PasswordVerified_bool] != null)
            {
                passwordVerified = (bool)Session[WebSessionKeys.WebSession_PasswordVerified_bool];
            }
            this.panelVerifyPassword.Visible = !passwordVerified;

            // Messages are cleared on every load so that errors from an earlier postback do not
            // stay on screen. Apply sets them again when needed.
            this.labelError.Text = "";
            this.labelVerifyPasswordError.Text = "";

            // handle textboxes and labels
            if (editUser.ActiveDirectoryId.HasValue)
            {
                // let AD do the authentication etc. we recommend all security settings be locked down
                this.textUser.Enabled = false;
                this.textFirst.Enabled = false;
                this.textLast.Enabled = false;
                this.textEmail.Enabled = false;
                // For these accounts Apply saves only options and substitutes and then returns, so
                // the locked fields are never read.
                this.rowPassword.Visible = false;
                this.rowConfirm.Visible = false;
                this.textPassword.ReadOnly = true;
                this.textConfirm.ReadOnly = true;
                this.panelVerifyPassword.Visible = false;
                this.labelInfo.Text = GetLocalResourceObject("SR_InfoOrPassChangeAskAdminAD").ToString();
            }
            else
            {
                // Local accounts can never change their user name, whatever their permission flags
                // are.
                this.textUser.ReadOnly = true;

                // Reading .Value on these nullable flags throws InvalidOperationException if the
                // stored value is null.
                if (!editUser.AllowUpdateProfile.Value)
                {
                    this.textFirst.ReadOnly = true;
                    this.textLast.ReadOnly = true;
                    this.textEmail.ReadOnly = true;
                }
                if (!editUser.AllowChangePassword.Value)
                {
                    this.rowPassword.Visible = false;
                    this.rowConfirm.Visible = false;
                    this.textPassword.ReadOnly = true;
                    this.textConfirm.ReadOnly = true;
                }

                // The four branches cover every combination of the two flags. Only when neither is
                // allowed is the verify panel hidden, because nothing on the page can then be
                // edited.
                if (!editUser.AllowUpdateProfile.Value && !editUser.AllowChangePassword.Value)
                {
                    this.panelVerifyPassword.Visible = false;
                    this.labelInfo.Text = GetLocalResourceObject("SR_InfoOrPassChangeAskAdmin").ToString();
                }
                else if (editUser.AllowUpdateProfile.Value && editUser.AllowChangePassword.Value)
                {
                    this.labelInfo.Text = GetLocalResourceObject("SR_UpdateProfileAndPass").ToString();
                }
                else if (!editUser.AllowUpdateProfile.Value && editUser.AllowChangePassword.Value)
                {
                    this.labelInfo.Text = GetLocalResourceObject("SR_UpdatePassNotProfile").ToString();
                }
                else if (editUser.AllowUpdateProfile.Value && !editUser.AllowChangePassword.Value)
                {
                    this.labelInfo.Text = GetLocalResourceObject("SR_UpdateProfileNotPass").ToString();
                }
            }

            // Fields are filled from the database only on the first request. On postback the
            // values the user typed stay in place for Apply to read.
            if (!Page.IsPostBack)
            {
                this.textUser.Text = editUser.UserName;
                this.textFirst.Text = editUser.FirstName;
                this.textLast.Text = editUser.LastName;
                this.textEmail.Text = editUser.Email;
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            if (!Page.IsPostBack)
            {
                // The separator shows only when the view control exposes its enable-substitute
                // option.
                separatorUserSubstitutionView.Visible = ucUserSubstitutionView.EnableSubstituteVisible;
            }
        }

        #region PageSettings
        protected void SetThemeProperties()
        {
            // Theme choice: the user's own UIThemeMember record wins; without one, the configured
            // active theme id is used.
            Guid currentThemeId = Guid.Empty;
            UITheme theme = new UITheme();
            UIThemeMember m = new UIThemeMember();
            if (m.LoadByPrimaryKey(currentUserId))
            {
                currentThemeId = m.UIThemeId.Value;
            }
            else
            {
                XmlKeyedSection.ActiveTheme activeTheme = new XmlKeyedSection.ActiveTheme();
                // new Guid throws FormatException if the configured ThemeId is not valid GUID
                // text.
                currentThemeId = new Guid(activeTheme.ThemeId);
            }
            theme.LoadByPrimaryKey(currentThemeId);
            // Doubled braces are literal braces in string.Format. With MenuFontColor #FFFFFF and
            // MenuBackgroundColor #003366, this line gives .wmcHeader { background-color: #003366;
            // color:#FFFFFF; }.
            string _styleRules = string.Format(".wmcHeader {{ background-color: {0}; color:{1}; }}", theme.General.MenuBackgroundColor, theme.General.MenuFontColor);
            _styleRules += string.Format(".wmcMonthYearHover {{ color:{0}; }}", theme.General.FontColor);
            _styleRules += string.Format(".wmcSelected, .wmcHover, .wmcFocus {{ background-color: {0}; color:{1}; }}", theme.Results.SelectedRowColor, theme.General.FontColor);
            _styleRules += string.Format(".wmcToday {{ color:{0}; }}", theme.General.FontColor);
            _styleRules += string.Format(".wmcDayOfWeek, .wmcFooterToday {{ background-color:{0}; color:{1}; }}", theme.General.MenuBackgroundColor, theme.General.MenuFontColor);
            _styleRules += string.Format(".wmcMonthYearSelectorHover {{ background-color:{0}; color:{1}; }}", theme.Results.SelectedRowColor, theme.General.FontColor);
            _styleRules += string.Format(".wmcMonthYearSelectorSelected {{ color:{0}; }}", theme.General.MenuFontColor);
            // The rules are appended to the text already in the style element, so existing CSS
            // there is kept.
            styleHead.InnerText += _styleRules;
        }
        #endregion PageSettings

        #region ibApply_Click
        protected void ibApply_Click(object sender, ButtonEventArgs e)
        {
            string redirectUrl = "~/Classic/Pref/PrefMainMenu.aspx";

            string validationMessage;
            // Substitution validation runs before the password check, so an invalid substitute
            // list stops Apply without asking for re-authentication.
            if (!ucUserSubstitutionView.IsValid(out validationMessage))
            {
                labelError.Text = validationMessage;
                return;
            }

            // When the checkbox is not visible, EnableSubstitute keeps the value loaded from the
            // database.
            if (ucUserSubstitutionView.EnableSubstituteVisible)
            {
                editUserOptions.EnableSubstitute = ucUserSubstitutionView.EnableSubstituteChecked;
            }

            List<esEntity> addedUpdatedDelete;
            // Changes are only gathered here. The collection and the out list of changed entities
            // are written only after the checks for this account type pass.
            UserSubstituteCollection userSubstituteChanges = ucUserSubstitutionView.GetUserSubstituteChanges(out addedUpdatedDelete);

            // AD-linked accounts skip password verification and Page.IsValid, and their User
            // record is not saved on this path.
            if (editUser.ActiveDirectoryId.HasValue)
            {
                // if using AD, only the substitution settings are saved

                editUserOptions.Save();

                userSubstituteChanges.Save();
                foreach (esEntity item in addedUpdatedDelete)
                {
                    item.Save();
                }

                Response.Redirect(redirectUrl);
                return;
            }


            // Verify the users password
            if (!passwordVerified && panelVerifyPassword.Visible)
            {
                string domainName, userName;
                // Re-authentication uses the domain and user name split from the current user's
                // DomainUserName, plus the text typed in the verify box.
                BusinessObjects.User.SplitDomainUserName(((User)myUtil.GetCurrentUser(this)).DomainUserName, out domainName, out userName);
                AuthenticationResult result = BusinessObjects.User.Authenticate(domainName, userName, textVerifyPassword.Text);
                if (result != AuthenticationResult.Success)
                {
                    string message = "";

                    // Failure and AccountDisabled get their own messages. Any other result falls
                    // to the default, and both non-failure messages add the contact-admin note
                    // after a line break.
                    switch (result)
                    {
                        case AuthenticationResult.Failure:
                            message = GetLocalResourceObject("SR_InvalidPassword").ToString();
                            break;
                        case AuthenticationResult.AccountDisabled:
                            message = GetLocalResourceObject("SR_AccountDisabled").ToString() + "<br />" + GetLocalResourceObject("SR_ContactAdmin").ToString();
                            break;
                        default:
                            message = GetLocalResourceObject("SR_UnknownLoginError").ToString() + "<br />" + GetLocalResourceObject("SR_ContactAdmin").ToString();
                            break;
                    }

                    labelVerifyPasswordError.Text = message;
                    return;
                }

                // Stored so that the next load hides the verify panel and later Apply clicks skip
                // this block.
                Session[WebSessionKeys.WebSession_PasswordVerified_bool] = true;
            }

            // Both password labels are hidden before the checks below, so only errors from this
            // click are shown.
            labelConfirmPassword.Visible = false;
            labelPasswordError.Visible = false;

            // Page.IsValid reflects the page's validators; if any of them fails, nothing is saved.
            if (!Page.IsValid)
            {
                return;
            }

            // All data has been validated - save the data sent to us.

            if (editUser.AllowUpdateProfile.Value)
            {
                editUser.FirstName = this.textFirst.Text;
                editUser.LastName = this.textLast.Text;
                editUser.Email = this.textEmail.Text;
            }

            bool passwordChanged = false;
            if (editUser.AllowChangePassword.Value)
            {
                string newPassword = this.textPassword.Text;
                // An empty new password means keep the current one; the confirmation must be
                // present and the value must match BusinessObjects.User.regxPassword.
                if (newPassword != string.Empty)
                {
                    // A new password with an empty confirmation shows labelConfirmPassword and
                    // stops before any save.
                    if (this.textConfirm.Text == string.Empty)
                    {
                        labelConfirmPassword.Visible = true;
                        return;
                    }
                    // IsMatch succeeds if any part of the text matches, unless the pattern in
                    // regxPassword is anchored.
                    Regex exp = new Regex(BusinessObjects.User.regxPassword);
                    if (!exp.IsMatch(newPassword))
                    {
                        labelPasswordError.Visible = true;
                        return;
                    }
                }

                // This is the only place passwordChanged becomes true, and that flag decides the
                // audit entry below.
                if (newPassword != string.Empty)
                {
                    editUser.PassWordClearText = newPassword;
                    passwordChanged = true;
                }
            }

            // Save order: options, the substitute collection, the user, then each changed entity
            // from the out list.
            editUserOptions.Save();

            // save users substitutions
            userSubstituteChanges.Save();

            editUser.Save();
            foreach (esEntity item in addedUpdatedDelete)
            {
                item.Save();
            }

            if (passwordChanged)
            {
                // Only a password change is logged, with the client host address and the user's
                // DomainUserName in the message.
                LogEntry.WriteUserAdminEvent(LogEntry.ActionType.UserAdministration, editUser, this.Request.UserHostAddress,
                    String.Format("Changed own password: {0}", editUser.DomainUserName));
            }

            // RemoveSessionParms has no body in this page, so the password-verified flag stays in
            // session after this redirect.
            RemoveSessionParms();
            Response.Redirect(redirectUrl);
        }
        #endregion End-ibApply_Click

        #region ibCancel_Click
        protected void ibCancel_Click(object sender, ButtonEventArgs e)
        {
            RemoveSessionParms();
            Response.Redirect("~/Classic/Pref/PrefMainMenu.aspx");
        }
        #endregion

        #region RemoveSessionParms
        /// <summary>
        /// This override does nothing, so the calls from Apply, Cancel and wucPrefTop's logout and
        /// breadcrumb links clear nothing for this page.
        /// </summary>
        public override void RemoveSessionParms()
        {
        }
        #endregion End-RemoveSessionParms

        protected void ucUserSubstitutionView_EditingStarted(object sender, EventArgs e)
        {
            // Index 1 holds ucUserSubstitutionEdit, which is told to start editing as soon as it
            // becomes the active view.
            mainView.ActiveViewIndex = 1;
            ucUserSubstitutionEdit.BeginEditing();
        }

        protected void ucUserSubstitutionView_EditingFinished(object sender, EventArgs e)
        {
            // The view list is refreshed before switching back to index 0, so it shows edits made
            // in the editor, which shares editUserOptions and ViewState with it.
            ucUserSubstitutionView.RefreshMembers();
            mainView.ActiveViewIndex = 0;
        }
    }
}
