/*
 * Describes the DocumentVersionFile table to the EntitySpaces runtime. It lists seven columns with
 * their ordinals, types, key flag, lengths and defaults. It also defines one provider map, named
 * esDefault, that ties each column to a SQL Server type and names the table and its insert,
 * update, delete and load stored procedures. A single shared instance is built while the class's
 * static fields initialize. GetProviderMetadata resolves a map name through a static delegate
 * table to a builder that creates that map once and caches it on the instance.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class DocumentVersionFileMetadata : esMetadata, IMetadata
	{
		#region Constructor
		
		/// <summary>
		/// Ordinals 0 to 6 give each column's position, and DocumentVersionId is the only column
		/// flagged as primary key. The Default strings are SQL default expressions kept as text:
		/// ('') is an empty string and ((0)) is zero.
		/// </summary>
		protected DocumentVersionFileMetadata()
		{
			_columns = new esColumnMetadataCollection();

		    esColumnMetadata c;

			c = new esColumnMetadata("DocumentVersionId", 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "DocumentVersionId"; 
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
            _columns.Add(c);
				
			c = new esColumnMetadata("DocumentFolderId", 1, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "DocumentFolderId"; 
			c.NumericPrecision = 0;
            _columns.Add(c);
				
			c = new esColumnMetadata("BaseName", 2, typeof(System.String), esSystemType.String);
			c.PropertyName = "BaseName"; 
			c.CharacterMaxLength = 260;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
            _columns.Add(c);
				
			c = new esColumnMetadata("DocName", 3, typeof(System.String), esSystemType.String);
			c.PropertyName = "DocName"; 
			c.CharacterMaxLength = 260;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
            _columns.Add(c);
				
			c = new esColumnMetadata("FullTextForIndex", 4, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "FullTextForIndex"; 
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
            _columns.Add(c);
				
			c = new esColumnMetadata("DtsDocTypeId", 5, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = "DtsDocTypeId"; 
			// Precision 10 for Int32 and 19 for Int64 are the digit counts of their largest
			// values, 2147483647 and 9223372036854775807.
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = @"((0))";
            _columns.Add(c);
				
			c = new esColumnMetadata("FileSize", 6, typeof(System.Int64), esSystemType.Int64);
			c.PropertyName = "FileSize"; 
			c.NumericPrecision = 19;
			c.HasDefault = true;
			c.Default = @"((0))";
            _columns.Add(c);
		}
		#endregion
		
		#region Meta Data
		/// <summary>
		/// Returns the instance built by RegisterDelegateesDefault, which has already run through
		/// the _esDefault initializer by the time meta is read here.
		/// </summary>
		public static DocumentVersionFileMetadata Meta()
		{
			return meta;
		}
		
		public Guid DataID
		{
			get { return _dataID; }
		}
		
		public bool MultiProviderMode
		{
			get { return false; }
		}
		
		public esColumnMetadataCollection Columns
		{
			get { return _columns; }
		}
		
		#endregion		
		
		#region MapDelegates

		/// <summary>
		/// An unregistered mapName makes the Dictionary indexer throw KeyNotFoundException, so the
		/// null branch is reached only when a null delegate was stored under that name.
		/// </summary>
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			MapToMeta mapMethod = mapDelegates[mapName];

			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
		}

        /// <summary>
        /// Returns 0 only so it can initialize the static field _esDefault; the real work is the
        /// side effect.
        /// </summary>
        static private int RegisterDelegateesDefault()
        {
            // This is only executed once per the life of the application
            lock (typeof(DocumentVersionFileMetadata))
            {
                // meta and mapDelegates have no initializers of their own, so both are null when
                // this runs from _esDefault's initializer.
                if(DocumentVersionFileMetadata.mapDelegates == null)
                {
                    DocumentVersionFileMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
        		}
        		
                if (meta == null)
        		{
                    meta = new DocumentVersionFileMetadata();
        		}
        		
        		MapToMeta mapMethod = new MapToMeta(meta.esDefault);
        		mapDelegates.Add("esDefault", mapMethod);
                // Invoking the delegate at once builds and caches the esDefault provider map
                // before any caller asks for it.
                mapMethod("esDefault");
            }
            return 0;
        }	
		
		/// <summary>
		/// Builds the map only when mapName is not yet cached. The result is stored and returned
		/// under the fixed key esDefault, so for the registered name esDefault, every later call
		/// returns the same cached object.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();

				meta.AddTypeMap("DocumentVersionId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("DocumentFolderId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("BaseName", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("DocName", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("FullTextForIndex", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("DtsDocTypeId", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("FileSize", new esTypeMap("bigint", "System.Int64"));			
				
				meta.Source = "DocumentVersionFile";
				meta.Destination = "DocumentVersionFile";
				
				meta.spInsert = "proc_DocumentVersionFileInsert";				
				meta.spUpdate = "proc_DocumentVersionFileUpdate";		
				meta.spDelete = "proc_DocumentVersionFileDelete";
				meta.spLoadAll = "proc_DocumentVersionFileLoadAll";
				meta.spLoadByPrimaryKey = "proc_DocumentVersionFileLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}
  
			return this._providerMetadataMaps["esDefault"];
		}
		
		#endregion
		
		static private DocumentVersionFileMetadata meta;
		static protected Dictionary<string, MapToMeta> mapDelegates;
		/// <summary>
		/// Must stay after any initializer given to meta or mapDelegates, because static
		/// initializers run in textual order and a later one would overwrite what this sets.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();

		#region ColumnNames
		/// <summary>
		/// Column and property names are identical, so a name from either class works with
		/// FindByPropertyName in SetProperty.
		/// </summary>
		public class ColumnNames
		{ 
			 public const string DocumentVersionId = "DocumentVersionId";
			 public const string DocumentFolderId = "DocumentFolderId";
			 public const string BaseName = "BaseName";
			 public const string DocName = "DocName";
			 public const string FullTextForIndex = "FullTextForIndex";
			 public const string DtsDocTypeId = "DtsDocTypeId";
			 public const string FileSize = "FileSize";
		}
		#endregion	
		
		#region PropertyNames
		public class PropertyNames
		{ 
			 public const string DocumentVersionId = "DocumentVersionId";
			 public const string DocumentFolderId = "DocumentFolderId";
			 public const string BaseName = "BaseName";
			 public const string DocName = "DocName";
			 public const string FullTextForIndex = "FullTextForIndex";
			 public const string DtsDocTypeId = "DtsDocTypeId";
			 public const string FileSize = "FileSize";
		}
		#endregion		
	}
}
