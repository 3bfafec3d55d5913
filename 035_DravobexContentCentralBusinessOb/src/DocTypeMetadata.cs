/*
 * Describes the DocType table to EntitySpaces: thirteen columns with their SQL Server and .NET
 * types, nullability, length limits and database defaults, plus the stored procedure names for
 * writes and loads. The initializer of the static field _esDefault calls RegisterDelegateesDefault
 * when the type initializes. That method creates the single shared instance, whose protected
 * constructor builds the column collection, and then registers and runs the esDefault builder so
 * the provider map is cached in the base class's _providerMetadataMaps. Callers reach the instance
 * through Meta() and the provider map through GetProviderMetadata("esDefault").
 */
using System;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// Column metadata of the 'DocType' table.
    /// </summary>
    [Serializable]
    public class DocTypeMetadata : esMetadata, IMetadata
    {
        #region Meta Data ReadOnly Properties
        
        /// <summary>
        /// Column names of the DocType table. Each matches its PropertyNames constant letter for
        /// letter, so the entity property and the table column share one name.
        /// </summary>
        public class ColumnNames
        {        
            public const string Id = "Id";
            public const string CatalogId = "CatalogId";
            public const string Name = "Name";
            public const string Description = "Description";
            public const string FolderBuildingEnabled = "FolderBuildingEnabled";
            public const string FileBuildingEnabled = "FileBuildingEnabled";
            public const string FolderEmptyFieldText = "FolderEmptyFieldText";
            public const string FolderFileBuilderInvalidChar = "FolderFileBuilderInvalidChar";
            public const string NonQCardUser = "NonQCardUser";
            public const string AllowUserToBypassFolderFileBuilding = "AllowUserToBypassFolderFileBuilding";
            public const string EnableThumbnails = "EnableThumbnails";
            public const string RequireReasonForAccessInSearchAndFolderBrowser = "RequireReasonForAccessInSearchAndFolderBrowser";
            public const string AllowUserToBypassFolderFileBuildingForClipboardCut = "AllowUserToBypassFolderFileBuildingForClipboardCut";
        }
        
        public class PropertyNames
        {
            public const string Id = "Id";
            public const string CatalogId = "CatalogId";
            public const string Name = "Name";
            public const string Description = "Description";
            public const string FolderBuildingEnabled = "FolderBuildingEnabled";
            public const string FileBuildingEnabled = "FileBuildingEnabled";
            public const string FolderEmptyFieldText = "FolderEmptyFieldText";
            public const string FolderFileBuilderInvalidChar = "FolderFileBuilderInvalidChar";
            public const string NonQCardUser = "NonQCardUser";
            public const string AllowUserToBypassFolderFileBuilding = "AllowUserToBypassFolderFileBuilding";
            public const string EnableThumbnails = "EnableThumbnails";
            public const string RequireReasonForAccessInSearchAndFolderBrowser = "RequireReasonForAccessInSearchAndFolderBrowser";
            public const string AllowUserToBypassFolderFileBuildingForClipboardCut = "AllowUserToBypassFolderFileBuildingForClipboardCut";
        }
        #endregion
        
        /// <summary>
        /// Returns the instance built by RegisterDelegateesDefault during type initialization. All
        /// callers share it.
        /// </summary>
        static public DocTypeMetadata Meta()
        {
            return meta;
        }
        
        public Guid DataID
        {
            get { return base._dataID; }
        }
        
        public bool MultiProviderMode
        {
            // Only one provider map, "esDefault", is registered for this table.
            get { return false; ; }
        }
        
        public esColumnMetadataCollection Columns
        {
            get { return base._columns; }
        }
        
        /// <summary>
        /// Runs a single time, from the initializer of _esDefault. The int it returns exists only
        /// so it can be called there. It creates mapDelegates and the shared instance if they are
        /// null, stores a delegate to that instance's esDefault, and invokes it so the provider map
        /// is built up front.
        /// </summary>
        static private int RegisterDelegateesDefault()
        {
            // This is only executed once per the life of the application
            lock (typeof(DocTypeMetadata))
            {
                if (DocTypeMetadata.mapDelegates == null)
                {
                    DocTypeMetadata.mapDelegates = new System.Collections.Generic.Dictionary<string, esMetadata.MapToMeta>();
                }
                
                if (DocTypeMetadata.meta == null)
                {
                    DocTypeMetadata.meta = new DocTypeMetadata();
                }
                
                DocTypeMetadata.mapDelegates[@"esDefault"] = new esMetadata.MapToMeta(DocTypeMetadata.meta.esDefault);
                // Building the map here means GetProviderMetadata later only reads the cached
                // entry.
                DocTypeMetadata.mapDelegates[@"esDefault"](@"esDefault");
            }
            
            return 0;
        }

        public esProviderSpecificMetadata GetProviderMetadata(string mapName)
        {
            // mapDelegates holds only "esDefault". Looking up any other mapName throws
            // KeyNotFoundException from the Dictionary indexer before the null test is reached.
            esMetadata.MapToMeta mapMethod = DocTypeMetadata.mapDelegates[mapName];
            return (mapMethod != null) ? mapMethod(mapName) : null;
        }
        
        private esProviderSpecificMetadata esDefault(string mapName)
        {
            // The provider map is built on the first call and read from _providerMetadataMaps on
            // every later call.
            if (!_providerMetadataMaps.ContainsKey(mapName))
            {
                // This local meta hides the static shared-instance field with the same name within
                // this method.
                esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
                
                // Pairs each of the thirteen columns with its SQL Server type and .NET type.
                // uniqueidentifier maps to Guid, nvarchar to String and bit to Boolean, matching
                // the typeof arguments in the constructor.
                meta.AddTypeMap(@"Id", new esTypeMap(@"uniqueidentifier", @"System.Guid"));
                meta.AddTypeMap(@"CatalogId", new esTypeMap(@"uniqueidentifier", @"System.Guid"));
                meta.AddTypeMap(@"Name", new esTypeMap(@"nvarchar", @"System.String"));
                meta.AddTypeMap(@"Description", new esTypeMap(@"nvarchar", @"System.String"));
                meta.AddTypeMap(@"FolderBuildingEnabled", new esTypeMap(@"bit", @"System.Boolean"));
                meta.AddTypeMap(@"FileBuildingEnabled", new esTypeMap(@"bit", @"System.Boolean"));
                meta.AddTypeMap(@"FolderEmptyFieldText", new esTypeMap(@"nvarchar", @"System.String"));
                meta.AddTypeMap(@"FolderFileBuilderInvalidChar", new esTypeMap(@"nvarchar", @"System.String"));
                // NonQCardUser maps to uniqueidentifier and Guid, so it holds an identifier value
                // rather than a flag.
                meta.AddTypeMap(@"NonQCardUser", new esTypeMap(@"uniqueidentifier", @"System.Guid"));
                meta.AddTypeMap(@"AllowUserToBypassFolderFileBuilding", new esTypeMap(@"bit", @"System.Boolean"));
                meta.AddTypeMap(@"EnableThumbnails", new esTypeMap(@"bit", @"System.Boolean"));
                meta.AddTypeMap(@"RequireReasonForAccessInSearchAndFolderBrowser", new esTypeMap(@"bit", @"System.Boolean"));
                meta.AddTypeMap(@"AllowUserToBypassFolderFileBuildingForClipboardCut", new esTypeMap(@"bit", @"System.Boolean"));
                
                meta.Source = "DocType";
                meta.Destination = "DocType";
                
                // Stored procedures used for insert, update and delete, and for loading all rows
                // or one row by the Id primary key.
                meta.spInsert = "proc_DocTypeInsert";				
                meta.spUpdate = "proc_DocTypeUpdate";		
                meta.spDelete = "proc_DocTypeDelete";
                meta.spLoadAll = "proc_DocTypeLoadAll";
                meta.spLoadByPrimaryKey = "proc_DocTypeLoadByPrimaryKey";
                
                this._providerMetadataMaps["esDefault"] = meta;
            }
            
            return this._providerMetadataMaps["esDefault"];
        }
        
        static private DocTypeMetadata meta;
        static protected System.Collections.Generic.Dictionary<string, esMetadata.MapToMeta> mapDelegates;
		/// <summary>
		/// Initializing this field triggers RegisterDelegateesDefault when the type is first
		/// initialized.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
        
        /// <summary>
        /// Protected, so the shared instance is created by RegisterDelegateesDefault. Columns are
        /// added in table order with ordinals 0 through 12, and each ordinal must follow the order
        /// of addition.
        /// </summary>
        protected DocTypeMetadata()
        {
            base._columns = new esColumnMetadataCollection();
            esColumnMetadata c;
            
            c = new esColumnMetadata(ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
            c.PropertyName = PropertyNames.Id;
            c.IsInPrimaryKey = true;
            c.NumericPrecision = 0;
            c.HasDefault = true;
            // Id is the only primary-key column. SQL Server supplies it through NEWID() when an
            // insert gives no value.
            c.Default = @"(newid())";
            _columns.Add(c);
            
            // CatalogId is a Guid column that is not marked nullable here.
            c = new esColumnMetadata(ColumnNames.CatalogId, 1, typeof(System.Guid), esSystemType.Guid);
            c.PropertyName = PropertyNames.CatalogId;
            c.IsInPrimaryKey = false;
            c.NumericPrecision = 0;
            _columns.Add(c);
            
            c = new esColumnMetadata(ColumnNames.Name, 2, typeof(System.String), esSystemType.String);
            c.PropertyName = PropertyNames.Name;
            c.IsInPrimaryKey = false;
            // Name allows at most 50 characters and is not marked nullable.
            c.CharacterMaxLength = 50;
            c.NumericPrecision = 0;
            _columns.Add(c);
            
            c = new esColumnMetadata(ColumnNames.Description, 3, typeof(System.String), esSystemType.String);
            c.PropertyName = PropertyNames.Description;
            c.IsInPrimaryKey = false;
            c.CharacterMaxLength = 255;
            c.NumericPrecision = 0;
            // Description allows up to 255 characters and may be null.
            c.IsNullable = true;
            _columns.Add(c);
            
            c = new esColumnMetadata(ColumnNames.FolderBuildingEnabled, 4, typeof(System.Boolean), esSystemType.Boolean);
            c.PropertyName = PropertyNames.FolderBuildingEnabled;
            c.IsInPrimaryKey = false;
            c.NumericPrecision = 0;
            c.HasDefault = true;
            // FolderBuildingEnabled has a database default of 0, meaning false, applied when an
            // insert omits it.
            c.Default = @"((0))";
            _columns.Add(c);
            
            c = new esColumnMetadata(ColumnNames.FileBuildingEnabled, 5, typeof(System.Boolean), esSystemType.Boolean);
            c.PropertyName = PropertyNames.FileBuildingEnabled;
            c.IsInPrimaryKey = false;
            c.NumericPrecision = 0;
            c.HasDefault = true;
            // FileBuildingEnabled also defaults to 0, meaning false, in the database.
            c.Default = @"((0))";
            _columns.Add(c);
            
            c = new esColumnMetadata(ColumnNames.FolderEmptyFieldText, 6, typeof(System.String), esSystemType.String);
            c.PropertyName = PropertyNames.FolderEmptyFieldText;
            c.IsInPrimaryKey = false;
            // FolderEmptyFieldText holds at most 50 characters and may be null.
            c.CharacterMaxLength = 50;
            c.NumericPrecision = 0;
            c.IsNullable = true;
            _columns.Add(c);
            
            c = new esColumnMetadata(ColumnNames.FolderFileBuilderInvalidChar, 7, typeof(System.String), esSystemType.String);
            c.PropertyName = PropertyNames.FolderFileBuilderInvalidChar;
            c.IsInPrimaryKey = false;
            // FolderFileBuilderInvalidChar holds at most 10 characters and may be null.
            c.CharacterMaxLength = 10;
            c.NumericPrecision = 0;
            c.IsNullable = true;
            _columns.Add(c);
            
            c = new esColumnMetadata(ColumnNames.NonQCardUser, 8, typeof(System.Guid), esSystemType.Guid);
            c.PropertyName = PropertyNames.NonQCardUser;
            c.IsInPrimaryKey = false;
            c.NumericPrecision = 0;
            // NonQCardUser is the only nullable Guid column. The four columns marked nullable here
            // are Description, FolderEmptyFieldText, FolderFileBuilderInvalidChar and this one.
            c.IsNullable = true;
            _columns.Add(c);
            
            c = new esColumnMetadata(ColumnNames.AllowUserToBypassFolderFileBuilding, 9, typeof(System.Boolean), esSystemType.Boolean);
            c.PropertyName = PropertyNames.AllowUserToBypassFolderFileBuilding;
            c.IsInPrimaryKey = false;
            c.NumericPrecision = 0;
            c.HasDefault = true;
            // AllowUserToBypassFolderFileBuilding defaults to 0, meaning false.
            c.Default = @"((0))";
            _columns.Add(c);
            
            c = new esColumnMetadata(ColumnNames.EnableThumbnails, 10, typeof(System.Boolean), esSystemType.Boolean);
            c.PropertyName = PropertyNames.EnableThumbnails;
            c.IsInPrimaryKey = false;
            c.NumericPrecision = 0;
            c.HasDefault = true;
            // EnableThumbnails is the only bit column whose database default is 1, meaning true.
            // The other five bit columns default to 0.
            c.Default = @"((1))";
            _columns.Add(c);
            
            c = new esColumnMetadata(ColumnNames.RequireReasonForAccessInSearchAndFolderBrowser, 11, typeof(System.Boolean), esSystemType.Boolean);
            c.PropertyName = PropertyNames.RequireReasonForAccessInSearchAndFolderBrowser;
            c.IsInPrimaryKey = false;
            c.NumericPrecision = 0;
            c.HasDefault = true;
            // RequireReasonForAccessInSearchAndFolderBrowser defaults to 0, meaning false, when an
            // insert does not set it.
            c.Default = @"((0))";
            _columns.Add(c);
            
            c = new esColumnMetadata(ColumnNames.AllowUserToBypassFolderFileBuildingForClipboardCut, 12, typeof(System.Boolean), esSystemType.Boolean);
            c.PropertyName = PropertyNames.AllowUserToBypassFolderFileBuildingForClipboardCut;
            c.IsInPrimaryKey = false;
            c.NumericPrecision = 0;
            c.HasDefault = true;
            // AllowUserToBypassFolderFileBuildingForClipboardCut defaults to 0, meaning false. It
            // is the last column, at ordinal 12.
            c.Default = @"((0))";
            _columns.Add(c);
        }
    }
}
