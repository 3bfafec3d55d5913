/*
 * Describes the DocTypeFieldExternalLookupSelectItem table to the EntitySpaces framework: its
 * seven columns with their order, CLR types, key, lengths and SQL defaults, plus the SQL Server
 * type map, the table name and the stored procedure names. A static field initializer runs the
 * registration method once, when the type is initialized. That method creates the single instance,
 * whose constructor fills the column collection, then registers the esDefault map builder and runs
 * it straight away. Callers reach the instance through Meta() and the provider map through
 * GetProviderMetadata("esDefault"), which returns the map cached in _providerMetadataMaps.
 */
#region USING DIRECTIVES

using System;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

using Dravobex.ContentCentral.BusinessObjects;

#endregion

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class DocTypeFieldExternalLookupSelectItemMetadata : esMetadata, IMetadata
	{
		/// <summary>
		/// Single shared instance, created inside RegisterDelegateesDefault; Meta() returns it, and
		/// it is null until that registration has run.
		/// </summary>
		private static DocTypeFieldExternalLookupSelectItemMetadata meta;
		/// <summary>
		/// Maps a map name to its builder delegate; after registration it holds only "esDefault",
		/// which is the only key GetProviderMetadata can resolve.
		/// </summary>
		protected static Dictionary<string, MapToMeta> mapDelegates;

		#region Protected Constructor

		/// <summary>
		/// Protected, so the instance comes from the static registration; the ordinal passed to
		/// each esColumnMetadata, 0 through 6, matches the order in which the column is added.
		/// </summary>
		protected DocTypeFieldExternalLookupSelectItemMetadata()
		{	
			_columns = new esColumnMetadataCollection();

            esColumnMetadata c;

            // Primary key; HasDefault with (newid()) records that the database generates a new
            // Guid when none is supplied.
            c = new esColumnMetadata("Id", 0, typeof(System.Guid), esSystemType.Guid);
            c.PropertyName = "Id";
            c.IsInPrimaryKey = true;
            c.NumericPrecision = 0;
            c.HasDefault = true;
            c.Default = @"(newid())";
            _columns.Add(c);

            c = new esColumnMetadata("DocTypeFieldExternalLookupId", 1, typeof(System.Guid), esSystemType.Guid);
            c.PropertyName = "DocTypeFieldExternalLookupId";
            c.NumericPrecision = 0;
            _columns.Add(c);

            c = new esColumnMetadata("DestinationDocTypeFieldId", 2, typeof(System.Guid), esSystemType.Guid);
            c.PropertyName = "DestinationDocTypeFieldId";
            c.NumericPrecision = 0;
            _columns.Add(c);

            // Capped at 128 characters; the database default is an empty string.
            c = new esColumnMetadata("ExternalValueColumn", 3, typeof(System.String), esSystemType.String);
            c.PropertyName = "ExternalValueColumn";
            c.CharacterMaxLength = 128;
            c.NumericPrecision = 0;
            c.HasDefault = true;
            c.Default = @"('')";
            _columns.Add(c);

            // Precision 10 is the digit count of a SQL int; the database default is zero.
            c = new esColumnMetadata("ItemOrder", 4, typeof(System.Int32), esSystemType.Int32);
            c.PropertyName = "ItemOrder";
            c.NumericPrecision = 10;
            c.HasDefault = true;
            c.Default = @"((0))";
            _columns.Add(c);

            // Capped at 50 characters and given no default here.
            c = new esColumnMetadata("Type", 5, typeof(System.String), esSystemType.String);
            c.PropertyName = "Type";
            c.CharacterMaxLength = 50;
            c.NumericPrecision = 0;
            _columns.Add(c);

            // The only column marked IsNullable in this list; capped at 256 characters.
            c = new esColumnMetadata("StaticValue", 6, typeof(System.String), esSystemType.String);
            c.PropertyName = "StaticValue";
            c.CharacterMaxLength = 256;
            c.NumericPrecision = 0;
            c.IsNullable = true;
            _columns.Add(c);

		}
		#endregion
		
		static public DocTypeFieldExternalLookupSelectItemMetadata Meta()
		{
			return meta;
		}	
		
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

		#region ColumnNames
		/// <summary>
		/// Column name constants, identical to PropertyNames because every column maps to a
		/// property of the same name.
		/// </summary>
		public class ColumnNames
		{ 
            /// <summary>
            /// Maps to DocTypeFieldExternalLookupSelectItem.Id
            /// </summary>
            public const string Id = "Id";
            /// <summary>
            /// Maps to DocTypeFieldExternalLookupSelectItem.DocTypeFieldExternalLookupId
            /// </summary>
            public const string DocTypeFieldExternalLookupId = "DocTypeFieldExternalLookupId";
            /// <summary>
            /// Maps to DocTypeFieldExternalLookupSelectItem.DestinationDocTypeFieldId
            /// </summary>
            public const string DestinationDocTypeFieldId = "DestinationDocTypeFieldId";
            /// <summary>
            /// Maps to DocTypeFieldExternalLookupSelectItem.ExternalValueColumn
            /// </summary>
            public const string ExternalValueColumn = "ExternalValueColumn";
            /// <summary>
            /// Maps to DocTypeFieldExternalLookupSelectItem.ItemOrder
            /// </summary>
            public const string ItemOrder = "ItemOrder";
            /// <summary>
            /// Maps to DocTypeFieldExternalLookupSelectItem.Type
            /// </summary>
            public const string Type = "Type";
            /// <summary>
            /// Maps to DocTypeFieldExternalLookupSelectItem.StaticValue
            /// </summary>
            public const string StaticValue = "StaticValue";
		}
		#endregion	
	
		#region PropertyNames
		public class PropertyNames
		{
            /// <summary>
            /// Maps to DocTypeFieldExternalLookupSelectItem.Id
            /// </summary>
            public const string Id = "Id";
            /// <summary>
            /// Maps to DocTypeFieldExternalLookupSelectItem.DocTypeFieldExternalLookupId
            /// </summary>
            public const string DocTypeFieldExternalLookupId = "DocTypeFieldExternalLookupId";
            /// <summary>
            /// Maps to DocTypeFieldExternalLookupSelectItem.DestinationDocTypeFieldId
            /// </summary>
            public const string DestinationDocTypeFieldId = "DestinationDocTypeFieldId";
            /// <summary>
            /// Maps to DocTypeFieldExternalLookupSelectItem.ExternalValueColumn
            /// </summary>
            public const string ExternalValueColumn = "ExternalValueColumn";
            /// <summary>
            /// Maps to DocTypeFieldExternalLookupSelectItem.ItemOrder
            /// </summary>
            public const string ItemOrder = "ItemOrder";
            /// <summary>
            /// Maps to DocTypeFieldExternalLookupSelectItem.Type
            /// </summary>
            public const string Type = "Type";
            /// <summary>
            /// Maps to DocTypeFieldExternalLookupSelectItem.StaticValue
            /// </summary>
            public const string StaticValue = "StaticValue";
		}
		#endregion
		
		/// <summary>
		/// Looks up the delegate by map name and runs it. The Dictionary indexer throws
		/// KeyNotFoundException for any name other than "esDefault", so the null branch is reached
		/// only if a null delegate was stored.
		/// </summary>
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			MapToMeta mapDelegate = mapDelegates[mapName];

            if (mapDelegate != null)
                return mapDelegate(mapName);
            else
                return null;
		}

		#region MAP esDefault
		
		/// <summary>
		/// Called once, from the _esDefault initializer; Add would throw ArgumentException if
		/// "esDefault" were registered a second time.
		/// </summary>
		private static int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(DocTypeFieldExternalLookupSelectItemMetadata))
			{
                // These statics have no initializers of their own, so they are still null here and
                // are created on this first run.
                if (DocTypeFieldExternalLookupSelectItemMetadata.mapDelegates == null)
				{
                    DocTypeFieldExternalLookupSelectItemMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
                
                if (DocTypeFieldExternalLookupSelectItemMetadata.meta == null)
                {
                    DocTypeFieldExternalLookupSelectItemMetadata.meta = new DocTypeFieldExternalLookupSelectItemMetadata();
                }
				
				// Binds the delegate to the singleton so that esDefault fills that instance's
				// cache.
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				// Running the builder now means the provider map is built during type
				// initialization, not on the first lookup.
				mapMethod("esDefault");
			}
			// The return value exists only so the call can serve as a static field initializer.
			return 0;
		}			
	
		/// <summary>
		/// On the first call with "esDefault" it builds the provider map and caches it under that
		/// key; later calls return the cached object without rebuilding it.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if (!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();

                
				// Pairs each column with its SQL Server type and its CLR type, for example
				// ItemOrder with int and System.Int32.
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("DocTypeFieldExternalLookupId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("DestinationDocTypeFieldId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("ExternalValueColumn", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("ItemOrder", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("Type", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("StaticValue", new esTypeMap("nvarchar", "System.String"));			
				
				
				// Reads and writes both go to the same table.
				meta.Source = "DocTypeFieldExternalLookupSelectItem";
				meta.Destination = "DocTypeFieldExternalLookupSelectItem";
				// Names of the stored procedures for insert, update, delete, load-all and
				// load-by-primary-key.
				meta.spInsert = "proc_DocTypeFieldExternalLookupSelectItemInsert";				
				meta.spUpdate = "proc_DocTypeFieldExternalLookupSelectItemUpdate";		
				meta.spDelete = "proc_DocTypeFieldExternalLookupSelectItemDelete";
				meta.spLoadAll = "proc_DocTypeFieldExternalLookupSelectItemLoadAll";
				meta.spLoadByPrimaryKey = "proc_DocTypeFieldExternalLookupSelectItemLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}
		#endregion
		
		/// <summary>
		/// Static initializer that triggers registration; meta and mapDelegates still hold their
		/// default null values when it runs, so the null checks above create both.
		/// </summary>
		private static int _esDefault = RegisterDelegateesDefault();
	}
}
