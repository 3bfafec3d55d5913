/*
 * Builds and reads the query-string keys the Sage X3 pages use to pass an integration application
 * id or a create-new flag. Builders URL-encode a one-entry collection; readers return nullable
 * values taken from form data through KeyValueUtility.
 */
using System;
using System.Collections.Specialized;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Web;

namespace Dravobex.ContentCentral.WebUI.Admin.Integration.SageX3 {

  public class SageX3Helper {    
    #region Methods

    /// <summary>
    /// The flag is written with bool.ToString(), which gives "True".
    /// </summary>
    public static string GetQueryStringForCreateNew() {
      NameValueCollection collection = new NameValueCollection {
        { Key_SageX3_CreateNewIntegrationApplication, true.ToString() }
      };
      return KeyValueUtility.GetUrlEncodedQueryString( collection );
    }


    public static string GetQueryStringForIntegrationApplication( Guid integrationApplicationId ) {
      NameValueCollection collection = new NameValueCollection {          
        { Key_SageX3_IntegrationApplicationId, integrationApplicationId.ToString() }
      };

      return KeyValueUtility.GetUrlEncodedQueryString( collection );
    }


    public static Guid? GetIntegrationApplicationFromFormData( NameValueCollection formData ) {
      return KeyValueUtility.GetGuidFromCollectionByKey( formData, Key_SageX3_IntegrationApplicationId );
    }


    public static bool? GetIsCreateNewFromFormData( NameValueCollection formData ) {
      return KeyValueUtility.GetBoolFromCollectionByKey( formData, Key_SageX3_CreateNewIntegrationApplication );
    }

    #endregion

    #region Keys

    /// <summary>
    /// Pages and presenters all depend on these exact key strings; changing one breaks links
    /// already built with the old key.
    /// </summary>
    private static readonly string Key_SageX3_IntegrationApplicationId = "_sX3_iaId";
    private static readonly string Key_SageX3_CreateNewIntegrationApplication = "_sX3_createNewIa";

    #endregion
  }
}
