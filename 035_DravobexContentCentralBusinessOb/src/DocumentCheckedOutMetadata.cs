/*
 * Describes the DocumentCheckedOut table to EntitySpaces: four columns with their types, key and
 * database defaults, plus a provider map naming the table and its stored procedures. One shared
 * instance is created by the static initializer of _esDefault, which also registers the esDefault
 * mapping delegate and runs it once. Meta() returns that instance, and GetProviderMetadata looks
 * up a delegate by map name. Entities and queries read columns and maps through this instance
 * rather than building their own.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;


namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class DocumentCheckedOutMetadata : esMetadata, IMetadata
	{
		#region Protected Constructor

		/// <summary>
		/// Builds the column list used by dynamic queries. Each column's ordinal, 0 to 3, follows
		/// table order, and each property name equals its column name. Only Id is marked as part of
		/// the primary key.
		/// </summary>
		protected DocumentCheckedOutMetadata()
		{	
			// This is used for dynamic queries
			this._columns = new esColumnMetadataCollection();
			esColumnMetadata c;			

			c = new esColumnMetadata("Id", 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "Id";
			c.IsInPrimaryKey = true;	
			c.NumericPrecision = 0;
			// Id and CheckedOutUtc are flagged as having database default expressions, which in
			// SQL Server produce a new GUID and the current UTC time.
			c.HasDefault = true;
			c.Default = "(newid())";
			this._columns.Add(c);
				
			c = new esColumnMetadata("DocumentId", 1, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "DocumentId";	
			c.NumericPrecision = 0;
			this._columns.Add(c);
				
			c = new esColumnMetadata("UserId", 2, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "UserId";	
			c.NumericPrecision = 0;
			this._columns.Add(c);
				
			c = new esColumnMetadata("CheckedOutUtc", 3, typeof(System.DateTime), esSystemType.DateTime);
			c.PropertyName = "CheckedOutUtc";	
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "(getutcdate())";
			this._columns.Add(c);
				
		}
		#endregion		
	
		/// <summary>
		/// Returns the shared instance created during static initialization. The constructor is
		/// protected, so this is the usual way to reach the metadata.
		/// </summary>
		static public DocumentCheckedOutMetadata Meta()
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
			 public const string DocumentId = "DocumentId";
			 public const string UserId = "UserId";
			 public const string CheckedOutUtc = "CheckedOutUtc";
		}
		#endregion	
		
		#region PropertyNames
		public class PropertyNames
		{ 
			 public const string Id = "Id";
			 public const string DocumentId = "DocumentId";
			 public const string UserId = "UserId";
			 public const string CheckedOutUtc = "CheckedOutUtc";
		}
		#endregion	

        public esProviderSpecificMetadata GetProviderMetadata(string mapName)
        {
            MapToMeta mapDelegate = mapDelegates[mapName];

            if (mapDelegate != null)
                return mapDelegate(mapName);
            else
                return null;
        }

		#region MAP esDefault
		
		/// <summary>
		/// Called from the _esDefault field initializer. It creates the delegate dictionary and the
		/// singleton if needed, registers the esDefault map, and invokes it at once so the provider
		/// map exists before first use. Dictionary.Add would throw on a second registration under
		/// the same key.
		/// </summary>
		private static int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(DocumentCheckedOutMetadata))
			{		
                if(DocumentCheckedOutMetadata.mapDelegates == null)
                {
                    DocumentCheckedOutMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
                }
                
                if (DocumentCheckedOutMetadata.meta == null)
                {
                    DocumentCheckedOutMetadata.meta = new DocumentCheckedOutMetadata();
                }

				MapToMeta mapDelegate = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapDelegate);
				mapDelegate("esDefault");
			}
			return 0;
		}		
		#endregion
		
		
		#region MAP esDefault 
		
		/// <summary>
		/// Maps to DocumentCheckedOut
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			// The map is built once and then served from _providerMetadataMaps under the esDefault
			// key. Each type map pairs a column with its SQL type and its CLR type.
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();


				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("DocumentId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("UserId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("CheckedOutUtc", new esTypeMap("datetime", "System.DateTime"));			
				
				
				
				meta.Source = "DocumentCheckedOut";
				meta.Destination = "DocumentCheckedOut";
				
				meta.spInsert = "proc_DocumentCheckedOutInsert";				
				meta.spUpdate = "proc_DocumentCheckedOutUpdate";		
				meta.spDelete = "proc_DocumentCheckedOutDelete";
				meta.spLoadAll = "proc_DocumentCheckedOutLoadAll";
				meta.spLoadByPrimaryKey = "proc_DocumentCheckedOutLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}
		
		#endregion

		static private DocumentCheckedOutMetadata meta;
		static protected Dictionary<string, MapToMeta> mapDelegates;
		/// <summary>
		/// Exists only to trigger RegisterDelegateesDefault when the type is initialized; its value
		/// is always 0.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
	}
}
