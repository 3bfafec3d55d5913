/*
 * Marks receipt lines that are already on a new AP invoice as invoiced, through three sequential
 * Erp.BO.APInvoiceSvc calls over one dataset. It first fetches the vendor's uninvoiced receipts
 * and flags each line whose SysRowID matches a detail row and whose PackSlip equals the header's
 * REFPONum. The flagged lines' amounts are summed into the receipt totals. That dataset then goes
 * to SelectUninvoicedRcptLines, and the dataset it returns goes to InvoiceSelectedLines, so the
 * second call depends on the first's result.
 */
using Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes;
using Erp_BO_APInvoiceSvc = Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_APInvoiceSvc;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using Microsoft.Practices.EnterpriseLibrary.Logging.Formatters;
using Formatting = Newtonsoft.Json.Formatting;
using EpicorRestAPI;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API
{
    public partial class RestClient : IDisposable
    {
        private sealed partial class RestClientInternal : MarshalByRefObject, IDisposable
        {
            private void CreateAPInvoiceInternal_HandleUninvoicedReceiptLines(Erp_BO_APInvoiceSvc.APInvHedRow apInvHed, Erp_BO_APInvoiceSvc.APInvDtlRow[] apInvDtls, CallContextHeader callContext)
            {
                // The header's REFPONum serves as the voucher reference, and an empty ds lets the
                // service build the receipt dataset itself.
                dynamic paramsData = new
                {
                    cVendorNum = apInvHed.VendorNum,
                    cInvoiceNum = apInvHed.InvoiceNum,
                    cVoucherRef = apInvHed.REFPONum,
                    ds = new { }
                };
                var data = CallServiceBoPost("Erp.BO.APInvoiceSvc", "GetAPUninvoicedReceipts", paramsData, _eventLogger, callContext);
                dynamic parsedData = data.ResponseData.parameters.ds;

                if (parsedData.APUninvoicedReceipts.Count > 0)
                {
                    //find uninvoice lines with the same voucher and the same receipt line
                    //if all lines are already in the new invoice set invoiced to yes

                    bool changedSomething = false;
                    double docAmount = 0;
                    foreach(var item in parsedData.APUninvoicedRcptLines)
                    {
                        Guid? itemSysRowID = (Guid?)item.SysRowID;
                        // A line counts only if some detail row shares its SysRowID; a line with a
                        // null SysRowID matches any detail row that also has a null SysRowID.
                        bool found = apInvDtls.Any(x => x.SysRowID == itemSysRowID);
                        dynamic foundPackSlip = item.PackSlip == apInvHed.REFPONum;
                        dynamic alreadyInvoiced = foundPackSlip && found;
                        if (alreadyInvoiced)
                        {
                            //we already invoiced it
                            changedSomething = true;
                            item.RowMod = "U";
                            item.SelectLine = true;
                            // A null DocLineAmount adds zero, so matched lines with 100 and null
                            // give a docAmount of 100.
                            docAmount += ((JValue)item.DocLineAmount).Value<double?>().GetValueOrDefault();
                        }
                    }
                    // With no matched line, no further service call is made.
                    if (changedSomething)
                    {
                        // Only the first totals row receives the selected total, and RowMod "A"
                        // sends it to the service as an added row.
                        dynamic receiptTotals = parsedData["APReceiptTotals"][0];
                        receiptTotals.DocSelectedTotal = docAmount;
                        receiptTotals.RowMod = "A";

                        paramsData = new
                        {
                            c_VendorNum = apInvHed.VendorNum,
                            c_ReceiptNum = "",
                            c_POHeaderNum = apInvHed.REFPONum,
                            c_POReceiptNum = apInvHed.REFPONum,
                            c_ReceiptHist = false,
                            c_VendInvNo = apInvHed.InvoiceNum,
                            c_ShowToBeInvoiced = false,
                            ds = (object)parsedData
                        };
                        data = CallServiceBoPost("Erp.BO.APInvoiceSvc", "SelectUninvoicedRcptLines", paramsData, _eventLogger, callContext);

                        // The dataset returned by the selection call, not the one sent to it, is
                        // passed on to InvoiceSelectedLines.
                        parsedData = data.ResponseData.parameters.ds;

                        paramsData = new
                        {
                            ds = parsedData
                        };
                        data = CallServiceBoPost("Erp.BO.APInvoiceSvc", "InvoiceSelectedLines", paramsData, _eventLogger, callContext);
                    }
                }
            }
        }
    }
}
