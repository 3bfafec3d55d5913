/*
 * Describes the ReportFilterSystemFieldMatch table to the EntitySpaces layer. One shared instance
 * holds the six column descriptions. Under the map name esDefault it also holds the SQL types, the
 * table name and the stored procedure names. A static field initializer runs
 * RegisterDelegateesDefault while the type is initialized; it builds that instance, stores the
 * esDefault builder delegate and calls it once, so the provider map exists before any lookup.
 * Entities and queries reach the instance through Meta() and ask for provider details by map name
 * through GetProviderMetadata.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class ReportFilterSystemFieldMatchMetadata : esMetadata, IMetadata
	{
		/// <summary>
		/// The single shared instance; it stays null until RegisterDelegateesDefault runs during
		/// type initialization.
		/// </summary>
		private static ReportFilterSystemFieldMatchMetadata meta;
		/// <summary>
		/// Maps a map name to the delegate that builds its provider metadata; only esDefault is
		/// added here.
		/// </summary>
		protected static Dictionary<string, MapToMeta> mapDelegates;

		#region Protected Constructor
		/// <summary>
		/// Protected, so the only instance is the one RegisterDelegateesDefault creates. The second
		/// constructor argument is the column ordinal, counting 0 to 5 in table order.
		/// </summary>
		protected ReportFilterSystemFieldMatchMetadata()
		{
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;
			
			c = new esColumnMetadata(ReportFilterSystemFieldMatchMetadata.ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = ReportFilterSystemFieldMatchMetadata.PropertyNames.Id;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			// A SQL Server default expression, so the database supplies a new value when a row is
			// inserted without an Id.
			c.Default = @"(newid())";
			_columns.Add(c);
				
			c = new esColumnMetadata(ReportFilterSystemFieldMatchMetadata.ColumnNames.ReportFilterSystemFieldId, 1, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = ReportFilterSystemFieldMatchMetadata.PropertyNames.ReportFilterSystemFieldId;
			c.NumericPrecision = 0;
			_columns.Add(c);
				
			c = new esColumnMetadata(ReportFilterSystemFieldMatchMetadata.ColumnNames.MatchType, 2, typeof(string), esSystemType.String);
			c.PropertyName = ReportFilterSystemFieldMatchMetadata.PropertyNames.MatchType;
			// Lengths are in characters: 50 for MatchType and 560 for each of the two match
			// values.
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
				
			c = new esColumnMetadata(ReportFilterSystemFieldMatchMetadata.ColumnNames.MatchValue, 3, typeof(string), esSystemType.String);
			c.PropertyName = ReportFilterSystemFieldMatchMetadata.PropertyNames.MatchValue;
			c.CharacterMaxLength = 560;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
				
			c = new esColumnMetadata(ReportFilterSystemFieldMatchMetadata.ColumnNames.MatchValue2, 4, typeof(string), esSystemType.String);
			c.PropertyName = ReportFilterSystemFieldMatchMetadata.PropertyNames.MatchValue2;
			c.CharacterMaxLength = 560;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			// MatchValue2 is the only column here marked nullable.
			c.IsNullable = true;
			_columns.Add(c);
				
			c = new esColumnMetadata(ReportFilterSystemFieldMatchMetadata.ColumnNames.ItemOrder, 5, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = ReportFilterSystemFieldMatchMetadata.PropertyNames.ItemOrder;
			c.NumericPrecision = 10;
			c.HasDefault = true;
			// The ordering column defaults to 1 in the database.
			c.Default = @"((1))";
			_columns.Add(c);
				
		}
		#endregion
		
		/// <summary>
		/// Reading the static field means the static initializers have already run, so callers get
		/// the instance built during registration rather than null.
		/// </summary>
		static public ReportFilterSystemFieldMatchMetadata Meta()
		{
			return meta;
		}	
		
		public  Guid DataID
		{
			get { return base._dataID; }
		}

		public bool MultiProviderMode
		{
			get { return false; }
		}
		
		public esColumnMetadataCollection Columns
		{
			get	{ return base._columns; }
		}
		
		#region ColumnNames
		public class ColumnNames
		{ 
			public const string Id = "Id";
			public const string ReportFilterSystemFieldId = "ReportFilterSystemFieldId";
			public const string MatchType = "MatchType";
			public const string MatchValue = "MatchValue";
			public const string MatchValue2 = "MatchValue2";
			public const string ItemOrder = "ItemOrder";
		}
		#endregion	
	
		#region PropertyNames
		public class PropertyNames
		{ 
			public const string Id = "Id";
			public const string ReportFilterSystemFieldId = "ReportFilterSystemFieldId";
			public const string MatchType = "MatchType";
			public const string MatchValue = "MatchValue";
			public const string MatchValue2 = "MatchValue2";
			public const string ItemOrder = "ItemOrder";
		}
		#endregion	

		/// <summary>
		/// Looks up the name in mapDelegates and runs that builder. A name that was never
		/// registered, which here means anything but esDefault, makes the Dictionary indexer throw
		/// KeyNotFoundException.
		/// </summary>
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			MapToMeta mapMethod = mapDelegates[mapName];

			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
		}
	
		#region MAP esDefault
		
		/// <summary>
		/// Maps to ReportFilterSystemFieldMatch
		/// </summary>
		private static int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(ReportFilterSystemFieldMatchMetadata))
			{
                // Each field is checked on its own, so the body still works if either one was
                // already set; the lock on the type lets only one thread do this at a time.
                if (ReportFilterSystemFieldMatchMetadata.mapDelegates == null)
				{
					ReportFilterSystemFieldMatchMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if (ReportFilterSystemFieldMatchMetadata.meta == null)
				{
					ReportFilterSystemFieldMatchMetadata.meta = new ReportFilterSystemFieldMatchMetadata();
				}
								
				// The delegate is bound to the shared instance, and calling it now builds and
				// caches the esDefault map up front. Running this body a second time would throw
				// on the duplicate key passed to Add.
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				mapMethod("esDefault");
			}
			return 0;
		}		
	
		/// <summary>
		/// Builds the provider map on the first call and caches it in _providerMetadataMaps under
		/// esDefault; later calls return the cached object.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if (!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				
				
					// Each entry pairs a column name with its SQL Server type and its .NET type.
					meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
						
					meta.AddTypeMap("ReportFilterSystemFieldId", new esTypeMap("uniqueidentifier", "System.Guid"));
						
					meta.AddTypeMap("MatchType", new esTypeMap("nvarchar", "System.String"));
						
					meta.AddTypeMap("MatchValue", new esTypeMap("nvarchar", "System.String"));
						
					meta.AddTypeMap("MatchValue2", new esTypeMap("nvarchar", "System.String"));
						
					meta.AddTypeMap("ItemOrder", new esTypeMap("int", "System.Int32"));
						
				
				
				
				// Source and Destination both name the same table, so reads and writes use
				// ReportFilterSystemFieldMatch.
				meta.Source = "ReportFilterSystemFieldMatch";
				meta.Destination = "ReportFilterSystemFieldMatch";
				
				meta.spInsert = "proc_ReportFilterSystemFieldMatchInsert";				
				meta.spUpdate = "proc_ReportFilterSystemFieldMatchUpdate";		
				meta.spDelete = "proc_ReportFilterSystemFieldMatchDelete";
				meta.spLoadAll = "proc_ReportFilterSystemFieldMatchLoadAll";
				meta.spLoadByPrimaryKey = "proc_ReportFilterSystemFieldMatchLoadByPrimaryKey";
		
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}
		#endregion

        /// <summary>
        /// Initializing this field is what runs RegisterDelegateesDefault as part of type
        /// initialization; nothing else in the class calls it.
        /// </summary>
        private static int _esDefault = RegisterDelegateesDefault();
	}
}
