/*
 * Describes the login-session table to the EntitySpaces framework: its eight columns, their .NET
 * and SQL Server types, database defaults, table name and stored procedure names. A single shared
 * instance is built during type initialization, when the _esDefault field initializer calls
 * RegisterDelegateesDefault. That call creates the delegate dictionary and the instance, registers
 * esDefault under "esDefault", and invokes it once so the provider map exists before any lookup.
 * Afterwards Meta() hands out the shared instance, and GetProviderMetadata finds the provider map
 * through the registered delegate.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class LoginSessionMetadata : esMetadata, IMetadata
	{
		#region Class MultiProviderMode Methods
		
		/// <summary>
		/// Shared instance returned by Meta(); it is created only inside RegisterDelegateesDefault.
		/// </summary>
		static LoginSessionMetadata meta;
		/// <summary>
		/// Maps a provider map name to the method that builds its provider-specific metadata;
		/// "esDefault" is the one name registered here.
		/// </summary>
		protected static Dictionary<string, esMetadata.MapToMeta> mapDelegates;
		#endregion

		/// <summary>
		/// Protected, so the instance comes from RegisterDelegateesDefault. Each column's ordinal
		/// (0 to 7) matches its position in _columns. HasDefault with Default tells the framework
		/// that the database fills in a value from the given SQL Server expression when none is
		/// supplied.
		/// </summary>
		protected LoginSessionMetadata()
		{
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;
			// Id is the single primary key column, and newid() generates it on insert.
			c = new esColumnMetadata("Id", 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "Id";
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(newid())";
			_columns.Add(c);
			
			// UserId is the one column without a database default.
			c = new esColumnMetadata("UserId", 1, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "UserId";
			c.NumericPrecision = 0;
			_columns.Add(c);
			
			// IPAddress and AspNetSessionId are both capped at 50 characters and both default to
			// an empty string in the database.
			c = new esColumnMetadata("IPAddress", 2, typeof(System.String), esSystemType.String);
			c.PropertyName = "IPAddress";
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
			
			c = new esColumnMetadata("AspNetSessionId", 3, typeof(System.String), esSystemType.String);
			c.PropertyName = "AspNetSessionId";
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
			
			// Both timestamps default to getutcdate(), so values the database fills in are in UTC.
			c = new esColumnMetadata("LoginUtc", 4, typeof(System.DateTime), esSystemType.DateTime);
			c.PropertyName = "LoginUtc";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(getutcdate())";
			_columns.Add(c);
			
			c = new esColumnMetadata("LastAccessedUtc", 5, typeof(System.DateTime), esSystemType.DateTime);
			c.PropertyName = "LastAccessedUtc";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(getutcdate())";
			_columns.Add(c);
			
			// Both flags default to 0, which reads back as false.
			c = new esColumnMetadata("IsProcessingPage", 6, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "IsProcessingPage";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
			
			c = new esColumnMetadata("IsLoggedOutForOverLimit", 7, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "IsLoggedOutForOverLimit";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
		}
		
		/// <summary>
		/// Reading meta here requires the static initializer of _esDefault to have run, so the
		/// instance is already built when this returns.
		/// </summary>
		public static LoginSessionMetadata Meta()
		{
			return meta;
		}
		
	#region IMetadata Members
	
		public Guid DataID
		{
			get { return _dataID; }
		}
		
		public bool MultiProviderMode
		{
			get { return false; }
		}
		
		public esColumnMetadataCollection  Columns 
		{
			get { return _columns; }
		}
		
	#endregion
		/// <summary>
		/// "esDefault" is the only registered name; any other name makes the dictionary indexer
		/// throw KeyNotFoundException.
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
		/// Runs from the _esDefault static field initializer. The lock on the type object
		/// serializes setup. Invoking the delegate at the end builds the provider map right away. A
		/// second call would make Add throw ArgumentException for the duplicate key.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
            // This is only executed once per the life of the application
			lock (typeof(LoginSessionMetadata))
			{
                if (LoginSessionMetadata.mapDelegates == null)
                {
                    LoginSessionMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
                }
                
                if (LoginSessionMetadata.meta == null)
                {
                    LoginSessionMetadata.meta = new LoginSessionMetadata();
                }
                
                MapToMeta mapMethod = new MapToMeta(meta.esDefault);
                mapDelegates.Add("esDefault", mapMethod);
                mapMethod("esDefault");
            }
			return 0;
		}		
		
		/// <summary>
		/// On first call, builds the SQL Server type map, table names and stored procedure names
		/// and caches them in _providerMetadataMaps. Later calls return the cached object.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				
			
				
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));			
				meta.AddTypeMap("UserId", new esTypeMap("uniqueidentifier", "System.Guid"));			
				meta.AddTypeMap("IPAddress", new esTypeMap("nvarchar", "System.String"));			
				meta.AddTypeMap("AspNetSessionId", new esTypeMap("nvarchar", "System.String"));			
				meta.AddTypeMap("LoginUtc", new esTypeMap("datetime", "System.DateTime"));			
				meta.AddTypeMap("LastAccessedUtc", new esTypeMap("datetime", "System.DateTime"));			
				meta.AddTypeMap("IsProcessingPage", new esTypeMap("bit", "System.Boolean"));			
				meta.AddTypeMap("IsLoggedOutForOverLimit", new esTypeMap("bit", "System.Boolean"));			
				
				
				
				// Source is the table read from and Destination the table written to; both are
				// LoginSession here.
				meta.Source = "LoginSession";
				meta.Destination = "LoginSession";
				
				// These procedure names are used when the connection works through stored
				// procedures rather than dynamic SQL.
				meta.spInsert = "proc_LoginSessionInsert";				
				meta.spUpdate = "proc_LoginSessionUpdate";		
				meta.spDelete = "proc_LoginSessionDelete";
				meta.spLoadAll = "proc_LoginSessionLoadAll";
				meta.spLoadByPrimaryKey = "proc_LoginSessionLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}
		
		#endregion		
		
		/// <summary>
		/// The field exists for the side effect of the call during type initialization; the
		/// returned 0 is simply what it stores.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();

		/// <summary>
		/// Database column names; they are identical to PropertyNames for this table.
		/// </summary>
		public class ColumnNames
		{
			public const string Id = "Id";
			public const string UserId = "UserId";
			public const string IPAddress = "IPAddress";
			public const string AspNetSessionId = "AspNetSessionId";
			public const string LoginUtc = "LoginUtc";
			public const string LastAccessedUtc = "LastAccessedUtc";
			public const string IsProcessingPage = "IsProcessingPage";
			public const string IsLoggedOutForOverLimit = "IsLoggedOutForOverLimit";
		}

		public class PropertyNames
		{
			public const string Id = "Id";
			public const string UserId = "UserId";
			public const string IPAddress = "IPAddress";
			public const string AspNetSessionId = "AspNetSessionId";
			public const string LoginUtc = "LoginUtc";
			public const string LastAccessedUtc = "LastAccessedUtc";
			public const string IsProcessingPage = "IsProcessingPage";
			public const string IsLoggedOutForOverLimit = "IsLoggedOutForOverLimit";
		}
	}
}
