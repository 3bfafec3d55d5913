/*
 * Builds, for a page of users, sets of user ids that each signal a reason to be careful about
 * deleting that user, and serves a GET endpoint that returns one user's admin-permission flags.
 * ComputeUserDeleteSignals runs a series of `IN` queries over the distinct user ids, always in
 * chunks of 1000. Those queries cover group memberships, approval-process memberships (through
 * groups and direct), approval steps and post-scan documents. It calls
 * LoadReachableApprovalProcessIds to keep only approval processes whose doc type points at a
 * catalog row that exists. The endpoint checks the caller first, then the target id, and maps any
 * exception to a 400 error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class AdminController : ReactApiController
    {
        /// <summary>
        /// Fills a fresh UserDeleteSignals by running several independent lookups, each adding ids
        /// to one of its sets. A user can land in several sets at once. The group lookup feeds both
        /// the administrator check and the group-approval check. The group-approval check also
        /// needs the approval memberships and the reachable-process filter computed further down.
        /// </summary>
        private AdminController.UserDeleteSignals ComputeUserDeleteSignals(
          IList<Dravobex.ContentCentral.BusinessObjects.User> pageUsers)
        {
            AdminController.UserDeleteSignals userDeleteSignals = new AdminController.UserDeleteSignals();
            // A null or empty page returns the signals object with nothing added, and no query
            // runs.
            if (pageUsers == null || pageUsers.Count == 0)
                return userDeleteSignals;
            // Users whose Id has no value are dropped and duplicates are merged. For example,
            // users with ids A, A and null give the list [A].
            List<Guid> list = ((IEnumerable<Guid>)((IEnumerable<User>)pageUsers).Where<User>((Func<User, bool>)(u => ((esUser)u).Id.HasValue)).Select<User, Guid>((Func<User, Guid>)(u => ((esUser)u).Id.Value)).Distinct<Guid>()).ToList<Guid>();
            if (list.Count == 0)
                return userDeleteSignals;
            // CapturePoint service accounts come from IntegrationClientManager rather than from
            // the queries below. UnionWith keeps the set free of duplicates.
            userDeleteSignals.CapturePointServiceUserIds.UnionWith((IEnumerable<Guid>)new IntegrationClientManager().GetBackingServiceUserIds((IEnumerable<Guid>)list));
            // The `In` filters below take an object array of strings, so the ids are converted
            // once here and reused by every user-keyed batch query.
            string[] userIdStrings = Enumerable.ToArray<string>(Enumerable.Select<Guid, string>((IEnumerable<Guid>)list, (Func<Guid, string>)(id => id.ToString())));
            // Calls loadBatch once per slice of at most 1000 ids. For 2500 ids, skip takes the
            // values 0, 1000 and 2000, giving batches of 1000, 1000 and 500. An empty array never
            // calls loadBatch.
            Action<string[], Action<string[]>> forEachIdBatch = (Action<string[], Action<string[]>>)((ids, loadBatch) =>
            {
                for (int skip = 0; skip < ids.Length; skip += 1000)
                    loadBatch(Enumerable.ToArray<string>(Enumerable.Take<string>(Enumerable.Skip<string>((IEnumerable<string>)ids, skip), 1000)));
            });
            Group administratorsGroup = new Group();
            // When LoadCustom finds no group, the id stays null and the administrator marking
            // further down is skipped entirely.
            Guid? administratorsGroupId = administratorsGroup.LoadCustom("Administrators")
                ? ((esGroup)administratorsGroup).Id
                : new Guid?();
            // Maps each user to the set of groups it belongs to. allGroupIds is the union across
            // all users, used to look up which groups sit in approval processes.
            Dictionary<Guid, HashSet<Guid>> groupIdsByUser = new Dictionary<Guid, HashSet<Guid>>();
            HashSet<Guid> allGroupIds = new HashSet<Guid>();
            forEachIdBatch(userIdStrings, (Action<string[]>)(batch =>
            {
                GroupMembershipCollection rows = new GroupMembershipCollection();
                // Only the two key columns are selected, since nothing else from the membership
                // row is read.
                rows.Query.Select(new object[2]
                {
                (object) rows.Query.UserId,
                (object) rows.Query.GroupId
                });
                rows.Query.Where((object)rows.Query.UserId.In((object[])batch));
                rows.Query.Load();
                foreach (GroupMembership groupMembership in (IEnumerable<GroupMembership>)rows)
                {
                    Guid? userId = ((esGroupMembership)groupMembership).UserId;
                    // Rows missing either the user or the group id are ignored, so they add no
                    // user entry and no group.
                    if (userId.HasValue)
                    {
                        Guid? groupId = ((esGroupMembership)groupMembership).GroupId;
                        if (groupId.HasValue)
                        {
                            HashSet<Guid> userGroupIds;
                            // The per-user set is created on first sight of that user. Users with
                            // no membership rows never get an entry.
                            if (!groupIdsByUser.TryGetValue(userId.Value, out userGroupIds))
                            {
                                userGroupIds = new HashSet<Guid>();
                                groupIdsByUser[userId.Value] = userGroupIds;
                            }
                            userGroupIds.Add(groupId.Value);
                            allGroupIds.Add(groupId.Value);
                        }
                    }
                }
            }));
            // Only users that appear in groupIdsByUser can be marked, so a user must have at least
            // one membership row naming the Administrators group id.
            if (administratorsGroupId.HasValue)
            {
                foreach (KeyValuePair<Guid, HashSet<Guid>> keyValuePair in groupIdsByUser)
                {
                    HashSet<Guid> guidSet = keyValuePair.Value;
                    Guid guid = administratorsGroupId.Value;
                    if (guidSet.Contains(guid))
                        userDeleteSignals.AdministratorUserIds.Add(keyValuePair.Key);
                }
            }
            // Each pair holds a group id and an approval process id. The same pair can appear more
            // than once if the table repeats it.
            List<Tuple<Guid, Guid>> groupApprovalAssignments = new List<Tuple<Guid, Guid>>();
            // With no groups found, the group-approval query is skipped and the list stays empty.
            if (allGroupIds.Count > 0)
            {
                // Group ids are batched the same way as user ids, 1000 per `IN` query.
                forEachIdBatch(Enumerable.ToArray<string>(Enumerable.Select<Guid, string>((IEnumerable<Guid>)allGroupIds, (Func<Guid, string>)(g => g.ToString()))), (Action<string[]>)(batch =>
                {
                    ApprovalProcessMemberCollection rows = new ApprovalProcessMemberCollection();
                    rows.Query.Select(new object[2]
                    {
                    (object) rows.Query.GroupId,
                    (object) rows.Query.ApprovalProcessId
                    });
                    rows.Query.Where((object)rows.Query.GroupId.In((object[])batch));
                    rows.Query.Load();
                    foreach (ApprovalProcessMember approvalProcessMember in (IEnumerable<ApprovalProcessMember>)rows)
                    {
                        Guid? groupId = ((esApprovalProcessMember)approvalProcessMember).GroupId;
                        if (groupId.HasValue)
                        {
                            Guid? approvalProcessId = ((esApprovalProcessMember)approvalProcessMember).ApprovalProcessId;
                            if (approvalProcessId.HasValue)
                            {
                                Tuple<Guid, Guid> tuple = Tuple.Create<Guid, Guid>(groupId.Value, approvalProcessId.Value);
                                groupApprovalAssignments.Add(tuple);
                            }
                        }
                    }
                }));
            }
            // Each pair holds a user id and an approval process id, for users named directly on an
            // approval process rather than through a group.
            List<Tuple<Guid, Guid>> directApprovalAssignments = new List<Tuple<Guid, Guid>>();
            forEachIdBatch(userIdStrings, (Action<string[]>)(batch =>
            {
                ApprovalProcessMemberCollection rows = new ApprovalProcessMemberCollection();
                rows.Query.Select(new object[2]
                {
                (object) rows.Query.UserId,
                (object) rows.Query.ApprovalProcessId
                });
                rows.Query.Where((object)rows.Query.UserId.In((object[])batch));
                rows.Query.Load();
                foreach (ApprovalProcessMember approvalProcessMember in (IEnumerable<ApprovalProcessMember>)rows)
                {
                    Guid? userId = ((esApprovalProcessMember)approvalProcessMember).UserId;
                    if (userId.HasValue)
                    {
                        Guid? approvalProcessId = ((esApprovalProcessMember)approvalProcessMember).ApprovalProcessId;
                        if (approvalProcessId.HasValue)
                        {
                            Tuple<Guid, Guid> tuple = Tuple.Create<Guid, Guid>(userId.Value, approvalProcessId.Value);
                            directApprovalAssignments.Add(tuple);
                        }
                    }
                }
            }));
            // Process ids from both group and direct assignments are passed together, and
            // duplicates are removed inside LoadReachableApprovalProcessIds. An empty input yields
            // an empty set.
            HashSet<Guid> reachableApprovalProcessIds = AdminController.LoadReachableApprovalProcessIds((IEnumerable<Guid>)((IEnumerable<Tuple<Guid, Guid>>)groupApprovalAssignments).Select<Tuple<Guid, Guid>, Guid>((Func<Tuple<Guid, Guid>, Guid>)(item => item.Item2)).Concat<Guid>(Enumerable.Select<Tuple<Guid, Guid>, Guid>((IEnumerable<Tuple<Guid, Guid>>)directApprovalAssignments, (Func<Tuple<Guid, Guid>, Guid>)(item => item.Item2))));
            // A group counts if any of its assignments points at a reachable process. For example,
            // if group G is in P1 (reachable) and P2 (not reachable), G is included.
            HashSet<Guid> reachableGroupIds = new HashSet<Guid>(Enumerable.Select<Tuple<Guid, Guid>, Guid>(Enumerable.Where<Tuple<Guid, Guid>>((IEnumerable<Tuple<Guid, Guid>>)groupApprovalAssignments, (Func<Tuple<Guid, Guid>, bool>)(item => reachableApprovalProcessIds.Contains(item.Item2))), (Func<Tuple<Guid, Guid>, Guid>)(item => item.Item1)));
            if (reachableGroupIds.Count > 0)
            {
                foreach (KeyValuePair<Guid, HashSet<Guid>> keyValuePair in groupIdsByUser)
                {
                    // Overlaps marks a user when at least one of its groups is in
                    // reachableGroupIds.
                    if (keyValuePair.Value.Overlaps((IEnumerable<Guid>)reachableGroupIds))
                        userDeleteSignals.GroupApprovalUserIds.Add(keyValuePair.Key);
                }
            }
            // Direct assignments are kept only for reachable processes. A user assigned only to
            // processes that are not reachable is not added here.
            foreach (Tuple<Guid, Guid> tuple in directApprovalAssignments)
            {
                if (reachableApprovalProcessIds.Contains(tuple.Item2))
                    userDeleteSignals.ApprovalAssignedUserIds.Add(tuple.Item1);
            }
            // Any approval step row naming the user adds it to ApprovalAssignedUserIds, the same
            // set the direct memberships fill. Step rows are not filtered by process reachability.
            forEachIdBatch(userIdStrings, (Action<string[]>)(batch =>
            {
                ApprovalProcessStepCollection rows = new ApprovalProcessStepCollection();
                // Only UserId is selected because the row's presence is the whole signal.
                rows.Query.Select((object)rows.Query.UserId);
                rows.Query.Where((object)rows.Query.UserId.In((object[])batch));
                rows.Query.Load();
                foreach (ApprovalProcessStep approvalProcessStep in (IEnumerable<ApprovalProcessStep>)rows)
                {
                    Guid? userId = ((esApprovalProcessStep)approvalProcessStep).UserId;
                    if (userId.HasValue)
                    {
                        HashSet<Guid> approvalAssignedUserIds = userDeleteSignals.ApprovalAssignedUserIds;
                        approvalAssignedUserIds.Add(userId.Value);
                    }
                }
            }));
            // A user named on any post-scan document row is added to CodingQueueUserIds.
            forEachIdBatch(userIdStrings, (Action<string[]>)(batch =>
            {
                PostScanDocumentCollection rows = new PostScanDocumentCollection();
                rows.Query.Select((object)rows.Query.UserId);
                rows.Query.Where((object)rows.Query.UserId.In((object[])batch));
                rows.Query.Load();
                foreach (PostScanDocument postScanDocument in (IEnumerable<PostScanDocument>)rows)
                {
                    Guid? userId = ((esPostScanDocument)postScanDocument).UserId;
                    if (userId.HasValue)
                    {
                        HashSet<Guid> codingQueueUserIds = userDeleteSignals.CodingQueueUserIds;
                        codingQueueUserIds.Add(userId.Value);
                    }
                }
            }));
            return userDeleteSignals;
        }

        /// <summary>
        /// Walks three links with batched queries: approval process to doc type, doc type to
        /// catalog, then checks that the catalog row exists. A process is returned only if every
        /// link resolves. For example, P1→D1→C1 with C1 present is kept. P2 with a doc type D2 that
        /// has no row is dropped. P3→D3→C3 with no C3 row is dropped.
        /// </summary>
        private static HashSet<Guid> LoadReachableApprovalProcessIds(IEnumerable<Guid> processIds)
        {
            // Duplicates are removed so no id is queried twice. An empty input skips all loops and
            // returns an empty set.
            List<Guid> list = Enumerable.ToList<Guid>(Enumerable.Distinct<Guid>(processIds));
            Dictionary<Guid, Guid> processDocTypeIds = new Dictionary<Guid, Guid>();
            Dictionary<Guid, Guid> docTypeCatalogs = new Dictionary<Guid, Guid>();
            HashSet<Guid> existingCatalogIds = new HashSet<Guid>();
            // Same 1000-id chunking as forEachIdBatch, written inline because this method is
            // static and does not share that delegate.
            for (int skip = 0; skip < list.Count; skip += 1000)
            {
                string[] array = Enumerable.ToArray<string>(Enumerable.Select<Guid, string>(Enumerable.Take<Guid>(Enumerable.Skip<Guid>((IEnumerable<Guid>)list, skip), 1000), (Func<Guid, string>)(id => id.ToString())));
                ApprovalProcessCollection approvalProcessCollection = new ApprovalProcessCollection();
                approvalProcessCollection.Query.Select(new object[2]
                {
                (object) approvalProcessCollection.Query.Id,
                (object) approvalProcessCollection.Query.DocTypeId
                });
                approvalProcessCollection.Query.Where((object)approvalProcessCollection.Query.Id.In((object[])array));
                approvalProcessCollection.Query.Load();
                foreach (ApprovalProcess approvalProcess in (IEnumerable<ApprovalProcess>)approvalProcessCollection)
                {
                    Guid? nullable;
                    // Processes lacking an Id or a DocTypeId never enter processDocTypeIds, so
                    // they can never be reported as reachable.
                    if (((esApprovalProcess)approvalProcess).Id.HasValue)
                    {
                        nullable = ((esApprovalProcess)approvalProcess).DocTypeId;
                        if (nullable.HasValue)
                        {
                            nullable = ((esApprovalProcess)approvalProcess).Id;
                            Guid key = nullable.Value;
                            nullable = ((esApprovalProcess)approvalProcess).DocTypeId;
                            Guid guid = nullable.Value;
                            processDocTypeIds[key] = guid;
                        }
                    }
                }
            }

            // Several processes can share one doc type, so the distinct doc type ids are queried
            // only once each.
            List<Guid> list1 = ((IEnumerable<Guid>)((IEnumerable<Guid>)processDocTypeIds.Values).Distinct<Guid>()).ToList<Guid>();

            for (int skip = 0; skip < list1.Count; skip += 1000)
            {
                string[] array = Enumerable.ToArray<string>(Enumerable.Select<Guid, string>(Enumerable.Take<Guid>(Enumerable.Skip<Guid>(list1, skip), 1000), (Func<Guid, string>)(id => id.ToString())));
                DocTypeCollection docTypeCollection = new DocTypeCollection();
                docTypeCollection.Query.Select(new object[2]
                {
                (object) docTypeCollection.Query.Id,
                (object) docTypeCollection.Query.CatalogId
                });
                docTypeCollection.Query.Where((object)docTypeCollection.Query.Id.In((object[])array));
                docTypeCollection.Query.Load();
                foreach (DocType docType in (IEnumerable<DocType>)docTypeCollection)
                {
                    Guid? nullable;
                    // Doc types without a CatalogId are left out of docTypeCatalogs, which makes
                    // every process using them fail the final ContainsKey test.
                    if (((esDocType)docType).Id.HasValue)
                    {
                        nullable = ((esDocType)docType).CatalogId;
                        if (nullable.HasValue)
                        {
                            nullable = ((esDocType)docType).Id;
                            Guid key = nullable.Value;
                            nullable = ((esDocType)docType).CatalogId;
                            Guid guid = nullable.Value;
                            docTypeCatalogs[key] = guid;
                        }
                    }
                }
            }

            // Distinct catalog ids are taken from the doc type map before the existence query.
            List<Guid> list2 = ((IEnumerable<Guid>)((IEnumerable<Guid>)docTypeCatalogs.Values).Distinct<Guid>()).ToList<Guid>();

            for (int skip = 0; skip < list2.Count; skip += 1000)
            {
                string[] array = Enumerable.ToArray<string>(Enumerable.Select<Guid, string>(Enumerable.Take<Guid>(Enumerable.Skip<Guid>(list2, skip), 1000), (Func<Guid, string>)(id => id.ToString())));
                CatalogCollection catalogCollection = new CatalogCollection();
                // Only Id is selected, because this query serves purely as an existence check that
                // fills existingCatalogIds.
                catalogCollection.Query.Select((object)catalogCollection.Query.Id);
                catalogCollection.Query.Where((object)catalogCollection.Query.Id.In((object[])array));
                catalogCollection.Query.Load();
                foreach (Catalog catalog in (IEnumerable<Catalog>)catalogCollection)
                {
                    Guid? nullable;
                    if (((esCatalog)catalog).Id.HasValue)
                    {
                        nullable = ((esCatalog)catalog).Id;
                        Guid guid = nullable.Value;
                        existingCatalogIds.Add(guid);
                    }
                }
            }

            // ContainsKey is tested before the indexer, so a process whose doc type was not loaded
            // is filtered out instead of throwing KeyNotFoundException.
            return new HashSet<Guid>(((IEnumerable<KeyValuePair<Guid, Guid>>)processDocTypeIds)
                .Where<KeyValuePair<Guid, Guid>>((Func<KeyValuePair<Guid, Guid>, bool>)(pair =>
                    ((IDictionary<Guid, Guid>)docTypeCatalogs).ContainsKey(pair.Value) &&
                    ((ICollection<Guid>)existingCatalogIds).Contains(docTypeCatalogs[pair.Value])))
                .Select<KeyValuePair<Guid, Guid>, Guid>((Func<KeyValuePair<Guid, Guid>, Guid>)(pair => pair.Key)));
        }


        #region REST endpoint

        /// <summary>
        /// Returns the full admin-permission flag set plus composite admin membership
        /// for the specified user.  Requires the logged-on user to be an administrator
        /// or to hold the Permissions flag.
        /// </summary>
        [HttpGet, Route("users/{id}/permissions")]
        public IHttpActionResult GetUserPermissions(string id)
        {
            // Every failure inside the body, including database errors, is logged and turned into
            // a 400 response by the catch block below.
            try
            {
                User currentUser = GetCurrentUser();
                // A missing logged-on user returns 401 before any permission or input check.
                if (null == currentUser)
                    return UnauthorizedError("Unauthorized");

                // Administrators bypass the Permissions flag check. Everyone else must hold
                // AdminPermission.PermissionType.Users or gets 403.
                bool callerIsAdmin = currentUser.IsAdministrator();

                if (!callerIsAdmin)
                {
                    // Non-administrators are checked against the Users permission type. Failing
                    // that check returns 403 before the id is parsed.
                    if (!AdminPermission.UserHasSpecifiedPermissions(
                            currentUser.Id.Value,
                            AdminPermission.PermissionType.Users))
                        return ForbiddenError("Access denied");
                }

                // The id is validated only after authorization, so unauthorized callers get 401 or
                // 403 no matter what id they send.
                if (!Guid.TryParse(id, out Guid targetUserId))
                    return Error("INVALID_USER_ID", "Invalid user ID format", HttpStatusCode.BadRequest);

                // A well-formed id with no matching user row returns 404.
                User targetUser = new User();
                if (!targetUser.LoadByPrimaryKey(targetUserId))
                    return NotFoundError("User not found");

                // All flags are nullable bit — default to false when null or row missing.
                AdminPermission permissions = new AdminPermission();
                permissions.LoadByUser(targetUserId);

                // Administrator status is taken from the target user's own IsAdministrator,
                // separately from the permission flags.
                bool isAdministrator = targetUser.IsAdministrator();

                // Each nullable Allow* column maps one-to-one to a DTO property, and a null value
                // is coalesced to false.
                return Success(new UserPermissionsResponse
                {
                    UserId = targetUserId.ToString(),
                    IsAdministrator = isAdministrator,
                    AdminPermissions = new AdminPermissionsDto
                    {
                        ExternalDataSources = permissions.AllowExternalDataSources    ?? false,
                        Users               = permissions.AllowUsers                  ?? false,
                        Groups              = permissions.AllowGroups                 ?? false,
                        GlobalFields        = permissions.AllowGlobalFields           ?? false,
                        SystemFields        = permissions.AllowSystemFields            ?? false,
                        Catalogs            = permissions.AllowCatalogs               ?? false,
                        PacketTemplates     = permissions.AllowPacketTemplates        ?? false,
                        Workflow            = permissions.AllowWorkflow               ?? false,
                        MessageTemplates    = permissions.AllowMessageTemplates       ?? false,
                        ReportTemplates     = permissions.AllowReportTemplates        ?? false,
                        CustomMenuItems     = permissions.AllowCustomMenuItems        ?? false,
                        UserMenus           = permissions.AllowUserMenus              ?? false,
                        Integrations        = permissions.AllowIntegrations           ?? false,
                        Themes              = permissions.AllowThemes                 ?? false,
                        EventViewer         = permissions.AllowEventViewer            ?? false,
                        ExportDataTemplates = permissions.AllowExportDataTemplates    ?? false
                    }
                });
            }
            catch (Exception ex)
            {
                // The exception is logged before the response is built, so its details are kept in
                // the log but not returned to the client.
                LogException(ex);
                // The client receives only the error code and the generic message that
                // ErrorCodes.GenericMessageFor returns for it, with status 400.
                return Error("USER_PERMISSIONS_LOAD_ERROR", ErrorCodes.GenericMessageFor("USER_PERMISSIONS_LOAD_ERROR"), HttpStatusCode.BadRequest);
            }
        }
        #endregion
    }
}
