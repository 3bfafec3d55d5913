/*
 * Serves administrator API endpoints for two areas: search components from a component library,
 * and custom menu items. Preparing a search generation fetches an activation descriptor from the
 * component library and passes it to the semantic search service. Removing a component goes to the
 * semantic search service alone, and pause, resume and cancel share one helper that talks to the
 * component library. Every endpoint first rejects a missing user as unauthorized and a
 * non-administrator as forbidden, though the custom menu endpoints also admit users holding the
 * CustomMenuItems permission. Known service exceptions are turned into error codes with
 * user-facing messages, while the menu endpoints log any exception and return a generic message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Http;
using Newtonsoft.Json;
using System.Data.SqlClient;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using Dravobex.NetExt;
using Dravobex.ContentCentral.WebUI.Api.Filters;
using Dravobex.ContentCentral.SemanticSearch.Client;
using Dravobex.ContentCentral.SemanticSearch.Contracts;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class AdminController : ReactApiController
    {
        /// <summary>
        /// Runs in two steps, each with its own client: the component library client (two-minute
        /// timeout) returns the activation descriptor, then the semantic search client (ten-minute
        /// timeout) prepares a generation from that descriptor. The first step must finish first
        /// because its descriptor is the only input to the second.
        /// </summary>
        [HttpPost]
        [Route("component-library/components/{componentId}/{version}/prepare-generation")]
        public async System.Threading.Tasks.Task<IHttpActionResult> PrepareComponentLibraryGeneration(
            string componentId,
            string version)
        {
            User cu = GetCurrentUser();
            if (cu == null)
                return UnauthorizedError("Unauthorized");
            if (!cu.IsAdministrator())
                return ForbiddenError("Access denied");
            // Both route values are checked before any configuration is loaded or any service is
            // contacted, so a malformed identity never reaches either client.
            if (!IsComponentIdentity(componentId) ||
                !IsComponentIdentity(version))
            {
                return Error(
                    "INVALID_REQUEST",
                    "The selected component is invalid.");
            }

            try
            {
                ComponentClientConfiguration componentConfiguration =
                    ComponentClientConfiguration.Load();
                // A disabled configuration returns here, before EnsureRunning is called, so the
                // component library service is not touched when it is switched off.
                if (!componentConfiguration.Enabled)
                {
                    return Error(
                        "COMPONENT_LIBRARY_NOT_INSTALLED",
                        "The Component Library is not installed.");
                }
                // Any ComponentLibraryServiceException is caught below and reported as
                // SMART_SEARCH_UNAVAILABLE rather than as a component library error.
                ComponentLibraryServiceController.EnsureRunning();
                ComponentActivationDescriptor descriptor;
                // The using block disposes the component library client once the descriptor is in
                // hand, before the longer semantic search call begins.
                using (ComponentLibraryClient componentClient = new ComponentLibraryClient(
                    componentConfiguration,
                    TimeSpan.FromMinutes(2)))
                {
                    descriptor = await componentClient.GetActivationDescriptorAsync(
                        componentId,
                        version,
                        GetRequestCancellationToken()).ConfigureAwait(false);
                }
                SemanticClientConfiguration runtimeConfiguration =
                    SemanticClientConfiguration.Load();
                using (SemanticSearchClient semanticClient = new SemanticSearchClient(
                    runtimeConfiguration,
                    TimeSpan.FromMinutes(10)))
                {
                    SemanticGenerationPreparationResponse prepared =
                        await semanticClient.PrepareComponentGenerationAsync(
                            descriptor,
                            GetRequestCancellationToken()).ConfigureAwait(false);
                    return Success(prepared);
                }
            }
            catch (ComponentLibraryClientException ex)
            {
                // The client's error code is upper-cased into the returned code, so a code of
                // "not_ready" becomes "COMPONENT_LIBRARY_NOT_READY".
                return Error(
                    "COMPONENT_LIBRARY_" + ex.Code.ToUpperInvariant(),
                    "The selected Search option is not ready.");
            }
            catch (SemanticClientException ex)
                when (ex.Code == "generation_successor_exists")
            {
                // Only the "generation_successor_exists" code reaches this handler; a
                // SemanticClientException with any other code fails this filter and is handled by
                // the general catch below.
                return Error(
                    "SMART_SEARCH_REPLACEMENT_EXISTS",
                    "Another replacement is already being prepared. Finish it or discard it before choosing a different search level.");
            }
            catch (Exception ex) when (
                ex is ComponentClientConfigurationException ||
                ex is ComponentLibraryServiceException ||
                ex is SemanticClientException ||
                ex is SemanticClientConfigurationException)
            {
                // Exception types outside this list are not caught in this method and propagate
                // out of the action unlogged.
                return Error(
                    "SMART_SEARCH_UNAVAILABLE",
                    "Search administration is temporarily unavailable.");
            }
        }

        /// <summary>
        /// Uses only the semantic search client with a two-minute timeout, so unlike preparation it
        /// neither checks the component library configuration nor calls EnsureRunning.
        /// </summary>
        [HttpDelete]
        [Route(
            "component-library/components/{componentId}/{version}")]
        public async System.Threading.Tasks.Task<IHttpActionResult>
            RemoveComponentLibraryComponent(
                string componentId,
                string version)
        {
            User cu = GetCurrentUser();
            if (cu == null)
                return UnauthorizedError("Unauthorized");
            if (!cu.IsAdministrator())
                return ForbiddenError("Access denied");
            if (!IsComponentIdentity(componentId) ||
                !IsComponentIdentity(version))
            {
                return Error(
                    "INVALID_REQUEST",
                    "The selected component is invalid.");
            }

            try
            {
                SemanticClientConfiguration configuration =
                    SemanticClientConfiguration.Load();
                using (SemanticSearchClient client = new SemanticSearchClient(
                    configuration,
                    TimeSpan.FromMinutes(2)))
                {
                    SemanticComponentRemovalResponse response =
                        await client.RemoveComponentAsync(
                            componentId,
                            version,
                            GetRequestCancellationToken()).ConfigureAwait(false);
                    return Success(response);
                }
            }
            catch (SemanticClientException exception)
                when (exception.Code == "component_referenced")
            {
                // Each of the three code-filtered handlers matches one distinct code, so their
                // order among themselves does not matter, but all must stay ahead of the general
                // SemanticClientException handler or that handler would catch these codes first.
                return Error(
                    "SMART_SEARCH_COMPONENT_IN_USE",
                    "This download is still protecting a current, replacement, or rollback search index.");
            }
            catch (SemanticClientException exception)
                when (exception.Code ==
                    "component_dependency_in_use")
            {
                return Error(
                    "SMART_SEARCH_COMPONENT_DEPENDENCY_IN_USE",
                    "Another downloaded search option still requires this component.");
            }
            catch (SemanticClientException exception)
                when (exception.Code ==
                    "component_reference_state_invalid")
            {
                return Error(
                    "SMART_SEARCH_COMPONENT_REFERENCE_STATE_INVALID",
                    "Search could not safely verify every index reference. Repair Search before removing downloads.");
            }
            catch (Exception ex) when (
                ex is SemanticClientException ||
                ex is SemanticClientConfigurationException)
            {
                // Covers semantic client errors with unrecognised codes as well as configuration
                // load failures.
                return Error(
                    "SMART_SEARCH_UNAVAILABLE",
                    "Search administration is temporarily unavailable.");
            }
        }

        /// <summary>
        /// The ":guid" route constraint means only GUID-shaped segments match this route. The
        /// lambda captures operationId and is run by the shared helper once the client exists.
        /// </summary>
        [HttpPost]
        [Route("component-library/operations/{operationId:guid}/pause")]
        public Task<IHttpActionResult> PauseComponentLibraryOperation(
            Guid operationId) =>
            RunComponentLibraryAction(
                client => client.PauseAsync(
                    operationId,
                    GetRequestCancellationToken()));

        /// <summary>
        /// Same pattern as pause; only the client call differs.
        /// </summary>
        [HttpPost]
        [Route("component-library/operations/{operationId:guid}/resume")]
        public Task<IHttpActionResult> ResumeComponentLibraryOperation(
            Guid operationId) =>
            RunComponentLibraryAction(
                client => client.ResumeAsync(
                    operationId,
                    GetRequestCancellationToken()));

        /// <summary>
        /// Same pattern as pause; only the client call differs.
        /// </summary>
        [HttpPost]
        [Route("component-library/operations/{operationId:guid}/cancel")]
        public Task<IHttpActionResult>
            CancelComponentLibraryOperation(Guid operationId) =>
            RunComponentLibraryAction(
                client => client.CancelAsync(
                    operationId,
                    GetRequestCancellationToken()));

        /// <summary>
        /// Shared pipeline for the operation endpoints: it checks authorisation, returns early if
        /// the component library is disabled, calls EnsureRunning, opens a client and awaits the
        /// supplied action. The client result is then wrapped in Success. T lets each client call
        /// keep its own response type, and a null timeout falls back to 30 seconds, which is the
        /// case for the three callers above because none passes a timeout.
        /// </summary>
        private async Task<IHttpActionResult> RunComponentLibraryAction<T>(
            Func<ComponentLibraryClient, Task<T>> action,
            TimeSpan? timeout = null)
        {
            User cu = GetCurrentUser();
            if (cu == null)
                return UnauthorizedError("Unauthorized");
            if (!cu.IsAdministrator())
                return ForbiddenError("Access denied");

            try
            {
                ComponentClientConfiguration configuration =
                    ComponentClientConfiguration.Load();
                if (!configuration.Enabled)
                {
                    return Error(
                        "COMPONENT_LIBRARY_NOT_INSTALLED",
                        "The Component Library is not installed.");
                }
                ComponentLibraryServiceController.EnsureRunning();

                using (ComponentLibraryClient client =
                    new ComponentLibraryClient(
                        configuration,
                        timeout ?? TimeSpan.FromSeconds(30)))
                {
                    // The action is awaited inside the using block, so the client is not disposed
                    // until the call finishes.
                    T result = await action(client).ConfigureAwait(false);
                    return Success(result);
                }
            }
            catch (ComponentLibraryClientException ex)
            {
                // Uses the same code mapping as preparation, for example "busy" becomes
                // "COMPONENT_LIBRARY_BUSY", but with a generic action-failure message.
                return Error(
                    "COMPONENT_LIBRARY_" + ex.Code.ToUpperInvariant(),
                    "The Component Library could not complete that action.");
            }
            catch (Exception ex) when (
                ex is ComponentClientConfigurationException ||
                ex is ComponentLibraryServiceException)
            {
                return Error(
                    "COMPONENT_LIBRARY_UNAVAILABLE",
                    "The Component Library is temporarily unavailable.");
            }
        }

        /// <summary>
        /// Accepts 1 to 128 characters, each a letter or digit under Char.IsLetterOrDigit (which
        /// includes non-ASCII letters) or one of '.', '_' and '-'. For example "core-search_1.2"
        /// passes, while "a/b", a blank string or a 129-character string fail.
        /// </summary>
        private static bool IsComponentIdentity(string value)
        {
            if (String.IsNullOrWhiteSpace(value) || value.Length > 128)
                return false;
            return value.All(ch =>
                Char.IsLetterOrDigit(ch) ||
                ch == '.' ||
                ch == '_' ||
                ch == '-');
        }

        /// <summary>
        /// Stricter than IsComponentIdentity: it allows 1 to 64 characters of lowercase ASCII
        /// letters, ASCII digits and '-', and the first character must be a lowercase letter. For
        /// example "media-2" passes, while "2media", "Media" and "media_2" fail.
        /// </summary>
        private static bool IsOfflineMediaIdentity(string value)
        {
            if (String.IsNullOrWhiteSpace(value) || value.Length > 64)
                return false;
            char first = value[0];
            if (first < 'a' || first > 'z')
                return false;
            // Because && binds tighter than ||, each pair of comparisons forms one range check.
            return value.All(ch =>
                ch >= 'a' && ch <= 'z' ||
                ch >= '0' && ch <= '9' ||
                ch == '-');
        }

        /// <summary>
        /// Returns false when the first source is a Static value using a reserved system segment.
        /// </summary>
        private static bool IsFirstStaticSourceAllowed(List<CustomMenuItemSourceRequest> sourceItems)
        {
            // A null or empty source list has nothing to check, so it is allowed.
            if (sourceItems == null || sourceItems.Count == 0)
                return true;
            CustomMenuItemSourceRequest first = sourceItems[0];
            // Only the first entry is inspected, and a null or non-Static first entry passes
            // without calling the URL validator.
            if (first == null || first.Type != "Static")
                return true;
            return CustomMenuUrlValidator.IsAllowedFirstStaticSegment(first.StaticValue);
        }

        #region Custom Menu Items

        /// <summary>
        /// Returns every custom menu item as one unpaged list, ordered by sub-menu path and then by
        /// title.
        /// </summary>
        [HttpGet]
        [Route("custom-menu-items")]
        public IHttpActionResult GetCustomMenuItems()
        {
            try
            {
                // The permission checks sit inside the try, so an exception raised while resolving
                // the user or its permissions is also logged and returned as
                // CUSTOM_MENU_ITEMS_ERROR.
                User cu = GetCurrentUser();
                if (cu == null)
                    return UnauthorizedError("Unauthorized");
                if (!cu.IsAdministrator())
                {
                    if (!AdminPermission.UserHasSpecifiedPermissions(
                        cu.Id.Value, AdminPermission.PermissionType.CustomMenuItems))
                        return ForbiddenError("Access denied");
                }

                CustomMenuItemv7Collection coll = new CustomMenuItemv7Collection();
                // The ordering is set on the query before Load runs it, because the collection
                // takes its rows only from that Load call.
                coll.Query.OrderBy(
                    coll.Query.SubMenuPath.Ascending,
                    coll.Query.Title.Ascending);
                coll.Query.Load();

                // Ids are formatted with "N" (32 hex digits, no hyphens). A null SubMenuPath
                // becomes "", and a null Enabled counts as false and so displays "No".
                List<CustomMenuItemListResponse> items = coll.Select(item => new CustomMenuItemListResponse
                {
                    Id = item.Id.Value.ToString("N"),
                    Title = item.Title,
                    SubMenuPath = item.SubMenuPath ?? "",
                    Type = item.Type,
                    Enabled = item.Enabled ?? false,
                    EnabledDisplay = (item.Enabled ?? false) ? "Yes" : "No",
                    Details = item.MenuItemAbstract
                }).ToList();

                // TotalCount is simply the number of items loaded, because nothing is filtered or
                // paged.
                return Success(new CustomMenuItemListResult
                {
                    Items = items,
                    TotalCount = items.Count
                });
            }
            catch (Exception ex)
            {
                LogException(ex); return Error("CUSTOM_MENU_ITEMS_ERROR", ErrorCodes.GenericMessageFor("CUSTOM_MENU_ITEMS_ERROR"));
            }
        }

        [HttpDelete]
        [Route("custom-menu-items/{id}")]
        public IHttpActionResult DeleteCustomMenuItem(string id)
        {
            try
            {
                // The authorisation rule is the same as for listing, so a non-administrator needs
                // the CustomMenuItems permission.
                User cu = GetCurrentUser();
                if (cu == null)
                    return UnauthorizedError("Unauthorized");
                if (!cu.IsAdministrator())
                {
                    if (!AdminPermission.UserHasSpecifiedPermissions(
                        cu.Id.Value, AdminPermission.PermissionType.CustomMenuItems))
                        return ForbiddenError("Access denied");
                }

                Guid menuId;
                // Guid.TryParse accepts the "N" form produced by the list endpoint as well as the
                // hyphenated form.
                if (!Guid.TryParse(id, out menuId))
                    return Error("INVALID_ID", "Invalid menu item ID");

                CustomMenuItemv7 item = new CustomMenuItemv7();
                // Unlike GetCustomMenuItem, a missing item is reported through Error with the code
                // "NOT_FOUND" rather than through NotFoundError.
                if (!item.LoadByPrimaryKey(menuId))
                    return Error("NOT_FOUND", "Custom menu item not found");

                CustomMenuItemv7SourceCollection src = new CustomMenuItemv7SourceCollection();
                // Source rows are marked and saved only when the load reports rows for this item,
                // and they are saved before the item itself is deleted.
                if (src.LoadByCustomMenuItem(menuId))
                {
                    src.MarkAllAsDeleted();
                    src.Save();
                }

                // The item is deleted last; an exception in either save is logged and returned as
                // DELETE_CUSTOM_MENU_ITEM_ERROR.
                item.MarkAsDeleted();
                item.Save();

                return Success(new { message = "Custom menu item deleted successfully" });
            }
            catch (Exception ex)
            {
                LogException(ex); return Error("DELETE_CUSTOM_MENU_ITEM_ERROR", ErrorCodes.GenericMessageFor("DELETE_CUSTOM_MENU_ITEM_ERROR"));
            }
        }
        /// <summary>
        /// Builds the full editing view of one menu item, combining its stored fields,
        /// launch-window options from its XML key/value pairs, and its source rows.
        /// </summary>
        [HttpGet]
        [Route("custom-menu-items/{id}")]
        public IHttpActionResult GetCustomMenuItem(string id)
        {
            try
            {
                User cu = GetCurrentUser();
                if (cu == null)
                    return UnauthorizedError("Unauthorized");
                if (!cu.IsAdministrator())
                {
                    if (!AdminPermission.UserHasSpecifiedPermissions(
                        cu.Id.Value, AdminPermission.PermissionType.CustomMenuItems))
                        return ForbiddenError("Access denied");
                }

                Guid menuId;
                if (!Guid.TryParse(id, out menuId))
                    return Error("INVALID_ID", "Invalid menu item ID");

                CustomMenuItemv7 item = new CustomMenuItemv7();
                if (!item.LoadByPrimaryKey(menuId))
                    return NotFoundError("Custom menu item not found");

                CustomMenuItemv7SourceCollection srcColl = new CustomMenuItemv7SourceCollection();
                // The load result is ignored, so an item with no sources returns an empty
                // SourceItems list.
                srcColl.LoadByCustomMenuItem(menuId);

                var opts = item.GetOptionsFromXmlKeyValuePairs();

                // Missing option keys fall back to an 800 by 500 window with every flag false. A
                // present key is parsed, so idLaunchWidth "1024" gives 1024 and Boolean.Parse
                // accepts "true" or "True". A malformed value throws and ends in the generic
                // GET_CUSTOM_MENU_ITEM_ERROR response.
                var response = new CustomMenuItemDetailResponse
                {
                    Id = item.Id.Value.ToString("N"),
                    Title = item.Title,
                    ParentMenu = item.ParentMenu,
                    SubMenuPath = item.SubMenuPath ?? "",
                    Type = item.Type,
                    Enabled = item.Enabled ?? false,
                    LaunchWidth = opts.ContainsKey("idLaunchWidth") ? Int32.Parse(opts["idLaunchWidth"]) : 800,
                    LaunchHeight = opts.ContainsKey("idLaunchHeight") ? Int32.Parse(opts["idLaunchHeight"]) : 500,
                    LaunchLocation = opts.ContainsKey("idLaunchLocation") && Boolean.Parse(opts["idLaunchLocation"]),
                    LaunchMenubar = opts.ContainsKey("idLaunchMenubar") && Boolean.Parse(opts["idLaunchMenubar"]),
                    LaunchToolbar = opts.ContainsKey("idLaunchToolbar") && Boolean.Parse(opts["idLaunchToolbar"]),
                    LaunchStatus = opts.ContainsKey("idLaunchStatus") && Boolean.Parse(opts["idLaunchStatus"]),
                    LaunchDirectories = opts.ContainsKey("idLaunchDirectories") && Boolean.Parse(opts["idLaunchDirectories"]),
                    LaunchScrollbars = opts.ContainsKey("idLaunchScrollbars") && Boolean.Parse(opts["idLaunchScrollbars"]),
                    LaunchResizable = opts.ContainsKey("idLaunchResizable") && Boolean.Parse(opts["idLaunchResizable"]),
                    SourceItems = srcColl.Select(s => new CustomMenuItemSourceResponse
                    {
                        Id = s.Id.Value.ToString("N"),
                        Type = s.Type,
                        StaticValue = s.StaticValue,
                        DocTypeFieldName = s.DocTypeFieldName,
                        SystemFieldKey = s.SystemFieldKey,
                        UrlEncoded = s.UrlEncoded ?? false,
                        ItemOrder = s.ItemOrder ?? 0,
                        ExternalApplicationId = s.ExternalApplicationId.HasValue
                            ? s.ExternalApplicationId.Value.ToString("N") : null
                    }).ToList()
                };

                // Sources are listed in the order the collection loaded them and are not re-sorted
                // by ItemOrder here; a null ExternalApplicationId is returned as null.
                return Success(response);
            }
            catch (Exception ex)
            {
                LogException(ex); return Error("GET_CUSTOM_MENU_ITEM_ERROR", ErrorCodes.GenericMessageFor("GET_CUSTOM_MENU_ITEM_ERROR"));
            }
        }
        #endregion
    }
}
