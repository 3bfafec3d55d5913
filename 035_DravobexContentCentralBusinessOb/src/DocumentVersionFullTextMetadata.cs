/*
 * Describes the DocumentVersionFullText table to EntitySpaces: a Guid key column DocumentVersionId
 * that defaults to newid(), a FullText string column that defaults to an empty string, the SQL
 * type map, the table name and the stored-procedure names. One shared instance is created in a
 * static initializer. That initializer also registers the esDefault delegate and calls it once, so
 * the provider map is built and cached before Meta() or GetProviderMetadata is used. Callers reach
 * the shared instance through Meta() and look up provider data by map name.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
    [Serializable]
    public class DocumentVersionFullTextMetadata : esMetadata, IMetadata
    {
        #region Protected Constructor 
		
        /// <summary>
        /// Columns are added in ordinal order (0, then 1), and that order is the order kept in
        /// _columns.
        /// </summary>
        protected DocumentVersionFullTextMetadata()
        {
            _columns = new esColumnMetadataCollection();
            esColumnMetadata c;
            c = new esColumnMetadata("DocumentVersionId", 0, typeof(System.Guid), esSystemType.Guid);
            c.PropertyName = DocumentVersionFullTextMetadata.ColumnNames.DocumentVersionId;
			c.IsInPrimaryKey = true;    
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(newid())";
			_columns.Add(c);
			
			c = new esColumnMetadata("FullText", 1, typeof(System.String), esSystemType.String);
            c.PropertyName = DocumentVersionFullTextMetadata.ColumnNames.FullText;
			c.CharacterMaxLength = 1073741823;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
			

        }
        #endregion
        
        #region Static Meta Properties
            public static DocumentVersionFullTextMetadata Meta()
            {
                return meta;
            }
            
                
        #endregion
    
        #region Member Variables
        /// <summary>
        /// Shared singleton; RegisterDelegateesDefault assigns it and Meta() returns it, so it is
        /// null only before static initialization has finished.
        /// </summary>
        static DocumentVersionFullTextMetadata meta;
		protected static Dictionary<string, esMetadata.MapToMeta> mapDelegates;
        #endregion  
		#region ProviderMetadataMaps
		public class ColumnNames
		{ 
			public const string DocumentVersionId = "DocumentVersionId";
			public const string FullText = "FullText";
		}
		public class PropertyNames
		{
			public const string DocumentVersionId = "DocumentVersionId";
			public const string FullText = "FullText";
		}
		/// <summary>
		/// Static field initializers run once, when the type is initialized, so registration
		/// happens before any static member of this class is first used.
		/// </summary>
		static int _esDefault = RegisterDelegateesDefault();

		static int RegisterDelegateesDefault()
		{
            lock (typeof(DocumentVersionFullTextMetadata))
            {
				if(mapDelegates==null)
				{
					mapDelegates = new Dictionary<string, esMetadata.MapToMeta>();
				}

				if (meta == null)
				{
                    meta = new DocumentVersionFullTextMetadata();
				}
			
                esMetadata.MapToMeta mapDelegate = new esMetadata.MapToMeta(meta.esDefault);
				// Dictionary.Add throws on a duplicate key, so a second call to
				// RegisterDelegateesDefault would fail at this line.
				mapDelegates.Add("esDefault", mapDelegate);
				// Invoking the delegate right away fills _providerMetadataMaps["esDefault"], so
				// later lookups return the cached object.
				mapDelegate("esDefault");
            }
			return 0;
		}
		
		/// <summary>
		/// Builds the provider map only when mapName is not yet a key; the local variable meta
		/// hides the static field of the same name inside this block.
		/// </summary>
		esProviderSpecificMetadata esDefault(string mapName)
		{
            if (!_providerMetadataMaps.ContainsKey(mapName))
			{
			    esProviderSpecificMetadata meta = new esProviderSpecificMetadata();

				meta.AddTypeMap("DocumentVersionId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("FullText", new esTypeMap("nvarchar", "System.String"));
				meta.Source = "DocumentVersionFullText";
				meta.Destination = "DocumentVersionFullText";
				
				meta.spInsert = "proc_DocumentVersionFullTextInsert";				
				meta.spUpdate = "proc_DocumentVersionFullTextUpdate";		
				meta.spDelete = "proc_DocumentVersionFullTextDelete";
				meta.spLoadAll = "proc_DocumentVersionFullTextLoadAll";
				meta.spLoadByPrimaryKey = "proc_DocumentVersionFullTextLoadByPrimaryKey";
                this._providerMetadataMaps["esDefault"] = meta;
			}
            
			return this._providerMetadataMaps["esDefault"];
		}
		#endregion
		
		#region Properties	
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
		
		#endregion		
		
		#region Provider Meta Data	
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			// The Dictionary indexer throws KeyNotFoundException for a name that was never
			// registered, so an unknown mapName does not reach the null check.
			MapToMeta mapDelegate = mapDelegates[mapName];
            
			if (mapDelegate != null) 
			    return mapDelegate(mapName);
            else
                return null;
		}
		#endregion
				
	}
}
