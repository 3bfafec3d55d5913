/*
 * Describes the columns of the DocTypeFieldExternalLookup table and the SQL Server type and stored
 * procedure mappings that EntitySpaces uses to load and save its rows. A single shared instance is
 * created during static initialization. At that point RegisterDelegateesDefault builds the
 * instance, registers its esDefault method under the name "esDefault" and calls it once, so the
 * provider map is cached before any caller arrives. Callers reach the instance through Meta(),
 * read column definitions through Columns, and fetch the provider map through GetProviderMetadata,
 * which dispatches to the registered delegate.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Data.SqlClient;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

using Dravobex.ContentCentral.BusinessObjects;

#endregion

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates the 'DocTypeFieldExternalLookup' table
	/// </summary>

	[Serializable]
	public class DocTypeFieldExternalLookupMetadata : esMetadata, IMetadata
	{
		#region Protected Constructor
			
		/// <summary>
		/// Builds the twelve column definitions with ordinals 0 to 11 in table order. Only Id is
		/// marked as part of the primary key.
		/// </summary>
		protected DocTypeFieldExternalLookupMetadata()
		{	
			_columns = new esColumnMetadataCollection();

			esColumnMetadata c;
			
			// The key has a server-side default of newid(), so a new row can get its Guid from the
			// database.
			c = new esColumnMetadata(DocTypeFieldExternalLookupMetadata.ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = DocTypeFieldExternalLookupMetadata.PropertyNames.Id;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(newid())";
			_columns.Add(c);
			// ExternalDataSourceId, and DocTypeId further down, have no default set and are not
			// marked nullable here.
			c = new esColumnMetadata(DocTypeFieldExternalLookupMetadata.ColumnNames.ExternalDataSourceId, 1, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = DocTypeFieldExternalLookupMetadata.PropertyNames.ExternalDataSourceId;
			c.NumericPrecision = 0;
			_columns.Add(c);
			// The schema and table name are both limited to 128 characters. The schema is nullable
			// with a NULL default, while the table name is not marked nullable and defaults to an
			// empty string.
			c = new esColumnMetadata(DocTypeFieldExternalLookupMetadata.ColumnNames.ExternalTableSchema, 2, typeof(System.String), esSystemType.String);
			c.PropertyName = DocTypeFieldExternalLookupMetadata.PropertyNames.ExternalTableSchema;
			c.CharacterMaxLength = 128;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(NULL)";
			c.IsNullable = true;
			_columns.Add(c);
			c = new esColumnMetadata(DocTypeFieldExternalLookupMetadata.ColumnNames.ExternalTableName, 3, typeof(System.String), esSystemType.String);
			c.PropertyName = DocTypeFieldExternalLookupMetadata.PropertyNames.ExternalTableName;
			c.CharacterMaxLength = 128;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
			// The bit and int columns below all default to 0, except OverwriteFieldDataInsideUI,
			// which defaults to 1.
			c = new esColumnMetadata(DocTypeFieldExternalLookupMetadata.ColumnNames.Enabled, 4, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = DocTypeFieldExternalLookupMetadata.PropertyNames.Enabled;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
			// Precision 10 matches the ten decimal digits an int can hold; the Guid, string and
			// bit columns use 0.
			c = new esColumnMetadata(DocTypeFieldExternalLookupMetadata.ColumnNames.ItemOrder, 5, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = DocTypeFieldExternalLookupMetadata.PropertyNames.ItemOrder;
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
			c = new esColumnMetadata(DocTypeFieldExternalLookupMetadata.ColumnNames.DocTypeId, 6, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = DocTypeFieldExternalLookupMetadata.PropertyNames.DocTypeId;
			c.NumericPrecision = 0;
			_columns.Add(c);
			c = new esColumnMetadata(DocTypeFieldExternalLookupMetadata.ColumnNames.WorkflowOnly, 7, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = DocTypeFieldExternalLookupMetadata.PropertyNames.WorkflowOnly;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
			c = new esColumnMetadata(DocTypeFieldExternalLookupMetadata.ColumnNames.MaxResults, 8, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = DocTypeFieldExternalLookupMetadata.PropertyNames.MaxResults;
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
			c = new esColumnMetadata(DocTypeFieldExternalLookupMetadata.ColumnNames.OverwriteFieldDataInsideUI, 9, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = DocTypeFieldExternalLookupMetadata.PropertyNames.OverwriteFieldDataInsideUI;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((1))";
			_columns.Add(c);
			c = new esColumnMetadata(DocTypeFieldExternalLookupMetadata.ColumnNames.OverwriteFieldDataOutsideUI, 10, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = DocTypeFieldExternalLookupMetadata.PropertyNames.OverwriteFieldDataOutsideUI;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
			c = new esColumnMetadata(DocTypeFieldExternalLookupMetadata.ColumnNames.DataSourceSpecific, 11, typeof(System.String), esSystemType.String);
			c.PropertyName = DocTypeFieldExternalLookupMetadata.PropertyNames.DataSourceSpecific;
			// 1073741823 (2^30 − 1) is the character limit SQL Server reports for nvarchar(max),
			// so this column holds unbounded text. Unlike the other string columns it has no
			// default.
			c.CharacterMaxLength = 1073741823;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
		
		}
		#endregion
	
		/// <summary>
		/// Returns the shared instance that is assigned while the type's static fields are
		/// initialized.
		/// </summary>
		static public DocTypeFieldExternalLookupMetadata Meta()
		{
			return meta;
		}	
		
		public Guid DataID
		{
			get { return base._dataID; }
		}

		/// <summary>
		/// Always false; the only provider map registered in this class is esDefault.
		/// </summary>
		public bool MultiProviderMode
		{
			get { return false; }
		}

		public esColumnMetadataCollection Columns
		{
			get	{ return base._columns; }
		}
		
		#region ColumnNames
		/// <summary>
		/// Column names used for the SQL mapping. They match PropertyNames one for one here, but
		/// lookups by property, such as FindByPropertyName, go through PropertyNames.
		/// </summary>
		public class ColumnNames
		{ 
			public const string Id = "Id";
			public const string ExternalDataSourceId = "ExternalDataSourceId";
			public const string ExternalTableSchema = "ExternalTableSchema";
			public const string ExternalTableName = "ExternalTableName";
			public const string Enabled = "Enabled";
			public const string ItemOrder = "ItemOrder";
			public const string DocTypeId = "DocTypeId";
			public const string WorkflowOnly = "WorkflowOnly";
			public const string MaxResults = "MaxResults";
			public const string OverwriteFieldDataInsideUI = "OverwriteFieldDataInsideUI";
			public const string OverwriteFieldDataOutsideUI = "OverwriteFieldDataOutsideUI";
			public const string DataSourceSpecific = "DataSourceSpecific";
		}
		#endregion	
	
		#region PropertyNames
		public class PropertyNames
		{
			public const string Id = "Id";
			public const string ExternalDataSourceId = "ExternalDataSourceId";
			public const string ExternalTableSchema = "ExternalTableSchema";
			public const string ExternalTableName = "ExternalTableName";
			public const string Enabled = "Enabled";
			public const string ItemOrder = "ItemOrder";
			public const string DocTypeId = "DocTypeId";
			public const string WorkflowOnly = "WorkflowOnly";
			public const string MaxResults = "MaxResults";
			public const string OverwriteFieldDataInsideUI = "OverwriteFieldDataInsideUI";
			public const string OverwriteFieldDataOutsideUI = "OverwriteFieldDataOutsideUI";
			public const string DataSourceSpecific = "DataSourceSpecific";
		}
		#endregion	
		
		/// <summary>
		/// Looks the name up in mapDelegates. An unregistered name makes the Dictionary indexer
		/// throw KeyNotFoundException before the null check is reached, so the null branch applies
		/// only to a key registered with a null delegate.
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
		/// Runs from the initializer of _esDefault, so meta and mapDelegates are still null on
		/// entry and are created here under the type lock. Calling the delegate once fills
		/// _providerMetadataMaps ahead of the first query. Adding "esDefault" a second time would
		/// make Dictionary.Add throw ArgumentException.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(DocTypeFieldExternalLookupMetadata))
			{
				if(DocTypeFieldExternalLookupMetadata.mapDelegates == null)
				{
					DocTypeFieldExternalLookupMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if (DocTypeFieldExternalLookupMetadata.meta == null)
				{
					DocTypeFieldExternalLookupMetadata.meta = new DocTypeFieldExternalLookupMetadata();
				}
				
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				mapMethod("esDefault");
			}
			return 0;
		}
		
		/// <summary>
		/// Builds the map only when mapName is not yet a key in the cache, then stores and returns
		/// it under "esDefault". With mapName "esDefault", the first call builds the map and later
		/// calls return the same object. Inside the block, the local meta hides the static field of
		/// the same name.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();

				// Each entry pairs a column with its SQL Server type and .NET type. The nvarchar
				// entries cover both the 128-character columns and the unbounded one.
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("ExternalDataSourceId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("ExternalTableSchema", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("ExternalTableName", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("Enabled", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("ItemOrder", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("DocTypeId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("WorkflowOnly", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("MaxResults", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("OverwriteFieldDataInsideUI", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("OverwriteFieldDataOutsideUI", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("DataSourceSpecific", new esTypeMap("nvarchar", "System.String"));			
				meta.Source = "DocTypeFieldExternalLookup";
				meta.Destination = "DocTypeFieldExternalLookup";
				
				// Names of the stored procedures for insert, update, delete, load all and load by
				// key. Source and Destination above name the table read from and written to.
				meta.spInsert = "proc_DocTypeFieldExternalLookupInsert";				
				meta.spUpdate = "proc_DocTypeFieldExternalLookupUpdate";		
				meta.spDelete = "proc_DocTypeFieldExternalLookupDelete";
				meta.spLoadAll = "proc_DocTypeFieldExternalLookupLoadAll";
				meta.spLoadByPrimaryKey = "proc_DocTypeFieldExternalLookupLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}
			
			return this._providerMetadataMaps["esDefault"];
		}
		
		#endregion

		static private DocTypeFieldExternalLookupMetadata meta;
		static protected Dictionary<string, MapToMeta> mapDelegates;
		/// <summary>
		/// The initializer calls RegisterDelegateesDefault, so registration happens when the type's
		/// static fields are initialized.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
	}
}
