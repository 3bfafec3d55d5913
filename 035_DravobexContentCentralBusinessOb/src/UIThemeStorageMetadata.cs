/*
 * Describes how UIThemeStorage entities map to a database table with a Guid key column and a
 * varbinary contents column, and keeps one shared instance of that description. Type
 * initialization runs RegisterDelegateesDefault, which builds the singleton through the protected
 * constructor to fill the column list, stores an "esDefault" delegate and calls it once, so the
 * provider map is cached before first use. Meta() hands out that singleton, and
 * GetProviderMetadata looks up the delegate by map name to return the cached table, type and
 * stored-procedure settings.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class UIThemeStorageMetadata : esMetadata, IMetadata
	{

		public class ColumnNames
		{
			public const string Id = "Id";
			public const string Contents = "Contents";
		};

		public class PropertyNames
		{
			public const string Id = "Id";
			public const string Contents = "Contents";
		};

		static public UIThemeStorageMetadata Meta()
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
		/// Fills the cache only when it has no entry for mapName, but always reads back the
		/// "esDefault" entry. The only registered delegate passes "esDefault", so the map is built
		/// on the first call and returned from the cache afterwards.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			esProviderSpecificMetadata _cache;

			if (!_providerMetadataMaps.ContainsKey(mapName))
			{
				_cache = new esProviderSpecificMetadata();
				
				_cache.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
				_cache.AddTypeMap("Contents", new esTypeMap("varbinary", "System.Byte[]"));			
				
				_cache.Source = "UIThemeStorage";
				_cache.Destination = "UIThemeStorage";
				_cache.spInsert = "proc_UIThemeStorageInsert";
				_cache.spUpdate = "proc_UIThemeStorageUpdate";		
				_cache.spDelete = "proc_UIThemeStorageDelete";
				_cache.spLoadAll = "proc_UIThemeStorageLoadAll";
				_cache.spLoadByPrimaryKey = "proc_UIThemeStorageLoadByPrimaryKey";
					
				this._providerMetadataMaps["esDefault"] = _cache;
			}

			return this._providerMetadataMaps["esDefault"];
		}
		
		#endregion
		
		/// <summary>
		/// An unregistered mapName makes the dictionary indexer throw KeyNotFoundException, so null
		/// comes back only for a key that holds a null delegate.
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
			lock (typeof(UIThemeStorageMetadata))
			{
				if (UIThemeStorageMetadata.mapDelegates == null)
				{
					UIThemeStorageMetadata.mapDelegates = new System.Collections.Generic.Dictionary<string,esMetadata.MapToMeta>();
				}

				if (UIThemeStorageMetadata.meta == null)
				{
					UIThemeStorageMetadata.meta = new UIThemeStorageMetadata();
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
		/// Static initializers run in text order, so this runs when the type initializes. meta and
		/// mapDelegates below have no initializers, so nothing resets the values this call sets;
		/// giving them an initializer would overwrite those values.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
	
		protected UIThemeStorageMetadata()
		{
		
			_columns = new esColumnMetadataCollection();

			esColumnMetadata col;
			
			col = new esColumnMetadata(PropertyNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
			col.PropertyName = "Id";
			col.IsInPrimaryKey = true;
			col.NumericPrecision = 0;
			_columns.Add(col);

			col = new esColumnMetadata(PropertyNames.Contents, 1, typeof(System.Byte[]), esSystemType.ByteArray);
			col.PropertyName = "Contents";
			col.CharacterMaxLength = 2147483647;
			col.NumericPrecision = 0;
			_columns.Add(col);
				
		}
		#endregion
		
		static private UIThemeStorageMetadata meta;
		static protected Dictionary<string, MapToMeta> mapDelegates;
	}
}
