/*
 * Lets an administrator pick Active Directory accounts from an enabled domain and create local
 * users for them. On first load the page fills the domain and theme lists, searches the directory
 * with the filter text, and keeps the result list in ViewState. Each postback restores that list,
 * and restores the per-account checkbox choices from Session. Paging, filtering and applying first
 * call UpdateUserState, which merges the visible page's checkboxes into the Session dictionary
 * before the grid changes. Apply keeps the checked accounts that are not yet stored and checks the
 * concurrent-user licence count. It then saves each user with a theme and, for administrators,
 * admin permissions.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Xml.XPath;
using Infragistics.Web.UI.EditorControls;
using Infragistics.Web.UI.ListControls;
using Infragistics.Web.UI.NavigationControls;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;

namespace Dravobex.ContentCentral.WebUI.Admin {
	public class AdminNewActiveDirectoryUser : Dravobex.ContentCentral.WebUI.Admin.AdminBasePage	{
		/// <summary>
		/// Snapshot of one directory account shown in the grid. It is serializable because the list
		/// of these is kept in ViewState between postbacks, and the grid columns bind to its
		/// properties by name.
		/// </summary>
		[Serializable]
		private class ADUser : IComparable<ADUser> {
			private bool _Disabled = false;
			private Guid _ActiveDirectoryId = Guid.Empty;
			private string _DomainUserName = "";
			private string _FirstName = "";
			private string _LastName = "";
			private string _Email = "";
			public ADUser(Guid activeDirectoryId, string domainUserName, string firstName, string lastName, string email, bool disabled) {
				ActiveDirectoryId = activeDirectoryId;
				_DomainUserName = domainUserName;
				FirstName = firstName;
				LastName = lastName;
				Email = email;
				Disabled = disabled;
			}
			public Guid ActiveDirectoryId {
				get {return _ActiveDirectoryId; }
				set {_ActiveDirectoryId = value; }
			}
			public string DomainUserName {
				get {return _DomainUserName; }
				set {_DomainUserName = value; }
			}
			public string FirstName {
				get {return _FirstName; }
				set {_FirstName = value; }
			}
			public string LastName {
				get {return _LastName; }
				set {_LastName = value; }
			}
			public string Email {
				get {return _Email; }
				set {_Email = value; }
			}
			public bool Disabled {
				get {return _Disabled; }
				set { _Disabled = value; }
			}
			/// <summary>
			/// Orders by a key made of the user name followed by its lowercase copy, using
			/// culture-sensitive string CompareTo. For example, "Bob" gives the key "Bobbob".
			/// </summary>
			public int CompareTo(ADUser other) {
				string lhs = DomainUserName.ToString() + DomainUserName.ToLower();
				string rhs = other.DomainUserName.ToString() + other.DomainUserName.ToLower();
				return (lhs.CompareTo(rhs));
			}
		}
		private User currentUser = null;
		private AdminPermission adminPermission = null;
		/// <summary>
		/// Current directory search result and the grid's data source. It is kept in ViewState
		/// under VS_ADUsers, so postbacks reuse it without searching the directory again.
		/// </summary>
		private List<ADUser> ADUsers = new List<ADUser>();
		/// <summary>
		/// Checkbox choice per directory id, collected across grid pages. It is stored in Session
		/// under Session_UserState and restored on each postback.
		/// </summary>
		private Dictionary<Guid, bool> UserState = new Dictionary<Guid, bool>();
		private const string Session_UserState = "Session_UserState";
		private const string VS_ADUsers = "VS_ADUsers";
		/// <summary>
		/// Localized header of the disabled column. gvUsers_RowDataBound also uses it to find that
		/// column's index, so both uses depend on this one value.
		/// </summary>
		private string _disabledHeaderText = "";
		/// <summary>
		/// Inserted into the licence-limit error message in ibApply_Click.
		/// </summary>
		private const string DravobexLink = "<a href='http://www.vendor.example/' target='dravobexWeb'>Dravobex</a>";
		protected Infragistics.Web.UI.WebScriptManager WebScriptManager1;
		protected wucAdminTop WucAdminTop1;
		protected System.Web.UI.WebControls.Label Label7;
		protected System.Web.UI.WebControls.DropDownList dropDomains;
		protected System.Web.UI.WebControls.TextBox textFilter;
		protected Infragistics.WebUI.WebDataInput.WebImageButton igwibFilter;
		protected System.Web.UI.HtmlControls.HtmlGenericControl labelFilter;
		protected System.Web.UI.WebControls.Label labelUsers;
		protected Dravobex.ContentCentral.WebUI.Controls.GridViewWithPageInfo gvUsers;
		protected System.Web.UI.WebControls.Label labelThemes;
		protected System.Web.UI.WebControls.DropDownList listThemes;
		protected Infragistics.Web.UI.NavigationControls.WebExplorerBar panelPermissions;
		protected Infragistics.WebUI.WebDataInput.WebImageButton ibApply;
		protected Infragistics.WebUI.WebDataInput.WebImageButton ibCancel;
		protected System.Web.UI.WebControls.Label labelError;
		/// <summary>
		/// Sets the permission type before base.OnInit runs, then loads the signed-in user, whom
		/// OnLoad and ibApply_Click use for administrator checks and logging.
		/// </summary>
		protected override void OnInit(EventArgs e) {
			this.PagePermissionType = AdminPermission.PermissionType.Users;
			base.OnInit(e);
			currentUser = myUtil.GetCurrentUser(this);
		}
		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);
			// Read before BindData, which uses it as the column header.
			string temp = GetLocalResourceObject("SR_AccountDisabled").ToString();
			_disabledHeaderText = temp;
			labelError.Text = "";
			labelFilter.InnerText = "";
			// On postback, state is restored from Session and ViewState. Either may be absent,
			// which leaves the empty defaults from the field initializers.
			if (IsPostBack) {
				if (Session[Session_UserState] != null) {
					UserState = (Dictionary<Guid, bool>)Session[Session_UserState];
				}
				if (ViewState[VS_ADUsers] != null) {
					ADUsers = ViewState[VS_ADUsers] as List<ADUser>;
				}
			} else {
				// On a first visit, choices left in Session from an earlier visit are dropped, so
				// no account starts pre-checked.
				Session.Remove(Session_UserState);
				ViewState.Remove(VS_ADUsers);
				// Makes Enter in the filter box click the filter button and return false, so the
				// key does not submit the form through its default button.
				textFilter.Attributes.Add("onkeydown",
					"if(event.which || event.keyCode) {if ((event.which == 13) || (event.keyCode == 13)) {document.getElementById('" + igwibFilter.ClientID + "').click();return false;}}else {return true;}");
				textFilter.Text = "*";
				textFilter.Focus();
				// Load domain list
				ActiveDirectoryDomainCollection domains = new ActiveDirectoryDomainCollection();
				domains.LoadEnabled();
				foreach (ActiveDirectoryDomain domain in domains) {
					// The item value is the domain id in "N" format. BuildADUsers and
					// ibApply_Click parse it back with new Guid.
					dropDomains.Items.Add(new ListItem(domain.Fqdn, domain.Id.Value.ToString("N")));
				}
				if (dropDomains.Items.Count > 0) {
					dropDomains.SelectedIndex = 0;
				}
				// The first entry is the localized system-default choice; the loaded themes
				// follow, with their ids in "N" format.
				listThemes.Items.Add(new ListItem(this.GetLocalResourceObject("SR_SystemDefault").ToString(), Guid.Empty.ToString("N")));
				UIThemev7Collection themes = new UIThemev7Collection();
				themes.LoadAll();
				foreach (UIThemev7 theme in themes) {
					listThemes.Items.Add(new ListItem(theme.Name, theme.Id.Value.ToString("N")));
				}
				BuildADUsers();
				BindData();
			}
			// Runs on every request, postbacks included, so the generated permission checkboxes
			// exist before ibApply_Click reads them. For non-administrators adminPermission stays
			// null and the panel is disabled.
			if (currentUser.IsAdministrator()) {
				adminPermission = new AdminPermission();
				adminPermission.GenerateTableForUI(panelPermissions);
			} else {
				panelPermissions.Enabled = false;
			}
		}
		/// <summary>
		/// Replaces the list with a fresh directory search for the selected domain and the trimmed
		/// filter, capped at 100 accounts, and stores the list in ViewState. With no domain
		/// selected the stored list is empty. Reaching exactly the cap shows a notice: 100 results
		/// show it, 99 do not.
		/// </summary>
		private void BuildADUsers() {
			this.ADUsers = new List<ADUser>();
			ListItem domainItem = dropDomains.SelectedItem;
			if (domainItem != null) {
				int maxItemsReturned = 100;
				List<User> users = ActiveDirectory.GetUsers(new Guid(domainItem.Value), textFilter.Text.Trim(), maxItemsReturned);
				foreach (User user in users) {
					// Each returned user must have ActiveDirectoryId and Disabled set, since
					// .Value is read on both.
					ADUsers.Add(new ADUser(user.ActiveDirectoryId.Value, user.UserName, user.FirstName, user.LastName, user.Email, user.Disabled.Value));
				}
				if (ADUsers.Count == maxItemsReturned) {
					labelFilter.InnerText = string.Format(this.GetLocalResourceObject("SR_MaxItemsReturned").ToString(), maxItemsReturned.ToString());
				}
			}
			ViewState.Add(VS_ADUsers, ADUsers);
		}
		/// <summary>
		/// Builds the grid's columns once, then binds the grid to ADUsers. The DataKeyNames check
		/// tells whether the columns already exist: the keys are set only at the end of the build,
		/// so later calls skip it and only rebind.
		/// </summary>
		private void BindData() {
			User user = new User();
			if (Array.IndexOf(gvUsers.DataKeyNames, user.Query.ActiveDirectoryId.ToString()) == -1) {
				// Hidden key column. Each DataField comes from a User query column name and must
				// name an ADUser property, because ADUsers is the data source.
				BoundField field = new BoundField();
				field.DataField = user.Query.ActiveDirectoryId.ToString();
				field.Visible = false;
				gvUsers.Columns.Add(field);

				field = new BoundField();
				field.DataField = user.Query.DomainUserName.ToString();
				field.HeaderText = GetLocalResourceObject("SR_Username").ToString();
				field.SortExpression = field.DataField;
				field.ItemStyle.Font.Bold = true;
				gvUsers.Columns.Add(field);

				field = new BoundField();
				field.DataField = user.Query.LastName.ToString();
				field.HeaderText = GetLocalResourceObject("SR_LastName").ToString();
				field.SortExpression = field.DataField;
				gvUsers.Columns.Add(field);

				field = new BoundField();
				field.DataField = user.Query.FirstName.ToString();
				field.HeaderText = GetLocalResourceObject("SR_FirstName").ToString();
				field.SortExpression = field.DataField;
				gvUsers.Columns.Add(field);

				field = new BoundField();
				field.DataField = user.Query.Email.ToString();
				field.HeaderText = GetLocalResourceObject("SR_EmailAddress").ToString();
				field.SortExpression = field.DataField;
				gvUsers.Columns.Add(field);

				field = new BoundField();
				field.DataField = user.Query.Disabled.ToString();
				field.HeaderText = _disabledHeaderText;
				field.SortExpression = field.DataField;
				field.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
				gvUsers.Columns.Add(field);

				// Set last, because its presence is what the check above tests. gvUsers.DataKeys
				// then gives each row's directory id.
				gvUsers.DataKeyNames = new string[] {user.Query.ActiveDirectoryId.ToString()};
			}
			gvUsers.DataSource = ADUsers;
			gvUsers.DataBind(ADUsers.Count);
		}
		/// <summary>
		/// Copies the checked state of each data row on the grid's current page into UserState,
		/// keyed by the row's directory id, adding or overwriting entries. It then stores the
		/// dictionary in Session. It must run before the grid is repaged or rebound, because
		/// afterwards the old page's rows are gone.
		/// </summary>
		protected void UpdateUserState() {
			foreach (GridViewRow row in gvUsers.Rows) {
				if (row.RowType == DataControlRowType.DataRow) {
					Guid userId = new Guid(gvUsers.DataKeys[row.RowIndex].Value.ToString());
					CheckBox chkAddUser = row.FindControl("checkAddUser") as CheckBox;
					if (chkAddUser != null) {
						if (!UserState.ContainsKey(userId)) {
							UserState.Add(userId, chkAddUser.Checked);
						} else {
							UserState[userId] = chkAddUser.Checked;
						}
					}
				}
			}
			Session.Add(Session_UserState, UserState);
		}
		/// <summary>
		/// For each data row, restores the checkbox from UserState. When a stored user already has
		/// the same directory id, it forces the checkbox checked and disabled, so that account
		/// cannot be chosen again. Disabled accounts get a red bold cell in the column titled
		/// _disabledHeaderText.
		/// </summary>
		protected void gvUsers_RowDataBound(Object sender, GridViewRowEventArgs e) {
			if (e.Row.RowType != DataControlRowType.DataRow) {
				return;
			}
			Guid userId = (Guid)gvUsers.DataKeys[e.Row.RowIndex][0];
			if (UserState.ContainsKey(userId)) {
				CheckBox chkAddUser = e.Row.FindControl("checkAddUser") as CheckBox;
				if (chkAddUser != null) {
					chkAddUser.Checked = UserState[userId];
				}
			}
			ADUser adUser = e.Row.DataItem as ADUser;
			User user = new User();
			user.Query.Select(user.Query.ActiveDirectoryId);
			user.Query.Where(user.Query.ActiveDirectoryId.Equal(adUser.ActiveDirectoryId));
			// One database lookup per row. A stored match overrides whatever UserState held for
			// this account.
			if (user.Query.Load()) {
				CheckBox chkAddUser = e.Row.FindControl("checkAddUser") as CheckBox;
				chkAddUser.Checked = true;
				chkAddUser.Enabled = false;
			}
			// The index is -1 when no column carries that header, and then no styling is applied.
			int colDisabled = gvUsers.GetColumnIndexByHeaderText(_disabledHeaderText);
			if (colDisabled > -1) {
				if (adUser.Disabled) {
					e.Row.Cells[colDisabled].ForeColor = Color.Red;
					e.Row.Cells[colDisabled].Font.Bold = true;
				}
			}
		}
		/// <summary>
		/// Saves the old page's checkboxes before switching page, then rebinds.
		/// gvUsers_RowDataBound restores the choices on the new page.
		/// </summary>
		protected void gvUsers_PageIndexChanging(Object sender, GridViewPageEventArgs e) {
			UpdateUserState();
			gvUsers.PageIndex = e.NewPageIndex;
			BindData();
		}
		/// <summary>
		/// Rebinds the list already held. The directory is searched for the newly selected domain
		/// only when the filter button runs BuildADUsers.
		/// </summary>
		protected void dlDomains_SelectedIndexChanged(object sender, EventArgs e) {
			BindData();
		}
		/// <summary>
		/// Keeps the current choices, runs a new search with the current domain and filter, and
		/// rebinds. Choices for accounts no longer listed remain in UserState.
		/// </summary>
		protected void igwibFilter_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e) {
			UpdateUserState();
			BuildADUsers();
			BindData();
		}
		/// <summary>
		/// Only accounts in the current ADUsers list that are checked in UserState and have no
		/// stored user are added. With nothing selected, it goes straight to the redirect.
		/// </summary>
		protected void ibApply_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e) {
			UpdateUserState();
			List<ADUser> usersToAdd = new List<ADUser>();
			foreach (ADUser adUser in ADUsers) {
				if (UserState.ContainsKey(adUser.ActiveDirectoryId) && UserState[adUser.ActiveDirectoryId]) {
					User user = new User();
					user.Query.Select(user.Query.ActiveDirectoryId);
					user.Query.Where(user.Query.ActiveDirectoryId.Equal(adUser.ActiveDirectoryId));
					if (!user.Query.Load()) {
						usersToAdd.Add(adUser);
					}
				}
			}
			UserLicense license = new UserLicense();
			// Checked before anything is saved, so a refusal leaves the database unchanged. For
			// example, 48 licensable users plus 3 selected makes 51, which is above a 50-user
			// licence, so the error shows and no user is created.
			if (license.UserModel == Dravobex.ContentCentral.BusinessObjects.Licensing.UserModel.Concurrent) {
				int totalLicensable = BusinessObjects.User.TotalLicensableUserCount();
				if ((totalLicensable + usersToAdd.Count) > license.NumberOfUsers) {
					labelError.Text = string.Format(GetLocalResourceObject("SR_LicensedUsers").ToString(), (object)license.NumberOfUsers, DravobexLink);
					return;
				}
			}
			foreach (ADUser adUser in usersToAdd) {
				User user = new User();
				// Stops at the first user name that already exists in the selected domain and
				// rebinds the grid to show the error. Users created earlier in this loop stay
				// saved.
				if (user.LoadByOptionalDomainAndUsername(dropDomains.SelectedItem.Text, adUser.DomainUserName)) {
					labelError.Text = string.Format(GetLocalResourceObject("SR_UsernameExists").ToString(), adUser.DomainUserName);
					BindData();
					return;
				}
				User newUser = new User();
				newUser.AddNew();
				newUser.ActiveDirectoryDomainId = new Guid(dropDomains.SelectedValue);
				newUser.ActiveDirectoryId = adUser.ActiveDirectoryId;
				newUser.UserName = adUser.DomainUserName;
				newUser.FirstName = adUser.FirstName;
				newUser.LastName = adUser.LastName;
				newUser.Email = adUser.Email;
				// The user gets a generated password, and profile and password changes are turned
				// off.
				newUser.GenerateAndAssignRandomPassword(true);
				newUser.AllowUpdateProfile = false;
				newUser.AllowChangePassword = false;
				// Saved before the theme and permission steps, which use newUser.Id.
				newUser.Save();

				LogEntry.WriteUserAdminEvent(LogEntry.ActionType.UserAdministration, currentUser, Request.UserHostAddress,
					string.Format("Created Active Directory user: {0}", newUser.DomainUserName));

				//do Theme
				UIThemev7 theme = new UIThemev7();
				UIThemev7Member member = new UIThemev7Member();
				// When the chosen theme loads, the user's membership row is created or updated to
				// that theme and the theme CSS is regenerated. Otherwise any existing membership
				// is deleted. Save and CSS failures are swallowed, so a theme problem does not
				// stop user creation.
				if (theme.LoadByPrimaryKey(new Guid(this.listThemes.SelectedValue))) {
					if (!member.LoadByPrimaryKey(newUser.Id.Value)) {
						member.AddNew();
						member.UserId = newUser.Id.Value;
					}
					member.UIThemev7Id = theme.Id.Value;
					//kind of dirty doing it in a try catch, but want to keep it simple.
					try {
						member.Save();
						AdminThemev7Details.GenerateCSS(theme);
					} catch {
						//nothing
					}
				} else {
					if (member.LoadByPrimaryKey(newUser.Id.Value)) {
						member.MarkAsDeleted();
						try {
							member.Save();
						} catch {
							//nothing
						}
					}
				}

				// Save and log admin permissions if current user is allowed and permissions were picked
				if (currentUser.IsAdministrator() && (adminPermission != null)) {
					// adminPermission is non-null only when OnLoad built the table for an
					// administrator. Here it is replaced by a new permission row on this user,
					// filled from the panel's checkboxes and saved by newUser.Save().
					adminPermission = newUser.AdminPermissionCollectionByUserId.AddNew();
					adminPermission.SetValuesFromUICheckBoxes(panelPermissions);
					newUser.Save();

					// Logs only the permission names whose value is true; nothing is logged when
					// none are granted.
					Dictionary<string, bool> permissionsSnapshot = adminPermission.GetCurrentPermissionsSnapshot();
					List<string> grantedPermissions = new List<string>();
					foreach (KeyValuePair<string, bool> item in permissionsSnapshot) {
						if (item.Value == true) {
							grantedPermissions.Add(item.Key);
						}
					}
					if (grantedPermissions.Count > 0) {
						LogEntry.WriteUserAdminEvent(LogEntry.ActionType.UserAdministration, currentUser, Request.UserHostAddress,
							string.Format("Granted admin permissions: {0} to user {1}", string.Join(", ", grantedPermissions.ToArray()), newUser.DomainUserName));
					}
				}
			}
			// Reached only after every selected account was created, or when none were selected.
			Response.Redirect("~/Admin/AdminUsers.aspx");
		}
		protected void ibCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e) {
			// RemoveSessionParms has an empty body here, so the Session choices remain until the
			// next first visit clears them.
			this.RemoveSessionParms();
			Response.Redirect("~/Admin/AdminUsers.aspx");
		}
		public override void RemoveSessionParms() {
		}
	}
} 
