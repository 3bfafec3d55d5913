/*
 * Describes the PacketCompletion table to EntitySpaces. The instance constructor lists five
 * columns with their CLR types, ordinals, primary key and SQL Server default expressions. A
 * private map method builds the provider-specific type map, table name and stored procedure names.
 * All state lives in one static instance created by the static constructor, which registers the
 * map method under "esDefault" and runs it once so the provider map is cached. It then calls
 * MultiValueStorageMetadata.Widen to replace the 256-character limit of
 * PacketTemplateKeyFieldValue with -1, and callers reach that adjusted instance through Meta().
 */
namespace Dravobex.ContentCentral.BusinessObjects {
    [System.Serializable]
    public class PacketCompletionMetadata : EntitySpaces.Core.esMetadata, EntitySpaces.Interfaces.IMetadata
    {
        #region Protected (Dynamic) Constructors

        /// <summary>
        /// Builds the column list in table order, with ordinals 0 to 4 following the order of the
        /// Add calls. The constructor is protected, so the static instance is the normal one. Any
        /// other instance keeps PacketTemplateKeyFieldValue at 256, because Widen runs only on
        /// meta.
        /// </summary>
        protected PacketCompletionMetadata()
        {
            _columns = new EntitySpaces.Interfaces.esColumnMetadataCollection();
            EntitySpaces.Interfaces.esColumnMetadata c;


            // Primary key, recorded with the SQL Server default newid(), which generates a GUID on
            // the database side.
            c = new EntitySpaces.Interfaces.esColumnMetadata(ColumnNames.Id, 0, typeof(System.Guid), EntitySpaces.Interfaces.esSystemType.Guid);
            c.PropertyName = PropertyNames.Id;
            c.IsInPrimaryKey = true;
            c.NumericPrecision = 0;
            c.HasDefault = true;
            c.Default = @"(newid())";
            _columns.Add(c);

            // Unlike the other four columns, no default is recorded here.
            c = new EntitySpaces.Interfaces.esColumnMetadata(ColumnNames.PacketTemplateId, 1, typeof(System.Guid), EntitySpaces.Interfaces.esSystemType.Guid);
            c.PropertyName = PropertyNames.PacketTemplateId;
            c.NumericPrecision = 0;
            _columns.Add(c);

            c = new EntitySpaces.Interfaces.esColumnMetadata(ColumnNames.PacketTemplateKeyFieldValue, 2, typeof(System.String), EntitySpaces.Interfaces.esSystemType.String);
            c.PropertyName = PropertyNames.PacketTemplateKeyFieldValue;
            // 256 is only the starting limit: the static constructor's Widen call overwrites it
            // with -1 on the shared instance.
            c.CharacterMaxLength = 256;
            c.NumericPrecision = 0;
            c.HasDefault = true;
            c.Default = @"('')";
            _columns.Add(c);

            c = new EntitySpaces.Interfaces.esColumnMetadata(ColumnNames.CompletionType, 3, typeof(System.String), EntitySpaces.Interfaces.esSystemType.String);
            c.PropertyName = PropertyNames.CompletionType;
            c.CharacterMaxLength = 50;
            c.NumericPrecision = 0;
            c.HasDefault = true;
            c.Default = @"('')";
            _columns.Add(c);

            c = new EntitySpaces.Interfaces.esColumnMetadata(ColumnNames.CreatedUtc, 4, typeof(System.DateTime), EntitySpaces.Interfaces.esSystemType.DateTime);
            c.PropertyName = PropertyNames.CreatedUtc;
            c.NumericPrecision = 0;
            c.HasDefault = true;
            // getutcdate() is recorded as a database-side UTC timestamp default.
            c.Default = @"(getutcdate())";
            _columns.Add(c);

        }
        #endregion

        /// <summary>
        /// Calling this static method first runs the static constructor, so the returned instance
        /// already has its provider map cached and its column widened.
        /// </summary>
        static public PacketCompletionMetadata Meta()
        {
            return meta;
        }

        public System.Guid DataID
        {
            get { return base._dataID; }
        }

        public bool MultiProviderMode
        {
            // Always false; GetProviderMetadata only ever has the single "esDefault" map
            // registered.
            get { return false; }
        }

        public EntitySpaces.Interfaces.esColumnMetadataCollection Columns
        {
            get { return base._columns; }
        }

        #region ColumnNames
        public class ColumnNames
        {
            public const string Id = "Id";
            // Sort key of the packet completion grid column, not a table column.
            public const string OrderByPacketCompletion = "OrderByPacketCompletion";
            public const string PacketTemplateId = "PacketTemplateId";
            public const string PacketTemplateKeyFieldValue = "PacketTemplateKeyFieldValue";
            public const string CompletionType = "CompletionType";
            public const string CreatedUtc = "CreatedUtc";
        }
        #endregion

