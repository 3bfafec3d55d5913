/*
 * Removes one or more of the user's favorites and reports the result as a script. On a normal
 * load, the constructor sets the item count text and, when a single card's item id is known, adds
 * that id to the confirm button's form data. The AJAX call then handles either that one id or
 * every selected card. Each item is permission-checked and marked for removal in one shared
 * collection, which is saved once at the end, and per-item failures are gathered into an
 * HTML-encoded error report.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.Base.Utility;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using EntitySpaces.Interfaces;
using Dravobex.ASPNET.Controls.MaterialDesign;

namespace Dravobex.ContentCentral.WebUI.Favorites
{
    using Dravobex.ContentCentral.WebUI.Properties;
    public class RemovePresenter : LocalUserControlMaterialDesignPresenter
	{
		protected RemoveView_I _localView { get; set; }

		protected bool ActionIsForSingleItem
		{
			get
			{
				// True for a remove started from one card, or when exactly one item is selected.
				return _localView.ContentItemId.HasValue || GetTotalActionItems() == 1;
			}
		}

		protected bool ActionIsBasedOnSelectedItems
		{
			get
			{
				return !_localView.ContentItemId.HasValue;
			}
		}

		public RemovePresenter(RemoveView_I view, NameValueCollection formData = null, bool isAjax = false)
			: base(view, formData, isAjax)
		{
			_localView = view;
			if (!isAjax)
			{						
				// A single item passes 1 so the text is built for one item; otherwise the
				// no-argument overload is used.
				if (ActionIsForSingleItem)
				{
					_localView.ItemsTotalText = GetItemsTotalText(1);
				}
				else
				{
					_localView.ItemsTotalText = GetItemsTotalText();
				}

				if (_localView.ContentItemId.HasValue)
				{
					_localView.AdditionalFormDataOnConfirmButtonClick = KeyValueUtility.GetFormDataForContentItemId(_localView.ContentItemId.Value);
				}
				
				InitializeView();
			}
		}

		protected void InitializeView()
		{
			// The bulk wording replaces the view's texts only for several items, while a single
			// item keeps the view's own texts.
			if (!ActionIsForSingleItem)
			{
				_localView.SubmitButtonText = Resources.button_REMOVEALL;
				_localView.ConfirmationMessage = Resources.favorites_confirmRemoveItems;
			}
		}

		/// <summary>
		/// On failure the favorite is detached again so the final Save skips it. The name, or the
		/// id when no name was found yet, goes into the error report with the message. A null
		/// result from RemoveNoSave still counts as handled.
		/// </summary>
		private void ProcessItem(ref string errorReport, ref int itemsNotRemoved, UserDocumentFavoriteCollection favorites, List<Guid> successfullyHandledContentItemAndCardIds, Guid userDocumentFavoriteId)
		{
			string itemName = string.Empty;
			UserDocumentFavorite userDocumentFavorite = null;
			try
			{
				itemName = FavoritesHelper.EnsurePermissionAndReturnItemName(userDocumentFavoriteId, _localView.AuthenticatedUser_Id.Value);
				userDocumentFavorite = FavoritesHelper.RemoveNoSave(userDocumentFavoriteId);
				if (userDocumentFavorite != null)
				{
					favorites.AttachEntity(userDocumentFavorite);
				}
				successfullyHandledContentItemAndCardIds.Add(userDocumentFavoriteId);
			}
			catch (Exception ex)
			{
				try
				{
					if (userDocumentFavorite != null)
					{
						favorites.DetachEntity(userDocumentFavorite);
					}
				}
				catch
				{
					//don't care
				}
				errorReport = errorReport
						      + HttpUtility.HtmlEncode(!string.IsNullOrEmpty(itemName) ? itemName : userDocumentFavoriteId.ToString())
				              + ": "
				              + HttpUtility.HtmlEncode(ex.Message)
				              + "<br />";
				itemsNotRemoved++;
			}
		}
		
		public override string Ajax_GetContent(string targetTypeOptional)
		{
			string errorReport = string.Empty;
			int itemsNotRemoved = 0;
			UserDocumentFavoriteCollection favorites = new UserDocumentFavoriteCollection();
			List<Guid> successfullyHandledContentItemAndCardIds = new List<Guid>();

			// Save all changes after processing all documents instead of after each document.
			// This will provide much faster performance for making database changes.
			if (_localView.ContentItemId.HasValue) 	//Remove from within a card
			{
				ProcessItem(ref errorReport, ref itemsNotRemoved, favorites, successfullyHandledContentItemAndCardIds, _localView.ContentItemId.Value);
			}
			else
			{
				IEnumerable<string> selectedCardIds = GetSelectedCardIds();
				foreach (string id in selectedCardIds)
				{
					Guid userDocumentFavoriteId = GetActionItemGuidFromCardId(id);
					ProcessItem(ref errorReport, ref itemsNotRemoved, favorites, successfullyHandledContentItemAndCardIds, userDocumentFavoriteId);
				}
			}

			// Saving is skipped when nothing succeeded. For example, with three selected and one
			// failed, two are saved in one call and the message reports 2 handled and 1 not
			// handled.
			if (successfullyHandledContentItemAndCardIds.Count > 0)
			{
				favorites.Save();
			}
			
			string msg = string.Format(Resources.msg_Remove_ItemsHandledMessageFormat, successfullyHandledContentItemAndCardIds.Count);

			string remSuc = itemsNotRemoved > 0 ? string.Format(Resources.msg_Remove_ItemsNotHandledMessageFormat, itemsNotRemoved) : string.Empty;
			string finalCombinedReport = msg + " " + remSuc;
			// Both reports are JavaScript-string encoded before being placed inside the single
			// quotes of the call.
			string script = "\r\nfavorites_action_displayFinalReport('" + HttpUtility.JavaScriptStringEncode(finalCombinedReport) + "','" + HttpUtility.JavaScriptStringEncode(errorReport) + "',true);";
			return HtmlHelper.GetScriptElementAsString(script);
		}
	}
}
