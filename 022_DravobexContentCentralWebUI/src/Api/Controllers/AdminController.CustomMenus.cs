/*
 * Handles the admin API for custom menu items, and also builds the settings map for a workflow
 * trigger. Create and update follow one flow. They resolve the current user and require
 * administrator status or the CustomMenuItems admin permission. They validate the title and the
 * static source, reject duplicate titles and copy the request onto a CustomMenuItemv7. They then
 * rebuild its ordered source rows and save. The options endpoint returns the lookup lists an
 * editing form needs, including the field names and application ids that source rows later store.
 * BuildTriggerSettings flattens a WorkflowTrigger's XML, schedule, packet template and user and
 * group links into one key/value map.
 */
namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Web.Http;
    using System.Xml;
    using Dravobex.ContentCentral.BusinessObjects;
    using Dravobex.ContentCentral.WebUI;
    using Dravobex.ContentCentral.WebUI.Api.Models;
    using Dravobex.ContentCentral.WebUI.Properties;
    using StringDictionary = System.Collections.Specialized.StringDictionary;
    using System.Linq;

    public partial class AdminController : ReactApiController
    {
        // --- Custom Menus methods ---
        [HttpPost, Route("custom-menu-items")]
        public IHttpActionResult CreateCustomMenuItem([FromBody] CreateCustomMenuItemRequest request)
        {
            // Any exception past this point, including a FormatException from Guid.Parse on an
            // external application id, ends in the catch below and returns status 400 with a
            // generic message.
            try
            {
                // The user is checked before the permission, so an anonymous call gets a 401
                // rather than a 403.
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                    return UnauthorizedError("Unauthorized");

                // System admin + users with the elevated AdminCatalogsAndDocTypes
                // permission (DocTypes page) may manage custom menu items.
                if (!currentUser.IsAdministrator() && !AdminPermission.UserHasSpecifiedPermissions(currentUser.Id.Value, AdminPermission.PermissionType.CustomMenuItems))
                    return ForbiddenError("Access denied");

                // Validate title
                if (string.IsNullOrWhiteSpace(request.Title))
                    return Error("VALIDATION_ERROR", "Title is required", HttpStatusCode.BadRequest);

                // This check runs before any database work. When IsFirstStaticSourceAllowed
                // returns false, the request is rejected with INVALID_URL and nothing is saved.
                if (!IsFirstStaticSourceAllowed(request.SourceItems))
                    return Error(
                        "INVALID_URL",
                        "Custom menu URL has a disallowed scheme.",
                        HttpStatusCode.BadRequest);

                // Check for duplicate title
                var existingCollection = new CustomMenuItemv7Collection();
                // Duplicates are matched on the trimmed title, the same form that is stored below,
                // so "Report " and "Report" collide.
                if (existingCollection.LoadByTitle(request.Title.Trim()))
                    return Error("TITLE_EXISTS", "A custom menu item with this title already exists", HttpStatusCode.BadRequest);

                // Create new custom menu item
                var customMenu = new CustomMenuItemv7();
                customMenu.AddNew();

                customMenu.Title = request.Title.Trim();
                customMenu.ParentMenu = request.ParentMenu;
                // Surrounding spaces and every leading slash are removed. " /Tools/Links" becomes
                // "Tools/Links", "//x" becomes "x", and a null path is stored as an empty string,
                // not null.
                customMenu.SubMenuPath = request.SubMenuPath?.Trim().TrimStart('/') ?? "";
                customMenu.Type = request.Type;
                customMenu.Enabled = request.Enabled;

                // Handle launch options
                if (request.Type == "LaunchURL")
                {
                    // Only LaunchURL items get window options. Missing values fall back to an 800
                    // by 500 window with every flag on. bool.ToString gives "True" or "False", so
                    // LaunchMenubar = false stores "False" and a null LaunchWidth stores "800".
                    var launchOptions = new Dictionary<string, string>
                    {
                        { "idLaunchWidth", (request.LaunchWidth ?? 800).ToString() },
                        { "idLaunchHeight", (request.LaunchHeight ?? 500).ToString() },
                        { "idLaunchLocation", (request.LaunchLocation ?? true).ToString() },
                        { "idLaunchMenubar", (request.LaunchMenubar ?? true).ToString() },
                        { "idLaunchToolbar", (request.LaunchToolbar ?? true).ToString() },
                        { "idLaunchStatus", (request.LaunchStatus ?? true).ToString() },
                        { "idLaunchDirectories", (request.LaunchDirectories ?? true).ToString() },
                        { "idLaunchScrollbars", (request.LaunchScrollbars ?? true).ToString() },
                        { "idLaunchResizable", (request.LaunchResizable ?? true).ToString() }
                    };
                    customMenu.SetXmlKeyValuePairsFromOptions(launchOptions);
                }

                // Save the custom menu item first
                customMenu.Save();

                // Create source items
                int order = 0;
                // A null or empty source list is accepted and leaves the item with no sources.
                if (request.SourceItems != null)
                {
                    foreach (var sourceRequest in request.SourceItems)
                    {
                        // Each source is created in the item's source collection, which the second
                        // Save below persists.
                        var sourceItem = customMenu.CustomMenuItemv7SourceCollectionByCustomMenuItemv7Id.AddNew();
                        sourceItem.Type = sourceRequest.Type;
                        // ItemOrder follows the request order starting at 0: three sources get 0,
                        // 1 and 2, whatever their types.
                        sourceItem.ItemOrder = order++;
                        // A missing UrlEncoded flag is stored as false.
                        sourceItem.UrlEncoded = sourceRequest.UrlEncoded ?? false;

                        // Only the value column that matches the source type is filled. An unknown
                        // type string matches no case and keeps just Type, ItemOrder and
                        // UrlEncoded.
                        switch (sourceRequest.Type)
                        {
                            case "Static":
                                // Trim so the JSON wizard produces the same stored
                                // StaticValue the .NET drawer's EditTrimTextBox saves.
                                sourceItem.StaticValue = sourceRequest.StaticValue?.Trim();
                                break;
                            case "Field":
                                sourceItem.DocTypeFieldName = sourceRequest.DocTypeFieldName;
                                break;
                            case "SystemField":
                                sourceItem.SystemFieldKey = sourceRequest.SystemFieldKey;
                                break;
                        }

                        // Handle external application reference
                        if (request.Type == "ExternalApplicationRun" && !string.IsNullOrEmpty(sourceRequest.ExternalApplicationId))
                        {
                            // An application id is recorded only for ExternalApplicationRun items,
                            // and only when the id is non-empty. Guid.Parse accepts the 32-digit
                            // form sent by the options endpoint. A malformed id throws, and the
                            // request fails with CREATE_CUSTOM_MENU_ITEM_ERROR.
                            sourceItem.ExternalApplicationId = Guid.Parse(sourceRequest.ExternalApplicationId);
                        }
                    }
                }

                // This second save persists the source rows added in the loop.
                customMenu.Save();

                // The id is returned in the N format: 32 hex digits without hyphens.
                return Success(new {
                    id = customMenu.Id.Value.ToString("N"),
                    message = "Custom menu item created successfully"
                });
            }
            catch (Exception ex)
            {
                // The exception detail goes only to the log. The client sees the generic message
                // for the error code, with status 400.
                LogException(ex);
                return Error("CREATE_CUSTOM_MENU_ITEM_ERROR", BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("CREATE_CUSTOM_MENU_ITEM_ERROR"), HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// An update replaces the whole item. Every field is overwritten from the request, and all
        /// existing source rows are deleted and recreated, so a client must send the full source
        /// list each time.
        /// </summary>
        [HttpPut, Route("custom-menu-items/{id}")]
        public IHttpActionResult UpdateCustomMenuItem(string id, [FromBody] UpdateCustomMenuItemRequest request)
        {
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                    return UnauthorizedError("Unauthorized");

                // System admin + users with the elevated AdminCatalogsAndDocTypes
                // permission (DocTypes page) may manage custom menu items.
                if (!currentUser.IsAdministrator() && !AdminPermission.UserHasSpecifiedPermissions(currentUser.Id.Value, AdminPermission.PermissionType.CustomMenuItems))
                    return ForbiddenError("Access denied");

                // Parse and validate ID
                if (!Guid.TryParse(id, out var menuId))
                    return Error("INVALID_ID", "Invalid menu item ID", HttpStatusCode.BadRequest);

                // Load custom menu item
                var customMenu = new CustomMenuItemv7();
                // A malformed id gives INVALID_ID and an unknown id gives NOT_FOUND, both with
                // status 400 rather than 404. The item is loaded before the title check, so an
                // unknown id is reported even when the title is blank.
                if (!customMenu.LoadByPrimaryKey(menuId))
                    return Error("NOT_FOUND", "Custom menu item not found", HttpStatusCode.BadRequest);

                // Validate title
                if (string.IsNullOrWhiteSpace(request.Title))
                    return Error("VALIDATION_ERROR", "Title is required", HttpStatusCode.BadRequest);

                // This is the same scheme check as on create, again made before anything is
                // changed.
                if (!IsFirstStaticSourceAllowed(request.SourceItems))
                    return Error(
                        "INVALID_URL",
                        "Custom menu URL has a disallowed scheme.",
                        HttpStatusCode.BadRequest);

                // Check for duplicate title (excluding current item)
                var existingCollection = new CustomMenuItemv7Collection();
                if (existingCollection.LoadByTitle(request.Title.Trim()))
                {
                    // A title match is a conflict only when the first matching row is another
                    // item, so saving an item under its own current title passes.
                    if (existingCollection[0].Id.Value != menuId)
                        return Error("TITLE_EXISTS", "A custom menu item with this title already exists", HttpStatusCode.BadRequest);
                }

                // Update basic properties
                customMenu.Title = request.Title.Trim();
                customMenu.ParentMenu = request.ParentMenu;
                // This uses the same normalisation as create, so a stored path never starts with a
                // slash and is never null.
                customMenu.SubMenuPath = request.SubMenuPath?.Trim().TrimStart('/') ?? "";
                customMenu.Type = request.Type;
                customMenu.Enabled = request.Enabled;

                // Handle launch options
                if (request.Type == "LaunchURL")
                {
                    // For LaunchURL the options are rewritten with the same defaults as create.
                    // For any other type this block is skipped, and the item keeps whatever launch
                    // XML it already had.
                    var launchOptions = new Dictionary<string, string>
                    {
                        { "idLaunchWidth", (request.LaunchWidth ?? 800).ToString() },
                        { "idLaunchHeight", (request.LaunchHeight ?? 500).ToString() },
                        { "idLaunchLocation", (request.LaunchLocation ?? true).ToString() },
                        { "idLaunchMenubar", (request.LaunchMenubar ?? true).ToString() },
                        { "idLaunchToolbar", (request.LaunchToolbar ?? true).ToString() },
                        { "idLaunchStatus", (request.LaunchStatus ?? true).ToString() },
                        { "idLaunchDirectories", (request.LaunchDirectories ?? true).ToString() },
                        { "idLaunchScrollbars", (request.LaunchScrollbars ?? true).ToString() },
                        { "idLaunchResizable", (request.LaunchResizable ?? true).ToString() }
                    };
                    customMenu.SetXmlKeyValuePairsFromOptions(launchOptions);
                }

                // Clear existing source items
                customMenu.CustomMenuItemv7SourceCollectionByCustomMenuItemv7Id.MarkAllAsDeleted();
                // This save commits the property changes together with the deletion of every old
                // source row. The rows added below therefore start from an empty set.
                customMenu.Save();

                // Create new source items
                int order = 0;
                if (request.SourceItems != null)
                {
                    foreach (var sourceRequest in request.SourceItems)
                    {
                        var sourceItem = customMenu.CustomMenuItemv7SourceCollectionByCustomMenuItemv7Id.AddNew();
                        sourceItem.Type = sourceRequest.Type;
                        // Order restarts at 0, so the positions in the request fully replace the
                        // old ordering.
                        sourceItem.ItemOrder = order++;
                        sourceItem.UrlEncoded = sourceRequest.UrlEncoded ?? false;

                        // As on create, only the column for a known source type is set. Any other
                        // type string leaves the value columns empty.
                        switch (sourceRequest.Type)
                        {
                            case "Static":
                                // Trim so the JSON wizard produces the same stored
                                // StaticValue the .NET drawer's EditTrimTextBox saves.
                                sourceItem.StaticValue = sourceRequest.StaticValue?.Trim();
                                break;
                            case "Field":
                                sourceItem.DocTypeFieldName = sourceRequest.DocTypeFieldName;
                                break;
                            case "SystemField":
                                sourceItem.SystemFieldKey = sourceRequest.SystemFieldKey;
                                break;
                        }

                        // Handle external application reference
                        if (request.Type == "ExternalApplicationRun" && !string.IsNullOrEmpty(sourceRequest.ExternalApplicationId))
                        {
                            // A malformed id throws here, and the request returns
                            // UPDATE_CUSTOM_MENU_ITEM_ERROR with status 400.
                            sourceItem.ExternalApplicationId = Guid.Parse(sourceRequest.ExternalApplicationId);
                        }
                    }
                }

                // This final save persists the new source rows.
                customMenu.Save();

                return Success(new {
                    id = customMenu.Id.Value.ToString("N"),
                    message = "Custom menu item updated successfully"
                });
            }
            catch (Exception ex)
            {
                // Only the log receives the exception detail. The response carries the generic
                // message for UPDATE_CUSTOM_MENU_ITEM_ERROR.
                LogException(ex);
                return Error("UPDATE_CUSTOM_MENU_ITEM_ERROR", BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("UPDATE_CUSTOM_MENU_ITEM_ERROR"), HttpStatusCode.BadRequest);
            }
        }

        // --- Custom Menus options ---
        [HttpGet, Route("custom-menu-items/options")]
        public IHttpActionResult GetCustomMenuItemOptions()
        {
            try
            {
                // This endpoint has the same 401 and 403 checks as create and update, so only
                // users who can edit custom menu items can read these lists.
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                    return UnauthorizedError("Unauthorized");

                // System admin + users with the elevated AdminCatalogsAndDocTypes
                // permission (DocTypes page) may manage custom menu items.
                if (!currentUser.IsAdministrator() && !AdminPermission.UserHasSpecifiedPermissions(currentUser.Id.Value, AdminPermission.PermissionType.CustomMenuItems))
                    return ForbiddenError("Access denied");

                // Parent menu options
                var parentMenuOptions = new List<object>
                {
                    new { value = "ActionDrawerActionSendAndRouteType", text = Resources.ActionDrawerActionSendAndRouteType },
                    new { value = "ActionDrawerActionFolderBrowserType", text = Resources.ActionDrawerActionFolderBrowserType },
                    new { value = "ActionDrawerActionMakeChangesType", text = Resources.ActionDrawerActionMakeChangesType },
                    new { value = "ActionDrawerActionDoMoreType", text = Resources.ActionDrawerActionDoMoreType },
                    new { value = "ActionDrawerActionApprovalQueueType", text = Resources.ActionDrawerActionApprovalQueueType },
                    new { value = "ActionDrawerActionWorkQueueType", text = Resources.ActionDrawerActionWorkQueueType }
                };

                // Type options
                var typeOptions = new List<object>
                {
                    new { value = "LaunchURL", text = "Launch Web Page" },
                    new { value = "ExternalApplicationRun", text = "Run External Application" }
                };

                // Source type options
                var sourceTypeOptions = new List<object>
                {
                    new { value = "Static", text = "Static Value" },
                    new { value = "Field", text = "Value From Field" },
                    new { value = "SystemField", text = "System Field" }
                };

                // System field options
                var systemFieldOptions = new List<object>
                {
                    new { value = "DocumentId", text = "Document ID" },
                    new { value = "DocumentVersionId", text = "Document Version ID" },
                    new { value = "FilePath", text = "File Path" },
                    new { value = "CatalogId", text = "Catalog ID" },
                    new { value = "DocTypeId", text = "Document Type ID" },
                    new { value = "CatalogName", text = "Catalog Name" },
                    new { value = "DocTypeName", text = "Document Type Name" },
                    new { value = "CreationDate", text = "Creation Date" },
                    new { value = "ModifiedDate", text = "Modified Date" }
                };

                // Doc type field options (all non-internal fields)
                var docTypeFields = new DocTypeFieldCollection();
                // Field names come back distinct, so a name used by several document types appears
                // once. Value and text are both the name, which is what create and update store in
                // DocTypeFieldName.
                docTypeFields.LoadAllDistinctNameOnlyNonSpecial();
                var docTypeFieldOptions = docTypeFields.Select(f => new {
                    value = f.Name,
                    text = f.Name
                }).ToList();

                // External application options
                var externalApps = new ExternalApplicationCollection();
                // External application ids are sent in the N format. Guid.Parse in create and
                // update accepts that format.
                externalApps.LoadAll();
                var externalAppOptions = externalApps.Select(a => new {
                    value = a.Id.Value.ToString("N"),
                    text = a.Name
                }).ToList();

                // All six lists are returned in one object. The fixed values here, such as
                // LaunchURL, ExternalApplicationRun, Static, Field and SystemField, are the
                // strings that create and update compare against.
                return Success(new {
                    parentMenuOptions,
                    typeOptions,
                    sourceTypeOptions,
                    systemFieldOptions,
                    docTypeFieldOptions,
                    externalAppOptions
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                // An error while loading fields or applications returns GET_OPTIONS_ERROR with
                // status 400, and no partial lists are sent.
                return Error("GET_OPTIONS_ERROR", BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("GET_OPTIONS_ERROR"), HttpStatusCode.BadRequest);
            }
        }

        // --- Workflow trigger helpers ---
        private Dictionary<string, object> BuildTriggerSettings(WorkflowTrigger trigger)
        {
            // Values are strings, except the per-element attribute maps, which are
            // Dictionary<string, string>.
            var settings = new Dictionary<string, object>();

            // Parse XML TriggerDetails. Surfacing the user/group IDs against
            // idUserIdsSelected / idGroupIdsSelected lets the WorkflowDrawer's
            // hydrate step pre-check the chosen users and groups.
            // Without trigger XML, or with an unexpected root element, the
            // settings are returned empty.
            if (string.IsNullOrEmpty(trigger.Xml))
                return settings;

            try
            {
                var xmlDoc = new System.Xml.XmlDocument();
                // LoadXml throws on malformed input before any key is written. Bad XML therefore
                // yields no XML keys, but the schedule, packet template and user and group values
                // are still added below.
                xmlDoc.LoadXml(trigger.Xml);

                var triggerDetailsElement = xmlDoc.DocumentElement;
                // The root name comparison is case-sensitive, so a root named triggerDetails is
                // rejected. This early return, like the empty-XML one, also skips the schedule,
                // packet template and user and group values.
                if (triggerDetailsElement == null || string.Compare(triggerDetailsElement.Name, "TriggerDetails", false) != 0)
                    return settings;

                // Only direct children of the root are read. Text, comment and whitespace nodes
                // fail the element check and are ignored.
                foreach (System.Xml.XmlNode node in triggerDetailsElement.ChildNodes)
                {
                    if (node.NodeType == XmlNodeType.Element)
                    {
                        // Elements use PascalCase; hydratePopups reads
                        // camelCase keys (idInitiatorChecked, etc.) so
                        // translate at the boundary.
                        var key = node.Name.Length > 0
                            ? char.ToLower(node.Name[0]) + node.Name.Substring(1)
                            : node.Name;
                        // InnerText joins the text of all descendants, so a nested element gives
                        // its combined text. A repeated element name overwrites the earlier value.
                        // Example: <InitiatorChecked>true</InitiatorChecked> becomes
                        // initiatorChecked = "true".
                        settings[key] = node.InnerText;
                        if (node.Attributes != null && node.Attributes.Count > 0)
                        {
                            var attrs = new Dictionary<string, string>();
                            foreach (XmlAttribute attr in node.Attributes)
                            {
                                attrs[attr.Name] = attr.Value;
                            }
                            // Attributes go under a separate key. For example, <Users mode="x">
                            // adds users_attributes, a map from mode to "x", next to the users
                            // entry.
                            settings[key + "_attributes"] = attrs;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Invalid XML, continue with the settings read so far
            }

            // Add periodic settings
            if (!string.IsNullOrEmpty(trigger.ProcessInterval))
                settings["idProcessInterval"] = trigger.ProcessInterval;
            // The schedule values are written after the XML keys, so they overwrite any element
            // whose lowercased name matches, such as IdProcessDay. Each part is added only when
            // set, so a trigger with only an hour gets only idProcessHour.
            if (trigger.ProcessStartDay.HasValue)
                settings["idProcessDay"] = trigger.ProcessStartDay.Value.ToString();
            if (trigger.ProcessStartHour.HasValue)
                settings["idProcessHour"] = trigger.ProcessStartHour.Value.ToString();
            if (trigger.ProcessStartMinute.HasValue)
                settings["idProcessMinute"] = trigger.ProcessStartMinute.Value.ToString();

            // Add packet template if set
            if (trigger.PacketTemplateId.HasValue)
                settings["idPacketTemplate"] = trigger.PacketTemplateId.Value.ToString();

            // Hydrate user/group multi-select values from the trigger's
            // user and group collections.
            try
            {
                // Users without an id value are skipped. The remaining ids are joined with commas
                // in collection order, and the key is left out when none remain.
                var userIds = new List<string>();
                foreach (var triggerUser in trigger.WorkflowTriggerUserCollectionByWorkflowTriggerId)
                {
                    if (triggerUser.UserId.HasValue)
                        userIds.Add(triggerUser.UserId.Value.ToString());
                }
                if (userIds.Count > 0)
                    settings["idUserIdsSelected"] = string.Join(",", userIds);

                // Groups follow the same rule as users: null ids are skipped, the rest are joined
                // with commas, and the key is omitted when the list is empty.
                var groupIds = new List<string>();
                foreach (var triggerGroup in trigger.WorkflowTriggerGroupCollectionByWorkflowTriggerId)
                {
                    if (triggerGroup.GroupId.HasValue)
                        groupIds.Add(triggerGroup.GroupId.Value.ToString());
                }
                if (groupIds.Count > 0)
                    settings["idGroupIdsSelected"] = string.Join(",", groupIds);
            }
            catch (Exception)
            {
                // Failing to load the collections leaves the settings as they are.
            }

            // The returned map may be empty but is never null, whatever happened while reading the
            // XML or the collections.
            return settings;
        }
    }
}
