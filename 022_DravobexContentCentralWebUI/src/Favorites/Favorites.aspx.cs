/*
 * Shows the current user's favorite documents as content cards. A normal page load sets up the
 * toolbar and info bar, then builds a FavoritesPresenter from the query string, which loads the
 * first page of cards and the total file count right away. AJAX calls get a presenter over a new,
 * unrendered page with posted form data; it skips that initial load and returns later pages of
 * card HTML.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using static Dravobex.ASPNET.Controls.MaterialDesign.Components.ContentContainer;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.Base.Utility;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess;
using System;
using System.Collections.Specialized;
using System.Web.UI;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;

namespace Dravobex.ContentCentral.WebUI.Favorites
{
	using Dravobex.ContentCentral.WebUI.Properties;
	public class Favorites : ViewBase, FavoritesView_I
	{
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Only a default of cards is set, where the history page forces table mode.
			ContentContainer_DefaultContentMode = ContentModeType.cards;
			Toolbar_Title = Resources.md_ToolBar_Title_Favorites;
			InfoBar_SetCommonOptions();		
			ContentContainer_RefreshContentOnBrowserBackButton = true;
			ContentLocation = TypeOfGrid.Favorites;
            _presenter = new FavoritesPresenter(this, Request.QueryString);
		}
        public override MaterialDesignPresenter Ajax_GetPresenter( NameValueCollection formData )
        {
			Favorites thePage = new Favorites();
			thePage.EnableEventValidation = false;
			return new FavoritesPresenter(thePage, formData, true);
        }
	}

	public class FavoritesPresenter : LocalMaterialDesignPresenter
	{
		private FavoritesView_I _localView { get; set; }

		/// <summary>
		/// Loading happens in the constructor only when isAjax is false, and failures are logged
		/// and shown on the view rather than thrown.
		/// </summary>
		public FavoritesPresenter(FavoritesView_I view, NameValueCollection formData = null, bool isAjax = false)
			: base(view, formData, isAjax)
		{
			_localView = view;
			try
			{
				if (!isAjax)
				{
					var contentCardCollectionDataSource = this.GetContentCardCollectionDataSource();
					int totalFiles = contentCardCollectionDataSource.GetTotalFiles();
					IContentCardCollection contentCardCollection = this.GetContentCardCollection(contentCardCollectionDataSource, _initialPageNumber);

					_localView.AddContentCardCollectionToContent(contentCardCollection);
					_localView.Infobar_TotalFiles = totalFiles;                    
				}
			}
			catch (Exception ex)
			{
				_localView.LogAndShowException(ex);
			}
		}
		
		private ContentCardCollectionDataSource GetContentCardCollectionDataSource()
		{
            // Passes null as the third argument, where the history page passes a document id.
            return new ContentCardCollectionFavoritesDataSource(_localView.GetPage(), _currentUser, null, _localView.GetSessionState());
		}
		/// <summary>
		/// Uses the page number from the posted form data to pick which page of cards to return as
		/// HTML.
		/// </summary>
		public override string Ajax_GetNextPage()
		{
			var contentCardCollectionDataSource = this.GetContentCardCollectionDataSource();
			IContentCardCollection contentCardCollection = this.GetContentCardCollection(contentCardCollectionDataSource);

			contentCardCollection.SetCurrentPage(ContentPager.GetPageNumberFromFormData(_formData));
			return contentCardCollection.GetContentCardHtmlForCurrentPage();
		}

		public override string Ajax_GetContent(string targetTypeOptional)
		{
			return null;
		}
	}
}
