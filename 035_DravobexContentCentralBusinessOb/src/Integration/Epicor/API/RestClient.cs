/*
 * Wraps an inner RestClientInternal that does the Epicor REST work, passing each call straight
 * through and reshaping its results. Only Create assigns the inner client, so an instance made any
 * other way has none to call. Lookup rows come back as CrossAppDomainExpandoObject and are turned
 * into ExpandoObject here. A new AP invoice comes back as JSON text and is deserialized here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Dynamic;
using HtmlAgilityPack;
using static Dravobex.ContentCentral.BusinessObjects.IntegrationApplication.Epicor;
using Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_APInvoiceSvc;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API
{
    public partial class RestClient : IDisposable
    {
        #region Private Members

        private bool _disposedValue;
        private RestClientInternal _internalClient;

        #endregion

        #region Static

        public static RestClient Create(SettingsReadOnly settings)
        {
            return new RestClient
            {
                _internalClient = RestClientInternal.Create(settings)
            };
        }

        #endregion

        #region Dispose

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes every Dispose call after the first do nothing.
            if (!_disposedValue)
            {
                if (disposing)
                {
                    // Dispose managed state (managed objects)
                    _internalClient?.Dispose();
                    _internalClient = null;
                }

                _disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(disposing As Boolean) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Public Methods

        public bool TestConnection(out string errorMessage)
        {
            return _internalClient.TestConnection(out errorMessage);
        }

        public IEnumerable<string> GetListData(string resourceName, string propertyName, int maxToReturn, string filter = null)
        {
            return _internalClient.GetListData(resourceName, propertyName, maxToReturn, filter);
        }

        public ExpandoObject[] PerformLookup(string resourceName, Dictionary<string, string> filterFieldNamesAndValues, int maxToReturn)
        {
            CrossAppDomainExpandoObject[] returnVal = _internalClient.PerformLookup(resourceName, filterFieldNamesAndValues, maxToReturn);
            return returnVal.Select(x => x.ToExpandoObject()).ToArray();
        }

        public bool CreateAPInvoice(APInvHedRow apInvHed, APInvDtlRow[] apInvDtls, APInvExpRow[] apInvExps, APInvExpTGLCRow[] apInvExpTGLCs, out APInvHedRow newAPInvoice, out APInvDtlRow[] newAPInvDtls, out Exception exception)
        {
            // The inner client returns the created header and detail rows as JSON text, and they
            // are parsed only when it reports success.
            bool success = _internalClient.CreateAPInvoice(apInvHed, apInvDtls, apInvExps, apInvExpTGLCs, out string apInvHedJson, out string apInvDtlsJson, out exception);
            if (success)
            {
                newAPInvoice = APInvHedRow.FromJson(apInvHedJson);
                // The detail JSON is a bare array, so it is wrapped as an OData set body to reuse
                // that parser: [{...}] becomes { "value": [{...}] }.
                var newAPInvDtlsOData = ODataSetResponseOfListOfAPInvDtlRow.FromJson("{ \"value\": " + apInvDtlsJson + " }");
                newAPInvDtls = newAPInvDtlsOData.Value.ToArray();
            }
            else
            {
                // On failure both outputs are null, and exception holds what the inner client
                // reported.
                newAPInvoice = null;
                newAPInvDtls = null;
            }

            return success;
        }

        #endregion
    }
}
