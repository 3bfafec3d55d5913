using System;
using System.Collections.Specialized;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using System.Linq;
using Dravobex.ContentCentral.BusinessObjects.Web;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.Dashboard.Widgets.Base;
using Dravobex.ContentCentral.WebUI.Dashboard.Widgets.RecentFavorites;
using EntitySpaces.Interfaces;
using System.Web;

namespace Dravobex.ContentCentral.WebUI.Dashboard.Widgets
{
	public interface RecentFavoritesWidgetView_I : WidgetView_I
	{
		void AddFavorite(Control favorite);
	}

	/// <summary>
	/// Favourites tile; clicking opens the full favourites page and entries go into the
	/// "favoriteItems" container.
	/// </summary>
	public class RecentFavoritesWidget : Widget, RecentFavoritesWidgetView_I
	{
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			_presenter = new RecentFavoritesWidgetPresenter(this, Request.QueryString);

			HtmlGenericControl primaryContainer = GetPrimaryContainer();
			if (primaryContainer != null)
			{
				primaryContainer.Attributes.Add("onclick", string.Format("dashboard_widget_click('{0}');",
						VirtualPathUtility.ToAbsolute("~/Favorites/Favorites.aspx")));
			}
		}

		public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
		{
			// Used for AJAX calls; isAjax true means no favourites are loaded.
			return new RecentFavoritesWidgetPresenter(new RecentFavoritesWidget(), formData, true);
		}

		public void AddFavorite(Control favorite)
		{
			HtmlGenericControl primaryContainer = GetPrimaryContainer();
			if (primaryContainer != null)
			{
				HtmlGenericControl itemContainer = HtmlHelper.GetGenericControlByClassName(
						primaryContainer.Controls, "favoriteItems");
				if (itemContainer != null)
				{
					itemContainer.Controls.Add(favorite);
				}
			}
		}
	}


	public class RecentFavoritesWidgetPresenter : WidgetPresenter
	{
		public RecentFavoritesWidgetPresenter(
				RecentFavoritesWidgetView_I view,
				NameValueCollection formData = null,
				bool isAjax = false
				)
				: base(view, formData, isAjax)
		{
			_localView = view;

			if (!isAjax)
			{
				// Favourites are queried only on a full page load.
				LoadRecentFavorites();
			}
		}

		public void LoadRecentFavorites()
		{
			DocPropsSettings docPropsSettings = new DocPropsSettings();
			UserDocumentFavoriteCollection userDocumentFavoriteCollection = new UserDocumentFavoriteCollection();

			// Five newest favourites by CreatedUtc, filtered by limiting field values when that
			// setting is on. The field data type here is Date, unlike the Text used by the other
			// tiles.
			if (userDocumentFavoriteCollection.LoadByUserPaged(
					_currentUser.Id.Value,
					1,
					5, // number of items to show
					DocTypeFieldDataType.Date,
					userDocumentFavoriteCollection.es.Source,
					UserDocumentFavoriteMetadata.ColumnNames.CreatedUtc,
					null, // no top clause
					true, // sort desc
					docPropsSettings.EnableFieldForLimitingPermissions ? docPropsSettings.GlobalDocTypeFieldIdForLimitingPermissions : null,
					_currentUser.UserDocTypePermissionLimitingFieldValueCollectionByUserId.Select(fv => fv.FieldValue).ToArray(),
					null, // no column filters
					null // no column info
					))
			{
				// We create the page just so we can load controls by control path so we don't have to register every Widget as a
				// class in the web.config.
				System.Web.UI.Page page = new System.Web.UI.Page();

				foreach (UserDocumentFavorite userDocumentFavorite in userDocumentFavoriteCollection)
				{
					// A separate control per favourite so each binds its own entry.
					Control ctrl = page.LoadControl("~/Dashboard/Widgets/RecentFavorites/Favorite.ascx");

					if (ctrl != null)
					{
						((Favorite)ctrl).UserDocumentFavorite = userDocumentFavorite;
						_localView.AddFavorite(ctrl);
					}
				}
			}
		}

		public override string Ajax_GetContent(string targetTypeOptional)
		{
			return null;
		}

		private RecentFavoritesWidgetView_I _localView { get; set; }
	}
}
