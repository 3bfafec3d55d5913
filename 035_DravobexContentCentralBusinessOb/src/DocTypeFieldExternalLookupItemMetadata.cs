/*
 * Describes one database table to the EntitySpaces framework: thirteen columns with their
 * ordinals, CLR types, lengths, precision, nullability and server defaults, plus each column's SQL
 * type, the table name and the stored procedures for insert, update, delete and loads. The static
 * field _esDefault calls RegisterDelegateesDefault during type initialization. That call builds
 * the single instance, registers esDefault under the key "esDefault" and runs it at once, so the
 * provider map is cached before first use. Meta() hands out that instance, and GetProviderMetadata
 * finds a map by name through the stored delegate.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class DocTypeFieldExternalLookupItemMetadata : esMetadata, IMetadata
	{		
		/// <summary>
		/// The shared instance that Meta() returns. It is assigned only in
		/// RegisterDelegateesDefault, which runs from a static initializer, so it is set before
		/// Meta() can be called.
		/// </summary>
		private static DocTypeFieldExternalLookupItemMetadata meta;
		
		/// <summary>
		/// Maps a provider map name to the delegate that builds that map. Only "esDefault" is
		/// added; a second Add with the same key would throw ArgumentException.
		/// </summary>
		protected static Dictionary<string, esMetadata.MapToMeta> mapDelegates;

		
		/// <summary>
		/// Exists only to run RegisterDelegateesDefault during static initialization; the stored 0
		/// is not read anywhere in this class.
		/// </summary>
		static int _esDefault = RegisterDelegateesDefault();
		
		/// <summary>
		/// Protected, so instances come only from RegisterDelegateesDefault or from derived types.
		/// Each column gets its name, an ordinal from 0 to 12 in the order added, and its CLR and
		/// system type. Columns not marked IsNullable stay non-nullable. Default values are SQL
		/// expressions kept as text, such as "(newid())" or "((0))"; HasDefault tells the framework
		/// that the column has one.
		/// </summary>
		protected DocTypeFieldExternalLookupItemMetadata()
		{
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;
		
			c = new esColumnMetadata("Id", 0, typeof(System.Guid), esSystemType.Guid);	
			c.PropertyName = "Id";
			// Id is the only column flagged as part of the primary key.
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "(newid())";
			_columns.Add(c);
				
		
			c = new esColumnMetadata("DocTypeFieldExternalLookupId", 1, typeof(System.Guid), esSystemType.Guid);	
			c.PropertyName = "DocTypeFieldExternalLookupId";
			c.NumericPrecision = 0;
			_columns.Add(c);
				
		
			c = new esColumnMetadata("ExternalColumn", 2, typeof(System.String), esSystemType.String);	
			c.PropertyName = "ExternalColumn";
			c.CharacterMaxLength = 128;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
				
		
			c = new esColumnMetadata("Type", 3, typeof(System.String), esSystemType.String);	
			c.PropertyName = "Type";
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "('')";
			_columns.Add(c);
				
		
			c = new esColumnMetadata("DocTypeFieldId", 4, typeof(System.Guid), esSystemType.Guid);	
			c.PropertyName = "DocTypeFieldId";
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
				
		
			c = new esColumnMetadata("StaticValue", 5, typeof(System.String), esSystemType.String);	
			c.PropertyName = "StaticValue";
			c.CharacterMaxLength = 256;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
				
		
			c = new esColumnMetadata("NewGroup", 6, typeof(System.Int32), esSystemType.Int32);	
			c.PropertyName = "NewGroup";
			c.NumericPrecision = 10;
			c.IsNullable = true;
			_columns.Add(c);
				
		
			c = new esColumnMetadata("IgnoreEmptyFields", 7, typeof(System.Boolean), esSystemType.Boolean);	
			c.PropertyName = "IgnoreEmptyFields";
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
				
		
			c = new esColumnMetadata("Boolean", 8, typeof(System.String), esSystemType.String);	
			c.PropertyName = "Boolean";
			c.CharacterMaxLength = 10;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "('')";
			_columns.Add(c);
				
		
			c = new esColumnMetadata("Operator", 9, typeof(System.String), esSystemType.String);	
			c.PropertyName = "Operator";
			c.CharacterMaxLength = 10;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "('')";
			_columns.Add(c);
				
		
			c = new esColumnMetadata("Group", 10, typeof(System.Int32), esSystemType.Int32);	
			c.PropertyName = "Group";
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = "((0))";
			_columns.Add(c);
				
		
			c = new esColumnMetadata("ItemOrder", 11, typeof(System.Int32), esSystemType.Int32);	
			c.PropertyName = "ItemOrder";
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = "((0))";
			_columns.Add(c);
				
		
			// Precision 5 with scale 2 allows three digits before the point and two after, so the
			// largest value is 999.99.
			c = new esColumnMetadata("SimilarityThreshold", 12, typeof(System.Decimal), esSystemType.Decimal);	
			c.PropertyName = "SimilarityThreshold";
			c.NumericPrecision = 5;
			c.NumericScale = 2;
			c.IsNullable = true;
			_columns.Add(c);
				
		}
		
		#region Column and Property Names
		/// <summary>
		/// ColumnNames holds the database column names and PropertyNames the entity property names;
		/// every pair has the same text here.
		/// </summary>
		public class ColumnNames
		{ 
			public const string Id = "Id";
			public const string DocTypeFieldExternalLookupId = "DocTypeFieldExternalLookupId";
			public const string ExternalColumn = "ExternalColumn";
			public const string Type = "Type";
			public const string DocTypeFieldId = "DocTypeFieldId";
			public const string StaticValue = "StaticValue";
			public const string NewGroup = "NewGroup";
			public const string IgnoreEmptyFields = "IgnoreEmptyFields";
			public const string Boolean = "Boolean";
			public const string Operator = "Operator";
			public const string Group = "Group";
			public const string ItemOrder = "ItemOrder";
			public const string SimilarityThreshold = "SimilarityThreshold";
		}
		
		public class PropertyNames
		{ 
			public const string Id = "Id";
			public const string DocTypeFieldExternalLookupId = "DocTypeFieldExternalLookupId";
			public const string ExternalColumn = "ExternalColumn";
			public const string Type = "Type";
			public const string DocTypeFieldId = "DocTypeFieldId";
			public const string StaticValue = "StaticValue";
			public const string NewGroup = "NewGroup";
			public const string IgnoreEmptyFields = "IgnoreEmptyFields";
			public const string Boolean = "Boolean";
			public const string Operator = "Operator";
			public const string Group = "Group";
			public const string ItemOrder = "ItemOrder";
			public const string SimilarityThreshold = "SimilarityThreshold";
		}
		#endregion
		
		/// <summary>
		/// Returns the same object on every call, the one built during static initialization.
		/// </summary>
		static public DocTypeFieldExternalLookupItemMetadata Meta()
		{
			return meta;
		}		
		
		
		public Guid DataID
		{
			get
			{
				return base._dataID;
			}
		}

		/// <summary>
		/// Constant false: this metadata reports that it does not run in multi-provider mode.
		/// </summary>
		public bool MultiProviderMode
		{
			get
			{
				return false;
			}
		}		
		
		public esColumnMetadataCollection Columns
		{
			get
			{
				return base._columns;
			}
		}
		
	
		/// <summary>
		/// Finds the delegate for mapName and calls it, so "esDefault" returns the map cached at
		/// startup. An unregistered name makes the Dictionary indexer throw KeyNotFoundException
		/// before the null check is reached.
		/// </summary>
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			MapToMeta mapMethod = mapDelegates[mapName];
			
			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
		}
		
	
		
		/// <summary>
		/// Locks on the type object, creates the dictionary and the singleton if they are missing,
		/// then binds esDefault to that singleton. The order matters, because meta must exist
		/// before a delegate can be bound to it.
		/// </summary>
		private static int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(DocTypeFieldExternalLookupItemMetadata))
			{
                if (mapDelegates == null)
                {
                    mapDelegates = new Dictionary<string, MapToMeta>();
                }

                if (meta == null)
                {
                    meta = new DocTypeFieldExternalLookupItemMetadata();
                }

                MapToMeta mapMethod = new MapToMeta(meta.esDefault);
                mapDelegates.Add("esDefault", mapMethod);
                // Calling the delegate here fills _providerMetadataMaps; its return value is
                // discarded.
                mapMethod("esDefault");
            }
			return 0;
		}		
				
		/// <summary>
		/// Builds the map only when _providerMetadataMaps has no entry for mapName, then stores and
		/// returns it under the fixed key "esDefault". Inside the block, the local meta hides the
		/// static singleton field.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
	
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				
				
				// Each entry pairs a column name with its SQL Server type and CLR type. The names
				// must match the column names set in the constructor.
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("DocTypeFieldExternalLookupId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("ExternalColumn", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("Type", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("DocTypeFieldId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("StaticValue", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("NewGroup", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("IgnoreEmptyFields", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("Boolean", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("Operator", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("Group", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("ItemOrder", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("SimilarityThreshold", new esTypeMap("decimal", "System.Decimal"));			
				
				
				
				// Source is the table read from and Destination the table written to; here both
				// name the same table.
				meta.Source = "DocTypeFieldExternalLookupItem";
				meta.Destination = "DocTypeFieldExternalLookupItem";
				
				// These are the procedure names that entities read as es.spInsert,
				// es.spLoadByPrimaryKey and so on when they use stored procedure access.
				meta.spInsert = "proc_DocTypeFieldExternalLookupItemInsert";				
				meta.spUpdate = "proc_DocTypeFieldExternalLookupItemUpdate";		
				meta.spDelete = "proc_DocTypeFieldExternalLookupItemDelete";
				meta.spLoadAll = "proc_DocTypeFieldExternalLookupItemLoadAll";
				meta.spLoadByPrimaryKey = "proc_DocTypeFieldExternalLookupItemLoadByPrimaryKey";
				
	
				_providerMetadataMaps["esDefault"] = meta;
			}
	
			return _providerMetadataMaps["esDefault"];
		}
		
	}
}
