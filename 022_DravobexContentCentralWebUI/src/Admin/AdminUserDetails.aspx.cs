/*
 * Code-behind for an admin page that edits one existing user, chosen by the id query-string value.
 * OnInit resolves the signed-in user and hands the page ViewState and the editUserOptions entity
 * to both substitution controls. OnLoad then loads the edited user and options, redirects back to
 * the user list when the id is missing, unknown or belongs to an integration backing service user,
 * and configures and fills the form on first load. ibApply_Click validates, copies the form into
 * the entities through GatherUserProfileChanges and GatherUserSubstitutionChanges, saves them and
 * writes audit log entries. It then either redirects, or registers a script asking whether to log
 * a newly disabled user out, whose postback reaches linkImmediateLogout_Click. Active Directory
 * users take a shorter save path that skips page validation, profile fields, password and theme
 * handling.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.Controls;
using Infragistics.Web.UI.GridControls;
using Infragistics.Web.UI.NavigationControls;
using EntitySpaces.Core;
using Infragistics.WebUI.WebDataInput;
using System.Collections.Generic;
using System.Linq;

namespace Dravobex.ContentCentral.WebUI.Admin
{
	public partial class AdminUserDetails : AdminBasePage
	{
		#region Fields (5) 

		/// <summary>
		/// Permission entity of the edited user. OnLoad sets it only when the signed-in user is an
		/// administrator, so ibApply_Click tests it for null before copying checkbox values into
		/// it.
		/// </summary>
		private AdminPermission adminPermission;
		/// <summary>
		/// Entity for the user being edited, created with each page instance and filled by
		/// LoadByPrimaryKey in OnLoad. Every postback therefore starts from the stored database
		/// state, and the posted form values are copied into it only inside ibApply_Click.
		/// </summary>
		User editUser = new User();
		/// <summary>
		/// Options row loaded with the same key as editUser. OnInit hands this same instance to
		/// both substitution controls before it is loaded, so their changes and EnableSubstitute
		/// from GatherUserSubstitutionChanges all reach the database through one Save call.
		/// </summary>
		UserOptions editUserOptions = new UserOptions();
		/// <summary>
		/// Signed-in user, resolved in OnInit. It decides whether permissions can be edited,
		/// whether an administrator may be edited, and whether own-password verification and the
		/// theme session reset apply.
		/// </summary>
		private User currentUser;
		/// <summary>
		/// Settings that decide whether the field-based permission limiting panel is shown in
		/// OnLoad and written in SaveFieldLimitingPermission.
		/// </summary>
		private DocPropsSettings docPropSettings = new DocPropsSettings();

		#endregion Fields 

		#region Methods (15) 

		// Protected Methods (10) 

		protected override void OnInit(EventArgs e)
		{
			// Assigned before base.OnInit runs, so the permission type is already in place for any
			// initialization the base page performs.
			this.PagePermissionType = AdminPermission.PermissionType.Users;
			base.OnInit(e);

			// Resolved in OnInit so currentUser is available to OnLoad and to every event handler
			// later in the request.
			this.currentUser = this.myUtil.GetCurrentUser(this);
			// Both controls get the same ViewState and options instance. The instance is still
			// empty here; OnLoad fills it later through LoadByPrimaryKey, and the controls see the
			// loaded values because they hold the same object.
			this.ucUserSubstitutionView.Initialize(this.ViewState, this.editUserOptions);
			this.ucUserSubstitutionEdit.Initialize(this.ViewState, this.editUserOptions);
		}

        /// <summary>
        /// Runs on every request, including postbacks, and rebuilds the page from the database
        /// before any click handler runs. Form values are copied in only on the first request, so
        /// posted edits survive a postback, while panel visibility, permission tables and
        /// field-limiting controls are set up every time.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // REGEX
            this.RegularExpressionValidatorUserName.ValidationExpression = BusinessObjects.User.regxUserName;
            // The error text shown for a rejected user name comes from the same business object as
            // the pattern, so the two stay consistent.
            this.RegularExpressionValidatorUserName.ErrorMessage = BusinessObjects.User.regxUserNameAllowedText;
            this.RegularExpressionValidatorEmail.ValidationExpression = BusinessObjects.User.regxEmail;

            // Focus is requested both on the server control and through the client script helper.
            this.textUser.Focus();
            this.myUtil.ClientScripts.SetFocus(this.textUser);

            // A request without an id falls to the else branch, which redirects to the user list.
            if (!(this.Request.QueryString["id"] == null))
            {
                // new Guid throws for a value that is not in GUID form; only a missing value is
                // handled before this point.
                Guid editUserId = new Guid(this.Request.QueryString["id"]);
                // Both the user and its options row must load. Because of short-circuit
                // evaluation, the options row is not loaded when the user load already failed.
                if (!this.editUser.LoadByPrimaryKey(editUserId) || !this.editUserOptions.LoadByPrimaryKey(editUserId))
                {
                    RemoveSessionParms();
                    // Response.Redirect with one argument ends the response, so the code after it
                    // does not run on this path.
                    Response.Redirect("~/Admin/AdminUsers.aspx");
                }
                else
                {
                	// Integration backing service accounts cannot be edited on this page. The same
                	// check is repeated in ibApply_Click and linkResetMfa_Click, so a direct
                	// postback is rejected as well.
                	var integrationClientManager = new BusinessObjects.Integration.CapturePoint.IntegrationClientManager();
                    if (integrationClientManager.IsBackingServiceUser(editUserId))
                    {
                    	RemoveSessionParms();
                    	Response.Redirect("~/Admin/AdminUsers.aspx");
                    	return;
                    }

                    // Password verification applies only when someone edits their own account,
                    // matching the check in ibApply_Click.
                    panelVerifyPassword.Visible = (this.editUser.Id == this.currentUser.Id);
                    // Hidden with CSS instead of Visible, so the panel is still rendered and the
                    // client script below can reveal it. On a postback where the password box
                    // already holds text, it starts visible.
                    panelVerifyPassword.Style["display"] = String.IsNullOrEmpty(textPassword.Text) ? "none" : "";
                    // Inline handler that shows the panel while the password box has text and
                    // hides it when the box is emptied. It uses ClientID so the lookup matches the
                    // rendered element id.
                    textPassword.Attributes["oninput"] = "var panel=document.getElementById('" + panelVerifyPassword.ClientID + "');if(panel){panel.style.display=this.value.length?'':'none';}";
                    // Error labels are cleared on every load, so a message shows only for the
                    // request that produced it.
                    labelError.Text = "";
                    labelVerifyPasswordError.Text = "";

                    // Active Directory user
                    if (this.editUser.ActiveDirectoryId != null)
                    {
                        // These fields stay disabled or hidden for Active Directory users; the
                        // Active Directory branch in ibApply_Click does not read them.
                        this.textUser.Enabled = false;
                        this.textFirst.Enabled = false;
                        this.textLast.Enabled = false;
                        this.textEmail.Enabled = false;
                        this.rowPassword.Visible = false;
                        this.rowConfirm.Visible = false;
                        this.panelAllowUpdate.Visible = false;
                        this.labelActiveDirectoryUser.Visible = true;
                    }

                    // Users can't disable their own account.
                    if (this.editUser.Id == this.myUtil.GetUserId(this))
                    {
                        // Disabling one's own account is also rejected on the server in
                        // ibApply_Click, because a disabled checkbox alone does not stop a crafted
                        // post.
                        this.checkDisabled.Enabled = false;
                    }
                    else
                    {
                        this.checkDisabled.Enabled = true;
                    }

                    // MFA Status display
                    this.panelMfaStatus.Visible = true;
                    // MFA status is refreshed on every load; linkResetMfa_Click updates the same
                    // label and panel after a reset.
                    if (this.editUser.IsMfaEnabled)
                    {
                        this.labelMfaStatus.Text = "Enabled";
                        this.panelResetMfa.Visible = true;
                    }
                    else
                    {
                        this.labelMfaStatus.Text = "Not Enabled";
                        this.panelResetMfa.Visible = false;
                    }

                    // Stored values are copied into the controls only on the first request. On
                    // postbacks the controls keep what the user posted.
                    if (!this.IsPostBack)
                    {
                        // Tooltip text comes from the configured password rules, the same ones
                        // checked by DoesPasswordMeetComplexityRequirements when saving.
                        this.imgPasswordHelp.ToolTip = new LoginLogoutSettings().BuildPasswordComplexityDescription();

                        this.textUser.Text = this.editUser.UserName;

                        this.textFirst.Text = this.editUser.FirstName;
                        this.textLast.Text = this.editUser.LastName;
                        this.textEmail.Text = this.editUser.Email;

                        this.checkGuestUser.Checked = this.editUser.Guest.Value;
                        this.checkDisabled.Checked = this.editUser.Disabled.Value;
                        this.checkAllowUserUpdateProfile.Checked = this.editUser.AllowUpdateProfile.Value;
                        this.checkAllowUserChangePassword.Checked = this.editUser.AllowChangePassword.Value;

                        this.checkDisableAPSelect.Checked = this.editUser.DisableAPSelect.Value;
                        // The sort options panel shows only while the checkbox is ticked;
                        // checkDisableAPSelect_CheckChanged keeps it in step afterwards.
                        this.panelDisableAPSelect.Visible = this.checkDisableAPSelect.Checked;
                        // Item text is localized, and the values are the fixed strings stored in
                        // DisableAPSelectSortColumn.
                        this.listSortColumn.Items.Add(new ListItem(GetLocalResourceObject("SR_Priority").ToString(), "Priority"));
                        this.listSortColumn.Items.Add(new ListItem(GetLocalResourceObject("SR_Deadline").ToString(), "Deadline"));
                        this.listSortColumn.Items.Add(new ListItem(GetLocalResourceObject("SR_DateReceived").ToString(), "DateReceived"));
                        this.listSortColumn.SelectedValue = this.editUser.DisableAPSelectSortColumn;

                        //
                        // UI Theming
                        //
                        this.listThemes.Items.Add(new ListItem(GetLocalResourceObject("SR_SystemDefault").ToString(), Guid.Empty.ToString("N")));
                        // Every theme is listed by name, with its id in the 32-digit N format,
                        // matching how the stored selection is formatted below and parsed back in
                        // ibApply_Click.
                        UIThemev7Collection uiThemeCol = new UIThemev7Collection();
                        uiThemeCol.LoadAll();
                        foreach (UIThemev7 uiTheme in uiThemeCol)
                        {
                            this.listThemes.Items.Add(new ListItem(uiTheme.Name, uiTheme.Id.Value.ToString("N")));
                        }

                        UIThemev7Member uiThemeMember = new UIThemev7Member();
                        // When the user has a theme row, that theme is preselected; otherwise the
                        // first list entry stays selected.
                        if (uiThemeMember.LoadByPrimaryKey(this.editUser.Id.Value))
                        {
                            this.listThemes.SelectedValue = uiThemeMember.UIThemev7Id.Value.ToString("N");
                        }

                        // Called directly to apply the guest-dependent panel visibility on first
                        // load. The handler does not read its arguments, so nulls are accepted.
                        checkGuestUser_CheckedChanged(null, null);
                    }
                }
            }
            else
            {
                RemoveSessionParms();
                Response.Redirect("~/Admin/AdminUsers.aspx");
            }

            // Only administrators get the permission table, and it is built on every request,
            // including postbacks, before ibApply_Click reads the same container with
            // SetValuesFromUICheckBoxes.
            if (this.currentUser.IsAdministrator())
            {
                // Container looked up by group value, then item value, then control id.
                // ibApply_Click repeats the same path to read the checkboxes back.
                Control userAdminPermsControl =
                    this.panelPermissions.Groups.FromValue("groupAdminPermissions").Items.FromValue("itemAdminPermissions").FindControl("divAdminPermissions");
                if (this.editUser.AdminPermissionCollectionByUserId.Count == 0)
                {
                    // A user with no permission row gets a new one from AddNew, so a table can
                    // still be built and filled.
                    this.adminPermission = this.editUser.AdminPermissionCollectionByUserId.AddNew();
                }
                else
                {
                    this.adminPermission = this.editUser.AdminPermissionByUserId;
                }
                adminPermission.GenerateTableForUI(userAdminPermsControl);
            }
            else
            {
                // Only administrators can assign admin permissions.
                this.panelPermissions.Enabled = false;
            }


            // Field-based limiting
            if (this.docPropSettings.EnableFieldForLimitingPermissions)
            {
                // The feature can be switched on without a field configured; in that case the
                // panel is hidden.
                if (this.docPropSettings.GlobalDocTypeFieldIdForLimitingPermissions != null)
                {
                    this.panelPermissionLimitingFieldValue.Visible = true;
                    var fldRestrictStandardPermission = new DocTypeField();
                    // If the configured field does not load, the panel stays visible with no
                    // format text and neither input filled.
                    if (fldRestrictStandardPermission.LoadByPrimaryKey((Guid) this.docPropSettings.GlobalDocTypeFieldIdForLimitingPermissions))
                    {
                        this.label_PermissionLimitingByFieldValueFormat.Text =
                            string.Format(Resources.Strings.label_PermissionLimitingByFieldValueFormat, 
                            fldRestrictStandardPermission.Name);

                        // Fields with an entry list use a multi-select combo bound to their
                        // choices; other fields use a free-text box holding values separated by
                        // semicolons.
                        if (fldRestrictStandardPermission.UseEntryList == true)
                        {
                            var dt = fldRestrictStandardPermission.GetFieldChoicesAsDataTable(fldRestrictStandardPermission.LocalOrSharedFieldChoices);
                            var source01 = new Dravobex.ASPNET.Controls.MaterialDesign.DataAccess.OnDemandComboBox1dDataTableDataSource(dt);
                            this.odcb_permissionLimitingFieldValues.DataSource = source01;
                            this.odcb_permissionLimitingFieldValues.DataBind();
                            this.odcb_permissionLimitingFieldValues.Visible = true;
                            this.textbox_permissionLimitingFieldValues.Visible = false;
                            // Read straight from the raw form post, so a postback keeps the user's
                            // current selection. Stored values are used only on the first request,
                            // and only when nothing was posted.
                            var submittedValues = Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox.OnDemandComboBox.GetMultiSelectValuesByFormDataAndId(this.Request.Form, this.odcb_permissionLimitingFieldValues.ID);
                            if (submittedValues != null && submittedValues.Length > 0)
                            {
                                this.odcb_permissionLimitingFieldValues.SetMultiSelectValues(submittedValues);
                            }
                            else if (!this.IsPostBack && this.editUser.UserDocTypePermissionLimitingFieldValueCollectionByUserId.Count > 0)
                            {
                                this.odcb_permissionLimitingFieldValues.SetMultiSelectValues(this.editUser.UserDocTypePermissionLimitingFieldValueCollectionByUserId.Select(fv => fv.FieldValue).ToArray());
                            }
                        }
                        else
                        {
                            this.textbox_permissionLimitingFieldValues.Visible = true;
                            this.odcb_permissionLimitingFieldValues.Visible = false;
                            // The raw value is read under the form key master$content$ID$ID that
                            // this text box posts with.
                            string submittedValue = Dravobex.ContentCentral.WebUI.MaterialDesign.Utility.ComponentHelper.GetTextBoxValue(this.Request.Form, this.textbox_permissionLimitingFieldValues,
                                $"master$content${this.textbox_permissionLimitingFieldValues.ID}${this.textbox_permissionLimitingFieldValues.ID}", false);
                            if (!string.IsNullOrEmpty(submittedValue))
                            {
                                this.textbox_permissionLimitingFieldValues.ValueAsString = submittedValue;
                            }
                            else if (!this.IsPostBack && this.editUser.UserDocTypePermissionLimitingFieldValueCollectionByUserId.Count > 0)
                            {
                                // Stored values are joined with semicolons; for example, stored
                                // values A and B fill the box with "A;B", which
                                // SaveFieldLimitingPermission splits back into A and B.
                                this.textbox_permissionLimitingFieldValues.ValueAsString = string.Join(";", this.editUser.UserDocTypePermissionLimitingFieldValueCollectionByUserId.Select(fv => fv.FieldValue).ToArray());
                            }
                        }
                    }
                }
                else
                {
                    this.panelPermissionLimitingFieldValue.Visible = false;
                }
            }
            else
            {
                this.panelPermissionLimitingFieldValue.Visible = false;
            }
        }

        protected void checkDisableAPSelect_CheckChanged(object sender, EventArgs e)
        {
            // Mirrors the setup in OnLoad when the checkbox changes.
            this.panelDisableAPSelect.Visible = this.checkDisableAPSelect.Checked;
        }

        protected void checkGuestUser_CheckedChanged(object sender, EventArgs e)
        {
            // A guest user has both the admin permission and the approval queue option panels
            // hidden; unticking the box shows them again.
            this.panelAdminPermissions.Visible = !this.checkGuestUser.Checked;
            this.panelApprovalQueueOptions.Visible = !this.checkGuestUser.Checked;
        }

        /// <summary>
        /// Order matters here: the access guards run first, then own-password verification, then
        /// checks that may stop with a message, and only then saves. Each early return leaves the
        /// database unchanged. Active Directory users save and leave inside their own branch; other
        /// users go on to page validation, the user-name check and the password rules.
        /// </summary>
        protected void ibApply_Click(object sender, ButtonEventArgs e)
        {
            // Safety: prevent integration service accounts from being modified via normal user save
            if (this.editUser.Id != null)
            {
                // Repeats the OnLoad guard, since a postback can reach this handler directly.
                var checkApiClientManager = new BusinessObjects.Integration.CapturePoint.IntegrationClientManager();
                if (checkApiClientManager.IsBackingServiceUser((Guid)this.editUser.Id))
                {
                    RemoveSessionParms();
                    Response.Redirect("~/Admin/AdminUsers.aspx");
                    return;
                }
            }

            //Note: Only admins can edit other admins.
            if (!this.currentUser.IsAdministrator() && this.editUser.IsAdministrator())
            {
                RemoveSessionParms();
                Response.Redirect("~/Admin/AdminUsers.aspx");
                return;
            }

            // Earlier messages are cleared, so only this attempt's errors show.
            this.labelError.Text = "";
            this.labelConfirmPassword.Visible = false;
            this.rowPasswordError.Visible = false;

            // Require password verification when changing own password
            if (this.editUser.Id == this.currentUser.Id && !String.IsNullOrEmpty(textPassword.Text))
            {
                string domain, username;
                // Verification authenticates the signed-in user's own account, taking domain and
                // user name from currentUser rather than from the form.
                BusinessObjects.User.SplitDomainUserName(currentUser.DomainUserName, out domain, out username);

                AuthenticationResult ar;
                if (String.IsNullOrEmpty(textVerifyPassword.Text))
                {
                    // An empty verification box counts as a failed login without calling
                    // Authenticate.
                    ar = AuthenticationResult.Failure;
                }
                else
                {
                    ar = BusinessObjects.User.Authenticate(domain, username, textVerifyPassword.Text);
                }

                if (ar != AuthenticationResult.Success)
                {
                    string errMsg = "";
                    // Each result gets a localized message; the "<br />" joins two messages
                    // because the label renders HTML.
                    switch (ar)
                    {
                        case AuthenticationResult.AccountDisabled:
                            errMsg = GetLocalResourceObject("SR_AccountDisabled").ToString() + "<br />" + GetLocalResourceObject("SR_ContactAdministrator").ToString();
                            break;
                        case AuthenticationResult.Failure:
                            errMsg = GetLocalResourceObject("SR_InvalidPassword").ToString();
                            break;
                        case AuthenticationResult.PasswordExpired:
                            errMsg = GetLocalResourceObject("SR_PasswordExpired").ToString();
                            break;
                        default:
                            errMsg = GetLocalResourceObject("SR_UnknownLoginError").ToString() + "<br />" + GetLocalResourceObject("SR_ContactAdministrator").ToString();
                            break;
                    }
                    this.labelVerifyPasswordError.Text = errMsg;
                    // Returning here skips every save, so nothing changes until verification
                    // succeeds.
                    return;
                }

                // Only a successful verification sets this session flag.
                this.Session[WebSessionKeys.WebSession_PasswordVerified_bool] = true;
            }

            // Set before the Active Directory branch so both save paths store the guest flag.
            this.editUser.Guest = this.checkGuestUser.Checked;

            Guid userId = myUtil.GetUserId(this);
            // Compared against the signed-in user's id; for example, editing yourself with
            // Disabled ticked stops here with a message and nothing is saved.
            if (checkDisabled.Checked && this.editUser.Id == userId)
            {
                this.labelError.Text = GetLocalResourceObject("SR_CannotDisableYourAccount").ToString();
                return;
            }

            if (checkClearPIN.Checked)
            {
                // An empty PIN is written on both save paths whenever the clear box is ticked.
                this.editUser.Pin = "";
            }

            string errorMessage = null;
            // Substitution input is validated before anything is saved, so an invalid substitution
            // stops the whole save.
            if (!this.ucUserSubstitutionView.IsValid(out errorMessage))
            {
                this.labelError.Text = errorMessage;
                return;                
            }

            UserSubstituteCollection userSubstituteCol;
            List<esEntity> additionalEntitiesToSave;

            if (this.editUser.ActiveDirectoryId != null)
            {
                // Stored disabled state, captured before it is overwritten, so the enable or
                // disable event is logged only on an actual change.
                var activeDirectoryIsDisabled = this.editUser.Disabled.Value;
                // Re-enabling resets the lockout counter; for example, stored Disabled true with
                // the box unticked sets FailedLoginAttempts to 0.
                if (this.editUser.Disabled.Value && !this.checkDisabled.Checked)
                    this.editUser.FailedLoginAttempts = 0;
                this.editUser.Disabled = this.checkDisabled.Checked;

                // record permissions if any modified.
                Dictionary<string, bool> oldPermissions = null;
                bool permissionsModified = false;
                // The snapshot is taken before the checkbox values are applied, so the diff below
                // compares before with after.
                if (this.currentUser.IsAdministrator() && this.adminPermission != null)
                {
                    Control userAdminPermsControl =
                        this.panelPermissions.Groups.FromValue("groupAdminPermissions").Items.FromValue("itemAdminPermissions").FindControl("divAdminPermissions");
                    oldPermissions = adminPermission.GetCurrentPermissionsSnapshot();
                    this.adminPermission.SetValuesFromUICheckBoxes(userAdminPermsControl);
                    permissionsModified = true;
                }

                GatherUserSubstitutionChanges(out userSubstituteCol, out additionalEntitiesToSave);

                // Save order: the options row first, then substitutes, the user, and finally the
                // extra entities returned by the substitution control.
                this.editUserOptions.Save();
                userSubstituteCol.Save();
                this.editUser.Save();
                foreach (esEntity entity in additionalEntitiesToSave)
                {
                    entity.Save();
                }

                if (permissionsModified)
                {
                    Dictionary<string, bool> newPermissions = adminPermission.GetCurrentPermissionsSnapshot();
                    List<string> grantedList, revokedList;
                    // Lists become text; for example, granted [X] and revoked [Y] give "Granted:
                    // X; Revoked: Y", while revoked [Y] alone gives "Revoked: Y", since the
                    // separator is added only after earlier text.
                    AdminPermission.DiffPermissions(oldPermissions, newPermissions, out grantedList, out revokedList);
                    if (grantedList.Count > 0 || revokedList.Count > 0)
                    {
                        string permDesc = "";
                        if (grantedList.Count > 0)
                            permDesc = "Granted: " + string.Join(", ", grantedList.ToArray());
                        if (revokedList.Count > 0)
                            permDesc += (permDesc.Length > 0 ? "; " : "") + "Revoked: " + string.Join(", ", revokedList.ToArray());
                        LogEntry.WriteUserAdminEvent(LogEntry.ActionType.UserAdministration, currentUser, this.Request.UserHostAddress,
                            $"Updated admin permissions for user {this.editUser.DomainUserName} - {permDesc}");
                    }
                }
                // Logged only when the posted state differs from the stored state captured above.
                if (activeDirectoryIsDisabled != this.checkDisabled.Checked)
                {
                    LogEntry.WriteUserAdminEvent(LogEntry.ActionType.UserAdministration, currentUser, this.Request.UserHostAddress,
                        this.checkDisabled.Checked ? 
                            $"Disabled user: {this.editUser.DomainUserName}" :
                            $"Enabled user: {this.editUser.DomainUserName}");

                    if (this.checkDisabled.Checked)
                    {
                        // Saved before returning, because the dialog path skips the save near the
                        // end of this branch.
                        this.SaveFieldLimitingPermission();

                        // Ask whether to immediately log the user out
                        ShowImmediateLogoutDialog(this.editUser.Id.Value);
                        // Ends without a redirect, so the startup script registered above is
                        // rendered with this response.
                        return;
                    }
                }

                this.SaveFieldLimitingPermission();

                RemoveSessionParms();
                Response.Redirect("~/Admin/AdminUsers.aspx");
                return;
            }

            //
            // If it's not an Active Directory user, check base validation                
            //
            if (!this.Page.IsValid)
                return;

            // Trimmed here and again in GatherUserProfileChanges, so the checked name matches the
            // saved one.
            string loginUsername = this.textUser.Text.Trim();

            User usernameCheck = new User();
            User myEditedUser = new User();
			// Reloaded from the database to compare against the stored name, independent of any
			// changes made to editUser.
			myEditedUser.LoadByPrimaryKey((Guid)this.editUser.Id);
            //Allows saving edited user w/o changing user name
            if (string.Compare(loginUsername,myEditedUser.UserName,true) != 0 
                && usernameCheck.LoadByOptionalDomainAndUsername(null, loginUsername))
            {
                this.labelError.Text = GetLocalResourceObject("SR_UsernameExists").ToString();
                return;
            }

            // An empty password box means the password is kept, both here and in
            // GatherUserProfileChanges.
            string password = textPassword.Text;

            // Check to see if the passwords match. If so, and the password is empty then they are
            // trying to edit an account without changing the password. 
            if (password != string.Empty)
            {
                if (textConfirm.Text == string.Empty)
                {
                    // A new password without confirmation only shows the confirm message and saves
                    // nothing.
                    this.labelConfirmPassword.Visible = true;
                    return;
                }

                string complexityError;
                if (!LoginLogoutSettings.DoesPasswordMeetComplexityRequirements(password, out complexityError))
                {
                    // Line breaks in the rule text become <br> because the label renders HTML.
                    this.labelPasswordError.Text = complexityError.Replace("\r\n", "<br>");
                    this.rowPasswordError.Visible = true;
                    return;
                }
            }
 
            //
            // All validation passed at this point.
            //
            var initialDisabledState = this.editUser.Disabled.Value;    // for comparisons later
            // Copies the form into editUser and collects substitution changes; nothing is written
            // until the Save calls below.
            GatherUserProfileChanges(out userSubstituteCol, out additionalEntitiesToSave);

            // Each approval process membership row gets the new trimmed user name.
            foreach (var approvalMember in this.editUser.ApprovalProcessMemberCollectionByUserId)
                    approvalMember.MemberName = this.textUser.Text.Trim();

            // Same save order as the Active Directory branch.
            this.editUserOptions.Save();
            userSubstituteCol.Save();
            this.editUser.Save();
            foreach (esEntity entity in additionalEntitiesToSave)
            {
                entity.Save();
            }
            var executeLogoutAllSessions = false;
            // Compared with the state read before GatherUserProfileChanges overwrote it, so a save
            // with no change logs nothing.
            if (initialDisabledState != this.editUser.Disabled.Value)
            {
                LogEntry.WriteUserAdminEvent(LogEntry.ActionType.UserAdministration, this.currentUser, this.Request.UserHostAddress,
                    this.editUser.Disabled.Value ?
                        $"Disabled user: {this.editUser.DomainUserName}" :
                        $"Enabled user: {this.editUser.DomainUserName}");
                
                //Because users could still be logged in while being disabled, we need to possibly logout all sessions
                if(this.editUser.Disabled.Value)
                    executeLogoutAllSessions = true;
            }
            // The log records that a password was set, without the password.
            if (password != string.Empty)
            {
                LogEntry.WriteUserAdminEvent(LogEntry.ActionType.UserAdministration, this.currentUser, this.Request.UserHostAddress,
                    $"Reset password for user: {this.editUser.DomainUserName}");
            }

            //
            // UI Theming
            //
            UIThemev7 uiThemev7 = new UIThemev7();
            var userToUITheme = new UIThemev7Member();
            // The selected value is parsed back from the N format. When a theme row matches, the
            // user's link row is created or updated; otherwise any existing link row is deleted.
            if (uiThemev7.LoadByPrimaryKey(new Guid(this.listThemes.SelectedValue)))
            {
                // A missing link row is created and keyed to the edited user before the theme id
                // is set.
                if (!userToUITheme.LoadByPrimaryKey((Guid)this.editUser.Id))
                {
                    userToUITheme.AddNew();
                    userToUITheme.UserId = (Guid)this.editUser.Id;
                }
                userToUITheme.UIThemev7Id = (Guid)uiThemev7.Id;
                // Any exception from saving the theme link is caught and dropped, so the steps
                // after it still run.
                try
                {
                    userToUITheme.Save();
                }
                catch { }

            }
            else
            {
                if (userToUITheme.LoadByPrimaryKey((Guid)this.editUser.Id))
                {
                    userToUITheme.MarkAsDeleted();
                    try
                    {
                        userToUITheme.Save();
                    }
                    catch { }
                }
            }

            // Reset stored theming information
            // Done only if the user just modified is the current user!
            if (((Guid)this.editUser.Id) == ((Guid)this.currentUser.Id))
            {
                // Cleared only when the edited user is the signed-in user; other users' sessions
                // are not touched here.
                this.Session.Remove(WebSessionKeys.WebSession_ThemeCssLink);
                this.Session.Remove(WebSessionKeys.WebSession_ThemeId);
                this.Session.Remove(WebSessionKeys.WebSession_ThemeLogoImageLocation);
            }


            // Permissions are applied after the main save, and editUser is saved again so that the
            // new values are written; the diff and log text work as in the Active Directory
            // branch.
            if (this.currentUser.IsAdministrator() && this.adminPermission != null)
            {
                Control userAdminPermsControl =
                    this.panelPermissions.Groups.FromValue("groupAdminPermissions").Items.FromValue("itemAdminPermissions").FindControl("divAdminPermissions");
                Dictionary<string, bool> oldPermissionsLastSave = adminPermission.GetCurrentPermissionsSnapshot();
                this.adminPermission.SetValuesFromUICheckBoxes(userAdminPermsControl);
                this.editUser.Save();
                Dictionary<string, bool> newPermissionsLastSave = adminPermission.GetCurrentPermissionsSnapshot();
                List<string> grantedLastSave, revokedLastSave;
                AdminPermission.DiffPermissions(oldPermissionsLastSave, newPermissionsLastSave, out grantedLastSave, out revokedLastSave);
                if (grantedLastSave.Count > 0 || revokedLastSave.Count > 0)
                {
                    string permDescLastSave = "";
                    if (grantedLastSave.Count > 0)
                        permDescLastSave = "Granted: " + string.Join(", ", grantedLastSave.ToArray());
                    if (revokedLastSave.Count > 0)
                        permDescLastSave += (permDescLastSave.Length > 0 ? "; " : "") + "Revoked: " + string.Join(", ", revokedLastSave.ToArray());
                    LogEntry.WriteUserAdminEvent(LogEntry.ActionType.UserAdministration, currentUser, this.Request.UserHostAddress,
                        $"Updated admin permissions for user {this.editUser.DomainUserName} - {permDescLastSave}");
                }
            }

            // Runs on both outcomes below, before the dialog or the redirect.
            this.SaveFieldLimitingPermission();

            // Only a change from enabled to disabled sets this flag, so only then is the logout
            // question shown instead of redirecting.
            if (executeLogoutAllSessions)
            {
                // Ask whether to immediately log the user out
                ShowImmediateLogoutDialog(this.editUser.Id.Value);
                return;
            }

            RemoveSessionParms();
            Response.Redirect("~/Admin/AdminUsers.aspx");
        }

        /// <summary>
        /// Writes the posted field-limiting values for the edited user, choosing the combo or the
        /// text box by the same UseEntryList test as OnLoad. An empty post deletes all stored
        /// values. In the text case, "A;;B;" is stored as A and B, because empty entries are
        /// removed when splitting.
        /// </summary>
        private void SaveFieldLimitingPermission()
        {
            // Field-based limiting
            if (this.docPropSettings.EnableFieldForLimitingPermissions)
            {
                if (this.docPropSettings.GlobalDocTypeFieldIdForLimitingPermissions != null)
                {
                    var fldRestrictStandardPermission = new DocTypeField();
                    if (fldRestrictStandardPermission.LoadByPrimaryKey((Guid)this.docPropSettings.GlobalDocTypeFieldIdForLimitingPermissions))
                    {
                        if (fldRestrictStandardPermission.UseEntryList.Value)
                        {
                            var submittedValues = Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox.OnDemandComboBox.GetMultiSelectValuesByFormDataAndId(this.Request.Form, this.odcb_permissionLimitingFieldValues.ID);
                            if (submittedValues != null && submittedValues.Length > 0)
                            {
                                UserDocTypePermissionLimitingFieldValueCollection.SetFieldValuesByUser((Guid)this.editUser.Id, submittedValues.ToList());
                            }
                            else
                            {
                                UserDocTypePermissionLimitingFieldValueCollection.DeleteAllByUser((Guid)this.editUser.Id);
                            }
                        }
                        else
                        {
                            string submittedValue = Dravobex.ContentCentral.WebUI.MaterialDesign.Utility.ComponentHelper.GetTextBoxValue(this.Request.Form, this.textbox_permissionLimitingFieldValues,
                                $"master$content${this.textbox_permissionLimitingFieldValues.ID}${this.textbox_permissionLimitingFieldValues.ID}", false);
                            if (!string.IsNullOrEmpty(submittedValue))
                            {
                                UserDocTypePermissionLimitingFieldValueCollection.SetFieldValuesByUser((Guid)this.editUser.Id, submittedValue.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).ToList());
                            }
                            else
                            {
                                UserDocTypePermissionLimitingFieldValueCollection.DeleteAllByUser((Guid)this.editUser.Id);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Leaves without saving anything.
        /// </summary>
        protected void ibCancel_Click(object sender, ButtonEventArgs e)
        {
            RemoveSessionParms();
            Response.Redirect("~/Admin/AdminUsers.aspx");
        }

        /// <summary>
        /// Copies trimmed text and checkbox states into editUser without saving; the caller saves.
        /// It also resets the failed-login counter on re-enable, as the Active Directory branch
        /// does.
        /// </summary>
        private void GatherUserProfileChanges(out UserSubstituteCollection userSubstituteCol, out List<esEntity> additionalEntitiesToSave)
        {
            this.editUser.UserName = this.textUser.Text.Trim();

            this.editUser.FirstName = this.textFirst.Text.Trim();
            this.editUser.LastName = this.textLast.Text.Trim();
            this.editUser.Email = this.textEmail.Text.Trim();
            if (this.editUser.Disabled.Value && !this.checkDisabled.Checked)
                this.editUser.FailedLoginAttempts = 0;
            this.editUser.Disabled = this.checkDisabled.Checked;
            this.editUser.AllowUpdateProfile = this.checkAllowUserUpdateProfile.Checked;
            this.editUser.AllowChangePassword = this.checkAllowUserChangePassword.Checked;
            if (this.textPassword.Text != string.Empty)
            {
                // Assigned only when a new password was typed, so an empty box keeps the stored
                // password.
                this.editUser.PassWordClearText = this.textPassword.Text;
            }

            this.editUser.DisableAPSelect = this.checkDisableAPSelect.Checked;
            // An unticked box clears the stored sort column to an empty string.
            if (this.checkDisableAPSelect.Checked)
            {
                this.editUser.DisableAPSelectSortColumn = this.listSortColumn.SelectedValue;
            }
            else
            {
                this.editUser.DisableAPSelectSortColumn = "";
            }

            GatherUserSubstitutionChanges(out userSubstituteCol, out additionalEntitiesToSave);
        }

        /// <summary>
        /// EnableSubstitute is copied only while its checkbox is visible, so a hidden checkbox
        /// leaves the stored value alone. The substitute collection and the extra entities come
        /// back through out parameters, and the caller saves them.
        /// </summary>
        private void GatherUserSubstitutionChanges(out UserSubstituteCollection userSubstituteCol, out List<esEntity> additionalEntitiesToSave)
        {
            if (this.ucUserSubstitutionView.EnableSubstituteVisible)
            {
                this.editUserOptions.EnableSubstitute = this.ucUserSubstitutionView.EnableSubstituteChecked;
            }

            userSubstituteCol = this.ucUserSubstitutionView.GetUserSubstituteChanges(out additionalEntitiesToSave);
        }

        /// <summary>
        /// Guards as in ibApply_Click, then resets MFA on a freshly loaded user, so only the MFA
        /// change is saved and none of the unsaved form state.
        /// </summary>
        protected void linkResetMfa_Click(object sender, EventArgs e)
        {
            if (this.editUser.Id != null)
            {
                var checkApiClientManager = new BusinessObjects.Integration.CapturePoint.IntegrationClientManager();
                if (checkApiClientManager.IsBackingServiceUser((Guid)this.editUser.Id))
                {
                    RemoveSessionParms();
                    Response.Redirect("~/Admin/AdminUsers.aspx");
                    return;
                }
            }

            // Only administrators can edit other administrators
            if (!this.currentUser.IsAdministrator() && this.editUser.IsAdministrator())
            {
                RemoveSessionParms();
                Response.Redirect("~/Admin/AdminUsers.aspx");
                return;
            }

            var userToReset = new User();
            if (!userToReset.LoadByPrimaryKey((Guid)this.editUser.Id))
                return;

            userToReset.DisableMfa();
            userToReset.Save();

            LogEntry.WriteUserAdminEvent(LogEntry.ActionType.UserAdministration, this.currentUser, this.Request.UserHostAddress,
                $"Reset MFA for user: {userToReset.DomainUserName}");

            // The page is updated in place without a redirect, so the admin stays on the form.
            this.labelMfaStatus.Text = "Not Enabled";
            this.panelResetMfa.Visible = false;
        }

        /// <summary>
        /// Registers client script on this response that opens a confirmation box. Confirming posts
        /// back through linkImmediateLogout with the user id as the event argument, while the deny
        /// button goes straight to the user list with nothing else saved. Doubled braces are
        /// string.Format escapes for literal braces in the script.
        /// </summary>
        private void ShowImmediateLogoutDialog(Guid userId)
        {
            string currentUrl = ResolveUrl("~/Admin/AdminUsers.aspx");
            string script = string.Format(@"
                messagebox_showConfirmationWithCallback(
                    'Account Disabled',
                    'This user may have active sessions.',
                    'Do you want to immediately log them out?',
                    'Yes, Log Out Now',
                    'No',
                    function() {{ messagebox_hide(); __doPostBack('{0}', '{1}'); }}
                );
                var denyBtn = messagebox_getDenyButton();
                if (denyBtn) {{
                    denyBtn.onclick = function() {{ messagebox_hide(); window.location.href = '{2}'; }};
                }}",
                linkImmediateLogout.UniqueID,
                userId.ToString(),
                currentUrl);

            // Registered under one key for this page type, and true wraps the code in script tags.
            ClientScript.RegisterStartupScript(this.GetType(), "showLogoutDialog", script, true);
        }

        protected void linkImmediateLogout_Click(object sender, EventArgs e)
        {
            // __EVENTARGUMENT carries the id passed to __doPostBack. A value that does not parse
            // skips the logout and only redirects.
            string arg = Request.Form["__EVENTARGUMENT"];
            Guid userId;
            if (Guid.TryParse(arg, out userId))
            {
                LoginSessionCollection.LogoutAllSessionsByUserId(userId);
            }
            RemoveSessionParms();
            Response.Redirect("~/Admin/AdminUsers.aspx");
        }

        /// <summary>
        /// Overrides the base hook that every exit from this page calls before redirecting; this
        /// page has nothing to remove.
        /// </summary>
        public override void RemoveSessionParms()
        {
            // No special session parameters for this page. 
        }

        protected void ucUserSubstitutionView_EditingStarted(object sender, EventArgs e)
        {
            // Switches to the view at index 1 and starts editing in the edit control, which shares
            // the options instance from OnInit.
            this.mainView.ActiveViewIndex = 1;
            this.ucUserSubstitutionEdit.BeginEditing();
        }

        protected void ucUserSubstitutionView_EditingFinished(object sender, EventArgs e)
        {
            // The view control reloads its members before its view is shown again, so changes made
            // in the edit control appear.
            this.ucUserSubstitutionView.RefreshMembers();
            this.mainView.ActiveViewIndex = 0;
        }
        #endregion Methods 
    }
}
