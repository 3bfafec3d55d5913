/*
 * Edits one group's name and description, taken from the "id" query value, and, for
 * administrators, its admin permission checkboxes. Groups that hold the backing integration
 * service user are refused by redirect. The Administrators group is shown through read-only labels
 * instead of text boxes. Apply checks that the new name is not taken, copies the new name into the
 * group's approval process members, reads back the permission checkboxes and saves the group.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Admin;
using Infragistics.WebUI.WebDataInput;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    public partial class AdminGroupDetails : AdminBasePage
    {
        Group editGroup = new Group();
        User currentUser;
        AdminPermission adminPermission;

        protected override void OnInit(EventArgs e)
        {
            PagePermissionType = AdminPermission.PermissionType.Groups;
            base.OnInit(e);
            currentUser = myUtil.GetCurrentUser(this);
        }


        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Group names must pass the same pattern and show the same message as user names.
            RegularExpressionValidatorGroupName.ValidationExpression = BusinessObjects.User.regxUserName;
            RegularExpressionValidatorGroupName.ErrorMessage = BusinessObjects.User.regxUserNameAllowedText;

            textGroupName.Focus();

            if (Request.QueryString["id"] == null ||
                !editGroup.LoadByPrimaryKey(new Guid(Request.QueryString["id"])))
            {
                RemoveSessionParms();
                Response.Redirect("~/Classic/Admin/AdminGroups.aspx");
            }

            if (editGroup.Id.HasValue)
            {
                // don't allow access to the backing Integration service user group - ReadOnly
                if (GroupMembershipCollection.ContainsBackingServiceUser(editGroup.Id.Value))
                {
                    RemoveSessionParms();
                    Response.Redirect("~/Classic/Admin/AdminGroups.aspx");
                    return;
                }
            }

            if (!IsPostBack)
            {
                // Since this can't be changed write to labels, for all groups
                // to avoid an exception on the Administrators group (checking that all editable
                // fields not empty)
                textGroupName.Text = editGroup.Name;
                textDescription.Text = editGroup.Description;

                labelAdminGroup.Text = editGroup.Name;
                labelAdminDesc.Text = editGroup.Description;
            }

            // The compare ignores case, so a group named "administrators" also gets the read-only
            // labels.
            if (String.Compare(textGroupName.Text.Trim(), "Administrators", true) == 0)
            {
                labelAdminGroup.Visible = true;
                labelAdminDesc.Visible = true;
                textGroupName.Visible = false;
                textDescription.Visible = false;
            }
            else
            {
                labelAdminGroup.Visible = false;
                labelAdminDesc.Visible = false;
                textGroupName.Visible = true;
                textDescription.Visible = true;
            }

            // Admin Permisions UI
            if (currentUser.IsAdministrator())
            {
                // Only administrators get the permission table. For others the whole explorer bar
                // is disabled and adminPermission stays null, so Apply skips the permission step.
                Control divAdminPermissions = 
                    panelPermissions.Groups.FromValue("groupAdminPermissions").Items.FromValue("itemAdminPermissions").FindControl("divAdminPermissions");

                // Uses the group's existing permission record or adds a new one. The checkbox
                // table is rebuilt on every request, postbacks included, so the click handler can
                // find the checkboxes and their posted values.
                if (editGroup.AdminPermissionCollectionByGroupId.Count > 0)
                {
                    adminPermission = editGroup.AdminPermissionByGroupId;
                }
                else
                {
                    adminPermission = editGroup.AdminPermissionCollectionByGroupId.AddNew();
                }

                adminPermission.GenerateTableForUI(divAdminPermissions);
            }
            else
            {
                panelPermissions.Enabled = false;
            }
        }


        protected void ibApply_Click(object sender, ButtonEventArgs e)
        {
            labelError.Text = "";

            if (!IsValid)
            {
                return;
            }

            string name = textGroupName.Text.Trim();

            Group compareGroup = new Group();
            // Reloads the stored group to get its current name. The uniqueness check runs only
            // when the new name differs from it, ignoring case. For example, renaming "Sales" to
            // "sales" skips the check and does not match the group itself.
            compareGroup.LoadByPrimaryKey(editGroup.Id.Value);

            Group exists = new Group();
            if (String.Compare(name, compareGroup.Name, true) != 0 &&
                exists.LoadCustom(name))
            {
                labelError.Text = GetLocalResourceObject("SR_NameExists").ToString();
                return;
            }

            GatherGroupProfileChanges();

            // update APs with new group name
            foreach (ApprovalProcessMember apm in editGroup.ApprovalProcessMemberCollectionByGroupId)
            {
                // GatherGroupProfileChanges has already set editGroup.Name, so each approval
                // process member takes the new name.
                apm.MemberName = editGroup.Name;
            }

            // AdminPermission UI
            if (currentUser.IsAdministrator())
            {
                if (adminPermission != null)
                {
                    Control divAdminPermissions =
                           panelPermissions.Groups.FromValue("groupAdminPermissions").Items.FromValue("itemAdminPermissions").FindControl("divAdminPermissions");
                    adminPermission.SetValuesFromUICheckBoxes(divAdminPermissions);
                }
            }

            editGroup.Save();

            RemoveSessionParms();
            Response.Redirect("~/Classic/Admin/AdminGroups.aspx");
        }


        protected void ibCancel_Click(object sender, ButtonEventArgs e)
        {
            RemoveSessionParms();
            Response.Redirect("~/Classic/Admin/AdminGroups.aspx");
        }


        private void GatherGroupProfileChanges()
        {
            editGroup.Name = textGroupName.Text.Trim();
            editGroup.Description = textDescription.Text.Trim();
        }


        public override void RemoveSessionParms()
        {
        }

    }
}
