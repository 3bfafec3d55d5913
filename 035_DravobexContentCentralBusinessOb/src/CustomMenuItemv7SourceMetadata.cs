/*
 * Describes the nine columns of the CustomMenuItemv7Source table and the mapping of those columns
 * to database types and stored procedures. The column list is built once, in the protected
 * constructor. Loading the type runs RegisterDelegateesDefault through the _esDefault static
 * initializer. That method creates the single shared instance, registers its esDefault method
 * under the key "esDefault", and calls it once so the provider map is cached. GetProviderMetadata
 * then returns that cached map through the stored delegate.
 */
using System;
using System.Data.Common;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;


namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class CustomMenuItemv7SourceMetadata: esMetadata, IMetadata
	{
		/// <summary>
		/// The shared instance returned by Meta(). It is only assigned inside
		/// RegisterDelegateesDefault, under the type lock.
		/// </summary>
		private static CustomMenuItemv7SourceMetadata meta;
		/// <summary>
		/// Maps a map name to the method that builds its provider metadata. This class only adds
		/// the "esDefault" entry.
		/// </summary>
		protected static Dictionary<string, MapToMeta> mapDelegates;

		#region Protected Constructor
		
		/// <summary>
		/// Adds the columns in ordinal order 0 to 8. The ordinal passed to each esColumnMetadata
		/// matches its position in _columns.
		/// </summary>
		protected CustomMenuItemv7SourceMetadata()
		{		
			_columns = new esColumnMetadataCollection();
			esColumnMetadata ct = null;

			
			// Id is the only column marked as primary key. Its Default is kept as the database
			// expression text, not as a Guid value.
			ct = new esColumnMetadata("Id", 0, typeof(System.Guid), esSystemType.Guid);
			ct.PropertyName = "Id";
			ct.IsInPrimaryKey = true;
			ct.NumericPrecision = 0;
			ct.HasDefault = true;
			ct.Default = @"(newid())";
			_columns.Add(ct);
				
			
			ct = new esColumnMetadata("CustomMenuItemv7Id", 1, typeof(System.Guid), esSystemType.Guid);
			ct.PropertyName = "CustomMenuItemv7Id";
			ct.NumericPrecision = 0;
			_columns.Add(ct);

			
			ct = new esColumnMetadata("Type", 2, typeof(System.String), esSystemType.String);
			ct.PropertyName = "Type";
			ct.CharacterMaxLength = 50;
			ct.NumericPrecision = 0;
			ct.HasDefault = true;
			ct.Default = @"('')";
			_columns.Add(ct);

			
			ct = new esColumnMetadata("StaticValue", 3, typeof(System.String), esSystemType.String);
			ct.PropertyName = "StaticValue";
			ct.CharacterMaxLength = 256;
			ct.NumericPrecision = 0;
			ct.IsNullable = true;
			_columns.Add(ct);

			
			ct = new esColumnMetadata("DocTypeFieldName", 4, typeof(System.String), esSystemType.String);
			ct.PropertyName = "DocTypeFieldName";
			ct.CharacterMaxLength = 50;
			ct.NumericPrecision = 0;
			ct.IsNullable = true;
			_columns.Add(ct);

			
			ct = new esColumnMetadata("SystemFieldKey", 5, typeof(System.String), esSystemType.String);
			ct.PropertyName = "SystemFieldKey";
			ct.CharacterMaxLength = 50;
			ct.NumericPrecision = 0;
			ct.IsNullable = true;
			_columns.Add(ct);

			
			ct = new esColumnMetadata("UrlEncoded", 6, typeof(System.Boolean), esSystemType.Boolean);
			ct.PropertyName = "UrlEncoded";
			ct.NumericPrecision = 0;
			ct.HasDefault = true;
			ct.Default = @"((0))";
			_columns.Add(ct);

			
			// ItemOrder is the only column with a nonzero NumericPrecision (10). Its default is
			// the expression text "((1))".
			ct = new esColumnMetadata("ItemOrder", 7, typeof(System.Int32), esSystemType.Int32);
			ct.PropertyName = "ItemOrder";
			ct.NumericPrecision = 10;
			ct.HasDefault = true;
			ct.Default = @"((1))";
			_columns.Add(ct);

			
			ct = new esColumnMetadata("ExternalApplicationId", 8, typeof(System.Guid), esSystemType.Guid);
			ct.PropertyName = "ExternalApplicationId";
			ct.NumericPrecision = 0;
			ct.IsNullable = true;
			_columns.Add(ct);
		}
		#endregion		
	
		/// <summary>
		/// Returns the instance built by the _esDefault static initializer, so every caller shares
		/// one metadata object.
		/// </summary>
		static public CustomMenuItemv7SourceMetadata Meta()
		{
			return meta;
		}	
	
		public Guid DataID
		{
			get { return base._dataID; }
		}
		
		/// <summary>
		/// Always false, so only the single esDefault map is used.
		/// </summary>
		public bool MultiProviderMode
		{
			get { return false; }
		}	
		
		public esColumnMetadataCollection Columns
		{		
			get { return base._columns; }
		}

        #region ColumnNames
        /// <summary>
        /// These strings equal the first argument of each esColumnMetadata. The entity and query
        /// classes pass them to the base getters and setters and to esQueryItem.
        /// </summary>
        public class ColumnNames
        { 
			 public const string Id = "Id";
			 public const string CustomMenuItemv7Id = "CustomMenuItemv7Id";
			 public const string Type = "Type";
			 public const string StaticValue = "StaticValue";
			 public const string DocTypeFieldName = "DocTypeFieldName";
			 public const string SystemFieldKey = "SystemFieldKey";
			 public const string UrlEncoded = "UrlEncoded";
			 public const string ItemOrder = "ItemOrder";
			 public const string ExternalApplicationId = "ExternalApplicationId";
		}
		#endregion	

        #region PropertyNames
        public class PropertyNames
        { 
			public const string Id = "Id";
			public const string CustomMenuItemv7Id = "CustomMenuItemv7Id";
			public const string Type = "Type";
			public const string StaticValue = "StaticValue";
			public const string DocTypeFieldName = "DocTypeFieldName";
			public const string SystemFieldKey = "SystemFieldKey";
			public const string UrlEncoded = "UrlEncoded";
			public const string ItemOrder = "ItemOrder";
			public const string ExternalApplicationId = "ExternalApplicationId";
		}
		#endregion	
		
		/// <summary>
		/// A map name that was never registered makes the Dictionary indexer throw
		/// KeyNotFoundException. The null branch is reached only if a null delegate was stored.
		/// </summary>
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			MapToMeta mapMethod = mapDelegates[mapName];

			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
		}

		#region MAP esDefault

		/// <summary>
		/// Maps to CustomMenuItemv7Source.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(CustomMenuItemv7SourceMetadata))
			{
                // Both null checks are done under the type lock, so concurrent first calls share
                // one dictionary and one instance.
                if(CustomMenuItemv7SourceMetadata.mapDelegates == null)
                {
                    CustomMenuItemv7SourceMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
                }

                if (CustomMenuItemv7SourceMetadata.meta == null)
                {
                    CustomMenuItemv7SourceMetadata.meta = new CustomMenuItemv7SourceMetadata();
                }

				MapToMeta mapMethod = new MapToMeta(meta.esDefault);

				// Dictionary.Add throws on a duplicate key, so this registration must happen only
				// once. The static initializer guarantees that.
				mapDelegates.Add("esDefault", mapMethod);
				// Calling the delegate right away builds the provider map and caches it in
				// _providerMetadataMaps before any query needs it.
				mapMethod("esDefault");
			}
			return 0;
		}

		/// <summary>
		/// The map is built only when it is absent. It is stored and returned under the literal
		/// "esDefault" key, the only name this class registers.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata mapInfo = new esProviderSpecificMetadata();			

				// Each entry pairs a database type name with the CLR type used for the property.
				// For example, UrlEncoded maps bit to System.Boolean.
				mapInfo.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
                mapInfo.AddTypeMap("CustomMenuItemv7Id", new esTypeMap("uniqueidentifier", "System.Guid"));
                mapInfo.AddTypeMap("Type", new esTypeMap("nvarchar", "System.String"));
                mapInfo.AddTypeMap("StaticValue", new esTypeMap("nvarchar", "System.String"));
                mapInfo.AddTypeMap("DocTypeFieldName", new esTypeMap("nvarchar", "System.String"));
                mapInfo.AddTypeMap("SystemFieldKey", new esTypeMap("nvarchar", "System.String"));
                mapInfo.AddTypeMap("UrlEncoded", new esTypeMap("bit", "System.Boolean"));
                mapInfo.AddTypeMap("ItemOrder", new esTypeMap("int", "System.Int32"));
                mapInfo.AddTypeMap("ExternalApplicationId", new esTypeMap("uniqueidentifier", "System.Guid"));			

				// Reads and writes use the same table. The five procedure names cover insert,
				// update, delete, load-all and load-by-key.
				mapInfo.Source = "CustomMenuItemv7Source";
				mapInfo.Destination = "CustomMenuItemv7Source";
				
				mapInfo.spInsert = "proc_CustomMenuItemv7SourceInsert";
				mapInfo.spUpdate = "proc_CustomMenuItemv7SourceUpdate";
				mapInfo.spDelete = "proc_CustomMenuItemv7SourceDelete";
				mapInfo.spLoadAll = "proc_CustomMenuItemv7SourceLoadAll";
				mapInfo.spLoadByPrimaryKey = "proc_CustomMenuItemv7SourceLoadByPrimaryKey";
				

				_providerMetadataMaps["esDefault"] = mapInfo;
			}

			return _providerMetadataMaps["esDefault"];
		}
		#endregion

		/// <summary>
		/// This field exists so that type initialization runs the registration. Its value, 0, is
		/// not read anywhere.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
	
	}
}
