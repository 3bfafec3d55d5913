/*
 * Describes the WorkflowRuleAction table to the EntitySpaces layer. It records four columns with
 * their ordinals, types, key and defaults, and one provider map named "esDefault" that holds
 * database type names, the table name and stored procedure names. During static initialization,
 * RegisterDelegateesDefault creates, under a lock, the delegate dictionary, then the singleton,
 * then the cached provider map. Meta() returns that singleton, and GetProviderMetadata finds a map
 * by name through the delegate dictionary.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;


namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class WorkflowRuleActionMetadata : esMetadata, IMetadata
	{

		#region Protected Constructor

		/// <summary>
		/// Protected so that the only instance is the singleton made in RegisterDelegateesDefault.
		/// The ordinals 0 to 3 given below fix each column's position in the collection.
		/// </summary>
		protected WorkflowRuleActionMetadata()
		{
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;	

			// Id is the primary key and has a database-side default, so a new row can be saved
			// without the code supplying a Guid.
			c = new esColumnMetadata(WorkflowRuleActionMetadata.ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = WorkflowRuleActionMetadata.PropertyNames.Id;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(newid())";
			_columns.Add(c);
				
			c = new esColumnMetadata(WorkflowRuleActionMetadata.ColumnNames.WorkflowRuleId, 1, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = WorkflowRuleActionMetadata.PropertyNames.WorkflowRuleId;
			c.NumericPrecision = 0;	
			_columns.Add(c);
				
			c = new esColumnMetadata(WorkflowRuleActionMetadata.ColumnNames.WorkflowActionId, 2, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = WorkflowRuleActionMetadata.PropertyNames.WorkflowActionId;
			c.NumericPrecision = 0;	
			_columns.Add(c);
				
			// A precision of 10 is the digit count of the largest 32-bit int, 2147483647. The
			// "((0))" default lets the database fill ItemOrder when no value is given.
			c = new esColumnMetadata(WorkflowRuleActionMetadata.ColumnNames.ItemOrder, 3, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = WorkflowRuleActionMetadata.PropertyNames.ItemOrder;
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
				
		}
		#endregion
	
		static public WorkflowRuleActionMetadata Meta()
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
		
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			// The dictionary indexer throws KeyNotFoundException for a name that was never
			// registered, so the null branch only covers a stored null delegate. Only "esDefault"
			// is registered here.
			MapToMeta mapMethod = mapDelegates[mapName];

			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
		}
		
        #region ColumnNames
        public class ColumnNames
        {
			public const string Id = "Id";
			public const string WorkflowRuleId = "WorkflowRuleId";
			public const string WorkflowActionId = "WorkflowActionId";
			public const string ItemOrder = "ItemOrder";
		}
		#endregion	
	
		#region PropertyNames
        public class PropertyNames
        {
			public const string Id = "Id";
			public const string WorkflowRuleId = "WorkflowRuleId";
			public const string WorkflowActionId = "WorkflowActionId";
			public const string ItemOrder = "ItemOrder";
		}
		#endregion
		
		#region Protected *MapDelegates Methods

		/// <summary>
		/// Runs once, from the initializer of _esDefault. A second call would throw on the
		/// duplicate "esDefault" key in mapDelegates.Add.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			// Singleton utilized to hookup MetaData to DataTable
			lock (typeof(WorkflowRuleActionMetadata))
			{
				if (WorkflowRuleActionMetadata.mapDelegates == null)
				{
					WorkflowRuleActionMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if (WorkflowRuleActionMetadata.meta == null)
				{
					WorkflowRuleActionMetadata.meta = new WorkflowRuleActionMetadata();
				}
				
				MapToMeta mapMethod = new MapToMeta(WorkflowRuleActionMetadata.meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				// Calling the delegate at once builds and caches the provider metadata now rather
				// than on the first lookup.
				mapMethod("esDefault");
			}
			return 0;
		}

		/// <summary>
		/// Builds the map on the first call and stores it in _providerMetadataMaps. Later calls
		/// with "esDefault" return that same stored object, so every caller shares it.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
	

				
				// Each entry pairs a column with its database type name and its .NET type name.
				meta.AddTypeMap(@"Id", new esTypeMap(@"uniqueidentifier", @"System.Guid"));
				meta.AddTypeMap(@"WorkflowRuleId", new esTypeMap(@"uniqueidentifier", @"System.Guid"));
				meta.AddTypeMap(@"WorkflowActionId", new esTypeMap(@"uniqueidentifier", @"System.Guid"));
				meta.AddTypeMap(@"ItemOrder", new esTypeMap(@"int", @"System.Int32"));				
				
				
				
				meta.Source = "WorkflowRuleAction";
				meta.Destination = "WorkflowRuleAction";
				
				meta.spInsert = "proc_WorkflowRuleActionInsert";				
				meta.spUpdate = "proc_WorkflowRuleActionUpdate";		
				meta.spDelete = "proc_WorkflowRuleActionDelete";
				meta.spLoadAll = "proc_WorkflowRuleActionLoadAll";
				meta.spLoadByPrimaryKey = "proc_WorkflowRuleActionLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}

		#endregion
		
		static private WorkflowRuleActionMetadata meta;
		static protected Dictionary<string, MapToMeta> mapDelegates;
		/// <summary>
		/// Static fields initialize in textual order, so meta and mapDelegates are still null when
		/// this runs, and RegisterDelegateesDefault creates them. The int result exists only so the
		/// call can sit in a field initializer.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
	}
}
