// Stand-in for a session with Sage 50 (US) through its COM server: Sage 50 is a Windows desktop program that is not installed
// here, so no session opens and every attempt reports Sage 50 absent.
using System;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.Sage50.API
{
    public sealed class Sage50Interop : IDisposable
    {
        private Sage50Interop()
        {
        }

        /// <summary>
        /// Logs on to the Sage 50 company of an integration. unattended is true in the service,
        /// resetAccessCounter when an administrator authorises access.
        /// </summary>
        public static Sage50Interop GetSingleInstance(Guid integrationApplicationId, string companyName, string userName, string password, bool unattended, bool resetAccessCounter)
        {
            throw Sage50NotInstalled.Exception();
        }

        /// <summary>
        /// Imports one purchase invoice: its journal fields and one field list per line.
        /// </summary>
        public void ExportPurchaseInvoice(Sage50Proxy.EnumFieldAndValue[] fieldsAndValues, Sage50Proxy.EnumFieldAndValue[][] lineItemFieldsAndValues)
        {
            throw Sage50NotInstalled.Exception();
        }

        public void Dispose()
        {
        }
    }
}
