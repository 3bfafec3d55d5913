/*
 * Describes the UserDefaultDocType table for EntitySpaces: four Guid columns, their property
 * names, the SQL Server type map, the table names and the stored procedure names. A single
 * instance is created when the type is initialized and is returned by Meta(). Its esDefault
 * provider metadata is built in that same step, by invoking the registered delegate once, and is
 * reused on every later request.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates the 'UserDefaultDocType' table
	/// </summary>

	[Serializable]
	public class UserDefaultDocTypeMetadata : esMetadata, IMetadata
	{
		#region Constructor

		protected UserDefaultDocTypeMetadata()
		{

			_columns = new esColumnMetadataCollection();
			
			esColumnMetadata c;

			// Id, at ordinal 0, is the only primary-key column. HasDefault and Default record that
			// the database fills it with newid(), a SQL Server function that yields a new GUID,
			// when an insert supplies no value.
			c = new esColumnMetadata(UserDefaultDocTypeMetadata.ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = UserDefaultDocTypeMetadata.PropertyNames.Id;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(newid())";
			_columns.Add(c);
				
			// UserId, CatalogId and DocTypeId take ordinals 1 to 3 and are plain Guid columns
			// outside the key, with no default.
			c = new esColumnMetadata(UserDefaultDocTypeMetadata.ColumnNames.UserId, 1, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = UserDefaultDocTypeMetadata.PropertyNames.UserId;
			c.NumericPrecision = 0;
			_columns.Add(c);
				
			c = new esColumnMetadata(UserDefaultDocTypeMetadata.ColumnNames.CatalogId, 2, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = UserDefaultDocTypeMetadata.PropertyNames.CatalogId;
			c.NumericPrecision = 0;
			_columns.Add(c);
				
			c = new esColumnMetadata(UserDefaultDocTypeMetadata.ColumnNames.DocTypeId, 3, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = UserDefaultDocTypeMetadata.PropertyNames.DocTypeId;
			c.NumericPrecision = 0;
			_columns.Add(c);
				
		}
		#endregion

		static public UserDefaultDocTypeMetadata Meta()
		{
			return meta;
		}
		public Guid DataID { get { return base._dataID; } }
		public bool MultiProviderMode { get { return false; } }

		public esColumnMetadataCollection Columns	
		{
			get { return base._columns; }
		}

		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			// Only "esDefault" is registered, so any other name makes the indexer throw
			// KeyNotFoundException instead of returning null.
			MapToMeta mapMethod = mapDelegates[mapName];

			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
		}
    
		#region ColumnNames
		public class ColumnNames
		{ 
			public const string Id = "Id";
			public const string UserId = "UserId";
			public const string CatalogId = "CatalogId";
			public const string DocTypeId = "DocTypeId";
		 }
		#endregion	
	
		#region PropertyNames
		public class PropertyNames
		{ 
			public const string Id = "Id";
			public const string UserId = "UserId";
			public const string CatalogId = "CatalogId";
			public const string DocTypeId = "DocTypeId";
		 }
		#endregion

		#region MAP esDefault
		/// <summary>
		/// Maps to UserDefaultDocType
		/// </summary>
		private static int RegisterDelegateesDefault()
		{
			// Register Column Map Delegate(s) at Startup
			lock (typeof(UserDefaultDocTypeMetadata))
			{
				if(mapDelegates == null)
				{
					mapDelegates = new Dictionary<string, esMetadata.MapToMeta>();
				}
				
				if (UserDefaultDocTypeMetadata.meta == null)
				{
					UserDefaultDocTypeMetadata.meta = new UserDefaultDocTypeMetadata();
				}

				// The delegate is bound to the singleton, and calling it right away fills the
				// cache before any caller asks for provider metadata.
				MapToMeta mapMethod = new MapToMeta(UserDefaultDocTypeMetadata.meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				mapMethod("esDefault");
			}
			return 0;
		}

		private esProviderSpecificMetadata esDefault(string mapName)
		{
			// The map is built only on the first call and stored under "esDefault"; later calls
			// return that cached object.
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				
				// Each property maps to the SQL Server uniqueidentifier type, paired with the CLR
				// type name System.Guid.
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", typeof(System.Guid).FullName));
				meta.AddTypeMap("UserId", new esTypeMap("uniqueidentifier", typeof(System.Guid).FullName));
				meta.AddTypeMap("CatalogId", new esTypeMap("uniqueidentifier", typeof(System.Guid).FullName));
				meta.AddTypeMap("DocTypeId", new esTypeMap("uniqueidentifier", typeof(System.Guid).FullName));

				meta.Source = "UserDefaultDocType";
				meta.Destination = "UserDefaultDocType";

				// esUserDefaultDocType uses spLoadByPrimaryKey whenever the connection's access
				// type is not DynamicSQL.
				meta.spInsert = "proc_UserDefaultDocTypeInsert";
				meta.spUpdate = "proc_UserDefaultDocTypeUpdate";
				meta.spDelete = "proc_UserDefaultDocTypeDelete";
				meta.spLoadAll = "proc_UserDefaultDocTypeLoadAll";
				meta.spLoadByPrimaryKey = "proc_UserDefaultDocTypeLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}
		#endregion		
		
		static private UserDefaultDocTypeMetadata meta;
		static protected Dictionary<string, MapToMeta> mapDelegates;
		/// <summary>
		/// Because registration runs from a static field initializer, it happens once, at type
		/// initialization; the returned 0 has no other use.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
	}
}
