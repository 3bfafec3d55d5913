/*
 * Serves the list of Sage 50 Canada connections. A full page load builds a card data source,
 * renders the first page of cards, sets the total count and shows an add hint when there are none.
 * Ajax calls skip that work: Ajax_GetNextPage returns the cards for a posted page number, and
 * Ajax_GetContent handles CreateNew by adding a connection and redirecting to its detail page.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess;
using System;
using System.Collections.Specialized;

namespace Dravobex.ContentCentral.WebUI.Admin.Integration.Sage50Canada {
  /// <summary>
  /// Presenter for the Sage 50 Canada connection list: it renders cards and handles creating a new
  /// connection.
  /// </summary>
  public class IntegrationCollectionPresenter: LocalMaterialDesignPresenter {

    #region Properties

    private IntegrationCollectionView_I _localView { get; set; }

    #endregion
    #region Constructors

    public IntegrationCollectionPresenter( IntegrationCollectionView_I view, NameValueCollection formData = null, bool isAjax = false ): base( view, formData, isAjax ) {

      this._localView = view;
      view._formData = formData;

      try {
        // The first page of cards is built only for full page loads.
        if ( !isAjax ) {
          ContentCardCollectionDataSource dataSource = GetContentCardCollectionDataSource();
          // The total is taken from the same data source as the cards, so the count and the add
          // hint agree with what is shown.
          int totalFiles = dataSource.GetTotalFiles();
          IContentCardCollection collection = GetContentCardCollection( dataSource, _initialPageNumber );

          _localView.AddContentCardCollectionToContent( collection );
          _localView.Infobar_TotalFiles = totalFiles;
          // With zero connections the view shows a hint to add one; any other count hides it.
          _localView.ShowAddHint = totalFiles == 0;
        }
      } catch ( Exception e ) {
        _localView.LogAndShowException( e );
      }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Each call builds a fresh data source from the page, the current user and the session state,
    /// so the constructor and later Ajax calls share no source object.
    /// </summary>
    private ContentCardCollectionDataSource GetContentCardCollectionDataSource() =>
      new ContentCardCollectionSage50CanadaIntegrationsDataSource( _localView.GetPage(), _currentUser, _localView.GetSessionState() );


    public enum EventType {
      CreateNew,
    }

    #endregion
    #region Derived Methods

    public override string Ajax_GetNextPage() {
      IContentCardCollection collection = GetContentCardCollection( GetContentCardCollectionDataSource() );
      // The page number comes from the posted form data, and only that page's cards are returned
      // as HTML.
      collection.SetCurrentPage( ContentPager.GetPageNumberFromFormData( _formData ) );

      return collection.GetContentCardHtmlForCurrentPage();
    }


    public override string Ajax_GetContent( string targetTypeOptional ) {
      string eventTypeString = KeyValueUtility.GetEventTypeFromCollection( _formData );

      EventType eventType;
      if ( Enum.TryParse( eventTypeString, out eventType ) ) {
        switch ( eventType ) {
          case EventType.CreateNew:
            // Creates the record first, then redirects to its edit page with the new id.
            Guid iaId = Dravobex.ContentCentral.BusinessObjects.Integration.Sage50Canada.Sage50Canada.AddNewAndReturnId();
            return Core.Ajax_GetRedirectScript( "~/Admin/Integration/Sage50Canada/Integration.aspx" + Sage50CanadaHelper.GetQueryStringForIntegrationApplication( iaId ) );
        }
      }

      // An event name that fails to parse gets null.
      return null;
    }

    #endregion
  }
}
