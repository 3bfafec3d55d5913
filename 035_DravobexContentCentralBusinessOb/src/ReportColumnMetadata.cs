/*
 * Describes the ReportColumn table to the EntitySpaces runtime: column order, CLR and system
 * types, key, nullability, lengths and defaults, plus a provider map with SQL types, the table
 * name and the CRUD stored procedure names. A single instance is built during type initialization:
 * the static initializer of _esDefault calls RegisterDelegateesDefault. That method creates the
 * instance, registers esDefault under the key "esDefault" and invokes it once, so the provider map
 * exists before any caller asks. Meta() hands out that shared instance, and GetProviderMetadata
 * resolves a map name through the registered delegates.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class ReportColumnMetadata : esMetadata, IMetadata
	{
		#region Protected Constructor

		/// <summary>
		/// Builds the eleven column descriptors in table order; the second constructor argument is
		/// the ordinal, running 0 through 10 in the order the columns are added. Only Id is marked
		/// as primary key, and the last six columns are marked nullable. Columns with HasDefault
		/// keep the SQL default expression as text. Being protected, the constructor leaves Meta()
		/// as the way for other classes to reach the instance.
		/// </summary>
		protected ReportColumnMetadata()
		{
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;

			c = new esColumnMetadata(ReportColumnMetadata.ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = ReportColumnMetadata.PropertyNames.Id;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(newid())";
			this._columns.Add(c);

			c = new esColumnMetadata(ReportColumnMetadata.ColumnNames.ReportTemplateId, 1, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = ReportColumnMetadata.PropertyNames.ReportTemplateId;
			c.NumericPrecision = 0;
			this._columns.Add(c);

			c = new esColumnMetadata(ReportColumnMetadata.ColumnNames.ItemOrder, 2, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = ReportColumnMetadata.PropertyNames.ItemOrder;
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = @"((0))";
			this._columns.Add(c);

			c = new esColumnMetadata(ReportColumnMetadata.ColumnNames.Type, 3, typeof(System.String), esSystemType.String);
			c.PropertyName = ReportColumnMetadata.PropertyNames.Type;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			this._columns.Add(c);

			// HeaderText allows 128 characters; every other string column here allows 50.
			c = new esColumnMetadata(ReportColumnMetadata.ColumnNames.HeaderText, 4, typeof(System.String), esSystemType.String);
			c.PropertyName = ReportColumnMetadata.PropertyNames.HeaderText;
			c.CharacterMaxLength = 128;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			this._columns.Add(c);

			c = new esColumnMetadata(ReportColumnMetadata.ColumnNames.DocTypeFieldId, 5, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = ReportColumnMetadata.PropertyNames.DocTypeFieldId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			this._columns.Add(c);

			c = new esColumnMetadata(ReportColumnMetadata.ColumnNames.DocTypeFieldName, 6, typeof(System.String), esSystemType.String);
			c.PropertyName = ReportColumnMetadata.PropertyNames.DocTypeFieldName;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			this._columns.Add(c);

			c = new esColumnMetadata(ReportColumnMetadata.ColumnNames.SystemFieldTypeKey, 7, typeof(System.String), esSystemType.String);
			c.PropertyName = ReportColumnMetadata.PropertyNames.SystemFieldTypeKey;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			this._columns.Add(c);

			c = new esColumnMetadata(ReportColumnMetadata.ColumnNames.SegmentTypeKey, 8, typeof(System.String), esSystemType.String);
			c.PropertyName = ReportColumnMetadata.PropertyNames.SegmentTypeKey;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			this._columns.Add(c);

			c = new esColumnMetadata(ReportColumnMetadata.ColumnNames.ReportTypeKey, 9, typeof(System.String), esSystemType.String);
			c.PropertyName = ReportColumnMetadata.PropertyNames.ReportTypeKey;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			this._columns.Add(c);

			c = new esColumnMetadata(ReportColumnMetadata.ColumnNames.ApprovalProcessStage, 10, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = ReportColumnMetadata.PropertyNames.ApprovalProcessStage;
			c.NumericPrecision = 10;
			c.IsNullable = true;
			this._columns.Add(c);
		}

		#endregion

		/// <summary>
		/// Returns the instance created by RegisterDelegateesDefault; static field initializers run
		/// before any static member is used, so this is set once the type is initialized.
		/// </summary>
		static public ReportColumnMetadata Meta()
		{
			return meta;
		}

		public Guid DataID
		{
			get { return base._dataID; }
		}

		/// <summary>
		/// Reports false; the only provider map registered in this class is "esDefault".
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
		/// Database column names, used by esReportColumn and esReportColumnQuery to address row
		/// fields and query columns. Each value matches its PropertyNames counterpart, but the
		/// lists are separate: ColumnNames feeds the esColumnMetadata constructor, PropertyNames
		/// feeds the PropertyName setting and the FindByPropertyName lookup.
		/// </summary>
		public class ColumnNames
		{
			 public const string Id = "Id";
			 public const string ReportTemplateId = "ReportTemplateId";
			 public const string ItemOrder = "ItemOrder";
			 public const string Type = "Type";
			 public const string HeaderText = "HeaderText";
			 public const string DocTypeFieldId = "DocTypeFieldId";
			 public const string DocTypeFieldName = "DocTypeFieldName";
			 public const string SystemFieldTypeKey = "SystemFieldTypeKey";
			 public const string SegmentTypeKey = "SegmentTypeKey";
			 public const string ReportTypeKey = "ReportTypeKey";
			 public const string ApprovalProcessStage = "ApprovalProcessStage";
		}
		#endregion

		#region PropertyNames

		public class PropertyNames
		{
			 public const string Id = "Id";
			 public const string ReportTemplateId = "ReportTemplateId";
			 public const string ItemOrder = "ItemOrder";
			 public const string Type = "Type";
			 public const string HeaderText = "HeaderText";
			 public const string DocTypeFieldId = "DocTypeFieldId";
			 public const string DocTypeFieldName = "DocTypeFieldName";
			 public const string SystemFieldTypeKey = "SystemFieldTypeKey";
			 public const string SegmentTypeKey = "SegmentTypeKey";
			 public const string ReportTypeKey = "ReportTypeKey";
			 public const string ApprovalProcessStage = "ApprovalProcessStage";
		}
		#endregion

		#region MapDelegates

		/// <summary>
		/// Maps a provider map name to the delegate that builds its metadata; filled only by
		/// RegisterDelegateesDefault, with the single key "esDefault".
		/// </summary>
		static protected Dictionary<string, MapToMeta> mapDelegates;

		/// <summary>
		/// An unregistered mapName makes the Dictionary indexer throw KeyNotFoundException rather
		/// than return null; for "esDefault" the delegate returns the provider metadata cached by
		/// esDefault.
		/// </summary>
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			MapToMeta mapDel = ReportColumnMetadata.mapDelegates[mapName];

			if(mapDel != null)
				return mapDel(mapName);
			else
				return null;
		}

		/// <summary>
		/// Runs from the _esDefault initializer; the lock around the null checks keeps two threads
		/// from creating separate dictionaries or instances. A second Add with "esDefault" would
		/// throw ArgumentException, so this relies on running once. The returned 0 is just what
		/// _esDefault holds; the work is in the side effects.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(ReportColumnMetadata))
			{
				if(ReportColumnMetadata.mapDelegates == null)
				{
					ReportColumnMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}

				if (ReportColumnMetadata.meta == null)
				{
					ReportColumnMetadata.meta = new ReportColumnMetadata();
				}

				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				// Invoking the delegate right away builds and caches the provider map during type
				// initialization instead of on the first request.
				mapMethod("esDefault");
			}
			return 0;
		}

		#endregion

		#region esDefault

		/// <summary>
		/// Builds the provider map on the first call and stores it in _providerMetadataMaps under
		/// "esDefault"; later calls with "esDefault" return the stored object without rebuilding
		/// it.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();

				// Each entry pairs a SQL Server type with the CLR type for a column, keyed by
				// column name; uniqueidentifier, int and nvarchar line up with the Guid, Int32 and
				// String types declared in the constructor.
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("ReportTemplateId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("ItemOrder", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("Type", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("HeaderText", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("DocTypeFieldId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("DocTypeFieldName", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("SystemFieldTypeKey", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("SegmentTypeKey", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("ReportTypeKey", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("ApprovalProcessStage", new esTypeMap("int", "System.Int32"));

				// Source and Destination both name the ReportColumn table, so reads and writes
				// target the same table.
				meta.Source = "ReportColumn";
				meta.Destination = "ReportColumn";

				// Stored procedure names for insert, update, delete, load-all and load-by-key;
				// esReportColumn passes this.es.spLoadByPrimaryKey to its stored-procedure load.
				meta.spInsert = "proc_ReportColumnInsert";
				meta.spUpdate = "proc_ReportColumnUpdate";
				meta.spDelete = "proc_ReportColumnDelete";
				meta.spLoadAll = "proc_ReportColumnLoadAll";
				meta.spLoadByPrimaryKey = "proc_ReportColumnLoadByPrimaryKey";

				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}

		#endregion

		/// <summary>
		/// Shared instance; it has no initializer because RegisterDelegateesDefault creates it.
		/// </summary>
		static private ReportColumnMetadata meta;
		/// <summary>
		/// This initializer is what triggers registration when the type is first initialized; the
		/// stored value itself is not read in this class.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
	}
}
