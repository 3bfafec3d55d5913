using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Infragistics.WebUI.WebDataInput;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.Admin;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
  #region Class AdminNewGroup : AdminBasePage
  /// <summary>
  /// Page that creates a group with a unique name, plus admin rights if the current user is an
  /// administrator.
  /// </summary>
  public class AdminNewGroup : AdminBasePage
  {
    private AdminPermission adminPermission = null;                           // This is a local reference to the current admin permissions record - if null, then the current user
                                                                              //   does not have full admin permissions (some rights may be granted or not)
    User currentUser = null;                                                  // This is a local reference to the current user

    #region Page Controls

    protected HtmlForm Form2;
    protected wucAdminTop WucAdminTop1;
    protected Infragistics.Web.UI.WebScriptManager WebScriptManager1;
    protected Label Label7;
    protected Label Label3;
    protected TextBox textGroupName;
    protected RequiredFieldValidator RequiredFieldValidator1;
    protected RegularExpressionValidator RegularExpressionValidatorGroupName;
    protected Label Label4;
    protected TextBox textDescription;
    protected Infragistics.Web.UI.NavigationControls.WebExplorerBar panelPermissions;
    protected WebImageButton ibApply;
    protected WebImageButton ibCancel;
    protected Label labelError;

    #endregion

    #region Life Cycle Events
    protected override void OnInit(EventArgs e)
    {
      this.PagePermissionType = AdminPermission.PermissionType.Groups;
      base.OnInit(e);

      // Get the current user
      currentUser = myUtil.GetCurrentUser(this);

      // Check the FLEX security settings to decide whether to redirect the user back
      AdminPermissionSettings myAdminPermissionSettings = new AdminPermissionSettings();
      // When this setting is on, only administrators may create groups. Everyone else is sent back
      // to the group list before the page loads.
      if (myAdminPermissionSettings.LimitGroupAdminGroupAccessByGroupMembership)
      {
        if (!currentUser.IsAdministrator())
        {
          Response.Redirect("~/Classic/Admin/AdminGroups.aspx");
        }
      }

    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      // Group names must follow the same pattern as user names.
      RegularExpressionValidatorGroupName.ValidationExpression = Dravobex.ContentCentral.BusinessObjects.User.regxUserName;
      RegularExpressionValidatorGroupName.ErrorMessage = Dravobex.ContentCentral.BusinessObjects.User.regxUserNameAllowedText;

      textGroupName.Focus();

      if (currentUser.IsAdministrator())
      {
        // The rights checkboxes are built in this nested div on every request. ibApply_Click looks
        // up the same div to read them back.
        Control adminDiv = ((Infragistics.Web.UI.NavigationControls.ExplorerBarItem)panelPermissions.Groups.FromValue("groupAdminPermissions").Items.FromValue("itemAdminPermissions")).FindControl("divAdminPermissions");
        adminPermission = new AdminPermission();
        adminPermission.GenerateTableForUI(adminDiv);
      }
      else
      {
        panelPermissions.Enabled = false;
      }
    }
    #endregion

    #region Removal of Session Parameters

    public override void RemoveSessionParms()
    {
      // Nothing to do here - right now (implemented from abstract base class)
    }
    #endregion

    protected void ibApply_Click(object sender, ButtonEventArgs e)
    {
      labelError.Text = "";
      if (!Page.IsValid)
      {
        return;
      }

      // Check for the group name:  If it exists, give a warning
      Group checkGroup = new Group();
      // The name is checked after trimming, the same way it is saved, so names that differ only by
      // surrounding spaces count as duplicates.
      if (checkGroup.LoadCustom(textGroupName.Text.Trim()))
      {
        labelError.Text = GetLocalResourceObject("SR_NameExists").ToString();
        return;
      }

      // Add the group
      Group myGroup = new Group();
      myGroup.AddNew();
      myGroup.Name = textGroupName.Text.Trim();
      myGroup.Name = textGroupName.Text.Trim();
      myGroup.Description = textDescription.Text.Trim();

      // If the current user is an administrator, store the rights for the new user, otherwise skip this step and the rights
      //   will have blanks for all so no access will be given
      if (currentUser.IsAdministrator() && adminPermission != null)
      {
        Control adminDiv = ((Infragistics.Web.UI.NavigationControls.ExplorerBarItem)panelPermissions.Groups.FromValue("groupAdminPermissions").Items.FromValue("itemAdminPermissions")).FindControl("divAdminPermissions");
        // The rights row is added before the single Save, so the group and its rights are written
        // together.
        adminPermission = myGroup.AdminPermissionCollectionByGroupId.AddNew();
        adminPermission.SetValuesFromUICheckBoxes(adminDiv);
      }

      myGroup.Save();

      // Go back to the browse page
      Response.Redirect("~/Classic/Admin/AdminGroups.aspx");
    }

    protected void ibCancel_Click(object sender, ButtonEventArgs e)
    {
      // Go back to the browse page
      Response.Redirect("~/Classic/Admin/AdminGroups.aspx");

    }

  }
  #endregion
}
