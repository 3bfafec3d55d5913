/*
 * Creates a new user account from an admin form. On first load, the theme list gets a
 * system-default entry followed by every stored theme. On every load, the validators take their
 * patterns from the User business object, and for administrators the admin-permission checkboxes
 * are built inside the permissions panel. Apply checks validity, the named-user licence limit and
 * duplicate usernames. It then saves the user, assigns or clears the theme membership, saves admin
 * permissions from the checkboxes and redirects to the user list. The adminPermission field set in
 * OnLoad is what Apply checks before reading the checkboxes.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using EntitySpaces.Core;
using Infragistics.Web.UI.NavigationControls;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Dravobex.ContentCentral.WebUI.Admin;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    public partial class AdminNewUser : AdminBasePage
    {
        private const string DravobexLink = "<a href='http://www.docvendor.example/' target='vendorWeb'>Vendor</a>";
        private AdminPermission adminPermission = null;
        private User currentUser;

        protected override void OnInit(EventArgs e)
        {
            // Assigned ahead of base.OnInit, so the value is already in place during the base
            // page's initialisation.
            PagePermissionType = AdminPermission.PermissionType.Users;

            base.OnInit(e);
            currentUser = myUtil.GetCurrentUser(this);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!IsPostBack)
            {
                // The default entry uses the same "N" Guid format as the theme ids, so Apply can
                // parse any selection back with new Guid.
                listThemes.Items.Add(new ListItem(GetLocalResourceObject("SR_SystemDefault").ToString(), Guid.Empty.ToString("N")));

                UIThemeCollection themes = new UIThemeCollection();
                themes.LoadAll();
                foreach (UITheme theme in themes)
                    listThemes.Items.Add(new ListItem(theme.Name, theme.Id.Value.ToString("N")));
            }

            // These lines sit outside the IsPostBack check, so the validators are configured on
            // postbacks too, before IsValid is read in Apply.
            RegularExpressionValidatorUserName.ValidationExpression = BusinessObjects.User.regxUserName;
            RegularExpressionValidatorUserName.ErrorMessage = BusinessObjects.User.regxUserNameAllowedText;

            RegularExpressionValidatorEmail.ValidationExpression = BusinessObjects.User.regxEmail;

            RegularExpressionValidatorPass.ValidationExpression = BusinessObjects.User.regxPassword;

            textUser.Focus();

            if (currentUser.IsAdministrator())
            {
                Control divAdminPermissions = ((ExplorerBarItem)this.panelPermissions.Groups.FromValue("groupAdminPermissions").Items.FromValue("itemAdminPermissions")).FindControl("divAdminPermissions");

                adminPermission = new AdminPermission();
                // The table is rebuilt on every load, including postbacks, so the checkboxes exist
                // when Apply reads them. For non-administrators adminPermission stays null, and
                // Apply relies on that to skip permissions.
                adminPermission.GenerateTableForUI(divAdminPermissions);
            }
            else
            {
                this.panelPermissions.Enabled = false;
            }
        }

        protected void ibApply_Click(Object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            labelError.Text = "";
            if (!IsValid)
            {
                return;
            }

            UserLicense license = new UserLicense();
            // Only the named-user model is capped. For example, with NumberOfUsers 10 and 10
            // licensable users already, the error is shown and nothing is saved.
            if (license.UserModel == UserModel.Named)
            {
                int userCount = BusinessObjects.User.TotalLicensableUserCount();
                if (userCount >= license.NumberOfUsers)
                {
                    labelError.Text = String.Format(GetLocalResourceObject("SR_LicensedUsers").ToString(), license.NumberOfUsers, DravobexLink);
                    return;
                }
            }

            User user = new User();
            // The lookup uses the same trimmed name that is saved below, so a name that differs
            // only by surrounding spaces counts as taken.
            if (user.LoadByOptionalDomainAndUsername(null, this.textUser.Text.Trim()))
            {
                labelError.Text = GetLocalResourceObject("SR_UsernameExists").ToString();
                return;
            }

            // save the user
            user = new User();
            // A fresh object is used so the new record is not built on the instance used for the
            // lookup.
            user.AddNew();
            user.UserName = this.textUser.Text.Trim();
            user.FirstName = this.textFirst.Text.Trim();
            user.LastName = this.textLast.Text.Trim();
            user.Email = this.textEmail.Text.Trim();
            // The password is taken as typed, without trimming, unlike the other fields.
            user.PassWordClearText = this.textPassword.Text;
            user.AllowUpdateProfile = this.checkAllowUserUpdateProfile.Checked;
            user.AllowChangePassword = this.checkAllowUserChangePassword.Checked;
            // Saved before the theme step because user.Id.Value becomes the membership key.
            user.Save();

            // save the theme
            UITheme themeForUser = new UITheme();
            UIThemeMember themeMemberForUser = new UIThemeMember();
            if (themeForUser.LoadByPrimaryKey(new Guid(listThemes.SelectedValue)))
            {
                // An existing membership row is reused; otherwise one is created for this user.
                if (!themeMemberForUser.LoadByPrimaryKey(user.Id.Value))
                {
                    themeMemberForUser.AddNew();
                    themeMemberForUser.UserId = user.Id.Value;
                }

                themeMemberForUser.UIThemeId = themeForUser.Id.Value;
                // Failures here are swallowed, so the already-saved user still reaches the
                // redirect.
                try
                {
                    themeMemberForUser.Save();
                    AdminThemeDetails.GenerateCSS(themeForUser, true, true);
                }
                catch
                {
                    // do nothing
                }
            }
            else if (themeMemberForUser.LoadByPrimaryKey(user.Id.Value))
            {
                // If the selected value matches no stored theme, any existing membership is
                // deleted instead.
                themeMemberForUser.MarkAsDeleted();
                try
                {
                    themeMemberForUser.Save();
                }
                catch
                {
                    // do nothing
                }
            }

            if ((currentUser.IsAdministrator() && adminPermission != null))
            {
                Control divAdminPermissions = ((ExplorerBarItem)this.panelPermissions.Groups.FromValue("groupAdminPermissions").Items.FromValue("itemAdminPermissions")).FindControl("divAdminPermissions");

                // The field is replaced by a new permission row in the user's collection, and the
                // second Save persists it.
                adminPermission = user.AdminPermissionCollectionByUserId.AddNew();
                adminPermission.SetValuesFromUICheckBoxes(divAdminPermissions);
                user.Save();
            }

            Response.Redirect("~/Classic/Admin/AdminUsers.aspx");
        }

        protected void ibCancel_Click(Object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            Response.Redirect("~/Classic/Admin/AdminUsers.aspx");
        }

        /// <summary>
        /// Overrides the base behaviour with no action, so session parameters are kept.
        /// </summary>
        public override void RemoveSessionParms()
        {
            // do not remove parms
        }
    }
}
