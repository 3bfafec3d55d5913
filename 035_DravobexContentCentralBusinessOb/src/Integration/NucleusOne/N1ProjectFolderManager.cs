/*
 * Resolves a slash-free list of folder names within a project into the matching chain of document
 * folders, creating any that are missing. A per-project tree of cache entries starts at a root
 * with no folder. Each lookup checks an entry's children, reloads them from the server on a miss,
 * and falls back to creating the folder. If creation fails with an HTTP error, the children are
 * reloaded once more before the error is rethrown. A separate base class records, as an expiring
 * MemoryCache marker, when shared data was last loaded; the organization manager uses it to keep
 * an id-indexed organization dictionary.
 */
using Dravobex.NucleusOneDotNetSdk;
using Dravobex.NucleusOneDotNetSdk.Common.Model;
using Dravobex.NucleusOneDotNetSdk.Hierarchy;
using Dravobex.NucleusOneDotNetSdk.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Caching;
using System.Threading.Tasks;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.NucleusOne
{
    using DocumentFolder = Dravobex.NucleusOneDotNetSdk.Model.DocumentFolder;

    /// <summary>
    /// One node of the per-project folder tree, holding a server folder and the children loaded so
    /// far.
    /// </summary>
    internal class DocumentFolderCacheEntry
    {
        /// <summary>
        /// Null for the project root entry, so its children are requested with a null parent id.
        /// </summary>
        public DocumentFolder Folder;
        /// <summary>
        /// Names match case-insensitively, so "Invoices" and "invoices" resolve to the same child
        /// entry.
        /// </summary>
        public readonly Dictionary<string, DocumentFolderCacheEntry> ChildrenByName =
            new Dictionary<string, DocumentFolderCacheEntry>(StringComparer.InvariantCultureIgnoreCase);

        public DocumentFolderCacheEntry(DocumentFolder folder)
        {
            Folder = folder;
        }
    }

    internal static class N1ProjectFolderManager
    {
        /// <summary>
        /// Keyed by project id; nothing in this class removes entries, so each project's tree lives
        /// as long as the process.
        /// </summary>
        private static Dictionary<string, DocumentFolderCacheEntry> _rootFolderCacheByProjectId =
            new Dictionary<string, DocumentFolderCacheEntry>();

        /// <summary>
        /// Returns one folder per segment, in order, each the child of the one before; for
        /// ["A","B"] it returns [A, B]. An empty segment array yields an empty result.
        /// </summary>
        public static async Task<DocumentFolder[]> RetrieveOrCreateFolderPath(NucleusOneAppProject project,
            string[] folderPathSegments)
        {
            var folderList = new List<DocumentFolder>(16);

            // Set our current folder to the project root.
            var folderCache = GetProjectRootFolderFromCache(project);

            // Now work our way down through each segment of the folder path.
            foreach (var folderPathSegment in folderPathSegments)
            {
                // The lookup may make a server call to reload children; creation is attempted only
                // when the name is still absent afterwards.
                var folderEntry = await GetFolderFromCache(folderPathSegment, project, folderCache)
                                   ?? await CreateFolderWithRaceConditionHandling(project, folderPathSegment, folderCache);

                folderList.Add(folderEntry.Folder);
                // Descend so the next segment is looked up under the folder just resolved.
                folderCache = folderEntry;
            }

            return folderList.ToArray();
        }

        private static async Task<DocumentFolderCacheEntry> CreateFolderWithRaceConditionHandling(
            NucleusOneAppProject project, string folderPathSegment, DocumentFolderCacheEntry folderCache)
        {
            try
            {
                // Wasn't in the cache, so try to create it.
                var folder = await project.CreateDocumentFolder(folderPathSegment, folderCache.Folder?.Id);
                var folderEntry = new DocumentFolderCacheEntry(folder);
                // Registering the new folder lets later paths through this parent find it without
                // another server call.
                folderCache.ChildrenByName.Add(folderPathSegment, folderEntry);
                return folderEntry;
            }
            catch (NucleusOneHttpException)
            {
                // ** Race Condition **

                // The folder may already exist, e.g. when it was created concurrently.

                // First, refresh the cache entry...
                // This ensures it is completely populated.
                await RefreshFolderCache(folderCache, project);

                // Now try getting the value from the cache again.
                if (folderCache.ChildrenByName.TryGetValue(folderPathSegment, out var folderEntry))
                    return folderEntry;

                // If get here, can't help you... just throw up your hands and bubble the error up!
                throw;
            }
        }

        /// <summary>
        /// Clearing first drops entries for folders no longer on the server, and also discards
        /// their cached subtrees.
        /// </summary>
        private static async Task RefreshFolderCache(DocumentFolderCacheEntry folderCache,
            NucleusOneAppProject project)
        {
            // Resynchronize the cache with the server.
            folderCache.ChildrenByName.Clear();
            await AddDocumentFoldersToCache(folderCache.ChildrenByName, project, folderCache.Folder?.Id);
        }

        private static DocumentFolderCacheEntry GetProjectRootFolderFromCache(NucleusOneAppProject project)
        {
            var projectId = project.Id;

            // The root entry is made lazily on first use, with a null folder standing for the
            // project's top level.
            if (!_rootFolderCacheByProjectId.TryGetValue(projectId, out var folderCache))
            {
                var rootProjectFolder = new DocumentFolderCacheEntry(null);

                _rootFolderCacheByProjectId.Add(projectId, rootProjectFolder);

                folderCache = rootProjectFolder;
            }

            return folderCache;
        }

        /// <summary>
        /// Returns null when the name is absent even after reloading the parent's children from the
        /// server.
        /// </summary>
        private static async Task<DocumentFolderCacheEntry> GetFolderFromCache(string name,
            NucleusOneAppProject project, DocumentFolderCacheEntry folderCacheEntry)
        {
            if (!folderCacheEntry.ChildrenByName.TryGetValue(name, out var documentFolderCacheEntry))
            {
                // Not in the cache... repopulate it with a server call.
                await AddDocumentFoldersToCache(folderCacheEntry.ChildrenByName, project, folderCacheEntry.Folder?.Id);

                // Now attempt pull from cache once more.
                folderCacheEntry.ChildrenByName.TryGetValue(name, out documentFolderCacheEntry);
            }

            return documentFolderCacheEntry;
        }

        private static async Task AddDocumentFoldersToCache(Dictionary<string, DocumentFolderCacheEntry> dict,
            NucleusOneAppProject project, string parentFolderId)
        {
            var documentFolders = await project.GetAllDocumentFolders(parentFolderId);

            foreach (var folder in documentFolders)
            {
                var folderName = folder.Name;

                // When the server returns several folders whose names differ only by case, the
                // first one wins.
                if (!dict.ContainsKey(folderName))
                    dict.Add(folderName, new DocumentFolderCacheEntry(folder));
            }
        }
    }

    internal abstract class N1CacheManagerBase
    {
        /// <summary>
        /// Default cache lifetime, in minutes, offered to subclasses.
        /// </summary>
        protected const int StandardCacheDurationMinutes = 10;

        protected static async Task EnsureCacheIsCurrentInternal(string cacheKey, int cacheDurationInMinutes,
            Func<Task> populateCache, bool forceRefresh)
        {
            var memoryCache = GetMemoryCache();

            // The stored value is the key string itself, so a non-empty string here means the data
            // was loaded and the marker has not yet expired.
            var isValueCached = !String.IsNullOrEmpty(memoryCache.Get(cacheKey) as string);

            if (forceRefresh || !isValueCached)
            {
                // The marker is added only after loading succeeds, so if populateCache throws, the
                // next call tries again.
                await populateCache();

                var cacheItemPolicy = new CacheItemPolicy()
                                        {
                                            AbsoluteExpiration = DateTime.UtcNow.AddMinutes(cacheDurationInMinutes)
                                        };

                // MemoryCache.Add leaves an existing entry untouched, so a forced refresh while
                // the marker is live keeps the old expiry.
                memoryCache.Add(cacheKey, cacheKey, cacheItemPolicy);
            }
        }

        protected static MemoryCache GetMemoryCache()
        {
            return MemoryCache.Default;
        }
    }

    internal abstract class N1OrganizationManager : N1CacheManagerBase
    {
        /// <summary>
        /// Marker key in the process-wide MemoryCache.Default; it must not collide with any other
        /// cache user's key.
        /// </summary>
        private const string N1OrganizationCacheKey = "{1890DCC8-2B57-48EB-ADAB-19C8E0CE007F}";
        private const int N1OrganizationCacheDurationMinutes = 60;

        /// <summary>
        /// Null until the first load, and replaced as a whole on each reload.
        /// </summary>
        private static Dictionary<string, OrganizationForClient> _n1OrganizationCache;

        /// <summary>
        /// Returns null when no organization has the given id.
        /// </summary>
        public static async Task<OrganizationForClient> GetById(NucleusOneApp n1App, string id)
        {
            await EnsureOrganizationCacheIsCurrent(n1App);

            _n1OrganizationCache.TryGetValue(id, out var n1Organization);

            return n1Organization;
        }

        private static async Task EnsureOrganizationCacheIsCurrent(NucleusOneApp n1App)
        {
            Func<Task> populateCache = async () =>
                {
                    var result = await n1App.GetOrganizations();

                    // ToDictionary throws on duplicate ids, and in that case no marker is stored.
                    _n1OrganizationCache = result.Results.Items.ToDictionary(x => x.Id, x => x);
                };

            // No forced refresh, so organizations are reloaded at most once per 60-minute marker
            // lifetime.
            await
                EnsureCacheIsCurrentInternal(N1OrganizationCacheKey, N1OrganizationCacheDurationMinutes, populateCache,
                    false);
        }
    }
}
