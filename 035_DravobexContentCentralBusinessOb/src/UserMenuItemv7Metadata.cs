/*
 * Describes the UserMenuItemv7 table for EntitySpaces. It holds seven columns with their ordinals,
 * CLR types, defaults and nullability, plus a provider map named "esDefault" that pairs each
 * column with a database type and names the table and its stored procedures. One shared instance
 * is built during type initialization: the static field _esDefault calls
 * RegisterDelegateesDefault, which creates the instance, registers the esDefault delegate and runs
 * it once to fill the provider map cache. Meta() returns that instance, and GetProviderMetadata
 * resolves a map name through the shared delegate table.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{

	[Serializable]
	public class UserMenuItemv7Metadata : esMetadata, IMetadata
	{
		#region Constructor

		protected UserMenuItemv7Metadata()
		{
			// Ordinals 0 to 6 follow the order in which columns are added here. Default strings
			// are kept as SQL expression text, such as (newid()) for Id.
			_columns = new esColumnMetadataCollection();
			esColumnMetadata data;
			data = new esColumnMetadata("Id", 0, typeof(System.Guid), esSystemType.Guid);
			data.PropertyName = "Id";
			data.IsInPrimaryKey = true;
			data.NumericPrecision = 0;
			data.HasDefault = true;
			data.Default = @"(newid())";
			_columns.Add(data);
			data = new esColumnMetadata("UserMenuType", 1, typeof(System.String), esSystemType.String);
			data.PropertyName = "UserMenuType";
			data.CharacterMaxLength = 50;
			data.NumericPrecision = 0;
			data.HasDefault = true;
			data.Default = @"('')";
			_columns.Add(data);
			data = new esColumnMetadata("UserMenuItemType", 2, typeof(System.String), esSystemType.String);
			data.PropertyName = "UserMenuItemType";
			data.CharacterMaxLength = 50;
			data.NumericPrecision = 0;
			data.HasDefault = true;
			data.Default = @"('')";
			_columns.Add(data);
			data = new esColumnMetadata("Index", 3, typeof(System.Int32), esSystemType.Int32);
			data.PropertyName = "Index";
			data.NumericPrecision = 10;
			_columns.Add(data);
			data = new esColumnMetadata("Enabled", 4, typeof(System.Boolean), esSystemType.Boolean);
			data.PropertyName = "Enabled";
			data.NumericPrecision = 0;
			data.HasDefault = true;
			data.Default = @"((1))";
			_columns.Add(data);
			// CustomMenuItemv7Id and SubMenuPath are the only columns this constructor marks
			// nullable.
			data = new esColumnMetadata("CustomMenuItemv7Id", 5, typeof(System.Guid), esSystemType.Guid);
			data.PropertyName = "CustomMenuItemv7Id";
			data.NumericPrecision = 0;
			data.IsNullable = true;
			_columns.Add(data);
			data = new esColumnMetadata("SubMenuPath", 6, typeof(System.String), esSystemType.String);
			data.PropertyName = "SubMenuPath";
			data.CharacterMaxLength = 250;
			data.NumericPrecision = 0;
			data.IsNullable = true;
			_columns.Add(data);

		}

		#endregion
		
		/// <summary>
		/// Reading the static field meta triggers type initialization first, so the instance built
		/// by RegisterDelegateesDefault is already set when this returns.
		/// </summary>
		static public UserMenuItemv7Metadata Meta()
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
			get { return base._columns; }
		}
		
		
		#region Column Properties

		/// <summary>
		/// ColumnNames are the keys passed to the entity's Get/Set row accessors, and PropertyNames
		/// are the names sent in change notifications; here both sets hold the same strings.
		/// </summary>
		public class ColumnNames
		{ 
			 public const string Id = "Id";
			 public const string UserMenuType = "UserMenuType";
			 public const string UserMenuItemType = "UserMenuItemType";
			 public const string Index = "Index";
			 public const string Enabled = "Enabled";
			 public const string CustomMenuItemv7Id = "CustomMenuItemv7Id";
			 public const string SubMenuPath = "SubMenuPath";
		}
		
		public class PropertyNames
		{ 
			 public const string Id = "Id";
			 public const string UserMenuType = "UserMenuType";
			 public const string UserMenuItemType = "UserMenuItemType";
			 public const string Index = "Index";
			 public const string Enabled = "Enabled";
			 public const string CustomMenuItemv7Id = "CustomMenuItemv7Id";
			 public const string SubMenuPath = "SubMenuPath";
		}
		#endregion

		/// <summary>
		/// The shown code registers only "esDefault". For any other name, the Dictionary indexer
		/// throws KeyNotFoundException rather than returning null.
		/// </summary>
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			MapToMeta mapMethod = mapDelegates[mapName];
			return (mapMethod != null) ? mapMethod(mapName) : null;
		}

		#region MAP esDefault
		
		/// <summary>
		/// Maps to UserMenuItemv7 of type Table
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			// Locking on the type object serializes registration, and the null checks make sure
			// the dictionary and the shared instance are each created only once.
			lock (typeof(UserMenuItemv7Metadata))
			{
				if(UserMenuItemv7Metadata.mapDelegates == null)
				{
					UserMenuItemv7Metadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if(UserMenuItemv7Metadata.meta == null)
				{
					UserMenuItemv7Metadata.meta = new UserMenuItemv7Metadata();
				}
				
				// The delegate is bound to the shared instance, so every lookup fills that
				// instance's cache, and calling it here builds the esDefault map eagerly. Add
				// throws ArgumentException if "esDefault" is already registered.
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				mapMethod("esDefault");
			}
			// The return value exists only so that this call can initialize the static int
			// _esDefault.
			return 0;
		}		
		
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			// Builds the map on the first call only; later calls return the cached entry stored
			// under "esDefault".
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();


				// Each entry pairs a column with its database type name and the CLR type it maps
				// to; for example, Enabled is bit mapped to System.Boolean.
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("UserMenuType", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("UserMenuItemType", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("Index", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("Enabled", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("CustomMenuItemv7Id", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("SubMenuPath", new esTypeMap("nvarchar", "System.String"));			


				// Source and Destination both name the UserMenuItemv7 table. The sp fields name
				// the stored procedures for insert, update, delete, load-all and load-by-key.
				meta.Source = "UserMenuItemv7";
				meta.Destination = "UserMenuItemv7";
				
				meta.spInsert = "proc_UserMenuItemv7Insert";				
				meta.spUpdate = "proc_UserMenuItemv7Update";		
				meta.spDelete = "proc_UserMenuItemv7Delete";
				meta.spLoadAll = "proc_UserMenuItemv7LoadAll";
				meta.spLoadByPrimaryKey = "proc_UserMenuItemv7LoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}

		#endregion

		static private UserMenuItemv7Metadata meta;
		static protected Dictionary<string, MapToMeta> mapDelegates;
		/// <summary>
		/// Static initializers run in textual order. meta and mapDelegates are declared earlier and
		/// have no initializers, so the values set during this call are not overwritten afterwards.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
	}
}
