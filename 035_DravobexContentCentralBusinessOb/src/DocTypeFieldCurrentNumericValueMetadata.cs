/*
 * Describes the two-column DocTypeFieldCurrentNumericValue table to the EntitySpaces layer: a Guid
 * primary key and an Int64 value whose database default is zero. Static initialization of
 * _esDefault runs RegisterDelegateesDefault. That method creates the single shared instance that
 * Meta returns, registers its esDefault method under the name "esDefault", and calls it once. This
 * builds the provider map, with table name, type maps and stored procedure names, before first
 * use. GetProviderMetadata later looks the delegate up by name and returns the cached map.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class DocTypeFieldCurrentNumericValueMetadata : esMetadata, IMetadata
	{
		#region Protected Constructor
		
		protected DocTypeFieldCurrentNumericValueMetadata()
		{
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;
			
			c = new esColumnMetadata(DocTypeFieldCurrentNumericValueMetadata.ColumnNames.DocTypeFieldId, 0, typeof(System.Guid), esSystemType.Guid);			
			c.PropertyName = DocTypeFieldCurrentNumericValueMetadata.PropertyNames.DocTypeFieldId;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			_columns.Add(c);
			
			c = new esColumnMetadata(DocTypeFieldCurrentNumericValueMetadata.ColumnNames.CurrentValue, 1, typeof(System.Int64), esSystemType.Int64);			
			c.PropertyName = DocTypeFieldCurrentNumericValueMetadata.PropertyNames.CurrentValue;
			// Precision 19 is the digit count of the largest bigint, 9,223,372,036,854,775,807.
			c.NumericPrecision = 19;
			c.HasDefault = true;
			// Kept as the SQL default expression text as written, not as a parsed number.
			c.Default = @"((0))";
			_columns.Add(c);
			
		}
		
		#endregion		
		
		#region Shared
		
		public static DocTypeFieldCurrentNumericValueMetadata Meta()
		{
			return meta;
		}
		
		#endregion		

		#region Static Private Fields
		
		private static DocTypeFieldCurrentNumericValueMetadata meta;
		
		#endregion
		
		#region MetadataProviderMapping
		
		static private int RegisterDelegateesDefault()
		{			
			lock (typeof(DocTypeFieldCurrentNumericValueMetadata))
			{		
				
				#region Meta Delegates
				
				if(DocTypeFieldCurrentNumericValueMetadata.mapDelegates == null)
				{				
					DocTypeFieldCurrentNumericValueMetadata.mapDelegates = new System.Collections.Generic.Dictionary<string, MapToMeta>();
				}
				
				if (meta == null)
				{
                    meta = new DocTypeFieldCurrentNumericValueMetadata();
				}
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);

                // Dictionary.Add throws ArgumentException on a duplicate key, so this registration
                // may run only once; the static initializer of _esDefault is its only caller here.
                DocTypeFieldCurrentNumericValueMetadata.mapDelegates.Add("esDefault", mapMethod);
				
				// Invoking the delegate now fills the inherited _providerMetadataMaps entry at
				// once, rather than waiting for the first GetProviderMetadata call.
				mapMethod("esDefault");
				#endregion
			}
			
			
			
			return 0;
		}
		
		/// <summary>
		/// Called by RegisterDelegateesDefault. (Sets the Metadata for the default provider)
		/// </summary>	
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			// The map is built only on the first call and reused afterwards; whatever mapName is
			// passed, the map is stored and read under the key "esDefault".
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				
				
				meta.AddTypeMap(DocTypeFieldCurrentNumericValueMetadata.ColumnNames.DocTypeFieldId, new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap(DocTypeFieldCurrentNumericValueMetadata.ColumnNames.CurrentValue, new esTypeMap("bigint", "System.Int64"));			
				
				
				
				meta.Source = "DocTypeFieldCurrentNumericValue";
				meta.Destination = "DocTypeFieldCurrentNumericValue";
				
				meta.spInsert = "proc_DocTypeFieldCurrentNumericValueInsert";				
				meta.spUpdate = "proc_DocTypeFieldCurrentNumericValueUpdate";		
				meta.spDelete = "proc_DocTypeFieldCurrentNumericValueDelete";
				meta.spLoadAll = "proc_DocTypeFieldCurrentNumericValueLoadAll";
				meta.spLoadByPrimaryKey = "proc_DocTypeFieldCurrentNumericValueLoadByPrimaryKey";
				
				
				this._providerMetadataMaps["esDefault"] = meta;
			}
			
			return this._providerMetadataMaps["esDefault"];
		}
		#endregion
		
		/// <summary>
		/// meta and mapDelegates have no initializers, so the values RegisterDelegateesDefault
		/// assigns while this initializer runs are not overwritten later; the 0 stored here carries
		/// no meaning.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
		

		public System.Guid DataID
		{
			get { return _dataID; }
		}		
		
		public bool MultiProviderMode
		{
			get { return false; }
		}
		
		public esColumnMetadataCollection Columns
		{
			get	{ return	_columns; }
		}
		

        public esProviderSpecificMetadata GetProviderMetadata(string mapName)
        {
            // The dictionary indexer throws KeyNotFoundException for a name that was never
            // registered, so only "esDefault" yields a map; the null check covers a registered
            // null delegate.
            MapToMeta mapDelegate = mapDelegates[mapName];

            if (mapDelegate != null)
                return mapDelegate(mapName);
            else
                return null;
        }
		
		#region Protected Fields
		
		protected static Dictionary<string, MapToMeta> mapDelegates;
		
		#endregion
		
		#region ColumnNames
		
        public class ColumnNames
        { 
			 public const string DocTypeFieldId = "DocTypeFieldId";
			 public const string CurrentValue = "CurrentValue";
		}		
		#endregion
		
		#region PropertyNames
		
        public class PropertyNames
        { 
			 public const string DocTypeFieldId = "DocTypeFieldId";
			 public const string CurrentValue = "CurrentValue";
		}		
		#endregion

	}

		
}
