/*
 * Describes the MimeType table to EntitySpaces: five columns keyed by the string Extension, each
 * with a database default, and one provider map naming the table and its stored procedures. The
 * static initializer at the bottom runs registration once per type initialization. Registration
 * creates the singleton that Meta() returns and registers the esDefault delegate in mapDelegates.
 * GetProviderMetadata looks that delegate up by map name, and the delegate builds the nvarchar and
 * bit type maps once, caches them in the base class's _providerMetadataMaps, and returns the
 * cached copy afterwards.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
    [Serializable]
    public class MimeTypeMetadata : esMetadata, IMetadata
    {
		private static MimeTypeMetadata meta;
		protected static Dictionary<string, MapToMeta> mapDelegates;

		#region Protected Constructor
		protected MimeTypeMetadata()
        {
			_columns = new esColumnMetadataCollection();
            esColumnMetadata c;
            
			// Extension is the primary key, so each extension occupies at most one row; it is
			// limited to 50 characters.
			c = new esColumnMetadata(MimeTypeMetadata.ColumnNames.Extension, 0, typeof(System.String), esSystemType.String);
			c.PropertyName = MimeTypeMetadata.PropertyNames.Extension;
			c.IsInPrimaryKey = true;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			// A default is kept as the SQL text of the database default expression, not as a .NET
			// value; all five columns here have one.
			c.Default = @"('')";
			_columns.Add(c);
				
			c = new esColumnMetadata(MimeTypeMetadata.ColumnNames.Type, 1, typeof(System.String), esSystemType.String);
			c.PropertyName = MimeTypeMetadata.PropertyNames.Type;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
				
			c = new esColumnMetadata(MimeTypeMetadata.ColumnNames.SubType, 2, typeof(System.String), esSystemType.String);
			c.PropertyName = MimeTypeMetadata.PropertyNames.SubType;
			// Text lengths differ per column: 50 for Extension and Type, 150 for SubType, 128 for
			// Description.
			c.CharacterMaxLength = 150;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
				
			c = new esColumnMetadata(MimeTypeMetadata.ColumnNames.Description, 3, typeof(System.String), esSystemType.String);
			c.PropertyName = MimeTypeMetadata.PropertyNames.Description;
			c.CharacterMaxLength = 128;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
				
			// The flag column is Boolean, and its default ((0)) is the SQL Server bit value false.
			c = new esColumnMetadata(MimeTypeMetadata.ColumnNames.UseOctetStreamInstead, 4, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = MimeTypeMetadata.PropertyNames.UseOctetStreamInstead;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
				
		}
		#endregion		

		static public MimeTypeMetadata Meta()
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
		 	public const string Extension = "Extension";
			public const string Type = "Type";
			public const string SubType = "SubType";
			public const string Description = "Description";
			public const string UseOctetStreamInstead = "UseOctetStreamInstead";
		}
		#endregion	
	
		#region PropertyNames
		public class PropertyNames
		{ 
		 	public const string Extension = "Extension";
			public const string Type = "Type";
			public const string SubType = "SubType";
			public const string Description = "Description";
			public const string UseOctetStreamInstead = "UseOctetStreamInstead";
		}
		#endregion	
		
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			// The Dictionary indexer throws KeyNotFoundException for an unregistered map name, so
			// null is returned only if a null delegate was stored.
			MapToMeta mapMethod = mapDelegates[mapName];
			
			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
        }
	
        #region MAP esDefault
        
		/// <summary>
		/// Maps to MimeType
		/// </summary>
		private static int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(MimeTypeMetadata))
			{
                if (MimeTypeMetadata.mapDelegates == null)
                {
                    MimeTypeMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
                }
                
                if (meta == null)
                {
                    meta = new MimeTypeMetadata();
                }

				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				// Add throws on a duplicate key, so this depends on the one-time static
				// initializer.
				mapDelegates.Add("esDefault", mapMethod);
                // Invoking the delegate immediately builds and caches the provider map during type
                // initialization.
                mapMethod("esDefault");
			}
			return 0;
		}

		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				// This local hides the static singleton field named meta inside this block.
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				
				
				// The four text columns map to nvarchar and the flag to bit, matching the String
				// and Boolean column metadata above.
				meta.AddTypeMap(@"Extension", new esTypeMap(@"nvarchar", @"System.String"));
				meta.AddTypeMap(@"Type", new esTypeMap(@"nvarchar", @"System.String"));
				meta.AddTypeMap(@"SubType", new esTypeMap(@"nvarchar", @"System.String"));
				meta.AddTypeMap(@"Description", new esTypeMap(@"nvarchar", @"System.String"));
				meta.AddTypeMap(@"UseOctetStreamInstead", new esTypeMap(@"bit", @"System.Boolean"));			
				
			
				meta.Source = "MimeType";
				meta.Destination = "MimeType";
				
				meta.spInsert = "proc_MimeTypeInsert";					
				meta.spUpdate = "proc_MimeTypeUpdate";		
				meta.spDelete = "proc_MimeTypeDelete";
				meta.spLoadAll = "proc_MimeTypeLoadAll";
				meta.spLoadByPrimaryKey = "proc_MimeTypeLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}
		#endregion
		
		/// <summary>
		/// Static initializers run in declaration order, so meta and mapDelegates are still null
		/// when registration creates them.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
    }
}
