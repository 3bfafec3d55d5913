/*
 * Two work-queue contracts. The assignment view extends ISkippableActionView with captions,
 * send-to-my-queue and short-link choices, typed email addresses, and user, group and address-book
 * combo boxes. A separate expiration contract covers a never-expires flag, a time multiplier, an
 * optional interval and their visibility.
 */
using Dravobex.ContentCentral.WebUI.Action.Base;
using Dravobex.ContentCentral.WebUI.Base;
using CCControls = Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;

namespace Dravobex.ContentCentral.WebUI.WorkQueue {

	public interface AssignView_I : ISkippableActionView {
		string ItemName { set; }
		string Title { set; }
		string SubmitButtonLabelText { set; }
		string SubmitAllButtonLabelText { set; }
		bool SendToMyQueueIsVisible { set; }
		bool SendToMyQueue { get; }
		bool ShortLinkOnly { get; }
		bool ShortLinkOnlyIsVisible { set; }
		string ShortLink { set; }

		string AssignmentType { set; }

		bool EmailAddressesAreVisible { set; }
		string EmailAddresses { get; }
		bool AllowAssignAll { set; }

		/// <summary>
		/// Return client element ids for the three recipient lists that the three data-source
		/// setters below fill.
		/// </summary>
		string GetIdForUserList();
		string GetIdForGroupList();
		string GetIdForAddressBookList();

		void SetUserListDataSource(CCControls.IOnDemandComboBoxDataSource dataSource);
		void SetGroupListDataSource(CCControls.IOnDemandComboBoxDataSource dataSource);
		void SetAddressBookListDataSource(CCControls.IOnDemandComboBoxDataSource dataSource);
	}

	/// <summary>
	/// Stands alone, derived from no view base; TimeInterval is nullable, so no interval may be
	/// chosen.
	/// </summary>
	public interface IExpirationView {
		bool NeverExpiresIsVisible { set; }
		bool NeverExpires { set; get; }
		bool TimeControlsAreVisible { set; }
		string TimeMultiplier { set; get; }
		string MaxExpiresInLabelText { set; }
		bool MaxExpiresInLabelIsVisible { set; }
		BusinessObjects.WorkQueueIntervalType? TimeInterval { set; get; }
		CCControls.IOnDemandComboBoxDataSource TimeIntervalDataSource { set; }
	}
}
