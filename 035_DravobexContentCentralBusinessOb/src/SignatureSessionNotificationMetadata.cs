/*
 * Describes the SignatureSessionNotification table to the EntitySpaces layer in the same pattern
 * as the SignatureSession metadata. It defines four columns: a Guid key defaulting to newid(), the
 * SignatureSessionId and UserId Guids, and a NotifyOnCompletion bit defaulting to 0. It also
 * defines one esDefault provider map with SQL Server types, the table name and five stored
 * procedures. The single instance is created and its map built during static initialization;
 * Meta() hands it to esSignatureSessionNotificationQuery, and GetProviderMetadata looks maps up by
 * name.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public partial class SignatureSessionNotificationMetadata : esMetadata, IMetadata
	{
		/// <summary>
		/// Shared instance returned by Meta() and used as the query's Meta; it is assigned only in
		/// RegisterDelegateesDefault.
		/// </summary>
		private static SignatureSessionNotificationMetadata meta;
		
		protected static Dictionary<string, esMetadata.MapToMeta> mapDelegates;
		
		/// <summary>
		/// Registration runs during type initialization, after meta and mapDelegates, declared
		/// above, still hold null.
		/// </summary>
		static int _esDefault = RegisterDelegateesDefault();
		
		protected SignatureSessionNotificationMetadata()
		{
			_columns = new esColumnMetadataCollection();
			 esColumnMetadata c;
		
			c= new esColumnMetadata("Id", 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "Id";		
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;		
			c.HasDefault = true;
			c.Default = @"(newid())";		
			_columns.Add(c);
			
			
			// SignatureSessionId and UserId are neither nullable nor defaulted; the entity's
			// setters for them also clear cached related objects.
			c= new esColumnMetadata("SignatureSessionId", 1, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "SignatureSessionId";		
			c.NumericPrecision = 0;		
			_columns.Add(c);
			
			
			c= new esColumnMetadata("UserId", 2, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "UserId";		
			c.NumericPrecision = 0;		
			_columns.Add(c);
			
			
			c= new esColumnMetadata("NotifyOnCompletion", 3, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "NotifyOnCompletion";		
			c.NumericPrecision = 0;		
			c.HasDefault = true;
			c.Default = @"((0))";		
			_columns.Add(c);
			
		}
		
		public static SignatureSessionNotificationMetadata Meta()
		{
			return meta;
		}	
		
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
		
		/// <summary>
		/// An unknown mapName throws KeyNotFoundException from the indexer; null is returned only
		/// if a null delegate was stored.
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
		/// Must run only once, because a second Add of "esDefault" would throw ArgumentException;
		/// invoking the delegate right away fills the provider map before first use.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(SignatureSessionNotificationMetadata))
			{
                if(SignatureSessionNotificationMetadata.mapDelegates == null)
                {
                    SignatureSessionNotificationMetadata.mapDelegates = new Dictionary<string, esMetadata.MapToMeta>();
                }
				
				if (SignatureSessionNotificationMetadata.meta == null)
				{
					SignatureSessionNotificationMetadata.meta = new SignatureSessionNotificationMetadata();
				}
				
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				mapMethod("esDefault");
			}
			return 0;
		}	

		private esProviderSpecificMetadata esDefault(string mapName)
		{
			// Builds and caches the map on the first call only; both shown callers pass
			// "esDefault", the key used to store and read it.
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				// A local that hides the static meta field inside this block.
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				
				
					
   				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));	
					
   				meta.AddTypeMap("SignatureSessionId", new esTypeMap("uniqueidentifier", "System.Guid"));	
					
   				meta.AddTypeMap("UserId", new esTypeMap("uniqueidentifier", "System.Guid"));	
					
   				meta.AddTypeMap("NotifyOnCompletion", new esTypeMap("bit", "System.Boolean"));	
				
				
				
				meta.Source = "SignatureSessionNotification";
				meta.Destination = "SignatureSessionNotification";
				
				meta.spInsert = "proc_SignatureSessionNotificationInsert";				
				meta.spUpdate = "proc_SignatureSessionNotificationUpdate";		
				meta.spDelete = "proc_SignatureSessionNotificationDelete";
				meta.spLoadAll = "proc_SignatureSessionNotificationLoadAll";
				meta.spLoadByPrimaryKey = "proc_SignatureSessionNotificationLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}
		#endregion
		
		/// <summary>
		/// Column names used by the entity's typed getters and setters and by the query's
		/// esQueryItem properties; PropertyNames holds the same strings.
		/// </summary>
		public class ColumnNames
		{
			public const string Id = "Id";
			public const string SignatureSessionId = "SignatureSessionId";
			public const string UserId = "UserId";
			public const string NotifyOnCompletion = "NotifyOnCompletion";
		}
		
		public class PropertyNames
		{
			public const string Id = "Id";
			public const string SignatureSessionId = "SignatureSessionId";
			public const string UserId = "UserId";
			public const string NotifyOnCompletion = "NotifyOnCompletion";
		}
	}
}
