/*
 * Presenter for the Sage X3 integration list. A normal load gets the card data source, renders the
 * first page of cards into the view, sets the total count and shows the no-items hint when that
 * count is zero. Ajax calls either return the next page of card HTML or, for CreateNew, add an
 * integration and redirect to its settings page.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.AdminPermission;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess;
using System;
using System.Collections.Specialized;

namespace Dravobex.ContentCentral.WebUI.Admin.Integration.SageX3 {
  public class IntegrationCollectionPresenter: LocalMaterialDesignPresenter {

    #region Properties

    private IntegrationCollectionView_I _localView { get; set; }

    #endregion
    #region Constructors

    public IntegrationCollectionPresenter( IntegrationCollectionView_I view, NameValueCollection formData = null, bool isAjax = false ): base( view, formData, isAjax ) {

      this._localView = view;
      view._formData = formData;
      
      try {
        if ( !isAjax ) {
          // The count and the first page of cards both come from this one data source instance.
          ContentCardCollectionDataSource dataSource = GetContentCardCollectionDataSource();
          int totalFiles = dataSource.GetTotalFiles();
          IContentCardCollection collection = GetContentCardCollection( dataSource, _initialPageNumber );

          _localView.AddContentCardCollectionToContent( collection );
          _localView.Infobar_TotalFiles = totalFiles;          
          // Example: zero integrations shows the hint; one or more hides it.
          _localView.ShowAddHint = totalFiles == 0;          
        }
      } catch ( Exception e ) {
        _localView.LogAndShowException( e );
      }
    }

    #endregion




    #region Methods

    /// <summary>
    /// A new data source is built on each call from the page, the current user and the session
    /// state.
    /// </summary>
    private ContentCardCollectionDataSource GetContentCardCollectionDataSource() =>
      new ContentCardCollectionSageX3IntegrationsDataSource( _localView.GetPage(), _currentUser, _localView.GetSessionState() );


    public enum EventType {
      CreateNew,
    }

    #endregion
    #region Derived Methods

    public override string Ajax_GetNextPage() {
      IContentCardCollection collection = GetContentCardCollection( GetContentCardCollectionDataSource() );
      // The page number comes from the posted form data, not from any stored state.
      collection.SetCurrentPage( ContentPager.GetPageNumberFromFormData( _formData ) );

      return collection.GetContentCardHtmlForCurrentPage();
    }



    public override string Ajax_GetContent( string targetTypeOptional ) {
      string eventTypeString = KeyValueUtility.GetEventTypeFromCollection( _formData );
      
      EventType eventType;
      if ( Enum.TryParse( eventTypeString, out eventType ) ) {
        switch ( eventType ) {          
          case EventType.CreateNew: 
            // The new id goes into the settings page's query string, so Integration.aspx opens on
            // the integration just created.
            Guid? iaId = Dravobex.ContentCentral.BusinessObjects.Integration.SageX3.SageX3.AddNewAndReturnId();
            return Core.Ajax_GetRedirectScript( "~/Admin/Integration/SageX3/Integration.aspx" + SageX3Helper.GetQueryStringForIntegrationApplication( iaId.Value ) );
        }       
      }

      return null;
    }

    #endregion
  }
}
