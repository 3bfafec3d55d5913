/*
 * Admin page that creates a new user account and optionally assigns a theme and admin permissions.
 * OnInit sets the permission type the base page checks and caches the signed-in user. OnLoad fills
 * the theme list and password help on first load only, but sets validator patterns and rebuilds
 * the admin-permission checkbox table on every request. When Apply is clicked, the input passes
 * through validation, password complexity, the named-user license limit and a username-uniqueness
 * check before anything is saved. It then saves the user, the theme membership and the permissions
 * in that order, logs each grant, and redirects to the user list.
 */
#region Usings
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using EntitySpaces.Core;
using Infragistics.WebUI.WebDataInput;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using System.Collections.Generic;
using Infragistics.Web.UI.NavigationControls;
#endregion

namespace Dravobex.ContentCentral.WebUI.Admin
{
	public class AdminNewUser : AdminBasePage
	{
        private const string DravobexLink = "<a href='http://www.dravobex.example/' target='dravobexWeb'>Dravobex</a>";
		
        /// <summary>
        /// Set only in OnLoad, and only for administrators; ibApply_Click checks it for null before
        /// reading permissions. Apply then points it at the new user's permission record.
        /// </summary>
        private AdminPermission adminPermission;
        private User currentUser;

        #region ASPNET Page Controls
	
	    protected Dravobex.ContentCentral.WebUI.Admin.wucAdminTop WucAdminTop1;
	    protected Infragistics.Web.UI.WebScriptManager WebScriptManager1;
	    protected Label Label7;
	    protected Label Label1;
        protected TextBox textUser;
        protected RequiredFieldValidator RequiredFieldValidatorUserName;
	    protected RegularExpressionValidator RegularExpressionValidatorUserName;
	    protected Label Label2;
	    protected TextBox textFirst;
	    protected Label Label3;
	    protected TextBox textLast;
	    protected Label Label4;
	    protected TextBox textEmail;
	    protected RegularExpressionValidator RegularExpressionValidatorEmail;
	    protected Label Label5;
	    protected TextBox textPassword;
	    protected System.Web.UI.WebControls.Image imgPasswordHelp;
	    protected RequiredFieldValidator RequiredFieldValidatorPass;
	    protected Label Label6;
	    protected TextBox textConfirm;
	    protected CompareValidator CompareValidatorPass;
	    protected RequiredFieldValidator RequiredFieldValidatorConfirm;
	    protected System.Web.UI.HtmlControls.HtmlTableRow rowPasswordError;
	    protected Label labelPasswordError;
	    protected CheckBox checkAllowUserUpdateProfile;
	    protected CheckBox checkAllowUserChangePassword;
	    protected Label labelThemes;
        protected DropDownList listThemes;
        protected WebExplorerBar panelPermissions;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibApply;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibCancel;
        protected Label labelError;
#endregion

        #region Page Load/Init

        protected override void OnInit(EventArgs e)
        {
            // Must be set before base.OnInit, which runs after it and can use it.
            PagePermissionType = AdminPermission.PermissionType.Users;
            base.OnInit(e);

            currentUser = myUtil.GetCurrentUser(this);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!IsPostBack)
            {
                // First entry stands for the system default. Its value uses the "N" format, which
                // ibApply_Click parses back with new Guid before trying to load a theme.
                listThemes.Items.Add(new ListItem(GetLocalResourceObject("SR_SystemDefault").ToString(), Guid.Empty.ToString("N")));
                UIThemev7Collection themes = new UIThemev7Collection();
                themes.LoadAll();
                foreach (UIThemev7 theme in themes)
                {
                    listThemes.Items.Add(new ListItem(theme.Name, theme.Id.Value.ToString("N")));
                }

                // Tooltip text comes from the same settings class that ibApply_Click uses to check
                // complexity.
                imgPasswordHelp.ToolTip = new LoginLogoutSettings().BuildPasswordComplexityDescription();
            }

            // Assigned on every request, postbacks included, so the validators have their patterns
            // when the page validates on Apply.
            RegularExpressionValidatorUserName.ValidationExpression = Dravobex.ContentCentral.BusinessObjects.User.regxUserName;
            RegularExpressionValidatorUserName.ErrorMessage = Dravobex.ContentCentral.BusinessObjects.User.regxUserNameAllowedText;
            RegularExpressionValidatorEmail.ValidationExpression = Dravobex.ContentCentral.BusinessObjects.User.regxEmail;

            this.labelError.Text = "";
            textUser.Focus();

            // The table is built on every request, not just the first. This means the checkbox
            // controls exist on postback and ibApply_Click can read their posted state from the
            // same container.
            if (currentUser.IsAdministrator())
            {
                Control ctl = ((ExplorerBarItem)panelPermissions.Groups.FromValue("groupAdminPermissions").Items.FromValue("itemAdminPermissions")).FindControl("divAdminPermissions");
                adminPermission = new AdminPermission();
                adminPermission.GenerateTableForUI(ctl);
            }
            else
            {
                panelPermissions.Enabled = false;
            }
        }
        #endregion

        #region Events

