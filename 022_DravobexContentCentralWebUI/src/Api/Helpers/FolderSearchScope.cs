using System;
using System.Linq;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Api.Helpers
{
    /// <summary>
    /// A search limited to one folder (with its subfolders) of a catalog the user may search. The
    /// canonical path ends with a backslash, so it is a prefix of the DocFolder of every document
    /// inside the folder. A folder id that names only a catalog limits the search to that catalog
    /// and has no path.
    /// </summary>
    public sealed class FolderSearchScope
    {
        private FolderSearchScope(Guid catalogId, string canonicalPath)
        {
            CatalogId = catalogId;
            CanonicalPath = canonicalPath;
        }

        public Guid CatalogId { get; private set; }
        public string CanonicalPath { get; private set; }

        /// <summary>
        /// Resolves a React folder id (catalogId|base64 path, or a catalog id). Fails when the id
        /// is malformed, the catalog is not one the user may search, or the path lies outside the
        /// catalog's folders.
        /// </summary>
        public static bool TryResolve(User user, string folderId, out FolderSearchScope scope)
        {
            scope = null;
            if (user == null || !user.Id.HasValue)
                return false;
            if (!DocumentMapper.ParseFolderId(folderId, out var catalogId, out var folderPath))
                return false;

            var catalogs = new CatalogCollection();
            catalogs.LoadCatalogsByMembershipAndOptionalPermission(user, "AllowDocSearch",
                new XmlKeyedSection.FolderSettings().CheckCreatedByWhenLoadingCatalogList);
            if (!catalogs.Cast<Catalog>().Any(catalog => catalog.Id.HasValue && catalog.Id.Value == catalogId))
                return false;

            if (string.IsNullOrWhiteSpace(folderPath))
            {
                scope = new FolderSearchScope(catalogId, null);
                return true;
            }
            if (!DocumentMapper.CatalogOwnsPath(catalogId, folderPath))
                return false;
            scope = new FolderSearchScope(catalogId, Canonicalize(folderPath));
            return true;
        }

        /// <summary>
        /// True when the folder lies inside this scope; a catalog-only scope contains every folder.
        /// </summary>
        public bool ContainsPath(string folder)
        {
            if (CanonicalPath == null)
                return true;
            return !string.IsNullOrEmpty(folder)
                && Canonicalize(folder).StartsWith(CanonicalPath, StringComparison.OrdinalIgnoreCase);
        }

        private static string Canonicalize(string folder)
        {
            return folder.Trim().Replace('/', '\\').TrimEnd('\\') + "\\";
        }
    }
}
