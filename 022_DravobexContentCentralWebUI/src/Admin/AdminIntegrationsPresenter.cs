/*
 * Drives the integrations admin page from a data source of integration applications. On a normal
 * request the constructor counts the files, builds the card collection for the initial page, adds
 * it to the view and sets the infobar total. On Ajax requests the constructor only stores the form
 * data, and later calls to Ajax_GetNextPage rebuild the collection and render one page of card
 * HTML. Exceptions raised while building the initial content are handled by the view, which logs
 * and shows them.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess;
using System.Collections.Specialized;

namespace Dravobex.ContentCentral.WebUI.Admin
{
	public class AdminIntegrationsPresenter : LocalMaterialDesignPresenter
	{
		private AdminIntegrationsView_I _localView { get; set; }

		public AdminIntegrationsPresenter(AdminIntegrationsView_I view, NameValueCollection formData = null, bool isAjax = false)
			: base(view, formData, isAjax)
		{
			_localView = view;
			// The form data is also stored on the view, not only passed to the base presenter.
			view._formData = formData;

			try
			{
				if (!isAjax)
				{
					// get the content card collection
					ContentCardCollectionDataSource dataSource = GetContentCardCollectionDataSource();
					int totalFiles = dataSource.GetTotalFiles();
					IContentCardCollection collection = GetContentCardCollection(dataSource, _initialPageNumber);

					// add the rest of the controls to the content of the page
					_localView.AddContentCardCollectionToContent(collection);

					// set the infobar's total file - overrides whatever was set by the LocalMaterialDesignPresenter
					_localView.Infobar_TotalFiles = totalFiles;
				}
			}
			catch (System.Exception ex)
			{
				// Failures from the data source or the collection stop here, so the page still
				// renders.
				_localView.LogAndShowException(ex);
			}
		}

		#region Ajax Methods
		private ContentCardCollectionDataSource GetContentCardCollectionDataSource()
		{
			return new ContentCardCollectionIntegrationApplicationsDataSource(_localView.GetPage(),
																				_currentUser,
																				_localView.GetSessionState());
		}

		public override string Ajax_GetNextPage()
		{
			// The collection is built with a null page number, and the page requested in the
			// posted form is set afterwards, so only that page's card HTML is returned.
			IContentCardCollection contentCardCollection = GetContentCardCollection(GetContentCardCollectionDataSource(), null);
			contentCardCollection.SetCurrentPage(ContentPager.GetPageNumberFromFormData(_formData));
			return contentCardCollection.GetContentCardHtmlForCurrentPage();
		}

		public override string Ajax_GetContent(string targetTypeOptional)
		{
			return null;
		}
		#endregion
	}
}
