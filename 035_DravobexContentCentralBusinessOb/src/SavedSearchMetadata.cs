/*
 * Describes the SavedSearch table to EntitySpaces. The constructor lists its five columns with
 * ordinals, CLR types, key, default and length settings, and esDefault builds the provider map of
 * SQL type names, source and destination table and stored-procedure names. A single shared
 * instance is created during type initialization, which also registers esDefault as the map
 * delegate for the name "esDefault" and runs it once. Meta returns that instance, and
 * GetProviderMetadata looks up a map by name through the registered delegates.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using System.Collections.Generic;

namespace Dravobex.ContentCentral.BusinessObjects
{

	[Serializable]
	public class SavedSearchMetadata : esMetadata, IMetadata
	{
		/// <summary>
		/// Protected, so the shared instance made by RegisterDelegateesDefault is the one normally
		/// used; ordinals 0 to 4 follow the order in which the columns are added.
		/// </summary>
		protected SavedSearchMetadata()
		{
			_columns = new esColumnMetadataCollection();

			
			esColumnMetadata c;
				
			// SearchId is the primary key, and the database fills it through newid() when no value
			// is supplied, so a new row can be saved without setting it.
			c = new esColumnMetadata(SavedSearchMetadata.ColumnNames.SearchId, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = SavedSearchMetadata.PropertyNames.SearchId;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(newid())";
			_columns.Add(c);
							
			c = new esColumnMetadata(SavedSearchMetadata.ColumnNames.Owner, 1, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = SavedSearchMetadata.PropertyNames.Owner;
			c.NumericPrecision = 0;
			// Owner is the only column marked nullable.
			c.IsNullable = true;
			_columns.Add(c);
				
			c = new esColumnMetadata(SavedSearchMetadata.ColumnNames.SearchParameters, 2, typeof(System.String), esSystemType.String);
			c.PropertyName = SavedSearchMetadata.PropertyNames.SearchParameters;
			// SearchParameters allows far longer text than Title, which is limited to 256
			// characters.
			c.CharacterMaxLength = 1073741823;
			c.NumericPrecision = 0;
			_columns.Add(c);
				
			c = new esColumnMetadata(SavedSearchMetadata.ColumnNames.IsPublic, 3, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = SavedSearchMetadata.PropertyNames.IsPublic;
			c.NumericPrecision = 0;
			_columns.Add(c);
				
			c = new esColumnMetadata(SavedSearchMetadata.ColumnNames.Title, 4, typeof(System.String), esSystemType.String);
			c.PropertyName = SavedSearchMetadata.PropertyNames.Title;
			c.CharacterMaxLength = 256;
			c.NumericPrecision = 0;
			_columns.Add(c);
		}
		
		public static SavedSearchMetadata Meta()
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
		
	
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			// Only "esDefault" is registered, so that is the one name this lookup resolves.
			MapToMeta mapMethod = mapDelegates[mapName];

			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
		}

		#region MAP esDefault

		static private int RegisterDelegateesDefault()
		{
			// Locking on the type serializes registration, and the null checks keep a dictionary
			// or instance that already exists.
			lock (typeof(SavedSearchMetadata))
			{
				if(SavedSearchMetadata.mapDelegates == null)
					SavedSearchMetadata.mapDelegates = new Dictionary<string, MapToMeta>();

				if (SavedSearchMetadata.meta == null)
					SavedSearchMetadata.meta = new SavedSearchMetadata();

				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				// Calling the delegate at once builds and caches the provider map during type
				// initialization rather than on the first lookup.
				mapMethod("esDefault");
			}
			return 0;
		}	

		private esProviderSpecificMetadata esDefault(string mapName)
		{
			// The map is built only the first time; after that it is served from
			// _providerMetadataMaps under the key esDefault.
			if(!base._providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
					meta.AddTypeMap("SearchId", new esTypeMap("uniqueidentifier", typeof(System.Guid).FullName));																							
					meta.AddTypeMap("Owner", new esTypeMap("uniqueidentifier", typeof(System.Guid).FullName));																							
					meta.AddTypeMap("SearchParameters", new esTypeMap("nvarchar", typeof(System.String).FullName));																							
					meta.AddTypeMap("IsPublic", new esTypeMap("bit", typeof(System.Boolean).FullName));																							
					meta.AddTypeMap("Title", new esTypeMap("nvarchar", typeof(System.String).FullName));			
				
				meta.Source = "SavedSearch";
				meta.Destination = "SavedSearch";
				
				meta.spInsert = "proc_SavedSearchInsert";
				meta.spUpdate = "proc_SavedSearchUpdate";
				meta.spDelete = "proc_SavedSearchDelete";
				meta.spLoadAll = "proc_SavedSearchLoadAll";
				meta.spLoadByPrimaryKey = "proc_SavedSearchLoadByPrimaryKey";
				
	
				_providerMetadataMaps["esDefault"] = meta;
			}

			return _providerMetadataMaps["esDefault"];
		}

		#endregion
		
		/// <summary>
		/// Static initializers run in textual order, so this call runs before anything reads meta
		/// or mapDelegates; those fields have no initializers of their own, so nothing resets what
		/// it stored.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
		
	
		
		/// <summary>
		/// ColumnNames name database columns and PropertyNames name entity properties; here each
		/// pair has the same text.
		/// </summary>
		public class ColumnNames
		{ 
            public const string SearchId = "SearchId";
            public const string Owner = "Owner";
            public const string SearchParameters = "SearchParameters";
            public const string IsPublic = "IsPublic";
            public const string Title = "Title";
		}
		

		public class PropertyNames
		{ 
            public const string SearchId = "SearchId";
            public const string Owner = "Owner";
            public const string SearchParameters = "SearchParameters";
            public const string IsPublic = "IsPublic";
            public const string Title = "Title";
		}
		
		
		static private SavedSearchMetadata meta;
		protected static Dictionary<string, MapToMeta> mapDelegates;	

	};

}
