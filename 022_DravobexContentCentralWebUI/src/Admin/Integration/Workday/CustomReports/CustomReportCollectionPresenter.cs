/*
 * Feeds the custom-report card list for one integration application and handles its AJAX events.
 * On a full page load, the constructor builds the card data source for the application named in
 * the form data and pushes the first page of cards, the total count and the empty-list hint into
 * the view. AJAX calls either render a further page or, for CreateNew, insert a new blank report
 * and return a script that opens it.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Integration.Workday;
using Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.CustomReports;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.Base.Utility;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;

namespace Dravobex.ContentCentral.WebUI.Admin.Integration.Workday.CustomReports
{
	public class CustomReportCollectionPresenter : LocalMaterialDesignPresenter
	{

		#region Internal Enumerations

		public enum EventType
		{
			CreateNew
		}

		#endregion

		#region Private Properties

		private CustomReportCollectionView_I _localView { get; set; }

		#endregion

		#region Constructors

		/// <summary>
		/// Any exception during the initial load, including a missing application id, is logged and
		/// shown through the view instead of escaping the constructor.
		/// </summary>
		public CustomReportCollectionPresenter(CustomReportCollectionView_I view, global::System.Collections.Specialized.NameValueCollection formData = null, bool isAjax = false) : base(view, formData, isAjax)
		{
			_localView = view;
			// The view receives the same collection as the presenter. On a page load this is the
			// query string.
			_localView._formData = formData;

			try
			{
				if (!isAjax)
				{
					var dataSource = GetContentCardCollectionDataSource();
					var totalFiles = dataSource.GetTotalFiles();
					var localContentCardCollection = GetContentCardCollection(dataSource, _initialPageNumber);

					_localView.AddContentCardCollectionToContent(localContentCardCollection);
					_localView.Infobar_TotalFiles = totalFiles;
					// Example: with 0 reports, the hint is shown. With 3 reports, it is hidden.
					_localView.ShowAddHint = totalFiles == 0;
				}
			}
			catch (Exception exception)
			{
				_localView.LogAndShowException(exception);
			}
		}

		#endregion

		#region Private Methods

		private ContentCardCollectionDataSource GetContentCardCollectionDataSource()
		{
			// The Nullable Value throws InvalidOperationException when the form data carries no
			// integration application id.
			return new ContentCardCollectionWorkdayIntegrationCustomReportsDataSource(_localView.GetPage(), base._currentUser, _localView.GetSessionState(), IntegrationHelper.GetIntegrationApplicationFromFormData(this._formData).Value);
		}

		#endregion

		#region Public Inherited Methods

		public override string Ajax_GetNextPage()
		{
			// The collection is built with no initial page, and then moved to the page number that
			// the pager posted.
			var localContentCardCollection = this.GetContentCardCollection(this.GetContentCardCollectionDataSource(), null);
			localContentCardCollection.SetCurrentPage(ContentPager.GetPageNumberFromFormData(this._formData));

			return localContentCardCollection.GetContentCardHtmlForCurrentPage();
		}

		public override string Ajax_GetContent(string targetTypeOptional)
		{
			var eventTypeAsString = base._formData.GetEventTypeFromCollection();

			EventType eventType;
			// Enum.TryParse also accepts numeric text: "0" parses to CreateNew, while "7" parses
			// to an undefined value that the equality check below ignores.
			if (Enum.TryParse<EventType>(eventTypeAsString, out eventType))
			{
				if (eventType == EventType.CreateNew)
				{
					// The name is the custom-report resource title, followed by a space and the
					// current local time as year/month/day hour:minute:second. Two creations
					// within the same second therefore get identical names.
					var initialReportName = $"{WebUI.Properties.Resources.ContentCardCollectionIntegrationApplicationsDataSource_IntegrationApplication_Workday_CustomReport} {DateTime.Now:yyyy/MM/dd HH:mm:ss}";

					var integrationApplicationId = IntegrationHelper.GetIntegrationApplicationFromFormData(this._formData);
					// The new report starts with an empty key/value array and an empty string
					// array.
					var customReport = BusinessObjects.Integration.Workday.Workday.AddNewIntegrationApplicationCustomReportAndReturn(integrationApplicationId.Value, initialReportName, new KeyValuePair<string, string>[0], new string[0]);

					return HtmlHelper.GetScriptElementAsString(ContentCardCollectionWorkdayIntegrationCustomReportsDataSource.GetOnClickScriptByIntegrationApplication(integrationApplicationId.Value, customReport.Id));
				}
			}

			// Returned for missing, unparsable or unhandled event types.
			return null;
		}

		#endregion
	}
}
