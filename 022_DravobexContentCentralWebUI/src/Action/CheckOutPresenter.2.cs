/*
 * Runs the check-out action box for one content item. The InitCurrentItemAction_ overrides set
 * view flags for an item that is free, held by the current user, or held by another user. Each
 * either marks the item skipped with a message or switches the view to the check-out form.
 * Ajax_GetContent then branches on the posted submitButton value: "Undo" and "RequestCheckIn" call
 * their helper methods, and any other value checks the item out. A check-out returns scripts that
 * start a download of the item through the action router.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Action.Base;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Common = Dravobex.ContentCentral.WebUI.Action.Base.Common;

namespace Dravobex.ContentCentral.WebUI.Action
{
    using Dravobex.ContentCentral.WebUI.Properties;
    public class CheckOutPresenter : CheckOutInPresenterBase<CheckOutView_I>
    {
        public CheckOutPresenter(CheckOutView_I view, NameValueCollection formData = null, bool isAjax = false ) 
            : base(view, formData, isAjax)
        {
        }

        /// <summary>
        /// The approval-process test runs before the check-out limit, so an item blocked by both
        /// shows the approval message.
        /// </summary>
        protected override void InitCurrentItemAction_NotCheckedOut(Guid actionItemId, bool isOnApprovalProcessAndCheckoutNotAllowed)
        {
            if (isOnApprovalProcessAndCheckoutNotAllowed)
            {
                Common.SkipCurrentItem(_localView, actionItemId, Resources.action_checkout_DocumentOnApprovalProcess);
                return;
            }

            if (!DocumentCheckedOut.CanUserCheckOutByCheckOutLimit(_currentUser))
            {
                Common.SkipCurrentItem(_localView, actionItemId, Resources.action_checkout_LimitReached);
                return;
            }

            _localView.ViewType = CheckOutViewType.CheckOut;
        }

        protected override void InitCurrentItemAction_CheckedOutToCurrentUser(Guid actionItemId)
        {
            // The undo button stays visible although the item is skipped, so the holder can still
            // undo from this box.
            _localView.UndoButtonIsVisible = true;

            Common.SkipCurrentItem(_localView, actionItemId, Resources.action_checkout_AlreadyCheckedOutByCurrentUser);
        }

        protected override void InitCurrentItemAction_CheckedOutToAnotherUser(Guid actionItemId, Guid checkedOutToUserId, bool currentUserCanUndoCheckOut)
        {
            _localView.ViewType = CheckOutViewType.AlreadyCheckedOutByAnotherUser;

            User checkedOutToUser = new User();
            // Falls back to the holder's raw Guid text when no user record loads.
            bool userFound = checkedOutToUser.LoadByPrimaryKey(checkedOutToUserId);
            string userName = userFound
                ? checkedOutToUser.DomainUserName
                : checkedOutToUserId.ToString();
            // Users allowed to undo get the undo button; everyone else gets the option to ask an
            // administrator for check-in.
            if (currentUserCanUndoCheckOut)
            {
                _localView.UndoButtonIsVisible = true;
            }
            else
            {
                _localView.ShowSendCheckInRequestToAdmin = true;
            }

            Common.SkipCurrentItem(_localView, actionItemId, string.Format(Resources.action_checkout_AlreadyCheckedOutByUserFormat, userName));
        }

        void SendCheckOutRequestsForItem()
        {
            DocIdDocInfo docInfo = GetDocInfoForCurrentActionItem();
            CheckOutAndCheckInHelper.SendCheckOutRequestsForDocument(docInfo, _currentUser, _localView.SendCheckInRequestToUser, _localView.SendCheckInRequestToAdmin);
        }

        void CheckOutItem()
        {
            DocIdDocInfo docInfo = GetDocInfoForCurrentActionItem();
            // ContentLocation is passed as the grid type, so opening from the approval queue lets
            // the queue-edit permission apply.
            CheckOutAndCheckInHelper.CheckOutDocument(docInfo, _currentUser, _localView.ContentLocation);
        }

        void UndoCheckOutOnItem()
        {
            DocIdDocInfo docInfo = GetDocInfoForCurrentActionItem();
            CheckOutAndCheckInHelper.UndoCheckOut(docInfo, _currentUser, _localView.ContentLocation);
        }

        public override string Ajax_GetContent(string targetTypeOptional)
        {
            // Any other value, including a missing one, does nothing here and leads to a check-out
            // further down.
            switch (_formData["submitButton"])
            {
                case "Undo":
                    UndoCheckOutOnItem();
                    break;
                case "RequestCheckIn":
                    SendCheckOutRequestsForItem();
                    break;
            }

            string refreshScript = GetActionBoxReloadScript("~/Action/CheckOut.ascx");

            // With a skipped item id set, the cycle ends with the refresh script and the item is
            // not checked out.
            if (_localView.SkippedActionItemId != null)
            {
                return GetContentForContentItemEndCycle(refreshScript, false, false, false, false);
            }

            string submit = _formData["submitButton"];
            if (submit != "Undo" && submit != "RequestCheckIn")
            {
                CheckOutItem();
                
                // The end-of-cycle content is JavaScript-string-encoded so it fits inside the
                // single-quoted argument of the callback script.
                string downloadScript = GetContentForContentItemEndCycle(refreshScript, true);
                string escapedDownloadScript = System.Web.HttpUtility.JavaScriptStringEncode(downloadScript);
                string downloadInitiationCompleteScript = $"action_checkout_initializeDownloadInitiationCompleteCallback('{escapedDownloadScript}')";
                var downloadParams = new[]
                {
                    new KeyValuePair<string, string>("__contentItemGuid", _localView.ActionItemId.ToString())
                };
                // Returns two script elements: the callback registration, then a load of the
                // action router download action with the item's Guid as __contentItemGuid.
                return HtmlHelper.GetScriptElementAsString(downloadInitiationCompleteScript)
                    + HtmlHelper.GetScriptElementAsString(Core.Ajax_GetLoadActionBoxUserControlString("~/Action/ActionRouter.ascx" + ActionRouterHelper.GetQueryStringForActionRouterAction(ActionRouterHelper.ActionRouterAction.download, downloadParams), ""));
            }

            // Reached for Undo and RequestCheckIn after their helper calls.
            return GetContentForContentItemEndCycle(refreshScript, true);
        }
    }
}
