/*
 * Describes the SubscriptionAccount table to the EntitySpaces framework. The protected constructor
 * builds the column descriptions: ordinal, CLR type, length, nullability and server-side default.
 * The esDefault map adds SQL type names, the source and destination table, and the stored
 * procedures for insert, update, delete and both loads. The static initializer for _esDefault
 * creates the one shared instance and registers the esDefault map. It runs that map once so the
 * provider metadata is cached before any caller asks. Meta() hands out that instance, which
 * esSubscriptionAccountQuery uses, and GetProviderMetadata resolves a map name through the shared
 * delegate dictionary.
 */
namespace Dravobex.ContentCentral.BusinessObjects {
    using System;
    using System.Collections.Generic;

    using EntitySpaces.Core;
    using EntitySpaces.Interfaces;

    [Serializable]
    public class SubscriptionAccountMetadata : esMetadata, IMetadata {
        /// <summary>
        /// The second constructor argument is the column ordinal, which runs 0 to 16 in the same
        /// order as the Add calls. A new column placed in the middle means renumbering the ones
        /// after it. Columns with a database default set HasDefault and are left non-nullable. The
        /// billing columns and AdminUserId are nullable and have no default.
        /// </summary>
        protected SubscriptionAccountMetadata() {
            _columns = new esColumnMetadataCollection();
            esColumnMetadata col;

            // Id is the only column marked as part of the primary key, so key lookups and the
            // LoadByPrimaryKey procedure work from this one Guid.
            col = new esColumnMetadata(SubscriptionAccountMetadata.ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
            col.PropertyName = SubscriptionAccountMetadata.PropertyNames.Id;
            col.IsInPrimaryKey = true;
            col.NumericPrecision = 0;
            col.HasDefault = true;
            // The default is kept as SQL Server expression text, so a row inserted without an Id
            // gets a new GUID from the server's newid().
            col.Default = @"(newid())";
            _columns.Add(col);
            col = new esColumnMetadata(SubscriptionAccountMetadata.ColumnNames.Enabled, 1, typeof(System.Boolean), esSystemType.Boolean);
            col.PropertyName = SubscriptionAccountMetadata.PropertyNames.Enabled;
            col.NumericPrecision = 0;
            col.HasDefault = true;
            // For a bit column this default text means a new account starts with Enabled false
            // unless a value is supplied.
            col.Default = @"((0))";
            _columns.Add(col);
            col = new esColumnMetadata(SubscriptionAccountMetadata.ColumnNames.Email, 2, typeof(System.String), esSystemType.String);
            col.PropertyName = SubscriptionAccountMetadata.PropertyNames.Email;
            // Text lengths are in characters and differ per column. Email allows 100,
            // ZohoCrmAccountId and BusinessName 50, the contact names 25, Phone 21, and most
            // billing fields 30.
            col.CharacterMaxLength = 100;
            col.NumericPrecision = 0;
            col.HasDefault = true;
            // A non-nullable text column gets an empty-string server default, so an insert that
            // omits Email stores '' rather than failing.
            col.Default = @"('')";
            _columns.Add(col);
            col = new esColumnMetadata(SubscriptionAccountMetadata.ColumnNames.ZohoCrmAccountId, 3, typeof(System.String), esSystemType.String);
            col.PropertyName = SubscriptionAccountMetadata.PropertyNames.ZohoCrmAccountId;
            col.CharacterMaxLength = 50;
            col.NumericPrecision = 0;
            col.HasDefault = true;
            col.Default = @"('')";
            _columns.Add(col);
            col = new esColumnMetadata(SubscriptionAccountMetadata.ColumnNames.BusinessName, 4, typeof(System.String), esSystemType.String);
            col.PropertyName = SubscriptionAccountMetadata.PropertyNames.BusinessName;
            col.CharacterMaxLength = 50;
            col.NumericPrecision = 0;
            col.HasDefault = true;
            col.Default = @"('')";
            _columns.Add(col);
            col = new esColumnMetadata(SubscriptionAccountMetadata.ColumnNames.ContactFirstName, 5, typeof(System.String), esSystemType.String);
            col.PropertyName = SubscriptionAccountMetadata.PropertyNames.ContactFirstName;
            col.CharacterMaxLength = 25;
            col.NumericPrecision = 0;
            col.HasDefault = true;
            col.Default = @"('')";
            _columns.Add(col);
            col = new esColumnMetadata(SubscriptionAccountMetadata.ColumnNames.ContactLastName, 6, typeof(System.String), esSystemType.String);
            col.PropertyName = SubscriptionAccountMetadata.PropertyNames.ContactLastName;
            col.CharacterMaxLength = 25;
            col.NumericPrecision = 0;
            col.HasDefault = true;
            col.Default = @"('')";
            _columns.Add(col);
            col = new esColumnMetadata(SubscriptionAccountMetadata.ColumnNames.Phone, 7, typeof(System.String), esSystemType.String);
            col.PropertyName = SubscriptionAccountMetadata.PropertyNames.Phone;
            col.CharacterMaxLength = 21;
            col.NumericPrecision = 0;
            col.HasDefault = true;
            col.Default = @"('')";
            _columns.Add(col);
            col = new esColumnMetadata(SubscriptionAccountMetadata.ColumnNames.BillingAddress1, 8, typeof(System.String), esSystemType.String);
            col.PropertyName = SubscriptionAccountMetadata.PropertyNames.BillingAddress1;
            col.CharacterMaxLength = 30;
            col.NumericPrecision = 0;
            // From here on the columns are nullable with no default, so an omitted billing value
            // is stored as NULL rather than ''.
            col.IsNullable = true;
            _columns.Add(col);
            col = new esColumnMetadata(SubscriptionAccountMetadata.ColumnNames.BillingAddress2, 9, typeof(System.String), esSystemType.String);
            col.PropertyName = SubscriptionAccountMetadata.PropertyNames.BillingAddress2;
            col.CharacterMaxLength = 30;
            col.NumericPrecision = 0;
            col.IsNullable = true;
            _columns.Add(col);
            col = new esColumnMetadata(SubscriptionAccountMetadata.ColumnNames.BillingCity, 10, typeof(System.String), esSystemType.String);
            col.PropertyName = SubscriptionAccountMetadata.PropertyNames.BillingCity;
            col.CharacterMaxLength = 30;
            col.NumericPrecision = 0;
            col.IsNullable = true;
            _columns.Add(col);
            col = new esColumnMetadata(SubscriptionAccountMetadata.ColumnNames.BillingState, 11, typeof(System.String), esSystemType.String);
            col.PropertyName = SubscriptionAccountMetadata.PropertyNames.BillingState;
            col.CharacterMaxLength = 30;
            col.NumericPrecision = 0;
            col.IsNullable = true;
            _columns.Add(col);
            col = new esColumnMetadata(SubscriptionAccountMetadata.ColumnNames.BillingPostalCode, 12, typeof(System.String), esSystemType.String);
            col.PropertyName = SubscriptionAccountMetadata.PropertyNames.BillingPostalCode;
            col.CharacterMaxLength = 10;
            col.NumericPrecision = 0;
            col.IsNullable = true;
            _columns.Add(col);
            col = new esColumnMetadata(SubscriptionAccountMetadata.ColumnNames.BillingCountry, 13, typeof(System.String), esSystemType.String);
            col.PropertyName = SubscriptionAccountMetadata.PropertyNames.BillingCountry;
            // BillingCountry is limited to two characters, the shortest text column in the table.
            col.CharacterMaxLength = 2;
            col.NumericPrecision = 0;
            col.IsNullable = true;
            _columns.Add(col);
            col = new esColumnMetadata(SubscriptionAccountMetadata.ColumnNames.BillingCardholder, 14, typeof(System.String), esSystemType.String);
            col.PropertyName = SubscriptionAccountMetadata.PropertyNames.BillingCardholder;
            col.CharacterMaxLength = 30;
            col.NumericPrecision = 0;
            col.IsNullable = true;
            _columns.Add(col);
            col = new esColumnMetadata(SubscriptionAccountMetadata.ColumnNames.BillingCardLast4, 15, typeof(System.String), esSystemType.String);
            col.PropertyName = SubscriptionAccountMetadata.PropertyNames.BillingCardLast4;
            // BillingCardLast4 holds at most four characters.
            col.CharacterMaxLength = 4;
            col.NumericPrecision = 0;
            col.IsNullable = true;
            _columns.Add(col);
            // AdminUserId is a nullable Guid outside the key, so an account can exist with no
            // value here.
            col = new esColumnMetadata(SubscriptionAccountMetadata.ColumnNames.AdminUserId, 16, typeof(System.Guid), esSystemType.Guid);
            col.PropertyName = SubscriptionAccountMetadata.PropertyNames.AdminUserId;
            col.NumericPrecision = 0;
            col.IsNullable = true;
            _columns.Add(col);
        }

        /// <summary>
        /// Returns the instance built by RegisterDelegateesDefault during type initialization. By
        /// the time any caller runs this, it is set and its esDefault map is cached.
        /// </summary>
        static public SubscriptionAccountMetadata Meta() {
            return meta;
        }

        public Guid DataID {
            get {
                return base._dataID;
            }
        }

        /// <summary>
        /// Reports false. This class registers a single map, esDefault.
        /// </summary>
        public bool MultiProviderMode {
            get {
                return false;
            }
        }

        public esColumnMetadataCollection Columns {
            get {
                return base._columns;
            }
        }

        #region ColumnNames
        /// <summary>
        /// Database column names, used as keys in the column metadata, the type maps and the query
        /// items.
        /// </summary>
        public class ColumnNames {
            public const string Id = "Id";
            public const string Enabled = "Enabled";
            public const string Email = "Email";
            public const string ZohoCrmAccountId = "ZohoCrmAccountId";
            public const string BusinessName = "BusinessName";
            public const string ContactFirstName = "ContactFirstName";
            public const string ContactLastName = "ContactLastName";
            public const string Phone = "Phone";
            public const string BillingAddress1 = "BillingAddress1";
            public const string BillingAddress2 = "BillingAddress2";
            public const string BillingCity = "BillingCity";
            public const string BillingState = "BillingState";
            public const string BillingPostalCode = "BillingPostalCode";
            public const string BillingCountry = "BillingCountry";
            public const string BillingCardholder = "BillingCardholder";
            public const string BillingCardLast4 = "BillingCardLast4";
            public const string AdminUserId = "AdminUserId";
        }
        #endregion

        #region PropertyNames
        /// <summary>
        /// These strings match ColumnNames one for one, so the property name and column name of
        /// each field are the same text.
        /// </summary>
        public class PropertyNames {
            public const string Id = "Id";
            public const string Enabled = "Enabled";
            public const string Email = "Email";
            public const string ZohoCrmAccountId = "ZohoCrmAccountId";
            public const string BusinessName = "BusinessName";
            public const string ContactFirstName = "ContactFirstName";
            public const string ContactLastName = "ContactLastName";
            public const string Phone = "Phone";
            public const string BillingAddress1 = "BillingAddress1";
            public const string BillingAddress2 = "BillingAddress2";
            public const string BillingCity = "BillingCity";
            public const string BillingState = "BillingState";
            public const string BillingPostalCode = "BillingPostalCode";
            public const string BillingCountry = "BillingCountry";
            public const string BillingCardholder = "BillingCardholder";
            public const string BillingCardLast4 = "BillingCardLast4";
            public const string AdminUserId = "AdminUserId";
        }
        #endregion

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException for a name that was never registered.
        /// "esDefault" is the only name this class adds.
        /// </summary>
        public esProviderSpecificMetadata GetProviderMetadata(string mapName) {
            MapToMeta mapMethod = mapDelegates[mapName];

            if (mapMethod != null)
                return mapMethod(mapName);
            else
                return null;
        }

        #region MAP esDefault
        
        /// <summary>
        /// Runs under a lock on the type object. It creates the delegate dictionary and the shared
        /// instance if they are missing, then binds and registers the esDefault map. Adding
        /// "esDefault" again to the same dictionary would throw ArgumentException, so this must run
        /// only once, which the static field initializer ensures.
        /// </summary>
        static private int RegisterDelegateesDefault() {
            lock (typeof(SubscriptionAccountMetadata)) {
                if (SubscriptionAccountMetadata.mapDelegates == null) {
                    SubscriptionAccountMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
                }
            
                if (meta == null) {
                    meta = new SubscriptionAccountMetadata();
                }

                // The delegate is bound to the shared instance, so maps it caches live in that
                // instance's _providerMetadataMaps.
                MapToMeta mapMethod = new MapToMeta(meta.esDefault);
                mapDelegates.Add("esDefault", mapMethod);
                // Called once with its result discarded, so the provider metadata is built and
                // cached now rather than on the first query.
                mapMethod("esDefault");
            }
            return 0;
        }

        /// <summary>
        /// Called with "esDefault", the first call builds the provider metadata and stores it under
        /// that key. Later calls find the key and return the stored object.
        /// </summary>
        private esProviderSpecificMetadata esDefault(string mapName) {

            if (!_providerMetadataMaps.ContainsKey(mapName)) {
                esProviderSpecificMetadata base_Meta = new esProviderSpecificMetadata();

                // The first argument is the SQL Server type name and the second the CLR type. Each
                // pair must agree with the esSystemType given for the same column in the
                // constructor.
                base_Meta.AddTypeMap(SubscriptionAccountMetadata.ColumnNames.Id, new esTypeMap("uniqueidentifier", "System.Guid"));
                base_Meta.AddTypeMap(SubscriptionAccountMetadata.ColumnNames.Enabled, new esTypeMap("bit", "System.Boolean"));
                base_Meta.AddTypeMap(SubscriptionAccountMetadata.ColumnNames.Email, new esTypeMap("nvarchar", "System.String"));
                base_Meta.AddTypeMap(SubscriptionAccountMetadata.ColumnNames.ZohoCrmAccountId, new esTypeMap("nvarchar", "System.String"));
                base_Meta.AddTypeMap(SubscriptionAccountMetadata.ColumnNames.BusinessName, new esTypeMap("nvarchar", "System.String"));
                base_Meta.AddTypeMap(SubscriptionAccountMetadata.ColumnNames.ContactFirstName, new esTypeMap("nvarchar", "System.String"));
                base_Meta.AddTypeMap(SubscriptionAccountMetadata.ColumnNames.ContactLastName, new esTypeMap("nvarchar", "System.String"));
                base_Meta.AddTypeMap(SubscriptionAccountMetadata.ColumnNames.Phone, new esTypeMap("nvarchar", "System.String"));
                base_Meta.AddTypeMap(SubscriptionAccountMetadata.ColumnNames.BillingAddress1, new esTypeMap("nvarchar", "System.String"));
                base_Meta.AddTypeMap(SubscriptionAccountMetadata.ColumnNames.BillingAddress2, new esTypeMap("nvarchar", "System.String"));
                base_Meta.AddTypeMap(SubscriptionAccountMetadata.ColumnNames.BillingCity, new esTypeMap("nvarchar", "System.String"));
                base_Meta.AddTypeMap(SubscriptionAccountMetadata.ColumnNames.BillingState, new esTypeMap("nvarchar", "System.String"));
                base_Meta.AddTypeMap(SubscriptionAccountMetadata.ColumnNames.BillingPostalCode, new esTypeMap("nvarchar", "System.String"));
                base_Meta.AddTypeMap(SubscriptionAccountMetadata.ColumnNames.BillingCountry, new esTypeMap("nvarchar", "System.String"));
                base_Meta.AddTypeMap(SubscriptionAccountMetadata.ColumnNames.BillingCardholder, new esTypeMap("nvarchar", "System.String"));
                base_Meta.AddTypeMap(SubscriptionAccountMetadata.ColumnNames.BillingCardLast4, new esTypeMap("nvarchar", "System.String"));
                base_Meta.AddTypeMap(SubscriptionAccountMetadata.ColumnNames.AdminUserId, new esTypeMap("uniqueidentifier", "System.Guid"));


                
                // The same table name serves both reads and writes.
                base_Meta.Source = "SubscriptionAccount";
                base_Meta.Destination = "SubscriptionAccount";
                
                // These stored procedure names are used when the connection works through stored
                // procedures rather than dynamic SQL, as esUIThemev7 does with
                // es.spLoadByPrimaryKey.
                base_Meta.spInsert = "proc_SubscriptionAccountInsert";                
                base_Meta.spUpdate = "proc_SubscriptionAccountUpdate";        
                base_Meta.spDelete = "proc_SubscriptionAccountDelete";
                base_Meta.spLoadAll = "proc_SubscriptionAccountLoadAll";
                base_Meta.spLoadByPrimaryKey = "proc_SubscriptionAccountLoadByPrimaryKey";
                
                this._providerMetadataMaps["esDefault"] = base_Meta;
            }

            return this._providerMetadataMaps["esDefault"];
        }

        #endregion
        
        /// <summary>
        /// Has no initializer. It stays null until RegisterDelegateesDefault assigns it during type
        /// initialization.
        /// </summary>
        static private SubscriptionAccountMetadata meta;
        static protected Dictionary<string, MapToMeta> mapDelegates;
        /// <summary>
        /// Field initializers run in declaration order during type initialization, so this call
        /// runs after the two fields above exist. The returned 0 only gives the call a place to
        /// run.
        /// </summary>
        static private int _esDefault = RegisterDelegateesDefault();
    }
}
