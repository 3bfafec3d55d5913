/*
 * Describes the CatalogAdminPermission table to EntitySpaces. A query base class exposes one typed
 * esQueryItem per column. A metadata class lists the twenty-two columns with their ordinals,
 * types, key flag and database defaults. Static initialization creates one metadata instance,
 * registers the esDefault provider map and builds that map at once. The map ties each column to a
 * SQL Server type, names the source and destination table, and names the stored procedures for
 * insert, update, delete, load-all and load-by-key, while the query class reaches the shared
 * instance through Meta().
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data.SqlTypes;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;


namespace Dravobex.ContentCentral.BusinessObjects
{
    #region Abstract Classes
    /// <summary>
    /// Base for dynamic queries on this table; callers build filters and selections from the column
    /// properties below, and the column details come from the shared metadata returned by Meta.
    /// </summary>
    [Serializable]
	abstract public class esCatalogAdminPermissionQuery : esDynamicQuery
	{		protected override IMetadata Meta
		{
			// Returns the instance built during type initialization, so every query of this type
			// reads the same column list.
			get { return CatalogAdminPermissionMetadata.Meta();	}
		}
				
        /// <summary>
        /// Each getter makes a new esQueryItem bound to this query, carrying the database column
        /// name and its system type; nothing is cached, so two reads give two separate items for
        /// the same column.
        /// </summary>
        public esQueryItem  Id { get { return new esQueryItem(this, CatalogAdminPermissionMetadata.ColumnNames.Id, esSystemType.Guid); } } 
        /// <summary>
        /// Every flag column is typed Boolean, matching the bit mapping in esDefault and the
        /// Boolean column metadata in the constructor.
        /// </summary>
        public esQueryItem  AllowDocView { get { return new esQueryItem(this, CatalogAdminPermissionMetadata.ColumnNames.AllowDocView, esSystemType.Boolean); } } 
        public esQueryItem  AllowDocSearch { get { return new esQueryItem(this, CatalogAdminPermissionMetadata.ColumnNames.AllowDocSearch, esSystemType.Boolean); } } 
        public esQueryItem  AllowDocBrowse { get { return new esQueryItem(this, CatalogAdminPermissionMetadata.ColumnNames.AllowDocBrowse, esSystemType.Boolean); } } 
        public esQueryItem  AllowDocAdd { get { return new esQueryItem(this, CatalogAdminPermissionMetadata.ColumnNames.AllowDocAdd, esSystemType.Boolean); } } 
        public esQueryItem  AllowDocEdit { get { return new esQueryItem(this, CatalogAdminPermissionMetadata.ColumnNames.AllowDocEdit, esSystemType.Boolean); } } 
        public esQueryItem  AllowDocMetaEdit { get { return new esQueryItem(this, CatalogAdminPermissionMetadata.ColumnNames.AllowDocMetaEdit, esSystemType.Boolean); } } 
        public esQueryItem  AllowDocDelete { get { return new esQueryItem(this, CatalogAdminPermissionMetadata.ColumnNames.AllowDocDelete, esSystemType.Boolean); } } 
        public esQueryItem  AllowApprovalProcessAssign { get { return new esQueryItem(this, CatalogAdminPermissionMetadata.ColumnNames.AllowApprovalProcessAssign, esSystemType.Boolean); } } 
        public esQueryItem  AllowWorkQueueAssign { get { return new esQueryItem(this, CatalogAdminPermissionMetadata.ColumnNames.AllowWorkQueueAssign, esSystemType.Boolean); } } 
        public esQueryItem  AllowRetentionOverride { get { return new esQueryItem(this, CatalogAdminPermissionMetadata.ColumnNames.AllowRetentionOverride, esSystemType.Boolean); } } 
        public esQueryItem  AllowDocTypeAdmin { get { return new esQueryItem(this, CatalogAdminPermissionMetadata.ColumnNames.AllowDocTypeAdmin, esSystemType.Boolean); } } 
        public esQueryItem  AllowApprovalProcessAdmin { get { return new esQueryItem(this, CatalogAdminPermissionMetadata.ColumnNames.AllowApprovalProcessAdmin, esSystemType.Boolean); } } 
        public esQueryItem  AllowWorkQueueAdmin { get { return new esQueryItem(this, CatalogAdminPermissionMetadata.ColumnNames.AllowWorkQueueAdmin, esSystemType.Boolean); } } 
        public esQueryItem  AllowDocShare { get { return new esQueryItem(this, CatalogAdminPermissionMetadata.ColumnNames.AllowDocShare, esSystemType.Boolean); } } 
        public esQueryItem  AllowDocViewInApprovalQueue { get { return new esQueryItem(this, CatalogAdminPermissionMetadata.ColumnNames.AllowDocViewInApprovalQueue, esSystemType.Boolean); } } 
        public esQueryItem  AllowAnnotationWrite { get { return new esQueryItem(this, CatalogAdminPermissionMetadata.ColumnNames.AllowAnnotationWrite, esSystemType.Boolean); } } 
        public esQueryItem  AllowAnnotationPrint { get { return new esQueryItem(this, CatalogAdminPermissionMetadata.ColumnNames.AllowAnnotationPrint, esSystemType.Boolean); } } 
        public esQueryItem  AllowDocDownload { get { return new esQueryItem(this, CatalogAdminPermissionMetadata.ColumnNames.AllowDocDownload, esSystemType.Boolean); } } 
        public esQueryItem  AllowApprovalProcessReview { get { return new esQueryItem(this, CatalogAdminPermissionMetadata.ColumnNames.AllowApprovalProcessReview, esSystemType.Boolean); } } 
        public esQueryItem  AllowDocEditInApprovalQueue { get { return new esQueryItem(this, CatalogAdminPermissionMetadata.ColumnNames.AllowDocEditInApprovalQueue, esSystemType.Boolean); } } 
        public esQueryItem  AllowFieldEditInApprovalQueue { get { return new esQueryItem(this, CatalogAdminPermissionMetadata.ColumnNames.AllowFieldEditInApprovalQueue, esSystemType.Boolean); } } 
		
	}
	#endregion //Abstract Classes
	
	#region MetadataStuff
	
	/// <summary>
	/// Holds the column list and provider maps for the table; the constructor is protected and the
	/// one instance lives in the static meta field.
	/// </summary>
	[Serializable]
	public class CatalogAdminPermissionMetadata : esMetadata, IMetadata
	{
		/// <summary>
		/// Created once under lock in RegisterDelegateesDefault and handed out by Meta().
		/// </summary>
		private static CatalogAdminPermissionMetadata meta;
		/// <summary>
		/// Maps provider map names to the delegates that build their metadata; only "esDefault" is
		/// registered in this class.
		/// </summary>
		protected static Dictionary<string, MapToMeta> mapDelegates;

        #region Constructor
	
		/// <summary>
		/// Builds the column list in ordinal order, from 0 for Id to 21 for the last flag; each
		/// entry pairs the database column name with its property name and system type.
		/// </summary>
		protected CatalogAdminPermissionMetadata()
		{
		
			// _columns is the inherited field that the Columns property returns.
			_columns = new esColumnMetadataCollection();
					
			esColumnMetadata c;


			// Id is the only primary key column; its default newid() is SQL Server's generator for
			// a new uniqueidentifier, and HasDefault records that the database can supply it.
			c = new esColumnMetadata(CatalogAdminPermissionMetadata.ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName		= CatalogAdminPermissionMetadata.PropertyNames.Id;
			c.IsInPrimaryKey	= true;
			c.NumericPrecision	= 0;
			c.HasDefault        = true;
			c.Default			= @"(newid())";
			_columns.Add(c);
			
			// Each flag column follows the same pattern: Boolean type, precision 0 and a database
			// default of ((0)), which for a bit column means false. Ordinals follow the order of
			// this list.
			c = new esColumnMetadata(CatalogAdminPermissionMetadata.ColumnNames.AllowDocView, 1, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName		= CatalogAdminPermissionMetadata.PropertyNames.AllowDocView;
			c.NumericPrecision	= 0;
			c.HasDefault        = true;
			c.Default			= @"((0))";
			_columns.Add(c);
			
			c = new esColumnMetadata(CatalogAdminPermissionMetadata.ColumnNames.AllowDocSearch, 2, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName		= CatalogAdminPermissionMetadata.PropertyNames.AllowDocSearch;
			c.NumericPrecision	= 0;
			c.HasDefault        = true;
			c.Default			= @"((0))";
			_columns.Add(c);
			
			c = new esColumnMetadata(CatalogAdminPermissionMetadata.ColumnNames.AllowDocBrowse, 3, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName		= CatalogAdminPermissionMetadata.PropertyNames.AllowDocBrowse;
			c.NumericPrecision	= 0;
			c.HasDefault        = true;
			c.Default			= @"((0))";
			_columns.Add(c);
			
			c = new esColumnMetadata(CatalogAdminPermissionMetadata.ColumnNames.AllowDocAdd, 4, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName		= CatalogAdminPermissionMetadata.PropertyNames.AllowDocAdd;
			c.NumericPrecision	= 0;
			c.HasDefault        = true;
			c.Default			= @"((0))";
			_columns.Add(c);
			
			c = new esColumnMetadata(CatalogAdminPermissionMetadata.ColumnNames.AllowDocEdit, 5, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName		= CatalogAdminPermissionMetadata.PropertyNames.AllowDocEdit;
			c.NumericPrecision	= 0;
			c.HasDefault        = true;
			c.Default			= @"((0))";
			_columns.Add(c);
			
			c = new esColumnMetadata(CatalogAdminPermissionMetadata.ColumnNames.AllowDocMetaEdit, 6, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName		= CatalogAdminPermissionMetadata.PropertyNames.AllowDocMetaEdit;
			c.NumericPrecision	= 0;
			c.HasDefault        = true;
			c.Default			= @"((0))";
			_columns.Add(c);
			
			c = new esColumnMetadata(CatalogAdminPermissionMetadata.ColumnNames.AllowDocDelete, 7, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName		= CatalogAdminPermissionMetadata.PropertyNames.AllowDocDelete;
			c.NumericPrecision	= 0;
			c.HasDefault        = true;
			c.Default			= @"((0))";
			_columns.Add(c);
			
			c = new esColumnMetadata(CatalogAdminPermissionMetadata.ColumnNames.AllowApprovalProcessAssign, 8, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName		= CatalogAdminPermissionMetadata.PropertyNames.AllowApprovalProcessAssign;
			c.NumericPrecision	= 0;
			c.HasDefault        = true;
			c.Default			= @"((0))";
			_columns.Add(c);
			
			c = new esColumnMetadata(CatalogAdminPermissionMetadata.ColumnNames.AllowWorkQueueAssign, 9, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName		= CatalogAdminPermissionMetadata.PropertyNames.AllowWorkQueueAssign;
			c.NumericPrecision	= 0;
			c.HasDefault        = true;
			c.Default			= @"((0))";
			_columns.Add(c);
			
			c = new esColumnMetadata(CatalogAdminPermissionMetadata.ColumnNames.AllowRetentionOverride, 10, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName		= CatalogAdminPermissionMetadata.PropertyNames.AllowRetentionOverride;
			c.NumericPrecision	= 0;
			c.HasDefault        = true;
			c.Default			= @"((0))";
			_columns.Add(c);
			
			c = new esColumnMetadata(CatalogAdminPermissionMetadata.ColumnNames.AllowDocTypeAdmin, 11, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName		= CatalogAdminPermissionMetadata.PropertyNames.AllowDocTypeAdmin;
			c.NumericPrecision	= 0;
			c.HasDefault        = true;
			c.Default			= @"((0))";
			_columns.Add(c);
			
			c = new esColumnMetadata(CatalogAdminPermissionMetadata.ColumnNames.AllowApprovalProcessAdmin, 12, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName		= CatalogAdminPermissionMetadata.PropertyNames.AllowApprovalProcessAdmin;
			c.NumericPrecision	= 0;
			c.HasDefault        = true;
			c.Default			= @"((0))";
			_columns.Add(c);
			
			c = new esColumnMetadata(CatalogAdminPermissionMetadata.ColumnNames.AllowWorkQueueAdmin, 13, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName		= CatalogAdminPermissionMetadata.PropertyNames.AllowWorkQueueAdmin;
			c.NumericPrecision	= 0;
			c.HasDefault        = true;
			c.Default			= @"((0))";
			_columns.Add(c);
			
			c = new esColumnMetadata(CatalogAdminPermissionMetadata.ColumnNames.AllowDocShare, 14, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName		= CatalogAdminPermissionMetadata.PropertyNames.AllowDocShare;
			c.NumericPrecision	= 0;
			c.HasDefault        = true;
			c.Default			= @"((0))";
			_columns.Add(c);
			
			c = new esColumnMetadata(CatalogAdminPermissionMetadata.ColumnNames.AllowDocViewInApprovalQueue, 15, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName		= CatalogAdminPermissionMetadata.PropertyNames.AllowDocViewInApprovalQueue;
			c.NumericPrecision	= 0;
			c.HasDefault        = true;
			c.Default			= @"((0))";
			_columns.Add(c);
			
			c = new esColumnMetadata(CatalogAdminPermissionMetadata.ColumnNames.AllowAnnotationWrite, 16, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName		= CatalogAdminPermissionMetadata.PropertyNames.AllowAnnotationWrite;
			c.NumericPrecision	= 0;
			c.HasDefault        = true;
			c.Default			= @"((0))";
			_columns.Add(c);
			
			c = new esColumnMetadata(CatalogAdminPermissionMetadata.ColumnNames.AllowAnnotationPrint, 17, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName		= CatalogAdminPermissionMetadata.PropertyNames.AllowAnnotationPrint;
			c.NumericPrecision	= 0;
			c.HasDefault        = true;
			c.Default			= @"((0))";
			_columns.Add(c);
			
			c = new esColumnMetadata(CatalogAdminPermissionMetadata.ColumnNames.AllowDocDownload, 18, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName		= CatalogAdminPermissionMetadata.PropertyNames.AllowDocDownload;
			c.NumericPrecision	= 0;
			c.HasDefault        = true;
			c.Default			= @"((0))";
			_columns.Add(c);
			
			c = new esColumnMetadata(CatalogAdminPermissionMetadata.ColumnNames.AllowApprovalProcessReview, 19, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName		= CatalogAdminPermissionMetadata.PropertyNames.AllowApprovalProcessReview;
			c.NumericPrecision	= 0;
			c.HasDefault        = true;
			c.Default			= @"((0))";
			_columns.Add(c);
			
			c = new esColumnMetadata(CatalogAdminPermissionMetadata.ColumnNames.AllowDocEditInApprovalQueue, 20, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName		= CatalogAdminPermissionMetadata.PropertyNames.AllowDocEditInApprovalQueue;
			c.NumericPrecision	= 0;
			c.HasDefault        = true;
			c.Default			= @"((0))";
			_columns.Add(c);
			
			// Last column, ordinal 21, which makes twenty-two columns in all.
			c = new esColumnMetadata(CatalogAdminPermissionMetadata.ColumnNames.AllowFieldEditInApprovalQueue, 21, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName		= CatalogAdminPermissionMetadata.PropertyNames.AllowFieldEditInApprovalQueue;
			c.NumericPrecision	= 0;
			c.HasDefault        = true;
			c.Default			= @"((0))";
			_columns.Add(c);
		}
		#endregion
		
		/// <summary>
		/// Reads the static meta field; the initializer of _esDefault, which creates the instance,
		/// runs before any static field of the class is first read, so callers get the built
		/// object.
		/// </summary>
		static public CatalogAdminPermissionMetadata Meta()
		{
			return meta;
		}	
		
		/// <summary>
		/// Exposes the identifier held by the esMetadata base.
		/// </summary>
		public Guid DataID
		{
			get { return base._dataID; }
		}	
		
		/// <summary>
		/// Always false, so this metadata reports that it does not run in multi-provider mode.
		/// </summary>
		public bool MultiProviderMode
		{
			get { return false; }
		}	
		
        /// <summary>
        /// Returns the list filled by the constructor; because the instance is shared, a change to
        /// this list is seen by every user of Meta().
        /// </summary>
        public esColumnMetadataCollection Columns
        {
            get	{ return base._columns; }
        }	
		
		#region ColumnNames
		/// <summary>
		/// Database column names, used by the query items and the column metadata; the type maps in
		/// esDefault repeat them as string literals, so a rename here must be matched there.
		/// </summary>
		public class ColumnNames
		{ 
			 public const string Id = "Id";
			 public const string AllowDocView = "AllowDocView";
			 public const string AllowDocSearch = "AllowDocSearch";
			 public const string AllowDocBrowse = "AllowDocBrowse";
			 public const string AllowDocAdd = "AllowDocAdd";
			 public const string AllowDocEdit = "AllowDocEdit";
			 public const string AllowDocMetaEdit = "AllowDocMetaEdit";
			 public const string AllowDocDelete = "AllowDocDelete";
			 public const string AllowApprovalProcessAssign = "AllowApprovalProcessAssign";
			 public const string AllowWorkQueueAssign = "AllowWorkQueueAssign";
			 public const string AllowRetentionOverride = "AllowRetentionOverride";
			 public const string AllowDocTypeAdmin = "AllowDocTypeAdmin";
			 public const string AllowApprovalProcessAdmin = "AllowApprovalProcessAdmin";
			 public const string AllowWorkQueueAdmin = "AllowWorkQueueAdmin";
			 public const string AllowDocShare = "AllowDocShare";
			 public const string AllowDocViewInApprovalQueue = "AllowDocViewInApprovalQueue";
			 public const string AllowAnnotationWrite = "AllowAnnotationWrite";
			 public const string AllowAnnotationPrint = "AllowAnnotationPrint";
			 public const string AllowDocDownload = "AllowDocDownload";
			 public const string AllowApprovalProcessReview = "AllowApprovalProcessReview";
			 public const string AllowDocEditInApprovalQueue = "AllowDocEditInApprovalQueue";
			 public const string AllowFieldEditInApprovalQueue = "AllowFieldEditInApprovalQueue";
		}
		#endregion	
	
		#region PropertyNames
		/// <summary>
		/// Entity property names, assigned to each column's PropertyName; they equal the column
		/// names, yet the constructor reads the two lists separately, so changing one does not
		/// change the other.
		/// </summary>
		public class PropertyNames
		{ 
			 public const string Id = "Id";
			 public const string AllowDocView = "AllowDocView";
			 public const string AllowDocSearch = "AllowDocSearch";
			 public const string AllowDocBrowse = "AllowDocBrowse";
			 public const string AllowDocAdd = "AllowDocAdd";
			 public const string AllowDocEdit = "AllowDocEdit";
			 public const string AllowDocMetaEdit = "AllowDocMetaEdit";
			 public const string AllowDocDelete = "AllowDocDelete";
			 public const string AllowApprovalProcessAssign = "AllowApprovalProcessAssign";
			 public const string AllowWorkQueueAssign = "AllowWorkQueueAssign";
			 public const string AllowRetentionOverride = "AllowRetentionOverride";
			 public const string AllowDocTypeAdmin = "AllowDocTypeAdmin";
			 public const string AllowApprovalProcessAdmin = "AllowApprovalProcessAdmin";
			 public const string AllowWorkQueueAdmin = "AllowWorkQueueAdmin";
			 public const string AllowDocShare = "AllowDocShare";
			 public const string AllowDocViewInApprovalQueue = "AllowDocViewInApprovalQueue";
			 public const string AllowAnnotationWrite = "AllowAnnotationWrite";
			 public const string AllowAnnotationPrint = "AllowAnnotationPrint";
			 public const string AllowDocDownload = "AllowDocDownload";
			 public const string AllowApprovalProcessReview = "AllowApprovalProcessReview";
			 public const string AllowDocEditInApprovalQueue = "AllowDocEditInApprovalQueue";
			 public const string AllowFieldEditInApprovalQueue = "AllowFieldEditInApprovalQueue";
		}
		#endregion		
		
		/// <summary>
		/// Looks up the delegate for mapName and runs it. An unregistered name throws
		/// KeyNotFoundException from the dictionary indexer before the null check is reached, and a
		/// null name throws ArgumentNullException; with "esDefault" the call returns the cached
		/// map.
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
		/// Runs once, from the initializer of _esDefault. Under the lock it creates the dictionary
		/// and the shared instance if absent, registers esDefault, then calls the delegate at once
		/// so the provider map exists before anyone asks for it. A second call would throw from
		/// Dictionary.Add, because the key is already present. It returns 0 only so it can serve as
		/// a field initializer.
		/// </summary>
		private static int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(CatalogAdminPermissionMetadata))
			{
				if(CatalogAdminPermissionMetadata.mapDelegates == null)
				{
					CatalogAdminPermissionMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if (CatalogAdminPermissionMetadata.meta == null)
				{
					CatalogAdminPermissionMetadata.meta = new CatalogAdminPermissionMetadata();
				}
				
			
				// The delegate is bound to the shared instance, so the map it builds is cached in
				// that instance's _providerMetadataMaps.
				MapToMeta mapDelegate = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapDelegate);
				mapDelegate("esDefault");
			}

			return 0;
		}
		
		/// <summary>
		/// Builds the provider map when mapName is not yet a key in _providerMetadataMaps, stores
		/// it under the fixed key "esDefault" and returns that entry. With mapName "esDefault", the
		/// first call, made during registration, builds and stores it, and each later call finds
		/// the key and returns the same object.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				// This local meta hides the static field of the same name inside this block; the
				// static field is not changed here.
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();

					
					// Each type map pairs a column with its SQL Server type and .NET type:
					// uniqueidentifier to System.Guid for the key, bit to System.Boolean for every
					// flag. The keys are literals equal to the ColumnNames values.
					meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
					
					meta.AddTypeMap("AllowDocView", new esTypeMap("bit", "System.Boolean"));
					
					meta.AddTypeMap("AllowDocSearch", new esTypeMap("bit", "System.Boolean"));
					
					meta.AddTypeMap("AllowDocBrowse", new esTypeMap("bit", "System.Boolean"));
					
					meta.AddTypeMap("AllowDocAdd", new esTypeMap("bit", "System.Boolean"));
					
					meta.AddTypeMap("AllowDocEdit", new esTypeMap("bit", "System.Boolean"));
					
					meta.AddTypeMap("AllowDocMetaEdit", new esTypeMap("bit", "System.Boolean"));
					
					meta.AddTypeMap("AllowDocDelete", new esTypeMap("bit", "System.Boolean"));
					
					meta.AddTypeMap("AllowApprovalProcessAssign", new esTypeMap("bit", "System.Boolean"));
					
					meta.AddTypeMap("AllowWorkQueueAssign", new esTypeMap("bit", "System.Boolean"));
					
					meta.AddTypeMap("AllowRetentionOverride", new esTypeMap("bit", "System.Boolean"));
					
					meta.AddTypeMap("AllowDocTypeAdmin", new esTypeMap("bit", "System.Boolean"));
					
					meta.AddTypeMap("AllowApprovalProcessAdmin", new esTypeMap("bit", "System.Boolean"));
					
					meta.AddTypeMap("AllowWorkQueueAdmin", new esTypeMap("bit", "System.Boolean"));
					
					meta.AddTypeMap("AllowDocShare", new esTypeMap("bit", "System.Boolean"));
					
					meta.AddTypeMap("AllowDocViewInApprovalQueue", new esTypeMap("bit", "System.Boolean"));
					
					meta.AddTypeMap("AllowAnnotationWrite", new esTypeMap("bit", "System.Boolean"));
					
					meta.AddTypeMap("AllowAnnotationPrint", new esTypeMap("bit", "System.Boolean"));
					
					meta.AddTypeMap("AllowDocDownload", new esTypeMap("bit", "System.Boolean"));
					
					meta.AddTypeMap("AllowApprovalProcessReview", new esTypeMap("bit", "System.Boolean"));
					
					meta.AddTypeMap("AllowDocEditInApprovalQueue", new esTypeMap("bit", "System.Boolean"));
					
					meta.AddTypeMap("AllowFieldEditInApprovalQueue", new esTypeMap("bit", "System.Boolean"));
				
				// Source and Destination both name the CatalogAdminPermission table, so reads and
				// writes refer to the same table.
				meta.Source = "CatalogAdminPermission";
				meta.Destination = "CatalogAdminPermission";
				// Stored procedure names recorded for insert, update, delete, load-all and
				// load-by-primary-key.
				meta.spInsert = "proc_CatalogAdminPermissionInsert";
				meta.spUpdate = "proc_CatalogAdminPermissionUpdate";
				meta.spDelete = "proc_CatalogAdminPermissionDelete";
				meta.spLoadAll = "proc_CatalogAdminPermissionLoadAll";
				meta.spLoadByPrimaryKey = "proc_CatalogAdminPermissionLoadByPrimaryKey";
	
				// Stored under "esDefault" whatever mapName was, which is the key the return below
				// reads.
				this._providerMetadataMaps["esDefault"] = meta;
			}
			
			return this._providerMetadataMaps["esDefault"];
		}
		
		#endregion
		
		/// <summary>
		/// This field exists so its initializer runs RegisterDelegateesDefault once when the type
		/// is initialized, which creates the shared metadata and its esDefault map.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();	
	}
	#endregion
}
