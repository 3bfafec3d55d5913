/*
 * Describes the PostScanDocumentField table to EntitySpaces. The constructor defines eight base
 * columns, Id through LineItems, and a provider map gives their SQL Server types, the table name
 * and stored procedure names. The static constructor creates the single instance and registers and
 * runs the "esDefault" map method. It then calls two MultiValueStorageMetadata helpers: Widen sets
 * FieldText's length to -1, and AddSelectionHeader appends six nullable columns and adds their
 * type maps to the cached provider map. Both helpers depend on registration having run first, and
 * Meta() hands out the resulting instance.
 */
namespace Dravobex.ContentCentral.BusinessObjects {

    [System.Serializable]
    public class PostScanDocumentFieldMetadata : EntitySpaces.Core.esMetadata, EntitySpaces.Interfaces.IMetadata
    {

        #region Protected (Dynamic) Constructors

        /// <summary>
        /// Builds the eight base columns with ordinals 0 to 7 in insertion order. The six columns
        /// AddSelectionHeader appends later continue from ordinal 8, and only the static instance
        /// receives them along with the FieldText widening.
        /// </summary>
        protected PostScanDocumentFieldMetadata()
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

            // PostScanDocumentId and DocTypeFieldId record neither a default nor nullability.
            c = new EntitySpaces.Interfaces.esColumnMetadata(ColumnNames.PostScanDocumentId, 1, typeof(System.Guid), EntitySpaces.Interfaces.esSystemType.Guid);
            c.PropertyName = PropertyNames.PostScanDocumentId;
            c.NumericPrecision = 0;
            _columns.Add(c);

            c = new EntitySpaces.Interfaces.esColumnMetadata(ColumnNames.FieldText, 2, typeof(System.String), EntitySpaces.Interfaces.esSystemType.String);
            c.PropertyName = PropertyNames.FieldText;
            // Replaced with -1 by Widen in the static constructor.
            c.CharacterMaxLength = 256;
            c.NumericPrecision = 0;
            c.HasDefault = true;
            c.Default = @"('')";
            _columns.Add(c);

            c = new EntitySpaces.Interfaces.esColumnMetadata(ColumnNames.DocTypeFieldId, 3, typeof(System.Guid), EntitySpaces.Interfaces.esSystemType.Guid);
            c.PropertyName = PropertyNames.DocTypeFieldId;
            c.NumericPrecision = 0;
            _columns.Add(c);

            // Precision 38 with scale 8 allows up to 30 digits before the point and 8 after; the
            // recorded default is zero.
            c = new EntitySpaces.Interfaces.esColumnMetadata(ColumnNames.FieldNumeric, 4, typeof(System.Decimal), EntitySpaces.Interfaces.esSystemType.Decimal);
            c.PropertyName = PropertyNames.FieldNumeric;
            c.NumericPrecision = 38;
            c.NumericScale = 8;
            c.HasDefault = true;
            c.Default = @"((0))";
            _columns.Add(c);

            c = new EntitySpaces.Interfaces.esColumnMetadata(ColumnNames.FieldDate, 5, typeof(System.DateTime), EntitySpaces.Interfaces.esSystemType.DateTime);
            c.PropertyName = PropertyNames.FieldDate;
            c.NumericPrecision = 0;
            c.HasDefault = true;
            // The default is a fixed date literal rather than null, and the column is not marked
            // nullable.
            c.Default = @"('2000-01-01 00:00:00')";
            _columns.Add(c);

            c = new EntitySpaces.Interfaces.esColumnMetadata(ColumnNames.ModifiedUtc, 6, typeof(System.DateTime), EntitySpaces.Interfaces.esSystemType.DateTime);
            c.PropertyName = PropertyNames.ModifiedUtc;
            c.NumericPrecision = 0;
            c.HasDefault = true;
            c.Default = @"(getutcdate())";
            _columns.Add(c);

            c = new EntitySpaces.Interfaces.esColumnMetadata(ColumnNames.LineItems, 7, typeof(System.String), EntitySpaces.Interfaces.esSystemType.String);
            c.PropertyName = PropertyNames.LineItems;
            // This explicit length is not touched by Widen, which changes only FieldText.
            c.CharacterMaxLength = 1073741823;
            c.NumericPrecision = 0;
            // LineItems is the only nullable base column and has no recorded default.
            c.IsNullable = true;
            _columns.Add(c);

        }
        #endregion

