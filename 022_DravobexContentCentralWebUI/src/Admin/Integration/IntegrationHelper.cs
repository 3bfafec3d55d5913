using System;
using System.Collections.Specialized;
using Dravobex.ContentCentral.BusinessObjects.Web;

namespace Dravobex.ContentCentral.WebUI.Admin.Integration
{
    /// <summary>
    /// Builds and reads the query-string and form keys shared by the integration admin pages. A
    /// value written under one of these keys is only found again when the matching reader uses the
    /// same key, so renaming a key breaks links already issued.
    /// </summary>
    public class IntegrationHelper
    {
        /// <summary>
        /// These keys carry an "_integration_" prefix, so they never collide with the "_s50_" keys
        /// in Sage50Helper; a Sage50 id written by one helper is not readable through the other.
        /// </summary>
        private static readonly string Key_IntegrationApplicationId = "_integration_iaId";
        private static readonly string Key_IntegrationQboRealmId = "_integration_qboRealmId";
        private static readonly string Key_CreateNewIntegrationApplication = "_integration_createNewIa";
        private static readonly string Key_IntegrationWorkdayCustomReportId = "_integration_workdayCustomReportId";

        /***** QUERYSTRINGS *****/
        #region QueryStrings

        /// <summary>
        /// Returns querystring for a create new action
        /// </summary>
        /// <returns></returns>
        public static string GetQueryStringForCreateNew()
        {
            NameValueCollection qsParams = new NameValueCollection();
            qsParams.Add(Key_CreateNewIntegrationApplication, true.ToString());

            // The same helper and flag are used by every builder in this class and in
            // Sage50Helper, so all produced query strings share one shape.
            return KeyValueUtility.GetUrlEncodedQueryString(qsParams, true);
        }

        /// <summary>
        /// Returns querystring to open an integration application by id
        /// </summary>
        /// <param name="integrationApplicationId"></param>
        /// <returns></returns>
        public static string GetQueryStringForIntegrationApplication(Guid integrationApplicationId)
        {
            NameValueCollection qsParams = new NameValueCollection();
            qsParams.Add(Key_IntegrationApplicationId, integrationApplicationId.ToString());

            return KeyValueUtility.GetUrlEncodedQueryString(qsParams, true);
        }

        /// <summary>
        /// The realm id is added as given, with no parsing, and comes back as a string through
        /// GetQboRealmIdFromFormData.
        /// </summary>
        public static string GetQueryStringForQboRealmId(string qboRealmId)
        {
            NameValueCollection qsParams = new NameValueCollection();
            qsParams.Add(Key_IntegrationQboRealmId, qboRealmId);

            return KeyValueUtility.GetUrlEncodedQueryString(qsParams, true);
        }

        /// <summary>
        /// Both ids go into one query string, so a reader can take the application id and the
        /// report id from the same request.
        /// </summary>
        public static string GetQueryStringForIntegrationApplicationWorkdayCustomReport(Guid integrationApplicationId, Guid customReportId)
        {
            NameValueCollection qsParams = new NameValueCollection();
            qsParams.Add(Key_IntegrationApplicationId, integrationApplicationId.ToString());
            qsParams.Add(Key_IntegrationWorkdayCustomReportId, customReportId.ToString());

            return KeyValueUtility.GetUrlEncodedQueryString(qsParams, true);
        }

        #endregion

        /***** FORM DATA *****/
        #region Form Data

        /// <summary>
        /// Gets the integration application from a submit request
        /// </summary>
        /// <param name="formData"></param>
        /// <returns></returns>
        public static Guid? GetIntegrationApplicationFromFormData(NameValueCollection formData)
        {
            // Returns null rather than throwing when the key is absent, so callers must check
            // HasValue before using the id.
            return KeyValueUtility.GetGuidFromCollectionByKey(formData, Key_IntegrationApplicationId);
        }

        /// <summary>
        /// Gets the qbo realm id from a submit request
        /// </summary>
        /// <param name="formData"></param>
        /// <returns></returns>
        public static string GetQboRealmIdFromFormData(NameValueCollection formData)
        {
            return KeyValueUtility.GetStringFromCollectionByKey(formData, Key_IntegrationQboRealmId);
        }

        /// <summary>
        /// Returns whether the integration is being created from a submit request
        /// </summary>
        /// <param name="formData"></param>
        /// <returns></returns>
        public static bool? GetIsCreateNewFromFormData(NameValueCollection formData)
        {
            // Nullable, so an absent flag can be told apart from an explicit false.
            return KeyValueUtility.GetBoolFromCollectionByKey(formData, Key_CreateNewIntegrationApplication);
        }

        /// <summary>
        /// Gets the Workday custom report id from a submit request
        /// </summary>
        /// <param name="formData"></param>
        /// <returns></returns>
        public static Guid? GetWorkdayCustomReportFromFormData(NameValueCollection formData)
        {
            return KeyValueUtility.GetGuidFromCollectionByKey(formData, Key_IntegrationWorkdayCustomReportId);
        }

        #endregion
    }
}
