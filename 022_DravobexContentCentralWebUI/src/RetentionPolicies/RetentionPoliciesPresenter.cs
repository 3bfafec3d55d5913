using System;
using System.Collections.Specialized;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess;

namespace Dravobex.ContentCentral.WebUI.RetentionPolicies
{
    /// <summary>
    /// Lists the documents under retention policies that the user may see, as cards paged like
    /// the coding queue.
    /// </summary>
    public class RetentionPoliciesPresenter : LocalMaterialDesignPresenter
    {
        private RetentionPoliciesView_I _localView { get; set; }

        public RetentionPoliciesPresenter(RetentionPoliciesView_I view, NameValueCollection formData = null, bool isAjax = false)
            : base(view, formData, isAjax)
        {
            _localView = view;
            try
            {
                if (!isAjax)
                {
                    ContentCardCollectionDataSource dataSource = GetContentCardCollectionDataSource();
                    int totalFiles = dataSource.GetTotalFiles();
                    IContentCardCollection contentCardCollection = GetContentCardCollection(dataSource, _initialPageNumber);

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
            return new ContentCardCollectionRetentionPoliciesDataSource(_localView.GetPage(), _currentUser, null, _localView.GetSessionState());
        }

        public override string Ajax_GetNextPage()
        {
            IContentCardCollection contentCardCollection = GetContentCardCollection(GetContentCardCollectionDataSource());
            contentCardCollection.SetCurrentPage(ContentPager.GetPageNumberFromFormData(_formData));
            return contentCardCollection.GetContentCardHtmlForCurrentPage();
        }
    }
}
