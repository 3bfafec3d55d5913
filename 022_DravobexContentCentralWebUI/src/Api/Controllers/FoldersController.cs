/*
 * Serves the React folder browser over Web API. It lists the catalogs a user may search and walks
 * their folder trees, either a whole level at once or in keyset pages. It also searches folder
 * names across every configured catalog root, returns the documents of one folder by page index or
 * by AG-Grid row window, and lets users create, rename, move and delete folders and edit folder
 * properties. Folder IDs travel as "catalogGuid|base64(UTF-8 path)" and are split by
 * ParseFolderId. The browse endpoints check catalog membership, check path ownership, resolve the
 * folder row through TryResolveBrowseFolder, then run CatalogBrowser.ShouldShowFolder against
 * access maps built for the batch of paths. Paging cursors are wrapped with MachineKey.Protect and
 * bound to their user, filter, catalog or parent, so they decode only in the same context.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Web.Http;
using System.Web.Http.Results;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using Dravobex.ContentCentral.WebUI.Api.Models;
using Dravobex.ContentCentral.WebUI.Api.Models.Responses;
using DocumentVersionFileCB = Dravobex.ContentCentral.BusinessObjects.DocumentVersionFileCB;
using Dravobex.ContentCentral.WebUI.FolderBrowser;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.WebUI.Base.Utility;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    /// <summary>
    /// Folder tree navigation controller for React UI.
    /// Provides folder hierarchy and document contents based on catalog permissions.
    /// </summary>
    [RoutePrefix("api/react/folders")]
    public class FoldersController : ReactApiController
    {
        /// <summary>
        /// Purpose string for tree-page cursors. MachineKey.Unprotect needs the same purposes that
        /// Protect used, so changing this value makes every tree-page cursor already issued fail
        /// with INVALID_CURSOR.
        /// </summary>
        private const string FolderTreeCursorPurpose = "Dravobex.ContentCentral.ReactFolderTreeCursor.v1";

        /// <summary>
        /// Request body for the folder-name search. PageSize falls back to 25 when the client omits
        /// it, and SearchFolderNames rejects any value outside 1 to 100.
        /// </summary>
        public class FolderNameSearchRequest
        {
            /// <summary>
            /// Trimmed before use. An empty value, or one longer than 200 characters after
            /// trimming, is rejected as INVALID_SEARCH.
            /// </summary>
            public string Query { get; set; }
            /// <summary>
            /// Each entry must parse as a Guid; one bad entry fails the whole request. A null or
            /// empty array means no catalog filter is applied.
            /// </summary>
            public string[] CatalogIds { get; set; }
            /// <summary>
            /// Optional encoded folder ID. When set, the search runs only under that folder and
            /// only in its catalog.
            /// </summary>
            public string FolderId { get; set; }
            /// <summary>
            /// Opaque token taken from the previous response's nextCursor. Null or empty starts at
            /// the first root.
            /// </summary>
            public string Cursor { get; set; }
            public int PageSize { get; set; } = 25;
        }

        /// <summary>
        /// JSON payload sealed inside the search cursor; it records where the next request resumes.
        /// </summary>
        private sealed class FolderNameSearchCursor
        {
            /// <summary>
            /// Sort key of the root being scanned, in the form "catalogGuidN|UPPERCASEPATH". Roots
            /// are compared to it ordinally.
            /// </summary>
            public string RootKey { get; set; }
            /// <summary>
            /// DocFolder of the last row consumed from RootKey's root. It is passed as the "after"
            /// argument of SearchFolderNamesAfter; null means start at that root's beginning.
            /// </summary>
            public string After { get; set; }
        }

        /// <summary>
        /// Searches authorized folder names using the shared set-based, fixed-path
        /// matcher and an authenticated stateless keyset cursor for deep pagination.
        /// </summary>
        [HttpPost]
        [Route("search")]
        public IHttpActionResult SearchFolderNames(FolderNameSearchRequest request)
        {
            // Records a "controller" timing mark on the current HTTP context before any validation
            // or database work.
            Dravobex.ContentCentral.WebUI.AppCode.SearchRequestTiming.Mark(
                System.Web.HttpContext.Current, "controller");
            try
            {
                var user = GetCurrentUser();
                // Without a resolved user nothing below runs.
                if (user == null) return UnauthorizedError("Unauthorized");

                // When request is null, query becomes null and IsNullOrEmpty short-circuits the
                // check, so request.PageSize is never read on a null request.
                var query = request?.Query?.Trim();
                if (string.IsNullOrEmpty(query) || query.Length > 200
                    || request.PageSize < 1 || request.PageSize > 100)
                    return Error("INVALID_SEARCH",
                        "Enter a folder name (maximum 200 characters) and a page size from 1 to 100.",
                        HttpStatusCode.BadRequest);

                // A HashSet, so a catalog ID repeated in the request counts once and also yields
                // one entry in the cursor binding.
                var catalogFilter = new HashSet<Guid>();
                foreach (var raw in request.CatalogIds ?? new string[0])
                {
                    if (!Guid.TryParse(raw, out var id))
                        return Error("INVALID_CATALOG_ID", "Invalid catalog ID", HttpStatusCode.BadRequest);
                    catalogFilter.Add(id);
                }

                // ParseFolderId returns null for malformed IDs. The next check separates "no
                // folder given" from "folder given but unreadable".
                Tuple<Guid, string> selectedFolder = string.IsNullOrEmpty(request.FolderId)
                    ? null : ParseFolderId(request.FolderId);
                if (!string.IsNullOrEmpty(request.FolderId) && selectedFolder == null)
                    return Error("INVALID_FOLDER_ID", "Invalid folder ID", HttpStatusCode.BadRequest);

                // Settings objects are read fresh for each request and handed to the visibility
                // helpers.
                var folderSettings = new XmlKeyedSection.FolderSettings();
                var docPropsSettings = new XmlKeyedSection.DocPropsSettings();
                // The administrator flag passed to the visibility helpers is true only when both
                // DocProps settings are on and the user is an administrator. With either setting
                // off, administrators are evaluated like other users. Every browse endpoint in
                // this controller computes the same expression.
                bool userIsAdministrator = docPropsSettings.HideFolderWhenNoVisibleFilesWithin
                    && docPropsSettings.EnableFieldForLimitingPermissions && user.IsAdministrator();

                // Searching folders is limited to catalogs the user may search.
                var catalogs = new CatalogCollection();
                // Candidate catalogs come from the same membership-plus-AllowDocSearch query that
                // GetCatalogs and UserCanAccessCatalog use.
                catalogs.LoadCatalogsByMembershipAndOptionalPermission(
                    user, "AllowDocSearch",
                    folderSettings.CheckCreatedByWhenLoadingCatalogList);

                // A single row per catalog/effective path. Exact duplicate
                // folder-registration paths must not create two roots and a skip
                // discontinuity. Overlapping parent/child folders intentionally
                // remain distinct provenance roots and are de-duplicated below.
                var roots = new List<Tuple<string, Catalog, string>>();
                // Builds one candidate root per catalog folder row, or one per catalog when a
                // folder is selected. Each root is a tuple of sort key, catalog and path to search
                // under.
                foreach (var catalog in catalogs)
                {
                    // Catalogs without an Id cannot form a key and are skipped.
                    if (!catalog.Id.HasValue) continue;
                    // An empty filter admits every loaded catalog; otherwise only the listed ones
                    // pass.
                    if (catalogFilter.Count > 0 && !catalogFilter.Contains(catalog.Id.Value)) continue;
                    // A selected folder pins the search to the catalog encoded in its ID.
                    if (selectedFolder != null && selectedFolder.Item1 != catalog.Id.Value) continue;
                    foreach (var row in catalog.CatalogFolderToCatalogCollectionByCatalogId)
                    {
                        // Blank folder rows cannot be searched and are skipped.
                        if (string.IsNullOrWhiteSpace(row.Folder)) continue;
                        var effectivePath = row.Folder;
                        if (selectedFolder != null)
                        {
                            // Restrict candidates to the selected catalog tree.
                            if (!PathBelongsToCatalog(catalog, selectedFolder.Item2)) continue;
                            // With a selected folder, the search starts from that folder rather
                            // than from the configured root. The ownership check does not depend
                            // on the row, so it fails for every row if it fails for one.
                            effectivePath = selectedFolder.Item2;
                        }
                        // Example key: "3f2a…e1|C:\DOCS\HR". Upper-casing makes paths that differ
                        // only in case collide in the GroupBy below, and the ordinal sort on this
                        // key is the order that cursor comparisons depend on.
                        roots.Add(Tuple.Create(catalog.Id.Value.ToString("N") + "|"
                            + effectivePath.ToUpperInvariant(), catalog, effectivePath));
                        // When a folder is selected, one root per catalog is enough because every
                        // row maps to the same effective path.
                        if (selectedFolder != null) break;
                    }
                }
                // Keeps the first tuple per key, then sorts ordinally. The list therefore has a
                // stable order across requests, which the RootKey comparison in the scan loop
                // needs.
                roots = roots
                    .GroupBy(r => r.Item1).Select(g => g.First())
                    .OrderBy(r => r.Item1, StringComparer.Ordinal).ToList();

                // First purpose string for the search cursor; it differs from
                // FolderTreeCursorPurpose, so tree-page cursors do not decode here.
                var contextKey = "CC.FolderNameSearch.v1";
                // Binds the cursor to the exact search. Sorting the catalog IDs makes the same set
                // in any order produce the same JSON. A cursor reused with another query, catalog
                // set or folder fails Unprotect and is reported as INVALID_CURSOR.
                var filterBinding = Newtonsoft.Json.JsonConvert.SerializeObject(
                    new
                    {
                        q = query,
                        c = catalogFilter.OrderBy(id => id).ToArray(),
                        f = request.FolderId ?? string.Empty
                    });
                // The caller's ID in "N" form is a further purpose, so a cursor issued to one user
                // does not decode for another.
                var legacyApiUserId = user.Id.Value.ToString("N");
                // A fresh position has a null RootKey, which makes the root filter below admit
                // every root.
                var position = new FolderNameSearchCursor();
                if (!string.IsNullOrEmpty(request.Cursor))
                {
                    try
                    {
                        // Reject oversized cursors before decoding them. A valid
                        // authenticated JSON cursor is tiny.
                        if (request.Cursor.Length > 8192) throw new ArgumentException();
                        // UrlTokenDecode reverses the URL-safe base64 form produced by
                        // UrlTokenEncode when the cursor was issued.
                        var protectedBytes = System.Web.HttpServerUtility.UrlTokenDecode(request.Cursor);
                        // Unprotect throws when the bytes were altered or when the purposes differ
                        // from those used at Protect time.
                        var json = System.Web.Security.MachineKey.Unprotect(protectedBytes,
                            contextKey, legacyApiUserId, filterBinding);
                        position = Newtonsoft.Json.JsonConvert.DeserializeObject<FolderNameSearchCursor>(
                            Encoding.UTF8.GetString(json));
                        // A cursor without a RootKey would silently restart the scan from the
                        // first root, so it is rejected like a damaged one.
                        if (position == null || position.RootKey == null) throw new ArgumentException();
                    }
                    catch
                    {
                        // Every decode, verify or deserialize failure ends here, so the client
                        // gets INVALID_CURSOR and can rerun the search without a cursor.
                        return Error("INVALID_CURSOR", "Invalid folder search cursor. Search again.",
                            HttpStatusCode.BadRequest);
                    }
                }

                // Items are anonymous objects shaped for the React client; see the items.Add call
                // below.
                var items = new List<object>();
                // Visibility results keyed by "catalogId|full path without trailing separator",
                // compared case-insensitively. PopulateFolderSearchVisibility fills it and it is
                // shared across roots, so ancestors common to several matches are evaluated once
                // per request.
                var seenByRoot = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
                // Counts every row consumed, visible or not, across all roots; one request scans
                // at most 100 rows.
                int rowsScanned = 0;
                // Counts roots entered; at most 10 roots are searched per request.
                int attempts = 0;
                bool hasMore = false;

                // Resumes at the cursor's root, using the same ordinal comparison as the sort.
                // Roots before it were finished by earlier pages; the cursor's root itself is
                // included so scanning continues inside it.
                foreach (var root in roots.Where(r => position.RootKey == null
                    || string.CompareOrdinal(r.Item1, position.RootKey) >= 0))
                {
                    // The budget is checked before a root is searched. attempts is tested and then
                    // incremented, so the 11th root trips the limit. The position already points
                    // at that root, because the previous iteration moved it there, so the next
                    // page starts exactly where this one stopped.
                    if (attempts++ >= 10 || rowsScanned >= 100 || items.Count >= request.PageSize)
                    {
                        hasMore = true;
                        break;
                    }
                    // The stored After value applies only to the root it was recorded for; every
                    // later root is searched from its beginning.
                    var after = root.Item1 == position.RootKey ? position.After : null;
                    // Takes the smaller of the page space left and the scan budget left. Example:
                    // PageSize 25 with 20 items and 90 rows scanned gives min(5, 10) = 5.
                    var limit = Math.Min(request.PageSize - items.Count, 100 - rowsScanned);
                    // One extra row is requested so that a sixth row, in the example above, shows
                    // this root has more without consuming it.
                    var rows = DocumentFolderCollection.SearchFolderNamesAfter(
                        root.Item3, query, after, limit + 1).Cast<DocumentFolder>().ToList();
                    // Fills seenByRoot for exactly the rows the next loop will read. That loop
                    // reads the cache with the indexer, so every row it reaches must have an entry
                    // first.
                    PopulateFolderSearchVisibility(rows.Take(limit).Select(f => f.DocFolder), root.Item2,
                        user, docPropsSettings, folderSettings, userIsAdministrator, seenByRoot);

                    foreach (var row in rows.Take(limit))
                    {
                        // rowsScanned and the position advance before the filters run. A row
                        // rejected below is still passed by the cursor, so a run of hidden rows
                        // cannot be fetched again on every page.
                        rowsScanned++;
                        position.RootKey = root.Item1;
                        position.After = row.DocFolder;
                        // Matches that fall outside the catalog's configured folders are dropped,
                        // but still count toward the scan budget.
                        if (!PathBelongsToCatalog(root.Item2, row.DocFolder)) continue;
                        // Built exactly like the cache key in PopulateFolderSearchVisibility, with
                        // the catalog Id, the full path and no trailing separator, so the lookup
                        // finds the entry written there.
                        var seenKey = root.Item2.Id + "|"
                            + Path.GetFullPath(row.DocFolder).TrimEnd('\\', '/');
                        // False when the folder, or any ancestor up to its catalog root, fails the
                        // visibility policy, or when its chain never reaches a configured root.
                        if (!seenByRoot[seenKey]) continue;
                        // Picks the longest configured folder that prefixes the match. Example:
                        // with roots C:\Docs and C:\Docs\HR, a match C:\Docs\HR\Plans maps to
                        // C:\Docs\HR and gets the relative path "Plans".
                        var mapping = root.Item2.CatalogFolderToCatalogCollectionByCatalogId
                            .Where(r => !string.IsNullOrWhiteSpace(r.Folder)
                                && row.DocFolder.StartsWith(r.Folder,
                                    StringComparison.OrdinalIgnoreCase))
                            .OrderByDescending(r => r.Folder.Length).FirstOrDefault();
                        // With no prefixing root the relative path falls back to the folder's own
                        // name.
                        var relative = mapping == null ? GetFolderNameFromPath(row.DocFolder)
                            : row.DocFolder.Substring(mapping.Folder.Length).Trim('\\', '/');
                        // folderId uses the same catalog-plus-path encoding that ParseFolderId
                        // reads, so the client can pass it straight to the tree and contents
                        // endpoints.
                        items.Add(new
                        {
                            folderId = DocumentMapper.CreateFolderIdFromPath(root.Item2.Id.Value, row.DocFolder),
                            catalogId = root.Item2.Id.Value.ToString(),
                            catalogName = root.Item2.Name,
                            folderName = GetFolderNameFromPath(row.DocFolder),
                            relativePath = relative
                        });
                    }
                    // Do not continue to the next root after filling the page;
                    // a fully scanned root exposes the next root as the cursor's
                    // position.
                    if (rows.Count > limit) { hasMore = true; break; }
                    // After a root is read to its end, the cursor moves to the next root with a
                    // null After. If the loop then stops on a budget limit, the next page starts
                    // cleanly at that root. After the last root there is no next root and hasMore
                    // stays false, so no cursor is issued.
                    var nextRoot = roots.SkipWhile(r => r.Item1 != root.Item1).Skip(1).FirstOrDefault();
                    if (nextRoot != null) { position.RootKey = nextRoot.Item1; position.After = null; }
                }

                // No cursor is issued when the scan finished every admitted root within budget.
                string nextCursor = null;
                if (hasMore)
                {
                    // The same purposes used for decoding are passed to Protect, so the cursor
                    // decodes only for this user and this exact search.
                    var json = Encoding.UTF8.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(position));
                    nextCursor = System.Web.HttpServerUtility.UrlTokenEncode(System.Web.Security.MachineKey.Protect(
                        json, contextKey, legacyApiUserId, filterBinding));
                }
                // items can be shorter than PageSize even when hasMore is true, because hidden or
                // foreign rows use up the scan budget without producing items.
                return Success(new { items, hasMore, nextCursor });
            }
            catch (Exception ex)
            {
                // The full exception goes to the event log; the client receives only a fixed code
                // and a message inviting a retry.
                LogException(ex);
                return Error("FOLDER_SEARCH_ERROR",
                    "Folder names could not be searched. Please retry.", HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Decides visibility for each matched path and stores the answers in cache. Each path is
        /// walked upward to the nearest configured catalog root, entity rows and access maps are
        /// loaded once for all ancestors together, and ShouldShowFolder is then evaluated from the
        /// root down. A folder is visible only when its chain starts at a configured root and every
        /// link passes.
        /// </summary>
        private void PopulateFolderSearchVisibility(IEnumerable<string> paths, Catalog catalog,
            User user, XmlKeyedSection.DocPropsSettings docSettings,
            XmlKeyedSection.FolderSettings folderSettings, bool isAdmin,
            Dictionary<string, bool> cache)
        {
            // Configured roots normalized with GetFullPath and with trailing separators trimmed,
            // compared case-insensitively. Both the upward walk and the chain's starting test
            // depend on this form.
            var trackedFolders = new HashSet<string>(
                catalog.CatalogFolderToCatalogCollectionByCatalogId
                    .Where(r => !string.IsNullOrWhiteSpace(r.Folder))
                    .Select(r => Path.GetFullPath(r.Folder).TrimEnd('\\', '/')),
                StringComparer.OrdinalIgnoreCase);
            // One root-first ancestor chain per input path, in input order.
            var ancestorLists = new List<List<string>>();
            // Union of all ancestors across paths, stored with a trailing separator because that
            // is the key form used when entity rows are looked up below.
            var ancestorPaths = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var path in paths)
            {
                var ancestors = new List<string>();
                // GetDirectoryName returns null at a drive root, which ends the walk. The
                // 260-entry cap bounds the walk for very deep paths; the folder itself is always
                // the first entry added.
                for (var current = Path.GetFullPath(path).TrimEnd('\\', '/');
                    !string.IsNullOrEmpty(current) && ancestors.Count < 260;
                    current = Path.GetDirectoryName(current))
                {
                    ancestors.Add(current);
                    ancestorPaths.Add(current + Path.DirectorySeparatorChar);
                    // Stops at the first configured root met, so folders above the catalog root
                    // are never loaded or evaluated.
                    if (trackedFolders.Contains(current)) break;
                }
                // Root first after reversal. Example: C:\Docs\HR\Plans with root C:\Docs gives
                // [C:\Docs, C:\Docs\HR, C:\Docs\HR\Plans].
                ancestors.Reverse();
                ancestorLists.Add(ancestors);
            }
            // One batched load for every ancestor row, keyed by path with a trailing separator.
            var folderEntities = DocumentFolderCollection.LoadFolderEntitiesByPaths(ancestorPaths);

            // Both access maps are built once over the whole ancestor set and are reused for every
            // chain.
            var folderAccess = Dravobex.ContentCentral.BusinessObjects.CatalogBrowser
                .BuildFolderAccessMap(ancestorPaths.ToList(), user, docSettings, isAdmin);
            var folderCreatorAccess = Dravobex.ContentCentral.BusinessObjects.CatalogBrowser
                .BuildFolderCreatorAccessMap(ancestorPaths.ToList(), user, folderSettings);
            // Lazily filled state shared by reference across all ShouldShowFolder calls in this
            // batch.
            DocumentFolderCollection subFoldersAndAllParentFolders = null;
            Dictionary<Guid, DocTypePermission> creatorPermissionCache =
                new Dictionary<Guid, DocTypePermission>();
            Dictionary<Guid, DocTypePermission> docTypePermissionCache =
                new Dictionary<Guid, DocTypePermission>();
            foreach (var ancestors in ancestorLists)
            {
                // A chain that stopped at the 260 cap or at a drive root without meeting a
                // configured root starts as not visible, so every entry in it is cached as false.
                bool visible = ancestors.Count > 0 && trackedFolders.Contains(ancestors[0]);
                foreach (var ancestor in ancestors)
                {
                    // Catalog-qualified so that two roots from different catalogs covering the
                    // same path keep separate answers.
                    var key = catalog.Id + "|" + ancestor;
                    bool cached;
                    // A cached answer already includes its own ancestors, because chains are
                    // processed root first, so ANDing it and skipping re-evaluation gives the same
                    // result.
                    if (cache.TryGetValue(key, out cached)) { visible &= cached; continue; }
                    // The trailing separator matches the form of both the entity keys and the
                    // access-map keys.
                    var path = ancestor + Path.DirectorySeparatorChar;
                    DocumentFolder entity;
                    if (!folderEntities.TryGetValue(path, out entity))
                    {
                        // Materialized ancestors normally already exist. Otherwise
                        // use a transient entity so the path can be evaluated; an
                        // untracked transient ancestor never makes the folder visible.
                        if (!trackedFolders.Contains(ancestor)) visible = false;
                        // Created with AddNew and never saved; it exists only so ShouldShowFolder
                        // has a row to inspect.
                        entity = new DocumentFolder();
                        entity.AddNew();
                        entity.DocFolder = path;
                    }
                    // Once visible turns false, the && stops further ShouldShowFolder calls for
                    // the rest of the chain, and each deeper folder is cached as false.
                    visible = visible && Dravobex.ContentCentral.BusinessObjects.CatalogBrowser.ShouldShowFolder(path,
                        ref subFoldersAndAllParentFolders, ref creatorPermissionCache,
                        ref docTypePermissionCache, user, docSettings, folderSettings,
                        isAdmin, folderAccess, folderCreatorAccess, entity);
                    cache[key] = visible;
                }
            }
        }

        /// <summary>
        /// Gets all catalogs the user can browse.
        /// </summary>
        [HttpGet]
        [Route("catalogs")]
        public IHttpActionResult GetCatalogs()
        {
            try
            {
                // All endpoints resolve the user first and return Unauthorized when none is found.
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                var catalogs = new CatalogCollection();
                var folderSettings = new XmlKeyedSection.FolderSettings();
                // Same catalog query as UserCanAccessCatalog, so every catalog listed here also
                // passes the access check on the other endpoints.
                catalogs.LoadCatalogsByMembershipAndOptionalPermission(
                    user, "AllowDocSearch", folderSettings.CheckCreatedByWhenLoadingCatalogList);

                // DocumentCount is sent as 0; no document counting happens in this endpoint.
                var catalogDtos = catalogs.Select(c => new CatalogDto
                {
                    Id = c.Id.Value.ToString(),
                    Name = c.Name,
                    Description = c.Description ?? string.Empty,
                    DocumentCount = 0
                }).ToList();

                return Success(catalogDtos);
            }
            catch (Exception ex)
            {
                LogException(ex);
                // Details go only to the event log; the client receives CATALOG_LOAD_ERROR.
                return Error("CATALOG_LOAD_ERROR", "Failed to load catalogs", HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Gets the folder tree for a catalog, with folders the user can access.
        /// </summary>
        [HttpGet]
        [Route("{catalogId}/tree")]
        public IHttpActionResult GetFolderTree(string catalogId, string parentId = null)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                // catalogId comes from the route and must be a Guid before any database access.
                if (!Guid.TryParse(catalogId, out Guid catId))
                    return Error("INVALID_CATALOG_ID", "Invalid catalog ID", HttpStatusCode.BadRequest);

                // Get catalog
            var catalog = new Catalog();
            // A catalog that does not exist yields 404, while an existing catalog the user cannot
            // see yields an empty list below.
            if (!catalog.LoadByPrimaryKey(catId))
                return NotFoundError("Catalog not found");

            // Check catalog access
            var folders = new List<FolderDto>();
            // Lack of access returns success with an empty list rather than Forbidden, so the
            // client renders an empty tree.
            if (!UserCanAccessCatalog(user, catId))
                return Success(folders); // No access, return empty

            DocumentFolderCollection subFoldersAndAllParentFolders = null;
            Dictionary<Guid, DocTypePermission> creatorPermissionCache = new Dictionary<Guid, DocTypePermission>();
            Dictionary<Guid, DocTypePermission> docTypePermissionCache = new Dictionary<Guid, DocTypePermission>();
            var docPropsSettings = new XmlKeyedSection.DocPropsSettings();
            var folderSettings = new XmlKeyedSection.FolderSettings();
            // Same administrator-flag rule as the search endpoint; it is passed to every access
            // map and visibility call in this method.
            bool userIsAdministrator = docPropsSettings.HideFolderWhenNoVisibleFilesWithin
                && docPropsSettings.EnableFieldForLimitingPermissions && user.IsAdministrator();

            // Get permissions for catalog-level folders
            var catalogFolderPerms = GetCatalogDocTypePermissions(user, catId);
            // The two shapes differ only in CanDelete, which BuildFolderPermissions forces to
            // false for roots.
            var folderPermissions = BuildFolderPermissions(catalogFolderPerms, false);
            var rootFolderPermissions = BuildFolderPermissions(catalogFolderPerms, true);

            // Without parentId the configured catalog roots are returned; with it, only the direct
            // children of that folder.
            if (string.IsNullOrEmpty(parentId))
            {
                // Return first-level folders defined in CatalogFolderToCatalog
                var catalogFolders = catalog.CatalogFolderToCatalogCollectionByCatalogId;
                // Collects the root paths so depths can be loaded in one batch.
                var tracked = new List<string>();
                foreach (var cf in catalogFolders) tracked.Add(cf.Folder);
                // Depths for the configured roots that have folder rows; GetHasChildrenForFolders
                // needs a depth for each path.
                var trackedDepths = DocumentFolderCollection.GetFolderDepthsByPaths(tracked);
                var entries = new List<KeyValuePair<string, int>>();
                foreach (var cf in catalogFolders)
                {
                    int depth;
                    // A root without a row, or with a null Folder, is looked up with depth 0.
                    if (cf.Folder == null || !trackedDepths.TryGetValue(cf.Folder, out depth)) depth = 0;
                    entries.Add(new KeyValuePair<string, int>(cf.Folder, depth));
                }
                // One batched query answers "has children" for every root instead of one query per
                // root.
                var hasChildrenMapTracked = DocumentFolderCollection.GetHasChildrenForFolders(entries);
                // Access maps cover only the root paths, which are the only paths evaluated in
                // this branch.
                var folderAccessTracked = Dravobex.ContentCentral.BusinessObjects.CatalogBrowser.BuildFolderAccessMap(
                    entries.Select(kv => kv.Key).ToList(), user, docPropsSettings, userIsAdministrator);
                var folderCreatorAccessTracked = Dravobex.ContentCentral.BusinessObjects.CatalogBrowser.BuildFolderCreatorAccessMap(
                    entries.Select(kv => kv.Key).ToList(), user, folderSettings);
                foreach (var cf in catalogFolders)
                {
                    var folderPath = cf.Folder;
                    var folderName = GetFolderNameFromPath(folderPath);
                    bool hasChildrenTracked;
                    // A path missing from the map leaves hasChildrenTracked false, so the client
                    // shows no expander for it.
                    hasChildrenMapTracked.TryGetValue(folderPath, out hasChildrenTracked);

                    // Apply the full folder visibility policy; catalog roots are not exempt.
                    if (!Dravobex.ContentCentral.BusinessObjects.CatalogBrowser.ShouldShowFolder(folderPath, ref subFoldersAndAllParentFolders, ref creatorPermissionCache,
                            ref docTypePermissionCache, user, docPropsSettings, folderSettings,
                            userIsAdministrator, folderAccessTracked, folderCreatorAccessTracked, null))
                        continue;

                    // Roots carry ParentId null and the root permission shape, which never allows
                    // delete.
                    folders.Add(new FolderDto
                    {
                        Id = DocumentMapper.CreateFolderIdFromPath(catId, folderPath),
                        CatalogId = catalogId,
                        ParentId = null,
                        Name = folderName,
                        Path = folderPath,
                        HasChildren = hasChildrenTracked,
                        DocumentCount = 0,
                        Permissions = rootFolderPermissions
                    });
                }
            }
            else
            {
                // Return subfolders of parent (and allow deeper drilling)
                var parentInfo = ParseFolderId(parentId);
                // The parent must decode and must name the same catalog as the route.
                if (parentInfo == null || parentInfo.Item1 != catId)
                    return Error("INVALID_PARENT_ID", "Invalid parent folder ID", HttpStatusCode.BadRequest);

                var parentPath = parentInfo.Item2;
                // Rejects paths outside the catalog's configured folders before anything is loaded
                // for them.
                if (!PathBelongsToCatalog(catalog, parentPath))
                    return Error("INVALID_PARENT_ID", "Parent folder does not belong to this catalog", HttpStatusCode.BadRequest);

                // Resolve the parent to its persisted or configured-root folder row.
                DocumentFolder resolvedParent;
                // Falls back to a configured root when the exact path has no row; see
                // TryResolveBrowseFolder.
                if (!TryResolveBrowseFolder(catalog, parentPath, out resolvedParent))
                    return Error("FOLDER_NOT_FOUND", "Parent folder not found", HttpStatusCode.BadRequest);
                // From here on the resolved row's stored path is used, so later comparisons and
                // queries see one consistent form.
                parentPath = resolvedParent.DocFolder;

                // Validate user has permission to view the parent folder itself.
                var parentPaths = new[] { parentPath };
                // Parent-only access maps; the parent must pass the policy itself before any child
                // is listed.
                var parentFolderAccess = Dravobex.ContentCentral.BusinessObjects.CatalogBrowser
                    .BuildFolderAccessMap(parentPaths, user, docPropsSettings, userIsAdministrator);
                var parentFolderCreatorAccess = Dravobex.ContentCentral.BusinessObjects.CatalogBrowser
                    .BuildFolderCreatorAccessMap(parentPaths, user, folderSettings);
                if (!Dravobex.ContentCentral.BusinessObjects.CatalogBrowser.ShouldShowFolder(parentPath, ref subFoldersAndAllParentFolders,
                        ref creatorPermissionCache, ref docTypePermissionCache, user, docPropsSettings, folderSettings,
                        userIsAdministrator, parentFolderAccess,
                        parentFolderCreatorAccess, resolvedParent))
                {
                    // A hidden parent yields an empty list, with the same shape as a parent that
                    // has no children.
                    return Success(folders); // No access, return empty
                }

                // Its FolderDepth bounds the subfolder query; a transient root row has a null
                // depth, which becomes 0.
                var parentEntity = resolvedParent;

                // Load direct subfolders (flat list): subfolders whose parent path equals the selected parent
                var allSubFolders = DocumentFolderCollection.GetSubFolderEntities(parentPath, parentEntity.FolderDepth.GetValueOrDefault(), false);
                // GetSubFolderEntities is called with false and can return more than the direct
                // children, so rows are kept only when their parent directory equals the selected
                // parent.
                var directChildren = new List<DocumentFolder>();
                foreach (DocumentFolder df in allSubFolders)
                {
                    // Compute potential parent path from folder instance path rather than assuming depth
                    var fullPath = df.DocFolder;
                    // DirectoryInfo.Parent ignores a trailing separator. Example: for parent
                    // C:\Docs\HR\, the row C:\Docs\HR\Plans\ is kept and C:\Docs\HR\Plans\Q1\ is
                    // dropped.
                    var di = new System.IO.DirectoryInfo(fullPath);
                    var parentInfoTmp = di.Parent;
                    // Both sides are full names with separators trimmed and compared
                    // case-insensitively, so "C:\docs\hr" and "C:\Docs\HR\" match.
                    if (parentInfoTmp != null && string.Equals(parentInfoTmp.FullName.TrimEnd('\\','/'), new System.IO.DirectoryInfo(parentPath).FullName.TrimEnd('\\','/'), StringComparison.OrdinalIgnoreCase))
                    {
                        directChildren.Add(df);
                    }
                }

                // Batch-check if subfolders have children (avoid per-row DB hit)
                var hasChildrenMapPaged = DocumentFolderCollection.GetHasChildrenForFolders(
                    directChildren.Select(df => new KeyValuePair<string, int>(df.DocFolder, df.FolderDepth.GetValueOrDefault())).ToList());
                // Access maps are built only over the direct children, which are the only paths
                // evaluated below.
                var folderAccessPaged = Dravobex.ContentCentral.BusinessObjects.CatalogBrowser.BuildFolderAccessMap(
                    directChildren.Select(df => df.DocFolder).ToList(), user, docPropsSettings, userIsAdministrator);
                // Creator access is built over the same child paths; ShouldShowFolder receives
                // both maps.
                var folderCreatorAccessPaged = Dravobex.ContentCentral.BusinessObjects.CatalogBrowser.BuildFolderCreatorAccessMap(
                    directChildren.Select(df => df.DocFolder).ToList(), user, folderSettings);
                foreach (DocumentFolder df in directChildren)
                {
                    var folderName = GetFolderNameFromPath(df.DocFolder);
                    bool hasChildren;
                    // An absent entry leaves hasChildren false.
                    hasChildrenMapPaged.TryGetValue(df.DocFolder, out hasChildren);
                    if (!Dravobex.ContentCentral.BusinessObjects.CatalogBrowser.ShouldShowFolder(df.DocFolder, ref subFoldersAndAllParentFolders, ref creatorPermissionCache,
                            ref docTypePermissionCache, user, docPropsSettings, folderSettings,
                            userIsAdministrator, folderAccessPaged, folderCreatorAccessPaged, df))
                        continue;

                    // Children echo the caller's parentId unchanged and use the non-root
                    // permission shape.
                    folders.Add(new FolderDto
                    {
                        Id = DocumentMapper.CreateFolderIdFromPath(catId, df.DocFolder),
                        CatalogId = catalogId,
                        ParentId = parentId,
                        Name = folderName,
                        Path = df.DocFolder,
                        HasChildren = hasChildren,
                        DocumentCount = 0,
                        Permissions = folderPermissions
                    });
                }
            }

                // Both branches build the same list and return it here.
                return Success(folders);
            }
            catch (Exception ex)
            {
                LogException(ex);
                // Any failure, including a database error, becomes FOLDER_TREE_ERROR after
                // logging.
                return Error("FOLDER_TREE_ERROR", "Failed to load folder tree", HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Gets direct subfolders under a parent folder one page at a time.
        /// The cursor is authenticated and bound to the catalog and parent path.
        /// </summary>
        [HttpGet]
        [Route("{catalogId}/tree-page")]
        public IHttpActionResult GetFolderTreePage(string catalogId, string parentId, string cursor = null, int pageSize = 25)
        {
            // Paged form of the child branch of GetFolderTree. It runs the same parent checks,
            // then uses a sealed cursor holding the last child path returned.
            try
            {
                var user = GetCurrentUser();
                if (user == null) return UnauthorizedError("Unauthorized");
                if (!Guid.TryParse(catalogId, out Guid catId))
                    return Error("INVALID_CATALOG_ID", "Invalid catalog ID", HttpStatusCode.BadRequest);
                // Fetches are pageSize + 1 rows, so at most 101 rows leave the database per call.
                if (pageSize < 1 || pageSize > 100)
                    return Error("INVALID_PAGE_SIZE", "Page size must be between 1 and 100", HttpStatusCode.BadRequest);

                var catalog = new Catalog();
                if (!catalog.LoadByPrimaryKey(catId)) return NotFoundError("Catalog not found");
                // Lack of access returns an empty page with HasMore false and no cursor, instead
                // of Forbidden.
                if (!UserCanAccessCatalog(user, catId)) return Success(new FolderTreePageDto
                    { Items = new FolderDto[0], PageSize = pageSize, HasMore = false, NextCursor = null });

                // parentId is required here; a null or empty value fails to parse and is rejected.
                var parentInfo = ParseFolderId(parentId);
                if (parentInfo == null || parentInfo.Item1 != catId)
                    return Error("INVALID_PARENT_ID", "Invalid parent folder ID", HttpStatusCode.BadRequest);
                var parentPath = parentInfo.Item2;
                if (!PathBelongsToCatalog(catalog, parentPath))
                    return Error("INVALID_PARENT_ID", "Parent folder does not belong to this catalog", HttpStatusCode.BadRequest);
                DocumentFolder resolvedParentForPage;
                if (!TryResolveBrowseFolder(catalog, parentPath, out resolvedParentForPage))
                    return Error("FOLDER_NOT_FOUND", "Parent folder not found", HttpStatusCode.BadRequest);
                // The cursor binding below uses this resolved path, so decoding succeeds only
                // against the same resolved parent.
                parentPath = resolvedParentForPage.DocFolder;

                DocumentFolderCollection subFoldersAndAllParentFolders = null;
                var creatorPermissionCache = new Dictionary<Guid, DocTypePermission>();
                var docTypePermissionCache = new Dictionary<Guid, DocTypePermission>();
                var docPropsSettings = new XmlKeyedSection.DocPropsSettings();
                var folderSettings = new XmlKeyedSection.FolderSettings();
                // Same administrator-flag rule as the other browse endpoints.
                bool userIsAdministrator = docPropsSettings.HideFolderWhenNoVisibleFilesWithin
                    && docPropsSettings.EnableFieldForLimitingPermissions && user.IsAdministrator();
                var parentPaths = new[] { parentPath };
                var parentFolderAccess = Dravobex.ContentCentral.BusinessObjects.CatalogBrowser
                    .BuildFolderAccessMap(parentPaths, user, docPropsSettings, userIsAdministrator);
                var parentFolderCreatorAccess = Dravobex.ContentCentral.BusinessObjects.CatalogBrowser
                    .BuildFolderCreatorAccessMap(parentPaths, user, folderSettings);
                // The parent itself must pass the policy; otherwise an empty page is returned.
                if (!Dravobex.ContentCentral.BusinessObjects.CatalogBrowser.ShouldShowFolder(parentPath,
                        ref subFoldersAndAllParentFolders, ref creatorPermissionCache, ref docTypePermissionCache,
                        user, docPropsSettings, folderSettings, userIsAdministrator, parentFolderAccess,
                        parentFolderCreatorAccess, resolvedParentForPage))
                    return Success(new FolderTreePageDto
                        { Items = new FolderDto[0], PageSize = pageSize, HasMore = false, NextCursor = null });

                string cursorFolderPath;
                // No cursor is valid and means the first page. A cursor issued for another catalog
                // or another parent fails Unprotect.
                if (!TryDecodeFolderTreeCursor(cursor, catId, parentPath, out cursorFolderPath))
                    return Error("INVALID_CURSOR", "Invalid folder page cursor", HttpStatusCode.BadRequest);
                // A second guard beyond the cryptographic binding: the cursor path must be a
                // direct child of the parent, compared case-insensitively without trailing
                // separators.
                if (!string.IsNullOrEmpty(cursorFolderPath))
                {
                    var cursorInfo = new DirectoryInfo(cursorFolderPath);
                    var parentInfoForCursor = new DirectoryInfo(parentPath);
                    if (!string.Equals(cursorInfo.Parent?.FullName?.TrimEnd('\\', '/'),
                        parentInfoForCursor.FullName?.TrimEnd('\\', '/'),
                        StringComparison.OrdinalIgnoreCase))
                        return Error("INVALID_CURSOR", "Folder page cursor does not belong to the parent folder",
                            HttpStatusCode.BadRequest);
                }

                // One row past the page shows whether another page exists.
                var page = DocumentFolderCollection.GetSubFolderEntitiesAfter(parentPath,
                    resolvedParentForPage.FolderDepth.GetValueOrDefault(), cursorFolderPath, pageSize + 1);
                var pageEntities = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Cast<DocumentFolder>(page));
                // Example: pageSize 25 and 26 rows returned gives hasMore true, and the 26th row
                // is not shown.
                bool hasMore = pageEntities.Count > pageSize;
                var directChildren = pageEntities.Take(pageSize).ToList();
                // Child permissions use the non-root shape, so CanDelete follows edit or meta-edit
                // rights.
                var folderPermissions = GetFolderPermissions(user, catId, false);
                // Visibility filtering happens after the page is cut, so a page can hold fewer
                // than pageSize folders, or none, while HasMore is still true.
                var folders = BuildDirectSubFolderDtosFromEntities(directChildren, parentId, catId,
                    folderPermissions, user, docPropsSettings, folderSettings, userIsAdministrator,
                    ref subFoldersAndAllParentFolders, ref creatorPermissionCache, ref docTypePermissionCache);
                // The cursor is the last raw child, hidden or not, so the next page continues past
                // hidden folders instead of fetching them again.
                string next = directChildren.Count == 0
                    ? null
                    : EncodeFolderTreeCursor(directChildren[directChildren.Count - 1].DocFolder, catId, parentPath);
                // NextCursor is cleared when nothing remains, even though one was computed.
                return Success(new FolderTreePageDto
                {
                    Items = folders.ToArray(), PageSize = pageSize, HasMore = hasMore,
                    NextCursor = hasMore ? next : null
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                // Cursor errors are answered before this point; anything reaching here is logged
                // and reported generically.
                return Error("FOLDER_TREE_PAGE_ERROR", "Failed to load folder tree page", HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Seals a child path into a URL-safe token. The catalog ID and the resolved parent path
        /// are extra purposes, so the token decodes only for that catalog and parent.
        /// </summary>
        private static string EncodeFolderTreeCursor(string folderPath, Guid catalogId, string parentPath)
        {
            // Both paths are required; an empty parent would weaken the binding, so it throws
            // rather than issuing a token.
            if (string.IsNullOrEmpty(folderPath) || string.IsNullOrEmpty(parentPath))
                throw new ArgumentException("Folder cursor paths are required.");
            var rawCursor = Encoding.UTF8.GetBytes(folderPath);
            var protectedCursor = System.Web.Security.MachineKey.Protect(rawCursor, FolderTreeCursorPurpose,
                catalogId.ToString("N"), parentPath);
            // Checked so a null from Protect surfaces as an exception instead of becoming an empty
            // cursor string.
            if (protectedCursor == null)
                throw new InvalidOperationException("Unable to protect the folder page cursor.");
            // URL-token encoding lets the cursor pass as a query-string value without further
            // escaping.
            return System.Web.HttpServerUtility.UrlTokenEncode(protectedCursor);
        }

        /// <summary>
        /// Returns true with a null folderPath when there is no cursor, meaning the first page.
        /// Returns false for anything that fails to decode, verify or validate.
        /// </summary>
        private static bool TryDecodeFolderTreeCursor(string cursor, Guid catalogId, string parentPath,
            out string folderPath)
        {
            folderPath = null;
            if (string.IsNullOrEmpty(cursor)) return true;
            // Same 8192-character ceiling as the search cursor, applied before any decoding.
            if (cursor.Length > 8192) return false;
            try
            {
                var protectedCursor = System.Web.HttpServerUtility.UrlTokenDecode(cursor);
                // A null from the URL-token decoder is treated as a bad cursor.
                if (protectedCursor == null) return false;
                // Unprotect throws on altered bytes or mismatched purposes; the catch turns that
                // into false.
                var rawCursor = System.Web.Security.MachineKey.Unprotect(protectedCursor, FolderTreeCursorPurpose,
                    catalogId.ToString("N"), parentPath);
                if (rawCursor == null) return false;
                // The encoder is created with throwOnInvalidBytes set, so malformed UTF-8 throws
                // and is rejected instead of being replaced with substitute characters.
                folderPath = new UTF8Encoding(false, true).GetString(rawCursor);
                // An empty path or one longer than 4096 characters is refused even when it
                // decrypted correctly.
                return !string.IsNullOrEmpty(folderPath) && folderPath.Length <= 4096;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Turns already-paged child rows into DTOs in input order. hasChildren and access data are
        /// loaded in one batch for all children, and children failing ShouldShowFolder are dropped.
        /// The caches arrive by ref, so work done while checking the parent is reused here and
        /// anything loaded here flows back to the caller.
        /// </summary>
        private List<FolderDto> BuildDirectSubFolderDtosFromEntities(IList<DocumentFolder> directChildren,
            string folderId, Guid catalogId, FolderPermissionsDto folderPermissions, User user,
            XmlKeyedSection.DocPropsSettings docPropsSettings, XmlKeyedSection.FolderSettings folderSettings,
            bool userIsAdministrator, ref DocumentFolderCollection subFoldersAndAllParentFolders,
            ref Dictionary<Guid, DocTypePermission> creatorPermissionCache,
            ref Dictionary<Guid, DocTypePermission> docTypePermissionCache)
        {
            var folders = new List<FolderDto>();
            // One batched query for all children; rows with a null depth are queried at depth 0.
            var hasChildrenMap = DocumentFolderCollection.GetHasChildrenForFolders(
                System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(directChildren,
                    df => new KeyValuePair<string, int>(df.DocFolder, df.FolderDepth.GetValueOrDefault()))));
            // Access maps cover exactly the children passed in, the only paths evaluated in the
            // loop.
            var folderAccess = Dravobex.ContentCentral.BusinessObjects.CatalogBrowser.BuildFolderAccessMap(
                System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(directChildren, df => df.DocFolder)),
                user, docPropsSettings, userIsAdministrator);
            var folderCreatorAccess = Dravobex.ContentCentral.BusinessObjects.CatalogBrowser.BuildFolderCreatorAccessMap(
                System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(directChildren, df => df.DocFolder)),
                user, folderSettings);
            foreach (DocumentFolder df in directChildren)
            {
                if (!Dravobex.ContentCentral.BusinessObjects.CatalogBrowser.ShouldShowFolder(df.DocFolder, ref subFoldersAndAllParentFolders,
                        ref creatorPermissionCache, ref docTypePermissionCache, user, docPropsSettings,
                        folderSettings, userIsAdministrator, folderAccess, folderCreatorAccess, df))
                    continue;
                bool hasChildren;
                // A child missing from the map reports HasChildren false.
                hasChildrenMap.TryGetValue(df.DocFolder, out hasChildren);
                folders.Add(new FolderDto
                {
                    Id = DocumentMapper.CreateFolderIdFromPath(catalogId, df.DocFolder),
                    CatalogId = catalogId.ToString(),
                    ParentId = folderId,
                    Name = GetFolderNameFromPath(df.DocFolder),
                    Path = df.DocFolder,
                    HasChildren = hasChildren,
                    DocumentCount = 0,
                    Permissions = folderPermissions
                });
            }
            return folders;
        }

        /// <summary>
        /// Gets documents in a folder.
        /// </summary>
        [HttpGet]
        [Route("contents")]
        public IHttpActionResult GetFolderContents(
            string folderId,
            int pageIndex = 0,
            int pageSize = 50,
            string sortField = null,
            string sortDirection = "asc",
            string filter = null,
            bool includeFieldValues = false)
        {
            try
            {
                // This endpoint also requires user.Id, which the document queries below use.
                var user = GetCurrentUser();
                if (user?.Id == null)
                    return UnauthorizedError("Unauthorized");

                // Parse folder ID
                var parsed = ParseFolderId(folderId);
                // An unparsable ID is rejected before any access check.
                if (parsed == null)
                    return Error("INVALID_FOLDER_ID", "Invalid folder ID", HttpStatusCode.BadRequest);

                Guid catalogId = parsed.Item1;
                string folderPath = parsed.Item2;
                // The product is computed in long so it cannot wrap. Example: pageIndex 10,000,000
                // with pageSize 500 gives 5,000,500,000, which exceeds int.MaxValue and is
                // rejected.
                if (pageIndex < 0 || pageSize < 1 || pageSize > 500 || ((long)(pageIndex + 1) * pageSize) > int.MaxValue)
                    return Error("INVALID_PAGE", "Folder document pages must contain between 1 and 500 rows", HttpStatusCode.BadRequest);

                // Verify catalog access
                if (!UserCanAccessCatalog(user, catalogId))
                    return Success(new FolderContentsDto
                    {
                        FolderId = folderId,
                        Folders = new FolderDto[0],
                        Documents = new DocumentDto[0],
                        TotalCount = 0,
                        PageSize = pageSize,
                        PageIndex = pageIndex
                    });

                var catalog = new Catalog();
                // A missing catalog and a foreign path both produce the same INVALID_FOLDER_ID
                // response.
                if (!catalog.LoadByPrimaryKey(catalogId) || !PathBelongsToCatalog(catalog, folderPath))
                    return Error("INVALID_FOLDER_ID", "Folder does not belong to this catalog", HttpStatusCode.BadRequest);
                DocumentFolder folder;
                // Falls back to the configured root when the exact folder has no row.
                if (!TryResolveBrowseFolder(catalog, folderPath, out folder))
                    return Error("FOLDER_NOT_FOUND", $"Folder not found: {folderPath}", HttpStatusCode.BadRequest);
                // The stored path is used from here on, including for the document path passed to
                // the queries.
                folderPath = folder.DocFolder;

                DocumentFolderCollection subFoldersAndAllParentFolders = null;
                var creatorPermissionCache = new Dictionary<Guid, DocTypePermission>();
                var docTypePermissionCache = new Dictionary<Guid, DocTypePermission>();
                var docPropsSettings = new XmlKeyedSection.DocPropsSettings();
                var folderSettings = new XmlKeyedSection.FolderSettings();
                // Same administrator-flag rule as the browse endpoints.
                bool userIsAdministrator = docPropsSettings.HideFolderWhenNoVisibleFilesWithin
                    && docPropsSettings.EnableFieldForLimitingPermissions && user.IsAdministrator();
                // Access maps cover only this folder, the only path checked.
                var folderPathArray = new[] { folderPath };
                var folderAccess = Dravobex.ContentCentral.BusinessObjects.CatalogBrowser
                    .BuildFolderAccessMap(folderPathArray, user, docPropsSettings, userIsAdministrator);
                var folderCreatorAccess = Dravobex.ContentCentral.BusinessObjects.CatalogBrowser
                    .BuildFolderCreatorAccessMap(folderPathArray, user, folderSettings);
                // Documents are returned only when the folder itself passes the
                // shared folder-visibility policy.
                if (!Dravobex.ContentCentral.BusinessObjects.CatalogBrowser.ShouldShowFolder(
                        folderPath, ref subFoldersAndAllParentFolders, ref creatorPermissionCache,
                        ref docTypePermissionCache, user, docPropsSettings, folderSettings,
                        userIsAdministrator, folderAccess, folderCreatorAccess, folder))
                {
                    // A hidden folder answers like an empty one: zero documents, TotalCount 0, and
                    // the requested paging echoed back.
                    return Success(new FolderContentsDto
                    {
                        FolderId = folderId,
                        Folders = new FolderDto[0],
                        Documents = new DocumentDto[0],
                        TotalCount = 0,
                        PageSize = pageSize,
                        PageIndex = pageIndex
                    });
                }

                // Build the search folder path with a trailing separator, matching
                // the stored document path form.
                var searchFolderPath = folderPath.TrimEnd('\\', '/') + "\\";

                // Fetch documents
                var workQueueSettings = new XmlKeyedSection.WorkQueueSettings();
                // Both HideFromSystem flags go into the count query and the page query alike, so
                // TotalCount and the pages filter the same way.
                var approvalProcessSettings = new XmlKeyedSection.ApprovalProcessSettings();

                // With limiting permissions on, the global limiting field ID and the user's
                // allowed values for it are passed to both queries. With it off, null and an empty
                // array are passed instead.
                Guid? docTypeIdsToIgnore = null;
                string[] docTypeLimitingFieldValues = new string[0];
                if (docPropsSettings.EnableFieldForLimitingPermissions)
                {
                    docTypeIdsToIgnore = docPropsSettings.GlobalDocTypeFieldIdForLimitingPermissions;
                    docTypeLimitingFieldValues = user.UserDocTypePermissionLimitingFieldValueCollectionByUserId
                        .Select(fv => fv.FieldValue).ToArray();
                }

                // Map the CardView sort field to a document-version column.
                var docType = new DocumentVersionFileCB();
                // Taken from the DocumentVersionFileCB entity's es.Source and passed as the
                // id-field argument of LoadByFolderPaged.
                var idField = docType.es.Source;
                // Default sort is BaseName as text; an unknown or missing sortField keeps it.
                string orderByField = "BaseName";
                DocTypeFieldDataType orderByFieldDataType = DocTypeFieldDataType.Text;

                // Only "desc", in any case, sorts descending; any other value, including null,
                // sorts ascending.
                bool sortDesc = string.Equals(sortDirection, "desc", StringComparison.OrdinalIgnoreCase);
                // Maps client field names to columns and their types. Example: "Size" becomes
                // FileSize sorted as Numeric, and "modifiedDate" becomes DocVersionCreatedUtc
                // sorted as Date.
                switch ((sortField ?? string.Empty).ToLowerInvariant())
                {
                    case "doctypename":
                        orderByField = "DocTypeName";
                        break;
                    case "modifieddate":
                        orderByField = "DocVersionCreatedUtc";
                        orderByFieldDataType = DocTypeFieldDataType.Date;
                        break;
                    case "modifiedby":
                        orderByField = "DomainUserName";
                        break;
                    case "size":
                        orderByField = "FileSize";
                        orderByFieldDataType = DocTypeFieldDataType.Numeric;
                        break;
                    case "pagecount":
                        orderByField = "PagesCaptured";
                        orderByFieldDataType = DocTypeFieldDataType.Numeric;
                        break;
                }

                // Only name and doctypename filters survive the parse; see BuildCardViewFilters.
                var agFilters = BuildCardViewFilters(filter);

                // Resolve field columns from the master column info for filter/sort SQL.
                var masterColumns = GridColumn.GetMasterGridColumnInfoByGridType(GridColumn.TypeOfGrid.Search);

                // The count and the page use the same user, path, flags and filters, so TotalCount
                // matches what paging can reach before the catalog check below.
                int totalDocuments;
                DocumentVersionFileCBCollection documents;
                try
                {
                    // Gives TotalCount for the client's pager, independent of page size.
                    totalDocuments = DocumentVersionFileCBCollection.GetCountByFolder(
                        user.Id.Value,
                        null,
                        searchFolderPath,
                        workQueueSettings.HideFromSystem,
                        approvalProcessSettings.HideFromSystem,
                        folderSettings.CheckCreatedByWhenLoadingCatalogList,
                        docTypeIdsToIgnore,
                        docTypeLimitingFieldValues,
                        agFilters,
                        masterColumns);

                    documents = new DocumentVersionFileCBCollection();
                    // The API's pageIndex is zero-based and is passed plus one, so pageIndex 0
                    // with pageSize 50 requests the first 50 rows.
                    documents.LoadByFolderPaged(
                        user.Id.Value,
                        null,
                        searchFolderPath,
                        pageIndex + 1,
                        pageSize,
                        orderByFieldDataType,
                        idField,
                        orderByField,
                        null,
                        sortDesc,
                        workQueueSettings.HideFromSystem,
                        approvalProcessSettings.HideFromSystem,
                        folderSettings.CheckCreatedByWhenLoadingCatalogList,
                        docTypeIdsToIgnore,
                        docTypeLimitingFieldValues,
                        agFilters,
                        masterColumns);
                }
                catch (Exception queryEx)
                {
                    // Unlike the outer handler, a query failure returns the exception message to
                    // the client with DOC_QUERY_ERROR.
                    return Error("DOC_QUERY_ERROR", $"Error querying documents: {queryEx.Message}", HttpStatusCode.BadRequest);
                }

                // Map documents to DTOs
                var readableDocuments = new List<DocumentVersionFileCB>();
                // Keeps rows that carry version, document and catalog IDs and belong to the
                // requested catalog. Rows from another catalog are dropped here, so Documents can
                // be shorter than the page while TotalCount is unchanged.
                foreach (var d in documents)
                {
                    if (d.DocumentVersionId.HasValue && d.DocumentId.HasValue && d.CatalogId.HasValue && d.CatalogId.Value == catalogId)
                    {
                        readableDocuments.Add(d);
                    }
                }

                var documentIds = readableDocuments.Where(r => r.DocumentId.HasValue)
                    .Select(r => r.DocumentId.Value).ToList();
                // One batched load for the page's documents, keyed by document ID.
                var cachedDocuments = LoadDocumentsByIds(documentIds);
                var cacheReadableDocuments = new List<Document>();
                var cacheReadableVersionIds = new List<Guid?>();
                // Rows whose document did not load are skipped. The two lists grow together, so
                // index i in the version list belongs to index i in the document list.
                foreach (var d in readableDocuments)
                {
                    Document cached;
                    if (d.DocumentId.HasValue && cachedDocuments.TryGetValue(d.DocumentId.Value, out cached)
                        && cached.Id.HasValue)
                    {
                        cacheReadableDocuments.Add(cached);
                        cacheReadableVersionIds.Add(d.DocumentVersionId);
                    }
                }
                var mappedDocs = new List<DocumentDto>();
                // Shared lookup data built once for the page, so mapping each document below does
                // not query again.
                var docBatch = DocumentMapperBatch.Build(cacheReadableDocuments, user.Id.Value,
                    includeFieldValues);
                for (int i = 0; i < cacheReadableDocuments.Count; i++)
                {
                    // Each DTO gets its source version ID and the Search grid type, pairing the
                    // document with the version row that listed it.
                    mappedDocs.Add(DocumentMapper.MapToDtoWithFields(cacheReadableDocuments[i], user.Id.Value, includeFieldValues,
                        legacyContentLocation: GridColumn.TypeOfGrid.Search,
                        legacyContentItemId: cacheReadableVersionIds[i],
                        batch: docBatch));
                }

                // Folders is empty on purpose; the tree endpoints supply subfolders.
                var result = new FolderContentsDto
                {
                    FolderId = folderId,
                    Folders = new FolderDto[0], // Subfolders not included in document response
                    Documents = mappedDocs.ToArray(),
                    TotalCount = totalDocuments,
                    PageSize = pageSize,
                    PageIndex = pageIndex
                };

                return Success(result);
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("FOLDER_CONTENTS_ERROR", "Failed to load folder contents", HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// AG-Grid infinite-row-model folder document endpoint. Returns documents only;
        /// the client already has folders from the separate tree endpoint.
        /// </summary>
        [HttpPost]
        [Route("infinite")]
        public IHttpActionResult GetFolderContentsInfinite([FromBody] FolderInfiniteRequest request)
        {
            // AG-Grid window variant of GetFolderContents, with the same access checks. It differs
            // in taking a row range, translating AG-Grid filter and sort models, and supporting
            // sort by document-type field.
            try
            {
                var user = GetCurrentUser();
                if (user?.Id == null) return UnauthorizedError("Unauthorized");
                // A body is required; the folder ID is the only mandatory field.
                if (request == null || string.IsNullOrEmpty(request.FolderId))
                    return Error("INVALID_REQUEST", "Folder ID is required", HttpStatusCode.BadRequest);
                var parsedFolder = ParseFolderId(request.FolderId);
                if (parsedFolder == null) return Error("INVALID_FOLDER_ID", "Invalid folder ID", HttpStatusCode.BadRequest);
                Guid catalogId = parsedFolder.Item1;
                string folderPath = parsedFolder.Item2;
                // Window rules: StartRow at least 0 and EndRow - StartRow from 1 to 500. Example:
                // StartRow 100 with EndRow 600 is allowed, and EndRow 601 is not.
                if (request.StartRow < 0 || request.EndRow < request.StartRow
                    || request.EndRow - request.StartRow < 1 || request.EndRow - request.StartRow > 500)
                    return Error("INVALID_PAGE", "Folder document windows must contain between 1 and 500 rows",
                        HttpStatusCode.BadRequest);
                // No access returns an empty window whose EndRow equals StartRow, so the grid sees
                // no rows.
                if (!UserCanAccessCatalog(user, catalogId)) return Success(
                    new FolderInfiniteResponse { Rows = new FolderInfiniteRow[0], TotalCount = 0,
                        FolderCount = 0, StartRow = request.StartRow, EndRow = request.StartRow });
                var catalog = new Catalog();
                if (!catalog.LoadByPrimaryKey(catalogId) || !PathBelongsToCatalog(catalog, folderPath))
                    return Error("INVALID_FOLDER_ID", "Folder does not belong to this catalog", HttpStatusCode.BadRequest);
                DocumentFolder folder;
                if (!TryResolveBrowseFolder(catalog, folderPath, out folder))
                    return Error("FOLDER_NOT_FOUND", "Folder not found", HttpStatusCode.BadRequest);
                // The stored folder path drives both the visibility check and the document
                // queries.
                folderPath = folder.DocFolder;

                DocumentFolderCollection subFoldersAndAllParentFolders = null;
                var creatorPermissionCache = new Dictionary<Guid, DocTypePermission>();
                var docTypePermissionCache = new Dictionary<Guid, DocTypePermission>();
                var folderSettings = new XmlKeyedSection.FolderSettings();
                var docPropsSettings = new XmlKeyedSection.DocPropsSettings();
                bool userIsAdministratorInfinite = docPropsSettings.HideFolderWhenNoVisibleFilesWithin
                    && docPropsSettings.EnableFieldForLimitingPermissions && user.IsAdministrator();
                // Access maps cover only this folder.
                var folderPathArray = new[] { folderPath };
                var folderAccess = Dravobex.ContentCentral.BusinessObjects.CatalogBrowser
                    .BuildFolderAccessMap(folderPathArray, user, docPropsSettings, userIsAdministratorInfinite);
                var folderCreatorAccess = Dravobex.ContentCentral.BusinessObjects.CatalogBrowser
                    .BuildFolderCreatorAccessMap(folderPathArray, user, folderSettings);
                // Documents are returned only when the folder itself passes the
                // folder-level visibility check.
                if (!Dravobex.ContentCentral.BusinessObjects.CatalogBrowser.ShouldShowFolder(
                        folderPath, ref subFoldersAndAllParentFolders, ref creatorPermissionCache,
                        ref docTypePermissionCache, user, docPropsSettings, folderSettings,
                        userIsAdministratorInfinite, folderAccess, folderCreatorAccess, folder))
                    return Success(new FolderInfiniteResponse { Rows = new FolderInfiniteRow[0],
                        TotalCount = 0, FolderCount = 0, StartRow = request.StartRow, EndRow = request.StartRow });
                // Document paths are matched in their stored form with one trailing backslash.
                var searchFolderPath = folderPath.TrimEnd('\\', '/') + "\\";
                var workQueueSettings = new XmlKeyedSection.WorkQueueSettings();
                var approvalProcessSettings = new XmlKeyedSection.ApprovalProcessSettings();
                // Loaded as a list and extended below, so document-type field filters can be
                // resolved in the queries.
                var masterColumns = GridColumn.GetMasterGridColumnInfoByGridType(GridColumn.TypeOfGrid.Search);

                // Server-side filter model -> ColumnFilters2. Resolve the data types of
                // document type field filters first so date and numeric filters are typed.
                var filterTypeOverrides = new Dictionary<string, GridColumn.TypeOfData>();
                // First pass: a "field_{guid}" key takes its filter type from the field's
                // DataType. numeric and currency become Numeric, date and datetime become Date,
                // and anything else is Text. Keys without the prefix, with a bad Guid or with an
                // unknown field are left to the translator's defaults.
                if (request.FilterModel != null)
                {
                    foreach (var kvp in request.FilterModel)
                    {
                        string key = kvp.Key;
                        const string prefix = "field_";
                        if (!key.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)) continue;
                        string id = key.Substring(prefix.Length);
                        if (!Guid.TryParse(id, out Guid fieldId)) continue;
                        var dtf = new DocTypeField();
                        if (!dtf.LoadByPrimaryKey(fieldId)) continue;
                        var ty = GridColumn.TypeOfData.Text;
                        if (!string.IsNullOrEmpty(dtf.DataType))
                        {
                            var dt = dtf.DataType.ToLowerInvariant();
                            if (dt == "numeric" || dt == "currency") ty = GridColumn.TypeOfData.Numeric;
                            else if (dt == "date" || dt == "datetime") ty = GridColumn.TypeOfData.Date;
                        }
                        filterTypeOverrides[key] = ty;
                    }
                }

                // The overrides make date and numeric field filters translate with the right type
                // instead of as text.
                var agFilters = AgGridFilterTranslator.ToColumnFilters(request.FilterModel, null, filterTypeOverrides);

                // Second pass: registers a DocType column for each "field_" filter so the count
                // and range queries can resolve it. The type comes from the translated filter
                // whose ColumnKey is "dtf_" plus the field name, or Text when none matched.
                if (request.FilterModel != null)
                {
                    foreach (var kvp in request.FilterModel)
                    {
                        string key = kvp.Key;
                        const string prefix = "field_";
                        if (!key.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)) continue;
                        string id = key.Substring(prefix.Length);
                        if (!Guid.TryParse(id, out Guid fieldId)) continue;
                        var dtf = new DocTypeField();
                        if (!dtf.LoadByPrimaryKey(fieldId)) continue;
                        string columnKey = "dtf_" + dtf.Name;
                        var matched = agFilters.FirstOrDefault(f => f.ColumnKey == columnKey);
                        GridColumn.TypeOfData ty = matched != null ? matched.DataType : GridColumn.TypeOfData.Text;
                        masterColumns.Add(new GridColumn.ColumnInfo(
                            GridColumn.TypeOfField.DocType, dtf.Name, ty, null, null, null));
                    }
                }

                // Returns the sort column, its data name, its type, an optional document-type
                // field ID and the direction.
                var (orderByField, orderByFieldDataName, orderByFieldDataType, orderByDocTypeFieldId, sortDesc)
                    = AgGridSortTranslator.GetSortParameters(request.SortModel, null);

                // Resolve dtf sort keys to DB column names and set orderByFieldDataType from the field metadata.
                string dbSortFieldName = null;
                // When sorting by a document-type field, the field's name becomes the database
                // sort column and its DataTypeEnum replaces the translated type. An unknown field
                // leaves the translated values untouched.
                if (!string.IsNullOrEmpty(orderByDocTypeFieldId) && Guid.TryParse(orderByDocTypeFieldId, out Guid sortDtfId))
                {
                    var dtf = new DocTypeField();
                    if (dtf.LoadByPrimaryKey(sortDtfId))
                    {
                        dbSortFieldName = dtf.Name;
                        orderByFieldDataType = dtf.DataTypeEnum;
                    }
                }

                // Same limiting-permission inputs as GetFolderContents, passed to both the count
                // and the range query.
                Guid? docTypeIdsToIgnore = null;
                string[] docTypeLimitingFieldValues = new string[0];
                if (docPropsSettings.EnableFieldForLimitingPermissions)
                {
                    docTypeIdsToIgnore = docPropsSettings.GlobalDocTypeFieldIdForLimitingPermissions;
                    docTypeLimitingFieldValues = user.UserDocTypePermissionLimitingFieldValueCollectionByUserId
                        .Select(fv => fv.FieldValue).ToArray();
                }

                // Total matches before the catalog filter below; the grid uses it to size its
                // scroll range.
                int totalDocuments = DocumentVersionFileCBCollection.GetCountByFolder(
                    user.Id.Value, null, searchFolderPath,
                    workQueueSettings.HideFromSystem, approvalProcessSettings.HideFromSystem,
                    folderSettings.CheckCreatedByWhenLoadingCatalogList,
                    docTypeIdsToIgnore, docTypeLimitingFieldValues, agFilters, masterColumns);

                int startIndex = request.StartRow;
                int endIndex = request.EndRow;
                // Validation above guarantees at least 1 and at most 500.
                int docLimit = endIndex - startIndex;

                var rows = new List<FolderInfiniteRow>();
                if (docLimit > 0)
                {
                    var documents = new DocumentVersionFileCBCollection();
                    // Translated to a one-based range: StartRow 0 with EndRow 50 is passed as 1
                    // and 50.
                    documents.LoadByFolderRange(
                        user.Id.Value, null, searchFolderPath,
                        startIndex + 1, endIndex, orderByFieldDataType, orderByField,
                        orderByFieldDataName, dbSortFieldName, sortDesc,
                        workQueueSettings.HideFromSystem, approvalProcessSettings.HideFromSystem,
                        folderSettings.CheckCreatedByWhenLoadingCatalogList,
                        docTypeIdsToIgnore, docTypeLimitingFieldValues, agFilters, masterColumns);

                    // Same catalog filter as the paged endpoint; dropped rows shorten the window
                    // without changing TotalCount.
                    var readableDocuments = new List<DocumentVersionFileCB>();
                    foreach (var d in documents)
                    {
                        if (d.DocumentVersionId.HasValue && d.DocumentId.HasValue
                            && d.CatalogId.HasValue && d.CatalogId.Value == catalogId)
                        {
                            readableDocuments.Add(d);
                        }
                    }

                    var docIds = readableDocuments.Where(r => r.DocumentId.HasValue)
                        .Select(r => r.DocumentId.Value).ToList();
                    // One batched document load for the window.
                    var cacheDocs = LoadDocumentsByIds(docIds);
                    var cacheReadableDocs = new List<Document>();
                    var cacheReadableVersionIds = new List<Guid?>();
                    // Keeps the document and version lists index-aligned for the mapping loop.
                    foreach (var d in readableDocuments)
                    {
                        Document cached;
                        if (d.DocumentId.HasValue && cacheDocs.TryGetValue(d.DocumentId.Value, out cached)
                            && cached.Id.HasValue)
                        {
                            cacheReadableDocs.Add(cached);
                            cacheReadableVersionIds.Add(d.DocumentVersionId);
                        }
                    }

                    // Built once per window, so mapping each row below does not query again.
                    var docBatch = DocumentMapperBatch.Build(cacheReadableDocs, user.Id.Value,
                        request.IncludeFieldValues);
                    for (int i = 0; i < cacheReadableDocs.Count; i++)
                    {
                        var dto = DocumentMapper.MapToDtoWithFields(
                            cacheReadableDocs[i], user.Id.Value, request.IncludeFieldValues,
                            legacyContentLocation: GridColumn.TypeOfGrid.Search,
                            legacyContentItemId: cacheReadableVersionIds[i],
                            batch: docBatch);
                        // Every row here is a document; FolderInfiniteRow also allows other row
                        // types, which this endpoint does not produce.
                        rows.Add(new FolderInfiniteRow { RowType = "document", Document = dto });
                    }
                }

                // EndRow reports StartRow plus the rows actually returned, so rows dropped by the
                // filters shrink it. FolderCount is 0 because folders come from the tree
                // endpoints.
                var response = new FolderInfiniteResponse
                {
                    Rows = rows.ToArray(),
                    TotalCount = totalDocuments,
                    FolderCount = 0,
                    StartRow = request.StartRow,
                    EndRow = request.StartRow + rows.Count
                };
                return Success(response);
            }
            catch (Exception ex)
            {
                LogException(ex);
                // The client gets the generic message registered for FOLDER_CONTENTS_ERROR, not
                // the exception text.
                return Error("FOLDER_CONTENTS_ERROR", Dravobex.ContentCentral.BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("FOLDER_CONTENTS_ERROR"), HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Creates a new folder.
        /// </summary>
        [HttpPost]
        [Route("")]
        public IHttpActionResult CreateFolder([FromBody] CreateFolderRequest request)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                // Name and parent are both required; the name is checked first.
                if (request == null || string.IsNullOrWhiteSpace(request.Name))
                    return Error("INVALID_REQUEST", "Folder name is required", HttpStatusCode.BadRequest);

                // Accept only a single child folder name.
                var folderName = request.Name.Trim();
                // Rejects ".", "..", names ending in a dot, and any invalid file-name character,
                // which includes path separators. Example: "Reports/Q1" is refused, so a name
                // cannot reach outside the parent.
                if (folderName == "." || folderName == ".." || folderName.EndsWith(".")
                    || folderName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                {
                    return Error("INVALID_REQUEST", "Enter a valid folder name without path separators",
                        HttpStatusCode.BadRequest);
                }

                // Parse parent folder ID
                var parsed = ParseFolderId(request.ParentId);
                // An unparsable parent ID is rejected before any permission lookup.
                if (parsed == null)
                    return Error("INVALID_PARENT_ID", "Invalid parent folder ID", HttpStatusCode.BadRequest);

                Guid catalogId = parsed.Item1;
                string parentPath = parsed.Item2;

                // Check permission to add folders in this catalog
                bool canCreateInCatalog =
                    user.HasSpecifiedPermissionForAnyDocTypeInCatalog("AllowDocAdd", catalogId, true) ||
                    user.HasSpecifiedPermissionForAnyDocTypeInCatalog("AllowDocEdit", catalogId, true) ||
                    user.HasSpecifiedPermissionForAnyDocTypeInCatalog("AllowDocMetaEdit", catalogId, true);

                // Add, edit or meta-edit on any document type in the catalog allows folder
                // creation.
                if (!canCreateInCatalog)
                    return ForbiddenError("You do not have permission to create folders in this catalog");

                // The parent path must belong to the catalog named in the ID.
                if (!CatalogOwnsPath(catalogId, parentPath))
                    return Error("INVALID_PARENT_ID", "Invalid parent folder ID", HttpStatusCode.BadRequest);

                var catalog = new Catalog();
                DocumentFolder parentFolder;
                // A missing catalog or an unresolvable parent both report FOLDER_NOT_FOUND.
                if (!catalog.LoadByPrimaryKey(catalogId) || !TryResolveBrowseFolder(catalog, parentPath, out parentFolder))
                    return Error("FOLDER_NOT_FOUND", "Parent folder not found", HttpStatusCode.BadRequest);
                // The new folder is placed under the resolved stored path, not the raw decoded
                // one.
                parentPath = parentFolder.DocFolder;

                string newFolderPath = Path.Combine(parentPath, folderName);

                // Check if folder already exists
                if (Directory.Exists(newFolderPath))
                    return Error("FOLDER_EXISTS", $"A folder named '{request.Name}' already exists in this location", HttpStatusCode.BadRequest);

                // Rows are stored with one trailing backslash; the returned ID and Path use the
                // same form.
                var newFolderPathWithSlash = newFolderPath.TrimEnd('\\', '/') + "\\";

                // The row, with any missing parent rows, is written before the directory is
                // created. If CreateDirectory throws, tx.Complete is skipped.
                using (var tx = new Dravobex.ContentCentral.BusinessObjects.DatabaseTransactionScope())
                {
                    // Create the folder row and its parents, then the physical folder
                    DocumentFolder.AddFolderAndParents(newFolderPathWithSlash, null);
                    Directory.CreateDirectory(newFolderPath);
                    tx.Complete();
                }

                // Get permissions for the new folder
                var folderPermissions = GetFolderPermissions(user, catalogId, false);

                // HasChildren is false because the folder was just created.
                var newFolder = new FolderDto
                {
                    Id = DocumentMapper.CreateFolderIdFromPath(catalogId, newFolderPathWithSlash),
                    CatalogId = catalogId.ToString(),
                    ParentId = request.ParentId,
                    Name = folderName,
                    Path = newFolderPathWithSlash,
                    HasChildren = false,
                    DocumentCount = 0,
                    Permissions = folderPermissions
                };

                return Success(newFolder);
            }
            catch (Exception ex)
            {
                LogException(ex);
                // An existing folder is reported earlier as FOLDER_EXISTS; other failures land
                // here.
                return Error("FOLDER_CREATE_ERROR", "Failed to create folder", HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Renames a folder.
        /// </summary>
        [HttpPut]
        [Route("rename")]
        public IHttpActionResult RenameFolder([FromBody] RenameFolderRequest request)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                // The new name is checked before the folder ID.
                if (request == null || string.IsNullOrWhiteSpace(request.Name))
                    return Error("INVALID_REQUEST", "New folder name is required", HttpStatusCode.BadRequest);

                // Accept only a single folder name for the renamed folder.
                var trimmedName = request.Name.Trim();
                // Same name rules as CreateFolder: no ".", "..", trailing dot or invalid file-name
                // characters.
                if (trimmedName == "." || trimmedName == ".." || trimmedName.EndsWith(".")
                    || request.Name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                {
                    return Error("INVALID_REQUEST", "Enter a valid folder name without path separators",
                        HttpStatusCode.BadRequest);
                }

                // The folder ID is required for rename.
                if (string.IsNullOrWhiteSpace(request.FolderId))
                    return Error("INVALID_REQUEST", "Folder ID is required", HttpStatusCode.BadRequest);

                var parsed = ParseFolderId(request.FolderId);
                if (parsed == null)
                    return Error("INVALID_FOLDER_ID", "Invalid folder ID", HttpStatusCode.BadRequest);

                Guid catalogId = parsed.Item1;
                // Trailing separators are removed so GetDirectoryName returns the real parent
                // rather than the folder itself.
                string oldFolderPath = parsed.Item2.TrimEnd('\\', '/');
                // Example: C:\Docs\HR gives parent C:\Docs, and a rename to People targets
                // C:\Docs\People.
                string parentPath = Path.GetDirectoryName(oldFolderPath);
                string newFolderPath = Path.Combine(parentPath, request.Name);

                // Check permission to rename in this catalog
                bool canRenameInCatalog =
                    user.HasSpecifiedPermissionForAnyDocTypeInCatalog("AllowDocEdit", catalogId, true) ||
                    user.HasSpecifiedPermissionForAnyDocTypeInCatalog("AllowDocMetaEdit", catalogId, true);

                // Rename needs edit or meta-edit rights; add rights alone are not enough, unlike
                // create.
                if (!canRenameInCatalog)
                    return ForbiddenError("You do not have permission to rename folders in this catalog");

                // Load the tracked folder row by its stored path.
                if (!CatalogOwnsPath(catalogId, oldFolderPath))
                    return Error("INVALID_FOLDER_ID", "Invalid folder ID", HttpStatusCode.BadRequest);
                // Tries the stored trailing-backslash form first, then the bare path.
                string folderRow = oldFolderPath.TrimEnd('\\', '/') + "\\";
                var trackedFolder = new DocumentFolder();
                if (!trackedFolder.LoadByFolder(folderRow) && !trackedFolder.LoadByFolder(oldFolderPath))
                    return Error("FOLDER_NOT_FOUND", "Folder not found in database", HttpStatusCode.BadRequest);

                // Rename physical folder (if it exists)
                if (Directory.Exists(oldFolderPath) && oldFolderPath != newFolderPath)
                {
                    // The directory is moved only when it exists and the target differs. A folder
                    // that exists only as a row is renamed in the database alone.
                    Directory.Move(oldFolderPath, newFolderPath);
                }

                // The prefix match below uses the trailing-backslash form, so C:\Docs\HR\ cannot
                // match a sibling such as C:\Docs\HRArchive\.
                var oldBase = folderRow;
                var newBase = newFolderPath.TrimEnd('\\', '/') + "\\";
                // The old depth bounds the subfolder query and the HasChildren count after the
                // rename.
                int folderDepth = trackedFolder.FolderDepth.GetValueOrDefault();

                using (var tx = new Dravobex.ContentCentral.BusinessObjects.DatabaseTransactionScope())
                {
                    // Update the folder row
                    trackedFolder.DocFolder = newBase;
                    // The folder row is saved before its subfolders, inside the same transaction.
                    trackedFolder.Save();

                    // Update all subfolder rows
                    var subFolders = DocumentFolderCollection.GetSubFolderEntities(oldBase, folderDepth, true);
                    // Rewrites each descendant's prefix. Example: old C:\Docs\HR\ and new
                    // C:\Docs\People\ turn C:\Docs\HR\Plans\ into C:\Docs\People\Plans\.
                    foreach (DocumentFolder df in subFolders)
                    {
                        var stored = df.DocFolder;
                        if (stored.StartsWith(oldBase, StringComparison.OrdinalIgnoreCase))
                        {
                            df.DocFolder = newBase + stored.Substring(oldBase.Length);
                        }
                    }

                    // Saves the collection only when there is something to write.
                    if (subFolders.Count > 0)
                    {
                        subFolders.Save();
                    }
                    tx.Complete();
                }

                var folderPermissions = GetFolderPermissions(user, catalogId, false);

                // Path and ID use the new path without a trailing separator, and ParentId is
                // rebuilt from the old parent path.
                var renamedFolder = new FolderDto
                {
                    Id = DocumentMapper.CreateFolderIdFromPath(catalogId, newFolderPath),
                    CatalogId = catalogId.ToString(),
                    ParentId = DocumentMapper.CreateFolderIdFromPath(catalogId, parentPath),
                    Name = request.Name,
                    Path = newFolderPath,
                    HasChildren = DocumentFolderCollection.GetSubFolderCount(newFolderPath, folderDepth) > 0,
                    DocumentCount = 0,
                    Permissions = folderPermissions
                };

                return Success(renamedFolder);
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("FOLDER_RENAME_ERROR", "Failed to rename folder", HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Checks whether a folder can be deleted without performing the deletion.
        /// Returns <c>canDelete</c> when the folder is removable; otherwise returns a
        /// structured error explaining why.
        /// </summary>
        [HttpPost]
        [Route("can-delete")]
        public IHttpActionResult CanDeleteFolder([FromBody] DeleteFolderRequest request)
        {
            // Runs only the shared validation, so the client learns whether a delete would be
            // accepted without changing anything.
            try
            {
                var validationError = ValidateFolderDeletion(request);
                if (validationError != null)
                    return validationError;

                // Reached only when ValidateFolderDeletion returned null.
                return Success(new { canDelete = true });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("FOLDER_DELETE_ERROR", Dravobex.ContentCentral.BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("FOLDER_DELETE_ERROR"), HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Deletes a folder after the same validation used by <see cref="CanDeleteFolder"/>.
        /// </summary>
        [HttpPost]
        [Route("delete")]
        public IHttpActionResult DeleteFolder([FromBody] DeleteFolderRequest request)
        {
            try
            {
                // Delete repeats every check from CanDeleteFolder, so a stale "can delete" answer
                // cannot skip them.
                var validationError = ValidateFolderDeletion(request);
                if (validationError != null)
                    return validationError;

                // Validation already parsed this ID, so the result is non-null here.
                var parsed = ParseFolderId(request.FolderId);
            string folderPath = parsed.Item2;
            string normalizedFolder = folderPath.TrimEnd('\\', '/');
            string folderRow = normalizedFolder + "\\";

            // Delete the folder row, then the physical folder if it still exists.
            var folderToDelete = new DocumentFolder();
            // Only the trailing-backslash row form is looked up; a folder may exist on disk
            // without a row.
            bool rowExists = folderToDelete.LoadByFolder(folderRow);

            // The row is marked deleted and saved, then the directory is removed non-recursively,
            // so the removal succeeds only on an empty directory. If it throws, tx.Complete is
            // skipped.
            using (var tx = new Dravobex.ContentCentral.BusinessObjects.DatabaseTransactionScope())
            {
                if (rowExists)
                {
                    folderToDelete.MarkAsDeleted();
                    folderToDelete.Save();
                }

                if (Directory.Exists(normalizedFolder))
                {
                    Directory.Delete(normalizedFolder, false);
                }
                tx.Complete();
            }

                // Reports success even when neither a row nor a directory existed, once validation
                // passed.
                return Success(new { success = true });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("FOLDER_DELETE_ERROR", Dravobex.ContentCentral.BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("FOLDER_DELETE_ERROR"), HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Validation shared by <see cref="DeleteFolder"/> and <see cref="CanDeleteFolder"/>.
        /// Returns null when the folder may be deleted.
        /// </summary>
        private IHttpActionResult ValidateFolderDeletion(DeleteFolderRequest request)
        {
            // Checks run in a fixed order: user, request, ID, catalog, root status, permission,
            // ownership, database children, documents, disk entries, workflows. The first failure
            // decides the response.
            var user = GetCurrentUser();
            if (user == null)
                return UnauthorizedError("Unauthorized");

            if (request == null || string.IsNullOrWhiteSpace(request.FolderId))
                return Error("INVALID_REQUEST", "Folder ID is required", HttpStatusCode.BadRequest);

            var parsed = ParseFolderId(request.FolderId);
            if (parsed == null)
                return Error("INVALID_FOLDER_ID", "Invalid folder ID", HttpStatusCode.BadRequest);

            Guid catalogId = parsed.Item1;
            string folderPath = parsed.Item2;
            string normalizedFolder = folderPath.TrimEnd('\\', '/');
            // Same trailing-backslash row form as the delete.
            string folderRow = normalizedFolder + "\\";

            var catalog = new Catalog();
            if (!catalog.LoadByPrimaryKey(catalogId))
                return NotFoundError("Catalog not found");

            // A catalog root folder mapped in CatalogFolderToCatalog cannot be removed.
            var rootFolders = catalog.CatalogFolderToCatalogCollectionByCatalogId;
            bool isCatalogContentRoot = false;
            bool isSingleRootCatalog = false;
            // Compares with trailing separators trimmed and case ignored, so "C:\Docs\" matches a
            // root stored as "C:\docs".
            foreach (var rf in rootFolders)
            {
                string rootPath = rf.Folder.TrimEnd('\\', '/');
                if (string.Equals(rootPath, normalizedFolder, StringComparison.OrdinalIgnoreCase))
                {
                    isCatalogContentRoot = true;
                    // A match in a one-root catalog means deleting it would empty the catalog, so
                    // it is reported as CANNOT_DELETE_CATALOG. Matches in multi-root catalogs get
                    // CANNOT_DELETE_ROOT_FOLDER.
                    isSingleRootCatalog = rootFolders.Count == 1;
                    break;
                }
            }
            if (isSingleRootCatalog)
                return Error("CANNOT_DELETE_CATALOG", "Catalog cannot be removed", HttpStatusCode.BadRequest);
            if (isCatalogContentRoot)
                return Error("CANNOT_DELETE_ROOT_FOLDER", "Catalog has multiple root folders. Select a sub-folder instead.", HttpStatusCode.BadRequest);

            // Delete rights on any document type in the catalog are required.
            if (!user.HasSpecifiedPermissionForAnyDocTypeInCatalog(
                    "AllowDocDelete", catalogId, false))
            {
                return ForbiddenError("You do not have permission to remove a folder");
            }

            // The ownership check is made after the root and permission checks.
            if (!PathBelongsToCatalog(catalog, folderPath))
                return Error("INVALID_FOLDER_ID", "Invalid folder ID", HttpStatusCode.BadRequest);

            var folderToDelete = new DocumentFolder();
            bool rowExists = folderToDelete.LoadByFolder(folderRow);
            // Without a row the depth is derived from the path itself, so the subfolder count
            // below still has a depth to query with.
            int folderDepth = rowExists ? folderToDelete.FolderDepth.GetValueOrDefault() : DocumentFolder.GetFolderDepth(folderRow);

            // Emptiness checks: sub-folders, documents, and entries on disk.
            if (DocumentFolderCollection.GetSubFolderCount(folderRow, folderDepth) > 0)
                return Error("FOLDER_NOT_EMPTY", "Cannot remove folder, as it contains sub-folders or files", HttpStatusCode.BadRequest);

            // Rows carrying documents block deletion even when the disk folder is empty.
            if (rowExists && folderToDelete.HasDocuments())
                return Error("FOLDER_NOT_EMPTY", "Cannot remove folder, as it contains sub-folders or files", HttpStatusCode.BadRequest);

            // Any file or directory left on disk blocks deletion, even without database rows.
            if (Directory.Exists(normalizedFolder) &&
                Directory.GetFileSystemEntries(normalizedFolder).Length > 0)
            {
                return Error("FOLDER_NOT_EMPTY_ON_SERVER", "Cannot remove folder, as it contains sub-folders or files on the server", HttpStatusCode.BadRequest);
            }

            // Workflow check, applied only when the folder has a database row.
            if (rowExists)
            {
                // Only folders with rows can be referenced by workflow actions, so the count uses
                // the row's Id.
                int workflowCount = WorkflowActionCollection.GetCountByDocumentFolder(folderToDelete.Id.Value);
                if (workflowCount > 0)
                    return Error("FOLDER_IN_USE", "Cannot remove folder, as it is being used in a workflow action", HttpStatusCode.BadRequest);
            }

            // Null signals to both callers that deletion may proceed.
            return null;
        }

        /// <summary>
        /// Moves a folder to a new parent within the same catalog.
        /// </summary>
        [HttpPost]
        [Route("move")]
        public IHttpActionResult MoveFolder([FromBody] MoveFolderRequest request)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                // New parent and folder are both required, each with its own message.
                if (request == null || string.IsNullOrWhiteSpace(request.NewParentId))
                    return Error("INVALID_REQUEST", "New parent folder ID is required", HttpStatusCode.BadRequest);

                if (string.IsNullOrWhiteSpace(request.FolderId))
                    return Error("INVALID_REQUEST", "Folder ID is required", HttpStatusCode.BadRequest);

                var oldParsed = ParseFolderId(request.FolderId);
                if (oldParsed == null)
                    return Error("INVALID_FOLDER_ID", "Invalid folder ID", HttpStatusCode.BadRequest);

                var newParentParsed = ParseFolderId(request.NewParentId);
                if (newParentParsed == null)
                    return Error("INVALID_PARENT_ID", "Invalid new parent folder ID", HttpStatusCode.BadRequest);

                Guid catalogId = oldParsed.Item1;
                string oldPath = oldParsed.Item2;
                string newParentPath = newParentParsed.Item2;
                string folderName = GetFolderNameFromPath(oldPath);
                // The moved folder keeps its name. Example: moving C:\Docs\HR under C:\Archive
                // targets C:\Archive\HR.
                string newPath = Path.Combine(newParentPath, folderName);

                // Verify same catalog
                if (catalogId != newParentParsed.Item1)
                    return Error("CROSS_CATALOG_MOVE", "Cannot move folders between catalogs", HttpStatusCode.BadRequest);

                // Cannot move a folder into itself or a subfolder
                if (newParentPath.StartsWith(oldPath, StringComparison.OrdinalIgnoreCase))
                    return Error("INVALID_DESTINATION", "Cannot move a folder into itself or a subfolder", HttpStatusCode.BadRequest);

                // Check permission
                bool canMove =
                    user.HasSpecifiedPermissionForAnyDocTypeInCatalog("AllowDocEdit", catalogId, true) ||
                    user.HasSpecifiedPermissionForAnyDocTypeInCatalog("AllowDocMetaEdit", catalogId, true);

                // Moving needs edit or meta-edit rights, the same as rename.
                if (!canMove)
                    return ForbiddenError("You do not have permission to move folders in this catalog");

                var moveCatalog = new Catalog();
                // The folder and its new parent must both lie within the catalog's configured
                // folders.
                if (!moveCatalog.LoadByPrimaryKey(catalogId) || !PathBelongsToCatalog(moveCatalog, oldPath) || !PathBelongsToCatalog(moveCatalog, newParentPath))
                    return Error("INVALID_FOLDER_ID", "Invalid folder ID", HttpStatusCode.BadRequest);

                // Check destination doesn't already have a folder with the same name
                if (Directory.Exists(newPath))
                    return Error("FOLDER_EXISTS", "A folder with this name already exists in the destination", HttpStatusCode.BadRequest);

                // Move physical folder (if it exists)
                if (Directory.Exists(oldPath) && oldPath != newPath)
                {
                    // Delegates the move to DocumentFolderCollection.RenameFolder with the catalog
                    // ID. It is called only when the old directory exists on disk and the paths
                    // differ.
                    DocumentFolderCollection.RenameFolder(oldPath, newPath, catalogId);
                }

                // Compute new depth after move
                var folderMoved = new DocumentFolder();
                int newDepth = 0;
                // The depth comes from the row at the new path when one loads, otherwise 0, and
                // feeds the HasChildren count.
                if (folderMoved.LoadByFolder(newPath))
                {
                    newDepth = folderMoved.FolderDepth.GetValueOrDefault();
                }

                var folderPermissions = GetFolderPermissions(user, catalogId, false);

                // ParentId echoes the request's new parent ID unchanged.
                var movedFolder = new FolderDto
                {
                    Id = DocumentMapper.CreateFolderIdFromPath(catalogId, newPath),
                    CatalogId = catalogId.ToString(),
                    ParentId = request.NewParentId,
                    Name = folderName,
                    Path = newPath,
                    HasChildren = DocumentFolderCollection.GetSubFolderCount(newPath, newDepth) > 0,
                    DocumentCount = 0,
                    Permissions = folderPermissions
                };

                return Success(movedFolder);
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("FOLDER_MOVE_ERROR", "Failed to move folder", HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Gets all ancestor folders from catalog root to the current folder,
        /// including whether each ancestor has children.
        /// Used to expand the full folder tree path when breadcrumbs are clicked.
        /// </summary>
        [HttpGet]
        [Route("ancestors")]
        public IHttpActionResult GetFolderAncestors(string folderId)
        {
            try
            {
                // Returns the chain from the catalog root down to the requested folder, each entry
                // checked by the same visibility policy as the tree.
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                // Parse folder ID
                var parsed = ParseFolderId(folderId);
                if (parsed == null)
                    return Error("INVALID_FOLDER_ID", "Invalid folder ID", HttpStatusCode.BadRequest);

                Guid catalogId = parsed.Item1;
                string folderPath = parsed.Item2;

                var catalog = new Catalog();
                if (!catalog.LoadByPrimaryKey(catalogId))
                    return NotFoundError("Catalog not found");

                var ancestors = new List<FolderAncestorDto>();

                // No access yields an empty ancestor list, not an error.
                if (!UserCanAccessCatalog(user, catalogId))
                    return Success(new { catalogId = catalogId.ToString(), folderId, ancestors });

                // The path must fall inside the catalog's configured folders.
                if (!PathBelongsToCatalog(catalog, folderPath))
                    return Error("INVALID_FOLDER_ID", "Invalid folder ID", HttpStatusCode.BadRequest);

                DocumentFolder requestedFolder;
                if (!TryResolveBrowseFolder(catalog, folderPath, out requestedFolder))
                    return Error("FOLDER_NOT_FOUND", "Folder not found", HttpStatusCode.BadRequest);
                // The walk starts from the stored path, not the raw decoded one.
                folderPath = requestedFolder.DocFolder;

                // Build ancestor list from current folder up to catalog root
                string currentPath = folderPath;
                var catalogFolders = catalog.CatalogFolderToCatalogCollectionByCatalogId;
                // Normalized root paths used to stop the upward walk, compared case-insensitively.
                var rootPaths = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

                foreach (var catFolder in catalogFolders)
                {
                    if (!string.IsNullOrWhiteSpace(catFolder.Folder))
                    {
                        try
                        {
                            // GetFullPath throws on malformed paths; such roots are skipped rather
                            // than failing the request.
                            rootPaths.Add(Path.GetFullPath(catFolder.Folder).TrimEnd('\\', '/'));
                        }
                        catch
                        {
                            // Skip invalid paths
                        }
                    }
                }

                // Normalize current path for comparison
                currentPath = Path.GetFullPath(currentPath).TrimEnd('\\', '/');
                // Stays false when the walk leaves the catalog's roots without meeting one, for
                // example by reaching the drive root.
                bool foundCatalogRoot = false;

                // Traverse up the tree until we reach catalog root
                while (!string.IsNullOrEmpty(currentPath))
                {
                    // Entries use the trailing-backslash form, which is also how their rows are
                    // loaded below.
                    var currentPathWithSlash = currentPath.TrimEnd('\\', '/') + "\\";
                    // HasChildren starts false and is filled from one batched query after the
                    // chain is complete.
                    var ancestor = new FolderAncestorDto
                    {
                        Id = DocumentMapper.CreateFolderIdFromPath(catalogId, currentPathWithSlash),
                        Name = GetFolderNameFromPath(currentPath),
                        Path = currentPathWithSlash,
                        HasChildren = false // Will be populated after ancestors are built
                    };

                    // Insert at the beginning to maintain root-to-current order
                    ancestors.Insert(0, ancestor);

                    // Stop when we reach catalog root so ancestors start at catalog level
                    if (rootPaths.Contains(currentPath))
                    {
                        // Stopping at the first root met means the list starts at the catalog
                        // level and never at a drive root.
                        foundCatalogRoot = true;
                        break;
                    }

                    // Move to parent
                    var parentPath = Path.GetDirectoryName(currentPath);
                    // At a drive root GetDirectoryName returns null, which ends the loop.
                    if (parentPath == currentPath || string.IsNullOrEmpty(parentPath))
                        break; // Prevent infinite loop

                    currentPath = parentPath;
                }

                // A folder whose chain never reaches a configured root is treated as outside the
                // catalog.
                if (!foundCatalogRoot)
                    return Error("INVALID_FOLDER_ID", "Invalid folder ID", HttpStatusCode.BadRequest);

                // Load and visibility-check every returned ancestor before computing
                // HasChildren, using the same folder policy as the folder tree API.
                var ancestorFolders = new Dictionary<string, DocumentFolder>(StringComparer.InvariantCultureIgnoreCase);
                // Each ancestor must have a row, except configured roots, which get an unsaved
                // transient row. Any other missing row returns NotFound.
                foreach (var candidate in ancestors)
                {
                    var row = new DocumentFolder();
                    if (!row.LoadByFolder(candidate.Path))
                    {
                        if (!rootPaths.Contains(Path.GetFullPath(candidate.Path).TrimEnd('\\', '/')))
                            return NotFoundError("Folder not found");
                        row.AddNew();
                        row.DocFolder = candidate.Path;
                    }
                    // Keyed case-insensitively by the same path strings that the visibility loop
                    // looks up.
                    ancestorFolders[candidate.Path] = row;
                }
                var docPropsSettings = new XmlKeyedSection.DocPropsSettings();
                var folderSettings = new XmlKeyedSection.FolderSettings();
                bool userIsAdministrator = docPropsSettings.HideFolderWhenNoVisibleFilesWithin
                    && docPropsSettings.EnableFieldForLimitingPermissions && user.IsAdministrator();
                // One access map over the whole chain, shared by every ancestor check.
                var ancestorAccess = Dravobex.ContentCentral.BusinessObjects.CatalogBrowser.BuildFolderAccessMap(
                    ancestors.Select(a => a.Path).ToList(), user, docPropsSettings, userIsAdministrator);
                var ancestorCreatorAccess = Dravobex.ContentCentral.BusinessObjects.CatalogBrowser
                    .BuildFolderCreatorAccessMap(ancestors.Select(a => a.Path).ToList(), user, folderSettings);
                DocumentFolderCollection subFoldersAndAllParentFolders = null;
                var creatorPermissionCache = new Dictionary<Guid, DocTypePermission>();
                var docTypePermissionCache = new Dictionary<Guid, DocTypePermission>();
                // A hidden ancestor gets the same NotFound as a missing folder, so the response
                // does not reveal whether the folder exists.
                foreach (var candidate in ancestors)
                {
                    if (!Dravobex.ContentCentral.BusinessObjects.CatalogBrowser.ShouldShowFolder(
                        candidate.Path, ref subFoldersAndAllParentFolders, ref creatorPermissionCache,
                        ref docTypePermissionCache, user, docPropsSettings, folderSettings,
                        userIsAdministrator, ancestorAccess, ancestorCreatorAccess, ancestorFolders[candidate.Path]))
                        return NotFoundError("Folder not found");
                }
                // Batch subfolder checks to avoid N+1 DB queries
                var ancestorDepths = DocumentFolderCollection.GetFolderDepthsByPaths(
                    ancestors.Select(a => a.Path).ToList());
                // Ancestors without a recorded depth are queried at depth 0.
                var pathsWithDepth = ancestors
                    .Select(a => {
                        int depth;
                        ancestorDepths.TryGetValue(a.Path, out depth);
                        return new KeyValuePair<string, int>(a.Path, depth);
                    })
                    .ToList();
                // One query answers "has children" for the whole chain.
                var hasChildrenMap = DocumentFolderCollection.GetHasChildrenForFolders(pathsWithDepth);
                foreach (var ancestor in ancestors)
                {
                    bool hasChildren;
                    hasChildrenMap.TryGetValue(ancestor.Path, out hasChildren);
                    ancestor.HasChildren = hasChildren;
                }

                // The list runs root first, ending at the requested folder.
                return Success(new { catalogId = catalogId.ToString(), folderId = folderId, ancestors = ancestors });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("ANCESTORS_ERROR", "Failed to get folder ancestors", HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Encodes folder name and path into legacy "FolderInfoEncrypted" format
        /// for backward compatibility with Thumbnails.aspx next/prev navigation.
        /// </summary>
        [HttpGet]
        [Route("encode-legacy")]
        public IHttpActionResult EncodeLegacyFolderInfo(string folderId)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                // Builds the legacy FolderInfo token for a folder so older pages can navigate from
                // it.
                if (string.IsNullOrEmpty(folderId))
                    return Error("INVALID_REQUEST", "Folder ID is required", HttpStatusCode.BadRequest);

                // Parse modern folderId format (catalogId|base64EncodedPath)
                var parsed = ParseFolderId(folderId);
                // Only the catalog-ID-plus-base64-path form is accepted.
                if (parsed == null)
                    return Error("INVALID_FOLDER_ID", "Invalid folder ID format", HttpStatusCode.BadRequest);

                Guid catalogId = parsed.Item1;
                string folderPath = parsed.Item2;

                // Load catalog to get catalog name
                var catalog = new Catalog();
                if (!catalog.LoadByPrimaryKey(catalogId))
                    return NotFoundError("Catalog not found");

                var folder = new DocumentFolder();
                int folderDepth = 0;
                // A folder without a row is encoded with depth 0.
                if (folder.LoadByFolder(folderPath))
                {
                    folderDepth = folder.FolderDepth.GetValueOrDefault();
                }

                // Check if folder is catalog root: verify within CatalogFolderToCatalog mapping
                bool isCatalogRoot = false;
                bool isCatalogFolderRoot = false;

                // Get all root folders for this catalog
                var rootFolders = catalog.CatalogFolderToCatalogCollectionByCatalogId;
                // isCatalogRoot becomes true when the path matches any configured root after
                // trimming and ignoring case. isCatalogFolderRoot is true only when it matches and
                // the catalog has exactly one root.
                foreach (var rootFolder in rootFolders)
                {
                    string normalizedRoot = rootFolder.Folder.TrimEnd('\\', '/');
                    string normalizedFolder = folderPath.TrimEnd('\\', '/');

                    if (string.Equals(normalizedRoot, normalizedFolder, StringComparison.OrdinalIgnoreCase))
                    {
                        isCatalogRoot = true;
                        isCatalogFolderRoot = rootFolders.Count == 1; // Only one root folder
                        break;
                    }
                }

                // Encode folder info using legacy format
                var folderInfo = FolderInfo.CreateFromNotEncrypted(
                    catalogName: catalog.Name,
                    catalogId: catalogId,
                    isCatalogRoot: isCatalogFolderRoot,
                    isFolderRoot: isCatalogRoot,
                    folderPath: folderPath,
                    folderDepth: folderDepth);

                // The response fields repeat the same crosswise mapping, so they agree with what
                // was encoded.
                return Success(new
                {
                    encryptedInfo = folderInfo.FolderInfoEncrypted,
                    catalogId = catalogId.ToString(),
                    catalogName = catalog.Name,
                    fullPath = folderPath,
                    isCatalogRoot = isCatalogFolderRoot,
                    isFolderRoot = isCatalogRoot
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("ENCODE_ERROR", "Failed to encode folder info", HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Decodes legacy "FolderInfoEncrypted" format back to modern folderId for backward compatibility
        /// with Thumbnails.aspx next/prev navigation links.
        /// </summary>
        [HttpGet]
        [Route("decode-legacy")]
        public IHttpActionResult DecodeLegacyFolderInfo(string encryptedInfo)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                // The legacy token is required; an empty value never reaches decryption.
                if (string.IsNullOrEmpty(encryptedInfo))
                    return Error("INVALID_REQUEST", "Encrypted folder info is required", HttpStatusCode.BadRequest);

                // Decrypt the FolderInfo using legacy infrastructure
                FolderInfo folderInfo;
                try
                {
                    // A failure here returns DECRYPT_ERROR with the exception message rather than
                    // the generic DECODE_ERROR.
                    folderInfo = FolderInfo.CreateFromEncrypted(encryptedInfo);
                }
                catch (Exception ex)
                {
                    return Error("DECRYPT_ERROR", $"Failed to decrypt folder info: {ex.Message}", HttpStatusCode.BadRequest);
                }

                // Handle catalog root (e.g., empty FullPath)
                if (folderInfo.IsCatalogRoot && string.IsNullOrEmpty(folderInfo.FullPath))
                {
                    // A catalog root with no path has no folder ID; the client receives only the
                    // catalog.
                    return Success(new
                    {
                        catalogId = folderInfo.CatalogId.ToString(),
                        folderId = (string)null,
                        catalogName = folderInfo.CatalogName,
                        folderPath = (string)null,
                        isCatalogRoot = true,
                        isFolderRoot = folderInfo.IsFolderRoot
                    });
                }

                // Convert decrypted FolderInfo to modern folderId format
                // folderId format: "catalogId|base64EncodedPath"
                var folderId = DocumentMapper.CreateFolderIdFromPath(
                    folderInfo.CatalogId,
                    folderInfo.FullPath);

                // Converts the decoded path back into the same encoded ID form used by every other
                // endpoint.
                return Success(new
                {
                    catalogId = folderInfo.CatalogId.ToString(),
                    folderId = folderId,
                    catalogName = folderInfo.CatalogName,
                    folderPath = folderInfo.FullPath,
                    isCatalogRoot = folderInfo.IsCatalogRoot,
                    isFolderRoot = folderInfo.IsFolderRoot
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("DECODE_ERROR", "Failed to decode legacy folder info", HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Gets folder properties: name, fields, limiting settings, and permissions.
        /// Admin-only for editing, read access for non-admins.
        /// </summary>
        [HttpGet]
        [Route("properties")]
        public IHttpActionResult GetFolderProperties(string folderId)
        {
            try
            {
                var user = GetCurrentUser();
                if (user?.Id == null)
                    return UnauthorizedError("Unauthorized");

                // Read-only view of a folder's stored settings. Everyone with catalog access may
                // read them; only administrators may change them.
                if (string.IsNullOrEmpty(folderId))
                    return Error("INVALID_FOLDER_ID", "Folder ID is required", HttpStatusCode.BadRequest);

                var parsed = ParseFolderId(folderId);
                if (parsed == null)
                    return Error("INVALID_FOLDER_ID", "Invalid folder ID", HttpStatusCode.BadRequest);

                Guid catalogId = parsed.Item1;
                string folderPath = parsed.Item2;

                // Load catalog to verify access
                if (!UserCanAccessCatalog(user, catalogId))
                    return ForbiddenError("You do not have permission to view this folder");

                // Unlike the browse endpoints, lack of access here returns Forbidden rather than
                // an empty result.
                var catalog = new Catalog();
                if (!catalog.LoadByPrimaryKey(catalogId))
                    return NotFoundError("Catalog not found");

                // Verify folder exists
                var folder = new DocumentFolder();
                // The decoded path is looked up exactly as given, without falling back to a
                // configured root.
                if (!folder.LoadByFolder(folderPath))
                    return Error("FOLDER_NOT_FOUND", "Folder not found", HttpStatusCode.BadRequest);

                // Stays empty when the folder has no document type or its type no longer loads.
                var docType = string.Empty;
                
                // Get document type name if set
                if (folder.DocTypeId.HasValue)
                {
                    var dt = new DocType();
                    if (dt.LoadByPrimaryKey(folder.DocTypeId.Value))
                    {
                        docType = dt.Name ?? string.Empty;
                    }
                }

                // Get all document types in catalog for dropdown
                var catalogDocTypes = new DocTypeCollection();
                // Every document type in the catalog is offered as an option for the editor's
                // picker.
                catalogDocTypes.LoadByCatalogId(catalogId);

                var availableDocTypes = catalogDocTypes.Select(dt => new DocTypeOptionDto
                {
                    Id = dt.Id.Value.ToString(),
                    Name = dt.Name ?? string.Empty
                }).ToList();

                // CanEdit and the message below both follow this administrator check, which
                // matches the rule enforced by UpdateFolderProperties.
                bool isAdmin = user.IsAdministrator();

                // Null Inherit or Hide values are shown as false.
                var properties = new FolderPropertiesDto
                {
                    FolderId = folderId,
                    CatalogId = catalogId.ToString(),
                    CatalogName = catalog.Name ?? string.Empty,
                    FolderName = GetFolderNameFromPath(folder.DocFolder),
                    InheritSettings = folder.Inherit ?? false,
                    HideFolderIfNoViewPermission = folder.HideIfNoViewPermission ?? false,
                    DocTypeId = folder.DocTypeId != null ? folder.DocTypeId.Value.ToString() : null,
                    DocTypeName = docType,
                    CanEdit = isAdmin,
                    AdminOnlyMessage = isAdmin ? null : "Only administrators can modify folder properties",
                    DocTypes = availableDocTypes
                };

                return Success(properties);
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("FOLDER_PROPERTIES_ERROR", "Failed to load folder properties", HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Updates folder properties (admin-only).
        /// If applyToAllSubfolders is true, propagates changes recursively.
        /// </summary>
        [HttpPut]
        [Route("properties")]
        public IHttpActionResult UpdateFolderProperties([FromBody] UpdateFolderPropertiesRequest request)
        {
            try
            {
                var user = GetCurrentUser();
                if (user?.Id == null)
                    return UnauthorizedError("Unauthorized");

                // The folder ID is required before the administrator check.
                if (request == null || string.IsNullOrEmpty(request.FolderId))
                    return Error("INVALID_REQUEST", "Folder ID is required", HttpStatusCode.BadRequest);

                // Check admin permission
                if (!user.IsAdministrator())
                    return ForbiddenError("Only administrators can modify folder properties");

                var parsed = ParseFolderId(request.FolderId);
                if (parsed == null)
                    return Error("INVALID_FOLDER_ID", "Invalid folder ID", HttpStatusCode.BadRequest);

                string folderPath = parsed.Item2;

                // Load folder
                var folder = new DocumentFolder();
                // The folder must already have a row; there is no fallback to a configured root
                // here.
                if (!folder.LoadByFolder(folderPath))
                    return Error("FOLDER_NOT_FOUND", "Folder not found", HttpStatusCode.BadRequest);

                // Validate DocType if provided (allow clearing with empty string)
                Guid? docTypeId = null;
                // An empty DocTypeId clears the type, while a non-empty value must be a Guid.
                if (!string.IsNullOrEmpty(request.DocTypeId))
                {
                    if (!Guid.TryParse(request.DocTypeId, out Guid parsedDocTypeId))
                        return Error("INVALID_DOC_TYPE", "Invalid document type ID", HttpStatusCode.BadRequest);
                    docTypeId = parsedDocTypeId;
                }

                // Normalize incoming values to maintain client/server consistency
                bool normalizedInherit = request.InheritSettings;
                // Inheriting clears any direct document type.
                if (normalizedInherit)
                {
                    // Inheriting implies clearing direct doc type
                    docTypeId = null;
                }

                bool normalizedHideFolder = request.HideFolderIfNoViewPermission;
                // Hiding needs a document type, so a folder without one never hides. Example:
                // Inherit true, a DocTypeId and Hide true are saved as Inherit true, no type and
                // Hide false.
                if (!docTypeId.HasValue)
                {
                    // Hiding requires a doc type to evaluate document-type permissions
                    normalizedHideFolder = false;
                }

                // Use transaction for atomicity
                using (var tx = new DatabaseTransactionScope())
                {
                    // Update folder
                    folder.Inherit = normalizedInherit;
                    folder.DocTypeId = docTypeId;
                    folder.HideIfNoViewPermission = normalizedHideFolder;
                    // The folder is saved first, and descendants copy the normalized saved values.
                    folder.Save();

                    // Update subfolders if requested
                    if (request.ApplyToAllSubfolders)
                    {
                        // Copies all three settings to every descendant row returned by the
                        // recursive query, overwriting their own values.
                        var subfolders = DocumentFolderCollection.GetSubFolderEntities(folder.DocFolder, folder.FolderDepth.GetValueOrDefault(), true);
                        if (subfolders.Count > 0)
                        {
                            foreach (DocumentFolder subfolder in subfolders)
                            {
                                subfolder.Inherit = folder.Inherit;
                                subfolder.DocTypeId = folder.DocTypeId;
                                subfolder.HideIfNoViewPermission = folder.HideIfNoViewPermission;
                            }
                            subfolders.Save();
                        }
                    }

                    // The folder and its descendants are written in one transaction.
                    tx.Complete();
                }

                return Success(new { message = "Folder properties updated" });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("FOLDER_PROPERTIES_UPDATE_ERROR", "Failed to update folder properties", HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Build column filters from CardView's native filter format
        /// (e.g. "name:anc,doctypename:agreement").
        /// </summary>
        private ColumnFilters2 BuildCardViewFilters(string filter)
        {
            // Parses "key:value" pairs separated by commas into text "contains" filters.
            var cf = new ColumnFilters2();
            if (string.IsNullOrEmpty(filter)) return cf;

            // Empty segments from stray commas are skipped; a value therefore cannot contain a
            // comma.
            var parts = filter.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var part in parts)
            {
                // Splitting into at most two parts keeps colons inside the value, so "name:a:b"
                // filters on "a:b".
                var kv = part.Split(new[] { ':' }, 2);
                if (kv.Length != 2) continue;

                var key = kv[0].Trim().ToLowerInvariant();
                var value = kv[1].Trim();
                // Pairs with a blank value add no filter.
                if (string.IsNullOrEmpty(value)) continue;

                string columnKey;
                // Only name and doctypename are recognised. Example: "name:anc,size:5" yields one
                // filter on the Document column.
                switch (key)
                {
                    case "name": columnKey = "Document"; break;
                    case "doctypename": columnKey = "DocumentType"; break;
                    default: continue;
                }

                cf.Add(new ColumnFilter2
                {
                    ColumnKey = columnKey,
                    DataType = GridColumn.TypeOfData.Text,
                    Condition = new RuleTextNode2
                    {
                        Rule = TextFilterRules2.Contains,
                        Value = value
                    }
                });
            }
            return cf;
        }

        /// <summary>
        /// Gets folder permissions for the current user.
        /// </summary>
        private FolderPermissionsDto GetFolderPermissions(User user, Guid catalogId, bool isRootFolder)
        {
            // Runs four permission lookups per call; callers that need the data more than once
            // should reuse the result.
            return BuildFolderPermissions(GetCatalogDocTypePermissions(user, catalogId), isRootFolder);
        }


        /// <summary>
        /// Returns the user's document-type permission summary for a catalog.
        /// </summary>
        private CatalogDocTypePermissions GetCatalogDocTypePermissions(User user, Guid catalogId)
        {
            // The true argument is passed to every lookup.
            return new CatalogDocTypePermissions
            {
                CanAdd = user.HasSpecifiedPermissionForAnyDocTypeInCatalog("AllowDocAdd", catalogId, true),
                CanEdit = user.HasSpecifiedPermissionForAnyDocTypeInCatalog("AllowDocEdit", catalogId, true),
                CanMetaEdit = user.HasSpecifiedPermissionForAnyDocTypeInCatalog("AllowDocMetaEdit", catalogId, true),
                CanView = user.HasSpecifiedPermissionForAnyDocTypeInCatalog("AllowDocView", catalogId, true)
            };
        }

        /// <summary>
        /// Maps document-type rights to folder actions: view gives read, edit or meta-edit gives
        /// write, add or edit or meta-edit gives create, and edit or meta-edit gives delete except
        /// on a root. Example: edit rights alone give write, create and non-root delete, but no
        /// read.
        /// </summary>
        private FolderPermissionsDto BuildFolderPermissions(CatalogDocTypePermissions perms, bool isRootFolder)
        {
            return new FolderPermissionsDto
            {
                CanRead = perms.CanView,
                CanWrite = perms.CanEdit || perms.CanMetaEdit,
                CanCreate = perms.CanAdd || perms.CanEdit || perms.CanMetaEdit,
                CanDelete = !isRootFolder && (perms.CanEdit || perms.CanMetaEdit)
            };
        }

        /// <summary>
        /// Checks if user has access to a catalog.
        /// </summary>
        private bool UserCanAccessCatalog(User user, Guid catalogId)
        {
            // Loads the user's whole catalog list on each call. It uses the same query as
            // GetCatalogs, so access agrees with what the catalog list shows.
            var catalogs = new CatalogCollection();
            var folderSettings = new XmlKeyedSection.FolderSettings();
            catalogs.LoadCatalogsByMembershipAndOptionalPermission(user, "AllowDocSearch",
                folderSettings.CheckCreatedByWhenLoadingCatalogList);

            return catalogs.Any(c => c.Id.HasValue && c.Id.Value == catalogId);
        }

        /// <summary>
        /// Checks if a path belongs to the specified catalog.
        /// </summary>
        private bool PathBelongsToCatalog(Catalog catalog, string path)
        {
            // Delegate to mapper helper to avoid duplicate logic
            return DocumentMapper.PathBelongsToCatalog(catalog, path);
        }

        /// <summary>
        /// Resolves the folder row for a path, falling back to the catalog's configured
        /// root folder. When that root has no row, an unsaved transient row is returned.
        /// </summary>
        private static bool TryResolveBrowseFolder(Catalog catalog, string path, out DocumentFolder folder)
        {
            // First tries an exact row for the path, then asks ConfiguredFolderRoot.Find for a
            // matching configured root. A root without a row comes back as an unsaved transient
            // row.
            folder = new DocumentFolder();
            if (folder.LoadByFolder(path)) return true;
            var root = ConfiguredFolderRoot.Find(
                catalog.CatalogFolderToCatalogCollectionByCatalogId.Select(r => r.Folder), path);
            // A path matching neither a row nor a configured root fails resolution.
            if (root == null) return false;
            folder = new DocumentFolder();
            // Callers read DocFolder and FolderDepth; a transient row has a null depth, which
            // callers treat as 0.
            if (!folder.LoadByFolder(root))
            {
                folder.AddNew();
                folder.DocFolder = root;
            }
            return true;
        }

        /// <summary>
        /// Checks that path belongs to the given catalog.
        /// </summary>
        private bool CatalogOwnsPath(Guid catalogId, string path)
        {
            return DocumentMapper.CatalogOwnsPath(catalogId, path);
        }

        /// <summary>
        /// Gets folder name from full path.
        /// </summary>
        private string GetFolderNameFromPath(string path)
        {
            // Returns the last path segment after trimming separators: "C:\Docs\HR\" gives "HR".
            // When no name remains, the untrimmed path is returned.
            if (string.IsNullOrEmpty(path))
                return string.Empty;
            var name = Path.GetFileName(path.TrimEnd('\\', '/'));
            if (!string.IsNullOrEmpty(name))
                return name;
            // Fallback: return the path itself if we can't parse it
            return path;
        }

        /// <summary>
        /// Parses a folder ID into catalog ID and folder path.
        /// </summary>
        private Tuple<Guid, string> ParseFolderId(string folderId)
        {
            // Expects "catalogGuid|base64(UTF-8 path)". Any failure returns null, which every
            // caller turns into an invalid-ID response.
            if (string.IsNullOrEmpty(folderId))
                return null;

            // The limit of 2 splits only at the first '|'.
            var parts = folderId.Split(new char[] { '|' }, 2);
            if (parts.Length != 2)
                return null;

            if (!Guid.TryParse(parts[0], out Guid catalogId))
                return null;

            try
            {
                // Malformed base64 throws and ends in the catch as null. The decoded path is not
                // normalized here.
                var bytes = Convert.FromBase64String(parts[1]);
                var path = Encoding.UTF8.GetString(bytes);
                return Tuple.Create(catalogId, path);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Gets folder path from folder ID.
        /// </summary>
        private string GetPathFromFolderId(string folderId)
        {
            // Null when the ID cannot be parsed.
            var parsed = ParseFolderId(folderId);
            return parsed?.Item2;
        }

        private void LogException(Exception ex)
        {
            try
            {
                // Logging failures are swallowed, so a failure to write the log entry cannot
                // replace the error response the caller is returning.
                System.Diagnostics.EventLog.WriteEntry("AdmCCWebsite", Utility.ExceptionToEventLogString(ex),
                    System.Diagnostics.EventLogEntryType.Error);
            }
            catch { }
        }

        /// <summary>
        /// Plain value holder filled by GetCatalogDocTypePermissions and read by
        /// BuildFolderPermissions.
        /// </summary>
        private struct CatalogDocTypePermissions
        {
            public bool CanAdd;
            public bool CanEdit;
            public bool CanMetaEdit;
            public bool CanView;
        }
    }
}
