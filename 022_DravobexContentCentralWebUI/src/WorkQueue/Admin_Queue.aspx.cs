/*
 * Shows the administrative work queue as a card-based page in a view/presenter pair. On a normal
 * page load, AdminQueue sets the page mode, title and grid location and then builds an
 * AdminQueuePresenter. The presenter loads the first page of cards and the total file count from
 * an admin work-queue data source. For Ajax calls, the view builds a fresh, detached presenter,
 * which skips that initial load and serves later pages as HTML through Ajax_GetNextPage.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using static Dravobex.ASPNET.Controls.MaterialDesign.Components.ContentCard;
using static Dravobex.ASPNET.Controls.MaterialDesign.Components.ContentContainer;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;

namespace Dravobex.ContentCentral.WebUI.WorkQueue
{
    using Dravobex.ContentCentral.WebUI.Properties;
    //  ==============================
    //  == Administrative Work Queue ==
    //  ==============================
    public class AdminQueue : ViewBase, AdminQueueView_I
    {
        #region Page Event Handlers

        /// <summary>
        /// base.OnLoad runs first, and the presenter is created last so that it sees the content
        /// mode, title and ContentLocation already set on the view.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            this.ContentContainer_DefaultContentMode = ContentModeType.cards;
            this.Toolbar_Title = Resources.md_ToolBar_Title_WorkQueueAdmin;

            this.InfoBar_SetCommonOptions();
            this.ContentContainer_RefreshContentOnBrowserBackButton = true;

            this.ContentLocation = BusinessObjects.GridColumn.TypeOfGrid.AdminWorkQueue;

            _presenter = new AdminQueuePresenter(this, Request.QueryString);
        }
        /// <summary>
        /// The new view instance has event validation turned off, and isAjax true tells the
        /// presenter constructor to skip the initial card load.
        /// </summary>
        public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
        {
            AdminQueue view = new AdminQueue();
            view.EnableEventValidation = false;
            return new AdminQueuePresenter(view, formData, true);
        }

        #endregion Page Event Handlers
    }


    //  ==============================
    //  == Administrative Work Queue ==
    //  ==============================
    public class AdminQueuePresenter : LocalMaterialDesignPresenter
    {
        #region Initializers

        /// <summary>
        /// Keeps the view typed as AdminQueueView_I so the presenter can call queue-specific
        /// members such as AddContentCardCollectionToContent and Infobar_TotalFiles.
        /// </summary>
        AdminQueueView_I _localView { get; set; }

        public AdminQueuePresenter(AdminQueueView_I view, NameValueCollection formData = null, bool isAjax=false)
            : base(view, formData, isAjax)
        {
            _localView = view;

            try
            {
                // Create the data collection and the card collection
                ContentCardCollectionDataSource data;
                IContentCardCollection ccc;

                // Ajax presenters do no work here. A page-load presenter builds the data source,
                // counts files, builds the collection at _initialPageNumber, and pushes both
                // results to the view.
                if (!isAjax)
                {
                    data = GetContentCardCollectionDataSource();
                    int totalFiles = data.GetTotalFiles();
                    ccc = GetContentCardCollection(data, _initialPageNumber);
                    _localView.AddContentCardCollectionToContent(ccc);
                    _localView.Infobar_TotalFiles = totalFiles;
                }
            }
            catch (Exception ex)
            {
                // Any failure while loading is logged and shown through the view instead of being
                // thrown from the constructor.
                _localView.LogAndShowException(ex);
            }
        }

        #endregion Initializers

        #region Helper Functions

        private ContentCardCollectionDataSource GetContentCardCollectionDataSource()
        {
            // Get the 'id' value of where to start the worker queue from - if it exists
            Guid? startId = null;
            // An id value in the form data sets the card the queue starts from. new Guid throws
            // FormatException on text that is not a GUID; in the constructor that exception is
            // caught, but in Ajax_GetNextPage it is not caught here.
            if (base._formData["Id"] != null)
            {
                startId = new Guid(base._formData["id"]);
            }

            return new ContentCardCollectionAdminWorkQueueDataSource(_localView.GetPage(), _currentUser, startId, _localView.GetSessionState());
        }

        #endregion Helper Functions

        #region Public API
        /// <summary>
        /// Each call builds a new data source and card collection, moves to the page number read
        /// from the posted form data, and returns only that page's card HTML.
        /// </summary>
        public override string Ajax_GetNextPage()
        {
            IContentCardCollection ccc = GetContentCardCollection(GetContentCardCollectionDataSource());
            ccc.SetCurrentPage(ContentPager.GetPageNumberFromFormData(base._formData));

            return ccc.GetContentCardHtmlForCurrentPage();
        }
        /// <summary>
        /// This presenter supplies no other Ajax content.
        /// </summary>
        public override string Ajax_GetContent(string targetTypeOptional)
        {
            return null;
        }

        #endregion Public API
    }

}
