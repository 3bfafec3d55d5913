/*
 * Describes the DocTypePermission table to the EntitySpaces framework: its 26 columns with their
 * ordinals, .NET types, key, nullability and database defaults. It also holds the SQL Server type
 * map, table name and stored procedure names used by the default provider. A single instance is
 * built during static initialization: the _esDefault field initializer calls
 * RegisterDelegateesDefault, which creates the instance, registers its esDefault method under the
 * map name "esDefault" and runs it once to fill the provider map. Callers reach that instance
 * through Meta() and pass a map name to GetProviderMetadata, which dispatches to the registered
 * delegate. ColumnNames and PropertyNames supply the string keys that the column metadata and the
 * query class share.
 */
using System;
using System.Collections.Generic;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Implements IMetadata on top of the esMetadata base. The base fields _columns and
	/// _providerMetadataMaps hold the column list and the per-map provider metadata that this class
	/// fills and exposes.
	/// </summary>
	[Serializable]
	public class DocTypePermissionMetadata : esMetadata, IMetadata
	{
		#region Class Members
	
		/// <summary>
		/// The one shared instance. It is set by RegisterDelegateesDefault and is null until the
		/// static initializer has run.
		/// </summary>
		private static DocTypePermissionMetadata meta;
		/// <summary>
		/// Maps a map name to the delegate that builds its provider metadata. After registration it
		/// holds only "esDefault", and GetProviderMetadata looks names up here.
		/// </summary>
		protected static Dictionary<string, MapToMeta> mapDelegates;
		
		#endregion
		
		#region Meta Data Properties
				
		/// <summary>
		/// Protected, so the shared instance comes from RegisterDelegateesDefault. Columns are
		/// added in ordinal order 0 through 25, and that ordinal is the second constructor
		/// argument. Each column's name comes from ColumnNames and its PropertyName from
		/// PropertyNames.
		/// </summary>
		protected DocTypePermissionMetadata()
		{

			// Replaces the base column collection; the Columns property later returns this same
			// collection.
			_columns = new esColumnMetadataCollection();


			// Column: Id 
			esColumnMetadata colId = new esColumnMetadata(ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
			colId.PropertyName = PropertyNames.Id;
			// Id is the only primary-key column. With HasDefault and the SQL Server newid()
			// default, the database generates the Guid when an insert omits the column.
			colId.IsInPrimaryKey = true;
			colId.NumericPrecision = 0;
			colId.HasDefault = true;
			colId.Default = "(newid())";
			_columns.Add(colId);
				

			// Column: GroupId 
			esColumnMetadata colGroupId = new esColumnMetadata(ColumnNames.GroupId, 1, typeof(System.Guid), esSystemType.Guid);
			colGroupId.PropertyName = PropertyNames.GroupId;
			colGroupId.NumericPrecision = 0;
			// GroupId and UserId are the only Guid columns marked nullable; Id and DocTypeId are
			// not.
			colGroupId.IsNullable = true;
			_columns.Add(colGroupId);
				

			// Column: UserId 
			esColumnMetadata colUserId = new esColumnMetadata(ColumnNames.UserId, 2, typeof(System.Guid), esSystemType.Guid);
			colUserId.PropertyName = PropertyNames.UserId;
			colUserId.NumericPrecision = 0;
			colUserId.IsNullable = true;
			_columns.Add(colUserId);
				

			// Column: AllowDocView 
			esColumnMetadata colAllowDocView = new esColumnMetadata(ColumnNames.AllowDocView, 3, typeof(System.Boolean), esSystemType.Boolean);
			colAllowDocView.PropertyName = PropertyNames.AllowDocView;
			colAllowDocView.NumericPrecision = 0;
			// Every permission flag except AllowDocViewInApprovalQueue carries the SQL Server
			// default ((0)), so a row inserted without that column stores false.
			// AllowDocViewInApprovalQueue has the same default but is also nullable.
			colAllowDocView.HasDefault = true;
			colAllowDocView.Default = "((0))";
			_columns.Add(colAllowDocView);
				

			// Column: AllowDocSearch 
			esColumnMetadata colAllowDocSearch = new esColumnMetadata(ColumnNames.AllowDocSearch, 4, typeof(System.Boolean), esSystemType.Boolean);
			colAllowDocSearch.PropertyName = PropertyNames.AllowDocSearch;
			colAllowDocSearch.NumericPrecision = 0;
			colAllowDocSearch.HasDefault = true;
			colAllowDocSearch.Default = "((0))";
			_columns.Add(colAllowDocSearch);
				

			// Column: AllowDocBrowse 
			esColumnMetadata colAllowDocBrowse = new esColumnMetadata(ColumnNames.AllowDocBrowse, 5, typeof(System.Boolean), esSystemType.Boolean);
			colAllowDocBrowse.PropertyName = PropertyNames.AllowDocBrowse;
			colAllowDocBrowse.NumericPrecision = 0;
			colAllowDocBrowse.HasDefault = true;
			colAllowDocBrowse.Default = "((0))";
			_columns.Add(colAllowDocBrowse);
				

			// Column: AllowDocAdd 
			esColumnMetadata colAllowDocAdd = new esColumnMetadata(ColumnNames.AllowDocAdd, 6, typeof(System.Boolean), esSystemType.Boolean);
			colAllowDocAdd.PropertyName = PropertyNames.AllowDocAdd;
			colAllowDocAdd.NumericPrecision = 0;
			colAllowDocAdd.HasDefault = true;
			colAllowDocAdd.Default = "((0))";
			_columns.Add(colAllowDocAdd);
				

			// Column: AllowDocEdit 
			esColumnMetadata colAllowDocEdit = new esColumnMetadata(ColumnNames.AllowDocEdit, 7, typeof(System.Boolean), esSystemType.Boolean);
			colAllowDocEdit.PropertyName = PropertyNames.AllowDocEdit;
			colAllowDocEdit.NumericPrecision = 0;
			colAllowDocEdit.HasDefault = true;
			colAllowDocEdit.Default = "((0))";
			_columns.Add(colAllowDocEdit);
				

			// Column: AllowDocMetaEdit 
			esColumnMetadata colAllowDocMetaEdit = new esColumnMetadata(ColumnNames.AllowDocMetaEdit, 8, typeof(System.Boolean), esSystemType.Boolean);
			colAllowDocMetaEdit.PropertyName = PropertyNames.AllowDocMetaEdit;
			colAllowDocMetaEdit.NumericPrecision = 0;
			colAllowDocMetaEdit.HasDefault = true;
			colAllowDocMetaEdit.Default = "((0))";
			_columns.Add(colAllowDocMetaEdit);
				

			// Column: AllowDocDelete 
			esColumnMetadata colAllowDocDelete = new esColumnMetadata(ColumnNames.AllowDocDelete, 9, typeof(System.Boolean), esSystemType.Boolean);
			colAllowDocDelete.PropertyName = PropertyNames.AllowDocDelete;
			colAllowDocDelete.NumericPrecision = 0;
			colAllowDocDelete.HasDefault = true;
			colAllowDocDelete.Default = "((0))";
			_columns.Add(colAllowDocDelete);
				

			// Column: AllowApprovalProcessAssign 
			esColumnMetadata colAllowApprovalProcessAssign = new esColumnMetadata(ColumnNames.AllowApprovalProcessAssign, 10, typeof(System.Boolean), esSystemType.Boolean);
			colAllowApprovalProcessAssign.PropertyName = PropertyNames.AllowApprovalProcessAssign;
			colAllowApprovalProcessAssign.NumericPrecision = 0;
			colAllowApprovalProcessAssign.HasDefault = true;
			colAllowApprovalProcessAssign.Default = "((0))";
			_columns.Add(colAllowApprovalProcessAssign);
				

			// Column: AllowWorkQueueAssign 
			esColumnMetadata colAllowWorkQueueAssign = new esColumnMetadata(ColumnNames.AllowWorkQueueAssign, 11, typeof(System.Boolean), esSystemType.Boolean);
			colAllowWorkQueueAssign.PropertyName = PropertyNames.AllowWorkQueueAssign;
			colAllowWorkQueueAssign.NumericPrecision = 0;
			colAllowWorkQueueAssign.HasDefault = true;
			colAllowWorkQueueAssign.Default = "((0))";
			_columns.Add(colAllowWorkQueueAssign);
				

			// Column: AllowRetentionOverride 
			esColumnMetadata colAllowRetentionOverride = new esColumnMetadata(ColumnNames.AllowRetentionOverride, 12, typeof(System.Boolean), esSystemType.Boolean);
			colAllowRetentionOverride.PropertyName = PropertyNames.AllowRetentionOverride;
			colAllowRetentionOverride.NumericPrecision = 0;
			colAllowRetentionOverride.HasDefault = true;
			colAllowRetentionOverride.Default = "((0))";
			_columns.Add(colAllowRetentionOverride);
				

			// Column: AllowDocTypeAdmin 
			esColumnMetadata colAllowDocTypeAdmin = new esColumnMetadata(ColumnNames.AllowDocTypeAdmin, 13, typeof(System.Boolean), esSystemType.Boolean);
			colAllowDocTypeAdmin.PropertyName = PropertyNames.AllowDocTypeAdmin;
			colAllowDocTypeAdmin.NumericPrecision = 0;
			colAllowDocTypeAdmin.HasDefault = true;
			colAllowDocTypeAdmin.Default = "((0))";
			_columns.Add(colAllowDocTypeAdmin);
				

			// Column: DocTypeId 
			esColumnMetadata colDocTypeId = new esColumnMetadata(ColumnNames.DocTypeId, 14, typeof(System.Guid), esSystemType.Guid);
			// DocTypeId sets neither HasDefault nor IsNullable, so no database default is recorded
			// for it, unlike Id.
			colDocTypeId.PropertyName = PropertyNames.DocTypeId;
			colDocTypeId.NumericPrecision = 0;
			_columns.Add(colDocTypeId);
				

			// Column: AllowApprovalProcessAdmin 
			esColumnMetadata colAllowApprovalProcessAdmin = new esColumnMetadata(ColumnNames.AllowApprovalProcessAdmin, 15, typeof(System.Boolean), esSystemType.Boolean);
			colAllowApprovalProcessAdmin.PropertyName = PropertyNames.AllowApprovalProcessAdmin;
			colAllowApprovalProcessAdmin.NumericPrecision = 0;
			colAllowApprovalProcessAdmin.HasDefault = true;
			colAllowApprovalProcessAdmin.Default = "((0))";
			_columns.Add(colAllowApprovalProcessAdmin);
				

			// Column: AllowWorkQueueAdmin 
			esColumnMetadata colAllowWorkQueueAdmin = new esColumnMetadata(ColumnNames.AllowWorkQueueAdmin, 16, typeof(System.Boolean), esSystemType.Boolean);
			colAllowWorkQueueAdmin.PropertyName = PropertyNames.AllowWorkQueueAdmin;
			colAllowWorkQueueAdmin.NumericPrecision = 0;
			colAllowWorkQueueAdmin.HasDefault = true;
			colAllowWorkQueueAdmin.Default = "((0))";
			_columns.Add(colAllowWorkQueueAdmin);
				

			// Column: Type 
			esColumnMetadata colType = new esColumnMetadata(ColumnNames.Type, 17, typeof(System.String), esSystemType.String);
			colType.PropertyName = PropertyNames.Type;
			// Type is the only string column. Its 50-character limit pairs with the nvarchar entry
			// for Type in esDefault.
			colType.CharacterMaxLength = 50;
			colType.NumericPrecision = 0;
			_columns.Add(colType);
				

			// Column: AllowDocShare 
			esColumnMetadata colAllowDocShare = new esColumnMetadata(ColumnNames.AllowDocShare, 18, typeof(System.Boolean), esSystemType.Boolean);
			colAllowDocShare.PropertyName = PropertyNames.AllowDocShare;
			colAllowDocShare.NumericPrecision = 0;
			colAllowDocShare.HasDefault = true;
			colAllowDocShare.Default = "((0))";
			_columns.Add(colAllowDocShare);
				

			// Column: AllowDocViewInApprovalQueue 
			esColumnMetadata colAllowDocViewInApprovalQueue = new esColumnMetadata(ColumnNames.AllowDocViewInApprovalQueue, 19, typeof(System.Boolean), esSystemType.Boolean);
			colAllowDocViewInApprovalQueue.PropertyName = PropertyNames.AllowDocViewInApprovalQueue;
			colAllowDocViewInApprovalQueue.NumericPrecision = 0;
			colAllowDocViewInApprovalQueue.HasDefault = true;
			colAllowDocViewInApprovalQueue.Default = "((0))";
			// This is the only boolean column that is both defaulted to ((0)) and marked nullable,
			// so the metadata allows null here alongside true and false.
			colAllowDocViewInApprovalQueue.IsNullable = true;
			_columns.Add(colAllowDocViewInApprovalQueue);
				

			// Column: AllowAnnotationWrite 
			esColumnMetadata colAllowAnnotationWrite = new esColumnMetadata(ColumnNames.AllowAnnotationWrite, 20, typeof(System.Boolean), esSystemType.Boolean);
			colAllowAnnotationWrite.PropertyName = PropertyNames.AllowAnnotationWrite;
			colAllowAnnotationWrite.NumericPrecision = 0;
			colAllowAnnotationWrite.HasDefault = true;
			colAllowAnnotationWrite.Default = "((0))";
			_columns.Add(colAllowAnnotationWrite);
				

			// Column: AllowAnnotationPrint 
			esColumnMetadata colAllowAnnotationPrint = new esColumnMetadata(ColumnNames.AllowAnnotationPrint, 21, typeof(System.Boolean), esSystemType.Boolean);
			colAllowAnnotationPrint.PropertyName = PropertyNames.AllowAnnotationPrint;
			colAllowAnnotationPrint.NumericPrecision = 0;
			colAllowAnnotationPrint.HasDefault = true;
			colAllowAnnotationPrint.Default = "((0))";
			_columns.Add(colAllowAnnotationPrint);
				

			// Column: AllowDocDownload 
			esColumnMetadata colAllowDocDownload = new esColumnMetadata(ColumnNames.AllowDocDownload, 22, typeof(System.Boolean), esSystemType.Boolean);
			colAllowDocDownload.PropertyName = PropertyNames.AllowDocDownload;
			colAllowDocDownload.NumericPrecision = 0;
			colAllowDocDownload.HasDefault = true;
			colAllowDocDownload.Default = "((0))";
			_columns.Add(colAllowDocDownload);
				

			// Column: AllowApprovalProcessReview 
			esColumnMetadata colAllowApprovalProcessReview = new esColumnMetadata(ColumnNames.AllowApprovalProcessReview, 23, typeof(System.Boolean), esSystemType.Boolean);
			colAllowApprovalProcessReview.PropertyName = PropertyNames.AllowApprovalProcessReview;
			colAllowApprovalProcessReview.NumericPrecision = 0;
			colAllowApprovalProcessReview.HasDefault = true;
			colAllowApprovalProcessReview.Default = "((0))";
			_columns.Add(colAllowApprovalProcessReview);
				

			// Column: AllowDocEditInApprovalQueue 
			esColumnMetadata colAllowDocEditInApprovalQueue = new esColumnMetadata(ColumnNames.AllowDocEditInApprovalQueue, 24, typeof(System.Boolean), esSystemType.Boolean);
			colAllowDocEditInApprovalQueue.PropertyName = PropertyNames.AllowDocEditInApprovalQueue;
			colAllowDocEditInApprovalQueue.NumericPrecision = 0;
			colAllowDocEditInApprovalQueue.HasDefault = true;
			colAllowDocEditInApprovalQueue.Default = "((0))";
			_columns.Add(colAllowDocEditInApprovalQueue);
				

			// Column: AllowFieldEditInApprovalQueue 
			esColumnMetadata colAllowFieldEditInApprovalQueue = new esColumnMetadata(ColumnNames.AllowFieldEditInApprovalQueue, 25, typeof(System.Boolean), esSystemType.Boolean);
			colAllowFieldEditInApprovalQueue.PropertyName = PropertyNames.AllowFieldEditInApprovalQueue;
			colAllowFieldEditInApprovalQueue.NumericPrecision = 0;
			colAllowFieldEditInApprovalQueue.HasDefault = true;
			colAllowFieldEditInApprovalQueue.Default = "((0))";
			_columns.Add(colAllowFieldEditInApprovalQueue);
				
		}

		#endregion

		/// <summary>
		/// Reading the static field forces the type's static field initializers to run first, so
		/// _esDefault has already registered and set meta by the time this returns.
		/// </summary>
		static public DocTypePermissionMetadata Meta()
		{
			return meta;
		}	
		

		/// <summary>
		/// Identifier held by the esMetadata base, exposed here for IMetadata.
		/// </summary>
		public Guid DataID
		{
			get { return base._dataID; }
		}

		/// <summary>
		/// Fixed at false; the only map this class registers is "esDefault".
		/// </summary>
		public bool MultiProviderMode
		{
			get { return false; }
		}

		/// <summary>
		/// The collection filled in the constructor, in ordinal order.
		/// </summary>
		public esColumnMetadataCollection Columns
		{
			get	{ return base._columns; }
		}

		/// <summary>
		/// Looks up the delegate for mapName and invokes it with that same name. For "esDefault"
		/// this returns the provider metadata cached at registration. An unregistered name makes
		/// the Dictionary indexer throw KeyNotFoundException, so the null branch is reached only
		/// when a null delegate was stored under that name.
		/// </summary>
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			MapToMeta mapMethod = mapDelegates[mapName];

			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
		}

		#region ColumnNames
		/// <summary>
		/// Database column names, passed to each esColumnMetadata and used by
		/// esDocTypePermissionQuery for its query items. Each value equals the same-named
		/// PropertyNames constant.
		/// </summary>
		public class ColumnNames
		{ 
			public const string Id = "Id";
			public const string GroupId = "GroupId";
			public const string UserId = "UserId";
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
			public const string DocTypeId = "DocTypeId";
			public const string AllowApprovalProcessAdmin = "AllowApprovalProcessAdmin";
			public const string AllowWorkQueueAdmin = "AllowWorkQueueAdmin";
			public const string Type = "Type";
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
		/// Entity property names assigned to each column's PropertyName in the constructor. Each
		/// value equals the same-named ColumnNames constant.
		/// </summary>
		public class PropertyNames
		{ 
			public const string Id = "Id";
			public const string GroupId = "GroupId";
			public const string UserId = "UserId";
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
			public const string DocTypeId = "DocTypeId";
			public const string AllowApprovalProcessAdmin = "AllowApprovalProcessAdmin";
			public const string AllowWorkQueueAdmin = "AllowWorkQueueAdmin";
			public const string Type = "Type";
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
		
		#region Property Method Map
		/// <summary>
		/// Called from the _esDefault static initializer. Under a lock on the type, it creates the
		/// delegate dictionary and the shared instance if either is missing. It then registers
		/// meta.esDefault as "esDefault" and calls it, so the provider map is built before any
		/// caller asks. Dictionary.Add throws ArgumentException when "esDefault" is already
		/// present, so a second call would fail. The returned 0 is only stored in _esDefault.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(DocTypePermissionMetadata))
			{
				if(DocTypePermissionMetadata.mapDelegates == null)
				{
					DocTypePermissionMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if (DocTypePermissionMetadata.meta == null)
				{
					DocTypePermissionMetadata.meta = new DocTypePermissionMetadata();
				}
	
				// The delegate is bound to the shared meta instance, so every later
				// GetProviderMetadata call runs esDefault against that object and its
				// _providerMetadataMaps.
				MapToMeta mapDelegate = new MapToMeta(meta.esDefault);
				DocTypePermissionMetadata.mapDelegates.Add("esDefault", mapDelegate);
				// Builds and caches the "esDefault" map now; later lookups through
				// GetProviderMetadata find it already present and return it.
				mapDelegate("esDefault");
			}
			
			return 0;
		}
		
	    /// <summary>
	    /// Its initializer is what triggers registration when the type's static fields are
	    /// initialized. The stored 0 is not read anywhere in this class.
	    /// </summary>
	    static private int _esDefault = RegisterDelegateesDefault();
		#endregion

		/// <summary>
		/// Builds the provider metadata only when mapName is not yet cached. It holds a type map
		/// from each column name to its SQL Server type and .NET type, the table name and the
		/// stored procedure names. The presence check uses mapName, while the store and return use
		/// the literal "esDefault"; these line up because "esDefault" is the only name registered.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
            if (!_providerMetadataMaps.ContainsKey(mapName))
            {
                esProviderSpecificMetadata mapMeta = new esProviderSpecificMetadata();

                // Keys are literal strings that equal the ColumnNames values, so renaming a column
                // means changing both places. Guid columns map to uniqueidentifier and flags to
                // bit.
                mapMeta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
                mapMeta.AddTypeMap("GroupId", new esTypeMap("uniqueidentifier", "System.Guid"));
                mapMeta.AddTypeMap("UserId", new esTypeMap("uniqueidentifier", "System.Guid"));
                mapMeta.AddTypeMap("AllowDocView", new esTypeMap("bit", "System.Boolean"));
                mapMeta.AddTypeMap("AllowDocSearch", new esTypeMap("bit", "System.Boolean"));
                mapMeta.AddTypeMap("AllowDocBrowse", new esTypeMap("bit", "System.Boolean"));
                mapMeta.AddTypeMap("AllowDocAdd", new esTypeMap("bit", "System.Boolean"));
                mapMeta.AddTypeMap("AllowDocEdit", new esTypeMap("bit", "System.Boolean"));
                mapMeta.AddTypeMap("AllowDocMetaEdit", new esTypeMap("bit", "System.Boolean"));
                mapMeta.AddTypeMap("AllowDocDelete", new esTypeMap("bit", "System.Boolean"));
                mapMeta.AddTypeMap("AllowApprovalProcessAssign", new esTypeMap("bit", "System.Boolean"));
                mapMeta.AddTypeMap("AllowWorkQueueAssign", new esTypeMap("bit", "System.Boolean"));
                mapMeta.AddTypeMap("AllowRetentionOverride", new esTypeMap("bit", "System.Boolean"));
                mapMeta.AddTypeMap("AllowDocTypeAdmin", new esTypeMap("bit", "System.Boolean"));
                mapMeta.AddTypeMap("DocTypeId", new esTypeMap("uniqueidentifier", "System.Guid"));
                mapMeta.AddTypeMap("AllowApprovalProcessAdmin", new esTypeMap("bit", "System.Boolean"));
                mapMeta.AddTypeMap("AllowWorkQueueAdmin", new esTypeMap("bit", "System.Boolean"));
                mapMeta.AddTypeMap("Type", new esTypeMap("nvarchar", "System.String"));
                mapMeta.AddTypeMap("AllowDocShare", new esTypeMap("bit", "System.Boolean"));
                mapMeta.AddTypeMap("AllowDocViewInApprovalQueue", new esTypeMap("bit", "System.Boolean"));
                mapMeta.AddTypeMap("AllowAnnotationWrite", new esTypeMap("bit", "System.Boolean"));
                mapMeta.AddTypeMap("AllowAnnotationPrint", new esTypeMap("bit", "System.Boolean"));
                mapMeta.AddTypeMap("AllowDocDownload", new esTypeMap("bit", "System.Boolean"));
                mapMeta.AddTypeMap("AllowApprovalProcessReview", new esTypeMap("bit", "System.Boolean"));
                mapMeta.AddTypeMap("AllowDocEditInApprovalQueue", new esTypeMap("bit", "System.Boolean"));
                mapMeta.AddTypeMap("AllowFieldEditInApprovalQueue", new esTypeMap("bit", "System.Boolean"));


                // The same table name serves as both Source and Destination.
                mapMeta.Source = "DocTypePermission";
                mapMeta.Destination = "DocTypePermission";
                
                // Stored procedure names for insert, update, delete, load-all and
                // load-by-primary-key, each built from the table name.
                mapMeta.spInsert = "proc_DocTypePermissionInsert";
                mapMeta.spUpdate = "proc_DocTypePermissionUpdate";
                mapMeta.spDelete = "proc_DocTypePermissionDelete";
                mapMeta.spLoadAll = "proc_DocTypePermissionLoadAll";
                mapMeta.spLoadByPrimaryKey = "proc_DocTypePermissionLoadByPrimaryKey";
                
                this._providerMetadataMaps["esDefault"] = mapMeta;
            }

            // Returns the cached map: on the first call the one just built, and on later calls the
            // same object.
            return this._providerMetadataMaps["esDefault"];
		}
	}
}
