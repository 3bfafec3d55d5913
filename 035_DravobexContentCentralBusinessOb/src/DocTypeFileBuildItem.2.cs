/*
 * Describes the DocTypeFileBuildItem table to the EntitySpaces runtime. A query base class exposes
 * each of the six columns as a typed query item. A metadata singleton records each column's type,
 * key flag, default and nullability, plus the table name and stored procedure names. The singleton
 * and its delegate map are built once, when the static field initializer runs during type
 * initialization. Queries reach that shared instance through Meta(), and GetProviderMetadata
 * resolves provider data through the registered delegate.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esDocTypeFileBuildItemQuery : esDynamicQuery
	{		
		/// <summary>
		/// Returns the shared singleton, so every query of this type reads the same column
		/// definitions.
		/// </summary>
		override protected IMetadata Meta
		{
			get{ return DocTypeFileBuildItemMetadata.Meta(); }
		}
		
		public esQueryItem Id
		{
			// Each get builds a fresh esQueryItem bound to this query, the column name and its
			// system type, which lets callers write filters such as query.Id == someGuid.
			get { return new esQueryItem(this, DocTypeFileBuildItemMetadata.ColumnNames.Id, esSystemType.Guid); }
		}
		
		public esQueryItem ItemType
		{
			get { return new esQueryItem(this, DocTypeFileBuildItemMetadata.ColumnNames.ItemType, esSystemType.String); }
		}
		
		public esQueryItem DocTypeFieldId
		{
			get { return new esQueryItem(this, DocTypeFileBuildItemMetadata.ColumnNames.DocTypeFieldId, esSystemType.Guid); }
		}
		
		public esQueryItem ItemText
		{
			get { return new esQueryItem(this, DocTypeFileBuildItemMetadata.ColumnNames.ItemText, esSystemType.String); }
		}
		
		public esQueryItem ItemOrder
		{
			get { return new esQueryItem(this, DocTypeFileBuildItemMetadata.ColumnNames.ItemOrder, esSystemType.Int32); }
		}
		
		public esQueryItem DocTypeId
		{
			get { return new esQueryItem(this, DocTypeFileBuildItemMetadata.ColumnNames.DocTypeId, esSystemType.Guid); }
		}
		
	}
	
	[Serializable]
	public class DocTypeFileBuildItemMetadata : esMetadata, IMetadata
	{
		#region Protected Constructors
			
		/// <summary>
		/// Adds the columns in ordinal order 0 through 5; the ordinals and property names must stay
		/// in step with the type map added in esDefault.
		/// </summary>
		protected DocTypeFileBuildItemMetadata()
		{		
			
			_columns = new esColumnMetadataCollection();
			
			esColumnMetadata c;
			
			// Id is the only primary key column. Its default is SQL text run by the database, so a
			// new row may leave Id unset.
			c = new esColumnMetadata(DocTypeFileBuildItemMetadata.ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = DocTypeFileBuildItemMetadata.PropertyNames.Id;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(newid())";
			_columns.Add(c);
			
			c = new esColumnMetadata(DocTypeFileBuildItemMetadata.ColumnNames.ItemType, 1, typeof(System.String), esSystemType.String);
			c.PropertyName = DocTypeFileBuildItemMetadata.PropertyNames.ItemType;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
			
			// DocTypeFieldId is the only column marked nullable here, and it has no default.
			c = new esColumnMetadata(DocTypeFileBuildItemMetadata.ColumnNames.DocTypeFieldId, 2, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = DocTypeFileBuildItemMetadata.PropertyNames.DocTypeFieldId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
			
			c = new esColumnMetadata(DocTypeFileBuildItemMetadata.ColumnNames.ItemText, 3, typeof(System.String), esSystemType.String);
			c.PropertyName = DocTypeFileBuildItemMetadata.PropertyNames.ItemText;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
			
			c = new esColumnMetadata(DocTypeFileBuildItemMetadata.ColumnNames.ItemOrder, 4, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = DocTypeFileBuildItemMetadata.PropertyNames.ItemOrder;
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
			
			// DocTypeId has no default and is not marked nullable in this metadata.
			c = new esColumnMetadata(DocTypeFileBuildItemMetadata.ColumnNames.DocTypeId, 5, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = DocTypeFileBuildItemMetadata.PropertyNames.DocTypeId;
			c.NumericPrecision = 0;
			_columns.Add(c);
						
		}
		#endregion
		
		static public DocTypeFileBuildItemMetadata Meta()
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
			public const string Id = "Id";
			public const string ItemType = "ItemType";
			public const string DocTypeFieldId = "DocTypeFieldId";
			public const string ItemText = "ItemText";
			public const string ItemOrder = "ItemOrder";
			public const string DocTypeId = "DocTypeId";
		}
		#endregion
		
		#region PropertyNames
		public class PropertyNames
		{ 
			public const string Id = "Id";
			public const string ItemType = "ItemType";
			public const string DocTypeFieldId = "DocTypeFieldId";
			public const string ItemText = "ItemText";
			public const string ItemOrder = "ItemOrder";
			public const string DocTypeId = "DocTypeId";
		}
		#endregion		

		#region StaticMembers
		/// <summary>
		/// The static initializer calls the registration during type initialization. meta and
		/// mapDelegates have no initializers of their own, so the values set here are not
		/// overwritten afterwards.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
		static int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(DocTypeFileBuildItemMetadata))
			{
				if(DocTypeFileBuildItemMetadata.mapDelegates == null)
				{
					DocTypeFileBuildItemMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if (DocTypeFileBuildItemMetadata.meta == null)
				{
					DocTypeFileBuildItemMetadata.meta = new DocTypeFileBuildItemMetadata();
				}
				
				// Wraps the instance method as a delegate under the key "esDefault" and invokes it
				// once, so the provider map is built eagerly rather than on the first query.
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				mapMethod("esDefault");
			}
			return 0;
		}
		
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			// Builds the map only on the first call; later calls return the stored entry.
			if (!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
					
				
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));			
				meta.AddTypeMap("ItemType", new esTypeMap("nvarchar", "System.String"));			
				meta.AddTypeMap("DocTypeFieldId", new esTypeMap("uniqueidentifier", "System.Guid"));			
				meta.AddTypeMap("ItemText", new esTypeMap("nvarchar", "System.String"));			
				meta.AddTypeMap("ItemOrder", new esTypeMap("int", "System.Int32"));			
				meta.AddTypeMap("DocTypeId", new esTypeMap("uniqueidentifier", "System.Guid"));			
				
			
				
				// Source and Destination name the same table, so reads and writes target one
				// table.
				meta.Source = "DocTypeFileBuildItem";
				meta.Destination = "DocTypeFileBuildItem";
				
				meta.spInsert = "proc_DocTypeFileBuildItemInsert";			
				meta.spUpdate = "proc_DocTypeFileBuildItemUpdate";		
				meta.spDelete = "proc_DocTypeFileBuildItemDelete";
				meta.spLoadAll = "proc_DocTypeFileBuildItemLoadAll";
				meta.spLoadByPrimaryKey = "proc_DocTypeFileBuildItemLoadByPrimaryKey";
				
		
				_providerMetadataMaps["esDefault"] = meta;	
			}
			
			return _providerMetadataMaps["esDefault"];
		}

		static private DocTypeFileBuildItemMetadata meta;
		#endregion

		protected static Dictionary<string, MapToMeta> mapDelegates;
    
        /// <summary>
        /// Only "esDefault" is registered. Any other name makes the Dictionary indexer throw
        /// KeyNotFoundException.
        /// </summary>
        public esProviderSpecificMetadata GetProviderMetadata(string mapName)
        {
            MapToMeta mapMethod = mapDelegates[mapName];
            
            if (mapMethod != null)
            {
                return mapMethod(mapName);
            }
            else
            {
                return null;
            }
        }
		
	}

}
