/*
 * Describes the ProductVersion table to the EntitySpaces runtime. It holds ten column descriptions
 * (ordinal, CLR type, key, auto-increment, length, precision, default) and one provider map with
 * database type names, source and destination table names, and stored procedure names. A single
 * shared instance is built during type initialization, when the static field _esDefault runs
 * RegisterDelegateesDefault. That method creates the instance and the map-name dictionary,
 * registers the "esDefault" builder, and calls it once so the provider map exists before first
 * use. Callers get the instance through Meta() and ask for provider data by map name through
 * GetProviderMetadata.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;


namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class ProductVersionMetadata : esMetadata, IMetadata
	{
		#region Protected Constructors
		
		/// <summary>
		/// Builds the column list in table order, and each ordinal passed to esColumnMetadata (0 to
		/// 9) matches its position in the list. The constructor is protected; inside this class an
		/// instance is created only by RegisterDelegateesDefault.
		/// </summary>
		protected ProductVersionMetadata()
		{
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;
		
			// Id is the primary key and is marked auto-increment. A precision of 10 is the number
			// of digits in the largest Int32, 2147483647.
			c = new esColumnMetadata(ColumnNames.Id, 0, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = PropertyNames.Id;
			c.IsInPrimaryKey = true;
			c.IsAutoIncrement = true;
			c.NumericPrecision = 10;
			_columns.Add(c);
			
			// Product holds text of up to 50 characters. Default keeps the database default
			// expression as text, here an empty string literal.
			c = new esColumnMetadata(ColumnNames.Product, 1, typeof(System.String), esSystemType.String);
			c.PropertyName = PropertyNames.Product;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
			
			// The eight version columns from here on share one shape: Int32, precision 10, and a
			// database default of zero written as ((0)).
			c = new esColumnMetadata(ColumnNames.LatestMajor, 2, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = PropertyNames.LatestMajor;
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
			
			c = new esColumnMetadata(ColumnNames.LatestMinor, 3, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = PropertyNames.LatestMinor;
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
			
			c = new esColumnMetadata(ColumnNames.LatestBuild, 4, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = PropertyNames.LatestBuild;
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
			
			c = new esColumnMetadata(ColumnNames.LatestRevision, 5, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = PropertyNames.LatestRevision;
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
			
			c = new esColumnMetadata(ColumnNames.MinimumMajor, 6, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = PropertyNames.MinimumMajor;
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
			
			c = new esColumnMetadata(ColumnNames.MinimumMinor, 7, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = PropertyNames.MinimumMinor;
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
			
			c = new esColumnMetadata(ColumnNames.MinimumBuild, 8, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = PropertyNames.MinimumBuild;
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
			
			c = new esColumnMetadata(ColumnNames.MinimumRevision, 9, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = PropertyNames.MinimumRevision;
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
			

		}
		#endregion

        /// <summary>
        /// Returns the shared instance set up during type initialization;
        /// esProductVersionQuery.Meta reads it from here.
        /// </summary>
        static public ProductVersionMetadata Meta()
        {
            return meta;
        }

        public Guid DataID
        {
            get { return base._dataID; }
        }

        public bool MultiProviderMode
        {
            // Always false, because the class carries only the single "esDefault" provider map.
            get { return false; }
        }

        public esColumnMetadataCollection Columns
        {
            get { return base._columns; }
        }
		
		#region ColumnNames
		/// <summary>
		/// Database column names. They are used by esColumnMetadata above and by the query items in
		/// esProductVersionQuery.
		/// </summary>
		public class ColumnNames
		{
			public const string Id = "Id";
			public const string Product = "Product";
			public const string LatestMajor = "LatestMajor";
			public const string LatestMinor = "LatestMinor";
			public const string LatestBuild = "LatestBuild";
			public const string LatestRevision = "LatestRevision";
			public const string MinimumMajor = "MinimumMajor";
			public const string MinimumMinor = "MinimumMinor";
			public const string MinimumBuild = "MinimumBuild";
			public const string MinimumRevision = "MinimumRevision";
		}
		#endregion
		
		#region PropertyNames
		/// <summary>
		/// Entity property names, identical in value to ColumnNames. esProductVersion.SetProperty
		/// finds columns by these names.
		/// </summary>
		public class PropertyNames
		{
			public const string Id = "Id";
			public const string Product = "Product";
			public const string LatestMajor = "LatestMajor";
			public const string LatestMinor = "LatestMinor";
			public const string LatestBuild = "LatestBuild";
			public const string LatestRevision = "LatestRevision";
			public const string MinimumMajor = "MinimumMajor";
			public const string MinimumMinor = "MinimumMinor";
			public const string MinimumBuild = "MinimumBuild";
			public const string MinimumRevision = "MinimumRevision";
		}
		#endregion
		
		/// <summary>
		/// Looks up the builder registered for mapName and runs it. The null branch is reached only
		/// if a null delegate was registered; a name that was never registered makes the Dictionary
		/// indexer throw KeyNotFoundException.
		/// </summary>
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			MapToMeta mapMethod = mapDelegates[mapName];
			
			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
		}
		
		static private ProductVersionMetadata meta;
		static protected Dictionary<string, MapToMeta> mapDelegates;
			
		#region MAP esDefault
			
		/// <summary>
		/// Maps to ProductVersion
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			// Lock the collection to help with multi-threading
			lock (typeof(ProductVersionMetadata))
			{
				// Both statics start null because they have no initializers of their own, and this
				// method is the only place in the class that assigns them.
				if (ProductVersionMetadata.mapDelegates == null)
				{
					ProductVersionMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}

                if (ProductVersionMetadata.meta == null)
                {
                    ProductVersionMetadata.meta = new ProductVersionMetadata();
                }

				MapToMeta mapDelegate = new MapToMeta(meta.esDefault);
				// Dictionary.Add throws on a duplicate key, so this registration relies on running
				// once, which the static initializer of _esDefault provides.
				mapDelegates.Add("esDefault", mapDelegate);
				// Invoked now so the provider map is built during type initialization rather than
				// on the first lookup.
				mapDelegate("esDefault");						
			}
			return 0;
		}

		/// <summary>
		/// Builds the provider map and caches it in _providerMetadataMaps. It tests for mapName but
		/// stores and returns under the key "esDefault". Registration passes exactly that name, so
		/// the first call builds the map and later calls return the cached one.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{		
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				// Each type map pairs a column with its database type name and its CLR type, and
				// every key here matches a ColumnNames value.
				meta.AddTypeMap("Id", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("Product", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("LatestMajor", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("LatestMinor", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("LatestBuild", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("LatestRevision", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("MinimumMajor", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("MinimumMinor", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("MinimumBuild", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("MinimumRevision", new esTypeMap("int", "System.Int32"));				


				meta.Source = "ProductVersion";
				meta.Destination = "ProductVersion";
				
				// Names of the stored procedures for the insert, update, delete, load-all and
				// load-by-key operations on the table.
				meta.spInsert = "proc_ProductVersionInsert";				
				meta.spUpdate = "proc_ProductVersionUpdate";		
				meta.spDelete = "proc_ProductVersionDelete";
				meta.spLoadAll = "proc_ProductVersionLoadAll";
				meta.spLoadByPrimaryKey = "proc_ProductVersionLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}
		#endregion
		
		/// <summary>
		/// A static field initializer whose only job is to run RegisterDelegateesDefault when the
		/// type is initialized; the returned 0 is not read in this class.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
	}
}
