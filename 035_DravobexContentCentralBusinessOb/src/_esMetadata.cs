/*
 * Holds MultiValueStorageMetadata, the helper that table metadata classes call from their static
 * constructors, and the metadata for the DocumentField table. Widen sets one named column's
 * CharacterMaxLength to -1. AddSelectionHeader appends six nullable columns to a column list and
 * registers each one's SQL type in a provider map, skipping names already present.
 * DocumentFieldMetadata defines eleven columns, including two computed hash columns, builds its
 * "esDefault" provider map, and in its static constructor widens IndexFieldText and then appends
 * the six header columns. The helpers change the shared metadata objects in place and must be
 * called after the owning class has created its instance and cached its provider map.
 */
namespace Dravobex.ContentCentral.BusinessObjects {

    /// <summary>
    /// Holds no state of its own; every call mutates the column collection and provider map passed
    /// in.
    /// </summary>
    internal static class MultiValueStorageMetadata {
        /// <summary>
        /// Sets the limit to -1 on the column found by name. Unlike Add, it does not check the
        /// lookup result, so the name must exist in the collection. Calling it again for the same
        /// column leaves -1 unchanged.
        /// </summary>
        internal static void Widen(
                    EntitySpaces.Interfaces.esColumnMetadataCollection columns,
                    string name) {
            columns.FindByColumnName(name).CharacterMaxLength = -1;
        }

        /// <summary>
        /// Appends six columns in a fixed order, each with a matching type map. Each one is skipped
        /// when its name already exists, so a second call on the same collection adds nothing. With
        /// 11 existing columns, the new ones receive ordinals 11 through 16.
        /// </summary>
        internal static void AddSelectionHeader(
                    EntitySpaces.Interfaces.esColumnMetadataCollection columns,
                    EntitySpaces.Interfaces.esProviderSpecificMetadata provider) {
            Add(columns, provider, "ValueRepresentation",
                typeof(byte), EntitySpaces.Interfaces.esSystemType.Byte, "tinyint", "System.Byte");
            Add(columns, provider, "ValueRevision",
                typeof(System.Guid), EntitySpaces.Interfaces.esSystemType.Guid,
                "uniqueidentifier", "System.Guid");
            Add(columns, provider, "ValueEntryCount",
                typeof(int), EntitySpaces.Interfaces.esSystemType.Int32, "int", "System.Int32");
            Add(columns, provider, "ValueLiteralCount",
                typeof(int), EntitySpaces.Interfaces.esSystemType.Int32, "int", "System.Int32");
            Add(columns, provider, "HasRetainedLegacy",
                typeof(bool), EntitySpaces.Interfaces.esSystemType.Boolean, "bit", "System.Boolean");
            Add(columns, provider, "ValueDigest",
                typeof(byte[]), EntitySpaces.Interfaces.esSystemType.ByteArray, "binary", "System.Byte[]");
        }

        /// <summary>
        /// Builds one nullable column whose property name equals its column name, with ordinal
        /// columns.Count so it lands after every existing column.
        /// </summary>
        private static void Add(
                    EntitySpaces.Interfaces.esColumnMetadataCollection columns,
                    EntitySpaces.Interfaces.esProviderSpecificMetadata provider,
                    string name, System.Type type,
                    EntitySpaces.Interfaces.esSystemType systemType,
                    string sqlType, string clrType) {
            // This early return also skips AddTypeMap, so an existing column keeps whatever
            // provider mapping it already had.
            if (columns.FindByColumnName(name) != null) return;
            var column = new EntitySpaces.Interfaces.esColumnMetadata(
                        name, columns.Count, type, systemType) {
                PropertyName = name, IsNullable = true,
            };
            // ValueDigest, mapped to SQL binary, is the only header column given a length, 32. The
            // other five get none.
            if (type == typeof(byte[])) column.CharacterMaxLength = 32;
            columns.Add(column);
            provider.AddTypeMap(name, new EntitySpaces.Interfaces.esTypeMap(sqlType, clrType));
        }
    }

