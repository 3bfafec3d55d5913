/*
 * Describes the DocTypeFieldSelectiveFieldChoices table to the EntitySpaces runtime: twelve
 * columns with their types, key, defaults and lengths, plus a SQL Server type map, the table name
 * and stored procedure names. One shared instance is built by the static initializer. When the
 * type is first touched, that initializer runs RegisterDelegateesDefault, which creates the
 * instance, registers the esDefault mapping delegate and invokes it once so the provider map is
 * cached up front. Meta() hands out that instance, and GetProviderMetadata finds mapping delegates
 * by name, so every caller sees the same column collection and cached map.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Implements IMetadata over the esMetadata base, whose _columns, _dataID and
	/// _providerMetadataMaps fields hold the state filled in here.
	/// </summary>
	[Serializable]
	public class DocTypeFieldSelectiveFieldChoicesMetadata : esMetadata, IMetadata
	{
		#region Protected Constructor
		
		/// <summary>
		/// Adds the columns with ordinals 0 through 11, in the same order as ColumnNames. The
		/// single col variable is reused, so each block must end with Add before the next
		/// esColumnMetadata replaces it.
		/// </summary>
		protected DocTypeFieldSelectiveFieldChoicesMetadata()
		{	
			_columns = new esColumnMetadataCollection();
			esColumnMetadata col;

			// Id is the only primary key column, and its server default newid() lets the database
			// generate the Guid when an insert supplies none.
			col = new esColumnMetadata(ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid );
			col.PropertyName = PropertyNames.Id;

			col.IsInPrimaryKey = true;
			col.NumericPrecision = 0;
			col.HasDefault = true;
			col.Default = "(newid())";
			_columns.Add(col);
			
			col = new esColumnMetadata(ColumnNames.DocTypeFieldId, 1, typeof(System.Guid), esSystemType.Guid );
			col.PropertyName = PropertyNames.DocTypeFieldId;

			col.NumericPrecision = 0;
			_columns.Add(col);
			
			// ParentTriggerValue and TriggerValue both allow 560 characters, but only TriggerValue
			// has a server default, an empty string.
			col = new esColumnMetadata(ColumnNames.ParentTriggerValue, 2, typeof(System.String), esSystemType.String );
			col.PropertyName = PropertyNames.ParentTriggerValue;
			col.CharacterMaxLength = 560;
			col.NumericPrecision = 0;
			_columns.Add(col);
				
			col = new esColumnMetadata(ColumnNames.TriggerValue, 3, typeof(System.String), esSystemType.String );
			col.PropertyName = PropertyNames.TriggerValue;
			col.CharacterMaxLength = 560;
			col.NumericPrecision = 0;
			col.HasDefault = true;
			col.Default = "('')";
			_columns.Add(col);
				
			// Both fragment columns are computed, nullable and limited to 212 characters. Their
			// database names end in _fragment while their property names do not, which is the one
			// place where ColumnNames and PropertyNames differ.
			col = new esColumnMetadata(ColumnNames.ParentTriggerValueFragment, 4, typeof(System.String), esSystemType.String );
			col.PropertyName = PropertyNames.ParentTriggerValueFragment;
			col.CharacterMaxLength = 212;
			col.NumericPrecision = 0;
			col.IsNullable = true;
			col.IsComputed = true;
			_columns.Add(col);
				
			col = new esColumnMetadata(ColumnNames.TriggerValueFragment, 5, typeof(System.String), esSystemType.String );
			col.PropertyName = PropertyNames.TriggerValueFragment;
			col.CharacterMaxLength = 212;
			col.NumericPrecision = 0;
			col.IsNullable = true;
			col.IsComputed = true;
			_columns.Add(col);
				
			// Unlike the other text columns, FieldChoices has no CharacterMaxLength set; its
			// server default is an empty string.
			col = new esColumnMetadata(ColumnNames.FieldChoices, 6, typeof(System.String), esSystemType.String );
			col.PropertyName = PropertyNames.FieldChoices;
			col.NumericPrecision = 0;
			col.HasDefault = true;
			col.Default = "('')";
			_columns.Add(col);
				
			// All the external data and integration columns are nullable, so a row can exist with
			// no external source or integration application attached.
			col = new esColumnMetadata(ColumnNames.ExternalDataSource, 7, typeof(System.Guid), esSystemType.Guid );
			col.PropertyName = PropertyNames.ExternalDataSource;

			col.NumericPrecision = 0;
			col.IsNullable = true;
			_columns.Add(col);
				
			col = new esColumnMetadata(ColumnNames.ExternalDataTable, 8, typeof(System.String), esSystemType.String );
			col.PropertyName = PropertyNames.ExternalDataTable;
			col.CharacterMaxLength = 256;
			col.NumericPrecision = 0;
			col.IsNullable = true;
			_columns.Add(col);
				
			col = new esColumnMetadata(ColumnNames.ExternalDataColumn, 9, typeof(System.String), esSystemType.String );
			col.PropertyName = PropertyNames.ExternalDataColumn;
			col.CharacterMaxLength = 256;
			col.NumericPrecision = 0;
			col.IsNullable = true;
			_columns.Add(col);
				
			col = new esColumnMetadata(ColumnNames.IntegrationApplicationId, 10, typeof(System.Guid), esSystemType.Guid );
			col.PropertyName = PropertyNames.IntegrationApplicationId;

			col.NumericPrecision = 0;
			col.IsNullable = true;
			_columns.Add(col);
				
			col = new esColumnMetadata(ColumnNames.IntegrationFilterParameters, 11, typeof(System.String), esSystemType.String );
			col.PropertyName = PropertyNames.IntegrationFilterParameters;
			col.NumericPrecision = 0;
			col.IsNullable = true;
			_columns.Add(col);
		}
		#endregion
		
		/// <summary>
		/// Returns the shared instance created by the static initializer, which has already run by
		/// the time any outside code can call this.
		/// </summary>
		static public DocTypeFieldSelectiveFieldChoicesMetadata Meta()
		{
			return meta;
		}
		
		public Guid DataID
		{
			get { return base._dataID; }
		}
		
		/// <summary>
		/// Always false: this metadata serves only the single esDefault map.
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
		/// <summary>
		/// Database column names; they key the type map in esDefault and are what entity getters
		/// and query items pass to the runtime.
		/// </summary>
		public class ColumnNames
		{ 
			 public const string Id = "Id";
			 public const string DocTypeFieldId = "DocTypeFieldId";
			 public const string ParentTriggerValue = "ParentTriggerValue";
			 public const string TriggerValue = "TriggerValue";
			 public const string ParentTriggerValueFragment = "ParentTriggerValue_fragment";
			 public const string TriggerValueFragment = "TriggerValue_fragment";
			 public const string FieldChoices = "FieldChoices";
			 public const string ExternalDataSource = "ExternalDataSource";
			 public const string ExternalDataTable = "ExternalDataTable";
			 public const string ExternalDataColumn = "ExternalDataColumn";
			 public const string IntegrationApplicationId = "IntegrationApplicationId";
			 public const string IntegrationFilterParameters = "IntegrationFilterParameters";
		}
		#endregion
	
		#region PropertyNames
		/// <summary>
		/// .NET property names, linked to columns through col.PropertyName in the constructor and
		/// used by property-name lookups such as the entity's SetProperty.
		/// </summary>
		public class PropertyNames
		{ 
			 public const string Id = "Id";
			 public const string DocTypeFieldId = "DocTypeFieldId";
			 public const string ParentTriggerValue = "ParentTriggerValue";
			 public const string TriggerValue = "TriggerValue";
			 public const string ParentTriggerValueFragment = "ParentTriggerValueFragment";
			 public const string TriggerValueFragment = "TriggerValueFragment";
			 public const string FieldChoices = "FieldChoices";
			 public const string ExternalDataSource = "ExternalDataSource";
			 public const string ExternalDataTable = "ExternalDataTable";
			 public const string ExternalDataColumn = "ExternalDataColumn";
			 public const string IntegrationApplicationId = "IntegrationApplicationId";
			 public const string IntegrationFilterParameters = "IntegrationFilterParameters";
		}
		#endregion
		
		/// <summary>
		/// Finds the delegate registered under mapName and invokes it with that name. The only
		/// registration here is "esDefault", whose delegate returns the cached default map.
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
		/// Runs under a lock on the type object, creates the dictionary and the shared instance if
		/// they are still null, then registers and invokes the esDefault delegate. Dictionary.Add
		/// throws on a duplicate key, so this must run only once, which the static initializer of
		/// _esDefault provides.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(DocTypeFieldSelectiveFieldChoicesMetadata))
			{
                if(DocTypeFieldSelectiveFieldChoicesMetadata.mapDelegates == null)
                {
                    DocTypeFieldSelectiveFieldChoicesMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
                }
                
                if (DocTypeFieldSelectiveFieldChoicesMetadata.meta == null)
                {
                    DocTypeFieldSelectiveFieldChoicesMetadata.meta = new DocTypeFieldSelectiveFieldChoicesMetadata();
                }
                
				// The delegate is bound to the shared instance's esDefault method, so every lookup
				// builds into and reads from that instance's _providerMetadataMaps.
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				mapMethod("esDefault");
			}
			return 0;
		}
	
		/// <summary>
		/// Builds the map on the first call only. Type maps are keyed by database column names,
		/// including the _fragment spellings, and the result is stored under "esDefault" so later
		/// calls return the same object without rebuilding.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();

							
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
							
				meta.AddTypeMap("DocTypeFieldId", new esTypeMap("uniqueidentifier", "System.Guid"));
							
				meta.AddTypeMap("ParentTriggerValue", new esTypeMap("nvarchar", "System.String"));
							
				meta.AddTypeMap("TriggerValue", new esTypeMap("nvarchar", "System.String"));
							
				meta.AddTypeMap("ParentTriggerValue_fragment", new esTypeMap("nvarchar", "System.String"));
							
				meta.AddTypeMap("TriggerValue_fragment", new esTypeMap("nvarchar", "System.String"));
							
				meta.AddTypeMap("FieldChoices", new esTypeMap("nvarchar", "System.String"));
							
				meta.AddTypeMap("ExternalDataSource", new esTypeMap("uniqueidentifier", "System.Guid"));
							
				meta.AddTypeMap("ExternalDataTable", new esTypeMap("nvarchar", "System.String"));
							
				meta.AddTypeMap("ExternalDataColumn", new esTypeMap("nvarchar", "System.String"));
							
				meta.AddTypeMap("IntegrationApplicationId", new esTypeMap("uniqueidentifier", "System.Guid"));
							
				meta.AddTypeMap("IntegrationFilterParameters", new esTypeMap("nvarchar", "System.String"));
			


                // Reads and writes go to the same table.
                meta.Source = "DocTypeFieldSelectiveFieldChoices";
                meta.Destination = "DocTypeFieldSelectiveFieldChoices";
                
                meta.spInsert = "proc_DocTypeFieldSelectiveFieldChoicesInsert";                
                meta.spUpdate = "proc_DocTypeFieldSelectiveFieldChoicesUpdate";        
                meta.spDelete = "proc_DocTypeFieldSelectiveFieldChoicesDelete";
				meta.spLoadAll = "proc_DocTypeFieldSelectiveFieldChoicesLoadAll";
                meta.spLoadByPrimaryKey = "proc_DocTypeFieldSelectiveFieldChoicesLoadByPrimaryKey";
                
				_providerMetadataMaps["esDefault"] = meta;
			}
			
			return _providerMetadataMaps["esDefault"];
		}
		#endregion
		
		/// <summary>
		/// meta and mapDelegates have no initializers, so they start null and are filled only by
		/// RegisterDelegateesDefault. _esDefault is declared after them and exists so that the
		/// registration runs during static initialization.
		/// </summary>
		static private DocTypeFieldSelectiveFieldChoicesMetadata meta;
		static protected Dictionary<string, MapToMeta> mapDelegates;
		static private int _esDefault = RegisterDelegateesDefault();
	}
}
