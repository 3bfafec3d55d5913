/*
 * Describes the CaptureFormSession table to EntitySpaces: five column definitions with their SQL
 * Server defaults, plus a provider map that names the table and its insert, update, delete,
 * load-all and load-by-key stored procedures. A static field initializer runs the registration
 * once, when the type is initialized. That registration creates the single metadata instance
 * returned by Meta(), registers the esDefault builder and invokes it immediately, so the default
 * map is already built when GetProviderMetadata("esDefault") is called.
 */
using System;
using System.Data.Common;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;


namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class CaptureFormSessionMetadata : esMetadata, IMetadata
	{
		#region Static Constructor
		
		/// <summary>
		/// The one shared instance, assigned under the type lock in RegisterDelegateesDefault.
		/// </summary>
		private static CaptureFormSessionMetadata meta;
				
		/// <summary>
		/// Maps a provider map name to its builder delegate; static initialization fills it with
		/// the single "esDefault" entry.
		/// </summary>
		protected static Dictionary<string, esMetadata.MapToMeta> mapDelegates;
				
		/// <summary>
		/// Protected, so the only instance is the one created by the registration step; columns are
		/// added in ordinal order 0 to 4, matching the position passed to each esColumnMetadata.
		/// </summary>
		protected CaptureFormSessionMetadata()
		{
			
			_columns = new esColumnMetadataCollection();
								
			esColumnMetadata c;
			
			c = new esColumnMetadata("Id", 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "Id";
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			// The default is SQL Server expression text, so the database generates the key when an
			// insert leaves it out.
			c.Default = @"(newid())";
			_columns.Add(c); 
	
			
			c = new esColumnMetadata("DocTypeCaptureFormId", 1, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "DocTypeCaptureFormId";
			c.NumericPrecision = 0;	
			c.IsNullable = true;
			_columns.Add(c); 

			
			c = new esColumnMetadata("QCardId", 2, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = "QCardId";
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c); 
	
			
			c = new esColumnMetadata("ExpirationUtc", 3, typeof(System.DateTime), esSystemType.DateTime);
			c.PropertyName = "ExpirationUtc";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(getutcdate())";
			_columns.Add(c); 
	
			
			c = new esColumnMetadata("CreatedUtc", 4, typeof(System.DateTime), esSystemType.DateTime);
			c.PropertyName = "CreatedUtc";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(getutcdate())";
			_columns.Add(c); 
		}

		#endregion
	
		static public CaptureFormSessionMetadata Meta()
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
			public const string DocTypeCaptureFormId = "DocTypeCaptureFormId";
			public const string QCardId = "QCardId";
			public const string ExpirationUtc = "ExpirationUtc";
			public const string CreatedUtc = "CreatedUtc";
		}
		#endregion	
		
		#region PropertyNames
		public class PropertyNames
		{ 
			public const string Id = "Id";
			public const string DocTypeCaptureFormId = "DocTypeCaptureFormId";
			public const string QCardId = "QCardId";
			public const string ExpirationUtc = "ExpirationUtc";
			public const string CreatedUtc = "CreatedUtc";
		}
		#endregion	

		#region Private Methods
		
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			// An unregistered mapName throws KeyNotFoundException on this line, before the null
			// check runs; the null branch is taken only for a key stored with a null delegate.
			MapToMeta mapMethod = mapDelegates[mapName];
			
			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
		}					
		
		#endregion		
		
		static private int RegisterDelegateesDefault()
		{			
			// This is only executed once per the life of the application
			lock (typeof(CaptureFormSessionMetadata))
			{			
				if(CaptureFormSessionMetadata.mapDelegates == null)
				{
					CaptureFormSessionMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if (CaptureFormSessionMetadata.meta == null)
				{
					CaptureFormSessionMetadata.meta = new CaptureFormSessionMetadata();
				}

				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				// Dictionary.Add throws on a duplicate key, so this step depends on the method
				// running only once.
				mapDelegates.Add("esDefault", mapMethod);
				// Invoking the delegate here builds and caches the provider map now rather than on
				// the first GetProviderMetadata call.
				mapMethod("esDefault");		
			}				
			return 0;		
		}			

		/// <summary>
		/// On the first call it builds the column type maps, the table source and destination, and
		/// the stored procedure names, then caches the result in _providerMetadataMaps under
		/// "esDefault". Later calls return that cached object.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{			
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
			
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));			
				meta.AddTypeMap("DocTypeCaptureFormId", new esTypeMap("uniqueidentifier", "System.Guid"));			
				meta.AddTypeMap("QCardId", new esTypeMap("int", "System.Int32"));			
				meta.AddTypeMap("ExpirationUtc", new esTypeMap("datetime", "System.DateTime"));			
				meta.AddTypeMap("CreatedUtc", new esTypeMap("datetime", "System.DateTime"));			



				meta.Source = "CaptureFormSession";
				meta.Destination = "CaptureFormSession";
				
				meta.spInsert = "proc_CaptureFormSessionInsert";				
				meta.spUpdate = "proc_CaptureFormSessionUpdate";		
				meta.spDelete = "proc_CaptureFormSessionDelete";
				meta.spLoadAll = "proc_CaptureFormSessionLoadAll";
				meta.spLoadByPrimaryKey = "proc_CaptureFormSessionLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}
			
			return this._providerMetadataMaps["esDefault"];
		}

		/// <summary>
		/// The initializer exists only to run the registration during type initialization; the
		/// returned 0 is simply stored.
		/// </summary>
		static private int _esDefault = CaptureFormSessionMetadata.RegisterDelegateesDefault();
	}
}
