/*
 * Sends AP invoice expense TGLC rows through the shared line create/update routine. The nth
 * APInvExp entry in the data set gives its SysRowID and SysRevID to the nth input row. A lookup
 * finds the data set's existing APInvExpTGLC entry for a row by matching InvoiceLine. Both the
 * rows and that lookup go to CreateAPInvoiceInternal_CreateUpdateLinesInternal.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System.Net.Http;
using Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes;
using Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_APInvoiceSvc;
using System.Drawing.Design;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API
{
    public partial class RestClient : IDisposable
    {
        private sealed partial class RestClientInternal : MarshalByRefObject, IDisposable
        {
            private static void CreateAPInvoiceInternal_CreateAPInvExpTGLCLines(
                APInvExpTGLCRow[] apInvExpTGLCs,
                EpicorRestAPI.CallContextHeader callContext,
                dynamic dataSet,
                dynamic dataSetAPInvHed,
                EpicorRequestLogger eventLogger)
            {
                // Given an index into apInvExpTGLCs, returns that row's matching APInvExpTGLC
                // entry from the data set as a name-to-value dictionary.
                Func<int, Dictionary<string, object>> getCurrentData = (rowIndex =>
                {
                    APInvExpTGLCRow row = apInvExpTGLCs[rowIndex];
                    // A row with no InvoiceLine has nothing to match on, so it falls through to
                    // null.
                    if (row.InvoiceLine != null)
                    {
                        JArray array = (JArray)dataSet["APInvExpTGLC"];
                        if (array != null)
                        {
                            foreach (dynamic token in array)
                            {
                                // The first entry whose InvoiceLine equals the row's value is
                                // used; any later entries with the same line are ignored.
                                if (token.InvoiceLine == row.InvoiceLine.Value)
                                {
                                    return token.ToObject<Dictionary<string, object>>();
                                }
                            }
                        }
                    }
                    // Null means no APInvExpTGLC array, no InvoiceLine on the row, or no matching
                    // entry.
                    return null;
                });

                if (apInvExpTGLCs.Length > 0)
                {
                    int index = 0;
                    // Rows are paired with APInvExp entries by position only, not by any key.
                    foreach (dynamic token in dataSet.APInvExp)
                    {
                        apInvExpTGLCs[index].SysRowID = token.SysRowID;
                        apInvExpTGLCs[index].SysRevID = token.SysRevID;
                        index++;
                    }
                }

                // Named properties skip the XML data type check during the shared update.
                HashSet<string> propertyNamesToSkipXMLDataTypeCheck =
                    APInvExpTGLCRow.GetPropertyNamesWithKnownIncorrectGeneratedDataTypes();
                CreateAPInvoiceInternal_CreateUpdateLinesInternal<APInvExpTGLCRow>(
                    apInvExpTGLCs,
                    "APInvExpTGLCs",
                    propertyNamesToSkipXMLDataTypeCheck,
                    callContext,
                    dataSet,
                    dataSetAPInvHed,
                    "APInvExpTGLC",
                    eventLogger,
                    getCurrentData);
            }
        }
    }
}
