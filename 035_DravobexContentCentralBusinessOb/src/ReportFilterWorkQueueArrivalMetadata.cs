/*
 * Describes the ReportFilterWorkQueueArrival table to EntitySpaces. It holds three columns with
 * their types, key and database defaults, plus a provider map with database types, the table name
 * and stored procedure names. A static field initializer runs RegisterDelegateesDefault once. That
 * creates the single metadata instance, registers the esDefault delegate and calls it, so the
 * provider map is built and cached up front. Query classes reach the instance through Meta(), and
 * GetProviderMetadata returns the cached map by name.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{

    [Serializable]
    public class ReportFilterWorkQueueArrivalMetadata : esMetadata, IMetadata
    {
        private static ReportFilterWorkQueueArrivalMetadata meta;
        /// <summary>
        /// Maps a map name to the delegate that builds that provider map; only "esDefault" is added
        /// here.
        /// </summary>
        protected static Dictionary<string, MapToMeta> mapDelegates;

        protected ReportFilterWorkQueueArrivalMetadata()
        {
            _columns = new esColumnMetadataCollection();
            esColumnMetadata c;

            // Ordinals 0 to 2 follow column order. Id is the primary key, and the database fills
            // it with newid() when an insert omits it.
            c = new esColumnMetadata(ReportFilterWorkQueueArrivalMetadata.ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
            c.PropertyName = ReportFilterWorkQueueArrivalMetadata.PropertyNames.Id;
            c.IsInPrimaryKey = true;
            c.NumericPrecision = 0;
            c.HasDefault = true;
            c.Default = @"(newid())";
            _columns.Add(c);

            c = new esColumnMetadata(ReportFilterWorkQueueArrivalMetadata.ColumnNames.ReportTemplateId, 1, typeof(System.Guid), esSystemType.Guid);
            c.PropertyName = ReportFilterWorkQueueArrivalMetadata.PropertyNames.ReportTemplateId;
            c.NumericPrecision = 0;
            _columns.Add(c);

            // Limited to 50 characters, with an empty string as the database default.
            c = new esColumnMetadata(ReportFilterWorkQueueArrivalMetadata.ColumnNames.WorkQueueArrivalKey, 2, typeof(System.String), esSystemType.String);
            c.PropertyName = ReportFilterWorkQueueArrivalMetadata.PropertyNames.WorkQueueArrivalKey;
            c.CharacterMaxLength = 50;
            c.NumericPrecision = 0;
            c.HasDefault = true;
            c.Default = @"('')";
            _columns.Add(c);
        }

        public static ReportFilterWorkQueueArrivalMetadata Meta()
	    {
	        return meta;
	    }
	    
		public Guid DataID { get { return base._dataID; } }

        public bool MultiProviderMode
        {
            get { return false; }
        }

	    public esColumnMetadataCollection Columns		
	    {
            get	{ return base._columns; }
	    }

	    #region ColumnNames
	    /// <summary>
	    /// Column names address row fields, while property names are what FindByPropertyName and
	    /// change notifications use; here both sets hold the same strings.
	    /// </summary>
	    public class ColumnNames
        { 
            public const string Id = "Id";
            public const string ReportTemplateId = "ReportTemplateId";
            public const string WorkQueueArrivalKey = "WorkQueueArrivalKey";
        };
        #endregion
        
        #region PropertyNames
        public class PropertyNames
        { 
            public const string Id = "Id";
            public const string ReportTemplateId = "ReportTemplateId";
            public const string WorkQueueArrivalKey = "WorkQueueArrivalKey";
        };
        #endregion
        
        public esProviderSpecificMetadata GetProviderMetadata(string mapName)
        {
            // The indexer throws KeyNotFoundException for a name never registered; the null branch
            // is reached only for a registered null delegate.
            MapToMeta mapMethod = mapDelegates[mapName];

            if (mapMethod != null)             
			    return mapMethod(mapName);             
			else            
                return null;            
        }

        private static int RegisterDelegateesDefault()
        {
	        // This is only executed once per the life of the application
            lock (typeof(ReportFilterWorkQueueArrivalMetadata))
            {
                if (ReportFilterWorkQueueArrivalMetadata.mapDelegates == null)
                {
                    ReportFilterWorkQueueArrivalMetadata.mapDelegates = new Dictionary<string, esMetadata.MapToMeta>();
                }

                if (ReportFilterWorkQueueArrivalMetadata.meta == null)
                {
                    ReportFilterWorkQueueArrivalMetadata.meta = new ReportFilterWorkQueueArrivalMetadata();
                }

				// Calling the delegate right away builds the esDefault map now, so later lookups
				// return the cached object.
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
                mapMethod("esDefault");
            }
            return 0;
        }

		private esProviderSpecificMetadata esDefault(string mapName)
        {
            // The check uses mapName, but the map is stored and returned under "esDefault". Called
            // with "esDefault", the first call builds it and later calls return the same instance.
            if(!_providerMetadataMaps.ContainsKey(mapName))
            {
                esProviderSpecificMetadata meta = new esProviderSpecificMetadata();

				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));				
				meta.AddTypeMap("ReportTemplateId", new esTypeMap("uniqueidentifier", "System.Guid"));				
				meta.AddTypeMap("WorkQueueArrivalKey", new esTypeMap("nvarchar", "System.String"));			
				
					
				meta.Source = "ReportFilterWorkQueueArrival";
				meta.Destination = "ReportFilterWorkQueueArrival";
				
				// Procedure names for insert, update, delete and loading when access goes through
				// stored procedures instead of dynamic SQL.
				meta.spInsert = "proc_ReportFilterWorkQueueArrivalInsert";				
				meta.spUpdate = "proc_ReportFilterWorkQueueArrivalUpdate";		
				meta.spDelete = "proc_ReportFilterWorkQueueArrivalDelete";
				meta.spLoadAll = "proc_ReportFilterWorkQueueArrivalLoadAll";
				meta.spLoadByPrimaryKey = "proc_ReportFilterWorkQueueArrivalLoadByPrimaryKey";
                this._providerMetadataMaps["esDefault"] = meta;
            }

            return this._providerMetadataMaps["esDefault"];
        }

        /// <summary>
        /// Initializing this static field runs RegisterDelegateesDefault once, so meta is set
        /// before Meta() reads it.
        /// </summary>
        private static int _esDefault = RegisterDelegateesDefault();
        
    }
}
