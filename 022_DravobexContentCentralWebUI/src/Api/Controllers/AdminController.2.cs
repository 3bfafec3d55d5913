/*
 * Serves admin API endpoints that read, create and update user accounts, and that list the stored
 * values of the field used to limit document permissions. Each action runs in the same order: it
 * resolves the caller, returns 401 when there is none, lets through administrators or callers
 * holding the Users admin permission, validates the route and body input, then loads business
 * objects and builds a response. Any exception thrown inside an action is logged and returned as a
 * coded error response rather than left to propagate. Updates change only the fields the request
 * supplies, save the user, and then write audit entries and side records such as limiting-field
 * values and theme membership.
 */
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Http.Headers;
using System.Web;
using System.Web.Http;


namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
	public partial class AdminController : ReactApiController
    {
        /// <summary>
        /// Builds the edit-form model for one user. The permission check runs before the id is
        /// parsed, so a caller without rights gets 403 even for a malformed id.
        /// </summary>
        [HttpGet]
        [Route("users/{id}")]
        public IHttpActionResult GetUser(string id)
        {
            try
            {
                User currentUser = GetCurrentUser();
                if (currentUser == null)
                {
                    return UnauthorizedError();
                }

                if (!currentUser.IsAdministrator())
                {
                    Guid? currentUserId = currentUser.Id;
                    // A non-administrator whose own Id is null is refused here rather than
                    // reaching the permission lookup.
                    if (!currentUserId.HasValue || !AdminPermission.UserHasSpecifiedPermissions(currentUserId.Value, 
                        AdminPermission.PermissionType.Users))
                    {
                        return ForbiddenError("Access denied");
                    }
                }

                // A non-Guid id such as "abc" fails TryParse and yields 400 before any database
                // load.
                if (!Guid.TryParse(id, out Guid userId))
                {
                    return Error("INVALID_USER_ID", "Invalid user ID format", HttpStatusCode.BadRequest);
                }

                User user = new User();
                if (!user.LoadByPrimaryKey(userId))
                {
                    return NotFoundError("User not found");
                }

                ActiveDirectoryDomainCollection activeDirectoryDomains = new ActiveDirectoryDomainCollection();
                activeDirectoryDomains.Query.Load();
                // True as soon as one Active Directory domain row is loaded. With no domain rows
                // the form is told that directory accounts are not supported.
                var supportsActiveDirectory = activeDirectoryDomains.Count > 0;

                // Item1 is the delete flag and Item2 the reason text. They are passed through
                // unchanged as CanDelete and CanDeleteReason.
                Tuple<bool, string> canDeleteResult = CheckUserCanDelete(user,
                    currentUser.Id.Value);

                // Determine whether this user backs an active API
                // connection (Administration > API Connections). Such
                // accounts are reported as not editable.
                IntegrationClientManager integrationClientManager =
                    new IntegrationClientManager();
                // GetUser only reports this as CanEdit and CanEditReason. UpdateUser blocks such
                // edits separately through its own guard call.
                bool isBackingServiceUser =
                    integrationClientManager.IsBackingServiceUser(user.Id.Value);

                // The Guid.Empty entry stands for the system default. ThemeId below falls back to
                // the same value, so a user with no theme membership shows "System Default" as
                // selected.
                List<UserThemeOptionResponse> themeOptions = new List<UserThemeOptionResponse>();
                themeOptions.Add(new UserThemeOptionResponse
                {
                    Id = Guid.Empty.ToString(),
                    Name = "System Default"
                });

                UIThemev7Collection themeCollection = new UIThemev7Collection();
                themeCollection.LoadAll();
                foreach (UIThemev7 theme in themeCollection)
                {
                    themeOptions.Add(new UserThemeOptionResponse
                    {
                        Id = theme.Id.Value.ToString(),
                        Name = theme.Name
                    });
                }

                string themeId = Guid.Empty.ToString();
                UIThemev7Member themeMember = new UIThemev7Member();
                // Theme membership is looked up by the user's Id. If there is no row, or the row
                // has a null theme id, themeId stays Guid.Empty.
                if (themeMember.LoadByPrimaryKey(user.Id.Value))
                {
                    if (themeMember.UIThemev7Id.HasValue)
                    {
                        themeId = themeMember.UIThemev7Id.Value.ToString();
                    }
                }

                DocPropsSettings docPropsSettings = new DocPropsSettings();
                // The user's stored limiting values are always sent, even when the limiting
                // feature is switched off.
                string[] permissionLimitingFieldValues = user.UserDocTypePermissionLimitingFieldValueCollectionByUserId
                    .Select(fv => fv.FieldValue).ToArray();
                // Stays null unless the feature is enabled, a global field id is set and that
                // field row loads. In every other case the client receives null for this info.
                object permissionLimitingFieldInfo = null;
                if (docPropsSettings.EnableFieldForLimitingPermissions
                    && docPropsSettings.GlobalDocTypeFieldIdForLimitingPermissions.HasValue)
                {
                    DocTypeField limitingField = new DocTypeField();
                    if (limitingField.LoadByPrimaryKey(docPropsSettings.GlobalDocTypeFieldIdForLimitingPermissions.Value))
                    {
                        bool usesSuggestionList = limitingField.UseEntryList ?? false;
                        object suggestedValues = null;
                        if (usesSuggestionList)
                        {
                            // Each row's ChoiceListColumnKey cell becomes both value and label,
                            // and a null cell becomes an empty string. suggestedValues stays null
                            // when the field does not use an entry list.
                            DataTable listChoices = limitingField.GetFieldChoicesAsDataTable(
                                limitingField.LocalOrSharedFieldChoices);
                            List<object> listItems = new List<object>();
                            foreach (DataRow listRow in listChoices.Rows)
                            {
                                string listValue = listRow[DocTypeField.ChoiceListColumnKey]?.ToString() ?? string.Empty;
                                listItems.Add(new { value = listValue, label = listValue });
                            }
                            suggestedValues = listItems;
                        }
                        permissionLimitingFieldInfo = new
                        {
                            enabled = true,
                            fieldName = limitingField.Name,
                            usesSuggestionList = usesSuggestionList,
                            suggestedValues = suggestedValues
                        };
                    }
                }

                // The system-wide substitution switch and the per-user flag are reported
                // separately. A user with no options row reports false.
                bool substitutionSystemEnabled = new UserSettings().AllowUserSubstitution;
                UserOptions userOptions = new UserOptions();
                bool userSubstitutionEnabled = false;
                if (userOptions.LoadByPrimaryKey(userId))
                {
                    userSubstitutionEnabled = userOptions.EnableSubstitute ?? false;
                }

                // Nullable strings map to empty strings and nullable bools to false. CreatedUtc
                // uses the "o" round-trip ISO 8601 format, and LastLoginUtc is always null from
                // this action. An empty or null sort column is reported as "Priority".
                UserDetailResponse response = new UserDetailResponse
                {
                    Id = user.Id.Value.ToString(),
                    Username = user.DomainUserName,
                    FirstName = user.FirstName ?? string.Empty,
                    LastName = user.LastName ?? string.Empty,
                    Email = user.Email ?? string.Empty,
                    IsActiveDirectory = user.ActiveDirectoryId.HasValue,
                    ActiveDirectoryDomainId = user.ActiveDirectoryDomainId?.ToString(),
                    IsGuest = user.Guest ?? false,
                    IsDisabled = user.Disabled ?? false,
                    IsAdministrator = user.IsAdministrator(),
                    CreatedUtc = user.CreatedUtc?.ToString("o") ?? string.Empty,
                    LastLoginUtc = null,
                    CanDelete = canDeleteResult.Item1,
                    CanDeleteReason = canDeleteResult.Item2,
                    CanEdit = !isBackingServiceUser,
                    CanEditReason = isBackingServiceUser
                        ? "This account belongs to an API connection and cannot be edited. "
                          + "Manage or revoke the connection from Administration > API Connections."
                        : string.Empty,
                    SupportsActiveDirectory = supportsActiveDirectory,
                    AllowUpdateProfile = user.AllowUpdateProfile ?? false,
                    AllowChangePassword = user.AllowChangePassword ?? false,
                    DisableApprovalQueueSelection = user.DisableAPSelect ?? false,
                    ApprovalQueueSortColumn = string.IsNullOrEmpty(user.DisableAPSelectSortColumn) 
                        ? "Priority" 
                        : user.DisableAPSelectSortColumn,
                    ThemeId = themeId,
                    ThemeOptions = themeOptions,
                    MfaEnabled = user.IsMfaEnabled,
                    PermissionLimitingFieldValues = permissionLimitingFieldValues,
                    PermissionLimitingFieldInfo = permissionLimitingFieldInfo,
                    SubstitutionSystemEnabled = substitutionSystemEnabled,
                    EnableSubstitute = userSubstitutionEnabled
                };

                return Success(response);
            }
            catch (Exception ex)
            {
                // Only the generic message for the code reaches the client; the exception details
                // go to the log.
                LogException(ex);
                return Error("USER_LOAD_ERROR", ErrorCodes.GenericMessageFor("USER_LOAD_ERROR"));
            }
        }

        /// <summary>
        /// Returns the limiting field's stored values, filtered by q and capped by limit. A null
        /// limit is passed through unchanged.
        /// </summary>
        [HttpGet]
        [Route("limiting-field-values")]
        public IHttpActionResult GetLimitingFieldValues(string q = null, int? limit = null)
        {
            try
            {
                User currentUser = GetCurrentUser();
                if (currentUser == null)
                {
                    return UnauthorizedError();
                }

                if (!currentUser.IsAdministrator())
                {
                    if (!AdminPermission.UserHasSpecifiedPermissions(currentUser.Id.Value,
                        AdminPermission.PermissionType.Users))
                    {
                        return ForbiddenError("Access denied");
                    }
                }

                // Zero or negative limits such as 0 or -5 give 400. A limit of 1 or more, or no
                // limit at all, passes.
                if (limit.HasValue && limit.Value <= 0)
                {
                    return Error("INVALID_LIMIT", "limit must be a positive number", HttpStatusCode.BadRequest);
                }

                DocPropsSettings docPropsSettings = new DocPropsSettings();
                DocTypeField limitingField = new DocTypeField();
                // The checks short-circuit in order: feature disabled, then no field id, then a
                // failed field load. Any of the three returns the same 404 code, so the client can
                // treat them all as the feature being off.
                if (!docPropsSettings.EnableFieldForLimitingPermissions
                    || !docPropsSettings.GlobalDocTypeFieldIdForLimitingPermissions.HasValue
                    || !limitingField.LoadByPrimaryKey(docPropsSettings.GlobalDocTypeFieldIdForLimitingPermissions.Value))
                {
                    return Error("LIMITING_FIELD_NOT_CONFIGURED",
                        "Limiting document access by field value is not enabled",
                        HttpStatusCode.NotFound);
                }

                int totalCount;
                // totalCount is filled through the out parameter and returned next to the list, so
                // the client can compare it with the number of values received.
                List<string> values = LoadStoredLimitingFieldValues(
                    limitingField.Id.Value, q, limit, out totalCount);

                return Success(new
                {
                    fieldId = limitingField.Id.Value.ToString(),
                    fieldName = limitingField.Name,
                    usesSuggestionList = limitingField.UseEntryList ?? false,
                    values = values,
                    totalCount = totalCount
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("LIMITING_FIELD_VALUES_LOAD_ERROR",
                    "Could not load the values found on documents",
                    HttpStatusCode.InternalServerError, true);
            }
        }

        /// <summary>
        /// Creates a local account from the request body, subject to the named-user license ceiling
        /// and a username uniqueness check.
        /// </summary>
        [HttpPost]
        [Route("users")]
        public IHttpActionResult CreateUser([FromBody] CreateUserRequest request)
        {
            try
            {
                User currentUser = GetCurrentUser();
                if (currentUser == null)
                {
                    return UnauthorizedError();
                }

                if (!currentUser.IsAdministrator())
                {
                    if (!AdminPermission.UserHasSpecifiedPermissions(currentUser.Id.Value, 
                        AdminPermission.PermissionType.Users))
                    {
                        return ForbiddenError("Access denied");
                    }
                }

                // A null body, or a username or password that is empty or whitespace only, gives
                // 400. The username is trimmed before saving; the password is stored exactly as
                // sent.
                if (request == null || string.IsNullOrWhiteSpace(request.Username) || string.IsNullOrWhiteSpace(request.Password))
                {
                    return Error("INVALID_REQUEST", "Username and password are required", HttpStatusCode.BadRequest);
                }

                // Named-user licensing: when the license resolves to
                // UserModel.Named, block the create once the seat
                // ceiling is reached.
                UserLicense userLicense = new UserLicense();
                // Only the Named user model is enforced here. For example, with NumberOfUsers 10
                // and a licensable count of 10, the create is refused with 409, while a count of 9
                // lets it proceed.
                if (userLicense.UserModel == UserModel.Named
                    && BusinessObjects.User.TotalLicensableUserCount() >= userLicense.NumberOfUsers)
                {
                    return Error("USER_LICENSE_LIMIT_REACHED",
                        "The named-user license limit has been reached.",
                        HttpStatusCode.Conflict);
                }

                User existingUser = new User();
                // The existing-user lookup passes a null domain together with the request's
                // username.
                if (existingUser.LoadByOptionalDomainAndUsername(null, request.Username))
                {
                    return Error("USERNAME_EXISTS", "A user with this username already exists", HttpStatusCode.BadRequest);
                }

                User newUser = new User();
                // AddNew starts a new row before the fields are set. The response reads newUser.Id
                // only after Save has persisted the row.
                newUser.AddNew();
                newUser.UserName = request.Username.Trim();
                newUser.PassWordClearText = request.Password;
                newUser.FirstName = request.FirstName?.Trim() ?? string.Empty;
                newUser.LastName = request.LastName?.Trim() ?? string.Empty;
                newUser.Email = request.Email?.Trim() ?? string.Empty;
                newUser.Guest = request.IsGuest;
                newUser.Disabled = request.IsDisabled;
                newUser.CreatedUtc = DateTime.UtcNow;
                newUser.Save();
                
                // The audit text prefers DomainUserName and falls back to UserName when it is
                // empty. The host address is an empty string when there is no current HTTP
                // context.
                LogEntry.WriteUserAdminEvent(LogEntry.ActionType.UserAdministration, currentUser,
                    HttpContext.Current?.Request?.UserHostAddress ?? string.Empty,
                    $"Created user: {(string.IsNullOrEmpty(newUser.DomainUserName) ? newUser.UserName : newUser.DomainUserName)}");

                return Success(new
                {
                    id = newUser.Id.Value.ToString(),
                    message = "User created successfully"
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                // Create failures are reported as 400, unlike the load error in GetUser, which
                // uses the default status of Error.
                return Error("USER_CREATE_ERROR", ErrorCodes.GenericMessageFor("USER_CREATE_ERROR"), HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Applies a partial update in which null or absent request members leave the stored values
        /// unchanged. The user is saved before any logging, session and side-record work.
        /// </summary>
        [HttpPut]
        [Route("users/{id}")]
        public IHttpActionResult UpdateUser(string id, [FromBody] UpdateUserRequest request)
        {
            try
            {
                User currentUser = GetCurrentUser();
                if (currentUser == null)
                {
                    return UnauthorizedError();
                }

                if (!currentUser.IsAdministrator())
                {
                    if (!AdminPermission.UserHasSpecifiedPermissions(currentUser.Id.Value, 
                        AdminPermission.PermissionType.Users))
                    {
                        return ForbiddenError("Access denied");
                    }
                }

                // Re-authenticate before applying a password change made
                // to one's own account (client-side account settings flow).
                // The client passes the current password as `adminPassword`.
                // The password is verified fresh; the session is not trusted.
                bool isSelfPasswordChange = false;
                // A self password change applies only when the id parses, equals the caller's own
                // Id and a non-empty password is sent. It runs before the target user is loaded
                // and applies to administrators too. Because request is accessed with ?. here, a
                // null body passes through to the later check.
                if (Guid.TryParse(id, out Guid editIdEarly)
                    && editIdEarly == currentUser.Id.Value
                    && !string.IsNullOrEmpty(request?.Password))
                {
                    isSelfPasswordChange = true;
                    if (string.IsNullOrEmpty(request?.AdminPassword))
                    {
                        return Error("ADMIN_PASSWORD_REQUIRED",
                            "You must verify your password to apply changes.",
                            HttpStatusCode.BadRequest);
                    }
                    // The caller's stored domain user name is split into its parts and
                    // re-authenticated with the supplied password. Any result other than Success
                    // gives 400, and nothing has been saved at that point.
                    BusinessObjects.User.SplitDomainUserName(currentUser.DomainUserName,
                        out string verifyDomain, out string verifyUserName);
                    AuthenticationResult verifyResult = BusinessObjects.User.Authenticate(
                        verifyDomain, verifyUserName, request.AdminPassword);
                    if (verifyResult != AuthenticationResult.Success)
                    {
                        return Error("ADMIN_PASSWORD_INVALID",
                            "Password verification failed. Please enter your correct password.",
                            HttpStatusCode.BadRequest);
                    }
                }


                // The id is parsed a second time, so requests that skipped the self-change block
                // still get the 400 for a bad format.
                if (!Guid.TryParse(id, out Guid userId))
                {
                    return Error("INVALID_USER_ID", "Invalid user ID format", HttpStatusCode.BadRequest);
                }

                User user = new User();
                if (!user.LoadByPrimaryKey(userId))
                {
                    return NotFoundError("User not found");
                }

                // A non-null result is returned unchanged and ends the update. A null result means
                // the target account may be changed.
                IHttpActionResult serviceUserGuardResult = RejectCapturePointServiceUserMutation(userId);
                if (serviceUserGuardResult != null)
                {
                    return serviceUserGuardResult;
                }

                // A delegated user manager who is not an administrator cannot change an
                // administrator's account, even though the earlier permission check let them in.
                if (!currentUser.IsAdministrator())
                {
                    if (user.IsAdministrator())
                    {
                        return ForbiddenError("Only an administrator can modify an administrator's account");
                    }
                }

                // The body is only required from this point on. A null body therefore still
                // reaches the not-found check and the service-user guard first.
                if (request == null)
                {
                    return Error("INVALID_REQUEST", "Request body is required", HttpStatusCode.BadRequest);
                }

                // A new username is silently ignored for accounts linked to Active Directory; the
                // other fields in the request still apply.
                if (request.Username != null)
                {
                    if (!user.ActiveDirectoryId.HasValue)
                    {
                        user.UserName = request.Username.Trim();
                    }
                }
                if (request.FirstName != null)
                {
                    user.FirstName = request.FirstName.Trim();
                }
                if (request.LastName != null)
                {
                    user.LastName = request.LastName.Trim();
                }
                if (request.Email != null)
                {
                    user.Email = request.Email.Trim();
                }
                
                bool passwordChanged = false;
                // An empty string counts as no password change, the same as a null value.
                if (!string.IsNullOrEmpty(request.Password))
                {
                    user.PassWordClearText = request.Password;
                    passwordChanged = true;
                }
                if (request.IsGuest.HasValue)
                {
                    user.Guest = request.IsGuest.Value;
                }
                // The state before the update is captured so that only an actual transition is
                // logged below.
                bool wasDisabled = user.Disabled ?? false;
                if (request.IsDisabled.HasValue)
                {
                    // Administrator accounts keep their Disabled value whatever the request sends.
                    if (!user.IsAdministrator())
                    {
                        user.Disabled = request.IsDisabled.Value;
                    }
                }
                if (request.AllowUpdateProfile.HasValue)
                {
                    user.AllowUpdateProfile = request.AllowUpdateProfile.Value;
                }
                if (request.AllowChangePassword.HasValue)
                {
                    user.AllowChangePassword = request.AllowChangePassword.Value;
                }
                if (request.DisableApprovalQueueSelection.HasValue)
                {
                    user.DisableAPSelect = request.DisableApprovalQueueSelection.Value;
                }
                // A blank sort column is ignored, so this action cannot clear it. GetUser would
                // show "Priority" only for an already empty value.
                if (!string.IsNullOrWhiteSpace(request.ApprovalQueueSortColumn))
                {
                    user.DisableAPSelectSortColumn = request.ApprovalQueueSortColumn;
                }
                // Only an explicit true clears the PIN; false or null leaves it as it is.
                if (request.ClearPin == true)
                {
                    user.Pin = string.Empty;
                }

                // Everything after this point runs on an already saved user. An INVALID_THEME
                // error returned later does not undo these field changes.
                user.Save();
                
                // Log password change separately from the main user update
                if (passwordChanged)
                {
                    // The password change is logged under its own audit message, separate from any
                    // enable or disable message.
                    LogEntry.WriteUserAdminEvent(LogEntry.ActionType.UserAdministration, currentUser,
                        HttpContext.Current?.Request?.UserHostAddress ?? string.Empty,
                        $"Reset password for user: {user.DomainUserName}");
                }

                bool isNowDisabled = user.Disabled ?? false;
                // Entries are logged only when the disabled state flips. The sessions are ended
                // only on a change to disabled when ImmediateLogout is true; re-enabling never
                // logs anyone out.
                if (wasDisabled != isNowDisabled)
                {
                    LogEntry.WriteUserAdminEvent(LogEntry.ActionType.UserAdministration, currentUser,
                        HttpContext.Current?.Request?.UserHostAddress ?? string.Empty,
                        isNowDisabled ? $"Disabled user: {user.DomainUserName}" : $"Enabled user: {user.DomainUserName}");

                    // If the user is being disabled and immediate logout is requested, log them out
                    if (isNowDisabled && (request.ImmediateLogout ?? false))
                    {
                        LoginSessionCollection.LogoutAllSessionsByUserId(user.Id.Value);
                    }
                }

                // A null array leaves the stored values untouched. An empty array deletes them
                // all, and a non-empty array is passed to SetFieldValuesByUser.
                if (request.PermissionLimitingFieldValues != null)
                {
                    if (request.PermissionLimitingFieldValues.Length > 0)
                    {
                        UserDocTypePermissionLimitingFieldValueCollection.SetFieldValuesByUser(user.Id.Value,
                            request.PermissionLimitingFieldValues.ToList());
                    }
                    else
                    {
                        UserDocTypePermissionLimitingFieldValueCollection.DeleteAllByUser(user.Id.Value);
                    }
                }

                // A null ThemeId leaves the membership as it is. Guid.Empty or an unparseable
                // string removes any existing membership, which GetUser then reports as "System
                // Default". A valid id must match an existing theme, or the action returns 400.
                if (request.ThemeId != null)
                {
                    UIThemev7Member themeMember = new UIThemev7Member();
                    if (Guid.TryParse(request.ThemeId, out Guid themeId) && themeId != Guid.Empty)
                    {
                        UIThemev7 theme = new UIThemev7();
                        if (!theme.LoadByPrimaryKey(themeId))
                        {
                            return Error("INVALID_THEME", "Selected theme does not exist", HttpStatusCode.BadRequest);
                        }

                        // A membership row is created, keyed by the user's Id, when the user has
                        // none yet.
                        if (!themeMember.LoadByPrimaryKey(user.Id.Value))
                        {
                            themeMember.AddNew();
                            themeMember.UserId = user.Id.Value;
                        }
                        themeMember.UIThemev7Id = themeId;
                        themeMember.Save();
                    }
                    else if (themeMember.LoadByPrimaryKey(user.Id.Value))
                    {
                        themeMember.MarkAsDeleted();
                        themeMember.Save();
                    }
                }

                return Success(new { message = "User updated successfully" });
            }
            catch (Exception ex)
            {
                LogException(ex);
                // Update failures are reported as 400 with the generic message for the code.
                return Error("USER_UPDATE_ERROR", ErrorCodes.GenericMessageFor("USER_UPDATE_ERROR"), HttpStatusCode.BadRequest);
            }
        }
    }
}