        protected void ibApply_Click(object sender, ButtonEventArgs e)
        {
            labelError.Text = "";
            rowPasswordError.Visible = false;

            // IsValid reflects the required, regex and compare validators declared above. If any
            // fail, nothing is checked or saved.
            if (!IsValid) return;

            // Check complexity
            string failureReason;
            if (!LoginLogoutSettings.DoesPasswordMeetComplexityRequirements(textPassword.Text, out failureReason))
            {
                // The failure text uses CRLF line breaks, which are turned into <br> so they show
                // as separate lines in the HTML label.
                labelPasswordError.Text = failureReason.Replace("\r\n", "<br>");
                rowPasswordError.Visible = true;
                return;
            }

            UserLicense license = new UserLicense();
            // The seat limit applies only under the named-user model. Example: NumberOfUsers 10
            // and a current count of 10 blocks the new user, since saving would make 11.
            if (license.UserModel == UserModel.Named)
            {
                int count = Dravobex.ContentCentral.BusinessObjects.User.TotalLicensableUserCount();
                if (count >= license.NumberOfUsers)
                {
                    labelError.Text = string.Format(this.GetLocalResourceObject("SR_LicensedUsers").ToString(), license.NumberOfUsers, DravobexLink);
                    return;
                }
            }

            // Make sure username doesn't already exist
            User user = new User();
            // Looks up the trimmed name with a null domain. If a user loads, the name is taken and
            // nothing is created.
            if (user.LoadByOptionalDomainAndUsername(null, textUser.Text.Trim()))
            {
                labelError.Text = this.GetLocalResourceObject("SR_UsernameExists").ToString();
                return;
            }

            // A fresh User is used for the insert, rather than the object used in the lookup.
            user = new User();
            user.AddNew();
            user.UserName = textUser.Text.Trim();
            user.FirstName = textFirst.Text.Trim();
            user.LastName = textLast.Text.Trim();
            user.Email = textEmail.Text.Trim();
            user.PassWordClearText = textPassword.Text;
            user.AllowUpdateProfile = checkAllowUserUpdateProfile.Checked;
            user.AllowChangePassword = checkAllowUserChangePassword.Checked;
            user.Save();
            // Logs the domain user name when one is set, and the plain user name otherwise.
            LogEntry.WriteUserAdminEvent(LogEntry.ActionType.UserAdministration, this.currentUser, this.Request.UserHostAddress, string.Format("Created user: {0}", string.IsNullOrEmpty(user.DomainUserName) ? user.UserName : user.DomainUserName));

            // Theme
            UIThemev7 theme = new UIThemev7();
            UIThemev7Member member = new UIThemev7Member();
            // Membership rows are keyed by user id. An existing row is updated, and a missing one
            // is created.
            if (theme.LoadByPrimaryKey(new Guid(this.listThemes.SelectedValue)))
            {
                if (!member.LoadByPrimaryKey(user.Id.Value))
                {
                    member.AddNew();
                    member.UserId = user.Id.Value;
                }

                member.UIThemev7Id = theme.Id.Value;
                // Errors while saving the membership or regenerating CSS are caught and dropped,
                // so the user is still created and the redirect still runs.
                try
                {
                    member.Save();
                    AdminThemev7Details.GenerateCSS(theme); // regenerate theme css
                }
                catch { }
            }
            // No theme selected, delete any existing theme member record
            else if (member.LoadByPrimaryKey(user.Id.Value))
            {
                // Reached when no theme loads for the selected key. Any existing membership row
                // for this user is removed.
                member.MarkAsDeleted();
                try
                {
                    member.Save();
                }
                catch { }
            }

            // Copy the admin checkboxes from the explorer bar to the adminpermission object
            if (currentUser.IsAdministrator() && adminPermission != null)
            {
                Control ctl = ((ExplorerBarItem)panelPermissions.Groups.FromValue("groupAdminPermissions").Items.FromValue("itemAdminPermissions")).FindControl("divAdminPermissions");

                // Adds a permission record to the new user's collection and fills it from the
                // posted checkboxes. The second Save persists the collection.
                adminPermission = user.AdminPermissionCollectionByUserId.AddNew();
                adminPermission.SetValuesFromUICheckBoxes(ctl);
                user.Save();

                // The snapshot maps permission names to granted flags. Only names with a true flag
                // are logged, and nothing is logged when none are granted.
                var grants = adminPermission.GetCurrentPermissionsSnapshot();
                List<string> permissions = new List<string>();
                foreach (var grant in grants)
                {
                    if (grant.Value)
                    {
                        permissions.Add(grant.Key);
                    }
                }

                if (permissions.Count > 0)
                {
                    LogEntry.WriteUserAdminEvent(LogEntry.ActionType.UserAdministration, this.currentUser, this.Request.UserHostAddress, string.Format("Granted admin permissions: {0} to user {1}", string.Join(", ", permissions.ToArray()),  string.IsNullOrEmpty(user.DomainUserName) ? user.UserName : user.DomainUserName));
                }
            }

            Response.Redirect("~/Admin/AdminUsers.aspx");
        }

        protected void ibCancel_Click(object sender, ButtonEventArgs e)
        {
            Response.Redirect("~/Admin/AdminUsers.aspx");
        }

        /// <summary>
        /// This page keeps nothing in session, so there is nothing to clear.
        /// </summary>
        public override void RemoveSessionParms() { }
        #endregion
	}
}
