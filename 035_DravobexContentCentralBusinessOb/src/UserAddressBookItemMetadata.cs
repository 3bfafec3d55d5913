/*
 * Describes the UserAddressBookItem table for the data layer: six columns, their .NET types and
 * lengths, and the stored procedures for insert, update, delete and loads. The columns are a Guid
 * key with a database default, a Guid user reference and four nvarchar text fields. A single
 * shared instance is created when the type initializes: RegisterDelegateesDefault builds it,
 * registers the "esDefault" map delegate and calls it once so the provider map is cached. The
 * entity, collection and query classes read column and property names from ColumnNames and
 * PropertyNames and get this instance through Meta().
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class UserAddressBookItemMetadata : esMetadata, IMetadata
	{
		public class ColumnNames
		{
			public const string Id = "Id";
			public const string UserId = "UserId";
			public const string Email = "Email";
			public const string Fax = "Fax";
			public const string ContactName = "ContactName";
			public const string CompanyName = "CompanyName";
		}

		public class PropertyNames
		{
			public const string Id = "Id";
			public const string UserId = "UserId";
			public const string Email = "Email";
			public const string Fax = "Fax";
			public const string ContactName = "ContactName";
			public const string CompanyName = "CompanyName";
		}

		static public UserAddressBookItemMetadata Meta()
		{
			return meta;
		}	
		
		public System.Guid DataID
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
	
		#region ColumnsDefault
		/// <summary>
		/// Fills the cache only if it lacks mapName, but always reads back the "esDefault" entry.
		/// The one registered delegate passes "esDefault", so the map is built on the first call
		/// and served from the cache afterwards.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			esProviderSpecificMetadata _cache;

			if (!_providerMetadataMaps.ContainsKey(mapName))
			{
				_cache = new esProviderSpecificMetadata();

				_cache.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
				_cache.AddTypeMap("UserId", new esTypeMap("uniqueidentifier", "System.Guid"));
				_cache.AddTypeMap("Email", new esTypeMap("nvarchar", "System.String"));
				_cache.AddTypeMap("Fax", new esTypeMap("nvarchar", "System.String"));
				_cache.AddTypeMap("ContactName", new esTypeMap("nvarchar", "System.String"));
				_cache.AddTypeMap("CompanyName", new esTypeMap("nvarchar", "System.String"));			
				
				_cache.Source = "UserAddressBookItem";
				_cache.Destination = "UserAddressBookItem";
				_cache.spInsert = "proc_UserAddressBookItemInsert";
				_cache.spUpdate = "proc_UserAddressBookItemUpdate";		
				_cache.spDelete = "proc_UserAddressBookItemDelete";
				_cache.spLoadAll = "proc_UserAddressBookItemLoadAll";
				_cache.spLoadByPrimaryKey = "proc_UserAddressBookItemLoadByPrimaryKey";
					
				this._providerMetadataMaps["esDefault"] = _cache;
			}

			return this._providerMetadataMaps["esDefault"];
		}
		
		#endregion
		
		/// <summary>
		/// Map names that were never registered throw KeyNotFoundException from the dictionary
		/// indexer; null is returned only for a key holding a null delegate.
		/// </summary>
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			MapToMeta mapDelegate = mapDelegates[mapName];

			if (mapDelegate != null)
				return mapDelegate(mapName);
			else
				return null;
		}

		#region MAP esDefault
		
		static private int RegisterDelegateesDefault()
		{
			lock (typeof(UserAddressBookItemMetadata))
			{
				if (UserAddressBookItemMetadata.mapDelegates == null)
				{
					UserAddressBookItemMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}

				if (UserAddressBookItemMetadata.meta == null)
				{
					UserAddressBookItemMetadata.meta = new UserAddressBookItemMetadata();
				}

				MapToMeta mapDelegate = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapDelegate);
				mapDelegate("esDefault");
			}

			return 0;
		}
		#endregion
		
		#region Meta Construction
		
		/// <summary>
		/// Runs at type initialization, before any caller can reach Meta(). meta and mapDelegates
		/// below have no initializers, so the values this call sets are not reset afterwards.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
	
		/// <summary>
		/// Each column gets its ordinal, 0 to 5, in table order. The key and the four text columns
		/// record that the table supplies a default, and Default holds that default's SQL text.
		/// </summary>
		protected UserAddressBookItemMetadata()
		{
		
			_columns = new esColumnMetadataCollection();

			esColumnMetadata col;
			
			col = new esColumnMetadata(PropertyNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
			col.PropertyName = "Id";
			col.IsInPrimaryKey = true;
			col.NumericPrecision = 0;
			col.HasDefault = true;
			col.Default = @"(newid())";
			_columns.Add(col);

			col = new esColumnMetadata(PropertyNames.UserId, 1, typeof(System.Guid), esSystemType.Guid);
			col.PropertyName = "UserId";
			col.NumericPrecision = 0;
			_columns.Add(col);

			col = new esColumnMetadata(PropertyNames.Email, 2, typeof(System.String), esSystemType.String);
			col.PropertyName = "Email";
			// Email allows 256 characters; Fax, ContactName and CompanyName below allow 50 each.
			col.CharacterMaxLength = 256;
			col.NumericPrecision = 0;
			col.HasDefault = true;
			col.Default = @"('')";
			_columns.Add(col);

			col = new esColumnMetadata(PropertyNames.Fax, 3, typeof(System.String), esSystemType.String);
			col.PropertyName = "Fax";
			col.CharacterMaxLength = 50;
			col.NumericPrecision = 0;
			col.HasDefault = true;
			col.Default = @"('')";
			_columns.Add(col);

			col = new esColumnMetadata(PropertyNames.ContactName, 4, typeof(System.String), esSystemType.String);
			col.PropertyName = "ContactName";
			col.CharacterMaxLength = 50;
			col.NumericPrecision = 0;
			col.HasDefault = true;
			col.Default = @"('')";
			_columns.Add(col);

			col = new esColumnMetadata(PropertyNames.CompanyName, 5, typeof(System.String), esSystemType.String);
			col.PropertyName = "CompanyName";
			col.CharacterMaxLength = 50;
			col.NumericPrecision = 0;
			col.HasDefault = true;
			col.Default = @"('')";
			_columns.Add(col);
				
		}
		#endregion
		
		static private UserAddressBookItemMetadata meta;
		static protected Dictionary<string, MapToMeta> mapDelegates;
	}
}
