/*
 * Turns a failed Epicor REST call into a serializable exception and writes a trace of the latest
 * request and its response to the event log. The exception message gathers the service, method,
 * HTTP verb, the error text taken from the response and the request payload as JSON. Both nested
 * classes use RestClientInternal.ExtractErrorMessageFromResponse to get readable error text from
 * an EpicorResponseObject. The logger reads the shared EpicorRest.RequestLog and takes its last
 * entry, so it has to run right after the request it describes and before another one is logged.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Runtime.Serialization;
using System.Security.Permissions;
using EpicorRestAPI;
using Newtonsoft.Json;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API
{
    public partial class RestClient : IDisposable
    {
        #region class RestApiException

        [Serializable]
        internal class RestApiException : Exception
        {
            public string ApiSvc { get; private set; }
            public string ApiSvcMethod { get; private set; }
            public HttpMethod HttpMethod { get; private set; }
            public string InputData { get; private set; }
            public object Response { get; private set; }
            public string ErrorMessageFromEpicor { get; private set; }

            public RestApiException()
            {
            }

            /// <summary>
            /// BuildMessage runs before this body and hands back the serialized input and the
            /// Epicor error text through out parameters, so the message and the properties come
            /// from one pass over the response.
            /// </summary>
            public RestApiException(string apiSvc, string apiSvcMethod, HttpMethod httpMethod, object inputData, EpicorResponseObject response)
                : base(BuildMessage(apiSvc, apiSvcMethod, httpMethod, inputData, response, out string inputDataAsString, out string epicorErrorMessage))
            {
                ApiSvc = apiSvc;
                ApiSvcMethod = apiSvcMethod;
                HttpMethod = httpMethod;
                InputData = inputDataAsString;
                Response = response;
                ErrorMessageFromEpicor = epicorErrorMessage;
            }

            /// <summary>
            /// Rebuilds the exception from serialized data; the verb was stored as a string and is
            /// turned back into an HttpMethod.
            /// </summary>
            [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
            protected RestApiException(SerializationInfo info, StreamingContext context) : base(info, context)
            {
                ApiSvc = info.GetString("ApiSvc");
                ApiSvcMethod = info.GetString("ApiSvcMethod");
                HttpMethod = new HttpMethod(info.GetString("HttpMethod"));
                InputData = info.GetString("InputData");
                ErrorMessageFromEpicor = info.GetString("ErrorMessageFromEpicor");
            }

            /// <summary>
            /// Stores each string property under the same key the deserializing constructor reads,
            /// then lets the base class add its own data.
            /// </summary>
            [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
            public override void GetObjectData(SerializationInfo info, StreamingContext context)
            {
                if (info == null)
                    throw new ArgumentNullException("info");

                info.AddValue("ApiSvc", ApiSvc);
                info.AddValue("ApiSvcMethod", ApiSvcMethod);
                info.AddValue("HttpMethod", HttpMethod.ToString());
                info.AddValue("InputData", InputData);
                info.AddValue("ErrorMessageFromEpicor", ErrorMessageFromEpicor);

                base.GetObjectData(info, context);
            }

            private static string BuildMessage(string apiSvc, string apiSvcMethod, HttpMethod httpMethod,
                object inputData, EpicorResponseObject response, out string inputDataAsString, out string epicorErrorMessage)
            {
                // The returned text starts the Error section, and the Epicor message goes out to
                // the caller through the out parameter.
                string respAsStr = RestClientInternal.ExtractErrorMessageFromResponse(response, false, out epicorErrorMessage);
                try
                {
                    // Null members are left out, so an object with Id 5 and Name null serializes
                    // as {"Id":5}.
                    JsonSerializerSettings jsSettings = new JsonSerializerSettings();
                    jsSettings.NullValueHandling = NullValueHandling.Ignore;
                    inputDataAsString = JsonConvert.SerializeObject(inputData, jsSettings);
                }
                catch
                {
                    // A null input yields null here, so the Input data section below is skipped.
                    inputDataAsString = inputData?.ToString(); //in case it failed to convert to JSON
                }

                if (!string.IsNullOrEmpty(inputDataAsString))
                {
                    respAsStr += Environment.NewLine + Environment.NewLine + @"Input data:" + Environment.NewLine + inputDataAsString;
                }
                // Lists service, method and verb one per line, then the Error block, which may end
                // with the input data.
                return Environment.NewLine
                    + "Epicor service: " + apiSvc + Environment.NewLine
                    + "Epicor method: " + apiSvcMethod + Environment.NewLine
                    + "HTTP method: " + httpMethod + Environment.NewLine
                    + Environment.NewLine
                    + "Error:" + Environment.NewLine
                    + respAsStr + Environment.NewLine;
            }
        }

        #endregion


        #region class EpicorRequestLogger

        /// <summary>
        /// Writes one trace entry per call through the handler captured from TheSystem when the
        /// logger is built.
        /// </summary>
        private class EpicorRequestLogger
        {
            private bool                        _loggingEnabled;
            private WriteEventLogEntryDelegate  _writeEventLogEntryHandler;

            public EpicorRequestLogger(bool loggingEnabled)
            {
                _writeEventLogEntryHandler = TheSystem.WriteEventLogEntryHandler;
                // Logging stays off when no handler is registered, so LogRequestAndResponse never
                // calls a null delegate.
                _loggingEnabled = (loggingEnabled && _writeEventLogEntryHandler != null);
            }

            public void LogRequestAndResponse(string name, EpicorResponseObject response)
            {
                if (!_loggingEnabled) return;

                List<string>    requests = EpicorRestAPI.EpicorRest.RequestLog;
                // Nothing is written when the request log is empty; otherwise the newest entry is
                // taken as the request for this response.
                if (requests.Count == 0) return;

                System.Text.StringBuilder       stb = new System.Text.StringBuilder(1024);
                string                          request = requests[requests.Count - 1];

                stb.AppendLine("Epicor request trace");
                stb.AppendLine("------------------------------");
                stb.AppendLine(name);
                stb.AppendLine();
                stb.AppendLine("Request:");
                stb.AppendLine();
                stb.AppendLine(request);
                stb.AppendLine("------------------------------");
                stb.AppendLine("Response:");
                stb.AppendLine();
                // Error text is extracted only for non-OK statuses; an OK response goes straight
                // to status and data.
                if ( response.ResponseStatus != HttpStatusCode.OK )
                {
                    string epicorErrorMessage;
                    stb.AppendLine(RestClientInternal.ExtractErrorMessageFromResponse(
                        response,
                        false,
                        out epicorErrorMessage));
                    stb.AppendLine();
                }
                stb.AppendLine("Status: " + response.ResponseStatus);
                stb.AppendLine("Is Error: " + response.IsErrorResponse);
                stb.AppendLine("Data:");
                stb.AppendLine(response.ResponseData?.ToString());

                // The entry is written as Information even when the response is an error.
                _writeEventLogEntryHandler(stb.ToString(), EventLogEntryType.Information);
            }
        }

        #endregion
    }
}
