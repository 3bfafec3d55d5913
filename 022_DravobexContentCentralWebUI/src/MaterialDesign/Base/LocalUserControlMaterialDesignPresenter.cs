/*
 * Supports action boxes that work through the cards a user selected on a list, one item at a time.
 * Selected cards are read from form keys matching the card checkbox pattern, in reverse form
 * order. GetCurrentAndNextActionItem picks the current item and the one after it from the view's
 * ids and that list. After an item is handled, GetContentForContentItemEndCycle builds the script
 * that advances to the next item, deselects or removes the card, or hides the box and reloads the
 * page. GetDocumentIdFromIdByContentLocation turns an action item id into a document id according
 * to the grid it came from.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.SessionState;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.Base
{
	using Dravobex.ContentCentral.WebUI.Properties;
	public class LocalUserControlMaterialDesignPresenter : MaterialDesignPresenter
	{
		public User _currentUser { get; private set; }

		#region Action Item Handling
		/// <summary>
		/// Matches keys such as card_&lt;36 hex digits or dashes&gt;_selector_checkbox and captures
		/// the middle part as "guid".
		/// </summary>
		private Regex RegexForSelectedCards = new Regex("^card_(?<guid>[0-9A-Fa-f\\-]{36}?)_selector_checkbox$");

		public LocalUserControlMaterialDesignPresenter(Dravobex.ContentCentral.WebUI.Base.IUserControlViewBase view, System.Collections.Specialized.NameValueCollection formData = null, bool isAjax = false)
			: base(view, formData, isAjax)
		{
			if (view != null && formData != null) view._formData = formData;

			if (view != null)
			{
				SetCurrentUser();
			}
		}

		/// <summary>
		/// Sets the user to null when the authenticated user id loads no record.
		/// </summary>
		private void SetCurrentUser()
		{
			User u = new User();
			if (u.LoadByPrimaryKey((_view as Dravobex.ContentCentral.WebUI.Base.IUserControlViewBase).AuthenticatedUser_Id.Value))
			{
				this._currentUser = u;
			}
			else
			{
				this._currentUser = null;
			}
		}

		/// <summary>
		/// Text is returned only for more than one item; a count of 1 gives null.
		/// </summary>
		protected string GetItemsRemainText()
		{
			int count = GetTotalActionItems();
			if (count > 1)
			{
#pragma warning disable S3220 // Method calls should not resolve ambiguously to overloads with "params"
				return String.Format(Resources.actionbox_ItemsRemainFormat, count);
#pragma warning restore S3220 // Method calls should not resolve ambiguously to overloads with "params"
			}
			return null;
		}
		/// <summary>
		/// An override replaces the counted total; totals of 1 or less give null.
		/// </summary>
		protected string GetItemsTotalText(int? itemTotalOverride = null)
		{
			int totalCount = itemTotalOverride.HasValue ? itemTotalOverride.Value : GetTotalActionItems();
#pragma warning disable S3220 // Method calls should not resolve ambiguously to overloads with "params"
			if (totalCount > 1) return String.Format(Resources.actionbox_ItemsTotalFormat, totalCount);
#pragma warning restore S3220 // Method calls should not resolve ambiguously to overloads with "params"
			return null;
		}
		/// <summary>
		/// When a next item exists, this counts every selected card key; otherwise it returns 1.
		/// For example, three selected cards with a next item give 3, and the last remaining item
		/// gives 1.
		/// </summary>
		protected int GetTotalActionItems()
		{
			GetCurrentAndNextActionItem(out Guid? nextActionItemId);
			if (nextActionItemId != null)
			{
				IEnumerable<string> keys = _formData.Cast<string>();
				Regex regex = new Regex("^card_(?<guid>[0-9A-Fa-f\\-]{36}?)_selector_checkbox$");
				IEnumerable<string> selectedCards = keys.Where(x => regex.IsMatch(x));

				return selectedCards.Count();

			}
			return 1;
		}

		/// <summary>
		/// Returns the matching form keys in reverse of their form order. The result is lazy and is
		/// re-evaluated on each enumeration.
		/// </summary>
		protected IEnumerable<string> GetSelectedCardIds()
		{
			IEnumerable<string> keys = _formData.Cast<string>();
			keys = keys.Reverse();

			IEnumerable<string> selectedCards = keys.Where(k => RegexForSelectedCards.IsMatch(k));
			return selectedCards;
		}

		/// <summary>
		/// The key must match the card pattern; otherwise the empty capture makes the Guid
		/// constructor throw.
		/// </summary>
		protected Guid GetActionItemGuidFromCardId(string cardIdToProcess)
		{
			return new Guid(RegexForSelectedCards.Match(cardIdToProcess).Groups["guid"].Value);
		}

		/// <summary>
		/// On non-Ajax requests, non-null current and next ids are written back to the view; null
		/// values leave the view's ids untouched.
		/// </summary>
		protected Guid? GetCurrentActionItemId()
		{
			Guid? actionItemId = GetCurrentAndNextActionItem(out Guid? nextActionItemId);
			if (!_isAjax)
			{
				Dravobex.ContentCentral.WebUI.Base.IUserControlViewBase localView = (Dravobex.ContentCentral.WebUI.Base.IUserControlViewBase)_view;
				if (actionItemId != null) localView.ActionItemId = actionItemId;
				if (nextActionItemId != null) localView.NextActionItemId = nextActionItemId;
			}

			return actionItemId;
		}

		/// <summary>
		/// Priority: on Ajax, the view's stored ActionItemId. Otherwise the open ContentItemId,
		/// then NextActionItemId if a selected key still contains it, with the next card taken from
		/// the key after it. A SkippedActionItemId found among the keys drops every key up to and
		/// including it. If no item is chosen yet, the first remaining key is current and the key
		/// after it is next. Example: keys A, B, C with next id B give current B and next C.
		/// </summary>
		private Guid? GetCurrentAndNextActionItem(out Guid? nextActionItemId)
		{
			IEnumerable<string> selectedCards = GetSelectedCardIds();
			Guid? actionItemId = null;
			string nextCardId = null;
			Dravobex.ContentCentral.WebUI.Base.IUserControlViewBase localView = (Dravobex.ContentCentral.WebUI.Base.IUserControlViewBase)_view;
			nextActionItemId = null;

			if (_isAjax && localView.ActionItemId != null)
			{
				actionItemId = localView.ActionItemId.Value;
			}
			else if (localView.ContentItemId != null)
			{
				actionItemId = localView.ContentItemId.Value;
			}
			else if (localView.NextActionItemId != null && selectedCards.Where(k => k.Contains(localView.NextActionItemId.Value.ToString())).Count() > 0)
			{
				actionItemId = localView.NextActionItemId.Value;
				nextCardId = selectedCards.SkipWhile(k => !k.Contains(localView.NextActionItemId.Value.ToString())).Skip(1).FirstOrDefault();
			}
			// if user clicked on a different item, let's get rid of items in the queue from here up to where they clicked
			else if (localView.SkippedActionItemId != null && selectedCards.Where(k => k.Contains(localView.SkippedActionItemId.Value.ToString())).Count() > 0)
			{
				selectedCards = selectedCards.SkipWhile(k => !k.Contains(localView.SkippedActionItemId.Value.ToString())).Skip(1);
			}

			// otherwise we get here:
			if (actionItemId == null)
			{
				string cardIdToProcess = null;
				cardIdToProcess = selectedCards.FirstOrDefault();

				// if we didn't get one, we didn't find one.
				if (string.IsNullOrEmpty(cardIdToProcess))
				{
					// Returns null when no card is selected, with the next id left null.
					return null;
				}

				actionItemId = GetActionItemGuidFromCardId(cardIdToProcess);

				if (string.IsNullOrEmpty(nextCardId))
				{
					nextCardId = selectedCards.SkipWhile(k => !k.Contains(cardIdToProcess)).Skip(1).FirstOrDefault();
				}
			}

			// The next id is set only when the next card key's captured Guid parses.
			if (!string.IsNullOrEmpty(nextCardId))
			{
				Guid nextId = Guid.Empty;
				if (Guid.TryParse(RegexForSelectedCards.Match(nextCardId).Groups["guid"].Value, out nextId))
				{
					nextActionItemId = nextId;
				}
			}

			return actionItemId;
		}
		#endregion
		#region Display/Progress/Ajax Helpers
		protected string GetActionBoxReloadScript(string userControlPath)
		{
			// The control path is passed with an empty second argument.
			return Core.Ajax_GetLoadActionBoxUserControlScript(userControlPath, "");
		}

		/// <summary>
		/// When a document's own item is open, not a card, the script reloads the page for
		/// AllVersions or when there is no location. When advancing or removing is asked for, it
		/// steps to the next item and goes back in history or to the root if there is none;
		/// otherwise it hides the box. For card-based actions, the card is deselected or removed
		/// and the box either reloads for the next item or hides and reloads the page.
		/// </summary>
		protected string GetContentForContentItemEndCycle(string reloadScript,
			bool currentActionItemWasSuccessfullyProcessed = false,
			bool removeCardOnProcessSuccess = false,
			bool advanceDocumentDetailOnProcessSuccess = true,
			bool actionSourceWasContentCard = false)
		{
			string content = string.Empty;
			Dravobex.ContentCentral.WebUI.Base.IUserControlViewBase localView = _view as Dravobex.ContentCentral.WebUI.Base.IUserControlViewBase;
			// If we had a content item then let's reload the Document
			if (localView.ContentItemId.HasValue && !actionSourceWasContentCard)
			{
				if (localView.ContentLocation == GridColumn.TypeOfGrid.AllVersions)
				{
					content += Core.Ajax_GetReloadCurrentPageScript();
				}
				else if (localView.ContentLocation.HasValue)
				{
					string nextDetailsScript = null;
					string navKey = KeyValueUtility.GetStringFromCollectionByKey(_formData, "__navKey");
					if (advanceDocumentDetailOnProcessSuccess || removeCardOnProcessSuccess)
					{
						if (!string.IsNullOrEmpty(navKey))
						{
							var session = System.Web.HttpContext.Current?.Session;
							if (session != null)
							{
								// The index is found before the current item is removed, so the
								// next-item script is built from the list that still holds it.
								var contentItemIds = SessionNavigationContext.GetContentItemIds(session, navKey);
								if (contentItemIds != null)
								{
									int index = contentItemIds.IndexOf(localView.ContentItemId.Value);
									if (index >= 0)
									{
										nextDetailsScript = ContentItemHelper.GetNextContentItemFunctionStringWithNavKey(
											localView.ContentLocation.Value, contentItemIds, index, navKey);
									}
								}
								SessionNavigationContext.RemoveContentItem(session, navKey, localView.ContentItemId.Value);
							}
						}
						else
						{
							// Without a navigation key, the next item is worked out from the form
							// data, leaving out the current item.
							nextDetailsScript = ContentItemHelper.GetNextContentItemFunctionString(
								localView.ContentLocation.Value,
								localView.ContentItemId.Value,
								_formData,
								excludeCurrentItem: true);
						}

						if (string.IsNullOrEmpty(nextDetailsScript))
						{
							content += HtmlHelper.GetScriptElementAsString(
								"if (history.length > 1) history.back(); else window.location.href = '/';");
						}
						else
						{
							content += HtmlHelper.GetScriptElementAsString(nextDetailsScript);
						}
					}
					else
					{
						content += Core.Ajax_GetHideActionBoxScript();
					}
				}
				else
				{
					content += Core.Ajax_GetReloadCurrentPageScript();
				}
				return content;
			}

			// A skipped item is deselected, whether or not the current one succeeded.
			if (localView.SkippedActionItemId.HasValue)
			{
				content += Core.Ajax_GetDeselectCardScript(ComponentHelper.GetContentCardIdForGuid(localView.SkippedActionItemId.Value));
			}
			else if (currentActionItemWasSuccessfullyProcessed)
			{
				if (removeCardOnProcessSuccess)
				{
					content += Core.Ajax_GetDisposeCardScript(ComponentHelper.GetContentCardIdForGuid(localView.ActionItemId.Value));
				}
				else
				{
					content += Core.Ajax_GetDeselectCardScript(ComponentHelper.GetContentCardIdForGuid(localView.ActionItemId.Value));
				}
			}

			if (localView.NextActionItemId.HasValue)
			{
				content += reloadScript;
			}
			else
			{
				content += Core.Ajax_GetHideActionBoxScript()
					+ Core.Ajax_GetReloadCurrentPageScript();
			}

			return content;
		}

		/// <summary>
		/// Throws on a null id, an unset content location, a record that fails to load, or a grid
		/// with no mapping. Some grids are matched by their enum name text. For Search and the
		/// recently-viewed and search-specified grids, the id is already the document id.
		/// </summary>
		protected Guid GetDocumentIdFromIdByContentLocation(Guid? id)
		{
			if (id == null) throw new Exception(Resources.exception_ActionItemIdNotAssigned);
			if (!(_view as Dravobex.ContentCentral.WebUI.Base.IUserControlViewBase).ContentLocation.HasValue) throw new Exception(Resources.exception_ContentLocationNotAssigned);

			switch ((_view as Dravobex.ContentCentral.WebUI.Base.IUserControlViewBase).ContentLocation.Value)
			{
				case GridColumn.TypeOfGrid.ApprovalQueue:
				case GridColumn.TypeOfGrid.AdminApprovalQueue:
				case GridColumn.TypeOfGrid.ReviewApprovalQueue:
					ApprovalProcessStep approvalStep = new ApprovalProcessStep();
					if (!approvalStep.LoadByPrimaryKey(id.Value))
					{
						throw new Exception(string.Format(Resources.exception_CannotLoadApprovalProcessFormat, id));
					}
					return approvalStep.DocumentId.Value;

				case GridColumn.TypeOfGrid.HistoryApprovalQueue:
					ApprovalProcessCompletion approvalCompletion = new ApprovalProcessCompletion();
					// A completion also fails when it has no linked document.
					if (!approvalCompletion.LoadByPrimaryKey(id.Value) || approvalCompletion.UpToDocumentByDocumentId == null)
					{
						throw new Exception(string.Format(Resources.exception_CannotLoadApprovalProcessCompletionFormat, id));
					}
					return approvalCompletion.DocumentId.Value;

				case GridColumn.TypeOfGrid.WorkQueue:
				case GridColumn.TypeOfGrid.AdminWorkQueue:
					WorkQueueDocument wqd = new WorkQueueDocument();
					if (!wqd.LoadByPrimaryKey(id.Value))
					{
						throw new Exception(string.Format(Resources.exception_CannotLoadWorkQueueDocumentFormat, id));
					}
					return wqd.DocumentId.Value;

				case var unlistedGrid when unlistedGrid.ToString() == "Attachments":
					DocumentVersionFile dvf = new DocumentVersionFile();
					if (!dvf.LoadByPrimaryKey(id.Value))
					{
						throw new Exception(string.Format(Resources.exception_CannotLoadDocumentVersionFileFormat, id));
					}
					return dvf.UpToDocumentVersion.DocumentId.Value;

				case GridColumn.TypeOfGrid.AllVersions:
					DocumentVersion version = new DocumentVersion();
					if (!version.LoadByPrimaryKey(id.Value))
					{
						throw new Exception(string.Format(Resources.exception_CannotLoadDocumentVersionFormat, id));
					}
					return version.DocumentId.Value;

				case GridColumn.TypeOfGrid.Retention:
					DocumentRetentionPolicy policy = new DocumentRetentionPolicy();
					if (!policy.LoadByPrimaryKey(id.Value))
					{
						throw new Exception(string.Format(Resources.exception_CannotLoadDocumentRetentionPolicyFormat, id));
					}
					return policy.DocumentId.Value;

				case GridColumn.TypeOfGrid.CheckedOut:
					Dravobex.ContentCentral.BusinessObjects.DocumentCheckedOut checkedOut = new Dravobex.ContentCentral.BusinessObjects.DocumentCheckedOut();
					if (!checkedOut.LoadByPrimaryKey(id.Value))
					{
						throw new Exception(string.Format(Resources.exception_CannotLoadCheckedOutFormat, id));
					}
					return checkedOut.DocumentId.Value;

				case GridColumn.TypeOfGrid.Search:
				case var unlistedGrid when unlistedGrid.ToString() == "AllRecentlyViewed" || unlistedGrid.ToString() == "MyRecentlyViewed" || unlistedGrid.ToString() == "SpecifiedBySearch":
					return id.Value;

				case GridColumn.TypeOfGrid.Favorites:
					UserDocumentFavorite favorite = new UserDocumentFavorite();
					if (!favorite.LoadByPrimaryKey(id.Value))
					{
						throw new Exception(string.Format(Resources.exception_CannotLoadFavoriteFormat, id));
					}
					return favorite.DocumentId.Value;

				case var unlistedGrid when unlistedGrid.ToString() == "SignatureSessionSignatory":
					SignatureSessionSignatory signatory = new SignatureSessionSignatory();
					if (!signatory.LoadByPrimaryKey(id.Value))
					{
						throw new Exception(string.Format(Resources.exception_CannotLoadSignatureSessionSignatoryFormat, id));
					}
					return signatory.UpToSignatureSessionBySignatureSessionId.DocumentId.Value;

				case var unlistedGrid when unlistedGrid.ToString() == "SignatureSession":
					SignatureSession signature = new SignatureSession();
					if (!signature.LoadByPrimaryKey(id.Value))
					{
						throw new Exception(string.Format(Resources.exception_CannotLoadSignatureSessionFormat, id));
					}
					return signature.DocumentId.Value;

				// PendingApprovalsByGroup throws the same error as any unmapped grid.
				case var unlistedGrid when unlistedGrid.ToString() == "PendingApprovalsByGroup":
				default:
					throw new Exception(Resources.exception_CannotDetermineDocument);
			}
		}

		/// <summary>
		/// Throws the same error when the id resolves to a document id but no document loads.
		/// </summary>
		protected Document GetDocumentFromIdByContentLocation(Guid? id)
		{
			Guid documentId = GetDocumentIdFromIdByContentLocation(id);
			Document doc = new Document();
			if (!doc.LoadByPrimaryKey(documentId))
			{
				throw new Exception(Resources.exception_CannotDetermineDocument);
			}
			return doc;
		}
		#endregion

		/// <summary>
		/// The login check is delegated to the user-control view.
		/// </summary>
		protected override bool VerifyLogin()
		{
			return (_view as Dravobex.ContentCentral.WebUI.Base.IUserControlViewBase).VerifyLogin();
		}

		/// <summary>
		/// Presenters with no Ajax content or paging of their own answer with nothing.
		/// </summary>
		public override string Ajax_GetContent(string targetTypeOptional)
		{
			return null;
		}

		public override string Ajax_GetNextPage()
		{
			return null;
		}
	}
}
