/*
 * Describes the columns and database mapping of the ReportFilterApprovalProcessTimeframeMatch
 * table for the EntitySpaces entity and query classes. When the type is first initialized, the
 * static field _esDefault runs RegisterDelegateesDefault. That call creates the single metadata
 * instance, which builds the column list in its constructor. It then registers the esDefault
 * mapping delegate and invokes it once, so the provider map already exists before any caller reads
 * it. Meta() hands out that instance, and GetProviderMetadata looks up a mapping by name in the
 * shared delegate dictionary.
 */
using System;
using System.Collections.Generic;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class ReportFilterApprovalProcessTimeframeMatchMetadata : esMetadata, IMetadata
	{
	
		#region Protected Constructor
		
		/// <summary>
		/// Protected, so the only instance is the one RegisterDelegateesDefault creates; columns
		/// are added in ordinal order 0 to 5, matching the second constructor argument.
		/// </summary>
		protected ReportFilterApprovalProcessTimeframeMatchMetadata():base()
		{
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;
			
			// Id is the primary key with a server default of newid(), so a row inserted without an
			// Id gets its GUID from the database.
			c = new esColumnMetadata(ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = PropertyNames.Id;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(newid())";
			_columns.Add(c);
			
				
			c = new esColumnMetadata(ColumnNames.ReportFilterApprovalProcessTimeframeId, 1, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = PropertyNames.ReportFilterApprovalProcessTimeframeId;
			c.NumericPrecision = 0;
			_columns.Add(c);
			
				
			// String columns default to an empty string on the server; CharacterMaxLength caps
			// MatchType at 50 and both match values at 560.
			c = new esColumnMetadata(ColumnNames.MatchType, 2, typeof(System.String), esSystemType.String);
			c.PropertyName = PropertyNames.MatchType;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
			
				
			c = new esColumnMetadata(ColumnNames.MatchValue, 3, typeof(System.String), esSystemType.String);
			c.PropertyName = PropertyNames.MatchValue;
			c.CharacterMaxLength = 560;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
			
				
			// MatchValue2 is the only column this constructor marks as nullable.
			c = new esColumnMetadata(ColumnNames.MatchValue2, 4, typeof(System.String), esSystemType.String);
			c.PropertyName = PropertyNames.MatchValue2;
			c.CharacterMaxLength = 560;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			c.IsNullable = true;
			_columns.Add(c);
			
				
			// Precision 10 covers the digits of an Int32, and inserted rows default to 1.
			c = new esColumnMetadata(ColumnNames.ItemOrder, 5, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = PropertyNames.ItemOrder;
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = @"((1))";
			_columns.Add(c);
			
		}
		#endregion
		
		/// <summary>
		/// Never null once the type is initialized, because the _esDefault initializer has already
		/// assigned meta.
		/// </summary>
		static public ReportFilterApprovalProcessTimeframeMatchMetadata Meta()
		{
			return meta;
		}
		
		public Guid DataID
		{
			get { return base._dataID; }
		}

		/// <summary>
		/// False because only the esDefault map is ever registered.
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
			public const string ReportFilterApprovalProcessTimeframeId = "ReportFilterApprovalProcessTimeframeId";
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
			public const string ReportFilterApprovalProcessTimeframeId = "ReportFilterApprovalProcessTimeframeId";
			public const string MatchType = "MatchType";
			public const string MatchValue = "MatchValue";
			public const string MatchValue2 = "MatchValue2";
			public const string ItemOrder = "ItemOrder";
		}
		#endregion		
		
		/// <summary>
		/// Unknown map names throw KeyNotFoundException from the Dictionary indexer; null comes
		/// back only if a null delegate was registered under that name.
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
		/// The lock guards the lazy creation of the shared dictionary and instance. A second call
		/// would make Dictionary.Add throw for the duplicate "esDefault" key, so this must run only
		/// once, through the static field initializer.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			lock (typeof(ReportFilterApprovalProcessTimeframeMatchMetadata))
			{
				if(ReportFilterApprovalProcessTimeframeMatchMetadata.mapDelegates == null)
				{
					ReportFilterApprovalProcessTimeframeMatchMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
			
				if (meta == null)
				{
					meta = new ReportFilterApprovalProcessTimeframeMatchMetadata();
				}
				
				MapToMeta mapDelegate = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapDelegate);
				mapDelegate("esDefault");
			}
			return 0;
		}	
		
		/// <summary>
		/// Builds the provider map on the first call and caches it in _providerMetadataMaps, so
		/// later calls return the same object.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				
				
				// Each entry pairs the SQL Server column type with the CLR type used for that
				// column.
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));				
				meta.AddTypeMap("ReportFilterApprovalProcessTimeframeId", new esTypeMap("uniqueidentifier", "System.Guid"));				
				meta.AddTypeMap("MatchType", new esTypeMap("nvarchar", "System.String"));				
				meta.AddTypeMap("MatchValue", new esTypeMap("nvarchar", "System.String"));				
				meta.AddTypeMap("MatchValue2", new esTypeMap("nvarchar", "System.String"));				
				meta.AddTypeMap("ItemOrder", new esTypeMap("int", "System.Int32"));	
				
				
				
				meta.Source = "ReportFilterApprovalProcessTimeframeMatch";
				meta.Destination = "ReportFilterApprovalProcessTimeframeMatch";
				
				// Names the stored procedures for insert, update, delete, load-all and load-by-key
				// on the same table.
				meta.spInsert = "proc_ReportFilterApprovalProcessTimeframeMatchInsert";				
				meta.spUpdate = "proc_ReportFilterApprovalProcessTimeframeMatchUpdate";		
				meta.spDelete = "proc_ReportFilterApprovalProcessTimeframeMatchDelete";
				meta.spLoadAll = "proc_ReportFilterApprovalProcessTimeframeMatchLoadAll";
				meta.spLoadByPrimaryKey = "proc_ReportFilterApprovalProcessTimeframeMatchLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}
		
		#endregion

		static private ReportFilterApprovalProcessTimeframeMatchMetadata meta;
		static protected Dictionary<string, MapToMeta> mapDelegates;
		/// <summary>
		/// Declared after meta and mapDelegates, which have no initializers of their own, so the
		/// registration call here fills both fields.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
		
	}
}
