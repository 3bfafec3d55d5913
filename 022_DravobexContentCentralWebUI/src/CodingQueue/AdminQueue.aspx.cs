/*
 * Serves the administrator view of the coding queue as pageable cards. OnLoad sets up the
 * container, toolbar and info bar, then builds an AdminQueuePresenter from the query string. On
 * that full load the presenter's constructor puts the first page of cards and the total file count
 * into the view. Paging requests go through Ajax_GetPresenter, which pairs a fresh page with an
 * AJAX-mode presenter whose Ajax_GetNextPage returns one page as HTML.
 */
using System;
using System.Collections.Specialized;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using static Dravobex.ASPNET.Controls.MaterialDesign.Components.ContentContainer;
using Dravobex.ContentCentral.WebUI.Model.Utility;

namespace Dravobex.ContentCentral.WebUI.CodingQueue
{
    public class AdminQueue :  ViewBase, AdminQueueView_I
    {
        /// <summary>
        /// "constructor" that gets executed while the page is getting ready
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            ContentContainer_DefaultContentMode = ContentModeType.cards;

            Toolbar_Title = Properties.Resources.md_ToolBar_Title_CodingQueueAdmin;

            InfoBar_SetCommonOptions();

            ContentContainer_RefreshContentOnBrowserBackButton = true;

            // Marks the content as the admin coding queue grid, as opposed to the CodingQueue
            // location used by the user-facing page.
            ContentLocation = TypeOfGrid.AdminCodingQueue;
            _presenter = new AdminQueuePresenter(this, Request.QueryString);
        }

        public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
        {
            AdminQueue localView = new AdminQueue();

            // Event validation is switched off on this separate page instance, and isAjax=true
            // keeps the presenter's constructor from loading cards.
            localView.EnableEventValidation = false;

            return new AdminQueuePresenter(localView, formData, true);
        }
    }

    public class AdminQueuePresenter : LocalMaterialDesignPresenter
    {
        private AdminQueueView_I _localView { get; set; }

        public AdminQueuePresenter(AdminQueueView_I view, NameValueCollection formData = null, bool isAjax = false) :
            base(view, formData, isAjax)
        {
            _localView = view;

            try
            {
                if (!isAjax)
                {
                    ContentCardCollectionDataSource ccd = GetContentCardCollectionDataSource();

                    int totalFiles = ccd.GetTotalFiles();
                    IContentCardCollection ccc = GetContentCardCollection(ccd, _initialPageNumber);

                    _localView.AddContentCardCollectionToContent(ccc);

                    _localView.Infobar_TotalFiles = totalFiles;
                }

            }
            catch (Exception ex)
            {
                // Load failures are logged and shown on the view instead of escaping the
                // constructor.
                _localView.LogAndShowException(ex);
            }
        }

        private ContentCardCollectionDataSource GetContentCardCollectionDataSource()
        {
            // No document id is passed here, so the data source always gets null in that position.
            return new ContentCardCollectionAdminCodingQueueDataSource(_localView.GetPage(), _currentUser,
                null, _localView.GetSessionState());
        }

        public override string Ajax_GetNextPage()
        {
            IContentCardCollection ccc = GetContentCardCollection(GetContentCardCollectionDataSource());
            // The page number comes from the posted form data, and the collection is rebuilt from
            // scratch for each request.
            ccc.SetCurrentPage(ContentPager.GetPageNumberFromFormData(_formData));

            return ccc.GetContentCardHtmlForCurrentPage();
        }

        public override string Ajax_GetContent(string targetTypeOptional)
        {
            return null;
        }
    }
}
