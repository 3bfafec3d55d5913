/*
 * Describes the QCard table to the EntitySpaces framework: 21 columns with their types, keys,
 * lengths and server defaults, plus the database type map, table name and stored procedure names.
 * One shared instance is built during static initialization. The initializer of _esDefault calls
 * RegisterDelegateesDefault, which creates the delegate dictionary and the singleton, registers
 * esDefault under "esDefault", and calls it once so the map is cached. Meta() then returns that
 * singleton. GetProviderMetadata looks a map name up in the dictionary and calls its delegate,
 * which hands back the cached map.
 */
using System;
using System.Collections.Generic;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;




namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class QCardMetadata : esMetadata, IMetadata
	{
		#region Static Meta Properties
		
		
		/// <summary>
		/// The single shared instance, assigned only in RegisterDelegateesDefault; it is null until
		/// the _esDefault initializer has run.
		/// </summary>
		private static QCardMetadata meta;

		/// <summary>
		/// Maps a provider map name to the function that builds or returns that map; this class
		/// registers only "esDefault".
		/// </summary>
		protected static Dictionary<string, MapToMeta> mapDelegates;

		
		/// <summary>
		/// Protected, so instances come from the static registration. Columns are added with
		/// ordinals 0 to 20, each pairing a database column name with the entity property name from
		/// PropertyNames.
		/// </summary>
		protected QCardMetadata()
		{	

			_columns = new esColumnMetadataCollection();


			esColumnMetadata c;

			// Id is the primary key and is generated by the database, so inserts do not supply it;
			// precision 10 is the digit count of the largest 32-bit int.
			c = new esColumnMetadata("Id", 0, typeof(System.Int32), esSystemType.Int32 );
			c.PropertyName = QCardMetadata.PropertyNames.Id;
			c.IsInPrimaryKey = true;
			c.IsAutoIncrement=true;
			c.NumericPrecision = 10;
			_columns.Add(c);

			c = new esColumnMetadata("Barcode", 1, typeof(System.String), esSystemType.String );
			c.PropertyName = QCardMetadata.PropertyNames.Barcode;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
				// HasDefault and Default record the server-side default, kept as SQL expression
				// text; ('') is an empty string.
				c.HasDefault = true;
				c.Default = @"('')";
			_columns.Add(c);

			c = new esColumnMetadata("QCardVersion", 2, typeof(System.String), esSystemType.String );
			c.PropertyName = QCardMetadata.PropertyNames.QCardVersion;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
				c.HasDefault = true;
				// Unlike Barcode and Action, QCardVersion's server default is the literal inside
				// this expression, not an empty string.
				c.Default = @"('ACC001')";
			_columns.Add(c);

			c = new esColumnMetadata("Action", 3, typeof(System.String), esSystemType.String );
			c.PropertyName = QCardMetadata.PropertyNames.Action;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
				c.HasDefault = true;
				c.Default = @"('')";
			_columns.Add(c);

			c = new esColumnMetadata("UserId", 4, typeof(System.Guid), esSystemType.Guid );
			c.PropertyName = QCardMetadata.PropertyNames.UserId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata("DocumentId", 5, typeof(System.Guid), esSystemType.Guid );
			c.PropertyName = QCardMetadata.PropertyNames.DocumentId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata("FieldsXml", 6, typeof(System.String), esSystemType.String );
			c.PropertyName = QCardMetadata.PropertyNames.FieldsXml;
			// FieldsXml and ApprovalProcessesXml have the largest length limit in the table and
			// are nullable, so a whole XML text can be stored or the value left null.
			c.CharacterMaxLength = 1073741823;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata("FixedPageCount", 7, typeof(System.Int32), esSystemType.Int32 );
			c.PropertyName = QCardMetadata.PropertyNames.FixedPageCount;
			c.NumericPrecision = 10;
				c.HasDefault = true;
				c.Default = @"((0))";
			_columns.Add(c);

			c = new esColumnMetadata("CodingTime", 8, typeof(System.String), esSystemType.String );
			c.PropertyName = QCardMetadata.PropertyNames.CodingTime;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata("CreatedUtc", 9, typeof(System.DateTime), esSystemType.DateTime );
			c.PropertyName = QCardMetadata.PropertyNames.CreatedUtc;
			c.NumericPrecision = 0;
				c.HasDefault = true;
				// When an insert leaves CreatedUtc out, the server fills it with getutcdate(), so
				// the time comes from the database clock, not the client's.
				c.Default = @"(getutcdate())";
			_columns.Add(c);

			c = new esColumnMetadata("LastUsedUtc", 10, typeof(System.DateTime), esSystemType.DateTime );
			c.PropertyName = QCardMetadata.PropertyNames.LastUsedUtc;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata("Disabled", 11, typeof(System.Boolean), esSystemType.Boolean );
			c.PropertyName = QCardMetadata.PropertyNames.Disabled;
			c.NumericPrecision = 0;
				c.HasDefault = true;
				c.Default = @"((0))";
			_columns.Add(c);

			c = new esColumnMetadata("QueueType", 12, typeof(System.String), esSystemType.String );
			c.PropertyName = QCardMetadata.PropertyNames.QueueType;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata("DocTypeId", 13, typeof(System.Guid), esSystemType.Guid );
			c.PropertyName = QCardMetadata.PropertyNames.DocTypeId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata("CaptureSource", 14, typeof(System.String), esSystemType.String );
			c.PropertyName = QCardMetadata.PropertyNames.CaptureSource;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata("FolderOverride", 15, typeof(System.String), esSystemType.String );
			c.PropertyName = QCardMetadata.PropertyNames.FolderOverride;
			c.CharacterMaxLength = 260;
			c.NumericPrecision = 0;
				// FolderOverride and BaseNameOverride are the only columns with both a default and
				// IsNullable set. Their 260-character limit exceeds the 50 used by the other short
				// strings.
				c.HasDefault = true;
				c.Default = @"('')";
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata("BaseNameOverride", 16, typeof(System.String), esSystemType.String );
			c.PropertyName = QCardMetadata.PropertyNames.BaseNameOverride;
			c.CharacterMaxLength = 260;
			c.NumericPrecision = 0;
				c.HasDefault = true;
				c.Default = @"('')";
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata("ApprovalProcessesXml", 17, typeof(System.String), esSystemType.String );
			c.PropertyName = QCardMetadata.PropertyNames.ApprovalProcessesXml;
			c.CharacterMaxLength = 1073741823;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata("SkipOdbcLookup", 18, typeof(System.Boolean), esSystemType.Boolean );
			c.PropertyName = QCardMetadata.PropertyNames.SkipOdbcLookup;
			c.NumericPrecision = 0;
				c.HasDefault = true;
				c.Default = @"((0))";
			_columns.Add(c);

			c = new esColumnMetadata("SkipWorkflowProcessing", 19, typeof(System.Boolean), esSystemType.Boolean );
			c.PropertyName = QCardMetadata.PropertyNames.SkipWorkflowProcessing;
			c.NumericPrecision = 0;
				c.HasDefault = true;
				c.Default = @"((0))";
			_columns.Add(c);

			c = new esColumnMetadata("ReservedDocumentId", 20, typeof(System.Guid), esSystemType.Guid );
			c.PropertyName = QCardMetadata.PropertyNames.ReservedDocumentId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
		}
		#endregion
		
		/// <summary>
		/// Valid only after static initialization has set meta; query classes use it as their
		/// metadata source.
		/// </summary>
		static public QCardMetadata Meta()
		{
			return meta;
		}	
		
		
		public Guid DataID
		{
			get { return base._dataID; }
		}

		public bool MultiProviderMode
		{
			// False, so the single "esDefault" map serves every connection.
			get { return false; }
		}

        public esColumnMetadataCollection Columns
		{
			get	{ return base._columns; }
		}
		
		#region ColumnNames
		/// <summary>
		/// Database column names, identical here to PropertyNames. Keep both in step when a column
		/// is renamed, because the constructor links the two.
		/// </summary>
		public class ColumnNames
		{ 
			 public const string Id = "Id";
			 public const string Barcode = "Barcode";
			 public const string QCardVersion = "QCardVersion";
			 public const string Action = "Action";
			 public const string UserId = "UserId";
			 public const string DocumentId = "DocumentId";
			 public const string FieldsXml = "FieldsXml";
			 public const string FixedPageCount = "FixedPageCount";
			 public const string CodingTime = "CodingTime";
			 public const string CreatedUtc = "CreatedUtc";
			 public const string LastUsedUtc = "LastUsedUtc";
			 public const string Disabled = "Disabled";
			 public const string QueueType = "QueueType";
			 public const string DocTypeId = "DocTypeId";
			 public const string CaptureSource = "CaptureSource";
			 public const string FolderOverride = "FolderOverride";
			 public const string BaseNameOverride = "BaseNameOverride";
			 public const string ApprovalProcessesXml = "ApprovalProcessesXml";
			 public const string SkipOdbcLookup = "SkipOdbcLookup";
			 public const string SkipWorkflowProcessing = "SkipWorkflowProcessing";
			 public const string ReservedDocumentId = "ReservedDocumentId";
		}
		#endregion	
		
		#region PropertyNames
		public class PropertyNames
		{ 
			 public const string Id = "Id";
			 public const string Barcode = "Barcode";
			 public const string QCardVersion = "QCardVersion";
			 public const string Action = "Action";
			 public const string UserId = "UserId";
			 public const string DocumentId = "DocumentId";
			 public const string FieldsXml = "FieldsXml";
			 public const string FixedPageCount = "FixedPageCount";
			 public const string CodingTime = "CodingTime";
			 public const string CreatedUtc = "CreatedUtc";
			 public const string LastUsedUtc = "LastUsedUtc";
			 public const string Disabled = "Disabled";
			 public const string QueueType = "QueueType";
			 public const string DocTypeId = "DocTypeId";
			 public const string CaptureSource = "CaptureSource";
			 public const string FolderOverride = "FolderOverride";
			 public const string BaseNameOverride = "BaseNameOverride";
			 public const string ApprovalProcessesXml = "ApprovalProcessesXml";
			 public const string SkipOdbcLookup = "SkipOdbcLookup";
			 public const string SkipWorkflowProcessing = "SkipWorkflowProcessing";
			 public const string ReservedDocumentId = "ReservedDocumentId";
		}
		#endregion	
			
	
		/// <summary>
		/// An unknown map name makes the dictionary indexer throw KeyNotFoundException. The null
		/// branch is reached only if a null delegate was stored under a known name.
		/// </summary>
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
            MapToMeta mapDelegate = mapDelegates[mapName];

            if (mapDelegate != null)
            {
                return mapDelegate(mapName);
            }
            else
            {
                return null;
            }

		}

	

		/// <summary>
		/// Runs from the _esDefault field initializer, so the Add of "esDefault" happens once. A
		/// second call would throw ArgumentException from Dictionary.Add on the duplicate key. The
		/// lock guards creation of the dictionary and the singleton.
		/// </summary>
		private static int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(QCardMetadata))
			{
                if (QCardMetadata.mapDelegates == null)
                {
                    QCardMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
                }
				
                if (QCardMetadata.meta == null)
                {
                    QCardMetadata.meta = new QCardMetadata();
                }
                
				// Bound to the singleton, because esDefault reads and fills that instance's
				// _providerMetadataMaps.
				MapToMeta mapDelegate = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapDelegate);
				// Calling it here builds and caches the map during initialization instead of on
				// the first lookup.
				mapDelegate("esDefault");

			}
			return 0;
		}	
		
		/// <summary>
		/// Builds the map on first call and afterwards returns the cached one. The check uses
		/// mapName, but the result is always stored and read under "esDefault".
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();

				// Each entry pairs a column with its database type and its .NET type; the entry
				// for each column must agree with the type given in the constructor.
				meta.AddTypeMap("Id", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("Barcode", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("QCardVersion", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("Action", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("UserId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("DocumentId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("FieldsXml", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("FixedPageCount", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("CodingTime", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("CreatedUtc", new esTypeMap("datetime", "System.DateTime"));
				meta.AddTypeMap("LastUsedUtc", new esTypeMap("datetime", "System.DateTime"));
				meta.AddTypeMap("Disabled", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("QueueType", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("DocTypeId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("CaptureSource", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("FolderOverride", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("BaseNameOverride", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("ApprovalProcessesXml", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("SkipOdbcLookup", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("SkipWorkflowProcessing", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("ReservedDocumentId", new esTypeMap("uniqueidentifier", "System.Guid"));			


				// The same table serves as the source for reads and the destination for writes.
				meta.Source = "QCard";
				meta.Destination = "QCard";
				
				// Names of the stored procedures used for insert, update, delete, load-all and
				// load-by-primary-key.
				meta.spInsert = "proc_QCardInsert";				
				meta.spUpdate = "proc_QCardUpdate";		
				meta.spDelete = "proc_QCardDelete";
				meta.spLoadAll = "proc_QCardLoadAll";
				meta.spLoadByPrimaryKey = "proc_QCardLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}
		
		/// <summary>
		/// Exists only so its initializer runs RegisterDelegateesDefault when the class is first
		/// used; the returned 0 carries no meaning.
		/// </summary>
		private static int _esDefault = RegisterDelegateesDefault();
	
	}
}
