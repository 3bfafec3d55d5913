/*
 * Talks to Epicor business-object REST services through the static EpicorRest client. The
 * constructor copies the connection settings into EpicorRest's shared static configuration. Each
 * request method then builds OData query parameters, issues a GET with BoGet and logs the request
 * and response. A non-OK status becomes error text from ExtractErrorMessageFromResponse, which
 * TestConnection returns and the other methods throw. GetListData and PerformLookup turn caller
 * filters into a single $filter through AddFilterForProperty and AddToRestFilterParam, which
 * choose the OData syntax from the property's type.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Dynamic;
using System.Net;
using HtmlAgilityPack;
using EpicorRestAPI;
using System.ServiceModel.Description;
using Erp_BO_APInvoiceSvc = Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_APInvoiceSvc;
using static Dravobex.ContentCentral.BusinessObjects.IntegrationApplication.Epicor;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API
{
    public partial class RestClient
    {
        [Serializable]
        private sealed partial class RestClientInternal : MarshalByRefObject, IDisposable
        {
            #region Constructor

            /// <summary>
            /// EpicorRest and TheSystem are set through static members, so building another
            /// instance with different settings changes the connection for every instance.
            /// </summary>
            public RestClientInternal(SettingsReadOnly settings, WriteEventLogEntryDelegate writeEventLogEntryHandler)
            {
                _settings = settings;

                EpicorRest.AppPoolHost = settings.AppPoolHost;
                EpicorRest.AppPoolInstance = settings.AppPoolInstance;
                EpicorRest.UserName = settings.UserName;
                EpicorRest.Password = settings.Password;
                EpicorRest.APIKey = settings.ApiKey;
                EpicorRest.APIVersion = settings.ApiVersionEnum;
                EpicorRest.License = settings.License;

                // Hook up the event logger
                TheSystem.WriteEventLogEntryHandler = writeEventLogEntryHandler;

                // Setup log requets
                _eventLogger = new EpicorRequestLogger(settings.LogRequests);
            }

            #endregion

            #region Private Members

            private readonly SettingsReadOnly _settings;
            private readonly EpicorRequestLogger _eventLogger;
            private bool _disposedValue;

            #endregion

            #region Public Methods

            /// <summary>
            /// TestConnection by sending a GET request to Epicor's APInvoice svc.
            /// </summary>
            /// <param name="errorMessage">if the return value is false, this will be the error message returned upstream
            /// from Epicor.  Otherwise if the return value is true, this will be null.</param>
            /// <returns>True if the response has an http code of 200, otherwise false.</returns>
            public bool TestConnection(out string errorMessage)
            {
                CallContextHeader header = new CallContextHeader();
                // An empty method name and null parameters make this a bare GET of the APInvoice
                // service.
                EpicorResponseObject response = EpicorRest.BoGet("Erp.BO.APInvoiceSvc", "", null, header);
                _eventLogger.LogRequestAndResponse("TestConnection", response);
                if (response.ResponseStatus == HttpStatusCode.OK)
                {
                    errorMessage = null;
                    return true;
                }
                // The text is formatted with <br> breaks for HTML display, and the Epicor-specific
                // message is discarded.
                errorMessage = ExtractErrorMessageFromResponse(response, true, out string epicorErrorMessage);
                return false;
            }

            /// <summary>
            /// Joins the status, the client's error text and the body with its HTML tags stripped,
            /// using &lt;br&gt; or Environment.NewLine between them. For example, status NotFound,
            /// error "Bad call " and body "&lt;p&gt;No route&lt;/p&gt;" give NotFound, Bad call and
            /// No route on separate lines. The out value is the response data's ErrorMessage when
            /// that is non-empty, and otherwise the same joined text.
            /// </summary>
            public static string ExtractErrorMessageFromResponse(EpicorResponseObject response, bool isForHtml, out string epicorErrorMessage)
            {
                if (response == null)
                {
                    epicorErrorMessage = null;
                    return null;
                }

                var htmlDoc = new HtmlAgilityPack.HtmlDocument();
                htmlDoc.LoadHtml(response.ResponseBody);
                string newLine = isForHtml ? "<br>" : Environment.NewLine;

                string message = response.ResponseError ?? "";
                // Error text about a JSON parse failure is dropped together with its separator.
                // Any other text, or an empty string when the error is null, is trimmed and
                // followed by one separator.
                message = message.Contains("Unexpected character encountered while parsing value") ? "" : message.Trim() + newLine;

                var t = response.ResponseStatus.ToString() + newLine +
                        message +
                        htmlDoc.DocumentNode.InnerText.Trim();
                t = t.Trim();
                epicorErrorMessage = (string)response?.ResponseData?.ErrorMessage?.Value;
                if (string.IsNullOrEmpty(epicorErrorMessage))
                {
                    epicorErrorMessage = t;
                }
                return t;
            }

            /// <summary>
            /// Returns the distinct values of one property, capped by $top and sorted by the server
            /// through $orderby. It throws the plain-text error when the status isn't OK. When a
            /// filter on a non-string property matches nothing, it returns null rather than an
            /// empty array.
            /// </summary>
            public IEnumerable<string> GetListData(string resourceName, string propertyName, int maxToReturn, string filter = null)
            {
                string serviceName = GetServiceNameByTypeName(resourceName, out string serviceMethodName);

                var parameters = new Dictionary<string, string> { { "$select", propertyName } };
                bool isFilteredNonStringProperty = false;
                if (!string.IsNullOrEmpty(filter))
                {
                    AddFilterForProperty(resourceName, propertyName, filter, parameters, out isFilteredNonStringProperty);
                }

                // Zero and int.MaxValue both become 5000 here, while PerformLookupInternal uses
                // 15000 for the same cases.
                if (maxToReturn == 0 || maxToReturn == int.MaxValue)
                {
                    maxToReturn = 5000; //some ungodly big number.  If they want more, they can modify the C* configuration.
                }

                parameters.Add("$top", maxToReturn.ToString());
                parameters.Add("$orderby", propertyName);

                CallContextHeader header = new CallContextHeader();

                EpicorResponseObject response = EpicorRest.BoGet(serviceName, serviceMethodName, parameters, header);
                _eventLogger.LogRequestAndResponse("GetListData", response);
                // The HashSet collapses rows that share a value into one entry, so the result can
                // be shorter than $top.
                HashSet<string> returnVal = new HashSet<string>();
                if (response.ResponseStatus != HttpStatusCode.OK)
                {
                    throw new Exception(ExtractErrorMessageFromResponse(response, false, out string epicorErrorMessage));
                }

                foreach (var row in response.ResponseData.value)
                {
                    returnVal.Add(row[propertyName].Value.ToString());
                }

                if (isFilteredNonStringProperty && returnVal.Count == 0)
                {
                    return null;
                }

                return returnVal.ToArray();
            }

            /// <summary>
            /// Appends one condition for propertyName to $filter, with the form chosen by that
            /// property's type on resourceName's known type. First throws if no property has that
            /// name, and any type outside the cases below throws NotImplementedException. The out
            /// flag is true for every non-string property.
            /// </summary>
            private static void AddFilterForProperty(string resourceName, string propertyName, string filter, Dictionary<string, string> parameters, out bool isFilteredNonStringProperty)
            {
                var knownType = Epicor.GetKnownResourceTypeByName(resourceName);
                var p = Epicor.GetPropertiesForType(knownType).First(x => x.Name == propertyName);
                isFilteredNonStringProperty = p.Type != typeof(string);
                // Doubling single quotes keeps the value inside the quoted OData literal, so
                // O'Brien becomes 'O''Brien'.
                string filterForInjecting = filter.Replace("'", "''");

                switch (Epicor.GetFieldTypeName(p.Type))
                {
                    case "System.String":
                        // Strings match on containment: the filter ACME on Name gives
                        // indexof(Name, 'ACME') ge 0.
                        AddToRestFilterParam(parameters, "indexof(" + propertyName + ", '" + filterForInjecting + "') ge 0");
                        break;
                    case "System.DateTimeOffset":
                        AddToRestFilterParam(parameters, propertyName + " eq datetime'" + filterForInjecting + "'");
                        break;
                    case "System.Double":
                    case "System.Int16":
                    case "System.Int32":
                    case "System.Boolean":
                        // Text is accepted if it parses as either a boolean or an
                        // invariant-culture number, so "true" passes for an Int32 property and
                        // "1.5" passes for a Boolean one. Other text throws before anything is
                        // added.
                        if (!bool.TryParse(filter, out _) && !double.TryParse(filter, NumberStyles.Float, CultureInfo.InvariantCulture, out _))
                        {
                            throw new ArgumentException("Invalid filter value.", nameof(filter));
                        }
                        AddToRestFilterParam(parameters, propertyName + " eq " + filterForInjecting);
                        break;
                    case "System.Guid":
                        AddToRestFilterParam(parameters, propertyName + " eq guid'" + filterForInjecting + "'");
                        break;
                    default:
                        throw new NotImplementedException();
                }
            }

            /// <summary>
            /// Each call starts from an empty parameter set. No $select is sent, so each row
            /// carries every field the service returns.
            /// </summary>
            public CrossAppDomainExpandoObject[] PerformLookup(string resourceName, Dictionary<string, string> filterFieldNamesAndValues, int maxToReturn)
            {
                string serviceName = GetServiceNameByTypeName(resourceName, out string serviceMethodName);

                var parameters = new Dictionary<string, string>();

                return PerformLookupInternal(resourceName, serviceName, serviceMethodName, parameters, filterFieldNamesAndValues, null, maxToReturn, _eventLogger);
            }
            #endregion

            #region Helpers

            /// <summary>
            /// The first condition becomes $filter as it is, and each later one is appended in
            /// parentheses: adding A, then B, then C gives A and (B) and (C). Returns the combined
            /// filter text.
            /// </summary>
            private static string AddToRestFilterParam(Dictionary<string, string> parameters, string filter)
            {
                if (parameters.TryGetValue("$filter", out string existingFilter))
                {
                    return parameters["$filter"] = existingFilter + " and (" + filter + ")"; //if there are existing filter, it means they are + mentioned in the name, so we need an extra ( )
                }
                else
                {
                    parameters.Add("$filter", filter);
                    return filter;
                }
            }

            /// <summary>
            /// Adds the filters and $top to parameters in place, then runs the GET and turns each
            /// returned row into an expando keyed by field name. Because $top is added with Add,
            /// parameters must not already contain $top.
            /// </summary>
            private static CrossAppDomainExpandoObject[] PerformLookupInternal(string resourceName,
                                                      string serviceName,
                                                      string serviceMethodName,
                                                      Dictionary<string, string> parameters,
                                                      Dictionary<string, string> filterFieldNamesAndValues,
                                                      List<string> additionalRawfilters,
                                                      int maxToReturn,
                                                      EpicorRequestLogger eventLogger)
            {
                if (filterFieldNamesAndValues != null)
                {
                    foreach (var filterFieldNameAndValue in filterFieldNamesAndValues)
                    {
                        // Entries with a null or empty field name are skipped along with their
                        // values.
                        if (string.IsNullOrEmpty(filterFieldNameAndValue.Key)) continue;
                        AddFilterForProperty(resourceName, filterFieldNameAndValue.Key, filterFieldNameAndValue.Value, parameters, out bool isFilteredNonStringProperty);
                    }
                }

                if (additionalRawfilters != null && additionalRawfilters.Count > 0)
                {
                    // Raw filters are joined with plain "and" and added as one condition, so they
                    // gain parentheses only when a $filter already exists.
                    string additionalFiltersCombined = string.Join(" and ", additionalRawfilters);
                    AddToRestFilterParam(parameters, additionalFiltersCombined);
                }

                if (maxToReturn == 0 || maxToReturn == int.MaxValue)
                {
                    maxToReturn = 15000; //some ungodly big number.  If they want more, they can modify the C* configuration.
                }

                parameters.Add("$top", maxToReturn.ToString());

                CallContextHeader header = new CallContextHeader();
                EpicorResponseObject response = EpicorRest.BoGet(serviceName, serviceMethodName, parameters, header);
                eventLogger.LogRequestAndResponse("PerformLookup", response);
                var returnVal = new List<CrossAppDomainExpandoObject>();
                if (response.ResponseStatus != HttpStatusCode.OK)
                {
                    throw new Exception(ExtractErrorMessageFromResponse(response, false, out string epicorErrorMessage));
                }
                foreach (var row in response.ResponseData.value)
                {
                    var expando = new CrossAppDomainExpandoObject();
                    IDictionary<string, object> expandoDictionary = expando;
                    // Every field in the row becomes one expando member, named as in the response
                    // and holding the cell's inner value.
                    foreach (var cell in row)
                    {
                        expandoDictionary[cell.Name] = cell.Value.Value;
                    }
                    returnVal.Add(expando);
                }
                return returnVal.ToArray();
            }

            #endregion
        }
    }
}
