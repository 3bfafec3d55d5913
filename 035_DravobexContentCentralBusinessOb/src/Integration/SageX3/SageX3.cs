/*
 * Connects one stored integration application record to the remote web service. The constructor
 * loads the record and its settings. Those settings drive the service URL, the Basic credentials
 * and the call context used by TestConnection, and by Exporter through BeginExport. Every call
 * builds a fresh client. RequestLogger writes a trace of each request and result through the
 * system event log handler when logging is on. Static helpers create a new application record and
 * parse template CSV files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Serialization;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.SageX3
{
    /// <summary>
    /// Integration with Sage X3.
    /// </summary>
    public class SageX3
    {
        /// <summary>
        /// Public name of the sub-program used both by the connection test and by the import run.
        /// </summary>
        public const string SubProgramPublicName_AOWSIMPORT =
            "AOWSIMPORT";

        #region Constructors / Destructors / Private Methods

        /// <summary>
        /// Throws when no record with this id exists. Settings is loaded only after the record is
        /// found.
        /// </summary>
        public SageX3(Guid integrationApplicationId)
        {
            _app = new IntegrationApplication();
            if (!_app.LoadByPrimaryKey(integrationApplicationId))
            {
                throw new Exception(
                    LocalizedResources.exception_integrations_CannotFindIntegrationApplication);
            }

            Settings = new IntegrationApplication.SageX3.Settings(integrationApplicationId);
        }

        private IntegrationApplication _app { get; set; }
        public IntegrationApplication.SageX3.Settings Settings { get; private set; }

        #endregion

        #region Public Methods/Properties

        /// <summary>
        /// True only when user name, password, server name, port and pool alias are all non-empty.
        /// UseHttps and EnableLogging are not checked.
        /// </summary>
        public bool ConfigurationDataIsPresent
        {
            get
            {
                return !(string.IsNullOrEmpty(Settings.UserName) || string.IsNullOrEmpty(Settings.Password)
                         || string.IsNullOrEmpty(Settings.ServerName) || string.IsNullOrEmpty(Settings.Port)
                         || string.IsNullOrEmpty(Settings.WebServicePoolAlias));
            }
        }

        /// <summary>
        /// Saves a new record of the SageX3 type first. It then stores the localized default
        /// connection name as the ConnectionName setting and returns the new id.
        /// </summary>
        public static Guid AddNewAndReturnId()
        {
            var app = new IntegrationApplication();
            app.AddNew();
            app.ApplicationEnum = IntegrationApplication.ApplicationType.SageX3;
            app.Save();

            app.UpdateSettingByKey(IntegrationApplication.SageX3.Key.ConnectionName,
                                   LocalizedResources.SR_DefaultConnection);

            return app.Id.Value;
        }

        /// <summary>
        /// The first CSV record is read as the header and is not turned into a row. Each later
        /// record becomes a TemplateRow. A record whose constructor throws is skipped and reading
        /// continues, so errorMessage holds only the last failure, or null when none failed.
        /// </summary>
        public static TemplateRow[] ParseTemplateCsv(Stream stream, out string errorMessage)
        {
            errorMessage = null;

            List<TemplateRow> rows = new List<TemplateRow>();

            using (NetExt.IO.CsvReader csvReader = new NetExt.IO.CsvReader(stream, null))
            {
                IEnumerator<string[]> e = csvReader.GetEnumerator();
                e.MoveNext();
                string[] colNames = e.Current;

                while (e.MoveNext())
                {
                    try
                    {
                        rows.Add(new TemplateRow(e.Current));
                    }
                    catch (Exception ex)
                    {
                        errorMessage = ex.Message;
                    }
                }

                csvReader.Close();
            }

            return rows.ToArray();
        }

        /// <summary>
        /// Requests the description of the import sub-program. Status 1 means success; any other
        /// status joins the service messages with CRLF. Any exception thrown while building the
        /// client or calling the service becomes errorMessage, and the method returns false.
        /// </summary>
        public bool TestConnection(out string errorMessage)
        {
            errorMessage = null;

            try
            {
                CAdxWebServiceXmlCCServiceBasic service = GetNewAuthorizedWebServiceClient(out var context);

                var result = service.getDescription(context, SubProgramPublicName_AOWSIMPORT);
                var requestLogger = new SageX3.RequestLogger(Settings.EnableLogging);
                requestLogger.LogRequestAndResponse("TestConnection", service, requestData: "", result);

                if (result.status == 1)
                {
                    errorMessage = null;
                    return true;
                }
                else
                {
                    errorMessage = String.Join("\r\n", result.messages.Select(x => x.message));
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }

            return false;
        }

        /// <summary>
        /// Logs only when asked to and when TheSystem.WriteEventLogEntryHandler was set at
        /// construction. The handler is captured once, so later changes to it are not seen by this
        /// instance.
        /// </summary>
        internal class RequestLogger
        {
            private bool _loggingEnabled;
            private WriteEventLogEntryDelegate _writeEventLogEntryHandler;

            public RequestLogger(bool loggingEnabled)
            {
                _writeEventLogEntryHandler = TheSystem.WriteEventLogEntryHandler;
                _loggingEnabled = loggingEnabled && _writeEventLogEntryHandler != null;
            }

            /// <summary>
            /// Writes one Information entry containing the call name, URL, request text, status and
            /// the result serialized to XML. Status 0 is reported as an error.
            /// </summary>
            public void LogRequestAndResponse(string name, CAdxWebServiceXmlCCServiceBasic client,
                                              string requestData,
                                              CAdxWebServiceXmlCC.CAdxResultXml result)
            {
                if (!_loggingEnabled)
                {
                    return;
                }

                var sb = new StringBuilder(32 * 1024);
                sb.AppendLine("Sage X3 request trace");
                sb.AppendLine("------------------------------");

                sb.AppendLine(name);
                sb.AppendLine();

                sb.AppendLine("Web service URL:");
                sb.AppendLine(client.Url);
                sb.AppendLine();
                sb.AppendLine("Request:");
                sb.AppendLine();
                sb.AppendLine(requestData);

                sb.AppendLine("------------------------------");

                sb.AppendLine("Response:");
                sb.AppendLine();
                sb.AppendLine("Status: " + result.status.ToString());
                sb.AppendLine("Is Error: " + (result.status == 0 ? true : false).ToString());
                sb.AppendLine("Data:");
                sb.AppendLine(Xml.SerializeXml(result));

                _writeEventLogEntryHandler(sb.ToString(), System.Diagnostics.EventLogEntryType.Information);
            }
        }

        internal CAdxWebServiceXmlCCServiceBasic GetNewAuthorizedWebServiceClient(out CAdxWebServiceXmlCC.CAdxCallContext context)
        {
            IntegrationApplication.SageX3.Settings sageX3Settings =
                this.Settings;

            string url = $"{(sageX3Settings.UseHttps ? "https" : "http")}://{sageX3Settings.ServerName}:{sageX3Settings.Port}/{"soap-generic/syracuse/collaboration/syracuse/CAdxWebServiceXmlCC"}";
            CAdxWebServiceXmlCCServiceBasic ws = new CAdxWebServiceXmlCCServiceBasic()
            {
                Url = url,
                BasicAuth = true,
                Credentials = new NetworkCredential(sageX3Settings.UserName, sageX3Settings.Password),
                PreAuthenticate = true
            };
            context = GetCallContext(sageX3Settings);

            return ws;
        }

        /// <summary>
        /// Language and pool alias are sent with every call. With logging on, extra trace options
        /// are appended to requestConfig, joined with "&amp;".
        /// </summary>
        private CAdxWebServiceXmlCC.CAdxCallContext GetCallContext(IntegrationApplication.SageX3.Settings sageX3Settings)
        {
            CAdxWebServiceXmlCC.CAdxCallContext ctx = new CAdxWebServiceXmlCC.CAdxCallContext()
            {
                codeLang = "ENG",
                poolAlias = sageX3Settings.WebServicePoolAlias,
                requestConfig = "adxwss.optreturn=XML"
            };

            if (sageX3Settings.EnableLogging)
            {
                ctx.requestConfig += "&adxwss.trace.on=on&adxwss.trace.size=16384&adonix.trace.on=on&adonix.trace.size=8&adonix.trace.level=3&adxwss.beautify=true";
            }

            return ctx;
        }

        /// <summary>
        /// Ties the exporter to this instance, whose settings and client it uses in Complete.
        /// </summary>
        public Exporter BeginExport(ExportDataTemplate exportDataTemplate, ExportDataElementCollection exportDataElements)
        {
            return new Exporter(this, exportDataTemplate, exportDataElements);
        }

        #endregion
    }
}
