/*
 * Describes one database table to the EntitySpaces runtime. The constructor lists its 26 columns
 * with ordinal, CLR type, nullability and server defaults, and the "esDefault" provider map adds
 * each column's SQL type, the table name and the stored procedure names. A single instance is
 * built during type initialization, when the static _esDefault initializer runs
 * RegisterDelegateesDefault. That method creates the instance, records the esDefault delegate
 * under "esDefault" in mapDelegates and calls it once, so the provider map is cached in
 * _providerMetadataMaps. Afterwards Meta() hands out that instance, and GetProviderMetadata looks
 * a delegate up by name and returns the map it gives.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Per-table metadata object; the constructor is protected, and outside code reaches the shared
	/// instance through Meta().
	/// </summary>
	[Serializable]
	public class DocTypePermissionSMetadata : esMetadata, IMetadata
	{
		/// <summary>
		/// Shared instance returned by Meta(); it is set under the type lock in
		/// RegisterDelegateesDefault and is null until then.
		/// </summary>
		private static DocTypePermissionSMetadata meta;
		/// <summary>
		/// Maps a provider map name to the method that builds its esProviderSpecificMetadata; only
		/// the "esDefault" key is added here.
		/// </summary>
		protected static Dictionary<string, esMetadata.MapToMeta> mapDelegates;
		
		#region DocTypePermissionSMetadata Constructor
		/// <summary>
		/// Fills _columns in ordinal order. The second argument of each esColumnMetadata is its
		/// position, running from 0 for Id to 25 for AllowFieldEditInApprovalQueue, so inserting a
		/// column shifts every later ordinal, and the type map in esDefault needs a matching entry.
		/// </summary>
		protected DocTypePermissionSMetadata()
		{	
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;
	
			// Id is the sole primary key column and has the server-side default newid(), so the
			// database can supply the Guid when an insert leaves it out.
			c = new esColumnMetadata("Id", 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "Id";
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(newid())";
			_columns.Add(c);
			
			// DocTypeId is neither nullable nor defaulted, so every row needs a value for it.
			c = new esColumnMetadata("DocTypeId", 1, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "DocTypeId";
			c.NumericPrecision = 0;
			_columns.Add(c);
			
			// GroupId and UserId are both marked nullable, so nothing in this metadata requires
			// either one to be set.
			c = new esColumnMetadata("GroupId", 2, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "GroupId";
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
			
			c = new esColumnMetadata("UserId", 3, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "UserId";
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
			
			// Type is the only string column, limited to 50 characters and mapped to nvarchar in
			// esDefault.
			c = new esColumnMetadata("Type", 4, typeof(System.String), esSystemType.String);
			c.PropertyName = "Type";
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			_columns.Add(c);
			
			// Each Allow flag from here on is a Boolean with server default ((0)), so an insert
			// that omits it stores false.
			c = new esColumnMetadata("AllowDocView", 5, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "AllowDocView";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
			
			c = new esColumnMetadata("AllowDocSearch", 6, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "AllowDocSearch";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
			
			c = new esColumnMetadata("AllowDocBrowse", 7, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "AllowDocBrowse";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
			
			c = new esColumnMetadata("AllowDocAdd", 8, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "AllowDocAdd";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
			
			c = new esColumnMetadata("AllowDocEdit", 9, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "AllowDocEdit";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
			
			c = new esColumnMetadata("AllowDocMetaEdit", 10, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "AllowDocMetaEdit";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
			
			c = new esColumnMetadata("AllowDocDelete", 11, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "AllowDocDelete";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
			
			c = new esColumnMetadata("AllowApprovalProcessAssign", 12, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "AllowApprovalProcessAssign";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
			
			c = new esColumnMetadata("AllowWorkQueueAssign", 13, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "AllowWorkQueueAssign";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
			
			c = new esColumnMetadata("AllowRetentionOverride", 14, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "AllowRetentionOverride";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
			
			c = new esColumnMetadata("AllowDocTypeAdmin", 15, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "AllowDocTypeAdmin";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
			
			c = new esColumnMetadata("AllowApprovalProcessAdmin", 16, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "AllowApprovalProcessAdmin";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
			
			c = new esColumnMetadata("AllowWorkQueueAdmin", 17, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "AllowWorkQueueAdmin";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
			
			c = new esColumnMetadata("AllowDocShare", 18, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "AllowDocShare";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
			
			// AllowDocViewInApprovalQueue is the one Allow flag that is also marked nullable, so
			// unlike the others it can read back as null even though it has a default.
			c = new esColumnMetadata("AllowDocViewInApprovalQueue", 19, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "AllowDocViewInApprovalQueue";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			c.IsNullable = true;
			_columns.Add(c);
			
			c = new esColumnMetadata("AllowAnnotationWrite", 20, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "AllowAnnotationWrite";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
			
			c = new esColumnMetadata("AllowAnnotationPrint", 21, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "AllowAnnotationPrint";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
			
			c = new esColumnMetadata("AllowDocDownload", 22, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "AllowDocDownload";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
			
			c = new esColumnMetadata("AllowApprovalProcessReview", 23, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "AllowApprovalProcessReview";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
			
			c = new esColumnMetadata("AllowDocEditInApprovalQueue", 24, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "AllowDocEditInApprovalQueue";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
			
			c = new esColumnMetadata("AllowFieldEditInApprovalQueue", 25, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "AllowFieldEditInApprovalQueue";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);			
		}
		#endregion


		/// <summary>
		/// Reading the static meta field forces the type's static initializers, including
		/// _esDefault, to run first, so the value returned is already the built instance.
		/// </summary>
		static public DocTypePermissionSMetadata Meta()
		{
			return meta;
		}	
		
		/// <summary>
		/// Exposes the base class's _dataID; no code in this class assigns it.
		/// </summary>
		public Guid DataID
		{
			get { return base._dataID; }
		}
		
		/// <summary>
		/// Always false for this table's metadata.
		/// </summary>
		public bool MultiProviderMode
		{
			get { return false; }
		}

		/// <summary>
		/// The column list built by the constructor, in ordinal order.
		/// </summary>
		public esColumnMetadataCollection Columns
		{
			get	{ return base._columns; }
		}
		
		#region ColumnNames
		/// <summary>
		/// Database column names, for referring to a column by its name in the table.
		/// </summary>
		public class ColumnNames
		{ 
			 public const string Id = "Id";
			 public const string DocTypeId = "DocTypeId";
			 public const string GroupId = "GroupId";
			 public const string UserId = "UserId";
			 public const string Type = "Type";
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
		/// Entity property names; each one matches the PropertyName set in the constructor and, for
		/// this table, the column name as well.
		/// </summary>
		public class PropertyNames
		{ 
			public const string Id = "Id";
			public const string DocTypeId = "DocTypeId";
			public const string GroupId = "GroupId";
			public const string UserId = "UserId";
			public const string Type = "Type";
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
		/// Looks up the delegate registered for mapName and runs it; with "esDefault" this returns
		/// the map cached during type initialization. A name that was never registered makes the
		/// Dictionary indexer throw KeyNotFoundException before the null check is reached.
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
		/// Its initializer runs RegisterDelegateesDefault during type initialization, before any
		/// static member of the class is used.
		/// </summary>
		private static int _esDefault = RegisterDelegateesDefault();
		/// <summary>
		/// Runs under a lock on the type object. mapDelegates and meta are created only when they
		/// are null, so existing ones are kept. Because Dictionary.Add throws ArgumentException on
		/// a duplicate key, this may run only once per dictionary.
		/// </summary>
		private static int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(DocTypePermissionSMetadata))
			{
                if(DocTypePermissionSMetadata.mapDelegates == null)
                {
					DocTypePermissionSMetadata.mapDelegates = new Dictionary<string, esMetadata.MapToMeta>();
                }
				
				if (DocTypePermissionSMetadata.meta == null)
				{
					DocTypePermissionSMetadata.meta = new DocTypePermissionSMetadata();
				}
				
				// The delegate is bound to the shared instance, so the cache it fills is that
				// instance's _providerMetadataMaps.
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				// Calling the delegate now builds and caches the esDefault map up front, so later
				// GetProviderMetadata calls only read it.
				mapMethod("esDefault");
			}
			return 0;
		}	
		
	    /// <summary>
	    /// Builds the provider map once and caches it. The presence check uses mapName, while the
	    /// entry is stored and read under the fixed key "esDefault"; since "esDefault" is the only
	    /// registered name, the two agree.
	    /// </summary>
	    private esProviderSpecificMetadata esDefault(string mapName)
	    {
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				// This local meta hides the static field of the same name; it is a new
				// esProviderSpecificMetadata, not the shared instance.
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				
				// Pairs each column with its SQL Server type and CLR type: uniqueidentifier for
				// the four Guid columns, nvarchar for Type and bit for every Allow flag.
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("DocTypeId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("GroupId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("UserId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("Type", new esTypeMap("nvarchar", "System.String"));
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
				
				
				
				// Both reads and writes target the DocTypePermission_S table.
				meta.Source = "DocTypePermission_S";
				meta.Destination = "DocTypePermission_S";
				
				// Stored procedure names for insert, update, delete, load-all and
				// load-by-primary-key.
				meta.spInsert = "proc_DocTypePermission_SInsert";				
				meta.spUpdate = "proc_DocTypePermission_SUpdate";		
				meta.spDelete = "proc_DocTypePermission_SDelete";
				meta.spLoadAll = "proc_DocTypePermission_SLoadAll";
				meta.spLoadByPrimaryKey = "proc_DocTypePermission_SLoadByPrimaryKey";
				
				// Stored on this instance, so later calls skip the build and return the cached
				// entry.
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}
		#endregion
		
	}
}
