/*
 * Describes the GridResultsField table to the EntitySpaces runtime. It gives sixteen columns with
 * ordinals, .NET and SQL Server types, lengths, precision, nullability, the key flag and database
 * default expressions, and names the table and five stored procedures for insert, update, delete,
 * load-all and load-by-key. The static constructor builds one shared instance through
 * RegisterDelegateesDefault. It registers that instance's esDefault builder and runs it once so
 * the provider metadata is cached. Only then does it pass the column collection and the FilterText
 * property name to MultiValueStorageMetadata.Widen. Callers reach the shared instance through
 * Meta().
 */
using System;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// The constructor is protected, so outside code cannot create instances directly and uses the
    /// shared instance from Meta(), which the static constructor builds.
    /// </summary>
    [Serializable]
    public class GridResultsFieldMetadata : esMetadata, IMetadata
    {
        #region Meta Data ReadOnly Properties
        
        /// <summary>
        /// Each constant equals its PropertyNames counterpart; the constructor passes ColumnNames
        /// to esColumnMetadata as the column name and PropertyNames as PropertyName.
        /// </summary>
        public class ColumnNames
        {        
            public const string Id = "Id";
            public const string UserId = "UserId";
            public const string GridType = "GridType";
            public const string DocumentFolderId = "DocumentFolderId";
            public const string FieldOrder = "FieldOrder";
            public const string SortIndex = "SortIndex";
            public const string SortOrder = "SortOrder";
            public const string GridColumnKey = "GridColumnKey";
            public const string FieldType = "FieldType";
            public const string DisplayInGrid = "DisplayInGrid";
            public const string IsGroupBy = "IsGroupBy";
            public const string IsFiltered = "IsFiltered";
            public const string FilterCondition = "FilterCondition";
            public const string FilterText = "FilterText";
            public const string FilterNumeric = "FilterNumeric";
            public const string FilterDate = "FilterDate";
        }
        
        public class PropertyNames
        {
            public const string Id = "Id";
            public const string UserId = "UserId";
            public const string GridType = "GridType";
            public const string DocumentFolderId = "DocumentFolderId";
            public const string FieldOrder = "FieldOrder";
            public const string SortIndex = "SortIndex";
            public const string SortOrder = "SortOrder";
            public const string GridColumnKey = "GridColumnKey";
            public const string FieldType = "FieldType";
            public const string DisplayInGrid = "DisplayInGrid";
            public const string IsGroupBy = "IsGroupBy";
            public const string IsFiltered = "IsFiltered";
            public const string FilterCondition = "FilterCondition";
            public const string FilterText = "FilterText";
            public const string FilterNumeric = "FilterNumeric";
            public const string FilterDate = "FilterDate";
        }
        #endregion
        
        /// <summary>
        /// Returns the instance the static constructor built; once the type has initialized this is
        /// not null.
        /// </summary>
        static public GridResultsFieldMetadata Meta()
        {
            return meta;
        }
        
        public Guid DataID
        {
            get { return base._dataID; }
        }
        
        public bool MultiProviderMode
        {
            // Fixed at false; esDefault is the only map registered below. The doubled semicolon is
            // an empty statement.
            get { return false; ; }
        }
        
        /// <summary>
        /// The collection filled by the constructor; the static constructor passes it to Widen
        /// before any caller can read it.
        /// </summary>
        public esColumnMetadataCollection Columns
        {
            get { return base._columns; }
        }
        
        /// <summary>
        /// Called only from the static constructor. It creates the delegate dictionary and the
        /// shared instance when they are absent, maps "esDefault" to that instance's esDefault
        /// method and calls it once. The returned 0 is only stored in _esDefault.
        /// </summary>
        static private int RegisterDelegateesDefault()
        {
            // This is only executed once per the life of the application
            lock (typeof(GridResultsFieldMetadata))
            {
                if (GridResultsFieldMetadata.mapDelegates == null)
                {
                    GridResultsFieldMetadata.mapDelegates = new System.Collections.Generic.Dictionary<string, esMetadata.MapToMeta>();
                }
                
                if (GridResultsFieldMetadata.meta == null)
                {
                    GridResultsFieldMetadata.meta = new GridResultsFieldMetadata();
                }
                
                // Assigning through the indexer replaces any delegate already stored under
                // "esDefault" instead of throwing.
                GridResultsFieldMetadata.mapDelegates[@"esDefault"] = new esMetadata.MapToMeta(GridResultsFieldMetadata.meta.esDefault);
                // Builds and caches the esDefault provider metadata now, so later
                // GetProviderMetadata calls get the cached object.
                GridResultsFieldMetadata.mapDelegates[@"esDefault"](@"esDefault");
            }
            
            return 0;
        }
        /// <summary>
        /// Looks up the delegate by map name and runs it. Only "esDefault" is registered, so any
        /// other name makes the Dictionary indexer throw KeyNotFoundException. The null test
        /// applies only to a null delegate stored under a known key.
        /// </summary>
        public esProviderSpecificMetadata GetProviderMetadata(string mapName)
        {
            esMetadata.MapToMeta mapMethod = GridResultsFieldMetadata.mapDelegates[mapName];
            return (mapMethod != null) ? mapMethod(mapName) : null;
        }
        
        /// <summary>
        /// Builds the provider metadata on the first call and stores it in _providerMetadataMaps;
        /// every later call returns that same object. It is registered only for "esDefault", so the
        /// key tested and the key stored are the same.
        /// </summary>
        private esProviderSpecificMetadata esDefault(string mapName)
        {
            if (!_providerMetadataMaps.ContainsKey(mapName))
            {
                esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
                
                // Each entry pairs a property with its SQL Server type name and .NET type. These
                // must agree with the constructor; for example, DocumentFolderId is
                // uniqueidentifier here and System.Guid there.
                meta.AddTypeMap(@"Id", new esTypeMap(@"uniqueidentifier", @"System.Guid"));
                meta.AddTypeMap(@"UserId", new esTypeMap(@"uniqueidentifier", @"System.Guid"));
                meta.AddTypeMap(@"GridType", new esTypeMap(@"nvarchar", @"System.String"));
                meta.AddTypeMap(@"DocumentFolderId", new esTypeMap(@"uniqueidentifier", @"System.Guid"));
                meta.AddTypeMap(@"FieldOrder", new esTypeMap(@"int", @"System.Int32"));
                meta.AddTypeMap(@"SortIndex", new esTypeMap(@"int", @"System.Int32"));
                meta.AddTypeMap(@"SortOrder", new esTypeMap(@"nvarchar", @"System.String"));
                meta.AddTypeMap(@"GridColumnKey", new esTypeMap(@"nvarchar", @"System.String"));
                meta.AddTypeMap(@"FieldType", new esTypeMap(@"nvarchar", @"System.String"));
                meta.AddTypeMap(@"DisplayInGrid", new esTypeMap(@"bit", @"System.Boolean"));
                meta.AddTypeMap(@"IsGroupBy", new esTypeMap(@"bit", @"System.Boolean"));
                meta.AddTypeMap(@"IsFiltered", new esTypeMap(@"bit", @"System.Boolean"));
                meta.AddTypeMap(@"FilterCondition", new esTypeMap(@"nvarchar", @"System.String"));
                meta.AddTypeMap(@"FilterText", new esTypeMap(@"nvarchar", @"System.String"));
                meta.AddTypeMap(@"FilterNumeric", new esTypeMap(@"decimal", @"System.Decimal"));
                meta.AddTypeMap(@"FilterDate", new esTypeMap(@"datetime", @"System.DateTime"));			
                
                
                
                // Source is the table read from and Destination the table written to; both name
                // the same table.
                meta.Source = "GridResultsField";
                meta.Destination = "GridResultsField";
                
                // Procedure names the provider uses for each operation; each string must match the
                // procedure's name in the database.
                meta.spInsert = "proc_GridResultsFieldInsert";				
                meta.spUpdate = "proc_GridResultsFieldUpdate";		
                meta.spDelete = "proc_GridResultsFieldDelete";
                meta.spLoadAll = "proc_GridResultsFieldLoadAll";
                meta.spLoadByPrimaryKey = "proc_GridResultsFieldLoadByPrimaryKey";
                
                this._providerMetadataMaps["esDefault"] = meta;
            }
            
            return this._providerMetadataMaps["esDefault"];
        }
        
        /// <summary>
        /// The shared instance, created once under the type lock and returned by Meta().
        /// </summary>
        static private GridResultsFieldMetadata meta;
        /// <summary>
        /// Map name to builder delegate; the only entry is "esDefault".
        /// </summary>
        static protected System.Collections.Generic.Dictionary<string, esMetadata.MapToMeta> mapDelegates;
		/// <summary>
		/// Holds only the 0 that registration returns.
		/// </summary>
		static private int _esDefault;
        /// <summary>
        /// Runs once, before the type is first used. Registration must come first because Widen
        /// reads meta.Columns, and meta is null until RegisterDelegateesDefault creates it.
        /// </summary>
        static GridResultsFieldMetadata()
        {
			_esDefault = RegisterDelegateesDefault();
			MultiValueStorageMetadata.Widen(GridResultsFieldMetadata.meta.Columns, PropertyNames.FilterText);
        }
        
        /// <summary>
        /// Builds the column list in table order. The ordinal argument runs from 0 to 15 and must
        /// match each column's position. Id is the only primary-key column.
        /// </summary>
        protected GridResultsFieldMetadata()
        {
            base._columns = new esColumnMetadataCollection();
            esColumnMetadata c;
            
            c = new esColumnMetadata(ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
            c.PropertyName = PropertyNames.Id;
            c.IsInPrimaryKey = true;
            c.NumericPrecision = 0;
            // The default text is the SQL Server expression newid(), so the database gives each
            // row inserted without an Id a new GUID.
            c.HasDefault = true;
            c.Default = @"(newid())";
            _columns.Add(c);
            
            c = new esColumnMetadata(ColumnNames.UserId, 1, typeof(System.Guid), esSystemType.Guid);
            c.PropertyName = PropertyNames.UserId;
            c.IsInPrimaryKey = false;
            c.NumericPrecision = 0;
            _columns.Add(c);
            
            c = new esColumnMetadata(ColumnNames.GridType, 2, typeof(System.String), esSystemType.String);
            c.PropertyName = PropertyNames.GridType;
            c.IsInPrimaryKey = false;
            c.CharacterMaxLength = 50;
            c.NumericPrecision = 0;
            c.HasDefault = true;
            // ('') is an empty-string default; GridType, SortOrder, GridColumnKey and FieldType
            // all use it.
            c.Default = "('')";
            _columns.Add(c);
            
            c = new esColumnMetadata(ColumnNames.DocumentFolderId, 3, typeof(System.Guid), esSystemType.Guid);
            c.PropertyName = PropertyNames.DocumentFolderId;
            c.IsInPrimaryKey = false;
            c.NumericPrecision = 0;
            c.IsNullable = true;
            c.HasDefault = true;
            // Nullable, with an explicit NULL default.
            c.Default = @"(NULL)";
            _columns.Add(c);
            
            c = new esColumnMetadata(ColumnNames.FieldOrder, 4, typeof(System.Int32), esSystemType.Int32);
            c.PropertyName = PropertyNames.FieldOrder;
            c.IsInPrimaryKey = false;
            // Precision 10 is the decimal digit count of a 32-bit int; for example, 2,147,483,647
            // has ten digits.
            c.NumericPrecision = 10;
            c.HasDefault = true;
            // ((0)) is how SQL Server writes a zero default. FieldOrder, SortIndex, IsGroupBy and
            // IsFiltered default to 0.
            c.Default = @"((0))";
            _columns.Add(c);
            
            c = new esColumnMetadata(ColumnNames.SortIndex, 5, typeof(System.Int32), esSystemType.Int32);
            c.PropertyName = PropertyNames.SortIndex;
            c.IsInPrimaryKey = false;
            c.NumericPrecision = 10;
            c.HasDefault = true;
            c.Default = @"((0))";
            _columns.Add(c);
            
            c = new esColumnMetadata(ColumnNames.SortOrder, 6, typeof(System.String), esSystemType.String);
            c.PropertyName = PropertyNames.SortOrder;
            c.IsInPrimaryKey = false;
            c.CharacterMaxLength = 50;
            c.NumericPrecision = 0;
            c.HasDefault = true;
            c.Default = "('')";
            _columns.Add(c);
            
            c = new esColumnMetadata(ColumnNames.GridColumnKey, 7, typeof(System.String), esSystemType.String);
            c.PropertyName = PropertyNames.GridColumnKey;
            c.IsInPrimaryKey = false;
            c.CharacterMaxLength = 60;
            c.NumericPrecision = 0;
            c.HasDefault = true;
            c.Default = "('')";
            _columns.Add(c);
            
            c = new esColumnMetadata(ColumnNames.FieldType, 8, typeof(System.String), esSystemType.String);
            c.PropertyName = PropertyNames.FieldType;
            c.IsInPrimaryKey = false;
            c.CharacterMaxLength = 50;
            c.NumericPrecision = 0;
            c.HasDefault = true;
            c.Default = "('')";
            _columns.Add(c);
            
            c = new esColumnMetadata(ColumnNames.DisplayInGrid, 9, typeof(System.Boolean), esSystemType.Boolean);
            c.PropertyName = PropertyNames.DisplayInGrid;
            c.IsInPrimaryKey = false;
            c.NumericPrecision = 0;
            c.HasDefault = true;
            // Bit default 1, so a row inserted without DisplayInGrid gets true.
            c.Default = @"((1))";
            _columns.Add(c);
            
            c = new esColumnMetadata(ColumnNames.IsGroupBy, 10, typeof(System.Boolean), esSystemType.Boolean);
            c.PropertyName = PropertyNames.IsGroupBy;
            c.IsInPrimaryKey = false;
            c.NumericPrecision = 0;
            c.HasDefault = true;
            c.Default = @"((0))";
            _columns.Add(c);
            
            c = new esColumnMetadata(ColumnNames.IsFiltered, 11, typeof(System.Boolean), esSystemType.Boolean);
            c.PropertyName = PropertyNames.IsFiltered;
            c.IsInPrimaryKey = false;
            c.NumericPrecision = 0;
            c.HasDefault = true;
            c.Default = @"((0))";
            _columns.Add(c);
            
            // The four filter columns have no default and are nullable.
            c = new esColumnMetadata(ColumnNames.FilterCondition, 12, typeof(System.String), esSystemType.String);
            c.PropertyName = PropertyNames.FilterCondition;
            c.IsInPrimaryKey = false;
            c.CharacterMaxLength = 50;
            c.NumericPrecision = 0;
            c.IsNullable = true;
            _columns.Add(c);
            
            c = new esColumnMetadata(ColumnNames.FilterText, 13, typeof(System.String), esSystemType.String);
            c.PropertyName = PropertyNames.FilterText;
            c.IsInPrimaryKey = false;
            // 560 is the limit set here, before the static constructor passes this column to
            // Widen.
            c.CharacterMaxLength = 560;
            c.NumericPrecision = 0;
            c.IsNullable = true;
            _columns.Add(c);
            
            c = new esColumnMetadata(ColumnNames.FilterNumeric, 14, typeof(System.Decimal), esSystemType.Decimal);
            c.PropertyName = PropertyNames.FilterNumeric;
            c.IsInPrimaryKey = false;
            // Precision 38 with scale 8 leaves 30 digits before the decimal point and 8 after it.
            c.NumericPrecision = 38;
            c.NumericScale = 8;
            c.IsNullable = true;
            _columns.Add(c);
            
            c = new esColumnMetadata(ColumnNames.FilterDate, 15, typeof(System.DateTime), esSystemType.DateTime);
            c.PropertyName = PropertyNames.FilterDate;
            c.IsInPrimaryKey = false;
            c.NumericPrecision = 0;
            c.IsNullable = true;
            _columns.Add(c);
        }
    }
}
