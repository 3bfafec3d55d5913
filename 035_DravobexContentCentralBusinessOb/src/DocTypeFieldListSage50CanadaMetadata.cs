/*
 * Describes the DocTypeFieldListSage50Canada table to EntitySpaces. The constructor lists its five
 * columns with their ordinals and .NET types. The esDefault provider map adds the SQL Server
 * column types, the table used as source and destination, and the stored procedure names for
 * insert, update, delete, load-all and load-by-key. Static initialization creates one shared
 * instance, registers the esDefault builder and runs it once, so the map is cached before
 * GetProviderMetadata is first called.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class DocTypeFieldListSage50CanadaMetadata : esMetadata, IMetadata
	{
		#region Protected Constructor
	
		/// <summary>
		/// Ordinals 0 to 4 follow the table's column order. Each PropertyName comes from
		/// PropertyNames, so a lookup by property name finds the column. Id is the only primary-key
		/// column and has the SQL Server default newid(), so the database can supply the GUID.
		/// </summary>
		protected DocTypeFieldListSage50CanadaMetadata()
		{
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;

			c = new esColumnMetadata("Id", 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = DocTypeFieldListSage50CanadaMetadata.PropertyNames.Id;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(newid())";
			_columns.Add(c);
			
			c = new esColumnMetadata("IntegrationApplicationId", 1, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = DocTypeFieldListSage50CanadaMetadata.PropertyNames.IntegrationApplicationId;
			c.NumericPrecision = 0;
			_columns.Add(c);
			
			c = new esColumnMetadata("ResourceType", 2, typeof(System.String), esSystemType.String);
			c.PropertyName = DocTypeFieldListSage50CanadaMetadata.PropertyNames.ResourceType;
			c.CharacterMaxLength = 256;
			c.NumericPrecision = 0;
			_columns.Add(c);
			
			c = new esColumnMetadata("ResourceField", 3, typeof(System.String), esSystemType.String);
			c.PropertyName = DocTypeFieldListSage50CanadaMetadata.PropertyNames.ResourceField;
			c.CharacterMaxLength = 256;
			c.NumericPrecision = 0;
			_columns.Add(c);
			
			c = new esColumnMetadata("LastCacheRefreshUtc", 4, typeof(System.DateTime), esSystemType.DateTime);
			c.PropertyName = DocTypeFieldListSage50CanadaMetadata.PropertyNames.LastCacheRefreshUtc;
			c.NumericPrecision = 0;
			_columns.Add(c);
			
		}
		#endregion
		
		/// <summary>
		/// The static initializer runs before this method's first call, so the instance built by
		/// RegisterDelegateesDefault is already set.
		/// </summary>
		static public DocTypeFieldListSage50CanadaMetadata Meta()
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
		/// Only esDefault is registered. Any other name makes the Dictionary indexer throw
		/// KeyNotFoundException. For esDefault, the delegate returns the map cached at
		/// registration.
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
		/// Runs once, as the initializer of _esDefault. Under a lock on the type object it creates
		/// the delegate table and the shared instance if they are absent, then registers esDefault
		/// with Add, which throws if that name is already present. It then calls the builder so the
		/// map is cached up front. The int result exists only to feed the field initializer.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			lock (typeof(DocTypeFieldListSage50CanadaMetadata))
			{
				if(DocTypeFieldListSage50CanadaMetadata.mapDelegates == null)
				{
					DocTypeFieldListSage50CanadaMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if (DocTypeFieldListSage50CanadaMetadata.meta == null)
				{
					DocTypeFieldListSage50CanadaMetadata.meta = new DocTypeFieldListSage50CanadaMetadata();
				}

	
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				mapMethod("esDefault");
			}
			
			return 0;
		}	
		
		/// <summary>
		/// Builds the map only when _providerMetadataMaps lacks mapName and stores it under
		/// esDefault. Every later call returns that same object.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				
				
				
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("IntegrationApplicationId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("ResourceType", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("ResourceField", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("LastCacheRefreshUtc", new esTypeMap("datetime", "System.DateTime"));			
				
				
				
				meta.Source = "DocTypeFieldListSage50Canada";
				meta.Destination = "DocTypeFieldListSage50Canada";
				
				meta.spInsert = "proc_DocTypeFieldListSage50CanadaInsert";				
				meta.spUpdate = "proc_DocTypeFieldListSage50CanadaUpdate";		
				meta.spDelete = "proc_DocTypeFieldListSage50CanadaDelete";
				meta.spLoadAll = "proc_DocTypeFieldListSage50CanadaLoadAll";
				meta.spLoadByPrimaryKey = "proc_DocTypeFieldListSage50CanadaLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}
		
		#endregion

		/// <summary>
		/// Neither field has an initializer, so the values stored by RegisterDelegateesDefault,
		/// which runs from the _esDefault initializer below, are not reset afterwards.
		/// </summary>
		static private DocTypeFieldListSage50CanadaMetadata meta;
		static protected Dictionary<string, MapToMeta> mapDelegates;
		static private int _esDefault = RegisterDelegateesDefault();
	}
}
