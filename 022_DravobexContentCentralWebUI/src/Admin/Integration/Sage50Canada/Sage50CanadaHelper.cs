using System;
using System.Collections.Specialized;
using Dravobex.ContentCentral.BusinessObjects.Web;

namespace Dravobex.ContentCentral.WebUI.Admin.Integration.Sage50Canada {

  /// <summary>
  /// Builds and reads the query string key that identifies a Sage 50 Canada connection.
  /// </summary>
  public class Sage50CanadaHelper {
    #region Methods

    public static string GetQueryStringForIntegrationApplication( Guid integrationApplicationId ) {
      NameValueCollection collection = new NameValueCollection {
        { Key_Sage50Canada_IntegrationApplicationId, integrationApplicationId.ToString() }
      };

      return KeyValueUtility.GetUrlEncodedQueryString( collection, true );
    }


    /// <summary>
    /// Returns null when the key is missing or not a Guid.
    /// </summary>
    public static Guid? GetIntegrationApplicationFromFormData( NameValueCollection formData ) {
      return KeyValueUtility.GetGuidFromCollectionByKey( formData, Key_Sage50Canada_IntegrationApplicationId );
    }

    #endregion

    #region Keys

    private static readonly string Key_Sage50Canada_IntegrationApplicationId = "_s50c_iaId";

    #endregion
  }
}
