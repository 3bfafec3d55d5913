/*
 * Describes one database table to the EntitySpaces runtime: its eight columns with their .NET
 * types, key flags, defaults and nullability, plus a SQL type map, table names and
 * stored-procedure names. One shared instance is built during type initialization, when the static
 * field _esDefault calls RegisterDelegateesDefault. That call creates the instance, registers the
 * esDefault map builder under the name "esDefault" and invokes it once, so the provider map is
 * already cached. Callers reach the instance through Meta() and ask for a provider map by name
 * through GetProviderMetadata.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Data.Common;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class IntegrationApplicationKeyValuePairMetadata : esMetadata, IMetadata
	{
		/// <summary>
		/// Database column names; the constructor hands these to esColumnMetadata, and the same
		/// names key the provider type map in esDefault.
		/// </summary>
		public class ColumnNames
		{
            public const string IntegrationApplicationId = "IntegrationApplicationId";
            public const string Key = "Key";
            public const string Locked = "Locked";
            public const string LockedUtc = "LockedUtc";
            public const string ValueBool = "ValueBool";
            public const string ValueInt = "ValueInt";
            public const string ValueDateTime = "ValueDateTime";
            public const string ValueString = "ValueString";
		}
		
		/// <summary>
		/// Entity property names, assigned to each column's PropertyName; here every one equals its
		/// column name.
		/// </summary>
		public class PropertyNames
		{
            public const string IntegrationApplicationId = "IntegrationApplicationId";
            public const string Key = "Key";
            public const string Locked = "Locked";
            public const string LockedUtc = "LockedUtc";
            public const string ValueBool = "ValueBool";
            public const string ValueInt = "ValueInt";
            public const string ValueDateTime = "ValueDateTime";
            public const string ValueString = "ValueString";
		}
		
		/// <summary>
		/// The shared instance; it stays null until RegisterDelegateesDefault creates it during
		/// type initialization.
		/// </summary>
		static private IntegrationApplicationKeyValuePairMetadata meta;
		/// <summary>
		/// Maps a provider map name to the delegate that builds that map; only
		/// RegisterDelegateesDefault fills it.
		/// </summary>
		static protected Dictionary<string, MapToMeta> mapDelegates;
		
		/// <summary>
		/// Protected, so outside code reaches the instance through Meta(). Ordinals run from 0 to 7
		/// in declaration order, and IntegrationApplicationId and Key together form the primary
		/// key.
		/// </summary>
		protected IntegrationApplicationKeyValuePairMetadata()
		{
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;
			
			c = new esColumnMetadata(IntegrationApplicationKeyValuePairMetadata.ColumnNames.IntegrationApplicationId, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = IntegrationApplicationKeyValuePairMetadata.PropertyNames.IntegrationApplicationId;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			_columns.Add(c);
				
			c = new esColumnMetadata(IntegrationApplicationKeyValuePairMetadata.ColumnNames.Key, 1, typeof(string), esSystemType.String);
			c.PropertyName = IntegrationApplicationKeyValuePairMetadata.PropertyNames.Key;
			c.IsInPrimaryKey = true;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			// HasDefault with Default text records the column's SQL default expression as text,
			// not as a .NET value.
			c.Default = "('')";
			_columns.Add(c);
				
			c = new esColumnMetadata(IntegrationApplicationKeyValuePairMetadata.ColumnNames.Locked, 2, typeof(bool), esSystemType.Boolean);
			c.PropertyName = IntegrationApplicationKeyValuePairMetadata.PropertyNames.Locked;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "((0))";
			_columns.Add(c);
				
			c = new esColumnMetadata(IntegrationApplicationKeyValuePairMetadata.ColumnNames.LockedUtc, 3, typeof(System.DateTime), esSystemType.DateTime);
			c.PropertyName = IntegrationApplicationKeyValuePairMetadata.PropertyNames.LockedUtc;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "(getutcdate())";
			_columns.Add(c);
				
			c = new esColumnMetadata(IntegrationApplicationKeyValuePairMetadata.ColumnNames.ValueBool, 4, typeof(bool), esSystemType.Boolean);
			c.PropertyName = IntegrationApplicationKeyValuePairMetadata.PropertyNames.ValueBool;
			c.NumericPrecision = 0;
			// The four Value columns are the only nullable columns in this table.
			c.IsNullable = true;
			_columns.Add(c);
				
			c = new esColumnMetadata(IntegrationApplicationKeyValuePairMetadata.ColumnNames.ValueInt, 5, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = IntegrationApplicationKeyValuePairMetadata.PropertyNames.ValueInt;
			c.NumericPrecision = 10;
			c.IsNullable = true;
			_columns.Add(c);
				
			c = new esColumnMetadata(IntegrationApplicationKeyValuePairMetadata.ColumnNames.ValueDateTime, 6, typeof(System.DateTime), esSystemType.DateTime);
			c.PropertyName = IntegrationApplicationKeyValuePairMetadata.PropertyNames.ValueDateTime;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
				
			c = new esColumnMetadata(IntegrationApplicationKeyValuePairMetadata.ColumnNames.ValueString, 7, typeof(string), esSystemType.String);
			c.PropertyName = IntegrationApplicationKeyValuePairMetadata.PropertyNames.ValueString;
			c.CharacterMaxLength = 1073741823;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
			
		}
	
		/// <summary>
		/// Returns the shared instance created when the type is initialized, not a new object.
		/// </summary>
		static public IntegrationApplicationKeyValuePairMetadata Meta()
		{
			return meta;
		}	
		
		public Guid DataID
		{
			get { return base._dataID; }
		}
	
		/// <summary>
		/// Fixed at false; the only map registered in this class is esDefault.
		/// </summary>
		public bool MultiProviderMode
		{
			get { return false; }
		}
		
		public esColumnMetadataCollection Columns
		{
			get	{ return base._columns; }
		}
		
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			// Only names added to mapDelegates can be looked up; for any other name the dictionary
			// indexer throws KeyNotFoundException before the null check runs.
			MapToMeta mapDel = (MapToMeta)mapDelegates[mapName];
			
			if (mapDel != null)
				return mapDel(mapName);
			else
				return null;
		}
	
		#region MAP esDefault
		
		private static int RegisterDelegateesDefault()
		{
			// Locks on the Type object so the null checks and the creation of both static fields
			// happen as one step.
			lock (typeof(IntegrationApplicationKeyValuePairMetadata))
			{
				if (IntegrationApplicationKeyValuePairMetadata.mapDelegates == null)
				{
					IntegrationApplicationKeyValuePairMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if (IntegrationApplicationKeyValuePairMetadata.meta == null)
				{
					IntegrationApplicationKeyValuePairMetadata.meta = new IntegrationApplicationKeyValuePairMetadata();
				}
				
				// The delegate is bound to the shared instance, so the cached map lives in that
				// instance's _providerMetadataMaps.
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				// Calls the builder once up front so the map is cached before the first
				// GetProviderMetadata request.
				mapMethod("esDefault");
			}
			return 0;
		}
		
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			// Builds the map only on the first call; later calls return the stored object. The map
			// is stored under the fixed key "esDefault", the only name passed in by this class.
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				

				meta.AddTypeMap(@"IntegrationApplicationId", new esTypeMap(@"uniqueidentifier", @"System.Guid"));
				meta.AddTypeMap(@"Key", new esTypeMap(@"nvarchar", @"System.String"));
				meta.AddTypeMap(@"Locked", new esTypeMap(@"bit", @"System.Boolean"));
				meta.AddTypeMap(@"LockedUtc", new esTypeMap(@"datetime", @"System.DateTime"));
				meta.AddTypeMap(@"ValueBool", new esTypeMap(@"bit", @"System.Boolean"));
				meta.AddTypeMap(@"ValueInt", new esTypeMap(@"int", @"System.Int32"));
				meta.AddTypeMap(@"ValueDateTime", new esTypeMap(@"datetime", @"System.DateTime"));
				meta.AddTypeMap(@"ValueString", new esTypeMap(@"nvarchar", @"System.String"));			
				
				
								
				// Source is the table read from and Destination the table written to; here both
				// name the same table.
				meta.Source = "IntegrationApplicationKeyValuePair";
				meta.Destination = "IntegrationApplicationKeyValuePair";
				
				// Names of the stored procedures used for each operation when a connection works
				// through stored procedures instead of dynamic SQL.
				meta.spInsert = "proc_IntegrationApplicationKeyValuePairInsert";				
				meta.spUpdate = "proc_IntegrationApplicationKeyValuePairUpdate";		
				meta.spDelete = "proc_IntegrationApplicationKeyValuePairDelete";
				meta.spLoadAll = "proc_IntegrationApplicationKeyValuePairLoadAll";
				meta.spLoadByPrimaryKey = "proc_IntegrationApplicationKeyValuePairLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}
		
		#endregion
		
		/// <summary>
		/// Exists only to run RegisterDelegateesDefault during type initialization; its value is
		/// always 0.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
	}
}
