/*
 * Builds the folder tree a user may browse across document catalogs, one page at a time.
 * Construction takes the browse context's allowed catalogs, optionally narrowed to one catalog by
 * id or by name, and creates a root node for each catalog that has at least one mapped folder.
 * GetSubFolderInfos expands any node into child nodes. GetChildFromQueryString walks down a path
 * given as d1, d2, … query keys, and GetOnlyFoldersThatShouldBeShown filters nodes through
 * CatalogBrowser's visibility rules. The loaded folder tree, the two permission caches and the
 * administrator flag are held on the instance and passed into CatalogBrowser on each call. The
 * static members check rename and create rights and throw on failure.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Web;
using Dravobex.ContentCentral.BusinessObjects;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.WebUI.FolderBrowser
{
    public class FolderBrowserHelper
    {
        /// <summary>
        /// Catalog root nodes keyed by catalog name, filled once in Initialize; a catalog with no
        /// mapped folders gets no entry.
        /// </summary>
        private FolderInfoHierarchy _catalogFolderInfos;
        private FolderBrowseContext _context;
        private DocumentFolderCollection _subFoldersAndAllParentFolders;  //This is only going to return the tree up to restricted folder limited by the catalog
        private User _currentUser;
        private int _pageNumber;
        /// <summary>
        /// Page size used with the 1-based _pageNumber when paging a catalog's top folders or
        /// querying sub folders.
        /// </summary>
        private int _pageSize;
        private Guid? _restrictToCatalogId;
        private string _restrictToCatalogName;
        private XmlKeyedSection.FolderSettings _folderSettings;
        private XmlKeyedSection.DocPropsSettings _docPropsSettings;
        /// <summary>
        /// Null until ResolveAdminForFolderVisibility first needs the answer, so IsAdministrator is
        /// asked at most once per instance.
        /// </summary>
        private bool? _currentUserIsAdministratorCache;
        
        /// <summary>
        /// This dictionary and _creatorPermissionCache are passed by ref to
        /// CatalogBrowser.ShouldShowFolder, so their contents carry over between visibility checks
        /// made by this instance.
        /// </summary>
        private Dictionary<Guid, DocTypePermission> _docTypePermissionCache = new Dictionary<Guid, DocTypePermission>();
        private Dictionary<Guid, DocTypePermission> _creatorPermissionCache = new Dictionary<Guid, DocTypePermission>();

        public FolderBrowserHelper(User currentUser, int pageNumber, int pageSize, string restrictToCatalogName) : this(currentUser, pageNumber, pageSize, restrictToCatalogName, null) { }

        /// <summary>
        /// Restricts by catalog name; _restrictToCatalogId stays null, so Initialize matches the
        /// name case-insensitively, and a null or empty name means no restriction.
        /// </summary>
        public FolderBrowserHelper(User currentUser, int pageNumber, int pageSize, string restrictToCatalogName, FolderBrowseContext context)
        {
            this._currentUser = currentUser;
            this._pageNumber = pageNumber;
            this._pageSize = pageSize;
            this._restrictToCatalogName = restrictToCatalogName;
            Initialize(context);
        }

        public FolderBrowserHelper(User currentUser, int pageNumber, int pageSize, Guid? restrictToCatalogId) : this(currentUser, pageNumber, pageSize, restrictToCatalogId, null) { }

        /// <summary>
        /// Restricts by catalog id. A null id means no restriction, and an id matching none of the
        /// allowed catalogs loads no catalogs at all.
        /// </summary>
        public FolderBrowserHelper(User currentUser, int pageNumber, int pageSize, Guid? restrictToCatalogId, FolderBrowseContext context)
        {
            this._currentUser = currentUser;
            this._pageNumber = pageNumber;
            this._pageSize = pageSize;
            this._restrictToCatalogId = restrictToCatalogId;
            Initialize(context);
        }

        /// <summary>
        /// This will set the common state and details about each catalog being browsed.
        /// </summary>
        private void Initialize(FolderBrowseContext context)
        {
            // Without an explicit context, one is built for the current request and user; the
            // folder and doc-props settings are then read from it.
            _context = context ?? FolderBrowseContext.ForCurrentRequest(_currentUser);
            _folderSettings = _context.FolderSettings;
            _docPropsSettings = _context.DocPropsSettings;
            IEnumerable<FolderBrowseContext.CatalogRef> catalogsToLoad = _context.AllowedCatalogs;
            // The id check runs first, so an id restriction wins over a name; neither constructor
            // sets both.
            if (_restrictToCatalogId.HasValue) // Restricted to a specific catalog
            {
                var onlyCatalog = _context.AllowedCatalogs.FirstOrDefault(x => x.Id == _restrictToCatalogId.Value);
                catalogsToLoad = onlyCatalog != null ? new[] { onlyCatalog } : Enumerable.Empty<FolderBrowseContext.CatalogRef>();
            }
            else if (!string.IsNullOrEmpty(_restrictToCatalogName))
            {
                var onlyCatalog = _context.AllowedCatalogs.FirstOrDefault(x =>
                    _restrictToCatalogName.Equals(x.Name, StringComparison.InvariantCultureIgnoreCase));
                catalogsToLoad = onlyCatalog != null ? new[] { onlyCatalog } : Enumerable.Empty<FolderBrowseContext.CatalogRef>();
            }

            // Materialised once so that Count can size the hierarchy and the same catalogs are
            // then enumerated.
            var catalogs = catalogsToLoad.ToList();
            _catalogFolderInfos = new FolderInfoHierarchy(catalogs.Count);
            foreach (var catalogRef in catalogs)
            {
                var folderToCatalogs = GetFoldersToCatalogFromCache(catalogRef.Id);
                // Catalogs with zero mapped folders are skipped entirely and never appear as
                // browse roots.
                if (folderToCatalogs.Count >= 1)
                {
                    var catFol = FolderInfo.CreateFromNotEncrypted(catalogRef.Name, catalogRef.Id, true, false, "", 0);
                    _catalogFolderInfos.Add(catalogRef.Name, catFol);

                    // With exactly one mapped folder, the catalog node doubles as that folder:
                    // FullPath and depth come from it, so browsing starts inside it. With several,
                    // FullPath stays empty and GetSubFolderInfos lists the mapped folders as
                    // children.
                    if (folderToCatalogs.Count == 1)
                    {
                        catFol.IsFolderRoot = true;
                        catFol.FullPath = folderToCatalogs[0].Folder;
                        catFol.FolderDepth = DocumentFolder.GetFolderDepth(folderToCatalogs[0].Folder);
                    }
                }
            }
        }

    public FolderBrowseContext BrowseContext { get { return _context; } }
        public FolderInfoHierarchy CatalogFolderInfos { get { return _catalogFolderInfos; } }

        /// <summary>
        /// Descends from childNode one level per query key d1, d2, d3 and so on, stopping at the
        /// first missing key. For ?d1=Finance&amp;d2=Reports it finds "Finance" among childNode's
        /// children (case-insensitive on LastFolder), then "Reports" among Finance's children, and
        /// returns the Reports node.
        /// </summary>
        public FolderInfo GetChildFromQueryString(FolderInfo childNode, NameValueCollection queryString)
        {
            int folderNumber = 1;
            string queryStringKey = "d" + folderNumber.ToString("D");

            while (queryString[queryStringKey] != null)
            {
                var folderName = queryString[queryStringKey];
                // Children are fetched with unlimited depth, so the shared
                // _subFoldersAndAllParentFolders tree is not passed in for this lookup.
                List<FolderInfo> children = GetSubFolderInfos(childNode, true);
                int childIndex = children.FindIndex(fi => string.Compare(fi.LastFolder, folderName, StringComparison.InvariantCultureIgnoreCase) == 0);
                FolderInfo selectedChild = null;
                // An unknown name ends the walk and returns the deepest node reached so far.
                if (childIndex == -1)
                    break;
                else
                {
                    var paths = children.Select(f => f.FullPath).ToList();
                    // Access maps are built once for all siblings; each child is then checked
                    // against them, and only the requested child's result is kept.
                    var folderAccessByPath = CatalogBrowser.BuildFolderAccessMap(paths, _currentUser,
                        _docPropsSettings, ResolveAdminForFolderVisibility());
                    var creatorAccessByPath = CatalogBrowser.BuildFolderCreatorAccessMap(paths, _currentUser, _folderSettings);
                    for (var i = 0; i < children.Count; i++)
                    {
                        var child = children[i];
                        var validatedChild = VerifyPermissionAndReturnNode(child, folderAccessByPath, creatorAccessByPath);
                        if (i == childIndex)
                            selectedChild = validatedChild;
                    }
                }

                // If the requested child fails the visibility check, childNode stays put and the
                // next key is looked up under the same parent.
                if (selectedChild != null)
                    childNode = selectedChild;
                folderNumber++;
                queryStringKey = "d" + folderNumber.ToString("D");
            }

            return childNode;
        }

        /// <summary>
        /// Returns the node unchanged when CatalogBrowser.ShouldShowFolder allows it, otherwise
        /// null. Both maps are optional; the shared tree and caches go in by ref, so the call can
        /// update them.
        /// </summary>
        private FolderInfo VerifyPermissionAndReturnNode(FolderInfo nodeInfo, Dictionary<string, bool> folderAccessByPath = null,
            Dictionary<string, bool> folderCreatorAccessByPath = null)
        {
            if (!CatalogBrowser.ShouldShowFolder(nodeInfo.FullPath, ref _subFoldersAndAllParentFolders,
                    ref _creatorPermissionCache, ref _docTypePermissionCache, _currentUser, _docPropsSettings,
                    _folderSettings, ResolveAdminForFolderVisibility(), folderAccessByPath, folderCreatorAccessByPath, null))
            {
                return null;
            }

            return nodeInfo;
        }

        private bool ResolveAdminForFolderVisibility()
        {
            // The administrator flag only matters when folders are hidden for lack of visible
            // files and the permission-limiting field is enabled; otherwise false is returned
            // without asking the user object.
            if (!_docPropsSettings.HideFolderWhenNoVisibleFilesWithin || !_docPropsSettings.EnableFieldForLimitingPermissions)
                return false;
            if (!_currentUserIsAdministratorCache.HasValue)
                _currentUserIsAdministratorCache = _currentUser.IsAdministrator();
            return _currentUserIsAdministratorCache.Value;
        }

        /// <summary>
        /// Calls GetFoldersToCatalog for each id and discards the results. The calls matter only
        /// for whatever the context keeps from them, so that later per-catalog lookups go through
        /// the same context.
        /// </summary>
        public void LoadFoldersToCatalogToCache(IEnumerable<Guid> catalogIds)
        {
            foreach (var id in catalogIds) {
                _context.GetFoldersToCatalog(id);
            }
        }

        public CatalogFolderToCatalogCollection GetFoldersToCatalogFromCache(Guid catalogId)
        {
            return _context.GetFoldersToCatalog(catalogId);
        }

        /// <summary>
        /// Lists the children of parent as new nodes and never applies visibility rules; callers
        /// filter with GetOnlyFoldersThatShouldBeShown or VerifyPermissionAndReturnNode. Null or
        /// empty mappings for a catalog root give an empty list.
        /// </summary>
        public List<FolderInfo> GetSubFolderInfos(FolderInfo parent, bool getUnlimitedDepthForQuickLink)
        {
            var subFolderInfos = new List<FolderInfo>();
            if (parent.IsCatalogRoot)   //We know this is a catalog root and only have the catalog id - we need to get the starting tree
            {
                //Get the Top Level folder of the given catalog
                var catalogToFolders = GetFoldersToCatalogFromCache(parent.CatalogId);
                if (catalogToFolders != null)
                {
                    if (catalogToFolders.Count > 1)
                    {
                        // Top folders are sorted by path and paged 1-based: page 2 with size 10
                        // skips 10 and takes items 11–20. A page number of 0 or less makes the
                        // skip count non-positive, so nothing is skipped.
                        var pagedTopFolders = catalogToFolders.OrderBy(x => x.Folder).Skip((_pageNumber - 1)*_pageSize).Take(_pageSize);

                        foreach (var topFolder in pagedTopFolders)
                        {
                            // These nodes are marked with the fourth flag set and take their depth
                            // from the parent's FullPath, not from topFolder.Folder.
                            subFolderInfos.Add(FolderInfo.CreateFromNotEncrypted(
                                parent.CatalogName, parent.CatalogId, false, true, topFolder.Folder,
                                DocumentFolder.GetFolderDepth(parent.FullPath)));
                        }
                    }
                    else if (catalogToFolders.Count == 1)
                    {
                        // Any failure while querying or combining paths is swallowed, so the
                        // caller gets an empty or partly filled list instead of an exception.
                        try
                        {
                            IEnumerable<string> folders;
                            if (getUnlimitedDepthForQuickLink)
                            {
                                // For quick links an unlimited-depth result is loaded into a
                                // local, so the paged tree held in _subFoldersAndAllParentFolders
                                // is not replaced by it.
                                var throwAwayCache = (DocumentFolderCollection) null;
                                //Query the database
                                folders = CatalogBrowser.GetFoldersFromCache(ref throwAwayCache, catalogToFolders[0].Folder,
                                    getUnlimitedDepthForQuickLink, _pageNumber, _pageSize)
                                    .GetSubFoldersFromTree(catalogToFolders[0].Folder); //This should be all children.
                            }
                            else
                            {
                                //Query the database
                                folders = CatalogBrowser.GetFoldersFromCache(ref _subFoldersAndAllParentFolders,
                                    catalogToFolders[0].Folder, getUnlimitedDepthForQuickLink, _pageNumber, _pageSize)
                                    .GetSubFoldersFromTree(catalogToFolders[0].Folder); //This should be all children.
                            }

                            foreach (string folder in folders)
                            {
                                // GetSubFoldersFromTree yields names relative to the mapped
                                // folder; combining them with it gives the full path and depth
                                // stored on each node.
                                var fullPath = System.IO.Path.Combine(catalogToFolders[0].Folder, folder);
                                subFolderInfos.Add(FolderInfo.CreateFromNotEncrypted(parent.CatalogName, parent.CatalogId,
                                    false, false, fullPath, DocumentFolder.GetFolderDepth(fullPath)));
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
            else
            {
                // Same query as the single-mapping case, but rooted at the parent's own FullPath;
                // errors are likewise swallowed.
                try
                {
                    IEnumerable<string> folders;
                    if (getUnlimitedDepthForQuickLink)
                    {
                        var throwAwayCache = (DocumentFolderCollection) null;
                        //Query the database
                        folders = CatalogBrowser.GetFoldersFromCache(ref throwAwayCache, parent.FullPath,
                            getUnlimitedDepthForQuickLink, _pageNumber, _pageSize)
                            .GetSubFoldersFromTree(parent.FullPath); //This should be all children.
                    }
                    else
                    {
                        //Query the database
                        folders = CatalogBrowser.GetFoldersFromCache(ref _subFoldersAndAllParentFolders, parent.FullPath,
                            false, _pageNumber, _pageSize).GetSubFoldersFromTree(parent.FullPath); //This should be all children.
                    }
                    foreach (string folder in folders)
                    {
                        var fullPath = System.IO.Path.Combine(parent.FullPath, folder);
                        subFolderInfos.Add(FolderInfo.CreateFromNotEncrypted(parent.CatalogName, parent.CatalogId, false,
                            false, fullPath, DocumentFolder.GetFolderDepth(fullPath)));
                    }

                }
                catch
                {
                }
            }
            return subFolderInfos;
        }

        /// <summary>
        /// Returns the loaded folder entity if any using the specified full path, otherwise null.
        /// </summary>
        /// <param name="fullPath"></param>
        /// <returns></returns>
        public DocumentFolder GetLoadedFolderEntity(string fullPath)
        {
            // Only the non-quick-link calls pass this field by ref, so it stays null until one of
            // those, or ShouldShowFolder, assigns it.
            if (_subFoldersAndAllParentFolders == null)
                return null;
            return _subFoldersAndAllParentFolders.GetFolderEntityFromTree(fullPath);
        }

        /// <summary>
        /// Runs lazily as an iterator: the access maps are built when enumeration starts, not when
        /// the method is called, and enumerating twice rebuilds them and repeats every check. Nodes
        /// keep their input order.
        /// </summary>
        public IEnumerable<FolderInfo> GetOnlyFoldersThatShouldBeShown(List<FolderInfo> fiList)
        {
            var paths = fiList.Select(f => f.FullPath).ToList();
            var folderAccessByPath = CatalogBrowser.BuildFolderAccessMap(paths, _currentUser, _docPropsSettings,
                ResolveAdminForFolderVisibility());
            var creatorAccessByPath = CatalogBrowser.BuildFolderCreatorAccessMap(paths, _currentUser, _folderSettings);
            foreach (var fi in fiList)
                if (CatalogBrowser.ShouldShowFolder(fi.FullPath, ref _subFoldersAndAllParentFolders,
                        ref _creatorPermissionCache, ref _docTypePermissionCache, _currentUser, _docPropsSettings,
                        _folderSettings, ResolveAdminForFolderVisibility(), folderAccessByPath, creatorAccessByPath, null))
                    yield return fi;
        }
        public static string GetFolderBrowserItemName(DocumentVersionFileCB dvfcb)
        {
            //Thie mehtod is to simply provide old consumers (like the aspx framework) a method to get the right File BaseName and not OriginalTempFileBaseName field.
            return dvfcb.BaseName;
        }

        /// <summary>
        /// Renaming needs AllowDocEdit or AllowDocMetaEdit on at least one doc type in the node's
        /// catalog; otherwise a plain Exception carrying the localized message is thrown.
        /// </summary>
        public static void EnsureUpdateFolderPermission(FolderInfo fi, User user)
        {
            if (user.HasSpecifiedPermissionForAnyDocTypeInCatalog("AllowDocEdit", fi.CatalogId, false) == false
                && user.HasSpecifiedPermissionForAnyDocTypeInCatalog("AllowDocMetaEdit", fi.CatalogId, false) == false)
                throw new Exception(Properties.Resources.folderbrowser_addedit_RenameFolderFailedNoPermission);
        }

        /// <summary>
        /// Creating accepts any one of AllowDocAdd, AllowDocEdit or AllowDocMetaEdit in the node's
        /// catalog, one more right than renaming accepts; otherwise it throws.
        /// </summary>
        public static void EnsureCreateFolderPermission(FolderInfo fi, User user)
        {
            if (user.HasSpecifiedPermissionForAnyDocTypeInCatalog("AllowDocAdd", fi.CatalogId, false) == false
                && user.HasSpecifiedPermissionForAnyDocTypeInCatalog("AllowDocEdit", fi.CatalogId, false) == false
                && user.HasSpecifiedPermissionForAnyDocTypeInCatalog("AllowDocMetaEdit", fi.CatalogId, false) == false)
                throw new Exception(Properties.Resources.folderbrowser_addedit_CreateFolderFailedNoPermission);
        }
    }
}
