/*
 * Supplies the query columns and metadata for the CatalogFolderToCatalog table. The abstract query
 * exposes Id, Folder and CatalogId as typed query items and reads its metadata from the singleton
 * that Meta() returns. The metadata class lists the three columns, marks Id as the key and records
 * database defaults for Id and Folder. At static initialization it creates the singleton and
 * registers the esDefault provider map, which names the table, its procedures and each column's
 * SQL Server type.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using EntitySpaces.Interfaces; 
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esCatalogFolderToCatalogQuery : esDynamicQuery
	{
		#region esGeneratedMetadata
		protected override EntitySpaces.Interfaces.IMetadata Meta
		{
			get
			{
				return CatalogFolderToCatalogMetadata.Meta();
			}
		}
		#endregion

		#region Convenience Properties
		
		/// <summary>
		/// Each get creates a fresh esQueryItem; LoadByPrimaryKeyDynamic compares it with the key
		/// to form its where clause.
		/// </summary>
		public esQueryItem Id
		{
			get { return new esQueryItem(this, CatalogFolderToCatalogMetadata.ColumnNames.Id, esSystemType.Guid); }
		}
		
		public esQueryItem Folder
		{
			get { return new esQueryItem(this, CatalogFolderToCatalogMetadata.ColumnNames.Folder, esSystemType.String); }
		}
		
		public esQueryItem CatalogId
		{
			get { return new esQueryItem(this, CatalogFolderToCatalogMetadata.ColumnNames.CatalogId, esSystemType.Guid); }
		}
		#endregion
	}
	
	[Serializable]
	public class CatalogFolderToCatalogMetadata : esMetadata, IMetadata
	{
		#region Protected Constructor
		
		protected CatalogFolderToCatalogMetadata()
		{
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;
		
			c = new esColumnMetadata(CatalogFolderToCatalogMetadata.ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = CatalogFolderToCatalogMetadata.PropertyNames.Id;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			// Records that the database supplies this key through newid(), which generates a new
			// Guid.
			c.HasDefault = true;
			c.Default = @"(newid())";
			_columns.Add(c);				
		
			c = new esColumnMetadata(CatalogFolderToCatalogMetadata.ColumnNames.Folder, 1, typeof(System.String), esSystemType.String);
			c.PropertyName = CatalogFolderToCatalogMetadata.PropertyNames.Folder;
			// Folder is limited to 260 characters and also carries a database default.
			c.CharacterMaxLength = 260;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);				
		
			c = new esColumnMetadata(CatalogFolderToCatalogMetadata.ColumnNames.CatalogId, 2, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = CatalogFolderToCatalogMetadata.PropertyNames.CatalogId;
			// CatalogId carries no default, unlike the two columns before it.
			c.NumericPrecision = 0;
			_columns.Add(c);				
		
		}
		#endregion
		
		static public CatalogFolderToCatalogMetadata Meta()
		{
			return meta;
		}
		
		#region esQueryItems
		
		public System.Guid DataID { get { return _dataID; } }
		public bool MultiProviderMode { get { return false; } }
		
		public esColumnMetadataCollection Columns
		{
			get	{ return _columns; }
		}
		#endregion

		#region ColumnNames
		public class ColumnNames
		{ 
			public const string Id = "Id";
			public const string Folder = "Folder";
			public const string CatalogId = "CatalogId";
		}
		#endregion

		#region PropertyNames
		public class PropertyNames
		{ 
			public const string Id = "Id";
			public const string Folder = "Folder";
			public const string CatalogId = "CatalogId";
		}
		#endregion
	
		#region MapDelegates
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			// An unregistered name makes the Dictionary indexer throw KeyNotFoundException before
			// the null check is reached.
			MapToMeta mapMethod = mapDelegates[mapName];
			
			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
		}

		#region esDefault
				
		static private int RegisterDelegateesDefault()
		{
			// Runs inside the lock: it creates the table and the singleton if absent, registers
			// esDefault and calls it once to cache the map.
			lock (typeof(CatalogFolderToCatalogMetadata))
			{
				if(CatalogFolderToCatalogMetadata.mapDelegates == null)
				{
					CatalogFolderToCatalogMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if (CatalogFolderToCatalogMetadata.meta == null)
				{
					CatalogFolderToCatalogMetadata.meta = new CatalogFolderToCatalogMetadata();
				}
				
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				mapMethod("esDefault");
			}
			return 0;
		}		

		private esProviderSpecificMetadata esDefault(string mapName)
		{
			// The provider map is built only when the name is not cached yet; the result is always
			// read back from the "esDefault" entry.
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();	
							
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("Folder", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("CatalogId", new esTypeMap("uniqueidentifier", "System.Guid"));

				
				meta.Source = "CatalogFolderToCatalog";
				meta.Destination = "CatalogFolderToCatalog";
				
				// Procedure names for the stored-procedure access type, including the one the key
				// load uses.
				meta.spInsert = "proc_CatalogFolderToCatalogInsert";				
				meta.spUpdate = "proc_CatalogFolderToCatalogUpdate";		
				meta.spDelete = "proc_CatalogFolderToCatalogDelete";
				meta.spLoadAll = "proc_CatalogFolderToCatalogLoadAll";
				meta.spLoadByPrimaryKey = "proc_CatalogFolderToCatalogLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}
		#endregion
		
		#endregion
		
		static private CatalogFolderToCatalogMetadata meta;
		static protected Dictionary<string, MapToMeta> mapDelegates;
		/// <summary>
		/// Runs once, after the null defaults of meta and mapDelegates, and fills both before
		/// Meta() or GetProviderMetadata can read them.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
	}
}
