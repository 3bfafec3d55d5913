/*
 * Drives the approve action panel for approval process steps, either for one step or for every
 * selected card at once. Outside Ajax, the constructor fills the items-remaining text, decides
 * whether approve-all may be offered, and runs InitCurrentItem. InitCurrentItem checks that the
 * step is current, that the user may act on it and that the file is usable, then sets up the PIN
 * field, the group member picker, a direction-change notice and the submit text, or it skips the
 * item with a message. Ajax_GetContent later takes the submitted form and passes each step to
 * ApproveItem, which validates the PIN, destination user and note before calling Approve.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text.RegularExpressions;
using System.Diagnostics;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Dravobex.ContentCentral.BusinessObjects.Web;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.Action.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess;
using Dravobex.NetExt.Security.Cryptography;

namespace Dravobex.ContentCentral.WebUI.ApprovalQueue
{
    public class ApprovePresenter : LocalUserControlMaterialDesignPresenter
    {
        /// <summary>
        /// Approve
        /// </summary>
        /// <param name="view"></param>
        /// <param name="formData"></param>
        /// <param name="isAjax"></param>
        /// 
        private readonly string key_ApproveAllRemaining = "__ap_approveAllRemaining";

        public ApprovePresenter(ApproveAndRejectView_I view, NameValueCollection formData = null, bool isAjax = false)
            : base(view, formData, isAjax)
        {
            _localView = view;

            // Ajax construction only renders, so the view setup and item checks run only on the
            // initial request.
            if (!isAjax) // Ajax= Render Only
            {
                _localView.ItemsRemainText = GetItemsRemainText();
                _localView.AllowApproveOrRejectAll = GetApproveAllCapability();

                InitCurrentItem();
            }
        }

        /// <summary>
        /// Returns true only when at least two cards are selected and each one loads as a step that
        /// CanFastApproveItem accepts for this grid and user. For example, with three selected
        /// cards where the second cannot be fast-approved, the method returns false without
        /// checking the third.
        /// </summary>
        private bool GetApproveAllCapability()
        {
            // Only allow approve all if more than one document is selected
            IEnumerable<string> selectedIds = GetSelectedCardIds();
            if (selectedIds == null || selectedIds.Count() < 2)
            {
                return false;
            }

            ApprovalProcessSettings approvalProcessSettings = new ApprovalProcessSettings();
            // Make sure all selected items can be "approve all'ed"
            foreach (string id in selectedIds)
            {
                Guid actionItemId = GetActionItemGuidFromCardId(id);
                ApprovalProcessStep aps = new ApprovalProcessStep();
                if (aps.LoadByPrimaryKey(actionItemId))
                {
                    if (ApprovalQueueHelper.CanFastApproveItem(aps,
                        approvalProcessSettings,
                        _localView.ContentLocation.Value,
                        _currentUser))
                    {
                        continue;
                    }
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Prepares the panel for the current action item. A missing id, a step that does not load,
        /// or a step that is no longer current throws out of the constructor. Permission, check-out
        /// and creator problems instead skip the item through SkipCurrentItem with a message.
        /// </summary>
        private void InitCurrentItem()
        {
            Guid? actionItemId = GetCurrentActionItemId();

            if (!actionItemId.HasValue)
            {
                throw new Exception(Properties.Resources.exception_CannotLoadApprovalProcessItem);
            }

            ApprovalProcessStep aps = new ApprovalProcessStep();
            if (!aps.LoadByPrimaryKey(actionItemId.Value))
            {
                throw new Exception(String.Format(Properties.Resources.exception_CannotLoadApprovalProcessItemFormatWithDescription, aps.Id));
            }

            // verify this step is current for this document
            ApprovalProcessStep checkAps = new ApprovalProcessStep();
            // The step is shown only if it is the one now current in its process for its document,
            // so a step already acted on elsewhere is refused.
            checkAps.LoadCurrentStepInProcess(aps.ApprovalProcessId.Value, aps.DocumentId.Value);
            if (checkAps.Id.Value != aps.Id.Value)
            {
                throw new Exception(String.Format(Properties.Resources.exception_CannotLoadApprovalProcessItemFormatWithDescription, aps.Id));
            }

            Document doc = aps.UpToDocumentByDocumentId;
            DocumentVersion docVersionMajor = doc.CurrentVersionMajor;
            docVersionMajor.LoadCurrentMajor(doc.Id.Value);
            DocumentVersionFile docVersionFile = doc.CurrentVersionMajor.DocumentVersionFile;

            _localView.ItemName = ApprovalQueueHelper.GetApprovalQueueItemName(aps, doc.CurrentVersionMajor.DocumentVersionFile);

            // verify current user is still authorized for this document
            DocTypePermission unifiedPermissions = DocTypePermission.GetUnifiedPermissions(doc.DocTypeId.Value, _currentUser.Id.Value, doc.Id.Value);

            ApprovalProcessSettings apSettings = new ApprovalProcessSettings();
            // In the admin queue, the user needs doc-type admin or approval process admin rights
            // in the unified permissions, or must be an administrator. Other grids do not make
            // this check here.
            if (_localView.ContentLocation == TypeOfGrid.AdminApprovalQueue &&
                (!unifiedPermissions.AllowDocTypeAdmin.Value &&
                    !unifiedPermissions.AllowApprovalProcessAdmin.Value &&
                    !_currentUser.IsAdministrator()))
            {
                // skip with msg about not having permisson to approve
                Action.Base.Common.SkipCurrentItem(_localView, actionItemId.Value, Properties.Resources.ap_NoPermissionError);
                return;
            }

            // verify that the file is not checked out (if the setting applies)
            DocumentCheckedOutCollection dcoCollection = doc.DocumentCheckedOutCollectionByDocumentId;
            // Applies only when check-out is allowed and checked-out files are to be hidden. Only
            // the first check-out record is compared, and a file checked out by the current user
            // still proceeds.
            if (dcoCollection.Count > 0 && apSettings.AllowCheckOut && apSettings.HideWhenCheckedOut)
            {
                Guid? dcoUserId = dcoCollection[0].UserId;
                Guid currentUserId = _currentUser.Id.Value;
                if (dcoUserId != currentUserId)
                {
                    // skip with msg about file being checked out
                    Action.Base.Common.SkipCurrentItem(_localView, actionItemId.Value, Properties.Resources.ap_CheckedOutError);
                    return;
                }
            }

            // now we can continue and show the approve action panel
            // determine if we need to ask for the pin
            if (apSettings.RequirePINForApproval && apSettings.PINLength > 0)
            {
                // The PIN field is shown only when PINs are required and a positive PIN length is
                // set.
                _localView.ShowPINInput = true;
            }

            // see what the next member is - if it is a group with the routing type of 
            // "User may select a member from the group on approval"
            // then build a datasource to bind to the single selection list
            // and if the item is original points there, we will allow creator to be selected
            ApprovalProcessMember nextApsProcessMember = new ApprovalProcessMember();
            // The next member is found from the process id and the position of the member that
            // owns this step.
            if (nextApsProcessMember.LoadNextMember(aps.ApprovalProcessId.Value, aps.UpToApprovalProcessMemberByApprovalProcessMemberId.Position.Value))
            {
                Boolean documentHasCreator = docVersionFile.UpToDocumentVersion.UpToDocumentByDocumentId.CreatedByUserId != null && docVersionFile.UpToDocumentVersion.UpToDocumentByDocumentId.UpToUserByCreatedByUserId != null;
                // show msg if creator is the next member and the document was not created by a valid user
                if (nextApsProcessMember.TypeEnum == ApprovalProcessMember.MemberType.Creator && !documentHasCreator)
                {
                    // skip with msg about not having the creator that was set in approval queue
                    Action.Base.Common.SkipCurrentItem(_localView, actionItemId.Value, Properties.Resources.ap_DestinationCreatorNotFoundError);
                }
                else if (nextApsProcessMember.TypeEnum == ApprovalProcessMember.MemberType.Group
                    && nextApsProcessMember.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Single)
                {
                    // A group with single routing needs the approver to pick one group user, so
                    // the picker is bound to that group's users; ApproveItem later requires the
                    // chosen id.
                    _localView.SingleUserList = new OnDemandComboBoxGroupUsersDataSource(nextApsProcessMember.GroupId.Value);
                }
            }

            // get the first changed direction in this process and give a msg saying that it occured
            if (nextApsProcessMember != null)
            {
                ApprovalProcessStepCompletion apsc = new ApprovalProcessStepCompletion();
                // Shows the direction-change message when the first completion recorded for this
                // step was a rejection.
                if (apsc.LoadFirstCompletionByApprovalProcessStep(aps.Id.Value) && apsc.DirectionEnum == ApprovalProcessStepCompletion.DirectionType.Rejection)
                {
                    _localView.DirectionChangeMessage = Properties.Resources.ap_DirectionHasChangedMessage;
                }
            }

            // if a signature will be required, change the text on the submit button
            if (nextApsProcessMember.ApprovalSignatureDefinitionSignatureId != null)
            {
                // If the next member has a signature definition, the submit button reads
                // sign-and-approve.
                _localView.SubmitButtonText = Properties.Resources.button_SIGNANDAPPROVE;
            }
        }

        /// <summary>
        /// Validates and approves one step. Each check throws with a user-facing message, so any
        /// failure stops before Approve is called. The checks run in this order: PIN, destination
        /// user when the next member is a single-routing group, note format, then the required-note
        /// rule.
        /// </summary>
        private void ApproveItem(ApprovalProcessStep aps, ApprovalProcessSettings apSettings)
        {
            // check PIN if required
            if (apSettings.RequirePINForApproval)
            {
                // An empty entry fails without hashing. Otherwise the entry is hashed with
                // SHA1.GetHash and compared with the user's stored PIN, and a successful PIN
                // approval is logged under the Security category.
                if (String.IsNullOrEmpty(_localView.PIN) ||
                    this._currentUser.Pin != SHA1.GetHash(_localView.PIN))
                {
                    throw new Exception(Properties.Resources.ap_PinIncorrect);
                }

                LogHelper.Log("PIN Approval made by " + _currentUser.UserName + " for ApprovalProcessStep " + aps.Id.Value.ToString(), TraceEventType.Information, "Security");
            }

            // dest user (if needed)
            User selDestUser = new User();
            ApprovalProcessMember nextApsProcessMember = new ApprovalProcessMember();
            // Recomputes the next member the same way InitCurrentItem does, so the single-user
            // requirement matches what the panel offered.
            if (nextApsProcessMember.LoadNextMember(aps.ApprovalProcessId.Value, aps.UpToApprovalProcessMemberByApprovalProcessMemberId.Position.Value) &&
                nextApsProcessMember.TypeEnum == ApprovalProcessMember.MemberType.Group &&
                nextApsProcessMember.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Single)
            {
                if (!_localView.SingleUserId.HasValue)
                {
                    throw new Exception(Properties.Resources.ap_SingleUserRequiredError);
                }

                if (!selDestUser.LoadByPrimaryKey(_localView.SingleUserId.Value))
                {
                    throw new Exception(Properties.Resources.ap_UserSelectedCannotBeLoaded);
                }
            }

            // verify note
            string note = _localView.ItemNote;
            // Accepts at most 250 characters, none of them control characters except line feed and
            // carriage return. A 300-character note, or one containing a tab, fails. An empty note
            // passes here and is then judged by the required-note rule.
            Regex matchSqlInjection = new Regex("^[\\P{Cc}\\n\\r]{0,250}$");
            if (!matchSqlInjection.Match(note).Success)
            {
                throw new Exception(Properties.Resources.ap_NoteConstraintMessage);
            }

            // note required?
            if (aps.UpToApprovalProcessByApprovalProcessId.RequireNote.Value &&
                String.IsNullOrEmpty(note))
            {
                throw new Exception(Properties.Resources.ap_NoteRequiredMessage);
            }

            // The admin flag is true only when approving from the admin queue. The selected single
            // user id is passed even when no picker was shown.
            aps.Approve(note,
                _localView.SingleUserId,
                this._currentUser,
                _localView.ContentLocation == TypeOfGrid.AdminApprovalQueue,
                ContentCentralEdition.Workgroup,
                false,
                apSettings);

        }

        public override string Ajax_GetContent(string targetTypeOptional)
        {
            // Built first because both the skipped path and the single-item path pass it to
            // GetContentForContentItemEndCycle.
            string jsDoActionBoxReload = GetActionBoxReloadScript("~/ApprovalQueue/Approve.ascx");

            // skipped?
            if (_localView.SkippedActionItemId != null)
            {
                // An item skipped during InitCurrentItem produces end-of-cycle content without
                // approving anything.
                return GetContentForContentItemEndCycle(jsDoActionBoxReload, false, false, true, false);
            }

            ApprovalProcessSettings apSettings = new ApprovalProcessSettings();

            // Check if approve all is valid right here
            if (_formData[key_ApproveAllRemaining] != null
                && _formData[key_ApproveAllRemaining] == "1" // This is '1' constant or not available at all.
                )
            {
                // Approve-all path: each selected card is loaded, re-checked with
                // CanFastApproveItem and approved. Load failures, refusals and exceptions from
                // ApproveItem are counted as failures and never stop the loop.
                IEnumerable<string> selectedCardIds = GetSelectedCardIds();
                int failedItems = 0;
                int successItems = 0;
                foreach (string cardId in selectedCardIds)
                {
                    Guid actionItemId = GetActionItemGuidFromCardId(cardId);
                    ApprovalProcessStep aps = new ApprovalProcessStep();

                    if (aps.LoadByPrimaryKey(actionItemId))
                    {   
                        if (ApprovalQueueHelper.CanFastApproveItem(aps,
                            apSettings,
                            _localView.ContentLocation.Value,
                            _currentUser))
                        {
                            try
                            {
                                ApproveItem(aps, apSettings);
                                successItems++;
                            }
                            catch
                            {
                                failedItems++;
                            }
                            continue;
                        }
                    }
                    failedItems++;
                }
                
                // Show info modal (without page reload)
                string itemsHandledMessage = String.Format(Properties.Resources.action_approve_ItemsHandledMessageFormat, successItems);
                // For example, five cards with three approved and two refused give the handled
                // message for 3 followed by the not-handled message for 2. With no failures, the
                // second part is empty.
                string itemsNotHandledMessage = failedItems > 0 ? String.Format(Properties.Resources.action_approve_ItemsNotHandledMessageFormat, failedItems) : string.Empty;
                
                string theMessage = itemsHandledMessage + " " + itemsNotHandledMessage;

                // Closing the result box reloads the current page, and the action box is hidden
                // before the box is shown.
                string okJsFunction = "function() { " + Core.Ajax_GetReloadCurrentPageFunctionString() + " }";

                return HtmlHelper.GetScriptElementAsString(
                    "actionbox_hide();" +
                    Core.Ajax_GetShowInfoMessageBoxWithCloseFunctionScriptContent(
                        Properties.Resources.approve_ApproveResults,
                        theMessage, string.Empty, Properties.Resources.button_CLOSE,
                        okJsFunction));
            }
            else
            {
                // get aps
                Guid? actionItemId = GetCurrentActionItemId();
                // Single-item path: a missing or unloadable step throws here, and any failed check
                // inside ApproveItem propagates to the caller.
                if (!actionItemId.HasValue)
                {
                    throw new Exception(Properties.Resources.exception_CannotLoadApprovalProcessItem);
                }

                ApprovalProcessStep aps = new ApprovalProcessStep();
                if (!aps.LoadByPrimaryKey(actionItemId.Value))
                {
                    throw new Exception(String.Format(Properties.Resources.exception_CannotLoadApprovalProcessFormat, actionItemId));
                }

                // Call the approve member for is single item
                ApproveItem(aps, apSettings);

                // Check and get close window content
                bool? closeWindowOnAction = Dravobex.ContentCentral.WebUI.Action.Base.Common.GetCloseWindowOnActionCompletionFromCollection(_formData);
                // When the form asks to close the window on completion, as the approve link
                // redirect from the queue page does, a quicklink completion message replaces the
                // usual end-of-cycle content.
                if (closeWindowOnAction.HasValue && closeWindowOnAction.Value)
                {
                    return ApprovalQueueHelper.Ajax_GetContentForQuicklinkApprovalOrRejection(Properties.Resources.md_MessageBox_Title_DocumentApproved);
                }

                // Content item end cycle
                bool? isContentCardAction = KeyValueUtility.GetIsContentCardActionFromCollection(_formData);
                // The end-of-cycle content is built before the item is removed from the
                // collection. The last flag marks whether the action started from a content card.
                string toReturn = GetContentForContentItemEndCycle(jsDoActionBoxReload, true, true, true, isContentCardAction.HasValue && isContentCardAction.Value);

                // Remove item from collection
                if (_localView.ContentItemId.HasValue)
                {
                    // The removal result is ignored, and the prepared content is returned either
                    // way.
                    ContentItemHelper.RemoveContentItemFromCollectionAndReturnSuccess(_localView.ContentItemId.Value, this._formData);
                }

                return toReturn;
            }
        }
        
        private ApproveAndRejectView_I _localView { get; set; }
    }
}
