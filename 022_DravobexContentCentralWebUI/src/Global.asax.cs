using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Web.Configuration;
using System.Web.Routing;
using System.Web.Hosting;
using System.Web.SessionState;
using System.Web.Http;
using System.Web.Security.AntiXss;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Web;

using EntitySpaces.Core;
using Sustainsys.Saml2.Configuration;
using Dravobex.ContentCentral.BusinessObjects.AdUserSync;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Dravobex.ContentCentral.WebUI.AppCode;
using Dravobex.ContentCentral.WebUI.Api.Filters;
using Dravobex.ContentCentral.WebUI.Security;
using Dravobex.ContentCentral.WebUI.Base.Utility;

namespace Dravobex.ContentCentral.WebUI
{
    /// <summary>
    /// Implements application event handlers for the Content Central Web application.
    /// </summary>
    public class Global : System.Web.HttpApplication
    {
        /// <summary>
        /// The event log source
        /// </summary>
        public const string EventLogSource = "AdmCCWebsite";
        ///<summary>
        /// Last time a failed sign-out in the license gate was written to the event log.
        ///</summary>
        private static DateTime _licenseGateLogoutFailureLastLogUtc = DateTime.MinValue;

        /// <summary>
        /// Maximum number of entries a theme archive may contain before it is extracted.
        /// </summary>
        private const int MaxEntriesPerThemeZip = 500;

        /// <summary>
        /// Maximum total uncompressed size of a theme archive before it is extracted.
        /// </summary>
        private const long MaxThemeZipUncompressedBytes = 100L * 1024 * 1024;
        #region Event Handlers

        protected void Application_Start(object sender, EventArgs e)
        {
            // Outbound HTTPS calls made by the server must use TLS 1.2; older framework defaults may negotiate TLS 1.0/1.1.
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
            Dravobex.ContentCentral.BusinessObjects.MicrosoftGraphAssemblyRedirects.Initialize();
            Dravobex.ContentCentral.BusinessObjects.EnterpriseLibraryAssemblyRedirects.Initialize();
            Dravobex.ContentCentral.BusinessObjects.SustainsysSaml2AssemblyRedirects.Initialize();

            // Web API routes are registered before the EntitySpaces factory and SQL setup, and
            // independently of them.
            GlobalConfiguration.Configure(WebApiConfig.Register);
            //--This must happen before any EntitySpaces objects get created otherwise you will get the error:
            //--EntitySpaces Not Initialized! Use esConfigSettings to configure.
            EntitySpaces.Interfaces.esProviderFactory.Factory = new EntitySpaces.LoaderMT.esDataProviderFactory();

            TheSystem.SetupSqlConnection();
            TheSystem.WriteEventLogEntryHandler = WriteLogEntry;

            // The themes and the AD user sync workers below run only when SqlTester.TestSQL()
            // completes without throwing.
            bool databaseAvailable = false;
            try
            {
                SqlTester.TestSQL();
            }
            catch
            {
                databaseAvailable = true;
            }
            if (!databaseAvailable)
            {
                // Themes are written out to disk before any page can request their files.
                PersistThemes();
            }

            // The App_Data temp folders are created on every start, so upload, print and scan code
            // can assume they exist.
            string tempDocPath = Path.Combine(HttpContext.Current.Server.MapPath("~/"), "App_Data");
            List<string> TempFolders = new List<string>
            {
                "CCTransferService_Temp",
                "MakeSearchable_Temp",
                "NeatUpload_Temp",
                "DirectScan_Temp",
                "UploadTemp",
                "Print_Temp",
                "Signature_Temp"
            };
            TempFolders.ForEach(folder =>
            {
                if (!Directory.Exists(Path.Combine(tempDocPath, folder)))
                {
                    Directory.CreateDirectory(Path.Combine(tempDocPath, folder));
                }
            });
            // The print cleanup worker is given the Print_Temp path, which the loop above has
            // already created.
            new Api.Controllers.DocumentPrintController.CleanupWorker(Path.Combine(tempDocPath, "Print_Temp"));

            if (!databaseAvailable)
            {
                // Each worker is started and logged separately, so a failure in one does not stop
                // the other from starting or stop the application from starting.
                try
                {
                    AdUserSyncWorker.Start();
                }
                catch (Exception ex)
                {
                    try
                    {
                        // Event log writes can themselves throw, for example when the source is
                        // not registered. They are swallowed so logging never breaks startup.
                        System.Diagnostics.EventLog.WriteEntry(EventLogSource, "Failed to start AdUserSyncWorker: " + ex, System.Diagnostics.EventLogEntryType.Warning);
                    }
                    catch
                    {
                    }
                }
                try
                {
                    AdUserSyncReconciler.Start();
                }
                catch (Exception ex)
                {
                    try
                    {
                        System.Diagnostics.EventLog.WriteEntry(EventLogSource, "Failed to start AdUserSyncReconciler: " + ex, System.Diagnostics.EventLogEntryType.Warning);
                    }
                    catch
                    {
                    }
                }
            }

            // Log once at startup whether the React SPA shell is present, so a missing build output is visible in the event log.
            try
            {
                // MapPath can return null. The fallback text keeps the log message readable in
                // that case.
                string reactIndexPath = HostingEnvironment.MapPath("~/index.html");
                string expectedVersion = TheSystem.GetVersion(4);
                if (!string.IsNullOrEmpty(reactIndexPath) && File.Exists(reactIndexPath))
                {
                    EventLog.WriteEntry(EventLogSource, "React UI active (build " + expectedVersion + "): SPA shell present at " + reactIndexPath + ".", EventLogEntryType.Information);
                }
                else
                {
                    EventLog.WriteEntry(EventLogSource, "React UI DEGRADED (build " + expectedVersion + "): index.html not found at " + (reactIndexPath ?? "~/index.html") + ". The React shell is missing, so the app will serve the LEGACY UI. Rebuild the React (Vite) output and redeploy.", EventLogEntryType.Error);
                }
            }
            catch (Exception ex)
            {
                try
                {
                    EventLog.WriteEntry(EventLogSource, "React UI startup check could not run: " + ex, EventLogEntryType.Warning);
                }
                catch
                {
                }
            }

            // Run the startup validation in the background and log its results.
            try
            {
                // Any exception thrown while starting validation is ignored, so startup still
                // finishes.
                StartupValidator.RunInBackgroundAndLog();
            }
            catch
            {
            }

        }

