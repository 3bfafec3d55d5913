/*
 * Presenter for the administrator-only folder properties dialog. The constructor reads an
 * encrypted folder path from the form data. It starts a background purge of old folder-properties
 * sessions, checks admin rights, decrypts the path and records a new session row. It then loads
 * the catalogue and the DocumentFolder row, throwing a resource-text exception at the first
 * failure. On the initial render it fills the view and sets the extra form data posted by the
 * confirm button. On the Ajax confirm, Ajax_GetContent saves the view's settings to the folder,
 * and optionally to all subfolders, then returns scripts that hide the action box and reload the
 * page.
 */
using System;
using System.Collections.Specialized;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.NetExt.IO;
using Dravobex.ContentCentral.WebUI.Base.Utility;

namespace Dravobex.ContentCentral.WebUI.FolderBrowser
{
    using Dravobex.ContentCentral.WebUI.Properties;
    public class FolderPropertiesPresenter : LocalUserControlMaterialDesignPresenter
    {
        private FolderInfo _folderInfo;
        /// <summary>
        /// Both entities start empty and are filled in place during construction, so the later
        /// methods assume construction succeeded.
        /// </summary>
        private Catalog _catalog = new Catalog();
        private DocumentFolder _documentFolder = new DocumentFolder();
        private FolderPropertiesSession _folderPropertiesSession = new FolderPropertiesSession();

        public FolderPropertiesPresenter(FolderPropertiesView_I view, NameValueCollection formData = null, bool isAjax = false) : base(view, formData, isAjax)
        {
            // Assigned before initialisation because ManageCurrentItem and UpdateExistingItem read
            // the view through this property.
            _localView = view;
            string folderDataPath = InitializeAndReturnEncryptedDataPath(formData);
            // Only the initial render fills the view; here ContentItemId must have a value or
            // .Value throws.
            if (!isAjax)
            {
                _localView.AdditionalFormDataOnConfirmButtonClick = KeyValueUtility.GetFormDataForFolderEdit(folderDataPath, _localView.ContentItemId.Value);
                ManageCurrentItem(folderDataPath);
            }
        }

        private String InitializeAndReturnEncryptedDataPath(NameValueCollection formData)
        {
            String folderDataPath = KeyValueUtility.GetEncryptedChildFolderInfoFromCollection(formData);
            if (String.IsNullOrEmpty(folderDataPath))
                throw new Exception(Resources.exception_CannotLoadFolder);

            // The purge starts before the permission check, so it runs on every construction, even
            // one that later throws; its own exceptions are logged inside the thread method.
            System.Threading.ThreadStart job = new System.Threading.ThreadStart(CleanUpFolderProperySessionsInDB);
            System.Threading.Thread thread = new System.Threading.Thread(job);
            thread.Priority = System.Threading.ThreadPriority.BelowNormal;
            thread.Start();

            // Non-administrators are rejected before the encrypted path is decrypted or any
            // session row is written.
            EnsureUpdatePermissions();

            try
            {
                // Any decryption failure becomes the generic cannot-load-folder exception, and the
                // original exception is not kept.
                _folderInfo = FolderInfo.CreateFromEncrypted(folderDataPath);
            }
            catch
            {
                throw new Exception(Resources.exception_CannotLoadFolder);
            }

            // The returned session Id is discarded. This call also rejects a catalogue root that
            // is not a folder root, and a folder with no DocumentFolder row, before the catalogue
            // is loaded.
            CreateNewDocumentPropertiesSession(_folderInfo);

            if (!_catalog.LoadByPrimaryKey(_folderInfo.CatalogId))
                throw new Exception(Resources.exception_CannotLoadCatalog);

            if (!_documentFolder.LoadByFolder(_folderInfo.FullPath))
                throw new Exception(Resources.exception_CannotLoadDocType);

            return folderDataPath;
        }

