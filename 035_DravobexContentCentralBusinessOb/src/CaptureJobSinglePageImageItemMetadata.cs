/*
 * Describes one database table to the EntitySpaces runtime: twelve columns with their CLR types,
 * key, nullability and server defaults, plus a provider map naming the table and its stored
 * procedures. The static field initializer for _esDefault runs RegisterDelegateesDefault when the
 * type is first used. That call creates the singleton returned by Meta() and the mapDelegates
 * dictionary, registers the esDefault builder and invokes it once, so the provider map is already
 * cached in the singleton. GetProviderMetadata later finds a builder by map name and calls it,
 * getting back that cached map. The entity and query classes reach all of this through Meta() and
 * the nested ColumnNames and PropertyNames constants.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// Serializable metadata object whose column list is built by its constructor and whose
    /// provider map is built by esDefault.
    /// </summary>
    [Serializable]
	public class CaptureJobSinglePageImageItemMetadata : esMetadata, IMetadata
	{		
		#region Constructor
		/// <summary>
		/// Protected, so outside derived types the instance comes from the static registration.
		/// Columns are added with ordinals 0 to 11 in the same order as the Add calls, so a new
		/// column must take the next ordinal and be added in that position.
		/// </summary>
		protected CaptureJobSinglePageImageItemMetadata()
		{
			_columns = new esColumnMetadataCollection();
			
			esColumnMetadata c;
	
			// Id is the only column marked as primary key; its server default newid() lets the
			// database supply a Guid when none is given.
			c = new esColumnMetadata(CaptureJobSinglePageImageItemMetadata.ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = CaptureJobSinglePageImageItemMetadata.PropertyNames.Id;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(newid())";
			_columns.Add(c);
				
			c = new esColumnMetadata(CaptureJobSinglePageImageItemMetadata.ColumnNames.CaptureJobId, 1, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = CaptureJobSinglePageImageItemMetadata.PropertyNames.CaptureJobId;
			c.NumericPrecision = 0;
			_columns.Add(c);
				
			c = new esColumnMetadata(CaptureJobSinglePageImageItemMetadata.ColumnNames.CaptureJobInputItemId, 2, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = CaptureJobSinglePageImageItemMetadata.PropertyNames.CaptureJobInputItemId;
			c.NumericPrecision = 0;
			_columns.Add(c);
				
			c = new esColumnMetadata(CaptureJobSinglePageImageItemMetadata.ColumnNames.QCardId, 3, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = CaptureJobSinglePageImageItemMetadata.PropertyNames.QCardId;
			c.NumericPrecision = 10;
			// Only QCardId, BuildOrder and Priority are flagged nullable here; the other columns
			// keep the default flag.
			c.IsNullable = true;
			_columns.Add(c);
				
			c = new esColumnMetadata(CaptureJobSinglePageImageItemMetadata.ColumnNames.ItemOrder, 4, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = CaptureJobSinglePageImageItemMetadata.PropertyNames.ItemOrder;
			// ItemOrder is flagged auto-increment, so its value is meant to come from the database
			// rather than from the caller.
			c.IsAutoIncrement = true;
			c.NumericPrecision = 10;
			_columns.Add(c);
				
			c = new esColumnMetadata(CaptureJobSinglePageImageItemMetadata.ColumnNames.BuildOrder, 5, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = CaptureJobSinglePageImageItemMetadata.PropertyNames.BuildOrder;
			c.NumericPrecision = 10;
			c.IsNullable = true;
			_columns.Add(c);
				
			c = new esColumnMetadata(CaptureJobSinglePageImageItemMetadata.ColumnNames.QCardCheckComplete, 6, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = CaptureJobSinglePageImageItemMetadata.PropertyNames.QCardCheckComplete;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			// Bit default ((0)) means the flag starts as false when no value is written.
			c.Default = @"((0))";
			_columns.Add(c);
				
			c = new esColumnMetadata(CaptureJobSinglePageImageItemMetadata.ColumnNames.Extension, 7, typeof(System.String), esSystemType.String);
			c.PropertyName = CaptureJobSinglePageImageItemMetadata.PropertyNames.Extension;
			// Extension holds at most 50 characters and defaults to an empty string on the server.
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
				
			c = new esColumnMetadata(CaptureJobSinglePageImageItemMetadata.ColumnNames.ZonalCheckComplete, 8, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = CaptureJobSinglePageImageItemMetadata.PropertyNames.ZonalCheckComplete;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
				
			c = new esColumnMetadata(CaptureJobSinglePageImageItemMetadata.ColumnNames.DirectScanLastPage, 9, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = CaptureJobSinglePageImageItemMetadata.PropertyNames.DirectScanLastPage;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
				
			c = new esColumnMetadata(CaptureJobSinglePageImageItemMetadata.ColumnNames.OcrComplete, 10, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = CaptureJobSinglePageImageItemMetadata.PropertyNames.OcrComplete;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
				
			c = new esColumnMetadata(CaptureJobSinglePageImageItemMetadata.ColumnNames.Priority, 11, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = CaptureJobSinglePageImageItemMetadata.PropertyNames.Priority;
			c.NumericPrecision = 10;
			c.IsNullable = true;
			_columns.Add(c);
				
		}
		#endregion
	
		static public CaptureJobSinglePageImageItemMetadata Meta()
		{
			return meta;
		}
		
		public Guid DataID
		{
			get { return base._dataID; }
		}

		/// <summary>
		/// Reports false, so callers are not told to pick among several provider maps.
		/// </summary>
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
            public const string Id = "Id";
            public const string CaptureJobId = "CaptureJobId";
            public const string CaptureJobInputItemId = "CaptureJobInputItemId";
            public const string QCardId = "QCardId";
            public const string ItemOrder = "ItemOrder";
            public const string BuildOrder = "BuildOrder";
            public const string QCardCheckComplete = "QCardCheckComplete";
            public const string Extension = "Extension";
            public const string ZonalCheckComplete = "ZonalCheckComplete";
            public const string DirectScanLastPage = "DirectScanLastPage";
            public const string OcrComplete = "OcrComplete";
            public const string Priority = "Priority";
        }
		#endregion	
	
		#region PropertyNames
		public class PropertyNames
		{ 
            public const string Id = "Id";
            public const string CaptureJobId = "CaptureJobId";
            public const string CaptureJobInputItemId = "CaptureJobInputItemId";
            public const string QCardId = "QCardId";
            public const string ItemOrder = "ItemOrder";
            public const string BuildOrder = "BuildOrder";
            public const string QCardCheckComplete = "QCardCheckComplete";
            public const string Extension = "Extension";
            public const string ZonalCheckComplete = "ZonalCheckComplete";
            public const string DirectScanLastPage = "DirectScanLastPage";
            public const string OcrComplete = "OcrComplete";
            public const string Priority = "Priority";
        }
		#endregion		
		
		/// <summary>
		/// The dictionary indexer throws KeyNotFoundException for a name that was never registered,
		/// so the null check only covers a name registered with a null delegate; with the
		/// registration below, "esDefault" is the only key.
		/// </summary>
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			MapToMeta mapMethod = mapDelegates[mapName];
			
			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
		}
		
		#region MAP esDefault
		
		/// <summary>
		/// Returns 0 only so it can serve as the initializer of the static int _esDefault. It runs
		/// during type initialization, which the runtime performs once per type.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(CaptureJobSinglePageImageItemMetadata))
			{
				// meta and mapDelegates have no initializers of their own, so the values set here
				// are not overwritten by later static field initialization.
				if(CaptureJobSinglePageImageItemMetadata.mapDelegates == null)
				{
					CaptureJobSinglePageImageItemMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if (CaptureJobSinglePageImageItemMetadata.meta == null)
				{
					CaptureJobSinglePageImageItemMetadata.meta = new CaptureJobSinglePageImageItemMetadata();
				}
				
				// The delegate is bound to the singleton, so the map it builds is cached in that
				// instance's _providerMetadataMaps.
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				// Invoked eagerly so the first GetProviderMetadata call finds the map already
				// built.
				mapMethod("esDefault");
			}
			return 0;
		}
		
		/// <summary>
		/// Builds the map on first call and returns the cached one afterwards. The check uses
		/// mapName but the map is stored under "esDefault"; the two agree because this builder is
		/// registered under that key.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				
				
				// Each entry pairs a column name with its SQL Server type and CLR type, matching
				// the esSystemType given in the constructor.
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("CaptureJobId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("CaptureJobInputItemId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("QCardId", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("ItemOrder", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("BuildOrder", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("QCardCheckComplete", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("Extension", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("ZonalCheckComplete", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("DirectScanLastPage", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("OcrComplete", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("Priority", new esTypeMap("int", "System.Int32"));			
				
				
				
				// Reads and writes both target the same table.
				meta.Source = "CaptureJobSinglePageImageItem";
				meta.Destination = "CaptureJobSinglePageImageItem";
				
				// These procedure names are the ones used when the entity runs in stored-procedure
				// mode, for example LoadByPrimaryKeyStoredProcedure reads es.spLoadByPrimaryKey.
				meta.spInsert = "proc_CaptureJobSinglePageImageItemInsert";				
				meta.spUpdate = "proc_CaptureJobSinglePageImageItemUpdate";		
				meta.spDelete = "proc_CaptureJobSinglePageImageItemDelete";
				meta.spLoadAll = "proc_CaptureJobSinglePageImageItemLoadAll";
				meta.spLoadByPrimaryKey = "proc_CaptureJobSinglePageImageItemLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}
		#endregion
		
		static private CaptureJobSinglePageImageItemMetadata meta;
		static protected Dictionary<string, MapToMeta> mapDelegates;
		/// <summary>
		/// This initializer performs the registration above; it must stay after meta and
		/// mapDelegates.
		/// </summary>
		static private int _esDefault = CaptureJobSinglePageImageItemMetadata.RegisterDelegateesDefault();
	}
}
