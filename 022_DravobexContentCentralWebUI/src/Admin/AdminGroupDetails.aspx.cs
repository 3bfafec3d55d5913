/*
 * Edits the name and description of the group given by the id query string and, for
 * administrators, its admin permissions. Loading redirects to the group list when the group is
 * missing or has a backing service user as a member. The Administrators group is shown through
 * read-only labels instead of text boxes. Apply rejects a name that another group already uses and
 * saves the group with the new name also written to its approval process member entries. It then
 * logs any permission grants or revocations, found by comparing snapshots taken before and after
 * the checkboxes are read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.NetExt;


namespace Dravobex.ContentCentral.WebUI.Admin
{
  public class AdminGroupDetails : AdminBasePage
  {
    /// <summary>
    /// Built on every load for administrators and read back in ibApply_Click. It stays null for
    /// other users, which skips all permission handling on Apply.
    /// </summary>
    private AdminPermission   adminPermission;
    private User currentUser;
    private Group editGroup     = new Group();

    protected wucAdminTop WucAdminTop1;
    protected Infragistics.Web.UI.WebScriptManager WebScriptManager1;
    protected Label labelTitle;
    protected Label label1;
    protected Label labelAdminGroup;
    protected TextBox textGroupName;
    protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidatorGroupName;
    protected System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidatorGroupName;
    protected Label label2;
    protected Label labelAdminDesc;
    protected TextBox textDescription;
    protected Infragistics.Web.UI.NavigationControls.WebExplorerBar panelPermissions;
    protected Infragistics.WebUI.WebDataInput.WebImageButton ibApply;
    protected Infragistics.WebUI.WebDataInput.WebImageButton ibCancel;
    protected Label labelError;

    protected override void OnInit(EventArgs e)
    { PagePermissionType = AdminPermission.PermissionType.Groups;

      base.OnInit(e);

      currentUser = myUtil.GetCurrentUser(this);
    }

    protected override void OnLoad(EventArgs e)
    { 
      base.OnLoad(e);

      // Group names must follow the same pattern as user names.
      this.RegularExpressionValidatorGroupName.ValidationExpression = BusinessObjects.User.regxUserName;
      this.RegularExpressionValidatorGroupName.ErrorMessage        = BusinessObjects.User.regxUserNameAllowedText;

      this.textGroupName.Focus();

      if (this.Request.QueryString["id"]== null || !editGroup.LoadByPrimaryKey(new Guid(this.Request.QueryString["id"])))
      { RemoveSessionParms();
        Response.Redirect("~/Admin/AdminGroups.aspx");
      }

      // Groups that contain a backing service user cannot be edited on this page.
      if (editGroup.Id.HasValue)
      {   if(GroupMembershipCollection.ContainsBackingServiceUser(editGroup.Id.Value))
          {
              RemoveSessionParms();
              Response.Redirect("~/Admin/AdminGroups.aspx");
              return;
          }
      }

      // Stored values fill the fields only on the first request, so postbacks keep the text that
      // was submitted.
      if (!this.IsPostBack)
      { textGroupName.Text  = editGroup.Name;
        textDescription.Text= editGroup.Description;
        labelAdminGroup.Text= editGroup.Name;
        labelAdminDesc.Text = editGroup.Description;
      }

      // The trimmed text box value is compared without regard to case. A match shows labels in
      // place of the editable fields.
      if (string.Compare(textGroupName.Text.Trim(), "Administrators", true) == 0)
      { labelAdminGroup.Visible = true;
        labelAdminDesc.Visible  = true;
        textGroupName.Visible   = false;
        textDescription.Visible = false;
      }
      else
      { labelAdminGroup.Visible = false;
        labelAdminDesc.Visible  = false;
        textGroupName.Visible   = true;
        textDescription.Visible = true;
      }

      // Checkboxes are generated on every load, postbacks included, so ibApply_Click can read the
      // submitted values from them. An existing permission record is reused; otherwise a new one
      // is added to the group's collection.
      if (currentUser.IsAdministrator())
      { Control divAdminPermissions = panelPermissions.Groups.FromValue("groupAdminPermissions").Items.FromValue("itemAdminPermissions").FindControl("divAdminPermissions");

        if (editGroup.AdminPermissionCollectionByGroupId.Count > 0)
          adminPermission = editGroup.AdminPermissionByGroupId;
        else
          adminPermission = editGroup.AdminPermissionCollectionByGroupId.AddNew();

        adminPermission.GenerateTableForUI(divAdminPermissions);
      }
      else
        this.panelPermissions.Enabled = false;
    }

    //-------------------------
    protected void ibApply_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
    { labelError.Text = "";
      // Stops when a name validator has failed.
      if (!Page.IsValid)
        return;

      string str = this.textGroupName.Text.Trim();

      // The stored name is read again so that keeping the current name does not fail the duplicate
      // check. Renaming "Sales" to "SALES" skips LoadCustom, while renaming it to an existing
      // "Marketing" shows SR_NameExists.
      Group groupLoaded = new Group();
      groupLoaded.LoadByPrimaryKey(editGroup.Id.Value);

      Group g = new Group();
      if (string.Compare(str, groupLoaded.Name, true) != 0 && g.LoadCustom(str))
      { labelError.Text = GetLocalResourceObject("SR_NameExists").ToString();
        return;
      }

      GatherGroupProfileChanges();

      // need to update any approval process names that use this group
       // since group name is editable.
      foreach (ApprovalProcessMember apm in editGroup.ApprovalProcessMemberCollectionByGroupId)
      { apm.MemberName = editGroup.Name;
      }

      // These stay null and false for non-administrators, so the diff below does not run.
      Dictionary<string, bool> existingPermissions = null;
      bool                     haveAdminPermissions= false;

      if (currentUser.IsAdministrator() && adminPermission != null)
      { Control divAdminPermissions = panelPermissions.Groups.FromValue("groupAdminPermissions").Items.FromValue("itemAdminPermissions").FindControl("divAdminPermissions");
        // The snapshot is taken before the checkbox values overwrite the permissions, which gives
        // the before state for the diff.
        existingPermissions = adminPermission.GetCurrentPermissionsSnapshot();
        adminPermission.SetValuesFromUICheckBoxes (divAdminPermissions);
        haveAdminPermissions= true;
      }
      editGroup.Save();
      if (haveAdminPermissions)
      { Dictionary<string, bool> updatedPermissions = adminPermission.GetCurrentPermissionsSnapshot();
        List<string>             grantedPermissions, revokedPermissions;
        AdminPermission.DiffPermissions(existingPermissions, updatedPermissions, out grantedPermissions, out revokedPermissions);
        // Granting A and revoking B gives "Granted: A; Revoked: B". With no changes nothing is
        // logged.
        if (grantedPermissions.Count > 0 || revokedPermissions.Count > 0)
        { string desc = "";
          if (grantedPermissions.Count > 0)
            desc = "Granted: " + string.Join(", ", grantedPermissions.ToArray());
          if (revokedPermissions.Count > 0)
            desc += (desc.Length > 0? "; ": "") + "Revoked: " + string.Join(", ", revokedPermissions.ToArray());
          LogEntry.WriteUserAdminEvent(LogEntry.ActionType.UserAdministration, currentUser, this.Request.UserHostAddress,
                                       string.Format("Updated admin permissions for group {0} - {1}", editGroup.Name, desc ));
        }
      }
      RemoveSessionParms();
      Response.Redirect("~/Admin/AdminGroups.aspx");
    }

    //-------------------------
    protected void ibCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
    { RemoveSessionParms();
      Response.Redirect("~/Admin/AdminGroups.aspx");
    }

    //-------------------------
    private void GatherGroupProfileChanges()
    { editGroup.Name        = this.textGroupName.Text.Trim();
      editGroup.Description = this.textDescription.Text.Trim();
    }

    //-------------------------
    public override void RemoveSessionParms()
    {  
    }
  }
}
