/*
 * Presenter behind the Sage X3 connection settings page. On a normal load it reads the integration
 * application id from the form data, loads that integration's settings and copies them into the
 * view. On Ajax calls it parses an event name and either copies the view's values into settings
 * and tests the connection, asks for removal confirmation, or deletes the integration and
 * redirects to the list. Results for the browser are script strings built by Core or HtmlHelper.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.AdminPermission;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using System;
using System.Collections.Specialized;
using System.Web;

namespace Dravobex.ContentCentral.WebUI.Admin.Integration.SageX3 {
  using Dravobex.ContentCentral.WebUI.Properties;
  public class IntegrationPresenter: LocalMaterialDesignPresenter {

    #region Properties

    private IntegrationView_I _localView { get; set; }

    private object _qbd { get; set; }

    #endregion





    #region Enums

    /// <summary>
    /// Names must match the posted event-type value because Ajax_GetContent parses it with
    /// Enum.TryParse; the ConfirmRemove dialog posts back Remove.
    /// </summary>
    public enum EventType {
      SaveAndTest,
      ConfirmRemove,
      Remove,    
    };


    #endregion



    #region Constructors

    /// <summary>
    /// Only the non-Ajax path loads settings; any exception there is logged and shown by the view
    /// instead of propagating.
    /// </summary>
    public IntegrationPresenter( IntegrationView_I view, NameValueCollection formData = null, bool isAjax = false ): base( view, formData, isAjax ) {

      this._localView = view;
      view._formData = formData;

      try {
        if ( !isAjax ) {
          Initialize();
        }
      } catch ( Exception e ) {
        _localView.LogAndShowException( e );
      }
    }

    #endregion



    #region Methods

    private void Initialize() {
      Guid? iaId = SageX3Helper.GetIntegrationApplicationFromFormData( _formData );
      // Without an id no settings can be loaded, so the method throws here and the constructor's
      // catch shows the error.
      if ( iaId == null ) {
        throw new Exception( Resources.exception_Sage50_CannotDetermineIntegrationApplication );
      }

      this._localView.ShowRemovePane = true;

      Dravobex.ContentCentral.BusinessObjects.IntegrationApplication.SageX3.Settings settings = new Dravobex.ContentCentral.BusinessObjects.IntegrationApplication.SageX3.Settings(iaId.Value);
      _localView.ConnectionName = settings.ConnectionName;
      _localView.UserName = settings.UserName;
      _localView.Password = settings.Password;
      _localView.UseHttps = settings.UseHttps;
      _localView.ServerName = settings.ServerName;
      _localView.Port = settings.Port;
      _localView.WebServicePoolAlias = settings.WebServicePoolAlias;
      _localView.EnableLogging = settings.EnableLogging;

      // Example: a connection named Main gives the title resource text followed by " - Main".
      _localView.Toolbar_Title = Resources.md_ToolBar_Title_SageX3 + " - " + settings.ConnectionName;
    }


    /// <summary>
    /// Copies the view values onto the settings for iaId, then tests the connection with a new
    /// SageX3 object for the same id. Success returns a script that retitles the toolbar and shows
    /// a success box; failure returns an error box carrying the test's error message.
    /// </summary>
    private string SaveAndTestAndReturnScriptContent( Guid iaId ) {
      string scriptList = string.Empty;

      Dravobex.ContentCentral.BusinessObjects.IntegrationApplication.SageX3.Settings settings = new Dravobex.ContentCentral.BusinessObjects.IntegrationApplication.SageX3.Settings(iaId);
      settings.ConnectionName = _localView.ConnectionName;
      settings.UserName = _localView.UserName;
      settings.Password = _localView.Password;
      settings.UseHttps = _localView.UseHttps;
      settings.ServerName = _localView.ServerName;
      settings.Port = _localView.Port.Trim();
      settings.WebServicePoolAlias = _localView.WebServicePoolAlias;
      settings.EnableLogging = _localView.EnableLogging;

      Dravobex.ContentCentral.BusinessObjects.Integration.SageX3.SageX3 integration = new Dravobex.ContentCentral.BusinessObjects.Integration.SageX3.SageX3(iaId);
      string errorMessage;
      bool success = integration.TestConnection(out errorMessage);
      if (success) {
        // JavaScriptStringEncode escapes the name so quotes or backslashes in it cannot end the
        // script's string literal early.
        scriptList += HtmlHelper.GetScriptElementAsString( string.Format( "toolbar_setTitle(\"{0}\");", HttpUtility.JavaScriptStringEncode( settings.ConnectionName ) ) );
        scriptList += Core.Ajax_GetShowInfoMessageBoxScript(Resources.md_MessageBox_Title_Success, Resources.messagebox_body_ConnectionTestSuccessful);
        return scriptList;
      }

      scriptList += Core.Ajax_GetShowExceptionMessageBoxScript(Resources.exception_Sage50_ConnectionIssue, errorMessage);
      return scriptList;
    }




   
    #endregion





    #region Derived Methods

    public override string Ajax_GetNextPage() {
      throw new NotSupportedException();
    }


    
    public override string Ajax_GetContent( string targetTypeOptional ) {
      string eventTypeString = KeyValueUtility.GetEventTypeFromCollection( _formData );
      EventType eventType;
      // Event names that fail to parse skip the switch and return null.
      if ( Enum.TryParse( eventTypeString, out eventType ) ) {
        Guid? id = SageX3Helper.GetIntegrationApplicationFromFormData( _formData );
        
        Dravobex.ContentCentral.BusinessObjects.IntegrationApplication ia = new Dravobex.ContentCentral.BusinessObjects.IntegrationApplication();
        // id.Value requires the integration id in the form data; loaded is false when no record
        // matches it.
        bool loaded = ia.LoadByPrimaryKey( id.Value );

        switch ( eventType ) {
          case EventType.SaveAndTest:
            return SaveAndTestAndReturnScriptContent( id.Value);
          case EventType.ConfirmRemove:
            if (loaded) {
              // An integration still referenced by workflow actions cannot be removed; the user
              // sees an error instead of the confirmation.
              if (ia.WorkflowActionCollectionByIntegrationApplicationId.Count > 0) {
                return Core.Ajax_GetShowExceptionMessageBoxScript(Resources.exception_integration_WorkflowActionExists, string.Empty);
              }
              else {
              return Core.Ajax_GetShowConfirmationMessageBoxScript(
                Resources.messagebox_title_DisconnectIntegration,
                Resources.messagebox_body_ConfirmDisconnectAndRemoveIntegration,
                string.Format("{0}={1}","__eventType",EventType.Remove.ToString()));
              }
            }
            // Reached when the integration did not load; control leaves the switch and returns
            // null.
            break;
          case EventType.Remove:
            // A missing integration is skipped, but the redirect to the list still happens.
            if (loaded) { 
              ia.MarkAsDeleted();
              ia.Save();
            }
            return Core.Ajax_GetRedirectScript( "~/Admin/Integration/SageX3/IntegrationCollection.aspx" );
        }
      }

      return null;
    }

    #endregion
  }
}
