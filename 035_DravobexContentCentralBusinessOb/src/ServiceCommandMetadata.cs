/*
 * Describes the ServiceCommand table to the EntitySpaces framework: seven columns with their CLR
 * types, key, nullability and database defaults, plus a provider map that names the table and its
 * stored procedures. A single shared instance is built by the static field initializer at the
 * bottom of the class. That initializer also registers the esDefault map builder and runs it right
 * away. As a result, Meta() and GetProviderMetadata("esDefault") work as soon as the type has been
 * initialized.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class ServiceCommandMetadata : esMetadata, IMetadata
	{
		/// <summary>
		/// Singleton assigned by RegisterDelegateesDefault; it stays null until the type's static
		/// initializer has run.
		/// </summary>
		private static ServiceCommandMetadata meta;

		/// <summary>
		/// Maps a map name to its builder delegate; shared by all instances and filled under a lock
		/// on the type.
		/// </summary>
		protected static Dictionary<string, MapToMeta> mapDelegates;

		public class ColumnNames
		{
			public const string Id = "Id";
			public const string Service = "Service";
			public const string CommandXml = "CommandXml";
			public const string CatalogId = "CatalogId";
			public const string DocumentId = "DocumentId";
			public const string PostScanDocumentId = "PostScanDocumentId";
			public const string CreatedUtc = "CreatedUtc";
		}

		public class PropertyNames
		{
			public const string Id = "Id";
			public const string Service = "Service";
			public const string CommandXml = "CommandXml";
			public const string CatalogId = "CatalogId";
			public const string DocumentId = "DocumentId";
			public const string PostScanDocumentId = "PostScanDocumentId";
			public const string CreatedUtc = "CreatedUtc";
		}

		/// <summary>
		/// Ordinals 0 to 6 follow the ColumnNames order. Id is the only primary key. Id, Service,
		/// CommandXml and CreatedUtc carry SQL default expressions, so an insert can leave them
		/// unset. The three link ids are nullable and have no default.
		/// </summary>
		protected ServiceCommandMetadata()
		{
			_columns = new esColumnMetadataCollection();

			esColumnMetadata column;

			column = new esColumnMetadata(ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
			column.PropertyName = PropertyNames.Id;
			column.IsInPrimaryKey = true;
			column.NumericPrecision = 0;
			column.HasDefault = true;
			column.Default = @"(newid())";
			_columns.Add(column);

			column = new esColumnMetadata(ColumnNames.Service, 1, typeof(System.String), esSystemType.String);
			column.PropertyName = PropertyNames.Service;
			column.CharacterMaxLength = 50;
			column.NumericPrecision = 0;
			column.HasDefault = true;
			column.Default = @"('')";
			_columns.Add(column);

			column = new esColumnMetadata(ColumnNames.CommandXml, 2, typeof(System.String), esSystemType.String);
			column.PropertyName = PropertyNames.CommandXml;
			column.CharacterMaxLength = 1073741823;
			column.NumericPrecision = 0;
			column.HasDefault = true;
			column.Default = @"('')";
			_columns.Add(column);

			column = new esColumnMetadata(ColumnNames.CatalogId, 3, typeof(System.Guid), esSystemType.Guid);
			column.PropertyName = PropertyNames.CatalogId;
			column.NumericPrecision = 0;
			column.IsNullable = true;
			_columns.Add(column);

			column = new esColumnMetadata(ColumnNames.DocumentId, 4, typeof(System.Guid), esSystemType.Guid);
			column.PropertyName = PropertyNames.DocumentId;
			column.NumericPrecision = 0;
			column.IsNullable = true;
			_columns.Add(column);

			column = new esColumnMetadata(ColumnNames.PostScanDocumentId, 5, typeof(System.Guid), esSystemType.Guid);
			column.PropertyName = PropertyNames.PostScanDocumentId;
			column.NumericPrecision = 0;
			column.IsNullable = true;
			_columns.Add(column);

			column = new esColumnMetadata(ColumnNames.CreatedUtc, 6, typeof(System.DateTime), esSystemType.DateTime);
			column.PropertyName = PropertyNames.CreatedUtc;
			column.NumericPrecision = 0;
			column.HasDefault = true;
			column.Default = @"(getutcdate())";
			_columns.Add(column);
		}

		/// <summary>
		/// Reading the meta field forces the static initializer to run, so this returns the
		/// instance created by RegisterDelegateesDefault.
		/// </summary>
		public static ServiceCommandMetadata Meta()
		{
			return meta;
		}

		public Guid DataID
		{
			get { return base._dataID; }
		}

		public bool MultiProviderMode
		{
			get { return false; }
		}

		public esColumnMetadataCollection Columns
		{
			get	{ return base._columns; }
		}

		#region ProviderMetadata
		
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			// The Dictionary indexer throws KeyNotFoundException for a name that was never
			// registered; only "esDefault" is added in this class.
			MapToMeta mapMethod = mapDelegates[mapName];

			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
		}

		#region MAP esDefault
		
		/// <summary>
		/// Creates the dictionary and the singleton if they are missing, registers esDefault, then
		/// calls it once so the provider map is cached before first use. A second call would throw,
		/// because Dictionary.Add rejects the duplicate "esDefault" key.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			lock (typeof(ServiceCommandMetadata))
			{
				if (ServiceCommandMetadata.mapDelegates == null)
				{
					ServiceCommandMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if (ServiceCommandMetadata.meta == null)
				{
					ServiceCommandMetadata.meta = new ServiceCommandMetadata();
				}

				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				mapMethod("esDefault");
			}
			return 0;
		}
		
		/// <summary>
		/// Builds the SQL type map, the source and destination table names and the stored procedure
		/// names on the first call. Every call then returns the entry cached under "esDefault".
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				

				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("Service", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("CommandXml", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("CatalogId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("DocumentId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("PostScanDocumentId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("CreatedUtc", new esTypeMap("datetime", "System.DateTime"));			
				
				
				meta.Source = "ServiceCommand";
				meta.Destination = "ServiceCommand";
				
				meta.spInsert = "proc_ServiceCommandInsert";				
				meta.spUpdate = "proc_ServiceCommandUpdate";		
				meta.spDelete = "proc_ServiceCommandDelete";
				meta.spLoadAll = "proc_ServiceCommandLoadAll";
				meta.spLoadByPrimaryKey = "proc_ServiceCommandLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}

		/// <summary>
		/// Its initializer is what runs the registration when the type is initialized; the returned
		/// 0 only gives the field a value.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
		#endregion
		
		#endregion
		
	}
}
