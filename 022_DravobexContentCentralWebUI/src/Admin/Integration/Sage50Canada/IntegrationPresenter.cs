/*
 * Serves the detail page for one Sage 50 Canada connection. A full page load reads the id from the
 * "_s50c_iaId" form key, shows the remove pane and fills the company name, user name, password and
 * company file path from the stored settings. Ajax calls skip that and reach Ajax_GetContent,
 * which acts on the posted event. SaveAndTest copies the view's values onto the settings, runs a
 * connection test and checks the reply by its echoed token. ConfirmRemove and Remove form a
 * two-step removal that ends with a redirect to the connection list.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using System;
using System.Collections.Specialized;
using System.Web;

namespace Dravobex.ContentCentral.WebUI.Admin.Integration.Sage50Canada {
  using Dravobex.ContentCentral.WebUI.Properties;
  /// <summary>
  /// Presenter for one Sage 50 Canada connection: it loads the settings, saves and tests them, and
  /// handles removal.
  /// </summary>
  public class IntegrationPresenter: LocalMaterialDesignPresenter {

    #region Properties

    private IntegrationView_I _localView { get; set; }

    #endregion

    #region Enums

    /// <summary>
    /// Parsed from the posted __eventType by a case-sensitive Enum.TryParse; a numeric string also
    /// parses, so "0" means SaveAndTest.
    /// </summary>
    public enum EventType {
      SaveAndTest,
      ConfirmRemove,
      Remove,
    };

    #endregion

    #region Constructors

    public IntegrationPresenter( IntegrationView_I view, NameValueCollection formData = null, bool isAjax = false ): base( view, formData, isAjax ) {

      this._localView = view;
      view._formData = formData;

      try {
        // Settings are loaded into the view only on full page loads.
        if ( !isAjax ) {
          Initialize();
        }
      } catch ( Exception e ) {
        // Errors from Initialize, the missing-id throw included, are passed to the view instead of
        // leaving the constructor.
        _localView.LogAndShowException( e );
      }
    }

    #endregion

    #region Methods

    private void Initialize() {
      Guid? iaId = Sage50CanadaHelper.GetIntegrationApplicationFromFormData( _formData );
      if ( iaId == null ) {
        // The constructor's catch shows this message when the key is absent or does not parse as a
        // Guid.
        throw new Exception( Resources.exception_Integration_CannotDetermineIntegrationApplication );
      }

      this._localView.ShowRemovePane = true;

      IntegrationApplication.Sage50Canada.Settings settings = new IntegrationApplication.Sage50Canada.Settings( iaId.Value );
      _localView.CompanyName = settings.CompanyName;
      _localView.CompanyUserName = settings.CompanyUserName;
      _localView.CompanyPassword = settings.CompanyPassword;
      _localView.CompanySaiFilePath = settings.CompanySaiFilePath;
      // With a CompanyName of "North" the title is the resource text, then " - ", then "North".
      _localView.Toolbar_Title = Resources.IntegrationApplication_Sage50Canada + " - " + settings.CompanyName;
    }


    /// <summary>
    /// Stores the entered settings, then runs a round-trip connection test through the integration
    /// service and returns script that shows the outcome.
    /// </summary>
    private string SaveAndTestAndReturnScriptContent( Guid iaId ) {
      string scriptList = string.Empty;

      IntegrationApplication.Sage50Canada.Settings settings = new IntegrationApplication.Sage50Canada.Settings( iaId );
      settings.CompanyName = _localView.CompanyName;
      settings.CompanyUserName = _localView.CompanyUserName;
      settings.CompanyPassword = _localView.CompanyPassword;
      // The test follows straight after the copy; unlike the QuickBooks Desktop page, no
      // authorization flag is checked first.
      settings.CompanySaiFilePath = _localView.CompanySaiFilePath;

      // A reply counts only when it echoes this one-time token; a stale or missing reply is
      // reported as timed out.
      string testToken = DateTime.UtcNow.Ticks.ToString();
      BusinessObjects.Integration.Sage50Canada.Sage50CanadaProxy proxy = new BusinessObjects.Integration.Sage50Canada.Sage50CanadaProxy( iaId );
      BusinessObjects.Integration.Sage50Canada.Sage50CanadaProxy.ConnectionTestResponse response = proxy.TestConnection( DateTime.UtcNow, testToken );

      // gotResponse is false whenever the echoed token differs from this one, and that case is
      // reported as a timeout instead of with the response's message.
      bool gotResponse = response.Token == testToken;
      if ( gotResponse && response.TestSucceeded ) {
        // The company name is JavaScript-encoded so quotes in it cannot break the toolbar script.
        scriptList += HtmlHelper.GetScriptElementAsString( string.Format( "toolbar_setTitle(\"{0}\");", HttpUtility.JavaScriptStringEncode( settings.CompanyName ) ) );
        scriptList += Core.Ajax_GetShowInfoMessageBoxScript( Resources.md_MessageBox_Title_Success, Resources.messagebox_body_ConnectionTestSuccessful );
        return scriptList;
      }

      // "\r\n" is replaced before "\n", so "x\r\ny" becomes "x<br />y" with one break; a null
      // message shows as empty.
      scriptList += Core.Ajax_GetShowExceptionMessageBoxScript( Resources.exception_Sage50_ConnectionIssue,
                                                                gotResponse
                                                                  ? ( response.TestMessage ?? string.Empty ).Replace( "\r\n", "<br />" ).Replace( "\n", "<br />" )
                                                                  : Resources.exception_Sage50_ConnectionTestTimedOut );
      return scriptList;
    }

    #endregion

    #region Derived Methods

    public override string Ajax_GetNextPage() {
      // The detail page has no paged list, so a next-page request is rejected.
      throw new NotSupportedException();
    }


    public override string Ajax_GetContent( string targetTypeOptional ) {
      string eventTypeString = KeyValueUtility.GetEventTypeFromCollection( _formData );
      EventType eventType;
      if ( Enum.TryParse( eventTypeString, out eventType ) ) {
        Guid? id = Sage50CanadaHelper.GetIntegrationApplicationFromFormData( _formData );

        IntegrationApplication ia = new IntegrationApplication();
        // Loading here lets both removal events check that the record still exists.
        bool loaded = ia.LoadByPrimaryKey( id.Value );

        switch ( eventType ) {
          case EventType.SaveAndTest:
            return SaveAndTestAndReturnScriptContent( id.Value );
          case EventType.ConfirmRemove:
            if ( loaded ) {
              // Connections that workflow actions use cannot be removed.
              if ( ia.WorkflowActionCollectionByIntegrationApplicationId.Count > 0 ) {
                return Core.Ajax_GetShowExceptionMessageBoxScript( Resources.exception_integration_WorkflowActionExists, string.Empty );
              }
              return Core.Ajax_GetShowConfirmationMessageBoxScript(
                Resources.messagebox_title_DisconnectIntegration,
                Resources.messagebox_body_ConfirmDisconnectAndRemoveIntegration,
                string.Format( "{0}={1}", "__eventType", EventType.Remove.ToString() ) );
            }
            // A record that did not load leaves the switch, and the method returns null.
            break;
          case EventType.Remove:
            if ( loaded ) {
              ia.MarkAsDeleted();
              ia.Save();
            }
            // The redirect is returned even when nothing was loaded to delete.
            return Core.Ajax_GetRedirectScript( "~/Admin/Integration/Sage50Canada/IntegrationCollection.aspx" );
        }
      }

      return null;
    }

    #endregion
  }
}
