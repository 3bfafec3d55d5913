/*
 * Describes the CustomMenuItemSource table to the EntitySpaces runtime: its column layout, and the
 * database types, table name and stored-procedure names that go with each column. One shared
 * instance holds this data. It is built during static initialization, when the _esDefault field
 * initializer calls RegisterDelegateesDefault. That method registers the esDefault builder under
 * the "esDefault" key and runs it once, so the provider map exists before any caller reads it.
 * Callers get the instance through Meta() and then look up provider data through
 * GetProviderMetadata.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class CustomMenuItemSourceMetadata : esMetadata, IMetadata
	{
		/// <summary>
		/// Shared instance returned by Meta(). It starts out null and is assigned only inside
		/// RegisterDelegateesDefault.
		/// </summary>
		private static CustomMenuItemSourceMetadata meta;
		/// <summary>
		/// Maps a provider map name to the method that builds its esProviderSpecificMetadata. The
		/// shown code registers only "esDefault".
		/// </summary>
		protected static Dictionary<string, MapToMeta> mapDelegates;
		
		/// <summary>
		/// Protected so that instances come from RegisterDelegateesDefault. Each column gets an
		/// ordinal from 0 to 8 matching the order it is added. Each PropertyName equals its column
		/// name, so FindByPropertyName in the entity classes finds every column.
		/// </summary>
		protected CustomMenuItemSourceMetadata()
		{
			
			_columns = new esColumnMetadataCollection();				
			esColumnMetadata c;
	
			// Id is the only primary-key column. It has a database default of newid(), so the
			// server can supply a new GUID when none is given.
			c = new esColumnMetadata(ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = PropertyNames.Id;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(newid())";
			_columns.Add(c);
				
			// CustomMenuItemId is not marked nullable and has no default, so an inserted row needs
			// a value for it.
			c = new esColumnMetadata(ColumnNames.CustomMenuItemId, 1, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = PropertyNames.CustomMenuItemId;
			c.NumericPrecision = 0;
			_columns.Add(c);
				
			// Type is limited to 50 characters. It is not nullable but has a database default.
			c = new esColumnMetadata(ColumnNames.Type, 2, typeof(System.String), esSystemType.String);
			c.PropertyName = PropertyNames.Type;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
				
			c = new esColumnMetadata(ColumnNames.StaticValue, 3, typeof(System.String), esSystemType.String);
			c.PropertyName = PropertyNames.StaticValue;
			c.CharacterMaxLength = 256;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
				
			c = new esColumnMetadata(ColumnNames.DocTypeFieldName, 4, typeof(System.String), esSystemType.String);
			c.PropertyName = PropertyNames.DocTypeFieldName;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
				
			c = new esColumnMetadata(ColumnNames.SystemFieldKey, 5, typeof(System.String), esSystemType.String);
			c.PropertyName = PropertyNames.SystemFieldKey;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
				
			// UrlEncoded defaults to 0 (false) in the database, and ItemOrder defaults to 1.
			c = new esColumnMetadata(ColumnNames.UrlEncoded, 6, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = PropertyNames.UrlEncoded;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
				
			c = new esColumnMetadata(ColumnNames.ItemOrder, 7, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = PropertyNames.ItemOrder;
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = @"((1))";
			_columns.Add(c);
				
			c = new esColumnMetadata(ColumnNames.ExternalApplicationId, 8, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = PropertyNames.ExternalApplicationId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
		}
		
		/// <summary>
		/// Reading the static field forces the type's static initialization first, so this returns
		/// the instance built by RegisterDelegateesDefault.
		/// </summary>
		static public CustomMenuItemSourceMetadata Meta()
		{
			return meta;
		}	
		
		public Guid DataID
		{
			get { return base._dataID; }
		}
		
		/// <summary>
		/// Always false, so callers use a single provider map rather than picking one per provider.
		/// </summary>
		public bool MultiProviderMode
		{
			get { return false; }
		}
		
		public esColumnMetadataCollection Columns
		{
			get	{ return base._columns; }
		}
		
    #pragma warning disable 1591
		
		/// <summary>
		/// An unregistered name makes the dictionary indexer throw KeyNotFoundException. Null comes
		/// back only if a null delegate was stored under the name.
		/// </summary>
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			MapToMeta mapMethod = mapDelegates[mapName];

			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
		}
		
    #pragma warning restore 1591

		/// <summary>
		/// Runs once, as the initializer of _esDefault. The lock guards creation of the dictionary
		/// and the instance. A second run would throw, because Add rejects the duplicate
		/// "esDefault" key.
		/// </summary>
		private static int RegisterDelegateesDefault()
		{
			lock (typeof(CustomMenuItemSourceMetadata))
			{
				if(CustomMenuItemSourceMetadata.mapDelegates == null)
				{
					CustomMenuItemSourceMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if (CustomMenuItemSourceMetadata.meta == null)
				{
					CustomMenuItemSourceMetadata.meta = new CustomMenuItemSourceMetadata();
				}
			
				// Binds the delegate to the shared instance and calls it right away. This builds
				// and caches the default provider metadata eagerly.
				MapToMeta mapDelegate = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapDelegate);
				mapDelegate("esDefault");
			}
			// The return value only exists so that this method can initialize a static int field.
			return 0;
		}
		
		/// <summary>
		/// Builds the metadata on the first call and caches it in _providerMetadataMaps under
		/// "esDefault", then returns the cached object. The local named meta hides the static field
		/// of the same name inside this block.
		/// </summary>
		private EntitySpaces.Interfaces.esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{			
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				
				// Pairs each column with its database type and its .NET type. For example, Type
				// maps nvarchar to System.String and UrlEncoded maps bit to System.Boolean.
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));			
				meta.AddTypeMap("CustomMenuItemId", new esTypeMap("uniqueidentifier", "System.Guid"));			
				meta.AddTypeMap("Type", new esTypeMap("nvarchar", "System.String"));			
				meta.AddTypeMap("StaticValue", new esTypeMap("nvarchar", "System.String"));			
				meta.AddTypeMap("DocTypeFieldName", new esTypeMap("nvarchar", "System.String"));			
				meta.AddTypeMap("SystemFieldKey", new esTypeMap("nvarchar", "System.String"));			
				meta.AddTypeMap("UrlEncoded", new esTypeMap("bit", "System.Boolean"));			
				meta.AddTypeMap("ItemOrder", new esTypeMap("int", "System.Int32"));			
				meta.AddTypeMap("ExternalApplicationId", new esTypeMap("uniqueidentifier", "System.Guid"));			
				
				
				
				// Reads and writes both target the CustomMenuItemSource table.
				meta.Source = "CustomMenuItemSource";
				meta.Destination = "CustomMenuItemSource";
				
				// Stored-procedure names used when the entity runs in stored-procedure access
				// mode.
				meta.spInsert = "proc_CustomMenuItemSourceInsert";			
				meta.spUpdate = "proc_CustomMenuItemSourceUpdate";		
				meta.spDelete = "proc_CustomMenuItemSourceDelete";
				meta.spLoadAll = "proc_CustomMenuItemSourceLoadAll";
				meta.spLoadByPrimaryKey = "proc_CustomMenuItemSourceLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}
			
			return this._providerMetadataMaps["esDefault"];
		}
		
        /// <summary>
        /// Static field initializers run in text order. meta and mapDelegates have no initializers,
        /// so they are still null when this call runs, which is why RegisterDelegateesDefault
        /// checks them for null.
        /// </summary>
        static private int _esDefault = RegisterDelegateesDefault();
	
	#region ColumnNames
		/// <summary>
		/// Database column names, used as keys for DataRow access and for query items.
		/// </summary>
		public class ColumnNames
		{ 
			public const string Id = "Id";
			public const string CustomMenuItemId = "CustomMenuItemId";
			public const string Type = "Type";
			public const string StaticValue = "StaticValue";
			public const string DocTypeFieldName = "DocTypeFieldName";
			public const string SystemFieldKey = "SystemFieldKey";
			public const string UrlEncoded = "UrlEncoded";
			public const string ItemOrder = "ItemOrder";
			public const string ExternalApplicationId = "ExternalApplicationId";
		}
		#endregion
		
		#region PropertyNames
		/// <summary>
		/// Property names. They match ColumnNames one for one.
		/// </summary>
		public class PropertyNames
		{ 
			public const string Id = "Id";
			public const string CustomMenuItemId = "CustomMenuItemId";
			public const string Type = "Type";
			public const string StaticValue = "StaticValue";
			public const string DocTypeFieldName = "DocTypeFieldName";
			public const string SystemFieldKey = "SystemFieldKey";
			public const string UrlEncoded = "UrlEncoded";
			public const string ItemOrder = "ItemOrder";
			public const string ExternalApplicationId = "ExternalApplicationId";
		}
		#endregion		
	}
}
