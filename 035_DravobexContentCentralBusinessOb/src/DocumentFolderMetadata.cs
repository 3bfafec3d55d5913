/*
 * Describes the DocumentFolder table to EntitySpaces. One shared metadata instance holds six
 * column descriptions (ordinal, CLR type, key, defaults, nullability). It also holds a provider
 * map that names the SQL Server types, the source table and the stored procedures for insert,
 * update, delete, load-all and load-by-key. The static field _esDefault triggers registration
 * during type initialization: it creates the singleton, registers the "esDefault" delegate and
 * calls it once, so the provider map exists before any query asks for it. GetProviderMetadata
 * later finds a delegate by map name and returns what that delegate yields.
 */
using System;
using System.Data.Common;
using System.Collections.Generic;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class DocumentFolderMetadata : esMetadata, IMetadata
	{
		/// <summary>
		/// Protected, so the only instance is the one created during registration; columns get
		/// ordinals 0 to 5 in the order they are added here.
		/// </summary>
		protected DocumentFolderMetadata()
		{
			_columns = new esColumnMetadataCollection();

			esColumnMetadata c;
			// Primary key whose default is the SQL Server expression newid(), so a row inserted
			// without an Id receives a server-generated GUID.
			c = new esColumnMetadata(DocumentFolderMetadata.ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = DocumentFolderMetadata.PropertyNames.Id;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(newid())";
			_columns.Add(c);

			c = new esColumnMetadata(DocumentFolderMetadata.ColumnNames.DocFolder, 1, typeof(System.String), esSystemType.String);
			c.PropertyName = DocumentFolderMetadata.PropertyNames.DocFolder;
			// Records the nvarchar column's declared length of 260 characters.
			c.CharacterMaxLength = 260;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);

			c = new esColumnMetadata(DocumentFolderMetadata.ColumnNames.FolderDepth, 2, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = DocumentFolderMetadata.PropertyNames.FolderDepth;
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);

			c = new esColumnMetadata(DocumentFolderMetadata.ColumnNames.Inherit, 3, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = DocumentFolderMetadata.PropertyNames.Inherit;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);

			// DocTypeId is the only column here marked nullable and the only one with no default.
			c = new esColumnMetadata(DocumentFolderMetadata.ColumnNames.DocTypeId, 4, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = DocumentFolderMetadata.PropertyNames.DocTypeId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata(DocumentFolderMetadata.ColumnNames.HideIfNoViewPermission, 5, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = DocumentFolderMetadata.PropertyNames.HideIfNoViewPermission;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
		}

		public static DocumentFolderMetadata Meta()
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
			 public const string DocFolder = "DocFolder";
			 public const string FolderDepth = "FolderDepth";
			 public const string Inherit = "Inherit";
			 public const string DocTypeId = "DocTypeId";
			 public const string HideIfNoViewPermission = "HideIfNoViewPermission";
		}
		#endregion
		
		#region PropertyNames
		public class PropertyNames
		{ 
			 public const string Id = "Id";
			 public const string DocFolder = "DocFolder";
			 public const string FolderDepth = "FolderDepth";
			 public const string Inherit = "Inherit";
			 public const string DocTypeId = "DocTypeId";
			 public const string HideIfNoViewPermission = "HideIfNoViewPermission";
		}
		#endregion

		/// <summary>
		/// Finds the delegate registered for mapName and invokes it with that name; this class
		/// registers only "esDefault", and the Dictionary indexer throws KeyNotFoundException for
		/// any other name.
		/// </summary>
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			MapToMeta mapDelegate = mapDelegates[mapName];

			if (mapDelegate != null)
				return mapDelegate(mapName);
			else
				return null;
		}

		/// <summary>
		/// meta is the singleton that Meta() returns, and mapDelegates maps a provider map name to
		/// the method that builds its metadata; neither has an initializer, so both are still null
		/// when _esDefault's initializer runs and fills them.
		/// </summary>
		private static DocumentFolderMetadata meta;
		protected static Dictionary<string, MapToMeta> mapDelegates;

		#region MAP esDefault
		
		/// <summary>
		/// Called once, from the initializer of _esDefault; the lock and null checks stop the
		/// shared fields from being created twice, and a second call would throw from
		/// Dictionary.Add because "esDefault" is already a key.
		/// </summary>
		private static int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(DocumentFolderMetadata))
			{
                if(DocumentFolderMetadata.mapDelegates == null)
                {
				    DocumentFolderMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
                }

                if (DocumentFolderMetadata.meta == null)
                {
                    DocumentFolderMetadata.meta = new DocumentFolderMetadata();
                }
				
				MapToMeta mapDelegate = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapDelegate);
				// Invoking the delegate immediately builds and caches the provider map up front.
				mapDelegate("esDefault");
			}
			return 0;
		}	
	   
		/// <summary>
		/// Builds the provider map on first use, caches it in _providerMetadataMaps under
		/// "esDefault", and returns the cached object on later calls.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				
				
				// Each entry pairs a column with its SQL Server type and the CLR type it is read
				// as.
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("DocFolder", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("FolderDepth", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("Inherit", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("DocTypeId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("HideIfNoViewPermission", new esTypeMap("bit", "System.Boolean"));			
				
				
				
				
				meta.Source = "DocumentFolder";
				meta.Destination = "DocumentFolder";
				
				// Names of the stored procedures assigned for each CRUD operation on the
				// DocumentFolder table.
				meta.spInsert = "proc_DocumentFolderInsert";				
				meta.spUpdate = "proc_DocumentFolderUpdate";		
				meta.spDelete = "proc_DocumentFolderDelete";
				meta.spLoadAll = "proc_DocumentFolderLoadAll";
				meta.spLoadByPrimaryKey = "proc_DocumentFolderLoadByPrimaryKey";
				
				
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}


		#endregion

		/// <summary>
		/// The returned value is never used; the initializer exists only to run
		/// RegisterDelegateesDefault when the type is initialized.
		/// </summary>
		private static int _esDefault = RegisterDelegateesDefault();
	}
}
