using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Dravobex.NucleusOneDotNetSdk;
using Dravobex.NucleusOneDotNetSdk.Hierarchy;
using Dravobex.NucleusOneDotNetSdk.Model;
using ApiModel = Dravobex.NucleusOneDotNetSdk.ApiModel;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.NucleusOne
{
    /// <summary>
    /// Adds Content Central users as members of a Nucleus One project when a migrated document
    /// would appear in their Work or Approval Queue. The user list is shared by all callers and
    /// reloaded after 30 minutes. The per-project record of added users is never expired.
    /// </summary>
    internal abstract class N1ProjectMemberManager : N1CacheManagerBase
    {
        private const int CcUsersCacheDurationMinutes = 30;
        private static readonly object _ccUsersCacheLock = new object();
        private static DateTime _ccUsersCacheLoadedUtc = DateTime.MinValue;
        private static Dictionary<string, HashSet<Guid>> _ccUserAddedToProjectCache =
            new Dictionary<string, HashSet<Guid>>();
        private static UserCollection _ccUsersCache;


        /// <summary>
        /// doc.DocTypeId and doc.Id must have values, because .Value throws
        /// InvalidOperationException otherwise.
        /// </summary>
        public static async Task EnsureUserIsProjectMemberBasedOnDocument (NucleusOneAppOrganization n1AppOrg,
            OrganizationProject n1Project, Document doc)
        {
            await EnsureCacheIsCurrent ();
            var n1AppProj = new NucleusOneAppProject (n1AppOrg, n1Project.Id);

            // Preload the document creator's DocType permission once per document.
            var creatorPerm = new DocTypePermission ();
            // Null when the creator has no DocType permission; every per-user lookup below reuses
            // this result.
            var preloadedCreatorPerm = creatorPerm.LoadForCreatorByDocType (doc.DocTypeId.Value) ? creatorPerm : null;
            var docCreatedByUserId = doc.CreatedByUserId;

            // foreach reads _ccUsersCache once, so a reload by another call while the loop runs
            // doesn't change the list being walked.
            foreach (var ccUser in _ccUsersCache) // NOTE: Doing it this way (looping through all CC users) rather than using the union of the CC users who have folder/locationop permissions on the doc's catalog & entry point folder prevents having to resort to parts of CC's Legacy Permissions System being used. It also guarantees no CC users are missed when adding users to N1 projects.
            {
                // IMPORTANT: Continue with the next CC user if the current one is already a project
                //            member or if this document should not appear in their Work or Appproval Queue.
                if (UserIsKnownMemberOfProject (ccUser, n1AppProj, out var ccUsersInProjectCache))
                {
                    continue;
                }

                // Get unified permissions once per user using the preloaded creator permission.
                var unifiedPermission = DocTypePermission.GetUnifiedPermissions (
                    doc.DocTypeId.Value,
                    ccUser.Id.Value,
                    null,
                    null,
                    preloadedCreatorPerm,
                    docCreatedByUserId);

                // One visible queue is enough; the user is skipped only when neither queue would
                // show the document.
                if (!ccUser.CanViewDocument (doc.Id.Value, unifiedPermission,
                        GridColumn.TypeOfGrid.WorkQueue) &&
                    !ccUser.CanViewDocument (doc.Id.Value, unifiedPermission,
                        GridColumn.TypeOfGrid.ApprovalQueue))
                {
                    continue;
                }

                await AddCCUserAsN1ProjectMember (ccUser, n1AppProj, n1Project.Name, ccUsersInProjectCache);
            }
        }

        /// <summary>
        /// Reloads synchronously under the lock, so only one caller loads at a time and the others
        /// wait. The task is always already complete.
        /// </summary>
        private static Task EnsureCacheIsCurrent ()
        {
            lock (_ccUsersCacheLock)
            {
                if (_ccUsersCache == null ||
                    (DateTime.UtcNow - _ccUsersCacheLoadedUtc).TotalMinutes >= CcUsersCacheDurationMinutes)
                {
                    var ccUsers = new UserCollection ();
                    ccUsers.LoadAll ();

                    // The whole collection is replaced, never edited, so a loop already walking
                    // the old one is unaffected.
                    _ccUsersCache = ccUsers;
                    _ccUsersCacheLoadedUtc = DateTime.UtcNow;
                }
            }

            return Task.CompletedTask;
        }

        private static async Task AddCCUserAsN1ProjectMember (User ccUser, NucleusOneAppProject n1AppProject,
            string n1ProjectNameForError, HashSet<Guid> ccUsersInProjectCache)
        {
            var ccUserEmail = ccUser.Email;

            var n1ProjMember = await N1ProjectManager.GetMemberByEmailAddess (n1AppProject, ccUserEmail);
            // No need to add if already a member.
            if (n1ProjMember != null)
            {
                return;
            }

            n1ProjMember = ProjectMember.FromApiModel (new ApiModel.ProjectMember
            {
                UserEmail = ccUserEmail
            });

            try
            {
                var n1ProjMembers = new ProjectMemberCollection (new[] { n1ProjMember });

                var resultMembers = await n1AppProject.AddMembers (n1ProjMembers);

                // IMPORTANT: Need to do this because AddMembers appears to only set Id and UserEmail on the objects it returns. This code seems to need some extra assurance that all data in it is properly set.
                n1ProjMember = resultMembers == null ?
                                   await n1AppProject.GetMemberByEmailAddess (n1ProjMember.UserEmail) :
                                   resultMembers.Items[0];

                // IMPORTANT: Needed if the code that utilizes this cache ever needs to retrieve the new project member object (e.g, to get its ID or email address).
                await N1ProjectManager.AddMemberToCacheIfNotPresent (n1AppProject, n1ProjMember);
            }
            catch (Exception ex)
            {
                // The error is logged rather than rethrown, so one failing user doesn't stop the
                // remaining users.
                NucleusOne.LogGeneralMigrationError (ex,
                    "The error occurred while trying to add CC user " + ccUserEmail + " as a member of N1 project " +
                    n1ProjectNameForError + ".");
                // The user is not recorded in the set on failure, so a later document tries again.
                return;
            }

            // IMPORTANT: This statement is required to prevent _ccUsersInProjectCache from being out of date if later scanned documents have the same entry point folder as this document.
            ccUsersInProjectCache.Add (ccUser.Id.Value);
        }

        private static bool UserIsKnownMemberOfProject (User ccUser, NucleusOneAppProject n1AppProject, out HashSet<Guid> ccUsersInProjectCache)
        {
            // Sets are keyed by project Id. The first time a project is seen, its empty set is
            // created and every user counts as unknown.
            if (!_ccUserAddedToProjectCache.TryGetValue (n1AppProject.Id, out ccUsersInProjectCache))
            {
                ccUsersInProjectCache = new HashSet<Guid> ();
                _ccUserAddedToProjectCache.Add (n1AppProject.Id, ccUsersInProjectCache);
                return false;
            }

            return ccUsersInProjectCache.Contains (ccUser.Id.Value);
        }
    }
}
