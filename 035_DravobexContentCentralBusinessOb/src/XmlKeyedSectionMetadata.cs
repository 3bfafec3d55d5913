/*
 * Describes the XmlKeyedSection table to EntitySpaces: a string key column Id of up to 50
 * characters and a long XmlKeyValuePairs text column, both mapped to nvarchar. Static
 * initialization through _esDefault creates the instance behind Meta(), registers the esDefault
 * delegate in mapDelegates, and builds the provider map with the table name and five
 * stored-procedure names. GetProviderMetadata returns that map by name.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;


namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class XmlKeyedSectionMetadata : esMetadata, IMetadata
	{
		#region Meta Construction
		
		private static XmlKeyedSectionMetadata meta;
			
		protected static Dictionary<string, MapToMeta> mapDelegates;

		/// <summary>
		/// Ordinals 0 and 1 set the column order. Id is the only primary key column, so a load by
		/// key passes a single string.
		/// </summary>
		protected XmlKeyedSectionMetadata()
		{
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;
			
			c = new esColumnMetadata(ColumnNames.Id, 0, typeof(System.String), esSystemType.String);
			c.PropertyName = PropertyNames.Id;
			c.IsInPrimaryKey = true;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
				
			c = new esColumnMetadata(ColumnNames.XmlKeyValuePairs, 1, typeof(System.String), esSystemType.String);
			c.PropertyName = PropertyNames.XmlKeyValuePairs;
			c.CharacterMaxLength = 1073741823;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
		}
		#endregion		

		/// <summary>
		/// Reading meta triggers type initialization, so the instance is assigned before it is
		/// returned.
		/// </summary>
		public static XmlKeyedSectionMetadata Meta()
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
			public const string XmlKeyValuePairs = "XmlKeyValuePairs";
		}
		#endregion	
		
		#region PropertyNames
		public class PropertyNames
		{ 
			public const string Id = "Id";
			public const string XmlKeyValuePairs = "XmlKeyValuePairs";
		}
		#endregion		
		
		#region Properties	
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			// A name other than "esDefault" is not in the dictionary, so the indexer throws
			// KeyNotFoundException.
			MapToMeta mapMethod = mapDelegates[mapName];

			if (mapMethod != null)
			   return mapMethod(mapName);
			else
			   return null;
		}
		#endregion
		
		#region MAP esDefault
		private static int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(XmlKeyedSectionMetadata))
			{
				if(XmlKeyedSectionMetadata.mapDelegates == null)
				{
					XmlKeyedSectionMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if (XmlKeyedSectionMetadata.meta == null)
				{
					XmlKeyedSectionMetadata.meta = new XmlKeyedSectionMetadata();
				}
				
				// Invoking the delegate at once caches the esDefault map inside the shared
				// instance. Adding "esDefault" a second time would throw ArgumentException.
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				mapMethod("esDefault");
			}
			return 0;
		}

		private esProviderSpecificMetadata esDefault(string mapName)
		{
        	// The first call fills _providerMetadataMaps; later calls skip this block and return
        	// the cached map.
        	if(!_providerMetadataMaps.ContainsKey(mapName))
        	{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				

				meta.AddTypeMap("Id", new esTypeMap("nvarchar", "System.String"));			
				meta.AddTypeMap("XmlKeyValuePairs", new esTypeMap("nvarchar", "System.String"));			
				
				meta.Source = "XmlKeyedSection";
                meta.Destination = "XmlKeyedSection";
				
				meta.spInsert = "proc_XmlKeyedSectionInsert";				
				meta.spUpdate = "proc_XmlKeyedSectionUpdate";		
				meta.spDelete = "proc_XmlKeyedSectionDelete";
				meta.spLoadAll = "proc_XmlKeyedSectionLoadAll";
				meta.spLoadByPrimaryKey = "proc_XmlKeyedSectionLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}
		#endregion
		
		/// <summary>
		/// The int result exists only so registration can run from a static field initializer
		/// during type initialization.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
	}
}
