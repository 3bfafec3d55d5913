/*
 * Describes the ApprovalProcessGroupMember table to the EntitySpaces runtime: three Guid columns
 * with Id as the primary key, the database type of each column, the table name and the stored
 * procedure names. A static field initializer creates one shared instance through the protected
 * constructor, which fills the column list. It then registers the esDefault builder and runs it
 * once, so the provider metadata is cached before GetProviderMetadata or Meta() hand it out.
 */
using System;
using System.Collections.Generic;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class ApprovalProcessGroupMemberMetadata : esMetadata, IMetadata
	{
		#region Static Methods
		private static ApprovalProcessGroupMemberMetadata meta;
		public static ApprovalProcessGroupMemberMetadata Meta()
		{
			return meta;
		}
		#endregion
		
		static protected Dictionary<string, MapToMeta> mapDelegates;
		
		protected ApprovalProcessGroupMemberMetadata()
		{
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;

			
			#region Id
			c = new esColumnMetadata("Id", 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "Id";
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "(newid())";
			_columns.Add(c);
			#endregion

			#region ApprovalProcessGroupId
			c = new esColumnMetadata("ApprovalProcessGroupId", 1, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "ApprovalProcessGroupId";
			c.NumericPrecision = 0;
			_columns.Add(c);
			#endregion

			#region ApprovalProcessId
			c = new esColumnMetadata("ApprovalProcessId", 2, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "ApprovalProcessId";
			c.NumericPrecision = 0;
			_columns.Add(c);
			#endregion

			
		}

		#region Properties	
		public System.Guid DataID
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

		#endregion		
		#region ColumnNames
		public class ColumnNames
		{ 
			public const string Id = "Id";
			public const string ApprovalProcessGroupId = "ApprovalProcessGroupId";
			public const string ApprovalProcessId = "ApprovalProcessId";
		}
		#endregion	
	
		#region PropertyNames
		public class PropertyNames
		{
			public const string Id = "Id";
			public const string ApprovalProcessGroupId = "ApprovalProcessGroupId";
			public const string ApprovalProcessId = "ApprovalProcessId";
		}
		#endregion
	
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			// The Dictionary indexer throws KeyNotFoundException for a name that was never
			// registered, so only "esDefault" gets through; null comes back only if a registered
			// entry holds a null delegate.
			MapToMeta mapDelegate = mapDelegates[mapName];

			if (mapDelegate != null)
				return mapDelegate(mapName);
			else
				return null;
		}		

		#region MAP esDefault
		static private int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(ApprovalProcessGroupMemberMetadata))
			{
				if(ApprovalProcessGroupMemberMetadata.mapDelegates == null)
				{
					ApprovalProcessGroupMemberMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if (ApprovalProcessGroupMemberMetadata.meta == null)
				{
					ApprovalProcessGroupMemberMetadata.meta = new ApprovalProcessGroupMemberMetadata();
				}

                // The delegate is bound to the shared instance, so every later lookup fills and
                // reads that one instance's cache, and calling it here builds the map while the
                // lock is held; Dictionary.Add throws on a duplicate key, so this must run only
                // once.
                MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				mapMethod("esDefault");
			}
			return 0;
		}	 
		
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			// Builds on the first call and stores under the fixed "esDefault" key, so later calls
			// return the same cached object; the check uses mapName, which matches that key only
			// for "esDefault", the one registered name.
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();

				
				
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));				
				
				meta.AddTypeMap("ApprovalProcessGroupId", new esTypeMap("uniqueidentifier", "System.Guid"));				
				
				meta.AddTypeMap("ApprovalProcessId", new esTypeMap("uniqueidentifier", "System.Guid"));				
				

				
				meta.Source = "ApprovalProcessGroupMember";
				meta.Destination = "ApprovalProcessGroupMember";
				
				meta.spInsert = "proc_ApprovalProcessGroupMemberInsert";				
				meta.spUpdate = "proc_ApprovalProcessGroupMemberUpdate";		
				meta.spDelete = "proc_ApprovalProcessGroupMemberDelete";
				meta.spLoadAll = "proc_ApprovalProcessGroupMemberLoadAll";
				meta.spLoadByPrimaryKey = "proc_ApprovalProcessGroupMemberLoadByPrimaryKey";
				
				
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}
		#endregion	
		
		/// <summary>
		/// Declared after meta and mapDelegates, which have no initializers and are still null when
		/// this runs, so the call creates both before registering.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
	}
}
