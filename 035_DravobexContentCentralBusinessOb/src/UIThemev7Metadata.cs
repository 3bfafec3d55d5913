/*
 * Describes the UIThemev7 table to EntitySpaces: a Guid key with a server default, plus Name and
 * Xml text columns that default to empty strings. Both text columns map to nvarchar, with
 * UIThemev7 as the table and proc_UIThemev7 procedures for writes and loads. The static
 * initializer creates the single instance, registers the esDefault map and runs it once to cache
 * the provider metadata. Meta() returns that instance for esUIThemev7Query and esUIThemev7, and
 * GetProviderMetadata looks maps up by name.
 */
namespace Dravobex.ContentCentral.BusinessObjects {
    using System;
    using System.Collections.Generic;

    using EntitySpaces.Core;
    using EntitySpaces.Interfaces;

    [Serializable]
    public class UIThemev7Metadata : esMetadata, IMetadata {
        /// <summary>
        /// Ordinals 0, 1 and 2 follow the order the columns are added. Only Id is in the primary
        /// key.
        /// </summary>
        protected UIThemev7Metadata() {
            _columns = new esColumnMetadataCollection();
            esColumnMetadata col;

            col = new esColumnMetadata(UIThemev7Metadata.ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
            col.PropertyName = UIThemev7Metadata.PropertyNames.Id;
            col.IsInPrimaryKey = true;
            col.NumericPrecision = 0;
            col.HasDefault = true;
            col.Default = @"(newid())";
            _columns.Add(col);
            col = new esColumnMetadata(UIThemev7Metadata.ColumnNames.Name, 1, typeof(System.String), esSystemType.String);
            col.PropertyName = UIThemev7Metadata.PropertyNames.Name;
            col.CharacterMaxLength = 50;
            col.NumericPrecision = 0;
            col.HasDefault = true;
            col.Default = @"('')";
            _columns.Add(col);
            col = new esColumnMetadata(UIThemev7Metadata.ColumnNames.Xml, 2, typeof(System.String), esSystemType.String);
            col.PropertyName = UIThemev7Metadata.PropertyNames.Xml;
            // Xml allows far more characters than Name's 50 and still maps to nvarchar in
            // esDefault.
            col.CharacterMaxLength = 1073741823;
            col.NumericPrecision = 0;
            col.HasDefault = true;
            col.Default = @"('')";
            _columns.Add(col);
        }

        static public UIThemev7Metadata Meta() {
            return meta;
        }

        public Guid DataID {
            get {
                return base._dataID;
            }
        }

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
        public class ColumnNames {
            public const string Id = "Id";
            public const string Name = "Name";
            public const string Xml = "Xml";
        }
        #endregion

        #region PropertyNames
        public class PropertyNames {
            public const string Id = "Id";
            public const string Name = "Name";
            public const string Xml = "Xml";
        }
        #endregion

        /// <summary>
        /// Throws KeyNotFoundException for any name other than the registered "esDefault".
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
        /// Runs once, during type initialization, through the _esDefault initializer. A second run
        /// would throw ArgumentException when adding "esDefault" again.
        /// </summary>
        static private int RegisterDelegateesDefault() {
            lock (typeof(UIThemev7Metadata)) {
                if (UIThemev7Metadata.mapDelegates == null) {
                    UIThemev7Metadata.mapDelegates = new Dictionary<string, MapToMeta>();
                }

                if (meta == null) {
                    meta = new UIThemev7Metadata();
                }

                MapToMeta mapMethod = new MapToMeta(meta.esDefault);
                mapDelegates.Add("esDefault", mapMethod);
                // Warm call that builds and caches the esDefault provider metadata before first
                // use.
                mapMethod("esDefault");
            }
            return 0;
        }

        /// <summary>
        /// The first call with "esDefault" builds the metadata and stores it. Later calls return
        /// the stored object.
        /// </summary>
        private esProviderSpecificMetadata esDefault(string mapName) {

            if (!_providerMetadataMaps.ContainsKey(mapName)) {
                esProviderSpecificMetadata base_Meta = new esProviderSpecificMetadata();

                base_Meta.AddTypeMap(UIThemev7Metadata.ColumnNames.Id, new esTypeMap("uniqueidentifier", "System.Guid"));
                base_Meta.AddTypeMap(UIThemev7Metadata.ColumnNames.Name, new esTypeMap("nvarchar", "System.String"));
                base_Meta.AddTypeMap(UIThemev7Metadata.ColumnNames.Xml, new esTypeMap("nvarchar", "System.String"));



                base_Meta.Source = "UIThemev7";
                base_Meta.Destination = "UIThemev7";

                base_Meta.spInsert = "proc_UIThemev7Insert";
                base_Meta.spUpdate = "proc_UIThemev7Update";
                base_Meta.spDelete = "proc_UIThemev7Delete";
                base_Meta.spLoadAll = "proc_UIThemev7LoadAll";
                base_Meta.spLoadByPrimaryKey = "proc_UIThemev7LoadByPrimaryKey";

                this._providerMetadataMaps["esDefault"] = base_Meta;
            }

            return this._providerMetadataMaps["esDefault"];
        }

        #endregion

        static private UIThemev7Metadata meta;
        static protected Dictionary<string, MapToMeta> mapDelegates;
        /// <summary>
        /// Runs after meta and mapDelegates are declared, and leaves both set once type
        /// initialization ends.
        /// </summary>
        static private int _esDefault = RegisterDelegateesDefault();
    }
}
