/*
 * Describes the MakeSearchable table to the EntitySpaces framework. It records the table's twelve
 * columns, their .NET and database types, and the stored procedures used for insert, update,
 * delete and loads. A static field initializer builds one shared instance when the type is
 * initialized. It registers that instance's esDefault mapping delegate and calls it once, so the
 * provider map is filled before anyone asks for it. Callers reach the instance through Meta() and
 * read its Columns or its provider metadata.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class MakeSearchableMetadata : esMetadata, IMetadata
	{
		#region Static Private Readonly Instance
		
		/// <summary>
		/// Shared instance, assigned only inside RegisterDelegateesDefault.
		/// </summary>
		private static MakeSearchableMetadata meta;
		
		/// <summary>
		/// Maps a provider map name to the delegate that builds its metadata; only "esDefault" is
		/// ever added here.
		/// </summary>
		protected static Dictionary<string, MapToMeta> mapDelegates;
		
		#endregion
		
		/// <summary>
		/// Reading the static field meta forces the type's static initializers, including the one
		/// for _esDefault, to have run, so the returned instance already has its columns and
		/// esDefault map.
		/// </summary>
		static public MakeSearchableMetadata Meta()
		{
			return meta;
		}
		
		#region esMetadata implementation
		
		public esColumnMetadataCollection Columns
		{
			get
			{
				return this._columns;
			}
		}

		/// <summary>
		/// False: metadata is resolved through the single esDefault map.
		/// </summary>
		public bool MultiProviderMode
		{
			get
			{
				return false;
			}
		}

		#endregion		

		#region Private Constructor
		
		/// <summary>
		/// Builds the column list. The second esColumnMetadata argument is the column's ordinal,
		/// and the values 0 to 11 follow the order of the Add calls, so keep them in step when a
		/// column is inserted or removed.
		/// </summary>
		protected MakeSearchableMetadata()
		{
			this._columns = new esColumnMetadataCollection();
			esColumnMetadata c;

			
			// Id is the only primary-key column; its database default is the SQL Server expression
			// newid(), so the database can supply a value when none is set.
			c = new esColumnMetadata(MakeSearchableMetadata.ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = MakeSearchableMetadata.PropertyNames.Id;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(newid())";
			this._columns.Add(c);

			c = new esColumnMetadata(MakeSearchableMetadata.ColumnNames.UserId, 1, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = MakeSearchableMetadata.PropertyNames.UserId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			this._columns.Add(c);

			c = new esColumnMetadata(MakeSearchableMetadata.ColumnNames.ExistingDocumentId, 2, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = MakeSearchableMetadata.PropertyNames.ExistingDocumentId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			this._columns.Add(c);

			// The stored document name is limited to 260 characters.
			c = new esColumnMetadata(MakeSearchableMetadata.ColumnNames.ElectronicCaptureDocumentName, 3, typeof(System.String), esSystemType.String);
			c.PropertyName = MakeSearchableMetadata.PropertyNames.ElectronicCaptureDocumentName;
			c.CharacterMaxLength = 260;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			this._columns.Add(c);

			// 2147483647 is Int32.MaxValue, the size limit recorded for the varbinary blob column.
			c = new esColumnMetadata(MakeSearchableMetadata.ColumnNames.ElectronicCaptureDocument, 4, typeof(System.Byte[]), esSystemType.ByteArray);
			c.PropertyName = MakeSearchableMetadata.PropertyNames.ElectronicCaptureDocument;
			c.CharacterMaxLength = 2147483647;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			this._columns.Add(c);

			// 1073741823 is 2^30 − 1, the character limit of an nvarchar column whose byte limit
			// is Int32.MaxValue, at two bytes per character.
			c = new esColumnMetadata(MakeSearchableMetadata.ColumnNames.FieldsXml, 5, typeof(System.String), esSystemType.String);
			c.PropertyName = MakeSearchableMetadata.PropertyNames.FieldsXml;
			c.CharacterMaxLength = 1073741823;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			this._columns.Add(c);

			// Not marked nullable; the database supplies the default expression ('') when no value
			// is given.
			c = new esColumnMetadata(MakeSearchableMetadata.ColumnNames.MakeSearchableAction, 6, typeof(System.String), esSystemType.String);
			c.PropertyName = MakeSearchableMetadata.PropertyNames.MakeSearchableAction;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			this._columns.Add(c);

			// Not marked nullable; the database default getutcdate() fills in the current UTC
			// time.
			c = new esColumnMetadata(MakeSearchableMetadata.ColumnNames.CreatedUtc, 7, typeof(System.DateTime), esSystemType.DateTime);
			c.PropertyName = MakeSearchableMetadata.PropertyNames.CreatedUtc;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(getutcdate())";
			this._columns.Add(c);

			// DocTypeId is the only column here set up with neither IsNullable nor a database
			// default.
			c = new esColumnMetadata(MakeSearchableMetadata.ColumnNames.DocTypeId, 8, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = MakeSearchableMetadata.PropertyNames.DocTypeId;
			c.NumericPrecision = 0;
			this._columns.Add(c);

			c = new esColumnMetadata(MakeSearchableMetadata.ColumnNames.ApprovalProcessesXml, 9, typeof(System.String), esSystemType.String);
			c.PropertyName = MakeSearchableMetadata.PropertyNames.ApprovalProcessesXml;
			c.CharacterMaxLength = 1073741823;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			this._columns.Add(c);

			c = new esColumnMetadata(MakeSearchableMetadata.ColumnNames.CodingTime, 10, typeof(System.String), esSystemType.String);
			c.PropertyName = MakeSearchableMetadata.PropertyNames.CodingTime;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			this._columns.Add(c);

			c = new esColumnMetadata(MakeSearchableMetadata.ColumnNames.QueueType, 11, typeof(System.String), esSystemType.String);
			c.PropertyName = MakeSearchableMetadata.PropertyNames.QueueType;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			this._columns.Add(c);

		}
		#endregion
		
		#region Public Constants
		
		/// <summary>
		/// Database column names, used as keys when the constructor creates each esColumnMetadata.
		/// </summary>
		public class ColumnNames
		{
			public const string Id = "Id";
			public const string UserId = "UserId";
			public const string ExistingDocumentId = "ExistingDocumentId";
			public const string ElectronicCaptureDocumentName = "ElectronicCaptureDocumentName";
			public const string ElectronicCaptureDocument = "ElectronicCaptureDocument";
			public const string FieldsXml = "FieldsXml";
			public const string MakeSearchableAction = "MakeSearchableAction";
			public const string CreatedUtc = "CreatedUtc";
			public const string DocTypeId = "DocTypeId";
			public const string ApprovalProcessesXml = "ApprovalProcessesXml";
			public const string CodingTime = "CodingTime";
			public const string QueueType = "QueueType";
		}
		
		/// <summary>
		/// Entity property names, paired one for one with ColumnNames in the constructor.
		/// </summary>
		public class PropertyNames
		{
			public const string Id = "Id";
			public const string UserId = "UserId";
			public const string ExistingDocumentId = "ExistingDocumentId";
			public const string ElectronicCaptureDocumentName = "ElectronicCaptureDocumentName";
			public const string ElectronicCaptureDocument = "ElectronicCaptureDocument";
			public const string FieldsXml = "FieldsXml";
			public const string MakeSearchableAction = "MakeSearchableAction";
			public const string CreatedUtc = "CreatedUtc";
			public const string DocTypeId = "DocTypeId";
			public const string ApprovalProcessesXml = "ApprovalProcessesXml";
			public const string CodingTime = "CodingTime";
			public const string QueueType = "QueueType";
		}		
		
		#endregion
		
		#region Private Properties
		/// <summary>
		/// The initializer of this field is what calls RegisterDelegateesDefault when the type is
		/// initialized.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
		#endregion
		
		#region Public Properties
		
		public System.Guid DataID
		{
			get { return base._dataID; }
		}
		#endregion	

		/// <summary>
		/// Looks up the builder delegate for mapName and runs it. Only "esDefault" is registered,
		/// so any other name makes the Dictionary indexer throw KeyNotFoundException.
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
		/// Runs from the static field initializer. It creates the dictionary and the shared
		/// instance if they are absent, registers esDefault, and then calls the delegate once so
		/// the provider map exists before any lookup. Dictionary.Add throws ArgumentException on a
		/// duplicate key, so registration must happen only once per dictionary.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(MakeSearchableMetadata))
			{
                if (MakeSearchableMetadata.mapDelegates == null)
                {
                    MakeSearchableMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
                }
				
				if (MakeSearchableMetadata.meta == null)
				{
					MakeSearchableMetadata.meta = new MakeSearchableMetadata();
				}
				
				// The delegate is bound to the shared instance, so the provider map it builds
				// lives on that object.
				MapToMeta mapDelegate = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapDelegate);
				mapDelegate("esDefault");
			}
			return 0;
		}
		
		/// <summary>
		/// On the first call it builds the provider metadata and caches it in _providerMetadataMaps
		/// under "esDefault"; later calls return the cached object. The metadata records each
		/// column's database and .NET type, the table that is read from and written to, and the
		/// stored procedure names used for stored-procedure access.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				
				
				
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("UserId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("ExistingDocumentId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("ElectronicCaptureDocumentName", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("ElectronicCaptureDocument", new esTypeMap("varbinary", "System.Byte[]"));
				meta.AddTypeMap("FieldsXml", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("MakeSearchableAction", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("CreatedUtc", new esTypeMap("datetime", "System.DateTime"));
				meta.AddTypeMap("DocTypeId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("ApprovalProcessesXml", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("CodingTime", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("QueueType", new esTypeMap("nvarchar", "System.String"));			
				meta.Source = "MakeSearchable";
				meta.Destination = "MakeSearchable";
				
				meta.spInsert = "proc_MakeSearchableInsert";				
				meta.spUpdate = "proc_MakeSearchableUpdate";		
				meta.spDelete = "proc_MakeSearchableDelete";
				meta.spLoadAll = "proc_MakeSearchableLoadAll";
				meta.spLoadByPrimaryKey = "proc_MakeSearchableLoadByPrimaryKey";
				
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}
		#endregion
		
	}
}
