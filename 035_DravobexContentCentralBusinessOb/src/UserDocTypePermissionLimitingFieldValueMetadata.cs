/*
 * Describes the UserDocTypePermissionLimitingFieldValue table to EntitySpaces. It defines three
 * columns, a GUID key, a GUID UserId and a string FieldValue, plus a provider map with SQL Server
 * types, the table name and stored procedure names. The static constructor builds the single
 * instance, registers and runs the "esDefault" map method so the map is cached, and then sets
 * FieldValue's length to -1 through MultiValueStorageMetadata.Widen. Unlike the two document field
 * tables, no header columns are appended here.
 */
namespace Dravobex.ContentCentral.BusinessObjects {

    [System.Serializable]
    public class UserDocTypePermissionLimitingFieldValueMetadata : EntitySpaces.Core.esMetadata, EntitySpaces.Interfaces.IMetadata
    {

        #region Protected (Dynamic) Constructors

        /// <summary>
        /// Ordinals 0 to 2 follow the Add order. FieldValue starts at 560 characters, and only the
        /// static instance has that limit replaced.
        /// </summary>
        protected UserDocTypePermissionLimitingFieldValueMetadata()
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

            // UserId records no default and is not marked nullable.
            c = new EntitySpaces.Interfaces.esColumnMetadata(ColumnNames.UserId, 1, typeof(System.Guid), EntitySpaces.Interfaces.esSystemType.Guid);
            c.PropertyName = PropertyNames.UserId;
            c.NumericPrecision = 0;
            _columns.Add(c);

            c = new EntitySpaces.Interfaces.esColumnMetadata(ColumnNames.FieldValue, 2, typeof(System.String), EntitySpaces.Interfaces.esSystemType.String);
            c.PropertyName = PropertyNames.FieldValue;
            // Overwritten with -1 by Widen once the static constructor runs.
            c.CharacterMaxLength = 560;
            c.NumericPrecision = 0;
            c.HasDefault = true;
            c.Default = @"('')";
            _columns.Add(c);

        }
        #endregion

        /// <summary>
        /// Reaching this method runs the static constructor first, so the returned instance is
        /// already registered and widened.
        /// </summary>
        static public UserDocTypePermissionLimitingFieldValueMetadata Meta()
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
            public const string UserId = "UserId";
            public const string FieldValue = "FieldValue";
        }
        #endregion

        #region PropertyNames
        public class PropertyNames
        {
            public const string Id = "Id";
            public const string UserId = "UserId";
            public const string FieldValue = "FieldValue";
        }
        #endregion

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException for any name but "esDefault". The
        /// null check only covers a stored null delegate, which registration never adds.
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
        /// Maps to UserDocTypePermissionLimitingFieldValue
        /// </summary>
        private EntitySpaces.Interfaces.esProviderSpecificMetadata esDefault(string mapName)
        {
            // Registration passes "esDefault", so the map is built on the first call and returned
            // from the cache afterwards.
            if (!_providerMetadataMaps.ContainsKey(mapName))
            {
                // This local meta hides the static singleton field within this block.
                EntitySpaces.Interfaces.esProviderSpecificMetadata meta = new EntitySpaces.Interfaces.esProviderSpecificMetadata();


                meta.AddTypeMap("Id", new EntitySpaces.Interfaces.esTypeMap("uniqueidentifier", "System.Guid"));
                meta.AddTypeMap("UserId", new EntitySpaces.Interfaces.esTypeMap("uniqueidentifier", "System.Guid"));
                meta.AddTypeMap("FieldValue", new EntitySpaces.Interfaces.esTypeMap("nvarchar", "System.String"));


                meta.Source = "UserDocTypePermissionLimitingFieldValue";
                meta.Destination = "UserDocTypePermissionLimitingFieldValue";

                meta.spInsert = "proc_UserDocTypePermissionLimitingFieldValueInsert";
                meta.spUpdate = "proc_UserDocTypePermissionLimitingFieldValueUpdate";
                meta.spDelete = "proc_UserDocTypePermissionLimitingFieldValueDelete";
                meta.spLoadAll = "proc_UserDocTypePermissionLimitingFieldValueLoadAll";
                meta.spLoadByPrimaryKey = "proc_UserDocTypePermissionLimitingFieldValueLoadByPrimaryKey";

                _providerMetadataMaps["esDefault"] = meta;
            }

            return _providerMetadataMaps["esDefault"];
        }

        #endregion

        static private UserDocTypePermissionLimitingFieldValueMetadata meta;
        static protected System.Collections.Generic.Dictionary<string, MapToMeta> mapDelegates;
        static int _esDefault;

        /// <summary>
        /// Widen reads meta.Columns, so it must run after RegisterDelegateesDefault has created
        /// meta.
        /// </summary>
        static UserDocTypePermissionLimitingFieldValueMetadata()
        {
            _esDefault = RegisterDelegateesDefault();
            MultiValueStorageMetadata.Widen(
                        UserDocTypePermissionLimitingFieldValueMetadata.meta.Columns, "FieldValue");
        }

        /// <summary>
        /// Creates the dictionary and singleton if absent, registers esDefault and invokes it once
        /// so the provider map is cached. Dictionary.Add would throw on a second registration of
        /// the same key.
        /// </summary>
        static int RegisterDelegateesDefault()
        {
            // This is only executed once per the life of the application
            lock (typeof(UserDocTypePermissionLimitingFieldValueMetadata))
            {
                if (UserDocTypePermissionLimitingFieldValueMetadata.mapDelegates == null)
                {
                    UserDocTypePermissionLimitingFieldValueMetadata.mapDelegates = new System.Collections.Generic.Dictionary<string, MapToMeta>();
                }

                if (UserDocTypePermissionLimitingFieldValueMetadata.meta == null)
                {
                    UserDocTypePermissionLimitingFieldValueMetadata.meta = new UserDocTypePermissionLimitingFieldValueMetadata();
                }

                MapToMeta mapMethod = new MapToMeta(UserDocTypePermissionLimitingFieldValueMetadata.meta.esDefault);
                mapDelegates.Add("esDefault", mapMethod);
                mapMethod("esDefault");
            }
            return 0;
        }
    }
}
