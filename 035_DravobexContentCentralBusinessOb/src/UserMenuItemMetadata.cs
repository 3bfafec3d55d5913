/*
 * Describes the UserMenuItem table to the entity layer. The constructor records seven columns with
 * their ordinals, CLR types, lengths, defaults, nullability and key flag. Static field
 * initialization calls RegisterDelegateesDefault, which creates the delegate dictionary and the
 * single shared instance, registers the esDefault map and invokes it once. That first call builds
 * and caches the provider metadata (SQL types, table name and stored procedure names) before any
 * lookup. Meta returns the shared instance, and GetProviderMetadata reaches the cached metadata
 * through the registered delegate.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class UserMenuItemMetadata : esMetadata, IMetadata
	{
		/// <summary>
		/// Protected, so code outside this class and its subclasses gets the instance through Meta.
		/// The second argument of each column is its ordinal, 0 through 6, in table order.
		/// </summary>
		protected UserMenuItemMetadata()
		{
			_columns = new esColumnMetadataCollection();

			esColumnMetadata c;	
			c = new esColumnMetadata(ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = PropertyNames.Id;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			// Defaults are kept as the database's default expression text, not as CLR values.
			c.Default = @"(newid())";
			_columns.Add(c);				
			
			c = new esColumnMetadata(ColumnNames.UserMenuType, 1, typeof(System.String), esSystemType.String);
			c.PropertyName = PropertyNames.UserMenuType;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);				
			
			c = new esColumnMetadata(ColumnNames.UserMenuItemType, 2, typeof(System.String), esSystemType.String);
			c.PropertyName = PropertyNames.UserMenuItemType;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);				
			
			// Index declares no default and is not marked nullable. Precision 10 is the digit
			// count of the largest 32-bit integer, 2147483647.
			c = new esColumnMetadata(ColumnNames.Index, 3, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = PropertyNames.Index;
			c.NumericPrecision = 10;
			_columns.Add(c);				
			
			c = new esColumnMetadata(ColumnNames.Enabled, 4, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = PropertyNames.Enabled;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((1))";
			_columns.Add(c);				
			
			// CustomMenuItemId and SubMenuPath are the only columns marked nullable.
			c = new esColumnMetadata(ColumnNames.CustomMenuItemId, 5, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = PropertyNames.CustomMenuItemId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);				
			
			c = new esColumnMetadata(ColumnNames.SubMenuPath, 6, typeof(System.String), esSystemType.String);
			c.PropertyName = PropertyNames.SubMenuPath;
			c.CharacterMaxLength = 250;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);				

		}
		
		static public UserMenuItemMetadata Meta()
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
		
		#region Column Properties
		
		/// <summary>
		/// The entity getters and query items pass these names as column keys, while lookups by
		/// property name match the PropertyNames values set on each column. Here every pair has
		/// identical text.
		/// </summary>
		public class ColumnNames
		{ 
			public const string Id = "Id";
			public const string UserMenuType = "UserMenuType";
			public const string UserMenuItemType = "UserMenuItemType";
			public const string Index = "Index";
			public const string Enabled = "Enabled";
			public const string CustomMenuItemId = "CustomMenuItemId";
			public const string SubMenuPath = "SubMenuPath";
		}
		
		public class PropertyNames
		{ 
			public const string Id = "Id";
			public const string UserMenuType = "UserMenuType";
			public const string UserMenuItemType = "UserMenuItemType";
			public const string Index = "Index";
			public const string Enabled = "Enabled";
			public const string CustomMenuItemId = "CustomMenuItemId";
			public const string SubMenuPath = "SubMenuPath";
		}
		#endregion		
		
		/// <summary>
		/// Looks up the delegate registered under mapName and calls it with that name. For
		/// esDefault this returns the metadata that esDefault built and cached.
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
		/// Runs during static initialization, because its result initializes _esDefault. meta and
		/// mapDelegates are declared earlier without initializers, so they are still null here and
		/// are created under the lock.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(UserMenuItemMetadata))
			{				
				if(UserMenuItemMetadata.mapDelegates == null)
				{
					UserMenuItemMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if (UserMenuItemMetadata.meta == null)
				{
					UserMenuItemMetadata.meta = new UserMenuItemMetadata();
				}
				
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				UserMenuItemMetadata.mapDelegates.Add("esDefault", mapMethod);
				// Invoking the delegate right away builds and stores the esDefault provider
				// metadata, so later lookups read the stored instance.
				mapMethod("esDefault");
			}
			return 0;
		}		
		
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			// Builds the provider metadata on the first call and stores it in
			// _providerMetadataMaps under esDefault. Later calls return the stored instance.
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				
				
				// Each type map pairs a column with its SQL Server native type and its CLR type
				// name.
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));			
				meta.AddTypeMap("UserMenuType", new esTypeMap("nvarchar", "System.String"));			
				meta.AddTypeMap("UserMenuItemType", new esTypeMap("nvarchar", "System.String"));			
				meta.AddTypeMap("Index", new esTypeMap("int", "System.Int32"));			
				meta.AddTypeMap("Enabled", new esTypeMap("bit", "System.Boolean"));			
				meta.AddTypeMap("CustomMenuItemId", new esTypeMap("uniqueidentifier", "System.Guid"));			
				meta.AddTypeMap("SubMenuPath", new esTypeMap("nvarchar", "System.String"));			
				
				
				
				// The table is used both as the read source and as the write destination.
				meta.Source = "UserMenuItem";
				meta.Destination = "UserMenuItem";
				
				// Names of the stored procedures for each persistence operation.
				meta.spInsert = "proc_UserMenuItemInsert";				
				meta.spUpdate = "proc_UserMenuItemUpdate";		
				meta.spDelete = "proc_UserMenuItemDelete";
				meta.spLoadAll = "proc_UserMenuItemLoadAll";
				meta.spLoadByPrimaryKey = "proc_UserMenuItemLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}
		#endregion

		/// <summary>
		/// Shared instance returned by Meta, and the target of the esDefault delegate.
		/// </summary>
		static private UserMenuItemMetadata meta;
		static protected Dictionary<string, MapToMeta> mapDelegates;
		/// <summary>
		/// Its initializer runs RegisterDelegateesDefault when the class is statically initialized.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
	}
}