        /// <summary>
        /// Accessing this method runs the static constructor first, so the instance returned is
        /// already registered, widened and extended with the six header columns.
        /// </summary>
        static public PostScanDocumentFieldMetadata Meta()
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
            public const string PostScanDocumentId = "PostScanDocumentId";
            public const string FieldText = "FieldText";
            public const string DocTypeFieldId = "DocTypeFieldId";
            public const string FieldNumeric = "FieldNumeric";
            public const string FieldDate = "FieldDate";
            public const string ModifiedUtc = "ModifiedUtc";
            public const string LineItems = "LineItems";
            /// <summary>
            /// ValueRepresentation through ValueDigest name the six columns AddSelectionHeader
            /// appends. They have no PropertyNames entries because Add sets each PropertyName to
            /// the column name itself.
            /// </summary>
            public const string ValueRepresentation = "ValueRepresentation";
            public const string ValueRevision = "ValueRevision";
            public const string ValueEntryCount = "ValueEntryCount";
            public const string ValueLiteralCount = "ValueLiteralCount";
            public const string HasRetainedLegacy = "HasRetainedLegacy";
            public const string ValueDigest = "ValueDigest";
        }
        #endregion

        #region PropertyNames
        public class PropertyNames
        {
            public const string Id = "Id";
            public const string PostScanDocumentId = "PostScanDocumentId";
            public const string FieldText = "FieldText";
            public const string DocTypeFieldId = "DocTypeFieldId";
            public const string FieldNumeric = "FieldNumeric";
            public const string FieldDate = "FieldDate";
            public const string ModifiedUtc = "ModifiedUtc";
            public const string LineItems = "LineItems";
        }
        #endregion

        /// <summary>
        /// The dictionary indexer throws for an unregistered name, so in practice only "esDefault"
        /// returns a map.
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
        /// Maps to PostScanDocumentField
        /// </summary>
        private EntitySpaces.Interfaces.esProviderSpecificMetadata esDefault(string mapName)
        {
            // Registration calls this with "esDefault", so the map is built once and every later
            // call returns the same cached object.
            if (!_providerMetadataMaps.ContainsKey(mapName))
            {
                // This local meta hides the static singleton field within this block.
                EntitySpaces.Interfaces.esProviderSpecificMetadata meta = new EntitySpaces.Interfaces.esProviderSpecificMetadata();


                meta.AddTypeMap("Id", new EntitySpaces.Interfaces.esTypeMap("uniqueidentifier", "System.Guid"));
                meta.AddTypeMap("PostScanDocumentId", new EntitySpaces.Interfaces.esTypeMap("uniqueidentifier", "System.Guid"));
                meta.AddTypeMap("FieldText", new EntitySpaces.Interfaces.esTypeMap("nvarchar", "System.String"));
                meta.AddTypeMap("DocTypeFieldId", new EntitySpaces.Interfaces.esTypeMap("uniqueidentifier", "System.Guid"));
                meta.AddTypeMap("FieldNumeric", new EntitySpaces.Interfaces.esTypeMap("decimal", "System.Decimal"));
                meta.AddTypeMap("FieldDate", new EntitySpaces.Interfaces.esTypeMap("datetime", "System.DateTime"));
                meta.AddTypeMap("ModifiedUtc", new EntitySpaces.Interfaces.esTypeMap("datetime", "System.DateTime"));
                // LineItems maps to SQL Server xml while its column metadata holds a string.
                meta.AddTypeMap("LineItems", new EntitySpaces.Interfaces.esTypeMap("xml", "System.String"));


                meta.Source = "PostScanDocumentField";
                meta.Destination = "PostScanDocumentField";

                meta.spInsert = "proc_PostScanDocumentFieldInsert";
                meta.spUpdate = "proc_PostScanDocumentFieldUpdate";
                meta.spDelete = "proc_PostScanDocumentFieldDelete";
                meta.spLoadAll = "proc_PostScanDocumentFieldLoadAll";
                meta.spLoadByPrimaryKey = "proc_PostScanDocumentFieldLoadByPrimaryKey";

                _providerMetadataMaps["esDefault"] = meta;
            }

            return _providerMetadataMaps["esDefault"];
        }

        #endregion

        static private PostScanDocumentFieldMetadata meta;
        static protected System.Collections.Generic.Dictionary<string, MapToMeta> mapDelegates;
        static int _esDefault;

        /// <summary>
        /// Widen and AddSelectionHeader need meta and the registered delegate, so both follow
        /// RegisterDelegateesDefault. GetProviderMetadata returns the cached map object, so the
        /// type maps AddSelectionHeader adds stay visible to every later
        /// GetProviderMetadata("esDefault") call.
        /// </summary>
        static PostScanDocumentFieldMetadata()
        {
            _esDefault = RegisterDelegateesDefault();
            MultiValueStorageMetadata.Widen(
                        PostScanDocumentFieldMetadata.meta.Columns, "FieldText");
            // Starting from 8 columns, the six new ones get ordinals 8 to 13, because Add uses
            // columns.Count as each ordinal.
            MultiValueStorageMetadata.AddSelectionHeader(
                        PostScanDocumentFieldMetadata.meta.Columns,
                        PostScanDocumentFieldMetadata.meta.GetProviderMetadata("esDefault"));
        }

        /// <summary>
        /// Creates the dictionary and singleton if absent, registers esDefault and runs it once to
        /// cache the provider map. A second run would throw on Dictionary.Add for the duplicate
        /// "esDefault" key.
        /// </summary>
        static int RegisterDelegateesDefault()
        {
            // This is only executed once per the life of the application
            lock (typeof(PostScanDocumentFieldMetadata))
            {
                if (PostScanDocumentFieldMetadata.mapDelegates == null)
                {
                    PostScanDocumentFieldMetadata.mapDelegates = new System.Collections.Generic.Dictionary<string, MapToMeta>();
                }

                if (PostScanDocumentFieldMetadata.meta == null)
                {
                    PostScanDocumentFieldMetadata.meta = new PostScanDocumentFieldMetadata();
                }

                MapToMeta mapMethod = new MapToMeta(PostScanDocumentFieldMetadata.meta.esDefault);
                mapDelegates.Add("esDefault", mapMethod);
                mapMethod("esDefault");
            }
            return 0;
        }
    }
}
