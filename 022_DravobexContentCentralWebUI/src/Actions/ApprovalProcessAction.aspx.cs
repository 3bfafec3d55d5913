/*
 * Builds a pop-up page where the current user approves, rejects, assigns, re-prioritises or
 * removes a batch of documents in approval processes. Query-string flags pick the action. OnInit
 * reads the flags and the document entries, and MakePage sends each entry, after permission,
 * check-out and process-position checks, to one Add…Item method that appends controls to a lazily
 * created section; MakePage then attaches each filled section to the form with its buttons. Every
 * per-document control ID ends in the entry's index in docInfoList, and each click handler finds
 * controls by prefix and parses that index back to key its dictionaries of steps, notes, users and
 * priorities. Because the controls are dynamic, MakePage must run on every request, postbacks
 * included, before the handlers fire.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Infragistics.WebUI.WebDataInput;

using System.Text.RegularExpressions;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.NetExt.Security.Cryptography;

namespace Dravobex.ContentCentral.WebUI.Actions
{
    /// <summary>
    /// ASP.NET creates a new page instance for each request, so every field below, including the
    /// section divs and DocIdsAdded, starts empty and is rebuilt by OnInit on each request.
    /// </summary>
    public class ApprovalProcessAction : ActionsBasePage
    {
        /// <summary>
        /// Each prefix is joined with an entry's index in docInfoList to form a control ID, e.g.
        /// chkboxApprove_ with index 2 gives chkboxApprove_2. The handlers search for the same
        /// field and strip it to get 2 back, so builders and handlers must both use these fields
        /// rather than literals.
        /// </summary>
        private readonly string chkboxApprovePrefix = "chkboxApprove_";
        /// <summary>
        /// Reject checkboxes, created only by AddRejectItem and read only by btnReject_Click.
        /// </summary>
        private readonly string chkboxRejectPrefix = "chkboxReject_";
        /// <summary>
        /// Assignment checkboxes; in packet mode the single row always uses index 0.
        /// </summary>
        private readonly string chkboxAssignPrefix = "chkboxAssign_";
        /// <summary>
        /// Priority-change checkboxes, created by AddPriorityAssignmentItem and read by
        /// btnAssignPriority_Click.
        /// </summary>
        private readonly string chkboxPriorityAssignPrefix = "chkboxPriorityAssign_";
        /// <summary>
        /// Remove checkbox IDs use this prefix exactly as spelled; AddRemoveItem and
        /// btnRemove_Click both read this field, so the IDs they build and search for match.
        /// </summary>
        private readonly string chkboxRemovePrefix = "chxboxRemove_";

        /// <summary>
        /// Document-or-packet choice, present only when the document's type is the primary type of
        /// some packet template.
        /// </summary>
        private readonly string listAssignmentTypePrefix = "listAssignmentType_";
        /// <summary>
        /// Process dropdown of an assignment row; its selected value, a process Guid, picks the
        /// process passed to Assign.
        /// </summary>
        private readonly string listProcessesPrefix = "listProcesses_";
        /// <summary>
        /// Send-to-user dropdowns hold user Guids formatted with N (32 hex digits, no hyphens),
        /// which the Guid constructor in the handlers accepts.
        /// </summary>
        private readonly string listUsersPrefix = "listUsers_";
        /// <summary>
        /// Priority dropdowns hold the strings 1 to 10, which the handlers read with int.Parse.
        /// </summary>
        private readonly string listPriorityPrefix = "listPriority_";
        /// <summary>
        /// Packet template dropdown; its values are template Guids in N format.
        /// </summary>
        private readonly string listPacketTemplatePrefix = "listPacketTemplate_";

        /// <summary>
        /// Per-item error label, hidden until a handler copies that index's message from errorList
        /// into it.
        /// </summary>
        private readonly string labelErrorPrefix = "labelError_";

        /// <summary>
        /// Note text boxes of the approve, reject and assign sections share this prefix; each
        /// handler searches only its own section's content div, so notes from different sections
        /// never mix.
        /// </summary>
        private readonly string notePrefix = "note_";

        /// <summary>
        /// Action flags, set in OnInit only when the query value is exactly 1. MakePage checks
        /// approve first, then reject, then the assign, packet, priority and remove group, so when
        /// several are set only the first matching branch builds sections.
        /// </summary>
        private bool isApprove = false;
        private bool isReject = false;
        private bool isAssign = false;
        private bool isAssignPacket = false;
        private bool isPriorityAssign = false;
        private bool isRemove = false;
        /// <summary>
        /// True when the page was opened from the admin queue; it narrows the hasAdminRights test
        /// in MakePage, gates priority changes and is passed through to Approve and Reject.
        /// </summary>
        private bool isAdminQueue = false;

        /// <summary>
        /// Loaded in OnInit and used for permission checks, the PIN comparison, log lines and as
        /// the acting user of every step operation.
        /// </summary>
        private User currentUser;
        /// <summary>
        /// Entries for the selected documents; an entry's position here is the index embedded in
        /// its control IDs, so on postback the list must come back in the same order for a
        /// handler's index to reach the same document.
        /// </summary>
        List<DocInfo> docInfoList;
        /// <summary>
        /// Primary document of the packet in packet-assignment mode; MakePage sets it during Init
        /// and btnAssign_Click reuses it in the same request.
        /// </summary>
        Document packetTemplatePrimaryDocument;

        /// <summary>
        /// Document ids already listed by AddAssignmentItem, AddNoPermissionItem,
        /// AddNoProcessesItem or AddNoCreatorItem. All four check and fill this one list, so a
        /// document shows in at most one of those sections even if several entries point to it.
        /// </summary>
        private List<Guid> DocIdsAdded = new List<Guid>();

        /// <summary>
        /// Index-to-message map, created fresh by the approve, reject and assign handlers; a single
        /// entry blocks every action of that click.
        /// </summary>
        Dictionary<int, string> errorList;

        /// <summary>
        /// Settings read for the PIN requirement and handed to Approve, Reject, Assign and the
        /// removal step.
        /// </summary>
        XmlKeyedSection.ApprovalProcessSettings apprSettings = new XmlKeyedSection.ApprovalProcessSettings();

        /// <summary>
        /// The whole note must be 0 to 250 characters, each a word character, whitespace or one of
        /// the listed punctuation marks. An empty note therefore passes, leaving the required-note
        /// rule to a separate check, while a note containing &lt; or a 251st character fails.
        /// </summary>
        public static readonly string regexNote = @"^[\w\s\(\)\[\]\{\}\.,'"":;@#$~%&\*\+=/\-_\?!]{0,250}$";

        /// <summary>
        /// Controls declared in the page markup; form1 receives every section MakePage builds and
        /// body is themed in OnLoad.
        /// </summary>
        protected HtmlHead Head1;
        protected HtmlGenericControl body;
        protected HtmlForm form1;

        /// <summary>
        /// Builds the whole control tree during Init so the dynamic controls already exist, with
        /// the same IDs as in the last response, when ASP.NET later loads posted values and raises
        /// button clicks. Built any later, the clicks and the posted checkbox, list and note values
        /// would not reach them.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // A missing key or any value other than 1 leaves the flag false; the same rule holds
            // for each flag below.
            if (Request.QueryString["approve"] != null && Request.QueryString["approve"] == "1")
                isApprove = true;

            if (Request.QueryString["reject"] != null && Request.QueryString["reject"] == "1")
                isReject = true;

            if (Request.QueryString["assign"] != null && Request.QueryString["assign"] == "1")
                isAssign = true;

            if (Request.QueryString["assignpacket"] != null && Request.QueryString["assignpacket"] == "1")
                isAssignPacket = true;

            if (Request.QueryString["priorityassign"] != null && Request.QueryString["priorityassign"] == "1")
                isPriorityAssign = true;

            if (Request.QueryString["remove"] != null && Request.QueryString["remove"] == "1")
                isRemove = true;

            if (Request.QueryString["isadminqueue"] != null && Request.QueryString["isadminqueue"] == "1")
                isAdminQueue = true;

            // Loaded before the entries are checked because OnLoad reads the user's id even when
            // no page content is built.
            currentUser = myUtil.GetCurrentUser(this);

            // With no entries nothing is built and no handler is wired, so the form shows only its
            // markup.
            docInfoList = myUtil.GetDocInfoListByQueryStringId(this);
            if (docInfoList == null || docInfoList.Count < 1)
                return;

            MakePage();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Applies the user's side-bar theme to the body and adds a stylesheet link built from
            // the id the theme helper returns.
            Guid ssbId = UITheme.SetSideBarProperties(HttpContext.Current, body, (HtmlImage)null, currentUser.Id.Value);
            this.Header.Controls.Add(UITheme.CreateCssLink(ssbId));
        }

        #region Page Building

        /// <summary>
        /// Sends each entry to one section builder, then attaches every section that got at least
        /// one item to form1 in a fixed order: approve, reject, cannot-reject, assignment,
        /// already-assigned, priority, remove, then the message sections. A section div is created
        /// by its Add…Item method on first use, so a null div here means no entry went to that
        /// section.
        /// </summary>
        private void MakePage()
        {
            // When a PIN is required but the user has none stored, only a notice with a Close
            // button is built and the method returns early, so no action section, PIN field or
            // action button exists to post a change.
            if (apprSettings.RequirePINForApproval && currentUser.Pin == "")
            {
                // message can be approval, reject, assignment, priorityassigment, or remove
                divPINRequired = new HtmlGenericControl("div");
                divPINRequired.ID = "divPINRequired";

                HtmlGenericControl divActionHeader = new HtmlGenericControl("div");
                divActionHeader.Attributes.Add("class", "actionHeader");
                divActionHeader.Controls.Add(makeHeader("pinrequired", "pinRequired", GetLocalResourceObject("SR_PIN_Required").ToString()));
                divPINRequired.Controls.Add(divActionHeader);

                divPINRequiredContent = new HtmlGenericControl("div");
                divPINRequiredContent.Attributes.Add("class", "contentContainer");

                // The spacer goes in only when form1 already has more than one child control, so a
                // section placed first is not pushed down.
                if (form1.Controls.Count > 1)
                    AddSectionBreak(form1);

                Label labelBeginProcess = new Label();
                labelBeginProcess.Text = GetLocalResourceObject("SR_PIN_Required_Details").ToString();
                labelBeginProcess.CssClass = "labelSmall";
                labelBeginProcess.Attributes.Add("style", "padding-left:25px;margin-bottom:0px");
                divPINRequiredContent.Controls.Add(labelBeginProcess);

                divPINRequired.Controls.Add(divPINRequiredContent);
                form1.Controls.Add(divPINRequired);

                // Horizontal rule between the notice and its button.
                AddButtonsBreak(divPINRequiredContent);

                WebImageButton btnCloseWindow = new WebImageButton();
                divPINRequiredContent.Controls.Add(btnCloseWindow);
                btnCloseWindow.ToolTip = GetLocalResourceObject("SR_CloseWindow").ToString();
                btnCloseWindow.ID = "btnCloseWindowNoPIN";
                // Close buttons run only client script and post nothing back.
                btnCloseWindow.ClientSideEvents.Click = "this.window.close()";
                btnCloseWindow.UseBrowserDefaults = false;
                btnCloseWindow.Style.Add("display", "inline");
                btnCloseWindow.RoundedCorners.RenderingType = ButtonRoundedCornersType.Standard;
                btnCloseWindow.RoundedCorners.ImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseDefault").ToString();
                btnCloseWindow.RoundedCorners.DisabledImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseDisabled").ToString();
                btnCloseWindow.RoundedCorners.FocusImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseFocus").ToString();
                btnCloseWindow.RoundedCorners.HoverImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseHover").ToString();
                btnCloseWindow.RoundedCorners.PressedImageUrl = GetLocalResourceObject("SR_IMG_BtnClosePressed").ToString();
                btnCloseWindow.Appearance.Style.Height = 27;
                btnCloseWindow.Appearance.Style.Width = 74;
                
                return;
            }

            // Set when any approve or reject item would reverse the direction of its step's first
            // completion; after the loop it adds the asterisk explanation above the items.
            bool hasMoreThanOneApprovedForPacket = false;
            foreach (DocIdDocInfo docInfo in docInfoList)
            {
                // This position becomes the suffix of every control ID built for the entry, which
                // the handlers later use to find the entry again.
                int docInfoIndex = docInfoList.IndexOf(docInfo);

                // Packet assignment uses only the first entry and ignores the rest; its row is
                // built with index 0.
                if (isAssignPacket && docInfoIndex > 0)
                    break;

                // The step stays unloaded unless the entry is an ApprovalProcessDocInfo; the
                // approve, reject and priority branches read it, so they expect entries of that
                // type.
                ApprovalProcessStep step = new ApprovalProcessStep();

                Document document = new Document();
                // Default display name is the file name of the entry's path; a loaded step
                // replaces it with the base name of the document's current major version file.
                string sDocName = Path.GetFileName(docInfo.DocPath);
                string sProcessName = "";

                if ((object)docInfo is ApprovalProcessDocInfo)
                {
                    // A step that no longer loads is treated as already handled: the grid is asked
                    // to reload, the file name goes to the already-approved section, and no other
                    // control is built for the entry.
                    if (step.LoadByPrimaryKey(((object)docInfo as ApprovalProcessDocInfo).ApprovalProcessStepId))
                    {
                        document.LoadByPrimaryKey(step.DocumentId.Value);
                        sDocName = document.CurrentVersionMajor.DocumentVersionFile.BaseName;

                        sProcessName = step.UpToApprovalProcessByApprovalProcessId.Name;
                    }
                    else
                    {
                        RefreshGridResults();
                        AddAlreadyApprovedItem(Path.GetFileName(((object)docInfo as ApprovalProcessDocInfo).DocPath));
                        continue;
                    }
                }

                // Maps the entry's version to its major version id, which keys the version file
                // used to reach the document, its type, creator and check-outs; .Value expects a
                // major version to exist.
                Guid versionMajorId = DocumentVersion.GetVersionMajorIdByVersionId(docInfo.DocVersionId).Value;
                string sDocPath = DocumentVersion.GetDocPathByDocVersionId(versionMajorId);
                DocumentVersionFile dvf = new DocumentVersionFile();
                dvf.LoadByPrimaryKey(versionMajorId);

                Guid       DocTypeId  = dvf.UpToDocumentVersion.UpToDocumentByDocumentId.DocTypeId.Value;
                Guid       LoginId    = currentUser.Id.Value;
                Guid?      DocId      = new Guid?(docInfo.DocId);
                Guid?      FolderId   = null;
                Guid?      PacketId   = null;
                // Merged permissions of this user on this document and type, with no folder or
                // packet context.
                DocTypePermission dtp = 
                    DocTypePermission.GetUnifiedPermissions(
                        DocTypeId, LoginId, DocId, FolderId, null, PacketId
                    );

                // Does user have DocType Admin permission on this document?
                bool hasAdminRights = false;
                // Outside the admin queue everyone passes. Inside it the user needs doc type
                // admin, approval process admin or administrator rights: isAdminQueue false gives
                // true at once, while isAdminQueue true with all three false leaves hasAdminRights
                // false.
                if (!isAdminQueue || 
                    isAdminQueue && (dtp.AllowDocTypeAdmin.Value || 
                                     dtp.AllowApprovalProcessAdmin.Value ||
                                     currentUser.IsAdministrator()))
                {
                    hasAdminRights = true;
                }

                // Settings read again here; these drive the check-out rules below and in the
                // assignment branch.
                XmlKeyedSection.ApprovalProcessSettings apSettings = new XmlKeyedSection.ApprovalProcessSettings();
                DocumentCheckedOutCollection dcoc = dvf.UpToDocumentVersion.UpToDocumentByDocumentId.DocumentCheckedOutCollectionByDocumentId;
                // Only the first check-out record's owner is compared below.
                bool isCheckedOut = dcoc.Count > 0;
                // When check-outs are allowed and hidden from others, a document checked out by
                // another user is listed as checked out and skipped for every action; the user
                // holding the check-out can still act on it.
                if (isCheckedOut && apSettings.AllowCheckOut && apSettings.HideWhenCheckedOut &&
                    dcoc[0].UserId != currentUser.Id.Value)
                {
                    RefreshGridResults();
                    AddCheckedOutItem(sDocName);
                    continue;
                }

                // A creator counts only when the id is set and the user record resolves; this
                // catches processes that route to a creator who cannot be found.
                bool docHasCreator = (dvf.UpToDocumentVersion.UpToDocumentByDocumentId.CreatedByUserId.HasValue &&
                                      dvf.UpToDocumentVersion.UpToDocumentByDocumentId.UpToUserByCreatedByUserId != null);

                // Holds the next member when approving or the previous member when rejecting; its
                // type decides the creator check and the group user choice.
                ApprovalProcessMember apm = new ApprovalProcessMember();
                bool isRouteForGroupUser = false;
                Guid? groupId = null;

                // Approve branch: without hasAdminRights the entry goes to the no-permission
                // section, titled with the plain word approve. Otherwise it finds where approval
                // leads, whether that member is a missing creator, and whether the user must pick
                // one group member.
                if (isApprove)
                {
                    if (hasAdminRights)
                    {
                        bool showDirChanged = false;
                        // Loads the member after the current position; when none loads, as after
                        // the last member, the item is still offered without a user choice.
                        if (apm.LoadNextMember(step.ApprovalProcessId.Value, step.UpToApprovalProcessMemberByApprovalProcessMemberId.Position.Value))
                        {
                            // Approval would route to the document creator, but the document has
                            // none, so the entry goes to the no-creator section instead of the
                            // approve list.
                            if (apm.TypeEnum == ApprovalProcessMember.MemberType.Creator && !docHasCreator)
                            {
                                AddNoCreatorItem(docInfo.DocId, sDocName, sProcessName);
                                continue;
                            }
                            else if (apm.TypeEnum == ApprovalProcessMember.MemberType.Group)
                            {
                                // Only groups with Single routing need the user to pick one
                                // member; other routing types add no dropdown. groupId feeds the
                                // member list in AddApproveItem.
                                isRouteForGroupUser = apm.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Single;
                                groupId = apm.GroupId.Value;
                            }
                        }

                        // A reversal can only occur when the process defines both approval and
                        // rejection requirements; the step's first completion then shows which way
                        // it was moving.
                        if (step.UpToApprovalProcessByApprovalProcessId.ApprovalRequirementEnum != ApprovalProcess.ApprovalRequirementType.None && step.UpToApprovalProcessByApprovalProcessId.RejectionRequirementEnum != ApprovalProcess.RejectionRequirementType.None)
                        {
                            ApprovalProcessStepCompletion firstCompletion = new ApprovalProcessStepCompletion();

                            if (firstCompletion.LoadFirstCompletionByApprovalProcessStep(step.Id.Value))
                            {
                                // Example: the first completion was a Rejection and this user
                                // approves, so showDirChanged is true; the name gets a red
                                // asterisk and the note box is pre-filled.
                                showDirChanged = (firstCompletion.DirectionEnum == ApprovalProcessStepCompletion.DirectionType.Rejection);

                                if (showDirChanged)
                                    hasMoreThanOneApprovedForPacket = true;
                            }
                        }

                        // Group and reversal data reach the approve row here; the index ties its
                        // checkbox, note, user list and error label together.
                        AddApproveItem(docInfoIndex, sDocName, sProcessName, isRouteForGroupUser, groupId, showDirChanged);
                    }
                    else
                        AddNoPermissionItem(docInfo.DocId, sDocName, sProcessName, "approve", "approving");
                }
                else if (isReject)
                {
                    // Reject branch: mirrors approval but looks backwards for the member a
                    // rejection returns to, and applies the first-member rule.
                    if (hasAdminRights)
                    {
                        bool showDirChanged = false;

                        if (step.UpToApprovalProcessByApprovalProcessId.ApprovalRequirementEnum != ApprovalProcess.ApprovalRequirementType.None && step.UpToApprovalProcessByApprovalProcessId.RejectionRequirementEnum != ApprovalProcess.RejectionRequirementType.None)
                        {
                            ApprovalProcessStepCompletion firstCompletion = new ApprovalProcessStepCompletion();

                            if (firstCompletion.LoadFirstCompletionByApprovalProcessStep(step.Id.Value))
                            {
                                // Here a reversal means the first completion was an Approval and
                                // this user now rejects.
                                showDirChanged = (firstCompletion.DirectionEnum == ApprovalProcessStepCompletion.DirectionType.Approval);
                            }

                            // Sits outside the load check, but showDirChanged stays false unless a
                            // first completion loaded and was an approval.
                            if (showDirChanged)
                                hasMoreThanOneApprovedForPacket = true;
                        }


						// True when a previous member loads; when the process allows custom reject
						// positions and the current member has one, the search targets that
						// position, otherwise null asks for the ordinary previous member.
						bool rejectSpecificOverride = false;
						if (step.UpToApprovalProcessByApprovalProcessId.AllowCustomRejectToPositions.Value &&
							step.UpToApprovalProcessMemberByApprovalProcessMemberId.RejectToPosition.HasValue)
						{
							rejectSpecificOverride = apm.LoadPreviousMember(
								step.ApprovalProcessId.Value, 
								step.UpToApprovalProcessMemberByApprovalProcessMemberId.Position.Value,
								step.UpToApprovalProcessMemberByApprovalProcessMemberId.RejectToPosition.Value
							);
						}
						else
						{
							rejectSpecificOverride = apm.LoadPreviousMember(
								step.ApprovalProcessId.Value, 
								step.UpToApprovalProcessMemberByApprovalProcessMemberId.Position.Value,
								null
							);
						}

                        // No previous member: the rejection would return to the start of the
                        // process, so the first-member rule is checked.
                        if (!rejectSpecificOverride)
                        {
							// For a Single-routing group step, the user counts as first only when
							// they are the one and only completer; completions by two users, or by
							// one other user, turn this off and the rejection is allowed.
							bool isFirstMemberCheck = true;
							if (step.UpToApprovalProcessMemberByApprovalProcessMemberId.TypeEnum == ApprovalProcessMember.MemberType.Group && 
								step.UpToApprovalProcessMemberByApprovalProcessMemberId.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Single)
							{
								// the first member check only applies when this user is the only one
								// who has completed the step for the group
								ApprovalProcessStepCompletionCollection completions = new ApprovalProcessStepCompletionCollection();
								completions.LoadByStep(step.Id.Value);

								List<Guid> completedUsers = new List<Guid>();
								foreach (ApprovalProcessStepCompletion completion in completions)
									completedUsers.Add(completion.UserId.Value);

								// Example: one completion by the current user keeps the check on;
								// zero completions also turn it off, since the count is not 1.
								if (!(completedUsers.Count == 1 && completedUsers[0] == currentUser.Id.Value))
									isFirstMemberCheck = false;
							}

							if (isFirstMemberCheck)
							{
								// When the process forbids rejection at the first member, the
								// entry moves to the cannot-reject section and no reject controls
								// are built for it.
								if (!step.UpToApprovalProcessByApprovalProcessId.AllowFirstRejection.Value)
								{
									AddFirstMemberCannotRejectItem(sDocName, sProcessName);
									continue;
								}
							}

                            // Reject row without a user dropdown, since isRouteForGroupUser is
                            // still false here.
                            AddRejectItem(docInfoIndex, sDocName, sProcessName, isRouteForGroupUser, groupId, showDirChanged);
                        }

                        else if (apm.TypeEnum == ApprovalProcessMember.MemberType.Creator && !docHasCreator)
                        {
                            // The previous member is the creator but the document has none, so the
                            // entry goes to the no-creator section.
                            AddNoCreatorItem(docInfo.DocId, sDocName, sProcessName);
                            continue;
                        }
                        else
                        {
                            // A Single-routing group as the previous member means the user must
                            // choose which member receives the rejected document.
                            if (apm.TypeEnum == ApprovalProcessMember.MemberType.Group)
                            {
                                isRouteForGroupUser = apm.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Single;
                                groupId = apm.GroupId.Value;
                            }

                            AddRejectItem(docInfoIndex, sDocName, sProcessName, isRouteForGroupUser, groupId, showDirChanged);
                        }
                    }
                    else
                        AddNoPermissionItem(docInfo.DocId, sDocName, sProcessName, "reject", "rejecting");
                }
                else if (isAssign || isAssignPacket || isPriorityAssign || isRemove)
                {
                    // These branches always show the version file's base name, even for step
                    // entries.
                    sDocName = dvf.BaseName;
                    Guid docTypeId = dvf.UpToDocumentVersion.UpToDocumentByDocumentId.DocTypeId.Value;
                    Guid DocumentId = dvf.UpToDocumentVersion.DocumentId.Value;

                    Packet packet = null;
                    // Packet mode derives the packet from the template and this document's value
                    // in the template's key field, then switches to the packet's primary document,
                    // if one loads, for the process lookup and the later Assign call.
                    if (isAssignPacket)
                    {
                        Guid packetTemplateId = ((object)docInfo as PacketSearchDocInfo).PacketTemplateId;

                        PacketTemplate pt = new PacketTemplate();
                        pt.LoadByPrimaryKey(packetTemplateId);

                        DocTypeField dtf = new DocTypeField();
                        // Finds this document type's field bound to the template's global key
                        // field; the document's value in that field identifies the packet.
                        dtf.LoadByGlobalField(docTypeId, pt.KeyDocTypeFieldId.Value);

                        string sFieldValue = dvf.UpToDocumentVersion.UpToDocumentByDocumentId.GetFieldData(dtf.Id.Value, null);

                        packet = new Packet(packetTemplateId, sFieldValue);

                        packetTemplatePrimaryDocument = new Document();
                        if (packetTemplatePrimaryDocument.LoadPrimaryByPacket(packet))
                        {
                            // When no primary document loads, DocumentId and docTypeId keep the
                            // entry's own values.
                            DocumentId = packetTemplatePrimaryDocument.Id.Value;
                            docTypeId = packetTemplatePrimaryDocument.DocTypeId.Value;
                        }
                    }

                    ApprovalProcessCollection apc = new ApprovalProcessCollection();
                    // Enabled processes available to this document and type; an empty result sends
                    // assignment rows to the no-processes section.
                    apc.LoadEnabledAvailableByDocument(DocumentId, docTypeId);

                    if (isAssign || isAssignPacket || isPriorityAssign)
                    {
                        // Assignment, packet assignment and priority change all require the assign
                        // permission.
                        if (dtp.AllowApprovalProcessAssign.Value)
                        {
                            if (isAssign || isAssignPacket)
                            {
                                // Check-out blocks assignment only when check-outs are switched
                                // off in the settings yet the document is checked out; then the
                                // name goes to the checked-out section.
                                if (isCheckedOut && !apSettings.AllowCheckOut)
                                    AddCheckedOutItem(sDocName);

                                else if (apc.Count > 0)
                                {
                                    DocType docType = dvf.UpToDocumentVersion.UpToDocumentByDocumentId.UpToDocTypeByDocTypeId;

                                    // Packet rows use index 0 and a label of the form template
                                    // name, dash, key field name and key value.
                                    if (isAssignPacket)
                                        AddAssignmentItem(0, String.Format("{0} - {1} {2}", packet.PacketTemplateName, packet.PacketTemplateKeyFieldName, packet.PacketTemplateKeyFieldValue), packetTemplatePrimaryDocument.UpToDocTypeByDocTypeId, apc, packet, docHasCreator);
                                    else
                                        AddAssignmentItem(docInfoIndex, sDocName, docType, apc, null, docHasCreator);
                                }
                                else
                                    AddNoProcessesItem(docInfo.DocId, sDocName, sProcessName);
                            }
                            else if (isPriorityAssign)
                            {
                                // A priority change from the admin queue also needs
                                // hasAdminRights; elsewhere the assign permission alone suffices,
                                // and the dropdown starts at the step's current priority.
                                if (isAdminQueue && !hasAdminRights)
                                {
                                    string message = GetLocalResourceObject("SR_NoPermissionAssignPriorities").ToString();
                                    AddNoPermissionItem(docInfo.DocId, sDocName, sProcessName, message, "priorityassignment");
                                }
                                else
                                    AddPriorityAssignmentItem(docInfoIndex, sDocName, sProcessName, step.Priority.Value.ToString());
                            }
                        }
                        else
                        {
                            // Without the assign permission, plain assignment and priority change
                            // each list the document under no-permission with their own message.
                            if (isAssign)
                            {
                                string message = GetLocalResourceObject("SR_NoPermissionAssign").ToString();
                                AddNoPermissionItem(docInfo.DocId, sDocName, sProcessName, message, "assignment");
                            }
                            else if (isPriorityAssign)
                            {
                                string message = GetLocalResourceObject("SR_NoPermissionAssignPriorities").ToString();
                                AddNoPermissionItem(docInfo.DocId, sDocName, sProcessName, message, "priorityassignment");
                            }
                        }
                    }
                    else if (isRemove)
                    {
                        // Removal needs doc type admin, approval process admin or administrator
                        // rights, in any queue.
                        if (dtp.AllowDocTypeAdmin.Value || dtp.AllowApprovalProcessAdmin.Value || currentUser.IsAdministrator())
                            AddRemoveItem(docInfoIndex, sDocName, sProcessName);
                        else
                        {
                            string message = GetLocalResourceObject("SR_NoPermissionRemove").ToString();
                            AddNoPermissionItem(docInfo.DocId, sDocName, sProcessName, message, "remove");
                        }
                    }
                }
            }

            // Adds one red explanation line to divMessageHeader, which sits at the top of
            // whichever approve or reject section created it.
            if (hasMoreThanOneApprovedForPacket)
            {
                if (isApprove)
                    AddMessageHeader(true);
                else if (isReject)
                    AddMessageHeader(true);
            }

            // Approve section: the content div joins its outer div and the form, then come the
            // rule, the PIN field when required, and the Approve and Close buttons.
            if (divApprove != null)
            {
                divApprove.Controls.Add(divApproveContent);
                form1.Controls.Add(divApprove);

                AddButtonsBreak(divApproveContent);
                
                // The PIN box sits above the buttons inside the content, so its value posts with
                // the Approve click.
                AddPINField(divApproveContent);

                WebImageButton btnApprove = new WebImageButton();
                divApproveContent.Controls.Add(btnApprove);
                btnApprove.ToolTip = GetLocalResourceObject("SR_Approve").ToString();
                btnApprove.ID = "btnApprove";
                // Wired on every request; ASP.NET raises the click only because the button is
                // recreated with the same ID during Init.
                btnApprove.Click += new Infragistics.WebUI.WebDataInput.ClickHandler(btnApprove_Click);
                btnApprove.UseBrowserDefaults = false;
                btnApprove.Style.Add("display", "inline");
                btnApprove.RoundedCorners.RenderingType = ButtonRoundedCornersType.Standard;
                btnApprove.RoundedCorners.ImageUrl = GetLocalResourceObject("SR_IMG_BtnApproveDefault").ToString();
                btnApprove.RoundedCorners.DisabledImageUrl = GetLocalResourceObject("SR_IMG_BtnApproveDisabled").ToString();
                btnApprove.RoundedCorners.FocusImageUrl = GetLocalResourceObject("SR_IMG_BtnApproveFocus").ToString();
                btnApprove.RoundedCorners.HoverImageUrl = GetLocalResourceObject("SR_IMG_BtnApproveHover").ToString();
                btnApprove.RoundedCorners.PressedImageUrl = GetLocalResourceObject("SR_IMG_BtnApprovePressed").ToString();
                btnApprove.Appearance.Style.Height = 27;
                btnApprove.Appearance.Style.Width = 82;

                HtmlGenericControl btnSeparator = new HtmlGenericControl("span");
                btnSeparator.Attributes.Add("class", "buttonSeparator");
                divApproveContent.Controls.Add(btnSeparator);

                // Variable reused for the client-side Close button.
                btnApprove = new WebImageButton();
                divApproveContent.Controls.Add(btnApprove);
                btnApprove.ToolTip = GetLocalResourceObject("SR_CloseWindow").ToString();
                btnApprove.ID = "btnCloseWindowApprove";
                btnApprove.ClientSideEvents.Click = "this.window.close()";
                btnApprove.UseBrowserDefaults = false;
                btnApprove.Style.Add("display", "inline");
                btnApprove.RoundedCorners.RenderingType = ButtonRoundedCornersType.Standard;
                btnApprove.RoundedCorners.ImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseDefault").ToString();
                btnApprove.RoundedCorners.DisabledImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseDisabled").ToString();
                btnApprove.RoundedCorners.FocusImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseFocus").ToString();
                btnApprove.RoundedCorners.HoverImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseHover").ToString();
                btnApprove.RoundedCorners.PressedImageUrl = GetLocalResourceObject("SR_IMG_BtnClosePressed").ToString();
                btnApprove.Appearance.Style.Height = 27;
                btnApprove.Appearance.Style.Width = 74;
            }

            // Reject section, laid out like the approve section with its own IDs.
            if (divReject != null)
            {
                divReject.Controls.Add(divRejectContent);
                form1.Controls.Add(divReject);

                AddButtonsBreak(divRejectContent);

                // Same PIN field as approval; btnReject_Click reads it by the name textPIN.
                AddPINField(divRejectContent);

                WebImageButton btnReject = new WebImageButton();
                divRejectContent.Controls.Add(btnReject);
                btnReject.ToolTip = GetLocalResourceObject("SR_Reject").ToString();
                btnReject.ID = "btnReject";
                // Server-side handler, raised on postback because the button is rebuilt during
                // Init.
                btnReject.Click += new Infragistics.WebUI.WebDataInput.ClickHandler(btnReject_Click);
                btnReject.UseBrowserDefaults = false;
                btnReject.Style.Add("display", "inline");
                btnReject.RoundedCorners.RenderingType = ButtonRoundedCornersType.Standard;
                btnReject.RoundedCorners.ImageUrl = GetLocalResourceObject("SR_IMG_BtnRejectDefault").ToString();
                btnReject.RoundedCorners.DisabledImageUrl = GetLocalResourceObject("SR_IMG_BtnRejectDisabled").ToString();
                btnReject.RoundedCorners.FocusImageUrl = GetLocalResourceObject("SR_IMG_BtnRejectFocus").ToString();
                btnReject.RoundedCorners.HoverImageUrl = GetLocalResourceObject("SR_IMG_BtnRejectHover").ToString();
                btnReject.RoundedCorners.PressedImageUrl = GetLocalResourceObject("SR_IMG_BtnRejectPressed").ToString();
                btnReject.Appearance.Style.Height = 27;
                btnReject.Appearance.Style.Width = 74;

                HtmlGenericControl btnSeparator = new HtmlGenericControl("span");
                btnSeparator.Attributes.Add("class", "buttonSeparator");
                divRejectContent.Controls.Add(btnSeparator);

                btnReject = new WebImageButton();
                divRejectContent.Controls.Add(btnReject);
                btnReject.ToolTip = GetLocalResourceObject("SR_CloseWindow").ToString();
                btnReject.ID = "btnCloseWindowReject";
                btnReject.ClientSideEvents.Click = "this.window.close()";
                btnReject.UseBrowserDefaults = false;
                btnReject.Style.Add("display", "inline");
                btnReject.RoundedCorners.RenderingType = ButtonRoundedCornersType.Standard;
                btnReject.RoundedCorners.ImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseDefault").ToString();
                btnReject.RoundedCorners.DisabledImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseDisabled").ToString();
                btnReject.RoundedCorners.FocusImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseFocus").ToString();
                btnReject.RoundedCorners.HoverImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseHover").ToString();
                btnReject.RoundedCorners.PressedImageUrl = GetLocalResourceObject("SR_IMG_BtnClosePressed").ToString();
                btnReject.Appearance.Style.Height = 27;
                btnReject.Appearance.Style.Width = 74;
            }

            // Message sections carry only a Close button and get a spacer when form1 already holds
            // more than one child.
            if (divFirstMember != null)
            {
                if (form1.Controls.Count > 1)
                    AddSectionBreak(form1);

                divFirstMember.Controls.Add(divFirstMemberContent);
                form1.Controls.Add(divFirstMember);

                AddButtonsBreak(divFirstMemberContent);

                WebImageButton btnCloseWindow = new WebImageButton();
                divFirstMemberContent.Controls.Add(btnCloseWindow);
                btnCloseWindow.ToolTip = GetLocalResourceObject("SR_CloseWindow").ToString();
                btnCloseWindow.ID = "btnCloseWindowFirstUser";
                btnCloseWindow.ClientSideEvents.Click = "this.window.close()";
                btnCloseWindow.UseBrowserDefaults = false;
                btnCloseWindow.Style.Add("display", "inline");
                btnCloseWindow.RoundedCorners.RenderingType = ButtonRoundedCornersType.Standard;
                btnCloseWindow.RoundedCorners.ImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseDefault").ToString();
                btnCloseWindow.RoundedCorners.DisabledImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseDisabled").ToString();
                btnCloseWindow.RoundedCorners.FocusImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseFocus").ToString();
                btnCloseWindow.RoundedCorners.HoverImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseHover").ToString();
                btnCloseWindow.RoundedCorners.PressedImageUrl = GetLocalResourceObject("SR_IMG_BtnClosePressed").ToString();
                btnCloseWindow.Appearance.Style.Height = 27;
                btnCloseWindow.Appearance.Style.Width = 74;
            }

            // Assignment section; the PIN setting plays no part here.
            if (divAssignment != null)
            {
                divAssignment.Controls.Add(divAssignmentContent);
                form1.Controls.Add(divAssignment);

                AddButtonsBreak(divAssignmentContent);

                WebImageButton btnAssign = new WebImageButton();
                divAssignmentContent.Controls.Add(btnAssign);
                btnAssign.ToolTip = GetLocalResourceObject("SR_Assign").ToString();
                btnAssign.ID = "btnAssign";
                // Server-side handler for assignment, raised on postback because the button is
                // rebuilt during Init.
                btnAssign.Click += new Infragistics.WebUI.WebDataInput.ClickHandler(btnAssign_Click);
                btnAssign.UseBrowserDefaults = false;
                btnAssign.Style.Add("display", "inline");
                btnAssign.RoundedCorners.RenderingType = ButtonRoundedCornersType.Standard;
                btnAssign.RoundedCorners.ImageUrl = GetLocalResourceObject("SR_IMG_BtnAssignDefault").ToString();
                btnAssign.RoundedCorners.DisabledImageUrl = GetLocalResourceObject("SR_IMG_BtnAssignDisabled").ToString();
                btnAssign.RoundedCorners.FocusImageUrl = GetLocalResourceObject("SR_IMG_BtnAssignFocus").ToString();
                btnAssign.RoundedCorners.HoverImageUrl = GetLocalResourceObject("SR_IMG_BtnAssignHover").ToString();
                btnAssign.RoundedCorners.PressedImageUrl = GetLocalResourceObject("SR_IMG_BtnAssignPressed").ToString();
                btnAssign.Appearance.Style.Height = 27;
                btnAssign.Appearance.Style.Width = 74;

                HtmlGenericControl btnSeparator = new HtmlGenericControl("span");
                btnSeparator.Attributes.Add("class", "buttonSeparator");
                divAssignmentContent.Controls.Add(btnSeparator);

                btnAssign = new WebImageButton();
                divAssignmentContent.Controls.Add(btnAssign);
                btnAssign.ToolTip = GetLocalResourceObject("SR_CloseWindow").ToString();
                btnAssign.ID = "btnCloseWindowAssign";
                btnAssign.ClientSideEvents.Click = "this.window.close()";
                btnAssign.UseBrowserDefaults = false;
                btnAssign.Style.Add("display", "inline");
                btnAssign.RoundedCorners.RenderingType = ButtonRoundedCornersType.Standard;
                btnAssign.RoundedCorners.ImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseDefault").ToString();
                btnAssign.RoundedCorners.DisabledImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseDisabled").ToString();
                btnAssign.RoundedCorners.FocusImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseFocus").ToString();
                btnAssign.RoundedCorners.HoverImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseHover").ToString();
                btnAssign.RoundedCorners.PressedImageUrl = GetLocalResourceObject("SR_IMG_BtnClosePressed").ToString();
                btnAssign.Appearance.Style.Height = 27;
                btnAssign.Appearance.Style.Width = 74;
            }

            if (divAlreadyAssigned != null)
            {
                if (form1.Controls.Count > 1)
                    AddSectionBreak(form1);

                divAlreadyAssigned.Controls.Add(divAlreadyAssignedContent);
                form1.Controls.Add(divAlreadyAssigned);

                AddButtonsBreak(divAlreadyAssignedContent);

                WebImageButton btnCloseWindow = new WebImageButton();
                divAlreadyAssignedContent.Controls.Add(btnCloseWindow);
                btnCloseWindow.ToolTip = GetLocalResourceObject("SR_CloseWindow").ToString();
                btnCloseWindow.ID = "btnCloseWindowAssigned";
                btnCloseWindow.ClientSideEvents.Click = "this.window.close()";
                btnCloseWindow.UseBrowserDefaults = false;
                btnCloseWindow.Style.Add("display", "inline");
                btnCloseWindow.RoundedCorners.RenderingType = ButtonRoundedCornersType.Standard;
                btnCloseWindow.RoundedCorners.ImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseDefault").ToString();
                btnCloseWindow.RoundedCorners.DisabledImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseDisabled").ToString();
                btnCloseWindow.RoundedCorners.FocusImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseFocus").ToString();
                btnCloseWindow.RoundedCorners.HoverImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseHover").ToString();
                btnCloseWindow.RoundedCorners.PressedImageUrl = GetLocalResourceObject("SR_IMG_BtnClosePressed").ToString();
                btnCloseWindow.Appearance.Style.Height = 27;
                btnCloseWindow.Appearance.Style.Width = 74;
            }

            // Priority section; its handler takes no PIN or note.
            if (divPriorityAssignment != null)
            {
                divPriorityAssignment.Controls.Add(divPriorityAssignmentContent);
                form1.Controls.Add(divPriorityAssignment);

                AddButtonsBreak(divPriorityAssignmentContent);

                WebImageButton btnAssignPriority = new WebImageButton();
                divPriorityAssignmentContent.Controls.Add(btnAssignPriority);
                btnAssignPriority.ToolTip = GetLocalResourceObject("SR_AssignPriority").ToString();
                btnAssignPriority.ID = "btnAssignPriority";
                // Server-side handler for the priority change.
                btnAssignPriority.Click += new Infragistics.WebUI.WebDataInput.ClickHandler(btnAssignPriority_Click);
                btnAssignPriority.UseBrowserDefaults = false;
                btnAssignPriority.Style.Add("display", "inline");
                btnAssignPriority.RoundedCorners.RenderingType = ButtonRoundedCornersType.Standard;
                btnAssignPriority.RoundedCorners.ImageUrl = GetLocalResourceObject("SR_IMG_BtnAssignDefault").ToString();
                btnAssignPriority.RoundedCorners.DisabledImageUrl = GetLocalResourceObject("SR_IMG_BtnAssignDisabled").ToString();
                btnAssignPriority.RoundedCorners.FocusImageUrl = GetLocalResourceObject("SR_IMG_BtnAssignFocus").ToString();
                btnAssignPriority.RoundedCorners.HoverImageUrl = GetLocalResourceObject("SR_IMG_BtnAssignHover").ToString();
                btnAssignPriority.RoundedCorners.PressedImageUrl = GetLocalResourceObject("SR_IMG_BtnAssignPressed").ToString();
                btnAssignPriority.Appearance.Style.Height = 27;
                btnAssignPriority.Appearance.Style.Width = 74;

                HtmlGenericControl btnSeparator = new HtmlGenericControl("span");
                btnSeparator.Attributes.Add("class", "buttonSeparator");
                divPriorityAssignmentContent.Controls.Add(btnSeparator);

                btnAssignPriority = new WebImageButton();
                divPriorityAssignmentContent.Controls.Add(btnAssignPriority);
                btnAssignPriority.ToolTip = GetLocalResourceObject("SR_CloseWindow").ToString();
                btnAssignPriority.ID = "btnCloseWindowPriorityAssign";
                btnAssignPriority.ClientSideEvents.Click = "this.window.close()";
                btnAssignPriority.UseBrowserDefaults = false;
                btnAssignPriority.Style.Add("display", "inline");
                btnAssignPriority.RoundedCorners.RenderingType = ButtonRoundedCornersType.Standard;
                btnAssignPriority.RoundedCorners.ImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseDefault").ToString();
                btnAssignPriority.RoundedCorners.DisabledImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseDisabled").ToString();
                btnAssignPriority.RoundedCorners.FocusImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseFocus").ToString();
                btnAssignPriority.RoundedCorners.HoverImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseHover").ToString();
                btnAssignPriority.RoundedCorners.PressedImageUrl = GetLocalResourceObject("SR_IMG_BtnClosePressed").ToString();
                btnAssignPriority.Appearance.Style.Height = 27;
                btnAssignPriority.Appearance.Style.Width = 74;
            }

            // Remove section. The PIN field is appended to divRemove after its content div, so it
            // renders below the Remove and Close buttons that go into that content div.
            if (divRemove != null)
            {
                divRemove.Controls.Add(divRemoveContent);
                form1.Controls.Add(divRemove);

                AddPINField(divRemove);

                AddButtonsBreak(divRemoveContent);

                WebImageButton btnRemove = new WebImageButton();
                divRemoveContent.Controls.Add(btnRemove);
                btnRemove.ToolTip = GetLocalResourceObject("SR_Remove").ToString();
                btnRemove.ID = "btnRemove";
                // Server-side handler for removal, raised on postback because the button is
                // rebuilt during Init.
                btnRemove.Click += new Infragistics.WebUI.WebDataInput.ClickHandler(btnRemove_Click);
                btnRemove.UseBrowserDefaults = false;
                btnRemove.Style.Add("display", "inline");
                btnRemove.RoundedCorners.RenderingType = ButtonRoundedCornersType.Standard;
                btnRemove.RoundedCorners.ImageUrl = GetLocalResourceObject("SR_IMG_BtnRemoveDefault").ToString();
                btnRemove.RoundedCorners.DisabledImageUrl = GetLocalResourceObject("SR_IMG_BtnRemoveDisabled").ToString();
                btnRemove.RoundedCorners.FocusImageUrl = GetLocalResourceObject("SR_IMG_BtnRemoveFocus").ToString();
                btnRemove.RoundedCorners.HoverImageUrl = GetLocalResourceObject("SR_IMG_BtnRemoveHover").ToString();
                btnRemove.RoundedCorners.PressedImageUrl = GetLocalResourceObject("SR_IMG_BtnRemovePressed").ToString();
                btnRemove.Appearance.Style.Height = 27;
                btnRemove.Appearance.Style.Width = 82;

                HtmlGenericControl btnSeparator = new HtmlGenericControl("span");
                btnSeparator.Attributes.Add("class", "buttonSeparator");
                divRemoveContent.Controls.Add(btnSeparator);

                btnRemove = new WebImageButton();
                divRemoveContent.Controls.Add(btnRemove);
                btnRemove.ToolTip = GetLocalResourceObject("SR_CloseWindow").ToString();
                btnRemove.ID = "btnCloseWindowRemove";
                btnRemove.ClientSideEvents.Click = "this.window.close()";
                btnRemove.UseBrowserDefaults = false;
                btnRemove.Style.Add("display", "inline");
                btnRemove.RoundedCorners.RenderingType = ButtonRoundedCornersType.Standard;
                btnRemove.RoundedCorners.ImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseDefault").ToString();
                btnRemove.RoundedCorners.DisabledImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseDisabled").ToString();
                btnRemove.RoundedCorners.FocusImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseFocus").ToString();
                btnRemove.RoundedCorners.HoverImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseHover").ToString();
                btnRemove.RoundedCorners.PressedImageUrl = GetLocalResourceObject("SR_IMG_BtnClosePressed").ToString();
                btnRemove.Appearance.Style.Height = 27;
                btnRemove.Appearance.Style.Width = 74;
            }

            // No-processes message section with only a Close button.
            if (divNoProcesses != null)
            {
                if (form1.Controls.Count > 1)
                    AddSectionBreak(form1);

                divNoProcesses.Controls.Add(divNoProcessesContent);
                form1.Controls.Add(divNoProcesses);

                AddButtonsBreak(divNoProcessesContent);

                WebImageButton btnCloseWindow = new WebImageButton();
                divNoProcessesContent.Controls.Add(btnCloseWindow);
                btnCloseWindow.ToolTip = GetLocalResourceObject("SR_CloseWindow").ToString();
                btnCloseWindow.ID = "btnCloseWindowNoProcesses";
                btnCloseWindow.ClientSideEvents.Click = "this.window.close()";
                btnCloseWindow.UseBrowserDefaults = false;
                btnCloseWindow.Style.Add("display", "inline");
                btnCloseWindow.RoundedCorners.RenderingType = ButtonRoundedCornersType.Standard;
                btnCloseWindow.RoundedCorners.ImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseDefault").ToString();
                btnCloseWindow.RoundedCorners.DisabledImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseDisabled").ToString();
                btnCloseWindow.RoundedCorners.FocusImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseFocus").ToString();
                btnCloseWindow.RoundedCorners.HoverImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseHover").ToString();
                btnCloseWindow.RoundedCorners.PressedImageUrl = GetLocalResourceObject("SR_IMG_BtnClosePressed").ToString();
                btnCloseWindow.Appearance.Style.Height = 27;
                btnCloseWindow.Appearance.Style.Width = 74;
            }

            // No-permission message section; its header title comes from the first item added.
            if (divNoPermission != null)
            {
                if (form1.Controls.Count > 1)
                    AddSectionBreak(form1);

                divNoPermission.Controls.Add(divNoPermissionContent);
                form1.Controls.Add(divNoPermission);

                AddButtonsBreak(divNoPermissionContent);

                WebImageButton btnCloseWindow = new WebImageButton();
                divNoPermissionContent.Controls.Add(btnCloseWindow);
                btnCloseWindow.ToolTip = GetLocalResourceObject("SR_CloseWindow").ToString();
                btnCloseWindow.ID = "btnCloseWindowNoPermission";
                btnCloseWindow.ClientSideEvents.Click = "this.window.close()";
                btnCloseWindow.UseBrowserDefaults = false;
                btnCloseWindow.Style.Add("display", "inline");
                btnCloseWindow.RoundedCorners.RenderingType = ButtonRoundedCornersType.Standard;
                btnCloseWindow.RoundedCorners.ImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseDefault").ToString();
                btnCloseWindow.RoundedCorners.DisabledImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseDisabled").ToString();
                btnCloseWindow.RoundedCorners.FocusImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseFocus").ToString();
                btnCloseWindow.RoundedCorners.HoverImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseHover").ToString();
                btnCloseWindow.RoundedCorners.PressedImageUrl = GetLocalResourceObject("SR_IMG_BtnClosePressed").ToString();
                btnCloseWindow.Appearance.Style.Height = 27;
                btnCloseWindow.Appearance.Style.Width = 74;
            }

            // No-creator message section listing documents whose next member would be a missing
            // creator.
            if (divNoCreator != null)
            {
                if (form1.Controls.Count > 1)
                    AddSectionBreak(form1);

                divNoCreator.Controls.Add(divNoCreatorContent);
                form1.Controls.Add(divNoCreator);

                AddButtonsBreak(divNoCreatorContent);

                WebImageButton btnCloseWindow = new WebImageButton();
                divNoCreatorContent.Controls.Add(btnCloseWindow);
                btnCloseWindow.ToolTip = GetLocalResourceObject("SR_CloseWindow").ToString();
                btnCloseWindow.ID = "btnCloseWindowNoCreator";
                btnCloseWindow.ClientSideEvents.Click = "this.window.close()";
                btnCloseWindow.UseBrowserDefaults = false;
                btnCloseWindow.Style.Add("display", "inline");
                btnCloseWindow.RoundedCorners.RenderingType = ButtonRoundedCornersType.Standard;
                btnCloseWindow.RoundedCorners.ImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseDefault").ToString();
                btnCloseWindow.RoundedCorners.DisabledImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseDisabled").ToString();
                btnCloseWindow.RoundedCorners.FocusImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseFocus").ToString();
                btnCloseWindow.RoundedCorners.HoverImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseHover").ToString();
                btnCloseWindow.RoundedCorners.PressedImageUrl = GetLocalResourceObject("SR_IMG_BtnClosePressed").ToString();
                btnCloseWindow.Appearance.Style.Height = 27;
                btnCloseWindow.Appearance.Style.Width = 74;
            }

            // Checked-out message section listing documents skipped or blocked because of
            // check-out.
            if (divCheckedOut != null)
            {
                if (form1.Controls.Count > 1)
                    AddSectionBreak(form1);

                divCheckedOut.Controls.Add(divCheckedOutContent);
                form1.Controls.Add(divCheckedOut);

                AddButtonsBreak(divCheckedOutContent);

                WebImageButton btnCloseWindow = new WebImageButton();
                divCheckedOutContent.Controls.Add(btnCloseWindow);
                btnCloseWindow.ToolTip = GetLocalResourceObject("SR_CloseWindow").ToString();
                btnCloseWindow.ID = "btnCloseWindowCheckedOut";
                btnCloseWindow.ClientSideEvents.Click = "this.window.close()";
                btnCloseWindow.UseBrowserDefaults = false;
                btnCloseWindow.Style.Add("display", "inline");
                btnCloseWindow.RoundedCorners.RenderingType = ButtonRoundedCornersType.Standard;
                btnCloseWindow.RoundedCorners.ImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseDefault").ToString();
                btnCloseWindow.RoundedCorners.DisabledImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseDisabled").ToString();
                btnCloseWindow.RoundedCorners.FocusImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseFocus").ToString();
                btnCloseWindow.RoundedCorners.HoverImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseHover").ToString();
                btnCloseWindow.RoundedCorners.PressedImageUrl = GetLocalResourceObject("SR_IMG_BtnClosePressed").ToString();
                btnCloseWindow.Appearance.Style.Height = 27;
                btnCloseWindow.Appearance.Style.Width = 74;
            }

            // Already-approved message section for entries whose step no longer loads.
            if (divAlreadyApproved != null)
            {
                if (form1.Controls.Count > 1)
                    AddSectionBreak(form1);

                divAlreadyApproved.Controls.Add(divAlreadyApprovedContent);
                form1.Controls.Add(divAlreadyApproved);

                AddButtonsBreak(divAlreadyApprovedContent);

                WebImageButton btnCloseWindow = new WebImageButton();
                divAlreadyApprovedContent.Controls.Add(btnCloseWindow);
                btnCloseWindow.ToolTip = GetLocalResourceObject("SR_CloseWindow").ToString();
                btnCloseWindow.ID = "btnCloseWindowAlreadyApproved";
                btnCloseWindow.ClientSideEvents.Click = "this.window.close()";
                btnCloseWindow.UseBrowserDefaults = false;
                btnCloseWindow.Style.Add("display", "inline");
                btnCloseWindow.RoundedCorners.RenderingType = ButtonRoundedCornersType.Standard;
                btnCloseWindow.RoundedCorners.ImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseDefault").ToString();
                btnCloseWindow.RoundedCorners.DisabledImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseDisabled").ToString();
                btnCloseWindow.RoundedCorners.FocusImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseFocus").ToString();
                btnCloseWindow.RoundedCorners.HoverImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseHover").ToString();
                btnCloseWindow.RoundedCorners.PressedImageUrl = GetLocalResourceObject("SR_IMG_BtnClosePressed").ToString();
                btnCloseWindow.Appearance.Style.Height = 27;
                btnCloseWindow.Appearance.Style.Width = 74;
            }
        }


        /// <summary>
        /// Each action or message has an outer div, holding the header, and a content div; an
        /// Add…Item method creates the pair on first use and MakePage joins them and adds them to
        /// the form.
        /// </summary>
        private HtmlGenericControl divApprove, 
                                   divReject, 
                                   divFirstMember, 
                                   divAssignment, 
                                   divAlreadyAssigned, 
                                   divPriorityAssignment,
                                   divRemove,
                                   divNoProcesses,
                                   divNoPermission,
                                   divNoCreator,
                                   divCheckedOut,
                                   divAlreadyApproved,
                                   divPINRequired,
                                   divMessageHeader,
                                   divApproveContent, 
                                   divRejectContent, 
                                   divFirstMemberContent, 
                                   divAssignmentContent, 
                                   divAlreadyAssignedContent,
                                   divPriorityAssignmentContent,
                                   divRemoveContent,
                                   divNoProcessesContent,
                                   divNoPermissionContent,
                                   divNoCreatorContent,
                                   divCheckedOutContent,
                                   divAlreadyApprovedContent,
                                   divPINRequiredContent;
        /// <summary>
        /// Kept in a field so a handler can show the PIN error on the label AddPINField created in
        /// this request.
        /// </summary>
        private Label labelPinError;

        /// <summary>
        /// Adds the PIN label, password box and hidden error label only when the PIN setting is on.
        /// The box's ID textPIN is the name the handlers read from the request; only one of the
        /// approve, reject or remove sections can exist per request, so the ID is never repeated.
        /// </summary>
        private void AddPINField(Control c)
        {
            if (apprSettings.RequirePINForApproval)
            {
                labelPinError = new Label()
                {
                    CssClass = "labelError",
                    Text = GetLocalResourceObject("SR_PIN_Error").ToString(),
                    Visible = false
                };

                Label labelPIN = new Label()
                { 
                    Text = GetLocalResourceObject("SR_PIN_Required").ToString(),
                    CssClass = "labelSmall"
                };

                // Password mode masks input, and ASP.NET does not write the value back when the
                // page re-renders after a wrong PIN.
                TextBox textPIN = new TextBox()
                { 
                    TextMode = TextBoxMode.Password
                };
                textPIN.ID = "textPIN";

                c.Controls.Add(labelPIN);
                c.Controls.Add(new LiteralControl() { Text = "&nbsp; &nbsp;" });
                c.Controls.Add(textPIN);
                c.Controls.Add(new LiteralControl() { Text = "&nbsp; &nbsp;" });
                c.Controls.Add(labelPinError);
                c.Controls.Add(new LiteralControl() { Text = "<br/><br/>" });
            }
        }
        /// <summary>
        /// Adds a 15px spacer span between stacked sections.
        /// </summary>
        private void AddSectionBreak(Control c)
        {
            HtmlGenericControl span = new HtmlGenericControl("span");
            span.Attributes.Add("style", "height: 15px");
            c.Controls.Add(span);
        }
        /// <summary>
        /// Adds a horizontal rule with class separator before a section's buttons.
        /// </summary>
        private void AddButtonsBreak(Control c)
        {
            HtmlGenericControl separator = new HtmlGenericControl("hr");
            separator.Attributes.Add("class", "separator");
            c.Controls.Add(separator);
        }

        /// <summary>
        /// Function is for creating and configuring the controls to approve
        /// the document in the process
        /// </summary>
        /// <param name="docInfoIndex"></param>
        /// <param name="docName"></param>
        /// <param name="processName"></param>
        /// <param name="isGroupAndRequiresUserSelection"></param>
        /// <param name="groupId"></param>
        /// <param name="showDirChanged"></param>
        private void AddApproveItem(int docInfoIndex, 
                                    string docName, 
                                    string processName,
                                    bool isGroupAndRequiresUserSelection,
                                    Guid? groupId, 
                                    bool showDirChanged)
        {
			// Header and content div are built for the first approve item only; later items append
			// to the same container.
			if (divApprove == null)
			{
				divApprove = new HtmlGenericControl("div");
				divApprove.ID = "divApprove";

				HtmlGenericControl divActionHeader = new HtmlGenericControl("div");
				divActionHeader.Attributes.Add("class", "actionHeader");
				divActionHeader.Controls.Add(makeHeader("approving", "approving", GetLocalResourceObject("SR_Approve").ToString()));
				divApprove.Controls.Add(divActionHeader);

				divApproveContent = new HtmlGenericControl("div");
				divApproveContent.Attributes.Add("class", "contentContainer");

                // The message header becomes the first child of the content, so the
                // direction-change line added after the loop appears above every item.
                if (divMessageHeader == null)
                {
                    divMessageHeader = new HtmlGenericControl("div");
                    divApproveContent.Controls.Add(divMessageHeader);
                }
			}


            HtmlGenericControl span = new HtmlGenericControl("span");
            span.Attributes.Add("style", "margin-bottom:0px;display:inline-block");
            CheckBox chkboxApprove = new CheckBox();
            // ID ends in the entry index, e.g. chkboxApprove_0 for the first entry.
            chkboxApprove.ID = chkboxApprovePrefix + docInfoIndex.ToString();
            // Checked by default only on first display; on a postback the posted state is left to
            // decide.
            if (!IsPostBack)
                chkboxApprove.Checked = true;

            span.Controls.Add(chkboxApprove);

            Label label = new Label();
            // The red asterisk marks items whose approval reverses the step's direction and pairs
            // with the line AddMessageHeader adds.
            label.Text = docName + (showDirChanged ? "<span style=\"color:red;\"> *</span>" : "");
            label.CssClass = "labelMedium";
            label.Attributes.Add("style", "margin-bottom:0px");
            span.Controls.Add(label);

            divApproveContent.Controls.Add(span);

            makeProcessName(divApproveContent, processName);

            // User choice for Single-routing groups: lists the group's members ordered by name,
            // and groupId must be set whenever this flag is true.
            if (isGroupAndRequiresUserSelection)
            {
                HtmlGenericControl div = new HtmlGenericControl("div");
                div.Attributes.Add("style", "display:block;white-space:nowrap");

                label = new Label();
                label.Text = "Send to user:";
                label.CssClass = "labelSmall";
                label.Attributes.Add("style", "display:block;float:left;vertical-align:middle;padding:3px 5px 0px 25px");
                div.Controls.Add(label);

                DropDownList wdd = new DropDownList();
                wdd.ID = listUsersPrefix + docInfoIndex.ToString();
                wdd.CssClass = "dropDown";
                wdd.Attributes.Add("style", "display:block;float:left");

                GroupMembershipCollection gmc = GroupMembershipCollection.LoadByGroupOrderedByName(groupId.Value);
                foreach (GroupMembership gm in gmc)
                {
                    string fullname = (gm.UpToUserByUserId.FirstName + " " + gm.UpToUserByUserId.LastName).Trim();
					string displayName = !String.IsNullOrEmpty(fullname) ? fullname + " (" + gm.UpToUserByUserId.DomainUserName + ")" : gm.UpToUserByUserId.DomainUserName;
                    // Value is the user Guid in N format, which btnApprove_Click turns back into a
                    // Guid.
                    wdd.Items.Add(new ListItem(displayName, gm.UpToUserByUserId.Id.Value.ToString("N")));
                }

                div.Controls.Add(wdd);

                divApproveContent.Controls.Add(div);
            }

            HtmlGenericControl noteDiv = new HtmlGenericControl("div");
            noteDiv.Attributes.Add("style", "clear:both;padding:0px;white-space:nowrap");

            label = new Label();
            // Label text with the small maximum-characters hint below it.
            label.Text = textNoteAndMaxChars;
            label.CssClass = "labelSmall";
            label.Attributes.Add("style", "display:block;float:left;vertical-align:middle;padding:3px 5px 0px 25px");
            noteDiv.Controls.Add(label);

            TextBox textApproveNote = new TextBox();
            textApproveNote.ID = notePrefix + docInfoIndex.ToString();
            textApproveNote.TextMode = TextBoxMode.MultiLine;
            // 250 matches the upper bound of regexNote, which the handler enforces on the server.
            textApproveNote.MaxLength = 250;
            textApproveNote.Wrap = true;
            textApproveNote.Width = Unit.Pixel(380);
            textApproveNote.Height = Unit.Pixel(37);
            // Pre-filled with a direction-changed note when approval reverses direction; the user
            // can still edit it before submitting.
            if (showDirChanged)
                textApproveNote.Text = GetLocalResourceObject("SR_DirectionChangedNote").ToString();
            textApproveNote.CssClass = "textBox";
            textApproveNote.Attributes.Add("style", "margin-bottom:0px");
            noteDiv.Controls.Add(textApproveNote);

            divApproveContent.Controls.Add(noteDiv);

            HtmlGenericControl div2 = new HtmlGenericControl("div");
            div2.Attributes.Add("style", "padding:0px");

            Label labelError = new Label();
            labelError.CssClass = "labelError";
            // Shares the index so the handler can show this item's own message.
            labelError.ID = labelErrorPrefix + docInfoIndex.ToString();
            labelError.Attributes.Add("style", "clear:both;padding:5px 0px 0px 35px;white-space:normal");
            labelError.Visible = false;
            div2.Controls.Add(labelError);
            divApproveContent.Controls.Add(div2);

            divApproveContent.Controls.Add(new LiteralControl("<br />"));
        }

        /// <summary>
        /// Function is for creating and configuring the controls to reject
        /// the document in the process.
        /// </summary>
        /// <param name="docInfoIndex"></param>
        /// <param name="docName"></param>
        /// <param name="processName"></param>
        /// <param name="isGroupAndRequiresUserSelection"></param>
        /// <param name="groupId"></param>
        /// <param name="showDirChanged"></param>
        private void AddRejectItem(int docInfoIndex, 
                                   string docName, 
                                   string processName, 
                                   bool isGroupAndRequiresUserSelection, 
                                   Guid? groupId, 
                                   bool showDirChanged) 
        {
			// Same layout and ID scheme as AddApproveItem, built into the reject container.
			if (divReject == null)
			{
				divReject = new HtmlGenericControl("div");
				divReject.ID = "divReject";

				HtmlGenericControl divActionHeader = new HtmlGenericControl("div");
				divActionHeader.Attributes.Add("class", "actionHeader");
				divActionHeader.Controls.Add(makeHeader("rejecting", "rejecting", GetLocalResourceObject("SR_Reject").ToString()));
				divReject.Controls.Add(divActionHeader);

				divRejectContent = new HtmlGenericControl("div");
				divRejectContent.Attributes.Add("class", "contentContainer");

                // Approval and rejection never both occur in one request, so the reject section
                // always gets the message header when it exists.
                if (divMessageHeader == null)
                {
                    divMessageHeader = new HtmlGenericControl("div");
                    divRejectContent.Controls.Add(divMessageHeader);
                }
			}

            HtmlGenericControl span = new HtmlGenericControl("span");
            span.Attributes.Add("style", "margin-bottom: 3px; display: inline-block");
            CheckBox chkboxReject = new CheckBox();
            chkboxReject.ID = chkboxRejectPrefix + docInfoIndex.ToString();
            // Checked by default only on first display.
            if (!IsPostBack)
                chkboxReject.Checked = true;
            span.Controls.Add(chkboxReject);

            Label label = new Label();
            // Asterisk marks a rejection that reverses the step's direction.
            label.Text = docName + (showDirChanged ? "<span style=\"color:red;\"> *</span>" : "");
            label.CssClass = "labelMedium";
            label.Attributes.Add("style", "margin-bottom:0px");
            span.Controls.Add(label);

            divRejectContent.Controls.Add(span);

            makeProcessName(divRejectContent, processName);
 
            // User choice for a Single-routing group as the previous member, filled as in
            // AddApproveItem.
            if (isGroupAndRequiresUserSelection)
            {
                HtmlGenericControl div2 = new HtmlGenericControl("div");
                div2.Attributes.Add("style", "display:block;white-space:nowrap");

                label = new Label();
                label.Text = "Send to user:";
                label.CssClass = "labelSmall";
                label.Attributes.Add("style", "display:block;float:left;vertical-align:middle;padding:3px 5px 0px 25px");
                div2.Controls.Add(label);

                DropDownList wdd = new DropDownList();
                wdd.ID = listUsersPrefix + docInfoIndex.ToString();
                wdd.CssClass = "dropDown";
                wdd.Attributes.Add("style", "display:block;float:left");

                GroupMembershipCollection gmc = GroupMembershipCollection.LoadByGroupOrderedByName(groupId.Value);
                foreach (GroupMembership gm in gmc)
                {
                    string fullname = (gm.UpToUserByUserId.FirstName + " " + gm.UpToUserByUserId.LastName).Trim();
					string displayName = !String.IsNullOrEmpty(fullname) ? fullname + " (" + gm.UpToUserByUserId.DomainUserName + ")" : gm.UpToUserByUserId.DomainUserName;
                    wdd.Items.Add(new ListItem(displayName, gm.UpToUserByUserId.Id.Value.ToString("N")));
                }

                div2.Controls.Add(wdd);

                divRejectContent.Controls.Add(div2);
            }

            HtmlGenericControl noteDiv = new HtmlGenericControl("div");
            noteDiv.Attributes.Add("style", "clear:both;padding:0px;white-space:nowrap");
            label = new Label();
            label.Text = textNoteAndMaxChars;
            label.CssClass = "labelSmall";
            label.Attributes.Add("style", "display:block;float:left;vertical-align:middle;padding:3px 5px 0px 25px");
            noteDiv.Controls.Add(label);
            TextBox textRejectNote = new TextBox();
            textRejectNote.ID = notePrefix + docInfoIndex.ToString();
            textRejectNote.TextMode = TextBoxMode.MultiLine;
            textRejectNote.MaxLength = 250;
            textRejectNote.Wrap = true;
            textRejectNote.Width = Unit.Pixel(400);
            textRejectNote.Height = Unit.Pixel(37);
            textRejectNote.CssClass = "textBox";
            // Pre-filled only when the rejection reverses direction.
            if (showDirChanged)
                textRejectNote.Text = GetLocalResourceObject("SR_DirectionChangedNote").ToString();
            textRejectNote.Attributes.Add("style", "margin-bottom:0px");
            noteDiv.Controls.Add(textRejectNote);

            divRejectContent.Controls.Add(noteDiv);

            HtmlGenericControl div3 = new HtmlGenericControl("div");
            div3.Attributes.Add("style", "padding:0px");
            Label labelError = new Label();
            labelError.CssClass = "labelError";
            labelError.ID = labelErrorPrefix + docInfoIndex.ToString();
            labelError.Attributes.Add("style", "clear:both;padding:5px 0px 0px 35px;white-space:normal");
            labelError.Visible = false;
            div3.Controls.Add(labelError);

            divRejectContent.Controls.Add(div3);

            divRejectContent.Controls.Add(new LiteralControl("<br />"));
        }

        /// <summary>
        /// Function is for creating and configuring the controls show why a document could
        /// not be rejected
        /// </summary>
        /// <param name="docName"></param>
        /// <param name="processName"></param>
        private void AddFirstMemberCannotRejectItem(string docName, string processName)
        {
			// Message section for documents whose rejection is blocked at the first member; each
			// item shows only the name and process.
			if (divFirstMember == null)
			{
				divFirstMember = new HtmlGenericControl("div");
				divFirstMember.ID = "divFirstMember";

				HtmlGenericControl divActionHeader = new HtmlGenericControl("div");
				divActionHeader.Attributes.Add("class", "actionHeader");
				// Header ID firstmember keeps the help button unique; its help topic is the
				// rejecting one.
				divActionHeader.Controls.Add(makeHeader("firstmember", "rejecting", GetLocalResourceObject("SR_CannotRejectBeginProcess").ToString()));
				divFirstMember.Controls.Add(divActionHeader);

				divFirstMemberContent = new HtmlGenericControl("div");
				divFirstMemberContent.Attributes.Add("class", "contentContainer");
			}

            Label label = new Label();
            label.Text = docName;
            label.CssClass = "labelMedium";
            divFirstMemberContent.Controls.Add(label);

            makeProcessName(divFirstMemberContent, processName);
        }

        /// <summary>
        /// Function is for creating and configuring the controls to have a particular document
        /// assigned to an approval process
        /// </summary>
        /// <param name="docInfoIndex"></param>
        /// <param name="docName"></param>
        /// <param name="docType"></param>
        /// <param name="apc"></param>
        /// <param name="packet"></param>
        /// <param name="docHasCreator"></param>
        private void AddAssignmentItem(int docInfoIndex,
                                       string docName,
                                       DocType docType,
                                       ApprovalProcessCollection apc,
                                       Packet packet,
                                       bool docHasCreator)
        {
            // Skips a document already listed by this or by a no-permission, no-processes or
            // no-creator item, so each document gets one assignment row even when several entries
            // point to it.
            Guid gDocId = ((object)docInfoList[docInfoIndex] as DocIdDocInfo).DocId;
            if (DocIdsAdded.Contains(gDocId))
                return;
            DocIdsAdded.Add(gDocId);

			if (divAssignment == null)
			{
				divAssignment = new HtmlGenericControl("div");
				divAssignment.ID = "divAssignment";

				HtmlGenericControl divActionHeader = new HtmlGenericControl("div");
				divActionHeader.Attributes.Add("class", "actionHeader");
				divActionHeader.Controls.Add(makeHeader("assignment", "assignment", GetLocalResourceObject("SR_AssignToAP").ToString()));
				divAssignment.Controls.Add(divActionHeader);

				divAssignmentContent = new HtmlGenericControl("div");
				divAssignmentContent.Attributes.Add("class", "contentContainer");
			}

            DropDownList wddProcesses = new DropDownList();
            wddProcesses.ID = listProcessesPrefix + docInfoIndex.ToString();
            wddProcesses.CssClass = "dropDown";
            wddProcesses.Attributes.Add("style", "display:block;float:left");
            // Choosing another process posts back; the page is rebuilt in Init and the row then
            // reflects the new process's starting member and creator rule.
            wddProcesses.AutoPostBack = true;

            // Priority defaults to 5 and takes the first process's priority when any exists, e.g.
            // processes with priorities 3 and 8 give 3. It stays the first process's value even
            // after another process is chosen.
            int iPriority = 5;
            bool foundFirst = false;
            foreach (ApprovalProcess ap in apc)
            {
                if (!foundFirst)
                {
                    foundFirst = true;
                    iPriority = ap.Priority.Value;
                }
                wddProcesses.Items.Add(new ListItem(ap.Name, ap.Id.Value.ToString()));
            }

            Guid? groupId = null;
            bool isRouteForGroupUser = false;
            ApprovalProcessMember apm = new ApprovalProcessMember();
            Guid processGuid = Guid.Empty;
            // Posted values are not yet loaded into controls during Init, so the raw form value
            // posted under this ID gives the user's current choice; on first display the first
            // process is used.
            string processIdString = wddProcesses.SelectedValue;
            if (Request.Form[wddProcesses.ID] != null)
                processIdString = Request.Form[wddProcesses.ID];

            try
            {
                // A missing or malformed value makes the Guid constructor throw, and the catch
                // falls back to Guid.Empty, which the loads below then receive.
                processGuid = new Guid(processIdString);
            }
            catch
            {
                processGuid = Guid.Empty;
            }

            // Starts true and turns false only when the document has no creator and the chosen
            // process has a Creator member. False hides the checkbox, type, priority, user and
            // note rows and shows an error, yet leaves the process choice visible so a different
            // process can be picked.
            bool docHasCreatorForGroupCheck = true;
            // only need to check for a document creator
            // if 1) document doesn't have a creator and 2) a member in the process is the creator
            if (apm.LoadStartingMemberByApprovalProcess(processGuid) &&
                apm.TypeEnum == ApprovalProcessMember.MemberType.Group)
            {
                // A Single-routing group as the starting member means assignment needs a user
                // pick; groupId feeds that list.
                isRouteForGroupUser = apm.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Single;
                groupId = apm.GroupId.Value;
            }

            // The member scan runs only when the document lacks a creator, and stops at the first
            // Creator member.
            if (!docHasCreator)
            {
                ApprovalProcess ap = new ApprovalProcess();
                ap.LoadByPrimaryKey(processGuid);
                foreach (ApprovalProcessMember apm2 in ap.ApprovalProcessMemberCollectionByApprovalProcessId)
                {
                    if (apm2.TypeEnum == ApprovalProcessMember.MemberType.Creator)
                    {
                        docHasCreatorForGroupCheck = false;
                        break;
                    }
                }
            }

            HtmlGenericControl div = new HtmlGenericControl("div");
            div.Attributes.Add("style", "margin:0px;clear:both;white-space:nowrap");
            // Hidden rows are not rendered, so the checkbox of a blocked row never posts and
            // btnAssign_Click reads no checked state for it.
            div.Visible = docHasCreatorForGroupCheck;
            CheckBox chkboxAssign = new CheckBox();
            chkboxAssign.ID = chkboxAssignPrefix + docInfoIndex.ToString();
            chkboxAssign.Checked = true;
            div.Controls.Add(chkboxAssign);
            Label label = new Label();
            label.Text = docName;
            label.CssClass = "labelMedium";
            label.Attributes.Add("style", "margin-bottom:0px");
            div.Controls.Add(label);
            divAssignmentContent.Controls.Add(div);

            // Assignment type row appears only for document types that are the primary type of at
            // least one packet template.
            if (docType.PacketTemplateCollectionByPrimaryDocTypeId.Count > 0)
            {
                div = new HtmlGenericControl("div");
                div.Attributes.Add("style", "clear:both;white-space:nowrap;padding-bottom:5px");
                div.Visible = docHasCreatorForGroupCheck;
                label = new Label();
                label.Text = GetLocalResourceObject("SR_AssignmentType").ToString();
                label.CssClass = "labelSmall";
                label.Attributes.Add("style", "display:block;float:left;vertical-align:middle;padding:3px 5px 5px 25px");
                div.Controls.Add(label);

                DropDownList wddAssignmentType = new DropDownList();
                wddAssignmentType.ID = listAssignmentTypePrefix + docInfoIndex.ToString();
                wddAssignmentType.CssClass = "dropDown";
                wddAssignmentType.Attributes.Add("style", "display:block;float:left");
                wddAssignmentType.AutoPostBack = true;

                // Packet mode offers only Packet; otherwise Document is listed first and is the
                // default.
                if (packet == null)
                    wddAssignmentType.Items.Add(new ListItem(GetLocalResourceObject("SR_Document").ToString(), ApprovalProcessStep.AssignmentType.Document.ToString()));
                wddAssignmentType.Items.Add(new ListItem(GetLocalResourceObject("SR_Packet").ToString(), ApprovalProcessStep.AssignmentType.Packet.ToString()));

                // Restores the posted choice during Init so the visibility of the packet controls
                // below matches it.
                if (Request.Form[wddAssignmentType.ID] != null)
                    wddAssignmentType.SelectedValue = Request.Form[wddAssignmentType.ID];

                div.Controls.Add(wddAssignmentType);

                label = new Label();
                label.Text = "Packet";
                label.CssClass = "labelSmall";
                label.Attributes.Add("style", "display:block;float:left;vertical-align:middle;padding:3px 5px 0px 10px");
                // The Packet label, template list and View Packet link show only while Packet is
                // selected.
                label.Visible = wddAssignmentType.SelectedValue == ApprovalProcessStep.AssignmentType.Packet.ToString();
                div.Controls.Add(label);

                DropDownList wddPacketTemplate = new DropDownList();
                wddPacketTemplate.ID = listPacketTemplatePrefix + docInfoIndex.ToString();
                wddPacketTemplate.CssClass = "dropDown";
                wddPacketTemplate.Attributes.Add("style", "display:block;float:left");
                wddPacketTemplate.Visible = wddAssignmentType.SelectedValue == ApprovalProcessStep.AssignmentType.Packet.ToString();
                wddPacketTemplate.AutoPostBack = true;

                // Packet mode lists only the packet's own template; otherwise every template whose
                // primary type is this document type.
                if (packet != null)
                {
                    wddPacketTemplate.Items.Add(new ListItem(packet.PacketTemplateName, packet.PacketTemplateId.ToString("N")));
                }
                else
                {
                    foreach (PacketTemplate pt in docType.PacketTemplateCollectionByPrimaryDocTypeId)
                    {
                        wddPacketTemplate.Items.Add(new ListItem(pt.Name, pt.Id.Value.ToString("N")));
                    }
                }

                if (Request.Form[wddPacketTemplate.ID] != null)
                    wddPacketTemplate.SelectedValue = Request.Form[wddPacketTemplate.ID];

                div.Controls.Add(wddPacketTemplate);

                if (!isAssignPacket)
                {
                    HtmlAnchor btnViewPacket = new HtmlAnchor();
                    btnViewPacket.InnerText = "View Packet";
                    btnViewPacket.HRef = "javascript:{}";
                    // Opens a viewer in a named window for this document and the currently
                    // selected template, both Guids in N format.
                    btnViewPacket.Attributes.Add("onclick", String.Format("window.open('../Actions/ViewPacket.aspx?docId={0}&packetTemplateId={1}', 'viewpacket', 'height=500,width=800,directories=no,location=no,menubar=no,resizable=yes,scrollbars=yes,status=yes,toolbar=no');", gDocId.ToString("N"), wddPacketTemplate.SelectedValue));
                    btnViewPacket.Attributes.Add("class", "linkButton");
                    btnViewPacket.Attributes.Add("style", "float:left;padding-left:10px");
                    btnViewPacket.Visible = wddAssignmentType.SelectedValue == ApprovalProcessStep.AssignmentType.Packet.ToString();
                    div.Controls.Add(btnViewPacket);
                }


                divAssignmentContent.Controls.Add(div);
            }

            div = new HtmlGenericControl("div");
            div.Attributes.Add("style", "clear:both;white-space:nowrap;padding-bottom:5px");
            label = new Label();
            label.Text = GetLocalResourceObject("SR_AssignTo").ToString();
            label.CssClass = "labelSmall";
            label.Attributes.Add("style", "display:block;float:left;vertical-align:middle;padding:3px 5px 5px 25px");
            div.Controls.Add(label);
            // The process dropdown is added unconditionally, so it stays visible even when the
            // rest of the row is hidden for a missing creator.
            div.Controls.Add(wddProcesses);
            label = new Label();
            label.Text = GetLocalResourceObject("SR_Priority").ToString();
            label.CssClass = "labelSmall";
            label.Attributes.Add("style", "display:block;float:left;vertical-align:middle;padding:3px 5px 0px 10px");
            label.Visible = docHasCreatorForGroupCheck;
            div.Controls.Add(label);

            DropDownList wddPriority = new DropDownList();
            wddPriority.ID = listPriorityPrefix + docInfoIndex.ToString();
            wddPriority.CssClass = "dropDown";
            wddPriority.Attributes.Add("style", "display:block;float:left");
            wddPriority.Visible = docHasCreatorForGroupCheck;
            // Ten priorities: 1 shows the highest label, 10 the lowest, the others just the
            // number; every value is the number as a string.
            for (int i = 1; i <= 10; i++)
            {
                switch (i)
                {
                    case 1:
                        wddPriority.Items.Add(new ListItem(String.Format(GetLocalResourceObject("SR_CountHighest").ToString(), i.ToString()), i.ToString()));
                        break;
                    case 10:
                        wddPriority.Items.Add(new ListItem(String.Format(GetLocalResourceObject("SR_CountLowest").ToString(), i.ToString()), i.ToString()));
                        break;
                    default:
                        wddPriority.Items.Add(new ListItem(i.ToString(), i.ToString()));
                        break;
                }
            }
            // Pre-selects the default computed above; it always lies in 1 to 10 when the process
            // priorities do.
            wddPriority.SelectedValue = iPriority.ToString();
            div.Controls.Add(wddPriority);

            divAssignmentContent.Controls.Add(div);

            div = new HtmlGenericControl("div");
            div.Attributes.Add("style", "clear:both;display:block;white-space:nowrap");
            div.Visible = docHasCreatorForGroupCheck;
            label = new Label();
            label.Text = "Send to user";
            label.CssClass = "labelSmall";
            // The send-to-user label and list exist on every row so the handler's lookup is
            // uniform; without a Single-routing group both are hidden with display:none and the
            // empty list yields no user.
            if (isRouteForGroupUser)
                label.Attributes.Add("style", "display:block;float:left;vertical-align:middle;padding:3px 5px 0px 25px");
            else
                label.Attributes.Add("style", "display:none");
            div.Controls.Add(label);

            DropDownList wddUsers = new DropDownList();
            wddUsers.ID = listUsersPrefix + docInfoIndex.ToString();
            wddUsers.CssClass = "dropDown";
            if (!isRouteForGroupUser)
                wddUsers.Attributes.Add("style", "display:none");
            else
            {
                wddUsers.Attributes.Add("style", "display:block;float:left");

                // groupId is set together with isRouteForGroupUser, so .Value is present in this
                // branch.
                GroupMembershipCollection gmc = GroupMembershipCollection.LoadByGroupOrderedByName(groupId.Value);
                foreach (GroupMembership gm in gmc)
                {
                    string fullname = (gm.UpToUserByUserId.FirstName + " " + gm.UpToUserByUserId.LastName).Trim();
					string displayName = !String.IsNullOrEmpty(fullname) ? fullname + " (" + gm.UpToUserByUserId.DomainUserName + ")" : gm.UpToUserByUserId.DomainUserName;
                    wddUsers.Items.Add(new ListItem(displayName, gm.UpToUserByUserId.Id.Value.ToString("N")));
                }

                div.Controls.Add(wddUsers);
            }

            div.Controls.Add(wddUsers);

            divAssignmentContent.Controls.Add(div);

            div = new HtmlGenericControl("div");
            div.Attributes.Add("style", "clear:both;padding:0px;white-space:nowrap");
            div.Visible = docHasCreatorForGroupCheck;
            label = new Label();
            label.Text = textNoteAndMaxChars;
            label.CssClass = "labelSmall";
            label.Attributes.Add("style", "display:block;float:left;vertical-align:middle;padding:3px 5px 0px 25px");
            div.Controls.Add(label);

            TextBox textAssignNote = new TextBox();
            // Note box checked by btnAssign_Click against regexNote and the chosen process's note
            // requirement.
            textAssignNote.ID = notePrefix + docInfoIndex.ToString();
            textAssignNote.TextMode = TextBoxMode.MultiLine;
            textAssignNote.MaxLength = 250;
            textAssignNote.Wrap = true;
            textAssignNote.Width = Unit.Pixel(380);
            textAssignNote.Height = Unit.Pixel(37);
            textAssignNote.CssClass = "textBox";
            textAssignNote.Attributes.Add("style", "margin-bottom:0px");
            div.Controls.Add(textAssignNote);

            divAssignmentContent.Controls.Add(div);

            div = new HtmlGenericControl("div");
            div.Attributes.Add("style", "padding:0px");

            Label labelError = new Label();
            labelError.CssClass = "labelError";
            labelError.ID = labelErrorPrefix + docInfoIndex.ToString();
            labelError.Attributes.Add("style", "clear:both;padding:5px 0px 0px 35px;white-space:normal");
            // Shown at once when the creator is missing; a handler later resets its visibility
            // from errorList.
            labelError.Visible = !docHasCreatorForGroupCheck;
            if (!docHasCreatorForGroupCheck)
                labelError.Text = "The document creator cannot be found.";
            div.Controls.Add(labelError);

            divAssignmentContent.Controls.Add(div);

            divAssignmentContent.Controls.Add(new LiteralControl("<br />"));
        }

        /// <summary>
        /// Function is for creating and configuring the controls to change the priority
        /// of a document within an approval process
        /// </summary>
        /// <param name="docInfoIndex"></param>
        /// <param name="docName"></param>
        /// <param name="processName"></param>
        /// <param name="priority"></param>
        private void AddPriorityAssignmentItem(int docInfoIndex, 
                                               string docName, 
                                               string processName, 
                                               string priority)
        {
			// Priority section header and container are created on the first item only.
			if (divPriorityAssignment == null)
			{
				divPriorityAssignment = new HtmlGenericControl("div");
				divPriorityAssignment.ID = "divPriorityAssignment";

				HtmlGenericControl divActionHeader = new HtmlGenericControl("div");
				divActionHeader.Attributes.Add("class", "actionHeader");
				divActionHeader.Controls.Add(makeHeader("priorityassignment", "priorityassignment", GetLocalResourceObject("SR_ChangePriority").ToString()));
				divPriorityAssignment.Controls.Add(divActionHeader);

				divPriorityAssignmentContent = new HtmlGenericControl("div");
				divPriorityAssignmentContent.Attributes.Add("class", "contentContainer");
			}

            HtmlGenericControl topDiv = new HtmlGenericControl("div");
            topDiv.Attributes.Add("style", "margin:0px;clear:both;white-space:nowrap");
            CheckBox chkboxAssign = new CheckBox();
            chkboxAssign.ID = chkboxPriorityAssignPrefix + docInfoIndex.ToString();
            // Checked by default only on first display.
            if (!IsPostBack)
                chkboxAssign.Checked = true;
            topDiv.Controls.Add(chkboxAssign);
            Label label = new Label();
            label.Text = docName;
            label.CssClass = "labelMedium";
            label.Attributes.Add("style", "margin-bottom:0px");
            topDiv.Controls.Add(label);

            makeProcessName(topDiv, processName);

            divPriorityAssignmentContent.Controls.Add(topDiv);

            HtmlGenericControl priorityDiv = new HtmlGenericControl("div");
            priorityDiv.Attributes.Add("style", "white-space:nowrap;padding-bottom:5px");
            label = new Label();
            label.Text = GetLocalResourceObject("SR_Priority").ToString();
            label.CssClass = "labelSmall";
            label.Attributes.Add("style", "display:block;float:left;vertical-align:middle;padding:3px 5px 5px 25px");
            priorityDiv.Controls.Add(label);

            DropDownList wddPriority = new DropDownList();
            wddPriority.ID = listPriorityPrefix + docInfoIndex.ToString();
            wddPriority.CssClass = "dropDown";
            wddPriority.Attributes.Add("style", "display:block;float:left");
            for (int i = 1; i <= 10; i++)
            {
                switch (i)
                {
                    case 1:
                        wddPriority.Items.Add(new ListItem(String.Format(GetLocalResourceObject("SR_CountHighest").ToString(), i.ToString()), i.ToString()));
                        break;
                    case 10:
                        wddPriority.Items.Add(new ListItem(String.Format(GetLocalResourceObject("SR_CountLowest").ToString(), i.ToString()), i.ToString()));
                        break;
                    default:
                        wddPriority.Items.Add(new ListItem(i.ToString(), i.ToString()));
                        break;
                }
            }
            // Pre-selects the step's current priority, which must be one of the values 1 to 10
            // listed above to match an item.
            wddPriority.SelectedValue = priority;
            priorityDiv.Controls.Add(wddPriority);

            divPriorityAssignmentContent.Controls.Add(priorityDiv);

            divPriorityAssignmentContent.Controls.Add(new LiteralControl("<br />"));
        }

        /// <summary>
        /// Function is for creating and configuring the controls to remove a particular document
        /// from the process related to it
        /// </summary>
        /// <param name="docInfoIndex"></param>
        /// <param name="docName"></param>
        /// <param name="processName"></param>
        private void AddRemoveItem(int docInfoIndex, string docName, string processName)
        {
			// Remove section header and container are created on the first item only.
			if (divRemove == null)
			{
				divRemove = new HtmlGenericControl("div");
				divRemove.ID = "divRemove";

				HtmlGenericControl divActionHeader = new HtmlGenericControl("div");
				divActionHeader.Attributes.Add("class", "actionHeader");
				divActionHeader.Controls.Add(makeHeader("remove", "remove", GetLocalResourceObject("SR_RemoveFromAP").ToString()));
				divRemove.Controls.Add(divActionHeader);

				divRemoveContent = new HtmlGenericControl("div");
				divRemoveContent.Attributes.Add("class", "contentContainer");
			}

            HtmlGenericControl topDiv = new HtmlGenericControl("div");
            topDiv.Attributes.Add("style", "margin:0px;clear:both;white-space:nowrap");
            CheckBox chkboxRemove = new CheckBox();
            // ID uses the remove prefix field, which btnRemove_Click searches for.
            chkboxRemove.ID = chkboxRemovePrefix + docInfoIndex.ToString();
            // Checked by default only on first display.
            if (!IsPostBack)
                chkboxRemove.Checked = true;
            topDiv.Controls.Add(chkboxRemove);
            Label label = new Label();
            label.Text = docName;
            label.CssClass = "labelMedium";
            label.Attributes.Add("style", "margin-bottom:0px");
            topDiv.Controls.Add(label);

            makeProcessName(topDiv, processName);

            divRemoveContent.Controls.Add(topDiv);
        }

        /// <summary>
        /// Function is for creating and configuring the controls to indicate that the
        /// user does not have permission to open a particular process for a document
        /// </summary>
        /// <param name="docId"></param>
        /// <param name="docName"></param>
        /// <param name="processName"></param>
        /// <param name="actionMessage"></param>
        /// <param name="helpFile"></param>
        private void AddNoPermissionItem(Guid docId, string docName, string processName, string actionMessage, string helpFile)
        {
            // Guarded by the shared DocIdsAdded list, so a document already shown elsewhere in the
            // four guarded sections is not repeated.
            if (DocIdsAdded.Contains(docId))
                return;
            DocIdsAdded.Add(docId);

			if (divNoPermission == null)
			{
				divNoPermission = new HtmlGenericControl("div");
				divNoPermission.ID = "divNoPermission";

				HtmlGenericControl divActionHeader = new HtmlGenericControl("div");
				divActionHeader.Attributes.Add("class", "actionHeader");
				// The header title and help topic come from the first no-permission item; later
				// items only add their names.
				divActionHeader.Controls.Add(makeHeader("nopermission", helpFile, actionMessage));
				divNoPermission.Controls.Add(divActionHeader);

				divNoPermissionContent = new HtmlGenericControl("div");
				divNoPermissionContent.Attributes.Add("class", "contentContainer");
			}

            Label label = new Label();
            label.Text = docName;
            label.CssClass = "labelMedium";
            divNoPermissionContent.Controls.Add(label);

            makeProcessName(divNoPermissionContent, processName);
        }

        private void AddNoProcessesItem(Guid docId, string docName, string processName)
        {
            // Shares the DocIdsAdded guard with the assignment and other message sections.
            if (DocIdsAdded.Contains(docId))
                return;
            DocIdsAdded.Add(docId);

			if (divNoProcesses == null)
			{
				divNoProcesses = new HtmlGenericControl("div");
				divNoProcesses.ID = "divNoProcesses";

				HtmlGenericControl divActionHeader = new HtmlGenericControl("div");
				divActionHeader.Attributes.Add("class", "actionHeader");
				divActionHeader.Controls.Add(makeHeader("noprocesses", "assignment", GetLocalResourceObject("SR_NoAPAvailable").ToString()));
				divNoProcesses.Controls.Add(divActionHeader);

				divNoProcessesContent = new HtmlGenericControl("div");
				divNoProcessesContent.Attributes.Add("class", "contentContainer");
			}

            Label label = new Label();
            label.Text = docName;
            label.CssClass = "labelMedium";
            divNoProcessesContent.Controls.Add(label);
        }

        private void AddNoCreatorItem(Guid docId, string docName, string processName)
        {
            // Shares the DocIdsAdded guard, so a document goes to no-creator at most once.
            if (DocIdsAdded.Contains(docId))
                return;
            DocIdsAdded.Add(docId);

			if (divNoCreator == null)
			{
				divNoCreator = new HtmlGenericControl("div");
				divNoCreator.ID = "divNoCreator";

				HtmlGenericControl divActionHeader = new HtmlGenericControl("div");
				divActionHeader.Attributes.Add("class", "actionHeader");
				divActionHeader.Controls.Add(makeHeader("nocreator", "assignment", GetLocalResourceObject("SR_DocumentCreatorNotFound").ToString()));
				divNoCreator.Controls.Add(divActionHeader);

				divNoCreatorContent = new HtmlGenericControl("div");
				divNoCreatorContent.Attributes.Add("class", "contentContainer");
			}

            Label label = new Label();
            label.Text = docName;
            label.CssClass = "labelMedium";
            divNoCreatorContent.Controls.Add(label);
        }

        private void AddCheckedOutItem(string docName)
        {
			// No duplicate guard here; each call adds one line, wrapped in its own div.
			if (divCheckedOut == null)
			{
				divCheckedOut = new HtmlGenericControl("div");
				divCheckedOut.ID = "divCheckedOut";

				HtmlGenericControl divActionHeader = new HtmlGenericControl("div");
				divActionHeader.Attributes.Add("class", "actionHeader");
				divActionHeader.Controls.Add(makeHeader("checkedout", "assignment", GetLocalResourceObject("SR_DocsCheckedOut").ToString()));
				divCheckedOut.Controls.Add(divActionHeader);

				divCheckedOutContent = new HtmlGenericControl("div");
				divCheckedOutContent.Attributes.Add("class", "contentContainer");
			}

            Label label = new Label();
            label.Text = docName;
            label.CssClass = "labelMedium";
            HtmlGenericControl div = new HtmlGenericControl("div");
            div.Controls.Add(label);
            divCheckedOutContent.Controls.Add(div);
        }

		private void AddAlreadyApprovedItem(string docName)
		{
			// No duplicate guard; each vanished step adds its file name once per call.
			if (divAlreadyApproved == null)
			{
				divAlreadyApproved = new HtmlGenericControl("div");
				divAlreadyApproved.ID = "divAlreadyApproved";
                
				HtmlGenericControl divActionHeader = new HtmlGenericControl("div");
				divActionHeader.Attributes.Add("class", "actionHeader");
				divActionHeader.Controls.Add(makeHeader("alreadyapproved", "assignment", GetLocalResourceObject("SR_FollowingApproved").ToString()));
				divAlreadyApproved.Controls.Add(divActionHeader);

				divAlreadyApprovedContent = new HtmlGenericControl("div");
				divAlreadyApprovedContent.Attributes.Add("class", "contentContainer");
			}

			Label label = new Label();
			label.Text = docName;
			label.CssClass = "labelMedium";
			divAlreadyApprovedContent.Controls.Add(label);
		}

        /// <summary>
        /// Function to show name of process assigned to a document
        /// </summary>
        /// <param name="source"></param>
        /// <param name="processName"></param>
        void makeProcessName(Control source, string processName)
        {
            // Nothing is added for a null or empty process name, so the assignment and message
            // items built without a process show only the document name.
            if (String.IsNullOrEmpty(processName))
                return;

            source.Controls.Add(new LiteralControl("<br />"));

            HtmlGenericControl span = new HtmlGenericControl("span");
            span.Attributes.Add("style", "margin-bottom:3px;display:inline-block");

            Label label = new Label();
            // The localized format string receives the process name as its first argument.
            label.Text = String.Format(GetLocalResourceObject("SR_ProcessName").ToString(), processName);
            label.CssClass = "labelSmall";
            label.Attributes.Add("style", "padding-left:25px;margin-bottom:0px");
            span.Controls.Add(label);

            source.Controls.Add(span);
        }

        /// <summary>
        /// Function to show message in content containers if needed
        /// </summary>
        /// <param name="showDirChanged"></param>
        void AddMessageHeader(bool showDirChanged)
        {
            // Does nothing when no approve or reject section was built, or when the flag is false.
            if (divMessageHeader != null)
            {
                if (showDirChanged)
                {
                    Label label = new Label();
                    label.ID = "labelDirectionChange";
                    label.CssClass = "labelError";
                    label.Text = "*" + GetLocalResourceObject("SR_DirectionWillChange").ToString();
                    label.Attributes.Add("style", "margin-bottom:5px;display:block");
                    divMessageHeader.Controls.Add(label);
                }
            }
        }

        /// <summary>
        /// Builds a full-width three-cell table: a 30% empty cell, a centred bold title in 40%, and
        /// a help button floated right in the last 30%.
        /// </summary>
        private Control makeHeader(string sId, string helpFile, string sTitle)
        {
            Table tblTitle = new Table();
            tblTitle.BorderWidth = 0;
            tblTitle.CellPadding = 0;
            tblTitle.CellSpacing = 0;
            tblTitle.Width = Unit.Percentage(100);

            TableRow tr = new TableRow();

            //create side that will hold margins'
            TableCell td = new TableCell();
            td.Width = Unit.Percentage(30);
            tr.Controls.Add(td);

            td = new TableCell();
            td.Width = Unit.Percentage(40);
            td.Style.Add("text-align", "center");
            td.Style.Add("font-weight", "bold");
            td.Style.Add("white-space", "nowrap");

            Label l = new Label();
            l.Text = sTitle;

            td.Controls.Add(l);
            tr.Controls.Add(td);

            td = new TableCell();
            td.Width = Unit.Percentage(30);
            td.Style.Add("text-align", "right");

            HtmlGenericControl span = new HtmlGenericControl("span");
            span.Style.Add("float", "right");
            WebImageButton btnHelp = new WebImageButton();
            span.Controls.Add(btnHelp);
            btnHelp.ToolTip = GetLocalResourceObject("SR_Help").ToString();
            // The button ID comes from sId, so each header call needs a distinct sId to keep
            // control IDs unique on the page.
            btnHelp.ID = sId;
            // Help runs as a client-side call with the given topic name and never posts back.
            btnHelp.ClientSideEvents.Click = "loadHelp('" + helpFile + "');";
            btnHelp.UseBrowserDefaults = false;
            btnHelp.Style.Add("display", "inline");
            btnHelp.RoundedCorners.RenderingType = ButtonRoundedCornersType.Standard;
            btnHelp.RoundedCorners.ImageUrl = GetLocalResourceObject("SR_IMG_BtnHelpDefault").ToString();
            btnHelp.RoundedCorners.DisabledImageUrl = GetLocalResourceObject("SR_IMG_BtnHelpDisabled").ToString();
            btnHelp.RoundedCorners.FocusImageUrl = GetLocalResourceObject("SR_IMG_BtnHelpFocus").ToString();
            btnHelp.RoundedCorners.HoverImageUrl = GetLocalResourceObject("SR_IMG_BtnHelpHover").ToString();
            btnHelp.RoundedCorners.PressedImageUrl = GetLocalResourceObject("SR_IMG_BtnHelpPressed").ToString();
            btnHelp.Appearance.Style.Height = 27;
            btnHelp.Appearance.Style.Width = 74;

            td.Controls.Add(span);

            tr.Controls.Add(td);

            tblTitle.Controls.Add(tr);

            return tblTitle;
        }

        private string textNoteAndMaxChars
        { 
            // Localized note label followed by a small maximum-characters hint on a new line.
            get { return GetLocalResourceObject("SR_Note").ToString() + "<br /><span style=\"font-size:9px\">(" + GetLocalResourceObject("SR_MaxChars").ToString() + ")</span>"; }
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Checks the PIN, collects the checked items and their steps, validates notes, collects
        /// chosen users, shows per-item errors, and only when there are none approves every
        /// collected step, then reloads the grid and closes the window.
        /// </summary>
        private void btnApprove_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            errorList = new Dictionary<int, string>();

            // getting all the check boxes for the document version id's that the users
            // wants approved
            List<Control> controlsToAdd = new List<Control>();
            // Recursive search, since the checkboxes sit inside spans within the content div.
            GetControlsThatStartWith(chkboxApprovePrefix, divApproveContent, true, ref controlsToAdd);

            if (apprSettings.RequirePINForApproval)
            {
                // Compares the stored PIN with the helper's hash of the posted text; on a mismatch
                // the PIN error shows and the method returns before any step changes.
                if (currentUser.Pin != SHA1.GetHash(Request["textPIN"]))
                {
                    labelPinError.Visible = true;
                    return;
                }
                else
                { 
                    List<string> docs = new List<string>();
                    foreach (Control c in controlsToAdd)
                    {
                        int itemIndex;
                        // TrimStart with the prefix's characters strips any leading run of those
                        // characters; no prefix contains a digit, so chkboxApprove_12 yields 12.
                        if ((c as CheckBox).Checked && int.TryParse(c.ID.TrimStart( chkboxApprovePrefix.ToCharArray() ), out itemIndex))
                            docs.Add(((object)docInfoList[itemIndex] as ApprovalProcessDocInfo).DocId.ToString());
                    }
                    // Logs the user and the document ids of the checked items under the Security
                    // category.
                    LogHelper.Log("PIN Approval made by " + currentUser.UserName + " for documents " + string.Join(", ", docs.ToArray()), System.Diagnostics.TraceEventType.Information, "Security");
                }
            }


            // Holds checked items whose step still loads; an item whose step vanished since the
            // page was built is dropped without a message.
            Dictionary<int, ApprovalProcessStep> aps = new Dictionary<int, ApprovalProcessStep>();
            foreach (Control c in controlsToAdd)
            {
                int itemIndex;
                if ((c as CheckBox).Checked && int.TryParse(c.ID.TrimStart(chkboxApprovePrefix.ToCharArray()), out itemIndex))
                {
                    ApprovalProcessStep aStep = new ApprovalProcessStep();
                    // Loads the step through the entry at that index, which must be an
                    // ApprovalProcessDocInfo.
                    if (aStep.LoadByPrimaryKey(((object)docInfoList[itemIndex] as ApprovalProcessDocInfo).ApprovalProcessStepId))
                        aps.Add(itemIndex, aStep);
                }
            }

            // getting the note fields
            controlsToAdd = new List<Control>();
            GetControlsThatStartWith(notePrefix, divApproveContent, true, ref controlsToAdd);

            Dictionary<int, string> approvalNotes = new Dictionary<int, string>();
            foreach (Control c in controlsToAdd)
            {
                int itemIndex;
                if (int.TryParse(c.ID.TrimStart( notePrefix.ToCharArray() ), out itemIndex))
                {
                    Regex r = new Regex(regexNote);

                    string note = (c as TextBox).Text.Trim();
                    // Notes of unchecked items are neither validated nor used.
                    if (aps.ContainsKey(itemIndex))
                    {
                        // Characters and length are checked first, then the process's note
                        // requirement; an empty note passes the regex but fails when RequireNote
                        // is true.
                        if (!r.Match(note).Success)
                        {
                            errorList.Add(itemIndex, GetLocalResourceObject("SR_NotesConstraints").ToString());
                        }
                        else if (aps[itemIndex].UpToApprovalProcessByApprovalProcessId.RequireNote.Value && string.IsNullOrEmpty(note))
                        {
                            errorList.Add(itemIndex, GetLocalResourceObject("SR_NoteRequired").ToString());
                        }
                        else
                        {
                            approvalNotes.Add(itemIndex, note);
                        }
                    }
                }
            }
            
            // getting the send to user ids
            controlsToAdd = new List<Control>();
            GetControlsThatStartWith(listUsersPrefix, divApproveContent, true, ref controlsToAdd);

            Dictionary<int, Guid> userIds = new Dictionary<int,Guid>();
            foreach (Control c in controlsToAdd)
            {
                int itemIndex;
                if (int.TryParse(c.ID.TrimStart( listUsersPrefix.ToCharArray() ), out itemIndex))
                {
                    // Hidden or empty user lists add nothing, leaving sendUser null for that item.
                    if (!String.IsNullOrEmpty((c as DropDownList).SelectedValue))
                    {
                        userIds.Add(itemIndex, new Guid((c as DropDownList).SelectedValue));
                    }
                }
            }
            
            controlsToAdd = new List<Control>();
            // Every error label is reset on each click: indexes with a message show it, the rest
            // are hidden.
            GetControlsThatStartWith(labelErrorPrefix, divApproveContent, true, ref controlsToAdd);
            foreach (Control c in controlsToAdd)
            { 
                int itemIndex;
                if (int.TryParse(c.ID.TrimStart( labelErrorPrefix.ToCharArray() ), out itemIndex))
                {
                    Label l = (c as Label);
                    if (errorList.ContainsKey(itemIndex))
                    {
                        l.Text = errorList[itemIndex];
                        l.Visible = true;
                    }
                    else
                        l.Visible = false;
                }
            }

            // A single error on any checked item blocks all approvals of this click, and the
            // window stays open with the messages.
            if (errorList.Count == 0)
            {
                foreach (var kvp in aps)
                {
                    int itemIndex = kvp.Key;
                    ApprovalProcessStep aStep = kvp.Value;

                    try
                    {
                        string note = "";
                        if (approvalNotes.ContainsKey(itemIndex))
                            note = approvalNotes[itemIndex];

                        Guid? sendUser = null;
                        if (userIds.ContainsKey(itemIndex))
                            sendUser = userIds[itemIndex];

                        // Approves with the item's note, which is empty when missing, and its
                        // chosen user, which is null when missing; an exception in one item is
                        // swallowed so the rest still run.
                        aStep.Approve(note, sendUser, currentUser, isAdminQueue, _edition, false, apprSettings);

                        // After approval, check-out records are cleared when check-outs are hidden
                        // from others.
                        CheckForAndUndoCheckOutIfHiddenFromOthers(aStep.UpToDocumentByDocumentId);
                    }
                    catch { }
                }

                // Refresh and close happen even if some approvals threw.
                RefreshGridResults();
                CloseWindow();
            }
        }

        /// <summary>
        /// Follows btnApprove_Click on the reject section, except that the PIN is checked before
        /// any checkbox is read and the log line names no documents.
        /// </summary>
        private void btnReject_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            errorList = new Dictionary<int, string>();


            //
            // If PIN Required, require PIN
            //
            if (apprSettings.RequirePINForApproval)
            {
                // A wrong PIN shows the error and returns before any step is loaded or changed.
                if (currentUser.Pin != SHA1.GetHash(Request["textPIN"]))
                {                    
                    labelPinError.Visible = true;
                    return;
                }
                else
                {
                    LogHelper.Log("PIN Rejection made by " + currentUser.UserName, System.Diagnostics.TraceEventType.Information, "Security");
                }
            }

            Dictionary<int, ApprovalProcessStep> aps = new Dictionary<int, ApprovalProcessStep>();
            // getting all the check boxes for the document version id's that the users wants rejected
            List<Control> controlsToAdd = new List<Control>();
            GetControlsThatStartWith(chkboxRejectPrefix, divRejectContent, true, ref controlsToAdd);
            foreach (Control c in controlsToAdd)
            {
                int itemIndex;
                // Index parsed from the ID by stripping the prefix characters, as in
                // btnApprove_Click.
                if ((c as CheckBox).Checked && int.TryParse(c.ID.TrimStart(chkboxRejectPrefix.ToCharArray()), out itemIndex))
                {
                    ApprovalProcessStep aStep = new ApprovalProcessStep();
                    if (aStep.LoadByPrimaryKey(((object)docInfoList[itemIndex] as ApprovalProcessDocInfo).ApprovalProcessStepId))
                        aps.Add(itemIndex, aStep);
                }
            }

            // getting the note fields
            controlsToAdd = new List<Control>();
            GetControlsThatStartWith(notePrefix, divRejectContent, true, ref controlsToAdd);

            Dictionary<int, string> rejectNotes = new Dictionary<int, string>();
            foreach (Control c in controlsToAdd)
            {
                int itemIndex;
                if (int.TryParse(c.ID.TrimStart( notePrefix.ToCharArray() ), out itemIndex))
                {
                    Regex r = new Regex(regexNote);

                    string note = (c as TextBox).Text.Trim();
                    // Notes of unchecked items are neither validated nor used.
                    if (aps.ContainsKey(itemIndex))
                    {
                        if (!r.Match(note).Success)
                        {
                            errorList.Add(itemIndex, GetLocalResourceObject("SR_NotesConstraints").ToString());
                        }
                        else if (aps[itemIndex].UpToApprovalProcessByApprovalProcessId.RequireNote.Value && string.IsNullOrEmpty(note))
                        {
                            errorList.Add(itemIndex, GetLocalResourceObject("SR_NoteRequired").ToString());
                        }
                        else
                        {
                            rejectNotes.Add(itemIndex, note);
                        }
                    }
                }
            }

            // getting the send to user ids
            controlsToAdd = new List<Control>();
            GetControlsThatStartWith(listUsersPrefix, divRejectContent, true, ref controlsToAdd);

            Dictionary<int, Guid> userIds = new Dictionary<int, Guid>();
            foreach (Control c in controlsToAdd)
            {
                int itemIndex;
                if (int.TryParse(c.ID.TrimStart( listUsersPrefix.ToCharArray() ), out itemIndex))
                {
                    if (!String.IsNullOrEmpty((c as DropDownList).SelectedValue))
                    {
                        userIds.Add(itemIndex, new Guid((c as DropDownList).SelectedValue));
                    }
                }
            }

            controlsToAdd = new List<Control>();
            GetControlsThatStartWith(labelErrorPrefix, divRejectContent, true, ref controlsToAdd);
            foreach (Control c in controlsToAdd)
            { 
                int itemIndex;
                if (int.TryParse(c.ID.TrimStart( labelErrorPrefix.ToCharArray() ), out itemIndex))
                {
                    Label l = (c as Label);
                    if (errorList.ContainsKey(itemIndex))
                    {
                        l.Text = errorList[itemIndex];
                        l.Visible = true;
                    }
                    else
                        l.Visible = false;
                }
            }

            // Any error blocks every rejection of this click.
            if (errorList.Count == 0)
            {
                foreach (var kvp in aps)
                {
                    int itemIndex = kvp.Key;
                    ApprovalProcessStep aStep = kvp.Value;

                    try
                    {
                        string note = "";
                        if (rejectNotes.ContainsKey(itemIndex))
                            note = rejectNotes[itemIndex];

                        Guid? sendUser = null;
                        if (userIds.ContainsKey(itemIndex))
                            sendUser = userIds[itemIndex];

                        // Rejects with the item's note and chosen user; the trailing null argument
                        // is passed as given.
                        aStep.Reject(note, sendUser, currentUser, isAdminQueue, _edition, false, apprSettings, null);

                        // Clears hidden check-outs once the rejection has gone through.
                        CheckForAndUndoCheckOutIfHiddenFromOthers(aStep.UpToDocumentByDocumentId);
                    }
                    catch { }
                }

                RefreshGridResults();
                CloseWindow();
            }
        }

        /// <summary>
        /// Validates and assigns each checked assignment row to its chosen process, with its
        /// priority, optional packet and optional user, then reloads the grid and closes the
        /// window.
        /// </summary>
        private void btnAssign_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            errorList = new Dictionary<int, string>();

            // getting all the drop downs with the approval processes
            List<Control> controlsToAdd = new List<Control>();
            GetControlsThatStartWith(listProcessesPrefix, divAssignmentContent, true, ref controlsToAdd);
            Dictionary<int, ApprovalProcess> apIds = new Dictionary<int, ApprovalProcess>();
            foreach (Control c in controlsToAdd)
            {
                int itemIndex;
                if (int.TryParse(c.ID.TrimStart( listProcessesPrefix.ToCharArray() ), out itemIndex))
                {
                    // A process that fails to load leaves no entry for that index.
                    Guid apId = new Guid((c as DropDownList).SelectedValue);
                    ApprovalProcess ap = new ApprovalProcess();
                    if (ap.LoadByPrimaryKey(apId))
                        apIds.Add(itemIndex, ap);
                }
            }

            // getting the note fields
            controlsToAdd = new List<Control>();
            GetControlsThatStartWith(notePrefix, divAssignmentContent, true, ref controlsToAdd);

            Dictionary<int, string> assignNotes = new Dictionary<int, string>();
            foreach (Control c in controlsToAdd)
            {
                int itemIndex;
                if (int.TryParse(c.ID.TrimStart( notePrefix.ToCharArray() ), out itemIndex))
                {
                    Regex r = new Regex(regexNote);

                    string note = (c as TextBox).Text.Trim();

                    // Notes are validated on every row, checked or not, and the required-note rule
                    // reads the process chosen on that row.
                    if (!r.Match(note).Success)
                    {
                        errorList.Add(itemIndex, GetLocalResourceObject("SR_NotesConstraints").ToString());
                    }
                    else if (apIds[itemIndex].RequireNote.Value && string.IsNullOrEmpty(note))
                    {
                        errorList.Add(itemIndex, GetLocalResourceObject("SR_NoteRequired").ToString());
                    }
                    else
                    {
                        assignNotes.Add(itemIndex, note);
                    }
                }
            }

            // getting all the drop downs with the assignment types
            controlsToAdd = new List<Control>();
            GetControlsThatStartWith(listAssignmentTypePrefix, divAssignmentContent, true, ref controlsToAdd);
            Dictionary<int, string> assignmentTypes = new Dictionary<int, string>();
            foreach (Control c in controlsToAdd)
            {
                int itemIndex;
                if (int.TryParse(c.ID.TrimStart( listAssignmentTypePrefix.ToCharArray() ), out itemIndex))
                {
                    if (!String.IsNullOrEmpty((c as DropDownList).SelectedValue))
                    {
                        assignmentTypes.Add(itemIndex, (c as DropDownList).SelectedValue);
                    }
                }
            }

            // getting all the drop downs with the packet templates
            controlsToAdd = new List<Control>();
            // Template ids are only gathered here; they take effect below only when the row's type
            // is Packet.
            GetControlsThatStartWith(listPacketTemplatePrefix, divAssignmentContent, true, ref controlsToAdd);
            Dictionary<int, Guid> packetIds = new Dictionary<int, Guid>();
            foreach (Control c in controlsToAdd)
            {
                int itemIndex;
                if (int.TryParse(c.ID.TrimStart( listPacketTemplatePrefix.ToCharArray() ), out itemIndex))
                {
                    if (!String.IsNullOrEmpty((c as DropDownList).SelectedValue))
                    {
                        packetIds.Add(itemIndex, new Guid((c as DropDownList).SelectedValue));
                    }
                }
            }

            controlsToAdd = new List<Control>();
            GetControlsThatStartWith(listUsersPrefix, divAssignmentContent, true, ref controlsToAdd);

            Dictionary<int, Guid> userIds = new Dictionary<int,Guid>();
            foreach (Control c in controlsToAdd)
            {
                int itemIndex;
                if (int.TryParse(c.ID.TrimStart( listUsersPrefix.ToCharArray() ), out itemIndex))
                {
                    if (!String.IsNullOrEmpty((c as DropDownList).SelectedValue))
                    {
                        userIds.Add(itemIndex, new Guid((c as DropDownList).SelectedValue));
                    }
                }
            }

            controlsToAdd = new List<Control>();
            // Every error label is reset on each click, including rows hidden for a missing
            // creator.
            GetControlsThatStartWith(labelErrorPrefix, divAssignmentContent, true, ref controlsToAdd);
            foreach (Control c in controlsToAdd)
            { 
                int itemIndex;
                if (int.TryParse(c.ID.TrimStart( labelErrorPrefix.ToCharArray() ), out itemIndex))
                {
                    Label l = (c as Label);
                    if (errorList.ContainsKey(itemIndex))
                    {
                        l.Text = errorList[itemIndex];
                        l.Visible = true;
                    }
                    else
                        l.Visible = false;
                }
            }


            // if no errors, then it will add the document to the approval
            // process and add it to the queue
            if (errorList.Count == 0)
            {
                // getting all the drop downs with the priorities
                controlsToAdd = new List<Control>();
                // Priorities are collected only after validation passes.
                GetControlsThatStartWith(listPriorityPrefix, divAssignmentContent, true, ref controlsToAdd);

                Dictionary<int, int> priorityDictionary = new Dictionary<int, int>();
                foreach (Control c in controlsToAdd)
                {
                    int itemIndex;
                    if (int.TryParse(c.ID.TrimStart( listPriorityPrefix.ToCharArray() ), out itemIndex))
                    {
                        priorityDictionary.Add(itemIndex, int.Parse((c as DropDownList).SelectedValue));
                    }
                }

                // getting all the check boxes for the document version id's that the users
                // wants to add to an approval process
                controlsToAdd = new List<Control>();
                // Only checked rows are assigned; rows hidden for a missing creator render no
                // checkbox and are never assigned.
                GetControlsThatStartWith(chkboxAssignPrefix, divAssignmentContent, true, ref controlsToAdd);
                foreach (Control c in controlsToAdd)
                {
                    int itemIndex;
                    if ((c as CheckBox).Checked && int.TryParse(c.ID.TrimStart( chkboxAssignPrefix.ToCharArray() ), out itemIndex))
                    {
                        try
                        {
                            Document document = new Document();
                            // Packet mode assigns the packet's primary document found by MakePage
                            // during this request's Init; otherwise the entry's document is loaded
                            // by id.
                            if (isAssignPacket)
                               document = packetTemplatePrimaryDocument;
                            else
                                document.LoadByPrimaryKey(((object)docInfoList[itemIndex] as DocIdDocInfo).DocId);

                            string note = "";
                            if (assignNotes.ContainsKey(itemIndex))
                                note = assignNotes[itemIndex];

                            Packet packet = null;
                            // A packet is built only when Packet is selected, the template and key
                            // field load and the document's key value is non-empty; any other
                            // outcome assigns the document alone.
                            if (assignmentTypes.ContainsKey(itemIndex))
                            {
                                if (assignmentTypes[itemIndex] == ApprovalProcessStep.AssignmentType.Packet.ToString() && packetIds.ContainsKey(itemIndex))
                                {
                                    PacketTemplate pt = new PacketTemplate();
                                    if (pt.LoadByPrimaryKey(packetIds[itemIndex]))
                                    {
                                        DocTypeField dtf = new DocTypeField();
                                        if (dtf.LoadByGlobalField(document.DocTypeId.Value, pt.KeyDocTypeFieldId.Value))
                                        {
                                            string data = document.GetFieldData(dtf.Id.Value, null);
                                            if (!String.IsNullOrEmpty(data))
                                                packet = new Packet(packetIds[itemIndex], data);
                                        }
                                    }
                                }
                            }

                            Guid? sendUser = null;
                            if (userIds.ContainsKey(itemIndex))
                                sendUser = userIds[itemIndex];

                            // Each document is assigned on its own, and an exception is swallowed
                            // so the remaining rows continue.
                            ApprovalProcessStep.Assign(note,
                                                        sendUser,
                                                        currentUser,
                                                        document,
                                                        apIds[itemIndex],
                                                        priorityDictionary[itemIndex],
                                                        packet,
                                                        _edition,
                                                        false,
                                                        apprSettings);
                        }
                        catch { }
                    }
                }

                RefreshGridResults();
                CloseWindow();
            }

        }

        /// <summary>
        /// Takes no PIN and runs no validation: each checked item's step is reloaded and given its
        /// chosen priority, then the grid reloads and the window closes.
        /// </summary>
        private void btnAssignPriority_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            List<Control> controlsToAdd = new List<Control>();
            GetControlsThatStartWith(listPriorityPrefix, divPriorityAssignmentContent, true, ref controlsToAdd);
            Dictionary<int, int> priorityDictionary = new Dictionary<int, int>();
            foreach (Control c in controlsToAdd)
            {
                int itemIndex;
                if (int.TryParse(c.ID.TrimStart( listPriorityPrefix.ToCharArray() ), out itemIndex))
                {
                    // Priority strings 1 to 10 come from the list built by
                    // AddPriorityAssignmentItem.
                    priorityDictionary.Add(itemIndex, int.Parse((c as DropDownList).SelectedValue));
                }
            }

            // getting all the check boxes for the documents whose priority the user wants to change
            controlsToAdd = new List<Control>();
            GetControlsThatStartWith(chkboxPriorityAssignPrefix, divPriorityAssignmentContent, true, ref controlsToAdd);
            foreach (Control c in controlsToAdd)
            {
                int itemIndex;
                if ((c as CheckBox).Checked && int.TryParse(c.ID.TrimStart( chkboxPriorityAssignPrefix.ToCharArray() ), out itemIndex))
                {
                    try
                    {
                        ApprovalProcessStep step = new ApprovalProcessStep();
                        step.LoadByPrimaryKey(((object)docInfoList[itemIndex] as ApprovalProcessDocInfo).ApprovalProcessStepId);
                        // A failure on one item is swallowed so the remaining checked items are
                        // still changed.
                        ApprovalProcessStep.AssignPriority(
                            currentUser,
                            step,
                            priorityDictionary[itemIndex],
                            false);
                    }
                    catch { }
                }
            }

            RefreshGridResults();
            CloseWindow();
        }

        /// <summary>
        /// Checks the PIN when required, logs the removal, then ends every checked item's step
        /// early as an administrator removal.
        /// </summary>
        private void btnRemove_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // getting all the check boxes for the document version id's that the users wants to remove
            // from an approval process
            List<Control> controlsToAdd;

            if (apprSettings.RequirePINForApproval)
            {
                // A wrong PIN shows the error and returns before any step changes.
                if (currentUser.Pin != SHA1.GetHash(Request["textPIN"]))
                {
                    labelPinError.Visible = true;
                    return;
                }
                else
                {
                    LogHelper.Log("PIN Remove made by " + currentUser.UserName, System.Diagnostics.TraceEventType.Information, "Security");
                    // Also writes a log entry with the user id, domain name, client address and
                    // the Other action; a failed save is ignored so the removal still goes ahead.
                    LogEntry le = new LogEntry();
                    le.AddNew();
                    le.UserId = currentUser.Id.Value;
                    le.DomainUserName = currentUser.DomainUserName;
                    le.IPAddress = HttpContext.Current.Request.UserHostAddress.ToString();
                    le.Action = LogEntry.ActionType.Other.ToString();
                    try
                    {
                        le.Save();
                    }
                    catch (Exception)
                    {                        
                    }
                }
            } 

            controlsToAdd = new List<Control>();
            GetControlsThatStartWith(chkboxRemovePrefix, divRemoveContent, true, ref controlsToAdd);
            foreach (Control c in controlsToAdd)
            {
                int itemIndex;
                if ((c as CheckBox).Checked && int.TryParse(c.ID.TrimStart( chkboxRemovePrefix.ToCharArray() ), out itemIndex))
                {
                    try
                    {
                        ApprovalProcessStep step = new ApprovalProcessStep();
                        step.LoadByPrimaryKey(((object)docInfoList[itemIndex] as ApprovalProcessDocInfo).ApprovalProcessStepId);

                        // Ends the step early as an administrator removal with an empty note; the
                        // other arguments are passed as given.
                        step.DoPrematureFinalStep(
                            ApprovalProcessStep.RemovalType.Administrator,
                            currentUser,
                            true,
                            _edition,
                            "",
                            false,
                            apprSettings);

                        // Clears hidden check-outs for the document once the step has ended.
                        CheckForAndUndoCheckOutIfHiddenFromOthers(step.UpToDocumentByDocumentId);
                    }
                    catch { }
                }
            }

            RefreshGridResults();
            CloseWindow();
        }

        #endregion

        #region Utility

        /// <summary>
        /// Function to tell Document Viewer to update grid
        /// </summary>
        private void RefreshGridResults()
        {
            // Session flag telling the document results view that its data changed.
            Session.Add("parmDocumentResults_DataSetChanged", true);

            string key = "reloadResults";
            if (!ClientScript.IsClientScriptBlockRegistered(key))
            {
                // Reuses the window named ContentCentral (window.open with an empty URL returns an
                // existing window of that name), reloads its lower frame with the document viewer
                // and reloads the upper frame in place.
                string script = "var reloadResults = window.open('','ContentCentral',''); " +
                    "reloadResults.ccTop.ccLowerFrame.location.replace('../DocumentViewer.htm'); " +
                    "reloadResults.ccUpperFrame.location.replace(reloadResults.ccUpperFrame.location.href);";

                // Startup scripts with the same type and key are emitted once per response, so
                // repeated calls from the loop in MakePage still add one script.
                ClientScript.RegisterStartupScript(GetType(), key, script, true);
            }
        }

        /// <summary>
        /// Function to close this window
        /// </summary>
        private void CloseWindow()
        {
            // Each handler registers this after RefreshGridResults, so the reload script runs
            // before the window closes.
            string strScript = "window.close();";

            //register our new mini script to close the browser
            ClientScript.RegisterStartupScript(this.GetType(),
                                               "close",
                                               strScript,
                                               true);

        }

        private void CheckForAndUndoCheckOutIfHiddenFromOthers(Document doc)
        {
            XmlKeyedSection.ApprovalProcessSettings apSettings = new XmlKeyedSection.ApprovalProcessSettings();

            // Clears check-outs only when check-outs are allowed and hidden from others, and only
            // if the document has any.
            if (apSettings.AllowCheckOut && apSettings.HideWhenCheckedOut &&
                doc.DocumentCheckedOutCollectionByDocumentId.Count > 0)
            {
                // Marks every check-out record of the document for deletion, then saves the
                // collection to remove them.
                doc.DocumentCheckedOutCollectionByDocumentId.MarkAllAsDeleted();
                doc.DocumentCheckedOutCollectionByDocumentId.Save();
            }
        }

        /// <summary>
        /// Gets collection of all controls under a control that start with a certain string.
        /// </summary>
        private void GetControlsThatStartWith(string StartsWith, Control Parent, bool Recursive, ref List<Control> ControlsFound)
        {
            // Creates the list when the caller passes null; existing entries are kept and new
            // matches appended.
            if (ControlsFound == null)
                ControlsFound = new List<Control>();

            foreach (Control childControl in Parent.Controls)
            {
                // Descendants are searched before their parent is tested, so nested matches come
                // before the parent in the list.
                if (Recursive && childControl.HasControls())
                    GetControlsThatStartWith(StartsWith, childControl, Recursive, ref ControlsFound);

                // IDs are matched with StartsWith on the whole prefix; controls without an ID are
                // skipped.
                if (childControl != null)
                    if (childControl.ID != null)
                        if (childControl.ID.StartsWith(StartsWith))
                            ControlsFound.Add(childControl);
            }
        }
        #endregion
    }
}
