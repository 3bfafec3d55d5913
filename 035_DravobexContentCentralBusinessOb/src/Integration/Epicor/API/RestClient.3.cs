/*
 * Holds the accounts-payable invoice steps of the internal Epicor REST client that send invoice
 * lines, unlock an invoice group and run group-level checks, each through the shared
 * CallServiceBoPost or CallServiceBoPatch helpers and the caller's CallContextHeader. Line data
 * comes from typed row objects, is sent one line per request, and the server's replies replace the
 * matching collection in the caller's dataset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web;

using EpicorRestAPI;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes;
using Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_APInvoiceSvc;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API {
    public partial class RestClient : IDisposable {
        private sealed partial class RestClientInternal : MarshalByRefObject, IDisposable {
            /// <summary>
            /// Sends each row in apInvLineRows, in order, to the given APInvoiceSvc OData method,
            /// then stores every response in dataSet under datasetLinePropertyName. The header row
            /// supplies the Company, InvoiceNum and VendorNum keys that a line does not already
            /// carry.
            /// </summary>
            private static void CreateAPInvoiceInternal_CreateUpdateLinesInternal<T>(
                    T[] apInvLineRows,
                    string apInvoiceSvcODataMethod,
                    HashSet<string> propsWithKnownIncorrectDataTypes,
                    CallContextHeader callContext,
                    dynamic dataSet,
                    dynamic dataSetAPInvHed,
                    string datasetLinePropertyName,
                    EpicorRequestLogger eventLogger,

                    Func<int, Dictionary<string, dynamic>> existingLineGetter = null) {
                var lineProps = Epicor.GetPropertiesForType(typeof(T));
                var lineRowsCount = lineProps.Length;
                var lineCount = apInvLineRows.Length;

                var propValuesForLines = new List<JObject>(lineCount);
                string apInvHedCompany = dataSetAPInvHed["Company"];
                string apInvHedInvoiceNum = dataSetAPInvHed["InvoiceNum"];
                int apInvHedVendorNum = (int)dataSetAPInvHed["VendorNum"];

                for (var i = 0; i < lineCount; i++) {
                    var lineRow = apInvLineRows[i];
                    // The optional getter gives a line's existing values by index. If it returns
                    // null the line is created by POST from an empty dictionary; otherwise the
                    // returned dictionary is overlaid and sent by PATCH. For example, with two
                    // rows where the getter returns null for 0 and a dictionary for 1, row 0 is
                    // posted and row 1 is patched.
                    var propValues = existingLineGetter?.Invoke(i);
                    CallServiceBoMethodDelegate serviceCallDelegate;
                    if (propValues == null) {
                        propValues = new Dictionary<string, dynamic>();
                        serviceCallDelegate = CallServiceBoPost;
                    }
                    else {
                        serviceCallDelegate = CallServiceBoPatch;
                    }

                    foreach (var prop in lineProps) {
                        var propValue = ReflectionHelper.GetPropertyIfExistent<object>(lineRow, prop.Name);
                        // Null properties are skipped, so on a PATCH they keep whatever value the
                        // existing line already had.
                        if (propValue == null)
                            continue;

                        // Properties named in this set are sent as their string form rather than
                        // their typed value.
                        if (propsWithKnownIncorrectDataTypes.Contains(prop.Name))
                            propValue = propValue.ToString();

                        propValues[prop.Name] = propValue;
                    }

                    // Header values are added only when neither the row nor the existing line
                    // values already hold these keys.
                    if (!propValues.ContainsKey("Company"))
                        propValues["Company"] = apInvHedCompany;
                    if (!propValues.ContainsKey("InvoiceNum"))
                        propValues["InvoiceNum"] = apInvHedInvoiceNum;
                    if (!propValues.ContainsKey("VendorNum"))
                        propValues["VendorNum"] = apInvHedVendorNum;

                    // Created is passed as the expected status for both the POST and the PATCH
                    // path.
                    dynamic response = serviceCallDelegate(
                        "Erp.BO.APInvoiceSvc",
                        apInvoiceSvcODataMethod,
                        propValues,
                        eventLogger,
                        callContext,
                        HttpStatusCode.Created
                    );

                    propValuesForLines.Add(response.ResponseData);
                }
                // The whole property is replaced by the server responses, one per input row and in
                // input order.
                dataSet[datasetLinePropertyName] = JArray.FromObject(propValuesForLines);
            }

            private void CreateAPInvoiceInternal_UnlockGroup(
                APInvHedRow apInvHed,
                CallContextHeader callContext
            ) {
                // The group ID is sent under the parameter name ipGroupID that UnlockGroup
                // receives.
                dynamic unlockGroupPropValues = new { ipGroupID = apInvHed.GroupID };

                dynamic response = CallServiceBoPost(
                    "Erp.BO.APInvGrpSvc",
                    "UnlockGroup",
                    unlockGroupPropValues,
                    _eventLogger,
                    callContext
                );
            }

            /// <summary>
            /// Runs three APInvoiceSvc group checks one after another for the header's GroupID;
            /// nothing here reads their responses.
            /// </summary>
            private void CreateAPInvoiceInternal_MiscValidations(
                APInvHedRow apInvHed,
                CallContextHeader callContext
            ) {
                CallServiceBoPost(
                    "Erp.BO.APInvoiceSvc",
                    "ValidateBankRefs",
                    new { cGroupID = apInvHed.GroupID },
                    _eventLogger,
                    callContext
                );

                CallServiceBoPost(
                    "Erp.BO.APInvoiceSvc",
                    "ValidateAllDeferredLinesAreScheduled",
                    new { groupID = apInvHed.GroupID },
                    _eventLogger,
                    callContext
                );

                CallServiceBoPost(
                    "Erp.BO.APInvoiceSvc",
                    "ValidateAllDeferredLinesHaveGLAccount",
                    new { groupID = apInvHed.GroupID },
                    _eventLogger,
                    callContext
                );
            }
        }
    }
}
