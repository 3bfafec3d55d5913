/*
 * Admin API endpoints for bringing Active Directory users into the application and for listing
 * groups. The import flow uses three calls. The context endpoint tells the client whether AD is
 * supported, which domains and themes exist, and where the seat limit stands. The users endpoint
 * searches one domain and flags accounts already imported. The import endpoint validates the
 * request, skips existing accounts, fetches each remaining account from AD, checks the seat limit
 * and usernames, then creates users, theme memberships and admin permissions inside one
 * transaction scope. The AD endpoints share the CheckAdImportAccess gate, and every endpoint turns
 * exceptions into an error response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using static Dravobex.ContentCentral.BusinessObjects.LogEntry;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class AdminController : ReactApiController
    {
        /// <summary>
        /// Returns everything the client needs to render the import UI on load:
        /// whether the edition supports AD, the enabled domains, and the
        /// seat-enforcement context.
        /// </summary>
        [HttpGet]
        [Route("activedirectory/import-context")]
        public IHttpActionResult GetActiveDirectoryImportContext()
        {
            try
            {
                // A non-null result from CheckAdImportAccess means access was refused, and that
                // result is returned unchanged; allowGrantAdmin becomes CanSetAdminPermissions so
                // the client knows whether to offer permission options.
                var authCheck = CheckAdImportAccess(out var currentUser, out var allowGrantAdmin);
                if (authCheck != null) return authCheck;

                var license = new UserLicense();
                // Only the Hosting edition is treated as unsupported; in that case the domain list
                // is left empty instead of returning an error.
                var supported = license.Edition != ContentCentralEdition.Hosting;

                var domains = new List<AdDomainResponse>();
                if (supported)
                {
                    var domainCollection = new ActiveDirectoryDomainCollection();
                    domainCollection.LoadEnabled();
                    foreach (var d in domainCollection)
                    {
                        domains.Add(new AdDomainResponse
                        {
                            Id = d.Id.Value.ToString(),
                            Fqdn = d.Fqdn
                        });
                    }
                }

                // Seat limits apply only under the Named user model; otherwise LicenseLimitReached
                // is false and LicenseLimit is reported as 0. Example: NumberOfUsers 25 with 25
                // licensable users gives true.
                var seatEnforced = license.UserModel == UserModel.Named;
                var licenseLimitReached = seatEnforced && BusinessObjects.User.TotalLicensableUserCount() >= license.NumberOfUsers;

                // The Guid.Empty entry stands for the system default; the import endpoint treats
                // an empty-GUID ThemeId as "assign no theme".
                var themeOptions = new List<UserThemeOptionResponse>
                {
                    new UserThemeOptionResponse { Id = Guid.Empty.ToString(), Name = "System Default" }
                };
                var themeCollection = new UIThemev7Collection();
                themeCollection.LoadAll();
                foreach (var theme in themeCollection)
                {
                    themeOptions.Add(new UserThemeOptionResponse
                    {
                        Id = theme.Id.Value.ToString(),
                        Name = theme.Name
                    });
                }

                return Success(new AdImportContextResponse
                {
                    Supported = supported,
                    LicenseLimitReached = licenseLimitReached,
                    LicenseLimit = seatEnforced ? license.NumberOfUsers : 0,
                    CanSetAdminPermissions = allowGrantAdmin,
                    Domains = domains,
                    ThemeOptions = themeOptions
                });
            }
            catch (Exception ex)
            {
                // Any exception, including from license or collection loading, becomes an
                // AD_IMPORT_CONTEXT_ERROR response after logging.
                return ErrorWithLogging("AD_IMPORT_CONTEXT_ERROR", ex);
            }
        }

        /// <summary>
        /// Searches one AD domain using an optional filter and marks each result that already has a
        /// matching local user.
        /// </summary>
        [HttpGet]
        [Route("activedirectory/users")]
        public IHttpActionResult GetActiveDirectoryUsers(string domainId, string filter = null)
        {
            try
            {
                var authCheck = CheckAdImportAccess(out var currentUser, out _);
                if (authCheck != null) return authCheck;

                var license = new UserLicense();
                // Repeats the edition check from the context endpoint and answers 409 Conflict for
                // Hosting.
                if (license.Edition == ContentCentralEdition.Hosting)
                {
                    return Error("AD_NOT_SUPPORTED",
                        "This edition does not support Active Directory users.",
                        HttpStatusCode.Conflict);
                }

                // A malformed domainId is rejected with 400 before any database or directory
                // access.
                if (!Guid.TryParse(domainId, out var dId))
                    return Error("INVALID_DOMAIN_ID", "Invalid domain ID format", HttpStatusCode.BadRequest);

                var domain = LoadEnabledAdDomain(dId);
                // A domain that LoadEnabledAdDomain does not return produces 404.
                if (domain == null) return NotFoundError("Active Directory domain not found");

                // A null filter becomes an empty string and surrounding whitespace is trimmed; the
                // directory query is capped at AdUserQueryMaxItems results.
                var results = ActiveDirectory.GetUsers(dId, (filter ?? "").Trim(), AdUserQueryMaxItems);

                // Existing users are found with a single IN query over all returned AD ids rather
                // than one lookup per user.
                var alreadyAddedIds = new HashSet<Guid>();
                var adIds = results
                    .Where(u => u.ActiveDirectoryId != null)
                    .Select(u => u.ActiveDirectoryId.Value.ToString())
                    .ToArray();
                // The query is skipped when no result carries an ActiveDirectoryId, so an empty IN
                // list is never built.
                if (adIds.Length > 0)
                {
                    var existing = new UserCollection();
                    existing.Query.Select(existing.Query.ActiveDirectoryId);
                    existing.Query.Where(existing.Query.ActiveDirectoryId.In(adIds));
                    existing.Query.Load();
                    foreach (var e in existing)
                    {
                        if (e.ActiveDirectoryId != null)
                            alreadyAddedIds.Add(e.ActiveDirectoryId.Value);
                    }
                }

                // Results without an ActiveDirectoryId are dropped; null text fields become empty
                // strings and a null Disabled becomes false.
                var response = results
                    .Where(u => u.ActiveDirectoryId != null)
                    .Select(u => new AdUserResponse
                    {
                        ActiveDirectoryId = u.ActiveDirectoryId.Value.ToString(),
                        Username = u.UserName ?? "",
                        FirstName = u.FirstName ?? "",
                        LastName = u.LastName ?? "",
                        Email = u.Email ?? "",
                        IsDisabled = u.Disabled ?? false,
                        AlreadyAdded = alreadyAddedIds.Contains(u.ActiveDirectoryId.Value)
                    })
                    .ToList();

                return Success(new AdUserListResponse
                {
                    Users = response,
                    MaxItemsReached = results.Count >= AdUserQueryMaxItems,
                    MaxItems = AdUserQueryMaxItems
                });
            }
            catch (Exception ex)
            {
                return ErrorWithLogging("AD_USERS_LOAD_ERROR", ex);
            }
        }

        /// <summary>
        /// Imports selected AD accounts as local users and returns counts of imported and skipped
        /// accounts plus per-account errors.
        /// </summary>
        [HttpPost]
        [Route("activedirectory/import")]
        public IHttpActionResult ImportActiveDirectoryUsers([FromBody] ImportAdUsersRequest request)
        {
            try
            {
                var authCheck = CheckAdImportAccess(out var currentUser, out var allowGrantAdmin);
                if (authCheck != null) return authCheck;

                var license = new UserLicense();
                if (license.Edition == ContentCentralEdition.Hosting)
                {
                    return Error("AD_NOT_SUPPORTED",
                        "This edition does not support Active Directory users.",
                        HttpStatusCode.Conflict);
                }

                // A null body, a blank domain or an empty id list is rejected with 400 before
                // anything is parsed.
                if (request == null || string.IsNullOrWhiteSpace(request.DomainId) ||
                    request.ActiveDirectoryIds == null || request.ActiveDirectoryIds.Count == 0)
                {
                    return Error("INVALID_REQUEST", "A domain and at least one Active Directory user are required", HttpStatusCode.BadRequest);
                }

                if (!Guid.TryParse(request.DomainId, out var dId))
                    return Error("INVALID_DOMAIN_ID", "Invalid domain ID format", HttpStatusCode.BadRequest);

                var domain = LoadEnabledAdDomain(dId);
                if (domain == null) return NotFoundError("Active Directory domain not found");

                // theme stays null when ThemeId is blank or Guid.Empty; an unparsable or unknown
                // theme fails with 400 before any user is written.
                UIThemev7 theme = null;
                if (!string.IsNullOrWhiteSpace(request.ThemeId))
                {
                    if (!Guid.TryParse(request.ThemeId, out var themeUuid))
                        return Error("INVALID_THEME", "Invalid theme ID format", HttpStatusCode.BadRequest);
                    if (themeUuid != Guid.Empty)
                    {
                        theme = new UIThemev7();
                        if (!theme.LoadByPrimaryKey(themeUuid))
                            return Error("INVALID_THEME", "Selected theme does not exist", HttpStatusCode.BadRequest);
                    }
                }

                // The cap is checked against the raw list, before duplicates are removed.
                if (request.ActiveDirectoryIds.Count > AdUserQueryMaxItems)
                {
                    return Error("INVALID_REQUEST",
                        "No more than 100 Active Directory users may be imported at once",
                        HttpStatusCode.BadRequest);
                }

                // One malformed id rejects the whole request. Duplicates are collapsed while
                // keeping first-seen order.
                var requestedIds = new List<Guid>();
                foreach (var rawId in request.ActiveDirectoryIds)
                {
                    if (!Guid.TryParse(rawId, out var objectGuid))
                    {
                        return Error("INVALID_REQUEST", "Invalid Active Directory user ID format", HttpStatusCode.BadRequest);
                    }
                    if (!requestedIds.Contains(objectGuid)) requestedIds.Add(objectGuid);
                }

                // This is the same single IN lookup as in the users endpoint, used here to split
                // off accounts that are already imported.
                var alreadyAddedIds = new HashSet<Guid>();
                var existingCollection = new UserCollection();
                existingCollection.Query.Select(existingCollection.Query.ActiveDirectoryId);
                existingCollection.Query.Where(existingCollection.Query.ActiveDirectoryId.In(
                    requestedIds.Select(id => id.ToString()).ToArray()));
                existingCollection.Query.Load();
                foreach (var e in existingCollection)
                {
                    if (e.ActiveDirectoryId != null)
                        alreadyAddedIds.Add(e.ActiveDirectoryId.Value);
                }

                var skippedCount = 0;
                var errors = new List<ImportAdUserError>();
                var candidates = new List<User>();
                // Each distinct id ends up in exactly one of three places: skipped (already
                // local), errors (not found in AD or missing id/username, reported with the GUID
                // as Username), or candidates.
                foreach (var requestedObjectGuid in requestedIds)
                {
                    if (alreadyAddedIds.Contains(requestedObjectGuid))
                    {
                        skippedCount++;
                        continue;
                    }

                    // Each candidate is read from AD individually, so this loop makes one
                    // directory call per id that is not already imported.
                    var adUser = ActiveDirectory.GetUser(dId, requestedObjectGuid);

                    if (adUser == null || adUser.ActiveDirectoryId == null || string.IsNullOrEmpty(adUser.UserName))
                    {
                        errors.Add(new ImportAdUserError
                        {
                            Username = requestedObjectGuid.ToString(),
                            Message = "User could not be found in Active Directory"
                        });
                        continue;
                    }

                    candidates.Add(adUser);
                }

                var importedCount = 0;

                // The seat and username checks run before any Save, so returning from either
                // leaves no user created; scope.Complete() is reached only after every candidate
                // is saved.
                using (var scope = new DatabaseTransactionScope())
                {
                    // The seat check is all-or-nothing and counts only candidates, not skipped or
                    // failed ids. Example: limit 50, 48 licensable users and 3 candidates gives 51
                    // > 50, so the request returns 409 and nothing is imported.
                    if (candidates.Count > 0 && license.UserModel == UserModel.Named)
                    {
                        var licensable = BusinessObjects.User.TotalLicensableUserCount();
                        if (licensable + candidates.Count > license.NumberOfUsers)
                        {
                            return Error("USER_LICENSE_LIMIT_REACHED",
                                string.Format("Importing {0} user(s) would exceed the named-user license limit of {1}.",
                                    candidates.Count, license.NumberOfUsers),
                                HttpStatusCode.Conflict);
                        }
                    }

                    foreach (var adUser in candidates)
                    {
                        var dupCheck = new User();
                        // A username collision within the domain's FQDN rejects the whole batch
                        // with 409 rather than skipping that one user.
                        if (dupCheck.LoadByOptionalDomainAndUsername(domain.Fqdn, adUser.UserName))
                        {
                            return Error("USERNAME_EXISTS",
                                string.Format("A user with the username '{0}' already exists.", adUser.UserName),
                                HttpStatusCode.Conflict);
                        }
                    }

                    foreach (var adUser in candidates)
                    {
                        var user = new User();
                        user.AddNew();
                        user.ActiveDirectoryDomainId = dId;
                        user.ActiveDirectoryId = adUser.ActiveDirectoryId;
                        user.UserName = adUser.UserName;
                        user.FirstName = adUser.FirstName;
                        user.LastName = adUser.LastName;
                        user.Email = adUser.Email;
                        // Each AD user gets a random local password and cannot edit their profile
                        // or change their password here.
                        user.GenerateAndAssignRandomPassword(activeDirectoryUser: true);
                        user.AllowUpdateProfile = false;
                        user.AllowChangePassword = false;
                        user.CreatedUtc = DateTime.UtcNow;
                        user.Save();
                        importedCount++;

                        // Writes one audit entry per created user; the client address falls back
                        // to an empty string when no HTTP request context is available.
                        LogEntry.WriteUserAdminEvent(
                            LogEntry.ActionType.UserAdministration,
                            currentUser,
                            HttpContext.Current?.Request?.UserHostAddress ?? string.Empty,
                            string.Format("Created Active Directory user: {0}", user.DomainUserName));

                        if (theme != null)
                        {
                            // Theme membership is keyed by user id: an existing row is updated,
                            // otherwise a new one is added.
                            var member = new UIThemev7Member();
                            if (!member.LoadByPrimaryKey(user.Id.Value))
                            {
                                member.AddNew();
                                member.UserId = user.Id.Value;
                            }
                            member.UIThemev7Id = theme.Id.Value;
                            member.Save();
                        }

                        // Requested admin permissions are ignored without error when the caller
                        // lacks the right to grant them.
                        if (allowGrantAdmin && request.AdminPermissions != null)
                        {
                            var adminPermissions = new AdminPermission();
                            adminPermissions.AddNew();
                            adminPermissions.UserId = user.Id.Value;
                            ApplyAdminPermissionFlags(adminPermissions, request.AdminPermissions);
                            adminPermissions.Save();

                            // Only flags that ended up true are logged; when none are granted, no
                            // permission entry is written.
                            var granted = adminPermissions.GetCurrentPermissionsSnapshot()
                                .Where(kv => kv.Value)
                                .Select(kv => kv.Key)
                                .ToList();
                            if (granted.Count > 0)
                            {
                                LogEntry.WriteUserAdminEvent(
                                    LogEntry.ActionType.UserAdministration,
                                    currentUser,
                                    HttpContext.Current?.Request?.UserHostAddress ?? string.Empty,
                                    string.Format("Granted admin permissions: {0} to user {1}",
                                        string.Join(", ", granted.ToArray()), user.DomainUserName));
                            }
                        }
                    }

                    scope.Complete();
                }

                // imported + skipped + errors.Count equals the number of distinct requested ids on
                // this success path.
                return Success(new ImportAdUsersResponse
                {
                    ImportedCount = importedCount,
                    SkippedCount = skippedCount,
                    Errors = errors
                });
            }
            catch (Exception ex)
            {
                return ErrorWithLogging("AD_IMPORT_ERROR", ex);
            }
        }

        // ========================= GROUPS =========================

        /// <summary>Paginated group list.</summary>
        [HttpGet]
        [Route("groups")]
        public IHttpActionResult GetGroups(string filter = null, int page = 1, int pageSize = 50)
        {
            try
            {
                // Lists one page of groups, each with its member count and whether it may be
                // deleted.
                var currentUser = GetCurrentUser();
                if (currentUser == null) return UnauthorizedError("Unauthorized");

                var isAdmin = currentUser.IsAdministrator();
                // Administrators pass directly; other users need the Groups admin permission,
                // otherwise 403.
                if (!isAdmin && !AdminPermission.UserHasSpecifiedPermissions(
                    currentUser.Id.Value, AdminPermission.PermissionType.Groups))
                    return ForbiddenError("Access denied");

                // Page sizes above 500 are clamped to 500, and the clamped value is the one echoed
                // in the response.
                if (pageSize > 500) pageSize = 500;

                var groupCollection = new GroupCollection();
                // totalCount is the number of matching groups across all pages, not just this
                // page, and it drives TotalPages.
                groupCollection.LoadPage(filter, !isAdmin, page, pageSize, out var totalCount);

                var groups = groupCollection.Cast<Group>().ToList();

                // Delete signals are computed once for the whole page and shared by every
                // CheckGroupCanDelete call below.
                var deleteSignals = ComputeGroupDeleteSignals(groups);

                var result = groups.Select(g =>
                {
                    var deleteCheck = CheckGroupCanDelete(g, deleteSignals);
                    // A group missing from MemberCountByGroup keeps memberCount at its default of
                    // 0.
                    deleteSignals.MemberCountByGroup.TryGetValue(g.Id.Value, out var memberCount);

                    return new GroupListItemResponse
                    {
                        Id = g.Id.Value.ToString(),
                        Name = g.Name,
                        Description = g.Description ?? "",
                        MemberCount = memberCount,
                        CanDelete = deleteCheck.Item1,
                        CanDeleteReason = deleteCheck.Item2,
                    };
                }).ToList();

                // TotalPages rounds up. Example: 120 groups at 50 per page gives 2.4, which
                // becomes 3; 0 groups gives 0.
                return Success(new GroupListResponse
                {
                    Groups = result,
                    TotalCount = totalCount,
                    Page = page,
                    PageSize = pageSize,
                    TotalPages = (int)Math.Ceiling((double)totalCount / pageSize)
                });
            }
            catch (Exception ex)
            {
                // The exception is logged, but the client receives only the generic message for
                // GROUPS_LOAD_ERROR, with no exception details.
                LogException(ex);
                return Error("GROUPS_LOAD_ERROR", ErrorCodes.GenericMessageFor("GROUPS_LOAD_ERROR"));
            }
        }
    }
}
