using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;

namespace Dravobex.ContentCentral.WebUI.AddressBook
{
	using Dravobex.ContentCentral.WebUI.Properties;
	/// <summary>
	/// Confirms and deletes one address book entry, or every selected card, after checking each
	/// belongs to the current user; all deletions are saved together.
	/// </summary>
	public class DeletePresenter : LocalUserControlMaterialDesignPresenter
	{
		protected DeleteView_I _localView { get; set; }

		public DeletePresenter(DeleteView_I view, NameValueCollection formData = null, bool isAjax = false)
			: base(view, formData, isAjax)
		{
			_localView = view;
			// Ajax calls only run the deletion; the confirmation is set up when the page renders.
			if (!isAjax)
			{
				bool single = _localView.ContentItemId.HasValue || GetTotalActionItems() == 1;
				_localView.ItemsTotalText = single ? GetItemsTotalText(1) : GetItemsTotalText();
				if (!single)
				{
					_localView.ConfirmationMessage = Resources.action_delete_confirmDeleteItems;
				}
				if (_localView.ContentItemId.HasValue)
				{
					// The id goes back with the confirm click for the single-item path.
					_localView.AdditionalFormDataOnConfirmButtonClick = KeyValueUtility.GetFormDataForContentItemId(_localView.ContentItemId.Value);
				}
			}
		}

		/// <summary>
		/// Marks one entry deleted in the shared collection; a refused or missing entry adds an
		/// HTML-encoded line to the report instead.
		/// </summary>
		private void ProcessItem(ref string errorReport, ref int itemsNotDeleted, UserAddressBookItemCollection items, List<Guid> deletedIds, Guid itemId)
		{
			string itemName = string.Empty;
			try
			{
				var item = new UserAddressBookItem();
				if (!item.LoadByPrimaryKey(itemId))
				{
					throw new Exception(Resources.addressbook_NoPermissionError);
				}
				itemName = AddressBookHelper.EnsurePermissionAndReturnItemNameXssSafe(item, _localView.AuthenticatedUser_Id.Value);
				AddressBookHelper.DeleteNoSave(item);
				items.AttachEntity(item);
				deletedIds.Add(itemId);
			}
			catch (Exception ex)
			{
				// The name is already XSS-safe; the id is the fallback when it was not reached.
				errorReport = errorReport
					+ (!string.IsNullOrEmpty(itemName) ? itemName : itemId.ToString())
					+ ": "
					+ HttpUtility.HtmlEncode(ex.Message)
					+ "<br />";
				itemsNotDeleted++;
			}
		}

		public override string Ajax_GetContent(string targetTypeOptional)
		{
			string errorReport = string.Empty;
			int itemsNotDeleted = 0;
			var items = new UserAddressBookItemCollection();
			var deletedIds = new List<Guid>();

			if (_localView.ContentItemId.HasValue)
			{
				ProcessItem(ref errorReport, ref itemsNotDeleted, items, deletedIds, _localView.ContentItemId.Value);
			}
			else
			{
				foreach (string cardId in GetSelectedCardIds())
				{
					ProcessItem(ref errorReport, ref itemsNotDeleted, items, deletedIds, GetActionItemGuidFromCardId(cardId));
				}
			}

			if (deletedIds.Count > 0)
			{
				items.Save();
			}

			string report = string.Format(Resources.action_delete_ItemsHandledMessageFormat, deletedIds.Count)
				+ (itemsNotDeleted > 0 ? " " + string.Format(Resources.action_delete_ItemsNotHandledMessageFormat, itemsNotDeleted) : string.Empty);
			string script = "\r\naddressbook_action_displayFinalReport('" + HttpUtility.JavaScriptStringEncode(report) + "','" + HttpUtility.JavaScriptStringEncode(errorReport) + "',true);";
			return HtmlHelper.GetScriptElementAsString(script);
		}
	}
}
