/*
 * Describes the CaptureJob table to the EntitySpaces framework: 43 columns with their ordinals,
 * CLR types, lengths, nullability and database defaults, plus a SQL Server type map, the table
 * name and stored procedure names. One shared instance is built during type initialization. The
 * static _esDefault initializer runs RegisterDelegateesDefault, which creates the delegate
 * dictionary, runs the protected constructor to fill the column list, and registers esDefault
 * under the key "esDefault". It then calls esDefault once, so the provider map is cached before
 * any caller arrives. Meta(), Columns and GetProviderMetadata all hand out that shared state
 * afterwards.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// The constructor is protected, so code outside this class and its subclasses reaches the
	/// metadata through Meta() rather than by building its own copy.
	/// </summary>
	[Serializable]
	public class CaptureJobMetadata : esMetadata, IMetadata
	{
		/// <summary>
		/// Builds the column list in ordinal order: each esColumnMetadata gets the column name, its
		/// zero-based position, the CLR type and the framework type code, then its property name
		/// and flags before Add. The ordinals passed in run 0 through 42 and match the Add order,
		/// so a new column takes the next number and also needs an entry in ColumnNames,
		/// PropertyNames and the esDefault type map.
		/// </summary>
		protected CaptureJobMetadata()
		{
			// _columns is the inherited collection that Columns returns; each constructed instance
			// gets its own new one.
			_columns = new esColumnMetadataCollection();

			// A fresh esColumnMetadata is assigned before every Add, so flags set on one column
			// are not carried over to the next.
			esColumnMetadata meta;

			meta		=	new esColumnMetadata("Id", 0, typeof(System.Guid), esSystemType.Guid);
			meta.PropertyName		=	"Id";
			// Id is the only column flagged IsInPrimaryKey; its default "(newid())" is a SQL
			// Server expression, so the database can generate the key for an insert that leaves it
			// unset.
			meta.IsInPrimaryKey	=	true;		meta.NumericPrecision		=	0;		meta.HasDefault			=	true;		meta.Default	=	"(newid())";
			_columns.Add(meta);

			meta		=	new esColumnMetadata("Name", 1, typeof(System.String), esSystemType.String);
			meta.PropertyName		=	"Name";
			// Default strings such as "('')" here and "((0))" below are SQL Server default
			// expressions kept in their parenthesized form; every string column has either such a
			// Default or IsNullable set.
			meta.CharacterMaxLength	=	50;		meta.NumericPrecision		=	0;		meta.HasDefault			=	true;		meta.Default	=	"('')";
			_columns.Add(meta);

			meta		=	new esColumnMetadata("InputSource", 2, typeof(System.String), esSystemType.String);
			meta.PropertyName		=	"InputSource";
			meta.CharacterMaxLength	=	50;		meta.NumericPrecision		=	0;		meta.HasDefault			=	true;		meta.Default	=	"('')";
			_columns.Add(meta);

			meta		=	new esColumnMetadata("DescriptorType", 3, typeof(System.String), esSystemType.String);
			meta.PropertyName		=	"DescriptorType";
			meta.CharacterMaxLength	=	50;		meta.NumericPrecision		=	0;		meta.HasDefault			=	true;		meta.Default	=	"('')";
			_columns.Add(meta);

			meta		=	new esColumnMetadata("ProcessingType", 4, typeof(System.String), esSystemType.String);
			meta.PropertyName		=	"ProcessingType";
			// ProcessingType is the first column marked IsNullable instead of carrying a default,
			// and nullable columns here get no Default string at all.
			meta.CharacterMaxLength	=	50;		meta.NumericPrecision		=	0;		meta.IsNullable			=	true;
			_columns.Add(meta);

			meta		=	new esColumnMetadata("Folder", 5, typeof(System.String), esSystemType.String);
			meta.PropertyName		=	"Folder";
			// Folder allows 260 characters, more than the 50 used by most of the 14 string
			// columns.
			meta.CharacterMaxLength	=	260;		meta.NumericPrecision		=	0;		meta.IsNullable			=	true;
			_columns.Add(meta);

			// LastImportTimeUtc is nullable with no default; the esDefault type map pairs it with
			// the SQL datetime type.
			meta		=	new esColumnMetadata("LastImportTimeUtc", 6, typeof(System.DateTime), esSystemType.DateTime);
			meta.PropertyName		=	"LastImportTimeUtc";
			meta.NumericPrecision		=	0;		meta.IsNullable			=	true;
			_columns.Add(meta);

			meta		=	new esColumnMetadata("Description", 7, typeof(System.String), esSystemType.String);
			meta.PropertyName		=	"Description";
			meta.CharacterMaxLength	=	128;		meta.NumericPrecision		=	0;		meta.HasDefault			=	true;		meta.Default	=	"('')";
			_columns.Add(meta);

			meta		=	new esColumnMetadata("NoDescriptorSkipCodingQueue", 8, typeof(System.Boolean), esSystemType.Boolean);
			meta.PropertyName		=	"NoDescriptorSkipCodingQueue";
			meta.NumericPrecision		=	0;		meta.HasDefault			=	true;		meta.Default	=	"((0))";
			_columns.Add(meta);

			meta		=	new esColumnMetadata("DocTypeId", 9, typeof(System.Guid), esSystemType.Guid);
			meta.PropertyName		=	"DocTypeId";
			// DocTypeId and ProcessSubfolders below are the only two columns with neither
			// IsNullable nor HasDefault set, so nothing in this metadata supplies a value for them
			// when one is missing.
			meta.NumericPrecision		=	0;
			_columns.Add(meta);

			meta		=	new esColumnMetadata("Enabled", 10, typeof(System.Boolean), esSystemType.Boolean);
			meta.PropertyName		=	"Enabled";
			meta.NumericPrecision		=	0;		meta.HasDefault			=	true;		meta.Default	=	"((0))";
			_columns.Add(meta);

			meta		=	new esColumnMetadata("ProcessSubfolders", 11, typeof(System.Boolean), esSystemType.Boolean);
			meta.PropertyName		=	"ProcessSubfolders";
			meta.NumericPrecision		=	0;
			_columns.Add(meta);

			meta		=	new esColumnMetadata("EmailServerType", 12, typeof(System.String), esSystemType.String);
			meta.PropertyName		=	"EmailServerType";
			meta.CharacterMaxLength	=	50;		meta.NumericPrecision		=	0;		meta.HasDefault			=	true;		meta.Default	=	"('')";
			_columns.Add(meta);

			meta		=	new esColumnMetadata("EmailServerHostName", 13, typeof(System.String), esSystemType.String);
			meta.PropertyName		=	"EmailServerHostName";
			meta.CharacterMaxLength	=	50;		meta.NumericPrecision		=	0;		meta.HasDefault			=	true;		meta.Default	=	"('')";
			_columns.Add(meta);

			meta		=	new esColumnMetadata("EmailServerUsername", 14, typeof(System.String), esSystemType.String);
			meta.PropertyName		=	"EmailServerUsername";
			meta.CharacterMaxLength	=	50;		meta.NumericPrecision		=	0;		meta.HasDefault			=	true;		meta.Default	=	"('')";
			_columns.Add(meta);

			meta		=	new esColumnMetadata("EmailServerPassword", 15, typeof(System.String), esSystemType.String);
			meta.PropertyName		=	"EmailServerPassword";
			meta.CharacterMaxLength	=	256;		meta.NumericPrecision		=	0;		meta.HasDefault			=	true;		meta.Default	=	"('')";
			_columns.Add(meta);

			meta		=	new esColumnMetadata("EmailServerPort", 16, typeof(System.Int32), esSystemType.Int32);
			meta.PropertyName		=	"EmailServerPort";
			// Int32 columns get NumericPrecision 10, the digit count of the largest int value
			// 2147483647; every other column keeps 0.
			meta.NumericPrecision		=	10;		meta.HasDefault			=	true;		meta.Default	=	"((0))";
			_columns.Add(meta);

			meta		=	new esColumnMetadata("EmailServerPop3UseSpa", 17, typeof(System.Boolean), esSystemType.Boolean);
			meta.PropertyName		=	"EmailServerPop3UseSpa";
			meta.NumericPrecision		=	0;		meta.HasDefault			=	true;		meta.Default	=	"((0))";
			_columns.Add(meta);

			meta		=	new esColumnMetadata("EmailServerEncryption", 18, typeof(System.String), esSystemType.String);
			meta.PropertyName		=	"EmailServerEncryption";
			meta.CharacterMaxLength	=	50;		meta.NumericPrecision		=	0;		meta.HasDefault			=	true;		meta.Default	=	"('')";
			_columns.Add(meta);

			// The Guid columns from ordinal 19 through 33, apart from the string column at 31, are
			// all nullable with no default, so each holds a field identifier or null.
			meta		=	new esColumnMetadata("EmailFromDocTypeFieldId", 19, typeof(System.Guid), esSystemType.Guid);
			meta.PropertyName		=	"EmailFromDocTypeFieldId";
			meta.NumericPrecision		=	0;		meta.IsNullable			=	true;
			_columns.Add(meta);

			meta		=	new esColumnMetadata("EmailFromAddressDocTypeFieldId", 20, typeof(System.Guid), esSystemType.Guid);
			meta.PropertyName		=	"EmailFromAddressDocTypeFieldId";
			meta.NumericPrecision		=	0;		meta.IsNullable			=	true;
			_columns.Add(meta);

			meta		=	new esColumnMetadata("EmailFromNameDocTypeFieldId", 21, typeof(System.Guid), esSystemType.Guid);
			meta.PropertyName		=	"EmailFromNameDocTypeFieldId";
			meta.NumericPrecision		=	0;		meta.IsNullable			=	true;
			_columns.Add(meta);

			meta		=	new esColumnMetadata("EmailToDocTypeFieldId", 22, typeof(System.Guid), esSystemType.Guid);
			meta.PropertyName		=	"EmailToDocTypeFieldId";
			meta.NumericPrecision		=	0;		meta.IsNullable			=	true;
			_columns.Add(meta);

			meta		=	new esColumnMetadata("EmailToAddressDocTypeFieldId", 23, typeof(System.Guid), esSystemType.Guid);
			meta.PropertyName		=	"EmailToAddressDocTypeFieldId";
			meta.NumericPrecision		=	0;		meta.IsNullable			=	true;
			_columns.Add(meta);

			meta		=	new esColumnMetadata("EmailToNameDocTypeFieldId", 24, typeof(System.Guid), esSystemType.Guid);
			meta.PropertyName		=	"EmailToNameDocTypeFieldId";
			meta.NumericPrecision		=	0;		meta.IsNullable			=	true;
			_columns.Add(meta);

			meta		=	new esColumnMetadata("EmailCcDocTypeFieldId", 25, typeof(System.Guid), esSystemType.Guid);
			meta.PropertyName		=	"EmailCcDocTypeFieldId";
			meta.NumericPrecision		=	0;		meta.IsNullable			=	true;
			_columns.Add(meta);

			meta		=	new esColumnMetadata("EmailCcAddressDocTypeFieldId", 26, typeof(System.Guid), esSystemType.Guid);
			meta.PropertyName		=	"EmailCcAddressDocTypeFieldId";
			meta.NumericPrecision		=	0;		meta.IsNullable			=	true;
			_columns.Add(meta);

			meta		=	new esColumnMetadata("EmailCcNameDocTypeFieldId", 27, typeof(System.Guid), esSystemType.Guid);
			meta.PropertyName		=	"EmailCcNameDocTypeFieldId";
			meta.NumericPrecision		=	0;		meta.IsNullable			=	true;
			_columns.Add(meta);

			meta		=	new esColumnMetadata("EmailSubjectDocTypeFieldId", 28, typeof(System.Guid), esSystemType.Guid);
			meta.PropertyName		=	"EmailSubjectDocTypeFieldId";
			meta.NumericPrecision		=	0;		meta.IsNullable			=	true;
			_columns.Add(meta);

			meta		=	new esColumnMetadata("EmailDateTimeDocTypeFieldId", 29, typeof(System.Guid), esSystemType.Guid);
			meta.PropertyName		=	"EmailDateTimeDocTypeFieldId";
			meta.NumericPrecision		=	0;		meta.IsNullable			=	true;
			_columns.Add(meta);

			meta		=	new esColumnMetadata("EmailBodyDocTypeFieldId", 30, typeof(System.Guid), esSystemType.Guid);
			meta.PropertyName		=	"EmailBodyDocTypeFieldId";
			meta.NumericPrecision		=	0;		meta.IsNullable			=	true;
			_columns.Add(meta);

			meta		=	new esColumnMetadata("EmailBodyPreferredFormat", 31, typeof(System.String), esSystemType.String);
			meta.PropertyName		=	"EmailBodyPreferredFormat";
			meta.CharacterMaxLength	=	50;		meta.NumericPrecision		=	0;		meta.HasDefault			=	true;		meta.Default	=	"('')";
			_columns.Add(meta);

			meta		=	new esColumnMetadata("EmailUniqueIdDocTypeFieldId", 32, typeof(System.Guid), esSystemType.Guid);
			meta.PropertyName		=	"EmailUniqueIdDocTypeFieldId";
			meta.NumericPrecision		=	0;		meta.IsNullable			=	true;
			_columns.Add(meta);

			meta		=	new esColumnMetadata("EmailContentTypeDocTypeFieldId", 33, typeof(System.Guid), esSystemType.Guid);
			meta.PropertyName		=	"EmailContentTypeDocTypeFieldId";
			meta.NumericPrecision		=	0;		meta.IsNullable			=	true;
			_columns.Add(meta);

			meta		=	new esColumnMetadata("EmailCaptureMessage", 34, typeof(System.Boolean), esSystemType.Boolean);
			meta.PropertyName		=	"EmailCaptureMessage";
			meta.NumericPrecision		=	0;		meta.HasDefault			=	true;		meta.Default	=	"((0))";
			_columns.Add(meta);

			meta		=	new esColumnMetadata("EmailCaptureMessageAndAttachments", 35, typeof(System.Boolean), esSystemType.Boolean);
			meta.PropertyName		=	"EmailCaptureMessageAndAttachments";
			meta.NumericPrecision		=	0;		meta.HasDefault			=	true;		meta.Default	=	"((0))";
			_columns.Add(meta);
			
			// Priority, the three Xml flag columns and EmailCheckIntervalSeconds are nullable
			// without defaults, unlike most earlier Boolean columns, which default to ((0)).
			meta		=	new esColumnMetadata("Priority", 36, typeof(System.Int32), esSystemType.Int32);
			meta.PropertyName		=	"Priority";
			meta.NumericPrecision		=	10;		meta.IsNullable			=	true;
			_columns.Add(meta);

			meta		=	new esColumnMetadata("DisableXmlOdbcLookup", 37, typeof(System.Boolean), esSystemType.Boolean);
			meta.PropertyName		=	"DisableXmlOdbcLookup";
			meta.NumericPrecision		=	0;		meta.IsNullable			=	true;
			_columns.Add(meta);

			meta		=	new esColumnMetadata("DisableXmlWorkflowProcessing", 38, typeof(System.Boolean), esSystemType.Boolean);
			meta.PropertyName		=	"DisableXmlWorkflowProcessing";
			meta.NumericPrecision		=	0;		meta.IsNullable			=	true;
			_columns.Add(meta);

			meta		=	new esColumnMetadata("RejectXmlCatalogOrDocTypeMismatch", 39, typeof(System.Boolean), esSystemType.Boolean);
			meta.PropertyName		=	"RejectXmlCatalogOrDocTypeMismatch";
			meta.NumericPrecision		=	0;		meta.IsNullable			=	true;
			_columns.Add(meta);

			// EmailAdvancedFieldMapping and OAuth2Settings set no CharacterMaxLength; esDefault
			// maps both to the SQL xml type while their CLR type stays string.
			meta		=	new esColumnMetadata("EmailAdvancedFieldMapping", 40, typeof(System.String), esSystemType.String);
			meta.PropertyName		=	"EmailAdvancedFieldMapping";
			meta.NumericPrecision		=	0;		meta.IsNullable			=	true;
			_columns.Add(meta);

			meta		=	new esColumnMetadata("OAuth2Settings", 41, typeof(System.String), esSystemType.String);
			meta.PropertyName		=	"OAuth2Settings";
			meta.NumericPrecision		=	0;		meta.IsNullable			=	true;
			_columns.Add(meta);

			meta		=	new esColumnMetadata("EmailCheckIntervalSeconds", 42, typeof(System.Int32), esSystemType.Int32);
			meta.PropertyName		=	"EmailCheckIntervalSeconds";
			meta.NumericPrecision		=	10;		meta.IsNullable			=	true;
			_columns.Add(meta);
		}

		/// <summary>
		/// Calling this static method first runs type initialization, and with it
		/// RegisterDelegateesDefault, so by the time it returns the shared meta field has been
		/// assigned.
		/// </summary>
		public static CaptureJobMetadata Meta()
		{
			return meta;
		}	
		
		/// <summary>
		/// Passes through the inherited _dataID; nothing in this class assigns it.
		/// </summary>
		public Guid DataID
		{
			get { return base._dataID; }
		}	
		/// <summary>
		/// Fixed at false; only the "esDefault" map is registered for this class.
		/// </summary>
		public bool MultiProviderMode
		{
			get { return false; }
		}

		/// <summary>
		/// Returns the inherited list itself, not a copy, so any change made through it is seen by
		/// every user of the shared instance.
		/// </summary>
		public esColumnMetadataCollection Columns
		{
			get	{ return base._columns; }
		}

		#region ColumnNames
		/// <summary>
		/// Database column names as constants in ordinal order, each matching the first argument of
		/// an esColumnMetadata in the constructor.
		/// </summary>
		public class ColumnNames
		{ 
			public const string Id = "Id";
			public const string Name = "Name";
			public const string InputSource = "InputSource";
			public const string DescriptorType = "DescriptorType";
			public const string ProcessingType = "ProcessingType";
			public const string Folder = "Folder";
			public const string LastImportTimeUtc = "LastImportTimeUtc";
			public const string Description = "Description";
			public const string NoDescriptorSkipCodingQueue = "NoDescriptorSkipCodingQueue";
			public const string DocTypeId = "DocTypeId";
			public const string Enabled = "Enabled";
			public const string ProcessSubfolders = "ProcessSubfolders";
			public const string EmailServerType = "EmailServerType";
			public const string EmailServerHostName = "EmailServerHostName";
			public const string EmailServerUsername = "EmailServerUsername";
			public const string EmailServerPassword = "EmailServerPassword";
			public const string EmailServerPort = "EmailServerPort";
			public const string EmailServerPop3UseSpa = "EmailServerPop3UseSpa";
			public const string EmailServerEncryption = "EmailServerEncryption";
			public const string EmailFromDocTypeFieldId = "EmailFromDocTypeFieldId";
			public const string EmailFromAddressDocTypeFieldId = "EmailFromAddressDocTypeFieldId";
			public const string EmailFromNameDocTypeFieldId = "EmailFromNameDocTypeFieldId";
			public const string EmailToDocTypeFieldId = "EmailToDocTypeFieldId";
			public const string EmailToAddressDocTypeFieldId = "EmailToAddressDocTypeFieldId";
			public const string EmailToNameDocTypeFieldId = "EmailToNameDocTypeFieldId";
			public const string EmailCcDocTypeFieldId = "EmailCcDocTypeFieldId";
			public const string EmailCcAddressDocTypeFieldId = "EmailCcAddressDocTypeFieldId";
			public const string EmailCcNameDocTypeFieldId = "EmailCcNameDocTypeFieldId";
			public const string EmailSubjectDocTypeFieldId = "EmailSubjectDocTypeFieldId";
			public const string EmailDateTimeDocTypeFieldId = "EmailDateTimeDocTypeFieldId";
			public const string EmailBodyDocTypeFieldId = "EmailBodyDocTypeFieldId";
			public const string EmailBodyPreferredFormat = "EmailBodyPreferredFormat";
			public const string EmailUniqueIdDocTypeFieldId = "EmailUniqueIdDocTypeFieldId";
			public const string EmailContentTypeDocTypeFieldId = "EmailContentTypeDocTypeFieldId";
			public const string EmailCaptureMessage = "EmailCaptureMessage";
			public const string EmailCaptureMessageAndAttachments = "EmailCaptureMessageAndAttachments";
			public const string Priority = "Priority";
			public const string DisableXmlOdbcLookup = "DisableXmlOdbcLookup";
			public const string DisableXmlWorkflowProcessing = "DisableXmlWorkflowProcessing";
			public const string RejectXmlCatalogOrDocTypeMismatch = "RejectXmlCatalogOrDocTypeMismatch";
			public const string EmailAdvancedFieldMapping = "EmailAdvancedFieldMapping";
			public const string OAuth2Settings = "OAuth2Settings";
			public const string EmailCheckIntervalSeconds = "EmailCheckIntervalSeconds";
		}
		#endregion
	
		#region PropertyNames
		/// <summary>
		/// Entity property names; each equals its column name because every PropertyName set in the
		/// constructor repeats the column name, so renaming one side means updating the matching
		/// constant here too.
		/// </summary>
		public class PropertyNames
		{ 
			public const string Id = "Id";
			public const string Name = "Name";
			public const string InputSource = "InputSource";
			public const string DescriptorType = "DescriptorType";
			public const string ProcessingType = "ProcessingType";
			public const string Folder = "Folder";
			public const string LastImportTimeUtc = "LastImportTimeUtc";
			public const string Description = "Description";
			public const string NoDescriptorSkipCodingQueue = "NoDescriptorSkipCodingQueue";
			public const string DocTypeId = "DocTypeId";
			public const string Enabled = "Enabled";
			public const string ProcessSubfolders = "ProcessSubfolders";
			public const string EmailServerType = "EmailServerType";
			public const string EmailServerHostName = "EmailServerHostName";
			public const string EmailServerUsername = "EmailServerUsername";
			public const string EmailServerPassword = "EmailServerPassword";
			public const string EmailServerPort = "EmailServerPort";
			public const string EmailServerPop3UseSpa = "EmailServerPop3UseSpa";
			public const string EmailServerEncryption = "EmailServerEncryption";
			public const string EmailFromDocTypeFieldId = "EmailFromDocTypeFieldId";
			public const string EmailFromAddressDocTypeFieldId = "EmailFromAddressDocTypeFieldId";
			public const string EmailFromNameDocTypeFieldId = "EmailFromNameDocTypeFieldId";
			public const string EmailToDocTypeFieldId = "EmailToDocTypeFieldId";
			public const string EmailToAddressDocTypeFieldId = "EmailToAddressDocTypeFieldId";
			public const string EmailToNameDocTypeFieldId = "EmailToNameDocTypeFieldId";
			public const string EmailCcDocTypeFieldId = "EmailCcDocTypeFieldId";
			public const string EmailCcAddressDocTypeFieldId = "EmailCcAddressDocTypeFieldId";
			public const string EmailCcNameDocTypeFieldId = "EmailCcNameDocTypeFieldId";
			public const string EmailSubjectDocTypeFieldId = "EmailSubjectDocTypeFieldId";
			public const string EmailDateTimeDocTypeFieldId = "EmailDateTimeDocTypeFieldId";
			public const string EmailBodyDocTypeFieldId = "EmailBodyDocTypeFieldId";
			public const string EmailBodyPreferredFormat = "EmailBodyPreferredFormat";
			public const string EmailUniqueIdDocTypeFieldId = "EmailUniqueIdDocTypeFieldId";
			public const string EmailContentTypeDocTypeFieldId = "EmailContentTypeDocTypeFieldId";
			public const string EmailCaptureMessage = "EmailCaptureMessage";
			public const string EmailCaptureMessageAndAttachments = "EmailCaptureMessageAndAttachments";
			public const string Priority = "Priority";
			public const string DisableXmlOdbcLookup = "DisableXmlOdbcLookup";
			public const string DisableXmlWorkflowProcessing = "DisableXmlWorkflowProcessing";
			public const string RejectXmlCatalogOrDocTypeMismatch = "RejectXmlCatalogOrDocTypeMismatch";
			public const string EmailAdvancedFieldMapping = "EmailAdvancedFieldMapping";
			public const string OAuth2Settings = "OAuth2Settings";
			public const string EmailCheckIntervalSeconds = "EmailCheckIntervalSeconds";
		}
		#endregion
		
		/// <summary>
		/// Looks up the delegate registered for mapName and runs it. The Dictionary indexer throws
		/// KeyNotFoundException for a name never registered, so the null branch only covers a key
		/// whose delegate is null. Example: "esDefault" finds the delegate bound to the shared
		/// instance, whose esDefault finds its map already cached during registration and returns
		/// it without rebuilding.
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
		/// Runs as the initializer of the static _esDefault field; the 0 it returns is stored there
		/// and read nowhere in this class.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(CaptureJobMetadata))
			{
				// The null checks keep each shared object from being rebuilt, but a second run
				// would still fail at the Add below, since Dictionary.Add throws on a duplicate
				// key.
				if(CaptureJobMetadata.mapDelegates == null)
				{
					CaptureJobMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if (CaptureJobMetadata.meta == null)
				{
					// Constructing here runs the full column setup, so the column list exists
					// before the delegate is bound to this instance.
					CaptureJobMetadata.meta = new CaptureJobMetadata();
				}

				// The delegate is bound to the shared instance, so every later GetProviderMetadata
				// call builds and caches provider data on that one object.
				MapToMeta mapDelegate = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapDelegate);
				// Calling the delegate now fills _providerMetadataMaps during type initialization,
				// so later lookups only read the cached entry.
				mapDelegate("esDefault");
			}
			return 0;
		}	
	
		/// <summary>
		/// Builds the provider mapping on first use and caches it in the inherited
		/// _providerMetadataMaps; when the ContainsKey check finds an entry, the build is skipped
		/// and the cached "esDefault" object is returned.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				// This local meta hides the static field of the same name; it is the
				// provider-specific object, not the shared column metadata.
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				
				
				// Each entry pairs a column name with its SQL Server type and CLR type name for
				// all 43 constructor columns: strings map to nvarchar or xml, Guids to
				// uniqueidentifier, Booleans to bit, Int32 to int and the DateTime to datetime.
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("Name", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("InputSource", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("DescriptorType", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("ProcessingType", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("Folder", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("LastImportTimeUtc", new esTypeMap("datetime", "System.DateTime"));
				meta.AddTypeMap("Description", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("NoDescriptorSkipCodingQueue", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("DocTypeId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("Enabled", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("ProcessSubfolders", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("EmailServerType", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("EmailServerHostName", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("EmailServerUsername", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("EmailServerPassword", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("EmailServerPort", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("EmailServerPop3UseSpa", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("EmailServerEncryption", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("EmailFromDocTypeFieldId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("EmailFromAddressDocTypeFieldId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("EmailFromNameDocTypeFieldId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("EmailToDocTypeFieldId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("EmailToAddressDocTypeFieldId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("EmailToNameDocTypeFieldId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("EmailCcDocTypeFieldId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("EmailCcAddressDocTypeFieldId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("EmailCcNameDocTypeFieldId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("EmailSubjectDocTypeFieldId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("EmailDateTimeDocTypeFieldId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("EmailBodyDocTypeFieldId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("EmailBodyPreferredFormat", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("EmailUniqueIdDocTypeFieldId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("EmailContentTypeDocTypeFieldId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("EmailCaptureMessage", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("EmailCaptureMessageAndAttachments", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("Priority", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("DisableXmlOdbcLookup", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("DisableXmlWorkflowProcessing", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("RejectXmlCatalogOrDocTypeMismatch", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("EmailAdvancedFieldMapping", new esTypeMap("xml", "System.String"));
				meta.AddTypeMap("OAuth2Settings", new esTypeMap("xml", "System.String"));
				meta.AddTypeMap("EmailCheckIntervalSeconds", new esTypeMap("int", "System.Int32"));			
				
				
				
				// Source and Destination both name the CaptureJob table, so reads and writes point
				// at the same table.
				meta.Source = "CaptureJob";
				meta.Destination = "CaptureJob";
				
				// Names of the stored procedures this map points at for insert, update, delete,
				// load-all and load-by-key; renaming one in the database means changing its string
				// here.
				meta.spInsert = "proc_CaptureJobInsert";				
				meta.spUpdate = "proc_CaptureJobUpdate";		
				meta.spDelete = "proc_CaptureJobDelete";
				meta.spLoadAll = "proc_CaptureJobLoadAll";
				meta.spLoadByPrimaryKey = "proc_CaptureJobLoadByPrimaryKey";
				
				// The cache key is the literal "esDefault", and the return below reads that same
				// key.
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}

		#endregion
		
		/// <summary>
		/// Static fields initialize in textual order; meta and mapDelegates have no initializer and
		/// stay null until RegisterDelegateesDefault, run from _esDefault's initializer, assigns
		/// them.
		/// </summary>
		static private CaptureJobMetadata meta;
		static protected Dictionary<string, MapToMeta> mapDelegates;
		static private int _esDefault = RegisterDelegateesDefault();
	}
}
