/*
 * Describes the WorkflowExportQueueItem table to EntitySpaces. The constructor lists twenty
 * columns with their ordinals, CLR types, key, nullability, length limits and database defaults.
 * esDefault adds the SQL Server type map, the table name and the stored procedure names. During
 * static initialization, RegisterDelegateesDefault builds one shared instance, stores esDefault as
 * the "esDefault" delegate and calls it once, so the provider map is cached before any caller asks
 * for it. The static constructor then passes the finished column collection to
 * MultiValueStorageMetadata.Widen for PacketTemplateKeyFieldValue, and callers reach the instance
 * through Meta() and the map through GetProviderMetadata.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class WorkflowExportQueueItemMetadata : esMetadata, IMetadata
	{
		#region Protected Constructor
		/// <summary>
		/// Protected, so only this class and its subclasses can construct it; the shared instance
		/// is made in RegisterDelegateesDefault. The second argument to each esColumnMetadata is
		/// the column's ordinal, running 0 through 19 in the order the columns are added here.
		/// </summary>
		protected WorkflowExportQueueItemMetadata()
		{
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;	
			// Id is the only column marked as primary key, and its database default newid()
			// records that SQL Server can generate the GUID.
			c = new esColumnMetadata(WorkflowExportQueueItemMetadata.ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = WorkflowExportQueueItemMetadata.PropertyNames.Id;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(newid())";
			_columns.Add(c);
				
			c = new esColumnMetadata(WorkflowExportQueueItemMetadata.ColumnNames.IntegrationApplicationId, 1, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = WorkflowExportQueueItemMetadata.PropertyNames.IntegrationApplicationId;
			c.NumericPrecision = 0;
			_columns.Add(c);
				
			c = new esColumnMetadata(WorkflowExportQueueItemMetadata.ColumnNames.WorkflowActionId, 2, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = WorkflowExportQueueItemMetadata.PropertyNames.WorkflowActionId;
			c.NumericPrecision = 0;
			_columns.Add(c);
				
			// WorkflowRuleId is nullable, while the integration application and action ids above
			// are not.
			c = new esColumnMetadata(WorkflowExportQueueItemMetadata.ColumnNames.WorkflowRuleId, 3, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = WorkflowExportQueueItemMetadata.PropertyNames.WorkflowRuleId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
				
			// Character limits differ per string column: 50 for the rule name, 256 for the action
			// name and 100 for the trigger summary. None of these three is marked nullable.
			c = new esColumnMetadata(WorkflowExportQueueItemMetadata.ColumnNames.WorkflowRuleName, 4, typeof(string), esSystemType.String);
			c.PropertyName = WorkflowExportQueueItemMetadata.PropertyNames.WorkflowRuleName;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			_columns.Add(c);
				
			c = new esColumnMetadata(WorkflowExportQueueItemMetadata.ColumnNames.WorkflowActionName, 5, typeof(string), esSystemType.String);
			c.PropertyName = WorkflowExportQueueItemMetadata.PropertyNames.WorkflowActionName;
			c.CharacterMaxLength = 256;
			c.NumericPrecision = 0;
			_columns.Add(c);
				
			c = new esColumnMetadata(WorkflowExportQueueItemMetadata.ColumnNames.TriggerSummary, 6, typeof(string), esSystemType.String);
			c.PropertyName = WorkflowExportQueueItemMetadata.PropertyNames.TriggerSummary;
			c.CharacterMaxLength = 100;
			c.NumericPrecision = 0;
			_columns.Add(c);
				
			c = new esColumnMetadata(WorkflowExportQueueItemMetadata.ColumnNames.DocumentId, 7, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = WorkflowExportQueueItemMetadata.PropertyNames.DocumentId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
				
			// Status, AttemptCount, LastEventLoggedAttempt and ObjectType are not nullable and all
			// default to 0 in the database, so a row inserted without them starts at zero on each.
			c = new esColumnMetadata(WorkflowExportQueueItemMetadata.ColumnNames.Status, 8, typeof(int), esSystemType.Int32);
			c.PropertyName = WorkflowExportQueueItemMetadata.PropertyNames.Status;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
				
			c = new esColumnMetadata(WorkflowExportQueueItemMetadata.ColumnNames.AttemptCount, 9, typeof(int), esSystemType.Int32);
			c.PropertyName = WorkflowExportQueueItemMetadata.PropertyNames.AttemptCount;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
				
			// NextAttemptUtc is both nullable and defaulted to getutcdate(). An insert that omits
			// it gets the current UTC time, while an explicit null can still be stored.
			// LastAttemptUtc below has no default.
			c = new esColumnMetadata(WorkflowExportQueueItemMetadata.ColumnNames.NextAttemptUtc, 10, typeof(System.DateTime), esSystemType.DateTime);
			c.PropertyName = WorkflowExportQueueItemMetadata.PropertyNames.NextAttemptUtc;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			c.HasDefault = true;
			c.Default = @"(getutcdate())";
			_columns.Add(c);
				
			c = new esColumnMetadata(WorkflowExportQueueItemMetadata.ColumnNames.LastAttemptUtc, 11, typeof(System.DateTime), esSystemType.DateTime);
			c.PropertyName = WorkflowExportQueueItemMetadata.PropertyNames.LastAttemptUtc;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
				
			// The limit of 1073741823 characters is far above the 512 given to LastErrorShort next
			// to it.
			c = new esColumnMetadata(WorkflowExportQueueItemMetadata.ColumnNames.LastError, 12, typeof(string), esSystemType.String);
			c.PropertyName = WorkflowExportQueueItemMetadata.PropertyNames.LastError;
			c.CharacterMaxLength = 1073741823;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
				
			c = new esColumnMetadata(WorkflowExportQueueItemMetadata.ColumnNames.LastErrorShort, 13, typeof(string), esSystemType.String);
			c.PropertyName = WorkflowExportQueueItemMetadata.PropertyNames.LastErrorShort;
			c.CharacterMaxLength = 512;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
				
			c = new esColumnMetadata(WorkflowExportQueueItemMetadata.ColumnNames.LastEventLoggedAttempt, 14, typeof(int), esSystemType.Int32);
			c.PropertyName = WorkflowExportQueueItemMetadata.PropertyNames.LastEventLoggedAttempt;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
				
			c = new esColumnMetadata(WorkflowExportQueueItemMetadata.ColumnNames.CreatedUtc, 15, typeof(System.DateTime), esSystemType.DateTime);
			c.PropertyName = WorkflowExportQueueItemMetadata.PropertyNames.CreatedUtc;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(getutcdate())";
			_columns.Add(c);
				
			c = new esColumnMetadata(WorkflowExportQueueItemMetadata.ColumnNames.ModifiedUtc, 16, typeof(System.DateTime), esSystemType.DateTime);
			c.PropertyName = WorkflowExportQueueItemMetadata.PropertyNames.ModifiedUtc;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(getutcdate())";
			_columns.Add(c);
				
			// ObjectType gets ordinal 17 here, even though ColumnNames and the type map list it
			// right after TriggerSummary.
			c = new esColumnMetadata(WorkflowExportQueueItemMetadata.ColumnNames.ObjectType, 17, typeof(int), esSystemType.Int32);
			c.PropertyName = WorkflowExportQueueItemMetadata.PropertyNames.ObjectType;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
				
			c = new esColumnMetadata(WorkflowExportQueueItemMetadata.ColumnNames.PacketTemplateId, 18, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = WorkflowExportQueueItemMetadata.PropertyNames.PacketTemplateId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
				
			// PacketTemplateKeyFieldValue is declared nullable at 256 characters. The static
			// constructor later passes this column's name to Widen, after the whole collection
			// exists.
			c = new esColumnMetadata(WorkflowExportQueueItemMetadata.ColumnNames.PacketTemplateKeyFieldValue, 19, typeof(string), esSystemType.String);
			c.PropertyName = WorkflowExportQueueItemMetadata.PropertyNames.PacketTemplateKeyFieldValue;
			c.CharacterMaxLength = 256;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
				
		}
		#endregion
		
		/// <summary>
		/// Calling this static method triggers static initialization first, so the instance has
		/// been built and its provider map cached by the time the method returns.
		/// </summary>
		static public WorkflowExportQueueItemMetadata Meta()
		{
			return meta;
		}	
		
		/// <summary>
		/// Exposes the base class's _dataID unchanged.
		/// </summary>
		public Guid DataID
		{
			get { return base._dataID; }
		}
		
		/// <summary>
		/// Always false; this metadata registers a single provider map, esDefault.
		/// </summary>
		public bool MultiProviderMode
		{
			get { return false; }
		}
		
		/// <summary>
		/// The same collection object the static constructor hands to Widen, so any change Widen
		/// makes is visible here.
		/// </summary>
		public esColumnMetadataCollection Columns
		{
			get	{ return base._columns; }
		}
		
		#region ColumnNames
		/// <summary>
		/// Database column names. Each equals its PropertyNames counterpart, so one string
		/// identifies both the column and the property.
		/// </summary>
		public class ColumnNames
		{ 
			public const string Id = "Id";
			public const string IntegrationApplicationId = "IntegrationApplicationId";
			public const string WorkflowActionId = "WorkflowActionId";
			public const string WorkflowRuleId = "WorkflowRuleId";
			public const string WorkflowRuleName = "WorkflowRuleName";
			public const string WorkflowActionName = "WorkflowActionName";
			public const string TriggerSummary = "TriggerSummary";
			public const string ObjectType = "ObjectType";
			public const string DocumentId = "DocumentId";
			public const string PacketTemplateId = "PacketTemplateId";
			public const string PacketTemplateKeyFieldValue = "PacketTemplateKeyFieldValue";
			public const string Status = "Status";
			public const string AttemptCount = "AttemptCount";
			public const string NextAttemptUtc = "NextAttemptUtc";
			public const string LastAttemptUtc = "LastAttemptUtc";
			public const string LastError = "LastError";
			public const string LastErrorShort = "LastErrorShort";
			public const string LastEventLoggedAttempt = "LastEventLoggedAttempt";
			public const string CreatedUtc = "CreatedUtc";
			public const string ModifiedUtc = "ModifiedUtc";
		}
		#endregion	
	
		#region PropertyNames
		/// <summary>
		/// Entity property names, assigned to each column's PropertyName in the constructor.
		/// </summary>
		public class PropertyNames
		{ 
			public const string Id = "Id";
			public const string IntegrationApplicationId = "IntegrationApplicationId";
			public const string WorkflowActionId = "WorkflowActionId";
			public const string WorkflowRuleId = "WorkflowRuleId";
			public const string WorkflowRuleName = "WorkflowRuleName";
			public const string WorkflowActionName = "WorkflowActionName";
			public const string TriggerSummary = "TriggerSummary";
			public const string ObjectType = "ObjectType";
			public const string DocumentId = "DocumentId";
			public const string PacketTemplateId = "PacketTemplateId";
			public const string PacketTemplateKeyFieldValue = "PacketTemplateKeyFieldValue";
			public const string Status = "Status";
			public const string AttemptCount = "AttemptCount";
			public const string NextAttemptUtc = "NextAttemptUtc";
			public const string LastAttemptUtc = "LastAttemptUtc";
			public const string LastError = "LastError";
			public const string LastErrorShort = "LastErrorShort";
			public const string LastEventLoggedAttempt = "LastEventLoggedAttempt";
			public const string CreatedUtc = "CreatedUtc";
			public const string ModifiedUtc = "ModifiedUtc";
		}
		#endregion	
		
		/// <summary>
		/// Looks up the delegate for mapName and runs it, which returns the cached provider
		/// metadata. Only "esDefault" is registered, so any other name makes the Dictionary indexer
		/// throw KeyNotFoundException before the null check is reached.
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
		/// This method runs as the initializer of _esDefault, during static initialization and
		/// before the static constructor body. It creates the dictionary and the shared instance if
		/// they are absent, then registers esDefault. Dictionary.Add throws ArgumentException on a
		/// duplicate key, so a second call would fail. The returned 0 only gives the field
		/// initializer a value.
		/// </summary>
		private static int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(WorkflowExportQueueItemMetadata))
			{
				if (mapDelegates == null)
				{
					mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if (meta == null)
				{
					meta = new WorkflowExportQueueItemMetadata();
				}
				
				// The delegate is bound to the shared instance, so the map it builds is cached in
				// that instance's _providerMetadataMaps.
				MapToMeta mapDelegate = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapDelegate);
				// Running it now fills the cache, so later GetProviderMetadata calls only read the
				// stored object.
				mapDelegate("esDefault");
			}
			return 0;
		}		
		
		/// <summary>
		/// Builds the provider metadata on the first call and returns the cached object afterwards.
		/// The presence check uses mapName, but the store and the return use the fixed key
		/// "esDefault"; the only registered name is "esDefault", so both refer to the same entry.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				// This local meta shadows the static field of the same name; it holds provider
				// metadata, not the class instance.
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				
				
				// Each entry pairs a column with its SQL Server type and CLR type
				// (uniqueidentifier to Guid, nvarchar to String, int to Int32, datetime to
				// DateTime). These match the esSystemType values given in the constructor.
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("IntegrationApplicationId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("WorkflowActionId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("WorkflowRuleId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("WorkflowRuleName", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("WorkflowActionName", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("TriggerSummary", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("ObjectType", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("DocumentId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("PacketTemplateId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("PacketTemplateKeyFieldValue", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("Status", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("AttemptCount", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("NextAttemptUtc", new esTypeMap("datetime", "System.DateTime"));
				meta.AddTypeMap("LastAttemptUtc", new esTypeMap("datetime", "System.DateTime"));
				meta.AddTypeMap("LastError", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("LastErrorShort", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("LastEventLoggedAttempt", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("CreatedUtc", new esTypeMap("datetime", "System.DateTime"));
				meta.AddTypeMap("ModifiedUtc", new esTypeMap("datetime", "System.DateTime"));	
				
				
				
				meta.Source = "WorkflowExportQueueItem";
				meta.Destination = "WorkflowExportQueueItem";
				
				// Names of the stored procedures for insert, update, delete, load-all and
				// load-by-primary-key on this table.
				meta.spInsert = "proc_WorkflowExportQueueItemInsert";				
				meta.spUpdate = "proc_WorkflowExportQueueItemUpdate";		
				meta.spDelete = "proc_WorkflowExportQueueItemDelete";
				meta.spLoadAll = "proc_WorkflowExportQueueItemLoadAll";
				meta.spLoadByPrimaryKey = "proc_WorkflowExportQueueItemLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}
			
			return this._providerMetadataMaps["esDefault"];
		}
		
		#endregion
		
		/// <summary>
		/// Shared instance returned by Meta(); it is assigned only in RegisterDelegateesDefault.
		/// </summary>
		static private WorkflowExportQueueItemMetadata meta;
		/// <summary>
		/// Maps a map name to its delegate; RegisterDelegateesDefault adds only the "esDefault"
		/// entry.
		/// </summary>
		protected static Dictionary<string, MapToMeta> mapDelegates;
		/// <summary>
		/// C# runs static field initializers in textual order before the static constructor body.
		/// This initializer is what calls RegisterDelegateesDefault, so meta is set before the
		/// static constructor uses it.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();

		/// <summary>
		/// Runs once per application domain, after the field initializers above, so meta and its
		/// column collection already exist when Widen is called.
		/// </summary>
		static WorkflowExportQueueItemMetadata()
		{
			MultiValueStorageMetadata.Widen(WorkflowExportQueueItemMetadata.meta.Columns, "PacketTemplateKeyFieldValue");		
		}
	}
}
