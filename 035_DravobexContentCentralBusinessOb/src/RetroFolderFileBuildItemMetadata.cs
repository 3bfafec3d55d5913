/*
 * Describes the RetroFolderFileBuildItem table to EntitySpaces. The constructor lists its twelve
 * columns with types, ordinals, lengths and SQL default expressions. A lazily built provider map
 * pairs each column with a SQL Server type and names the source and destination table and the
 * stored procedures for insert, update, delete and loads. A static field initializer creates the
 * single metadata instance, then registers and immediately runs the esDefault map delegate. So
 * once the type is initialized, Meta() returns an instance whose esDefault provider map already
 * exists. Entities and queries reach the columns through the ColumnNames and PropertyNames
 * constants.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class RetroFolderFileBuildItemMetadata : esMetadata, IMetadata
	{
		/// <summary>
		/// Protected, so instances come only from the static registration below. Ordinals run from
		/// 0 to 11 in the order columns are added.
		/// </summary>
		protected RetroFolderFileBuildItemMetadata()
		{
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;

			// DocumentId is the only column flagged as primary key, which is why LoadByPrimaryKey
			// takes a single Guid.
			c = new esColumnMetadata(ColumnNames.DocumentId, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = PropertyNames.DocumentId;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			_columns.Add(c);
				
			c = new esColumnMetadata(ColumnNames.CreatedUtc, 1, typeof(System.DateTime), esSystemType.DateTime);
			c.PropertyName = PropertyNames.CreatedUtc;
			c.NumericPrecision = 0;
			// Both timestamp columns default in the database to getutcdate(), the server's current
			// UTC time, so an insert that omits them still stores a value.
			c.HasDefault = true;
			c.Default = @"(getutcdate())";
			_columns.Add(c);
				
			c = new esColumnMetadata(ColumnNames.ModifiedUtc, 2, typeof(System.DateTime), esSystemType.DateTime);
			c.PropertyName = PropertyNames.ModifiedUtc;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(getutcdate())";
			_columns.Add(c);
				
			c = new esColumnMetadata(ColumnNames.OriginalFolder, 3, typeof(System.String), esSystemType.String);
			c.PropertyName = PropertyNames.OriginalFolder;
			// All seven string columns cap at 260 characters and carry the same SQL default
			// expression.
			c.CharacterMaxLength = 260;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
				
			c = new esColumnMetadata(ColumnNames.OriginalDocName, 4, typeof(System.String), esSystemType.String);
			c.PropertyName = PropertyNames.OriginalDocName;
			c.CharacterMaxLength = 260;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
				
			c = new esColumnMetadata(ColumnNames.OriginalBaseName, 5, typeof(System.String), esSystemType.String);
			c.PropertyName = PropertyNames.OriginalBaseName;
			c.CharacterMaxLength = 260;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
				
			c = new esColumnMetadata(ColumnNames.TempFolder, 6, typeof(System.String), esSystemType.String);
			c.PropertyName = PropertyNames.TempFolder;
			c.CharacterMaxLength = 260;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
				
			c = new esColumnMetadata(ColumnNames.TempBaseName, 7, typeof(System.String), esSystemType.String);
			c.PropertyName = PropertyNames.TempBaseName;
			c.CharacterMaxLength = 260;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
				
			c = new esColumnMetadata(ColumnNames.NewFolder, 8, typeof(System.String), esSystemType.String);
			c.PropertyName = PropertyNames.NewFolder;
			c.CharacterMaxLength = 260;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
				
			c = new esColumnMetadata(ColumnNames.NewBaseName, 9, typeof(System.String), esSystemType.String);
			c.PropertyName = PropertyNames.NewBaseName;
			c.CharacterMaxLength = 260;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
				
			c = new esColumnMetadata(ColumnNames.TempRenameComplete, 10, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = PropertyNames.TempRenameComplete;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			// The bit column defaults to ((0)), so the database stores false when an insert omits
			// it.
			c.Default = @"((0))";
			_columns.Add(c);
				
			c = new esColumnMetadata(ColumnNames.FolderBuilderDocTypeTracker, 11, typeof(System.Byte[]), esSystemType.ByteArray);
			c.PropertyName = PropertyNames.FolderBuilderDocTypeTracker;
			// This byte-array column has a length of Int32.MaxValue and, unlike every other column
			// here, no default.
			c.CharacterMaxLength = 2147483647;
			c.NumericPrecision = 0;
			_columns.Add(c);

		}
		
		#region MultiProviderMode
		/// <summary>
		/// Always false; the only provider map this class registers is esDefault.
		/// </summary>
		public bool MultiProviderMode
		{
			get { return false; }
		}
		#endregion
		
		#region Properties	
			
		public esColumnMetadataCollection Columns
		{
			get	{ return _columns; }
		}

		#endregion
		
		#region ProviderMetadata
		/// <summary>
		/// Looks up the delegate registered for mapName and runs it. Only esDefault is registered,
		/// and an unregistered name makes the Dictionary indexer throw KeyNotFoundException before
		/// the null check is reached. So null comes back only for a stored null delegate.
		/// </summary>
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			MapToMeta mapDelegate = mapDelegates[mapName];

			if (mapDelegate != null)
				return mapDelegate(mapName);
			else
				return null;
		}
		#endregion

		#region MapDelegates

		/// <summary>
		/// Runs once, from the static initializer of _esDefault. The lock on the type object
		/// serializes it, and the null checks keep any existing dictionary or instance. Calling the
		/// delegate at once builds the esDefault provider map eagerly. Dictionary.Add would throw
		/// on a second registration of esDefault.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			lock (typeof(RetroFolderFileBuildItemMetadata))
			{
				if(RetroFolderFileBuildItemMetadata.mapDelegates == null)
				{
					RetroFolderFileBuildItemMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if (RetroFolderFileBuildItemMetadata.meta == null)
				{
					RetroFolderFileBuildItemMetadata.meta = new RetroFolderFileBuildItemMetadata();
				}
				
				MapToMeta mapDelegate = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapDelegate);
				mapDelegate("esDefault");
			}
			
			return 0;
		}	
			
		/// <summary>
		/// Builds the provider metadata on first call and caches it in _providerMetadataMaps. The
		/// cache check uses mapName, while the store and the final lookup use the fixed key
		/// esDefault. These agree because esDefault is the only name ever registered.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				
				
				
				// The type-map keys are literals equal to the ColumnNames values, each paired with
				// a SQL Server type and a CLR type; for example, TempRenameComplete maps to bit
				// and System.Boolean.
				meta.AddTypeMap("DocumentId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("CreatedUtc", new esTypeMap("datetime", "System.DateTime"));
				meta.AddTypeMap("ModifiedUtc", new esTypeMap("datetime", "System.DateTime"));
				meta.AddTypeMap("OriginalFolder", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("OriginalDocName", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("OriginalBaseName", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("TempFolder", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("TempBaseName", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("NewFolder", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("NewBaseName", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("TempRenameComplete", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("FolderBuilderDocTypeTracker", new esTypeMap("varbinary", "System.Byte[]"));			
				
				
				
				// Reads and writes both name the RetroFolderFileBuildItem table, and the sp fields
				// name the procedures for each operation.
				meta.Source = "RetroFolderFileBuildItem";
				meta.Destination = "RetroFolderFileBuildItem";
				
				meta.spInsert = "proc_RetroFolderFileBuildItemInsert";				
				meta.spUpdate = "proc_RetroFolderFileBuildItemUpdate";		
				meta.spDelete = "proc_RetroFolderFileBuildItemDelete";
				meta.spLoadAll = "proc_RetroFolderFileBuildItemLoadAll";
				meta.spLoadByPrimaryKey = "proc_RetroFolderFileBuildItemLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}

		#endregion
		
		/// <summary>
		/// Returns the shared instance created during type initialization; the query class's Meta
		/// override hands out this same object.
		/// </summary>
		static public RetroFolderFileBuildItemMetadata Meta()
		{
			return meta;
		}	
		
		public Guid DataID
		{
			get { return base._dataID; }
		}	
		
		/// <summary>
		/// Exists to trigger registration when the type initializes; its value is unused. Because
		/// meta and mapDelegates have no initializers of their own, declaring them later does not
		/// reset what registration assigned.
		/// </summary>
		private static int _esDefault = RegisterDelegateesDefault();
		
		static private RetroFolderFileBuildItemMetadata meta;
		static protected Dictionary<string, MapToMeta> mapDelegates;

		#region ColumnNames
		/// <summary>
		/// Database column names, used to construct each esColumnMetadata, as keys for the entity's
		/// base Get/Set accessors, and for query items.
		/// </summary>
		public class ColumnNames
		{ 
            public const string DocumentId = "DocumentId";
            public const string CreatedUtc = "CreatedUtc";
            public const string ModifiedUtc = "ModifiedUtc";
            public const string OriginalFolder = "OriginalFolder";
            public const string OriginalDocName = "OriginalDocName";
            public const string OriginalBaseName = "OriginalBaseName";
            public const string TempFolder = "TempFolder";
            public const string TempBaseName = "TempBaseName";
            public const string NewFolder = "NewFolder";
            public const string NewBaseName = "NewBaseName";
            public const string TempRenameComplete = "TempRenameComplete";
            public const string FolderBuilderDocTypeTracker = "FolderBuilderDocTypeTracker";
		}
		#endregion	
		
		#region PropertyNames
		/// <summary>
		/// Entity property names, used as each column's PropertyName and in PropertyChanged events.
		/// Each equals its column name here, but the two sets are separate constants, so changing
		/// one leaves the other as it is.
		/// </summary>
		public class PropertyNames
		{ 
            public const string DocumentId = "DocumentId";
            public const string CreatedUtc = "CreatedUtc";
            public const string ModifiedUtc = "ModifiedUtc";
            public const string OriginalFolder = "OriginalFolder";
            public const string OriginalDocName = "OriginalDocName";
            public const string OriginalBaseName = "OriginalBaseName";
            public const string TempFolder = "TempFolder";
            public const string TempBaseName = "TempBaseName";
            public const string NewFolder = "NewFolder";
            public const string NewBaseName = "NewBaseName";
            public const string TempRenameComplete = "TempRenameComplete";
            public const string FolderBuilderDocTypeTracker = "FolderBuilderDocTypeTracker";
		}
		#endregion		
	}
}
