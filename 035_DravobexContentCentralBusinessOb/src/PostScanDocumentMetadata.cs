/*
 * Describes the columns of the PostScanDocument table and how they map to database types, tables
 * and stored procedures, so entities and queries can read and save rows. The constructor builds
 * eleven column descriptions, numbered 0 to 10 in the order they are added. When the type is first
 * used, its static initializer creates one shared instance and stores it in meta. It also
 * registers the "esDefault" mapping and builds that mapping's provider metadata straight away.
 * Meta() returns the shared instance, and GetProviderMetadata looks up a mapping by name and runs
 * its delegate.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;



namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class PostScanDocumentMetadata : esMetadata, IMetadata
	{
		/// <summary>
		/// The shared instance returned by Meta(), created once inside RegisterDelegateesDefault.
		/// </summary>
		private static PostScanDocumentMetadata meta;
		/// <summary>
		/// Maps a mapping name to the delegate that builds its provider metadata; "esDefault" is
		/// the only name this class registers.
		/// </summary>
		protected static Dictionary<string, MapToMeta> mapDelegates;
	
		#region Private Constructor
		/// <summary>
		/// Fills _columns, which the Columns property exposes. The number passed as the second
		/// argument is the column's ordinal and matches the order of the Add calls.
		/// </summary>
		protected PostScanDocumentMetadata()
		{
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;

			// The primary key; the database supplies a new GUID by default, so a row can be
			// inserted without setting Id.
			c = new esColumnMetadata(PostScanDocumentMetadata.ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = PostScanDocumentMetadata.PropertyNames.Id;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;		
			c.HasDefault = true;
			c.Default = @"(newid())";
			_columns.Add(c);

			c = new esColumnMetadata(PostScanDocumentMetadata.ColumnNames.DocumentPath, 1, typeof(System.String), esSystemType.String);
			c.PropertyName = PostScanDocumentMetadata.PropertyNames.DocumentPath;
			// Values are limited to 260 characters, and the database default is an empty string.
			c.CharacterMaxLength = 260;		
			c.NumericPrecision = 0;		
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);

			// Not marked nullable and has no default, so an insert needs a value for this column.
			c = new esColumnMetadata(PostScanDocumentMetadata.ColumnNames.UserId, 2, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = PostScanDocumentMetadata.PropertyNames.UserId;
			c.NumericPrecision = 0;		
			_columns.Add(c);

			c = new esColumnMetadata(PostScanDocumentMetadata.ColumnNames.CreatedUtc, 3, typeof(System.DateTime), esSystemType.DateTime);
			c.PropertyName = PostScanDocumentMetadata.PropertyNames.CreatedUtc;
			c.NumericPrecision = 0;		
			// The database fills in the current UTC time when no value is given.
			c.HasDefault = true;
			c.Default = @"(getutcdate())";
			_columns.Add(c);

			c = new esColumnMetadata(PostScanDocumentMetadata.ColumnNames.QueueType, 4, typeof(System.String), esSystemType.String);
			c.PropertyName = PostScanDocumentMetadata.PropertyNames.QueueType;
			c.CharacterMaxLength = 50;		
			c.NumericPrecision = 0;		
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);

			c = new esColumnMetadata(PostScanDocumentMetadata.ColumnNames.DocTypeId, 5, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = PostScanDocumentMetadata.PropertyNames.DocTypeId;
			c.NumericPrecision = 0;		
			_columns.Add(c);

			c = new esColumnMetadata(PostScanDocumentMetadata.ColumnNames.CaptureSource, 6, typeof(System.String), esSystemType.String);
			c.PropertyName = PostScanDocumentMetadata.PropertyNames.CaptureSource;
			c.CharacterMaxLength = 50;		
			c.NumericPrecision = 0;		
			// This column and the three after it are the only nullable columns; the other columns
			// are not marked nullable.
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata(PostScanDocumentMetadata.ColumnNames.CreatedByUserId, 7, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = PostScanDocumentMetadata.PropertyNames.CreatedByUserId;
			c.NumericPrecision = 0;		
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata(PostScanDocumentMetadata.ColumnNames.CreatedByDomainUserName, 8, typeof(System.String), esSystemType.String);
			c.PropertyName = PostScanDocumentMetadata.PropertyNames.CreatedByDomainUserName;
			c.CharacterMaxLength = 50;		
			c.NumericPrecision = 0;		
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata(PostScanDocumentMetadata.ColumnNames.MakeSearchableAsIsStoreOcr, 9, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = PostScanDocumentMetadata.PropertyNames.MakeSearchableAsIsStoreOcr;
			c.NumericPrecision = 0;		
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata(PostScanDocumentMetadata.ColumnNames.PagesCaptured, 10, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = PostScanDocumentMetadata.PropertyNames.PagesCaptured;
			// Precision 10 is the digit count of a 32-bit int column; the database default is 1.
			c.NumericPrecision = 10;		
			c.HasDefault = true;
			c.Default = @"((1))";
			_columns.Add(c);

		}
		#endregion
	
		/// <summary>
		/// Returns the instance built by the static initializer, so it is set before any code
		/// outside this class can call it.
		/// </summary>
		public  static PostScanDocumentMetadata Meta()
		{
			return meta;
		}	
		
		public Guid DataID
		{
			get { return base._dataID; }
		}	
		
		public bool MultiProviderMode
		{
			// Always false, so one mapping serves every connection.
			get { return false; }
		}
	
		public esColumnMetadataCollection Columns
		{
			get	{ return base._columns; }
		}	

		#region ColumnNames
		/// <summary>
		/// Database column names; they are used to build each column entry and to read and write
		/// row values.
		/// </summary>
		public class ColumnNames
		{ 
			 public const string Id = "Id";
			 public const string DocumentPath = "DocumentPath";
			 public const string UserId = "UserId";
			 public const string CreatedUtc = "CreatedUtc";
			 public const string QueueType = "QueueType";
			 public const string DocTypeId = "DocTypeId";
			 public const string CaptureSource = "CaptureSource";
			 public const string CreatedByUserId = "CreatedByUserId";
			 public const string CreatedByDomainUserName = "CreatedByDomainUserName";
			 public const string MakeSearchableAsIsStoreOcr = "MakeSearchableAsIsStoreOcr";
			 public const string PagesCaptured = "PagesCaptured";
		}
		#endregion	

		#region PropertyNames
		/// <summary>
		/// Entity property names; each is stored as the column's PropertyName, so a lookup by
		/// property name finds the column. In this class they match the column names exactly.
		/// </summary>
		public class PropertyNames
		{ 
			 public const string Id = "Id";
			 public const string DocumentPath = "DocumentPath";
			 public const string UserId = "UserId";
			 public const string CreatedUtc = "CreatedUtc";
			 public const string QueueType = "QueueType";
			 public const string DocTypeId = "DocTypeId";
			 public const string CaptureSource = "CaptureSource";
			 public const string CreatedByUserId = "CreatedByUserId";
			 public const string CreatedByDomainUserName = "CreatedByDomainUserName";
			 public const string MakeSearchableAsIsStoreOcr = "MakeSearchableAsIsStoreOcr";
			 public const string PagesCaptured = "PagesCaptured";
		}
		#endregion	
		
		/// <summary>
		/// The dictionary indexer throws KeyNotFoundException for a name that was never registered.
		/// Null is returned only if a null delegate was stored under that name.
		/// </summary>
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			MapToMeta mapDelegate = mapDelegates[mapName];

			if (mapDelegate != null)
				return mapDelegate(mapName);
			else
				return null;
		}	
		
		#region MAP esDefault
		/// <summary>
		/// Runs during static initialization, through _esDefault. The lock and the null checks
		/// ensure the dictionary and the shared instance are each created only once. Because Add
		/// throws on a duplicate key, "esDefault" can be registered only once per type.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(PostScanDocumentMetadata))
			{
				if(PostScanDocumentMetadata.mapDelegates == null)
				{
					PostScanDocumentMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}

				if (PostScanDocumentMetadata.meta == null)
				{
					PostScanDocumentMetadata.meta = new PostScanDocumentMetadata();
				}
				
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				// Builds the default provider metadata at registration time, so later lookups
				// return the cached object.
				mapMethod("esDefault");			
				
			}
			return 0;
		}
		
		/// <summary>
		/// Builds the SQL type map, table names and stored procedure names the first time it is
		/// called. The result is cached in _providerMetadataMaps under "esDefault", and later calls
		/// return that same object.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{		
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{		
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();	

				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("DocumentPath", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("UserId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("CreatedUtc", new esTypeMap("datetime", "System.DateTime"));
				meta.AddTypeMap("QueueType", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("DocTypeId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("CaptureSource", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("CreatedByUserId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("CreatedByDomainUserName", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("MakeSearchableAsIsStoreOcr", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("PagesCaptured", new esTypeMap("int", "System.Int32"));			
				
				
				// The same table is used both for reading and for writing.
				meta.Source = "PostScanDocument";
				meta.Destination = "PostScanDocument";
				
				// Stored procedures used when the connection uses stored procedures rather than
				// dynamic SQL; LoadByPrimaryKeyStoredProcedure uses the same pattern.
				meta.spInsert = "proc_PostScanDocumentInsert";				
				meta.spUpdate = "proc_PostScanDocumentUpdate";		
				meta.spDelete = "proc_PostScanDocumentDelete";
				meta.spLoadAll = "proc_PostScanDocumentLoadAll";
				meta.spLoadByPrimaryKey = "proc_PostScanDocumentLoadByPrimaryKey";
				
				
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}
		#endregion
		
		/// <summary>
		/// The initializer exists only to run the registration when the type is initialized; the
		/// returned 0 is not used.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
	}
}
