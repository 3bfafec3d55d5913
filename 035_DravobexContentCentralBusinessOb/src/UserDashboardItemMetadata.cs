/*
 * Describes the UserDashboardItem table to the EntitySpaces framework. One shared instance holds
 * the column list built in the constructor, and a provider-specific map records the SQL types, the
 * source and destination table, and the stored procedure names. A static field initializer runs
 * the registration once, creating the shared instance and the "esDefault" map delegate before any
 * caller can ask for them. Callers reach the instance through Meta() and the per-provider details
 * through GetProviderMetadata, which dispatches by map name to the registered delegate.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class UserDashboardItemMetadata : esMetadata, IMetadata
	{
		#region Protected Constructor
		/// <summary>
		/// Protected, so the only instance is the one created during registration. Each column gets
		/// its ordinal position (0 to 5, in the order the columns are added) and its CLR and
		/// framework types, and Id is the only primary-key column.
		/// </summary>
		protected UserDashboardItemMetadata()
		{	
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;

			c = new esColumnMetadata(UserDashboardItemMetadata.ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = UserDashboardItemMetadata.PropertyNames.Id;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			// Defaults are kept as the database's own default expressions in text form, not as CLR
			// values.
			c.Default = @"(newid())";
			_columns.Add(c);
				
			c = new esColumnMetadata(UserDashboardItemMetadata.ColumnNames.UserId, 1, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = UserDashboardItemMetadata.PropertyNames.UserId;
			c.NumericPrecision = 0;
			_columns.Add(c);
				
			c = new esColumnMetadata(UserDashboardItemMetadata.ColumnNames.DashboardItemType, 2, typeof(System.String), esSystemType.String);
			c.PropertyName = UserDashboardItemMetadata.PropertyNames.DashboardItemType;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
				
			c = new esColumnMetadata(UserDashboardItemMetadata.ColumnNames.Column, 3, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = UserDashboardItemMetadata.PropertyNames.Column;
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
				
			c = new esColumnMetadata(UserDashboardItemMetadata.ColumnNames.ItemOrder, 4, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = UserDashboardItemMetadata.PropertyNames.ItemOrder;
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
				
			c = new esColumnMetadata(UserDashboardItemMetadata.ColumnNames.Xml, 5, typeof(System.String), esSystemType.String);
			c.PropertyName = UserDashboardItemMetadata.PropertyNames.Xml;
			// 1073741823 is 2^30 − 1. Together with the nvarchar type map below, this marks Xml as
			// effectively unbounded text, and it is the only nullable column.
			c.CharacterMaxLength = 1073741823;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
				
		}
		#endregion
	
		#region Static Public Methods

		public static UserDashboardItemMetadata Meta()
		{
			return meta;
		}	

		#endregion
		
		#region Static Private Methods

		/// <summary>
		/// Runs from the static initializer of _esDefault, so it executes once per type load, and
		/// the lock guards the shared statics. Dictionary.Add throws on a duplicate key, so a
		/// second call would fail at the "esDefault" registration. Invoking the delegate right away
		/// builds and caches the provider map eagerly.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(UserDashboardItemMetadata))
			{
				if (UserDashboardItemMetadata.mapDelegates == null)
				{
					UserDashboardItemMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if (UserDashboardItemMetadata.meta == null)
				{
					UserDashboardItemMetadata.meta = new UserDashboardItemMetadata();
				}
				
				// The delegate is bound to the shared instance, so every lookup reads that
				// instance's _providerMetadataMaps.
				MapToMeta mapDelegate = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapDelegate);
				mapDelegate("esDefault");
			}
			return 0;
		}	

		/// <summary>
		/// Builds the map the first time it is requested, then returns the cached entry stored
		/// under "esDefault". Each type map pairs a column name with its SQL type and its CLR type,
		/// and Source and Destination both name the same table.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{	
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("UserId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("DashboardItemType", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("Column", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("ItemOrder", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("Xml", new esTypeMap("nvarchar", "System.String"));			
				meta.Source = "UserDashboardItem";
				meta.Destination = "UserDashboardItem";
				
				meta.spInsert = "proc_UserDashboardItemInsert";				
				meta.spUpdate = "proc_UserDashboardItemUpdate";		
				meta.spDelete = "proc_UserDashboardItemDelete";
				meta.spLoadAll = "proc_UserDashboardItemLoadAll";
				meta.spLoadByPrimaryKey = "proc_UserDashboardItemLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}
		
		#endregion
		
		/// <summary>
		/// meta and mapDelegates are declared without initializers, so they are still null at this
		/// point and are created inside the call. The returned 0 exists only to trigger the
		/// registration.
		/// </summary>
		static private int _esDefault = UserDashboardItemMetadata.RegisterDelegateesDefault();

		#region Properties

		public Guid DataID
		{
			get { return base._dataID; }
		}
		/// <summary>
		/// False because only the single "esDefault" map is registered.
		/// </summary>
		public bool MultiProviderMode
		{
			get { return false; }
		}
		
		public esColumnMetadataCollection Columns
		{
			get	{ return base._columns; }
		}

        #endregion
        
        /// <summary>
        /// Looks up the delegate registered for mapName. An unregistered name makes the Dictionary
        /// indexer throw KeyNotFoundException before the null test is reached.
        /// </summary>
        public esProviderSpecificMetadata GetProviderMetadata(string mapName)
        {
            MapToMeta mapMethod = UserDashboardItemMetadata.mapDelegates[mapName];
            if (mapMethod != null)
                return mapMethod(mapName);
            else
                return null;
        }

		#region Private Fields

		static private UserDashboardItemMetadata meta;
		protected static Dictionary<string, MapToMeta> mapDelegates;
        #endregion
		
		#region Tab Constants
		
		/// <summary>
		/// ColumnNames holds the database column names and PropertyNames the entity property names.
		/// Here each pair has the same text, and the constructor links them column by column.
		/// </summary>
		public class ColumnNames
		{ 
			public const string Id = "Id";
			public const string UserId = "UserId";
			public const string DashboardItemType = "DashboardItemType";
			public const string Column = "Column";
			public const string ItemOrder = "ItemOrder";
			public const string Xml = "Xml";
		}
	
		public class PropertyNames
		{
			public const string Id = "Id";
			public const string UserId = "UserId";
			public const string DashboardItemType = "DashboardItemType";
			public const string Column = "Column";
			public const string ItemOrder = "ItemOrder";
			public const string Xml = "Xml";
		}

		#endregion
	}
}
