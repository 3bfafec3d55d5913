/*
 * Undoes the checkout of the current action item in a checkout/check-in action box. The base class
 * calls one of the InitCurrentItemAction hooks according to the item's checkout state. Those hooks
 * skip items that are not checked out, and items checked out to someone else when the user may not
 * undo them. Ajax_GetContent then either ends the cycle for a skipped item or performs the undo,
 * and returns end-of-cycle content whose flags depend on whether the box sits in the
 * LinkedContentGrid.
 */
using Dravobex.ContentCentral.WebUI.Action;
using Dravobex.ContentCentral.WebUI.Action.Base;
using Dravobex.ContentCentral.BusinessObjects;
using System;
using System.Collections.Specialized;
using System.Web.UI;
using Common = Dravobex.ContentCentral.WebUI.Action.Base.Common;

namespace Dravobex.ContentCentral.WebUI.CheckedOut
{
	public class UndoPresenter : CheckOutInPresenterBase<UndoView_I>
	{
		public UndoPresenter(UndoView_I view, NameValueCollection? formData = null, bool isAjax = false)
			: base(view, formData, isAjax)
		{
		}

		#region CheckOutInPresenterBase methods
		/// <summary>
		/// An item that is not checked out has nothing to undo, so it is skipped with a message.
		/// </summary>
		protected override void InitCurrentItemAction_NotCheckedOut(Guid actionItemId, bool isOnApprovalProcessAndCheckoutNotAllowed)
		{
			Common.SkipCurrentItem(_localView, actionItemId, Properties.Resources.action_checkin_DocumentNotCheckedOut);
		}

		/// <summary>
		/// Nothing to prepare: the user's own checkout goes straight to the undo.
		/// </summary>
		protected override void InitCurrentItemAction_CheckedOutToCurrentUser(Guid actionItemId)
		{
		}

		protected override void InitCurrentItemAction_CheckedOutToAnotherUser(Guid actionItemId, Guid checkedOutToUserId, bool currentUserCanUndoCheckOut)
		{
			var checkedOutToUser = new User();
			bool hasUser = checkedOutToUser.LoadByPrimaryKey(checkedOutToUserId);
			// If the user record cannot be loaded, the message shows the raw GUID instead of the
			// domain user name.
			string checkedOutToUserIdentifier = hasUser ? checkedOutToUser.DomainUserName : checkedOutToUserId.ToString();

			// With permission the item is not skipped; the message only warns that the undo
			// affects another user's checkout.
			if (currentUserCanUndoCheckOut)
				_localView.SkipMessage = string.Format(Properties.Resources.action_checkin_CheckedOutByUserFormat, checkedOutToUserIdentifier);
			else
				Common.SkipCurrentItem(_localView, actionItemId, string.Format(Properties.Resources.action_checkoutin_NoPermissionError, checkedOutToUserIdentifier));
		}
		#endregion CheckOutInPresenterBase methods

		#region Privates
		private void UndoCheckOutOnItem()
		{
			var docInfo = GetDocInfoForCurrentActionItem();
			CheckOutAndCheckInHelper.UndoCheckOut(docInfo, _currentUser, _localView.ContentLocation);
		}
		#endregion Privates

		#region Methods: Public
		/// <summary>
		/// This method performs the actual action and displays the HTML to be embedded on the calling page
		/// </summary>
		public override string Ajax_GetContent(string targetTypeOptional)
		{
			string scriptSrc = GetActionBoxReloadScript("~/CheckedOut/Undo.ascx");

			// A skipped item is never undone, so the second argument is false.
			if (_localView.SkippedActionItemId != null)
			{
				if (_localView.ContentLocation != null)
				{
					// Location is compared by its string form; the grid case sets the fourth flag
					// true.
					if (_localView.ContentLocation.ToString() == "LinkedContentGrid")
						return GetContentForContentItemEndCycle(scriptSrc, false, false, true, false);
				}

				return GetContentForContentItemEndCycle(scriptSrc, false, false, false, false);
			}

			// Actually do the undo
			UndoCheckOutOnItem();

			// Reached only after the undo has run, so the second argument is true.
			if (_localView.ContentLocation != null)
			{
				if (_localView.ContentLocation.ToString() == "LinkedContentGrid")
					return GetContentForContentItemEndCycle(scriptSrc, true, true, true, false);
			}

			return GetContentForContentItemEndCycle(scriptSrc, true, false, false, false);
		}
		#endregion Methods: Public
	}
}
