/*
 * Describes the ReportTemplate table to EntitySpaces: ten columns with a GUID Id key, string
 * columns with length limits, and two bit flags with database defaults. It also records the SQL
 * Server type of each column and the stored procedures for insert, update, delete and loads. Type
 * initialization runs RegisterDelegateesDefault, which creates the single instance, fills the
 * map-name table and builds the "esDefault" provider metadata at once. Meta() and
 * GetProviderMetadata then serve that shared state. The constructor is protected, so instances
 * come only from registration or subclasses.
 */
using System;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// Column metadata of the 'ReportTemplate' table.
    /// </summary>
    [Serializable]
    public class ReportTemplateMetadata : esMetadata, IMetadata
    {
        #region Meta Data ReadOnly Properties
        
        /// <summary>
        /// Table column names. The constructor pairs each one with the PropertyNames constant of
        /// the same name, and here every pair is spelled the same.
        /// </summary>
        public class ColumnNames
        {        
            public const string Id = "Id";
            public const string Name = "Name";
            public const string Description = "Description";
            public const string Type = "Type";
            public const string Enabled = "Enabled";
            public const string OutputFilename = "OutputFilename";
            public const string OutputFileType = "OutputFileType";
            public const string FileOutputMode = "FileOutputMode";
            public const string CreateSegmentHeaders = "CreateSegmentHeaders";
            public const string LastFileName = "LastFileName";
        }
        
        public class PropertyNames
        {
            public const string Id = "Id";
            public const string Name = "Name";
            public const string Description = "Description";
            public const string Type = "Type";
            public const string Enabled = "Enabled";
            public const string OutputFilename = "OutputFilename";
            public const string OutputFileType = "OutputFileType";
            public const string FileOutputMode = "FileOutputMode";
            public const string CreateSegmentHeaders = "CreateSegmentHeaders";
            public const string LastFileName = "LastFileName";
        }
        #endregion
        
        /// <summary>
        /// Because meta is a static field, reading it ensures the static initializers have run, so
        /// this returns the registered instance.
        /// </summary>
        static public ReportTemplateMetadata Meta()
        {
            return meta;
        }
        
        public Guid DataID
        {
            get { return base._dataID; }
        }
        
        public bool MultiProviderMode
        {
            // Fixed at false. Only the "esDefault" map is registered below.
            get { return false; ; }
        }
        
        public esColumnMetadataCollection Columns
        {
            get { return base._columns; }
        }
        
        static private int RegisterDelegateesDefault()
        {
            // This is only executed once per the life of the application
            lock (typeof(ReportTemplateMetadata))
            {
                // Each null check creates its object only when absent, so running registration
                // again would keep the existing table and instance.
                if (ReportTemplateMetadata.mapDelegates == null)
                {
                    ReportTemplateMetadata.mapDelegates = new System.Collections.Generic.Dictionary<string, esMetadata.MapToMeta>();
                }
                
                if (ReportTemplateMetadata.meta == null)
                {
                    ReportTemplateMetadata.meta = new ReportTemplateMetadata();
                }
                
                ReportTemplateMetadata.mapDelegates[@"esDefault"] = new esMetadata.MapToMeta(ReportTemplateMetadata.meta.esDefault);
                // Invoking the new delegate at once builds and caches the provider metadata while
                // the type initializes, so the first query finds it ready.
                ReportTemplateMetadata.mapDelegates[@"esDefault"](@"esDefault");
            }
            
            return 0;
        }

        public esProviderSpecificMetadata GetProviderMetadata(string mapName)
        {
            // A mapName not in the table makes the Dictionary indexer throw KeyNotFoundException,
            // so the null check is never reached for it. "esDefault" is the only name registered.
            esMetadata.MapToMeta mapMethod = ReportTemplateMetadata.mapDelegates[mapName];
            return (mapMethod != null) ? mapMethod(mapName) : null;
        }
        
        private esProviderSpecificMetadata esDefault(string mapName)
        {
            // Builds the metadata on the first call and caches it in _providerMetadataMaps under
            // "esDefault". All later calls return that cached object.
            if (!_providerMetadataMaps.ContainsKey(mapName))
            {
                esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
                
                // The type maps give each column's SQL Server type and its .NET type:
                // uniqueidentifier to Guid, nvarchar to String, and bit to Boolean.
                meta.AddTypeMap(@"Id", new esTypeMap(@"uniqueidentifier", @"System.Guid"));
                meta.AddTypeMap(@"Name", new esTypeMap(@"nvarchar", @"System.String"));
                meta.AddTypeMap(@"Description", new esTypeMap(@"nvarchar", @"System.String"));
                meta.AddTypeMap(@"Type", new esTypeMap(@"nvarchar", @"System.String"));
                meta.AddTypeMap(@"Enabled", new esTypeMap(@"bit", @"System.Boolean"));
                meta.AddTypeMap(@"OutputFilename", new esTypeMap(@"nvarchar", @"System.String"));
                meta.AddTypeMap(@"OutputFileType", new esTypeMap(@"nvarchar", @"System.String"));
                meta.AddTypeMap(@"FileOutputMode", new esTypeMap(@"nvarchar", @"System.String"));
                meta.AddTypeMap(@"CreateSegmentHeaders", new esTypeMap(@"bit", @"System.Boolean"));
                meta.AddTypeMap(@"LastFileName", new esTypeMap(@"nvarchar", @"System.String"));
                
                meta.Source = "ReportTemplate";
                meta.Destination = "ReportTemplate";
                
                // Stored procedures for writes and for loading all rows or one row by primary key.
                meta.spInsert = "proc_ReportTemplateInsert";				
                meta.spUpdate = "proc_ReportTemplateUpdate";		
                meta.spDelete = "proc_ReportTemplateDelete";
                meta.spLoadAll = "proc_ReportTemplateLoadAll";
                meta.spLoadByPrimaryKey = "proc_ReportTemplateLoadByPrimaryKey";
                
                this._providerMetadataMaps["esDefault"] = meta;
            }
            
            return this._providerMetadataMaps["esDefault"];
        }
        
        static private ReportTemplateMetadata meta;
        static protected System.Collections.Generic.Dictionary<string, esMetadata.MapToMeta> mapDelegates;
		/// <summary>
		/// The integer is never read; the initializer exists to run registration during type
		/// initialization. Static initializers execute in textual order, so an initializer later
		/// added to meta or mapDelegates after this line would replace the registered objects.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
        
        protected ReportTemplateMetadata()
        {
            base._columns = new esColumnMetadataCollection();
            esColumnMetadata c;
            
            // Ordinals 0 to 9 give column positions. Id is the only key column, and its (newid())
            // default has SQL Server generate a GUID when an insert supplies none.
            c = new esColumnMetadata(ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
            c.PropertyName = PropertyNames.Id;
            c.IsInPrimaryKey = true;
            c.NumericPrecision = 0;
            c.HasDefault = true;
            c.Default = @"(newid())";
            _columns.Add(c);
            
            // Name allows at most 100 characters and, unlike Description, does not set IsNullable.
            c = new esColumnMetadata(ColumnNames.Name, 1, typeof(System.String), esSystemType.String);
            c.PropertyName = PropertyNames.Name;
            c.IsInPrimaryKey = false;
            c.CharacterMaxLength = 100;
            c.NumericPrecision = 0;
            _columns.Add(c);
            
            // Description is the first nullable column, with a 500-character limit.
            c = new esColumnMetadata(ColumnNames.Description, 2, typeof(System.String), esSystemType.String);
            c.PropertyName = PropertyNames.Description;
            c.IsInPrimaryKey = false;
            c.CharacterMaxLength = 500;
            c.NumericPrecision = 0;
            c.IsNullable = true;
            _columns.Add(c);
            
            // Type allows 50 characters and, like Name, leaves IsNullable unset.
            c = new esColumnMetadata(ColumnNames.Type, 3, typeof(System.String), esSystemType.String);
            c.PropertyName = PropertyNames.Type;
            c.IsInPrimaryKey = false;
            c.CharacterMaxLength = 50;
            c.NumericPrecision = 0;
            _columns.Add(c);
            
            // The ((1)) default makes a row inserted without this value enabled.
            c = new esColumnMetadata(ColumnNames.Enabled, 4, typeof(System.Boolean), esSystemType.Boolean);
            c.PropertyName = PropertyNames.Enabled;
            c.IsInPrimaryKey = false;
            c.NumericPrecision = 0;
            c.HasDefault = true;
            c.Default = @"((1))";
            _columns.Add(c);
            
            // OutputFilename is nullable and limited to 255 characters.
            c = new esColumnMetadata(ColumnNames.OutputFilename, 5, typeof(System.String), esSystemType.String);
            c.PropertyName = PropertyNames.OutputFilename;
            c.IsInPrimaryKey = false;
            c.CharacterMaxLength = 255;
            c.NumericPrecision = 0;
            c.IsNullable = true;
            _columns.Add(c);
            
            // OutputFileType and FileOutputMode below are both nullable strings of at most 50
            // characters.
            c = new esColumnMetadata(ColumnNames.OutputFileType, 6, typeof(System.String), esSystemType.String);
            c.PropertyName = PropertyNames.OutputFileType;
            c.IsInPrimaryKey = false;
            c.CharacterMaxLength = 50;
            c.NumericPrecision = 0;
            c.IsNullable = true;
            _columns.Add(c);
            
            c = new esColumnMetadata(ColumnNames.FileOutputMode, 7, typeof(System.String), esSystemType.String);
            c.PropertyName = PropertyNames.FileOutputMode;
            c.IsInPrimaryKey = false;
            c.CharacterMaxLength = 50;
            c.NumericPrecision = 0;
            c.IsNullable = true;
            _columns.Add(c);
            
            // The ((0)) default leaves segment headers off when an insert gives no value.
            c = new esColumnMetadata(ColumnNames.CreateSegmentHeaders, 8, typeof(System.Boolean), esSystemType.Boolean);
            c.PropertyName = PropertyNames.CreateSegmentHeaders;
            c.IsInPrimaryKey = false;
            c.NumericPrecision = 0;
            c.HasDefault = true;
            c.Default = @"((0))";
            _columns.Add(c);
            
            c = new esColumnMetadata(ColumnNames.LastFileName, 9, typeof(System.String), esSystemType.String);
            c.PropertyName = PropertyNames.LastFileName;
            c.IsInPrimaryKey = false;
            // A CharacterMaxLength of -1 is SQL Server's marker for nvarchar(max), so this column
            // has no fixed length limit.
            c.CharacterMaxLength = -1;
            c.NumericPrecision = 0;
            c.IsNullable = true;
            _columns.Add(c);
        }
    }
}
