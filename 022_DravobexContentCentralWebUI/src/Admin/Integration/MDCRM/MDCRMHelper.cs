/*
 * Turns an MDCRM connection id into a URL-encoded query string under the key "_mdcrm_iaId";
 * nothing in this class reads the key back.
 */
using System;
using System.Collections.Specialized;
using Dravobex.ContentCentral.BusinessObjects.Web;

namespace Dravobex.ContentCentral.WebUI.Admin.Integration.MDCRM
{
    /// <summary>
    /// Builds the query string key that identifies an MDCRM connection.
    /// </summary>
    public class MDCRMHelper
    {
        public static string GetQueryStringForIntegrationApplication(Guid integrationApplicationId)
        {
            NameValueCollection collection = new NameValueCollection {
                { Key_MDCRM_IntegrationApplicationId, integrationApplicationId.ToString() }
            };

            // This call passes no second argument to GetUrlEncodedQueryString, where the
            // QuickBooks Desktop and Sage 50 Canada helpers pass true.
            return KeyValueUtility.GetUrlEncodedQueryString(collection);
        }

        private static readonly string Key_MDCRM_IntegrationApplicationId = "_mdcrm_iaId";
    }
}
