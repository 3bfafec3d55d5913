/*
 * Edits one approval process for the document type held in _editDocTypeId. When the query has no
 * "id" value it creates a new process; otherwise it loads the stored one. OnLoad fills the form
 * and builds the member list on the first request. On postbacks it restores the working member
 * list and lookup lists from ViewState, and the picker choices and start position from Session, so
 * every handler works on an in-memory list of Member objects rather than database rows. Member
 * grid handlers copy row controls back with SaveMemberOptions and redraw with BindGrid, and the
 * user, group and field-permission views feed their choices into that same list. Apply takes the
 * signature-configuration mutation lock and a transaction, reloads the stored process, and lets
 * SaveProcessAndMembers validate and write the process, system field, workflow records, members
 * and field permissions before it appends a signature audit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using EntitySpaces.Core;
using Infragistics.Web.UI.EditorControls;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Controls;

using Group = Dravobex.ContentCentral.BusinessObjects.Group;
using GroupCollection = Dravobex.ContentCentral.BusinessObjects.GroupCollection;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
  /// <summary>
  /// Most fields below last for one request only. Anything that must survive a postback is written
  /// to ViewState or Session by the method that changes it, and OnLoad reads it back at the start
  /// of the next request.
  /// </summary>
  public class AdminDocTypeApprovalProcessDetails : Dravobex.ContentCentral.WebUI.Admin.DocTypeAdminForAnyCatalogBasePage
  {
    /// <summary>
    /// Built again from the query-string id on every request. ibApply_Click replaces it with a
    /// freshly locked copy before saving, so the form's values are copied from the controls, not
    /// carried in this object across postbacks.
    /// </summary>
    private ApprovalProcess editProcess = new ApprovalProcess();

    /// <summary>
    /// The ordered working list shown in gvMembers, where list index plus one is the approval
    /// position. It round-trips through ViewState under VS_ApprovalProcessMembers, which is why
    /// Member is marked serializable.
    /// </summary>
    private List<Member> ApprovalProcessMembers = new List<Member>();
    /// <summary>
    /// Users and groups that may be added. They are built once on the first request from the doc
    /// type's assignments and afterwards restored from ViewState.
    /// </summary>
    private List<Member> UsersAvailable = new List<Member>();
    private List<Member> GroupsAvailable = new List<Member>();

    /// <summary>
    /// Checkbox choices in the user and group pickers, keyed by user or group id, where true means
    /// checked. They are kept in Session so choices made on one picker page survive paging to
    /// another.
    /// </summary>
    private Dictionary<Guid, bool> UserState = new Dictionary<Guid, bool>();
    private Dictionary<Guid, bool> GroupState = new Dictionary<Guid, bool>();

    /// <summary>
    /// One-based position where the process starts, so the default of 1 is the first member. It is
    /// restored from Session on postback and shown as the checked start-position box in gvMembers.
    /// </summary>
    private int StartPosition = 1;

    /// <summary>
    /// Templates enabled for this doc type's approval processes. Their ids fill both the arrival
    /// and the deadline custom-template lists.
    /// </summary>
    private List<MessageTemplate> CustomMessageTemplates = new List<MessageTemplate>();

    /// <summary>
    /// These localized labels are read in OnLoad on every request, not only the first, because the
    /// deadline message list items are relabelled on each request according to the chosen deadline
    /// type.
    /// </summary>
    private string MemberAndAPAdminsLabel = "";
    private string MemberAndDocTypeAdminsLabel = "";
    private string MemberAndSystemAdminsLabel = "";
    private string DocTypeAdminsLabel = "";
    private string MemberAndAllAdminsLabel = "";
    private string AllAdminsLabel = "";

    /// <summary>
    /// Read for AllowFieldEditLimiter, which decides both whether the limiter panel is shown and
    /// whether the field-permission column can appear in gvMembers.
    /// </summary>
    XmlKeyedSection.ApprovalProcessSettings apSettings = new XmlKeyedSection.ApprovalProcessSettings();

    /// <summary>
    /// True when no id was given. It selects defaults over stored values, skips member loading, and
    /// makes the signature snapshots use an empty member set.
    /// </summary>
    private bool isNew;
    /// <summary>
    /// ViewState key for the token taken from the stored signature configuration on the first
    /// display of an existing process.
    /// </summary>
    private const string VS_SignatureConfigurationToken = "SignatureConfigurationToken";
    /// <summary>
    /// Both are set inside ibApply_Click under the mutation lock and read by SaveProcessAndMembers
    /// for validation and for the closing audit entry. They stay unset on every other postback.
    /// </summary>
    private ApprovalProcessSignatureConfiguration.Snapshot signatureBefore;
    private User signatureActor;

    /// <summary>
    /// These Session keys are fixed names shared by all processes. OnLoad removes them on each
    /// first request so a fresh edit starts with empty picker state and the default start position.
    /// </summary>
    private const string Session_UserState = "Session_UserState";
    private const string Session_GroupState = "Session_GroupState";
    private const string Session_StartPosition = "Session_StartPosition";
    private const string VS_ApprovalProcessMembers = "VS_ApprovalProcessMembers";
    private const string VS_ApprovalProcessUsersAvailable = "VS_ApprovalProcessUsersAvailable";
    private const string VS_ApprovalProcessGroupsAvailable = "VS_ApprovalProcessGroupsAvailable";
    private const string VS_CustomMessageTemplates = "VS_CustomMessageTemplates";
    /// <summary>
    /// Attribute name under which BindMemberFields records the member index on gvFields and
    /// ibApplyFields.
    /// </summary>
    private const string key_MemberIndex = "key_MemberIndex";

    #region Controls

    protected Label labelSignatureConfiguration;
    protected CheckBox cbAuthorizeSignatureConfiguration;
    protected HtmlForm form1;
    protected wucAdminTop WucAdminTop1;
    protected Infragistics.Web.UI.WebScriptManager WebScriptManager1;
    protected MultiView mainView;
    protected View viewProcess;
    protected Label Label2;
    protected Label Label9;
    protected Label labelCatalogName;
    protected HtmlTableRow trCatalogDescription;
    protected Label Label10;
    protected Label labelCatalogDescription;
    protected Label Label11;
    protected Label labelDocType;
    protected HtmlTableRow trDocTypeDescription;
    protected Label Label12;
    protected Label labelDocTypeDescription;
    protected Panel panelNoProcesses;
    protected Label labelNoProcesses;
    protected Panel panelContent;
    protected CheckBox cbEnableProcess;
    protected Label Label3;
    protected TextBox textProcessName;
    protected Label Label13;
    protected DropDownList listProcessPriority;
    protected Label Label4;
    protected GridViewWithPageInfo gvMembers;
    protected Panel panelStartingPositionLabel;
    protected System.Web.UI.WebControls.Image imgCheckBoxStartingPosition;
    protected Label lblCheckBoxStartingPosition;
    protected Infragistics.WebUI.WebDataInput.WebImageButton ibAddUserMember;
    protected Infragistics.WebUI.WebDataInput.WebImageButton ibAddGroupMember;
    protected Infragistics.WebUI.WebDataInput.WebImageButton ibAddCreatorMember;
    protected Label Label6;
    protected CheckBox cbEnableDeadlines;
    protected Panel panelDeadlines;
    protected Label Label7;
    protected DropDownList listDeadlineType;
    protected Panel panelProcessDeadline;
    protected Label Label15;
    protected WebNumericEditor wneProcessDeadlineMultiplier;
    protected DropDownList listProcessDeadlineInterval;
    protected CheckBox cbMembersHaveEqualDeadlines;
    protected Label Label8;
    protected Label Label14;
    protected DropDownList listDeadlineMessageType;
    protected Panel panelDeadlineMessageTemplate;
    protected Label Label22;
    protected DropDownList listCustomDeadlineMessageTemplate;
    protected Panel panelScheduleReset;
    protected Label Label16;
    protected WebNumericEditor wneScheduleResetMultiplier;
    protected DropDownList listScheduleResetInterval;
    protected Panel panelApprovalRequirement;
    protected Label Label5;
    protected DropDownList listApprovalRequirement;
    protected Label Label20;
    protected DropDownList listRejectionRequirement;
    protected Panel panelOptions;
    protected Label Label17;
    protected Panel panelMessageType;
    protected Panel panelMessagingMessageType;
    protected Label Label18;
    protected DropDownList listMessagingMessageType;
    protected Panel panelUseCustomMessageTemplates;
    protected CheckBox cbUseCustomMessageTemplates;
    protected CheckBox cbAllowFirstRejection;
    protected CheckBox cbAllowCustomRejection;
    protected CheckBox cbEnableArrivalMessage;
    protected Panel panelArrivalMessageTemplate;
    protected Label Label21;
    protected DropDownList listCustomArrivalMessageTemplate;
    protected CheckBox cbEnableAutoStart;
    protected CheckBox cbRemoveOnOtherAssignment;
    protected CheckBox cbRequireNote;
    protected CheckBox cbCombinePreviousAndCurrentNote;
    protected CheckBox cbAllowMemberNameOverride;
    protected CheckBox cbEnableSystemField;
    protected Panel panelSystemFieldName;
    protected Label Label19;
    protected TextBox textSystemFieldName;
    protected Panel panelAllowFieldEditLimiter;
    protected CheckBox cbAllowFieldEditLimiter;
    protected Panel panelFieldEditLimiterAllowed;
    protected CheckBox cbLimitAllFieldEditing;
    protected Panel panelError;
    protected Label labelError;
    protected Panel panelMainButtons;
    protected Infragistics.WebUI.WebDataInput.WebImageButton ibApply;
    protected Infragistics.WebUI.WebDataInput.WebImageButton ibCancel;
    protected Panel panelBackButton;
    protected Infragistics.WebUI.WebDataInput.WebImageButton ibBack;
    protected View viewAddUser;
    protected Label labelUsers;
    protected GridViewWithPageInfo gvUsers;
    protected Infragistics.WebUI.WebDataInput.WebImageButton ibAddUserApply;
    protected Infragistics.WebUI.WebDataInput.WebImageButton ibAddUserCancel;
    protected View viewAddGroup;
    protected Label label1;
    protected GridViewWithPageInfo gvGroups;
    protected Infragistics.WebUI.WebDataInput.WebImageButton ibAddGroupApply;
    protected Infragistics.WebUI.WebDataInput.WebImageButton ibAddGroupCancel;
    protected View viewMemberFields;
    protected Label labelFields;
    protected GridViewWithPageInfo gvFields;
    protected Infragistics.WebUI.WebDataInput.WebImageButton ibApplyFields;
    protected Infragistics.WebUI.WebDataInput.WebImageButton ibCancelFields;

    #endregion

    #region Page EventHandlers

    /// <summary>
    /// Runs before view state is loaded. When the base page supplies no doc type id, the user is
    /// sent back to the doc type list, and the one-argument Response.Redirect ends the request
    /// there, before any process is loaded.
    /// </summary>
    protected override void OnInit(EventArgs e)
    {
      base.OnInit(e);

      // If no edit DocType id then redirect back to DocTypes
      if (_editDocTypeId == Guid.Empty)
      {
        RemoveSessionParms();
        Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");
      }
    }

    /// <summary>
    /// Builds this request's state in a fixed order: the process object, the signature token, the
    /// localized labels, then either the postback restore or the first-request form fill. Last come
    /// the visibility rules, which depend on the current control values and so run on every
    /// request.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);


      // Without an id a new unsaved entity is created. With an id, a key that loads nothing sends
      // the user back to the process list.
      if (Request.QueryString["id"] == null)
      {
        editProcess.AddNew();

        isNew = true;
      }
      else
      {
        // populate the ApprovalProcess biz object
        if (!editProcess.LoadByPrimaryKey(new Guid(Request.QueryString["id"])))
        {
          RemoveSessionParms();
          Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeApprovalProcesses.aspx");
        }
      }

      if (!this.IsPostBack && !this.isNew)
      {
        // The token is captured only on the first display of an existing process. Later postbacks
        // keep this ViewState copy, so ibApply_Click can pass the token that matches what the user
        // first saw.
        this.ViewState[VS_SignatureConfigurationToken] =
          ApprovalProcessSignatureConfiguration.Capture(editProcess,
            editProcess.ApprovalProcessMemberCollectionByApprovalProcessId).Token;
      }

      //member name overrides, deadline labels
      this.MemberAndAPAdminsLabel = this.GetLocalResourceObject("SR_MembersAndApprovalProcessAdministrators").ToString();
      this.MemberAndDocTypeAdminsLabel = this.GetLocalResourceObject("SR_MembersAndDocumentTypeAdministrators").ToString();
      this.MemberAndSystemAdminsLabel = this.GetLocalResourceObject("SR_MembersAndSystemAdministrators").ToString();
      this.DocTypeAdminsLabel = this.GetLocalResourceObject("SR_DocumentTypeAdministrators").ToString();
      this.MemberAndAllAdminsLabel = this.GetLocalResourceObject("SR_MembersAndAllAdministrators").ToString();
      this.AllAdminsLabel = this.GetLocalResourceObject("SR_AllAdministrators").ToString();

      if (this.IsPostBack)
      {
        // retrieve session variables
        if (Session[Session_UserState] != null)
        {
          // Each value is replaced only when an entry is present, so a missing entry keeps the
          // field's initial empty dictionary, empty list or start position 1.
          UserState = (Dictionary<Guid, bool>)Session[Session_UserState];
        }

        if (Session[Session_GroupState] != null)
        {
          GroupState = (Dictionary<Guid, bool>)Session[Session_GroupState];
        }

        if (Session[Session_StartPosition] != null)
        {
          StartPosition = (int)Session[Session_StartPosition];
        }

        // retrieve viewstate variables
        if (this.ViewState[VS_ApprovalProcessMembers] != null)
        {
          // The as casts give null for an entry of another type instead of throwing.
          this.ApprovalProcessMembers = this.ViewState[VS_ApprovalProcessMembers] as List<Member>;
        }

        if (this.ViewState[VS_ApprovalProcessUsersAvailable] != null)
        {
          this.UsersAvailable = this.ViewState[VS_ApprovalProcessUsersAvailable] as List<Member>;
        }

        if (this.ViewState[VS_ApprovalProcessGroupsAvailable] != null)
        {
          this.GroupsAvailable = this.ViewState[VS_ApprovalProcessGroupsAvailable] as List<Member>;
        }

        if (this.ViewState[VS_CustomMessageTemplates] != null)
        {
          this.CustomMessageTemplates = this.ViewState[VS_CustomMessageTemplates] as List<MessageTemplate>;
        }
      }
      else
      {
        // remove any session variables left over in the session
        Session.Remove(Session_UserState);
        Session.Remove(Session_GroupState);
        Session.Remove(Session_StartPosition);

        // remove any viewstate variables left over in the session
        this.ViewState.Remove(VS_ApprovalProcessMembers);

        // set up any dynamic field info
        DocType docType = new DocType();
        // Catalog and doc type names fill the page header. An empty description hides its table
        // row rather than showing a blank line.
        docType.LoadByPrimaryKey(_editDocTypeId);

        labelCatalogName.Text = docType.UpToCatalogByCatalogId.Name;
        if (String.IsNullOrEmpty(docType.UpToCatalogByCatalogId.Description))
        {
          trCatalogDescription.Visible = false;
        }
        else
        {
          labelCatalogDescription.Text = docType.UpToCatalogByCatalogId.Description;
        }
        labelDocType.Text = docType.Name;
        if (String.IsNullOrEmpty(docType.Description))
        {
          trDocTypeDescription.Visible = false;
        }
        else
        {
          labelDocTypeDescription.Text = docType.Description;
        }

        // Priorities 1 to 10 are stored as the plain number. Only 1 and 10 get the localized
        // highest or lowest suffix in their display text.
        for (int i = 1; i <= 10; i++)
        {
          switch (i)
          {
            case (int)1:
              {
                listProcessPriority.Items.Add(new ListItem(i.ToString() + " - " + GetLocalResourceObject("SR_Highest").ToString(), i.ToString()));
                break;
              }
            case (int)10:
              {
                listProcessPriority.Items.Add(new ListItem(i.ToString() + " - " + GetLocalResourceObject("SR_Lowest").ToString(), i.ToString()));
                break;
              }
            default:
              listProcessPriority.Items.Add(new ListItem(i.ToString(), i.ToString()));
              break;
          }
        }

        if (isNew)
        {
          // A new process starts at priority 5, the middle of the 1–10 range.
          listProcessPriority.SelectedValue = (5).ToString();
        }
        else
        {
          listProcessPriority.SelectedValue = editProcess.Priority.Value.ToString();
        }

        // Only enum members that map to a label here are offered. Any other member of
        // DeadlineTypeEnum leaves the string empty and is skipped by the check below.
        foreach (string type in Enum.GetNames(typeof(ApprovalProcess.DeadlineTypeEnum)))
        {
          ApprovalProcess.DeadlineTypeEnum enumType = (ApprovalProcess.DeadlineTypeEnum)Enum.Parse(typeof(ApprovalProcess.DeadlineTypeEnum), type);
          string localizedDeadlineType = string.Empty;

          switch (enumType)
          {
            case ApprovalProcess.DeadlineTypeEnum.Process:
              {
                localizedDeadlineType = this.GetLocalResourceObject("SR_ApprovalProcessOnly").ToString();
                break;
              }
            case ApprovalProcess.DeadlineTypeEnum.ProcessAndMembers:
              {
                localizedDeadlineType = this.GetLocalResourceObject("SR_ApprovalProcessAndMembers").ToString();
                break;
              }
            case ApprovalProcess.DeadlineTypeEnum.Members:
              {
                localizedDeadlineType = this.GetLocalResourceObject("SR_MembersOnly").ToString();
                break;
              }
          }
          if (!String.IsNullOrEmpty(localizedDeadlineType))
          {
            this.listDeadlineType.Items.Add(new ListItem(localizedDeadlineType, enumType.ToString()));
          }
        }

        if (!isNew)
        {
          // The stored DeadlineType text must match one of the enum names added above for this
          // selection to take.
          this.listDeadlineType.SelectedValue = editProcess.DeadlineType;
        }

        // The admin variants use the label fields read earlier, because the same list items are
        // relabelled later in OnLoad when the deadline type excludes members.
        foreach (ApprovalProcess.DeadlineMessageTypeEnum enumVal in Enum.GetValues(typeof(ApprovalProcess.DeadlineMessageTypeEnum)))
        {
          string localizedDeadlineMessageType = string.Empty;

          switch (enumVal)
          {
            case ApprovalProcess.DeadlineMessageTypeEnum.None:
              {
                localizedDeadlineMessageType = this.GetLocalResourceObject("SR_NoMessaging").ToString();
                break;
              }
            case ApprovalProcess.DeadlineMessageTypeEnum.MemberOnly:
              {
                localizedDeadlineMessageType = this.GetLocalResourceObject("SR_MembersOnly").ToString();
                break;
              }
            case ApprovalProcess.DeadlineMessageTypeEnum.MemberAndAPAdmins:
              {
                localizedDeadlineMessageType = this.MemberAndAPAdminsLabel;
                break;
              }
            case ApprovalProcess.DeadlineMessageTypeEnum.MemberAndDocTypeAdmins:
              {
                localizedDeadlineMessageType = this.MemberAndDocTypeAdminsLabel;
                break;
              }
            case ApprovalProcess.DeadlineMessageTypeEnum.MemberAndSystemAdmins:
              {
                localizedDeadlineMessageType = this.MemberAndSystemAdminsLabel;
                break;
              }
            case ApprovalProcess.DeadlineMessageTypeEnum.MemberAndAllAdmins:
              {
                localizedDeadlineMessageType = this.MemberAndAllAdminsLabel;
                break;
              }
          }
          if (!String.IsNullOrEmpty(localizedDeadlineMessageType))
          {
            this.listDeadlineMessageType.Items.Add(new ListItem(localizedDeadlineMessageType, enumVal.ToString()));
          }
        }

        if (!isNew)
        {
          this.listDeadlineMessageType.SelectedValue = editProcess.DeadlineMessageType;
        }

        // Standard deadline messages can go out as email or as internal messages. The value stored
        // is the enum name.
        listMessagingMessageType.Items.Add(new ListItem(MessageTemplate.MessageType.Email.ToLocalizedString(), MessageTemplate.MessageType.Email.ToString()));
        listMessagingMessageType.Items.Add(new ListItem(MessageTemplate.MessageType.Internal.ToLocalizedString(), MessageTemplate.MessageType.Internal.ToString()));
        
        if (!isNew)
        {
          this.listMessagingMessageType.SelectedValue = editProcess.DeadlineMessageMessageType;
        }

        // The list value is the enum name. BindGrid and gvMembers_RowDataBound compare it with
        // Number to decide whether per-member vote counts are shown and filled.
        foreach (ApprovalProcess.ApprovalRequirementType enumVal in Enum.GetValues(typeof(ApprovalProcess.ApprovalRequirementType)))
        {
          string localizedApprovalRequirement = "";

          switch (enumVal)
          {
            case (ApprovalProcess.ApprovalRequirementType.Single):
              {
                localizedApprovalRequirement = GetLocalResourceObject("SR_SingleUserInGroup").ToString();
                break;
              }
            case (ApprovalProcess.ApprovalRequirementType.Majority):
              {
                localizedApprovalRequirement = GetLocalResourceObject("SR_MajorityOfUsersInGroup").ToString();
                break;
              }
            case (ApprovalProcess.ApprovalRequirementType.Number):
              {
                localizedApprovalRequirement = GetLocalResourceObject("SR_SpecifiedNumberOfUsersInGroup").ToString();
                break;
              }
            case (ApprovalProcess.ApprovalRequirementType.All):
              {
                localizedApprovalRequirement = GetLocalResourceObject("SR_AllUsersInGroup").ToString();
                break;
              }
          }
          if (!String.IsNullOrEmpty(localizedApprovalRequirement))
          {
            listApprovalRequirement.Items.Add(new ListItem(localizedApprovalRequirement, enumVal.ToString()));
          }
        }

        if (!isNew)
        {
          listApprovalRequirement.SelectedValue = editProcess.ApprovalRequirement;
        }

        // The rejection list is built the same way and is compared with
        // RejectionRequirementType.Number by the grid code.
        foreach (ApprovalProcess.RejectionRequirementType enumVal in Enum.GetValues(typeof(ApprovalProcess.RejectionRequirementType)))
        {
          string localizedRejectionRequirement = "";

          switch (enumVal)
          {
            case (ApprovalProcess.RejectionRequirementType.All):
              {
                localizedRejectionRequirement = GetLocalResourceObject("SR_AllUsersInGroup").ToString();
                break;
              }
            case (ApprovalProcess.RejectionRequirementType.Number):
              {
                localizedRejectionRequirement = GetLocalResourceObject("SR_SpecifiedNumberOfUsersInGroup").ToString();
                break;
              }
            case (ApprovalProcess.RejectionRequirementType.Majority):
              {
                localizedRejectionRequirement = GetLocalResourceObject("SR_MajorityOfUsersInGroup").ToString();
                break;
              }
            case (ApprovalProcess.RejectionRequirementType.Single):
              {
                localizedRejectionRequirement = GetLocalResourceObject("SR_SingleUserInGroup").ToString();
                break;
              }
          }
          if (!String.IsNullOrEmpty(localizedRejectionRequirement))
          {
            listRejectionRequirement.Items.Add(new ListItem(localizedRejectionRequirement, enumVal.ToString()));
          }
        }

        if (!isNew)
        {
          listRejectionRequirement.SelectedValue = editProcess.RejectionRequirement;
        }

        // Templates are loaded before the stored template ids are selected below. When the doc
        // type has no enabled templates, the option to use custom templates stays hidden.
        LoadCustomMessageTemplates();
        panelUseCustomMessageTemplates.Visible = CustomMessageTemplates.Count > 0;
        foreach (MessageTemplate messageTemplate in CustomMessageTemplates)
        {
          listCustomArrivalMessageTemplate.Items.Add(
            new ListItem(messageTemplate.Name, messageTemplate.Id.Value.ToString()));
          listCustomDeadlineMessageTemplate.Items.Add(
            new ListItem(messageTemplate.Name, messageTemplate.Id.Value.ToString()));
        }

        // Fill in text controls on Form from BusinessObject
        if (!isNew)
        {
          // Stored values are copied into the controls. From here on the controls, not
          // editProcess, are what SaveProcessAndMembers reads when saving.
          this.textProcessName.Text = editProcess.Name;
          this.StartPosition = editProcess.StartPosition.Value;
          this.cbEnableProcess.Checked = editProcess.Enabled.Value;
          this.cbAllowFirstRejection.Checked = editProcess.AllowFirstRejection.Value;
          this.cbEnableDeadlines.Checked = editProcess.EnableDeadlines.Value;
          // A stored process multiplier equal to ApprovalProcess.MaxMultiplier is shown as 1, and
          // a stored interval of MaxIntervalInMinutes is shown as Day, instead of displaying those
          // stored values.
          if (editProcess.DeadlineMultiplier.Value == ApprovalProcess.MaxMultiplier)
          {
            this.wneProcessDeadlineMultiplier.ValueInt = 1;
          }
          else
          {
            this.wneProcessDeadlineMultiplier.ValueInt = editProcess.DeadlineMultiplier.Value;
          }
          if (editProcess.DeadlineIntervalInMinutes != ApprovalProcess.MaxIntervalInMinutes)
          {
            this.listProcessDeadlineInterval.SelectedValue = editProcess.DeadlineInterval;
          }
          else
          {
            this.listProcessDeadlineInterval.SelectedValue = WorkflowRule.AgeIntervalType.Day.ToString();
          }
          this.cbMembersHaveEqualDeadlines.Checked = editProcess.MembersHaveEqualDeadlines.Value;
          this.wneScheduleResetMultiplier.ValueInt = editProcess.ScheduleResetMultiplier.Value;
          this.listScheduleResetInterval.SelectedValue = editProcess.ScheduleResetInterval;
          this.cbEnableArrivalMessage.Checked = editProcess.EnableArrivalMessaging.Value;
          this.cbEnableAutoStart.Checked = editProcess.EnableAutoStart.Value;
          this.cbRemoveOnOtherAssignment.Checked = editProcess.RemoveOnOtherAssignment.Value;
          this.cbAllowCustomRejection.Checked = editProcess.AllowCustomRejectToPositions.Value;
          this.cbRequireNote.Checked = editProcess.RequireNote.Value;
          this.cbCombinePreviousAndCurrentNote.Checked = editProcess.CombinePreviousAndCurrentNote.Value;
          this.cbAllowMemberNameOverride.Checked = editProcess.AllowMemberNameOverride.Value;
          SystemField sf = new SystemField();
          // A system field tied to this process turns the checkbox on and reveals its name.
          // Without one, the controls keep their markup defaults.
          bool hasSystemField = sf.LoadByApprovalProcess(editProcess.Id.Value);
          if (hasSystemField)
          {
            this.cbEnableSystemField.Checked = true;
            this.panelSystemFieldName.Visible = true;
            this.textSystemFieldName.Text = sf.Name;
          }
          this.cbAllowFieldEditLimiter.Checked = editProcess.AllowFieldEditLimiter.Value;
          this.panelFieldEditLimiterAllowed.Visible = editProcess.AllowFieldEditLimiter.Value;
          this.cbLimitAllFieldEditing.Checked = editProcess.LimitAllFieldEditing.Value;
          this.cbUseCustomMessageTemplates.Checked = editProcess.UseCustomMessageTemplates.Value;
          // A stored template id is selected only if it is still among the enabled templates
          // loaded above. Otherwise the list keeps its first item.
          if (editProcess.CustomDeadlineMessageTemplateId.HasValue)
          {
            if (this.listCustomDeadlineMessageTemplate.Items.FindByValue(editProcess.CustomDeadlineMessageTemplateId.Value.ToString()) != null)
            {
              this.listCustomDeadlineMessageTemplate.SelectedValue = editProcess.CustomDeadlineMessageTemplateId.Value.ToString();
            }
          }
          if (editProcess.CustomArrivalMessageTemplateId.HasValue)
          {
            if (this.listCustomArrivalMessageTemplate.Items.FindByValue(editProcess.CustomArrivalMessageTemplateId.Value.ToString()) != null)
            {
              this.listCustomArrivalMessageTemplate.SelectedValue = editProcess.CustomArrivalMessageTemplateId.Value.ToString();
            }
          }

          // Members are loaded only for an existing process. A new process keeps the empty list
          // from the field initializer.
          LoadMembers();
        }
        else
        {
          // Defaults for a new process: enabled, first rejection allowed, a one-day deadline and
          // one-day reset interval, and every optional feature off.
          cbEnableProcess.Checked = true;
          cbAllowFirstRejection.Checked = true;
          wneProcessDeadlineMultiplier.ValueInt = 1;
          listProcessDeadlineInterval.SelectedValue = WorkflowRule.AgeIntervalType.Day.ToString();
          wneScheduleResetMultiplier.ValueInt = 1;
          listScheduleResetInterval.SelectedValue = WorkflowRule.AgeIntervalType.Day.ToString();
          cbEnableArrivalMessage.Checked = false;
          cbEnableAutoStart.Checked = false;
          cbRemoveOnOtherAssignment.Checked = false;
          cbAllowCustomRejection.Checked = false;
          cbRequireNote.Checked = false;
          cbCombinePreviousAndCurrentNote.Checked = false;
          cbAllowMemberNameOverride.Checked = false;
          cbEnableSystemField.Checked = false;
          cbUseCustomMessageTemplates.Checked = false;
        }

        panelAllowFieldEditLimiter.Visible = apSettings.AllowFieldEditLimiter;

        // The picker lists are built once here and afterwards only restored from ViewState. Users
        // or groups assigned to the doc type during the edit appear only when the page is opened
        // again.
        CreateUsersAvailable();
        CreateGroupsAvailable();
      }

      // The error panel starts hidden on each request. Save failures and the signature conflict
      // handler turn it on again.
      panelError.Visible = false;

      // These rules run after view state has restored the controls, so they follow the user's
      // current choices. Turning deadlines off also clears the equal-deadlines box so it cannot be
      // saved as checked.
      if (cbEnableDeadlines.Checked)
      {
        panelDeadlines.Visible = true;
      }
      else
      {
        cbMembersHaveEqualDeadlines.Checked = false;
        panelDeadlines.Visible = false;
      }

      // Process-level deadline fields show for Process and ProcessAndMembers. Equal member
      // deadlines apply only to ProcessAndMembers, so the box is cleared for the other two types
      // and hidden unless that type is chosen.
      if (listDeadlineType.SelectedValue == ApprovalProcess.DeadlineTypeEnum.ProcessAndMembers.ToString() || listDeadlineType.SelectedValue == ApprovalProcess.DeadlineTypeEnum.Process.ToString())
      {
        this.panelProcessDeadline.Visible = true;
      }
      else
      {
        this.panelProcessDeadline.Visible = false;
      }

      if (listDeadlineType.SelectedValue == ApprovalProcess.DeadlineTypeEnum.Members.ToString() || listDeadlineType.SelectedValue == ApprovalProcess.DeadlineTypeEnum.Process.ToString())
      {
        cbMembersHaveEqualDeadlines.Checked = false;
      }

      if (listDeadlineType.SelectedValue == ApprovalProcess.DeadlineTypeEnum.ProcessAndMembers.ToString())
      {
        this.cbMembersHaveEqualDeadlines.Visible = true;
      }
      else
      {
        this.cbMembersHaveEqualDeadlines.Visible = false;
      }

      // Schedule reset settings are hidden when the deadline message type is None, since no
      // messages are sent to repeat.
      if (listDeadlineMessageType.SelectedValue == ApprovalProcess.DeadlineMessageTypeEnum.None.ToString())
      {
        this.panelScheduleReset.Visible = false;
      }
      else
      {
        this.panelScheduleReset.Visible = true;
      }

      // When members have deadlines, MemberOnly can be picked and the admin items read as members
      // plus admins. For process-only deadlines, MemberOnly is disabled and the same items are
      // relabelled as admins only; their stored values do not change.
      if (this.listDeadlineType.SelectedValue == ApprovalProcess.DeadlineTypeEnum.Members.ToString() || this.listDeadlineType.SelectedValue == ApprovalProcess.DeadlineTypeEnum.ProcessAndMembers.ToString())
      {
        this.listDeadlineMessageType.Items.FindByValue(ApprovalProcess.DeadlineMessageTypeEnum.MemberOnly.ToString()).Enabled = true;
        this.listDeadlineMessageType.Items.FindByValue(ApprovalProcess.DeadlineMessageTypeEnum.MemberAndDocTypeAdmins.ToString()).Text = this.MemberAndDocTypeAdminsLabel;
        this.listDeadlineMessageType.Items.FindByValue(ApprovalProcess.DeadlineMessageTypeEnum.MemberAndAllAdmins.ToString()).Text = MemberAndAllAdminsLabel;
      }
      else
      {
        this.listDeadlineMessageType.Items.FindByValue(ApprovalProcess.DeadlineMessageTypeEnum.MemberOnly.ToString()).Enabled = false;
        this.listDeadlineMessageType.Items.FindByValue(ApprovalProcess.DeadlineMessageTypeEnum.MemberAndDocTypeAdmins.ToString()).Text = this.DocTypeAdminsLabel;
        this.listDeadlineMessageType.Items.FindByValue(ApprovalProcess.DeadlineMessageTypeEnum.MemberAndAllAdmins.ToString()).Text = this.AllAdminsLabel;
      }

      // Choosing custom templates hides the messaging-type list. The arrival template list
      // additionally needs arrival messages turned on.
      this.panelMessagingMessageType.Visible = !this.cbUseCustomMessageTemplates.Checked;
      this.panelArrivalMessageTemplate.Visible = this.cbUseCustomMessageTemplates.Checked && this.cbEnableArrivalMessage.Checked;
      this.panelDeadlineMessageTemplate.Visible = this.cbUseCustomMessageTemplates.Checked;

      if (!IsPostBack)
      {
        // Bind Grid with approvalProcessMembersCollection
        BindGrid(gvMembers, ApprovalProcessMembers);
      }
    }

    /// <summary>
    /// Runs after all event handlers, so the signature state describes editProcess as it stands at
    /// the end of this request. A new process is judged with no members.
    /// </summary>
    protected override void OnPreRender(EventArgs e)
    {
      base.OnPreRender(e);

      string stateText;
      string state = ApprovalProcessSignatureConfiguration.GetState(editProcess,
        isNew ? Enumerable.Empty<ApprovalProcessMember>()
              : editProcess.ApprovalProcessMemberCollectionByApprovalProcessId, out stateText);
      // The notice appears only when the process names a signature packet template or a signature
      // doc type. Its text is HTML-encoded, and a default sentence is used when GetState supplies
      // no state text.
      bool requested = editProcess.ApprovalSignaturePacketTemplateId.HasValue
                    || editProcess.ApprovalSignatureDocTypeId.HasValue;
      labelSignatureConfiguration.Visible = requested;
      labelSignatureConfiguration.Text = HttpUtility.HtmlEncode((stateText ?? "Signing setup is ready.")
        + " The receiving document-type administrator controls signing authorization. Assigned members, permitted substitutes, approval administrators and trusted workflow actions stamp the actual acting user. This grants no general edit permission; document view and field restrictions still apply.");
      // The authorization checkbox shows only in the authorization-required state and only to a
      // user whom CanManageReceiver accepts for the receiving doc type. ibApply_Click passes its
      // checked value to ValidateAndAuthorizeChange.
      cbAuthorizeSignatureConfiguration.Visible = state == "authorization-required"
        && ApprovalProcessSignatureConfiguration.CanManageReceiver(
          myUtil.GetCurrentUser(this), editProcess.ApprovalSignatureDocTypeId);
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Applies the equal-deadline option to the member rows currently drawn. When it is checked,
    /// each row's multiplier and interval are overwritten with the evenly split process deadline
    /// and locked. When it is unchecked, the editors are only unlocked and keep their values.
    /// Member objects change only when SaveMemberOptions next reads the rows.
    /// </summary>
    private void SetMemberDeadlines()
    {
      int multiplier = 1;
      WorkflowRule.AgeIntervalType interval = WorkflowRule.AgeIntervalType.Day;

      if (this.cbMembersHaveEqualDeadlines.Checked && ApprovalProcessMembers.Count > 0)
      {
        GetDistributedDeadline(out multiplier, out interval);
      }

      // Only rows of the current grid page exist here. Members on other pages get the split values
      // when their page is bound, because BindGrid calls this method again.
      foreach (GridViewRow row in this.gvMembers.Rows)
      {
        if (row.RowType == DataControlRowType.DataRow)
        {
          WebNumericEditor wneAgeMultiplier = row.FindControl("wneAgeMultiplier") as WebNumericEditor;
          if (wneAgeMultiplier != null)
          {
            if (this.cbMembersHaveEqualDeadlines.Checked)
            {
              wneAgeMultiplier.ValueInt = multiplier;
              wneAgeMultiplier.Enabled = false;
            }
            else
            {
              wneAgeMultiplier.Enabled = true;
            }
          }
          DropDownList listAgeInterval = row.FindControl("listAgeInterval") as DropDownList;
          if (listAgeInterval != null)
          {
            if (this.cbMembersHaveEqualDeadlines.Checked)
            {
              listAgeInterval.SelectedValue = interval.ToString();
              listAgeInterval.Enabled = false;
            }
            else
            {
              listAgeInterval.Enabled = true;
            }
          }
        }
      }  // foreach (GridViewRow row in this.gvMembers.Rows)
    }

    /// <summary>
    /// True only when deadlines are enabled and the deadline type includes members, meaning Members
    /// or ProcessAndMembers. BindGrid uses it to show or hide the deadline column.
    /// </summary>
    private bool ShowMemberDeadlines
    {
      get
      {
        if (this.cbEnableDeadlines.Checked)
        {
          if (listDeadlineType.SelectedValue == ApprovalProcess.DeadlineTypeEnum.ProcessAndMembers.ToString() || listDeadlineType.SelectedValue == ApprovalProcess.DeadlineTypeEnum.Members.ToString())
          {
            return true;
          }
        }
        return false;
      }
    }

    /// <summary>
    /// Copies the editable controls of each drawn gvMembers row back into the matching Member. It
    /// must run before any reorder, rebind, page change or save, or the edits on the visible page
    /// are lost. The list index is the row index offset by the page: row 2 on page index 1 with
    /// page size 10 updates member 12.
    /// </summary>
    private void SaveMemberOptions()
    {
      foreach (GridViewRow row in this.gvMembers.Rows)
      {
        int nRow = row.RowIndex + (this.gvMembers.PageIndex * this.gvMembers.PageSize);

        TextBox txtMemberNameOverride = row.FindControl("textMemberNameOverride") as TextBox;
        if (txtMemberNameOverride != null)
        {
          this.ApprovalProcessMembers[nRow].NameOverride = txtMemberNameOverride.Text.Trim();
        }
        WebNumericEditor wneAgeMultiplier = row.FindControl("wneAgeMultiplier") as WebNumericEditor;
        if (wneAgeMultiplier != null)
        {
          this.ApprovalProcessMembers[nRow].DeadlineMultiplier = wneAgeMultiplier.ValueInt;
        }
        DropDownList listAgeInterval = row.FindControl("listAgeInterval") as DropDownList;
        if (listAgeInterval != null)
        {
          // Interval and routing values are parsed as enum names, so these drop-downs must carry
          // the exact enum names as their values.
          this.ApprovalProcessMembers[nRow].DeadlineInterval = (WorkflowRule.AgeIntervalType)Enum.Parse(typeof(WorkflowRule.AgeIntervalType), listAgeInterval.SelectedValue);
        }

        DropDownList listGroupType = row.FindControl("listGroupType") as DropDownList;
        if (listGroupType != null)
        {
          this.ApprovalProcessMembers[nRow].GroupMemberRoutingTypeEnum = (ApprovalProcessMember.GroupRoutingType)Enum.Parse(typeof(ApprovalProcessMember.GroupRoutingType), listGroupType.SelectedValue);
        }

        DropDownList listRequirement = row.FindControl("listRequirement") as DropDownList;
        if (listRequirement != null)
        {
          // A value that is not a number, such as the empty list built when the process does not
          // use Number, leaves the member's earlier requirement untouched.
          int requirement = 1;
          if (int.TryParse(listRequirement.SelectedValue, out requirement))
          {
            this.ApprovalProcessMembers[nRow].Requirement = requirement;
          }
        }

        DropDownList listRejectRequirement = row.FindControl("listRejRequirement") as DropDownList;
        if (listRejectRequirement != null)
        {
          int rejRequirement = 1;
          if (int.TryParse(listRejectRequirement.SelectedValue, out rejRequirement))
          {
            this.ApprovalProcessMembers[nRow].RejRequirement = rejRequirement;
          }
        }

        DropDownList listRejectTo = row.FindControl("listRejectTo") as DropDownList;
        if (listRejectTo != null)
        {
          // For reject-to, 0 is the off-process choice and other values are one-based positions.
          int rejectTo = 1;
          if (int.TryParse(listRejectTo.SelectedValue, out rejectTo))
          {
            this.ApprovalProcessMembers[nRow].RejectTo = rejectTo;
          }
        }
      }
    }

    /// <summary>
    /// Splits the process deadline evenly across members by moving down one unit and flooring. Week
    /// becomes days at 7 per week, Day becomes hours, Hour becomes minutes, and Minute stays
    /// minutes. For example, 2 weeks over 3 members is 14 / 3 = 4.67, floored to 4 days each. One
    /// day over 5 members is 24 / 5 = 4.8, floored to 4 hours.
    /// </summary>
    private void GetDistributedDeadline(out int multiplier, out WorkflowRule.AgeIntervalType interval)
    {
      multiplier = 1;
      interval = WorkflowRule.AgeIntervalType.Minute;

      if (this.ApprovalProcessMembers.Count > 0)
      {
        switch ((WorkflowRule.AgeIntervalType)Enum.Parse(typeof(WorkflowRule.AgeIntervalType), this.listProcessDeadlineInterval.SelectedValue))
        {
          case WorkflowRule.AgeIntervalType.Week:
            {
              int maxAge = 7 * this.wneProcessDeadlineMultiplier.ValueInt;
              multiplier = (int)Math.Floor((decimal)maxAge / this.ApprovalProcessMembers.Count);
              interval = WorkflowRule.AgeIntervalType.Day;
              break;
            }
          case WorkflowRule.AgeIntervalType.Day:
            {
              int maxAge = 24 * this.wneProcessDeadlineMultiplier.ValueInt;
              multiplier = (int)Math.Floor((decimal)maxAge / this.ApprovalProcessMembers.Count);
              interval = WorkflowRule.AgeIntervalType.Hour;
              break;
            }
          case WorkflowRule.AgeIntervalType.Hour:
            {
              int maxAge = 60 * this.wneProcessDeadlineMultiplier.ValueInt;
              multiplier = (int)Math.Floor((decimal)maxAge / this.ApprovalProcessMembers.Count);
              interval = WorkflowRule.AgeIntervalType.Minute;
              break;
            }
          case WorkflowRule.AgeIntervalType.Minute:
            {
              // Minute deadlines can floor to zero: 3 minutes over 4 members gives 0.
              multiplier = (int)Math.Floor((decimal)this.wneProcessDeadlineMultiplier.ValueInt / this.ApprovalProcessMembers.Count);
              interval = WorkflowRule.AgeIntervalType.Minute;
              break;
            }
          case WorkflowRule.AgeIntervalType.None:
            {
              // None gives multiplier 0 and interval None. An interval not listed in this switch
              // leaves the starting 1 and Minute.
              multiplier = 0;
              interval = WorkflowRule.AgeIntervalType.None;
              break;
            }
        }
      }
    }

    #region Member and Group Collection loading

    /// <summary>
    /// Builds the add-user choices from the users tied to the doc type and stores them in ViewState
    /// for later postbacks. Each Member constructor also loads the doc type's fields.
    /// </summary>
    private void CreateUsersAvailable()
    {
      UsersAvailable.Clear();

      UserCollection ccUsers = new UserCollection();
      if (ccUsers.LoadByDocType(_editDocTypeId))
      {
        foreach (User ccUser in ccUsers)
        {
          UsersAvailable.Add(new Member(ccUser.Id.Value, ApprovalProcessMember.MemberType.User, _editDocTypeId));
        }
      }

      this.ViewState.Add(VS_ApprovalProcessUsersAvailable, UsersAvailable);
    }

    /// <summary>
    /// The same as CreateUsersAvailable, but for groups tied to the doc type.
    /// </summary>
    private void CreateGroupsAvailable()
    {
      GroupsAvailable.Clear();

      GroupCollection ccGroups = new GroupCollection();
      if (ccGroups.LoadByDocType(_editDocTypeId))
      {
        foreach (Group ccGroup in ccGroups)
        {
          GroupsAvailable.Add(new Member(ccGroup.Id.Value, ApprovalProcessMember.MemberType.Group, _editDocTypeId));
        }
      }

      this.ViewState.Add(VS_ApprovalProcessGroupsAvailable, GroupsAvailable);
    }

    /// <summary>
    /// Keeps only templates enabled for approval processes on this doc type. The list goes into
    /// ViewState so it is available on later postbacks.
    /// </summary>
    private void LoadCustomMessageTemplates()
    {
      this.CustomMessageTemplates.Clear();

      MessageTemplateCollection mtc = new MessageTemplateCollection();
      if (mtc.LoadEnabledForApprovalProcess(this._editDocTypeId))
      {
        foreach (MessageTemplate mt in mtc)
        {
          this.CustomMessageTemplates.Add(mt);
        }
      }

      this.ViewState.Add(VS_CustomMessageTemplates, this.CustomMessageTemplates);
    }

    /// <summary>
    /// Rebuilds the working list from the stored members in the order LoadByApprovalProcess returns
    /// them. Each member carries its row id, so later Contains checks and LoadByPrimaryKey calls
    /// match the database rows.
    /// </summary>
    private void LoadMembers()
    {
      ApprovalProcessMembers = new List<Member>();

      ApprovalProcessMemberCollection ccApprovalProcessMembers = new ApprovalProcessMemberCollection();
      ccApprovalProcessMembers.LoadByApprovalProcess(editProcess.Id.Value);

      foreach (ApprovalProcessMember apMember in ccApprovalProcessMembers)
      {
        Member newMember = new Member(apMember.MemberId, apMember.TypeEnum, _editDocTypeId);
        newMember.Id = apMember.Id.Value;

        // An empty stored override leaves the Member's initial empty string in place.
        if (!String.IsNullOrEmpty(apMember.MemberNameOverride))
        {
          newMember.NameOverride = apMember.MemberNameOverride;
        }

        if (newMember.TypeEnum == ApprovalProcessMember.MemberType.Group)
        {
          newMember.GroupMemberRoutingTypeEnum = apMember.GroupMemberRoutingTypeEnum;
        }

        newMember.Requirement = apMember.ApprovalRequirementNumber;
        newMember.RejRequirement = apMember.RejectionRequirementNumber;
        newMember.RejectTo = apMember.RejectToPosition;

        // Stored values equal to the sentinels are left at the Member defaults. MaxMultiplier
        // keeps multiplier 1, and MaxIntervalInMinutes becomes interval None, which hides the
        // row's multiplier in the grid.
        if (apMember.DeadlineMultiplier.Value != ApprovalProcess.MaxMultiplier)
        {
          newMember.DeadlineMultiplier = apMember.DeadlineMultiplier.Value;
        }

        if (apMember.DeadlineIntervalInMinutes != ApprovalProcess.MaxIntervalInMinutes)
        {
          // Interval text that is not an AgeIntervalType name is ignored, and the member keeps
          // Day.
          try
          {
            WorkflowRule.AgeIntervalType memberInterval = (WorkflowRule.AgeIntervalType)Enum.Parse(typeof(WorkflowRule.AgeIntervalType), apMember.DeadlineInterval);
            newMember.DeadlineInterval = memberInterval;
          }
          catch
          { }
        }
        else
        {
          newMember.DeadlineInterval = WorkflowRule.AgeIntervalType.None;
        }

        // Each stored field permission overwrites the default for its field and records its row
        // id. A stored permission for a field no longer on the doc type finds no match, so it
        // never enters the working list.
        foreach (ApprovalProcessMemberFieldPermission memberField in apMember.ApprovalProcessMemberFieldPermissionCollectionByApprovalProcessMemberId)
        {
          foreach (MemberField allowedMemberField in newMember.MemberFields)
          {
            if (memberField.DocTypeFieldId.Value == allowedMemberField.DocTypeFieldId)
            {
              allowedMemberField.AllowEdit = memberField.AllowEdit.Value;
              allowedMemberField.Id = memberField.Id.Value;
            }
          }
        }

        ApprovalProcessMembers.Add(newMember);
      }
    }

    /// <summary>
    /// Shared binder for the member, user and group grids. For gvMembers it first shows or hides
    /// columns by comparing each header with its localized resource text, so a header and its
    /// resource must change together. After binding the member grid it stores the list in ViewState
    /// and the start position in Session, then reapplies the requirement panel and equal deadlines.
    /// </summary>
    private void BindGrid(GridViewWithPageInfo gv, List<Member> members)
    {
      if (gv == this.gvMembers)
      {
        foreach (DataControlField field in gv.Columns)
        {
          if (field.HeaderText == GetLocalResourceObject("SR_CustomName").ToString())
          {
            field.Visible = this.cbAllowMemberNameOverride.Checked;
          }
          if (field.HeaderText == GetLocalResourceObject("SR_Deadline").ToString())
          {
            field.Visible = this.ShowMemberDeadlines;
          }
          if (field.HeaderText == GetLocalResourceObject("SR_RoutingType").ToString())
          {
            // The routing column appears as soon as at least one member is a group.
            bool visible = false;
            foreach (Member m in ApprovalProcessMembers)
            {
              if (m.TypeEnum == ApprovalProcessMember.MemberType.Group)
              {
                visible = true;
              }
            }
            field.Visible = visible;
          }
          if (field.HeaderText == GetLocalResourceObject("SR_ApprovalReq").ToString())
          {
            field.Visible = this.listApprovalRequirement.SelectedValue == ApprovalProcess.ApprovalRequirementType.Number.ToString();
          }
          if (field.HeaderText == GetLocalResourceObject("SR_RejectionReq").ToString())
          {
            field.Visible = this.listRejectionRequirement.SelectedValue == ApprovalProcess.RejectionRequirementType.Number.ToString();
          }
          if (field.HeaderText == GetLocalResourceObject("SR_RejectTo").ToString())
          {
            field.Visible = this.cbAllowCustomRejection.Checked;
          }
          if (field.HeaderText == GetLocalResourceObject("tfFieldsResource1.HeaderText").ToString())
          {
            field.Visible = this.cbAllowFieldEditLimiter.Checked && this.apSettings.AllowFieldEditLimiter;
          }
        }
      }

      // Every list is keyed by MemberId, and the picker grids read these keys back as user or
      // group ids.
      gv.DataKeyNames = new string[] { "MemberId" };
      gv.DataSource = members;
      gv.DataBind(members.Count);

      if (gv == this.gvMembers)
      {
        // ViewState holds this list object, so changes made to it later in the same request are
        // also saved with the page.
        this.ViewState[VS_ApprovalProcessMembers] = this.ApprovalProcessMembers;
        // Session.Add replaces any earlier value stored under the same key.
        Session.Add(Session_StartPosition, this.StartPosition);

        // Set the visibility of the approval requirement at the top of the table
        SetApprovalRequirementVisibility();

        // Runs after DataBind so the equal-deadline values overwrite what gvMembers_RowDataBound
        // put into the rows.
        SetMemberDeadlines();
      }

      // The start-position legend follows whichever list was just bound.
      this.panelStartingPositionLabel.Visible = (members.Count > 0);
    }

    /// <summary>
    /// Shows the field-permission view for the member at index. The index is written as an
    /// attribute on gvFields and ibApplyFields, which WebControl keeps in view state, so the paging
    /// and apply postbacks can tell which member they are editing.
    /// </summary>
    private void BindMemberFields(int index)
    {
      Member member = this.ApprovalProcessMembers[index];
      this.labelFields.Text = this.GetLocalResourceObject("labelFieldsResource1.Text").ToString() +
        " " + member.Name;
      this.gvFields.DataKeyNames = new string[] { "DocTypeFieldId" };
      this.gvFields.DataSource = member.MemberFields;
      this.gvFields.DataBind(member.MemberFields.Count);
      this.gvFields.Attributes.Add(key_MemberIndex, index.ToString());
      this.ibApplyFields.Attributes.Add(key_MemberIndex, index.ToString());

      this.mainView.ActiveViewIndex = 3;
    }

    /// <summary>
    /// Returns the stored member index, or -1 when the attribute is missing or not a number.
    /// </summary>
    private int GetMemberIndexFromAttributes(System.Web.UI.AttributeCollection attributes)
    {
      int index = -1;

      if (int.TryParse(attributes[key_MemberIndex], out index))
        return index;

      return -1;
    }

    #endregion

    /// <summary>
    /// Merges the checkboxes of the visible page into UserState by user id, with later values
    /// overwriting earlier ones for the same id. It then stores the dictionary in Session, so
    /// choices made on other pages are kept while paging.
    /// </summary>
    protected void UpdateUserState()
    {
      foreach (GridViewRow row in this.gvUsers.Rows)
      {
        if (row.RowType == DataControlRowType.DataRow)
        {
          // The data key is MemberId, set in BindGrid.
          Guid id = new Guid(gvUsers.DataKeys[row.RowIndex].Value.ToString());
          CheckBox cbAddAdminUser = row.FindControl("checkAddUser") as CheckBox;
          if (cbAddAdminUser != null)
          {
            if (!UserState.ContainsKey(id))
            {
              UserState.Add(id, cbAddAdminUser.Checked);
            }
            else
            {
              UserState[id] = cbAddAdminUser.Checked;
            }
          }
        }
      }

      // Put collection In session.
      Session.Add(Session_UserState, UserState);
    }

    /// <summary>
    /// Same merge as UpdateUserState, for the group picker and GroupState.
    /// </summary>
    protected void UpdateGroupState()
    {
      foreach (GridViewRow row in this.gvGroups.Rows)
      {
        if (row.RowType == DataControlRowType.DataRow)
        {
          Guid id = new Guid(gvGroups.DataKeys[row.RowIndex].Value.ToString());
          CheckBox cbAddAdminGroup = row.FindControl("checkAddGroup") as CheckBox;
          if (cbAddAdminGroup != null)
          {
            if (!GroupState.ContainsKey(id))
            {
              GroupState.Add(id, cbAddAdminGroup.Checked);
            }
            else
            {
              GroupState[id] = cbAddAdminGroup.Checked;
            }
          }
        }
      }

      // Put collection in session.
      Session.Add(Session_GroupState, GroupState);
    }

    /// <summary>
    /// The process-wide approval requirement matters only for groups. The panel is shown as soon as
    /// one group member is found and stays hidden when there are none.
    /// </summary>
    private void SetApprovalRequirementVisibility()
    {
      panelApprovalRequirement.Visible = false;

      foreach (Member m in ApprovalProcessMembers)
      {
        if (m.TypeEnum == ApprovalProcessMember.MemberType.Group)
        {
          panelApprovalRequirement.Visible = true;
          return;
        }
      }
    }

    #endregion

    #region Member CRUD

    /// <summary>
    /// Fills each member row from the Member at its absolute list index, so the grid's data source
    /// must be ApprovalProcessMembers itself, in the same order.
    /// </summary>
    protected void gvMembers_RowDataBound(object sender, GridViewRowEventArgs e)
    {
      if (e.Row.RowType == DataControlRowType.DataRow)
      {
        int nRow = e.Row.RowIndex + (this.gvMembers.PageIndex * this.gvMembers.PageSize);

        Label labelPosition = e.Row.FindControl("labelPosition") as Label;
        if (labelPosition != null)
        {
          // The position label is one-based. For example, the first row of page index 2 with page
          // size 10 shows 21.
          labelPosition.Text = (1 + nRow).ToString("N0");
        }

        CheckBox cbStartPosition = e.Row.FindControl("cbStartPosition") as CheckBox;
        // Exactly the row whose position equals StartPosition gets the checkbox checked.
        if (cbStartPosition != null && (1 + nRow) == this.StartPosition)
        {
          cbStartPosition.Checked = true;
        }

        TextBox txtMemberNameOverride = e.Row.FindControl("textMemberNameOverride") as TextBox;
        if (txtMemberNameOverride != null)
        {
          txtMemberNameOverride.Text = ApprovalProcessMembers[nRow].NameOverride;
        }

        ImageButton imgUp = e.Row.FindControl("ibMoveMemberUp") as ImageButton;
        if (imgUp != null)
        {
          // Up is hidden on the first member and Down on the last, so moves started from the grid
          // stay inside the list.
          imgUp.Visible = true;
          if (nRow == 0)
          {
            imgUp.Visible = false;
          }
        }

        ImageButton imgDown = e.Row.FindControl("ibMoveMemberDown") as ImageButton;
        if (imgDown != null)
        {
          imgDown.Visible = true;
          if (nRow == ApprovalProcessMembers.Count - 1)
          {
            imgDown.Visible = false;
          }
        }

        DropDownList listGroupType = e.Row.FindControl("listGroupType") as DropDownList;
        if (listGroupType != null)
        {
          listGroupType.Visible = (ApprovalProcessMembers[nRow].TypeEnum == ApprovalProcessMember.MemberType.Group);

          // Single routing is offered only for groups whose membership count is exactly 2. For
          // any other group the option is removed from the list.
          if (ApprovalProcessMembers[nRow].UpToGroupByMemberId != null && ApprovalProcessMembers[nRow].UpToGroupByMemberId.GroupMembershipCollectionByGroupId.Count != 2)
          {
            listGroupType.Items.Remove(listGroupType.Items.FindByValue(ApprovalProcessMember.GroupRoutingType.Single.ToString()));
          }

          // The member's routing type must still be among the remaining items when this selection
          // is made.
          listGroupType.SelectedValue = ApprovalProcessMembers[nRow].GroupMemberRoutingTypeEnum.ToString();
        }

        DropDownList listRequirement = e.Row.FindControl("listRequirement") as DropDownList;
        if (listRequirement != null)
        {
          // Per-member vote counts apply only to groups routed as Multi. The list is emptied and
          // refilled on every bind.
          listRequirement.Visible = (ApprovalProcessMembers[nRow].TypeEnum == ApprovalProcessMember.MemberType.Group && ApprovalProcessMembers[nRow].GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Multi);

          listRequirement.Items.Clear();
          if (listApprovalRequirement.SelectedValue == ApprovalProcess.ApprovalRequirementType.Number.ToString())
          {
            // Options run from 1 to the group's membership count; a four-member group offers 1 to
            // 4 votes. When Number is not selected the list stays empty, and SaveMemberOptions
            // then keeps the member's old value.
            GroupMembershipCollection gmc = GroupMembershipCollection.LoadByGroupOrderedByName(ApprovalProcessMembers[nRow].MemberId);
            for (int i = 1; i <= gmc.Count; i++)
            {
              listRequirement.Items.Add(new ListItem(String.Format(GetLocalResourceObject("SR_NumVotes").ToString(), i.ToString()), i.ToString()));
            }
            if (ApprovalProcessMembers[nRow].Requirement.HasValue)
            {
              listRequirement.SelectedValue = ApprovalProcessMembers[nRow].Requirement.Value.ToString();
            }
          }
        }

        DropDownList listRejRequirement = e.Row.FindControl("listRejRequirement") as DropDownList;
        if (listRejectionRequirement != null)
        {
          // Uses the same rule as the approval vote count, but with the process rejection
          // requirement and its own vote text.
          listRejRequirement.Visible = (ApprovalProcessMembers[nRow].TypeEnum == ApprovalProcessMember.MemberType.Group && ApprovalProcessMembers[nRow].GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Multi);
          listRejRequirement.Items.Clear();
          if (listRejectionRequirement.SelectedValue == ApprovalProcess.RejectionRequirementType.Number.ToString())
          {
            GroupMembershipCollection gmc = GroupMembershipCollection.LoadByGroupOrderedByName(ApprovalProcessMembers[nRow].MemberId);
            for (int i = 1; i <= gmc.Count; i++)
            {
              listRejRequirement.Items.Add(new ListItem(string.Format(GetLocalResourceObject("SR_NumRejVotes").ToString(), i.ToString()), i.ToString()));
            }
            if (ApprovalProcessMembers[nRow].RejRequirement.HasValue)
            {
              listRejRequirement.SelectedValue = ApprovalProcessMembers[nRow].RejRequirement.Value.ToString();
            }
          }
        }

        DropDownList listRejectTo = e.Row.FindControl("listRejectTo") as DropDownList;
        if (listRejectTo != null)
        {
          listRejectTo.Items.Clear();
          if (cbAllowCustomRejection.Checked)
          {
            listRejectTo.Visible = true;
            // Reject-to choices are 0 for off the process plus every other position. With four
            // members, row two offers 0, 1, 3 and 4. With no stored choice, the last item is
            // selected; when there is only one member that item is 0.
            listRejectTo.Items.Add(new ListItem(GetLocalResourceObject("SR_OffAP").ToString(), "0"));

            for (int i = 0; i < ApprovalProcessMembers.Count; i++)
            {
              if (i != nRow)
              {
                int posNum = 1 + i;
                listRejectTo.Items.Add(new ListItem(string.Format(GetLocalResourceObject("SR_PositionNum").ToString(), posNum.ToString()), posNum.ToString()));
              }
            }
            if (ApprovalProcessMembers[nRow].RejectTo.HasValue)
            {
              listRejectTo.SelectedValue = ApprovalProcessMembers[nRow].RejectTo.Value.ToString();
            }
            else
            {
              listRejectTo.SelectedIndex = Math.Max(0, listRejectTo.Items.Count - 1);
            }
          }
          else
          {
            listRejectTo.Visible = false;
          }
        }

        WebNumericEditor wneDeadlineMultiplier = e.Row.FindControl("wneAgeMultiplier") as WebNumericEditor;
        if (wneDeadlineMultiplier != null)
        {
          // Deadline editors mirror the Member. An interval of None hides the multiplier, matching
          // what VerifyApprovalIntervals does for rows already drawn.
          wneDeadlineMultiplier.ValueInt = ApprovalProcessMembers[nRow].DeadlineMultiplier;
        }
        DropDownList listAgeInterval = e.Row.FindControl("listAgeInterval") as DropDownList;
        if (listAgeInterval != null)
        {
          listAgeInterval.SelectedValue = ApprovalProcessMembers[nRow].DeadlineInterval.ToString();
          if (ApprovalProcessMembers[nRow].DeadlineInterval == WorkflowRule.AgeIntervalType.None)
          {
            if (wneDeadlineMultiplier != null)
            {
              wneDeadlineMultiplier.Visible = false;
            }
          }
          else
          {
            if (wneDeadlineMultiplier != null)
            {
              wneDeadlineMultiplier.Visible = true;
            }
          }
        }
      }
    }

    /// <summary>
    /// CommandArgument must parse as an integer row index, or the command is ignored. Every handled
    /// command ends by rebinding gvMembers.
    /// </summary>
    protected void gvMembers_RowCommand(object sender, GridViewCommandEventArgs e)
    {
      int rowIndex = 0;
      if (!int.TryParse(e.CommandArgument.ToString(), out rowIndex))
        return;

      switch (e.CommandName)
      {
        case "Up":
          {
            if (rowIndex > 0)
            {
              // Saving first makes the current row edits move with the member.
              SaveMemberOptions();

              Member member = ApprovalProcessMembers[rowIndex];
              ApprovalProcessMembers.RemoveAt(rowIndex);
              ApprovalProcessMembers.Insert(rowIndex - 1, member);
            }
            break;
          }
        case "Down":
          {
            if (rowIndex < (ApprovalProcessMembers.Count - 1))
            {
              SaveMemberOptions();

              Member member = ApprovalProcessMembers[rowIndex];
              ApprovalProcessMembers.RemoveAt(rowIndex);
              ApprovalProcessMembers.Insert(rowIndex + 1, member);
            }
            break;
          }
        case "Remove":
          {
            // Removal drops the member's edits on that page without saving them first.
            ApprovalProcessMembers.RemoveAt(rowIndex);

            // Removing a row at or before the start position moves the start back by one. Because
            // start 1 is excluded, the start stays at 1 or above: with start 3, removing position
            // 2 leaves start 2.
            if (this.StartPosition >= 1 + rowIndex && this.StartPosition != 1)
            {
              this.StartPosition--;
            }
            break;
          }
        case "FieldPermissions":
          {
            // Field permissions open on their first page and leave the main view. The rebind below
            // still refreshes gvMembers.
            this.gvFields.PageIndex = 0;
            BindMemberFields(rowIndex);
            break;
          }
      }

      BindGrid(gvMembers, ApprovalProcessMembers);
    }

    protected void gvMembers_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
      // Row edits are saved before the page index changes, because the rows of the old page
      // disappear on rebind.
      SaveMemberOptions();
      gvMembers.PageIndex = e.NewPageIndex;
      BindGrid(gvMembers, ApprovalProcessMembers);
    }
    
    #endregion

    #region Member Add

    /// <summary>
    /// Restores a row's checkbox from UserState when that user was seen on an earlier page. Users
    /// not yet seen keep the markup default.
    /// </summary>
    protected void gvUsers_RowDataBound(object sender, GridViewRowEventArgs e)
    {
      if (e.Row.RowType != DataControlRowType.DataRow)
        return;

      // The data key is a Guid because BindGrid keys the grid on MemberId.
      Guid id = (Guid)gvUsers.DataKeys[e.Row.RowIndex][0];

      if (UserState.ContainsKey(id))
      {
        CheckBox checkAddUser = e.Row.FindControl("checkAddUser") as CheckBox;
        if (checkAddUser != null)
        {
          checkAddUser.Checked = UserState[id];
        }
      }
    }

    protected void gvUsers_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
      // The current page's checks are recorded before switching pages.
      UpdateUserState();

      gvUsers.PageIndex = e.NewPageIndex;
      BindGrid(gvUsers, UsersAvailable);
    }

    /// <summary>
    /// Restores group checkboxes from GroupState, the same way gvUsers_RowDataBound does for users.
    /// </summary>
    protected void gvGroups_RowDataBound(object sender, GridViewRowEventArgs e)
    {
      if (e.Row.RowType != DataControlRowType.DataRow)
        return;

      Guid id = (Guid)gvGroups.DataKeys[e.Row.RowIndex][0];

      if (GroupState.ContainsKey(id))
      {
        CheckBox checkAddGroup = e.Row.FindControl("checkAddGroup") as CheckBox;
        if (checkAddGroup != null)
        {
          checkAddGroup.Checked = GroupState[id];
        }
      }
    }

    protected void gvGroups_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
      UpdateGroupState();

      gvGroups.PageIndex = e.NewPageIndex;
      BindGrid(gvGroups, GroupsAvailable);
    }

    /// <summary>
    /// Paging redraws the same member's fields, using the index stored on the grid.
    /// </summary>
    protected void gvFields_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
      gvFields.PageIndex = e.NewPageIndex;
      BindMemberFields(GetMemberIndexFromAttributes(gvFields.Attributes));
    }

    protected void gvFields_RowDataBound(object sender, GridViewRowEventArgs e)
    {
      if (e.Row.RowType != DataControlRowType.DataRow)
        return;

      MemberField field = e.Row.DataItem as MemberField;
      if (field != null)
      {
        CheckBox checkAllowEdit = e.Row.FindControl("checkAllowEdit") as CheckBox;
        if (checkAllowEdit != null)
        {
          checkAllowEdit.Checked = field.AllowEdit;
        }
      }
    }

    /// <summary>
    /// These option changes alter columns or row contents, so each handler saves row edits first
    /// and then rebinds the grid.
    /// </summary>
    protected void listDeadlineType_SelectedIndexChanged(object sender, EventArgs e)
    {
      this.SaveMemberOptions();
      BindGrid(gvMembers, ApprovalProcessMembers);
    }

    protected void listGroupType_SelectedIndexChanged(object sender, EventArgs e)
    {
      this.SaveMemberOptions();
      BindGrid(gvMembers, ApprovalProcessMembers);
    }

    /// <summary>
    /// Suggests a system field name made of the process name plus a localized suffix, cut so the
    /// result fits MaxLength. With MaxLength 50 and a 7-character suffix, a 48-character name is
    /// cut to 43 characters. A name the user already entered is left alone.
    /// </summary>
    protected void cbEnableSystemField_CheckedChanged(object sender, EventArgs e)
    {
      this.panelSystemFieldName.Visible = cbEnableSystemField.Checked;
      if (this.cbEnableSystemField.Checked && this.textSystemFieldName.Text.Trim().Length == 0)
      {
        string suffix = (string)GetLocalResourceObject("SR_DefaultSystemFieldNameSuffix");
        if (this.textProcessName.Text.Trim().Length + suffix.Length > this.textSystemFieldName.MaxLength)
        {
          this.textSystemFieldName.Text = this.textProcessName.Text.Substring(0, this.textSystemFieldName.MaxLength - suffix.Length) + suffix;
        }
        else
        {
          this.textSystemFieldName.Text = this.textProcessName.Text + suffix;
        }
      }
    }

    /// <summary>
    /// The permission column depends on this checkbox, so gvMembers is rebound to show or hide it.
    /// </summary>
    protected void cbAllowFieldEditLimiter_CheckedChanged(object sender, EventArgs e)
    {
      this.panelFieldEditLimiterAllowed.Visible = cbAllowFieldEditLimiter.Checked;
      this.BindGrid(gvMembers, ApprovalProcessMembers);
    }

    protected void cbEnableDeadlines_CheckedChanged(object sender, EventArgs e)
    {
      this.SaveMemberOptions();
      BindGrid(gvMembers, ApprovalProcessMembers);
    }

    /// <summary>
    /// Only the drawn rows are updated here.
    /// </summary>
    protected void cbMembersHaveEqualDeadlines_CheckedChanged(object sender, EventArgs e)
    {
      this.SetMemberDeadlines();
    }

    protected void cbAllowCustomRejection_CheckedChanged(object sender, EventArgs e)
    {
      this.SaveMemberOptions();
      BindGrid(gvMembers, ApprovalProcessMembers);
    }

    protected void cbAllowMemberNameOverride_CheckedChanged(object sender, EventArgs e)
    {
      this.SaveMemberOptions();
      BindGrid(gvMembers, ApprovalProcessMembers);
    }

    /// <summary>
    /// A change of process interval re-checks multiplier visibility and redistributes equal
    /// deadlines.
    /// </summary>
    protected void listProcessDeadlineInterval_SelectedIndexChanged(object sender, EventArgs e)
    {
      this.VerifyApprovalIntervals();
      this.SetMemberDeadlines();
    }

    protected void wneProcessDeadlineMultiplier_ValueChanged(object sender, Infragistics.Web.UI.EditorControls.TextEditorValueChangedEventArgs e)
    {
      this.SetMemberDeadlines();
    }

    protected void listAgeInterval_SelectedIndexChanged(object sender, EventArgs e)
    {
      this.VerifyApprovalIntervals();
    }

    protected void listApprovalRequirement_SelectedIndexChanged(object sender, EventArgs e)
    {
      this.SaveMemberOptions();
      BindGrid(gvMembers, ApprovalProcessMembers);
    }

    protected void listRejectionRequirement_SelectedIndexChanged(object sender, EventArgs e)
    {
      this.SaveMemberOptions();
      BindGrid(gvMembers, ApprovalProcessMembers);
    }

    protected void listScheduleResetInterval_SelectedIndexChanged(object sender, EventArgs e)
    {
      this.VerifyApprovalIntervals();
    }

    /// <summary>
    /// Shows or hides each drawn row's multiplier from its interval list, without touching Member
    /// data. Index 0 is treated as the None item, so that item must stay first in the list.
    /// </summary>
    private void VerifyApprovalIntervals()
    {
      foreach (GridViewRow row in this.gvMembers.Rows)
      {
        WebNumericEditor wneDeadlineMultiplier = row.FindControl("wneAgeMultiplier") as WebNumericEditor;
        DropDownList listAgeInterval = row.FindControl("listAgeInterval") as DropDownList;
        if (wneDeadlineMultiplier != null && listAgeInterval != null)
        {
          if (listAgeInterval.SelectedIndex == 0) // "None"
          {
            wneDeadlineMultiplier.Visible = false;
          }
          else
          {
            wneDeadlineMultiplier.Visible = true;
          }
        }
      }
    }

    /// <summary>
    /// Row edits are saved before the rebind the new start position triggers.
    /// </summary>
    protected void cbStartPosition_CheckedChanged(object sender, EventArgs e)
    {
      this.SaveMemberOptions();

      CheckBox checkBox = sender as CheckBox;
      if (checkBox != null)
      {
        // The checkbox is expected to sit two levels below its GridViewRow. The new start is the
        // absolute one-based position of that row.
        GridViewRow gvRow = checkBox.Parent.Parent as GridViewRow;
        if (gvRow != null)
        {
          int rowIndex = gvRow.RowIndex + (this.gvMembers.PageIndex * this.gvMembers.PageSize);
          this.StartPosition = 1 + rowIndex;
          BindGrid(this.gvMembers, this.ApprovalProcessMembers);
        }
      }
    }

    #endregion

    #region Main Buttons

    /// <summary>
    /// Opens the user picker on its first page with a fresh selection: the Session copy is removed
    /// and every drawn checkbox is cleared.
    /// </summary>
    protected void ibAddUserMember_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
    {
      Session.Remove(Session_UserState);

      this.gvUsers.PageIndex = 0;
      BindGrid(this.gvUsers, UsersAvailable);
      foreach (GridViewRow row in this.gvUsers.Rows)
      {
        CheckBox checkAddUser = row.FindControl("checkAddUser") as CheckBox;
        checkAddUser.Checked = false;
      }
      // The apply and cancel handlers for this view return to view 0, the process form.
      mainView.ActiveViewIndex = 1;
    }

    protected void ibAddGroupMember_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
    {
      Session.Remove(Session_GroupState);

      this.gvGroups.PageIndex = 0;
      BindGrid(this.gvGroups, GroupsAvailable);
      foreach (GridViewRow row in this.gvGroups.Rows)
      {
        CheckBox checkAddGroup = row.FindControl("checkAddGroup") as CheckBox;
        checkAddGroup.Checked = false;
      }
      mainView.ActiveViewIndex = 2;
    }

    /// <summary>
    /// Creator members carry an empty MemberId, so all creator entries share one id, and
    /// SaveProcessAndMembers rejects two creators in a row.
    /// </summary>
    protected void ibAddCreatorMember_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
    {
      this.ApprovalProcessMembers.Add(new Member(Guid.Empty, ApprovalProcessMember.MemberType.Creator, this._editDocTypeId));
      BindGrid(this.gvMembers, this.ApprovalProcessMembers);
    }

    /// <summary>
    /// Adds each checked user, in UsersAvailable order, after the existing members as a new Member
    /// with no row Id, then rebinds and returns to the process form. A user already in the list can
    /// be added again; only repeats in adjacent positions are rejected on save.
    /// </summary>
    protected void ibAddUserApply_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
    {
      UpdateUserState();

      foreach (Member member in this.UsersAvailable)
      {
        if (UserState.ContainsKey(member.MemberId) && UserState[member.MemberId])
        {
          this.ApprovalProcessMembers.Add(new Member(member.MemberId, ApprovalProcessMember.MemberType.User, this._editDocTypeId));
        }
      }

      this.SaveMemberOptions();
      BindGrid(this.gvMembers, this.ApprovalProcessMembers);
      mainView.ActiveViewIndex = 0;
    }

    protected void ibAddUserCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
    {
      mainView.ActiveViewIndex = 0;
    }

    /// <summary>
    /// Adds checked groups the same way ibAddUserApply_Click adds users.
    /// </summary>
    protected void ibAddGroupApply_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
    {
      UpdateGroupState();

      foreach (Member member in this.GroupsAvailable)
      {
        if (GroupState.ContainsKey(member.MemberId) && GroupState[member.MemberId])
        {
          this.ApprovalProcessMembers.Add(new Member(member.MemberId, ApprovalProcessMember.MemberType.Group, _editDocTypeId));
        }
      }

      this.SaveMemberOptions();
      this.BindGrid(this.gvMembers, this.ApprovalProcessMembers);
      mainView.ActiveViewIndex = 0;
    }

    protected void ibAddGroupCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
    {
      mainView.ActiveViewIndex = 0;
    }

    /// <summary>
    /// Copies the field checkboxes of the current page into that member's MemberFields and stores
    /// the list back in ViewState. Fields on other pages keep the values they already had.
    /// </summary>
    protected void ibApplyFields_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
    {
      int index = GetMemberIndexFromAttributes(this.gvFields.Attributes);
      Member member = this.ApprovalProcessMembers[index];
      foreach (GridViewRow row in this.gvFields.Rows)
      {
        Guid docTypeFieldId = new Guid(this.gvFields.DataKeys[row.RowIndex].Value.ToString());
        foreach (MemberField field in member.MemberFields)
        {
          if (field.DocTypeFieldId == docTypeFieldId)
          {
            CheckBox checkAllowEdit = row.FindControl("checkAllowEdit") as CheckBox;
            if (checkAllowEdit != null)
            {
              field.AllowEdit = checkAllowEdit.Checked;
            }
          }
        }
      }

      this.ViewState[VS_ApprovalProcessMembers] = this.ApprovalProcessMembers;

      mainView.ActiveViewIndex = 0;
    }

    protected void ibCancelFields_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
    {
      mainView.ActiveViewIndex = 0;
    }

    /// <summary>
    /// Saves under the signature-configuration mutation lock and one database transaction. An
    /// existing process is locked and reloaded, so form values land on the latest stored state; a
    /// missing row becomes a CONFIGURATION_CONFLICT error. The signature snapshot and acting user
    /// are taken before any change. If SaveProcessAndMembers returns false, the scope is left
    /// without Complete.
    /// </summary>
    protected void ibApply_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
    {
      try
      {
        // The lock is taken first and released last, since nested using blocks dispose the
        // transaction scope before the lock.
        using (ApprovalProcessSignatureConfiguration.AcquireMutationLock())
        using (DatabaseTransactionScope dbts = new DatabaseTransactionScope())
        {
          if (!this.isNew)
          {
            if (!ApprovalProcessSignatureConfiguration.LockProcess(
              this.editProcess.Id.Value))
              throw new ApprovalSignatureConfigurationException(
                "CONFIGURATION_CONFLICT",
                "This approval process is no longer available. Reload the page.");
            ApprovalProcess latest = new ApprovalProcess();
            if (!latest.LoadByPrimaryKey(this.editProcess.Id.Value))
              throw new ApprovalSignatureConfigurationException(
                "CONFIGURATION_CONFLICT",
                "This approval process is no longer available. Reload the page.");
            // The reloaded row replaces the object built in OnLoad, so the values copied from the
            // form overwrite the latest stored state.
            this.editProcess = latest;
          }
          else
          {
            // A new process keeps any id it already has, or gets a new one, so its members can
            // refer to it before it is saved.
            if (!this.editProcess.Id.HasValue)
              this.editProcess.Id = Guid.NewGuid();
            this.editProcess.DocTypeId = this._editDocTypeId;
          }

          this.signatureActor = myUtil.GetCurrentUser(this);
          // The snapshot is taken before any form value is copied in, so it describes the
          // configuration as stored.
          this.signatureBefore = ApprovalProcessSignatureConfiguration.Capture(
            this.editProcess, this.isNew
              ? Enumerable.Empty<ApprovalProcessMember>()
              : this.editProcess.ApprovalProcessMemberCollectionByApprovalProcessId);

          if (!SaveProcessAndMembers()) return;
          // Complete is reached only after every save step has succeeded.
          dbts.Complete();
        }

        // The redirect comes after both using blocks have been disposed. Passing false and then
        // calling CompleteRequest ends the request without the thread abort the one-argument
        // overload raises.
        Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeApprovalProcesses.aspx", false);
        Context.ApplicationInstance.CompleteRequest();
      }
      catch (ApprovalSignatureConfigurationException ex)
      {
        // Only signature configuration errors are caught here. The message is encoded, and a
        // conflict also gets a link that reloads this process with newui=false, which throws away
        // the unsaved draft.
        labelError.Text = HttpUtility.HtmlEncode(ex.Message);
        if (ex.Code == "CONFIGURATION_CONFLICT")
          labelError.Text += "<br /><a href=\"" + HttpUtility.HtmlAttributeEncode(
            Request.Path + "?id=" + this.editProcess.Id + "&newui=false")
            + "\">Reload latest settings</a> (this discards the unsaved draft).";
        panelError.Visible = true;
      }
    }

    /// <summary>
    /// Save Process and related Members
    /// </summary>
    private bool SaveProcessAndMembers()
    {
      // ensure Title is a valid value
      Regex reKeyWords = new Regex("^[\\w_\\-\\.\\ ]+$");
      // Names must be one or more word characters, hyphens, periods or spaces. For example,
      // "Invoice review-2" passes and "A/B" fails. The system field name is checked only when it
      // is enabled.
      if (!reKeyWords.Match(this.textProcessName.Text).Success)
      {
        labelError.Text = GetLocalResourceObject("SR_ProvideValidName").ToString() + "<br />" + GetLocalResourceObject("SR_NameConsistsOf").ToString();
        panelError.Visible = true;
        return false;
      }
      if (this.cbEnableSystemField.Checked && !reKeyWords.Match(this.textSystemFieldName.Text).Success)
      {
        labelError.Text = GetLocalResourceObject("SR_ProvideValidSystemFieldName").ToString() + "<br />" + GetLocalResourceObject("SR_NameConsistsOf").ToString();
        panelError.Visible = true;
        return false;
      }

      // Check for members
      if (ApprovalProcessMembers.Count == 0)
      {
        // A process cannot be saved without at least one member.
        labelError.Text = GetLocalResourceObject("SR_SelectUserOrGroup").ToString();
        panelError.Visible = true;
        return false;
      }

      // Check for consecutively members
      List<string> consecutiveNames = new List<string>();
      // A fresh random id is the starting comparison value, so the first member cannot match. Each
      // member whose MemberId equals the previous one adds its name once: A, A, B, B reports A and
      // B.
      Guid lastID = Guid.NewGuid();
      foreach (Member m in ApprovalProcessMembers)
      {
        if (m.MemberId == lastID && !consecutiveNames.Contains(m.Name))
        {
          consecutiveNames.Add(m.Name);
        }
        lastID = m.MemberId;
      }
      if (consecutiveNames.Count > 0)  // consecutive member(s)
      {
        string errorMessage = GetLocalResourceObject("SR_MemberExistConsecutive").ToString() + "<br />";
        string errorMessageConsecutives = GetLocalResourceObject("SR_MemberSingleConsecutively").ToString() + "<br />";
        // Singular or plural wording depends on how many names were found.
        if (consecutiveNames.Count > 1)
        {
          errorMessageConsecutives = GetLocalResourceObject("SR_MemberMultipleConsecutively").ToString() + "<br />";
        }
        int count = 0;
        string consecutiveNamesText = "";
        foreach (string n in consecutiveNames)
        {
          if (count > 0)
          {
            consecutiveNamesText += ", ";
          }
          consecutiveNamesText += n;
          count++;
        }
        labelError.Text = errorMessage + errorMessageConsecutives + consecutiveNamesText;
        panelError.Visible = true;
        return false;
      }

      // can't delete a member if there is work for that member
      if (!isNew)
      {
        // For an existing process, every stored member with steps (a count above zero from
        // GetCountByApprovalProcessMember) must still be in the working list. Contains uses
        // Member.Equals, which compares row ids only.
        List<string> memberHaswork = new List<string>();
        foreach (ApprovalProcessMember apMemberInDB in this.editProcess.ApprovalProcessMemberCollectionByApprovalProcessId)
        {
          Member dbMemberInfo = new Member(apMemberInDB.MemberId, apMemberInDB.TypeEnum, this._editDocTypeId);
          dbMemberInfo.Id = apMemberInDB.Id.Value;
          if (ApprovalProcessStepCollection.GetCountByApprovalProcessMember(dbMemberInfo.Id, false) > 0)
          {
            if (!ApprovalProcessMembers.Contains(dbMemberInfo))
            {
              memberHaswork.Add(dbMemberInfo.Name);
            }
          }
        }
        if (memberHaswork.Count > 0)
        {
          string errorMessage = GetLocalResourceObject("SR_MemberWithWork").ToString() + "<br />";
          if (memberHaswork.Count > 1)
          {
            errorMessage = GetLocalResourceObject("SR_MembersWithWork").ToString() + "<br />";
          }
          string names = "";
          int count = 0;
          foreach (string n in memberHaswork)
          {
            if (count > 0)
            {
              names += ", ";
            }
            names += n;
            count++;
          }
          labelError.Text = errorMessage + names;
          panelError.Visible = true;
          return false;
        }
      }


      // Populate Process BO
      this.editProcess.DocTypeId = this._editDocTypeId;
      // From here the controls are copied onto editProcess, which ibApply_Click has already
      // replaced with the freshly loaded row.
      this.editProcess.Name = this.textProcessName.Text;
      this.editProcess.Enabled = this.cbEnableProcess.Checked;
      this.editProcess.StartPosition = this.StartPosition;
      this.editProcess.Priority = int.Parse(this.listProcessPriority.SelectedValue);
      this.editProcess.ApprovalRequirement = this.listApprovalRequirement.SelectedValue;
      this.editProcess.RejectionRequirement = this.listRejectionRequirement.SelectedValue;
      this.editProcess.AllowFirstRejection = this.cbAllowFirstRejection.Checked;
      this.editProcess.AllowCustomRejectToPositions = this.cbAllowCustomRejection.Checked;
      this.editProcess.RequireNote = this.cbRequireNote.Checked;
      this.editProcess.CombinePreviousAndCurrentNote = this.cbCombinePreviousAndCurrentNote.Checked;
      this.editProcess.AllowMemberNameOverride = this.cbAllowMemberNameOverride.Checked;
      this.editProcess.EnableDeadlines = this.cbEnableDeadlines.Checked;
      this.editProcess.EnableArrivalMessaging = this.cbEnableArrivalMessage.Checked;
      this.editProcess.EnableAutoStart = this.cbEnableAutoStart.Checked;
      this.editProcess.RemoveOnOtherAssignment = this.cbRemoveOnOtherAssignment.Checked;
      this.editProcess.AllowCustomRejectToPositions = this.cbAllowCustomRejection.Checked;
      this.editProcess.DeadlineType = this.listDeadlineType.SelectedValue;
      this.editProcess.DeadlineMultiplier = this.wneProcessDeadlineMultiplier.ValueInt;
      this.editProcess.DeadlineInterval = this.listProcessDeadlineInterval.SelectedValue;
      this.editProcess.MembersHaveEqualDeadlines = this.cbMembersHaveEqualDeadlines.Checked;
      this.editProcess.ScheduleResetMultiplier = this.wneScheduleResetMultiplier.ValueInt;
      this.editProcess.ScheduleResetInterval = this.listScheduleResetInterval.SelectedValue;
      this.editProcess.DeadlineMessageType = this.listDeadlineMessageType.SelectedValue;
      this.editProcess.DeadlineMessageMessageType = this.listMessagingMessageType.SelectedValue;
      this.editProcess.AllowFieldEditLimiter = this.cbAllowFieldEditLimiter.Checked;
      this.editProcess.LimitAllFieldEditing = this.cbLimitAllFieldEditing.Checked;
      this.editProcess.UseCustomMessageTemplates = this.cbUseCustomMessageTemplates.Checked;
      // With custom templates off, the stored template ids are left as they were.
      if (cbUseCustomMessageTemplates.Checked)
      {
        editProcess.CustomArrivalMessageTemplateId = new Guid(this.listCustomArrivalMessageTemplate.SelectedValue);
        editProcess.CustomDeadlineMessageTemplateId = new Guid(this.listCustomDeadlineMessageTemplate.SelectedValue);
      }
      // Positions are assigned below, one-based and in list order.
      int memberPosition = 1;

      // Set the ApprovalProcessMembers member values
      SaveMemberOptions();

      // Check for member changes in members
      bool memberChanges = false;
      // A changed member count marks a member change up front. New rows and moved positions mark
      // it inside the loop.
      if (!isNew && ApprovalProcessMembers.Count != this.editProcess.ApprovalProcessMemberCollectionByApprovalProcessId.Count)
      {
        memberChanges = true;
      }

      // Loop thru the approvalProcessMembersCollection
      ApprovalProcessMemberCollection newApprovalProcessMembersCollection = new ApprovalProcessMemberCollection();
      List<Member> ccApprovalProcessMembersInOrder = new List<Member>();
      foreach (Member apMemberAvailable in ApprovalProcessMembers)
      {
        ApprovalProcessMember newMember = new ApprovalProcessMember();
        // Members loaded from the database carry their row id and update that row. New Members
        // have an empty Id, so the load finds nothing and they become new rows of this process.
        if (!newMember.LoadByPrimaryKey(apMemberAvailable.Id))
        {
          newMember.AddNew();
          newMember.Id = Guid.NewGuid();
          newMember.ApprovalProcessId = this.editProcess.Id.Value;
          memberChanges = true;
        }

        newMember.TypeEnum = apMemberAvailable.TypeEnum;

        if (apMemberAvailable.TypeEnum == ApprovalProcessMember.MemberType.User)
        {
          newMember.UserId = apMemberAvailable.MemberId;
        }
        else if (apMemberAvailable.TypeEnum == ApprovalProcessMember.MemberType.Group)
        {
          newMember.GroupId = apMemberAvailable.MemberId;
        }

        newMember.MemberName = apMemberAvailable.Name;

        // Override text is written only when the process allows overrides; otherwise the stored
        // override stays as it was.
        if (this.editProcess.AllowMemberNameOverride.Value)
        {
          newMember.MemberNameOverride = apMemberAvailable.NameOverride;
        }

        if (apMemberAvailable.TypeEnum == ApprovalProcessMember.MemberType.User)
        {
          newMember.GroupMemberRoutingType = "";
        }
        else if (apMemberAvailable.TypeEnum == ApprovalProcessMember.MemberType.Group)
        {
          newMember.GroupMemberRoutingTypeEnum = apMemberAvailable.GroupMemberRoutingTypeEnum;
        }

        if (!isNew)
        {
          // The stored position is compared before it is overwritten.
          if (newMember.Position != memberPosition)
          {
            memberChanges = true;
          }
        }

        newMember.Position = memberPosition++;

        // Vote counts and reject-to positions are kept only while the matching process option uses
        // them, and are set to null otherwise.
        if (editProcess.ApprovalRequirement == ApprovalProcess.ApprovalRequirementType.Number.ToString() && apMemberAvailable.Requirement.HasValue)
        {
          newMember.ApprovalRequirementNumber = apMemberAvailable.Requirement.Value;
        }
        else
        {
          newMember.ApprovalRequirementNumber = null;
        }

        if (editProcess.RejectionRequirement == ApprovalProcess.RejectionRequirementType.Number.ToString() && apMemberAvailable.RejRequirement.HasValue)
        {
          newMember.RejectionRequirementNumber = apMemberAvailable.RejRequirement.Value;
        }
        else
        {
          newMember.RejectionRequirementNumber = null;
        }
        if (this.editProcess.AllowCustomRejectToPositions.Value && apMemberAvailable.RejectTo.HasValue)
        {
          newMember.RejectToPosition = apMemberAvailable.RejectTo.Value;
        }
        else
        {
          newMember.RejectToPosition = null;
        }

        // Member deadline values are written as they are, including the interval name None.
        newMember.DeadlineMultiplier = apMemberAvailable.DeadlineMultiplier;
        newMember.DeadlineInterval = apMemberAvailable.DeadlineInterval.ToString();

        // Entities are attached in list order, so the save loop further down can pair each one
        // with ApprovalProcessMembers by index.
        newApprovalProcessMembersCollection.AttachEntity(newMember);

        ccApprovalProcessMembersInOrder.Add(apMemberAvailable);
      }

      // Verify if there are member changes
      // Check if the Approval Process was ever sent a report
      if (!isNew && memberChanges)
      {
        // If members changed and report templates use this process, saving stops and lists the
        // template names. Only the back button is then offered, since the main buttons are hidden.
        Guid approvalProcessId = editProcess.Id.Value;
        Dictionary<Guid, string> templateNames = ApprovalProcessCollection.GetReportTemplatesByApprovalProcess(approvalProcessId);
        if (templateNames.Count > 0)
        {
          labelError.Text = GetLocalResourceObject("SR_ReportTemplatesUsingProcess").ToString() + "<br />";
          foreach (var templateName in templateNames)
          {
            this.labelError.Text += templateName.Value + "<br />";
          }
          panelError.Visible = true;
          this.panelMainButtons.Visible = false;
          this.panelBackButton.Visible = true;
          return false;
        }
      }

      // Signature checks run after all validations and before any write. They receive the
      // snapshot, the token from the first display (or the snapshot's own token for a new
      // process), the authorization checkbox and whether the process is being disabled.
      List<ApprovalProcessMember> apMembers = newApprovalProcessMembersCollection.Cast<ApprovalProcessMember>().ToList();
      ApprovalProcessSignatureConfiguration.ValidateAndAuthorizeChange(
        this.signatureActor, this.signatureBefore, editProcess, apMembers,
        this.isNew ? this.signatureBefore.Token : this.ViewState[VS_SignatureConfigurationToken] as string,
        this.cbAuthorizeSignatureConfiguration.Checked, !cbEnableProcess.Checked);

      // Save the Process
      this.editProcess.Save();


      // Save SystemField
      SystemField sf = new SystemField();
      // When enabled, the system field is created or updated with the ApprovalProcessStatus type.
      // When disabled, an existing one is deleted.
      if (this.cbEnableSystemField.Checked)
      {
        if (isNew || !sf.LoadByApprovalProcess(this.editProcess.Id.Value))
        {
          sf.AddNew();
        }
        sf.ApprovalProcessId = this.editProcess.Id.Value;
        sf.Name = this.textSystemFieldName.Text.Trim();
        sf.FieldTypeEnum = Dravobex.ContentCentral.BusinessObjects.SystemField.TypeOfField.ApprovalProcessStatus;
        sf.Save();
      }
      else
      {
        if (sf.LoadByApprovalProcess(this.editProcess.Id.Value))
        {
          sf.MarkAsDeleted();
          sf.Save();
        }
      }

      #region Workflow Rule Stuff

      // Add or remove the WorkflowRecord(s) for AutoStart
      if (cbEnableAutoStart.Checked)
      {
        // Auto-start workflow records follow the checkbox on every save, whether it changed or
        // not.
        this.editProcess.CreateWorkflowRecordsForAutoStart();
      }
      else
      {
        this.editProcess.RemoveWorkflowRecordsForAutoStart();
      } 

      #region Deadlines
      // The base address is the configured override when one is set; otherwise it is the request's
      // scheme and host plus the application path, where a root path of "/" is skipped. A trailing
      // slash is added before the queue page path, and the braced token is appended as literal
      // text.
      string serverURL = "";
      XmlKeyedSection.NotificationSettings ns = new XmlKeyedSection.NotificationSettings();
      if (ns.OverrideServerURL && !String.IsNullOrEmpty(ns.ServerURL))
      {
        // An invalid configured address makes the Uri constructor throw here.
        serverURL = new Uri(ns.ServerURL).AbsoluteUri;
      }
      else
      {
        serverURL = Request.Url.GetComponents(UriComponents.SchemeAndServer, UriFormat.Unescaped)
          + (Request.ApplicationPath.Length > 1 ? Request.ApplicationPath : ""); //The Length must be more than one, because the application path will always have a "/" prepended.
      }
      if (!serverURL.EndsWith("/"))
      {
        serverURL += "/";
      }
      serverURL += "Folders/Folders.aspx?ccf=approvalqueue&id={!DocId;}";


      MessageTemplate.MessageType messageType = MessageTemplate.MessageType.Email;
      try
      {
        // A messaging type that does not parse keeps Email.
        messageType = (MessageTemplate.MessageType)Enum.Parse(typeof(MessageTemplate.MessageType), this.listMessagingMessageType.SelectedValue);
      }
      catch
      { }
      // MemberOnly messaging does not use the process-level deadline records, so it takes the
      // remove branch here as None does.
      if (this.cbEnableDeadlines.Checked && this.MessageType != ApprovalProcess.DeadlineMessageTypeEnum.MemberOnly && this.MessageType != ApprovalProcess.DeadlineMessageTypeEnum.None)
      {
        // Process deadline records exist only for the Process and ProcessAndMembers types. Every
        // other combination removes them.
        if (this.DeadlineType == ApprovalProcess.DeadlineTypeEnum.Process || this.DeadlineType == ApprovalProcess.DeadlineTypeEnum.ProcessAndMembers)
        {
          this.editProcess.HandleMessageTemplateAndWorkflowRecordsForDeadlines(this.wneProcessDeadlineMultiplier.ValueInt, this.DeadlineInterval, this.wneScheduleResetMultiplier.ValueInt, this.ScheduleResetInterval, messageType, serverURL, this.SendMessageToAPAdmins, this.SendMessageToDocTypeAdmins, this.SendMessageToSystemAdmins, this.SendMessageToAllAdmins, this.cbUseCustomMessageTemplates.Checked);
        }
        else
        {
          this.editProcess.RemoveMessageTemplateAndWorkflowRecordsForDeadlines();
        }
      }
      else
      {
        this.editProcess.RemoveMessageTemplateAndWorkflowRecordsForDeadlines();
      }
      #endregion

      // For an existing process, stored members missing from the working list lose their steps and
      // are marked deleted. The collection save that follows applies those deletions.
      if (!isNew)
      {
        // Delete members and their approval process steps that no longer exist.
        foreach (ApprovalProcessMember apMember in this.editProcess.ApprovalProcessMemberCollectionByApprovalProcessId)
        {
          Member memberInfo = new Member(apMember.MemberId, apMember.TypeEnum, this._editDocTypeId);
          memberInfo.Id = apMember.Id.Value;
          if (!ApprovalProcessMembers.Contains(memberInfo))
          {
            // Delete the steps
            apMember.ApprovalProcessStepCollectionByApprovalProcessMemberId.MarkAllAsDeleted();
            // Steps are saved as deleted before their member row is removed.
            apMember.ApprovalProcessStepCollectionByApprovalProcessMemberId.Save();

            // Delete the Member
            apMember.MarkAsDeleted();
          }
        } // member of process

        // Save Members then Member Field Permissions
        this.editProcess.ApprovalProcessMemberCollectionByApprovalProcessId.Save();
      }

      // memberIndex walks ApprovalProcessMembers and the ordered copy in step with the attached
      // entities.
      int memberIndex = -1;
      foreach (ApprovalProcessMember apMember in newApprovalProcessMembersCollection)
      {
        // Each entity is detached and saved on its own before its messaging and permission records
        // are handled.
        newApprovalProcessMembersCollection.DetachEntity(apMember);
        apMember.Save();

        memberIndex++;
        Member member = ApprovalProcessMembers[memberIndex];

        // Member deadline records need deadlines on, a message type other than None, a deadline
        // type that includes members, and a member interval other than None. Failing any one of
        // these removes them.
        if (cbEnableDeadlines.Checked && this.MessageType != ApprovalProcess.DeadlineMessageTypeEnum.None)
        {
          //messaging on DOCUMENT Deadlines ONLY for ALL positions
          if (this.DeadlineType == ApprovalProcess.DeadlineTypeEnum.Members || this.DeadlineType == ApprovalProcess.DeadlineTypeEnum.ProcessAndMembers)
          {
            if (member.DeadlineInterval != WorkflowRule.AgeIntervalType.None)
            {
              apMember.HandleMessageTemplateAndWorkflowRecordsForDeadlines(member.DeadlineMultiplier, member.DeadlineInterval, this.wneScheduleResetMultiplier.ValueInt, this.ScheduleResetInterval, messageType, serverURL, this.SendMessageToAPAdmins, this.SendMessageToDocTypeAdmins, this.SendMessageToSystemAdmins, this.SendMessageToAllAdmins, this.cbUseCustomMessageTemplates.Checked);
            }
            else
            {
              apMember.RemoveMessageTemplateAndWorkflowRecordsForDeadlines();
            }
          }
          else
          {
            apMember.RemoveMessageTemplateAndWorkflowRecordsForDeadlines();
          }
        }
        else
        {
          apMember.RemoveMessageTemplateAndWorkflowRecordsForDeadlines();
        }

        // Arrival records are created or removed for each member on every save, following the
        // checkbox.
        if (cbEnableArrivalMessage.Checked)
        {
          apMember.HandleMessageTemplateAndWorkflowRecordsForArrivals(messageType, serverURL, this.cbUseCustomMessageTemplates.Checked);
        }
        else
        {
          apMember.RemoveMessageTemplateAndWorkflowRecordsForArrivals();
        }

        // Save the member field permissions
        List<Guid> existingMemberFields = new List<Guid>();
        // Stored permissions are matched by row id and field. Matched ones take the new AllowEdit
        // value and unmatched ones are deleted. Fields with no stored match, including every field
        // of a new member whose MemberField ids are empty, are then added.
        foreach (ApprovalProcessMemberFieldPermission appmfp in apMember.ApprovalProcessMemberFieldPermissionCollectionByApprovalProcessMemberId)
        {
          bool memberStillAllowed = false;
          foreach (MemberField mfp in ccApprovalProcessMembersInOrder[memberIndex].MemberFields)
          {
            if (appmfp.Id.Value == mfp.Id)
            {
              if (appmfp.DocTypeFieldId == mfp.DocTypeFieldId)
              {
                appmfp.AllowEdit = mfp.AllowEdit;
                existingMemberFields.Add(mfp.DocTypeFieldId);
                memberStillAllowed = true;
                break;
              }
            }
          }
          if (!memberStillAllowed)
          {
            appmfp.MarkAsDeleted();
          }
        }
        // Add any new memberfieldpermissions...
        foreach (MemberField mfp in ccApprovalProcessMembersInOrder[memberIndex].MemberFields)
        {
          if (!existingMemberFields.Contains(mfp.DocTypeFieldId))
          {
            ApprovalProcessMemberFieldPermission newMFP = apMember.ApprovalProcessMemberFieldPermissionCollectionByApprovalProcessMemberId.AddNew();
            newMFP.DocTypeFieldId = mfp.DocTypeFieldId;
            newMFP.AllowEdit = mfp.AllowEdit;
          }
        }
        // One save writes the updates, deletions and new permissions together.
        apMember.ApprovalProcessMemberFieldPermissionCollectionByApprovalProcessMemberId.Save();
      } // Loop to update the ApprovalProcessMember

      #endregion
      // The audit entry records the before snapshot, the saved process, its member entities and
      // the acting user.
      ApprovalProcessSignatureConfiguration.AppendAudit(this.signatureBefore, editProcess, apMembers, this.signatureActor);
      return true;
    }

    protected void ibCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
    {
      // Leaves without saving; the working list in ViewState and Session is dropped with the page.
      Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeApprovalProcesses.aspx");
    }

    protected void ibBack_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
    {
      Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeApprovalProcesses.aspx");
    }

    #endregion

    #region MessageTypes

    /// <summary>
    /// Parsed from the deadline type list. An empty or unknown value makes Enum.Parse throw, and
    /// the property falls back to Process.
    /// </summary>
    protected ApprovalProcess.DeadlineTypeEnum DeadlineType
    {
      get
      {
        ApprovalProcess.DeadlineTypeEnum dType = ApprovalProcess.DeadlineTypeEnum.Process;
        try
        {
          dType = (ApprovalProcess.DeadlineTypeEnum)Enum.Parse(typeof(ApprovalProcess.DeadlineTypeEnum), this.listDeadlineType.SelectedValue);
        }
        catch
        {
          return dType;
        }

        return dType;
      }
    }

    /// <summary>
    /// Falls back to None, which sends every deadline branch in SaveProcessAndMembers to the remove
    /// path.
    /// </summary>
    protected ApprovalProcess.DeadlineMessageTypeEnum MessageType
    {
      get
      {
        ApprovalProcess.DeadlineMessageTypeEnum messageType = ApprovalProcess.DeadlineMessageTypeEnum.None;
        try
        {
          messageType = (ApprovalProcess.DeadlineMessageTypeEnum)Enum.Parse(typeof(ApprovalProcess.DeadlineMessageTypeEnum), this.listDeadlineMessageType.SelectedValue);
        }
        catch
        {
          return messageType;
        }
        return messageType;
      }
    }

    /// <summary>
    /// Both interval properties fall back to Day when the list value does not parse.
    /// </summary>
    protected WorkflowRule.AgeIntervalType DeadlineInterval
    {
      get
      {
        WorkflowRule.AgeIntervalType deadlineInterval = WorkflowRule.AgeIntervalType.Day;
        try
        {
          deadlineInterval = (WorkflowRule.AgeIntervalType)Enum.Parse(typeof(WorkflowRule.AgeIntervalType), listProcessDeadlineInterval.SelectedValue);
        }
        catch
        {
          return deadlineInterval;
        }
        return deadlineInterval;
      }
    }

    protected WorkflowRule.AgeIntervalType ScheduleResetInterval
    {
      get
      {
        WorkflowRule.AgeIntervalType resetInterval = WorkflowRule.AgeIntervalType.Day;
        try
        {
          resetInterval = (WorkflowRule.AgeIntervalType)Enum.Parse(typeof(WorkflowRule.AgeIntervalType), listScheduleResetInterval.SelectedValue);
        }
        catch
        {
          return resetInterval;
        }
        return resetInterval;
      }
    }

    /// <summary>
    /// At most one of the four SendMessageTo properties is true, since each compares the same
    /// selected value with a different name.
    /// </summary>
    protected bool SendMessageToAPAdmins
    {
      get
      {
        if (listDeadlineMessageType.SelectedValue == ApprovalProcess.DeadlineMessageTypeEnum.MemberAndAPAdmins.ToString())
        {
          return true;
        }
        return false;
      }
    }

    protected bool SendMessageToDocTypeAdmins
    {
      get
      {
        if (listDeadlineMessageType.SelectedValue == ApprovalProcess.DeadlineMessageTypeEnum.MemberAndDocTypeAdmins.ToString())
        {
          return true;
        }
        return false;
      }
    }

    protected bool SendMessageToSystemAdmins
    {
      get
      {
        if (listDeadlineMessageType.SelectedValue == ApprovalProcess.DeadlineMessageTypeEnum.MemberAndSystemAdmins.ToString())
        {
          return true;
        }
        return false;
      }
    }

    protected bool SendMessageToAllAdmins
    {
      get
      {
        if (listDeadlineMessageType.SelectedValue == ApprovalProcess.DeadlineMessageTypeEnum.MemberAndAllAdmins.ToString())
        {
          return true;
        }
        return false;
      }
    }

    #endregion

    /// <summary>
    /// Empty for this page, so the calls in OnInit and OnLoad before redirecting clear nothing
    /// here.
    /// </summary>
    public override void RemoveSessionParms()
    {
    }

    #region Member Class

    /// <summary>
    /// Serializable because lists of Member are kept in ViewState. Equality, which List.Contains
    /// uses through IEquatable, compares only the row Id, so all unsaved members with an empty Id
    /// count as equal.
    /// </summary>
    [Serializable()]
    private class Member : IEquatable<Member>
    {
      /// <summary>
      /// _Id is the stored ApprovalProcessMember row id and stays empty for members added in this
      /// editor. _MemberId is the user or group id and is empty for creators.
      /// </summary>
      Guid _Id = Guid.Empty;
      Guid _MemberId = Guid.Empty;
      ApprovalProcessMember.MemberType _TypeEnum;
      string _Name = "";
      string _NameOverride = "";
      string _Description = "";
      /// <summary>
      /// Members added in the editor start with multiplier 1 and interval Day.
      /// </summary>
      WorkflowRule.AgeIntervalType _DeadlineInterval = WorkflowRule.AgeIntervalType.Day;
      int _DeadlineMultiplier = 1;
      ApprovalProcessMember.GroupRoutingType _GroupMemberRoutingTypeEnum;
      int? _RejectTo = null;
      int? _Requirement = null;
      int? _RejRequirement = null;
      List<MemberField> _MemberFields = new List<MemberField>();

      public Member()
      {
      }

      /// <summary>
      /// Every construction loads the doc type's non-line-item fields into MemberFields with
      /// AllowEdit true, so each new Member starts with edit rights on all those fields.
      /// </summary>
      public Member(Guid memberId, ApprovalProcessMember.MemberType type, Guid docTypeId)
      {
        MemberId = memberId;
        TypeEnum = type;
        DocTypeFieldCollection fields = new DocTypeFieldCollection();
        if (fields.LoadByDocTypeIdAndFieldType(docTypeId, DocTypeFieldType.All, DocTypeFieldLineItemType.NonLineItem))
        {
          foreach (DocTypeField field in fields)
          {
            this._MemberFields.Add(new MemberField(field.Id.Value, field.Name));
          }
        }
      }

      public Guid Id { get { return _Id; } set { _Id = value; } }
      public Guid MemberId { get { return _MemberId; } set { _MemberId = value; } }
      public ApprovalProcessMember.MemberType TypeEnum { get { return _TypeEnum; } set { _TypeEnum = value; } }
      /// <summary>
      /// Looked up on first read and cached: a user gives its DomainUserName, a group its Name, and
      /// a creator a localized label. An empty result is looked up again on the next read.
      /// </summary>
      public string Name
      {
        get
        {
          if (String.IsNullOrEmpty(_Name))
          {
            switch (TypeEnum)
            {
              case ApprovalProcessMember.MemberType.User:
                {
                  User ccu = new User();
                  ccu.LoadByPrimaryKey(MemberId);
                  _Name = ccu.DomainUserName;
                  break;
                }
              case ApprovalProcessMember.MemberType.Group:
                {
                  Group ccg = new Group();
                  ccg.LoadByPrimaryKey(MemberId);
                  _Name = ccg.Name;
                  break;
                }
              case ApprovalProcessMember.MemberType.Creator:
                {
                  _Name = Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_Creator;
                  break;
                }
            }
          }

          return _Name;
        }
      }
      public string NameOverride { get { return _NameOverride; } set { _NameOverride = value; } }
      /// <summary>
      /// Cached like Name: a user's first and last name trimmed, a group's description, or a
      /// localized creator text.
      /// </summary>
      public string Description
      {
        get
        {
          if (String.IsNullOrEmpty(_Description))
          {
            switch (TypeEnum)
            {
              case ApprovalProcessMember.MemberType.User:
                {
                  User ccu = new User();
                  ccu.LoadByPrimaryKey(MemberId);
                  _Description = (ccu.FirstName + " " + ccu.LastName).Trim();
                  break;
                }
              case ApprovalProcessMember.MemberType.Group:
                {
                  Group ccg = new Group();
                  ccg.LoadByPrimaryKey(MemberId);
                  _Description = ccg.Description;
                  break;
                }
              case ApprovalProcessMember.MemberType.Creator:
                {
                  _Description = Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_AdminDocTypeApprovalProcessDetails_Member_CreatorOfDocOnAP;
                  break;
                }
            }
          }

          return _Description;
        }
      }
      public WorkflowRule.AgeIntervalType DeadlineInterval { get { return _DeadlineInterval; } set { _DeadlineInterval = value; } }
      public int DeadlineMultiplier { get { return _DeadlineMultiplier; } set { _DeadlineMultiplier = value; } }
      public ApprovalProcessMember.GroupRoutingType GroupMemberRoutingTypeEnum { get { return _GroupMemberRoutingTypeEnum; } set { _GroupMemberRoutingTypeEnum = value; } }
      public int? RejectTo { get { return _RejectTo; } set { _RejectTo = value; } }
      public int? Requirement { get { return _Requirement; } set { _Requirement = value; } }
      public int? RejRequirement { get { return _RejRequirement; } set { _RejRequirement = value; } }

      /// <summary>
      /// Loads a fresh entity by Id on every read.
      /// </summary>
      public ApprovalProcessMember UpToApprovalProcessMemberById
      {
        get
        {
          ApprovalProcessMember ccApprovalProcessMember = new ApprovalProcessMember();
          ccApprovalProcessMember.LoadByPrimaryKey(this.Id);

          return ccApprovalProcessMember;
        }
      }
      /// <summary>
      /// Null for anything that is not a group. gvMembers_RowDataBound checks for that before
      /// reading the membership count.
      /// </summary>
      public Group UpToGroupByMemberId
      {
        get
        {
          if (this.TypeEnum == ApprovalProcessMember.MemberType.Group)
          {
            Group cg = new Group();
            cg.LoadByPrimaryKey(this.MemberId);
            return cg;
          }
          return null;
        }
      }

      public List<MemberField> MemberFields { get { return _MemberFields; } set { _MemberFields = value; } }

      /// <summary>
      /// Only the row Id is compared; MemberId, type and options are ignored. A member re-added
      /// after removal therefore differs from its stored row, because its Id is empty.
      /// </summary>
      public bool Equals(Member other)
      {
        if (this.Id == other.Id)
        {
          return true;
        }
        return false;
      }
    }

    /// <summary>
    /// Id is the stored permission row id and stays empty until the permission is saved.
    /// SaveProcessAndMembers pairs stored rows by both Id and DocTypeFieldId, and equality here
    /// uses Id alone.
    /// </summary>
    [Serializable()]
    private class MemberField : IEquatable<MemberField>
    {
      Guid _Id = Guid.Empty;
      Guid _DocTypeFieldId = Guid.Empty;
      string _Name = "";
      bool _AllowEdit = true;

      public MemberField() { }

      public MemberField(Guid docTypeFieldId, string name)
      {
        this.DocTypeFieldId = docTypeFieldId;
        this.Name = name;
      }

      public Guid Id { get { return _Id; } set { _Id = value; } }
      public Guid DocTypeFieldId { get { return _DocTypeFieldId; } set { _DocTypeFieldId = value; } }
      public string Name { get { return _Name; } set { _Name = value; } }
      public bool AllowEdit { get { return _AllowEdit; } set { _AllowEdit = value; } }

      public bool Equals(MemberField other)
      {
        if (this.Id == other.Id)
        {
          return true;
        }
        return false;
      }
    }
    #endregion
  }
}
