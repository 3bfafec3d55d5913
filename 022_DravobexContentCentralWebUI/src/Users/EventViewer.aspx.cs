using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using static Dravobex.ASPNET.Controls.MaterialDesign.Components.ContentContainer;
using static Dravobex.ASPNET.Controls.MaterialDesign.Components.Core;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.Base.Utility;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Controls;
using static Dravobex.ContentCentral.WebUI.MaterialDesign.Controls.SortPresenter;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.Web.SessionState;

namespace Dravobex.ContentCentral.WebUI.Users
{
	using Dravobex.ContentCentral.WebUI.Properties;
	/// <summary>
	/// Event log page; the filter and sort live in session rather than in the standard grid
	/// settings.
	/// </summary>
	public class EventViewer : ViewBase, EventViewerView_I, IViewBase
	{
		#region EVENTS AND EVENT HANDLERS

		#region START OF PAGE LIFECYCLE
		protected override void OnLoad(EventArgs e)
		{
			// Call base implementation
			base.OnLoad(e);

			// Configure ContentContainer
			this.ContentContainer_ForcedContentMode = ContentContainer.ContentModeType.minimal; // Force CustomContent
			this.Toolbar_Title = Resources.md_ToolBar_Title_EventViewer;

			// this page uses session state and redirects to itself, so force a full refresh on load if the user goes back to this
			// page via browser shortcuts, to force resetting the filters and sort
			this.ContentContainer_RefreshContentOnBrowserBackButton = true;

			// Configure Toolbar
			this.ContentLocation = TypeOfGrid.EventViewer;
			this.Infobar_EnablePrimaryInfo = true;
			// This page does not use standard methods for Filtering and Sorting, since its data source does not support it, because of all the
			// GridInfo grouping done in PerformUnionsAndGridInfoGrouping. So for now, use this alternative route.
			this.Infobar_EnableFilter = true;
			// The "=1" query flag marks the filter dialog's return trip, so
			// EnsureStateOfFilterAndSortSession keeps the stored filter instead of clearing it.
			this.Infobar_Filter_OnClick = string.Format("ccweb_documents_showFilter('{0}?{1}=1');", VirtualPathUtility.ToAbsolute("~/User/EventViewer.aspx"), EventViewerPresenter.FormDataKey_IsFilteredOrSorted);
			this.Infobar_EnableSort = true;
			this.Infobar_Sort_OnClick = string.Format("ccweb_documents_showSort('{0}?{1}=1');", VirtualPathUtility.ToAbsolute("~/User/EventViewer.aspx"), EventViewerPresenter.FormDataKey_IsFilteredOrSorted);

			// invokes presenter to fill the content
			_presenter = new EventViewerPresenter(this, this.Request.QueryString);
		}

		#region AJAX
		// Ajax presenter initializer
		public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
		{
			var view = new EventViewer();
			view.EnableEventValidation = false; // LoadPostData below requires this to be false!

			return new EventViewerPresenter(view, formData, isAjax: true);
		}
		#endregion

		#endregion

		#endregion
	}

	#region PRESENTER
	public class EventViewerPresenter : LocalMaterialDesignPresenter
	{
		#region PROPERTIES

		private EventViewerView_I _localView { get; set; }

		#endregion
		#region CONSTANTS
		public const string FormDataKey_IsFilteredOrSorted = "__isFilteredOrSorted";
		#endregion

		#region CONSTRUCTORS & INITIALIZER

