using System;
using System.Collections.Specialized;
using Dravobex.ContentCentral.BusinessObjects.Web;

namespace Dravobex.ContentCentral.WebUI.Admin.Integration.QuickBooksDesktop
{
    /// <summary>
    /// Query-string and form key for the QuickBooks Desktop pages only; the "_qbd_" key is not read
    /// by IntegrationHelper.
    /// </summary>
    public class QuickBooksDesktopHelper
    {
        private static readonly string Key_QuickBooksDesktop_IntegrationApplicationId = "_qbd_iaId";

        /// <summary>
        /// Returns querystring to open a QuickBooks Desktop integration application by id
        /// </summary>
        public static string GetQueryStringForIntegrationApplication(Guid integrationApplicationId)
        {
            NameValueCollection qsParams = new NameValueCollection();
            qsParams.Add(QuickBooksDesktopHelper.Key_QuickBooksDesktop_IntegrationApplicationId, integrationApplicationId.ToString());

            return KeyValueUtility.GetUrlEncodedQueryString(qsParams, true);
        }

        /// <summary>
        /// Gets the QuickBooks Desktop integration application from a submit request; null when the
        /// key is absent or does not parse.
        /// </summary>
        public static Guid? GetIntegrationApplicationFromFormData(NameValueCollection formData)
        {
            return KeyValueUtility.GetGuidFromCollectionByKey(formData, QuickBooksDesktopHelper.Key_QuickBooksDesktop_IntegrationApplicationId);
        }
    }
}
