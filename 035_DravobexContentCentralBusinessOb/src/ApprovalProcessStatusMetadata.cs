/*
 * Describes the ApprovalProcessStatus table to EntitySpaces. The protected constructor builds one
 * column entry per table column. A single shared instance is created during type initialization by
 * the static field at the bottom, which also registers the "esDefault" provider map and runs it at
 * once. That map supplies the SQL Server type names, the source and destination table, and the
 * stored procedure names. Entities and queries reach the shared instance through Meta() and the
 * provider map through GetProviderMetadata.
 */
using System;
using System.Collections.Generic;
using EntitySpaces;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class ApprovalProcessStatusMetadata : esMetadata, IMetadata
	{
	// ApprovalProcessStatus   
        public class ColumnNames
        { 
			public const string Id = "Id";
			// Sort key of the approval status grid column, not a table column.
			public const string OrderByApprovalProcessStatus = "OrderByApprovalProcessStatus";
			public const string ApprovalProcessId = "ApprovalProcessId";
			public const string ApprovalProcessMemberId = "ApprovalProcessMemberId";
			public const string DocumentId = "DocumentId";
			public const string StatusType = "StatusType";
			public const string CreatedUtc = "CreatedUtc";
		}
		
		/// <summary>
		/// Entity property names, linked to columns through esColumnMetadata.PropertyName. Each
		/// equals its column name, and there is no property for OrderByApprovalProcessStatus.
		/// </summary>
		public class PropertyNames
		{
			public const string Id = "Id";
			public const string ApprovalProcessId = "ApprovalProcessId";
			public const string ApprovalProcessMemberId = "ApprovalProcessMemberId";
			public const string DocumentId = "DocumentId";
			public const string StatusType = "StatusType";
			public const string CreatedUtc = "CreatedUtc";
		}
		
	
		/// <summary>
		/// Shared instance returned by Meta(). It is set only inside RegisterDelegateesDefault,
		/// while the type lock is held.
		/// </summary>
		private static ApprovalProcessStatusMetadata meta;
		/// <summary>
		/// Maps a provider map name to the delegate that builds its metadata. Only "esDefault" is
		/// ever added.
		/// </summary>
		protected static Dictionary<string, MapToMeta> mapDelegates;

		/// <summary>
		/// Protected, so only this class and subclasses can create instances. The shared one comes
		/// from RegisterDelegateesDefault.
		/// </summary>
		protected ApprovalProcessStatusMetadata()
		{
			_columns = new esColumnMetadataCollection();
				
			esColumnMetadata c;
			// Id is the only primary key column, and its database default newid() produces a value
			// when an insert supplies none.
			c  = new esColumnMetadata(ApprovalProcessStatusMetadata.ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = ApprovalProcessStatusMetadata.PropertyNames.Id;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(newid())";
			_columns.Add(c);
				
			c  = new esColumnMetadata(ApprovalProcessStatusMetadata.ColumnNames.ApprovalProcessId, 1, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = ApprovalProcessStatusMetadata.PropertyNames.ApprovalProcessId;
			c.NumericPrecision = 0;
			_columns.Add(c);
				
			// ApprovalProcessMemberId is the only column here on which IsNullable is set.
			c  = new esColumnMetadata(ApprovalProcessStatusMetadata.ColumnNames.ApprovalProcessMemberId, 2, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = ApprovalProcessStatusMetadata.PropertyNames.ApprovalProcessMemberId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
				
			c  = new esColumnMetadata(ApprovalProcessStatusMetadata.ColumnNames.DocumentId, 3, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = ApprovalProcessStatusMetadata.PropertyNames.DocumentId;
			c.NumericPrecision = 0;
			_columns.Add(c);
				
			// StatusType is limited to 50 characters and defaults to an empty string in the
			// database.
			c  = new esColumnMetadata(ApprovalProcessStatusMetadata.ColumnNames.StatusType, 4, typeof(System.String), esSystemType.String);
			c.PropertyName = ApprovalProcessStatusMetadata.PropertyNames.StatusType;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
				
			// CreatedUtc defaults to the database server's UTC time through getutcdate().
			c  = new esColumnMetadata(ApprovalProcessStatusMetadata.ColumnNames.CreatedUtc, 5, typeof(System.DateTime), esSystemType.DateTime);
			c.PropertyName = ApprovalProcessStatusMetadata.PropertyNames.CreatedUtc;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(getutcdate())";
			_columns.Add(c);
				
		}
		
		/// <summary>
		/// Reading the static field meta runs the type's static field initializers first, so
		/// callers get the instance built by RegisterDelegateesDefault.
		/// </summary>
		public static ApprovalProcessStatusMetadata Meta()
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

		/// <summary>
		/// Looks up the builder delegate for mapName and invokes it. The Dictionary indexer throws
		/// KeyNotFoundException for any name that was not registered, so the null branch is reached
		/// only if a null delegate had been stored.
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
		/// Creates the dictionary and the shared instance if they are absent, registers esDefault
		/// bound to that instance, and calls it once so the provider map is cached before first
		/// use. Dictionary.Add throws ArgumentException when "esDefault" is already present, so
		/// this must run only once; the static initializer below runs it during type
		/// initialization.
		/// </summary>
		private static int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(ApprovalProcessStatusMetadata))
			{
				if(ApprovalProcessStatusMetadata.mapDelegates == null)
				{
					ApprovalProcessStatusMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if(ApprovalProcessStatusMetadata.meta == null)
				{
					ApprovalProcessStatusMetadata.meta = new ApprovalProcessStatusMetadata();
				}
			
				MapToMeta mapDelegate = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapDelegate);
				mapDelegate("esDefault");
			}
			return 0;
		}

		/// <summary>
		/// Builds the provider metadata on the first call and stores it in _providerMetadataMaps
		/// under "esDefault"; later calls return the stored object. Each type map pairs a column
		/// with its SQL Server type and its .NET type.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{ 
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("ApprovalProcessId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("ApprovalProcessMemberId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("DocumentId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("StatusType", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("CreatedUtc", new esTypeMap("datetime", "System.DateTime"));			
				
				
				// Both reads and writes target the ApprovalProcessStatus table. The sp names are
				// used on the stored procedure path, for example es.spLoadByPrimaryKey in the
				// entity's load.
				meta.Source = "ApprovalProcessStatus";
				meta.Destination = "ApprovalProcessStatus";
				
				meta.spInsert = "proc_ApprovalProcessStatusInsert";				
				meta.spUpdate = "proc_ApprovalProcessStatusUpdate";		
				meta.spDelete = "proc_ApprovalProcessStatusDelete";
				meta.spLoadAll = "proc_ApprovalProcessStatusLoadAll";
				meta.spLoadByPrimaryKey = "proc_ApprovalProcessStatusLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}
		
		#endregion

        /// <summary>
        /// Runs RegisterDelegateesDefault during type initialization. The 0 it stores is not read
        /// anywhere in this class.
        /// </summary>
        static private int _esDefault = ApprovalProcessStatusMetadata.RegisterDelegateesDefault();
	}
}
