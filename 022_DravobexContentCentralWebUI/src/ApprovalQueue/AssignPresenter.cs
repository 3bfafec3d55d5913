/*  Dravobex.ContentCentral.WebUI.ApprovalQueue.AssignPresenter
 * 
 *  This presenter handles the assign functionality.
 */

using System;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;

namespace Dravobex.ContentCentral.WebUI.ApprovalQueue
{
    using Dravobex.ContentCentral.WebUI.Properties;
    /// <summary>
    /// Presenter for the Assign user control.
    /// </summary>
    public class AssignPresenter : MaterialDesign.Base.LocalUserControlMaterialDesignPresenter
    {
        #region private fields

        /// <summary>
        /// Form field name; when it is posted with the value "1", Ajax_GetContent assigns every
        /// selected card in one pass instead of assigning only the current item.
        /// </summary>
        private readonly string key_AssignAllRemaining = "__ap_assignAllRemaining";

        #endregion // private fields

        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="view">View interface for the presenter.</param>
        /// <param name="formData">Form data for the presenter.</param>
        public AssignPresenter(AssignView_I view, System.Collections.Specialized.NameValueCollection formData = null, bool isAjax = false)
            : base(view, formData, isAjax)
        {
            // The view is stored in a typed property so later methods can read and write its
            // assign-specific fields. On an Ajax postback the constructor returns here without
            // building any lists, and Ajax_GetContent does the work from the posted form data.
            _localView = view;

            if (isAjax)
            {
                return;
            }

            // On a full page load, the remaining-items text and the assign-all flag are set before
            // the current item's combo boxes are built.
            _localView.ItemsRemainText = GetItemsRemainText();
            _localView.AllowAssignAll = GetAssignAllCapability();

            // InitCurrentItem can skip the current item through SkipCurrentItem and return early.
            // When it does, the combo boxes after that point are left unset.
            InitCurrentItem();
        }

        #region private methods

        /// <summary>
        /// Determine if the current document can use the set doc type to fast-assign.
        /// </summary>
        /// <param name="doc">Current document.</param>
        /// <param name="docTypeIdBase">Doc type id base.</param>
        /// <returns>True if the document has the given doc type.</returns>
        private bool CanFastAssign(BusinessObjects.Document doc, Guid docTypeIdBase)
        {
            var valueToReturn = false;

            // The documents match only when their doc type ids are equal. DocTypeId must hold a
            // value, because .Value is read without a check.
            valueToReturn = doc.DocTypeId.Value == docTypeIdBase;

            return valueToReturn;
        }

