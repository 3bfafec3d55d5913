/*
 * Describes the WorkflowServiceTask table to EntitySpaces: the constructor builds six column
 * descriptions with ordinals 0 to 5, and the provider map supplies SQL type names, the table name
 * and stored procedure names. A static field initializer calls RegisterDelegateesDefault during
 * type initialization. That call creates the shared instance, registers its esDefault method under
 * the key "esDefault", and runs it once so the provider map is built straight away. Meta hands out
 * the shared instance, and GetProviderMetadata returns the cached map through the registered
 * delegate.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class WorkflowServiceTaskMetadata : esMetadata, IMetadata
	{
		protected WorkflowServiceTaskMetadata()
		{
			// Columns are added in ordinal order, so the position in _columns matches the ordinal
			// passed to each esColumnMetadata.
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;

			// Id is the only primary key column, and the database default newid() fills it when no
			// value is given.
			c = new esColumnMetadata(WorkflowServiceTaskMetadata.ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = WorkflowServiceTaskMetadata.PropertyNames.Id;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(newid())";
			_columns.Add(c);

			c = new esColumnMetadata(WorkflowServiceTaskMetadata.ColumnNames.CreatedUtc, 1, typeof(System.DateTime), esSystemType.DateTime);
			c.PropertyName = WorkflowServiceTaskMetadata.PropertyNames.CreatedUtc;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(getutcdate())";
			_columns.Add(c);

			// Task holds at most 50 characters and defaults to an empty string in the database.
			c = new esColumnMetadata(WorkflowServiceTaskMetadata.ColumnNames.Task, 2, typeof(System.String), esSystemType.String);
			c.PropertyName = WorkflowServiceTaskMetadata.PropertyNames.Task;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);

			c = new esColumnMetadata(WorkflowServiceTaskMetadata.ColumnNames.TaskComplete, 3, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = WorkflowServiceTaskMetadata.PropertyNames.TaskComplete;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);

			// TaskRequest and TaskResult are the only nullable columns and the only ones without a
			// database default.
			c = new esColumnMetadata(WorkflowServiceTaskMetadata.ColumnNames.TaskRequest, 4, typeof(System.String), esSystemType.String);
			c.PropertyName = WorkflowServiceTaskMetadata.PropertyNames.TaskRequest;
			c.CharacterMaxLength = 1073741823;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata(WorkflowServiceTaskMetadata.ColumnNames.TaskResult, 5, typeof(System.String), esSystemType.String);
			c.PropertyName = WorkflowServiceTaskMetadata.PropertyNames.TaskResult;
			c.CharacterMaxLength = 1073741823;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

		}
	
		public static WorkflowServiceTaskMetadata Meta()
		{
			return meta;
		}	
		
		public System.Guid DataID
		{
			get { return base._dataID; }
		}

		/// <summary>
		/// False because only the single "esDefault" map is registered.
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
			 public const string CreatedUtc = "CreatedUtc";
			 public const string Task = "Task";
			 public const string TaskComplete = "TaskComplete";
			 public const string TaskRequest = "TaskRequest";
			 public const string TaskResult = "TaskResult";
		}
		#endregion	
	
		#region PropertyNames
		public class PropertyNames
		{ 
			 public const string Id = "Id";
			 public const string CreatedUtc = "CreatedUtc";
			 public const string Task = "Task";
			 public const string TaskComplete = "TaskComplete";
			 public const string TaskRequest = "TaskRequest";
			 public const string TaskResult = "TaskResult";
		}
		#endregion	

		#region Trace
	   /// <summary>
	   /// Static field initializers run in textual order, and meta and mapDelegates have no
	   /// initializers of their own, so the values this call assigns are not overwritten
	   /// afterwards.
	   /// </summary>
	   private static int _esDefault = RegisterDelegateesDefault();
		#endregion
			
		#region MapDelegates

		protected static System.Collections.Generic.Dictionary<string, esMetadata.MapToMeta> mapDelegates;
	
		static private int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(WorkflowServiceTaskMetadata))
			{
				if (WorkflowServiceTaskMetadata.mapDelegates == null)
				{
					WorkflowServiceTaskMetadata.mapDelegates = new System.Collections.Generic.Dictionary<string, esMetadata.MapToMeta>();
				}
				
				if (WorkflowServiceTaskMetadata.meta == null)
				{
					WorkflowServiceTaskMetadata.meta = new WorkflowServiceTaskMetadata();
				}
				
				// Calling the delegate here builds and caches the provider map during type
				// initialization rather than on first use.
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				mapMethod("esDefault");
			}

			return 0;
		}		
				
		/// <summary>
		/// Builds the provider map once and stores it under "esDefault"; later calls return the
		/// cached object.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();


				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("CreatedUtc", new esTypeMap("datetime", "System.DateTime"));
				meta.AddTypeMap("Task", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("TaskComplete", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("TaskRequest", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("TaskResult", new esTypeMap("nvarchar", "System.String"));			
				
			
				// Reads and writes both target the same table.
				meta.Source = "WorkflowServiceTask";
				meta.Destination = "WorkflowServiceTask";
				
				// These names are used when the connection runs in stored procedure mode, for
				// example spLoadByPrimaryKey in the entity's key lookup.
				meta.spInsert = "proc_WorkflowServiceTaskInsert";				
				meta.spUpdate = "proc_WorkflowServiceTaskUpdate";		
				meta.spDelete = "proc_WorkflowServiceTaskDelete";
				meta.spLoadAll = "proc_WorkflowServiceTaskLoadAll";
				meta.spLoadByPrimaryKey = "proc_WorkflowServiceTaskLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}

		#endregion
		
		static private WorkflowServiceTaskMetadata meta;
		
		/// <summary>
		/// The dictionary indexer throws KeyNotFoundException for a name that was never registered,
		/// so the null branch is reached only if a null delegate was stored.
		/// </summary>
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			MapToMeta mapDelegate = mapDelegates[mapName];
			
			if (mapDelegate != null)
				return mapDelegate(mapName);
			else
				return null;
		}

	}
}
