/*
 * Describes the ApprovalProcessStepCompletion table to the EntitySpaces runtime. It lists four
 * columns with their CLR types, key and defaults, plus the SQL Server type names, table name and
 * stored procedure names used for reads and writes. The static initializer of _esDefault builds a
 * single instance once per type, registers the esDefault mapping delegate and runs it once, so the
 * provider map is cached before any caller asks. Entity and query classes reach the instance
 * through Meta(). GetProviderMetadata looks up the delegate by map name and returns the cached
 * map.
 */
using System;
using System.Data.SqlClient;
using System.Data.Common;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;
	
namespace Dravobex.ContentCentral.BusinessObjects
{

	[Serializable]
	public class ApprovalProcessStepCompletionMetadata : esMetadata, IMetadata
	{
		#region Protected Constructor

		protected ApprovalProcessStepCompletionMetadata()
		{	
			// The second constructor argument of each column is its ordinal, and the columns are
			// added in that same 0-to-3 order.
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;

			c = new esColumnMetadata(ApprovalProcessStepCompletionMetadata.ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = ApprovalProcessStepCompletionMetadata.PropertyNames.Id;			
			// Id is the only primary-key column; its database default newid() gives the row a new
			// GUID when an insert leaves the column out.
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(newid())";
			_columns.Add(c);
			
			c = new esColumnMetadata(ApprovalProcessStepCompletionMetadata.ColumnNames.ApprovalProcessStepId, 1, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = ApprovalProcessStepCompletionMetadata.PropertyNames.ApprovalProcessStepId;			
			c.NumericPrecision = 0;
			_columns.Add(c);
			
			c = new esColumnMetadata(ApprovalProcessStepCompletionMetadata.ColumnNames.UserId, 2, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = ApprovalProcessStepCompletionMetadata.PropertyNames.UserId;			
			c.NumericPrecision = 0;
			_columns.Add(c);
			
			c = new esColumnMetadata(ApprovalProcessStepCompletionMetadata.ColumnNames.Direction, 3, typeof(System.String), esSystemType.String);
			c.PropertyName = ApprovalProcessStepCompletionMetadata.PropertyNames.Direction;			
			// Direction is capped at 50 characters and defaults to an empty string in the
			// database, while the entity's string accessor turns an empty string into null before
			// storing it.
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
			
		}
		#endregion		
		
		static public ApprovalProcessStepCompletionMetadata Meta()
		{
			return meta;
		}
		
		public Guid DataID
		{
			get { return _dataID; }
		}
		
		public bool MultiProviderMode
		{
			get { return false; }
		}
		
		public esColumnMetadataCollection Columns
		{
			get	{ return _columns; }
		}
		
		#region ColumnNames
		public class ColumnNames
		{ 
			public const string Id = "Id";
			public const string ApprovalProcessStepId = "ApprovalProcessStepId";
			public const string UserId = "UserId";
			public const string Direction = "Direction";
		}
		#endregion
		
		#region PropertyNames
		public class PropertyNames
		{ 
			public const string Id = "Id";
			public const string ApprovalProcessStepId = "ApprovalProcessStepId";
			public const string UserId = "UserId";
			public const string Direction = "Direction";
		}
		#endregion
		
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			// The Dictionary indexer throws KeyNotFoundException for a name that was never
			// registered, so the null branch is reached only if a null delegate was stored;
			// esDefault is the only name registered here.
			MapToMeta mapMethod = mapDelegates[mapName];

			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
		}
		
		#region Delegates
		static private int RegisterDelegateesDefault()
		{
			// Runs from the static initializer of _esDefault under a lock on the type. It creates
			// the delegate table and the singleton if they are absent, registers esDefault and
			// calls it once so the provider map is built up front. Add throws on a duplicate key,
			// so a second call would fail.
			lock (typeof(ApprovalProcessStepCompletionMetadata))
			{
				if(ApprovalProcessStepCompletionMetadata.mapDelegates == null)
				{
					ApprovalProcessStepCompletionMetadata.mapDelegates = new Dictionary<string, esMetadata.MapToMeta>();
				}

				if (ApprovalProcessStepCompletionMetadata.meta == null)
				{
					ApprovalProcessStepCompletionMetadata.meta = new ApprovalProcessStepCompletionMetadata();
				}
				
				MapToMeta mapDelegate = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapDelegate);
				mapDelegate("esDefault");
			}	

			return 0;
		}

		private esProviderSpecificMetadata esDefault(string mapName)
		{
			// The cache test uses mapName, but the map is stored and read under the fixed key
			// esDefault; since esDefault is the only registered name, the two agree and the map is
			// built once.
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				
				// Pairs each column, by the same ColumnNames constants the constructor uses, with
				// its SQL Server type name and CLR type.
				meta.AddTypeMap(ApprovalProcessStepCompletionMetadata.ColumnNames.Id, new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap(ApprovalProcessStepCompletionMetadata.ColumnNames.ApprovalProcessStepId, new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap(ApprovalProcessStepCompletionMetadata.ColumnNames.UserId, new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap(ApprovalProcessStepCompletionMetadata.ColumnNames.Direction, new esTypeMap("nvarchar", "System.String"));			
				
				
				// Source is the table read from and Destination the table written to; here both
				// name the same table.
				meta.Source = "ApprovalProcessStepCompletion";
				meta.Destination = "ApprovalProcessStepCompletion";
				
				meta.spInsert = "proc_ApprovalProcessStepCompletionInsert";				
				meta.spUpdate = "proc_ApprovalProcessStepCompletionUpdate";		
				meta.spDelete = "proc_ApprovalProcessStepCompletionDelete";
				meta.spLoadAll = "proc_ApprovalProcessStepCompletionLoadAll";
				meta.spLoadByPrimaryKey = "proc_ApprovalProcessStepCompletionLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}
		#endregion

		/// <summary>
		/// Static fields initialize in textual order; these two have no initializer, so they stay
		/// null until RegisterDelegateesDefault fills them.
		/// </summary>
		static private ApprovalProcessStepCompletionMetadata meta;
		static protected Dictionary<string, MapToMeta> mapDelegates;
		/// <summary>
		/// The stored 0 carries no meaning; the initializer exists so that
		/// RegisterDelegateesDefault runs when the type is first initialized.
		/// </summary>
		static private int _esDefault = ApprovalProcessStepCompletionMetadata.RegisterDelegateesDefault();
	}
}
