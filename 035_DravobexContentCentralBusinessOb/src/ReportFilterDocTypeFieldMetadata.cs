/*
 * Describes the ReportFilterDocTypeField table to EntitySpaces as three Guid columns, with Id as
 * the primary key. It also supplies a provider map that gives the SQL Server column types, the
 * source and destination table, and five stored procedure names. The static initializer of
 * _esDefault builds one shared instance, then registers and immediately runs the esDefault map
 * delegate, so Meta() and GetProviderMetadata are ready once the type is initialized. ColumnNames
 * and PropertyNames hold the same three strings as constants.
 */
using System;
using System.Collections.Generic;

using EntitySpaces;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class ReportFilterDocTypeFieldMetadata : esMetadata, IMetadata
	{
		/// <summary>
		/// Shared instance handed out by Meta(); it is created only inside
		/// RegisterDelegateesDefault.
		/// </summary>
		private static ReportFilterDocTypeFieldMetadata meta;
		/// <summary>
		/// Map name to the delegate that builds that provider's metadata; after registration it
		/// holds the single key "esDefault".
		/// </summary>
		protected static Dictionary<string, MapToMeta> mapDelegates;

		/// <summary>
		/// Protected, so instances come from the registration path. Column ordinals 0, 1 and 2
		/// match the order of the Add calls below.
		/// </summary>
		protected ReportFilterDocTypeFieldMetadata()
		{
			
			_columns = new esColumnMetadataCollection();

			esColumnMetadata c;

			c = new esColumnMetadata("Id", 0, typeof(System.Guid), esSystemType.Guid);
            c.PropertyName = "Id";
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
            // Marks the key as having a server default, newid(), so the database can supply the
            // Guid for a new row.
            c.HasDefault = true;
            c.Default = @"(newid())";
			_columns.Add(c);
            
			c = new esColumnMetadata("ReportTemplateId", 1, typeof(System.Guid), esSystemType.Guid);
            c.PropertyName = "ReportTemplateId";
			c.NumericPrecision = 0;
			_columns.Add(c);
            
			c = new esColumnMetadata("DocTypeFieldId", 2, typeof(System.Guid), esSystemType.Guid);
            c.PropertyName = "DocTypeFieldId";
			c.NumericPrecision = 0;
			_columns.Add(c);
			

		}
	
        static public ReportFilterDocTypeFieldMetadata Meta()
		{
			return meta;
		}
		
	
        public System.Guid DataID
        {
            get { return base._dataID; }
        }
		
        /// <summary>
        /// Always false, since this metadata carries the one provider map named esDefault.
        /// </summary>
        public bool MultiProviderMode
        {
            get { return false; }
        }

        public esColumnMetadataCollection Columns
        {
            get { return base._columns; }
        }
		
		
	

		/// <summary>
		/// Looks up the delegate for mapName and runs it. A name that was never registered makes
		/// the dictionary indexer throw KeyNotFoundException, so the null return is reached only if
		/// a null delegate had been stored.
		/// </summary>
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			MapToMeta mapMethod = mapDelegates[mapName];

            if (mapMethod != null)
			    return mapMethod(mapName);
            
			return null;
		}
		
	
	
		
        static int RegisterDelegateesDefault()
        {
			// This is only executed once per the life of the application		
			lock(typeof(ReportFilterDocTypeFieldMetadata))
			{		
                if(ReportFilterDocTypeFieldMetadata.mapDelegates == null)
                {
                    ReportFilterDocTypeFieldMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
                }
				
				if(ReportFilterDocTypeFieldMetadata.meta == null)
				{
					ReportFilterDocTypeFieldMetadata.meta = new ReportFilterDocTypeFieldMetadata();
				}

                // Binds the delegate to the shared instance, and calling it right away builds and
                // caches the provider metadata during registration. A second call would throw
                // ArgumentException on the duplicate "esDefault" key.
                MapToMeta mapMethod = new MapToMeta(meta.esDefault);
                mapDelegates.Add("esDefault", mapMethod);
				mapMethod("esDefault");
	        }
	
            return 0;
        }
		
	    /// <summary>
	    /// Builds the esDefault provider metadata on the first call and caches it in
	    /// _providerMetadataMaps; later calls return the cached object. The cache check uses
	    /// mapName while the store and return use the literal "esDefault", and these agree because
	    /// this delegate is registered only under that name.
	    /// </summary>
	    private esProviderSpecificMetadata esDefault(string mapName)
        {
            if(!_providerMetadataMaps.ContainsKey(mapName))
            {
			    esProviderSpecificMetadata meta = new esProviderSpecificMetadata();	

			    meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
			    meta.AddTypeMap("ReportTemplateId", new esTypeMap("uniqueidentifier", "System.Guid"));
			    meta.AddTypeMap("DocTypeFieldId", new esTypeMap("uniqueidentifier", "System.Guid"));			
		    
			    meta.Source = "ReportFilterDocTypeField";
			    meta.Destination = "ReportFilterDocTypeField";
    		
                meta.spInsert = "proc_ReportFilterDocTypeFieldInsert";				
                meta.spUpdate = "proc_ReportFilterDocTypeFieldUpdate";		
                meta.spDelete = "proc_ReportFilterDocTypeFieldDelete";
                meta.spLoadAll = "proc_ReportFilterDocTypeFieldLoadAll";
                meta.spLoadByPrimaryKey = "proc_ReportFilterDocTypeFieldLoadByPrimaryKey";
                
				this._providerMetadataMaps["esDefault"] = meta;                
            }
			
			return this._providerMetadataMaps["esDefault"];
        }
		
		/// <summary>
		/// Static field initializers run when the type is initialized, so the first use of any
		/// static member, for example Meta(), performs the registration. The stored value is always
		/// 0.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
	
		#region ColumnNames
		public class ColumnNames
		{
            public const string Id = "Id";
            public const string ReportTemplateId = "ReportTemplateId";
            public const string DocTypeFieldId = "DocTypeFieldId";
		}
		#endregion		
	
		#region PropertyNames
		public class PropertyNames
		{
            public const string Id = "Id";
            public const string ReportTemplateId = "ReportTemplateId";
            public const string DocTypeFieldId = "DocTypeFieldId";
		}
		#endregion		
	
	}
}
