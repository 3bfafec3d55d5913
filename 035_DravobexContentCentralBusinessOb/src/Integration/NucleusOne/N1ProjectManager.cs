using Dravobex.NucleusOneDotNetSdk.Hierarchy;
using Dravobex.NucleusOneDotNetSdk.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.NucleusOne
{
    /// <summary>
    /// Caches each organization's projects and each project's fields and members for the standard
    /// ten minutes, so the migration does not list them from the service for every document.
    /// </summary>
    internal abstract class N1ProjectManager : N1CacheManagerBase
    {
        private const string N1ProjectsCacheKeyPrefix = "{5B0E5C1A-7D3F-4C8E-9A61-2F4D8B7E1C03}";
        private const string N1ProjectFieldsCacheKeyPrefix = "{C2A7F9E4-3B1D-4E6A-8F52-9D0B6E4A7C18}";
        private const string N1ProjectMembersCacheKeyPrefix = "{8E4D2B6F-1A9C-4F3E-B7D5-6C0A3E9F2B41}";

        private static readonly object _cacheLock = new object();
        private static readonly Dictionary<string, OrganizationProject[]> _n1ProjectsCacheByOrganizationId =
            new Dictionary<string, OrganizationProject[]>();
        private static readonly Dictionary<string, Field[]> _n1FieldsCacheByProjectId =
            new Dictionary<string, Field[]>();
        private static readonly Dictionary<string, Dictionary<string, ProjectMember>> _n1MembersCacheByProjectId =
            new Dictionary<string, Dictionary<string, ProjectMember>>();

        /// <summary>
        /// Project names match case-insensitively; of several projects with the name, the one
        /// created first is returned, and null when there is none.
        /// </summary>
        public static async Task<OrganizationProject> GetOldestByName(NucleusOneAppOrganization n1AppOrg, string name)
        {
            var projects = await GetProjects(n1AppOrg);

            return projects
                .Where(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase))
                .OrderBy(x => x.CreatedOn)
                .FirstOrDefault();
        }

        /// <summary>
        /// Drops the project lists of every organization, e.g. after a project was created.
        /// </summary>
        public static void InvalidateProjectCache()
        {
            lock (_cacheLock)
            {
                foreach (var organizationId in _n1ProjectsCacheByOrganizationId.Keys)
                {
                    GetMemoryCache().Remove(N1ProjectsCacheKeyPrefix + organizationId);
                }
                _n1ProjectsCacheByOrganizationId.Clear();
            }
        }

        /// <summary>
        /// Returns a new dictionary on each call (callers add to it), keyed case-insensitively by
        /// field name. The flag selects the fields the project defines on its folders instead of
        /// the document fields. Of two fields with the same name, the first listed is kept.
        /// </summary>
        public static async Task<Dictionary<string, Field>> GetAllFieldsIndexedByName(NucleusOneAppProject n1AppProject,
            bool retrieveFieldsMarkedAsFolderFieldsInsteadOfChildFields)
        {
            var fields = await GetFields(n1AppProject);
            var result = new Dictionary<string, Field>(StringComparer.InvariantCultureIgnoreCase);

            foreach (var field in fields.Where(x => x.IsFolderField == retrieveFieldsMarkedAsFolderFieldsInsteadOfChildFields))
            {
                if (!result.ContainsKey(field.Name))
                    result.Add(field.Name, field);
            }

            return result;
        }

        public static void InvalidateProjectFieldsCache(string projectId)
        {
            lock (_cacheLock)
            {
                GetMemoryCache().Remove(N1ProjectFieldsCacheKeyPrefix + projectId);
                _n1FieldsCacheByProjectId.Remove(projectId);
            }
        }

        /// <summary>
        /// Null when the address is not a member of the project. Only members found are cached,
        /// so an address added later is found on the next call.
        /// </summary>
        public static async Task<ProjectMember> GetMemberByEmailAddess(NucleusOneAppProject n1AppProject, string email)
        {
            await EnsureMembersCacheIsCurrent(n1AppProject);

            lock (_cacheLock)
            {
                if (_n1MembersCacheByProjectId.TryGetValue(n1AppProject.Id, out var members) &&
                    members.TryGetValue(email, out var cachedMember))
                    return cachedMember;
            }

            var member = await n1AppProject.GetMemberByEmailAddess(email);
            if (member != null)
                await AddMemberToCacheIfNotPresent(n1AppProject, member);

            return member;
        }

        public static async Task AddMemberToCacheIfNotPresent(NucleusOneAppProject n1AppProject, ProjectMember member)
        {
            await EnsureMembersCacheIsCurrent(n1AppProject);

            lock (_cacheLock)
            {
                if (!_n1MembersCacheByProjectId.TryGetValue(n1AppProject.Id, out var members))
                {
                    members = new Dictionary<string, ProjectMember>(StringComparer.OrdinalIgnoreCase);
                    _n1MembersCacheByProjectId.Add(n1AppProject.Id, members);
                }

                if (!members.ContainsKey(member.UserEmail))
                    members.Add(member.UserEmail, member);
            }
        }

        private static async Task<OrganizationProject[]> GetProjects(NucleusOneAppOrganization n1AppOrg)
        {
            Func<Task> populateCache = async () =>
                {
                    var projects = new List<OrganizationProject>();
                    string cursor = null;
                    do
                    {
                        var page = await n1AppOrg.GetProjects(cursor);
                        projects.AddRange(page.Results.Items);
                        cursor = page.Cursor;
                    }
                    while (!string.IsNullOrEmpty(cursor));

                    lock (_cacheLock)
                        _n1ProjectsCacheByOrganizationId[n1AppOrg.Id] = projects.ToArray();
                };

            bool isLoaded;
            lock (_cacheLock)
                isLoaded = _n1ProjectsCacheByOrganizationId.ContainsKey(n1AppOrg.Id);

            await EnsureCacheIsCurrentInternal(N1ProjectsCacheKeyPrefix + n1AppOrg.Id, StandardCacheDurationMinutes,
                populateCache, !isLoaded);

            lock (_cacheLock)
                return _n1ProjectsCacheByOrganizationId[n1AppOrg.Id];
        }

        private static async Task<Field[]> GetFields(NucleusOneAppProject n1AppProject)
        {
            Func<Task> populateCache = async () =>
                {
                    var fields = await n1AppProject.GetAllFields();

                    lock (_cacheLock)
                        _n1FieldsCacheByProjectId[n1AppProject.Id] = fields.Items;
                };

            bool isLoaded;
            lock (_cacheLock)
                isLoaded = _n1FieldsCacheByProjectId.ContainsKey(n1AppProject.Id);

            await EnsureCacheIsCurrentInternal(N1ProjectFieldsCacheKeyPrefix + n1AppProject.Id, StandardCacheDurationMinutes,
                populateCache, !isLoaded);

            lock (_cacheLock)
                return _n1FieldsCacheByProjectId[n1AppProject.Id];
        }

        /// <summary>
        /// Members are filled in as they are found; when the period runs out the project's
        /// members start over empty.
        /// </summary>
        private static async Task EnsureMembersCacheIsCurrent(NucleusOneAppProject n1AppProject)
        {
            Func<Task> populateCache = () =>
                {
                    lock (_cacheLock)
                        _n1MembersCacheByProjectId[n1AppProject.Id] =
                            new Dictionary<string, ProjectMember>(StringComparer.OrdinalIgnoreCase);
                    return Task.CompletedTask;
                };

            await EnsureCacheIsCurrentInternal(N1ProjectMembersCacheKeyPrefix + n1AppProject.Id, StandardCacheDurationMinutes,
                populateCache, false);
        }
    }
}
