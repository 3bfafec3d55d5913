/*
 * Describes the WorkflowTriggerGroup table to EntitySpaces: three Guid columns, with Id as the
 * primary key, followed by WorkflowTriggerId and GroupId. The static initializer of _esDefault
 * builds the single shared instance and registers the esDefault provider map, building that map
 * once. GetProviderMetadata looks a map up by name and returns the cached type maps, table names
 * and stored-procedure names. Meta() hands out the shared instance.
 */
using System;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// Column metadata of the 'WorkflowTriggerGroup' table.
    /// </summary>
    [Serializable]
    public class WorkflowTriggerGroupMetadata : esMetadata, IMetadata
    {
        #region Meta Data ReadOnly Properties
        
        /// <summary>
        /// ColumnNames holds database column names and PropertyNames the entity property names;
        /// they are identical here, and the constructor pairs them per column.
        /// </summary>
        public class ColumnNames
        {        
            public const string Id = "Id";
            public const string WorkflowTriggerId = "WorkflowTriggerId";
            public const string GroupId = "GroupId";
        }
        
        public class PropertyNames
        {
            public const string Id = "Id";
            public const string WorkflowTriggerId = "WorkflowTriggerId";
            public const string GroupId = "GroupId";
        }
        #endregion
        
        static public WorkflowTriggerGroupMetadata Meta()
        {
            return meta;
        }
        
        public Guid DataID
        {
            get { return base._dataID; }
        }
        
        public bool MultiProviderMode
        {
            get { return false; ; }
        }
        
        public esColumnMetadataCollection Columns
        {
            get { return base._columns; }
        }
        
        /// <summary>
        /// The null checks let a repeated run reuse the dictionary and the instance, and the lock
        /// serialises concurrent callers.
        /// </summary>
        static private int RegisterDelegateesDefault()
        {
            // This is only executed once per the life of the application
            lock (typeof(WorkflowTriggerGroupMetadata))
            {
                if (WorkflowTriggerGroupMetadata.mapDelegates == null)
                {
                    WorkflowTriggerGroupMetadata.mapDelegates = new System.Collections.Generic.Dictionary<string, esMetadata.MapToMeta>();
                }
                
                if (WorkflowTriggerGroupMetadata.meta == null)
                {
                    WorkflowTriggerGroupMetadata.meta = new WorkflowTriggerGroupMetadata();
                }
                
                WorkflowTriggerGroupMetadata.mapDelegates[@"esDefault"] = new esMetadata.MapToMeta(WorkflowTriggerGroupMetadata.meta.esDefault);
                // Invoking the delegate at once builds and caches the esDefault map, so later
                // lookups only read the cache.
                WorkflowTriggerGroupMetadata.mapDelegates[@"esDefault"](@"esDefault");
            }
            
            return 0;
        }

        public esProviderSpecificMetadata GetProviderMetadata(string mapName)
        {
            // The dictionary indexer throws KeyNotFoundException for a name never registered; the
            // null test covers only a stored null delegate.
            esMetadata.MapToMeta mapMethod = WorkflowTriggerGroupMetadata.mapDelegates[mapName];
            return (mapMethod != null) ? mapMethod(mapName) : null;
        }
        
        private esProviderSpecificMetadata esDefault(string mapName)
        {
            // Reached with mapName "esDefault", so the check and the stored key agree: the first
            // call builds the map and later calls return the cached one.
            if (!_providerMetadataMaps.ContainsKey(mapName))
            {
                esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
                
                // Maps each property to the SQL Server uniqueidentifier type and to System.Guid.
                meta.AddTypeMap(@"Id", new esTypeMap(@"uniqueidentifier", @"System.Guid"));
                meta.AddTypeMap(@"WorkflowTriggerId", new esTypeMap(@"uniqueidentifier", @"System.Guid"));
                meta.AddTypeMap(@"GroupId", new esTypeMap(@"uniqueidentifier", @"System.Guid"));
                
                meta.Source = "WorkflowTriggerGroup";
                meta.Destination = "WorkflowTriggerGroup";
                
                meta.spInsert = "proc_WorkflowTriggerGroupInsert";				
                meta.spUpdate = "proc_WorkflowTriggerGroupUpdate";		
                meta.spDelete = "proc_WorkflowTriggerGroupDelete";
                meta.spLoadAll = "proc_WorkflowTriggerGroupLoadAll";
                meta.spLoadByPrimaryKey = "proc_WorkflowTriggerGroupLoadByPrimaryKey";
                
                this._providerMetadataMaps["esDefault"] = meta;
            }
            
            return this._providerMetadataMaps["esDefault"];
        }
        
        static private WorkflowTriggerGroupMetadata meta;
        static protected System.Collections.Generic.Dictionary<string, esMetadata.MapToMeta> mapDelegates;
		/// <summary>
		/// Static initializers run in textual order, so meta and mapDelegates are still null here
		/// and RegisterDelegateesDefault creates them; the int result exists only to trigger the
		/// call during type initialisation.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
        
        /// <summary>
        /// Protected; within this class the one instance is made in RegisterDelegateesDefault.
        /// </summary>
        protected WorkflowTriggerGroupMetadata()
        {
            base._columns = new esColumnMetadataCollection();
            esColumnMetadata c;
            
            // Ordinals 0 to 2 follow the table's column order. Id is the only key column and the
            // only one given a database default, newid(), which generates a new Guid.
            c = new esColumnMetadata(ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
            c.PropertyName = PropertyNames.Id;
            c.IsInPrimaryKey = true;
            c.NumericPrecision = 0;
            c.HasDefault = true;
            c.Default = @"(newid())";
            _columns.Add(c);
            
            c = new esColumnMetadata(ColumnNames.WorkflowTriggerId, 1, typeof(System.Guid), esSystemType.Guid);
            c.PropertyName = PropertyNames.WorkflowTriggerId;
            c.IsInPrimaryKey = false;
            c.NumericPrecision = 0;
            _columns.Add(c);
            
            c = new esColumnMetadata(ColumnNames.GroupId, 2, typeof(System.Guid), esSystemType.Guid);
            c.PropertyName = PropertyNames.GroupId;
            c.IsInPrimaryKey = false;
            c.NumericPrecision = 0;
            _columns.Add(c);
        }
    }
}
