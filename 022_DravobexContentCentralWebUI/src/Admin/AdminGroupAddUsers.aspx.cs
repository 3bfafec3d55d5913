/*
 * Lets a user pick users to add to one group, which is given by the id query string, and then
 * saves the chosen memberships. On the first request the page gathers every candidate user who is
 * not already in the group, keeps that list in view state and binds it to a paged grid. On
 * postbacks the list comes back from view state, and a map of checkbox states comes back from
 * session. Before a page change and before Apply, the ticks on the visible page are copied into
 * that map, and row binding writes them back onto the checkboxes. Apply creates a membership for
 * each ticked user and logs it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.NetExt;

using System.Drawing;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;

namespace Dravobex.ContentCentral.WebUI.Admin
{ public class AdminGroupAddUsers : AdminBasePage
  { 
    /// <summary>
    /// Set in OnInit before OnLoad runs, and used later for the administrator checks and as the
    /// actor in log entries.
    /// </summary>
    private User currentUser;
    private Group editGroup    = new Group();
    /// <summary>
    /// Candidate users shown in the grid. The list is built only on the first request and is
    /// restored from view state on postbacks rather than rebuilt.
    /// </summary>
    private List<GroupUser> GroupUsers  = new List<GroupUser>();
    /// <summary>
    /// Tick state keyed by user id, where true means ticked. A postback only carries the rows of
    /// the visible page, so the map gathers ticks from every page visited and is kept in session
    /// between requests.
    /// </summary>
    private Dictionary<Guid, bool> UserState  = new Dictionary<Guid, bool>();
    /// <summary>
    /// Localized header of the disabled column. Row binding finds that column again by this same
    /// text, so both uses must read one value, which OnLoad sets before BindData runs.
    /// </summary>
    private string _disabledHeaderText = "";   
    private const string Session_UserState = "Session_UserState";
    private const string VS_GroupUsers = "VS_GroupUsers";

    protected wucAdminTop WucAdminTop1;
    protected Label labelHeader;
    protected Panel panelUsers;
    protected Label labelUsers;
    protected Dravobex.ContentCentral.WebUI.Controls.GridViewWithPageInfo   gvUsers;
    protected Panel panelError;
    protected Label labelError;
    protected System.Web.UI.WebControls.Panel panelMainButtons;
    protected Infragistics.WebUI.WebDataInput.WebImageButton ibApply;
    protected Infragistics.WebUI.WebDataInput.WebImageButton ibCancel;
    protected System.Web.UI.WebControls.Panel panelBackButton;
    protected Infragistics.WebUI.WebDataInput.WebImageButton ibBack;

    protected override void OnInit(EventArgs e)
    { PagePermissionType = AdminPermission.PermissionType.Groups;

      base.OnInit(e); 

      currentUser = myUtil.GetCurrentUser(this);
    }

    protected override void OnLoad(EventArgs e)
    { 
      base.OnLoad(e);

      // A missing id, or an id that matches no group, sends the user back to the group users list.
      // An id that is not in a Guid format makes the Guid constructor throw instead.
      if (this.Request.QueryString["id"] == null || !editGroup.LoadByPrimaryKey(new Guid(this.Request.QueryString["id"])))
      { RemoveSessionParms();
        Response.Redirect("~/Admin/AdminGroupUsers.aspx");
      }
      // Only administrators may add members to the group named Administrators.
      if (!currentUser.IsAdministrator() && editGroup.Name == "Administrators")
        { RemoveSessionParms();
          Response.Redirect("~/Admin/AdminGroupUsers.aspx");
      }

      _disabledHeaderText = GetLocalResourceObject("SR_AccountDisabled").ToString();

      if (this.IsPostBack)
      { // restore the state from the session
        if (this.Session[Session_UserState] != null)
          this.UserState = (Dictionary<Guid, bool>)this.Session[ Session_UserState];
        if (this.ViewState[VS_GroupUsers] != null)
          this.GroupUsers = this.ViewState[VS_GroupUsers] as List<GroupUser>;
      }
      else
      { this.Session.Remove( Session_UserState);
        this.ViewState.Remove(VS_GroupUsers);

        BuildGroupUsers();
        BindData();
      }

      // If any approval process uses this group as its peer review group, the user list and the
      // Apply and Cancel buttons are hidden. Only an error message and the Back button remain.
      if (ApprovalProcessCollection.GetCountByPeerReviewGroup(editGroup.Id.Value) > 0)
      { labelHeader.Text   = GetLocalResourceObject("SR_CannotAddUsers").ToString();
        labelError.Text    = GetLocalResourceObject("SR_GroupOnAPRequires2Users").ToString();
        panelError.Visible = true;
        panelUsers.Visible = false;

        panelMainButtons.Visible = false;
        panelBackButton.Visible = true;
      }
    }

    //-------------------------
    private void BuildGroupUsers()
    { bool limitGroupAdminGroupAccessByGroupMembership = new AdminPermissionSettings().LimitGroupAdminGroupAccessByGroupMembership;

      UserCollection  uc  = new UserCollection();

      // Non-administrators get the narrower load only when the permission setting limits them by
      // group membership. Everyone else gets all users.
      if (!(currentUser.IsAdministrator()) & limitGroupAdminGroupAccessByGroupMembership)
      { uc.LoadAvailableForGroupAdditionByCurrentUserGroupMembershipAndUsersWithoutGroup (currentUser.Id.Value);
      }
      else
      { uc.LoadAll();
      }

      foreach (User u in uc)
      { // does the user belong to this group?
        // Users who already belong to the group are left out, so Apply never offers them again.
        if (!u.IsMemberOfGroup(editGroup.Id.Value))
          GroupUsers.Add(new GroupUser(u.Id.Value, u.DomainUserName, u.FirstName, u.LastName, u.Email, u.Disabled.Value));
      }
      this.ViewState.Add(VS_GroupUsers, GroupUsers);
    }

    //-------------------------
    private void BindData()
    { User  u = new User();
      // The columns are added only while DataKeyNames lacks the id field. DataKeyNames is set at
      // the end of this block, so later calls, such as after a page change, rebind without adding
      // the columns again.
      if (Array.IndexOf( this.gvUsers.DataKeyNames, u.Query.Id.ToString()) == -1)
      { BoundField  bf;

        bf          = new BoundField();
        // Hidden id column. The id is read from DataKeys, not shown to the user.
        bf.DataField= u.Query.Id.ToString();
        bf.Visible  = false;
        this.gvUsers.Columns.Add(bf );

        bf          = new BoundField();
        bf.DataField= u.Query.DomainUserName.ToString();
        bf.HeaderText= GetLocalResourceObject("SR_Username").ToString();
        bf.SortExpression = bf.DataField;
        bf.ItemStyle.Font.Bold = true;
        this.gvUsers.Columns.Add(bf );

        bf          = new BoundField();
        bf.DataField= u.Query.LastName.ToString();
        bf.HeaderText= GetLocalResourceObject("SR_LastName").ToString();
        bf.SortExpression = bf.DataField;
        this.gvUsers.Columns.Add(bf );

        bf          = new BoundField();
        bf.DataField= u.Query.FirstName.ToString();
        bf.HeaderText= GetLocalResourceObject("SR_FirstName").ToString();
        bf.SortExpression = bf.DataField;
        this.gvUsers.Columns.Add(bf );

        bf          = new BoundField();
        bf.DataField= u.Query.Email.ToString();
        bf.HeaderText= GetLocalResourceObject("SR_EmailAddress").ToString();
        bf.SortExpression = bf.DataField;
        this.gvUsers.Columns.Add(bf );

        bf          = new BoundField();
        bf.DataField= u.Query.Disabled.ToString();
        bf.HeaderText= _disabledHeaderText;
        bf.SortExpression = bf.DataField;
        bf.ItemStyle.HorizontalAlign = System.Web.UI.WebControls.HorizontalAlign.Center;
        this.gvUsers.Columns.Add(bf );

        this.gvUsers.DataKeyNames = new string[]{u.Query.Id.ToString()};
      }
      this.gvUsers.DataSource = this.GroupUsers;
      this.gvUsers.DataBind(this.GroupUsers.Count);

    }  

    //-------------------------
    protected void UpdateUserState()
    { foreach (GridViewRow row in gvUsers.Rows)
      { if (row.RowType == DataControlRowType.DataRow)
        {  Guid key = new Guid(this.gvUsers.DataKeys[row.RowIndex].Value.ToString());

          // Rows without the checkAddUser checkbox leave the map unchanged for that user.
          CheckBox dtCheckBox = row.FindControl("checkAddUser") as CheckBox;
          if (dtCheckBox != null)
          { if (!this.UserState.ContainsKey(key))
              this.UserState.Add(key, dtCheckBox.Checked);
            else
              this.UserState[key] = dtCheckBox.Checked;
          }

        }
      }
      // store the state in the session
      this.Session.Add(Session_UserState, this.UserState);
    }

    //-------------------------
    protected void gvUsers_RowDataBound(object sender, GridViewRowEventArgs e)
    { if (e.Row.RowType != DataControlRowType.DataRow)
        return;

      // DataKeyNames holds only the Id field, so the first data key is the user id.
      Guid key = (Guid)this.gvUsers.DataKeys[e.Row.RowIndex][0];

      // Users who are not in the map yet keep the checkbox's default state.
      if (this.UserState.ContainsKey(key))
      { CheckBox cb = e.Row.FindControl("checkAddUser") as CheckBox;
        if (cb != null)
          cb.Checked = this.UserState[key];
      }

      // highlight disabled accounts with red
      int disabledColumn = this.gvUsers.GetColumnIndexByHeaderText(_disabledHeaderText);
      // A negative index means no column has the disabled header, so the row is not colored.
      if (disabledColumn > -1)
      { User u = new User();
        bool disabled = (bool)DataBinder.Eval( e.Row.DataItem, u.Query.Disabled.ToString());
        if (disabled && disabledColumn > -1)
        { e.Row.Cells[ disabledColumn].ForeColor = System.Drawing.Color.Red;
          e.Row.Cells[ disabledColumn].Font.Bold= true;
        }
      }

    }

    //-------------------------
    protected void gvUsers_PageIndexChanging(object sender, GridViewPageEventArgs e)
    { UpdateUserState();
      gvUsers.PageIndex = e.NewPageIndex;
      BindData();
    }

    //-------------------------
    protected void ibApply_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
    { UpdateUserState();

      UrlParams  up;

      // A user is added only when ticked in the map, not a backing service user and not already a
      // member. Non-administrators also cannot add anyone to the Administrators group. For
      // example, a user ticked on page 2 who already has a membership is skipped.
      foreach( GroupUser gu in GroupUsers)
      { if (UserState.ContainsKey(gu.Id) && UserState[gu.Id])
        // user is checked
          if( !(new Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint.IntegrationClientManager().IsBackingServiceUser(gu.Id)))
          { GroupMembership gm = new GroupMembership();
            // A successful load means the membership already exists, so no duplicate is created.
            if (!gm.LoadCustom(editGroup.Id.Value, gu.Id))
            { bool can_add= true;
              if (editGroup.Name == "Administrators" && !currentUser.IsAdministrator())
                  can_add = false;
              if (can_add)
              { gm.AddNew();
                gm.GroupId = editGroup.Id.Value;
                gm.UserId  = gu.Id;
                gm.Save();
                // Each added membership is logged with the current user and the client's host
                // address.
                LogEntry.WriteUserAdminEvent(LogEntry.ActionType.UserAdministration, currentUser, this.Request.UserHostAddress,
                                             string.Format("Granted: added user {0} to group {1}", gu.DomainUserName, editGroup.Name));
            } }
          }
      }
      up = new UrlParams("~/Admin/AdminGroupUsers.aspx");
      // The "N" format writes the id as 32 hex digits without hyphens.
      up["id"] = editGroup.Id.Value.ToString("N");
      RemoveSessionParms();
      Response.Redirect(up.Url);
    }

    //-------------------------
    protected void ibCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
    { UrlParams  up;

      up = new UrlParams("~/Admin/AdminGroupUsers.aspx");
      up["id"] = editGroup.Id.Value.ToString("N");
      RemoveSessionParms();
      Response.Redirect(up.Url);
    }
    
    //-------------------------
    protected void ibBack_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
    {  RemoveSessionParms();
       Response.Redirect("~/Admin/AdminGroupUsers.aspx");
    }

    public override void RemoveSessionParms()
    {  
    }

    /// <summary>
    /// Must be serializable because the list of these objects is stored in view state.
    /// </summary>
    [Serializable()]
    private class GroupUser: IComparable<GroupUser>
    {  private bool _Disabled;
       private Guid _Id = Guid.Empty;
       private string _DomainUserName  = "";
       private string _FirstName = "";
       private string _LastName  = "";
       private string _Email     = "";

      //-------------------------
      public GroupUser(Guid Id, string domainUserName, string firstName, string lastName, string email, bool disabled)
      {  this.Id= Id;
         this._DomainUserName = domainUserName;
         this.FirstName  = firstName;
         this.LastName   = lastName;
         this.Email      = email;
         this.Disabled   = disabled;
      }

      //-------------------------
      public Guid Id
      { get { return _Id; }
        set { _Id = value; }
      }

      //-------------------------
      public string DomainUserName
      { get { return _DomainUserName; }
        set { _DomainUserName = value; }
      }
      
      //-------------------------
      public string FirstName
      { get { return _FirstName; }
        set { _FirstName = value; }
      }
 
      //-------------------------
      public string LastName
      { get { return _LastName; }
        set { _LastName = value; }
      }
 
      //-------------------------
       public string Email
      { get { return _Email; }
        set { _Email = value; }
      }

      //-------------------------
      public bool Disabled
      { get { return _Disabled; }
        set { _Disabled = value; }
      }
      
      //-------------------------
      public int CompareTo(GroupUser other)
      { string str_this = this.DomainUserName.ToString() + this.DomainUserName.ToLower();
        string str_other= other.DomainUserName.ToString() + other.DomainUserName.ToLower();
        return str_this.CompareTo(str_other);
      }
    }
  }
}
