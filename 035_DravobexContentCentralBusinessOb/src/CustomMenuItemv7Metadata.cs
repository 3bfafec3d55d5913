/*
 * Describes the CustomMenuItemv7 table to EntitySpaces: its seven columns, their SQL types, the
 * table name and the stored procedure names. Initializing the static field _esDefault calls
 * RegisterDelegateesDefault under a lock on the type. That call creates the delegate dictionary
 * and the single shared instance, registers esDefault under the key "esDefault", and runs it once
 * so the provider map is built straight away. Meta() then hands out that shared instance, and
 * GetProviderMetadata looks up a delegate by map name and returns the metadata it builds.
 */
using System;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class CustomMenuItemv7Metadata : EntitySpaces.Core.esMetadata, EntitySpaces.Interfaces.IMetadata
	{
		/// <summary>
		/// The shared instance returned by Meta(); it is assigned only inside
		/// RegisterDelegateesDefault, during static initialization.
		/// </summary>
		private static CustomMenuItemv7Metadata meta;
		/// <summary>
		/// Maps a map name to the delegate that builds its provider metadata; the only entry added
		/// here is "esDefault".
		/// </summary>
		protected static System.Collections.Generic.Dictionary<string, MapToMeta> mapDelegates;
		
		/// <summary>
		/// Builds the column list with ordinals 0 to 6 in table order; Id is the only primary key
		/// column, and each Default holds the column's SQL default expression as text.
		/// </summary>
		protected CustomMenuItemv7Metadata()
		{
			_columns = new EntitySpaces.Interfaces.esColumnMetadataCollection();
			EntitySpaces.Interfaces.esColumnMetadata c;

			c = new EntitySpaces.Interfaces.esColumnMetadata(CustomMenuItemv7Metadata.ColumnNames.Id, 0, typeof(System.Guid), EntitySpaces.Interfaces.esSystemType.Guid);
			c.PropertyName = CustomMenuItemv7Metadata.PropertyNames.Id;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(newid())";
			_columns.Add(c);

			c = new EntitySpaces.Interfaces.esColumnMetadata(CustomMenuItemv7Metadata.ColumnNames.Title, 1, typeof(System.String), EntitySpaces.Interfaces.esSystemType.String);
			c.PropertyName = CustomMenuItemv7Metadata.PropertyNames.Title;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);

			c = new EntitySpaces.Interfaces.esColumnMetadata(CustomMenuItemv7Metadata.ColumnNames.ParentMenu, 2, typeof(System.String), EntitySpaces.Interfaces.esSystemType.String);
			c.PropertyName = CustomMenuItemv7Metadata.PropertyNames.ParentMenu;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);

			c = new EntitySpaces.Interfaces.esColumnMetadata(CustomMenuItemv7Metadata.ColumnNames.SubMenuPath, 3, typeof(System.String), EntitySpaces.Interfaces.esSystemType.String);
			c.PropertyName = CustomMenuItemv7Metadata.PropertyNames.SubMenuPath;
			c.CharacterMaxLength = 250;
			c.NumericPrecision = 0;
			// SubMenuPath is the only column marked nullable, and it has no default.
			c.IsNullable = true;
			_columns.Add(c);

			c = new EntitySpaces.Interfaces.esColumnMetadata(CustomMenuItemv7Metadata.ColumnNames.Type, 4, typeof(System.String), EntitySpaces.Interfaces.esSystemType.String);
			c.PropertyName = CustomMenuItemv7Metadata.PropertyNames.Type;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);

			c = new EntitySpaces.Interfaces.esColumnMetadata(CustomMenuItemv7Metadata.ColumnNames.Enabled, 5, typeof(System.Boolean), EntitySpaces.Interfaces.esSystemType.Boolean);
			c.PropertyName = CustomMenuItemv7Metadata.PropertyNames.Enabled;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);

			c = new EntitySpaces.Interfaces.esColumnMetadata(CustomMenuItemv7Metadata.ColumnNames.XmlKeyValuePairs, 6, typeof(System.String), EntitySpaces.Interfaces.esSystemType.String);
			c.PropertyName = CustomMenuItemv7Metadata.PropertyNames.XmlKeyValuePairs;
			// XmlKeyValuePairs allows far longer text than the 50- and 250-character columns.
			c.CharacterMaxLength = 1073741823;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
		}
		
   		public static CustomMenuItemv7Metadata Meta()
		{
			return meta; 
		}
		
		public Guid DataID 
		{
			get { return base._dataID; }
		}
		
		public bool MultiProviderMode 
		{
			// Always false, so one provider map is used whatever the connection.
			get { return false; }
		}
		
		public EntitySpaces.Interfaces.esColumnMetadataCollection Columns 
		{
			get	{ return base._columns; }
		}
		
		#region ColumnNames
		/// <summary>
		/// Database column names, used as keys by the entity's typed getters and setters and by the
		/// query items.
		/// </summary>
		public class ColumnNames
		{ 
			public const string Id = "Id";
			public const string Title = "Title";
			public const string ParentMenu = "ParentMenu";
			public const string SubMenuPath = "SubMenuPath";
			public const string Type = "Type";
			public const string Enabled = "Enabled";
			public const string XmlKeyValuePairs = "XmlKeyValuePairs";
		}
		#endregion	
		
		#region PropertyNames
		/// <summary>
		/// Entity property names; SetProperty looks columns up by these through FindByPropertyName,
		/// and here each one equals its column name.
		/// </summary>
		public class PropertyNames
		{ 
			public const string Id = "Id";
			public const string Title = "Title";
			public const string ParentMenu = "ParentMenu";
			public const string SubMenuPath = "SubMenuPath";
			public const string Type = "Type";
			public const string Enabled = "Enabled";
			public const string XmlKeyValuePairs = "XmlKeyValuePairs";
		}
		#endregion	
		
		/// <summary>
		/// The dictionary indexer throws KeyNotFoundException for a name that was never registered,
		/// so the null branch is reached only if a null delegate was stored.
		/// </summary>
		public EntitySpaces.Interfaces.esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			MapToMeta mapMethod = mapDelegates[mapName];

			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
		}

		#region MAP esDefault
		
		/// <summary>
		/// Returns 0 only so that it can serve as the initializer of the static int _esDefault.
		/// Calling it twice in one application domain would make Dictionary.Add throw on the
		/// duplicate "esDefault" key.
		/// </summary>
		private static int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(CustomMenuItemv7Metadata))
			{
                if (CustomMenuItemv7Metadata.mapDelegates == null)
                {
                    CustomMenuItemv7Metadata.mapDelegates = new System.Collections.Generic.Dictionary<string, MapToMeta>();
                }

                if (CustomMenuItemv7Metadata.meta == null)
                {
                    CustomMenuItemv7Metadata.meta = new CustomMenuItemv7Metadata();
                }

                MapToMeta mapMethod = new MapToMeta(meta.esDefault);
                mapDelegates.Add("esDefault", mapMethod);
                // Invoking the delegate once builds and stores the provider map now, so later
                // lookups find it cached.
                mapMethod("esDefault");
			}
			return 0;
		}	
		
		/// <summary>
		/// On the first call, this builds a type map from each column to its SQL type and CLR type,
		/// and sets the table name and the stored procedure names. Stored-procedure loading reads
		/// its procedure name from these maps. The result is stored under "esDefault", and later
		/// calls with that name return the stored object.
		/// </summary>
		private EntitySpaces.Interfaces.esProviderSpecificMetadata esDefault(string mapName)
		{
            if (!_providerMetadataMaps.ContainsKey(mapName))
            {
                EntitySpaces.Interfaces.esProviderSpecificMetadata meta = new EntitySpaces.Interfaces.esProviderSpecificMetadata();
			
				
				meta.AddTypeMap("Id", new EntitySpaces.Interfaces.esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("Title", new EntitySpaces.Interfaces.esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("ParentMenu", new EntitySpaces.Interfaces.esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("SubMenuPath", new EntitySpaces.Interfaces.esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("Type", new EntitySpaces.Interfaces.esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("Enabled", new EntitySpaces.Interfaces.esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("XmlKeyValuePairs", new EntitySpaces.Interfaces.esTypeMap("nvarchar", "System.String"));
				

	        	meta.Source = "CustomMenuItemv7";
				meta.Destination = "CustomMenuItemv7";
				
				meta.spInsert = "proc_CustomMenuItemv7Insert";				
				meta.spUpdate = "proc_CustomMenuItemv7Update";		
				meta.spDelete = "proc_CustomMenuItemv7Delete";
				meta.spLoadAll = "proc_CustomMenuItemv7LoadAll";
				meta.spLoadByPrimaryKey = "proc_CustomMenuItemv7LoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
            }

            return this._providerMetadataMaps["esDefault"];
		}
		
		#endregion
		
		/// <summary>
		/// Static initialization runs before any static member is used, so meta and mapDelegates
		/// are set before Meta() can be called.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
	}
}
