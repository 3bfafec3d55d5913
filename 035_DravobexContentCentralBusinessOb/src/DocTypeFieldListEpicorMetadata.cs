/*
 * Describes one database table to the EntitySpaces runtime: five columns with their ordinals, CLR
 * types and key flags, plus a provider map that names the source table, each column's SQL Server
 * type and the insert, update, delete, load-all and load-by-key stored procedures. One shared
 * instance is created during static initialization, when the _esDefault initializer calls
 * RegisterDelegateesDefault. That call registers the esDefault map builder and runs it at once.
 * Entity and query classes reach the instance through Meta() and ask it for the map by name.
 */
using System;
using System.Data.Common;
using System.Collections.Generic;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;


namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class DocTypeFieldListEpicorMetadata : esMetadata, IMetadata
	{		
		#region Protected Constructor

		/// <summary>
		/// Protected, so instances come only from the static registration below; the ordinal given
		/// to each esColumnMetadata, 0 through 4, follows the order in which columns are added.
		/// </summary>
		protected DocTypeFieldListEpicorMetadata()
		{
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;

			c = new esColumnMetadata(DocTypeFieldListEpicorMetadata.ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = DocTypeFieldListEpicorMetadata.PropertyNames.Id;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			// Id has a database-side default, newid(), so the server can generate the GUID when an
			// insert leaves it unset.
			c.HasDefault = true;
			c.Default = @"(newid())";
			_columns.Add(c);
				
			c = new esColumnMetadata(DocTypeFieldListEpicorMetadata.ColumnNames.IntegrationApplicationId, 1, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = DocTypeFieldListEpicorMetadata.PropertyNames.IntegrationApplicationId;
			c.NumericPrecision = 0;
			_columns.Add(c);
				
			c = new esColumnMetadata(DocTypeFieldListEpicorMetadata.ColumnNames.ResourceType, 2, typeof(System.String), esSystemType.String);
			c.PropertyName = DocTypeFieldListEpicorMetadata.PropertyNames.ResourceType;
			c.CharacterMaxLength = 256;
			c.NumericPrecision = 0;
			_columns.Add(c);
				
			c = new esColumnMetadata(DocTypeFieldListEpicorMetadata.ColumnNames.ResourceField, 3, typeof(System.String), esSystemType.String);
			c.PropertyName = DocTypeFieldListEpicorMetadata.PropertyNames.ResourceField;
			c.CharacterMaxLength = 256;
			c.NumericPrecision = 0;
			_columns.Add(c);
				
			c = new esColumnMetadata(DocTypeFieldListEpicorMetadata.ColumnNames.LastCacheRefreshUtc, 4, typeof(System.DateTime), esSystemType.DateTime);
			c.PropertyName = DocTypeFieldListEpicorMetadata.PropertyNames.LastCacheRefreshUtc;
			c.NumericPrecision = 0;
			_columns.Add(c);
				
		}
		#endregion
		
		/// <summary>
		/// Returns the instance created in RegisterDelegateesDefault, which is set once static
		/// initialization of this class has run.
		/// </summary>
		static public DocTypeFieldListEpicorMetadata Meta()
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
			 public const string IntegrationApplicationId = "IntegrationApplicationId";
			 public const string ResourceType = "ResourceType";
			 public const string ResourceField = "ResourceField";
			 public const string LastCacheRefreshUtc = "LastCacheRefreshUtc";
		}
		#endregion
	
		#region PropertyNames
		public class PropertyNames
		{ 
			 public const string Id = "Id";
			 public const string IntegrationApplicationId = "IntegrationApplicationId";
			 public const string ResourceType = "ResourceType";
			 public const string ResourceField = "ResourceField";
			 public const string LastCacheRefreshUtc = "LastCacheRefreshUtc";
		}
		#endregion	
		
		/// <summary>
		/// Runs the builder registered under mapName; esDefault is the only name this class
		/// registers.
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
		/// Maps to DocTypeFieldListEpicor
		/// </summary>
		private static int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(DocTypeFieldListEpicorMetadata))
			{
				// The _esDefault field initializer is the caller here, so these checks create the
				// dictionary and the singleton on that first run.
				if(DocTypeFieldListEpicorMetadata.mapDelegates == null)
				{
					DocTypeFieldListEpicorMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if (meta == null)
				{
					meta = new DocTypeFieldListEpicorMetadata();
				}
				
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				// Invoking the delegate here builds and caches the provider map eagerly, so later
				// lookups return the cached object.
				mapMethod("esDefault");
			}
			return 0;
		}
		
		/// <summary>
		/// Builds the provider map on the first call and stores it under esDefault in this
		/// instance's _providerMetadataMaps; later calls return that same object.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();

				// Each type map pairs a column with its SQL Server type and CLR type, and has to
				// stay in step with the columns added in the constructor.
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("IntegrationApplicationId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("ResourceType", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("ResourceField", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("LastCacheRefreshUtc", new esTypeMap("datetime", "System.DateTime"));			
				
				
				
				meta.Source = "DocTypeFieldListEpicor";
				meta.Destination = "DocTypeFieldListEpicor";
				
				// These procedures serve connections not set to dynamic SQL; the entity's
				// stored-procedure load calls spLoadByPrimaryKey with an Id parameter.
				meta.spInsert = "proc_DocTypeFieldListEpicorInsert";				
				meta.spUpdate = "proc_DocTypeFieldListEpicorUpdate";		
				meta.spDelete = "proc_DocTypeFieldListEpicorDelete";
				meta.spLoadAll = "proc_DocTypeFieldListEpicorLoadAll";
				meta.spLoadByPrimaryKey = "proc_DocTypeFieldListEpicorLoadByPrimaryKey";
				
				
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}
		#endregion
		
		static private DocTypeFieldListEpicorMetadata meta;
		static protected Dictionary<string, MapToMeta> mapDelegates;
		/// <summary>
		/// Exists to trigger RegisterDelegateesDefault during static initialization; the returned
		/// zero is not read.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
	}
}
