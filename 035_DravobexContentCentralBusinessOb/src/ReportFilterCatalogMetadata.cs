/*
 * Describes the ReportFilterCatalog table to EntitySpaces: three GUID columns with Id as the
 * primary key, their SQL Server types, and the stored procedures for insert, update, delete and
 * loads. Type initialization runs RegisterDelegateesDefault, which creates the single instance and
 * the map-name table, then builds the "esDefault" provider metadata at once. Meta() and
 * GetProviderMetadata then hand out that shared state. The constructor is protected, so instances
 * come only from registration or subclasses.
 */
using System;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// Column metadata of the 'ReportFilterCatalog' table.
    /// </summary>
    [Serializable]
    public class ReportFilterCatalogMetadata : esMetadata, IMetadata
    {
        #region Meta Data ReadOnly Properties
        
        /// <summary>
        /// Database column names. The constructor pairs each one with the PropertyNames constant of
        /// the same name, and here the two sets are identical.
        /// </summary>
        public class ColumnNames
        {        
            public const string Id = "Id";
            public const string ReportTemplateId = "ReportTemplateId";
            public const string CatalogId = "CatalogId";
        }
        
        public class PropertyNames
        {
            public const string Id = "Id";
            public const string ReportTemplateId = "ReportTemplateId";
            public const string CatalogId = "CatalogId";
        }
        #endregion
        
        /// <summary>
        /// Reading meta, a static field, means the static initializers have already run, so this
        /// returns the instance built by RegisterDelegateesDefault.
        /// </summary>
        static public ReportFilterCatalogMetadata Meta()
        {
            return meta;
        }
        
        public Guid DataID
        {
            get { return base._dataID; }
        }
        
        public bool MultiProviderMode
        {
            // Fixed at false. The only map registered below is "esDefault".
            get { return false; ; }
        }
        
        public esColumnMetadataCollection Columns
        {
            get { return base._columns; }
        }
        
        static private int RegisterDelegateesDefault()
        {
            // This is only executed once per the life of the application
            lock (typeof(ReportFilterCatalogMetadata))
            {
                // The null checks keep a repeated run from replacing an existing table or
                // instance.
                if (ReportFilterCatalogMetadata.mapDelegates == null)
                {
                    ReportFilterCatalogMetadata.mapDelegates = new System.Collections.Generic.Dictionary<string, esMetadata.MapToMeta>();
                }
                
                if (ReportFilterCatalogMetadata.meta == null)
                {
                    ReportFilterCatalogMetadata.meta = new ReportFilterCatalogMetadata();
                }
                
                ReportFilterCatalogMetadata.mapDelegates[@"esDefault"] = new esMetadata.MapToMeta(ReportFilterCatalogMetadata.meta.esDefault);
                // The delegate is invoked right away so the provider metadata is built and cached
                // during type initialization, not on the first query.
                ReportFilterCatalogMetadata.mapDelegates[@"esDefault"](@"esDefault");
            }
            
            return 0;
        }

        public esProviderSpecificMetadata GetProviderMetadata(string mapName)
        {
            // An unknown mapName makes the Dictionary indexer throw KeyNotFoundException before
            // the null check is reached. With the registration above, "esDefault" is the only name
            // that resolves.
            esMetadata.MapToMeta mapMethod = ReportFilterCatalogMetadata.mapDelegates[mapName];
            return (mapMethod != null) ? mapMethod(mapName) : null;
        }
        
        private esProviderSpecificMetadata esDefault(string mapName)
        {
            // Builds the metadata on the first call and caches it in _providerMetadataMaps under
            // "esDefault". Later calls return that same object.
            if (!_providerMetadataMaps.ContainsKey(mapName))
            {
                esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
                
                // uniqueidentifier is SQL Server's GUID type, mapped to System.Guid on the entity.
                meta.AddTypeMap(@"Id", new esTypeMap(@"uniqueidentifier", @"System.Guid"));
                meta.AddTypeMap(@"ReportTemplateId", new esTypeMap(@"uniqueidentifier", @"System.Guid"));
                meta.AddTypeMap(@"CatalogId", new esTypeMap(@"uniqueidentifier", @"System.Guid"));
                
                meta.Source = "ReportFilterCatalog";
                meta.Destination = "ReportFilterCatalog";
                
                // Stored procedures used for writes and for loading all rows or one row by primary
                // key.
                meta.spInsert = "proc_ReportFilterCatalogInsert";				
                meta.spUpdate = "proc_ReportFilterCatalogUpdate";		
                meta.spDelete = "proc_ReportFilterCatalogDelete";
                meta.spLoadAll = "proc_ReportFilterCatalogLoadAll";
                meta.spLoadByPrimaryKey = "proc_ReportFilterCatalogLoadByPrimaryKey";
                
                this._providerMetadataMaps["esDefault"] = meta;
            }
            
            return this._providerMetadataMaps["esDefault"];
        }
        
        static private ReportFilterCatalogMetadata meta;
        static protected System.Collections.Generic.Dictionary<string, esMetadata.MapToMeta> mapDelegates;
		/// <summary>
		/// The value is unused; the initializer exists to run registration during type
		/// initialization. Static initializers run in textual order, so an initializer added to
		/// meta or mapDelegates after this line would overwrite what registration built.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
        
        protected ReportFilterCatalogMetadata()
        {
            base._columns = new esColumnMetadataCollection();
            esColumnMetadata c;
            
            // Ordinals 0 to 2 give each column's position. Id is the only key column, and its
            // (newid()) default lets SQL Server generate the GUID when an insert supplies none.
            c = new esColumnMetadata(ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
            c.PropertyName = PropertyNames.Id;
            c.IsInPrimaryKey = true;
            c.NumericPrecision = 0;
            c.HasDefault = true;
            c.Default = @"(newid())";
            _columns.Add(c);
            
            // ReportTemplateId and CatalogId have no default and are not part of the key.
            c = new esColumnMetadata(ColumnNames.ReportTemplateId, 1, typeof(System.Guid), esSystemType.Guid);
            c.PropertyName = PropertyNames.ReportTemplateId;
            c.IsInPrimaryKey = false;
            c.NumericPrecision = 0;
            _columns.Add(c);
            
            c = new esColumnMetadata(ColumnNames.CatalogId, 2, typeof(System.Guid), esSystemType.Guid);
            c.PropertyName = PropertyNames.CatalogId;
            c.IsInPrimaryKey = false;
            c.NumericPrecision = 0;
            _columns.Add(c);
        }
    }
}
