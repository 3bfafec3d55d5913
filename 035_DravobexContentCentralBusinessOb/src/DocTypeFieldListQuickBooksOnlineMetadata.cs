/*
 * Describes the DocTypeFieldListQuickBooksOnline table to EntitySpaces: five columns with their
 * SQL Server and .NET types, plus the stored procedure names used to persist and load rows. When
 * the type initializes, the _esDefault initializer calls RegisterDelegateesDefault. That method
 * creates the single shared instance, whose protected constructor builds the column list, then
 * stores the esDefault builder as a delegate and runs it at once. Meta() hands out that instance.
 * GetProviderMetadata("esDefault") returns the provider map cached in the base class's
 * _providerMetadataMaps.
 */
using System;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// Column metadata of the 'DocTypeFieldListQuickBooksOnline' table.
    /// </summary>
    [Serializable]
    public class DocTypeFieldListQuickBooksOnlineMetadata : esMetadata, IMetadata
    {
        #region Meta Data ReadOnly Properties
        
        /// <summary>
        /// Database column names. They are spelled the same as the matching PropertyNames
        /// constants.
        /// </summary>
        public class ColumnNames
        {        
            public const string Id = "Id";
            public const string IntegrationApplicationId = "IntegrationApplicationId";
            public const string ResourceType = "ResourceType";
            public const string ResourceField = "ResourceField";
            public const string LastCacheRefreshUtc = "LastCacheRefreshUtc";
        }
        
        public class PropertyNames
        {
            public const string Id = "Id";
            public const string IntegrationApplicationId = "IntegrationApplicationId";
            public const string ResourceType = "ResourceType";
            public const string ResourceField = "ResourceField";
            public const string LastCacheRefreshUtc = "LastCacheRefreshUtc";
        }
        #endregion
        
        /// <summary>
        /// Gives back the instance created when the type was initialized. Every call returns the
        /// same object.
        /// </summary>
        static public DocTypeFieldListQuickBooksOnlineMetadata Meta()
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
        /// Called once, through the initializer of _esDefault. It fills in mapDelegates and the
        /// shared instance if they are missing, registers esDefault under the key "esDefault", and
        /// calls it so the provider map exists immediately.
        /// </summary>
        static private int RegisterDelegateesDefault()
        {
            // This is only executed once per the life of the application
            lock (typeof(DocTypeFieldListQuickBooksOnlineMetadata))
            {
                if (DocTypeFieldListQuickBooksOnlineMetadata.mapDelegates == null)
                {
                    DocTypeFieldListQuickBooksOnlineMetadata.mapDelegates = new System.Collections.Generic.Dictionary<string, esMetadata.MapToMeta>();
                }
                
                if (DocTypeFieldListQuickBooksOnlineMetadata.meta == null)
                {
                    DocTypeFieldListQuickBooksOnlineMetadata.meta = new DocTypeFieldListQuickBooksOnlineMetadata();
                }
                
                DocTypeFieldListQuickBooksOnlineMetadata.mapDelegates[@"esDefault"] = new esMetadata.MapToMeta(DocTypeFieldListQuickBooksOnlineMetadata.meta.esDefault);
                // This first call builds and caches the map, so later lookups only read it.
                DocTypeFieldListQuickBooksOnlineMetadata.mapDelegates[@"esDefault"](@"esDefault");
            }
            
            return 0;
        }

        public esProviderSpecificMetadata GetProviderMetadata(string mapName)
        {
            // No key but "esDefault" is registered, so any other mapName makes the indexer throw
            // KeyNotFoundException rather than reach the null test.
            esMetadata.MapToMeta mapMethod = DocTypeFieldListQuickBooksOnlineMetadata.mapDelegates[mapName];
            return (mapMethod != null) ? mapMethod(mapName) : null;
        }
        
        private esProviderSpecificMetadata esDefault(string mapName)
        {
            // The map is created only on the first call and reused after that.
            if (!_providerMetadataMaps.ContainsKey(mapName))
            {
                // Inside this method, meta names this local, not the static shared instance.
                esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
                
                // SQL Server types paired with .NET types for each column. They agree with the
                // types given to the column metadata in the constructor.
                meta.AddTypeMap(@"Id", new esTypeMap(@"uniqueidentifier", @"System.Guid"));
                meta.AddTypeMap(@"IntegrationApplicationId", new esTypeMap(@"uniqueidentifier", @"System.Guid"));
                meta.AddTypeMap(@"ResourceType", new esTypeMap(@"nvarchar", @"System.String"));
                meta.AddTypeMap(@"ResourceField", new esTypeMap(@"nvarchar", @"System.String"));
                meta.AddTypeMap(@"LastCacheRefreshUtc", new esTypeMap(@"datetime", @"System.DateTime"));
                
                meta.Source = "DocTypeFieldListQuickBooksOnline";
                meta.Destination = "DocTypeFieldListQuickBooksOnline";
                
                // Stored procedures for insert, update and delete, and for loading every row or a
                // single row by Id.
                meta.spInsert = "proc_DocTypeFieldListQuickBooksOnlineInsert";				
                meta.spUpdate = "proc_DocTypeFieldListQuickBooksOnlineUpdate";		
                meta.spDelete = "proc_DocTypeFieldListQuickBooksOnlineDelete";
                meta.spLoadAll = "proc_DocTypeFieldListQuickBooksOnlineLoadAll";
                meta.spLoadByPrimaryKey = "proc_DocTypeFieldListQuickBooksOnlineLoadByPrimaryKey";
                
                this._providerMetadataMaps["esDefault"] = meta;
            }
            
            return this._providerMetadataMaps["esDefault"];
        }
        
        static private DocTypeFieldListQuickBooksOnlineMetadata meta;
        static protected System.Collections.Generic.Dictionary<string, esMetadata.MapToMeta> mapDelegates;
		/// <summary>
		/// Initializing this field runs RegisterDelegateesDefault during type initialization.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
        
        /// <summary>
        /// Protected, so the shared instance comes from RegisterDelegateesDefault. Columns are
        /// added in table order with ordinals 0 to 4.
        /// </summary>
        protected DocTypeFieldListQuickBooksOnlineMetadata()
        {
            base._columns = new esColumnMetadataCollection();
            esColumnMetadata c;
            
            c = new esColumnMetadata(ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
            c.PropertyName = PropertyNames.Id;
            c.IsInPrimaryKey = true;
            c.NumericPrecision = 0;
            c.HasDefault = true;
            // Id is the sole primary-key column. When an insert omits it, the database fills it
            // with NEWID().
            c.Default = @"(newid())";
            _columns.Add(c);
            
            c = new esColumnMetadata(ColumnNames.IntegrationApplicationId, 1, typeof(System.Guid), esSystemType.Guid);
            c.PropertyName = PropertyNames.IntegrationApplicationId;
            c.IsInPrimaryKey = false;
            c.NumericPrecision = 0;
            _columns.Add(c);
            
            c = new esColumnMetadata(ColumnNames.ResourceType, 2, typeof(System.String), esSystemType.String);
            c.PropertyName = PropertyNames.ResourceType;
            c.IsInPrimaryKey = false;
            // ResourceType and ResourceField hold up to 256 characters each.
            c.CharacterMaxLength = 256;
            c.NumericPrecision = 0;
            _columns.Add(c);
            
            c = new esColumnMetadata(ColumnNames.ResourceField, 3, typeof(System.String), esSystemType.String);
            c.PropertyName = PropertyNames.ResourceField;
            c.IsInPrimaryKey = false;
            c.CharacterMaxLength = 256;
            c.NumericPrecision = 0;
            _columns.Add(c);
            
            c = new esColumnMetadata(ColumnNames.LastCacheRefreshUtc, 4, typeof(System.DateTime), esSystemType.DateTime);
            c.PropertyName = PropertyNames.LastCacheRefreshUtc;
            c.IsInPrimaryKey = false;
            c.NumericPrecision = 0;
            // Of the five columns, only LastCacheRefreshUtc is marked nullable.
            c.IsNullable = true;
            _columns.Add(c);
        }
    }
}
