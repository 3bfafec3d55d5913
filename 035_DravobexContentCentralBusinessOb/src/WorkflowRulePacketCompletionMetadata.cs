/*
 * Describes the WorkflowRulePacketCompletion table to EntitySpaces: five columns with ordinals 0
 * to 4, a SQL Server type map, the table name and five stored procedure names. Static
 * initialization builds one shared instance, then registers and runs esDefault so the provider map
 * is cached. The static constructor then passes PacketTemplateKeyFieldValue to
 * MultiValueStorageMetadata.Widen. Meta() and GetProviderMetadata give access to the instance and
 * the map.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class WorkflowRulePacketCompletionMetadata : esMetadata, IMetadata
	{
		#region Protected Constructor
		/// <summary>
		/// Protected; the shared instance is created in RegisterDelegateesDefault. None of the five
		/// columns is marked nullable, and only Id is a key.
		/// </summary>
		protected WorkflowRulePacketCompletionMetadata()
		{
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;	
			// Id is the only column with a database default, newid(), which records that SQL
			// Server can generate the GUID.
			c = new esColumnMetadata(WorkflowRulePacketCompletionMetadata.ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = WorkflowRulePacketCompletionMetadata.PropertyNames.Id;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(newid())";
			_columns.Add(c);
				
			c = new esColumnMetadata(WorkflowRulePacketCompletionMetadata.ColumnNames.WorkflowRuleId, 1, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = WorkflowRulePacketCompletionMetadata.PropertyNames.WorkflowRuleId;
			c.NumericPrecision = 0;
			_columns.Add(c);
				
			c = new esColumnMetadata(WorkflowRulePacketCompletionMetadata.ColumnNames.PacketTemplateId, 2, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = WorkflowRulePacketCompletionMetadata.PropertyNames.PacketTemplateId;
			c.NumericPrecision = 0;
			_columns.Add(c);
				
			// Declared at 256 characters. The static constructor later passes this column's name
			// to Widen.
			c = new esColumnMetadata(WorkflowRulePacketCompletionMetadata.ColumnNames.PacketTemplateKeyFieldValue, 3, typeof(string), esSystemType.String);
			c.PropertyName = WorkflowRulePacketCompletionMetadata.PropertyNames.PacketTemplateKeyFieldValue;
			c.CharacterMaxLength = 256;
			c.NumericPrecision = 0;
			_columns.Add(c);
				
			// No HasDefault is set for ModifiedUtc here, and it is not nullable.
			c = new esColumnMetadata(WorkflowRulePacketCompletionMetadata.ColumnNames.ModifiedUtc, 4, typeof(System.DateTime), esSystemType.DateTime);
			c.PropertyName = WorkflowRulePacketCompletionMetadata.PropertyNames.ModifiedUtc;
			c.NumericPrecision = 0;
			_columns.Add(c);
				
		}
		#endregion
		
		/// <summary>
		/// Triggers static initialization first, so the returned instance has already been built
		/// and its provider map cached.
		/// </summary>
		static public WorkflowRulePacketCompletionMetadata Meta()
		{
			return meta;
		}	
		
		public Guid DataID
		{
			get { return base._dataID; }
		}
		
		/// <summary>
		/// Always false; only the esDefault map is registered.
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
			public const string WorkflowRuleId = "WorkflowRuleId";
			public const string PacketTemplateId = "PacketTemplateId";
			public const string PacketTemplateKeyFieldValue = "PacketTemplateKeyFieldValue";
			public const string ModifiedUtc = "ModifiedUtc";
		}
		#endregion	
	
		#region PropertyNames
		public class PropertyNames
		{ 
			public const string Id = "Id";
			public const string WorkflowRuleId = "WorkflowRuleId";
			public const string PacketTemplateId = "PacketTemplateId";
			public const string PacketTemplateKeyFieldValue = "PacketTemplateKeyFieldValue";
			public const string ModifiedUtc = "ModifiedUtc";
		}
		#endregion	
		
		/// <summary>
		/// Only "esDefault" is registered; any other name makes the Dictionary indexer throw
		/// KeyNotFoundException before the null check.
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
		/// Called from the _esDefault field initializer. It creates the dictionary and the shared
		/// instance, adds esDefault (a duplicate key would throw ArgumentException) and calls it
		/// once to cache the map.
		/// </summary>
		private static int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(WorkflowRulePacketCompletionMetadata))
			{
				if (mapDelegates == null)
				{
					mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if (meta == null)
				{
					meta = new WorkflowRulePacketCompletionMetadata();
				}
				
				MapToMeta mapDelegate = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapDelegate);
				mapDelegate("esDefault");
			}
			return 0;
		}		
		
		/// <summary>
		/// Builds the type map, table name and procedure names on first use and caches them under
		/// "esDefault" in the instance's _providerMetadataMaps; later calls return that cached
		/// object.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				// Local meta shadows the static field; it is the provider metadata, not the class
				// instance.
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				
				
				// Each column gets its SQL Server type and CLR type, matching the esSystemType set
				// in the constructor.
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("WorkflowRuleId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("PacketTemplateId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("PacketTemplateKeyFieldValue", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("ModifiedUtc", new esTypeMap("datetime", "System.DateTime"));	
				
				
				
				meta.Source = "WorkflowRulePacketCompletion";
				meta.Destination = "WorkflowRulePacketCompletion";
				
				meta.spInsert = "proc_WorkflowRulePacketCompletionInsert";				
				meta.spUpdate = "proc_WorkflowRulePacketCompletionUpdate";		
				meta.spDelete = "proc_WorkflowRulePacketCompletionDelete";
				meta.spLoadAll = "proc_WorkflowRulePacketCompletionLoadAll";
				meta.spLoadByPrimaryKey = "proc_WorkflowRulePacketCompletionLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}
			
			return this._providerMetadataMaps["esDefault"];
		}
		
		#endregion
		
		static private WorkflowRulePacketCompletionMetadata meta;
		protected static Dictionary<string, MapToMeta> mapDelegates;
		/// <summary>
		/// The initializer runs RegisterDelegateesDefault during static initialization, so meta is
		/// set before the static constructor body runs.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();

		/// <summary>
		/// Runs once per application domain, after the field initializers, passing the complete
		/// column collection and the PacketTemplateKeyFieldValue name to Widen.
		/// </summary>
		static WorkflowRulePacketCompletionMetadata()
		{
			MultiValueStorageMetadata.Widen(WorkflowRulePacketCompletionMetadata.meta.Columns, "PacketTemplateKeyFieldValue");		
		}
	}
}
