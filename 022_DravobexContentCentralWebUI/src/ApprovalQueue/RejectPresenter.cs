/*
 * Drives the reject dialog of the approval queue, both when the page first renders and when its
 * Ajax events come back. A full render runs three steps in order: load and check the current
 * approval step, apply permission, check-out, PIN and direction rules, then work out which earlier
 * member the item goes back to and fill the view's lists. An Ajax call builds the presenter with
 * isAjax set, which skips that setup. Ajax_GetContent then either re-runs the destination logic to
 * return a client script or performs the rejection. A submit rejects one item or every selected
 * card, and both paths go through RejectItem.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Dravobex.ContentCentral.BusinessObjects.Web;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.Action.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Web.UI;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.NetExt.Security.Cryptography;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;

namespace Dravobex.ContentCentral.WebUI.ApprovalQueue
{
    using Dravobex.ContentCentral.WebUI.Properties;
    /// <summary>
    /// Presenter class for Reject.ascx user control.
    /// </summary>
    public class RejectPresenter : LocalUserControlMaterialDesignPresenter
    {
        /// <summary>
        /// Event names read from the posted form; GetAjaxEventType parses the form value into these
        /// members by name, so the spelling must match what the client sends.
        /// </summary>
        public enum AjaxEventType
        {
            rejectToStageChange,
            submit
        }
        /// <summary>
        /// Form key for the reject-all choice; only the value "1" sends a submit down the bulk path
        /// in Ajax_GetContent.
        /// </summary>
        private readonly string key_RejectAllRemaining = "__ap_rejectAllRemaining";

        /// <param name="view">The <see cref="Control"/> to bind to this presenter.</param>
        /// <param name="formData">The Form Data, used for Ajax Event Handling.</param>
        /// <param name="isAjax">
        /// If set to TRUE, will bypass the initial setup of the view. Pass this parameter as TRUE when 
        /// instantiating the presenter for the purpose of handling ajax event only.
        /// </param>
        public RejectPresenter(ApproveAndRejectView_I view, NameValueCollection formData = null, bool isAjax = false) : base(view, formData, isAjax)
        {
            // The view is stored before the Ajax early return because Ajax_GetContent and
            // RejectItem read it on every request.
            _localView = view;

            // Ajax instances stop here; the item text, reject-all flag and destination lists are
            // built only for a full render.
            if (isAjax) return;

            _localView.ItemsRemainText = GetItemsRemainText();

            // Reject-all is offered only when GetRejectAllCapability finds at least two selected
            // cards and every one of them can be fast-rejected.
            _localView.AllowApproveOrRejectAll = GetRejectAllCapability();

            // Do Steps 1 and 2 to get all the information out of an approval process item
            Document doc;
            DocumentVersionFile dvf;
            ApprovalProcessStep currentAps;
            // Step 1 throws if the item cannot be loaded or is no longer the current step, so
            // steps 2 and 3 always work on a verified current step.
            InitCurrentItem_Step1(out doc, out dvf, out currentAps);
            InitCurrentItem_Step2(doc, dvf, currentAps);

            // initialize the user control and optionally return javascript code to run to handle specific UI modifications
            InitCurrentItem_Step3_AndOptionallyReturnAjaxScriptContent(dvf, currentAps);
        }

        /// <summary>
        /// Returns true only when two or more cards are selected and each one loads as an
        /// ApprovalProcessStep that passes CanFastRejectItem for this grid and user. For example,
        /// three cards where the second fails to load give false at once, without checking the
        /// third.
        /// </summary>
        private bool GetRejectAllCapability()
        {
            var cardIds = GetSelectedCardIds();

            // A null selection or a single card never allows reject-all.
            if (cardIds == null || cardIds.Count() < 2) 
                return false;

            var settings = new ApprovalProcessSettings();

            foreach (var cardId in cardIds)
            {
                var aId = GetActionItemGuidFromCardId(cardId);
                var iAct = new ApprovalProcessStep();
                if (iAct.LoadByPrimaryKey(aId))
                {
                    if (ApprovalQueueHelper.CanFastRejectItem(iAct, settings, _localView.ContentLocation.Value, _currentUser))
                        continue;
                }

                // Reached by any card that fails to load or fails the fast-reject test; one such
                // card turns the whole capability off.
                return false;
            }

            return true;
        }

        private void InitCurrentItem_Step1(out Document doc, out DocumentVersionFile dvf, out ApprovalProcessStep currentAps)
        {
            // Without an action item id nothing can be loaded, so the request fails with an
            // exception rather than showing an empty dialog.
            var loadedActionId = GetCurrentActionItemId();

            if (loadedActionId == null)
                throw new Exception(Resources.exception_CannotLoadApprovalProcessItem);

            var aps = new ApprovalProcessStep();
            if (!aps.LoadByPrimaryKey(loadedActionId.Value))
                throw new Exception(string.Format(
                    Resources.exception_CannotLoadApprovalProcessItemFormatWithDescription, aps.Id));

            currentAps = new ApprovalProcessStep();
            // Loads whichever step is current for this process and document, so that the requested
            // step can be compared with it below.
            currentAps.LoadCurrentStepInProcess(
                aps.ApprovalProcessId.Value, 
                aps.DocumentId.Value);

            // A step that has already moved on no longer matches the current step, and rejecting
            // it is refused with an exception.
            if (currentAps.Id.Value != aps.Id.Value)
                throw new Exception(string.Format(
                    Resources.exception_CannotLoadApprovalProcessItemFormatWithDescription, aps.Id));

            doc = aps.UpToDocumentByDocumentId;
            // Loads the current major version onto the document before its file is read, so dvf
            // and the item name come from that version.
            doc.CurrentVersionMajor.LoadCurrentMajor(doc.Id.Value);
            dvf = doc.CurrentVersionMajor.DocumentVersionFile;

            // The item name is a display value, so it is set only on a full render and not on an
            // Ajax pass.
            if (!_isAjax)
            {
                _localView.ItemName = ApprovalQueueHelper.GetApprovalQueueItemName(aps, doc.CurrentVersionMajor.DocumentVersionFile);
            }
        }

        private void InitCurrentItem_Step2(Document doc, DocumentVersionFile dvf, ApprovalProcessStep currentAps)
        {
            // Unified doc type permissions for the current user on this document; only the admin
            // flags are read below.
            var docTypePermission = DocTypePermission.GetUnifiedPermissions(
                doc.DocTypeId.Value, _currentUser.Id.Value, doc.Id, null, null, null);

            var settings = new ApprovalProcessSettings();

            // check doc type permissions when the item is opened from the document library
            if (_localView.ContentLocation == TypeOfGrid.AdminApprovalQueue)
            {
                // In the admin approval queue, the item is skipped unless the user has doc type
                // admin or approval process admin rights, or is an administrator.
                if (_localView.ContentLocation == TypeOfGrid.AdminApprovalQueue && 
                    !(docTypePermission.AllowDocTypeAdmin.Value ||
                      docTypePermission.AllowApprovalProcessAdmin.Value ||
                      _currentUser.IsAdministrator()))
                {
                    Action.Base.Common.SkipCurrentItem(
                        _localView, 
                        currentAps.Id.Value, 
                        Resources.ap_NoPermissionError);
                    // After a skip the remaining checks are pointless, so the method returns at
                    // once.
                    return;
                }
            }

            // check out settings
            var onDocCheckOut = doc.DocumentCheckedOutCollectionByDocumentId;
            // The item is skipped only when it is checked out, check-out is allowed, hiding
            // checked-out items is enabled, and the first check-out record belongs to someone
            // else. The user who holds the check-out can still reject it.
            if (onDocCheckOut.Count > 0 && settings.AllowCheckOut && settings.HideWhenCheckedOut && 
                onDocCheckOut[0].UserId != _currentUser.Id.Value)
            {
                Action.Base.Common.SkipCurrentItem(
                        _localView,
                        currentAps.Id.Value,
                        Resources.ap_CheckedOutError);
                return;
            }

            // pin display
            if (settings.RequirePINForApproval && settings.PINLength > 0)
            {
                // The PIN box is shown only when PINs are required and the configured length is
                // positive; RejectItem checks RequirePINForApproval alone.
                _localView.ShowPINInput = true;
            }

            // initial Data Value Directiond
            {
                // If the first completion recorded for this step was an approval, the view shows a
                // message that the direction has changed.
                var ap = new ApprovalProcessStepCompletion();
                if (ap.LoadFirstCompletionByApprovalProcessStep(currentAps.Id.Value)
                    && ap.DirectionEnum == ApprovalProcessStepCompletion.DirectionType.Approval)
                {
                    _localView.DirectionChangeMessage = Resources.ap_DirectionHasChangedMessage;
                }
            }
        }

        /// <summary>
        /// Finds the member the item would be sent back to and prepares the view or a client script
        /// for it. The string only gains text when _isAjax is set, so on a full render it always
        /// comes back empty and the constructor ignores it.
        /// </summary>
        private string InitCurrentItem_Step3_AndOptionallyReturnAjaxScriptContent(
            DocumentVersionFile dvf,
            ApprovalProcessStep currentAps)
        {
            string result = string.Empty;

            var destinationApm = new ApprovalProcessMember();
            var destinationMemberFound = false;
            var customPositionUsed = false;
            var skipDestinationOnlyUserSelection = false;

            var defaultToPosition = 0;
            DataTable dt;

            // Custom reject-to positions apply only when the process allows them and the current
            // member has a RejectToPosition; otherwise the default previous member is used below.
            if (currentAps.UpToApprovalProcessByApprovalProcessId.AllowCustomRejectToPositions.Value)
            {
                if (currentAps.UpToApprovalProcessMemberByApprovalProcessMemberId.RejectToPosition.HasValue)
                {
                    defaultToPosition = 0;
                    // A RejectToPosition of -1 lets the user pick the stage. On a full render the
                    // stage list is built; on Ajax the picked value is read back from the view.
                    if (currentAps.UpToApprovalProcessMemberByApprovalProcessMemberId.RejectToPosition.Value == -1)
                    {
                        skipDestinationOnlyUserSelection = true;
                        if (!_isAjax)
                        {
                            dt = OnDemandComboBox2dDataTableDataSource.CreateNewNameValueDataTable();

                            var r = dt.NewRow();
                            r[0] = Resources.reject_OffAP;
                            // The first entry, with value "0", is the reject-off-the-process
                            // choice.
                            r[1] = "0";
                            dt.Rows.Add(r);

                            var apm = new ApprovalProcessMemberCollection();
                            apm.LoadByApprovalProcess(currentAps.ApprovalProcessId.Value);
                            var defaultContent = 0;
                            // Lists each member placed before the current one, using 1-based
                            // positions. For example, with the current member at position 3,
                            // positions 1 and 2 are added, and the loop breaks at i = 3 with
                            // defaultContent = 2. If no position matches, every member is listed
                            // and defaultContent stays 0.
                            for (var i = 1; i <= apm.Count; i++)
                            {
                                var rowApm = apm[i - 1];
                                if (i == currentAps.UpToApprovalProcessMemberByApprovalProcessMemberId.Position.Value)
                                {
                                    defaultContent = i - 1;
                                    break;
                                }

                                r = dt.NewRow();
                                // The override name is used only when the process allows overrides
                                // and the member has a non-empty one.
                                var memberName = currentAps.UpToApprovalProcessByApprovalProcessId.AllowMemberNameOverride.Value 
                                                 && !string.IsNullOrEmpty(rowApm.MemberNameOverride) ? 
                                                    rowApm.MemberNameOverride : rowApm.MemberName;
                                r[0] = string.Format(Resources.reject_PositionNameFormat, i, memberName);
                                r[1] = i.ToString();
                                dt.Rows.Add(r);
                            }

                            _localView.RejectToStageList = new OnDemandComboBox2dDataTableDataSource(dt);

                            // The preselected stage, the immediately preceding position in the
                            // example above, also becomes the target passed to LoadPreviousMember.
                            defaultToPosition = defaultContent;
                        }
                        else
                        {
                            // An Ajax stage change without a chosen stage is an error, because
                            // there is no position to resolve.
                            if (!_localView.RejectToPosition.HasValue)
                                throw new Exception(Resources.ap_RejectToStageRequiredError);

                            defaultToPosition = _localView.RejectToPosition.Value;
                        }
                    }
                    else
                    {
                        // A fixed reject-to position set on the member is used as it is.
                        defaultToPosition = currentAps.UpToApprovalProcessMemberByApprovalProcessMemberId.RejectToPosition.Value;
                    }

                    // Step 3: Load the Previous Member
                    destinationMemberFound = destinationApm.LoadPreviousMember(
                        currentAps.ApprovalProcessId.Value,
                        currentAps.UpToApprovalProcessMemberByApprovalProcessMemberId.Position.Value,
                        defaultToPosition);
                    // Marks that LoadPreviousMember has already run with a custom position, so the
                    // default lookup below is skipped.
                    customPositionUsed = true;
                }
            }
           
            if (!customPositionUsed)
            {
                // Default lookup with no target position, from the current member's position.
                destinationMemberFound = destinationApm.LoadPreviousMember(
                    currentAps.ApprovalProcessId.Value,
                    currentAps.UpToApprovalProcessMemberByApprovalProcessMemberId.Position.Value, null);
            }

            // No destination member exists. Ajax only hides the user list and carries on with the
            // checks below, while a full render decides here whether the item can be rejected at
            // all.
            if (!destinationMemberFound)
            {
                if (_isAjax) result += "ccweb_hideControl('odcb_singleUserList');";
                else
                {
                    // When m stays true the item counts as sitting at the first position, and
                    // AllowFirstRejection decides whether it can be rejected.
                    var m = true;
                    if (currentAps.UpToApprovalProcessMemberByApprovalProcessMemberId.TypeEnum == ApprovalProcessMember.MemberType.Group)
                    {
                        if (currentAps.UpToApprovalProcessMemberByApprovalProcessMemberId.GroupMemberRoutingTypeEnum ==
                            ApprovalProcessMember.GroupRoutingType.Multi)
                        {
                            var aps = new ApprovalProcessStepCompletionCollection();
                            aps.LoadByStep(currentAps.Id.Value);

                            var users = new List<Guid>();
                            foreach (var lkp in aps)
                            {
                                users.Add(lkp.UserId.Value);
                            }

                            // For a multi-routed group step, the first-position rule still applies
                            // when exactly one completion exists and it belongs to the current
                            // user. Any other set of completions clears m, so the rejection is
                            // allowed.
                            if (users.Count == 1 && users[0] == _currentUser.Id.Value)
                            {
                                // skip... if there is only 1 person to the up process then 
                                // there will be no up member to choose a single user from, 
                                // so the list displayed should still be single user list
                                // to indicate selective sending of the record to a single user
                            }
                            else
                            {
                                m = false;
                            }
                        }
                    }

                    if (m)
                    {
                        if (!currentAps.UpToApprovalProcessByApprovalProcessId.AllowFirstRejection.Value)
                        {
                            Action.Base.Common.SkipCurrentItem(
                                _localView,
                                currentAps.Id.Value,
                                Resources.ap_CannotRejectAtFirstPosition);
                        }
                    }

                    // A full render stops here; the creator and group handling below needs a
                    // destination member.
                    return result;
                }
            }

            // The creator counts as existing only if the document has a creator id and that user
            // record loads.
            var createdByUserExists = dvf.UpToDocumentVersion.UpToDocumentByDocumentId.CreatedByUserId != null
                && dvf.UpToDocumentVersion.UpToDocumentByDocumentId.UpToUserByCreatedByUserId != null;

            // A creator destination with no creator user cannot receive the item, so the item is
            // skipped.
            if (destinationApm.TypeEnum == ApprovalProcessMember.MemberType.Creator && !createdByUserExists)
            {
                Action.Base.Common.SkipCurrentItem(_localView, 
                    currentAps.Id.Value,
                    Resources.ap_DestinationCreatorNotFoundError);
            }
            else if (destinationApm.TypeEnum == ApprovalProcessMember.MemberType.Group)
            {
                // A single-routed group needs one user picked from that group, so the combo box is
                // filled with the group's users.
                if (destinationApm.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Single)
                {
                    // replace the ODCB contents with a list of users in the group to choose from
                    var ds = new OnDemandComboBoxGroupUsersDataSource(
                        destinationApm.GroupId.Value);

                    // On Ajax, the script reloads the combo box with up to ushort.MaxValue rows
                    // from the start, using a starts-with filter, and then shows it.
                    if (_isAjax) result += string.Format("_ODCB_Reload('{0}','{1}','{2}'); ccweb_showControl('{0}');",
                        "odcb_singleUserList",
                        ds.GetNextRowsAsJavascriptStringArray(
                            0,
                            ushort.MaxValue,
                            false, false, null, OnDemandComboBox._ODCB_FilterStyle.StartsWith),
                        null);
                    else if (!skipDestinationOnlyUserSelection)
                    {
                        // On a full render the group list is shown, except when the user picks the
                        // stage; that case gets the all-users list below.
                        _localView.SingleUserList = ds;
                        _localView.ShowSingleUserList();
                    }
                }
                else if (_isAjax) result += "ccweb_hideControl('odcb_singleUserList');";
            }
            else if (_isAjax) result += "ccweb_hideControl('odcb_singleUserList');";

            // In the user-picks-stage mode the destination is not known until a stage is chosen,
            // so every user is offered as the default list.
            if (!_isAjax && skipDestinationOnlyUserSelection)
            {
                // show all users by default so the user can choose
                _localView.SingleUserList = new OnDemandComboBoxGroupUsersDataSource((Guid?)null);
            }

            return result;
        }

        /// <summary>
        /// Checks the PIN, finds the destination member the same way step 3 does, checks the
        /// selected user and the note, then calls aps.Reject. Any failure throws, which the
        /// reject-all loop counts as not handled.
        /// </summary>
        private void RejectItem(ApprovalProcessStep aps, ApprovalProcessSettings apSettings)
        {
            // pin checking
            if (apSettings.RequirePINForApproval)
            {
                // The entered PIN is hashed with SHA1 and compared with the stored hash; an empty
                // entry fails before any hashing.
                if (string.IsNullOrEmpty(_localView.PIN) || _currentUser.Pin != SHA1.GetHash(_localView.PIN))
                {
                    throw new Exception(Resources.ap_PinIncorrect);
                }

                // A successful PIN rejection is logged under the Security category with the user
                // name and step id.
                LogHelper.Log(
                    "PIN Rejection made by " + _currentUser.UserName + " for ApprovalProcessStep " +
                    aps.Id.Value, TraceEventType.Information, "Security");
            }

            // 1: Load the User from the value on the page
            var assignedUser = new User();

            // LOAD THE PREVIOUS MEMBER
            var destinationApm = new ApprovalProcessMember();
            // Stays null unless the stage is user-chosen (-1). In that case it carries the view's
            // RejectToPosition into aps.Reject.
            int? destinationPosition = null;

            var destinationMemberFound = false;
            var customPositionUsed = false;
            if (aps.UpToApprovalProcessByApprovalProcessId.AllowCustomRejectToPositions.Value)
            {
                if (aps.UpToApprovalProcessMemberByApprovalProcessMemberId.RejectToPosition.HasValue)
                {
                    customPositionUsed = true;
                    if (aps.UpToApprovalProcessMemberByApprovalProcessMemberId.RejectToPosition.Value == -1)
                    {
                        // A user-chosen stage must have been picked in the view; otherwise the
                        // rejection stops here.
                        if (!_localView.RejectToPosition.HasValue)
                            throw new Exception(Resources.ap_RejectToStageRequiredError);

                        destinationPosition = _localView.RejectToPosition.Value;
                        destinationMemberFound = destinationApm.LoadPreviousMember(
                            aps.ApprovalProcessId.Value,
                            aps.UpToApprovalProcessMemberByApprovalProcessMemberId.Position.Value, 
                            destinationPosition.Value);
                    }
                    else
                    {
                        // A fixed reject-to position on the member is passed straight to
                        // LoadPreviousMember, and destinationPosition stays null.
                        destinationMemberFound = destinationApm.LoadPreviousMember(
                            aps.ApprovalProcessId.Value,
                            aps.UpToApprovalProcessMemberByApprovalProcessMemberId.Position.Value,
                            aps.UpToApprovalProcessMemberByApprovalProcessMemberId.RejectToPosition.Value);
                    }
                }
            }

            if (!customPositionUsed)
            {
                destinationMemberFound = destinationApm.LoadPreviousMember(
                    aps.ApprovalProcessId.Value,
                    aps.UpToApprovalProcessMemberByApprovalProcessMemberId.Position.Value, null);
            }

            if (destinationMemberFound)
            {
                // A single-routed group destination requires a selected user id that loads as a
                // User; any other destination type needs no selection.
                if (destinationApm.TypeEnum == ApprovalProcessMember.MemberType.Group && destinationApm.GroupMemberRoutingTypeEnum ==
                    ApprovalProcessMember.GroupRoutingType.Single)
                {
                    if (!_localView.SingleUserId.HasValue)
                        throw new Exception(Resources.ap_SingleUserRequiredError);

                    if (!assignedUser.LoadByPrimaryKey(_localView.SingleUserId.Value))
                        throw new Exception(Resources.ap_UserSelectedCannotBeLoaded);
                }
            }

            // Create the optional note for the action, ProcessStep and Employee
            var strNote = _localView.ItemNote;
            // Allows word characters, whitespace and a fixed set of punctuation, with a length
            // from 0 to 250. An empty note passes this test, so the required-note rule is checked
            // separately below.
            var rxValidNoteCharacters = new System.Text.RegularExpressions.Regex("^[\\w\\s\\(\\)\\[\\]\\{\\}\\.,'\":;@#$~%&\\*\\+=/\\-_\\?!]{0,250}$");
            if (!rxValidNoteCharacters.Match(strNote).Success)
            {
                throw new Exception(Resources.ap_NoteConstraintMessage);
            }

            if (aps.UpToApprovalProcessByApprovalProcessId.RequireNote.Value && string.IsNullOrEmpty(strNote))
            {
                throw new Exception(Resources.ap_NoteRequiredMessage);
            }

            // The admin flag is true only for the admin approval queue; SingleUserId and the
            // optional destinationPosition come from the view.
            aps.Reject(strNote, _localView.SingleUserId, _currentUser,
                _localView.ContentLocation == TypeOfGrid.AdminApprovalQueue,
                default(ContentCentralEdition), false, apSettings, destinationPosition);
        }

        /// <summary>
        /// Gets the <see cref="AjaxEventType"/> from the passed form data.
        /// </summary>
        public static AjaxEventType? GetAjaxEventType(NameValueCollection formData)
        {
            // Reads the raw event-type value from the form; a null or empty value means this is
            // not one of this control's events.
            var s_eventType = KeyValueUtility.GetEventTypeFromCollection(formData);

            if (string.IsNullOrEmpty(s_eventType))
                return null;

            AjaxEventType result;
            // Enum.TryParse matches the member name, case-sensitive by default; any text that does
            // not parse returns null.
            if (Enum.TryParse(s_eventType, out result))
            {
                return result;
            }

            return null;
        }

        // ajax handler
        public override string Ajax_GetContent(string targetTypeOptional)
        {
            // Requests with no recognised event type return null.
            var mde = GetAjaxEventType(_formData);

            if (mde == null)
                return null;

            // Script that reloads this action box; it is handed to the end-of-cycle helper on the
            // submit paths.
            var reloadScript = GetActionBoxReloadScript("~/ApprovalQueue/Reject.ascx");

            if (mde.HasValue)
            {
                Document doc;
                DocumentVersionFile dvf;
                ApprovalProcessStep currentAps;

                switch (mde.Value)
                {
                    case AjaxEventType.rejectToStageChange:
                        // A stage change re-runs step 1 to reload and check the item, then step 3
                        // to build the show, hide or reload script for the user list; step 2 is
                        // not run.
                        InitCurrentItem_Step1(out doc, out dvf, out currentAps);
                        var script = InitCurrentItem_Step3_AndOptionallyReturnAjaxScriptContent(dvf, currentAps);
                        return HtmlHelper.GetScriptElementAsString(script);

                    case AjaxEventType.submit:

                        // When the view carries a skipped item id, the box is closed and nothing
                        // is rejected.
                        if (_localView.SkippedActionItemId.HasValue)
                        {
                            // do not handle any action, just close the box
                            return GetContentForContentItemEndCycle(reloadScript, false, false, true, false);
                        }

                        var apSettings = new ApprovalProcessSettings();

                        // Now handle the separate logic if rejecting all
                        if (_formData[key_RejectAllRemaining] != null &&
                            _formData[key_RejectAllRemaining] == "1")
                        {
                            // Each selected card is loaded and fast-reject tested again at submit
                            // time, so the count shown reflects the state now, not when the dialog
                            // opened.
                            var cardIds = GetSelectedCardIds();

                            var itemsNotHandled = 0;
                            var itemsHandled = 0;

                            foreach (var cardId in cardIds)
                            {
                                var aId = GetActionItemGuidFromCardId(cardId);
                                var iAct = new ApprovalProcessStep();
                                if (iAct.LoadByPrimaryKey(aId))
                                {
                                    if (ApprovalQueueHelper.CanFastRejectItem(iAct, apSettings, _localView.ContentLocation.Value, _currentUser))
                                    {
                                        try
                                        {
                                            // Any exception from RejectItem, such as a wrong PIN
                                            // or an invalid note, is caught and counted as not
                                            // handled, and the loop moves on to the next card.
                                            RejectItem(iAct, apSettings);
                                            itemsHandled++;
                                        }
                                        catch
                                        {
                                            itemsNotHandled++;
                                        }

                                        continue;
                                    }
                                }

                                // Cards that fail to load or fail the fast-reject test are also
                                // counted as not handled.
                                itemsNotHandled++;
                            }

                            var messageHandled = string.Format(Resources.action_reject_ItemsHandledMessageFormat, itemsHandled);
                            // The not-handled sentence is added only when at least one item
                            // failed. For example, 4 handled and 1 failed gives both messages
                            // joined by a space.
                            var messageNotHandled = itemsNotHandled > 0 ?
                                string.Format(Resources.action_reject_ItemsNotHandledMessageFormat, itemsNotHandled) :
                                string.Empty;

                            var message = messageHandled + " " + messageNotHandled;

                            var reloadFunctionContent = "function() { " + Core.Ajax_GetReloadCurrentPageFunctionString() + " }";
                            // Hides the action box and shows a result message box; its close
                            // callback reloads the current page.
                            var actionString = "actionbox_hide();" +
                                Core.Ajax_GetShowInfoMessageBoxWithCloseFunctionScriptContent(
                                    Resources.reject_RejectResults,
                                    message,
                                    string.Empty,
                                    Resources.button_CLOSE,
                                    reloadFunctionContent);

                            return HtmlHelper.GetScriptElementAsString(actionString);
                        }

                        // Handle a single item reject
                        {
                            // The single-item path loads the step directly by its id and does not
                            // repeat the current-step check from step 1.
                            var loadedActionId = GetCurrentActionItemId();
                            if (loadedActionId == null)
                                throw new Exception(Resources.exception_CannotLoadApprovalProcessItem);

                            {
                                var aps = new ApprovalProcessStep();
                                if (!aps.LoadByPrimaryKey(loadedActionId.Value))
                                    throw new Exception(string.Format(
                                        Resources.exception_CannotLoadApprovalProcessFormat,
                                        loadedActionId));

                                RejectItem(aps, apSettings);

                                // close the window
                                var closeWindow = Action.Base.Common.GetCloseWindowOnActionCompletionFromCollection(_formData);
                                // When the form asks for the window to close, the quicklink
                                // rejection content is returned instead of the normal end cycle.
                                if (closeWindow.HasValue && closeWindow.Value)
                                    return ApprovalQueueHelper.Ajax_GetContentForQuicklinkApprovalOrRejection(Resources.md_MessageBox_Title_DocumentRejected);

                                // The last argument is true only when the form marks this as a
                                // content card action.
                                var toReturn = GetContentForContentItemEndCycle(reloadScript, true, true, true, 
                                    KeyValueUtility.GetIsContentCardActionFromCollection(_formData).HasValue && KeyValueUtility.GetIsContentCardActionFromCollection(_formData).Value);

                                // Removes the content item from the posted collection when the
                                // view has one; this runs after the end-cycle content is built but
                                // before it is returned.
                                if (_localView.ContentItemId.HasValue)
                                    ContentItemHelper.RemoveContentItemFromCollectionAndReturnSuccess(
                                        _localView.ContentItemId.Value, _formData);

                                return toReturn;
                            }
                        }
                }
            }

            return null;
        }

        /// <summary>
        /// Holds the view as ApproveAndRejectView_I so its reject-specific members can be used; it
        /// is set once in the constructor.
        /// </summary>
        private ApproveAndRejectView_I _localView { get; set; }
    }
}
