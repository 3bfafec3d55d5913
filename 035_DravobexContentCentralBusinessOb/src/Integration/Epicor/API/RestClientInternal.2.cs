/*
 * Maps generated Epicor row type names to the REST service and method that serve them, and drives
 * AP invoice creation as a fixed chain of calls. All of those calls share one call context header
 * and one dynamic data set, and most steps return a replacement data set that feeds the next.
 * Failures are not thrown out of the public entry point; they come back as a false result with the
 * exception in an out parameter. Detail and expense line creation both hand off to one generic
 * line helper and differ only in the row type and names they pass.
 */
using EpicorRestAPI;

using Dravobex;
using Dravobex.ASPNET;
using Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes;
using Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_APInvoiceSvc;
using Erp_BO_POSvc = Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_POSvc;

using EntitySpaces.Core;

using Microsoft.Practices.EnterpriseLibrary.Logging;

using Newtonsoft.Json.Linq;

using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Security.Cryptography;
using System.Security.Policy;
using System.ServiceProcess;
using System.Threading;
using System.Web;
using System.Web.UI.WebControls;
using System.Xml.Serialization;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API {
    public partial class RestClient : IDisposable {
        private sealed partial class RestClientInternal : MarshalByRefObject, IDisposable {

            private static string GetServiceNameByTypeName(string qualifiedTypeName,
                                                           out string serviceMethodName
            ) {
                // Only the segment after the first dot is matched, so "Erp_BO_POSvc.POHeaderRow"
                // gives "POHeaderRow" and returns "Erp.BO.POSvc" with method "POes". A name with
                // no dot fails here with an index exception before any case is tried.
                switch (qualifiedTypeName.Split('.')[1]) {
                    case "APInvHedRow":
                        serviceMethodName = "APInvoices";
                        return "Erp.BO.APInvoiceSvc";
                    case "APInvGrpRow":
                        serviceMethodName = "APInvGrps";
                        return "Erp.BO.APInvGrpSvc";
                    case "TermsRow":
                        serviceMethodName = "Terms";
                        return "Erp.BO.TermsSvc";
                    case "POHeaderRow":
                        serviceMethodName = "POes";
                        return "Erp.BO.POSvc";
                    case "APInvoiceMatchListRow":
                        serviceMethodName = "List";
                        return "Erp.BO.InvoiceReceiptMatchSvc";
                    case "VendorRow":
                        serviceMethodName = "List";
                        return "Erp.BO.VendorSvc";
                    case "RcvDtlRow":
                        // RcvDtlRow is the one case that reads the full qualified name. Only the
                        // exact "Erp_BO_ReceiptSvc.RcvDtlRow" goes to ReceiptSvc; any other prefix
                        // with the same row name goes to RcvDtlSearchSvc.
                        if (qualifiedTypeName == "Erp_BO_ReceiptSvc.RcvDtlRow") {
                            serviceMethodName = "RcvDtls";
                            return "Erp.BO.ReceiptSvc";
                        } else {
                            serviceMethodName = "RcvDtlSearches";
                            return "Erp.BO.RcvDtlSearchSvc";
                        }
                    default:
                        // Any row name not listed above throws, so the out parameter is never
                        // assigned and callers get no service name.
                        throw new NotImplementedException();
                }
            }  // private static string GetServiceNameByTypeName()
            

            /// <summary>
            /// Returns true only if every step of the internal chain completed. On false, both JSON
            /// outputs are null and the exception out parameter holds the cause.
            /// </summary>
            public bool CreateAPInvoice(APInvHedRow apInvHed,
                                        APInvDtlRow[] apInvDtls, APInvExpRow[] apInvExps, APInvExpTGLCRow[] apInvExpTGLCs,
                                        out string newAPInvoiceJson, out string newAPInvDtlsJson, out Exception exception
            ) {
                return CreateAPInvoiceInternal(apInvHed, apInvDtls, apInvExps, apInvExpTGLCs, out newAPInvoiceJson, out newAPInvDtlsJson, out exception);
                } // public bool CreateAPInvoice()
            
            
            private bool CreateAPInvoiceInternal(APInvHedRow apInvHed,
                                                 APInvDtlRow[] apInvDtls, APInvExpRow[] apInvExps, APInvExpTGLCRow[] apInvExpTGLCs,
                                                 out string newAPInvoiceJson, out string newAPInvDtlsJson, out Exception exception
            ) {
                // The invoice date is taken once from local time before any remote call. The same
                // value is later passed to the change-invoice-date step.
                string invoiceDate = DateToString(DateTime.Now);
                try {
                    // One call context header is created here and passed to every step, so all
                    // calls in this invoice run share it.
                    var callContext = new CallContextHeader();
                    // The header-creation step produces the initial data set. Each later step that
                    // returns a data set is reassigned to dataSet, so each step sees the previous
                    // step's result.
                    dynamic dataSet = CreateAPInvoiceInternal_CreateInvoiceHeaderReturnDataSet(apInvHed, callContext);

                    dataSet = CreateAPInvoiceInternal_ChangeRefPONumReturnDataSet(apInvHed, callContext, dataSet);
                    
                    // Validation and property copying return nothing and work on the current data
                    // set. Property copying changes it in place, so its values are present before
                    // the date and vendor amount steps run.
                    CreateAPInvoiceInternal_ValidateInvoiceID(apInvHed, callContext, dataSet);
                    
                    CreateAPInvoiceInternal_SetPropertiesOnApInvHedDataSet(apInvHed, dataSet);
                    
                    dataSet = CreateAPInvoiceInternal_ChangeInvoiceDateReturnDataSet(apInvHed, invoiceDate, callContext, dataSet);

                    dataSet = CreateAPInvoiceInternal_ChangeVendorAmountReturnDataSet(apInvHed, callContext, dataSet);
                   
                    dataSet = CreateAPInvoiceInternal_PreUpdateValidationReturnDataSet(callContext, dataSet);

                    // The data set is passed by ref, so the master update can replace it. This
                    // step supplies both the new invoice JSON and the detail lines JSON.
                    newAPInvoiceJson = CreateAPInvoiceInternal_UpdateMasterReturnNewInvoiceJson(apInvHed,
                                                                                                callContext, ref dataSet, out newAPInvDtlsJson
                    );
                    // Each of these two sleeps blocks the calling thread for 20 seconds. A fully
                    // successful call therefore takes at least 40 seconds beyond the remote calls
                    // themselves.
                    Thread.Sleep(20000);
                    
                    CreateAPInvoiceInternal_HandleUninvoicedReceiptLines(apInvHed, apInvDtls,
                                                                         callContext
                    );
                    Thread.Sleep(20000);
                    
                    CreateAPInvoiceInternal_MiscValidations(apInvHed, callContext);

                    // Group unlocking is the last step and runs only if every earlier step
                    // succeeded. An exception at any earlier point jumps to the catch blocks
                    // below.
                    CreateAPInvoiceInternal_UnlockGroup(apInvHed, callContext);

                    exception = null;
                    return true;
                } catch (Exception e1) when (e1 is RestClient.RestApiException) {
                    newAPInvoiceJson = null;
                    newAPInvDtlsJson = null;
                    exception = e1;
                } catch (Exception e2) {
                    newAPInvoiceJson = null;
                    newAPInvDtlsJson = null;
                    exception = e2;
                }
                return false;
            }
            
            
            /// <summary>
            /// Walks the metadata properties listed for APInvHedRow and reads each one from
            /// apInvHed by name. Only non-null values are written into the data set, as JTokens
            /// through the dynamic indexer. As a result, a null or absent property leaves the data
            /// set's existing field unchanged.
            /// </summary>
            private static void CreateAPInvoiceInternal_SetPropertiesOnApInvHedDataSet(APInvHedRow apInvHed,
                                                                                       dynamic dataSetAPInvHed
            ) {
                Type type = typeof(APInvHedRow);
                
                ServiceOperationPropertyMetadata[] properties = Epicor.GetPropertiesForType(type);
                foreach (ServiceOperationPropertyMetadata property in properties) {
                    object value = ReflectionHelper.GetPropertyIfExistent<object>(apInvHed, property.Name);
                    if (value != null) {
                        dataSetAPInvHed[property.Name] = JToken.FromObject(value);
                    }
                }
            } // private static void CreateAPInvoiceInternal_SetPropertiesOnApInvHedDataSet() 
            
            
            /// <summary>
            /// Passes the generic helper the "APInvDtls" collection name, the "APInvDtl" row name
            /// and the property names from GetPropertyNamesWithKnownIncorrectGeneratedDataTypes. It
            /// also forwards the shared call context, both data sets and the logger.
            /// </summary>
            private static void CreateAPInvoiceInternal_CreateAPInvDtlLines(APInvDtlRow[] apInvDtls,
                                                                            CallContextHeader callContext,
                                                                            dynamic dataSet, dynamic dataSetAPInvHed,
                                                                            EpicorRequestLogger eventLogger
            ) {
                var apInvDtlAllowedGeneratedPropertyNames = APInvDtlRow.GetPropertyNamesWithKnownIncorrectGeneratedDataTypes();
                CreateAPInvoiceInternal_CreateUpdateLinesInternal<APInvDtlRow>(apInvDtls, "APInvDtls", apInvDtlAllowedGeneratedPropertyNames,
                                                                  callContext,
                                                                  dataSet, dataSetAPInvHed,
                                                                  "APInvDtl", eventLogger
                );
            } // private static void CreateAPInvoiceInternal_CreateAPInvDtlLines()


            /// <summary>
            /// Same delegation as the detail lines, but for APInvExpRow with the "APInvExps"
            /// collection name, the "APInvExp" row name and the expense row's own list of property
            /// names.
            /// </summary>
            private static void CreateAPInvoiceInternal_CreateAPInvExpLines(APInvExpRow[] apInvExps,
                                                                            CallContextHeader callContext,
                                                                            dynamic dataSet, dynamic dataSetAPInvHed,
                                                                            EpicorRequestLogger eventLogger
            ) {
                var apInvExpAllowedGeneratedPropertyNames = APInvExpRow.GetPropertyNamesWithKnownIncorrectGeneratedDataTypes();
                CreateAPInvoiceInternal_CreateUpdateLinesInternal<APInvExpRow>(apInvExps, "APInvExps", apInvExpAllowedGeneratedPropertyNames,
                                                                  callContext,
                                                                  dataSet, dataSetAPInvHed,
                                                                  "APInvExp", eventLogger
                );
            } // private static void CreateAPInvoiceInternal_CreateAPInvExpLines()
        } // private sealed class RestClientInternal
    } // public class RestClient
} // namespace Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API
