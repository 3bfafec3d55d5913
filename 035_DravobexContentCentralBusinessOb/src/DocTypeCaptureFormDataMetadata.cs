/*
 * Describes the DocTypeCaptureFormData table for EntitySpaces: a Guid key column and a byte-array
 * data column, plus a provider map that gives the table name, the SQL types and the five stored
 * procedures. The initializer of _esDefault calls RegisterDelegateesDefault when the type is
 * initialized. That call creates the shared instance returned by Meta(), stores its esDefault
 * delegate under "esDefault" and invokes it once to build and cache the map. GetProviderMetadata
 * then finds that delegate by name and returns the cached map.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class DocTypeCaptureFormDataMetadata : esMetadata, IMetadata
	{
		#region Protected Constructor
		protected DocTypeCaptureFormDataMetadata()
		{
			// Fills the inherited _columns that Columns returns; the second constructor argument
			// is each column's position in this collection, 0 for the key and 1 for the data.
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;

			c = new esColumnMetadata(DocTypeCaptureFormDataMetadata.ColumnNames.DocTypeCaptureFormId, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = DocTypeCaptureFormDataMetadata.PropertyNames.DocTypeCaptureFormId;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			// The key column has a database default expression, so it is flagged HasDefault and
			// the expression text is kept as given.
			c.HasDefault = true;
			c.Default = @"(newid())";
			_columns.Add(c);

			c = new esColumnMetadata(DocTypeCaptureFormDataMetadata.ColumnNames.ItemData, 1, typeof(System.Byte[]), esSystemType.ByteArray);
			c.PropertyName = DocTypeCaptureFormDataMetadata.PropertyNames.ItemData;
			// 2147483647 is Int32.MaxValue.
			c.CharacterMaxLength = 2147483647;
			c.NumericPrecision = 0;
			_columns.Add(c);
		}
		#endregion

		static public DocTypeCaptureFormDataMetadata Meta()
		{
			return meta;
		}

		#region ColumnNames
		public class ColumnNames
		{
            public const string DocTypeCaptureFormId = "DocTypeCaptureFormId";
            public const string ItemData = "ItemData";
		}
		#endregion
		
		#region PropertyNames
		public class PropertyNames
		{
            public const string DocTypeCaptureFormId = "DocTypeCaptureFormId";
            public const string ItemData = "ItemData";
		}
		#endregion

		#region Properties
		public Guid DataID
		{
			get { return base._dataID; }
		}
		
		public bool MultiProviderMode
		{
			get { return false; }
		}
		
		public esColumnMetadataCollection Columns
		{
			get	{ return base._columns; }
		}
        #endregion

		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			// Only "esDefault" is registered, so any other name makes the Dictionary indexer throw
			// KeyNotFoundException before the null test is reached.
			MapToMeta mapMethod = mapDelegates[mapName];

			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
		}

        #region Private Methods
        /// <summary>
        /// Its only caller is the static initializer of _esDefault, which the runtime runs once per
        /// application domain; a second call would throw ArgumentException from Dictionary.Add on
        /// the duplicate "esDefault" key.
        /// </summary>
        private static int RegisterDelegateesDefault()
        {
            // This is only executed once per the life of the application
            lock (typeof(DocTypeCaptureFormDataMetadata))
            {
                if (DocTypeCaptureFormDataMetadata.mapDelegates == null)
                {
                    DocTypeCaptureFormDataMetadata.mapDelegates = new System.Collections.Generic.Dictionary<string, esMetadata.MapToMeta>();
                }

                if (DocTypeCaptureFormDataMetadata.meta == null)
                {
                    DocTypeCaptureFormDataMetadata.meta = new DocTypeCaptureFormDataMetadata();
                }

                // The delegate is bound to the shared meta instance, so GetProviderMetadata on any
                // instance reads meta's map cache, not its own.
                MapToMeta mapMethod = new MapToMeta(meta.esDefault);
                mapDelegates.Add("esDefault", mapMethod);
                mapMethod("esDefault");
            }
            return 0;
        }

        private esProviderSpecificMetadata esDefault(string mapName)
        {
            if (_providerMetadataMaps.ContainsKey(mapName))
            {
                return _providerMetadataMaps[mapName];
            }

            esProviderSpecificMetadata meta = new esProviderSpecificMetadata();

            meta.AddTypeMap("DocTypeCaptureFormId", new esTypeMap("uniqueidentifier", "System.Guid"));
            meta.AddTypeMap("ItemData", new esTypeMap("varbinary", "System.Byte[]"));

            meta.Source = "DocTypeCaptureFormData";
            meta.Destination = "DocTypeCaptureFormData";
            meta.spInsert = "proc_DocTypeCaptureFormDataInsert";
            meta.spUpdate = "proc_DocTypeCaptureFormDataUpdate";
            meta.spDelete = "proc_DocTypeCaptureFormDataDelete";
            meta.spLoadAll = "proc_DocTypeCaptureFormDataLoadAll";
            meta.spLoadByPrimaryKey = "proc_DocTypeCaptureFormDataLoadByPrimaryKey";

            // The map is stored under "esDefault" whatever mapName is; the only registered key is
            // that same name, so the ContainsKey check above matches on every later call and
            // returns this same object.
            this._providerMetadataMaps["esDefault"] = meta;
            return this._providerMetadataMaps["esDefault"];
        }
        #endregion

        #region Static Variables
        static private DocTypeCaptureFormDataMetadata meta;
        static protected System.Collections.Generic.Dictionary<string, MapToMeta> mapDelegates;
        /// <summary>
        /// Exists so that its initializer runs registration during type initialization; the value 0
        /// is not read in this class.
        /// </summary>
        static int _esDefault = RegisterDelegateesDefault();
        #endregion
	}
}
