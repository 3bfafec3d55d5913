/*
 * Describes the LogEntry table to EntitySpaces. The constructor lists 17 columns, each with its
 * ordinal, CLR type, length, default and nullability. A provider map named "esDefault" adds the
 * SQL type names, the source and destination table and the stored procedure names. One instance is
 * built during type initialization, when the static field _esDefault calls
 * RegisterDelegateesDefault. That method creates the shared delegate dictionary and the singleton,
 * registers esDefault under "esDefault" and calls it once, so the provider map is cached before
 * any lookup; Meta hands out the singleton and GetProviderMetadata reaches maps through the
 * registered delegates.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
namespace Dravobex.ContentCentral.BusinessObjects
{
[Serializable]
public class LogEntryMetadata : esMetadata, IMetadata
{
	/// <summary>
	/// Only RegisterDelegateesDefault creates an instance, so one column collection exists per
	/// application. The second constructor argument of each column is its ordinal, and the ordinals
	/// run 0 to 16 in the same order as the Add calls.
	/// </summary>
	protected LogEntryMetadata()
	{
		_columns = new esColumnMetadataCollection();
		esColumnMetadata c;

		// The Id key defaults to the SQL Server expression newid(), so the database can produce
		// the GUID when none is supplied.
		c = new esColumnMetadata("Id", 0, typeof(System.Guid), esSystemType.Guid);
		c.PropertyName = "Id";
		c.IsInPrimaryKey = true;
		c.NumericPrecision = 0;
		c.HasDefault = true;
		c.Default = "(newid())";
			
		_columns.Add(c);

		// CreatedUtc defaults to getutcdate(), the server's current UTC time.
		c = new esColumnMetadata("CreatedUtc", 1, typeof(System.DateTime), esSystemType.DateTime);
		c.PropertyName = "CreatedUtc";
		c.NumericPrecision = 0;
		c.HasDefault = true;
		c.Default = "(getutcdate())";
			
		_columns.Add(c);

		// UserId has neither a default nor IsNullable set.
		c = new esColumnMetadata("UserId", 2, typeof(System.Guid), esSystemType.Guid);
		c.PropertyName = "UserId";
		c.NumericPrecision = 0;
			
		_columns.Add(c);

		// Text columns with HasDefault use the SQL literal (''), so an omitted value becomes an
		// empty string rather than NULL.
		c = new esColumnMetadata("DomainUserName", 3, typeof(string), esSystemType.String);
		c.PropertyName = "DomainUserName";
		c.CharacterMaxLength = 50;
		c.NumericPrecision = 0;
		c.HasDefault = true;
		c.Default = "('')";
			
		_columns.Add(c);

		c = new esColumnMetadata("IPAddress", 4, typeof(string), esSystemType.String);
		c.PropertyName = "IPAddress";
		c.CharacterMaxLength = 39;
		c.NumericPrecision = 0;
		c.HasDefault = true;
		c.Default = "('')";
			
		_columns.Add(c);

		c = new esColumnMetadata("Action", 5, typeof(string), esSystemType.String);
		c.PropertyName = "Action";
		c.CharacterMaxLength = 50;
		c.NumericPrecision = 0;
		c.HasDefault = true;
		c.Default = "('')";
			
		_columns.Add(c);

		// 1073741823 is 2^30 − 1; the same length is given to DocumentPath, LoginUserAgent,
		// SearchCatalogs, SearchString, EmailRcpt, EmailSubj, EmailBody and Details.
		c = new esColumnMetadata("DocumentPath", 6, typeof(string), esSystemType.String);
		c.PropertyName = "DocumentPath";
		c.CharacterMaxLength = 1073741823;
		c.NumericPrecision = 0;
		c.HasDefault = true;
		c.Default = "('')";
			
		_columns.Add(c);

		// LoginStatus is one of the two nullable columns here, and the only column whose default
		// is NULL; its length is capped at 7.
		c = new esColumnMetadata("LoginStatus", 7, typeof(string), esSystemType.String);
		c.PropertyName = "LoginStatus";
		c.CharacterMaxLength = 7;
		c.NumericPrecision = 0;
		c.HasDefault = true;
		c.Default = "(NULL)";
		c.IsNullable = true;
			
		_columns.Add(c);

		// LoginUserAgent is nullable but has no default.
		c = new esColumnMetadata("LoginUserAgent", 8, typeof(string), esSystemType.String);
		c.PropertyName = "LoginUserAgent";
		c.CharacterMaxLength = 1073741823;
		c.NumericPrecision = 0;
		c.IsNullable = true;
			
		_columns.Add(c);

		c = new esColumnMetadata("SearchCatalogs", 9, typeof(string), esSystemType.String);
		c.PropertyName = "SearchCatalogs";
		c.CharacterMaxLength = 1073741823;
		c.NumericPrecision = 0;
		c.HasDefault = true;
		c.Default = "('')";
			
		_columns.Add(c);

		c = new esColumnMetadata("SearchString", 10, typeof(string), esSystemType.String);
		c.PropertyName = "SearchString";
		c.CharacterMaxLength = 1073741823;
		c.NumericPrecision = 0;
		c.HasDefault = true;
		c.Default = "('')";
			
		_columns.Add(c);

		c = new esColumnMetadata("EmailRcpt", 11, typeof(string), esSystemType.String);
		c.PropertyName = "EmailRcpt";
		c.CharacterMaxLength = 1073741823;
		c.NumericPrecision = 0;
		c.HasDefault = true;
		c.Default = "('')";
			
		_columns.Add(c);

		c = new esColumnMetadata("EmailSubj", 12, typeof(string), esSystemType.String);
		c.PropertyName = "EmailSubj";
		c.CharacterMaxLength = 1073741823;
		c.NumericPrecision = 0;
		c.HasDefault = true;
		c.Default = "('')";
			
		_columns.Add(c);

		c = new esColumnMetadata("EmailBody", 13, typeof(string), esSystemType.String);
		c.PropertyName = "EmailBody";
		c.CharacterMaxLength = 1073741823;
		c.NumericPrecision = 0;
		c.HasDefault = true;
		c.Default = "('')";
			
		_columns.Add(c);

		// A precision of 10 matches the digit count of Int32.MaxValue (2147483647); the column
		// defaults to 0.
		c = new esColumnMetadata("QCardId", 14, typeof(System.Int32), esSystemType.Int32);
		c.PropertyName = "QCardId";
		c.NumericPrecision = 10;
		c.HasDefault = true;
		c.Default = "((0))";
			
		_columns.Add(c);

		c = new esColumnMetadata("CodingTime", 15, typeof(string), esSystemType.String);
		c.PropertyName = "CodingTime";
		c.CharacterMaxLength = 50;
		c.NumericPrecision = 0;
		c.HasDefault = true;
		c.Default = "('')";
			
		_columns.Add(c);

		// Details, like UserId, has no default and is not marked nullable.
		c = new esColumnMetadata("Details", 16, typeof(string), esSystemType.String);
		c.PropertyName = "Details";
		c.CharacterMaxLength = 1073741823;
		c.NumericPrecision = 0;
			
		_columns.Add(c);

	}
	
	/// <summary>
	/// Reading the static field triggers type initialization first, so the instance set by
	/// RegisterDelegateesDefault is in place before it is returned.
	/// </summary>
	static public LogEntryMetadata Meta()
	{
		return meta;
	}	
	
	public Guid DataID
	{
		get { return base._dataID; }
	}	
	
	/// <summary>
	/// Reports false unconditionally; "esDefault" is the only map this class registers.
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
	/// Database column names. PropertyNames below holds the entity property names, and for every
	/// column here the two strings are identical.
	/// </summary>
	public class ColumnNames
	{ 
		public const string Id = "Id";
		public const string CreatedUtc = "CreatedUtc";
		public const string UserId = "UserId";
		public const string DomainUserName = "DomainUserName";
		public const string IPAddress = "IPAddress";
		public const string Action = "Action";
		public const string DocumentPath = "DocumentPath";
		public const string LoginStatus = "LoginStatus";
		public const string LoginUserAgent = "LoginUserAgent";
		public const string SearchCatalogs = "SearchCatalogs";
		public const string SearchString = "SearchString";
		public const string EmailRcpt = "EmailRcpt";
		public const string EmailSubj = "EmailSubj";
		public const string EmailBody = "EmailBody";
		public const string QCardId = "QCardId";
		public const string CodingTime = "CodingTime";
		public const string Details = "Details";
	}
	#endregion	
	
	#region PropertyNames
	public class PropertyNames
	{ 
		public const string Id = "Id";
		public const string CreatedUtc = "CreatedUtc";
		public const string UserId = "UserId";
		public const string DomainUserName = "DomainUserName";
		public const string IPAddress = "IPAddress";
		public const string Action = "Action";
		public const string DocumentPath = "DocumentPath";
		public const string LoginStatus = "LoginStatus";
		public const string LoginUserAgent = "LoginUserAgent";
		public const string SearchCatalogs = "SearchCatalogs";
		public const string SearchString = "SearchString";
		public const string EmailRcpt = "EmailRcpt";
		public const string EmailSubj = "EmailSubj";
		public const string EmailBody = "EmailBody";
		public const string QCardId = "QCardId";
		public const string CodingTime = "CodingTime";
		public const string Details = "Details";
	}
	#endregion	
	
	/// <summary>
	/// Finds the delegate by map name and runs it. Only "esDefault" is registered, and the
	/// Dictionary indexer throws KeyNotFoundException for any other name before the null check is
	/// reached.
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
	/// Called only from the initializer of _esDefault, so it runs during type initialization, and
	/// the returned 0 just gives that field a value. The null checks keep the dictionary and the
	/// singleton from being replaced, but a second Add of "esDefault" would throw
	/// ArgumentException.
	/// </summary>
	static private int RegisterDelegateesDefault()
	{
		// This is only executed once per the life of the application
		lock (typeof(LogEntryMetadata))
		{
            if (LogEntryMetadata.mapDelegates == null)
            {
                LogEntryMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
            }
            
            if (meta == null)
            {
                meta = new LogEntryMetadata();
            }
            
			// Binding to meta.esDefault ties the delegate to the singleton, so every lookup reads
			// and fills that instance's _providerMetadataMaps.
			MapToMeta mapDelegate = new MapToMeta(meta.esDefault);
			LogEntryMetadata.mapDelegates.Add("esDefault", mapDelegate);
			// Calling the delegate at once builds and caches the map during type initialization
			// instead of on the first lookup.
			mapDelegate("esDefault");
		}
		return 0;
	}
	
	/// <summary>
	/// Builds the provider map on the first call and caches it in _providerMetadataMaps, and later
	/// calls return the cached object. The check uses mapName while the store and the return use
	/// "esDefault"; these agree because "esDefault" is the only registered name.
	/// </summary>
	private esProviderSpecificMetadata esDefault(string mapName)
	{
		if(!_providerMetadataMaps.ContainsKey(mapName))
		{
			// This local meta hides the static singleton field of the same name within this block.
			esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
			

		// Each entry pairs a column with its SQL Server type and CLR type name, and each CLR type
		// matches the one given to that column in the constructor.
		meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
		meta.AddTypeMap("CreatedUtc", new esTypeMap("datetime", "System.DateTime"));
		meta.AddTypeMap("UserId", new esTypeMap("uniqueidentifier", "System.Guid"));
		meta.AddTypeMap("DomainUserName", new esTypeMap("nvarchar", "System.String"));
		meta.AddTypeMap("IPAddress", new esTypeMap("nvarchar", "System.String"));
		meta.AddTypeMap("Action", new esTypeMap("nvarchar", "System.String"));
		meta.AddTypeMap("DocumentPath", new esTypeMap("nvarchar", "System.String"));
		meta.AddTypeMap("LoginStatus", new esTypeMap("nvarchar", "System.String"));
		meta.AddTypeMap("LoginUserAgent", new esTypeMap("nvarchar", "System.String"));
		meta.AddTypeMap("SearchCatalogs", new esTypeMap("nvarchar", "System.String"));
		meta.AddTypeMap("SearchString", new esTypeMap("nvarchar", "System.String"));
		meta.AddTypeMap("EmailRcpt", new esTypeMap("nvarchar", "System.String"));
		meta.AddTypeMap("EmailSubj", new esTypeMap("nvarchar", "System.String"));
		meta.AddTypeMap("EmailBody", new esTypeMap("nvarchar", "System.String"));
		meta.AddTypeMap("QCardId", new esTypeMap("int", "System.Int32"));
		meta.AddTypeMap("CodingTime", new esTypeMap("nvarchar", "System.String"));
		meta.AddTypeMap("Details", new esTypeMap("nvarchar", "System.String"));			
			
			
			
			// Reads and writes both target the LogEntry table.
			meta.Source = "LogEntry";
			meta.Destination = "LogEntry";
			
			// Stored procedure names for entities that use stored procedures instead of dynamic
			// SQL, as esLoginSession.LoadByPrimaryKeyStoredProcedure does through
			// es.spLoadByPrimaryKey.
			meta.spInsert = "proc_LogEntryInsert";				
			meta.spUpdate = "proc_LogEntryUpdate";		
			meta.spDelete = "proc_LogEntryDelete";
			meta.spLoadAll = "proc_LogEntryLoadAll";
			meta.spLoadByPrimaryKey = "proc_LogEntryLoadByPrimaryKey";
				
			this._providerMetadataMaps["esDefault"] = meta;
		}
		
		return this._providerMetadataMaps["esDefault"];
	}
	
	#endregion
	
	/// <summary>
	/// Holds the singleton returned by Meta; it has no initializer, so nothing overwrites what
	/// registration assigns.
	/// </summary>
	static private LogEntryMetadata meta;
	static protected Dictionary<string, MapToMeta> mapDelegates;
	/// <summary>
	/// Static initializers run in textual order, so this field stays last: any initializer given to
	/// meta or mapDelegates then runs before registration instead of erasing its result.
	/// </summary>
	static private int _esDefault = LogEntryMetadata.RegisterDelegateesDefault();
}
}
