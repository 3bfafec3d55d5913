/*
 * Serves three endpoints for the current user: reading the user's substitutes and their date
 * window, replacing them, and listing the grid types the user may configure. Each action first
 * resolves the current user and returns an unauthorized error when there is none. Each one also
 * wraps its work in a try/catch that logs the exception and returns a fixed error code. Both
 * substitute endpoints depend on two system-wide UserSettings flags, and both use
 * IntegrationClientManager to keep backing service users out of the lists and the stored rows. The
 * update builds every change in memory first. It then saves the options and substitution rows
 * inside one DatabaseTransactionScope and runs the queued change-log calls only after both saves,
 * within that same scope.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    using Dravobex.ContentCentral.WebUI.Properties;
    public partial class UserController : ReactApiController
    {
        /// <summary>
        /// Returns a UserSubstitutionDto. When substitution is off at system level, both user
        /// arrays stay empty and both dates stay null, but Enabled still reflects the user's own
        /// stored flag.
        /// </summary>
        [HttpGet]
        [Route("substitutes")]
        public IHttpActionResult GetSubstitutes()
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                var integrationClientManager = new IntegrationClientManager();
                // A backing service user gets a forbidden result before any settings are read and
                // before any options row is created.
                if (integrationClientManager.IsBackingServiceUser(user.Id.Value))
                {
                    return ForbiddenError("Unable to load substitute settings");
                }

                var userSettings = new UserSettings();
                // Substitution counts as enabled only when both flags are true. With
                // AllowUserSubstitution true but AllowUsersToDefineSubstitutes false, all
                // substitute data is hidden.
                var systemEnabled = userSettings.AllowUserSubstitution && userSettings.AllowUsersToDefineSubstitutes;

                var userOptions = new UserOptions();
                // A missing options row is created and saved here with substitution off, so a read
                // request writes to the database the first time a user opens these settings.
                if (!userOptions.LoadByPrimaryKey(user.Id.Value))
                {
                    userOptions.AddNew();
                    userOptions.UserId = user.Id;
                    userOptions.EnableSubstitute = false;
                    userOptions.Save();
                }

                var substitutes = new List<SubstituteUserDto>();
                DateTime? fromDate = null;
                DateTime? toDate = null;

                if (systemEnabled)
                {
                    // Load current user's substitutes
                    var substitutions = new UserSubstituteCollection();
                    var query = substitutions.Query;
                    query.Where(query.UserId.Equal(user.Id.Value));
                    query.Load();

                    // The service-user check runs once for the substitute ids of all loaded rows.
                    // The returned set then filters both the substitute list and the row chosen
                    // for the dates.
                    var hiddenServiceUserIds = integrationClientManager.GetBackingServiceUserIds(
                        substitutions
                            .Cast<UserSubstitute>()
                            .Where(item => item.SubstituteUserId.HasValue)
                            .Select(item => item.SubstituteUserId.Value));

                    foreach (var substitution in substitutions)
                    {
                        // Skip backing service users; they are not shown as substitutes.
                        if (substitution.SubstituteUserId.HasValue &&
                            !hiddenServiceUserIds.Contains(substitution.SubstituteUserId.Value))
                        {
                            // A row whose substitute user does not resolve is skipped rather than
                            // shown with empty data.
                            var substituteUser = substitution.UpToUserBySubstituteUserId;
                            if (substituteUser != null)
                            {
                                substitutes.Add(MapSubstituteUser(substituteUser));
                            }
                        }
                    }

                    // The dates come from the first visible row only, because the update endpoint
                    // writes the same window to every row it saves. For example, with rows for A
                    // (a service user) and B, the window shown is B's.
                    var firstSubstitution = substitutions
                        .Cast<UserSubstitute>()
                        .FirstOrDefault(item =>
                            item.SubstituteUserId.HasValue &&
                            !hiddenServiceUserIds.Contains(item.SubstituteUserId.Value));

                    if (firstSubstitution != null)
                    {
                        fromDate = firstSubstitution.FromDate;
                        toDate = firstSubstitution.ToDate;
                    }
                }

                var availableUsers = new List<SubstituteUserDto>();
                if (systemEnabled)
                {
                    var users = new UserCollection();
                    // Every user is loaded, so the available list is the whole user table minus
                    // the current user and service users. Users already chosen as substitutes stay
                    // in it.
                    users.LoadAllNameFields();

                    // Exclude the current user and backing service users
                    var hiddenServiceUserIds = integrationClientManager.GetBackingServiceUserIds(
                        users
                            .Cast<User>()
                            .Where(item => item.Id.HasValue)
                            .Select(item => item.Id.Value));

                    foreach (var u in users)
                    {
                        if (u.Id != user.Id && !hiddenServiceUserIds.Contains(u.Id.Value))
                        {
                            availableUsers.Add(MapSubstituteUser(u));
                        }
                    }
                }

                // Dates go out as invariant-culture yyyy-MM-dd strings, which UpdateSubstitutes
                // parses back with the same invariant culture.
                var dto = new UserSubstitutionDto
                {
                    SystemEnabled = systemEnabled,
                    Enabled = userOptions.EnableSubstitute.GetValueOrDefault(),
                    FromDate = fromDate?.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                    ToDate = toDate?.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                    Substitutes = substitutes.ToArray(),
                    AvailableUsers = availableUsers.ToArray()
                };

                return Success(dto);
            }
            catch (Exception ex)
            {
                LogException(ex);
                // Any exception is logged and replaced with a fixed code and message, so the
                // client receives no exception details.
                return Error("SUBSTITUTES_LOAD_ERROR", "Failed to load substitute settings");
            }
        }

        /// <summary>
        /// Replaces the user's whole substitute set with the ids in the request and stores the
        /// enabled flag; any stored substitute not listed loses its row. A failed date, id, user
        /// lookup or service-user check rejects the request before anything is written.
        /// </summary>
        [HttpPut]
        [Route("substitutes")]
        public IHttpActionResult UpdateSubstitutes([FromBody] UpdateSubstitutesRequest request)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                if (request == null)
                {
                    return Error("INVALID_REQUEST", "Request body is required");
                }

                var userSettings = new UserSettings();
                // The GET degrades to empty lists when a flag is off, but a write is refused
                // outright.
                if (!userSettings.AllowUserSubstitution || !userSettings.AllowUsersToDefineSubstitutes)
                {
                    return ForbiddenError("User substitution is disabled by system settings");
                }

                DateTime fromDate;
                DateTime toDate;

                if (request.Enabled)
                {
                    // Dates are required only when enabling. Invariant-culture parsing means a
                    // yyyy-MM-dd string reads the same whatever the server culture is.
                    if (string.IsNullOrEmpty(request.FromDate) ||
                        !DateTime.TryParse(request.FromDate, CultureInfo.InvariantCulture, DateTimeStyles.None, out fromDate))
                    {
                        return Error(
                            "INVALID_DATE",
                            Resources.user_UserSubstitution_SelectFromDate,
                            System.Net.HttpStatusCode.BadRequest);
                    }

                    if (string.IsNullOrEmpty(request.ToDate) ||
                        !DateTime.TryParse(request.ToDate, CultureInfo.InvariantCulture, DateTimeStyles.None, out toDate))
                    {
                        return Error(
                            "INVALID_DATE",
                            Resources.user_UserSubstitution_SelectToDate,
                            System.Net.HttpStatusCode.BadRequest);
                    }

                    // The comparison uses the date part only, so equal days with different times
                    // pass, and the times are dropped just below.
                    if (fromDate.Date > toDate.Date)
                    {
                        return Error(
                            "INVALID_DATE_RANGE",
                            Resources.user_UserSubstitution_InvalidDateRange,
                            System.Net.HttpStatusCode.BadRequest);
                    }

                    // Stored dates carry no time of day, so two requests naming the same days
                    // compare equal in the change check further down.
                    fromDate = fromDate.Date;
                    toDate = toDate.Date;
                }
                else
                {
                    // When disabling, set default dates.
                    fromDate = DateTime.Today;
                    // Disabling still rewrites every kept row with today as both bounds. Because
                    // request.Enabled is false, no change-log entries are queued for this.
                    toDate = DateTime.Today;
                }

                // The HashSet drops duplicates, so an id sent twice produces one row.
                var requestedSubstituteIds = new HashSet<Guid>();
                if (request.SubstituteUserIds != null)
                {
                    foreach (var substituteIdValue in request.SubstituteUserIds)
                    {
                        Guid substituteId;
                        // One unparseable id rejects the whole request, and nothing is saved.
                        if (!Guid.TryParse(substituteIdValue, out substituteId))
                        {
                            return Error(
                                "INVALID_SUBSTITUTE",
                                "Unable to update substitute settings",
                                System.Net.HttpStatusCode.BadRequest);
                        }

                        // The user's own id is ignored rather than rejected, so a user is never
                        // stored as their own substitute.
                        if (substituteId == user.Id.Value)
                        {
                            continue;
                        }

                        requestedSubstituteIds.Add(substituteId);
                    }
                }

                // Validate substitute users
                var allowedSubstitutes = new Dictionary<Guid, User>();
                foreach (var substituteId in requestedSubstituteIds)
                {
                    var substituteUser = new User();
                    // Each id must match an existing user. The loaded users are kept so the change
                    // log below can name them without a second lookup.
                    if (!substituteUser.LoadByPrimaryKey(substituteId))
                    {
                        return Error(
                            "INVALID_SUBSTITUTE",
                            "Unable to update substitute settings",
                            System.Net.HttpStatusCode.BadRequest);
                    }

                    allowedSubstitutes.Add(substituteId, substituteUser);
                }

                var integrationClientManager = new IntegrationClientManager();
                // The current user's id is checked along with the requested ones. A service user
                // therefore cannot save substitutions here, and any requested service user rejects
                // the whole request.
                if (integrationClientManager.GetBackingServiceUserIds(
                        requestedSubstituteIds.Concat(new[] { user.Id.Value }))
                    .Count > 0)
                {
                    return Error(
                        "INVALID_SUBSTITUTE",
                        "Unable to update substitute settings",
                        System.Net.HttpStatusCode.BadRequest);
                }

                var substitutionsForUpdate = new UserSubstituteCollection();
                var substitutionQuery = substitutionsForUpdate.Query;
                substitutionQuery.Where(substitutionQuery.UserId.Equal(user.Id.Value));
                substitutionQuery.Load();

                // Existing rows are checked on both sides. The result holds only the service-user
                // ids found, so a non-zero count means some stored row already links a service
                // user, and the update is refused rather than edited.
                var existingSubstituteIds = integrationClientManager.GetBackingServiceUserIds(
                    substitutionsForUpdate
                        .Cast<UserSubstitute>()
                        .SelectMany(item => new Guid?[] { item.UserId, item.SubstituteUserId })
                        .Where(value => value.HasValue)
                        .Select(value => value.Value));

                if (existingSubstituteIds.Count > 0)
                {
                    return Error(
                        "INVALID_SUBSTITUTE",
                        "Unable to update substitute settings",
                        System.Net.HttpStatusCode.BadRequest);
                }

                // Apply updates to in-memory collection
                var postSaveActions = new List<System.Action>();

                // The loop runs over a copy, so marking rows deleted cannot disturb it. Rows with
                // no substitute id are left as they are.
                foreach (var substitution in substitutionsForUpdate.ToList())
                {
                    if (!substitution.SubstituteUserId.HasValue)
                    {
                        continue;
                    }

                    if (!requestedSubstituteIds.Contains(substitution.SubstituteUserId.Value))
                    {
                        // Removals are logged only when enabling, so a disable request deletes
                        // dropped rows with no log entry. Logging is queued in postSaveActions and
                        // runs only after both saves have gone through.
                        if (request.Enabled)
                        {
                            // The removed user is read before MarkAsDeleted and captured by the
                            // lambda, because the lambda runs after the row has been saved as
                            // deleted.
                            var removedUser = substitution.UpToUserBySubstituteUserId;
                            postSaveActions.Add(() =>
                                LogSubstitutionChange(user, removedUser, SubstitutionChangeType.Delete, null, null));
                        }

                        substitution.MarkAsDeleted();
                    }
                }

                foreach (var substituteId in requestedSubstituteIds)
                {
                    // A row just marked deleted never matches here, since only ids outside the
                    // requested set were deleted.
                    var existing = substitutionsForUpdate.FirstOrDefault(s =>
                        s.SubstituteUserId.HasValue &&
                        s.SubstituteUserId.Value == substituteId);

                    var substituteUser = allowedSubstitutes[substituteId];

                    if (existing == null)
                    {
                        // A new row takes the request window. Its log entry records the same
                        // fromDate and toDate values, captured by the closure.
                        existing = substitutionsForUpdate.AddNew();
                        existing.UserId = user.Id.Value;
                        existing.SubstituteUserId = substituteId;
                        existing.FromDate = fromDate;
                        existing.ToDate = toDate;

                        if (request.Enabled)
                        {
                            postSaveActions.Add(() =>
                                LogSubstitutionChange(user, substituteUser, SubstitutionChangeType.Add,
                                    fromDate, toDate));
                        }
                    }
                    else
                    {
                        var previousFrom = existing.FromDate;
                        var previousTo = existing.ToDate;

                        // Modify is logged only when a bound changes. For example, a stored window
                        // of days 1 to 5 with the same request gives no entry, while days 1 to 6
                        // gives one Modify with the new window. A null stored date always counts
                        // as changed.
                        var datesChanged =
                            previousFrom != fromDate ||
                            previousTo != toDate;

                        existing.FromDate = fromDate;
                        existing.ToDate = toDate;

                        if (datesChanged && request.Enabled)
                        {
                            postSaveActions.Add(() =>
                                LogSubstitutionChange(user, substituteUser, SubstitutionChangeType.Modify,
                                    fromDate, toDate));
                        }
                    }
                }

                // Unlike the GET, this does not save the options row here; it is saved inside the
                // transaction below.
                var userOptions = new UserOptions();
                if (!userOptions.LoadByPrimaryKey(user.Id.Value))
                {
                    userOptions.AddNew();
                    userOptions.UserId = user.Id;
                }

                userOptions.EnableSubstitute = request.Enabled;

                // Options, substitution rows and queued log calls share one transaction scope.
                // Complete is reached only if nothing before it throws.
                using (var transactionScope = new DatabaseTransactionScope())
                {
                    userOptions.Save();
                    substitutionsForUpdate.Save();

                    // The log actions run in queue order: deletions first, then adds and modifies
                    // in the set's iteration order.
                    foreach (var action in postSaveActions)
                    {
                        action();
                    }

                    transactionScope.Complete();
                }

                return Success(new
                {
                    updated = true
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("SUBSTITUTES_UPDATE_ERROR", "Failed to update substitutes");
            }
        }

        /// <summary>
        /// Lists grid types as value/label pairs. Guests see only WorkQueue; everyone else sees
        /// every TypeOfGrid name minus a fixed exclusion list and the types their license edition
        /// lacks.
        /// </summary>
        [HttpGet]
        [Route("grid-config/types")]
        public IHttpActionResult GetGridTypes()
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                List<string> allowedEnumNames;
                if (user.IsGuest)
                {
                    allowedEnumNames = new List<string> { TypeOfGrid.WorkQueue.ToString() };
                }
                else
                {
                    allowedEnumNames = new List<string>(Enum.GetNames(typeof(TypeOfGrid)));
                    // List.Remove only returns false for a name that is not present, so an
                    // excluded name missing from the enum causes no error.
                    allowedEnumNames.Remove("AuditTrail");
                    allowedEnumNames.Remove("FolderBrowser");
                    allowedEnumNames.Remove("DocumentHistory");
                    allowedEnumNames.Remove("DocumentVersions");
                    allowedEnumNames.Remove("RecycleBin");
                    allowedEnumNames.Remove("ImportQueue");
                    allowedEnumNames.Remove("Administration");

                    var license = new UserLicense();
                    var edition = license.Edition;
                    // Workgroup loses Reports, Forms and the five workflow grids, and Standard
                    // loses only the workflow grids. Any other edition keeps them all.
                    if (edition == ContentCentralEdition.Workgroup)
                    {
                        allowedEnumNames.Remove("Reports");
                        allowedEnumNames.Remove("Forms");
                        allowedEnumNames.Remove("WorkflowTasks");
                        allowedEnumNames.Remove("WorkflowHistory");
                        allowedEnumNames.Remove("WorkflowDesigner");
                        allowedEnumNames.Remove("WorkflowQueues");
                        allowedEnumNames.Remove("WorkflowReports");
                    }
                    else if (edition == ContentCentralEdition.Standard)
                    {
                        allowedEnumNames.Remove("WorkflowTasks");
                        allowedEnumNames.Remove("WorkflowHistory");
                        allowedEnumNames.Remove("WorkflowDesigner");
                        allowedEnumNames.Remove("WorkflowQueues");
                        allowedEnumNames.Remove("WorkflowReports");
                    }
                }

                var types = new List<GridTypeDto>();
                foreach (var name in allowedEnumNames)
                {
                    // These two types are dropped for every user, guests included, though a
                    // guest's list holds only WorkQueue anyway.
                    if (name == "SearchResults" || name == "Preview")
                    {
                        continue;
                    }

                    // The label comes from a resource key such as SR_GridType_WorkQueue, and a
                    // missing or empty entry falls back to the enum name.
                    var resourceKey = $"SR_GridType_{name}";
                    var label = LocalizedResources.ResourceManager.GetString(resourceKey);
                    if (string.IsNullOrEmpty(label))
                    {
                        label = name;
                    }

                    types.Add(new GridTypeDto
                    {
                        Value = name,
                        Label = label
                    });
                }

                // The types are sorted by their localized labels, so the order can differ between
                // languages.
                return Success(types.OrderBy(r => r.Label).ToArray());
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("GRID_TYPES_ERROR", "Failed to load grid types");
            }
        }
    }
}