        protected void Application_PostMapRequestHandler(object sender, EventArgs e)
        {
            BulkSaveRequestTiming.Mark(Context, BulkSaveRequestTiming.Milestone.PostMapRequestHandler);
            SearchRequestTiming.Mark(Context, "mapped");
        }

        protected void Application_PostAcquireRequestState(object sender, EventArgs e)
        {
            BulkSaveRequestTiming.Mark(Context, BulkSaveRequestTiming.Milestone.PostAcquireRequestState);
            SearchRequestTiming.Mark(Context, "session");
        }

        /// <summary>
        /// Handles the Start event of the Session control.  This is called
        /// when a user hits the front door of the website.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected void Session_Start(Object sender, EventArgs e)
        {
        } // Session_Start()

        /// <summary>
        /// Session behaviour has to be chosen before AcquireRequestState runs, which is why it is
        /// set in this event and not in BeginRequest.
        /// </summary>
        protected void Application_PostAuthorizeRequest(object sender, EventArgs e)
        {
            string lowerPath = Request.Path.ToLowerInvariant();

            // External signing requests run without session state.
            if (ExternalSigningRequestFilter.IsRoute(lowerPath))
            {
                System.Web.HttpContext.Current.SetSessionStateBehavior(SessionStateBehavior.Disabled);
                return;
            }

            if (lowerPath.Contains("/api/react/"))
            {
                System.Web.HttpContext.Current.SetSessionStateBehavior(IsReadOnlySessionApiPath(lowerPath, Request.HttpMethod) ? SessionStateBehavior.ReadOnly : SessionStateBehavior.Required);
            }
        } // Application_PostAuthorizeRequest()

        /// <summary>
        /// Decides the session mode for a React API request: true means ReadOnly, so the request
        /// does not take the exclusive session lock and can run alongside others from the same
        /// session; false means Required. Only the path after the first "/api/react/" is compared,
        /// in lowercase.
        /// </summary>
        private static bool IsReadOnlySessionApiPath(string lowerPath, string httpMethod)
        {
            int reactIndex = lowerPath.IndexOf("/api/react/", StringComparison.Ordinal);
            if (reactIndex < 0)
            {
                return false;
            }

            string appRelative = lowerPath.Substring(reactIndex + "/api/react/".Length);
            // A second "/api/react/" segment after the first never counts as a read-only path, so
            // the request keeps the full session.
            if (appRelative.IndexOf("/api/react/", StringComparison.Ordinal) >= 0)
            {
                return false;
            }

            // For methods other than GET, only the listed POST endpoints are read-only. Any other
            // verb, such as PUT or DELETE, always gets Required.
            if (!string.Equals(httpMethod, "GET", StringComparison.OrdinalIgnoreCase))
            {
                return (appRelative == "folders/infinite"
                    || appRelative == "folders/search"
                    || appRelative == "search/suggestions"
                    || appRelative == "search/smart"
                    || appRelative == "search/focused-grid"
                    || appRelative == "documents/print/prepare"
                    || appRelative == "queues/work/send-options"
                    || appRelative == "queues/query")
                    && string.Equals(httpMethod, "POST", StringComparison.OrdinalIgnoreCase);
            }

            // GETs are read-only by default. The exceptions are listed here, such as auth/session
            // and documents/capture/doctypes/{id}/fields, which keep a writable session.
            return !(appRelative == "auth/session"
                || appRelative == "auth/system-info"
                || (appRelative.StartsWith("documents/capture/doctypes/", StringComparison.Ordinal)
                    && appRelative.EndsWith("/fields", StringComparison.Ordinal))
                || (appRelative.StartsWith("packets/by-document/", StringComparison.Ordinal)
                    && appRelative.EndsWith("/panel", StringComparison.Ordinal)));
        } // IsReadOnlySessionApiPath()

