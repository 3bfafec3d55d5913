/*
 * Serves the user's coding queue as pageable cards and supplies naming helpers for those cards.
 * OnLoad configures the view and builds a CodingQueuePresenter from the query string. On a full
 * load the presenter fills in the first page and the total file count. It also adds an info bar
 * link to AdminQueue.aspx when the current user's admin doc type lookup succeeds. AJAX paging
 * reuses the same data source through Ajax_GetNextPage, with an optional document id read from the
 * form data.
 */
using System;
using System.Collections.Specialized;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using static Dravobex.ASPNET.Controls.MaterialDesign.Components.ContentContainer;
using System.Web;
using System.IO;

namespace Dravobex.ContentCentral.WebUI.CodingQueue
{
    public class CodingQueue : ViewBase, CodingQueueView_I
    {
        /// <summary>
        /// "constructor" that gets executed while the page is getting ready
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            ContentContainer_DefaultContentMode = ContentModeType.cards;

            Toolbar_Title = Dravobex.ContentCentral.WebUI.Properties.Resources.md_ToolBar_Title_CodingQueue;

            InfoBar_SetCommonOptions();

            ContentContainer_RefreshContentOnBrowserBackButton = true;

            ContentLocation = TypeOfGrid.CodingQueue;
            _presenter = new CodingQueuePresenter(this, Request.QueryString);
        }

        public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
        {
            CodingQueue localView = new CodingQueue();

            localView.EnableEventValidation = false;

            return new CodingQueuePresenter(localView, formData, true);
        }
    }

    public static class CodingQueueHelper
    {
        public static string GetIdForCard(Guid postScanDocumentId)
        {
            // Guid.ToString() gives the 36-character hyphenated form, so an id is "card_" followed
            // by it, 41 characters in all.
            return "card_" + postScanDocumentId.ToString();
        }

        public static string GetCodingQueueItemName(PostScanDocument psd)
        {
            // Without a stored path, the name is the doc type's name, or "Document" when no doc
            // type is linked, followed by the Id in parentheses; a doc type named Invoice gives
            // "Invoice (" + Id + ")".
            if (String.IsNullOrEmpty(psd.DocumentPath))
            {
                string docTypeName = psd.UpToDocTypeByDocTypeId?.Name ?? "Document";
                return string.Format("{0} ({1})", docTypeName, psd.Id);
            }
            else
            {
                // Otherwise only the file name part is shown: C:\scans\a.pdf gives a.pdf.
                return Path.GetFileName(psd.DocumentPath);
            }
        }
    }

    public class CodingQueuePresenter : LocalMaterialDesignPresenter
    {
        private CodingQueueView_I _localView { get; set; }

        public CodingQueuePresenter(CodingQueueView_I view, NameValueCollection formData = null, bool isAjax = false) :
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


                    DocTypeCollection dtc = new DocTypeCollection();
                    // When LoadByAdminPSDs reports true for the current user, the info bar gets an
                    // admin entry whose click runs md_redirectTo to the admin queue.
                    // VirtualPathUtility.ToAbsolute turns the ~ path into one rooted at the
                    // application's virtual directory.
                    if (dtc.LoadByAdminPSDs(_currentUser.Id.Value, null))
                    {
                        view.Infobar_EnableAdmin = true;
                        view.Infobar_AdminTitle = Properties.Resources.cq_CodingQueueAdministration;
                        view.Infobar_Admin_OnClick = "md_redirectTo('" + VirtualPathUtility.ToAbsolute("~/CodingQueue/AdminQueue.aspx") + "');";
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
            Guid? id = null;
            // An id in the form data is passed on to the data source. A value that is not a valid
            // Guid makes new Guid throw FormatException, which the constructor's try block catches
            // and logs.
            if (_formData["Id"] != null)
            {
                id = new Guid(_formData["id"]);
            }
            return new ContentCardCollectionCodingQueueDataSource(_localView.GetPage(), _currentUser,
                id, _localView.GetSessionState());
        }

        public override string Ajax_GetNextPage()
        {
            IContentCardCollection ccc = GetContentCardCollection(GetContentCardCollectionDataSource());
            ccc.SetCurrentPage(ContentPager.GetPageNumberFromFormData(_formData));

            return ccc.GetContentCardHtmlForCurrentPage();
        }

        public override string Ajax_GetContent(string targetTypeOptional)
        {
            return null;
        }
    }
}
