/*
 * Describes the FolderPropertiesSession table to EntitySpaces: three columns with their database
 * defaults, plus a provider map that names the table and its insert, update, delete and load
 * stored procedures. A static initializer runs once for the type. Under a lock it creates the
 * single metadata instance, then registers and primes the "esDefault" map, so Meta() and
 * GetProviderMetadata need no setup from callers. A provider map is built on its first request and
 * then kept in the inherited map dictionary.
 */
namespace Dravobex.ContentCentral.BusinessObjects
{
    using System;
    using EntitySpaces.Core;
    using EntitySpaces.Interfaces;

    [Serializable]
    public class FolderPropertiesSessionMetadata : esMetadata, IMetadata
    {
        #region ColumnNames

        /// <summary>
        /// Database column names; here they match PropertyNames one for one, so either set resolves
        /// to the same three columns.
        /// </summary>
        public class ColumnNames
        { 
            public const string Id = "Id";
            public const string FolderInfoEncrypted = "FolderInfoEncrypted";
            public const string CreatedUtc = "CreatedUtc";
        }
        #endregion
		
        #region PropertyNames
        public class PropertyNames
        {
            public const string Id = "Id";
            public const string FolderInfoEncrypted = "FolderInfoEncrypted";
            public const string CreatedUtc = "CreatedUtc";
        }
        #endregion		
	
        #region Properties	
        public Guid DataID
        {
            get { return base._dataID; }
        }
		
        /// <summary>
        /// Always false, so this metadata describes a single provider only.
        /// </summary>
        public bool MultiProviderMode
        {
            get { return false; }
        }
		
        public esColumnMetadataCollection Columns
        {
            get	{ return base._columns; }
        }
        #endregion
				
        public esProviderSpecificMetadata GetProviderMetadata(string mapName)
        {
            // The dictionary indexer throws KeyNotFoundException for a name that was never
            // registered; the null check below only covers a registered null delegate. Only
            // "esDefault" is registered in this class.
            MapToMeta mapDelegate = mapDelegates[mapName];

            if (mapDelegate != null)
                return mapDelegate(mapName);
            else
                return null;
        }
		
        #region MAP esDefault
        /// <summary>
        /// Runs from the static field initializer of _esDefault, so once per application domain.
        /// The lock on the type object guards the lazy creation of the dictionary and the
        /// singleton. Calling the delegate at the end builds and caches the default map at once.
        /// The int result exists only so this can initialize a static field.
        /// </summary>
        static private int RegisterDelegateesDefault()
        {
            // This is only executed once per the life of the application
            lock (typeof(FolderPropertiesSessionMetadata))
            {
                if(FolderPropertiesSessionMetadata.mapDelegates == null)
                {
                    FolderPropertiesSessionMetadata.mapDelegates = new System.Collections.Generic.Dictionary<string, MapToMeta>();
                }
				
                if (FolderPropertiesSessionMetadata.meta == null)
                {
                    FolderPropertiesSessionMetadata.meta = new FolderPropertiesSessionMetadata();
                }
				
                MapToMeta mapDelegate = new MapToMeta(meta.esDefault);
                mapDelegates.Add("esDefault", mapDelegate);
                mapDelegate("esDefault");			
			
            }
            return 0;
        }
		
        private esProviderSpecificMetadata esDefault(string mapName)
        {
            // Returns the cached map when one exists under mapName; otherwise builds it and stores
            // it under "esDefault", so later "esDefault" requests hit the cache.
            if(_providerMetadataMaps.ContainsKey(mapName))
            {
                return _providerMetadataMaps[mapName];
            }

            esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
			
            // Each entry pairs the SQL Server column type with the .NET type of the matching
            // property.
            meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
            meta.AddTypeMap("FolderInfoEncrypted", new esTypeMap("nvarchar", "System.String"));
            meta.AddTypeMap("CreatedUtc", new esTypeMap("datetime", "System.DateTime"));			
			
            // Reads and writes both target the same table.
            meta.Source = "FolderPropertiesSession";
            meta.Destination = "FolderPropertiesSession";
			
            meta.spInsert = "proc_FolderPropertiesSessionInsert";				
            meta.spUpdate = "proc_FolderPropertiesSessionUpdate";		
            meta.spDelete = "proc_FolderPropertiesSessionDelete";
            meta.spLoadAll = "proc_FolderPropertiesSessionLoadAll";
            meta.spLoadByPrimaryKey = "proc_FolderPropertiesSessionLoadByPrimaryKey";
			
            _providerMetadataMaps["esDefault"] = meta;

            return _providerMetadataMaps["esDefault"];
        }
        #endregion
		
        /// <summary>
        /// meta and mapDelegates have no initializers of their own, so the values assigned during
        /// this registration are not overwritten afterwards.
        /// </summary>
        static private int _esDefault = RegisterDelegateesDefault();
	
        // Singleton pattern
        private static FolderPropertiesSessionMetadata meta;		
        protected static System.Collections.Generic.Dictionary<string, MapToMeta> mapDelegates;
		
        /// <summary>
        /// Protected, so instances come from the static singleton or from derived types. Builds the
        /// column list with ordinals 0 to 2 in table order. The defaults newid(), an empty string
        /// and getutcdate() are SQL Server expressions, and HasDefault marks that the database has
        /// a default for the column.
        /// </summary>
        protected FolderPropertiesSessionMetadata()
        {
            _columns = new esColumnMetadataCollection();
	    esColumnMetadata c;

            c = new esColumnMetadata("Id", 0, typeof(System.Guid), esSystemType.Guid);
            c.PropertyName = "Id";
            c.IsInPrimaryKey = true;
            c.NumericPrecision = 0;
            c.HasDefault = true;
            c.Default = @"(newid())";
            _columns.Add(c);
		
            c = new esColumnMetadata("FolderInfoEncrypted", 1, typeof(System.String), esSystemType.String);
            c.PropertyName = "FolderInfoEncrypted";
            // Character limit for FolderInfoEncrypted, which the type map declares as nvarchar.
            c.CharacterMaxLength = 4000;
            c.NumericPrecision = 0;
            c.HasDefault = true;
            c.Default = @"('')";
            _columns.Add(c);
		
            c = new esColumnMetadata("CreatedUtc", 2, typeof(System.DateTime), esSystemType.DateTime);
            c.PropertyName = "CreatedUtc";
            c.NumericPrecision = 0;
            c.HasDefault = true;
            c.Default = @"(getutcdate())";
            _columns.Add(c);
			
        }
        
        /// <summary>
        /// Reading meta here forces the static initializers to have run, so the result is the
        /// registered singleton rather than null.
        /// </summary>
        static public FolderPropertiesSessionMetadata Meta()
        {
            return meta;
        }
    }
}
