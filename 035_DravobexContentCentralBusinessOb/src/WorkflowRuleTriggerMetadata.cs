/*
 * Describes the three-column WorkflowRuleTrigger table to EntitySpaces: column order, types and
 * key, plus a default provider map that names the table and its stored procedures. A static field
 * initializer builds the single metadata instance when the type is first initialized. It registers
 * the "esDefault" map builder under that name and calls it once, so the map is cached.
 * GetProviderMetadata later looks builders up by map name.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class WorkflowRuleTriggerMetadata : esMetadata, IMetadata
	{
		private static WorkflowRuleTriggerMetadata meta;
		protected static Dictionary<string, MapToMeta> mapDelegates;
		
		/// <summary>
		/// Protected, so instances come only from the static registration below. Ordinals 0 to 2
		/// fix the column order. Only Id is in the primary key, and its database default lets a new
		/// row leave it unset.
		/// </summary>
		protected WorkflowRuleTriggerMetadata()
		{
			_columns = new esColumnMetadataCollection();

			esColumnMetadata c;

			c = new esColumnMetadata("Id", 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "Id";
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "(newid())";
			_columns.Add(c);

			c = new esColumnMetadata("WorkflowRuleId", 1, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "WorkflowRuleId";
			c.NumericPrecision = 0;
			_columns.Add(c);

			c = new esColumnMetadata("WorkflowTriggerId", 2, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "WorkflowTriggerId";
			c.NumericPrecision = 0;
			_columns.Add(c);
		}

		/// <summary>
		/// Returns the instance built by RegisterDelegateesDefault, which is set once the type's
		/// static initializer has run.
		/// </summary>
		public static WorkflowRuleTriggerMetadata Meta()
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
            public const string WorkflowRuleId = "WorkflowRuleId";
            public const string WorkflowTriggerId = "WorkflowTriggerId";
		}
		#endregion	
	
		#region PropertyNames
		public class PropertyNames
		{ 
            public const string Id = "Id";
            public const string WorkflowRuleId = "WorkflowRuleId";
            public const string WorkflowTriggerId = "WorkflowTriggerId";
		}
		#endregion		
		
		/// <summary>
		/// An unknown map name makes the dictionary indexer throw KeyNotFoundException, so the null
		/// check only covers a null delegate stored under a known name.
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
		/// Dictionary.Add throws on a duplicate key, so this can run only once; its one caller is
		/// the static _esDefault initializer.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(WorkflowRuleTriggerMetadata))
			{
                if(WorkflowRuleTriggerMetadata.mapDelegates == null)
                {
                    WorkflowRuleTriggerMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
                }
                
				if (WorkflowRuleTriggerMetadata.meta == null)
				{
					WorkflowRuleTriggerMetadata.meta = new WorkflowRuleTriggerMetadata();
				}

				MapToMeta mapMethod = new MapToMeta(meta.esDefault);						
				mapDelegates.Add("esDefault", mapMethod);
				mapMethod("esDefault");
			}
			return 0;
		}		
				
		/// <summary>
		/// Builds the map only when none is cached: every column maps to uniqueidentifier, Source
		/// and Destination name the table, and the sp fields name the procedures used for
		/// stored-procedure access. The result is stored and returned under the "esDefault" key.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();

				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("WorkflowRuleId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("WorkflowTriggerId", new esTypeMap("uniqueidentifier", "System.Guid"));			
				meta.Source = "WorkflowRuleTrigger";
				meta.Destination = "WorkflowRuleTrigger";
				
				meta.spInsert = "proc_WorkflowRuleTriggerInsert";
				meta.spUpdate = "proc_WorkflowRuleTriggerUpdate";		
				meta.spDelete = "proc_WorkflowRuleTriggerDelete";
				meta.spLoadAll = "proc_WorkflowRuleTriggerLoadAll";
				meta.spLoadByPrimaryKey = "proc_WorkflowRuleTriggerLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}

		#endregion

        /// <summary>
        /// Static initializers run in textual order, and meta and mapDelegates have none of their
        /// own, so this call is what fills them; the returned 0 is not read in this class.
        /// </summary>
        static private int _esDefault = WorkflowRuleTriggerMetadata.RegisterDelegateesDefault();
	}
}
