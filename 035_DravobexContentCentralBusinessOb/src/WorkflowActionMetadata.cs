/*
 * Describes the WorkflowAction table to the EntitySpaces framework. The constructor builds one
 * esColumnMetadata per column, 30 in all with ordinals 0 to 29, recording type, key, length,
 * nullability and SQL default. esDefault adds a provider map with database type names, the table
 * name and five stored procedure names. A single shared instance is created during static
 * initialization: the _esDefault field initializer calls RegisterDelegateesDefault, which stores
 * the instance in meta, registers esDefault under the key "esDefault" and runs it once so the map
 * is built up front. Callers reach the instance through Meta() and fetch the provider map by name
 * through GetProviderMetadata.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Implements IMetadata over the esMetadata base; the constructor is protected, so code outside
	/// the class hierarchy gets the shared instance through Meta() rather than building its own.
	/// </summary>
	[Serializable]
	public class WorkflowActionMetadata : esMetadata, IMetadata
	{
		/// <summary>
		/// Shared instance returned by Meta(); it is null until RegisterDelegateesDefault runs
		/// during static initialization, and that method is the only place it is assigned.
		/// </summary>
		static private WorkflowActionMetadata meta;
		/// <summary>
		/// Maps a provider map name to the delegate that builds that map; it is created under the
		/// lock in RegisterDelegateesDefault, and its only entry here is "esDefault", bound to the
		/// shared instance's esDefault method.
		/// </summary>
		static protected Dictionary<string, MapToMeta> mapDelegates;

		#region Protected Constructor

		/// <summary>
		/// Fills the inherited _columns collection; the second constructor argument is the column
		/// ordinal, running 0 to 29 in the same order as the Add calls. ColumnNames supplies the
		/// database name and PropertyNames the entity property name.
		/// </summary>
		protected WorkflowActionMetadata()
		{
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;

			// Id is the only primary-key column; its SQL default (newid()) lets the database
			// generate a GUID when an insert supplies no value.
			c = new esColumnMetadata(WorkflowActionMetadata.ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = WorkflowActionMetadata.PropertyNames.Id;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(newid())";
			_columns.Add(c);

			// Name, Description and Type are non-nullable strings whose SQL default is an empty
			// string (''), with maximum lengths of 50, 128 and 50 characters.
			c = new esColumnMetadata(WorkflowActionMetadata.ColumnNames.Name, 1, typeof(System.String), esSystemType.String);
			c.PropertyName = WorkflowActionMetadata.PropertyNames.Name;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);

			c = new esColumnMetadata(WorkflowActionMetadata.ColumnNames.Description, 2, typeof(System.String), esSystemType.String);
			c.PropertyName = WorkflowActionMetadata.PropertyNames.Description;
			c.CharacterMaxLength = 128;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);

			c = new esColumnMetadata(WorkflowActionMetadata.ColumnNames.Type, 3, typeof(System.String), esSystemType.String);
			c.PropertyName = WorkflowActionMetadata.PropertyNames.Type;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);

			// The four bit flags (Global, GlobalForCatalogDocTypes, DisableUIEdit,
			// HideFromDocTypeScope) all default to ((0)), so a row inserted without them reads
			// back as false.
			c = new esColumnMetadata(WorkflowActionMetadata.ColumnNames.Global, 4, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = WorkflowActionMetadata.PropertyNames.Global;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);

			c = new esColumnMetadata(WorkflowActionMetadata.ColumnNames.GlobalForCatalogDocTypes, 5, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = WorkflowActionMetadata.PropertyNames.GlobalForCatalogDocTypes;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);

			// Every Guid column after Id follows this pattern: nullable, with no database-side
			// default, so an entity can leave it unset.
			c = new esColumnMetadata(WorkflowActionMetadata.ColumnNames.CreatingDocTypeId, 6, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = WorkflowActionMetadata.PropertyNames.CreatingDocTypeId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata(WorkflowActionMetadata.ColumnNames.DisableUIEdit, 7, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = WorkflowActionMetadata.PropertyNames.DisableUIEdit;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);

			// Xml is the only nullable string column and has no default; its maximum length,
			// 1073741823, equals 2^30 − 1, far beyond the other strings, and the esDefault type
			// map still lists it as nvarchar.
			c = new esColumnMetadata(WorkflowActionMetadata.ColumnNames.Xml, 8, typeof(System.String), esSystemType.String);
			c.PropertyName = WorkflowActionMetadata.PropertyNames.Xml;
			c.CharacterMaxLength = 1073741823;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata(WorkflowActionMetadata.ColumnNames.CatalogId, 9, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = WorkflowActionMetadata.PropertyNames.CatalogId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata(WorkflowActionMetadata.ColumnNames.DocTypeId, 10, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = WorkflowActionMetadata.PropertyNames.DocTypeId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata(WorkflowActionMetadata.ColumnNames.DocumentFolderId, 11, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = WorkflowActionMetadata.PropertyNames.DocumentFolderId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata(WorkflowActionMetadata.ColumnNames.ApprovalProcessId, 12, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = WorkflowActionMetadata.PropertyNames.ApprovalProcessId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata(WorkflowActionMetadata.ColumnNames.DocTypeFieldId, 13, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = WorkflowActionMetadata.PropertyNames.DocTypeFieldId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata(WorkflowActionMetadata.ColumnNames.DocTypeFieldId2, 14, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = WorkflowActionMetadata.PropertyNames.DocTypeFieldId2;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata(WorkflowActionMetadata.ColumnNames.DocTypeFieldId3, 15, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = WorkflowActionMetadata.PropertyNames.DocTypeFieldId3;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata(WorkflowActionMetadata.ColumnNames.UserId, 16, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = WorkflowActionMetadata.PropertyNames.UserId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata(WorkflowActionMetadata.ColumnNames.WorkflowRuleId, 17, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = WorkflowActionMetadata.PropertyNames.WorkflowRuleId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata(WorkflowActionMetadata.ColumnNames.MessageTemplateId, 18, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = WorkflowActionMetadata.PropertyNames.MessageTemplateId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata(WorkflowActionMetadata.ColumnNames.NewCatalogId, 19, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = WorkflowActionMetadata.PropertyNames.NewCatalogId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata(WorkflowActionMetadata.ColumnNames.NewDocTypeId, 20, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = WorkflowActionMetadata.PropertyNames.NewDocTypeId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata(WorkflowActionMetadata.ColumnNames.ExternalApplicationId, 21, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = WorkflowActionMetadata.PropertyNames.ExternalApplicationId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			// HideFromDocTypeScope breaks the run of nullable Guid columns: it is a non-nullable
			// bit defaulting to ((0)) at ordinal 22.
			c = new esColumnMetadata(WorkflowActionMetadata.ColumnNames.HideFromDocTypeScope, 22, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = WorkflowActionMetadata.PropertyNames.HideFromDocTypeScope;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);

			c = new esColumnMetadata(WorkflowActionMetadata.ColumnNames.ApprovalProcessMemberId, 23, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = WorkflowActionMetadata.PropertyNames.ApprovalProcessMemberId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata(WorkflowActionMetadata.ColumnNames.ApprovalProcessGroupId, 24, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = WorkflowActionMetadata.PropertyNames.ApprovalProcessGroupId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata(WorkflowActionMetadata.ColumnNames.PacketTemplateId, 25, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = WorkflowActionMetadata.PropertyNames.PacketTemplateId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata(WorkflowActionMetadata.ColumnNames.DocTypeFieldExternalLookupId, 26, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = WorkflowActionMetadata.PropertyNames.DocTypeFieldExternalLookupId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata(WorkflowActionMetadata.ColumnNames.ExportDataTemplateId, 27, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = WorkflowActionMetadata.PropertyNames.ExportDataTemplateId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata(WorkflowActionMetadata.ColumnNames.ReportTemplateId, 28, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = WorkflowActionMetadata.PropertyNames.ReportTemplateId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			// Last column, ordinal 29. Each column here has a matching constant in ColumnNames and
			// PropertyNames, a type map entry in esDefault and a query item in
			// esWorkflowActionQuery, so adding a column means changing all four places.
			c = new esColumnMetadata(WorkflowActionMetadata.ColumnNames.IntegrationApplicationId, 29, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = WorkflowActionMetadata.PropertyNames.IntegrationApplicationId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

		}
		#endregion
	
		/// <summary>
		/// Reading the static meta field runs the type's static initialization first, so callers
		/// get the instance built by RegisterDelegateesDefault rather than null.
		/// </summary>
		static public WorkflowActionMetadata Meta()
		{
			return meta;
		}
	
		/// <summary>
		/// Exposes the _dataID held by the esMetadata base; nothing in this class assigns it.
		/// </summary>
		public Guid DataID
		{
			get { return base._dataID; }
		}
	
		/// <summary>
		/// Hard-coded to false; the only provider map registered here is "esDefault".
		/// </summary>
		public bool MultiProviderMode
		{
			get { return false; }
		}
	
		/// <summary>
		/// Returns the collection built in the constructor: 30 entries in ordinal order.
		/// </summary>
		public esColumnMetadataCollection Columns
		{
			get	{ return base._columns; }
		}
	
		#region ColumnNames
		/// <summary>
		/// Database column names, passed as the first argument to esColumnMetadata and used by the
		/// query items in esWorkflowActionQuery; each value equals its constant's name.
		/// </summary>
		public class ColumnNames
		{ 
			 public const string Id = "Id";
			 public const string Name = "Name";
			 public const string Description = "Description";
			 public const string Type = "Type";
			 public const string Global = "Global";
			 public const string GlobalForCatalogDocTypes = "GlobalForCatalogDocTypes";
			 public const string CreatingDocTypeId = "CreatingDocTypeId";
			 public const string DisableUIEdit = "DisableUIEdit";
			 public const string Xml = "Xml";
			 public const string CatalogId = "CatalogId";
			 public const string DocTypeId = "DocTypeId";
			 public const string DocumentFolderId = "DocumentFolderId";
			 public const string ApprovalProcessId = "ApprovalProcessId";
			 public const string DocTypeFieldId = "DocTypeFieldId";
			 public const string DocTypeFieldId2 = "DocTypeFieldId2";
			 public const string DocTypeFieldId3 = "DocTypeFieldId3";
			 public const string UserId = "UserId";
			 public const string WorkflowRuleId = "WorkflowRuleId";
			 public const string MessageTemplateId = "MessageTemplateId";
			 public const string NewCatalogId = "NewCatalogId";
			 public const string NewDocTypeId = "NewDocTypeId";
			 public const string ExternalApplicationId = "ExternalApplicationId";
			 public const string HideFromDocTypeScope = "HideFromDocTypeScope";
			 public const string ApprovalProcessMemberId = "ApprovalProcessMemberId";
			 public const string ApprovalProcessGroupId = "ApprovalProcessGroupId";
			 public const string PacketTemplateId = "PacketTemplateId";
			 public const string DocTypeFieldExternalLookupId = "DocTypeFieldExternalLookupId";
			 public const string ExportDataTemplateId = "ExportDataTemplateId";
			 public const string ReportTemplateId = "ReportTemplateId";
			 public const string IntegrationApplicationId = "IntegrationApplicationId";
		}
		#endregion
	
		#region PropertyNames
		/// <summary>
		/// Entity property names assigned to PropertyName in the constructor; here each value
		/// equals the matching ColumnNames value.
		/// </summary>
		public class PropertyNames
		{ 
			 public const string Id = "Id";
			 public const string Name = "Name";
			 public const string Description = "Description";
			 public const string Type = "Type";
			 public const string Global = "Global";
			 public const string GlobalForCatalogDocTypes = "GlobalForCatalogDocTypes";
			 public const string CreatingDocTypeId = "CreatingDocTypeId";
			 public const string DisableUIEdit = "DisableUIEdit";
			 public const string Xml = "Xml";
			 public const string CatalogId = "CatalogId";
			 public const string DocTypeId = "DocTypeId";
			 public const string DocumentFolderId = "DocumentFolderId";
			 public const string ApprovalProcessId = "ApprovalProcessId";
			 public const string DocTypeFieldId = "DocTypeFieldId";
			 public const string DocTypeFieldId2 = "DocTypeFieldId2";
			 public const string DocTypeFieldId3 = "DocTypeFieldId3";
			 public const string UserId = "UserId";
			 public const string WorkflowRuleId = "WorkflowRuleId";
			 public const string MessageTemplateId = "MessageTemplateId";
			 public const string NewCatalogId = "NewCatalogId";
			 public const string NewDocTypeId = "NewDocTypeId";
			 public const string ExternalApplicationId = "ExternalApplicationId";
			 public const string HideFromDocTypeScope = "HideFromDocTypeScope";
			 public const string ApprovalProcessMemberId = "ApprovalProcessMemberId";
			 public const string ApprovalProcessGroupId = "ApprovalProcessGroupId";
			 public const string PacketTemplateId = "PacketTemplateId";
			 public const string DocTypeFieldExternalLookupId = "DocTypeFieldExternalLookupId";
			 public const string ExportDataTemplateId = "ExportDataTemplateId";
			 public const string ReportTemplateId = "ReportTemplateId";
			 public const string IntegrationApplicationId = "IntegrationApplicationId";
		}
		#endregion
		
		/// <summary>
		/// Looks up the delegate for mapName and invokes it with that name. The Dictionary indexer
		/// throws KeyNotFoundException for a name that was never registered, so the null branch
		/// only covers a key stored with a null delegate. With "esDefault", the call returns the
		/// map cached by esDefault.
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
		/// Runs from the _esDefault field initializer during the type's static initialization. The
		/// lock on the type object serializes it with any other code that locks the same object.
		/// Dictionary.Add throws ArgumentException if "esDefault" is already present, so a second
		/// call would throw.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(WorkflowActionMetadata))
			{
				if(WorkflowActionMetadata.mapDelegates == null)
				{
					WorkflowActionMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if (WorkflowActionMetadata.meta == null)
				{
					WorkflowActionMetadata.meta = new WorkflowActionMetadata();
				}
				
				// The delegate is bound to the shared instance, so esDefault works on meta's own
				// _providerMetadataMaps; meta must be non-null at this point, or creating the
				// delegate throws.
				MapToMeta mapDelegate = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapDelegate);
				// Invoking the delegate once builds and caches the map now, so later
				// GetProviderMetadata calls only read the cached map.
				mapDelegate("esDefault");
			}
			// The return value only gives the _esDefault initializer something to store.
			return 0;
		}	
		
		/// <summary>
		/// Builds the provider map on the first call and caches it in the inherited
		/// _providerMetadataMaps; later calls return the cached object. The check uses mapName, but
		/// the store and the final read use the fixed key "esDefault"; these agree because the only
		/// registered caller passes "esDefault".
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				
					
				// Each entry pairs a column with its SQL Server type name and CLR type, matching
				// the esSystemType given to the same column in the constructor: Guid with
				// uniqueidentifier, String with nvarchar, Boolean with bit.
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("Name", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("Description", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("Type", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("Global", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("GlobalForCatalogDocTypes", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("CreatingDocTypeId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("DisableUIEdit", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("Xml", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("CatalogId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("DocTypeId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("DocumentFolderId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("ApprovalProcessId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("DocTypeFieldId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("DocTypeFieldId2", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("DocTypeFieldId3", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("UserId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("WorkflowRuleId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("MessageTemplateId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("NewCatalogId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("NewDocTypeId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("ExternalApplicationId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("HideFromDocTypeScope", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("ApprovalProcessMemberId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("ApprovalProcessGroupId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("PacketTemplateId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("DocTypeFieldExternalLookupId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("ExportDataTemplateId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("ReportTemplateId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("IntegrationApplicationId", new esTypeMap("uniqueidentifier", "System.Guid"));			
				meta.Source = "WorkflowAction";
				meta.Destination = "WorkflowAction";
				
				// The map names five stored procedures, for insert, update, delete, load-all and
				// load-by-primary-key, all sharing the proc_WorkflowAction prefix.
				meta.spInsert = "proc_WorkflowActionInsert";				
				meta.spUpdate = "proc_WorkflowActionUpdate";		
				meta.spDelete = "proc_WorkflowActionDelete";
				meta.spLoadAll = "proc_WorkflowActionLoadAll";
				meta.spLoadByPrimaryKey = "proc_WorkflowActionLoadByPrimaryKey";
				
				// Stored under the fixed key "esDefault", whatever mapName was passed.
				this._providerMetadataMaps["esDefault"] = meta;
			}
		
			return this._providerMetadataMaps["esDefault"];
		}
		#endregion
		
		/// <summary>
		/// Static field initializer that triggers registration. meta and mapDelegates have no
		/// initializers of their own, so they are still null when this runs, and
		/// RegisterDelegateesDefault creates them.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
	}
}
