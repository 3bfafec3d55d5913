/*
 * Shows the user's approval history as a table of content cards, following the same view and
 * presenter pattern as the approval queue but without approve or reject handling. OnLoad sets up
 * the view and builds HistoryQueuePresenter from the query string, and the presenter loads the
 * first page and the total count. Ajax requests get a fresh view and an Ajax-mode presenter that
 * only serves later pages.
 */
using System;
using System.Collections.Specialized;
using System.Web.UI;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using static Dravobex.ASPNET.Controls.MaterialDesign.Components.ContentContainer;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess;

namespace Dravobex.ContentCentral.WebUI.ApprovalQueue
{
    public class HistoryQueue : Base.ViewBase, HistoryQueueView_I
    {
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            ContentContainer_DefaultContentMode = ContentModeType.table;
            Toolbar_Title = Properties.Resources.md_ToolBar_Title_ApprovalQueueHistory;
            InfoBar_SetCommonOptions();
            ContentContainer_RefreshContentOnBrowserBackButton = true;
            ContentLocation = TypeOfGrid.HistoryApprovalQueue;

            // Content is loaded while this presenter is constructed, unless the request is Ajax.
            _presenter = new HistoryQueuePresenter(this, Request.QueryString);
        }

        /// <summary>
        /// Builds a new view with event validation turned off and an Ajax-mode presenter for the
        /// posted form data; that presenter loads nothing itself.
        /// </summary>
        public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
        {
            HistoryQueue view = new HistoryQueue();
            view.EnableEventValidation = false;
            return new HistoryQueuePresenter(view, formData, true);
        }

    }

    /// <summary>
    /// For loading the history queue
    /// </summary>
    public class HistoryQueuePresenter : LocalMaterialDesignPresenter
    {
        private HistoryQueueView_I _localView { get; set; }

        public HistoryQueuePresenter(HistoryQueueView_I view, NameValueCollection formData = null, bool isAjax = false)
            : base(view, formData, isAjax)
        {
            _localView = view;

            try
            {
                if(!isAjax) 
                {
                    // Get existing record grid data source
                    ContentCardCollectionDataSource dataSource = GetContentCardCollectionDataSource();

                    // The total counts every record for the info bar, while only the page at
                    // _initialPageNumber becomes cards.
                    int totalFiles = dataSource.GetTotalFiles();

                    // Use the base method to add the current records to the current location
                    IContentCardCollection contentCardCollection = this.GetContentCardCollection(dataSource, _initialPageNumber);
                    _localView.AddContentCardCollectionToContent(contentCardCollection);

                    _localView.Infobar_TotalFiles = totalFiles;
                }
            }
            catch (Exception ex)
            {
                // Load failures are logged and shown on the page rather than thrown.
                _localView.LogAndShowException(ex);
            }
        }

        private ContentCardCollectionDataSource GetContentCardCollectionDataSource()
        {
            // Unlike the approval queue, this passes no prefilter id, so no single action item is
            // singled out.
            return new ContentCardCollectionHistoryApprovalQueueDataSource(_localView.GetPage(), _currentUser, null, _localView.GetSessionState());
        }

        /// <summary>
        /// Rebuilds the data source on each call and renders only the page number posted in the
        /// form data.
        /// </summary>
        public override string Ajax_GetNextPage()
        {
            IContentCardCollection contentCardCollection = this.GetContentCardCollection(GetContentCardCollectionDataSource());
            contentCardCollection.SetCurrentPage(ContentPager.GetPageNumberFromFormData(_formData));
            return contentCardCollection.GetContentCardHtmlForCurrentPage();
        }

        public override string Ajax_GetContent(string targetTypeOptional)
        {
            // Returns null, because this page supplies no Ajax content beyond paging.
            return null;
        }
    }
}