        #region PropertyNames
        public class PropertyNames
        {
            public const string Id = "Id";
            public const string PacketTemplateId = "PacketTemplateId";
            public const string PacketTemplateKeyFieldValue = "PacketTemplateKeyFieldValue";
            public const string CompletionType = "CompletionType";
            public const string CreatedUtc = "CreatedUtc";
        }
        #endregion

        /// <summary>
        /// Dictionary's indexer throws KeyNotFoundException for any name other than "esDefault".
        /// The null branch can be reached only through a stored null delegate, and registration
        /// stores a non-null one.
        /// </summary>
        public EntitySpaces.Interfaces.esProviderSpecificMetadata GetProviderMetadata(string mapName)
        {
            MapToMeta mapDelegate = mapDelegates[mapName];

            if (mapDelegate != null)
                return mapDelegate(mapName);
            else
                return null;
        }


        #region MAP esDefault

        /// <summary>
        /// Maps to PacketCompletion
        /// </summary>
        private EntitySpaces.Interfaces.esProviderSpecificMetadata esDefault(string mapName)
        {
            // Registration calls this with "esDefault", so the first call builds the map and
            // stores it under that key. Every later call with that name returns the same cached
            // object.
            if (!_providerMetadataMaps.ContainsKey(mapName))
            {
                // This local named meta hides the static singleton field of the same name within
                // this block.
                EntitySpaces.Interfaces.esProviderSpecificMetadata meta = new EntitySpaces.Interfaces.esProviderSpecificMetadata();


                meta.AddTypeMap("Id", new EntitySpaces.Interfaces.esTypeMap("uniqueidentifier", "System.Guid"));
                meta.AddTypeMap("PacketTemplateId", new EntitySpaces.Interfaces.esTypeMap("uniqueidentifier", "System.Guid"));
                meta.AddTypeMap("PacketTemplateKeyFieldValue", new EntitySpaces.Interfaces.esTypeMap("nvarchar", "System.String"));
                meta.AddTypeMap("CompletionType", new EntitySpaces.Interfaces.esTypeMap("nvarchar", "System.String"));
                meta.AddTypeMap("CreatedUtc", new EntitySpaces.Interfaces.esTypeMap("datetime", "System.DateTime"));


                // Source and Destination both name PacketCompletion, so reads and writes target
                // the same table.
                meta.Source = "PacketCompletion";
                meta.Destination = "PacketCompletion";

                meta.spInsert = "proc_PacketCompletionInsert";
                meta.spUpdate = "proc_PacketCompletionUpdate";
                meta.spDelete = "proc_PacketCompletionDelete";
                meta.spLoadAll = "proc_PacketCompletionLoadAll";
                meta.spLoadByPrimaryKey = "proc_PacketCompletionLoadByPrimaryKey";

                _providerMetadataMaps["esDefault"] = meta;
            }

            return _providerMetadataMaps["esDefault"];
        }

        #endregion

        /// <summary>
        /// Singleton created in RegisterDelegateesDefault; it stays null until the static
        /// constructor runs.
        /// </summary>
        static private PacketCompletionMetadata meta;
        static protected System.Collections.Generic.Dictionary<string, MapToMeta> mapDelegates;
        static int _esDefault;

        /// <summary>
        /// Registration must create meta and the delegate map first, because Widen reads
        /// meta.Columns and would dereference a null field otherwise.
        /// </summary>
        static PacketCompletionMetadata()
        {
            _esDefault = RegisterDelegateesDefault();
            MultiValueStorageMetadata.Widen(
                        PacketCompletionMetadata.meta.Columns, "PacketTemplateKeyFieldValue");
        }

        /// <summary>
        /// Creates the delegate dictionary and the singleton if absent, registers esDefault, and
        /// invokes it once so the provider map is cached before first use. Dictionary.Add throws
        /// ArgumentException if "esDefault" is already present, so this relies on running only
        /// once, as a static constructor does. The returned 0 is only stored in _esDefault.
        /// </summary>
        static int RegisterDelegateesDefault()
        {
            // This is only executed once per the life of the application
            lock (typeof(PacketCompletionMetadata))
            {
                if (PacketCompletionMetadata.mapDelegates == null)
                {
                    PacketCompletionMetadata.mapDelegates = new System.Collections.Generic.Dictionary<string, MapToMeta>();
                }

                if (PacketCompletionMetadata.meta == null)
                {
                    PacketCompletionMetadata.meta = new PacketCompletionMetadata();
                }

                MapToMeta mapMethod = new MapToMeta(PacketCompletionMetadata.meta.esDefault);
                mapDelegates.Add("esDefault", mapMethod);
                mapMethod("esDefault");
            }
            return 0;
        }
    }
}
