/*
 * Decides, when the export action is opened, whether a results export is large enough to run
 * asynchronously. The constructor reads the grid's content location from the form data and skips
 * grid types that are not eligible for async export. For eligible types it builds the matching
 * grid data source for the current user and counts its files. The count and the async flag are
 * exposed as properties. Both keep their defaults of 0 and false when there is no location, no
 * eligible type, no user or no data source.
 */
using System;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.SessionState;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Web;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.Action
{
    /// <summary>
    /// Presenter for result exports.
    /// Determines the result count and whether the export should run asynchronously.
    /// </summary>
    public class ExportResultsPresenter : LocalUserControlMaterialDesignPresenter
    {
        public ExportResultsPresenter(ExportResultsView_I view, NameValueCollection formData = null, bool isAjax = false) 
            : base(view, formData, isAjax)
        {
            // The check runs on every construction, Ajax or not, so each new presenter may issue
            // its own count query.
            this._localView = view;

            // Pre-check: should this be an async export? (500+ rows)
            CheckIfAsyncExport();
        }

        /// <summary>
        /// This presenter supplies the count and the flag, not HTML.
        /// </summary>
        public override string Ajax_GetContent(string targetTypeOptional)
        {
            // Not used for downloads - return null
            return null;
        }

        private ExportResultsView_I _localView { get; set; }

        /// <summary>
        /// True if the result count is >= 500, meaning the export should run asynchronously.
        /// </summary>
        public bool IsAsyncExport { get; private set; }

        /// <summary>
        /// The total file count for this export.
        /// </summary>
        public int ResultCount { get; private set; }

        /// <summary>
        /// Checks if this export should be async by getting the record count upfront.
        /// </summary>
        private void CheckIfAsyncExport()
        {
            // Without a content location in the form data there is no grid to count, so both
            // properties keep their defaults.
            var gridTypeNullable = KeyValueUtility.GetContentLocationFromCollection(this._formData);
            if (!gridTypeNullable.HasValue)
            {
                return; // No widget context, can't determine count
            }

            var gridType = gridTypeNullable.Value;

            // Skip count query for grid types where async is never eligible
            if (!ExportResultsHandler.IsAsyncEligibleGridType(gridType))
            {
                // Ineligible grid types return before any data source is created, so no count
                // query runs for them.
                return;
            }

            // The ambient request context supplies the session and the user for the data source.
            HttpContext context = HttpContext.Current;

            // Get data source and check count
            ContentCardCollectionDocumentDataSource dataSource = GetDataSource(gridType, context);
            if (dataSource != null)
            {
                // ResultCount is set only here. If no data source is built, it stays at 0.
                ResultCount = dataSource.GetTotalFiles();
                // The threshold is inclusive: 499 results stay synchronous, while 500 switch to
                // async.
                IsAsyncExport = (ResultCount >= 500);
            }
        }

        /// <summary>
        /// Gets the appropriate data source based on the content location.
        /// </summary>
        private ContentCardCollectionDocumentDataSource GetDataSource(TypeOfGrid gridType, HttpContext context)
        {
            // Get user
            User currentUser = DocumentResultsMd.GetCurrentUser(context);
            // With no logged-in user there is no data source, which leaves the export synchronous
            // with a count of 0.
            if (currentUser == null)
            {
                return null;
            }

            // Create a page for the data source
            using (Page page = new Page())
            {
                // Each supported grid type maps to its own data source class, and every one is
                // built with the current user and session.
                switch (gridType)
                {
                    case TypeOfGrid.FieldOnlySearch:
                        return new ContentCardCollectionFieldOnlySearchDataSource(page, currentUser, null, context.Session);
                        
                    case TypeOfGrid.Search:
                        // Search is the only case that also receives the form data.
                        return new ContentCardCollectionSearchDataSource(page, currentUser, null, context.Session, _formData);
                        
                    case TypeOfGrid.ApprovalQueue:
                        return new ContentCardCollectionApprovalQueueDataSource(page, currentUser, null, context.Session);
                        
                    case TypeOfGrid.AdminApprovalQueue:
                        return new ContentCardCollectionAdminApprovalQueueDataSource(page, currentUser, null, context.Session);
                        
                    case TypeOfGrid.ReviewApprovalQueue:
                        return new ContentCardCollectionReviewApprovalQueueDataSource(page, currentUser, null, context.Session);
                        
                    case TypeOfGrid.HistoryApprovalQueue:
                        return new ContentCardCollectionHistoryApprovalQueueDataSource(page, currentUser, null, context.Session);
                        
                    case TypeOfGrid.CodingQueue:
                        return new ContentCardCollectionCodingQueueDataSource(page, currentUser, null, context.Session);
                        
                    case TypeOfGrid.AdminCodingQueue:
                        return new ContentCardCollectionAdminCodingQueueDataSource(page, currentUser, null, context.Session);
                        
                    case TypeOfGrid.WorkQueue:
                        return new ContentCardCollectionWorkQueueDataSource(page, currentUser, null, context.Session);
                        
                    case TypeOfGrid.AdminWorkQueue:
                        return new ContentCardCollectionAdminWorkQueueDataSource(page, currentUser, null, context.Session);
                        
                    case TypeOfGrid.SignatureQueue:
                        return new ContentCardCollectionSignatureQueueDataSource(page, currentUser, null, context.Session);
                        
                    case TypeOfGrid.SignatureQueueDocsAwaitingSignatures:
                        return new ContentCardCollectionSignatureQueueDocsAwaitingSignaturesDataSource(page, currentUser, null, context.Session);
                        
                    case TypeOfGrid.CheckedOut:
                        return new ContentCardCollectionCheckedOutDataSource(page, currentUser, null, context.Session);
                        
                    case TypeOfGrid.Favorites:
                        return new ContentCardCollectionFavoritesDataSource(page, currentUser, null, context.Session);
                        
                    default:
                        // Any other grid type yields null, so the caller leaves the defaults
                        // untouched.
                        return null;
                }
            }
        }

    }
}
