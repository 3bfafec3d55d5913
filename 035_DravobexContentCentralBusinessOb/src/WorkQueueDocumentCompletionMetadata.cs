/*
 * Describes a table of completion records to the EntitySpaces framework: three Guid columns, their
 * property names, and a default provider map that ties them to SQL uniqueidentifier types, the
 * WorkQueueDocumentCompletion table and its stored procedures. A single shared instance is built
 * during static initialization, which also registers and runs the "esDefault" map builder. Callers
 * fetch that instance through Meta() and ask GetProviderMetadata for a map by name.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class WorkQueueDocumentCompletionMetadata : esMetadata, IMetadata
	{
		/// <summary>
		/// Shared instance handed out by Meta(); it is set during registration, so it is not null
		/// once static initialization has finished.
		/// </summary>
		private static WorkQueueDocumentCompletionMetadata meta;
		protected static Dictionary<string, MapToMeta> mapDelegates;
		
		/// <summary>
		/// Column ordinals 0, 1 and 2 follow the order in which the columns are added, and every
		/// column is a Guid.
		/// </summary>
		protected WorkQueueDocumentCompletionMetadata()
		{
			_columns = new esColumnMetadataCollection();

			esColumnMetadata m;

			m = new esColumnMetadata(WorkQueueDocumentCompletionMetadata.ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
			m.PropertyName = WorkQueueDocumentCompletionMetadata.PropertyNames.Id;
			m.IsInPrimaryKey = true;
			m.NumericPrecision = 0;
			// The column has a database default, so the database can produce the key with newid()
			// when none is supplied.
			m.HasDefault = true;
			m.Default = @"(newid())";
			_columns.Add(m);

			m = new esColumnMetadata(WorkQueueDocumentCompletionMetadata.ColumnNames.WorkQueueDocumentId, 1, typeof(System.Guid), esSystemType.Guid);
			m.PropertyName = WorkQueueDocumentCompletionMetadata.PropertyNames.WorkQueueDocumentId;
			m.NumericPrecision = 0;
			_columns.Add(m);

			m = new esColumnMetadata(WorkQueueDocumentCompletionMetadata.ColumnNames.UserId, 2, typeof(System.Guid), esSystemType.Guid);
			m.PropertyName = WorkQueueDocumentCompletionMetadata.PropertyNames.UserId;
			m.NumericPrecision = 0;
			_columns.Add(m);
		}

		/// <summary>
		/// Returns the shared instance without creating it.
		/// </summary>
		static public WorkQueueDocumentCompletionMetadata Meta()
		{
			return meta;
		}

		public Guid DataID { get { return base._dataID; } }
		public bool MultiProviderMode { get { return false; } }

		public esColumnMetadataCollection Columns 
		{ 
			get { return base._columns; }
		}

		#region ColumnNames
		public class ColumnNames
		{ 
			 public const string Id = "Id";
			 public const string WorkQueueDocumentId = "WorkQueueDocumentId";
			 public const string UserId = "UserId";
		}
		#endregion	
	
		#region PropertyNames
		public class PropertyNames
		{ 
			 public const string Id = "Id";
			 public const string WorkQueueDocumentId = "WorkQueueDocumentId";
			 public const string UserId = "UserId";
		}
		#endregion		

		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			// The Dictionary indexer throws KeyNotFoundException for an unregistered name, so the
			// null branch is reached only when a null delegate was stored.
			MapToMeta mapDelegate = mapDelegates[mapName];

			if (mapDelegate != null)
				return mapDelegate(mapName);
			else
				return null;
		}
		
		#region MAP esDefault
		
		static private int RegisterDelegateesDefault()
		{
			// The lock on the type serializes registration, so the maps and the instance are each
			// created once.
			lock (typeof(WorkQueueDocumentCompletionMetadata))
			{
				if(WorkQueueDocumentCompletionMetadata.mapDelegates == null)
				{
					WorkQueueDocumentCompletionMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if (WorkQueueDocumentCompletionMetadata.meta == null)
				{
					WorkQueueDocumentCompletionMetadata.meta = new WorkQueueDocumentCompletionMetadata();					
				}
				
				MapToMeta mapDelegate = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapDelegate);
				// Calling the delegate here builds and caches the provider map straight away,
				// before any query asks for it.
				mapDelegate("esDefault");
			}
			return 0;
		}		
		
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			// The map is built only on the first call; later calls return the cached map, which is
			// always stored under "esDefault".
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("WorkQueueDocumentId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("UserId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.Source = "WorkQueueDocumentCompletion";
				meta.Destination = "WorkQueueDocumentCompletion";
				meta.spInsert = "proc_WorkQueueDocumentCompletionInsert";
				meta.spUpdate = "proc_WorkQueueDocumentCompletionUpdate";
				meta.spDelete = "proc_WorkQueueDocumentCompletionDelete";
				meta.spLoadAll = "proc_WorkQueueDocumentCompletionLoadAll";
				meta.spLoadByPrimaryKey = "proc_WorkQueueDocumentCompletionLoadByPrimaryKey";
				this._providerMetadataMaps["esDefault"] = meta;
			}
			return this._providerMetadataMaps["esDefault"];
		}
		
		#endregion

		/// <summary>
		/// This initializer runs the registration as part of type initialization, and the returned
		/// 0 is only a placeholder result.
		/// </summary>
		static private int _esDefault = WorkQueueDocumentCompletionMetadata.RegisterDelegateesDefault();
	}
}
