/*
 * Describes the CustomMenuItem table to EntitySpaces. The constructor builds the seven column
 * descriptions. A single shared instance, created during static initialization, also supplies a
 * provider map holding the database type names, the source and destination table and the stored
 * procedure names. Static field initialization calls RegisterDelegateesDefault, which creates the
 * delegate dictionary and the shared instance, registers the esDefault map method and runs it once
 * so the map exists before first use. Meta returns that shared instance, and GetProviderMetadata
 * looks up a map method by name and invokes it.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	 public class CustomMenuItemMetadata : esMetadata, IMetadata
	{
		#region Protected Constructor
		
		/// <summary>
		/// Each column gets an ordinal matching its position, 0 to 6, and its property name from
		/// PropertyNames. Columns with HasDefault carry the database default expression as text.
		/// SubMenuPath is the only column marked nullable, and it has no default.
		/// </summary>
		protected CustomMenuItemMetadata()
		{
			_columns = new esColumnMetadataCollection();
				
			esColumnMetadata c;
		
			c = new esColumnMetadata(CustomMenuItemMetadata.ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = CustomMenuItemMetadata.PropertyNames.Id;
			// Id is the only primary-key column, and it is the column that LoadByPrimaryKey on the
			// entity filters by.
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;	
			c.HasDefault = true;
			c.Default = "(newid())";
			_columns.Add(c);				
			c = new esColumnMetadata(CustomMenuItemMetadata.ColumnNames.Title, 1, typeof(System.String), esSystemType.String);
			c.PropertyName = CustomMenuItemMetadata.PropertyNames.Title;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;	
			c.HasDefault = true;
			c.Default = "('')";
			_columns.Add(c);				
			c = new esColumnMetadata(CustomMenuItemMetadata.ColumnNames.ParentMenu, 2, typeof(System.String), esSystemType.String);
			c.PropertyName = CustomMenuItemMetadata.PropertyNames.ParentMenu;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;	
			c.HasDefault = true;
			c.Default = "('')";
			_columns.Add(c);				
			c = new esColumnMetadata(CustomMenuItemMetadata.ColumnNames.SubMenuPath, 3, typeof(System.String), esSystemType.String);
			c.PropertyName = CustomMenuItemMetadata.PropertyNames.SubMenuPath;
			c.CharacterMaxLength = 250;
			c.NumericPrecision = 0;
			c.IsNullable = true;		
			_columns.Add(c);				
			c = new esColumnMetadata(CustomMenuItemMetadata.ColumnNames.Type, 4, typeof(System.String), esSystemType.String);
			c.PropertyName = CustomMenuItemMetadata.PropertyNames.Type;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;	
			c.HasDefault = true;
			c.Default = "('')";
			_columns.Add(c);				
			c = new esColumnMetadata(CustomMenuItemMetadata.ColumnNames.Enabled, 5, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = CustomMenuItemMetadata.PropertyNames.Enabled;
			c.NumericPrecision = 0;	
			c.HasDefault = true;
			c.Default = "((0))";
			_columns.Add(c);				
			c = new esColumnMetadata(CustomMenuItemMetadata.ColumnNames.XmlKeyValuePairs, 6, typeof(System.String), esSystemType.String);
			c.PropertyName = CustomMenuItemMetadata.PropertyNames.XmlKeyValuePairs;
			c.CharacterMaxLength = 1073741823;
			c.NumericPrecision = 0;	
			c.HasDefault = true;
			c.Default = "('')";
			_columns.Add(c);			
		}		
		#endregion
		
		static public CustomMenuItemMetadata Meta()
		{
			return meta;
		}	
		
		public Guid DataID
		{
			get { return base._dataID; }
		}

		/// <summary>
		/// Always false; esDefault is the only map registered here.
		/// </summary>
		public bool MultiProviderMode
		{
			get { return false; }
		}

		public esColumnMetadataCollection Columns
		{
			get { return base._columns; }
		}
		
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			// Only esDefault is registered, and the Dictionary indexer throws KeyNotFoundException
			// for any other name before the null check runs.
			MapToMeta mapMethod = mapDelegates[mapName];

			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
		}
		
		#region MAP esDefault
		
		/// <summary>
		/// Runs from the static initializer of _esDefault, so it executes once per type
		/// initialization. A second registration would make mapDelegates.Add throw
		/// ArgumentException, because esDefault would already be a key. The lock serializes the
		/// null checks and the registration.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(CustomMenuItemMetadata))
			{
                if (CustomMenuItemMetadata.mapDelegates == null)
				{
					CustomMenuItemMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if (CustomMenuItemMetadata.meta == null)
				{
					CustomMenuItemMetadata.meta = new CustomMenuItemMetadata();
				}
				
				// The delegate is bound to the shared meta instance. Every GetProviderMetadata
				// call, whichever instance it is made on, therefore reads that instance's
				// _providerMetadataMaps cache.
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);				
				mapDelegates.Add("esDefault", mapMethod);		
				mapMethod("esDefault");
			}
			return 0;
		}	

		private esProviderSpecificMetadata esDefault(string mapName)
		{
			// Builds the map only on the first call; later calls return the entry cached under
			// esDefault.
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				
				// Each type map pairs a database type name with the .NET type for one column,
				// keyed by the same names as ColumnNames.
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("Title", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("ParentMenu", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("SubMenuPath", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("Type", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("Enabled", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("XmlKeyValuePairs", new esTypeMap("nvarchar", "System.String"));			
				
				
				
				meta.Source = "CustomMenuItem";
				meta.Destination = "CustomMenuItem";
				
				meta.spInsert = "proc_CustomMenuItemInsert";				
				meta.spUpdate = "proc_CustomMenuItemUpdate";		
				meta.spDelete = "proc_CustomMenuItemDelete";
				meta.spLoadAll = "proc_CustomMenuItemLoadAll";
				meta.spLoadByPrimaryKey = "proc_CustomMenuItemLoadByPrimaryKey";
							

				_providerMetadataMaps["esDefault"] = meta;
			}

			return _providerMetadataMaps["esDefault"];
		}
		
		#endregion

		/// <summary>
		/// Static initializers run in declaration order. meta and mapDelegates below have no
		/// initializers, so the values this call assigns survive. Giving either field an
		/// initializer would overwrite them after registration.
		/// </summary>
		static private int _esDefault = CustomMenuItemMetadata.RegisterDelegateesDefault();
				
		static private CustomMenuItemMetadata meta;
		protected static Dictionary<string, MapToMeta> mapDelegates;
		
		#region ColumnNames
		/// <summary>
		/// Database column names, used by the constructor and by the query items. PropertyNames
		/// holds the entity property names, which are identical here for every column.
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
	}
}