        private void ManageCurrentItem(String folderDataPath)
        {
            _localView.DocTypeAssociationDataSource = new OnDemandComboBoxDocTypeDataSource(_currentUser, _catalog.Id, true);

            if (_documentFolder.DocTypeId.HasValue)
                _localView.SelectedDocTypeAssociation = new OnDemandComboBoxValue(_documentFolder.DocTypeId.ToString(), false);

            _localView.Catalog = _catalog.Name;

            // For a catalogue root the Folder field is left unset.
            if (!_folderInfo.IsCatalogRoot)
                _localView.Folder = PathUtility.GetLastFolderOrFile(_documentFolder.DocFolder, "");

            // Both flags are read with .Value, so the stored row must have them set.
            _localView.InheritSettings = _documentFolder.Inherit.Value;
            _localView.HideFolderIfNoViewPermission = _documentFolder.HideIfNoViewPermission.Value;
        }

        private void EnsureUpdatePermissions()
        {
            if (!_currentUser.IsAdministrator())
            {
                throw new Exception(Resources.folderbrowser_folderproperties_AdminsOnly);
            }
        }

        private Guid CreateNewDocumentPropertiesSession(FolderInfo fi)
        {
            if (fi.IsCatalogRoot && !fi.IsFolderRoot)
                throw new Exception(Resources.folderbrowser_folderproperties_ShowPropertiesFailedMultipleRoots);

            DocumentFolder df = new DocumentFolder();
            if (!df.LoadByFolder(fi.FullPath))
                throw new Exception(Resources.folderbrowser_folderproperties_ShowPropertiesFailedDoesNotExist);

            FolderPropertiesSession dps = new FolderPropertiesSession();
            dps.AddNew();
            dps.FolderInfoEncrypted = fi.FolderInfoEncrypted;
            dps.Save();
            
            return dps.Id.Value;
        }

        private void CleanUpFolderProperySessionsInDB()
        {
            try
            {
                DateTime time = DateTime.UtcNow;
                // The cutoff is 12 hours back in UTC: at 14:00 UTC, sessions older than 02:00 UTC
                // are deleted.
                time = time.Subtract(TimeSpan.FromHours(12));
                FolderPropertiesSessionCollection.DeleteOlderThan(time);
            }
            catch (Exception e)
            {
                Base.Utility.Utility.LogException(e);
            }
        }

        private void UpdateExistingItem()
        {
            bool inherit = _localView.InheritSettings;
            bool hideInheritPermissionStartLocation = _localView.HideFolderIfNoViewPermission;
            Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox.OnDemandComboBoxValue docTypeAssociationValue = _localView.SelectedDocTypeAssociation;
            // An empty DisplayText clears the association even when Value is non-empty.
            String docTypeId = (docTypeAssociationValue == null || String.IsNullOrEmpty(docTypeAssociationValue.DisplayText)) ? "" : docTypeAssociationValue.Value;
            Boolean applyToAllSubFolders = _localView.ApplyToAllSubFolders;

            // The folder and subfolder saves run in one scope, and Complete is reached only if
            // every save succeeds.
            using (DatabaseTransactionScope dts = new DatabaseTransactionScope())
            {
                _documentFolder.Inherit = inherit;
                // An empty id stores null; any other value must parse as a Guid, or the
                // constructor throws before Save.
                _documentFolder.DocTypeId = ((docTypeId == "") ? (Guid?)null : new Guid(docTypeId));
                _documentFolder.HideIfNoViewPermission = hideInheritPermissionStartLocation;
                _documentFolder.Save();

                if (applyToAllSubFolders)
                {
                    DocumentFolderCollection sub = DocumentFolderCollection.GetSubFolderEntities(_documentFolder.DocFolder, _documentFolder.FolderDepth.Value, true);
                    if (sub.Count > 0)
                    {
                        foreach (DocumentFolder d in sub)
                        {
                            // Subfolders take the values just assigned to the parent, so they
                            // match it exactly.
                            d.Inherit = _documentFolder.Inherit;
                            d.DocTypeId = _documentFolder.DocTypeId;
                            d.HideIfNoViewPermission = _documentFolder.HideIfNoViewPermission;
                        }

                        sub.Save();
                    }
                }

                dts.Complete();
            }
        }
        
        public override string Ajax_GetContent(string targetTypeOptional)
        {
            // The update runs first; if it throws, no hide or reload script is returned.
            UpdateExistingItem();

            return Core.Ajax_GetHideActionBoxScript()
                 + Core.Ajax_GetReloadCurrentPageScript();
        }

       /// <summary>
       /// The typed view, set once in the constructor.
       /// </summary>
       private FolderPropertiesView_I _localView { get; set; }
    }
}
