/*
 * Describes the Document_S table to EntitySpaces: its columns, SQL Server types, table name and
 * stored procedure names. The protected constructor builds the column list in ordinal order. A
 * static field initializer creates the one shared instance and registers the "esDefault" delegate,
 * then calls it at once so the provider map is built and cached. Meta() hands out the shared
 * instance, and GetProviderMetadata reaches the cached map through the registered delegate.
 * ColumnNames and PropertyNames give other code string constants for the same columns.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates the 'Document_S' table
	/// </summary>

	[Serializable]
	public class DocumentSMetadata : esMetadata, IMetadata
	{
		#region Protected Constructor

		/// <summary>
		/// Builds one esColumnMetadata per table column. The second argument is the column ordinal,
		/// so entries run from 0 to 17 in the order they are added, and a new column must take the
		/// next number. The constructor is protected, so callers get the shared instance from
		/// Meta() and do not create their own.
		/// </summary>
		protected DocumentSMetadata()
		{
			_columns = new EntitySpaces.Interfaces.esColumnMetadataCollection();

			EntitySpaces.Interfaces.esColumnMetadata c;

			// DocumentId is the only primary-key column and carries no default expression.
			c = new EntitySpaces.Interfaces.esColumnMetadata("DocumentId", 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "DocumentId";
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			_columns.Add(c);

			// Default holds SQL Server default-expression text; getutcdate() stamps the UTC time
			// when an insert leaves this column out.
			c = new EntitySpaces.Interfaces.esColumnMetadata("DocCreatedUtc", 1, typeof(System.DateTime), esSystemType.DateTime);
			c.PropertyName = "DocCreatedUtc";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(getutcdate())";
			_columns.Add(c);

			// The folder and name columns are capped at 260 characters, default to an empty string
			// and are not flagged nullable.
			c = new EntitySpaces.Interfaces.esColumnMetadata("DocFolder", 2, typeof(System.String), esSystemType.String);
			c.PropertyName = "DocFolder";
			c.CharacterMaxLength = 260;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);

			c = new EntitySpaces.Interfaces.esColumnMetadata("CurrentBaseName", 3, typeof(System.String), esSystemType.String);
			c.PropertyName = "CurrentBaseName";
			c.CharacterMaxLength = 260;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);

			c = new EntitySpaces.Interfaces.esColumnMetadata("CurrentDocName", 4, typeof(System.String), esSystemType.String);
			c.PropertyName = "CurrentDocName";
			c.CharacterMaxLength = 260;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);

			c = new EntitySpaces.Interfaces.esColumnMetadata("CurrentFileSize", 5, typeof(System.Int64), esSystemType.Int64);
			c.PropertyName = "CurrentFileSize";
			c.NumericPrecision = 19;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);

			// Apart from the computed DocFolderHash, CreatedByUserId and CreatedByDomainUserName
			// are the only columns flagged nullable, so a row can leave its creator unset.
			c = new EntitySpaces.Interfaces.esColumnMetadata("CreatedByUserId", 6, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "CreatedByUserId";
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new EntitySpaces.Interfaces.esColumnMetadata("CreatedByDomainUserName", 7, typeof(System.String), esSystemType.String);
			c.PropertyName = "CreatedByDomainUserName";
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			// CatalogId, DocTypeId and CurrentDocumentVersionId are non-nullable Guids with no
			// default, while the name columns next to them default to ''.
			c = new EntitySpaces.Interfaces.esColumnMetadata("CatalogId", 8, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "CatalogId";
			c.NumericPrecision = 0;
			_columns.Add(c);

			c = new EntitySpaces.Interfaces.esColumnMetadata("CatalogName", 9, typeof(System.String), esSystemType.String);
			c.PropertyName = "CatalogName";
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);

			c = new EntitySpaces.Interfaces.esColumnMetadata("DocTypeId", 10, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "DocTypeId";
			c.NumericPrecision = 0;
			_columns.Add(c);

			c = new EntitySpaces.Interfaces.esColumnMetadata("DocTypeName", 11, typeof(System.String), esSystemType.String);
			c.PropertyName = "DocTypeName";
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);

			c = new EntitySpaces.Interfaces.esColumnMetadata("CurrentDocumentVersionId", 12, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "CurrentDocumentVersionId";
			c.NumericPrecision = 0;
			_columns.Add(c);

			c = new EntitySpaces.Interfaces.esColumnMetadata("CurrentDocVersionCreatedUtc", 13, typeof(System.DateTime), esSystemType.DateTime);
			c.PropertyName = "CurrentDocVersionCreatedUtc";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(getutcdate())";
			_columns.Add(c);

			// Version major and pages captured default to 1 in the database. NumericPrecision 10
			// is the digit count of an int, just as 19 is for the bigint file size.
			c = new EntitySpaces.Interfaces.esColumnMetadata("CurrentVersionMajor", 14, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = "CurrentVersionMajor";
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = @"((1))";
			_columns.Add(c);

			c = new EntitySpaces.Interfaces.esColumnMetadata("CurrentDomainUserName", 15, typeof(System.String), esSystemType.String);
			c.PropertyName = "CurrentDomainUserName";
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((1))";
			_columns.Add(c);

			c = new EntitySpaces.Interfaces.esColumnMetadata("CurrentPagesCaptured", 16, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = "CurrentPagesCaptured";
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = @"((1))";
			_columns.Add(c);

			// DocFolderHash is the only column flagged as computed; it is also nullable and has no
			// default.
			c = new EntitySpaces.Interfaces.esColumnMetadata("DocFolderHash", 17, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = "DocFolderHash";
			c.NumericPrecision = 10;
			c.IsNullable = true;
			c.IsComputed = true;
			_columns.Add(c);

		}
		#endregion

		/// <summary>
		/// Returns the instance created during type initialization. Reading the static field makes
		/// that initializer run first.
		/// </summary>
		static public DocumentSMetadata Meta()
		{
			return meta;
		}

		public Guid DataID
		{
			get { return base._dataID; }
		}

		/// <summary>
		/// Reports false; the class registers a single provider map, "esDefault".
		/// </summary>
		public bool MultiProviderMode
		{
			get { return false; }
		}

		public esColumnMetadataCollection Columns
		{
			get	{ return base._columns; }
		}

        #region ColumnNames
		/// <summary>
		/// Table column names, which are also passed as the first argument to each esColumnMetadata
		/// in the constructor; renaming a column means changing both places.
		/// </summary>
		public class ColumnNames
		{ 
            public const string DocumentId = "DocumentId";
            public const string DocCreatedUtc = "DocCreatedUtc";
            public const string DocFolder = "DocFolder";
            public const string CurrentBaseName = "CurrentBaseName";
            public const string CurrentDocName = "CurrentDocName";
            public const string CurrentFileSize = "CurrentFileSize";
            public const string CreatedByUserId = "CreatedByUserId";
            public const string CreatedByDomainUserName = "CreatedByDomainUserName";
            public const string CatalogId = "CatalogId";
            public const string CatalogName = "CatalogName";
            public const string DocTypeId = "DocTypeId";
            public const string DocTypeName = "DocTypeName";
            public const string CurrentDocumentVersionId = "CurrentDocumentVersionId";
            public const string CurrentDocVersionCreatedUtc = "CurrentDocVersionCreatedUtc";
            public const string CurrentVersionMajor = "CurrentVersionMajor";
            public const string CurrentDomainUserName = "CurrentDomainUserName";
            public const string CurrentPagesCaptured = "CurrentPagesCaptured";
            public const string DocFolderHash = "DocFolderHash";
		}
		#endregion
		
		#region PropertyNames
		/// <summary>
		/// Entity property names. Here each one equals its column name and matches the PropertyName
		/// set in the constructor.
		/// </summary>
		public class PropertyNames
		{ 
            public const string DocumentId = "DocumentId";
            public const string DocCreatedUtc = "DocCreatedUtc";
            public const string DocFolder = "DocFolder";
            public const string CurrentBaseName = "CurrentBaseName";
            public const string CurrentDocName = "CurrentDocName";
            public const string CurrentFileSize = "CurrentFileSize";
            public const string CreatedByUserId = "CreatedByUserId";
            public const string CreatedByDomainUserName = "CreatedByDomainUserName";
            public const string CatalogId = "CatalogId";
            public const string CatalogName = "CatalogName";
            public const string DocTypeId = "DocTypeId";
            public const string DocTypeName = "DocTypeName";
            public const string CurrentDocumentVersionId = "CurrentDocumentVersionId";
            public const string CurrentDocVersionCreatedUtc = "CurrentDocVersionCreatedUtc";
            public const string CurrentVersionMajor = "CurrentVersionMajor";
            public const string CurrentDomainUserName = "CurrentDomainUserName";
            public const string CurrentPagesCaptured = "CurrentPagesCaptured";
            public const string DocFolderHash = "DocFolderHash";
		}
		#endregion

		/// <summary>
		/// Looks up the delegate stored under mapName and calls it with that same name. The static
		/// initializer registers "esDefault", and the Dictionary indexer throws
		/// KeyNotFoundException for a name that was never added.
		/// </summary>
		public EntitySpaces.Interfaces.esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			MapToMeta mapMethod = mapDelegates[mapName];

			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
		}

		/// <summary>
		/// The shared instance and the table of map-building delegates; RegisterDelegateesDefault
		/// fills both during type initialization.
		/// </summary>
		static private DocumentSMetadata meta;
		static protected Dictionary<string, MapToMeta> mapDelegates;

		/// <summary>
		/// Runs once, from the _esDefault field initializer. The lock serializes creation of the
		/// dictionary and the instance. Add throws ArgumentException if "esDefault" is already
		/// present, so a second call would fail. The final call builds the provider map right away
		/// so it is cached before first use.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			lock (typeof(DocumentSMetadata))
			{
				if (DocumentSMetadata.mapDelegates == null)
				{
					DocumentSMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				if (DocumentSMetadata.meta == null)
				{
					DocumentSMetadata.meta = new DocumentSMetadata();
				}

				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				mapMethod("esDefault");
			}
			return 0;
		}

		/// <summary>
		/// Builds the provider map on the first call and stores it in _providerMetadataMaps under
		/// "esDefault"; later calls return that same cached object.
		/// </summary>
		private EntitySpaces.Interfaces.esProviderSpecificMetadata esDefault(string mapName)
		{
			if (!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				// Pairs each column with its SQL Server type name and CLR type; these keys must
				// match the column names used in the constructor.
				meta.AddTypeMap("DocumentId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("DocCreatedUtc", new esTypeMap("datetime", "System.DateTime"));
				meta.AddTypeMap("DocFolder", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("CurrentBaseName", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("CurrentDocName", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("CurrentFileSize", new esTypeMap("bigint", "System.Int64"));
				meta.AddTypeMap("CreatedByUserId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("CreatedByDomainUserName", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("CatalogId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("CatalogName", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("DocTypeId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("DocTypeName", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("CurrentDocumentVersionId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("CurrentDocVersionCreatedUtc", new esTypeMap("datetime", "System.DateTime"));
				meta.AddTypeMap("CurrentVersionMajor", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("CurrentDomainUserName", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("CurrentPagesCaptured", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("DocFolderHash", new esTypeMap("int", "System.Int32"));			

				// Reads and writes both target the Document_S table.
				meta.Source = "Document_S";
				meta.Destination = "Document_S";
				
				// Stored procedure names, used when access goes through stored procedures rather
				// than dynamic SQL.
				meta.spInsert = "proc_Document_SInsert";				
				meta.spUpdate = "proc_Document_SUpdate";		
				meta.spDelete = "proc_Document_SDelete";
				meta.spLoadAll = "proc_Document_SLoadAll";
				meta.spLoadByPrimaryKey = "proc_Document_SLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}

		/// <summary>
		/// This initializer triggers registration. It is declared after meta and mapDelegates,
		/// which have no initializers of their own, so nothing resets them once registration has
		/// filled them.
		/// </summary>
		static private int _esDefault = DocumentSMetadata.RegisterDelegateesDefault();
	}
}
