/*
===============================================================================
This object is the "intellegence" behind the entities.
===============================================================================
*/
using System;
using DbEntity = EntitySpaces.Core.esDataProvider;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Describes the CaptureJobInputItemData table to the EntitySpaces framework: a Guid primary
	/// key and one byte-array column. The static field initializer at the bottom builds one shared
	/// instance when the type is first initialized. It then registers the "esDefault" mapping
	/// delegate and runs it once, so the provider map is cached before anyone asks for it. Callers
	/// get the instance through Meta() and ask GetProviderMetadata for the table name, type map and
	/// stored procedure names.
	/// </summary>
	[Serializable]
	public class CaptureJobInputItemDataMetadata : esMetadata, IMetadata
	{		
		#region SCHEMA METADATA
		/// <summary>
		/// Protected, so the one instance comes from RegisterDelegateesDefault; columns are added
		/// in ordinal order 0 and 1.
		/// </summary>
		protected CaptureJobInputItemDataMetadata()
		{
		
			#region Data Columns	

			_columns = new esColumnMetadataCollection();

			esColumnMetadata c;

			c = new esColumnMetadata(ColumnNames.CaptureJobInputItemId, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = PropertyNames.CaptureJobInputItemId;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			this._columns.Add(c);			

			c = new esColumnMetadata(ColumnNames.ItemData, 1, typeof(System.Byte[]), esSystemType.ByteArray);
			c.PropertyName = PropertyNames.ItemData;
			// 2147483647 is Int32.MaxValue, the largest length this int setting can hold.
			c.CharacterMaxLength = 2147483647;
			c.NumericPrecision = 0;
			this._columns.Add(c);			
		
			#endregion
			
		}            
		#endregion

		/// <summary>
		/// Reading meta here runs the static initializer first, so callers always see the instance
		/// it built.
		/// </summary>
		static public CaptureJobInputItemDataMetadata Meta()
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
		/// Only "esDefault" is ever registered, and its delegate builds the provider map or returns
		/// the cached one.
		/// </summary>
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			esMetadata.MapToMeta mapMethod = mapDelegates[mapName];

			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
		}
		
		#region Column Properties
			
		public class ColumnNames
        {
            public const string CaptureJobInputItemId = "CaptureJobInputItemId";
            public const string ItemData = "ItemData";
        }
		
		public class PropertyNames
        {
            public const string CaptureJobInputItemId = "CaptureJobInputItemId";
            public const string ItemData = "ItemData";
        }
		#endregion	

		#region Map To Property Enum
		/// <summary>
		/// Runs once, from the _esDefault initializer; the null checks keep any existing dictionary
		/// or instance, and a second run would try to add a second "esDefault" key, which
		/// Dictionary.Add rejects.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(CaptureJobInputItemDataMetadata))
			{
				if(CaptureJobInputItemDataMetadata.mapDelegates == null)
				{
					CaptureJobInputItemDataMetadata.mapDelegates = new System.Collections.Generic.Dictionary<string, esMetadata.MapToMeta>();
				}
				
				if (CaptureJobInputItemDataMetadata.meta == null)
				{
					CaptureJobInputItemDataMetadata.meta = new CaptureJobInputItemDataMetadata();
				}
                
                esMetadata.MapToMeta mapMethod = new esMetadata.MapToMeta(meta.esDefault);
                mapDelegates.Add("esDefault", mapMethod);
                // Calling the delegate here builds and caches the provider map up front instead of
                // on the first request.
                mapMethod("esDefault");
				
			}
			return 0;
		}	
	
		/// <summary>
		/// On first call builds the SQL Server type map, table name and stored procedure names and
		/// stores them under "esDefault"; later calls return that cached entry.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
		    if (!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata  meta = new esProviderSpecificMetadata();
                meta.AddTypeMap("CaptureJobInputItemId", new esTypeMap("uniqueidentifier", "System.Guid"));
                meta.AddTypeMap("ItemData", new esTypeMap("varbinary", "System.Byte[]"));			
				
				
				
				meta.Source = "CaptureJobInputItemData";
				meta.Destination = "CaptureJobInputItemData";
				
				meta.spInsert = "proc_CaptureJobInputItemDataInsert";				
				meta.spUpdate = "proc_CaptureJobInputItemDataUpdate";		
				meta.spDelete = "proc_CaptureJobInputItemDataDelete";
				meta.spLoadAll = "proc_CaptureJobInputItemDataLoadAll";
				meta.spLoadByPrimaryKey = "proc_CaptureJobInputItemDataLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}

		#endregion
		
		static private CaptureJobInputItemDataMetadata meta;
		static protected System.Collections.Generic.Dictionary<string, esMetadata.MapToMeta> mapDelegates;
		/// <summary>
		/// Declared after meta and mapDelegates; running the registration here fills both of them,
		/// and the int it stores is always 0.
		/// </summary>
		static private int _esDefault = CaptureJobInputItemDataMetadata.RegisterDelegateesDefault();
	}
}
