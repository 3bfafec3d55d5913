/*
 * Describes the CatalogAdminMembership table to EntitySpaces: three Guid columns, their SQL Server
 * type maps, and the stored procedures for insert, update, delete and loads. A static field
 * initializer calls RegisterDelegateesDefault when the type is initialized. That builds the single
 * shared instance returned by Meta(), registers its esDefault builder under the name "esDefault",
 * and runs it once so the provider map is cached. GetProviderMetadata later looks up that delegate
 * by name and returns the cached map.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class CatalogAdminMembershipMetadata : esMetadata, IMetadata
	{
		/// <summary>
		/// Shared instance created by RegisterDelegateesDefault; Meta() returns it.
		/// </summary>
		private static CatalogAdminMembershipMetadata meta;
		/// <summary>
		/// Maps a provider map name to the method that builds it; only "esDefault" is registered
		/// here.
		/// </summary>
		protected static Dictionary<string, esMetadata.MapToMeta> mapDelegates;

		#region ConstructorHelpers


		/// <summary>
		/// Column ordinals 0, 1 and 2 follow the order in which the columns are added.
		/// </summary>
		protected CatalogAdminMembershipMetadata()
		{
			this._columns = new esColumnMetadataCollection();
			esColumnMetadata c;

			c = new esColumnMetadata("Id", 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "Id";
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			// The database supplies Id through newid() when no value is given.
			c.HasDefault = true;
			c.Default = @"(newid())";
			this._columns.Add(c);

			c = new esColumnMetadata("CatalogId", 1, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "CatalogId";
			c.NumericPrecision = 0;
			this._columns.Add(c);

			c = new esColumnMetadata("UserId", 2, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "UserId";
			c.NumericPrecision = 0;
			this._columns.Add(c);

		}
		#endregion

		static public CatalogAdminMembershipMetadata Meta()
		{
			return meta;
		}

		#region MetadataProperties	
		public esColumnMetadataCollection Columns
		{
			get	{ return this._columns; } 
		}
       #endregion	
		
		#region ProviderMetadataMaps
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
		    // The dictionary indexer throws KeyNotFoundException for an unregistered name, so the
		    // null branch applies only to a registered entry whose delegate is null.
		    MapToMeta mapMethod = mapDelegates[mapName];
            if ((mapMethod != null))
				return mapMethod(mapName);
		    else
				return null;
		}

		#region esDefault
		/// <summary>
		/// The lock and null checks keep a single instance and dictionary. The return value exists
		/// only so a static field initializer can call this method.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(CatalogAdminMembershipMetadata))
			{
				if(CatalogAdminMembershipMetadata.mapDelegates == null)
				{
					CatalogAdminMembershipMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if (CatalogAdminMembershipMetadata.meta == null)
				{
					CatalogAdminMembershipMetadata.meta = new CatalogAdminMembershipMetadata();
				}
				
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				// Running the builder now puts the esDefault map in the cache before any caller
				// asks for it.
				mapMethod("esDefault");
			}
			return 0;
		}

		private esProviderSpecificMetadata esDefault(string mapName)
		{
			// Builds the metadata only when it is missing, so repeated calls return the same
			// cached object.
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				
				
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));			
				meta.AddTypeMap("CatalogId", new esTypeMap("uniqueidentifier", "System.Guid"));			
				meta.AddTypeMap("UserId", new esTypeMap("uniqueidentifier", "System.Guid"));			
				meta.Source = "CatalogAdminMembership";
				meta.Destination = "CatalogAdminMembership";
				
				meta.spInsert = "proc_CatalogAdminMembershipInsert";				
				meta.spUpdate = "proc_CatalogAdminMembershipUpdate";		
				meta.spDelete = "proc_CatalogAdminMembershipDelete";
				meta.spLoadAll = "proc_CatalogAdminMembershipLoadAll";
				meta.spLoadByPrimaryKey = "proc_CatalogAdminMembershipLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}
		#endregion
		
		/// <summary>
		/// Assigning this field triggers registration during type initialization.
		/// </summary>
		static int _esDefault = RegisterDelegateesDefault();
		#endregion
		
		public Guid DataID
		{
			get { return base._dataID; }
		}
		public bool MultiProviderMode
		{
			// False because only the single esDefault provider map is registered.
			get { return false; }
		}
		
		#region ColumnNames
        public class ColumnNames
        {
            public const string Id = "Id";
            public const string CatalogId = "CatalogId";
            public const string UserId = "UserId";
        }
        #endregion	
		
		#region PropertyNames
		public class PropertyNames
        {
            public const string Id = "Id";
            public const string CatalogId = "CatalogId";
            public const string UserId = "UserId";
        }
        #endregion
	}
}
