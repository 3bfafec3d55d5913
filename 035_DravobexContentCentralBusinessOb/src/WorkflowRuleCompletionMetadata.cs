/*
 * Describes the WorkflowRuleCompletion table to EntitySpaces: its five columns with their .NET and
 * SQL Server types, the table used for reads and writes, and the stored procedures for insert,
 * update, delete and loads. A static field initializer calls RegisterDelegateesDefault once when
 * the type is initialised. That call creates the single metadata instance, registers the esDefault
 * map builder in mapDelegates and builds that map at once. Meta() then hands out that instance,
 * and GetProviderMetadata finds the builder by name, which returns the cached map.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using System.Data.SqlClient;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class WorkflowRuleCompletionMetadata : esMetadata, IMetadata
	{
		/// <summary>
		/// Singleton instance. It is set only inside RegisterDelegateesDefault, which the static
		/// initializer of _esDefault runs before Meta() can be reached.
		/// </summary>
		private static WorkflowRuleCompletionMetadata meta;
		/// <summary>
		/// Maps a map name to its builder delegate. After registration it holds only "esDefault".
		/// </summary>
		protected static Dictionary<string, esMetadata.MapToMeta> mapDelegates;
		
		public class ColumnNames
		{
			public const string Id = "Id";
			public const string WorkflowRuleId = "WorkflowRuleId";
			public const string DocumentId = "DocumentId";
			public const string PostScanDocumentId = "PostScanDocumentId";
			public const string ModifiedUtc = "ModifiedUtc";
		}

		public class PropertyNames
		{
			public const string Id = "Id";
			public const string WorkflowRuleId = "WorkflowRuleId";
			public const string DocumentId = "DocumentId";
			public const string PostScanDocumentId = "PostScanDocumentId";
			public const string ModifiedUtc = "ModifiedUtc";
		}
		
		/// <summary>
		/// The constructor is protected, so instances come from the registration step. Column
		/// ordinals 0 to 4 follow the order of the Add calls below.
		/// </summary>
		protected WorkflowRuleCompletionMetadata()
		{
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;

			c = new esColumnMetadata(WorkflowRuleCompletionMetadata.ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = WorkflowRuleCompletionMetadata.PropertyNames.Id;
			// Id is the only primary-key column. When an insert supplies no Id, the database fills
			// it with newid(), a GUID that SQL Server generates.
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(newid())"; 
			_columns.Add(c);
				
			c = new esColumnMetadata(WorkflowRuleCompletionMetadata.ColumnNames.WorkflowRuleId, 1, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = WorkflowRuleCompletionMetadata.PropertyNames.WorkflowRuleId;
			c.NumericPrecision = 0;
			_columns.Add(c);
				
			c = new esColumnMetadata(WorkflowRuleCompletionMetadata.ColumnNames.DocumentId, 2, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = WorkflowRuleCompletionMetadata.PropertyNames.DocumentId;
			c.NumericPrecision = 0;
			// DocumentId and PostScanDocumentId are the only columns marked nullable here; no
			// other column sets IsNullable.
			c.IsNullable = true;
			_columns.Add(c);
				
			c = new esColumnMetadata(WorkflowRuleCompletionMetadata.ColumnNames.PostScanDocumentId, 3, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = WorkflowRuleCompletionMetadata.PropertyNames.PostScanDocumentId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
				
			c = new esColumnMetadata(WorkflowRuleCompletionMetadata.ColumnNames.ModifiedUtc, 4, typeof(System.DateTime), esSystemType.DateTime);
			c.PropertyName = WorkflowRuleCompletionMetadata.PropertyNames.ModifiedUtc;
			c.NumericPrecision = 0;
			_columns.Add(c);
		}
		
		public static WorkflowRuleCompletionMetadata Meta()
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
		
		#region ProviderMetadataMaps
		
		/// <summary>
		/// For "esDefault" this runs the esDefault builder and returns its cached map. A name that
		/// was never registered makes the Dictionary indexer throw KeyNotFoundException.
		/// </summary>
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			MapToMeta mapMethod = mapDelegates[mapName];
			
			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
		}
		#endregion

        
        #region MAP esDefault

		private static int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(WorkflowRuleCompletionMetadata))
			{
				// Both statics have no initializers, so they start as null; these checks create
				// them only if they are still missing.
				if(WorkflowRuleCompletionMetadata.mapDelegates == null)
				{
					WorkflowRuleCompletionMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if (WorkflowRuleCompletionMetadata.meta == null)
				{
					WorkflowRuleCompletionMetadata.meta = new WorkflowRuleCompletionMetadata();
				}

				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				// Dictionary.Add throws ArgumentException on a duplicate key, so this step depends
				// on the method running only once.
				mapDelegates.Add("esDefault", mapMethod);
				// Calling the builder right away fills _providerMetadataMaps before any query asks
				// for it.
				mapMethod("esDefault");
			}
			return 0;
		}
		
		/// <summary>
		/// Builds the map once and caches it under "esDefault"; later calls go straight to the
		/// lookup. Each type map pairs a column with its SQL Server type and its CLR type.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				
                meta.AddTypeMap(@"Id", new esTypeMap(@"uniqueidentifier", @"System.Guid"));
				meta.AddTypeMap(@"WorkflowRuleId", new esTypeMap(@"uniqueidentifier", @"System.Guid"));
				meta.AddTypeMap(@"DocumentId", new esTypeMap(@"uniqueidentifier", @"System.Guid"));
				meta.AddTypeMap(@"PostScanDocumentId", new esTypeMap(@"uniqueidentifier", @"System.Guid"));
				meta.AddTypeMap(@"ModifiedUtc", new esTypeMap(@"datetime", @"System.DateTime"));

				// Source is the table rows are read from; Destination is the table they are
				// written to.
				meta.Source = "WorkflowRuleCompletion";
				meta.Destination = "WorkflowRuleCompletion";
				
				// These are the stored procedure names for the five basic operations on this
				// table.
				meta.spInsert = "proc_WorkflowRuleCompletionInsert";				
				meta.spUpdate = "proc_WorkflowRuleCompletionUpdate";		
				meta.spDelete = "proc_WorkflowRuleCompletionDelete";
				meta.spLoadAll = "proc_WorkflowRuleCompletionLoadAll";
				meta.spLoadByPrimaryKey = "proc_WorkflowRuleCompletionLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}
		#endregion

		/// <summary>
		/// Static field initializers run in textual order, and this one performs the registration.
		/// The 0 it stores has no meaning; what matters is the call's side effects.
		/// </summary>
		private static int _esDefault = RegisterDelegateesDefault();
		
	}
}
