/*
 * Describes the User table to EntitySpaces. esUserQuery exposes one typed query item per column
 * for building dynamic queries. UserMetadata holds the column list, the column-name and
 * property-name constants, and a SQL Server type map with the table and stored procedure names.
 * Query items, column entries and type maps are all keyed by the ColumnNames strings, so these
 * lists must stay in step. UserMetadata is a singleton created during type initialization: the
 * static _esDefault initializer calls RegisterDelegateesDefault, which builds the instance,
 * registers the esDefault map delegate and runs it once so the provider map is already cached.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{	
	#region esUserQuery
	
	[Serializable]	
	public abstract class esUserQuery : esDynamicQuery
	{
		/// <summary>
		/// Ties every query built from this class to the UserMetadata singleton, which supplies the
		/// column list and the provider map.
		/// </summary>
		override protected IMetadata Meta
		{
			get { return UserMetadata.Meta(); }
		}
		
		/// <summary>
		/// Each property returns a new esQueryItem bound to this query, the ColumnNames string and
		/// an esSystemType, so a comparison such as query.Id == id becomes a condition on that
		/// column. The type given here should match the esColumnMetadata entry that UserMetadata
		/// builds for the same column.
		/// </summary>
		public esQueryItem Id
		{
			get { return new esQueryItem(this, UserMetadata.ColumnNames.Id, esSystemType.Guid); }
		}
		
		public esQueryItem UserName
		{
			get { return new esQueryItem(this, UserMetadata.ColumnNames.UserName, esSystemType.String); }
		}
		
		public esQueryItem UserPass
		{
			get { return new esQueryItem(this, UserMetadata.ColumnNames.UserPass, esSystemType.String); }
		}
		
		public esQueryItem FirstName
		{
			get { return new esQueryItem(this, UserMetadata.ColumnNames.FirstName, esSystemType.String); }
		}
		
		public esQueryItem LastName
		{
			get { return new esQueryItem(this, UserMetadata.ColumnNames.LastName, esSystemType.String); }
		}
		
		public esQueryItem Email
		{
			get { return new esQueryItem(this, UserMetadata.ColumnNames.Email, esSystemType.String); }
		}
		
		public esQueryItem CreatedUtc
		{
			get { return new esQueryItem(this, UserMetadata.ColumnNames.CreatedUtc, esSystemType.DateTime); }
		}
		
		public esQueryItem Disabled
		{
			get { return new esQueryItem(this, UserMetadata.ColumnNames.Disabled, esSystemType.Boolean); }
		}
		
		public esQueryItem AllowUpdateProfile
		{
			get { return new esQueryItem(this, UserMetadata.ColumnNames.AllowUpdateProfile, esSystemType.Boolean); }
		}
		
		public esQueryItem AllowChangePassword
		{
			get { return new esQueryItem(this, UserMetadata.ColumnNames.AllowChangePassword, esSystemType.Boolean); }
		}
		
		public esQueryItem ActiveDirectoryId
		{
			get { return new esQueryItem(this, UserMetadata.ColumnNames.ActiveDirectoryId, esSystemType.Guid); }
		}
		
		public esQueryItem ActiveDirectoryDomainId
		{
			get { return new esQueryItem(this, UserMetadata.ColumnNames.ActiveDirectoryDomainId, esSystemType.Guid); }
		}
		
		public esQueryItem DomainUserName
		{
			get { return new esQueryItem(this, UserMetadata.ColumnNames.DomainUserName, esSystemType.String); }
		}
		
		public esQueryItem DisableAPSelect
		{
			get { return new esQueryItem(this, UserMetadata.ColumnNames.DisableAPSelect, esSystemType.Boolean); }
		}
		
		public esQueryItem DisableAPSelectSortColumn
		{
			get { return new esQueryItem(this, UserMetadata.ColumnNames.DisableAPSelectSortColumn, esSystemType.String); }
		}
		
		public esQueryItem Guest
		{
			get { return new esQueryItem(this, UserMetadata.ColumnNames.Guest, esSystemType.Boolean); }
		}
		
		/// <summary>
		/// ColumnNames.Pin is "PIN", the database column name, not the property name "Pin".
		/// </summary>
		public esQueryItem Pin
		{
			get { return new esQueryItem(this, UserMetadata.ColumnNames.Pin, esSystemType.String); }
		}
		
		public esQueryItem FailedLoginAttempts
		{
			get { return new esQueryItem(this, UserMetadata.ColumnNames.FailedLoginAttempts, esSystemType.Int32); }
		}

		public esQueryItem PasswordModifiedUtc
		{
			get { return new esQueryItem(this, UserMetadata.ColumnNames.PasswordModifiedUtc, esSystemType.DateTime); }
		}

		public esQueryItem MfaEnabled
		{
			get { return new esQueryItem(this, UserMetadata.ColumnNames.MfaEnabled, esSystemType.Boolean); }
		}

		public esQueryItem MfaSecret
		{
			get { return new esQueryItem(this, UserMetadata.ColumnNames.MfaSecret, esSystemType.String); }
		}

		public esQueryItem MfaRecoveryCodes
		{
			get { return new esQueryItem(this, UserMetadata.ColumnNames.MfaRecoveryCodes, esSystemType.String); }
		}

		public esQueryItem MfaEnabledUtc
		{
			get { return new esQueryItem(this, UserMetadata.ColumnNames.MfaEnabledUtc, esSystemType.DateTime); }
		}

	}
	
	#endregion
	
	#region UserMetadata

	/// <summary>
	/// Metadata for the User table, reached only through the static Meta() accessor; the protected
	/// constructor means RegisterDelegateesDefault is the only code here that creates an instance.
	/// </summary>
	[Serializable]
	public class UserMetadata : esMetadata, IMetadata
	{
		/// <summary>
		/// The singleton instance; it stays null until RegisterDelegateesDefault creates it.
		/// </summary>
		static private UserMetadata meta;
		/// <summary>
		/// Maps a provider map name to the delegate that builds or returns its
		/// esProviderSpecificMetadata; only "esDefault" is added in this class.
		/// </summary>
		static protected Dictionary<string, MapToMeta> mapDelegates;

		#region Protected Constructor
	
		/// <summary>
		/// Builds 23 column entries whose ordinals run 0 to 22 in table order, and the later type
		/// map must name the same columns.
		/// </summary>
		protected UserMetadata()
		{
			_columns =  new esColumnMetadataCollection();
			esColumnMetadata c;

			// The primary key, with the database default newid() recorded as its default.
			c = new esColumnMetadata(ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = PropertyNames.Id;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "(newid())";
			_columns.Add(c);
			
			// String columns with the default ('') are marked as defaulted rather than nullable,
			// so an omitted value takes the database's empty string and not NULL.
			c = new esColumnMetadata(ColumnNames.UserName, 1, typeof(System.String), esSystemType.String);
			c.PropertyName = PropertyNames.UserName;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "('')";
			_columns.Add(c);
			
			c = new esColumnMetadata(ColumnNames.UserPass, 2, typeof(System.String), esSystemType.String);
			c.PropertyName = PropertyNames.UserPass;
			c.CharacterMaxLength = 256;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "('')";
			_columns.Add(c);
			
			c = new esColumnMetadata(ColumnNames.FirstName, 3, typeof(System.String), esSystemType.String);
			c.PropertyName = PropertyNames.FirstName;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "('')";
			_columns.Add(c);
			
			c = new esColumnMetadata(ColumnNames.LastName, 4, typeof(System.String), esSystemType.String);
			c.PropertyName = PropertyNames.LastName;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "('')";
			_columns.Add(c);
			
			c = new esColumnMetadata(ColumnNames.Email, 5, typeof(System.String), esSystemType.String);
			c.PropertyName = PropertyNames.Email;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "('')";
			_columns.Add(c);
			
			c = new esColumnMetadata(ColumnNames.CreatedUtc, 6, typeof(System.DateTime), esSystemType.DateTime);
			c.PropertyName = PropertyNames.CreatedUtc;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "(getutcdate())";
			_columns.Add(c);
			
			c = new esColumnMetadata(ColumnNames.Disabled, 7, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = PropertyNames.Disabled;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "((0))";
			_columns.Add(c);
			
			c = new esColumnMetadata(ColumnNames.AllowUpdateProfile, 8, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = PropertyNames.AllowUpdateProfile;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "((0))";
			_columns.Add(c);
			
			c = new esColumnMetadata(ColumnNames.AllowChangePassword, 9, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = PropertyNames.AllowChangePassword;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "((0))";
			_columns.Add(c);
			
			// Both Active Directory ids are nullable and have no default.
			c = new esColumnMetadata(ColumnNames.ActiveDirectoryId, 10, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = PropertyNames.ActiveDirectoryId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
			
			c = new esColumnMetadata(ColumnNames.ActiveDirectoryDomainId, 11, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = PropertyNames.ActiveDirectoryDomainId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
			
			c = new esColumnMetadata(ColumnNames.DomainUserName, 12, typeof(System.String), esSystemType.String);
			c.PropertyName = PropertyNames.DomainUserName;
			c.CharacterMaxLength = 180;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "('')";
			_columns.Add(c);
			
			c = new esColumnMetadata(ColumnNames.DisableAPSelect, 13, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = PropertyNames.DisableAPSelect;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "((0))";
			_columns.Add(c);
			
			c = new esColumnMetadata(ColumnNames.DisableAPSelectSortColumn, 14, typeof(System.String), esSystemType.String);
			c.PropertyName = PropertyNames.DisableAPSelectSortColumn;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "('')";
			_columns.Add(c);
			
			c = new esColumnMetadata(ColumnNames.Guest, 15, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = PropertyNames.Guest;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "((0))";
			_columns.Add(c);
			
			// Nullable with a maximum length of 255; its metadata column name is "PIN" while the
			// property name is "Pin".
			c = new esColumnMetadata(ColumnNames.Pin, 16, typeof(System.String), esSystemType.String);
			c.PropertyName = PropertyNames.Pin;
			c.CharacterMaxLength = 255;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
			
			// Not marked nullable and given no default, unlike most columns above;
			// NumericPrecision 10 matches a 32-bit int.
			c = new esColumnMetadata(ColumnNames.FailedLoginAttempts, 17, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = PropertyNames.FailedLoginAttempts;
			c.NumericPrecision = 10;
			_columns.Add(c);

			// Also neither nullable nor defaulted, while MfaEnabledUtc further down is nullable.
			c = new esColumnMetadata(ColumnNames.PasswordModifiedUtc, 18, typeof(System.DateTime), esSystemType.DateTime);
			c.PropertyName = PropertyNames.PasswordModifiedUtc;
			c.NumericPrecision = 0;
			_columns.Add(c);

			c = new esColumnMetadata(ColumnNames.MfaEnabled, 19, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = PropertyNames.MfaEnabled;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "((0))";
			_columns.Add(c);

			c = new esColumnMetadata(ColumnNames.MfaSecret, 20, typeof(System.String), esSystemType.String);
			c.PropertyName = PropertyNames.MfaSecret;
			c.CharacterMaxLength = 512;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata(ColumnNames.MfaRecoveryCodes, 21, typeof(System.String), esSystemType.String);
			c.PropertyName = PropertyNames.MfaRecoveryCodes;
			c.CharacterMaxLength = 1073741823;  // max for nvarchar(max)
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata(ColumnNames.MfaEnabledUtc, 22, typeof(System.DateTime), esSystemType.DateTime);
			c.PropertyName = PropertyNames.MfaEnabledUtc;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

		}
		
		#endregion
	
		/// <summary>
		/// Returns the instance built by RegisterDelegateesDefault and creates nothing itself.
		/// </summary>
		static public UserMetadata Meta()
		{
			return meta;
		}	
	

		public Guid DataID
		{
			get { return base._dataID; }
		}

		/// <summary>
		/// Always false, so only the single "esDefault" provider map is used.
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
		/// Database column names, used as keys for esColumnMetadata and for the type map; every
		/// value equals the PropertyNames value except Pin, which is "PIN" here.
		/// </summary>
		public class ColumnNames
		{ 
			public const string Id = "Id";
			public const string UserName = "UserName";
			public const string UserPass = "UserPass";
			public const string FirstName = "FirstName";
			public const string LastName = "LastName";
			public const string Email = "Email";
			public const string CreatedUtc = "CreatedUtc";
			public const string Disabled = "Disabled";
			public const string AllowUpdateProfile = "AllowUpdateProfile";
			public const string AllowChangePassword = "AllowChangePassword";
			public const string ActiveDirectoryId = "ActiveDirectoryId";
			public const string ActiveDirectoryDomainId = "ActiveDirectoryDomainId";
			public const string DomainUserName = "DomainUserName";
			public const string DisableAPSelect = "DisableAPSelect";
			public const string DisableAPSelectSortColumn = "DisableAPSelectSortColumn";
			public const string Guest = "Guest";
			public const string Pin = "PIN";
			public const string FailedLoginAttempts = "FailedLoginAttempts";
			public const string PasswordModifiedUtc = "PasswordModifiedUtc";
			public const string MfaEnabled = "MfaEnabled";
			public const string MfaSecret = "MfaSecret";
			public const string MfaRecoveryCodes = "MfaRecoveryCodes";
			public const string MfaEnabledUtc = "MfaEnabledUtc";
		}
		#endregion	
		
		#region PropertyNames
		/// <summary>
		/// Property names on the entity, looked up through FindByPropertyName when properties are
		/// set by name.
		/// </summary>
		public class PropertyNames
		{ 
			public const string Id = "Id";
			public const string UserName = "UserName";
			public const string UserPass = "UserPass";
			public const string FirstName = "FirstName";
			public const string LastName = "LastName";
			public const string Email = "Email";
			public const string CreatedUtc = "CreatedUtc";
			public const string Disabled = "Disabled";
			public const string AllowUpdateProfile = "AllowUpdateProfile";
			public const string AllowChangePassword = "AllowChangePassword";
			public const string ActiveDirectoryId = "ActiveDirectoryId";
			public const string ActiveDirectoryDomainId = "ActiveDirectoryDomainId";
			public const string DomainUserName = "DomainUserName";
			public const string DisableAPSelect = "DisableAPSelect";
			public const string DisableAPSelectSortColumn = "DisableAPSelectSortColumn";
			public const string Guest = "Guest";
			public const string Pin = "Pin";
			public const string FailedLoginAttempts = "FailedLoginAttempts";
			public const string PasswordModifiedUtc = "PasswordModifiedUtc";
			public const string MfaEnabled = "MfaEnabled";
			public const string MfaSecret = "MfaSecret";
			public const string MfaRecoveryCodes = "MfaRecoveryCodes";
			public const string MfaEnabledUtc = "MfaEnabledUtc";
		}
		#endregion	
		
		/// <summary>
		/// Uses the Dictionary indexer, so mapName must already be registered, and "esDefault" is
		/// the only name added here. The stored delegate then returns the cached map.
		/// </summary>
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			MapToMeta mapDelegate = mapDelegates[mapName];
		
			if (mapDelegate != null)
				return mapDelegate(mapName);
			else
				return null;
		}
		
		#region MAP esDefault
		
		/// <summary>
		/// Creates the dictionary and the singleton if they are missing, then registers and runs
		/// the esDefault delegate. Dictionary.Add throws ArgumentException if "esDefault" is
		/// already present, so this must run only once; its only caller here is the _esDefault
		/// field initializer.
		/// </summary>
		private static int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(UserMetadata))
			{
                if(UserMetadata.mapDelegates == null)
                {
                    UserMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
                }

                if (UserMetadata.meta == null)
                {
                    UserMetadata.meta = new UserMetadata();
                }

				// The delegate is bound to the singleton's instance method, so the map it builds
				// is cached on the singleton's _providerMetadataMaps.
				MapToMeta mapDelegate = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapDelegate);
				// Calling the delegate at once fills the cache during registration, before
				// GetProviderMetadata is first used.
				mapDelegate("esDefault");
			}

			return 0;
		}
		
		/// <summary>
		/// Builds the provider map on the first call and stores it under "esDefault"; later calls
		/// find it in _providerMetadataMaps and return the same object.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
			
				// Type maps are keyed by database column name, which is why the PIN entry below
				// uses the upper-case name.
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("UserName", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("UserPass", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("FirstName", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("LastName", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("Email", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("CreatedUtc", new esTypeMap("datetime", "System.DateTime"));
				meta.AddTypeMap("Disabled", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("AllowUpdateProfile", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("AllowChangePassword", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("ActiveDirectoryId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("ActiveDirectoryDomainId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("DomainUserName", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("DisableAPSelect", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("DisableAPSelectSortColumn", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("Guest", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("PIN", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("FailedLoginAttempts", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("PasswordModifiedUtc", new esTypeMap("datetime", "System.DateTime"));
				meta.AddTypeMap("MfaEnabled", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("MfaSecret", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("MfaRecoveryCodes", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("MfaEnabledUtc", new esTypeMap("datetime", "System.DateTime"));
				
				// Reads and writes go to the same table, User.
				meta.Source = "User";
				meta.Destination = "User";
				
				// Stored procedure names used when the connection works through stored procedures
				// instead of generated SQL.
				meta.spInsert = "proc_UserInsert";				
				meta.spUpdate = "proc_UserUpdate";		
				meta.spDelete = "proc_UserDelete";
				meta.spLoadAll = "proc_UserLoadAll";
				meta.spLoadByPrimaryKey = "proc_UserLoadByPrimaryKey";
				
	
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}
		
		#endregion

		/// <summary>
		/// The returned 0 is not used. The initializer exists so that registration runs as part of
		/// type initialization, and meta and mapDelegates have no initializers of their own, so
		/// they start null and are filled inside the call.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();		

	}

	#endregion
	
}