    [System.Serializable]
    public class DocumentFieldMetadata : EntitySpaces.Core.esMetadata, EntitySpaces.Interfaces.IMetadata
    {

        #region Protected (Dynamic) Constructors

        /// <summary>
        /// Builds eleven columns with ordinals 0 to 10 in insertion order; AddSelectionHeader later
        /// continues at ordinal 11.
        /// </summary>
        protected DocumentFieldMetadata()
        {
            _columns = new EntitySpaces.Interfaces.esColumnMetadataCollection();
            EntitySpaces.Interfaces.esColumnMetadata c;


            c = new EntitySpaces.Interfaces.esColumnMetadata(ColumnNames.Id, 0, typeof(System.Guid), EntitySpaces.Interfaces.esSystemType.Guid);
            c.PropertyName = PropertyNames.Id;
            c.IsInPrimaryKey = true;
            c.NumericPrecision = 0;
            c.HasDefault = true;
            c.Default = @"(newid())";
            _columns.Add(c);

            c = new EntitySpaces.Interfaces.esColumnMetadata(ColumnNames.DocumentId, 1, typeof(System.Guid), EntitySpaces.Interfaces.esSystemType.Guid);
            c.PropertyName = PropertyNames.DocumentId;
            c.NumericPrecision = 0;
            _columns.Add(c);

            c = new EntitySpaces.Interfaces.esColumnMetadata(ColumnNames.IndexFieldText, 2, typeof(string), EntitySpaces.Interfaces.esSystemType.String);
            c.PropertyName = PropertyNames.IndexFieldText;
            // The 560 limit is replaced with -1 by Widen in the static constructor.
            c.CharacterMaxLength = 560;
            c.NumericPrecision = 0;
            c.HasDefault = true;
            c.Default = @"('')";
            _columns.Add(c);

            // No length is set for MemoFieldText, unlike IndexFieldText.
            c = new EntitySpaces.Interfaces.esColumnMetadata(ColumnNames.MemoFieldText, 3, typeof(string), EntitySpaces.Interfaces.esSystemType.String);
            c.PropertyName = PropertyNames.MemoFieldText;
            c.NumericPrecision = 0;
            c.HasDefault = true;
            c.Default = @"('')";
            _columns.Add(c);

            c = new EntitySpaces.Interfaces.esColumnMetadata(ColumnNames.DocTypeFieldId, 4, typeof(System.Guid), EntitySpaces.Interfaces.esSystemType.Guid);
            c.PropertyName = PropertyNames.DocTypeFieldId;
            c.NumericPrecision = 0;
            _columns.Add(c);

            c = new EntitySpaces.Interfaces.esColumnMetadata(ColumnNames.IndexFieldNumeric, 5, typeof(System.Decimal), EntitySpaces.Interfaces.esSystemType.Decimal);
            c.PropertyName = PropertyNames.IndexFieldNumeric;
            c.NumericPrecision = 38;
            c.NumericScale = 8;
            c.HasDefault = true;
            c.Default = @"((0))";
            _columns.Add(c);

            c = new EntitySpaces.Interfaces.esColumnMetadata(ColumnNames.IndexFieldDate, 6, typeof(System.DateTime), EntitySpaces.Interfaces.esSystemType.DateTime);
            c.PropertyName = PropertyNames.IndexFieldDate;
            c.NumericPrecision = 0;
            c.HasDefault = true;
            // The default is a fixed date literal, and IndexFieldDate is not marked nullable.
            c.Default = @"('2000-01-01')";
            _columns.Add(c);

            c = new EntitySpaces.Interfaces.esColumnMetadata(ColumnNames.ModifiedUtc, 7, typeof(System.DateTime), EntitySpaces.Interfaces.esSystemType.DateTime);
            c.PropertyName = PropertyNames.ModifiedUtc;
            c.NumericPrecision = 0;
            c.HasDefault = true;
            c.Default = @"(getutcdate())";
            _columns.Add(c);

            // Nullable, with no length or default recorded; the provider map types it as xml.
            c = new EntitySpaces.Interfaces.esColumnMetadata(ColumnNames.LineItems, 8, typeof(System.String), EntitySpaces.Interfaces.esSystemType.String);
            c.PropertyName = PropertyNames.LineItems;
            c.NumericPrecision = 0;
            c.IsNullable = true;
            _columns.Add(c);

            // Both hash columns are flagged IsComputed and nullable. Precision 10 fits a 32-bit
            // int, whose largest value, 2147483647, has ten digits.
            c = new EntitySpaces.Interfaces.esColumnMetadata(ColumnNames.IndexFieldTextHash, 9, typeof(System.Int32), EntitySpaces.Interfaces.esSystemType.Int32);
            c.PropertyName = PropertyNames.IndexFieldTextHash;
            c.NumericPrecision = 10;
            c.IsNullable = true;
            c.IsComputed = true;
            _columns.Add(c);

            c = new EntitySpaces.Interfaces.esColumnMetadata(ColumnNames.MemoFieldTextHash, 10, typeof(System.Int32), EntitySpaces.Interfaces.esSystemType.Int32);
            c.PropertyName = PropertyNames.MemoFieldTextHash;
            c.NumericPrecision = 10;
            c.IsNullable = true;
            c.IsComputed = true;
            _columns.Add(c);

        }
        #endregion

