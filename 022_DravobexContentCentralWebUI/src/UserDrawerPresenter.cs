/*
 * Sets which user drawer entries show, and the unread message count, for the current user on a
 * normal load. Ajax requests and requests without a current user change nothing. Guests get their
 * entries hidden and stop there, so only signed-in non-guest users reach the account security
 * entry and the message count.
 */
using System.Collections.Specialized;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;

namespace Dravobex.ContentCentral.WebUI
{
    /// <summary>
    /// Fills the user drawer: the unread-messages bubble, and for guests only help (they have no
    /// options, address book, messages or account of their own).
    /// </summary>
    public class UserDrawerPresenter : LocalUserControlMaterialDesignPresenter
    {
        private UserDrawerView_I _localView { get; set; }

        public UserDrawerPresenter(UserDrawerView_I view, NameValueCollection formData = null, bool isAjax = false)
            : base(view, formData, isAjax)
        {
            _localView = view;

            if (isAjax || _currentUser == null)
            {
                return;
            }

            if (_currentUser.IsGuest)
            {
                _localView.OptionsIsVisible = false;
                _localView.AddressBookIsVisible = false;
                _localView.MessagesIsVisible = false;
                _localView.DefaultDocTypesIsVisible = false;
                _localView.DownloadsIsVisible = false;
                _localView.EventViewerIsVisible = false;
                _localView.FieldsIsVisible = false;
                _localView.AccountSecurityIsVisible = false;
                return;
            }

            _localView.AccountSecurityIsVisible = true;
            int unreadMessages = UserMessageCollection.GetCount(_currentUser.Id.Value, true);
            // A count of zero leaves the bubble content unset, so no number is written into it.
            if (unreadMessages > 0)
            {
                _localView.MessagesBubbleContent = unreadMessages.ToString();
            }
        }
    }
}
