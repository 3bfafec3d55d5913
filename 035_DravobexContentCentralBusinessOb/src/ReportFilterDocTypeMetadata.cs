/*
 * Describes the ReportFilterDocType table to EntitySpaces: three GUID columns with Id as the
 * primary key, their SQL Server types, and the stored procedures for insert, update, delete and
 * loads. Type initialization runs RegisterDelegateesDefault, which creates the single instance and
 * the map-name table, then builds the "esDefault" provider metadata immediately. Meta() and
 * GetProviderMetadata return that shared state afterwards. The constructor is protected, so
 * instances come only from registration or subclasses.
 */
using System;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// Column metadata of the 'ReportFilterDocType' table.
    /// </summary>
    [Serializable]
    public class ReportFilterDocTypeMetadata : esMetadata, IMetadata
    {
        #region Meta Data ReadOnly Properties
        
        /// <summary>
        /// Table column names. The constructor pairs each one with the PropertyNames constant of
        /// the same name, and the two sets match exactly.
        /// </summary>
        public class ColumnNames
        {        
            public const string Id = "Id";
            public const string ReportTemplateId = "ReportTemplateId";
            public const string DocTypeId = "DocTypeId";
        }
        
        public class PropertyNames
        {
            public const string Id = "Id";
            public const string ReportTemplateId = "ReportTemplateId";
            public const string DocTypeId = "DocTypeId";
        }
        #endregion
        
        /// <summary>
        /// Accessing the static field meta guarantees the static initializers have run, so this
        /// returns the instance built during registration.
        /// </summary>
        static public ReportFilterDocTypeMetadata Meta()
        {
            return meta;
        }
        
        public Guid DataID
        {
            get { return base._dataID; }
        }
        
        public bool MultiProviderMode
        {
            // Always false. Registration below adds only the "esDefault" map.
            get { return false; ; }
        }
        
        public esColumnMetadataCollection Columns
        {
            get { return base._columns; }
        }
        
        static private int RegisterDelegateesDefault()
        {
            // This is only executed once per the life of the application
            lock (typeof(ReportFilterDocTypeMetadata))
            {
                // The null checks keep a second run from discarding an existing delegate table or
                // instance.
                if (ReportFilterDocTypeMetadata.mapDelegates == null)
                {
                    ReportFilterDocTypeMetadata.mapDelegates = new System.Collections.Generic.Dictionary<string, esMetadata.MapToMeta>();
                }
                
                if (ReportFilterDocTypeMetadata.meta == null)
                {
                    ReportFilterDocTypeMetadata.meta = new ReportFilterDocTypeMetadata();
                }
                
                ReportFilterDocTypeMetadata.mapDelegates[@"esDefault"] = new esMetadata.MapToMeta(ReportFilterDocTypeMetadata.meta.esDefault);
                // Calling the delegate here builds and caches the provider metadata during type
                // initialization instead of on first use.
                ReportFilterDocTypeMetadata.mapDelegates[@"esDefault"](@"esDefault");
            }
            
            return 0;
        }

        public esProviderSpecificMetadata GetProviderMetadata(string mapName)
        {
            // A name missing from mapDelegates throws KeyNotFoundException from the indexer before
            // the null test. "esDefault" is the only registered name.
            esMetadata.MapToMeta mapMethod = ReportFilterDocTypeMetadata.mapDelegates[mapName];
            return (mapMethod != null) ? mapMethod(mapName) : null;
        }
        
        private esProviderSpecificMetadata esDefault(string mapName)
        {
            // The first call builds the metadata and stores it in _providerMetadataMaps under
            // "esDefault". Every later call returns the cached object.
            if (!_providerMetadataMaps.ContainsKey(mapName))
            {
                esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
                
                // SQL Server uniqueidentifier columns, read and written as System.Guid.
                meta.AddTypeMap(@"Id", new esTypeMap(@"uniqueidentifier", @"System.Guid"));
                meta.AddTypeMap(@"ReportTemplateId", new esTypeMap(@"uniqueidentifier", @"System.Guid"));
                meta.AddTypeMap(@"DocTypeId", new esTypeMap(@"uniqueidentifier", @"System.Guid"));
                
                meta.Source = "ReportFilterDocType";
                meta.Destination = "ReportFilterDocType";
                
                // Stored procedure names for insert, update and delete, and for loading every row
                // or one row by primary key.
                meta.spInsert = "proc_ReportFilterDocTypeInsert";				
                meta.spUpdate = "proc_ReportFilterDocTypeUpdate";		
                meta.spDelete = "proc_ReportFilterDocTypeDelete";
                meta.spLoadAll = "proc_ReportFilterDocTypeLoadAll";
                meta.spLoadByPrimaryKey = "proc_ReportFilterDocTypeLoadByPrimaryKey";
                
                this._providerMetadataMaps["esDefault"] = meta;
            }
            
            return this._providerMetadataMaps["esDefault"];
        }
        
        static private ReportFilterDocTypeMetadata meta;
        static protected System.Collections.Generic.Dictionary<string, esMetadata.MapToMeta> mapDelegates;
		/// <summary>
		/// Assigned only to trigger registration at type initialization. Static initializers run
		/// top to bottom, so meta and mapDelegates must get no initializer below this line, or it
		/// would overwrite what registration created.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
        
        protected ReportFilterDocTypeMetadata()
        {
            base._columns = new esColumnMetadataCollection();
            esColumnMetadata c;
            
            // Ordinals 0 to 2 fix column positions. Id alone is in the primary key, and its
            // (newid()) default lets SQL Server generate a GUID when an insert supplies none.
            c = new esColumnMetadata(ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
            c.PropertyName = PropertyNames.Id;
            c.IsInPrimaryKey = true;
            c.NumericPrecision = 0;
            c.HasDefault = true;
            c.Default = @"(newid())";
            _columns.Add(c);
            
            // ReportTemplateId and DocTypeId have no default and are not key columns.
            c = new esColumnMetadata(ColumnNames.ReportTemplateId, 1, typeof(System.Guid), esSystemType.Guid);
            c.PropertyName = PropertyNames.ReportTemplateId;
            c.IsInPrimaryKey = false;
            c.NumericPrecision = 0;
            _columns.Add(c);
            
            c = new esColumnMetadata(ColumnNames.DocTypeId, 2, typeof(System.Guid), esSystemType.Guid);
            c.PropertyName = PropertyNames.DocTypeId;
            c.IsInPrimaryKey = false;
            c.NumericPrecision = 0;
            _columns.Add(c);
        }
    }
}
