using System;
using System.Collections.Specialized;
using System.Linq;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;

namespace Dravobex.ContentCentral.WebUI.Action.Base
{
	using Dravobex.ContentCentral.WebUI.Properties;
	/// <summary>
	/// Base for delete presenters: on the first (non-Ajax) load it gathers the items to delete,
	/// lets the derived presenter count the ones it may not delete, and fills the confirmation.
	/// </summary>
	public abstract class DeletePresenterBase : LocalUserControlMaterialDesignPresenter
	{
		protected DeleteView_I _localView { get; set; }

		protected DeletePresenterBase(DeleteView_I view, NameValueCollection formData = null, bool isAjax = false)
			: base(view, formData, isAjax)
		{
			_localView = view;

			if (!isAjax)
			{
				bool isSingle;
				Guid[] contentItemIds = GetContentItemIds(out isSingle);

				int totalItemsDisallowed;
				Constructor_HandleContentItems(contentItemIds, out totalItemsDisallowed);

				_localView.ItemsTotalText = GetItemsTotalText(isSingle ? 1 : contentItemIds.Length);
				_localView.ConfirmationMessage = (isSingle ? ConfirmationMessageSingular : ConfirmationMessagePlural)
					+ ((totalItemsDisallowed > 0) ? "<br />" + string.Format(Resources.action_delete_ItemsDisallowedMessageFormat, totalItemsDisallowed) : string.Empty);

				if (_localView.ContentItemId.HasValue)
				{
					// The id goes back with the confirm click, so the Ajax delete takes the
					// single-item path.
					_localView.AdditionalFormDataOnConfirmButtonClick = KeyValueUtility.GetFormDataForContentItemId(_localView.ContentItemId.Value);
				}
			}
		}

		/// <summary>
		/// Called on the first load with the items to delete; returns how many of them the current
		/// user may not delete.
		/// </summary>
		protected abstract void Constructor_HandleContentItems(Guid[] contentItemIds, out int totalItemsDisallowed);

		protected abstract string ConfirmationMessageSingular { get; }

		protected abstract string ConfirmationMessagePlural { get; }

		/// <summary>
		/// The opened item when there is one (single), otherwise the selected cards.
		/// </summary>
		protected Guid[] GetContentItemIds(out bool isSingle)
		{
			if (_localView.ContentItemId.HasValue)
			{
				isSingle = true;
				return new Guid[] { _localView.ContentItemId.Value };
			}

			isSingle = false;
			return GetSelectedCardIds().Select(GetActionItemGuidFromCardId).ToArray();
		}
	}
}
