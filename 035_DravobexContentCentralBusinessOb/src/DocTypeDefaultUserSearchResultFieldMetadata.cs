/*
 * Describes the DocTypeDefaultUserSearchResultField table to EntitySpaces: seven columns with
 * ordinals, CLR and SQL Server types, defaults, and the stored procedures for each operation.
 * Initializing the type runs RegisterDelegateesDefault through the static field _esDefault. That
 * builds the single shared instance and its column list, registers esDefault under "esDefault",
 * and invokes it once so the provider map is cached before use. Meta() then serves the instance,
 * which the query class in esDocTypeDefaultUserSearchResultFieldQuery.cs returns as its metadata.
 * GetProviderMetadata looks the builder up by map name.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;
namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class DocTypeDefaultUserSearchResultFieldMetadata : esMetadata, IMetadata
	{
		/// <summary>
		/// The shared instance returned by Meta(). It is assigned under the type lock during
		/// registration and is not replaced afterwards.
		/// </summary>
		private static DocTypeDefaultUserSearchResultFieldMetadata meta;
		/// <summary>
		/// Map name to metadata builder; registration adds just "esDefault".
		/// </summary>
		protected static Dictionary<string, MapToMeta> mapDelegates;

		#region Protected Constructor
		/// <summary>
		/// Protected, so callers obtain metadata through Meta(). Ordinals run 0 to 6 in the order
		/// columns are added, and each column's PropertyName matches its column name.
		/// </summary>
		protected DocTypeDefaultUserSearchResultFieldMetadata()
		{
			_columns = new esColumnMetadataCollection();

			esColumnMetadata c;

			c = new esColumnMetadata(DocTypeDefaultUserSearchResultFieldMetadata.ColumnNames.Id,0,typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = DocTypeDefaultUserSearchResultFieldMetadata.PropertyNames.Id;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			// Id is the sole primary-key column, with a database default of newid(). FieldOrder
			// and SortIndex default to 0, and FromAdmin to 1.
			c.HasDefault = true;
			c.Default = @"(newid())";
			_columns.Add(c);

			c = new esColumnMetadata(DocTypeDefaultUserSearchResultFieldMetadata.ColumnNames.UserId,1,typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = DocTypeDefaultUserSearchResultFieldMetadata.PropertyNames.UserId;
			c.NumericPrecision = 0;
			_columns.Add(c);

			c = new esColumnMetadata(DocTypeDefaultUserSearchResultFieldMetadata.ColumnNames.FieldOrder,2,typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = DocTypeDefaultUserSearchResultFieldMetadata.PropertyNames.FieldOrder;
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);

			c = new esColumnMetadata(DocTypeDefaultUserSearchResultFieldMetadata.ColumnNames.SortIndex,3,typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = DocTypeDefaultUserSearchResultFieldMetadata.PropertyNames.SortIndex;
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);

			c = new esColumnMetadata(DocTypeDefaultUserSearchResultFieldMetadata.ColumnNames.SortOrder,4,typeof(System.String), esSystemType.String);
			c.PropertyName = DocTypeDefaultUserSearchResultFieldMetadata.PropertyNames.SortOrder;
			// SortOrder is the only string column, capped at 50 characters, with an empty-string
			// default. It maps to nvarchar in esDefault below.
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);

			c = new esColumnMetadata(DocTypeDefaultUserSearchResultFieldMetadata.ColumnNames.FromAdmin,5,typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = DocTypeDefaultUserSearchResultFieldMetadata.PropertyNames.FromAdmin;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((1))";
			_columns.Add(c);

			c = new esColumnMetadata(DocTypeDefaultUserSearchResultFieldMetadata.ColumnNames.DocTypeFieldId,6,typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = DocTypeDefaultUserSearchResultFieldMetadata.PropertyNames.DocTypeFieldId;
			c.NumericPrecision = 0;
			_columns.Add(c);
		}
		#endregion
		static public DocTypeDefaultUserSearchResultFieldMetadata Meta()
		{
			return meta;
		}	
		
		public System.Guid DataID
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
			 public const string Id = "Id";
			 public const string UserId = "UserId";
			 public const string FieldOrder = "FieldOrder";
			 public const string SortIndex = "SortIndex";
			 public const string SortOrder = "SortOrder";
			 public const string FromAdmin = "FromAdmin";
			 public const string DocTypeFieldId = "DocTypeFieldId";
		}
		#endregion	
		
		#region PropertyNames
		public class PropertyNames
		{ 
			 public const string Id = "Id";
			 public const string UserId = "UserId";
			 public const string FieldOrder = "FieldOrder";
			 public const string SortIndex = "SortIndex";
			 public const string SortOrder = "SortOrder";
			 public const string FromAdmin = "FromAdmin";
			 public const string DocTypeFieldId = "DocTypeFieldId";
		}
		#endregion	
	
		public  EntitySpaces.Interfaces.esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			// Throws KeyNotFoundException for a name not in mapDelegates. It returns null only
			// when the stored delegate itself is null.
			MapToMeta mapMethod = mapDelegates[mapName];

			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
		}

		#region MAP esDefault
		
		static private int RegisterDelegateesDefault()
		{
			// Locks on the type while lazily creating the dictionary and the shared instance. A
			// second run would make Add throw on the duplicate "esDefault" key; the static field
			// at the end calls this once.
			lock (typeof(DocTypeDefaultUserSearchResultFieldMetadata))
			{
				if(DocTypeDefaultUserSearchResultFieldMetadata.mapDelegates == null)
				{
					DocTypeDefaultUserSearchResultFieldMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}

				if (DocTypeDefaultUserSearchResultFieldMetadata.meta == null)
				{
					DocTypeDefaultUserSearchResultFieldMetadata.meta = new DocTypeDefaultUserSearchResultFieldMetadata();
				}

				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				// Invoking the builder once here caches the provider map during type
				// initialization.
				mapMethod("esDefault");
			}
			return 0;
		}				

		private esProviderSpecificMetadata esDefault(string mapName)
		{
			// On the first call it builds the map and caches it under "esDefault"; every later
			// call returns that cached object. Type maps pair SQL Server types with CLR types, for
			// example nvarchar with System.String.
			if(!this._providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();

				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("UserId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("FieldOrder", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("SortIndex", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("SortOrder", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("FromAdmin", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("DocTypeFieldId", new esTypeMap("uniqueidentifier", "System.Guid"));			
				// The same table name serves as Source and Destination. The five sp names are the
				// stored procedures for insert, update, delete, load-all and load by primary key.
				meta.Source = "DocTypeDefaultUserSearchResultField";
				meta.Destination = "DocTypeDefaultUserSearchResultField";
				
				meta.spInsert = "proc_DocTypeDefaultUserSearchResultFieldInsert";				
				meta.spUpdate = "proc_DocTypeDefaultUserSearchResultFieldUpdate";		
				meta.spDelete = "proc_DocTypeDefaultUserSearchResultFieldDelete";
				meta.spLoadAll = "proc_DocTypeDefaultUserSearchResultFieldLoadAll";
				meta.spLoadByPrimaryKey = "proc_DocTypeDefaultUserSearchResultFieldLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}
		#endregion

		/// <summary>
		/// Runs registration when the type initializes; the int it stores is always 0.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
	}
}
