/*
 * Describes the Catalog table to EntitySpaces. esCatalogQuery exposes one typed query item per
 * column for building dynamic queries. CatalogMetadata holds the twelve-column list with SQL
 * Server defaults, plus a provider map that names the table and its five stored procedures. A
 * single CatalogMetadata instance is created during static initialization by
 * RegisterDelegateesDefault, which also registers the esDefault map builder and runs it once.
 * Meta() hands out that instance, and esCatalogQuery.Meta reaches the columns through it;
 * GetProviderMetadata looks the builder up by map name, and the builder caches its result so later
 * calls return the same object.
 */
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	#region esCatalogQuery

	/// <summary>
	/// Abstract base for Catalog queries. Each property below returns a fresh esQueryItem bound to
	/// this query, so an expression such as query.Name == "x" can be passed to Where. The column
	/// names are string literals here and must match the table's column names for the query to
	/// address them.
	/// </summary>
	[Serializable]
	public abstract class esCatalogQuery :  EntitySpaces.Interfaces.esDynamicQuery
	{
		/// <summary>
		/// Supplies the shared CatalogMetadata singleton, so every query reads the same column and
		/// provider metadata.
		/// </summary>
		override protected EntitySpaces.Interfaces.IMetadata Meta
		{
			get
			{
				return CatalogMetadata.Meta();
			}
		}
		
		public EntitySpaces.Interfaces.esQueryItem Id
		{
			get { return new EntitySpaces.Interfaces.esQueryItem(this, "Id", EntitySpaces.Interfaces.esSystemType.Guid); }
		} 
		
		public EntitySpaces.Interfaces.esQueryItem Name
		{
			get { return new EntitySpaces.Interfaces.esQueryItem(this, "Name", EntitySpaces.Interfaces.esSystemType.String); }
		} 
		
		public EntitySpaces.Interfaces.esQueryItem Description
		{
			get { return new EntitySpaces.Interfaces.esQueryItem(this, "Description", EntitySpaces.Interfaces.esSystemType.String); }
		} 
		
		public EntitySpaces.Interfaces.esQueryItem IndexPath
		{
			get { return new EntitySpaces.Interfaces.esQueryItem(this, "IndexPath", EntitySpaces.Interfaces.esSystemType.String); }
		} 
		
		public EntitySpaces.Interfaces.esQueryItem CaptureBaseDestinationPath
		{
			get { return new EntitySpaces.Interfaces.esQueryItem(this, "CaptureBaseDestinationPath", EntitySpaces.Interfaces.esSystemType.String); }
		} 
		
		/// <summary>
		/// Typed Int32, so comparisons on this item take integer values; CatalogMetadata gives the
		/// column a default of 24*60 = 1440.
		/// </summary>
		public EntitySpaces.Interfaces.esQueryItem ScheduleIntervalInMinutes
		{
			get { return new EntitySpaces.Interfaces.esQueryItem(this, "ScheduleIntervalInMinutes", EntitySpaces.Interfaces.esSystemType.Int32); }
		} 
		
		public EntitySpaces.Interfaces.esQueryItem ScheduleHour
		{
			get { return new EntitySpaces.Interfaces.esQueryItem(this, "ScheduleHour", EntitySpaces.Interfaces.esSystemType.Int32); }
		} 
		
		public EntitySpaces.Interfaces.esQueryItem ScheduleMinute
		{
			get { return new EntitySpaces.Interfaces.esQueryItem(this, "ScheduleMinute", EntitySpaces.Interfaces.esSystemType.Int32); }
		} 
		
		public EntitySpaces.Interfaces.esQueryItem ScheduleEnable
		{
			get { return new EntitySpaces.Interfaces.esQueryItem(this, "ScheduleEnable", EntitySpaces.Interfaces.esSystemType.Boolean); }
		} 
		
		public EntitySpaces.Interfaces.esQueryItem IncludeFilters
		{
			get { return new EntitySpaces.Interfaces.esQueryItem(this, "IncludeFilters", EntitySpaces.Interfaces.esSystemType.String); }
		} 
		
		public EntitySpaces.Interfaces.esQueryItem ExcludeFilters
		{
			get { return new EntitySpaces.Interfaces.esQueryItem(this, "ExcludeFilters", EntitySpaces.Interfaces.esSystemType.String); }
		} 
		
		/// <summary>
		/// Apart from Id, this is the only Guid column, and unlike every other column it has no
		/// default in CatalogMetadata.
		/// </summary>
		public EntitySpaces.Interfaces.esQueryItem DefaultDocTypeId
		{
			get { return new EntitySpaces.Interfaces.esQueryItem(this, "DefaultDocTypeId", EntitySpaces.Interfaces.esSystemType.Guid); }
		} 
		
	}

	#endregion
	
	#region CatalogMetadata
	
	/// <summary>
	/// Column and provider metadata for the Catalog table. The constructor is protected, and the
	/// one instance lives in the static meta field.
	/// </summary>
	[Serializable]
	public class CatalogMetadata : esMetadata, IMetadata
	{
		#region Protected Constructor
		/// <summary>
		/// Builds the column list in ordinal order 0 to 11. Each esColumnMetadata gets its column
		/// name, ordinal, CLR type and EntitySpaces type, then its property name, any length limit
		/// and the SQL Server default expression text.
		/// </summary>
		protected CatalogMetadata()
		{
			_columns = new EntitySpaces.Interfaces.esColumnMetadataCollection();
			EntitySpaces.Interfaces.esColumnMetadata c;
			
			
			c = new EntitySpaces.Interfaces.esColumnMetadata("Id", 0, typeof(System.Guid), EntitySpaces.Interfaces.esSystemType.Guid);
			c.PropertyName = PropertyNames.Id;
			// Id is the only primary-key column, and its newid() default lets the database produce
			// a key when none is supplied.
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(newid())";
			_columns.Add(c);
				
			c = new EntitySpaces.Interfaces.esColumnMetadata("Name", 1, typeof(System.String), EntitySpaces.Interfaces.esSystemType.String);
			c.PropertyName = PropertyNames.Name;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
				
			c = new EntitySpaces.Interfaces.esColumnMetadata("Description", 2, typeof(System.String), EntitySpaces.Interfaces.esSystemType.String);
			c.PropertyName = PropertyNames.Description;
			c.CharacterMaxLength = 128;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
				
			c = new EntitySpaces.Interfaces.esColumnMetadata("IndexPath", 3, typeof(System.String), EntitySpaces.Interfaces.esSystemType.String);
			c.PropertyName = PropertyNames.IndexPath;
			c.CharacterMaxLength = 256;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
				
			c = new EntitySpaces.Interfaces.esColumnMetadata("CaptureBaseDestinationPath", 4, typeof(System.String), EntitySpaces.Interfaces.esSystemType.String);
			c.PropertyName = PropertyNames.CaptureBaseDestinationPath;
			c.CharacterMaxLength = 260;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
				
			c = new EntitySpaces.Interfaces.esColumnMetadata("ScheduleIntervalInMinutes", 5, typeof(System.Int32), EntitySpaces.Interfaces.esSystemType.Int32);
			c.PropertyName = PropertyNames.ScheduleIntervalInMinutes;
			c.NumericPrecision = 10;
			c.HasDefault = true;
			// The default expression evaluates to 24*60 = 1440 minutes, a full day.
			c.Default = @"((24)*(60))";
			_columns.Add(c);
				
			c = new EntitySpaces.Interfaces.esColumnMetadata("ScheduleHour", 6, typeof(System.Int32), EntitySpaces.Interfaces.esSystemType.Int32);
			c.PropertyName = PropertyNames.ScheduleHour;
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
				
			c = new EntitySpaces.Interfaces.esColumnMetadata("ScheduleMinute", 7, typeof(System.Int32), EntitySpaces.Interfaces.esSystemType.Int32);
			c.PropertyName = PropertyNames.ScheduleMinute;
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
				
			c = new EntitySpaces.Interfaces.esColumnMetadata("ScheduleEnable", 8, typeof(System.Boolean), EntitySpaces.Interfaces.esSystemType.Boolean);
			c.PropertyName = PropertyNames.ScheduleEnable;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			// For this bit column, ((1)) makes new rows start as true.
			c.Default = @"((1))";
			_columns.Add(c);
				
			c = new EntitySpaces.Interfaces.esColumnMetadata("IncludeFilters", 9, typeof(System.String), EntitySpaces.Interfaces.esSystemType.String);
			c.PropertyName = PropertyNames.IncludeFilters;
			c.CharacterMaxLength = 1073741823;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
				
			c = new EntitySpaces.Interfaces.esColumnMetadata("ExcludeFilters", 10, typeof(System.String), EntitySpaces.Interfaces.esSystemType.String);
			c.PropertyName = PropertyNames.ExcludeFilters;
			c.CharacterMaxLength = 1073741823;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
				
			// No HasDefault or Default is set, so this column carries no default expression.
			c = new EntitySpaces.Interfaces.esColumnMetadata("DefaultDocTypeId", 11, typeof(System.Guid), EntitySpaces.Interfaces.esSystemType.Guid);
			c.PropertyName = PropertyNames.DefaultDocTypeId;
			c.NumericPrecision = 0;
			_columns.Add(c);
				
		}
		#endregion
		
		/// <summary>
		/// Returns the instance built by RegisterDelegateesDefault during static initialization;
		/// nothing is created lazily here.
		/// </summary>
		static public CatalogMetadata Meta()
		{
			return meta;
		}	
		
		public System.Guid DataID
		{
			get { return base._dataID; }
		}

		public bool MultiProviderMode
		{
			// Always false; this metadata offers a single provider map, esDefault.
			get { return false; }
		}
        
		public EntitySpaces.Interfaces.esColumnMetadataCollection Columns
		{
			get	{ return base._columns; }
		}
		
		#region ColumnNames
		/// <summary>
		/// Database column names. PropertyNames holds the same strings for entity properties, and
		/// the constructor links the two through PropertyName.
		/// </summary>
		public class ColumnNames
		{ 
            public const string Id = "Id";
            public const string Name = "Name";
            public const string Description = "Description";
            public const string IndexPath = "IndexPath";
            public const string CaptureBaseDestinationPath = "CaptureBaseDestinationPath";
            public const string ScheduleIntervalInMinutes = "ScheduleIntervalInMinutes";
            public const string ScheduleHour = "ScheduleHour";
            public const string ScheduleMinute = "ScheduleMinute";
            public const string ScheduleEnable = "ScheduleEnable";
            public const string IncludeFilters = "IncludeFilters";
            public const string ExcludeFilters = "ExcludeFilters";
            public const string DefaultDocTypeId = "DefaultDocTypeId";
		}
		#endregion	
	
		#region PropertyNames
		public class PropertyNames
		{ 
            public const string Id = "Id";
            public const string Name = "Name";
            public const string Description = "Description";
            public const string IndexPath = "IndexPath";
            public const string CaptureBaseDestinationPath = "CaptureBaseDestinationPath";
            public const string ScheduleIntervalInMinutes = "ScheduleIntervalInMinutes";
            public const string ScheduleHour = "ScheduleHour";
            public const string ScheduleMinute = "ScheduleMinute";
            public const string ScheduleEnable = "ScheduleEnable";
            public const string IncludeFilters = "IncludeFilters";
            public const string ExcludeFilters = "ExcludeFilters";
            public const string DefaultDocTypeId = "DefaultDocTypeId";
		}
		#endregion	
		
		/// <summary>
		/// Looks up the map builder registered for mapName and runs it. Only "esDefault" is
		/// registered, and Dictionary's indexer throws KeyNotFoundException for a name it does not
		/// hold, so the null branch is reached only for a stored null delegate.
		/// </summary>
		public EntitySpaces.Interfaces.esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			MapToMeta mapDelegate = mapDelegates[mapName];

			if (mapDelegate != null)
				return mapDelegate(mapName);
			else
				return null;
		}
		
		#region MAP esDefault
		
		/// <summary>
		/// Runs once, from the _esDefault static initializer. Under a lock on the type, it creates
		/// the delegate dictionary and the singleton if they are absent. It then registers
		/// meta.esDefault under "esDefault" and calls it once, so the provider map is built before
		/// first use. Dictionary.Add throws ArgumentException if the name is already present.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			lock (typeof(CatalogMetadata))
			{
				if (CatalogMetadata.mapDelegates == null)
				{
					CatalogMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
	
				if (CatalogMetadata.meta == null)
				{
					CatalogMetadata.meta = new CatalogMetadata();
				}
				
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				mapMethod("esDefault");
			}
			return 0;
		}	
	
		/// <summary>
		/// Builds provider metadata on the first call and caches it in _providerMetadataMaps: SQL
		/// Server type names per column, the table for reads (Source) and writes (Destination), and
		/// the stored procedure names. The check uses mapName but the store and return use
		/// "esDefault"; these agree because the delegate is registered and called only under that
		/// name.
		/// </summary>
		private EntitySpaces.Interfaces.esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				EntitySpaces.Interfaces.esProviderSpecificMetadata meta = new EntitySpaces.Interfaces.esProviderSpecificMetadata();
			

				
				meta.AddTypeMap("Id", new EntitySpaces.Interfaces.esTypeMap("uniqueidentifier", "System.Guid"));
					
                
				meta.AddTypeMap("Name", new EntitySpaces.Interfaces.esTypeMap("nvarchar", "System.String"));
					
                
				meta.AddTypeMap("Description", new EntitySpaces.Interfaces.esTypeMap("nvarchar", "System.String"));
					
                
				meta.AddTypeMap("IndexPath", new EntitySpaces.Interfaces.esTypeMap("nvarchar", "System.String"));
					
                
				meta.AddTypeMap("CaptureBaseDestinationPath", new EntitySpaces.Interfaces.esTypeMap("nvarchar", "System.String"));
					
                
				meta.AddTypeMap("ScheduleIntervalInMinutes", new EntitySpaces.Interfaces.esTypeMap("int", "System.Int32"));
					
                
				meta.AddTypeMap("ScheduleHour", new EntitySpaces.Interfaces.esTypeMap("int", "System.Int32"));
					
                
				meta.AddTypeMap("ScheduleMinute", new EntitySpaces.Interfaces.esTypeMap("int", "System.Int32"));
					
                
				meta.AddTypeMap("ScheduleEnable", new EntitySpaces.Interfaces.esTypeMap("bit", "System.Boolean"));
					
                
				// IncludeFilters and ExcludeFilters map to nvarchar like the short text columns;
				// their length is held in the column metadata, not in this type map.
				meta.AddTypeMap("IncludeFilters", new EntitySpaces.Interfaces.esTypeMap("nvarchar", "System.String"));
					
                
				meta.AddTypeMap("ExcludeFilters", new EntitySpaces.Interfaces.esTypeMap("nvarchar", "System.String"));
					
                
				meta.AddTypeMap("DefaultDocTypeId", new EntitySpaces.Interfaces.esTypeMap("uniqueidentifier", "System.Guid"));
								
			
		
				
			
			
			
				
				meta.Source = "Catalog";
				meta.Destination = "Catalog";
				
				// Names of the insert, update, delete, load-all and load-by-key stored procedures
				// for the Catalog table.
				meta.spInsert = "proc_CatalogInsert";				
				meta.spUpdate = "proc_CatalogUpdate";		
				meta.spDelete = "proc_CatalogDelete";
				meta.spLoadAll = "proc_CatalogLoadAll";
				meta.spLoadByPrimaryKey = "proc_CatalogLoadByPrimaryKey";
				
										
				this._providerMetadataMaps["esDefault"] = meta;
			}
			
			return this._providerMetadataMaps["esDefault"];
		}
		
		#endregion

		/// <summary>
		/// Static initializers run in textual order, and this one comes first. meta and
		/// mapDelegates below have no initializers, so the values assigned during registration
		/// survive; giving either field an initializer such as = null would reset it after
		/// registration.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();

        private static CatalogMetadata meta;
        
        protected static Dictionary<string, MapToMeta> mapDelegates;			
        
	}
	#endregion

}
