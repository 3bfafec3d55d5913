/*
 * Holds the query and metadata definitions for the four-column image-item table. The abstract
 * query class exposes one typed esQueryItem per column, for callers to combine into where clauses,
 * and takes its metadata from the singleton that Meta() returns. The metadata class records each
 * column's ordinal, CLR type, key flag, length and nullability. During static initialization it
 * creates that singleton and registers one provider map, esDefault, which names the table and its
 * insert, update, delete and load procedures and maps each column to a SQL Server type.
 * GetProviderMetadata looks a map up by name and returns its cached result.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using EntitySpaces.Interfaces; 
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esCaptureJobSinglePageImageItemDataQuery : esDynamicQuery
	{
		#region esGeneratedMetadata
		/// <summary>
		/// Every query of this kind shares the one metadata instance created during the metadata
		/// class's static initialization.
		/// </summary>
		protected override EntitySpaces.Interfaces.IMetadata Meta
		{
			get
			{
				return CaptureJobSinglePageImageItemDataMetadata.Meta();
			}
		}
		#endregion

		#region Convenience Properties
		
		/// <summary>
		/// Each access creates a new item; comparing it with a value, as in
		/// query.CaptureJobSinglePageImageItemId == id, yields the condition passed to Where.
		/// </summary>
		public esQueryItem CaptureJobSinglePageImageItemId
		{
			get { return new esQueryItem(this, CaptureJobSinglePageImageItemDataMetadata.ColumnNames.CaptureJobSinglePageImageItemId, esSystemType.Guid); }
		}
		
		public esQueryItem ItemData
		{
			get { return new esQueryItem(this, CaptureJobSinglePageImageItemDataMetadata.ColumnNames.ItemData, esSystemType.ByteArray); }
		}
		
		public esQueryItem ItemDataCcittGroup4
		{
			get { return new esQueryItem(this, CaptureJobSinglePageImageItemDataMetadata.ColumnNames.ItemDataCcittGroup4, esSystemType.ByteArray); }
		}
		
		public esQueryItem ItemOcrXml
		{
			get { return new esQueryItem(this, CaptureJobSinglePageImageItemDataMetadata.ColumnNames.ItemOcrXml, esSystemType.String); }
		}
		#endregion
	}
	
	[Serializable]
	public class CaptureJobSinglePageImageItemDataMetadata : esMetadata, IMetadata
	{
		#region Protected Constructor
		
		/// <summary>
		/// Protected, so outside code reaches the instance only through Meta(); ordinals 0 to 3
		/// follow the order in which the columns are added.
		/// </summary>
		protected CaptureJobSinglePageImageItemDataMetadata()
		{
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;
		
			c = new esColumnMetadata(CaptureJobSinglePageImageItemDataMetadata.ColumnNames.CaptureJobSinglePageImageItemId, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = CaptureJobSinglePageImageItemDataMetadata.PropertyNames.CaptureJobSinglePageImageItemId;
			// The only primary-key column, and the one LoadByPrimaryKey filters on.
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			_columns.Add(c);				
		
			c = new esColumnMetadata(CaptureJobSinglePageImageItemDataMetadata.ColumnNames.ItemData, 1, typeof(System.Byte[]), esSystemType.ByteArray);
			c.PropertyName = CaptureJobSinglePageImageItemDataMetadata.PropertyNames.ItemData;
			// 2147483647 is Int32.MaxValue, the length bound recorded for both binary columns.
			c.CharacterMaxLength = 2147483647;
			c.NumericPrecision = 0;
			_columns.Add(c);				
		
			c = new esColumnMetadata(CaptureJobSinglePageImageItemDataMetadata.ColumnNames.ItemDataCcittGroup4, 2, typeof(System.Byte[]), esSystemType.ByteArray);
			c.PropertyName = CaptureJobSinglePageImageItemDataMetadata.PropertyNames.ItemDataCcittGroup4;
			c.CharacterMaxLength = 2147483647;
			c.NumericPrecision = 0;
			_columns.Add(c);				
		
			c = new esColumnMetadata(CaptureJobSinglePageImageItemDataMetadata.ColumnNames.ItemOcrXml, 3, typeof(System.String), esSystemType.String);
			c.PropertyName = CaptureJobSinglePageImageItemDataMetadata.PropertyNames.ItemOcrXml;
			// 1073741823 is 2^30 − 1; this is the only column of the four marked nullable.
			c.CharacterMaxLength = 1073741823;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);				
		
		}
		#endregion
		
		/// <summary>
		/// Returns the instance that RegisterDelegateesDefault stored; the static initializer of
		/// _esDefault sets it before this field can be read.
		/// </summary>
		static public CaptureJobSinglePageImageItemDataMetadata Meta()
		{
			return meta;
		}
		
		#region esQueryItems
		
		public System.Guid DataID { get { return _dataID; } }
		public bool MultiProviderMode { get { return false; } }
		
		public esColumnMetadataCollection Columns
		{
			get	{ return _columns; }
		}
		#endregion

		#region ColumnNames
		public class ColumnNames
		{ 
			/// <summary>
			/// Column names index the DataRow, while PropertyNames below holds the names
			/// SetProperty looks up; here both sets are identical.
			/// </summary>
			public const string CaptureJobSinglePageImageItemId = "CaptureJobSinglePageImageItemId";
			public const string ItemData = "ItemData";
			public const string ItemDataCcittGroup4 = "ItemDataCcittGroup4";
			public const string ItemOcrXml = "ItemOcrXml";
		}
		#endregion

		#region PropertyNames
		public class PropertyNames
		{ 
			public const string CaptureJobSinglePageImageItemId = "CaptureJobSinglePageImageItemId";
			public const string ItemData = "ItemData";
			public const string ItemDataCcittGroup4 = "ItemDataCcittGroup4";
			public const string ItemOcrXml = "ItemOcrXml";
		}
		#endregion
	
		#region MapDelegates
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			// The Dictionary indexer throws KeyNotFoundException for a name that was never
			// registered, so the null branch covers only a registered null delegate; esDefault is
			// the only name registered.
			MapToMeta mapMethod = mapDelegates[mapName];
			
			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
		}

		#region esDefault
				
		static private int RegisterDelegateesDefault()
		{
			// Locks on the Type while creating the delegate table and the singleton, then
			// registers esDefault and calls it once so the provider map is built and cached up
			// front.
			lock (typeof(CaptureJobSinglePageImageItemDataMetadata))
			{
				if(CaptureJobSinglePageImageItemDataMetadata.mapDelegates == null)
				{
					CaptureJobSinglePageImageItemDataMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if (CaptureJobSinglePageImageItemDataMetadata.meta == null)
				{
					CaptureJobSinglePageImageItemDataMetadata.meta = new CaptureJobSinglePageImageItemDataMetadata();
				}
				
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				// Add throws on a duplicate key; this method is reached only from a static field
				// initializer, which runs once per application domain.
				mapDelegates.Add("esDefault", mapMethod);
				mapMethod("esDefault");
			}
			return 0;
		}		

		private esProviderSpecificMetadata esDefault(string mapName)
		{
			// Builds the map on the first call; later calls return the entry cached under
			// "esDefault".
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();	
							
				// Each entry pairs a column with its SQL Server type and its CLR type.
				meta.AddTypeMap("CaptureJobSinglePageImageItemId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("ItemData", new esTypeMap("varbinary", "System.Byte[]"));
				meta.AddTypeMap("ItemDataCcittGroup4", new esTypeMap("varbinary", "System.Byte[]"));
				meta.AddTypeMap("ItemOcrXml", new esTypeMap("nvarchar", "System.String"));

				
				meta.Source = "CaptureJobSinglePageImageItemData";
				meta.Destination = "CaptureJobSinglePageImageItemData";
				
				// Procedure names used when stored procedures are selected; the entity's key load
				// passes es.spLoadByPrimaryKey, the setting assigned here.
				meta.spInsert = "proc_CaptureJobSinglePageImageItemDataInsert";				
				meta.spUpdate = "proc_CaptureJobSinglePageImageItemDataUpdate";		
				meta.spDelete = "proc_CaptureJobSinglePageImageItemDataDelete";
				meta.spLoadAll = "proc_CaptureJobSinglePageImageItemDataLoadAll";
				meta.spLoadByPrimaryKey = "proc_CaptureJobSinglePageImageItemDataLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}
		#endregion
		
		#endregion
		
		static private CaptureJobSinglePageImageItemDataMetadata meta;
		static protected Dictionary<string, MapToMeta> mapDelegates;
		/// <summary>
		/// Declared after meta and mapDelegates; static initializers run in textual order, and
		/// those two fields have none, so they are null when RegisterDelegateesDefault fills them.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
	}
}
