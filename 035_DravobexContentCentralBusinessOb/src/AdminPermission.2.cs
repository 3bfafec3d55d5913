/*
 * Describes the AdminPermission table to the EntitySpaces framework and gives queries typed
 * handles on its columns. The table has nineteen columns: a Guid key Id, nullable Guid GroupId and
 * UserId, and sixteen boolean Allow flags. esAdminPermissionQuery reaches the shared metadata
 * through Meta and builds a new esQueryItem on each column access, pairing a ColumnNames constant
 * with its esSystemType. AdminPermissionMetadata is a singleton created during type
 * initialization. The static _esDefault initializer calls RegisterDelegateesDefault, which
 * constructs the instance, registers the esDefault map delegate and runs it once, so the provider
 * map is cached before its first lookup.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.SessionState;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Abstract query base whose Meta override returns the shared AdminPermissionMetadata
	/// singleton, so every query of this type reads one column description.
	/// </summary>
	[Serializable]
	abstract public class esAdminPermissionQuery : esDynamicQuery
	{
		override protected IMetadata Meta { get { return AdminPermissionMetadata.Meta(); } }
	
		#region QueryItem Properties
		
		/// <summary>
		/// Each access builds a new esQueryItem bound to this query and names the column through
		/// ColumnNames, so the text stays identical to the metadata entry; the three key columns
		/// carry esSystemType.Guid.
		/// </summary>
		public esQueryItem Id
		{
			get { return new esQueryItem(this, AdminPermissionMetadata.ColumnNames.Id, esSystemType.Guid); }
		} 
		 
		public esQueryItem GroupId
		{
			get { return new esQueryItem(this, AdminPermissionMetadata.ColumnNames.GroupId, esSystemType.Guid); }
		} 
		 
		public esQueryItem UserId
		{
			get { return new esQueryItem(this, AdminPermissionMetadata.ColumnNames.UserId, esSystemType.Guid); }
		} 
		 
		/// <summary>
		/// The sixteen flag items differ only in column name and all use esSystemType.Boolean,
		/// matching the bit type map set up in esDefault.
		/// </summary>
		public esQueryItem AllowExternalDataSources
		{
			get { return new esQueryItem(this, AdminPermissionMetadata.ColumnNames.AllowExternalDataSources, esSystemType.Boolean); }
		} 
		 
		public esQueryItem AllowUsers
		{
			get { return new esQueryItem(this, AdminPermissionMetadata.ColumnNames.AllowUsers, esSystemType.Boolean); }
		} 
		 
		public esQueryItem AllowGroups
		{
			get { return new esQueryItem(this, AdminPermissionMetadata.ColumnNames.AllowGroups, esSystemType.Boolean); }
		} 
		 
		public esQueryItem AllowGlobalFields
		{
			get { return new esQueryItem(this, AdminPermissionMetadata.ColumnNames.AllowGlobalFields, esSystemType.Boolean); }
		} 
		 
		public esQueryItem AllowCatalogs
		{
			get { return new esQueryItem(this, AdminPermissionMetadata.ColumnNames.AllowCatalogs, esSystemType.Boolean); }
		} 
		 
		public esQueryItem AllowPacketTemplates
		{
			get { return new esQueryItem(this, AdminPermissionMetadata.ColumnNames.AllowPacketTemplates, esSystemType.Boolean); }
		} 
		 
		public esQueryItem AllowWorkflow
		{
			get { return new esQueryItem(this, AdminPermissionMetadata.ColumnNames.AllowWorkflow, esSystemType.Boolean); }
		} 
		 
		public esQueryItem AllowMessageTemplates
		{
			get { return new esQueryItem(this, AdminPermissionMetadata.ColumnNames.AllowMessageTemplates, esSystemType.Boolean); }
		} 
		 
		public esQueryItem AllowCustomMenuItems
		{
			get { return new esQueryItem(this, AdminPermissionMetadata.ColumnNames.AllowCustomMenuItems, esSystemType.Boolean); }
		} 
		 
		public esQueryItem AllowReportTemplates
		{
			get { return new esQueryItem(this, AdminPermissionMetadata.ColumnNames.AllowReportTemplates, esSystemType.Boolean); }
		} 
		 
		public esQueryItem AllowExportDataTemplates
		{
			get { return new esQueryItem(this, AdminPermissionMetadata.ColumnNames.AllowExportDataTemplates, esSystemType.Boolean); }
		} 
		 
		public esQueryItem AllowThemes
		{
			get { return new esQueryItem(this, AdminPermissionMetadata.ColumnNames.AllowThemes, esSystemType.Boolean); }
		} 
		 
		public esQueryItem AllowEventViewer
		{
			get { return new esQueryItem(this, AdminPermissionMetadata.ColumnNames.AllowEventViewer, esSystemType.Boolean); }
		} 
		 
		public esQueryItem AllowSystemFields
		{
			get { return new esQueryItem(this, AdminPermissionMetadata.ColumnNames.AllowSystemFields, esSystemType.Boolean); }
		} 
		 
		public esQueryItem AllowUserMenus
		{
			get { return new esQueryItem(this, AdminPermissionMetadata.ColumnNames.AllowUserMenus, esSystemType.Boolean); }
		} 
		 
		public esQueryItem AllowIntegrations
		{
			get { return new esQueryItem(this, AdminPermissionMetadata.ColumnNames.AllowIntegrations, esSystemType.Boolean); }
		} 

		#endregion
	}	
	
	/// <summary>
	/// Holds the column list and the provider map for AdminPermission; the protected constructor
	/// limits instances to the one built in RegisterDelegateesDefault and to subclasses.
	/// </summary>
	[Serializable]
	public class AdminPermissionMetadata : esMetadata, IMetadata
	{ 
		#region Class Constructor

		protected AdminPermissionMetadata()
		{
			#region Columns
			
            // Ordinals run 0 through 18 in the order the columns are added, so inserting a column
            // means renumbering every column after it.
            _columns = new esColumnMetadataCollection();
            // One variable is reused for every column, but each assignment creates a new
            // esColumnMetadata before it is added.
            esColumnMetadata c;

			c = new esColumnMetadata(AdminPermissionMetadata.ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
            c.PropertyName = AdminPermissionMetadata.PropertyNames.Id;	
			// Id is the sole primary key, and its database default newid() lets an insert omit it
			// and have SQL Server generate the Guid.
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(newid())";
			_columns.Add(c);

			c = new esColumnMetadata(AdminPermissionMetadata.ColumnNames.GroupId, 1, typeof(System.Guid), esSystemType.Guid);
            c.PropertyName = AdminPermissionMetadata.PropertyNames.GroupId;	
			c.NumericPrecision = 0;
			// GroupId and UserId are both nullable and have no default, so as far as this metadata
			// goes a row may name a group, a user, both or neither.
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata(AdminPermissionMetadata.ColumnNames.UserId, 2, typeof(System.Guid), esSystemType.Guid);
            c.PropertyName = AdminPermissionMetadata.PropertyNames.UserId;	
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata(AdminPermissionMetadata.ColumnNames.AllowExternalDataSources, 3, typeof(System.Boolean), esSystemType.Boolean);
            c.PropertyName = AdminPermissionMetadata.PropertyNames.AllowExternalDataSources;	
			c.NumericPrecision = 0;
			// Every flag gets the database default ((0)), so a row inserted without a value stores
			// false; no flag sets IsNullable.
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);

			c = new esColumnMetadata(AdminPermissionMetadata.ColumnNames.AllowUsers, 4, typeof(System.Boolean), esSystemType.Boolean);
            c.PropertyName = AdminPermissionMetadata.PropertyNames.AllowUsers;	
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);

			c = new esColumnMetadata(AdminPermissionMetadata.ColumnNames.AllowGroups, 5, typeof(System.Boolean), esSystemType.Boolean);
            c.PropertyName = AdminPermissionMetadata.PropertyNames.AllowGroups;	
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);

			c = new esColumnMetadata(AdminPermissionMetadata.ColumnNames.AllowGlobalFields, 6, typeof(System.Boolean), esSystemType.Boolean);
            c.PropertyName = AdminPermissionMetadata.PropertyNames.AllowGlobalFields;	
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);

			c = new esColumnMetadata(AdminPermissionMetadata.ColumnNames.AllowCatalogs, 7, typeof(System.Boolean), esSystemType.Boolean);
            c.PropertyName = AdminPermissionMetadata.PropertyNames.AllowCatalogs;	
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);

			c = new esColumnMetadata(AdminPermissionMetadata.ColumnNames.AllowPacketTemplates, 8, typeof(System.Boolean), esSystemType.Boolean);
            c.PropertyName = AdminPermissionMetadata.PropertyNames.AllowPacketTemplates;	
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);

			c = new esColumnMetadata(AdminPermissionMetadata.ColumnNames.AllowWorkflow, 9, typeof(System.Boolean), esSystemType.Boolean);
            c.PropertyName = AdminPermissionMetadata.PropertyNames.AllowWorkflow;	
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);

			c = new esColumnMetadata(AdminPermissionMetadata.ColumnNames.AllowMessageTemplates, 10, typeof(System.Boolean), esSystemType.Boolean);
            c.PropertyName = AdminPermissionMetadata.PropertyNames.AllowMessageTemplates;	
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);

			c = new esColumnMetadata(AdminPermissionMetadata.ColumnNames.AllowCustomMenuItems, 11, typeof(System.Boolean), esSystemType.Boolean);
            c.PropertyName = AdminPermissionMetadata.PropertyNames.AllowCustomMenuItems;	
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);

			c = new esColumnMetadata(AdminPermissionMetadata.ColumnNames.AllowReportTemplates, 12, typeof(System.Boolean), esSystemType.Boolean);
            c.PropertyName = AdminPermissionMetadata.PropertyNames.AllowReportTemplates;	
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);

			c = new esColumnMetadata(AdminPermissionMetadata.ColumnNames.AllowExportDataTemplates, 13, typeof(System.Boolean), esSystemType.Boolean);
            c.PropertyName = AdminPermissionMetadata.PropertyNames.AllowExportDataTemplates;	
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);

			c = new esColumnMetadata(AdminPermissionMetadata.ColumnNames.AllowThemes, 14, typeof(System.Boolean), esSystemType.Boolean);
            c.PropertyName = AdminPermissionMetadata.PropertyNames.AllowThemes;	
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);

			c = new esColumnMetadata(AdminPermissionMetadata.ColumnNames.AllowEventViewer, 15, typeof(System.Boolean), esSystemType.Boolean);
            c.PropertyName = AdminPermissionMetadata.PropertyNames.AllowEventViewer;	
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);

			c = new esColumnMetadata(AdminPermissionMetadata.ColumnNames.AllowSystemFields, 16, typeof(System.Boolean), esSystemType.Boolean);
            c.PropertyName = AdminPermissionMetadata.PropertyNames.AllowSystemFields;	
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);

			c = new esColumnMetadata(AdminPermissionMetadata.ColumnNames.AllowUserMenus, 17, typeof(System.Boolean), esSystemType.Boolean);
            c.PropertyName = AdminPermissionMetadata.PropertyNames.AllowUserMenus;	
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);

			c = new esColumnMetadata(AdminPermissionMetadata.ColumnNames.AllowIntegrations, 18, typeof(System.Boolean), esSystemType.Boolean);
            c.PropertyName = AdminPermissionMetadata.PropertyNames.AllowIntegrations;	
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);

			#endregion
		}

		#endregion
			
		#region Static Meta Properties
				
		/// <summary>
		/// Touching this static member runs the type initializer first, so meta has already been
		/// set by RegisterDelegateesDefault when it is returned.
		/// </summary>
		public static AdminPermissionMetadata Meta()
		{
			return meta;
		}
		
		#endregion

		#region IMetadata Members
		
		/// <summary>
		/// Exposes the base class's _dataID field unchanged.
		/// </summary>
		public Guid DataID
		{
			get { return base._dataID; }
		}
		
		/// <summary>
		/// Fixed at false; only the esDefault map is registered, in RegisterDelegateesDefault.
		/// </summary>
		public bool MultiProviderMode
		{ 
			get { return false; }
		}
		
		public esColumnMetadataCollection Columns
		{
			get	{ return base._columns; }
		}

		/// <summary>
		/// Looks up the delegate registered for mapName and runs it; for "esDefault" that returns
		/// the cached provider map built by esDefault. A name that was never registered throws
		/// KeyNotFoundException from the dictionary indexer rather than reaching the null branch.
		/// </summary>
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			MapToMeta mapMethod = mapDelegates[mapName];

			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
		}
		
		#endregion

		#region ColumnNames
		
		/// <summary>
		/// Column name constants used by the constructor and the query items; esDefault spells the
		/// same names as literals, so a rename must change both places.
		/// </summary>
		public class ColumnNames
		{ 
			public const string Id = "Id";
			public const string GroupId = "GroupId";
			public const string UserId = "UserId";
			public const string AllowExternalDataSources = "AllowExternalDataSources";
			public const string AllowUsers = "AllowUsers";
			public const string AllowGroups = "AllowGroups";
			public const string AllowGlobalFields = "AllowGlobalFields";
			public const string AllowCatalogs = "AllowCatalogs";
			public const string AllowPacketTemplates = "AllowPacketTemplates";
			public const string AllowWorkflow = "AllowWorkflow";
			public const string AllowMessageTemplates = "AllowMessageTemplates";
			public const string AllowCustomMenuItems = "AllowCustomMenuItems";
			public const string AllowReportTemplates = "AllowReportTemplates";
			public const string AllowExportDataTemplates = "AllowExportDataTemplates";
			public const string AllowThemes = "AllowThemes";
			public const string AllowEventViewer = "AllowEventViewer";
			public const string AllowSystemFields = "AllowSystemFields";
			public const string AllowUserMenus = "AllowUserMenus";
			public const string AllowIntegrations = "AllowIntegrations";
		}
		
		#endregion

		#region PropertyNames
		
		/// <summary>
		/// Entity property names, paired one-to-one with ColumnNames in the constructor; here each
		/// pair holds the same text.
		/// </summary>
		public class PropertyNames
		{ 
			public const string Id = "Id";
			public const string GroupId = "GroupId";
			public const string UserId = "UserId";
			public const string AllowExternalDataSources = "AllowExternalDataSources";
			public const string AllowUsers = "AllowUsers";
			public const string AllowGroups = "AllowGroups";
			public const string AllowGlobalFields = "AllowGlobalFields";
			public const string AllowCatalogs = "AllowCatalogs";
			public const string AllowPacketTemplates = "AllowPacketTemplates";
			public const string AllowWorkflow = "AllowWorkflow";
			public const string AllowMessageTemplates = "AllowMessageTemplates";
			public const string AllowCustomMenuItems = "AllowCustomMenuItems";
			public const string AllowReportTemplates = "AllowReportTemplates";
			public const string AllowExportDataTemplates = "AllowExportDataTemplates";
			public const string AllowThemes = "AllowThemes";
			public const string AllowEventViewer = "AllowEventViewer";
			public const string AllowSystemFields = "AllowSystemFields";
			public const string AllowUserMenus = "AllowUserMenus";
			public const string AllowIntegrations = "AllowIntegrations";
		}
		
		#endregion
		
		#region Private Methods

		/// <summary>
		/// Builds the shared state in this order: the delegate dictionary, then the singleton, then
		/// the esDefault entry, then one call of that delegate to fill the provider map cache.
		/// Dictionary.Add throws if "esDefault" is already present, so a second run would fail
		/// after the null checks. The return value exists only so the call can initialize the
		/// static _esDefault field.
		/// </summary>
		private static int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(AdminPermissionMetadata))
			{                
                if(AdminPermissionMetadata.mapDelegates == null)
                {
                    AdminPermissionMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
                }
                
                if (AdminPermissionMetadata.meta == null)
                {
                    AdminPermissionMetadata.meta = new AdminPermissionMetadata();
                }

				// The delegate binds to the singleton instance, so later lookups fill and read
				// that instance's _providerMetadataMaps.
				MapToMeta mapDelegate = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapDelegate);
				// Invoking the delegate here builds and caches the esDefault map during type
				// initialization, before any GetProviderMetadata call.
				mapDelegate("esDefault");
			}
			return 0;
		}

		/// <summary>
		/// Builds the provider map once and then serves it from the cache. The check uses mapName
		/// while the store and the return use the fixed key "esDefault"; these agree because this
		/// delegate is registered only under that key.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				
				
				// Pairs SQL Server type names with .NET types: uniqueidentifier for the Guid
				// columns and bit for the boolean flags, keyed by literal property names.
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("GroupId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("UserId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("AllowExternalDataSources", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("AllowUsers", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("AllowGroups", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("AllowGlobalFields", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("AllowCatalogs", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("AllowPacketTemplates", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("AllowWorkflow", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("AllowMessageTemplates", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("AllowCustomMenuItems", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("AllowReportTemplates", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("AllowExportDataTemplates", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("AllowThemes", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("AllowEventViewer", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("AllowSystemFields", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("AllowUserMenus", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("AllowIntegrations", new esTypeMap("bit", "System.Boolean"));			

				
				
				// Both reads and writes target the AdminPermission table.
				meta.Source = "AdminPermission";
				meta.Destination = "AdminPermission";
				
				// Stored procedure names for insert, update, delete, load-all and load-by-key.
				meta.spInsert = "proc_AdminPermissionInsert";				
				meta.spUpdate = "proc_AdminPermissionUpdate";		
				meta.spDelete = "proc_AdminPermissionDelete";
				meta.spLoadAll = "proc_AdminPermissionLoadAll";
				meta.spLoadByPrimaryKey = "proc_AdminPermissionLoadByPrimaryKey";
				
				
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}
		#endregion

		/// <summary>
		/// The singleton, set once in RegisterDelegateesDefault.
		/// </summary>
		static private AdminPermissionMetadata meta;
		/// <summary>
		/// Maps a map name to its delegate and holds only "esDefault" after initialization; being
		/// protected static, it is one dictionary shared with subclasses.
		/// </summary>
		static protected Dictionary<string, MapToMeta> mapDelegates;
		/// <summary>
		/// Declared after meta and mapDelegates, which have no initializers, so both are still null
		/// when this initializer calls RegisterDelegateesDefault, and they are filled there.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
	}
}