        /// <summary>
        /// Accessing this method runs the static constructor first, so the instance is already
        /// widened and carries the six header columns.
        /// </summary>
        static public DocumentFieldMetadata Meta()
        {
            return meta;
        }

        public System.Guid DataID
        {
            get { return base._dataID; }
        }

        public bool MultiProviderMode
        {
            // Always false; only the "esDefault" map is ever registered.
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
            public const string DocumentId = "DocumentId";
            public const string IndexFieldText = "IndexFieldText";
            public const string MemoFieldText = "MemoFieldText";
            public const string DocTypeFieldId = "DocTypeFieldId";
            public const string IndexFieldNumeric = "IndexFieldNumeric";
            public const string IndexFieldDate = "IndexFieldDate";
            public const string ModifiedUtc = "ModifiedUtc";
            public const string LineItems = "LineItems";
            public const string IndexFieldTextHash = "IndexFieldTextHash";
            public const string MemoFieldTextHash = "MemoFieldTextHash";
            /// <summary>
            /// ValueRepresentation and ValueRevision name columns appended by AddSelectionHeader
            /// rather than by the constructor, so they have no PropertyNames entries.
            /// </summary>
            public const string ValueRepresentation = "ValueRepresentation";
            public const string ValueRevision = "ValueRevision";
            public const string IndexFieldTextEqualityChecksum = "IndexFieldTextEqualityChecksum";
            public const string MemoFieldTextEqualityChecksum = "MemoFieldTextEqualityChecksum";
        }
        #endregion

        #region PropertyNames
        public class PropertyNames
        {
            public const string Id = "Id";
            public const string DocumentId = "DocumentId";
            public const string IndexFieldText = "IndexFieldText";
            public const string MemoFieldText = "MemoFieldText";
            public const string DocTypeFieldId = "DocTypeFieldId";
            public const string IndexFieldNumeric = "IndexFieldNumeric";
            public const string IndexFieldDate = "IndexFieldDate";
            public const string ModifiedUtc = "ModifiedUtc";
            public const string LineItems = "LineItems";
            public const string IndexFieldTextHash = "IndexFieldTextHash";
            public const string MemoFieldTextHash = "MemoFieldTextHash";
        }
        #endregion

