/*
 * Check-out and check-in view contracts. A skippable base takes the item name. The check-out view
 * switches between a normal check-out and an item already checked out by another user, and it
 * reports whether to send check-in requests to the admin or the user.
 */
using System;
using System.Web;

namespace Dravobex.ContentCentral.WebUI.Action
{
    public enum CheckInViewType { CheckIn }

    public interface CheckOutInView_I : Base.ISkippableActionView, WebUI.Base.IUserControlViewBase
    {
        // Data-In

        string ItemName { set; }
    }

    public enum CheckOutViewType { CheckOut, AlreadyCheckedOutByAnotherUser }

    public interface CheckOutView_I : CheckOutInView_I
    {
        // Data-in

        CheckOutViewType ViewType { set; }
        bool ShowSendCheckInRequestToAdmin { set; }

        // Data-out

        bool SendCheckInRequestToAdmin { get; }
        bool SendCheckInRequestToUser { get; }

        // UI controls

        bool UndoButtonIsVisible { set; }
        bool SubmitButtonIsVisible { set; }
    }
}
