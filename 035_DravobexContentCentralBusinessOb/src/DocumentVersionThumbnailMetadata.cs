/*
 * Describes the DocumentVersionThumbnail table to EntitySpaces: three columns keyed by
 * DocumentVersionId, their SQL types, and the stored procedures for insert, update, delete and
 * loads. The _esDefault field initializer calls RegisterDelegateesDefault during static
 * initialization. That call creates the single instance, registers its esDefault method as the
 * only map delegate, and invokes it once to cache the provider map. Meta() and GetProviderMetadata
 * then serve that instance and map, esDocumentVersionThumbnailQuery reads the metadata through
 * Meta(), and the entity addresses its row through ColumnNames and PropertyNames.
 */
using System;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates the 'DocumentVersionThumbnail' table
	/// </summary>
	[Serializable]
	public class DocumentVersionThumbnailMetadata : esMetadata, IMetadata
	{
		private static DocumentVersionThumbnailMetadata meta;	
		
		/// <summary>
		/// Factory Method to produce a singleton
		/// </summary>
		public static DocumentVersionThumbnailMetadata Meta()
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
		
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			// An unregistered map name makes the Dictionary indexer throw KeyNotFoundException;
			// esDefault is the only key registered.
			MapToMeta mapMethod = mapDelegates[mapName];

			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
		}
		
		/// <summary>
		/// Protected constructor.
		/// </summary>
		protected DocumentVersionThumbnailMetadata()
		{
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;
		
			c = new esColumnMetadata("DocumentVersionId", 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "DocumentVersionId";
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			_columns.Add(c);

			// The default ('') is an empty string; ThumbnailPath allows up to 260 characters.
			c = new esColumnMetadata("ThumbnailPath", 1, typeof(System.String), esSystemType.String);
			c.PropertyName = "ThumbnailPath";
			c.CharacterMaxLength = 260;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);

			// The bit default ((0)) makes Processed false when an insert leaves it out.
			c = new esColumnMetadata("Processed", 2, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "Processed";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
		}
		#region MapDelegates

		protected static System.Collections.Generic.Dictionary<string, esMetadata.MapToMeta> mapDelegates; 
		
		static private int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(DocumentVersionThumbnailMetadata))
			{
				// Runs once from the _esDefault initializer under a lock on the type. A second run
				// would make Dictionary.Add throw for the duplicate esDefault key.
				if(DocumentVersionThumbnailMetadata.mapDelegates == null)
				{
					DocumentVersionThumbnailMetadata.mapDelegates = new System.Collections.Generic.Dictionary<string, esMetadata.MapToMeta>();
				}
				
				if (DocumentVersionThumbnailMetadata.meta == null)
				{
					DocumentVersionThumbnailMetadata.meta = new DocumentVersionThumbnailMetadata();
				}

				MapToMeta mapMethod = new MapToMeta(DocumentVersionThumbnailMetadata.meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				// Calling the delegate here caches the provider map during initialization.
				mapMethod("esDefault");
			}
			return 0;
		}		
		
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			// Builds and caches the map on first use. The check uses mapName but the store uses
			// esDefault; these agree because that is the only registered key.
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				meta.AddTypeMap("DocumentVersionId", new esTypeMap("uniqueidentifier", "System.Guid"));			
				meta.AddTypeMap("ThumbnailPath", new esTypeMap("nvarchar", "System.String"));			
				meta.AddTypeMap("Processed", new esTypeMap("bit", "System.Boolean"));			
				meta.Source = "DocumentVersionThumbnail";
				meta.Destination = "DocumentVersionThumbnail";
				
				// Stored procedure names for stored-procedure access;
				// LoadByPrimaryKeyStoredProcedure passes its key as the parameter
				// DocumentVersionId.
				meta.spInsert = "proc_DocumentVersionThumbnailInsert";				
				meta.spUpdate = "proc_DocumentVersionThumbnailUpdate";		
				meta.spDelete = "proc_DocumentVersionThumbnailDelete";
				meta.spLoadAll = "proc_DocumentVersionThumbnailLoadAll";
				meta.spLoadByPrimaryKey = "proc_DocumentVersionThumbnailLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}

		#endregion
		
		/// <summary>
		/// Static initializers run in textual order, and meta and mapDelegates have none, so the
		/// values this call stores stay in place.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();

		#region ColumnNames
		public class ColumnNames
		{ 
			public const string DocumentVersionId = "DocumentVersionId";
			public const string ThumbnailPath = "ThumbnailPath";
			public const string Processed = "Processed";
		}
		#endregion	
		
		#region PropertyNames
		public class PropertyNames
		{ 
			public const string DocumentVersionId = "DocumentVersionId";
			public const string ThumbnailPath = "ThumbnailPath";
			public const string Processed = "Processed";
		}
		#endregion	
	}
}