		public EventViewerPresenter(EventViewerView_I view, NameValueCollection formData = null, bool isAjax = false)
			: base(view, formData, isAjax)
		{
			_localView = view;
			// This must run before the data source is built, because the data source reads the
			// filter and sort from session.
			EnsureStateOfFilterAndSortSession(formData);

			try
			{
				// Ajax requests only serve later pages through Ajax_GetNextPage; the first page
				// and total count are built on the normal load only.
				if (!isAjax)
				{
					var contentCardCollectionDataSource = GetContentCardCollectionDataSource();
					var totalFiles = contentCardCollectionDataSource.GetTotalFiles();

					var contentCardTable = GetContentCardTable(contentCardCollectionDataSource);
					_localView.AddContentCardCollectionToContent(contentCardTable);
					_localView.Infobar_TotalFiles = totalFiles;
				}
			}
			catch (Exception ex)
			{
				// Log and show exception
				_localView.LogAndShowException(ex);
			}
		}

		private void EnsureStateOfFilterAndSortSession(NameValueCollection formData)
		{
			ColumnFilters2 existingFilter;
			List<DataOrder> existingSort;
			// A request without the flag is a fresh visit, and any filter or sort left in session
			// from earlier is dropped so the page opens unfiltered.
			bool isInitialNonAjaxNavigationToPage = formData[EventViewerPresenter.FormDataKey_IsFilteredOrSorted] == null;
			HttpSessionState httpSession = _localView.GetSessionState();
			
			// remove filter from session if not found or initial nonajax navigation to the page
			if (isInitialNonAjaxNavigationToPage || !ContentCardCollectionEventViewerDataSource.GetFilterFromSession(httpSession, out existingFilter))
				httpSession.Remove(WebSessionKeys.WebSession_EventViewer_ColumnFilters);

			// remove sort from session if not found or initial nonajax navigation to the page
			if (isInitialNonAjaxNavigationToPage || !ContentCardCollectionEventViewerDataSource.GetSortFromSession(httpSession, out existingSort))
				httpSession.Remove(WebSessionKeys.WebSession_EventViewer_SortedColumns);
		}

		#endregion

		#region METHODS

		private ContentCardCollectionEventViewerDataSource GetContentCardCollectionDataSource()
		{
			return new ContentCardCollectionEventViewerDataSource(_localView.GetPage(), _currentUser, _localView.GetSessionState());
		}

		private ContentCardTable GetContentCardTable(ContentCardCollectionEventViewerDataSource dataSource)
		{
			// Each page of the card collection holds 48 cards; Ajax_GetNextPage builds the same
			// collection, so both paths page alike.
			var ccc = new ContentCardCollection(48);
			ccc.DataSource = dataSource;
			ccc.DataBind();

			return new ContentCardTable()
			{
				ColumnMetaData = dataSource.GetColumnMetaData(),
				Columns = dataSource.GetColumns(),
				Data = ccc,
				HideDocumentSelectionCheckBox = true
			};
		}

		/// <summary>
		/// Stores the filter under the session key the data source reads, for the next load flagged
		/// as filtered or sorted.
		/// </summary>
		public static void ApplyFilter(ColumnFilters2 columnFilters)
		{
			HttpContext.Current.Session[WebSessionKeys.WebSession_EventViewer_ColumnFilters] = columnFilters;
		}

		/// <summary>
		/// Replaces the whole sort order; an empty list leaves the stored order empty rather than
		/// removed.
		/// </summary>
		public static void ApplySort(List<DataOrder> sortedColumns)
		{
			HttpContext.Current.Session[WebSessionKeys.WebSession_EventViewer_SortedColumns] = sortedColumns;
		}


		public override string Ajax_GetNextPage()
		{
			var contentCardTable = GetContentCardTable(GetContentCardCollectionDataSource());
			// The table is rebuilt from the session filter and sort on every page request, so each
			// page follows the current settings.
			contentCardTable.SetCurrentPage(ContentPager.GetPageNumberFromFormData(_formData));
			return contentCardTable.GetContentCardHtmlForCurrentPage();
		}

        #endregion

        #region INTERFACE METHODS: Ajax_GetContent
        /// <summary>
        /// Content is served only through paging on this page, so this request returns nothing.
        /// </summary>
        public override string Ajax_GetContent(string targetTypeOptional)
        {
            return null;
        }
        #endregion

    }
    #endregion
}