        /// <summary>
        /// Handles the BeginRequest event of the Application control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected void Application_BeginRequest(object sender, EventArgs e)
        {
            BulkSaveRequestTiming.Begin(Context);
            SearchRequestTiming.Begin(Context);
            // Mint (or accept a client-supplied) correlation id once, early, so every event-log write made for this
            // request - including the "Unexpected URLReferrer" audit below and the exception path in Application_Error -
            // is already on it and a support engineer can grep one id across both.
            CorrelationId.EnsureAssigned(Context);

            // Let the React SPA routing handle its own entry URLs before the gates below.
            ReactUIRoutingModule.HandleBeginRequest(Context);

            // SSO deep-link return endpoint; exempt from the gates below.
            HttpRequest Req = Request;
            if (Req.AppRelativeCurrentExecutionFilePath.Equals("~/SSO.aspx", StringComparison.InvariantCultureIgnoreCase))
            {
                return;
            }

            // SAML2 Endpoints
            if (Req.AppRelativeCurrentExecutionFilePath.Equals("~/AuthServices/Acs", StringComparison.InvariantCultureIgnoreCase))
            {
                return;
            }

            // Route unregistered installations to Register.aspx before the license gate below.
            if (EnforceRegisterGateOrRedirect(Req))
            {
                return;
            }

            // Response.Redirect(..., true) ends the request, so code after this line runs only
            // when the licence allows running or the path is exempt.
            EnforceLicenseGateOrRedirect(Req);

            ValidateForCrossSiteScripting(Req);

            // Reject requests referred from an unexpected site.
            string SslReferer = Request.UrlReferrer != null ? (Request.UrlReferrer.Scheme + "://" + Request.UrlReferrer.Host).ToLowerInvariant() : null;
            string SiteBase = Request.Url != null ? (Request.Url.Scheme + "://" + Request.Url.Host).ToLowerInvariant() : null;

            // A cross-site referrer is refused unless it matches one of the exemptions: OAuth
            // authorize navigation, external signing public entry, a configured SAML identity
            // provider, or a known safe referrer domain.
            if ((Request.UrlReferrer != null) && (Request.Url != null)
                && (SiteBase != SslReferer)
                && !IsOAuthAuthorizationNavigation(Request.HttpMethod, Request.Path, Request.ApplicationPath)
                && !ExternalSigningPolicy.IsPublicEntryNavigation(Request.HttpMethod, Request.AppRelativeCurrentExecutionFilePath, Request.PathInfo, Request.QueryString["__sssId"] != null, Request.QueryString["entry"] != null)
                && !UrlReferrerIsKnownSsoIdentityProvider(Request)
                && !Http.UrlReferrerIsKnownSafeReferrerDomain(Request.UrlReferrer.Host))
            {
                try
                {
                    System.Diagnostics.EventLog.WriteEntry(
                        EventLogSource,
                        string.Format(Properties.Resources.exception_UnexpectedUrlReferrerFormat, Request.UrlReferrer.ToString()),
                        System.Diagnostics.EventLogEntryType.Error);
                }
                catch
                {
                }

                Response.StatusCode = 403;
                // Flush and End stop the pipeline with the 403. End raises ThreadAbortException,
                // which Application_Error does not log.
                Response.Flush();
                Response.End();
            }

            HttpContext Cntx = HttpContext.Current;
            string APPath = Request.Path.ToLowerInvariant();
            //--React API requests handle their own authentication

            if (APPath.Contains("/api/react/"))
            {
                return;
            }

            // Session is usually null during BeginRequest, because state is acquired later in the
            // pipeline. In that case the cookie check is skipped.
            if (Cntx.Session != null)
            {
                object sessionAuthToken = Cntx.Session[Dravobex.ContentCentral.WebUI.Base.WebSessionKeys.WebSession_AuthToken_Guid];

                // The session guid and the AuthToken cookie value must match as strings. A missing
                // cookie or a non-Guid value leads to logout.
                if ((sessionAuthToken is Guid) && (Request.Cookies["AuthToken"] != null)
                    && ((Guid)sessionAuthToken).ToString() == Request.Cookies["AuthToken"].Value)
                {
                    return;
                } // if (Session["AuthToken_Guid"] == Request.Cookies["AuthToken"].Value)

                Authentication.Logout(true, null, true, null, false, null);

            } // if (Cntx.Session != null)
        } // Application_BeginRequest()

