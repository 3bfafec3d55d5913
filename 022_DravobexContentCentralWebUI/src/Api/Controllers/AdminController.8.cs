/*
 * Builds the admin detail view of one group, with its resolved members and whether it may be
 * deleted, and decides deletability by one of two routes. GetGroup checks the caller's rights,
 * loads the group and its memberships, looks up the member users in chunks of 1000 ids, and asks
 * the one-argument CheckGroupCanDelete for the delete verdict. That overload walks lazy-loaded
 * navigation properties, while the two-argument overload only reads a GroupDeleteSignals object,
 * the same shape ComputeGroupDeleteSignals fills with batched IN queries for a whole page of
 * groups. Both overloads end in EvaluateGroupCanDelete, which applies the delete rules in a fixed
 * order and returns the first reason that blocks deletion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class AdminController : ReactApiController
    {
        #region Group Detail

        /// <summary>
        /// The checks run in a fixed order: unauthorized, forbidden, bad id format, then not found.
        /// Any exception thrown inside the try is logged and answered with GROUP_LOAD_ERROR.
        /// </summary>
        [System.Web.Http.HttpGet]
        [System.Web.Http.Route("groups/{id}")]
        public System.Web.Http.IHttpActionResult GetGroup(string id)
        {
            // Calls loadBatch on slices of at most 1000 ids. For example, 2500 ids give three
            // calls of 1000, 1000 and 500, and an empty array gives no call.
            void ForEachIdBatch(string[] ids, Action<string[]> loadBatch)
            {
                for (int cut = 0; cut < ids.Length; cut += 1000)
                {
                    loadBatch(ids.Skip(cut).Take(1000).ToArray());
                }
            }

            try
            {
                var user = GetCurrentUser();
                // With no current user, the request stops here, before any permission lookup runs.
                if (user == null)
                {
                    return UnauthorizedError("Unauthorized");
                }
                // Administrators pass without a lookup. Other users need the Groups admin
                // permission for their own id.
                if (!user.IsAdministrator() && 
                    !AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, AdminPermission.PermissionType.Groups))
                {
                    return ForbiddenError("Access denied");
                }

                Guid groupId;
                // The id must parse as a Guid. A value such as "abc" gets INVALID_GROUP_ID instead
                // of a database query.
                if (!Guid.TryParse(id, out groupId))
                {
                    return Error("INVALID_GROUP_ID", "Invalid group ID format");
                }

                var group = new Group();
                // A false result from LoadByPrimaryKey means no row exists, so the caller gets a
                // not-found response.
                if (!group.LoadByPrimaryKey(groupId))
                {
                    return NotFoundError("Group not found");
                }

                // Load memberships and resolve user details
                var memberships = new GroupMembershipCollection();
                memberships.LoadByGroup(groupId);

                var usersById = new Dictionary<Guid, User>();
                // Memberships without a UserId are skipped, and Distinct makes each user's id
                // appear in only one batch query.
                var userIds = memberships
                    .Cast<GroupMembership>()
                    .Where(gm => gm.UserId.HasValue)
                    .Select(gm => gm.UserId.Value)
                    .Distinct()
                    .Select(uid => uid.ToString())
                    .ToArray();

                // With no ids there is nothing to query, so no user batches run.
                if (userIds.Length > 0)
                {
                    ForEachIdBatch(userIds, batch =>
                    {
                        var loadUsers = new UserCollection();
                        // Only these four columns are loaded, so other fields on the loaded User
                        // objects are not filled.
                        loadUsers.Query.Select(
                            loadUsers.Query.Id,
                            loadUsers.Query.DomainUserName,
                            loadUsers.Query.FirstName,
                            loadUsers.Query.LastName);
                        loadUsers.Query.Where(loadUsers.Query.Id.In(batch));
                        loadUsers.Query.Load();

                        foreach (User u in loadUsers)
                        {
                            // Rows without an Id are ignored, and if an id shows up again the
                            // first loaded user is kept.
                            if (u.Id.HasValue && !usersById.ContainsKey(u.Id.Value))
                            {
                                usersById[u.Id.Value] = u;
                            }
                        }
                    });
                }

                var members = new List<GroupMemberResponse>();

                // The response follows membership order. A membership whose user was not loaded is
                // dropped, and a user with several membership rows is added once per row.
                foreach (GroupMembership membership in memberships)
                {
                    if (membership.UserId.HasValue)
                    {
                        User u;
                        if (usersById.TryGetValue(membership.UserId.Value, out u))
                        {
                            // A null first or last name becomes an empty string, so the response
                            // never carries null names.
                            members.Add(new GroupMemberResponse
                            {
                                UserId = u.Id.Value.ToString(),
                                Username = u.DomainUserName,
                                FirstName = u.FirstName ?? "",
                                LastName = u.LastName ?? ""
                            });
                        }
                    }
                }

                // This uses the lazy-loading overload, which may run several queries for this one
                // group.
                var canDeleteResult = CheckGroupCanDelete(group);

                // MemberCount is the number of resolved members listed, not the number of
                // membership rows.
                return Success(new GroupDetailResponse
                {
                    Id = group.Id.Value.ToString(),
                    Name = group.Name,
                    Description = group.Description ?? "",
                    Members = members,
                    MemberCount = members.Count,
                    CanDelete = canDeleteResult.Item1,
                    CanDeleteReason = canDeleteResult.Item2
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                // The caller gets a generic message, and the exception details go only to the log.
                return Error("GROUP_LOAD_ERROR", Dravobex.ContentCentral.BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("GROUP_LOAD_ERROR"));
            }
        }

        /// <summary>
        /// Decides deletability for one group by following lazy navigation properties, and then
        /// passes the findings to EvaluateGroupCanDelete.
        /// </summary>
        private Tuple<bool, string> CheckGroupCanDelete(Group group)
        {
            // Cannot delete Administrators group
            if (string.Compare(group.Name, "Administrators", true) == 0)
            {
                // EvaluateGroupCanDelete checks the name again, so this path returns the
                // Administrators message without any further loads.
                return EvaluateGroupCanDelete(group.Name, false, null);
            }

            // Check approval process members
            bool usedInApprovalProcesses = group.ApprovalProcessMemberCollectionByGroupId.Count > 0;

            // Check members on approval rules
            var membersOnApprovalRules = new List<string>();
            // The member scan is skipped when the group is already used, because
            // EvaluateGroupCanDelete would report that reason first anyway.
            if (!usedInApprovalProcesses)
            {
                var gmCollection = group.GroupMembershipCollectionByGroupId;
                foreach (GroupMembership gm in gmCollection)
                {
                    // For each member user's approval process memberships, the loop checks whether
                    // this group has a group-type DocTypePermission on that process's doc type.
                    if (gm.UpToUserByUserId.ApprovalProcessMemberCollectionByUserId.Count > 0)
                    {
                        foreach (ApprovalProcessMember apm in gm.UpToUserByUserId.ApprovalProcessMemberCollectionByUserId)
                        {
                            var docTypePerm = new DocTypePermission();
                            if (docTypePerm.LoadByDocTypeAndGuid(
                                apm.UpToApprovalProcessByApprovalProcessId.DocTypeId.Value,
                                group.Id.Value, GuidType.Group) &&
                                !membersOnApprovalRules.Contains(gm.UpToUserByUserId.DomainUserName))
                            {
                                membersOnApprovalRules.Add(gm.UpToUserByUserId.DomainUserName);
                                // The break stops the scan of this user after the first match, so
                                // each name is added once. If the name is already in the list, the
                                // loop goes on to the user's next process.
                                break;
                            }
                        }
                    }
                }
            }

            return EvaluateGroupCanDelete(group.Name, usedInApprovalProcesses, membersOnApprovalRules);
        }

        /// <summary>
        /// Reads only precomputed signals and runs no queries. A group with no entry in
        /// MembersOnApprovalRulesByGroup gets null, which counts as no conflicting members.
        /// </summary>
        private Tuple<bool, string> CheckGroupCanDelete(Group group, GroupDeleteSignals signals)
        {
            Guid gid = group.Id.Value;
            bool used = signals.ApprovalProcessGroupIds.Contains(gid);

            List<string> rules;
            if (!signals.MembersOnApprovalRulesByGroup.TryGetValue(gid, out rules))
            {
                rules = null;
            }

            return EvaluateGroupCanDelete(group.Name, used, rules);
        }

        /// <summary>
        /// Checks run in order and the first one that blocks wins. The name check ignores case, so
        /// "administrators" is also blocked. If a group is both used in approval processes and has
        /// conflicting members, only "Group is used in approval processes" is returned.
        /// </summary>
        private Tuple<bool, string> EvaluateGroupCanDelete(
            string groupName,
            bool usedInApprovalProcesses,
            IList<string> membersOnApprovalRules)
        {
            if (string.Compare(groupName, "Administrators", true) == 0)
            {
                return Tuple.Create(false, "The Administrators group cannot be deleted");
            }

            if (usedInApprovalProcesses)
            {
                return Tuple.Create(false, "Group is used in approval processes");
            }

            if (membersOnApprovalRules != null && membersOnApprovalRules.Count > 0)
            {
                // For example, the list ["a", "b"] gives "Group members (a, b) are on approval
                // process rules".
                string users = string.Join(", ", membersOnApprovalRules);
                return Tuple.Create(false, "Group members (" + users + ") are on approval process rules");
            }

            // A deletable group gets an empty reason string rather than null.
            return Tuple.Create(true, "");
        }

        /// <summary>
        /// Precomputes the delete signals for the groups on one page using batched
        /// queries (at most 1000 ids per query) instead of per-group lazy loads.
        /// </summary>
        private GroupDeleteSignals ComputeGroupDeleteSignals(IList<Group> pageGroups)
        {
            // A null or empty page returns empty signals, so every group is treated as unused with
            // no conflicts.
            var signals = new GroupDeleteSignals();

            if (pageGroups == null || pageGroups.Count == 0)
                return signals;

            // Groups without an Id are left out, and duplicate ids are removed before any batch is
            // built.
            var pageGroupIds = pageGroups
                .Where(g => g.Id.HasValue)
                .Select(g => g.Id.Value)
                .Distinct()
                .ToList();

            if (pageGroupIds.Count == 0)
                return signals;

            var pageGroupIdStrings = pageGroupIds.Select(id => id.ToString()).ToArray();

            // Step 1 — per-group member counts + member user-id sets.
            var memberUserIdsByGroup = new Dictionary<Guid, List<Guid>>();
            var allMemberUserIds = new HashSet<Guid>();

            // Seeding every page group with zero members and an empty list means groups with no
            // membership rows still get entries.
            foreach (var gid in pageGroupIds)
            {
                memberUserIdsByGroup[gid] = new List<Guid>();
                signals.MemberCountByGroup[gid] = 0;
            }

            {
                for (int _cut = 0; _cut < pageGroupIdStrings.Length; _cut += 1000)
                {
                    var batch = pageGroupIdStrings.Skip(_cut).Take(1000).ToArray();
                    var memberships = new GroupMembershipCollection();
                    memberships.Query.Select(
                        memberships.Query.GroupId,
                        memberships.Query.UserId);
                    memberships.Query.Where(memberships.Query.GroupId.In(batch));
                    memberships.Query.Load();

                    foreach (GroupMembership m in memberships)
                    {
                        if (!m.GroupId.HasValue)
                        {
                            continue;
                        }

                        var gid = m.GroupId.Value;
                        int prev;
                        // TryGetValue leaves prev at 0 for a missing key. Memberships with a null
                        // UserId still add to the count.
                        signals.MemberCountByGroup.TryGetValue(gid, out prev);
                        signals.MemberCountByGroup[gid] = prev + 1;

                        List<Guid> uids;
                        if (!memberUserIdsByGroup.TryGetValue(gid, out uids))
                        {
                            uids = new List<Guid>();
                            memberUserIdsByGroup[gid] = uids;
                        }

                        // Only memberships with a user id feed the per-group list and the
                        // page-wide user set that later steps query.
                        if (m.UserId.HasValue)
                        {
                            uids.Add(m.UserId.Value);
                            allMemberUserIds.Add(m.UserId.Value);
                        }
                    }
                }
            }

            // Step 2 — groups used in any approval process.
            {
                // Any approval process member row that names the group marks it as used, which
                // matches the one-group check.
                for (int _cut = 0; _cut < pageGroupIdStrings.Length; _cut += 1000)
                {
                    var batch = pageGroupIdStrings.Skip(_cut).Take(1000).ToArray();
                    var members = new ApprovalProcessMemberCollection();
                    members.Query.Select(members.Query.GroupId);
                    members.Query.Where(members.Query.GroupId.In(batch));
                    members.Query.Load();

                    foreach (ApprovalProcessMember m in members)
                    {
                        if (m.GroupId.HasValue)
                        {
                            signals.ApprovalProcessGroupIds.Add(m.GroupId.Value);
                        }
                    }
                }
            }

            // Step 3 — doc types of the approval processes each member user belongs to.
            var approvalContextsByUser = new Dictionary<Guid, HashSet<Guid>>();

            // Builds a map from each member user to the doc type ids of the approval processes
            // that user belongs to directly.
            if (allMemberUserIds.Count > 0)
            {
                var userMembershipMap = new Dictionary<Guid, HashSet<Guid>>();
                var allApprovalProcessIds = new HashSet<Guid>();

                var memberUserIdStrings = allMemberUserIds.Select(u => u.ToString()).ToArray();

                for (int _cut = 0; _cut < memberUserIdStrings.Length; _cut += 1000)
                {
                    var batch = memberUserIdStrings.Skip(_cut).Take(1000).ToArray();
                    var userPerms = new ApprovalProcessMemberCollection();
                    userPerms.Query.Select(
                        userPerms.Query.UserId,
                        userPerms.Query.ApprovalProcessId);
                    userPerms.Query.Where(userPerms.Query.UserId.In(batch));
                    userPerms.Query.Load();

                    foreach (ApprovalProcessMember m in userPerms)
                    {
                        if (m.UserId.HasValue && m.ApprovalProcessId.HasValue)
                        {
                            HashSet<Guid> pids;
                            if (!userMembershipMap.TryGetValue(m.UserId.Value, out pids))
                            {
                                pids = new HashSet<Guid>();
                                userMembershipMap[m.UserId.Value] = pids;
                            }
                            pids.Add(m.ApprovalProcessId.Value);
                            allApprovalProcessIds.Add(m.ApprovalProcessId.Value);
                        }
                    }
                }

                var processIdToDocTypeIdMap = new Dictionary<Guid, Guid>();

                // Processes that are not found or have a null DocTypeId get no mapping, so they
                // add no doc type to their users.
                if (allApprovalProcessIds.Count > 0)
                {
                    var processIdStrings = allApprovalProcessIds.Select(p => p.ToString()).ToArray();

                    for (int _cut = 0; _cut < processIdStrings.Length; _cut += 1000)
                    {
                        var batch = processIdStrings.Skip(_cut).Take(1000).ToArray();
                        var processes = new ApprovalProcessCollection();
                        processes.Query.Select(
                            processes.Query.Id,
                            processes.Query.DocTypeId);
                        processes.Query.Where(processes.Query.Id.In(batch));
                        processes.Query.Load();

                        foreach (ApprovalProcess p in processes)
                        {
                            if (p.Id.HasValue && p.DocTypeId.HasValue)
                            {
                                processIdToDocTypeIdMap[p.Id.Value] = p.DocTypeId.Value;
                            }
                        }
                    }
                }

                // A user whose processes all lack a mapped doc type gets no entry in
                // approvalContextsByUser.
                foreach (var kv in userMembershipMap)
                {
                    HashSet<Guid> contexts = null;
                    foreach (var pid in kv.Value)
                    {
                        Guid docTypeId;
                        if (processIdToDocTypeIdMap.TryGetValue(pid, out docTypeId))
                        {
                            if (contexts == null)
                                contexts = new HashSet<Guid>();
                            contexts.Add(docTypeId);
                        }
                    }

                    if (contexts != null)
                    {
                        approvalContextsByUser[kv.Key] = contexts;
                    }
                }
            }

            // Step 4 — groups with doc-type permissions, grouped by page group id.
            var groupPermDocTypeIds = new Dictionary<Guid, HashSet<Guid>>();

            {
                for (int _cut = 0; _cut < pageGroupIdStrings.Length; _cut += 1000)
                {
                    var batch = pageGroupIdStrings.Skip(_cut).Take(1000).ToArray();
                    var perms = new DocTypePermissionCollection();
                    perms.Query.Select(
                        perms.Query.GroupId,
                        perms.Query.DocTypeId);
                    // Only permission rows whose Type equals GuidType.Group.ToString() are
                    // counted, which is the same type the one-group path passes.
                    perms.Query.Where(
                        perms.Query.And(
                            perms.Query.Type.Equal(GuidType.Group.ToString()),
                            perms.Query.GroupId.In(batch)));
                    perms.Query.Load();

                    foreach (DocTypePermission p in perms)
                    {
                        if (p.GroupId.HasValue && p.DocTypeId.HasValue)
                        {
                            HashSet<Guid> ids;
                            if (!groupPermDocTypeIds.TryGetValue(p.GroupId.Value, out ids))
                            {
                                ids = new HashSet<Guid>();
                                groupPermDocTypeIds[p.GroupId.Value] = ids;
                            }
                            ids.Add(p.DocTypeId.Value);
                        }
                    }
                }
            }

            // Step 5 — load user names, then collect the conflicting members per group.
            var domainUserNameByUserId = new Dictionary<Guid, string>();

            // This queries the same user id set as step 3, but selects only the id and domain
            // name.
            if (allMemberUserIds.Count > 0)
            {
                var memberUserIdStrings = allMemberUserIds.Select(u => u.ToString()).ToArray();

                for (int _cut = 0; _cut < memberUserIdStrings.Length; _cut += 1000)
                {
                    var batch = memberUserIdStrings.Skip(_cut).Take(1000).ToArray();
                    var users = new UserCollection();
                    users.Query.Select(
                        users.Query.Id,
                        users.Query.DomainUserName);
                    users.Query.Where(users.Query.Id.In(batch));
                    users.Query.Load();

                    foreach (User u in users)
                    {
                        if (u.Id.HasValue)
                        {
                            domainUserNameByUserId[u.Id.Value] = u.DomainUserName;
                        }
                    }
                }
            }

            // A member conflicts when a doc type from their approval processes is also one the
            // group has a permission for. For example, a user in a process for doc type D, in a
            // group with a permission on D, is listed. Groups with no permissions or no members
            // are skipped.
            foreach (var gid in pageGroupIds)
            {
                HashSet<Guid> groupPermIds;
                List<Guid> memberUserIds;

                if (!groupPermDocTypeIds.TryGetValue(gid, out groupPermIds))
                    continue;
                if (groupPermIds.Count == 0)
                    continue;
                if (!memberUserIdsByGroup.TryGetValue(gid, out memberUserIds))
                    continue;
                if (memberUserIds.Count == 0)
                    continue;

                var conflicting = new List<string>();

                foreach (var uid in memberUserIds)
                {
                    HashSet<Guid> userContexts;
                    string name;

                    // A user whose name was not loaded is left out even when their doc types
                    // overlap.
                    if (approvalContextsByUser.TryGetValue(uid, out userContexts) &&
                        userContexts.Overlaps(groupPermIds) &&
                        domainUserNameByUserId.TryGetValue(uid, out name))
                    {
                        if (!conflicting.Contains(name))
                        {
                            conflicting.Add(name);
                        }
                    }
                }

                if (conflicting.Count > 0)
                {
                    // Only groups with conflicts get an entry, and the two-argument overload reads
                    // a missing entry as none.
                    signals.MembersOnApprovalRulesByGroup[gid] = conflicting;
                }
            }

            return signals;
        }

        #endregion
    }
}
