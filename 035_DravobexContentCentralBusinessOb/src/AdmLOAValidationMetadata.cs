/*
 * Describes the columns of the admLOAValidation table to EntitySpaces and keeps one shared
 * instance of that description. The first time the type is used, the initializer of `_esDefault`
 * runs `RegisterDelegateesDefault`. That call creates the delegate map and the single instance,
 * registers `esDefault` under the name "esDefault", and calls it once. `esDefault` builds the
 * provider metadata (SQL type per column, table name, stored procedure names) and caches it in the
 * inherited `_providerMetadataMaps`. `GetProviderMetadata` later looks up the registered delegate
 * by name, and repeat calls return the cached entry.
 */
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using System;
using System.Collections.Generic;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class AdmLOAValidationMetadata : esMetadata, IMetadata
	{
		/// <summary>
		/// The single shared instance. It is created in `RegisterDelegateesDefault` and handed out
		/// by `Meta()`.
		/// </summary>
		private static AdmLOAValidationMetadata meta;

		/// <summary>
		/// Map names to the delegates that build their provider metadata. It holds only the
		/// "esDefault" entry, which is added during type initialization.
		/// </summary>
		protected static Dictionary<string, esMetadata.MapToMeta> mapDelegates;

		/// <summary>
		/// Protected so that instances come only from `RegisterDelegateesDefault`. Builds the 19
		/// column descriptions in ordinal order, 0 to 18; each ordinal must match the column's
		/// position for that column.
		/// </summary>
		protected AdmLOAValidationMetadata()
		{
			_columns = new esColumnMetadataCollection();
			// Id is the only column marked as primary key. It is the only column here that neither
			// sets `IsNullable` nor has a default.
			esColumnMetadata _colId = new esColumnMetadata("Id", (int)0, typeof(System.Int32), esSystemType.Int32);
			_colId.PropertyName = "Id";
			_colId.IsInPrimaryKey = true;
			_colId.NumericPrecision = 10;
			_columns.Add(_colId);

			// Version is not nullable, but it has a SQL default expression. An insert can
			// therefore omit it and the database fills it in.
			esColumnMetadata _colVersion = new esColumnMetadata("Version", (int)1, typeof(System.Int32), esSystemType.Int32);
			_colVersion.PropertyName = "Version";
			_colVersion.NumericPrecision = 10;
			_colVersion.HasDefault = true;
			_colVersion.Default = @"((0))";
			_columns.Add(_colVersion);

			// `UserLicenseKey` is the only string column with a database default; the other string
			// columns only allow null.
			esColumnMetadata _colUserLicenseKey = new esColumnMetadata("UserLicenseKey", (int)2, typeof(System.String), esSystemType.String);
			_colUserLicenseKey.PropertyName = "UserLicenseKey";
			_colUserLicenseKey.CharacterMaxLength = 1000;
			_colUserLicenseKey.NumericPrecision = 0;
			_colUserLicenseKey.HasDefault = true;
			_colUserLicenseKey.Default = @"('')";
			_colUserLicenseKey.IsNullable = true;
			_columns.Add(_colUserLicenseKey);

			esColumnMetadata _colDeviceId = new esColumnMetadata("DeviceId", (int)3, typeof(System.String), esSystemType.String);
			_colDeviceId.PropertyName = "DeviceId";
			_colDeviceId.CharacterMaxLength = 128;
			_colDeviceId.NumericPrecision = 0;
			_colDeviceId.IsNullable = true;
			_columns.Add(_colDeviceId);

			esColumnMetadata _colLicenseId = new esColumnMetadata("LicenseId", (int)4, typeof(System.String), esSystemType.String);
			_colLicenseId.PropertyName = "LicenseId";
			_colLicenseId.CharacterMaxLength = 64;
			_colLicenseId.NumericPrecision = 0;
			_colLicenseId.IsNullable = true;
			_columns.Add(_colLicenseId);

			esColumnMetadata _colProductId = new esColumnMetadata("ProductId", (int)5, typeof(System.String), esSystemType.String);
			_colProductId.PropertyName = "ProductId";
			_colProductId.CharacterMaxLength = 64;
			_colProductId.NumericPrecision = 0;
			_colProductId.IsNullable = true;
			_columns.Add(_colProductId);

			esColumnMetadata _colLicenseStatus = new esColumnMetadata("LicenseStatus", (int)6, typeof(System.String), esSystemType.String);
			_colLicenseStatus.PropertyName = "LicenseStatus";
			_colLicenseStatus.CharacterMaxLength = 32;
			_colLicenseStatus.NumericPrecision = 0;
			_colLicenseStatus.IsNullable = true;
			_columns.Add(_colLicenseStatus);

			esColumnMetadata _colMaintenanceEnd = new esColumnMetadata("MaintenanceEnd", (int)7, typeof(System.DateTime), esSystemType.DateTime);
			_colMaintenanceEnd.PropertyName = "MaintenanceEnd";
			_colMaintenanceEnd.NumericPrecision = 0;
			_colMaintenanceEnd.IsNullable = true;
			_columns.Add(_colMaintenanceEnd);

			esColumnMetadata _colMaintenanceOk = new esColumnMetadata("MaintenanceOk", (int)8, typeof(System.Boolean), esSystemType.Boolean);
			_colMaintenanceOk.PropertyName = "MaintenanceOk";
			_colMaintenanceOk.NumericPrecision = 0;
			_colMaintenanceOk.IsNullable = true;
			_columns.Add(_colMaintenanceOk);

			// `FeaturesJson` gets a much larger `CharacterMaxLength` than the other string
			// columns, which are capped at 1000 or less.
			esColumnMetadata _colFeaturesJson = new esColumnMetadata("FeaturesJson", (int)9, typeof(System.String), esSystemType.String);
			_colFeaturesJson.PropertyName = "FeaturesJson";
			_colFeaturesJson.CharacterMaxLength = 1073741823;
			_colFeaturesJson.NumericPrecision = 0;
			_colFeaturesJson.IsNullable = true;
			_columns.Add(_colFeaturesJson);

			esColumnMetadata _colLastPhoneHomeSuccessUtc = new esColumnMetadata("LastPhoneHomeSuccessUtc", (int)10, typeof(System.DateTime), esSystemType.DateTime);
			_colLastPhoneHomeSuccessUtc.PropertyName = "LastPhoneHomeSuccessUtc";
			_colLastPhoneHomeSuccessUtc.NumericPrecision = 0;
			_colLastPhoneHomeSuccessUtc.IsNullable = true;
			_columns.Add(_colLastPhoneHomeSuccessUtc);

			esColumnMetadata _colLastPhoneHomeFailureUtc = new esColumnMetadata("LastPhoneHomeFailureUtc", (int)11, typeof(System.DateTime), esSystemType.DateTime);
			_colLastPhoneHomeFailureUtc.PropertyName = "LastPhoneHomeFailureUtc";
			_colLastPhoneHomeFailureUtc.NumericPrecision = 0;
			_colLastPhoneHomeFailureUtc.IsNullable = true;
			_columns.Add(_colLastPhoneHomeFailureUtc);

			esColumnMetadata _colLastPhoneHomeFailureCode = new esColumnMetadata("LastPhoneHomeFailureCode", (int)12, typeof(System.String), esSystemType.String);
			_colLastPhoneHomeFailureCode.PropertyName = "LastPhoneHomeFailureCode";
			_colLastPhoneHomeFailureCode.CharacterMaxLength = 64;
			_colLastPhoneHomeFailureCode.NumericPrecision = 0;
			_colLastPhoneHomeFailureCode.IsNullable = true;
			_columns.Add(_colLastPhoneHomeFailureCode);

			esColumnMetadata _colRevId = new esColumnMetadata("RevId", (int)13, typeof(System.Int32), esSystemType.Int32);
			_colRevId.PropertyName = "RevId";
			_colRevId.NumericPrecision = 10;
			_colRevId.IsNullable = true;
			_columns.Add(_colRevId);

			// The only binary column. It maps to `Byte[]` here and to varbinary in `esDefault`.
			esColumnMetadata _colEntitlementHash = new esColumnMetadata("EntitlementHash", (int)14, typeof(System.Byte[]), esSystemType.ByteArray);
			_colEntitlementHash.PropertyName = "EntitlementHash";
			_colEntitlementHash.CharacterMaxLength = 32;
			_colEntitlementHash.NumericPrecision = 0;
			_colEntitlementHash.IsNullable = true;
			_columns.Add(_colEntitlementHash);

			esColumnMetadata _colLastEntitlementUpdatedUtc = new esColumnMetadata("LastEntitlementUpdatedUtc", (int)15, typeof(System.DateTime), esSystemType.DateTime);
			_colLastEntitlementUpdatedUtc.PropertyName = "LastEntitlementUpdatedUtc";
			_colLastEntitlementUpdatedUtc.NumericPrecision = 0;
			_colLastEntitlementUpdatedUtc.IsNullable = true;
			_columns.Add(_colLastEntitlementUpdatedUtc);

			esColumnMetadata _colTrialStartedUtc = new esColumnMetadata("TrialStartedUtc", (int)16, typeof(System.DateTime), esSystemType.DateTime);
			_colTrialStartedUtc.PropertyName = "TrialStartedUtc";
			_colTrialStartedUtc.NumericPrecision = 0;
			_colTrialStartedUtc.IsNullable = true;
			_columns.Add(_colTrialStartedUtc);

			esColumnMetadata _colLicenseStateSchemaVersion = new esColumnMetadata("LicenseStateSchemaVersion", (int)17, typeof(System.Int32), esSystemType.Int32);
			_colLicenseStateSchemaVersion.PropertyName = "LicenseStateSchemaVersion";
			_colLicenseStateSchemaVersion.NumericPrecision = 10;
			_colLicenseStateSchemaVersion.IsNullable = true;
			_columns.Add(_colLicenseStateSchemaVersion);

			esColumnMetadata _colEnforceMaintenance = new esColumnMetadata("EnforceMaintenance", (int)18, typeof(System.Boolean), esSystemType.Boolean);
			_colEnforceMaintenance.PropertyName = "EnforceMaintenance";
			_colEnforceMaintenance.NumericPrecision = 0;
			_colEnforceMaintenance.IsNullable = true;
			_columns.Add(_colEnforceMaintenance);

		}

		/// <summary>
		/// Returns the instance created during type initialization. Reading the static field first
		/// triggers the `_esDefault` initializer, so the result is already set.
		/// </summary>
		public static AdmLOAValidationMetadata Meta()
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

		/// <summary>
		/// Looks up the builder delegate registered under `mapName` and runs it. With "esDefault"
		/// this returns the cached provider metadata.
		/// </summary>
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			// A name that is not in the map makes the indexer throw `KeyNotFoundException`. The
			// null branch below applies only to a key stored with a null delegate.
			MapToMeta mapMethod = mapDelegates[mapName];

			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
		}

		/// <summary>
		/// Sets up the shared state in a fixed order: map, then instance, then delegate. The
		/// delegate is bound to `meta`, so the instance must exist before the delegate is created.
		/// Returns 0 only so it can serve as a static field initializer.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{

			// The lock and the null checks leave each shared field created only once, even if they
			// were already set.
			lock (typeof(AdmLOAValidationMetadata))
			{
				if(AdmLOAValidationMetadata.mapDelegates == null)
				{
					AdmLOAValidationMetadata.mapDelegates = new Dictionary<string, esMetadata.MapToMeta>();
				}
				
				if (AdmLOAValidationMetadata.meta == null)
				{
					AdmLOAValidationMetadata.meta = new AdmLOAValidationMetadata();
				}

				// Binds `esDefault` to the shared instance, so every caller of the delegate fills
				// and reads that instance's cache.
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				// Calling the delegate once here builds and caches the provider metadata eagerly,
				// so the first `GetProviderMetadata` call finds it ready.
				mapMethod("esDefault");

			}
			return 0;
		}

		/// <summary>
		/// Builds the provider metadata only when the cache has no entry for `mapName`. It always
		/// stores the result under and returns it from the "esDefault" key. With the only
		/// registered name, "esDefault", the check and the store use the same key, so later calls
		/// skip the rebuild.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!_providerMetadataMaps.ContainsKey(mapName)) {
			
			esProviderSpecificMetadata meta = new esProviderSpecificMetadata();

			
				// Each type map pairs the native SQL type with the .NET type, and must agree with
				// the `esSystemType` given to the same column in the constructor.
				meta.AddTypeMap("Id", new esTypeMap("int", "System.Int32"));
			
				meta.AddTypeMap("Version", new esTypeMap("int", "System.Int32"));
			
				meta.AddTypeMap("UserLicenseKey", new esTypeMap("nvarchar", "System.String"));
			
				meta.AddTypeMap("DeviceId", new esTypeMap("nvarchar", "System.String"));
			
				meta.AddTypeMap("LicenseId", new esTypeMap("nvarchar", "System.String"));
			
				meta.AddTypeMap("ProductId", new esTypeMap("nvarchar", "System.String"));
			
				meta.AddTypeMap("LicenseStatus", new esTypeMap("nvarchar", "System.String"));
			
				meta.AddTypeMap("MaintenanceEnd", new esTypeMap("datetime", "System.DateTime"));
			
				meta.AddTypeMap("MaintenanceOk", new esTypeMap("bit", "System.Boolean"));
			
				meta.AddTypeMap("FeaturesJson", new esTypeMap("nvarchar", "System.String"));
			
				meta.AddTypeMap("LastPhoneHomeSuccessUtc", new esTypeMap("datetime", "System.DateTime"));
			
				meta.AddTypeMap("LastPhoneHomeFailureUtc", new esTypeMap("datetime", "System.DateTime"));
			
				meta.AddTypeMap("LastPhoneHomeFailureCode", new esTypeMap("nvarchar", "System.String"));
			
				meta.AddTypeMap("RevId", new esTypeMap("int", "System.Int32"));
			
				meta.AddTypeMap("EntitlementHash", new esTypeMap("varbinary", "System.Byte[]"));
			
				meta.AddTypeMap("LastEntitlementUpdatedUtc", new esTypeMap("datetime", "System.DateTime"));
			
				meta.AddTypeMap("TrialStartedUtc", new esTypeMap("datetime", "System.DateTime"));
			
				meta.AddTypeMap("LicenseStateSchemaVersion", new esTypeMap("int", "System.Int32"));
			
				meta.AddTypeMap("EnforceMaintenance", new esTypeMap("bit", "System.Boolean"));
			

			// Source and Destination both name the admLOAValidation table, so reads and writes use
			// the same table.
			meta.Source = "admLOAValidation";
			meta.Destination = "admLOAValidation";
			
			// Names of the stored procedures used for insert, update, delete, load-all and
			// load-by-key when the connection uses stored procedure access.
			meta.spInsert = "proc_admLOAValidationInsert";
			meta.spUpdate = "proc_admLOAValidationUpdate";
			meta.spDelete = "proc_admLOAValidationDelete";
			meta.spLoadAll = "proc_admLOAValidationLoadAll";
			meta.spLoadByPrimaryKey = "proc_admLOAValidationLoadByPrimaryKey";
						
			// Caches the built metadata on this instance, so later calls return the same object.
			this._providerMetadataMaps["esDefault"] = meta;
			}
			return this._providerMetadataMaps["esDefault"];
		}

		/// <summary>
		/// The static initializer that runs the registration. It must come after the `meta` and
		/// `mapDelegates` declarations it fills.
		/// </summary>
		static private int _esDefault = AdmLOAValidationMetadata.RegisterDelegateesDefault();

		/// <summary>
		/// Database column names. Each of the 19 constants matches the name given to an
		/// `esColumnMetadata` in the constructor.
		/// </summary>
		public class ColumnNames
		{ 
			 public const string Id = "Id";
			 public const string Version = "Version";
			 public const string UserLicenseKey = "UserLicenseKey";
			 public const string DeviceId = "DeviceId";
			 public const string LicenseId = "LicenseId";
			 public const string ProductId = "ProductId";
			 public const string LicenseStatus = "LicenseStatus";
			 public const string MaintenanceEnd = "MaintenanceEnd";
			 public const string MaintenanceOk = "MaintenanceOk";
			 public const string FeaturesJson = "FeaturesJson";
			 public const string LastPhoneHomeSuccessUtc = "LastPhoneHomeSuccessUtc";
			 public const string LastPhoneHomeFailureUtc = "LastPhoneHomeFailureUtc";
			 public const string LastPhoneHomeFailureCode = "LastPhoneHomeFailureCode";
			 public const string RevId = "RevId";
			 public const string EntitlementHash = "EntitlementHash";
			 public const string LastEntitlementUpdatedUtc = "LastEntitlementUpdatedUtc";
			 public const string TrialStartedUtc = "TrialStartedUtc";
			 public const string LicenseStateSchemaVersion = "LicenseStateSchemaVersion";
			 public const string EnforceMaintenance = "EnforceMaintenance";
		}

		/// <summary>
		/// Entity property names. Here each one equals its column name, as set through
		/// `PropertyName` in the constructor.
		/// </summary>
		public class PropertyNames
		{ 
			 public const string Id = "Id";
			 public const string Version = "Version";
			 public const string UserLicenseKey = "UserLicenseKey";
			 public const string DeviceId = "DeviceId";
			 public const string LicenseId = "LicenseId";
			 public const string ProductId = "ProductId";
			 public const string LicenseStatus = "LicenseStatus";
			 public const string MaintenanceEnd = "MaintenanceEnd";
			 public const string MaintenanceOk = "MaintenanceOk";
			 public const string FeaturesJson = "FeaturesJson";
			 public const string LastPhoneHomeSuccessUtc = "LastPhoneHomeSuccessUtc";
			 public const string LastPhoneHomeFailureUtc = "LastPhoneHomeFailureUtc";
			 public const string LastPhoneHomeFailureCode = "LastPhoneHomeFailureCode";
			 public const string RevId = "RevId";
			 public const string EntitlementHash = "EntitlementHash";
			 public const string LastEntitlementUpdatedUtc = "LastEntitlementUpdatedUtc";
			 public const string TrialStartedUtc = "TrialStartedUtc";
			 public const string LicenseStateSchemaVersion = "LicenseStateSchemaVersion";
			 public const string EnforceMaintenance = "EnforceMaintenance";
		}
	}
}
