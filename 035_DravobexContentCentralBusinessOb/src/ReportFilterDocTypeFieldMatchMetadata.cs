/*
 * Describes the ReportFilterDocTypeFieldMatch table to EntitySpaces: six columns in the
 * constructor, plus a SQL Server type map, the table name and stored procedure names built by
 * esDefault. The static constructor creates the one shared instance, registers esDefault as the
 * "esDefault" map delegate and calls it once to cache the map. It then passes the columns to
 * MultiValueStorageMetadata.Widen for MatchValue, so Meta() and GetProviderMetadata work only
 * after that setup.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class ReportFilterDocTypeFieldMatchMetadata : esMetadata, IMetadata
	{
		#region Protected Constructor
			
		/// <summary>
		/// Protected, so the instance comes from Meta(). Ordinals 0 to 5 follow the order of the
		/// Add calls, and Id is the only primary key column, with a newid() database default.
		/// </summary>
		protected ReportFilterDocTypeFieldMatchMetadata()
		{
			_columns = new esColumnMetadataCollection();
			
			esColumnMetadata c;
			
			c = new esColumnMetadata(ReportFilterDocTypeFieldMatchMetadata.ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = PropertyNames.Id;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(newid())";
			_columns.Add(c);
			
			c = new esColumnMetadata(ReportFilterDocTypeFieldMatchMetadata.ColumnNames.ReportFilterDocTypeFieldId, 1, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = PropertyNames.ReportFilterDocTypeFieldId;
			c.NumericPrecision = 0;
			_columns.Add(c);			
			
			c = new esColumnMetadata(ReportFilterDocTypeFieldMatchMetadata.ColumnNames.MatchType, 2, typeof(System.String), esSystemType.String);
			c.PropertyName = PropertyNames.MatchType;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);			
			
			// MatchValue allows 560 characters and has a database default, but it is not marked
			// nullable.
			c = new esColumnMetadata(ReportFilterDocTypeFieldMatchMetadata.ColumnNames.MatchValue, 3, typeof(System.String), esSystemType.String);
			c.PropertyName = PropertyNames.MatchValue;
			c.CharacterMaxLength = 560;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);			
			
			// MatchValue2 is the only column here that both has a database default and is marked
			// nullable.
			c = new esColumnMetadata(ReportFilterDocTypeFieldMatchMetadata.ColumnNames.MatchValue2, 4, typeof(System.String), esSystemType.String);
			c.PropertyName = PropertyNames.MatchValue2;
			c.CharacterMaxLength = 560;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			c.IsNullable = true;
			_columns.Add(c);			
			
			// ItemOrder defaults to 1 in the database; a precision of 10 fits a 32-bit int.
			c = new esColumnMetadata(ReportFilterDocTypeFieldMatchMetadata.ColumnNames.ItemOrder, 5, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = PropertyNames.ItemOrder;
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = @"((1))";
			_columns.Add(c);			
		}
		#endregion
		
		/// <summary>
		/// Returns the instance that RegisterDelegateesDefault assigns during type initialization.
		/// </summary>
		static public ReportFilterDocTypeFieldMatchMetadata Meta()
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
            public const string Id = "Id";
            public const string ReportFilterDocTypeFieldId = "ReportFilterDocTypeFieldId";
            public const string MatchType = "MatchType";
            public const string MatchValue = "MatchValue";
            public const string MatchValue2 = "MatchValue2";
            public const string ItemOrder = "ItemOrder";
		}
		#endregion	
	
		#region PropertyNames
		public class PropertyNames
		{ 
            public const string Id = "Id";
            public const string ReportFilterDocTypeFieldId = "ReportFilterDocTypeFieldId";
            public const string MatchType = "MatchType";
            public const string MatchValue = "MatchValue";
            public const string MatchValue2 = "MatchValue2";
            public const string ItemOrder = "ItemOrder";
		}
		#endregion	


		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			// Calls the delegate registered for mapName. An unknown name makes the Dictionary
			// indexer throw KeyNotFoundException before the null check is reached.
			MapToMeta mapMethod = mapDelegates[mapName];

			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
		}

		#region MAP esDefault
		
		/// <summary>
		/// Under a lock on the type object, this creates the delegate table and the instance if
		/// they are missing, then registers esDefault. It runs that delegate once so the map is
		/// cached. A second call would throw, because Dictionary.Add rejects the existing
		/// "esDefault" key.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			lock (typeof(ReportFilterDocTypeFieldMatchMetadata))
			{
				if(ReportFilterDocTypeFieldMatchMetadata.mapDelegates == null)
				{
					ReportFilterDocTypeFieldMatchMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if(ReportFilterDocTypeFieldMatchMetadata.meta == null)
				{
					ReportFilterDocTypeFieldMatchMetadata.meta = new ReportFilterDocTypeFieldMatchMetadata();
				}	
				
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				mapMethod("esDefault");
			}
			return 0;
		}	
		
		/// <summary>
		/// Builds the map once, then returns the cached copy. The lookup tests mapName but always
		/// stores and reads under "esDefault", which matches because that is the one registered
		/// name.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();

				// Pairs each column with its SQL Server type name and its CLR type name.
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("ReportFilterDocTypeFieldId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("MatchType", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("MatchValue", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("MatchValue2", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("ItemOrder", new esTypeMap("int", "System.Int32"));
				
			
				// Table used for both reads and writes; the stored procedure names that follow
				// cover insert, update, delete, load-all and load-by-primary-key.
				meta.Source = "ReportFilterDocTypeFieldMatch";
				meta.Destination = "ReportFilterDocTypeFieldMatch";
				
				meta.spInsert = "proc_ReportFilterDocTypeFieldMatchInsert";				
				meta.spUpdate = "proc_ReportFilterDocTypeFieldMatchUpdate";		
				meta.spDelete = "proc_ReportFilterDocTypeFieldMatchDelete";
				meta.spLoadAll = "proc_ReportFilterDocTypeFieldMatchLoadAll";
				meta.spLoadByPrimaryKey = "proc_ReportFilterDocTypeFieldMatchLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}
		
		#endregion
		
		static private ReportFilterDocTypeFieldMatchMetadata meta;
		static protected Dictionary<string, MapToMeta> mapDelegates;
		static private int _esDefault;
		
		/// <summary>
		/// Registration has to come first, because Widen reads meta.Columns and meta is null until
		/// RegisterDelegateesDefault assigns it.
		/// </summary>
		static ReportFilterDocTypeFieldMatchMetadata()
		{
            _esDefault = RegisterDelegateesDefault();
							MultiValueStorageMetadata.Widen(ReportFilterDocTypeFieldMatchMetadata.meta.Columns, "MatchValue");

					
		}
	}	
}
