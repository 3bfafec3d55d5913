/*
 * Exposes admin Web API endpoints for ODBC external data sources (delete, connection test, table
 * and column listing, system DSN listing) and for outgoing email settings (Azure OAuth2 test, SMTP
 * test, starting a Gmail OAuth2 consent flow). The data-source endpoints share one gate sequence:
 * resolve the current user, allow administrators or users holding the ExternalDataSources admin
 * permission, for some of them require the Hosting or Enterprise edition, then parse the id as a
 * Guid and load the record. The email endpoints admit administrators only. Connection tests report
 * failure as a normal Success response carrying Success=false and a message, while the data-source
 * endpoints log unexpected exceptions and return a coded error with a generic text.
 * TryParseNamedEnum is shared by the SMTP test and SaveMailSettingsUpdate, and
 * DescribeConnectionSecurity formats the SMTP test summary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Auth;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using static Dravobex.ContentCentral.BusinessObjects.Security;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.NetExt.Data.Odbc;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class AdminController : ReactApiController
    {
        #region External Data Sources

        /// <summary>
        /// Deletes a data source only after the user, permission, edition, id and existence checks
        /// pass in that order, and refuses while any workflow action still depends on one of its
        /// lookups.
        /// </summary>
        [HttpDelete]
        [Route("external-data-sources/{id}")]
        public IHttpActionResult DeleteExternalDataSource(string id)
        {
            try
            {
                // A missing user yields 401 before any permission or license lookup runs.
                User currentUser = GetCurrentUser();
                if (currentUser == null)
                    return UnauthorizedError("Unauthorized");

                // Administrators skip the permission lookup; everyone else must hold
                // ExternalDataSources, otherwise 403.
                bool isAdministrator = currentUser.IsAdministrator();
                if (!isAdministrator)
                    if (!AdminPermission.UserHasSpecifiedPermissions(currentUser.Id.Value, new AdminPermission.PermissionType[] { AdminPermission.PermissionType.ExternalDataSources }))
                        return ForbiddenError("Access denied");

                // Only the Hosting and Enterprise editions may manage external data sources; any
                // other edition gets 403 here.
                var userLicense = new UserLicense();
                if (userLicense.Edition != ContentCentralEdition.Hosting && userLicense.Edition != ContentCentralEdition.Enterprise)
                    return ForbiddenError("External data sources are not available in this edition");

                Guid dataSourceId;
                // A malformed id such as "abc" fails TryParse and returns an error before anything
                // is loaded.
                if (!Guid.TryParse(id, out dataSourceId))
                    return Error("INVALID_DATA_SOURCE_ID", "Invalid data source id");

                ExternalDataSource dataSource = new ExternalDataSource();
                // LoadByPrimaryKey returning false means no row has this id, reported as 404.
                if (!dataSource.LoadByPrimaryKey(dataSourceId))
                    return NotFoundError("External data source not found");

                // Blocks deletion if any lookup of this source has one or more workflow actions;
                // e.g. two lookups with 0 and 2 actions block it, while lookups that have no
                // actions do not.
                bool hasWorkflowActions = dataSource.DocTypeFieldExternalLookupCollectionByExternalDataSourceId.Any(lookup => lookup.WorkflowActionCollectionByDocTypeFieldExternalLookupId.Count > 0);
                if (hasWorkflowActions)
                    return Error("EXTERNAL_DATA_SOURCE_IN_USE", "External data source is used by workflow actions and cannot be deleted");

                // MarkAsDeleted only flags the entity; the delete is persisted by the Save call
                // that follows.
                dataSource.MarkAsDeleted();
                dataSource.Save();

                return Success(new { message = "External data source deleted successfully" });
            }
            catch (Exception ex)
            {
                // The exception is logged, but the client receives only the generic message for
                // the code, not the exception text.
                LogException(ex);
                return Error("EXTERNAL_DATA_SOURCE_DELETE_ERROR", BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("EXTERNAL_DATA_SOURCE_DELETE_ERROR"));
            }
        }

        /// <summary>
        /// Tests a stored data source by opening it through ODBC with its saved DSN and
        /// credentials, after the same gates as deletion.
        /// </summary>
        [HttpPost]
        [Route("external-data-sources/{id}/test")]
        public IHttpActionResult TestExternalDataSource(string id)
        {
            try
            {
                User currentUser = GetCurrentUser();
                if (currentUser == null)
                    return UnauthorizedError("Unauthorized");

                bool isAdministrator = currentUser.IsAdministrator();
                if (!isAdministrator)
                    if (!AdminPermission.UserHasSpecifiedPermissions(currentUser.Id.Value, new AdminPermission.PermissionType[] { AdminPermission.PermissionType.ExternalDataSources }))
                        return ForbiddenError("Access denied");

                var userLicense = new UserLicense();
                if (userLicense.Edition != ContentCentralEdition.Hosting && userLicense.Edition != ContentCentralEdition.Enterprise)
                    return ForbiddenError("External data sources are not available in this edition");

                Guid dataSourceId;
                if (!Guid.TryParse(id, out dataSourceId))
                    return Error("INVALID_DATA_SOURCE_ID", "Invalid data source id");

                ExternalDataSource dataSource = new ExternalDataSource();
                if (!dataSource.LoadByPrimaryKey(dataSourceId))
                    return NotFoundError("External data source not found");

                // A null UseBracketedConnectionString is treated as false when building the
                // connection.
                string odbcDsn = dataSource.OdbcDsn;
                string odbcUsername = dataSource.OdbcUsername;
                string odbcPassword = dataSource.OdbcPassword;
                bool useBracketedConnectionString = dataSource.UseBracketedConnectionString ?? false;

                var odbcDataSource = new OdbcDataSource(odbcDsn, odbcUsername, odbcPassword, useBracketedConnectionString);

                // This inner try separates a failed connection, returned as Success=false with the
                // driver's message and not logged, from errors in the gates above, which reach the
                // outer catch.
                try
                {
                    odbcDataSource.TestConnection();

                    string productInfo;
                    // Reading product name and version is best effort: if it throws, the test
                    // still counts as passed and the message falls back to "Test succeeded".
                    try
                    {
                        string productName = OdbcDataSourceCommand.GetDataSourceProductName(odbcDataSource);
                        string productVersion = OdbcDataSourceCommand.GetDataSourceProductVersion(odbcDataSource);
                        productInfo = $"{productName} {productVersion}";
                    }
                    catch
                    {
                        productInfo = "Test succeeded";
                    }

                    return Success(new TestConnectionResultResponse
                    {
                        Success = true,
                        Message = productInfo
                    });
                }
                catch (Exception ex)
                {
                    // Connection failures go back through Success so the client shows the message
                    // as a test result rather than as an API error.
                    return Success(new TestConnectionResultResponse
                    {
                        Success = false,
                        Message = ex.Message
                    });
                }
            }
            catch (Exception ex)
            {
                // Only exceptions raised outside the inner try land here, e.g. from license or
                // record loading.
                LogException(ex);
                return Error("EXTERNAL_DATA_SOURCE_TEST_ERROR", BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("EXTERNAL_DATA_SOURCE_TEST_ERROR"));
            }
        }

        #endregion

        #region System Settings Email OAuth2

        /// <summary>
        /// Tests Azure OAuth2 credentials by asking the tenant's auth service for a token with the
        /// given client id and secret; nothing is saved.
        /// </summary>
        [HttpPost]
        [Route("system-settings/email/test-oauth2")]
        public async Task<IHttpActionResult> TestAzureOAuth2Connection(TestAzureOAuth2Request request)
        {
            try
            {
                User currentUser = GetCurrentUser();
                if (currentUser == null)
                    return UnauthorizedError("Unauthorized");

                if (!currentUser.IsAdministrator())
                    return ForbiddenError("Access denied");

                // Null fields become empty strings so the whitespace checks below handle null and
                // blank alike; a null request throws here and is returned by the catch as a failed
                // test.
                string tenantId = request.TenantId ?? "";
                string clientId = request.ClientId ?? "";
                string clientSecret = request.ClientSecret ?? "";

                if (string.IsNullOrWhiteSpace(tenantId) || string.IsNullOrWhiteSpace(clientId))
                {
                    return Success(new TestConnectionResultResponse
                    {
                        Success = false,
                        Message = "Directory (Tenant) ID and Application ID are required."
                    });
                }

                // A blank secret from the form is replaced by the stored OAuth2 client secret, so
                // a test can run against the saved value.
                if (string.IsNullOrWhiteSpace(clientSecret))
                {
                    clientSecret = new XmlKeyedSection.MailSettings().OAuth2ClientSecret;
                }

                // Still blank after the fallback means neither the form nor the stored settings
                // hold a secret.
                if (string.IsNullOrWhiteSpace(clientSecret))
                {
                    return Success(new TestConnectionResultResponse
                    {
                        Success = false,
                        Message = "Client secret is required."
                    });
                }

                AzureAuthTokenResult result;
                // Login reports success as its return value and fills result; on failure its
                // ErrorMessage, or "Unknown error" when null, becomes the message.
                bool success = MidtierAuthService.InstanceForAzure(tenantId).Login(clientId, null, clientSecret, out result);

                return Success(new TestConnectionResultResponse
                {
                    Success = success,
                    Message = success ? "Azure authentication successful!" : (result.ErrorMessage ?? "Unknown error")
                });
            }
            catch (Exception ex)
            {
                // Exceptions are logged and surfaced as a failed test carrying the exception text.
                LogException(ex);
                return Success(new TestConnectionResultResponse
                {
                    Success = false,
                    Message = ex.Message
                });
            }
        }

        /// <summary>
        /// Tests SMTP settings by merging request fields over the stored mail settings, so the form
        /// can test unsaved values while falling back to saved ones.
        /// </summary>
        [HttpPost]
        [Route("system-settings/email/test-smtp")]
        public IHttpActionResult TestSmtpConnection(TestSmtpRequest request)
        {
            try
            {
                User currentUser = GetCurrentUser();
                if (currentUser == null)
                    return UnauthorizedError("Unauthorized");

                if (!currentUser.IsAdministrator())
                    return ForbiddenError("Access denied");

                // Stored settings are read once; each request field overrides them only when
                // non-null.
                var stored = new XmlKeyedSection.MailSettings();
                // Only a null SmtpHost falls back to the stored host; an empty string from the
                // request is kept and then rejected by the blank check below.
                var host = request != null && request.SmtpHost != null ? request.SmtpHost : stored.SmtpHost;
                if (string.IsNullOrWhiteSpace(host))
                {
                    return Success(new TestConnectionResultResponse
                    {
                        Success = false,
                        Message = "Enter an outgoing mail server before testing."
                    });
                }

                // A missing port falls back to the stored port.
                var port = request?.Port ?? stored.Port;

                string parsedHost;
                int parsedPort;
                string error;
                // Validates the host and port pair; the parser's error text is returned as the
                // test message. The parsed port feeds only the default security choice, while the
                // test itself receives host and port as given.
                if (!SmtpConnectionSecurityMap.TryParseEndpoint(host, port, out parsedHost, out parsedPort, out error))
                {
                    return Success(new TestConnectionResultResponse { Success = false, Message = error });
                }

                // Username falls back only when null, so an empty request username stays empty.
                var username = request?.Username ?? stored.Username;
                var password = request?.Password;
                // An empty password counts as not provided, so the saved clear-text password is
                // used, and passwordProvided records which one was used for the summary wording.
                var passwordProvided = !string.IsNullOrEmpty(password);
                if (!passwordProvided)
                {
                    password = stored.PassWordClearText;
                }

                SmtpConnectionSecurity connectionSecurity;
                // An explicit security value must match an enum member name; without one, the mode
                // is derived from the stored UseSSL and UseTLS flags and the parsed port.
                if (!string.IsNullOrWhiteSpace(request?.ConnectionSecurity))
                {
                    if (!TryParseNamedEnum(request.ConnectionSecurity, out connectionSecurity))
                    {
                        return Success(new TestConnectionResultResponse
                        {
                            Success = false,
                            Message = "Connection security must be None, STARTTLS or SSL/TLS."
                        });
                    }
                }
                else
                {
                    connectionSecurity = SmtpConnectionSecurityMap.FromFlags(stored.UseSSL, stored.UseTLS, parsedPort);
                }

                // The result supplies Host, Port, Succeeded, UserMessage and Diagnostics, which
                // build the response below.
                var result = Messaging.TestSmtpConnection(host, port, connectionSecurity, username, password);

                // Summary line, e.g. "host:587 · STARTTLS · signed in as name using the saved
                // password"; the sign-in part is omitted when the username is blank.
                var details =
                    $"{result.Host}:{result.Port} · {DescribeConnectionSecurity(connectionSecurity)}" +
                    (string.IsNullOrWhiteSpace(username)
                        ? ""
                        : $" · signed in as {username}" + (passwordProvided ? " using the password you entered" : " using the saved password"));

                // The first line is either the success text or the service's user message,
                // followed by the summary after a newline.
                var message = result.Succeeded
                    ? "Connection successful.\n" + details
                    : result.UserMessage + "\n" + details;

                // Diagnostics are sent only for failed tests; a success carries a null Detail.
                return Success(new TestConnectionResultResponse
                {
                    Success = result.Succeeded,
                    Message = message,
                    Detail = result.Succeeded ? null : result.Diagnostics
                });
            }
            catch (Exception ex)
            {
                // Errors are logged and the exception text is prefixed so the user sees the test
                // could not run.
                LogException(ex);
                return Success(new TestConnectionResultResponse
                {
                    Success = false,
                    Message = "The test could not be completed: " + ex.Message
                });
            }
        }

        /// <summary>
        /// StartTls and SslTls map to their display labels; any other value, including an unset
        /// one, reads as "no encryption".
        /// </summary>
        static string DescribeConnectionSecurity(SmtpConnectionSecurity security)
        {
            switch (security)
            {
                case SmtpConnectionSecurity.StartTls: return "STARTTLS";
                case SmtpConnectionSecurity.SslTls: return "SSL/TLS";
                default: return "no encryption";
            }
        }

        /// <summary>
        /// Accepts only a case-insensitive member name. Enum.TryParse alone also accepts numbers
        /// and comma lists; IsDefined rejects undefined numbers like "99", and the name check
        /// rejects defined numbers like "1", so "starttls" passes but "1" fails.
        /// </summary>
        static bool TryParseNamedEnum<T>(string value, out T parsed) where T : struct
        {
            if (!Enum.TryParse(value, true, out parsed) || !Enum.IsDefined(typeof(T), parsed))
                return false;

            return Enum.GetNames(typeof(T)).Any(name => string.Equals(name, value, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Applies a partial email settings update: each non-null request field overwrites the
        /// stored one, null fields leave it unchanged, and everything is written by SaveSettings at
        /// the end.
        /// </summary>
        static void SaveMailSettingsUpdate(EmailSettingsUpdate request, string expectedOAuthTokenGeneration)
        {
            var mailSettings = new XmlKeyedSection.MailSettings();

            if (request.SmtpHost != null)
            {
                mailSettings.SmtpHost = request.SmtpHost;
            }

            if (request.Port.HasValue)
            {
                mailSettings.Port = request.Port.Value;
            }

            if (request.UseSsl.HasValue)
            {
                mailSettings.UseSSL = request.UseSsl.Value;
            }

            if (request.UseTls.HasValue)
            {
                mailSettings.UseTLS = request.UseTls.Value;
            }

            // An invalid name throws before SaveSettings is reached, so the store is not written;
            // the same holds for the other throws below.
            if (!string.IsNullOrWhiteSpace(request.ConnectionSecurity))
            {
                SmtpConnectionSecurity connectionSecurity;
                if (!TryParseNamedEnum(request.ConnectionSecurity, out connectionSecurity))
                    throw new InvalidOperationException("Connection security must be None, StartTls or SslTls.");
                mailSettings.ConnectionSecurity = connectionSecurity;
            }

            if (request.Username != null)
            {
                mailSettings.Username = request.Username;
            }

            // An empty password leaves the stored password unchanged; a new one is assigned
            // through the clear-text property.
            if (!string.IsNullOrEmpty(request.Password))
            {
                mailSettings.PassWordClearText = request.Password;
            }

            // ClearPassword runs after the password assignment, so if both are sent the encrypted
            // password is emptied last.
            if (request.ClearPassword == true)
            {
                mailSettings.PassWordEncrypted = "";
            }

            if (request.FromName != null)
            {
                mailSettings.FromName = request.FromName;
            }

            if (request.FromAddress != null)
            {
                mailSettings.FromAddress = request.FromAddress;
            }

            if (request.AlwaysUseServerDefinedFromAddress.HasValue)
            {
                mailSettings.AlwaysUseServerDefinedFromAddress = request.AlwaysUseServerDefinedFromAddress.Value;
            }

            // The effective server type comes from the request or, if absent, from the stored
            // value; an unparsable stored value also aborts the update, since the type is needed
            // for the provider check below.
            OutgoingEmailServerType emailServerType;
            if (request.EmailServerType != null)
            {
                if (!TryParseNamedEnum(request.EmailServerType, out emailServerType))
                    throw new InvalidOperationException("Outgoing email server type must be SMTP or OAuth2.");

                // The canonical member name is stored, so a request of "oauth2" is saved as
                // "OAuth2".
                mailSettings.EmailServerType = emailServerType.ToString();
            }
            else if (!TryParseNamedEnum(mailSettings.EmailServerType, out emailServerType))
            {
                throw new InvalidOperationException("Outgoing email server type must be SMTP or OAuth2.");
            }

            // A provider is applied only when the effective type is OAuth2; with SMTP any sent
            // provider is ignored.
            if (emailServerType == OutgoingEmailServerType.OAuth2 && request.OAuth2Provider != null)
            {
                OAuth2ProviderType oauthProvider;
                if (!TryParseNamedEnum(request.OAuth2Provider, out oauthProvider))
                {
                    throw new InvalidOperationException("OAuth2 provider must be Azure or Gmail.");
                }

                mailSettings.OAuth2Provider = oauthProvider.ToString();
            }

            if (request.OAuth2DirectoryId != null)
            {
                mailSettings.OAuth2DirectoryId = request.OAuth2DirectoryId;
            }

            if (request.OAuth2ApplicationId != null)
            {
                mailSettings.OAuth2ApplicationId = request.OAuth2ApplicationId;
            }

            // Like the password, an empty client secret keeps the stored one.
            if (!string.IsNullOrEmpty(request.OAuth2ClientSecret))
            {
                mailSettings.OAuth2ClientSecret = request.OAuth2ClientSecret;
            }

            // Tokens, unlike the secret, are set whenever non-null, so an empty string clears a
            // stored token.
            if (request.OAuth2AccessToken != null)
            {
                mailSettings.OAuth2AccessToken = request.OAuth2AccessToken;
            }

            if (request.OAuth2RefreshToken != null)
            {
                mailSettings.OAuth2RefreshToken = request.OAuth2RefreshToken;
            }

            // The expected OAuth token generation passed by the caller is handed to SaveSettings
            // along with the updated values.
            mailSettings.SaveSettings(expectedOAuthTokenGeneration);
        }

        /// <summary>
        /// Starts a Gmail OAuth2 test by storing the credentials in session under a random key and
        /// returning Google's authorization URL with that key as the state parameter.
        /// </summary>
        [HttpPost]
        [Route("system-settings/email/test-gmail-oauth2-begin")]
        public IHttpActionResult TestGmailOAuth2Begin(TestGmailOAuth2BeginRequest request)
        {
            try
            {
                User currentUser = GetCurrentUser();
                if (currentUser == null)
                    return UnauthorizedError("Unauthorized");

                if (!currentUser.IsAdministrator())
                    return ForbiddenError("Access denied");

                // A null request or null fields become empty strings rather than throwing.
                string clientId = request?.ClientId ?? "";
                string clientSecret = request?.ClientSecret ?? "";
                string username = request?.Username ?? "";

                // The stored secret is filled in before validation, so a blank form secret passes
                // when a secret is already saved.
                if (string.IsNullOrWhiteSpace(clientSecret))
                {
                    clientSecret = new XmlKeyedSection.MailSettings().OAuth2ClientSecret;
                }

                if (string.IsNullOrWhiteSpace(clientId) || string.IsNullOrWhiteSpace(clientSecret) || string.IsNullOrWhiteSpace(username))
                {
                    return Success(new TestGmailOAuth2BeginResponse
                    {
                        Success = false,
                        Message = "Client Id, Client Secret, and Username are required."
                    });
                }

                var httpRequest = System.Web.HttpContext.Current.Request;
                // Builds the absolute redirect URL from the app-relative admin page path using the
                // current request's host.
                string redirectUrl = Http.GetFullUrlFromRelativeUrl(httpRequest, "~/Admin/AdminSystemSettingsGmailOAuth2.aspx");

                // Format "N" gives 32 hex digits without hyphens, used both in the session key and
                // as the state value.
                string sessionGuid = Guid.NewGuid().ToString("N");

                // Stores the values under "CCOAuth2_" plus the key; the same key is appended to
                // the authorization URL as state, linking the authorization response to this
                // session entry.
                System.Web.HttpContext.Current.Session["CCOAuth2_" + sessionGuid] = new Dictionary<string, string>
                {
                    { "clientId", clientId },
                    { "clientSecret", clientSecret },
                    { "userName", username },
                    { "redirectUrl", redirectUrl }
                };

                // AuthorizeWebApplication hands the URL to the callback; if the callback never
                // runs, capturedAuthUrl stays null and the failure branch below is taken.
                string capturedAuthUrl = null;
                BusinessObjects.Google.Gmail.AuthorizeWebApplication(
                    clientId,
                    clientSecret,
                    redirectUrl,
                    url =>
                    {
                        capturedAuthUrl = url;
                    }
                );

                if (string.IsNullOrEmpty(capturedAuthUrl))
                {
                    return Success(new TestGmailOAuth2BeginResponse
                    {
                        Success = false,
                        Message = "Failed to generate Gmail authorization URL."
                    });
                }

                // Appends state with the right separator: "auth?a=1" becomes "auth?a=1&state=key",
                // while "auth" becomes "auth?state=key".
                string separator = capturedAuthUrl.Contains("?") ? "&" : "?";
                string finalAuthUrl = capturedAuthUrl + separator + "state=" + Uri.EscapeDataString(sessionGuid);

                return Success(new TestGmailOAuth2BeginResponse
                {
                    Success = true,
                    AuthorizationUrl = finalAuthUrl
                });
            }
            catch (Exception ex)
            {
                // Any exception is returned as a failed begin response carrying the exception
                // text.
                return Success(new TestGmailOAuth2BeginResponse
                {
                    Success = false,
                    Message = ex.Message
                });
            }
        }

        #endregion

        #region External Data Source Schema

        /// <summary>
        /// Lists the tables of a stored data source by connecting with its saved ODBC settings;
        /// connection failures reach the catch and return a coded error.
        /// </summary>
        [HttpGet]
        [Route("external-data-sources/{id}/tables")]
        public IHttpActionResult GetExternalDataSourceTables(string id)
        {
            try
            {
                User currentUser = GetCurrentUser();
                if (currentUser == null)
                    return UnauthorizedError("Unauthorized");

                bool isAdministrator = currentUser.IsAdministrator();
                if (!isAdministrator)
                    if (!AdminPermission.UserHasSpecifiedPermissions(currentUser.Id.Value, new AdminPermission.PermissionType[] { AdminPermission.PermissionType.ExternalDataSources }))
                        return ForbiddenError("Access denied");

                Guid dataSourceId;
                if (!Guid.TryParse(id, out dataSourceId))
                    return Error("INVALID_DATA_SOURCE_ID", "Invalid data source id");

                ExternalDataSource dataSource = new ExternalDataSource();
                if (!dataSource.LoadByPrimaryKey(dataSourceId))
                    return NotFoundError("External data source not found");

                string odbcDsn = dataSource.OdbcDsn;
                string odbcUsername = dataSource.OdbcUsername;
                string odbcPassword = dataSource.OdbcPassword;
                bool useBracketedConnectionString = dataSource.UseBracketedConnectionString ?? false;

                var odbcDataSource = new OdbcDataSource(odbcDsn, odbcUsername, odbcPassword, useBracketedConnectionString);
                // The command object from this data source both enumerates tables and formats each
                // one as an identifier, and those formatted names are returned.
                var cmd = odbcDataSource.CreateOdbcDataSourceCommand();
                var tables = cmd.GetTables();
                var tableNames = tables.Select(t => cmd.FormatTableIdentifier(t)).ToList();

                return Success(new { tables = tableNames });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("EXTERNAL_DATA_SOURCE_TABLES_ERROR", BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("EXTERNAL_DATA_SOURCE_TABLES_ERROR"));
            }
        }

        /// <summary>
        /// Lists column names of one table of a stored data source; tableName arrives as an
        /// optional query parameter.
        /// </summary>
        [HttpGet]
        [Route("external-data-sources/{id}/columns")]
        public IHttpActionResult GetExternalDataSourceColumns(string id, string tableName = null)
        {
            try
            {
                User currentUser = GetCurrentUser();
                if (currentUser == null)
                    return UnauthorizedError("Unauthorized");

                bool isAdministrator = currentUser.IsAdministrator();
                if (!isAdministrator)
                    if (!AdminPermission.UserHasSpecifiedPermissions(currentUser.Id.Value, new AdminPermission.PermissionType[] { AdminPermission.PermissionType.ExternalDataSources }))
                        return ForbiddenError("Access denied");

                Guid dataSourceId;
                if (!Guid.TryParse(id, out dataSourceId))
                    return Error("INVALID_DATA_SOURCE_ID", "Invalid data source id");

                // A missing or blank table name is rejected after id parsing but before the record
                // is loaded.
                if (string.IsNullOrWhiteSpace(tableName))
                    return Error("INVALID_TABLE_NAME", "Table name is required");

                ExternalDataSource dataSource = new ExternalDataSource();
                if (!dataSource.LoadByPrimaryKey(dataSourceId))
                    return NotFoundError("External data source not found");

                string odbcDsn = dataSource.OdbcDsn;
                string odbcUsername = dataSource.OdbcUsername;
                string odbcPassword = dataSource.OdbcPassword;
                bool useBracketedConnectionString = dataSource.UseBracketedConnectionString ?? false;

                var odbcDataSource = new OdbcDataSource(odbcDsn, odbcUsername, odbcPassword, useBracketedConnectionString);
                var cmd = odbcDataSource.CreateOdbcDataSourceCommand();
                var columns = cmd.GetColumns(tableName);
                // Only the column names are returned; other column metadata is dropped.
                var columnNames = columns.Select(c => c.Column).ToList();

                return Success(new { columns = columnNames });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("EXTERNAL_DATA_SOURCE_COLUMNS_ERROR", BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("EXTERNAL_DATA_SOURCE_COLUMNS_ERROR"));
            }
        }

        #endregion

        #region ODBC Configuration

        /// <summary>
        /// Lists the system ODBC DSNs on the server, after the same user, permission and edition
        /// gates as the data-source endpoints.
        /// </summary>
        [HttpGet]
        [Route("system-odbc-dsns")]
        public IHttpActionResult GetSystemOdbcDsns()
        {
            try
            {
                User currentUser = GetCurrentUser();
                if (currentUser == null)
                    return UnauthorizedError("Unauthorized");

                bool isAdministrator = currentUser.IsAdministrator();
                if (!isAdministrator)
                    if (!AdminPermission.UserHasSpecifiedPermissions(currentUser.Id.Value, new AdminPermission.PermissionType[] { AdminPermission.PermissionType.ExternalDataSources }))
                        return ForbiddenError("Access denied");

                var userLicense = new UserLicense();
                if (userLicense.Edition != ContentCentralEdition.Hosting && userLicense.Edition != ContentCentralEdition.Enterprise)
                    return ForbiddenError("External data sources are not available in this edition");

                List<string> dsns = new List<string>();
                // Any failure to enumerate DSNs yields an empty list instead of an error, so an
                // empty response can mean none exist or the lookup failed.
                try
                {
                    dsns = Odbc.GetSystemDataSources();
                }
                catch
                {
                    dsns = new List<string>();
                }

                return Success(new SystemOdbcDsnsResponse
                {
                    Dsns = dsns
                });
            }
            catch (Exception ex)
            {
                // Only errors from the gates above are logged and returned with the
                // SYSTEM_DSN_LOAD_ERROR code.
                LogException(ex);
                return Error("SYSTEM_DSN_LOAD_ERROR", BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("SYSTEM_DSN_LOAD_ERROR"));
            }
        }

        #endregion
    }
}
