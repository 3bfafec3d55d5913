/*
 * Presenter for the QuickBooks Desktop integrations list. On a full page load, its constructor
 * gets the integrations data source, adds the first page of cards to the view, and sets the total
 * and the empty-list hint. On Ajax requests it skips that work and only answers later calls.
 * Ajax_GetNextPage returns card HTML for the page number in the form data. Ajax_GetContent handles
 * the CreateNew event by adding an integration and returning a redirect script to its edit page.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.CCWebServices;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.Security;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;
using System;
using System.Collections.Specialized;

namespace Dravobex.ContentCentral.WebUI.Admin.Integration.QuickBooksDesktop
{
    public class IntegrationCollectionPresenter : LocalMaterialDesignPresenter
    {
        #region Private Properties

        /// <summary>
        /// Typed view kept for members such as ShowAddHint and AddContentCardCollectionToContent.
        /// </summary>
        private IntegrationCollectionView_I _localView { get; set; }
            
        #endregion

        #region Constructors

        public IntegrationCollectionPresenter(IntegrationCollectionView_I view, NameValueCollection formData = null, bool isAjax = false) : base(view, formData, isAjax)
        {
            _localView = view;
            // Gives the view the same collection the presenter uses: the query string on a page
            // load, the posted form data on an Ajax call.
            view._formData = formData;

            try
            {
                // Ajax instances skip the initial load; they only serve the Ajax_ methods.
                if (!isAjax)
                {
                    // Get the datasource
                    ContentCardCollectionDataSource dataSource = GetContentCardCollectionDataSource();

                    // Total file count
                    int totalFiles = dataSource.GetTotalFiles();

                    // Files collection
                    IContentCardCollection files = GetContentCardCollection(dataSource, _initialPageNumber);

                    // Add the collection to the content
                    _localView.AddContentCardCollectionToContent(files);

                    // Infobar
                    _localView.Infobar_TotalFiles = totalFiles;
                    _localView.ShowAddHint = totalFiles == 0;
                }
            }
            catch (Exception e)
            {
                // Any failure while loading is logged and shown through the view rather than
                // thrown from the constructor.
                _localView.LogAndShowException(e);
            }
        }

        #endregion

        #region Private Methods

        private ContentCardCollectionDataSource GetContentCardCollectionDataSource()
        {
            // A new data source per call, built from the view's page and session state and the
            // current user.
            return new Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess.ContentCardCollectionQuickBooksDesktopIntegrationsDataSource(_localView.GetPage(), _currentUser, _localView.GetSessionState());
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns just content card html data for files that are scrolled into view.
        /// </summary>
        public override string Ajax_GetNextPage()
        {
            // Files collection
            IContentCardCollection files = GetContentCardCollection(GetContentCardCollectionDataSource());

            // Move to the user's page
            files.SetCurrentPage(ContentPager.GetPageNumberFromFormData(_formData));

            // Just return the results
            return files.GetContentCardHtmlForCurrentPage();
        }

        /// <summary>
        /// Returns specific html data for a specific event (id_eventType on the req params).
        /// </summary>
        /// <param name="targetTypeOptional">Used to determine which content to load. Can be "card" or "collection".</param>
        public override string Ajax_GetContent(string targetTypeOptional)
        {
            // Check for known ajax events
            string eventParam = KeyValueUtility.GetEventTypeFromCollection(_formData);

            EventType eventEnum;
            // TryParse also accepts numeric text, so "0" maps to CreateNew, while an undefined
            // number such as "7" parses but matches no case and falls through to null.
            if (Enum.TryParse<EventType>(eventParam, out eventEnum))
            {
                switch (eventEnum)
                {
                    case EventType.CreateNew:
                        Guid? integrationApplicationId = BusinessObjects.IntegrationApplication.QuickBooksDesktop.AddNewAndReturnId();
                        // The new id goes into the Integration.aspx query string, so the browser
                        // lands on the edit page of the record just created.
                        return Core.Ajax_GetRedirectScript("~/Admin/Integration/QuickBooksDesktop/Integration.aspx" + QuickBooksDesktopHelper.GetQueryStringForIntegrationApplication(integrationApplicationId.Value), false);
                }
            }

            // Null for a missing, unknown or unhandled event.
            return null;
        }

        #endregion
        #region Public Enums

        /// <summary>
        /// Names compared against the event type in the form data; CreateNew is the only one.
        /// </summary>
        public enum EventType
        {
            CreateNew
        }

        #endregion
    }
}
