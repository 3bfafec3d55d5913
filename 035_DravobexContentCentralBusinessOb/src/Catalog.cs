/*
 * Catalog extends a generated EntitySpaces catalog entity with loading, default setup, saving,
 * creation and lazily loaded child collections. Each load method also loads the matching DocType
 * into DefaultDocType, and AddNew fills in default values. Save runs inside a database
 * transaction: before a delete it clears or removes dependent rows, and for a new catalog that is
 * not a clone it creates a "Default" DocType, links it and saves a second time.
 * CreateNewCatalogQuick checks the name and folder, builds paths from the system folders and
 * saves, then either copies DocTypes from a source catalog or gives the default DocType its search
 * fields and admin permissions. The thirteen child collection properties are built on first read
 * and registered for post-save, and ApplyPostSaveKeys writes the parent Id into added children.
 */
using System;
using Dravobex.NetExt.IO;
using System.IO;
using System.Xml;
using System.Web;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;
using System.Collections.Generic;

#pragma warning disable 1591

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Business entity for one catalog row; the two public flags and DefaultDocType carry state
	/// between AddNew, Save and CreateNewCatalogQuick, and the private query field is shared by
	/// every query-based load on the instance.
	/// </summary>
	[Serializable]
	public class Catalog : esCatalog
	{
        /// <summary>
        /// Set by AddNew and read by Save together with isClone; Save clears it after creating the
        /// default DocType, so the nested Save call does not run that block a second time.
        /// </summary>
        public bool isNew = false;
        /// <summary>
        /// Set by CreateNewCatalogQuick when a source catalog id is passed; while it is true, Save
        /// does not create the "Default" DocType, because the clone branch copies DocTypes from the
        /// source instead.
        /// </summary>
        public bool isClone = false;

		/// <summary>
		/// Companion DocType that is never null; the load methods fill it from DefaultDocTypeId,
		/// AddNew starts it as a new row, and Save writes it for a new catalog that is not a clone.
		/// </summary>
		public DocType DefaultDocType = new DocType();

        public Catalog()
        {
        }

        /// <summary>
        /// Wraps an existing DataRow through the base constructor; DefaultDocType is not loaded
        /// here and stays an empty DocType.
        /// </summary>
        public Catalog(DataRow row)
            : base(row)
        {
        }

        #region LoadByPrimaryKey
        /// <summary>
        /// Loads the catalog by key, then its default DocType; the base result is returned
        /// unchanged, and on false DefaultDocType is left as it was.
        /// </summary>
        public override bool LoadByPrimaryKey(System.Guid id)
        {
            bool result = base.LoadByPrimaryKey(id);

            if (result == true)
            {
                // DefaultDocTypeId.Value throws InvalidOperationException when the column is null,
                // so any catalog loaded this way must have a default DocType id.
                this.DefaultDocType.LoadByPrimaryKey(this.DefaultDocTypeId.Value);
            }

            return result;
        }
        #endregion

        #region LoadCustom
        /// <summary>
        /// Loads by exact Name through the query object returned by Query, which stays on this
        /// instance until QueryReset or Load replaces it.
        /// </summary>
        public bool LoadCustom(string Name)
        {
            this.Query.Where(this.Query.Name.Equal(Name));
            // Query.Load returns true when at least one row was read into the entity; only then is
            // the default DocType loaded.
            bool result = this.Query.Load();

            if (result == true)
            {
                // Uses the same DefaultDocTypeId.Value rule as LoadByPrimaryKey, so a null id
                // throws here too.
                this.DefaultDocType.LoadByPrimaryKey(this.DefaultDocTypeId.Value);
            }

            return result;
        }

        /// <summary>
        /// Same flow as the Name overload, but it filters on Id through the dynamic query instead
        /// of calling LoadByPrimaryKey.
        /// </summary>
        public bool LoadCustom(System.Guid Id)
        {
            this.Query.Where(this.Query.Id.Equal(Id));
            bool result = this.Query.Load();

            if (result == true)
            {
                this.DefaultDocType.LoadByPrimaryKey(this.DefaultDocTypeId.Value);
            }

            return result;
        }
        #endregion

        /// <summary>
        /// Starts a new in-memory catalog with empty strings and a daily schedule at midnight,
        /// marks it new so Save will create its default DocType, and opens a new DefaultDocType
        /// row.
        /// </summary>
        public override void AddNew()
        {
            base.AddNew();
            // Must be set after base.AddNew; Save reads it to decide whether the "Default" DocType
            // is created.
            this.isNew = true;
            this.Name = "";
            this.Description = "";
            this.IndexPath = "";
            this.CaptureBaseDestinationPath = "";
            this.ScheduleIntervalInMinutes = 1440;      // 60 minutes/hr x 24 hrs = 1 day
            this.ScheduleHour = 0;
            this.ScheduleMinute = 0;
            // Scheduling starts enabled here; CreateNewCatalogQuick turns it off after calling
            // AddNew.
            this.ScheduleEnable = true;
            this.IncludeFilters = "";
            this.ExcludeFilters = "";
            // Placeholder until Save writes the id of the saved default DocType, or until the
            // clone branch of CreateNewCatalogQuick picks one by name.
            this.DefaultDocTypeId = System.Guid.Empty;
            // Prepares the default DocType in memory only; nothing reaches the database until Save
            // sets its CatalogId and saves it.
            this.DefaultDocType.AddNew();
        }

        #region Save
        /// <summary>
        /// Wraps deletion cleanup, the catalog write and default DocType creation in a single
        /// DatabaseTransactionScope; Complete is reached only when every step returns without
        /// throwing.
        /// </summary>
        public override void Save()
        {
            using (DatabaseTransactionScope scope = new DatabaseTransactionScope())
            {

                // This branch runs only when the caller called MarkAsDeleted before Save; a new or
                // edited catalog goes straight to base.Save.
                if (this.es.RowState == DataRowState.Deleted)
                {
                    // 1. we need to first call rejectchanges to restore the children and grandchildren
                    // then we need to manually delete the children and grandchildren
                    this.RejectChanges();

                    #region Remove any Related DocType Records
                    // Delete the This Catalog's Kids
                    // Because we InheritEntityChain we don't have to explicitly delete the DocType
                    //		Related Fields, Related RelationsOutgoing, Related RelationsIncoming,
                    //		Related DocTypePermissions, Related Categories, Related FolderMappings, Related Bookmarks
                    foreach (DocType entityToDelete in this.DocTypeCollectionByCatalogId)
                    {
                        // Each DocType is reloaded by key into its own entity, then marked deleted
                        // and saved on its own while this scope is open, rather than deleted
                        // through the cached collection.
                        DocType e = new DocType();
                        e.LoadByPrimaryKey(entityToDelete.Id.Value);
                        e.MarkAsDeleted();
                        e.Save();
                    }
                    #endregion

                    #region Update Any UserOption Records
                    // UserOptions rows that name this catalog as their default capture catalog are
                    // kept, with the reference cleared to null.
                    foreach (UserOptions item in this.UserOptionsCollectionByDefaultCaptureCatalogId)
                    {
                        item.DefaultCaptureCatalogId = null;
                    }
                    // The cleared references are saved before the catalog row is deleted, so no
                    // UserOptions row still points at it.
                    this.UserOptionsCollectionByDefaultCaptureCatalogId.Save();
                    #endregion

                    #region Remove Any Related Workflow Rule Records
                    // We used a LEFT JOIN for the WorkflowTrigger, which means that we
                    // could have nulls in the WorkflowTrigger fields.  For this reason
                    // the second instance of RemoveAssociatedRecords does not have a 
                    // WorkflowTriggers param.

                    WorkflowRule.RemoveAssociatedRecords(this.WorkflowTriggerCollectionByCatalogId, this.WorkflowActionCollectionByCatalogId,
                        new WorkflowTriggerUserCollection(), new WorkflowTriggerGroupCollection(),
                        new WorkflowActionUserCollection(), new WorkflowActionGroupCollection());

                    // Second pass for workflow actions that name this catalog in NewCatalogId; it
                    // passes an empty trigger collection so that only those actions are handled.
                    WorkflowRule.RemoveAssociatedRecords(new WorkflowTriggerCollection(), this.WorkflowActionCollectionByNewCatalogId,
                        new WorkflowTriggerUserCollection(), new WorkflowTriggerGroupCollection(),
                        new WorkflowActionUserCollection(), new WorkflowActionGroupCollection());

                    // This update must be performed before deleting the catalog because of
                    // a FK constraint (ExternalApplication -> DocType )...and we're deleting the DocTypes
                    foreach (ExternalApplication item in ExternalApplicationCollectionByCatalogId)
                    {
                        // Each external application is reloaded by key; only those with no
                        // DocTypeId are deleted in this loop, and the others are left as they are.
                        ExternalApplication ea = new ExternalApplication();
                        if (ea.LoadByPrimaryKey(item.Id.Value))
                        {
                            if (!ea.DocTypeId.HasValue)
                            {
                                ea.MarkAsDeleted();
                                ea.Save();
                            }
                        }
                    }
                    #endregion

                    // RejectChanges undid the caller's earlier delete mark, so the row is marked
                    // again; otherwise base.Save would write back the restored row instead of
                    // deleting it.
                    MarkAsDeleted();
                }


                // Writes this row and any registered child collections; after an insert this gives
                // the catalog its Id, which the block below needs.
                base.Save();


                #region Add DocType for this Catalog
                // True only on the first Save of a catalog made by AddNew that is not being
                // cloned.
                if (this.isNew == true && this.isClone == false)
                {
                    // The DocType gets the catalog's Id, which exists only after base.Save, so the
                    // DocType is written after the catalog row.
                    this.DefaultDocType.CatalogId = this.Id.Value;
                    this.DefaultDocType.Name = "Default";
                    this.DefaultDocType.Description = ResourceFiles.LocalizedResources.SR_Catalog_DefaultDocType;
                    this.DefaultDocType.Save();

                    // isNew is cleared before the nested Save, so that call skips this block and
                    // only writes the new DefaultDocTypeId; it opens its own scope inside this
                    // one.
                    this.isNew = false;
                    this.DefaultDocTypeId = this.DefaultDocType.Id.Value;
                    this.Save();
                }
                #endregion


                // If any step above throws, this line is never reached and the scope is disposed
                // without being completed.
                scope.Complete();
            }

        }
        #endregion

        #region Helper Functions
        /// <summary>
        /// Joins today's date with the stored hour and minute; for example, ScheduleHour 14 and
        /// ScheduleMinute 30 give today at 14:30:00.
        /// </summary>
        public DateTime ScheduleTime
        {
            get
            {
                DateTime dt = DateTime.Now;
                // ScheduleHour.Value and ScheduleMinute.Value throw when either column is null; a
                // value outside 0–23 or 0–59 makes the DateTime constructor throw.
                dt = new DateTime(dt.Year, dt.Month, dt.Day, this.ScheduleHour.Value, this.ScheduleMinute.Value, 0);
                return dt;
            }
            set
            {
                // The setter keeps only the hour and minute; the date part and the seconds of the
                // assigned value are dropped.
                ScheduleHour = value.Hour;
                ScheduleMinute = value.Minute;
            }
        }

        /// <summary>
        /// Compares the other catalog's IndexPath with this one, using the string overload; both
        /// paths must be non-null.
        /// </summary>
        public bool IsSameLocation(Catalog c)
        {
            return this.IsSameLocation(c.IndexPath);
        }

        /// <summary>
        /// Trims and upper-cases both paths, then adds a trailing backslash to compare them;
        /// "c:\idx " and "C:\IDX\" both become "C:\IDX\" and match, while "C:/IDX" and "C:\IDX"
        /// differ because forward slashes are left as they are.
        /// </summary>
        public bool IsSameLocation(string newPath)
        {
            string oldPath = this.IndexPath.Trim().ToUpper();
            string thePath = newPath.Trim().ToUpper();

            // Two blank or whitespace-only paths count as the same location.
            if (oldPath.Length < 1 && thePath.Length < 1)
            {
                return true;    //...both are empty strings
            }

            // Exactly one blank path never matches a non-blank one.
            if (oldPath.Length < 1 || thePath.Length < 1)
            {
                return false;   //...one is empty,
            }

            // After the two checks above, both lengths are at least 1, so only the backslash test
            // decides whether a separator is added.
            if (oldPath.Length > 0 && oldPath.Substring(oldPath.Length -1) != "\\")
            {
                oldPath = oldPath + "\\";   //...add trailing slash
            }

            if (thePath.Length > 0 && thePath.Substring(thePath.Length - 1) != "\\")
            {
                thePath = thePath + "\\";   //...add trailing slash
            }

            // Plain string equality on the normalized forms; ToUpper follows the current culture.
            return (oldPath == thePath);
        }

        #region CreateNewCatalogQuick
        /// <summary>
        /// Convenience overload that lets the new catalog and its default DocType receive ids from
        /// AddNew instead of reserved ones.
        /// </summary>
        public static Catalog CreateNewCatalogQuick(string name, string description, Guid? catalogId)
        {
            return CreateNewCatalogQuick(name, description, catalogId, null, null);
        }
        /// <summary>
        /// Creates and saves a catalog from a name: it rejects a blank or duplicate name and any
        /// overlap with an existing document folder, builds index and document paths from the
        /// system folders, saves, then either clones the DocTypes of catalogId or sets up the new
        /// default DocType; the reserved ids, when given, replace the generated ones.
        /// </summary>
        public static Catalog CreateNewCatalogQuick(string name, string description, Guid? catalogId, Guid? reservedCatalogId, Guid? reservedDefaultDocTypeId)
        {
            // Create new Catalog

            string errmsg = "";

            // Null, empty or whitespace-only names are rejected before any database access.
            if (string.IsNullOrWhiteSpace(name))
            {
                errmsg = ResourceFiles.LocalizedResources.SR_Catalog_CreateNewCatalogQuick_CatalogNameBlank;
                throw new Exception(errmsg);
            }

            //...verify there is not already a Catalog with the given Name
            var cc = new CatalogCollection();
            // Only the Name column of every catalog is loaded, which is enough for the duplicate
            // check.
            cc.Query.Select(cc.Query.Name);
            cc.Query.Load();
            foreach (var c in cc)
            {
                // The comparison ignores case under the invariant culture, so "Sales" conflicts
                // with an existing "SALES".
                if (String.Compare(name, c.Name, StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    errmsg = ResourceFiles.LocalizedResources.SR_Catalog_CreateNewCatalogQuick_CatalogNameExists;
                    throw new Exception(errmsg);
                }
            }

            // Supplies the Indexes and Documents base folders that the two new paths are built
            // under.
            XmlKeyedSection.SystemFolders folders = new XmlKeyedSection.SystemFolders();

            // Replace invalid chars with "_"
            string ixPath = Path.Combine(folders.Indexes, PathUtility.SubstituteInvalidFileNameChars(name, "_"));
            // The index path is passed through FilePath.CheckForExistingFolder and its result is
            // the one used; the document path below is not passed through it.
            ixPath = FilePath.CheckForExistingFolder(ixPath);
            // Uses the same name with invalid file name characters replaced by "_"; the path has
            // no trailing backslash yet.
            string destPath = Path.Combine(folders.Documents, PathUtility.SubstituteInvalidFileNameChars(name, "_"));

            // Verify new Catalog Folder is not already assigned to another Catalog
            var cfcc = new CatalogFolderToCatalogCollection();
            // Loads every catalog-to-folder mapping, of every catalog, for the overlap test.
            cfcc.LoadAll();
            foreach (var cfc in cfcc)
            {
                // The prefix test runs both ways, so a new path equal to, inside or containing an
                // existing folder is refused; with an existing "X:\Docs\Sales", both
                // "X:\Docs\Sales\East" and "X:\Docs\Sales2" are refused, the second because it
                // starts with the existing text.
                if (cfc.Folder.StartsWith(destPath, StringComparison.InvariantCultureIgnoreCase)
                    || destPath.StartsWith(cfc.Folder, StringComparison.InvariantCultureIgnoreCase))
                {
                    errmsg = ResourceFiles.LocalizedResources.SR_Catalog_CreateNewCatalogQuick_CatalogFolderExists;
                    // No current HttpContext means the code is not running inside an ASP.NET
                    // request, so the message names the wizard available outside the web
                    // application.
                    if (System.Web.HttpContext.Current == null)
                    {
                        // Adm Tool does NOT have DC Capture Wizard 
                        errmsg = errmsg + Environment.NewLine + Environment.NewLine;
                        errmsg += ResourceFiles.LocalizedResources.SR_Catalog_CreateNewCatalogQuick_UseWizard;
                    }
                    else
                    {
                        // Inside a web request the message adds the localized hint that names the
                        // wizard in Catalog Manager.
                        errmsg = errmsg + Environment.NewLine + Environment.NewLine;
                        errmsg += ResourceFiles.LocalizedResources.SR_Catalog_CreateNewCatalogQuick_UseWizardInCatalogManager;
                    }
                    throw new Exception(errmsg);
                }
            }

            Catalog cat = new Catalog();
            // AddNew sets isNew and opens the default DocType, so the first Save below also
            // creates that DocType unless isClone is set.
            cat.AddNew();

            if (reservedCatalogId != null)
            {
                // A reserved id replaces the one assigned during AddNew and is the key that
                // base.Save writes.
                cat.Id = reservedCatalogId.Value;
            }

            if (reservedDefaultDocTypeId != null)
            {
                // The reserved id goes on the in-memory default DocType, so Save writes it under
                // that key.
                cat.DefaultDocType.Id = reservedDefaultDocTypeId.Value;
            }

            if (catalogId != null)
            {
                // Marking the catalog as a clone stops Save from creating its own "Default"
                // DocType.
                cat.isClone = true;
            }
            cat.Name = name;
            cat.Description = description;
            cat.IndexPath = ixPath;
            cat.ScheduleIntervalInMinutes = 1440;      // 60 minutes/hr x 24 hrs = 1 day
            cat.ScheduleHour = 0;
            cat.ScheduleMinute = 0;
            // Scheduling stays off for a quick-created catalog; the clone branch may copy it from
            // the source.
            cat.ScheduleEnable = false;

            // Add CatalogFolderToCatalog Records
            var newFolder = cat.CatalogFolderToCatalogCollectionByCatalogId.AddNew();
            // The new folder row is added to the child collection; ApplyPostSaveKeys fills in its
            // CatalogId once the catalog has an Id.
            newFolder.Folder = destPath;
            // The capture path gets a trailing backslash, while the stored folder mapping keeps
            // destPath without one.
            cat.CaptureBaseDestinationPath = destPath + "\\";

            try
            {
                // For a catalog that is not a clone, this Save also creates the "Default" DocType,
                // links it and saves again.
                cat.Save();
            }
            catch (Exception exc)
            {
                // The original message is added after a localized prefix and two line breaks; the
                // original exception is not attached as an inner exception.
                throw new System.ApplicationException(ResourceFiles.LocalizedResources.SR_Catalog_CreateNewCatalogQuick_CreateError + Environment.NewLine + Environment.NewLine + exc.Message);
            }

            // From here the catalog row already exists, so a failure below is reported as partial
            // creation rather than as a failed create.
            if (catalogId != null)
            {
                // Clone ALL DocTypes from existing Catalog to new Catalog

                #region Clone
                // Do the Clone AFTER saving Catalog...b'cuz DocType Records
                //...require non-null Catalog Id

                // If Cloning a Catalog...clone the DocTypes also
                try
                {
                    // A separate scope covers the cloning; the catalog itself was written by the
                    // earlier Save.
                    using (DatabaseTransactionScope scope = new DatabaseTransactionScope())
                    {
                        Catalog cToClone = new Catalog();
                        // If the source catalog id is not found, no DocTypes are copied.
                        if (cToClone.LoadByPrimaryKey(catalogId.Value))
                        {
                            foreach (var dt in cToClone.DocTypeCollectionByCatalogId)
                            {
                                // Each source DocType is copied under the new catalog's Id,
                                // keeping its name and description; the returned entity gives the
                                // new DocType's Id.
                                var newDt = DocType.CreateNewFromExisting(cat.Id.Value, dt.Id.Value, dt.Name, dt.Description);

                                // Reset Default DocType
                                if (newDt.Name == cToClone.DefaultDocType.Name)
                                {
                                    // The default is matched by name; if no copied DocType has the
                                    // source default's name, DefaultDocTypeId keeps the Guid.Empty
                                    // set by AddNew.
                                    cat.DefaultDocTypeId = newDt.Id.Value;
                                }
                            }
                        }

                        // Copy Select Catalog Properties
                        cat.ScheduleIntervalInMinutes = cToClone.ScheduleIntervalInMinutes;
                        // The source schedule replaces the disabled midnight schedule set above.
                        cat.ScheduleHour = cToClone.ScheduleHour;
                        cat.ScheduleMinute = cToClone.ScheduleMinute;
                        cat.ScheduleEnable = cToClone.ScheduleEnable;

                        // Completes the cloning scope; the new DefaultDocTypeId and schedule
                        // values are still only in memory until the Save that follows.
                        scope.Complete();
                    }

                    // Save DefaultDocType Change and Schedule Properties
                    cat.Save();
                }
                catch (Exception exc)
                {
                    // Reports that the catalog exists but the cloning or the later Save failed,
                    // with the inner message added after a localized prefix.
                    throw new System.ApplicationException(ResourceFiles.LocalizedResources.SR_Catalog_CreateNewCatalogQuick_CatalogCreatedSomePropertiesFailed + Environment.NewLine + Environment.NewLine + exc.Message);       //...catalog was created, but something else failed to be created
                }
                #endregion
            }
            else
            {
                // Add Special Search Results Columns/Fields and their Permissions to DocType

                #region Add Special Search Results Columns/Fields and their Permissions to DocType
                try
                {
                    // DefaultDocType has an Id here because the first Save created it; any failure
                    // in these two calls is absorbed by the empty catch below, and the catalog is
                    // returned anyway.
                    DocTypeFieldCollection.AddSpecialSearchResultsFields(cat.DefaultDocType.Id.Value);
                    DocTypePermissionCollection.AddAllPermissionsToAdminGroup(cat.DefaultDocType.Id.Value);
                }
                catch { }
                #endregion
            }

            // Returns the saved catalog, with DefaultDocType populated for a catalog that is not a
            // clone.
            return cat;
        }
        #endregion
        #endregion

        #region Parent/Child Relationships 
        /// <summary>
        /// Each backing field caches one child relation; it stays null until its property is first
        /// read and goes back to null when the property is set to null.
        /// </summary>
        private CatalogAdminMembershipCollection _CatalogAdminMembershipCollectionByCatalogId;
        private CatalogFolderToCatalogCollection _CatalogFolderToCatalogCollectionByCatalogId;
        private DocTypeCollection _DocTypeCollectionByCatalogId;
        private DocumentSCollection _DocumentSCollectionByCatalogId;
        private DocumentVersionFileCBCollection _DocumentVersionFileCBCollectionByCatalogId;
        private ExportDataTemplateCollection _ExportDataTemplateCollectionByCatalogId;
        private ExternalApplicationCollection _ExternalApplicationCollectionByCatalogId;
        private ReportFilterCatalogCollection _ReportFilterCatalogCollectionByCatalogId;
        private ServiceCommandCollection _ServiceCommandCollectionByCatalogId;
        /// <summary>
        /// Unlike the other relations, this one is keyed on DefaultCaptureCatalogId rather than
        /// CatalogId.
        /// </summary>
        private UserOptionsCollection _UserOptionsCollectionByDefaultCaptureCatalogId;
        private WorkflowActionCollection _WorkflowActionCollectionByCatalogId;
        /// <summary>
        /// A second relation to WorkflowAction, keyed on NewCatalogId; it shares its type with the
        /// field above but is cached on its own.
        /// </summary>
        private WorkflowActionCollection _WorkflowActionCollectionByNewCatalogId;
        private WorkflowTriggerCollection _WorkflowTriggerCollectionByCatalogId;

        /// <summary>
        /// Useful for Xml Serialization - get Object(s) of Type CatalogAdminMembership from
        /// 1st relationship path (One-To-Many: [CatalogAdminMembership] where( [CatalogId] = [Catalog].[Id] ))
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public Dravobex.ContentCentral.BusinessObjects.CatalogAdminMembershipCollection CatalogAdminMembershipCollectionByCatalogId
        {
            get
            {
                // On first read, the collection is created, bound to the same named connection,
                // registered for post-save, and loaded only if this catalog already has an Id.
                if(_CatalogAdminMembershipCollectionByCatalogId == null)
                {
                    _CatalogAdminMembershipCollectionByCatalogId = new CatalogAdminMembershipCollection();
                    // Copying the connection name makes the child query run against the same
                    // database connection as the catalog.
                    _CatalogAdminMembershipCollectionByCatalogId.es.Connection.Name = this.es.Connection.Name;
                    // Registering under the property name lets the catalog's save also save this
                    // collection, and makes the field visible to ApplyPostSaveKeys.
                    this.SetPostSave("CatalogAdminMembershipCollectionByCatalogId", _CatalogAdminMembershipCollectionByCatalogId);

                    // A catalog from AddNew has no Id yet, so the collection stays empty but still
                    // registered, ready for added rows.
                    if (!this.Id.HasValue)
                    {
                        // Don't try to load on Add New
                    }
                    else
                    {
                        // Filters children whose CatalogId equals this catalog's Id and loads
                        // them.
                        _CatalogAdminMembershipCollectionByCatalogId.Query.Where(_CatalogAdminMembershipCollectionByCatalogId.Query.CatalogId == this.Id);
                        _CatalogAdminMembershipCollectionByCatalogId.Query.Load();

                        // Auto-hookup Foreign Keys
                        _CatalogAdminMembershipCollectionByCatalogId.fks.Add("CatalogId", this.Id);
                    }

                }

                // Later reads return the cached collection without querying again, even if rows
                // changed in the database meanwhile.
                return _CatalogAdminMembershipCollectionByCatalogId;
            }

            set
            {
                // The setter accepts only null; any other value throws.
                if (value != null) throw new Exception("'value' Must be null");

                // Clearing a cached collection unregisters it from post-save, drops it and raises
                // PropertyChanged; clearing one that was never read does nothing.
                if(_CatalogAdminMembershipCollectionByCatalogId != null)
                {
                    this.RemovePostSave("CatalogAdminMembershipCollectionByCatalogId");
                    _CatalogAdminMembershipCollectionByCatalogId = null;
                    
                    this.OnPropertyChanged("CatalogAdminMembershipCollectionByCatalogId");
                }
            } 	
        }

        /// <summary>
        /// Useful for Xml Serialization - get Object(s) of Type CatalogFolderToCatalog from
        /// 1st relationship path (One-To-Many: [CatalogFolderToCatalog] where( [CatalogId] = [Catalog].[Id] ))
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public Dravobex.ContentCentral.BusinessObjects.CatalogFolderToCatalogCollection CatalogFolderToCatalogCollectionByCatalogId
        {
            get
            {
                // Same lazy load and reset rules; CreateNewCatalogQuick adds its folder row
                // through this collection while the catalog has no Id.
                if(_CatalogFolderToCatalogCollectionByCatalogId == null)
                {
                    _CatalogFolderToCatalogCollectionByCatalogId = new CatalogFolderToCatalogCollection();
                    _CatalogFolderToCatalogCollectionByCatalogId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPostSave("CatalogFolderToCatalogCollectionByCatalogId", _CatalogFolderToCatalogCollectionByCatalogId);

                    if (!this.Id.HasValue)
                    {
                        // Don't try to load on Add New
                    }
                    else
                    {
                        _CatalogFolderToCatalogCollectionByCatalogId.Query.Where(_CatalogFolderToCatalogCollectionByCatalogId.Query.CatalogId == this.Id);
                        _CatalogFolderToCatalogCollectionByCatalogId.Query.Load();

                        // Auto-hookup Foreign Keys
                        _CatalogFolderToCatalogCollectionByCatalogId.fks.Add("CatalogId", this.Id);
                    }

                }

                return _CatalogFolderToCatalogCollectionByCatalogId;
            }

            set
            {
                // Setting null discards pending changes held in the cached collection; the next
                // read reloads from the database.
                if (value != null) throw new Exception("'value' Must be null");

                if(_CatalogFolderToCatalogCollectionByCatalogId != null)
                {
                    this.RemovePostSave("CatalogFolderToCatalogCollectionByCatalogId");
                    _CatalogFolderToCatalogCollectionByCatalogId = null;
                    
                    this.OnPropertyChanged("CatalogFolderToCatalogCollectionByCatalogId");
                }
            } 	
        }

        /// <summary>
        /// Useful for Xml Serialization - get Object(s) of Type DocType from
        /// 1st relationship path (One-To-Many: [DocType] where( [CatalogId] = [Catalog].[Id] ))
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public Dravobex.ContentCentral.BusinessObjects.DocTypeCollection DocTypeCollectionByCatalogId
        {
            get
            {
                // Save's delete branch enumerates this collection, and the clone branch reads it
                // from the source catalog.
                if(_DocTypeCollectionByCatalogId == null)
                {
                    _DocTypeCollectionByCatalogId = new DocTypeCollection();
                    _DocTypeCollectionByCatalogId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPostSave("DocTypeCollectionByCatalogId", _DocTypeCollectionByCatalogId);

                    if (!this.Id.HasValue)
                    {
                        // Don't try to load on Add New
                    }
                    else
                    {
                        _DocTypeCollectionByCatalogId.Query.Where(_DocTypeCollectionByCatalogId.Query.CatalogId == this.Id);
                        _DocTypeCollectionByCatalogId.Query.Load();

                        // Auto-hookup Foreign Keys
                        _DocTypeCollectionByCatalogId.fks.Add("CatalogId", this.Id);
                    }

                }

                return _DocTypeCollectionByCatalogId;
            }

            set
            {
                // Reset only; a non-null value throws.
                if (value != null) throw new Exception("'value' Must be null");

                if(_DocTypeCollectionByCatalogId != null)
                {
                    this.RemovePostSave("DocTypeCollectionByCatalogId");
                    _DocTypeCollectionByCatalogId = null;
                    
                    this.OnPropertyChanged("DocTypeCollectionByCatalogId");
                }
            } 	
        }

        /// <summary>
        /// Useful for Xml Serialization - get Object(s) of Type DocumentS from
        /// 1st relationship path (One-To-Many: [DocumentS] where( [CatalogId] = [Catalog].[Id] ))
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public Dravobex.ContentCentral.BusinessObjects.DocumentSCollection DocumentSCollectionByCatalogId
        {
            get
            {
                // Same lazy pattern, filtered on DocumentS.CatalogId.
                if(_DocumentSCollectionByCatalogId == null)
                {
                    _DocumentSCollectionByCatalogId = new DocumentSCollection();
                    _DocumentSCollectionByCatalogId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPostSave("DocumentSCollectionByCatalogId", _DocumentSCollectionByCatalogId);

                    if (!this.Id.HasValue)
                    {
                        // Don't try to load on Add New
                    }
                    else
                    {
                        _DocumentSCollectionByCatalogId.Query.Where(_DocumentSCollectionByCatalogId.Query.CatalogId == this.Id);
                        _DocumentSCollectionByCatalogId.Query.Load();

                        // Auto-hookup Foreign Keys
                        _DocumentSCollectionByCatalogId.fks.Add("CatalogId", this.Id);
                    }

                }

                return _DocumentSCollectionByCatalogId;
            }

            set
            {
                if (value != null) throw new Exception("'value' Must be null");

                if(_DocumentSCollectionByCatalogId != null)
                {
                    this.RemovePostSave("DocumentSCollectionByCatalogId");
                    _DocumentSCollectionByCatalogId = null;
                    
                    this.OnPropertyChanged("DocumentSCollectionByCatalogId");
                }
            } 	
        }

        /// <summary>
        /// Useful for Xml Serialization - get Object(s) of Type DocumentVersionFileCB from
        /// 1st relationship path (One-To-Many: [DocumentVersionFileCB] where( [CatalogId] = [Catalog].[Id] ))
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public Dravobex.ContentCentral.BusinessObjects.DocumentVersionFileCBCollection DocumentVersionFileCBCollectionByCatalogId
        {
            get
            {
                // Same lazy pattern, filtered on DocumentVersionFileCB.CatalogId.
                if(_DocumentVersionFileCBCollectionByCatalogId == null)
                {
                    _DocumentVersionFileCBCollectionByCatalogId = new DocumentVersionFileCBCollection();
                    _DocumentVersionFileCBCollectionByCatalogId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPostSave("DocumentVersionFileCBCollectionByCatalogId", _DocumentVersionFileCBCollectionByCatalogId);

                    if (!this.Id.HasValue)
                    {
                        // Don't try to load on Add New
                    }
                    else
                    {
                        _DocumentVersionFileCBCollectionByCatalogId.Query.Where(_DocumentVersionFileCBCollectionByCatalogId.Query.CatalogId == this.Id);
                        _DocumentVersionFileCBCollectionByCatalogId.Query.Load();

                        // Auto-hookup Foreign Keys
                        _DocumentVersionFileCBCollectionByCatalogId.fks.Add("CatalogId", this.Id);
                    }

                }

                return _DocumentVersionFileCBCollectionByCatalogId;
            }

            set
            {
                if (value != null) throw new Exception("'value' Must be null");

                if(_DocumentVersionFileCBCollectionByCatalogId != null)
                {
                    this.RemovePostSave("DocumentVersionFileCBCollectionByCatalogId");
                    _DocumentVersionFileCBCollectionByCatalogId = null;
                    
                    this.OnPropertyChanged("DocumentVersionFileCBCollectionByCatalogId");
                }
            } 	
        }

        /// <summary>
        /// Useful for Xml Serialization - get Object(s) of Type ExportDataTemplate from
        /// 1st relationship path (One-To-Many: [ExportDataTemplate] where( [CatalogId] = [Catalog].[Id] ))
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public Dravobex.ContentCentral.BusinessObjects.ExportDataTemplateCollection ExportDataTemplateCollectionByCatalogId
        {
            get
            {
                // Same lazy pattern, filtered on ExportDataTemplate.CatalogId.
                if(_ExportDataTemplateCollectionByCatalogId == null)
                {
                    _ExportDataTemplateCollectionByCatalogId = new ExportDataTemplateCollection();
                    _ExportDataTemplateCollectionByCatalogId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPostSave("ExportDataTemplateCollectionByCatalogId", _ExportDataTemplateCollectionByCatalogId);

                    if (!this.Id.HasValue)
                    {
                        // Don't try to load on Add New
                    }
                    else
                    {
                        _ExportDataTemplateCollectionByCatalogId.Query.Where(_ExportDataTemplateCollectionByCatalogId.Query.CatalogId == this.Id);
                        _ExportDataTemplateCollectionByCatalogId.Query.Load();

                        // Auto-hookup Foreign Keys
                        _ExportDataTemplateCollectionByCatalogId.fks.Add("CatalogId", this.Id);
                    }

                }

                return _ExportDataTemplateCollectionByCatalogId;
            }

            set
            {
                if (value != null) throw new Exception("'value' Must be null");

                if(_ExportDataTemplateCollectionByCatalogId != null)
                {
                    this.RemovePostSave("ExportDataTemplateCollectionByCatalogId");
                    _ExportDataTemplateCollectionByCatalogId = null;
                    
                    this.OnPropertyChanged("ExportDataTemplateCollectionByCatalogId");
                }
            } 	
        }

        /// <summary>
        /// Useful for Xml Serialization - get Object(s) of Type ExternalApplication from
        /// 1st relationship path (One-To-Many: [ExternalApplication] where( [CatalogId] = [Catalog].[Id] ))
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public Dravobex.ContentCentral.BusinessObjects.ExternalApplicationCollection ExternalApplicationCollectionByCatalogId
        {
            get
            {
                // Save's delete branch reads this collection to find the external applications
                // that have no DocTypeId.
                if(_ExternalApplicationCollectionByCatalogId == null)
                {
                    _ExternalApplicationCollectionByCatalogId = new ExternalApplicationCollection();
                    _ExternalApplicationCollectionByCatalogId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPostSave("ExternalApplicationCollectionByCatalogId", _ExternalApplicationCollectionByCatalogId);

                    if (!this.Id.HasValue)
                    {
                        // Don't try to load on Add New
                    }
                    else
                    {
                        _ExternalApplicationCollectionByCatalogId.Query.Where(_ExternalApplicationCollectionByCatalogId.Query.CatalogId == this.Id);
                        _ExternalApplicationCollectionByCatalogId.Query.Load();

                        // Auto-hookup Foreign Keys
                        _ExternalApplicationCollectionByCatalogId.fks.Add("CatalogId", this.Id);
                    }

                }

                return _ExternalApplicationCollectionByCatalogId;
            }

            set
            {
                if (value != null) throw new Exception("'value' Must be null");

                if(_ExternalApplicationCollectionByCatalogId != null)
                {
                    this.RemovePostSave("ExternalApplicationCollectionByCatalogId");
                    _ExternalApplicationCollectionByCatalogId = null;
                    
                    this.OnPropertyChanged("ExternalApplicationCollectionByCatalogId");
                }
            } 	
        }

        /// <summary>
        /// Useful for Xml Serialization - get Object(s) of Type ReportFilterCatalog from
        /// 1st relationship path (One-To-Many: [ReportFilterCatalog] where( [CatalogId] = [Catalog].[Id] ))
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public Dravobex.ContentCentral.BusinessObjects.ReportFilterCatalogCollection ReportFilterCatalogCollectionByCatalogId
        {
            get
            {
                // Same lazy pattern, filtered on ReportFilterCatalog.CatalogId.
                if(_ReportFilterCatalogCollectionByCatalogId == null)
                {
                    _ReportFilterCatalogCollectionByCatalogId = new ReportFilterCatalogCollection();
                    _ReportFilterCatalogCollectionByCatalogId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPostSave("ReportFilterCatalogCollectionByCatalogId", _ReportFilterCatalogCollectionByCatalogId);

                    if (!this.Id.HasValue)
                    {
                        // Don't try to load on Add New
                    }
                    else
                    {
                        _ReportFilterCatalogCollectionByCatalogId.Query.Where(_ReportFilterCatalogCollectionByCatalogId.Query.CatalogId == this.Id);
                        _ReportFilterCatalogCollectionByCatalogId.Query.Load();

                        // Auto-hookup Foreign Keys
                        _ReportFilterCatalogCollectionByCatalogId.fks.Add("CatalogId", this.Id);
                    }

                }

                return _ReportFilterCatalogCollectionByCatalogId;
            }

            set
            {
                if (value != null) throw new Exception("'value' Must be null");

                if(_ReportFilterCatalogCollectionByCatalogId != null)
                {
                    this.RemovePostSave("ReportFilterCatalogCollectionByCatalogId");
                    _ReportFilterCatalogCollectionByCatalogId = null;
                    
                    this.OnPropertyChanged("ReportFilterCatalogCollectionByCatalogId");
                }
            } 	
        }

        /// <summary>
        /// Useful for Xml Serialization - get Object(s) of Type ServiceCommand from
        /// 1st relationship path (One-To-Many: [ServiceCommand] where( [CatalogId] = [Catalog].[Id] ))
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public Dravobex.ContentCentral.BusinessObjects.ServiceCommandCollection ServiceCommandCollectionByCatalogId
        {
            get
            {
                // Same lazy pattern, filtered on ServiceCommand.CatalogId.
                if(_ServiceCommandCollectionByCatalogId == null)
                {
                    _ServiceCommandCollectionByCatalogId = new ServiceCommandCollection();
                    _ServiceCommandCollectionByCatalogId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPostSave("ServiceCommandCollectionByCatalogId", _ServiceCommandCollectionByCatalogId);

                    if (!this.Id.HasValue)
                    {
                        // Don't try to load on Add New
                    }
                    else
                    {
                        _ServiceCommandCollectionByCatalogId.Query.Where(_ServiceCommandCollectionByCatalogId.Query.CatalogId == this.Id);
                        _ServiceCommandCollectionByCatalogId.Query.Load();

                        // Auto-hookup Foreign Keys
                        _ServiceCommandCollectionByCatalogId.fks.Add("CatalogId", this.Id);
                    }

                }

                return _ServiceCommandCollectionByCatalogId;
            }

            set
            {
                if (value != null) throw new Exception("'value' Must be null");

                if(_ServiceCommandCollectionByCatalogId != null)
                {
                    this.RemovePostSave("ServiceCommandCollectionByCatalogId");
                    _ServiceCommandCollectionByCatalogId = null;
                    
                    this.OnPropertyChanged("ServiceCommandCollectionByCatalogId");
                }
            } 	
        }

        /// <summary>
        /// Useful for Xml Serialization - get Object(s) of Type UserOptions from
        /// 1st relationship path (One-To-Many: [UserOptions] where( [DefaultCaptureCatalogId] = [Catalog].[Id] ))
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public Dravobex.ContentCentral.BusinessObjects.UserOptionsCollection UserOptionsCollectionByDefaultCaptureCatalogId
        {
            get
            {
                // Filtered on DefaultCaptureCatalogId; Save's delete branch nulls that column on
                // every row here and saves the collection.
                if(_UserOptionsCollectionByDefaultCaptureCatalogId == null)
                {
                    _UserOptionsCollectionByDefaultCaptureCatalogId = new UserOptionsCollection();
                    _UserOptionsCollectionByDefaultCaptureCatalogId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPostSave("UserOptionsCollectionByDefaultCaptureCatalogId", _UserOptionsCollectionByDefaultCaptureCatalogId);

                    if (!this.Id.HasValue)
                    {
                        // Don't try to load on Add New
                    }
                    else
                    {
                        // The foreign key registered below is DefaultCaptureCatalogId, to match
                        // this filter.
                        _UserOptionsCollectionByDefaultCaptureCatalogId.Query.Where(_UserOptionsCollectionByDefaultCaptureCatalogId.Query.DefaultCaptureCatalogId == this.Id);
                        _UserOptionsCollectionByDefaultCaptureCatalogId.Query.Load();

                        // Auto-hookup Foreign Keys
                        _UserOptionsCollectionByDefaultCaptureCatalogId.fks.Add("DefaultCaptureCatalogId", this.Id);
                    }

                }

                return _UserOptionsCollectionByDefaultCaptureCatalogId;
            }

            set
            {
                if (value != null) throw new Exception("'value' Must be null");

                if(_UserOptionsCollectionByDefaultCaptureCatalogId != null)
                {
                    this.RemovePostSave("UserOptionsCollectionByDefaultCaptureCatalogId");
                    _UserOptionsCollectionByDefaultCaptureCatalogId = null;
                    
                    this.OnPropertyChanged("UserOptionsCollectionByDefaultCaptureCatalogId");
                }
            } 	
        }

        /// <summary>
        /// Useful for Xml Serialization - get Object(s) of Type WorkflowAction from
        /// 1st relationship path (One-To-Many: [WorkflowAction] where( [CatalogId] = [Catalog].[Id] ))
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public Dravobex.ContentCentral.BusinessObjects.WorkflowActionCollection WorkflowActionCollectionByCatalogId
        {
            get
            {
                // Workflow actions whose CatalogId is this catalog; passed to the first
                // RemoveAssociatedRecords call in Save.
                if(_WorkflowActionCollectionByCatalogId == null)
                {
                    _WorkflowActionCollectionByCatalogId = new WorkflowActionCollection();
                    _WorkflowActionCollectionByCatalogId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPostSave("WorkflowActionCollectionByCatalogId", _WorkflowActionCollectionByCatalogId);

                    if (!this.Id.HasValue)
                    {
                        // Don't try to load on Add New
                    }
                    else
                    {
                        _WorkflowActionCollectionByCatalogId.Query.Where(_WorkflowActionCollectionByCatalogId.Query.CatalogId == this.Id);
                        _WorkflowActionCollectionByCatalogId.Query.Load();

                        // Auto-hookup Foreign Keys
                        _WorkflowActionCollectionByCatalogId.fks.Add("CatalogId", this.Id);
                    }

                }

                return _WorkflowActionCollectionByCatalogId;
            }

            set
            {
                if (value != null) throw new Exception("'value' Must be null");

                if(_WorkflowActionCollectionByCatalogId != null)
                {
                    this.RemovePostSave("WorkflowActionCollectionByCatalogId");
                    _WorkflowActionCollectionByCatalogId = null;
                    
                    this.OnPropertyChanged("WorkflowActionCollectionByCatalogId");
                }
            } 	
        }

        /// <summary>
        /// Useful for Xml Serialization - get Object(s) of Type WorkflowAction from
        /// 2nd relationship path (One-To-Many: [WorkflowAction] where( [NewCatalogId] = [Catalog].[Id] ))
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public Dravobex.ContentCentral.BusinessObjects.WorkflowActionCollection WorkflowActionCollectionByNewCatalogId
        {
            get
            {
                // Workflow actions that name this catalog as NewCatalogId; passed to the second
                // RemoveAssociatedRecords call in Save.
                if(_WorkflowActionCollectionByNewCatalogId == null)
                {
                    _WorkflowActionCollectionByNewCatalogId = new WorkflowActionCollection();
                    _WorkflowActionCollectionByNewCatalogId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPostSave("WorkflowActionCollectionByNewCatalogId", _WorkflowActionCollectionByNewCatalogId);

                    if (!this.Id.HasValue)
                    {
                        // Don't try to load on Add New
                    }
                    else
                    {
                        // Filter and foreign key both use NewCatalogId, so this collection never
                        // overlaps with the CatalogId relation unless a row holds this Id in both
                        // columns.
                        _WorkflowActionCollectionByNewCatalogId.Query.Where(_WorkflowActionCollectionByNewCatalogId.Query.NewCatalogId == this.Id);
                        _WorkflowActionCollectionByNewCatalogId.Query.Load();

                        // Auto-hookup Foreign Keys
                        _WorkflowActionCollectionByNewCatalogId.fks.Add("NewCatalogId", this.Id);
                    }

                }

                return _WorkflowActionCollectionByNewCatalogId;
            }

            set
            {
                if (value != null) throw new Exception("'value' Must be null");

                if(_WorkflowActionCollectionByNewCatalogId != null)
                {
                    this.RemovePostSave("WorkflowActionCollectionByNewCatalogId");
                    _WorkflowActionCollectionByNewCatalogId = null;
                    
                    this.OnPropertyChanged("WorkflowActionCollectionByNewCatalogId");
                }
            } 	
        }

        /// <summary>
        /// Useful for Xml Serialization - get Object(s) of Type WorkflowTrigger from
        /// 1st relationship path (One-To-Many: [WorkflowTrigger] where( [CatalogId] = [Catalog].[Id] ))
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public Dravobex.ContentCentral.BusinessObjects.WorkflowTriggerCollection WorkflowTriggerCollectionByCatalogId
        {
            get
            {
                // Workflow triggers of this catalog; passed only to the first
                // RemoveAssociatedRecords call.
                if(_WorkflowTriggerCollectionByCatalogId == null)
                {
                    _WorkflowTriggerCollectionByCatalogId = new WorkflowTriggerCollection();
                    _WorkflowTriggerCollectionByCatalogId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPostSave("WorkflowTriggerCollectionByCatalogId", _WorkflowTriggerCollectionByCatalogId);

                    if (!this.Id.HasValue)
                    {
                        // Don't try to load on Add New
                    }
                    else
                    {
                        _WorkflowTriggerCollectionByCatalogId.Query.Where(_WorkflowTriggerCollectionByCatalogId.Query.CatalogId == this.Id);
                        _WorkflowTriggerCollectionByCatalogId.Query.Load();

                        // Auto-hookup Foreign Keys
                        _WorkflowTriggerCollectionByCatalogId.fks.Add("CatalogId", this.Id);
                    }

                }

                return _WorkflowTriggerCollectionByCatalogId;
            }

            set
            {
                if (value != null) throw new Exception("'value' Must be null");

                if(_WorkflowTriggerCollectionByCatalogId != null)
                {
                    this.RemovePostSave("WorkflowTriggerCollectionByCatalogId");
                    _WorkflowTriggerCollectionByCatalogId = null;
                    
                    this.OnPropertyChanged("WorkflowTriggerCollectionByCatalogId");
                }
            } 	
        }


		/// <summary>
		/// Recursively Saves all pending save children and grandchildren
		/// </summary>
		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			// Describes all thirteen child relations by property name, collection type and an
			// empty element entity; each name must match a property above exactly.
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
			props.Add(new esPropertyDescriptor(this, "CatalogAdminMembershipCollectionByCatalogId", typeof(Dravobex.ContentCentral.BusinessObjects.CatalogAdminMembershipCollection), new CatalogAdminMembership())); 
			props.Add(new esPropertyDescriptor(this, "CatalogFolderToCatalogCollectionByCatalogId", typeof(Dravobex.ContentCentral.BusinessObjects.CatalogFolderToCatalogCollection), new CatalogFolderToCatalog())); 
			props.Add(new esPropertyDescriptor(this, "DocTypeCollectionByCatalogId", typeof(Dravobex.ContentCentral.BusinessObjects.DocTypeCollection), new DocType())); 
			props.Add(new esPropertyDescriptor(this, "DocumentSCollectionByCatalogId", typeof(Dravobex.ContentCentral.BusinessObjects.DocumentSCollection), new DocumentS())); 
			props.Add(new esPropertyDescriptor(this, "DocumentVersionFileCBCollectionByCatalogId", typeof(Dravobex.ContentCentral.BusinessObjects.DocumentVersionFileCBCollection), new DocumentVersionFileCB())); 
			props.Add(new esPropertyDescriptor(this, "ExportDataTemplateCollectionByCatalogId", typeof(Dravobex.ContentCentral.BusinessObjects.ExportDataTemplateCollection), new ExportDataTemplate())); 
			props.Add(new esPropertyDescriptor(this, "ExternalApplicationCollectionByCatalogId", typeof(Dravobex.ContentCentral.BusinessObjects.ExternalApplicationCollection), new ExternalApplication())); 
			props.Add(new esPropertyDescriptor(this, "ReportFilterCatalogCollectionByCatalogId", typeof(Dravobex.ContentCentral.BusinessObjects.ReportFilterCatalogCollection), new ReportFilterCatalog())); 
			props.Add(new esPropertyDescriptor(this, "ServiceCommandCollectionByCatalogId", typeof(Dravobex.ContentCentral.BusinessObjects.ServiceCommandCollection), new ServiceCommand())); 
			props.Add(new esPropertyDescriptor(this, "UserOptionsCollectionByDefaultCaptureCatalogId", typeof(Dravobex.ContentCentral.BusinessObjects.UserOptionsCollection), new UserOptions())); 
			props.Add(new esPropertyDescriptor(this, "WorkflowActionCollectionByCatalogId", typeof(Dravobex.ContentCentral.BusinessObjects.WorkflowActionCollection), new WorkflowAction())); 
			props.Add(new esPropertyDescriptor(this, "WorkflowActionCollectionByNewCatalogId", typeof(Dravobex.ContentCentral.BusinessObjects.WorkflowActionCollection), new WorkflowAction())); 
			props.Add(new esPropertyDescriptor(this, "WorkflowTriggerCollectionByCatalogId", typeof(Dravobex.ContentCentral.BusinessObjects.WorkflowTriggerCollection), new WorkflowTrigger())); 
			return props;
		}
		

		/// <summary>
		/// Update the Parents Keys for Pending Save
		/// </summary>
		protected override void ApplyPreSaveKeys()
		{
		}

		/// <summary>
		/// Updates the Primary Keys for Pending Saved Children and Grandchildren
		/// </summary>
		protected override void ApplyPostSaveKeys()
		{
            // After the catalog row is saved, the new Id is written into every added child of each
            // collection that has been read; existing children keep their keys, and unread
            // collections are skipped.
            if (this._CatalogAdminMembershipCollectionByCatalogId != null)
            {
                foreach(CatalogAdminMembership obj in this._CatalogAdminMembershipCollectionByCatalogId)
                {
                    // Only rows still marked as added get the key; for example, the folder row
                    // from CreateNewCatalogQuick receives the Id assigned by the catalog's first
                    // save.
                    if (obj.es.IsAdded)
                    {
                        obj.CatalogId = this.Id;
                    }
                }
            }
            if (this._CatalogFolderToCatalogCollectionByCatalogId != null)
            {
                foreach(CatalogFolderToCatalog obj in this._CatalogFolderToCatalogCollectionByCatalogId)
                {
                    if (obj.es.IsAdded)
                    {
                        obj.CatalogId = this.Id;
                    }
                }
            }
            if (this._DocTypeCollectionByCatalogId != null)
            {
                foreach(DocType obj in this._DocTypeCollectionByCatalogId)
                {
                    if (obj.es.IsAdded)
                    {
                        obj.CatalogId = this.Id;
                    }
                }
            }
            if (this._DocumentSCollectionByCatalogId != null)
            {
                foreach(DocumentS obj in this._DocumentSCollectionByCatalogId)
                {
                    if (obj.es.IsAdded)
                    {
                        obj.CatalogId = this.Id;
                    }
                }
            }
            if (this._DocumentVersionFileCBCollectionByCatalogId != null)
            {
                foreach(DocumentVersionFileCB obj in this._DocumentVersionFileCBCollectionByCatalogId)
                {
                    if (obj.es.IsAdded)
                    {
                        obj.CatalogId = this.Id;
                    }
                }
            }
            if (this._ExportDataTemplateCollectionByCatalogId != null)
            {
                foreach(ExportDataTemplate obj in this._ExportDataTemplateCollectionByCatalogId)
                {
                    if (obj.es.IsAdded)
                    {
                        obj.CatalogId = this.Id;
                    }
                }
            }
            if (this._ExternalApplicationCollectionByCatalogId != null)
            {
                foreach(ExternalApplication obj in this._ExternalApplicationCollectionByCatalogId)
                {
                    if (obj.es.IsAdded)
                    {
                        obj.CatalogId = this.Id;
                    }
                }
            }
            if (this._ReportFilterCatalogCollectionByCatalogId != null)
            {
                foreach(ReportFilterCatalog obj in this._ReportFilterCatalogCollectionByCatalogId)
                {
                    if (obj.es.IsAdded)
                    {
                        obj.CatalogId = this.Id;
                    }
                }
            }
            if (this._ServiceCommandCollectionByCatalogId != null)
            {
                foreach(ServiceCommand obj in this._ServiceCommandCollectionByCatalogId)
                {
                    if (obj.es.IsAdded)
                    {
                        obj.CatalogId = this.Id;
                    }
                }
            }
            if (this._UserOptionsCollectionByDefaultCaptureCatalogId != null)
            {
                foreach(UserOptions obj in this._UserOptionsCollectionByDefaultCaptureCatalogId)
                {
                    if (obj.es.IsAdded)
                    {
                        // This relation writes DefaultCaptureCatalogId instead of CatalogId.
                        obj.DefaultCaptureCatalogId = this.Id;
                    }
                }
            }
            if (this._WorkflowActionCollectionByCatalogId != null)
            {
                foreach(WorkflowAction obj in this._WorkflowActionCollectionByCatalogId)
                {
                    if (obj.es.IsAdded)
                    {
                        obj.CatalogId = this.Id;
                    }
                }
            }
            if (this._WorkflowActionCollectionByNewCatalogId != null)
            {
                foreach(WorkflowAction obj in this._WorkflowActionCollectionByNewCatalogId)
                {
                    if (obj.es.IsAdded)
                    {
                        // This relation writes NewCatalogId instead of CatalogId.
                        obj.NewCatalogId = this.Id;
                    }
                }
            }
            if (this._WorkflowTriggerCollectionByCatalogId != null)
            {
                foreach(WorkflowTrigger obj in this._WorkflowTriggerCollectionByCatalogId)
                {
                    if (obj.es.IsAdded)
                    {
                        obj.CatalogId = this.Id;
                    }
                }
            }
		}

		/// <summary>
		/// Populates Child Objects with the Keys of the Saved Parent
		/// </summary>
		protected override void ApplyPostOneSaveKeys()
		{
		}

		#endregion
		
				
		
		#region Query Logic
        /// <summary>
        /// Supplies the column and table metadata that the framework uses for this entity.
        /// </summary>
        protected override IMetadata Meta
        {
            get
            {
                return CatalogMetadata.Meta();
            }
        }
		
		/// <summary>
		/// Framework entry point for the dynamic query; it builds and initializes the same cached
		/// query that the Query property returns.
		/// </summary>
		override protected esCatalogQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new CatalogQuery();
				this.InitQuery(this.query);
			}
			return this.query;
		}
		
		[System.ComponentModel.Browsable(false)]
		public CatalogQuery Query
		{
			// Builds and initializes the query on first use; filters added through it build up on
			// the cached object.
			get
			{
				if (this.query == null)
				{
					this.query = new CatalogQuery();
					InitQuery(this.query);
				}
				
				return this.query;
			}
		}
		
		/// <summary>
		/// Drops the cached query so the next use of Query or GetDynamicQuery starts with no
		/// filters.
		/// </summary>
		public void QueryReset()
		{
			query = null;
		}
		

	    /// <summary>
	    /// Replaces the cached query with the caller's, initializes it for this entity and loads;
	    /// the query stays cached for later calls.
	    /// </summary>
	    public bool Load(CatalogQuery query)
		{
			this.query = query;
            this.InitQuery(this.query);
            return this.Query.Load();
		}
		
		#endregion

        /// <summary>
        /// Shared by Query, GetDynamicQuery, Load and both LoadCustom overloads; null until first
        /// used or after QueryReset.
        /// </summary>
        private CatalogQuery query;

	}
}
