/*
 * Describes the ApprovalProcessMemberFieldPermission table to EntitySpaces. It defines the four
 * columns with their ordinals, types and database defaults. It also defines one provider map that
 * pairs each column with its SQL Server type and names the table and its stored procedures. A
 * single instance is built during static initialization, when the _esDefault initializer calls
 * RegisterDelegateesDefault, which also registers the esDefault map and runs it at once so the map
 * is cached before first use. The entity and query classes reach this instance through Meta().
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class ApprovalProcessMemberFieldPermissionMetadata : esMetadata, IMetadata
	{		
		/// <summary>
		/// The shared instance stays null until RegisterDelegateesDefault runs. It has no
		/// initializer of its own, so that assignment is never overwritten by static field
		/// initialization.
		/// </summary>
		static private ApprovalProcessMemberFieldPermissionMetadata meta;
		/// <summary>
		/// Maps a provider map name to the delegate that builds it; after registration it holds
		/// only "esDefault".
		/// </summary>
		static protected Dictionary<string, MapToMeta> mapDelegates;

		#region Protected Constructor
		
		/// <summary>
		/// Protected, so instances are created only by RegisterDelegateesDefault; the ordinals 0 to
		/// 3 follow the table's column order.
		/// </summary>
		protected ApprovalProcessMemberFieldPermissionMetadata()
		{
			_columns = new esColumnMetadataCollection();

		
			esColumnMetadata c;
			
			
			c = new esColumnMetadata(ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = PropertyNames.Id;
			// Id is the only primary key column, and its default is the SQL Server newid()
			// expression, so the database can supply the GUID.
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(newid())";
			_columns.Add(c);
				
		
			c = new esColumnMetadata(ColumnNames.ApprovalProcessMemberId, 1, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = PropertyNames.ApprovalProcessMemberId;
			c.NumericPrecision = 0;
			_columns.Add(c);
				
		
			c = new esColumnMetadata(ColumnNames.DocTypeFieldId, 2, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = PropertyNames.DocTypeFieldId;
			c.NumericPrecision = 0;
			_columns.Add(c);

		
			c = new esColumnMetadata(ColumnNames.AllowEdit, 3, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = PropertyNames.AllowEdit;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			// AllowEdit defaults to 0, which a bit column reads as false.
			c.Default = @"((0))";
			_columns.Add(c);
		}
		#endregion

		/// <summary>
		/// Calling this forces the type's static initializer to run first, so meta is already
		/// assigned when it returns.
		/// </summary>
		static public ApprovalProcessMemberFieldPermissionMetadata Meta()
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
			get { return base._columns; }
		}

        #region ColumnNames
        public class ColumnNames
        {
            public const string Id = "Id";
            public const string ApprovalProcessMemberId = "ApprovalProcessMemberId";
            public const string DocTypeFieldId = "DocTypeFieldId";
            public const string AllowEdit = "AllowEdit";			
        }
        #endregion
	
        #region PropertyNames
        public class PropertyNames
        {
            public const string Id = "Id";
            public const string ApprovalProcessMemberId = "ApprovalProcessMemberId";
            public const string DocTypeFieldId = "DocTypeFieldId";
            public const string AllowEdit = "AllowEdit";			
        }
        #endregion
		
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			// An unregistered name makes the dictionary indexer throw KeyNotFoundException;
			// "esDefault" returns the cached provider map.
			MapToMeta mapDelegate = mapDelegates[mapName];

			if (mapDelegate != null)
				return mapDelegate(mapName);
			else
				return null;
		}
		
		#region MAP esDefault

		/// <summary>
		/// Runs once, as the initializer of _esDefault; a second Add of "esDefault" would throw.
		/// Invoking the delegate at the end builds and caches the provider map during type
		/// initialization.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
            // This is only executed once per the life of the application
			lock (typeof(ApprovalProcessMemberFieldPermissionMetadata))
			{
                if (ApprovalProcessMemberFieldPermissionMetadata.mapDelegates == null)
                {
                    ApprovalProcessMemberFieldPermissionMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
                }

                if (ApprovalProcessMemberFieldPermissionMetadata.meta == null)
                {
                    ApprovalProcessMemberFieldPermissionMetadata.meta = new ApprovalProcessMemberFieldPermissionMetadata();
                }

				MapToMeta mapDelegate = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapDelegate);
				mapDelegate("esDefault");
			}
			return 0;
		}		
	
		/// <summary>
		/// Builds the map on the first call and stores it under "esDefault"; later calls return
		/// that same object.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();		
				

					meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));			
				

					meta.AddTypeMap("ApprovalProcessMemberId", new esTypeMap("uniqueidentifier", "System.Guid"));			
				

					meta.AddTypeMap("DocTypeFieldId", new esTypeMap("uniqueidentifier", "System.Guid"));			
				

					meta.AddTypeMap("AllowEdit", new esTypeMap("bit", "System.Boolean"));			
					
					
		

				// Source is the table read from and Destination the table written to; both are the
				// same table.
				meta.Source = "ApprovalProcessMemberFieldPermission";
				meta.Destination = "ApprovalProcessMemberFieldPermission";
				
				meta.spInsert = "proc_ApprovalProcessMemberFieldPermissionInsert";				
				meta.spUpdate = "proc_ApprovalProcessMemberFieldPermissionUpdate";		
				meta.spDelete = "proc_ApprovalProcessMemberFieldPermissionDelete";
				meta.spLoadAll = "proc_ApprovalProcessMemberFieldPermissionLoadAll";
				meta.spLoadByPrimaryKey = "proc_ApprovalProcessMemberFieldPermissionLoadByPrimaryKey";
				

				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}
		#endregion
		
		/// <summary>
		/// The initializer performs the one-time registration; the returned 0 is only the field's
		/// value.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
	}
}
