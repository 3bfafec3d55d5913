/*
 * Sends AP invoice datasets to the Erp.BO.APInvoiceSvc service through CallServiceBoPost, with one
 * helper each for ChangeInvoiceVendorAmt, PreUpdate and UpdateMaster. Each helper posts the
 * caller's dataset and returns the ds parameter from the response, so one helper's result can feed
 * the next. The UpdateMaster helper also hands back its result through a ref argument and as JSON.
 */
using Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_APInvoiceSvc;
using EpicorRestAPI;
using Newtonsoft.Json;
using System;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API
{
    public partial class RestClient : IDisposable
    {
        private sealed partial class RestClientInternal : MarshalByRefObject, IDisposable
        {
            private string CreateAPInvoiceInternal_UpdateMasterReturnNewInvoiceJson(APInvHedRow apInvHed, CallContextHeader callContext, 
                ref dynamic dataSet, out string newAPInvDtlsJson)
            {
                // The group ID comes from the header row; the flags mark the APInvHed table as
                // changed and request automatic release.
                var response = CallServiceBoPost("Erp.BO.APInvoiceSvc", 
                    "UpdateMaster", new
                {
                    ds = dataSet,
                    inGroupID = apInvHed.GroupID,
                    inTableName = "APInvHed",
                    inChanged = true,
                    inDetailsToBeDeleted = true,
                    inAdjForPointer = false,
                    autoRelease = true
                }, _eventLogger, callContext);
                // Replaces the caller's ref dataset with the one the service returned.
                dataSet = response.ResponseData.parameters.ds;
                newAPInvDtlsJson = JsonConvert.SerializeObject(dataSet.APInvDtl, new JsonSerializerSettings 
                    { NullValueHandling = NullValueHandling.Ignore });
                // Only the first header row is serialized, and null properties are left out of
                // both JSON strings.
                return JsonConvert.SerializeObject(dataSet.APInvHed[0], new JsonSerializerSettings
                    { NullValueHandling = NullValueHandling.Ignore });
            }

            private object CreateAPInvoiceInternal_PreUpdateValidationReturnDataSet(CallContextHeader callContext, 
                object dataSet)
            {
                // Reads only the response's parameters; the ds returned there replaces the input.
                var response = CallServiceBoPost("Erp.BO.APInvoiceSvc", 
                    "PreUpdate", new { ds = dataSet }, _eventLogger, callContext).ResponseData.parameters;
                dataSet = response.ds;
                return dataSet;
            }

            private object CreateAPInvoiceInternal_ChangeVendorAmountReturnDataSet(APInvHedRow apInvHed, CallContextHeader callContext,
                object dataSet)
            {
                // Passes the header's vendor amount together with the current dataset.
                var response = CallServiceBoPost("Erp.BO.APInvoiceSvc",
                    "ChangeInvoiceVendorAmt",
                    new
                    {
                        prcVendorInvAmt = apInvHed.InvoiceVendorAmt,
                        ds = dataSet
                    }, _eventLogger, callContext).ResponseData.parameters;
                dataSet = response.ds;
                return dataSet;
            }
        }
    }
}
