/*
 * Handles three admin API jobs. The first edits a theme: it checks the new name and colors,
 * rebuilds and saves the theme, changes the active-theme setting if asked, and returns the theme's
 * details. The second tests Azure OAuth2 mail settings by asking a Graph client for the mailbox
 * message count. The batch helpers each run one IN query over a batch of user or group ID strings
 * and add the results to collections the caller owns, so they can be called again for the next
 * batch. The plain request and response models at the end carry data for these and other admin
 * endpoints.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Admin;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class AdminController : ReactApiController
    {
        /// <summary>
        /// Applies name and color changes to a theme, regenerates its stylesheet and archive,
        /// and activates or deactivates it as requested.
        /// </summary>
        private IHttpActionResult UpdateThemeCore(Guid themeId, UpdateThemeRequest request)
        {
            // LoadByPrimaryKey returning false ends the call with a not-found error before
            // anything is read or changed.
            var theme = new UIThemev7();
            if (!theme.LoadByPrimaryKey(themeId))
                return NotFoundError("Theme not found");

            // Runs before any access to theme.General, which the color steps below write and the
            // response reads.
            theme.ParseXml();

            // A name is applied only if it is not blank and differs from the current one; a null
            // request skips all edits through the null-conditional checks. The comparison uses the
            // untrimmed text, so "Blue " differs from "Blue" and goes on to the checks below.
            if (!string.IsNullOrWhiteSpace(request?.Name) && request.Name != theme.Name)
            {
                // Allows word characters, underscore, hyphen, dot and space, one or more of them:
                // "Dark-Theme v2.1" matches, while "Dark/Theme" fails on the slash.
                var namePattern = new Regex(@"^[\w_\-\.\ ]+$");
                if (!namePattern.Match(request.Name).Success)
                    return Error("INVALID_NAME", "Theme name contains invalid characters", HttpStatusCode.BadRequest);

                // Any theme found under the requested name is a different theme, because an
                // unchanged name never reaches this step.
                var existingTheme = new UIThemev7();
                if (existingTheme.LoadByName(request.Name))
                    return Error("DUPLICATE_NAME", "A theme with this name already exists", HttpStatusCode.BadRequest);

                theme.Name = request.Name.Trim();
            }

            // The pattern is a hash followed by exactly six hex digits in either case, and both
            // colors use it: "#1A2b3C" passes, while "#FFF" and "1A2B3C" fail. Every rejection,
            // here or for the name, returns before Save, so a refused request stores nothing even
            // if the name was already set in memory.
            var colorPattern = new Regex("^#[A-Fa-f0-9]{6}$");
            // A blank or missing color leaves the stored one as it is, so a caller can change one
            // color alone.
            if (!string.IsNullOrWhiteSpace(request?.PrimaryColor))
            {
                if (!colorPattern.Match(request.PrimaryColor).Success)
                    return Error("INVALID_COLOR", "Primary color must be a valid hex color", HttpStatusCode.BadRequest);

                theme.General.PrimaryColor = request.PrimaryColor;
            }

            if (!string.IsNullOrWhiteSpace(request?.AccentColor))
            {
                if (!colorPattern.Match(request.AccentColor).Success)
                    return Error("INVALID_COLOR", "Accent color must be a valid hex color", HttpStatusCode.BadRequest);

                theme.General.AccentColor = request.AccentColor;
            }

            // The XML is regenerated from the edited fields first. CSS generation, the archive and
            // Save then all work from that updated state.
            theme.Xml = theme.GenerateXml();
            AdminThemev7Details.GenerateCSS(theme);
            theme.UIThemev7Storage.Contents = theme.Archive(Context);
            theme.Save();

            // Themev7Id on this setting object is read below both to decide whether to clear it
            // and to compute IsActive.
            var activeTheme = new Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.ActiveThemev7();
            // MakeActive has three states. True makes this theme active. False clears the setting
            // only when this theme is the active one, resetting the name to "Default". Null leaves
            // activation as it was.
            if (request?.MakeActive ?? false)
            {
                activeTheme.Themev7Id = theme.Id.Value;
                activeTheme.Themev7Name = theme.Name;
                activeTheme.SaveSettings();
            }
            else if (request?.MakeActive == false)
            {
                if (activeTheme.Themev7Id == theme.Id.Value)
                {
                    activeTheme.Themev7Id = null;
                    activeTheme.Themev7Name = "Default";
                    activeTheme.SaveSettings();
                }
            }

            // Runs on every path that reaches this point, including when activation did not
            // change, because the theme itself was saved again.
            ClearThemeSessionCache();

            // Read after any activation change. MakeActive true gives true; false on the active
            // theme sets the ID to null, so the result is false.
            var isActive = activeTheme.Themev7Id == theme.Id.Value;

            // CanDelete is the inverse of IsActive, and CanDeleteReason is empty whenever deletion
            // is allowed. HasArchive is false when the storage or its contents are null, because
            // the lifted comparison with null yields false.
            return Success(new ThemeDetailResponse
            {
                Id = theme.Id.Value.ToString(),
                Name = theme.Name,
                PrimaryColor = theme.General.PrimaryColor,
                AccentColor = theme.General.AccentColor,
                IsActive = isActive,
                MemberCount = theme.UIThemev7MemberCollectionByUIThemev7Id.Count,
                HasArchive = theme.UIThemev7Storage?.Contents?.Length > 0,
                CanDelete = !isActive,
                CanDeleteReason = isActive ? "Active theme cannot be deleted" : "",
                LogoUrl = GetThemeLogoUrl(theme)
            });
        }

        /// <summary>
        /// Tests the Azure OAuth2 mail settings by counting the messages in the mailbox.
        /// Falls back to the saved client secret when none is supplied.
        /// </summary>
        public async Task<IHttpActionResult> TestAzureOAuth2([FromBody] TestAzureOAuth2Request request)
        {
            // Every failure, including exceptions, is reported through Success with Success =
            // false and a message in the body; only the two access checks return error results.
            try
            {
                // A missing user gives an unauthorized error and a non-administrator a forbidden
                // one, both before the request fields are read.
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");
                if (!user.IsAdministrator())
                    return ForbiddenError("Access denied");

                var clientSecret = request.ClientSecret;
                // Falls back to the saved secret when the field is blank, so a test can reuse the
                // stored secret without it being sent again.
                if (string.IsNullOrWhiteSpace(clientSecret))
                {
                    clientSecret = new Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.MailSettings().OAuth2ClientSecret;
                }

                // All four values must be non-blank after the fallback. Otherwise the reply says
                // the test failed without creating a Graph client.
                if (string.IsNullOrWhiteSpace(request.DirectoryId) ||
                    string.IsNullOrWhiteSpace(request.ApplicationId) ||
                    string.IsNullOrWhiteSpace(clientSecret) ||
                    string.IsNullOrWhiteSpace(request.Username))
                {
                    return Success(new TestConnectionResultResponse
                    {
                        Success = false,
                        Message = "All Azure OAuth2 fields are required for testing."
                    });
                }

                // The callback writes each error reported by the client to the trace log.
                var graph = new Dravobex.ContentCentral.BusinessObjects.MicrosoftGraph(
                    request.DirectoryId,
                    request.ApplicationId,
                    clientSecret,
                    request.Username,
                    error => Trace.TraceError(error.ToString()));

                var messageCount = await graph.GetTotalMessageCount();

                // {0:N0} adds group separators and no decimals, so 12345 reads "12,345" under an
                // en-US culture.
                return Success(new TestConnectionResultResponse
                {
                    Success = true,
                    Message = string.Format("Test succeeded!\nThere are {0:N0} messages in the mailbox.", messageCount)
                });
            }
            catch (Exception ex)
            {
                // Used as is for anything other than an AggregateException.
                var message = ex.Message;
                // Flattening lifts nested aggregates into one list. Only the chain under its first
                // inner exception is then walked, each message trimmed and joined with a blank
                // line. For example, an HTTP error wrapping a socket error gives "HTTP
                // message\n\nsocket message". If there is no inner exception, the message ends up
                // empty.
                if (ex is AggregateException aggregate)
                {
                    var messages = new List<string>();
                    for (var inner = aggregate.Flatten().InnerException; inner != null; inner = inner.InnerException)
                    {
                        messages.Add(inner.Message.Trim());
                    }
                    message = string.Join("\n\n", messages);
                }

                return Success(new TestConnectionResultResponse
                {
                    Success = false,
                    Message = message
                });
            }
        }

        /// <summary>
        /// Loads the group memberships for a batch of user IDs.
        /// </summary>
        private static void LoadUserGroupMemberships(string[] batch, Dictionary<Guid, HashSet<Guid>> groupIdsByUser, HashSet<Guid> allGroupIds)
        {
            // Only the user and group columns are loaded, for rows whose user is in the batch.
            // groupIdsByUser gets one set per user that has at least one membership; users without
            // memberships get no key. allGroupIds collects every group seen across all batches the
            // caller sends.
            var memberships = new GroupMembershipCollection();
            memberships.Query.Select(memberships.Query.UserId, memberships.Query.GroupId);
            memberships.Query.Where(memberships.Query.UserId.In(batch));
            memberships.Query.Load();

            foreach (var membership in memberships)
            {
                // Rows missing either ID are skipped, so they never add an empty set or a group.
                if (!membership.UserId.HasValue || !membership.GroupId.HasValue)
                    continue;

                // The set is created the first time a user appears. Because it is a HashSet, a
                // membership listed twice is stored once.
                if (!groupIdsByUser.TryGetValue(membership.UserId.Value, out var groupIds))
                {
                    groupIds = new HashSet<Guid>();
                    groupIdsByUser[membership.UserId.Value] = groupIds;
                }

                groupIds.Add(membership.GroupId.Value);
                allGroupIds.Add(membership.GroupId.Value);
            }
        }

        /// <summary>
        /// Loads the approval process assignments for a batch of group IDs.
        /// </summary>
        private static void LoadGroupApprovalAssignments(string[] batch, List<Tuple<Guid, Guid>> groupApprovalAssignments)
        {
            // Adds one (group, approval process) pair for each member row of a group in the batch.
            // The target is a list, so repeated rows stay as repeated pairs.
            var members = new ApprovalProcessMemberCollection();
            members.Query.Select(members.Query.GroupId, members.Query.ApprovalProcessId);
            members.Query.Where(members.Query.GroupId.In(batch));
            members.Query.Load();

            foreach (var member in members)
            {
                if (member.GroupId.HasValue && member.ApprovalProcessId.HasValue)
                {
                    groupApprovalAssignments.Add(Tuple.Create(member.GroupId.Value, member.ApprovalProcessId.Value));
                }
            }
        }

        /// <summary>
        /// Loads the direct approval process assignments for a batch of user IDs.
        /// </summary>
        private static void LoadDirectApprovalAssignments(string[] batch, List<Tuple<Guid, Guid>> directApprovalAssignments)
        {
            // Same shape as the group query but keyed by user: each pair is (user, approval
            // process), for rows that name a user in the batch.
            var members = new ApprovalProcessMemberCollection();
            members.Query.Select(members.Query.UserId, members.Query.ApprovalProcessId);
            members.Query.Where(members.Query.UserId.In(batch));
            members.Query.Load();

            foreach (var member in members)
            {
                if (member.UserId.HasValue && member.ApprovalProcessId.HasValue)
                {
                    directApprovalAssignments.Add(Tuple.Create(member.UserId.Value, member.ApprovalProcessId.Value));
                }
            }
        }

        /// <summary>
        /// Returns whether an assignment points to a reachable approval process.
        /// </summary>
        private static bool IsReachableAssignment(Tuple<Guid, Guid> assignment, HashSet<Guid> reachableApprovalProcessIds)
        {
            // Item2 holds the approval process ID in both the group and the direct assignment
            // pairs, so this check works for either list.
            return reachableApprovalProcessIds.Contains(assignment.Item2);
        }

        /// <summary>
        /// Records the users of a batch that are assigned to approval process steps.
        /// </summary>
        private static void LoadApprovalStepUsers(string[] batch, UserDeleteSignals signals)
        {
            // Only the user column is selected. Every step row that names a user in the batch adds
            // that user to ApprovalAssignedUserIds, and steps without a user are ignored.
            var steps = new ApprovalProcessStepCollection();
            steps.Query.Select(steps.Query.UserId);
            steps.Query.Where(steps.Query.UserId.In(batch));
            steps.Query.Load();

            foreach (var step in steps)
            {
                if (step.UserId.HasValue)
                {
                    signals.ApprovalAssignedUserIds.Add(step.UserId.Value);
                }
            }
        }

        /// <summary>
        /// Records the users of a batch that have documents in the coding queue.
        /// </summary>
        private static void LoadCodingQueueUsers(string[] batch, UserDeleteSignals signals)
        {
            // Every post-scan document row that names a user in the batch adds that user to
            // CodingQueueUserIds; rows without a user are skipped.
            var documents = new PostScanDocumentCollection();
            documents.Query.Select(documents.Query.UserId);
            documents.Query.Where(documents.Query.UserId.In(batch));
            documents.Query.Load();

            foreach (var document in documents)
            {
                if (document.UserId.HasValue)
                {
                    signals.CodingQueueUserIds.Add(document.UserId.Value);
                }
            }
        }
    }

    // ===== Response Models =====

    /// <summary>
    /// Response model for admin menu data.
    /// </summary>
    public class AdminMenuResponse
    {
        public List<AdminMenuItemResponse> MenuItems { get; set; }
        public bool IsAdministrator { get; set; }
        public string Edition { get; set; }
    }

    /// <summary>
    /// Response model for a single admin menu item.
    /// </summary>
    public class AdminMenuItemResponse
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Url { get; set; }
        public string Icon { get; set; }
    }

    /// <summary>
    /// Response model for admin access verification.
    /// </summary>
    public class AdminAccessResponse
    {
        public bool HasAccess { get; set; }
        public bool IsAdministrator { get; set; }
        public Dictionary<string, bool> Permissions { get; set; }
    }

    /// <summary>
    /// Response model for paginated user list.
    /// </summary>
    public class UserListResponse
    {
        public List<UserListItemResponse> Users { get; set; }
        public int TotalCount { get; set; }
        public int Page { get; set; }
        public int PageSize { get; set; }
        /// <summary>
        /// Carried next to TotalCount, Page and PageSize so the client does not have to work out
        /// the page count.
        /// </summary>
        public int TotalPages { get; set; }
        public bool ActiveDirectoryEnabled { get; set; }
    }

    /// <summary>
    /// Response model for AD user import license/context details.
    /// </summary>
    public class AdImportContextResponse
    {
        public bool Supported { get; set; }
        /// <summary>
        /// Sent together with LicenseLimit, so the client can show the limit alongside the flag.
        /// </summary>
        public bool LicenseLimitReached { get; set; }
        public int LicenseLimit { get; set; }
        public bool CanSetAdminPermissions { get; set; }
        public List<AdDomainResponse> Domains { get; set; }
        public List<UserThemeOptionResponse> ThemeOptions { get; set; }
    }

    /// <summary>
    /// Response model for AD domain list item.
    /// </summary>
    public class AdDomainResponse
    {
        public string Id { get; set; }
        public string Fqdn { get; set; }
    }

    /// <summary>
    /// Response model for AD user picker list.
    /// </summary>
    public class AdUserListResponse
    {
        public List<AdUserResponse> Users { get; set; }
        /// <summary>
        /// Paired with MaxItems, the cap the flag refers to.
        /// </summary>
        public bool MaxItemsReached { get; set; }
        public int MaxItems { get; set; }
    }

    /// <summary>
    /// Response model for AD user picker item.
    /// </summary>
    public class AdUserResponse
    {
        public string ActiveDirectoryId { get; set; }
        public string Username { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public bool IsDisabled { get; set; }
        /// <summary>
        /// Lets the picker mark directory users that already exist here.
        /// </summary>
        public bool AlreadyAdded { get; set; }
    }

    /// <summary>
    /// Request model for importing AD users.
    /// </summary>
    public class ImportAdUsersRequest
    {
        public string DomainId { get; set; }
        public List<string> ActiveDirectoryIds { get; set; }
        public string ThemeId { get; set; }
        public AdminPermissionsDto AdminPermissions { get; set; }
    }

    /// <summary>
    /// Response model for AD import result.
    /// </summary>
    public class ImportAdUsersResponse
    {
        public int ImportedCount { get; set; }
        public int SkippedCount { get; set; }
        /// <summary>
        /// Holds one entry per user whose import failed, with the username and message.
        /// </summary>
        public List<ImportAdUserError> Errors { get; set; }
    }

    /// <summary>
    /// Error detail for an AD user import failure.
    /// </summary>
    public class ImportAdUserError
    {
        public string Username { get; set; }
        public string Message { get; set; }
    }

    /// <summary>
    /// Response model for a single user in list view.
    /// </summary>
    public class UserListItemResponse
    {
        public string Id { get; set; }
        public string Username { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public bool IsActiveDirectory { get; set; }
        public bool IsGuest { get; set; }
        public bool IsDisabled { get; set; }
        public string CreatedUtc { get; set; }
        public bool IsCurrentUser { get; set; }
        public bool CanEdit { get; set; }
        /// <summary>
        /// Each Can flag has a matching reason string, as in the theme response, where the reason
        /// is empty when the action is allowed.
        /// </summary>
        public string CanEditReason { get; set; }
        public bool CanDelete { get; set; }
        public string CanDeleteReason { get; set; }
    }

    /// <summary>
    /// Response model for a single user's full details.
    /// </summary>
    public class UserDetailResponse
    {
        public string Id { get; set; }
        public string Username { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public bool IsActiveDirectory { get; set; }
        public string ActiveDirectoryDomainId { get; set; }
        public bool IsGuest { get; set; }
        public bool IsDisabled { get; set; }
        public bool IsAdministrator { get; set; }
        public string CreatedUtc { get; set; }
        public string LastLoginUtc { get; set; }
        public bool CanDelete { get; set; }
        public string CanDeleteReason { get; set; }
        public bool CanEdit { get; set; }
        public string CanEditReason { get; set; }
        public bool SupportsActiveDirectory { get; set; }
        public bool AllowUpdateProfile { get; set; }
        public bool AllowChangePassword { get; set; }
        public bool DisableApprovalQueueSelection { get; set; }
        public string ApprovalQueueSortColumn { get; set; }
        public string ThemeId { get; set; }
        public List<UserThemeOptionResponse> ThemeOptions { get; set; }
        public bool MfaEnabled { get; set; }
        /// <summary>
        /// The values are carried as plain strings, while PermissionLimitingFieldInfo is typed
        /// object, so its shape is set by whoever fills it.
        /// </summary>
        public string[] PermissionLimitingFieldValues { get; set; }
        public object PermissionLimitingFieldInfo { get; set; }
        public bool SubstitutionSystemEnabled { get; set; }
        public bool EnableSubstitute { get; set; }
    }

    public class UserApprovalDependencyListResponse
    {
        public List<UserApprovalDependencyResponse> Dependencies { get; set; }
        /// <summary>
        /// These two counts are sent alongside the Dependencies list.
        /// </summary>
        public int HistoricalOrphanCount { get; set; }
        public int ReachableBlockingCount { get; set; }
    }

    public class UserApprovalDependencyResponse
    {
        public string DependencyKind { get; set; }
        public Guid? SourceId { get; set; }
        public Guid? ApprovalProcessId { get; set; }
        public string ApprovalProcessName { get; set; }
        public Guid? GroupId { get; set; }
        public string GroupName { get; set; }
        public Guid? CatalogId { get; set; }
        public string CatalogName { get; set; }
        public Guid? DocTypeId { get; set; }
        public string DocTypeName { get; set; }
        public bool IsHistoricalOrphan { get; set; }
        /// <summary>
        /// Together with IsHistoricalOrphan, this lets each dependency show whether it is old data
        /// or something that prevents deletion.
        /// </summary>
        public bool BlocksDeletion { get; set; }
        public string EditorUrl { get; set; }
    }

    public class CatalogAdminMembershipDto
    {
        public string CatalogId { get; set; }
        public string CatalogName { get; set; }
        public string Description { get; set; }
    }

    public class AddCatalogAdminMembershipsRequest
    {
        /// <summary>
        /// The IDs are strings here and in the failure entries, and any parsing happens where the
        /// request is handled.
        /// </summary>
        public List<string> CatalogIds { get; set; }
    }

    public class CatalogAdminMembershipFailure
    {
        public string CatalogId { get; set; }
        public string Error { get; set; }
    }

    /// <summary>
    /// Request model for creating a new user.
    /// </summary>
    public class CreateUserRequest
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public bool IsGuest { get; set; }
        public bool IsDisabled { get; set; }
    }

    /// <summary>
    /// Request model for updating an existing user.
    /// </summary>
    public class UpdateUserRequest
    {
        public string Username { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        /// <summary>
        /// The flags in this request are nullable, so a request can leave out a setting and be told
        /// apart from one that sends false.
        /// </summary>
        public bool? IsGuest { get; set; }
        public bool? IsDisabled { get; set; }
        public bool? AllowUpdateProfile { get; set; }
        public bool? AllowChangePassword { get; set; }
        public bool? DisableApprovalQueueSelection { get; set; }
        public string ApprovalQueueSortColumn { get; set; }
        public bool? ClearPin { get; set; }
        public string ThemeId { get; set; }
        public string[] PermissionLimitingFieldValues { get; set; }
        /// <summary>
        /// Sent alongside the user's own Password field, separate from it.
        /// </summary>
        public string AdminPassword { get; set; }
        public bool? ImmediateLogout { get; set; }
    }

    /// <summary>
    /// Request model for saving user substitute settings.
    /// </summary>
    public class UpdateUserSubstitutesRequest
    {
        public bool Enabled { get; set; }
        /// <summary>
        /// The substitute dates are sent as strings, and SubstituteUserIds as string IDs.
        /// </summary>
        public string FromDate { get; set; }
        public string ToDate { get; set; }
        public string[] SubstituteUserIds { get; set; }
    }

    /// <summary>
    /// Response model for user theme options.
    /// </summary>
    public class UserThemeOptionResponse
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }

    #region Group Management Models

    /// <summary>
    /// Response model for paginated group list.
    /// </summary>
    public class GroupListResponse
    {
        public List<GroupListItemResponse> Groups { get; set; }
        public int TotalCount { get; set; }
        public int Page { get; set; }
        public int PageSize { get; set; }
        /// <summary>
        /// Same paging fields as the user list: TotalCount with Page, PageSize and TotalPages.
        /// </summary>
        public int TotalPages { get; set; }
    }

    #endregion
}
