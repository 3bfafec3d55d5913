/*
 * Describes the DocTypeFieldListSage50 table to EntitySpaces: five columns with ordinals, .NET
 * types, key flag and limits, plus a SQL Server type map and the stored procedure names for each
 * data operation. One instance is created when the static initializer of _esDefault runs
 * RegisterDelegateesDefault. That method registers the esDefault map builder and calls it once, so
 * the provider map is built before first use. Meta() hands out that instance, and
 * GetProviderMetadata finds a map builder by name in the shared mapDelegates dictionary.
 */
#region Using directives

using System;
using System.Collections.Generic;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using Dravobex.ContentCentral.BusinessObjects;

#endregion

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates the 'DocTypeFieldListSage50' table
	/// </summary>
	[Serializable]
	public class DocTypeFieldListSage50Metadata : esMetadata, IMetadata
	{
		/// <summary>
		/// Singleton returned by Meta(); assigned inside RegisterDelegateesDefault while the type
		/// lock is held.
		/// </summary>
		private static DocTypeFieldListSage50Metadata meta;
		/// <summary>
		/// Map name to builder; after type initialization it holds the single key "esDefault".
		/// </summary>
		protected static Dictionary<string, MapToMeta> mapDelegates;

		#region Protected Constructor
		
		/// <summary>
		/// Protected, so the instance comes from RegisterDelegateesDefault. Ordinals 0 to 4 follow
		/// the order in which the columns are added.
		/// </summary>
		protected DocTypeFieldListSage50Metadata()
		{
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;
	
			// Id is the primary key, and HasDefault with newid() records that SQL Server can
			// generate the GUID itself.
			c = new esColumnMetadata(DocTypeFieldListSage50Metadata.ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);	
			c.PropertyName = DocTypeFieldListSage50Metadata.PropertyNames.Id;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(newid())";
			_columns.Add(c);

	
			c = new esColumnMetadata(DocTypeFieldListSage50Metadata.ColumnNames.IntegrationApplicationId, 1, typeof(System.Guid), esSystemType.Guid);	
			c.PropertyName = DocTypeFieldListSage50Metadata.PropertyNames.IntegrationApplicationId;
			c.NumericPrecision = 0;
			_columns.Add(c);

	
			c = new esColumnMetadata(DocTypeFieldListSage50Metadata.ColumnNames.ResourceType, 2, typeof(System.String), esSystemType.String);	
			c.PropertyName = DocTypeFieldListSage50Metadata.PropertyNames.ResourceType;
			// 256 is the maximum length recorded for this nvarchar column; ResourceField uses the
			// same limit.
			c.CharacterMaxLength = 256;
			c.NumericPrecision = 0;
			_columns.Add(c);

	
			c = new esColumnMetadata(DocTypeFieldListSage50Metadata.ColumnNames.ResourceField, 3, typeof(System.String), esSystemType.String);	
			c.PropertyName = DocTypeFieldListSage50Metadata.PropertyNames.ResourceField;
			c.CharacterMaxLength = 256;
			c.NumericPrecision = 0;
			_columns.Add(c);

	
			c = new esColumnMetadata(DocTypeFieldListSage50Metadata.ColumnNames.LastCacheRefreshUtc, 4, typeof(System.DateTime), esSystemType.DateTime);	
			c.PropertyName = DocTypeFieldListSage50Metadata.PropertyNames.LastCacheRefreshUtc;
			c.NumericPrecision = 0;
			_columns.Add(c);

		}
		#endregion
		
		static public DocTypeFieldListSage50Metadata Meta()
		{
			return meta;
		}	
		
		public Guid DataID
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
			public const string IntegrationApplicationId = "IntegrationApplicationId";
			public const string ResourceType = "ResourceType";
			public const string ResourceField = "ResourceField";
			public const string LastCacheRefreshUtc = "LastCacheRefreshUtc";
		}
		#endregion	
	
		#region PropertyNames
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
		/// Dispatches to the builder registered under mapName; the Dictionary indexer throws
		/// KeyNotFoundException for a name that was never registered.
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
		/// Maps to DocTypeFieldListSage50
		/// </summary>
		private static int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(DocTypeFieldListSage50Metadata))
			{
				// Both statics start null, so the first run creates the dictionary and the
				// singleton.
				if(DocTypeFieldListSage50Metadata.mapDelegates == null)
				{
					DocTypeFieldListSage50Metadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if(DocTypeFieldListSage50Metadata.meta == null)
				{
					DocTypeFieldListSage50Metadata.meta = new DocTypeFieldListSage50Metadata();
				}

				// Binds the delegate to the singleton, then calls it once so its provider map
				// exists before any caller asks for it.
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				mapMethod("esDefault");
			}
			return 0;
		}		
		
		/// <summary>
		/// Builds the provider map on the first call and caches it in _providerMetadataMaps under
		/// "esDefault"; later calls return the cached map. Each column is paired with its SQL
		/// Server type and .NET type, and Source and Destination name the table that is read and
		/// written.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
										
				meta.AddTypeMap(@"Id", new esTypeMap(@"uniqueidentifier", @"System.Guid"));					
				meta.AddTypeMap(@"IntegrationApplicationId", new esTypeMap(@"uniqueidentifier", @"System.Guid"));					
				meta.AddTypeMap(@"ResourceType", new esTypeMap(@"nvarchar", @"System.String"));					
				meta.AddTypeMap(@"ResourceField", new esTypeMap(@"nvarchar", @"System.String"));					
				meta.AddTypeMap(@"LastCacheRefreshUtc", new esTypeMap(@"datetime", @"System.DateTime"));			
				meta.Source = "DocTypeFieldListSage50";
				meta.Destination = "DocTypeFieldListSage50";
				
				// Procedures for insert, update, delete, load-all and load-by-key, used when
				// stored-procedure access is chosen.
				meta.spInsert = "proc_DocTypeFieldListSage50Insert";				
				meta.spUpdate = "proc_DocTypeFieldListSage50Update";		
				meta.spDelete = "proc_DocTypeFieldListSage50Delete";
				meta.spLoadAll = "proc_DocTypeFieldListSage50LoadAll";
				meta.spLoadByPrimaryKey = "proc_DocTypeFieldListSage50LoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}
		#endregion
		
		/// <summary>
		/// Static field initializer: running it during type initialization fills meta and
		/// mapDelegates, so Meta() returns the built instance.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
	}
}
