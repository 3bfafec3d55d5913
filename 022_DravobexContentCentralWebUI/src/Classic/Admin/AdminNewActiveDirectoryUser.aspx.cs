using System;
using System.Data.SqlClient;
using System.Drawing;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using EntitySpaces.Interfaces;
using Infragistics.WebUI.WebDataInput;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.Admin;
using Dravobex.ContentCentral.WebUI.Controls;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
  #region Class AdminNewActiveDirectoryUser : AdminBasePage
  /// <summary>
  /// Page that searches a directory domain and adds the checked accounts as users. Checkbox choices
  /// persist across grid pages in Session, the search results in ViewState, so a postback can
  /// rebuild the grid without querying the directory again.
  /// </summary>
  public class AdminNewActiveDirectoryUser : AdminBasePage
  {
    private User currentUser;                                                 // This is a local reference to the current user
    private AdminPermission adminPermission = null;                           // This is a local reference to the current admin permissions record - if null, then the current user
                                                                              //   does not have full admin permissions (some rights may be granted or not)
    List<ADUser> ADUsers = new List<ADUser>();                                // This variable holds the AD users we get from the domain.  It is not kept in ViewState or Session
    /// <summary>
    /// Keyed by directory id, so a choice survives paging and re-filtering. It holds every row seen
    /// so far, not just the current page.
    /// </summary>
    Dictionary<Guid, bool> UserState = new Dictionary<Guid, bool>();          // This variable holds the users that are checked in whatever page we're on

    #region Member Variables

    /// <summary>
    /// Session is cleared on first load, so choices never carry over from an earlier visit to the
    /// page.
    /// </summary>
    private const string Session_UserState = "Session_UserState";             // This is the session variable that holds the UserState variable
    private const string VS_ADUsers = "VS_ADUsers";                           // This is the ViewState variable that holds the ADUsers variable
    string _disabledHeaderText = "";                                          // This variable holds the header text for the disable column (gets localized)
    private const string DravobexLink = "<a href='http://www.dravobex.com/' target='dravobexWeb'>Dravobex</a>";   // Link with text in the error message when they hit the user limit

    #endregion

    #region Page Controls

    protected HtmlHead Head1;
    protected HtmlForm Form1;
    protected Infragistics.Web.UI.WebScriptManager WebScriptManager1;
    protected wucAdminTop WucAdminTop1;
    protected Label Label7;
    protected DropDownList dropDomains;
    protected TextBox textFilter;
    protected WebImageButton igwibFilter;
    protected HtmlGenericControl labelFilter;
    protected Label labelUsers;
    protected GridViewWithPageInfo gvUsers;
    protected Label labelThemes;
    protected DropDownList listThemes;
    protected Infragistics.Web.UI.NavigationControls.WebExplorerBar panelPermissions;
    protected WebImageButton ibApply;
    protected WebImageButton ibCancel;
    protected Label labelError;

    #endregion

    #region Life Cycle Events

    protected override void OnInit(EventArgs e)
    {
      this.PagePermissionType = AdminPermission.PermissionType.Users;
      base.OnInit(e);

      currentUser = myUtil.GetCurrentUser(this);
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      // Get our disble header text
      string SR_AccountDisabled = GetLocalResourceObject("SR_AccountDisabled").ToString();

      labelError.Text = "";
      labelFilter.InnerText = "";

      // Handle our session variable on post backs
      if (IsPostBack)
      {
        // Grab the UserState variable if there is one
        if (Session[Session_UserState] != null)
        {
          UserState = (Dictionary<Guid, bool>)Session[Session_UserState];
        }

        // Restore the ADUsers variable if there is one
        if (ViewState[VS_ADUsers] != null)
        {
          // Without this restore, ADUsers is empty on postback and Apply would find no users to
          // add.
          ADUsers = ViewState[VS_ADUsers] as List<ADUser>;
        }

      }
      else
      {
        // Remove our session items
        Session.Remove(Session_UserState);
        // Cleared before BuildADUsers adds the new list, so the first render starts from fresh
        // search results.
        ViewState.Remove(VS_ADUsers);

        // Put focus on our text box and setup an event handler on it
        textFilter.Attributes.Add("onkeydown", "if(event.which || event.keyCode) {" + "if ((event.which == 13) || (event.keyCode == 13)) {" + "document.getElementById('" + igwibFilter.ClientID + "').click();" + "return false;" + "}}else {return true;}");
        // A filter of "*" makes the first load list users without typing; the Enter key handler
        // clicks the filter button so the form is not submitted by another button.
        textFilter.Text = "*";
        textFilter.Focus();

        // Put the domains in the list
        ActiveDirectoryDomainCollection domains = new ActiveDirectoryDomainCollection();
        domains.LoadEnabled();
        foreach (ActiveDirectoryDomain domain in domains)
        {
          // The value is the domain id in "N" format (32 hex digits, no dashes), which
          // BuildADUsers turns back into a Guid.
          dropDomains.Items.Add(new ListItem(domain.Fqdn, domain.Id.Value.ToString("N")));
        }
        if (dropDomains.Items.Count > 0)
        {
          dropDomains.SelectedIndex = 0;
        }

        // Put themes in the list
        string SR_SystemDefault = GetLocalResourceObject("SR_SystemDefault").ToString();
        // Guid.Empty stands for "system default". ibApply_Click finds no theme with that key and
        // removes any theme membership instead.
        listThemes.Items.Add(new ListItem(SR_SystemDefault, Guid.Empty.ToString("N")));
        UIThemeCollection themes = new UIThemeCollection();
        themes.LoadAll();
        foreach (UITheme theme in themes)
        {
          listThemes.Items.Add(new ListItem(theme.Name, theme.Id.Value.ToString("N")));
        }

        BuildADUsers();
        BindData();
      }

      // Runs on every request, postbacks included, so adminPermission is non-null only for
      // administrators when Apply runs. The user rights step depends on this.
      if (currentUser.IsAdministrator())
      {
        adminPermission = new AdminPermission();
        adminPermission.GenerateTableForUI(panelPermissions);
      }
      else
      {
        panelPermissions.Enabled = false;
      }

    }
    #endregion
    #region Control Events

    /// <summary>
    /// Fetches at most 100 users for the selected domain and filter. If exactly 100 come back, the
    /// results may be cut short, so a notice is shown. With no domain, the list stays empty but is
    /// still stored in ViewState.
    /// </summary>
    private void BuildADUsers()
    {
      ADUsers = new List<ADUser>();
      ListItem li = dropDomains.SelectedItem;
      if (li != null)
      {
        int maxReturned = 100;
        List<User> tempUsers = ActiveDirectory.GetUsers(new Guid(li.Value), textFilter.Text.Trim(), maxReturned);
        foreach (User user in tempUsers)
        {
          // The casts throw if a returned user has no directory id or no disabled flag.
          ADUsers.Add(new ADUser((Guid)user.ActiveDirectoryId, user.UserName, user.FirstName, user.LastName, user.Email, (bool)user.Disabled));
        }
        if (ADUsers.Count == maxReturned)
        {
          labelFilter.InnerText = string.Format(GetLocalResourceObject("SR_MaxItemsReturned").ToString(), maxReturned.ToString());
        }
      }
      ViewState.Add(VS_ADUsers, ADUsers);
    }

    private void BindData()
    {
      // If the first bound column does not have our active directory id, then assume we
      //   have not added our columns yet and have to do that now
      User tempUser = new User();
      // Columns are added in code, so they are added only once. The DataKeyNames check shows
      // whether that has already happened in this page's life.
      int actDirColIndex = Array.IndexOf(gvUsers.DataKeyNames, tempUser.Query.ActiveDirectoryId.ToString());
      if (actDirColIndex == -1)
      {
        BoundField field;

        // Hide the ActiveDirectoryId column
        field = new BoundField();
        field.DataField = tempUser.Query.ActiveDirectoryId.ToString();
        field.Visible = false;
        gvUsers.Columns.Add(field);

        // Setup username column
        field = new BoundField();
        field.DataField = tempUser.Query.DomainUserName.ToString();
        field.HeaderText = GetLocalResourceObject("SR_Username").ToString();
        field.SortExpression = field.DataField;
        field.ItemStyle.Font.Bold = true;
        gvUsers.Columns.Add(field);

        // Setup last name column
        field = new BoundField();
        field.DataField = tempUser.Query.LastName.ToString();
        field.HeaderText = GetLocalResourceObject("SR_LastName").ToString();
        field.SortExpression = field.DataField;
        gvUsers.Columns.Add(field);

        // Setup first name column
        field = new BoundField();
        field.DataField = tempUser.Query.FirstName.ToString();
        field.HeaderText = GetLocalResourceObject("SR_FirstName").ToString();
        field.SortExpression = field.DataField;
        gvUsers.Columns.Add(field);

        // Setup email column
        field = new BoundField();
        field.DataField = tempUser.Query.Email.ToString();
        field.HeaderText = GetLocalResourceObject("SR_EmailAddress").ToString();
        field.SortExpression = field.DataField;
        gvUsers.Columns.Add(field);

        // Setup disabled column
        field = new BoundField();
        field.DataField = tempUser.Query.Disabled.ToString();
        // _disabledHeaderText is never assigned, so this header is empty. RowDataBound finds the
        // column by this same text, so the two must match.
        field.HeaderText = _disabledHeaderText;
        field.SortExpression = field.DataField;
        field.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
        gvUsers.Columns.Add(field);

        // Set the primary key to use in this table (not visible to users)
        gvUsers.DataKeyNames = new string[] { tempUser.Query.ActiveDirectoryId.ToString() };
      }

      // Bind the grid
      gvUsers.DataSource = ADUsers;
      // The row count goes to GridViewWithPageInfo's DataBind overload.
      gvUsers.DataBind(ADUsers.Count);

    }

    /// <summary>
    /// This methods updates our UserState variable with checkbox data on the current grid view page.
    /// This method would need to be called before switching the page to another gridview page or removing 
    /// the user row.
    /// </summary>
    protected void UpdateUserState()
    {
      // Rows only covers the page on screen. Choices on other pages stay as they were in
      // UserState.
      foreach (GridViewRow tempGVR in gvUsers.Rows)
      {
        if (tempGVR.RowType == DataControlRowType.DataRow)
        {
          Guid activeDirectoryId = new Guid(this.gvUsers.DataKeys[tempGVR.RowIndex].Value.ToString());
          CheckBox checkBox = tempGVR.FindControl("checkAddUser") as CheckBox;

          if (checkBox != null)
          {
            if (!UserState.ContainsKey(activeDirectoryId))
            {
              UserState.Add(activeDirectoryId, checkBox.Checked);
            }
            else
            {
              UserState[activeDirectoryId] = checkBox.Checked;
            }
          }
        }
      }
      // The dictionary is written back every time, so Session holds the latest choices before
      // paging, filtering or applying.
      Session.Add(Session_UserState, UserState);
    }

    protected void gvUsers_RowDataBound(object sender, GridViewRowEventArgs e)
    {
      if (e.Row.RowType != DataControlRowType.DataRow)
      {
        return;
      }

      // This reads the key as a Guid, while UpdateUserState parses it from a string. Both give the
      // same directory id.
      Guid activeDirectoryId = (Guid)this.gvUsers.DataKeys[e.Row.RowIndex].Values[0];

      // Handle our Session variable for user state
      if (UserState.ContainsKey(activeDirectoryId))
      {
        CheckBox checkBox = e.Row.FindControl("checkAddUser") as CheckBox;
        if (checkBox != null)
        {
          checkBox.Checked = UserState[activeDirectoryId];
        }
      }

      ADUser adUser = e.Row.DataItem as ADUser;

      User user = new User();
      user.Query.Select(user.Query.ActiveDirectoryId);
      user.Query.Where(user.Query.ActiveDirectoryId == adUser.ActiveDirectoryId);
      // The account already exists as a user, so it is shown checked and locked. This overrides
      // any saved choice above.
      if (user.Query.Load())
      {
        CheckBox checkBox = e.Row.FindControl("checkAddUser") as CheckBox;
        checkBox.Checked = true;
        checkBox.Enabled = false;
      }

      // Deal with the disable field
      int index = gvUsers.GetColumnIndexByHeaderText(_disabledHeaderText);
      if (index > -1)
      {
        if (adUser.Disabled)
        {
          e.Row.Cells[index].ForeColor = Color.Red;
          e.Row.Cells[index].Font.Bold = true;
        }
      }

    }

    /// <summary>
    /// This method conventionally occurs only when paging. Its range is all rows in the returned dataset (not just the currently displayed rows).
    /// GridViewPageEventArgs - it is the argument in this event, which has Cancel and NewPageIndex properties.
    /// You can access the Cancel (boolean) and NewPageIndex(int) property values of this event argument.
    /// </summary>
    protected void gvUsers_PageIndexChanging(Object sender, GridViewPageEventArgs e)
    {
      // Choices must be saved before the page index changes, or the rows about to be replaced are
      // lost.
      UpdateUserState();
      gvUsers.PageIndex = e.NewPageIndex;
      BindData();
    }

    protected void dlDomains_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Changing the domain only rebinds the current ADUsers. The new domain is searched only when
      // the filter button is clicked.
      BindData();
    }

    protected void igwibFilter_Click(object sender, ButtonEventArgs e)
    {
      // Choices are saved before the search is rebuilt, so checked users from an earlier search
      // stay in UserState even if they are no longer listed.
      UpdateUserState();
      BuildADUsers();
      BindData();
    }
    #endregion

    protected void ibApply_Click(object sender, ButtonEventArgs e)
    {
      // Store our disables
      UpdateUserState();

      // Loop through our users, check if they are already in CC (shouldn't happen, but adding this protection), and add them to the collection
      List<ADUser> usersToAdd = new List<ADUser>();
      // Only users in the current search results can be added. Saved choices for users from an
      // earlier search are ignored.
      foreach (ADUser adUser in ADUsers)
      {
        if (UserState.ContainsKey(adUser.ActiveDirectoryId))
        {
          if (UserState[adUser.ActiveDirectoryId])
          {
            User tempUser = new User();
            tempUser.Query.Select(tempUser.Query.ActiveDirectoryId);
            tempUser.Query.Where(tempUser.Query.ActiveDirectoryId == adUser.ActiveDirectoryId);
            if (!tempUser.Query.Load())
            {
              usersToAdd.Add(adUser);
            }
          }
        }
      }

      // Check for the user limit:  If they are trying to add users, go ahead and check if they have too many already
      UserLicense license = new UserLicense();
      // The limit applies only to the named-user model. Example: 48 licensable users + 3 new > 50
      // licensed, so nothing is added.
      if (license.UserModel == UserModel.Named)
      {
        int totalLicensedUsers = BusinessObjects.User.TotalLicensableUserCount();
        if (totalLicensedUsers + usersToAdd.Count > license.NumberOfUsers)
        {
          // Throw an error:  SR_LicensedUsers
          labelError.Text = string.Format(GetLocalResourceObject("SR_LicensedUsers").ToString(), license.NumberOfUsers, DravobexLink);
          return;
        }
      }

      // Go ahead and add the users and their UI themes:  Give a warning if the username already exists
      foreach (ADUser adUser in usersToAdd)
      {

        // Check for the domain/username combination as the primary key:  Give a warning if it already exists
        User userCheck = new User();
        // Lookup uses the domain name shown in the list. When a duplicate is found, processing
        // stops there, but users saved earlier in this loop stay saved.
        if (userCheck.LoadByOptionalDomainAndUsername(dropDomains.SelectedItem.Text, adUser.DomainUserName))
        {
          // Throw an error:  SR_UsernameExists
          labelError.Text = string.Format(GetLocalResourceObject("SR_UsernameExists").ToString(), adUser.DomainUserName);
          BindData();
          return;
        }

        User tempUser = new User();
        tempUser.AddNew();
        tempUser.ActiveDirectoryDomainId = new Guid(dropDomains.SelectedValue);
        tempUser.ActiveDirectoryId = adUser.ActiveDirectoryId;
        tempUser.UserName = adUser.DomainUserName;
        tempUser.FirstName = adUser.FirstName;
        tempUser.LastName = adUser.LastName;
        tempUser.Email = adUser.Email;
        // A random password means no known password exists for the account.
        tempUser.PassWordClearText = Guid.NewGuid().ToString(); // This should force a password reset (not that it matters too much for an AD user)
        tempUser.AllowUpdateProfile = false; // NOT USED FOR AD
        tempUser.AllowChangePassword = false; // NOT USED FOR AD
        tempUser.Save();

        // If the theme exists, add it to the user as needed
        UITheme theme = new UITheme();
        UIThemeMember uThemeMember = new UIThemeMember();
        // Theme membership is keyed by user id. Picking a real theme sets or updates it; the
        // system default entry removes it.
        if (theme.LoadByPrimaryKey(new Guid(listThemes.SelectedValue)))
        {
          //If the UIThemeMember record does not exist, create it
          if (!uThemeMember.LoadByPrimaryKey((Guid)tempUser.Id))
          {
            uThemeMember.AddNew();
            uThemeMember.UserId = (Guid)tempUser.Id;
          }
          uThemeMember.UIThemeId = (Guid)theme.Id;
          // If saving the theme or generating its CSS fails, the error is ignored and the user is
          // kept.
          try
          {
            uThemeMember.Save();
            AdminThemeDetails.GenerateCSS(theme, true, true);
          }
          catch
          {
          }

        }
        else
        {
          if (uThemeMember.LoadByPrimaryKey((Guid)tempUser.Id))
          {
            uThemeMember.MarkAsDeleted();
            try
            {
              uThemeMember.Save();
            }
            catch
            {
            }
          }
        }

        // If the current user is an administrator, store the rights for the new user, otherwise skip this step and the rights
        //   will have blanks for all so no access will be given
        if (currentUser.IsAdministrator() && adminPermission != null)
        {
          // The rights row is saved with the user by this second Save.
          adminPermission = tempUser.AdminPermissionCollectionByUserId.AddNew();
          adminPermission.SetValuesFromUICheckBoxes(panelPermissions);

          tempUser.Save();
        }
      }

      // Session is not cleared here. The next visit to this page clears it on first load.
      Response.Redirect("~/Classic/Admin/AdminUsers.aspx");
    }


    protected void ibCancel_Click(object sender, ButtonEventArgs e)
    {
      // Clear our session variables
      RemoveSessionParms();

      // Go back to the browse page
      Response.Redirect("~/Classic/Admin/AdminUsers.aspx");

    }

    #region Removal of Session Parameters

    public override void RemoveSessionParms()
    {
      // Nothing to do here
    }
    #endregion

    #region ADUser Class

    [Serializable()]
    class ADUser : IComparable<ADUser>
    {
      bool _Disabled;
      Guid _ActiveDirectoryId = Guid.Empty;
      string _DomainUserName = "";
      string _FirstName = "";
      string _LastName = "";
      string _Email = "";

      public ADUser(Guid activeDirectoryId, string domainUserName, string firstName, string lastName, string email, bool disabled)
      {
        ActiveDirectoryId = activeDirectoryId;
        _DomainUserName = domainUserName;
        FirstName = firstName;
        LastName = lastName;
        Email = email;
        Disabled = disabled;
      }

      public Guid ActiveDirectoryId
      {
        get { return _ActiveDirectoryId; }
        set { _ActiveDirectoryId = value; }
      }

      public string DomainUserName
      {
        get { return _DomainUserName; }
        set { _DomainUserName = value; }
      }

      public string FirstName
      {
        get { return _FirstName; }
        set { _FirstName = value; }
      }

      public string LastName
      {
        get { return _LastName; }
        set { _LastName = value; }
      }

      public string Email
      {
        get { return _Email; }
        set { _Email = value; }
      }

      public bool Disabled
      {
        get { return _Disabled; }
        set { _Disabled = value; }
      }

      public int CompareTo(ADUser other)
      {
        // The key is the name as written followed by its lowercase form. This sorts mainly as a
        // case-sensitive comparison of the original name.
        string thisString = DomainUserName.ToString() + DomainUserName.ToLower();
        string otherString = other.DomainUserName.ToString() + other.DomainUserName.ToLower();
        return thisString.CompareTo(otherString);
      }
    }
    #endregion

  }
  #endregion
}
