using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.ComponentModel;
using System.Xml.Serialization;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class DocumentFolder : esDocumentFolder
	{
        #region Private Members
		private DocumentVersionFileCollection _DocumentVersionFileCollectionByDocumentFolderId;
		private GridResultsFieldCollection _GridResultsFieldCollectionByDocumentFolderId;
		private WorkflowActionCollection _WorkflowActionCollectionByDocumentFolderId;
		private DocumentFolderQuery query;
        #endregion
        /// <summary>
        /// Trims the folder path, appends a trailing slash if missing, and loads the corresponding record.
        /// </summary>
        /// <param name="docFolder"></param>
        /// <returns></returns>
        public bool LoadByFolder(string docFolder)
        {
            // A null path is treated as empty, and an empty path gets no trailing slash, so it
            // matches only records whose DocFolder is "".
            string safeDocFolder = docFolder ?? string.Empty;
            safeDocFolder = safeDocFolder.Trim();
            // Stored folders always end in a backslash (see the DocFolder setter), so the lookup
            // value must too, or "C:\A" would never match "C:\A\".
            if(safeDocFolder.Length > 0 && !safeDocFolder.EndsWith(@"\"))
            {
                safeDocFolder += @"\";
            }
            var q = this.Query;
            q.Where(q.DocFolder.Equal(safeDocFolder));
            return q.Load();
        }
        /// <summary>
        /// If inside a transaction, we need to use an update lock before loading to prevent deadlocks,
        /// because updates/inserts of records with the same document folder would otherwise happen
        /// out of order in some circumstances.
        /// 
        /// A deadlock would occur without using the lock because each process would have a read lock
        /// on the folder table, and each would want the other's read-locked data to be changed to a new
        /// read-lock exclusive of the other, creating a deadlock.
        /// </summary>
        /// <param name="docFolder"></param>
        /// <returns></returns>
        private bool LoadByFolderForFileWrite(string docFolder)
        {
            var txnScope = esTransactionScope.GetCurrentTransactionScopeOption();
            // Outside a Required or RequiresNew transaction scope, no lock survives past the
            // statement, so the plain load is used.
            if (txnScope != esTransactionScopeOption.Required
                && txnScope != esTransactionScopeOption.RequiresNew)
            {
                return this.LoadByFolder(docFolder);
            }

            // replicates a subset of the exact same conditions used in LoadByFolder(docFolder)
            string safeDocFolder = (docFolder ?? string.Empty).Trim();
            if (safeDocFolder.Length > 0 && !safeDocFolder.EndsWith(@"\"))
            {
                safeDocFolder += @"\";
            }
            // The path travels as a parameter; only the table name from es.Source is concatenated
            // into the SQL text.
            esParameters parms = new esParameters();
            parms.Add("folderPath", safeDocFolder);
            string query = "SELECT * FROM [" + es.Source + "] ";
            // prefer repeatable read, but if nothing was found...
            if (Load(esQueryType.Text, query +
                "WITH (REPEATABLEREAD) " +
                "WHERE [DocFolder]=@folderPath", parms))
            {
                return true;
            }
            // ... use updlock as last resort
            return Load(esQueryType.Text, query +
                "WITH (UPDLOCK,HOLDLOCK) " +
                "WHERE [DocFolder]=@folderPath", parms);
        }
        /// <summary>
        /// New records start with no doc type, inherit their settings and are visible without view
        /// permission.
        /// </summary>
        public override void AddNew()
        {
            base.AddNew();
            // Going through the overriding setter stores "" rather than null. FolderDepth is left
            // unset for the empty path.
            this.DocFolder = ""; // trigger default null handling
            this.DocTypeId = null;
            this.Inherit = true;
            this.HideIfNoViewPermission = false;
        }
        /// <summary>
        /// Normalises every stored path: null or blank becomes "", and anything else is trimmed and
        /// ends in a backslash, e.g. " C:\A " becomes "C:\A\".
        /// </summary>
        public override string DocFolder
        {
            get { return base.DocFolder; }
            set
            {
                if (value == null)
                {
                    base.DocFolder = "";
                    return;
                }
                string trimmed = value.Trim();
                if(trimmed.Length < 1)
                {
                    base.DocFolder = "";
                    return;
                }
                if (!trimmed.EndsWith(@"\", StringComparison.InvariantCulture))
                    trimmed = trimmed + @"\";
                base.DocFolder = trimmed;
                // Depth is recomputed only for non-empty paths, so an empty DocFolder keeps
                // whatever FolderDepth it had.
                FolderDepth = GetFolderDepth(base.DocFolder);
            }
        }
        /// <summary>
        /// Needs a saved record, since Id.Value is read. One row with a non-null DocumentVersionId
        /// is enough to return true.
        /// </summary>
        public bool HasDocuments()
        {
            DocumentVersionFile dvf = new DocumentVersionFile();
            DocumentVersionFileQuery dvfq = dvf.Query;
            dvfq.es.Top = 1;
            dvfq.Select(dvfq.DocumentVersionId);
            dvfq.Where(dvfq.DocumentFolderId.Equal(Id.Value),
                dvfq.DocumentVersionId.IsNotNull());
            return dvfq.Load();
        }
        public DocumentFolder GetParent()
        {
            // Trailing separators are removed first, so the parent of "C:\A\B\" is looked up from
            // "C:\A\B".
            string parentPath = FilePath.GetDirectory(DocFolder.TrimEnd(new[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar }));
            DocumentFolder parent = new DocumentFolder();
            // Returns null when the parent has no record, which ends the inheritance walk in
            // GetEffectiveFolderProperties.
            return parent.LoadByFolder(parentPath) ? parent : null;
        }
        /// <summary>
        /// The properties of a <c>DocumentFolder</c> are sometimes "empty" (null) if it should inherit its properties from
        /// its parent folder. This method saves the user from having to traverse the folder hierarchy to find
        /// the actual properties by walking up the folder hierarchy and stopping when a parent folder is found
        /// that does not inherit its properties from its parent folder, returning a copy of that folder's properties.
        /// If no such folder is found, this folder is reloaded from the database.
        /// </summary>
        /// <returns></returns>
        public DocumentFolder GetEffectiveFolderProperties()
        {
            // The result is a detached copy; changing it does not change this folder or the
            // ancestor it was copied from.
            DocumentFolder result = new DocumentFolder();
            DocumentFolder ancestor = this;
            // The walk goes up one parent record at a time and stops at the first folder with
            // Inherit false or at a missing parent.
            while (ancestor != null && ancestor.Inherit.Value == true) // loop stops when ancestor is null or does not inherit
            {
                ancestor = ancestor.GetParent(); // loop continues from the parent of the current ancestor
            }
            if (ancestor != null) 
            {
                result.Id = ancestor.Id;
                result.DocFolder = ancestor.DocFolder;
                result.Inherit = ancestor.Inherit;
                result.DocTypeId = ancestor.DocTypeId;
                result.HideIfNoViewPermission = ancestor.HideIfNoViewPermission;
            }
            else if (this.Id != null)
            {
                // No non-inheriting ancestor was found, so this folder's own stored values are
                // returned. An unsaved folder gives an empty object.
                result.LoadByPrimaryKey(this.Id.Value);
            }
            return result;
        }
        /// <summary>
        /// Adds records for a folder path and each of its ancestors that do not exist yet and returns the
        /// <c>DocumentFolder</c> object of the deepest folder.
        /// 
        /// Folders listed by the DocType tracker are assigned the tracker's DocType Id and do not inherit;
        /// newly added ones are also hidden if the user has no view permission.
        /// </summary>
        public static DocumentFolder AddFolderAndParents(string folderPath, DocTypeFolderBuildItemCollection.FolderBuilderDocTypeTracker folderTracker)
        {
            // Null or empty input creates nothing and returns null.
            if (string.IsNullOrEmpty(folderPath)) return null;
            string rootPath = Path.GetPathRoot(folderPath);
            // Trailing separators are removed so the first segment peeled below is the deepest
            // folder name and not an empty one.
            folderPath = folderPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            // tokenize the path
            string remaining = folderPath;
            // folderPath is rebuilt below by peeling segments off the end and prepending them,
            // with trailing dots trimmed from each step.
            folderPath = "";
            do
            {
                remaining = remaining.TrimEnd('.'); // avoid matching dots when getting path root of unc
                string lastFolder = FilePath.GetDirectory(remaining);
                if (!string.IsNullOrEmpty(lastFolder))
                {
                    folderPath = remaining.Substring(lastFolder.Length) + folderPath;
                }
                else
                {
                    // The segment with no parent is the root, and it ends the rebuild.
                    folderPath = remaining + folderPath;
                    break;
                }
                remaining = lastFolder;
            } while (true);
            // add to the database every document folder if it doesn't exist, starting at the deepest folder
            DocumentFolderCollection dfc = new DocumentFolderCollection();
            // The loop walks from the deepest folder up to the root, checking one path per
            // iteration.
            remaining = folderPath;
            do
            {
                // -1 means this path is not listed by the tracker, so its record keeps or gets the
                // default settings.
                int docTypeIndex = -1;
                if (folderTracker != null)
                {
                    docTypeIndex = folderTracker.DocTypeFolders.FindIndex(
                        delegate(string toCheck) { return (string.Compare(toCheck, remaining, StringComparison.InvariantCultureIgnoreCase) == 0); });
                }
                DocumentFolder df = new DocumentFolder();
                // Inside a transaction this takes locks, so two writers adding the same folder are
                // serialised instead of both inserting it.
                if (!df.LoadByFolderForFileWrite(remaining))
                {
                    DocumentFolder addedFolder = dfc.AddNew();
                    addedFolder.DocFolder = remaining;
                    if (docTypeIndex > -1)
                    {
                        addedFolder.DocTypeId = folderTracker.DocTypeId.Value;
                        addedFolder.HideIfNoViewPermission = true;
                        addedFolder.Inherit = false;
                    }
                }
                else if(docTypeIndex > -1 && (df.DocTypeId != folderTracker.DocTypeId || df.Inherit != false))
                {
                    // Attaching puts the loaded record into the batch, so the single Save below
                    // writes both the inserts and these updates.
                    DocumentFolder modifiedFolder = dfc.AttachEntity(df);
                    modifiedFolder.DocTypeId = folderTracker.DocTypeId.Value;
                    modifiedFolder.Inherit = false;
                }
                // Stops once the path has shrunk to the length of the root from Path.GetPathRoot,
                // so the root itself is checked but nothing above it.
                if (remaining.Length == rootPath.Length)
                {
                    break;
                }
                remaining = FilePath.GetDirectory(remaining);
            } while (true);
            // All new and changed records are saved in one call, after the walk.
            if (dfc.Count > 0) dfc.Save();
            // return the deepest folder
            DocumentFolder result = new DocumentFolder();
            // The deepest folder is reloaded so the returned object carries its saved Id. It is
            // null if no record could be loaded.
            return (result.LoadByFolderForFileWrite(folderPath)) ? result : null;
        }
        /// <summary>
        /// Gets the number of non-empty segments in the folder path, counting one more for UNC paths.
        /// </summary>
        /// <param name="folderPath"></param>
        /// <returns></returns>
        public static int GetFolderDepth(string folderPath)
        {
            if (folderPath.Contains(Path.DirectorySeparatorChar.ToString()))
            {
                if (folderPath.StartsWith(@"\\")) // unc path
                {
                    // The two leading backslashes produce only empty entries, so the extra 1
                    // stands for them.
                    return 1 + folderPath.Split(new char[] { Path.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries).Length;
                }
                else return folderPath.Split(new char[] { Path.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries).Length;
            }
            // Paths with both separator kinds are counted by the primary separator alone.
            if (folderPath.Contains(Path.AltDirectorySeparatorChar.ToString()))
            {
                return folderPath.Split(new char[] { Path.AltDirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries).Length;
            }
            return 0;
        }
        /// <summary>
        /// Deletes the folder of a deleted file if it is empty. If <c>processSubfolders</c> is true,
        /// empty folders below it are deleted recursively first.
        /// 
        /// If <c>optionalDocTypeIdToRemoveEmptyAncestors</c> is specified, then the empty ancestor folders are removed
        /// as well, up to the deepest catalog folder of that doctype containing the folder.
        /// </summary>
        /// <param name="deletedFilePath"></param>
        /// <param name="processSubfolders"></param>
        /// <param name="optionalDocTypeIdToRemoveEmptyAncestors"></param>
        /// <param name="ignoreSystemSetting"></param>
        public static void DeleteEmptyFolderByDeletedFile(string deletedFilePath, bool processSubfolders, Guid? optionalDocTypeIdToRemoveEmptyAncestors = null, bool ignoreSystemSetting = false)
        {
            string folder = FilePath.GetDirectory(deletedFilePath);
            DeleteEmptyFolder(folder, processSubfolders, ignoreSystemSetting, optionalDocTypeIdToRemoveEmptyAncestors);
        }
        public static void DeleteEmptyFolder(string docFolder, bool processSubfolders, bool ignoreSystemSetting = false, Guid? optionalDocTypeIdToRemoveEmptyAncestors = null)
        {
            // Unless the caller overrides it, nothing is deleted when the folder settings have
            // DeleteEmpty turned off.
            if (!ignoreSystemSetting)
            {
                var fs = new XmlKeyedSection.FolderSettings();
                if (!fs.DeleteEmpty) return;
            }
            DocumentFolder df = new DocumentFolder();
            // A folder with workflow actions is kept even when empty. A folder with no record
            // skips this check and can still be deleted.
            if (df.LoadByFolder(docFolder) && WorkflowActionCollection.GetCountByDocumentFolder(df.Id.Value) > 0)
                // Case: don't delete folders that a user has been working in prior to first save of file (hence df.LoadByFolder, rather than !df.LoadByFolder)
                return;
            if (processSubfolders)
            {
                // Errors while cleaning subfolders are swallowed so the folder itself and its
                // ancestors are still processed.
                try
                {
                    // first, delete physical only folders
                    System.IO.DirectoryInfo di = new DirectoryInfo(docFolder);
                    foreach (DirectoryInfo subDir in di.EnumerateDirectories())
                    {
                        // Disk cleanup runs first so the record pass below sees the tree as it is
                        // after the deletes.
                        DeleteEmptyFileSystemFoldersRecursive(subDir);
                        DeleteEmptyDatabaseFoldersRecursive(subDir.FullName);
                    }
                }
                catch
                {
                }
            }
            if (optionalDocTypeIdToRemoveEmptyAncestors != null)
            {
                DocType dt = new DocType();
                dt.LoadByPrimaryKey(optionalDocTypeIdToRemoveEmptyAncestors.Value);
                // get the upTo/"catalog" for this doctype
                CatalogFolderToCatalogCollection ffc = dt.UpToCatalogByCatalogId.CatalogFolderToCatalogCollectionByCatalogId;
                // find the deepest well-known base path for the deleted folder path
                string maxRootPath = string.Empty;
                // The longest matching catalog folder wins, so the ancestor walk stops at the
                // deepest known base path.
                foreach (CatalogFolderToCatalog folderPath in ffc)
                {
                    if (docFolder.StartsWith(folderPath.Folder, StringComparison.InvariantCultureIgnoreCase)
                        && folderPath.Folder.Length > maxRootPath.Length)
                    {
                        maxRootPath = folderPath.Folder;
                    }
                }
                // Trimming makes the length comparisons below work the same with or without a
                // trailing slash.
                maxRootPath = maxRootPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                // if there was a matched folder, try to delete the path, making sure we don't go above the discovered root folder
                if (!string.IsNullOrEmpty(maxRootPath))
                {
                    try
                    {
                        // physical first
                        string tempDocFolder = docFolder.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                        // Deletes upward one level at a time and stops at the first non-empty
                        // folder or at the catalog root. For example, with root "C:\Cat" and
                        // folder "C:\Cat\A\B", it tries "C:\Cat\A\B" and then "C:\Cat\A", but
                        // never "C:\Cat".
                        while (tempDocFolder.Length > maxRootPath.Length)
                        {
                            if (!DeleteDirectoryAndReturnSuccess(tempDocFolder)) break;
                            int lastPos = tempDocFolder.LastIndexOfAny(new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar });
                            tempDocFolder = tempDocFolder.Substring(0, lastPos);
                            tempDocFolder = tempDocFolder.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                        }
                        // database
                        tempDocFolder = docFolder.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                        while (tempDocFolder.Length > maxRootPath.Length)
                        {
                            // Stops only at a folder that holds documents; a record kept for its
                            // subfolders does not stop the walk.
                            if (!DeleteDirectoryFromDatabaseAndReturnSuccess(tempDocFolder)) break;
                            int lastPos = tempDocFolder.LastIndexOfAny(new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar });
                            tempDocFolder = tempDocFolder.Substring(0, lastPos);
                            tempDocFolder = tempDocFolder.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                        }
                    }
                    catch
                    {
                    }
                }
            }
            else
            {
                // The record is removed only after the disk folder is gone or was never there.
                if (DeleteDirectoryAndReturnSuccess(docFolder))
                {
                    DeleteDirectoryFromDatabaseAndReturnSuccess(docFolder);
                }
            }
        }

        /// <summary>
        /// Recursively deletes empty folders from the file system while walking down the tree, using parallel processing.
        /// </summary>
        /// <param name="dir"></param>
        public static void DeleteEmptyFileSystemFoldersRecursive(DirectoryInfo dir)
        {
            if (!dir.Exists) return;
            // At most two subfolders are processed at once.
            Parallel.ForEach(dir.EnumerateDirectories(), new ParallelOptions() { MaxDegreeOfParallelism = 2 }, (di) =>
            {
                // Only subfolders with no files are recursed into; a folder holding files is left
                // alone together with everything below it.
                bool hasChildNodes = di.EnumerateFiles().Any();
                if (!hasChildNodes) DeleteEmptyFileSystemFoldersRecursive(di);
            });
            // Checked after the children have been handled, so a folder whose subfolders were all
            // just removed counts as empty.
            bool hasChildNodes2 = dir.EnumerateFileSystemInfos().Any();
            if (!hasChildNodes2)
            {
                // A failed delete is ignored and the folder stays.
                try { dir.Delete(); } catch { }
            }
        }
        /// <summary>
        /// Recursively deletes empty folder records from the database while walking down the tree.
        /// </summary>
        /// <param name="folder"></param>
        public static void DeleteEmptyDatabaseFoldersRecursive(string folder)
        {
            DocumentFolder df = new DocumentFolder();
            // Folders with no record end the recursion here, even if records exist for paths below
            // them.
            if (!df.LoadByFolder(folder)) return;
            // rather than checking for document first (especially BEFORE having found that folder already has no sub folders)
            // the document check is moved after sub folder check for optimization
            DocumentFolderCollection subFolders = DocumentFolderCollection.GetSubFolderEntities(folder, df.FolderDepth.Value, false);
            // Document presence for every subfolder is fetched in one step, so the recursion can
            // skip folders that still hold documents without querying each one.
            Dictionary<Guid, bool> dfcFolderCache = subFolders.GetHasDocumentsForAllLoadedFolders();
            Action<DocumentFolder> checkChildrenAction = delegate(DocumentFolder currentDocFolder)
            {
                // Subfolders with documents are not descended into, because they cannot be
                // deleted.
                if (!dfcFolderCache[currentDocFolder.Id.Value])
                    DeleteEmptyDatabaseFoldersRecursive(currentDocFolder.DocFolder);
            };
            var txnScope = esTransactionScope.GetCurrentTransactionScopeOption();
            if (txnScope == esTransactionScopeOption.Required
                || txnScope == esTransactionScopeOption.RequiresNew)
            {
                // can't safely run in parallel *inside* a transaction - multiple query issue
                foreach (DocumentFolder currentDocFolder in subFolders)
                    checkChildrenAction.Invoke(currentDocFolder);
            }
            else
            {
                // run in parallel
                Parallel.ForEach(subFolders, new ParallelOptions() { MaxDegreeOfParallelism = 2 },
                    checkChildrenAction);
            }
            // Checked again after the children were processed, because they may just have been
            // deleted.
            if (!df.HasDocuments()
                && DocumentFolderCollection.GetSubFolderCount(folder, df.FolderDepth.Value) == 0)
            {
                // A failed delete is ignored and the record stays.
                try
                {
                    df.MarkAsDeleted();
                    df.Save();
                }
                catch { }
            }
        }
        /// <summary>
        /// Deletes a folder as long as it has no contents and returns true, else returns false.
        /// </summary>
        /// <param name="folderPath"></param>
        /// <returns></returns>
        private static bool DeleteDirectoryAndReturnSuccess(string folderPath)
        {
            // A missing directory counts as success, so the ancestor walk carries on past it.
            if (Directory.Exists(folderPath))
            {
                // Only a directory with no files and no subdirectories is deleted; the call is
                // non-recursive.
                if(Directory.GetFileSystemEntries(folderPath).Length < 1)
                    Directory.Delete(folderPath, recursive: false);
                else return false;
            }
            return true;
        }
        /// <summary>
        /// Deletes a folder record as long as it has no documents and no sub folders. Returns false only
        /// if the folder has documents, else returns true.
        /// </summary>
        /// <param name="folderPath"></param>
        /// <returns></returns>
        private static bool DeleteDirectoryFromDatabaseAndReturnSuccess(string folderPath)
        {
            DocumentFolder testOne = new DocumentFolder();
            // No record, or a record kept only because it has subfolders, still returns true.
            if (testOne.LoadByFolder(folderPath))
            {
                if (!testOne.HasDocuments())
                {
                    if (DocumentFolderCollection.GetSubFolderCount(folderPath, testOne.FolderDepth.Value) < 1)
                    {
                        testOne.MarkAsDeleted();
                        testOne.Save();
                    }
                }
                else return false;
            }
            return true;
        }
       
		#region EntityCollection Properties
		[XmlIgnore]
		public DocumentVersionFileCollection DocumentVersionFileCollectionByDocumentFolderId
		{
			get
			{
                // Loaded lazily on first access and registered for post-save, so new children
                // saved with this folder receive its Id.
                if(_DocumentVersionFileCollectionByDocumentFolderId == null)
                {
					_DocumentVersionFileCollectionByDocumentFolderId = new DocumentVersionFileCollection();
					_DocumentVersionFileCollectionByDocumentFolderId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("DocumentVersionFileCollectionByDocumentFolderId", _DocumentVersionFileCollectionByDocumentFolderId);
					
					// An unsaved folder gets an empty collection; its Id is applied to added items
					// in ApplyPostSaveKeys.
					if (this.Id != null)
					{
                        _DocumentVersionFileCollectionByDocumentFolderId.Query.Where(_DocumentVersionFileCollectionByDocumentFolderId.Query.DocumentFolderId == this.Id);
						_DocumentVersionFileCollectionByDocumentFolderId.Query.Load();

                        // Auto-hookup Foreign Keys
                        _DocumentVersionFileCollectionByDocumentFolderId.fks.Add(DocumentVersionFileMetadata.ColumnNames.DocumentFolderId, this.Id);
					}
				}

				return _DocumentVersionFileCollectionByDocumentFolderId;
			}
			
			set
			{
				// The setter only clears the cached collection. Assigning anything but null
				// throws.
				if(value != null) throw new Exception("'value' Must be null");
				if(_DocumentVersionFileCollectionByDocumentFolderId != null) 
				{ 
					this.RemovePostSave("DocumentVersionFileCollectionByDocumentFolderId");
					_DocumentVersionFileCollectionByDocumentFolderId = null; 
					this.OnPropertyChanged("DocumentVersionFileCollectionByDocumentFolderId");
				} 
			} 			
		} 

		[XmlIgnore]
		public GridResultsFieldCollection GridResultsFieldCollectionByDocumentFolderId
		{
			get
			{
                if(_GridResultsFieldCollectionByDocumentFolderId == null)
                {
					_GridResultsFieldCollectionByDocumentFolderId = new GridResultsFieldCollection();
					_GridResultsFieldCollectionByDocumentFolderId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("GridResultsFieldCollectionByDocumentFolderId", _GridResultsFieldCollectionByDocumentFolderId);
					
					if (this.Id != null)
					{
                        _GridResultsFieldCollectionByDocumentFolderId.Query.Where(_GridResultsFieldCollectionByDocumentFolderId.Query.DocumentFolderId == this.Id);
						_GridResultsFieldCollectionByDocumentFolderId.Query.Load();

                        // Auto-hookup Foreign Keys
                        _GridResultsFieldCollectionByDocumentFolderId.fks.Add(GridResultsFieldMetadata.ColumnNames.DocumentFolderId, this.Id);
					}
				}

				return _GridResultsFieldCollectionByDocumentFolderId;
			}
			
			set
			{
				if(value != null) throw new Exception("'value' Must be null");
				if(_GridResultsFieldCollectionByDocumentFolderId != null) 
				{ 
					this.RemovePostSave("GridResultsFieldCollectionByDocumentFolderId");
					_GridResultsFieldCollectionByDocumentFolderId = null; 
					this.OnPropertyChanged("GridResultsFieldCollectionByDocumentFolderId");
				} 
			} 			
		} 

		[XmlIgnore]
		public WorkflowActionCollection WorkflowActionCollectionByDocumentFolderId
		{
			get
			{
                if(_WorkflowActionCollectionByDocumentFolderId == null)
                {
					_WorkflowActionCollectionByDocumentFolderId = new WorkflowActionCollection();
					_WorkflowActionCollectionByDocumentFolderId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("WorkflowActionCollectionByDocumentFolderId", _WorkflowActionCollectionByDocumentFolderId);
					
					if (this.Id != null)
					{
                        _WorkflowActionCollectionByDocumentFolderId.Query.Where(_WorkflowActionCollectionByDocumentFolderId.Query.DocumentFolderId == this.Id);
						_WorkflowActionCollectionByDocumentFolderId.Query.Load();

                        // Auto-hookup Foreign Keys
                        _WorkflowActionCollectionByDocumentFolderId.fks.Add(WorkflowActionMetadata.ColumnNames.DocumentFolderId, this.Id);
					}
				}

				return _WorkflowActionCollectionByDocumentFolderId;
			}
			
			set
			{
				if(value != null) throw new Exception("'value' Must be null");
				if(_WorkflowActionCollectionByDocumentFolderId != null) 
				{ 
					this.RemovePostSave("WorkflowActionCollectionByDocumentFolderId");
					_WorkflowActionCollectionByDocumentFolderId = null; 
					this.OnPropertyChanged("WorkflowActionCollectionByDocumentFolderId");
				} 
			} 			
		} 


		#endregion
				
		#region UpToDocTypeByDocTypeId - Many To One
		[XmlIgnore]
		public DocType UpToDocTypeByDocTypeId
		{
			get
			{
				// The doc type is loaded lazily and only when DocTypeId is set. A null DocTypeId
				// makes this return null.
				if (_UpToDocTypeByDocTypeId == null && DocTypeId != null)
				{
					_UpToDocTypeByDocTypeId = new DocType();
					_UpToDocTypeByDocTypeId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPreSave("UpToDocTypeByDocTypeId", _UpToDocTypeByDocTypeId);
                    _UpToDocTypeByDocTypeId.Query.Where(_UpToDocTypeByDocTypeId.Query.Id == this.DocTypeId);
					_UpToDocTypeByDocTypeId.Query.Load();
				}
				return _UpToDocTypeByDocTypeId;
			}
			
			set
			{
				this.RemovePreSave("UpToDocTypeByDocTypeId");
				

				// The change event fires only when a different instance is assigned.
				bool changed = !ReferenceEquals(_UpToDocTypeByDocTypeId, value);

				if(value == null)
				{
					this.DocTypeId = null;
					_UpToDocTypeByDocTypeId = null;
				}
				else
				{
					this.DocTypeId = value.Id;
					_UpToDocTypeByDocTypeId = value;
					// Registered for pre-save so the doc type is saved first and its Id copied
					// into DocTypeId in ApplyPreSaveKeys.
					this.SetPreSave("UpToDocTypeByDocTypeId", _UpToDocTypeByDocTypeId);
				}
				
				if(changed)
				{
					this.OnPropertyChanged("UpToDocTypeByDocTypeId");
				}
			}
		}
		#endregion
		
		#region Protected -  Recursive Methods
		
		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
			props.Add(new esPropertyDescriptor(this, "DocumentVersionFileCollectionByDocumentFolderId", typeof(DocumentVersionFileCollection), new DocumentVersionFile()));
			props.Add(new esPropertyDescriptor(this, "GridResultsFieldCollectionByDocumentFolderId", typeof(GridResultsFieldCollection), new GridResultsField()));
			props.Add(new esPropertyDescriptor(this, "WorkflowActionCollectionByDocumentFolderId", typeof(WorkflowActionCollection), new WorkflowAction()));
			return props;
		}
		
		#endregion
		
		#region Protected - TableInfo Save Methods
		
		protected override void ApplyPreSaveKeys()
		{
			// A deleted folder keeps its DocTypeId; otherwise it is taken from the attached doc
			// type just before saving.
			if(!this.es.IsDeleted && _UpToDocTypeByDocTypeId != null)
			{
				this.DocTypeId = _UpToDocTypeByDocTypeId.Id;
			}
		}
	
		#endregion
		
			
		protected override void ApplyPostSaveKeys()
		{
			#region DocumentVersionFileCollectionByDocumentFolderId
			if(_DocumentVersionFileCollectionByDocumentFolderId != null)
			{
				foreach(DocumentVersionFile obj in _DocumentVersionFileCollectionByDocumentFolderId)
				{
				    // Only newly added children get the folder Id; existing ones keep their stored
				    // value.
				    if(obj.es.IsAdded) obj.DocumentFolderId = this.Id;
				}
			}
			#endregion
			
			#region GridResultsFieldCollectionByDocumentFolderId
			if(_GridResultsFieldCollectionByDocumentFolderId != null)
			{
				foreach(GridResultsField obj in _GridResultsFieldCollectionByDocumentFolderId)
				{
				    if(obj.es.IsAdded) obj.DocumentFolderId = this.Id;
				}
			}
			#endregion
			
			#region WorkflowActionCollectionByDocumentFolderId
			if(_WorkflowActionCollectionByDocumentFolderId != null)
			{
				foreach(WorkflowAction obj in _WorkflowActionCollectionByDocumentFolderId)
				{
				    if(obj.es.IsAdded) obj.DocumentFolderId = this.Id;
				}
			}
			#endregion
			
		}

	
		
		protected override void ApplyPostOneSaveKeys()
		{
		}
	
		
		public DocumentFolder() : base()
		{
		}
	
		public DocumentFolder(System.Data.DataRow row) : base(row)
		{
		}
		
		#region DynamicQuery and QueryReset
		protected override IMetadata Meta
		{
			get{ return DocumentFolderMetadata.Meta(); }
		}	
		
		protected override esDocumentFolderQuery GetDynamicQuery()
		{
			// Shares the cached query object with the Query property.
			if (this.query == null)
			{
				this.query = new DocumentFolderQuery();
				this.InitQuery(this.query);
			}

			return this.query;
		}
		
		///<summary>
		///Gets the dynamic query object, creating it if needed.
		///</summary>
		[BrowsableAttribute(false)]
		public DocumentFolderQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new DocumentFolderQuery();
					InitQuery(this.query);
				}
	
				return this.query;
			}
		}
		
		///<summary>
		///Clears the cached dynamic query object, so that a new object will be
		///used on the next query.			
		///</summary>
		public void QueryReset()
		{
			this.query = null;
		}
		
		///<summary>
		///Loads a the object's data source via a dynamic query.
		///</summary>
		///<param name="query">Instance of DocumentFolderQuery to load this object from.</param>			
		public bool Load(DocumentFolderQuery query)
		{
			// The supplied query replaces the cached one and is used for later loads until
			// QueryReset is called.
			this.query = query;
			this.InitQuery(this.query);
			return (this.Query.Load());
		}

		#endregion
    }
}
