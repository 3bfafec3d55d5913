using System;
using System.Web;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Favorites
{
	/// <summary>
	/// The user's document favorites: the star action on document cards (it calls
	/// UserFavoriteUpdater.Ajax_UpdateUserFavorite) and the checks used when favorites are removed.
	/// </summary>
	public static class FavoritesHelper
	{
		private const string AddIconLocation = "~/images/md/icons/action_favoritesadd.svg";
		private const string RemoveIconLocation = "~/images/md/icons/action_favoritesremove.svg";
		private const string UpdaterPageMethodLocation = "~/Favorites/UserFavoriteUpdater.aspx/Ajax_UpdateUserFavorite";

		/// <summary>
		/// Adds the action that makes the document a favorite of the user or removes it again. The
		/// action posts to the page method and then swaps its own icon and title. The content item
		/// id is not needed: the favorite belongs to the document.
		/// </summary>
		public static void AddToggleUserDocumentFavoriteStaticActionToCard(ContentCard contentCard, Guid contentItemId, User currentUser, Guid documentId)
		{
			if (contentCard == null || currentUser == null || !currentUser.Id.HasValue)
			{
				return;
			}

			bool isFavorite = new UserDocumentFavorite().LoadByUserAndDocument(currentUser.Id.Value, documentId);

			string addIcon = VirtualPathUtility.ToAbsolute(AddIconLocation);
			string removeIcon = VirtualPathUtility.ToAbsolute(RemoveIconLocation);
			string addText = HttpUtility.JavaScriptStringEncode(Properties.Resources.md_ContentCard_Action_AddToFavorites);
			string removeText = HttpUtility.JavaScriptStringEncode(Properties.Resources.md_ContentCard_Action_RemoveFromFavorites);

			// The icon shows the state: the "add" icon means the document is not a favorite yet.
			// It is swapped once the server has accepted the change.
			string onClickScript = string.Format(
				"(function(a){{var i=a.getElementsByTagName('img')[0];if(!i)return;var add=i.getAttribute('src')==='{3}';" +
				"var x=new XMLHttpRequest();x.open('POST','{0}');x.setRequestHeader('Content-Type','application/json; charset=utf-8');" +
				"x.onload=function(){{if(x.status!==200)return;i.src=add?'{2}':'{3}';i.title=i.alt=add?'{5}':'{4}';}};" +
				"x.send(JSON.stringify({{documentId:'{1}',addToFavorites:add}}));}})(this);",
				VirtualPathUtility.ToAbsolute(UpdaterPageMethodLocation), documentId, removeIcon, addIcon, addText, removeText);

			ContentCardAction action = new ContentCardAction(isFavorite ? RemoveIconLocation : AddIconLocation,
				isFavorite ? Properties.Resources.md_ContentCard_Action_RemoveFromFavorites : Properties.Resources.md_ContentCard_Action_AddToFavorites,
				onClickScript);
			contentCard.AddStaticAction(action);
		}

		/// <summary>
		/// The name of the favorite's document; throws when the favorite does not exist or belongs
		/// to another user.
		/// </summary>
		public static string EnsurePermissionAndReturnItemName(Guid userDocumentFavoriteId, Guid userId)
		{
			UserDocumentFavorite favorite = new UserDocumentFavorite();
			if (!favorite.LoadByPrimaryKey(userDocumentFavoriteId))
			{
				throw new Exception(string.Format(Properties.Resources.exception_CannotLoadFavoriteFormat, userDocumentFavoriteId));
			}

			if (favorite.UserId != userId)
			{
				throw new Exception(Properties.Resources.favorites_NoPermissionError);
			}

			Document document = favorite.UpToDocumentByDocumentId;
			return document != null && document.CurrentVersionMajor != null && document.CurrentVersionMajor.DocumentVersionFile != null
				? document.CurrentVersionMajor.DocumentVersionFile.BaseName
				: userDocumentFavoriteId.ToString();
		}

		/// <summary>
		/// The favorite marked as deleted but not saved (the caller saves a batch together); null
		/// when it no longer exists.
		/// </summary>
		public static UserDocumentFavorite RemoveNoSave(Guid userDocumentFavoriteId)
		{
			UserDocumentFavorite favorite = new UserDocumentFavorite();
			if (!favorite.LoadByPrimaryKey(userDocumentFavoriteId))
			{
				return null;
			}

			favorite.MarkAsDeleted();
			return favorite;
		}
	}
}
