/*
 * Describes the FieldAssociation table to EntitySpaces. The constructor lists its fourteen columns
 * with their ordinals, .NET types, defaults and nullability. esDefault maps each column to its SQL
 * type and names the source table and the stored procedures. One shared instance is built during
 * type initialization: the static _esDefault initializer calls RegisterDelegateesDefault, which
 * creates the instance, registers esDefault under "esDefault" and invokes it once so the provider
 * map is cached. Meta() hands out that shared instance, and GetProviderMetadata reaches a map by
 * name through the registered delegates.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class FieldAssociationMetadata : esMetadata, IMetadata
	{
		/// <summary>
		/// Shared instance returned by Meta(); it is assigned only inside
		/// RegisterDelegateesDefault, under the type lock.
		/// </summary>
		private static FieldAssociationMetadata meta;
		/// <summary>
		/// Maps a provider map name to the delegate that builds it; only "esDefault" is ever added
		/// here.
		/// </summary>
		protected static Dictionary<string, MapToMeta> mapDelegates;

		#region Constructor

        /// <summary>
        /// Protected, so instances come from RegisterDelegateesDefault in this class or from
        /// subclasses.
        /// </summary>
        protected FieldAssociationMetadata()
        {
        _columns = new esColumnMetadataCollection();

                    
            esColumnMetadata col;
            	
            // The second argument is the column ordinal, 0 to 13 in the order added here.
            // HasDefault with "(newid())" lets SQL Server generate the key when an insert supplies
            // none.
            col = new esColumnMetadata(FieldAssociationMetadata.ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
            col.PropertyName = "Id";
            col.IsInPrimaryKey = true;
            col.NumericPrecision = 0;
            col.HasDefault = true;
            col.Default = "(newid())";
			_columns.Add(col);

            
            col = new esColumnMetadata(FieldAssociationMetadata.ColumnNames.CatalogId, 1, typeof(System.Guid), esSystemType.Guid);
            col.PropertyName = "CatalogId";
            col.NumericPrecision = 0;
			_columns.Add(col);

            
            col = new esColumnMetadata(FieldAssociationMetadata.ColumnNames.DocTypeId, 2, typeof(System.Guid), esSystemType.Guid);
            col.PropertyName = "DocTypeId";
            col.NumericPrecision = 0;
			_columns.Add(col);

            
            col = new esColumnMetadata(FieldAssociationMetadata.ColumnNames.ContextHash, 3, typeof(System.String), esSystemType.String);
            col.PropertyName = "ContextHash";
            // 64 characters, mapped to non-Unicode varchar in esDefault, unlike the other string
            // columns.
            col.CharacterMaxLength = 64;
            col.NumericPrecision = 0;
			_columns.Add(col);

            
            col = new esColumnMetadata(FieldAssociationMetadata.ColumnNames.ContextFields, 4, typeof(System.String), esSystemType.String);
            col.PropertyName = "ContextFields";
            // 1073741823 (2^30 − 1) characters is the length SQL Server reports for nvarchar(max);
            // TargetFieldValue below uses the same length.
            col.CharacterMaxLength = 1073741823;
            col.NumericPrecision = 0;
			_columns.Add(col);

            
            col = new esColumnMetadata(FieldAssociationMetadata.ColumnNames.ContextSpecificity, 5, typeof(System.Int32), esSystemType.Int32);
            col.PropertyName = "ContextSpecificity";
            col.NumericPrecision = 10;
			_columns.Add(col);

            
            col = new esColumnMetadata(FieldAssociationMetadata.ColumnNames.TargetFieldName, 6, typeof(System.String), esSystemType.String);
            col.PropertyName = "TargetFieldName";
            col.CharacterMaxLength = 255;
            col.NumericPrecision = 0;
			_columns.Add(col);

            
            col = new esColumnMetadata(FieldAssociationMetadata.ColumnNames.TargetFieldValue, 7, typeof(System.String), esSystemType.String);
            col.PropertyName = "TargetFieldValue";
            col.CharacterMaxLength = 1073741823;
            col.NumericPrecision = 0;
			_columns.Add(col);

            
            col = new esColumnMetadata(FieldAssociationMetadata.ColumnNames.HitCount, 8, typeof(System.Int32), esSystemType.Int32);
            col.PropertyName = "HitCount";
            col.NumericPrecision = 10;
            // Both counters default to zero in the database, so a new row starts at 0 hits and 0
            // overrides.
            col.HasDefault = true;
            col.Default = "((0))";
			_columns.Add(col);

            
            col = new esColumnMetadata(FieldAssociationMetadata.ColumnNames.OverrideCount, 9, typeof(System.Int32), esSystemType.Int32);
            col.PropertyName = "OverrideCount";
            col.NumericPrecision = 10;
            col.HasDefault = true;
            col.Default = "((0))";
			_columns.Add(col);

            
            col = new esColumnMetadata(FieldAssociationMetadata.ColumnNames.LastConfirmedUtc, 10, typeof(System.DateTime), esSystemType.DateTime);
            col.PropertyName = "LastConfirmedUtc";
            col.NumericPrecision = 0;
            // Only the last four columns are flagged nullable; none of the columns above sets
            // IsNullable.
            col.IsNullable = true;
			_columns.Add(col);

            
            col = new esColumnMetadata(FieldAssociationMetadata.ColumnNames.LastOverriddenUtc, 11, typeof(System.DateTime), esSystemType.DateTime);
            col.PropertyName = "LastOverriddenUtc";
            col.NumericPrecision = 0;
            col.IsNullable = true;
			_columns.Add(col);

            
            col = new esColumnMetadata(FieldAssociationMetadata.ColumnNames.CreatedByUserId, 12, typeof(System.Guid), esSystemType.Guid);
            col.PropertyName = "CreatedByUserId";
            col.NumericPrecision = 0;
            col.IsNullable = true;
			_columns.Add(col);

            
            col = new esColumnMetadata(FieldAssociationMetadata.ColumnNames.LastConfirmedByUserId, 13, typeof(System.Guid), esSystemType.Guid);
            col.PropertyName = "LastConfirmedByUserId";
            col.NumericPrecision = 0;
            col.IsNullable = true;
			_columns.Add(col);

		}		
		#endregion
		
		/// <summary>
		/// Type initialization runs RegisterDelegateesDefault before any static method of this
		/// class executes, so the instance is already set here.
		/// </summary>
		static public FieldAssociationMetadata Meta()
		{
			return meta;
		}	
		
		public Guid DataID
		{
			get { return base._dataID; }
		}
		
		public bool MultiProviderMode
		{
			// False because only the single "esDefault" provider map is registered.
			get { return false; }
		}

        public esColumnMetadataCollection Columns
        {
            get	{ return base._columns; }
        }
		
		#region ColumnNames
		/// <summary>
		/// Database column names, used as keys for the column metadata and the type maps;
		/// PropertyNames holds the same strings for the entity properties.
		/// </summary>
		public class ColumnNames
		{ 
			 public const string Id = "Id";
			 public const string CatalogId = "CatalogId";
			 public const string DocTypeId = "DocTypeId";
			 public const string ContextHash = "ContextHash";
			 public const string ContextFields = "ContextFields";
			 public const string ContextSpecificity = "ContextSpecificity";
			 public const string TargetFieldName = "TargetFieldName";
			 public const string TargetFieldValue = "TargetFieldValue";
			 public const string HitCount = "HitCount";
			 public const string OverrideCount = "OverrideCount";
			 public const string LastConfirmedUtc = "LastConfirmedUtc";
			 public const string LastOverriddenUtc = "LastOverriddenUtc";
			 public const string CreatedByUserId = "CreatedByUserId";
			 public const string LastConfirmedByUserId = "LastConfirmedByUserId";
		}
		#endregion	
		
		#region PropertyNames
		public class PropertyNames
		{ 
			 public const string Id = "Id";
			 public const string CatalogId = "CatalogId";
			 public const string DocTypeId = "DocTypeId";
			 public const string ContextHash = "ContextHash";
			 public const string ContextFields = "ContextFields";
			 public const string ContextSpecificity = "ContextSpecificity";
			 public const string TargetFieldName = "TargetFieldName";
			 public const string TargetFieldValue = "TargetFieldValue";
			 public const string HitCount = "HitCount";
			 public const string OverrideCount = "OverrideCount";
			 public const string LastConfirmedUtc = "LastConfirmedUtc";
			 public const string LastOverriddenUtc = "LastOverriddenUtc";
			 public const string CreatedByUserId = "CreatedByUserId";
			 public const string LastConfirmedByUserId = "LastConfirmedByUserId";
		}
		#endregion	

		#region Static Meta Properties
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			// The dictionary indexer throws KeyNotFoundException for a name that was never
			// registered. Invoking the delegate either builds the map or returns the cached one.
			MapToMeta mapMethod = mapDelegates[mapName];

			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
		}		
		
		#endregion
		
 		#region MAP esDefault
		
		private static int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(FieldAssociationMetadata))
			{
                if (FieldAssociationMetadata.mapDelegates == null)
				{
					FieldAssociationMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}

                if (FieldAssociationMetadata.meta == null)
				{
					FieldAssociationMetadata.meta = new FieldAssociationMetadata();
				}
				
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				// Add throws ArgumentException if "esDefault" is already present, so this step
				// relies on running once per type initialization.
				mapDelegates.Add("esDefault", mapMethod);
				// Invoking the delegate right away builds and caches the provider map before any
				// query asks for it.
				mapMethod("esDefault");
			}
        
			// The return value exists only so a static field initializer can trigger this method.
			return 0;
		}	

		private esProviderSpecificMetadata esDefault(string mapName)
		{		
			// The map is built only when no cached entry exists, and it is stored under
			// "esDefault", so every later call returns the same object.
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
			
				meta.AddTypeMap(ColumnNames.Id, new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap(ColumnNames.CatalogId, new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap(ColumnNames.DocTypeId, new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap(ColumnNames.ContextHash, new esTypeMap("varchar", "System.String"));
				meta.AddTypeMap(ColumnNames.ContextFields, new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap(ColumnNames.ContextSpecificity, new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap(ColumnNames.TargetFieldName, new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap(ColumnNames.TargetFieldValue, new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap(ColumnNames.HitCount, new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap(ColumnNames.OverrideCount, new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap(ColumnNames.LastConfirmedUtc, new esTypeMap("datetime2", "System.DateTime"));
				meta.AddTypeMap(ColumnNames.LastOverriddenUtc, new esTypeMap("datetime2", "System.DateTime"));
				meta.AddTypeMap(ColumnNames.CreatedByUserId, new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap(ColumnNames.LastConfirmedByUserId, new esTypeMap("uniqueidentifier", "System.Guid"));			
				// Source is the table read from and Destination the table written to; here both
				// are the same table.
				meta.Source = "FieldAssociation";
				meta.Destination = "FieldAssociation";
				
				// Names of the stored procedures for insert, update, delete, load-all and
				// load-by-key.
				meta.spInsert = "proc_FieldAssociationInsert";				
				meta.spUpdate = "proc_FieldAssociationUpdate";		
				meta.spDelete = "proc_FieldAssociationDelete";
				meta.spLoadAll = "proc_FieldAssociationLoadAll";
				meta.spLoadByPrimaryKey = "proc_FieldAssociationLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}
		
		#endregion
		
        
		/// <summary>
		/// This initializer runs once during type initialization, and that is what starts the
		/// registration above.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
	}
}
