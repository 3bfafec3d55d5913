/*
 * Serves the administrator HTTP endpoints that list, create, rotate and revoke integration
 * connections and page through their catalog grants, with storage left to
 * IntegrationClientManager. Every action first resolves the administrator, then checks transport
 * security, and only then does work. The mutating actions also require a sensitive sign-in within
 * the last 15 minutes. When IntegrationAdminRoutePolicy reports the path as the legacy
 * capture-point path, the action is pinned to the "capturepoint" profile. Create and rotate return
 * the raw key once, in a response marked not cacheable, and caught exceptions map to error
 * results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint;
using Dravobex.ContentCentral.WebUI.Api.Filters;
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    /// <summary>Creates, rotates, lists, and revokes non-human integration clients.</summary>
    [RoutePrefix("api/react/admin/capturepoint-connections")]
    public sealed class IntegrationAdminController : ReactApiController
    {
        /// <summary>Lists one administrator-selected page of redacted API connection metadata.</summary>
        [HttpGet, Route(""), Route("~/api/react/admin/api-connections")]
        public IHttpActionResult ListConnections([FromUri] string cursor = null, [FromUri] int pageSize = 50, [FromUri] string profileId = null)
        {
            // The administrator check runs before the transport check, so a caller who is not
            // signed in gets 401 or 403 even over plain HTTP.
            User administrator;
            IHttpActionResult rejected = RequireAdministrator(out administrator);
            if (rejected != null) return rejected;
            IHttpActionResult transportRejected = RequireSecureTransport();
            if (transportRejected != null) return transportRejected;

            try
            {
                // On the legacy route any profileId argument is ignored. Otherwise a blank value
                // passes null, meaning no profile filter, and a supplied value is replaced by the
                // Id of the profile that IntegrationClientProfiles.Get returns.
                string selectedProfile = IsLegacyCapturePointRoute() ? "capturepoint" : string.IsNullOrWhiteSpace(profileId) ? null : IntegrationClientProfiles.Get(profileId).Id;
                // pageSize and cursor reach ListPage unchecked; any ArgumentException raised while
                // resolving or paging becomes INVALID_CONNECTION_PAGE with status 400.
                var result = new IntegrationClientManager().ListPage(selectedProfile, pageSize, cursor);
                return Success(new { items = result.Items, nextCursor = result.NextCursor });
            }
            catch (ArgumentException exception) { return Error("INVALID_CONNECTION_PAGE", exception.Message, HttpStatusCode.BadRequest); }
            catch (Exception exception) { return ErrorWithLogging("API_CONNECTION_LIST_ERROR", exception, "Content Central could not load the API connections."); }
        }

        /// <summary>Creates a connection and returns the raw credential once.</summary>
        [HttpPost, Route(""), Route("~/api/react/admin/api-connections")]
        public IHttpActionResult CreateConnection([FromBody] IntegrationAdminCreateRequest request)
        {
            User administrator;
            // Passing true adds the recent sensitive-authentication check, because this call
            // issues a credential.
            IHttpActionResult rejected = RequireAdministrator(out administrator, true);
            if (rejected != null) return rejected;
            IHttpActionResult transportRejected = RequireSecureTransport();
            if (transportRejected != null) return transportRejected;
            // A request with no body binds to null, so this guard runs before any property is
            // read.
            if (request == null) return Error("INVALID_REQUEST", "Connection settings are required.", HttpStatusCode.BadRequest);

            // The catch order matters: ArgumentException becomes 400 and InvalidOperationException
            // from the manager becomes 409 Conflict. Anything else, including
            // KeyNotFoundException, falls through to the logged generic error.
            try
            {
                bool legacyRoute = IsLegacyCapturePointRoute();
                // Only the api-connections route demands a ProfileId; on the legacy route a
                // supplied ProfileId is silently overridden.
                if (!legacyRoute && string.IsNullOrWhiteSpace(request.ProfileId)) throw new ArgumentException("Choose an API connection type.");
                string profileId = legacyRoute ? "capturepoint" : request.ProfileId;
                var profile = IntegrationClientProfiles.Get(profileId);
                // Scopes are resolved before the grants because custom grant kinds are validated
                // against them. Preset profiles derive scopes from AccessLevel, and other profiles
                // take the explicit Scopes list.
                var scopes = profile.UsesCapturePreset ? ResolveScopes(request.AccessLevel) : ResolveCustomScopes(request.Scopes);
                // A null CatalogGrants becomes an empty list, and duplicate catalog IDs are not
                // filtered here. Example: on a preset profile with AccessLevel "add-documents", a
                // grant with AllowDocuments false but AccessKinds ["documents.create"] still gets
                // ["read", "documents.create"].
                var created = new IntegrationClientManager().Create(new IntegrationClientCreateRequest
                {
                    Name = request.Name,
                    ProfileId = profile.Id,
                    ExpiresUtc = request.ExpiresUtc,
                    Scopes = scopes,
                    CatalogGrants = (request.CatalogGrants ?? new List<IntegrationAdminCatalogGrant>()).Select(value => new IntegrationCatalogGrant
                    {
                        CatalogId = value.CatalogId,
                        AccessKinds = profile.UsesCapturePreset
                            ? ResolveGrantKinds(request.AccessLevel, value.AllowDocuments || (value.AccessKinds != null && value.AccessKinds.Contains("documents.create")))
                            : ResolveCustomGrantKinds(value.AccessKinds, scopes)
                    }).ToList()
                }, CreateLifecycleActor(administrator), DateTime.UtcNow);

                // created.Key is the raw credential, which is why this goes through SecretSuccess
                // rather than Success.
                return SecretSuccess(new IntegrationAdminSecretResponse
                {
                    Id = created.ClientId,
                    Key = created.Key,
                    RedactedKeyPrefix = created.RedactedKeyPrefix,
                    Message = "Copy this connection key now. Content Central will not show it again."
                });
            }
            catch (ArgumentException exception) { return Error("INVALID_CONNECTION", exception.Message, HttpStatusCode.BadRequest); }
            catch (InvalidOperationException exception) { return Error("CONNECTION_CONFLICT", exception.Message, HttpStatusCode.Conflict); }
            catch (Exception exception) { return ErrorWithLogging("API_CONNECTION_CREATE_ERROR", exception, "Content Central could not create the API connection."); }
        }

        /// <summary>Lists one administrator-selected page of technical catalog grants.</summary>
        [HttpGet, Route("{id:guid}/catalog-grants"), Route("~/api/react/admin/api-connections/{id:guid}/catalog-grants")]
        public IHttpActionResult ListCatalogGrants(Guid id, [FromUri] string cursor = null, [FromUri] int pageSize = 50)
        {
            // Listing grants changes nothing, so it skips the recent-authentication requirement.
            User administrator;
            IHttpActionResult rejected = RequireAdministrator(out administrator);
            if (rejected != null) return rejected;
            IHttpActionResult transportRejected = RequireSecureTransport();
            if (transportRejected != null) return transportRejected;

            try
            {
                // The legacy route passes "capturepoint" as the profile argument and the other
                // route passes null. A KeyNotFoundException from the manager becomes 404.
                var result = new IntegrationClientManager().ListCatalogGrants(id, IsLegacyCapturePointRoute() ? "capturepoint" : null, pageSize, cursor);
                return Success(new { items = result.Items, nextCursor = result.NextCursor });
            }
            catch (ArgumentException exception) { return Error("INVALID_CATALOG_GRANT_PAGE", exception.Message, HttpStatusCode.BadRequest); }
            catch (KeyNotFoundException) { return NotFoundError("The API connection was not found."); }
            catch (Exception exception) { return ErrorWithLogging("API_CONNECTION_CATALOG_GRANT_LIST_ERROR", exception, "Content Central could not load the catalog grants."); }
        }

        /// <summary>Rotates the active connection and returns the replacement raw key once.</summary>
        [HttpPost, Route("{id:guid}/rotate"), Route("~/api/react/admin/api-connections/{id:guid}/rotate")]
        public IHttpActionResult RotateConnection(Guid id)
        {
            User administrator;
            IHttpActionResult rejected = RequireAdministrator(out administrator, true);
            if (rejected != null) return rejected;
            IHttpActionResult transportRejected = RequireSecureTransport();
            if (transportRejected != null) return transportRejected;

            try
            {
                // Only rotation fills PreviousKeyExpiresUtc, taken from the manager's result; on
                // create that field stays null.
                var rotated = new IntegrationClientManager().Rotate(id, CreateLifecycleActor(administrator), DateTime.UtcNow, IsLegacyCapturePointRoute() ? "capturepoint" : null);
                return SecretSuccess(new IntegrationAdminSecretResponse
                {
                    Id = rotated.ClientId,
                    Key = rotated.Key,
                    RedactedKeyPrefix = rotated.RedactedKeyPrefix,
                    PreviousKeyExpiresUtc = rotated.PreviousKeyExpiresUtc,
                    Message = "Copy this replacement key now. Content Central will not show it again."
                });
            }
            catch (ArgumentException exception) { return Error("INVALID_ROTATION", exception.Message, HttpStatusCode.BadRequest); }
            catch (KeyNotFoundException) { return NotFoundError("The active API connection was not found."); }
            catch (Exception exception) { return ErrorWithLogging("API_CONNECTION_ROTATE_ERROR", exception, "Content Central could not rotate the connection key."); }
        }

        /// <summary>Revokes a connection immediately.</summary>
        [HttpDelete, Route("{id:guid}"), Route("~/api/react/admin/api-connections/{id:guid}")]
        public IHttpActionResult RevokeConnection(Guid id)
        {
            User administrator;
            IHttpActionResult rejected = RequireAdministrator(out administrator, true);
            if (rejected != null) return rejected;
            IHttpActionResult transportRejected = RequireSecureTransport();
            if (transportRejected != null) return transportRejected;

            try
            {
                // Revoke has no ArgumentException handler, so such an error reaches the logged
                // generic error instead of a 400. The success body echoes the route id.
                new IntegrationClientManager().Revoke(id, CreateLifecycleActor(administrator), DateTime.UtcNow, IsLegacyCapturePointRoute() ? "capturepoint" : null);
                return Success(new { id, message = "API connection revoked." });
            }
            catch (KeyNotFoundException) { return NotFoundError("The API connection was not found."); }
            catch (Exception exception) { return ErrorWithLogging("API_CONNECTION_REVOKE_ERROR", exception, "Content Central could not revoke the API connection."); }
        }

        /// <summary>
        /// Returns null when the caller may proceed, otherwise the result to send back. The out
        /// parameter is assigned before any return. Rejections are checked in this order: 401 when
        /// there is no user, 403 for a non-administrator, then 403 RECENT_AUTHENTICATION_REQUIRED.
        /// </summary>
        private IHttpActionResult RequireAdministrator(out User administrator, bool requireRecentAuthentication = false)
        {
            administrator = GetCurrentUser();
            if (administrator == null) return UnauthorizedError("Unauthorized");
            if (!administrator.IsAdministrator()) return ForbiddenError("Only a system administrator can manage API connections.");

            if (requireRecentAuthentication)
            {
                // Without an HttpContext or session, or when the stored object is not a DateTime,
                // null is handed to IsRecent. IsRecent judges the value against the current UTC
                // time with a 15-minute window.
                object value = HttpContext.Current?.Session == null ? null : HttpContext.Current.Session[WebSessionKeys.WebSession_RecentSensitiveAuthenticationUtc_DateTime];
                DateTime? recentAuthenticationUtc = value as DateTime?;
                if (!IntegrationRecentAuthenticationPolicy.IsRecent(recentAuthenticationUtc, DateTime.UtcNow, TimeSpan.FromMinutes(15)))
                    return Error("RECENT_AUTHENTICATION_REQUIRED", "Sign in again before changing API connections.", HttpStatusCode.Forbidden);
            }
            return null;
        }

        private IHttpActionResult SecretSuccess(IntegrationAdminSecretResponse value)
        {
            var response = Request.CreateResponse(HttpStatusCode.OK, new Models.ApiResponse<IntegrationAdminSecretResponse>(value));
            response.Headers.CacheControl = new System.Net.Http.Headers.CacheControlHeaderValue { NoCache = true, NoStore = true, MustRevalidate = true };
            response.Headers.Pragma.Add(new System.Net.Http.Headers.NameValueHeaderValue("no-cache"));
            return ResponseMessage(response);
        }

        /// <summary>
        /// Returns null when IntegrationTransportSecurity accepts the request. Otherwise it answers
        /// 400, not 403, with guidance that names HTTPS or localhost.
        /// </summary>
        private IHttpActionResult RequireSecureTransport()
        {
            if (IntegrationTransportSecurity.IsSecure(Request)) return null;
            return Error("HTTPS_REQUIRED", "Open Content Central through HTTPS, or use it directly from this machine through localhost, before changing API connections.", HttpStatusCode.BadRequest);
        }

        /// <summary>
        /// The comparison ignores case, so "Build-Catalogs" yields all six scopes. A null, blank or
        /// unrecognised level throws ArgumentException, which the caller turns into 400.
        /// </summary>
        private static IList<string> ResolveScopes(string accessLevel)
        {
            if (string.Equals(accessLevel, "build-catalogs", StringComparison.OrdinalIgnoreCase))
                return new List<string> { "connection.read", "catalogs.read", "documents.create", "catalogs.provision", "catalogs.schema.write", "catalogs.filing.write" };
            if (!string.Equals(accessLevel, "add-documents", StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("Choose add-documents or build-catalogs access.");
            return new List<string> { "connection.read", "catalogs.read", "documents.create" };
        }

        /// <summary>
        /// Always grants "read". The access level is not validated here because ResolveScopes has
        /// already rejected bad values at the scopes step. Example: "build-catalogs" with
        /// allowDocuments false gives read, schema.write, filing.write.
        /// </summary>
        private static IList<string> ResolveGrantKinds(string accessLevel, bool allowDocuments)
        {
            var values = new List<string> { "read" };
            if (allowDocuments) values.Add("documents.create");
            if (string.Equals(accessLevel, "build-catalogs", StringComparison.OrdinalIgnoreCase)) { values.Add("schema.write"); values.Add("filing.write"); }
            return values;
        }

        /// <summary>
        /// Blank entries are dropped and duplicates are removed with case-sensitive comparison. A
        /// null or empty list therefore fails the connection.read check, and every remaining value
        /// must pass IntegrationScopes.IsAllowed.
        /// </summary>
        private static IList<string> ResolveCustomScopes(IList<string> requested)
        {
            var scopes = (requested ?? new List<string>()).Where(value => !string.IsNullOrWhiteSpace(value)).Distinct(StringComparer.Ordinal).ToList();
            if (!scopes.Contains("connection.read")) throw new ArgumentException("Every API connection requires connection.read.");
            if (scopes.Any(value => !IntegrationScopes.IsAllowed(value))) throw new ArgumentException("The request contains an unknown API scope.");
            return scopes;
        }

        /// <summary>
        /// Accepts only seven kinds, and each kind needs its matching scope. For example,
        /// ["schema.write"] without "catalogs.schema.write" in scopes throws. A null or empty list
        /// passes and yields a grant with no kinds.
        /// </summary>
        private static IList<string> ResolveCustomGrantKinds(IList<string> requested, IList<string> scopes)
        {
            var kinds = (requested ?? new List<string>()).Where(value => !string.IsNullOrWhiteSpace(value)).Distinct(StringComparer.Ordinal).ToList();
            if (kinds.Any(value => value != "read" && value != "documents.create" && value != "documents.search" && value != "documents.download" && value != "documents.update" && value != "schema.write" && value != "filing.write")) throw new ArgumentException("A catalog grant contains an unknown access kind.");
            if (kinds.Contains("read") && !scopes.Contains("catalogs.read")) throw new ArgumentException("read catalog access requires the catalogs.read scope.");
            if (kinds.Contains("documents.create") && !scopes.Contains("documents.create")) throw new ArgumentException("documents.create catalog access requires the documents.create scope.");
            if (kinds.Contains("documents.search") && !scopes.Contains("documents.search")) throw new ArgumentException("documents.search catalog access requires the documents.search scope.");
            if (kinds.Contains("documents.update") && !scopes.Contains("documents.update")) throw new ArgumentException("documents.update catalog access requires the documents.update scope.");
            if (kinds.Contains("documents.download") && !scopes.Contains("documents.download")) throw new ArgumentException("documents.download catalog access requires the documents.download scope.");
            if (kinds.Contains("schema.write") && !scopes.Contains("catalogs.schema.write")) throw new ArgumentException("schema.write catalog access requires the catalogs.schema.write scope.");
            if (kinds.Contains("filing.write") && !scopes.Contains("catalogs.filing.write")) throw new ArgumentException("filing.write catalog access requires the catalogs.filing.write scope.");
            return kinds;
        }

        /// <summary>
        /// A missing Request or RequestUri gives the route policy an empty path.
        /// </summary>
        private bool IsLegacyCapturePointRoute()
        {
            string path = Request == null || Request.RequestUri == null ? string.Empty : Request.RequestUri.AbsolutePath;
            return IntegrationAdminRoutePolicy.IsLegacyCapturePointPath(path);
        }

        /// <summary>
        /// Expects administrator.Id to hold a value; it is only called after RequireAdministrator
        /// has succeeded. A missing IP address or domain user name is recorded as an empty string.
        /// </summary>
        private static IntegrationClientLifecycleActor CreateLifecycleActor(User administrator)
        {
            string ipAddress = HttpContext.Current == null || HttpContext.Current.Request == null ? string.Empty : HttpContext.Current.Request.UserHostAddress;
            return new IntegrationClientLifecycleActor
            {
                AdministratorUserId = administrator.Id.Value,
                DomainUserName = administrator.DomainUserName ?? string.Empty,
                IpAddress = ipAddress ?? string.Empty
            };
        }
    }
}
