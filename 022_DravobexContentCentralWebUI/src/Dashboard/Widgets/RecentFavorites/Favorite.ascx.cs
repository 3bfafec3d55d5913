/*
 * Shows one favorite document as a tile row. OnLoad builds the presenter, and its constructor
 * writes the document's file base name from UserDocumentFavorite through FavoriteName.
 */
using System;
using System.Collections.Specialized;
using System.Web.UI.HtmlControls;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Dashboard.Widgets.Base;

namespace Dravobex.ContentCentral.WebUI.Dashboard.Widgets.RecentFavorites
{
	/// <summary>
	/// One favourite document in the recent favourites tile, by name. The tile itself opens the queue.
	/// </summary>
	public class Favorite : Widget, FavoriteView_I
	{
		public UserDocumentFavorite UserDocumentFavorite { get; set; }

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			_presenter = new FavoritePresenter(this, Request.QueryString);
		}

		/// <summary>
		/// Writes into the same itemName element that the other queue rows use, under a different
		/// property name.
		/// </summary>
		public string FavoriteName
		{
			set
			{
				HtmlGenericControl name = HtmlHelper.GetGenericControlByClassName(Controls, "itemName");
				if (name != null) name.InnerText = value;
			}
		}
	}

	public class FavoritePresenter : WidgetPresenter
	{
		public FavoritePresenter(FavoriteView_I view, NameValueCollection formData = null, bool isAjax = false)
			: base(view, formData, isAjax)
		{
			// Skipped for Ajax calls and when no favorite was set on the control.
			if (!isAjax && view.UserDocumentFavorite != null)
			{
				view.FavoriteName = view.UserDocumentFavorite.UpToDocumentByDocumentId.CurrentVersionMajor.DocumentVersionFile.BaseName;
			}
		}
	}
}
