/*
 * Runs the admin page that edits one existing user, whose id comes from the "id" query string.
 * OnLoad loads the user and its options, turns users it must not edit back to the user list, locks
 * the fields that come from Active Directory, fills the controls on the first request and builds
 * the permission checkboxes for administrators. ibApply_Click asks the signed-in admin for their
 * own password until a success is stored in session. It then checks the input, copies the controls
 * onto the loaded entities, saves them, updates the user's theme and permissions and returns to
 * the list. The two substitution controls share one options object, and the MultiView switches
 * between them.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using Infragistics.WebUI.WebDataInput;
using Infragistics.Web.UI.NavigationControls;

using EntitySpaces.Core;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Admin;
using Dravobex.ContentCentral.WebUI.Controls;

using Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
  public partial class AdminUserDetails : AdminBasePage
  {
    #region Private Variables

    /// <summary>
    /// Loaded from the query string id in OnLoad on every request, so click handlers, which run
    /// after OnLoad, always see the stored record plus whatever they copy onto it.
    /// </summary>
    private User editUser = new User();
    private UserOptions editUserOptions = new UserOptions();
    /// <summary>
    /// Copied from session in OnLoad; a success in ibApply_Click writes only the session value, so
    /// this field turns true on the next request.
    /// </summary>
    private bool passwordVerified = false;

    /// <summary>
    /// Set only in OnLoad, and only when the signed-in user is an administrator; ibApply_Click
    /// checks for null before writing permissions.
    /// </summary>
    AdminPermission adminPermission = null;
    User currentUser = null;

    #endregion  // Private Variables

    #region Session Variables

    /// <summary>
    /// The key does not include the edited user's id, so one success hides the prompt for every
    /// user edited later in the same session.
    /// </summary>
    private const string session_PasswordVerified_bool = "session_PasswordVerified_bool";

    #endregion  // Session Variables

    protected override void OnInit(EventArgs e)
    {
      PagePermissionType = AdminPermission.PermissionType.Users;
      base.OnInit(e);
      currentUser = myUtil.GetCurrentUser(this);

      // Both controls get the same options instance, which is still empty here; OnLoad fills it
      // later through LoadByPrimaryKey.
      ucUserSubstitutionView.Initialize(this.ViewState, editUserOptions);
      ucUserSubstitutionEdit.Initialize(this.ViewState, editUserOptions);
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      RegularExpressionValidatorUserName.ValidationExpression = ContentCentral.BusinessObjects.User.regxUserName;
      RegularExpressionValidatorUserName.ErrorMessage = ContentCentral.BusinessObjects.User.regxUserNameAllowedText;
      RegularExpressionValidatorEmail.ValidationExpression = ContentCentral.BusinessObjects.User.regxEmail;

      textUser.Focus();
      myUtil.ClientScripts.SetFocus(textUser);

      // Response.Redirect(string) ends the response, so code below runs only when an id is
      // present.
      if (Request.QueryString["id"] == null)
      {
        RemoveSessionParms();
        Response.Redirect("~/Classic/Admin/AdminUsers.aspx");
      }

      // A malformed id makes the Guid constructor throw a FormatException rather than redirect.
      Guid userId = new Guid(Request.QueryString["id"]);
      if (editUser.LoadByPrimaryKey(userId) == false || editUserOptions.LoadByPrimaryKey(userId) == false)
      {
        RemoveSessionParms();
        Response.Redirect("~/Classic/Admin/AdminUsers.aspx");
      }

      IntegrationClientManager mgr = new IntegrationClientManager();
      if (mgr.IsBackingServiceUser(userId))
      {
        // Redirect since a backing service user should not be edited.
        RemoveSessionParms();
        Response.Redirect("~/Classic/Admin/AdminUsers.aspx");
        return;
      }

      // Check for the password verified variable.
      if (Session[session_PasswordVerified_bool] != null)
      {
        passwordVerified = (bool)Session[session_PasswordVerified_bool];
      }
      // The verify-password panel stays visible until the session holds a success; ibApply_Click
      // checks this visibility as well.
      panelVerifyPassword.Visible = !passwordVerified;

      labelError.Text = "";
      labelVerifyPasswordError.Text = "";

      // Active Directory users have their name, email and password maintained outside this page,
      // so those inputs are locked and the password rows hidden.
      if (editUser.ActiveDirectoryId != null)
      {
        textUser.Enabled = false;
        textFirst.Enabled = false;
        textLast.Enabled = false;
        textEmail.Enabled = false;
        rowPassword.Visible = false;
        rowConfirm.Visible = false;
        panelAllowUpdate.Visible = false;
        labelActiveDirectoryUser.Visible = true;
      }

      // Stops admins from disabling their own account from the UI; ibApply_Click checks this again
      // on the server.
      if (editUser.Id == myUtil.GetUserId(this))
      {
        checkDisabled.Enabled = false;
      }
      else
      {
        checkDisabled.Enabled = true;
      }

      if (!IsPostBack)
      {
        textUser.Text = editUser.UserName;
        textFirst.Text = editUser.FirstName;
        textLast.Text = editUser.LastName;
        textEmail.Text = editUser.Email;

        // These flags are read with .Value, so a null stored flag throws InvalidOperationException
        // here.
        checkGuestUser.Checked = editUser.Guest.Value;
        checkDisabled.Checked = editUser.Disabled.Value;
        checkAllowUserUpdateProfile.Checked = editUser.AllowUpdateProfile.Value;
        checkAllowUserChangePassword.Checked = editUser.AllowChangePassword.Value;

        checkDisableAPSelect.Checked = editUser.DisableAPSelect.Value;
        panelDisableAPSelect.Visible = checkDisableAPSelect.Checked;

        listSortColumn.Items.Add(new ListItem(GetLocalResourceObject("SR_Priority").ToString(), "Priority"));
        listSortColumn.Items.Add(new ListItem(GetLocalResourceObject("SR_Deadline").ToString(), "Deadline"));
        listSortColumn.Items.Add(new ListItem(GetLocalResourceObject("SR_DateReceived").ToString(), "DateReceived"));
        listSortColumn.SelectedValue = editUser.DisableAPSelectSortColumn;

        // Ids are written with format "N" (32 hex digits, no hyphens) so they match the theme
        // values set below and parsed back with new Guid in ibApply_Click.
        listThemes.Items.Add(new ListItem(GetLocalResourceObject("SR_SystemDefault").ToString(), Guid.Empty.ToString("N")));
        UIThemeCollection themes = new UIThemeCollection();
        themes.LoadAll();
        foreach (UITheme t in themes)
        {
            listThemes.Items.Add(new ListItem(t.Name, t.Id.Value.ToString("N")));
        }
        UIThemeMember m = new UIThemeMember();
        if (m.LoadByPrimaryKey(editUser.Id.Value))
        {
            listThemes.SelectedValue = m.UIThemeId.Value.ToString("N");
        }

        // Called directly so the admin-permission and approval-queue panels match the loaded guest
        // flag before any user click.
        checkGuestUser_CheckedChanged(null, null);
      }

      if (currentUser.IsAdministrator())
      {
        // The permissions container sits inside an explorer bar item template, so it is found by
        // group value, then item value, then control id.
        Control divAdminPermissions = ((ExplorerBarItem)panelPermissions.Groups.FromValue("groupAdminPermissions").Items.FromValue("itemAdminPermissions")).FindControl("divAdminPermissions") as Control;

        // Retrieve the first record in the AdminPermission collection.  It's a one-to-one.  As an administrator you are allowed to update the permissions.
        if (editUser.AdminPermissionCollectionByUserId.Count > 0)
        {
          adminPermission = editUser.AdminPermissionByUserId;
        }
        else
        {
          // A user with no permission row gets a new one, so the checkbox table below always has
          // an entity to bind to.
          adminPermission = editUser.AdminPermissionCollectionByUserId.AddNew();
        }

        adminPermission.GenerateTableForUI(divAdminPermissions);
      }
      else
      {
        panelPermissions.Enabled = false;
      }
    }

    protected void checkDisableAPSelect_CheckChanged(object sender, EventArgs e)
    {
      panelDisableAPSelect.Visible = checkDisableAPSelect.Checked;
    }

    protected void checkGuestUser_CheckedChanged(object sender, EventArgs e)
    {
      panelAdminPermissions.Visible = !checkGuestUser.Checked;
      panelApprovalQueueOptions.Visible = !checkGuestUser.Checked;
    }

    /// <summary>
    /// Checks run in this order: backing-service user, non-admin editing an admin, own-password
    /// check, self-disable, substitution validity. Active Directory users are saved at that point;
    /// other users also go through page validation, the duplicate username check and the password
    /// checks.
    /// </summary>
    protected void ibApply_Click(object sender, ButtonEventArgs e)
    {
      Guid userId;
      UserSubstituteCollection additionalUserSubstituteCol;
      List<esEntity> additionalEntitiesToSave;

      if (editUser.Id != null)
      {
        IntegrationClientManager mgr = new IntegrationClientManager();
        if (mgr.IsBackingServiceUser(editUser.Id.Value))
        {
          // Redirect since a backing service user should not be edited.
          RemoveSessionParms();
          Response.Redirect("~/Classic/Admin/AdminUsers.aspx");
          return;
        }
      }

      // Make sure only administrators can edit administrator accounts.
      if (!currentUser.IsAdministrator() && editUser.IsAdministrator())
      {
        RemoveSessionParms();
        Response.Redirect("~/Classic/Admin/AdminUsers.aspx");
        return;
      }

      labelError.Text = "";
      labelConfirmPassword.Visible = false;
      labelPasswordError.Visible = false;

      // If the password has not been verified, verify it now.
      if (!passwordVerified && panelVerifyPassword.Visible)
      {
        string domain, username;
        // The password checked belongs to the signed-in admin, not to the user being edited.
        ContentCentral.BusinessObjects.User.SplitDomainUserName(currentUser.DomainUserName, out domain, out username);
        // Check the password.
        AuthenticationResult result;
        // An empty entry counts as a Failure without calling Authenticate.
        if (String.IsNullOrEmpty(textVerifyPassword.Text))
        {
          result = AuthenticationResult.Failure;
        }
        else
        {
          result = ContentCentral.BusinessObjects.User.Authenticate(domain, username, textVerifyPassword.Text);
        }
        switch (result)
        {
          case AuthenticationResult.Success:
            // After a success, execution falls out of the switch and the save continues in this
            // same request.
            Session[session_PasswordVerified_bool] = true;
            break;
          default:
            string msg = "";
            switch (result)
            {
              case AuthenticationResult.Failure:
                msg = GetLocalResourceObject("SR_InvalidPassword").ToString();
                break;

              case AuthenticationResult.AccountDisabled:
                msg = GetLocalResourceObject("SR_AccountDisabled").ToString() + "<br />" + GetLocalResourceObject("SR_ContactAdministrator").ToString();
                break;

              default:
                msg = GetLocalResourceObject("SR_UnknownLoginError").ToString() + "<br />" + GetLocalResourceObject("SR_ContactAdministrator").ToString();
                break;
            }
            labelVerifyPasswordError.Text = msg;
            return;
        }
      }

      editUser.Guest = checkGuestUser.Checked;

      userId = myUtil.GetUserId(this);

      if (checkDisabled.Checked)
      {
        // Server-side copy of the OnLoad rule, covering a post that arrives with the box checked
        // for the admin's own account.
        if (editUser.Id == userId)
        {
          labelError.Text = GetLocalResourceObject("SR_CannotDisableYourAccount").ToString();
          return;
        }
      }

      if (checkClearPIN.Checked)
      {
        // Clearing the PIN only changes the entity; it is stored by the editUser.Save calls
        // further down.
        editUser.Pin = "";
      }

      string errorText;
      if (!ucUserSubstitutionView.IsValid(out errorText))
      {
        labelError.Text = errorText;
        return;
      }

      // Saving for ActiveDirectory users is simple because all the information 
      // is coming from the AD server.
      if (editUser.ActiveDirectoryId != null)
      {
        // Example: a stored Disabled of true with 5 failed attempts and the box now unchecked sets
        // the count to 0 before Disabled becomes false.
        if (editUser.Disabled.Value && checkDisabled.Checked == false)
        {
          // Disabling the user for the first time so reset the failed login attempts.
          editUser.FailedLoginAttempts = 0;
        }
        editUser.Disabled = checkDisabled.Checked;
        if (currentUser.IsAdministrator() && adminPermission != null)
        {
          Control divAdminPermissions = ((ExplorerBarItem)panelPermissions.Groups.FromValue("groupAdminPermissions").Items.FromValue("itemAdminPermissions")).FindControl("divAdminPermissions") as Control;
          adminPermission.SetValuesFromUICheckBoxes(divAdminPermissions);
        }

        GatherUserSubstitutionChanges(out additionalUserSubstituteCol, out additionalEntitiesToSave);

        // Active Directory users skip page validation and the name and password checks because
        // those inputs are locked; only the status, permissions and substitutions are saved.
        editUserOptions.Save();
        additionalUserSubstituteCol.Save();
        editUser.Save();
        foreach (esEntity entity in additionalEntitiesToSave)
        {
          entity.Save();
        }

        RemoveSessionParms();
        Response.Redirect("~/Classic/Admin/AdminUsers.aspx");
        return;
      }

      //Check for page validity before continuing.
      if (!Page.IsValid)
        return;

      // Check that the username does not already exist.
      string username2 = textUser.Text.Trim();
      User origUser = new User();
      // The stored name is reloaded for comparison. The compare ignores case, so renaming "abc" to
      // "ABC" skips the lookup for an existing name.
      origUser.LoadByPrimaryKey(editUser.Id.Value);
      User existingUser = new User();
      if (String.Compare(username2, origUser.UserName, true) != 0 &&
        existingUser.LoadByOptionalDomainAndUsername(null, username2))
      {
        labelError.Text = GetLocalResourceObject("SR_UsernameExists").ToString();
        return;
      }

      // Check password.
      string password = textPassword.Text;
      // An empty password keeps the current one; a new password needs a non-empty confirmation and
      // must match the business-object pattern.
      if (password != String.Empty)
      {
        if (textConfirm.Text == String.Empty)
        {
          labelConfirmPassword.Visible = true;
          return;
        }
        Regex reg = new Regex(ContentCentral.BusinessObjects.User.regxPassword);
        if (reg.IsMatch(password) == false)
        {
          labelPasswordError.Visible = true;
          return;
        }
      }

      GatherUserProfileChanges(out additionalUserSubstituteCol, out additionalEntitiesToSave);

      // Approval process memberships store the member name, so they are rewritten to the new
      // username before saving.
      foreach (ApprovalProcessMember apm in editUser.ApprovalProcessMemberCollectionByUserId)
      {
        apm.MemberName = textUser.Text.Trim();
      }

      editUserOptions.Save();
      additionalUserSubstituteCol.Save();
      editUser.Save();
      foreach (esEntity entity in additionalEntitiesToSave)
      {
        entity.Save();
      }

      UITheme theme = new UITheme();
      UIThemeMember userTheme = new UIThemeMember();
      // If the selected id loads a theme, the user's membership is created or pointed at it and
      // that theme's CSS is generated. Otherwise any existing membership is deleted.
      if (theme.LoadByPrimaryKey(new Guid(listThemes.SelectedValue)))
      {
          if (!userTheme.LoadByPrimaryKey(editUser.Id.Value))
          {
              userTheme.AddNew();
              userTheme.UserId = editUser.Id.Value;
          }
          userTheme.UIThemeId = theme.Id.Value;
          // Exceptions from the theme save and CSS generation are swallowed, so the redirect below
          // still happens.
          try
          {
              userTheme.Save();
              AdminThemeDetails.GenerateCSS(theme, true, true);
          }
          catch { }
      }
      else
      {
          if (userTheme.LoadByPrimaryKey(editUser.Id.Value))
          {
              userTheme.MarkAsDeleted();
              try
              {
                  userTheme.Save();
              }
              catch { }
          }
      }

      // Administrators can update the permissions.
      if (currentUser.IsAdministrator() && adminPermission != null)
      {
        // Reads the checkboxes that GenerateTableForUI built in OnLoad, then saves editUser a
        // second time after the values are applied.
        Control divAdminPermissions = ((ExplorerBarItem)panelPermissions.Groups.FromValue("groupAdminPermissions").Items.FromValue("itemAdminPermissions")).FindControl("divAdminPermissions") as Control;
        adminPermission.SetValuesFromUICheckBoxes(divAdminPermissions);
        editUser.Save();
      }

      RemoveSessionParms();
      Response.Redirect("~/Classic/Admin/AdminUsers.aspx");
    }

    protected void ibCancel_Click(object sender, ButtonEventArgs e)
    {
      RemoveSessionParms();
      Response.Redirect("~/Classic/Admin/AdminUsers.aspx");
    }

    /// <summary>
    /// Copies the form fields onto editUser without saving. The page-level checks must pass first,
    /// because nothing here checks the input again.
    /// </summary>
    private void GatherUserProfileChanges(out UserSubstituteCollection userSubstituteCol, out List<esEntity> additionalEntitiesToSave)
    {
      editUser.UserName = textUser.Text.Trim();
      editUser.FirstName = textFirst.Text.Trim();
      editUser.LastName = textLast.Text.Trim();
      editUser.Email = textEmail.Text.Trim();

      if (editUser.Disabled.Value && checkDisabled.Checked == false)
      {
        // Disabling the user for the first time so reset the failed login attempts.
        editUser.FailedLoginAttempts = 0;
      }
      editUser.Disabled = checkDisabled.Checked;
      editUser.AllowUpdateProfile = checkAllowUserUpdateProfile.Checked;
      editUser.AllowChangePassword = checkAllowUserChangePassword.Checked;
      // Password
      if (textPassword.Text != String.Empty)
      {
        // The password is set only when entered, so an empty box leaves the stored password
        // unchanged.
        editUser.PassWordClearText = textPassword.Text;
      }

      editUser.DisableAPSelect = checkDisableAPSelect.Checked;
      if (checkDisableAPSelect.Checked)
      {
        editUser.DisableAPSelectSortColumn = listSortColumn.SelectedValue;
      }
      else
      {
        // When the option is off, the stored sort column is cleared rather than kept.
        editUser.DisableAPSelectSortColumn = "";
      }

      GatherUserSubstitutionChanges(out userSubstituteCol, out additionalEntitiesToSave);
    }

    private void GatherUserSubstitutionChanges(out UserSubstituteCollection userSubstituteCol, out List<esEntity> additionalEntitiesToSave)
    {
      // EnableSubstitute is changed only when the control shows that option; otherwise the stored
      // value is kept.
      if (ucUserSubstitutionView.EnableSubstituteVisible)
      {
        editUserOptions.EnableSubstitute = ucUserSubstitutionView.EnableSubstituteChecked;
      }

      // Returns the substitute rows plus the other entities the control changed; callers save them
      // after editUserOptions, in that order.
      userSubstituteCol = ucUserSubstitutionView.GetUserSubstituteChanges(out additionalEntitiesToSave);
    }
    
    public override void RemoveSessionParms()
    {
      // Not used in this view
    }

    protected void ucUserSubstitutionView_EditingStarted(object sender, EventArgs e)
    {
      // View 1 holds the edit control; it reads the same options instance passed in OnInit.
      mainView.ActiveViewIndex = 1;
      ucUserSubstitutionEdit.BeginEditing();
    }

    protected void ucUserSubstitutionView_EditingFinished(object sender, EventArgs e)
    {
      // Refreshes the view control's members from the edit made in view 1 before switching back to
      // the details view at index 0.
      ucUserSubstitutionView.RefreshMembers();
      mainView.ActiveViewIndex = 0;
    }

}
}
