/*
 * Serves the administration screens of the React front end under the api/react/admin route prefix:
 * an admin menu, an access summary with one flag per admin area, and a paged user list. Every
 * endpoint first resolves the current user and returns an unauthorized result when there is none.
 * It then grants an area when the user is an administrator or holds that area's specific admin
 * permission. In the menu, several areas are further gated by the licensed edition. Exceptions are
 * logged and turned into a BadRequest result that carries an endpoint-specific error code. Two
 * private guards return null when a change is allowed, or a Conflict result when the targeted user
 * or group backs an API connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using Dravobex.ContentCentral.WebUI.Api.Filters;
using Dravobex.ContentCentral.BusinessObjects.Integration;
using Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint;
using Dravobex.ContentCentral.BusinessObjects.Logging;
using Dravobex.ContentCentral.BusinessObjects.Licensing;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    [RoutePrefix("api/react/admin")]
    public partial class AdminController : ReactApiController
    {
        // Active Directory User Query expects an item detail count based on a page size.  We enforce a max here if an API consumer
        // requests additional details.
        private const int AdUserQueryMaxItems = 100;

        private const string IntegrationMaskedValue = "********";
        private const string _zeroGuid = "00000000000000000000000000000000";
        /// <summary>
        /// Joined at compile time around the _zeroGuid constant, so editing that constant also
        /// changes the FieldValue inside this XML fragment.
        /// </summary>
        private const string _integrationFieldMappingZeroGuid =
            "<IntegrationFieldMapping><FieldValueType>0</FieldValueType><FieldValue>" +
            _zeroGuid +
            "</FieldValue></IntegrationFieldMapping>";

        // ========================================
        // ADMIN MENU
        // ========================================

        /// <summary>
        /// Get admin menu items available to the current user
        /// </summary>
        [HttpGet]
        [Route("menu")]
        public IHttpActionResult GetAdminMenu()
        {
            try
            {
                // The null check must come before any use of user.Id.Value below, because every
                // permission lookup depends on it.
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError();

                // Read once and reused in every condition below, so each area adds at most one
                // permission query for a non-administrator and none for an administrator.
                bool isAdmin = user.IsAdministrator();
                // The license's Edition decides which areas may appear at all, whatever the user's
                // rights, and it is also echoed back in the response.
                var userLicense = new UserLicense();
                var menuItems = new List<AdminMenuItemResponse>();

                // Settings (Administrators only)
                if (isAdmin)
                {
                    // System Settings and System Health are the only entries with no matching
                    // AdminPermission check; they need the administrator role.
                    menuItems.Add(new AdminMenuItemResponse
                    {
                        Id = "system-settings",
                        Title = "System Settings",
                        Description = "Configure system-wide settings",
                        Url = "/Admin/AdminSystemSettings.aspx",
                        Icon = "settings"
                    });

                    menuItems.Add(new AdminMenuItemResponse
                    {
                        Id = "system-health",
                        Title = "System Health",
                        Description = "View system health and download diagnostics",
                        Url = "/Admin/AdminSystemHealth.aspx",
                        Icon = "activity"
                    });
                }

                // External Data Sources (Administrators or those with permission)
                if (AdminPermission.IsMenuItemAvailableForEdition(userLicense.Edition, AdminPermission.PermissionType.ExternalDataSources))
                {
                    // The edition test in the outer if runs first, so an area the edition excludes
                    // stays hidden even from administrators. Only when the edition allows it does
                    // the role-or-permission test decide.
                    if (isAdmin || AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, AdminPermission.PermissionType.ExternalDataSources))
                    {
                        menuItems.Add(new AdminMenuItemResponse
                        {
                            Id = "external-data-sources",
                            Title = "External Data Sources",
                            Description = "Manage external data connections",
                            Url = "/Admin/AdminExternalDataSources.aspx",
                            Icon = "database"
                        });
                    }
                }

                // Users
                if (isAdmin || AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, AdminPermission.PermissionType.Users))
                {
                    // Users, Groups, Global Fields, System Fields, Catalogs and Event Viewer have
                    // no edition gate; role or permission alone decides them.
                    menuItems.Add(new AdminMenuItemResponse
                    {
                        Id = "users",
                        Title = "Users",
                        Description = "Manage user accounts",
                        Url = "/Admin/AdminUsers.aspx",
                        Icon = "users"
                    });
                }

                // Groups
                if (isAdmin || AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, AdminPermission.PermissionType.Groups))
                {
                    menuItems.Add(new AdminMenuItemResponse
                    {
                        Id = "groups",
                        Title = "Groups",
                        Description = "Manage user groups",
                        Url = "/Admin/AdminGroups.aspx",
                        Icon = "users-2"
                    });
                }

                // Global Fields
                if (isAdmin || AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, AdminPermission.PermissionType.GlobalFields))
                {
                    menuItems.Add(new AdminMenuItemResponse
                    {
                        Id = "global-fields",
                        Title = "Global Fields",
                        Description = "Manage global field definitions",
                        Url = "/Admin/AdminGlobalFields.aspx",
                        Icon = "form-input"
                    });
                }

                // System Fields
                if (isAdmin || AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, AdminPermission.PermissionType.SystemFields))
                {
                    menuItems.Add(new AdminMenuItemResponse
                    {
                        Id = "system-fields",
                        Title = "System Fields",
                        Description = "Manage system field definitions",
                        Url = "/Admin/AdminSystemFields.aspx",
                        Icon = "file-text"
                    });
                }

                // Catalogs
                if (isAdmin || AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, AdminPermission.PermissionType.Catalogs))
                {
                    menuItems.Add(new AdminMenuItemResponse
                    {
                        Id = "catalogs",
                        Title = "Catalogs & Document Types",
                        Description = "Manage catalogs and document types",
                        Url = "/Admin/Catalogs/AdminDocTypes.aspx",
                        Icon = "folder-tree"
                    });
                }

                // Packet Templates
                if (AdminPermission.IsMenuItemAvailableForEdition(userLicense.Edition, AdminPermission.PermissionType.PacketTemplates))
                {
                    if (isAdmin || AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, AdminPermission.PermissionType.PacketTemplates))
                    {
                        menuItems.Add(new AdminMenuItemResponse
                        {
                            Id = "packet-templates",
                            Title = "Packet Templates",
                            Description = "Manage packet templates",
                            Url = "/Admin/AdminPacketTemplates.aspx",
                            Icon = "package"
                        });
                    }
                }

                // Workflow Templates
                if (AdminPermission.IsMenuItemAvailableForEdition(userLicense.Edition, AdminPermission.PermissionType.Workflow))
                {
                    if (isAdmin || AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, AdminPermission.PermissionType.Workflow))
                    {
                        menuItems.Add(new AdminMenuItemResponse
                        {
                            Id = "workflow",
                            Title = "Workflow",
                            Description = "Configure workflow automation",
                            Url = "/Admin/Workflow/AdminWorkflow.aspx",
                            Icon = "git-branch"
                        });
                    }
                }

                // Message Templates
                if (AdminPermission.IsMenuItemAvailableForEdition(userLicense.Edition, AdminPermission.PermissionType.MessageTemplates))
                {
                    if (isAdmin || AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, AdminPermission.PermissionType.MessageTemplates))
                    {
                        menuItems.Add(new AdminMenuItemResponse
                        {
                            Id = "message-templates",
                            Title = "Message Templates",
                            Description = "Manage notification templates",
                            Url = "/Admin/AdminMessageTemplates.aspx",
                            Icon = "mail"
                        });
                    }
                }

                // Report Templates
                if (AdminPermission.IsMenuItemAvailableForEdition(userLicense.Edition, AdminPermission.PermissionType.ReportTemplates))
                {
                    if (isAdmin || AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, AdminPermission.PermissionType.ReportTemplates))
                    {
                        menuItems.Add(new AdminMenuItemResponse
                        {
                            Id = "report-templates",
                            Title = "Report Templates",
                            Description = "Manage report templates",
                            Url = "/Admin/AdminReportTemplates.aspx",
                            Icon = "file-bar-chart"
                        });
                    }
                }

                // Export Templates
                if (AdminPermission.IsMenuItemAvailableForEdition(userLicense.Edition, AdminPermission.PermissionType.ExportDataTemplates))
                {
                    if (isAdmin || AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, AdminPermission.PermissionType.ExportDataTemplates))
                    {
                        menuItems.Add(new AdminMenuItemResponse
                        {
                            Id = "export-templates",
                            Title = "Export Data Templates",
                            Description = "Configure templates for data export.",
                            Url = "/Admin/Workflow/AdminWorkflowExportTemplates.aspx",
                            Icon = "file-output"
                        });
                    }
                }

                // Custom Menu Items
                if (AdminPermission.IsMenuItemAvailableForEdition(userLicense.Edition, AdminPermission.PermissionType.CustomMenuItems))
                {
                    if (isAdmin || AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, AdminPermission.PermissionType.CustomMenuItems))
                    {
                        menuItems.Add(new AdminMenuItemResponse
                        {
                            Id = "custom-menu-items",
                            Title = "Custom Menu Items",
                            Description = "Configure custom menu items",
                            Url = "/Admin/AdminCustomMenuItemsv7.aspx",
                            Icon = "menu"
                        });
                    }
                }

                // User Action Menus
                if (AdminPermission.IsMenuItemAvailableForEdition(userLicense.Edition, AdminPermission.PermissionType.UserMenus))
                {
                    if (isAdmin || AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, AdminPermission.PermissionType.UserMenus))
                    {
                        menuItems.Add(new AdminMenuItemResponse
                        {
                            Id = "user-menus",
                            Title = "User Menus",
                            Description = "Configure user action menus",
                            Url = "/Admin/md/AdminUserActions.aspx",
                            Icon = "list"
                        });
                    }
                }

                // Integrations
                if (AdminPermission.IsMenuItemAvailableForEdition(userLicense.Edition, AdminPermission.PermissionType.Integrations))
                {
                    if (isAdmin || AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, AdminPermission.PermissionType.Integrations))
                    {
                        menuItems.Add(new AdminMenuItemResponse
                        {
                            Id = "integrations",
                            Title = "Integrations",
                            Description = "Manage third-party integrations",
                            Url = "/Admin/AdminIntegrations.aspx",
                            Icon = "plug"
                        });
                    }
                }

                // Appearance Changes
                if (AdminPermission.IsMenuItemAvailableForEdition(userLicense.Edition, AdminPermission.PermissionType.Themes))
                {
                    if (isAdmin || AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, AdminPermission.PermissionType.Themes))
                    {
                        menuItems.Add(new AdminMenuItemResponse
                        {
                            Id = "themes",
                            Title = "Themes",
                            Description = "Customize appearance",
                            Url = "/Admin/AdminThemesv7.aspx",
                            Icon = "palette"
                        });
                    }
                }

                // Event Viewer
                if ((isAdmin || AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, AdminPermission.PermissionType.EventViewer)))
                {
                    // The inner parentheses do not change the logic; this is the same
                    // administrator-or-permission test as the other ungated entries.
                    menuItems.Add(new AdminMenuItemResponse
                    {
                        Id = "event-viewer",
                        Title = "Event Viewer",
                        Description = "View system events and logs",
                        Url = "/Admin/AdminEventViewer.aspx",
                        Icon = "scroll-text"
                    });
                }

                // Billing (if subscription enabled)
                var subscriptionAccount = new SubscriptionAccount();
                // The && chain short-circuits, so Enabled is read only after
                // LoadSubscriptionAccount returns true. Because isAdmin comes last, the account is
                // loaded even for non-administrators, who never see Billing.
                if (subscriptionAccount.LoadSubscriptionAccount()
                    && subscriptionAccount.Enabled.Value
                    && isAdmin)
                {
                    menuItems.Add(new AdminMenuItemResponse
                    {
                        Id = "billing",
                        Title = "Billing",
                        Description = "Manage billing and subscriptions",
                        Url = "/Billing/Billing.aspx",
                        Icon = "credit-card"
                    });
                }

                // The menu keeps the order in which items were added above, so moving a block
                // reorders the entries the client receives.
                return Success(new AdminMenuResponse
                {
                    MenuItems = menuItems,
                    IsAdministrator = isAdmin,
                    Edition = userLicense.Edition.ToString()
                });
            }
            catch (Exception ex)
            {
                // Any exception in the permission, license or subscription calls ends up here. The
                // client receives only the generic message for ADMIN_MENU_ERROR with status 400,
                // never the exception text.
                LogException(ex);
                return Error("ADMIN_MENU_ERROR", ErrorCodes.GenericMessageFor("ADMIN_MENU_ERROR"), HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Check if user has access to any admin functionality
        /// </summary>
        [HttpGet]
        [Route("access")]
        public IHttpActionResult CheckAdminAccess()
        {
            // Same shape as GetAdminMenu: authenticate, work out administrator status, then build
            // the response, with failures reported under ADMIN_ACCESS_ERROR.
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError();

                bool isAdmin = user.IsAdministrator();
                // For a non-administrator this uses the overload without a permission type, whose
                // result alone sets HasAccess. The per-area flags in Permissions are computed
                // separately below and are not combined into this value.
                bool hasAnyAccess = isAdmin || AdminPermission.UserHasSpecifiedPermissions(user.Id.Value);

                return Success(new AdminAccessResponse
                {
                    HasAccess = hasAnyAccess,
                    IsAdministrator = isAdmin,
                    Permissions = GetUserAdminPermissions(user, isAdmin)
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("ADMIN_ACCESS_ERROR", ErrorCodes.GenericMessageFor("ADMIN_ACCESS_ERROR"), HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Builds the per-area flag map sent as Permissions. It calls the caller's user.Id.Value,
        /// so a user with a null Id must never reach it.
        /// </summary>
        private Dictionary<string, bool> GetUserAdminPermissions(User user, bool isAdmin)
        {
            // Fifteen keys, one per permission type, each true for an administrator. Unlike
            // GetAdminMenu, the edition is not checked here, so a key can be true for an area
            // whose menu entry the edition hides. There is no key for system settings, system
            // health or billing.
            return new Dictionary<string, bool>
            {
                { "users", isAdmin || AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, AdminPermission.PermissionType.Users) },
                { "groups", isAdmin || AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, AdminPermission.PermissionType.Groups) },
                { "catalogs", isAdmin || AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, AdminPermission.PermissionType.Catalogs) },
                { "globalFields", isAdmin || AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, AdminPermission.PermissionType.GlobalFields) },
                { "systemFields", isAdmin || AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, AdminPermission.PermissionType.SystemFields) },
                { "externalDataSources", isAdmin || AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, AdminPermission.PermissionType.ExternalDataSources) },
                { "workflow", isAdmin || AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, AdminPermission.PermissionType.Workflow) },
                { "messageTemplates", isAdmin || AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, AdminPermission.PermissionType.MessageTemplates) },
                { "reportTemplates", isAdmin || AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, AdminPermission.PermissionType.ReportTemplates) },
                { "packetTemplates", isAdmin || AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, AdminPermission.PermissionType.PacketTemplates) },
                { "customMenuItems", isAdmin || AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, AdminPermission.PermissionType.CustomMenuItems) },
                { "userMenus", isAdmin || AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, AdminPermission.PermissionType.UserMenus) },
                { "integrations", isAdmin || AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, AdminPermission.PermissionType.Integrations) },
                { "themes", isAdmin || AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, AdminPermission.PermissionType.Themes) },
                { "eventViewer", isAdmin || AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, AdminPermission.PermissionType.EventViewer) }
            };
        }

        // ========================================
        // USERS
        // ========================================

        /// <summary>
        /// Returns a structured error response when a mutation targets a
        /// service-user account that backs an API connection. The user list
        /// is filtered separately so the standard admin interface cannot
        /// reach these rows; this check exists for callers that bypass the
        /// UI, such as a stale browser tab still showing a row after
        /// another admin starts a new connection.
        /// </summary>
        private IHttpActionResult RejectCapturePointServiceUserMutation(IEnumerable<Guid> userIds)
        {
            // One batched lookup returns whichever of the given ids back an API connection. Only
            // the count is used, so rejecting a batch does not say which id caused it.
            var backingUserIds = new IntegrationClientManager().GetBackingServiceUserIds(userIds);
            // A single matching id is enough to reject the whole batch, even if the other ids are
            // ordinary users.
            if (backingUserIds.Count > 0)
            {
                // Uses the shared error code constant with HTTP 409, so the client can tell this
                // refusal apart from authorization failures.
                return Error(
                    ErrorCodes.ApiConnectionServiceUserReadOnly,
                    "This account belongs to an API connection and cannot be edited. " +
                        "Manage or revoke the connection from Administration > API Connections.",
                    HttpStatusCode.Conflict);
            }

            // A null result means the change may go ahead. Callers must check for null and return
            // any non-null result as is, without going on with the change.
            return null;
        }

        private IHttpActionResult RejectCapturePointServiceUserMutation(Guid userId)
        {
            // Wraps the id in a one-element array so single-user and batch callers share the same
            // lookup and error.
            return RejectCapturePointServiceUserMutation(new[] { userId });
        }

        /// <summary>
        /// Returns a structured error response when a group mutation targets
        /// the reserved Service Users group that backs API connections.
        /// The group list is filtered so the standard admin interface
        /// cannot reach this row; this check exists for callers that bypass the
        /// UI, such as a stale browser tab still showing a row after another
        /// admin starts a new connection.
        /// </summary>
        private IHttpActionResult RejectCapturePointServiceUserGroupPermissionMutation(Guid groupId)
        {
            // The group is protected when it contains at least one backing service user. This
            // check does not look at the group's name or type.
            if (!GroupMembershipCollection.ContainsBackingServiceUser(groupId))
            {
                // Null means no objection, the same contract as the user guard.
                return null;
            }

            // Sends the same message and status as the user guard, so the client shows one kind of
            // refusal for both users and groups.
            return Error(
                "API_CONNECTION_SERVICE_USER_READ_ONLY",
                "This account belongs to an API connection and cannot be edited. " +
                    "Manage or revoke the connection from Administration > API Connections.",
                HttpStatusCode.Conflict);
        }

        /// <summary>
        /// Get list of users with pagination
        /// </summary>
        [HttpGet]
        [Route("users")]
        public IHttpActionResult GetUsers(string filter = null, int page = 1, int pageSize = 50)
        {
            try
            {
                // An unauthenticated request gets the unauthorized result before the admin check.
                // A signed-in user without rights gets the forbidden result instead.
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                    return UnauthorizedError();

                bool isAdmin = currentUser.IsAdministrator();
                // Only administrators and holders of the Users permission may list users.
                if (!isAdmin && !AdminPermission.UserHasSpecifiedPermissions(currentUser.Id.Value, AdminPermission.PermissionType.Users))
                    return ForbiddenError();

                // Only an upper limit is applied: a request for 1000 rows is cut to 500. The
                // reduced size is also what the response reports as PageSize.
                pageSize = Math.Min(pageSize, 500);

                var users = new UserCollection();
                // The filter and paging are handled in LoadPage. totalCount is the full number of
                // matching users across all pages, not just the rows on this page.
                users.LoadPage(filter, page, pageSize, out int totalCount);

                // The collection is turned into a list once, so the signal computation and the row
                // mapping work over the same users.
                var userList = users.Cast<User>().ToList();
                // The delete and edit signals are worked out once for the whole page and then
                // shared with each row's CheckUserCanDelete call. The same
                // CapturePointServiceUserIds set also drives CanEdit.
                var deleteSignals = ComputeUserDeleteSignals(userList);

                // Each row maps nullable fields to safe defaults: null names and email become
                // empty strings. CreatedUtc uses the round-trip "o" format, or an empty string
                // when it is missing. Guest and Disabled are true only when their value is true,
                // not when it is null.
                var userResponses = userList.Select(u =>
                {
                    // Receives the current user's id, so the row's tuple can depend on whether it
                    // is the caller's own account. Item1 becomes CanDelete and Item2 its reason.
                    var deleteResult = CheckUserCanDelete(u, currentUser.Id.Value, deleteSignals);
                    // CanEdit and CanEditReason both test the same set: a row that backs an API
                    // connection gets CanEdit false plus the same text the mutation guards return,
                    // and any other row gets an empty reason.
                    return new UserListItemResponse
                    {
                        Id = u.Id.ToString(),
                        Username = u.DomainUserName,
                        FirstName = u.FirstName ?? "",
                        LastName = u.LastName ?? "",
                        Email = u.Email ?? "",
                        IsActiveDirectory = u.ActiveDirectoryId != null,
                        IsGuest = u.Guest == true,
                        IsDisabled = u.Disabled == true,
                        CreatedUtc = u.CreatedUtc?.ToString("o") ?? "",
                        IsCurrentUser = u.Id == currentUser.Id,
                        CanEdit = !deleteSignals.CapturePointServiceUserIds.Contains(u.Id.Value),
                        CanEditReason = deleteSignals.CapturePointServiceUserIds.Contains(u.Id.Value)
                            ? "This account belongs to an API connection and cannot be edited. " +
                                "Manage or revoke the connection from Administration > API Connections."
                            : string.Empty,
                        CanDelete = deleteResult.Item1,
                        CanDeleteReason = deleteResult.Item2
                    };
                }).ToList();

                // Check if AD is enabled
                var adCollection = new ActiveDirectoryDomainCollection();
                // Only enabled domains are loaded, so a configured but disabled domain does not
                // turn the Active Directory flag on.
                adCollection.LoadEnabled();
                var userLicense = new UserLicense();
                // Active Directory counts as enabled only when at least one enabled domain exists
                // and the edition is not Workgroup. One domain on the Workgroup edition still
                // gives false.
                bool adEnabled = adCollection.Count > 0 && userLicense.Edition != ContentCentralEdition.Workgroup;

                // TotalPages rounds up. For example, 101 users with a page size of 50 gives 101 /
                // 50 = 2.02, rounded up to 3. Page is echoed back as requested and is not clamped
                // to TotalPages.
                return Success(new UserListResponse
                {
                    Users = userResponses,
                    TotalCount = totalCount,
                    Page = page,
                    PageSize = pageSize,
                    TotalPages = (int)Math.Ceiling((double)totalCount / pageSize),
                    ActiveDirectoryEnabled = adEnabled
                });
            }
            catch (Exception ex)
            {
                // Failures in loading, signal computation or the Active Directory check all return
                // USERS_LOAD_ERROR with its generic message and status 400.
                LogException(ex);
                return Error("USERS_LOAD_ERROR", ErrorCodes.GenericMessageFor("USERS_LOAD_ERROR"), HttpStatusCode.BadRequest);
            }
        }
    }
}
