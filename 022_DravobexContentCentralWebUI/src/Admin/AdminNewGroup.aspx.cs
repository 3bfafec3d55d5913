/*
 * Creates a new group from a name and description, optionally with admin permissions, then returns
 * to the group list. OnInit sends non-administrators back to the list when group administration is
 * limited by group membership. On every request, OnLoad sets the name validator to the user-name
 * pattern. For administrators it also builds the permission checkboxes inside the explorer bar, so
 * ibApply_Click can read their posted values. Apply rejects invalid input and names already in
 * use, saves the group with any picked permissions, and logs the creation and the granted
 * permissions.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Xml.XPath;
using Infragistics.Web.UI.ListControls;
using Infragistics.Web.UI.NavigationControls;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;

namespace Dravobex.ContentCentral.WebUI.Admin {
	public class AdminNewGroup : Dravobex.ContentCentral.WebUI.Admin.AdminBasePage	{
		/// <summary>
		/// Non-null only when OnLoad built the permission table for an administrator. ibApply_Click
		/// treats that as the signal to save permissions.
		/// </summary>
		private AdminPermission adminPermission = null;
		private User currentUser = null;
		protected wucAdminTop WucAdminTop1;
		protected Infragistics.Web.UI.WebScriptManager WebScriptManager1;
		protected System.Web.UI.WebControls.Label Label7;
		protected System.Web.UI.WebControls.Label Label3;
		protected System.Web.UI.WebControls.TextBox textGroupName;
		protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
		protected System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidatorGroupName;
		protected System.Web.UI.WebControls.Label Label4;
		protected System.Web.UI.WebControls.TextBox textDescription;
		protected Infragistics.Web.UI.NavigationControls.WebExplorerBar panelPermissions;
		protected Infragistics.WebUI.WebDataInput.WebImageButton ibApply;
		protected Infragistics.WebUI.WebDataInput.WebImageButton ibCancel;
		protected System.Web.UI.WebControls.Label labelError;
		protected override void OnInit(EventArgs e) {
			this.PagePermissionType = AdminPermission.PermissionType.Groups;
			base.OnInit(e);
			currentUser = myUtil.GetCurrentUser(this);
			AdminPermissionSettings ps = new AdminPermissionSettings();
			// For these non-administrators the redirect ends the request before OnLoad runs, so
			// they cannot reach the create form.
			if (ps.LimitGroupAdminGroupAccessByGroupMembership && (currentUser.IsAdministrator() == false)) {
				Response.Redirect("~/Admin/AdminGroups.aspx");
			}
		}
		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);
			// Group names are checked with the same pattern and message that user names use.
			RegularExpressionValidatorGroupName.ValidationExpression = BusinessObjects.User.regxUserName;
			RegularExpressionValidatorGroupName.ErrorMessage = BusinessObjects.User.regxUserNameAllowedText;
			textGroupName.Focus();
			if (currentUser.IsAdministrator()) {
				// The permission table lives in divAdminPermissions, inside the explorer bar's
				// groupAdminPermissions/itemAdminPermissions item. ibApply_Click locates the same
				// container again to read it.
				Control divAdminPermissions = (panelPermissions.Groups.FromValue("groupAdminPermissions").Items.FromValue("itemAdminPermissions") as ExplorerBarItem).FindControl("divAdminPermissions");
				adminPermission = new AdminPermission();
				adminPermission.GenerateTableForUI(divAdminPermissions);
			} else {
				panelPermissions.Enabled = false;
			}
		}
		public override void RemoveSessionParms() {
		}
		protected void ibApply_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e) {
			labelError.Text = "";
			// Stops when the required-field or pattern validator failed.
			if (!IsValid) { return; }
			Group tmpGroup = new Group();
			// A true result means a group already uses the trimmed name, so the error shows and
			// nothing is saved.
			if (tmpGroup.LoadCustom(textGroupName.Text.Trim())) {
				labelError.Text = this.GetLocalResourceObject("SR_NameExists").ToString();
				return;
			}
			Group group = new Group();
			group.AddNew();
			group.Name = textGroupName.Text.Trim();
			group.Name = textGroupName.Text.Trim();
			group.Description = textDescription.Text.Trim();

			// Save and log admin permissions if current user is allowed and permissions were picked
			if (currentUser.IsAdministrator() && (adminPermission != null)) {
				Control divAdminPermissions = (panelPermissions.Groups.FromValue("groupAdminPermissions").Items.FromValue("itemAdminPermissions") as ExplorerBarItem).FindControl("divAdminPermissions");
				// Adds a permission row to the group's collection, filled from the posted
				// checkboxes, before the single group.Save() below.
				adminPermission = group.AdminPermissionCollectionByGroupId.AddNew();
				adminPermission.SetValuesFromUICheckBoxes(divAdminPermissions);
			}
			group.Save();

			LogEntry.WriteUserAdminEvent(LogEntry.ActionType.UserAdministration, currentUser, Request.UserHostAddress,
				string.Format("Created group: {0}", group.Name));

			// After the group-created entry, logs only the permission names whose value is true;
			// nothing is logged when none are granted.
			if (currentUser.IsAdministrator() && (adminPermission != null)) {
				Dictionary<string, bool> permissionsSnapshot = adminPermission.GetCurrentPermissionsSnapshot();
				List<string> grantedPermissions = new List<string>();
				foreach (KeyValuePair<string, bool> item in permissionsSnapshot) {
					if (item.Value == true) {
						grantedPermissions.Add(item.Key);
					}
				}
				if (grantedPermissions.Count > 0) {
					LogEntry.WriteUserAdminEvent(LogEntry.ActionType.UserAdministration, currentUser, Request.UserHostAddress,
						string.Format("Granted admin permissions: {0} to group {1}", string.Join(", ", grantedPermissions.ToArray()), group.Name));
				}
			}

			Response.Redirect("~/Admin/AdminGroups.aspx");
		}
		protected void ibCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e) {
			Response.Redirect("~/Admin/AdminGroups.aspx");
		}
	}
}