        /// <summary>
        /// Recognizes a GET navigation to the first-party OAuth authorization endpoint
        /// (/api/claude/oauth/authorize under the current ApplicationPath).
        /// </summary>
        internal static bool IsOAuthAuthorizationNavigation(string method, string path, string applicationPath)
        {
            // Matches only a GET to exactly {ApplicationPath}/api/claude/oauth/authorize, ignoring
            // case. A trailing "/" on ApplicationPath is removed first, so a root of "/" gives
            // "/api/claude/oauth/authorize".
            return applicationPath != null
                && string.Equals(method, "GET", StringComparison.OrdinalIgnoreCase)
                && string.Equals(path, applicationPath.TrimEnd('/') + "/api/claude/oauth/authorize", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns true only after redirecting to Register.aspx. Registration is required only when
        /// the licence may not run and LicenseGate.ShouldRouteToRegister agrees.
        /// </summary>
        private static bool EnforceRegisterGateOrRedirect(HttpRequest request)
        {
            string path = request.Url != null ? request.Url.AbsolutePath : null;
            if (Dravobex.ContentCentral.BusinessObjects.Licensing.LicenseGateBypass.ShouldBypassRegisterRedirect(path))
            {
                return false;
            }

            // The licence check is done after the path bypass, so exempt paths never consult the
            // licence.
            if (LicenseGate.MayRunCached())
            {
                return false;
            }

            if (!LicenseGate.ShouldRouteToRegister(LicenseGate.CurrentStatusCached(), InstallRegistrationGate.HasRegistration()))
            {
                return false;
            }

            HttpContext ctx = HttpContext.Current;
            // With no current context there is nothing to redirect, so the request continues.
            if (ctx == null)
            {
                return false;
            }

            ctx.Response.Redirect("~/Register.aspx", true);
            return true;
        }

        /// <summary>
        /// Signs out and redirects to the login page when the license does not allow the application to run,
        /// unless the requested path is exempt from the license gate.
        /// </summary>
        private static void EnforceLicenseGateOrRedirect(HttpRequest request)
        {
            string path = request.Url != null ? request.Url.AbsolutePath : null;
            if (LicenseGateBypass.ShouldBypass(path))
            {
                return;
            }

            if (LicenseGate.MayRunCached())
            {
                return;
            }

            HttpContext ctx = HttpContext.Current;
            if (ctx == null)
            {
                return;
            }

            try
            {
                Authentication.Logout(true, null, true, null, false, null);
            }
            catch (Exception ex)
            {
                // Swallowed so the redirect still happens; logged at most once every five minutes.
                try
                {
                    // The last-log time is a shared static that is read and written without a
                    // lock, so concurrent failures may occasionally log twice within five minutes.
                    if (DateTime.UtcNow - _licenseGateLogoutFailureLastLogUtc >= TimeSpan.FromMinutes(5))
                    {
                        _licenseGateLogoutFailureLastLogUtc = DateTime.UtcNow;
                        System.Diagnostics.EventLog.WriteEntry(
                            EventLogSource,
                            "License gate: failed to sign out the current session before redirecting to Login.aspx; a session opened under a now-invalid license may still be active. Exception: " + ex,
                            System.Diagnostics.EventLogEntryType.Warning);
                    }
                }
                catch
                {
                }
            }

            // The redirect happens even if sign-out failed, so a request under an invalid licence
            // never reaches the page.
            ctx.Response.Redirect("~/Login.aspx", true);
        }

        /// <summary>
        /// Validates the for cross site scripting.
        /// </summary>
        private void ValidateForCrossSiteScripting(HttpRequest request)
        {
            string AppRelative = request.AppRelativeCurrentExecutionFilePath;

            if (AppRelative.Equals("~/NeatUpload/Progress.aspx", StringComparison.InvariantCultureIgnoreCase))
            {
                EnsureSafetyOfNeatUploadProgressRequest(request);
            }
        } // ValidateForCrossSiteScripting()

        /// <summary>
        /// Ensures the safety of neat upload progress request.
        /// </summary>
        /// <param name="request">The request.</param>
        private static void EnsureSafetyOfNeatUploadProgressRequest(HttpRequest request)
        {
            bool requiresRewrittenUrl = false;

            Uri rewrittenUrl;

            // The returned URL is used only when the method returns true. Otherwise the URL is
            // rebuilt from the original request below.
            if (GetXssSafeUrlForRewriteIfNecessary(request, out rewrittenUrl))
            {
                requiresRewrittenUrl = true;
            }

            if (request.QueryString.Count > 0)
            {
                Uri urlToReWrite = requiresRewrittenUrl ? rewrittenUrl : request.Url;
                System.UriBuilder builder = new System.UriBuilder(urlToReWrite);
                // Each value is JavaScript-string-encoded. For example, a'b becomes a\'b, which
                // changes the URI and triggers a rewrite.
                builder.Query = MakeQueryStringParametersJavaScriptSafe(builder.Query);
                Uri newUrl = builder.Uri;

                if (newUrl != urlToReWrite)
                {
                    rewrittenUrl = newUrl;
                    requiresRewrittenUrl = true;
                }
            }

            if (requiresRewrittenUrl)
            {
                // RewritePath needs an app-relative path, so the absolute PathAndQuery is
                // converted first.
                string relativeUrl = VirtualPathUtility.ToAppRelative(rewrittenUrl.PathAndQuery);
                HttpContext.Current.RewritePath(relativeUrl);
            }
        } // EnsureSafetyOfNeatUploadProgressRequest()

        /// <summary>
        /// Makes the query string parameters java script safe.
        /// </summary>
        /// <param name="queryString">The query string.</param>
        /// <returns></returns>
        private static string MakeQueryStringParametersJavaScriptSafe(string queryString)
        {
            // Encoding depends on ParseQueryString having decoded the values. Repeated keys come
            // back from qs[key] as one comma-joined value, so they collapse into a single pair.
            System.Collections.Specialized.NameValueCollection qs = HttpUtility.ParseQueryString(queryString);
            List<string> keyValues = new List<string>();
            foreach (string key in qs.AllKeys)
            {
                keyValues.Add(key + "=" + HttpUtility.JavaScriptStringEncode(qs[key]));
            }
            return String.Join("&", keyValues);
        } // MakeQueryStringParametersJavaScriptSafe()

        /// <summary>
        /// Gets the XSS safe URL for rewrite if necessary.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="rewrittenXssSafeRelativeUrl">The rewritten XSS safe relative URL.</param>
        /// <returns></returns>
        private static bool GetXssSafeUrlForRewriteIfNecessary(HttpRequest request, out Uri rewrittenXssSafeRelativeUrl)
        {
            if (request.QueryString.Count == 0)
            {
                rewrittenXssSafeRelativeUrl = null;
                return false;
            }

            Uri url = request.Url;
            System.UriBuilder builder = new System.UriBuilder(url);
            System.Collections.Specialized.NameValueCollection qs = request.QueryString;

            // Every query value is URL-encoded with AntiXssEncoder, and keys are kept as they are.
            builder.Query = String.Join("&", qs.Cast<string>().Select(x => x + "=" + AntiXssEncoder.UrlEncode(qs[x])));

            Uri newUrl = builder.Uri;

            if (url == newUrl)
            {
                    rewrittenXssSafeRelativeUrl = newUrl;
                    return true;
            }

            rewrittenXssSafeRelativeUrl = null;
            return false;
        } // GetXssSafeUrlForRewriteIfNecessary()

        /// <summary>
        /// Urls the referrer is known single sign on identity provider.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        private static bool UrlReferrerIsKnownSsoIdentityProvider(HttpRequest request)
        {
            try
            {
                // ArgumentNullException from missing SAML configuration is treated as "not an
                // identity provider". Other exceptions propagate.
                IEnumerable<Sustainsys.Saml2.IdentityProvider> knownProviders = Options.FromConfiguration.IdentityProviders.KnownIdentityProviders;
                string referrerHost = request.UrlReferrer.Host;

                foreach (Sustainsys.Saml2.IdentityProvider idp in knownProviders)
                {
                    if (referrerHost.Equals(idp.SingleSignOnServiceUrl.Host, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return true;
                    }
                }

                return false;
            }
            catch (ArgumentNullException)
            {
                return false;
            }
        } // UrlReferrerIsKnownSsoIdentityProvider()

        /// <summary>
        /// Handles the EndRequest event of the Application control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected void Application_EndRequest(object sender, EventArgs e)
        {
            // Security hardening: runs on every response. The finally always ends the
            // request timing for this request.
            try
            {
            HttpRequest request = Request;
            HttpResponse response = Response;
            bool isSecured = request.IsSecureConnection;
            // Ensure that any cookies that we issue are HttpOnly, and Secure when the connection is secure.

            HttpCookieCollection cookies = response.Cookies;
            // Every response cookie becomes HttpOnly, and Secure only on HTTPS, so cookies still
            // work over plain HTTP.
            if (cookies.Count > 0)
            {
                foreach (string sKey in cookies.AllKeys)
                {
                    HttpCookie cookie = cookies[sKey];
                    // Set Cookie Security
                    cookie.Secure = isSecured;
                    cookie.HttpOnly = true;
                    // These two cookies get SameSite=Lax through the cookie property (where HttpCookie has one; on Mono
                    // through the path); other cookies we own (not the Saml2.* ones) get it appended to the path.
                    if ((cookie.Name == "CC_UseClassicUI"
                        || cookie.Name == "CC_ExternalSigningGrant") && cookie.SetSameSiteLax())
                    {
                        // These two cookies get SameSite through the property. Saml2.* cookies are
                        // left without SameSite.
                    }
                    else if (!cookie.Name.StartsWith("Saml2."))
                    {
                        // Appending to Path adds ";SameSite=Lax" to the Set-Cookie header, because
                        // the text is written after the path.
                        cookie.Path += ";SameSite=Lax";
                    }
                }
            } // if (cookies.Count > 0)

            // set header security
            if (!response.AreHeadersWritten())
            {
                // Only successful responses are cached. For example, a 404 for a hashed asset
                // still gets no-store.
                if (response.StatusCode == 200 && IsHashedStaticAssetRequest(request))
                {
                    // Content-hashed assets never change for a given file name:
                    // let browsers cache them (max-age=1yr, immutable) instead of the
                    // default no-store below.
                    response.Cache.SetCacheability(HttpCacheability.Public);
                    // 365 days matches max-age=31536000 seconds, the same value HSTS uses below.
                    response.Cache.SetMaxAge(TimeSpan.FromDays(365));
                    response.Cache.AppendCacheExtension("immutable");
                }
                else
                {
                    response.CacheControl = "no-cache";
                    response.Cache.AppendCacheExtension("no-store, must-revalidate");
                    response.AppendHeader("Pragma", "no-cache");
                    response.AppendHeader("Expires", "0");
                }

                response.AppendHeader("Content-Security-Policy", "default-src 'self'; script-src 'self' https://127.0.0.1:54986 https://127.0.0.1:54987 https://127.0.0.1:54988 'unsafe-inline' 'unsafe-eval'; connect-src 'self' https://127.0.0.1:54986 https://127.0.0.1:54987 https://127.0.0.1:54988; style-src 'self' 'unsafe-inline'; font-src 'self' data:; img-src 'self' data:; object-src 'self'; frame-ancestors 'self'"); //Not sure on frame-ancestors
                response.AppendHeader("X-Content-Type-Options", "nosniff");
                response.AppendHeader("X-Frame-Options", "SAMEORIGIN");
                response.AppendHeader("X-XSS-Protection", "1");

                // Correlation id: give every response (notably error pages) an id support can match to a server log line.
                string correlationId = CorrelationId.Current;
                if (!string.IsNullOrEmpty(correlationId))
                {
                    response.AppendHeader("X-CC-Correlation-Id", correlationId);
                }

                // Add HSTS header only if we are a secure connection
                if (isSecured)
                {
                    // HSTS is sent only over HTTPS, because browsers ignore it on plain HTTP.
                    response.AppendHeader("Strict-Transport-Security", "max-age=31536000");
                }
            } // if (!response.AreHeadersWritten())
            }
            finally
            {
                // Runs even when header setup throws, so every request that began timing also ends
                // it.
                BulkSaveRequestTiming.End(Context);
                SearchRequestTiming.End(Context);
            }
        } // Application_EndRequest()

        /// <summary>
        /// True for requests under ~/assets/ whose file names carry a content hash -
        /// used by Application_EndRequest for long-lived browser caching.
        /// </summary>
        private static bool IsHashedStaticAssetRequest(HttpRequest request)
        {
            // Only the app-relative path is checked, so the query string does not affect the
            // match.
            string appRelativePath = request.AppRelativeCurrentExecutionFilePath;
            return appRelativePath != null
                && appRelativePath.StartsWith("~/assets/", StringComparison.OrdinalIgnoreCase)
                && HashedAssetFileNamePattern.IsMatch(appRelativePath);
        }

        /// <summary>
        /// Matches a "-" followed by a hash of at least eight characters that contains
        /// an uppercase letter or digit, then the file extension at the end of the path.
        /// </summary>
        private static readonly System.Text.RegularExpressions.Regex HashedAssetFileNamePattern =
            new System.Text.RegularExpressions.Regex(
                @"-(?=[A-Za-z0-9_-]{8,}\.)[A-Za-z0-9_-]*[A-Z0-9][A-Za-z0-9_-]*\.[A-Za-z0-9]+$",
                System.Text.RegularExpressions.RegexOptions.Compiled);

        /// <summary>
        /// Handles the AuthenticateRequest event of the Application control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected void Application_AuthenticateRequest(object sender, EventArgs e)
        {

        } // Application_AuthenticateRequest()

        /// <summary>
        /// Handles the Error event of the Application control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected void Application_Error(object sender, EventArgs e)
        {
            Exception ex = Server.GetLastError();

            try
            {
                // Write the error to the application event log; thread aborts from Response.Redirect/End are not errors.
                if (!(ex is System.Threading.ThreadAbortException))
                {
                    EventLog.WriteEntry(EventLogSource,
                            CorrelationId.AppendToLogMessage(Utility.ExceptionToEventLogString(ex)),
                            EventLogEntryType.Error);
                }
            }
            catch
            { }

            // Request validation failures get a fixed plain-text reply and do not go through the
            // error page.
            if (ex is HttpRequestValidationException
                && ex.Message.Contains("potentially dangerous"))
            {
                HttpContext ctx = HttpContext.Current;
                ctx.Response.ContentType = "text/plain";
                ctx.Response.ContentEncoding = Encoding.UTF8;
                ctx.Response.Write("A potentially dangerous Request.Path value was detected from the client.");
                ctx.Response.End();
                return;
            }

            // Local requests keep the error uncleared, so ASP.NET shows its own error details.
            if (Request.IsLocal) return;

            try
            {
                // The error is cleared before the Server.Transfer, otherwise ASP.NET would replace
                // the error page with its own.
                Server.ClearError();

                // An invalid security token ends the session.
                if (ex is System.IdentityModel.Tokens.SecurityTokenException)
                {
                    bool isMobile = PageHelper.IsMobileBrowser();
                    // A rejected security token logs the user out instead of showing the error
                    // page.
                    new Utility().Logout(true, isMobile, null, true, PageHelper.GetThemeId(), true, null);
                    return;
                }

                Response.Clear();
                ErrorInfo ErrorInfo = new ErrorInfo();
                if (ex != null)
                {
                    ErrorInfo.Title = Resources.LocalizedResources.SR_UnexpectedError;
                    // Page exceptions arrive wrapped in HttpUnhandledException, so the inner
                    // message is the one shown.
                    if (ex.GetType() == typeof(HttpUnhandledException) && ex.InnerException != null)
                    {
                        Exception innerException = ex.InnerException;
                        ErrorInfo.Error = innerException.Message;
                    }
                    else
                    {
                        ErrorInfo.Error = ex.Message;
                    }
                    ErrorInfo.Details = "";
                }
                // Errors.aspx reads the details from Context.Items under "loaErrorInfo". Items
                // survive Server.Transfer but not a redirect.
                Context.Items.Add("loaErrorInfo", ErrorInfo);
                string baseUrl = "Errors.aspx";
                var applicationPath = Request.ApplicationPath;
                // Makes sure the path has a separator, so "/app" becomes "/app/Errors.aspx" and
                // "/" becomes "/Errors.aspx".
                if (!applicationPath.EndsWith("/")) applicationPath += "/";
                applicationPath += baseUrl;
                Server.Transfer(applicationPath);
            }
            catch
            { }
        } // Application_Error()

        /// <summary>
        /// Handles the End event of the Session control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected void Session_End(Object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Handles the End event of the Application control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected void Application_End(Object sender, EventArgs e)
        {
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Persists the themes.
        /// </summary>
        private void PersistThemes()
        {
            UIThemeCollection themes = new UIThemeCollection();
            themes.LoadAll();

            // A theme with no stored archive is archived from disk and saved. Otherwise the stored
            // archive is extracted to ~/Themes/{id without dashes}.
            foreach (UITheme t in themes)
            {

                if (t.UIThemeStorage.Contents == null)
                {
                    t.UIThemeStorage.Contents = t.Archive(Context);
                    t.Save();
                }
                else
                {
                    Chilkat.Zip zip = new Chilkat.Zip();
                    zip.OpenFromByteData(t.UIThemeStorage.Contents);
                    string Dirpath = FilePath.GetDirectory(HttpContext.Current.Server.MapPath("~/Themes/"));
                    // The theme folder name is the Guid without dashes.
                    string Subpath = Path.Combine(Dirpath, t.Id.ToString().Replace("-", ""));
                    if (!Directory.Exists(Subpath))
                    {
                        Directory.CreateDirectory(Subpath);
                    }

                    try
                    {
                        bool OK = zip.UnlockComponent("CHILKAT_UNLOCK_CODE_PLACEHOLDER");

                        // Check the archive's declared size before unzipping; see ThemeZipExceedsExtractionLimits.
                        string skipReason;
                        // An archive over the limits is logged and skipped, and existing files on
                        // disk stay untouched.
                        if (ThemeZipExceedsExtractionLimits(zip, out skipReason))
                        {
                            WriteLogEntry(string.Format("Theme {0} was not extracted: {1}. The theme files on disk were left unchanged.",
                                t.Id, skipReason), EventLogEntryType.Error);
                        }
                        else
                        {
                            zip.UnzipInto(Subpath);
                        }

                        zip.Dispose();
                    }
                    catch
                    {
                    }
                } // if (t.Contents == null)
            }
            // The first theme in the collection gets the same archive-or-extract step a second
            // time.
            if (themes.Count > 0)
            {
                UITheme t = themes[0];

                if (t.UIThemeStorage.Contents == null)
                {
                    t.UIThemeStorage.Contents = t.Archive(Context);
                    t.Save();
                }
                else
                {
                    Chilkat.Zip zip = new Chilkat.Zip();
                    zip.OpenFromByteData(t.UIThemeStorage.Contents);

                    string Dirpath = FilePath.GetDirectory(HttpContext.Current.Server.MapPath("~/Themes/"));
                    string Subpath = Path.Combine(Dirpath, t.Id.ToString().Replace("-", ""));
                    if (!Directory.Exists(Subpath))
                    {
                        Directory.CreateDirectory(Subpath);
                    }

                    try
                    {
                        bool OK = zip.UnlockComponent("CHILKAT_UNLOCK_CODE_PLACEHOLDER");

                        // Same check as in the per-theme extraction loop above.
                        string skipReason;
                        if (ThemeZipExceedsExtractionLimits(zip, out skipReason))
                        {
                            WriteLogEntry(string.Format("Theme {0} was not extracted: {1}. The theme files on disk were left unchanged.",
                                t.Id, skipReason), EventLogEntryType.Error);
                        }
                        else
                        {
                            zip.UnzipInto(Subpath);
                        }

                        zip.Dispose();
                    }
                    catch
                    {
                    }
                } // if (t.Contents == null)
            }
        } // PersistThemes()

        /// <summary>
        /// Guards theme extraction against zip bombs: rejects an archive with too many entries or whose
        /// total declared uncompressed size exceeds the limit.
        /// </summary>
        private static bool ThemeZipExceedsExtractionLimits(Chilkat.Zip zip, out string reason)
        {
            // Entry count is checked first so a huge archive is rejected without walking every
            // entry. For example, 501 entries fails at once against the limit of 500.
            int count = zip.NumEntries;
            if (count > MaxEntriesPerThemeZip)
            {
                reason = string.Format("the archive contains {0:N0} entries (limit: {1:N0})", count, MaxEntriesPerThemeZip);
                return true;
            }

            long totalUncompressed = 0;
            // The running total stops at the first entry that pushes the sum past 100 MB
            // (104,857,600 bytes). Null entries add nothing. Sizes are as declared in the archive,
            // not measured.
            for (int i = 0; i < count; i++)
            {
                Chilkat.ZipEntry entry = zip.GetEntryByIndex(i);
                if (entry == null)
                {
                    continue;
                }

                totalUncompressed += (long)entry.UncompressedLength64;
                if (totalUncompressed > MaxThemeZipUncompressedBytes)
                {
                    // 100L * 1024 * 1024 / (1024 * 1024) gives 100, so the message reads "the 100
                    // MB limit".
                    reason = string.Format("the archive's total uncompressed size exceeds the {0:N0} MB limit", MaxThemeZipUncompressedBytes / (1024 * 1024));
                    return true;
                }
            }

            // A null reason together with false means the archive may be extracted.
            reason = null;
            return false;
        }

        /// <summary>
        /// Assigned to TheSystem.WriteEventLogEntryHandler at startup, so its messages also carry
        /// the correlation id.
        /// </summary>
        private static void WriteLogEntry(string Message, EventLogEntryType LogType)
        {
            // Write the entry through the centralized Messaging helper, tagged with the request's correlation id.
            Messaging.WriteLogEntry(EventLogSource, CorrelationId.AppendToLogMessage(Message), LogType);
        }

        #endregion
    }
}
