/*
 * Shows the history for a document as a table of content cards. A normal load configures the
 * toolbar and info bar, then builds a DocumentHistoryPresenter from the query string, and that
 * presenter loads the first page of cards and the total count in its constructor. AJAX calls
 * instead get a presenter over a new, unrendered page with posted form data; it skips that load
 * and returns later pages as HTML.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using static Dravobex.ASPNET.Controls.MaterialDesign.Components.ContentContainer;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.Base.Utility;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess;
using System;
using System.Collections.Specialized;
using System.Web.UI;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.DocumentHistory
{
    using Dravobex.ContentCentral.WebUI.Properties;
    public class DocumentHistory : ViewBase, DocumentHistoryView_I
    {
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Forces table mode, where the Favorites page only sets a default mode of cards.
            ContentContainer_ForcedContentMode = ContentModeType.table;
			
			Toolbar_Title = Resources.md_ToolBar_Title_DocumentHistory;
            InfoBar_SetCommonOptions();
            // These are set after InfoBar_SetCommonOptions, so these two values are the ones left
            // in place.
            Infobar_EnableSelectAllNone = false;
            Infobar_EnableFilter = false;
            ContentContainer_RefreshContentOnBrowserBackButton = true;
            ContentLocation = TypeOfGrid.DocumentHistory;
            // Created last, since its constructor fills the view's content and info bar straight
            // away.
            _presenter = new DocumentHistoryPresenter(this, Request.QueryString);
        }

        public override MaterialDesignPresenter Ajax_GetPresenter( NameValueCollection formData )
        {
			// A new page instance serves the AJAX call, and isAjax true keeps the presenter from
			// loading cards on construction.
			DocumentHistory thePage = new DocumentHistory();
			thePage.EnableEventValidation = false;
			return new DocumentHistoryPresenter(thePage, formData, true);
        }
      
    }

    public class DocumentHistoryPresenter : LocalMaterialDesignPresenter
    {
        private DocumentHistoryView_I _localView { get; set; }

        public DocumentHistoryPresenter(DocumentHistoryView_I view, NameValueCollection formData = null, bool isAjax = false)
            : base(view, formData, isAjax)
        {
            _localView = view;
            // Any failure in the initial load is handed to the view to log and show instead of
            // breaking the page.
            try
            {
                if (!isAjax)
                {
                    var contentCardCollectionDataSource = this.GetContentCardCollectionDataSource();
                    int totalFiles = contentCardCollectionDataSource.GetTotalFiles();
                    IContentCardCollection contentCardCollection = this.GetContentCardCollection(contentCardCollectionDataSource, _initialPageNumber);
                    
                    _localView.AddContentCardCollectionToContent(contentCardCollection);
                    _localView.Infobar_TotalFiles = totalFiles;

                    Guid? docGuid = KeyValueUtility.GetDocumentHistoryDocGuidFromCollection(_formData);
                    if (docGuid.HasValue)
                    {
                        // Without a document id in the collection, the left-side text is not set.
                        _localView.Infobar_SelectableLeftSideText = docGuid.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                _localView.LogAndShowException(ex);
            }
        }


        private ContentCardCollectionDataSource GetContentCardCollectionDataSource()
        {
            // Read from _formData on every call, so it is null when the request carries no id and
            // goes to the data source as null.
            Guid? docGuid = KeyValueUtility.GetDocumentHistoryDocGuidFromCollection(_formData);
            return new ContentCardCollectionDocumentHistoryDataSource(_localView.GetPage(), _currentUser, docGuid, _localView.GetSessionState());
        }


        public override string Ajax_GetNextPage()
        {
            var contentCardCollectionDataSource = this.GetContentCardCollectionDataSource();
            IContentCardCollection contentCardCollection = this.GetContentCardCollection(contentCardCollectionDataSource);

            // Moves to the page number from the posted form data and returns only that page's card
            // HTML.
            contentCardCollection.SetCurrentPage(ContentPager.GetPageNumberFromFormData(_formData));
            return contentCardCollection.GetContentCardHtmlForCurrentPage();
        }        
        

        public override string Ajax_GetContent(string targetTypeOptional)
        {
            return null;            
        }
    }
}
