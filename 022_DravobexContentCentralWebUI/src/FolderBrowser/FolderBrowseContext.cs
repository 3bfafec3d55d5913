using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Web;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;

namespace Dravobex.ContentCentral.WebUI.FolderBrowser
{
    /// <summary>
    /// Per-request cache of folder-browse data: the user's allowed catalogue list, folder
    /// settings, document-property settings, and the per-catalogue folder-to-catalogue lookup.
    /// Reuse can be switched off via the DisableFolderBrowseContextReuse appSetting,
    /// which forces a fresh Create() on every call.
    /// </summary>
    public sealed class FolderBrowseContext
    {
        /// <summary>
        /// The user id is appended in "N" format, giving one cache entry per user within a request.
        /// </summary>
        private const String RequestItemKeyPrefix = "FolderBrowseContext:";
        private const String DisableSettingName = "DisableFolderBrowseContextReuse";

        private readonly Dictionary<Guid, Dravobex.ContentCentral.BusinessObjects.CatalogFolderToCatalogCollection> _foldersToCatalog =
            new Dictionary<Guid, Dravobex.ContentCentral.BusinessObjects.CatalogFolderToCatalogCollection>();

        /// <summary>
        /// Loads only catalogs the user may search (AllowDocSearch), fetching just Id and Name.
        /// Catalogs without an Id are dropped.
        /// </summary>
        private FolderBrowseContext(User currentUser)
        {
            CurrentUser = currentUser;
            FolderSettings = new FolderSettings();
            DocPropsSettings = new DocPropsSettings();

            CatalogCollection cics = new CatalogCollection();
            cics.LoadCatalogsByMembershipAndOptionalPermission(
                currentUser,
                "AllowDocSearch",
                FolderSettings.CheckCreatedByWhenLoadingCatalogList,
                new EntitySpaces.Interfaces.esQueryItem[] { cics.Query.Id, cics.Query.Name });

            AllowedCatalogs = cics
                .Where(c => c.Id.HasValue)
                .Select(c => new CatalogRef(c.Id.Value, c.Name))
                .ToList();

            // One batched query for all catalogues instead of one query per catalogue.
            PreloadFoldersToCatalog(AllowedCatalogs.Select(c => c.Id));
        }

        public User CurrentUser { get; private set; }
        public IList<CatalogRef> AllowedCatalogs { get; private set; }
        public FolderSettings FolderSettings { get; private set; }
        public DocPropsSettings DocPropsSettings { get; private set; }

        /// <summary>
        /// Returns the request-cached instance for this user, creating one on the first call per
        /// request. Falls back to a fresh (uncached) instance when reuse is disabled, there is no
        /// current user identity, or HttpContext.Current is unavailable.
        /// </summary>
        public static FolderBrowseContext ForCurrentRequest(User currentUser)
        {
            // Without a user id there is no key to cache under, so a fresh instance is returned
            // each time.
            if (currentUser == null || !currentUser.Id.HasValue)
                return Create(currentUser);

            HttpContext ctx = HttpContext.Current;
            // Outside a web request, or with reuse disabled by configuration, every call builds a
            // new context and reruns the catalog queries.
            if (ctx == null || ctx.Items == null || IsReuseDisabled())
                return Create(currentUser);

            String key = RequestItemKeyPrefix + currentUser.Id.Value.ToString("N");
            FolderBrowseContext cached = ctx.Items[key] as FolderBrowseContext;
            if (cached != null)
                return cached;

            FolderBrowseContext created = Create(currentUser);
            ctx.Items[key] = created;
            return created;
        }

        /// <summary>Fresh, uncached instance.</summary>
        public static FolderBrowseContext Create(User currentUser)
        {
            return new FolderBrowseContext(currentUser);
        }

        /// <summary>True when the DisableFolderBrowseContextReuse setting is present and "true".</summary>
        public static Boolean IsReuseDisabled()
        {
            String raw = ConfigurationManager.AppSettings[DisableSettingName];
            Boolean value;
            // Whitespace is trimmed and parsing ignores case. Missing or unparsable values leave
            // reuse enabled.
            return !String.IsNullOrWhiteSpace(raw) && Boolean.TryParse(raw.Trim(), out value) && value;
        }

        /// <summary>
        /// Per-catalogue folder-to-catalogue collection, loaded once per request.
        /// </summary>
        public Dravobex.ContentCentral.BusinessObjects.CatalogFolderToCatalogCollection GetFoldersToCatalog(Guid catalogId)
        {
            Dravobex.ContentCentral.BusinessObjects.CatalogFolderToCatalogCollection col;
            // Every allowed catalog is already present after preload, even ones with no rows.
            // Misses happen only for catalog ids outside the allowed list, and are then cached
            // too.
            if (_foldersToCatalog.TryGetValue(catalogId, out col))
                return col;

            // Preloaded for all allowed catalogues; this branch handles the cache-miss case.
            Catalog cat = new Catalog();
            cat.LoadByPrimaryKey(catalogId);
            Dravobex.ContentCentral.BusinessObjects.CatalogFolderToCatalogCollection loaded = cat.CatalogFolderToCatalogCollectionByCatalogId;
            _foldersToCatalog[catalogId] = loaded;
            return loaded;
        }

        /// <summary>
        /// Loads CatalogFolderToCatalog for all catalogues in one query and partitions by CatalogId,
        /// pre-populating the per-catalogue dictionary.
        /// </summary>
        private void PreloadFoldersToCatalog(IEnumerable<Guid> catalogIds)
        {
            // Materialised once because the sequence is enumerated for the query and again for the
            // loop.
            List<Guid> ids = catalogIds.ToList();
            // With no allowed catalogs the batch query is skipped and the dictionary stays empty.
            if (ids.Count == 0)
                return;

            Dravobex.ContentCentral.BusinessObjects.CatalogFolderToCatalogCollection all = new Dravobex.ContentCentral.BusinessObjects.CatalogFolderToCatalogCollection();
            all.LoadByCatalogIds(ids);

            // Rows with a null CatalogId cannot be assigned to a catalog and are skipped.
            Dictionary<Guid, List<CatalogFolderToCatalog>> byCatalog = all
                .Where(x => x.CatalogId.HasValue)
                .GroupBy(x => x.CatalogId.Value)
                .ToDictionary(g => g.Key, g => g.ToList());

            foreach (Guid id in ids)
            {
                // Duplicate ids in the input are stored once.
                if (_foldersToCatalog.ContainsKey(id))
                    continue;

                // Each catalog gets a collection even when no rows matched. An empty one is
                // cached, so a later lookup does not reload it.
                Dravobex.ContentCentral.BusinessObjects.CatalogFolderToCatalogCollection col = new Dravobex.ContentCentral.BusinessObjects.CatalogFolderToCatalogCollection();
                List<CatalogFolderToCatalog> rows;
                if (byCatalog.TryGetValue(id, out rows))
                {
                    foreach (CatalogFolderToCatalog r in rows)
                        col.AttachEntity(r);
                }

                _foldersToCatalog[id] = col;
            }
        }

        public sealed class CatalogRef
        {
            public CatalogRef(Guid id, String name)
            {
                Id = id;
                Name = name;
            }

            public Guid Id { get; private set; }
            public String Name { get; private set; }
        }
    }
}
