/*
 * Edits one approval process of the document type in _editDocTypeId, or creates one when the query
 * string has no "id". On the first request OnLoad fills the lists and checkboxes from the stored
 * process or from defaults and builds the working member list. On postbacks it restores that list,
 * the candidate users and groups and the message templates from view state, and the add-dialog
 * checkbox maps and start position from session. Handlers copy the visible member-grid edits back
 * with SaveMemberOptions, change the list and rebind it through BindGrid, which writes it back to
 * view state. ibApply_Click validates and then writes the process, members, system field, workflow
 * and message records and field permissions under a lock and a transaction scope.
 */
using Dravobex.ContentCentral.BusinessObjects;
using Infragistics.Web.UI.EditorControls;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Dravobex.ContentCentral.WebUI.Admin
{

    /// <summary>
    /// The base page supplies _editDocTypeId, which every load, candidate list, field list and save
    /// here is scoped to. All fields are rebuilt on each request, so anything that must survive a
    /// postback is put into view state or session explicitly.
    /// </summary>
    public class AdminDocTypeApprovalProcessDetails : DocTypeAdminForAnyCatalogBasePage
    {
        /// <summary>
        /// Holds the process being edited. OnLoad either calls AddNew or loads it by the
        /// query-string id. For an existing process ibApply_Click replaces it with a freshly loaded
        /// copy, so that saves start from the stored row rather than from the one read at page
        /// load.
        /// </summary>
        ApprovalProcess editProcess = new ApprovalProcess();
        /// <summary>
        /// Set only when the query string has no "id". It picks the defaults in OnLoad, skips every
        /// comparison against stored members during save, and selects which token is passed to
        /// signature validation.
        /// </summary>
        bool isNew;

        /// <summary>
        /// The working member list in display order: list index i is position i + 1, which is also
        /// what StartPosition and the reject-to values refer to. BindGrid stores it in view state
        /// after each bind of gvMembers. The database is only touched in SaveProcessAndMembers.
        /// </summary>
        List<Member> ApprovalProcessMembers = new List<Member>();
        /// <summary>
        /// Candidate users and groups for the add dialogs. They are built once on the first request
        /// from the users and groups loaded for the document type and are then carried in view
        /// state.
        /// </summary>
        List<Member> UsersAvailable = new List<Member>();
        List<Member> GroupsAvailable = new List<Member>();  

        /// <summary>
        /// Maps a user or group id to its checkbox state in the add dialogs. Only the rows of the
        /// visible grid page exist at any time, so paging and Apply merge each page into these maps
        /// and keep them in session until the dialog is opened again.
        /// </summary>
        Dictionary<Guid, bool> UserState = new Dictionary<Guid, bool>();
        Dictionary<Guid, bool> GroupState = new Dictionary<Guid, bool>();

        /// <summary>
        /// Session keys for the add-dialog maps and the start position. A non-postback load removes
        /// them so values left from an earlier visit are not picked up.
        /// </summary>
        private const  string Session_UserState = "Session_UserState";
        private const  string Session_GroupState = "Session_GroupState";
        private const string Session_StartPosition = "Session_StartPosition";

        /// <summary>
        /// View state keys for the member list, the candidate lists and the custom message
        /// templates.
        /// </summary>
        private const string VS_ApprovalProcessMembers = "VS_ApprovalProcessMembers";
        private const  string VS_ApprovalProcessUsersAvailable = "VS_ApprovalProcessUsersAvailable";
        private const  string VS_ApprovalProcessGroupsAvailable = "VS_ApprovalProcessGroupsAvailable";
        private const  string VS_CustomMessageTemplates = "VS_CustomMessageTemplates";
        /// <summary>
        /// The token is captured on the first load of an existing process and handed to signature
        /// validation on save. The two flags are set when the signature target or definition is
        /// changed during this edit. They decide whether SaveProcessAndMembers overwrites the
        /// stored signature settings and whether SaveMemberOptions may drop a member's slot that
        /// the list no longer offers.
        /// </summary>
        private const string VS_SignatureConfigurationToken = "SignatureConfigurationToken";
        private const string VS_SignatureTargetChanged = "SignatureTargetChanged";
        private const string VS_SignatureDefinitionChanged = "SignatureDefinitionChanged";
        /// <summary>
        /// Set in ibApply_Click just before SaveProcessAndMembers runs: the signature configuration
        /// as stored before the change, and the user who makes it. Both are passed to validation
        /// and to the audit call at the end of the save.
        /// </summary>
        private ApprovalProcessSignatureConfiguration.Snapshot signatureBefore;
        private User signatureActor;
        /// <summary>
        /// Signature slot options shared by all member rows of one bind. The first row that needs
        /// them builds this table, and ClearMemberSignatureSelections resets it to null so the next
        /// bind rebuilds it for a new definition or target.
        /// </summary>
        private DataTable signatureMemberOptions;
        
        /// <summary>
        /// The 1-based position at which the process starts. It is read from the stored process on
        /// first load and from session on postbacks, and BindGrid writes it back to session after
        /// binding gvMembers.
        /// </summary>
        int StartPosition = 1;

        /// <summary>
        /// Enabled custom templates for this document type. They fill both the arrival and the
        /// deadline template lists, and the custom-template option is hidden when there are none.
        /// </summary>
        List<MessageTemplate> CustomMessageTemplates = new List<MessageTemplate>(); 

        /// <summary>
        /// Localized texts reloaded in OnLoad on every request. The deadline message list switches
        /// between the "members and admins" texts and the admin-only texts depending on the
        /// deadline type.
        /// </summary>
        string MemberAndAPAdminsLabel = "";
        string MemberAndDocTypeAdminsLabel = "";
        string MemberAndSystemAdminsLabel = "";
        string DocTypeAdminsLabel = "";
        string MemberAndAllAdminsLabel = "";
        string AllAdminsLabel = "";
        /// <summary>
        /// Configuration read on each request. Its AllowFieldEditLimiter flag shows or hides the
        /// field-limiter panel and the Fields column of the member grid.
        /// </summary>
        XmlKeyedSection.ApprovalProcessSettings apSettings = new XmlKeyedSection.ApprovalProcessSettings();

        /// <summary>
        /// Controls declared in the page markup; ASP.NET assigns each field to the markup control
        /// with the same ID.
        /// </summary>
        protected Label labelSignatureConfiguration;
        protected CheckBox cbAuthorizeSignatureConfiguration;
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
        protected Panel panelSignatureTarget;
        protected Label labelSignaturePacketTemplate;
        protected DropDownList listSignaturePacketTemplate;
        protected Label labelSignatureDocType;
        protected DropDownList listSignatureDocType;
        protected Label labelSignatureTargetHint;
        protected Label Label23;
        protected DropDownList listSignatureDefinitions;
        protected Label Label4;
        protected Controls.GridViewWithPageInfo gvMembers;
        protected Panel panelStartingPositionLabel;
        protected Image imgCheckBoxStartingPosition;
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
        protected Panel panelArrivalMessageOptions1;
        protected CheckBox cbAttachDocumentToArrivalMessage;
        protected Panel panelArrivalMessageOptions2;
        protected CheckBox cbIncludeApproveRejectLinksInArrivalMessage;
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
        protected Controls.GridViewWithPageInfo gvUsers;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibAddUserApply;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibAddUserCancel;
        protected View viewAddGroup;
        protected Label label1;
        protected Controls.GridViewWithPageInfo gvGroups;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibAddGroupApply;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibAddGroupCancel;
        protected View viewMemberFields;
        protected Label labelFields;
        protected Controls.GridViewWithPageInfo gvFields;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibApplyFields;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibCancelFields;

        /// <summary>
        /// Without a document type there is nothing to edit. The redirect uses the single-argument
        /// overload, which ends the response, so OnLoad does not run.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // The check comes after base.OnInit so that the base page has had its turn before
            // _editDocTypeId is read.
            if (_editDocTypeId == Guid.Empty)
            {
                RemoveSessionParms();
                Response.Redirect("~/Admin/Catalogs/AdminDocTypes.aspx");
            }
        }

        /// <summary>
        /// Runs on every request, after posted values have been applied to the controls and before
        /// their change and click events. It decides between new and existing, restores or builds
        /// the working state, and recomputes the visibility rules from the current control values.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);


            // The absence of "id" is what makes a new process; AddNew gives editProcess a fresh
            // entity to fill on save.
            if (Request.QueryString["id"] == null)
            {
                editProcess.AddNew();
                isNew = true;
            }
            else
            {
                // An id that no longer loads sends the user back to the process list; the redirect
                // ends the response.
                if (!editProcess.LoadByPrimaryKey(new Guid(Request.QueryString["id"])))
                {
                    RemoveSessionParms();
                    Response.Redirect("~/Admin/Catalogs/AdminDocTypeApprovalProcesses.aspx");
                }
            }

            // Captured only on the first request, and only for an existing process. The token
            // therefore describes the configuration as it was when editing began, and the same
            // value is handed to ValidateAndAuthorizeChange at save time however many postbacks
            // come in between.
            if (!IsPostBack && !isNew)
            {
                ViewState[VS_SignatureConfigurationToken] = ApprovalProcessSignatureConfiguration.Capture(editProcess, editProcess.ApprovalProcessMemberCollectionByApprovalProcessId).Token;
            }

            // These fields are not persisted, so they are read again on each request before the
            // visibility rules further down use them.
            MemberAndAPAdminsLabel = GetLocalResourceObject("SR_MembersAndApprovalProcessAdministrators").ToString();
            MemberAndDocTypeAdminsLabel = GetLocalResourceObject("SR_MembersAndDocumentTypeAdministrators").ToString();
            MemberAndSystemAdminsLabel = GetLocalResourceObject("SR_MembersAndSystemAdministrators").ToString();
            DocTypeAdminsLabel = GetLocalResourceObject("SR_DocumentTypeAdministrators").ToString();
            MemberAndAllAdminsLabel = GetLocalResourceObject("SR_MembersAndAllAdministrators").ToString();
            AllAdminsLabel = GetLocalResourceObject("SR_AllAdministrators").ToString(); 

            // Restores the state from earlier requests. Each item is guarded, so a missing entry
            // keeps the empty default that the field initializer provides.
            if (IsPostBack)
            {
                if (Session[Session_UserState] != null)
                {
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


                if (ViewState[VS_ApprovalProcessMembers] != null)
                {
                    ApprovalProcessMembers = ViewState[VS_ApprovalProcessMembers] as List<Member>;
                }

                if (ViewState[VS_ApprovalProcessUsersAvailable] != null)
                {
                    UsersAvailable = ViewState[VS_ApprovalProcessUsersAvailable] as List<Member>;
                }

                if (ViewState[VS_ApprovalProcessGroupsAvailable] != null)
                {
                    GroupsAvailable = ViewState[VS_ApprovalProcessGroupsAvailable] as List<Member>;
                }

                if (ViewState[VS_CustomMessageTemplates] != null)
                {
                    CustomMessageTemplates = ViewState[VS_CustomMessageTemplates] as List<MessageTemplate>; 
                }
 
            }
            else
            {
                // A fresh visit clears the session keys so that dialog selections or a start
                // position from an earlier visit do not leak into this edit.
                Session.Remove(Session_UserState);
                Session.Remove(Session_GroupState);
                Session.Remove(Session_StartPosition);

                ViewState.Remove(VS_ApprovalProcessMembers);


                // Loaded only to fill the catalog and document type headings. Rows whose
                // description is empty are hidden instead of showing a blank value.
                DocType docType = new DocType();
                docType.LoadByPrimaryKey(_editDocTypeId);

                labelCatalogName.Text = docType.UpToCatalogByCatalogId.Name;

                if (!String.IsNullOrEmpty(docType.UpToCatalogByCatalogId.Description))
                {
                    labelCatalogDescription.Text = docType.UpToCatalogByCatalogId.Description; 
                }
                else
                {
                    trCatalogDescription.Visible = false; 
                }

                labelDocType.Text = docType.Name;

                if (!String.IsNullOrEmpty(docType.Description))
                {
                    labelDocTypeDescription.Text = docType.Description; 
                }
                else
                {
                    trDocTypeDescription.Visible = false; 
                }


                // Priority
                for (int i = 1; i <= 10; i++)
                {
                    switch (i)
                    {
                        case 1: listProcessPriority.Items.Add(new ListItem(i + " - " + GetLocalResourceObject("SR_Highest").ToString(), i.ToString())); break;
                        case 10: listProcessPriority.Items.Add(new ListItem(i + " - " + GetLocalResourceObject("SR_Lowest").ToString(), i.ToString())); break;
                        default: listProcessPriority.Items.Add(new ListItem(i.ToString(), i.ToString())); break;
                    }
                }

                // A new process starts at priority 5; an existing one selects its stored priority.
                listProcessPriority.SelectedValue = isNew ? 5.ToString() : editProcess.Priority.Value.ToString();

                // Deadline Type
                foreach (string enumName in Enum.GetNames(typeof(ApprovalProcess.DeadlineTypeEnum)))
                {
                    ApprovalProcess.DeadlineTypeEnum deadlineType = (ApprovalProcess.DeadlineTypeEnum)Enum.Parse(typeof(ApprovalProcess.DeadlineTypeEnum), enumName);

                    string itemText = "";

                    switch (deadlineType)
                    {
                        case ApprovalProcess.DeadlineTypeEnum.Process: itemText = GetLocalResourceObject("SR_ApprovalProcessOnly").ToString(); break;
                        case ApprovalProcess.DeadlineTypeEnum.ProcessAndMembers: itemText = GetLocalResourceObject("SR_ApprovalProcessAndMembers").ToString(); break;
                        case ApprovalProcess.DeadlineTypeEnum.Members: itemText = GetLocalResourceObject("SR_MembersOnly").ToString(); break;
                    }

                    if (!String.IsNullOrEmpty(itemText))
                    {
                        listDeadlineType.Items.Add(new ListItem(itemText, deadlineType.ToString()));
                    }
                }

                // Only an existing process sets a selection; a new one keeps the first item that
                // was added.
                if (!isNew)
                {
                    listDeadlineType.SelectedValue = editProcess.DeadlineType; 
                }


                // Deadline Message Type
                foreach (ApprovalProcess.DeadlineMessageTypeEnum deadlineMessageType in Enum.GetValues(typeof(ApprovalProcess.DeadlineMessageTypeEnum)))
                {
                    string itemText = "";

                    switch (deadlineMessageType)
                    {
                        case ApprovalProcess.DeadlineMessageTypeEnum.None: itemText = GetLocalResourceObject("SR_NoMessaging").ToString(); break;
                        case ApprovalProcess.DeadlineMessageTypeEnum.MemberOnly: itemText = GetLocalResourceObject("SR_MembersOnly").ToString(); break;
                        case ApprovalProcess.DeadlineMessageTypeEnum.MemberAndAPAdmins: itemText = MemberAndAPAdminsLabel; break;
                        case ApprovalProcess.DeadlineMessageTypeEnum.MemberAndDocTypeAdmins: itemText = MemberAndDocTypeAdminsLabel; break;
                        case ApprovalProcess.DeadlineMessageTypeEnum.MemberAndSystemAdmins: itemText = MemberAndSystemAdminsLabel; break;
                        case ApprovalProcess.DeadlineMessageTypeEnum.MemberAndAllAdmins: itemText = MemberAndAllAdminsLabel; break;
                    }

                    if (!String.IsNullOrEmpty(itemText))
                    {
                        listDeadlineMessageType.Items.Add(new ListItem(itemText, deadlineMessageType.ToString()));
                    }
                }

                if (!isNew)
                {
                    listDeadlineMessageType.SelectedValue = editProcess.DeadlineMessageType; 
                }



                // Messaging Message Type
                listMessagingMessageType.Items.Add(new ListItem(MessageTemplate.MessageType.Internal.ToLocalizedString<MessageTemplate.MessageType>(), MessageTemplate.MessageType.Internal.ToString()));
                listMessagingMessageType.Items.Add(new ListItem(MessageTemplate.MessageType.Email.ToLocalizedString<MessageTemplate.MessageType>(), MessageTemplate.MessageType.Email.ToString()));

                if (!isNew)
                {
                    listMessagingMessageType.SelectedValue = editProcess.DeadlineMessageMessageType; 
                }


                // Approval Requirement
                foreach (ApprovalProcess.ApprovalRequirementType reqType in Enum.GetValues(typeof(ApprovalProcess.ApprovalRequirementType)))
                {
                    string itemText = "";

                    switch (reqType)
                    {
                        case ApprovalProcess.ApprovalRequirementType.Single: itemText = GetLocalResourceObject("SR_SingleUserInGroup").ToString(); break;
                        case ApprovalProcess.ApprovalRequirementType.Majority: itemText = GetLocalResourceObject("SR_MajorityOfUsersInGroup").ToString(); break;
                        case ApprovalProcess.ApprovalRequirementType.Number: itemText = GetLocalResourceObject("SR_SpecifiedNumberOfUsersInGroup").ToString(); break;
                        case ApprovalProcess.ApprovalRequirementType.All: itemText = GetLocalResourceObject("SR_AllUsersInGroup").ToString(); break;
                    }

                    if (!String.IsNullOrEmpty(itemText))
                    {
                        listApprovalRequirement.Items.Add(new ListItem(itemText, reqType.ToString()));
                    }
                }

                if (!isNew)
                {
                    listApprovalRequirement.SelectedValue = editProcess.ApprovalRequirement;
                }

                // Rejection Requirement
                foreach (ApprovalProcess.RejectionRequirementType reqType in Enum.GetValues(typeof(ApprovalProcess.RejectionRequirementType)))
                {
                    string itemText = "";

                    switch (reqType)
                    {
                        case ApprovalProcess.RejectionRequirementType.All: itemText = GetLocalResourceObject("SR_AllUsersInGroup").ToString(); break;
                        case ApprovalProcess.RejectionRequirementType.Number: itemText = GetLocalResourceObject("SR_SpecifiedNumberOfUsersInGroup").ToString(); break;
                        case ApprovalProcess.RejectionRequirementType.Majority: itemText = GetLocalResourceObject("SR_MajorityOfUsersInGroup").ToString(); break;
                        case ApprovalProcess.RejectionRequirementType.Single: itemText = GetLocalResourceObject("SR_SingleUserInGroup").ToString(); break;
                    }

                    if (!String.IsNullOrEmpty(itemText))
                    {
                        listRejectionRequirement.Items.Add(new ListItem(itemText, reqType.ToString())); 
                    }
                }


                if (!isNew)
                {
                    listRejectionRequirement.SelectedValue = editProcess.RejectionRequirement;
                }


                // Custom Message Templates
                LoadCustomMessageTemplates();

                // Hides the option to use custom templates when there is nothing to choose from.
                panelUseCustomMessageTemplates.Visible = (CustomMessageTemplates.Count > 0);

                foreach (MessageTemplate messageTemplate in CustomMessageTemplates)
                {
                    listCustomArrivalMessageTemplate.Items.Add(new ListItem(messageTemplate.Name, messageTemplate.Id.Value.ToString()));
                    listCustomDeadlineMessageTemplate.Items.Add(new ListItem(messageTemplate.Name, messageTemplate.Id.Value.ToString()));
                }

                // Signature targets
                LoadSignatureTargetLists(
                    isNew ? default(Guid?) : editProcess.ApprovalSignaturePacketTemplateId,
                    isNew ? default(Guid?) : editProcess.ApprovalSignatureDocTypeId);
                LoadSignatureDefinitionsList();

                if (!isNew)
                {
                    // Copies the stored process into the form. The .Value reads assume these
                    // nullable columns are filled on a stored process.
                    textProcessName.Text = editProcess.Name;
                    StartPosition = editProcess.StartPosition.Value;

                    cbEnableProcess.Checked = editProcess.Enabled.Value;
                    cbAllowFirstRejection.Checked = editProcess.AllowFirstRejection.Value;
                    cbEnableDeadlines.Checked = editProcess.EnableDeadlines.Value;

                    // A stored multiplier equal to ApprovalProcess.MaxMultiplier is shown as 1,
                    // and the matching interval below is shown as Day, instead of the raw values.
                    if (editProcess.DeadlineMultiplier.Value == ApprovalProcess.MaxMultiplier)
                    {
                        wneProcessDeadlineMultiplier.ValueInt = 1;
                    }
                    else
                    {
                        wneProcessDeadlineMultiplier.ValueInt = editProcess.DeadlineMultiplier.Value;
                    }

                    if (editProcess.DeadlineIntervalInMinutes == ApprovalProcess.MaxIntervalInMinutes)
                    {
                        listProcessDeadlineInterval.SelectedValue = WorkflowRule.AgeIntervalType.Day.ToString();
                    }
                    else
                    {
                        listProcessDeadlineInterval.SelectedValue = editProcess.DeadlineInterval; 
                    }

                    cbMembersHaveEqualDeadlines.Checked = editProcess.MembersHaveEqualDeadlines.Value;
   
                    wneScheduleResetMultiplier.ValueInt = editProcess.ScheduleResetMultiplier.Value;
                    listScheduleResetInterval.SelectedValue = editProcess.ScheduleResetInterval;
                    cbEnableArrivalMessage.Checked = editProcess.EnableArrivalMessaging.Value; 
                    cbEnableAutoStart.Checked = editProcess.EnableAutoStart.Value; 
                    cbRemoveOnOtherAssignment.Checked = editProcess.RemoveOnOtherAssignment.Value;
                    cbAllowCustomRejection.Checked = editProcess.AllowCustomRejectToPositions.Value; 
                    cbRequireNote.Checked = editProcess.RequireNote.Value; 
                    cbCombinePreviousAndCurrentNote.Checked = editProcess.CombinePreviousAndCurrentNote.Value;
                    cbAllowMemberNameOverride.Checked = editProcess.AllowMemberNameOverride.Value;


                    // The system field checkbox is derived, not stored on the process: it is
                    // checked only when a system field exists for this process, and its name is
                    // shown.
                    SystemField sField = new SystemField();
                    if (sField.LoadByApprovalProcess(editProcess.Id.Value))
                    {
                        cbEnableSystemField.Checked = true;
                        panelSystemFieldName.Visible = true;
                        textSystemFieldName.Text = sField.Name; 
                    }

                    cbAllowFieldEditLimiter.Checked = editProcess.AllowFieldEditLimiter.Value;
                    panelFieldEditLimiterAllowed.Visible = editProcess.AllowFieldEditLimiter.Value;

                    cbLimitAllFieldEditing.Checked = editProcess.LimitAllFieldEditing.Value;
                    
                    
                    // Messaging options
                    cbAttachDocumentToArrivalMessage.Checked = editProcess.AttachDocumentToArrivalMessage.Value;
                    cbIncludeApproveRejectLinksInArrivalMessage.Checked = editProcess.IncludeApproveRejectLinksInArrivalMessage.Value;
                    cbUseCustomMessageTemplates.Checked = editProcess.UseCustomMessageTemplates.Value;

                    // A stored template that is no longer enabled is not in the list, so the first
                    // template stays selected. Saving with custom templates on will then store
                    // that first template.
                    if (editProcess.CustomDeadlineMessageTemplateId.HasValue)
                    {
                        if (listCustomDeadlineMessageTemplate.Items.FindByValue(editProcess.CustomDeadlineMessageTemplateId.Value.ToString()) != null)
                        {
                            listCustomDeadlineMessageTemplate.SelectedValue = editProcess.CustomDeadlineMessageTemplateId.Value.ToString(); 
                        }
                    }

                    if (editProcess.CustomArrivalMessageTemplateId.HasValue)
                    {
                        if (listCustomArrivalMessageTemplate.Items.FindByValue(editProcess.CustomArrivalMessageTemplateId.Value.ToString()) != null)
                        {
                            listCustomArrivalMessageTemplate.SelectedValue = editProcess.CustomArrivalMessageTemplateId.Value.ToString(); 
                        }
                    }

                    // A stored signature definition that the list no longer offers leaves the list
                    // on its first item, which the page treats as "no definition".
                    if (editProcess.ApprovalSignatureDefinitionId.HasValue
                        && listSignatureDefinitions.Items.FindByValue(editProcess.ApprovalSignatureDefinitionId.Value.ToString()) != null)
                    {
                        listSignatureDefinitions.SelectedValue = editProcess.ApprovalSignatureDefinitionId.Value.ToString();
                    }

                    // Approval Process Members
                    LoadMembers();
                }
                else
                {
                    // Defaults for a new process: enabled, first rejection allowed, one-day
                    // process deadline and schedule reset, and every optional feature off.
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
                    cbAttachDocumentToArrivalMessage.Checked = false;
                    cbIncludeApproveRejectLinksInArrivalMessage.Checked = false;
                    cbUseCustomMessageTemplates.Checked = false;
                }

                panelAllowFieldEditLimiter.Visible = apSettings.AllowFieldEditLimiter;

                // Both candidate lists are rebuilt on each first load and stored in view state for
                // the add dialogs.
                CreateUsersAvailable();
                CreateGroupsAvailable();
            }

            // Hidden by default on each request; a failing save or a signature error shows it
            // again later in the same request.
            panelError.Visible = false;


            // Runs on first loads and postbacks alike, using the posted control values, so an
            // auto-postback change is already reflected in the panels when its event handler runs.
            if (cbEnableDeadlines.Checked)
            {
                panelDeadlines.Visible = true; 
            }
            else
            {
                // Turning deadlines off also clears the equal-deadline option, so it cannot be
                // saved as true while deadlines are disabled.
                cbMembersHaveEqualDeadlines.Checked = false;
                panelDeadlines.Visible = false; 
            }

            // The process-level deadline inputs are shown for Process and ProcessAndMembers only.
            if (listDeadlineType.SelectedValue == ApprovalProcess.DeadlineTypeEnum.ProcessAndMembers.ToString() || listDeadlineType.SelectedValue == ApprovalProcess.DeadlineTypeEnum.Process.ToString())
            {
                panelProcessDeadline.Visible = true; 
            }
            else
            {
                panelProcessDeadline.Visible = false; 
            }

            // Equal member deadlines split the process deadline across members, so the option is
            // forced off when either side is missing. It is shown only for ProcessAndMembers.
            if (listDeadlineType.SelectedValue == ApprovalProcess.DeadlineTypeEnum.Members.ToString() || listDeadlineType.SelectedValue == ApprovalProcess.DeadlineTypeEnum.Process.ToString())
            {
                cbMembersHaveEqualDeadlines.Checked = false;
            }

            if (listDeadlineType.SelectedValue == ApprovalProcess.DeadlineTypeEnum.ProcessAndMembers.ToString())
            {
                cbMembersHaveEqualDeadlines.Visible = true; 
            }
            else
            {
                cbMembersHaveEqualDeadlines.Visible = false; 
            }


            // The schedule reset inputs are hidden when no deadline message is sent.
            if (listDeadlineMessageType.SelectedValue == ApprovalProcess.DeadlineMessageTypeEnum.None.ToString())
            {
                panelScheduleReset.Visible = false; 
            }
            else
            {
                panelScheduleReset.Visible = true; 
            }


            // With member deadlines, MemberOnly can be chosen and the doc-type and all-admin items
            // read as "members and ...". Without them, MemberOnly is disabled and those two items
            // are relabelled to admin-only texts. The AP-admin and system-admin items keep their
            // member wording in both cases.
            if (listDeadlineType.SelectedValue == ApprovalProcess.DeadlineTypeEnum.Members.ToString() || listDeadlineType.SelectedValue == ApprovalProcess.DeadlineTypeEnum.ProcessAndMembers.ToString())
            {
                listDeadlineMessageType.Items.FindByValue(ApprovalProcess.DeadlineMessageTypeEnum.MemberOnly.ToString()).Enabled = true;
                listDeadlineMessageType.Items.FindByValue(ApprovalProcess.DeadlineMessageTypeEnum.MemberAndDocTypeAdmins.ToString()).Text = MemberAndDocTypeAdminsLabel;
                listDeadlineMessageType.Items.FindByValue(ApprovalProcess.DeadlineMessageTypeEnum.MemberAndAllAdmins.ToString()).Text = MemberAndAllAdminsLabel;

            }
            else
            {
                listDeadlineMessageType.Items.FindByValue(ApprovalProcess.DeadlineMessageTypeEnum.MemberOnly.ToString()).Enabled = false;
                listDeadlineMessageType.Items.FindByValue(ApprovalProcess.DeadlineMessageTypeEnum.MemberAndDocTypeAdmins.ToString()).Text = DocTypeAdminsLabel;
                listDeadlineMessageType.Items.FindByValue(ApprovalProcess.DeadlineMessageTypeEnum.MemberAndAllAdmins.ToString()).Text = AllAdminsLabel; 
            }


            // The second set of arrival options applies only to built-in messages, so it is hidden
            // when custom templates are used; the arrival template list appears only when both
            // options are on.
            panelArrivalMessageOptions1.Visible = cbEnableArrivalMessage.Checked;
            panelArrivalMessageOptions2.Visible = cbEnableArrivalMessage.Checked && !cbUseCustomMessageTemplates.Checked;

            panelMessagingMessageType.Visible = !cbUseCustomMessageTemplates.Checked;

            panelArrivalMessageTemplate.Visible = (cbUseCustomMessageTemplates.Checked && cbEnableArrivalMessage.Checked);

            panelDeadlineMessageTemplate.Visible = cbUseCustomMessageTemplates.Checked;


            // Only the first request binds here. On postbacks the grid rows come back from view
            // state, and handlers that change the member list rebind it themselves.
            if (!IsPostBack)
            {
                BindGrid(gvMembers, ApprovalProcessMembers);
            }
        }

        /// <summary>
        /// The document type whose signature definitions are offered. It is the doc type chosen in
        /// listSignatureDocType only when the target panel is shown, a template other than the
        /// first "(None)" item is selected, and the value parses to a non-empty Guid; otherwise it
        /// is the current document type.
        /// </summary>
        private Guid SignatureDocTypeId
        {
            get
            {
                Guid selectedDocTypeId;
                return panelSignatureTarget.Visible
                    && listSignaturePacketTemplate.SelectedIndex > 0
                    && Guid.TryParse(listSignatureDocType.SelectedValue, out selectedDocTypeId)
                    && selectedDocTypeId != Guid.Empty ? selectedDocTypeId : _editDocTypeId;
            }
        }

        /// <summary>
        /// A template counts as the signature target only when it routes signing to another
        /// document type. For example, choosing a template but leaving the "(current)" doc type
        /// selected makes SignatureDocTypeId equal _editDocTypeId, so this returns null and no
        /// template is stored.
        /// </summary>
        private Guid? SelectedSignaturePacketTemplateId
        {
            get
            {
                Guid templateId;
                return panelSignatureTarget.Visible
                    && listSignaturePacketTemplate.SelectedIndex > 0
                    && Guid.TryParse(listSignaturePacketTemplate.SelectedValue, out templateId)
                    && SignatureDocTypeId != _editDocTypeId ? templateId : default(Guid?);
            }
        }

        /// <summary>
        /// Offers the packet templates that this document type belongs to, sorted by name. It
        /// preselects the stored template when it is still offered, then fills the doc type list
        /// for that selection.
        /// </summary>
        private void LoadSignatureTargetLists(Guid? selectedTemplateId, Guid? selectedDocTypeId)
        {
            PacketTemplateDocTypeCollection links = new PacketTemplateDocTypeCollection();
            links.Query.Where(links.Query.DocTypeId == _editDocTypeId);
            links.Query.Load();
            List<PacketTemplate> templates = new List<PacketTemplate>();
            foreach (PacketTemplateDocType link in links)
            {
                // Skips links without a template id and templates already collected, so a template
                // linked more than once appears once.
                if (!link.PacketTemplateId.HasValue
                    || templates.Exists(t => t.Id.Value == link.PacketTemplateId.Value))
                {
                    continue;
                }

                PacketTemplate template = new PacketTemplate();
                // Templates that fail to load are left out instead of adding an item without a
                // name.
                if (template.LoadByPrimaryKey(link.PacketTemplateId.Value))
                {
                    templates.Add(template);
                }
            }

            // With no templates the panel is hidden, and both signature-target properties then
            // fall back to the current document type and no template. The early return leaves the
            // lists unfilled.
            panelSignatureTarget.Visible = templates.Count > 0;
            if (!panelSignatureTarget.Visible)
            {
                return;
            }

            templates.Sort((a, b) => string.Compare(a.Name, b.Name, StringComparison.CurrentCultureIgnoreCase));
            listSignaturePacketTemplate.Items.Clear();
            // The first item has an empty value and marks "no template". The literal text is used
            // when the resource cannot be read as a string.
            listSignaturePacketTemplate.Items.Add(new ListItem(GetLocalResourceObject("SR_None") as string ?? "(None)", ""));
            foreach (PacketTemplate template in templates)
            {
                listSignaturePacketTemplate.Items.Add(new ListItem(template.Name, template.Id.Value.ToString()));
            }
            if (selectedTemplateId.HasValue)
            {
                if (listSignaturePacketTemplate.Items.FindByValue(selectedTemplateId.Value.ToString()) != null)
                {
                    listSignaturePacketTemplate.SelectedValue = selectedTemplateId.Value.ToString();
                }
            }
            LoadSignatureDocTypeList(selectedDocTypeId);
        }

        /// <summary>
        /// The first item is always the current document type. Other items are added only when a
        /// real template is selected, and the list is disabled otherwise, so that first item is the
        /// effective choice.
        /// </summary>
        private void LoadSignatureDocTypeList(Guid? selectedDocTypeId)
        {
            listSignatureDocType.Items.Clear();
            Guid templateId = Guid.Empty;
            bool templateSelected = listSignaturePacketTemplate.SelectedIndex > 0
                && Guid.TryParse(listSignaturePacketTemplate.SelectedValue, out templateId);
            listSignatureDocType.Enabled = templateSelected;
            DocType currentDocType = new DocType();
            currentDocType.LoadByPrimaryKey(_editDocTypeId);
            listSignatureDocType.Items.Add(new ListItem(currentDocType.Name + " (current)", _editDocTypeId.ToString()));
            if (!templateSelected)
            {
                return;
            }

            // Lists the template's document types in ItemOrder, skipping entries without a doc
            // type, the current doc type (already first) and duplicates.
            PacketTemplateDocTypeCollection links = new PacketTemplateDocTypeCollection();
            links.Query.Where(links.Query.PacketTemplateId == templateId);
            links.Query.OrderBy(links.Query.ItemOrder.Ascending);
            links.Query.Load();
            foreach (PacketTemplateDocType link in links)
            {
                if (!link.DocTypeId.HasValue || link.DocTypeId.Value == _editDocTypeId
                    || listSignatureDocType.Items.FindByValue(link.DocTypeId.Value.ToString()) != null)
                {
                    continue;
                }
                DocType docType = new DocType();
                if (docType.LoadByPrimaryKey(link.DocTypeId.Value))
                {
                    listSignatureDocType.Items.Add(new ListItem(docType.Name, docType.Id.Value.ToString()));
                }
            }
            // Selects the requested doc type only when it is offered; otherwise the first item,
            // the current document type, stays selected.
            if (selectedDocTypeId.HasValue && listSignatureDocType.Items.FindByValue(selectedDocTypeId.Value.ToString()) != null)
            {
                listSignatureDocType.SelectedValue = selectedDocTypeId.Value.ToString();
            }
        }

        /// <summary>
        /// Fills the definition list for the doc type chosen by SignatureDocTypeId, so the target
        /// lists must be filled first. Across this page index 0 of this list means no definition:
        /// BindGrid, row binding and the save all test SelectedIndex &gt; 0.
        /// </summary>
        private void LoadSignatureDefinitionsList()
        {
            SignatureDefinitionCollection signatureDefinitions = new SignatureDefinitionCollection();
            Guid signatureDocTypeId = SignatureDocTypeId;
            listSignatureDefinitions.Items.Clear();
            if (signatureDefinitions.LoadByDocTypeIdOrdered(signatureDocTypeId))
            {
                // When definitions exist, the list is bound to the name/value table from the data
                // source helper rather than to the collection just loaded, which serves here only
                // to test whether any exist.
                listSignatureDefinitions.DataSource = Dravobex.ASPNET.Controls.MaterialDesign.DataAccess.OnDemandComboBoxSignatureDefinitionDataSource.GetSignatureDefinitionsNameValueDataTable(signatureDocTypeId, true);
                listSignatureDefinitions.DataTextField = "Name";
                listSignatureDefinitions.DataValueField = "Value";
                listSignatureDefinitions.DataBind();
            }
            else
            {
                // With no definitions a single "(None)" item with an empty value is shown, and the
                // page then treats the selection as none.
                listSignatureDefinitions.Items.Add(new ListItem(GetLocalResourceObject("SR_None") as string ?? "(None)", ""));
            }
        }

        /// <summary>
        /// Called when the signature target or definition changes. Grid edits are saved first so
        /// the rebind that follows keeps names, deadlines and requirements. The slot ids are
        /// cleared after that copy, so the old slot selections it just read are discarded. The
        /// authorization checkbox is unchecked, and the cached option table is dropped so the next
        /// bind builds one for the new target.
        /// </summary>
        private void ClearMemberSignatureSelections()
        {
            SaveMemberOptions();
            foreach (Member member in ApprovalProcessMembers)
            {
                member.ApprovalSignatureDefinitionSignatureId = null;
            }
            ViewState[VS_ApprovalProcessMembers] = ApprovalProcessMembers;
            cbAuthorizeSignatureConfiguration.Checked = false;
            signatureMemberOptions = null;
        }

        /// <summary>
        /// A new template resets the doc type choice to the current document type, marks both
        /// target and definition as changed, and reloads the definitions for the reset target.
        /// </summary>
        protected void listSignaturePacketTemplate_SelectedIndexChanged(object sender, EventArgs e)
        {
            ClearMemberSignatureSelections();
            ViewState[VS_SignatureTargetChanged] = true;
            ViewState[VS_SignatureDefinitionChanged] = true;
            LoadSignatureDocTypeList(null);
            LoadSignatureDefinitionsList();
            BindGrid(gvMembers, ApprovalProcessMembers);
        }

        /// <summary>
        /// A different receiving doc type changes which definitions apply, so both flags are set
        /// and the definition list is reloaded.
        /// </summary>
        protected void listSignatureDocType_SelectedIndexChanged(object sender, EventArgs e)
        {
            ClearMemberSignatureSelections();
            ViewState[VS_SignatureTargetChanged] = true;
            ViewState[VS_SignatureDefinitionChanged] = true;
            LoadSignatureDefinitionsList();
            BindGrid(gvMembers, ApprovalProcessMembers);
        }

        /// <summary>
        /// Only the definition changed, so the stored target is left as it is at save time.
        /// </summary>
        protected void listSignatureDefinitions_SelectedIndexChanged(object sender, EventArgs e)
        {
            ClearMemberSignatureSelections();
            ViewState[VS_SignatureDefinitionChanged] = true;
            BindGrid(gvMembers, ApprovalProcessMembers);
        }

        protected void listSignatures_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Shows the signature status from editProcess as it stands at render time: the loaded
        /// process, or the one SaveProcessAndMembers changed when an Apply did not redirect. Stored
        /// members are read only for an existing process.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            string detail;
            string state = ApprovalProcessSignatureConfiguration.GetState(editProcess,
                isNew ? Enumerable.Empty<ApprovalProcessMember>() : editProcess.ApprovalProcessMemberCollectionByApprovalProcessId,
                out detail);
            // The status text is shown only when a signature packet template or signature doc type
            // is set on the process.
            bool configured = editProcess.ApprovalSignaturePacketTemplateId.HasValue || editProcess.ApprovalSignatureDocTypeId.HasValue;
            labelSignatureConfiguration.Visible = configured;
            // The detail text, or the fallback sentence when there is none, is HTML-encoded
            // together with the fixed explanation before it goes into the label.
            labelSignatureConfiguration.Text = System.Web.HttpUtility.HtmlEncode((detail ?? "Signing setup is ready.")
                + " The receiving document-type administrator controls signing authorization. Assigned members, permitted substitutes, approval administrators and trusted workflow actions stamp the actual acting user. This grants no general edit permission; document view and field restrictions still apply.");
            // The authorization checkbox appears only when the state is "authorization-required"
            // and CanManageReceiver allows the current user for the receiving doc type; its value
            // is passed to validation on save.
            cbAuthorizeSignatureConfiguration.Visible = state == "authorization-required"
                && ApprovalProcessSignatureConfiguration.CanManageReceiver(myUtil.GetCurrentUser(this), editProcess.ApprovalSignatureDocTypeId);
        }

        /// <summary>
        /// With equal deadlines on, every visible member row gets the same split deadline and its
        /// inputs are locked; otherwise the inputs are unlocked and keep their values. For example,
        /// a 2-day process deadline with 3 members gives each row 16 hours. Only rows of the
        /// current grid page exist, so other pages get the values when they are bound and this runs
        /// again.
        /// </summary>
        private void SetMemberDeadlines()
        {
            int equalMultiplier = 1;
            WorkflowRule.AgeIntervalType equalInterval = WorkflowRule.AgeIntervalType.Day;

            if (cbMembersHaveEqualDeadlines.Checked)
            {
                // With no members the split is skipped and the defaults 1 and Day remain, though
                // there are then no rows to set.
                if (ApprovalProcessMembers.Count > 0) 
                {
                    GetDistributedDeadline(out equalMultiplier, out equalInterval); 
                }
            }

            foreach (System.Web.UI.WebControls.GridViewRow gvRow in gvMembers.Rows)
            {
                if (gvRow.RowType == DataControlRowType.DataRow)
                {
                    WebNumericEditor editor = (WebNumericEditor)gvRow.FindControl("wneAgeMultiplier");

                    if (editor != null)
                    {
                        if (cbMembersHaveEqualDeadlines.Checked)
                        {
                            editor.ValueInt = equalMultiplier;
                            editor.Enabled = false; 
                        }
                        else
                        {
                            editor.Enabled = true; 
                        }
                    }

                    DropDownList list = (DropDownList)gvRow.FindControl("listAgeInterval");

                    if (list != null)
                    {
                        if (cbMembersHaveEqualDeadlines.Checked)
                        {
                            list.SelectedValue = equalInterval.ToString();
                            list.Enabled = false; 
                        }
                        else
                        {
                            list.Enabled = true; 
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Member deadline columns are shown only when deadlines are enabled and the deadline type
        /// includes members, that is Members or ProcessAndMembers.
        /// </summary>
        private bool ShowMemberDeadlines
        {
            get
            {
                if (cbEnableDeadlines.Checked)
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
        /// Copies the edits in the visible page of gvMembers back into ApprovalProcessMembers. It
        /// must run before any rebind of the grid, because DataBind recreates the rows from the
        /// list and would discard anything not copied. Controls missing from a row are skipped. It
        /// does not write view state; the BindGrid call that follows does.
        /// </summary>
        private void SaveMemberOptions()
        {
            foreach (GridViewRow gvr in gvMembers.Rows)
            {
                // The grid shows one page, so the list index adds the rows on earlier pages. For
                // example, with PageSize 10, PageIndex 1 and RowIndex 3 the index is 13, position
                // 14.
                int index = gvr.RowIndex + (gvMembers.PageIndex * gvMembers.PageSize);

                TextBox nameOverrideBox = (TextBox)gvr.FindControl("textMemberNameOverride");

                if(nameOverrideBox != null)
                {
                    ApprovalProcessMembers[index].NameOverride = nameOverrideBox.Text.Trim(); 
                }

                WebNumericEditor editor = (WebNumericEditor)gvr.FindControl("wneAgeMultiplier");

                if (editor != null)
                {
                    ApprovalProcessMembers[index].DeadlineMultiplier = editor.ValueInt;
                }

                DropDownList list = (DropDownList)gvr.FindControl("listAgeInterval");

                if (list != null)
                {
                    // The interval list values must be AgeIntervalType names, since Enum.Parse is
                    // given the selected value directly.
                    ApprovalProcessMembers[index].DeadlineInterval = (WorkflowRule.AgeIntervalType)Enum.Parse(typeof(WorkflowRule.AgeIntervalType), list.SelectedValue);
                }


                DropDownList listGroupType = (DropDownList)gvr.FindControl("listGroupType");

                if (listGroupType != null)
                {
                    ApprovalProcessMembers[index].GroupMemberRoutingTypeEnum = (ApprovalProcessMember.GroupRoutingType)Enum.Parse(typeof(ApprovalProcessMember.GroupRoutingType), listGroupType.SelectedValue);
                }

                DropDownList listRequirement = (DropDownList)gvr.FindControl("listRequirement");

                if (listRequirement != null)
                {
                    // A value that does not parse, such as the empty value of a list that was
                    // cleared, leaves the stored requirement unchanged.
                    int num = 1;

                    if (Int32.TryParse(listRequirement.SelectedValue, out num))
                    {
                        ApprovalProcessMembers[index].Requirement = num;
                    }
                }

                DropDownList listRejRequirement = (DropDownList)gvr.FindControl("listRejRequirement");

                if (listRejRequirement != null)
                {
                    int num = 1;

                    if (Int32.TryParse(listRejRequirement.SelectedValue, out num))
                    {
                        ApprovalProcessMembers[index].RejRequirement = num;
                    }
                }

                DropDownList listRejectTo = (DropDownList)gvr.FindControl("listRejectTo");

                if (listRejectTo != null)
                {
                    int num = 1;

                    if (Int32.TryParse(listRejectTo.SelectedValue, out num))
                    {
                        ApprovalProcessMembers[index].RejectTo = num;
                    }
                }

                // An empty selection means no slot. A member keeps its previous slot when nothing
                // is selected and the list does not offer that slot, unless the signature target
                // or definition was changed during this edit. A slot the current options leave out
                // is therefore not cleared by unrelated postbacks.
                DropDownList listSignaturesControl = (DropDownList)gvr.FindControl("listSignatures");
                if (listSignaturesControl != null)
                {
                    Guid? selectedSignatureMemberId = !String.IsNullOrEmpty(listSignaturesControl.SelectedValue)
                        ? new Guid(listSignaturesControl.SelectedValue)
                        : default(Guid?);
                    Guid? previousSignatureMemberId = ApprovalProcessMembers[index].ApprovalSignatureDefinitionSignatureId;
                    bool previousSignatureIsUnavailable = previousSignatureMemberId.HasValue
                        && listSignaturesControl.Items.FindByValue(previousSignatureMemberId.Value.ToString()) == null;
                    if (!selectedSignatureMemberId.HasValue && previousSignatureIsUnavailable
                        && !(ViewState[VS_SignatureTargetChanged] as bool? ?? false)
                        && !(ViewState[VS_SignatureDefinitionChanged] as bool? ?? false))
                    {
                        continue;
                    }
                    ApprovalProcessMembers[index].ApprovalSignatureDefinitionSignatureId = selectedSignatureMemberId;
                }
            }
        }

        /// <summary>
        /// Splits the process deadline evenly across the members by converting it to the next
        /// smaller unit and rounding down. For example, 1 week and 3 members gives 7 / 3 = 2 days;
        /// 1 hour and 7 members gives 60 / 7 = 8 minutes; 5 minutes and 10 members gives 0 minutes.
        /// None gives 0 and None. With no members, or an interval not handled below, the result is
        /// 1 minute.
        /// </summary>
        private void GetDistributedDeadline(out int multiplier, out WorkflowRule.AgeIntervalType interval)
        {
            int equalMultiplier = 1;
            WorkflowRule.AgeIntervalType equalInterval = WorkflowRule.AgeIntervalType.Minute;

            if (ApprovalProcessMembers.Count > 0)
            {
                WorkflowRule.AgeIntervalType deadlineType = (WorkflowRule.AgeIntervalType)Enum.Parse(typeof(WorkflowRule.AgeIntervalType), listProcessDeadlineInterval.SelectedValue);

                switch (deadlineType)
                {
                    case WorkflowRule.AgeIntervalType.Week:

                        // The local holds a count of days here, of hours in the Day case and of
                        // minutes in the Hour case, despite the names.
                        int minutesUsingWeeksInAWeek = 7 * wneProcessDeadlineMultiplier.ValueInt;
                        equalMultiplier = (int)Math.Floor(((Decimal)minutesUsingWeeksInAWeek / (Decimal)ApprovalProcessMembers.Count));
                        equalInterval = WorkflowRule.AgeIntervalType.Day;
                        break;

                    case WorkflowRule.AgeIntervalType.Day:

                        int minutesUsingDaysInADay = 24 * wneProcessDeadlineMultiplier.ValueInt;
                        equalMultiplier = (int)Math.Floor(((Decimal)minutesUsingDaysInADay / (Decimal)ApprovalProcessMembers.Count));
                        equalInterval = WorkflowRule.AgeIntervalType.Hour;
                        break;

                    case WorkflowRule.AgeIntervalType.Hour:

                        int minutesUsingHoursInAHour = 60 * wneProcessDeadlineMultiplier.ValueInt;
                        equalMultiplier = (int)Math.Floor(((Decimal)minutesUsingHoursInAHour / (Decimal)ApprovalProcessMembers.Count));
                        equalInterval = WorkflowRule.AgeIntervalType.Minute;
                        break;

                    case WorkflowRule.AgeIntervalType.Minute:

                        equalMultiplier = (int)Math.Floor(((Decimal)wneProcessDeadlineMultiplier.ValueInt / (Decimal)ApprovalProcessMembers.Count));
                        equalInterval = WorkflowRule.AgeIntervalType.Minute;
                        break;

                    case WorkflowRule.AgeIntervalType.None:
                        equalMultiplier = 0;
                        equalInterval = WorkflowRule.AgeIntervalType.None;
                        break;
                }
            }

            multiplier = equalMultiplier;
            interval = equalInterval; 
        }

        /// <summary>
        /// One Member per user loaded for the document type. Each Member constructor also loads the
        /// document type's fields, so this costs one field query per user.
        /// </summary>
        private void CreateUsersAvailable()
        {
            UsersAvailable.Clear();
            UserCollection users = new UserCollection();

            if (users.LoadByDocType(_editDocTypeId))
            {
                foreach (User user in users)
                {
                    UsersAvailable.Add(new Member(user.Id.Value, ApprovalProcessMember.MemberType.User, _editDocTypeId)); 
                }
            }

            ViewState.Add(VS_ApprovalProcessUsersAvailable, UsersAvailable);
        }

        /// <summary>
        /// Same pattern as CreateUsersAvailable, for groups.
        /// </summary>
        private void CreateGroupsAvailable()
        {
            GroupsAvailable.Clear();
            GroupCollection groups = new GroupCollection();

            if (groups.LoadByDocType(_editDocTypeId))
            {
                foreach (Group group in groups)
                {
                    GroupsAvailable.Add(new Member(group.Id.Value, ApprovalProcessMember.MemberType.Group, _editDocTypeId));
                }
            }

            ViewState.Add(VS_ApprovalProcessGroupsAvailable, GroupsAvailable);
        }

        /// <summary>
        /// Keeps the enabled custom templates for this document type and stores them in view state
        /// so postbacks can reuse them without another query.
        /// </summary>
        private void LoadCustomMessageTemplates()
        {
            CustomMessageTemplates.Clear();

            MessageTemplateCollection messageTemplates = new MessageTemplateCollection();
            if (messageTemplates.LoadEnabledForApprovalProcess(_editDocTypeId))
            {
                foreach (MessageTemplate messageTemplate in messageTemplates)
                {
                    CustomMessageTemplates.Add(messageTemplate); 
                }
            }

            ViewState.Add(VS_CustomMessageTemplates, CustomMessageTemplates);
        }

        /// <summary>
        /// Turns the stored member rows into Member objects in the order the collection loads them.
        /// The stored row id is kept in Id so that the save updates these rows instead of adding
        /// new ones, and so that Contains can match them against stored members.
        /// </summary>
        private void LoadMembers()
        {
            ApprovalProcessMembers = new List<Member>();
            ApprovalProcessMemberCollection members = new ApprovalProcessMemberCollection();
            members.LoadByApprovalProcess(editProcess.Id.Value);

            foreach (ApprovalProcessMember apMember in members)
            {
                Member member = new Member(apMember.MemberId, apMember.TypeEnum, _editDocTypeId);
                member.Id = apMember.Id.Value;

                if (!String.IsNullOrEmpty(apMember.MemberNameOverride))
                {
                    member.NameOverride = apMember.MemberNameOverride;
                }

                if (member.TypeEnum == ApprovalProcessMember.MemberType.Group)
                {
                    // Only groups carry a routing type; other members keep the enum's default.
                    member.GroupMemberRoutingTypeEnum = apMember.GroupMemberRoutingTypeEnum;
                }

                member.Requirement = apMember.ApprovalRequirementNumber;
                member.RejRequirement = apMember.RejectionRequirementNumber;
                member.RejectTo = apMember.RejectToPosition;
                member.ApprovalSignatureDefinitionSignatureId = apMember.ApprovalSignatureDefinitionSignatureId;

                // A stored multiplier equal to MaxMultiplier keeps the Member default of 1.
                if (apMember.DeadlineMultiplier.Value != ApprovalProcess.MaxMultiplier)
                {
                    member.DeadlineMultiplier = apMember.DeadlineMultiplier.Value;
                }

                // A stored interval equal to MaxIntervalInMinutes becomes None, which hides the
                // row's multiplier. A stored interval that fails to parse keeps the default Day.
                if (apMember.DeadlineIntervalInMinutes != ApprovalProcess.MaxIntervalInMinutes)
                {
                    try
                    {
                        WorkflowRule.AgeIntervalType interval = (WorkflowRule.AgeIntervalType)Enum.Parse(typeof(WorkflowRule.AgeIntervalType), apMember.DeadlineInterval);
                        member.DeadlineInterval = interval;
                    }
                    catch { }
                }
                else
                {
                    member.DeadlineInterval = WorkflowRule.AgeIntervalType.None;
                }


                // DocType Field Permissions
                foreach (ApprovalProcessMemberFieldPermission permission in apMember.ApprovalProcessMemberFieldPermissionCollectionByApprovalProcessMemberId)
                {
                    foreach (MemberField memberField in member.MemberFields)
                    {
                        if (permission.DocTypeFieldId.Value == memberField.DocTypeFieldId)
                        {
                            memberField.AllowEdit = permission.AllowEdit.Value;
                            memberField.Id = permission.Id.Value;
                        }
                    }
                }



                ApprovalProcessMembers.Add(member);
            }
        }

        /// <summary>
        /// Binds either the member grid or a candidate grid. For gvMembers it first sets column
        /// visibility, and after binding it stores the list in view state, stores StartPosition in
        /// session and applies the requirement panel and deadline rules. Those rules act on the
        /// rows DataBind creates, so they must come after it.
        /// </summary>
        private void BindGrid(Controls.GridViewWithPageInfo gv, List<Member> members)
        {
            if (gv == gvMembers)
            {
                foreach (DataControlField dcf in gv.Columns)
                {
                    // Columns are found by comparing header text with resource strings, so a
                    // header whose text differs from its resource is never shown or hidden here.
                    if (dcf.HeaderText == GetLocalResourceObject("SR_CustomName").ToString())
                    {
                        dcf.Visible = cbAllowMemberNameOverride.Checked; 
                    }
                    if (dcf.HeaderText == GetLocalResourceObject("SR_Deadline").ToString()) // Deadline
                    {
                        dcf.Visible = this.ShowMemberDeadlines;
                    }
                    if (dcf.HeaderText == GetLocalResourceObject("SR_RoutingType").ToString())
                    {
                        // The routing type column appears only when at least one member is a
                        // group.
                        bool anyGroupMembers = false;
                        foreach (Member member in ApprovalProcessMembers)
                        {
                            if (member.TypeEnum == ApprovalProcessMember.MemberType.Group)
                            {
                                anyGroupMembers = true; 
                            }
                        }

                        dcf.Visible = anyGroupMembers; 
                    }
                    if (dcf.HeaderText == GetLocalResourceObject("SR_ApprovalReq").ToString())
                    {
                        dcf.Visible = (listApprovalRequirement.SelectedValue == ApprovalProcess.ApprovalRequirementType.Number.ToString());
                    }
                    if (dcf.HeaderText == GetLocalResourceObject("SR_RejectionReq").ToString())
                    {
                        dcf.Visible = (listRejectionRequirement.SelectedValue == ApprovalProcess.RejectionRequirementType.Number.ToString());
                    }
                    if (dcf.HeaderText == GetLocalResourceObject("SR_RejectTo").ToString())
                    {
                        dcf.Visible = cbAllowCustomRejection.Checked;
                    }
                    // The Fields column needs both the process option and the configuration flag.
                    if (dcf.HeaderText == GetLocalResourceObject("tfFieldsResource1.HeaderText").ToString()) // Fields
                    {
                        dcf.Visible = cbAllowFieldEditLimiter.Checked && apSettings.AllowFieldEditLimiter;
                    }
                    // The Signatures column appears only when a definition other than the first
                    // item is selected.
                    if (dcf.HeaderText == GetLocalResourceObject("tfSignaturesResource1.HeaderText").ToString()) // Signatures
                    {
                        dcf.Visible = (listSignatureDefinitions.SelectedIndex > 0);
                    }
                }
            }

            // Grids are keyed by MemberId; the candidate grids read that key back as a Guid when
            // they restore and merge checkbox state.
            gv.DataKeyNames = new string[] { "MemberId" };
            gv.DataSource = members;
            gv.DataBind(members.Count);

            if (gv == gvMembers)
            {
                ViewState[VS_ApprovalProcessMembers] = ApprovalProcessMembers;
                Session.Add(Session_StartPosition, StartPosition);

                SetApprovalRequirementVisibility();
                SetMemberDeadlines();
            }

            // Set from whichever list was bound, so binding a candidate grid also sets this panel
            // from the candidate count.
            panelStartingPositionLabel.Visible = (members.Count > 0);
        }

        /// <summary>
        /// Shows the field permission view for the member at the given list index. The index is
        /// written as an attribute on gvFields and on the apply button so paging and Apply can find
        /// the member again through GetMemberIndexFromAttributes.
        /// </summary>
        private void BindMemberFields(int index)
        {
            Member member = ApprovalProcessMembers[index];
            labelFields.Text = GetLocalResourceObject("labelFieldsResource1.Text").ToString() + " " + member.Name;
            gvFields.DataKeyNames = new string[] { "DocTypeFieldId" };
            gvFields.DataSource = member.MemberFields;
            gvFields.DataBind(member.MemberFields.Count);
            gvFields.Attributes.Add(key_MemberIndex, index.ToString());
            ibApplyFields.Attributes.Add(key_MemberIndex, index.ToString());
            // View index 3 holds the field grid; the other handlers return to index 0 when they
            // finish.
            mainView.ActiveViewIndex = 3;
        }

        const string key_MemberIndex = "key_MemberIndex";

        /// <summary>
        /// Returns -1 when the attribute is missing or not a number.
        /// </summary>
        private int GetMemberIndexFromAttributes(AttributeCollection attributes)
        {
            int index = -1;
            if (!Int32.TryParse(attributes[key_MemberIndex], out index))
            {
                return -1;
            }
            return index;
        }
        /// <summary>
        /// Merges the checkbox state of the visible page of gvUsers into UserState, adding new ids
        /// and overwriting known ones, and stores the map in session. Paging and Apply call it
        /// first, because only the visible rows can be read.
        /// </summary>
        protected void UpdateUserState()
        {
            foreach (GridViewRow gvr in gvUsers.Rows)
            {
                if (gvr.RowType == DataControlRowType.DataRow)
                {
                    Guid Id = new Guid((gvUsers.DataKeys[gvr.RowIndex].Value.ToString()));

                    CheckBox cb = (CheckBox)gvr.FindControl("checkAddUser");
                    if (cb != null)
                    {
                        if (!UserState.ContainsKey(Id))
                        {
                            UserState.Add(Id, cb.Checked);
                        }
                        else
                        {
                            UserState[Id] = cb.Checked;
                        }
                    }
                }
            }

            Session.Add(Session_UserState, UserState);
        }

        /// <summary>
        /// The group counterpart of UpdateUserState, for gvGroups.
        /// </summary>
        protected void UpdateGroupState()
        {
            foreach (GridViewRow gvr in gvGroups.Rows)
            {
                if (gvr.RowType == DataControlRowType.DataRow)
                {
                    Guid Id = new Guid((gvGroups.DataKeys[gvr.RowIndex].Value.ToString()));

                    CheckBox cb = (CheckBox)gvr.FindControl("checkAddGroup");
                    if (cb != null)
                    {
                        if (!GroupState.ContainsKey(Id))
                        {
                            GroupState.Add(Id, cb.Checked);
                        }
                        else
                        {
                            GroupState[Id] = cb.Checked;
                        }
                    }
                }
            }

            Session.Add(Session_GroupState, GroupState);
        }

        /// <summary>
        /// The process-wide approval requirement matters only for group members, so the panel is
        /// shown only when at least one group is in the list.
        /// </summary>
        private void SetApprovalRequirementVisibility()
        {
            panelApprovalRequirement.Visible = false;

            foreach (Member member in ApprovalProcessMembers)
            {
                if (member.TypeEnum == ApprovalProcessMember.MemberType.Group)
                {
                    panelApprovalRequirement.Visible = true;
                    return; 
                }

            }
        }

        #region Event Handlers

        /// <summary>
        /// Fills the controls of one member row from ApprovalProcessMembers. Row indices are offset
        /// by the grid page, so every lookup uses the list index, not the row index.
        /// </summary>
        protected void gvMembers_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                int index = e.Row.RowIndex + (gvMembers.PageIndex * gvMembers.PageSize);

                Label labelPosition = (Label)e.Row.FindControl("labelPosition");

                if (labelPosition != null)
                {
                    // The position label is the 1-based list position, which is the numbering
                    // StartPosition and reject-to use.
                    labelPosition.Text = (1 + index).ToString("N0");
                }

                CheckBox cbStartPosition = (CheckBox)e.Row.FindControl("cbStartPosition");

                if (cbStartPosition != null)
                {
                    // Only the row whose position equals StartPosition is checked. Rows are
                    // created unchecked on each bind, so rebinding after a change leaves exactly
                    // that one checked.
                    if (1 + index == StartPosition)
                    {
                        cbStartPosition.Checked = true;
                    }
                }

                TextBox textMemberNameOverride = (TextBox)e.Row.FindControl("textMemberNameOverride");

                if(textMemberNameOverride != null)
                {
                    textMemberNameOverride.Text = ApprovalProcessMembers[index].NameOverride; 
                }  

                ImageButton moveUp = (ImageButton)e.Row.FindControl("ibMoveMemberUp");

                if (moveUp != null)
                {
                    moveUp.Visible = true;

                    // Move buttons are hidden at the list ends, judged on the whole list rather
                    // than the page: the first position has no Up and the last no Down.
                    if (index == 0)
                    {
                        moveUp.Visible = false;
                    }
                }

                ImageButton moveDown = (ImageButton)e.Row.FindControl("ibMoveMemberDown");

                if (moveDown != null)
                {
                    moveDown.Visible = true;

                    if (index == ApprovalProcessMembers.Count - 1)
                    {
                        moveDown.Visible = false;
                    }
                }

                DropDownList listGroupType = (DropDownList)e.Row.FindControl("listGroupType");

                if (listGroupType != null)
                {
                    listGroupType.Visible = (ApprovalProcessMembers[index].TypeEnum == ApprovalProcessMember.MemberType.Group);

                    if (ApprovalProcessMembers[index].UpToGroupByMemberId != null)
                    {
                        // The Review routing choice is kept only for groups that have exactly two
                        // memberships; any other group loses that item before the stored value is
                        // selected.
                        if (ApprovalProcessMembers[index].UpToGroupByMemberId.GroupMembershipCollectionByGroupId.Count != 2)
                        {
                            listGroupType.Items.Remove(listGroupType.Items.FindByValue(ApprovalProcessMember.GroupRoutingType.Review.ToString())); 
                        }
                    }

                    listGroupType.SelectedValue = ApprovalProcessMembers[index].GroupMemberRoutingTypeEnum.ToString();
                }

                DropDownList listRequirement = (DropDownList)e.Row.FindControl("listRequirement");

                if (listRequirement != null)
                {
                    // Requirement counts are shown only for groups routed as Multi. The list is
                    // rebuilt on each bind and filled only in Number mode, with one item per group
                    // membership. For example, a group with 4 memberships offers 1 to 4 votes.
                    listRequirement.Visible = (ApprovalProcessMembers[index].TypeEnum == ApprovalProcessMember.MemberType.Group && ApprovalProcessMembers[index].GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Multi);
                    listRequirement.Items.Clear();

                    if (listApprovalRequirement.SelectedValue == ApprovalProcess.ApprovalRequirementType.Number.ToString())
                    {
                        GroupMembershipCollection members = GroupMembershipCollection.LoadByGroupOrderedByName(ApprovalProcessMembers[index].MemberId);

                        for (int i = 1; i <= members.Count; i++)
                        {
                            listRequirement.Items.Add(new ListItem(String.Format(GetLocalResourceObject("SR_NumVotes").ToString(), i.ToString()), i.ToString()));
                        }

                        if (ApprovalProcessMembers[index].Requirement.HasValue)
                        {
                            listRequirement.SelectedValue = ApprovalProcessMembers[index].Requirement.Value.ToString();
                        }
                    }
                }

                DropDownList listRejRequirement = (DropDownList)e.Row.FindControl("listRejRequirement");

                if (listRejectionRequirement != null)
                {
                    // The rejection counterpart of the approval requirement list, filled only when
                    // the process rejection requirement is Number.
                    listRejRequirement.Visible = (ApprovalProcessMembers[index].TypeEnum == ApprovalProcessMember.MemberType.Group && ApprovalProcessMembers[index].GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Multi);
                    listRejRequirement.Items.Clear();

                    if (listRejectionRequirement.SelectedValue == ApprovalProcess.RejectionRequirementType.Number.ToString())
                    {
                        GroupMembershipCollection members = GroupMembershipCollection.LoadByGroupOrderedByName(ApprovalProcessMembers[index].MemberId);

                        for (int i = 1; i <= members.Count; i++)
                        {
                            listRejRequirement.Items.Add(new ListItem(String.Format(GetLocalResourceObject("SR_NumRejVotes").ToString(), i.ToString()), i.ToString()));
                        }

                        if (ApprovalProcessMembers[index].RejRequirement.HasValue)
                        {
                            listRejRequirement.SelectedValue = ApprovalProcessMembers[index].RejRequirement.Value.ToString();
                        }
                    }
                }

                DropDownList listRejectTo = (DropDownList)e.Row.FindControl("listRejectTo");

                if (listRejectTo != null)
                {
                    // With custom rejection, the items are "-1" for the user to choose, "0" for
                    // leaving the process, and every other 1-based position. For example, with 3
                    // members the row at index 1 offers -1, 0, 1 and 3.
                    listRejectTo.Items.Clear();

                    if (cbAllowCustomRejection.Checked)
                    {
                        listRejectTo.Visible = true;

                        listRejectTo.Items.Add(new ListItem(GetLocalResourceObject("SR_UserChooses").ToString(), "-1"));
                        listRejectTo.Items.Add(new ListItem(GetLocalResourceObject("SR_OffAP").ToString(), "0"));

                        for (int i = 0; i < ApprovalProcessMembers.Count; i++)
                        {
                            if (i != index)
                            {
                                int posVal = (1 + i);
                                listRejectTo.Items.Add(new ListItem(string.Format(GetLocalResourceObject("SR_PositionNum").ToString(),posVal.ToString()), posVal.ToString()));
                            }
                        }

                        if (ApprovalProcessMembers[index].RejectTo.HasValue)
                        {
                            listRejectTo.SelectedValue = ApprovalProcessMembers[index].RejectTo.Value.ToString();
                        }
                        else
                        {
                            // Without a stored target the last item is selected. That is the
                            // highest other position, or "0" when the process has a single member
                            // and the list holds only the two fixed items.
                            listRejectTo.SelectedIndex = Math.Max(0, listRejectTo.Items.Count - 1);
                        }
                    }
                    else
                    {
                        listRejectTo.Visible = false;
                    }
                }

                WebNumericEditor editor = (WebNumericEditor)e.Row.FindControl("wneAgeMultiplier");

                if (editor != null)
                {
                    editor.ValueInt = ApprovalProcessMembers[index].DeadlineMultiplier;
                }

                DropDownList listAgeInterval = (DropDownList)e.Row.FindControl("listAgeInterval");

                if (listAgeInterval != null)
                {
                    listAgeInterval.SelectedValue = ApprovalProcessMembers[index].DeadlineInterval.ToString();

                    // A member whose interval is None has no multiplier to enter, so the editor is
                    // hidden.
                    if (ApprovalProcessMembers[index].DeadlineInterval == WorkflowRule.AgeIntervalType.None)
                    {
                        if (editor != null)
                        {
                            editor.Visible = false;
                        }
                    }
                    else if (editor != null)
                    {
                        editor.Visible = true;
                    }
                }

                DropDownList listSignaturesControl = (DropDownList)e.Row.FindControl("listSignatures");
                if (listSignaturesControl != null)
                {
                    // Slot choices are offered only when a definition other than the first item is
                    // selected.
                    if (listSignatureDefinitions.SelectedIndex > 0)
                    {
                        SignatureDefinition signatureDefinition = new SignatureDefinition();

                        if (signatureDefinition.LoadByPrimaryKey(new Guid(listSignatureDefinitions.SelectedValue)))
                        {
                            if (signatureMemberOptions == null)
                            {
                                // Built once per bind and shared by all rows. With a packet
                                // template as target, only slots of the definition that exist and
                                // have no DependsOnSignatureId are kept.
                                signatureMemberOptions = Dravobex.ASPNET.Controls.MaterialDesign.DataAccess.OnDemandComboBoxSignatureDefinitionSignaturesDataSource.GetSignatureDefinitionSignaturesNameValueDataTable(signatureDefinition.Id.Value, new[] {
                                SignatureSessionSignatorySignature.SignatureTypeType.Full,
                                SignatureSessionSignatorySignature.SignatureTypeType.Initial
                            }, true);
                                if (SelectedSignaturePacketTemplateId.HasValue)
                                {
                                    SignatureDefinitionSignatureCollection definitionSlots = new SignatureDefinitionSignatureCollection();
                                    definitionSlots.LoadBySignatureDefinitionId(signatureDefinition.Id.Value);
                                    HashSet<Guid> eligibleSlots = new HashSet<Guid>(definitionSlots
                                        .Where(slot => slot.Id.HasValue && !slot.DependsOnSignatureId.HasValue)
                                        .Select(slot => slot.Id.Value));
                                    // Rows are removed while looping over a copy made by ToList,
                                    // because the Rows collection cannot change while it is being
                                    // enumerated.
                                    foreach (DataRow signatureRow in signatureMemberOptions.Rows.Cast<DataRow>().ToList())
                                    {
                                        Guid candidateSlotId;
                                        if (Guid.TryParse(Convert.ToString(signatureRow["Value"]), out candidateSlotId) && !eligibleSlots.Contains(candidateSlotId))
                                        {
                                            signatureMemberOptions.Rows.Remove(signatureRow);
                                        }
                                    }
                                }
                            }
                            listSignaturesControl.DataSource = signatureMemberOptions;
                            listSignaturesControl.DataTextField = "Name";
                            listSignaturesControl.DataValueField = "Value";
                            listSignaturesControl.DataBind();

                            // A member without a slot gives an empty string, which selects an item
                            // only if the table has one with an empty value.
                            string selectedSignatureMemberId = ApprovalProcessMembers[index].ApprovalSignatureDefinitionSignatureId.ToString();
                            if (listSignaturesControl.Items.FindByValue(selectedSignatureMemberId) != null)
                            {
                                listSignaturesControl.SelectedValue = selectedSignatureMemberId;
                            }
                        }

                        // The slot list is hidden for rows where a single signer cannot be named,
                        // as decided by GetRowListSignaturesVisibility.
                        listSignaturesControl.Visible = GetRowListSignaturesVisibility(ApprovalProcessMembers[index]);
                    }
                }
            }
        }

        /// <summary>
        /// Users and creators always name one signer. A group qualifies when it is routed as
        /// Single, or as Multi while the process needs only a single approval. Any other routing
        /// type returns false.
        /// </summary>
        private bool GetRowListSignaturesVisibility(Member approvalProcessMember)
        {
            if (approvalProcessMember.TypeEnum == ApprovalProcessMember.MemberType.Group)
            {
                switch (approvalProcessMember.GroupMemberRoutingTypeEnum)
                {
                    case ApprovalProcessMember.GroupRoutingType.Multi:
                        return listApprovalRequirement.SelectedValue == ApprovalProcess.ApprovalRequirementType.Single.ToString();

                    case ApprovalProcessMember.GroupRoutingType.Single:
                        return true;
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// CommandArgument carries the list index of the row. Every command, including one that
        /// does nothing, ends with a rebind of the member grid.
        /// </summary>
        protected void gvMembers_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            int index = 0;

            if (Int32.TryParse(e.CommandArgument.ToString(), out index))
            {
                switch (e.CommandName)
                {
                    case "Up":

                        if (index > 0)
                        {
                            // Grid edits are saved before the move, because the rebind would
                            // otherwise discard them. StartPosition is not adjusted, so the start
                            // stays on the position number, not on the member that moved.
                            SaveMemberOptions();

                            Member member = ApprovalProcessMembers[index];
                            ApprovalProcessMembers.RemoveAt(index);
                            ApprovalProcessMembers.Insert(index - 1, member);
                        }

                        break;

                    case "Down":

                        if (index < ApprovalProcessMembers.Count - 1)
                        {
                            SaveMemberOptions();

                            Member member = ApprovalProcessMembers[index];
                            ApprovalProcessMembers.RemoveAt(index);
                            ApprovalProcessMembers.Insert(index + 1, member);
                        }

                        break;

                    case "Remove":

                        ApprovalProcessMembers.RemoveAt(index);

                        // Keeps the start on the same member when an earlier member, or the start
                        // member itself, is removed. For example, start 3 and removing index 1
                        // (position 2) gives start 2. Start 1 is never decremented.
                        if (StartPosition >= (1 + index) && StartPosition != 1)
                        {
                            StartPosition--;
                        }

                        break;
                    case "FieldPermissions":
                        // The field view always opens on its first page.
                        gvFields.PageIndex = 0;
                        BindMemberFields(index);
                        break;
                }

                BindGrid(gvMembers, ApprovalProcessMembers);
            }
        }

        protected void gvMembers_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            SaveMemberOptions();
            gvMembers.PageIndex = e.NewPageIndex; 
            BindGrid(gvMembers, ApprovalProcessMembers);
        }

        /// <summary>
        /// Restores each row's checkbox from UserState so that selections survive paging.
        /// </summary>
        protected void gvUsers_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                Guid Id = (Guid)gvUsers.DataKeys[e.Row.RowIndex][0];

                if (UserState.ContainsKey(Id))
                {
                    CheckBox cb = (CheckBox)e.Row.FindControl("checkAddUser");
                    if (cb != null)
                    {
                        cb.Checked = UserState[Id];
                    }
                }
            }
        }

        /// <summary>
        /// The current page is merged before the page changes, otherwise its checkboxes would be
        /// lost.
        /// </summary>
        protected void gvUsers_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            UpdateUserState();
            gvUsers.PageIndex = e.NewPageIndex;
            BindGrid(gvUsers, UsersAvailable);
        }

        protected void gvGroups_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                Guid Id = (Guid)gvGroups.DataKeys[e.Row.RowIndex][0];

                if (GroupState.ContainsKey(Id))
                {
                    CheckBox cb = (CheckBox)e.Row.FindControl("checkAddGroup");
                    if (cb != null)
                    {
                        cb.Checked = GroupState[Id];
                    }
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
        /// The member index is read back from the attribute written by BindMemberFields.
        /// ibApplyFields_Click reads only the rows of the page shown at the time of the click.
        /// </summary>
        protected void gvFields_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            gvFields.PageIndex = e.NewPageIndex;
            BindMemberFields(GetMemberIndexFromAttributes(gvFields.Attributes));
        }

        protected void gvFields_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType != DataControlRowType.DataRow)
            {
                return;
            }
            MemberField memberField = e.Row.DataItem as MemberField;
            if (memberField != null)
            {
                CheckBox checkAllowEdit = (CheckBox)e.Row.FindControl("checkAllowEdit");
                if (checkAllowEdit != null)
                {
                    checkAllowEdit.Checked = memberField.AllowEdit;
                }
            }
        }

        /// <summary>
        /// These handlers change what the member grid shows, so they copy the grid edits first and
        /// then rebind.
        /// </summary>
        protected void listDeadlineType_SelectedIndexChanged(object sender, EventArgs e)
        {
            SaveMemberOptions();
            BindGrid(gvMembers, ApprovalProcessMembers); 
        }

        protected void listGroupType_SelectedIndexChanged(object sender, EventArgs e)
        {
            SaveMemberOptions();
            BindGrid(gvMembers, ApprovalProcessMembers); 
        }

        /// <summary>
        /// When the system field is switched on with an empty name, it proposes the process name
        /// followed by the localized suffix, cut so that the result fits MaxLength. For example,
        /// with MaxLength 50, a 7-character suffix and a 48-character name, 48 + 7 &gt; 50, so the
        /// first 43 characters are kept before the suffix.
        /// </summary>
        protected void cbEnableSystemField_CheckedChanged(object sender, EventArgs e)
        {
            panelSystemFieldName.Visible = cbEnableSystemField.Checked;

            if (cbEnableSystemField.Checked && textSystemFieldName.Text.Trim().Length == 0)
            {
                string suffix = (string)GetLocalResourceObject("SR_DefaultSystemFieldNameSuffix");

                if ((textProcessName.Text.Trim().Length + suffix.Length) > textSystemFieldName.MaxLength)
                {
                    int trimmedLength = textSystemFieldName.MaxLength - suffix.Length;
                    textSystemFieldName.Text = (textProcessName.Text.Substring(0, trimmedLength) + suffix);

                }
                else
                {
                    textSystemFieldName.Text = (textProcessName.Text + suffix);
                }
            }
        }

        /// <summary>
        /// Shows the field-editing option and rebinds, so the Fields column follows the checkbox.
        /// </summary>
        protected void cbAllowFieldEditLimiter_CheckedChanged(object sender, EventArgs e)
        {
            panelFieldEditLimiterAllowed.Visible = (cbAllowFieldEditLimiter.Checked);

            BindGrid(gvMembers, ApprovalProcessMembers);
        }

        protected void cbEnableDeadlines_CheckedChanged(object sender, EventArgs e)
        {
            SaveMemberOptions();
            BindGrid(gvMembers, ApprovalProcessMembers);
        }

        /// <summary>
        /// Recomputes only the row deadline inputs; the grid is not rebound.
        /// </summary>
        protected void cbMembersHaveEqualDeadlines_CheckedChanged(object sender, EventArgs e)
        {
            SetMemberDeadlines(); 
        }

        protected void cbAllowCustomRejection_CheckedChanged(object sender, EventArgs e)
        {
            SaveMemberOptions();
            BindGrid(gvMembers, ApprovalProcessMembers);
        }

        protected void cbAllowMemberNameOverride_CheckedChanged(object sender, EventArgs e)
        {
            SaveMemberOptions();
            BindGrid(gvMembers, ApprovalProcessMembers);
        }

        /// <summary>
        /// A new process interval changes the equal split, so the row deadlines are recomputed as
        /// well as checked.
        /// </summary>
        protected void listProcessDeadlineInterval_SelectedIndexChanged(object sender, EventArgs e)
        {
            VerifyApprovalIntervals();
            SetMemberDeadlines(); 
        }

        /// <summary>
        /// A new process multiplier changes the equal split, for example from 2 days to 3 days over
        /// 3 members gives 24 hours each instead of 16.
        /// </summary>
        protected void wneProcessDeadlineMultiplier_ValueChanged(object sender, TextEditorValueChangedEventArgs e)
        {
            SetMemberDeadlines(); 
        }

        protected void listAgeInterval_SelectedIndexChanged(object sender, EventArgs e)
        {
            VerifyApprovalIntervals();
        }

        protected void listApprovalRequirement_SelectedIndexChanged(object sender, EventArgs e)
        {
            SaveMemberOptions();
            BindGrid(gvMembers, ApprovalProcessMembers); 
        }

        protected void listRejectionRequirement_SelectedIndexChanged(object sender, EventArgs e)
        {
            SaveMemberOptions();
            BindGrid(gvMembers, ApprovalProcessMembers); 
        }

        protected void listScheduleResetInterval_SelectedIndexChanged(object sender, EventArgs e)
        {
            VerifyApprovalIntervals();
        }

        /// <summary>
        /// For each visible member row, hides the multiplier when the row's interval list has its
        /// first item selected and shows it otherwise. Nothing is written to
        /// ApprovalProcessMembers.
        /// </summary>
        private void VerifyApprovalIntervals()
        {
            foreach (System.Web.UI.WebControls.GridViewRow gvRow in gvMembers.Rows)
            {
                WebNumericEditor wne = (WebNumericEditor)gvRow.FindControl("wneAgeMultiplier");
                DropDownList list = (DropDownList)gvRow.FindControl("listAgeInterval");

                if (wne != null && list != null)
                {
                    if (list.SelectedIndex == 0)
                    {
                        wne.Visible = false;
                    }
                    else
                    {
                        wne.Visible = true;
                    }
                }
            }
        }

        /// <summary>
        /// Makes the clicked row the start position. Grid edits are saved first because the rebind
        /// would otherwise lose them.
        /// </summary>
        protected void cbStartPosition_CheckedChanged(object sender, EventArgs e)
        {
            SaveMemberOptions(); 

            CheckBox cb = sender as CheckBox;

            if (cb != null)
            {
                // The row is reached through Parent.Parent, which expects the checkbox to sit
                // directly in the grid cell.
                GridViewRow gvr = cb.Parent.Parent as GridViewRow;
                if (gvr != null)
                {
                    int index = (gvr.RowIndex + (gvMembers.PageIndex * gvMembers.PageSize));
                    StartPosition = (1+index);
                    BindGrid(gvMembers, ApprovalProcessMembers); 
                }
            }
        }

        /// <summary>
        /// Opens the user dialog with no selections. The session map is removed so the next
        /// postback starts empty, and the checkboxes are cleared after binding to override any
        /// state gvUsers_RowDataBound restored from the map loaded earlier in this request.
        /// </summary>
        protected void ibAddUserMember_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            Session.Remove(Session_UserState);
            gvUsers.PageIndex = 0; 
            BindGrid(gvUsers, UsersAvailable);

            foreach (GridViewRow gvr in gvUsers.Rows)
            {
                CheckBox cb = (CheckBox)gvr.FindControl("checkAddUser");
                cb.Checked = false;
            }

            mainView.ActiveViewIndex = 1;
        }

        /// <summary>
        /// The group counterpart of ibAddUserMember_Click, opening view 2.
        /// </summary>
        protected void ibAddGroupMember_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            Session.Remove(Session_GroupState);
            gvGroups.PageIndex = 0; 
            BindGrid(gvGroups, GroupsAvailable);

            foreach (GridViewRow gvr in gvGroups.Rows)
            {
                CheckBox cb = (CheckBox)gvr.FindControl("checkAddGroup");
                cb.Checked = false;
            }

            mainView.ActiveViewIndex = 2;
        }

        /// <summary>
        /// The creator member has no user or group, so its MemberId is Guid.Empty and its name
        /// comes from the localized creator text.
        /// </summary>
        protected void ibAddCreatorMember_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            ApprovalProcessMembers.Add(new Member(Guid.Empty, ApprovalProcessMember.MemberType.Creator, _editDocTypeId));
            BindGrid(gvMembers, ApprovalProcessMembers);
        }

        /// <summary>
        /// Adds every checked user in the order of UsersAvailable, after merging the visible page.
        /// A user already in the process can be added again; only consecutive repeats are rejected
        /// on save. The new members are appended, so the row indices SaveMemberOptions uses still
        /// point at the earlier members.
        /// </summary>
        protected void ibAddUserApply_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            UpdateUserState();

            foreach (Member member in UsersAvailable)
            {
                if (UserState.ContainsKey(member.MemberId) && UserState[member.MemberId])
                {
                    ApprovalProcessMembers.Add(new Member(member.MemberId, ApprovalProcessMember.MemberType.User, _editDocTypeId));
                }
            }

            SaveMemberOptions();
            BindGrid(gvMembers, ApprovalProcessMembers);
            mainView.ActiveViewIndex = 0;
        }

        protected void ibAddUserCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            mainView.ActiveViewIndex = 0;
        }

        /// <summary>
        /// The group counterpart of ibAddUserApply_Click.
        /// </summary>
        protected void ibAddGroupApply_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            UpdateGroupState();

            foreach (Member member in GroupsAvailable)
            {
                if (GroupState.ContainsKey(member.MemberId) && GroupState[member.MemberId])
                {
                    ApprovalProcessMembers.Add(new Member(member.MemberId, ApprovalProcessMember.MemberType.Group, _editDocTypeId));
                }
            }

            SaveMemberOptions();
            BindGrid(gvMembers, ApprovalProcessMembers);
            mainView.ActiveViewIndex = 0;
        }

        protected void ibAddGroupCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            mainView.ActiveViewIndex = 0;
        }

        /// <summary>
        /// Copies the AllowEdit checkboxes of the shown field rows into the member's fields,
        /// matching on DocTypeFieldId. The list is stored in view state here because the member
        /// grid is not rebound.
        /// </summary>
        protected void ibApplyFields_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            int index = GetMemberIndexFromAttributes(gvFields.Attributes);
            Member member = ApprovalProcessMembers[index];

            foreach (GridViewRow gvr in gvFields.Rows)
            {
                Guid Id = new Guid((gvFields.DataKeys[gvr.RowIndex].Value.ToString()));

                foreach (MemberField field in member.MemberFields)
                {
                    if (field.DocTypeFieldId == Id)
                    {
                        CheckBox cb = (CheckBox)gvr.FindControl("checkAllowEdit");

                        if (cb != null)
                        {
                            field.AllowEdit = cb.Checked;
                        }
                    }
                }
            }
            ViewState[VS_ApprovalProcessMembers] = ApprovalProcessMembers;
            mainView.ActiveViewIndex = 0;
        }

        protected void ibCancelFields_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            mainView.ActiveViewIndex = 0;
        }

        /// <summary>
        /// Runs the save under the signature mutation lock and a transaction scope. Complete is
        /// reached only when SaveProcessAndMembers returns true, and the redirect happens after
        /// both usings have been disposed. Only ApprovalSignatureConfigurationException is caught
        /// here; any other exception propagates.
        /// </summary>
        protected void ibApply_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            try
            {
                using (ApprovalProcessSignatureConfiguration.AcquireMutationLock())
                using (var transaction = new DatabaseTransactionScope())
                {
                    // For an existing process, LockProcess must succeed before anything else; a
                    // failure is reported as a configuration conflict.
                    if (!isNew && !ApprovalProcessSignatureConfiguration.LockProcess(editProcess.Id.Value))
                    {
                        throw new ApprovalSignatureConfigurationException("CONFIGURATION_CONFLICT", "This approval process is no longer available. Reload the page.");
                    }

                    if (!isNew)
                    {
                        // Reloads the stored process inside the lock and scope, so the form values
                        // are applied to its current stored state and any setting this save does
                        // not write keeps its stored value.
                        ApprovalProcess persistedProcess = new ApprovalProcess();
                        if (!persistedProcess.LoadByPrimaryKey(editProcess.Id.Value))
                        {
                            throw new ApprovalSignatureConfigurationException("CONFIGURATION_CONFLICT", "This approval process is no longer available. Reload the page.");
                        }
                        editProcess = persistedProcess;
                    }
                    else
                    {
                        // A new process gets its id here, so the member rows built in
                        // SaveProcessAndMembers can reference it before the process itself is
                        // saved.
                        if (!editProcess.Id.HasValue)
                        {
                            editProcess.Id = Guid.NewGuid();
                        }
                        editProcess.DocTypeId = _editDocTypeId;
                    }

                    // The actor and the before snapshot are taken before SaveProcessAndMembers
                    // changes editProcess, so they describe the stored configuration.
                    signatureActor = myUtil.GetCurrentUser(this);
                    signatureBefore = ApprovalProcessSignatureConfiguration.Capture(
                        editProcess,
                        isNew ? Enumerable.Empty<ApprovalProcessMember>() : editProcess.ApprovalProcessMemberCollectionByApprovalProcessId);

                    if (!SaveProcessAndMembers())
                    {
                        // Validation failed: the error label is already set and the scope is left
                        // without Complete.
                        return;
                    }

                    transaction.Complete();
                }

                // The false argument lets the request continue instead of ending it, and
                // CompleteRequest then skips the remaining pipeline steps.
                Response.Redirect("~/Admin/Catalogs/AdminDocTypeApprovalProcesses.aspx", false);
                Context.ApplicationInstance.CompleteRequest();
            }
            catch (ApprovalSignatureConfigurationException ex)
            {
                // The message is HTML-encoded because the label renders raw text. A conflict adds
                // a link that reloads the same process with newui=false, built from
                // attribute-encoded request data.
                labelError.Text = System.Web.HttpUtility.HtmlEncode(ex.Message);
                if (ex.Code == "CONFIGURATION_CONFLICT")
                {
                    labelError.Text += "<br /><a href=\"" + System.Web.HttpUtility.HtmlAttributeEncode(Request.Path + "?id=" + editProcess.Id + "&newui=false") + "\">Reload latest settings</a> (this discards the unsaved draft).";
                }
                panelError.Visible = true;
            }
        }

        /// <summary>
        /// Validates the form, copies it onto editProcess, builds one member entity per list entry
        /// and then saves in order: process, system field, auto-start records, process deadline
        /// records, removal of dropped members, then each member with its deadline, arrival and
        /// field-permission records, and finally the audit entry. Each validation failure sets
        /// labelError, shows the panel and returns false before anything is written.
        /// </summary>
        private bool SaveProcessAndMembers()
        {
            // Names must be one or more word characters, underscores, hyphens, dots or spaces and
            // nothing else. For example, "Invoice Review_2" passes and "A/B" fails.
            System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex("^[\\w_\\-\\.\\ ]+$");
            // Process
            if (!reg.Match(textProcessName.Text).Success)
            {
                labelError.Text = GetLocalResourceObject("SR_ProvideValidName").ToString()
                    + "<br />" + GetLocalResourceObject("SR_NameConsistsOf").ToString();
                panelError.Visible = true; 

                return false; 
            }

            if (cbEnableSystemField.Checked)
            {
                if (!reg.Match(textSystemFieldName.Text).Success)
                {
                    labelError.Text = GetLocalResourceObject("SR_ProvideValidSystemFieldName").ToString()
                        + "<br />" + GetLocalResourceObject("SR_NameConsistsOf").ToString();
                    panelError.Visible = true;

                    return false;
                }
            }

            // A process needs at least one member.
            if (ApprovalProcessMembers.Count == 0)
            {
                labelError.Text = GetLocalResourceObject("SR_SelectUserOrGroup").ToString();
                panelError.Visible = true; 

                return false; 
            }


            // Check for Duplicates
            List<string> dupNames = new List<string>();
            // A random Guid that no member can match, so the first member is never flagged. Only
            // back-to-back repeats are reported: members A, B, A pass, while A, A, B fail with A's
            // name listed once.
            Guid prevID = Guid.NewGuid(); 

            foreach (Member member in ApprovalProcessMembers)
            {
                if (member.MemberId == prevID)
                {
                    if (!dupNames.Contains(member.Name))
                    {
                        dupNames.Add(member.Name); 
                    }
                }
                prevID = member.MemberId; 
            }

            if (dupNames.Count > 0)
            {
                string error = GetLocalResourceObject("SR_MemberExistConsecutive").ToString() + "<br />";

                string errText = GetLocalResourceObject("SR_MemberSingleConsecutively").ToString() + "<br />";
                if (dupNames.Count > 1)
                {
                    errText = GetLocalResourceObject("SR_MemberMultipleConsecutively").ToString() + "<br />";
                }

                int nameIndex = 0;
                string dupNamesText = "";
                foreach(string dupName in dupNames)
                {
                    if (nameIndex > 0)
                    {
                        dupNamesText += ", "; 
                    }
                    dupNamesText += dupName;
                    nameIndex++; 
                }

                labelError.Text = error + errText + dupNamesText; 
                panelError.Visible = true; 

                return false; 
            }


            // A stored member that still has approval steps cannot be removed. Contains uses
            // Member.Equals, which compares only Id, so members added on this page (Id Guid.Empty)
            // never stand in for a stored one.
            if (!isNew)
            {
                List<string> membersSkippingAP = new List<string>();
                foreach (ApprovalProcessMember member in editProcess.ApprovalProcessMemberCollectionByApprovalProcessId)
                {
                    Member passedInMember = new Member(member.MemberId, member.TypeEnum, _editDocTypeId);
                    passedInMember.Id = member.Id.Value; 

                    if (ApprovalProcessStepCollection.GetCountByApprovalProcessMember(passedInMember.Id, false, null) > 0 && !ApprovalProcessMembers.Contains(passedInMember))
                    {
                        membersSkippingAP.Add(passedInMember.Name);
                    }
                }

                if (membersSkippingAP.Count > 0)
                {
                    string error = GetLocalResourceObject("SR_MemberWithWork").ToString() + "<br />";
                    if (membersSkippingAP.Count > 1)
                    {
                        error = GetLocalResourceObject("SR_MembersWithWork").ToString() + "<br />";
                    }

                    int nameIndex = 0;
                    string dupNamesText = "";
                    foreach (string dupName in membersSkippingAP)
                    {
                        if (nameIndex > 0)
                        {
                            dupNamesText += ", ";
                        }
                        dupNamesText += dupName;
                        nameIndex++;
                    }

                    labelError.Text = error + dupNamesText;
                    panelError.Visible = true;

                    return false;
                }
            }

            // From here editProcess holds the form values, even if a later check returns false.
            editProcess.DocTypeId = _editDocTypeId;
            editProcess.Name = textProcessName.Text;
            editProcess.Enabled = cbEnableProcess.Checked;
            editProcess.StartPosition = StartPosition;
            editProcess.Priority = int.Parse(listProcessPriority.SelectedValue);
            editProcess.ApprovalRequirement = listApprovalRequirement.SelectedValue;
            editProcess.RejectionRequirement = listRejectionRequirement.SelectedValue;
            editProcess.AllowFirstRejection = cbAllowFirstRejection.Checked;
            editProcess.AllowCustomRejectToPositions = cbAllowCustomRejection.Checked;
            editProcess.RequireNote = cbRequireNote.Checked;
            editProcess.CombinePreviousAndCurrentNote = cbCombinePreviousAndCurrentNote.Checked;
            editProcess.AllowMemberNameOverride = cbAllowMemberNameOverride.Checked; 
            editProcess.EnableDeadlines = cbEnableDeadlines.Checked;
            editProcess.EnableArrivalMessaging = cbEnableArrivalMessage.Checked;
            editProcess.EnableAutoStart = cbEnableAutoStart.Checked;
            editProcess.RemoveOnOtherAssignment = cbRemoveOnOtherAssignment.Checked;
            editProcess.AllowCustomRejectToPositions = cbAllowCustomRejection.Checked;
            editProcess.DeadlineType = listDeadlineType.SelectedValue;
            editProcess.DeadlineMultiplier = wneProcessDeadlineMultiplier.ValueInt;
            editProcess.DeadlineInterval = listProcessDeadlineInterval.SelectedValue;
            editProcess.MembersHaveEqualDeadlines = cbMembersHaveEqualDeadlines.Checked; 
            editProcess.ScheduleResetMultiplier = wneScheduleResetMultiplier.ValueInt;
            editProcess.ScheduleResetInterval = listScheduleResetInterval.SelectedValue;
            editProcess.DeadlineMessageType = listDeadlineMessageType.SelectedValue;
            editProcess.DeadlineMessageMessageType = listMessagingMessageType.SelectedValue;
            editProcess.AllowFieldEditLimiter = cbAllowFieldEditLimiter.Checked;
            editProcess.LimitAllFieldEditing = cbLimitAllFieldEditing.Checked;
            editProcess.AttachDocumentToArrivalMessage = cbAttachDocumentToArrivalMessage.Checked;
            editProcess.IncludeApproveRejectLinksInArrivalMessage = cbIncludeApproveRejectLinksInArrivalMessage.Checked;
            editProcess.UseCustomMessageTemplates = cbUseCustomMessageTemplates.Checked;

            // Both template ids are parsed from the selected values. With custom templates off,
            // the stored ids are left unchanged.
            if (cbUseCustomMessageTemplates.Checked)
            {
                editProcess.CustomArrivalMessageTemplateId = new Guid(listCustomArrivalMessageTemplate.SelectedValue); 
                editProcess.CustomDeadlineMessageTemplateId = new Guid(listCustomDeadlineMessageTemplate.SelectedValue); 
            }

            // The stored definition is overwritten only for a new process or when the definition
            // or target was changed during this edit, because those handlers set the definition
            // flag.
            if (isNew || ViewState[VS_SignatureDefinitionChanged] as bool? == true)
            {
                editProcess.ApprovalSignatureDefinitionId =
                    listSignatureDefinitions.SelectedIndex <= 0
                    ? default(Guid?)
                    : new Guid(listSignatureDefinitions.SelectedValue);
            }

            // The template and the receiving doc type are stored together: both set when a
            // template routes signing to another doc type, otherwise both null.
            if (isNew || ViewState[VS_SignatureTargetChanged] as bool? == true)
            {
                editProcess.ApprovalSignaturePacketTemplateId = SelectedSignaturePacketTemplateId;
                editProcess.ApprovalSignatureDocTypeId = SelectedSignaturePacketTemplateId.HasValue ? SignatureDocTypeId : default(Guid?);
            }

            // Members
            int priority = 1;
            // Copies the last grid edits before the member entities are built. Grid edits do not
            // change MemberId, so the checks above are unaffected.
            SaveMemberOptions();
            bool anyChange = false; 

            // Check for changes that might invalidate completed approval conditions
            if(!isNew && ApprovalProcessMembers.Count != editProcess.ApprovalProcessMemberCollectionByApprovalProcessId.Count)
            {
                anyChange = true; 
            }

            ApprovalProcessMemberCollection amc = new ApprovalProcessMemberCollection();
            List<Member> memberFields = new List<Member>();
            foreach (Member member in ApprovalProcessMembers)
            {
                ApprovalProcessMember apMember = new ApprovalProcessMember();

                // Members loaded from the database update their own row. A member whose Id loads
                // no row gets a new entity with a new id under this process, and that also counts
                // as a change.
                if (!apMember.LoadByPrimaryKey(member.Id))
                {
                    apMember.AddNew();
                    apMember.Id = Guid.NewGuid();

                    apMember.ApprovalProcessId = editProcess.Id.Value;

                    anyChange = true; 
                }

                // Creators get neither UserId nor GroupId; only users and groups reference another
                // record.
                apMember.TypeEnum = member.TypeEnum;

                if (member.TypeEnum == ApprovalProcessMember.MemberType.User)
                {
                    apMember.UserId = member.MemberId;
                }
                else if (member.TypeEnum == ApprovalProcessMember.MemberType.Group)
                {
                    apMember.GroupId = member.MemberId;
                }

                apMember.MemberName = member.Name;

                // The override is written only while overrides are allowed; otherwise the stored
                // override is left as it is.
                if (editProcess.AllowMemberNameOverride.Value)
                {
                    apMember.MemberNameOverride = member.NameOverride; 
                }

                if (member.TypeEnum == ApprovalProcessMember.MemberType.User)
                {
                    apMember.GroupMemberRoutingType = "";
                }
                else if (member.TypeEnum == ApprovalProcessMember.MemberType.Group)
                {
                    apMember.GroupMemberRoutingTypeEnum = member.GroupMemberRoutingTypeEnum;
                }

                // A stored member whose position differs from its list position counts as a
                // change. For example, swapping the first two members changes both positions.
                if (!isNew)
                {
                    if (apMember.Position != priority)
                    {
                        anyChange = true; 
                    }
                }

                // Positions are renumbered 1 to n in list order, which is the numbering
                // StartPosition and the reject-to values use.
                apMember.Position = priority++;


                // Requirement counts are kept only in Number mode and are cleared otherwise, so a
                // switch away from Number removes them.
                if (editProcess.ApprovalRequirement == ApprovalProcess.ApprovalRequirementType.Number.ToString())
                {
                    if (member.Requirement.HasValue)
                    {
                        apMember.ApprovalRequirementNumber = member.Requirement.Value; 
                    }
                    else
                    {
                        apMember.ApprovalRequirementNumber = null; 
                    }
                }
                else
                {
                    apMember.ApprovalRequirementNumber = null;
                }

                if (editProcess.RejectionRequirement == ApprovalProcess.RejectionRequirementType.Number.ToString())
                {
                    if (member.RejRequirement.HasValue)
                    {
                        apMember.RejectionRequirementNumber = member.RejRequirement.Value;
                    }
                    else
                    {
                        apMember.RejectionRequirementNumber = null;
                    }
                }
                else
                {
                    apMember.RejectionRequirementNumber = null;
                }

                // Reject-to targets are stored only while custom rejection is allowed.
                if (editProcess.AllowCustomRejectToPositions.Value)
                {
                    if (member.RejectTo.HasValue)
                    {
                        apMember.RejectToPosition = member.RejectTo.Value;
                    }
                    else
                    {
                        apMember.RejectToPosition = null;
                    }
                }
                else
                {
                    apMember.RejectToPosition = null;
                }


                apMember.DeadlineMultiplier = member.DeadlineMultiplier;
                apMember.DeadlineInterval = member.DeadlineInterval.ToString();
                apMember.ApprovalSignatureDefinitionSignatureId = member.ApprovalSignatureDefinitionSignatureId;

                // The entities are attached to amc in list order; the save loop below relies on
                // that order to pair each entity with its Member.
                amc.AttachEntity(apMember);

                memberFields.Add(member);
            }

            // When a change was detected and report templates use this process, the save is
            // refused, the template names are listed, and only the back button is left.
            if (!isNew & anyChange)
            {
                // Don't allow an update if this change would invalidate conditions for completion on any associated report templates
                Dictionary<Guid, string> reportTemplates = ApprovalProcessCollection.GetReportTemplatesByApprovalProcess(editProcess.Id.Value);

                if (reportTemplates.Count > 0)
                {
                    labelError.Text = GetLocalResourceObject("SR_ReportTemplatesUsingProcess").ToString() + "<br />";

                    foreach (KeyValuePair<Guid, string> reportTemplate in reportTemplates)
                    {
                        labelError.Text += reportTemplate.Value + "<br />";
                    }

                    panelError.Visible = true;
                    panelMainButtons.Visible = false;
                    panelBackButton.Visible = true;

                    return false; 
                }
            }

            // Validation receives the before snapshot, the changed process and the incoming
            // members. The token is the one from this request's snapshot for a new process, and
            // the one captured on first load for an existing one. The last argument is true when
            // the process is being saved disabled. An exception thrown here reaches ibApply_Click
            // before anything is saved.
            List<ApprovalProcessMember> incomingMembers = amc.Cast<ApprovalProcessMember>().ToList();
            ApprovalProcessSignatureConfiguration.ValidateAndAuthorizeChange(signatureActor, signatureBefore, editProcess, incomingMembers,
                isNew ? signatureBefore.Token : ViewState[VS_SignatureConfigurationToken] as string, cbAuthorizeSignatureConfiguration.Checked,
                !cbEnableProcess.Checked);

            // The process is saved before its members and the system field, which reference its
            // id.
            editProcess.Save();

            SystemField sField = new SystemField();

            // Enabling creates a system field if none exists and renames it otherwise; disabling
            // deletes an existing one.
            if (cbEnableSystemField.Checked)
            {
                if (isNew || !sField.LoadByApprovalProcess(editProcess.Id.Value))
                {
                    sField.AddNew();
                }

                sField.ApprovalProcessId = editProcess.Id.Value;

                sField.Name = textSystemFieldName.Text.Trim();
                // The system field is always created as an approval process status field.
                sField.FieldTypeEnum = SystemField.TypeOfField.ApprovalProcessStatus;

                sField.Save();
            }
            else
            {
                if (sField.LoadByApprovalProcess(editProcess.Id.Value))
                {
                    sField.MarkAsDeleted();
                    sField.Save();
                }
            }

            // The auto-start workflow records follow the checkbox on every save.
            if (cbEnableAutoStart.Checked)
            {
                editProcess.CreateWorkflowRecordsForAutoStart(); 
            }
            else
            {
                editProcess.RemoveWorkflowRecordsForAutoStart(); 
            }

            // -------- Workflow and Message Templates for Deadlines --------

            string customServerURL = "";
            // The link base is the configured server URL when overriding is on and a URL is set;
            // otherwise it is the request scheme and host plus the application path, which is left
            // out when the application runs at the root.
            XmlKeyedSection.NotificationSettings apSection = new XmlKeyedSection.NotificationSettings();

            if (apSection.OverrideServerURL && !String.IsNullOrEmpty(apSection.ServerURL))
            {
                customServerURL = new Uri(apSection.ServerURL).AbsoluteUri;
            }
            else
            {
                customServerURL = Request.Url.GetComponents(UriComponents.SchemeAndServer, UriFormat.Unescaped) + ((Request.ApplicationPath.Length > 1) ? Request.ApplicationPath : "");
            }

            if (!customServerURL.EndsWith("/"))
            {
                customServerURL += "/";
            }

            customServerURL += "ApprovalQueue/ApprovalQueue.aspx";

            // The braced tokens are passed on unchanged inside the link strings given to the
            // message and workflow calls.
            string href = customServerURL + "?id={!DocId;}";
            string hrefApprove = customServerURL + "?approveId={!APStepId;}";
            string hrefReject = customServerURL + "?rejectId={!APStepId;}";

            MessageTemplate.MessageType messageType;

            try
            {
                // A value that does not parse falls back to Internal messages.
                messageType = (MessageTemplate.MessageType)Enum.Parse(typeof(MessageTemplate.MessageType), listMessagingMessageType.SelectedValue);
            }
            catch
            {
                messageType = MessageTemplate.MessageType.Internal;
            }

            // Process-level deadline records exist only when deadlines are on, the message type is
            // neither None nor MemberOnly, and the deadline type includes the process; in every
            // other case they are removed.
            if (cbEnableDeadlines.Checked && MessageType != ApprovalProcess.DeadlineMessageTypeEnum.None && MessageType != ApprovalProcess.DeadlineMessageTypeEnum.MemberOnly)
            {
                if (DeadlineType == ApprovalProcess.DeadlineTypeEnum.Process || DeadlineType == ApprovalProcess.DeadlineTypeEnum.ProcessAndMembers)
                {
                    editProcess.HandleMessageTemplateAndWorkflowRecordsForDeadlines(wneProcessDeadlineMultiplier.ValueInt, DeadlineInterval, wneScheduleResetMultiplier.ValueInt, ScheduleResetInterval, messageType, href, SendMessageToAPAdmins,
                        SendMessageToDocTypeAdmins, SendMessageToSystemAdmins, SendMessageToAllAdmins, cbUseCustomMessageTemplates.Checked);
                }
                else
                {
                    editProcess.RemoveMessageTemplateAndWorkflowRecordsForDeadlines();
                }
            }
            else
            {
                editProcess.RemoveMessageTemplateAndWorkflowRecordsForDeadlines();
            }

            // --------- Members (Workflow Records, Saving, Field Editing Permissions) ---------

            if (!isNew)
            {
                // Stored members missing from the working list are deleted together with their
                // approval steps, steps first. Matching uses Id through Member.Equals.
                ApprovalProcessMemberCollection apmc = editProcess.ApprovalProcessMemberCollectionByApprovalProcessId;
                foreach (ApprovalProcessMember member in apmc)
                {
                    Member passedInMember = new Member(member.MemberId, member.TypeEnum, _editDocTypeId);
                    passedInMember.Id = member.Id.Value;

                    if (!ApprovalProcessMembers.Contains(passedInMember))
                    {
                        member.ApprovalProcessStepCollectionByApprovalProcessMemberId.MarkAllAsDeleted();
                        member.ApprovalProcessStepCollectionByApprovalProcessMemberId.Save();

                        member.MarkAsDeleted();
                    }
                }

                apmc.Save();
            }


            // index walks ApprovalProcessMembers and memberFields in step with amc, because all
            // three hold the members in the same order.
            int index = -1;
            foreach (ApprovalProcessMember member in amc)
            {
                // Each entity is detached and saved on its own, so the permission and workflow
                // calls below act on a saved member.
                amc.DetachEntity(member);
                member.Save();

                index++;

                Member fieldMember = ApprovalProcessMembers[index];

                // Member deadline records need deadlines on, a message type other than None, a
                // deadline type that includes members, and a member interval other than None; in
                // every other case they are removed.
                if (cbEnableDeadlines.Checked && MessageType != ApprovalProcess.DeadlineMessageTypeEnum.None)
                {
                    if (DeadlineType == ApprovalProcess.DeadlineTypeEnum.Members || DeadlineType == ApprovalProcess.DeadlineTypeEnum.ProcessAndMembers)
                    {
                        if (fieldMember.DeadlineInterval != WorkflowRule.AgeIntervalType.None)
                        {
                            member.HandleMessageTemplateAndWorkflowRecordsForDeadlines(fieldMember.DeadlineMultiplier, fieldMember.DeadlineInterval, wneScheduleResetMultiplier.ValueInt, ScheduleResetInterval, messageType, href, SendMessageToAPAdmins,
                                SendMessageToDocTypeAdmins, SendMessageToSystemAdmins, SendMessageToAllAdmins, cbUseCustomMessageTemplates.Checked);
                        }
                        else
                        {
                            member.RemoveMessageTemplateAndWorkflowRecordsForDeadlines(); 
                        }
                    }
                    else
                    {
                        member.RemoveMessageTemplateAndWorkflowRecordsForDeadlines(); 
                    }
                }
                else
                {
                    member.RemoveMessageTemplateAndWorkflowRecordsForDeadlines();
                }

                // Arrival records follow the checkbox for each member.
                if (cbEnableArrivalMessage.Checked)
                {
                    member.HandleMessageTemplateAndWorkflowRecordsForArrivals(messageType, href, cbUseCustomMessageTemplates.Checked, hrefApprove, hrefReject);
                }
                else
                {
                    member.RemoveMessageTemplateAndWorkflowRecordsForArrivals();
                }
                

                // Syncs the stored permissions with the member's fields. A stored permission with
                // the same Id and DocTypeFieldId is updated, one without a match is deleted, and
                // each field not matched gets a new permission. A newly added member has no stored
                // permissions, so every field gets a new one.
                List<Guid> DocTypeFieldHandledElsewhere = new List<Guid>(); 

                foreach (ApprovalProcessMemberFieldPermission permission in member.ApprovalProcessMemberFieldPermissionCollectionByApprovalProcessMemberId)
                {
                    bool foundInNewPermissions = false;
                    foreach (MemberField field in memberFields[index].MemberFields)
                    {

                        if (permission.Id.Value == field.Id)
                        {
                            if (permission.DocTypeFieldId == field.DocTypeFieldId)
                            {
                                permission.AllowEdit = field.AllowEdit;
                                DocTypeFieldHandledElsewhere.Add(field.DocTypeFieldId);
                                foundInNewPermissions = true;
                                break;
                            }
                        }
                    }

                    if (!foundInNewPermissions)
                    {
                        permission.MarkAsDeleted();
                    }
                }

                foreach (MemberField field in memberFields[index].MemberFields)
                {
                    if (!DocTypeFieldHandledElsewhere.Contains(field.DocTypeFieldId))
                    {
                        ApprovalProcessMemberFieldPermission apmfp = member.ApprovalProcessMemberFieldPermissionCollectionByApprovalProcessMemberId.AddNew();
                        apmfp.DocTypeFieldId = field.DocTypeFieldId;
                        apmfp.AllowEdit = field.AllowEdit;
                    }
                }

                member.ApprovalProcessMemberFieldPermissionCollectionByApprovalProcessMemberId.Save();
            }

            // The audit entry is written last, after the process and members are saved, with the
            // same snapshot and actor as validation.
            ApprovalProcessSignatureConfiguration.AppendAudit(signatureBefore, editProcess, incomingMembers, signatureActor);

            return true; 
        }

        /// <summary>
        /// Leaves without saving; the redirect ends the response.
        /// </summary>
        protected void ibCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            Response.Redirect("~/Admin/Catalogs/AdminDocTypeApprovalProcesses.aspx");
        }

        protected void ibBack_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            Response.Redirect("~/Admin/Catalogs/AdminDocTypeApprovalProcesses.aspx");
        }

        #endregion        

        #region Properties


        /// <summary>
        /// The selected deadline type, or Process when the selection is not a valid enum name.
        /// </summary>
        protected ApprovalProcess.DeadlineTypeEnum DeadlineType
        {
            get
            {
                ApprovalProcess.DeadlineTypeEnum type = ApprovalProcess.DeadlineTypeEnum.Process;

                try
                {
                    type = (ApprovalProcess.DeadlineTypeEnum)Enum.Parse(typeof(ApprovalProcess.DeadlineTypeEnum), listDeadlineType.SelectedValue);
                }
                catch
                {
                    return type;
                }

                return type; 
            }
        }

        /// <summary>
        /// The selected deadline message type, or None when the selection does not parse.
        /// </summary>
        protected ApprovalProcess.DeadlineMessageTypeEnum MessageType
        {
            get
            {
                ApprovalProcess.DeadlineMessageTypeEnum type = ApprovalProcess.DeadlineMessageTypeEnum.None;

                try
                {
                    type = (ApprovalProcess.DeadlineMessageTypeEnum)Enum.Parse(typeof(ApprovalProcess.DeadlineMessageTypeEnum), listDeadlineMessageType.SelectedValue);
                }
                catch
                {
                    return type;
                }

                return type; 
            }
        }

        /// <summary>
        /// The process deadline unit, or Day when the selection does not parse.
        /// </summary>
        protected WorkflowRule.AgeIntervalType DeadlineInterval
        {
            get
            {
                WorkflowRule.AgeIntervalType unit = WorkflowRule.AgeIntervalType.Day;

                try
                {
                    unit = (WorkflowRule.AgeIntervalType)Enum.Parse(typeof(WorkflowRule.AgeIntervalType), listProcessDeadlineInterval.SelectedValue);
                }
                catch
                {
                    return unit;
                }

                return unit;
            }
        }

        /// <summary>
        /// The schedule reset unit, or Day when the selection does not parse.
        /// </summary>
        protected WorkflowRule.AgeIntervalType ScheduleResetInterval
        {
            get
            {
                WorkflowRule.AgeIntervalType unit = WorkflowRule.AgeIntervalType.Day;

                try
                {
                    unit = (WorkflowRule.AgeIntervalType)Enum.Parse(typeof(WorkflowRule.AgeIntervalType), listScheduleResetInterval.SelectedValue);
                }
                catch
                {
                    return unit;
                }

                return unit;
            }
        }

        /// <summary>
        /// Each of these four flags tests for one list value, so at most one of them is true at a
        /// time.
        /// </summary>
        protected bool SendMessageToAPAdmins
        {
            get
            {
                if (listDeadlineMessageType.SelectedValue == ApprovalProcess.DeadlineMessageTypeEnum.MemberAndAPAdmins.ToString())
                {
                    return true; 
                }
                else
                {
                    return false; 
                }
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
                else
                {
                    return false;
                }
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
                else
                {
                    return false;
                }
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
                else
                {
                    return false;
                }
            }
        }

        #endregion

        public override void RemoveSessionParms()
        {

        }

        /// <summary>
        /// A working member kept in view state, so it must stay serializable. Id is the stored
        /// member row and stays Guid.Empty until saved; MemberId is the user or group, and
        /// Guid.Empty for the creator. Equality compares Id only, which is what List.Contains uses
        /// in the save.
        /// </summary>
        [Serializable]
        class Member : IEquatable<Member>
        {
            Guid _Id = Guid.Empty;

            Guid _MemberId = Guid.Empty;
            ApprovalProcessMember.MemberType _TypeEnum;
            string _Name = "";
            string _NameOverride = "";
            string _Description = "";

            /// <summary>
            /// A new member starts with a deadline of 1 Day until the grid or the stored row sets
            /// another.
            /// </summary>
            WorkflowRule.AgeIntervalType _DeadlineInterval = WorkflowRule.AgeIntervalType.Day;
            int _DeadlineMultiplier = 1;

            ApprovalProcessMember.GroupRoutingType _GroupMemberRoutingTypeEnum;

            int? _RejectTo = null;

            int? _Requirement = null;
            int? _RejRequirement = null;
            Guid? _ApprovalSignatureDefinitionSignatureId = null;

            List<MemberField> _MemberFields = new List<MemberField>();

            public Member()
            {
            }

            /// <summary>
            /// Each member gets one MemberField per non-line-item field of the document type, all
            /// editable by default, so the permission grid and the save can work on them.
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
                        MemberFields.Add(new MemberField(field.Id.Value, field.Name));
                    }
                }
            }

            public Guid Id
            {
                get
                {
                    return _Id;
                }
                set
                {
                    _Id = value;
                }
            }

            public Guid MemberId
            {
                get
                {
                    return _MemberId;
                }
                set
                {
                    _MemberId = value; 
                }
            }

            public ApprovalProcessMember.MemberType TypeEnum
            {
                get
                {
                    return _TypeEnum;
                }
                set
                {
                    _TypeEnum = value; 
                }
            }

            /// <summary>
            /// The name is loaded on first read and cached in _Name, and the cache travels with
            /// view state. Users are named by their domain user name, groups by their name and the
            /// creator by a localized text.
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

                                User user = new User();
                                user.LoadByPrimaryKey(MemberId);
                                _Name = user.DomainUserName;
                                break;

                            case ApprovalProcessMember.MemberType.Group:

                                Group group = new Group();
                                group.LoadByPrimaryKey(MemberId);
                                _Name = group.Name;
                                break;

                            case ApprovalProcessMember.MemberType.Creator:

                                _Name = BusinessObjects.ResourceFiles.LocalizedResources.SR_Creator;
                                break;
                        }
                    }

                    return _Name;
                }
            }

            public string NameOverride
            {
                get
                {
                    return _NameOverride;
                }
                set
                {
                    _NameOverride = value; 
                }
            }

            /// <summary>
            /// Loaded once and cached like Name. A user's description is the first and last name
            /// joined and trimmed.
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

                                User user = new User();
                                user.LoadByPrimaryKey(MemberId);
                                _Description = (user.FirstName + " " + user.LastName).Trim();
                                break;

                            case ApprovalProcessMember.MemberType.Group:

                                Group group = new Group();
                                group.LoadByPrimaryKey(MemberId);
                                _Description = group.Description;
                                break;

                            case ApprovalProcessMember.MemberType.Creator:

                                _Description = BusinessObjects.ResourceFiles.LocalizedResources.SR_AdminDocTypeApprovalProcessDetails_Member_CreatorOfDocOnAP;
                                break;
                        }
                    }

                    return _Description;
                }
            }

            public WorkflowRule.AgeIntervalType DeadlineInterval
            {
                get
                {
                    return _DeadlineInterval;
                }
                set
                {
                    _DeadlineInterval = value;
                }
            }

            public int DeadlineMultiplier
            {
                get
                {
                    return _DeadlineMultiplier;
                }
                set
                {
                    _DeadlineMultiplier = value;
                }
            }

            public ApprovalProcessMember.GroupRoutingType GroupMemberRoutingTypeEnum
            {
                get
                {
                    return _GroupMemberRoutingTypeEnum;
                }
                set
                {
                    _GroupMemberRoutingTypeEnum = value;
                }
            }

            public int? RejectTo
            {
                get
                {
                    return _RejectTo;
                }
                set
                {
                    _RejectTo = value; 
                }
            }

            public int? Requirement
            {
                get
                {
                    return _Requirement;
                }
                set
                {
                    _Requirement = value;
                }
            }

            public int? RejRequirement
            {
                get
                {
                    return _RejRequirement;
                }
                set
                {
                    _RejRequirement = value;
                }
            }

            /// <summary>
            /// Loads the stored row on every read; nothing is cached.
            /// </summary>
            public ApprovalProcessMember UpToApprovalProcessMemberById
            {
                get
                {
                    ApprovalProcessMember apMember = new ApprovalProcessMember();
                    apMember.LoadByPrimaryKey(Id);

                    return apMember; 
                }
            }

            /// <summary>
            /// Non-group members return null. A group is loaded afresh on every read, so
            /// gvMembers_RowDataBound loads it twice per group row.
            /// </summary>
            public Group UpToGroupByMemberId
            {
                get
                {
                    if (TypeEnum != ApprovalProcessMember.MemberType.Group)
                    {
                        return null; 
                    }

                    Group group = new Group();
                    group.LoadByPrimaryKey(MemberId);

                    return group; 
                }
            }

            public List<MemberField> MemberFields
            {
                get
                {
                    return _MemberFields;
                }
                set
                {
                    _MemberFields = value;
                }
            }

            public Guid? ApprovalSignatureDefinitionSignatureId
            {
                get
                {
                    return _ApprovalSignatureDefinitionSignatureId;
                }
                set
                {
                    _ApprovalSignatureDefinitionSignatureId = value;
                }
            }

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
        /// One field's edit permission for a member, kept in view state with it. Id is the stored
        /// permission row and stays Guid.Empty until loaded; DocTypeFieldId links it to the field
        /// and is what the save and the field grid match on.
        /// </summary>
        [Serializable]
        class MemberField : IEquatable<MemberField>
        {
            Guid _Id = Guid.Empty;
            Guid _DocTypeFieldId = Guid.Empty;
            string _Name = "";
            /// <summary>
            /// Fields are editable unless a stored permission or the field grid says otherwise.
            /// </summary>
            bool _AllowEdit = true;

            public MemberField()
            {
            }
            public MemberField(Guid docTypeFieldId, string name)
            {
                DocTypeFieldId = docTypeFieldId;
                Name = name;
            }


            public Guid Id
            {
                get
                {
                    return _Id;
                }
                set
                {
                    _Id = value;
                }
            }

            public Guid DocTypeFieldId
            {
                get
                {
                    return _DocTypeFieldId;
                }
                set
                {
                    _DocTypeFieldId = value;
                }
            }

            public string Name
            {
                get
                {
                    return _Name;
                }
                set
                {
                    _Name = value;
                }
            }

            public bool AllowEdit
            {
                get
                {
                    return _AllowEdit;
                }
                set
                {
                    _AllowEdit = value;
                }
            }

            /// <summary>
            /// Compares only the stored permission Id, so two fields that are not yet saved compare
            /// equal.
            /// </summary>
            public bool Equals(MemberField other)
            {
                if (this.Id == other.Id)
                {
                    return true;
                }

                return false;
            }

        }
    }
}
