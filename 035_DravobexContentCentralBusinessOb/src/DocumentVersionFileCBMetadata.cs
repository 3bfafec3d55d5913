/*
 * Describes the DocumentVersionFile_CB table to EntitySpaces: its eighteen columns with their
 * types, lengths, defaults and key, the SQL type behind each column, and the stored procedures
 * used to insert, update, delete and load. A single instance is built during static
 * initialization, when the _esDefault field initializer calls RegisterDelegateesDefault. That call
 * creates the instance, registers its esDefault method as the only map delegate, and invokes it
 * once so the provider map is cached before anyone asks for it. Meta() returns that instance,
 * Columns exposes the list the constructor filled, and GetProviderMetadata finds the delegate by
 * map name and returns the cached map. ColumnNames and PropertyNames supply string constants for
 * the same eighteen columns.
 */
using System;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates the 'DocumentVersionFile_CB' table
	/// </summary>
	[Serializable]
	public class DocumentVersionFileCBMetadata : esMetadata, IMetadata
	{
		/// <summary>
		/// Single shared instance. It has no initializer of its own and is set only inside
		/// RegisterDelegateesDefault, which runs from the _esDefault field initializer.
		/// </summary>
		private static DocumentVersionFileCBMetadata meta;	
		
		/// <summary>
		/// Factory Method to produce a singleton
		/// </summary>
		public static DocumentVersionFileCBMetadata Meta()
		{
			// This method reads a static field, which triggers the type's static initialization
			// first, so callers get the instance RegisterDelegateesDefault built rather than null.
			return meta; 
		}	
		
		public Guid DataID
		{
			get { return base._dataID; }
		}
		
		public bool MultiProviderMode
		{
			// False means the one esDefault map registered below serves every provider; no
			// per-provider maps are set up.
			get { return false; }
		}
		
		public esColumnMetadataCollection Columns
		{
			get { return base._columns; }
		}
		
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			// The Dictionary indexer throws KeyNotFoundException for a name that was never
			// registered, so the null branch is reached only if a null delegate were stored. The
			// only key ever registered is esDefault.
			MapToMeta mapMethod = mapDelegates[mapName];

			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
		}
		
		/// <summary>
		/// Protected constructor.
		/// </summary>
		protected DocumentVersionFileCBMetadata()
		{
			// Builds one esColumnMetadata per column with ordinals 0 to 17. DocumentVersionId is
			// the only column marked as part of the primary key, so a load by key takes a single
			// Guid.
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;
		
			c = new esColumnMetadata("DocumentVersionId", 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "DocumentVersionId";
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			_columns.Add(c);

			// Default holds the database default expression as text in SQL Server's parenthesised
			// form: ('') is an empty string, ((0)) and ((1)) are numbers, and (getutcdate()) is
			// the current UTC time. Folder and name columns allow 260 characters; the user,
			// catalog and type name columns allow 50.
			c = new esColumnMetadata("DocFolder", 1, typeof(System.String), esSystemType.String);
			c.PropertyName = "DocFolder";
			c.CharacterMaxLength = 260;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);

			c = new esColumnMetadata("BaseName", 2, typeof(System.String), esSystemType.String);
			c.PropertyName = "BaseName";
			c.CharacterMaxLength = 260;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);

			c = new esColumnMetadata("DocName", 3, typeof(System.String), esSystemType.String);
			c.PropertyName = "DocName";
			c.CharacterMaxLength = 260;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);

			// Precision 19 is the digit count of the largest bigint, 9,223,372,036,854,775,807.
			// The int columns below use 10, the number of digits in 2,147,483,647.
			c = new esColumnMetadata("FileSize", 4, typeof(System.Int64), esSystemType.Int64);
			c.PropertyName = "FileSize";
			c.NumericPrecision = 19;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);

			c = new esColumnMetadata("DocumentId", 5, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "DocumentId";
			c.NumericPrecision = 0;
			_columns.Add(c);

			// CreatedByUserId, CreatedByDomainUserName and IsCurrent are the only columns given
			// IsNullable here.
			c = new esColumnMetadata("CreatedByUserId", 6, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "CreatedByUserId";
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata("CreatedByDomainUserName", 7, typeof(System.String), esSystemType.String);
			c.PropertyName = "CreatedByDomainUserName";
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata("CatalogId", 8, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "CatalogId";
			c.NumericPrecision = 0;
			_columns.Add(c);

			c = new esColumnMetadata("CatalogName", 9, typeof(System.String), esSystemType.String);
			c.PropertyName = "CatalogName";
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);

			c = new esColumnMetadata("DocTypeId", 10, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "DocTypeId";
			c.NumericPrecision = 0;
			_columns.Add(c);

			c = new esColumnMetadata("DocTypeName", 11, typeof(System.String), esSystemType.String);
			c.PropertyName = "DocTypeName";
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);

			// Both timestamp columns default to getutcdate(), so the database fills them from its
			// own UTC clock when an insert leaves them out.
			c = new esColumnMetadata("DocCreatedUtc", 12, typeof(System.DateTime), esSystemType.DateTime);
			c.PropertyName = "DocCreatedUtc";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(getutcdate())";
			_columns.Add(c);

			c = new esColumnMetadata("DocVersionCreatedUtc", 13, typeof(System.DateTime), esSystemType.DateTime);
			c.PropertyName = "DocVersionCreatedUtc";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(getutcdate())";
			_columns.Add(c);

			c = new esColumnMetadata("DomainUserName", 14, typeof(System.String), esSystemType.String);
			c.PropertyName = "DomainUserName";
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);

			// PagesCaptured and VersionMajor both default to 1 rather than 0.
			c = new esColumnMetadata("PagesCaptured", 15, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = "PagesCaptured";
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = @"((1))";
			_columns.Add(c);

			c = new esColumnMetadata("VersionMajor", 16, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = "VersionMajor";
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = @"((1))";
			_columns.Add(c);

			// IsCurrent sets neither a precision nor a default.
			c = new esColumnMetadata("IsCurrent", 17, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "IsCurrent";
			c.IsNullable = true;
			_columns.Add(c);

		}
		#region MapDelegates

		/// <summary>
		/// Maps a map name to the method that produces the provider-specific metadata; it is
		/// created and filled only by RegisterDelegateesDefault.
		/// </summary>
		protected static System.Collections.Generic.Dictionary<string, esMetadata.MapToMeta> mapDelegates; 
		
		/// <summary>
		/// Runs once per type initialization, through the _esDefault initializer. A second call
		/// would make Dictionary.Add throw ArgumentException for the duplicate esDefault key.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(DocumentVersionFileCBMetadata))
			{
				// Locking on the type object serialises this block. The null checks create the
				// dictionary and the singleton only if nothing has set them yet.
				if(DocumentVersionFileCBMetadata.mapDelegates == null)
				{
					DocumentVersionFileCBMetadata.mapDelegates = new System.Collections.Generic.Dictionary<string, esMetadata.MapToMeta>();
				}
				
				if (DocumentVersionFileCBMetadata.meta == null)
				{
					DocumentVersionFileCBMetadata.meta = new DocumentVersionFileCBMetadata();
				}

				// The delegate is bound to the singleton instance, so every later
				// GetProviderMetadata call reads that instance's _providerMetadataMaps.
				MapToMeta mapMethod = new MapToMeta(DocumentVersionFileCBMetadata.meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				// Invoking the delegate once here builds and caches the provider map during
				// initialization rather than on the first lookup.
				mapMethod("esDefault");
			}
			// The returned 0 exists only to give the static field a value to hold.
			return 0;
		}		
		
		/// <summary>
		/// Builds the provider map on the first call and caches it; later calls return the same
		/// object. The cache check uses mapName, while the store and the return use the literal
		/// esDefault; these agree because this method is registered only under that key.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				// Each entry pairs a column with its SQL Server type name and CLR type. These must
				// stay in step with the esColumnMetadata types set in the constructor.
				meta.AddTypeMap("DocumentVersionId", new esTypeMap("uniqueidentifier", "System.Guid"));			
				meta.AddTypeMap("DocFolder", new esTypeMap("nvarchar", "System.String"));			
				meta.AddTypeMap("BaseName", new esTypeMap("nvarchar", "System.String"));			
				meta.AddTypeMap("DocName", new esTypeMap("nvarchar", "System.String"));			
				meta.AddTypeMap("FileSize", new esTypeMap("bigint", "System.Int64"));			
				meta.AddTypeMap("DocumentId", new esTypeMap("uniqueidentifier", "System.Guid"));			
				meta.AddTypeMap("CreatedByUserId", new esTypeMap("uniqueidentifier", "System.Guid"));			
				meta.AddTypeMap("CreatedByDomainUserName", new esTypeMap("nvarchar", "System.String"));			
				meta.AddTypeMap("CatalogId", new esTypeMap("uniqueidentifier", "System.Guid"));			
				meta.AddTypeMap("CatalogName", new esTypeMap("nvarchar", "System.String"));			
				meta.AddTypeMap("DocTypeId", new esTypeMap("uniqueidentifier", "System.Guid"));			
				meta.AddTypeMap("DocTypeName", new esTypeMap("nvarchar", "System.String"));			
				meta.AddTypeMap("DocCreatedUtc", new esTypeMap("datetime", "System.DateTime"));			
				meta.AddTypeMap("DocVersionCreatedUtc", new esTypeMap("datetime", "System.DateTime"));			
				meta.AddTypeMap("DomainUserName", new esTypeMap("nvarchar", "System.String"));			
				meta.AddTypeMap("PagesCaptured", new esTypeMap("int", "System.Int32"));			
				meta.AddTypeMap("VersionMajor", new esTypeMap("int", "System.Int32"));			
				meta.AddTypeMap("IsCurrent", new esTypeMap("bit", "System.Boolean"));			
				// Reads and writes both go to the DocumentVersionFile_CB table.
				meta.Source = "DocumentVersionFile_CB";
				meta.Destination = "DocumentVersionFile_CB";
				
				// Stored procedure names used when the connection works through stored procedures
				// rather than dynamic SQL.
				meta.spInsert = "proc_DocumentVersionFile_CBInsert";				
				meta.spUpdate = "proc_DocumentVersionFile_CBUpdate";		
				meta.spDelete = "proc_DocumentVersionFile_CBDelete";
				meta.spLoadAll = "proc_DocumentVersionFile_CBLoadAll";
				meta.spLoadByPrimaryKey = "proc_DocumentVersionFile_CBLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}

		#endregion
		
		/// <summary>
		/// Static field initializers run in textual order. meta and mapDelegates have none, so the
		/// values this call stores are not overwritten afterwards.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();

		#region ColumnNames
		/// <summary>
		/// Database column names that the entity's getters and setters use to address the row.
		/// </summary>
		public class ColumnNames
		{ 
			public const string DocumentVersionId = "DocumentVersionId";
			public const string DocFolder = "DocFolder";
			public const string BaseName = "BaseName";
			public const string DocName = "DocName";
			public const string FileSize = "FileSize";
			public const string DocumentId = "DocumentId";
			public const string CreatedByUserId = "CreatedByUserId";
			public const string CreatedByDomainUserName = "CreatedByDomainUserName";
			public const string CatalogId = "CatalogId";
			public const string CatalogName = "CatalogName";
			public const string DocTypeId = "DocTypeId";
			public const string DocTypeName = "DocTypeName";
			public const string DocCreatedUtc = "DocCreatedUtc";
			public const string DocVersionCreatedUtc = "DocVersionCreatedUtc";
			public const string DomainUserName = "DomainUserName";
			public const string PagesCaptured = "PagesCaptured";
			public const string VersionMajor = "VersionMajor";
			public const string IsCurrent = "IsCurrent";
		}
		#endregion	
		
		#region PropertyNames
		/// <summary>
		/// Names passed to PropertyChanged; for this table each one is identical to its column
		/// name.
		/// </summary>
		public class PropertyNames
		{ 
			public const string DocumentVersionId = "DocumentVersionId";
			public const string DocFolder = "DocFolder";
			public const string BaseName = "BaseName";
			public const string DocName = "DocName";
			public const string FileSize = "FileSize";
			public const string DocumentId = "DocumentId";
			public const string CreatedByUserId = "CreatedByUserId";
			public const string CreatedByDomainUserName = "CreatedByDomainUserName";
			public const string CatalogId = "CatalogId";
			public const string CatalogName = "CatalogName";
			public const string DocTypeId = "DocTypeId";
			public const string DocTypeName = "DocTypeName";
			public const string DocCreatedUtc = "DocCreatedUtc";
			public const string DocVersionCreatedUtc = "DocVersionCreatedUtc";
			public const string DomainUserName = "DomainUserName";
			public const string PagesCaptured = "PagesCaptured";
			public const string VersionMajor = "VersionMajor";
			public const string IsCurrent = "IsCurrent";
		}
		#endregion	
	}
}
