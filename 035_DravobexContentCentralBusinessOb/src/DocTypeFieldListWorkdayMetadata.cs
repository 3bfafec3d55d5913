/*
 * Maps the DocTypeFieldListWorkday table for EntitySpaces: seven columns with ordinals, .NET types
 * and lengths, plus a SQL Server type map, table name and CRUD stored procedure names. Loading the
 * type runs RegisterDelegateesDefault from the _esDefault initializer. That builds the shared
 * instance returned by Meta(), registers the esDefault builder in mapDelegates and calls it once,
 * caching the provider map. Later, GetProviderMetadata("esDefault") returns that cached map, and
 * query classes such as esDocTypeFieldListWorkdayQuery read columns through Meta().
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class DocTypeFieldListWorkdayMetadata : esMetadata, IMetadata
	{
		#region Protected Constructor

		/// <summary>
		/// Columns are added in ordinal order 0 to 6. Id is the sole key column and defaults to
		/// newid() in SQL Server. ServiceType is an Int32 with precision 10, matching a SQL int.
		/// The three Service strings are limited to 256 characters.
		/// </summary>
		protected DocTypeFieldListWorkdayMetadata()
		{
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;

			c = new esColumnMetadata("Id", 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = DocTypeFieldListWorkdayMetadata.PropertyNames.Id;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(newid())";
			_columns.Add(c);
			
			c = new esColumnMetadata("IntegrationApplicationId", 1, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = DocTypeFieldListWorkdayMetadata.PropertyNames.IntegrationApplicationId;
			c.NumericPrecision = 0;
			_columns.Add(c);
			
			c = new esColumnMetadata("ServiceType", 2, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = DocTypeFieldListWorkdayMetadata.PropertyNames.ServiceType;
			c.NumericPrecision = 10;
			_columns.Add(c);
			
			c = new esColumnMetadata("Service", 3, typeof(System.String), esSystemType.String);
			c.PropertyName = DocTypeFieldListWorkdayMetadata.PropertyNames.Service;
			c.CharacterMaxLength = 256;
			c.NumericPrecision = 0;
			_columns.Add(c);
			
			c = new esColumnMetadata("ServiceOperation", 4, typeof(System.String), esSystemType.String);
			c.PropertyName = DocTypeFieldListWorkdayMetadata.PropertyNames.ServiceOperation;
			c.CharacterMaxLength = 256;
			c.NumericPrecision = 0;
			_columns.Add(c);
			
			c = new esColumnMetadata("ServiceField", 5, typeof(System.String), esSystemType.String);
			c.PropertyName = DocTypeFieldListWorkdayMetadata.PropertyNames.ServiceField;
			c.CharacterMaxLength = 256;
			c.NumericPrecision = 0;
			_columns.Add(c);
			
			c = new esColumnMetadata("LastCacheRefreshUtc", 6, typeof(System.DateTime), esSystemType.DateTime);
			c.PropertyName = DocTypeFieldListWorkdayMetadata.PropertyNames.LastCacheRefreshUtc;
			c.NumericPrecision = 0;
			_columns.Add(c);
			
		}
		#endregion
		
		/// <summary>
		/// Returns the singleton set during static initialization; it is never null once the type
		/// has loaded.
		/// </summary>
		static public DocTypeFieldListWorkdayMetadata Meta()
		{
			return meta;
		}
		
		public Guid DataID { get { return base._dataID; } }
		public bool MultiProviderMode { get { return false; } }
		
		public esColumnMetadataCollection Columns 
		{
			get	{ return base._columns; }
		}
		
		#region ColumnNames
		public class ColumnNames
		{
			public const string Id = "Id";
			public const string IntegrationApplicationId = "IntegrationApplicationId";
			public const string ServiceType = "ServiceType";
			public const string Service = "Service";
			public const string ServiceOperation = "ServiceOperation";
			public const string ServiceField = "ServiceField";
			public const string LastCacheRefreshUtc = "LastCacheRefreshUtc";
		}
		#endregion
		
		#region PropertyNames
		public class PropertyNames
		{
			public const string Id = "Id";
			public const string IntegrationApplicationId = "IntegrationApplicationId";
			public const string ServiceType = "ServiceType";
			public const string Service = "Service";
			public const string ServiceOperation = "ServiceOperation";
			public const string ServiceField = "ServiceField";
			public const string LastCacheRefreshUtc = "LastCacheRefreshUtc";
		}
		#endregion
		
		/// <summary>
		/// The dictionary indexer throws KeyNotFoundException for names other than esDefault, the
		/// only one registered. For esDefault it runs the builder, which returns the cached map.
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
		/// The lock on the type object guards creation of the delegate table and the instance. Add
		/// throws on a duplicate name, so this registration relies on running only once per type
		/// load. Invoking the delegate immediately builds and caches the map.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			lock (typeof(DocTypeFieldListWorkdayMetadata))
			{
				if(DocTypeFieldListWorkdayMetadata.mapDelegates == null)
				{
					DocTypeFieldListWorkdayMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if (DocTypeFieldListWorkdayMetadata.meta == null)
				{
					DocTypeFieldListWorkdayMetadata.meta = new DocTypeFieldListWorkdayMetadata();
				}

	
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				mapMethod("esDefault");
			}
			
			return 0;
		}	
		
		/// <summary>
		/// On the first call the map is built and stored under esDefault. Later calls skip the
		/// build because _providerMetadataMaps already holds the key, and return the stored object.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				
				
				
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("IntegrationApplicationId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("ServiceType", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("Service", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("ServiceOperation", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("ServiceField", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("LastCacheRefreshUtc", new esTypeMap("datetime", "System.DateTime"));			
				
				
				
				meta.Source = "DocTypeFieldListWorkday";
				meta.Destination = "DocTypeFieldListWorkday";
				
				meta.spInsert = "proc_DocTypeFieldListWorkdayInsert";				
				meta.spUpdate = "proc_DocTypeFieldListWorkdayUpdate";		
				meta.spDelete = "proc_DocTypeFieldListWorkdayDelete";
				meta.spLoadAll = "proc_DocTypeFieldListWorkdayLoadAll";
				meta.spLoadByPrimaryKey = "proc_DocTypeFieldListWorkdayLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}
		
		#endregion

		/// <summary>
		/// These statics carry no initializers, so nothing resets what the _esDefault initializer
		/// below assigns to them. An initializer added to either of them after _esDefault would
		/// overwrite that work.
		/// </summary>
		static private DocTypeFieldListWorkdayMetadata meta;
		static protected Dictionary<string, MapToMeta> mapDelegates;
		static private int _esDefault = RegisterDelegateesDefault();
	}
}
