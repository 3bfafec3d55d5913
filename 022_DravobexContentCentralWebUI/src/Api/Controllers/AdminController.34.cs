/*
 * Admin endpoints for theme logos and theme archives, and for listing, reading, creating and
 * updating ODBC external data sources. Every endpoint first requires a current user, then lets
 * administrators through or checks the matching admin permission, then validates the route id. The
 * logo upload and delete endpoints pass ThemeLogoStorage the themes folder, the theme id and four
 * callbacks that share one theme object: load and parse it, build its archive, store that archive,
 * and check that the stored bytes match. The download endpoint builds its archive inside
 * ThemeLogoStorage.ExecuteLocked, called with the same folder and id. The external data source
 * endpoints also require an Enterprise or Professional license.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web;
using System.Web.Http;
using System.Web.Hosting;
using System.Web.UI;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using Dravobex.ContentCentral.WebUI.Base;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    /// <summary>
    /// Admin-specific API endpoints for managing themes, system settings, etc.
    /// </summary>
    public partial class AdminController : ReactApiController
    {
        #region Theme Logo

        /// <summary>
        /// Upload a theme logo.
        /// </summary>
        [HttpPost]
        [Route("themes/{id}/logo")]
        public IHttpActionResult UploadThemeLogo(string id)
        {
            // Each failure has its own response: InvalidDataException gives 400 INVALID_LOGO with
            // the exception text, KeyNotFoundException gives 404, UnauthorizedAccessException is
            // logged and gives a fixed 400, and anything else is logged and gives a generic 400.
            try
            {
                // A missing user gets 401 before any permission lookup, so user.Id.Value below is
                // only read for a signed-in user.
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                // Administrators skip the lookup; any other user needs the Themes admin permission
                // or gets 403.
                if (!user.IsAdministrator() && 
                    !AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, 
                        AdminPermission.PermissionType.Themes))
                    return ForbiddenError("Access denied");

                // The id must parse as a Guid, so "abc" gets 400 before the request files are
                // touched.
                if (!Guid.TryParse(id, out Guid themeId))
                    return Error("INVALID_THEME_ID", "Invalid theme id", HttpStatusCode.BadRequest);

                // The file is read from the raw ASP.NET request, not bound as an action parameter.
                var request = HttpContext.Current.Request;
                if (request.Files.Count == 0)
                    return Error("NO_FILE", "No file was uploaded", HttpStatusCode.BadRequest);

                // Only the first uploaded file is used; any further files are ignored.
                var uploadedFile = request.Files[0];
                // A file with zero length is rejected with 400.
                if (uploadedFile.ContentLength <= 0)
                    return Error("EMPTY_FILE", "The uploaded file is empty", HttpStatusCode.BadRequest);

                // The physical path of ~/Themes/ is the storage root. The same root and theme id
                // are used by delete and download.
                string themesRoot = Context.Server.MapPath("~/Themes/");

                // One instance is captured by all the callbacks, so the loaded theme, its archive
                // and the saved record are the same object. It is also used after storage to build
                // the returned logo URL.
                UIThemev7 theme = new UIThemev7();
                ThemeLogoStorage.Save(
                    uploadedFile.InputStream, 
                    uploadedFile.ContentLength, 
                    themesRoot, 
                    themeId, 
                    () =>
                    {
                        // A missing theme throws KeyNotFoundException, which the catch below turns
                        // into 404.
                        if (!theme.LoadByPrimaryKey(themeId))
                            throw new KeyNotFoundException("Theme not found");
                        // The XML is parsed in the same callback as the load, so any later
                        // callback sees a parsed theme.
                        theme.ParseXml();
                    }, 
                    () => theme.Archive(Context),
                    archive =>
                    {
                        // The archive bytes become the theme's stored contents and are written by
                        // Save.
                        theme.UIThemev7Storage.Contents = archive;
                        theme.Save();
                    },
                    archive =>
                    {
                        // A fresh instance is loaded so the comparison checks what the store
                        // returns, not the in-memory theme changed above.
                        UIThemev7 persisted = new UIThemev7();
                        if (persisted.LoadByPrimaryKey(themeId)
                            && persisted.UIThemev7Storage?.Contents != null)
                        {
                            // SequenceEqual is true only when both byte sequences have the same
                            // length and the same bytes in order.
                            return persisted.UIThemev7Storage.Contents.SequenceEqual(archive);
                        }

                        // A missing row or null stored contents counts as a mismatch.
                        return false;
                    });

                // The cached theme session values are cleared only after storage succeeds. If
                // anything above throws, the catch blocks return first and the cache stays.
                ClearThemeSessionCache();
                // logoUrl is null when the theme has no GeneralLogo image.
                return Success(new { message = "Logo uploaded successfully", logoUrl = GetThemeLogoUrl(theme) });
            }
            catch (InvalidDataException ex)
            {
                // The exception message goes to the client as the error text.
                return Error("INVALID_LOGO", ex.Message, HttpStatusCode.BadRequest);
            }
            catch (KeyNotFoundException)
            {
                return NotFoundError("Theme not found");
            }
            catch (UnauthorizedAccessException ex)
            {
                // Logged, with a fixed message sent to the client in place of the exception text.
                LogException(ex);
                return Error("THEME_LOGO_STORAGE_ERROR", "The theme logo location is not safe or writable.", HttpStatusCode.BadRequest);
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("THEME_LOGO_UPLOAD_ERROR", ErrorCodes.GenericMessageFor("THEME_LOGO_UPLOAD_ERROR"), HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// The path is split at the first '?' so that only the path part goes through
        /// VirtualPathUtility.ToAbsolute and the query is added back unchanged. For
        /// "~/Themes/a/logo.png?v=2", "~/Themes/a/logo.png" is resolved against the application
        /// root and "?v=2" is appended.
        /// </summary>
        private string GetThemeLogoUrl(UIThemev7 theme)
        {
            string logoPath = theme.GetImage("GeneralLogo", Context);
            // A null or empty image path gives a null URL, not an error.
            if (string.IsNullOrEmpty(logoPath))
                return null;

            int queryIndex = logoPath.IndexOf('?');
            string resolvedPath = queryIndex >= 0 ? logoPath.Substring(0, queryIndex) : logoPath;
            // With no '?', query is empty and the whole string is resolved.
            string query = queryIndex >= 0 ? logoPath.Substring(queryIndex) : string.Empty;
            return VirtualPathUtility.ToAbsolute(resolvedPath) + query;
        }

        /// <summary>
        /// Remove a theme logo.
        /// </summary>
        [HttpDelete]
        [Route("themes/{id}/logo")]
        public IHttpActionResult DeleteThemeLogo(string id)
        {
            // The same checks and storage callbacks as upload, with no file. A missing theme gives
            // 404 and every other exception is logged and gives a generic 400.
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                if (!user.IsAdministrator() && 
                    !AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, 
                        AdminPermission.PermissionType.Themes))
                    return ForbiddenError("Access denied");

                if (!Guid.TryParse(id, out Guid themeId))
                    return Error("INVALID_THEME_ID", "Invalid theme id", HttpStatusCode.BadRequest);

                UIThemev7 theme = new UIThemev7();
                // Remove takes the same four callbacks as Save: load and parse, archive, store,
                // and compare the stored bytes.
                ThemeLogoStorage.Remove(
                    Context.Server.MapPath("~/Themes/"), 
                    themeId,
                    () =>
                    {
                        // A missing theme throws, and the catch below turns it into 404.
                        if (!theme.LoadByPrimaryKey(themeId))
                            throw new KeyNotFoundException("Theme not found");
                        theme.ParseXml();
                    }, 
                    () => theme.Archive(Context),
                    archive =>
                    {
                        theme.UIThemev7Storage.Contents = archive;
                        theme.Save();
                    },
                    archive =>
                    {
                        // Reloaded into a new instance so the check reads the stored contents, not
                        // the edited object.
                        UIThemev7 persisted = new UIThemev7();
                        if (persisted.LoadByPrimaryKey(themeId)
                            && persisted.UIThemev7Storage?.Contents != null)
                        {
                            return persisted.UIThemev7Storage.Contents.SequenceEqual(archive);
                        }

                        // A missing row or null contents counts as a mismatch.
                        return false;
                    });

                // Cleared only on success, as in upload.
                ClearThemeSessionCache();
                return Success(new { message = "Logo removed successfully" });
            }
            catch (KeyNotFoundException)
            {
                return NotFoundError("Theme not found");
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("THEME_LOGO_DELETE_ERROR", ErrorCodes.GenericMessageFor("THEME_LOGO_DELETE_ERROR"), HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Removes the three theme-related session keys. When there is no context or session it
        /// returns without doing anything.
        /// </summary>
        private void ClearThemeSessionCache()
        {
            if (Context?.Session == null)
                return;

            Context.Session.Remove(WebSessionKeys.WebSession_ThemeCssLink);
            Context.Session.Remove(WebSessionKeys.WebSession_ThemeId);
            Context.Session.Remove(WebSessionKeys.WebSession_ThemeLogoImageLocation);
        }

        /// <summary>
        /// Download a theme archive.
        /// </summary>
        [HttpGet]
        [Route("themes/{id}/download")]
        public IHttpActionResult DownloadTheme(string id)
        {
            // Any exception, including one thrown inside the locked callback, is logged and gives
            // a generic 400.
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                if (!user.IsAdministrator() && 
                    !AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, 
                        AdminPermission.PermissionType.Themes))
                    return ForbiddenError("Access denied");

                if (!Guid.TryParse(id, out Guid themeId))
                    return Error("INVALID_THEME_ID", "Invalid theme id", HttpStatusCode.BadRequest);

                // ExecuteLocked is given the same root and id as upload and delete. Its generic
                // result is the IHttpActionResult built inside, so the early 404s and the file
                // response all return through it.
                return ThemeLogoStorage.ExecuteLocked<IHttpActionResult>(Context.Server.MapPath("~/Themes/"), themeId, () =>
                {
                    UIThemev7 theme = new UIThemev7();
                    // A missing theme returns 404 from inside the callback instead of throwing.
                    if (!theme.LoadByPrimaryKey(themeId))
                        return NotFoundError("Theme not found");

                    var buffer = theme.Archive(Context);
                    // A null or zero-length archive gives 404, so an empty zip is never sent.
                    if (buffer == null || buffer.Length == 0)
                        return NotFoundError("Theme archive not found");

                    // A raw HttpResponseMessage is built so the bytes go out as a file, not
                    // wrapped by Success.
                    System.Net.Http.HttpResponseMessage resp = new System.Net.Http.HttpResponseMessage(System.Net.HttpStatusCode.OK)
                    {
                        Content = new System.Net.Http.ByteArrayContent(buffer)
                    };
                    resp.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/octet-stream");
                    // The file name uses the theme name as it is; a theme named "Blue" downloads
                    // as "CCTheme_Blue.zip".
                    resp.Content.Headers.ContentDisposition = new System.Net.Http.Headers.ContentDispositionHeaderValue("attachment")
                    {
                        FileName = "CCTheme_" + theme.Name + ".zip"
                    };

                    return ResponseMessage(resp);
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("THEME_DOWNLOAD_ERROR", ErrorCodes.GenericMessageFor("THEME_DOWNLOAD_ERROR"), HttpStatusCode.BadRequest);
            }
        }

        #endregion
    
        #region External Data Sources
    
        /// <summary>
        /// Get the list of external data sources (ODBC connections).
        /// </summary>
        [HttpGet]
        [Route("external-data-sources")]
        public IHttpActionResult GetExternalDataSources()
        {
            // Any exception while loading is logged and gives a generic 400.
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                // Non-administrators need the ExternalDataSources admin permission.
                if (!user.IsAdministrator() && 
                    !AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, 
                        AdminPermission.PermissionType.ExternalDataSources))
                    return ForbiddenError("Access denied");

                // The edition is checked after the permission, so a permitted user on any other
                // edition gets 403.
                UserLicense license = new UserLicense();
                if (license.Edition != ContentCentralEdition.Enterprise && license.Edition != ContentCentralEdition.Professional)
                    return ForbiddenError("External data sources are not available in this edition");

                var dataSources = new ExternalDataSourceCollection();
                // LoadAllOdbc loads the collection that is listed below.
                dataSources.LoadAllOdbc();

                var result = new List<ExternalDataSourceListItemResponse>();
                foreach (ExternalDataSource ds in dataSources)
                {
                    // UsageCount is the number of field lookups that reference this data source.
                    int usageCount = ds.DocTypeFieldExternalLookupCollectionByExternalDataSourceId.Count;
                    // A source can be deleted only when none of its lookups has a workflow action.
                    // With three lookups, one of which has two actions, UsageCount is 3 and
                    // CanDelete is false.
                    bool hasWorkflowLinkage = ds.DocTypeFieldExternalLookupCollectionByExternalDataSourceId
                        .Any(lookup => lookup.WorkflowActionCollectionByDocTypeFieldExternalLookupId.Count > 0);

                    // Null description and DSN are sent as "", and a null bracket flag is sent as
                    // false.
                    result.Add(new ExternalDataSourceListItemResponse
                    {
                        Id = ds.Id.Value.ToString(),
                        Name = ds.Name,
                        Description = ds.Description ?? "",
                        OdbcDsn = ds.OdbcDsn ?? "",
                        UseBracketedConnectionString = ds.UseBracketedConnectionString ?? false,
                        UsageCount = usageCount,
                        CanDelete = !hasWorkflowLinkage
                    });
                }

                // TotalCount is the number of items in the returned list.
                return Success(new ExternalDataSourceListResponse
                {
                    DataSources = result,
                    TotalCount = result.Count
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("EXTERNAL_DATA_SOURCES_LOAD_ERROR", 
                    ErrorCodes.GenericMessageFor("EXTERNAL_DATA_SOURCES_LOAD_ERROR"), 
                    HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Get a single external data source.
        /// </summary>
        [HttpGet]
        [Route("external-data-sources/{id}")]
        public IHttpActionResult GetExternalDataSource(string id)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                if (!user.IsAdministrator() && 
                    !AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, 
                        AdminPermission.PermissionType.ExternalDataSources))
                    return ForbiddenError("Access denied");

                // The same permission-then-edition order as the list endpoint.
                UserLicense license = new UserLicense();
                if (license.Edition != ContentCentralEdition.Enterprise && license.Edition != ContentCentralEdition.Professional)
                    return ForbiddenError("External data sources are not available in this edition");
                
                // The id is parsed only after the license check, so an unlicensed caller gets 403
                // even for a bad id.
                if (!Guid.TryParse(id, out Guid guid))
                    return Error("INVALID_DATA_SOURCE_ID", "Invalid data source id", HttpStatusCode.BadRequest);

                var ds = new ExternalDataSource();
                if (!ds.LoadByPrimaryKey(guid))
                    return NotFoundError("External data source not found");

                // Usage and deletability are computed the same way as in the list.
                int usageCount = ds.DocTypeFieldExternalLookupCollectionByExternalDataSourceId.Count;
                bool hasWorkflowLinkage = ds.DocTypeFieldExternalLookupCollectionByExternalDataSourceId
                    .Any(lookup => lookup.WorkflowActionCollectionByDocTypeFieldExternalLookupId.Count > 0);

                // The detail response adds the username to the list fields.
                return Success(new ExternalDataSourceDetailResponse
                {
                    Id = ds.Id.Value.ToString(),
                    Name = ds.Name,
                    Description = ds.Description ?? "",
                    OdbcDsn = ds.OdbcDsn ?? "",
                    OdbcUsername = ds.OdbcUsername ?? "",
                    // Password is never returned
                    UseBracketedConnectionString = ds.UseBracketedConnectionString ?? false,
                    UsageCount = usageCount,
                    CanDelete = !hasWorkflowLinkage
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("EXTERNAL_DATA_SOURCE_LOAD_ERROR", 
                    ErrorCodes.GenericMessageFor("EXTERNAL_DATA_SOURCE_LOAD_ERROR"), 
                    HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Create a new external data source.
        /// </summary>
        [HttpPost]
        [Route("external-data-sources")]
        public IHttpActionResult CreateExternalDataSource([FromBody] CreateExternalDataSourceRequest request)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                if (!user.IsAdministrator() && 
                    !AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, 
                        AdminPermission.PermissionType.ExternalDataSources))
                    return ForbiddenError("Access denied");

                UserLicense license = new UserLicense();
                if (license.Edition != ContentCentralEdition.Enterprise && license.Edition != ContentCentralEdition.Professional)
                    return ForbiddenError("External data sources are not available in this edition");
                
                // Name and DSN must each contain a non-whitespace character; a null body fails the
                // same check.
                if (request == null || string.IsNullOrWhiteSpace(request.Name) || string.IsNullOrWhiteSpace(request.OdbcDsn))
                    return Error("INVALID_REQUEST", "Name and ODBC DSN are required", HttpStatusCode.BadRequest);

                var ds = new ExternalDataSource();
                // AddNew is called before the fields are set.
                ds.AddNew();
                // Text fields are trimmed, and null optional text becomes "".
                ds.Name = request.Name.Trim();
                ds.Description = request.Description?.Trim() ?? "";
                ds.OdbcDsn = request.OdbcDsn.Trim();
                ds.OdbcUsername = request.OdbcUsername?.Trim() ?? "";
                // The password is stored only when non-empty and is not trimmed, unlike the other
                // fields.
                if (!string.IsNullOrEmpty(request.OdbcPassword))
                    ds.OdbcPassword = request.OdbcPassword;
                ds.UseBracketedConnectionString = request.UseBracketedConnectionString ?? false;
                // The type is always set to ODBC, whatever the request contains.
                ds.DataSourceTypeEnum = ExternalDataSourceType.Odbc;
                ds.Save();

                // The id is read after Save and returned as a string.
                return Success(new { id = ds.Id.Value.ToString(), message = "External data source created successfully" });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("EXTERNAL_DATA_SOURCE_CREATE_ERROR", 
                    ErrorCodes.GenericMessageFor("EXTERNAL_DATA_SOURCE_CREATE_ERROR"), 
                    HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Update an existing external data source.
        /// </summary>
        [HttpPut]
        [Route("external-data-sources/{id}")]
        public IHttpActionResult UpdateExternalDataSource(string id, [FromBody] UpdateExternalDataSourceRequest request)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                if (!user.IsAdministrator() && 
                    !AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, 
                        AdminPermission.PermissionType.ExternalDataSources))
                    return ForbiddenError("Access denied");

                UserLicense license = new UserLicense();
                if (license.Edition != ContentCentralEdition.Enterprise && license.Edition != ContentCentralEdition.Professional)
                    return ForbiddenError("External data sources are not available in this edition");
                
                // A malformed id gives 400 before any load.
                if (!Guid.TryParse(id, out Guid guid))
                    return Error("INVALID_DATA_SOURCE_ID", "Invalid data source id", HttpStatusCode.BadRequest);

                var ds = new ExternalDataSource();
                // The record is loaded before the body is checked, so an unknown id gives 404 even
                // when the body is null.
                if (!ds.LoadByPrimaryKey(guid))
                    return NotFoundError("External data source not found");

                if (request == null)
                    return Error("INVALID_REQUEST", "Request body is required", HttpStatusCode.BadRequest);

                // Only fields that are supplied change. Name and DSN ignore whitespace-only
                // values, while a non-null Description or username is trimmed and stored, so ""
                // clears it.
                if (!string.IsNullOrWhiteSpace(request.Name))
                    ds.Name = request.Name.Trim();
                if (request.Description != null)
                    ds.Description = request.Description.Trim();
                if (!string.IsNullOrWhiteSpace(request.OdbcDsn))
                    ds.OdbcDsn = request.OdbcDsn.Trim();
                if (request.OdbcUsername != null)
                    ds.OdbcUsername = request.OdbcUsername.Trim();
                // A non-empty new password replaces the stored one; null or empty keeps it.
                if (!string.IsNullOrEmpty(request.OdbcPassword))
                    ds.OdbcPassword = request.OdbcPassword;
                // ClearPassword runs after the new password is set, so sending both leaves the
                // password empty.
                if (request.ClearPassword == true)
                    ds.OdbcPassword = "";
                // The bracket flag changes only when the request includes it.
                if (request.UseBracketedConnectionString.HasValue)
                    ds.UseBracketedConnectionString = request.UseBracketedConnectionString.Value;
                // The type is set back to ODBC on every update.
                ds.DataSourceTypeEnum = ExternalDataSourceType.Odbc;
                ds.Save();

                return Success(new { message = "External data source updated successfully" });
            }
            catch (Exception ex)
            {
                // Any exception, including a failed Save, is logged and gives a generic 400.
                LogException(ex);
                return Error("EXTERNAL_DATA_SOURCE_UPDATE_ERROR", 
                    ErrorCodes.GenericMessageFor("EXTERNAL_DATA_SOURCE_UPDATE_ERROR"), 
                    HttpStatusCode.BadRequest);
            }
        }

        #endregion
    }
}
