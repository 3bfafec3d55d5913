using Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_APInvoiceSvc;
using EpicorRestAPI;
using System;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API
{
    /// <summary>
    /// This class is a wrapper to the EpicorRestAPI class that makes it 
    /// possible to make Epicor REST API calls in a way that does not lock the
    /// DLL once the call is made.
    /// </summary>
    public partial class RestClient : IDisposable
    {
        /// <summary>
        /// Internal class to hold the functions being called by methods in ths
        /// class.  These are defined in this class to make it possible to 
        /// retrieve them from the reflection object, since they need to be attached
        /// to a Class for that to work.
        /// </summary>
        private sealed partial class RestClientInternal : MarshalByRefObject, IDisposable
        {
            /// <summary>
            /// This method is called internally to determine if the invoice date
            /// is acceptable.  If it is not, it will cause an "Acceptance Variation"
            /// on the number.  This method returns the data so it can be used in the
            /// call to create the APInv at Epicor.
            /// </summary>
            /// <param name="apInvHed">This is the data object holding the record data.</param>
            /// <param name="dateNowString">The date we are operating from on the server (this may be different from local machine).</param>
            /// <param name="callContext">The Call Context object containing auth data.</param>
            /// <param name="dataSet">Passing in the captured response to the previous call.</param>
            /// <returns>The data set returned from this call.</returns>
            private dynamic CreateAPInvoiceInternal_ChangeInvoiceDateReturnDataSet(
                APInvHedRow apInvHed,       // Call Classes.Erp_BO_APInvoiceSvc.APInvHedRow
                string dateNowString,       // Passing this in cuz only server knows what current UTC date is
                CallContextHeader callContext,
                dynamic dataSet)
            {
                // When the invoice has no date, the server's current date string is sent, because
                // the local clock may be on a different day. The variation is sent empty.
                var ds = new
                {
                    invoiceDate = apInvHed.InvoiceDate?.ToString() ?? dateNowString,
                    invoiceDateAcceptVariation = "",
                    ds = dataSet
                };

                var response = CallServiceBoPost("Erp.BO.APInvoiceSvc", "ChangeInvoiceDateWithDateCheck", ds, _eventLogger, callContext);
                // The service returns the updated dataset. It replaces the one passed in, and the
                // caller must hand this returned copy to the next step, or the date change is
                // lost.
                dataSet = response.ResponseData.parameters.ds;

                return dataSet;
            }

            /// <summary>
            /// This method is called internally to validate the invoice number.
            /// If the invoice number already exists in Epicor, this call will throw
            /// an exception, which will be propogated to the caller.
            /// </summary>
            /// <param name="apInvHed">The invoice record.</param>
            /// <param name="callContext">The call context.</param>
            /// <param name="dataSetAPInvHed">The result of the previous call.</param>
            private void CreateAPInvoiceInternal_ValidateInvoiceID(
                APInvHedRow apInvHed,
                CallContextHeader callContext,
                dynamic dataSetAPInvHed)
            {
                var ds = new
                {
                    ds = dataSetAPInvHed.VendorNumVendorID,
                    VendorNumVendorID = apInvHed.InvoiceNum
                };

                var response = CallServiceBoPost("Erp.BO.APInvoiceSvc", "ValidateInvoiceID", ds, _eventLogger, callContext);

                // The flag is read through dynamic binding. If the response has no such member,
                // the runtime binder throws instead of returning a default.
                dynamic logAPInvFound = response.ResponseData.parameters.logAPInvFound;

                // The comparison is dynamic, so only a true result throws. A false or null flag
                // lets the chain continue to the next step.
                if (logAPInvFound == true)
                {
                    // Throwing here stops the whole chain before the purchase order number is
                    // recorded, so a used invoice number is never carried forward.
                    throw new Exception("The invoice number " + apInvHed.InvoiceNum + " already exists at Epicor.");
                }

            }

            /// <summary>
            /// This method is called internally to store the purchse order number
            /// in the Record for use in this transaction.  We pass this extra value
            /// because Epicor does not allow the "PONum" column to get pasted in
            /// during a call creation.  We pass this data into the call as "REFPONum"
            /// </summary>
            /// <param name="apInvHed">The invoice data.</param>
            /// <param name="callContext">Call Context object.</param>
            /// <param name="dataSet">The previous return value.</param>
            /// <returns>The result of this call.</returns>
            private dynamic CreateAPInvoiceInternal_ChangeRefPONumReturnDataSet(
                    APInvHedRow apInvHed,
                    CallContextHeader callContext,
                    dynamic dataSet
                )
            {
                // The dataset from the earlier steps travels inside the request, so the date and
                // header values already set stay in it while the reference number is added.
                var ds = new
                {
                    p_refPONum = apInvHed.REFPONum,
                    doFormat = true,
                    ds = dataSet
                };

                var response = CallServiceBoPost("Erp.BO.APInvoiceSvc", "ChangeRefPONum", ds, _eventLogger, callContext);

                // This returned dataset now holds the reference purchase order number and is what
                // later calls must use.
                dataSet = response.ResponseData.parameters.ds;

                return dataSet;
            }

            /// <summary>
            /// This method is called internally to add the invoice header to the
            /// results, since it requires a "ds" object that contains a reference
            /// to the previously returned Data Set.
            /// </summary>
            /// <param name="apInvHed">The invoice data.</param>
            /// <param name="callContext">Th ecall context for authentication.</param>
            /// <returns>The data set resulting from this call.</returns>
            private dynamic CreateAPInvoiceInternal_CreateInvoiceHeaderReturnDataSet(
                APInvHedRow apInvHed,
                CallContextHeader callContext
            )
            {
                /*
                 * Call the Epicor API to populate the DataSet we will send in the
                 * Create call.
                 * 
                 * Without this call, Epicor will not save the header values sent
                 * in the Create call.
                 */
                var callInput = new
                {
                    ds = new { },
                    GroupID = apInvHed.GroupID
                };

                // An empty ds starts a blank header. GroupID tells the service which invoice group
                // the new header belongs to.
                var response = CallServiceBoPost("Erp.BO.APInvoiceSvc", "GetNewAPInvHedInvoice", callInput, _eventLogger, callContext);

                // This dataset is the start of the chain. The date, validation and reference
                // purchase order steps each take it, or the copy returned from the step before.
                var dataSet = response.ResponseData.parameters.ds;

                return dataSet;
            }
        }
    }
}
