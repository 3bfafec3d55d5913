/*
 * Shows a confirmation page for deleting a user group named by the id query-string value, and
 * refuses the deletion in three cases: the group is called Administrators (ignoring case), the
 * group itself sits on an approval process, or a member user sits on an approval process whose doc
 * type has a permission entry for this group. OnLoad loads the group, fills the labels and runs
 * these checks in that order. When deletion is refused, it shows the error panel and swaps the
 * confirm and cancel buttons for a back button. Users who are not administrators are sent back to
 * the list when group access is limited by membership. On postback, Load runs before click events,
 * so ibConfirm_Click deletes the group that OnLoad loaded in the same request.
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
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.Admin;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    public partial class AdminDeleteGroup : AdminBasePage
    {
        #region Private Members

        /// <summary>
        /// Set in OnInit from the current request and read in OnLoad to decide whether the
        /// group-access setting applies.
        /// </summary>
        private User currentUser;
        /// <summary>
        /// Starts empty and is filled by LoadByPrimaryKey in OnLoad; the confirm handler marks this
        /// same instance deleted and saves it.
        /// </summary>
        private Group deleteGroup = new Group();

        #endregion

        protected override void OnInit(EventArgs e)
        {
            this.PagePermissionType = AdminPermission.PermissionType.Groups;
            base.OnInit(e);

            this.currentUser = this.myUtil.GetCurrentUser(this);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Response.Redirect(string) ends the response, so the lines below run only when an id
            // is present and a matching group was loaded.
            if (Request.QueryString["id"] == null || !this.deleteGroup.LoadByPrimaryKey(new Guid(Request.QueryString["id"])))
            {
                Response.Redirect("~/Classic/Admin/AdminGroups.aspx");
            }

            this.labelGroupName.Text = this.deleteGroup.Name;
            this.labelSmall.Text = this.deleteGroup.Description;
            // The creation time is stored in UTC and converted to the server's local time zone for
            // display.
            this.labelCreated.Text = this.deleteGroup.CreatedUtc.Value.ToLocalTime().ToString();

            // The match ignores case, so "administrators" is also protected; this check returns
            // before the permission check, so every user sees this message for that group.
            if (string.Compare(deleteGroup.Name, "Administrators", true) == 0)
            {
                labelError.Text = string.Format(GetLocalResourceObject("SR_CannotDeleteNamedGroup").ToString(), "Administrators");
                panelError.Visible = true;
                panelMainButtons.Visible = false;
                panelBackButton.Visible = true;
                return;
            }

            // Administrators skip this block; other users are sent back to the list whenever
            // LimitGroupAdminGroupAccessByGroupMembership is on.
            if (!currentUser.IsAdministrator())
            {
                AdminPermissionSettings apSet = new AdminPermissionSettings();

                if (apSet.LimitGroupAdminGroupAccessByGroupMembership)
                {
                    Response.Redirect("~/Classic/Admin/AdminGroups.aspx");
                }
            }

            // A group that is itself a member of an approval process cannot be deleted.
            if (deleteGroup.ApprovalProcessMemberCollectionByGroupId.Count > 0)
            {
                labelHeader.Text = GetLocalResourceObject("SR_CannotDeleteGroup").ToString();
                labelError.Text = GetLocalResourceObject("SR_GroupOnAP").ToString();
                panelError.Visible = true;
                panelMainButtons.Visible = false;
                panelBackButton.Visible = true;
                return;
            }
            else
            {
                // Check the members
                List<string> userNames = new List<string>();
                GroupMembershipCollection gmColl = deleteGroup.GroupMembershipCollectionByGroupId;
                // For each member user, the code scans that user's approval process memberships;
                // if the process's doc type has a permission entry for this group, it records the
                // user's domain name once and stops scanning that user.
                foreach (GroupMembership gm in gmColl)
                {
                    if (gm.UpToUserByUserId.ApprovalProcessMemberCollectionByUserId.Count > 0)
                    {
                        foreach (ApprovalProcessMember apm in gm.UpToUserByUserId.ApprovalProcessMemberCollectionByUserId)
                        {
                            DocTypePermission dtPerm = new DocTypePermission();
                            if (dtPerm.LoadByDocTypeAndGuid(apm.UpToApprovalProcessByApprovalProcessId.DocTypeId.Value, this.deleteGroup.Id.Value, GuidType.Group))
                            {
                                if (!userNames.Contains(gm.UpToUserByUserId.DomainUserName))
                                {
                                    userNames.Add(gm.UpToUserByUserId.DomainUserName);
                                    break;
                                }
                            }
                        }
                    }
                }

                if (userNames.Count > 0)
                {
                    labelHeader.Text = GetLocalResourceObject("SR_CannotDeleteGroup").ToString();
                    // Singular or plural resource words are chosen by count; for example, two
                    // users A and B pick SR_Members and SR_Exist, and the name list reads "A, B".
                    string memberString = userNames.Count > 1 ? GetLocalResourceObject("SR_Members").ToString() : GetLocalResourceObject("SR_Member").ToString();

                    string userNameString = "";

                    int cnt = 0;
                    // The separator is written before every name except the first, so no comma
                    // trails the list.
                    foreach (string st in userNames)
                    {
                        if (cnt > 0)
                        {
                            userNameString += ", ";
                        }
                        userNameString += st;
                        cnt++;
                    }

                    string existString = userNames.Count > 1 ? GetLocalResourceObject("SR_Exist").ToString() : GetLocalResourceObject("SR_Exists").ToString();

                    labelError.Text = string.Format(GetLocalResourceObject("SR_MembersOnAP").ToString(), memberString, userNameString, existString);
                    panelError.Visible = true;
                    panelMainButtons.Visible = false;
                    panelBackButton.Visible = true;
                    return;
                }
            }
        }
        public override void RemoveSessionParms()
        {
            // No session parms to remove.
        }

        protected void ibConfirm_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            this.deleteGroup.MarkAsDeleted();
            this.deleteGroup.Save();

            Response.Redirect("~/Classic/Admin/AdminGroups.aspx");
        }
        protected void ibCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            Response.Redirect("~/Classic/Admin/AdminGroups.aspx");
        }

        protected void ibBack_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            Response.Redirect("~/Classic/Admin/AdminGroups.aspx");
        }
    }
}
