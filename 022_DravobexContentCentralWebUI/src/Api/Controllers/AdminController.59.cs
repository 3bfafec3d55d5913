/*
 * Admin HTTP endpoints that save or reset the stored customizations of a user menu type and that
 * reset or report a user's multi-factor authentication. Each action first resolves the caller: no
 * current user gives an unauthorized result, and a non-administrator must hold UserMenus
 * permission for the menu endpoints or Users permission for the MFA endpoints. Saving loads the
 * existing rows for the menu type, updates or adds one row per incoming item, and persists the
 * whole collection in a single Save. Resetting deletes every stored row for the type. Every action
 * catches any exception and turns it into a logged error result.
 */
using Dravobex.ContentCentral.BusinessObjects;
using EntitySpaces.Core;
using System;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Http;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    /// <summary>
    /// API controller for administration functions including user menus and permissions.
    /// </summary>
    public partial class AdminController : ReactApiController
    {
        #region User Menu Management

        /// <summary>
        /// Saves user menu items for a specific menu type.
        /// </summary>
        /// <param name="menuTypeName">The menu type name.</param>
        /// <param name="request">The menu items to save.</param>
        [HttpPut]
        [Route("user-menus/{menuTypeName}/items")]
        public IHttpActionResult SaveUserMenuItems(string menuTypeName, [FromBody] SaveUserMenuItemsRequest request)
        {
            // Any exception, including one thrown by the load or save, ends up in the catch below
            // as USER_MENU_SAVE_ERROR.
            try
            {
                // Validate current user is administrator OR has PermissionType.UserMenus
                var currentUser = GetCurrentUser();

                if (currentUser == null)
                    return UnauthorizedError("Unauthorized");

                bool isAdmin = currentUser.IsAdministrator();

                if (!isAdmin)
                {
                    // Only non-administrators reach this lookup. It is keyed on the caller's Id
                    // and asks for the UserMenus permission alone.
                    if (!AdminPermission.UserHasSpecifiedPermissions(
                        currentUser.Id.Value,
                        AdminPermission.PermissionType.UserMenus))
                    {
                        return ForbiddenError("Access denied");
                    }
                }

                // Validate menu type
                if (!UserMenuTypes.ContainsKey(menuTypeName))
                {
                    // The menu type is checked before the body, so an unknown type is reported
                    // even when the body is missing.
                    return Error("INVALID_MENU_TYPE", $"Invalid menu type: {menuTypeName}");
                }

                // An empty Items list passes this check. The loop then does nothing, and Save runs
                // on the unchanged collection.
                if (request == null || request.Items == null)
                {
                    return Error("INVALID_REQUEST", "Request body is required");
                }

                // Determine UserMenu type from string
                var userMenuType = UserMenuTypes[menuTypeName];

                // Get existing menu items for this type
                var collection = new UserMenuItemv7Collection();
                // Existing rows are loaded so that incoming items update them in place instead of
                // adding duplicates.
                collection.LoadByUserMenuTypeInDisplayOrder(userMenuType);

                // Update each item
                foreach (var itemDto in request.Items)
                {
                    // A null ItemType makes Enum.Parse throw, and the catch below reports it as
                    // INVALID_ITEM_TYPE.
                    var itemTypeName = itemDto.ItemType;

                    // Validate item type
                    try
                    {
                        // The round trip through ToString accepts only the exact member name. For
                        // example, " Home" or a numeric string such as "1" may parse, but each
                        // yields a string that differs from the input and is rejected.
                        var enumValue = Enum.Parse(userMenuType, itemTypeName);
                        if (enumValue.ToString() != itemTypeName)
                        {
                            // Returning here skips Save, so items earlier in the loop that were
                            // already changed in memory are not persisted either.
                            return Error("INVALID_ITEM_TYPE", $"Invalid menu item type: {itemTypeName}");
                        }
                    }
                    catch
                    {
                        return Error("INVALID_ITEM_TYPE", $"Invalid menu item type: {itemTypeName}");
                    }

                    // Parse custom menu item ID if provided
                    Guid? customMenuItemId = null;
                    // A non-empty value that is not a valid GUID leaves customMenuItemId null, so
                    // it is treated the same as having no custom item.
                    if (!string.IsNullOrEmpty(itemDto.CustomMenuItemId))
                    {
                        Guid parsedGuid;
                        if (Guid.TryParse(itemDto.CustomMenuItemId, out parsedGuid))
                        {
                            customMenuItemId = parsedGuid;
                        }
                    }

                    // Find or create the item
                    var existingItem = collection.Where(u =>
                        u.UserMenuItemType == itemTypeName &&
                        u.CustomMenuItemv7Id == customMenuItemId &&
                        u.SubMenuPath == itemDto.SubMenuPath
                    ).FirstOrDefault();

                    // A row matches only if item type, custom item id and sub-menu path all agree.
                    // If a request contains two items with the same key, both write to the same
                    // row and the later one wins.
                    if (existingItem == null)
                    {
                        existingItem = collection.AddNew();
                    }

                    // Update item properties
                    existingItem.UserMenuType = userMenuType.Name;
                    existingItem.UserMenuItemType = itemTypeName;
                    existingItem.CustomMenuItemv7Id = customMenuItemId;
                    existingItem.SubMenuPath = itemDto.SubMenuPath;
                    existingItem.Index = itemDto.Index;
                    existingItem.Enabled = itemDto.Enabled;
                }

                // Save all changes
                collection.Save();

                return Success(new { message = "User menu items saved successfully" });
            }
            catch (Exception ex)
            {
                // The caller gets a fixed message, and the exception itself goes to the log.
                return ErrorWithLogging("USER_MENU_SAVE_ERROR", ex, "Failed to save user menu items");
            }
        }

        /// <summary>
        /// Resets user menu items to defaults by deleting customizations.
        /// </summary>
        /// <param name="menuTypeName">The menu type name.</param>
        [HttpPost]
        [Route("user-menus/{menuTypeName}/reset")]
        public IHttpActionResult ResetUserMenuItems(string menuTypeName)
        {
            try
            {
                // Validate current user is administrator OR has PermissionType.UserMenus
                var currentUser = GetCurrentUser();

                if (currentUser == null)
                    return UnauthorizedError("Unauthorized");

                bool isAdmin = currentUser.IsAdministrator();

                if (!isAdmin)
                {
                    if (!AdminPermission.UserHasSpecifiedPermissions(
                        currentUser.Id.Value,
                        AdminPermission.PermissionType.UserMenus))
                    {
                        return ForbiddenError("Access denied");
                    }
                }

                // Validate menu type
                if (!UserMenuTypes.ContainsKey(menuTypeName))
                {
                    return Error("INVALID_MENU_TYPE", $"Invalid menu type: {menuTypeName}");
                }

                // Determine UserMenu type from string
                var userMenuType = UserMenuTypes[menuTypeName];

                // Delete all customizations for this menu type
                var collection = new UserMenuItemv7Collection();
                // The load returns false when the type has no stored rows. Nothing is deleted in
                // that case, and the reset still reports success.
                if (collection.LoadByUserMenuTypeInDisplayOrder(userMenuType))
                {
                    // Rows are only marked here. The deletes happen in the Save that follows.
                    collection.MarkAllAsDeleted();
                    collection.Save();
                }

                return Success(new { message = "User menu items reset to defaults" });
            }
            catch (Exception ex)
            {
                return ErrorWithLogging("USER_MENU_RESET_ERROR", ex, "Failed to reset user menu items");
            }
        }

        #endregion

        #region User MFA Management

        /// <summary>
        /// Resets (disables) multi-factor authentication for a user.
        /// </summary>
        /// <param name="id">The user ID.</param>
        [HttpPost]
        [Route("users/{id}/reset-mfa")]
        public IHttpActionResult ResetUserMfa(string id)
        {
            try
            {
                var currentUser = GetCurrentUser();

                if (currentUser == null)
                    return UnauthorizedError("Unauthorized");

                // Here the required permission is Users, not UserMenus.
                bool isAdmin = currentUser.IsAdministrator();

                if (!isAdmin)
                {
                    if (!AdminPermission.UserHasSpecifiedPermissions(
                        currentUser.Id.Value,
                        AdminPermission.PermissionType.Users))
                    {
                        return ForbiddenError("Access denied");
                    }
                }

                Guid userId;
                // The id is parsed before any database access, so a malformed id returns
                // INVALID_USER_ID without loading anything.
                if (!Guid.TryParse(id, out userId))
                {
                    return Error("INVALID_USER_ID", "Invalid user ID format");
                }

                var user = new User();
                if (!user.LoadByPrimaryKey(userId))
                {
                    return NotFoundError("User not found");
                }

                // A non-null result from this check ends the request unchanged. It runs before the
                // administrator rule and the MFA-state check.
                var rejection = RejectCapturePointServiceUserMutation(userId);
                if (rejection != null)
                {
                    return rejection;
                }

                // A caller who holds only the Users permission cannot reset an administrator's
                // MFA. An administrator caller can.
                if (!isAdmin && user.IsAdministrator())
                {
                    return ForbiddenError("Only an administrator can reset an administrator's MFA");
                }

                // Resetting a user whose MFA is already off is reported as an error, and nothing
                // is saved or logged.
                if (!user.IsMfaEnabled)
                {
                    return Error("MFA_NOT_ENABLED", "MFA is not enabled for this user");
                }

                // DisableMfa changes the loaded entity in memory, and Save persists it. The log
                // entry is written only after both steps succeed.
                user.DisableMfa();
                user.Save();

                // When there is no current HttpContext or request, an empty string is logged as
                // the address.
                LogEntry.WriteUserAdminEvent(
                    LogEntry.ActionType.UserAdministration,
                    currentUser,
                    HttpContext.Current?.Request?.UserHostAddress ?? string.Empty,
                    $"Reset MFA for user: {user.DomainUserName}");

                return Success(new { message = "MFA has been reset for this user" });
            }
            catch (Exception ex)
            {
                return ErrorWithLogging("MFA_RESET_ERROR", ex, "Failed to reset MFA for user");
            }
        }

        /// <summary>
        /// Gets the multi-factor authentication status of a user.
        /// </summary>
        /// <param name="id">The user ID.</param>
        [HttpGet]
        [Route("users/{id}/mfa-status")]
        public IHttpActionResult GetUserMfaStatus(string id)
        {
            try
            {
                var currentUser = GetCurrentUser();

                if (currentUser == null)
                    return UnauthorizedError("Unauthorized");

                // This read-only endpoint needs the same Users permission as the reset. It applies
                // neither the administrator-target rule nor the mutation rejection.
                bool isAdmin = currentUser.IsAdministrator();

                if (!isAdmin)
                {
                    if (!AdminPermission.UserHasSpecifiedPermissions(
                        currentUser.Id.Value,
                        AdminPermission.PermissionType.Users))
                    {
                        return ForbiddenError("Access denied");
                    }
                }

                Guid userId;
                if (!Guid.TryParse(id, out userId))
                {
                    return Error("INVALID_USER_ID", "Invalid user ID format");
                }

                var user = new User();
                if (!user.LoadByPrimaryKey(userId))
                {
                    return NotFoundError("User not found");
                }

                bool mfaEnabled = user.IsMfaEnabled;
                DateTime? mfaEnabledUtc = user.MfaEnabledUtc;

                // The "o" format writes the timestamp in round-trip ISO 8601 form. A user with no
                // recorded enable time gets null.
                return Success(new
                {
                    mfaEnabled = mfaEnabled,
                    mfaEnabledUtc = mfaEnabledUtc.HasValue ? mfaEnabledUtc.Value.ToString("o") : null
                });
            }
            catch (Exception ex)
            {
                // Lookup or load failures also land here and are returned as MFA_STATUS_ERROR.
                return ErrorWithLogging("MFA_STATUS_ERROR", ex, "Failed to get MFA status");
            }
        }

        #endregion
    }
}