        /// <summary>
        /// The dictionary indexer throws for any unregistered name, so only "esDefault" yields a
        /// map.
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
        /// Maps to DocumentField
        /// </summary>
        private EntitySpaces.Interfaces.esProviderSpecificMetadata esDefault(string mapName)
        {
            // Registration passes "esDefault", so the map is built once and then returned from the
            // per-instance cache.
            if (!_providerMetadataMaps.ContainsKey(mapName))
            {
                // This local meta hides the static singleton field within this block.
                EntitySpaces.Interfaces.esProviderSpecificMetadata meta = new EntitySpaces.Interfaces.esProviderSpecificMetadata();


                meta.AddTypeMap("Id", new EntitySpaces.Interfaces.esTypeMap("uniqueidentifier", "System.Guid"));
                meta.AddTypeMap("DocumentId", new EntitySpaces.Interfaces.esTypeMap("uniqueidentifier", "System.Guid"));
                meta.AddTypeMap("IndexFieldText", new EntitySpaces.Interfaces.esTypeMap("nvarchar", "System.String"));
                meta.AddTypeMap("MemoFieldText", new EntitySpaces.Interfaces.esTypeMap("nvarchar", "System.String"));
                meta.AddTypeMap("DocTypeFieldId", new EntitySpaces.Interfaces.esTypeMap("uniqueidentifier", "System.Guid"));
                meta.AddTypeMap("IndexFieldNumeric", new EntitySpaces.Interfaces.esTypeMap("decimal", "System.Decimal"));
                meta.AddTypeMap("IndexFieldDate", new EntitySpaces.Interfaces.esTypeMap("datetime", "System.DateTime"));
                meta.AddTypeMap("ModifiedUtc", new EntitySpaces.Interfaces.esTypeMap("datetime", "System.DateTime"));
                // LineItems maps to SQL Server xml while its column metadata holds a string.
                meta.AddTypeMap("LineItems", new EntitySpaces.Interfaces.esTypeMap("xml", "System.String"));
                // The two computed hash columns map to SQL int.
                meta.AddTypeMap("IndexFieldTextHash", new EntitySpaces.Interfaces.esTypeMap("int", "System.Int32"));
                meta.AddTypeMap("MemoFieldTextHash", new EntitySpaces.Interfaces.esTypeMap("int", "System.Int32"));


                meta.Source = "DocumentField";
                meta.Destination = "DocumentField";

                meta.spInsert = "proc_DocumentFieldInsert";
                meta.spUpdate = "proc_DocumentFieldUpdate";
                meta.spDelete = "proc_DocumentFieldDelete";
                meta.spLoadAll = "proc_DocumentFieldLoadAll";
                meta.spLoadByPrimaryKey = "proc_DocumentFieldLoadByPrimaryKey";

                _providerMetadataMaps["esDefault"] = meta;
            }

            return _providerMetadataMaps["esDefault"];
        }

        #endregion

        static private DocumentFieldMetadata meta;
        static protected System.Collections.Generic.Dictionary<string, MapToMeta> mapDelegates;
        static int _esDefault;

        /// <summary>
        /// Widen and AddSelectionHeader use meta and GetProviderMetadata, so both must follow
        /// RegisterDelegateesDefault. AddSelectionHeader writes into the cached provider map, so
        /// later GetProviderMetadata("esDefault") calls see the six added type maps.
        /// </summary>
        static DocumentFieldMetadata()
        {
            _esDefault = RegisterDelegateesDefault();
            MultiValueStorageMetadata.Widen(
                        DocumentFieldMetadata.meta.Columns, "IndexFieldText");
            MultiValueStorageMetadata.AddSelectionHeader(
                        DocumentFieldMetadata.meta.Columns,
                        DocumentFieldMetadata.meta.GetProviderMetadata("esDefault"));
        }

        /// <summary>
        /// Creates the dictionary and singleton if absent, registers esDefault and invokes it once
        /// to cache the provider map. Dictionary.Add would throw if "esDefault" were registered
        /// twice.
        /// </summary>
        static int RegisterDelegateesDefault()
        {
            // This is only executed once per the life of the application
            lock (typeof(DocumentFieldMetadata))
            {
                if (DocumentFieldMetadata.mapDelegates == null)
                {
                    DocumentFieldMetadata.mapDelegates = new System.Collections.Generic.Dictionary<string, MapToMeta>();
                }

                if (DocumentFieldMetadata.meta == null)
                {
                    DocumentFieldMetadata.meta = new DocumentFieldMetadata();
                }

                MapToMeta mapMethod = new MapToMeta(DocumentFieldMetadata.meta.esDefault);
                mapDelegates.Add("esDefault", mapMethod);
                mapMethod("esDefault");
            }
            return 0;
        }
    }
}
