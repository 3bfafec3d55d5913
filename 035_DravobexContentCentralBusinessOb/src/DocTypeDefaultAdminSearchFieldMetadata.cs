/*
 * Describes the DocTypeDefaultAdminSearchField table for EntitySpaces: a Guid key, an int
 * FieldOrder and a Guid DocTypeFieldId, each with a SQL type in the provider map, alongside the
 * table name and its stored procedures. Type initialization runs RegisterDelegateesDefault through
 * the initializer of _esDefault. That creates the one instance that Meta() hands out, registers
 * its esDefault delegate under "esDefault" and calls it once, so the map is built before any
 * lookup. GetProviderMetadata returns that cached map by name.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class DocTypeDefaultAdminSearchFieldMetadata : esMetadata, IMetadata
	{
		#region Protected Constructor
		protected DocTypeDefaultAdminSearchFieldMetadata()
		{
			// The second esColumnMetadata argument is the column's position in this list: 0 for
			// Id, 1 for FieldOrder and 2 for DocTypeFieldId.
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;

			c = new esColumnMetadata(DocTypeDefaultAdminSearchFieldMetadata.ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = DocTypeDefaultAdminSearchFieldMetadata.PropertyNames.Id;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			// The key has a database default expression, so the metadata flags HasDefault and
			// keeps that expression text.
			c.HasDefault = true;
			c.Default = @"(newid())";
			_columns.Add(c);

			c = new esColumnMetadata(DocTypeDefaultAdminSearchFieldMetadata.ColumnNames.FieldOrder, 1, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = DocTypeDefaultAdminSearchFieldMetadata.PropertyNames.FieldOrder;
			// 10 is the number of decimal digits in Int32.MaxValue, 2147483647.
			c.NumericPrecision = 10;
			// FieldOrder also carries a database default, so a new row that omits it takes the
			// default expression given here.
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);

			// DocTypeFieldId has neither a key flag nor a default, so a row gets no value for it
			// unless one is set.
			c = new esColumnMetadata(DocTypeDefaultAdminSearchFieldMetadata.ColumnNames.DocTypeFieldId, 2, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = DocTypeDefaultAdminSearchFieldMetadata.PropertyNames.DocTypeFieldId;
			c.NumericPrecision = 0;
			_columns.Add(c);
		}
		#endregion

		static public DocTypeDefaultAdminSearchFieldMetadata Meta()
		{
			return meta;
		}

		#region ColumnNames
		public class ColumnNames
		{
            public const string Id = "Id";
            public const string FieldOrder = "FieldOrder";
            public const string DocTypeFieldId = "DocTypeFieldId";
		}
		#endregion
		
		#region PropertyNames
		public class PropertyNames
		{
            public const string Id = "Id";
            public const string FieldOrder = "FieldOrder";
            public const string DocTypeFieldId = "DocTypeFieldId";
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
			// Only "esDefault" is ever added, so another name makes the Dictionary indexer throw
			// KeyNotFoundException; the null branch is reached only for a stored null.
			MapToMeta mapMethod = mapDelegates[mapName];

			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
		}

        #region Private Methods
        /// <summary>
        /// Invoked from the static initializer of _esDefault, so it runs once per application
        /// domain; calling it again would make Dictionary.Add throw ArgumentException for the
        /// existing "esDefault" key.
        /// </summary>
        private static int RegisterDelegateesDefault()
        {
            // This is only executed once per the life of the application
            lock (typeof(DocTypeDefaultAdminSearchFieldMetadata))
            {
                if (DocTypeDefaultAdminSearchFieldMetadata.mapDelegates == null)
                {
                    DocTypeDefaultAdminSearchFieldMetadata.mapDelegates = new System.Collections.Generic.Dictionary<string, esMetadata.MapToMeta>();
                }

                if (DocTypeDefaultAdminSearchFieldMetadata.meta == null)
                {
                    DocTypeDefaultAdminSearchFieldMetadata.meta = new DocTypeDefaultAdminSearchFieldMetadata();
                }

                // Bound to the shared meta instance, so every instance's GetProviderMetadata reads
                // meta's cache.
                MapToMeta mapMethod = new MapToMeta(meta.esDefault);
                mapDelegates.Add("esDefault", mapMethod);
                mapMethod("esDefault");
            }
            return 0;
        }

        private esProviderSpecificMetadata esDefault(string mapName)
        {
            // Later calls for the same name return the map built on the first call instead of
            // creating a new one.
            if (_providerMetadataMaps.ContainsKey(mapName))
            {
                return _providerMetadataMaps[mapName];
            }

            esProviderSpecificMetadata meta = new esProviderSpecificMetadata();

            meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
            meta.AddTypeMap("FieldOrder", new esTypeMap("int", "System.Int32"));
            meta.AddTypeMap("DocTypeFieldId", new esTypeMap("uniqueidentifier", "System.Guid"));

            meta.Source = "DocTypeDefaultAdminSearchField";
            meta.Destination = "DocTypeDefaultAdminSearchField";
            meta.spInsert = "proc_DocTypeDefaultAdminSearchFieldInsert";
            meta.spUpdate = "proc_DocTypeDefaultAdminSearchFieldUpdate";
            meta.spDelete = "proc_DocTypeDefaultAdminSearchFieldDelete";
            meta.spLoadAll = "proc_DocTypeDefaultAdminSearchFieldLoadAll";
            meta.spLoadByPrimaryKey = "proc_DocTypeDefaultAdminSearchFieldLoadByPrimaryKey";

            // Stored under "esDefault" regardless of mapName; that is the only name registered, so
            // the cache check above finds it.
            this._providerMetadataMaps["esDefault"] = meta;
            return this._providerMetadataMaps["esDefault"];
        }
        #endregion

        #region Static Variables
        static private DocTypeDefaultAdminSearchFieldMetadata meta;
        static protected System.Collections.Generic.Dictionary<string, MapToMeta> mapDelegates;
        /// <summary>
        /// Its initializer is what triggers registration; the stored 0 is not read in this class.
        /// </summary>
        static int _esDefault = RegisterDelegateesDefault();
        #endregion
	}
}
