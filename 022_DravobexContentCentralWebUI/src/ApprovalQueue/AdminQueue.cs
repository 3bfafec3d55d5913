/*
 * Shows the admin approval queue as a table of content cards. On a normal page load, OnLoad sets
 * the view options and then builds an AdminQueuePresenter from the query string; the presenter's
 * constructor builds an admin approval queue data source, adds the first page of cards to the view
 * and sets the info bar's file total. Ajax requests go through Ajax_GetPresenter instead, which
 * builds a fresh view and a presenter in Ajax mode from the posted form data, so nothing is
 * rendered up front. Ajax_GetNextPage then rebuilds the data source from that form data and
 * returns the cards for the requested page as HTML.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Web.UI.WebControls;
using Dravobex.ASPNET.Controls;
using Dravobex.ASPNET.Controls.MaterialDesign;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using static Dravobex.ASPNET.Controls.MaterialDesign.Components.ContentContainer;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess;

namespace Dravobex.ContentCentral.WebUI.ApprovalQueue
{
    using Dravobex.ContentCentral.WebUI.Properties;
    public class AdminQueue : ViewBase, AdminQueueView_I
    {
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The view options are all set before the presenter is created, because the
            // presenter's constructor adds the first card collection to this view straight away.
            ContentContainer_DefaultContentMode = ContentContainer.ContentModeType.table;
            Toolbar_Title = Resources.md_ToolBar_Title_ApprovalQueueAdmin;
            InfoBar_SetCommonOptions();
            ContentContainer_RefreshContentOnBrowserBackButton = true;
            ContentLocation = TypeOfGrid.AdminApprovalQueue;

            // The query string is passed as the presenter's form data, so an "Id" value in the URL
            // reaches GetContentCardCollectionDataSource.
            _presenter = new AdminQueuePresenter(this, Request.QueryString);

        }

        public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
        {
            // The Ajax path builds a new, unrendered AdminQueue rather than using this page, and
            // turns off event validation on it.
            var view = new AdminQueue
                           {
                               EnableEventValidation = false
                           };
            // Passing isAjax as true skips the initial render in the constructor; the presenter
            // only keeps the form data for the later Ajax_ calls.
            var presenter = new AdminQueuePresenter(view, formData, true);
            return presenter;
        }
    }

    /// <summary>
    /// Doc List presenter
    /// </summary>
    public class AdminQueuePresenter : LocalMaterialDesignPresenter
    {
        /// <summary>
        /// The view is kept here typed as AdminQueueView_I, which gives access to the members the
        /// base presenter does not expose.
        /// </summary>
        private AdminQueueView_I _localView { get; set; } 

        public AdminQueuePresenter(AdminQueueView_I view, NameValueCollection formData = null, bool isAjax = false) : base(view, formData, isAjax)
        {
            _localView = view;

            try
            {
                // Only full page loads render the first page; Ajax presenters wait for
                // Ajax_GetNextPage.
                if (!isAjax)
                {
                    // get the data source
                    var dataSource = GetContentCardCollectionDataSource();
                    //get total nbr of docs
                    int totalFiles = dataSource.GetTotalFiles();
                    // get the cards
                    var contentCardCollection = GetContentCardCollection(dataSource, _initialPageNumber);
                    // add card collection to content
                    _localView.AddContentCardCollectionToContent(contentCardCollection);

                    _localView.Infobar_TotalFiles = totalFiles;
                }
            }
            catch (Exception ex)
            {
                // Failures in this block, such as a malformed Id or a data source error, are
                // logged and shown in the view instead of being thrown from the constructor.
                _localView.LogAndShowException(ex);
            }
        }

         
        private ContentCardCollectionDataSource GetContentCardCollectionDataSource()
        {
            // When no Id is present the data source gets null.
            Guid? id = null;

            if (_formData["Id"] != null)
            {
                // new Guid throws a FormatException if the value is not a well-formed GUID.
                id = new Guid(_formData["id"]);
            }
            return new ContentCardCollectionAdminApprovalQueueDataSource(_localView.GetPage(), 
                                                            _currentUser, 
                                                            id,_localView.GetSessionState());
        }
               
         public override string Ajax_GetNextPage()
        {
            // Recreate the data source from the form data in this request
            var dataSource = GetContentCardCollectionDataSource();

            // Get the next ContentCardCollection
            var ccc = GetContentCardCollection(dataSource);
            // The collection is built without a page number, and the page is then taken from the
            // pager value in the request's form data.
            ccc.SetCurrentPage(ContentPager.GetPageNumberFromFormData(_formData));

            // Return the content cards for the new page
            return ccc.GetContentCardHtmlForCurrentPage();
        }

        public override string Ajax_GetContent(string targetTypeOptional)
        {
            // Unused
            return null;
        }

    }
}
