/*
 * Gives the EntitySpaces framework the shape of the PostScanDocumentThumbnail table: a Guid key
 * column and a path string of at most 260 characters, plus the table name and the CRUD stored
 * procedure names. Initializing the static _esDefault field creates the single shared instance,
 * registers its "esDefault" delegate and runs it once. Queries reach this data through Meta(), and
 * providers reach it through GetProviderMetadata.
 */
using System;
using System.Collections.Generic;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class PostScanDocumentThumbnailMetadata : esMetadata, IMetadata
	{
		#region Meta Singleton
	
		/// <summary>
		/// Single shared instance; stays null until the static registration has run.
		/// </summary>
		private static PostScanDocumentThumbnailMetadata meta;
		protected static Dictionary<string, MapToMeta> mapDelegates;
  
		public static PostScanDocumentThumbnailMetadata Meta() 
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
		
		/// <summary>
		/// PostScanDocumentId has no default, so callers must supply the key themselves.
		/// ThumbnailPath defaults to an empty string in the database.
		/// </summary>
		protected PostScanDocumentThumbnailMetadata()
		{

			_columns = new esColumnMetadataCollection();
			esColumnMetadata c = new esColumnMetadata(PostScanDocumentThumbnailMetadata.ColumnNames.PostScanDocumentId, 0, typeof(System.Guid), esSystemType.Guid);

			c.PropertyName = PostScanDocumentThumbnailMetadata.PropertyNames.PostScanDocumentId;
			c.NumericPrecision = 0;
			c.IsInPrimaryKey = true;
			_columns.Add(c);
				
			c = new esColumnMetadata(PostScanDocumentThumbnailMetadata.ColumnNames.ThumbnailPath, 1, typeof(System.String), esSystemType.String);

			c.PropertyName = PostScanDocumentThumbnailMetadata.PropertyNames.ThumbnailPath;
			c.CharacterMaxLength = 260;
			c.HasDefault = true;
			c.Default = @"('')";
			c.NumericPrecision = 0;
			_columns.Add(c);
				
		}
		#endregion
		
		public esColumnMetadataCollection Columns
		{
			get	{ return base._columns; }
		}

		#region MAP esDefault
		
		/// <summary>
		/// Executed once when the type initializes: it creates the dictionary and the instance if
		/// absent, adds the delegate and invokes it. A second Add of the same key would throw.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(PostScanDocumentThumbnailMetadata))
			{
				if(PostScanDocumentThumbnailMetadata.mapDelegates == null)
				{
					PostScanDocumentThumbnailMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if(meta == null)
				{
					meta = new PostScanDocumentThumbnailMetadata();
				}
							
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				mapMethod("esDefault");
			}
			return 0;
		}	

		/// <summary>
		/// The map is created only when the requested name is absent. It is always stored and read
		/// back under "esDefault".
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
		
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				
				
				// Pairs each column with its SQL type name and CLR type for the provider.
				meta.AddTypeMap("PostScanDocumentId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("ThumbnailPath", new esTypeMap("nvarchar", "System.String"));			
				
				
				
				meta.Source = "PostScanDocumentThumbnail";
				meta.Destination = "PostScanDocumentThumbnail";
				
				
				// Procedure names used when the connection's access type is not dynamic SQL.
				meta.spInsert = "proc_PostScanDocumentThumbnailInsert";				
				meta.spUpdate = "proc_PostScanDocumentThumbnailUpdate";		
				meta.spDelete = "proc_PostScanDocumentThumbnailDelete";
				meta.spLoadAll = "proc_PostScanDocumentThumbnailLoadAll";
				meta.spLoadByPrimaryKey = "proc_PostScanDocumentThumbnailLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}
			
			return this._providerMetadataMaps["esDefault"];
		}
		
		#endregion

		/// <summary>
		/// Static initializer whose side effect is the registration; the returned 0 is not
		/// otherwise read.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
		
		#region ColumnNames
		
		public class ColumnNames
		{ 
			 public const string PostScanDocumentId = "PostScanDocumentId";
			 public const string ThumbnailPath = "ThumbnailPath";
		}
		#endregion	
		
		#region PropertyNames
		
		public class PropertyNames
		{ 
			 public const string PostScanDocumentId = "PostScanDocumentId";
			 public const string ThumbnailPath = "ThumbnailPath";
		}
		#endregion		
		
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			// An unknown mapName makes the dictionary indexer throw before the null test is
			// reached.
			MapToMeta mapMethod = mapDelegates[mapName];
			
			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
		}
		
	}
}
