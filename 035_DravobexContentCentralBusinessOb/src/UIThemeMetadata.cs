using System;
using System.Collections.Generic;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;


namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Column and provider metadata for the UITheme table. One shared instance is created when the
	/// type is initialized.
	/// </summary>
	[Serializable]
	public class UIThemeMetadata : esMetadata, IMetadata
	{		
		#region class ColumnNames
		
        public class ColumnNames
        {
			public const string Id = "Id";
			public const string Name = "Name";
			public const string Xml = "Xml";

			public ColumnNames() {}
		}
		#endregion
	
		#region class PropertyNames
		
        /// <summary>
        /// Property names equal the column names here. PropertyNames feed change events and
        /// FindByPropertyName, and ColumnNames address the row.
        /// </summary>
        public class PropertyNames
        {
			public const string Id = "Id";
			public const string Name = "Name";
			public const string Xml = "Xml";
		}
		#endregion
	
		static public UIThemeMetadata Meta()
		{
			return meta;
		}	

		protected UIThemeMetadata()
		{
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;

			// The ordinals 0 to 2 follow the column order. Every column has a database default, so
			// an insert can omit any of them.
			c = new esColumnMetadata("Id", 0, typeof(System.Guid), esSystemType.Guid);			
			c.PropertyName = "Id";
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(newid())";
			_columns.Add(c);

			c = new esColumnMetadata("Name", 1, typeof(System.String), esSystemType.String);			
			c.PropertyName = "Name";
			// Name holds at most 50 characters.
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);

			c = new esColumnMetadata("Xml", 2, typeof(System.String), esSystemType.String);			
			c.PropertyName = "Xml";
			c.CharacterMaxLength = 1073741823;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);		
		}
		
		static private int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(UIThemeMetadata))
			{
				if(UIThemeMetadata.mapDelegates == null)
				{
					UIThemeMetadata.mapDelegates = new Dictionary<string, esMetadata.MapToMeta>();
				}
				
				if (UIThemeMetadata.meta == null)
				{
					UIThemeMetadata.meta = new UIThemeMetadata();
				}
				
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				// Dictionary.Add throws on a duplicate key, so this may run only once. The static
				// initializer below is its only caller.
				mapDelegates.Add("esDefault", mapMethod);
				// Builds and caches the default provider map at registration time.
				mapMethod("esDefault");
			}
			return 0;
		}	
		
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			// The map is built on the first call and cached, so later calls return the same
			// instance.
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				
									
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));			
									
				meta.AddTypeMap("Name", new esTypeMap("nvarchar", "System.String"));			
									
				meta.AddTypeMap("Xml", new esTypeMap("nvarchar", "System.String"));			
				meta.Source = "UITheme";
				meta.Destination = "UITheme";
				
				meta.spInsert = "proc_UIThemeInsert";				
				meta.spUpdate = "proc_UIThemeUpdate";		
				meta.spDelete = "proc_UIThemeDelete";
				meta.spLoadAll = "proc_UIThemeLoadAll";
				meta.spLoadByPrimaryKey = "proc_UIThemeLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}

		
		
		/// <summary>
		/// Returns the Guid <see cref="System.Guid"/> which represents the ID of this Metadata object
		/// </summary>
		public Guid DataID
		{
			get { return base._dataID; }
		}
		
		/// <summary>
		/// Returns true if multiple DataStores are being used.
		/// </summary>
		public bool MultiProviderMode
		{
			get { return false; }
		}

		/// <summary>
		/// Returns a collection of <see cref="esColumnMetadata"/> objects which
		/// describe the columns of this table.
		/// </summary>
		public esColumnMetadataCollection Columns
		{
			get	{ return base._columns; }
		}
		
		/// <summary>
		/// Provides access to the <see cref="EntitySpaces.Interfaces.esProviderSpecificMetadata"/> instance for the specified data provider map name
		/// </summary>
		/// <param name="mapName">The name to the data provider map</param>
		/// <returns>A <see cref="EntitySpaces.Interfaces.esProviderSpecificMetadata"/> implementation</returns>
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			// The indexer throws KeyNotFoundException for an unregistered name before the null
			// check runs. Only "esDefault" is registered.
			MapToMeta mapMethod = mapDelegates[mapName];
			
			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
		}

		#region MAP esDefault
		
		/// <summary>
		/// Static initializers run in textual order. meta and mapDelegates, declared below, must
		/// stay without initializers, or they would overwrite the values set here.
		/// </summary>
		static private int _esDefault = UIThemeMetadata.RegisterDelegateesDefault();
    	#endregion
			
		static private UIThemeMetadata meta;
		static protected Dictionary<string, esMetadata.MapToMeta> mapDelegates;
	}
}
