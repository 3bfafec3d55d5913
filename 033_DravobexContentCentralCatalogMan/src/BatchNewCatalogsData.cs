/*
 * Collects the settings for creating catalogs in a batch from one template catalog. Assigning
 * CatalogTemplate drives everything else. It stamps a new TemplateSelectionInstance and derives
 * base folders from the template's index path and first catalog folder. It copies the template's
 * folder-based capture jobs and resets every user and group option to its default. Anything set on
 * those fields before a template is assigned is therefore discarded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.NetExt.Data;

namespace Dravobex.ContentCentral.CatalogManager
{
    internal class BatchNewCatalogsData
    {
        private Catalog _catalogTemplate;

        /// <summary>
        /// Stays Guid.Empty until the first template assignment. After that it changes on every
        /// assignment, including reassigning the same catalog.
        /// </summary>
        public Guid TemplateSelectionInstance = Guid.Empty;

        public CreateUserGroupOption CreateUserGroup;
        public string LoadFilePath = "";
        public bool AllowUserProfileUpdate;
        public bool AllowUserPasswordChange;
        public DocTypePermission CreatedUserPermissions;
        public SortableBindingList<Group> AddCreatedUserToGroups;
        public DocTypePermission CreatedGroupPermissions;
        public SortableBindingList<User> AddUsersToCreatedGroup;
        public SortableBindingList<User> AddExistingUsersToCatalog;
        public Dictionary<User, DocTypePermission> AddExistingUsersToDocTypePermissions;
        public SortableBindingList<Group> AddExistingGroupsToCatalog;
        public Dictionary<Group, DocTypePermission> AddExistingGroupsToDocTypePermissions;

        public string IndexLocationBaseFolder = "";
        public string DocAndCaptureBaseFolder = "";
        /// <summary>
        /// Replaced with a new collection each time CatalogTemplate is set.
        /// </summary>
        public CaptureJobCollection CaptureJobBaseFolders = new CaptureJobCollection();

        internal BatchNewCatalogsData()
        {
        }

        public Catalog CatalogTemplate
        {
            get
            {
                return _catalogTemplate;
            }
            set
            {
                TemplateSelectionInstance = Guid.NewGuid();
                _catalogTemplate = value;
                // For example, an IndexPath of D:\Index\CatA gives D:\Index.
                IndexLocationBaseFolder = GetParentFolder(_catalogTemplate.IndexPath);

                // Only the first catalog folder is used. With no folders, DocAndCaptureBaseFolder
                // keeps whatever value it already had.
                if (_catalogTemplate.CatalogFolderToCatalogCollectionByCatalogId.Count > 0)
                {
                    DocAndCaptureBaseFolder = GetParentFolder(_catalogTemplate.CatalogFolderToCatalogCollectionByCatalogId[0].Folder);
                }
                CaptureJobBaseFolders = new CaptureJobCollection();
                // Only capture jobs whose input source is Folder are copied. Each copy is a new
                // job from AddNew with its fields copied one by one, so it is not linked to the
                // template's job.
                foreach (DocType dt in _catalogTemplate.DocTypeCollectionByCatalogId)
                {
                    foreach (CaptureJob cj in dt.CaptureJobCollectionByDocTypeId)
                    {
                        if (cj.InputSourceEnum == CaptureInputSource.Folder)
                        {
                            CaptureJob tmpCaptureJob = CaptureJobBaseFolders.AddNew();
                            // DocTypeId is nullable on the source job, and .Value requires it to
                            // have a value.
                            tmpCaptureJob.DocTypeId = cj.DocTypeId.Value;
                            tmpCaptureJob.DescriptorTypeEnum = cj.DescriptorTypeEnum;
                            tmpCaptureJob.Enabled = cj.Enabled;
                            tmpCaptureJob.Folder = cj.Folder;
                            tmpCaptureJob.InputSourceEnum = cj.InputSourceEnum;
                            tmpCaptureJob.Name = cj.Name;
                            tmpCaptureJob.NoDescriptorSkipCodingQueue = cj.NoDescriptorSkipCodingQueue;
                            tmpCaptureJob.ProcessingTypeEnum = cj.ProcessingTypeEnum;
                        }
                    }
                }

                // Setup user group related params
                CreateUserGroup = CreateUserGroupOption.None;
                AllowUserProfileUpdate = false;
                AllowUserPasswordChange = false;
                // Created users and groups default to AllowDocSearch and AllowDocView set true. In
                // each permission object AddNew runs before the flags are set, and the user and
                // group blocks keep the same order.
                CreatedUserPermissions = new DocTypePermission();
                CreatedUserPermissions.AddNew();
                CreatedUserPermissions.AllowDocSearch = true;
                CreatedUserPermissions.AllowDocView = true;
                AddCreatedUserToGroups = new SortableBindingList<Group>();
                CreatedGroupPermissions = new DocTypePermission();
                CreatedGroupPermissions.AddNew();
                CreatedGroupPermissions.AllowDocSearch = true;
                CreatedGroupPermissions.AllowDocView = true;
                AddUsersToCreatedGroup = new SortableBindingList<User>();
                AddExistingUsersToCatalog = new SortableBindingList<User>();
                AddExistingUsersToDocTypePermissions = new Dictionary<User, DocTypePermission>();
                AddExistingGroupsToCatalog = new SortableBindingList<Group>();
                AddExistingGroupsToDocTypePermissions = new Dictionary<Group, DocTypePermission>();
            }
        }

        /// <summary>
        /// Returns the parent directory of folderPath, or folderPath unchanged when
        /// Directory.GetParent returns null, as it does for a root such as C:\. With a trailing
        /// separator, D:\Index\CatA\ gives D:\Index\CatA.
        /// </summary>
        private string GetParentFolder(string folderPath)
        {
            var result = folderPath;
            var parentFolder = Directory.GetParent(folderPath);
            if (parentFolder != null)
            {
                result = parentFolder.FullName;
            }

            return result;
        }
    }
}
