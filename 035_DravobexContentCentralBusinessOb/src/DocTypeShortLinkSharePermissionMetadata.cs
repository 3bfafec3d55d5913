/*
 * Describes the DocTypeShortLinkSharePermission table to EntitySpaces: its two columns, their SQL
 * types, the table name and the stored procedure names. The static field _esDefault is initialised
 * by calling RegisterDelegateesDefault, which creates the single shared instance, registers the
 * "esDefault" map and builds that map at once. Meta() returns the shared instance, and the query
 * class reads its column metadata from it. GetProviderMetadata finds a map by name and builds or
 * reuses it through the registered delegate.
 */
using System;
using System.Data.SqlTypes;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	
	[Serializable]
	public class DocTypeShortLinkSharePermissionMetadata : esMetadata, IMetadata
	{
		#region Meta Factory
		
		/// <summary>
		/// The single shared instance; RegisterDelegateesDefault creates it and Meta() returns it.
		/// </summary>
		private static DocTypeShortLinkSharePermissionMetadata meta;
		

		protected static System.Collections.Generic.Dictionary<string, esMetadata.MapToMeta> mapDelegates;
		

		/// <summary>
		/// Columns are added in ordinal order (0, then 1), and DocTypeId is the only primary-key
		/// column.
		/// </summary>
		protected DocTypeShortLinkSharePermissionMetadata()
		{	
			_columns = new esColumnMetadataCollection();
			
			esColumnMetadata c;
			
			c = new esColumnMetadata(DocTypeShortLinkSharePermissionMetadata.ColumnNames.DocTypeId, 0, typeof(System.Guid), esSystemType.Guid);	
			c.PropertyName = DocTypeShortLinkSharePermissionMetadata.PropertyNames.DocTypeId;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			_columns.Add(c);
				
			c = new esColumnMetadata(DocTypeShortLinkSharePermissionMetadata.ColumnNames.AllowShortLinkSharing, 1, typeof(System.Boolean), esSystemType.Boolean);	
			c.PropertyName = DocTypeShortLinkSharePermissionMetadata.PropertyNames.AllowShortLinkSharing;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			// The default is kept as the database's expression text, not as a Boolean value.
			c.Default = @"((0))";
			_columns.Add(c);			
		}
				
		public static DocTypeShortLinkSharePermissionMetadata Meta()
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
			 public const string DocTypeId = "DocTypeId";
			 public const string AllowShortLinkSharing = "AllowShortLinkSharing";
		}
		#endregion	
		
		#region PropertyNames
		public class PropertyNames
		{ 
			 public const string DocTypeId = "DocTypeId";
			 public const string AllowShortLinkSharing = "AllowShortLinkSharing";
		}
		#endregion	

		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			// The Dictionary indexer throws KeyNotFoundException for an unregistered name, so only
			// a stored null delegate reaches the null branch.
			MapToMeta mapMethod = mapDelegates[mapName];

			if (mapMethod != null)
			{
                return mapMethod(mapName);
			}
			else
			{
				return null;
			}
		}

        static int RegisterDelegateesDefault()
        {
            // Locking on the type object keeps two threads from creating the dictionary or the
            // instance at the same time.
            lock (typeof(DocTypeShortLinkSharePermissionMetadata))
            {
                if (DocTypeShortLinkSharePermissionMetadata.mapDelegates == null)
                {
                    DocTypeShortLinkSharePermissionMetadata.mapDelegates = new System.Collections.Generic.Dictionary<string, esMetadata.MapToMeta>();
                }

                if (DocTypeShortLinkSharePermissionMetadata.meta == null)
                {
                    DocTypeShortLinkSharePermissionMetadata.meta = new DocTypeShortLinkSharePermissionMetadata();
				}
                
				// Dictionary.Add throws if "esDefault" is already registered. Calling the delegate
				// straight away builds and caches the map before any caller asks for it.
				MapToMeta mapDelegate = new MapToMeta(meta.esDefault);
                mapDelegates.Add("esDefault", mapDelegate);
                mapDelegate("esDefault");
			}
			return 0;
		}		
		#endregion
		
        private esProviderSpecificMetadata esDefault(string mapName)
        {
			// The map is built only on the first call; later calls return the cached entry.
			if (!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();

				meta.AddTypeMap("DocTypeId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("AllowShortLinkSharing", new esTypeMap("bit", "System.Boolean"));			
				
				
				
				meta.Source = "DocTypeShortLinkSharePermission";
				meta.Destination = "DocTypeShortLinkSharePermission";
				
				// These are the procedure names for the stored-procedure access path, such as the
				// load-by-key call in the entity class.
				meta.spInsert = "proc_DocTypeShortLinkSharePermissionInsert";				
				meta.spUpdate = "proc_DocTypeShortLinkSharePermissionUpdate";		
				meta.spDelete = "proc_DocTypeShortLinkSharePermissionDelete";
				meta.spLoadAll = "proc_DocTypeShortLinkSharePermissionLoadAll";
				meta.spLoadByPrimaryKey = "proc_DocTypeShortLinkSharePermissionLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}
		
		static int _esDefault = RegisterDelegateesDefault();
	}
}
