// Stand-in for a session with Sage 50 (US) through its .NET SDK: Sage 50 is a Windows desktop program that is not installed
// here, so no session opens and every attempt reports Sage 50 absent.
using System;
using System.Collections.Generic;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.Sage50.API
{
    public sealed class Sage50DotNet : IDisposable
    {
        private Sage50DotNet()
        {
        }

        /// <summary>
        /// Opens the session of an integration with its Sage 50 company. unattended is true in the service,
        /// resetAccessCounter when an administrator authorises access.
        /// </summary>
        public static Sage50DotNet GetSingleInstance(Guid integrationApplicationId, string companyName, bool unattended, bool resetAccessCounter)
        {
            throw Sage50NotInstalled.Exception();
        }

        public bool CompanyAuthorizationGranted { get; private set; }

        public bool CompanyAuthorizationPending { get; private set; }

        public string CompanyAuthorizationResultName { get; private set; }

        public string[] GetList(string resourceName, string resourceField, int maxToReturn, string filter, bool? useContainsStyleMatching)
        {
            throw Sage50NotInstalled.Exception();
        }

        public List<Dictionary<string, string>> GetLookupResults(string resourceName, List<Sage50Proxy.LookupMatchEntry> matchEntries, List<string> returnPropertyNames, int maxToReturn)
        {
            throw Sage50NotInstalled.Exception();
        }

        public void Dispose()
        {
        }
    }
}
