/*
 * Describes the PdfHits table to the EntitySpaces framework: its three columns, their database
 * types, the table name and the stored procedures used to insert, update, delete and load rows. A
 * single shared instance is built when the type is first initialized. The static registration step
 * creates that instance, stores its "esDefault" map delegate, and calls the delegate once so the
 * provider map is cached early. GetProviderMetadata later finds that delegate by map name.
 */
using System;
using System.Collections.Generic;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class PdfHitsMetadata : esMetadata, IMetadata
	{
		#region Meta Singleton
	
		/// <summary>
		/// Shared instance returned by Meta(); it is set only inside RegisterDelegateesDefault,
		/// which runs from the static initializer of _esDefault.
		/// </summary>
		private static PdfHitsMetadata meta;
		/// <summary>
		/// Map name to delegate lookup used by GetProviderMetadata; this class registers only
		/// "esDefault".
		/// </summary>
		protected static Dictionary<string, MapToMeta> mapDelegates;
  
		public static PdfHitsMetadata Meta() 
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
		/// Protected so that only the static registration path builds the shared instance; each
		/// column gets its ordinal (0, 1, 2), CLR type and property name here.
		/// </summary>
		protected PdfHitsMetadata()
		{

			_columns = new esColumnMetadataCollection();
			esColumnMetadata c = new esColumnMetadata(PdfHitsMetadata.ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);

			c.PropertyName = PdfHitsMetadata.PropertyNames.Id;
			c.HasDefault = true;
			// Records the database-side default expression, so an Id can come from the table
			// rather than the caller.
			c.Default = @"(newid())";
			c.NumericPrecision = 0;
			c.IsInPrimaryKey = true;
			_columns.Add(c);
				
			c = new esColumnMetadata(PdfHitsMetadata.ColumnNames.DocSearchEncoded, 1, typeof(System.String), esSystemType.String);

			c.PropertyName = PdfHitsMetadata.PropertyNames.DocSearchEncoded;
			c.CharacterMaxLength = 1073741823;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
				
			c = new esColumnMetadata(PdfHitsMetadata.ColumnNames.CreatedUtc, 2, typeof(System.DateTime), esSystemType.DateTime);

			c.PropertyName = PdfHitsMetadata.PropertyNames.CreatedUtc;
			c.HasDefault = true;
			c.Default = @"(getutcdate())";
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
		/// Runs once through the _esDefault field initializer. The lock and null checks guard the
		/// shared fields, but Dictionary.Add would throw if "esDefault" were registered twice.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(PdfHitsMetadata))
			{
				if(PdfHitsMetadata.mapDelegates == null)
				{
					PdfHitsMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if(meta == null)
				{
					meta = new PdfHitsMetadata();
				}
							
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				// Invoking the delegate right away builds and caches the provider map before any
				// lookup needs it.
				mapMethod("esDefault");
			}
			return 0;
		}	

		/// <summary>
		/// Builds the map on the first call and caches it under the key "esDefault". Every later
		/// call returns that cached object.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
		
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				
				
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("DocSearchEncoded", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("CreatedUtc", new esTypeMap("datetime", "System.DateTime"));			
				
				
				
				meta.Source = "PdfHits";
				meta.Destination = "PdfHits";
				
				
				// Stored procedure names used when the connection works in stored-procedure mode
				// instead of dynamic SQL.
				meta.spInsert = "proc_PdfHitsInsert";				
				meta.spUpdate = "proc_PdfHitsUpdate";		
				meta.spDelete = "proc_PdfHitsDelete";
				meta.spLoadAll = "proc_PdfHitsLoadAll";
				meta.spLoadByPrimaryKey = "proc_PdfHitsLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}
			
			return this._providerMetadataMaps["esDefault"];
		}
		
		#endregion

		/// <summary>
		/// The field's only purpose is to trigger registration during static initialization; its
		/// value 0 is unused.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
		
		#region ColumnNames
		
		public class ColumnNames
		{ 
			 public const string Id = "Id";
			 public const string DocSearchEncoded = "DocSearchEncoded";
			 public const string CreatedUtc = "CreatedUtc";
		}
		#endregion	
		
		#region PropertyNames
		
		public class PropertyNames
		{ 
			 public const string Id = "Id";
			 public const string DocSearchEncoded = "DocSearchEncoded";
			 public const string CreatedUtc = "CreatedUtc";
		}
		#endregion		
		
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			// The dictionary indexer throws KeyNotFoundException for an unregistered name, so the
			// null branch is reached only if a null delegate was stored.
			MapToMeta mapMethod = mapDelegates[mapName];
			
			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
		}
		
	}
}
