/*
 * Describes the four-column ReportFilterSystemField table to the EntitySpaces layer. While the
 * type is initialized, RegisterDelegateesDefault creates the single instance, registers the
 * esDefault builder, and calls it once to cache the SQL type map, the table name and the stored
 * procedure names. Callers get the instance from Meta() and get provider details by map name from
 * GetProviderMetadata.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class ReportFilterSystemFieldMetadata : esMetadata, IMetadata
	{
		/// <summary>
		/// The single shared instance; it stays null until registration creates it.
		/// </summary>
		private static ReportFilterSystemFieldMetadata meta;
		/// <summary>
		/// Maps a map name to the delegate that builds its provider metadata; only esDefault is
		/// registered.
		/// </summary>
		protected static Dictionary<string, MapToMeta> mapDelegates;

		#region Protected Constructor
		/// <summary>
		/// Protected, so the only instance is the one registration creates. The column ordinals run
		/// from 0 to 3 in table order.
		/// </summary>
		protected ReportFilterSystemFieldMetadata()
		{
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;
			
			c = new esColumnMetadata(ReportFilterSystemFieldMetadata.ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = ReportFilterSystemFieldMetadata.PropertyNames.Id;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			// A SQL Server default expression, so the database generates the key when an insert
			// omits it.
			c.Default = @"(newid())";
			_columns.Add(c);
				
			// ReportTemplateId has no default, unlike the two string columns, which default to an
			// empty string.
			c = new esColumnMetadata(ReportFilterSystemFieldMetadata.ColumnNames.ReportTemplateId, 1, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = ReportFilterSystemFieldMetadata.PropertyNames.ReportTemplateId;
			c.NumericPrecision = 0;
			_columns.Add(c);
				
			c = new esColumnMetadata(ReportFilterSystemFieldMetadata.ColumnNames.DataType, 2, typeof(string), esSystemType.String);
			c.PropertyName = ReportFilterSystemFieldMetadata.PropertyNames.DataType;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
				
			c = new esColumnMetadata(ReportFilterSystemFieldMetadata.ColumnNames.SystemFieldKey, 3, typeof(string), esSystemType.String);
			c.PropertyName = ReportFilterSystemFieldMetadata.PropertyNames.SystemFieldKey;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
				
		}
		#endregion
		
		/// <summary>
		/// Reading the static field means the static initializers have already run, so the result
		/// is the registered instance.
		/// </summary>
		static public ReportFilterSystemFieldMetadata Meta()
		{
			return meta;
		}	
		
		public  Guid DataID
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
			public const string ReportTemplateId = "ReportTemplateId";
			public const string DataType = "DataType";
			public const string SystemFieldKey = "SystemFieldKey";
		}
		#endregion	
	
		#region PropertyNames
		public class PropertyNames
		{ 
			public const string Id = "Id";
			public const string ReportTemplateId = "ReportTemplateId";
			public const string DataType = "DataType";
			public const string SystemFieldKey = "SystemFieldKey";
		}
		#endregion	

		/// <summary>
		/// Runs the builder registered under mapName. A name other than esDefault is not in the
		/// dictionary, so the indexer throws KeyNotFoundException.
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
		/// Maps to ReportFilterSystemField
		/// </summary>
		private static int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(ReportFilterSystemFieldMetadata))
			{
                // Both fields are created only if still null, under a lock on the type.
                if (ReportFilterSystemFieldMetadata.mapDelegates == null)
				{
					ReportFilterSystemFieldMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if (ReportFilterSystemFieldMetadata.meta == null)
				{
					ReportFilterSystemFieldMetadata.meta = new ReportFilterSystemFieldMetadata();
				}
								
				// Registers the builder and calls it at once, so the esDefault map is cached
				// before first use. A second run would throw on the duplicate key in Add.
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				mapMethod("esDefault");
			}
			return 0;
		}		
	
		/// <summary>
		/// Builds the provider map on the first call, stores it under esDefault, and returns that
		/// cached object from then on.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if (!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				
				
					// Each entry pairs a column with its SQL Server type and its .NET type.
					meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
						
					meta.AddTypeMap("ReportTemplateId", new esTypeMap("uniqueidentifier", "System.Guid"));
						
					meta.AddTypeMap("DataType", new esTypeMap("nvarchar", "System.String"));
						
					meta.AddTypeMap("SystemFieldKey", new esTypeMap("nvarchar", "System.String"));
						
				
				
				
				
				meta.Source = "ReportFilterSystemField";
				meta.Destination = "ReportFilterSystemField";
				
				meta.spInsert = "proc_ReportFilterSystemFieldInsert";				
				meta.spUpdate = "proc_ReportFilterSystemFieldUpdate";		
				meta.spDelete = "proc_ReportFilterSystemFieldDelete";
				meta.spLoadAll = "proc_ReportFilterSystemFieldLoadAll";
				meta.spLoadByPrimaryKey = "proc_ReportFilterSystemFieldLoadByPrimaryKey";
		
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}
		#endregion

        /// <summary>
        /// Initializing this field runs RegisterDelegateesDefault during type initialization; it is
        /// the method's only caller.
        /// </summary>
        private static int _esDefault = RegisterDelegateesDefault();
	}
}
