/*
 * Serves the admin React endpoints that fill workflow lookup dropdowns (groups, external
 * applications, export, report and packet templates) and that list user menu types and the items
 * of one user menu or sub-menu. Every endpoint follows the same sequence: resolve the current
 * user, return 401 when there is none, then return 403 unless the user is an administrator or
 * holds the Workflow or UserMenus admin permission. After that it loads a business-object
 * collection, maps each record that has an Id into a small response object, and wraps the result
 * in a Success envelope. Any exception is logged and turned into an error response with an
 * endpoint-specific code. The menu-items endpoint merges three sources into one list sorted by
 * index: built-in enum entries, derived sub-menu folders and custom menu items. Saved per-menu
 * settings supply each entry's order and enabled state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using Dravobex.ContentCentral.WebUI.Model.Utility;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    /// <summary>
    /// API Controller for React Admin functionality
    /// Provides endpoints for admin-only operations accessed by the React frontend
    /// </summary>
    public partial class AdminController : ReactApiController
    {
        // ==================================================================================
        // Workflow Lookup Endpoints - Populate dropdowns in Workflow Detail panels
        // ==================================================================================

        /// <summary>
        /// GET /api/react/admin/workflow/lookups/groups
        /// Returns groups for WorkflowUpdateIndexService group filter dropdown
        /// Optionally filtered by catalog or docType for relevance
        /// </summary>
        [HttpGet]
        [Route("workflow/lookups/groups")]
        public IHttpActionResult GetWorkflowLookupGroups(string catalogId = null, string docTypeId = null)
        {
            // The whole body is guarded so that any failure, including one thrown by the
            // authorization lookups, ends in the logged WORKFLOW_LOOKUP_GROUPS_ERROR response
            // instead of an unhandled exception.
            try
            {
                var user = GetCurrentUser();
                // A missing user returns 401 before any permission check, so the later
                // user.Id.Value access only runs for a resolved user.
                if (user == null)
                {
                    return this.UnauthorizedError();
                }

                // Because of short-circuiting, administrators skip the permission lookup entirely;
                // for everyone else the Workflow permission is checked against the user's Id.
                if (!user.IsAdministrator() && !AdminPermission.UserHasSpecifiedPermissions(user.Id.Value,
                    AdminPermission.PermissionType.Workflow))
                {
                    return this.ForbiddenError("Access denied");
                }

                var items = new List<WorkflowLookupItem>();

                var groups = new GroupCollection();
                Guid docTypeGuid;
                Guid catalogGuid;
                // The docTypeId filter wins over catalogId. An id that is empty or not a valid
                // Guid is ignored and the next option is tried, so a malformed docTypeId with a
                // valid catalogId loads by catalog, and two bad ids load all groups.
                if (!string.IsNullOrEmpty(docTypeId) && Guid.TryParse(docTypeId, out docTypeGuid))
                {
                    groups.LoadByDocType(docTypeGuid);
                }
                else if (!string.IsNullOrEmpty(catalogId) && Guid.TryParse(catalogId, out catalogGuid))
                {
                    groups.LoadByCatalog(catalogGuid);
                }
                else
                {
                    // With no usable filter, the response contains every group that LoadAll
                    // returns.
                    groups.LoadAll();
                }

                // The boolean result of the Load call is not checked here; the loop simply
                // iterates whatever the collection holds, so a load that finds nothing gives an
                // empty items array.
                foreach (var group in groups)
                {
                    // Groups without an Id are left out, because the dropdown value is the Id
                    // rendered as a string.
                    if (group.Id.HasValue)
                    {
                        items.Add(new WorkflowLookupItem
                        {
                            Id = group.Id.Value.ToString(),
                            Name = group.Name
                        });
                    }
                }

                // The list is wrapped as { items } so the client always receives an items
                // property, even when the array is empty.
                return this.Success(new { items });
            }
            catch (Exception ex)
            {
                this.LogException(ex);
                // The client only gets the generic message for this code; the exception details go
                // only to the log written by the line above.
                return this.Error("WORKFLOW_LOOKUP_GROUPS_ERROR", ErrorCodes.GenericMessageFor("WORKFLOW_LOOKUP_GROUPS_ERROR"));
            }
        }

        /// <summary>
        /// GET /api/react/admin/workflow/lookups/external-applications
        /// Returns external applications for WorkflowSendExternalApplicationService app filter dropdown
        /// Filtered by scope type (Catalog, Global, DocType)
        /// </summary>
        [HttpGet]
        [Route("workflow/lookups/external-applications")]
        public IHttpActionResult GetWorkflowLookupExternalApplications(string scopeType = null,
            string catalogId = null, string docTypeId = null)
        {
            // Follows the same authorization and error-handling pattern as the groups lookup, with
            // its own error code.
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                {
                    return this.UnauthorizedError();
                }

                if (!user.IsAdministrator() && !AdminPermission.UserHasSpecifiedPermissions(user.Id.Value,
                    AdminPermission.PermissionType.Workflow))
                {
                    return this.ForbiddenError("Access denied");
                }

                var items = new List<WorkflowLookupItem>();

                var apps = new ExternalApplicationCollection();
                Guid docTypeGuid;
                Guid catalogGuid;
                // Tracks the Load call's result so that an unsuccessful load returns an empty list
                // instead of iterating the collection.
                bool loaded = false;

                // scopeType is matched with case-sensitive string equality. When the scope is
                // DocType or Catalog but its id is missing or unparseable, none of the later scope
                // checks match either, so the request falls through to LoadAll. For example,
                // scopeType=DocType with docTypeId=abc returns all applications.
                if (scopeType == "DocType" && !string.IsNullOrEmpty(docTypeId) &&
                    Guid.TryParse(docTypeId, out docTypeGuid))
                {
                    loaded = apps.LoadByDocType(docTypeGuid);
                }
                else if (scopeType == "Catalog" && !string.IsNullOrEmpty(catalogId) &&
                    Guid.TryParse(catalogId, out catalogGuid))
                {
                    loaded = apps.LoadByCatalog(catalogGuid);
                }
                else if (scopeType == "Global")
                {
                    // The Global scope needs no id and ignores both catalogId and docTypeId.
                    loaded = apps.LoadGlobal();
                }
                else
                {
                    // This branch also covers a null or unrecognised scopeType, so calling with no
                    // parameters lists every external application.
                    loaded = apps.LoadAll();
                }

                // When the chosen Load returns false, the items list stays empty and the response
                // is still a success.
                if (loaded)
                {
                    foreach (var app in apps)
                    {
                        if (app.Id.HasValue)
                        {
                            items.Add(new WorkflowLookupItem
                            {
                                Id = app.Id.Value.ToString(),
                                Name = app.Name
                            });
                        }
                    }
                }

                return this.Success(new { items });
            }
            catch (Exception ex)
            {
                this.LogException(ex);
                return this.Error("WORKFLOW_LOOKUP_EXTERNAL_APPLICATIONS_ERROR",
                    ErrorCodes.GenericMessageFor("WORKFLOW_LOOKUP_EXTERNAL_APPLICATIONS_ERROR"));
            }
        }

        /// <summary>
        /// GET /api/react/admin/workflow/lookups/export-templates
        /// Returns export data templates for WorkflowExportDataTemplateService template filter dropdown
        /// </summary>
        [HttpGet]
        [Route("workflow/lookups/export-templates")]
        public IHttpActionResult GetWorkflowLookupExportTemplates(string docTypeId = null)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                {
                    return this.UnauthorizedError();
                }

                if (!user.IsAdministrator() && !AdminPermission.UserHasSpecifiedPermissions(user.Id.Value,
                    AdminPermission.PermissionType.Workflow))
                {
                    return this.ForbiddenError("Access denied");
                }

                var items = new List<WorkflowLookupItem>();

                var templates = new ExportDataTemplateCollection();
                // All templates are loaded first, and the docType filter is applied in memory
                // during the loop below.
                templates.LoadAll();

                // Left null when docTypeId is absent or not a Guid; in that case no filtering
                // happens and every template with an Id is returned.
                Guid? docTypeGuid = null;
                Guid parsedDocTypeId;
                if (!string.IsNullOrEmpty(docTypeId) && Guid.TryParse(docTypeId, out parsedDocTypeId))
                {
                    docTypeGuid = parsedDocTypeId;
                }

                foreach (var template in templates)
                {
                    if (template.Id.HasValue)
                    {
                        // Filter by docType if specified (show templates for this docType or global ones)
                        if (docTypeGuid.HasValue && template.DocTypeId.HasValue &&
                            template.DocTypeId.Value != docTypeGuid.Value)
                        {
                            continue;
                        }

                        items.Add(new WorkflowLookupItem
                        {
                            Id = template.Id.Value.ToString(),
                            Name = template.Name
                        });
                    }
                }

                return this.Success(new { items });
            }
            catch (Exception ex)
            {
                this.LogException(ex);
                return this.Error("WORKFLOW_LOOKUP_EXPORT_TEMPLATES_ERROR",
                    ErrorCodes.GenericMessageFor("WORKFLOW_LOOKUP_EXPORT_TEMPLATES_ERROR"));
            }
        }

        /// <summary>
        /// GET /api/react/admin/workflow/lookups/report-templates
        /// Returns report templates for WorkflowPrintReportService template filter dropdown
        /// </summary>
        [HttpGet]
        [Route("workflow/lookups/report-templates")]
        public IHttpActionResult GetWorkflowLookupReportTemplates()
        {
            // The report-template lookup takes no parameters and returns every template with an
            // Id, unfiltered.
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                {
                    return this.UnauthorizedError();
                }

                if (!user.IsAdministrator() && !AdminPermission.UserHasSpecifiedPermissions(user.Id.Value,
                    AdminPermission.PermissionType.Workflow))
                {
                    return this.ForbiddenError("Access denied");
                }

                var items = new List<WorkflowLookupItem>();

                var templates = new ReportTemplateCollection();
                // As with groups, the result of LoadAll is not checked; an empty collection gives
                // an empty items array.
                templates.LoadAll();

                foreach (var template in templates)
                {
                    if (template.Id.HasValue)
                    {
                        items.Add(new WorkflowLookupItem
                        {
                            Id = template.Id.Value.ToString(),
                            Name = template.Name
                        });
                    }
                }

                return this.Success(new { items });
            }
            catch (Exception ex)
            {
                this.LogException(ex);
                return this.Error("WORKFLOW_LOOKUP_REPORT_TEMPLATES_ERROR",
                    ErrorCodes.GenericMessageFor("WORKFLOW_LOOKUP_REPORT_TEMPLATES_ERROR"));
            }
        }

        /// <summary>
        /// GET /api/react/admin/workflow/lookups/packet-templates
        /// Returns packet templates for WorkflowCreateDocumentPacketService template filter dropdown
        /// </summary>
        [HttpGet]
        [Route("workflow/lookups/packet-templates")]
        public IHttpActionResult GetWorkflowLookupPacketTemplates()
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                {
                    return this.UnauthorizedError();
                }

                if (!user.IsAdministrator() && !AdminPermission.UserHasSpecifiedPermissions(user.Id.Value,
                    AdminPermission.PermissionType.Workflow))
                {
                    return this.ForbiddenError("Access denied");
                }

                // This list holds anonymous objects instead of WorkflowLookupItem because each
                // entry carries an extra primaryDocTypeId field. The property names are written in
                // lowercase here.
                var items = new List<object>();

                var templates = new PacketTemplateCollection();
                // All packet templates are returned; this endpoint has no filter parameters.
                templates.LoadAll();

                foreach (var template in templates)
                {
                    if (template.Id.HasValue)
                    {
                        // Include primary docType so UI can auto-set docType dropdown
                        items.Add(new
                        {
                            id = template.Id.Value.ToString(),
                            name = template.Name,
                            primaryDocTypeId = template.PrimaryDocTypeId.HasValue
                                ? template.PrimaryDocTypeId.Value.ToString()
                                : ""
                        });
                    }
                }

                // A template with no primary docType gets an empty string for primaryDocTypeId,
                // not null, so the client always receives a string.
                return this.Success(new { items });
            }
            catch (Exception ex)
            {
                this.LogException(ex);
                return this.Error("WORKFLOW_LOOKUP_PACKET_TEMPLATES_ERROR",
                    ErrorCodes.GenericMessageFor("WORKFLOW_LOOKUP_PACKET_TEMPLATES_ERROR"));
            }
        }

        // User Menu API Endpoints: user menu business logic for action drawer, client portal, and brain trust management

        /// <summary>
        /// GET /api/react/admin/user-menus/types
        /// Returns available user menu types
        /// </summary>
        [HttpGet]
        [Route("user-menus/types")]
        public IHttpActionResult GetUserMenuTypes()
        {
            // Uses the UserMenus permission instead of Workflow, and reports failures through
            // ErrorWithLogging, which takes the exception and a message directly.
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                {
                    return this.UnauthorizedError();
                }

                // Check admin permission (SystemEditor)
                if (!user.IsAdministrator() && !AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, AdminPermission.PermissionType.UserMenus))
                {
                    return this.ForbiddenError("Access denied");
                }

                // Builds one entry per key in UserMenuTypes. When UserMenuTypeDisplayNames has no
                // entry for a key, the raw key is used as the display name.
                var menuTypes = UserMenuTypes.Select(kvp => new UserMenuTypeResponse
                {
                    TypeName = kvp.Key,
                    DisplayName = UserMenuTypeDisplayNames.ContainsKey(kvp.Key) ? UserMenuTypeDisplayNames[kvp.Key] : kvp.Key
                }).ToList();

                return this.Success(new { menuTypes });
            }
            catch (Exception ex)
            {
                return this.ErrorWithLogging("USER_MENU_TYPES_ERROR", ex, "Failed to load user menu types");
            }
        }

        /// <summary>
        /// GET /api/react/admin/user-menus/{menuTypeName}/items?subMenuPath=
        /// Gets user menu items for the specified menu type and optional sub-menu path
        /// Builds the hierarchical menu structure
        /// </summary>
        [HttpGet]
        [Route("user-menus/{menuTypeName}/items")]
        public IHttpActionResult GetUserMenuItems(string menuTypeName, string subMenuPath = null)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                {
                    return this.UnauthorizedError();
                }

                // Check admin permission (SystemEditor)
                if (!user.IsAdministrator() && !AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, AdminPermission.PermissionType.UserMenus))
                {
                    return this.ForbiddenError("Access denied");
                }

                // menuTypeName comes from the route and must exactly match a UserMenuTypes key;
                // otherwise the request returns 400 with the rejected name in the message.
                if (!UserMenuTypes.ContainsKey(menuTypeName))
                {
                    return this.Error("INVALID_MENU_TYPE", "Invalid menu type: " + menuTypeName, HttpStatusCode.BadRequest);
                }

                // The value is an enum Type. Its values supply the built-in items, and its Name is
                // the parent-menu key used in the custom-item queries and response keys below.
                var menuEnumType = UserMenuTypes[menuTypeName];

                // Get existing user menu items for this menu type
                var existingUserMenuItems = new UserMenuItemv7Collection();
                // Holds the saved per-menu settings (index, enabled flag, sub-menu path, custom
                // item id). Each source below looks up its own record in this collection to
                // override the default order and state.
                existingUserMenuItems.LoadByUserMenuTypeInDisplayOrder(menuEnumType);

                var menuItems = new List<UserMenuItemResponse>();
                // Shared counter across all three sources. Any entry without a saved record gets
                // the next value (0, 1, 2, …) in the order it is visited, so unsaved entries keep
                // their build order among themselves.
                var nextDefaultIndex = 0;

                // Add default enum items ONLY if not viewing a sub-menu (drilling down)
                if (string.IsNullOrEmpty(subMenuPath))
                {
                    // Built-in enum entries appear only at the root of a menu. A request with a
                    // subMenuPath skips this block and shows only sub-menu folders and custom
                    // items.
                    foreach (Enum enumItem in Enum.GetValues(menuEnumType))
                    {
                        // Skip custom item and SubMenu enum items - these are added below
                        if (enumItem.ToString() == ActionDrawerActionSendAndRouteType.CustomMenuItem.ToString() ||
                            enumItem.ToString() == ActionDrawerActionSendAndRouteType.SubMenuItem.ToString())
                        {
                            continue;
                        }

                        var enumDescription = enumItem.GetLocalizedDescription() ?? enumItem.ToString();
                        // A saved record is matched by enum name alone, so at most the first saved
                        // record for a given name is used.
                        var existingItem = existingUserMenuItems.Where(item => item.UserMenuItemType == enumItem.ToString()).FirstOrDefault();

                        menuItems.Add(new UserMenuItemResponse
                        {
                            Key = menuEnumType.Name + enumItem.ToString(),
                            ItemType = enumItem.ToString(),
                            DisplayName = enumDescription,
                            Index = existingItem == null ? nextDefaultIndex++ : existingItem.Index.Value,
                            Enabled = existingItem == null ? true : (existingItem.Enabled ?? true),
                            CanToggleEnabled = true,
                            IsCustomMenuItem = false,
                            IsSubMenu = false,
                            SubMenuPath = null,
                            CustomMenuItemId = null
                        });
                    }
                }

                // Add actual submenu levels (those that have children below them)
                var topLevelCustomMenuItemsForSubMenu = new CustomMenuItemv7Collection();
                // Loads only custom items that carry a sub-menu path. The folders shown at the
                // current level are derived from those paths, not stored as separate records.
                if (topLevelCustomMenuItemsForSubMenu.LoadByParentMenuAndHasSubMenuPath(menuEnumType.Name))
                {
                    var subMenuItemKey = ActionDrawerActionSendAndRouteType.SubMenuItem.ToString();
                    // Deduplicates folder names, so several custom items under the same folder
                    // produce one folder entry.
                    var addedSubMenuNames = new List<string>();

                    foreach (var customMenuItem in topLevelCustomMenuItemsForSubMenu)
                    {
                        var currentLevelCount = 0;
                        if (!string.IsNullOrEmpty(subMenuPath))
                        {
                            // currentLevelCount is the depth of the folder being viewed: 0 at the
                            // root, and 2 for a subMenuPath of "A/B".
                            currentLevelCount = subMenuPath.Split('/').Length;
                        }

                        var hasLevelCount = 0;
                        string[] subMenuHasSplit = null;
                        if (!string.IsNullOrEmpty(customMenuItem.SubMenuPath))
                        {
                            subMenuHasSplit = customMenuItem.SubMenuPath.Split('/');
                            hasLevelCount = subMenuHasSplit.Length;
                        }

                        // Only items nested deeper than the current level can contribute a child
                        // folder. An item whose path is exactly the current folder is shown as a
                        // custom item below, not as a folder.
                        if (hasLevelCount > currentLevelCount)
                        {
                            // Restricts to items under the current folder. The trailing "/" means
                            // a subMenuPath of "A" matches "A/B" but not "AB/C".
                            if (string.IsNullOrEmpty(subMenuPath) || customMenuItem.SubMenuPath.StartsWith(subMenuPath + "/"))
                            {
                                // Takes the path segment just below the current level. For an item
                                // path "A/B/C": at the root (level 0) this is "A"; under "A"
                                // (level 1) it is "B".
                                var addSubMenuName = subMenuHasSplit[currentLevelCount];

                                // Concatenating a null subMenuPath gives "/A", so TrimStart
                                // removes the leading slash and the root case yields "A". Under
                                // "A", the result is "A/B".
                                var currentSubMenuPath = (subMenuPath + "/" + addSubMenuName).TrimStart('/');

                                if (!addedSubMenuNames.Contains(addSubMenuName))
                                {
                                    addedSubMenuNames.Add(addSubMenuName);

                                    var existingItem = existingUserMenuItems.Where(item =>
                                        item.UserMenuItemType == subMenuItemKey && item.SubMenuPath == currentSubMenuPath).FirstOrDefault();

                                    menuItems.Add(new UserMenuItemResponse
                                    {
                                        Key = menuEnumType.Name + subMenuItemKey,
                                        ItemType = subMenuItemKey,
                                        DisplayName = "Submenu: " + addSubMenuName,
                                        Index = existingItem == null ? nextDefaultIndex++ : existingItem.Index.Value,
                                        Enabled = true,
                                        CanToggleEnabled = false,
                                        IsCustomMenuItem = false,
                                        IsSubMenu = true,
                                        SubMenuPath = currentSubMenuPath,
                                        CustomMenuItemId = null
                                    });
                                }
                            }
                        }
                    }
                }

                // Add current menu custom menu items
                var topLevelCustomMenuItems = new CustomMenuItemv7Collection();
                // Loads the custom items that belong directly to the folder being viewed, or to
                // the root when subMenuPath is null or empty, as passed to this Load call.
                if (topLevelCustomMenuItems.LoadByParentMenuAndOptionalSubMenuPath(menuEnumType.Name, subMenuPath))
                {
                    var customMenuItemKey = ActionDrawerActionSendAndRouteType.CustomMenuItem.ToString();
                    foreach (var customMenuItem in topLevelCustomMenuItems)
                    {
                        // Custom item records are matched by the custom item's Id. Note that
                        // customMenuItem.Id.Value and customMenuItem.Enabled.Value assume those
                        // values are present.
                        var existingItem = existingUserMenuItems.Where(item => item.UserMenuItemType == customMenuItemKey && item.CustomMenuItemv7Id == customMenuItem.Id.Value).FirstOrDefault();

                        menuItems.Add(new UserMenuItemResponse
                        {
                            Key = menuEnumType.Name + customMenuItemKey,
                            ItemType = customMenuItemKey,
                            DisplayName = customMenuItem.Title,
                            Index = existingItem == null ? nextDefaultIndex++ : existingItem.Index.Value,
                            Enabled = customMenuItem.Enabled.Value,
                            CanToggleEnabled = false,
                            IsCustomMenuItem = true,
                            IsSubMenu = false,
                            SubMenuPath = null,
                            CustomMenuItemId = customMenuItem.Id.Value.ToString()
                        });
                    }
                }

                // Sort by index
                menuItems = menuItems.OrderBy(m => m.Index).ToList();

                // Build sub menu options for dropdowns
                var subMenuOptions = new List<UserMenuSubMenuOption>();
                // The first dropdown option has an empty Value and stands for the menu root,
                // labelled with the menu's display name.
                subMenuOptions.Add(new UserMenuSubMenuOption
                {
                    Value = "",
                    DisplayName = UserMenuTypeDisplayNames.ContainsKey(menuTypeName) ? UserMenuTypeDisplayNames[menuTypeName] : menuTypeName
                });

                var subMenuOptionsCustomMenuItems = new CustomMenuItemv7Collection();
                if (subMenuOptionsCustomMenuItems.LoadByParentMenuAndHasSubMenuPath(menuEnumType.Name))
                {
                    var levelHasNames = new Dictionary<int, List<string>>();
                    // Each stored sub-menu path is expanded into all of its prefixes. "A/B/C"
                    // produces the options "A", "A/B" and "A/B/C", each labelled with the menu
                    // display name in front, such as "Menu/A/B".
                    foreach (var customMenuItemPath in subMenuOptionsCustomMenuItems.Select(c => c.SubMenuPath).ToList())
                    {
                        var addedPathName = string.Empty;
                        var levelCount = 0;

                        foreach (var levelName in customMenuItemPath.Split('/'))
                        {
                            levelCount++;
                            // addedPathName builds up with a leading slash ("/A", "/A/B"), which
                            // the next line trims to form the dropdown value.
                            addedPathName += "/" + levelName;

                            var dropdownValue = addedPathName.TrimStart('/');

                            if (!levelHasNames.ContainsKey(levelCount))
                            {
                                levelHasNames.Add(levelCount, new List<string>());
                            }

                            // levelHasNames records, per depth, the prefixes already emitted. A
                            // shared prefix such as "A" from "A/B" and "A/C" is therefore added
                            // only once.
                            if (!levelHasNames[levelCount].Contains(dropdownValue))
                            {
                                var translatedTypeName = UserMenuTypeDisplayNames.ContainsKey(menuTypeName) ? UserMenuTypeDisplayNames[menuTypeName] : menuTypeName;

                                subMenuOptions.Add(new UserMenuSubMenuOption
                                {
                                    Value = dropdownValue,
                                    DisplayName = translatedTypeName + "/" + dropdownValue
                                });
                            }

                            levelHasNames[levelCount].Add(dropdownValue);
                        }
                    }
                }

                // New root-level items may be added only when no sub-menu is being viewed.
                var canAddRootMenuItems = string.IsNullOrEmpty(subMenuPath);

                // currentSubMenuPath is normalised to an empty string, so the client gets "" for
                // the root instead of null.
                return this.Success(new {
                    menuTypeName = menuTypeName,
                    menuTypeDisplayName = UserMenuTypeDisplayNames.ContainsKey(menuTypeName) ? UserMenuTypeDisplayNames[menuTypeName] : menuTypeName,
                    currentSubMenuPath = subMenuPath ?? "",
                    subMenuOptions = subMenuOptions,
                    menuItems = menuItems,
                    canAddRootMenuItems = canAddRootMenuItems,
                });
            }
            catch (Exception ex)
            {
                // Failures at any stage, including enum description lookups and the collection
                // loads, produce the USER_MENU_ITEMS_ERROR response with the exception logged.
                return this.ErrorWithLogging("USER_MENU_ITEMS_ERROR", ex, "Failed to load user menu items");
            }
        }
    }
}
