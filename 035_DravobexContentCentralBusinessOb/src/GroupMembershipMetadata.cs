/*
 * Describes the GroupMembership table to EntitySpaces: three Guid columns with Id as primary key,
 * and one provider map naming the table and its stored procedures. The static initializer at the
 * bottom runs registration once, when the type is initialized. Registration creates the singleton
 * that Meta() returns and stores the esDefault delegate in mapDelegates. GetProviderMetadata later
 * finds that delegate by map name, and the delegate builds the provider map once and then returns
 * the cached copy.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
    [Serializable]
    public class GroupMembershipMetadata : esMetadata, IMetadata
    {
		private static GroupMembershipMetadata meta;
		/// <summary>
		/// Maps a provider map name to the delegate that builds it; registration adds only
		/// "esDefault".
		/// </summary>
		protected static Dictionary<string, MapToMeta> mapDelegates;

		#region Protected Constructor
		protected GroupMembershipMetadata()
        {
			_columns = new esColumnMetadataCollection();
            esColumnMetadata c;
            
			// Ordinals 0 to 2 fix each column's position, and Id carries a database default
			// expression, so a row inserted without an Id still gets one.
			c = new esColumnMetadata(GroupMembershipMetadata.ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = GroupMembershipMetadata.PropertyNames.Id;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(newid())";
			_columns.Add(c);
				
			c = new esColumnMetadata(GroupMembershipMetadata.ColumnNames.GroupId, 1, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = GroupMembershipMetadata.PropertyNames.GroupId;
			c.NumericPrecision = 0;
			_columns.Add(c);
				
			c = new esColumnMetadata(GroupMembershipMetadata.ColumnNames.UserId, 2, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = GroupMembershipMetadata.PropertyNames.UserId;
			c.NumericPrecision = 0;
			_columns.Add(c);
				
		}
		#endregion		

		static public GroupMembershipMetadata Meta()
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
			public const string GroupId = "GroupId";
			public const string UserId = "UserId";
		}
		#endregion	
	
		#region PropertyNames
		public class PropertyNames
		{ 
		 	public const string Id = "Id";
			public const string GroupId = "GroupId";
			public const string UserId = "UserId";
		}
		#endregion	
		
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			// The Dictionary indexer throws KeyNotFoundException for a name that was never
			// registered, so the null branch is reached only if a null delegate was stored.
			MapToMeta mapMethod = mapDelegates[mapName];
			
			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
        }
	
        #region MAP esDefault
        
		/// <summary>
		/// Maps to GroupMembership
		/// </summary>
		private static int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(GroupMembershipMetadata))
			{
                if (GroupMembershipMetadata.mapDelegates == null)
                {
                    GroupMembershipMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
                }
                
                if (meta == null)
                {
                    meta = new GroupMembershipMetadata();
                }

				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				// Add throws on a duplicate key, so this relies on the static initializer running
				// the method only once.
				mapDelegates.Add("esDefault", mapMethod);
                // Calling the delegate now builds and caches the provider map during type
                // initialization rather than on the first lookup.
                mapMethod("esDefault");
			}
			return 0;
		}

		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				// This local hides the static singleton field of the same name inside this block.
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				
				
				meta.AddTypeMap(@"Id", new esTypeMap(@"uniqueidentifier", @"System.Guid"));
				meta.AddTypeMap(@"GroupId", new esTypeMap(@"uniqueidentifier", @"System.Guid"));
				meta.AddTypeMap(@"UserId", new esTypeMap(@"uniqueidentifier", @"System.Guid"));			
				
			
				meta.Source = "GroupMembership";
				meta.Destination = "GroupMembership";
				
				meta.spInsert = "proc_GroupMembershipInsert";					
				meta.spUpdate = "proc_GroupMembershipUpdate";		
				meta.spDelete = "proc_GroupMembershipDelete";
				meta.spLoadAll = "proc_GroupMembershipLoadAll";
				meta.spLoadByPrimaryKey = "proc_GroupMembershipLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}
		#endregion
		
		/// <summary>
		/// Static initializers run in declaration order, and meta and mapDelegates have none, so
		/// both are still null when registration fills them here.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
    }
}
