/*
 * Describes the Document table to EntitySpaces: nine columns with their ordinals, CLR types, SQL
 * defaults and nullability, plus one provider map named esDefault that gives SQL type names, the
 * table as source and destination, and five stored procedure names. One shared instance is built
 * during type initialization by the _esDefault field initializer, which creates the delegate
 * dictionary, the instance and the map under a lock. esDocumentQuery reaches the instance through
 * Meta(), and provider data is fetched through GetProviderMetadata with a map name.
 */
using System;
using System.Collections.Generic;
using EntitySpaces;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class DocumentMetadata : esMetadata, IMetadata
	{
		#region Protected Constructor
	
		/// <summary>
		/// Protected, so instances come only from RegisterDelegateesDefault or subclasses. The
		/// order of the Add calls matches the ordinals 0 to 8. The Default strings are SQL Server
		/// expressions, so the database can supply newid() for Id and getutcdate() for both
		/// timestamps.
		/// </summary>
		protected DocumentMetadata()
		{
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;
			
			// Id is the only primary key column. Its PropertyName and column name are the same
			// string, because the two nested name classes below hold identical values.
			c = new esColumnMetadata(DocumentMetadata.ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = PropertyNames.Id;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(newid())";
			_columns.Add(c);
				
			c = new esColumnMetadata(DocumentMetadata.ColumnNames.ImportDocFieldData, 1, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = PropertyNames.ImportDocFieldData;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
				
			c = new esColumnMetadata(DocumentMetadata.ColumnNames.CreatedUtc, 2, typeof(System.DateTime), esSystemType.DateTime);
			c.PropertyName = PropertyNames.CreatedUtc;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(getutcdate())";
			_columns.Add(c);
				
			c = new esColumnMetadata(DocumentMetadata.ColumnNames.ModifiedUtc, 3, typeof(System.DateTime), esSystemType.DateTime);
			c.PropertyName = PropertyNames.ModifiedUtc;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(getutcdate())";
			_columns.Add(c);
				
			c = new esColumnMetadata(DocumentMetadata.ColumnNames.RequiresIndexing, 4, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = PropertyNames.RequiresIndexing;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
				
			// DocTypeId has neither a default nor IsNullable set, unlike the three nullable
			// Created... columns that follow.
			c = new esColumnMetadata(DocumentMetadata.ColumnNames.DocTypeId, 5, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = PropertyNames.DocTypeId;
			c.NumericPrecision = 0;
			_columns.Add(c);
				
			c = new esColumnMetadata(DocumentMetadata.ColumnNames.CreatedByUserId, 6, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = PropertyNames.CreatedByUserId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
				
			// This is the only column with a length: at most 50 characters, matching the nvarchar
			// type map in esDefault.
			c = new esColumnMetadata(DocumentMetadata.ColumnNames.CreatedByDomainUserName, 7, typeof(System.String), esSystemType.String);
			c.PropertyName = PropertyNames.CreatedByDomainUserName;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
				
			c = new esColumnMetadata(DocumentMetadata.ColumnNames.CreatedFromCaptureFormTemplateId, 8, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = PropertyNames.CreatedFromCaptureFormTemplateId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
		}
		#endregion

		/// <summary>
		/// Returns the single instance. RegisterDelegateesDefault assigns it during static
		/// initialization, before any static method of the type can run.
		/// </summary>
		static public DocumentMetadata Meta()
		{
			return meta;
		}	
		
		public Guid DataID
		{
			get { return base._dataID; }
		}

		/// <summary>
		/// Always false, and this class registers only the esDefault map.
		/// </summary>
		public bool MultiProviderMode
		{
			get { return false; }
		}
		public esColumnMetadataCollection Columns
		{
			get	{ return base._columns; }
		}
		
		/// <summary>
		/// Looks the name up in mapDelegates and calls the stored delegate, which builds or returns
		/// the cached map. The Dictionary indexer throws KeyNotFoundException for a name that was
		/// never registered, so the null branch is reached only if a null delegate was stored.
		/// </summary>
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			MapToMeta mapDelegate = mapDelegates[mapName] as MapToMeta;
			if (mapDelegate != null)
				return mapDelegate(mapName);
			else
				return null;
		}
		
		#region MAP esDefault
		
		/// <summary>
		/// Maps to Document.
		/// </summary>
		private static int _esDefault = RegisterDelegateesDefault();
		
		/// <summary>
		/// Called from the _esDefault field initializer; the int it returns exists only to give
		/// that initializer a value. Under a lock on the type, it creates the dictionary and the
		/// singleton if absent, binds esDefault to that singleton and registers it under
		/// "esDefault". It then calls the delegate once so the map exists before first use. Add
		/// throws on a duplicate key, so running this a second time would fail at that step.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(DocumentMetadata))
			{
				if(DocumentMetadata.mapDelegates == null)
				{
					DocumentMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if (DocumentMetadata.meta == null)
				{
					DocumentMetadata.meta = new DocumentMetadata();
				}
				
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				mapMethod("esDefault");
			}
			return 0;
		}	
	
		/// <summary>
		/// Builds the provider map on the first call, caches it in _providerMetadataMaps, and
		/// returns the cached object on later calls. The check uses mapName, but storing and
		/// returning use the fixed key "esDefault"; the two agree when this is called through the
		/// registered delegate.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				
				
				// Pairs each column with its SQL Server type and CLR type. The keys must equal the
				// ColumnNames constants.
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("ImportDocFieldData", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("CreatedUtc", new esTypeMap("datetime", "System.DateTime"));
				meta.AddTypeMap("ModifiedUtc", new esTypeMap("datetime", "System.DateTime"));
				meta.AddTypeMap("RequiresIndexing", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("DocTypeId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("CreatedByUserId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("CreatedByDomainUserName", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("CreatedFromCaptureFormTemplateId", new esTypeMap("uniqueidentifier", "System.Guid"));			
				
				
				
				// Reads and writes both target the Document table.
				meta.Source = "Document";
				meta.Destination = "Document";
				
				// Stored procedure names for the non-dynamic path. For example, esDocument's
				// stored-procedure load reads spLoadByPrimaryKey and passes one parameter named
				// Id.
				meta.spInsert = "proc_DocumentInsert";				
				meta.spUpdate = "proc_DocumentUpdate";		
				meta.spDelete = "proc_DocumentDelete";
				meta.spLoadAll = "proc_DocumentLoadAll";
				meta.spLoadByPrimaryKey = "proc_DocumentLoadByPrimaryKey";
				
	
				_providerMetadataMaps["esDefault"] = meta;
			}
			
			return _providerMetadataMaps["esDefault"];
		}
		#endregion
		
	
		/// <summary>
		/// Singleton returned by Meta(). It is assigned only inside RegisterDelegateesDefault.
		/// </summary>
		static private DocumentMetadata meta;
		
		/// <summary>
		/// Maps a map name to its builder delegate. This is shared static state, filled once under
		/// the type lock.
		/// </summary>
		protected static Dictionary<string, MapToMeta> mapDelegates;
		
		#region ColumnNames
		/// <summary>
		/// Database column names. Each constant has the same value as the PropertyNames constant of
		/// the same name.
		/// </summary>
		public class ColumnNames
		{ 
			public const string Id = "Id";
			public const string ImportDocFieldData = "ImportDocFieldData";
			public const string CreatedUtc = "CreatedUtc";
			public const string ModifiedUtc = "ModifiedUtc";
			public const string RequiresIndexing = "RequiresIndexing";
			public const string DocTypeId = "DocTypeId";
			public const string CreatedByUserId = "CreatedByUserId";
			public const string CreatedByDomainUserName = "CreatedByDomainUserName";
			public const string CreatedFromCaptureFormTemplateId = "CreatedFromCaptureFormTemplateId";
		}
		#endregion	
	
		#region PropertyNames
		/// <summary>
		/// Property names used when raising PropertyChanged in esDocument.
		/// </summary>
		public class PropertyNames
		{ 
			public const string Id = "Id";
			public const string ImportDocFieldData = "ImportDocFieldData";
			public const string CreatedUtc = "CreatedUtc";
			public const string ModifiedUtc = "ModifiedUtc";
			public const string RequiresIndexing = "RequiresIndexing";
			public const string DocTypeId = "DocTypeId";
			public const string CreatedByUserId = "CreatedByUserId";
			public const string CreatedByDomainUserName = "CreatedByDomainUserName";
			public const string CreatedFromCaptureFormTemplateId = "CreatedFromCaptureFormTemplateId";
		}
		#endregion	
		
	}
}
