/*
 * Describes the DocumentPath table to EntitySpaces: thirteen columns, each with its ordinal, CLR
 * type, length and precision, plus a provider map holding SQL Server type names, the source and
 * destination table, and stored procedure names. The static field initializer at the end calls
 * RegisterDelegateesDefault during type initialization. That call creates the single instance
 * returned by Meta(), registers the esDefault builder in mapDelegates, and invokes it once, so the
 * map exists before any caller asks. GetProviderMetadata then looks up that delegate by name and
 * returns the cached map.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
    [Serializable]
    public class DocumentPathMetadata : esMetadata, IMetadata
    {	
        /// <summary>
        /// Single shared instance, set inside RegisterDelegateesDefault. Calling the static Meta()
        /// triggers type initialization first, so callers outside the type receive it already
        /// built.
        /// </summary>
        static private DocumentPathMetadata meta;
        /// <summary>
        /// Maps a provider map name to the delegate that builds it; RegisterDelegateesDefault adds
        /// only the "esDefault" entry.
        /// </summary>
        static protected Dictionary<string, MapToMeta> mapDelegates;

        #region Protected Constructor
		
        /// <summary>
        /// Each entry gets the column name, a zero-based ordinal (0 to 12, following the order of
        /// the Add calls), the CLR type and the EntitySpaces system type. PropertyName links it to
        /// the PropertyNames constant of the same name.
        /// </summary>
        protected DocumentPathMetadata()
        {
            _columns = new esColumnMetadataCollection();
            esColumnMetadata c;
            
            // Guid, string and DateTime columns carry NumericPrecision 0; only VersionMajor and
            // VersionMinor use a nonzero precision.
            c = new esColumnMetadata(DocumentPathMetadata.ColumnNames.DocumentId, 0, typeof(System.Guid), esSystemType.Guid);
            c.PropertyName = DocumentPathMetadata.PropertyNames.DocumentId;
            c.NumericPrecision = 0;
            _columns.Add(c);

            c = new esColumnMetadata(DocumentPathMetadata.ColumnNames.DocumentVersionId, 1, typeof(System.Guid), esSystemType.Guid);
            c.PropertyName = DocumentPathMetadata.PropertyNames.DocumentVersionId;
            c.NumericPrecision = 0;
            _columns.Add(c);

            c = new esColumnMetadata(DocumentPathMetadata.ColumnNames.DocTypeId, 2, typeof(System.Guid), esSystemType.Guid);
            c.PropertyName = DocumentPathMetadata.PropertyNames.DocTypeId;
            c.NumericPrecision = 0;
            _columns.Add(c);

            c = new esColumnMetadata(DocumentPathMetadata.ColumnNames.DocumentFolderId, 3, typeof(System.Guid), esSystemType.Guid);
            c.PropertyName = DocumentPathMetadata.PropertyNames.DocumentFolderId;
            c.NumericPrecision = 0;
            _columns.Add(c);

            c = new esColumnMetadata(DocumentPathMetadata.ColumnNames.CatalogName, 4, typeof(System.String), esSystemType.String);
            c.PropertyName = DocumentPathMetadata.PropertyNames.CatalogName;
            // CharacterMaxLength limits are in characters: 50 for CatalogName and DocTypeName, 260
            // for DocFolder, BaseName and DocName, and 520 for DocPath, which is twice 260.
            c.CharacterMaxLength = 50;
            c.NumericPrecision = 0;
            _columns.Add(c);

            c = new esColumnMetadata(DocumentPathMetadata.ColumnNames.DocTypeName, 5, typeof(System.String), esSystemType.String);
            c.PropertyName = DocumentPathMetadata.PropertyNames.DocTypeName;
            c.CharacterMaxLength = 50;
            c.NumericPrecision = 0;
            _columns.Add(c);

            c = new esColumnMetadata(DocumentPathMetadata.ColumnNames.DocFolder, 6, typeof(System.String), esSystemType.String);
            c.PropertyName = DocumentPathMetadata.PropertyNames.DocFolder;
            c.CharacterMaxLength = 260;
            c.NumericPrecision = 0;
            _columns.Add(c);

            c = new esColumnMetadata(DocumentPathMetadata.ColumnNames.BaseName, 7, typeof(System.String), esSystemType.String);
            c.PropertyName = DocumentPathMetadata.PropertyNames.BaseName;
            c.CharacterMaxLength = 260;
            c.NumericPrecision = 0;
            _columns.Add(c);

            c = new esColumnMetadata(DocumentPathMetadata.ColumnNames.DocName, 8, typeof(System.String), esSystemType.String);
            c.PropertyName = DocumentPathMetadata.PropertyNames.DocName;
            c.CharacterMaxLength = 260;
            c.NumericPrecision = 0;
            _columns.Add(c);

            c = new esColumnMetadata(DocumentPathMetadata.ColumnNames.VersionMajor, 9, typeof(System.Int32), esSystemType.Int32);
            c.PropertyName = DocumentPathMetadata.PropertyNames.VersionMajor;
            // Precision 10 is the digit count of Int32.MaxValue, 2147483647, so any int fits.
            c.NumericPrecision = 10;
            _columns.Add(c);

            c = new esColumnMetadata(DocumentPathMetadata.ColumnNames.VersionMinor, 10, typeof(System.Int32), esSystemType.Int32);
            c.PropertyName = DocumentPathMetadata.PropertyNames.VersionMinor;
            c.NumericPrecision = 10;
            _columns.Add(c);

            c = new esColumnMetadata(DocumentPathMetadata.ColumnNames.DocPath, 11, typeof(System.String), esSystemType.String);
            c.PropertyName = DocumentPathMetadata.PropertyNames.DocPath;
            c.CharacterMaxLength = 520;
            c.NumericPrecision = 0;
            _columns.Add(c);

            c = new esColumnMetadata(DocumentPathMetadata.ColumnNames.ModifiedUtc, 12, typeof(System.DateTime), esSystemType.DateTime);
            c.PropertyName = DocumentPathMetadata.PropertyNames.ModifiedUtc;
            c.NumericPrecision = 0;
            _columns.Add(c);
			
		}	
        #endregion
		
        static public DocumentPathMetadata Meta()
        {
            return meta;
        }	
        /// <summary>
        /// Exposes the _dataID field kept by the esMetadata base class.
        /// </summary>
        public Guid DataID 
		{ 
			get { return _dataID; } 
		}

		public bool MultiProviderMode 
		{
			get { return false; }
		}
        
		public esColumnMetadataCollection Columns 
		{	
			get { return _columns; }
		}

		#region ColumnNames
		/// <summary>
		/// ColumnNames and PropertyNames hold identical strings here; the constructor pairs them
		/// through PropertyName, so a column and its property can differ if one set changes.
		/// </summary>
		public class ColumnNames
		{ 
			public const string DocumentId = "DocumentId";
			public const string DocumentVersionId = "DocumentVersionId";
			public const string DocTypeId = "DocTypeId";
			public const string DocumentFolderId = "DocumentFolderId";
			public const string CatalogName = "CatalogName";
			public const string DocTypeName = "DocTypeName";
			public const string DocFolder = "DocFolder";
			public const string BaseName = "BaseName";
			public const string DocName = "DocName";
			public const string VersionMajor = "VersionMajor";
			public const string VersionMinor = "VersionMinor";
			public const string DocPath = "DocPath";
			public const string ModifiedUtc = "ModifiedUtc";
		}
		#endregion	
	
		#region PropertyNames
		public class PropertyNames
		{ 
			public const string DocumentId = "DocumentId";
			public const string DocumentVersionId = "DocumentVersionId";
			public const string DocTypeId = "DocTypeId";
			public const string DocumentFolderId = "DocumentFolderId";
			public const string CatalogName = "CatalogName";
			public const string DocTypeName = "DocTypeName";
			public const string DocFolder = "DocFolder";
			public const string BaseName = "BaseName";
			public const string DocName = "DocName";
			public const string VersionMajor = "VersionMajor";
			public const string VersionMinor = "VersionMinor";
			public const string DocPath = "DocPath";
			public const string ModifiedUtc = "ModifiedUtc";
		}
		#endregion
		
		/// <summary>
		/// The dictionary indexer throws KeyNotFoundException for a name never registered, so an
		/// unknown name does not reach the null branch; with the registration shown, "esDefault" is
		/// the only name that yields a map.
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
		/// Returns 0 only so it can serve as the initializer of the _esDefault static field. The
		/// lock on the type object serializes the body. Because type initialization runs once, the
		/// Add of "esDefault" happens once; a second Add of the same key would throw
		/// ArgumentException.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
            lock (typeof(DocumentPathMetadata))
            {
		        if(DocumentPathMetadata.mapDelegates == null)
		        {
			        DocumentPathMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
		        }

		        if(DocumentPathMetadata.meta == null)
		        {
			        DocumentPathMetadata.meta = new DocumentPathMetadata();
		        }

                MapToMeta mapDelegate = new MapToMeta(meta.esDefault);
		        mapDelegates.Add("esDefault", mapDelegate);
                // Invokes the builder right away, so the provider map is created eagerly and
                // cached in _providerMetadataMaps.
                mapDelegate("esDefault");
            }

            return 0;
		}

        /// <summary>
        /// Builds the map on the first call and stores it under "esDefault"; later calls skip the
        /// block and return the same cached object. The only caller in this type passes
        /// "esDefault", which is also the key the map is stored and read under.
        /// </summary>
        private esProviderSpecificMetadata esDefault(string mapName)
        {
            if (!_providerMetadataMaps.ContainsKey(mapName))
            {
                esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
                // Keys are the column name strings, each paired with a SQL Server type name and a
                // CLR type name; they need to match the ColumnNames constants.
                meta.AddTypeMap("DocumentId", new esTypeMap("uniqueidentifier", "System.Guid"));
                meta.AddTypeMap("DocumentVersionId", new esTypeMap("uniqueidentifier", "System.Guid"));
                meta.AddTypeMap("DocTypeId", new esTypeMap("uniqueidentifier", "System.Guid"));
                meta.AddTypeMap("DocumentFolderId", new esTypeMap("uniqueidentifier", "System.Guid"));
                meta.AddTypeMap("CatalogName", new esTypeMap("nvarchar", "System.String"));
                meta.AddTypeMap("DocTypeName", new esTypeMap("nvarchar", "System.String"));
                meta.AddTypeMap("DocFolder", new esTypeMap("nvarchar", "System.String"));
                meta.AddTypeMap("BaseName", new esTypeMap("nvarchar", "System.String"));
                meta.AddTypeMap("DocName", new esTypeMap("nvarchar", "System.String"));
                meta.AddTypeMap("VersionMajor", new esTypeMap("int", "System.Int32"));
                meta.AddTypeMap("VersionMinor", new esTypeMap("int", "System.Int32"));
                meta.AddTypeMap("DocPath", new esTypeMap("nvarchar", "System.String"));
                meta.AddTypeMap("ModifiedUtc", new esTypeMap("datetime", "System.DateTime"));			

                // Reads and writes both target the DocumentPath object.
                meta.Source = "DocumentPath";
                meta.Destination = "DocumentPath";
                
                // Names of the stored procedures used for insert, update, delete, load-all and
                // load-by-key.
                meta.spInsert = "proc_DocumentPathInsert";				
                meta.spUpdate = "proc_DocumentPathUpdate";		
                meta.spDelete = "proc_DocumentPathDelete";
                meta.spLoadAll = "proc_DocumentPathLoadAll";
                meta.spLoadByPrimaryKey = "proc_DocumentPathLoadByPrimaryKey";
                
                this._providerMetadataMaps["esDefault"] = meta;
            }

            return this._providerMetadataMaps["esDefault"];
        }
		#endregion
		
		/// <summary>
		/// Static field initializer that runs RegisterDelegateesDefault once when the type is
		/// initialized; the stored 0 is not read anywhere in this type.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
	}
}
