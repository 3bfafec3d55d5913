/*
 * Serves three admin HTTP GET endpoints: a filtered list of message templates, the users and
 * groups that can be chosen as message recipients, and a user's approval dependencies. Each
 * endpoint resolves the current user, lets administrators through or requires a specific admin
 * permission, checks id strings as GUIDs, then loads business-object collections and maps them
 * into response objects. The template list first tries a filtered custom load. If any exception in
 * that chain carries an "Incorrect syntax near '='" message, it loads every template and reapplies
 * the filters in memory, sharing one doc-type-to-catalog cache across the loop. Other exceptions
 * are logged and returned as BadRequest with a generic message.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using Dravobex.ContentCentral.BusinessObjects;
using Group = Dravobex.ContentCentral.BusinessObjects.Group;
using GroupCollection = Dravobex.ContentCentral.BusinessObjects.GroupCollection;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class AdminController : ReactApiController
    {
        #region Message Templates

        /// <summary>
        /// Lists message templates. catalogId has three modes: omitted sets onlyGlobalCatalogId;
        /// the literal "IdGlobal" (any case) sets loadForGlobal; anything else must parse as a GUID
        /// or the request fails with 400.
        /// </summary>
        [HttpGet]
        [Route("message-templates")]
        public IHttpActionResult GetMessageTemplates(
            [FromUri] string type = null,
            [FromUri] string catalogId = null,
            [FromUri] string docTypeId = null,
            [FromUri] string search = null,
            [FromUri] bool? hidePreBuilt = null)
        {
            try
            {
                var authUser = GetCurrentUser();
                if (authUser == null)
                    return UnauthorizedError("Unauthorized");

                // Permission check
                var isAdmin = authUser.IsAdministrator();
                // Administrators skip the permission lookup; everyone else needs the
                // MessageTemplates admin permission, checked by the user's id.
                if (!isAdmin && !AdminPermission.UserHasSpecifiedPermissions(
                    authUser.Id.Value, AdminPermission.PermissionType.MessageTemplates))
                    return ForbiddenError("Access denied");

                // Stays null when type is blank, so no type filter applies. Otherwise it is parsed
                // case-insensitively as an enum name, and an unknown name returns
                // INVALID_MESSAGE_TYPE with 400.
                MessageTemplate.MessageType? messageTypeValue = null;
                if (!string.IsNullOrWhiteSpace(type))
                {
                    if (Enum.TryParse(type, true, out MessageTemplate.MessageType parsedType))
                    {
                        messageTypeValue = parsedType;
                    }
                    else
                    {
                        return Error("INVALID_MESSAGE_TYPE", "Invalid message template type", HttpStatusCode.BadRequest);
                    }
                }

                Guid? catalogGuid = null;
                Guid? docTypeGuid = null;
                // These three flags are passed to LoadCustom unchanged. Only loadForGlobal also
                // feeds the in-memory fallback filter.
                var onlyGlobalCatalogId = false;
                var loadForGlobal = false;
                var globalDocTypeWithoutCatalog = false;

                if (!string.IsNullOrWhiteSpace(catalogId))
                {
                    if (string.Equals(catalogId, "IdGlobal", StringComparison.InvariantCultureIgnoreCase))
                    {
                        loadForGlobal = true;
                    }
                    else
                    {
                        if (!Guid.TryParse(catalogId, out var parsedCatalogId))
                            return Error("INVALID_CATALOG_ID", "Invalid catalog id", HttpStatusCode.BadRequest);
                        catalogGuid = parsedCatalogId;
                    }
                }
                else
                {
                    onlyGlobalCatalogId = true;
                }

                if (!string.IsNullOrWhiteSpace(docTypeId))
                {
                    if (!Guid.TryParse(docTypeId, out var parsedDocTypeId))
                        return Error("INVALID_DOC_TYPE_ID", "Invalid document type id", HttpStatusCode.BadRequest);
                    docTypeGuid = parsedDocTypeId;
                    // A doc type given without any catalog sets globalDocTypeWithoutCatalog. In
                    // that case onlyGlobalCatalogId is also already true, because catalogId was
                    // blank.
                    if (string.IsNullOrWhiteSpace(catalogId))
                        globalDocTypeWithoutCatalog = true;
                }

                var templates = new MessageTemplateCollection();
                var loadedWithFallback = false;
                try
                {
                    // Null search is sent as an empty string and null hidePreBuilt as false, so
                    // LoadCustom never receives nulls for these two.
                    templates.LoadCustom(
                        catalogGuid,
                        docTypeGuid,
                        false,
                        false,
                        false,
                        false,
                        false,
                        onlyGlobalCatalogId,
                        loadForGlobal,
                        globalDocTypeWithoutCatalog,
                        messageTypeValue,
                        search ?? "",
                        hidePreBuilt ?? false);
                }
                catch (Exception loadCustomEx) when (IsLoadCustomSyntaxFallbackError(loadCustomEx))
                {
                    // The fallback loads every template unfiltered. loadedWithFallback makes the
                    // loop below apply the type, search, pre-built, doc type, global and catalog
                    // filters in memory instead.
                    templates.LoadAll();
                    loadedWithFallback = true;
                }

                // Shared by every template in this request, so each doc type's catalog is read
                // from the database at most once while filtering.
                var catalogByDocType = new Dictionary<Guid, Guid?>();
                var fallbackFilteredTemplates = new List<MessageTemplate>();
                foreach (MessageTemplate template in templates)
                {
                    // When LoadCustom succeeded, every template is kept as is. The filter runs
                    // only after a fallback load.
                    if (!loadedWithFallback || MessageTemplateMatchesFallbackFilters(
                        template,
                        messageTypeValue,
                        catalogGuid,
                        docTypeGuid,
                        loadForGlobal,
                        search,
                        hidePreBuilt,
                        catalogByDocType))
                    {
                        fallbackFilteredTemplates.Add(template);
                    }
                }

                // Doc type names and delete signals are computed once over the whole filtered
                // list, before the per-template mapping, and not once per template.
                var docTypeLookup = ResolveMessageTemplateDocTypeNames(fallbackFilteredTemplates);
                var deletionSignals = ComputeMessageTemplateDeleteSignals(fallbackFilteredTemplates);
                var result = new List<MessageTemplateListItemResponse>();
                foreach (MessageTemplate template in fallbackFilteredTemplates)
                {
                    string catalogName = null;
                    string docTypeName = null;
                    // Catalog and doc type names stay null when the template has no doc type or
                    // the lookup has no entry for it.
                    if (template.DocTypeId.HasValue &&
                        docTypeLookup.TryGetValue(template.DocTypeId.Value, out var docTypeLookupItem))
                    {
                        docTypeName = docTypeLookupItem.DocTypeName;
                        catalogName = docTypeLookupItem.CatalogName;
                    }

                    // The result is a pair: Item1 is the can-delete flag and Item2 the reason,
                    // copied into CanDelete and CanDeleteReason.
                    var canDelete = CheckMessageTemplateCanDelete(template, deletionSignals);
                    result.Add(new MessageTemplateListItemResponse
                    {
                        Id = template.Id.Value.ToString(),
                        Name = template.Name,
                        Description = template.Description ?? "",
                        Type = template.Type,
                        Enabled = template.Enabled ?? false,
                        Visibility = template.Visibility,
                        Scope = template.Scope,
                        CatalogName = catalogName,
                        DocTypeName = docTypeName,
                        DisableUIEdit = template.DisableUIEdit ?? false,
                        CanDelete = canDelete.Item1,
                        CanDeleteReason = canDelete.Item2
                    });
                }

                // TotalCount is just the number of items returned, since nothing is paged here.
                return this.Success(new MessageTemplateListResponse { Templates = result, TotalCount = result.Count });
            }
            catch (Exception ex)
            {
                // The logged exception stays on the server. The client receives only the generic
                // message for this error code.
                LogException(ex);
                return Error(
                    "MESSAGE_TEMPLATES_LOAD_ERROR",
                    ErrorCodes.GenericMessageFor("MESSAGE_TEMPLATES_LOAD_ERROR"),
                    HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Walks the exception and each InnerException in turn, so a SQL syntax error wrapped
        /// inside another exception still triggers the fallback. Blank messages are skipped, and
        /// the match ignores case.
        /// </summary>
        private static bool IsLoadCustomSyntaxFallbackError(Exception ex)
        {
            for (var current = ex; current != null; current = current.InnerException)
            {
                if (string.IsNullOrWhiteSpace(current.Message))
                    continue;

                if (current.Message.IndexOf(
                        "Incorrect syntax near '='",
                        StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Applies the request filters to one template and returns false at the first mismatch; a
        /// template is kept only if it passes every filter given. The cache argument is read and
        /// filled in place.
        /// </summary>
        private static bool MessageTemplateMatchesFallbackFilters(
            MessageTemplate template,
            MessageTemplate.MessageType? messageType,
            Guid? catalogGuid,
            Guid? docTypeGuid,
            bool loadForGlobal,
            string search,
            bool? hidePreBuilt,
            IDictionary<Guid, Guid?> docTypeCatalogCache)
        {
            if (template == null)
                return false;

            // Compares the template's Type string with the enum name, ignoring case.
            if (messageType.HasValue &&
                !string.Equals(template.Type, messageType.Value.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            // Drops a template only when hidePreBuilt is true and DisableUIEdit is true. A null on
            // either side keeps it.
            if (hidePreBuilt == true && template.DisableUIEdit == true)
                return false;

            // Search is trimmed and then matched as a case-insensitive substring of the name or
            // the description. For example, "  inv " matches a name containing "INV". A blank name
            // or description never matches.
            if (!string.IsNullOrWhiteSpace(search))
            {
                var normalizedSearch = search.Trim();
                var matchesName = !string.IsNullOrWhiteSpace(template.Name)
                    && template.Name.IndexOf(normalizedSearch, StringComparison.OrdinalIgnoreCase) >= 0;
                var matchesDescription = !string.IsNullOrWhiteSpace(template.Description)
                    && template.Description.IndexOf(normalizedSearch, StringComparison.OrdinalIgnoreCase) >= 0;
                if (!matchesName && !matchesDescription)
                    return false;
            }

            // With a doc type filter, a template whose DocTypeId is null fails, because null never
            // equals a value.
            if (docTypeGuid.HasValue && template.DocTypeId != docTypeGuid)
                return false;

            // In global mode, only templates without a doc type are kept.
            if (loadForGlobal && template.DocTypeId.HasValue)
                return false;

            // A catalog filter is checked through the template's doc type, so a template without a
            // doc type can never match a catalog.
            if (catalogGuid.HasValue)
            {
                if (!template.DocTypeId.HasValue)
                    return false;

                if (!docTypeCatalogCache.TryGetValue(template.DocTypeId.Value, out var catalogId))
                {
                    var docType = new DocType();
                    catalogId = docType.LoadByPrimaryKey(template.DocTypeId.Value)
                        ? docType.CatalogId
                        : (Guid?)null;
                    // A null result is cached too, when the doc type row is not found, so it is
                    // not looked up again. Templates on that doc type then fail the comparison
                    // below.
                    docTypeCatalogCache[template.DocTypeId.Value] = catalogId;
                }

                if (catalogId != catalogGuid)
                    return false;
            }

            return true;
        }

        #endregion

        /// <summary>
        /// Lists users and groups as recipient choices. If docTypeId is given, it must parse (400
        /// otherwise) and name an existing doc type (404 otherwise); both lists are then loaded for
        /// that doc type instead of all rows.
        /// </summary>
        [HttpGet]
        [Route("message-template-recipient-options")]
        public IHttpActionResult GetMessageTemplateRecipientOptions([FromUri] string docTypeId = null)
        {
            try
            {
                var authUser = GetCurrentUser();
                if (authUser == null)
                    return UnauthorizedError("Unauthorized");

                var isAdmin = authUser.IsAdministrator();
                // Uses the same MessageTemplates permission as the template list.
                if (!isAdmin && !AdminPermission.UserHasSpecifiedPermissions(
                    authUser.Id.Value, AdminPermission.PermissionType.MessageTemplates))
                    return ForbiddenError("Access denied");

                Guid? docTypeGuid = null;
                if (!string.IsNullOrWhiteSpace(docTypeId))
                {
                    if (!Guid.TryParse(docTypeId, out var parsedDocTypeId))
                        return Error("INVALID_DOC_TYPE_ID", "Invalid document type id", HttpStatusCode.BadRequest);

                    var docType = new DocType();
                    if (!docType.LoadByPrimaryKey(parsedDocTypeId))
                        return NotFoundError("Document type not found");

                    docTypeGuid = parsedDocTypeId;
                }

                var users = new UserCollection();
                if (docTypeGuid.HasValue)
                    users.LoadByDocType(docTypeGuid.Value);
                else
                    users.LoadAll();

                var groups = new GroupCollection();
                if (docTypeGuid.HasValue)
                    groups.LoadByDocType(docTypeGuid.Value);
                else
                    groups.LoadAll();

                // Entries without an Id are dropped. Users are shown by DomainUserName and groups
                // by Name, each list sorted by name ignoring case.
                return this.Success(new MessageTemplateRecipientOptionsResponse
                {
                    Users = users
                            .Cast<User>()
                            .Where(user => user.Id.HasValue)
                            .Select(user => new MessageTemplateRecipientItemResponse
                            {
                                Id = user.Id.Value.ToString(),
                                Name = user.DomainUserName
                            })
                            .OrderBy(user => user.Name, StringComparer.OrdinalIgnoreCase)
                            .ToList(),
                    Groups = groups
                             .Cast<Group>()
                             .Where(group => group.Id.HasValue)
                             .Select(group => new MessageTemplateRecipientItemResponse
                             {
                                 Id = group.Id.Value.ToString(),
                                 Name = group.Name
                             })
                             .OrderBy(group => group.Name, StringComparer.OrdinalIgnoreCase)
                             .ToList()
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                // Load failures are logged and returned as BadRequest with the generic message for
                // this code.
                return Error("MESSAGE_TEMPLATE_RECIPIENTS_LOAD_ERROR", ErrorCodes.GenericMessageFor("MESSAGE_TEMPLATE_RECIPIENTS_LOAD_ERROR"), HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Returns the approval dependencies of one user. It needs the Users admin permission
        /// instead of MessageTemplates; the id must be a GUID (400) and the user must exist (404).
        /// </summary>
        [HttpGet]
        [Route("users/{id}/approval-dependencies")]
        public IHttpActionResult GetUserApprovalDependencies(string id)
        {
            try
            {
                var authUser = GetCurrentUser();
                if (authUser == null)
                    return UnauthorizedError("Unauthorized");

                var isAdmin = authUser.IsAdministrator();
                if (!isAdmin && !AdminPermission.UserHasSpecifiedPermissions(
                    authUser.Id.Value, AdminPermission.PermissionType.Users))
                    return ForbiddenError("Access denied");

                if (!Guid.TryParse(id, out var userGuid))
                    return Error("INVALID_USER_ID", "Invalid user ID format", HttpStatusCode.BadRequest);

                var user = new User();
                if (!user.LoadByPrimaryKey(userGuid))
                    return NotFoundError("User not found");

                // Both counts in the response come from this one list: HistoricalOrphanCount
                // counts items flagged IsHistoricalOrphan, and ReachableBlockingCount counts items
                // flagged BlocksDeletion.
                var dependencies = BuildUserApprovalDependencies(user);

                return this.Success(new UserApprovalDependencyListResponse
                {
                    Dependencies = dependencies,
                    HistoricalOrphanCount = dependencies.Count(d => d.IsHistoricalOrphan),
                    ReachableBlockingCount = dependencies.Count(d => d.BlocksDeletion)
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                // Any error while building dependencies is logged and returned as BadRequest with
                // a generic message.
                return Error("USER_APPROVAL_DEPENDENCIES_LOAD_ERROR", ErrorCodes.GenericMessageFor("USER_APPROVAL_DEPENDENCIES_LOAD_ERROR"), HttpStatusCode.BadRequest);
            }
        }
    }
}
