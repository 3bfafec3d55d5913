/*
 * Presenter for the Epicor integrations list. On a normal load it builds the Epicor integrations
 * data source, then adds the first page of cards, the total count and the empty-list hint to the
 * view. On Ajax it either returns the HTML for a requested page or, for CreateNew, adds a new
 * Epicor integration and returns a redirect script to its settings page.
 */
using System;
using System.Collections.Specialized;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Integration.Epicor;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess;
using EntitySpaces.Core;
namespace Dravobex.ContentCentral.WebUI.Admin.Integration.Epicor
{
	public class IntegrationCollectionPresenter : LocalMaterialDesignPresenter
	{
		private IntegrationCollectionView_I _localView { get; set; }

		public IntegrationCollectionPresenter(IntegrationCollectionView_I view, NameValueCollection formData = null, bool isAjax = false) : base(view, formData, isAjax)
		{
			this._localView = view;
			// Stores the form data on the view as well, so view getters that read _formData see
			// the same values.
			view._formData = formData;

			try
			{
				if (!isAjax)
				{
					ContentCardCollectionDataSource dataSource = GetContentCardCollectionDataSource();

					// Counted once and used for both the info bar total and the hint; for example,
					// 0 shows the hint.
					int totalFiles = dataSource.GetTotalFiles();

					// Starts at the base class's _initialPageNumber.
					IContentCardCollection directoryCollection = GetContentCardCollection(dataSource, _initialPageNumber);
					_localView.AddContentCardCollectionToContent(directoryCollection);
					_localView.Infobar_TotalFiles = totalFiles;

					//Show "Add" hint
					_localView.ShowAddHint = totalFiles == 0;
				}
			}
			catch (Exception ex)
			{
				// Errors are logged and shown in the view instead of failing the page.
				_localView.LogAndShowException(ex);
			}
		}

		private ContentCardCollectionDataSource GetContentCardCollectionDataSource()
		{
			return new ContentCardCollectionEpicorIntegrationsDataSource(_localView.GetPage(), _currentUser, _localView.GetSessionState());
		}

		public override string Ajax_GetNextPage()
		{
			// The data source is rebuilt on every request, and the page number comes from the
			// posted form data.
			IContentCardCollection directoryCollection = GetContentCardCollection(GetContentCardCollectionDataSource());
			directoryCollection.SetCurrentPage(ContentPager.GetPageNumberFromFormData(_formData));
			return directoryCollection.GetContentCardHtmlForCurrentPage();
		}

		#region Event type
		public enum EventType
		{
			CreateNew
		}
		#endregion Event type

		public override string Ajax_GetContent(string targetTypeOptional)
		{
			// Enum.TryParse is case-sensitive here and also accepts numeric strings, so "0" parses
			// as CreateNew.
			string eventType = KeyValueUtility.GetEventTypeFromCollection(this._formData);

			EventType parsedEventType;
			if (Enum.TryParse(eventType, out parsedEventType))
			{
				if (parsedEventType == EventType.CreateNew)
				{
					//Create new IntegrationApplication item of type Epicor and get its id. Redirect to it's control panel.
					Guid? newEpicorIntegrationApplicaitonId = BusinessObjects.Integration.Epicor.Epicor.AddNewAndReturnId();
					// The redirect's query string carries the new id, which IntegrationPresenter
					// reads back through the query string on load.
					return ASPNET.Controls.MaterialDesign.Components.Core.Ajax_GetRedirectScript("~/Admin/Integration/Epicor/Integration.aspx" + IntegrationHelper.GetQueryStringForIntegrationApplication(newEpicorIntegrationApplicaitonId.Value), false);
				}
			}

			// Unparsed or unhandled event types give null.
			return null;
		}
	}
}
