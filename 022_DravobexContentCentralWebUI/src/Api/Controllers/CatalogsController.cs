/*
 * Implements the catalog administration endpoints under api/react/catalogs: paged listing,
 * single-catalog details, create, partial update and delete of catalogs, plus a paged list of one
 * catalog's document types. Most actions use the same gate. They resolve the current user and
 * answer unauthorized when there is none, then require system administrator status or the Catalogs
 * admin permission. Actions on one catalog also load it by key, returning not found first, and
 * then check per-catalog access with IsAdminOrCatalogAdminForCatalog. Delete instead admits
 * administrators only. Each action catches any exception, logs it, and returns an error code with
 * the message from ErrorCodes.GenericMessageFor instead of the exception text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    [RoutePrefix("api/react/catalogs")]
    public partial class CatalogsController : ReactApiController
    {
        private const int DocTypeNameMaxLength = 50;

        /// <summary>
        /// Returns one page of catalogs the caller may see, each with its document type count and
        /// overall paging totals. The page and pageSize values come straight from the query string
        /// and are used as given.
        /// </summary>
        [HttpGet]
        [Route("")]
        public IHttpActionResult GetCatalogs([FromUri] string filter = null, [FromUri] int page = 1, [FromUri] int pageSize = 50)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError();

                bool isAdmin = user.IsAdministrator();
                // The || short-circuits, so administrators never trigger the permission lookup.
                bool hasPermission = isAdmin || AdminPermission.UserHasSpecifiedPermissions(
                    user.Id.Value, AdminPermission.PermissionType.Catalogs);

                if (!hasPermission)
                    return ForbiddenError("You do not have permission to view catalogs");

                var catalogs = new CatalogCollection();
                int totalCount = 0;
                List<Catalog> list;

                // Administrators page in the data layer via LoadPage, which fills totalCount as an out
                // value; everyone else is limited to catalogs reached through membership, then
                // filtered and paged in memory.
                if (isAdmin)
                {
                    catalogs.LoadPage(filter, page, pageSize, out totalCount);
                    list = catalogs.Cast<Catalog>().ToList();
                }
                else
                {
                    // Non-admins start from every catalog reached through membership. The filter
                    // and paging below then run over that whole in-memory set rather than in the
                    // data layer.
                    catalogs.LoadCatalogsByMembershipAndOptionalPermission(user, null, false);
                    IEnumerable<Catalog> query = catalogs.Cast<Catalog>();

                    if (!string.IsNullOrEmpty(filter))
                    {
                        // Matching is case-insensitive because both sides are lowercased. A null
                        // Description is treated as empty, so it simply never matches instead of
                        // throwing.
                        string filterLower = filter.ToLower();
                        query = query.Where(c =>
                            c.Name.ToLower().Contains(filterLower) ||
                            (c.Description ?? "").ToLower().Contains(filterLower));
                    }

                    // The count is taken after filtering but before paging, so TotalCount reflects
                    // all matches, not just this page.
                    totalCount = query.Count();
                    // For example, page 3 with pageSize 50 skips 100 rows; with 120 matches, Take
                    // then returns the last 20.
                    int skip = (page - 1) * pageSize;
                    list = query.Skip(skip).Take(pageSize).ToList();
                }

                // Only the ids on the current page are collected, so the doc type counts are
                // fetched in one call for at most pageSize catalogs.
                var catalogIds = list.Select(c => c.Id.Value).ToList();
                var docTypeCounts = GetDocTypeCounts(catalogIds);

                // A catalog missing from the counts dictionary reports DocTypeCount 0. TotalPages
                // rounds up: 120 matches at pageSize 50 gives Math.Ceiling(2.4) = 3.
                var response = new CatalogListResponse
                {
                    Catalogs = list.Select(c => new CatalogListItemResponse
                    {
                        Id = c.Id.Value,
                        Name = c.Name,
                        Description = c.Description ?? "",
                        DefaultDocTypeId = c.DefaultDocTypeId,
                        DocTypeCount = docTypeCounts.TryGetValue(c.Id.Value, out int count) ? count : 0
                    }).ToList(),
                    TotalCount = totalCount,
                    Page = page,
                    PageSize = pageSize,
                    TotalPages = (int)Math.Ceiling((double)totalCount / pageSize)
                };

                return Success(response);
            }
            catch (Exception ex)
            {
                LogException(ex);
                // This action passes HttpStatusCode.BadRequest explicitly; most other actions rely
                // on Error's default status.
                return Error("CATALOGS_ERROR", ErrorCodes.GenericMessageFor("CATALOGS_ERROR"), HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Returns the full settings of one catalog, plus whether the caller may delete it and the
        /// reason and dependency list behind that answer.
        /// </summary>
        [HttpGet]
        [Route("{id:guid}")]
        public IHttpActionResult GetCatalog(Guid id)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError();

                bool isAdmin = user.IsAdministrator();
                bool hasPermission = isAdmin || AdminPermission.UserHasSpecifiedPermissions(
                    user.Id.Value, AdminPermission.PermissionType.Catalogs);

                if (!hasPermission)
                    return ForbiddenError("You do not have permission to view catalogs");

                var catalog = new Catalog();
                // Existence is checked before per-catalog access, so an unknown id gives 404
                // rather than 403.
                if (!catalog.LoadByPrimaryKey(id))
                    return NotFoundError("Catalog not found");

                // Verify user can access this catalog
                if (!user.IsAdminOrCatalogAdminForCatalog(id))
                    return ForbiddenError("You do not have permission to view catalogs");

                // CanDeleteCatalog returns the flag and fills the reason and dependencies through
                // out parameters, which feed the three deletion fields of the response.
                var deletionCheck = CanDeleteCatalog(catalog, user, isAdmin, out var deleteReason, out var deletionDependencies);

                // Nullable schedule fields fall back to false or 0, and DefaultDocTypeName is
                // empty when no default doc type is loaded. Here the count comes from the
                // single-catalog GetDocTypeCount rather than the batched lookup used by the list.
                var response = new CatalogDetailResponse
                {
                    Id = catalog.Id.Value,
                    Name = catalog.Name,
                    Description = catalog.Description ?? "",
                    IndexPath = catalog.IndexPath ?? "",
                    CaptureBaseDestinationPath = catalog.CaptureBaseDestinationPath ?? "",
                    DefaultDocTypeId = catalog.DefaultDocTypeId,
                    DefaultDocTypeName = catalog.DefaultDocType?.Name ?? "",
                    ScheduleEnabled = catalog.ScheduleEnable ?? false,
                    ScheduleHour = catalog.ScheduleHour ?? 0,
                    ScheduleMinute = catalog.ScheduleMinute ?? 0,
                    ScheduleIntervalMinutes = catalog.ScheduleIntervalInMinutes ?? 0,
                    DocTypeCount = GetDocTypeCount(catalog.Id.Value),
                        CanDelete = deletionCheck,
                        CanDeleteReason = deleteReason,
                        DeletionDependencies = deletionDependencies
                    };

                return Success(response);
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("CATALOG_ERROR", ErrorCodes.GenericMessageFor("CATALOG_ERROR"));
            }
        }

        /// <summary>
        /// Creates a catalog, optionally cloned from an existing one. Depending on settings and
        /// role, it also gives the creator membership and default doc type permissions in the new
        /// catalog.
        /// </summary>
        [HttpPost]
        [Route("")]
        public IHttpActionResult CreateCatalog([FromBody] CreateCatalogRequest request)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError();

                bool isAdmin = user.IsAdministrator();
                bool hasPermission = isAdmin || AdminPermission.UserHasSpecifiedPermissions(
                    user.Id.Value, AdminPermission.PermissionType.Catalogs);

                if (!hasPermission)
                    return ForbiddenError("You do not have permission to create catalogs");

                // The name must contain a non-whitespace character; only then is the duplicate
                // check run.
                if (string.IsNullOrWhiteSpace(request.Name))
                    return Error("VALIDATION_ERROR", "Catalog name is required");

                var existingCatalog = new Catalog();
                // LoadCustom returning true for the requested name is treated as proof that
                // another catalog already uses it.
                if (existingCatalog.LoadCustom(request.Name))
                    return Error("DUPLICATE_ERROR", "A catalog with this name already exists");

                // Check clone permission
                if (request.CloneFromCatalogId.HasValue)
                {
                    var cloneSource = new Catalog();
                    if (!cloneSource.LoadByPrimaryKey(request.CloneFromCatalogId.Value))
                        return NotFoundError("Source catalog not found");
                    if (!user.IsAdminOrCatalogAdminForCatalog(request.CloneFromCatalogId.Value))
                        return ForbiddenError("You do not have permission to clone this catalog");
                }

                var newCatalog = Catalog.CreateNewCatalogQuick(
                    request.Name, request.Description ?? "", request.CloneFromCatalogId);

                // CreateNewCatalogQuick signals failure with null rather than an exception.
                if (newCatalog == null)
                    return Error("CREATE_ERROR", "Failed to create catalog");

                var adminSettings = new AdminPermissionSettings();
                // When this setting is on, the creator is saved as a catalog admin member of the
                // new catalog.
                if (adminSettings.LimitCatalogAdminCatalogAccessByCatalogMembership)
                {
                    var catalogAdminMembership = new CatalogAdminMembership();
                    catalogAdminMembership.AddNew();
                    catalogAdminMembership.UserId = user.Id.Value;
                    catalogAdminMembership.CatalogId = newCatalog.Id.Value;
                    catalogAdminMembership.Save();
                }

                // For non-system-admins, also grant default doc type permissions so they can
                // actually work in the catalog they created.
                if (!isAdmin)
                {
                    var docTypePermission = new DocTypePermission();
                    docTypePermission.UserId = user.Id.Value;
                    // This requires the new catalog to have a default doc type;
                    // DefaultDocTypeId.Value throws otherwise, and the catch then returns
                    // CREATE_CATALOG_ERROR.
                    docTypePermission.DocTypeId = newCatalog.DefaultDocTypeId.Value;
                    docTypePermission.TypeEnum = GuidType.Creator;

                    var catalogPermissions = new CatalogAdminPermission();
                    catalogPermissions.Load();

                    // Each permission named in PermissionTypesForUI is copied from the loaded
                    // CatalogAdminPermission record. The column name is built as
                    // PermissionObjectPrefix plus the name, read from that record, and set under
                    // the same name on the new DocTypePermission.
                    foreach (var permColumnName in DocTypePermission.PermissionTypesForUI)
                    {
                        string dbColumnName = DocTypePermission.PermissionObjectPrefix + permColumnName;
                        bool hasPerm = catalogPermissions.GetPermissionByColumnName(dbColumnName);
                        docTypePermission.SetProperty(dbColumnName, hasPerm);
                    }

                    docTypePermission.Save();
                }

                // The new catalog's id is returned so the client can navigate to it.
                return Success(new
                {
                    Id = newCatalog.Id.Value,
                    Message = "Catalog created successfully"
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("CREATE_CATALOG_ERROR", ErrorCodes.GenericMessageFor("CREATE_CATALOG_ERROR"));
            }
        }

        /// <summary>
        /// Applies a partial update. Each request field that is null, or a blank Name, leaves the
        /// stored value unchanged. All accepted changes are written by the single Save at the end.
        /// </summary>
        [HttpPut]
        [Route("{id:guid}")]
        public IHttpActionResult UpdateCatalog(Guid id, [FromBody] UpdateCatalogRequest request)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError();

                // Check if user is allowed to use AdminCatalog at all
                bool isAdmin = user.IsAdministrator();
                bool hasPermission = isAdmin || AdminPermission.UserHasSpecifiedPermissions(
                    user.Id.Value, AdminPermission.PermissionType.Catalogs);

                if (!hasPermission)
                    return ForbiddenError("You do not have permission to update catalogs");

                var catalog = new Catalog();
                if (!catalog.LoadByPrimaryKey(id))
                    return NotFoundError("Catalog not found");

                // Verify user can access this catalog
                if (!user.IsAdminOrCatalogAdminForCatalog(id))
                    return ForbiddenError("You do not have permission to update catalogs");

                // The duplicate check runs only when the name actually changes, so resubmitting
                // the current name does not collide with the catalog itself.
                if (!string.IsNullOrWhiteSpace(request.Name) && request.Name != catalog.Name)
                {
                    var existingCatalog = new Catalog();
                    if (existingCatalog.LoadCustom(request.Name))
                        return Error("DUPLICATE_ERROR", "A catalog with this name already exists");
                    catalog.Name = request.Name;
                }
                // An empty Description string clears the description, while null keeps the
                // existing one.
                if (request.Description != null)
                    catalog.Description = request.Description;
                // Only accept the new default if the doc type actually belongs to this catalog.
                if (request.DefaultDocTypeId.HasValue)
                {
                    var candidate = new DocType();
                    // A doc type that does not exist, or that belongs to another catalog, is
                    // ignored without any error, and the old default stays in place.
                    if (candidate.LoadByPrimaryKey(request.DefaultDocTypeId.Value)
                        && candidate.CatalogId == id)
                    {
                        catalog.DefaultDocTypeId = request.DefaultDocTypeId.Value;
                    }
                }
                if (request.ScheduleEnabled.HasValue)
                    catalog.ScheduleEnable = request.ScheduleEnabled.Value;
                if (request.ScheduleHour.HasValue)
                    catalog.ScheduleHour = request.ScheduleHour.Value;
                if (request.ScheduleMinute.HasValue)
                    catalog.ScheduleMinute = request.ScheduleMinute.Value;

                catalog.Save();

                return Success(new
                {
                    Message = "Catalog updated successfully"
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("UPDATE_CATALOG_ERROR", ErrorCodes.GenericMessageFor("UPDATE_CATALOG_ERROR"));
            }
        }

        /// <summary>
        /// Deletion is for administrators only; the Catalogs permission alone is not enough. Three
        /// blockers are checked in order: documents, then coding-queue items, then other
        /// dependencies. The first one found returns its own message and nothing is deleted.
        /// </summary>
        [HttpDelete]
        [Route("{id:guid}")]
        public IHttpActionResult DeleteCatalog(Guid id)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError();

                bool isAdmin = user.IsAdministrator();
                if (!isAdmin)
                    return ForbiddenError("Only administrators can delete catalogs");

                var catalog = new Catalog();
                if (!catalog.LoadByPrimaryKey(id))
                    return NotFoundError("Catalog not found");

                // Each check returns as soon as its count is non-zero, so a catalog with both
                // documents and queue items reports only the documents.
                int docCount = GetDocumentCount(id);
                if (docCount > 0)
                    return Error("VALIDATION_ERROR", $"Cannot delete catalog with {docCount} documents. Please delete or move all documents first.");

                int postScanCount = GetPostScanDocumentCount(id);
                if (postScanCount > 0)
                    return Error("VALIDATION_ERROR", $"Cannot delete catalog with {postScanCount} coding-queue item(s). Commit, move, or delete those items first.");

                var deletionDependencies = GetCatalogDeletionDependencies(catalog);
                // The dependency message is built from the same list that GetCatalog exposes as
                // DeletionDependencies.
                if (deletionDependencies.Count > 0)
                    return Error("CATALOG_DEPENDENCY_ERROR", BuildCatalogDependencyReason(deletionDependencies));

                // MarkAsDeleted only flags the entity; the row is removed when Save runs.
                catalog.MarkAsDeleted();
                catalog.Save();

                return Success(new
                {
                    Message = "Catalog deleted successfully"
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("DELETE_CATALOG_ERROR", ErrorCodes.GenericMessageFor("DELETE_CATALOG_ERROR"));
            }
        }

        /// <summary>
        /// Lists one page of a catalog's document types, together with the catalog's name and id
        /// and the paging totals.
        /// </summary>
        [HttpGet]
        [Route("{catalogId:guid}/doctypes")]
        public IHttpActionResult GetDocTypes(Guid catalogId, [FromUri] int page = 1, [FromUri] int pageSize = 50)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError();

                bool isAdmin = user.IsAdministrator();
                bool hasPermission = isAdmin || AdminPermission.UserHasSpecifiedPermissions(
                    user.Id.Value, AdminPermission.PermissionType.Catalogs);

                if (!hasPermission)
                    return ForbiddenError("You do not have permission to view document types");

                var catalog = new Catalog();
                if (!catalog.LoadByPrimaryKey(catalogId))
                    return NotFoundError("Catalog not found");

                // Verify user can access this catalog
                if (!user.IsAdminOrCatalogAdminForCatalog(catalogId))
                    return ForbiddenError("You do not have permission to view document types");

                var docTypes = new DocTypeCollection();
                // Every doc type of the catalog is loaded, and paging is then done in memory with
                // Skip and Take.
                docTypes.LoadByCatalogId(catalogId);

                // TotalCount is the full number of doc types, taken before paging.
                int totalCount = docTypes.Count;
                int skip = (page - 1) * pageSize;

                // The Select runs after Take, so GetFieldCount is called once for each doc type on
                // the returned page only. IsDefault is true for the entry whose id equals the
                // catalog's DefaultDocTypeId, and nullable flags fall back to false.
                var response = new DocTypeListResponse
                {
                    DocTypes = docTypes.Cast<DocType>()
                        .Skip(skip)
                        .Take(pageSize)
                        .Select(dt => new DocTypeListItemResponse
                        {
                            Id = dt.Id.Value,
                            CatalogId = dt.CatalogId.Value,
                            Name = dt.Name,
                            Description = dt.Description ?? "",
                            IsDefault = dt.Id.Value == catalog.DefaultDocTypeId,
                            FieldCount = GetFieldCount(dt.Id.Value),
                            EnableThumbnails = dt.EnableThumbnails ?? false,
                            FolderBuildingEnabled = dt.FolderBuildingEnabled ?? false,
                            FileBuildingEnabled = dt.FileBuildingEnabled ?? false
                        }).ToList(),
                    TotalCount = totalCount,
                    Page = page,
                    PageSize = pageSize,
                    TotalPages = (int)Math.Ceiling((double)totalCount / pageSize),
                    CatalogId = catalogId,
                    CatalogName = catalog.Name
                };

                return Success(response);
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("DOCTYPES_ERROR", ErrorCodes.GenericMessageFor("DOCTYPES_ERROR"), HttpStatusCode.BadRequest);
            }
        }
    }
}