        /// <summary>
        /// Gets if the assign all capability is possible.
        /// </summary>
        /// <returns>True if it is possible, and false if not.</returns>
        private bool GetAssignAllCapability()
        {
            var cardIds = GetSelectedCardIds();

            // Assign-all needs at least two selected cards; a null selection or a single card
            // gives false.
            if (cardIds == null || cardIds.Count() < 2)
            {
                return false;
            }

            // Guid.Empty means no base doc type has been taken yet, so the first loaded document
            // sets it. Example: cards A (type T1), B (T1) and C (T2). A sets the base to T1, B
            // matches, and C does not, so the result is false.
            var docTypeIdBase = Guid.Empty;

            foreach (var cardId in cardIds)
            {
                var actionItemId = GetActionItemGuidFromCardId(cardId);
                var doc = GetDocumentFromIdByContentLocation(actionItemId);

                // If any one card's document cannot be loaded or has no data, assign-all is turned
                // off for the whole selection.
                if (doc == null || !doc.es.HasData)
                {
                    return false;
                }

                if (docTypeIdBase == Guid.Empty)
                {
                    docTypeIdBase = doc.DocTypeId.Value;
                }
                else if (!CanFastAssign(doc, docTypeIdBase))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Makes all the starting calls for the current item.
        /// </summary>
        private void InitCurrentItem()
        {
            var currentActionItemId = GetCurrentActionItemId();
            var doc = GetDocumentFromIdByContentLocation(currentActionItemId);
            var docVersion = doc.CurrentVersionMajor;

            // The current major version is reloaded by document id before its version file is read
            // for the item name shown in the view.
            docVersion.LoadCurrentMajor(doc.Id.Value);
            var docType = doc.UpToDocTypeByDocTypeId;
            var docVersionFile = doc.CurrentVersionMajor.DocumentVersionFile;

            _localView.ItemName = docVersionFile.BaseName;

            // Permissions are combined for the doc type, the current user and this document.
            // Without assign permission, the item is skipped with an error message and no controls
            // are built.
            var unifiedPermissions = BusinessObjects.DocTypePermission.GetUnifiedPermissions(doc.DocTypeId.Value, _currentUser.Id.Value, doc.Id.Value);

            var approvalProcessSettings = new BusinessObjects.XmlKeyedSection.ApprovalProcessSettings();

            if (!unifiedPermissions.AllowApprovalProcessAssign.Value)
            {
                Action.Base.Common.SkipCurrentItem(_localView, currentActionItemId.Value, Resources.ap_NoPermissionError);

                return;
            }

            var checkOut = doc.DocumentCheckedOutCollectionByDocumentId;

            // A checked-out item is skipped only when the settings both allow check-out and hide
            // checked-out items, and the first checkout record belongs to another user. A checkout
            // held by the current user does not block the item.
            if (checkOut.Count > 0 && approvalProcessSettings.AllowCheckOut && approvalProcessSettings.HideWhenCheckedOut)
            {
                var userId = checkOut[0].UserId;

                if (userId != _currentUser.Id.Value)
                {
                    Action.Base.Common.SkipCurrentItem(_localView, currentActionItemId.Value, Resources.ap_CheckedOutError);

                    return;
                }
            }

            //Hide assignment type if there is not available packets
            _localView.AssignmentTypeDataSource = new OnDemandComboBoxEnumDataSource<BusinessObjects.ApprovalProcessStep.AssignmentType>();
            // The assignment type choice is shown only when the doc type has at least one packet
            // template. In that case it defaults to Document; otherwise the view's AssignmentType
            // is left as it is.
            var packetTemplateIsVisible = docType.PacketTemplateCollectionByPrimaryDocTypeId.Count > 0;
            _localView.AssignmentTypeIsVisible = packetTemplateIsVisible;
            if (packetTemplateIsVisible)
            {
                _localView.AssignmentType = BusinessObjects.ApprovalProcessStep.AssignmentType.Document;
            }

            //Packet
            Guid? defaultPacketTemplateId;
            // The packet template list is built from the view's assignment type. With the Document
            // default set above, it comes back empty with a null id, so the packet template
            // control starts hidden.
            _localView.PacketTemplateDataSource = GetDataSourceForPacketTemplateList(_localView.AssignmentType, docType, out defaultPacketTemplateId);
            _localView.PacketTemplateId = defaultPacketTemplateId;
            _localView.PacketTemplateIsVisible = defaultPacketTemplateId.HasValue;

            //ApprovalProcess
            Guid? defaultApprovalProcessId;
            var approvalProcessList = GetDataSourceForApprovalProcessList(doc.Id.Value, doc.DocTypeId.Value, out defaultApprovalProcessId);

            // A null default id means the document has no enabled approval process available, so
            // the item is skipped.
            if (!defaultApprovalProcessId.HasValue)
            {
                Action.Base.Common.SkipCurrentItem(_localView, doc.Id.Value, Resources.exception_NoAvailableApprovalProcessesForItem);

                return;
            }

            _localView.ApprovalProcessDataSource = approvalProcessList;
            _localView.ApprovalProcessId = defaultApprovalProcessId.Value;
            // On a non-Ajax call, GetSelectedApprovalProcess uses this default id. It throws if
            // the process cannot be loaded.
            var approvalProcess = GetSelectedApprovalProcess(defaultApprovalProcessId.Value);

            //Priority
            _localView.PriorityDataSource = new OnDemandComboBox2dDataTableDataSource(Common.GetPriorityListDataTable());
            // Priority starts at the approval process's own priority, chosen from the 1 to 10 list
            // built in Common.
            _localView.Priority = approvalProcess.Priority.Value;

            //Single User
            //single user data source
            //single user is visible
            var singleUserIsVisible = false;
            // The single-user list becomes visible only when the process's starting member is a
            // group with Single routing; the out flag reports that.
            _localView.SingleUserDataSource = GetDataSourceForSingleUserList(defaultApprovalProcessId.Value, out singleUserIsVisible);
            _localView.SingleUserIsVisible = singleUserIsVisible;
        }

        /// <summary>
        /// Checks the view's current selections against one document and then calls
        /// ApprovalProcessStep.Assign. Every failed check throws an Exception with a resource
        /// message. In the assign-all loop that exception is caught and counted as a failure; in
        /// the single-item path it passes out of Ajax_GetContent.
        /// </summary>
        private void AssignItem(BusinessObjects.Document doc)
        {
            // Permission is checked again here because, in assign-all, documents other than the
            // current item never went through InitCurrentItem.
            var unifiedPermissions = BusinessObjects.DocTypePermission.GetUnifiedPermissions(doc.DocTypeId.Value, _currentUser.Id.Value, doc.Id.Value);

            if (!unifiedPermissions.AllowApprovalProcessAssign.Value)
            {
                throw new Exception(Resources.ap_NoPermissionError);
            }

            //validate data and build Packet if needed
            var selectedAssignmentType = BusinessObjects.ApprovalProcessStep.AssignmentType.Document;

            // The view's assignment type is required and used only when the document's type has
            // packet templates. For other types the assignment stays Document, whatever the view
            // holds.
            if (doc.UpToDocTypeByDocTypeId.PacketTemplateCollectionByPrimaryDocTypeId.Count > 0)
            {
                if (!_localView.AssignmentType.HasValue)
                {
                    throw new Exception(Resources.ap_AssignmentTypeRequiredError);
                }

                selectedAssignmentType = _localView.AssignmentType.Value;
            }

            // packet stays null for Document assignments.
            var packetTemplate = new BusinessObjects.PacketTemplate();
            BusinessObjects.Packet packet = null;

            if (selectedAssignmentType == BusinessObjects.ApprovalProcessStep.AssignmentType.Packet)
            {
                if (!_localView.PacketTemplateId.HasValue)
                {
                    throw new Exception(Resources.ap_PacketTemplateRequiredError);
                }

                if (!packetTemplate.LoadByPrimaryKey(_localView.PacketTemplateId.Value))
                {
                    throw new Exception(string.Format(Resources.exception_CannotLoadPacketTemplateFormat, _localView.PacketTemplateId.Value));
                }

                var docTypeField = new BusinessObjects.DocTypeField();

                // A packet is built only when the template's key global field is found on this
                // document's doc type. If the field is not found, no error is raised and packet
                // stays null. If the field is found but the document's value for it is empty, the
                // call throws.
                if (docTypeField.LoadByGlobalField(doc.DocTypeId.Value, packetTemplate.KeyDocTypeFieldId.Value))
                {
                    var fieldString = doc.GetFieldData(docTypeField.Id.Value);

                    if (string.IsNullOrEmpty(fieldString))
                    {
                        throw new Exception(string.Format(Resources.exception_CannotLoadPacketForTemplateAndDocumentFormat, packetTemplate.Id.Value, doc.Id.Value));
                    }

                    packet = new BusinessObjects.Packet(packetTemplate.Id.Value, fieldString);
                }
            }

            //approval proccess
            if (!_localView.ApprovalProcessId.HasValue)
            {
                throw new Exception(Resources.ap_ApprovalProcessRequiredError);
            }

            // The selected process must be among the enabled processes available to this document.
            // In assign-all, the selection comes from the current item's list and may not apply to
            // every card.
            if (!IsApprovalProcessAvailableForDocument(doc, _localView.ApprovalProcessId.Value))
            {
                throw new Exception(string.Format(Resources.exception_CannotLoadApprovalProcessFormat, _localView.ApprovalProcessId.Value));
            }

            var approvalProcess = new BusinessObjects.ApprovalProcess();

            if (!approvalProcess.LoadByPrimaryKey(_localView.ApprovalProcessId.Value))
            {
                throw new Exception(string.Format(Resources.exception_CannotLoadApprovalProcessFormat, _localView.ApprovalProcessId.Value));
            }

            if (!_localView.Priority.HasValue)
            {
                throw new Exception(Resources.ap_PriorityRequiredError);
            }

            // The accepted range, 1 to 10, matches the rows built by
            // Common.GetPriorityListDataTable.
            if (_localView.Priority.Value < 1 || _localView.Priority.Value > 10)
            {
                throw new Exception(Resources.exception_PriorityInvalid);
            }

            // The user is loaded only when the starting member is a single-routing group. In every
            // other case the object stays unloaded, and its Id is passed to Assign as it is.
            var user = new BusinessObjects.User();

            var startingMember = new BusinessObjects.ApprovalProcessMember();

            var isStartingMemberPresent = startingMember.LoadStartingMemberByApprovalProcess(approvalProcess.Id.Value);

            //single user
            if (isStartingMemberPresent && startingMember.TypeEnum == BusinessObjects.ApprovalProcessMember.MemberType.Group &&
                startingMember.GroupMemberRoutingTypeEnum == BusinessObjects.ApprovalProcessMember.GroupRoutingType.Single)
            {
                if (!_localView.SingleUserId.HasValue)
                {
                    throw new Exception(Resources.ap_SingleUserRequiredError);
                }

                if (!user.LoadByPrimaryKey(_localView.SingleUserId.Value))
                {
                    throw new Exception(Resources.ap_UserSelectedCannotBeLoaded);
                }
            }

            //note
            var note = _localView.ItemNote;

            // Accepts up to 250 characters made of word characters, whitespace and the listed
            // punctuation. The empty string matches, because zero length is allowed. A note with a
            // character such as '<' or '|' fails.
            var regex = new Regex(@"^[\w\s\(\)\[\]\{\}\.,'\"":;@#$~%&\*\+=/\-_\?!]{0,250}$");

            if (!regex.Match(note).Success)
            {
                throw new Exception(Resources.ap_NoteConstraintMessage);
            }

            // A required note must also be non-empty. A note of only spaces passes both this check
            // and the pattern above.
            if (approvalProcess.RequireNote.Value)
            {
                if (string.IsNullOrEmpty(note))
                {
                    throw new Exception(Resources.ap_NoteRequiredMessage);
                }
            }

            // Assign is called only after every check above has passed, so a failed check leaves
            // nothing assigned for this document.
            BusinessObjects.ApprovalProcessStep.Assign(note, user.Id, _currentUser, doc, approvalProcess, _localView.Priority.Value, packet,
                default(BusinessObjects.Licensing.ContentCentralEdition), false, new BusinessObjects.XmlKeyedSection.ApprovalProcessSettings());
        }

        /// <summary>
        /// Searches the enabled processes available to the document one by one; an empty collection
        /// gives false.
        /// </summary>
        private bool IsApprovalProcessAvailableForDocument(BusinessObjects.Document doc, Guid approvalProcessId)
        {
            var availableProcesses = new BusinessObjects.ApprovalProcessCollection();
            availableProcesses.LoadEnabledAvailableByDocument(doc.Id.Value, doc.DocTypeId.Value);

            foreach (var availableProcess in availableProcesses)
            {
                if (availableProcess.Id.Value == approvalProcessId)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// On Ajax calls, a process id posted in the view overrides the default. Ajax_GetContent
        /// calls this without an argument, so an unset view id throws with a null id in the
        /// message.
        /// </summary>
        private BusinessObjects.ApprovalProcess GetSelectedApprovalProcess(Guid? defaultApprovalProcessId = new Guid?())
        {
            Guid? approvalProcessId = defaultApprovalProcessId;

            if (_isAjax)
            {
                if (_localView.ApprovalProcessId.HasValue)
                {
                    approvalProcessId = _localView.ApprovalProcessId.Value;
                }
            }

            var approvalProcess = new BusinessObjects.ApprovalProcess();

            if (!approvalProcessId.HasValue || !approvalProcess.LoadByPrimaryKey(approvalProcessId.Value))
            {
                throw new Exception(string.Format(Resources.exception_CannotLoadApprovalProcessFormat, approvalProcessId));
            }

            return approvalProcess;
        }

        /// <summary>
        /// Works like GetSelectedApprovalProcess: on Ajax calls the view's value replaces the
        /// default, and when neither is set the method throws the assignment-type-required error.
        /// </summary>
        private BusinessObjects.ApprovalProcessStep.AssignmentType GetSelectedAssignmentType(BusinessObjects.ApprovalProcessStep.AssignmentType? defaultAssignmentType = new BusinessObjects.ApprovalProcessStep.AssignmentType?())
        {
            BusinessObjects.ApprovalProcessStep.AssignmentType? assignmentType = defaultAssignmentType;

            if (_isAjax)
            {
                if (_localView.AssignmentType.HasValue)
                {
                    assignmentType = _localView.AssignmentType.Value;
                }
            }

            if (!assignmentType.HasValue)
            {
                throw new Exception(Resources.ap_AssignmentTypeRequiredError);
            }

            return assignmentType.Value;
        }

        private OnDemandComboBox2dDataTableDataSource GetDataSourceForPacketTemplateList(BusinessObjects.ApprovalProcessStep.AssignmentType? assignmentType, BusinessObjects.DocType docType, out Guid? firstId)
        {
            firstId = new Guid?();

            // Unless the view's assignment type is Packet, the method returns an empty plain table
            // and a null firstId.
            if (!_localView.AssignmentType.HasValue || _localView.AssignmentType.Value != BusinessObjects.ApprovalProcessStep.AssignmentType.Packet)
            {
                return new OnDemandComboBox2dDataTableDataSource(new DataTable());
            }

            var packetTemplateTable = OnDemandComboBox2dDataTableDataSource.CreateNewNameValueDataTable();

            foreach (var packetTemplate in docType.PacketTemplateCollectionByPrimaryDocTypeId)
            {
                var docTemplateRow = packetTemplateTable.NewRow();
                // Each row is added first and then filled: column 0 holds the display name and
                // column 1 the template id as a string.
                packetTemplateTable.Rows.Add(docTemplateRow);

                docTemplateRow[0] = packetTemplate.Name;
                docTemplateRow[1] = packetTemplate.Id.Value.ToString();
            }

            if (docType.PacketTemplateCollectionByPrimaryDocTypeId.Count > 0)
            {
                // The first template in collection order becomes the default selection.
                firstId = docType.PacketTemplateCollectionByPrimaryDocTypeId[0].Id.Value;
            }

            return new OnDemandComboBox2dDataTableDataSource(packetTemplateTable);
        }

        private OnDemandComboBox2dDataTableDataSource GetDataSourceForApprovalProcessList(Guid docId, Guid docTypeId, out Guid? firstId)
        {
            firstId = new Guid?();

            var approvalProcesses = new BusinessObjects.ApprovalProcessCollection();
            approvalProcesses.LoadEnabledAvailableByDocument(docId, docTypeId);

            // With no available processes, the method returns an empty table and a null firstId;
            // InitCurrentItem treats that as a reason to skip the item.
            if (approvalProcesses.Count == 0)
            {
                return new OnDemandComboBox2dDataTableDataSource(new DataTable());
            }

            var approvalProcessesList = OnDemandComboBox2dDataTableDataSource.CreateNewNameValueDataTable();

            foreach (var approvalProcess in approvalProcesses)
            {
                approvalProcessesList.Rows.Add(new object[] { approvalProcess.Name, approvalProcess.Id.Value.ToString() });
            }

            if (approvalProcessesList.Rows.Count == 0)
            {
                return new OnDemandComboBox2dDataTableDataSource(new DataTable());
            }

            if (approvalProcesses.Count > 0)
            {
                // The first process in load order is the default; InitCurrentItem selects it and
                // takes its priority.
                firstId = approvalProcesses[0].Id.Value;
            }

            return new OnDemandComboBox2dDataTableDataSource(approvalProcessesList);
        }

        private OnDemandComboBoxGroupUsersDataSource GetDataSourceForSingleUserList(Guid? approvalProcessId, out bool hasData)
        {
            // hasData becomes true only for a starting member that is a group with Single routing;
            // the data source then lists that group's users. Every other case gives a source built
            // with null.
            hasData = false;

            if (!approvalProcessId.HasValue)
            {
                return new OnDemandComboBoxGroupUsersDataSource(null);
            }

            var approvalProcessMember = new BusinessObjects.ApprovalProcessMember();

            if (approvalProcessMember.LoadStartingMemberByApprovalProcess(approvalProcessId.Value))
            {
                if (approvalProcessMember.TypeEnum == BusinessObjects.ApprovalProcessMember.MemberType.Group &&
                    approvalProcessMember.GroupMemberRoutingTypeEnum == BusinessObjects.ApprovalProcessMember.GroupRoutingType.Single)
                {
                    hasData = true;

                    var groupId = approvalProcessMember.GroupId;

                    return new OnDemandComboBoxGroupUsersDataSource(groupId.Value);
                }
            }

            return new OnDemandComboBoxGroupUsersDataSource(null);
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Gets the Content for the Ajax_GetContent method.
        /// </summary>
        /// <param name="targetTypeOptional">The optional target type.</param>
        /// <returns>The content string.</returns>
        public override string Ajax_GetContent(string targetTypeOptional)
        {
            // A posted changeEvent field marks a dropdown change on the client. The response is
            // then only a script element that updates other controls; nothing is assigned.
            var changeEvent = "changeEvent";

            if (_formData[changeEvent] != null)
            {
                var currentDoc = GetDocumentFromIdByContentLocation(GetCurrentActionItemId());
                var jsToInject = string.Empty;

                switch (_formData[changeEvent])
                {
                    case "assignmentType":
                        // No default is passed, so an unset assignment type in the posted view
                        // throws.
                        var selectedAssignmentType = GetSelectedAssignmentType();

                        switch (selectedAssignmentType)
                        {
                            case BusinessObjects.ApprovalProcessStep.AssignmentType.Document:
                                jsToInject += "ccweb_hideControl('odcb_packetTemplate');";
                                break;

                            case BusinessObjects.ApprovalProcessStep.AssignmentType.Packet:
                                Guid? defaultPacketTemplateId;
                                var packetTemplateDataSource = GetDataSourceForPacketTemplateList(selectedAssignmentType, currentDoc.UpToDocTypeByDocTypeId, out defaultPacketTemplateId);

                                if (defaultPacketTemplateId.HasValue)
                                {
                                    // Reloads the packet template combo with rows 0 to 65535,
                                    // selects the default template and shows the combo. When the
                                    // doc type has no templates, the combo is hidden instead.
                                    jsToInject += string.Format("_ODCB_Reload('{0}','{1}','{2}'); ccweb_showControl('{0}');", "odcb_packetTemplate", packetTemplateDataSource.GetNextRowsAsJavascriptStringArray(0, 65535, false, false, null), defaultPacketTemplateId.Value.ToString());
                                }
                                else
                                {
                                    jsToInject += "ccweb_hideControl('odcb_packetTemplate');";
                                }

                                break;
                        }

                        break;

                    case "approvalProcess":
                        var selectedApprovalProcess = GetSelectedApprovalProcess();
                        // Choosing a process moves the priority combo to that process's priority
                        // and then rebuilds or hides the single-user combo.
                        jsToInject += string.Format("_ODCB_SetListItemSelectionByValue('{0}','{1}',true);", "odcb_priority", selectedApprovalProcess.Priority.Value.ToString());

                        //single user
                        var singleUserIsVisible = false;
                        var dataSource = GetDataSourceForSingleUserList(selectedApprovalProcess.Id.Value, out singleUserIsVisible);

                        if (singleUserIsVisible)
                        {
                            jsToInject += string.Format("_ODCB_Reload('{0}','{1}'); ccweb_showControl('{0}');", "odcb_singleUser", dataSource.GetNextRowsAsJavascriptStringArray(0, 65535, false, false, null));
                        }
                        else
                        {
                            jsToInject += "ccweb_hideControl('odcb_singleUser');";
                        }

                        break;

                    default:
                        break;
                }

                return Dravobex.ASPNET.Controls.MaterialDesign.Utility.HtmlHelper.GetScriptElementAsString(jsToInject);
            }

            var actionReloadScript = GetActionBoxReloadScript("~/ApprovalQueue/Assign.ascx");

            // When the view reports a skipped item, the content cycle ends without any assignment.
            if (_localView.SkippedActionItemId.HasValue)
            {
                return GetContentForContentItemEndCycle(actionReloadScript, false, false, true);
            }

            if (_formData[key_AssignAllRemaining] != null && _formData[key_AssignAllRemaining] == "1")
            {
                var actionItemIds = GetSelectedCardIds();
                var numberOfFailures = 0;
                var numberOfSuccesses = 0;

                // The base doc type is taken from the first card. A later card of another type
                // counts as a failure and is not attempted. An exception from AssignItem is caught
                // and counted as a failure. Example: 5 cards, one of another type and one failing
                // a check, gives 3 successes and 2 failures.
                var docTypeIdBase = Guid.Empty;

                foreach (var actionItemId in actionItemIds)
                {
                    var doc = GetDocumentFromIdByContentLocation(GetActionItemGuidFromCardId(actionItemId));

                    if (docTypeIdBase == Guid.Empty)
                    {
                        docTypeIdBase = doc.DocTypeId.Value;
                    }

                    if (CanFastAssign(doc, docTypeIdBase))
                    {
                        try
                        {
                            AssignItem(doc);
                            numberOfSuccesses++;
                        }
                        catch
                        {
                            numberOfFailures++;
                        }
                    }
                    else
                    {
                        numberOfFailures++;
                    }
                }

                var successMessage = string.Format(Resources.action_assign_ItemsHandledMessageFormat, numberOfSuccesses);
                // Failure text is added only when there are failures, so the message is the
                // success text followed by a space and possibly nothing more.
                var failureMessage = numberOfFailures > 0 ? string.Format(Resources.action_assign_ItemsNotHandledMessageFormat, numberOfFailures) : string.Empty;
                var finalMessage = successMessage + " " + failureMessage;
                var reloadCurrentPageScriptContent = "function() { " + Dravobex.ASPNET.Controls.MaterialDesign.Components.Core.Ajax_GetReloadCurrentPageFunctionString() + " }";

                // Hides the action box and shows a results box whose close action reloads the
                // current page.
                return Dravobex.ASPNET.Controls.MaterialDesign.Utility.HtmlHelper.GetScriptElementAsString("actionbox_hide();" + Dravobex.ASPNET.Controls.MaterialDesign.Components.Core.Ajax_GetShowInfoMessageBoxWithCloseFunctionScriptContent(Resources.assign_AssignmentResults, finalMessage, string.Empty, Resources.button_CLOSE, reloadCurrentPageScriptContent));
            }
            else
            {
                var currentDoc = GetDocumentFromIdByContentLocation(GetCurrentActionItemId());
                // Any exception from AssignItem passes out from here. The content item is removed
                // only after the assignment has succeeded.
                AssignItem(currentDoc);

                var content = GetContentForContentItemEndCycle(actionReloadScript, true, true, true);

                if (_localView.ContentItemId.HasValue)
                {
                    ContentItemHelper.RemoveContentItemFromCollectionAndReturnSuccess(_localView.ContentItemId.Value, _formData);
                }

                return content;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Typed view shared by all methods; it is set once in the constructor.
        /// </summary>
        private AssignView_I _localView { get; set; }

        #endregion
    }
}
