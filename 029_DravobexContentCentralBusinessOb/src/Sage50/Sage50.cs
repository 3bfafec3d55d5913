using System;
using System.Collections.Generic;
using System.Linq;
using Dravobex.ContentCentral.BusinessObjects.Integration.Sage50.API;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.Sage50
{
    /// <summary>
    /// List and lookup data of a Sage 50 company, read through a .NET SDK session of the integration.
    /// </summary>
    public static class Sage50
    {
        /// <summary>
        /// Values of one property of up to maxToReturn records of a resource. A resource that
        /// Sage50ResourceMetadata does not know gives an empty array without opening a session.
        /// </summary>
        public static string[] GetList(Guid integrationApplicationId, IntegrationApplication.Sage50.Settings settings, string resourceName, string resourceField, int maxToReturn, string filter, bool? useContainsStyleMatching)
        {
            if (!Sage50ResourceMetadata.GetKnownResourceNamesForListAndLookupData().Contains(resourceName))
                return new string[0];

            using (Sage50DotNet session = Sage50DotNet.GetSingleInstance(integrationApplicationId, settings.CompanyName, true, false))
            {
                return session.GetList(resourceName, resourceField, maxToReturn, filter, useContainsStyleMatching);
            }
        }

        /// <summary>
        /// One dictionary of the requested properties per record that meets the match entries. A resource
        /// that Sage50ResourceMetadata does not know gives an empty list without opening a session.
        /// </summary>
        public static List<Dictionary<string, string>> GetLookupResults(Guid integrationApplicationId, IntegrationApplication.Sage50.Settings settings, string resourceName, List<Sage50Proxy.LookupMatchEntry> matchEntries, List<string> returnPropertyNames, int maxToReturn)
        {
            if (!Sage50ResourceMetadata.GetKnownResourceNamesForListAndLookupData().Contains(resourceName))
                return new List<Dictionary<string, string>>();

            using (Sage50DotNet session = Sage50DotNet.GetSingleInstance(integrationApplicationId, settings.CompanyName, true, false))
            {
                return session.GetLookupResults(resourceName, matchEntries, returnPropertyNames, maxToReturn);
            }
        }
    }
}
