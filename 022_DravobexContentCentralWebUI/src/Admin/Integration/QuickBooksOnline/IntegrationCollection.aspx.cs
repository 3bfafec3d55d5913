/*
 * Lists the QuickBooks Online integrations as cards and creates new ones. On a normal load, the
 * presenter builds a data source from the page, the current user and the session. It then renders
 * the initial page of cards, sets the infobar total and shows the empty-list hint when that total
 * is zero. Ajax posts create a fresh presenter that either serves further card pages or handles
 * CreateNew. CreateNew adds an integration and returns a script that redirects to its detail page,
 * addressed through IntegrationHelper's query string.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Web.UI.HtmlControls;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX;
using static Dravobex.ASPNET.Controls.MaterialDesign.Components.ContentContainer;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using static Dravobex.ContentCentral.BusinessObjects.AdminPermission;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.Admin.Integration;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;
using Core = Dravobex.ASPNET.Controls.MaterialDesign.Components.Core;
using ContentPager = Dravobex.ASPNET.Controls.MaterialDesign.Components.ContentPager;

namespace Dravobex.ContentCentral.WebUI.Admin.Integration.QuickBooksOnline
{
    using Dravobex.ContentCentral.WebUI.Properties;
    /// <summary>
    /// Besides the shared view members, the presenter only needs to toggle the empty-list hint.
    /// </summary>
    public interface IntegrationCollectionView_I : IViewBase, ILocalSettingsView
    {
        bool ShowAddHint { set; }
    }

    public class IntegrationCollection : ViewBase, IntegrationCollectionView_I
    {
        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ContentAddButton contentaddbutton;
        protected HtmlGenericControl div_noItemsHint;

        /// <summary>
        /// Marks the page as admin-only, gated on the Integrations permission.
        /// </summary>
        protected IntegrationCollection()
        {
            RequireAdmin = true;
            AdminPermission = PermissionType.Integrations;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // content
            ContentContainer_ForcedContentMode = ContentModeType.cards;
            ContentContainer_CustomThemeCssPath = "~/css/md/theme/integrationItems";

            // toolbar
            Toolbar_Title = Resources.ContentCardCollectionIntegrationApplicationsDataSource_IntegrationApplication_QuickBooksOnline;

            // set flag for refreshing content between browser back/forward operations
            ContentContainer_RefreshContentOnBrowserBackButton = true;

            // initialize presenter
            _presenter = new IntegrationCollectionPresenter(this, Request.QueryString);
        }

        /// <summary>
        /// Ajax posts use a new page instance and a presenter flagged isAjax, so the constructor
        /// renders nothing and the Ajax_ methods do the work.
        /// </summary>
        public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
        {
            IntegrationCollectionPresenter presenter = new IntegrationCollectionPresenter(new IntegrationCollection(), formData, true);
            return presenter;
        }

        /*##########################################################################################*/
        #region Properties

        /// <summary>
        /// Sets whether to show the add hint
        /// </summary>
        public bool ShowAddHint
        {
            set
            {
                div_noItemsHint.Visible = value;
            }
        }

        #endregion
    }

    public class IntegrationCollectionPresenter : LocalMaterialDesignPresenter
    {
        /// <summary>
        /// Names accepted in the posted event type; CreateNew is the only one.
        /// </summary>
        public enum EventType
        {
            CreateNew
        }

        private IntegrationCollectionView_I _localView { get; set; }

        /// <summary>
        /// formData defaults to null for callers that pass none; the isAjax flag decides whether
        /// the constructor renders the initial cards.
        /// </summary>
        public IntegrationCollectionPresenter(IntegrationCollectionView_I view, NameValueCollection formData = null, bool isAjax = false)
            : base(view, formData, isAjax)
        {
            _localView = view;
            view._formData = formData;

            try
            {
                // Only a full page load renders here. The total is read once and reused for both
                // the infobar and the hint, so a total of 0 shows the hint and any other count
                // hides it.
                if (!isAjax)
                {
                    // get collection data source
                    ContentCardCollectionDataSource cccds = GetContentCardCollectionDataSource();

                    // set total files
                    int totalFiles = cccds.GetTotalFiles();

                    // build cards for initial page
                    IContentCardCollection cardCollection = GetContentCardCollection(cccds, _initialPageNumber);

                    // add cards to content
                    _localView.AddContentCardCollectionToContent(cardCollection);

                    // set total files
                    _localView.Infobar_TotalFiles = totalFiles;

                    // set whether to show hint
                    _localView.ShowAddHint = totalFiles == 0;
                }
            }
            catch (Exception ex)
            {
                // A failure while loading cards is logged and shown on the page rather than thrown
                // out of the constructor.
                _localView.LogAndShowException(ex);
            }
        }

        /// <summary>
        /// Gets the content card collection data source for this application view
        /// </summary>
        /// <returns></returns>
        private ContentCardCollectionDataSource GetContentCardCollectionDataSource()
        {
            // A new data source is built on each call, so the first render and every Ajax page
            // request each query afresh.
            return new ContentCardCollectionQuickBooksOnlineIntegrationsDataSource(_localView.GetPage(), _currentUser, _localView.GetSessionState());
        }

        /// <summary>
        /// Builds the card collection with no page number, moves it to the page number the pager
        /// posted, and returns only that page's card HTML.
        /// </summary>
        public override string Ajax_GetNextPage()
        {
            // build the file cards for this page
            IContentCardCollection cardCollection = GetContentCardCollection(GetContentCardCollectionDataSource(), null);

            // get page number from form data to override automatic default
            cardCollection.SetCurrentPage(ContentPager.GetPageNumberFromFormData(_formData));

            // return content for current page
            return cardCollection.GetContentCardHtmlForCurrentPage();
        }

        public override string Ajax_GetContent(string targetTypeOptional)
        {
            // check event type
            string eventTypeString = KeyValueUtility.GetEventTypeFromCollection(_formData);
            IntegrationCollectionPresenter.EventType result;

            // An absent or unrecognised event type falls through to null. Enum.TryParse also
            // accepts numeric text, so '0' is read as CreateNew.
            if (Enum.TryParse(eventTypeString, out result))
            {
                // event
                switch (result)
                {
                    // The case relies on AddNewAndReturnId yielding an id, because .Value throws
                    // on null. The redirect opens the new integration's detail page, with the id
                    // under IntegrationHelper's application-id key.
                    case IntegrationCollectionPresenter.EventType.CreateNew:

                        // create new and get id
                        Guid? iaId = BusinessObjects.Integration.QuickBooksOnline.AddNewAndReturnId();

                        // redirect to new integration 
                        return Core.Ajax_GetRedirectScript("~/Admin/Integration/QuickBooksOnline/Integration.aspx" + IntegrationHelper.GetQueryStringForIntegrationApplication(iaId.Value), false);
                }
            }

            // Returning null means no script is sent for this event.
            return null;
        }
    }
}
