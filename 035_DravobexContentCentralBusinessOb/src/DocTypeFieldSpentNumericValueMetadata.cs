/*
 * Describes the DocTypeFieldSpentNumericValue table to EntitySpaces: a Guid key, a Guid
 * DocTypeFieldId and a bigint SpentValue, together with their SQL Server type map, the table name
 * and the stored procedure names. When the type is initialized, the _esDefault initializer creates
 * the singleton, whose constructor builds the column list. It then registers the esDefault
 * builder, which caches the provider map. Meta() and GetProviderMetadata("esDefault") return these
 * objects, and the entity and query classes read their column names from ColumnNames.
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
	public class DocTypeFieldSpentNumericValueMetadata : esMetadata, IMetadata
	{
		/// <summary>
		/// Singleton returned by Meta(); it stays null until RegisterDelegateesDefault has run.
		/// </summary>
		private static DocTypeFieldSpentNumericValueMetadata meta;
		/// <summary>
		/// Holds the single "esDefault" builder after registration.
		/// </summary>
		protected static Dictionary<string, MapToMeta> mapDelegates;

		#region Protected Constructor

		protected DocTypeFieldSpentNumericValueMetadata()
		{	
			_columns = new esColumnMetadataCollection();

            esColumnMetadata c;

            // Primary key, given a new Guid by the database default (newid()) when no value is
            // supplied.
            c = new esColumnMetadata("Id", 0, typeof(System.Guid), esSystemType.Guid);
            c.PropertyName = "Id";
            c.IsInPrimaryKey = true;
            c.NumericPrecision = 0;
            c.HasDefault = true;
            c.Default = @"(newid())";
            _columns.Add(c);

            c = new esColumnMetadata("DocTypeFieldId", 1, typeof(System.Guid), esSystemType.Guid);
            c.PropertyName = "DocTypeFieldId";
            c.NumericPrecision = 0;
            _columns.Add(c);

            // Precision 19 is the digit count of a SQL bigint; the database default is zero.
            c = new esColumnMetadata("SpentValue", 2, typeof(System.Int64), esSystemType.Int64);
            c.PropertyName = "SpentValue";
            c.NumericPrecision = 19;
            c.HasDefault = true;
            c.Default = @"((0))";
            _columns.Add(c);

		}
		#endregion
		
		static public DocTypeFieldSpentNumericValueMetadata Meta()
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
		public class ColumnNames
		{ 
            /// <summary>
            /// Maps to DocTypeFieldSpentNumericValue.Id
            /// </summary>
            public const string Id = "Id";
            /// <summary>
            /// Maps to DocTypeFieldSpentNumericValue.DocTypeFieldId
            /// </summary>
            public const string DocTypeFieldId = "DocTypeFieldId";
            /// <summary>
            /// Maps to DocTypeFieldSpentNumericValue.SpentValue
            /// </summary>
            public const string SpentValue = "SpentValue";
		}
		#endregion	
	
		#region PropertyNames
		public class PropertyNames
		{
            /// <summary>
            /// Maps to DocTypeFieldSpentNumericValue.Id
            /// </summary>
            public const string Id = "Id";
            /// <summary>
            /// Maps to DocTypeFieldSpentNumericValue.DocTypeFieldId
            /// </summary>
            public const string DocTypeFieldId = "DocTypeFieldId";
            /// <summary>
            /// Maps to DocTypeFieldSpentNumericValue.SpentValue
            /// </summary>
            public const string SpentValue = "SpentValue";
		}
		#endregion
		
		/// <summary>
		/// Any map name other than "esDefault" makes the Dictionary indexer throw
		/// KeyNotFoundException before the null check is reached.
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
		/// Runs once, under a lock on the type, from the _esDefault initializer; a second run would
		/// make Add throw ArgumentException.
		/// </summary>
		private static int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(DocTypeFieldSpentNumericValueMetadata))
			{
                if (DocTypeFieldSpentNumericValueMetadata.mapDelegates == null)
				{
                    DocTypeFieldSpentNumericValueMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
                
                if (DocTypeFieldSpentNumericValueMetadata.meta == null)
                {
                    DocTypeFieldSpentNumericValueMetadata.meta = new DocTypeFieldSpentNumericValueMetadata();
                }
				
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				// Builds and caches the provider map during type initialization.
				mapMethod("esDefault");
			}
			return 0;
		}			
	
		/// <summary>
		/// Builds the map on the first "esDefault" call, then serves it from _providerMetadataMaps.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if (!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();

                
				// SpentValue maps to bigint and System.Int64, matching the column's
				// esSystemType.Int64.
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("DocTypeFieldId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("SpentValue", new esTypeMap("bigint", "System.Int64"));			
				
				
				meta.Source = "DocTypeFieldSpentNumericValue";
				meta.Destination = "DocTypeFieldSpentNumericValue";
				// Stored procedure names, including the load-by-key procedure used for stored
				// procedure loads.
				meta.spInsert = "proc_DocTypeFieldSpentNumericValueInsert";				
				meta.spUpdate = "proc_DocTypeFieldSpentNumericValueUpdate";		
				meta.spDelete = "proc_DocTypeFieldSpentNumericValueDelete";
				meta.spLoadAll = "proc_DocTypeFieldSpentNumericValueLoadAll";
				meta.spLoadByPrimaryKey = "proc_DocTypeFieldSpentNumericValueLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}
		#endregion
		
		/// <summary>
		/// Assigning this field runs registration; meta and mapDelegates are still null at that
		/// point.
		/// </summary>
		private static int _esDefault = RegisterDelegateesDefault();
	}
}
