/*
 * Describes the IntegrationServiceTask table to EntitySpaces. The protected constructor lists its
 * ten columns with their types, keys, defaults and nullability. A lazily built provider map ties
 * each column to a SQL type and names the table and the stored procedures for insert, update,
 * delete, load-all and load-by-key. Static initialization creates the one shared instance,
 * registers the esDefault map builder in mapDelegates and runs it once. As a result, Meta() and
 * GetProviderMetadata("esDefault") are ready before any other member is used.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
#region IntegrationServiceTaskMetadata

/// <summary>
/// Encapsulates the 'IntegrationServiceTask' table
/// </summary>

[Serializable]
public class IntegrationServiceTaskMetadata : esMetadata, IMetadata
{
    #region Protected Constructor

	/// <summary>
	/// Column ordinals run 0 to 9 in table order. Default holds the database-side default
	/// expression as text, and HasDefault marks columns the database can fill when an insert leaves
	/// them out.
	/// </summary>
	protected IntegrationServiceTaskMetadata()
	{
		_columns = new esColumnMetadataCollection();
		esColumnMetadata c;

		// Id is the only primary-key column, and its newid() default lets the database generate
		// the key.
		c = new esColumnMetadata("Id", 0, typeof(System.Guid), esSystemType.Guid);
		c.PropertyName = "Id";
		c.IsInPrimaryKey = true;
		c.NumericPrecision = 0;
		c.HasDefault = true;
		c.Default =  "(newid())" ;
		_columns.Add(c);

		// CreatedUtc defaults to getutcdate(), so the timestamp comes from the database clock
		// rather than the caller.
		c = new esColumnMetadata("CreatedUtc", 1, typeof(System.DateTime), esSystemType.DateTime);
		c.PropertyName = "CreatedUtc";
		c.NumericPrecision = 0;
		c.HasDefault = true;
		c.Default =  "(getutcdate())" ;
		_columns.Add(c);

		// IntegrationApplicationId has neither a default nor IsNullable, so every row must be
		// given a value.
		c = new esColumnMetadata("IntegrationApplicationId", 2, typeof(System.Guid), esSystemType.Guid);
		c.PropertyName = "IntegrationApplicationId";
		c.NumericPrecision = 0;
		_columns.Add(c);

		c = new esColumnMetadata("Task", 3, typeof(System.String), esSystemType.String);
		c.PropertyName = "Task";
		c.CharacterMaxLength = 50;
		c.NumericPrecision = 0;
		c.HasDefault = true;
		c.Default =  "('')" ;
		_columns.Add(c);

		// TaskComplete defaults to 0, a false bit, so a new task starts out incomplete.
		c = new esColumnMetadata("TaskComplete", 4, typeof(System.Boolean), esSystemType.Boolean);
		c.PropertyName = "TaskComplete";
		c.NumericPrecision = 0;
		c.HasDefault = true;
		c.Default =  "((0))" ;
		_columns.Add(c);

		// TaskRequest is nullable with no default, while TaskResult below is both nullable and
		// defaulted to an empty string; both allow far longer text than Task's 50 characters.
		c = new esColumnMetadata("TaskRequest", 5, typeof(System.String), esSystemType.String);
		c.PropertyName = "TaskRequest";
		c.CharacterMaxLength = 1073741823;
		c.NumericPrecision = 0;
		c.IsNullable = true;		
		_columns.Add(c);

		c = new esColumnMetadata("TaskResult", 6, typeof(System.String), esSystemType.String);
		c.PropertyName = "TaskResult";
		c.CharacterMaxLength = 1073741823;
		c.NumericPrecision = 0;
		c.HasDefault = true;
		c.Default =  "('')" ;
		c.IsNullable = true;		
		_columns.Add(c);

		// The three trailing Guid columns are nullable, so a task need not refer to a document, a
		// post-scan document or an owner instance.
		c = new esColumnMetadata("DocumentId", 7, typeof(System.Guid), esSystemType.Guid);
		c.PropertyName = "DocumentId";
		c.NumericPrecision = 0;
		c.IsNullable = true;		
		_columns.Add(c);

		c = new esColumnMetadata("PostScanDocumentId", 8, typeof(System.Guid), esSystemType.Guid);
		c.PropertyName = "PostScanDocumentId";
		c.NumericPrecision = 0;
		c.IsNullable = true;		
		_columns.Add(c);

		c = new esColumnMetadata("OwnerInstanceId", 9, typeof(System.Guid), esSystemType.Guid);
		c.PropertyName = "OwnerInstanceId";
		c.NumericPrecision = 0;
		c.IsNullable = true;		
		_columns.Add(c);


	}
    #endregion
	
	/// <summary>
	/// Returns the single instance built during static initialization; because the constructor is
	/// protected, this is the way to reach the metadata.
	/// </summary>
	static public IntegrationServiceTaskMetadata Meta()
	{
		return meta;
	}	
	
	public Guid DataID
	{
		get { return base._dataID; }
	}
	
	/// <summary>
	/// Always false, matching the single esDefault map that RegisterDelegateesDefault registers.
	/// </summary>
	public bool MultiProviderMode
	{
		get { return false; }
	}

	#region MetadataReader Implementation	
    
	public esColumnMetadataCollection Columns
	{
		get	{ return base._columns; }
	}

	#endregion
		
	#region Properties


	/// <summary>
	/// Each constant equals its ColumnNames twin and the name passed to esColumnMetadata. Renaming
	/// a column means changing all three, plus the type map key in esDefault.
	/// </summary>
	public class PropertyNames
	{
		public const string Id = "Id";
		public const string CreatedUtc = "CreatedUtc";
		public const string IntegrationApplicationId = "IntegrationApplicationId";
		public const string Task = "Task";
		public const string TaskComplete = "TaskComplete";
		public const string TaskRequest = "TaskRequest";
		public const string TaskResult = "TaskResult";
		public const string DocumentId = "DocumentId";
		public const string PostScanDocumentId = "PostScanDocumentId";
		public const string OwnerInstanceId = "OwnerInstanceId";
	}

    #endregion	
	
	#region ColumnNames
    public class ColumnNames
    {
        public const string Id = "Id";
        public const string CreatedUtc = "CreatedUtc";
        public const string IntegrationApplicationId = "IntegrationApplicationId";
        public const string Task = "Task";
        public const string TaskComplete = "TaskComplete";
        public const string TaskRequest = "TaskRequest";
        public const string TaskResult = "TaskResult";
        public const string DocumentId = "DocumentId";
        public const string PostScanDocumentId = "PostScanDocumentId";
        public const string OwnerInstanceId = "OwnerInstanceId";
    }
	#endregion
	
	/// <summary>
	/// Only "esDefault" is registered. For any other name the Dictionary indexer throws
	/// KeyNotFoundException before the null check runs, so the null branch only covers a null
	/// delegate stored under a known key.
	/// </summary>
	public esProviderSpecificMetadata GetProviderMetadata(string mapName)
	{
		MapToMeta mapMethod = mapDelegates[mapName];

		if (mapMethod != null)
			return mapMethod(mapName);
		else
			return null;
	}

	#region Private Methods

	/// <summary>
	/// Runs once, as the initializer of _esDefault; its int result exists only so it can serve as
	/// that initializer. A second call would make mapDelegates.Add throw ArgumentException on the
	/// duplicate esDefault key.
	/// </summary>
	private static int RegisterDelegateesDefault()
	{
		lock (typeof(IntegrationServiceTaskMetadata))
		{
			if(IntegrationServiceTaskMetadata.mapDelegates == null)
			{
                IntegrationServiceTaskMetadata.mapDelegates =
                    new Dictionary<string, MapToMeta>();
			}
			
			if (meta == null)
			{
				meta = new IntegrationServiceTaskMetadata();
			}
			
			// The delegate is bound to the shared instance, and calling it at once builds and
			// caches the esDefault map during type initialization.
			MapToMeta mapMethod = new MapToMeta(meta.esDefault);
			mapDelegates.Add("esDefault", mapMethod);
			mapMethod("esDefault");
		}
		
		return 0;
	}
	
	/// <summary>
	/// Builds the map on the first call and caches it in the inherited _providerMetadataMaps; later
	/// calls return the cached object. The local meta hides the static field of the same name.
	/// </summary>
	private esProviderSpecificMetadata esDefault(string mapName)
	{
		// The check uses mapName, but the store and the read use the fixed key esDefault, so the
		// two agree when mapName is "esDefault", the only registered name.
		if(!_providerMetadataMaps.ContainsKey(mapName))
		{
			esProviderSpecificMetadata meta = new esProviderSpecificMetadata();


			// Each key must match a column name from the constructor; each pair gives the SQL
			// Server type and the CLR type for that column.
			meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
			meta.AddTypeMap("CreatedUtc", new esTypeMap("datetime", "System.DateTime"));
			meta.AddTypeMap("IntegrationApplicationId", new esTypeMap("uniqueidentifier", "System.Guid"));
			meta.AddTypeMap("Task", new esTypeMap("nvarchar", "System.String"));
			meta.AddTypeMap("TaskComplete", new esTypeMap("bit", "System.Boolean"));
			meta.AddTypeMap("TaskRequest", new esTypeMap("nvarchar", "System.String"));
			meta.AddTypeMap("TaskResult", new esTypeMap("nvarchar", "System.String"));
			meta.AddTypeMap("DocumentId", new esTypeMap("uniqueidentifier", "System.Guid"));
			meta.AddTypeMap("PostScanDocumentId", new esTypeMap("uniqueidentifier", "System.Guid"));
			meta.AddTypeMap("OwnerInstanceId", new esTypeMap("uniqueidentifier", "System.Guid"));			
			
			
			
			meta.Source = "IntegrationServiceTask";
			meta.Destination = "IntegrationServiceTask";
			
			// These are the stored procedure names for the standard insert, update, delete,
			// load-all and load-by-primary-key operations.
			meta.spInsert = "proc_IntegrationServiceTaskInsert";
			meta.spUpdate = "proc_IntegrationServiceTaskUpdate";
			meta.spDelete = "proc_IntegrationServiceTaskDelete";
			meta.spLoadAll = "proc_IntegrationServiceTaskLoadAll";
			meta.spLoadByPrimaryKey = "proc_IntegrationServiceTaskLoadByPrimaryKey";
						
			this._providerMetadataMaps["esDefault"] = meta;
		}

		return this._providerMetadataMaps["esDefault"];
	}

	#endregion
	
	/// <summary>
	/// Static initializers run in text order, so this call runs first. Because meta and
	/// mapDelegates have no initializers, nothing later overwrites what it sets; adding "= null" to
	/// either field would wipe the registration.
	/// </summary>
	static private int _esDefault = RegisterDelegateesDefault();
	static private IntegrationServiceTaskMetadata meta;
	static protected Dictionary<string, MapToMeta> mapDelegates;

    #region Public Properly Mappings
    

    #endregion	
}
#endregion

}
