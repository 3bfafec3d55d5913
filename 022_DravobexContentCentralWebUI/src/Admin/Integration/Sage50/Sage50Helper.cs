using System;
using System.Collections.Specialized;
using System.Linq;
using System.Web;

namespace Dravobex.ContentCentral.WebUI.Admin.Integration.Sage50
{
    /// <summary>
    /// Query-string and form keys for the Sage50 pages only; these "_s50_" keys are not read by
    /// IntegrationHelper.
    /// </summary>
    public class Sage50Helper
    {
        /// <summary>
        /// Renaming either key breaks links made with the old name, since builders and readers must
        /// agree.
        /// </summary>
        private static readonly string Key_Sage50_IntegrationApplicationId = "_s50_iaId";
        private static readonly string Key_Sage50_CreateNewIntegrationApplication = "_s50_createNewIa";
        
        /***** QUERYSTRINGS *****/
        #region QueryStrings

        /// <summary>
        /// Returns querystring for a create new action
        /// </summary>
        /// <returns></returns>
        public static string GetQueryStringForCreateNew()
        {
            NameValueCollection qsParams = new NameValueCollection();
            qsParams.Add(Sage50Helper.Key_Sage50_CreateNewIntegrationApplication, true.ToString());

            return BusinessObjects.Web.KeyValueUtility.GetUrlEncodedQueryString(qsParams, true);
        }

        /// <summary>
        /// Returns querystring to open an Sage50 integration application by id
        /// </summary>
        /// <param name="integrationApplicationId"></param>
        /// <returns></returns>
        public static string GetQueryStringForIntegrationApplication(Guid integrationApplicationId)
        {
            // Integration.aspx reads this id through GetIntegrationApplicationFromFormData, so
            // both must use this one key.
            NameValueCollection qsParams = new NameValueCollection();
            qsParams.Add(Sage50Helper.Key_Sage50_IntegrationApplicationId, integrationApplicationId.ToString());

            return BusinessObjects.Web.KeyValueUtility.GetUrlEncodedQueryString(qsParams, true);
        }

        #endregion

        /***** FORM DATA *****/
        #region Form Data

        /// <summary>
        /// Gets the Sage50 integration application from a submit request
        /// </summary>
        /// <param name="formData"></param>
        /// <returns></returns>
        public static Guid? GetIntegrationApplicationFromFormData(NameValueCollection formData)
        {
            // Returns null when the key is absent or does not parse, and callers decide whether
            // that is an error.
            return BusinessObjects.Web.KeyValueUtility.GetGuidFromCollectionByKey(formData, Sage50Helper.Key_Sage50_IntegrationApplicationId);
        }

        /// <summary>
        /// Returns whether the Sage50 integration is being created from a submit request
        /// </summary>
        /// <param name="formData"></param>
        /// <returns></returns>
        public static bool? GetIsCreateNewFromFormData(NameValueCollection formData)
        {
            // Null means the flag was not posted, which is distinct from false.
            return BusinessObjects.Web.KeyValueUtility.GetBoolFromCollectionByKey(formData, Sage50Helper.Key_Sage50_CreateNewIntegrationApplication);
        }

        #endregion
    }
}
