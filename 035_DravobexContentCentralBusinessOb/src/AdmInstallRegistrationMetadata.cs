/*
 * Describes the AdmInstallRegistration table to the EntitySpaces runtime: eight columns with their
 * ordinals, CLR types, lengths, key and nullability flags, plus a provider map naming the source
 * table, its database types and its insert, update, delete and load procedures. A single shared
 * instance is built during type initialization, when the _esDefault field initializer runs
 * RegisterDelegateesDefault. That method creates the instance, registers the esDefault map builder
 * and calls it once so the map is cached. Callers reach the instance through Meta() and then read
 * Columns or call GetProviderMetadata.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class AdmInstallRegistrationMetadata : esMetadata, IMetadata
	{
	
	#region AdmInstallRegistrationMetadata Method Delegates

/// <summary>
/// Its initializer is what runs RegisterDelegateesDefault during type initialization, so the shared
/// instance exists before Meta() is first called.
/// </summary>
private static int _esDefault = RegisterDelegateesDefault();
#endregion

		/// <summary>
		/// Protected, so outside code cannot create instances directly; RegisterDelegateesDefault
		/// builds the shared one. Columns are added in ordinal order 0 through 7, reusing c for
		/// each.
		/// </summary>
		protected AdmInstallRegistrationMetadata()
		{
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;

			c = new esColumnMetadata(AdmInstallRegistrationMetadata.ColumnNames.Id, 0, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = AdmInstallRegistrationMetadata.PropertyNames.Id;
			// Id is the only primary-key column and is flagged auto-increment, so its value comes
			// from the database on insert.
			c.IsInPrimaryKey = true;
			c.IsAutoIncrement = true;
			// Precision 10 matches the ten decimal digits of the largest Int32, 2147483647.
			c.NumericPrecision = 10;
			_columns.Add(c);

			c = new esColumnMetadata(AdmInstallRegistrationMetadata.ColumnNames.DeviceId, 1, typeof(System.String), esSystemType.String);
			c.PropertyName = AdmInstallRegistrationMetadata.PropertyNames.DeviceId;
			// Lengths are character counts for the nvarchar columns mapped in esDefault, e.g. 128
			// for DeviceId and 200 for CompanyName.
			c.CharacterMaxLength = 128;
			c.NumericPrecision = 0;
			_columns.Add(c);

			c = new esColumnMetadata(AdmInstallRegistrationMetadata.ColumnNames.CompanyName, 2, typeof(System.String), esSystemType.String);
			c.PropertyName = AdmInstallRegistrationMetadata.PropertyNames.CompanyName;
			c.CharacterMaxLength = 200;
			c.NumericPrecision = 0;
			_columns.Add(c);

			c = new esColumnMetadata(AdmInstallRegistrationMetadata.ColumnNames.ContactEmail, 3, typeof(System.String), esSystemType.String);
			c.PropertyName = AdmInstallRegistrationMetadata.PropertyNames.ContactEmail;
			c.CharacterMaxLength = 200;
			c.NumericPrecision = 0;
			_columns.Add(c);

			c = new esColumnMetadata(AdmInstallRegistrationMetadata.ColumnNames.ContactPhone, 4, typeof(System.String), esSystemType.String);
			c.PropertyName = AdmInstallRegistrationMetadata.PropertyNames.ContactPhone;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			// Only ContactPhone, SyncedToPhoneHomeUtc and InstallId are flagged nullable; the
			// other columns leave IsNullable unset.
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata(AdmInstallRegistrationMetadata.ColumnNames.CapturedAtUtc, 5, typeof(System.DateTime), esSystemType.DateTime);
			c.PropertyName = AdmInstallRegistrationMetadata.PropertyNames.CapturedAtUtc;
			c.NumericPrecision = 0;
			_columns.Add(c);

			c = new esColumnMetadata(AdmInstallRegistrationMetadata.ColumnNames.SyncedToPhoneHomeUtc, 6, typeof(System.DateTime), esSystemType.DateTime);
			c.PropertyName = AdmInstallRegistrationMetadata.PropertyNames.SyncedToPhoneHomeUtc;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata(AdmInstallRegistrationMetadata.ColumnNames.InstallId, 7, typeof(System.String), esSystemType.String);
			c.PropertyName = AdmInstallRegistrationMetadata.PropertyNames.InstallId;
			c.CharacterMaxLength = 128;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
		}
	
		#region ColumnNames
		/// <summary>
		/// Column names used as lookup keys throughout; each value equals its PropertyNames
		/// counterpart, so the two sets are interchangeable for this table.
		/// </summary>
		public class ColumnNames
		{ 
			public const string Id = "Id";
			public const string DeviceId = "DeviceId";
			public const string CompanyName = "CompanyName";
			public const string ContactEmail = "ContactEmail";
			public const string ContactPhone = "ContactPhone";
			public const string CapturedAtUtc = "CapturedAtUtc";
			public const string SyncedToPhoneHomeUtc = "SyncedToPhoneHomeUtc";
			public const string InstallId = "InstallId";
		}
		#endregion	
	
		#region PropertyNames
		public class PropertyNames
		{ 
			public const string Id = "Id";
			public const string DeviceId = "DeviceId";
			public const string CompanyName = "CompanyName";
			public const string ContactEmail = "ContactEmail";
			public const string ContactPhone = "ContactPhone";
			public const string CapturedAtUtc = "CapturedAtUtc";
			public const string SyncedToPhoneHomeUtc = "SyncedToPhoneHomeUtc";
			public const string InstallId = "InstallId";
		}
		#endregion	

		/// <summary>
		/// Returns the instance built by RegisterDelegateesDefault during type initialization.
		/// </summary>
		static public AdmInstallRegistrationMetadata Meta()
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
		/// Runs the builder registered under mapName; the dictionary indexer raises
		/// KeyNotFoundException for an unregistered name, and only "esDefault" is registered here.
		/// </summary>
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			MapToMeta mapDelegate = mapDelegates[mapName];

			if (mapDelegate != null)
				return mapDelegate(mapName);
			else
				return null;
		}
		
		
		
		#region esDefault
		private static int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(AdmInstallRegistrationMetadata))
			{
                // The null checks keep an existing dictionary or instance rather than replacing
                // it.
                if(AdmInstallRegistrationMetadata.mapDelegates == null)
                {
					AdmInstallRegistrationMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
                }
				
				if(AdmInstallRegistrationMetadata.meta == null)
				{
					AdmInstallRegistrationMetadata.meta = new AdmInstallRegistrationMetadata();
				}
				
				MapToMeta mapDelegate = new MapToMeta(meta.esDefault);
				// Dictionary.Add throws on a duplicate key, so this registration can happen only
				// once per type.
				mapDelegates.Add("esDefault", mapDelegate);
				// Calling the builder right away fills _providerMetadataMaps, so later lookups get
				// the cached map.
				mapDelegate("esDefault");
			}
			return 0;
		}
	
		private esProviderSpecificMetadata esDefault(string mapName)
		{		
			// Builds the map on first call only; later calls return the same stored object.
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();

				// Each type map pairs a database type with the CLR type from the column list, e.g.
				// Id is int in the database and System.Int32 in code.
				meta.AddTypeMap("Id", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("DeviceId", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("CompanyName", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("ContactEmail", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("ContactPhone", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("CapturedAtUtc", new esTypeMap("datetime", "System.DateTime"));
				meta.AddTypeMap("SyncedToPhoneHomeUtc", new esTypeMap("datetime", "System.DateTime"));
				meta.AddTypeMap("InstallId", new esTypeMap("nvarchar", "System.String"));			
				
				
				meta.Source = "AdmInstallRegistration";
				meta.Destination = "AdmInstallRegistration";
				
				// Procedure names for the stored-procedure access mode, the alternative to dynamic
				// SQL chosen in LoadByPrimaryKey.
				meta.spInsert = "proc_AdmInstallRegistrationInsert";				
				meta.spUpdate = "proc_AdmInstallRegistrationUpdate";		
				meta.spDelete = "proc_AdmInstallRegistrationDelete";
				meta.spLoadAll = "proc_AdmInstallRegistrationLoadAll";
				meta.spLoadByPrimaryKey = "proc_AdmInstallRegistrationLoadByPrimaryKey";
				

				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}
		#endregion

		/// <summary>
		/// These fields have no initializers; static initializers run in textual order, so one
		/// added here would run after _esDefault's and overwrite what RegisterDelegateesDefault
		/// set.
		/// </summary>
		static private AdmInstallRegistrationMetadata meta;
		static protected Dictionary<string, MapToMeta> mapDelegates;
	}
}
